/*
 * Adapts the inherited camera-controller behaviour to one camera model. It reports its own model
 * number and uploads a setup file that holds FTP connection data over FTP. It adds fixed waits
 * after a reboot and after a firmware update, reads the mask setting from a camera web page, and
 * turns a saved settings text into parallel lists of CGI calls. Each pair of static tables is
 * matched by index: a key that appears in the saved text maps to the CGI parameter that sets it,
 * so both arrays of a pair must keep the same length and order. GetSetdata_Mask appends a record
 * under the key "CGI_IMAGE_ADJUST_MASKAREA," to the settings bytes, and that is the same key the
 * second image-adjust table makes Setdata1ParamToUpload look for. UploadFTPInfo writes a temporary
 * file, opens the FTP port through HTTP when needed, uploads the file, waits through
 * WaitForReboot, and then releases the port and deletes the file in its finally block.
 */
using System;
using System.Web;
using System.Net;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// カメラコントローラ i-PRO VP101 Class
    /// </summary>
    public class CamCtrlVP101 : CamCtrlNP502
    {
        //=============================================================================
        //画像調整
        //現在値データ
        private static string[] IMAGE_ADJUST_355_TBL =
							{ //description
							"WHITEBAL",			 //ポジション値
							"APERTURE",			 //ポジション値
							"SENSITIVITY",			 //ポジション値
							"BLC",				 //ポジション値
							"ALCELC",			 //ポジション値
							"SHUTTER",			 //ポジション値
							"AGC",				 //ポジション値
							"DNR",				 //ポジション値
							"CHROMA",			 //ポジション値
							"PEDESTAL",			 //ポジション値
							"BW,",				 //色深さ
							"DARKCOMP",			//XWコンペ動作制御
							"RVOL",				//赤カットオフレベル	
							"BVOL"				//青カットオフレベル	
							};
        //設定値データ
        private static string[] IMAGE_ADJUST_PARAM_355_TBL =
							{ //description
							"whitebalance",			 //ポジション値
							"sharpness",			 //ポジション値
							"slowshutter",			 //ポジション値
							"blc",				 //ポジション値
							"alc_elc",			 //ポジション値
							"shutter",			 //ポジション値
							"agc",				 //ポジション値
							"dnr",				 //ポジション値
							"chroma",			 //ポジション値
							"pedestal",			 //ポジション値
							"black_white",			 //色深さ
							"dark_revise",			 //XWコンペ動作制御
							"rvol",				//赤カットオフレベル	
							"bvol"				//青カットオフレベル	
							};

        //=============================================================================
        //画像調整2
        //現在値データ
        private static string[] IMAGE_ADJUST_355_TBL2 =
							{ //description
							"CGI_IMAGE_ADJUST_MASKAREA"	 //マスク調整

							};
        //設定値データ
        private static string[] IMAGE_ADJUST_PARAM_355_TBL2 =
							{ //description
							"mask=set&maskarea"			 //マスク調整

							};
        //=============================================================================
        //プライバシーゾーン設定
        //現在値データ
        private static string[] PRIVACYMODE_355_TBL =
							{ //description
							"PRVULX1"			 //領域１水平開始
							,"PRVULY1"			 //領域１垂直開始
							,"PRVBRX1"			 //領域１水平終了
							,"PRVBRY1"			 //領域１垂直終了
							,"PRVULX2"			 //領域２水平開始
							,"PRVULY2"			 //領域２垂直開始
							,"PRVBRX2"			 //領域２水平終了
							,"PRVBRY2"			 //領域２垂直終了
							,"PRVMODE1"			 //領域１設定
							,"PRVMODE2"			 //領域２設定

							};
        //設定値データ
        private static string[] PRIVACYMODE_PARAM_355_TBL =
							{ //description
							"area1_ulx"			 //領域１水平開始
							,"area1_uly"			 //領域１垂直開始
							,"area1_brx"			 //領域１水平終了
							,"area1_bry"			 //領域１垂直終了
							,"area2_ulx"			 //領域２水平開始
							,"area2_uly"			 //領域２垂直開始
							,"area2_brx"			 //領域２水平終了
							,"area2_bry"			 //領域２垂直終了
							,"zone1_display"			 //領域１設定
							,"zone2_display"			 //領域２設定

							};
        //=============================================================================
        //動体検知
        //現在値データ
        private static string[] VMDAREA_355_TBL =
							{ //description
							"VMDULX1"			 //領域１水平開始
							,"VMDULY1"			 //領域１垂直開始
							,"VMDBRX1"			 //領域１水平終了
							,"VMDBRY1"			 //領域１垂直終了
							,"VMDULX2"			 //領域２水平開始
							,"VMDULY2"			 //領域２垂直開始
							,"VMDBRX2"			 //領域２水平終了
							,"VMDBRY2"			 //領域２垂直終了
							,"VMDULX3"			 //領域３水平開始
							,"VMDULY3"			 //領域３垂直開始
							,"VMDBRX3"			 //領域３水平終了
							,"VMDBRY3"			 //領域３垂直終了
							,"VMDULX4"			 //領域４水平開始
							,"VMDULY4"			 //領域４垂直開始
							,"VMDBRX4"			 //領域４水平終了
							,"VMDBRY4"			 //領域４垂直終了

							,"VMDAREA"			 //領域１表示画面
							,"VMDAREA2"			 //領域２
							,"VMDAREA3"			 //領域３
							,"VMDAREA4"			 //領域４
							,"VMDSTATUS1"			 //領域１状態
							,"VMDSTATUS2"			 //領域２状態
							,"VMDSTATUS3"			 //領域３状態
							,"VMDSTATUS4"			 //領域４状態
							,"VMDSENSE"			 //領域１しきい値
							,"VMDSENSE2"			 //領域２しきい値
							,"VMDSENSE3"			 //領域３しきい値
							,"VMDSENSE4"			 //領域４しきい値

							,"VMDLIGHTC"			 //ズーム連動設定
							};
        //設定値データ
        private static string[] VMDAREA_PARAM_355_TBL =
							{ //description
							"area1_ulx"			 //領域１水平開始
							,"area1_uly"			 //領域１垂直開始
							,"area1_brx"			 //領域１水平終了
							,"area1_bry"			 //領域１垂直終了
							,"area2_ulx"			 //領域２水平開始
							,"area2_uly"			 //領域２垂直開始
							,"area2_brx"			 //領域２水平終了
							,"area2_bry"			 //領域２垂直終了
							,"area3_ulx"			 //領域３水平開始
							,"area3_uly"			 //領域３垂直開始
							,"area3_brx"			 //領域３水平終了
							,"area3_bry"			 //領域３垂直終了
							,"area4_ulx"			 //領域４水平開始
							,"area4_uly"			 //領域４垂直開始
							,"area4_brx"			 //領域４水平終了
							,"area4_bry"			 //領域４垂直終了
							,"area1_th"			 //領域１表示画面
							,"area2_th"			 //領域２
							,"area3_th"			 //領域３
							,"area4_th"			 //領域４
							,"area1_state"			 //領域１状態
							,"area2_state"			 //領域２状態
							,"area3_state"			 //領域３状態
							,"area4_state"			 //領域４状態
							,"area_sens"			 //領域１しきい値
							,"area_sens2"			 //領域２しきい値
							,"area_sens3"			 //領域３しきい値
							,"area_sens4"			 //領域４しきい値

							,"suspend_ld"			 //ズーム連動設定
							};

        /// <summary>
        /// Reads m_CurSetupFileName from the base class. The two-argument DownloadSetupFile uses it
        /// as the local save name, and CurSetupFileName exposes it publicly.
        /// </summary>
        protected string currentSetupFileName { get { return m_CurSetupFileName; } }	//設定ファイル名
        /// <summary>
        /// Assigned only in the constructor. It is read back through SetupFolerName as the
        /// directory UploadFTPInfo changes to on the FTP server before it uploads.
        /// </summary>
        protected string setupFolderName;		//設定ファイルの格納Folerパス
        /// <summary>
        /// A single name serves twice: as the file name of the temporary local copy and as the
        /// remote file name of the FTP upload.
        /// </summary>
        protected string newSetupFileName;		//設定ファイル名（アップロード用）


        /// <summary>
        /// モデル番号
        /// </summary>
        public override int ModelNo
        {
            get
            {
                // This fixed value replaces the model number the base class would report.
                return 114;
            }
        }

        /// <summary>
        /// 現在の設定ファイル名
        /// </summary>
        public string CurSetupFileName
        {
            get { return currentSetupFileName; }
        }

        /// <summary>
        /// 設定ファイルの格納Folderパス
        /// </summary>
        public string SetupFolerName
        {
            // UploadFTPInfo reads this value as the FTP directory to change to.
            get { return setupFolderName; }
        }

        /// <summary>
        /// アップロード用の設定ファイルのファイル名
        /// </summary>
        public string NewSetupFileName
        {
            // UploadFTPInfo uses this value to build the temporary file path and also passes it as
            // the upload target name.
            get { return newSetupFileName; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlVP101()
            : base()
        {

            // Both values are set after the base constructor runs. The folder value "C:\\" is
            // later sent as an FTP directory name, not used as a local path.
            newSetupFileName = "iprosetup.dat";
            setupFolderName = "C:\\";


        }

        /// <summary>
        /// FTPで撮像カメラコントローラの設定ファイルを取得して指定のフォルダに格納する
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="strWinSavePath">ダウンロードしたファイルを格納するフォルダのパス</param>
        /// <returns>ErrorCode</returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            // Without an explicit file name, the download is saved under the current setup file
            // name.
            string strFileName = currentSetupFileName;
            // Forwards to the five-argument overload with the same fixed trailing arguments that
            // the three-argument overload passes.
            return DownloadSetupFile(ipAddr, strWinSavePath, strFileName, false, 2);
        }

        /// <summary>
        /// Same as the two-argument form, except that the caller chooses the local file name.
        /// </summary>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false, 2);
        }


        /// <summary>
        /// FTPで撮像カメラコントローラのFTP接続情報を更新する
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="getsyscfgData">FTP接続情報を含めた設定情報</param>
        /// <param name="strFileDataAll"></param>
        /// <param name="camNwInfo"></param>
        /// <returns>ErrorCode</returns>
        public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            int nRet = DeviceCtrl.MakeDllRetCode((int)AcAppConst.RETURN_VALUE.NG, (int)AcAppConst.RETURN_VALUE.NG);
            ProtocolFtpExt onvifFtp = null;
            string strFilePath = null, strSaveFolderName = null;
            AdminConsoleException Ex = null;
            Exception ex = null;
            // This one HTTP session object is used for the network-info download, for OpenPort,
            // and for both ClosePort calls, including the one in finally.
            ProtocolHttp httpProc = new ProtocolHttp(ipAddr, m_nHttpPortNo, m_strAdminUserName, m_strAdminPassword);
            // Becomes true only when this call fetched the network information itself. The finally
            // block closes the FTP port only in that case.
            bool fwopen = false;
            strFilePath = string.Empty;
            strSaveFolderName = string.Empty;

            DateTime pointA = DateTime.Now;
            try
            {
                //------------------------------------------------------------------------------
                // ダウンロードしたFTP情報を含めた設定情報をファイルに取得する
                strSaveFolderName = String.Format(SharedInstance.DataPath + "\\" + ConvertIp.ToString(ipAddr.GetAddressBytes()), new object[0]);
                // The temporary folder is named after the camera address and sits under
                // SharedInstance.DataPath. It is created when it is missing.
                if (!Directory.Exists(strSaveFolderName))
                {
                    Directory.CreateDirectory(strSaveFolderName);
                }
                strFilePath = strSaveFolderName + String.Format("\\" + NewSetupFileName, new object[0]);
                // If a file with this name already exists, it is uploaded unchanged and
                // getsyscfgData is not written. A null getsyscfgData produces an empty file.
                if (!File.Exists(strFilePath))
                {
                    using (FileStream fs = new FileStream(strFilePath, FileMode.Create, FileAccess.ReadWrite))
                    {
                        // FTP情報を含めた設定情報をファイルに書込む
                        if (null != getsyscfgData)
                        {
                            for (int idx = 0; idx < getsyscfgData.Length; idx++)
                            {
                                // The bytes are copied one at a time in array order, so the file
                                // holds exactly getsyscfgData.
                                fs.WriteByte((byte)getsyscfgData[idx]);
                            }
                        }
                        fs.Close();
                    }
                }

                // ネットワーク情報の取得
                if (camNwInfo == null)
                {
                    // Marks that this call owns the port handling. A caller that supplies
                    // camNwInfo gets no network download and no port opening here.
                    fwopen = true;
                    camNwInfo = new CamNetworkInfo();

                    // The network settings are fetched over HTTP. A failure is rethrown as
                    // NG_GET_NETWORK_CFG wrapping the inner code.
                    nRet = camNwInfo.DownloadNetworkInfo(httpProc);
                    if (false == DeviceCtrl.IsSuccess(nRet))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)AcAppConst.RETURN_VALUE.NG_GET_NETWORK_CFG, nRet));
                    }

                    // FTPポート開放
                    if (false == camNwInfo.CanAccessFtp)
                    {
                        // The FTP port is opened through HTTP only when the camera's network info
                        // says FTP is not already reachable. A failure becomes NG_OPENPORT_FTP.
                        nRet = OpenPort(DeviceCtrl.UriSchemes.Ftp, httpProc, "");
                        if (false == DeviceCtrl.IsSuccess(nRet))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)AcAppConst.RETURN_VALUE.NG_OPENPORT_FTP, nRet));
                        }
                    }
                }
                // The connection uses the FTP port number and the admin credentials inherited from
                // the base class.
                onvifFtp = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);

                // FTP接続
                nRet = onvifFtp.Connect();
                // A connect failure becomes NG_CONNECT_FTP wrapping the FTP result.
                if (false == onvifFtp.IsSuccess(nRet))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)AcAppConst.RETURN_VALUE.NG_CONNECT_FTP, nRet));
                }

                // Changes to SetupFolerName, which the constructor set to "C:\\".
                nRet = onvifFtp.ChangeDirectory(SetupFolerName);
                if (false == onvifFtp.IsSuccess(nRet))
                {
                    // Reply 550 is the only failure that does not throw here. Every other failure
                    // aborts with NG_CHANGE_FTP_DIR.
                    if (550 != nRet)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)AcAppConst.RETURN_VALUE.NG_CHANGE_FTP_DIR, nRet));
                    }
                    onvifFtp.Disconnect();
                }
            
                // FTPアップロード
                nRet = onvifFtp.UploadFile(strFilePath, NewSetupFileName);
                // An upload failure returns directly instead of throwing. The finally block still
                // runs, so the temporary file is deleted on this path too.
                if (false == onvifFtp.IsSuccess(nRet))
                {
                    SharedInstance.AppLog.Write(String.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}", ConvertIp.ToString(ipAddr.GetAddressBytes()), nRet));

                    onvifFtp.Disconnect();
                    // On this path the port is closed whenever the camera's FTP is not normally
                    // reachable, whether or not this call opened it.
                    if (false == camNwInfo.CanAccessFtp)
                    {
                        ClosePort(DeviceCtrl.UriSchemes.Ftp, httpProc, "");
                    }

                    // The result combines NG_TX_OVER_FTP with the FTP reply code.
                    return DeviceCtrl.MakeDllRetCode((int)AcAppConst.RETURN_VALUE.NG_TX_OVER_FTP, nRet);
                }
                // FTP切断
                onvifFtp.Disconnect();
                // 電源入切り後に起き上がるまで時間がかかるため、60秒ウェイト処理を追加
                WaitForReboot();

                // Reached only after the upload, disconnect and reboot wait have all returned.
                nRet = DeviceCtrl.MakeDllRetCode((int)AcAppConst.RETURN_VALUE.OK, (int)AcAppConst.RETURN_VALUE.OK);
            }
            catch (AdminConsoleException axe)
            {
                Ex = axe;
                WriteAppLog(Ex);
                // An AdminConsoleException already carries a composite code built at the throw
                // site, so that code is returned as is.
                nRet = Ex.ErrorCode;
            }
            catch (Exception fe)
            {
                ex = fe;
                WriteAppLog(ex);
                // Any other exception, such as a file or directory error, is reported as
                // NG_SET_CAMERA_CFG combined with NG_SYSTEM_ERROR.
                nRet = DeviceCtrl.MakeDllRetCode((int)AcAppConst.RETURN_VALUE.NG_SET_CAMERA_CFG, (int)AcAppConst.RETURN_VALUE.NG_SYSTEM_ERROR);
            }
            finally
            {
                // Closes a connection that an exception left open. The success path has already
                // disconnected by this point.
                if (null != onvifFtp)
                {
                    if (true == onvifFtp.IsConnected)
                    {
                        onvifFtp.Disconnect();
                    }
                }
                // OpenPortした場合は必ずClosePortを行うため、簡略化
                if (true == fwopen && null != camNwInfo)
                {
                    // The port is closed only when all three hold: this call fetched the network
                    // info itself, the camera's FTP is not normally reachable, and the base-class
                    // flag records the FTP port as opened.
                    if (!camNwInfo.CanAccessFtp)
                    {
                        if (true == m_OpenedPortStateArry[(int)DeviceCtrl.UriSchemes.Ftp])
                        {
                            int nCloseRet = ClosePort(DeviceCtrl.UriSchemes.Ftp, httpProc, "");
                            if (false == DeviceCtrl.IsSuccess(nCloseRet))
                            {
                                // A failed close replaces nRet, even when nRet was a success code,
                                // so an otherwise good upload is reported as NG_CLOSEPORT_FTP.
                                nRet = DeviceCtrl.MakeDllRetCode((int)AcAppConst.RETURN_VALUE.NG_CLOSEPORT_FTP, nCloseRet);
                            }
                        }

                    }
                }

                // The temporary file and its per-IP folder are removed in every outcome, but only
                // when the file exists. The folder removal is not recursive, so the folder is
                // removed only when nothing else is left in it.
                if (false == string.IsNullOrEmpty(strFilePath))
                {
                    if (true == File.Exists(strFilePath))
                    {
                        File.Delete(strFilePath);
                        if ((true == Directory.Exists(strSaveFolderName)) && (Directory.GetFileSystemEntries(strSaveFolderName).Length == 0))
                        {
                            Directory.Delete(strSaveFolderName);                            
                        }

                    }
                }

                // Only used for the elapsed-time debug line, which reports NG or OK from the final
                // nRet.
                string Result = ((DeviceCtrl.IsSuccess(nRet)) == false ? "NG" : "OK");
                TimeSpan ts = DateTime.Now - pointA;
                Debug.WriteLine(string.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), Result));
            }
            return nRet;
        }

        /// <summary>
        /// Sleeps a fixed 60 seconds before running the base wait. This sleep does not check
        /// m_IsAbort, so a firmware update always takes at least this long here.
        /// </summary>
        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            //ファームアップ直後に全ページ遷移すると、カメラが応答しなくなるため60秒待機処理を入れる
            Thread.Sleep(60000);
            // The base class performs its own completion wait after the fixed delay.
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }

        #region プロパティ設定 Waitを追加
        //コントローラ再起動待ち
        protected override int WaitForReboot()
        {
            // bCancel is constant, so the check inside the loop is simply whether m_IsAbort is
            // true.
            bool bCancel = true;
            int nCounter = 0;

            do
            {
                //キャンセル判定
                if (bCancel == m_IsAbort)
                {
                    //再起動待ち中断
                    Debug.WriteLine("再起動待ち中断(i-PROカメラ:VP101)");
                    // An abort returns a composite of OK and NG_USER_ABORTED and skips the base
                    // wait entirely.
                    return DeviceCtrl.MakeDllRetCode((int)AcAppConst.RETURN_VALUE.OK, (int)AcAppConst.RETURN_VALUE.NG_USER_ABORTED);
                }
                // 1秒スリープ
                Thread.Sleep(1000);
                // The abort flag is checked before each one-second sleep, so an abort is seen
                // within about a second. Sixty passes give a fixed delay of about 60 seconds.
                nCounter++;
                //60回スリープ--->60秒経過
            } while (nCounter < 60);
            // The base reboot wait runs only after the full fixed delay has passed.
            return base.WaitForReboot();
        }

        #endregion

        #region Get

        /// <summary>
        /// カメラコントローラからマスク値データを取得して結果データに付加する
        /// </summary>
        /// <param name="ipAddr">i-PROカメラのIPv4アドレス</param>
        /// <param name="resData">結果データ</param>
        /// <returns>ErrorCode</returns>
        protected override int GetSetdata_Mask(IPAddress ipAddr, ref Byte[] resData)
        {
            int nRet = DeviceCtrl.MakeDllRetCode((int)AcAppConst.RETURN_VALUE.NG, (int)AcAppConst.RETURN_VALUE.NG);
            WebResult resultCamInfo = null;

            int Encoding_Counter = 0;
            String WebResords_2 = null;
            String mask_tmp = null;
            String mask_tmp3 = null;
            Byte[] byt_mask_tmp = null;
            Byte[] byt_mask_tmp2 = null;
            ProtocolHttp httpProc = null;
            Encoding targetEncoding;

            AdminConsoleException Ex = null;
            Exception ex = null;
            DateTime pointA = DateTime.Now;
            try
            {
                resultCamInfo = null;
                httpProc = new ProtocolHttp(ipAddr, m_nHttpPortNo, m_strAdminUserName, m_strAdminPassword);
                // Requests the mask page, asking for the response as a string. The page text is
                // then searched for the script variable that holds the mask area.
                resultCamInfo = httpProc.HttpGet("/cgi-bin/image_adjust?mask=start", StdProtocolCommon.ResponseTypes.STRING);
                // A non-success HTTP status becomes NG_GET_CAMERA_CFG wrapping the status code.
                if (!httpProc.IsSuccess(resultCamInfo.StatusCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)AcAppConst.RETURN_VALUE.NG_GET_CAMERA_CFG, resultCamInfo.StatusCode));
                }
                WebResords_2 = (string)resultCamInfo.ResponseString.Clone();

                Encoding_Counter = 0;
                targetEncoding = Encoding.UTF8;

                //↓ここから
                Encoding_Counter = WebResords_2.IndexOf("var sMaskArea=", 0);
                // 14 is the length of "var sMaskArea=", so this offset points at the first
                // character of the value. For example, with the marker at 100, the value starts at
                // 114.
                int index_mask1 = Encoding_Counter + 14;
                // The value runs up to the next ';'. Continuing the example, a ';' at 120 gives a
                // length of 6, covering characters 114 to 119.
                int length_mask1 = WebResords_2.IndexOf(";", index_mask1) - index_mask1;

                mask_tmp = WebResords_2.Substring(index_mask1, length_mask1);

                //マスク値データであることを示す情報
                mask_tmp3 = String.Format("{0}{1}", "CGI_IMAGE_ADJUST_MASKAREA,", mask_tmp);

                byt_mask_tmp = new Byte[targetEncoding.GetByteCount(mask_tmp3)];
                // The tagged record, the key, a comma and then the raw value, is encoded as UTF-8.
                byt_mask_tmp = targetEncoding.GetBytes(mask_tmp3);

                // もともと取得してあった情報と作成したマスク値情報を結合
                byt_mask_tmp2 = new Byte[resData.Length + byt_mask_tmp.Length];

                // The original bytes come first and the mask record is appended right after them,
                // with no separator added. A null resData throws and is reported as a system
                // error.
                for (int i = 0; i < resData.Length; i++)
                {
                    byt_mask_tmp2[i] = resData[i];
                }

                for (int i = 0; i < byt_mask_tmp.Length; i++)
                {
                    byt_mask_tmp2[resData.Length + i] = byt_mask_tmp[i];
                }

                // The caller's array is replaced only after the concatenation has completed, so
                // resData is unchanged on any failure.
                resData = byt_mask_tmp2;
                //↑はここまで


                nRet = DeviceCtrl.MakeDllRetCode((int)AcAppConst.RETURN_VALUE.OK, (int)AcAppConst.RETURN_VALUE.OK);
            }
            catch (AdminConsoleException axe)
            {
                Ex = axe;
                WriteAppLog(Ex);
                nRet = Ex.ErrorCode;
            }
            catch (Exception fe)
            {
                ex = fe;
                WriteAppLog(ex);
                nRet = DeviceCtrl.MakeDllRetCode((int)AcAppConst.RETURN_VALUE.NG_GET_CAMERA_CFG, (int)AcAppConst.RETURN_VALUE.NG_SYSTEM_ERROR);
            }
            finally
            {
                string Result = ((DeviceCtrl.IsSuccess(nRet)) == false ? "NG" : "OK");
                TimeSpan ts = DateTime.Now - pointA;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), Result));
            }
            return nRet;
        }

        /// <summary>
        /// カメラコントローラから現在のカメラ部の内容を示すデータを取得(EVR)
        /// </summary>
        /// <param name="resData">結果データ</param>
        /// <returns>ErrorCode</returns>
        protected override int GetCamEvr(IPAddress ipAddr, ref Byte[] numData, ref Byte[] addData, ref Byte[] sizeData, ref Byte[] resData)
        {
            int nRet = DeviceCtrl.MakeDllRetCode((int)AcAppConst.RETURN_VALUE.NG, (int)AcAppConst.RETURN_VALUE.NG);

            AdminConsoleException Ex = null;
            Exception ex = null;
            DateTime pointA = DateTime.Now;
            try
            {
                // ダミー設定  VP101は画像調整の実装に納期的に間に合わないため一時的に対応(ヘッドバージョンD形式ではないため)
                addData = null;
                sizeData = null;
                resData = null;
                numData = null;

                nRet = DeviceCtrl.MakeDllRetCode((int)AcAppConst.RETURN_VALUE.OK, (int)AcAppConst.RETURN_VALUE.OK);
            }
            catch (AdminConsoleException axe)
            {
                Ex = axe;
                WriteAppLog(Ex);
                nRet = Ex.ErrorCode;
            }
            catch (Exception fe)
            {
                ex = fe;
                WriteAppLog(ex);
                nRet = DeviceCtrl.MakeDllRetCode((int)AcAppConst.RETURN_VALUE.NG_GET_CAMERA_CFG, (int)AcAppConst.RETURN_VALUE.NG_SYSTEM_ERROR);
            }
            finally
            {
                string Result = ((DeviceCtrl.IsSuccess(nRet)) == false ? "NG" : "OK");
                TimeSpan ts = DateTime.Now - pointA;
                Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), Result));
            }
            return nRet;
        }

        #endregion

        #region SET Data

        /// <summary>
        /// カメラコントローラに設定するデータを作成する(1パラメータ設定)
        /// </summary>
        /// <param name="strSetData">設定データ</param>
        /// <param name="iCGIhttpMethod">CGIのhttpメソッド</param>
        /// <param name="strCGIName">設定するCGI名</param>
        /// <param name="strCGIParm">CGIパラメータ</param>
        /// <returns>ErrorCode</returns>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            // Starts as success. Only an exception changes it.
            int nRet = DeviceCtrl.MakeDllRetCode((int)AcAppConst.RETURN_VALUE.OK, (int)AcAppConst.RETURN_VALUE.OK);
            int set_count = 0;

            int index = 0;
            int start_pos = 0;
            int end_pos = 0;
            int point_count = 0;

            // Collects "param=value" strings for the current group. It is cleared after each group
            // is turned into CGI entries.
            List<String> listString = new List<String>();
            List<int> list_iCGIhttpMethod = new List<int>();
            List<String> list_strCGIName = new List<String>();
            List<String> list_strCGIParm = new List<String>();

            String pickup_data = null;
            string priava_line = null;

            AdminConsoleException Ex = null;
            Exception ex = null;
            DateTime pointA = DateTime.Now;
            try
            {
                // 画像調整
                for (index = 0; index < IMAGE_ADJUST_355_TBL.Length; index++)
                {
                    start_pos = 0;
                    end_pos = 0;
                    point_count = 0;

                    // The key "BW," already carries its comma, so only the opening quote is
                    // skipped after it. A match counts only at the text start or when the
                    // character before it is a newline, so the key must start a line. Any other
                    // hit is passed over by moving one character on.
                    if (IMAGE_ADJUST_355_TBL[index] == "BW,")
                    {
                        // Searches again after each rejected hit until a line-start match is found
                        // or the text runs out.
                        while (start_pos <= strSetData.Length)
                        {
                            start_pos = strSetData.IndexOf(IMAGE_ADJUST_355_TBL[index], start_pos);
                            if (start_pos < 0)
                            {
                                break;
                            }
                            // Targetが完全一致であることを確認
                            priava_line = (start_pos == 0) ? "\n" : strSetData.Substring(start_pos - 1, 1);
                            // A hit counts only at the start of the text or right after a newline,
                            // so "BW," must begin a line.
                            if (priava_line == "\n")
                            {
                                // The key already includes its comma, so +1 skips only the opening
                                // quote and lands on the first character of the value.
                                point_count = start_pos + IMAGE_ADJUST_355_TBL[index].Length + 1;
                                // The value ends two characters before the newline, which drops
                                // the closing quote and the CR. Example: for AGC,"3" followed by
                                // CR LF at position 0, the start is 5, the newline is at 8, and
                                // the length is 8-2-5=1, giving "3".
                                end_pos = strSetData.IndexOf("\n", point_count) - 2 - point_count;
                                if (end_pos < 0)
                                {
                                    // When no newline follows, IndexOf returns -1 and the length
                                    // goes negative, so the value is cut at the next quote
                                    // instead.
                                    end_pos = strSetData.IndexOf("\"", point_count) - point_count;
                                }
                                pickup_data = strSetData.Substring(point_count, end_pos);
                                listString.Add(String.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL[index], pickup_data));

                                break;
                            }

                            // Steps one character past a rejected hit so the next IndexOf finds a
                            // later occurrence.
                            start_pos += 1;
                        }
                    }
                    else
                    {
                        // The other keys use the first occurrence anywhere in the text, with no
                        // line-start check, so a key that appears inside earlier text matches
                        // there.
                        start_pos = strSetData.IndexOf(IMAGE_ADJUST_355_TBL[index], 0);
                        if (start_pos >= 0)
                        {
                            // +2 skips the comma and the opening quote that follow the key.
                            point_count = start_pos + IMAGE_ADJUST_355_TBL[index].Length + 2;
                            end_pos = strSetData.IndexOf("\n", point_count) - 2 - point_count;
                            if (end_pos < 0)
                            {
                                end_pos = strSetData.IndexOf("\"", point_count) - point_count;
                            }
                            pickup_data = strSetData.Substring(point_count, end_pos);
                            listString.Add(String.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL[index], pickup_data));

                        }
                    }
                }
                // When any image value was found, three entries are queued in order: a
                // camera-detail request, then the same image_adjust parameters twice.
                if (listString.Count > 0)
                {
                    // set_count counts groups, not entries. It only decides whether the output
                    // arrays are filled or left empty.
                    set_count += 1;
                    list_iCGIhttpMethod.Add(1);
                    list_strCGIName.Add(String.Format("/cgi-bin/get_camdetail"));
                    list_strCGIParm.Add(String.Format("picture=detail"));

                    list_iCGIhttpMethod.Add(1);
                    list_strCGIName.Add(String.Format("/cgi-bin/image_adjust"));
                    list_strCGIParm.Add(CombainCGIParms(listString));

                    list_iCGIhttpMethod.Add(1);
                    list_strCGIName.Add(String.Format("/cgi-bin/image_adjust"));
                    list_strCGIParm.Add(CombainCGIParms(listString));
                    listString.Clear();
                }

                for (index = 0; index < IMAGE_ADJUST_355_TBL2.Length; index++)
                {
                    start_pos = 0;
                    end_pos = 0;
                    point_count = 0;

                    if (IMAGE_ADJUST_355_TBL2[index] == "CGI_IMAGE_ADJUST_MASKAREA")
                    {
                        start_pos = strSetData.IndexOf(IMAGE_ADJUST_355_TBL2[index], 0);
                        if (start_pos >= 0)
                        {
                            // The mask record uses the same layout as the other keys: key, comma,
                            // quote, value.
                            point_count = start_pos + IMAGE_ADJUST_355_TBL2[index].Length + 2;
                            end_pos = strSetData.IndexOf("\n", point_count) - 2 - point_count;
                            if (end_pos < 0)
                            {
                                end_pos = strSetData.IndexOf("\"", point_count) - point_count;
                            }
                            String data = strSetData.Substring(point_count, end_pos);

                            StringBuilder xsb = new StringBuilder();

                            // A 48-character value is read as six groups of eight digits,
                            // producing six bytes and therefore 12 hex characters.
                            if (data.Length == 48) // 48桁フォーマット
                            {
                                for (int idx = 0; idx < data.Length; idx++)
                                {
                                    int tmp = 0;
                                    int bitShift;
                                    int tmpValue;

                                    bitShift = 7;
                                    // Each group's digits are weighted from bit 7 down to bit 0,
                                    // so a group of 0s and 1s is read as a binary byte.
                                    for (int i = 0; i < 8; i++)
                                    {
                                        //一桁ずつ分解していく
                                        string ch = data.Substring(i + idx, 1);

                                        // A character that is not a digit adds nothing to the
                                        // byte, but its bit position is still used up.
                                        if (int.TryParse(ch, out tmpValue) == true)
                                        {
                                            tmp = (tmpValue << bitShift) + tmp;
                                        }
                                        bitShift--;
                                    }

                                    // Example: the group "10000001" gives 128+1=129, which is
                                    // written as "81".
                                    xsb.Append(string.Format("{0:x2}", tmp));

                                    // Together with the loop increment, idx advances by 8 to the
                                    // start of the next group.
                                    idx += 7;
                                }

                            }
                            else // 旧Provisionフォーマット
                            {
                                // Any other length becomes twelve zeros, the same width as the
                                // 48-digit result.
                                xsb.Append("000000000000");
                            }
                            // 取得データの編集（大文字化)
                            String pickup_data_n = xsb.ToString();
                            // Uppercasing turns "8a" into "8A".
                            pickup_data_n = pickup_data_n.ToUpper();
                            // The parameter name already contains "mask=set&", so the queued text
                            // reads "mask=set&maskarea=" followed by the hex string.
                            listString.Add(String.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL2[index], pickup_data_n));

                        }
                    }
                    else
                    {
                        start_pos = strSetData.IndexOf(IMAGE_ADJUST_355_TBL2[index], 0);
                        if (start_pos >= 0)
                        {
                            point_count = start_pos + IMAGE_ADJUST_355_TBL2[index].Length + 2;
                            end_pos = strSetData.IndexOf("\n", point_count) - 2 - point_count;
                            if (end_pos < 0)
                            {
                                end_pos = strSetData.IndexOf("\"", point_count) - point_count;
                            }
                            pickup_data = strSetData.Substring(point_count, end_pos);
                            pickup_data = pickup_data.ToUpper();
                            listString.Add(String.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL2[index], pickup_data));
                        }
                    }
                }
                if (listString.Count > 0)
                {
                    set_count += 1;
                    list_iCGIhttpMethod.Add(1);
                    list_strCGIName.Add(String.Format("/cgi-bin/get_camdetail"));
                    list_strCGIParm.Add(String.Format("picture=detail"));

                    list_iCGIhttpMethod.Add(1);
                    list_strCGIName.Add(String.Format("/cgi-bin/image_adjust"));
                    list_strCGIParm.Add(CombainCGIParms(listString));

                    list_iCGIhttpMethod.Add(1);
                    list_strCGIName.Add(String.Format("/cgi-bin/image_adjust"));
                    list_strCGIParm.Add(CombainCGIParms(listString));
                    listString.Clear();
                }
                //プラバシーゾーン説定
                //アナログカメラ
                for (index = 0; index < PRIVACYMODE_355_TBL.Length; index++)
                {
                    start_pos = 0;
                    end_pos = 0;
                    point_count = 0;
                    // Privacy keys are matched at their first occurrence, with the same +2 offset
                    // and the same quote/CR trimming as above.
                    start_pos = strSetData.IndexOf(PRIVACYMODE_355_TBL[index], 0);
                    if (start_pos >= 0)
                    {
                        point_count = start_pos + PRIVACYMODE_355_TBL[index].Length + 2;
                        end_pos = strSetData.IndexOf("\n", point_count) - 2 - point_count;
                        if (end_pos < 0)
                        {
                            end_pos = strSetData.IndexOf("\"", point_count) - point_count;
                        }

                        pickup_data = strSetData.Substring(point_count, end_pos);
                        listString.Add(String.Format("{0}={1}", PRIVACYMODE_PARAM_355_TBL[index], pickup_data));
                    }
                }
                // All privacy values found are sent together in a single privacymode entry.
                if (listString.Count > 0)
                {
                    set_count += 1;
                    list_iCGIhttpMethod.Add(1);
                    list_strCGIName.Add(String.Format("/cgi-bin/privacymode"));
                    list_strCGIParm.Add(CombainCGIParms(listString));
                    listString.Clear();

                }

                //動体検知
                //アナログカメラ
                for (index = 0; index < VMDAREA_355_TBL.Length; index++)
                {
                    start_pos = 0;
                    end_pos = 0;
                    point_count = 0;
                    // Motion-detection keys use the same first-occurrence search, with no
                    // line-start check.
                    start_pos = strSetData.IndexOf(VMDAREA_355_TBL[index], 0);
                    if (start_pos >= 0)
                    {
                        point_count = start_pos + VMDAREA_355_TBL[index].Length + 2;
                        end_pos = strSetData.IndexOf("\n", point_count) - 2 - point_count;
                        if (end_pos < 0)
                        {
                            end_pos = strSetData.IndexOf("\"", point_count) - point_count;
                        }
                        // A zero-length value is widened to two characters before it is cut out of
                        // the text.
                        if (end_pos == 0)
                        {
                            end_pos = 2;
                        }

                        pickup_data = strSetData.Substring(point_count, end_pos);
                        listString.Add(String.Format("{0}={1}", VMDAREA_PARAM_355_TBL[index], pickup_data));
                    }
                }
                if (listString.Count > 0)
                {
                    set_count += 1;
                    list_iCGIhttpMethod.Add(1);
                    // All motion-detection values found are sent together in a single set_vmdarea
                    // entry.
                    list_strCGIName.Add(String.Format("/cgi-bin/set_vmdarea"));
                    list_strCGIParm.Add(CombainCGIParms(listString));
                    listString.Clear();

                }

                // 返却用Listに格納された情報から、配列データに情報格納
                if (set_count > 0)
                {
                    // リストに格納された配列データを固定配列に変換
                    iCGIhttpMethod = list_iCGIhttpMethod.ToArray();
                    // The three output arrays come from lists that grew in step, so they share the
                    // same length and order.
                    strCGIName = list_strCGIName.ToArray();
                    strCGIParm = list_strCGIParm.ToArray();
                }
                else
                {
                    // When nothing matched, the outputs are empty arrays, not null.
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                }

                nRet = DeviceCtrl.MakeDllRetCode((int)AcAppConst.RETURN_VALUE.OK, (int)AcAppConst.RETURN_VALUE.OK);
            }
            catch (AdminConsoleException axe)
            {
                Ex = axe;
                WriteAppLog(Ex);
                nRet = Ex.ErrorCode;
            }
            catch (Exception fe)
            {
                ex = fe;
                WriteAppLog(ex);
                // An exception, for example from Substring when no closing quote is found, leaves
                // the ref arrays as they were passed in and returns this system-error code.
                nRet = DeviceCtrl.MakeDllRetCode((int)AcAppConst.RETURN_VALUE.NG_SET_CAMERA_CFG, (int)AcAppConst.RETURN_VALUE.NG_SYSTEM_ERROR);
            }
            finally
            {
                string Result = ((DeviceCtrl.IsSuccess(nRet)) == false ? "NG" : "OK");
                TimeSpan ts = DateTime.Now - pointA;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", ts.TotalSeconds, Result));
            }

            return nRet;
        }

        /// <summary>
        /// マルチキャストアドレス設定
        /// </summary>
        /// <param name="strSetData">設定データ</param>
        /// <param name="iCGIhttpMethodList">CGIのhttpメソッドを格納するリスト</param>
        /// <param name="strCGINameList">設定するCGI名を格納するリスト</param>
        /// <param name="strCGIParmList">CGIパラメータを格納するリスト</param>
        /// <param name="brebootList">再起動する必要があるか否か(true=再起動の必要がある,false=再起動の必要がない)を格納するリスト</param>
        /// <param name="mergeFlg">bit位置が1のものだけ処理(MERGE_SET_xxxxxxx)</param>
        /// <returns>追加したCGI数</returns>
        protected override int Setdata3ParamMergeFlgToUpload(String strSetData, List<int> iCGIhttpMethodList, List<String> strCGINameList, List<String> strCGIParmList, List<bool> brebootList, long mergeFlg)
        {

            int index = 0;
            int start_pos = 0;
            int end_pos = 0;
            int point_count = 0;
            int nCgiCount = 0;

            // マルチキャストアドレス設定
            if ((mergeFlg & 1L) != 0)
            {
                // Only bit 0 of mergeFlg is tested here; all other bits are ignored by this
                // override.
                for (index = 0; index < CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL.Length; index++)
                {
                    start_pos = 0;
                    while (start_pos <= strSetData.Length)
                    {
                        start_pos = strSetData.IndexOf(CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL[index], start_pos);
                        if (start_pos < 0)
                        {
                            break;
                        }
                        // Targetが完全一致であることを確認
                        if (strSetData.Substring((CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL[index].Length + start_pos), 1) == ",")
                        {
                            // The key counts only when a comma follows it directly, which rejects
                            // longer keys that start with the same text. +2 then skips the comma
                            // and the opening quote.
                            point_count = start_pos + CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL[index].Length + 2;
                            end_pos = strSetData.IndexOf("\n", point_count) - 2 - point_count;
                            if (end_pos < 0)
                            {
                                end_pos = strSetData.IndexOf("\"", point_count) - point_count;
                            }
                            String pickup_data = strSetData.Substring(point_count, end_pos);

                            nCgiCount++;
                            // Each found key adds one item to each of the four lists, keeping them
                            // aligned by index.
                            iCGIhttpMethodList.Add(1);
                            strCGINameList.Add(String.Format("/cgi-bin/set_h264"));
                            // The parameter name is taken from CGI_MULTI_ADDR_TBL at the same
                            // index, so that table must be at least as long as the key table.
                            strCGIParmList.Add(String.Format("{0}={1}", CGI_MULTI_ADDR_TBL[index], pickup_data));

                            brebootList.Add(false);
                            // Only the first exact match of each key is used.
                            break;
                        }
                        // Steps past a hit that is not followed by a comma.
                        start_pos += 1;
                    }
                }

                for (index = 0; index < CamCtrl.SET_H264_MULTI_ADDR_ST2_TBL.Length; index++)
                {
                    // Second-stream keys take the first occurrence anywhere in the text, without
                    // the comma check.
                    start_pos = strSetData.IndexOf(CamCtrl.SET_H264_MULTI_ADDR_ST2_TBL[index], 0);
                    if (start_pos >= 0)
                    {
                        point_count = start_pos + CamCtrl.SET_H264_MULTI_ADDR_ST2_TBL[index].Length + 2;
                        end_pos = strSetData.IndexOf("\n", point_count) - 2 - point_count;
                        if (end_pos < 0)
                        {
                            end_pos = strSetData.IndexOf("\"", point_count) - point_count;
                        }
                        String pickup_data = strSetData.Substring(point_count, end_pos);

                        nCgiCount++;
                        iCGIhttpMethodList.Add(1);
                        // These are sent to set_h264_2 but reuse the same CGI_MULTI_ADDR_TBL
                        // parameter names as the first stream.
                        strCGINameList.Add(String.Format("/cgi-bin/set_h264_2"));
                        strCGIParmList.Add(String.Format("{0}={1}", CGI_MULTI_ADDR_TBL[index], pickup_data));

                        // None of these entries is flagged as needing a reboot.
                        brebootList.Add(false);
                    }
                }
            }
            // Returns how many entries were appended. There is no exception handling here, so an
            // exception reaches the caller with the lists possibly already partly filled.
            return nCgiCount;

        }
        #endregion


    }

}
