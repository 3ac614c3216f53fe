using System.Net;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
	/// <summary>
	/// The start of SARecControl's queued download and upload (the RecUpDown worker and the 1 s
	/// timer that reports the slots), its device information for the callbacks, and the
	/// firmware update through the recorder's model class.
	/// </summary>
	public partial class SARecControl
	{
		/// <summary>
		/// Starts the queued download: the worker reads each recorder, the timer reports each
		/// slot through the callbacks.
		/// </summary>
		private int StartDownloadRecorderPropertyExe(CallBackRec callbackDownload)
		{
			return StartRecorderPropertyExe(callbackDownload, ModeDownload);
		}

		/// <summary>
		/// Starts the queued upload (with Up_Down_Dummy the settings are written into their
		/// setup documents first, and the timer waits for each recorder's restart).
		/// </summary>
		private int StartUploadRecorderPropertyExe(CallBackRec callbackUpload)
		{
			return StartRecorderPropertyExe(callbackUpload, ModeUpload);
		}

		/// <summary>
		/// Resets the slot states, starts the RecUpDown worker on the queue and the 1 s timer.
		/// (class, INVALID_PARAMETERS) when the queue holds no recorder.
		/// </summary>
		private int StartRecorderPropertyExe(CallBackRec callback, int mode)
		{
			int active = 0;
			for (int i = 0; i < rec_ptr; i++)
			{
				bool queued = (-1 != xnModelNo[i] && null != xinfoIpAddr[i]);
				active += queued ? 1 : 0;
				xCommStatusExe[i] = false;
				xCommStatusSat[i] = false;
				xStatus[i] = -1;
				DevInf[i] = null;
				SaRecStdAfx3.m_ether_rec[i].check = queued;
				SaRecStdAfx3.m_ether_rec[i].rec_inf = queued ? xnModelNo[i] : -1;
				if (queued && ModeUpload == mode && Up_Down_Dummy == xUpDnMode && null != xpropRecorder[i])
				{
					xpropRecorder[i].SetAll();
				}
			}
			int errClass = (ModeDownload == mode) ? DllErrClass.DOWNLOAD_REST_SETTING : DllErrClass.UPLOAD_REST_SETTING;
			if (0 == active)
			{
				return MakeDllRetCode(errClass, DllErrDetail.INVALID_PARAMETERS);
			}
			xcallback = callback;
			recUpDownMode = mode;
			xrec_num = active;
			if (null != recUpDown)
			{
				recUpDown.Dispose();
			}
			recUpDown = new RecUpDown(mode, rec_ptr, xnModelNo, xinfoIpAddr, xFtpPortNo, xstrUserName, xstrPassword, xstrPath, xpropRecorder, nPreDllRetCode);
			if (null == Timer1)
			{
				Timer1 = new System.Timers.Timer();
				Timer1.Elapsed += timer1_Tick;
			}
			Timer1.Interval = 1000;
			Timer1.Enabled = true;
			return MakeDllRetCode(DllErrClass.NORMAL, DllErrDetail.SUCCESS);
		}

		/// <summary>
		/// Fills a callback's device information (MAC, model name, version, serial) from what
		/// the worker read of slot n.
		/// </summary>
		public void SetDevinfCallBack(int n, ref TargetDeviceInfo devInf)
		{
			if (null == DevInf[n] || null == devInf)
			{
				return;
			}
			devInf.MacAddr = DevInf[n].MacAddr ?? devInf.MacAddr;
			devInf.ModelName = DevInf[n].ModelName;
			devInf.Version = DevInf[n].Version;
			devInf.SerialNo = DevInf[n].SerialNo;
		}

		/// <summary>
		/// Updates a recorder's firmware through its model class (RecCtrl.CreateRecCtrl by the
		/// model number and the version getinfo shows); beforeGetinf gets getinfo before the
		/// update. (GET_VERSION, INVALID_PARAMETERS) for a model without a class.
		/// </summary>
		public int UpdateFirmware(int modelNo, IPAddress iPAddr, int httpPortNo, string strUserName, string strPassword,
		                          string systemVersionUpFile, string osVersionUpFile, string extVersionUpFile, ref StGetInfo beforeGetinf)
		{
			StGetInfo getInfo = null;
			int ret = GetInfo(DeviceType, iPAddr, httpPortNo, strUserName, strPassword, ref getInfo);
			if (!IsSuccess(ret))
			{
				return ret;
			}
			using (RecCtrl recCtrl = RecCtrl.CreateRecCtrl(modelNo, getInfo.ver))
			{
				if (null == recCtrl)
				{
					return MakeDllRetCode(DllErrClass.GET_VERSION, DllErrDetail.INVALID_PARAMETERS);
				}
				return recCtrl.UpdateFirmware(iPAddr, httpPortNo, strUserName, strPassword,
				                              systemVersionUpFile, osVersionUpFile, extVersionUpFile, ref beforeGetinf);
			}
		}
	}
}
