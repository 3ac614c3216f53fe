using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;

namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
	/// *******************************************************************
	/// <Core Name="DecoderControl">
	/// <Name>Video decoder control base class</Name>
	/// <Task>Firmware update of a decoder through the hooks of its model class</Task>
	/// </Core>
	/// <Summary>
	/// UpdateFirmware runs the model class's hooks in order: the update form
	/// (CreateVersionUpInformationForSystem), its multipart POST, the judgement of the reply
	/// (IsSuccessVersionUpSystemSoftware), the reboot wait and the version check
	/// (CheckChangedFirmwareVersion).
	/// </Summary>
	/// *******************************************************************
	public abstract class DecoderControl : DeviceCtrl
	{
		#region Types
		/// <summary>
		/// Kinds of the decoder CGIs (DecoderCgiInfo.CGIType). The code names none.
		/// </summary>
		public enum eCGIKinds
		{
		}
		#endregion

		#region Fields
		/// <summary>
		/// Client of the device that the running job uses (HTTP during the firmware update).
		/// </summary>
		private ProtocolCommon m_ProtocolObj;
		#endregion

		#region Properties
		/// <summary>
		/// Client of the device that the running job uses; the model class's hooks read it.
		/// </summary>
		protected ProtocolCommon ProtocolObj
		{
			get { return m_ProtocolObj; }
			set { m_ProtocolObj = value; }
		}

		/// <summary>
		/// Kind of the device: the decoder answers getinfo.cgi, as the recorders do.
		/// </summary>
		public override SystemAdmin.eSaDeviceKinds DeviceType
		{
			get { return SystemAdmin.eSaDeviceKinds.eREC; }
		}
		#endregion

		#region Firmware update
		/// <summary>
		/// Updates the decoder's firmware: sends the file with the model class's form, waits for
		/// the restart and checks that the version changed.
		/// </summary>
		/// <param name="iPAddr">Address of the decoder.</param>
		/// <param name="nHttpPortNo">HTTP port of the decoder.</param>
		/// <param name="strUserName">Administrator user name.</param>
		/// <param name="strPassword">Administrator password.</param>
		/// <param name="strCurFirmVer">Firmware version before the update.</param>
		/// <param name="strFirmDataFile">Full path of the firmware file.</param>
		/// <returns>
		///     DLL return code: success, the hooks' codes, (5005, HTTP status) when the POST
		///     failed, (5005, 401) when the decoder refused the user, (5005, 5024) for another
		///     reply, the reboot wait's code.
		/// </returns>
		public virtual int UpdateFirmware(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword,
		                                  string strCurFirmVer, string strFirmDataFile)
		{
			m_IPAddress = iPAddr;
			m_nHttpPortNo = nHttpPortNo;
			m_strAdminUserName = strUserName;
			m_strAdminPassword = strPassword;

			ProtocolHttp http = CreateHttpCtrl(iPAddr, nHttpPortNo, strUserName, strPassword);
			http.TimeoutSend = CalculateVersionUpSendTimeout(strFirmDataFile);
			http.TimeoutRecv = http.TimeoutSend;
			ProtocolObj = http;

			// Form of the model class
			string verUpCgiName = string.Empty;
			List<HttpContent> httpContents = null;
			int ret = CreateVersionUpInformationForSystem(strUserName, strPassword, strFirmDataFile, ref verUpCgiName, ref httpContents);
			if (!IsSuccess(ret))
			{
				return ret;
			}

			// Firmware file
			WebResult webRes = http.HttpPost(verUpCgiName, new ReadOnlyCollection<HttpContent>(httpContents), StdProtocolCommon.ResponseTypes.WebPage);
			if (!http.IsSuccess(webRes.StatusCode))
			{
				SharedInstance.AppLog.Write(string.Format("Error : Update Firmware. ip:{0} HttpState:{1} .NetErrText{2}", iPAddr, webRes.StatusCode, http.LastOsError));
				return MakeDllRetCode(5005, webRes.StatusCode);
			}
			if (!IsSuccessVersionUpSystemSoftware(webRes.ResponseString))
			{
				SharedInstance.AppLog.Write(string.Format("Error : Update Firmware. ip:{0} reply:{1}", iPAddr, webRes.ResponseString));
				if (0 <= (webRes.ResponseString ?? string.Empty).IndexOf("Authorization error"))
				{
					return MakeDllRetCode(5005, 401);
				}
				return MakeDllRetCode(5005, 5024);
			}

			// Restart of the decoder
			ret = WaitForReboot();
			if (!IsSuccess(ret))
			{
				return ret;
			}

			return CheckChangedFirmwareVersion(iPAddr, nHttpPortNo, strUserName, strPassword, strCurFirmVer);
		}

		/// <summary>
		/// Builds the update form: the CGI to post to and its parts.
		/// </summary>
		protected abstract int CreateVersionUpInformationForSystem(
			string strUserName, string strPassword, string strFirmDataFile,
			ref string verUpCgiName, ref List<HttpContent> httpContents);

		/// <summary>
		/// True when the reply to the firmware POST reports that the file was taken.
		/// </summary>
		protected abstract bool IsSuccessVersionUpSystemSoftware(string strHttpRes);

		/// <summary>
		/// Checks after the restart that the firmware version is no longer strCurFirmVer.
		/// </summary>
		protected abstract int CheckChangedFirmwareVersion(
			IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string strCurFirmVer);

		/// <summary>
		/// The setup-file handler of the decoder model.
		/// </summary>
		protected abstract DataFileCtrl CreateDataFileControl();
		#endregion
	}
}
