/*
 * Transfers one camera model's settings over HTTP CGI requests and FTP, reusing the base class's
 * upload and download framework and overriding only the model-specific steps. On upload, a text
 * settings file made of KEY,"value" lines is scanned with pairs of parallel keyword tables. The
 * Setdata1, Setdata2 and Setdata3 ParamToUpload methods turn that text into matching arrays of
 * HTTP method types, CGI names, parameter strings and reboot flags. The matching UploadSetdata
 * method then sends those requests in order and stops at the first one that fails. The FTP methods
 * fetch or put a system configuration file; when no network info is passed in, they open the
 * camera's FTP port first and close it again afterwards. The CreateDeviceValTable and
 * CreateCgiText overrides edit lookup tables held by the base class, so those edits stay in effect
 * for later calls on the same instance.
 */
using System;
using System.Resources;
using System.Diagnostics;
using System.Net;
using System.IO;
using System.Threading;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// カメラ制御機能D(SW155)
    /// </summary>
    public class CamCtrlSW155 : Lorvolin.Bus.AdminConsole.CameraControl.CamCtrlNF302Latest
    {
        #region 静的メンバ定義
        /// <summary>
        /// 設定情報取得時のエラー分類
        /// </summary>
        private const int ERR_CLS_GET_DATA = 5007;

        /// <summary>
        /// アップロード対象の設定情報1のキーワード配列
        /// </summary>
        private static readonly string[] IMAGE_ADJUST_155_TBL =
                            new string[] {
                                              "WHITEBAL" , "APERTURE",
				                              "SENSITIVITY", "BLC",
                                              "ALCELC", "MEGASD",
                                              "SHUTTER", "AGC",
                                              "DNR", "CHROMA",
                                              "PEDESTAL", "BW,",
                                              "DARKCOMP", "RVOL",
                                              "BVOL" , "FACESD"
                                         };

        /// <summary>
        /// アップロード対象の設定情報1のキーワード配列
        /// </summary>
        /// <remarks>
        /// <para>[オーバーライド]</para>
        /// CGIパラメータとして使用しています。</remarks>
        private static readonly string[] IMAGE_ADJUST_PARAM_155_TBL =
                            new string[] {  
                                              "whitebalance", "sharpness",
				                               "slowshutter", "blc",
                                               "alc_elc", "sd",
                                               "shutter", "agc",
                                               "dnr", "chroma",
                                               "pedestal", "black_white",
                                               "dark_revise", "rvol",
                                               "bvol", "sd_face"
                                     };

        /// <summary>
        /// アップロード対象の設定情報2のキーワード配列
        /// </summary>
        private static readonly string[] IMAGE_ADJUST_155_TBL2 =
                            new string[] {  "CGI_IMAGE_ADJUST_MASKAREA"
                                         };

        /// <summary>
        /// アップロード対象の設定情報2のキーワード配列
        /// </summary>
        /// <remarks>
        /// <para>[オーバーライド]</para>
        /// CGIパラメータとして使用しています。</remarks>
        private static readonly string[] IMAGE_ADJUST_PARAM_155_TBL2 =
                            new string[] {  "mask=set&maskarea"
                                         };

        #region プライバシーモードのキーワード配列
        /// <summary>
        /// プライバシーモードのキーワード配列
        /// </summary>
        private static readonly string[] PRIVACYMODE_155_TBL =
                            new string[] {  
                                "PRVULX1", "PRVULY1", "PRVBRX1", "PRVBRY1",
                                "PRVULX2", "PRVULY2", "PRVBRX2", "PRVBRY2",
                                "PRVMODE1", "PRVMODE2"
                                         };

        /// <summary>
        /// プライバシーモードのキーワード配列
        /// </summary>
        /// <remarks>
        /// <para>[オーバーライド]</para>
        /// CGIパラメータとして使用しています。</remarks>
        private static readonly string[] PRIVACYMODE_PARAM_155_TBL =
                            new string[] {  
                                "area1_ulx", "area1_uly", "area1_brx", "area1_bry",
                                "area2_ulx", "area2_uly", "area2_brx", "area2_bry",
                                "zone1_display", "zone2_display"
                                         };
        #endregion

        #region 動体検知のキーワード配列
        /// <summary>
        /// 動体検知のキーワード配列
        /// </summary>
        private static readonly string[] VMDAREA_155_TBL =
                            new string[] {  
                                "VMDULX1", "VMDULY1", "VMDBRX1", "VMDBRY1",
                                "VMDULX2", "VMDULY2", "VMDBRX2", "VMDBRY2",
                                "VMDULX3", "VMDULY3", "VMDBRX3", "VMDBRY3",
                                "VMDULX4", "VMDULY4", "VMDBRX4", "VMDBRY4",
                                "VMDAREA", "VMDAREA2", "VMDAREA3", "VMDAREA4", 
								"VMDSTATUS1", "VMDSTATUS2", "VMDSTATUS3", "VMDSTATUS4",
								"VMDSENSE","VMDSENSE2","VMDSENSE3","VMDSENSE4",
                                "VMDLIGHTC"
                                         };

        /// <summary>
        /// 動体検知のキーワード配列
        /// </summary>
        /// <remarks>
        /// <para>[オーバーライド]</para>
        /// CGIパラメータのキーは、動体検知(CamCtrlNF302)クラスの対応する内容が
        /// そのまま使えないため、すべてオーバーライドしています。</remarks>
        private static readonly string[] VMDAREA_PARAM_155_TBL =
                            new string[] {        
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

        #endregion
        #region メンバ変数定義
        /// <summary>
        /// 內部パラメータ(設定ファイル格納フォルダ名)
        /// </summary>
        protected string m_SetupFolerName;
        /// <summary>
        /// 內部パラメータ(新設定ファイル名)
        /// </summary>
        protected string m_NewSetupFileName;
        #endregion
        #region プロパティ定義
        /// <summary>
        /// モデル番号の取得
        /// </summary>
        public override int ModelNo
        {
            get
            {
                return (int)ModelNoKind.ModelNoSW155;
            }
        }
        /// <summary>
        /// Current Setupファイル名
        /// </summary>
        public string CurSetupFileName
        {
            get
            {
                // Returns the base-class field m_CurSetupFileName. This class never assigns that
                // field, so its value depends entirely on base-class code.
                return (m_CurSetupFileName);
            }
        }
        /// <summary>
        /// 設定ファイル格納先フォルダ名
        /// </summary>
        public string SetupFolerName
        {
            get
            {
                // Defaults to the root of the C drive, set in the constructor. UploadFTPInfo
                // passes this value to ChangeDirectory on the camera's FTP server before it puts
                // the file.
                return (m_SetupFolerName);
            }
        }
        /// <summary>
        /// 新設定ファイル
        /// </summary>
        public string NewSetupFileName
        {
            get
            {
                // UploadFTPInfo uses this one name twice: for the local work file and for the
                // remote file name on the FTP server.
                return (m_NewSetupFileName);
            }
        }
        #endregion
        #region CamCtrlSW155メソッド(コンストラクタ・デストラクタ)
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlSW155()
        {
            // bCreateSuccess becomes true only after both defaults are assigned. If anything
            // before that point throws, the finally block calls Dispose(true) before the exception
            // leaves the constructor.
            bool bCreateSuccess = false;
            try
            {
                // These two defaults give the FTP upload its target: the file name used both
                // locally and remotely, and the remote folder the file is placed in.
                m_NewSetupFileName = "iprosetup.dat";
                m_SetupFolerName = @"C:\";
                bCreateSuccess = true;
            }
            finally
            {
                if (bCreateSuccess == false)
                {
                    // クラスの初期化が中断したときの処理
                    Dispose(true);
                }
            }
        }
        #endregion

        #region カメラ共通I/F実装メソッド(ファイル転送系・設定情報系)

        /// <summary>
        /// カメラ付加情報ファイル取得
        /// </summary>
        /// <param name="ipAddr">IPv4アドレス(ノード番号入り 例：192.168.0.10</param>
        /// <param name="strWinSavePath">パソコン側保存フォルダ名 フォルダだけ。ファイル名を付けては駄目。</param>
        /// <returns>0x - DLL共通 , 5x - 個別 参照</returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            // カメラクラスごとのファイル名でパソコンに保存する場合
            string strWinSaveFileName = m_CurSetupFileName;
            // The file is saved under CurSetupFileName (the name DownloadProperty last saved under, or null before any save).
            return (this.DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false, 2));
        }

        /// <summary>
        /// カメラ付加情報ファイル取得
        /// </summary>
        /// <param name="ipAddr">IPv4アドレス(ノード番号入り 例：192.168.0.10</param>
        /// <param name="strWinSavePath">パソコン側保存フォルダ名 フォルダだけ。ファイル名を付けては駄目。</param>
        /// <param name="strWinSaveFileName">カメラからダウンロードしたファイルをパソコンに保存する時のファイル名</param>
        /// <returns>0x - DLL共通 , 5x - 個別 参照</returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath,
            string strWinSaveFileName)
        {
            // Passes the same fixed trailing arguments, false and 2, as the two-argument overload.
            // Both overloads therefore reach the five-argument DownloadSetupFile the same way, and
            // only the save name differs.
            return (this.DownloadSetupFile(ipAddr, strWinSavePath,
                strWinSaveFileName, false, 2));
        }

        /// <summary>
        /// カメラ付加情報ファイル転送
        /// </summary>
        /// <param name="ipAddr">IPv4アドレス(ノード番号入り 例：192.168.0.10</param>
        /// <param name="strSetData">設定ファイルの中身（08h）読み込んだやつ)</param>
        /// <returns>0x - DLL共通 , 5x - 個別 参照</returns>
        /// <remarks>i-PRO専用の動作</remarks>
        public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
        {
            // Holds the running result code. Each POST overwrites it, it is set to OK after the
            // loop, and the finally block reads it to pick OK or NG for the timing line.
            int nRetCd = 0;

            bool bSuccessFlag;
            ProtocolHttp protocolHttp;
            string[] strCGIName;
            string[] strCGIParm;
            WebResult webResult;
            string strUri;
            string strLogText;
            string strNgTime;
            int[] iCGIhttpMethod = null;

            strCGIName = null;
            webResult = null;
            strCGIParm = null;
            strLogText = null;
            strUri = null;

            // Start time for the elapsed-seconds line written in the finally block. It is taken
            // before parsing, so the reported time covers both parsing and sending.
            DateTime dtNow = DateTime.Now;
            try
            {
                // Turns the settings text into parallel arrays, where entry ii of iCGIhttpMethod,
                // strCGIName and strCGIParm together describe one request. When
                // Setdata1ParamToUpload finds nothing to send, it leaves the arrays as they were
                // passed in, which here means null.
                nRetCd = this.Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
                if (!DeviceCtrl.IsSuccess(nRetCd))
                {
                    // A parse failure is rethrown with its own code. The first catch below then
                    // logs it and returns that code unchanged.
                    throw new AdminConsoleException(nRetCd);
                }

                // The credentials and port are read from the base-class fields at this point. One
                // ProtocolHttp instance serves every request in the loop.
                string strAdminPassword = m_strAdminPassword;
                string strAdminUserName = m_strAdminUserName;
                int nHttpPortNo = m_nHttpPortNo;

                protocolHttp = new ProtocolHttp(ipAddr, nHttpPortNo, strAdminUserName, strAdminPassword);
                // A null name array means nothing was parsed. It gives zero passes through the
                // loop, so the method falls through to the OK result without sending anything.
                int nCGICount = (null == strCGIName) ? 0 : strCGIName.Length;
                // Requests are sent strictly in array order, which keeps the order built by
                // Setdata1ParamToUpload. For example, get_camdetail is posted before the two
                // image_adjust entries of its group, and the set_basic entry goes before all of
                // them.
                for (int ii = 0; ii < nCGICount; ii++)
                {
                    // Type 1 means an HTTP POST with the parameter string as the body. Any other
                    // value sends a GET with the parameters appended after "?". The builders in
                    // this class only ever add 1.
                    if (1 == iCGIhttpMethod[ii])
                    {
                        int nState = -1;
                        string responceString = string.Empty;
                        // HttpPost fills nState with the HTTP status and responceString with the
                        // response body. Both are used only for the error log line.
                        nRetCd = protocolHttp.HttpPost(strCGIName[ii], string.Empty, strCGIParm[ii],
                            ref nState, ref responceString);
                        if (!protocolHttp.IsSuccess(nRetCd))
                        {
                            object[] logValue = 
						    {
							    protocolHttp.UriText, 
							    strCGIName[ii], strCGIParm[ii],
							    nState, responceString,
							    protocolHttp.LastOsError
						    };
                            SharedInstance.AppLog.Write(string.Format(null,
                                "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                logValue));
                            // Returns at the first failed POST, so later requests are not sent.
                            // The error class is ErrClsCgiImage2 and the detail is the protocol
                            // code from HttpPost. The finally block still runs and writes the
                            // timing line.
                            return (DeviceCtrl.MakeDllRetCode(
                                                (int)DeviceCtrl.eErrClasses.ErrClsCgiImage2,
                                                nRetCd
                                    ));
                        }
                    }
                    else
                    {
                        // In the GET form the parameter string is appended unchanged after "?".
                        // Any escaping therefore has to be done before it is placed in strCGIParm.
                        strUri = strCGIName[ii] + "?" + strCGIParm[ii];
                        webResult = protocolHttp.HttpGet(
                            strUri,
                            ProtocolHttp.ResponseTypes.String);
                        if (!protocolHttp.IsSuccess(webResult.StatusCode))
                        {
                            object[] logValue = 
						    {
							    protocolHttp.UriText, 
							    strCGIName[ii], strCGIParm[ii],
							    webResult.StatusCode, webResult.ResponseString,
							    protocolHttp.LastOsError
						    };
                            SharedInstance.AppLog.Write(string.Format(null,
                                "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                logValue));
                            // For a failed GET, the HTTP status code itself becomes the error
                            // detail instead of a protocol return code.
                            return (DeviceCtrl.MakeDllRetCode(
                                                (int)DeviceCtrl.eErrClasses.ErrClsCgiImage2,
                                                webResult.StatusCode
                                    ));
                        }
                    }
                }

                // Reached only after every request in the arrays succeeded, or when there was
                // nothing to send.
                nRetCd = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_COM_RET_NUMBER_OK,
                    DeviceCtrl.DLL_COM_RET_NUMBER_OK);
            }
            catch (AdminConsoleException exc)
            {
                this.WriteAppLog(exc);
                // An AdminConsoleException already carries a finished DLL code, so that code is
                // returned as it is. The next catch maps any other exception to ErrClsCgiImage2
                // with ErrCaseOther.
                nRetCd = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                this.WriteAppLog(exc);
                nRetCd = DeviceCtrl.MakeDllRetCode(
                    (int)DeviceCtrl.eErrClasses.ErrClsCgiImage2,
                    (int)DeviceCtrl.eRefErrId.ErrCaseOther);
            }
            finally
            {
                // This success test only chooses the OK or NG word for the debug timing line. It
                // never changes the value the method returns.
                bSuccessFlag = DeviceCtrl.IsSuccess(nRetCd);
                if (bSuccessFlag)
                {
                    strNgTime = "OK";
                }
                else
                {
                    strNgTime = "NG";
                }
                TimeSpan timespan = DateTime.Now - dtNow;
                Debug.WriteLine(string.Format(@"【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    timespan.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strNgTime));
            }
            return (nRetCd);
        }

        /// <summary>
        /// FTP情報アップロード
        /// </summary>
        /// <param name="ipAddr">IPv4アドレス(ノード番号入り 例：192.168.0.10</param>
        /// <param name="getsyscfgData">Current system.cfg Data</param>
        /// <param name="strFileDataAll">各設定ファイルの中身</param>
        /// <param name="camNwInfo">カメラネットワーク情報クラス</param>
        /// <returns>0x - DLL共通 , 5x - 個別 参照</returns>
        /// <remarks>i-PRO専用の動作</remarks>
        public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll,
                    CamNetworkInfo camNwInfo)
        {
            int nRetCd = 0;
            bool bSuccessFlag;
            ProtocolFtpExt protocolFtpExt = null;

            string strWorkFolder = string.Empty;
            string strFilePath = string.Empty;
            int nOpenState;
            bool bOpenByMe = false;
            string strNgTime;
            string strAdminPassword = m_strAdminPassword;
            string strAdminUserName = m_strAdminUserName;
            int nHttpPortNo = m_nHttpPortNo;
            // Built before the try block and used only for HTTP work: reading network info and
            // opening or closing the FTP port. The file transfer itself goes through a separate
            // ProtocolFtpExt.
            ProtocolHttp protocolHttp =
                        new ProtocolHttp(ipAddr, nHttpPortNo, strAdminUserName, strAdminPassword);

            DateTime dtNow = DateTime.Now;
            try
            {
                // TEMP Work Folder
                object[] formatValue2 = { };
                // The work folder is DataPath plus a subfolder named after the camera's IPv4
                // address, for example DataPath\192.168.0.10. Uploads to different cameras
                // therefore use different local folders.
                strWorkFolder = SharedInstance.DataPath + @"\" +
                    ConvertIp.ToString(ipAddr.GetAddressBytes());
                // With an empty argument array, string.Format returns the text unchanged unless it
                // contains "{" or "}". Such a character would make it throw, and the generic catch
                // would return ErrCaseOther.
                strWorkFolder = string.Format(strWorkFolder, formatValue2);
                if (!Directory.Exists(strWorkFolder))
                {
                    Directory.CreateDirectory(strWorkFolder);
                }

                //new system.cfg file path
                object[] formatValue = { };
                strFilePath = strWorkFolder +
                            string.Format(@"\" + this.NewSetupFileName, formatValue);

                //new system.cfg file
                if (!File.Exists(strFilePath))
                {
                    // The file is written only when it does not already exist. A file already at
                    // this path is uploaded as it is, and getsyscfgData is then not used. A null
                    // getsyscfgData creates an empty file.
                    FileStream fileStream = new FileStream(
                        strFilePath, FileMode.Create, FileAccess.ReadWrite);
                    if (null != getsyscfgData)
                    {
                        int cnt = 0;
                        while (cnt < getsyscfgData.Length)
                        {
                            fileStream.WriteByte(getsyscfgData[cnt]);
                            cnt++;
                        }
                    }
                    fileStream.Close();
                }

                // When the caller passes no network info, this method owns the port state. It
                // downloads the info, opens the FTP port if needed, and sets bOpenByMe so the
                // finally block closes the port again.
                if (null == camNwInfo)
                {
                    // ポート開放
                    bOpenByMe = true;
                    camNwInfo = new CamNetworkInfo();
                    nRetCd = camNwInfo.DownloadNetworkInfo(protocolHttp);
                    if (!DeviceCtrl.IsSuccess(nRetCd))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRefErrId.ErrSetNetworkInfoFailed, nRetCd));
                    }
                    // CanAccessFtp false means FTP is not reachable yet. The port is then opened
                    // through the HTTP connection before the FTP connect is tried.
                    if (!camNwInfo.CanAccessFtp)
                    {
                        // カメラにアクセスできない場合はポートを開放する
                        nRetCd = this.OpenPort(DeviceCtrl.UriSchemes.Ftp, protocolHttp, string.Empty);
                        if (!DeviceCtrl.IsSuccess(nRetCd))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRefErrId.ErrOpenPortFailed, nRetCd));
                        }
                    }
                }
                // FTP接続
                protocolFtpExt = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);
                // The FTP session uses the FtpPortNo, AdminUserName and AdminPassword properties,
                // not the HTTP port number captured earlier.
                nRetCd = protocolFtpExt.Connect();
                if (!protocolFtpExt.IsSuccess(nRetCd))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRefErrId.ErrFtpConnectFailed, nRetCd));
                }

                int[] igFileNotFound;
                igFileNotFound = new int[1];
                igFileNotFound[0] = 550;        // ファイルが見つからない

                // FTP 作成するディレクトリに変更
                nRetCd = protocolFtpExt.ChangeDirectory(this.SetupFolerName);
                // Only reply 550 from ChangeDirectory is let through. In that case the session is
                // disconnected and control goes on to the upload call below. Any other failing
                // reply throws ErrFtpChangeDirectoryFailed.
                if (!protocolFtpExt.IsSuccess(nRetCd))
                {
                    if (550 != nRetCd)
                    {
                        // 異なる場合は異常終了扱い
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRefErrId.ErrFtpChangeDirectoryFailed, nRetCd));
                    }
                    else
                    {
                        // フォルダが見つからない場合は切断する。
                        protocolFtpExt.Disconnect();
                    }
                }

                // ファイルアップロード
                nRetCd = protocolFtpExt.UploadFile(strFilePath, this.NewSetupFileName);
                // On an upload failure, the IP address and code are logged, the session is closed
                // and, if FTP was not reachable, the port is closed here. The method then returns
                // ErrFtpUploadFailed.
                if (!protocolFtpExt.IsSuccess(nRetCd))
                {
                    // upload エラー
                    object[] logValue =
					{
						ConvertIp.ToString(ipAddr.GetAddressBytes()),
						nRetCd
					};
                    SharedInstance.AppLog.Write(string.Format(null,
                        "Err: Upload the setup file. IP:{0:s} ret:={1:d}",
                        logValue));
                    // ファイルをアップロードできていない場合は、切断してエラーを返す
                    protocolFtpExt.Disconnect();
                    // カメラのFTPのクローズ
                    if (!camNwInfo.CanAccessFtp)
                    {
                        // This close runs whoever opened the port. The finally block may call
                        // ClosePort again when this method opened it and m_OpenedPortStateArry
                        // still marks FTP as open.
                        this.ClosePort(DeviceCtrl.UriSchemes.Ftp, protocolHttp, string.Empty);
                    }
                    // The finally block still runs after this return and removes the work file and
                    // the folder when it is empty.
                    return (DeviceCtrl.MakeDllRetCode(
                        (int)DeviceCtrl.eRefErrId.ErrFtpUploadFailed,
                        nRetCd));
                }

                // The session is closed before WaitForReboot. That call sleeps in one-second steps
                // for 60 seconds, checking for an abort, and then runs the base wait.
                protocolFtpExt.Disconnect();

                //カメラのリブート待ち
                nRetCd = this.WaitForReboot();

                // The result of WaitForReboot, including its abort code, is replaced here by the
                // plain OK code.
                nRetCd = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_COM_RET_NUMBER_OK,
                    DeviceCtrl.DLL_COM_RET_NUMBER_OK);
            }
            catch (AdminConsoleException exc)
            {
                this.WriteAppLog(exc);
                nRetCd = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                this.WriteAppLog(exc);
                nRetCd = DeviceCtrl.MakeDllRetCode(
                    (int)DeviceCtrl.eErrClasses.ErrClsCgiImage2,
                    (int)DeviceCtrl.eRefErrId.ErrCaseOther);
            }
            finally
            {
                // Covers exits by exception after Connect. The IsConnected check avoids
                // disconnecting a session that an earlier path already closed.
                if ((null != protocolFtpExt) && (true == protocolFtpExt.IsConnected))
                {
                    protocolFtpExt.Disconnect();
                }

                // Closes the port only when all three hold: this method did the opening
                // (bOpenByMe), FTP was reported as not reachable, and the FTP entry of
                // m_OpenedPortStateArry says the port is open.
                if ((true == bOpenByMe) && (null != camNwInfo) &&
                    (false == camNwInfo.CanAccessFtp))
                {
                    // 本メソッドで開いた場合は閉じる　※カメラにアクセスできた場合は、CanAccessFtp = true
                    bool bOpenState = this.m_OpenedPortStateArry[(int)DeviceCtrl.UriSchemes.Ftp];
                    if (true == bOpenState)
                    {
                        nOpenState = this.ClosePort(DeviceCtrl.UriSchemes.Ftp, protocolHttp, string.Empty);
                        if (!DeviceCtrl.IsSuccess(nOpenState))
                        {
                            // On the early return after a failed upload, the returned code was
                            // computed before finally ran, so this assignment does not change what
                            // the caller gets. On the normal path it replaces OK with
                            // ErrClosePortFailed.
                            nRetCd = DeviceCtrl.MakeDllRetCode(
                                (int)DeviceCtrl.eRefErrId.ErrClosePortFailed,
                                nOpenState);
                        }
                    }
                }

                // アップロード用ファイル削除 & 作業用フォルダ削除
                if ((false == string.IsNullOrEmpty(strFilePath)) &&
                    (true == File.Exists(strFilePath)))
                {
                    //  ファイル削除
                    File.Delete(strFilePath);

                    //  フォルダ削除
                    if ((true == Directory.Exists(strWorkFolder)) && (Directory.GetFileSystemEntries(strWorkFolder).Length == 0))
                    {
                        // The folder is removed only after its file, only when the file existed,
                        // and only when nothing else is left in it.
                        Directory.Delete(strWorkFolder);
                    }
                }

                // The timing line reports OK or NG from nRetCd as it stands after any port-close
                // result has been recorded.
                bSuccessFlag = DeviceCtrl.IsSuccess(nRetCd);
                if (bSuccessFlag)
                {
                    strNgTime = "OK";
                }
                else
                {
                    strNgTime = "NG";
                }
                TimeSpan timespan = DateTime.Now - dtNow;
                Debug.WriteLine(string.Format(@"【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    timespan.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strNgTime));
            }
            return (nRetCd);
        }

        /// <summary>
        /// カメラ付加情報ファイル転送2
        /// </summary>
        /// <param name="ipAddr">IPv4アドレス(ノード番号入り 例：192.168.0.10</param>
        /// <param name="strSetData">設定ファイルの中身（08h）読み込んだやつ)</param>
        /// <param name="camNwInfo">カメラネットワーク情報クラス</param>
        /// <returns>0x - DLL共通 , 5x - 個別 参照</returns>
        /// <remarks>i-PRO専用の動作</remarks>
        public override int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
            int nRetCd = 0;

            bool bSuccessFlag;
            ProtocolHttp protocolHttp;
            string[] strCGIName;
            string[] strCGIParm;
            bool[] breboot;
            WebResult webResult;
            string strUri;
            string strLogText;
            string strNgTime;
            int[] iCGIhttpMethod = null;

            strCGIName = null;
            strCGIParm = null;
            breboot = null;
            webResult = null;
            strUri = null;
            strLogText = null;

            DateTime dtNow = DateTime.Now;
            try
            {
                // Unlike Setdata1, this builder also returns breboot, one flag per request, and
                // reads camNwInfo to compare the current network speed. On success it always
                // assigns the arrays, using empty ones when nothing matched.
                nRetCd = this.Setdata2ParamToUpload(strSetData,
                            ref iCGIhttpMethod, ref strCGIName, ref strCGIParm, ref breboot, camNwInfo);
                if (!DeviceCtrl.IsSuccess(nRetCd))
                {
                    throw new AdminConsoleException(nRetCd);
                }

                string strAdminPassword = m_strAdminPassword;
                string strAdminUserName = m_strAdminUserName;
                int nHttpPortNo = m_nHttpPortNo;

                protocolHttp = new ProtocolHttp(ipAddr, nHttpPortNo, strAdminUserName, strAdminPassword);
                // Read without a null check. This relies on the success branch of
                // Setdata2ParamToUpload always assigning strCGIName, with an empty array when
                // there is nothing to send.
                int nCGICount = strCGIName.Length;
                for (int ii = 0; ii < nCGICount; ii++)
                {
                    if (1 == iCGIhttpMethod[ii])
                    {
                        int nState = -1;
                        string responceString = string.Empty;
                        nRetCd = protocolHttp.HttpPost(strCGIName[ii], string.Empty, strCGIParm[ii],
                            ref nState, ref responceString);
                        if (!protocolHttp.IsSuccess(nRetCd))
                        {
                            object[] logValue = 
						    {
							    protocolHttp.UriText, 
							    strCGIName[ii], strCGIParm[ii],
							    nState, responceString,
							    protocolHttp.LastOsError
						    };
                            SharedInstance.AppLog.Write(string.Format(null,
                                "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                logValue));
                            return (DeviceCtrl.MakeDllRetCode(
                                                (int)DeviceCtrl.eErrClasses.ErrClsCgiImage2,
                                                nRetCd));
                        }
                        else
                        {
                            //リブートする設定の時は、リブート待ち時間を入れる
                            if (true == breboot[ii])
                            {
                                // A request flagged for reboot is followed by WaitForReboot. In
                                // this class only the network-speed change carries that flag. The
                                // wait's return value is not checked, so an abort during the wait
                                // does not stop the remaining requests.
                                this.WaitForReboot();
                            }
                        }
                    }
                    else
                    {
                        strUri = strCGIName[ii] + "?" + strCGIParm[ii];
                        webResult = protocolHttp.HttpGet(
                            strUri,
                            ProtocolHttp.ResponseTypes.String);
                        if (!protocolHttp.IsSuccess(webResult.StatusCode))
                        {
                            object[] logValue = 
						    {
							    protocolHttp.UriText, 
							    strCGIName[ii], strCGIParm[ii],
							    webResult.StatusCode, webResult.ResponseString,
							    protocolHttp.LastOsError
						    };
                            SharedInstance.AppLog.Write(string.Format(null,
                                "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                logValue));
                            return (DeviceCtrl.MakeDllRetCode(
                                                (int)DeviceCtrl.eErrClasses.ErrClsCgiImage2,
                                                webResult.StatusCode
                                    ));
                        }
                        else
                        {
                            //リブートする設定の時は、リブート待ち時間を入れる
                            if (true == breboot[ii])
                            {
                                // The same reboot wait applies to the GET form. It only happens
                                // after the request succeeded, because a failure has already
                                // returned above.
                                this.WaitForReboot();
                            }
                        }
                    }
                }

                // Reached after every request succeeded and every flagged reboot wait finished or
                // was aborted.
                nRetCd = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_COM_RET_NUMBER_OK,
                    DeviceCtrl.DLL_COM_RET_NUMBER_OK);
            }
            catch (AdminConsoleException exc)
            {
                this.WriteAppLog(exc);
                nRetCd = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                this.WriteAppLog(exc);
                nRetCd = DeviceCtrl.MakeDllRetCode(
                    (int)DeviceCtrl.eErrClasses.ErrClsCgiImage2,
                    (int)DeviceCtrl.eRefErrId.ErrCaseOther);
            }
            finally
            {
                bSuccessFlag = DeviceCtrl.IsSuccess(nRetCd);
                if (bSuccessFlag)
                {
                    strNgTime = "OK";
                }
                else
                {
                    strNgTime = "NG";
                }
                TimeSpan timespan = DateTime.Now - dtNow;
                Debug.WriteLine(string.Format(@"【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    timespan.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strNgTime));
            }
            return (nRetCd);
        }

        /// <summary>
        /// カメラ付加情報ファイル転送3
        /// </summary>
        /// <param name="ipAddr">IPv4アドレス(ノード番号入り 例：192.168.0.10</param>
        /// <param name="strSetData">設定ファイルの中身（08h）読み込んだやつ)</param>
        /// <param name="camNwInfo">カメラネットワーク情報クラス</param>
        /// <param name="mergeFlg">機器設定ファイルマージオプション</param>
        /// <returns>0x - DLL共通 , 5x - 個別 参照</returns>
        public override int UploadSetdata3(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo, long mergeFlg)
        {
            int nRetCd = 0;

            bool bSuccessFlag;
            ProtocolHttp protocolHttp;
            string[] strCGIName;
            string[] strCGIParm;
            bool[] breboot;
            WebResult webResult;
            string strUri;
            string strLogText;
            string strNgTime;

            strCGIName = null;
            strCGIParm = null;
            breboot = null;
            webResult = null;
            strUri = null;
            strLogText = null;
            int[] iCGIhttpMethod = null;

            DateTime dtNow = DateTime.Now;
            try
            {
                // mergeFlg is passed on to Setdata3ParamMergeFlgToUpload, which decides which
                // settings are included. When the IP_ADDR merge bit is clear, that method in this
                // class adds nothing, the arrays come back empty and the loop below does nothing.
                nRetCd = this.Setdata3ParamToUpload(strSetData,
                            ref iCGIhttpMethod, ref strCGIName, ref strCGIParm, ref breboot, camNwInfo, mergeFlg);

                if (!DeviceCtrl.IsSuccess(nRetCd))
                {
                    throw new AdminConsoleException(nRetCd);
                }

                string strAdminPassword = m_strAdminPassword;
                string strAdminUserName = m_strAdminUserName;
                int nHttpPortNo = m_nHttpPortNo;

                protocolHttp = new ProtocolHttp(ipAddr, nHttpPortNo, strAdminUserName, strAdminPassword);
                // As with Setdata2, the builder assigns empty arrays when there is nothing to
                // send, so strCGIName is not null here after a successful build.
                int nCGICount = strCGIName.Length;
                for (int ii = 0; ii < nCGICount; ii++)
                {
                    if (1 == iCGIhttpMethod[ii])
                    {
                        int nState = -1;
                        string responceString = string.Empty;
                        nRetCd = protocolHttp.HttpPost(strCGIName[ii], string.Empty, strCGIParm[ii],
                            ref nState, ref responceString);
                        if (!protocolHttp.IsSuccess(nRetCd))
                        {
                            object[] logValue = 
						    {
							    protocolHttp.UriText, 
							    strCGIName[ii], strCGIParm[ii],
							    nState, responceString,
							    protocolHttp.LastOsError
						    };
                            SharedInstance.AppLog.Write(string.Format(null,
                                "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                logValue));
                            return (DeviceCtrl.MakeDllRetCode(
                                                (int)DeviceCtrl.eErrClasses.ErrClsCgiImage2,
                                                nRetCd));
                        }
                        else
                        {
                            //リブートする設定の時は、リブート待ち時間を入れる
                            if (true == breboot[ii])
                            {
                                // Whether a reboot wait happens depends only on breboot. Every
                                // entry added by Setdata3ParamMergeFlgToUpload in this class
                                // carries false, so these waits come only from subclass overrides.
                                this.WaitForReboot();
                            }
                        }
                    }
                    else
                    {
                        strUri = strCGIName[ii] + "?" + strCGIParm[ii];
                        webResult = protocolHttp.HttpGet(
                            strUri,
                            ProtocolHttp.ResponseTypes.String);
                        if (!protocolHttp.IsSuccess(webResult.StatusCode))
                        {
                            object[] logValue = 
						    {
							    protocolHttp.UriText, 
							    strCGIName[ii], strCGIParm[ii],
							    webResult.StatusCode, webResult.ResponseString,
							    protocolHttp.LastOsError
						    };
                            SharedInstance.AppLog.Write(string.Format(null,
                                "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                logValue));
                            return (DeviceCtrl.MakeDllRetCode(
                                                (int)DeviceCtrl.eErrClasses.ErrClsCgiImage2,
                                                webResult.StatusCode
                                    ));
                        }
                        else
                        {
                            //リブートする設定の時は、リブート待ち時間を入れる
                            if (true == breboot[ii])
                            {
                                this.WaitForReboot();
                            }
                        }
                    }
                }

                // Reached only after every collected request succeeded.
                nRetCd = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_COM_RET_NUMBER_OK,
                    DeviceCtrl.DLL_COM_RET_NUMBER_OK);
            }
            catch (AdminConsoleException exc)
            {
                this.WriteAppLog(exc);
                nRetCd = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                this.WriteAppLog(exc);
                nRetCd = DeviceCtrl.MakeDllRetCode(
                    (int)DeviceCtrl.eErrClasses.ErrClsCgiImage2,
                    (int)DeviceCtrl.eRefErrId.ErrCaseOther);
            }
            finally
            {
                bSuccessFlag = DeviceCtrl.IsSuccess(nRetCd);
                if (bSuccessFlag)
                {
                    strNgTime = "OK";
                }
                else
                {
                    strNgTime = "NG";
                }
                TimeSpan timespan = DateTime.Now - dtNow;
                Debug.WriteLine(string.Format(@"【所要時間】付加情報設定3アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    timespan.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strNgTime));
            }
            return (nRetCd);
        }

        /// <summary>
        /// ファームウェア更新終了待ち処理
        /// </summary>
        /// <param name="iPAddress">カメラIPアドレス</param>
        /// <param name="httpPortNo">カメラHTTPポート番号</param>
        /// <param name="userName">ユーザー名</param>
        /// <param name="password">パスワード</param>
        /// <returns>0x - DLL共通 , 5x - 個別 参照</returns>
        override protected int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            // 60秒待ってから基底クラスの終了待ちを行う
            Thread.Sleep(60000);
            // The 60-second sleep before this call cannot be interrupted. CamCtrl.m_IsAbort is not
            // checked during it, unlike in WaitForReboot, so every firmware-update wait takes at
            // least a minute.
            return (base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password));
        }

        #endregion

        #region カメラリブート待ち

        /// <summary>
        /// カメラリブート待ち処理
        /// </summary>
        override protected int WaitForReboot()
        {
            // このメソッドはファームウェア更新時もリブート待ちで使用するので、
            // 中断処理が必要
            bool bTrue = true;

            // Counts one-second sleeps. Sixty passes give a fixed minimum wait before the base
            // reboot wait runs.
            int nLoopCount = 0;

            // The abort flag is checked before each sleep, so an abort raised during the wait is
            // noticed within about one second.
            do
            {
                // 中断
                if (bTrue == CamCtrl.m_IsAbort)
                {
                    Debug.WriteLine("再起動待ち中断(i-PROカメラ:SW155)");
                    // The class part of this code is OK while the detail is Error5061. The code
                    // therefore differs from the plain OK code, which is built from two OK parts.
                    return (DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_COM_RET_NUMBER_OK,
                                (int)DeviceCtrl.eClsErrDetail_D.Error5061
                                        )
                           );      // 5061:中断
                }

                Thread.Sleep(1000);
                nLoopCount++;
            } while (nLoopCount < 60);      // 60秒

            // After the full 60 seconds without an abort, the result comes from the base class's
            // own reboot wait.
            return (base.WaitForReboot());
        }
        #endregion

        #region サブクラスへのオーバーライド-メソッド(CGIテキスト作成系)

        /// <summary>
        /// CGIネーム,CGIパラメータ作成用のパラメータ名テーブルの生成
        /// </summary>
        override protected void CreateCgiParameterNameTable()
        {
            base.CreateCgiParameterNameTable();
            // Adds the format for the second stream's RTSP mode after the base table is built.
            // ChangeToMpegH264CGI later overwrites this key with the h264_rtsp_mode2 form.
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegRtspMode2,    "rtsp_mode2={0}");
        }

        /// <summary>
        /// アップロード時の実行CGI順序定義の作成
        /// </summary>
        /// <remarks>
        /// <list type="bullet">
        /// <item>先頭にJPEG送信モード</item>
        /// <item>Mpeg → Mpeg2 → RTSP の順</item>
        /// <item>最後にSDメモリ</item>
        /// </list>
        /// </remarks>
        override protected void CreateUploadCgiSequence()
        {
            // The base sequence is built first and then edited in place, so the edits below work
            // on whatever groups the base placed in m_CgiCamGroupKindTable.
            base.CreateUploadCgiSequence();

            int i;
            const int CGI_GROUP_COUNT = 3;
            // Each Mpeg group is replaced, not extended, by a three-entry group: Mpeg, then Mpeg2,
            // then RTSP, each with its own error class and text builder. The Mpeg and Mpeg2
            // builders switch the CGI names to their h264 forms when they run.
            for (i = 0; i < m_CgiCamGroupKindTable.Count; i++)
            {
                // Mpegを3リストに作り変える
                if (UploadGroupType.Mpeg == m_CgiCamGroupKindTable[i].GroupType)
                {
                    CgiCamInfo[] CgiCamInfo = new CgiCamInfo[CGI_GROUP_COUNT];
                    CgiCamInfo[0] = new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiMpeg,
                            true, DeviceCtrl.eErrClasses.ErrClsCgiMpeg,
                            this.CreateCgiTextMpeg);
                    CgiCamInfo[1] = new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiMpeg2,
                            true, DeviceCtrl.eErrClasses.ErrClsCgiMpeg2,
                            this.CreateCgiTextMpeg2);
                    CgiCamInfo[2] = new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiMpegRtsp,
                            true, DeviceCtrl.eErrClasses.ErrClsCgiMpegRtsp,
                            this.CreateCgiTextMpegRtsp);
                    m_CgiCamGroupKindTable[i] = new CgiCamGroupKind(
                        UploadGroupType.Mpeg, CgiCamInfo);
                }
            }

            // 先頭にJPEG送信モード
            CgiCamInfo[] CgicamInfoJpegCmode = new CgiCamInfo[]{
                    new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiImageCaptureMode,
                        true, true, DeviceCtrl.eErrClasses.ErrClsCgiImageCaptureMode,
                        this.CreateCgiTextJpegImageCaptureMode)
                };
            // Inserted after the loop, so the loop's indices only ever referred to base groups.
            // Position 0 makes JPEG capture mode the first group sent. The group is typed Alarm
            // and holds only the capture-mode entry.
            m_CgiCamGroupKindTable.Insert(0,
                    new CgiCamGroupKind(UploadGroupType.Alarm, CgicamInfoJpegCmode));

            // 最後にSD
            CgiCamInfo[] CgicamInfoSdMemory = new CgiCamInfo[]{
                    new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiSD,
                        true, true, DeviceCtrl.eErrClasses.ErrClsCgiSD,
                        this.CreateCgiTextSdMemory),
                };
            // Appended last, so the SD memory CGI runs after every other group, including the
            // three-entry Mpeg groups.
            m_CgiCamGroupKindTable.Add(
                    new CgiCamGroupKind(UploadGroupType.SdMemory, CgicamInfoSdMemory));
        }
        #endregion
        #region サブクラスへのオーバーライド-メソッド(共通記述解析メソッド)

        /// <summary>
        /// sysconfigのFTP関連設定をダウンロード
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="strWinSavePath">FTPサーバ設定情報を格納（配置）フォルダ</param>
        /// <param name="strWinSaveFileName">FTPサーバ設定情報を保存するファイル名</param>
        /// <param name="camNwInfo">カメラネットワーク情報クラス</param>
        /// <returns>0x - DLL共通 , 5x - 個別 参照</returns>
        override protected int GetFTPInfo(IPAddress ipAddr, string strWinSavePath,
                    string strWinSaveFileName, CamNetworkInfo camNwInfo)
        {
            int nRetCd = 0;
            bool bSuccessFlag;
            ProtocolFtpExt protocolFtpExt = null;
            LogInfoFtp objDownloadInfo = null;
            string strSaveFolder = null;
            string FileNameExt;
            int nOpenState;
            int[] igFtpOnlyRetCd;
            ProtocolHttp protocolHttp;
            bool bOpenByMe = false;
            string strNgTime;
            string strAdminPassword = m_strAdminPassword;
            string strAdminUserName = m_strAdminUserName;
            int nHttpPortNo = m_nHttpPortNo;

            igFtpOnlyRetCd = null;
            string strFileName = null;
            string strSaveFileName = null;

            protocolHttp = null;
            FileNameExt = null;

            DateTime dtNow = DateTime.Now;
            try
            {
                // Built inside the try block, so a failure while constructing it is caught. It is
                // used only for the network-info download and for opening and closing the port.
                protocolHttp = new ProtocolHttp(ipAddr, nHttpPortNo, strAdminUserName, strAdminPassword);

                // sysconfigのFTP関連項目
                FileNameExt = ".";
                // ドライブ：C_Drive  ファイル名：system.cfg
                objDownloadInfo = new LogInfoFtp(LogInfoFtp.UnitTypes.File,
                        "C:\\", FileNameExt, "system.cfg", "C_Drive");

                // objDownloadInfo describes a single file, system.cfg, with its unit type set to
                // File. The File branch further down is therefore the one taken.
                strSaveFolder = strWinSavePath;
                // The local save folder is created when missing. The downloaded file goes directly
                // into it, not into a subfolder.
                if (!Directory.Exists(strWinSavePath))
                {
                    Directory.CreateDirectory(strWinSavePath);
                }

                // Follows the same port-ownership rule as UploadFTPInfo. Only when no network info
                // is passed does this method open the FTP port, and bOpenByMe tells the finally
                // block to close it.
                if (null == camNwInfo)
                {
                    // ポート開放
                    bOpenByMe = true;
                    camNwInfo = new CamNetworkInfo();
                    nRetCd = camNwInfo.DownloadNetworkInfo(protocolHttp);
                    if (!DeviceCtrl.IsSuccess(nRetCd))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                            (int)DeviceCtrl.eRefErrId.ErrSetNetworkInfoFailed,
                            nRetCd));
                    }
                    if (!camNwInfo.CanAccessFtp)
                    {
                        // カメラにアクセスできない場合はポートを開放する
                        nRetCd = this.OpenPort(DeviceCtrl.UriSchemes.Ftp, protocolHttp, string.Empty);
                        if (!DeviceCtrl.IsSuccess(nRetCd))
                        {
                            throw new AdminConsoleException(
                                DeviceCtrl.MakeDllRetCode(
                                    (int)DeviceCtrl.eRefErrId.ErrOpenPortFailed,
                                    nRetCd));
                        }
                    }
                }

                //ダウンロード
                protocolFtpExt = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);
                // Connect failures are thrown with ErrFtpConnectFailed, and the finally block then
                // closes any port this method opened.
                nRetCd = protocolFtpExt.Connect();
                if (!protocolFtpExt.IsSuccess(nRetCd))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRefErrId.ErrFtpConnectFailed, nRetCd));
                }

                igFtpOnlyRetCd = new int[1];
                igFtpOnlyRetCd[0] = 550;        // ファイルが見つからない

                // The directory change is skipped when DriveName is empty or ".". Reply 550 is
                // accepted by disconnecting; any other failure throws ErrFtpChangeDirectoryFailed.
                if ((false == string.IsNullOrEmpty(objDownloadInfo.DriveName)) &&
                    (false == (@"." == objDownloadInfo.DriveName)))
                {
                    // TARGET FILE
                    nRetCd = protocolFtpExt.ChangeDirectory(objDownloadInfo.DriveName);
                    if (!protocolFtpExt.IsSuccess(nRetCd))
                    {
                        if (550 != nRetCd)
                        {
                            // 異なる場合は異常終了扱い
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRefErrId.ErrFtpChangeDirectoryFailed, nRetCd));
                        }
                        else
                        {
                            // フォルダが見つからないのはOK。
                            protocolFtpExt.Disconnect();
                        }
                    }
                }

                //ダウンロードファイル指定
                if (LogInfoFtp.UnitTypes.Folder == objDownloadInfo.UnitType)
                {
                    // DL : Forder
                    nRetCd = DownloadFtpFolder(protocolFtpExt, objDownloadInfo.FolderName,
                                                                Path.Combine(strWinSavePath, objDownloadInfo.SaveFolderName),
                                                                igFtpOnlyRetCd);
                    // Detail 550 (not found) counts as success here, so a missing remote folder
                    // still yields an OK result.
                    if ((DeviceCtrl.IsSuccess(nRetCd)) || (550 == DeviceCtrl.GetDllErrDetail(nRetCd)))
                    {
                        // OK
                    }
                    else
                    {
                        throw new AdminConsoleException(nRetCd);
                    }
                }
                else
                {
                    strFileName = string.Format(@"{0}", objDownloadInfo.FileName);
                    // The saved name is the caller's name plus ".dat". For example,
                    // strWinSaveFileName "cam01" is stored as cam01.dat inside strWinSavePath.
                    strSaveFileName = string.Format(@"{0}.dat", strWinSaveFileName);
                    // DL : File
                    nRetCd = protocolFtpExt.DownloadFile(strFileName, Path.Combine(strWinSavePath, strSaveFileName));
                    if (!protocolFtpExt.IsSuccess(nRetCd))
                    {
                        // A missing remote file, with detail 550, is also accepted, and the method
                        // still returns OK. Any other download failure is thrown with its own
                        // code.
                        if (550 == DeviceCtrl.GetDllErrDetail(nRetCd))
                        {
                            // OK
                        }
                        else
                        {
                            throw new AdminConsoleException(nRetCd);
                        }
                    }
                }
                protocolFtpExt.Disconnect();
                nRetCd = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_COM_RET_NUMBER_OK, DeviceCtrl.DLL_COM_RET_NUMBER_OK);
            }
            catch (AdminConsoleException exc)
            {
                this.WriteAppLog(exc);
                nRetCd = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                this.WriteAppLog(exc);
                // Unexpected exceptions here use the settings-read error class ERR_CLS_GET_DATA,
                // not the CGI image class used by the upload methods.
                nRetCd = DeviceCtrl.MakeDllRetCode(ERR_CLS_GET_DATA, (int)DeviceCtrl.eRefErrId.ErrCaseOther);
            }
            finally
            {
                if ((null != protocolFtpExt) && (true == protocolFtpExt.IsConnected))
                {
                    protocolFtpExt.Disconnect();
                }
                if ((true == bOpenByMe) && (null != camNwInfo) &&
                    (false == camNwInfo.CanAccessFtp))
                {
                    // 本メソッドで開いた場合は閉じる　※カメラにアクセスできた場合は、CanAccessFtp = true
                    bool bOpenState = this.m_OpenedPortStateArry[(int)DeviceCtrl.UriSchemes.Ftp];
                    if (true == bOpenState)
                    {
                        nOpenState = this.ClosePort(DeviceCtrl.UriSchemes.Ftp, protocolHttp, string.Empty);
                        if (!DeviceCtrl.IsSuccess(nOpenState))
                        {
                            // A failed close replaces an OK result with ErrClosePortFailed,
                            // because this method ends with the single return of nRetCd.
                            nRetCd = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRefErrId.ErrClosePortFailed, nOpenState);
                        }
                    }
                }

                bSuccessFlag = DeviceCtrl.IsSuccess(nRetCd);
                if (bSuccessFlag)
                {
                    strNgTime = "OK";
                }
                else
                {
                    strNgTime = "NG";
                }
                TimeSpan timespan = DateTime.Now - dtNow;
                Debug.WriteLine(string.Format(@"【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}",
                    timespan.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strNgTime));
            }
            return (nRetCd);
        }

        /// <summary>
        /// カメラ設定情報2リード
        /// </summary>
        /// <param name="ipAddr">ipアドレス</param>
        /// <param name="resData">リードした値</param>
        /// <returns>0x - DLL共通 , 5x - 個別 参照</returns>
        override protected int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData)
        {
            int nRetCd = 0;
            bool bSuccessFlag;
            byte[] bTmpData1;
            byte[] bTmpData2;
            WebResult webResult;
            string strReadText;
            string strNgTime;

            int nStartIndex;
            int nLength;
            int nParseIndex;
            int nIndex;
            Encoding encode = Encoding.UTF8;

            DateTime dtNow = DateTime.Now;
            try
            {
                webResult = null;

                string strAdminPassword = m_strAdminPassword;
                string strAdminUserName = m_strAdminUserName;
                int nHttpPortNo = m_nHttpPortNo;

                ProtocolHttp protocolHttp = new ProtocolHttp(ipAddr, nHttpPortNo, strAdminUserName, strAdminPassword);
                // Sends a GET for the mask page with mask=start. The response text carries the
                // current mask as a script variable, which is read below.
                webResult = protocolHttp.HttpGet("/cgi-bin/image_adjust?mask=start",
                    ProtocolHttp.ResponseTypes.String);

                //HTTPステータスチェック
                if (!protocolHttp.IsSuccess(webResult.StatusCode))
                {
                    // An HTTP failure is thrown with class ERR_CLS_GET_DATA and the status code as
                    // detail, and resData is left unchanged.
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                                ERR_CLS_GET_DATA,
                                webResult.StatusCode));
                }

                // レスポンスの文字列作成
                strReadText = string.Copy(webResult.ResponseString);

                // 数値を抜き出す var sMaskArea="数値";
                nStartIndex = 0;
                // 14 is the length of "var sMaskArea=", so nParseIndex points just past "=". The
                // value runs up to the next ";" and keeps any quotes, so var sMaskArea="0101";
                // yields "0101" with its quotes still around it.
                nStartIndex = strReadText.IndexOf("var sMaskArea=", nStartIndex);
                nParseIndex = nStartIndex + 14;
                nLength = strReadText.IndexOf(";", nParseIndex) - nParseIndex;
                strReadText = strReadText.Substring(nParseIndex, nLength);

                // アップロード用のパラメータを作成する
                string strUploadParam;
                // The new entry uses the settings-file form KEY,"value". That is the form
                // Setdata1ParamToUpload looks for with CGI_IMAGE_ADJUST_MASKAREA, where it skips
                // the key length plus 2 for the comma and the opening quote.
                strUploadParam = "CGI_IMAGE_ADJUST_MASKAREA," + strReadText;

                // 文字列をバイト配列に変換する
                bTmpData1 = new byte[encode.GetByteCount(strUploadParam)];
                // GetBytes returns a new array, so the buffer sized on the line before is simply
                // replaced.
                bTmpData1 = encode.GetBytes(strUploadParam);

                // 新しい配列を作成
                bTmpData2 = new byte[resData.Length + bTmpData1.Length];
                // 読み込んだ配列をコピー
                for (nIndex = 0; nIndex < resData.Length; nIndex++)
                {
                    // resData must not be null, because its Length sizes the new buffer. The old
                    // bytes are copied first and the new entry follows right after them. For
                    // example, 10 old bytes plus 30 new give a 40-byte array with the entry
                    // starting at offset 10.
                    bTmpData2[nIndex] = resData[nIndex];
                }
                // 変換した配列をコピー
                for (nIndex = 0; nIndex < bTmpData1.Length; nIndex++)
                {
                    bTmpData2[resData.Length + nIndex] = bTmpData1[nIndex];
                }
                // 引数配列にコピー
                resData = bTmpData2;

                // OK is returned only after resData has been replaced by the longer array.
                nRetCd = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_COM_RET_NUMBER_OK,
                    DeviceCtrl.DLL_COM_RET_NUMBER_OK);
            }
            catch (AdminConsoleException exc)
            {
                this.WriteAppLog(exc);
                nRetCd = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                this.WriteAppLog(exc);
                nRetCd = DeviceCtrl.MakeDllRetCode(
                    ERR_CLS_GET_DATA,
                    (int)DeviceCtrl.eRefErrId.ErrCaseOther);
            }
            finally
            {
                bSuccessFlag = DeviceCtrl.IsSuccess(nRetCd);
                if (bSuccessFlag)
                {
                    strNgTime = "OK";
                }
                else
                {
                    strNgTime = "NG";
                }
                TimeSpan timespan = DateTime.Now - dtNow;
                Debug.WriteLine(string.Format(@"【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                    timespan.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strNgTime));
            }
            return (nRetCd);
        }

        /// <summary>
        /// カメラ設定情報リード   動体検知
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="numData">カメラ固有情報リード戻り値</param>
        /// <param name="addData">カメラ固有情報リード戻り値</param>
        /// <param name="sizeData">カメラ固有情報リード戻り値</param>
        /// <param name="resData">カメラ固有情報リード戻り値</param>
        /// <returns>0x - DLL共通 , 5x - 個別 参照</returns>
        override protected int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            int nRetCd = 0;
            bool bSuccessFlag;
            string strAdd = null;
            int nParseIndex;
            WebResult webResult;
            int nIndex;
            int nLength;
            byte[] bTmpDataData;
            string strSize = null;
            int nStartIndex;
            string strReadText;
            string strData;
            string strParam;
            string strNgTime;
            Encoding encode = Encoding.UTF8;

            DateTime dtNow = DateTime.Now;
            try
            {
                webResult = null;
                ProtocolHttp protocolHttp;
                // Uses the HttpPortNo, AdminUserName and AdminPassword properties, where the other
                // HTTP methods here read the m_ fields directly.
                protocolHttp = new ProtocolHttp(ipAddr, this.HttpPortNo, this.AdminUserName, this.AdminPassword);

                // A read happens only while m_GetCamEvrProcCnt is below 1, and it sets
                // m_GetCamEvrProcFlg. Any higher count clears the flag and returns OK, leaving
                // every ref array as it was passed in. This method never changes the counter.
                if (this.m_GetCamEvrProcCnt < 1)
                {
                    this.m_GetCamEvrProcFlg = true;

                    PropCameraSW155 propCameraEg = new PropCameraSW155();
                    // アドレス,サイズを取得する
                    if (!propCameraEg.CamEvrAddrSizeGet(this.m_GetCamEvrProcCnt, ref strAdd, ref strSize))
                    {
                        // CamEvrAddrSizeGet, called on a new PropCameraSW155, supplies the add and
                        // size query values for the current count. A false result is thrown with
                        // the count as the detail.
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(ERR_CLS_GET_DATA, this.m_GetCamEvrProcCnt));
                    }

                    // Both values are placed into the query string exactly as returned, for
                    // example /cgi-bin/cam_evr?mode=re&add=...&size=....
                    strParam = string.Format("/cgi-bin/cam_evr?mode=re&add={0}&size={1}", strAdd, strSize);
                    webResult = protocolHttp.HttpGet(
                        strParam,
                        ProtocolHttp.ResponseTypes.String);
                    //HTTPステータスチェック
                    if (!protocolHttp.IsSuccess(webResult.StatusCode))
                    {
                        throw new AdminConsoleException(
                            DeviceCtrl.MakeDllRetCode(
                                    ERR_CLS_GET_DATA,
                                    webResult.StatusCode
                                    )
                            );
                    }

                    // レスポンスの文字列作成
                    strReadText = string.Copy(webResult.ResponseString);

                    // アドレス部分の値を抜き出す var sAddress="xxxx";
                    nStartIndex = 0;
                    // 16 skips "var sAddress" (12 characters) plus four more, matching the form
                    // var sAddress = "xxxx". The value ends at the next double quote.
                    nStartIndex = strReadText.IndexOf("var sAddress", nStartIndex);
                    nParseIndex = nStartIndex + 16;
                    nLength = strReadText.IndexOf('\"', nParseIndex) - nParseIndex;
                    // The text is parsed as hexadecimal into Int16 and then cast to ushort, which
                    // keeps all 16 bits. For example, "FFFF" parses as -1 and becomes 65535.
                    UInt16 uiAddress = (ushort)(System.Int16.Parse(
                            strReadText.Substring(nParseIndex, nLength),
                            System.Globalization.NumberStyles.AllowHexSpecifier)
                            );
                    Byte[] uiAddressD = System.BitConverter.GetBytes(uiAddress);
                    Byte[] uiData = new Byte[(int)uiAddressD.Length];
                    // Reverses the BitConverter bytes, which on a little-endian machine puts the
                    // high byte first. For example, "01A0" becomes {0x01, 0xA0}.
                    for (nIndex = 0; nIndex < uiAddressD.Length; nIndex++)
                    {
                        uiData[nIndex] = uiAddressD[(int)uiAddressD.Length - nIndex - 1];
                    }
                    addData = uiData;

                    // サイズ部分の値を抜き出す var sSize="0000";
                    nStartIndex = strReadText.IndexOf("var sSize", nStartIndex + 1);
                    // 13 skips "var sSize" (9 characters) plus four, as for the address. The
                    // search starts one past the address marker so it finds the later variable.
                    nParseIndex = nStartIndex + 13;
                    nLength = strReadText.IndexOf('\"', nParseIndex) - nParseIndex;
                    UInt16 uiSize = (ushort)(System.Int16.Parse(
                            strReadText.Substring(nParseIndex, nLength),
                            System.Globalization.NumberStyles.AllowHexSpecifier)
                            );
                    // The size bytes stay in BitConverter order and are not reversed like the
                    // address. On a little-endian machine, "0010" gives {0x10, 0x00}.
                    Byte[] uiSizeD = System.BitConverter.GetBytes(uiSize);
                    sizeData = uiSizeD;

                    // データ部分の値を抜き出す var sData="データ";
                    nStartIndex = strReadText.IndexOf("var sData", nStartIndex + 1);
                    nParseIndex = nStartIndex + 13;
                    nLength = strReadText.IndexOf('\"', nParseIndex) - nParseIndex;
                    strData = strReadText.Substring(nParseIndex, nLength);

                    // 文字列をバイト配列に変換
                    bTmpDataData = new byte[encode.GetByteCount(strData)];
                    // resData receives the UTF-8 bytes of the data text exactly as it appears
                    // between the quotes, with no hex decoding.
                    bTmpDataData = encode.GetBytes(strData);
                    resData = bTmpDataData;

                    //1パラメータ固定
                    UInt16 uiNum = (ushort)(System.Int16.Parse(
                            string.Format("1"),
                            System.Globalization.NumberStyles.AllowHexSpecifier)
                            );
                    // numData always holds the value 1 as two BitConverter bytes, {0x01, 0x00} on
                    // a little-endian machine.
                    Byte[] uiNumD = System.BitConverter.GetBytes(uiNum);
                    numData = uiNumD;

                    nRetCd = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_COM_RET_NUMBER_OK,
                        DeviceCtrl.DLL_COM_RET_NUMBER_OK);
                }
                else
                {
                    this.m_GetCamEvrProcFlg = false;
                    nRetCd = DeviceCtrl.MakeDllRetCode(
                        DeviceCtrl.DLL_COM_RET_NUMBER_OK,
                        DeviceCtrl.DLL_COM_RET_NUMBER_OK);
                    // This early return still runs the finally block, so the timing line reports
                    // OK.
                    return nRetCd;
                }
            }
            catch (AdminConsoleException exc)
            {
                this.WriteAppLog(exc);
                nRetCd = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                this.WriteAppLog(exc);
                nRetCd = DeviceCtrl.MakeDllRetCode(
                    ERR_CLS_GET_DATA,
                    (int)DeviceCtrl.eRefErrId.ErrCaseOther);
            }
            finally
            {
                bSuccessFlag = DeviceCtrl.IsSuccess(nRetCd);
                if (bSuccessFlag)
                {
                    strNgTime = "OK";
                }
                else
                {
                    strNgTime = "NG";
                }
                TimeSpan timespan = DateTime.Now - dtNow;
                Debug.WriteLine(string.Format(@"【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                    timespan.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strNgTime));
            }
            return (nRetCd);
        }

        /// <summary>
        /// 設定ファイルの設定情報1アップロード用のパラメータを調整する
        /// </summary>
        /// <param name="strSetData">設定ファイルの中身</param>
        /// <param name="iCGIhttpMethod">HTTPメソッド タイプ値</param>
        /// <param name="strCGIName">CGI名</param>
        /// <param name="strCGIParm">CGIパラメータ</param>
        /// <returns>0x - DLL共通 , 5x - 個別 参照</returns>
        virtual protected int Setdata1ParamToUpload(string strSetData,
                    ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            int nRetCd = 0;
            bool bSuccessFlag;
            string strLogText;
            int nIndex;
            int nArrayIndex;
            int nStartIndex;
            int nLength;
            string strNgTime;
            int nUploadCGI;
            List<String> toUpload = new List<String>();
            // nUploadCGI counts groups, not requests. An image-adjust group adds three entries but
            // raises the count by one. The count only decides whether the arrays are assigned at
            // the end.
            nUploadCGI = 0;
            List<int> cgiTypeUpload = new List<int>();
            List<String> cgiNameUpload = new List<String>();
            List<String> otherUpload = new List<String>();
            DateTime dtNow = DateTime.Now;

            try
            {
                int number;

                #region 反転設定部のアップロード
                nStartIndex = 0;
                // Uses the first occurrence anywhere in the text, with no line-start check. 12
                // skips the 10-character key plus the comma and the opening quote.
                nStartIndex = strSetData.IndexOf("UPSIDEDOWN", nStartIndex);
                if (nStartIndex >= 0)
                {
                    nStartIndex = nStartIndex + 12;
                    // The value stops two characters before the next line feed, dropping the
                    // closing quote and the character just before the line feed. For example,
                    // UPSIDEDOWN,"on" followed by CR LF yields "on". On the last line IndexOf
                    // returns -1, the length turns negative, and the closing quote marks the end
                    // instead.
                    nLength = strSetData.IndexOf("\n", nStartIndex) - 2 - nStartIndex;
                    if (nLength < 0)
                    {
                        nLength = strSetData.IndexOf("\"", nStartIndex) - nStartIndex;
                    }
                    String UpsideDown = strSetData.Substring(nStartIndex, nLength);
                    nUploadCGI++;
                    // Upside-down is posted on its own to set_basic, ahead of every image-adjust
                    // group.
                    cgiTypeUpload.Add(1);
                    cgiNameUpload.Add(string.Format("/cgi-bin/set_basic"));
                    otherUpload.Add(string.Format("upsidedown={0}", UpsideDown));
                }
                #endregion

                nArrayIndex = 0;
                // IMAGE_ADJUST_155_TBL and IMAGE_ADJUST_PARAM_155_TBL are parallel arrays. A key
                // found at index i is sent under the parameter name at the same index, so SHUTTER
                // becomes shutter=value and DARKCOMP becomes dark_revise=value. Both arrays must
                // keep the same length and order.
                for (nArrayIndex = 0; nArrayIndex < CamCtrlSW155.IMAGE_ADJUST_155_TBL.Length; nArrayIndex++)
                {
                    nStartIndex = 0;
                    nLength = 0;

                    // "BW," carries its comma so it matches only a whole key. A hit counts only
                    // at the text start or when the character before it is "\n". Any other hit, such as letters inside
                    // a longer key or value, is skipped by searching again one character further
                    // on. The nStartIndex > Length guard ends the search at the end of the text.
                    if (CamCtrlSW155.IMAGE_ADJUST_155_TBL[nArrayIndex] == "BW,")
                    {
                        do
                        {
                            if (nStartIndex > strSetData.Length)
                            {
                                break;
                            }
                            nStartIndex = strSetData.IndexOf(IMAGE_ADJUST_155_TBL[nArrayIndex], nStartIndex);
                            if (nStartIndex < 0)
                            {
                                break;
                            }
                            strLogText = (nStartIndex == 0) ? "\n" : strSetData.Substring(nStartIndex - 1, 1);
                            if (strLogText == "\n")
                            {
                                // For "BW," the comma is already part of the key, so only 1 more
                                // is added, to skip the opening quote.
                                nIndex = nStartIndex + CamCtrlSW155.IMAGE_ADJUST_155_TBL[nArrayIndex].Length + 1;
                                nLength = strSetData.IndexOf("\n", nIndex) - (2 + nIndex);
                                if (nLength < 0)
                                {
                                    nLength = strSetData.IndexOf("\"", nIndex) - nIndex;
                                }
                                // strNgTime is used here as scratch space for the value. The
                                // finally block later overwrites it with OK or NG.
                                strNgTime = strSetData.Substring(nIndex, nLength);
                                toUpload.Add(
                                    string.Format("{0}={1}",
                                        CamCtrlSW155.IMAGE_ADJUST_PARAM_155_TBL[nArrayIndex],
                                            strNgTime));
                                break;
                            }
                            nStartIndex = nStartIndex + 1;
                        } while (true);
                    }
                    else
                    {
                        // Other keys take the first match anywhere in the text, with no line-start
                        // check. The + 2 on the next line skips the comma and the opening quote.
                        nStartIndex = strSetData.IndexOf(IMAGE_ADJUST_155_TBL[nArrayIndex], 0);
                        if (nStartIndex >= 0)
                        {
                            nIndex = nStartIndex + CamCtrlSW155.IMAGE_ADJUST_155_TBL[nArrayIndex].Length + 2;
                            // Worked example: for SHUTTER,"on" followed by CR LF at index 0,
                            // nIndex is 9, the line feed is at 13, and the length is 13 - 11 = 2,
                            // so the entry becomes shutter=on.
                            nLength = strSetData.IndexOf("\n", nIndex) - (2 + nIndex);
                            if (nLength < 0)
                            {
                                nLength = strSetData.IndexOf("\"", nIndex) - (0 + nIndex);
                            }
                            strLogText = strSetData.Substring(nIndex, nLength);
                            toUpload.Add(
                                string.Format("{0}={1}",
                                    CamCtrlSW155.IMAGE_ADJUST_PARAM_155_TBL[nArrayIndex],
                                        strLogText));
                        }
                    }
                }

                // Keys found in this table are combined by CombainCGIParms into one parameter
                // string. That string is posted to image_adjust twice, after a get_camdetail post
                // with picture=detail.
                if (toUpload.Count > 0)
                {
                    nUploadCGI++;
                    cgiTypeUpload.Add(1);
                    cgiNameUpload.Add(string.Format("/cgi-bin/get_camdetail"));
                    otherUpload.Add(string.Format("picture=detail"));

                    cgiTypeUpload.Add(1);
                    cgiNameUpload.Add(string.Format("/cgi-bin/image_adjust"));
                    otherUpload.Add(CombainCGIParms(toUpload));

                    cgiTypeUpload.Add(1);
                    cgiNameUpload.Add(string.Format("/cgi-bin/image_adjust"));
                    otherUpload.Add(CombainCGIParms(toUpload));

                    // Cleared so the next table's keys start a fresh group and are not sent again.
                    toUpload.Clear();
                }

                nArrayIndex = 0;
                for (nArrayIndex = 0; nArrayIndex < CamCtrlSW155.IMAGE_ADJUST_155_TBL2.Length; nArrayIndex++)
                {
                    nStartIndex = 0;
                    nLength = 0;

                    if (CamCtrlSW155.IMAGE_ADJUST_155_TBL2[nArrayIndex] == "CGI_IMAGE_ADJUST_MASKAREA")
                    {
                        nStartIndex = strSetData.IndexOf(IMAGE_ADJUST_155_TBL2[nArrayIndex], 0);
                        if (nStartIndex >= 0)
                        {
                            // Same offsets as the first table: key length plus 2 for the comma and
                            // quote, with the value ending two characters before the line feed.
                            nIndex = nStartIndex + CamCtrlSW155.IMAGE_ADJUST_155_TBL2[nArrayIndex].Length + 2;
                            nLength = strSetData.IndexOf("\n", nIndex) - (2 + nIndex);
                            if (nLength < 0)
                            {
                                nLength = strSetData.IndexOf("\"", nIndex) - (0 + nIndex);
                            }
                            strLogText = strSetData.Substring(nIndex, nLength);

                            // 48桁のビット列を8桁ずつ16進2桁に変換する
                            StringBuilder MaskData = new StringBuilder();
                            // The mask is expected as 48 digits, one per bit. They are packed 8 at
                            // a time into 6 bytes and written as 12 hex digits. Any other length
                            // sends 12 zeros instead.
                            if (strLogText.Length == 48)
                            {
                                // number advances by 8 on each pass: the += 7 below plus the
                                // loop's ++. The passes therefore start at 0, 8, 16, 24, 32 and
                                // 40.
                                for (number = 0; number < strLogText.Length; number++)
                                {
                                    int work = 0, kankaku = 7, zikko = 0;
                                    while (zikko < 8)
                                    {
                                        string workText = strLogText.Substring(zikko + number, 1);
                                        // Each digit is weighted from bit 7 down to bit 0, and a
                                        // character that is not a number adds nothing. For
                                        // example, "10100000" gives 128 + 32 = 160, written as
                                        // "a0".
                                        if (true == int.TryParse(workText, out int resultMask))
                                        {
                                            work = (resultMask << kankaku) + work;
                                        }
                                        kankaku--;
                                        zikko++;
                                    }

                                    MaskData.Append(string.Format("{0:x2}", work));
                                    number = number + 7;
                                }
                            }
                            else
                            {
                                MaskData.Append(string.Empty.PadRight(12, '0'));
                            }
                            string maskParam = MaskData.ToString();
                            // Upper-casing turns "a0" into "A0" before the value is sent.
                            maskParam = maskParam.ToUpper();

                            // The parameter name already contains "mask=set&maskarea", so the
                            // formatted entry reads mask=set&maskarea= followed by the 12 hex
                            // digits.
                            toUpload.Add(
                                string.Format("{0}={1}",
                                    CamCtrlSW155.IMAGE_ADJUST_PARAM_155_TBL2[nArrayIndex],
                                        maskParam));
                        }
                    }
                    else
                    {
                        nStartIndex = strSetData.IndexOf(IMAGE_ADJUST_155_TBL2[nArrayIndex], 0);
                        if (nStartIndex >= 0)
                        {
                            nIndex = nStartIndex + CamCtrlSW155.IMAGE_ADJUST_155_TBL2[nArrayIndex].Length + 2;
                            nLength = strSetData.IndexOf("\n", nIndex) - (2 + nIndex);
                            if (nLength < 0)
                            {
                                nLength = strSetData.IndexOf("\"", nIndex) - (0 + nIndex);
                            }
                            strLogText = strSetData.Substring(nIndex, nLength);
                            strLogText = strLogText.ToUpper();
                            toUpload.Add(
                                string.Format("{0}={1}",
                                    CamCtrlSW155.IMAGE_ADJUST_PARAM_155_TBL2[nArrayIndex],
                                        strLogText));
                        }
                    }
                }

                // The same three-request group as above, so the mask is also posted to
                // image_adjust twice after get_camdetail.
                if (toUpload.Count > 0)
                {
                    nUploadCGI++;
                    cgiTypeUpload.Add(1);
                    cgiNameUpload.Add(string.Format("/cgi-bin/get_camdetail"));
                    otherUpload.Add(string.Format("picture=detail"));

                    cgiTypeUpload.Add(1);
                    cgiNameUpload.Add(string.Format("/cgi-bin/image_adjust"));
                    otherUpload.Add(CombainCGIParms(toUpload));

                    cgiTypeUpload.Add(1);
                    cgiNameUpload.Add(string.Format("/cgi-bin/image_adjust"));
                    otherUpload.Add(CombainCGIParms(toUpload));

                    toUpload.Clear();
                }

                #region プライバシーゾーン
                nArrayIndex = 0;
                for (nArrayIndex = 0; nArrayIndex < CamCtrlSW155.PRIVACYMODE_155_TBL.Length; nArrayIndex++)
                {
                    nStartIndex = 0;
                    nLength = 0;

                    // Privacy keys pair with PRIVACYMODE_PARAM_155_TBL by index: PRVULX1 with
                    // area1_ulx, and PRVMODE2 with zone2_display. All values found are sent to
                    // privacymode in one POST.
                    nStartIndex = strSetData.IndexOf(PRIVACYMODE_155_TBL[nArrayIndex], 0);
                    if (nStartIndex >= 0)
                    {
                        nIndex = nStartIndex + CamCtrlSW155.PRIVACYMODE_155_TBL[nArrayIndex].Length + 2;
                        nLength = strSetData.IndexOf("\n", nIndex) - (2 + nIndex);
                        if (nLength < 0)
                        {
                            nLength = strSetData.IndexOf("\"", nIndex) - nIndex;
                        }
                        strLogText = strSetData.Substring(nIndex, nLength);
                        toUpload.Add(
                            string.Format("{0}={1}",
                                CamCtrlSW155.PRIVACYMODE_PARAM_155_TBL[nArrayIndex],
                                    strLogText));
                    }
                }

                if (toUpload.Count > 0)
                {
                    nUploadCGI++;
                    cgiTypeUpload.Add(1);
                    cgiNameUpload.Add(string.Format("/cgi-bin/privacymode"));
                    otherUpload.Add(CombainCGIParms(toUpload));
                    toUpload.Clear();
                }
                #endregion

                #region 動体検知
                nArrayIndex = 0;
                for (nArrayIndex = 0; nArrayIndex < CamCtrlSW155.VMDAREA_155_TBL.Length; nArrayIndex++)
                {
                    nStartIndex = 0;
                    nLength = 0;

                    // Detection keys pair with VMDAREA_PARAM_155_TBL by index: VMDULX1 with
                    // area1_ulx, VMDAREA3 with area3_th, and VMDLIGHTC with suspend_ld. All values
                    // found go to set_vmdarea in one POST.
                    nStartIndex = strSetData.IndexOf(VMDAREA_155_TBL[nArrayIndex], 0);
                    if (nStartIndex >= 0)
                    {
                        nIndex = nStartIndex + CamCtrlSW155.VMDAREA_155_TBL[nArrayIndex].Length + 2;
                        nLength = strSetData.IndexOf("\n", nIndex) - (2 + nIndex);
                        if (nLength < 0)
                        {
                            nLength = strSetData.IndexOf("\"", nIndex) - nIndex;
                        }
                        // A zero length, as for an empty quoted value, is widened to two
                        // characters taken from nIndex onward.
                        if (nLength == 0)
                        {
                            nLength = 2;
                        }
                        strLogText = strSetData.Substring(nIndex, nLength);
                        toUpload.Add(
                            string.Format("{0}={1}",
                                CamCtrlSW155.VMDAREA_PARAM_155_TBL[nArrayIndex],
                                    strLogText));
                    }
                }

                if (toUpload.Count > 0)
                {
                    nUploadCGI++;
                    cgiTypeUpload.Add(1);
                    cgiNameUpload.Add(string.Format("/cgi-bin/set_vmdarea"));
                    otherUpload.Add(CombainCGIParms(toUpload));
                    toUpload.Clear();
                }
                #endregion

                // When no group was found, the ref arrays are not touched, so callers see whatever
                // they passed in. UploadSetdata1 passes null and checks for it.
                if (nUploadCGI > 0)
                {
                    iCGIhttpMethod = cgiTypeUpload.ToArray();
                    strCGIName = cgiNameUpload.ToArray();
                    strCGIParm = otherUpload.ToArray();
                }

                nRetCd = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_COM_RET_NUMBER_OK, DeviceCtrl.DLL_COM_RET_NUMBER_OK);
            }
            catch (AdminConsoleException exc)
            {
                this.WriteAppLog(exc);
                nRetCd = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                this.WriteAppLog(exc);
                nRetCd = DeviceCtrl.MakeDllRetCode(
                    (int)DeviceCtrl.eErrClasses.ErrClsCgiImage2,
                    (int)DeviceCtrl.eRefErrId.ErrCaseOther);
            }
            finally
            {
                bSuccessFlag = DeviceCtrl.IsSuccess(nRetCd);
                if (bSuccessFlag)
                {
                    strNgTime = "OK";
                }
                else
                {
                    strNgTime = "NG";
                }
                TimeSpan timespan = DateTime.Now - dtNow;
                Debug.WriteLine(string.Format(@"【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}",
                    timespan.TotalSeconds, strNgTime));
            }
            return (nRetCd);
        }
        /// <summary>
        /// 設定ファイルの設定情報2アップロード用のパラメータを調整する
        /// </summary>
        /// <param name="strSetData">設定ファイルの中身</param>
        /// <param name="iCGIhttpMethod">HTTPメソッド タイプ値</param>
        /// <param name="strCGIName">CGI名</param>
        /// <param name="strCGIParm">CGIパラメータ</param>
        /// <param name="breboot">リブートしたかどうか（判別はこれ）</param>
        /// <param name="camNwInfo">カメラネットワーク情報クラス</param>
        /// <returns>0x - DLL共通 , 5x - 個別 参照</returns>
        virtual protected int Setdata2ParamToUpload(string strSetData,
                    ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo)
        {
            int nRetCd = 0;
            bool bSuccessFlag;
            int nStartIndex;
            int nIndex;
            int nCount;
            int nLength;
            string strNgTime;
            nCount = 0;
            nStartIndex = 0;
            List<int> cgiTypeUpload = new List<int>();
            List<String> cgiNameUpload = new List<String>();
            List<String> otherUpload = new List<String>();
            List<bool> rebootUpload = new List<bool>();
            string strLogText;
            DateTime dtNow = DateTime.Now;
            try
            {
                #region 帯域制限
                // Finds the first BWC that starts a line, either at the text start or right after
                // a line feed. Hits inside other keys are skipped by searching again one character
                // later. 5 skips the three-letter key plus the comma and quote.
                do
                {
                    nStartIndex = strSetData.IndexOf("BWC", nStartIndex);
                    if (nStartIndex < 0)
                    {
                        break;
                    }
                    else
                    {
                        if (nStartIndex == 0 || strSetData.Substring(nStartIndex - 1, 1) == "\n")
                        {
                            // 一つ見つけてあとは関係ないので抜ける
                            nIndex = nStartIndex + 5;
                            nLength = strSetData.IndexOf("\n", nIndex) - 2 - nIndex;
                            if (nLength < 0)
                            {
                                nLength = strSetData.IndexOf("\"", nIndex) - nIndex;
                            }
                            strLogText = strSetData.Substring(nIndex, nLength);
                            nCount++;
                            cgiTypeUpload.Add(1);
                            cgiNameUpload.Add(string.Format("/cgi-bin/set_bandwidth"));
                            // The bandwidth value is posted to set_bandwidth and flagged for no
                            // reboot wait.
                            otherUpload.Add(string.Format("bandwidth={0}", strLogText));
                            rebootUpload.Add(false);
                            break;
                        }
                    }
                    nStartIndex = nStartIndex + 1;
                } while (true);
                #endregion

                #region ネットワーク速度設定
                nStartIndex = 0;
                // SPEED takes its first occurrence anywhere in the text. 7 skips the five-letter
                // key plus the comma and quote.
                nStartIndex = strSetData.IndexOf("SPEED", nStartIndex);
                if (nStartIndex >= 0)
                {
                    nIndex = nStartIndex + 7;
                    nLength = strSetData.IndexOf("\n", nIndex) - 2 - nIndex;
                    if (nLength < 0)
                    {
                        nLength = strSetData.IndexOf("\"", nIndex) - nIndex;
                    }
                    strNgTime = strSetData.Substring(nIndex, nLength);
                    // Sent only when the value differs from the speed camNwInfo reports, compared
                    // as plain strings. A null camNwInfo throws here and is returned as
                    // ErrCaseOther. This is the only entry in this method flagged for a reboot
                    // wait.
                    if (strNgTime != camNwInfo.GetNetworkSpeed)
                    {
                        nCount++;
                        cgiTypeUpload.Add(1);
                        cgiNameUpload.Add(string.Format("/cgi-bin/network"));
                        otherUpload.Add(string.Format("speed={0}", strNgTime));
                        rebootUpload.Add(true);
                    }
                }
                #endregion

                // Empty arrays, not null, are returned when nothing matched. UploadSetdata2
                // depends on this because it reads strCGIName.Length directly.
                if (nCount > 0)
                {
                    iCGIhttpMethod = cgiTypeUpload.ToArray();
                    strCGIName = cgiNameUpload.ToArray();
                    strCGIParm = otherUpload.ToArray();
                    breboot = rebootUpload.ToArray();
                }
                else
                {
                    // 何も送りません
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                    breboot = new bool[0];
                }

                // 問題なくおわった。

                nRetCd = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_COM_RET_NUMBER_OK,
                    DeviceCtrl.DLL_COM_RET_NUMBER_OK);
            }
            catch (AdminConsoleException exc)
            {
                this.WriteAppLog(exc);
                nRetCd = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                this.WriteAppLog(exc);
                nRetCd = DeviceCtrl.MakeDllRetCode(
                    (int)DeviceCtrl.eErrClasses.ErrClsCgiImage2,
                    (int)DeviceCtrl.eRefErrId.ErrCaseOther);
            }
            finally
            {
                bSuccessFlag = DeviceCtrl.IsSuccess(nRetCd);
                if (bSuccessFlag)
                {
                    strNgTime = "OK";
                }
                else
                {
                    strNgTime = "NG";
                }
                TimeSpan timespan = DateTime.Now - dtNow;
                Debug.WriteLine(string.Format(@"【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}",
                    timespan.TotalSeconds, strNgTime));
            }
            return (nRetCd);
        }

        /// <summary>
        /// 設定ファイルの設定情報3アップロード用のパラメータを調整する
        /// </summary>
        /// <param name="strSetData">設定ファイルの中身</param>
        /// <param name="iCGIhttpMethod">HTTPメソッド タイプ値</param>
        /// <param name="strCGIName">CGI名</param>
        /// <param name="strCGIParm">CGIパラメータ</param>
        /// <param name="breboot">リブートしたかどうか（判別はこれ）</param>
        /// <param name="camNwInfo">カメラネットワーク情報クラス</param>
        /// <param name="mergeFlg">機器設定ファイルマージオプション</param>
        /// <returns>0x - DLL共通 , 5x - 個別 参照</returns>
        virtual protected int Setdata3ParamToUpload(string strSetData,
                    ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo, long mergeFlg)
        {
            int nRetCd = 0;
            bool bSuccessFlag;
            string strNgTime;
            List<int> cgiTypeUpload = new List<int>();
            List<String> cgiNameUpload = new List<String>();
            List<String> otherUpload = new List<String>();
            List<bool> rebootUpload = new List<bool>();
            DateTime dtNow = DateTime.Now;
            try
            {
                // Collection is delegated to the overridable Setdata3ParamMergeFlgToUpload. It
                // appends to the four lists and returns how many requests it added; this wrapper
                // only turns the lists into arrays.
                int nCount = Setdata3ParamMergeFlgToUpload(strSetData, cgiTypeUpload, cgiNameUpload, otherUpload, rebootUpload, mergeFlg);

                if (nCount > 0)
                {
                    iCGIhttpMethod = cgiTypeUpload.ToArray();
                    strCGIName = cgiNameUpload.ToArray();
                    strCGIParm = otherUpload.ToArray();
                    breboot = rebootUpload.ToArray();
                }
                else
                {
                    // 何も送りません
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                    breboot = new bool[0];
                }
                // Reached with either filled or empty arrays; both count as success.
                nRetCd = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_COM_RET_NUMBER_OK, DeviceCtrl.DLL_COM_RET_NUMBER_OK);
            }
            catch (AdminConsoleException exc)
            {
                this.WriteAppLog(exc);
                nRetCd = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                this.WriteAppLog(exc);
                nRetCd = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsCgiImage2, (int)DeviceCtrl.eRefErrId.ErrCaseOther);
            }
            finally
            {
                bSuccessFlag = DeviceCtrl.IsSuccess(nRetCd);
                if (bSuccessFlag)
                {
                    strNgTime = "OK";
                }
                else
                {
                    strNgTime = "NG";
                }
                TimeSpan timespan = DateTime.Now - dtNow;
                Debug.WriteLine(string.Format(@"【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}",
                    timespan.TotalSeconds, strNgTime));
            }
            return (nRetCd);
        }
        /// <summary>
		/// 設定ファイルの設定情報3アップロード用のパラメータを調整する
		/// </summary>
		/// <param name="strSetData">設定ファイルの中身</param>
		/// <param name="iCGIhttpMethodList">HTTPメソッド タイプ値</param>
		/// <param name="strCGINameList">CGI名</param>
		/// <param name="strCGIParmList">CGIパラメータ</param>
		/// <param name="brebootList">リブートしたかどうか（判別はこれ）</param>
		/// <param name="mergeFlg">機器設定ファイルマージオプション</param>
		/// <returns>追加したCGIの件数</returns>
		override protected int Setdata3ParamMergeFlgToUpload(string strSetData,
                    List<int> iCGIhttpMethodList, List<string> strCGINameList, List<string> strCGIParmList, List<bool> brebootList, long mergeFlg)
        {
            int nStartIndex;
            int nIndex;
            int nCount;
            int nLength;
            string strLogText;
            string strValue;
            nCount = 0;

            // マルチIP送信先の対象CGIは固定。

            if ((mergeFlg & (long)SAMergeChangedFlgKind.SAMergeFlgIP_ADDR) != 0)
            {
                // パラメータ、対象CGIはCGI仕様書を参照のこと。
                int processIndex;
                // Settings from the SET_H264_MULTI_ADDR tables are collected only when the IP_ADDR
                // merge bit is set. Otherwise the method returns 0 and adds nothing to the lists.
                for (processIndex = 0; processIndex < CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL.Length; processIndex++)
                {
                    nStartIndex = 0;
                    do
                    {
                        // A hit counts only when the key is followed directly by ",". A longer key
                        // that starts with the same letters is skipped by searching again from the
                        // next character.
                        nStartIndex = strSetData.IndexOf(
                            CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL[processIndex], nStartIndex);
                        if (nStartIndex < 0)
                        {
                            break;
                        }
                        else
                        {
                            nIndex = CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL[processIndex].Length;
                            if (strSetData.Substring(nStartIndex + nIndex, 1) == ",")
                            {
                                //	一つ見つけてあとは関係ないので抜ける
                                int nParseIndex = nStartIndex +
                                    CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL[processIndex].Length + 2;
                                // Value parsing matches the other builders: key length plus 2,
                                // ending two characters before the line feed, or at the closing
                                // quote on the last line.
                                int nParseLength = strSetData.IndexOf("\n", nParseIndex) - 2 - nParseIndex;
                                if (nParseLength < 0)
                                {
                                    nParseLength = strSetData.IndexOf("\"", nParseIndex) - nParseIndex;
                                }
                                strLogText = strSetData.Substring(nParseIndex, nParseLength);

                                nCount++;
                                iCGIhttpMethodList.Add(1);
                                strCGINameList.Add(string.Format("/cgi-bin/set_h264"));
                                // The parameter name comes from CGI_MULTI_ADDR_TBL at the same
                                // index as the ST1 key, and the request goes to set_h264.
                                strCGIParmList.Add(string.Format(CamCtrl.CGI_MULTI_ADDR_TBL[processIndex] + "={0}", strLogText));
                                brebootList.Add(false);
                                break;
                            }

                        }
                        nStartIndex = nStartIndex + 1;
                    } while (true);
                }

                int nCurIndex;
                // ST2 keys take their first occurrence with no comma check and post to set_h264_2.
                // They also index CGI_MULTI_ADDR_TBL, so both CGIs share parameter names by
                // position.
                for (nCurIndex = 0; nCurIndex < CamCtrl.SET_H264_MULTI_ADDR_ST2_TBL.Length; nCurIndex++)
                {
                    nIndex = strSetData.IndexOf(CamCtrl.SET_H264_MULTI_ADDR_ST2_TBL[nCurIndex], 0);
                    if (nIndex >= 0)
                    {
                        nStartIndex = nIndex + CamCtrl.SET_H264_MULTI_ADDR_ST2_TBL[nCurIndex].Length + 2;
                        nLength = strSetData.IndexOf("\n", nStartIndex) - 2 - nStartIndex;
                        if (nLength < 0)
                        {
                            nLength = strSetData.IndexOf("\"", nStartIndex) - nStartIndex;
                        }
                        strValue = strSetData.Substring(nStartIndex, nLength);

                        nCount++;
                        iCGIhttpMethodList.Add(1);
                        strCGINameList.Add(string.Format("/cgi-bin/set_h264_2"));
                        strCGIParmList.Add(string.Format(CamCtrl.CGI_MULTI_ADDR_TBL[nCurIndex] + "={0}", strValue));
                        brebootList.Add(false);
                    }
                }
            }

            // The count equals the number of entries appended to each list, which the wrapper uses
            // to choose between filled and empty arrays.
            return (nCount);
        }
        #endregion
        #region サブクラスへのオーバーライド-メソッド(機種情報作成系)

        /// <summary>
        /// 音声入力 対応値作成
        /// </summary>
        override protected void CreateDeviceValTableAudioSens()
        {
            // Extends the base audio-sensitivity map in place with three line-input values.
            // Dictionary.Add throws if the base already holds any of these keys.
            base.CreateDeviceValTableAudioSens();
            Dictionary<int, object> objAudioSens = (Dictionary<int, object>)m_DeviceValTable[(int)ValueConstants.eConstDevVal.ConstDevValAudioSens];
            objAudioSens.Add((int)AudioSens.SensLow, "line_low");
            objAudioSens.Add((int)AudioSens.SensMiddle, "line_middle");
            objAudioSens.Add((int)AudioSens.SensHigh, "line_high");
            m_DeviceValTable[(int)ValueConstants.eConstDevVal.ConstDevValAudioSens] = objAudioSens;
        }

        /// <summary>
        /// Mpeg解像度　対応値作成
        /// </summary>
        override protected void CreateDeviceValTableMpegResolution()
        {
            // The base entry for Mpeg resolution is replaced outright by a new map of 320, 640 and
            // 1280, so any values the base put under that key are dropped.
            base.CreateDeviceValTableMpegResolution();
            Dictionary<int, object> objResolution =
                                        new Dictionary<int, object>();
            objResolution.Add((int)MpegResolution.Mpeg320, 320);
            objResolution.Add((int)MpegResolution.Mpeg640, 640);
            objResolution.Add((int)MpegResolution.Mpeg1280, 1280);
            m_DeviceValTable[(int)ValueConstants.eConstDevVal.ConstDevValMpegResolution] = objResolution;
        }

        /// <summary>
        /// Jpeg解像度　対応値作成
        /// </summary>
        override protected void CreateDeviceValTableJpegResolution()
        {
            // Adds 2048 to the base JPEG resolution map. That map must already exist under this
            // key, or the cast fails.
            base.CreateDeviceValTableJpegResolution();
            Dictionary<int, object> objResolution =
            (Dictionary<int, object>)m_DeviceValTable[(int)Lorvolin.Bus.AdminConsole.AcRecCamCtrl.DeviceCtrl.ValueConstants.eConstDevVal.ConstDevValJpegResolution];
            objResolution.Add((int)Lorvolin.Bus.AdminConsole.AcRecCamCtrl.DeviceCtrl.eJpegResoluton._2048, 2048);
            m_DeviceValTable[(int)Lorvolin.Bus.AdminConsole.AcRecCamCtrl.DeviceCtrl.ValueConstants.eConstDevVal.ConstDevValJpegResolution] = objResolution;
        }

        /// <summary>
        /// Mpeg送信(優先配信)　対応値作成
        /// </summary>
        override protected void CreateDeviceValTableMpegTransmissionPriority()
        {
            // Builds a fresh map whether or not the key exists, then replaces or adds it. Index 0
            // maps to frame-rate priority and index 1 to image-quality priority.
            bool temp = true;

            Dictionary<int, object> objTransmissionPriority =
                                        new Dictionary<int, object>();
            objTransmissionPriority.Add(0, (int)MpgTransPri.TransFrameRate);
            objTransmissionPriority.Add(1, (int)MpgTransPri.TransImageQuality);

            if (temp == m_DeviceValTable.ContainsKey((int)DeviceCtrl.ValueConstants.eConstDevVal.ConstDevValMpegTransmissionPriority))
            {
                m_DeviceValTable[(int)DeviceCtrl.ValueConstants.eConstDevVal.ConstDevValMpegTransmissionPriority] = objTransmissionPriority;
            }
            else
            {
                m_DeviceValTable.Add((int)DeviceCtrl.ValueConstants.eConstDevVal.ConstDevValMpegTransmissionPriority, objTransmissionPriority);
            }
        }

        /// <summary>
        /// Mpeg Frame-rate(優先配信:フレームレート)　対応値作成
        /// </summary>
        override protected void CreateDeviceValTableMpegFramerate()
        {
            bool temp = true;

            Dictionary<int, object> objFramerate =
                                        new Dictionary<int, object>();
            // The values are the strings sent to the camera, including the fractional "7.5". The
            // whole entry replaces any base map for this key.
            objFramerate.Add((int)MpegFramerate.rateVlow, "1");
            objFramerate.Add((int)MpegFramerate.ratelow, "3");
            objFramerate.Add((int)MpegFramerate.ratemed, "5");
            objFramerate.Add((int)MpegFramerate.rate7f50, "7.5");
            objFramerate.Add((int)MpegFramerate.rateA, "10");
            objFramerate.Add((int)MpegFramerate.rateB, "15");
            objFramerate.Add((int)MpegFramerate.rateC, "20");
            objFramerate.Add((int)MpegFramerate.rateD, "30");

            if (temp == m_DeviceValTable.ContainsKey((int)DeviceCtrl.ValueConstants.eConstDevVal.ConstDevValMpegFramerate))
            {
                m_DeviceValTable[(int)DeviceCtrl.ValueConstants.eConstDevVal.ConstDevValMpegFramerate] = objFramerate;
            }
            else
            {
                m_DeviceValTable.Add((int)DeviceCtrl.ValueConstants.eConstDevVal.ConstDevValMpegFramerate, objFramerate);
            }
        }

        /// <summary>
        /// Mpeg帯域制限	対応値作成
        /// </summary>
        override protected void CreateDeviceValTableMpegBandwidth()
        {
            // Replaces the base bandwidth map with a new one. LimitUnlimited maps to
            // "F_unlimited", and the other entries map to their numeric strings.
            base.CreateDeviceValTableMpegBandwidth();
            Dictionary<int, object> objBandwidth =
                                        new Dictionary<int, object>();
            objBandwidth.Add((int)MpegBandwidth.Limit64, "64");
            objBandwidth.Add((int)MpegBandwidth.Limit128, "128");
            objBandwidth.Add((int)MpegBandwidth.Limit256, "256");
            objBandwidth.Add((int)MpegBandwidth.Limit384, "384");
            objBandwidth.Add((int)MpegBandwidth.Limit512, "512");
            objBandwidth.Add((int)MpegBandwidth.Limit768, "768");
            objBandwidth.Add((int)MpegBandwidth.Limit1024, "1024");
            objBandwidth.Add((int)MpegBandwidth.Limit1536, "1536");
            objBandwidth.Add((int)MpegBandwidth.Limit2048, "2048");
            objBandwidth.Add((int)MpegBandwidth.Limit3072, "3072");
            objBandwidth.Add((int)MpegBandwidth.Limit4096, "4096");
            objBandwidth.Add((int)MpegBandwidth.Limit8192, "8192");
            objBandwidth.Add((int)MpegBandwidth.LimitUnlimited, "F_unlimited");
            m_DeviceValTable[(int)Lorvolin.Bus.AdminConsole.AcRecCamCtrl.DeviceCtrl.ValueConstants.eConstDevVal.ConstDevValMpegBandwidth] = objBandwidth;
        }

        /// <summary>
        /// 動体検知　対応値作成
        /// </summary>
        override protected void CreateDeviceValTableVmdDetectSensitive()
        {
            Dictionary<int, object> objDetecte =
                                        new Dictionary<int, object>();
            // Uses a reversed scale where index i maps to the string 15 - i. Index 0 gives "15",
            // index 3 gives "12" and index 14 gives "1".
            objDetecte.Add(0, "15");
            objDetecte.Add(1, "14");
            objDetecte.Add(2, "13");
            objDetecte.Add(3, "12");
            objDetecte.Add(4, "11");
            objDetecte.Add(5, "10");
            objDetecte.Add(6, "9");
            objDetecte.Add(7, "8");
            objDetecte.Add(8, "7");
            objDetecte.Add(9, "6");
            objDetecte.Add(10, "5");
            objDetecte.Add(11, "4");
            objDetecte.Add(12, "3");
            objDetecte.Add(13, "2");
            objDetecte.Add(14, "1");
            m_DeviceValTable[(int)DeviceCtrl.ValueConstants.eConstDevVal.ConstDevValVmdDetectSensitive] = objDetecte;
        }
        #endregion

        #region サブクラスへのオーバーライド-メソッド(CGIテキスト作成系)
        /// <summary>
        /// Mpeg送信 CGIパラメータ作成
        /// </summary>
        /// <param name="deviceProperty">カメラデバイスプロパティ</param>
        /// <param name="strCGITexts">CGIパラメータリスト</param>
        /// <returns>0x - DLL共通 , 5x - 個別 参照</returns>
        override protected int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Rewrites the shared CGI name and parameter tables to their h264 forms before the
            // base builder reads them. The change stays in effect for this instance afterwards.
            ChangeToMpegH264CGI();
            return (base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts));
        }

        /// <summary>
        /// MPEG2送信 CGIパラメータ作成
        /// </summary>
        /// <param name="deviceProperty">カメラデバイスプロパティ</param>
        /// <param name="strCGITexts">CGIパラメータリスト</param>
        /// <returns>0x - DLL共通 , 5x - 個別 参照</returns>
        override protected int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Applies the same table rewrite, so the Mpeg2 text is built with set_h264_2 and the
            // h264_ parameter names.
            ChangeToMpegH264CGI();
            return (base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts));
        }

        /// <summary>
        /// SW155_JPEG送信モード　CGIパラメータ作成
        /// </summary>
        /// <param name="deviceProperty">カメラデバイスプロパティ</param>
        /// <param name="strCGITexts">CGIパラメータリスト</param>
        /// <returns>0x - DLL共通 , 5x - 個別 参照</returns>
        override protected int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            bool bTrue = true;
            String strCameraWeb;

            PropCamera vProperty = (PropCamera)deviceProperty;

            #region JPEG送信モード

            // Returning 0 without adding any text means nothing is sent for this group.
            if (false == deviceProperty.UploadTargetFlag[(int)eCamParamKinds.CamParmJpegImageCaptureMode])
            {
                return (0);
            }

            // 対象商品であること
            if (false == vProperty.IsSupportProperty(vProperty.ModelNo, (int)eCamParamKinds.CamParmJpegImageCaptureMode))
            {
                return (0);
            }

            int nImageCaptureMode = (int)deviceProperty.GetValue((int)eCamParamKinds.CamParmJpegImageCaptureMode);

            // カメラの設定データから現在の画像サイズを取得
            {
                // Reads the camera's current settings through the shared protoHttp connection of
                // the base class.
                WebResult objResult = this.protoHttp.HttpGet(
                                "/cgi-bin/setdata", ProtocolHttp.ResponseTypes.String);
                if (!this.protoHttp.IsSuccess(objResult.StatusCode))
                {
                    // An HTTP failure is thrown with the raw status code instead of being
                    // returned.
                    throw new AdminConsoleException(objResult.StatusCode);
                }
                strCameraWeb = objResult.ResponseString;

                string strCameraWebtext = "IMAGESELECT,\"";
                // GetKeywordString reads the current image size that follows IMAGESELECT,". If it
                // comes back empty, the size check is skipped and the upload continues.
                string strSizeText = GetKeywordString(strCameraWebtext, strCameraWeb, true);

                if (!string.IsNullOrEmpty(strSizeText))
                {
                    string strPutSize = string.Empty;

                    // Mode 0 maps to the prefix "1.3m", mode 1 to "3m", and anything else to an
                    // empty prefix.
                    if (0 == nImageCaptureMode)
                    {
                        // 1300
                        strPutSize = "1.3m";
                    }
                    else if (1 == nImageCaptureMode)
                    {
                        // 3m
                        strPutSize = "3m";
                    }
                    else
                    {
                        // An empty prefix matches at index 0 of any string. For other modes the
                        // IndexOf test below therefore succeeds and nothing is sent. In the same
                        // way, mode 1 with a current size of "3M..." returns 0.
                        strPutSize = string.Empty;
                    }

                    // 大文字小文字無視の前方一致
                    if (0 == strSizeText.IndexOf(strPutSize, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // 設定済みなので送信しない
                        return (0);
                    }
                }
            }

            #region 3M解像度の設定可否判定
            // Only a switch to the 3m mode runs these checks. Each one reads one camera page and
            // returns 16 when a needed variable is missing, or 17 when a setting rules the mode
            // out.
            if (1 == nImageCaptureMode)
            {
                string valueName;
                int resultNumber;

                // setup_sdcard.html
                {
                    int sdSaveKeyword;
                    ProtocolHttp protocolHttp = this.protoHttp;
                    WebResult objResult;

                    objResult = protocolHttp.HttpGet("/admin/setup_sdcard.html", ProtocolHttp.ResponseTypes.String);
                    if (!protocolHttp.IsSuccess((int)objResult.StatusCode))
                    {
                        throw new AdminConsoleException((int)objResult.StatusCode);
                    }

                    strCameraWeb = objResult.ResponseString;

                    // FindKeywordByHtmlText returns the text after the marker. Semicolons and
                    // double quotes are stripped before parsing, and a failed TryParse leaves 0.
                    valueName = FindKeywordByHtmlText(strCameraWeb, "var giUseSd =");
                    if (bTrue == string.IsNullOrEmpty(valueName))
                    {
                        return (16);
                    }
                    valueName = valueName.Replace(";", string.Empty);
                    valueName = valueName.Replace(@"""", string.Empty);
                    sdSaveKeyword = 0;
                    int.TryParse(valueName, out sdSaveKeyword);
                    // When the SD card is in use in a mode whose text contains "local", an SD
                    // resolution of 320 rules out the 3m mode and returns 17.
                    if (1 == sdSaveKeyword)
                    {
                        // Sd使用
                        valueName = FindKeywordByHtmlText(strCameraWeb, "var gsSdMode =");
                        if (bTrue == string.IsNullOrEmpty(valueName))
                        {
                            return (16);
                        }
                        if (0 <= valueName.IndexOf("local",
                            System.StringComparison.CurrentCultureIgnoreCase))
                        {
                            // ローカルモード
                            valueName = FindKeywordByHtmlText(strCameraWeb, "var sResolution =");
                            if (bTrue == string.IsNullOrEmpty(valueName))
                            {
                                return (16);
                            }
                            valueName = valueName.Replace(";", string.Empty);
                            valueName = valueName.Replace(@"""", string.Empty);
                            resultNumber = 0;
                            int.TryParse(valueName, out resultNumber);
                            if (320 == resultNumber)
                            {
                                return (17);
                            }
                        }
                    }
                }

                // setup_tcftp.html 
                {
                    WebResult objResult;
                    ProtocolHttp protocolHttp = protoHttp;
                    int iSetHtml;

                    objResult = protocolHttp.HttpGet("/admin/setup_tcftp.html", ProtocolHttp.ResponseTypes.String);
                    if (!protocolHttp.IsSuccess((int)objResult.StatusCode))
                    {
                        throw new AdminConsoleException((int)objResult.StatusCode);
                    }

                    strCameraWeb = objResult.ResponseString;

                    valueName = FindKeywordByHtmlText(strCameraWeb, "var iTimerCtr =");
                    if (bTrue == string.IsNullOrEmpty(valueName))
                    {
                        return (16);
                    }
                    valueName = valueName.Replace(";", string.Empty);
                    valueName = valueName.Replace(@"""", string.Empty);
                    iSetHtml = 0;
                    int.TryParse(valueName, out iSetHtml);
                    // When the timer transfer value is 1 and its resolution is 320, the method
                    // also returns 17.
                    if (1 == iSetHtml)
                    {
                        valueName = FindKeywordByHtmlText(strCameraWeb, "var iResolution =");
                        if (bTrue == string.IsNullOrEmpty(valueName))
                        {
                            return (16);
                        }
                        valueName = valueName.Replace(";", string.Empty);
                        valueName = valueName.Replace(@"""", string.Empty);
                        resultNumber = 0;
                        int.TryParse(valueName, out resultNumber);
                        if (320 == resultNumber)
                        {
                            return (17);
                        }
                    }
                }

                // get_alarm 
                {
                    WebResult objResult;
                    ProtocolHttp protocolHttp = protoHttp;
                    int siRet;

                    objResult = protocolHttp.HttpGet("/cgi-bin/get_alarm", ProtocolHttp.ResponseTypes.String);
                    if (!protocolHttp.IsSuccess((int)objResult.StatusCode))
                    {
                        throw new AdminConsoleException((int)objResult.StatusCode);
                    }

                    strCameraWeb = objResult.ResponseString;

                    valueName = FindKeywordByHtmlText(strCameraWeb, @"var iFtpAlarm =");
                    if (bTrue == string.IsNullOrEmpty(valueName))
                    {
                        return (16);
                    }
                    valueName = valueName.Replace(";", string.Empty);
                    valueName = valueName.Replace(@"""", string.Empty);
                    siRet = 0;
                    int.TryParse(valueName, out siRet);
                    // An alarm FTP value of 1 together with a resolution of 320 returns 17.
                    if (1 == siRet)
                    {
                        valueName = FindKeywordByHtmlText(strCameraWeb, @"var sResolution =");
                        if (bTrue == string.IsNullOrEmpty(valueName))
                        {
                            return (16);
                        }
                        valueName = valueName.Replace(";", string.Empty);
                        valueName = valueName.Replace(@"""", string.Empty);
                        resultNumber = 0; int.TryParse(valueName, out resultNumber);
                        if (320 == resultNumber)
                        {
                            return (17);
                        }
                    }
                }

                // setup_system.html
                {

                    WebResult objResult;
                    ProtocolHttp protocolHttp = protoHttp;
                    string strValue;
                    int siRet;

                    objResult = protocolHttp.HttpGet("/admin/setup_system.html", ProtocolHttp.ResponseTypes.String);
                    if (!protocolHttp.IsSuccess((int)objResult.StatusCode))
                    {
                        throw new AdminConsoleException(objResult.StatusCode);
                    }
                    strCameraWeb = objResult.ResponseString;

                    strValue = FindKeywordByHtmlText(strCameraWeb, "var sPriority =");
                    if (bTrue == string.IsNullOrEmpty(strValue))
                    {
                        return (16);
                    }
                    strValue = strValue.Replace(";", string.Empty);
                    strValue = strValue.Replace(@"""", string.Empty);
                    siRet = 0;
                    int.TryParse(strValue, out siRet);
                    // With priority 1 and a kind text containing "jpeg" (compared
                    // case-insensitively), 17 is returned.
                    if (1 == siRet)
                    {
                        // 画質優先なので判定必要
                        string strImageQUalityText = FindKeywordByHtmlText(strCameraWeb, @"var skind =");
                        if (bTrue == string.IsNullOrEmpty(strImageQUalityText))
                        {
                            return (16);
                        }
                        if (0 <= strImageQUalityText.IndexOf("jpeg",
                                    System.StringComparison.CurrentCultureIgnoreCase))
                        {
                            // jpeg画質
                            return (17);
                        }
                    }
                }
            }
            #endregion

            // JPEG解像度
            string gsSide = string.Empty;
            // Reached when all checks pass or the mode is not 3m. JPEG resolution is built first
            // with the argument 1, then the capture mode with the requested value, so the two CGI
            // texts are added in that order.
            int pnRetCd = CreateCGIParm(eCamParamKinds.CamParmJpegResolution, 1, ref gsSide);
            if (0 != pnRetCd)
            {
                // Any nonzero code from CreateCGIParm stops here, before any text for this group
                // has been added.
                return (pnRetCd);
            }
            CGIText strCGIText = new CGIText();
            strCGIText.CGIName = GetCgiName((int)CamCtrl.eCGIKinds.CamCgiJpeg);
            strCGIText.CGIParm = gsSide;
            strCGITexts.Add(strCGIText);

            // JPEG送信モード
            gsSide = string.Empty;
            pnRetCd = CreateCGIParm(eCamParamKinds.CamParmJpegImageCaptureMode, nImageCaptureMode, ref gsSide);
            if (0 != pnRetCd)
            {
                // A failure here returns after the resolution text has already been added to
                // strCGITexts.
                return (pnRetCd);
            }
            strCGIText = new CGIText();
            strCGIText.CGIName = GetCgiName((int)CamCtrl.eCGIKinds.CamCgiImageCaptureMode);
            strCGIText.CGIParm = gsSide;
            strCGITexts.Add(strCGIText);

            #endregion
            return (0);

        }

        /// <summary>
        /// 動体検知 CGIパラメータ作成
        /// </summary>
        /// <param name="deviceProperty">カメラデバイスプロパティ</param>
        /// <param name="strCGITexts">CGIパラメータリスト</param>
        /// <returns>0x - DLL共通 , 5x - 個別 参照</returns>
        override protected int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            bool bTrue = true;
            string bsRet;

            CGIText cgiTxt;
            PropCamera vProperty = (PropCamera)deviceProperty;

            // アップロードする場合のみ
            if (false == deviceProperty.UploadTargetFlag[(int)eCamParamKinds.CamParmVmdAreaState])
            {
                return (0);
            }
            // 動体検知が有効か
            if (false == (bool)deviceProperty.GetValue((int)eCamParamKinds.CamParmVmdAreaState))
            {
                // 動体検知が無効なので、エリア指定は利用しない。
                return (0);
            }

            bsRet = null;

            int pnRetCd;
            List<string> sSetup = new List<string>();
            int pnMachi;
            AlarmVmdArea pVmdArea;

            // nSetNum is the number of area slots. It drives both the coordinate loop, which
            // counts from 1, and the state loop, which counts from 0.
            int nSetNum = vProperty.GetMaximumPropertyItemCount((int)eCamParamKinds.CamParmVmdArea);
            // エリア座標
            if (bTrue == vProperty.IsSupportProperty(vProperty.ModelNo, (int)eCamParamKinds.CamParmVmdArea))
            {
                bsRet = null;
                if (0 < nSetNum)
                {
                    pnMachi = 1;
                    // pnMachi runs from 1 to nSetNum inclusive and is the 1-based area number
                    // passed to CreateCGIParm, while GetValue takes pnMachi - 1. For example, with
                    // 4 slots, area 3 reads index 2. Empty slots that return null are skipped.
                    do
                    {
                        object vobjTmp = deviceProperty.GetValue((int)eCamParamKinds.CamParmVmdArea, pnMachi - 1);
                        if (null != vobjTmp)
                        {
                            pVmdArea = (AlarmVmdArea)vobjTmp;

                            // 左上X
                            pnRetCd = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUlx,
                                            DeviceCtrl.eValueKinds.eValNumeric, pnMachi, pVmdArea.PosTopLeft.X, ref bsRet);
                            if (0 != pnRetCd)
                            {
                                return (pnRetCd);
                            }
                            // bsRet is reused for every call, and each result is added right after
                            // it is built, so no value is overwritten before it is stored.
                            sSetup.Add(bsRet);

                            // 左上Y
                            pnRetCd = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUly,
                                            DeviceCtrl.eValueKinds.eValNumeric, pnMachi, pVmdArea.PosTopLeft.Y, ref bsRet);
                            if (0 != pnRetCd)
                            {
                                return (pnRetCd);
                            }
                            sSetup.Add(bsRet);

                            // 右下X
                            pnRetCd = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBrx,
                                            DeviceCtrl.eValueKinds.eValNumeric, pnMachi, pVmdArea.PosBottomRight.X, ref bsRet);
                            if (0 != pnRetCd)
                            {
                                return (pnRetCd);
                            }
                            sSetup.Add(bsRet);

                            // 右下Y
                            pnRetCd = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBry,
                                            DeviceCtrl.eValueKinds.eValNumeric, pnMachi, pVmdArea.PosBottomRight.Y, ref bsRet);
                            if (0 != pnRetCd)
                            {
                                return (pnRetCd);
                            }
                            sSetup.Add(bsRet);
                        }
                        pnMachi++;
                    } while (nSetNum >= pnMachi);
                }
            }

            // エリアごとの有効/無効
            if (bTrue == vProperty.IsSupportProperty(vProperty.ModelNo, (int)eCamParamKinds.CamParmVmdState))
            {
                bsRet = null;
                if (0 < nSetNum)
                {
                    // States are read with 0-based indices and sent as area pnMachi + 1, with true
                    // sent as 1 and false as 0.
                    for (pnMachi = 0; pnMachi < nSetNum; pnMachi++)
                    {
                        object vobjTmp = deviceProperty.GetValue((int)eCamParamKinds.CamParmVmdState, pnMachi);
                        if (null != vobjTmp)
                        {
                            pnRetCd = CreateCGIParm(eCamParamKinds.CamParmVmdState,
                                        DeviceCtrl.eValueKinds.eValNumeric, pnMachi + 1, (bool)vobjTmp ? 1 : 0, ref bsRet);
                            if (0 != pnRetCd)
                            {
                                return (pnRetCd);
                            }
                            sSetup.Add(bsRet);
                        }
                    }
                }

                // 検出感度
                if (bTrue == vProperty.IsSupportProperty(vProperty.ModelNo, (int)eCamParamKinds.CamParmVmdDetectSensitive))
                {
                    // Sensitivity is read once, from index 0, and only when area state is
                    // supported, because this block sits inside that check.
                    object vobjTmp = deviceProperty.GetValue((int)eCamParamKinds.CamParmVmdDetectSensitive, 0);
                    if (null != vobjTmp)
                    {
                        bsRet = null;
                        pnRetCd = CreateCGIParm(eCamParamKinds.CamParmVmdDetectSensitive, (int)vobjTmp, ref bsRet);
                        if (0 != pnRetCd)
                        {
                            return (pnRetCd);
                        }
                        sSetup.Add(bsRet);
                    }
                }
            }

            // One vmd-area CGI text is added whenever the checks above pass, holding every
            // collected entry combined. It is added even when nothing was collected.
            cgiTxt = new CGIText();
            cgiTxt.CGIName = GetCgiName((int)CamCtrl.eCGIKinds.CamCgiVmdArea);
            cgiTxt.CGIParm = CombainCGIParms(sSetup);   // 複数分結合
            strCGITexts.Add(cgiTxt);
            // Completed--
            return (0);

        }

        #endregion
        #region img2対応
        /// <summary>
        /// Change to Mpeg CGI Names and the 'set_h264' teams made parameter 'upload params' commonalty.
        /// </summary>
        private void ChangeToMpegH264CGI()
        {
            // Writes into the base class's shared name tables. Every later CGI build on this
            // instance then uses set_h264, set_h264_2 and the h264_ parameter names, and repeated
            // calls give the same result.
            this.m_CgiNameTable[(int)CamCtrl.eCGIKinds.CamCgiMpeg] = "set_h264";
            this.m_CgiNameTable[(int)CamCtrl.eCGIKinds.CamCgiMpeg2] = "set_h264_2";
            this.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            this.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegRtspMode2] = "h264_rtsp_mode2={0}";
            this.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
            this.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegQuality] = "h264_quality={0}";
            this.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegTransmit] = "h264_transmit={0}";
            this.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            this.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegResolution] = "h264_resolution={0}";
            this.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegBandwidth] = "h264_bandwidth={0}";
            this.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegIvop] = "h264_Ivop={0}";
            this.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
        }
        #endregion
    }
}
