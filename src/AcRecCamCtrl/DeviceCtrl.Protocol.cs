using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;

namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
	/// <summary>
	/// The device operations of DeviceCtrl that run over the protocols: device information,
	/// opening and closing the FTP port, CGI batches, FTP folder and log downloads, reboot waits.
	/// </summary>
	public partial class DeviceCtrl
	{
		#region Constants
		/// <summary>
		/// Getinfo page of the cameras.
		/// </summary>
		private const string GETINFO_CAMERA = "/cgi-bin/getinfo?FILE=1";

		/// <summary>
		/// Getinfo CGI of the recorders and decoders.
		/// </summary>
		private const string GETINFO_RECORDER = "/cgi-bin/getinfo.cgi";

		/// <summary>
		/// CGI that starts and stops the device's servers.
		/// </summary>
		private const string SET_SERVER_CGI = "/cgi-bin/set_server";

		/// <summary>
		/// Time (ms) to send a firmware file: this much plus SEND_MSEC_PER_KBYTE per kilobyte.
		/// </summary>
		private const int SEND_TIMEOUT_BASE = 60 * 1000;

		/// <summary>
		/// Send time (ms) allowed per kilobyte of a firmware file (about 10 KB/s).
		/// </summary>
		private const int SEND_MSEC_PER_KBYTE = 100;
		#endregion

		#region Fields
		/// <summary>
		/// Ports opened by OpenPort, by URI scheme (DeviceCtrl.UriSchemes).
		/// </summary>
		protected bool[] m_OpenedPortStateArry = new bool[2];

		/// <summary>
		/// The logs of the device, listed by CreateLogInformation and fetched by DownloadLog.
		/// </summary>
		protected List<DeviceLogInfo> m_LogInfoList = new List<DeviceLogInfo>();
		#endregion

		#region Device information
		/// <summary>
		/// Reads model name, version and MAC from the device's getinfo page (60 s, no retry).
		/// </summary>
		public static int GetInfo(SystemAdmin.eSaDeviceKinds deviceKind, IPAddress ipAddr, int httpPortNo,
		                          string userName, string password, ref StGetInfo getInfo)
		{
			return GetInfo(deviceKind, ipAddr, httpPortNo, userName, password, 60 * 1000, 0, 0, ref getInfo);
		}

		/// <summary>
		/// Reads model name, version and MAC from the device's getinfo page: cameras
		/// "/cgi-bin/getinfo?FILE=1", the others "/cgi-bin/getinfo.cgi"; lines NAME=, VERSION=,
		/// MAC= (a value ends at the line end or '&lt;'). A failed request returns the HTTP
		/// client's code (HTTP status or cause as detail).
		/// </summary>
		/// <param name="timeout">Send and receive time-out (ms).</param>
		/// <param name="retryCnt">Repeats of a request that got no reply.</param>
		/// <param name="retryInterval">Pause (ms) before a repeat.</param>
		public static int GetInfo(SystemAdmin.eSaDeviceKinds deviceKind, IPAddress ipAddr, int httpPortNo,
		                          string userName, string password, int timeout, int retryCnt, int retryInterval,
		                          ref StGetInfo getInfo)
		{
			ProtocolHttp http = new ProtocolHttp(ipAddr, httpPortNo, userName, password);
			http.TimeoutSend = timeout;
			http.TimeoutRecv = timeout;
			http.RetryCnt = retryCnt;
			http.RetryInterval = retryInterval;
			int httpStatus = 0;
			string text = string.Empty;
			int ret = http.HttpGet(IsCameraKind(deviceKind) ? GETINFO_CAMERA : GETINFO_RECORDER, ref httpStatus, ref text);
			if (!http.IsSuccess(ret))
			{
				SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0} httpState:{1} .NetErrText{2}", http.UriText, httpStatus, http.LastOsError));
				return ret;
			}
			string name = GetInfoValue(text, "NAME=");
			string ver = GetInfoValue(text, "VERSION=");
			string mac = GetInfoValue(text, "MAC=");
			if (null == name || null == ver || null == mac)
			{
				return MakeDllRetCode(ProtocolCommon.ErrClassHttp, (int)ProtocolCommon.ErrCauses.ProtocolViolation);
			}
			getInfo = new StGetInfo();
			getInfo.name = name;
			getInfo.ver = ver;
			getInfo.mac = mac;
			return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
		}

		/// <summary>
		/// GetInfo of the device at an int address (InfoIpAddr.IpAddr).
		/// </summary>
		public static int GetInfo(SystemAdmin.eSaDeviceKinds deviceKind, int ipv4Addr, int httpPortNo,
		                          string userName, string password, int timeout, int retryCnt, int retryInterval,
		                          ref StGetInfo getInfo)
		{
			return GetInfo(deviceKind, new IPAddress(Network.IntIPv4AddrToByteArry(ipv4Addr)), httpPortNo,
			               userName, password, timeout, retryCnt, retryInterval, ref getInfo);
		}

		/// <summary>
		/// True for the camera kinds (their getinfo is the camera page).
		/// </summary>
		private static bool IsCameraKind(SystemAdmin.eSaDeviceKinds deviceKind)
		{
			return SystemAdmin.eSaDeviceKinds.CAMERA == deviceKind;
		}

		/// <summary>
		/// The value after a key at the start of a line, up to the line end or '&lt;'; null when
		/// no line has the key.
		/// </summary>
		private static string GetInfoValue(string text, string key)
		{
			Match m = Regex.Match(text ?? string.Empty, "(?m)^" + Regex.Escape(key) + "([^\\r\\n<]*)");
			return m.Success ? m.Groups[1].Value.Trim() : null;
		}
		#endregion

		#region Port control
		/// <summary>
		/// Starts a server of the device (set_server CGI, e.g. ftpserver=1) and marks the port
		/// open. extraParms, when not empty, is added to the CGI parameters.
		/// </summary>
		public int OpenPort(int uriScheme, ProtocolHttp http, string extraParms = "")
		{
			int ret = SetServer(uriScheme, http, 1, extraParms);
			if (IsSuccess(ret))
			{
				m_OpenedPortStateArry[uriScheme] = true;
			}
			return ret;
		}

		/// <summary>
		/// Stops a server of the device (set_server CGI, e.g. ftpserver=0) and marks the port
		/// closed.
		/// </summary>
		public int ClosePort(int uriScheme, ProtocolHttp http, string extraParms = "")
		{
			int ret = SetServer(uriScheme, http, 0, extraParms);
			if (IsSuccess(ret))
			{
				m_OpenedPortStateArry[uriScheme] = false;
			}
			return ret;
		}

		/// <summary>
		/// POST of set_server with the server's switch (only FTP has one).
		/// </summary>
		private int SetServer(int uriScheme, ProtocolHttp http, int onOff, string extraParms)
		{
			if (UriSchemes.Ftp != uriScheme)
			{
				return MakeDllRetCode(eErrClasses.ErrClsPortControl, ProtocolCommon.ErrCauses.NotSupported);
			}
			string parms = string.Format("ftpserver={0}", onOff);
			if (!string.IsNullOrEmpty(extraParms))
			{
				parms += "&" + extraParms;
			}
			int httpStatus = 0;
			string response = string.Empty;
			int ret = http.HttpPost(SET_SERVER_CGI, string.Empty, parms, ref httpStatus, ref response);
			if (!http.IsSuccess(ret))
			{
				SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0} cgiParm:{1} httpState:{2} httpRes:{3} .NetErrText{4}",
					http.UriText, parms, httpStatus, response, http.LastOsError));
				return MakeDllRetCode(eErrClasses.ErrClsPortControl, GetDllErrDetail(ret));
			}
			return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
		}
		#endregion

		#region CGI
		/// <summary>
		/// Creates the HTTP client of a device.
		/// </summary>
		protected virtual ProtocolHttp CreateHttpCtrl(IPAddress ipAddr, int httpPortNo, string userName, string password)
		{
			return new ProtocolHttp(ipAddr, httpPortNo, userName, password);
		}

		/// <summary>
		/// Sends the CGIs in order (POST: parameters as the form body; GET: "name?parameters") and
		/// stops at the first failure: class ErrClsCgiExec with the HTTP status (or cause) as
		/// detail.
		/// </summary>
		protected virtual int ExecCGIs(HttpMethods method, ProtocolHttp http, List<CGIText> cgiTexts)
		{
			foreach (CGIText cgiText in cgiTexts)
			{
				int httpStatus = 0;
				string response = string.Empty;
				int ret;
				if (HttpMethods.Post == method)
				{
					ret = http.HttpPost(cgiText.CGIName, string.Empty, cgiText.CGIParm, ref httpStatus, ref response);
				}
				else
				{
					string uri = string.IsNullOrEmpty(cgiText.CGIParm) ? cgiText.CGIName : cgiText.CGIName + "?" + cgiText.CGIParm;
					ret = http.HttpGet(uri, ref httpStatus, ref response);
				}
				if (!http.IsSuccess(ret))
				{
					SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0} cgi:{1} cgiParm:{2} httpState:{3} httpRes:{4} .NetErrText{5}",
						http.UriText, cgiText.CGIName, cgiText.CGIParm, httpStatus, response, http.LastOsError));
					return MakeDllRetCode(eErrClasses.ErrClsCgiExec, GetDllErrDetail(ret));
				}
			}
			return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
		}

		/// <summary>
		/// Send time-out (ms) of a firmware file: a minute plus about 10 KB/s of its size (a
		/// minute when the file cannot be read).
		/// </summary>
		public int CalculateVersionUpSendTimeout(string fileName)
		{
			FileInfo file = new FileInfo(fileName);
			long kbytes = file.Exists ? (file.Length + 1023) / 1024 : 0;
			return (int)Math.Min(int.MaxValue, SEND_TIMEOUT_BASE + kbytes * SEND_MSEC_PER_KBYTE);
		}
		#endregion

		#region FTP folders
		/// <summary>
		/// Downloads a remote folder with its subfolders into a local folder. A file whose failure
		/// detail is one of okCodes is skipped; another failure ends the download with that code.
		/// </summary>
		public int DownloadFtpFolder(ProtocolFtpExt ftp, string folderName, string localPath, int[] okCodes)
		{
			List<string> files = new List<string>();
			List<string> folders = new List<string>();
			int ret = ftp.ListDirectory(folderName, files, folders);
			if (!ftp.IsSuccess(ret))
			{
				return ret;
			}
			Directory.CreateDirectory(localPath);
			foreach (string file in files)
			{
				ret = ftp.DownloadFile(RemotePath(folderName, file), Path.Combine(localPath, file));
				if (!ftp.IsSuccess(ret) && !IsOkCode(ret, okCodes))
				{
					return ret;
				}
			}
			foreach (string folder in folders)
			{
				ret = DownloadFtpFolder(ftp, RemotePath(folderName, folder), Path.Combine(localPath, folder), okCodes);
				if (!ftp.IsSuccess(ret) && !IsOkCode(ret, okCodes))
				{
					return ret;
				}
			}
			return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
		}

		/// <summary>
		/// Downloads the files of a remote folder whose names match a pattern ("*.conf") into a
		/// local folder (no subfolders). A file whose failure detail is one of okCodes is skipped.
		/// </summary>
		public int DownloadFtpFolderToFile(ProtocolFtpExt ftp, string folderName, string filePattern, string localPath, int[] okCodes)
		{
			List<string> files = new List<string>();
			List<string> folders = new List<string>();
			int ret = ftp.ListDirectory(folderName, files, folders);
			if (!ftp.IsSuccess(ret))
			{
				return ret;
			}
			Regex pattern = new Regex("^" + Regex.Escape(filePattern ?? "*").Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
			Directory.CreateDirectory(localPath);
			foreach (string file in files)
			{
				if (!pattern.IsMatch(file))
				{
					continue;
				}
				ret = ftp.DownloadFile(RemotePath(folderName, file), Path.Combine(localPath, file));
				if (!ftp.IsSuccess(ret) && !IsOkCode(ret, okCodes))
				{
					return ret;
				}
			}
			return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
		}

		/// <summary>
		/// A remote path of a name in a folder ("." or empty: the current directory).
		/// </summary>
		private static string RemotePath(string folderName, string name)
		{
			if (string.IsNullOrEmpty(folderName) || "." == folderName)
			{
				return name;
			}
			return folderName.TrimEnd('/') + "/" + name;
		}

		/// <summary>
		/// True when the detail of a failure is one of the accepted codes.
		/// </summary>
		private static bool IsOkCode(int ret, int[] okCodes)
		{
			return null != okCodes && 0 <= Array.IndexOf(okCodes, GetDllErrDetail(ret));
		}
		#endregion

		#region Logs
		/// <summary>
		/// Starts the device's log list; model classes add their logs after calling this.
		/// </summary>
		protected virtual void CreateLogInformation()
		{
			m_LogInfoList = new List<DeviceLogInfo>();
		}

		/// <summary>
		/// Name of a device's log folder: model_IP_vversion.
		/// </summary>
		public string CreateSaveLogFolderName(object modelName, IPAddress ipAddr, object version)
		{
			return string.Format("{0}_{1}_v{2}", modelName, ipAddr, version);
		}

		/// <summary>
		/// Downloads the logs that CreateLogInformation lists (HTTP pages, FTP folders and files,
		/// telnet command output) into saveRootPath\model_IP_vversion.
		/// </summary>
		public virtual int DownloadLog(IPAddress ipAddr, int httpPortNo, int ftpPortNo, int telnetPortNo,
		                               string userName, string password, string saveRootPath, ref StGetInfo getInfo)
		{
			string savePath = Path.Combine(saveRootPath, CreateSaveLogFolderName(getInfo.name, ipAddr, getInfo.ver));
			Directory.CreateDirectory(savePath);
			CreateLogInformation();
			foreach (DeviceLogInfo logInfo in m_LogInfoList)
			{
				int ret;
				if (logInfo is LogInfoHttp)
				{
					ret = DownloadLogHttp((LogInfoHttp)logInfo, new ProtocolHttp(ipAddr, httpPortNo, userName, password), savePath);
				}
				else if (logInfo is LogInfoFtp)
				{
					ret = DownloadLogFtp((LogInfoFtp)logInfo, new ProtocolFtpExt(ipAddr, ftpPortNo, userName, password), savePath);
				}
				else
				{
					LogInfoTelnet telnetInfo = (LogInfoTelnet)logInfo;
					ret = DownloadLogTelnet(telnetInfo,
						new ProtocolTelnet(ipAddr.ToString(), telnetPortNo, userName, password, telnetInfo.Charset), savePath);
				}
				if (!IsSuccess(ret))
				{
					return ret;
				}
			}
			return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
		}

		/// <summary>
		/// One HTTP log: a fixed CGI, or the pages of a range until the judge ends it.
		/// </summary>
		private int DownloadLogHttp(LogInfoHttp logInfo, ProtocolHttp http, string savePath)
		{
			int first = (LogInfoHttp.CGITypes.Range1 == logInfo.CGIType) ? logInfo.RangeStart : 0;
			int last = (LogInfoHttp.CGITypes.Range1 == logInfo.CGIType) ? logInfo.RangeEnd : 0;
			for (int page = first; page <= last; page++)
			{
				WebResult webResult = http.HttpGet(string.Format(logInfo.CGIName, page), logInfo.ResponseType);
				LogInfoHttp.CGIResults judged;
				if (null != logInfo.CheckResult)
				{
					judged = logInfo.CheckResult(http, webResult);
				}
				else
				{
					judged = http.IsSuccess(webResult.StatusCode) ? LogInfoHttp.CGIResults.NormalPart : LogInfoHttp.CGIResults.Error;
				}
				if (LogInfoHttp.CGIResults.Error == judged)
				{
					return MakeDllRetCode(logInfo.ErrorClass, webResult.StatusCode);
				}
				if (LogInfoHttp.CGIResults.EmptyContents == judged)
				{
					break;
				}
				File.WriteAllBytes(Path.Combine(savePath, string.Format(logInfo.FileName, page)), webResult.ResponseByteArray ?? new byte[0]);
				if (LogInfoHttp.CGIResults.NormalPart == judged)
				{
					break;
				}
			}
			return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
		}

		/// <summary>
		/// One FTP log: change to the drive (550 accepted), then the folder (with subfolders) or
		/// the file into the save folder; a missing file or folder (550) is not an error.
		/// </summary>
		private int DownloadLogFtp(LogInfoFtp logInfo, ProtocolFtpExt ftp, string savePath)
		{
			int[] okCodes = new int[] { ProtocolFtpExt.RetStateFileUnavailable };
			try
			{
				int ret = ftp.Connect();
				if (!ftp.IsSuccess(ret))
				{
					return MakeDllRetCode(eErrClasses.ErrClsFtpConn, GetDllErrDetail(ret));
				}
				if (!string.IsNullOrEmpty(logInfo.DriveName) && "." != logInfo.DriveName)
				{
					ret = ftp.ChangeDirectory(logInfo.DriveName);
					if (!ftp.IsSuccess(ret) && !IsOkCode(ret, okCodes))
					{
						return MakeDllRetCode(eErrClasses.ErrClsFtpCwd, GetDllErrDetail(ret));
					}
				}
				string localPath = Path.Combine(savePath, logInfo.SaveFolderName);
				if (LogInfoFtp.UnitTypes.Folder == logInfo.UnitType)
				{
					ret = DownloadFtpFolder(ftp, logInfo.FolderName, localPath, okCodes);
				}
				else
				{
					Directory.CreateDirectory(localPath);
					ret = ftp.DownloadFile(RemotePath(logInfo.FolderName, logInfo.FileName), Path.Combine(localPath, logInfo.FileName));
				}
				if (!ftp.IsSuccess(ret) && !IsOkCode(ret, okCodes))
				{
					return ret;
				}
				return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
			}
			finally
			{
				ftp.Disconnect();
			}
		}

		/// <summary>
		/// One telnet log: log in, run the commands in order and write their output to one file.
		/// A command that gives no prompt within its time keeps what it printed and the next one
		/// follows.
		/// </summary>
		private int DownloadLogTelnet(LogInfoTelnet logInfo, ProtocolTelnet telnet, string savePath)
		{
			try
			{
				int ret = telnet.Login();
				if (!telnet.IsSuccess(ret))
				{
					return ret;
				}
				StringBuilder text = new StringBuilder();
				foreach (TelnetUnixCommandInformation command in logInfo.Commands)
				{
					string output = string.Empty;
					ret = telnet.ExecuteCommand(command.Command, command.Timeout, ref output);
					text.Append(command.Command).Append(output);
					if (!telnet.IsSuccess(ret) && (int)ProtocolCommon.ErrCauses.Timeout != GetDllErrDetail(ret))
					{
						return ret;
					}
				}
				File.WriteAllText(Path.Combine(savePath, logInfo.DataFileName), text.ToString(), Encoding.GetEncoding(28591));
				return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
			}
			finally
			{
				telnet.Disconnect();
			}
		}
		#endregion

		#region Reboot
		/// <summary>
		/// Waits for the target device (m_IPAddress) to restart: up to 20 minutes, checked every
		/// 30 s (ErrClsParam/DevErrCdNoSetIPAddr when no address is set).
		/// </summary>
		protected virtual int WaitForReboot()
		{
			if (null == m_IPAddress)
			{
				return MakeDllRetCode(eErrClasses.ErrClsParam, eErrCodes.DevErrCdNoSetIPAddr);
			}
			return WaitForReboot(m_IPAddress, m_nHttpPortNo, m_strAdminUserName, m_strAdminPassword, 20 * 60 * 1000, 30 * 1000);
		}

		/// <summary>
		/// Waits for a device to restart: every interval it is pinged and, once it answers, its
		/// getinfo read; success when getinfo answers, ErrClsReboot/ErrCdTimeup when the time
		/// runs out.
		/// </summary>
		/// <param name="timeout">Longest wait (ms).</param>
		/// <param name="interval">Pause (ms) before each check.</param>
		protected int WaitForReboot(IPAddress ipAddr, int httpPortNo, string userName, string password, int timeout, int interval)
		{
			ProtocolIcmp icmp = new ProtocolIcmp();
			DateTime limit = DateTime.Now.AddMilliseconds(timeout);
			while (true)
			{
				Thread.Sleep(interval);
				if (icmp.IsSuccess(icmp.Ping(ipAddr)))
				{
					StGetInfo getInfo = null;
					int ret = GetInfo(DeviceType, ipAddr, httpPortNo, userName, password, ref getInfo);
					if (IsSuccess(ret))
					{
						return ret;
					}
				}
				if (limit <= DateTime.Now)
				{
					return MakeDllRetCode(eErrClasses.ErrClsReboot, eErrCodes.ErrCdTimeup);
				}
			}
		}
		#endregion
	}
}
