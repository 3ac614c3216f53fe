using System.Net;

namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
	/// <summary>
	/// The device operations of DeviceCtrl that the recorder controls (SARecControl, RecCtrl)
	/// override.
	/// </summary>
	public partial class DeviceCtrl
	{
		/// <summary>
		/// Reads the current firmware (system) version of a device: here the VERSION of its
		/// getinfo page; the recorder controls read their version page instead.
		/// </summary>
		public virtual int GetCurrentFirmwareSystemVersion(IPAddress ipAddr, int nHttpPortNo, string strUser, string strPass, ref string firmwareVersion)
		{
			StGetInfo getInfo = null;
			int ret = GetInfo(DeviceType, ipAddr, nHttpPortNo, strUser, strPass, ref getInfo);
			if (IsSuccess(ret))
			{
				firmwareVersion = getInfo.ver;
			}
			return ret;
		}
	}
}
