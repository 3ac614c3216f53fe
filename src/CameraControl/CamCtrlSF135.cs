/*
 * Moves settings between the admin console and one camera model over HTTP CGI calls and FTP,
 * building on CamCtrlNF302Latest. Each upload runs in two steps: a Setdata*ParamToUpload method
 * parses the newline-separated key/value text into index-aligned arrays of HTTP method, CGI path
 * and parameter string (plus reboot flags for sets 2 and 3), and the matching UploadSetdata*
 * method sends them in order. The sending loop stops at the first failure, and for sets 2 and 3 it
 * calls WaitForReboot after entries marked for a reboot. UploadFTPInfo and GetFTPInfo push or pull
 * the system settings file, opening the FTP port over HTTP when needed and closing it again in
 * finally. The remaining overrides reshape base lookup tables and CGI sequences;
 * ChangeToMpegH264CGI rewrites shared name tables, so its effect lasts beyond the call.
 */
using System;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using System.Web;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net;
using System.IO;
using System.Diagnostics;

using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcCommon;

using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;


namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// カメラ制御部SF135
    /// </summary>
    public class CamCtrlSF135 : CamCtrlNF302Latest
    {
        #region フィールド

        /// <summary>
        /// Remote directory that UploadFTPInfo changes into before it uploads. It is set once in
        /// the constructor and exposed read-only through SetupFolerName.
        /// </summary>
        protected string m_SetupFolerName;               //システム情報フォルダ名
        /// <summary>
        /// Serves twice: as the local staging file name under the per-camera data folder, and as
        /// the remote file name in the FTP upload.
        /// </summary>
        protected string m_NewSetupFileName;             //アップ後のファイル名

        /// <summary>
        /// 画質調整の設定値を格納
        /// </summary>
        static private string[] IMAGE_ADJUST_135_TBL =
                                                    {"WHITEBAL"
                                                    ,"APERTURE"
                                                    ,"SENSITIVITY"
                                                    ,"BLC"
                                                    ,"ALCELC"
                                                    ,"MEGASD"
                                                    ,"SHUTTER"
                                                    ,"AGC"
                                                    ,"DNR"
                                                    ,"CHROMA"
                                                    ,"PEDESTAL"
                                                    ,"BW,"
                                                    ,"DARKCOMP"
                                                    //追加SF135
                                                    ,"RVOL"     //Rゲイン
                                                    ,"BVOL"     //Bゲイン
                                                    ,"FACESD"   //FACE検出
                                                    };

        /// <summary>
        /// 画質調整画面の設定対象パラメタ・CGIキーワード格納
        /// </summary>
        static private string[] IMAGE_ADJUST_PARAM_135_TBL =
                                                    {"whitebalance"
                                                    ,"sharpness"
                                                    ,"slowshutter"
                                                    ,"blc"
                                                    ,"alc_elc"
                                                    ,"sd"
                                                    ,"shutter"
                                                    ,"agc"
                                                    ,"dnr"
                                                    ,"chroma"
                                                    ,"pedestal"
                                                    ,"black_white"
                                                    ,"dark_revise"
                                                    //追加SF135
                                                    ,"rvol"
                                                    ,"bvol"
                                                    ,"sd_face"
                                                 };

        /// <summary>
        /// マスキングエリア設定の設定値を格納
        /// </summary>
        static private string[] IMAGE_ADJUST_135_TBL2 =
                                              {"CGI_IMAGE_ADJUST_MASKAREA"
                                              };

        /// <summary>
        /// マスキングエリア設定画面の設定対象パラメタ・CGIキーワード格納
        /// </summary>
        static private string[] IMAGE_ADJUST_PARAM_135_TBL2 =
                                              {"mask=set&maskarea"
                                              };

        /// <summary>
        /// プライバシゾーン設定の設定値を格納
        /// </summary>
        static private string[] PRIVACYMODE_135_TBL = {
                                                      "PRVULX1"
                                                    , "PRVULY1"
                                                    , "PRVBRX1"
                                                    , "PRVBRY1"
                                                    , "PRVULX2"
                                                    , "PRVULY2"
                                                    , "PRVBRX2"
                                                    , "PRVBRY2"
                                                    , "PRVMODE1"
                                                    , "PRVMODE2"
                                                    };

        /// <summary>
        /// プライバシゾーン設定画面の設定対象パラメタ・CGIキーワード格納
        /// </summary>
        static private string[] PRIVACYMODE_PARAM_135_TBL = {
                                                          "area1_ulx"
                                                        , "area1_uly"
                                                        , "area1_brx"
                                                        , "area1_bry"
                                                        , "area2_ulx"
                                                        , "area2_uly"
                                                        , "area2_brx"
                                                        , "area2_bry"
                                                        , "zone1_display"
                                                        , "zone2_display"
                                                        };

        /// <summary>
        /// 動体検知エリア設定の設定値を格納
        /// </summary>
        static private string[] VMDAREA_135_TBL = {
                                                      "VMDULX1"
                                                    , "VMDULY1"
                                                    , "VMDBRX1"
                                                    , "VMDBRY1"
                                                    , "VMDULX2"
                                                    , "VMDULY2"
                                                    , "VMDBRX2"
                                                    , "VMDBRY2"
                                                    , "VMDULX3"
                                                    , "VMDULY3"
                                                    , "VMDBRX3"
                                                    , "VMDBRY3"
                                                    , "VMDULX4"
                                                    , "VMDULY4"
                                                    , "VMDBRX4"
                                                    , "VMDBRY4"
                                                    , "VMDAREA"
                                                    , "VMDAREA2"
                                                    , "VMDAREA3"
                                                    , "VMDAREA4"
                                                    , "VMDSTATUS1"
                                                    , "VMDSTATUS2"
                                                    , "VMDSTATUS3"
                                                    , "VMDSTATUS4"
                                                    , "VMDSENSE"
                                                    , "VMDSENSE2"
                                                    , "VMDSENSE3"
                                                    , "VMDSENSE4"
                                                    , "VMDLIGHTC"
                                                    };

        /// <summary>
        /// 動体検知エリア設定画面の設定対象パラメタ・CGIキーワード格納
        /// </summary>
        static private string[] VMDAREA_PARAM_135_TBL = {
                                                      "area1_ulx"
                                                    , "area1_uly"
                                                    , "area1_brx"
                                                    , "area1_bry"
                                                    , "area2_ulx"
                                                    , "area2_uly"
                                                    , "area2_brx"
                                                    , "area2_bry"
                                                    , "area3_ulx"
                                                    , "area3_uly"
                                                    , "area3_brx"
                                                    , "area3_bry"
                                                    , "area4_ulx"
                                                    , "area4_uly"
                                                    , "area4_brx"
                                                    , "area4_bry"
                                                    , "area1_th"
                                                    , "area2_th"
                                                    , "area3_th"
                                                    , "area4_th"
                                                    , "area1_state"
                                                    , "area2_state"
                                                    , "area3_state"
                                                    , "area4_state"
                                                    , "area_sens"
                                                    , "area_sens2"
                                                    , "area_sens3"
                                                    , "area_sens4"
                                                    , "suspend_ld"
                                                    };

        #endregion

        #region プロパティ

        /// <summary>
        /// モデル番号
        /// </summary>
        public override int ModelNo { get { return (int)DeviceCtrl.eModelNo.eSF135; } }

        /// <summary>
        /// カメラ設定情報ファイル名 プロパティ(フルパス)
        /// </summary>
        public string CurSetupFileName { get { return m_CurSetupFileName; } }

        /// <summary>
        ///システム情報フォルダ名 プロパティ
        /// </summary>
        public string SetupFolerName { get { return m_SetupFolerName; } }

        /// <summary>
        /// アップ後のファイル名 プロパティ
        /// </summary>
        public string NewSetupFileName { get { return m_NewSetupFileName; } }

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
		public CamCtrlSF135()
        {
            // Only this class's two fields are set here. m_CurSetupFileName, which the
            // CurSetupFileName property and the two-argument DownloadSetupFile read, is inherited
            // from the base class.
            try
            {
                
                //フィールドの初期化
                m_NewSetupFileName = string.Format("iprosetup.dat");
                // Passed verbatim to the FTP ChangeDirectory call in UploadFTPInfo.
                m_SetupFolerName = "C:\\";
                
            }
            catch (Exception)
            {
                // If initialization throws, the object releases itself through Dispose(true) and
                // the exception is rethrown to the caller, so no half-built instance is returned.
                Dispose(true);
                throw;
            }
        }

        #region DLLインタフェース用メソッド

        /// <summary>
        /// 共通設定ファイルダウンロードを行う
        /// </summary>
        /// <param _name="ipAddr">対象のIPアドレス</param> 	
        /// <param _name="strWinSavePath">ダウンロードファイルWinSavePath</param>
        /// <returns></returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {

            // The save name defaults to m_CurSetupFileName. Both overloads delegate to the
            // five-argument overload with the same false flag and SetDataVersion2, so the save
            // name is their only difference.
            string strWinSaveFileName = m_CurSetupFileName;

            //ダウンロード
            return DownloadSetupFile(ipAddr, strWinSavePath,
                 strWinSaveFileName, false, (int)CamCtrl.SetDataDownLoadVersion.SetDataVersion2);
        }

        /// <summary>
        /// 共通設定ファイルダウンロードを行う
        /// </summary>
        /// <param _name="ipAddr">対象のIPアドレス</param> 	
        /// <param _name="strWinSavePath">ダウンロードファイルWinSavePath</param>
        /// <param _name="strWinSaveFileName">ダウンロードファイルWinSaveFileName</param>
        /// <returns></returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath,
                                              string strWinSaveFileName)
        {
            //ダウンロード
            return DownloadSetupFile(ipAddr, strWinSavePath,
                 strWinSaveFileName, false, (int)CamCtrl.SetDataDownLoadVersion.SetDataVersion2);
        }

        /// <summary>
        /// 付加情報設定1アップロードを行う（通常方式）
        /// </summary>
        /// <param _name="ipAddr">対象のIPアドレス</param> 	
        /// <param _name="strSetData">communication.cfgの値を取得したデバイスによってパラメタに変更する（\nをセパレータとして）</param>
        /// <returns></returns>
        public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
        {
            // Starts as a generic error, so the finally block reports NG if anything throws before
            // a result is assigned.
            int retc = DeviceCtrl.ERR_COMMON_ERROR;
            string strUploadStatus = string.Empty;

            // Every CGI failure below is wrapped with this set-config error class, and the
            // protocol or HTTP status code becomes the detail part.
            int iSetdataErrClass = DeviceCtrl.ERR_CLS_SETCONFIG;

            #region 変数の宣言
            int[] httpMethodArry = null;    //HTTPアクセス方法
            string[] cgiNameArry = null;    //CGIコール名称
            string[] cgiParmArry = null;    //CGIコールパラメタ
            string strCgiExec = null;       //CGI実行指示名称
            string strParam = null;         //CGI実行パラメータ

            WebResult wr = null;
            AdminConsoleException acEx = null;
            Exception ex = null;
            ProtocolHttp httpProt = null;
            #endregion

            // Start time for the elapsed-seconds debug line that finally writes.
            DateTime dtStart = DateTime.Now;

            try
            {
                // 付加情報設定1パラメータ取得
                retc = Setdata1ParamToUpload(strSetData, ref httpMethodArry, ref cgiNameArry, ref cgiParmArry);
                // A parse failure comes back as an already composed return code. It is thrown as
                // is, and the AdminConsoleException handler returns it without rewrapping.
                if (!DeviceCtrl.IsSuccess(retc))
                {
                    throw new AdminConsoleException(retc);
                }

                // Credentials and port are read from the instance at call time, and every request
                // in this batch uses the same values.
                string pw = m_strAdminPassword;
                string uid = m_strAdminUserName;
                int hport = m_nHttpPortNo;


                // Httpプロトコルオブジェクト生成
                httpProt = new ProtocolHttp(ipAddr, hport, uid, pw);

                //CGI呼び出し処理
                for (int cgiIdx = 0; null != cgiNameArry && cgiIdx < cgiNameArry.Length; cgiIdx++)
                {
                    //CGIの実行方法（PostもしくはGet）
                    if ((int)CamCtrl.CGIExecMethod.CGIExec_POST == httpMethodArry[cgiIdx])
                    {
                        // POSTで実行
                        int httpRet = -1;
                        // Cleared before each POST so that the error log shows only this call's
                        // response text.
                        strCgiExec = string.Empty;
                        // The parameter string built by the queue builder, for example
                        // upsidedown=<value>, goes in as the body argument. httpRet and strCgiExec
                        // come back filled for the error log.
                        retc = httpProt.HttpPost(cgiNameArry[cgiIdx], string.Empty,
                                                    cgiParmArry[cgiIdx], ref httpRet, ref strCgiExec);
                        if (!httpProt.IsSuccess(retc))
                        {
                            //  エラーログ
                            SharedInstance.AppLog.Write(string.Format(
                                "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                                  //IP                cgi               Param        http状態   描写エラー
                                   httpProt.UriText, cgiNameArry[cgiIdx], cgiParmArry[cgiIdx], httpRet, strCgiExec, httpProt.LastOsError)
                                                                );
                            // Returns at the first failing CGI. Calls earlier in the arrays have
                            // already been applied on the camera and stay applied; later ones are
                            // never sent.
                            return DeviceCtrl.MakeDllRetCode(iSetdataErrClass, retc);
                        }
                    }
                    else
                    {
                        // GET で実行
                        strParam = string.Format("{0}?{1}", cgiNameArry[cgiIdx], cgiParmArry[cgiIdx]);
                        // A GET entry carries its parameters as a query string, path?key=value.
                        // Every entry built by this class's Setdata1ParamToUpload is POST, so with
                        // that builder this branch is not reached.
                        wr = httpProt.HttpGet(strParam, ProtocolHttp.ResponseTypes.Text);

                        if (!httpProt.IsSuccess(wr.StatusCode))
                        {
                            //  エラーログ
                            SharedInstance.AppLog.Write(string.Format(
                                "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                                  //IP                cgi               Param        http状態            描写エラー
                                   httpProt.UriText, cgiNameArry[cgiIdx], cgiParmArry[cgiIdx], wr.StatusCode, wr.ResponseString, httpProt.LastOsError)
                                                                );
                            // For a GET, the HTTP status code itself becomes the detail of the
                            // returned code.
                            return DeviceCtrl.MakeDllRetCode(iSetdataErrClass, wr.StatusCode);
                        }
                    }
                }
                // Reached only after every queued CGI succeeded, or at once when the builder
                // queued nothing and the arrays are still null.
                retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.CMPLTSTATUS_NOMALEND, DeviceCtrl.ERR_CLS_NONE);
                return retc;
            }
            catch (AdminConsoleException applEx)
            {
                acEx = applEx;
                WriteAppLog(acEx);
                // ErrorCode already carries both class and detail, so it is returned as is.
                retc = acEx.ErrorCode;
                return retc;
            }
            catch (Exception e)
            {
                ex = e;
                WriteAppLog(ex);
                // Any other exception, for example an index error from arrays of different
                // lengths, maps to the set-config class with the unexpected-error detail.
                retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETCONFIG, DeviceCtrl.ERR_CMN_UNEXPECTED);
                return retc;
            }
            finally
            {
                // This OK/NG label only affects the debug output; the method's return value is
                // fixed before finally runs.
                if (DeviceCtrl.IsSuccess(retc))
                {
                    strUploadStatus = "OK";
                }
                else
                {
                    strUploadStatus = "NG";
                }

                // The elapsed time covers the parse step and every CGI round trip in the batch.
                TimeSpan tsOut = (DateTime.Now - dtStart);
                Debug.WriteLine(
                    string.Format(
                    "【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}", tsOut.TotalSeconds,
                    ConvertIp.ToString(ipAddr.GetAddressBytes()), strUploadStatus)
                    );
            }
        }            
        #region UploadFTPInfo
            /// <summary>
            /// システム設定ファイルをFTPでカメラへアップロードし、再起動を待つ
            /// </summary>
            /// <param _name="ipAddr">対象のIPアドレス</param>
            /// <param _name="getsyscfgData">system.cfgの値を取得したデバイスによってパラメタに変更する</param>
            /// <param _name="strFileDataAll">取得ファイル情報</param>
            /// <param _name="camNwInfo">カメラのネットワーク情報</param>
            /// <returns></returns>
            public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
            {
                // Starts as a generic error; every path below either returns a composed code or
                // passes through a catch handler that sets one.
                int retc = DeviceCtrl.ERR_COMMON_ERROR;

                ProtocolFtpExt ftpProt = null;

                string fileWinSaveNow;
                string folderName;

                // Set only when this method downloaded the network info itself. That is the only
                // case in which it opens the FTP port, and the only case in which finally
                // considers closing it.
                bool needPortClose = false;

                AdminConsoleException acEx = null;
                Exception ex = null;


                // The HTTP connection is created before the try so that OpenPort in the body and
                // ClosePort in finally can both use it.
                ProtocolHttp httpProt = null;
                int httpPortNo = m_nHttpPortNo;
                string userName = m_strAdminUserName;
                string password = m_strAdminPassword;
                httpProt = new ProtocolHttp(ipAddr, httpPortNo, userName, password);

                fileWinSaveNow = string.Empty;
                folderName = string.Empty;

                DateTime dtStart = DateTime.Now;

                try
                {
                    //カメラ（IPアドレス）ごとのディレクトリをあらかじめ作っておく
                    object[] parm = { };
                    // The local staging folder is the data path followed by a backslash and the
                    // camera's dotted IP text, which gives each camera its own folder.
                    folderName = SharedInstance.DataPath + @"\" + ConvertIp.ToString(ipAddr.GetAddressBytes());
                    // With an empty argument array, string.Format returns a brace-free path
                    // unchanged.
                    folderName = string.Format(folderName, parm);
                    if (!Directory.Exists(folderName))
                    {
                        // CreateDirectory also creates any missing parent folders of the path.
                        Directory.CreateDirectory(folderName);
                    }

                    //上のFolderの下にcfgを書き込んでおく
                    object[] parm2 = { };
                    // The staged file is the per-IP folder plus NewSetupFileName, which is the
                    // same name used for the remote upload.
                    fileWinSaveNow = folderName + string.Format(@"\" + NewSetupFileName, parm2);
                    // An existing file is reused as is and is not rewritten from getsyscfgData.
                    // The finally block deletes the file after each run, so normally none is left
                    // over.
                    if (!File.Exists(fileWinSaveNow))
                    {
                        FileStream fs = new FileStream(fileWinSaveNow, FileMode.Create, FileAccess.ReadWrite);

                        // A null getsyscfgData produces an empty file, and that empty file is
                        // still uploaded.
                        if (null != getsyscfgData)
                        {
                            for (int i = 0; i < getsyscfgData.Length; i++)
                            {
                                // Writes the bytes one at a time, unchanged, so the file content
                                // equals getsyscfgData exactly.
                                fs.WriteByte(getsyscfgData[i]);
                            }
                        }
                        fs.Close();
                    }

                    // Without caller-supplied network info, the method fetches it and opens the
                    // FTP port if the camera reports it closed. A caller that passes camNwInfo
                    // keeps charge of the port state.
                    if (null == camNwInfo)
                    {
                        needPortClose = true;

                        camNwInfo = new CamNetworkInfo();
                        retc = camNwInfo.DownloadNetworkInfo(httpProt);
                        if (!DeviceCtrl.IsSuccess(retc))
                        {
                            throw new AdminConsoleException(
                                DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_NWINFO,
                                                          retc));
                        }

                        //ステータスからはFTPポートがオープン状態では無い事が判明
                        //FTPポートのオープン操作を実施する
                        if (!camNwInfo.CanAccessFtp)
                        {
                            // Opens the FTP port through an HTTP CGI. A failure aborts with the
                            // open-port class before any FTP connection is tried.
                            retc = OpenPort(DeviceCtrl.UriSchemes.Ftp, httpProt, string.Empty);
                            if (!DeviceCtrl.IsSuccess(retc))
                            {
                                throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_OPENPORTCGI, retc));
                            }
                        }
                    }

                    // Ftpプロトコルオブジェクト生成
                    ftpProt = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);

                    // カメラへの接続
                    retc = ftpProt.Connect();
                    // A failed connect aborts with the FTP-connect class; the finally block still
                    // closes a port that was opened above.
                    if (!ftpProt.IsSuccess(retc))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_FTPCONNECT,
                                                                                  retc));
                    }
                    int[] expectedResponces = { 550 };

                    //カメラ「システム情報格納フォルダへのカレントディレクトリの変更」
                    retc = ftpProt.ChangeDirectory(SetupFolerName);
                    if (!ftpProt.IsSuccess(retc))
                    {
                        // A failed directory change with any reply other than 550 aborts with the
                        // send-at-first class.
                        if (550 != retc)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_FTPSENDATFIRST,
                                                                                      retc));
                        }
                        ftpProt.Disconnect();
                    }

                    //カメラへのファイルアップロード
                    retc = ftpProt.UploadFile(fileWinSaveNow,  NewSetupFileName);
                    // A failed upload is logged with the IP and code and then returned at once.
                    // Before that the port is closed whenever camNwInfo reports FTP as not
                    // reachable, whoever opened it.
                    if (!ftpProt.IsSuccess(retc))
                    {
                        SharedInstance.AppLog.Write(string.Format
                            ("Err: Upload the setup file. IP:{0:s} ret:={1:d}",
                            ConvertIp.ToString(ipAddr.GetAddressBytes()), retc));
                        //ftpの後始末をする
                        ftpProt.Disconnect();

                        if (!camNwInfo.CanAccessFtp)
                        {
                            ClosePort(DeviceCtrl.UriSchemes.Ftp, httpProt, string.Empty);
                        }

                        // The FTP reply code becomes the detail under the send-data class.
                        return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_FTPSENDDATA, retc);
                    }

                    // Disconnecting before the reboot wait means the IsConnected check in finally
                    // finds nothing left to close.
                    ftpProt.Disconnect(); //カメラから切断

                    //カメラのリセットと復帰を待つ
                    WaitForReboot();

                    retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.CMPLTSTATUS_NOMALEND, DeviceCtrl.ERR_CLS_NONE);
                    return retc;
                }
                catch (AdminConsoleException applEx)
                {
                    acEx = applEx;
                    WriteAppLog(acEx);
                    retc = acEx.ErrorCode;
                    return retc;
                }
                catch (Exception e)
                {
                    ex = e;
                    WriteAppLog(ex);
                    retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETCONFIG, DeviceCtrl.ERR_CMN_UNEXPECTED);
                    return retc;
                }
                finally
                {
                    //接続していたらなら切断する
                    if ((null != ftpProt) && (ftpProt.IsConnected))
                    {
                        // Reached only on the exception paths; the normal and upload-failure paths
                        // have already disconnected.
                        ftpProt.Disconnect();
                    }

                    //臨時で開いていたら閉じる
                    if (
                        (true == needPortClose)
                        && (null != camNwInfo)
                        && (!camNwInfo.CanAccessFtp)
                        )
                    {
                        // The close runs only if all of these hold: this call opened the port, FTP
                        // is still reported inaccessible, and the base port-state array marks FTP
                        // as opened.
                        if (true == m_OpenedPortStateArry[(int)DeviceCtrl.eConnectPortKinds.eFTP])
                        {
                            int restClsConn = ClosePort(DeviceCtrl.UriSchemes.Ftp, httpProt, string.Empty);
                            if (!DeviceCtrl.IsSuccess(restClsConn))
                            {
                                retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_CLOSEPORTCGI, restClsConn);
                            }
                        }
                    }
                    //アップロードファイルを削除する
                    if ((!string.IsNullOrEmpty(fileWinSaveNow)) && (File.Exists(fileWinSaveNow)))
                    {
                        // The staged file is removed on every exit path, success or failure, so
                        // the next call writes fresh data.
                        File.Delete(fileWinSaveNow);

                        //cfgを書き込んだためのFolderを削除する
                        if (Directory.Exists(folderName) && Directory.GetFileSystemEntries(folderName).Length == 0)
                        {
                            // The per-IP folder is removed only when it is empty, so other files
                            // placed there are kept.
                            Directory.Delete(folderName);
                        }
                    }

                    string strUploadStatus;
                    if (DeviceCtrl.IsSuccess(retc))
                    {
                        strUploadStatus = "OK";
                    }
                    else
                    {
                        strUploadStatus = "NG";
                    }

                    // The timing covers folder setup, any port opening, the FTP session and the
                    // reboot wait.
                    TimeSpan tsOut = (DateTime.Now - dtStart);
                    Debug.WriteLine(
                        string.Format(
                        "【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}", tsOut.TotalSeconds,
                        ConvertIp.ToString(ipAddr.GetAddressBytes()), strUploadStatus)
                        );

                }
            }
        #endregion

        #region UploadSetdata2
            /// <summary>
            /// 付加情報設定2アップロード
            /// </summary>
            /// <param _name="ipAddr">対象のIPアドレス</param>
            /// <param _name="strSetData">communication.cfgの値を取得したデバイス
            /// によってパラメタに変更する（\nをセパレータとして）</param>
            /// <param _name="camNwInfo">カメラのネットワーク情報</param>
            /// <returns></returns>
            public override int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
            {
                // Same pattern as UploadSetdata1, except that entries can be flagged to wait for a
                // camera restart.
                int retc = DeviceCtrl.ERR_COMMON_ERROR;

                int iSetdataErrClass = DeviceCtrl.ERR_CLS_SETCONFIG;
                #region 変数の宣言
                int[] httpMethodArry = null;    //HTTPアクセス方法
                string[] cgiNameArry = null;    //CGIコール名称
                string[] cgiParmArry = null;    //CGIコールパラメタ
                // Runs parallel to the other three arrays. A true entry makes the loop call
                // WaitForReboot right after that CGI succeeds.
                bool[] needAppRebotArry = null;
                string strCgiExec = null;       //CGI実行指示名称
                string strParam = null;         //CGI実行パラメータ

                WebResult wr = null;
                AdminConsoleException acEx = null;
                Exception ex = null;
                ProtocolHttp httpProt = null;
                #endregion

                string strUploadStatus = string.Empty;

                DateTime dtStart = DateTime.Now;

                try
                {
                    // 付加情報設定2パラメータ取得
                    retc = Setdata2ParamToUpload(strSetData, ref httpMethodArry, ref cgiNameArry, ref cgiParmArry, ref needAppRebotArry, camNwInfo);
                    // A parse failure, including an unexpected exception inside the builder,
                    // arrives as a composed code and is returned unchanged by the handler below.
                    if (!DeviceCtrl.IsSuccess(retc))
                    {
                        throw new AdminConsoleException(retc);
                    }

                    string pw = m_strAdminPassword;
                    string uid = m_strAdminUserName;
                    int hport = m_nHttpPortNo;

                    // Httpプロトコルオブジェクト生成
                    httpProt = new ProtocolHttp(ipAddr, hport, uid, pw);

                    //CGI呼び出し処理
                    for (int cgiIdx = 0; null != cgiNameArry && cgiIdx < cgiNameArry.Length; cgiIdx++)
                    {
                        //CGIの実行方法（PostもしくはGet）
                        if ((int)CamCtrl.CGIExecMethod.CGIExec_POST == httpMethodArry[cgiIdx])
                        {
                            // POSTで実行
                            int httpRet = -1;
                            strCgiExec = string.Empty;
                            retc = httpProt.HttpPost(cgiNameArry[cgiIdx], string.Empty,
                                                        cgiParmArry[cgiIdx], ref httpRet, ref strCgiExec);
                            if (!httpProt.IsSuccess(retc))
                            {
                                //  エラーログ
                                SharedInstance.AppLog.Write(string.Format(
                                    "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                                      //IP                cgi               Param        http状態   描写エラー
                                       httpProt.UriText, cgiNameArry[cgiIdx], cgiParmArry[cgiIdx], httpRet, strCgiExec, httpProt.LastOsError)
                                                                    );
                                return DeviceCtrl.MakeDllRetCode(iSetdataErrClass, retc);
                            }
                            // This class's Setdata2ParamToUpload marks only the network speed
                            // entry for a reboot, so any call queued after it goes out only after
                            // the wait.
                            if (needAppRebotArry[cgiIdx] == true)
                            {
                                WaitForReboot();
                            }
                        }
                        else
                        {
                            // GET で実行
                            strParam = string.Format("{0}?{1}", cgiNameArry[cgiIdx], cgiParmArry[cgiIdx]);
                            wr = httpProt.HttpGet(strParam, ProtocolHttp.ResponseTypes.Text);

                            if (!httpProt.IsSuccess(wr.StatusCode))
                            {
                                //  エラーログ
                                SharedInstance.AppLog.Write(string.Format(
                                    "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                                      //IP                cgi               Param        http状態            描写エラー
                                       httpProt.UriText, cgiNameArry[cgiIdx], cgiParmArry[cgiIdx], wr.StatusCode, wr.ResponseString, httpProt.LastOsError)
                                                                    );
                                return DeviceCtrl.MakeDllRetCode(iSetdataErrClass, wr.StatusCode);
                            }
                            // The same reboot rule applies to GET entries, so the order of calls
                            // is kept whichever method an entry uses.
                            if (needAppRebotArry[cgiIdx] == true)
                            {
                                WaitForReboot();
                            }
                        }
                    }
                    retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.CMPLTSTATUS_NOMALEND, DeviceCtrl.ERR_CLS_NONE);
                    return retc;
                }
                catch (AdminConsoleException applEx)
                {
                    acEx = applEx;
                    WriteAppLog(acEx);
                    retc = acEx.ErrorCode;
                    return retc;
                }
                catch (Exception e)
                {
                    ex = e;
                    WriteAppLog(ex);
                    retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETCONFIG, DeviceCtrl.ERR_CMN_UNEXPECTED);
                    return retc;
                }
                finally
                {
                    if (DeviceCtrl.IsSuccess(retc))
                    {
                        strUploadStatus = "OK";
                    }
                    else
                    {
                        strUploadStatus = "NG";
                    }

                    TimeSpan tsOut = (DateTime.Now - dtStart);
                    Debug.WriteLine(
                        string.Format(
                        "【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}", tsOut.TotalSeconds,
                        ConvertIp.ToString(ipAddr.GetAddressBytes()), strUploadStatus)
                        );
                }
            }
        #endregion

        #region UploadSetdata3
            /// <summary>
            /// 付加情報設定3アップロード
            /// </summary>
            /// <param _name="ipAddr">対象のIPアドレス</param>
            /// <param _name="strSetData">communication.cfgの値を取得したデバイス
            /// によってパラメタに変更する（\nをセパレータとして）</param>
            /// <param _name="camNwInfo">カメラのネットワーク情報</param>
            /// <param _name="mergeFlg">マージフラグ</param>
            /// <returns></returns>
            public override int UploadSetdata3(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo, long mergeFlg)
            {
                int retc = DeviceCtrl.ERR_COMMON_ERROR;

                int iSetdataErrClass = DeviceCtrl.ERR_CLS_SETCONFIG;
                #region 変数の宣言
                int[] httpMethodArry = null;    //HTTPアクセス方法
                string[] cgiNameArry = null;    //CGIコール名称
                string[] cgiParmArry = null;    //CGIコールパラメタ
                bool[] needAppRebotArry = null;
                string strCgiExec = null;       //CGI実行指示名称
                string strParam = null;         //CGI実行パラメータ

                WebResult wr = null;
                AdminConsoleException acEx = null;
                Exception ex = null;
                ProtocolHttp httpProt = null;
                #endregion

                string strUploadStatus = string.Empty;

                DateTime dtStart = DateTime.Now;

                try
                {
                    // 付加情報設定3パラメータ取得
                    retc = Setdata3ParamToUpload(strSetData, ref httpMethodArry, ref cgiNameArry, ref cgiParmArry, ref needAppRebotArry, camNwInfo, mergeFlg);
                    if (!DeviceCtrl.IsSuccess(retc))
                    {
                        throw new AdminConsoleException(retc);
                    }

                    // Unlike sets 1 and 2, the loop below has no null check. Setdata3ParamToUpload
                    // always assigns the arrays, empty ones when nothing matched, so the loop then
                    // runs zero times.
                    string pw = m_strAdminPassword;
                    string uid = m_strAdminUserName;
                    int hport = m_nHttpPortNo;

                    // Httpプロトコルオブジェクト生成
                    httpProt = new ProtocolHttp(ipAddr, hport, uid, pw);

                    //CGI呼び出し処理
                    for (int cgiIdx = 0; cgiIdx < cgiNameArry.Length; cgiIdx++)
                    {
                        //CGIの実行方法（PostもしくはGet）
                        if ((int)CamCtrl.CGIExecMethod.CGIExec_POST == httpMethodArry[cgiIdx])
                        {
                            // POSTで実行
                            int httpRet = -1;
                            strCgiExec = string.Empty;
                            retc = httpProt.HttpPost(cgiNameArry[cgiIdx], string.Empty,
                                                        cgiParmArry[cgiIdx], ref httpRet, ref strCgiExec);
                            if (!httpProt.IsSuccess(retc))
                            {
                                //  エラーログ
                                SharedInstance.AppLog.Write(string.Format(
                                    "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                                      //IP                cgi               Param        http状態   描写エラー
                                       httpProt.UriText, cgiNameArry[cgiIdx], cgiParmArry[cgiIdx], httpRet, strCgiExec, httpProt.LastOsError)
                                                                    );
                                return DeviceCtrl.MakeDllRetCode(iSetdataErrClass, retc);
                            }
                            if (needAppRebotArry[cgiIdx] == true)
                            {
                                WaitForReboot();
                            }
                        }
                        else
                        {
                            // GET で実行
                            strParam = string.Format("{0}?{1}", cgiNameArry[cgiIdx], cgiParmArry[cgiIdx]);
                            wr = httpProt.HttpGet(strParam, ProtocolHttp.ResponseTypes.Text);

                            if (!httpProt.IsSuccess(wr.StatusCode))
                            {
                                //  エラーログ
                                SharedInstance.AppLog.Write(string.Format(
                                    "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                                      //IP                cgi               Param        http状態            描写エラー
                                       httpProt.UriText, cgiNameArry[cgiIdx], cgiParmArry[cgiIdx], wr.StatusCode, wr.ResponseString, httpProt.LastOsError)
                                                                    );
                                return DeviceCtrl.MakeDllRetCode(iSetdataErrClass, wr.StatusCode);
                            }
                            if (needAppRebotArry[cgiIdx] == true)
                            {
                                WaitForReboot();
                            }
                        }
                    }
                    retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.CMPLTSTATUS_NOMALEND, DeviceCtrl.ERR_CLS_NONE);
                    return retc;
                }
                catch (AdminConsoleException applEx)
                {
                    acEx = applEx;
                    WriteAppLog(acEx);
                    retc = acEx.ErrorCode;
                    return retc;
                }
                catch (Exception e)
                {
                    ex = e;
                    WriteAppLog(ex);
                    retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETCONFIG, DeviceCtrl.ERR_CMN_UNEXPECTED);
                    return retc;
                }
                finally
                {
                    if (DeviceCtrl.IsSuccess(retc))
                    {
                        strUploadStatus = "OK";
                    }
                    else
                    {
                        strUploadStatus = "NG";
                    }

                    TimeSpan tsOut = (DateTime.Now - dtStart);
                    Debug.WriteLine(
                        string.Format(
                        "【所要時間】付加情報設定3アップロード: {0}秒 IPv4Address:{1} 結果:{2}", tsOut.TotalSeconds,
                        ConvertIp.ToString(ipAddr.GetAddressBytes()), strUploadStatus)
                        );
                }
            }
        #endregion
        

        #endregion

        #region プロトコル共通メソッド

        /// <summary>
        /// ファームウェア更新が完了するまで待つ（普通の対応カメラ用）
        /// </summary>
        /// <param _name="iPAddress"></param>
        /// <param _name="httpPortNo"></param>
        /// <param _name="userName"></param>
        /// <param _name="password"></param>
        /// <returns></returns>
        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            // A fixed 60-second pause before the base wait. The thread blocks for the whole
            // minute, and no abort flag is checked during it.
            Thread.Sleep(60000);
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }

        /// <summary>
        /// カメラのrebootを待つ
        /// </summary>
        /// <returns>共通リターンコード</returns>
        protected override int WaitForReboot()
        {
            // Polls CamCtrl.m_IsAbort once a second for 60 rounds, about a minute, before it hands
            // over to the base wait. An abort seen in any round returns at once without the base
            // wait.
            int i = 0;
            do
            {
                if (CamCtrl.m_IsAbort == true)
                {
                    Debug.WriteLine("再起動待ち中断(i-PROカメラ:SF135)");
                    // The abort result combines the normal-end status with the reboot-abort detail
                    // instead of an error class, so callers must read the detail to tell it from a
                    // plain success.
                    return DeviceCtrl.MakeDllRetCode(DeviceCtrl.CMPLTSTATUS_NOMALEND, DeviceCtrl.ERR_CMN_REBOOT_ABOART);
                }
                Thread.Sleep(1000);
                i++;
            } while (i < 60);
            // The base wait runs only after the full minute of polling has passed without an
            // abort.
            return base.WaitForReboot();
        }

        #region インタフェース用共通メソッド

        /// <summary>
        /// CGIパラメタ名称テーブル作成
        /// </summary>
        protected override void CreateCgiParameterNameTable()
        {
            // Base entries are built first; this then adds the rtsp_mode2 format.
            // ChangeToMpegH264CGI later overwrites that entry with the h264_ variant whenever MPEG
            // text is built.
            base.CreateCgiParameterNameTable();

            m_UploadCgiParmNameTable.Add(CamCtrl.eCamParamKinds.CamParmMpegRtspMode2, "rtsp_mode2={0}");
        }

        /// <summary>
        /// アップロードCGIシーケンス作成
        /// </summary>
        protected override void CreateUploadCgiSequence()
        {
            // The base builds the full group list first, and the code below edits it.
            base.CreateUploadCgiSequence();

            //***CamCgiGroupKind定義テーブルを書き換える***
            int iCgiCamGrpTblSize = m_CgiCamGroupKindTable.Count;
            // The count is read once. Entries are replaced in place and the insert comes after the
            // loop, so the list length does not change while the loop runs.
            for (int cgiCamGrpIdx = 0; cgiCamGrpIdx < iCgiCamGrpTblSize; cgiCamGrpIdx++)
            {
                //動画圧縮アップなら動画圧縮CGIをSF135対応に書き換える
                if (CamCtrl.UploadGroupType.Mpeg == m_CgiCamGroupKindTable[cgiCamGrpIdx].GroupType)
                {
                    // Each MPEG group becomes three CGIs in this order: main stream, second
                    // stream, then RTSP. Each has its own error class, so a failure names the
                    // stream involved.
                    CgiCamInfo[] cgiCamArry = new CgiCamInfo[3];
                    cgiCamArry[0] = new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiMpeg, true,
                                     DeviceCtrl.eErrClasses.ErrClsCgiMpeg,
                                     CreateCgiTextMpeg
                                     );

                    cgiCamArry[1] = new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiMpeg2, true,
                                     DeviceCtrl.eErrClasses.ErrClsCgiMpeg2,
                                     CreateCgiTextMpeg2
                                     );
                    //****SF135ではrtsp_mode2の設定があるので入れてる****
                    cgiCamArry[2] = new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiMpegRtsp, true,
                                     DeviceCtrl.eErrClasses.ErrClsCgiMpegRtsp,
                                     CreateCgiTextMpegRtsp
                                     );

                    // The replaced group keeps the Mpeg type, so code that selects groups by type
                    // still finds it.
                    m_CgiCamGroupKindTable[cgiCamGrpIdx] =
                        new CgiCamGroupKind(CamCtrl.UploadGroupType.Mpeg, cgiCamArry);
                }

            }
            //追加SF135 画像キャプチャモードを先頭で設定させる
            CgiCamInfo[] cgiCamArry2 = new CgiCamInfo[1];
            // The group wraps CreateCgiTextJpegImageCaptureMode, which may add no text at all when
            // the camera already uses the requested mode or the property is not flagged.
            cgiCamArry2[0] = new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiImageCaptureMode, true, true,
                             DeviceCtrl.eErrClasses.ErrClsCgiImageCaptureMode,
                             CreateCgiTextJpegImageCaptureMode
                             );
            // Inserting at index 0 makes the capture-mode group the first one sent, ahead of
            // everything the base built, including the rewritten MPEG groups.
            m_CgiCamGroupKindTable.Insert(0,
                new CgiCamGroupKind(CamCtrl.UploadGroupType.Alarm, cgiCamArry2)
                );
        }


        /// <summary>
        /// FTPサーバーの情報を取得
        /// </summary>
        /// <param _name="ipAddr">対象のIPアドレス</param>
        /// <param _name="strWinSavePath">保存先フォルダ</param>
        /// <param _name="strWinSaveFileName">保存ファイル名</param>
        /// <param _name="camNwInfo">カメラのネットワーク情報</param>
        /// <returns></returns>
        protected override int GetFTPInfo(IPAddress ipAddr, string strWinSavePath,
                                              string strWinSaveFileName,
                                              CamNetworkInfo camNwInfo)
        {
            // Returns at the end, after finally, so unlike the upload methods a failed port close
            // there can still replace the result.
            int retc = DeviceCtrl.ERR_COMMON_ERROR;

            ProtocolFtpExt ftpProt = null;
            LogInfoFtp logInfo = null;
            int[] expectedResponces = null;
            string strCgiParm = null;
            string fileWinSaveLog;
            string folderName;
            
            ProtocolHttp httpProt = null;
            int httpPortNo = m_nHttpPortNo;
            string userName = m_strAdminUserName;
            string password = m_strAdminPassword;
            // Built before the try so that the port logic in finally can use it.
            httpProt = new ProtocolHttp(ipAddr, httpPortNo, userName, password);
            
            bool needPortClose = false;
            AdminConsoleException acEx = null;
            Exception ex = null;
            ftpProt = null;
            fileWinSaveLog = string.Empty;
            folderName = string.Empty;

            DateTime dtStart = DateTime.Now;

            try
            {
                // FTP鯖からシステム情報を取得するパスを作成
                logInfo = new LogInfoFtp(LogInfoFtp.UnitTypes.File, @"C:\", ".", "system.cfg", "C_Drive");

                //カメラ（IPアドレス）ごとのディレクトリをあらかじめ作っておく
                folderName = strWinSavePath;

                // strWinSavePath is created if missing. Unlike UploadFTPInfo, no per-IP folder is
                // added and nothing is deleted afterwards.
                if (!Directory.Exists(strWinSavePath))
                {
                    Directory.CreateDirectory(strWinSavePath);
                }

                // Same port handling as UploadFTPInfo: only when no network info was passed in
                // does this call fetch it and open the FTP port.
                if (null == camNwInfo)
                {
                    needPortClose = true;

                    camNwInfo = new CamNetworkInfo();
                    retc = camNwInfo.DownloadNetworkInfo(httpProt);
                    if (!DeviceCtrl.IsSuccess(retc))
                    {
                        throw new AdminConsoleException(
                            DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_NWINFO,
                                                      retc));
                    }

                    //ステータスからはFTPポートがオープン状態では無い事が判明
                    //FTPポートのオープン操作を実施する
                    if (!camNwInfo.CanAccessFtp)
                    {
                        // A failed port open aborts before any FTP connection is tried.
                        retc = OpenPort(DeviceCtrl.UriSchemes.Ftp, httpProt, string.Empty);
                        if (!DeviceCtrl.IsSuccess(retc))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_OPENPORTCGI, retc));
                        }
                    }
                }

                // Ftpプロトコルオブジェクト生成
                ftpProt = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);

                // FTP機能を使ってカメラからシステム情報ファイルを取得
                retc = ftpProt.Connect();
                // A failed connect aborts with the FTP-connect class.
                if (!ftpProt.IsSuccess(retc))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_FTPCONNECT,
                                                                              retc));
                }
                expectedResponces = new int[1];
                // The array goes to DownloadFtpFolder in the folder branch so that 550 replies
                // there count as expected.
                expectedResponces[0] = 550; //存在しないディレクトリフォルダが指定されたので気にしない

                // カレントディレクトリを切り替える
                #region 変更
                if (!string.IsNullOrEmpty(logInfo.DriveName) && "." != logInfo.DriveName)
                {
                    // Skipped when the drive name is empty or '.'. Otherwise the session changes
                    // into that directory before the download.
                    retc = ftpProt.ChangeDirectory(logInfo.DriveName);
                    if (!ftpProt.IsSuccess(retc))
                    {
                        // Any failure with a reply other than 550 aborts with the send-at-first
                        // class.
                        if (550 != retc)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_FTPSENDATFIRST,
                                                                                      retc));
                        }

                        ftpProt.Disconnect();
                    }
                }
                #endregion

                // The descriptor above is built with UnitTypes.File, so here the else branch is
                // the one taken.
                if (LogInfoFtp.UnitTypes.Folder == logInfo.UnitType)
                {
                    // A folder download that fails with detail 550 still counts as normal; any
                    // other failure is thrown as is.
                    retc = DownloadFtpFolder(ftpProt, logInfo.FolderName, Path.Combine(strWinSavePath, logInfo.SaveFolderName), expectedResponces);
                    if (!DeviceCtrl.IsSuccess(retc))
                    {
                        //処理途中にディレクトリが無い以外のエラーが発生した場合（retc を見る）
                        if (DeviceCtrl.GetDllErrDetail(retc) == 550)
                        {
                            // 550は「ディレクトリがない」エラー ディレクトリがないだけなら正常終了があるべき姿
                        }
                        else
                        {
                            //異常終了を返す
                            throw new AdminConsoleException(retc);
                        }
                    }

                }
                else
                {
                    //カレントディレクトリ上のログ情報を指定する
                    strCgiParm = string.Format("{0}",
                                                    logInfo.FileName);
                    // The local copy is strWinSavePath plus strWinSaveFileName with .dat added;
                    // for example, save name cam01 gives cam01.dat in that folder.
                    fileWinSaveLog = string.Format("{0}.dat",
                                                     strWinSaveFileName);
                    //カメラからダウンロードする
                    retc = ftpProt.DownloadFile(strCgiParm, Path.Combine(strWinSavePath, fileWinSaveLog));
                    // A failure whose detail is 550, the FTP file-unavailable reply, is not
                    // treated as an error, and the method goes on to report success.
                    if (!ftpProt.IsSuccess(retc))
                    {
                        //ディレクトリ操作がないエラー以外は終了
                        if (DeviceCtrl.GetDllErrDetail(retc) != 550)
                        {
                            // Any other download failure is thrown as the raw code, and the
                            // handler returns it unchanged.
                            throw new AdminConsoleException(retc);
                        }
                    }
                }

                //FTP終了
                ftpProt.Disconnect();
                // Set only after the session closed normally; the finally block may still replace
                // it if closing the port fails.
                retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.CMPLTSTATUS_NOMALEND, DeviceCtrl.ERR_CLS_NONE);

            }
            catch (AdminConsoleException applEx)
            {
                acEx = applEx;
                WriteAppLog(acEx);
                // No return here: control falls through finally to the single return at the end.
                retc = acEx.ErrorCode;
            }
            catch (Exception e)
            {
                ex = e;
                WriteAppLog(ex);
                // Unexpected exceptions use the device-condition class here, not the set-config
                // class the upload methods use.
                retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_DEVICECONDITION, DeviceCtrl.ERR_CMN_UNEXPECTED);
            }
            finally
            {
                //接続していたらなら切断する
                if ((null != ftpProt) && (ftpProt.IsConnected))
                {
                    ftpProt.Disconnect();
                }

                //臨時で開いていたら閉じる
                if ((true == needPortClose)
                    && (null != camNwInfo)
                    && (!camNwInfo.CanAccessFtp)
                    )
                {
                    // The same three-part condition as in UploadFTPInfo decides whether the port
                    // is closed.
                    if (true == m_OpenedPortStateArry[(int)DeviceCtrl.eConnectPortKinds.eFTP])
                    {
                        int restClsConn = ClosePort(DeviceCtrl.UriSchemes.Ftp, httpProt, string.Empty);
                        if (!DeviceCtrl.IsSuccess(restClsConn))
                        {
                            retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_CLOSEPORTCGI, restClsConn);
                        }
                    }
                }
                string strUploadStatus;
                if (DeviceCtrl.IsSuccess(retc))
                {
                    strUploadStatus = "OK";
                }
                else
                {
                    strUploadStatus = "NG";
                }

                TimeSpan tsOut = (DateTime.Now - dtStart);
                Debug.WriteLine(
                    string.Format(
                    "【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}", tsOut.TotalSeconds,
                    ConvertIp.ToString(ipAddr.GetAddressBytes()), strUploadStatus)
                    );
            }
            // Returns whatever retc holds after finally, including a close-port failure set there.
            return retc;
        }

        #endregion

        #endregion

        #region 独自実装

        /// <summary>
        /// （画質調整）マスクエリア設定値をimage_adjustから取得する
        /// </summary>
        /// <param _name="ipAddr">対象のIPアドレス</param>
        /// <param _name="resData">結果データ</param>
        /// <returns>共通リターンコード</returns>
        protected override int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData)
        {
            // Starts as a generic error; only a complete parse sets success.
            int retc = DeviceCtrl.ERR_COMMON_ERROR;

            DateTime dtStart = DateTime.Now;

            AdminConsoleException acEx = null;
            Exception ex = null;
            try
            {

                WebResult wr = null;
                ProtocolHttp httpProt = null;

                string pw = m_strAdminPassword;
                string uid = m_strAdminUserName;
                int hport = m_nHttpPortNo;

                // Uses the instance's admin credentials and HTTP port.
                httpProt = new ProtocolHttp(ipAddr, hport, uid, pw);

                //マスク状態はimage_adjustから取得
                wr = httpProt.HttpGet("/cgi-bin/image_adjust?mask=start", ProtocolHttp.ResponseTypes.Text);

                // Any status that is not a success aborts with the device-condition class and the
                // status as detail.
                if (!httpProt.IsSuccess(wr.StatusCode))
                {
                    throw new AdminConsoleException(
                        DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_DEVICECONDITION,
                                                  wr.StatusCode));
                }

                //応答から値を取得
                string xmlText = string.Copy(wr.ResponseString);

                int segIdxHead = 0;
                int segLength = 0;

                string strResult;
                Encoding coEnc = System.Text.Encoding.UTF8;

                // The value is every character between the marker and the next semicolon, quotes
                // included. For example, a response holding var sMaskArea=abc; yields abc.
                segIdxHead = xmlText.IndexOf("var sMaskArea=", 0);
                // Moves the start past the 14-character marker so the value begins right after the
                // equals sign.
                segIdxHead = segIdxHead + "var sMaskArea=".Length;
                // Length is the distance from that start to the first semicolon after it.
                segLength = xmlText.IndexOf(";", segIdxHead) - segIdxHead;
                string strMaskArea = xmlText.Substring(segIdxHead, segLength);
                //マスク登録状態データ
                strResult = string.Format("CGI_IMAGE_ADJUST_MASKAREA,{0}",
                                               strMaskArea);
                //バイナリ配列に格納
                byte[] maskState = new byte[coEnc.GetByteCount(strResult)];
                // GetBytes allocates its own array, so the sized array allocated just above is
                // replaced.
                maskState = coEnc.GetBytes(strResult);

                //返却用のデータ（resData）に、(取得データ＋「マスク登録状態(CGI_IMAGE_ADJUST_MASKAREA,xx)」を格納する
                byte[] concatData = new byte[resData.Length + maskState.Length];
                // resData must not be null, since its Length is read. Its bytes are copied first
                // and the mask record after them; for example, 10 bytes plus a 30-byte record give
                // a 40-byte array.
                for (int i = 0; i < resData.Length; i++)
                {
                    concatData[i] = resData[i];
                }
                for (int i = 0; i < maskState.Length; i++)
                {
                    concatData[resData.Length + i] = maskState[i];
                }
                // The caller's reference now points to the longer array; the old array is not
                // changed.
                resData = concatData;

                retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.CMPLTSTATUS_NOMALEND, DeviceCtrl.ERR_CLS_NONE);
                return retc;
            }
            catch (AdminConsoleException applEx)
            {
                acEx = applEx;
                WriteAppLog(acEx);
                retc = acEx.ErrorCode;
            }
            catch (Exception e)
            {
                ex = e;
                WriteAppLog(ex);
                // A missing marker or an out-of-range substring ends here as an unexpected
                // device-condition error.
                retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_DEVICECONDITION, DeviceCtrl.ERR_CMN_UNEXPECTED);
            }
            finally
            {
                string strUploadStatus;
                if (DeviceCtrl.IsSuccess(retc))
                {
                    strUploadStatus = "OK";
                }
                else
                {
                    strUploadStatus = "NG";
                }

                TimeSpan tsOut = (DateTime.Now - dtStart);
                Debug.WriteLine(
                    string.Format(
                    "【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}", tsOut.TotalSeconds,
                    ConvertIp.ToString(ipAddr.GetAddressBytes()), strUploadStatus)
                    );
            }
            return retc;
        }


        #endregion

        #region インタフェース 個別対応(Get限定)

        /// <summary>
        /// カメラ部設定値をcam_evrから取得する
        /// </summary>
        /// <param _name="ipAddr">対象のIPアドレス</param>
        /// <param _name="numData">構成データ数</param>
        /// <param _name="addData">構成データアドレス</param>
        /// <param _name="sizeData">構成データサイズ</param>
        /// <param _name="resData">結果データ</param>
        /// <returns>共通リターンコード</returns>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            // Fills four ref arrays from one cam_evr read: address, size, data and a record count.
            int retc = DeviceCtrl.ERR_COMMON_ERROR;
            WebResult wr = null;
            DateTime dtStart = DateTime.Now;
            AdminConsoleException acEx = null;
            Exception ex = null;
            try
            {
                ProtocolHttp httpProt = null;

                httpProt = new ProtocolHttp(ipAddr, HttpPortNo,
                                            AdminUserName, AdminPassword);
                // Only the first pass, when m_GetCamEvrProcCnt is 0, fetches data. Any later count
                // clears m_GetCamEvrProcFlg and reports success without a request, leaving the ref
                // arrays as they were.
                if (m_GetCamEvrProcCnt >= 1)
                {
                    m_GetCamEvrProcFlg = false;
                    retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.CMPLTSTATUS_NOMALEND, DeviceCtrl.ERR_CLS_NONE);
                    return retc;
                }

                // Marks a fetch as under way; in this class it is cleared only in the early-exit
                // branch above.
                m_GetCamEvrProcFlg = true;

                PropCameraSF135 prop = new PropCameraSF135();
                string strAddress = null;
                string strSize = null;
                // PropCameraSF135 supplies the address and size strings for the current count. A
                // false result aborts with the count itself as the error detail.
                bool blDataUndefined = prop.CamEvrAddrSizeGet(m_GetCamEvrProcCnt, ref strAddress, ref strSize);
                if (!blDataUndefined)
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_DEVICECONDITION, m_GetCamEvrProcCnt));
                }

                string strcgi;
                // Both values are put into the query as given, for example
                // add=<address>&size=<size>.
                strcgi = string.Format("/cgi-bin/cam_evr?mode=re&add={0}&size={1}", strAddress, strSize);
                wr = httpProt.HttpGet(strcgi, ProtocolHttp.ResponseTypes.Text);

                //RESULTがOKでなかったらError
                if (!httpProt.IsSuccess(wr.StatusCode))
                {
                    // A status that is not a success aborts with that status as the detail.
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_DEVICECONDITION, wr.StatusCode));
                }

                //応答から値を取得
                string xmlText = string.Copy(wr.ResponseString);

                int segIdxHead = 0;
                int segLength = 0;
                string strResult;
                Encoding coEnc = System.Text.Encoding.UTF8;

                //iresultAdrへOFFSETアドレスを16進数で格納
                segIdxHead = xmlText.IndexOf("var sAddress", 0);
                // The address value is taken to start 16 characters past the start of the marker
                // and to end at the next double quote.
                segIdxHead = segIdxHead + 16;
                segLength = xmlText.IndexOf("\"", segIdxHead) - segIdxHead;
                // The text is read as hex into Int16 and cast unchecked, so up to four hex digits
                // work and values above 7FFF wrap. For example, FFFF parses to -1 and becomes
                // 65535. More digits overflow into the general catch.
                UInt16 iresultAdr = unchecked((UInt16)Int16.Parse(xmlText.Substring(segIdxHead, segLength),
                                        System.Globalization.NumberStyles.AllowHexSpecifier));
                // BitConverter returns machine byte order, and the loop below reverses it, so on a
                // little-endian machine the address 0123 is stored as bytes 01 then 23.
                byte[] addv1 = BitConverter.GetBytes(iresultAdr);
                byte[] addv = new byte[addv1.Length];
                for (int i = 0; i < addv.Length; i++)
                {
                    // Copies the bytes in reverse, last byte first.
                    addv[i] = addv1[addv1.Length - i - 1];
                }
                addData = addv;

                // The size search starts just past the address position, so sSize must come after
                // sAddress in the response.
                segIdxHead = xmlText.IndexOf("var sSize", segIdxHead + 1);
                // The size value is taken to start 13 characters past the start of its marker and
                // runs to the next double quote.
                segIdxHead = segIdxHead + 13;
                segLength = xmlText.IndexOf("\"", segIdxHead) - segIdxHead;
                UInt16 iresultSiz = unchecked((UInt16)Int16.Parse(xmlText.Substring(segIdxHead, segLength),
                                        System.Globalization.NumberStyles.AllowHexSpecifier));

                // Size is not reversed and keeps BitConverter's order; for example, 0010 gives
                // bytes 10 then 00 on a little-endian machine.
                byte[] sizev = BitConverter.GetBytes(iresultSiz);
                sizeData = sizev;

                // The data search also starts after the previous position, so sData must come
                // after sSize. Its value starts 13 characters past the marker.
                segIdxHead = xmlText.IndexOf("var sData", segIdxHead + 1);
                segIdxHead = segIdxHead + 13;
                segLength = xmlText.IndexOf("\"", segIdxHead) - segIdxHead;
                strResult = xmlText.Substring(segIdxHead, segLength);

                byte[] resv = new byte[coEnc.GetByteCount(strResult)];
                // The data text is returned as its UTF-8 bytes.
                resv = coEnc.GetBytes(strResult);
                resData = resv;

                // The record count is always 1, parsed from constant text and stored as two bytes
                // in machine order, 01 00 on a little-endian machine.
                UInt16 iresultNum = unchecked((UInt16)Int16.Parse("1",
                                        System.Globalization.NumberStyles.AllowHexSpecifier));

                byte[] numv = BitConverter.GetBytes(iresultNum);
                numData = numv;
                retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.CMPLTSTATUS_NOMALEND, DeviceCtrl.ERR_CLS_NONE);
                return retc;
            }
            catch (AdminConsoleException applEx)
            {
                acEx = applEx;
                WriteAppLog(acEx);
                retc = acEx.ErrorCode;
            }
            catch (Exception e)
            {
                ex = e;
                WriteAppLog(ex);
                retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_DEVICECONDITION, DeviceCtrl.ERR_CMN_UNEXPECTED);
            }
            finally
            {
                string strUploadStatus;
                if (DeviceCtrl.IsSuccess(retc))
                {
                    strUploadStatus = "OK";
                }
                else
                {
                    strUploadStatus = "NG";
                }
                TimeSpan tsOut = (DateTime.Now - dtStart);
                Debug.WriteLine(
                    string.Format(
                    "【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}", tsOut.TotalSeconds,
                    ConvertIp.ToString(ipAddr.GetAddressBytes()), strUploadStatus)
                    );
            }
            // Reached after a handler ran; the success path has already returned inside the try.
            return retc;
        }

        #endregion

        #region アップロード用個別対応

        //SF135ではパラメタの構成及びテーブルがNF302とは違うため、各型式個別に生成することにします
        /// <summary>
        /// 付加情報設定１アップロード用パラメータ生成(個別対応カメラのみ)
        /// </summary>
        /// <param _name="strSetData">アップロード設定データ</param>
        /// <param _name="iCGIhttpMethod">CGIのHTTPアクセス方法合計</param>
        /// <param _name="strCGIName">CGI名称</param>
        /// <param _name="strCGIParm">CGI実行パラメータ</param>
        /// <returns>リターンコード</returns>
        protected virtual int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod,
                                                         ref string[] strCGIName, ref string[] strCGIParm)
        {
            // Turns the set-data text into an ordered queue of POST calls: set_basic, then image
            // adjust, mask, privacy zone and motion-detection area, each group only if it found
            // values.
            int retc = DeviceCtrl.ERR_COMMON_ERROR;
            int segIdxHead = 0;
            int segLength = 0;

            //指示送信対象の要素数を数えて格納しておくための List
            int cntParm = 0;

            // Collects key=value pairs for one CGI group. It is cleared after each group is
            // queued, so pairs never carry over into the next group.
            List<string> paramLst = new List<string>();
            // The three lists stay index-aligned: every queued call adds exactly one entry to
            // each, and cntParm counts those calls.
            List<int> httpMethodLst = new List<int>();
            List<string> cgiNameLst = new List<string>();
            List<string> cgiParmLst = new List<string>();

            AdminConsoleException acEx = null;
            Exception ex = null;

            string strSegUpperSide; //上下反転データ
            string strSegCDDetail;
            string strSegPEDetail;
            string strSegMSDetail;
            string strSegBWDetail;

            DateTime dtStart = DateTime.Now;

            try
            {
                #region カメラ詳細設定(/cgi-bin/setdataの一部）
                //--UPSIDEDOWN
                segIdxHead = strSetData.IndexOf("UPSIDEDOWN", 0);

                // The key is found anywhere in the text, not only at the start of a line.
                if (0 <= segIdxHead)
                {
                    //セットデータから切り分ける
                    segIdxHead = segIdxHead + ("UPSIDEDOWN").Length + 2;
                    // Value rule used throughout: start two characters past the key, end two
                    // characters before the next newline, or at the next double quote if no
                    // newline follows. For example, with the key at 0 (length 10) the start is 12,
                    // and a newline at 17 gives length 17 - 14 = 3.
                    segLength = strSetData.IndexOf("\n", segIdxHead) - (segIdxHead + 2);
                    if (segLength < 0)
                    {
                        segLength = strSetData.IndexOf("\"", segIdxHead) - segIdxHead;
                    }
                    strSegUpperSide = strSetData.Substring(segIdxHead, segLength);

                    cntParm++;
                    // Upside-down is sent alone to set_basic, ahead of every other group.
                    httpMethodLst.Add((int)CamCtrl.CGIExecMethod.CGIExec_POST);
                    object[] cgiNameParms = { };
                    cgiNameLst.Add(string.Format("/cgi-bin/set_basic", cgiNameParms));
                    cgiParmLst.Add(string.Format("upsidedown={0}", strSegUpperSide));

                }

                //--WB
                //画質調整
                for (int i = 0; i < IMAGE_ADJUST_135_TBL.Length; i++)
                {
                    // IMAGE_ADJUST_135_TBL and IMAGE_ADJUST_PARAM_135_TBL are read by the same
                    // index, so they must keep equal length and matching order; both hold 16
                    // entries now.
                    segIdxHead = 0;
                    segLength = 0;

                    // BW, is the one key accepted only at the start of the text or right after a
                    // newline; an occurrence preceded by any other character is skipped.
                    if (IMAGE_ADJUST_135_TBL[i] == "BW,")
                    {
                        while (true)
                        {
                            // Ends the search once the position has passed the text's end.
                            if (segIdxHead > strSetData.Length)
                            {
                                break;
                            }

                            // Finds the next occurrence at or after the current position.
                            segIdxHead = strSetData.IndexOf(IMAGE_ADJUST_135_TBL[i], segIdxHead);

                            if (segIdxHead < 0)
                            {
                                break;
                            }
                            else
                            {
                                // At index 0 there is no preceding character, so that position
                                // counts as a line start.
                                strSegBWDetail = (0 == segIdxHead) ? "\n" : strSetData.Substring(segIdxHead - 1, 1);
                                if (strSegBWDetail == "\n")
                                {
                                    break;
                                }
                                // Moves one character on so that the same occurrence is not found
                                // again.
                                segIdxHead = segIdxHead + 1;
                                continue;
                            }
                        }

                        if (0 <= segIdxHead)
                        {
                            //セットデータから切り分ける
                            segIdxHead = segIdxHead + (IMAGE_ADJUST_135_TBL[i]).Length + 1;
                            // This key already contains its comma, so the start above moves one
                            // character past it instead of two, which lands on the same offset the
                            // other keys use.
                            segLength = strSetData.IndexOf("\n", segIdxHead) - (segIdxHead + 2);
                            if (segLength < 0)
                            {
                                segLength = strSetData.IndexOf("\"", segIdxHead) - segIdxHead;
                            }
                            string strSegWDetail = strSetData.Substring(segIdxHead, segLength);
                            // Pairs with black_white, the entry at the same index in the parameter
                            // table.
                            paramLst.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_135_TBL[i], strSegWDetail));
                        }
                        continue;
                    }

                    // The other keys are searched anywhere in the text, and only the first
                    // occurrence is used.
                    segIdxHead = strSetData.IndexOf(IMAGE_ADJUST_135_TBL[i], 0);

                    if (0 <= segIdxHead)
                    {
                        //セットデータから切り分ける
                        segIdxHead = segIdxHead + (IMAGE_ADJUST_135_TBL[i]).Length + 2;
                        segLength = strSetData.IndexOf("\n", segIdxHead) - (segIdxHead + 2);
                        if (segLength < 0)
                        {
                            segLength = strSetData.IndexOf("\"", segIdxHead) - segIdxHead;
                        }
                        strSegCDDetail = strSetData.Substring(segIdxHead, segLength);

                        paramLst.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_135_TBL[i], strSegCDDetail));
                    }
                }
                #endregion

                //CGI：/cgi-bin/image_adjust
                //用途：Execute
                if (0 < paramLst.Count)
                {
                    // A non-empty image group queues three POSTs: get_camdetail with
                    // picture=detail, then image_adjust twice with the same combined parameters.
                    cntParm++;
                    httpMethodLst.Add((int)CamCtrl.CGIExecMethod.CGIExec_POST);
                    object[] cgiNameParms = { };
                    // The format string has no placeholders, so string.Format returns it unchanged
                    // and ignores the argument array.
                    cgiNameLst.Add(string.Format("/cgi-bin/get_camdetail", cgiNameParms));
                    object[] cgiParmsStr = { "detail" };
                    cgiParmLst.Add(string.Format("picture=detail", cgiParmsStr));

                    cntParm++;
                    httpMethodLst.Add((int)CamCtrl.CGIExecMethod.CGIExec_POST);
                    object[] cgiNameParms_13 = { };
                    cgiNameLst.Add(string.Format("/cgi-bin/image_adjust", cgiNameParms_13));
                    // CombainCGIParms builds the body from the whole pair list collected for this
                    // group.
                    cgiParmLst.Add(CombainCGIParms(paramLst));

                    cntParm++;
                    httpMethodLst.Add((int)CamCtrl.CGIExecMethod.CGIExec_POST);
                    object[] cgiNameParms_23 = { };
                    cgiNameLst.Add(string.Format("/cgi-bin/image_adjust", cgiNameParms_23));
                    cgiParmLst.Add(CombainCGIParms(paramLst));

                    // Emptied so that the mask section starts with no pairs.
                    paramLst.Clear();
                }

                //MASK
                //画質調整
                for (int i = 0; i < IMAGE_ADJUST_135_TBL2.Length; i++)
                {
                    segIdxHead = 0;
                    segLength = 0;

                    // The mask key is the only entry in its table, so the else branch below is not
                    // reached with the current table.
                    if (IMAGE_ADJUST_135_TBL2[i] == "CGI_IMAGE_ADJUST_MASKAREA")
                    {
                        segIdxHead = strSetData.IndexOf(IMAGE_ADJUST_135_TBL2[i], 0);
                        if (0 <= segIdxHead)
                        {
                            //セットデータから切り分ける
                            segIdxHead = segIdxHead + (IMAGE_ADJUST_135_TBL2[i]).Length + 2;
                            segLength = strSetData.IndexOf("\n", segIdxHead) - (segIdxHead + 2);
                            if (segLength < 0)
                            {
                                segLength = strSetData.IndexOf("\"", segIdxHead) - segIdxHead;
                            }
                            strSegMSDetail = strSetData.Substring(segIdxHead, segLength);
                            StringBuilder strMask = new StringBuilder();
                            // Only a value of exactly 48 characters is encoded; any other length
                            // sends twelve zeros.
                            if (strSegMSDetail.Length == 48)
                            {
                                // Each group of eight characters becomes one byte, first character
                                // as the highest bit. j moves eight per round (the loop's j++ plus
                                // the j += 7 below), giving six bytes and twelve hex digits.
                                for (int j = 0; j < strSegMSDetail.Length; j++)
                                {
                                    int cellValue = 0;
                                    int bitShift = 7;

                                    for (int cnt = 0; cnt < 8; cnt++)
                                    {
                                        int retVal;
                                        // The character at offset cnt inside the current group of
                                        // eight.
                                        string detailValue = strSegMSDetail.Substring(cnt + j, 1);
                                        // A character that does not parse as an integer adds
                                        // nothing, and a digit d adds d shifted by its bit
                                        // position.
                                        if (true == int.TryParse(detailValue, out retVal))
                                        {
                                            // For example, the group 11000000 gives 128 + 64 =
                                            // 192, written as c0 and upper-cased later to C0.
                                            cellValue = (retVal << bitShift) + cellValue;

                                        }
                                        bitShift--;

                                    }
                                    //8ビット分を16進2桁で格納する（上位桁の0も残す）
                                    strMask.Append(string.Format("{0:x2}", cellValue));
                                    // Together with the loop's own increment, this moves j to the
                                    // start of the next group of eight.
                                    j += 7;
                                }

                            }
                            else
                            {
                                // The fallback has the same twelve-digit width as an encoded
                                // 48-character mask.
                                strMask.Append("000000000000");

                            }
                            string strvalue = strMask.ToString();
                            // Hex digits are sent upper case in both the encoded and the fallback
                            // form.
                            strvalue = strvalue.ToUpper();
                            // The parameter name mask=set&maskarea holds two pairs in one entry,
                            // so the body ends up as mask=set&maskarea=<hex>.
                            paramLst.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_135_TBL2[i], strvalue));
                        }

                    }
                    else
                    {
                        segIdxHead = strSetData.IndexOf(IMAGE_ADJUST_135_TBL2[i], 0);
                        if (0 <= segIdxHead)
                        {
                            //セットデータから切り分ける
                            segIdxHead = segIdxHead + (IMAGE_ADJUST_135_TBL2[i]).Length + 2;
                            segLength = strSetData.IndexOf("\n", segIdxHead) - (segIdxHead + 2);
                            if (segLength < 0)
                            {
                                segLength = strSetData.IndexOf("\"", segIdxHead) - segIdxHead;
                            }
                            strSegMSDetail = strSetData.Substring(segIdxHead, segLength);
                            strSegMSDetail = strSegMSDetail.ToUpper();

                            paramLst.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_135_TBL2[i], strSegMSDetail));
                        }
                    }
                }

                //CGI：/cgi-bin/image_adjust
                //用途：Execute
                if (0 < paramLst.Count)
                {
                    cntParm++;
                    httpMethodLst.Add((int)CamCtrl.CGIExecMethod.CGIExec_POST);
                    object[] cgiNameParms = { };
                    cgiNameLst.Add(string.Format("/cgi-bin/get_camdetail", cgiNameParms));
                    object[] cgiParmsStr = { "detail" };
                    cgiParmLst.Add(string.Format("picture=detail", cgiParmsStr));

                    cntParm++;
                    httpMethodLst.Add((int)CamCtrl.CGIExecMethod.CGIExec_POST);
                    object[] cgiNameParms_13 = { };
                    cgiNameLst.Add(string.Format("/cgi-bin/image_adjust", cgiNameParms_13));
                    cgiParmLst.Add(CombainCGIParms(paramLst));

                    cntParm++;
                    httpMethodLst.Add((int)CamCtrl.CGIExecMethod.CGIExec_POST);
                    object[] cgiNameParms_23 = { };
                    cgiNameLst.Add(string.Format("/cgi-bin/image_adjust", cgiNameParms_23));
                    cgiParmLst.Add(CombainCGIParms(paramLst));

                    paramLst.Clear();
                }

                #region プライバシゾーン

                // PRIVACYMODE_135_TBL and PRIVACYMODE_PARAM_135_TBL are paired by index like the
                // image tables, ten entries each.
                for (int i = 0; i < PRIVACYMODE_135_TBL.Length; i++)
                {
                    segIdxHead = 0;
                    segLength = 0;

                    segIdxHead = strSetData.IndexOf(PRIVACYMODE_135_TBL[i], 0);
                    if (0 <= segIdxHead)
                    {
                        //セットデータから切り分ける
                        segIdxHead = segIdxHead + (PRIVACYMODE_135_TBL[i]).Length + 2;
                        // As in the image section, a last entry without a newline ends at the next
                        // quote.
                        segLength = strSetData.IndexOf("\n", segIdxHead) - (segIdxHead + 2);
                        if (segLength < 0)
                        {
                            segLength = strSetData.IndexOf("\"", segIdxHead) - segIdxHead;
                        }
                        strSegPEDetail = strSetData.Substring(segIdxHead, segLength);

                        // Each found key becomes one pair under the camera-side name, for example
                        // area1_ulx=<value>.
                        paramLst.Add(string.Format("{0}={1}", PRIVACYMODE_PARAM_135_TBL[i], strSegPEDetail));
                    }
                }

                //CGI：/cgi-bin/privacymode
                //用途：Execute
                if (0 < paramLst.Count)
                {
                    // All privacy pairs go out in one privacymode POST.
                    cntParm++;
                    httpMethodLst.Add((int)CamCtrl.CGIExecMethod.CGIExec_POST);
                    object[] cgiNameParms = { };
                    cgiNameLst.Add(string.Format("/cgi-bin/privacymode", cgiNameParms));
                    cgiParmLst.Add(CombainCGIParms(paramLst));

                    paramLst.Clear();
                }

                #endregion

                #region VMD

                // VMDAREA_135_TBL and VMDAREA_PARAM_135_TBL are paired by index, 29 entries each,
                // all sent in one set_vmdarea POST.
                for (int i = 0; i < VMDAREA_135_TBL.Length; i++)
                {
                    segIdxHead = 0;
                    segLength = 0;

                    segIdxHead = strSetData.IndexOf(VMDAREA_135_TBL[i], 0);
                    if (0 <= segIdxHead)
                    {
                        //セットデータから切り分ける
                        segIdxHead = segIdxHead + (VMDAREA_135_TBL[i]).Length + 2;
                        segLength = strSetData.IndexOf("\n", segIdxHead) - (segIdxHead + 2);
                        if (segLength < 0)
                        {
                            segLength = strSetData.IndexOf("\"", segIdxHead) - segIdxHead;
                        }
                        // A zero-length value, where the newline falls exactly two characters
                        // after the start, is widened to two characters; for example, start 40
                        // with a newline at 42 takes the characters at 40 and 41.
                        if (0 == segLength)
                        {
                            segLength = 2;
                        }
                        strSegPEDetail = strSetData.Substring(segIdxHead, segLength);

                        paramLst.Add(string.Format("{0}={1}", VMDAREA_PARAM_135_TBL[i], strSegPEDetail));
                    }

                }

                //CGI：/cgi-bin/set_vmdarea
                //用途：Execute
                if (0 < paramLst.Count)
                {
                    // Queued after the privacy call, so motion areas are sent last.
                    cntParm++;
                    httpMethodLst.Add((int)CamCtrl.CGIExecMethod.CGIExec_POST);
                    object[] cgiNameParms = { };
                    cgiNameLst.Add(string.Format("/cgi-bin/set_vmdarea", cgiNameParms));
                    cgiParmLst.Add(CombainCGIParms(paramLst));

                    paramLst.Clear();
                }

                #endregion

                // When nothing matched, the ref arrays are left as the caller passed them;
                // UploadSetdata1 passes nulls, and its loop checks for null.
                if (0 < cntParm)
                {
                    iCGIhttpMethod = httpMethodLst.ToArray();
                    strCGIName = cgiNameLst.ToArray();
                    strCGIParm = cgiParmLst.ToArray();
                }

                retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.CMPLTSTATUS_NOMALEND, DeviceCtrl.ERR_CLS_NONE);
                return retc;
            }
            catch (AdminConsoleException applEx)
            {
                acEx = applEx;
                WriteAppLog(acEx);
                retc = acEx.ErrorCode;
            }
            catch (Exception e)
            {
                ex = e;
                WriteAppLog(ex);
                retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETCONFIG, DeviceCtrl.ERR_CMN_UNEXPECTED);
            }
            finally
            {
                string strUploadStatus;
                if (DeviceCtrl.IsSuccess(retc))
                {
                    strUploadStatus = "OK";
                }
                else
                {
                    strUploadStatus = "NG";
                }

                TimeSpan tsOut = (DateTime.Now - dtStart);
                Debug.WriteLine(
                    string.Format(
                    "【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", tsOut.TotalSeconds,
                    strUploadStatus)
                    );
            }
            // Reached only after a handler ran; the success path has already returned.
            return retc;
        }

        /// <summary>
        /// 付加情報設定2アップロード用パラメータ生成(個別対応カメラのみ)
        /// </summary>
        /// <param _name="strSetData">アップロード設定データ</param>
        /// <param _name="iCGIhttpMethod">CGIのHTTPアクセス方法合計</param>
        /// <param _name="strCGIName">CGI名称</param>
        /// <param _name="strCGIParm">CGI実行パラメータ</param>
        /// <returns>リターンコード</returns>
        protected virtual int Setdata2ParamToUpload(string strSetData, ref int[] iCGIhttpMethod,
                                                     ref string[] strCGIName, ref string[] strCGIParm,
                                                     ref bool[] breboot, CamNetworkInfo camNwInfo)
        {
            // Builds the network group: an optional bandwidth call and an optional speed call,
            // each with its reboot flag.
            int retc = DeviceCtrl.ERR_COMMON_ERROR;
            int segIdxHead = 0;
            int segLength = 0;

            //指示送信対象の要素数を数えて格納しておくための List
            int cntParm = 0;

            List<string> paramLst = new List<string>();
            List<int> httpMethodLst = new List<int>();
            List<string> cgiNameLst = new List<string>();
            List<string> cgiParmLst = new List<string>();

            // Parallel to the three call lists; UploadSetdata2 reads it to decide when to wait for
            // a restart.
            List<bool> blreboot = new List<bool>();

            AdminConsoleException acEx = null;
            Exception ex = null;

            string strSegBandwidth;
            string strSegSpeed;

            DateTime dtStart = DateTime.Now;

            try
            {
                #region ネットワーク詳細設定(/cgi-bin/setdataの一部）
                //BandWidth
                segIdxHead = 0;
                // Scans BWC occurrences and uses the first one that starts a line; an occurrence
                // anywhere else moves the search one character on.
                while (segIdxHead <= strSetData.Length)
                {
                    segIdxHead = strSetData.IndexOf("BWC", segIdxHead);

                    if (segIdxHead < 0)
                    {
                        break;
                    }
                    else
                    {
                        // Index 0 counts as a line start, so the Substring on the character before
                        // it is never evaluated there.
                        if (0 == segIdxHead || "\n" == strSetData.Substring(segIdxHead - 1, 1))
                        {
                            segIdxHead = segIdxHead + ("BWC").Length + 2;
                            segLength = strSetData.IndexOf("\n", segIdxHead) - (segIdxHead + 2);
                            if (segLength < 0)
                            {
                                segLength = strSetData.IndexOf("\"", segIdxHead) - segIdxHead;
                            }
                            // Same extraction rule as elsewhere: two characters past the key up to
                            // two before the newline, or up to the next quote.
                            strSegBandwidth = strSetData.Substring(segIdxHead, segLength);

                            cntParm++;
                            httpMethodLst.Add((int)CamCtrl.CGIExecMethod.CGIExec_POST);
                            object[] cgiNameParms = { };
                            cgiNameLst.Add(string.Format("/cgi-bin/set_bandwidth", cgiNameParms));
                            cgiParmLst.Add(string.Format("bandwidth={0}", strSegBandwidth));
                            // A bandwidth change does not need a reboot, and break stops after the
                            // first line-start match.
                            blreboot.Add(false);
                            break;
                        }
                        else
                        {

                            // Steps past an occurrence that does not start a line.
                            segIdxHead = segIdxHead + 1;
                            continue;
                        }
                    }
                }


                //--SPEED
                //**変化があった場合には要求を送出する
                segIdxHead = 0;
                // SPEED is found anywhere in the text, first occurrence only.
                segIdxHead = strSetData.IndexOf("SPEED", 0);
                if (0 <= segIdxHead)
                {
                    //セットデータから切り分ける
                    segIdxHead = segIdxHead + ("SPEED").Length + 2;
                    segLength = strSetData.IndexOf("\n", segIdxHead) - (segIdxHead + 2);
                    if (segLength < 0)
                    {
                        segLength = strSetData.IndexOf("\"", segIdxHead) - segIdxHead;
                    }
                    strSegSpeed = strSetData.Substring(segIdxHead, segLength);

                    // Queued only when the value differs from the speed in camNwInfo. camNwInfo
                    // must not be null when SPEED is present, or the general catch reports an
                    // unexpected error.
                    if (strSegSpeed != camNwInfo.GetNetworkSpeed)
                    {
                        cntParm++;
                        httpMethodLst.Add((int)CamCtrl.CGIExecMethod.CGIExec_POST);
                        object[] cgiNameParms = { };
                        cgiNameLst.Add(string.Format("/cgi-bin/network", cgiNameParms));
                        cgiParmLst.Add(string.Format("speed={0}", strSegSpeed));
                        // Marked for a reboot, so the uploader waits after the network CGI before
                        // sending anything else.
                        blreboot.Add(true);
                    }

                }
                #endregion
                // With no matches the ref arrays stay as passed in, and UploadSetdata2's loop
                // tolerates null.
                if (0 < cntParm)
                {
                    iCGIhttpMethod = httpMethodLst.ToArray();
                    strCGIName = cgiNameLst.ToArray();
                    strCGIParm = cgiParmLst.ToArray();
                    breboot = blreboot.ToArray();
                }

                retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.CMPLTSTATUS_NOMALEND, DeviceCtrl.ERR_CLS_NONE);
                return retc;
            }
            catch (AdminConsoleException applEx)
            {
                acEx = applEx;
                WriteAppLog(acEx);
                retc = acEx.ErrorCode;
            }
            catch (Exception e)
            {
                ex = e;
                WriteAppLog(ex);
                retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETCONFIG, DeviceCtrl.ERR_CMN_UNEXPECTED);
            }
            finally
            {
                string strUploadStatus;
                if (DeviceCtrl.IsSuccess(retc))
                {
                    strUploadStatus = "OK";
                }
                else
                {
                    strUploadStatus = "NG";
                }

                TimeSpan tsOut = (DateTime.Now - dtStart);
                Debug.WriteLine(
                    string.Format(
                    "【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}", tsOut.TotalSeconds,
                    strUploadStatus)
                    );
            }
            return retc;
        }

        /// <summary>
        /// 付加情報設定3アップロード用パラメータ生成(個別対応カメラのみ)
        /// </summary>
        /// <param _name="strSetData">アップロード設定データ</param>
        /// <param _name="iCGIhttpMethod">CGIのHTTPアクセス方法合計</param>
        /// <param _name="strCGIName">CGI名称</param>
        /// <param _name="strCGIParm">CGI実行パラメータ</param>
        /// <returns>リターンコード</returns>
        protected virtual int Setdata3ParamToUpload(string strSetData, ref int[] iCGIhttpMethod,
                                                     ref string[] strCGIName, ref string[] strCGIParm,
                                                     ref bool[] breboot, CamNetworkInfo camNwInfo, long mergeFlg)
        {
            // Delegates the parsing to Setdata3ParamMergeFlgToUpload and only converts its lists
            // into arrays.
            int retc = DeviceCtrl.ERR_COMMON_ERROR;

            List<string> paramLst = new List<string>();
            List<int> httpMethodLst = new List<int>();
            List<string> cgiNameLst = new List<string>();
            List<string> cgiParmLst = new List<string>();

            List<bool> blreboot = new List<bool>();

            AdminConsoleException acEx = null;
            Exception ex = null;

            DateTime dtStart = DateTime.Now;

            try
            {
                // The helper fills the lists directly and returns how many calls it queued.
                if (0 < Setdata3ParamMergeFlgToUpload(strSetData, httpMethodLst, cgiNameLst, cgiParmLst, blreboot, mergeFlg))
                {
                    iCGIhttpMethod = httpMethodLst.ToArray();
                    strCGIName = cgiNameLst.ToArray();
                    strCGIParm = cgiParmLst.ToArray();
                    breboot = blreboot.ToArray();
                }
                else
                {
                    // Zero matches give empty arrays rather than null, which the null-free loop in
                    // UploadSetdata3 relies on.
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                    breboot = new bool[0];
                }

                retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.CMPLTSTATUS_NOMALEND, DeviceCtrl.ERR_CLS_NONE);
                return retc;
            }
            catch (AdminConsoleException applEx)
            {
                acEx = applEx;
                WriteAppLog(acEx);
                retc = acEx.ErrorCode;
            }
            catch (Exception e)
            {
                ex = e;
                WriteAppLog(ex);
                retc = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETCONFIG, DeviceCtrl.ERR_CMN_UNEXPECTED);
            }
            finally
            {
                string strUploadStatus;
                if (DeviceCtrl.IsSuccess(retc))
                {
                    strUploadStatus = "OK";
                }
                else
                {
                    strUploadStatus = "NG";
                }

                TimeSpan tsOut = (DateTime.Now - dtStart);
                Debug.WriteLine(
                    string.Format(
                    "【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}", tsOut.TotalSeconds,
                    strUploadStatus)
                    );
            }
            return retc;
        }


        /// <summary>
        /// 付加情報設定3アップロード用パラメータ生成mergeFlg
        /// </summary>
        /// <param _name="strSetData"></param>
        /// <param _name="iCGIhttpMethodList"></param>
        /// <param _name="strCGINameList"></param>
        /// <param _name="strCGIParmList"></param>
        /// <param _name="brebootList"></param>
        /// <param _name="mergeFlg"></param>
        /// <returns></returns>
        protected override int Setdata3ParamMergeFlgToUpload(string strSetData, List<int> iCGIhttpMethodList, List<string> strCGINameList, List<string> strCGIParmList, List<bool> brebootList, long mergeFlg)
        {
            // Returns the number of calls appended to the four caller-owned lists, which stay
            // index-aligned.
            int segIdxHead;
            int segLength;

            //指示送信対象の要素数を数えて格納しておくための List
            int cntParm = 0;

            // Nothing is queued unless mergeFlg carries the multi-address bit.
            if (0 != (mergeFlg & (long)CamCtrl.ExchangeMergeFlg.ExchangeMultiaddressFlg))
            {
                int iAry;
                // Both ST1 and ST2 keys are mapped through CGI_MULTI_ADDR_TBL at the same index,
                // so that table must be at least as long as either of them.
                for (iAry = 0; iAry < CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL.Length; iAry++)
                {
                    segIdxHead = 0;
                    while (segIdxHead <= strSetData.Length)
                    {
                        // Searches onward from the last rejected position.
                        segIdxHead = strSetData.IndexOf(CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL[iAry], segIdxHead);
                        if (segIdxHead < 0)
                        {
                            break;
                        }

                        // An occurrence counts only when a comma follows the key directly, which
                        // rejects longer keys that share the same start; otherwise the search
                        // moves one character on.
                        if ("," == strSetData.Substring(segIdxHead + (CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL[iAry]).Length, 1))
                        {
                            segIdxHead = segIdxHead + (CamCtrl.SET_H264_MULTI_ADDR_ST1_TBL[iAry]).Length + 2;
                            segLength = strSetData.IndexOf("\n", segIdxHead) - (segIdxHead + 2);
                            if (segLength < 0)
                            {
                                segLength = strSetData.IndexOf("\"", segIdxHead) - segIdxHead;
                            }
                            string strMultiaddr = strSetData.Substring(segIdxHead, segLength);

                            cntParm++;
                            iCGIhttpMethodList.Add((int)CamCtrl.CGIExecMethod.CGIExec_POST);
                            object[] cgiNameParms = { };
                            strCGINameList.Add(string.Format("/cgi-bin/set_h264", cgiNameParms));
                            // The parameter name comes from CGI_MULTI_ADDR_TBL, giving for example
                            // <name>=<value>.
                            strCGIParmList.Add(string.Format(CamCtrl.CGI_MULTI_ADDR_TBL[iAry] + "={0}", strMultiaddr));
                            brebootList.Add(false);
                            // Only the first accepted occurrence of each ST1 key is used.
                            break;
                        }
                        else
                        {
                            // Moves past an occurrence that is not followed by a comma.
                            segIdxHead = segIdxHead + 1;
                            continue;
                        }
                    }
                }

                for (iAry = 0; iAry < CamCtrl.SET_H264_MULTI_ADDR_ST2_TBL.Length; iAry++)
                {
                    segIdxHead = 0;
                    // ST2 keys are matched anywhere, first occurrence only, without the comma
                    // check.
                    segIdxHead = strSetData.IndexOf(CamCtrl.SET_H264_MULTI_ADDR_ST2_TBL[iAry], 0);
                    if (0 <= segIdxHead)
                    {
                        //セットデータから切り分ける
                        segIdxHead = segIdxHead + (CamCtrl.SET_H264_MULTI_ADDR_ST2_TBL[iAry]).Length + 2;
                        segLength = strSetData.IndexOf("\n", segIdxHead) - (segIdxHead + 2);
                        if (segLength < 0)
                        {
                            segLength = strSetData.IndexOf("\"", segIdxHead) - segIdxHead;
                        }
                        string strMultiaddr = strSetData.Substring(segIdxHead, segLength);

                        cntParm++;
                        iCGIhttpMethodList.Add((int)CamCtrl.CGIExecMethod.CGIExec_POST);
                        object[] cgiNameParms = { };
                        // Second-stream values go to set_h264_2, with no reboot.
                        strCGINameList.Add(string.Format("/cgi-bin/set_h264_2", cgiNameParms));
                        strCGIParmList.Add(string.Format(CamCtrl.CGI_MULTI_ADDR_TBL[iAry] + "={0}", strMultiaddr));
                        brebootList.Add(false);
                    }
                }
            }
            // A count of zero tells Setdata3ParamToUpload to hand back empty arrays.
            return cntParm;
        }
        #endregion

        #region デバイスプロパティ作成(CAMERA用)

        //AudioSens(CGIkey, 33)
        /// <summary>
        ///  AudioSensテーブル作成
        /// </summary>
        protected override void CreateDeviceValTableAudioSens()
        {
            // The base table is built first and then extended.
            base.CreateDeviceValTableAudioSens();
            //プロパティ用テーブルを取得
            Dictionary<int, object> retTbl;
            // The base table is extended in place. Dictionary.Add throws if the base already holds
            // Low, Middle or High, so those keys must be missing there.
            retTbl = (Dictionary<int, object>)m_DeviceValTable[(int)DeviceCtrl.eDeviceProperties.AudioSens];

            //独自部分
            retTbl.Add((int)DeviceCtrl.eAudioSense.Low, "line_low");
            retTbl.Add((int)DeviceCtrl.eAudioSense.Middle, "line_middle");
            retTbl.Add((int)DeviceCtrl.eAudioSense.High, "line_high");

            //デバイスプロパティ用テーブルを格納
            m_DeviceValTable[(int)DeviceCtrl.eDeviceProperties.AudioSens] = retTbl;
        }

        //JpegResolution(CGIkey, 12)
        /// <summary>
        /// JpegResolutionテーブル作成
        /// </summary>
        protected override void CreateDeviceValTableJpegResolution()
        {
            // Adds 2048 to the base JPEG resolution set; Add throws if the base already has that
            // key.
            base.CreateDeviceValTableJpegResolution();
            //プロパティ用テーブルを取得
            Dictionary<int, object> retTbl;
            retTbl = (Dictionary<int, object>)m_DeviceValTable[(int)DeviceCtrl.eDeviceProperties.JpegResolution];

            //独自部分
            retTbl.Add((int)DeviceCtrl.eJpegResoluton._2048, 2048);

            //デバイスプロパティ用テーブルを格納
            m_DeviceValTable[(int)DeviceCtrl.eDeviceProperties.JpegResolution] = retTbl;
        }

        //MpegResolution(CGIkey, 22)
        /// <summary>
        /// MpegResolutionテーブル作成
        /// </summary>
        protected override void CreateDeviceValTableMpegResolution()
        {
            // The base call runs first, and then its MpegResolution table is replaced outright, so
            // only 320, 640 and 1280 remain.
            base.CreateDeviceValTableMpegResolution();

            //プロパティ用テーブルを作成
            Dictionary<int, object> retTbl = new Dictionary<int, object>();
            retTbl.Add((int)DeviceCtrl.eMpegResoluton._320, 320);
            retTbl.Add((int)DeviceCtrl.eMpegResoluton._640, 640);
            retTbl.Add((int)DeviceCtrl.eMpegResoluton._1280, 1280);
            // Replaces the entry the base stored.
            m_DeviceValTable[(int)DeviceCtrl.eDeviceProperties.MpegResolution] = retTbl;
        }
        //MpegTransmissionPriority(CGIkey, 15)
        /// <summary>
        /// MpegTransmissionPriorityテーブル作成
        /// </summary>
        protected override void CreateDeviceValTableMpegTransmissionPriority()
        {
            const bool m_true = true;
            // Quality maps to 0 and Framerate to 1.
            Dictionary<int, object> retTbl = new Dictionary<int, object>();
            retTbl.Add((int)DeviceCtrl.eMpegTransmission.Quality, 0);
            retTbl.Add((int)DeviceCtrl.eMpegTransmission.Framerate, 1);
            // Replaces the entry when present and adds it otherwise, so the result does not depend
            // on whether the base created the entry first.
            if (m_true == m_DeviceValTable.ContainsKey((int)DeviceCtrl.eDeviceProperties.MpegTransmissionPriority))
            {
                m_DeviceValTable[(int)DeviceCtrl.eDeviceProperties.MpegTransmissionPriority] = retTbl;
            }
            else
            {
                m_DeviceValTable.Add((int)DeviceCtrl.eDeviceProperties.MpegTransmissionPriority, retTbl);
            }
        }
        //MpegFramerate(CGIkey, 21)
        /// <summary>
        /// MpegFramerateテーブル作成
        /// </summary>
        protected override void CreateDeviceValTableMpegFramerate()
        {
            const bool m_true = true;
            Dictionary<int, object> retTbl = new Dictionary<int, object>();
            // Values are kept as text, including the fractional 7.5.
            retTbl.Add((int)DeviceCtrl.eMpegFramerate._1, "1");
            retTbl.Add((int)DeviceCtrl.eMpegFramerate._3, "3");
            retTbl.Add((int)DeviceCtrl.eMpegFramerate._5, "5");
            retTbl.Add((int)DeviceCtrl.eMpegFramerate._7_5, "7.5");
            retTbl.Add((int)DeviceCtrl.eMpegFramerate._10, "10");
            retTbl.Add((int)DeviceCtrl.eMpegFramerate._15, "15");
            retTbl.Add((int)DeviceCtrl.eMpegFramerate._20, "20");
            retTbl.Add((int)DeviceCtrl.eMpegFramerate._30, "30");
            // The same replace-or-add rule as for transmission priority.
            if (m_true == m_DeviceValTable.ContainsKey((int)DeviceCtrl.eDeviceProperties.MpegFramerate))
            {
                m_DeviceValTable[(int)DeviceCtrl.eDeviceProperties.MpegFramerate] = retTbl;
            }
            else
            {
                m_DeviceValTable.Add((int)DeviceCtrl.eDeviceProperties.MpegFramerate, retTbl);
            }
        }

        //MpegBandwidth-SF135
        /// <summary>
        /// MpegBandwidthテーブル作成
        /// </summary>
        protected override void CreateDeviceValTableMpegBandwidth()
        {
            //***プロパティごとに独自にテーブルを定義する必要が出た

            //プロパティ用テーブルを作成
            base.CreateDeviceValTableMpegBandwidth();
            // Built after the base call and stored over its entry, so the base bandwidth table is
            // discarded.
            Dictionary<int, object> retTbl = new Dictionary<int, object>();
            retTbl.Add((int)DeviceCtrl.eMpegBandwidthKbps._64, "64");
            retTbl.Add((int)DeviceCtrl.eMpegBandwidthKbps._128, "128");
            retTbl.Add((int)DeviceCtrl.eMpegBandwidthKbps._256, "256");
            retTbl.Add((int)DeviceCtrl.eMpegBandwidthKbps._384, "384");
            retTbl.Add((int)DeviceCtrl.eMpegBandwidthKbps._512, "512");
            retTbl.Add((int)DeviceCtrl.eMpegBandwidthKbps._768, "768");
            retTbl.Add((int)DeviceCtrl.eMpegBandwidthKbps._1024, "1024");
            retTbl.Add((int)DeviceCtrl.eMpegBandwidthKbps._1536, "1536");
            retTbl.Add((int)DeviceCtrl.eMpegBandwidthKbps._2048, "2048");
            retTbl.Add((int)DeviceCtrl.eMpegBandwidthKbps._3072, "3072");
            retTbl.Add((int)DeviceCtrl.eMpegBandwidthKbps._4096, "4096");
            retTbl.Add((int)DeviceCtrl.eMpegBandwidthKbps._8192, "8192");
            // _none maps to the text F_unlimited instead of a number.
            retTbl.Add((int)DeviceCtrl.eMpegBandwidthKbps._none, "F_unlimited");

            //テーブルを登録する
            m_DeviceValTable[(int)DeviceCtrl.eDeviceProperties.MpegBandwidth] = retTbl;
        }

        //VmdDetectSensitive(CGIkey, 43)
        /// <summary>
        /// VmdDetectSensitiveテーブル作成
        /// </summary>
        protected override void CreateDeviceValTableVmdDetectSensitive()
        {
            //プロパティ用テーブルを作成（感度15～1）
            Dictionary<int, object> retTbl = new Dictionary<int, object>();
            // The index runs against the sensitivity value, value = 15 - index: index 0 is 15,
            // index 3 gives 12, and index 14 is 1.
            retTbl.Add(0, "15");
            retTbl.Add(1, "14");
            retTbl.Add(2, "13");
            retTbl.Add(3, "12");
            retTbl.Add(4, "11");
            retTbl.Add(5, "10");
            retTbl.Add(6, "9");
            retTbl.Add(7, "8");
            retTbl.Add(8, "7");
            retTbl.Add(9, "6");
            retTbl.Add(10, "5");
            retTbl.Add(11, "4");
            retTbl.Add(12, "3");
            retTbl.Add(13, "2");
            retTbl.Add(14, "1");

            //テーブルを登録する
            m_DeviceValTable[(int)DeviceCtrl.eDeviceProperties.VmdDetectSensitive] = retTbl;
        }

        #endregion

        #region CGIパラメタ作成処理
        /// <summary>
        /// 動画圧縮関連のプロトコルをH.264で送信するように切り替える
        /// </summary>
        private void ChangeToMpegH264CGI()
        {
            // Rewrites the shared CGI name and parameter-format tables in place. The change lasts
            // after the call, so any later MPEG text built by this instance also uses the h264
            // names.
            m_CgiNameTable[(int)CamCtrl.CamCmdNames.CamCgiMpeg] = "set_h264";
            m_CgiNameTable[(int)CamCtrl.CamCmdNames.CamCgiMpeg2] = "set_h264_2";
            // Overwrites the rtsp_mode and rtsp_mode2 formats, including the one
            // CreateCgiParameterNameTable added.
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode2] = "h264_rtsp_mode2={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegQuality] = "h264_quality={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegTransmit] = "h264_transmit={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegResolution] = "h264_resolution={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegBandwidth] = "h264_bandwidth={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegIvop] = "h264_Ivop={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
        }

        //動画圧縮
        /// <summary>
        /// H264圧縮形式動画圧縮パラメタを作成する
        /// </summary>
        /// <param _name="deviceProperty">動画圧縮プロパティ</param>
        /// <param _name="cgiParams">CGIイベント</param>
        /// <returns>リターンコード</returns>
        protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Swapping the tables before delegating makes the base method emit set_h264 with h264_
            // parameter names.
            ChangeToMpegH264CGI();
            return base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);
        }

        /// <summary>
        /// サブ動画パラメタを作成する
        /// </summary>
        /// <param _name="deviceProperty">動画圧縮プロパティ</param>
        /// <param _name="cgiParams">CGIイベント</param>
        /// <returns>リターンコード</returns>
        protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Same swap for the second stream, whose CGI name becomes set_h264_2.
            ChangeToMpegH264CGI();
            return base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);
        }

        //画像キャプチャモード(JPEG）
        /// <summary>
        /// JPEG圧縮画像キャプチャモードパラメタを作成する
        /// </summary>
        /// <param _name="deviceProperty">JPEG圧縮動作プロパティ</param>
        /// <param _name="cgiParams">CGIイベント</param>
        /// <returns>リターンコード</returns>
        protected override int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            string cgiValTmp;
            string cgiValTmp1;
            int href;
            CGIText cgiText;
            string cgiValTmp24;
            string strValue;
            int iValue;

            // The cast throws if deviceProperty is not a PropCamera, and the exception reaches the
            // caller.
            var propObj = (PropCamera)deviceProperty;

            #region 事前チェック

            //リクエストツリーにアップロード対象項目がなければ正常終了する
            if (!propObj.UploadTargetFlag[(int)DeviceCtrl.eDeviceProperties.JpegImageCaptureMode])
            {
                // Success with no text added, so the capture-mode group sends nothing.
                return DeviceCtrl.ERR_COMMON_SUCCESS;
            }

            //when non supported property
            if (!propObj.IsSupportProperty(propObj.ModelNo,
                                           (int)DeviceCtrl.eDeviceProperties.JpegImageCaptureMode))
            {
                //ignore parameter out.
                return DeviceCtrl.ERR_COMMON_SUCCESS;
            }

            #endregion

            //アップロード予定の値を格納する準備
            href = (int)(propObj.GetValue((int)DeviceCtrl.eDeviceProperties.JpegImageCaptureMode));

            //カメラの設定を見て現在のキャプチャモードを取得する
            WebResult retInval = eq.HttpGet("/cgi-bin/setdata", ProtocolHttp.ResponseTypes.Text);

            // A failed read of the current settings throws with the bare status code, not a
            // composed return code.
            if (!eq.IsSuccess(retInval.StatusCode))
            {
                throw new AdminConsoleException(retInval.StatusCode);
            }

            cgiValTmp = retInval.ResponseString;
            cgiValTmp1 = "IMAGESELECT,\"";
            // GetKeywordString pulls the IMAGESELECT value out of the setdata text for the
            // comparison below.
            cgiValTmp24 = GetKeywordString(cgiValTmp1, cgiValTmp, true);

            //ユーザが設定したキャプチャモードが現在と同じなら設定は行わない
            if (!string.IsNullOrEmpty(cgiValTmp24))
            {
                string strCaptureMode;
                // Property value 0 is compared with 1.3m and value 1 with 3m.
                if (0 == href)
                {
                    strCaptureMode = "1.3m";
                }
                else if (1 == href)
                {
                    strCaptureMode = "3m";
                }
                else
                {
                    strCaptureMode = string.Empty;
                }

                // IndexOf returning 0 means the current value starts with the target text,
                // ignoring case. For example, a current 3M with href 1 matches and nothing is
                // queued.
                if (0 == cgiValTmp24.IndexOf(strCaptureMode, StringComparison.CurrentCultureIgnoreCase))
                {
                    return DeviceCtrl.ERR_COMMON_SUCCESS;
                }
            }

            //3Mモードへ切り替える場合はQVGA(320)を使用中の機能が無いか確認する
            if (1 == href)
            {
                //タイマー画像FTP
                WebResult retTcFtp = eq.HttpGet("/admin/setup_tcftp.html", ProtocolHttp.ResponseTypes.Text);
                // The checks below run only when switching to mode 1, and each page that fails to
                // load throws its status code.
                if (!eq.IsSuccess(retTcFtp.StatusCode))
                {
                    throw new AdminConsoleException(retTcFtp.StatusCode);
                }

                // Timer-image FTP check: returns 16 when a marker is missing, and 17 when the
                // timer is on (1) with resolution 320.
                strValue = FindKeywordByHtmlText(retTcFtp.ResponseString, "var iTimerCtr =");
                if (true == string.IsNullOrEmpty(strValue))
                {
                    return 16;
                }
                // Semicolons and quotes are stripped before TryParse. A value that still fails to
                // parse leaves 0 and counts as off.
                strValue = strValue.Replace(";", string.Empty);
                strValue = strValue.Replace("\"", string.Empty);
                iValue = 0;
                int.TryParse(strValue, out iValue);
                if (1 == iValue)
                {
                    strValue = FindKeywordByHtmlText(retTcFtp.ResponseString, "var iResolution =");
                    if (true == string.IsNullOrEmpty(strValue))
                    {
                        return 16;
                    }
                    strValue = strValue.Replace(";", string.Empty);
                    strValue = strValue.Replace("\"", string.Empty);
                    iValue = 0;
                    int.TryParse(strValue, out iValue);
                    // Only an exact 320 blocks the switch.
                    if (320 == iValue)
                    {
                        return 17;
                    }
                }

                //アラーム画像FTP
                WebResult retAlarm = eq.HttpGet("/cgi-bin/get_alarm", ProtocolHttp.ResponseTypes.Text);
                if (!eq.IsSuccess(retAlarm.StatusCode))
                {
                    throw new AdminConsoleException(retAlarm.StatusCode);
                }

                // Alarm-image FTP check, same rule: 16 for a missing marker, 17 when it is on with
                // resolution 320.
                strValue = FindKeywordByHtmlText(retAlarm.ResponseString, "var iFtpAlarm =");
                if (true == string.IsNullOrEmpty(strValue))
                {
                    return 16;
                }
                strValue = strValue.Replace(";", string.Empty);
                strValue = strValue.Replace("\"", string.Empty);
                iValue = 0;
                int.TryParse(strValue, out iValue);
                if (1 == iValue)
                {
                    strValue = FindKeywordByHtmlText(retAlarm.ResponseString, "var sResolution =");
                    if (true == string.IsNullOrEmpty(strValue))
                    {
                        return 16;
                    }
                    strValue = strValue.Replace(";", string.Empty);
                    strValue = strValue.Replace("\"", string.Empty);
                    iValue = 0;
                    int.TryParse(strValue, out iValue);
                    if (320 == iValue)
                    {
                        return 17;
                    }
                }

                //配信優先設定
                WebResult retSystem = eq.HttpGet("/admin/setup_system.html", ProtocolHttp.ResponseTypes.Text);
                if (!eq.IsSuccess(retSystem.StatusCode))
                {
                    throw new AdminConsoleException(retSystem.StatusCode);
                }

                // Priority check: 16 for a missing marker, and 17 when sPriority is 1 and skind
                // contains jpeg in any case.
                strValue = FindKeywordByHtmlText(retSystem.ResponseString, "var sPriority =");
                if (true == string.IsNullOrEmpty(strValue))
                {
                    return 16;
                }
                strValue = strValue.Replace(";", string.Empty);
                strValue = strValue.Replace("\"", string.Empty);
                iValue = 0;
                int.TryParse(strValue, out iValue);
                if (1 == iValue)
                {
                    string strKind = FindKeywordByHtmlText(retSystem.ResponseString, "var skind =");
                    if (true == string.IsNullOrEmpty(strKind))
                    {
                        return 16;
                    }
                    // A case-insensitive substring test, so any kind text containing jpeg matches.
                    if (0 <= strKind.IndexOf("jpeg", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return 17;
                    }
                }
            }

            //解像度のパラメータを作成する
            string strRes = string.Empty;
            // The JPEG resolution parameter is built with value 1 and queued before the
            // capture-mode parameter.
            int ret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegResolution,
                                    1, ref strRes);

            // A nonzero result from CreateCGIParm is passed back unchanged, and no capture-mode
            // text is added.
            if (0 != ret)
            {
                return ret;
            }
            cgiText = new CGIText();
            cgiText.CGIName = GetCgiName((int)CamCtrl.CamCmdNames.CamCgiJpegResolution);
            cgiText.CGIParm = strRes;
            strCGITexts.Add(cgiText);

            // Jpegキャプチャモードのパラメータを作成
            strRes = string.Empty;
            // The capture-mode parameter carries href, the value read from the property.
            ret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode,
                                    href, ref strRes);

            if (0 != ret)
            {
                return ret;
            }
            
            // Queued second, after the resolution text.
            cgiText = new CGIText();
            cgiText.CGIName = GetCgiName((int)CamCtrl.CamCmdNames.CamCgiJpegSetting);
            cgiText.CGIParm = strRes;
            strCGITexts.Add(cgiText);

            // Both texts are queued in order, resolution first.
            return DeviceCtrl.ERR_COMMON_SUCCESS;
        }

        //Vmdエリア設定
        /// <summary>
        /// VdmAreaパラメタを作成する
        /// </summary>
        /// <param _name="deviceProperty">Vdmプロパティ</param>
        /// <param _name="cgiParams">CGIイベント</param>
        /// <returns>リターンコード</returns>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Builds one set_vmdarea call from area coordinates, per-area states and one
            // sensitivity value.
            var propObj = (PropCamera)deviceProperty;
            #region 事前チェック

            //リクエストツリーにアップロード対象項目がなければ正常終了する
            if (!propObj.UploadTargetFlag[(int)DeviceCtrl.eDeviceProperties.VmdMonitor])
            {
                // Nothing is emitted unless VmdMonitor is flagged for upload.
                return DeviceCtrl.ERR_COMMON_SUCCESS;
            }

            //動体検知が無効なら設定しない
            if (!(bool)propObj.GetValue((int)DeviceCtrl.eDeviceProperties.VmdMonitor))
            {
                // GetValue is cast straight to bool, so the property must hold a bool; false means
                // no call is queued.
                return DeviceCtrl.ERR_COMMON_SUCCESS;
            }

            #endregion 

            string strCGIParms = null;
            int retc;
            CGIText cgiText;

            List<string> cmdParamList = new List<string>();


            //動体検知エリア数
            int maxAreaCount = propObj.GetMaximumPropertyItemCount((int)DeviceCtrl.eDeviceProperties.VmdArea);
            Point pt;

            #region I-PROカメラ動体検知エリアUpload切り分け(SF135)
            // Area coordinates go out with a 1-based index while GetValue is 0-based; for example,
            // the third area is read at 2 and sent as index 3.
            if (true == propObj.IsSupportProperty(propObj.ModelNo, (int)DeviceCtrl.eDeviceProperties.VmdArea))
            {
                //--エリア座標
                strCGIParms = null;
                // The do-while runs only when at least one area exists.
                if (0 < maxAreaCount)
                {
                    //SF135-エリアの座標数値は1が起点
                    int iCnt = 1;
                    do
                    {
                        object vmdAreaObj = propObj.GetValue((int)DeviceCtrl.eDeviceProperties.VmdArea, iCnt - 1);
                        // A null area is skipped, but iCnt still advances, so later areas keep
                        // their own index numbers.
                        if (null != vmdAreaObj)
                        {
                            AlarmVmdArea pmp = (AlarmVmdArea)vmdAreaObj;

                            pt = pmp.PosTopLeft;
                            // Each area adds four pairs in the order ulx, uly, brx, bry.
                            retc = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUlx,
                                                 DeviceCtrl.eValueKinds.eValNumeric, iCnt,
                                                 pt.X, ref strCGIParms);

                            if (0 != retc)
                            {
                                return retc;
                            }
                            cmdParamList.Add(strCGIParms);

                            pt = pmp.PosTopLeft;
                            retc = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUly,
                                                 DeviceCtrl.eValueKinds.eValNumeric, iCnt,
                                                 pt.Y, ref strCGIParms);

                            if (0 != retc)
                            {
                                return retc;
                            }
                            cmdParamList.Add(strCGIParms);

                            pt = pmp.PosBottomRight;
                            retc = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBrx,
                                                 DeviceCtrl.eValueKinds.eValNumeric, iCnt,
                                                 pt.X, ref strCGIParms);

                            if (0 != retc)
                            {
                                return retc;
                            }
                            cmdParamList.Add(strCGIParms);

                            pt = pmp.PosBottomRight;
                            retc = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBry,
                                                 DeviceCtrl.eValueKinds.eValNumeric, iCnt,
                                                 pt.Y, ref strCGIParms);

                            if (0 != retc)
                            {
                                return retc;
                            }
                            cmdParamList.Add(strCGIParms);
                        }
                        // Stops once all maxAreaCount slots have been visited.
                        iCnt = iCnt + 1;
                    } while (iCnt - 1 < maxAreaCount);
                }
            }
            #endregion

            //--動体エリア状態(ON, OFF)
            if (true == propObj.IsSupportProperty(propObj.ModelNo, (int)DeviceCtrl.eDeviceProperties.VmdState))
            {
                // States are emitted only when VmdState is supported for this model.
                strCGIParms = null;
                int iCnt = 0;
                if (0 < maxAreaCount)
                {
                    do
                    {
                        object vmdState = propObj.GetValue((int)DeviceCtrl.eDeviceProperties.VmdState, iCnt);
                        if (null != vmdState)
                        {
                            // A state goes out as 1 or 0 with index iCnt + 1, matching the
                            // coordinate numbering.
                            retc = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdState,
                                                 DeviceCtrl.eValueKinds.eValNumeric, iCnt + 1,
                                                 (bool)vmdState ? 1 : 0,
                                                 ref strCGIParms);

                            if (0 != retc)
                            {
                                return retc;
                            }
                            cmdParamList.Add(strCGIParms);
                        }
                        iCnt++;
                    } while (iCnt < maxAreaCount);
                }

                //--動体検知感度
                if (true == propObj.IsSupportProperty(propObj.ModelNo, (int)DeviceCtrl.eDeviceProperties.VmdDetectSensitive))
                {
                    // Sensitivity is read once, at index 0, and only when VmdState is also
                    // supported, since this check sits inside that block.
                    object vmdDetectSensitive = propObj.GetValue((int)DeviceCtrl.eDeviceProperties.VmdDetectSensitive, 0);
                    if (null != vmdDetectSensitive)
                    {
                        strCGIParms = null;
                        retc = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive,
                                             (int)vmdDetectSensitive, ref strCGIParms);
                        if (0 != retc)
                        {
                            return retc;
                        }
                        cmdParamList.Add(strCGIParms);
                    }
                }
            }

            //CGI：/cgi-bin/set_vmdarea
            //用途：Execute
            cgiText = new CGIText();
            // One set_vmdarea text is queued even when cmdParamList ended up empty.
            cgiText.CGIName = GetCgiName((int)CamCtrl.CamCmdNames.CamCgiManipulateVmdArea);
            cgiText.CGIParm = CombainCGIParms(cmdParamList);
            strCGITexts.Add(cgiText);

            // Every early return above passes on a nonzero CreateCGIParm result, and then this
            // text is not queued.
            return DeviceCtrl.ERR_COMMON_SUCCESS;
        }
        #endregion
    }
}
