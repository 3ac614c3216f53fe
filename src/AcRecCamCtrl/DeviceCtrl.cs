using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;

namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
	/// *******************************************************************
	/// <Core Name="DeviceCtrl">
	/// <Name>Device control base class</Name>
	/// <Task>Common base of the camera, recorder, decoder and switch controls</Task>
	/// </Core>
	/// <Summary>
	/// Holds the target device's address, ports and administrator, builds and reads the DLL
	/// return codes, and gives the text helpers and tables that the model classes share.
	/// </Summary>
	/// *******************************************************************
	public partial class DeviceCtrl : IDisposable
	{
		#region DLL return code
		/// <summary>
		/// Error class and detail of a successful result.
		/// </summary>
		private const int DLL_RET_SUCCESS = 5000;

		/// <summary>
		/// Builds a DLL return code: the error class in the high 16 bits, the detail in the low 16 bits.
		/// </summary>
		/// <param name="errClass">Error class (an int or an error-class enum).</param>
		/// <param name="errDetail">Error detail (an int, an HTTP status or an error-detail enum).</param>
		/// <returns>DLL return code.</returns>
		public static int MakeDllRetCode(object errClass, object errDetail)
		{
			int nClass = Convert.ToInt32(errClass);
			int nDetail = Convert.ToInt32(errDetail);
			return (nClass << 16) | (nDetail & 0xFFFF);
		}

		/// <summary>
		/// Error class of a DLL return code.
		/// </summary>
		public static int GetDllErrClass(int nRetCode)
		{
			return (nRetCode >> 16) & 0xFFFF;
		}

		/// <summary>
		/// Error detail of a DLL return code.
		/// </summary>
		public static int GetDllErrDetail(int nRetCode)
		{
			return nRetCode & 0xFFFF;
		}

		/// <summary>
		/// True when the code is the success code (5000, 5000).
		/// </summary>
		public static bool IsSuccess(int nRetCode)
		{
			return DLL_RET_SUCCESS == GetDllErrClass(nRetCode) && DLL_RET_SUCCESS == GetDllErrDetail(nRetCode);
		}
		#endregion

		#region Nested types
		/// <summary>
		/// What GetInfo read from a device.
		/// </summary>
		public class StGetInfo
		{
			/// <summary>Model name.</summary>
			public string name;
			/// <summary>Firmware version.</summary>
			public string ver;
			/// <summary>MAC address as the device writes it.</summary>
			public string mac;
		}

		/// <summary>
		/// Kinds of the process-wide locks taken with Lock.
		/// </summary>
		public enum LockKids
		{
			/// <summary>Limits the device transfers that run in parallel.</summary>
			ExecutiveParallel,
			/// <summary>Guards the field members shared between threads.</summary>
			FieldMember,
		}

		/// <summary>
		/// Execution state of a worker of the legacy engine, as its pollers read CheckExe:
		/// 0 running, 1 done, 3 failed, 23 waiting for the ExecutiveParallel lock.
		/// </summary>
		public enum eExeCode
		{
			recCamCtrlOk = 0,
			recCamCtrlEnd = 1,
			recCamCtrlError = 3,
			recCamCtrlExeFtp = 23,
		}

		/// <summary>
		/// Called when the execution state of a device changes.
		/// </summary>
		public delegate void DelegateCallbackChangedExecuteState(TargetDeviceInfo targetDeviceInfo);

		/// <summary>
		/// Builds the CGI texts of one CGI group from a device's properties (CgiCamInfo,
		/// DecoderCgiInfo). Returns a DLL return code.
		/// </summary>
		public delegate int CreateCGITextsDelegate(SADeviceProperty deviceProperty, ref List<CGIText> cgiTexts);
		#endregion

		#region Fields
		/// <summary>IP address of the target device.</summary>
		protected IPAddress m_IPAddress;
		/// <summary>HTTP port of the target device.</summary>
		protected int m_nHttpPortNo = 80;
		/// <summary>FTP port of the target device.</summary>
		protected int m_nFtpPortNo = 21;
		/// <summary>Administrator user name.</summary>
		protected string m_strAdminUserName = string.Empty;
		/// <summary>Administrator password.</summary>
		protected string m_strAdminPassword = string.Empty;
		/// <summary>MAC address of the target device.</summary>
		protected byte[] m_MACAddress;
		/// <summary>Firmware version of the target device.</summary>
		protected string m_strVersion = string.Empty;
		/// <summary>True while this object holds the ExecutiveParallel lock.</summary>
		protected bool m_LockExecutiveParallel;
		/// <summary>True while this object holds the FieldMember lock.</summary>
		private bool m_LockFieldMember;
		/// <summary>CGI names by CGI kind.</summary>
		protected Dictionary<int, string> m_CgiNameTable = new Dictionary<int, string>();
		/// <summary>Device values by table ID: each entry maps a property value to the device's value.</summary>
		protected Dictionary<int, object> m_DeviceValTable = new Dictionary<int, object>();

		/// <summary>The process-wide locks, one per kind.</summary>
		private static readonly Dictionary<LockKids, SemaphoreSlim> s_Locks = new Dictionary<LockKids, SemaphoreSlim>
		{
			{ LockKids.ExecutiveParallel, new SemaphoreSlim(1, 1) },
			{ LockKids.FieldMember, new SemaphoreSlim(1, 1) },
		};
		#endregion

		#region Constructor
		/// <summary>
		/// Creates the control and its CGI and device-value tables.
		/// </summary>
		public DeviceCtrl()
		{
			CreateCgiNameTable();
			CreateCgiParameterNameTable();
			CreateUploadCgiSequence();
			CreateDeviceValTable();
		}
		#endregion

		#region Properties
		/// <summary>IPv4 address of the target device, lowest byte = first octet (as InfoIpAddr.IpAddr).</summary>
		public int IPv4Addr
		{
			get { return null == m_IPAddress ? 0 : ConvertIp.ToInt(m_IPAddress.GetAddressBytes()); }
			set { m_IPAddress = new IPAddress(BitConverter.GetBytes(value)); }
		}

		/// <summary>HTTP port of the target device.</summary>
		public int HttpPortNo
		{
			get { return m_nHttpPortNo; }
			set { m_nHttpPortNo = value; }
		}

		/// <summary>FTP port of the target device.</summary>
		public ushort FtpPortNo
		{
			get { return (ushort)m_nFtpPortNo; }
			set { m_nFtpPortNo = value; }
		}

		/// <summary>Administrator user name.</summary>
		public string AdminUserName
		{
			get { return m_strAdminUserName; }
			set { m_strAdminUserName = value; }
		}

		/// <summary>Administrator password.</summary>
		public string AdminPassword
		{
			get { return m_strAdminPassword; }
			set { m_strAdminPassword = value; }
		}

		/// <summary>Firmware version of the target device.</summary>
		public string Version
		{
			get { return m_strVersion; }
			set { m_strVersion = value; }
		}

		/// <summary>Model number of the device; -1 where the class serves no single model.</summary>
		public virtual int ModelNo
		{
			get { return -1; }
		}

		/// <summary>Kind of the device.</summary>
		public virtual SystemAdmin.eSaDeviceKinds DeviceType
		{
			get { return SystemAdmin.eSaDeviceKinds.CAMERA; }
		}
		#endregion

		#region Lock and log
		/// <summary>
		/// Takes (true) or releases (false) a process-wide lock. A second take by the same object
		/// and a release of a lock it does not hold do nothing.
		/// </summary>
		public void Lock(LockKids kind, bool bLock)
		{
			bool bHeld = (LockKids.ExecutiveParallel == kind) ? m_LockExecutiveParallel : m_LockFieldMember;
			if (bLock == bHeld)
			{
				return;
			}
			if (bLock)
			{
				s_Locks[kind].Wait();
			}
			else
			{
				s_Locks[kind].Release();
			}
			if (LockKids.ExecutiveParallel == kind)
			{
				m_LockExecutiveParallel = bLock;
			}
			else
			{
				m_LockFieldMember = bLock;
			}
		}

		/// <summary>
		/// Writes an exception or a text to the application log, with the error code of an
		/// AdminConsoleException.
		/// </summary>
		public void WriteAppLog(object log)
		{
			AdminConsoleException acEx = log as AdminConsoleException;
			if (null != acEx)
			{
				SharedInstance.AppLog.Write(string.Format("{0} [{1}] class={2} detail={3} {4}",
					GetType().Name, m_IPAddress, GetDllErrClass(acEx.ErrorCode), GetDllErrDetail(acEx.ErrorCode), acEx));
				return;
			}
			SharedInstance.AppLog.Write(string.Format("{0} [{1}] {2}", GetType().Name, m_IPAddress, log));
		}
		#endregion

		#region Text helpers
		/// <summary>
		/// Joins CGI parameters with '&amp;'.
		/// </summary>
		public string CombainCGIParms(List<string> parms)
		{
			return string.Join("&", parms);
		}

		/// <summary>
		/// The rest of the line that follows a keyword in a page, e.g. " 1;" for
		/// "var giUseSd =" in "var giUseSd = 1;". Null when the keyword is absent.
		/// </summary>
		public string FindKeywordByHtmlText(string htmlText, string keyword)
		{
			return GetKeywordString(keyword, htmlText, false);
		}

		/// <summary>
		/// The rest of the line that follows a keyword, trimmed of white space.
		/// Null when the keyword is absent.
		/// </summary>
		public string GetKeywordString(string keyword, string text)
		{
			return GetKeywordString(keyword, text, true);
		}

		/// <summary>
		/// The rest of the line that follows a keyword. Null when the keyword is absent.
		/// </summary>
		/// <param name="keyword">Keyword, e.g. "IMAGESELECT,\"" or "Mode:".</param>
		/// <param name="text">Page or setdata text.</param>
		/// <param name="bTrim">True to trim white space from the value.</param>
		public string GetKeywordString(string keyword, string text, bool bTrim)
		{
			if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(keyword))
			{
				return null;
			}
			int nStart = text.IndexOf(keyword, StringComparison.Ordinal);
			if (nStart < 0)
			{
				return null;
			}
			nStart += keyword.Length;
			int nEnd = text.IndexOfAny(new char[] { '\r', '\n' }, nStart);
			string strValue = (nEnd < 0) ? text.Substring(nStart) : text.Substring(nStart, nEnd - nStart);
			return bTrim ? strValue.Trim() : strValue;
		}

		/// <summary>
		/// True when two firmware versions are the same, ignoring case and surrounding white space.
		/// </summary>
		public bool IsSameVersion(string strVersion1, object version2)
		{
			if (null == strVersion1 || null == version2)
			{
				return false;
			}
			return string.Equals(strVersion1.Trim(), version2.ToString().Trim(), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Gives the time to set on a device. An unset time (DateTime's default) takes the PC's
		/// clock, after waiting for the next whole second so that the seconds sent are exact.
		/// </summary>
		public static void SetTimeWait(ref DateTime dt)
		{
			if (default(DateTime) != dt)
			{
				return;
			}
			Thread.Sleep(1000 - DateTime.Now.Millisecond);
			dt = DateTime.Now;
		}
		#endregion

		#region CGI and device-value tables
		/// <summary>
		/// Creates the CGI name table; model classes add their CGI names to it.
		/// </summary>
		protected virtual void CreateCgiNameTable()
		{
			m_CgiNameTable = new Dictionary<int, string>();
		}

		/// <summary>
		/// Creates the CGI parameter-name table of a model class.
		/// </summary>
		protected virtual void CreateCgiParameterNameTable()
		{
		}

		/// <summary>
		/// Creates the upload CGI sequence of a model class.
		/// </summary>
		protected virtual void CreateUploadCgiSequence()
		{
		}

		/// <summary>
		/// Creates the device-value table; model classes add their conversions to it.
		/// </summary>
		protected virtual void CreateDeviceValTable()
		{
			m_DeviceValTable = new Dictionary<int, object>();
		}

		/// <summary>
		/// CGI path of a CGI kind: a bare name of the table (the cameras' "set_basic") is under
		/// /cgi-bin/, a path ("/cgi-bin/...") is taken as it is.
		/// </summary>
		public string GetCgiName(object cgiKind)
		{
			string name = m_CgiNameTable[Convert.ToInt32(cgiKind)];
			return name.StartsWith("/", StringComparison.Ordinal) ? name : "/cgi-bin/" + name;
		}

		/// <summary>
		/// Converts a property value to the value the device takes, through the device-value table;
		/// a kind without a table takes the value as it is.
		/// </summary>
		/// <param name="nTableID">Device-value table ID.</param>
		/// <param name="propValue">Property value (the table's key).</param>
		public string ConvertDevicePropertyToDeviceValue(int nTableID, object propValue)
		{
			if (!m_DeviceValTable.ContainsKey(nTableID))
			{
				return Convert.ToString(propValue);
			}
			Dictionary<int, object> table = (Dictionary<int, object>)m_DeviceValTable[nTableID];
			return table[Convert.ToInt32(propValue)].ToString();
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Releases the locks this object still holds.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases the locks this object still holds.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			Lock(LockKids.ExecutiveParallel, false);
			Lock(LockKids.FieldMember, false);
		}
		#endregion
	}
}
