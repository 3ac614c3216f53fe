/*
 * Controls one camera model over HTTP CGI and FTP, inheriting most of its behaviour from
 * CamCtrlNP502 and overriding only where this model differs. Settings text is parsed by
 * Setdata1ParamToUpload and Setdata2ParamToUpload into parallel arrays of HTTP method, CGI path
 * and parameter string. UploadSetdata1 and UploadSetdata2 then send those arrays in order and stop
 * at the first failed request. UploadFTPInfo and GetFTPInfo move a setup file to and from the
 * camera by FTP; when they fetch network info themselves, they open the camera's FTP port first
 * and close it again in their finally blocks. The remaining overrides wait out reboots, fill
 * device-value tables and build CGI texts for MPEG, JPEG capture mode and motion-detection areas,
 * and some of them rewrite the inherited CGI name tables in place.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcApplicationCtrl;


namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// Holds per-instance state that several methods share: the two setup-file fields set by the
    /// constructor, and the inherited CGI name, parameter-format and device-value tables that some
    /// overrides rewrite. Because those tables are rewritten in place, the order in which the
    /// CGI-building methods run on one instance affects their output.
    /// </summary>
    public class CamCtrlSP302 : CamCtrlNP502
    {
        #region 静的配列定義

        // 画質調整値テーブル
		private static string[] IMAGE_ADJUST_302_TBL = new string[] {
			"WHITEBAL", "APERTURE", "SENSITIVITY", "BLC", "ALCELC", "WDR", "SHUTTER", "AGC",
			"DNR", "CHROMA", "PEDESTAL", "BW,", "BWLEVEL", "BWTIME", "DARKCOMP", "FACESD"
		};
		// 画質調整値テーブルに対応するCGIパラメータ名
		private static string[] IMAGE_ADJUST_PARAM_302_TBL = new string[] {
			"whitebalance", "sharpness", "slowshutter", "blc", "alc_elc", "sd", "shutter", "agc",
			"dnr", "chroma", "pedestal", "black_white", "black_white_level", "black_white_time", "dark_revise", "sd_face"
		};
		// プライバシーマスクテーブル
		private static string[] PRIVACYMODE_302_TBL = new string[] {
			"PRVULX1", "PRVULY1", "PRVBRX1", "PRVBRY1",
			"PRVULX2", "PRVULY2", "PRVBRX2", "PRVBRY2",
			"PRVMODE1", "PRVMODE2"
		};
		// プライバシーマスクテーブルに対応するCGIパラメータ名
		private static string[] PRIVACYMODE_PARAM_302_TBL = new string[] {
			"area1_ulx", "area1_uly", "area1_brx", "area1_bry",
			"area2_ulx", "area2_uly", "area2_brx", "area2_bry",
			"zone1_display", "zone2_display"
		};
		// VMDエリアテーブル
		private static string[] VMDAREA_302_TBL = new string[] {
			"VMDULX1", "VMDULY1", "VMDBRX1", "VMDBRY1",
			"VMDULX2", "VMDULY2", "VMDBRX2", "VMDBRY2",
			"VMDULX3", "VMDULY3", "VMDBRX3", "VMDBRY3",
			"VMDULX4", "VMDULY4", "VMDBRX4", "VMDBRY4",
			"VMDAREA", "VMDAREA2", "VMDAREA3", "VMDAREA4",
			"VMDSTATUS1", "VMDSTATUS2", "VMDSTATUS3", "VMDSTATUS4",
			"VMDSENSE", "VMDSENSE2", "VMDSENSE3", "VMDSENSE4",
			"VMDLIGHTC"
		};
		// VMDエリアテーブルに対応するCGIパラメータ名
		private static string[] VMDAREA_PARAM_302_TBL = new string[] {
			"area1_ulx", "area1_uly", "area1_brx", "area1_bry",
			"area2_ulx", "area2_uly", "area2_brx", "area2_bry",
			"area3_ulx", "area3_uly", "area3_brx", "area3_bry",
			"area4_ulx", "area4_uly", "area4_brx", "area4_bry",
			"area1_th", "area2_th", "area3_th", "area4_th",
			"area1_state", "area2_state", "area3_state", "area4_state",
			"area_sens", "area_sens2", "area_sens3", "area_sens4",
			"suspend_ld"
		};
		
        #endregion

	
		#region [protected]フィールド定義

		// アップロード対象となるカメラ設定ファイルの、ファイル名(フルパス)
		// カメラ毎に持つカメラ設定ファイルが置かれているFtpサーバのフォルダ
		protected string m_SetupFolerName = null;
		// カメラ設定ファイルのアップロード時に使用する、」変更後のファイル名称
		protected string m_NewSetupFileName = null;

		#endregion

	
		#region プロパティ [I/F用:CamCtrl派生]

		// カメラ機種ID
		public override int ModelNo
		{
			get
			{
				// Constant model ID, the same for every instance of this class.
				return 45;
			}
		}

		#endregion

		#region プロパティ [非I/F]

		// [get]アップロードするカメラ設定ファイルの、ファイル名(フルパス)
		public string CurSetupFileName
		{
			get
			{
				// Returns the inherited m_CurSetupFileName. Nothing in this class assigns it, so
				// its value comes from code outside this class.
				return this.m_CurSetupFileName;
			}
		}

		// [get](implement)カメラ毎に持つカメラ設定ファイルが置かれているFtpサーバのフォルダ
		public string SetupFolerName
		{
			get
			{
				// Remote FTP directory that UploadFTPInfo changes into before uploading. The
				// constructor sets it to C:\.
				return this.m_SetupFolerName;
			}
		}

		// [get](implement)カメラ設定ファイルのアップロード時に使用する、変更後のファイル名称
		public string NewSetupFileName
		{
			get
			{
				// The same name is used for the local temporary file that UploadFTPInfo writes and
				// for the remote file it uploads, so the camera receives the file under this exact
				// name.
				return this.m_NewSetupFileName;
			}
		}

		#endregion

		
        #region コンストラクタ／デストラクタ

        // コンストラクタ
		public CamCtrlSP302() : base()
		{
			// bCreate stays false only if one of the assignments below throws. In that case the
			// finally block disposes the partly built object before the exception leaves the
			// constructor.
			bool bCreate = false;
			try
			{
				// NP502DNからカメラ機種SP302に適合させるものはここで設定
				this.m_NewSetupFileName = "sp306setup.dat";
				this.m_SetupFolerName = @"C:\";
				bCreate = true;
			}
			finally
			{
				if (false == bCreate)
				{
					this.Dispose(true);
				}
			}
		}

        #endregion

		
		#region メソッド実装 [I/F用:CamCtrl派生(virtual)]

		// (virtual) 設定ファイルのダウンロード
		public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
		{
			// Uses the inherited current setup file name as the save-file name and hands the work
			// to the four-argument overload, passing false as its last argument.
			string strCgiName = this.m_CurSetupFileName;

			return DownloadSetupFile(ipAddr, strWinSavePath, strCgiName, false);
		}
		// (virtual) 設定ファイルのダウンロード
		public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
		{
			// Same hand-off as the two-argument overload, but with a file name chosen by the
			// caller.
			return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);
		}
		// (virtual) 付加情報設定ー１の(CGIによる）設定要求
		public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
		{
			// Parses strSetData into a request list, then sends each request over HTTP with the
			// stored admin credentials and port, in list order. It stops at the first failure. The
			// result is Ok only when every request succeeded or when there was nothing to send.
			int iRetcode = 0;
			int i;

			ProtocolHttp httpResource;
			string[] strCGINames = null;
			string[] strCGIParms = null;
			string strExplainByResult;
            
			WebResult webResult = null;
			object[] aTemplates;
			AdminConsoleException ace = null;
			Exception ex = null;

			string strCgiName = null;
			int iRet;
            DateTime dtStart = DateTime.Now;

			int[] iCGIhttpMethod = null;
			try
			{
				// When no key is found, strCGINames is empty, the loop runs zero times and the
				// result is Ok.
				iRetcode = Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGINames, ref strCGIParms);
				// A parse failure already carries a combined code, so it is rethrown as is, and
				// the first catch returns that same code.
				if (!DeviceCtrl.IsSuccess(iRetcode))
				{
					throw new AdminConsoleException(iRetcode);
				}

				string strAdminPassword = this.m_strAdminPassword;
				string strAdminUserName = this.m_strAdminUserName;
				int httpPortNo = this.m_nHttpPortNo;

				// One ProtocolHttp object is created after parsing succeeds and serves every
				// request in the loop.
				httpResource = new ProtocolHttp(ipAddr, httpPortNo, strAdminUserName, strAdminPassword);
				
				// HTTP over POST
				int iCGIexecCount = (null != strCGINames) ? strCGINames.Length : 0;

                // The three arrays are parallel: index i of the method, name and parameter arrays
                // together describe one request.
                for (i = 0; i < iCGIexecCount; i++)
				{
					// Use Http by Post
					if (1 == iCGIhttpMethod[i])
					{
						// Http Post Method
						iRet = -1;
						// iRet and strExplainByResult are reset for each request, so a failure log
						// shows this request's HTTP state and text and not those of an earlier
						// request.
						strExplainByResult = String.Empty;

						// A method value of 1 sends the parameter string as a POST body. Any other
						// value takes the GET branch below.
						iRetcode = httpResource.HttpPost(strCGINames[i], String.Empty, strCGIParms[i], ref iRet, ref strExplainByResult);
						if (httpResource.IsSuccess(iRetcode))
						{
							// 成功(何もしない)
						}
						else
						{
							// Writing the log. in DEBUGMODE only
							aTemplates = new object[] { httpResource.UriText, strCGINames[i], strCGIParms[i], iRet, strExplainByResult, httpResource.LastOsError };
							// Logs the URI, CGI name, parameters, HTTP state, response text and
							// last OS error. The return that follows leaves from inside the try,
							// so the finally timing log still runs.
							SharedInstance.AppLog.Write(String.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", aTemplates));
							
							// 処理を中断するエラーコードをここで返す
							return DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_AccessSetup, iRetcode);
						}
					}
					// Use Http by Get
					else
					{
						// GET appends the parameters as a query string. For example, the name
						// /cgi-bin/privacymode with the parameters p=1 gives
						// /cgi-bin/privacymode?p=1.
						strCgiName = String.Format("{0}?{1}", strCGINames[i], strCGIParms[i]);

						webResult = httpResource.HttpGet(strCgiName, StdProtocolCommon.ResponseTypes.ALL);
						// Success for GET is judged from the HTTP status code of the response. On
						// failure that status code becomes the detail part of the Err_AccessSetup
						// result.
						if (httpResource.IsSuccess(webResult.StatusCode))
						{
							// 成功(何もしない)
						}
						else
						{
							// Writing the log. in DEBUGMODE only
							aTemplates = new object[] { httpResource.UriText, strCGINames[i], strCGIParms[i], webResult.StatusCode, webResult.ResponseString, httpResource.LastOsError };
							SharedInstance.AppLog.Write(String.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", aTemplates));
							
							// 処理を中断するエラーコードをここで返す
							return DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_AccessSetup, webResult.StatusCode);
						}
					}
				}

				//
				// Normal end
				//
				// 正常な場合
				iRetcode = DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Ok, (int)RetCodeTbl.Ok);
			}
			catch (AdminConsoleException acEx)
			{
				// Errors thrown by this method, such as a parse failure, arrive here with their
				// own code, and that code becomes the result.
				ace = acEx;
				WriteAppLog(ace);
				iRetcode = ace.ErrorCode;
			}
			catch (Exception iEx)
			{
				// Any other exception is logged and reported as Err_AccessSetup with the
				// Err_NoDefined detail.
				ex = iEx;
				WriteAppLog(ex);
				iRetcode = DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_AccessSetup, (int)RetCodeTbl.Err_NoDefined);
			}
			finally
			{
				// デバック時のみ…処理時間をコンソールに書き出し
                string strResult;
                // Runs on every exit path, including the early returns inside the loop. It only
                // writes to the debug output and never changes the returned code.
                if (true == DeviceCtrl.IsSuccess(iRetcode))
				{
					strResult = "OK";
				}
                else
				{
					strResult = "NG";
				}

                // Writing the log. in DEBUGMODE only
                System.TimeSpan ts = System.DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(String.Format("【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strResult));
			}
			return iRetcode;
		}
		// (virtual) FTP以降の付加情報設定の設定要求
		public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
		{
			// Makes sure a local setup file exists, uploads it to the camera's FTP server and then
			// waits for the camera to reboot. The local file is removed afterwards in every case
			// where it exists.
			int iRetcode = 0;
			// bPingResult records that this call fetched the network info itself. Only then does
			// the finally block consider closing the FTP port.
			bool bPingResult = false;

			ProtocolHttp httpResource;
			ProtocolFtpExt ftp = null;
			FileStream setupfileStream = null;
			string strWinSetupFileName = null;
			string strWinSavePath = null;

			object[] aTemplates;

			AdminConsoleException ace = null;
			Exception ex = null;

			// ポートを開閉したかのフラグ用
			bool bOpenPort = false;	// 閉じる
			int iRet;

			// Created before the try so that the finally block can use it to close the port even
			// after an early failure.
			httpResource = new ProtocolHttp(ipAddr, this.m_nHttpPortNo, this.m_strAdminUserName, this.m_strAdminPassword);
            DateTime dtStart = DateTime.Now;
			try
			{
				strWinSavePath = String.Empty;
				strWinSetupFileName = String.Empty;

				// The working folder is DataPath plus the camera's address as text from
				// ConvertIp.ToString, so each camera gets its own folder.
				strWinSavePath = SharedInstance.DataPath + @"\" + ConvertIp.ToString(ipAddr.GetAddressBytes());
				if (false == Directory.Exists(strWinSavePath))
				{
					Directory.CreateDirectory(strWinSavePath);
				}
				// The local file name is the same one later used as the remote name in UploadFile.
				strWinSetupFileName = strWinSavePath + @"\" + NewSetupFileName;

				// An existing local file is uploaded as is and not rewritten from getsyscfgData.
				// Null data gives an empty file. The finally block removes the file and, when it
				// is then empty, its folder.
				if (!File.Exists(strWinSetupFileName))
				{
					setupfileStream = new FileStream(strWinSetupFileName, FileMode.Create, FileAccess.ReadWrite);

					if (null != getsyscfgData)
					{
						// Bytes are written one at a time. The stream is closed before UploadFile
						// reads the same file.
						for (int i = 0; i < getsyscfgData.Length; i++)
						{
							setupfileStream.WriteByte(getsyscfgData[i]);
						}
					}

					setupfileStream.Close();
				}

				//
				// Retrive the ftp port no
				//
				if (null == camNwInfo)
				{
					// When the caller passes no network info, it is downloaded here into a new
					// local object. The caller's variable is not changed, because only the
					// parameter copy is reassigned.
					bPingResult = true;

					camNwInfo = new CamNetworkInfo();
					// A failed download ends with Err_GetCamInfo_NetworkInfo, with the download
					// code as detail.
					iRetcode = camNwInfo.DownloadNetworkInfo(httpResource);
					if (false == DeviceCtrl.IsSuccess(iRetcode))
					{
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_GetCamInfo_NetworkInfo, iRetcode));
					}

					// Downloadからは破線された場合まで戻さない
					if (false == camNwInfo.CanAccessFtp)
					{
						// If FTP is reported as not reachable, the FTP port is opened through HTTP
						// first. A failed open ends with Err_PortOpen.
						iRetcode = OpenPort(DeviceCtrl.UriSchemes.Ftp, httpResource, String.Empty);
						if (false == DeviceCtrl.IsSuccess(iRetcode))
						{
							throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_PortOpen, (int)iRetcode));
						}
					}

				}

				//
				// Setting up the item on user authentication of the ftp connection
				//
				int ftpPortNumber = FtpPortNo;
				// The FTP login reuses the admin user name and password that are used for HTTP,
				// together with the port number from FtpPortNo.
				string ftpUserName = this.AdminUserName;
				string ftpPassocrd = this.AdminPassword;
				
				ftp = new ProtocolFtpExt(ipAddr, ftpPortNumber, ftpUserName, ftpPassocrd);

				// Connect Ftp-Server
				iRetcode = ftp.Connect();
				// A failed connection ends with Err_AccessFtpConnect, with the FTP code as detail.
				if (false == ftp.IsSuccess(iRetcode))
				{
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_AccessFtpConnect, (int)iRetcode));
				}

				int[] iAcceptFtpCode = new int[] { (int)FttpServerReturnCodeTable.FTP_RET_ERR };

				// Change Directory!!
				iRetcode = ftp.ChangeDirectory(this.SetupFolerName);
				// Only failure codes other than FTP_RET_ERR abort here, with Err_AccessFtpCommand.
				if (false == ftp.IsSuccess(iRetcode))
				{
					if ((int)FttpServerReturnCodeTable.FTP_RET_ERR != iRetcode)
					{
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_AccessFtpCommand, (int)iRetcode));
					}
					ftp.Disconnect();
				}

				// 設定ファイルのアップロード
				iRetcode = ftp.UploadFile(strWinSetupFileName, NewSetupFileName);

				// On upload failure, the port is closed here whenever camNwInfo says FTP was not
				// reachable, and the result is Err_AccessSetupUpload with the FTP code as detail.
				// The finally block still runs after this return.
				if (false == ftp.IsSuccess(iRetcode))
				{
					// Writing the log. in RELEASEMODE
					aTemplates = new object[] { ConvertIp.ToString(ipAddr.GetAddressBytes()), iRetcode };
					SharedInstance.AppLog.Write(String.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}", aTemplates));
					ftp.Disconnect();
					if (false == camNwInfo.CanAccessFtp)
					{
						ClosePort(DeviceCtrl.UriSchemes.Ftp, httpResource, String.Empty);
					}
					return DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_AccessSetupUpload, iRetcode);
				}

				// The FTP session is closed before the reboot wait, so no session stays open while
				// the camera restarts.
				ftp.Disconnect();

				//
				// ファームウェア更新を考慮して必ず実施
				//
				WaitForReboot();

				//
				// Normal end
				//
				// 正常な場合
				iRetcode = DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Ok, (int)RetCodeTbl.Ok);
			}
			catch (AdminConsoleException acEx)
			{
				// Errors thrown earlier in this method, for example a failed port open, keep their
				// own combined code.
				ace = acEx;
				WriteAppLog(ace);
				iRetcode = ace.ErrorCode;
			}
			catch (Exception iEx)
			{
				// Any other exception, including a file-system error while writing the local file,
				// becomes Err_AccessSetup with the Err_NoDefined detail.
				ex = iEx;
				WriteAppLog(ex);
				iRetcode = DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_AccessSetup, (int)RetCodeTbl.Err_NoDefined);
			}
			finally
			{
				// Disconnects any session that an exception left open.
				if ( (null != ftp) && (true == ftp.IsConnected) ) ftp.Disconnect();

				// ポートを開けていた場合はここで閉じる。
				if ((true == bPingResult) && (null != camNwInfo) && (false == camNwInfo.CanAccessFtp))
				{
					// Port Open Check(Ftp)
					bOpenPort = this.m_OpenedPortStateArry[(int)DeviceCtrl.UriSchemes.Ftp];
					// The port is closed only if m_OpenedPortStateArry shows it as open. A failed
					// close replaces the result with Err_PortClose, even when the upload had
					// succeeded.
					if (true == bOpenPort)
					{
						iRet = ClosePort(DeviceCtrl.UriSchemes.Ftp, httpResource, String.Empty);
						if (false == DeviceCtrl.IsSuccess(iRet))
						{
							iRetcode = DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_PortClose, (int)iRet);
						}
					}
				}

				// Removes the local setup file if it exists, whether it was written here or was
				// already there. The per-camera folder is deleted only when nothing else remains
				// in it.
				if ( (!string.IsNullOrEmpty(strWinSetupFileName)) && (File.Exists(strWinSetupFileName)) )
				{
                    File.Delete(strWinSetupFileName);

					if ((true == Directory.Exists(strWinSavePath)) && (0 == Directory.GetFileSystemEntries(strWinSavePath).Length))
					{
						Directory.Delete(strWinSavePath);
					}
				}

				// デバック時のみ…処理時間をコンソールに書き出し
                string strResult;

                // Only picks the OK/NG text for the debug timing line and does not change the
                // returned code.
                if (true == DeviceCtrl.IsSuccess(iRetcode))
				{
					strResult = "OK";
				}
                else
				{
					strResult = "NG";
				}

                // Writing the log. in DEBUGMODE only
                System.TimeSpan ts = System.DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(String.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strResult));
			}

			return iRetcode;
		}
		// (virtual) 付加情報設定ー２の(CGIによる）設定要求
		public override int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
		{
			// Uses the same send loop as UploadSetdata1, with two differences. The requests come
			// from Setdata2ParamToUpload with a reboot flag for each one, and camNwInfo is passed
			// through so the network speed can be compared.
			int iRetcode = 0;
			int i;

			ProtocolHttp httpResource;
			string[] strCGINames = null;
			string[] strCGIParms = null;
			string strExplainByResult;

			WebResult webResult = null;
			object[] aTemplates;
			AdminConsoleException ace = null;
			Exception ex = null;

			string strCgiName = null;
			int iRet;
            DateTime dtStart = DateTime.Now;

			int[] iCGIhttpMethod = null;
			bool[] breboot = null;

			try
			{
				// When nothing is queued, the output arrays stay null. iCGIexecCount below then
				// becomes 0, nothing is sent, and the result is Ok.
				iRetcode = Setdata2ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGINames, ref strCGIParms, ref breboot, camNwInfo);

				if (false == DeviceCtrl.IsSuccess(iRetcode))
				{
					throw new AdminConsoleException(iRetcode);
				}

				string strAdminPassword = this.m_strAdminPassword;
				string strAdminUserName = this.m_strAdminUserName;
				int httpPortNo = this.m_nHttpPortNo;

				// One ProtocolHttp object with the stored admin credentials serves every request
				// that follows.
				httpResource = new ProtocolHttp(ipAddr, httpPortNo, strAdminUserName, strAdminPassword);
				
				// HTTP over POST
				int iCGIexecCount = (null != strCGINames) ? strCGINames.Length : 0;

				for (i = 0; i < iCGIexecCount; i++)
				{
					// Use Http by Post
					if (1 == iCGIhttpMethod[i])
					{
						// Http Post Method
						iRet = -1;
						strExplainByResult = String.Empty;

						iRetcode = httpResource.HttpPost(strCGINames[i], String.Empty, strCGIParms[i], ref iRet, ref strExplainByResult);
						// After a successful request whose reboot flag is set, WaitForReboot
						// blocks before the next request is sent. The reboot wait's own result is
						// not checked.
						if (httpResource.IsSuccess(iRetcode))
						{
							// 成功(何もしない)
							if(breboot[i] == true)
							{
								WaitForReboot();
							}
						}
						else
						{
							// Writing the log. in DEBUGMODE only
							aTemplates = new object[] { httpResource.UriText, strCGINames[i], strCGIParms[i], iRet, strExplainByResult, httpResource.LastOsError };
							// A failed POST is logged and returns Err_AccessSetup with the POST
							// code as detail. Any requests after it are not sent.
							SharedInstance.AppLog.Write(String.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", aTemplates));
							
							// 処理を中断するエラーコードをここで返す
							return DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_AccessSetup, iRetcode);
						}
					}
					// Use Http by Get
					else
					{
						// GET sends the parameter string after a question mark, in the same way as
						// UploadSetdata1.
						strCgiName = String.Format("{0}?{1}", strCGINames[i], strCGIParms[i]);

						webResult = httpResource.HttpGet(strCgiName, StdProtocolCommon.ResponseTypes.ALL);
						if (httpResource.IsSuccess(webResult.StatusCode))
						{
							// 成功(何もしない)
							if(breboot[i] == true)
							{
								// A set reboot flag also applies to GET requests that succeed.
								WaitForReboot();
							}
						}
						else
						{
							// Writing the log. in DEBUGMODE only
							aTemplates = new object[] { httpResource.UriText, strCGINames[i], strCGIParms[i], webResult.StatusCode, webResult.ResponseString, httpResource.LastOsError };
							SharedInstance.AppLog.Write(String.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", aTemplates));
							
							// 処理を中断するエラーコードをここで返す
							return DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_AccessSetup, webResult.StatusCode);
						}
					}
				}

				//
				// Normal end
				//
				// 正常な場合
				iRetcode = DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Ok, (int)RetCodeTbl.Ok);

			}
			catch (AdminConsoleException acEx)
			{
				ace = acEx;
				WriteAppLog(ace);
				// Errors thrown by this method, such as a parse failure, return their own combined
				// code.
				iRetcode = ace.ErrorCode;
			}
			catch (Exception iEx)
			{
				ex = iEx;
				WriteAppLog(ex);
				// Any other exception is reported as Err_AccessSetup with the Err_NoDefined
				// detail.
				iRetcode = DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_AccessSetup, (int)RetCodeTbl.Err_NoDefined);
			}
			finally
			{
				// デバック時のみ…処理時間をコンソールに書き出し
                string strResult;
                if (true == DeviceCtrl.IsSuccess(iRetcode))
				{
					strResult = "OK";
				}
                else
				{
					strResult = "NG";
				}

                // Writing the log. in DEBUGMODE only
                System.TimeSpan ts = System.DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(String.Format("【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strResult));
			}
			return iRetcode;
		}

		#endregion

		#region メソッド実装 [I/F用:CamCtrl派生(protected virtual)]

		// (virtual) ファームウェア更新終了待ち
		// 親メソッドから呼ばれる
		protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
		{
			// SPはCGI終了後60秒間は再起動に入るためしばらくウエイトを入れる
			Thread.Sleep(60000);

			// The base wait starts only after the fixed sleep, and its result is returned
			// unchanged.
			return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
		}
		// (virtual) カメラの再起動
		protected override int WaitForReboot()
		{
			// 再起動中はできる限り早く起動できるようにushRebootCount回Sleepを呼ぶ
			// 再起動状態を正しく判定できていないので一番遅い状態でSleepを入れる
			// NP502以下はこれで充分なのでNP502を親クラスとする
			bool bIsAbort = true;
			// Counts one-second sleeps. With the limit of 60, the loop waits about 60 seconds
			// before handing over to the base wait.
			int ushTryCount = 0;

			// SetWaitPingAbortListener()で通知されたキャンセルフラグがTrueかを確認する
			do{
				// bIsAbort is fixed at true, so this tests whether the shared static abort flag is
				// set. The flag is checked before each sleep, so a cancel is noticed within about
				// a second. It then returns Ok with the Ok_CancelWaitForStartingUp detail and
				// skips the base wait.
				if(bIsAbort == CamCtrl.m_IsAbort)
				{
					// キャンセルフラグがTrueならキャンセル要求とし、コードを返す
					System.Diagnostics.Debug.WriteLine("再起動待ち中断(i-PROカメラ:SP302)");
					return DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Ok,(int)RetCodeTbl.Ok_CancelWaitForStartingUp);
				}
				//再起動待ち
				Thread.Sleep(1000);
				//リトライ回数をカウンタアップ
				ushTryCount++;
			}while(ushTryCount < 60);

			// 親処理を実行
			return base.WaitForReboot();
		}
		// (virtual)CGIの文字列リスト作成
		protected override void CreateCgiParameterNameTable()
		{
			//-----------------------------------
			// Base data
			//-----------------------------------
			// 基本クラスのメソッドを呼ぶ
			base.CreateCgiParameterNameTable();
		}

		// (virtual)付加情報設定の設定要求でのCGI名・CGIパラメータテンプレートテーブル作成
		protected override void CreateUploadCgiSequence()
		{
			// Adds nothing to the sequence table that the base class builds.
			base.CreateUploadCgiSequence();

		}

		// (virtual)設定情報csv保存
		protected override int GetFTPInfo(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo)
		{
			// Downloads the camera's configuration file by FTP into strWinSavePath, saved as
			// strWinSaveFileName with .dat appended. Port handling matches UploadFTPInfo: the FTP
			// port is opened only when camNwInfo is null and FTP is not reachable, and it is
			// closed again in finally.
			int iRetcode = 0;
			bool bPingResult = false;

			ProtocolFtpExt ftp = null;

			string strFtpRemoteFileName;
			string strWinSetupSavePath = null;
			string strWinSetupSaveFileName;
			int[] iAcceptFtpCode = null;
            LogInfoFtp driveInfoFtp = null;
			ProtocolHttp httpResource;
			string strAdminPassword = this.m_strAdminPassword;
			string strAdminUserName = this.m_strAdminUserName;
			int httpPortNo = this.m_nHttpPortNo;
                       
			AdminConsoleException ace = null;
			Exception ex = null;

			// ポートを開閉したかのフラグ用
			bool bOpenPort = false;	// 閉じる
			int iRet;
			// Created before the try so that the finally block can close a port that was opened
			// through it.
			httpResource = new ProtocolHttp(ipAddr, httpPortNo, strAdminUserName, strAdminPassword);
            DateTime dtStart = DateTime.Now;
            try
			{
				// ログ情報取得先(Ftp)のパスをセットアップ
				driveInfoFtp = new LogInfoFtp(LogInfoFtp.UnitTypes.File, @"C:\", ".", @"system.cfg", "C_Drive");

				// ファイル取得先フォルダの作成チェック
				strWinSetupSavePath = strWinSavePath;
				// The target folder is created if it is missing and is left in place afterwards.
				if (false == Directory.Exists(strWinSavePath))
				{
					Directory.CreateDirectory(strWinSavePath);
				}
				//
				// Retrive the ftp port no
				//
				if (null == camNwInfo)
				{
					// Marks that this call fetched the network info itself, which allows the
					// finally block to close the port.
					bPingResult = true;

					camNwInfo = new CamNetworkInfo();
					iRetcode = camNwInfo.DownloadNetworkInfo(httpResource);
					if (false == DeviceCtrl.IsSuccess(iRetcode))
					{
						// A failed network-info download ends with Err_GetCamInfo_NetworkInfo.
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_GetCamInfo_NetworkInfo, iRetcode));
					}

					// Downloadからは破線された場合まで戻さない
					if (false == camNwInfo.CanAccessFtp)
					{
                        iRetcode = OpenPort(DeviceCtrl.UriSchemes.Ftp, httpResource, String.Empty);
						if (false == DeviceCtrl.IsSuccess(iRetcode))
						{
							// A failed port open ends with Err_PortOpen, with the open result as
							// detail.
							throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_PortOpen, (int)iRetcode));
						}
					}

				}

				//
				// Setting up the item on user authentication of the ftp connection
				//
				int ftpPortNumber = FtpPortNo;
				// The FTP login uses the same admin credentials as HTTP, on the port from
				// FtpPortNo.
				string ftpUserName = this.AdminUserName;
				string ftpPassocrd = this.AdminPassword;

				ftp = new ProtocolFtpExt(ipAddr, ftpPortNumber, ftpUserName, ftpPassocrd);

				// Connect Ftp-Server
				iRetcode = ftp.Connect();
				if (false == ftp.IsSuccess(iRetcode))
				{
					// A failed connection ends with Err_AccessFtpConnect.
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_AccessFtpConnect, (int)iRetcode));
				}

				iAcceptFtpCode = new int[] { (int)FttpServerReturnCodeTable.FTP_RET_ERR };

				// Drive Setting...
				if (false == string.IsNullOrEmpty(driveInfoFtp.DriveName) && "." != driveInfoFtp.DriveName)
				{
					// Change Drive!!
					iRetcode = ftp.ChangeDirectory(driveInfoFtp.DriveName);
					// As in UploadFTPInfo, only failure codes other than FTP_RET_ERR abort here.
					if (false == ftp.IsSuccess(iRetcode))
					{
						if ((int)FttpServerReturnCodeTable.FTP_RET_ERR != iRetcode)
						{
							throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_AccessFtpCommand, (int)iRetcode));
						}
						ftp.Disconnect();
					}
				}

                //-----------------------------------
                // Ftpからログ情報取得して作業フォルダ内へ置く。
                //-----------------------------------
                if (LogInfoFtp.UnitTypes.Folder == driveInfoFtp.UnitType)
				{
					// Get Folder
					iRetcode = DownloadFtpFolder(ftp, driveInfoFtp.FolderName, Path.Combine(strWinSavePath, driveInfoFtp.SaveFolderName), iAcceptFtpCode);
					// The folder branch accepts either success or an FTP_RET_ERR detail. Any other
					// code is thrown as is and becomes the result. Which branch runs depends on
					// the unit type given to LogInfoFtp above.
					if (DeviceCtrl.IsSuccess(iRetcode) || ((int)FttpServerReturnCodeTable.FTP_RET_ERR == DeviceCtrl.GetDllErrDetail(iRetcode)))
					{
						// 成功した場合、もしくはFTP-ServerからのRetcode=550「フォルダ先にファイルがない　⇒ コピーする物がない」が返って
					}
					else
					{
						throw new AdminConsoleException(iRetcode);
					}
				}
				// Get File
				else
				{
					// ファイルのダウンロード
					strFtpRemoteFileName = string.Format("{0}", driveInfoFtp.FileName);
					// The local name is strWinSaveFileName plus .dat, so cam01 becomes cam01.dat,
					// placed in strWinSavePath.
					strWinSetupSaveFileName = string.Format("{0}.dat", strWinSaveFileName);
					iRetcode = ftp.DownloadFile(strFtpRemoteFileName, Path.Combine(strWinSavePath, strWinSetupSaveFileName));
					// An FTP_RET_ERR detail counts as success. The method can therefore return Ok
					// without having created the local file.
					if (ftp.IsSuccess(iRetcode) || ((int)FttpServerReturnCodeTable.FTP_RET_ERR == DeviceCtrl.GetDllErrDetail(iRetcode)))
					{
						// 成功した場合、もしくはFTP-ServerからのRetcode=550「ファイルなし⇒ コピーするファイルがない」が返って来た場合
					}
					else
					{
						throw new AdminConsoleException(iRetcode);
					}
				}

				//
				// 正常な場合
				//
				ftp.Disconnect();
				// The session is closed before the Ok code is set. The finally block checks
				// IsConnected again.
				iRetcode = DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Ok, (int)RetCodeTbl.Ok);
			}
			catch (AdminConsoleException acEx)
			{
				ace = acEx;
				WriteAppLog(ace);
				iRetcode = ace.ErrorCode;
			}
			catch (Exception iEx)
			{
				ex = iEx;
				WriteAppLog(ex);
				// Unexpected exceptions here report Err_AccessGetInfo, not the Err_AccessSetup
				// that the upload methods use.
				iRetcode = DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_AccessGetInfo, (int)RetCodeTbl.Err_NoDefined);
			}
			finally
			{
                if ((null != ftp) && (true == ftp.IsConnected)) ftp.Disconnect();

				// ポートを開けていた場合はここで閉じる。
				if ( (true == bPingResult) && (null != camNwInfo) && (false == camNwInfo.CanAccessFtp) )
				{
					// Port Open Check(Ftp)
					bOpenPort = this.m_OpenedPortStateArry[(int)DeviceCtrl.UriSchemes.Ftp];
					if (true == bOpenPort)
					{
						// A failed close replaces the result with Err_PortClose, even after a
						// successful download.
						iRet = ClosePort(DeviceCtrl.UriSchemes.Ftp, httpResource, String.Empty);
						if (false == DeviceCtrl.IsSuccess(iRet))
						{
							iRetcode = DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_PortClose, (int)iRet);
						}
					}
				}

				// デバック時のみ…処理時間をコンソールに書き出し
                string strResult;
                if (true == DeviceCtrl.IsSuccess(iRetcode))
				{
					strResult = "OK";
				}
                else
				{
					strResult = "NG";
				}

                // Writing the log. in DEBUGMODE only
                System.TimeSpan ts = System.DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(String.Format("【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strResult));
            }
			return iRetcode;
		}

		// (virtual) 付加情報設定ー２のマスク値取得
		protected override int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData)
		{
			// Makes no camera access. resData is left as the caller passed it, and the result is
			// Ok.
			int iRetcode = 0;

			AdminConsoleException ace = null;
			Exception ex = null;

			// Writing the log. in DEBUGMODE only
            string strResult;
            DateTime dtStart = DateTime.Now;
			try
			{
				resData = resData;

				//
				// Normal end
				//
				// 正常な場合
				iRetcode = DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Ok, (int)RetCodeTbl.Ok);

			}
			catch (AdminConsoleException acEx)
			{
				ace = acEx;
				WriteAppLog(ace);
				iRetcode = ace.ErrorCode;
			}
			catch (Exception iEx)
			{
				ex = iEx;
				WriteAppLog(ex);
				iRetcode = DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_AccessGetInfo, (int)RetCodeTbl.Err_NoDefined);
			}
			finally
			{
                if (true == DeviceCtrl.IsSuccess(iRetcode))
				{
					strResult = "OK";
				}
                else
				{
					strResult = "NG";
				}

                // Writing the log. in DEBUGMODE only
                System.TimeSpan ts = System.DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(String.Format("【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strResult));
            }
			return iRetcode;

		}

		// (virtual) camera_Setupのデータを取得
		// [問題点] camera_setup.cfgのデータが頻繁に変わることが分かり、且つアップロード時は削除する
		// ⇒ベタでの取得に代える
		protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
		{
			// Makes one cam_evr GET and fills the four output arrays from the first three table
			// cells marked class="CssTdLJ" in the HTML response. addData gets the first cell's hex
			// value as two bytes in reversed BitConverter order. sizeData gets the second cell's
			// value in BitConverter order. resData gets the third cell's text as UTF-8 bytes, and
			// numData always gets the value 1.
			int iRetcode = 0;
			int i = 0;
			int iStart = 0;
			String strBuff;
			WebResult webResult = null;

			object[] aTemplates;
			AdminConsoleException ace = null;
			Exception ex = null;

			// Writing the log. in DEBUGMODE only
			DateTime dtStart = DateTime.Now;
			try
			{
				webResult = null;

				ProtocolHttp httpResource = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);

				//
				// J-00-11 CGIからの機種コードの取得
				//
				// /cgi-bin/cam_evr?mode=re&add=0213&size=0E
				webResult = httpResource.HttpGet("/cgi-bin/cam_evr?mode=re&add=0213&size=0E", StdProtocolCommon.ResponseTypes.ALL);
				// A failed HTTP status ends with Err_AccessGetInfo, with the status code as
				// detail.
				if (!httpResource.IsSuccess(webResult.StatusCode))
				{
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_AccessGetInfo, webResult.StatusCode));
				}

				// Variable initialization
				strBuff = String.Copy(webResult.ResponseString);
				i = 0;
				UTF8Encoding enc = new UTF8Encoding();

				//
				// 機種コードのデバイス番号格納
				//
				i = strBuff.IndexOf(@"class=""CssTdLJ"">", 0);
				iStart = i + 16;
				int iEndIdx = strBuff.IndexOf("<", iStart) - iStart;
				// Int16.Parse with AllowHexSpecifier accepts up to four hex digits. Values above
				// 7FFF parse as negative, and the cast to UInt16 restores the bit pattern: FFFF
				// gives -1 and then 65535. Bad text throws and ends in the generic catch.
				UInt16 acMsgTxt = (UInt16)Int16.Parse(strBuff.Substring(iStart, iEndIdx), System.Globalization.NumberStyles.AllowHexSpecifier);

				// dataはbigendian。データはlittleで格納されているためbyte単位で反転する
				byte[] tmpAddDevice = System.BitConverter.GetBytes(acMsgTxt);
				byte[] addDevice = new byte[tmpAddDevice.Length];
				// Example: the text 1A2B gives 0x1A2B. On a little-endian machine GetBytes yields
				// 2B 1A, and the reversal stores 1A 2B, so the high byte comes first.
				for (int i1 = 0; i1 < addDevice.Length; i1++)
				{
					addDevice[i1] = tmpAddDevice[tmpAddDevice.Length - i1 - 1];
				}
				addData = addDevice;

				//
				// 格納長のデバイス番号取得と格納長取得
				//
				i = strBuff.IndexOf(@"class=""CssTdLJ"">", i + 1);
				iStart = i + 16;

				int istrSizeIdx = strBuff.IndexOf("<", iStart) - iStart;
				UInt16 strSizeVal = (UInt16)Int16.Parse(strBuff.Substring(iStart, istrSizeIdx), System.Globalization.NumberStyles.AllowHexSpecifier);
				// Unlike addData, these bytes are not reversed. On a little-endian machine, the
				// text 0010 is stored as 10 00.
				byte[] strSizeValReverse = System.BitConverter.GetBytes(strSizeVal);
				sizeData = strSizeValReverse;

				//
				// 設定値部分のデバイス番号を取得
				//
				i = strBuff.IndexOf(@"class=""CssTdLJ"">", i + 1);
				i = i + 16;

				int istrCfgIdx = strBuff.IndexOf("<", i) - i;
				string strCfg = strBuff.Substring(i, istrCfgIdx);
				// The third cell's text is kept as text and converted to UTF-8 bytes. It is not
				// parsed as hex.
				byte[] tmpHexData = new byte[enc.GetByteCount(strCfg)];
				tmpHexData = enc.GetBytes(strCfg);
				resData = tmpHexData;

				//
				// 数値部分のデバイス番号を取得
				//
				aTemplates = new object[] {};
				// Format with an empty argument list returns "01" unchanged, which parses as 1. On
				// a little-endian machine numData becomes 01 00.
				UInt16 num = (UInt16)Int16.Parse(string.Format("01", aTemplates), System.Globalization.NumberStyles.AllowHexSpecifier);
				byte[] numDevice = System.BitConverter.GetBytes(num);
				numData = numDevice;

				//
				// Normal end
				//
				iRetcode = DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Ok, (int)RetCodeTbl.Ok);

			}
			catch (AdminConsoleException acEx)
			{
				ace = acEx;
				WriteAppLog(ace);
				iRetcode = ace.ErrorCode;
			}
			catch (Exception iEx)
			{
				ex = iEx;
				WriteAppLog(ex);
				iRetcode = DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_AccessGetInfo, (int)RetCodeTbl.Err_NoDefined);
			}
			finally
			{
				// デバック時のみ…処理時間をコンソールに書き出し
                string strResult;
                if (true == DeviceCtrl.IsSuccess(iRetcode))
				{
					strResult = "OK";
				}
				else
				{	
					strResult = "NG";
				}

                // Writing the log. in DEBUGMODE only
                System.TimeSpan ts = System.DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(String.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strResult));
			}
			return iRetcode;
		}
		// (virtual) 付加情報設定ー１のCGI置換テーブル作成
		protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
		{
			// Scans strSetData for the keys in three parallel tables (image adjustment, privacy
			// mask and VMD area) and turns each value found into a name=value parameter, using the
			// CGI name at the same index. Each group with at least one parameter becomes POST
			// requests. The image group produces a get_camdetail request followed by two
			// image_adjust requests with the same parameters, the privacy group one privacymode
			// request, and the VMD group one set_vmdarea request. Keys that are absent are
			// skipped.
			int iRetcode = 0;

			int iPos1, iPos2, ilen, i;
			int iCgiCount = 0;
			
			List<string> listParms = new List<string>();
			List<int> httpMethods = new List<int>();
			List<string> listCgiNames = new List<string>();
			List<string> listCgiParms = new List<string>();
			
			string strTemp2;
			string strTemp3;
			string strTemp4;
			
			object[] aTemplates;
			
			AdminConsoleException ace = null;
			Exception ex = null;

			// Writing the log. in DEBUGMODE only
            DateTime dtStart = System.DateTime.Now;
			try
			{
				// Post生成必要パラメータの出力
                // ＩＭＧＲＥＶアップロード
                for(i = 0; i < IMAGE_ADJUST_302_TBL.Length; i++)
                {
					iPos1 = 0;
					iPos2 = 0;
					ilen = 0;
					// The "BW," key includes its comma, so it does not match the BWLEVEL or BWTIME
					// keys. It is also accepted only at the start of the text or right after a
					// line feed. Any other match makes the search resume one character later.
					if(IMAGE_ADJUST_302_TBL[i] == "BW,")
					{
						if(iPos1 <= strSetData.Length)
						{
							while(true)
							{
								iPos1 = strSetData.IndexOf(IMAGE_ADJUST_302_TBL[i], iPos1);
								if(0 > iPos1)
								{
									break;
								}
								else
								{
									strTemp4 = (0 == iPos1) ? "\n" : strSetData.Substring(iPos1 - 1 , 1);
									if("\n" == strTemp4)
									{
										// Only one character is skipped after this key because its
										// comma is already part of the key. This lands on the same
										// value position that length + 2 gives for the other keys.
										iPos2 = iPos1 + IMAGE_ADJUST_302_TBL[i].Length + 1;
										ilen = strSetData.IndexOf("\n", iPos2) - iPos2 - 2;
										if(0 > ilen)
										{// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
											ilen = strSetData.IndexOf("\"", iPos2) - iPos2;
										}
										strTemp3 = strSetData.Substring(iPos2 , ilen);
										strTemp2 = string.Format("{0}={1}", IMAGE_ADJUST_PARAM_302_TBL[i], strTemp3);
										listParms.Add(strTemp2);
										break;
									}
								}
								iPos1 = iPos1 + 1;
							}
						}
					}
					else
					{
						// Takes the first occurrence of the key anywhere in the text, with no
						// check of the character before it.
						iPos1 = strSetData.IndexOf(IMAGE_ADJUST_302_TBL[i], 0);
						if(0 <= iPos1)
						{
							// The value runs from two characters after the key to two characters
							// before the next line feed. Trace for a line WDR,"1" followed by CR
							// LF, with the key at position p: iPos2 = p + 5 points at the 1, the
							// line feed is at p + 8, so ilen = 8 - 5 - 2 = 1 and the value is 1.
							iPos2 = iPos1 + IMAGE_ADJUST_302_TBL[i].Length + 2;
							// If no "\n" follows the key, IndexOf returns -1 and ilen goes negative;
							// the value then ends at the next double quote.
							ilen = strSetData.IndexOf("\n", iPos2) - iPos2 - 2;
							if(0 > ilen)
							{// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
								ilen = strSetData.IndexOf("\"", iPos2) - iPos2;
							}

							// If neither a line feed nor a quote follows, ilen stays negative and
							// Substring throws. The generic catch then returns Err_AccessSetup.
							strTemp3 = strSetData.Substring(iPos2 , ilen);
							strTemp2 = string.Format("{0}={1}", IMAGE_ADJUST_PARAM_302_TBL[i], strTemp3);
							listParms.Add(strTemp2);
						}
					}
                }

                // iCgiCount counts groups that produced parameters, not requests. This group adds
                // three requests but raises the count by only one.
                if(0 < listParms.Count)
                {
					iCgiCount++;
					httpMethods.Add((int)HttpMethodDiv.Post);
					
					aTemplates = new object[] {};
					// String.Format with an empty argument list just returns the literal text.
					listCgiNames.Add(String.Format("/cgi-bin/get_camdetail", aTemplates));


					aTemplates = new object[] {};
					listCgiParms.Add(String.Format("picture=detail", aTemplates));

					httpMethods.Add((int)HttpMethodDiv.Post);

					aTemplates = new object[] {};
					listCgiNames.Add(String.Format("/cgi-bin/image_adjust", aTemplates));

					// final cgi generation
					listCgiParms.Add(CombainCGIParms(listParms));

					httpMethods.Add((int)HttpMethodDiv.Post);

					aTemplates = new object[] {};
					listCgiNames.Add(String.Format("/cgi-bin/image_adjust", aTemplates));
					
					// final cgi generation
					listCgiParms.Add(CombainCGIParms(listParms));
                    // Cleared so the privacy group starts with an empty parameter list.
                    listParms.Clear();
                }

                //プライバシーマスクアップロード
                for(i = 0; i < PRIVACYMODE_302_TBL.Length; i++)
                {
					iPos1 = 0;
					iPos2 = 0;
					ilen = 0;
					iPos1 = strSetData.IndexOf(PRIVACYMODE_302_TBL[i], 0);
					if(0 <= iPos1)
					{
						// The privacy keys use the same rule as the image keys: the value starts
						// two characters after the key and ends two characters before the next
						// line feed, or at the next quote when no line feed follows.
						iPos2 = iPos1 + PRIVACYMODE_302_TBL[i].Length + 2;
						ilen = strSetData.IndexOf("\n", iPos2) - iPos2 - 2;
						if(0 > ilen)
						{// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
							ilen = strSetData.IndexOf("\"", iPos2) - iPos2;
						}

						strTemp3 = strSetData.Substring(iPos2 , ilen);
						strTemp2 = string.Format("{0}={1}", PRIVACYMODE_PARAM_302_TBL[i], strTemp3);
						listParms.Add(strTemp2);
					}
                }

                if(0 < listParms.Count)
                {
					iCgiCount++;
					httpMethods.Add((int)HttpMethodDiv.Post);

					aTemplates = new object[] {};
					listCgiNames.Add(String.Format("/cgi-bin/privacymode", aTemplates));

					// final cgi generation
					listCgiParms.Add(CombainCGIParms(listParms));
                    // Cleared so the VMD group starts with an empty parameter list.
                    listParms.Clear();
                }

                //VMDエリアアップロード
                for(i = 0; i < VMDAREA_302_TBL.Length; i++)
                {
					iPos1 = 0;
					iPos2 = 0;
					ilen = 0;
					iPos1 = strSetData.IndexOf(VMDAREA_302_TBL[i], 0);
					if(0 <= iPos1)
					{
						// Same value rule as above, applied to each of the 29 VMD keys in table
						// order.
						iPos2 = iPos1 + VMDAREA_302_TBL[i].Length + 2;
						ilen = strSetData.IndexOf("\n", iPos2) - iPos2 - 2;
						if(0 > ilen)
						{// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
							ilen = strSetData.IndexOf("\"", iPos2) - iPos2;
						}
						// A zero-length value is widened so that two characters are taken from
						// iPos2 instead of none.
						if(0 == ilen)
						{
							ilen = 2;
						}

						strTemp3 = strSetData.Substring(iPos2 , ilen);
						strTemp2 = string.Format("{0}={1}", VMDAREA_PARAM_302_TBL[i], strTemp3);
						listParms.Add(strTemp2);
					}
                }

                if(0 < listParms.Count)
                {
					iCgiCount++;
					httpMethods.Add((int)HttpMethodDiv.Post);

					aTemplates = new object[] {};
					listCgiNames.Add(String.Format("/cgi-bin/set_vmdarea", aTemplates));

					// final cgi generation
					listCgiParms.Add(CombainCGIParms(listParms));
                    // After the last group the list is cleared, and only the three request arrays
                    // remain as output.
                    listParms.Clear();
                }

				// Ret Value
                if(0 < iCgiCount)
                {
					// When no group found any key, the output arrays are set empty.
					// UploadSetdata1 then sends nothing and still returns Ok.
					iCGIhttpMethod = httpMethods.ToArray();
					strCGIName = listCgiNames.ToArray();
					strCGIParm = listCgiParms.ToArray();
                }
				else
				{
					iCGIhttpMethod = new int[0];
					strCGIName = new string[0];
					strCGIParm = new string[0];
				}
				//
				// Normal end
				//
				// 正常な場合
				iRetcode = DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Ok, (int)RetCodeTbl.Ok);
			}
			catch (AdminConsoleException acEx)
			{
				ace = acEx;
				WriteAppLog(ace);
				iRetcode = ace.ErrorCode;
			}
			catch (Exception iEx)
			{
				ex = iEx;
				WriteAppLog(ex);
				// Errors such as a Substring out of range end here as Err_AccessSetup with the
				// Err_NoDefined detail. The ref arrays are then left as they were passed in.
				iRetcode = DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_AccessSetup, (int)RetCodeTbl.Err_NoDefined);
			}
			finally
			{
				// デバック時のみ…処理時間をコンソールに書き出し
                string strResult;
                if (true == DeviceCtrl.IsSuccess(iRetcode))
				{
					strResult = "OK";
				}
				else
				{
					strResult = "NG";
				}
                // Writing the log. in DEBUGMODE only
                System.TimeSpan ts = System.DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(String.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", ts.TotalSeconds, strResult));
            }
			return iRetcode;
		}
		// (virtual) 付加情報設定ー２のCGI置換テーブル作成
		protected override int Setdata2ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo)
		{
			// Builds up to two POST requests from strSetData. The first is set_bandwidth with the
			// BWC value. The second is network with the SPEED value, added only when that value
			// differs from the camera's current speed in camNwInfo. Each request gets a reboot
			// flag, and only the speed request sets it to true.
			int iRetcode = 0;

			int iPos1;
			int iCgiCount = 0;
			
			List<string> listParms = new List<string>();
			List<int> httpMethods = new List<int>();
			List<string> listCgiNames = new List<string>();
			List<bool> listReboot = new List<bool>();
			
			string strTemp3;
			
			object[] aTemplates;
			
			AdminConsoleException ace = null;
			Exception ex = null;

			// Writing the log. in DEBUGMODE only
            DateTime dtStart = System.DateTime.Now;
			try
			{
				// 帯域制限の設定
				iPos1 = 0;
				// Repeats until a BWC match is found at the start of the text or right after a
				// line feed. Other matches move the search on by one character.
				while(iPos1 <= strSetData.Length)
				{
					iPos1 = strSetData.IndexOf("BWC", iPos1);
					if(0 > iPos1)
					{
						break;
					}
					else
					{
                        string strDelimiter;
						strDelimiter = (0 == iPos1) ? "\n" : strSetData.Substring(iPos1 - 1 , 1);
						if("\n"== strDelimiter)
						{
						    int isiPos2;
							int ilsLen;
							string strGetText;
							
							// 3 characters for BWC plus the 2 characters that follow it, the same
							// +2 rule as the keys in Setdata1ParamToUpload.
							isiPos2 = iPos1 + 5;
							
							//終りの改行TAGの手前までの長さ
							ilsLen = strSetData.IndexOf("\n", isiPos2) - isiPos2 - 2;
							if(0 > ilsLen)
							{// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
								ilsLen = strSetData.IndexOf("\"", isiPos2) - isiPos2;
							}
							// A negative length, when neither a line feed nor a quote follows,
							// makes Substring throw, and the generic catch returns
							// Err_AccessSetup.
							strGetText = strSetData.Substring(isiPos2 , ilsLen);
							
							iCgiCount++;
							httpMethods.Add((int)HttpMethodDiv.Post);

							aTemplates = new object[] {};
							listCgiNames.Add(String.Format("/cgi-bin/set_bandwidth", aTemplates));
							listParms.Add(String.Format("bandwidth={0}", strGetText));
							listReboot.Add(false);

							break;
						}
					}
					iPos1 = iPos1 + 1;
				}
				{
					//ネットワーク速度の設定

					iPos1 = 0;
					// Takes the first occurrence of SPEED anywhere in the text.
					iPos1 = strSetData.IndexOf("SPEED", 0);
					if(0 <= iPos1)
					{
                        int iiPos2;
						int ina;
						
						// 5 characters for SPEED plus 2, the same +2 rule.
						iiPos2 = iPos1 + 7;
						ina = strSetData.IndexOf("\n", iiPos2) - iiPos2 - 2;
						if(0 > ina)
						{// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
							ina = strSetData.IndexOf("\"", iiPos2) - iiPos2;
						}
						strTemp3 = strSetData.Substring(iiPos2 , ina);

						// camNwInfo must not be null when SPEED is present; a null here throws and
						// ends as Err_AccessSetup. An equal speed queues nothing, so no reboot
						// wait follows.
						if(strTemp3 != camNwInfo.GetNetworkSpeed)
						{
							iCgiCount++;
							httpMethods.Add((int)HttpMethodDiv.Post);

							aTemplates = new object[] {};
							listCgiNames.Add(String.Format("/cgi-bin/network", aTemplates));

							listParms.Add(String.Format("speed={0}", strTemp3));

							listReboot.Add(true);
						}
					
					}
				}
				// Ret Value
                if(0 < iCgiCount)
                {
					// With nothing queued, the ref arrays keep the values the caller passed in.
					// UploadSetdata2 passes nulls, which it treats as zero requests.
					iCGIhttpMethod = httpMethods.ToArray();
					strCGIName = listCgiNames.ToArray();
					strCGIParm = listParms.ToArray();
					breboot = listReboot.ToArray();
                }
				//
				// Normal end
				//
				// 正常な場合
				iRetcode = DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Ok, (int)RetCodeTbl.Ok);
			}
			catch (AdminConsoleException acEx)
			{
				ace = acEx;
				WriteAppLog(ace);
				iRetcode = ace.ErrorCode;
			}
			catch (Exception iEx)
			{
				ex = iEx;
				WriteAppLog(ex);
				// Any exception from parsing becomes Err_AccessSetup with the Err_NoDefined
				// detail.
				iRetcode = DeviceCtrl.MakeDllRetCode((int)RetCodeTbl.Err_AccessSetup, (int)RetCodeTbl.Err_NoDefined);
			}
			finally
			{
				// デバック時のみ…処理時間をコンソールに書き出し
                string strResult;
                if (true == DeviceCtrl.IsSuccess(iRetcode))
				{
					strResult = "OK";
				}
                else
				{
					strResult = "NG";
				}

                // Writing the log. in DEBUGMODE only
                System.TimeSpan ts = System.DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(String.Format("【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}", ts.TotalSeconds, strResult));
			}

		    return iRetcode;
		}
		// (virtual) 音声関連の設定情報値への補正テーブル作成
		protected override void CreateDeviceValTableAudioSens()
		{
			// Uses the base audio table unchanged.
			base.CreateDeviceValTableAudioSens();
		}
		// (virtual) JPEG解像度値への補正テーブル作成
		#region JPEG解像度の値（デバイス値）
		protected override void CreateDeviceValTableJpegResolution()
		{
			base.CreateDeviceValTableJpegResolution();
		}
		#endregion
		// (virtual) MPEG解像度値への補正テーブル作成
		#region MPEG解像度の値（デバイス値）
		protected override void CreateDeviceValTableMpegResolution()
		{
			base.CreateDeviceValTableMpegResolution();
		}
		#endregion
		// (virtual) MPEG 伝送優先度の値（デバイス値）
		#region MPEG 伝送優先度（デバイス値）
		protected override void CreateDeviceValTableMpegTransmissionPriority()
		{
			// デバイス値作成⇒表示用文字列
			Dictionary<int, object> valMpegTrans = new Dictionary<int, object>();
			// Maps each transmission-priority kind to its device value: FrameRate to 0 and
			// ImageQuality to 1.
			valMpegTrans.Add((int)DeviceCtrl.eValueKindMpegTrans.FrameRate, 0);
			valMpegTrans.Add((int)DeviceCtrl.eValueKindMpegTrans.ImageQuality, 1);
			
			// Replaces an entry that already exists, so a repeated call does not throw on a
			// duplicate key.
			if (true == m_DeviceValTable.ContainsKey((int)DeviceCtrl.eValueKinds.MpegTrans))
			{
				m_DeviceValTable[(int)DeviceCtrl.eValueKinds.MpegTrans] = valMpegTrans;
			}
			else
			{
				m_DeviceValTable.Add((int)DeviceCtrl.eValueKinds.MpegTrans, valMpegTrans);
			}
		}
		#endregion
		// (virtual) MPEG フレーム値への補正テーブル作成
		#region MPEGフレーム値（デバイス値）
		protected override void CreateDeviceValTableMpegFramerate()
		{
			// デバイス値作成⇒表示上の値
			Dictionary<int, object> valMpegFrameRate = new Dictionary<int, object>();
            // Eight entries: seven keyed by NP502 frame-rate kinds and one by an SP302 30 fps
            // kind, each mapped to its display text.
            valMpegFrameRate.Add((int)DeviceCtrl.eValueKindMpegFramerateNP502.FPS1, "1");
            valMpegFrameRate.Add((int)DeviceCtrl.eValueKindMpegFramerateNP502.FPS3, "3");
            valMpegFrameRate.Add((int)DeviceCtrl.eValueKindMpegFramerateNP502.FPS5, "5");
            valMpegFrameRate.Add((int)DeviceCtrl.eValueKindMpegFramerateNP502.FPS7_5, "7.5");
            valMpegFrameRate.Add((int)DeviceCtrl.eValueKindMpegFramerateNP502.FPS10, "10");
            valMpegFrameRate.Add((int)DeviceCtrl.eValueKindMpegFramerateNP502.FPS15, "15");
            valMpegFrameRate.Add((int)DeviceCtrl.eValueKindMpegFramerateNP502.FPS20, "20");
            valMpegFrameRate.Add((int)DeviceCtrl.eValueKindMpegFramerateSP302.FPS30, "30");
			
			// Replaces any table the base class already stored under MpegFramerate.
			if (true == m_DeviceValTable.ContainsKey((int)DeviceCtrl.eValueKinds.MpegFramerate))
			{
				m_DeviceValTable[(int)DeviceCtrl.eValueKinds.MpegFramerate] = valMpegFrameRate;
			}
			else
			{
				m_DeviceValTable.Add((int)DeviceCtrl.eValueKinds.MpegFramerate, valMpegFrameRate);
			}
		}
		#endregion
		// (virtual) Mpegビットレートの値（デバイス値）
		#region Mpegビットレート（デバイス値）
		protected override void CreateDeviceValTableMpegBandwidth()
		{
			base.CreateDeviceValTableMpegBandwidth();
		}
		#endregion
		// (virtual) Vmd Detect Sens補正テーブル(#generate.004)
		#region Vmd Detect Sens（デバイス値）
		protected override void CreateDeviceValTableVmdDetectSensitive()
		{
			base.CreateDeviceValTableVmdDetectSensitive();
		}
		#endregion

		// 付加情報設定２・ＣＧＩテーブル作成（MPEG関連のCGIを（VGA対応CGI⇒ＨＤ対応CGI））
		// lLoad〔１回目〕 ... VGA以下の場合⇒ＨＤ対応cgi
		// lLoad〔２回目〕 ... (MPEGのIFLIP -> HVFLIP)
		private void ChangeToMpegH264CGI()
		{
			// J-00-12 CGIテーブルの変更
			m_CgiNameTable[(int)CamParamCmdTableIndex.iSET_MPEG] = "set_h264";
			// Rewrites the shared CGI name and parameter-format tables in place. Nothing in this
			// class restores them, so later CGI building on the same instance also uses the h264
			// names. It is called only from CreateCgiTextMpeg and CreateCgiTextMpeg2 when the
			// resolution is QVGA.
			m_CgiNameTable[(int)CamParamCmdTableIndex.iSET_MPEG2] = "set_h264_2";

			// アップロードパラメータテーブルの変更
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
			// In each format string, {0} marks where the parameter value goes.
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegRtspMode2] = "h264_rtsp_mode2={0}";
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegQuality] = "h264_quality={0}";
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegTransmit] = "h264_transmit={0}";



			m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegResolution] = "h264_resolution={0}";
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegBandwidth] = "h264_bandwidth={0}";
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegIvop] = "h264_Ivop={0}";
			m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
			// マスク値は設定しない

		}

		// (virtual) 付加情報設定ー１のCGI置換テーブル作成(Image関連で良く使われるのでCamCtrl.cs下請けに移す)
		protected override int CreateCgiTextMpeg(AcDocument.SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			// Before the base class builds the MPEG CGI texts, a QVGA resolution switches the
			// tables to the h264 names. Any other resolution uses the tables as they stand, which
			// an earlier call may already have switched.
			PropCamera oPropCam = (PropCamera)(deviceProperty);

			// MPEG解像度の有無はデバイス認識リストに依存
			if (false == oPropCam.UploadTargetFlag[(int)DeviceCtrl.eCamParameter.MpegResolution])
			{
				// Returns 0 with no text added when the MPEG resolution is not marked for upload.
				return 0;
			}

			//-----------------------------------
			// get from the pc device list
			//-----------------------------------
			int iMpegResolution = (int)oPropCam.GetValue((int)DeviceCtrl.eCamParameter.MpegResolution);
			if ((int)DeviceCtrl.eEnumParamMpegResolution.QVGA == iMpegResolution)
			{
				ChangeToMpegH264CGI();
			}


			return base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);
		}
		// (virtual) 付加情報設定ー１のCGI置換テーブル作成
		protected override int CreateCgiTextMpeg2(AcDocument.SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			// Same resolution check and table switch as CreateCgiTextMpeg, followed by the base
			// class's second MPEG texts.
			PropCamera oPropCam = (PropCamera)(deviceProperty);

			// MPEG解像度の有無はデバイス認識リストに依存
			if (false == oPropCam.UploadTargetFlag[(int)DeviceCtrl.eCamParameter.MpegResolution])
			{
				return 0;
			}

			//-----------------------------------
			// get from the pc device list
			//-----------------------------------
			int iMpegResolution = (int)oPropCam.GetValue((int)DeviceCtrl.eCamParameter.MpegResolution);
			if ((int)DeviceCtrl.eEnumParamMpegResolution.QVGA == iMpegResolution)
			{
				ChangeToMpegH264CGI();
			}

			

			return base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);
		}

		// (virtual) JPEG画像種類
		protected override int CreateCgiTextJpegImageCaptureMode(AcDocument.SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			// Adds CGI texts that set the JPEG resolution and capture mode, unless the camera
			// already reports the wanted size. For mode 1 it first reads four setup pages. It
			// returns 17 when an enabled SD, timer FTP or alarm FTP setting uses resolution 320,
			// or when the priority kind is JPEG, and 16 when an expected keyword is missing. HTTP
			// failures are thrown as AdminConsoleException with the status code and are not caught
			// here.
			int iRetcode = 0;

			// 定義
			PropCamera oPropCam = (PropCamera)(deviceProperty);

			// JPEG画像種類の有無はデバイス認識リストに依存
			if (false == oPropCam.UploadTargetFlag[(int)DeviceCtrl.eCamParameter.JpegImageCaptureMode])
			{
				return 0;
			}

			// 機種依存性問題機能の場合は対応確認
			if (false == oPropCam.IsSupportProperty(oPropCam.ModelNo, (int)DeviceCtrl.eCamParameter.JpegImageCaptureMode))
			{
				// Returns 0 with no text when the model does not support the capture mode.
				return 0;
			}

			//-----------------------------------
			// get from the pc device list
			//-----------------------------------
			int iJpegImageCaptureMode = (int)oPropCam.GetValue((int)DeviceCtrl.eCamParameter.JpegImageCaptureMode);
			string strCGIData = string.Empty;
			{
				// Reads the current setdata text to see whether the wanted size is already set.
				WebResult webResult = eq.HttpGet("/cgi-bin/setdata", StdProtocolCommon.ResponseTypes.ALL);
				if (false == eq.IsSuccess(webResult.StatusCode))
				{
					throw new AdminConsoleException(webResult.StatusCode);
				}
				
				// Get Values
				string strText = webResult.ResponseString;

				// 画の大きさ(SIZE右の表示文字のチェック)
				string strKeyString;

				strKeyString = "IMAGESELECT,\"";
				// An empty result skips the size check, and the method goes on to the checks and
				// texts below.
				string strSize = GetKeywordString(strKeyString, strText, true);
				if (false == string.IsNullOrEmpty(strSize))
				{
					string strNeedSize;
					

					// Mode 0 needs 1.3m and mode 1 needs 3m. Any other mode gets an empty search
					// string, and since IndexOf with an empty string returns 0, such a mode always
					// returns 0 when a size was found.
					if (0 == iJpegImageCaptureMode)	// 標準画質(1.3M)
					{
						strNeedSize = "1.3m";
					}
					else if (1 == iJpegImageCaptureMode)	// 高画質(3M)
					{
						strNeedSize = "3m";
					}
					else
					{
						strNeedSize = string.Empty;
					}

					// The match must be at the start of the size text and ignores case, so text
					// such as 3M... satisfies mode 1. A match returns 0 without adding any text.
					if (0 == strSize.IndexOf(strNeedSize, System.StringComparison.CurrentCultureIgnoreCase))
					{
						return 0;
					}
				}
			}

			//-----------------------------------
			// カメラ情報からCGIを生成して文字列に返す
			//-----------------------------------
			if (1 == iJpegImageCaptureMode)	// 高画質(3M)の場合のみFTP対応が必要
			{
				// Ftp Not Enabled View Error
				{
					WebResult webResult = eq.HttpGet("/admin/setup_sdcard.html", StdProtocolCommon.ResponseTypes.ALL);
					if (false == eq.IsSuccess(webResult.StatusCode))
					{
						throw new AdminConsoleException(webResult.StatusCode);
					}

					// NeedSD
					string strKeyString = "var giUseSd =";
					// The value found has its semicolons and quotes removed before parsing.
					// TryParse leaves 0 on failure, so an unreadable value counts as off.
					string strNasMode = FindKeywordByHtmlText(webResult.ResponseString, strKeyString);
					if (true == string.IsNullOrEmpty(strNasMode))
					{
						return 16;
					}
					strNasMode = strNasMode.Replace(";", string.Empty);
					strNasMode = strNasMode.Replace("\"", string.Empty);
					int iNasMode = 0;
					int.TryParse(strNasMode, out iNasMode);

					// Alarm Time No Use(Using Recordgin Mode)

					// Needed Enabled Ftp
					if (1 == iNasMode)
					{
						strKeyString = "var gsSdMode =";
						string strNasAlarmMode = FindKeywordByHtmlText(webResult.ResponseString, strKeyString);
						if (true == string.IsNullOrEmpty(strNasAlarmMode))
						{
							return 16;
						}
						// Only an SD mode whose text contains "local" leads to the resolution
						// check.
						if (0 <= strNasAlarmMode.IndexOf("local", System.StringComparison.CurrentCultureIgnoreCase))
						{
							// Alarm Result Resolution...320x240
							strKeyString = "var sResolution =";
							string strNasResolution = FindKeywordByHtmlText(webResult.ResponseString, strKeyString);
							if (true == string.IsNullOrEmpty(strNasResolution))
							{
								return 16;
							}
							strNasResolution = strNasResolution.Replace(";", string.Empty);
							strNasResolution = strNasResolution.Replace("\"", string.Empty);
							int iNasResolution = 0;
							int.TryParse(strNasResolution, out iNasResolution);
							// A configured resolution of 320 blocks mode 1, and the method returns
							// 17.
							if (320 == iNasResolution)
							{
								return 17;
							}
						}
					}
				}

	 
				// TimerFtp No Use(Using Recordgin Mode)

				// AlarmFtp Not Enabled View Error
				{
					// The timer FTP page follows the same pattern: a timer control value of 1 with
					// resolution 320 returns 17.
					WebResult webResult = eq.HttpGet("/admin/setup_tcftp.html", StdProtocolCommon.ResponseTypes.ALL);
					if (false == eq.IsSuccess(webResult.StatusCode))
					{
						throw new AdminConsoleException(webResult.StatusCode);
					}

					// NeedSD
					string strKeyString = "var iTimerCtr =";
					string strNasMode = FindKeywordByHtmlText(webResult.ResponseString, strKeyString);
					if (true == string.IsNullOrEmpty(strNasMode))
					{
						return 16;
					}
					strNasMode = strNasMode.Replace(";", string.Empty);
					strNasMode = strNasMode.Replace("\"", string.Empty);
					int iNasMode = 0;
					int.TryParse(strNasMode, out iNasMode);

					// Alarm Time No Use(Using Recordgin Mode)

					// Needed Enabled Ftp
					if (1 == iNasMode)
					{
						// Timer Result Resolution...320x240
						strKeyString = "var iResolution =";
						string strNasResolution = FindKeywordByHtmlText(webResult.ResponseString, strKeyString);
						if (true == string.IsNullOrEmpty(strNasResolution))
						{
							return 16;
						}
						strNasResolution = strNasResolution.Replace(";", string.Empty);
						strNasResolution = strNasResolution.Replace("\"", string.Empty);
						int iNasResolution = 0;
						int.TryParse(strNasResolution, out iNasResolution);
						if (320 == iNasResolution)
						{
							return 17;
						}
					}
				}
	 
				// AlarmTime No Use(Using Alarm Mode)

				// Alarm Enabled View Error
				{
					// The alarm page follows the same pattern, using the iFtpAlarm switch and
					// sResolution.
					WebResult webResult = eq.HttpGet("/cgi-bin/get_alarm", StdProtocolCommon.ResponseTypes.ALL);
					if (false == eq.IsSuccess(webResult.StatusCode))
					{
						throw new AdminConsoleException(webResult.StatusCode);
					}
				
					// Get Values
					string strKeyString = "var iFtpAlarm =";
					string strFtpAlarm = FindKeywordByHtmlText(webResult.ResponseString, strKeyString);
					if (true == string.IsNullOrEmpty(strFtpAlarm))
					{
						return 16;
					}
					strFtpAlarm = strFtpAlarm.Replace(";", string.Empty);
					strFtpAlarm = strFtpAlarm.Replace("\"", string.Empty);
					int iFtpAlarm = 0;
					int.TryParse(strFtpAlarm, out iFtpAlarm);

					// Needed Enabled Ftp
					if (1 == iFtpAlarm)
					{
						// Ftp Alarm Resolution...320x240
						strKeyString = "var sResolution =";
						string strFtpResolution = FindKeywordByHtmlText(webResult.ResponseString, strKeyString);
						if (true == string.IsNullOrEmpty(strFtpResolution))
						{
							return 16;
						}
						strFtpResolution = strFtpResolution.Replace(";", string.Empty);
						strFtpResolution = strFtpResolution.Replace("\"", string.Empty);
						int iFtpResolution = 0;
						int.TryParse(strFtpResolution, out iFtpResolution);
						if (320 == iFtpResolution)
						{
							return 17;
						}
					}
				}

				// FtpPriority Not Enabled View Error
				{
					// The system page is checked last. Priority 1 together with a JPEG priority
					// kind returns 17.
					WebResult webResult = eq.HttpGet("/admin/setup_system.html", StdProtocolCommon.ResponseTypes.ALL);
					if (false == eq.IsSuccess(webResult.StatusCode))
					{
						throw new AdminConsoleException(webResult.StatusCode);
					}

					string strKeyString = "var sPriority =";
					string strPriority = FindKeywordByHtmlText(webResult.ResponseString, strKeyString);
					if (true == string.IsNullOrEmpty(strPriority))
					{
						return 16;
					}
					strPriority = strPriority.Replace(";", string.Empty);
					strPriority = strPriority.Replace("\"", string.Empty);
					int iPriority = 0;
					int.TryParse(strPriority, out iPriority);

					// NoEntry Rate Priority

					// Needed Enabled Ftp
					if (1 == iPriority)
					{
						// Priority is JPEG...
						strKeyString = "var skind =";
						string strPriorityKind = FindKeywordByHtmlText(webResult.ResponseString, strKeyString);
						if (true == string.IsNullOrEmpty(strPriorityKind))
						{
							return 16;
						}
						 
						// The kind text is matched anywhere and ignores case.
						if (0 <= strPriorityKind.IndexOf("jpeg", System.StringComparison.CurrentCultureIgnoreCase))
						{
							return 17;
						}
					}
				}
			}

			{
				//-----------------------------------
				// JPEG解像度値
				//-----------------------------------
				strCGIData = string.Empty;	// 毎回初期化
				// The JPEG resolution parameter is built with the fixed value 1, whichever capture
				// mode was chosen. A later failure returns its code, but texts already added stay
				// in strCGITexts.
				iRetcode = CreateCGIParm(eCamParamKinds.CamParmJpegResolution, 1, ref strCGIData);
				if (0 != iRetcode)
				{
					return iRetcode;
				}
				// 初期化
				CGIText oCgiTxt = new CGIText();
				oCgiTxt.CGIName = GetCgiName((int)CamParamCmdTableIndex.iSET_KIROKU);
				oCgiTxt.CGIParm = strCGIData;

				strCGITexts.Add(oCgiTxt);
			}

			{
				//-----------------------------------
				// JPEG画像種類
				//-----------------------------------
				strCGIData = string.Empty;	// 毎回初期化
				// The capture mode from the device list is passed through unchanged.
				iRetcode = CreateCGIParm(eCamParamKinds.CamParmJpegImageCaptureMode, iJpegImageCaptureMode, ref strCGIData);
				if (0 != iRetcode)
				{
					return iRetcode;
				}
				// 初期化
				CGIText oCgiTxt = new CGIText();
				oCgiTxt.CGIName = GetCgiName((int)CamParamCmdTableIndex.iSET_IMAGECAPTURE);
				oCgiTxt.CGIParm = strCGIData;

				strCGITexts.Add(oCgiTxt);
			}

			return 0;
		}
		// (virtual) VMDエリア設定のための付加情報設定ー１のCGI置換テーブル作成
		protected override int CreateCgiTextVmdArea(AcDocument.SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			// 定義
			PropCamera oPropCam = (PropCamera)(deviceProperty);
			// VMD地域設定の有無はデバイス認識リストに依存
			if (false == oPropCam.UploadTargetFlag[(int)DeviceCtrl.eCamParameter.SetEnableVMDArea])
			{
				return 0;
			}

			// get from the pc device list
			if (false == (bool)oPropCam.GetValue((int)DeviceCtrl.eCamParameter.SetEnableVMDArea))
			{
				return 0;
			}

			//-----------------------------------
			// カメラ情報からCGIを生成して文字列に返す
			//-----------------------------------
			string strCGIData = null;
			// Collects all VMD parameters into one list and adds a single set_vmdarea CGI text
			// with them combined. Coordinates come first for every area, then each area's enabled
			// state, then the detection sensitivity. Areas are numbered from 1 in the parameter
			// names.
			int iRetcode = 0;

			List<string> aCGIarray = new List<string>();
			int i = 0;

			AlarmVmdArea oVmdArea = null;

			//-----------------------------------
			// カメラ情報取得
			//   エリア座標(左上[x,y]、右下[x,y]要素は４４４で一定)
			//   エリア枠の[有/無]
			//-----------------------------------

			int iVmdAreaNos = oPropCam.GetMaximumPropertyItemCount((int)DeviceCtrl.eCamParameter.VmdAreaSize);
			// Runs only when the model supports VmdAreaSize. Areas whose value is null are
			// skipped, but the numbering still advances: with three areas and the second one null,
			// parameters are produced for areas 1 and 3.
			if (true == oPropCam.IsSupportProperty( oPropCam.ModelNo, (int)DeviceCtrl.eCamParameter.VmdAreaSize))
			{
				strCGIData = null;
				if (0 < iVmdAreaNos)
				{
					i = 1;
					// i runs from 1 to iVmdAreaNos, so it serves as the 1-based area number while
					// i - 1 indexes the property.
					while(i - 1 < iVmdAreaNos)
					{
						oVmdArea = (AlarmVmdArea)(oPropCam.GetValue((int)DeviceCtrl.eCamParameter.VmdAreaSize, i - 1));
						if( null != oVmdArea)
						{
							// エリア枠座標のCGI文字列
							iRetcode = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric, i, oVmdArea.PosTopLeft.X, ref strCGIData);
							// The first non-zero code from CreateCGIParm is returned at once, and
							// no text is added to strCGITexts.
							if (0 != iRetcode){return iRetcode;}
							aCGIarray.Add(strCGIData);

							iRetcode = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric, i, oVmdArea.PosTopLeft.Y, ref strCGIData);
							if (0 != iRetcode){return iRetcode;}
							aCGIarray.Add(strCGIData);

							iRetcode = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric, i, oVmdArea.PosBottomRight.X, ref strCGIData);
							if (0 != iRetcode){return iRetcode;}
							aCGIarray.Add(strCGIData);

							iRetcode = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric, i, oVmdArea.PosBottomRight.Y, ref strCGIData);
							if (0 != iRetcode){return iRetcode;}
							aCGIarray.Add(strCGIData);
						}
						i = i + 1;
					}
				}
			}

			if (true == oPropCam.IsSupportProperty( oPropCam.ModelNo, (int)DeviceCtrl.eCamParameter.EnabledVmdAreaFrame))
			{
				strCGIData = null;
				i = 0;
				// 可視化(VMD地域有/無)
				if (0 < iVmdAreaNos)
				{
					while (i < iVmdAreaNos)
					{
						object oEnabled = oPropCam.GetValue((int)DeviceCtrl.eCamParameter.EnabledVmdAreaFrame, i);

						if(null != oEnabled)
						{
							// true maps to Enabled and false to Disabled. The area number passed
							// is i + 1 because i counts from 0 in this loop.
							iRetcode = CreateCGIParm(eCamParamKinds.CamParmVmdState, DeviceCtrl.eValueKinds.eValNumeric, i + 1, ((true == (bool)oEnabled) ? (int)DeviceCtrl.eEnumParamVmdAreaState.Enabled : (int)DeviceCtrl.eEnumParamVmdAreaState.Disabled), ref strCGIData);
							if (0 != iRetcode){return iRetcode;}
							aCGIarray.Add(strCGIData);
						}
						i = i + 1;
					}
				}

				// VMD検出感度
				if (true == oPropCam.IsSupportProperty(oPropCam.ModelNo, (int)DeviceCtrl.eCamParameter.VmdDetectSens) )
				{
					strCGIData = null;
					// The sensitivity is read only when the frame setting is supported, and only
					// its first entry is used.
					object oEnum = oPropCam.GetValue((int)DeviceCtrl.eCamParameter.VmdDetectSens, 0);
					if (null != oEnum)
					{
						iRetcode = CreateCGIParm(eCamParamKinds.CamParmVmdDetectSensitive, (int)oEnum, ref strCGIData);
						if (0 != iRetcode)
						{
							return iRetcode;
						}
						aCGIarray.Add(strCGIData);
					}
				}
			}
			// The text is added even when no parameter was collected.
			CGIText oCgiTxt = new CGIText();
			oCgiTxt.CGIName = GetCgiName((int)CamParamCmdTableIndex.iSET_VMDAREA);
			oCgiTxt.CGIParm = CombainCGIParms(aCGIarray);
			
			strCGITexts.Add(oCgiTxt);
			return 0;
		}

    #endregion

  }
}
