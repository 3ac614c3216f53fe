/*
 * Drives an i-PRO SW355 camera by extending CamCtrlNP502 with its own CGI tables, upload paths and
 * waits. Setdata1ParamToUpload and Setdata2ParamToUpload scan a settings text for fixed keys and
 * turn the values into parallel arrays of CGI paths, parameters, method flags and reboot flags.
 * UploadSetdata1 and UploadSetdata2 then send those arrays in order over ProtocolHttp.
 * UploadFTPInfo and GetFTPInfo move setup files over FTP; when they fetch the network info
 * themselves, they open the camera's FTP port and close it again in finally. The CreateCgiText
 * overrides add MPEG, JPEG capture-mode and motion-area CGI texts, and the MPEG ones may rewrite
 * shared name tables to H.264 names.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// CameraControl.CameraControlBase355 
    /// i-PROカメラ:SW355 制御クラス
    /// </summary>
    /// <remarks>
    /// <para>i-PROカメラ NP502 制御クラスを拡張して、i-PROカメラ:SW355 制御クラスを実装する。</para>
    /// <para>パラメータの設定・取得は　<see cref="AcProtocol.ProtocolHttp"/> を使用して、カメラにCGIをリクエストして行う。</para>
    /// <seealso cref="AcProtocol.ProtocolHttp"/>、<seealso cref="AcRecCamCtrl.DeviceCtrl"/>
    /// </remarks>
    public class CameraControlBase355 : CamCtrlNP502
    {
        #region  画音質調整更新用 CGIパラメータ名リスト
        /// <summary>
        /// 画音質調整更新用「ホワイトバランス」等のCGIパラメータ名リスト
        /// </summary>
        private static string[] IMAGE_ADJUST_355_TBL = {
            "WHITEBAL",
            "APERTURE",
            "SENSITIVITY",
            "BLC",
            "ALCELC",
            "WDR",
            "SHUTTER",
            "AGC",
            "DNR",
            "CHROMA",
            "PEDESTAL",
            "BW,",
            "BWLEVEL",
            "BWTIME",
            "DARKCOMP",
            "RVOL",
            "BVOL",
            "FACESD",
        };

        /// <summary>
        /// Holds the CGI parameter names paired by index with IMAGE_ADJUST_355_TBL.
        /// Setdata1ParamToUpload indexes this table with the key table's counter, so both tables
        /// must keep the same order and this one must hold at least the key table's 18 entries. For
        /// example, the key "SENSITIVITY" at index 2 is sent as "slowshutter=value", and the key
        /// "BW," at index 11 as "black_white=value". The trailing comma in "BW," is part of the
        /// search text and sends that key down its own line-start matching path.
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_355_TBL = {
            "whitebalance",
            "sharpness",
            "slowshutter",
            "blc",
            "alc_elc",
            "sd",
            "shutter",
            "agc",
            "dnr",
            "chroma",
            "pedestal",
            "black_white",
            "black_white_level",
            "black_white_time",
            "dark_revise",
            "rvol",
            "bvol",
            "sd_face",
        };
        #endregion
        #region  マスク更新用 CGIパラメータ名リスト
        /// <summary>
        /// マスク領域[カメラ部]調整更新用「基準領域の座標」等のCGIパラメータ名リスト
        /// </summary>
        private static string[] IMAGE_ADJUST_355_TBL2 =
        {
            "CGI_IMAGE_ADJUST_MASKAREA"
        };
        
        /// <summary>
        /// Pairs with IMAGE_ADJUST_355_TBL2 by index. The entry already carries "mask=set&amp;", so
        /// a formatted item reads "mask=set&amp;maskarea=HEX" and places two query pairs in one
        /// list element when CombainCGIParms joins the list.
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_355_TBL2 =
        {
            "mask=set&maskarea"
        };
        #endregion
        #region  プライバシーゾーン更新用 CGIパラメータ名リスト
        /// <summary>
        /// プライバシーゾーン[カメラ部]「規定領域の左上X座標」等のCGIパラメータ名リスト
        /// </summary>
        private static string[] PRIVACYMODE_355_TBL = {
           "PRVULX1",
           "PRVULY1",
           "PRVBRX1",
           "PRVBRY1",
           "PRVULX2",
           "PRVULY2",
           "PRVBRX2",
           "PRVBRY2",
           "PRVMODE1",
           "PRVMODE2"
        };

        /// <summary>
        /// Pairs by index with PRIVACYMODE_355_TBL: eight corner coordinates for two zones, then
        /// the two display switches. For example, "PRVBRX2" at index 6 becomes "area2_brx=value".
        /// Both tables hold 10 entries and must stay aligned.
        /// </summary>
        private static string[] PRIVACYMODE_PARAM_355_TBL = {
           "area1_ulx",
           "area1_uly",
           "area1_brx",
           "area1_bry",
           "area2_ulx",
           "area2_uly",
           "area2_brx",
           "area2_bry",
           "zone1_display",
           "zone2_display"
        };
        #endregion
        #region  VMDエリア更新用 CGIパラメータ名リスト
        /// <summary>
        /// 画面上検知動体領域情報「規定領域の左上X座標」等のCGIパラメータ名リスト
        /// </summary>
        private static string[] VMDAREA_355_TBL = {
            "VMDULX1",
            "VMDULY1",
            "VMDBRX1",
            "VMDBRY1",
            "VMDULX2",
            "VMDULY2",
            "VMDBRX2",
            "VMDBRY2",
            "VMDULX3",
            "VMDULY3",
            "VMDBRX3",
            "VMDBRY3",
            "VMDULX4",
            "VMDULY4",
            "VMDBRX4",
            "VMDBRY4",
            "VMDAREA",
            "VMDAREA2",
            "VMDAREA3",
            "VMDAREA4",
            "VMDSTATUS1",
            "VMDSTATUS2",
            "VMDSTATUS3",
            "VMDSTATUS4",
            "VMDSENSE",
            "VMDSENSE2",
            "VMDSENSE3",
            "VMDSENSE4",
            "VMDLIGHTC",  
        };

        /// <summary>
        /// Pairs by index with VMDAREA_355_TBL, 29 entries each: 16 corner coordinates for four
        /// areas, then four thresholds, four states, four sensitivities and "suspend_ld". For
        /// instance, "VMDAREA3" at index 18 maps to "area3_th". A new key needs its parameter name
        /// at the same index here.
        /// </summary>
        private static string[] VMDAREA_PARAM_355_TBL = {
            "area1_ulx",
            "area1_uly",
            "area1_brx",
            "area1_bry",
            "area2_ulx",
            "area2_uly",
            "area2_brx",
            "area2_bry",
            "area3_ulx",
            "area3_uly",
            "area3_brx",
            "area3_bry",
            "area4_ulx",
            "area4_uly",
            "area4_brx",
            "area4_bry",
            "area1_th",
            "area2_th",
            "area3_th",
            "area4_th",
            "area1_state",
            "area2_state",
            "area3_state",
            "area4_state",
            "area_sens",
            "area_sens2",
            "area_sens3",
            "area_sens4",
            "suspend_ld"
        };
        #endregion

        /// <summary>
        /// JPEG 撮像モード確認用の設定値が取得できなかった
        /// </summary>
        private const int JPEG_CHECK_VALUE_NOT_FOUND = 16;

        /// <summary>
        /// JPEG 撮像モードが他の配信設定の解像度と競合する
        /// </summary>
        private const int JPEG_RESOLUTION_CONFLICT = 17;

        /// <summary>
        /// 現在のカメラ設定FTPファイル名
        /// </summary>
        protected string CurrentSetupFileName { get { return m_CurSetupFileName; } }

        /// <summary>
        /// カメラ設定FTPファイル保存参照フォルダ
        /// </summary>
        protected string SetupFolderPath;

        /// <summary>
        /// 新カメラ設定FTPファイル名
        /// </summary>
        protected string DefaultSetupFileName2;

        #region プロパティ

        /// <summary>
        /// Replaces the base model number with the fixed value 58 for every instance of this class.
        /// </summary>
        public override int ModelNo 
        { 
          get {return 58;}  
        }

        /// <summary>
        /// 現在のカメラ設定FTPファイル名; download設定時の情報
        /// </summary>
        public string CurSetupFileName
        {
            // Reads the inherited field m_CurSetupFileName through CurrentSetupFileName. No member
            // of this class assigns it, and the two-argument DownloadSetupFile uses it as the save
            // name.
            get { return CurrentSetupFileName; }
        }

        /// <summary>
        /// カメラ設定FTPファイル保存参照フォルダ; download設定時の情報
        /// </summary>
        public string SetupFolerName
        {
            // Returns SetupFolderPath, which the constructor sets to the root of drive C.
            // UploadFTPInfo passes it to the FTP change-directory step before uploading.
            get { return SetupFolderPath; }
        }

        /// <summary>
        /// 新カメラ設定FTPファイル名; 設定アップロード時使用
        /// </summary>
        public string NewSetupFileName
        {
            // Returns DefaultSetupFileName2, which the constructor sets to "iprosetup.dat".
            // UploadFTPInfo uses it both as the local temporary file name and as the remote name
            // of the upload.
            get { return DefaultSetupFileName2; }
        }
        #endregion


        /// <summary>
        /// CameraControl.CameraControlBase355 コンストラクタ
        /// </summary>
        public CameraControlBase355() : base()
        {
            // Records whether the constructor body finished. If an assignment throws, the finally
            // disposes what the base constructor acquired, and the exception still reaches the
            // caller.
            bool dispatched=false;
            try
            {
                DefaultSetupFileName2 = "iprosetup.dat";
                SetupFolderPath = @"C:\";
                dispatched = true;
            }
            finally
            {
                if (!dispatched)
                    //資源廃棄
                    base.Dispose(true);
            }
        }

        #region パブリック メソッド

        /// <summary>
        /// デバイスから現在のカメラ設定ファイルをダウンロードして保存する
        /// </summary>
        /// <param name="ipAddr">デバイスのIPアドレス</param>
        /// <param name="strWinSavePath">保存フォルダ</param>
        /// <returns>実行結果コード; 処理結果に対し以下のCam-Ctrl-DLL戻り値定義のいずれか。 戻り値0:正常終了以外はエラーを示す</returns>
        public override int DownloadSetupFile(System.Net.IPAddress ipAddr, string strWinSavePath)
        {
            // Both short overloads funnel into the four-argument DownloadSetupFile with false as
            // the last argument. This one supplies CurrentSetupFileName as the save name, so it
            // depends on m_CurSetupFileName being set.
            string fileName = CurrentSetupFileName;
            return DownloadSetupFile(ipAddr, strWinSavePath, fileName, false);
        }

        /// <summary>
        /// デバイスからカメラ設定ファイルをダウンロードして、指定のファイル名で保存する
        /// </summary>
        /// <param name="ipAddr">デバイスのIPアドレス</param>
        /// <param name="strWinSavePath">保存フォルダ名</param>
        /// <param name="strWinSaveFileName">保存するファイル名</param>
        /// <returns>実行結果コード; 処理結果に対し以下のCam-Ctrl-DLL戻り値定義のいずれか。 戻り値0:正常終了以外はエラーを示す</returns>
        public override int DownloadSetupFile(System.Net.IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }

        /// <summary>
        /// カメラ設定1データアップロード
        /// </summary>
        /// <param name="ipAddr">デバイスのIPアドレス</param>
        /// <param name="strSetData">カメラ設定ファイルデータ文字列</param>
        /// <returns>実行結果コード; 処理結果に対し以下のCam-Ctrl-DLL戻り値定義のいずれか。 戻り値0:正常終了以外はエラーを示す</returns>
        public override int UploadSetdata1(System.Net.IPAddress ipAddr, string strSetData)
        {
            //
            // カメラ設定1アップロードするCGIフォーマットを作成する
            //
            int funcRet = DeviceCtrl.SUCCEED_CODE;
            // Stays true and is only compared with DeviceCtrl.IsSuccess in the finally, so the
            // timing line reads "OK" exactly when funcRet holds a success code.
            bool bSuccess = true;
            DateTime startDateTime = DateTime.Now;
            try
            {
                int[] cgiMethod = null;
                string[] cgiNameTable = null;
                string[] cgiParmTable = null;
            
                // Parses the whole settings text into three parallel arrays. A failure code is
                // rethrown as AdminConsoleException, so the catch below logs it and returns it
                // unchanged.
                funcRet = Setdata1ParamToUpload(strSetData, ref cgiMethod, ref cgiNameTable, ref cgiParmTable);
                if (!DeviceCtrl.IsSuccess(funcRet))
                {
                    throw new AdminConsoleException(funcRet);
                }

            
                //
                // 通信クラスを作成する
                //
                string userName = m_strAdminUserName;
                string password = m_strAdminPassword;
                int portNo = m_nHttpPortNo;
                // The HTTP helper takes the admin user, password and HTTP port held by the base
                // class, so these must be set before any upload.
                ProtocolHttp httpUtil = new ProtocolHttp(ipAddr, portNo, userName, password);

                //
                // カメラ設定アップロードする
                //
                int cgiParmCount = (null == cgiNameTable) ? 0 : cgiNameTable.Length;
                // When the parser added no request, the arrays stay null and the count is 0. In
                // that case no request is sent and the method still reports success.
                for (int i = 0; i < cgiParmCount; i ++)
                {
                    // A flag of 1 selects POST with the parameters as the body; any other value
                    // sends GET as "path?params". Setdata1ParamToUpload in this class only emits
                    // 1, so every request built from it is a POST.
                    if (1 == cgiMethod[i])
                    {
                        // HTTP POST method
                        int httpState = -1;
                        string httpRes = string.Empty;                    
                        // Requests go out strictly in array order, which keeps the sequences the
                        // parser built, such as get_camdetail followed by the two image_adjust
                        // posts.
                        funcRet = httpUtil.HttpPost(cgiNameTable[i], string.Empty, cgiParmTable[i], ref httpState, ref httpRes);
                        if (!httpUtil.IsSuccess(funcRet))
                        {
                            AcCommon.SharedInstance.AppLog.Write(string.Format(
                                "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                httpUtil.UriText, cgiNameTable[i], cgiParmTable[i], httpState, httpRes, httpUtil.LastOsError));
                            // The first failing request ends the loop with the failure detail.
                            // Earlier requests have already been applied on the camera. The return
                            // still passes through the finally, which logs the elapsed time.
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_ERR_CAM, funcRet);
                        }
                    }
                    else
                    {
                        // HTTP GET method
                        string cgiText =string.Format("{0}?{1}",cgiNameTable[i], cgiParmTable[i]);
                        WebResult webRes = httpUtil.HttpGet(cgiText,ProtocolHttp.ResponseTypes.TiString);
                        if (!httpUtil.IsSuccess(webRes.StatusCode))
                        {
                            AcCommon.SharedInstance.AppLog.Write(string.Format(
                                "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                httpUtil.UriText, cgiNameTable[i], cgiParmTable[i], webRes.StatusCode, webRes.ResponseString, httpUtil.LastOsError));
                            // On the GET path the HTTP status code becomes the error detail inside
                            // the DLL return code.
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_ERR_CAM, webRes.StatusCode);
                        }
                    }
                }
                // Success is reported only after every request in the list went through.
                funcRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_SUCCEED, DeviceCtrl.eDllErrDetail.ERR_PROTO_SUCCEED);
            }
            catch (AdminConsoleException ae)
            {
                WriteAppLog(ae);  // アプリケーションログ 詳細情報出力
                // AdminConsoleException already carries a finished return code, for example the
                // parser's failure. Any other exception is logged and collapses into DLL_ERR_CAM
                // with ERR_PROTO_FAIL.
                funcRet = ae.ErrorCode; 
            }
            catch (Exception e)
            {
                WriteAppLog(e);  // アプリケーションログ 詳細情報出力
                funcRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_ERR_CAM, DeviceCtrl.eDllErrDetail.ERR_PROTO_FAIL);
            }
            finally
            {
                string result;
                if (bSuccess == DeviceCtrl.IsSuccess(funcRet))
                {
                    result = "OK";
                }
                else
                {
                    result = "NG";
                }

                // The elapsed time covers parsing and all requests and goes only to the debug
                // output, not to the application log.
                TimeSpan elapsed = DateTime.Now - startDateTime;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    elapsed.TotalSeconds, AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), result));
            }
            return funcRet;
        }

        /// <summary>
        /// カメラ設定FTP情報データアップロード
        /// </summary>
        /// <param name="ipAddr">デバイスのIPアドレス</param>
        /// <param name="getsyscfgData">カメラ設定ファイルデータ</param>
        /// <param name="strFileDataAll">カメラ設定ファイルデータ文字列</param>
        /// <param name="camNwInfo">カメラのネットワーク情報; nullの場合は取得する</param>
        /// <returns>実行結果コード; 処理結果に対し以下のCam-Ctrl-DLL戻り値定義のいずれか。 戻り値0:正常終了以外はエラーを示す</returns>
        /// <remarks>
        /// カメラ設定ファイルを一時フォルダに書き出し、FTPでカメラへアップロードした後、再起動を待つ。
        /// 一時ファイルと一時フォルダは処理の最後に削除する。
        /// </remarks>
        public override int UploadFTPInfo(System.Net.IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            //
            // FTP情報をアップロードする
            //
            int funcRet = DeviceCtrl.SUCCEED_CODE;
            bool bSuccess = true;
            ProtocolFtpExt ftpUtil = null;
            // Both paths start empty so the finally can tell whether a temporary file path was
            // ever built before it tries to delete anything.
            string savePath = string.Empty;           // ポカヨケ
            string endProcessFile = string.Empty;     // ポカヨケ

            // Set only when this method downloads the network info itself. In that case any FTP
            // port it opens is also closed in finally. With a caller-supplied camNwInfo, the port
            // state stays the caller's responsibility.
            bool bCloseWhenTimeout = false;
            int ret;
            bool bOpen;

            string userName = m_strAdminUserName;
            string password = m_strAdminPassword;
            int portNo = m_nHttpPortNo;
            // Created before the try so that the finally can still use it to close the FTP port.
            ProtocolHttp httpUtil = new ProtocolHttp(ipAddr, portNo, userName, password);

            savePath = string.Empty;
            endProcessFile = string.Empty;
            DateTime startDateTime = DateTime.Now;
            try
            {
                string[] arguments = { };
                // The temporary folder is DataPath followed by the camera address as text, so each
                // camera gets its own folder. string.Format with an empty argument array returns
                // the text as is only while it holds no braces; a brace raises FormatException,
                // which the general catch handles.
                savePath = string.Format(
                    AcCommon.SharedInstance.DataPath + @"\"
                    + AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()),
                    arguments);

                // 一時保存フォルダを作成する
                if (!System.IO.Directory.Exists(savePath))
                {
                    System.IO.Directory.CreateDirectory(savePath);
                }
                string fileName = NewSetupFileName;
                
                // カメラ設定FTP情報データファイル出力
                arguments = new string[] { };
                endProcessFile = savePath + string.Format("\\" + fileName, arguments);
                // The settings bytes are written only when no file of that name exists yet. An
                // existing file is left untouched and is what gets uploaded. A null getsyscfgData
                // produces an empty file.
                if (!System.IO.File.Exists(endProcessFile))
                {
                    System.IO.FileStream fs = new System.IO.FileStream(endProcessFile, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
                    if (null != getsyscfgData)
                    {
                        for (int i = 0; i < getsyscfgData.Length; i++)
                        {
                            fs.WriteByte(getsyscfgData[i]);
                        }
                    }
                    fs.Close();
                }

                // Without network info from the caller, the info is downloaded over HTTP first. A
                // failure aborts with DLL_ERR_DLFT_CAM before any FTP step.
                if (null == camNwInfo)
                {
                    bCloseWhenTimeout = true;
                    camNwInfo = new CamNetworkInfo();
                    funcRet = camNwInfo.DownloadNetworkInfo(httpUtil);
                    if (!DeviceCtrl.IsSuccess(funcRet))
                    {
                        throw new AdminConsoleException(
                            DeviceCtrl.MakeDllRetCode(
                            DeviceCtrl.eDllRetCode.DLL_ERR_DLFT_CAM, funcRet));
                    }

                    // If the camera reports FTP as not reachable, the port is opened over HTTP,
                    // and a failure aborts with DLL_ERR_FTP_S. A caller-supplied camNwInfo skips
                    // both the check and the opening.
                    if (!camNwInfo.CanAccessFtp) // FTPポートがOpen設定されていない
                    {
                        // ポートOpen設定
                        funcRet = OpenPort(DeviceCtrl.UriSchemes.Ftp, httpUtil, string.Empty);
                        if (!DeviceCtrl.IsSuccess(funcRet))
                        {
                            throw new AdminConsoleException(
                                DeviceCtrl.MakeDllRetCode(
                                DeviceCtrl.eDllRetCode.DLL_ERR_FTP_S, funcRet));
                        }
                    }
                }

                #region FTP情報設定アップロード処理

                // FTP　アップロード用　ネットワークポート
                ftpUtil = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);
                // Connects with the FTP port and admin credentials from the base class. A failure
                // aborts with DLL_ERR_FTP_CONNECT, and the finally still runs its cleanup.
                funcRet = ftpUtil.Connect();
                if (!ftpUtil.IsSuccess(funcRet))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_ERR_FTP_CONNECT, funcRet));
                }
                // 550 is the standard FTP reply for an unavailable file or directory. It is the
                // only change-directory failure that does not abort with DLL_ERR_FTP_CWD.
                int[] ftpfolderErr = { 550 };
                funcRet = ftpUtil.ChangeDirectory(SetupFolerName);
                if (!ftpUtil.IsSuccess(funcRet))
                {
                    if (ftpfolderErr[0] != funcRet)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_ERR_FTP_CWD, funcRet));
                    }
                    else
                    {
                        ftpUtil.Disconnect();
                    }
                }
                // The local temporary file is sent under the same name, NewSetupFileName, on the
                // camera.
                funcRet = ftpUtil.UploadFile(endProcessFile, NewSetupFileName);
                // On failure the method logs, disconnects, closes the port when CanAccessFtp is
                // false, and returns DLL_ERR_SD_C. That return value is fixed before the finally
                // runs, so later changes to funcRet there do not alter it, though the temporary
                // file is still deleted.
                if (!ftpUtil.IsSuccess(funcRet))
                {
                    object[] logArgs = { AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), funcRet };
                    AcCommon.SharedInstance.AppLog.Write(string.Format(
                        "Err: Upload the setup file. IP:{0:s} ret:={1:d}",
                        logArgs));
                    ftpUtil.Disconnect();
                    if (!camNwInfo.CanAccessFtp)
                    {
                        this.ClosePort(DeviceCtrl.UriSchemes.Ftp, httpUtil, string.Empty);
                    }
                                        
                    return DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_ERR_SD_C, funcRet);
                }
                ftpUtil.Disconnect();
                #endregion

                // After a good upload the method blocks in WaitForReboot and ignores its result.
                // That wait runs up to sixty one-second steps before the base wait, unless
                // m_IsAbort is set.
                WaitForReboot();
                funcRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_SUCCEED, DeviceCtrl.eDllErrDetail.ERR_PROTO_SUCCEED);
            }
            catch (AdminConsoleException ae)
            {
                WriteAppLog(ae);  // アプリケーションログ 詳細情報出力
                funcRet = ae.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);  // アプリケーションログ 詳細情報出力
                funcRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_ERR_CAM, DeviceCtrl.eDllErrDetail.ERR_PROTO_FAIL);
            }
            finally
            {
                // Closing the connection here as well means every exit path, including a thrown
                // exception, ends with the FTP session disconnected.
                if (null != ftpUtil)
                {
                    if (ftpUtil.IsConnected)
                    {
                        ftpUtil.Disconnect();
                    }
                }

                // Closes the port only when this method downloaded the network info, FTP was not
                // accessible, and slot 1 of m_OpenedPortStateArry marks it open. A close failure
                // replaces funcRet with DLL_ERR_FTP_E, which becomes the return value on paths
                // that reach the final return.
                if (bCloseWhenTimeout && null != camNwInfo)
                {
                    // 戻る前に、FTP接続のために開いたポートを閉じる
                    if (!camNwInfo.CanAccessFtp)
                    {
                        bOpen = m_OpenedPortStateArry[1];
                        if (true == bOpen)
                        {                           
                            ret = ClosePort(DeviceCtrl.UriSchemes.Ftp, httpUtil, string.Empty);
                            if (!DeviceCtrl.IsSuccess(ret))
                            {
                                funcRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_ERR_FTP_E, ret);
                            }
                        }
                    }
                }

                // ポカヨケ項目
                if (!string.IsNullOrEmpty(endProcessFile))
                {
                    // tmpfile 削除
                    if (System.IO.File.Exists(endProcessFile))
                    {
                        // The folder is removed only after the file was found and deleted.
                        // Directory.Delete is called without recursion, so the folder is
                        // removed only when it is empty by then.
                        System.IO.File.Delete(endProcessFile);
                        // tmpフォルダをあるかチェック
                        if (System.IO.Directory.Exists(savePath) && (System.IO.Directory.GetFileSystemEntries(savePath).Length == 0))
                        {
                            System.IO.Directory.Delete(savePath);
                        }
                    }
                }

                string result;
                if (bSuccess == DeviceCtrl.IsSuccess(funcRet))
                {
                    result = "OK";
                }
                else
                {
                    result = "NG";
                }

                TimeSpan elapsed = DateTime.Now - startDateTime;
                // The timing line covers file writing, FTP transfer, the reboot wait and cleanup,
                // and goes only to the debug output.
                Debug.WriteLine(string.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    elapsed.TotalSeconds, AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), result));
            }
            // 戻り値
            return funcRet;
        }

        /// <summary>
        /// カメラ設定2データアップロード
        /// </summary>
        /// <param name="ipAddr">デバイスのIPアドレス</param>
        /// <param name="strSetData">カメラ設定ファイルデータ文字列</param>
        /// <param name="camNwInfo">カメラのネットワーク情報</param>
        /// <returns>実行結果コード; 処理結果に対し以下のCam-Ctrl-DLL戻り値定義のいずれか。 戻り値0:正常終了以外はエラーを示す</returns>
        public override int UploadSetdata2(System.Net.IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
            //
            // カメラ設定2アップロードするCGIフォーマットを作成する
            //
            int funcRet = DeviceCtrl.SUCCEED_CODE;
            bool bSuccess = true;
            DateTime startDateTime = DateTime.Now;
            try
            {
                int[] cgiMethod = null;
                string[] cgiNameTable = null;
                string[] cgiParmTable = null;
                bool[] bRebootCgi = null;

                // Besides the three arrays, this parser returns a reboot flag per request and
                // reads camNwInfo to compare the network speed. Index i of all four arrays
                // describes the same request.
                funcRet = Setdata2ParamToUpload(strSetData, ref cgiMethod, ref cgiNameTable, ref cgiParmTable, ref bRebootCgi, camNwInfo);
                if (!DeviceCtrl.IsSuccess(funcRet))
                {
                    throw new AdminConsoleException(funcRet);
                }


                //
                // 通信クラスを作成する
                //
                string userName = m_strAdminUserName;
                string password = m_strAdminPassword;
                int portNo = m_nHttpPortNo;
                ProtocolHttp httpUtil = new ProtocolHttp(ipAddr, portNo, userName, password);

                //
                // カメラ設定アップロードする
                //
                int cgiParmCount = (null == cgiNameTable) ? 0 : cgiNameTable.Length;
                // The loop mirrors UploadSetdata1: requests go in array order, and the first
                // failure returns its DLL code after logging.
                for (int i = 0; i < cgiParmCount; i ++)
                {
                    if (1 == cgiMethod[i])
                    {
                        // HTTP POST method
                        int httpState = -1;
                        string httpRes = string.Empty;
                        funcRet = httpUtil.HttpPost(cgiNameTable[i], string.Empty, cgiParmTable[i], ref httpState, ref httpRes);
                        if (!httpUtil.IsSuccess(funcRet))
                        {
                            AcCommon.SharedInstance.AppLog.Write(string.Format(
                                "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                httpUtil.UriText, cgiNameTable[i], cgiParmTable[i], httpState, httpRes, httpUtil.LastOsError));
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_ERR_CAM, funcRet);
                        }
                        /*送信したIPアドレスに 再起動指示なら、再起動待ち実施*/
                        if (true == bRebootCgi[i])
                        {
                            // The wait follows the request that carried the flag, so later
                            // requests reach the camera only after it has had time to restart. In
                            // this class only the network speed request is flagged.
                            WaitForReboot();
                        }
                    }
                    else
                    {
                        // HTTP GET method
                        string cgiText = string.Format("{0}?{1}", cgiNameTable[i], cgiParmTable[i]);
                        WebResult webRes = httpUtil.HttpGet(cgiText, ProtocolHttp.ResponseTypes.TiString);
                        if (!httpUtil.IsSuccess(webRes.StatusCode))
                        {
                            AcCommon.SharedInstance.AppLog.Write(string.Format(
                                "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                httpUtil.UriText, cgiNameTable[i], cgiParmTable[i], webRes.StatusCode, webRes.ResponseString, httpUtil.LastOsError));
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_ERR_CAM, webRes.StatusCode);
                        }
                        /*送信したIPアドレスに 再起動指示なら、再起動待ち実施*/
                        if (true == bRebootCgi[i])
                        {
                            // The GET path applies the same reboot wait, although
                            // Setdata2ParamToUpload here builds only POST entries.
                            WaitForReboot();
                        }
                    }
                }
                // Reached only when every request, including any reboot waits, completed without
                // an error return.
                funcRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_SUCCEED, DeviceCtrl.eDllErrDetail.ERR_PROTO_SUCCEED);
            }
            catch (AdminConsoleException ae)
            {
                WriteAppLog(ae);  // アプリケーションログ 詳細情報出力
                funcRet = ae.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);  // アプリケーションログ 詳細情報出力
                funcRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_ERR_CAM, DeviceCtrl.eDllErrDetail.ERR_PROTO_FAIL);
            }
            finally
            {
                string result;
                if (bSuccess == DeviceCtrl.IsSuccess(funcRet))
                {
                    result = "OK";
                }
                else
                {
                    result = "NG";
                }

                TimeSpan elapsed = DateTime.Now - startDateTime;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    elapsed.TotalSeconds, AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), result));
            }
            return funcRet;
        }
        #endregion

        #region プロテクテッド メソッド

        #region [デバイス ファームウェア ファイルアップデート(共通関数)関連]

        /// <summary>
        /// アップデートが完了するのを待つ
        /// </summary>
        /// <param name="iPAddress">IPアドレス</param>
        /// <param name="httpPortNo">HTTPポート番号</param>
        /// <param name="userName">ログインユーザー名</param>
        /// <param name="password">ログインパスワード</param>
        /// <returns>実行結果コード; 処理結果に対し以下のCam-Ctrl-DLL戻り値定義のいずれか。 戻り値0:正常終了以外はエラーを示す</returns>
        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            //SW355 は動作が遅いので、sleep時間長めに設定
            Thread.Sleep(60 * 1000);
            // A fixed 60-second sleep always runs first and is not cut short by m_IsAbort, so a
            // firmware wait lasts at least a minute before the base check starts.
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }
        #endregion 

        /// <summary>
        /// リブートが完了するのを待つ
        /// </summary>
        /// <returns>実行結果コード; 処理結果に対し以下のCam-Ctrl-DLL戻り値定義のいずれか。 戻り値0:正常終了以外はエラーを示す</returns>
        protected override int WaitForReboot()
        {
            // Waits one second per pass for up to 60 passes, checking m_IsAbort before each sleep.
            // An abort returns a success code with eCamResSucceed at once, so the caller sees
            // success for an aborted wait as well.
            int times = 0;
            do
            {
                if (true == m_IsAbort)
                {
                    // 中断指示を受けたら、処理を終了して
                    Debug.WriteLine("再起動待ち中断(i-PROカメラ:SW355)");
                    return DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_SUCCEED, DeviceCtrl.eCamResRetKinds.eCamResSucceed);
                }
                Thread.Sleep(1000);
                times++;
            }
            while (times < 60);  /*最大daly時間待つ*/
            // Reached after about 60 seconds without an abort; the base wait's result is returned
            // unchanged.
            return base.WaitForReboot();
        }

        /// <summary>
        /// CGIパラメータ名辞書を作成する
        /// </summary>
        protected override void CreateCgiParameterNameTable()
        {
            // Builds the same parameter-name table as CamCtrlNP502, with no SW355 changes.
            base.CreateCgiParameterNameTable();
        }

        /// <summary>
        /// アップロードするCGIの順序を作成する
        /// </summary>
        protected override void CreateUploadCgiSequence()
        {
            // Builds the same upload order as CamCtrlNP502, with no SW355 changes.
            base.CreateUploadCgiSequence();
        }

        /// <summary>
        /// FTPサーバー設定情報ファイルをFTPで取得して保存する
        /// </summary>
        /// <param name="ipAddr">デバイスのIPアドレス</param>
        /// <param name="strWinSavePath">保存フォルダ名</param>
        /// <param name="strWinSaveFileName">保存するファイル名; '.dat'が付加される</param>
        /// <param name="camNwInfo">カメラのネットワーク情報; nullの場合は取得する</param>
        /// <returns>実行結果コード; 処理結果に対し以下のCam-Ctrl-DLL戻り値定義のいずれか。 戻り値0:正常終了以外はエラーを示す</returns>
        protected override int GetFTPInfo(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo)
        {
            int funcRet = DeviceCtrl.SUCCEED_CODE;
            bool bSuccess = true;
            ProtocolFtpExt ftpUtil = null;
            LogInfoFtp logInfo = null;
            // Plays the same role as bCloseWhenTimeout in UploadFTPInfo: it marks that this method
            // fetched the network info and must close any FTP port it opened.
            bool bClosePort = false;
            int ret;
            bool bOpen;

            string userName = m_strAdminUserName;
            string password = m_strAdminPassword;
            int portNo = m_nHttpPortNo;
            // Created before the try so that the finally can close the FTP port with it.
            ProtocolHttp httpUtil = new ProtocolHttp(ipAddr, portNo, userName, password);
            DateTime startDateTime = DateTime.Now;
            try
            {
                // 取得するFTPサーバー設定ファイルの情報
                logInfo = new LogInfoFtp(LogInfoFtp.UnitTypes.File, @"C:\", ".", "system.cfg", "C_Drive");

                // 保存フォルダを作成する
                if (!System.IO.Directory.Exists(strWinSavePath))
                {
                    // The caller's save folder is created when missing. The downloaded file is
                    // stored in it as strWinSaveFileName plus ".dat".
                    System.IO.Directory.CreateDirectory(strWinSavePath);
                }

                // Same port handling as UploadFTPInfo: fetch the network info when none was given,
                // and open the FTP port when CanAccessFtp is false.
                if (null == camNwInfo)
                {
                    bClosePort = true;
                    camNwInfo = new CamNetworkInfo();
                    funcRet = camNwInfo.DownloadNetworkInfo(httpUtil);
                    if (!DeviceCtrl.IsSuccess(funcRet))
                    {
                        throw new AdminConsoleException(
                            DeviceCtrl.MakeDllRetCode(
                            DeviceCtrl.eDllRetCode.DLL_ERR_DLFT_CAM, funcRet));
                    }

                    if (!camNwInfo.CanAccessFtp) // FTPポートがOpen設定されていない
                    {
                        // ポートOpen設定
                        funcRet = OpenPort(DeviceCtrl.UriSchemes.Ftp, httpUtil, string.Empty);
                        if (!DeviceCtrl.IsSuccess(funcRet))
                        {
                            throw new AdminConsoleException(
                                DeviceCtrl.MakeDllRetCode(
                                DeviceCtrl.eDllRetCode.DLL_ERR_FTP_S, funcRet));
                        }
                    }
                }

                // Connects with the FTP port and admin credentials from the base class. A failure
                // aborts with DLL_ERR_FTP_CONNECT.
                ftpUtil = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);
                funcRet = ftpUtil.Connect();
                if (!ftpUtil.IsSuccess(funcRet))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_ERR_FTP_CONNECT, funcRet));
                }
                int[] ftpfolderErr = { 550 };
                // The change-directory step runs only when DriveName is neither empty nor ".". A
                // 550 reply disconnects instead of aborting, and any other failure aborts with
                // DLL_ERR_FTP_CWD.
                if (!string.IsNullOrEmpty(logInfo.DriveName) && "." != logInfo.DriveName)
                {
                    funcRet = ftpUtil.ChangeDirectory(logInfo.DriveName);
                    if (!ftpUtil.IsSuccess(funcRet))
                    {
                        if (ftpfolderErr[0] != funcRet)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_ERR_FTP_CWD, funcRet));
                        }
                        else
                        {
                            ftpUtil.Disconnect();
                        }
                    }
                }

                // With the File unit type chosen above, the file branch runs. The folder branch
                // copies a remote folder into a subfolder named SaveFolderName under the save
                // path.
                if (LogInfoFtp.UnitTypes.Folder == logInfo.UnitType)
                {
                    // フォルダ単位でダウンロードする
                    funcRet = DownloadFtpFolder(ftpUtil, logInfo.FolderName, Path.Combine(strWinSavePath, logInfo.SaveFolderName), ftpfolderErr);
                    if (!DeviceCtrl.IsSuccess(funcRet) && ftpfolderErr[0] != DeviceCtrl.GetDllErrDetail(funcRet))
                    {
                        throw new AdminConsoleException(funcRet);
                    }
                }
                else
                {
                    // ファイル単位でダウンロードする
                    string remoteFileName = string.Format("{0}", logInfo.FileName);
                    // For a save name "cam01" the local file is "cam01.dat" inside strWinSavePath,
                    // while the remote name comes from logInfo.FileName.
                    string localFileName = string.Format("{0}.dat", strWinSaveFileName);
                    funcRet = ftpUtil.DownloadFile(remoteFileName, Path.Combine(strWinSavePath, localFileName));
                    // A failure whose error detail equals 550 is tolerated, and the method goes on
                    // to report success. Any other failure is rethrown and becomes the return
                    // code.
                    if (!ftpUtil.IsSuccess(funcRet) && ftpfolderErr[0] != DeviceCtrl.GetDllErrDetail(funcRet))
                    {
                        throw new AdminConsoleException(funcRet);
                    }
                }
                ftpUtil.Disconnect();
                funcRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_SUCCEED, DeviceCtrl.eDllErrDetail.ERR_PROTO_SUCCEED);
            }
            catch (AdminConsoleException ae)
            {
                WriteAppLog(ae);  // アプリケーションログ 詳細情報出力
                funcRet = ae.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);  // アプリケーションログ 詳細情報出力
                // Unexpected exceptions here map to DLL_ERR_GET_CAM, whereas the upload methods
                // use DLL_ERR_CAM.
                funcRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_ERR_GET_CAM, DeviceCtrl.eDllErrDetail.ERR_PROTO_FAIL);
            }
            finally
            {
                if (null != ftpUtil)
                {
                    if (ftpUtil.IsConnected)
                    {
                        ftpUtil.Disconnect();
                    }
                }

                // Same port-closing rule as in UploadFTPInfo. A close failure overrides funcRet
                // with DLL_ERR_FTP_E before the final return.
                if (bClosePort && null != camNwInfo)
                {
                    // 戻る前に、FTP接続のために開いたポートを閉じる
                    if (!camNwInfo.CanAccessFtp)
                    {
                        bOpen = m_OpenedPortStateArry[1];
                        if (true == bOpen)
                        {
                            ret = ClosePort(DeviceCtrl.UriSchemes.Ftp, httpUtil, string.Empty);
                            if (!DeviceCtrl.IsSuccess(ret))
                            {
                                funcRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_ERR_FTP_E, ret);
                            }
                        }
                    }
                }

                string result;
                if (bSuccess == DeviceCtrl.IsSuccess(funcRet))
                {
                    result = "OK";
                }
                else
                {
                    result = "NG";
                }

                TimeSpan elapsed = DateTime.Now - startDateTime;
                Debug.WriteLine(string.Format("【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}",
                    elapsed.TotalSeconds, AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), result));
            }
            return funcRet;
        }

        /// <summary>
        /// マスク領域の設定値を取得して、カメラ設定データに追加する
        /// </summary>
        /// <param name="ipAddr">デバイスのIPアドレス</param>
        /// <param name="resData">カメラ設定データ; マスク領域の設定値が末尾に追加される</param>
        /// <returns>実行結果コード; 処理結果に対し以下のCam-Ctrl-DLL戻り値定義のいずれか。 戻り値0:正常終了以外はエラーを示す</returns>
        protected override int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData)
        {
            int funcRet = DeviceCtrl.SUCCEED_CODE;
            bool bSuccess = true;
            DateTime startDateTime = DateTime.Now;
            try
            {
                string userName = m_strAdminUserName;
                string password = m_strAdminPassword;
                int portNo = m_nHttpPortNo;
                ProtocolHttp httpUtil = new ProtocolHttp(ipAddr, portNo, userName, password);
                // Requests the mask page with mask=start and reads the mask value from its script
                // text. A failing status aborts with DLL_ERR_GET_CAM carrying that status.
                WebResult webRes = httpUtil.HttpGet("/cgi-bin/image_adjust?mask=start", ProtocolHttp.ResponseTypes.TiString);
                if (!httpUtil.IsSuccess(webRes.StatusCode))
                {
                    throw new AdminConsoleException(
                        DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_ERR_GET_CAM, webRes.StatusCode));
                }

                // マスク領域の値を切り出す
                string response = webRes.ResponseString;
                string maskKeyword = "var sMaskArea=";
                // The value runs from just after "var sMaskArea=" up to the next ";". For a
                // response holding var sMaskArea="0101"; the result is "0101" with both double
                // quotes. If no ";" follows, the length is negative, Substring throws, and the
                // general catch reports it.
                int startIndex = response.IndexOf(maskKeyword, 0) + maskKeyword.Length;
                int length = response.IndexOf(";", startIndex) - startIndex;
                string maskArea = response.Substring(startIndex, length);

                // カメラ設定データの末尾に追加する
                byte[] maskData = Encoding.UTF8.GetBytes("CGI_IMAGE_ADJUST_MASKAREA," + maskArea);
                // A new array replaces the caller's reference. A null resData throws on Length and
                // ends as DLL_ERR_GET_CAM with ERR_PROTO_FAIL.
                byte[] joinedData = new byte[resData.Length + maskData.Length];
                Array.Copy(resData, 0, joinedData, 0, resData.Length);
                Array.Copy(maskData, 0, joinedData, resData.Length, maskData.Length);
                resData = joinedData;

                funcRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_SUCCEED, DeviceCtrl.eDllErrDetail.ERR_PROTO_SUCCEED);
            }
            catch (AdminConsoleException ae)
            {
                WriteAppLog(ae);  // アプリケーションログ 詳細情報出力
                funcRet = ae.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);  // アプリケーションログ 詳細情報出力
                funcRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_ERR_GET_CAM, DeviceCtrl.eDllErrDetail.ERR_PROTO_FAIL);
            }
            finally
            {
                string result;
                if (bSuccess == DeviceCtrl.IsSuccess(funcRet))
                {
                    result = "OK";
                }
                else
                {
                    result = "NG";
                }

                TimeSpan elapsed = DateTime.Now - startDateTime;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                    elapsed.TotalSeconds, AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), result));
            }
            return funcRet;
        }

        /// <summary>
        /// カメラ部データを取得する; 本機種では取得するデータはない
        /// </summary>
        /// <param name="ipAddr">デバイスのIPアドレス</param>
        /// <param name="numData">データ数</param>
        /// <param name="addData">アドレスデータ</param>
        /// <param name="sizeData">サイズデータ</param>
        /// <param name="resData">データ部</param>
        /// <returns>実行結果コード; 処理結果に対し以下のCam-Ctrl-DLL戻り値定義のいずれか。 戻り値0:正常終了以外はエラーを示す</returns>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            int funcRet = DeviceCtrl.SUCCEED_CODE;
            bool bSuccess = true;
            DateTime startDateTime = DateTime.Now;
            try
            {
                // Clears all four outputs and reports success without sending any request, so
                // callers receive null arrays rather than empty ones.
                addData = null;
                sizeData = null;
                resData = null;
                numData = null;
                funcRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_SUCCEED, DeviceCtrl.eDllErrDetail.ERR_PROTO_SUCCEED);
            }
            catch (AdminConsoleException ae)
            {
                WriteAppLog(ae);  // アプリケーションログ 詳細情報出力
                funcRet = ae.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);  // アプリケーションログ 詳細情報出力
                funcRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_ERR_GET_CAM, DeviceCtrl.eDllErrDetail.ERR_PROTO_FAIL);
            }
            finally
            {
                string result;
                if (bSuccess == DeviceCtrl.IsSuccess(funcRet))
                {
                    result = "OK";
                }
                else
                {
                    result = "NG";
                }

                TimeSpan elapsed = DateTime.Now - startDateTime;
                Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                    elapsed.TotalSeconds, AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), result));
            }
            return funcRet;
        }

        /// <summary>
        /// カメラ設定1パラメータ(CGI情報)の作成
        /// </summary>
        /// <param name="strSetData">カメラ設定ファイルデータ文字列</param>
        /// <param name="iCGIhttpMethod">各CGI httpGetMethod使用か</param>
        /// <param name="strCGIName">各CGI名</param>
        /// <param name="strCGIParm">各CGI Param</param>
        /// <returns>実行結果コード; 処理結果に対し以下のCam-Ctrl-DLL戻り値定義のいずれか。 戻り値0:正常終了以外はエラーを示す</returns>
        /// <remarks>
        /// 親クラスの同名メソッドを上書きする
        /// </remarks>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            DateTime startDateTime = DateTime.Now;
            // Starts at SUCCEED_CODE and is raised by one for each request group added. The check
            // before the output assignment reads it as that count, and it is then overwritten with
            // the success return code.
            int funcRet = DeviceCtrl.SUCCEED_CODE;
            // These three indexes are reused for every key: sourceIndex is where the key starts,
            // fromIndex where its value starts, and parmIndex the value length. The wiper section
            // below swaps the roles of parmIndex and sourceIndex.
            int parmIndex = 0;
            int sourceIndex = 0;
            int fromIndex = 0;
            int arrayCount;
            // Collects "name=value" items for one group at a time and is cleared after each group
            // becomes requests. The other three lists grow in step, one entry per request.
            List<string> strSrcCloumn = new List<string>() { }; // CGIのパラメータを作るためのデータ列
            List<int> httpGetOrPost = new List<int>() { };       // 各CGI度に　http getを使用か
            List<string> strCGIs = new List<string>() { };        // CGI名
            List<string> strCGIPms = new List<string>() { };      // CGIパラメータ

            try
            {

                //画音質データ
                arrayCount = 0;
                // Each key is searched on its own, and keys absent from the text are skipped, so a
                // partial settings text uploads only the values it contains.
                while (arrayCount < IMAGE_ADJUST_355_TBL.Length)
                {
                    sourceIndex = 0;
                    fromIndex = 0;
                    parmIndex = 0;
                    // "BW," is accepted only at the start of the text or right after a "\n". This
                    // keeps a key ending in "BW,", such as "CLBW,", from matching. The search
                    // moves on one character after each rejected hit until it finds a line-start
                    // hit or runs out of text.
                    if (IMAGE_ADJUST_355_TBL[arrayCount] == "BW,")
                    {
                        //カラー、白黒
                        while (true)
                        {
                            if (sourceIndex > strSetData.Length) 
                                break;
                            sourceIndex = strSetData.IndexOf(IMAGE_ADJUST_355_TBL[arrayCount], sourceIndex);
                            if (sourceIndex < 0)
                                break;
                            string str = (sourceIndex == 0) ? "\n" : strSetData.Substring(sourceIndex - 1, 1);
                            if (str == "\n")
                            {
                                // The key already ends with its comma, so only one more character
                                // is skipped. For a line BW,"0" followed by CR LF, fromIndex lands
                                // on the 0 and the computed length is 1, leaving out the closing
                                // quote and the CR.
                                fromIndex = sourceIndex + IMAGE_ADJUST_355_TBL[arrayCount].Length + 1;
                                parmIndex = strSetData.IndexOf("\n", fromIndex) - 2 - fromIndex;
                                // When no "\n" follows, as on the last line, IndexOf gives -1 and
                                // the length turns negative, so the closing quote marks the end
                                // instead.
                                if (parmIndex < 0)
                                    parmIndex = strSetData.IndexOf("\"", fromIndex) - fromIndex;
                                string adustStaStr = strSetData.Substring(fromIndex, parmIndex);
                                strSrcCloumn.Add
                                (
                                    string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL[arrayCount], adustStaStr)
                                );
                                break;
                            }
                            sourceIndex = sourceIndex + 1;
                        }
                        arrayCount = arrayCount + 1;
                        continue;
                    }

                    // Other keys use their first occurrence anywhere in the text, not only at a
                    // line start. The offset skips the key plus two characters: for WDR,"1"
                    // followed by CR LF, fromIndex points at the 1 and the length is 1.
                    sourceIndex = strSetData.IndexOf(IMAGE_ADJUST_355_TBL[arrayCount], 0);
                    if (sourceIndex >= 0)
                    {
                        fromIndex = sourceIndex + IMAGE_ADJUST_355_TBL[arrayCount].Length + 2;
                        parmIndex = strSetData.IndexOf("\n", fromIndex) - 2 - fromIndex;
                        if (parmIndex < 0)
                            parmIndex = strSetData.IndexOf("\"", fromIndex) - fromIndex;
                        string adustStaStr = strSetData.Substring(fromIndex, parmIndex);
                        strSrcCloumn.Add
                        (
                        string.Format("{0}={1}",IMAGE_ADJUST_PARAM_355_TBL[arrayCount], adustStaStr)
                        );

                    }
                    arrayCount = arrayCount + 1;

                }
                // A group with any value adds three POST requests: get_camdetail with
                // picture=detail, then image_adjust twice with the same joined parameters.
                if (strSrcCloumn.Count > 0)
                {
                    funcRet = funcRet + 1;
                    httpGetOrPost.Add(1);
                    strCGIs.Add(string.Format("/cgi-bin/get_camdetail"));
                    strCGIPms.Add(string.Format("picture=detail"));

                    // 画音質調整書込
                    httpGetOrPost.Add(1);
                    strCGIs.Add(string.Format("/cgi-bin/image_adjust"));
                    strCGIPms.Add(CombainCGIParms(strSrcCloumn));
                    // 画音質調整保存
                    httpGetOrPost.Add(1);
                    strCGIs.Add(string.Format("/cgi-bin/image_adjust"));
                    strCGIPms.Add(CombainCGIParms(strSrcCloumn));
                    strSrcCloumn.Clear();
                }

                //マスクデータ
                arrayCount = 0;
                // The mask table holds a single entry, so only the special branch runs. The else
                // branch would send a plain value upper-cased.
                while (arrayCount < IMAGE_ADJUST_355_TBL2.Length)
                {
                    sourceIndex = 0;
                    fromIndex = 0;
                    parmIndex = 0;
                    if (IMAGE_ADJUST_355_TBL2[arrayCount] == "CGI_IMAGE_ADJUST_MASKAREA")
                    {
                        sourceIndex = strSetData.IndexOf(IMAGE_ADJUST_355_TBL2[arrayCount], 0);
                        if (sourceIndex >= 0)
                        {
                            fromIndex = sourceIndex + IMAGE_ADJUST_355_TBL2[arrayCount].Length + 2;
                            parmIndex = strSetData.IndexOf("\n", fromIndex) - 2 - fromIndex;
                            if (parmIndex < 0)
                                parmIndex = strSetData.IndexOf("\"", fromIndex) - fromIndex;
                            string adustStaStr = strSetData.Substring(fromIndex, parmIndex);
                            StringBuilder sbTmp = new StringBuilder();
                            // A 48-character mask is read as six groups of 8 characters, each
                            // group forming one binary byte whose first character is worth 128.
                            // For example, "10000001" gives 128 + 1 = 129, written "81". The six
                            // bytes become 12 hex digits, upper-cased before sending.
                            if (adustStaStr.Length == 48)
                            {
                                int i;
                                for (i = 0; i < adustStaStr.Length; )
                                {
                                    string str = "";
                                    int value = 0;
                                    int weighted = 7;
                                    int iValue = 0;
                                    int j;
                                    for (j = 0; j < 8; j++)
                                    {
                                        str = adustStaStr.Substring(j + i, 1);
                                        // A character that is not a digit adds nothing, but its
                                        // bit weight is still used up, so it counts as a 0 bit.
                                        if (int.TryParse(str, out iValue))
                                        {
                                            value = (iValue << weighted) + value;
                                        }
                                        weighted = weighted - 1;
                                    }
                                    // Together with the later step of 7, i moves 8 characters per
                                    // group: 0, 8, 16, up to 40 for the sixth byte.
                                    i = i + 1;
                                    sbTmp.Append(string.Format("{0:x2}", value));
                                    i = i + 7;
                                }
                            }
                            else
                            {
                                // Any other length is replaced by twelve zeros, which is six zero
                                // bytes in the same hex form.
                                sbTmp.Append("000000000000");
                            }
                            string value2 = sbTmp.ToString();
                            value2 = value2.ToUpper();
                            strSrcCloumn.Add
                            (
                            string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL2[arrayCount], value2)
                            );
                        }
                    }
                    else
                    {
                        sourceIndex = strSetData.IndexOf(IMAGE_ADJUST_355_TBL2[arrayCount], 0);
                        if (sourceIndex >= 0)
                        {
                            fromIndex = sourceIndex + IMAGE_ADJUST_355_TBL2[arrayCount].Length + 2;
                            parmIndex = strSetData.IndexOf("\n", fromIndex) - 2 - fromIndex;
                            if (parmIndex < 0)
                                parmIndex = strSetData.IndexOf("\"", fromIndex) - fromIndex;
                            string value = strSetData.Substring(fromIndex, parmIndex);
                            value = value.ToUpper();
                            strSrcCloumn.Add
                            (
                            string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL2[arrayCount], value)
                            );
                        }

                    }
                    arrayCount = arrayCount + 1;

                }
                // The mask group uses the same three-request shape as the image-quality group:
                // get_camdetail, then two image_adjust posts with the same joined text.
                if (strSrcCloumn.Count > 0)
                {
                    funcRet = funcRet + 1;
                    httpGetOrPost.Add(1);
                    strCGIs.Add(string.Format("/cgi-bin/get_camdetail"));
                    strCGIPms.Add(string.Format("picture=detail"));

                    //マスク書き込み
                    httpGetOrPost.Add(1);
                    strCGIs.Add(string.Format("/cgi-bin/image_adjust"));
                    strCGIPms.Add(CombainCGIParms(strSrcCloumn));
                    // マスクデータ保存
                    httpGetOrPost.Add(1);
                    strCGIs.Add(string.Format("/cgi-bin/image_adjust"));
                    strCGIPms.Add(CombainCGIParms(strSrcCloumn));
                    strSrcCloumn.Clear();
                }

                //プライバシ－ゾーン更新
                arrayCount = 0;
                while (arrayCount < PRIVACYMODE_355_TBL.Length)
                {
                    sourceIndex = 0;
                    fromIndex = 0;
                    parmIndex = 0;
                    // The layout is the same as for the image-quality keys, with the same fallback
                    // when no "\n" follows the value.
                    sourceIndex = strSetData.IndexOf(PRIVACYMODE_355_TBL[arrayCount], 0);
                    if (sourceIndex >= 0)
                    {
                        fromIndex = sourceIndex + PRIVACYMODE_355_TBL[arrayCount].Length + 2;
                        parmIndex = strSetData.IndexOf("\n", fromIndex) - 2 - fromIndex;
                        if (parmIndex < 0)
                            parmIndex = strSetData.IndexOf("\"", fromIndex) - fromIndex;
                        string privStr = strSetData.Substring(fromIndex, parmIndex);
                        strSrcCloumn.Add
                        (
                        string.Format("{0}={1}", PRIVACYMODE_PARAM_355_TBL[arrayCount], privStr)
                        );

                    }
                    arrayCount = arrayCount + 1;

                }
                // The privacy group sends a single POST to privacymode that carries all zone
                // values found.
                if (strSrcCloumn.Count > 0)
                {
                    funcRet = funcRet + 1;
                    httpGetOrPost.Add(1);
                    strCGIs.Add(string.Format("/cgi-bin/privacymode"));
                    strCGIPms.Add(CombainCGIParms(strSrcCloumn));

                    strSrcCloumn.Clear();
                }

                //ワイパー連動時間
                parmIndex = 0;
                sourceIndex = 0;
                // Finds the first "CLBW" and skips it plus two characters, 4 + 2 = 6. Here
                // parmIndex holds the key position and sourceIndex the value length. The value
                // goes to back_focus as cl_bw=value in a request of its own.
                parmIndex = strSetData.IndexOf("CLBW", 0);
                if (parmIndex >= 0)
                {
                    fromIndex = parmIndex + 6;
                    sourceIndex = strSetData.IndexOf("\n", fromIndex) - 2 - fromIndex;
                    if (sourceIndex < 0)
                        sourceIndex = strSetData.IndexOf("\"", fromIndex) - fromIndex;
                    string clWc = strSetData.Substring(fromIndex, sourceIndex);
                    funcRet = funcRet + 1;
                    httpGetOrPost.Add(1);
                    strCGIs.Add(string.Format("/cgi-bin/back_focus"));
                    strCGIPms.Add(string.Format("cl_bw={0}", clWc));

                }

                //規定エリア設定データ
                arrayCount = 0;
                while (arrayCount < VMDAREA_355_TBL.Length)
                {
                    sourceIndex = 0;
                    fromIndex = 0;
                    parmIndex = 0;
                    sourceIndex = strSetData.IndexOf(VMDAREA_355_TBL[arrayCount], 0);
                    if (sourceIndex >= 0)
                    {
                        fromIndex = sourceIndex + VMDAREA_355_TBL[arrayCount].Length + 2;
                        parmIndex = strSetData.IndexOf("\n", fromIndex) - 2 - fromIndex;
                        if (parmIndex < 0)
                            parmIndex = strSetData.IndexOf("\"", fromIndex) - fromIndex;
                        // A computed length of 0 is replaced by 2, so two characters starting at
                        // fromIndex are sent instead of an empty value.
                        if (parmIndex == 0)
                            parmIndex = 2;
                        string vmdStr = strSetData.Substring(fromIndex, parmIndex);
                        strSrcCloumn.Add
                        (
                        string.Format("{0}={1}", VMDAREA_PARAM_355_TBL[arrayCount], vmdStr)
                        );

                    }
                    arrayCount = arrayCount + 1;

                }
                // All motion-area values found go to set_vmdarea in one POST.
                if (strSrcCloumn.Count > 0)
                {
                    funcRet = funcRet + 1;
                    httpGetOrPost.Add(1);
                    strCGIs.Add(string.Format("/cgi-bin/set_vmdarea"));
                    strCGIPms.Add(CombainCGIParms(strSrcCloumn));
                    strSrcCloumn.Clear();
                }


                // 追加したCGIの個数が１以上の場合は戻り値を設定する
                if (funcRet > 0)
                {
                    // The outputs are assigned only when at least one group was added. Otherwise
                    // the caller's arrays keep their incoming values, which are null when called
                    // from UploadSetdata1.
                    iCGIhttpMethod = httpGetOrPost.ToArray();
                    strCGIName = strCGIs.ToArray();
                    strCGIParm = strCGIPms.ToArray();
                }
                // Success is returned whether or not any group was found, including for a text
                // with none of the keys.
                funcRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_SUCCEED, DeviceCtrl.eDllErrDetail.ERR_PROTO_SUCCEED);
            }
            catch (AdminConsoleException ae)
            {
                WriteAppLog(ae);  // アプリケーションログ 詳細情報出力
                funcRet = ae.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);  // アプリケーションログ 詳細情報出力
                // A null strSetData or a Substring with a bad range throws and ends here as
                // DLL_ERR_CAM with ERR_PROTO_FAIL, leaving the output arrays untouched.
                funcRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_ERR_CAM, DeviceCtrl.eDllErrDetail.ERR_PROTO_FAIL);
            }
            finally
            {
                string result;
                bool bSuccess = true;
                if (bSuccess == DeviceCtrl.IsSuccess(funcRet))
                {
                    result = "OK";
                }
                else
                {
                    result = "NG";
                }

                TimeSpan elapsed = DateTime.Now - startDateTime;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}",
                    elapsed.TotalSeconds, result));
            }
            return funcRet;
        }

        /// <summary>
        /// カメラ設定2パラメータ(CGI情報)の作成
        /// </summary>
        /// <param name="strSetData">カメラ設定ファイルデータ文字列</param>
        /// <param name="iCGIhttpMethod">各CGI httpGetMethod使用か</param>
        /// <param name="strCGIName">各CGI名</param>
        /// <param name="strCGIParm">各CGI Param</param>
        /// <param name="breboot">再起動要求か</param>
        /// <param name="camNwInfo">カメラのネットワーク情報</param>
        /// <returns>実行結果コード; 処理結果に対し以下のCam-Ctrl-DLL戻り値定義のいずれか。 戻り値0:正常終了以外はエラーを示す</returns>
        /// <remarks>
        /// 親クラスの同名メソッドを上書きする
        /// </remarks>
        protected override int Setdata2ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo)
        {
            DateTime startDateTime = DateTime.Now;
            int funcRet = DeviceCtrl.SUCCEED_CODE;
            int sourceIndex = 0;
            int fromIndex = 0;
            int parmIndex;
            List<int> httpGetOrPost = new List<int>() { };       // 各CGI度に　http getを使用か
            List<string> strCGIs = new List<string>() { };        // CGI名
            List<string> strCGIPms = new List<string>() { };      // CGIパラメータ
            List<bool> strRebootFlag = new List<bool>() { };
            try
            {
                //通信帯域制限
                sourceIndex = 0;
                // Accepts "BWC" only at a line start and moves on one character after each
                // rejected hit. The first accepted hit skips the key plus two characters, 3 + 2 =
                // 5. Its value is posted to set_bandwidth with a false reboot flag, and the search
                // stops.
                while (sourceIndex <= strSetData.Length)
                {
                    sourceIndex = strSetData.IndexOf("BWC", sourceIndex);
                    if (sourceIndex < 0)
                        break;
                    string str = (sourceIndex == 0) ? "\n" : strSetData.Substring(sourceIndex - 1, 1);
                    if (str == "\n")
                    {
                        fromIndex = sourceIndex + 5;
                        parmIndex = strSetData.IndexOf("\n",fromIndex) - 2 -fromIndex;
                        if (parmIndex < 0)
                            parmIndex = strSetData.IndexOf("\"", fromIndex) - fromIndex;
                        string bandStr = strSetData.Substring(fromIndex, parmIndex);
                        funcRet = funcRet + 1;
                        httpGetOrPost.Add(1);
                        strCGIs.Add(string.Format("/cgi-bin/set_bandwidth"));
                        strCGIPms.Add(string.Format("bandwidth={0}", bandStr));
                        strRebootFlag.Add(false);
                        break;
                    }
                    sourceIndex = sourceIndex + 1;
                }

                //速度
                sourceIndex = 0;
                // Uses the first "SPEED" anywhere and skips it plus two characters, 5 + 2 = 7.
                // camNwInfo must be non-null when SPEED is present; otherwise the property access
                // throws and the method returns DLL_ERR_CAM with ERR_PROTO_FAIL.
                sourceIndex = strSetData.IndexOf("SPEED", 0);
                if (sourceIndex >= 0)
                {
                    fromIndex = sourceIndex + 7;
                    parmIndex = strSetData.IndexOf("\n", fromIndex) - 2 - fromIndex;
                    if (parmIndex < 0)
                        parmIndex = strSetData.IndexOf("\"", fromIndex) - fromIndex;
                    string spdStr = strSetData.Substring(fromIndex, parmIndex);
                    // A request is added only when the value differs, as text, from the camera's
                    // current speed. Such a request is flagged, so UploadSetdata2 waits for a
                    // reboot after sending it.
                    if (spdStr != camNwInfo.GetNetworkSpeed)
                    {
                        funcRet = funcRet + 1;
                        httpGetOrPost.Add(1);
                        strCGIs.Add(string.Format("/cgi-bin/network"));
                        strCGIPms.Add(string.Format("speed={0}", spdStr));
                        strRebootFlag.Add(true);
                    }
                }

                //追加したCGIの個数が１以上の場合は戻り値を設定する
                if (funcRet > 0)
                {
                    // The four outputs are assigned together, so index i of breboot always belongs
                    // to the request at index i of the other arrays.
                    iCGIhttpMethod = httpGetOrPost.ToArray();
                    strCGIName = strCGIs.ToArray();
                    strCGIParm = strCGIPms.ToArray();
                    breboot = strRebootFlag.ToArray();
                }
                funcRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_SUCCEED, DeviceCtrl.eDllErrDetail.ERR_PROTO_SUCCEED);
            }
            catch (AdminConsoleException ae)
            {
                WriteAppLog(ae);  // アプリケーションログ 詳細情報出力
                funcRet = ae.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);  // アプリケーションログ 詳細情報出力
                funcRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.eDllRetCode.DLL_ERR_CAM, DeviceCtrl.eDllErrDetail.ERR_PROTO_FAIL);
            }
            finally
            {
                string result;
                bool bSuccess = true;
                if (bSuccess == DeviceCtrl.IsSuccess(funcRet))
                {
                    result = "OK";
                }
                else
                {
                    result = "NG";
                }

                TimeSpan elapsed = DateTime.Now - startDateTime;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}",
                    elapsed.TotalSeconds, result));
            }
            return funcRet;
        }


        #region プロテクテッド メソッド
        // NP502Baseクラスのメンバを隠蔽しないように、SW355新規のメンバにより以下のメソッドは、再度上書きする

        /// <summary>
        /// 入力音声感度設定の値辞書を作成する
        /// </summary>
        protected override void CreateDeviceValTableAudioSens()
        {

            base.CreateDeviceValTableAudioSens();
        }

        /// <summary>
        /// Jpegサイズの値辞書を作成する
        /// </summary>
        protected override void CreateDeviceValTableJpegResolution()
        {
            base.CreateDeviceValTableJpegResolution();
        }

        /// <summary>
        /// Mpeg４サイズの値辞書を作成する
        /// </summary>
        protected override void CreateDeviceValTableMpegResolution()
        {
            base.CreateDeviceValTableMpegResolution();
        }

        /// <summary>
        /// MPEG 転送優先モードの値辞書を作成する
        /// </summary>
        protected override void CreateDeviceValTableMpegTransmissionPriority()
        {
            // Maps list index to device value one to one, 0 to 0 and 1 to 1. Any table already
            // stored under eTransmitPriority is replaced; otherwise the table is added.
            Dictionary<int, object> dicTmp = new Dictionary<int, object>();
            dicTmp.Add((int)0, 0);
            dicTmp.Add((int)1, 1);
            if (true == m_DeviceValTable.ContainsKey((int)DeviceCtrl.eCamKinds.eTransmitPriority))
            {
                m_DeviceValTable[(int)DeviceCtrl.eCamKinds.eTransmitPriority] = dicTmp;
            }
            else
            {
                m_DeviceValTable.Add((int)DeviceCtrl.eCamKinds.eTransmitPriority,dicTmp);
            }
        }

        /// <summary>
        /// MPEG フレーム数の値辞書を作成する
        /// </summary>
        protected override void CreateDeviceValTableMpegFramerate()
        {
            // Maps list index to the frame-rate text sent to the camera. Index 3 gives "7.5" and
            // index 7 gives "30"; eight entries cover indices 0 to 7. The values are strings,
            // which also carries the fractional 7.5. An existing eFrameSend table is replaced;
            // otherwise the table is added.
            Dictionary<int, object> dicTmp = new Dictionary<int, object>();
            dicTmp.Add((int)0, "1");
            dicTmp.Add((int)1, "3");
            dicTmp.Add((int)2, "5");
            dicTmp.Add((int)3, "7.5");
            dicTmp.Add((int)4, "10");
            dicTmp.Add((int)5, "15");
            dicTmp.Add((int)6, "20");
            dicTmp.Add((int)7, "30");

            if (true == m_DeviceValTable.ContainsKey((int)DeviceCtrl.eCamKinds.eFrameSend))
            {
                m_DeviceValTable[(int)DeviceCtrl.eCamKinds.eFrameSend] = dicTmp;
            }
            else
            {
                m_DeviceValTable.Add((int)DeviceCtrl.eCamKinds.eFrameSend, dicTmp);
            }
        }

        /// <summary>
        /// MPEG 回線速度の値辞書を作成する
        /// </summary>
        protected override void CreateDeviceValTableMpegBandwidth()
        {
            base.CreateDeviceValTableMpegBandwidth();
        }

        /// <summary>
        /// VMD感度の値辞書を作成する
        /// </summary>
        protected override void CreateDeviceValTableVmdDetectSensitive()
        {
            base.CreateDeviceValTableVmdDetectSensitive();
        }

        #endregion

        /// <summary>
        /// Mpegの設定のCGIコンテンツを作成する
        /// </summary>
        /// <param name="deviceProperty">デバイスのプロパティ</param>
        /// <param name="strCGITexts">CGIコンテンツ</param>
        /// <returns>実行結果コード; 処理結果に対し以下のCam-Ctrl-DLL戻り値定義のいずれか。 戻り値0:正常終了以外はエラーを示す</returns>
        protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            PropCamera tDeviceProperty = (PropCamera)deviceProperty;

            // MP4のパラメーターの指定?
            if (false == tDeviceProperty.UploadTargetFlag[(int)AcDocument.PropCamera.ePropertyKinds.eKindMpegSendMode])
            {
                // When the send mode is not marked for upload, nothing is added and the base MPEG
                // CGI building is skipped entirely.
                return DeviceCtrl.SUCCEED_CODE;
            }
            int iMpeg4SendMode = (int)tDeviceProperty.GetValue((int)AcDocument.PropCamera.ePropertyKinds.eKindMpegSendMode);

            //h264を標準送信データの種類に指定したら、CGIパス変更ある
            if (0 == iMpeg4SendMode)
            {
                // Send mode 0 rewrites the shared CGI-name and parameter-name tables before the
                // base builds its text, so the base emits H.264 names. The tables stay rewritten
                // on this instance for any later use.
                ChangeToMpegH264CGI();
            }
            return base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);
        }

        /// <summary>
        /// Mpeg2の設定のCGIコンテンツを作成する
        /// </summary>
        /// <param name="deviceProperty">デバイスのプロパティ</param>
        /// <param name="strCGITexts">CGIコンテンツ</param>
        /// <returns>実行結果コード; 処理結果に対し以下のCam-Ctrl-DLL戻り値定義のいずれか。 戻り値0:正常終了以外はエラーを示す</returns>
        protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            PropCamera tDeviceProperty = (PropCamera)deviceProperty;

            //MP4のパラメーターの指定?
            if (false == tDeviceProperty.UploadTargetFlag[(int)AcDocument.PropCamera.ePropertyKinds.eKindMpegSendMode])
            {
                return DeviceCtrl.SUCCEED_CODE;
            }
            int iMpeg4SendMode = (int)tDeviceProperty.GetValue((int)AcDocument.PropCamera.ePropertyKinds.eKindMpegSendMode);

            //h264を標準送信データの種類に指定したら、CGIパス変更ある
            if (0 == iMpeg4SendMode)
            {
                // The second stream goes through the same switch. ChangeToMpegH264CGI writes the
                // same entries each time, so calling it from both methods leaves the tables in the
                // same state.
                ChangeToMpegH264CGI();
            }
            return base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);
        }

        /// <summary>
        /// JPEG 撮像モードのCGIコンテンツを作成する
        /// </summary>
        /// <param name="deviceProperty">デバイスのプロパティ</param>
        /// <param name="strCGITexts">CGIコンテンツ</param>
        /// <returns>実行結果コード; 処理結果に対し以下のCam-Ctrl-DLL戻り値定義のいずれか。 戻り値0:正常終了以外はエラーを示す</returns>
        protected override int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // bRet is fixed at true, so each "bRet ==" test below amounts to the tested condition
            // being true.
            Boolean bRet = true;
            string str;
            int ret;
            CGIText cgiText;
            PropCamera tDeviceProperty = (PropCamera)deviceProperty;

            //JPEG画像解像度のパラメーターの指定?
            if (false == tDeviceProperty.UploadTargetFlag[(int)PropCamera.ePropertyKinds.eKindJpegResol])
            {
                return DeviceCtrl.SUCCEED_CODE;
            }
            // A model that does not support the JPEG resolution property gets no CGI text and a
            // success code.
            if (false == tDeviceProperty.IsSupportProperty(tDeviceProperty.ModelNo, (int)PropCamera.ePropertyKinds.eKindJpegResol))
            {
                return DeviceCtrl.SUCCEED_CODE;
            }
            int iOrignalJpegRes = (int)tDeviceProperty.GetValue((int)PropCamera.ePropertyKinds.eKindJpegResol);

            // 接続先の設定情報を取得する
            WebResult webRetCur = m_HttpUtil.HttpGet("/cgi-bin/setdata", ProtocolHttp.ResponseTypes.TiString);
            // m_HttpUtil must already be connected to the camera. A failing status is thrown as
            // AdminConsoleException with the raw status, and this method has no catch, so the
            // exception reaches the caller.
            if (false == m_HttpUtil.IsSuccess(webRetCur.StatusCode))
            {
                //接続OKであるので、ここには来ないはず
                throw new AdminConsoleException(webRetCur.StatusCode);
            }

            //現在の撮像モードを切り出す
            string originalParamStr = webRetCur.ResponseString;
            {
                string targetKeyword;
                targetKeyword = "IMAGESELECT,\"";
                // If IMAGESELECT has a value, request 0 is compared with "1.3m" and request 1 with
                // "3m" as a case-insensitive prefix. A current "3M..." with request 1 returns
                // without adding CGI. For other requests the compared text is empty, IndexOf
                // returns 0, and the method returns early as well.
                string modelName = GetKeywordString(targetKeyword, originalParamStr, true);
                if (false == string.IsNullOrEmpty(modelName))
                {
                    string deviceOrigModelName;
                    if (0 == iOrignalJpegRes)
                    {
                        deviceOrigModelName = "1.3m";
                    }
                    else if (1 == iOrignalJpegRes)
                    {
                        deviceOrigModelName = "3m";
                    }
                    else
                    {
                        deviceOrigModelName = string.Empty;
                    }

                    // 撮像モードが同じなら、設定しない
                    if (0 == modelName.IndexOf(deviceOrigModelName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return DeviceCtrl.SUCCEED_CODE;
                    }
                }
            }

            // 撮像モードによる、エラーチェック
            if (1 == iOrignalJpegRes)
            {
                // The conflict checks run only when the request is 1. Request 0 goes straight to
                // building the parameters.
                WebResult webRetTmp;

                // SDカード画像配信
                webRetTmp = m_HttpUtil.HttpGet("/admin/setup_sdcard.html", ProtocolHttp.ResponseTypes.TiString);
                if (false == m_HttpUtil.IsSuccess(webRetTmp.StatusCode))
                {
                    //接続OKであるので、ここには来ないはず
                    throw new AdminConsoleException(webRetTmp.StatusCode);
                }
                // Each setting is read from the page's script text, stripped of ";" and quotes,
                // and parsed as an integer; a value that fails to parse stays 0 and counts as
                // disabled. A missing keyword returns JPEG_CHECK_VALUE_NOT_FOUND as a plain 16,
                // not a DLL return code.
                str = FindKeywordByHtmlText(webRetTmp.ResponseString, "var giUseSd =");
                if (bRet == string.IsNullOrEmpty(str))
                {
                    return JPEG_CHECK_VALUE_NOT_FOUND;
                }
                str = str.Replace(";", string.Empty);
                str = str.Replace("\"", string.Empty);
                int tmp = 0;
                int.TryParse(str, out tmp);
                if (1 == tmp)
                {
                    str = FindKeywordByHtmlText(webRetTmp.ResponseString, "var gsSdMode =");
                    if (bRet == string.IsNullOrEmpty(str))
                    {
                        return JPEG_CHECK_VALUE_NOT_FOUND;
                    }
                    // For SD delivery, the resolution is checked only when the SD mode text
                    // contains "local". A value of 320 there returns JPEG_RESOLUTION_CONFLICT as a
                    // plain 17.
                    if (str.IndexOf("local", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        str = FindKeywordByHtmlText(webRetTmp.ResponseString, "var sResolution =");
                        if (bRet == string.IsNullOrEmpty(str))
                        {
                            return JPEG_CHECK_VALUE_NOT_FOUND;
                        }
                        str = str.Replace(";", string.Empty);
                        str = str.Replace("\"", string.Empty);
                        tmp = 0;
                        int.TryParse(str, out tmp);
                        if (320 == tmp)
                        {
                            return JPEG_RESOLUTION_CONFLICT;
                        }
                    }
                }

                // FTP定期画像送信
                webRetTmp = m_HttpUtil.HttpGet("/admin/setup_tcftp.html", ProtocolHttp.ResponseTypes.TiString);
                if (false == m_HttpUtil.IsSuccess(webRetTmp.StatusCode))
                {
                    //接続OKであるので、ここには来ないはず
                    throw new AdminConsoleException(webRetTmp.StatusCode);
                }
                str = FindKeywordByHtmlText(webRetTmp.ResponseString, "var iTimerCtr =");
                if (bRet == string.IsNullOrEmpty(str))
                {
                    return JPEG_CHECK_VALUE_NOT_FOUND;
                }
                str = str.Replace(";", string.Empty);
                str = str.Replace("\"", string.Empty);
                tmp = 0;
                int.TryParse(str, out tmp);
                // Timed FTP sending conflicts only when it is enabled and iResolution parses to
                // 320.
                if (1 == tmp)
                {
                    str = FindKeywordByHtmlText(webRetTmp.ResponseString, "var iResolution =");
                    if (bRet == string.IsNullOrEmpty(str))
                    {
                        return JPEG_CHECK_VALUE_NOT_FOUND;
                    }
                    str = str.Replace(";", string.Empty);
                    str = str.Replace("\"", string.Empty);
                    tmp = 0;
                    int.TryParse(str, out tmp);
                    if (320 == tmp)
                    {
                        return JPEG_RESOLUTION_CONFLICT;
                    }
                }

                // アラーム時のFTP画像送信
                webRetTmp = m_HttpUtil.HttpGet("/cgi-bin/get_alarm", ProtocolHttp.ResponseTypes.TiString);
                if (false == m_HttpUtil.IsSuccess(webRetTmp.StatusCode))
                {
                    //接続OKであるので、ここには来ないはず
                    throw new AdminConsoleException(webRetTmp.StatusCode);
                }
                str = FindKeywordByHtmlText(webRetTmp.ResponseString, "var iFtpAlarm =");
                if (bRet == string.IsNullOrEmpty(str))
                {
                    return JPEG_CHECK_VALUE_NOT_FOUND;
                }
                str = str.Replace(";", string.Empty);
                str = str.Replace("\"", string.Empty);
                tmp = 0;
                int.TryParse(str, out tmp);
                // Alarm FTP sending conflicts only when it is enabled and sResolution parses to
                // 320.
                if (1 == tmp)
                {
                    str = FindKeywordByHtmlText(webRetTmp.ResponseString, "var sResolution =");
                    if (bRet == string.IsNullOrEmpty(str))
                    {
                        return JPEG_CHECK_VALUE_NOT_FOUND;
                    }
                    str = str.Replace(";", string.Empty);
                    str = str.Replace("\"", string.Empty);
                    tmp = 0;
                    int.TryParse(str, out tmp);
                    if (320 == tmp)
                    {
                        return JPEG_RESOLUTION_CONFLICT;
                    }
                }

                // システム設定→HTTP配信設定の優先度
                //
                webRetTmp = m_HttpUtil.HttpGet("/admin/setup_system.html", ProtocolHttp.ResponseTypes.TiString);
                if (false == m_HttpUtil.IsSuccess(webRetTmp.StatusCode))
                {
                    //接続OKであるので、ここには来ないはず
                    throw new AdminConsoleException(webRetTmp.StatusCode);
                }
                string targetString;
                targetString = FindKeywordByHtmlText(webRetTmp.ResponseString, "var sPriority =");
                if (bRet == string.IsNullOrEmpty(targetString))
                {
                    return JPEG_CHECK_VALUE_NOT_FOUND;
                }
                targetString = targetString.Replace(";", string.Empty);
                targetString = targetString.Replace("\"", string.Empty);
                tmp = 0;
                int.TryParse(targetString, out tmp);
                // When sPriority parses to 1, any skind containing "jpeg" counts as a conflict,
                // without a resolution check.
                if (1 == tmp)
                {
                    string targetStr = FindKeywordByHtmlText(webRetTmp.ResponseString, "var skind =");
                    if (bRet == string.IsNullOrEmpty(targetStr))
                    {
                        return JPEG_CHECK_VALUE_NOT_FOUND;
                    }
                    if (targetStr.IndexOf("jpeg", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        return JPEG_RESOLUTION_CONFLICT;
                    }
                }
            }

            // JPEGサイズのパラメータ作成
            str = string.Empty;
            // Two texts are appended in order: the JPEG resolution with the fixed argument 1 on
            // the general CGI, then the capture mode with the requested value on the set-picture
            // CGI. A CreateCGIParm failure is returned before its own text is added, though a
            // resolution text already in the list stays there.
            ret = CreateCGIParm(eCamParamKinds.CamParmJpegResolution, 1, ref str);
            if (DeviceCtrl.SUCCEED_CODE != ret)
            {
                return ret;
            }
            cgiText = new CGIText();
            cgiText.CGIName = GetCgiName(DEV_GENERAL_CGI_KIND);
            cgiText.CGIParm = str;
            strCGITexts.Add(cgiText);

            // JPEG撮像モードのパラメータ作成
            str = string.Empty;
            ret = CreateCGIParm(eCamParamKinds.CamParmJpegImageCaptureMode, iOrignalJpegRes, ref str);
            if (DeviceCtrl.SUCCEED_CODE != ret)
            {
                return ret;
            }
            cgiText = new CGIText();
            cgiText.CGIName = GetCgiName((int)eCamCgiKind.CamCgiSetPicture);
            cgiText.CGIParm = str;
            strCGITexts.Add(cgiText);

            return DeviceCtrl.SUCCEED_CODE;
        }

        /// <summary>
        /// 規定領域のCGIコンテンツを作成する
        /// </summary>
        /// <param name="deviceProperty">デバイスのプロパティ</param>
        /// <param name="strCGITexts">CGIコンテンツ</param>
        /// <returns>実行結果コード; 処理結果に対し以下のCam-Ctrl-DLL戻り値定義のいずれか。 戻り値0:正常終了以外はエラーを示す</returns>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            Boolean bRet = true;
            PropCamera tDeviceProperty = (PropCamera)deviceProperty;

            // 規定領域情報のパラメーターの指定?
            if (false == tDeviceProperty.UploadTargetFlag[(int)AcDocument.PropCamera.ePropertyKinds.eKindVmdSns])
            {
                // Nothing is added unless the VMD sensitivity property is both marked for upload
                // and set to true.
                return DeviceCtrl.SUCCEED_CODE;
            }
            if (false == (Boolean)tDeviceProperty.GetValue((int)AcDocument.PropCamera.ePropertyKinds.eKindVmdSns))
            {
                return DeviceCtrl.SUCCEED_CODE;
            }

            string strCGIParm = null;
            int iRet = DeviceCtrl.SUCCEED_CODE;
            List<string> lstSrcCgiParms = new List<string>();

            // 規定領域の最大数
            int iCount = tDeviceProperty.GetMaximumPropertyItemCount((int)PropCamera.ePropertyKinds.eKindAreaSetVmdPosition);

            // 規定領域座標
            if (bRet == tDeviceProperty.IsSupportProperty(tDeviceProperty.ModelNo, (int)PropCamera.ePropertyKinds.eKindAreaSetVmdPosition))
            {
                strCGIParm = null;

                // 規定領域？
                if (0 < iCount)
                {
                    // 0オリジン
                    int i;
                    AlarmVmdArea vmdArea;
                    // Areas are read with the 0-based index i - 1 but passed to CreateCGIParm with
                    // the 1-based i, so the first area becomes area number 1. Null entries are
                    // skipped without stopping the loop.
                    for (i = 1; (i - 1) < iCount; i++)
                    {
                        object vmdAreaArray = tDeviceProperty.GetValue((int)PropCamera.ePropertyKinds.eKindAreaSetVmdPosition, i - 1);
                        if (null != vmdAreaArray)
                        {
                            vmdArea = (AlarmVmdArea)vmdAreaArray;
                            iRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric, i, vmdArea.PosTopLeft.X, ref strCGIParm);
                            if (DeviceCtrl.SUCCEED_CODE != iRet)
                            {
                                // A failed parameter stops the loop, and the check after it
                                // returns that code without adding any CGI text.
                                break;
                            }
                            lstSrcCgiParms.Add(strCGIParm);

                            iRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric, i, vmdArea.PosTopLeft.Y, ref strCGIParm);
                            if (DeviceCtrl.SUCCEED_CODE != iRet)
                            {
                                break;
                            }
                            lstSrcCgiParms.Add(strCGIParm);

                            iRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric, i, vmdArea.PosBottomRight.X, ref strCGIParm);
                            if (DeviceCtrl.SUCCEED_CODE != iRet)
                            {
                                break;
                            }
                            lstSrcCgiParms.Add(strCGIParm);

                            iRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric, i, vmdArea.PosBottomRight.Y, ref strCGIParm);
                            if (DeviceCtrl.SUCCEED_CODE != iRet)
                            {
                                break;
                            }
                            lstSrcCgiParms.Add(strCGIParm);
                        }
                    }
                    if (DeviceCtrl.SUCCEED_CODE != iRet)
                    {
                        return iRet;
                    }
                }
            }   // 規定領域座標の指定

            // アラーム情報の指定
            if (bRet == tDeviceProperty.IsSupportProperty(tDeviceProperty.ModelNo, (int)PropCamera.ePropertyKinds.eKindAlarm))
            {
                strCGIParm = null;

                // 規定領域ごとの検知状態
                bool bVmdChecked;
                int i = 0;
                if (0 < iCount)
                {
                    // States are read with the 0-based i and numbered i + 1. Each boolean is sent
                    // as 1 or 0.
                    for (i = 0; i < iCount; )
                    {
                        object vmdState = tDeviceProperty.GetValue((int)PropCamera.ePropertyKinds.eKindAlarm, i);

                        if (null != vmdState)
                        {
                            bVmdChecked = (bool)vmdState;
                            iRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdState, DeviceCtrl.eValueKinds.eValNumeric, i + 1, bVmdChecked ? 1 : 0, ref strCGIParm);
                            if (DeviceCtrl.SUCCEED_CODE != iRet)
                            {
                                break;
                            }
                            lstSrcCgiParms.Add(strCGIParm);
                        }
                        i = i + 1;
                    }
                    if (DeviceCtrl.SUCCEED_CODE != iRet)
                    {
                        return iRet;
                    }
                }
                // The sensitivity is read once from index 0. The check sits inside the alarm
                // support check, so it is sent only when alarms are supported too.
                if (bRet == tDeviceProperty.IsSupportProperty(tDeviceProperty.ModelNo, (int)PropCamera.ePropertyKinds.eKindDetectSens))
                {
                    // 検知感度
                    object vmdSnsVal = tDeviceProperty.GetValue((int)PropCamera.ePropertyKinds.eKindDetectSens, 0);
                    if (null != vmdSnsVal)
                    {
                        strCGIParm = null;
                        iRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive, (int)vmdSnsVal, ref strCGIParm);
                        if (DeviceCtrl.SUCCEED_CODE != iRet)
                        {
                            return iRet;
                        }
                        lstSrcCgiParms.Add(strCGIParm);
                    }
                }
            }   // アラーム情報の指定

            //CGI作成  
            CGIText cgiText = new CGIText();
            // One CGI text is always added at the end, even when no parameter was produced; in
            // that case it carries the joined text of an empty list.
            cgiText.CGIName = GetCgiName(DEV_VMD_CGI_KIND);
            cgiText.CGIParm = CombainCGIParms(lstSrcCgiParms);
            strCGITexts.Add(cgiText);
            // iRet holds a success code here, because every failing path has already returned.
            return iRet;
        }
       #endregion

        #region プライベート メソッド
        /// <summary>
        /// H.264 用のCGI名・CGIパラメータ名に切り替える
        /// </summary>
        private void ChangeToMpegH264CGI()
        {
            // Overwrites entries in the instance tables m_CgiNameTable and
            // m_UploadCgiParmNameTable rather than building new ones, so later CGI texts from this
            // instance use the H.264 names. Each format keeps one {0} slot for the value:
            // "h264_quality={0}" with 2 gives h264_quality=2.
            m_CgiNameTable[(int)DeviceCtrl.eEnvTableKinds.ENV_SET_H264_NAME] = "set_h264";
            m_CgiNameTable[(int)DeviceCtrl.eEnvTableKinds.ENV_SET_H264_NAME_2] = "set_h264_2";

            // /cgi-bin/setdata
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode2] = "h264_rtsp_mode2={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegQuality] = "h264_quality={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegTransmit] = "h264_transmit={0}";             //MP4送信間隔
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegResolution] = "h264_resolution={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegBandwidth] = "h264_bandwidth={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegIvop] = "h264_Ivop={0}";
            
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
        }

        #endregion
    }
}
