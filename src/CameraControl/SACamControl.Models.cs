using System;
using System.Net;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	public partial class SACamControl
	{
		/// <summary>
		/// Firmware update of a camera through the model class of its model number and current
		/// version (CamCtrlFactory): firmware sent, reboot awaited, new version checked.
		/// </summary>
		/// <param name="nCamModelNo">Model number.</param>
		/// <param name="iPAddr">IP address of the camera.</param>
		/// <param name="nHttpPortNo">HTTP port.</param>
		/// <param name="strUserName">Administrator name.</param>
		/// <param name="strPassword">Administrator password.</param>
		/// <param name="strFirmDataFile">Firmware file.</param>
		/// <param name="strBinDataFile">Second file (.bin or .img); empty when none.</param>
		/// <param name="beforeGetinf">The camera's information before the update (ver = current version).</param>
		/// <returns>DLL return code; (5007, 5017) when the model has no class.</returns>
		public int UpdateFirmware(int nCamModelNo, IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword,
			string strFirmDataFile, string strBinDataFile, ref DeviceCtrl.StGetInfo beforeGetinf)
		{
			CamCtrl camera = CamCtrlFactory.Create(nCamModelNo, beforeGetinf.ver);
			if (null == camera)
			{
				return MakeDllRetCode(5007, 5017);
			}
			using (camera)
			{
				camera.IPv4Addr = AcCommon.ConvertIp.ToInt(iPAddr.GetAddressBytes());
				camera.HttpPortNo = nHttpPortNo;
				camera.AdminUserName = strUserName;
				camera.AdminPassword = strPassword;
				camera.Version = beforeGetinf.ver;
				return camera.UpdateFirmware(iPAddr, nHttpPortNo, strUserName, strPassword, beforeGetinf.ver, strFirmDataFile, strBinDataFile);
			}
		}
	}
}
