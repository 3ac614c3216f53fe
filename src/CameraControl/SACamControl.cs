using System;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// *******************************************************************
	/// <Core Name="SACamControl">
	/// <Name>SA camera control class</Name>
	/// <Task>SA camera control class</Task>
	/// </Core>
	/// <Summary>
	/// This Class control camera setting and get.
	/// </Summary>
	/// <Inherit>AcRecCamCtrl.DeviceCtrl</Inherit>
	/// *******************************************************************
	public partial class SACamControl : AcRecCamCtrl.DeviceCtrl, System.IDisposable
	{
		/// <summary>
		/// True only while timer1_Tick2 runs from timer1_Tick.
		/// </summary>
		private bool f_nest;
		/// <summary>
		/// Next free job slot, which also equals the number of queued jobs. Every queue method
		/// writes slot cam_ptr and then increments it.
		/// </summary>
		private int cam_ptr;
		private CallBackCam xcallback;
		private int[] xStatus;
		private bool[] xCommStatusExe;
		private bool[] xCommStatusSat;
		private int[] xnModelNo;
		private int[] xnFtpPortNo;
		private AcCommon.InfoIpAddr[] xinfoIpAddr;
		private string[] xstrUserName;
		private string[] xstrPassword;
		private string[] xstrPath;
		private AcDocument.PropCamera[] xpropCamera;
		private int xcam_num;
		private int UpDownLoadExeMode;
		private int xUpDnMode;
		private Lorvolin.Bus.AdminConsole.AcRecCtrl.SARecControl xsaRecControl;
		private CallbackCamDownUpload m_callbackUpDown;
		private DelegateCallbackChangedExecuteState m_callbackUpDownloadState;
		/// <summary>
		/// Timeout value [mSec].
		/// </summary>
		private int mHttpTimeout;
		
		/// <summary>
		/// Value in milliseconds. The setter stores any value without a range check.
		/// </summary>
		public int HttpTimeout {
			get {
				return mHttpTimeout;
			}
			set {
				mHttpTimeout = value;
			}
		}
		
		/// <summary>
		/// [mSec] - Time interval from retrying of HTTP request one to the  following.
		/// </summary>
		private int mHttpRetryInterval;
		
		/// <summary>
		/// Value in milliseconds. Zero means no wait between retries.
		/// </summary>
		public int HttpRetryInterval {
			get {
				return mHttpRetryInterval;
			}
			set {
				mHttpRetryInterval = value;
			}
		}
		
		/// <summary>
		/// HTTP Retry number of times.
		/// </summary>
		private int mHttpRetryCnt;
		
		public int HttpRetryCnt {
			get {
				return mHttpRetryCnt;
			}
			set {
				mHttpRetryCnt = value;
			}
		}
		
		/// <summary>
		/// HTTP Retry number of times with CGI error.
		/// </summary>
		private int mHttpRetryCgi;
		
		public int HttpRetryCgi {
			get {
				return mHttpRetryCgi;
			}
			set {
				mHttpRetryCgi = value;
			}
		}
		
		UpDownLoadExe upDownLoadExe;
		private System.Timers.Timer Timer1;
		
		/// ******************************************************************
		/// <summary>callBack処理(DownLoad)(仮)</summary>
		/// <param name="nRet">戻り値</param>
		/// <param name="nModelNo">機種</param>
		/// <param name="infoIpAddr">camIP情報</param>
		/// ******************************************************************
		private static
		void EndDownLoad_X(int nRet, int nModelNo, AcCommon.InfoIpAddr infoIpAddr, AcDocument.PropCamera propCamera)
		{
			
		}
		
		/// ******************************************************************
		/// <summary>callBack処理(UpLoad)(仮)</summary>
		/// <param name="nRet">戻り値</param>
		/// <param name="nModelNo">機種</param>
		/// <param name="infoIpAddr">camIP情報</param>
		/// ******************************************************************
		private static
		void EndUpLoad_X(int nRet, int nModelNo, AcCommon.InfoIpAddr infoIpAddr, AcDocument.PropCamera propCamera)
		{
			
		}
		
		/// ******************************************************************
		/// <summary>機器種別タグ。</summary>
		/// <returns>SA Camera control value.</returns>
		/// ******************************************************************
		public override AcCommon.SystemAdmin.eSaDeviceKinds DeviceType {
			get { return AcCommon.SystemAdmin.eSaDeviceKinds.Camera; }
		}
		
		/// ******************************************************************
		/// <summary>Safe camera control class constructor</summary>
		/// ******************************************************************
		public SACamControl() : base()
		{
			var dummy = new AcDocument.StrData();
			
			using (dummy) {
			}
			
			// 0x0001 is the timestamp mode. Every Start overload either resets xUpDnMode to it or
			// overwrites it with the caller's value.
			xUpDnMode = 0x0001;/* Timestamp */
			xsaRecControl = null;
			
			// Defaults are a 60000 ms (60 s) timeout, no retry interval, no retries, and one retry
			// on a CGI error.
			mHttpTimeout = 60000;
			mHttpRetryInterval = 0;
			mHttpRetryCnt = 0;
			mHttpRetryCgi = 1;
			
			UpDownLoadExeMode = -1;
			upDownLoadExe = null;
			
			// All per-job arrays share this 256-slot capacity. The queue methods reject a job once
			// cam_ptr reaches 256, so these sizes and those checks must change together.
			xCommStatusExe = new bool[256];
			xCommStatusSat = new bool[256];
			xStatus = new int[256];
			xnModelNo = new int[256];
			xnFtpPortNo = new int[256];
			xinfoIpAddr = new AcCommon.InfoIpAddr[256];
			xstrUserName = new string[256];
			xstrPassword = new string[256];
			xstrPath = new string[256];
			xpropCamera = new AcDocument.PropCamera[256];
			
			// Called after every array has been allocated.
			ArrayInit();
		}
		
		private void timer1_Tick(object source, System.Timers.ElapsedEventArgs e)
		{
			// Overlap guard. A tick that arrives while timer1_Tick2 is still running is dropped,
			// not deferred, so work is never re-entered from this handler.
			if (f_nest == false) {
				f_nest = true;
				
				timer1_Tick2();
				
				f_nest = false;
			} else {
			}
		}
		
		/// ******************************************************************
		/// <summary>Get camera properties of the model number.</summary>
		/// <param name="nModelNo">[i] Model number.</param>
		/// <param name="strUserName">[i] Camera user name.</param>
		/// <param name="strPassword">[i] Camera password.</param>
		/// <param name="propCamera">[o] Camera properties.</param>
		/// <returns>DLL keep warning or error from  SARecControl.DeviceCtrl class.</returns>
		/// <remarks>This method not communicate to  camera, just return initialized properties data.</remarks>
		/// ******************************************************************
		public int GetDefaultCameraProperty(int nModelNo, string strUserName, string strPassword, ref AcDocument.PropCamera propCamera)
		{
			// tmp_propCamera and propCamera refer to the same new object, so ModelNo is set on the
			// returned instance before DefaultInitial runs on it.
			AcDocument.PropCamera tmp_propCamera;
			tmp_propCamera = new AcDocument.PropCamera();
			
			propCamera = tmp_propCamera;
			
			tmp_propCamera.ModelNo = nModelNo;
			propCamera.DefaultInitial();
			
			// Always succeeds. No camera is contacted.
			return MakeDllRetCode(ERR_NO, ERR_NO);
		}
		
		/// ******************************************************************
		/// <summary>Get camera properties from the camera device. 
		/// force Get all pages.</summary>
		/// <param name="InfoIpAddr">Target camera IP address.</param>
		/// <param name="strUserName">Camera user name.</param>
		/// <param name="strPassword">Camera password.</param>
		/// <param name="strPath">Upload directory path.</param>
		/// <returns>DLL keep warning or error from  SARecControl.DeviceCtrl class.</returns>
		/// <remarks>This method put Download started to Queue.</remarks>
		/// ******************************************************************
		public int DownloadCameraProperty(int nModelNo, AcCommon.InfoIpAddr InfoIpAddr, string strUserName, string strPassword, string strPath)
		{
			int nPtr;
			
			nPtr = cam_ptr;
			
			// Queue full. Download jobs report (5007, 5014).
			if (nPtr >= 256) {
				return MakeDllRetCode(5007, 5014);
			} else {
				xnModelNo[nPtr] = nModelNo;
				// cam_ptr still equals nPtr here, because it is only incremented after the slot is
				// filled. Port 21 is stored as a fixed value.
				xnFtpPortNo[cam_ptr] = 21;
				/* 未設定、未使用 */
				
				xinfoIpAddr[nPtr] = InfoIpAddr;
				xstrUserName[nPtr] = strUserName;
				xstrPassword[nPtr] = strPassword;
				xstrPath[nPtr] = strPath;
				// This overload leaves the property slot null. The other download overloads store
				// an empty PropCamera.
				xpropCamera[nPtr] = null;
				
				// Incremented only after every field of the slot has been written.
				cam_ptr++;
				
				return MakeDllRetCode(ERR_NO, ERR_NO);
			}
		}
		
		/// ******************************************************************
		/// <summary>Get camera properties from the  camera device. 
		/// force Get all pages.</summary>
		/// <param name="InfoIpAddr">Target camera IP address.</param>
		/// <param name="strUserName">Camera user name.</param>
		/// <param name="strPassword">Camera password.</param>
		/// <returns>DLL keep warning or error from  SARecControl.DeviceCtrl class.</returns>
		/// <remarks>This method put Download started to Queue.</remarks>
		/// ******************************************************************
		public int DownloadCameraProperty(int nModelNo, AcCommon.InfoIpAddr InfoIpAddr, string strUserName, string strPassword)
		{
			int nPtr = cam_ptr;
			
			if (nPtr >= 256) {
				return MakeDllRetCode(5007, 5014);
			} else {
				xnModelNo[nPtr] = nModelNo;
				xnFtpPortNo[cam_ptr] = 21;
				/* 未設定、未使用 */
				xinfoIpAddr[nPtr] = InfoIpAddr;
				xstrUserName[nPtr] = strUserName;
				xstrPassword[nPtr] = strPassword;
				// xstrPath is not written in this overload, so the slot keeps any path stored
				// there earlier.
				xpropCamera[nPtr] = new AcDocument.PropCamera();
				cam_ptr++;
				
				return MakeDllRetCode(ERR_NO, ERR_NO);
			}
		}
		
		/// ******************************************************************
		/// <summary>Get camera properties from the  camera device. 
		/// force Get all pages.</summary>
		/// <param name="nIpAddr">Target camera IP address.</param>
		/// <param name="nHttpPortNo">HTTP Port number.</param>
		/// <param name="nFtpPortNo">FTP Port number.</param>
		/// <param name="strUserName">Camera user name.</param>
		/// <param name="strPassword">Camera password.</param>
		/// <param name="strSavePathFile">Upload file path.</param>
		/// <returns>DLL keep warning or error from  SARecControl.DeviceCtrl class.</returns>
		/// <remarks>This method put Download started to Queue.</remarks>
		/// ******************************************************************
		public int DownloadCameraProperty(int nModelNo, int nIpAddr, int nHttpPortNo, int nFtpPortNo, string strUserName, string strPassword, string strSavePathFile)
		{
			int nPtr = cam_ptr;
			
			if (nPtr >= 256) {
				return MakeDllRetCode(5007, 5014);
			} else {
				xnModelNo[nPtr] = nModelNo;
				// Only the IP address and HTTP port are carried. The other InfoIpAddr fields are
				// zero, null or false.
				xinfoIpAddr[nPtr] = new AcCommon.InfoIpAddr(nIpAddr, 0, 0, null, nHttpPortNo, false);
				xnFtpPortNo[cam_ptr] = nFtpPortNo;
				xstrUserName[nPtr] = strUserName;
				xstrPassword[nPtr] = strPassword;
				xstrPath[nPtr] = strSavePathFile;
				xpropCamera[nPtr] = new AcDocument.PropCamera();
				cam_ptr++;
				
				return MakeDllRetCode(ERR_NO, ERR_NO);
			}
		}
		
		public int StartDownloadCameraProperty(DelegateCallbackChangedExecuteState callbackDownloadState)
		{
			AcDocument.SaCamStdafx2.ssFileWrite(-1, "■ SACamControl::StartDownloadCameraProperty()の呼び出し(2008年10月版)");
			
			// Only this delegate carries the caller's notification. EndDownLoad_X has an empty
			// body.
			m_callbackUpDownloadState = callbackDownloadState;
			xUpDnMode = 0x0001;/* Timestamp */
			
			CallBackCam callbackDownload = new CallBackCam(EndDownLoad_X);
			return StartDownloadCameraPropertyExe(callbackDownload);
		}
		
		public int StartDownloadCameraProperty(DelegateCallbackChangedExecuteState callbackDownloadState, int UpDnMode)
		{
			AcDocument.SaCamStdafx2.ssFileWrite(-1, "■ SACamControl::StartDownloadCameraProperty()の呼び出し(2008年10月版) UpDnMode =" + UpDnMode);
			
			m_callbackUpDownloadState = callbackDownloadState;
			xUpDnMode = UpDnMode;
			
			CallBackCam callbackDownload = new CallBackCam(EndDownLoad_X);
			return StartDownloadCameraPropertyExe(callbackDownload);
		}
		
		/// ******************************************************************
		/// <summary>Get camera properties from the  camera device. 
		/// force Get all pages.</summary>
		/// <param name="callbackDownload">When download completed,  this callback is call.</param>
		/// <returns>DLL keep warning or error from  SARecControl.DeviceCtrl class.</returns>
		/// ******************************************************************
		public int StartDownloadCameraProperty(CallbackCamDownUpload callbackDownload)
		{
			AcDocument.SaCamStdafx2.ssFileWrite(-1, "■ SACamControl::StartDownloadCameraProperty()の呼び出し(2008年1月版)");
			
			m_callbackUpDown = callbackDownload;
			xUpDnMode = 0x0001;/* Timestamp */
			
			CallBackCam callbackDownloadx = new CallBackCam(EndDownLoad_X);
			return StartDownloadCameraPropertyExe(callbackDownloadx);
		}
		
		/// ******************************************************************
		/// <summary>Get camera properties from the  camera device. 
		/// force Get all pages.</summary>
		/// <param name="callbackDownload">When download completed,  this callback is call.</param>
		/// <returns>DLL keep warning or error from  SARecControl.DeviceCtrl class.</returns>
		/// ******************************************************************
		public int StartDownloadCameraProperty(CallBackCam callbackDownload)
		{
			// This overload leaves m_callbackUpDownloadState and m_callbackUpDown untouched, so a
			// delegate stored by an earlier call stays in place.
			AcDocument.SaCamStdafx2.ssFileWrite(-1, "■ SACamControl::StartDownloadCameraProperty()の呼び出し(旧)");
			xUpDnMode = 0x0001;/* Timestamp */
			
			return StartDownloadCameraPropertyExe(callbackDownload);
		}
		
		public int StartDownloadCameraProperty(CallBackCam callbackDownload, int UpDnMode)
		{
			AcDocument.SaCamStdafx2.ssFileWrite(-1, "■ SACamControl::StartDownloadCameraProperty()の呼び出し(新) UpDnMode =" + UpDnMode);
			
			xUpDnMode = UpDnMode;
			return StartDownloadCameraPropertyExe(callbackDownload);
		}
		
		/// ******************************************************************
		/// <summary>Set camera IP address.</summary>
		/// <param name="OldInfoIpAddr">[i] Device's  current IP address.</param>
		/// <param name="NewInfoIpAddr">[i] Device's new  IP address.</param>
		/// <returns>DLL keep warning or error from  SARecControl.DeviceCtrl class.</returns>
		/// ******************************************************************
		public int UploadCameraIP(AcCommon.InfoIpAddr OldInfoIpAddr, AcCommon.InfoIpAddr NewInfoIpAddr)
		{
			// Returns success without contacting any device.
			return MakeDllRetCode(ERR_NO, ERR_NO);
			/* 未使用時、仮で成功する。 */
		}
		
		/// ******************************************************************
		/// <summary>Set camera IP address.</summary>
		/// <param name="strMacAddr">[i] MAC address.</param>
		/// <param name="NewInfoIpAddr">[i] Device's new  IP address.</param>
		/// <returns>DLL keep warning or error from  SARecControl.DeviceCtrl class.</returns>
		/// ******************************************************************
		public int UploadCameraIP(string strMacAddr, AcCommon.InfoIpAddr NewInfoIpAddr)
		{
			// Returns success without contacting any device.
			return MakeDllRetCode(ERR_NO, ERR_NO);
		}
		
		/// ******************************************************************
		/// <summary>Set camera properties to the camera device.</summary>
		/// <param name="InfoIpAddr">Target IPv4 address.</param>
		/// <param name="strUserName">Camera user name.</param>
		/// <param name="strPassword">Camera password.</param>
		/// <param name="propCamera">Camera properties.</param>
		/// <returns>DLL keep warning or error from  SARecControl.DeviceCtrl class.</returns>
		/// ******************************************************************
		public int UploadCameraProperty(int nModelNo, AcCommon.InfoIpAddr InfoIpAddr, string strUserName, string strPassword, AcDocument.PropCamera propCamera)
		{
			int nPtr;
			
			nPtr = cam_ptr;
			
			// Queue full. Upload jobs report (5006, 5014). This overload never writes xnFtpPortNo
			// or xstrPath, so those slots keep their earlier values unless the caller sets them
			// first.
			if (nPtr >= 256) {
				return MakeDllRetCode(5006, 5014);
			}
			
			xnModelNo[nPtr] = nModelNo;
			xinfoIpAddr[nPtr] = InfoIpAddr;
			xstrUserName[nPtr] = strUserName;
			xstrPassword[nPtr] = strPassword;
			xpropCamera[nPtr] = propCamera;
			
			cam_ptr++;
			return MakeDllRetCode(ERR_NO, ERR_NO);
		}
		
		/// ******************************************************************
		/// <summary>Set camera properties to the camera device.</summary>
		/// <param name="nIpAddr">Target IPv4 address.</param>
		/// <param name="nHttpPortNo">HTTP port number.</param>
		/// <param name="nFtpPortNo">FTP port number.</param>
		/// <param name="strUserName">Camera user name.</param>
		/// <param name="strPassword">Camera password.</param>
		/// <param name="strPropFileOrPath">Camera property  file or path.</param>
		/// <returns>DLL keep warning or error from  SARecControl.DeviceCtrl class.</returns>
		/// ******************************************************************
		public int UploadCameraProperty(int nModelNo, int nIpAddr, int nHttpPortNo, int nFtpPortNo, string strUserName, string strPassword, string strPropFileOrPath)
		{
			bool fc_true = true;
			int nPtr;
			string sPath;
			int nLenAll;
			Lorvolin.Bus.AdminConsole.AcCommon.InfoIpAddr infoIpAddr;
			AcDocument.PropCamera tmpPropertyContainerExe = null;
			
			if (strPropFileOrPath == null) {
				throw new ArgumentNullException("strPropFileOrPath");
			}
			
			sPath = strPropFileOrPath;
			
			// A path containing ".dat" anywhere is accepted unchanged. Otherwise, models for which
			// checkNT3x4 is true need an existing directory, and all other models need ".csv" in
			// the string.
			if ((strPropFileOrPath.IndexOf(".dat") < 0)) {
				if (checkNT3x4(nModelNo) == fc_true) {
					nLenAll = strPropFileOrPath.Length;
					
					// One trailing backslash is stripped before the directory check, so "C:\cfg\"
					// is stored as "C:\cfg". An empty string reaches Substring(-1, 1) and throws
					// ArgumentOutOfRangeException.
					if ((strPropFileOrPath.Substring(nLenAll - 1, 1) == "\\")) {
						sPath = strPropFileOrPath.Substring(0, nLenAll - 1);
					} else {
					}
					
					if (! (new System.IO.DirectoryInfo(sPath).Exists)) {
						return MakeDllRetCode(5006, 5007);
					} else {
						
					}
				} else {
					if ((strPropFileOrPath.IndexOf(".csv") < 0)) {
						return MakeDllRetCode(5006, 5007);
					}
				}
			}
			// These writes use cam_ptr, so the queue-full code is returned before them when 256
			// jobs are already queued.
			nPtr = cam_ptr;
			if (nPtr >= 256) {
				return MakeDllRetCode(5006, 5014);
			}
			xstrPath[nPtr] = sPath;
			xnFtpPortNo[cam_ptr] = nFtpPortNo;
			
			infoIpAddr = new Lorvolin.Bus.AdminConsole.AcCommon.InfoIpAddr(nIpAddr, 0, 0, null, nHttpPortNo, false);
			
			// The nested overload fills the remaining fields of the same slot and then advances
			// cam_ptr, so xstrPath and xnFtpPortNo must be written first. Its return code is
			// discarded.
			UploadCameraProperty(nModelNo, infoIpAddr, strUserName, strPassword, tmpPropertyContainerExe);
			return MakeDllRetCode(ERR_NO, ERR_NO);
		}
		
		/// ******************************************************************
		/// <summary>Get of camera property all page.</summary>
		/// <param name="callback">When finished get camera  properties, Call this callback method.
		/// callback() parameters are DLL return code and  camera properties.</param>
		/// <remarks>This method communicate and access  check of a camera before  performing command send.
		/// When finished get camera properties, Call this  callback method.</remarks>
		/// ******************************************************************
		public virtual void UploadPropertiesCommon(CallbackResultCgiEncoderCommon callback)
		{
			// A new CamCtrl is created on every call. No state from this instance is passed to it.
			CamCtrl cam = new CamCtrl();
			cam.UploadPropertiesCommon(callback);
		}
		
		public int StartUploadCameraProperty(DelegateCallbackChangedExecuteState callbackDownloadState)
		{
			AcDocument.SaCamStdafx2.ssFileWrite(-1, "■ SACamControl::StartUploadCameraProperty()の呼び出し(2008年10月版)");
			
			m_callbackUpDownloadState = callbackDownloadState;
			xUpDnMode = 0x0001;/* Timestamp */
			
			CallBackCam callbackUpload = new CallBackCam(EndUpLoad_X);
			return StartUploadCameraPropertyExe(callbackUpload);
		}
		
		public int StartUploadCameraProperty(DelegateCallbackChangedExecuteState callbackDownloadState, int UpDnMode, Lorvolin.Bus.AdminConsole.AcRecCtrl.SARecControl saRecControl)
		{
			AcDocument.SaCamStdafx2.ssFileWrite(-1, "■ SACamControl::StartUploadCameraProperty()の呼び出し2008年10月版) UpDnMode =" + UpDnMode);
			
			// Kept for the upload run. The overloads that take no SARecControl reset it to null.
			xsaRecControl = saRecControl;
			m_callbackUpDownloadState = callbackDownloadState;
			xUpDnMode = UpDnMode;
			
			CallBackCam callbackUpload = new CallBackCam(EndUpLoad_X);
			return StartUploadCameraPropertyExe(callbackUpload);
		}
		
		/// ******************************************************************
		/// <summary>Set camera properties to the camera device and start camera.</summary>
		/// <param name="callbackUpload">When finished set camera  properties, Call this callback method.
		/// callback() parameters are DLL return code and  camera properties.</param>
		/// <returns>DLL keep warning or error from  SARecControl.DeviceCtrl class.</returns>
		/// ******************************************************************
		public int StartUploadCameraProperty(CallbackCamDownUpload callbackUpload)
		{
			int UpDnMode_Flag;
			
			AcDocument.SaCamStdafx2.ssFileWrite(-1, "■ SACamControl::StartUploadCameraProperty()の呼び出し(2008年1月版)");
			
			UpDnMode_Flag = 0x0001;
			m_callbackUpDown = callbackUpload;
			CallBackCam callbackUploadx = new CallBackCam(EndUpLoad_X);
			
			AcDocument.SaCamStdafx2.ssFileWrite(-1, "■ SACamControl::StartUploadCameraProperty()の呼び出し(新) UpDnMode =" + UpDnMode_Flag);
			
			xUpDnMode = UpDnMode_Flag;/* Timestamp */
			// Cleared so that a SARecControl passed by an earlier call is not reused.
			xsaRecControl = null;
			
			// The result of StartUploadCameraPropertyExe is returned to the caller.
			return StartUploadCameraPropertyExe(callbackUploadx);
		}
		
		/// ******************************************************************
		/// <summary>Set camera properties to the camera device and start camera.</summary>
		/// <param name="callbackUpload">When finished set camera  properties, Call this callback method.
		/// callback() parameters are DLL return code and  camera properties.</param>
		/// <returns>DLL keep warning or error from  SARecControl.DeviceCtrl class.</returns>
		/// ******************************************************************
		public int StartUploadCameraProperty(CallBackCam callbackUpload)
		{
			AcDocument.SaCamStdafx2.ssFileWrite(-1, "■ SACamControl::StartUploadCameraProperty()の呼び出し(旧)");
			
			xUpDnMode = 0x0001;/* Timestamp */
			xsaRecControl = null;
			
			return StartUploadCameraPropertyExe(callbackUpload);
		}
		
		public int StartUploadCameraProperty(CallBackCam callbackUpload, int UpDnMode, Lorvolin.Bus.AdminConsole.AcRecCtrl.SARecControl saRecControl)
		{
			AcDocument.SaCamStdafx2.ssFileWrite(-1, "■ SACamControl::StartUploadCameraProperty()の呼び出し(新) UpDnMode =" + UpDnMode);
			
			xUpDnMode = UpDnMode;
			xsaRecControl = saRecControl;
			
			return StartUploadCameraPropertyExe(callbackUpload);
		}
		
		/// ******************************************************************
		/// <summary>カメラ情報</summary>
		/// ******************************************************************
		public void SetDevinfCallBack(int n, ref AcCommon.TargetDeviceInfo devInf)
		{
			// n is a job slot index into the per-job arrays.
			string pszSerialData = null;
			
			// An empty slot, or a slot with no stored model name, yields a null MAC and empty
			// strings.
			if (xinfoIpAddr[n] != null) {
				if (! string.IsNullOrEmpty(AcDocument.SaCamStdafx2.get_ss_ModelName(n))) {
					devInf.MacAddr = AcCommon.ConvertMAC.ToByteArry(AcDocument.SaCamStdafx2.get_ss_camMAC(n));
					devInf.Version = AcDocument.SaCamStdafx2.get_ss_camVersion(n);
					devInf.ModelName = AcDocument.SaCamStdafx2.get_ss_ModelName(n);
					
					// Starts empty, so SerialNo stays empty if GetSerialNo leaves it unchanged.
					// GetSerialNo's return code only goes to IsSuccess, and its result is not
					// used.
					pszSerialData = string.Empty;
					
					IsSuccess(GetSerialNo((int)(xnModelNo[n]), AcDocument.SaCamStdafx2.get_ss_camVersion(n), xinfoIpAddr[n], xstrUserName[n], xstrPassword[n], ref pszSerialData));
					devInf.SerialNo = pszSerialData;
					
					if (true) {
						AcDocument.SaCamStdafx2.ssFileWrite(n, "■ 取得したシリアルを準備してコールバックの直前(1)"
						                                    + " devInf->ModelName=[" + devInf.ModelName + "]"
						                                    + " devInf->Version  =[" + devInf.Version + "]");
						
						AcDocument.SaRecStdAfx3.ssFileWrite(n, "                                               (2)"
						                                    + " devInf->MacAddr  =[" + AcCommon.ConvertMAC.ToString(devInf.MacAddr) + "]");
						
						AcDocument.SaRecStdAfx3.ssFileWrite(n, "                                               (3)"
						                                    + " devInf->SerialNo =[" + devInf.SerialNo + "]");
					}
				} else {
					devInf.MacAddr = null;
					devInf.Version = "";
					devInf.ModelName = "";
					devInf.SerialNo = "";
				}
			} else {
				devInf.MacAddr = null;
				devInf.Version = "";
				devInf.ModelName = "";
				devInf.SerialNo = "";
			}
		}
		
		/// ******************************************************************
		/// <summary>Get snap shot image.</summary>
		/// <param name="strUser">camera login user name.</param>
		/// <param name="strPass">camera login password.</param>
		/// <param name="strCGI">set CGI request</param>
		/// <param name="imageBitmap">[out] snapshot image</param>
		/// <returns>DLL keep warning or error code.</returns>
		/// <remarks>This method is merely private method.</remarks>
		/// ******************************************************************
		private int GetSnapshotCameraImage(AcCommon.InfoIpAddr InfoIpAddr, string strUser, string strPass, string strCGI, ref System.Drawing.Bitmap imageBitmap)
		{
			int rtn;
			bool fc_true = true;
			int nStatus = default(int);
			AcProtocol.ProtocolHttp cdRequestHttp;
			int uiRet;
			System.Drawing.Image imTempPictureUnitContainerExe = null;
			int nPrevCode;
			string time;
			DateTime Time_dbg = DateTime.Now;
			
			nPrevCode = MakeDllRetCode(ERR_NO, ERR_NO);
			
			rtn = nPrevCode;
			
			try
			{
				cdRequestHttp = new AcProtocol.ProtocolHttp();
				cdRequestHttp.HostAddress = AcCommon.ConvertIp.ToString(InfoIpAddr.IpAddr);
				// Send and receive both use a fixed 60000 ms (60 s) here. HttpTimeout and the
				// retry settings are not read on this path.
				cdRequestHttp.TimeoutSend = 60000;
				cdRequestHttp.TimeoutRecv = cdRequestHttp.TimeoutSend;
				cdRequestHttp.PortNo = InfoIpAddr.HttpPortNo;
				cdRequestHttp.UserName = strUser;
				cdRequestHttp.Password = strPass;
				
				imTempPictureUnitContainerExe = null;
				
				uiRet = cdRequestHttp.HttpGet(strCGI, ref nStatus, ref imTempPictureUnitContainerExe);
				
				if (fc_true == cdRequestHttp.IsSuccess(uiRet)) {
					// imageBitmap is assigned only on success. On any failure the caller's
					// reference keeps whatever it held before the call.
					imageBitmap = new System.Drawing.Bitmap(imTempPictureUnitContainerExe);
				} else {
					
					// Codes 2009, 2008 and 2000 fail at once. Any other failure gets one more try
					// with a fixed 320x240 SnapshotJPEG request, and success there returns success
					// even though the requested CGI failed.
					if ((uiRet == 2009) || (uiRet == 2008) || (uiRet == 2000)) {
						rtn = MakeDllRetCode(7040, nStatus);
					} else {
						uiRet = cdRequestHttp.HttpGet("SnapshotJPEG?Resolution=320x240&Quality=Standard", ref nStatus, ref imTempPictureUnitContainerExe);
						
						if (fc_true == cdRequestHttp.IsSuccess(uiRet)) {
							imageBitmap = new System.Drawing.Bitmap(imTempPictureUnitContainerExe);
							rtn = MakeDllRetCode(ERR_NO, ERR_NO);
						} else {
							rtn = MakeDllRetCode(7040, nStatus);
						}
					}
				}
			}
			catch (Exception err)
			{
				AcCommon.SharedInstance.AppLog.Write(err.ToString());
				// Any exception in the request or in building the Bitmap becomes (7040, 5002)
				// after being written to the application log.
				rtn = MakeDllRetCode(7040, 5002);
			}
			finally
			{
				// This block only writes the elapsed time and OK/NG to debug output. It does not
				// change rtn.
				if (fc_true == IsSuccess(rtn)) {
					time = "OK";
				} else {
					time = "NG";
				}
				TimeSpan tsTime = DateTime.Now - Time_dbg;
				System.Diagnostics.Debug.WriteLine(
					string.Format("【所要時間】カメラサムネイル取得: {0}秒 IPv4Address:{1} 結果:{2}",
					              tsTime.TotalSeconds, AcCommon.ConvertIp.ToString(InfoIpAddr.IpAddr), time));
			}
			
			return rtn;
		}
		
		/// ******************************************************************
		/// <summary>GetSnapshotCameraImage</summary>
		/// ******************************************************************
		public int GetSnapshotCameraImage(AcCommon.InfoIpAddr InfoIpAddr, string pcszUser, string pcszPass, int nCamModel, int nChNo, AcCommon.SystemAdmin.eSaImageCaptureSizeKinds nImgCaptureQuality, ref System.Drawing.Bitmap imageBitmap)
		{
			int rtn;
			string strCgi = null;
			
			object[] L_args;
			
			rtn = MakeDllRetCode(ERR_NO, ERR_NO);
			
			try
			{
				strCgi = null;
				
				// Only these model numbers accept a channel. Any other model, or a channel outside
				// 1 to 4, returns (7040, 5001) without a request.
				if ((nCamModel == 12) || (nCamModel == 13) || (nCamModel == 14) || (nCamModel == 15) || (nCamModel == 17) || (nCamModel == 18) || (nCamModel == 19) || (nCamModel == 20)) {
					if ((nChNo > 0) && (nChNo <= 4)) {
						int nRad1;
						
						int nResolution;
						
						
						// Random.Next excludes its upper bound, so page falls in 1000 to 99999 and
						// each request URL differs.
						nRad1 = new System.Random().Next(1000, 100000);
						
						// Any non-zero quality selects 640, and zero selects 320.
						if (0 != (int)nImgCaptureQuality) {
							nResolution = 640;
						} else {
							nResolution = 320;
						}
						
						L_args = new object[] {
							nResolution,
							nChNo,
							nRad1
						};
						
						// For example, channel 2 at quality 0 gives
						// "/cgi-bin/camera?resolution=320&ch=2&page=48213", with the page value
						// varying per call.
						strCgi = string.Format(null, "/cgi-bin/camera?resolution={0:d}&ch={1:d}&page={2:d}", L_args);
						
						rtn = GetSnapshotCameraImage(InfoIpAddr, pcszUser, pcszPass, strCgi, ref imageBitmap);
					} else {
						rtn = MakeDllRetCode(7040, 5001);
					}
				} else {
					rtn = MakeDllRetCode(7040, 5001);
				}
			}
			catch (Exception err)
			{
				object[] L_args2 = { err.Message };
				System.Diagnostics.Debug.WriteLine(string.Format(null, "Get thumbnail image err. text:={0:s}", L_args2));

				rtn = MakeDllRetCode(7040, 5002);
			}
			
			return rtn;
		}
		
		/// ******************************************************************
		/// <summary>Get snapshot camera image.</summary>
		/// <param name="nImgCaptureQuality">Image quality.</param>
		/// <param name="imageBitmap">[out] snap shot image</param>
		/// <returns>DLL keep warning or error code.</returns>
		/// ******************************************************************
		public int GetSnapshotCameraImage(AcCommon.InfoIpAddr InfoIpAddr, string pcszUser, string pcszPass, int nCamModel, AcCommon.SystemAdmin.eSaImageCaptureSizeKinds nImgCaptureQuality, ref System.Drawing.Bitmap imageBitmap)
		{
			bool fc_true = true;
			int rtn;
			string pcszCgi = null;
			
			object[] L_args;
			object[] L_args2;
			
			rtn = MakeDllRetCode(ERR_NO, ERR_NO);
			
			try
			{
				pcszCgi = null;
				
				// Encoder models are rejected with (7040, 5001) before any request is sent.
				if (fc_true == AcCommon.DeviceInfoBasic.IsModelEncoder((AcCommon.SystemAdmin.ModelCamera)nCamModel)) {
					rtn = MakeDllRetCode(7040, 5001);
					
					return rtn;
				} else {
					// Listed models get a resolution and a random page parameter. For example,
					// quality 0 gives "/cgi-bin/camera?resolution=320&page=5731".
					if ((nCamModel == 1) || (nCamModel == 2) || (nCamModel == 3) || (nCamModel == 0) || (nCamModel == 4) || (nCamModel == 5) || (nCamModel == 6) || (nCamModel == 7) || (nCamModel == 8) || (nCamModel == 10) || (nCamModel == 9) || (nCamModel == 11) || (nCamModel == 31) || (nCamModel == 27) || (nCamModel == 28) || (nCamModel == 29) || (nCamModel == 30) || (nCamModel == 45) || (nCamModel == 46) || (nCamModel == 47) || (nCamModel == 48) || (nCamModel == 49) || (nCamModel == 50) || (nCamModel == 51) || (nCamModel == 52) || (nCamModel == 53) || (nCamModel == 54) || (nCamModel == 56) || (nCamModel == 55) || (nCamModel == 57) || (nCamModel == 58) || (nCamModel == 59) || (nCamModel == 60) || (nCamModel == 61) || (nCamModel == 88) || (nCamModel == 89) || (nCamModel == 90) || (nCamModel == 91) || (nCamModel == 92) || (nCamModel == 87) || (nCamModel == 93) || (nCamModel == 94) || (nCamModel == 95) || (nCamModel == 96) || (nCamModel == 105) || (nCamModel == 106) || (nCamModel == 107) || (nCamModel == 108) || (nCamModel == 109) || (nCamModel == 110) || (nCamModel == 111) || (nCamModel == 112) || (nCamModel == 113) || (nCamModel == 114) || (nCamModel == 98) || (nCamModel == 100) || (nCamModel == 102) || (nCamModel == 104) || (nCamModel == 97) || (nCamModel == 99) || (nCamModel == 101) || (nCamModel == 103) || (nCamModel == 115) || (nCamModel == 116) || (nCamModel == 117) || (nCamModel == 118) || (nCamModel == 79) || (nCamModel == 80)) {
						int nRad;
						int nResolution;
						nRad = new System.Random().Next(1000, 100000);
						
						if (0 != (int)nImgCaptureQuality) {
							nResolution = 640;
						} else {
							nResolution = 320;
						}
						
						L_args = new object[] {
							nResolution,
							nRad
						};
						
						pcszCgi = string.Format(null, "/cgi-bin/camera?resolution={0:d}&page={1:d}", L_args);
					} else {
						// Unlisted models get the bare CGI, so nImgCaptureQuality has no effect
						// for them.
						pcszCgi = "/cgi-bin/camera";
					}
				}
				rtn = GetSnapshotCameraImage(InfoIpAddr, pcszUser, pcszPass, pcszCgi, ref imageBitmap);
			} catch (Exception err) {
				L_args2 = new object[] { err.Message };
				System.Diagnostics.Debug.WriteLine(string.Format(null, "Get thumbnail image err. text:={0:s}", L_args2));
				rtn = MakeDllRetCode(7040, 5002);
			}
			
			return rtn;
		}
		
		/// ******************************************************************
		/// <summary>Get snapshot camera image.</summary>
		/// <param name="nImgCaptureQuality">Image quality.</param>
		/// <param name="byImageDataArry">[out] snap shot image</param>
		/// <returns>DLL keep warning or error code.</returns>
		/// ******************************************************************
		public int GetSnapshotCameraImage(AcCommon.InfoIpAddr InfoIpAddr, string pcszUser, string pcszPass, int nCamModel, int nImgCaptureQuality, ref byte[] byImageDataArry)
		{
			// Returns success without contacting the camera and without touching byImageDataArry.
			return MakeDllRetCode(ERR_NO, ERR_NO);
		}
		
		/// ******************************************************************
		/// <summary>Get snap shot image.</summary>
		/// <param name="imgCaptureQuality">Image quality.</param>
		/// <param name="imageBitmap">[out] snap shot image.</param>
		/// <returns>DLL keep warning or error from  SARecControl.DeviceCtrl class.</returns>
		/// <remarks>This method communicate to camera  by HTTP.</remarks>
		/// ******************************************************************
		public int GetSnapshotImage(AcCommon.SystemAdmin.eSaImageCaptureSizeKinds imgCaptureQuality, ref System.Drawing.Bitmap imageBitmap)
		{
			int nRet;
			
			try {
				string psszPass;
				string pszName;
				string pszIp;
				psszPass = m_strAdminPassword;
				pszName = m_strAdminUserName;
				pszIp = AcCommon.ConvertIp.ToString(IPv4Addr);
				
				// Uses the stored admin credentials and IPv4Addr. Only AdminConsoleException is
				// turned into a return code, and other exceptions propagate.
				nRet = GetSnapshotCameraImage(new AcCommon.InfoIpAddr(pszIp), pszName, psszPass, (int)(ModelNo), imgCaptureQuality, ref imageBitmap);
			} catch (AcCommon.AdminConsoleException e) {
				nRet = e.ErrorCode;
			}
			
			return nRet;
		}
		
		/// ******************************************************************
		/// <summary>Format the camera media.</summary>
		/// <returns>DLL keep warning or error code.</returns>
		/// ******************************************************************
		public int CameraFormatMedia(AcCommon.InfoIpAddr InfoIpAddr, string strUserName, string strPassword, int nMediaType)
		{
			// Returns success without contacting the camera.
			return MakeDllRetCode(ERR_NO, ERR_NO);
		}
		
	}
}
