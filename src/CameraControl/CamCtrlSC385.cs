/*
 * Controls one camera model on top of CamCtrlNP502. It turns a settings text into ordered HTTP CGI
 * requests and sends them, moves the settings file to and from the camera over FTP, reads mask and
 * cam_evr data out of CGI responses, and adjusts CGI name, parameter-name and value tables held by
 * the instance. Uploads run in two steps: a Setdata*ParamToUpload builder scans the text with the
 * static key/parameter table pairs and returns parallel arrays, and the matching UploadSetdata*
 * method sends those arrays in order, stopping at the first failure and waiting for a reboot where
 * an entry is flagged. The FTP methods open the camera's FTP port over HTTP when they had to look
 * up the network state themselves, and close it again in their finally blocks. Shared instance
 * state includes m_IsAbort, which is polled during reboot waits, m_GetCamEvrProcCnt, which picks
 * the cam_evr block to read, and the CGI tables that ChangeToMpegH264CGI rewrites for the h264
 * CGIs.
 */
namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    using AcCommon;
    using AcDocument;
    using AcProtocol;
    using AcRecCamCtrl;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// カメラ製品ごとの操作設定クラス
    /// SC385用のカメラ設定情報の操作を行うクラス
    /// (CamCtrlNP502クラスを継承している)
    /// </summary>
    public class CamCtrlSC385 : CamCtrlNP502
    {
        // カメラ個別設定用コマンドテーブル
        // 固有機能
        static private string[] SET_CAMFUNC_385_TBL = new string[] {
        "PREHOME",
        "PREAUTO",
        "PRESELF",
        "PREIMHOLD",
        "ZOOM",
        "PTZDPMODE",
        "PTZTILT",
        "PTZENDLESS",
        "STABILIZER",
        };

        // 固有パラメータ
        static private string[] SET_CAMFUNC_PARAM_385_TBL = new string[] {
        "hp",
        "atmode",
        "selfreturn",
        "imghold",
        "elzoom",
        "ptz_display",
        "tlimit",
        "endless",
        "stabilizer",
        };

        // 基本設定用コマンドテーブル
        static private string[] SET_BASIC_385_TBL = new string[] {
        "TIMEDISP",
        "OSDPOSI",
        "OSDSIZE",
        "OSDNAMEDISP",
        "OSDNAME",
        "BRIGHTNESSDISP",
        "UPSIDEDOWN",
        };

        /// <summary>
        /// Parallel to SET_BASIC_385_TBL: entry i here is the CGI parameter name sent for the
        /// setting key at entry i there, so both arrays must keep the same order and length (seven
        /// each). The other key/parameter table pairs in this class follow the same index pairing,
        /// for example nine entries each for the camera-function pair.
        /// </summary>
        static private string[] SET_BASIC_PARAM_385_TBL = new string[] {
        "time_display",
        "display_place",
        "display_size",
        "camid_display",
        "camid",
        "bright_disp",
        "upsidedown",
        };

        // 画像関連設定用コマンドテーブル(共通)
        static private string[] IMAGE_ADJUST_385_TBL = new string[] {
        "WHITEBAL",
        "APERTURE",
        "SENSITIVITY",
        "BLC",
        "ALCELC",
        "MEGASD",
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
        /// Eighteen names matched by index to IMAGE_ADJUST_385_TBL. The key "BW," keeps its comma,
        /// so Setdata1ParamToUpload handles it separately: it accepts only a match at the start of
        /// a line and skips one character after the key instead of two. Its value goes out as
        /// black_white.
        /// </summary>
        static private string[] IMAGE_ADJUST_PARAM_385_TBL = new string[] {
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
        /// <summary>
        /// Single-entry key table for the privacy mask setting. Setdata1ParamToUpload converts the
        /// value found after this key into hexadecimal instead of copying it as it stands.
        /// </summary>
        static private string[] IMAGE_ADJUST_385_TBL2 = new string[] {
        "CGI_IMAGE_ADJUST_MASKAREA",
        };
        /// <summary>
        /// Parameter name paired with the mask key. It already contains "mask=set&amp;", so after
        /// the usual "name=value" formatting the request carries mask=set together with
        /// maskarea=&lt;hex digits&gt;.
        /// </summary>
        static private string[] IMAGE_ADJUST_PARAM_385_TBL2 = new string[] {
        "mask=set&maskarea",
        };

        // 動体検知設定用コマンドテーブル
        static private string[] VMDAREA_385_TBL = new string[] {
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
        "PRENO",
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
        /// Thirty names paired by index with VMDAREA_385_TBL: four corner coordinates for each of
        /// four areas, four thresholds, the PRENO slot, four states, four sensitivities and
        /// suspend_ld. The PRENO slot already holds the complete text "preno=0" and is added as it
        /// stands, without any lookup in the settings text.
        /// </summary>
        static private string[] VMDAREA_PARAM_385_TBL = new string[] {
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
        "preno=0",
        "area1_state",
        "area2_state",
        "area3_state",
        "area4_state",
        "area_sens",
        "area_sens2",
        "area_sens3",
        "area_sens4",
        "suspend_ld",
        };

        /// <summary>FTPサーバー上の保存フォルダ名</summary>
        protected string m_SetupFolerName;
        /// <summary>アップロード時に保存する新しい設定ファイル名</summary>
        protected string m_NewSetupFileName;

        #region プロパティ
        /// <summary>
        /// Model number this class reports in place of the base class value.
        /// </summary>
        public override int ModelNo { get { return 56; } }

        /// <summary>現在のカメラ情報設定ファイル名取得</summary>
        public string CurSetupFileName { get { return m_CurSetupFileName; } }

        /// <summary>FTPサーバー上の保存フォルダ名取得</summary>
        public string SetupFolerName { get { return m_SetupFolerName; } }

        /// <summary>アップロード時に保存する新しい設定ファイル名</summary>
        public string NewSetupFileName { get { return m_NewSetupFileName; } }

        #endregion
        #region 初期化
        /// <summary>コンストラクタ</summary>
        public CamCtrlSC385()
        {
            // Default name under which UploadFTPInfo writes the settings file, both in the local
            // temporary folder and on the camera.
            m_NewSetupFileName = "sc385setup.dat";
            // Remote folder that UploadFTPInfo changes into before it writes; the C# literal is
            // the drive path with one trailing backslash.
            m_SetupFolerName = "C:\\";
        }
        #endregion

        #region 公開メソッド
        /// <summary>カメラ設定情報のダウンロード</summary>
        /// 渡された引数を設定し、FTPを使用し設定値ファイルをダウンロードする
        /// 【戻り値】int:DLLエラーコード
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            // The current settings file name doubles as the local save name; the call is otherwise
            // the same as in the three-argument overload below.
            string strSaveFileName = m_CurSetupFileName;
            return DownloadSetupFile_Multi(ipAddr, strWinSavePath, strSaveFileName, false);
        }

        /// <summary>カメラ設定情報のダウンロード(保存ファイル名を指定)</summary>
        /// FTPを使用し設定値ファイルをダウンロードする
        /// 【戻り値】int:DLLエラーコード
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            // Same call as the two-argument overload, except that the caller chooses the local
            // file name.
            return DownloadSetupFile_Multi(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }

        /// <summary>
        /// 付加情報設定1アップロード
        /// 渡された引数から各パラメータを作成し、付加情報設定1をアップロードする
        /// 各項目が存在しない場合は、転送されない
        /// </summary>
        /// 【戻り値】int:DLLエラーコード
        public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
        {
            // Builds parallel method, name and parameter arrays from the settings text with
            // Setdata1ParamToUpload, then sends them in array order over one ProtocolHttp object.
            // The first failed request ends the loop and returns RET_ERR_NO_RESPONSE_FROM_DEVICE
            // combined with the protocol result; requests already sent stay applied on the camera.
            // The finally block only writes the elapsed time and OK/NG to the debug output.
            int iRetc = 0;
            WebResult cgiHttpState = null;
            string strCGIName = null;
            DateTime dtMethodIn = DateTime.Now;

            try
            {
                int[] aryHttpMethod = null;
                string[] aryCGIName = null;
                string[] aryCGIParm = null;
                // A failed build is wrapped in an AdminConsoleException, and the catch block below
                // returns its ErrorCode after logging.
                iRetc = Setdata1ParamToUpload(strSetData, ref aryHttpMethod, ref aryCGIName, ref aryCGIParm); // setdataの値を分割
                if (!DeviceCtrl.IsSuccess(iRetc)) { throw new AdminConsoleException(iRetc); } // パラメータ作成失敗

                string userName = m_strAdminUserName; string password = m_strAdminPassword; int httpPortNo = m_nHttpPortNo;
                ProtocolHttp proHttp = new ProtocolHttp(ipAddr, httpPortNo, userName, password);
                // The count comes from the name array, while the method and parameter arrays are
                // indexed with the same i, so the builder must return three arrays of equal
                // length.
                int iCGICount = aryCGIName.Length;

                // Entries are sent strictly in list order. Setdata1ParamToUpload relies on this
                // when it places a get_camdetail request directly before the image_adjust
                // requests.
                for (int i = 0; i < iCGICount; i++)
                {
                    // HTTP POST通信処理
                    if (aryHttpMethod[i] == (int)DeviceCtrl.eCGIhttpMethod.Post)
                    {
                        // HttpPost fills state and wResult by reference so that both can be logged
                        // on failure; -1 and an empty text are what get logged if the call leaves
                        // them unchanged.
                        int state = -1;
                        string wResult = string.Empty;
                        iRetc = proHttp.HttpPost(aryCGIName[i], string.Empty, aryCGIParm[i], ref state, ref wResult);
                        if (!proHttp.IsSuccess(iRetc))
                        {
                            // The log line holds the URI, CGI name, parameters, HTTP state,
                            // response text and last OS error. The method then returns without
                            // sending the remaining entries.
                            object[] objArry = { proHttp.UriText, aryCGIName[i], aryCGIParm[i],
                                state, wResult, proHttp.LastOsError };
                            SharedInstance.AppLog.Write(
                                string.Format(
                                "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", objArry));

                            // 返却コード変換: CGIﾘｸｴｽﾄ失敗
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_NO_RESPONSE_FROM_DEVICE, iRetc);
                        }
                    }
                    // HTTP GET通信処理
                    else
                    {
                        // GET entries carry their parameters in the query string. For example, the
                        // name "/cgi-bin/x" with the parameter "a=1" becomes "/cgi-bin/x?a=1".
                        strCGIName = string.Format("{0}?{1}", aryCGIName[i], aryCGIParm[i]);
                        cgiHttpState = proHttp.HttpGet(strCGIName, ProtocolHttp.ResponseTypes.text);
                        // For GET, success is judged by the WebResult status code; the POST branch
                        // above instead tests the return code of HttpPost.
                        if (!proHttp.IsSuccess(cgiHttpState.StatusCode))
                        {
                            object[] objArry = { proHttp.UriText, aryCGIName[i], aryCGIParm[i],
                                cgiHttpState.StatusCode, cgiHttpState.ResponseString, proHttp.LastOsError };

                            SharedInstance.AppLog.Write(
    string.Format(
    "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", objArry));

                            // 返却コード変換: CGIﾘｸｴｽﾄ失敗
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_NO_RESPONSE_FROM_DEVICE, cgiHttpState.StatusCode);
                        }
                    }
                }

                // Reached only when every entry was sent without failure; both halves of the DLL
                // code are RET_ERR_ALL_SUCCEED.
                iRetc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_ALL_SUCCEED, DeviceCtrl.RET_ERR_ALL_SUCCEED);
            }
            catch (AdminConsoleException ace)
            {
                // Errors raised on purpose in the try block already carry their final DLL code,
                // which is returned unchanged after logging.
                WriteAppLog(ace);
                iRetc = ace.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                // Any other exception is reported as no response from the device, with the
                // internal-error detail.
                iRetc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_NO_RESPONSE_FROM_DEVICE, DeviceCtrl.RET_ERR_DLL_INTERNAL_ERROR);
            }
            finally
            {
                string wResult;
                // The OK/NG text only feeds the timing line below and does not change the returned
                // code.
                if (DeviceCtrl.IsSuccess(iRetc))
                    wResult = "OK";
                else
                    wResult = "NG";

                var wTime = DateTime.Now - dtMethodIn;
                System.Diagnostics.Debug.WriteLine(
                    string.Format("【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    wTime.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), wResult));
            }

            return iRetc;
        }

        /// <summary>FTPサーバー設定アップロード</summary>
        /// 渡された引数の設定データをFTPでカメラに書き込む
        /// 実行後にリブートを待つ
        /// 【戻り値】int:DLLエラーコード
        public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            // Writes getsyscfgData to a temporary file under SharedInstance.DataPath in a folder
            // named after the address, makes sure the camera's FTP port is reachable, uploads the
            // file into SetupFolerName as NewSetupFileName, and then waits for the camera to
            // reboot. When camNwInfo is null, the method reads the network info itself and may
            // open the FTP port; only in that case can the finally block close the port again. The
            // finally block also disconnects FTP and removes the temporary file, and then the
            // folder if it is empty.
            int iRetc = 0;
            FileStream fs = null;
            ProtocolFtpExt proFtp = null;
            bool bOpenedFtpPortEnabled = false;
            string tmpfolder = string.Empty;
            string tmpfile = string.Empty;

            string userName = m_strAdminUserName; string password = m_strAdminPassword; int httpPortNo = m_nHttpPortNo;

            // One HTTP object serves the network-info download and the port open and close calls.
            // It is created before the try block so that it is still available in finally.
            ProtocolHttp proHttp = new ProtocolHttp(ipAddr, httpPortNo, userName, password);

            DateTime dtMethodIn = DateTime.Now;

            try
            {
                // 設定ファイル書込
                // 下記手順を実施します
                // １．取得した設定データをPCに一時ファイルとして保存する
                // ２．カメラの設定フォルダへ移動する
                // ３．PCに保存した設定ファイルを書き込む
                //      書き込む設定ファイル名：NewSetupFileName
                // ４．リブートを待つ

                // 書込元一時ファイルを用意する
                object[] objArry = new object[]{} ;
                // The folder path is the data path, a backslash, and the address text from
                // ConvertIp.ToString, so each camera gets its own folder.
                tmpfolder = string.Format(SharedInstance.DataPath + @"\" + ConvertIp.ToString(ipAddr.GetAddressBytes()), objArry);
                if( ! Directory.Exists(tmpfolder))
                {
                    Directory.CreateDirectory(tmpfolder);
                }
                objArry = new object[] {};
                tmpfile = tmpfolder + string.Format(@"\" + NewSetupFileName, objArry);
                // Bytes are written only when no file of that name exists yet; an existing file is
                // kept and is the one uploaded. A null getsyscfgData produces an empty file.
                if (!File.Exists(tmpfile))
                {
                    fs = new FileStream(tmpfile, FileMode.Create, FileAccess.ReadWrite);
                    if( null != getsyscfgData)
                    {
                        for (int i = 0; i < getsyscfgData.Length; i++)
                        {
                            fs.WriteByte(getsyscfgData[i]);
                        }
                    }
                    fs.Close();
                }

                // A non-null camNwInfo means the caller has already handled the port, so this
                // block is skipped and the port close in finally is skipped as well.
                if (null == camNwInfo)
                {
                    // The flag is set before anything can fail, so the finally block knows this
                    // call did its own port lookup.
                    bOpenedFtpPortEnabled = true; // 呼び出し側でポート変更していない場合

                    // ネットワーク情報取得でポート開状態取得
                    camNwInfo = new CamNetworkInfo();
                    iRetc = camNwInfo.DownloadNetworkInfo(proHttp);
                    if (!DeviceCtrl.IsSuccess(iRetc))
                    {
                        throw new AdminConsoleException(
                            DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_DOWNLOAD_INFO_FAILED,
                            iRetc));
                    }
                    // The port is opened only when the downloaded info reports FTP as not
                    // reachable; the finally block reads the same CanAccessFtp property before
                    // deciding to close it.
                    if (!camNwInfo.CanAccessFtp)  // FTPポートを開く
                    {
                        iRetc = OpenPort(DeviceCtrl.UriSchemes.Ftp, proHttp, string.Empty);

                        if (!DeviceCtrl.IsSuccess(iRetc))
                        {
                            throw new AdminConsoleException(
                                DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_FTP_FUNC_DISABLED, iRetc));
                        }
                    }
                }

                // FTP uses the FtpPortNo, AdminUserName and AdminPassword properties, while the
                // HTTP object above was built from the m_ fields.
                proFtp = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword); // FTPプロトコルオブジェクト作成
                iRetc = proFtp.Connect(); // 機器へ接続
                if (!proFtp.IsSuccess(iRetc))
                { 
                    throw new AdminConsoleException(
                        DeviceCtrl.MakeDllRetCode(5009, iRetc));
                }

                // FTP reply 550 from the folder change is tolerated. Any other failure aborts with
                // RET_ERR_NO_PRREV_OPERATION, while a 550 disconnects and lets the method go on to
                // the upload step.
                int[] iFToExclusion = new int[1] { 550 };
                iRetc = proFtp.ChangeDirectory(this.SetupFolerName); // 設定フォルダへ移動
                if (!proFtp.IsSuccess(iRetc))
                { // FTPプロトコル戻り値チェック
                    if (iRetc != iFToExclusion[0])
                    {
                        throw new AdminConsoleException(
                            DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_NO_PRREV_OPERATION, iRetc));
                    }
                    proFtp.Disconnect();
                }

                // The local temporary file is sent under the same name, NewSetupFileName, into the
                // folder selected above.
                iRetc = proFtp.UploadFile(tmpfile, NewSetupFileName); // 設定ファイル書き込み
                if (!proFtp.IsSuccess(iRetc))
                { // FTPプロトコル戻り値チェック
                    // On an upload failure, the address and return code are logged, and the value
                    // returned combines 7046 with the protocol code. That value is fixed when the
                    // return statement runs, so later assignments to iRetc in the finally block do
                    // not change what the caller receives.
                    objArry = new object[] { ConvertIp.ToString(ipAddr.GetAddressBytes()), iRetc };
                    SharedInstance.AppLog.Write(
                        string.Format(
                        "Err: Upload the setup file. IP:{0:s} ret:={1:d}", objArry));
                    proFtp.Disconnect();

                    // This path closes the FTP port when FTP was not accessible beforehand. The
                    // finally block may then try to close it again.
                    if (!camNwInfo.CanAccessFtp)
                    {
                        ClosePort(DeviceCtrl.UriSchemes.Ftp, proHttp, string.Empty);
                    }

                    return DeviceCtrl.MakeDllRetCode(7046, iRetc);
                }

                proFtp.Disconnect();

                // リブート待ち
                WaitForReboot();
                // The return value of WaitForReboot is not read here; the code is set to success
                // once the wait returns, whether it ran out or was aborted.
                iRetc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_ALL_SUCCEED, DeviceCtrl.RET_ERR_ALL_SUCCEED);
            }
            catch (AdminConsoleException ace)
            {
                WriteAppLog(ace);
                iRetc = ace.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                // Unexpected exceptions map to no response from the device with the internal-error
                // detail, the same as in the Setdata upload methods.
                iRetc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_NO_RESPONSE_FROM_DEVICE, DeviceCtrl.RET_ERR_DLL_INTERNAL_ERROR);
            }
            finally
            {
                // FTPの接続を切る
                if ((null != proFtp) && (proFtp.IsConnected == true))
                {
                    proFtp.Disconnect();
                }

                // The port is closed only when all of these hold: this call fetched the network
                // info itself, that info reported FTP as not reachable, and
                // m_OpenedPortStateArry[1] is true. A failed close replaces iRetc with
                // RET_ERR_CLOSE_PORT_STATE_FAILED, even after a successful upload.
                if ((bOpenedFtpPortEnabled)
                && (null != camNwInfo) && (!camNwInfo.CanAccessFtp))
                {
                    bool bFtpPortStateRet = m_OpenedPortStateArry[1];
                    if (bFtpPortStateRet == true)
                    {   // 事前ポートオープンしたのでポートクローズ
                        int iClosePortRetC = ClosePort(DeviceCtrl.UriSchemes.Ftp, proHttp, string.Empty);
                        if (!DeviceCtrl.IsSuccess(iClosePortRetC))
                        { // Httpプロトコル戻り値チェック
                            iRetc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_CLOSE_PORT_STATE_FAILED, iClosePortRetC);
                        }
                    }
                }

                // 一時ファイルが残っている場合は削除する
                if (!string.IsNullOrEmpty(tmpfile) && File.Exists(tmpfile))
                {
                    File.Delete(tmpfile);
                    // The folder check runs only after the file was deleted here; if the file was
                    // never there, the folder is left as it is.
                    if (Directory.Exists(tmpfolder) && (Directory.GetFileSystemEntries(tmpfolder).Length == 0))
                    {
                        // Directory.Delete without the recursive flag needs the folder to be empty,
                        // so a folder that still holds anything is left in place.
                        Directory.Delete(tmpfolder);
                    }
                }

                string wResult;
                if (DeviceCtrl.IsSuccess(iRetc))
                    wResult = "OK";
                else
                    wResult = "NG";

                var wTime = DateTime.Now - dtMethodIn;
                System.Diagnostics.Debug.WriteLine(
                    string.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    wTime.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), wResult));
            }

            return iRetc;
        }

        /// <summary>
        /// 付加情報設定2アップロード
        /// 渡された引数から各パラメータを作成し、付加情報設定2をアップロードする
        /// 各項目が存在しない場合は、転送されない
        /// </summary>
        /// 【戻り値】int:DLLエラーコード
        public override int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
            // Works like UploadSetdata1, with two differences. The builder also returns a
            // per-entry reboot flag, and it uses camNwInfo to leave out a speed change that
            // matches the current speed. After a flagged entry is sent, WaitForReboot runs before
            // the next entry, so later requests reach the restarted camera.
            int iRetc = 0;
            DateTime dtMethodIn = DateTime.Now;

            try
            {
                int[] aryHttpMethod = null;
                string[] aryCGIName = null;
                string[] aryCGIParm = null;
                bool[] aryReboot = null;

                iRetc = Setdata2ParamToUpload(strSetData, ref aryHttpMethod,
                    ref aryCGIName, ref aryCGIParm, ref aryReboot, camNwInfo);

                if (!DeviceCtrl.IsSuccess(iRetc))
                { // パラメータ作成失敗
                    throw new AdminConsoleException(iRetc);
                }

                // GET/POST通信処理
                // 機器への送信([/cgi-bin]から始まる文字列)の作成・CGI送信 ⇒ 値書込み
                string userName = m_strAdminUserName; string password = m_strAdminPassword; int httpPortNo = m_nHttpPortNo;
                ProtocolHttp proHttp = new ProtocolHttp(ipAddr, httpPortNo, userName, password);
                // When the builder finds nothing, it leaves aryCGIName null; the count then
                // becomes 0 and the method reports success without sending anything.
                int iCGICount = (null == aryCGIName) ? 0 : aryCGIName.Length;
                WebResult wHttpState = null;

                for (int i = 0; i < iCGICount; i++)
                {
                    if (aryHttpMethod[i] == (int)DeviceCtrl.eCGIhttpMethod.Post)
                    {
                        int state = -1;
                        string wResult = string.Empty;
                        iRetc = proHttp.HttpPost(aryCGIName[i], string.Empty, aryCGIParm[i], ref state, ref wResult);

                        if (!proHttp.IsSuccess(iRetc))
                        {
                            object[] objArry = { proHttp.UriText, aryCGIName[i], aryCGIParm[i],
                                state, wResult, proHttp.LastOsError };

                            SharedInstance.AppLog.Write(
    string.Format(
    "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", objArry));

                            // 返却コード変換: CGIﾘｸｴｽﾄ失敗
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_NO_RESPONSE_FROM_DEVICE, iRetc);
                        }

                        // リブートが必要な場合は待機する
                        if (aryReboot[i] == true)
                        {
                            // Only the speed entry is built with this flag set; the bandwidth
                            // entry is queued with false.
                            WaitForReboot();
                        }

                    }
                    else
                    {
                        string strCGI = string.Format("{0}?{1}", aryCGIName[i], aryCGIParm[i]);
                        wHttpState = proHttp.HttpGet(strCGI, ProtocolHttp.ResponseTypes.text);

                        if (!proHttp.IsSuccess(wHttpState.StatusCode))
                        {
                            object[] objArry = { proHttp.UriText, aryCGIName[i], aryCGIParm[i],
                                wHttpState.StatusCode, wHttpState.ResponseString, proHttp.LastOsError };

                            SharedInstance.AppLog.Write(
    string.Format(
    "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", objArry));

                            // 返却コード変換: CGIﾘｸｴｽﾄ失敗
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_NO_RESPONSE_FROM_DEVICE, wHttpState.StatusCode);
                        }

                        // リブートが必要な場合は待機する
                        if (aryReboot[i] == true)
                        {
                            WaitForReboot();
                        }

                    }
                }
                // Success is reported only after every entry was sent and every flagged reboot
                // wait returned.
                iRetc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_ALL_SUCCEED, DeviceCtrl.RET_ERR_ALL_SUCCEED);
            }
            catch (AdminConsoleException ace)
            {
                WriteAppLog(ace);
                iRetc = ace.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                iRetc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_NO_RESPONSE_FROM_DEVICE, DeviceCtrl.RET_ERR_DLL_INTERNAL_ERROR);
            }
            finally
            {
                string wResult;
                if (DeviceCtrl.IsSuccess(iRetc))
                    wResult = "OK";
                else
                    wResult = "NG";

                var wTime = DateTime.Now - dtMethodIn;
                System.Diagnostics.Debug.WriteLine(
                    string.Format("【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    wTime.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), wResult));
            }

            return iRetc;
        }
        #endregion

        #region 内部メソッド
        /// <summary>カメラファームウェアアップデート完了待機</summary>
        /// 一分待ってから基底の完了待機を行う
        protected override int WaitForEndofUpdateFirmware(
                IPAddress iPAddress,
                int httpPortNo,
                string userName,
                string password)
        {
            // 一分だけ待つ
            Thread.Sleep(60000);
            // The fixed 60000 ms sleep above always runs first and cannot be aborted. Only after
            // it does the base class wait for the update to finish, using the same address and
            // credentials.
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }

        /// <summary>
        /// カメラ再起動待ち（処理中断可能な待機処理）
        /// </summary>
        /// <returns>中断時は中断コード、それ以外は基底の再起動待ちの結果</returns>
        protected override int WaitForReboot()
        {
            // 遅めのリブート時間に合わせて一秒毎に中断を確認する
            const int nIntervalMs = 1000;
            // The cast applies to the 60000 ms total before the division, so 60000 / 1000 gives 60
            // rounds of a one-second sleep, and the abort flag is polled about once per second for
            // a minute.
            int nWaitInterval = (int)TimeSpan.FromSeconds(60).TotalMilliseconds / nIntervalMs;
            for (int i = 0; i < nWaitInterval; i++)
            {
                // m_IsAbort is read on every round. Once it is set, the method returns at once
                // with RET_ERR_ABORT_BY_UI as the detail and skips the base wait.
                if(true == m_IsAbort )
                {
                    System.Diagnostics.Debug.WriteLine("再起動待ち中断(i-PROカメラ:SC385)");
                    return DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_ALL_SUCCEED, DeviceCtrl.RET_ERR_ABORT_BY_UI);
                }
                Thread.Sleep(nIntervalMs);
            }

            // After a full minute without an abort, the base class's own reboot wait runs, so the
            // total wait is sixty seconds plus whatever the base takes.
            return base.WaitForReboot();
        }
        /// <summary>カメラ情報設定代替項目情報テーブル作成</summary>
        protected override void CreateCgiParameterNameTable()
        {
            // No model-specific parameter names are added; the table built by the base class is
            // used unchanged.
            base.CreateCgiParameterNameTable();
            return;
        }

        /// <summary>CGI順序テーブル作成</summary>
        protected override void CreateUploadCgiSequence()
        {
            // The upload order stays the one built by the base class.
            base.CreateUploadCgiSequence();
            return;
        }
        /// <summary>ファイル名、FTP設定取得</summary>
        /// カメラの設定ファイルをFTPでダウンロードする
        /// 【戻り値】int:DLLエラーコード
        protected override int GetFTPInfo(IPAddress ipAddr,
                string strWinSavePath, string strWinSaveFileName, 
                CamNetworkInfo camNwInfo)
        {
            // Downloads the camera's settings file over FTP into strWinSavePath as
            // <strWinSaveFileName>.dat. Port handling matches UploadFTPInfo: with a null
            // camNwInfo, the method reads the network info, opens the FTP port if needed and
            // closes it again in finally. FTP reply 550 is tolerated both on the drive change and
            // on the download, so a 550 from the download still ends in success.
            int iRetc = 0;
            ProtocolFtpExt proFtp = null;
            LogInfoFtp wLogInfoFtp = null;

            int[] aryFtpReturnCodeEx = null;

            bool bOpenedFtpPortEnabled = false;
            string httpMMPW = m_strAdminPassword;
            string httpMMUS = m_strAdminUserName;
            int httpPortNo = m_nHttpPortNo;

            string strFarHostPath = string.Empty;
            string strFarFileName = string.Empty;

            ProtocolHttp proHttp = new ProtocolHttp(ipAddr, httpPortNo, httpMMUS, httpMMPW);
            DateTime dtMethodIn = DateTime.Now;
            try
            {
                // SC385の設定データはFTPサーバのCドライブ直下のsystem.cfg
                wLogInfoFtp = new LogInfoFtp(LogInfoFtp.UnitTypes.File, "C:\\", ".", "system.cfg", "C_Drive");

                // The local folder is created up front so that the download has a place to write
                // to.
                if (!Directory.Exists(strWinSavePath))
                {
                    Directory.CreateDirectory(strWinSavePath);
                }

                if (null == camNwInfo)
                {
                    // As in UploadFTPInfo, this marks that the port lookup, and any port opened
                    // here, belong to this call.
                    bOpenedFtpPortEnabled = true;
                    camNwInfo = new CamNetworkInfo();
                    iRetc = camNwInfo.DownloadNetworkInfo(proHttp);
                    if (!DeviceCtrl.IsSuccess(iRetc))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_DOWNLOAD_INFO_FAILED, iRetc));
                    }

                    if (!camNwInfo.CanAccessFtp)  // FTPポートを開く
                    {
                        iRetc = OpenPort(DeviceCtrl.UriSchemes.Ftp, proHttp, string.Empty);

                        if (!DeviceCtrl.IsSuccess(iRetc))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_FTP_FUNC_DISABLED, iRetc));
                        }
                    }
                }

                proFtp = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword); // FTPプロトコルオブジェクト作成
                iRetc = proFtp.Connect(); // 機器へ接続
                if (!proFtp.IsSuccess(iRetc))
                { // FTPプロトコル戻り値チェック
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5009, iRetc));
                }

                // 550 is the only FTP reply this method treats as not being an error.
                aryFtpReturnCodeEx = new int[1] { 550 };

                // The directory change is skipped when DriveName is empty or "."; a 550 reply from
                // it disconnects instead of aborting.
                if (!string.IsNullOrEmpty(wLogInfoFtp.DriveName) && ("." != wLogInfoFtp.DriveName) )
                {
                    iRetc = proFtp.ChangeDirectory(wLogInfoFtp.DriveName);
                    if (!proFtp.IsSuccess(iRetc))
                    {
                        if (iRetc != aryFtpReturnCodeEx[0])
                        {
                            // FTPプロトコル戻り値チェック
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_NO_PRREV_OPERATION, iRetc));
                        }
                        else
                        {
                            proFtp.Disconnect();
                        }
                    }
                }

                // The descriptor above is built with UnitTypes.File. The folder branch would
                // download a whole remote folder into a subfolder named SaveFolderName.
                if (LogInfoFtp.UnitTypes.Folder == wLogInfoFtp.UnitType) // FTPサーバのフォルダが指定された場合
                {
                    iRetc = DownloadFtpFolder(proFtp, wLogInfoFtp.FolderName, 
                        Path.Combine(strWinSavePath, wLogInfoFtp.SaveFolderName), 
                        aryFtpReturnCodeEx);

                    // For a folder, either success or a DLL code whose detail is 550 counts as
                    // done; anything else is rethrown with the same code.
                    if ( (DeviceCtrl.IsSuccess(iRetc)) 
                        || (550 == DeviceCtrl.GetDllErrDetail(iRetc)) )
                    {
                        // Done
                    }
                    else
                    {
                        throw new AdminConsoleException(iRetc);
                    }

                }
                else
                {
                    // カメラの設定ファイルをダウンロード
                    strFarHostPath = string.Format("{0}", wLogInfoFtp.FileName);
                    // The local name always gets ".dat" appended, whatever the remote name is. For
                    // example, strWinSaveFileName "cam01" gives "cam01.dat" inside strWinSavePath.
                    strFarFileName = string.Format("{0}.dat", strWinSaveFileName);

                    iRetc = proFtp.DownloadFile(strFarHostPath, Path.Combine(strWinSavePath, strFarFileName));

                    // The download counts as failed only when the call is not a success and its
                    // detail is not 550.
                    if (!proFtp.IsSuccess(iRetc) && (550 != DeviceCtrl.GetDllErrDetail(iRetc)))
                    { // FTPプロトコル戻り値チェック
                        throw new AdminConsoleException(iRetc);
                    }
                }

                proFtp.Disconnect();


                iRetc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_ALL_SUCCEED, DeviceCtrl.RET_ERR_ALL_SUCCEED);
            }
            catch (AdminConsoleException ace)
            {
                WriteAppLog(ace);
                iRetc = ace.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                // Here, unexpected exceptions map to RET_ERR_FTP_DOWNLOAD_FAILED with the
                // internal-error detail, unlike the upload methods, which use
                // RET_ERR_NO_RESPONSE_FROM_DEVICE.
                iRetc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_FTP_DOWNLOAD_FAILED, DeviceCtrl.RET_ERR_DLL_INTERNAL_ERROR);
            }
            finally
            {
                {// FTPの接続を切る
                    if ((null != proFtp) && (proFtp.IsConnected == true))
                    {
                        proFtp.Disconnect();
                    }
                }

                // The same three conditions as in UploadFTPInfo decide whether this call closes
                // the FTP port; a failed close overrides the result code.
                if ((bOpenedFtpPortEnabled)
                    && (null != camNwInfo) && (!camNwInfo.CanAccessFtp))
                {
                    bool bFtpPortStateRet = m_OpenedPortStateArry[1];
                    if (bFtpPortStateRet == true)
                    {   // 事前ポートオープンしたのでポートクローズ
                        int iClosePortRetC = ClosePort(DeviceCtrl.UriSchemes.Ftp, proHttp, string.Empty);
                        if (!DeviceCtrl.IsSuccess(iClosePortRetC))
                        { // Httpプロトコル戻り値チェック
                            iRetc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_CLOSE_PORT_STATE_FAILED, iClosePortRetC);
                        }
                    }
                }

                string wResult;
                if (DeviceCtrl.IsSuccess(iRetc))
                    wResult = "OK";
                else

                    wResult = "NG";

                var wTime = DateTime.Now - dtMethodIn;
                System.Diagnostics.Debug.WriteLine(
                    string.Format("【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}",
                    wTime.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), wResult));
            }

            return iRetc;
        }

        /// <summary>
        /// カメラ設定情報のマスク値データを取得
        /// </summary>
        /// 【戻り値】int:DLLエラーコード
        protected override int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData)
        {
            // Requests /cgi-bin/image_adjust?mask=start and takes the value of "var sMaskArea=" up
            // to the next ';' from the response. It prefixes that value with
            // "CGI_IMAGE_ADJUST_MASKAREA," and appends the UTF-8 bytes of the result to resData.
            // The prefix is the same key that Setdata1ParamToUpload searches for in its mask step.
            int iRetc = 0;
            WebResult wHttpState = null;

            DateTime dtStart = DateTime.Now; // 処理時間測定用の時刻記録です
            try
            {
                // HTTP GET通信処理
                string userName = m_strAdminUserName; string password = m_strAdminPassword; int httpPortNo = m_nHttpPortNo;
                ProtocolHttp proHttp = new ProtocolHttp(ipAddr, httpPortNo, userName, password);

                wHttpState = proHttp.HttpGet(@"/cgi-bin/image_adjust?mask=start", ProtocolHttp.ResponseTypes.text);

                if (!proHttp.IsSuccess(wHttpState.StatusCode))
                {
                    // An HTTP failure is reported as RET_ERR_FTP_DOWNLOAD_FAILED, with the status
                    // code as the detail.
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_FTP_DOWNLOAD_FAILED, wHttpState.StatusCode));
                }

                // 該当するCGI応答データ取得
                const string cstringDataKeyward = "var sMaskArea="; // 取得項目

                string strResBuffer = string.Copy(wHttpState.ResponseString);
                int ByteIndex = 0;

                Encoding enc = Encoding.UTF8;

                // マスク値データ文字列を取得
                ByteIndex = strResBuffer.IndexOf(cstringDataKeyward, 0);

                int iValLength = 0;
                // 14 is the length of "var sMaskArea=", so iValStart points at the first character
                // after the '='. For example, with the keyword at index 100, the value starts at
                // 114 and runs up to, but not including, the next ';'.
                int iValStart = ByteIndex + 14; // "var sMaskArea="の長さ
                iValLength = (strResBuffer.IndexOf(";", iValStart) - iValStart); // ";"までの文字列の長さ

                string strSetValue = strResBuffer.Substring(iValStart, iValLength); // 値部分

                string strParams = "CGI_IMAGE_ADJUST_MASKAREA," + strSetValue;

                // The UTF-8 byte count can exceed the string length when the text holds multi-byte
                // characters; the array is sized by bytes, not characters.
                int iLength = enc.GetByteCount(strParams); // UTF-8に変換したときのbyte数
                byte[] wBinParams = new byte[iLength];
                wBinParams = enc.GetBytes(strParams); // UTF-8でbyte変換

                // 項目分の長さだけ既存の配列を拡張
                byte[] wResBinData = new byte[resData.Length + wBinParams.Length];
                // The existing bytes are copied first and the new line after them. For example, 10
                // existing bytes and a 30-byte line give a 40-byte array with the line at offsets
                // 10 to 39. A null resData throws here and is reported through the generic catch.
                for (int i = 0; i < resData.Length; i++)
                {
                    wResBinData[i] = resData[i];
                }
                for (int i = 0; i < wBinParams.Length; i++)
                {
                    wResBinData[resData.Length + i] = wBinParams[i];
                }
                // The caller's reference is replaced by the new, longer array; the old array is
                // not modified.
                resData = wResBinData;

                iRetc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_ALL_SUCCEED, DeviceCtrl.RET_ERR_ALL_SUCCEED);
            }
            catch (AdminConsoleException ace)
            {
                WriteAppLog(ace);
                iRetc = ace.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                iRetc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_FTP_DOWNLOAD_FAILED, DeviceCtrl.RET_ERR_DLL_INTERNAL_ERROR);
            }
            finally
            {
                string wResult;
                if (DeviceCtrl.IsSuccess(iRetc))
                    wResult = "OK";
                else

                    wResult = "NG";

                var wTime = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(
                    string.Format("【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                    wTime.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), wResult));
            }

            return iRetc;
        }


        /// <summary>
        /// カメラ設定情報のカメラ部データを取得(cam_evr)
        /// </summary>
        /// 【戻り値】int:DLLエラーコード
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            // Reads one block of camera data per call through /cgi-bin/cam_evr. m_GetCamEvrProcCnt
            // picks the block: PropCameraSC385.CamEvrAddrSizeGet turns the counter into the
            // address and size text sent in the query. While the counter is below 140, the method
            // sets m_GetCamEvrProcFlg and fills the four ref arrays; at 140 or above, it clears
            // the flag and returns success without a request. This method does not change the
            // counter.
            int iRetc = 0;
            WebResult wHttpState = null;

            DateTime dtStart = DateTime.Now; // 処理時間測定用の時刻記録です
            try
            {
                // HTTP GET通信処理
                ProtocolHttp proHttp = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);

                if (m_GetCamEvrProcCnt < 140)
                {
                    m_GetCamEvrProcFlg = true;

                    PropCameraSC385 wPropCameraSC385 = new PropCameraSC385();
                    string strGetHex = null;
                    string strGetSize = null;
                    bool bRet = wPropCameraSC385.CamEvrAddrSizeGet(
                        m_GetCamEvrProcCnt, ref strGetHex, ref strGetSize);
                    if (!bRet)
                    {
                        // A counter value the lookup cannot resolve aborts the call, with the
                        // counter itself as the error detail.
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_FTP_DOWNLOAD_FAILED, m_GetCamEvrProcCnt));
                    }

                    // The address and size go into the query as they are. For example, "1A" and
                    // "10" give /cgi-bin/cam_evr?mode=re&add=1A&size=10.
                    string strCGIurl = string.Format(@"/cgi-bin/cam_evr?mode=re&add={0}&size={1}",
                        strGetHex, strGetSize);

                    wHttpState = proHttp.HttpGet(strCGIurl, ProtocolHttp.ResponseTypes.text);

                    if (!proHttp.IsSuccess(wHttpState.StatusCode))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_FTP_DOWNLOAD_FAILED, wHttpState.StatusCode));
                    }

                    // 該当するCGI応答データ取得
                    string strResBuffer = string.Copy(wHttpState.ResponseString);

                    int ByteIndex = 0;
                    int wLen = 0;

                    Encoding enc = Encoding.UTF8;

                    ByteIndex = strResBuffer.IndexOf("var sAddress", 0);
                    int iValLength = 0;
                    // 16 is the length of "var sAddress" plus four more characters before the
                    // value; the value ends at the next double quote.
                    int iValStart = ByteIndex + 16; // 値の先頭位置
                    iValLength = (strResBuffer.IndexOf('\"', iValStart) - iValStart); // '"'までの文字列の長さ
                    ushort uValue;
                    // The address text is parsed as hexadecimal into 16 bits; for example, "01A0"
                    // gives 0x01A0, which is 416.
                    uValue = (ushort)Int16.Parse(strResBuffer.Substring(iValStart, iValLength), System.Globalization.NumberStyles.AllowHexSpecifier); // 値部分

                    byte[] bytData = BitConverter.GetBytes(uValue);
                    byte[] bytNumData = new byte[bytData.Length];
                    wLen = 0;
                    // The two bytes from BitConverter are copied in reverse order into addData;
                    // sizeData below keeps BitConverter's own order.
                    for (int i = 0; i < bytNumData.Length; i++)   // バイト順を反転
                    {
                        bytNumData[i] = bytData[bytData.Length - 1 - wLen];
                        wLen++;
                    }
                    addData = bytNumData; 

                    // Each later search starts one past the previous match, so sSize is looked for
                    // after sAddress, and sData after sSize. The offset 13 covers the nine
                    // characters of each of those keywords plus four.
                    ByteIndex = strResBuffer.IndexOf("var sSize", ByteIndex + 1);

                    iValLength = 0;
                    iValStart = ByteIndex + 13; // 値の先頭位置
                    iValLength = (strResBuffer.IndexOf('\"', iValStart) - iValStart); // '"'までの文字列の長さ
                    uValue = (ushort)Int16.Parse(strResBuffer.Substring(iValStart, iValLength), System.Globalization.NumberStyles.AllowHexSpecifier);

                    byte[] bytSize = BitConverter.GetBytes(uValue);
                    sizeData = bytSize;


                    ByteIndex = strResBuffer.IndexOf("var sData", ByteIndex + 1);

                    iValLength = 0;
                    iValStart = ByteIndex + 13; // 値の先頭位置
                    iValLength = (strResBuffer.IndexOf('\"', iValStart) - iValStart); // '"'までの文字列の長さ
                    string strResponse = strResBuffer.Substring(iValStart, iValLength); // 値部分

                    // The data text itself is not decoded; its UTF-8 bytes become resData as they
                    // are.
                    int iLength = enc.GetByteCount(strResponse);    // UTF-8に変換したときのbyte数
                    byte[] wBinParams = new byte[iLength];
                    wBinParams = enc.GetBytes(strResponse);         // UTF-8でbyte変換
                    resData = wBinParams;

                    // numData is always the BitConverter bytes of the value 1, parsed from the
                    // fixed text "1".
                    ushort ufNo = (ushort)Int16.Parse(string.Format("1"), System.Globalization.NumberStyles.AllowHexSpecifier);
                    byte[] bytArry = BitConverter.GetBytes(ufNo);
                    numData = bytArry;

                    iRetc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_ALL_SUCCEED, DeviceCtrl.RET_ERR_ALL_SUCCEED);
                    return iRetc;
                }

                // Reached once the counter is 140 or more. The flag is cleared and success is
                // returned, and the ref arrays are left as the caller passed them.
                m_GetCamEvrProcFlg = false;
                return iRetc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_ALL_SUCCEED, DeviceCtrl.RET_ERR_ALL_SUCCEED);
            }
            catch (AdminConsoleException ace)
            {
                WriteAppLog(ace);
                iRetc = ace.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                iRetc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_FTP_DOWNLOAD_FAILED, DeviceCtrl.RET_ERR_DLL_INTERNAL_ERROR);
            }
            finally
            {
                string wResult;
                if (DeviceCtrl.IsSuccess(iRetc))
                    wResult = "OK";
                else

                    wResult = "NG";

                var wTime = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(
                    string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                    wTime.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), wResult));
            }

            return iRetc;
        }

        /// <summary>カメラ機能設定項目情報セット(UploadSetdata1で使用)</summary>
        /// 【戻り値】int:DLLエラーコード
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod,
           ref string[] strCGIName, ref string[] strCGIParm)
        {
            // Scans the settings text once per table key and, for each key found, adds
            // "param=value" to a temporary list. Each group (camera functions, basic settings,
            // image adjustment, mask, motion areas) is then flushed as one or more POST entries
            // into three parallel lists. A key that is absent is simply not sent, and except for
            // "BW," only its first occurrence is used. The lists become the ref arrays only when
            // at least one group produced an entry.
            int iRetc = 0;

            int subIndex = 0;

            List<string> alParams = new List<string>();
            List<int> alMethods = new List<int>();
            List<string> alNames = new List<string>();
            List<string> alCGIParms = new List<string>();

            int iIndex = 0;

            int iStart = 0;
            int iLength = 0;

            DateTime dtStart = DateTime.Now; // 処理時間測定用の時刻記録です

            try
            {
                //-----------------------------------
                // 送付パラメータを各々一次保持
                //-----------------------------------
                {
                    // 移動パラメータ 固有機能
                    for (int i = 0; i < SET_CAMFUNC_385_TBL.Length; i++)
                    {
                        subIndex = 0;
                        iStart = 0;
                        iLength = 0;
                        // The value starts two characters after the key and ends two characters
                        // before the next newline. For example, if "ZOOM" sits at index 10, iStart
                        // is 10+4+2 = 16; with the newline at 19, the length is 19-16-2 = 1, so
                        // one character is taken.
                        subIndex = strSetData.IndexOf(SET_CAMFUNC_385_TBL[i], 0); // 項目取得
                        if (subIndex >= 0)
                        {
                            // 対象値(内容)の先頭index算出
                            iStart = subIndex + SET_CAMFUNC_385_TBL[i].Length + 2;
                            // 対象値(内容)の長さ算出＝次行"\n"までの長さ-2byte
                            iLength = strSetData.IndexOf("\n", iStart) - iStart - 2;
                            // With no newline after the value, IndexOf returns -1 and the length
                            // goes negative; the value then runs up to the next double quote
                            // instead.
                            if (iLength < 0)
                            {
                                iLength = strSetData.IndexOf("\"", iStart) - iStart;
                            }
                            // 対象値(内容)取得
                            string strSetValue = strSetData.Substring(iStart, iLength);

                            // 受け渡しリスト追加
                            alParams.Add(string.Format("{0}={1}", SET_CAMFUNC_PARAM_385_TBL[i], strSetValue));
                        }
                    }

                    // 受け渡しリスト追加
                    if (alParams.Count > 0)
                    {
                        // iIndex only records that some group was flushed; the list sizes, not
                        // iIndex, decide how many entries the arrays get.
                        iIndex++;
                        // The camera-function group becomes a single POST to set_camfunc that
                        // carries every parameter found, combined by CombainCGIParms.
                        alMethods.Add((int)DeviceCtrl.eCGIhttpMethod.Post);
                        alNames.Add(string.Format("/cgi-bin/set_camfunc"));
                        alCGIParms.Add(CombainCGIParms(alParams));
                        // 移動パラメータ削除
                        alParams.Clear();
                    }

                    // 移動パラメータ 基本機能
                    for (int i = 0; i < SET_BASIC_385_TBL.Length; i++)
                    {
                        subIndex = 0;
                        iStart = 0;
                        iLength = 0;
                        subIndex = strSetData.IndexOf(SET_BASIC_385_TBL[i], 0); // 項目取得
                        if (subIndex >= 0)
                        {
                            iStart = subIndex + SET_BASIC_385_TBL[i].Length + 2;
                            iLength = strSetData.IndexOf("\n", iStart) - iStart - 2;
                            if (iLength < 0)
                            {
                                iLength = strSetData.IndexOf("\"", iStart) - iStart;
                            }
                            string strSetValue = strSetData.Substring(iStart, iLength);

                            // A blank camera name is replaced with sixteen '+' characters before
                            // sending; because of Trim, a value made only of spaces also counts as
                            // blank.
                            if (SET_BASIC_385_TBL[i] == "OSDNAME")
                            {// 空白時は＋を16個
                                string strTmp = strSetValue.Trim();
                                if (string.IsNullOrEmpty(strTmp))
                                {
                                    strSetValue = "++++++++++++++++";
                                }
                            }
                            // 受け渡しリスト追加
                            alParams.Add(string.Format("{0}={1}", SET_BASIC_PARAM_385_TBL[i], strSetValue));
                        }
                    }

                    // 受け渡しリスト追加
                    if (alParams.Count > 0)
                    {
                        iIndex++;
                        alMethods.Add((int)DeviceCtrl.eCGIhttpMethod.Post);
                        // Basic settings become one POST to set_basic, sent after the
                        // camera-function POST.
                        alNames.Add(string.Format("/cgi-bin/set_basic"));
                        alCGIParms.Add(CombainCGIParms(alParams));
                        // 移動パラメータ削除
                        alParams.Clear();
                    }

                    // 移動パラメータ 画像調整1
                    for (int i = 0; i < IMAGE_ADJUST_385_TBL.Length; i++)
                    {
                        subIndex = 0;
                        iStart = 0;
                        iLength = 0;
                        // Only a "BW," at the start of a line is accepted, so a key that merely
                        // ends in "BW," somewhere inside a line is skipped.
                        if (IMAGE_ADJUST_385_TBL[i] == "BW,")
                        {// 行頭の項目のみ対象とする
                            for (int j = 0; j <= strSetData.Length; j++)
                            {
                                // Each rejected match moves the search start one past it, so the
                                // loop walks forward through the matches; j only bounds the number
                                // of rounds.
                                subIndex = strSetData.IndexOf(IMAGE_ADJUST_385_TBL[i], subIndex); // 項目取得
                                if (subIndex < 0)
                                {
                                    break;
                                }
                                // The character before the match must be '\n'. A match at offset 0
                                // counts as the start of a line.
                                string bw = (subIndex == 0) ? "\n" : strSetData.Substring((subIndex - 1), 1);
                                if (bw == "\n")
                                {
                                    // 項目ごとの実体取得処理
                                    iStart = subIndex + IMAGE_ADJUST_385_TBL[i].Length + 1;
                                    // The comma is part of this key, so only one further character
                                    // is skipped here instead of two.
                                    iLength = strSetData.IndexOf("\n", iStart) - iStart - 2;
                                    if (iLength < 0)
                                    {
                                        iLength = strSetData.IndexOf("\"", iStart) - iStart;
                                    }
                                    string strSetValue = strSetData.Substring(iStart, iLength);
                                    // 受け渡しリスト追加
                                    alParams.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_385_TBL[i], strSetValue));
                                    break;
                                }
                                subIndex++;
                            }
                            // The generic lookup below is skipped for this key, whether or not a
                            // line-start match was found.
                            continue;
                        }

                        subIndex = strSetData.IndexOf(IMAGE_ADJUST_385_TBL[i], 0); // 項目取得

                        if (subIndex >= 0)
                        {
                            iStart = subIndex + IMAGE_ADJUST_385_TBL[i].Length + 2;
                            iLength = strSetData.IndexOf("\n", iStart) - iStart - 2;
                            if (iLength < 0)
                            {
                                iLength = strSetData.IndexOf("\"", iStart) - iStart;
                            }
                            // 対象値(内容)取得
                            string strSetValue = strSetData.Substring(iStart, iLength);

                            // 受け渡しリスト追加
                            alParams.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_385_TBL[i], strSetValue));
                        }
                    }

                    // 受け渡しリスト追加
                    if (alParams.Count > 0)
                    {
                        // The image group becomes three POSTs in order: get_camdetail with
                        // picture=detail, then image_adjust twice. CombainCGIParms runs before the
                        // list is cleared, so both image_adjust entries carry the same parameter
                        // string.
                        iIndex++;
                        alMethods.Add((int)DeviceCtrl.eCGIhttpMethod.Post);
                        alNames.Add(string.Format("/cgi-bin/get_camdetail"));
                        alCGIParms.Add(string.Format("picture=detail"));
                        alMethods.Add((int)DeviceCtrl.eCGIhttpMethod.Post);
                        alNames.Add(string.Format("/cgi-bin/image_adjust"));
                        alCGIParms.Add(CombainCGIParms(alParams));
                        alMethods.Add((int)DeviceCtrl.eCGIhttpMethod.Post);
                        alNames.Add(string.Format("/cgi-bin/image_adjust"));
                        alCGIParms.Add(CombainCGIParms(alParams));
                        // 移動パラメータ削除
                        alParams.Clear();
                    }

                    // 移動パラメータ 画像調整2
                    for (int i = 0; i < IMAGE_ADJUST_385_TBL2.Length; i++)
                    {
                        subIndex = 0;
                        iStart = 0;
                        iLength = 0;
                        if (IMAGE_ADJUST_385_TBL2[i] == "CGI_IMAGE_ADJUST_MASKAREA")
                        {
                            subIndex = strSetData.IndexOf(IMAGE_ADJUST_385_TBL2[i], 0); // 項目取得

                            if (subIndex >= 0)
                            {
                                iStart = subIndex + IMAGE_ADJUST_385_TBL2[i].Length + 2;
                                iLength = strSetData.IndexOf("\n", iStart) - iStart - 2;
                                if (iLength < 0)
                                {
                                    iLength = strSetData.IndexOf("\"", iStart) - iStart;
                                }
                                // 対象値(内容)取得
                                string strSetValue = strSetData.Substring(iStart, iLength);
                                StringBuilder sbTemp = new StringBuilder();
                                // A 48-character value is read as six groups of eight characters,
                                // and each group gives one byte with its first character as the
                                // top bit. For example, "10000001" gives 128+1 = 129, written as
                                // "81", and the whole value becomes twelve hex digits. A character
                                // that does not parse as a digit adds nothing.
                                if (strSetValue.Length == 48)
                                {
                                    // 8桁の0/1文字列を1byteの16進数に変換する
                                    for (int j = 0; j < strSetValue.Length; j += 8)
                                    {
                                        int iByte = 0;
                                        int wTemp = 0; int jj = 7;
                                        string wTemp2 = string.Empty;
                                        for (int k = 0; k < 8; k++)
                                        {
                                            wTemp2 = strSetValue.Substring((j + k), 1);
                                            if (int.TryParse(wTemp2, out wTemp))
                                            {
                                                iByte = (wTemp << jj) + iByte;
                                            }
                                            jj--;
                                        }
                                        // {0:x2} writes two lowercase hex digits with a leading
                                        // zero, so 5 becomes "05"; ToUpper below turns the whole
                                        // string to uppercase.
                                        sbTemp.Append(string.Format("{0:x2}", iByte));
                                    }
                                }
                                else
                                {
                                    // Any other length sends twelve zeros, the same width as a
                                    // converted 48-character value.
                                    sbTemp.Append("000000000000");
                                }
                                string wMaskAreaValue = sbTemp.ToString();
                                wMaskAreaValue = wMaskAreaValue.ToUpper();

                                // 受け渡しリスト追加
                                alParams.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_385_TBL2[i], wMaskAreaValue));

                            }
                        }
                        else
                        {
                            // For any key other than the mask key, the value is sent as found,
                            // only uppercased.
                            subIndex = strSetData.IndexOf(IMAGE_ADJUST_385_TBL2[i], 0); // 項目取得

                            if (subIndex >= 0)
                            {
                                iStart = subIndex + IMAGE_ADJUST_385_TBL2[i].Length + 2;
                                iLength = strSetData.IndexOf("\n", iStart) - iStart - 2;
                                if (iLength < 0)
                                {
                                    iLength = strSetData.IndexOf("\"", iStart) - iStart;
                                }
                                // 対象値(内容)取得
                                string strSetValue = strSetData.Substring(iStart, iLength);
                                strSetValue = strSetValue.ToUpper();

                                // 受け渡しリスト追加
                                alParams.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_385_TBL2[i], strSetValue));
                            }
                        }

                    }

                    // 受け渡しリスト追加
                    if (alParams.Count > 0)
                    {
                        // The mask group is sent the same way as the image group: get_camdetail
                        // first, then image_adjust twice with the maskarea parameter.
                        iIndex++;
                        alMethods.Add((int)DeviceCtrl.eCGIhttpMethod.Post);
                        alNames.Add(string.Format("/cgi-bin/get_camdetail"));
                        alCGIParms.Add(string.Format("picture=detail"));
                        alMethods.Add((int)DeviceCtrl.eCGIhttpMethod.Post);
                        alNames.Add(string.Format("/cgi-bin/image_adjust"));
                        alCGIParms.Add(CombainCGIParms(alParams));
                        alMethods.Add((int)DeviceCtrl.eCGIhttpMethod.Post);
                        alNames.Add(string.Format("/cgi-bin/image_adjust"));
                        alCGIParms.Add(CombainCGIParms(alParams));
                        // 移動パラメータ削除
                        alParams.Clear();
                    }

                    // 移動パラメータ 動体検知エリア設定
                    for (int i = 0; i < VMDAREA_385_TBL.Length; i++)
                    {
                        // PRENO is not looked up. Its table entry "preno=0" is added as it stands,
                        // in its position between the thresholds and the area states.
                        if (VMDAREA_385_TBL[i] == "PRENO")
                        {// 固定値を送る
                            alParams.Add(string.Format("{0}", VMDAREA_PARAM_385_TBL[i]));
                            continue;
                        }

                        subIndex = 0;
                        iStart = 0;
                        iLength = 0;
                        subIndex = strSetData.IndexOf(VMDAREA_385_TBL[i], 0); // 項目取得
                        if (subIndex >= 0)
                        {
                            iStart = subIndex + VMDAREA_385_TBL[i].Length + 2;
                            iLength = strSetData.IndexOf("\n", iStart) - iStart - 2;
                            if (iLength < 0)
                            {
                                iLength = strSetData.IndexOf("\"", iStart) - iStart;
                            }
                            // A zero length is widened so that two characters starting at iStart
                            // are taken as the value.
                            if (iLength == 0)
                            {// 値がないとき
                                iLength = 2;
                            }
                            string strSetValue = strSetData.Substring(iStart, iLength);
                            // 受け渡しリスト追加
                            alParams.Add(string.Format("{0}={1}", VMDAREA_PARAM_385_TBL[i], strSetValue));
                        }
                    }
                    // 受け渡しリスト追加
                    if (alParams.Count > 0)
                    {
                        // Every motion-area parameter found, plus preno=0, goes into one POST to
                        // set_vmdarea.
                        iIndex++;
                        alMethods.Add((int)DeviceCtrl.eCGIhttpMethod.Post);
                        alNames.Add(string.Format("/cgi-bin/set_vmdarea")); // カメラに設定するディレクトリ
                        alCGIParms.Add(CombainCGIParms(alParams)); // カメラに送る情報
                        // 移動パラメータ削除
                        alParams.Clear();
                    }
                }

                // iIndex is zero only when no group had any key; in that case the ref arrays are
                // not assigned and keep the caller's values.
                if (iIndex > 0)
                {
                    iCGIhttpMethod = alMethods.ToArray();
                    strCGIName = alNames.ToArray();
                    strCGIParm = alCGIParms.ToArray();
                }

                // The success code is returned from inside the try block; the finally block still
                // runs and writes the timing line.
                iRetc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_ALL_SUCCEED, DeviceCtrl.RET_ERR_ALL_SUCCEED);
                return iRetc;
            }
            catch (AdminConsoleException ace)
            {
                WriteAppLog(ace);
                iRetc = ace.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                iRetc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_NO_RESPONSE_FROM_DEVICE, DeviceCtrl.RET_ERR_DLL_INTERNAL_ERROR);
            }
            finally
            {
                string wResult;
                if (DeviceCtrl.IsSuccess(iRetc))
                    wResult = "OK";
                else

                    wResult = "NG";

                var wTime = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(
                string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}",
                wTime.TotalSeconds, wResult));
            }
            return iRetc;
        }

        /// <summary>
        /// カメラ機能設定項目情報セット(UploadSetdata2で使用)
        /// </summary>
        /// breboot: 送信後にカメラの再起動待ちが必要かどうか
        /// 【戻り値】int:DLLエラーコード
        protected override int Setdata2ParamToUpload(string strSetData, ref int[] iCGIhttpMethod,
            ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo)
        {
            // Builds at most two POST entries from the settings text. The first is a bandwidth
            // entry from the first "BWC" key at the start of a line; the second is a network speed
            // entry, added only when the "SPEED" value differs from camNwInfo.GetNetworkSpeed. The
            // parallel reboot list marks only the speed entry, which UploadSetdata2 follows with a
            // reboot wait. If neither entry is built, the ref arrays are not assigned.
            int iRetc = 0;

            int iStart = 0;
            int iLength = 0;

            int subIndex = 0;

            List<int> alMethods = new List<int>();
            List<string> alNames = new List<string>();
            List<string> alCGIParms = new List<string>();
            List<bool> alReboots = new List<bool>();

            int iIndex = 0;

            DateTime dtStart = DateTime.Now; // 処理時間測定用の時刻記録です

            try
            {
                // 移動パラメータ 帯域
                for (int i = 0; i <= strSetData.Length; i++)
                {
                    iStart = 0; iLength = 0;
                    // The search for "BWC" starts at i. After a match that is not at a line start,
                    // i is set to that match, and the loop's i++ resumes the search one character
                    // later.
                    subIndex = strSetData.IndexOf("BWC", i);
                    if (subIndex < 0)
                    {
                        break;
                    }

                    // A match at offset 0 counts as the start of a line.
                    string bw = (subIndex == 0) ? "\n" : strSetData.Substring((subIndex - 1), 1); // 行頭の項目のみ対象とする
                    if (bw == "\n")
                    {
                        // 5 skips the three-letter key and two more characters. The end of the
                        // value follows the same rule as in Setdata1ParamToUpload: two characters
                        // before the newline, or the next quote when no newline follows.
                        iStart = subIndex + 5;
                        iLength = strSetData.IndexOf("\n", iStart) - iStart - 2;
                        if (iLength < 0)
                        {
                            iLength = strSetData.IndexOf("\"", iStart) - iStart;
                        }
                        string strSetValue = strSetData.Substring(iStart, iLength);

                        // 受け渡しリスト追加
                        iIndex++;
                        alMethods.Add((int)DeviceCtrl.eCGIhttpMethod.Post);
                        alNames.Add(string.Format("/cgi-bin/set_bandwidth"));
                        alCGIParms.Add(string.Format("bandwidth={0}", strSetValue));
                        alReboots.Add(false);
                        // Only the first line-start match is used; later "BWC" lines are ignored.
                        break;
                    }
                    i = subIndex; // 見つかった位置の次から再検索
                }

                // 移動パラメータ 通信速度
                subIndex = 0; iStart = 0; iLength = 0;
                // SPEED is searched anywhere in the text, not only at a line start; 7 skips the
                // five-letter key and two characters.
                subIndex = strSetData.IndexOf("SPEED", 0); // 項目取得
                if (subIndex >= 0)
                {
                    iStart = subIndex + 7;
                    iLength = strSetData.IndexOf("\n", iStart) - iStart - 2;
                    if (iLength < 0)
                    {
                        iLength = strSetData.IndexOf("\"", iStart) - iStart;
                    }
                    string strSetValue = strSetData.Substring(iStart, iLength);
                    // camNwInfo must not be null here, or the property read throws and the generic
                    // catch returns the internal-error code. When the value equals the current
                    // speed text, no entry and therefore no reboot wait is created.
                    if (strSetValue != camNwInfo.GetNetworkSpeed)
                    {// 現在の通信速度と異なるとき
                        // 受け渡しリスト追加
                        iIndex++;
                        alMethods.Add((int)DeviceCtrl.eCGIhttpMethod.Post);
                        alNames.Add(string.Format("/cgi-bin/network"));
                        alCGIParms.Add(string.Format("speed={0}", strSetValue));
                        // true marks this entry for a WaitForReboot after it is sent in
                        // UploadSetdata2.
                        alReboots.Add(true);
                    }
                }

                if (iIndex > 0)
                {
                    iCGIhttpMethod = alMethods.ToArray();
                    strCGIName = alNames.ToArray();
                    strCGIParm = alCGIParms.ToArray();
                    breboot = alReboots.ToArray();
                }

                iRetc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_ALL_SUCCEED, DeviceCtrl.RET_ERR_ALL_SUCCEED);
            }
            catch (AdminConsoleException ace)
            {
                WriteAppLog(ace);
                iRetc = ace.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                iRetc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_NO_RESPONSE_FROM_DEVICE, DeviceCtrl.RET_ERR_DLL_INTERNAL_ERROR);
            }
            finally
            {
                string wResult;
                if (DeviceCtrl.IsSuccess(iRetc))
                    wResult = "OK";
                else

                    wResult = "NG";

                var wTime = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(
                string.Format("【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}",
                wTime.TotalSeconds, wResult));
            }
            return iRetc;
        }
        #endregion

        #region 項目値変換テーブル作成
        /// <summary>音声音量設定値ビューIDictionary作成</summary>
        protected override void CreateDeviceValTableAudioSens()
        {
            // The audio volume value table is taken unchanged from the base class.
            base.CreateDeviceValTableAudioSens();
            return;
        }

        /// <summary>
        /// カメラモード解像度のコンボ値Viewを作成する
        /// </summary>
        protected override void CreateDeviceValTableJpegResolution()
        {
            // The JPEG resolution value table is taken unchanged from the base class.
            base.CreateDeviceValTableJpegResolution();
            return;
        }
        /// <summary>
        /// MPEG-4 解像度設定リスト値ビューIDictionary作成
        /// </summary>
        protected override void CreateDeviceValTableMpegResolution()
        {
            // The MPEG resolution value table is taken unchanged from the base class.
            base.CreateDeviceValTableMpegResolution();
            return;
        }

        /// <summary>
        /// MPEGパケット優先設定値ビューIDictionary作成
        /// </summary>
        protected override void CreateDeviceValTableMpegTransmissionPriority()
        {
            // Stores a two-entry table under key 15 of m_DeviceValTable that maps 0 and 1 to
            // themselves as boxed integers, not strings. An existing entry is replaced instead of
            // added, because Dictionary.Add throws on a duplicate key.
            bool bIsContain = true;
            Dictionary<int /* Value値 */,
                object /* string表記viewValue値 */> wValTable1 = new Dictionary<int, object>();

            wValTable1.Add(0 /* Value値 */, 0 /* string表記viewValue値 */);
            wValTable1.Add(1 /* Value値 */, 1 /* string表記viewValue値 */);

            // Dictionary代入
            if (bIsContain == m_DeviceValTable.ContainsKey(15))
            {                    // Keyが重複する時のガード
                m_DeviceValTable[15] = wValTable1;
            }
            else
            {
                m_DeviceValTable.Add(15, wValTable1);
            }

            return;
        }

        /// <summary>
        /// MPEGフレームレート設定リスト値ビューIDictionary作成
        /// </summary>
        protected override void CreateDeviceValTableMpegFramerate()
        {

            // Stores eight entries under key 21, with the shown values as strings: 0 shows as "1",
            // 3 as "7.5", 7 as "30", and so on. As above, an existing key is overwritten rather
            // than added twice.
            bool bIsContain = true;
            Dictionary<int /* Value値 */,
                object /* string表記viewValue値 */> wValTable1 = new Dictionary<int, object>();
            wValTable1.Add(0 /* Value値 */, "1" /* string表記viewValue値 */);
            wValTable1.Add(1 /* Value値 */, "3" /* string表記viewValue値 */);
            wValTable1.Add(2 /* Value値 */, "5" /* string表記viewValue値 */);
            wValTable1.Add(3 /* Value値 */, "7.5" /* string表記viewValue値 */);
            wValTable1.Add(4 /* Value値 */, "10" /* string表記viewValue値 */);
            wValTable1.Add(5 /* Value値 */, "15" /* string表記viewValue値 */);
            wValTable1.Add(6 /* Value値 */, "20" /* string表記viewValue値 */);
            wValTable1.Add(7 /* Value値 */, "30" /* string表記viewValue値 */);

            // Dictionary代入
            if (bIsContain == m_DeviceValTable.ContainsKey(21))
            {
                m_DeviceValTable[21] = wValTable1;
            }
            else
            {
                m_DeviceValTable.Add(21, wValTable1);
            }

            return;
        }


        /// <summary>
        /// MPEGビットレート設定リスト値ビューIDictionary作成
        /// </summary>
        protected override void CreateDeviceValTableMpegBandwidth()
        {
            // The MPEG bit-rate value table is taken unchanged from the base class.
            base.CreateDeviceValTableMpegBandwidth();
            return;
        }

        /// <summary>
        /// 動体検知感度設定リスト値ビューIDictionary作成
        /// </summary>
        protected override void CreateDeviceValTableVmdDetectSensitive()
        {
            // The motion sensitivity value table is taken unchanged from the base class.
            base.CreateDeviceValTableVmdDetectSensitive();
            return;
        }
        #endregion


        #region 画面プロパティ毎
        // MPEG形式がMPEG-4のときはH.264用のCGIに切り替える
        protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty,
            ref List<CGIText> strCGITexts)
        {

            // Returns 0 with no text when the MPEG format is not marked for upload, and in that
            // case the base method is not called either. A format value of 0 switches the CGI name
            // and parameter templates to the h264 variants before the base builds the text. The
            // switch is never undone in this class, so later calls on the same instance keep the
            // h264 names even when the format is not 0.
            PropCamera prop = (PropCamera)deviceProperty;
            if (false == prop.UploadTargetFlag[(int)CamCtrl.eCamParamKinds.CamParmMpegFormat])
            {
                return 0;
            }

            // The format value is unboxed as int; 0 is the only value that triggers the switch.
            int wData = (int)prop.GetValue((int)CamCtrl.eCamParamKinds.CamParmMpegFormat);

            if (0 == wData /*MPEG4*/)
            {
                ChangeToMpegH264CGI();
            }

            return base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);

        }
        // MPEG形式がMPEG-4のときはH.264用のCGIに切り替える(2ストリーム目)
        protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty,
            ref List<CGIText> strCGITexts)
        {
            // Same switch for the second stream. Both methods call ChangeToMpegH264CGI, which
            // writes entries 8 and 9 together, so either call sets the names for both streams.
            PropCamera prop = (PropCamera)deviceProperty;
            if (false == prop.UploadTargetFlag[(int)CamCtrl.eCamParamKinds.CamParmMpegFormat])
            {
                return 0;
            }

            int wData = (int)prop.GetValue((int)CamCtrl.eCamParamKinds.CamParmMpegFormat);

            if (0 == wData /*MPEG4*/)
            {
                ChangeToMpegH264CGI();
            }

            return base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);

        }
        // JPEG画像キャプチャモード
        protected override int CreateCgiTextJpegImageCaptureMode(SADeviceProperty
            deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Adds two texts, JPEG resolution and then capture mode, unless the mode is not
            // flagged for upload, is not supported, or already matches the camera. 0 means success
            // or nothing to do; 16 is returned when a keyword is not found in a camera page, and
            // 17 when a check below finds a setting that blocks mode 1. HTTP failures throw
            // AdminConsoleException with the status code, and this method does not catch it.
            PropCamera prop = (PropCamera)deviceProperty;
            if (false == prop.UploadTargetFlag[(int)CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode])
            {
                return 0;
            }

            if (false == prop.IsSupportProperty(prop.ModelNo, (int)CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode))
            {
                return 0;
            }

            int wImageCaptureMode = (int)prop.GetValue(
                (int)CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode);


            // The current settings text is read through m_ProtocolHttp, the instance's shared HTTP
            // object, instead of a new ProtocolHttp as in the transfer methods.
            WebResult sysCfgState = m_ProtocolHttp.HttpGet(@"/cgi-bin/setdata", ProtocolHttp.ResponseTypes.text);
            if (!m_ProtocolHttp.IsSuccess(sysCfgState.StatusCode))
            {
                throw new AdminConsoleException(sysCfgState.StatusCode);
            }

            string strResponseBuffer = sysCfgState.ResponseString;

            // 現在の解像度選択文字列を取得
            string wImgSelect = GetKeywordString("IMAGESELECT,\"",
                strResponseBuffer, true); // 取得項目

            // When IMAGESELECT is missing or empty, the comparison is skipped and the texts are
            // always built.
            if (false == string.IsNullOrEmpty(wImgSelect))
            {
                string wModel;

                if (wImageCaptureMode == 0) // 1.3M
                    wModel = "1.3m";
                else if (wImageCaptureMode == 1) // 3M
                    wModel = "3m";
                else
                    wModel = string.Empty;

                // 現在の選択と同じであれば送信不要
                if (0 == wImgSelect.IndexOf(wModel, StringComparison.CurrentCultureIgnoreCase))
                {
                    // IndexOf returning 0 means the current selection starts with the wanted text,
                    // such as "3m" for mode 1. A mode other than 0 or 1 gives an empty wModel,
                    // which IndexOf finds at 0, so such a mode sends nothing whenever IMAGESELECT
                    // has a value.
                    return 0;
                }
            }

            // Only a switch to mode 1 is checked against other camera settings. Four pages are
            // read in turn, and the first conflict ends the method with 17.
            if (1 == wImageCaptureMode)
            {
                // 3Mに切り替えられない設定が使われていないか確認する
                string wRet;
                int iValue = 0;

                // 【SD記録】
                WebResult sdState = m_ProtocolHttp.HttpGet(@"/admin/setup_sdcard.html", ProtocolHttp.ResponseTypes.text);
                if (!m_ProtocolHttp.IsSuccess(sdState.StatusCode))
                {
                    throw new AdminConsoleException(sdState.StatusCode);
                }

                // Each value is cleaned by dropping ';' and '"' and then parsed; a failed parse
                // leaves 0, which counts as off.
                wRet = FindKeywordByHtmlText(sdState.ResponseString, "var giUseSd =");
                if (string.IsNullOrEmpty(wRet))
                {
                    return 16;
                }
                wRet = wRet.Replace(";", string.Empty);
                wRet = wRet.Replace("\"", string.Empty);
                iValue = 0;
                Int32.TryParse(wRet, out iValue);

                // SD recording conflicts when SD use is 1, the mode text contains "local" in any
                // case, and the SD resolution is 320.
                if (1 == iValue)
                {
                    wRet = FindKeywordByHtmlText(sdState.ResponseString, "var gsSdMode =");
                    if (string.IsNullOrEmpty(wRet))
                    {
                        return 16;
                    }
                    if (0 <= wRet.IndexOf("local", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // 送信先：SD記録
                        wRet = FindKeywordByHtmlText(sdState.ResponseString, "var sResolution =");
                        if (string.IsNullOrEmpty(wRet))
                        {
                            return 16;
                        }
                        wRet = wRet.Replace(";", string.Empty);
                        wRet = wRet.Replace("\"", string.Empty);
                        iValue = 0;
                        Int32.TryParse(wRet, out iValue);
                        if (320 == iValue)
                        {
                            return 17;
                        }
                    }
                }

                // 【FTP定期送信】
                WebResult tcftpState = m_ProtocolHttp.HttpGet(@"/admin/setup_tcftp.html", ProtocolHttp.ResponseTypes.text);
                if (!m_ProtocolHttp.IsSuccess(tcftpState.StatusCode))
                {
                    throw new AdminConsoleException(tcftpState.StatusCode);
                }

                wRet = FindKeywordByHtmlText(tcftpState.ResponseString, "var iTimerCtr =");
                if (string.IsNullOrEmpty(wRet))
                {
                    return 16;
                }
                wRet = wRet.Replace(";", string.Empty);
                wRet = wRet.Replace("\"", string.Empty);
                iValue = 0;
                Int32.TryParse(wRet, out iValue);
                // Periodic FTP sending conflicts when its timer flag is 1 and its resolution is
                // 320.
                if (1 == iValue)
                {
                    wRet = FindKeywordByHtmlText(tcftpState.ResponseString, "var iResolution =");
                    if (string.IsNullOrEmpty(wRet))
                    {
                        return 16;
                    }
                    wRet = wRet.Replace(";", string.Empty);
                    wRet = wRet.Replace("\"", string.Empty);
                    iValue = 0;
                    Int32.TryParse(wRet, out iValue);
                    if (320 == iValue)
                    {
                        return 17;
                    }
                }

                // 【アラーム時FTP送信】
                WebResult alarmState = m_ProtocolHttp.HttpGet(@"/cgi-bin/get_alarm", ProtocolHttp.ResponseTypes.text);
                if (!m_ProtocolHttp.IsSuccess(alarmState.StatusCode))
                {
                    throw new AdminConsoleException(alarmState.StatusCode);
                }

                wRet = FindKeywordByHtmlText(alarmState.ResponseString, "var iFtpAlarm =");
                if (string.IsNullOrEmpty(wRet))
                {
                    return 16;
                }
                wRet = wRet.Replace(";", string.Empty);
                wRet = wRet.Replace("\"", string.Empty);
                iValue = 0;
                Int32.TryParse(wRet, out iValue);
                // Alarm FTP sending conflicts when its flag is 1 and its resolution is 320.
                if (1 == iValue)
                {
                    wRet = FindKeywordByHtmlText(alarmState.ResponseString, "var sResolution =");
                    if (string.IsNullOrEmpty(wRet))
                    {
                        return 16;
                    }
                    wRet = wRet.Replace(";", string.Empty);
                    wRet = wRet.Replace("\"", string.Empty);
                    iValue = 0;
                    Int32.TryParse(wRet, out iValue);
                    if (320 == iValue)
                    {
                        return 17;
                    }
                }

                // 【優先ストリーム】
                WebResult systemState = m_ProtocolHttp.HttpGet(@"/admin/setup_system.html", ProtocolHttp.ResponseTypes.text);
                if (!m_ProtocolHttp.IsSuccess(systemState.StatusCode))
                {
                    throw new AdminConsoleException(systemState.StatusCode);
                }

                wRet = FindKeywordByHtmlText(systemState.ResponseString, "var sPriority =");
                if (string.IsNullOrEmpty(wRet))
                {
                    return 16;
                }
                wRet = wRet.Replace(";", string.Empty);
                wRet = wRet.Replace("\"", string.Empty);
                iValue = 0;
                Int32.TryParse(wRet, out iValue);
                // The priority setting conflicts when its value is 1 and the kind text contains
                // "jpeg" in any case.
                if (1 == iValue)
                {
                    string wKind = FindKeywordByHtmlText(systemState.ResponseString, "var skind =");
                    if (string.IsNullOrEmpty(wKind))
                    {
                        return 16;
                    }
                    if (0 <= wKind.IndexOf("jpeg", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return 17;
                    }
                }
            }

            string strWrk = string.Empty;
            // The resolution text is always built with the value 1, whatever the capture mode, and
            // is queued before the capture-mode text. A non-zero result is returned at once.
            int subRC = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegResolution, 1, ref
                strWrk);
            if (subRC != 0)
            {
                return subRC;
            }

            {
                CGIText txt = new CGIText();
                txt.CGIName = GetCgiName(eCGIKinds.CamCgiJpeg);
                txt.CGIParm = strWrk;
                strCGITexts.Add(txt);
            }


            strWrk = string.Empty;
            // If this second call fails, the resolution text is already in strCGITexts when the
            // error code is returned.
            subRC = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode,
                wImageCaptureMode, ref strWrk);
            if (subRC != 0)
            {
                return subRC;
            }

            {
                CGIText txt = new CGIText();
                txt.CGIName = GetCgiName(eCGIKinds.CamCgiImageCaptureMode);
                txt.CGIParm = strWrk;
                strCGITexts.Add(txt);
            }


            return 0;
        }

        /// <summary>
        /// 動体検知エリア設定のCGI送信用コードを作成する
        /// </summary>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty,
            ref List<CGIText> strCGITexts)
        {
            // Produces one set_vmdarea text, but only when motion notification is both flagged for
            // upload and enabled. For each area it adds four coordinate parameters numbered from
            // 1, then always "preno=0", then the per-area states and, when a sensitivity value
            // exists, a fixed sensitivity. CombainCGIParms puts all of them into a single CGIText.
            PropCamera prpCamera = (PropCamera)deviceProperty;
            if (false == prpCamera.UploadTargetFlag[(int)CamCtrl.eCamParamKinds.CamParmVmdUseNotify])
            {
                return 0;
            }

            bool bEnable;
            bEnable = (bool)prpCamera.GetValue(
                (int)CamCtrl.eCamParamKinds.CamParmVmdUseNotify);
            if (!bEnable)
            {
                return 0;
            }

            string strWrk = null;
            int maxPrpItems = 0;

            List<string> alParams = new List<string>();

            // maxPrpItems is read for the area property and also bounds the enable-state loop
            // below.
            maxPrpItems = prpCamera.GetMaximumPropertyItemCount(
                (int)CamCtrl.eCamParamKinds.CamParmVmdArea);
            if ((prpCamera.IsSupportProperty(prpCamera.ModelNo,
                    (int)CamCtrl.eCamParamKinds.CamParmVmdArea))
                )
            {
                strWrk = null;
                if (0 < maxPrpItems)
                {
                    // i runs from 1 to maxPrpItems: the property is read at index i-1, while the
                    // CGI parameter gets number i, so the first area is property index 0 and
                    // parameter number 1. A null area is skipped and adds no coordinates.
                    for (int i = 1; (i - 1) < maxPrpItems; i++)
                    {
                        object val = prpCamera.GetValue(
                            (int)CamCtrl.eCamParamKinds.CamParmVmdArea, (i - 1));
                        if (null != val)
                        {
                            AlarmVmdArea area = (AlarmVmdArea)val;


                            // strWrk is filled by reference on each call and added right after the
                            // check, so each area appears in the order upper-left X, Y, then
                            // lower-right X, Y.
                            int iRetC = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUlx,
                                DeviceCtrl.eValueKinds.eValNumeric,
                                i, area.PosTopLeft.X, ref strWrk);

                            if (iRetC != 0)
                            {
                                return iRetC;
                            }

                            alParams.Add(strWrk);

                            iRetC = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUly,
                            DeviceCtrl.eValueKinds.eValNumeric,
                            i, area.PosTopLeft.Y, ref strWrk);

                            if (iRetC != 0)
                            {
                                return iRetC;
                            }

                            alParams.Add(strWrk);

                            iRetC = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBrx,
                                DeviceCtrl.eValueKinds.eValNumeric,
                                i, area.PosBottomRight.X, ref strWrk);

                            if (iRetC != 0)
                            {
                                return iRetC;
                            }

                            alParams.Add(strWrk);

                            iRetC = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBry,
                                DeviceCtrl.eValueKinds.eValNumeric,
                                i, area.PosBottomRight.Y, ref strWrk);

                            if (iRetC != 0)
                            {
                                return iRetC;
                            }

                            alParams.Add(strWrk);
                        }
                    }
                }
            }

            {
                // preno=0 is added whether or not any area was written.
                string wS = "preno=0";
                alParams.Add(wS);
            }

            if (prpCamera.IsSupportProperty(prpCamera.ModelNo,
                    (int)CamCtrl.eCamParamKinds.CamParmVmdEnableArea))
            {
                strWrk = null;
                if (0 < maxPrpItems)
                {
                    // Here i starts at 0 and the parameter number is i+1; true becomes 1 and false
                    // 0.
                    for (int i = 0; i < maxPrpItems; i++)
                    {
                        object val = prpCamera.GetValue(
                            (int)CamCtrl.eCamParamKinds.CamParmVmdEnableArea, i);

                        if (null != val)
                        {
                            int iRetC = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdState,
                                DeviceCtrl.eValueKinds.eValNumeric,
                                i + 1, ((bool)val) ? 1 : 0, ref strWrk);

                            if (iRetC != 0)
                            {
                                return iRetC;
                            }

                            alParams.Add(strWrk);
                        }
                    }
                }

                if (prpCamera.IsSupportProperty(prpCamera.ModelNo,
                        (int)CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive)
                    && (null != prpCamera.GetValue(
                        (int)CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive, 0)))
                {
                    // Once the property has a value at index 0, the sensitivity sent is always
                    // area_sens=8; the stored value itself is not read.
                    strWrk = "area_sens=8"; 
                    alParams.Add(strWrk); 
                }
            }

            // Even with no area or state parameters, the text still goes out carrying preno=0.
            CGIText txt = new CGIText();
            txt.CGIName = GetCgiName(eCGIKinds.CamCgiVmdArea);
            txt.CGIParm = CombainCGIParms(alParams);
            strCGITexts.Add(txt);

            return 0;
        }

        private void ChangeToMpegH264CGI()
        {

            // Rewrites entries 8 and 9 of the CGI name table and the MPEG parameter templates in
            // place on this instance. The templates keep the {0} slot for the value. No method in
            // this class writes the original names back.
            m_CgiNameTable[8] = "set_h264";
            m_CgiNameTable[9] = "set_h264_2";


            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] =
                "h264_rtsp_mode={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode2] =
                "h264_rtsp_mode2={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] =
                "h264_unimulti={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegQuality] =
                "h264_quality={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegTransmit] =
                "h264_transmit={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] =
                "h264_rtsp_mode={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegResolution] =
                "h264_resolution={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegBandwidth] =
                "h264_bandwidth={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegIvop] =
                "h264_Ivop={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] =
                "h264_unimulti={0}";
            return;
        }

        #endregion
    }
}
