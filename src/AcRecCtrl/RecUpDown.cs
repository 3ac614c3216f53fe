using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
	/// <summary>
	/// The batch worker of SARecControl: one thread per queued recorder reads its getinfo, picks
	/// its model class (RecCtrl.CreateRecCtrl) and transfers its settings over FTP. ND200/ND300
	/// (REC_200/300/300A) send and receive the XML setup document (downXmlData on download);
	/// the other models send a setup file or save theirs into the slot's folder. SARecControl's
	/// timer polls CheckCommStatus (-2 = the slot is done) and reads the result with
	/// GetCommErrors.
	/// </summary>
	public class RecUpDown : IDisposable
	{
		/// <summary>
		/// Remote name of the ND200/ND300 XML setup document.
		/// </summary>
		public const string XmlSetupFileName = "/data/USER_DATA/setup_data.xml";

		/// <summary>Slot state: not started or not queued.</summary>
		private const int StatusIdle = -1;
		/// <summary>Slot state: transferring.</summary>
		private const int StatusRunning = 0;
		/// <summary>Slot state: done (CheckCommStatus).</summary>
		private const int StatusEnd = -2;

		/// <summary>
		/// Result of each slot of the last job (DLL return code).
		/// </summary>
		private static readonly int[] s_CommErrors = new int[DeviceCtrl.REC_MAX];

		/// <summary>
		/// The downloaded XML setup documents of the ND200/ND300 slots.
		/// </summary>
		public XmlDocument[] downXmlData = new XmlDocument[DeviceCtrl.REC_MAX];

		private readonly int m_nMode;
		private readonly int[] m_nModelNo;
		private readonly InfoIpAddr[] m_infoIpAddr;
		private readonly int[] m_nFtpPortNo;
		private readonly string[] m_strUserName;
		private readonly string[] m_strPassword;
		private readonly string[] m_strPath;
		private readonly PropRecorder[] m_propRecorder;
		private readonly int[] m_nPreDllRetCode;
		private readonly int[] m_nStatus = new int[DeviceCtrl.REC_MAX];
		private readonly DeviceCtrl.StGetInfo[] m_getInfo = new DeviceCtrl.StGetInfo[DeviceCtrl.REC_MAX];
		private readonly string[] m_strFileName = new string[DeviceCtrl.REC_MAX];
		private readonly Thread[] m_threads;
		private volatile bool m_bStop;

		/// <summary>
		/// Starts one worker per queued slot (a slot with model -1 or no address is skipped).
		/// The arrays are SARecControl's queue; the worker reads them.
		/// </summary>
		/// <param name="nMode">DeviceCtrl.ModeDownload or ModeUpload.</param>
		/// <param name="nCount">Number of queued slots.</param>
		/// <param name="nPreDllRetCode">Per slot: a failure found on queuing ends the slot with it.</param>
		public RecUpDown(int nMode, int nCount, int[] nModelNo, InfoIpAddr[] infoIpAddr, int[] nFtpPortNo,
		                 string[] strUserName, string[] strPassword, string[] strPath, PropRecorder[] propRecorder, int[] nPreDllRetCode)
		{
			m_nMode = nMode;
			m_nModelNo = nModelNo;
			m_infoIpAddr = infoIpAddr;
			m_nFtpPortNo = nFtpPortNo;
			m_strUserName = strUserName;
			m_strPassword = strPassword;
			m_strPath = strPath;
			m_propRecorder = propRecorder;
			m_nPreDllRetCode = nPreDllRetCode;
			m_threads = new Thread[nCount];
			for (int i = 0; i < nCount; i++)
			{
				m_nStatus[i] = StatusIdle;
				if (-1 == nModelNo[i] || null == infoIpAddr[i])
				{
					continue;
				}
				s_CommErrors[i] = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_OK, DeviceCtrl.DLL_OK);
				int n = i;
				m_threads[i] = new Thread(() => Run(n));
				m_threads[i].IsBackground = true;
				m_threads[i].Start();
			}
		}

		/// <summary>
		/// The result of a slot of the last job.
		/// </summary>
		public static int GetCommErrors(int n)
		{
			return s_CommErrors[n];
		}

		/// <summary>
		/// The result of a slot of the last job (the same as GetCommErrors).
		/// </summary>
		public static int CheckCommErrors(int n)
		{
			return GetCommErrors(n);
		}

		/// <summary>
		/// State of a slot: -1 not started (or not queued), 0 transferring, -2 done.
		/// </summary>
		public int CheckCommStatus(int n)
		{
			return m_nStatus[n];
		}

		/// <summary>
		/// True once the slot's transfer has started.
		/// </summary>
		public bool CheckCommStatusExe(int n)
		{
			return StatusIdle != m_nStatus[n];
		}

		/// <summary>
		/// Name of the file of a slot: name_IP_vversion with the model's setup file extension.
		/// </summary>
		public string GetInfoFileName(int n)
		{
			return m_strFileName[n];
		}

		/// <summary>
		/// The device information of a done slot: result, model, address, MAC, name and version
		/// from its getinfo.
		/// </summary>
		public void Set_devinf(int n, ref TargetDeviceInfo devInf)
		{
			DeviceCtrl.StGetInfo getInfo = m_getInfo[n];
			devInf = new TargetDeviceInfo(SystemAdmin.eProgressDeviceStates.COMPLETED, s_CommErrors[n], (int)SystemAdmin.eSaDeviceKinds.eREC,
			                              m_nModelNo[n], m_infoIpAddr[n].IpAddr, (null == getInfo) ? null : ConvertMAC.ToByteArry(getInfo.mac));
			devInf.ModelName = (null == getInfo) ? null : getInfo.name;
			devInf.Version = (null == getInfo) ? null : getInfo.ver;
		}

		/// <summary>
		/// Waits for all slots to end; gives the number of slots that failed.
		/// </summary>
		public int wait_ND()
		{
			int failed = 0;
			for (int i = 0; i < m_threads.Length; i++)
			{
				if (null != m_threads[i])
				{
					m_threads[i].Join();
					failed += DeviceCtrl.IsSuccess(s_CommErrors[i]) ? 0 : 1;
				}
			}
			return failed;
		}

		/// <summary>
		/// Asks the workers to stop before their next step.
		/// </summary>
		public void Stop_UpDownLoadExe()
		{
			m_bStop = true;
		}

		/// <summary>
		/// Stops the workers.
		/// </summary>
		public void Dispose()
		{
			Stop_UpDownLoadExe();
		}

		/// <summary>
		/// The transfer of one slot; its result goes to s_CommErrors, then the slot is done.
		/// </summary>
		private void Run(int n)
		{
			m_nStatus[n] = StatusRunning;
			int errClass = (DeviceCtrl.ModeDownload == m_nMode) ? DeviceCtrl.DllErrClass.DOWNLOAD_REST_SETTING : DeviceCtrl.DllErrClass.UPLOAD_REST_SETTING;
			int ret;
			try
			{
				ret = Transfer(n);
			}
			catch (Exception ex)
			{
				SharedInstance.AppLog.Write(ex.ToString());
				ret = DeviceCtrl.MakeDllRetCode(errClass, DeviceCtrl.RET_ERR_DLL_INTERNAL_ERROR);
			}
			s_CommErrors[n] = DeviceCtrl.IsSuccess(ret) ? ret : DeviceCtrl.MakeDllRetCode(errClass, DeviceCtrl.GetDllErrDetail(ret));
			SaRecStdAfx3.ssFileWrite(n, string.Format("RecUpDown end class={0} detail={1}", DeviceCtrl.GetDllErrClass(s_CommErrors[n]), DeviceCtrl.GetDllErrDetail(s_CommErrors[n])));
			m_nStatus[n] = StatusEnd;
		}

		/// <summary>
		/// getinfo, the model class, then the download or upload of the slot.
		/// </summary>
		private int Transfer(int n)
		{
			if (!DeviceCtrl.IsSuccess(m_nPreDllRetCode[n]))
			{
				return m_nPreDllRetCode[n];
			}
			InfoIpAddr ip = m_infoIpAddr[n];
			IPAddress ipAddr = new IPAddress(Network.IntIPv4AddrToByteArry(ip.IpAddr));
			int ret = DeviceCtrl.GetInfo(SystemAdmin.eSaDeviceKinds.eREC, ipAddr, ip.HttpPortNo, m_strUserName[n], m_strPassword[n], ref m_getInfo[n]);
			RecCtrl recCtrl = DeviceCtrl.IsSuccess(ret) ? RecCtrl.CreateRecCtrl(m_nModelNo[n], m_getInfo[n].ver) : null;
			if (!DeviceCtrl.IsSuccess(ret) || null == recCtrl || m_bStop)
			{
				return DeviceCtrl.IsSuccess(ret) ? DeviceCtrl.MakeDllRetCode(DeviceCtrl.DllErrClass.COMMOM, DllErrDetail.INVALID_PARAMETERS) : ret;
			}
			using (recCtrl)
			{
				recCtrl.HttpPortNo = ip.HttpPortNo;
				recCtrl.FtpPortNo = (ushort)((0 < m_nFtpPortNo[n]) ? m_nFtpPortNo[n] : 21);
				recCtrl.AdminUserName = m_strUserName[n];
				recCtrl.AdminPassword = m_strPassword[n];
				m_strFileName[n] = string.Format("{0}_{1}_v{2}{3}", m_getInfo[n].name, ipAddr, m_getInfo[n].ver, Path.GetExtension(recCtrl.m_CurSetupFileName));
				bool bXml = (recCtrl is RecCtrlND200300);
				string work = Path.Combine(Path.GetTempPath(), string.Format("rec{0}_{1}{2}", n, StdProtocolCommon.CreateRandString(8), ".xml"));
				if (DeviceCtrl.ModeDownload == m_nMode && bXml)
				{
					ret = recCtrl.DownloadSetupFile(ipAddr, Path.GetTempPath(), Path.GetFileName(work));
					if (DeviceCtrl.IsSuccess(ret))
					{
						downXmlData[n] = new XmlDocument();
						downXmlData[n].Load(work);
					}
					recCtrl.RemoveFile(work);
				}
				else if (DeviceCtrl.ModeDownload == m_nMode)
				{
					ret = recCtrl.DownloadSetupFile(ipAddr, m_strPath[n] ?? SharedInstance.DataPath, m_strFileName[n]);
				}
				else if (null != m_propRecorder[n])
				{
					XmlDocument xmlData = PropRecCom.Xml_sum_clr(m_propRecorder[n].AH.SetupInf);
					xmlData.PreserveWhitespace = true;
					xmlData.Save(work);
					ret = recCtrl.UploadProperties(ipAddr, m_strFileName[n], work, true);
				}
				else
				{
					ret = recCtrl.UploadProperty(ipAddr, ip.HttpPortNo, recCtrl.FtpPortNo, m_strUserName[n], m_strPassword[n], m_strPath[n], ref m_getInfo[n]);
				}
			}
			return ret;
		}
	}
}
