/*
 * Model-specific camera controller that moves settings between the admin console and one camera
 * family over HTTP CGIs and FTP. Settings text from a saved configuration file is turned into
 * parallel lists of CGI calls through index-aligned key/parameter tables. Camera register data is
 * read and written through the cam_evr CGI, the mask area is read through image_adjust, and a
 * configuration file is pushed over FTP, followed by a wait for the camera to reboot. Each method
 * builds its own ProtocolHttp from the inherited port and admin credentials. Each method maps
 * exceptions to a DLL return code and logs its elapsed time in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Diagnostics;
using System.Globalization;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// <summary>
	/// Extends CamCtrlNP502 by overriding the wait routines and the download, upload and
	/// parameter-building hooks; members it does not override come from the base classes.
	/// </summary>
	public class CameraControlBase : CamCtrlNP502
	{
		/// <summary>
		/// Paired with SET_BASIC_PARAM_396_TBL by index: a key found in the settings text is sent
		/// under the parameter name at the same position, so both arrays must keep the same length
		/// and order.
		/// </summary>
		private static string[] SET_BASIC_396_TBL = { "UPSIDEDOWN" };
		private static string[] SET_BASIC_PARAM_396_TBL = { "upsidedown" };

		/// <summary>
		/// The "BW," entry keeps its comma so that, with the start-of-line check in
		/// Setdata1ParamToUpload, it matches only a line whose key is exactly BW and not BWLEVEL or
		/// BWTIME.
		/// </summary>
		private static string[] IMAGE_ADJUST_355_TBL =
		{
			"WHITEBAL", "APERTURE", "SENSITIVITY", "BLC", "ALCELC", "MEGASD",
			"SHUTTER", "AGC", "DNR", "CHROMA", "PEDESTAL", "BW,",
			"BWLEVEL", "BWTIME", "DARKCOMP", "RVOL", "BVOL", "FACESD"
		};
		/// <summary>
		/// Index-aligned with IMAGE_ADJUST_355_TBL (18 entries each); reordering one table without
		/// the other sends values under the wrong CGI parameter.
		/// </summary>
		private static string[] IMAGE_ADJUST_PARAM_355_TBL =
		{
			"whitebalance", "sharpness", "slowshutter", "blc", "alc_elc", "sd",
			"shutter", "agc", "dnr", "chroma", "pedestal", "black_white",
			"black_white_level", "black_white_time", "dark_revise", "rvol", "bvol", "sd_face"
		};

		/// <summary>
		/// The matching parameter text already carries "mask=set&amp;", so the built query sets
		/// mask mode and the converted hex mask area in one parameter string.
		/// </summary>
		private static string[] IMAGE_ADJUST_355_TBL2 = { "CGI_IMAGE_ADJUST_MASKAREA" };
		private static string[] IMAGE_ADJUST_PARAM_355_TBL2 = { "mask=set&maskarea" };

		/// <summary>
		/// Ten keys, index-aligned with PRIVACYMODE_PARAM_355_TBL: two corner pairs per zone for
		/// two zones, then one display flag per zone.
		/// </summary>
		private static string[] PRIVACYMODE_355_TBL =
		{
			"PRVULX1", "PRVULY1", "PRVBRX1", "PRVBRY1",
			"PRVULX2", "PRVULY2", "PRVBRX2", "PRVBRY2",
			"PRVMODE1", "PRVMODE2"
		};
		private static string[] PRIVACYMODE_PARAM_355_TBL =
		{
			"area1_ulx", "area1_uly", "area1_brx", "area1_bry",
			"area2_ulx", "area2_uly", "area2_brx", "area2_bry",
			"zone1_display", "zone2_display"
		};

		/// <summary>
		/// 29 keys, index-aligned with VMDAREA_PARAM_355_TBL: four rectangles as corner
		/// coordinates, then per-area threshold, state and sensitivity, then one trailing flag.
		/// </summary>
		private static string[] VMDAREA_355_TBL =
		{
			"VMDULX1", "VMDULY1", "VMDBRX1", "VMDBRY1",
			"VMDULX2", "VMDULY2", "VMDBRX2", "VMDBRY2",
			"VMDULX3", "VMDULY3", "VMDBRX3", "VMDBRY3",
			"VMDULX4", "VMDULY4", "VMDBRX4", "VMDBRY4",
			"VMDAREA", "VMDAREA2", "VMDAREA3", "VMDAREA4",
			"VMDSTATUS1", "VMDSTATUS2", "VMDSTATUS3", "VMDSTATUS4",
			"VMDSENSE", "VMDSENSE2", "VMDSENSE3", "VMDSENSE4",
			"VMDLIGHTC"
		};
		private static string[] VMDAREA_PARAM_355_TBL =
		{
			"area1_ulx", "area1_uly", "area1_brx", "area1_bry",
			"area2_ulx", "area2_uly", "area2_brx", "area2_bry",
			"area3_ulx", "area3_uly", "area3_brx", "area3_bry",
			"area4_ulx", "area4_uly", "area4_brx", "area4_bry",
			"area1_th", "area2_th", "area3_th", "area4_th",
			"area1_state", "area2_state", "area3_state", "area4_state",
			"area_sens", "area_sens2", "area_sens3", "area_sens4",
			"suspend_ld"
		};

		/// <summary>
		/// 初期化ファイル。
		/// </summary>
		protected string defaultSetupFileName { get { return m_CurSetupFileName; } }

		public override int ModelNo
		{
			get { return 98; }
		}

		/// <summary>
		/// Get
		/// </summary>
		public string CurSetupFileName
		{
			// Returns the inherited m_CurSetupFileName, the same name the two-argument
			// DownloadSetupFile uses as the saved file name.
			get { return defaultSetupFileName; }
		}

		/// <summary>
		/// Set後のファイルパス。
		/// </summary>
		protected string setupFolderPath;

		/// <summary>
		/// Remote FTP directory that UploadFTPInfo changes into before uploading; the constructor
		/// sets it to C:\.
		/// </summary>
		public string SetupFolerName
		{
			get { return setupFolderPath; }
		}

		/// <summary>
		/// Set後のファイル名。
		/// </summary>
		protected string newSetupFileName;

		/// <summary>
		/// Used by UploadFTPInfo both as the local temporary file name under the per-camera folder
		/// and as the remote file name on the FTP server.
		/// </summary>
		public string NewSetupFileName
		{
			get { return newSetupFileName; }
		}

		/// <summary>
		/// Sets the default upload file name and FTP folder; if anything here throws, the object
		/// disposes itself before rethrowing so no partly built instance is left holding resources.
		/// </summary>
		public CameraControlBase()
		{
			try
			{
				newSetupFileName  = "iprosetup.dat";
				setupFolderPath = @"C:\";
			}
			catch(Exception)
			{
				Dispose(true);
				throw;
			}
		}

		#region ファイルのダウンロード、アップロード

		/// <summary>
		/// セットアップファイルをダウンロードして保存ディレクトリに保存する。
		/// </summary>
		/// <param name="ipAddr">IP アドレス</param>
		/// <param name="strWinSavePath">セットアップファイルの保存フォルダ</param>
		/// <returns>成功=0x5000/エラーコード</returns>
		public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
		{
			// Saves under the current setup file name, delegating to the five-argument overload
			// with the same fixed trailing arguments as the three-argument form.
			string fileName = defaultSetupFileName;

			return DownloadSetupFile(ipAddr, strWinSavePath, fileName, false, 2);
		}

		/// <summary>
		/// セットアップファイルをダウンロードしてファイル名付で保存ディレクトリに保存する。
		/// </summary>
		/// <param name="ipAddr">IP アドレス</param>
		/// <param name="strWinSavePath">セットアップファイルの保存フォルダ</param>
		/// <param name="strWinSaveFileName">セットアップファイル名</param>
		/// <returns>成功=0x5000/エラーコード</returns>
		public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath,string strWinSaveFileName)
		{	
			// Same as the two-argument form except that the caller chooses the saved file name.
			return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false, 2);
		}

        /// <summary>
        /// FTP情報のみをアップロード
        /// </summary>
        /// <remarks>
        /// SP509は他機種と違い、FTP情報のみをカメラに送る
        /// </remarks>
        /// <param name="ipAddr"></param>
        /// <param name="getsyscfgData"></param>
        /// <param name="strFileDataAll"></param>
        /// <param name="camNwInfo"></param>
        /// <returns></returns>
		public override int UploadFTPInfo(System.Net.IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
		{
			// Flow: write the config bytes to a temporary file, make sure FTP is reachable,
			// connect, change directory, upload, wait for reboot, then in finally close the port
			// if it was opened, delete the temporary file and log the elapsed time.
			int ret = DeviceCtrl.UNDECL;
			FileStream file = null;
			ProtocolFtpExt ftp = null;
			string lsFileName = string.Empty;
			string lsSaveFolderName = string.Empty;
			AdminConsoleException aceEx = null;
			Exception ex = null;
			int[] iCGIhttpMethod = null;
            bool openPort = false;

			//Adminパスワード
			int	 nPortNo	= HttpPortNo;
			string strUserId	= AdminUserName;
			string strPass		= AdminPassword;
			// This HTTP session is used only for the network-info download and for opening and
			// closing the FTP port; the file transfer itself goes over the FTP client below.
			ProtocolHttp pri	= new ProtocolHttp(ipAddr, nPortNo, strUserId, strPass);

            // 処理時間計測開始
			DateTime startTime = DateTime.Now;
            try
            {
				//BINファイル作成
				lsSaveFolderName = string.Format(@"{0}\{1}",SharedInstance.DataPath, ConvertIp.ToString(ipAddr.GetAddressBytes()));

				// Temporary files go into a per-camera folder under DataPath named after the
				// dotted IP address, so uploads to different cameras do not share a file.
				if(!Directory.Exists(lsSaveFolderName))
				{
					Directory.CreateDirectory(lsSaveFolderName);
				}

				lsFileName = lsSaveFolderName + string.Format("\\{0}",NewSetupFileName);
				// The file is written only when it does not already exist; an existing file with
				// the same name is uploaded as it is. A null getsyscfgData yields an empty file.
				if(!File.Exists(lsFileName))
				{
					file = new FileStream(lsFileName, FileMode.Create, FileAccess.ReadWrite);

					//syscfgDatファイル取得情報からbinファイルを作成
					if(null != getsyscfgData)
					{
						for(int i = 0; i < getsyscfgData.Length; i++)
						{
							file.WriteByte(getsyscfgData[i]);
						}
					}
					file.Close();
				}

				#region FTP無効中ならFTPを有効にする	

				//FTP無効中ならFTPを有効にする	
				ushort ftpPortNo = FtpPortNo;

                // When the caller supplies network info, no download happens and no port is
                // opened. openPort then stays false, so the finally block will not close the FTP
                // port either; a failed upload still closes it when FTP was originally off.
                if (null == camNwInfo)  // カメラにネットワーク情報のアップロードを指示されていない時のみ、ダウンロードする必要がある。
                {
                    // openPort marks that this call did the network-info download itself; the
                    // finally block needs it together with CanAccessFtp to decide whether to close
                    // the FTP port.
                    openPort = true;
                    camNwInfo = new CamNetworkInfo();
                    ret = camNwInfo.DownloadNetworkInfo(pri);
                    if (!DeviceCtrl.IsSuccess(ret))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.UPLOAD_GET_NETWORK, ret));
                    }
                    // The FTP port is opened only when the downloaded network info reports FTP as
                    // not reachable; otherwise it is left as the camera had it.
                    if (!camNwInfo.CanAccessFtp)
                    {
                        ret = OpenPort(DeviceCtrl.UriSchemes.Ftp, pri, string.Empty);
                        if (!DeviceCtrl.IsSuccess(ret))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.COMMON_OPEN_FTP, ret));
                        }
                    }
                }
				#endregion

				// FtpPortNo was read before the port-opening step, and the login uses the same
				// admin credentials as the HTTP session.
				ftp = new ProtocolFtpExt(ipAddr, ftpPortNo, AdminUserName, AdminPassword);

				//FTP接続
				ret = ftp.Connect();
				if(!ftp.IsSuccess(ret))
				{
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.COMMON_CONNECT_FTP, ret));
				}

				//550:ディレクトリが見つからない場合はあきらめる
				iCGIhttpMethod = new int[]{550};
//--通信開始--
				//ディレクトリ移動
				ret = ftp.ChangeDirectory(SetupFolerName);
				if(!ftp.IsSuccess(ret))
				{
					// A 550 reply from the directory change is tolerated; any other failure aborts
					// the upload with a CHECK_DIR_FTP error code.
					if( ret != 550 )
					{
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.CHECK_DIR_FTP, ret));
					}
					ftp.Disconnect();
				}

				//ファイルのアップロード
				ret = ftp.UploadFile(lsFileName, NewSetupFileName);
				// On upload failure the method returns early with UPLOAD_SEND_FTP; the finally
				// block still runs, so the temporary file is removed and the elapsed time is
				// logged.
				if(!ftp.IsSuccess(ret))
				{
					SharedInstance.AppLog.Write(string.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}",ConvertIp.ToString(ipAddr.GetAddressBytes()), ret));
					ftp.Disconnect();
					// The port is closed here only when FTP was reported as not reachable; with
					// caller-supplied network info this is the only place the port gets closed.
					if (!camNwInfo.CanAccessFtp)
					{
						ClosePort(DeviceCtrl.UriSchemes.Ftp, pri, string.Empty);
					}
					return DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.UPLOAD_SEND_FTP, ret);
				}
				ftp.Disconnect();

				//カメラが再起動する時間待機 60秒
				WaitForReboot();

				// Whatever WaitForReboot returns, the result is set to success at this point.
				ret = DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.COMMON, (int)ResultNumber.SUCCESS);
			}
                //FTP状態を戻すのでcatch
			catch(AdminConsoleException ae)
			{
				// An AdminConsoleException already carries a complete DLL return code, so it is
				// passed through unchanged.
				aceEx = ae;
                WriteAppLog(aceEx);
				ret = aceEx.ErrorCode;
			}
			catch(Exception exce)
			{
				ex = exce;
                WriteAppLog(ex);
				// Any other exception, for example from file creation or folder access, is
				// reported as a generic UPLOAD_SEND_CAM exception code.
				ret = DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.UPLOAD_SEND_CAM, (int)ResultNumber.COMMON_EXCEPTION);
			}
			finally
			{
				// FTP接続終了
				if (null != ftp)
				{
					// Disconnects a session left open by an exception thrown between Connect and
					// the normal Disconnect calls.
					if(ftp.IsConnected)
					{
						ftp.Disconnect();
					}
				}

                //FTPポートを開いていた場合には、閉じる必要がある。
                if( openPort && (null != camNwInfo) && !camNwInfo.CanAccessFtp )
                {
                    //FTPポートを開いていたら再度閉じる
                    bool blOpen = m_OpenedPortStateArry[(int)DeviceCtrl.UriSchemes.Ftp];
                    // Checks the inherited open-port flag for the FTP scheme before closing; a
                    // failed close replaces the result code with COMMON_CLOSE_FTP even when the
                    // upload itself succeeded.
                    if(blOpen)
                    {
                        int nResult = ClosePort(DeviceCtrl.UriSchemes.Ftp, pri, string.Empty);
                        if (!DeviceCtrl.IsSuccess(nResult))
                        {
                            ret = DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.COMMON_CLOSE_FTP, nResult);
                        }
                    }

                }

				// The temporary file is deleted even if it existed before this call, and the
				// per-camera folder is removed only when nothing else is left in it.
				if(!string.IsNullOrEmpty(lsFileName))
				{
					if(File.Exists(lsFileName))
					{
						File.Delete(lsFileName);
						if(Directory.Exists(lsSaveFolderName) && (Directory.GetFileSystemEntries(lsSaveFolderName).Length == 0))
						{
							Directory.Delete(lsSaveFolderName);
						}
					}
				}

				#region 処理時間とログ記述

				string retString;
				// OK/NG in the timing log follows the final ret, including a close-port failure
				// that overwrote it.
				if(DeviceCtrl.IsSuccess(ret))
				{
					retString = "OK";
				}
				else
				{
					retString = "NG";
				}

                //処理時間計測終了
				DateTime endTime = DateTime.Now;
				TimeSpan ts = endTime - startTime;
				System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), retString));
				#endregion
			}
			
			return ret;
		}

		#endregion

		#region プロトコル関連

		protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
		{
			// Sleeps a fixed 60 seconds with no abort check before the base class's own completion
			// wait runs.
			System.Threading.Thread.Sleep(60000);
			return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
		}

		protected override int WaitForReboot()
		{
			bool bl = true;

			// Polls the shared abort flag once per second for 60 iterations, about a minute,
			// before handing over to the base class's reboot wait.
			for (int i=0; i < 60; i++)	//60sec
			{
				if (CamCtrl.m_IsAbort == bl)
				{
					System.Diagnostics.Debug.WriteLine("再起動待ち中断(i-PROカメラ:SP509)");
					// An abort during the wait returns COMMON_ABORT at once and skips the base
					// wait.
					return DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.COMMON, (int)ResultNumber.COMMON_ABORT);
				}
				System.Threading.Thread.Sleep(1000);
			}
			// The base wait runs only after the full 60 seconds have passed without an abort.
			return base.WaitForReboot();
		}
		#endregion	//プロトコル関連

		#region プロトコル関連

		#region  画面設定データ取得関連

		/// <summary>
		/// 付属情報データ取得(マスク情報限定)
		/// </summary>
		/// <param name="ipAddr">対象カメラのIPアドレス</param>
		/// <param name="resData">取得データ格納バッファ</param>
		/// <returns>実行結果</returns>
		protected override int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData)
		{
			// Reads the mask area from the image_adjust page and appends it to resData as
			// "CGI_IMAGE_ADJUST_MASKAREA," plus the raw value; Setdata1ParamToUpload later
			// searches for that same key.
			int ret = DeviceCtrl.UNDECL;
			AdminConsoleException aceEx = null;
			Exception ex = null;
			Encoding ae;
			string strHtml;
			string strRes;
			byte[] baRes;
			int iIndex;
			int istSrc = 0;
			int icHtml;
			string strTmp = "";
			int i = 0;
			int j = 0;
            // 処理時間計測開始
			DateTime startTime = DateTime.Now;

			try
			{
				//Adminパスワード
				int httpPort	= HttpPortNo;
				string strUserId = AdminUserName;
				string strPass = AdminPassword;
				ProtocolHttp pri = new ProtocolHttp(ipAddr, httpPort, strUserId, strPass);

				WebResult wrRes = null;
//--通信開始--
				//syscfg.datの付属情報設定2取得
				wrRes = pri.HttpGet("/cgi-bin/image_adjust?mask=start", StdProtocolCommon.ResponseTypes.ALL);
				// Any non-success HTTP status becomes an UPLOAD_GET_CAM error carrying that status
				// code.
				if (!pri.IsSuccess(wrRes.StatusCode))
				{
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.UPLOAD_GET_CAM, wrRes.StatusCode));
				}

				strHtml = string.Copy(wrRes.ResponseString);
				iIndex = 0;
				ae = Encoding.UTF8;

				//--抽出対象は付属情報設定2のみ--
				iIndex = strHtml.IndexOf("var sMaskArea=", 0);
				// The value runs from just after "var sMaskArea=" (14 characters) to the next
				// semicolon: with the marker at index 100, the value starts at 114, and a
				// semicolon at 120 gives a 6-character value.
				istSrc = iIndex + "var sMaskArea=".Length;
				icHtml = strHtml.IndexOf(";", istSrc) - istSrc;
				strTmp = strHtml.Substring(istSrc,icHtml);

				//HTTP応答文字列の前に項目名を付ける。
				strRes = "CGI_IMAGE_ADJUST_MASKAREA," + strTmp;

				//バイト列に変換
				int iLeng = ae.GetByteCount(strRes);
				baRes = new byte[iLeng];
				// GetBytes returns a new array, so the buffer allocated just before is replaced
				// rather than filled.
				baRes = ae.GetBytes(strRes);

				// Builds a new buffer holding the old resData bytes followed by the new ones;
				// resData must be non-null, otherwise the exception is reported as UPLOAD_GET_CAM
				// COMMON_EXCEPTION.
				byte[] tmpData = new byte[resData.Length + baRes.Length];
				for (i=0; i < resData.Length; i++)
				{
					tmpData[i] = resData[i];
				}
				for (j=0; j < baRes.Length; j++)
				{
					tmpData[resData.Length + j] = baRes[j];
				}
				resData = tmpData;

				ret = DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.COMMON, (int)ResultNumber.SUCCESS);
			}
			catch(AdminConsoleException ae1)
			{
				aceEx = ae1;
                WriteAppLog(aceEx);
				ret = aceEx.ErrorCode;
			}
			catch(Exception exce)
			{
				ex = exce;
                WriteAppLog(ex);
				ret = DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.UPLOAD_GET_CAM, (int)ResultNumber.COMMON_EXCEPTION);
			}
			finally
			{
				#region 処理時間とログ記述

				string retString;
				if(DeviceCtrl.IsSuccess(ret))
				{
					retString = "OK";
				}
				else
				{
					retString = "NG";
				}
				DateTime endTime = DateTime.Now;
				TimeSpan ts = endTime - startTime;
				System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), retString));
				#endregion
			}

			return ret;
		}

		/// <summary>
		/// 下位(カメラ)スレッドが行うカメラ設定情報(ExposureAndColor)の取得をする。
		/// </summary>
		/// <param name="ipAddr">対象カメラのIPアドレス</param>
		/// <param name="numData">送信バイト数</param>
		/// <param name="addData">カメラ側アドレス</param>
		/// <param name="sizeData">取得バイト数</param>
		/// <param name="resData">戻り値</param>
		/// <returns>成功=0x5000/エラーコード</returns>
		protected override int GetCamEvr(IPAddress ipAddr, 
			ref byte[] numData, 
			ref byte[] addData, 
			ref byte[] sizeData, 
			ref byte[] resData)
		{
			int ret = DeviceCtrl.UNDECL;
			AdminConsoleException aceEx = null;
			Exception ex = null;
			string strHtml;
			string strRes;
			byte[] baRes;
			int iIndex;
			int istSrc = 0;
			int i = 0;
			int ieLength;
			Encoding egetData;
			string strInDataAdd = null;
			string strInDataSize = null;
            // 処理時間計測開始
			DateTime startTime = DateTime.Now;

			try
			{
				//Adminパス
				int httpPort	= HttpPortNo;
				string strUserId = AdminUserName;
				string strPass = AdminPassword;
				ProtocolHttp pri = new ProtocolHttp(ipAddr, httpPort, strUserId, strPass);

				WebResult wrRes = null;
//--通信開始--
				//cam.evrのread通信
				if(m_GetCamEvrProcCnt < 1)
				{
					// Only a call with m_GetCamEvrProcCnt of 0 fetches data and sets
					// m_GetCamEvrProcFlg; any later count takes the else branch, clears the flag
					// and returns success with the ref buffers untouched.
					m_GetCamEvrProcFlg = true;

					//ExposureAndColor, AdvancedAF取得用
					PropCameraSP509 ppC = new PropCameraSP509();
					// PropCameraSP509 supplies the address and size strings for the current count;
					// if it has none, the count itself is used as the error detail.
					if (!ppC.CamEvrAddrSizeGet(m_GetCamEvrProcCnt, ref strInDataAdd, ref strInDataSize))
					{
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.UPLOAD_GET_CAM, m_GetCamEvrProcCnt));
					}

					//cam.evrデータ取得
					//Web通信
					wrRes = pri.HttpGet(string.Format("/cgi-bin/cam_evr?mode=re&add={0}&size={1}", strInDataAdd, strInDataSize), StdProtocolCommon.ResponseTypes.ALL);
					if (!pri.IsSuccess(wrRes.StatusCode))
					{
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.UPLOAD_GET_CAM, wrRes.StatusCode));
					}

					strHtml = string.Copy(wrRes.ResponseString);

					//カメラから応答されたデータを取り出す
					//--すべてのデータが必要--
					iIndex = 0;
					egetData = Encoding.UTF8;
					//                                   var sAddress
					iIndex = strHtml.IndexOf("var sAddress", 0);
					// Skips the literal prefix var sAddress = " (16 characters), so the page must
					// use exactly that spacing; if the marker is missing, the substring call fails
					// and is caught as a generic exception.
					istSrc = iIndex + "var sAddress = \"".Length;
					ieLength = strHtml.IndexOf("\"", istSrc) - istSrc;
					// The text is read as hex into a 16-bit value: "1A2B" becomes 0x1A2B, which
					// BitConverter gives as {2B,1A} on a little-endian machine and the loop below
					// reverses to {1A,2B}.
					ushort AddData = (ushort)short.Parse(strHtml.Substring(istSrc,ieLength), NumberStyles.AllowHexSpecifier);
					byte[] baAdd = System.BitConverter.GetBytes(AddData);
					byte[] baBigEndianAdd = new byte[baAdd.Length];
					for (i = 0; i < baBigEndianAdd.Length; i++)
					{
						baBigEndianAdd[i] = baAdd[baAdd.Length - i - 1];
					}

					//2バイトデータにして返す。
					addData = baBigEndianAdd;

					//                                   var sSize
					iIndex = strHtml.IndexOf("var sSize", iIndex + 1);
					// The search starts one past the previous marker, so sSize is expected to
					// follow sAddress in the page.
					istSrc = iIndex + "var sSize = \"".Length;
					ieLength = strHtml.IndexOf("\"", istSrc) - istSrc;
					ushort SizeData = (ushort)short.Parse(strHtml.Substring(istSrc,ieLength), NumberStyles.AllowHexSpecifier);
					byte[] baSize = System.BitConverter.GetBytes(SizeData);
					byte[] baBigEndianSize = new byte[baSize.Length];

					// The size bytes are taken in BitConverter order without the reversal applied
					// to the address.
					baBigEndianSize = baSize;

					//2バイトデータにして返す。
					sizeData = baBigEndianSize;

					//                                   var sData
					iIndex = strHtml.IndexOf("var sData", iIndex + 1);
					istSrc = iIndex + "var sData = \"".Length;

					ieLength = strHtml.IndexOf("\"", istSrc) - istSrc;
					// The sData string is returned as its UTF-8 bytes, not decoded from hex.
					strRes = strHtml.Substring(istSrc,ieLength);


					//バイト列に変換
					int iLeng = egetData.GetByteCount(strRes);
					baRes = new byte[iLeng];
					baRes = egetData.GetBytes(strRes);

					//応答データを返す
					resData = baRes;

					//応答種別を返す。
					ushort retVal;
					// Reports a response type of 1 as a two-byte value in BitConverter order.
					retVal = (ushort)short.Parse("1", NumberStyles.AllowHexSpecifier);
							
					//2バイトデータにして返す。
					byte[] baRetVal = System.BitConverter.GetBytes(retVal);
					numData = baRetVal;
					ret = DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.COMMON, (int)ResultNumber.SUCCESS);
				} 
				else
				{
					m_GetCamEvrProcFlg = false;

					//最後はNormalを返す
					ret = DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.COMMON, (int)ResultNumber.SUCCESS);
					// The finally block still logs the elapsed time before this return completes.
					return ret;
				}
			}
			catch(AdminConsoleException ae)
			{
				aceEx = ae;
                WriteAppLog(aceEx);
				ret = aceEx.ErrorCode;
			}
			catch(Exception exce)
			{
				ex = exce;
                WriteAppLog(ex);
				ret = DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.UPLOAD_GET_CAM, (int)ResultNumber.COMMON_EXCEPTION);
			}
			finally
			{
				#region 処理時間とログ記述

				string retString;
				if(DeviceCtrl.IsSuccess(ret))
				{
					retString = "OK";
				}
				else
				{
					retString = "NG";
				}
				DateTime endTime = DateTime.Now;
				TimeSpan ts = endTime - startTime;
				System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), retString));
				#endregion
			}

			return ret;
		}

		#endregion	//画面設定データ取得関連

		#region 画面情報設定ファイルの送信関連

		/// <summary>
		/// syscfg.datから送信データ作成
		/// </summary>
		/// <param name="strSetData">syscfg.datのバイナリ</param>
		/// <param name="iCGIhttpMethod">HTTPメソッドの種類 Get/Post配列</param>
		/// <param name="strCGIName">CGI名配列</param>
		/// <param name="strCGIParm">CGIパラメタ配列</param>
		/// <returns>成功=0x5000/エラーコード</returns>
		protected override int Setdata1ParamToUpload(string strSetData, 
			ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
		{
			// Builds parallel method/name/parameter arrays in a fixed order: set_basic, the
			// image_adjust group, the mask group, privacymode, back_focus, dist_comp and
			// set_vmdarea; a group is added only when at least one of its keys is found.
			int ret = DeviceCtrl.UNDECL;
			AdminConsoleException aceEx = null;
			Exception ex = null;
			int iIndex;
			List<string> lSetCgiParm = new List<string>();
			int nCGICnt = 0;
			List<int> liCGIhttpMethod = new List<int>();
			List<string> lstrCGIName = new List<string>();
			List<string> lstrCGIParm = new List<string>();
			string strMask;
			string strBit;
			StringBuilder sbMask;
			string strParam;
			string strBW;
			string strDISTCOMP;

			// 処理時間計測開始
			DateTime startTime = DateTime.Now;

			try
			{
				int i;
				for (i=0; i < SET_BASIC_396_TBL.Length; i++)
				{
					strParam = "";
					int istNum = 0;
					int ieNum = 0;
					iIndex = 0;

					iIndex = strSetData.IndexOf(SET_BASIC_396_TBL[i], istNum);
					if (iIndex >= 0)
					{
						istNum = iIndex + SET_BASIC_396_TBL[i].Length + 2;
						// A value starts two characters after its key and ends two characters
						// before the next newline: key at 10 with length 7 gives start 19, a
						// newline at 23 gives length 2. With no newline, or one too close, the
						// length becomes negative and the next quote ends the value instead.
						ieNum = strSetData.IndexOf("\n", istNum) - 2 - istNum;
						if(ieNum < 0)
						{
							ieNum = strSetData.IndexOf("\"", istNum) - istNum;
						}
						strParam = strSetData.Substring(istNum, ieNum);

						#region 16文字制限
						if(SET_BASIC_396_TBL[i] == "OSDNAME")
						{
							if(string.IsNullOrEmpty(strParam.Trim()))
							{
								strParam = "++++++++++++++++";
							}
						}
						#endregion	//16文字制限

						lSetCgiParm.Add( string.Format("{0}={1}", SET_BASIC_PARAM_396_TBL[i], strParam) );
					}
				}

				// All found set_basic values are combined into a single set_basic request.
				if (lSetCgiParm.Count > 0)
				{
					nCGICnt++;
					liCGIhttpMethod.Add((int)HttpMethodType.GET_METHOD);
					lstrCGIName.Add(	string.Format("/cgi-bin/set_basic"));
					lstrCGIParm.Add(	CombainCGIParms(lSetCgiParm));

					lSetCgiParm.Clear();
				}

				//"/cgi-bin/get_camdetail") & ("?picture=detail")//MODELの画面情報の箇所データ取得
				//"/cgi-bin/image_adjust"スタート
				//"/cgi-bin/image_adjust"エンドまで
				
				for (i=0; i < IMAGE_ADJUST_355_TBL.Length; i++)
				{
					int istNum = 0;
					int ieNum = 0;
					strParam = "";
					iIndex = 0;
					// BW needs a loop because its first occurrence can sit inside another line;
					// other keys use their first occurrence only.
					if (IMAGE_ADJUST_355_TBL[i] == "BW,")
					{
						while (istNum <= strSetData.Length)
						{
							iIndex = strSetData.IndexOf(IMAGE_ADJUST_355_TBL[i], istNum);
							if (iIndex >= 0)
							{
								// A match counts only at the start of the text or right after a
								// newline; otherwise the search resumes one character later.
								string strBwLvl = (iIndex == 0) ? "\n" : strSetData.Substring(iIndex - 1, 1);
								if (strBwLvl == "\n")
								{
									// Only +1 here because the comma is already part of the key.
									istNum = iIndex + IMAGE_ADJUST_355_TBL[i].Length + 1;
									ieNum = strSetData.IndexOf("\n", istNum) - 2 - istNum;
									if(ieNum < 0)
									{
										ieNum = strSetData.IndexOf("\"", istNum) - istNum;
									}
									strParam = strSetData.Substring(istNum, ieNum);

									lSetCgiParm.Add( string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL[i], strParam) );
									break;
								}
								else
								{
									istNum = iIndex + 1;
								}
							}
							else
							{
								break;
							}
						}
						continue;
					}

					//--それ以外の処理--
					iIndex = strSetData.IndexOf(IMAGE_ADJUST_355_TBL[i], 0);
						
					if (iIndex >= 0)
					{
						istNum = iIndex + IMAGE_ADJUST_355_TBL[i].Length + 2;
						//テキスト型の項目は、\nではなく\"までで区切ることにする。
						ieNum = strSetData.IndexOf("\n", istNum) - 2 - istNum;
						if(ieNum < 0)
						{
							ieNum = strSetData.IndexOf("\"", istNum) - istNum;
						}
						strParam = strSetData.Substring(istNum, ieNum);

						lSetCgiParm.Add( string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL[i], strParam) );
					}
				}

				// Each found group becomes three calls: a get_camdetail request, then the same
				// image_adjust parameter string twice.
				if (lSetCgiParm.Count > 0)
				{
					nCGICnt++;
					liCGIhttpMethod.Add((int)HttpMethodType.GET_METHOD);
					lstrCGIName.Add(	string.Format("/cgi-bin/get_camdetail"));
					lstrCGIParm.Add(	string.Format("picture=detail"));

					nCGICnt++;
					liCGIhttpMethod.Add((int)HttpMethodType.GET_METHOD);
					lstrCGIName.Add(	string.Format("/cgi-bin/image_adjust"));
					lstrCGIParm.Add(	CombainCGIParms(lSetCgiParm));
					
					nCGICnt++;
					liCGIhttpMethod.Add((int)HttpMethodType.GET_METHOD);
					lstrCGIName.Add(	string.Format("/cgi-bin/image_adjust"));
					lstrCGIParm.Add(	CombainCGIParms(lSetCgiParm));
				
					lSetCgiParm.Clear();
				}

				for (i=0; i < IMAGE_ADJUST_355_TBL2.Length; i++)
				{
					int istNum = 0;
					int ieNum = 0;
					strParam = "";
					iIndex = 0;
					if (IMAGE_ADJUST_355_TBL2[i] == "CGI_IMAGE_ADJUST_MASKAREA")
					{
						iIndex = strSetData.IndexOf(IMAGE_ADJUST_355_TBL2[i], 0);

						if (iIndex >= 0)
						{
							istNum = iIndex + IMAGE_ADJUST_355_TBL2[i].Length + 2;
							//テキスト型の項目は、\nではなく\"までで区切ることにする。
							ieNum = strSetData.IndexOf("\n", istNum) - 2 - istNum;
							if(ieNum < 0)
							{
								ieNum = strSetData.IndexOf("\"", istNum) - istNum;
							}
							strMask = strSetData.Substring(istNum, ieNum);
						
							sbMask = new StringBuilder();
							// A 48-character mask is read as six groups of eight digit characters;
							// k advances by 7 in the loop header plus 1 in the body, so each group
							// starts 8 characters after the previous one.
							if (strMask.Length == 48) 
							{
								int k;
								for(k=0; k < strMask.Length; k+=7)
								{
									int nData = 0;
									int nCnt = 7;
									for (int j=0; j<8; j++)
									{
										int nBit;
										strBit = strMask.Substring(int.Parse(string.Format("{0}",j + k)),1);
										if(int.TryParse(strBit, out nBit))
										{
											// Digits are packed most significant first: "10000001"
											// gives 128 + 1 = 129, which becomes "81". A non-digit
											// character adds nothing but still uses up a bit
											// position.
											nData = (nBit << nCnt) + nData;
										}
										nCnt--;
									}
				
									sbMask.Append(string.Format("{0:x2}",nData));
									k++;
								}
							}
							else
							{	//プロトコルSPECのデフォルト値に合わせる
								// Any other length sends twelve zero hex digits, the same length
								// that six converted bytes produce.
								sbMask.Append("000000000000");
							}

                            // The hex text is upper-cased before being sent.
                            lSetCgiParm.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL2[i], sbMask.ToString().ToUpper()));
						}
					}
					else
					{
						iIndex = strSetData.IndexOf(IMAGE_ADJUST_355_TBL2[i], 0);

						if (iIndex >= 0)
						{
							istNum = iIndex + IMAGE_ADJUST_355_TBL2[i].Length + 2;
							//テキスト型の項目は、\nではなく\"までで区切ることにする。
							ieNum = strSetData.IndexOf("\n", istNum) - 2 - istNum;
							if(ieNum < 0)
							{
								ieNum = strSetData.IndexOf("\"", istNum) - istNum;
							}
							strParam = strSetData.Substring(istNum, ieNum);
							strParam = strParam.ToUpper();
						
                            lSetCgiParm.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL2[i], strParam));
						}
					}
				}

				// The mask group is sent as its own three-call sequence, separate from the other
				// image_adjust values.
				if (lSetCgiParm.Count > 0)
				{
					nCGICnt++;
					liCGIhttpMethod.Add((int)HttpMethodType.GET_METHOD);
					lstrCGIName.Add(	string.Format("/cgi-bin/get_camdetail"));
					lstrCGIParm.Add(	string.Format("picture=detail"));

					nCGICnt++;
					liCGIhttpMethod.Add((int)HttpMethodType.GET_METHOD);
					lstrCGIName.Add(	string.Format("/cgi-bin/image_adjust"));
					lstrCGIParm.Add(	CombainCGIParms(lSetCgiParm));

					nCGICnt++;
					liCGIhttpMethod.Add((int)HttpMethodType.GET_METHOD);
					lstrCGIName.Add(	string.Format("/cgi-bin/image_adjust"));
					lstrCGIParm.Add(	CombainCGIParms(lSetCgiParm));

					lSetCgiParm.Clear();
				}

				// Privacy values use the plain first-occurrence lookup and are combined into one
				// privacymode request.
				for (i=0; i < PRIVACYMODE_355_TBL.Length; i++)
				{//送信データ作成
					int istNum = 0;
					int ieNum = 0;
					strParam = "";
					iIndex = 0;

					iIndex = strSetData.IndexOf(PRIVACYMODE_355_TBL[i], 0);
						
					if (iIndex >= 0)
					{
						istNum = iIndex + PRIVACYMODE_355_TBL[i].Length + 2;
						ieNum = strSetData.IndexOf("\n", istNum) - 2 - istNum;
						if(ieNum < 0)
						{
							ieNum = strSetData.IndexOf("\"", istNum) - istNum;
						}

						strParam = strSetData.Substring(istNum, ieNum);

						lSetCgiParm.Add( string.Format("{0}={1}", PRIVACYMODE_PARAM_355_TBL[i], strParam) );
					}
				}
				if (lSetCgiParm.Count > 0)
				{
					nCGICnt++;
					liCGIhttpMethod.Add((int)HttpMethodType.GET_METHOD);
					lstrCGIName.Add(	string.Format("/cgi-bin/privacymode"));
					lstrCGIParm.Add(	CombainCGIParms(lSetCgiParm));

					lSetCgiParm.Clear();
				}

				iIndex = 0;
				// CLBW is sent alone as the cl_bw parameter of back_focus, with no table.
				iIndex = strSetData.IndexOf("CLBW", 0);
						
				if (iIndex >= 0)
				{
					int istNum = iIndex + "CLBW".Length + 2;
					int ieNum = strSetData.IndexOf("\n", istNum) - 2 - istNum;
					if(ieNum < 0)
					{
						ieNum = strSetData.IndexOf("\"", istNum) - istNum;
					}

					strBW = strSetData.Substring(istNum, ieNum);

					nCGICnt++;
					liCGIhttpMethod.Add((int)HttpMethodType.GET_METHOD);
					lstrCGIName.Add(	string.Format("/cgi-bin/back_focus"));
					lstrCGIParm.Add(	string.Format("cl_bw={0}", strBW));
				}
					
				iIndex = 0;
				// DISTCOMP is sent alone as the comp parameter of dist_comp.
				iIndex = strSetData.IndexOf("DISTCOMP", 0);
						
				if (iIndex >= 0)
				{
					int istNum = iIndex + "DISTCOMP".Length + 2;
					int ieNum = strSetData.IndexOf("\n", istNum) - 2 - istNum;
					if(ieNum < 0)
					{
						ieNum = strSetData.IndexOf("\"", istNum) - istNum;
					}

					strDISTCOMP = strSetData.Substring(istNum, ieNum);
					nCGICnt++;
					liCGIhttpMethod.Add((int)HttpMethodType.GET_METHOD);
					lstrCGIName.Add(	string.Format("/cgi-bin/dist_comp"));
					lstrCGIParm.Add(	string.Format("comp={0}", strDISTCOMP));
				}

				for (i=0; i < VMDAREA_355_TBL.Length; i++)
				{
					int istNum = 0;
					int ieNum = 0;
					strParam = "";
					iIndex = 0;

					iIndex = strSetData.IndexOf(VMDAREA_355_TBL[i], 0);
						
					if (iIndex >= 0)
					{
						istNum = iIndex + VMDAREA_355_TBL[i].Length + 2;
						ieNum = strSetData.IndexOf("\n", istNum) - 2 - istNum;
						if(ieNum < 0)
						{
							ieNum = strSetData.IndexOf("\"", istNum) - istNum;
						}
						// A value that comes out empty is widened to two characters so that its
						// line's trailing characters are sent instead of nothing.
						if(ieNum == 0)
						{
							ieNum = 2;		// vmdarea2 の場合＝データ無し "\n\n" がある。
						}

						strParam = strSetData.Substring(istNum, ieNum);

						lSetCgiParm.Add( string.Format("{0}={1}", VMDAREA_PARAM_355_TBL[i], strParam) );
					}
				}
				// All found VMD values go out in one set_vmdarea request.
				if (lSetCgiParm.Count > 0)
				{
					nCGICnt++;
					liCGIhttpMethod.Add((int)HttpMethodType.GET_METHOD);
					lstrCGIName.Add(	string.Format("/cgi-bin/set_vmdarea"));
					lstrCGIParm.Add(	CombainCGIParms(lSetCgiParm));

					lSetCgiParm.Clear();
				}

				// The ref arrays are filled when at least one CGI was built. Otherwise empty
				// arrays are handed back.
				if(0 < nCGICnt)
				{
					iCGIhttpMethod = liCGIhttpMethod.ToArray();
					strCGIName = lstrCGIName.ToArray();
					strCGIParm = lstrCGIParm.ToArray();
				}
				else
				{
					iCGIhttpMethod = new int[0];
					strCGIName = new string[0];
					strCGIParm = new string[0];
				}

				ret = DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.COMMON, (int)ResultNumber.SUCCESS);
			}
			catch(AdminConsoleException ae)
			{
				aceEx = ae;
                WriteAppLog(aceEx);
				ret = aceEx.ErrorCode;
			}
			catch(Exception exce)
			{
				ex = exce;
                WriteAppLog(ex);
				// A parsing failure such as a Substring range error is reported as UPLOAD_SEND_CAM
				// COMMON_EXCEPTION, and the ref arrays keep their incoming values.
				ret = DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.UPLOAD_SEND_CAM, (int)ResultNumber.COMMON_EXCEPTION);
			}
			finally
			{
				#region 処理時間とログ記述

				string retString;
				if(DeviceCtrl.IsSuccess(ret))
				{
					retString = "OK";
				}
				else
				{
					retString = "NG";
				}
				DateTime endTime = DateTime.Now;
				TimeSpan ts = endTime - startTime;
				System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", ts.TotalSeconds, retString));
				#endregion
			}

			return ret;
		}

		/// <summary>
		/// 下位(カメラ)スレッドが行うsyscfg.datのファイルの送信をする（付属情報総当たり）
		/// </summary>
		/// <param name="strSetData">syscfg.datのバイナリ</param>
		/// <param name="iCGIhttpMethodList">HTTPメソッドの種類 Get/Post配列</param>
		/// <param name="strCGINameList">CGI名配列</param>
		/// <param name="strCGIParmList">CGIパラメタ配列</param>
		/// <param name="brebootList">CGI応答後にリセットが必要かの情報リスト</param> 
		/// <param name="mergeFlg"></param> 
		/// <returns>成功=0x5000/エラーコード</returns>
		protected override int Setdata3ParamMergeFlgToUpload(string strSetData, 
			List<int> iCGIhttpMethodList, List<string> strCGINameList, List<string> strCGIParmList,
			List<bool> brebootList,
			long mergeFlg)
		{
			// Appends to the caller's lists and returns how many CGI calls it appended; the four
			// lists grow together, one entry per call, and each call is marked as needing no
			// reboot.
			int retCGICnt = 0;
			int iIndex;
			// Only bit 0 of mergeFlg enables the H264 handling; with it clear, nothing is appended
			// and 0 is returned.
			if( (mergeFlg & 1L) != 0 )
			{
				#region H264 (合併設定合理化)対応によるCGI設定処理分離

				int ieLength;
			   	//改定済みの「基本設定1~3」(base param)
				int iH264ParamCnt = 0;
			    // For each first-stage key, successive matches are tried until one is directly
			    // followed by a comma; this skips occurrences where the key is only the start of a
			    // longer key.
			    for (iH264ParamCnt=0; iH264ParamCnt < CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL.Length; iH264ParamCnt++)
			    {
					if(0 > strSetData.Length)
					{
						break;
					}
					int istNum = 0;
					for (istNum=0; istNum<=strSetData.Length; istNum++)
					{
					    iIndex = strSetData.IndexOf(CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL[iH264ParamCnt], istNum);
						if(0 > iIndex)
						{
							break;
						}
						//", " そのあと続くので合致する．
						if(strSetData.Substring(CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL[iH264ParamCnt].Length + iIndex,1) == ",")
						{
							// The value is cut with the same two-after-key, two-before-newline
							// rule as the other parsers. This method has no try/catch, so a range
							// error reaches the caller.
							int istIndex = iIndex + CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL[iH264ParamCnt].Length + 2;
							ieLength = strSetData.IndexOf("\n", istIndex) - 2 - istIndex;
							if(ieLength < 0)
							{
								ieLength = strSetData.IndexOf("\"", istIndex) - istIndex;
							}
							string strH264Param = strSetData.Substring(istIndex, ieLength);	//取出し
							retCGICnt++;
							iCGIhttpMethodList.Add((int)HttpMethodType.GET_METHOD);
							strCGINameList.Add(	string.Format("/cgi-bin/set_h264"));		//名称は取得時と同じ
							// The parameter name comes from CGI_MULTI_ADDR_TBL at the same index,
							// so that table must line up with SET_H264_MULTI_ADDR_ST1_TBL.
							strCGIParmList.Add(	string.Format(CamCtrl.CGI_MULTI_ADDR_TBL[iH264ParamCnt] +"={0}",strH264Param));
							brebootList.Add(	false);
							break;
						}
					}
			    }
				// Second-stage keys use only their first occurrence and go to set_h264_2, again
				// named from CGI_MULTI_ADDR_TBL at the same index.
				for(iH264ParamCnt=0; iH264ParamCnt < CamCtrl.SET_H264_MULTI_ADDR_ST2_TBL.Length; iH264ParamCnt++)
				{
					int istIndex = 0;
					int ieIndex = 0;
						
				    iIndex = strSetData.IndexOf(CamCtrl.SET_H264_MULTI_ADDR_ST2_TBL[iH264ParamCnt], 0);
					if (iIndex >= 0)
					{
					    istIndex = iIndex + CamCtrl.SET_H264_MULTI_ADDR_ST2_TBL[iH264ParamCnt].Length + 2;
					    ieIndex = strSetData.IndexOf("\n", istIndex) - 2 - istIndex;
						if(ieIndex < 0)
						{
							ieIndex = strSetData.IndexOf("\"", istIndex) - istIndex;
						}
						string strH264Param = strSetData.Substring(istIndex, ieIndex);	//取出し
						retCGICnt++;
						iCGIhttpMethodList.Add((int)HttpMethodType.GET_METHOD);
						strCGINameList.Add(	string.Format("/cgi-bin/set_h264_2"));		//名称は取得時と同じ
						strCGIParmList.Add(	string.Format(CamCtrl.CGI_MULTI_ADDR_TBL[iH264ParamCnt] +"={0}",strH264Param));
						brebootList.Add(	false);
					}
				}
				#endregion //H264 (合併設定合理化)対応によるCGI設定処理分離
			}
			// The count covers both stages together.
			return retCGICnt;
		}

		/// <summary>
		/// 下位(カメラ)スレッドが行うカメラ部データ(ExposureAndColor)の送信をする。
		/// </summary>
		/// <param name="ipAddr">対象カメラのIPアドレス</param>
		/// <param name="idataNum">データ個数</param>
		/// <param name="strEEPROM">書込み先アドレス</param>
		/// <param name="strByte">送信バイト数</param>
		/// <param name="strCamEvr">送信バイト列</param>
		/// <returns>成功=0x5000/エラーコード</returns>
		protected override int UploadCamEvr2(IPAddress ipAddr, 
			ref int idataNum, 
			ref string[] strEEPROM, 
			ref string[] strByte, 
			ref string[] strCamEvr)
		{
			// Writes register data one block per POST to cam_evr in write mode, using the address,
			// size and data strings at the same index.
			int ret = DeviceCtrl.UNDECL;
			AdminConsoleException aceEx = null;
			Exception ex = null;

			// 処理時間計測開始
			DateTime startTime = DateTime.Now;

			try
			{
				//Adminパス
				int httpPort	= HttpPortNo;
				string strUserId = AdminUserName;
				string strPass = AdminPassword;

				ProtocolHttp pri = new ProtocolHttp(ipAddr, httpPort, strUserId, strPass);

				// Each array must hold at least idataNum entries; with idataNum of 0 no request is
				// sent and success is returned.
				for (int i = 0; i < idataNum; i++)
				{
					//HTTPステータス
					int opcode = -1;
					string resHtml = String.Empty;

					//カメラ部データを書き込む
					//Web通信				
					string cgiString = string.Format("mode=we&add={0}&size={1}&data={2}", strEEPROM[i], strByte[i], strCamEvr[i]);
//--通信開始--
					ret = pri.HttpPost(@"/cgi-bin/cam_evr", string.Empty, cgiString, ref opcode, ref resHtml);
					// The first failed POST ends the loop, so earlier blocks stay written and
					// later ones are not sent.
					if (!pri.IsSuccess(ret))
					{
						SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
							pri.UriText,
							@"/cgi-bin/set_server",
							@"ftpserver=1",
							opcode,
							resHtml,
							pri.LastOsError
							));
						// The HttpPost result becomes the detail of an UPLOAD_SEND_CAM code; the
						// finally block still logs the timing.
						return DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.UPLOAD_SEND_CAM, ret);
					}
				}

//--終了処理--
				//最後はNormalを返す
				ret = DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.COMMON, (int)ResultNumber.SUCCESS);
			}
			catch(AdminConsoleException ae)
			{
				aceEx = ae;
                WriteAppLog(aceEx);
				// Here an AdminConsoleException does not pass its own code through; both catch
				// branches report UPLOAD_SEND_CAM COMMON_EXCEPTION.
				ret = DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.UPLOAD_SEND_CAM, (int)ResultNumber.COMMON_EXCEPTION);
			}
			catch(Exception exce)
			{
				ex = exce;
                WriteAppLog(ex);
				ret = DeviceCtrl.MakeDllRetCode((int)ProcAreaNumber.UPLOAD_SEND_CAM, (int)ResultNumber.COMMON_EXCEPTION);
			}
			finally
			{
				#region 処理時間とログ記述

				string retString;
				if(DeviceCtrl.IsSuccess(ret))
				{
					retString = "OK";
				}
				else
				{
					retString = "NG";
				}
				DateTime endTime = DateTime.Now;
				TimeSpan ts = endTime - startTime;
				System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】カメラ部設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), retString));
				#endregion
			}

			// Returns success only when every block was posted without error.
			return ret;
		}

		#endregion 画面情報設定ファイルの送信関連

		#endregion //プロトコル関連

	}
}
