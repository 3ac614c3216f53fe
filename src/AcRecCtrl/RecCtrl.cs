using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
	/// *******************************************************************
	/// <Core Name="RecCtrl">
	/// <Name>Recorder control base class</Name>
	/// <Task>Common base of the recorder model classes</Task>
	/// </Core>
	/// <Summary>
	/// Firmware update (system, OS, extension unit), reboot, firmware version, the setup file
	/// over FTP (the FTP port opened first where the model needs it) and the log list of the
	/// recorders; the model classes override what differs. CreateRecCtrl picks the model class
	/// of a model number and firmware version.
	/// </Summary>
	/// *******************************************************************
	public class RecCtrl : DeviceCtrl
	{
		#region Nested types
		/// <summary>
		/// Kinds of firmware update.
		/// </summary>
		public enum VersionUpKinds
		{
			VerUpSystem = 0,
			VerUpOS = 1,
			VerUpExtend = 2,
		}

		/// <summary>
		/// Indexes of the recorder CGIs in m_CgiNameTable (ND400 and NV200 add "&amp;UID={0}").
		/// </summary>
		public enum CgiNameTableIndex
		{
			Maintenance = 1,
			Log = 2,
		}

		/// <summary>
		/// Telnet waits of the ND400 log commands.
		/// </summary>
		public static class BsCommonDefine
		{
			/// <summary>
			/// Telnet waits (ms).
			/// </summary>
			public static class BsTt
			{
				public const int TELNET_15_SEC = 15 * 1000;
				public const int TELNET_120_SEC = 120 * 1000;
			}
		}

		/// <summary>
		/// Result codes of the ND400 control.
		/// </summary>
		public static class BsCommonSpecDefine
		{
			/// <summary>
			/// Error classes: success, and an HTTP access refused (4xx/5xx) as the other models' reboot.
			/// </summary>
			public enum BsRetCode
			{
				RET_SUCCESS = 5000,
				RET_ERR_NOT_AVAILABLE_HTTPACCESS = 5020,
			}

			/// <summary>
			/// Hundreds digit of the HTTP client and server error statuses.
			/// </summary>
			public enum HttpCodeIndex
			{
				IdxClientError = 4,
				IdxServerError = 5,
			}
		}

		/// <summary>
		/// Detail of a successful HTTP access.
		/// </summary>
		public static class ConstProtocolInterface
		{
			public const int HttpCodeHttpAccessSuccess = 5000;
		}
		#endregion

		#region Model numbers
		/// <summary>
		/// Model numbers of the recorders that no other constant names (the HD300 family
		/// is 4 to 9, ND200/ND300/ND300A/ND400 are DeviceCtrl.REC_*_MODEL).
		/// </summary>
		public const int REC_NV200_MODEL = 220;
		public const int REC_HD600_MODEL = 600;
		public const int REC_HD700_MODEL = 700;

		/// <summary>
		/// The ND400 classes by the lowest firmware version (major * 100 + minor) they serve.
		/// </summary>
		private static readonly KeyValuePair<int, Func<RecCtrl>>[] s_Nd400Classes =
		{
			new KeyValuePair<int, Func<RecCtrl>>(0, () => new RecCtrlND400v10()),
			new KeyValuePair<int, Func<RecCtrl>>(120, () => new RecCtrlND400v12x()),
			new KeyValuePair<int, Func<RecCtrl>>(200, () => new RecCtrlND400v20x()),
			new KeyValuePair<int, Func<RecCtrl>>(210, () => new RecCtrlND400v21x()),
			new KeyValuePair<int, Func<RecCtrl>>(220, () => new RecCtrlND400v22x()),
			new KeyValuePair<int, Func<RecCtrl>>(240, () => new RecCtrlND400v24x()),
			new KeyValuePair<int, Func<RecCtrl>>(250, () => new RecCtrlND400v25x()),
			new KeyValuePair<int, Func<RecCtrl>>(300, () => new RecCtrlND400v30x()),
			new KeyValuePair<int, Func<RecCtrl>>(310, () => new RecCtrlND400v31x()),
			new KeyValuePair<int, Func<RecCtrl>>(320, () => new RecCtrlND400v32x()),
			new KeyValuePair<int, Func<RecCtrl>>(330, () => new RecCtrlND400v33x()),
			new KeyValuePair<int, Func<RecCtrl>>(340, () => new RecCtrlND400v34x()),
			new KeyValuePair<int, Func<RecCtrl>>(410, () => new RecCtrlND400v41x()),
		};

		/// <summary>
		/// The model class of a recorder: ND200/ND300(A) and the HD300 family (4-9) by model
		/// number, ND400 by firmware version (v1.0x to v4.1x), NV200, HD600 and HD700 (v1.0x,
		/// v2.2x). Null for an unknown model.
		/// </summary>
		/// <param name="nModelNo">Model number.</param>
		/// <param name="strVersion">Firmware version ("4.10", "V2.21"...).</param>
		public static RecCtrl CreateRecCtrl(int nModelNo, string strVersion)
		{
			int version = VersionNumber(strVersion);
			switch (nModelNo)
			{
				case REC_200_MODEL: return new RecCtrlND200();
				case REC_300_MODEL:
				case REC_300A_MODEL: return new RecCtrlND300();
				case 4: return new RecCtrlHD300();
				case 5: return new RecCtrlHD316();
				case 6: return new RecCtrlHD316A();
				case 7: return new RecCtrlHD350();
				case 8: return new RecCtrlHD309();
				case 9: return new RecCtrlHD309A();
				case REC_NV200_MODEL: return new RecCtrlNV200();
				case REC_HD600_MODEL: return (220 <= version) ? new RecCtrlHD600v22x() : new RecCtrlHD600v10x();
				case REC_HD700_MODEL: return (220 <= version) ? (RecCtrl)new RecCtrlHD700v22x() : new RecCtrlHD700v10x();
				case REC_ND400_MODEL:
					Func<RecCtrl> create = s_Nd400Classes[0].Value;
					foreach (KeyValuePair<int, Func<RecCtrl>> entry in s_Nd400Classes)
					{
						if (entry.Key <= version)
						{
							create = entry.Value;
						}
					}
					return create();
			}
			return null;
		}

		/// <summary>
		/// A firmware version as major * 100 + minor ("4.1" and "4.10" give 410); 0 when it has none.
		/// </summary>
		private static int VersionNumber(string strVersion)
		{
			Match m = Regex.Match(strVersion ?? string.Empty, @"(\d+)\.(\d+)");
			return m.Success ? int.Parse(m.Groups[1].Value) * 100 + int.Parse(m.Groups[2].Value.PadRight(2, '0').Substring(0, 2)) : 0;
		}
		#endregion

		#region Fields
		/// <summary>Remote name of the setup file read from the recorder.</summary>
		protected internal string m_CurSetupFileName;
		/// <summary>Remote name under which a setup file is sent to the recorder.</summary>
		protected internal string m_NewSetupFileName;
		/// <summary>Session UIDs kept per recorder address for opening the FTP port (UseStaticFtpPortOpenUID).</summary>
		private static readonly Dictionary<string, string> s_FtpPortOpenUIDs = new Dictionary<string, string>();
		#endregion

		/// <summary>
		/// Creates the control: the setup file is the XML setup data on ND200/ND300/HD300 and
		/// /mnt/setup/setup.bin on the others (HD600/HD700 name their own).
		/// </summary>
		public RecCtrl()
		{
			m_CurSetupFileName = m_NewSetupFileName = (this is RecCtrlND200300) ? RecUpDown.XmlSetupFileName : "/mnt/setup/setup.bin";
		}

		#region Properties
		/// <summary>Kind of the device.</summary>
		public override SystemAdmin.eSaDeviceKinds DeviceType
		{
			get { return SystemAdmin.eSaDeviceKinds.eREC; }
		}

		/// <summary>HTTP client of the running firmware update.</summary>
		public ProtocolHttp HttpProtocol { get; set; }

		/// <summary>True when the FTP port must be opened (set_server with a login UID) before FTP.</summary>
		protected virtual bool NeedOpenFtpPort
		{
			get { return false; }
		}

		/// <summary>Wait (ms) after the FTP port was opened.</summary>
		public virtual int WaitTimeExecuteAfterOpenFtpPort
		{
			get { return 0; }
		}

		/// <summary>True when one login UID is kept for opening the FTP port again.</summary>
		protected virtual bool UseStaticFtpPortOpenUID
		{
			get { return false; }
		}

		/// <summary>Keywords of the HDD capacity lines of the maintenance page.</summary>
		protected virtual string[] KeywordsHddCapacity
		{
			get { return new string[] { "Normal LV Size :", "Event LV Size :" }; }
		}

		/// <summary>Keywords of the disk size lines.</summary>
		protected virtual string[] KeywordsDiskSize
		{
			get { return new string[] { "Disk Size :" }; }
		}

		/// <summary>Keywords of the operation mode line.</summary>
		protected virtual string[] KeywordsOperationMode
		{
			get { return new string[] { "Mode :" }; }
		}

		/// <summary>Configuration file read over telnet.</summary>
		protected virtual string ConfigPathFileName
		{
			get { return "/mnt/setup/config.txt"; }
		}

		/// <summary>Prompt that ends the output of a telnet command.</summary>
		protected virtual string TelnetCommandCatalogConfigFileWaitResponseBreakKeyword
		{
			get { return "# "; }
		}

		/// <summary>System version that an extension unit update needs (models with extension units).</summary>
		public virtual string SystemVersionCanVersionUpExtendUnit
		{
			get { return string.Empty; }
		}

		/// <summary>Page that shows the firmware version.</summary>
		public virtual string CGIGetCurrentDetailFirmwareVersion
		{
			get { return "/cgi-bin/update.cgi?STATE=CHECK"; }
		}
		#endregion

		#region CGI table
		/// <summary>
		/// Adds the maintenance and log CGIs of the recorders.
		/// </summary>
		protected override void CreateCgiNameTable()
		{
			base.CreateCgiNameTable();
			m_CgiNameTable.Add((int)CgiNameTableIndex.Maintenance, "/cgi-bin/nd300maintenance.cgi?MODE=HDD");
			m_CgiNameTable.Add((int)CgiNameTableIndex.Log, "/cgi-bin/nd300maintenance.cgi?MODE=LOG");
		}
		#endregion

		#region Login and HTTP
		/// <summary>
		/// Logs in and gives the session UID: start.cgi gives the key (var strKey), ulogin.cgi
		/// takes the encrypted user and password; the UID is in the last reply's "UID=...&amp;HTML".
		/// (6001, cause) when start.cgi fails, (LOGIN, 401) when the recorder refuses the login.
		/// </summary>
		public int Login(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, ref string strUID)
		{
			ProtocolHttp http = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
			http.TimeoutSend = 60 * 1000;
			http.TimeoutRecv = http.TimeoutSend;
			int httpStatus = 0;
			string response = null;
			int ret = http.HttpGet("/cgi-bin/start.cgi", ref httpStatus, ref response);
			if (!http.IsSuccess(ret))
			{
				return MakeDllRetCode(6001, GetDllErrDetail(ret));
			}
			string key = SaRecStdAfx3.get_Item_ss(response, "var strKey");
			if (null != key)
			{
				ret = http.HttpGet(string.Format("/cgi-bin/ulogin.cgi?USER={0}&PASS={1}&KEY={2}&TEMP={3}", SaRecStdAfx3.LoginEncryption(key, strUserName),
				                                 SaRecStdAfx3.LoginEncryption(key, strPassword), key, SaRecStdAfx3.GetTempParam()), ref httpStatus, ref response);
				if (!http.IsSuccess(ret) || 0 <= response.ToUpper().IndexOf("LOGIN ERROR"))
				{
					return MakeDllRetCode(DllErrClass.LOGIN, http.IsSuccess(ret) ? 401 : GetDllErrDetail(ret));
				}
			}
			string uid = SaRecStdAfx3.getUID(response);
			strUID = uid ?? strUID;
			return (null == uid) ? MakeDllRetCode(DllErrClass.LOGIN, DllErrDetail.INVALID_REST_SETTING_VALUE) : MakeDllRetCode(DLL_OK, DLL_OK);
		}

		/// <summary>
		/// GET of a page as text (60 s, no retry); false with the client's code in nRet on failure.
		/// </summary>
		public bool GetHttpResponse(InfoIpAddr infoIpAddr, string strUserName, string strPassword, string sshttp, ref string sResponse, ref int nRet)
		{
			ProtocolHttp http = new ProtocolHttp(infoIpAddr.IpAddr, infoIpAddr.HttpPortNo, strUserName, strPassword);
			http.TimeoutSend = 60 * 1000;
			http.TimeoutRecv = http.TimeoutSend;
			int httpStatus = 0;
			nRet = http.HttpGet(sshttp, ref httpStatus, ref sResponse);
			return http.IsSuccess(nRet);
		}
		#endregion

		#region Firmware version
		/// <summary>
		/// Reads the firmware version page (CGIGetCurrentDetailFirmwareVersion) and parses the
		/// system version from it.
		/// </summary>
		public override int GetCurrentFirmwareSystemVersion(IPAddress ipAddr, int nHttpPortNo, string strUser, string strPass, ref string firmwareVersion)
		{
			string response = null;
			int ret = GetFirmwareVersionPage(ipAddr, nHttpPortNo, strUser, strPass, ref response);
			if (IsSuccess(ret) && !GetCurrentFirmwareSystemVersion(response, ref firmwareVersion))
			{
				ret = MakeDllRetCode(DllErrClass.GET_VERSION, 5025);
			}
			return ret;
		}

		/// <summary>
		/// Reads the firmware version page and parses the system and hardware versions from it.
		/// </summary>
		public virtual int GetCurrentFirmwareSystemVersion(IPAddress ipAddr, int nHttpPortNo, string strUser, string strPass, ref string firmwareVersion, ref string hardVersion)
		{
			string response = null;
			int ret = GetFirmwareVersionPage(ipAddr, nHttpPortNo, strUser, strPass, ref response);
			if (IsSuccess(ret) && !GetCurrentFirmwareSystemVersion(response, ref firmwareVersion, ref hardVersion))
			{
				ret = MakeDllRetCode(DllErrClass.GET_VERSION, 5025);
			}
			return ret;
		}

		/// <summary>
		/// GET of the firmware version page (two retries, 1 s apart).
		/// </summary>
		private int GetFirmwareVersionPage(IPAddress ipAddr, int nHttpPortNo, string strUser, string strPass, ref string response)
		{
			ProtocolHttp http = CreateHttpCtrl(ipAddr, nHttpPortNo, strUser, strPass);
			http.RetryCnt = 2;
			http.RetryInterval = 1000;
			int httpStatus = 0;
			int ret = http.HttpGet(CGIGetCurrentDetailFirmwareVersion, ref httpStatus, ref response);
			return http.IsSuccess(ret) ? MakeDllRetCode(DLL_OK, DLL_OK) : MakeDllRetCode(DllErrClass.GET_VERSION, GetDllErrDetail(ret));
		}

		/// <summary>
		/// The system version of a version page: the value cell after "PROGRAM Ver.", without "V".
		/// </summary>
		protected virtual bool GetCurrentFirmwareSystemVersion(string httpCgiResponse, ref string firmwareVersion)
		{
			Match m = Regex.Match(httpCgiResponse ?? string.Empty, "PROGRAM Ver\\..*?<td class=\"cell2\">\\s*V?([^<]*)</td>", RegexOptions.Singleline);
			if (m.Success)
			{
				firmwareVersion = m.Groups[1].Value.Trim();
			}
			return m.Success;
		}

		/// <summary>
		/// The system version of a version page; the hardware version is empty where the page
		/// shows none.
		/// </summary>
		protected virtual bool GetCurrentFirmwareSystemVersion(string httpCgiResponse, ref string firmwareVersion, ref string hardVersion)
		{
			hardVersion = string.Empty;
			return GetCurrentFirmwareSystemVersion(httpCgiResponse, ref firmwareVersion);
		}

		/// <summary>
		/// Versions of the extension units: not supported by a model without them (5018, 5011).
		/// </summary>
		public virtual int GetCurrentFirmwareExtendVersion(IPAddress ipAddr, int nHttpPortNo, string strUser, string strPass, ref string[] firmwareVersions)
		{
			return MakeDllRetCode(5018, 5011);
		}

		/// <summary>
		/// OS version: not supported by a model without an OS update (5018, 5011).
		/// </summary>
		public virtual int GetCurrentFirmwareOSVersion(IPAddress ipAddr, int nHttpPortNo, string strUser, string strPass, ref string firmwareVersion)
		{
			return MakeDllRetCode(5018, 5011);
		}

		/// <summary>
		/// Serial number: not supported by the recorders (5018, 5011).
		/// </summary>
		public virtual int GetSerialNo(IPAddress ipAddr, int httpPortNo, string userName, string password, ref string serialNo)
		{
			return MakeDllRetCode(5018, 5011);
		}
		#endregion

		#region Firmware update
		/// <summary>
		/// Updates the firmware: reads getinfo (returned in getInfo), then sends the OS, system
		/// and extension unit files that are given (each checked by IsSupportVersionUp) and waits
		/// for the restarts. Holds the ExecutiveParallel lock meanwhile.
		/// </summary>
		public virtual int UpdateFirmware(IPAddress iPAddr, int httpPortNo, string userName, string password,
		                                  string fileNameSystem, string fileNameOS, string fileNameExtend, ref StGetInfo getInfo)
		{
			m_IPAddress = iPAddr;
			m_nHttpPortNo = httpPortNo;
			m_strAdminUserName = userName;
			m_strAdminPassword = password;
			int ret = GetInfo(DeviceType, iPAddr, httpPortNo, userName, password, ref getInfo);
			if (!IsSuccess(ret))
			{
				return ret;
			}
			// The extension unit check compares with the system file; without one, the unit file itself.
			string systemFile = string.IsNullOrEmpty(fileNameSystem) ? fileNameExtend : fileNameSystem;
			Lock(LockKids.ExecutiveParallel, true);
			try
			{
				if (!string.IsNullOrEmpty(fileNameOS))
				{
					ret = IsSupportVersionUp(VersionUpKinds.VerUpOS, systemFile, fileNameOS)
						? UpdateFirmwareOS(iPAddr, httpPortNo, userName, password, fileNameOS) : MakeDllRetCode(5005, 5037);
				}
				if (IsSuccess(ret) && !string.IsNullOrEmpty(fileNameSystem))
				{
					ret = IsSupportVersionUp(VersionUpKinds.VerUpSystem, systemFile, fileNameSystem)
						? UpdateFirmwareSystem(iPAddr, httpPortNo, userName, password, fileNameSystem) : MakeDllRetCode(5005, 5036);
				}
				if (IsSuccess(ret) && !string.IsNullOrEmpty(fileNameExtend))
				{
					ret = IsSupportVersionUp(VersionUpKinds.VerUpExtend, systemFile, fileNameExtend)
						? UpdateFirmwareExtend(iPAddr, httpPortNo, userName, password, fileNameExtend) : MakeDllRetCode(5005, 5038);
				}
				return ret;
			}
			finally
			{
				Lock(LockKids.ExecutiveParallel, false);
			}
		}

		/// <summary>
		/// True when the model takes this kind of update (here: the system only).
		/// </summary>
		protected virtual bool IsSupportVersionUp(VersionUpKinds verUpType)
		{
			return VersionUpKinds.VerUpSystem == verUpType;
		}

		/// <summary>
		/// True when the files suit the update (here: when the model takes the kind).
		/// </summary>
		protected virtual bool IsSupportVersionUp(VersionUpKinds verUpType, string versionUpSystemFileName, string versionUpFileName)
		{
			return IsSupportVersionUp(verUpType);
		}

		/// <summary>
		/// True when the update suits the current version (here: when the model takes the kind).
		/// </summary>
		protected virtual bool IsSupportVersionUp(VersionUpKinds verUpType, int curVerMajor, int curVerMinor, string versionUpfileName)
		{
			return IsSupportVersionUp(verUpType);
		}

		/// <summary>
		/// Sends the system firmware (CreateVersionUpInformationForSystem, judged by
		/// IsSuccessVersionUpSystemSoftware) and waits for the restart.
		/// </summary>
		protected virtual int UpdateFirmwareSystem(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string systemVersionUpFileName)
		{
			HttpProtocol = CreateHttpCtrl(iPAddr, nHttpPortNo, strUserName, strPassword);
			string cgi = null;
			List<HttpContent> contents = null;
			int ret = CreateVersionUpInformationForSystem(strUserName, strPassword, systemVersionUpFileName, ref cgi, ref contents);
			if (IsSuccess(ret))
			{
				ret = PostVersionUpFile(cgi, contents, systemVersionUpFileName, IsSuccessVersionUpSystemSoftware);
			}
			return IsSuccess(ret) ? WaitForReboot() : ret;
		}

		/// <summary>
		/// Sends the OS firmware (CreateVersionUpInformationForOS, judged by
		/// IsSuccessVersionUpSystemOS) and waits for the restart.
		/// </summary>
		protected virtual int UpdateFirmwareOS(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string osVersionUpFileName)
		{
			HttpProtocol = CreateHttpCtrl(iPAddr, nHttpPortNo, strUserName, strPassword);
			string cgi = null;
			List<HttpContent> contents = null;
			int ret = CreateVersionUpInformationForOS(strUserName, strPassword, osVersionUpFileName, ref cgi, ref contents);
			if (IsSuccess(ret))
			{
				ret = PostVersionUpFile(cgi, contents, osVersionUpFileName, IsSuccessVersionUpSystemOS);
			}
			return IsSuccess(ret) ? WaitForReboot() : ret;
		}

		/// <summary>
		/// Sends the extension unit firmware (CreateVersionUpInformationForExtend, judged by
		/// IsSuccessVersionUpSystemExtend) and waits for the restart.
		/// </summary>
		protected virtual int UpdateFirmwareExtend(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string extendVersionUpFileName)
		{
			HttpProtocol = CreateHttpCtrl(iPAddr, nHttpPortNo, strUserName, strPassword);
			string cgi = null;
			List<HttpContent> contents = null;
			string[] versions = null;
			int ret = CreateVersionUpInformationForExtend(iPAddr, nHttpPortNo, strUserName, strPassword, extendVersionUpFileName, ref cgi, ref contents, ref versions);
			if (IsSuccess(ret))
			{
				ret = PostVersionUpFile(cgi, contents, extendVersionUpFileName, IsSuccessVersionUpSystemExtend);
			}
			return IsSuccess(ret) ? WaitForReboot() : ret;
		}

		/// <summary>
		/// POST of a firmware file; (5005, HTTP status) on a refused request, (5005, 5024) when
		/// the reply does not report success.
		/// </summary>
		private int PostVersionUpFile(string cgi, List<HttpContent> contents, string fileName, Func<string, bool> isSuccess)
		{
			HttpProtocol.TimeoutSend = CalculateVersionUpSendTimeout(fileName);
			HttpProtocol.TimeoutRecv = HttpProtocol.TimeoutSend;
			WebResult webResult = HttpProtocol.HttpPost(cgi, new ReadOnlyCollection<HttpContent>(contents), StdProtocolCommon.ResponseTypes.String);
			if (!HttpProtocol.IsSuccess(webResult.StatusCode))
			{
				WriteAppLog(string.Format("Error : version up {0} HttpState:{1}", cgi, webResult.StatusCode));
				return MakeDllRetCode(5005, webResult.StatusCode);
			}
			if (!isSuccess(webResult.ResponseString))
			{
				WriteAppLog(string.Format("Error : version up {0} {1}", cgi, webResult.ResponseString));
				return MakeDllRetCode(5005, 5024);
			}
			return MakeDllRetCode(DLL_OK, DLL_OK);
		}

		/// <summary>
		/// CGI and form of the system update: not supported by a model without one (5005, 5032).
		/// </summary>
		protected virtual int CreateVersionUpInformationForSystem(string strUserName, string strPassword, string strFirmDataFile,
		                                                          ref string verUpCgiName, ref List<HttpContent> httpContents)
		{
			return MakeDllRetCode(5005, 5032);
		}

		/// <summary>
		/// CGI and form of the OS update: not supported by a model without one (5005, 5032).
		/// </summary>
		protected virtual int CreateVersionUpInformationForOS(string strUserName, string strPassword, string strFirmDataFile,
		                                                      ref string verUpCgiName, ref List<HttpContent> httpContents)
		{
			return MakeDllRetCode(5005, 5032);
		}

		/// <summary>
		/// CGI and form of the extension unit update: not supported by a model without units (5005, 5032).
		/// </summary>
		protected virtual int CreateVersionUpInformationForExtend(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword,
		                                                          string strFirmDataFile, ref string verUpCgiName,
		                                                          ref List<HttpContent> httpContents, ref string[] extendUnitVersions)
		{
			return MakeDllRetCode(5005, 5032);
		}

		/// <summary>True when the reply to the system update reports success (here: any reply).</summary>
		protected virtual bool IsSuccessVersionUpSystemSoftware(string strHttpRes)
		{
			return !string.IsNullOrEmpty(strHttpRes);
		}

		/// <summary>True when the reply to the OS update reports success (here: any reply).</summary>
		protected virtual bool IsSuccessVersionUpSystemOS(string strHttpRes)
		{
			return !string.IsNullOrEmpty(strHttpRes);
		}

		/// <summary>True when the reply to the extension unit update reports success (here: any reply).</summary>
		protected virtual bool IsSuccessVersionUpSystemExtend(string strHttpRes)
		{
			return !string.IsNullOrEmpty(strHttpRes);
		}
		#endregion

		#region Reboot
		/// <summary>
		/// Restarts the recorder (update.cgi?RESET=1, 60 s); a 4xx/5xx status gives (5020, status).
		/// </summary>
		public virtual int Reboot(IPAddress iPAddr, int httpPortNo, string userName, string password)
		{
			ProtocolHttp http = new ProtocolHttp(iPAddr, httpPortNo, userName, password);
			http.TimeoutSend = 60 * 1000;
			http.TimeoutRecv = http.TimeoutSend;
			WebResult webResult = http.HttpGet("/cgi-bin/update.cgi?RESET=1", StdProtocolCommon.ResponseTypes.String);
			int statusClass = webResult.StatusCode / 100;
			if (!http.IsSuccess(webResult.StatusCode) && (4 == statusClass || 5 == statusClass))
			{
				return MakeDllRetCode(5020, webResult.StatusCode);
			}
			return MakeDllRetCode(DLL_OK, DLL_OK);
		}
		#endregion

		#region Logs
		/// <summary>
		/// Downloads the logs of CreateLogInformation (DeviceCtrl.DownloadLog), opening the FTP
		/// port first where the model needs it.
		/// </summary>
		public override int DownloadLog(IPAddress ipAddr, int httpPortNo, int ftpPortNo, int telnetPortNo,
		                                string userName, string password, string saveRootPath, ref StGetInfo getInfo)
		{
			m_nHttpPortNo = httpPortNo;
			m_strAdminUserName = userName;
			m_strAdminPassword = password;
			int ret = OpenFtpPort(ipAddr);
			return IsSuccess(ret) ? base.DownloadLog(ipAddr, httpPortNo, ftpPortNo, telnetPortNo, userName, password, saveRootPath, ref getInfo) : ret;
		}
		#endregion

		#region Setup file
		/// <summary>
		/// The setup file handling of the model and firmware version.
		/// </summary>
		protected virtual DataFileCtrl CreateDataFileControl()
		{
			return new DataFileCtrl();
		}

		/// <summary>
		/// Saves the recorder's setup file as rootSavePath\name_IP_vversion.ext (fileName).
		/// getInfo is read when null.
		/// </summary>
		public override int DownloadProperty(IPAddress iPAddr, int httpPortNo, int ftpPortNo, string userName, string password,
		                                    string rootSavePath, ref string fileName, ref StGetInfo getInfo)
		{
			m_strAdminUserName = userName;
			m_strAdminPassword = password;
			m_nFtpPortNo = ftpPortNo;
			m_nHttpPortNo = httpPortNo;
			int ret = (null == getInfo) ? GetInfo(DeviceType, iPAddr, httpPortNo, userName, password, ref getInfo) : MakeDllRetCode(DLL_OK, DLL_OK);
			if (!IsSuccess(ret))
			{
				return ret;
			}
			fileName = string.Format("{0}_{1}_v{2}{3}", getInfo.name, iPAddr, getInfo.ver, Path.GetExtension(m_CurSetupFileName));
			return DownloadSetupFile(iPAddr, rootSavePath, fileName);
		}

		/// <summary>
		/// Sends a saved setup file to the recorder.
		/// </summary>
		public override int UploadProperty(IPAddress iPAddr, int httpPortNo, int ftpPortNo, string userName, string password,
		                                  string uploadFileName, ref StGetInfo getInfo)
		{
			m_strAdminUserName = userName;
			m_strAdminPassword = password;
			m_nFtpPortNo = ftpPortNo;
			m_nHttpPortNo = httpPortNo;
			return UploadProperties(iPAddr, uploadFileName, uploadFileName, false);
		}

		/// <summary>
		/// Downloads the setup file (m_CurSetupFileName) into folder\fileName.
		/// </summary>
		public int DownloadSetupFile(IPAddress iPAddr, string folder, string fileName)
		{
			string localPath = null;
			return DownloadSetupFile(iPAddr, folder, fileName, true, ref localPath);
		}

		/// <summary>
		/// Downloads the setup file (m_CurSetupFileName) over FTP into folder\fileName, opening
		/// the FTP port first where the model needs it; localPath is the file written. Without
		/// fSaveFile the file is removed again (only the transfer is checked).
		/// </summary>
		public int DownloadSetupFile(IPAddress iPAddr, string folder, string fileName, bool fSaveFile, ref string localPath)
		{
			int ret = OpenFtpPort(iPAddr);
			if (!IsSuccess(ret))
			{
				return ret;
			}
			Directory.CreateDirectory(folder);
			localPath = Path.Combine(folder, fileName);
			string target = localPath;
			ret = TransferSetupFile(iPAddr, ftp => ftp.DownloadFile(m_CurSetupFileName, target), ERR_CLS_SETTING_FILE_DOWNLOAD);
			if (!fSaveFile)
			{
				RemoveFile(localPath);
			}
			return ret;
		}

		/// <summary>
		/// Sends a setup file over FTP as m_NewSetupFileName, opening the FTP port first where
		/// the model needs it. logPath names the recorder's file it was made from (for the log).
		/// </summary>
		public int UploadProperties(IPAddress iPAddr, string logPath, string uploadFileName, bool fRemoveFile)
		{
			WriteAppLog(string.Format("setup file upload {0} (from {1}) as {2}", uploadFileName, logPath, m_NewSetupFileName));
			int ret = OpenFtpPort(iPAddr);
			if (IsSuccess(ret))
			{
				ret = TransferSetupFile(iPAddr, ftp => ftp.UploadFile(uploadFileName, m_NewSetupFileName), ERR_CLS_SETTING_FILE_UPLOAD);
			}
			if (fRemoveFile)
			{
				RemoveFile(uploadFileName);
			}
			return ret;
		}

		/// <summary>
		/// One FTP transfer with the administrator account; a failure gives (errClass, detail).
		/// </summary>
		private int TransferSetupFile(IPAddress iPAddr, Func<ProtocolFtpExt, int> transfer, int errClass)
		{
			ProtocolFtpExt ftp = CreateFtpExtCtrl();
			ftp.HostAddress = iPAddr.ToString();
			ftp.PortNo = m_nFtpPortNo;
			ftp.UserName = m_strAdminUserName;
			ftp.Password = m_strAdminPassword;
			try
			{
				int ret = ftp.Connect();
				if (ftp.IsSuccess(ret))
				{
					ret = transfer(ftp);
				}
				if (!ftp.IsSuccess(ret))
				{
					WriteAppLog(string.Format("FTP Err: {0} {1}", ftp.LastReply, ftp.LastOsError));
					return MakeDllRetCode(errClass, GetDllErrDetail(ret));
				}
				return MakeDllRetCode(DLL_OK, DLL_OK);
			}
			finally
			{
				ftp.Disconnect();
			}
		}

		/// <summary>
		/// Opens the FTP port where the model needs it: set_server ftpserver=1 with a login UID,
		/// then waits WaitTimeExecuteAfterOpenFtpPort.
		/// </summary>
		private int OpenFtpPort(IPAddress iPAddr)
		{
			if (!NeedOpenFtpPort)
			{
				return MakeDllRetCode(DLL_OK, DLL_OK);
			}
			string uid = null;
			int ret = MakeDllRetCode(DLL_OK, DLL_OK);
			lock (s_FtpPortOpenUIDs)
			{
				if (!UseStaticFtpPortOpenUID || !s_FtpPortOpenUIDs.TryGetValue(iPAddr.ToString(), out uid))
				{
					ret = Login(iPAddr, m_nHttpPortNo, m_strAdminUserName, m_strAdminPassword, ref uid);
				}
			}
			if (IsSuccess(ret))
			{
				ret = OpenPort(UriSchemes.Ftp, CreateHttpCtrl(iPAddr, m_nHttpPortNo, m_strAdminUserName, m_strAdminPassword), "UID=" + uid);
			}
			lock (s_FtpPortOpenUIDs)
			{
				// A UID that no longer opens the port is dropped; the next try logs in again.
				if (UseStaticFtpPortOpenUID && IsSuccess(ret))
				{
					s_FtpPortOpenUIDs[iPAddr.ToString()] = uid;
				}
				else
				{
					s_FtpPortOpenUIDs.Remove(iPAddr.ToString());
				}
			}
			if (IsSuccess(ret))
			{
				Thread.Sleep(WaitTimeExecuteAfterOpenFtpPort);
			}
			return ret;
		}

		/// <summary>
		/// The FTP client of the model.
		/// </summary>
		protected virtual ProtocolFtpExt CreateFtpExtCtrl()
		{
			return new ProtocolFtpExt();
		}

		/// <summary>
		/// Deletes a local work file if it exists.
		/// </summary>
		public void RemoveFile(string fileName)
		{
			if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
			{
				File.Delete(fileName);
			}
		}
		#endregion
	}
}
