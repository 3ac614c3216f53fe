using System.Net;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.IO;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// Everything not overridden here comes from CamCtrlNP502, and several overrides below only
    /// call the base method, so the inherited tables and CGI sequence stay unchanged for this
    /// model.
    /// </summary>
    public class CamCtrlSF336 : CamCtrlNP502
    {
        # region 定義
        //画質調整設定変更パラメータ変換テーブル
        private static string[] IMAGE_ADJUST_336_TBL =
        {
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
            "FACESD"
        };

        /// <summary>
        /// Parallel to IMAGE_ADJUST_336_TBL: entry i is the parameter name sent for keyword i, so
        /// both arrays must keep the same length and order. For example, a value found after
        /// "SHUTTER" is sent as "shutter=&lt;value&gt;", and the "BW," keyword maps to
        /// "black_white".
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_336_TBL =
        {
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
            "sd_face"
        };

        //プライバシーマスク設定変更パラメータ変換テーブル
        private static string[] PRIVACYMODE_336_TBL =
        {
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
        /// Parallel to PRIVACYMODE_336_TBL by index, so a value found after "PRVULX2" is sent as
        /// "area2_ulx=&lt;value&gt;"; adding a keyword means adding its parameter name at the same
        /// position.
        /// </summary>
        private static string[] PRIVACYMODE_PARAM_336_TBL =
        {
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

        //動体検知(VMD)設定変更パラメータ送信項目一覧ファイル(VMDArea.txt)のキーワード
        private static string[] VMDAREA_336_TBL =
        {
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
            "VMDLIGHTC"
        };

        //動体検知(VMD)設定変更パラメータ送信パラメータ名一覧ファイル(VMDArea.txt)
        private static string[] VMDAREA_PARAM_336_TBL =
        {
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
        # endregion

        #region プロパティ
        /// <summary>
        /// Identifies this controller through the eRecModelSF336 member of the eModels enumeration;
        /// the property checks further down take their model number from the camera property object
        /// instead.
        /// </summary>
        public override int ModelNo { get { return (int)CamCtrl.eModels.eRecModelSF336; } }
        # endregion

        # region メンバ変数
        // 設定ファイル名
        /// <summary>
        /// 現在格納されているセットアップ設定ファイル名を返す
        /// </summary>
        public string CurSetupFileName{get{return m_CurSetupFileName;}}
        
        // MA設定保存フォルダ名
        protected string m_SetupFolerName;
        /// <summary>
        /// Remote folder that UploadFTPInfo changes to before uploading the setup file; the
        /// constructor sets it to "C:\\".
        /// </summary>
        public string SetupFolerName {get{return m_SetupFolerName;}}
        
        // 設定ファイル名
        protected string m_NewSetupFileName ;
        /// <summary>
        /// Single name used both for the temporary local copy and for the remote file that
        /// UploadFTPInfo writes; the constructor sets it to "sp306setup.dat".
        /// </summary>
        public string NewSetupFileName {get{return m_NewSetupFileName;}}
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlSF336()
            :
            base()
        {
            // Any failure while setting the two names disposes the partly built object before the
            // exception is thrown again to the caller.
            try
            {
                // These two assignments are the only place the setup file name and folder are
                // given values in this class; the public properties above expose them read-only.
                m_NewSetupFileName = "sp306setup.dat";
                m_SetupFolerName = "C:\\";
            }
            catch (Exception ex)
            {
                this.Dispose();
                throw ex;
            }
        }
        #endregion
        #region 関数
        /// <summary>
        /// 新フォーマット対応の設定ファイルをダウンロードする
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="strWinSavePath">保存フォルダ名</param>
        /// <returns>
        /// True=Success, False=fail
        /// </returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            // The save name comes from the inherited m_CurSetupFileName, so the result depends on
            // whatever the base class last stored there, and the call forwards with the same false
            // flag as the three-argument overload.
            string StrWinSaveFileName = m_CurSetupFileName;
            return DownloadSetupFile(ipAddr, strWinSavePath, StrWinSaveFileName, false);
        }

        /// <summary>
        /// 新フォーマット対応の設定ファイルをダウンロードする
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="strWinSavePath">保存フォルダ名</param>
        /// <param name="StrWinSaveFileName">保存ファイル名</param>
        /// <returns>0		//Success
        /// 1025	//i-PROカメラ(SF336)
        /// 1027	//i-PROカメラ(SF336)
        /// </returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            // Forwards to the four-argument overload with the flag fixed to false, the same as the
            // two-argument form above.
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }

        /// <summary>
        /// 付加情報設定1データをアップロードする
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="strSetData">設定データ</param>
        /// <returns>Return code</returns>
        public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
        {
            // 戻り値
            int retFunctionResult = 0;
            // Holds first the result of building the parameters and then the result of each POST
            // request; a failed POST returns it wrapped as an eHttpPost code.
            int retControlResult = 0;
            // Passed by reference to HttpPost; it is reset to -1 before each POST and logged as
            // the HTTP state when a request fails.
            int iOffset = 0;

            // The three arrays run in parallel, one element per request, and are filled by
            // Setdata1ParamToUpload; they stay null when no keyword was found in the setting data.
            int[] iCGIhttpMethod = null;
            string[] strCGIName = null;
            string[] strCGIParm = null;
            string wkDate = null;

            string result = "";

            // Start time for the elapsed-seconds line written in the finally block, which runs
            // even when a failed request returns early.
            DateTime myDate = DateTime.Now;
            try
            {
                //指定キーワードからCGIパラメータを生成
                retControlResult = Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);

                // A failed parameter build is thrown with its own code, so the
                // AdminConsoleException catch returns that code unchanged instead of turning it
                // into an internal error.
                if (!DeviceCtrl.IsSuccess(retControlResult))
                {
                    throw new AdminConsoleException(retControlResult);
                }

                // Credentials and port are read from the inherited fields on each call, so the
                // caller must set them before uploading.
                string AdminPassword = this.m_strAdminPassword;
                string AdminUserName = this.m_strAdminUserName;
                int HttpPortNo = this.m_nHttpPortNo;
                // HTTPプロトコル
                ProtocolHttp protocol = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);

                // パラメータ設定
                int i;
                // With no names built the loop runs zero times and the method reports success
                // without sending anything.
                int iCGICount = (null == strCGIName) ? 0 : strCGIName.Length;
                // Requests are sent in array order, and the first failure returns at once, so
                // later requests are not sent.
                for (i = 0; i < iCGICount; i++)
                {
                    // POST方式なら
                    if (1 == iCGIhttpMethod[i])
                    {
                        // POSTリクエスト
                        iOffset = -1;
                        wkDate = string.Empty;
                        // An empty string goes as the second argument, and wkDate receives the
                        // response text that is logged as httpRes on failure.
                        retControlResult = protocol.HttpPost(strCGIName[i], string.Empty, strCGIParm[i], ref iOffset, ref wkDate);
                        if (false == protocol.IsSuccess((int)retControlResult))
                        {
                            // The log line carries the URI, CGI name, parameters, HTTP state,
                            // response text and the last OS error text.
                            object[] errLogParams = new object[] { protocol.UriText, strCGIName[i], strCGIParm[i], iOffset, wkDate, protocol.LastOsError };
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", errLogParams));
                            // The failure code combines the eHttpPost category with the raw result
                            // of HttpPost.
                            return DeviceCtrl.MakeDllRetCode(eDllErrCode.eHttpPost, retControlResult);
                        }
                    }
                    else
                    {
                        // GETリクエスト
                        string strCgi = string.Format("{0}?{1}", strCGIName[i], strCGIParm[i]);
                        // For a GET the CGI name and parameters are joined with '?', so
                        // "/cgi-bin/x" with "a=1" becomes "/cgi-bin/x?a=1".
                        Lorvolin.Bus.AdminConsole.AcProtocol.WebResult webRslt = protocol.HttpGet(strCgi, ProtocolHttp.ResponseTypes.String);
                        if (false == protocol.IsSuccess(webRslt.StatusCode))
                        {
                            object[] errLogParams = new object[] { protocol.UriText, strCGIName[i], strCGIParm[i], webRslt.StatusCode, webRslt.ResponseString, protocol.LastOsError };
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", errLogParams));
                            // GET failures are also reported in the eHttpPost category, carrying
                            // the HTTP status code as the detail.
                            return DeviceCtrl.MakeDllRetCode(eDllErrCode.eHttpPost, webRslt.StatusCode);
                        }
                    }
                }
                // Reached only after every built request succeeded, or when none were built.
                retFunctionResult = DeviceCtrl.MakeDllRetCode(eDllErrCode.eSuccess, (int)eDllErrCode.eSuccess);
            }
            catch (AdminConsoleException ex)
            {
                // Exceptions raised by this code already carry a DLL return code, so that code is
                // returned as is.
                WriteAppLog(ex);
                retFunctionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                // Any other exception, such as a null setting string or an index out of range
                // while parsing, is logged and reported as an internal error in the eHttpPost
                // category.
                WriteAppLog(ex);
                retFunctionResult = DeviceCtrl.MakeDllRetCode( eDllErrCode.eHttpPost, eErrorCode.eInternal);
            }
            finally
            {
                // The OK/NG label is used only in the debug timing line and does not affect the
                // returned code.
                if (DeviceCtrl.IsSuccess(retFunctionResult) == true)
                {
                    result = "OK";
                }
                else
                {
                    result = "NG";
                }
                TimeSpan ts = DateTime.Now - myDate;
                // Reports elapsed seconds, the camera address as text and the result label to the
                // debug output only.
                Debug.WriteLine("【所要時間】付加情報設定1アップロード: " + ts.TotalSeconds + "秒 " + "IPv4Address:" + ConvertIp.ToString(ipAddr.GetAddressBytes()) + " 結果:" + result);
            }
            return retFunctionResult;
        }

        /// <summary>
        /// FTP情報をアップロードする
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="getsyscfgData">設定データ</param>
        /// <param name="strFileDataAll">ファイル送信パス</param>
        /// <param name="camNwInfo">camNwInfo</param>
        /// <returns>0:Success  or Another: Return code</returns>
        public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll,CamNetworkInfo camNwInfo)
        {
            // 戻り値
            int retFunctionResult = 0;
            // Index used to copy the downloaded bytes one at a time into the local file.
            int i = 0;

            // Stays null until the FTP connection object is created, which lets the finally block
            // tell whether there is anything to disconnect.
            ProtocolFtpExt protocolFtpEx = null;

            // FILEパス名
            string fileName = "";
            string newFileName = "";

            // The stream is opened only when the local setup file does not yet exist.
            FileStream fileStream = null;

            AdminConsoleException retException1 = null;
            Exception retException2 = null;
            // Set only when this call fetched the network information itself; the finally block
            // closes the FTP port only in that case.
            bool NetFlg = false;

            string AdminPassword = this.m_strAdminPassword;
            string AdminUserName = this.m_strAdminUserName;
            int HttpPortNo = this.m_nHttpPortNo;
            // The HTTP connection is used only to fetch network information and to open or close
            // the FTP port, while the file itself goes over FTP.
            ProtocolHttp protocol = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);

            fileName = string.Empty;
            newFileName = string.Empty;

            // 開始時間取得
            DateTime myDate = DateTime.Now;

            try
            {
                // String.Format with an empty argument array returns the composed text unchanged,
                // giving a folder such as DataPath\<address text> for each camera.
                object[] noParams = new object[] { };

                // WINの保存パス
                newFileName = string.Format(SharedInstance.DataPath + @"\" + ConvertIp.ToString(ipAddr.GetAddressBytes()), noParams);

                // 保存パスの有無
                if (!Directory.Exists(newFileName))
                {
                    // 保存パスを作成
                    Directory.CreateDirectory(newFileName);
                }
                // Setupファイルパス
                object[] StrNewSetupFileNameParms = new object[] { };
                // The local file is DataPath\<address>\NewSetupFileName. If it already exists, its
                // current content is uploaded and getsyscfgData is not written.
                fileName = newFileName + string.Format(@"\" + NewSetupFileName, StrNewSetupFileNameParms);

                // Setupデータ復元前退避ファイルが存在しない場合
                if (!File.Exists(fileName))
                {
                    //新規ファイルの作成
                    fileStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);

                    // ダウンロードが成功して保存成功の場合
                    if (getsyscfgData != null)
                    {
                        // Copies the given setup bytes one byte at a time; with null data an empty
                        // file is created and uploaded.
                        for (i = 0; i < getsyscfgData.Length; i++)
                        {
                            fileStream.WriteByte(getsyscfgData[i]);
                        }
                    }
                    // The stream is closed before the FTP upload so that the file's content is
                    // complete when UploadFile reads it.
                    fileStream.Close();
                }

                //ネットワーク情報取得
                if (camNwInfo == null)
                {
                    // Marks that network information was fetched here, which makes the finally
                    // block responsible for closing any port this call opened.
                    NetFlg = true;

                    camNwInfo = new CamNetworkInfo();
                    // Fetches the camera's network state over HTTP; CanAccessFtp on the result
                    // decides whether the FTP port has to be opened first.
                    int tmpRetCode = camNwInfo.DownloadNetworkInfo(protocol);

                    if (!DeviceCtrl.IsSuccess(tmpRetCode))
                    {
                        // A failure to read the network information is reported as
                        // eDLGetNetworkInfo with the detail code returned by DownloadNetworkInfo.
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(eDllErrCode.eDLGetNetworkInfo, tmpRetCode));
                    }

                    // When the caller passes in network information, the port is neither checked
                    // nor opened here, so the caller must make sure FTP is reachable.
                    if (false == camNwInfo.CanAccessFtp)
                    {
                        // Opens the FTP port over HTTP before connecting; a failure here is
                        // reported as eApiSetBeforeCGI.
                        tmpRetCode = OpenPort(DeviceCtrl.UriSchemes.Ftp, protocol, string.Empty);
                        if (!DeviceCtrl.IsSuccess(tmpRetCode))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(eDllErrCode.eApiSetBeforeCGI, tmpRetCode));
                        }
                    }
                }
                // FTPプロトコル
                protocolFtpEx = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);
                // The FTP connection uses the inherited FtpPortNo, AdminUserName and AdminPassword
                // properties rather than the fields copied above.
                retFunctionResult = protocolFtpEx.Connect();
                if (!protocolFtpEx.IsSuccess(retFunctionResult))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(eDllErrCode.eFtpConnect, retFunctionResult));
                }

                // Setupファイルパス
                retFunctionResult = protocolFtpEx.ChangeDirectory(this.SetupFolerName);
                // Only reply 550, the FTP status for a file or directory that is not available, is
                // tolerated here; any other failure throws eFtpChangeDir.
                if (!protocolFtpEx.IsSuccess(retFunctionResult))
                {
                    // A 550 reply is not treated as an error, so the code does not throw and goes
                    // on to the upload step.
                    if (550 != retFunctionResult)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(eDllErrCode.eFtpChangeDir, retFunctionResult));
                    }
                    //550はFTPエラー戻り値、ファイルが存在しない場合発呼
                    //Setupファイル保存場所を探す
                    protocolFtpEx.Disconnect();
                }

                // Uploads the local file under the same NewSetupFileName on the camera, relative
                // to the current remote directory.
                retFunctionResult = protocolFtpEx.UploadFile(fileName, NewSetupFileName);
                if (false == protocolFtpEx.IsSuccess(retFunctionResult))
                {
                    object[] errLogParams = new object[] { ConvertIp.ToString(ipAddr.GetAddressBytes()), retFunctionResult };
                    // Logs the address text and the raw FTP result before the connection is closed
                    // and the port released.
                    SharedInstance.AppLog.Write(string.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}", errLogParams));
                    
                    protocolFtpEx.Disconnect();
                    // On this early return the port is closed whenever CanAccessFtp is false,
                    // whether or not this call opened it.
                    if (false == camNwInfo.CanAccessFtp)
                    {
                        ClosePort(DeviceCtrl.UriSchemes.Ftp, protocol, string.Empty);
                    }

                    // Reported as eFtpUploadWebData with the FTP result as the detail; the finally
                    // block still runs after this return.
                    return DeviceCtrl.MakeDllRetCode(eDllErrCode.eFtpUploadWebData, retFunctionResult);
                }
                // The session is closed before the reboot wait, so the connection is not held
                // while the camera restarts.
                protocolFtpEx.Disconnect();
                // Blocks through the SF336 WaitForReboot override, about sixty seconds unless
                // aborted; its return value is not checked, so an abort still ends in success
                // here.
                WaitForReboot();
                retFunctionResult = DeviceCtrl.MakeDllRetCode(eDllErrCode.eSuccess, (int)eDllErrCode.eSuccess);
            }
            catch (AdminConsoleException ex)
            {
                // Keeps the exception and returns the code it carries, after logging it.
                retException1 = ex;
                WriteAppLog(retException1);
                retFunctionResult = retException1.ErrorCode;
            }
            catch (Exception ex)
            {
                retException2 = ex;
                WriteAppLog(retException2);
                // Unexpected exceptions, such as a file or directory access failure, become an
                // internal error in the eHttpPost category.
                retFunctionResult = DeviceCtrl.MakeDllRetCode(eDllErrCode.eHttpPost, eErrorCode.eInternal);
            }
            finally
            {
                // Disconnects if the session is still open, which covers the exceptions thrown
                // after Connect succeeded.
                if (null != protocolFtpEx && true == protocolFtpEx.IsConnected)
                {
                    protocolFtpEx.Disconnect();
                }

                // The port is closed only when this call fetched the network information, FTP was
                // not reachable, and element 1 of m_OpenedPortStateArry is set; per the inline
                // note, that element stands for FTP.
                if (true == NetFlg && null != camNwInfo && false == camNwInfo.CanAccessFtp)
                {
                    // The state array is inherited, so its value depends on what OpenPort and
                    // ClosePort recorded during this call.
                    if (m_OpenedPortStateArry[1] == true)  //プロトコルはFTP
                    {
                        int tmpRetCode = ClosePort(DeviceCtrl.UriSchemes.Ftp, protocol, string.Empty); //プロトコルFTP
                        if(!DeviceCtrl.IsSuccess(tmpRetCode))
                        {
                            // A failed close replaces the method result, so an upload that
                            // otherwise succeeded is still returned as eApiSetAfterCGI.
                            retFunctionResult = DeviceCtrl.MakeDllRetCode(eDllErrCode.eApiSetAfterCGI, tmpRetCode);
                        }
                    }
                }
                // ファイルの有無
                if (!string.IsNullOrEmpty(fileName))
                {
                    // The local copy is removed on success and failure alike, so the next call
                    // builds it again from getsyscfgData instead of reusing this one.
                    // Directory.Delete is not recursive, so the folder is removed only when it is
                    // then empty.
                    if (File.Exists(fileName) == true)
                    {
                        // ファイルを削除
                        File.Delete(fileName);
                        //保存パスを削除
                        if (Directory.Exists(newFileName) == true && Directory.GetFileSystemEntries(newFileName).Length == 0)
                        {
                            Directory.Delete(newFileName);
                        }
                    }
                }
                // 終了時間取得
                string result = "";
                // The result label is taken after the port-close step, so it reflects any
                // eApiSetAfterCGI failure.
                if (DeviceCtrl.IsSuccess(retFunctionResult))
                {
                    result = "OK";
                }
                else
                {
                    result = "NG";
                }
                TimeSpan ts = DateTime.Now - myDate;
                // Writes the elapsed time and the address text to the debug output only; it does
                // not go to the application log.
                Debug.WriteLine("【所要時間】FTPデータ設定アップロード: " + ts.TotalSeconds + "秒 " + "IPv4Address:" + ConvertIp.ToString(ipAddr.GetAddressBytes()) + " 結果:" + result);
            }
            return retFunctionResult;
        }

        /// <summary>
        /// 付加情報設定2データをアップロードする
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="strSetData">設定データ</param>
        /// <param name="camNwInfo">カメラネットワーク情報</param>
        /// <returns>0:Success  or Another: Return code</returns>
        public override int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
            // 戻り値
            int retFunctionResult = 0;
            // Holds the build result and then the result of each POST, so it is used in the error
            // code of a failed POST.
            int retControlResult = 0;
            int iOffset = 0;

            // Parallel to the three request arrays: element i is true when request i must be
            // followed by a reboot wait.
            bool[] bRebootChk = null;
            int[] iCGIhttpMethod = null;
            string[] strCGIName = null;
            string[] strCGIParm = null;
            string wkDate = null;

            // Keeps the caught exception only for the WriteAppLog call that follows.
            AdminConsoleException retException1;
            Exception retException2;
            string result = "";

            DateTime myDate = DateTime.Now;

            try
            {
                //指定キーワードからCGIパラメータを生成
                retControlResult = Setdata2ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm, ref bRebootChk, camNwInfo);

                // A failed build is thrown with its own code, so it reaches the caller unchanged
                // through the AdminConsoleException catch.
                if (!DeviceCtrl.IsSuccess(retControlResult))
                {
                    throw new AdminConsoleException(retControlResult);
                }

                string AdminPassword = this.m_strAdminPassword;
                string AdminUserName = this.m_strAdminUserName;
                int HttpPortNo = this.m_nHttpPortNo;
                ProtocolHttp protocol = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);

                int i;
                // Null names mean no bandwidth keyword was found and the speed already matched, so
                // nothing is sent and success is returned.
                int iCGICount = (null == strCGIName) ? 0 : strCGIName.Length;
                for (i = 0; i < iCGICount; i++)
                {
                    // POST方式なら
                    if (1 == iCGIhttpMethod[i])
                    {
                        // POSTリクエスト
                        iOffset = -1;
                        wkDate = string.Empty;
                        retControlResult = protocol.HttpPost(strCGIName[i], string.Empty, strCGIParm[i], ref iOffset, ref wkDate);
                        if (false == protocol.IsSuccess((int)retControlResult))
                        {
                            object[] errLogParams = new object[] { protocol.UriText, strCGIName[i], strCGIParm[i], iOffset, wkDate, protocol.LastOsError };
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", errLogParams));
                            return DeviceCtrl.MakeDllRetCode(eDllErrCode.eHttpPost, retControlResult);
                        }
                        // After a successful request flagged for reboot, the loop waits for the
                        // camera to restart before sending the next one; in the built data only a
                        // network speed change sets this flag.
                        if (bRebootChk[i] == true)
                        {
                            WaitForReboot();
                        }
                    }
                    else
                    {
                        // GETリクエスト
                        string strCgi = string.Format("{0}?{1}", strCGIName[i], strCGIParm[i]);
                        Lorvolin.Bus.AdminConsole.AcProtocol.WebResult webRslt = protocol.HttpGet(strCgi, ProtocolHttp.ResponseTypes.String);
                        if (false == protocol.IsSuccess(webRslt.StatusCode))
                        {
                            object[] errLogParams = new object[] { protocol.UriText, strCGIName[i], strCGIParm[i], webRslt.StatusCode, webRslt.ResponseString, protocol.LastOsError };
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", errLogParams));
                            return DeviceCtrl.MakeDllRetCode(eDllErrCode.eHttpPost, webRslt.StatusCode);
                        }
                        // The same reboot check applies to GET requests, although
                        // Setdata2ParamToUpload marks every request it builds as POST.
                        if (bRebootChk[i] == true)
                        {
                            WaitForReboot();
                        }
                    }
                }
                // Success is reported only after every request and its reboot wait have finished.
                retFunctionResult = DeviceCtrl.MakeDllRetCode(eDllErrCode.eSuccess, (int)eDllErrCode.eSuccess);
            }
            catch (AdminConsoleException ex)
            {
                retException1 = ex;
                WriteAppLog(retException1);
                retFunctionResult = retException1.ErrorCode;
            }
            catch (System.Exception ex)
            {
                retException2 = ex;
                WriteAppLog(retException2);
                // Any other exception, for example a null camNwInfo reaching the speed comparison,
                // is reported as an internal error in the eHttpPost category.
                retFunctionResult = DeviceCtrl.MakeDllRetCode(eDllErrCode.eHttpPost, eErrorCode.eInternal);
            }
            finally
            {
                // The result label is only for the debug timing line written below.
                if (DeviceCtrl.IsSuccess(retFunctionResult) == true)
                {
                    result = "OK";
                }
                else
                {
                    result = "NG";
                }
                TimeSpan ts = DateTime.Now - myDate;
                Debug.WriteLine("【所要時間】付加情報設定2アップロード: " + ts.TotalSeconds + "秒 " + "IPv4Address:" + ConvertIp.ToString(ipAddr.GetAddressBytes()) + " 結果:" + result);
            }
            return retFunctionResult;
        }
        
        /// <summary>
        /// The fixed sixty-second sleep blocks the calling thread and ignores the abort flag; only
        /// after it does the base method check for completion.
        /// </summary>
        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password) 
        {
            // WindowStartingDoneは信用できない.ファイン更新の処理中にカメラの再起動が入るため。 一律で60秒経過（経験値）
            Thread.Sleep(60 * 1000);

            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }

        /// <summary>
        /// 再起動待ち
        /// </summary>
        /// <returns>処理結果</returns>
        protected override int WaitForReboot()
        {
            // 再起動待ち実施フラグ
            bool flg = true;
            // 再起動待ち秒数
            int iWaitbootSec = 0;

            // Polls once per second for up to sixty passes, so a cancel is noticed within about a
            // second and the base wait runs only after the full sixty seconds.
            do
            {
                // キャンセルが指示されたら、直ちに処理を終わらせる。
                if (m_IsAbort == flg)
                {
                    Debug.WriteLine("再起動待ち中断(i-PROカメラ:SF336)");
                    // 再起動待ち中断
                    return DeviceCtrl.MakeDllRetCode(eDllErrCode.eSuccess, (int)eErrorCode.eHTTPWithCancel);
                }

                // 1秒間待つ。
                Thread.Sleep(1000);
                // Counts whole seconds waited; the loop ends when it reaches sixty.
                ++iWaitbootSec;
            }
            while (60 > iWaitbootSec);   // タイムアウト 60秒か？
            // After the fixed delay, the rest of the reboot handling is left to the base class.
            return base.WaitForReboot();
        }

        /// <summary>
        ///CGI名を作成
        /// </summary>
        protected override void CreateCgiParameterNameTable()
        {
            // Keeps the inherited CGI name table, whose entries 8 and 9 ChangeToMpegH264CGI may
            // later overwrite.
            base.CreateCgiParameterNameTable();
        }

        /// <summary>
        /// アップロードシーケンス初期設定
        /// </summary>
        protected override void CreateUploadCgiSequence()
        {
            // The upload sequence is the inherited one, with no change for this model.
            base.CreateUploadCgiSequence();
        }

        /// <summary>
        /// FTP情報を取得
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="strWinSavePath">保存フォルダ名</param>
        /// <param name="StrWinSaveFileName">保存ファイル名</param>
        /// <param name="camNwInfo">camNwInfo</param>
        /// <returns>0:Success  or Another: Return code</returns>
        protected override int GetFTPInfo(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo)
        {
            // 戻り値
            int retFunctionResult = 0;
            // Remains null if an exception is thrown before Connect, so the finally block skips
            // the disconnect.
            ProtocolFtpExt protocolFtpEx = null;

            // Describes where the camera's system file is and how it is saved locally; it is built
            // as a single file, not a folder.
            LogInfoFtp logInfoFtp = null;

            // Codes passed to DownloadFtpFolder, used only on the folder branch below.
            int[] errArry = null;
            int[] tmp = null;

            // Systemファイルパス名
            string systemfileName = string.Empty;

            // Systemファイルパス名(一時保存用)
            string tmpsystemfileName = string.Empty;

            AdminConsoleException retException1 = null;
            Exception retException2 = null;
            // Set only when this call fetched the network information, so the finally block closes
            // only a port this call opened.
            bool NetFlg = false;

            string AdminPassword = this.m_strAdminPassword;
            string AdminUserName = this.m_strAdminUserName;
            int HttpPortNo = this.m_nHttpPortNo;

            // The HTTP connection serves only the network information request and the port open
            // and close steps.
            ProtocolHttp protocol = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);

            // 開始時間取得
            DateTime myDate = DateTime.Now;

            try
            {
                // FTPログ取得元情報
                logInfoFtp = new LogInfoFtp(LogInfoFtp.UnitTypes.File, "C:\\", ".", "system.cfg", "C_Drive");

                // 保存パスの有無
                if (Directory.Exists(strWinSavePath) == false)
                {
                    // 保存パスを作成
                    Directory.CreateDirectory(strWinSavePath);
                }

                //ネットワーク情報取得
                if (camNwInfo == null)
                {
                    // From here on, the finally block owns closing the port if FTP turns out not
                    // to be reachable.
                    NetFlg = true;

                    camNwInfo = new CamNetworkInfo();

                    int tmpRetCode = camNwInfo.DownloadNetworkInfo(protocol);

                    if (!DeviceCtrl.IsSuccess(tmpRetCode))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(eDllErrCode.eDLGetNetworkInfo, tmpRetCode));
                    }

                    // Opens FTP over HTTP before connecting; a failure is reported as
                    // eApiSetBeforeCGI.
                    if (false == camNwInfo.CanAccessFtp)
                    {
                        tmpRetCode = OpenPort(DeviceCtrl.UriSchemes.Ftp, protocol, string.Empty);
                        if (!DeviceCtrl.IsSuccess(tmpRetCode))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(eDllErrCode.eApiSetBeforeCGI, tmpRetCode));
                        }
                    }
                }

                // FTPプロトコル
                protocolFtpEx = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);
                // Connects with the inherited FtpPortNo and credential properties; a failure
                // throws as eFtpConnect.
                retFunctionResult = protocolFtpEx.Connect();
                if (!protocolFtpEx.IsSuccess(retFunctionResult))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(eDllErrCode.eFtpConnect, retFunctionResult));
                }
                
                // discfg分作成
                tmp = new int[] { 550 };
                // Lists reply 550 as the code the folder download is given.
                errArry = tmp;

                // discfgパスを指定
                if (!string.IsNullOrEmpty(logInfoFtp.DriveName) && (("." != logInfoFtp.DriveName)))
                {
                    // Moves to the remote directory named in the LogInfoFtp object before
                    // downloading; only reply 550 is not treated as an error.
                    retFunctionResult = protocolFtpEx.ChangeDirectory(logInfoFtp.DriveName);
                    if (!protocolFtpEx.IsSuccess(retFunctionResult))
                    {
                        // Any reply other than 550 aborts the download as eFtpChangeDir.
                        if (550 != retFunctionResult)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(eDllErrCode.eFtpChangeDir, retFunctionResult));
                        }
                        //550はFTPエラー戻り値、ファイルが存在しない場合発呼
                        //Systemファイル保存場所を探す
                        protocolFtpEx.Disconnect();
                    }
                }


                // フォルダからログ情報のダウンロード
                if (LogInfoFtp.UnitTypes.Folder == logInfoFtp.UnitType)
                {
                    int tmpComResult = 0;
                    // Folder downloads are saved in a subfolder of strWinSavePath named by
                    // SaveFolderName, and a 550 detail is not treated as an error.
                    tmpComResult = DownloadFtpFolder(protocolFtpEx, logInfoFtp.FolderName, Path.Combine(strWinSavePath, logInfoFtp.SaveFolderName), errArry);
                    // FTP550ファイル/フォルダが存在しない場合はエラー扱いにしない
                    if (!DeviceCtrl.IsSuccess(tmpComResult) && 550 != DeviceCtrl.GetDllErrDetail(tmpComResult))
                    {
                        // Any failure other than the 550 case is thrown with the code returned by
                        // DownloadFtpFolder.
                        throw new AdminConsoleException(tmpComResult);
                    }
                }
                else
                {
                    // ファイルからログ情報のダウンロード
                    // ファイル名
                    tmpsystemfileName = string.Format(@"{0}", logInfoFtp.FileName);
                    // The local name is the given save name plus ".dat", so "cam01" is saved as
                    // "cam01.dat" in strWinSavePath.
                    systemfileName = string.Format(@"{0}.dat", strWinSaveFileName);

                    // Downloads the remote file named by logInfoFtp.FileName to the local path
                    // built above.
                    retFunctionResult = protocolFtpEx.DownloadFile(tmpsystemfileName, Path.Combine(strWinSavePath, systemfileName));
                    // FTP550ファイル/フォルダが存在しない場合はエラー扱いにしない
                    if (!protocolFtpEx.IsSuccess(retFunctionResult) && 550 != DeviceCtrl.GetDllErrDetail(retFunctionResult))
                    {
                        // A 550 detail, meaning the file is not there, still counts as success, so
                        // the caller may find no local file after a successful return.
                        throw new AdminConsoleException(retFunctionResult);
                    }
                }

                // Closing the session before the success code means the finally block finds
                // nothing left to disconnect.
                protocolFtpEx.Disconnect();
                retFunctionResult = DeviceCtrl.MakeDllRetCode(eDllErrCode.eSuccess, (int)eDllErrCode.eSuccess);
            }
            catch (AdminConsoleException ex)
            {
                retException1 = ex;
                WriteAppLog(retException1);
                retFunctionResult = retException1.ErrorCode;
            }
            catch (Exception ex)
            {
                retException2 = ex;
                WriteAppLog(retException2);
                // Unexpected exceptions from this download path are reported as an internal error
                // in the eHttpGet category.
                retFunctionResult = DeviceCtrl.MakeDllRetCode(eDllErrCode.eHttpGet, eErrorCode.eInternal);
            }
            finally
            {
                if (null != protocolFtpEx && true == protocolFtpEx.IsConnected)
                {
                    protocolFtpEx.Disconnect();
                }

                // Closes the port only when this call fetched the network information, FTP was not
                // reachable, and the inherited state marks FTP as open; a failed close replaces
                // the result.
                if (true == NetFlg && null != camNwInfo && false == camNwInfo.CanAccessFtp)
                {
                    if (m_OpenedPortStateArry[1] == true)  //プロトコルはFTP
                    {
                        int tmpRetCode = ClosePort(DeviceCtrl.UriSchemes.Ftp, protocol, string.Empty); //プロトコルFTP
                        if (!DeviceCtrl.IsSuccess(tmpRetCode))
                        {
                            // A failed close turns even a successful download into
                            // eApiSetAfterCGI.
                            retFunctionResult = DeviceCtrl.MakeDllRetCode(eDllErrCode.eApiSetAfterCGI, tmpRetCode);
                        }
                    }
                }
                // 終了時間取得
                string result = "";
                if (DeviceCtrl.IsSuccess(retFunctionResult))
                {
                    result = "OK";
                }
                else
                {
                    result = "NG";
                }
                TimeSpan ts = DateTime.Now - myDate;
                Debug.WriteLine("【所要時間】FTPサーバー設定情報取得: " + ts.TotalSeconds + "秒 " + "IPv4Address:" + ConvertIp.ToString(ipAddr.GetAddressBytes()) + " 結果:" + result);
            }
            return retFunctionResult;
        }

        /// <summary>
        /// assistant matcher(amc3)からカメラ部データを取得する
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="numData">メモリデータ</param>
        /// <param name="addData">アドレスデータ</param>
        /// <param name="sizeData">サイズデータ</param>
        /// <param name="resData">結果データ</param>
        /// <returns>Success or Another</returns>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            // 戻り値
            int retFunctionResult = 0;
            // 比較文字列
            string strRead = null;
            // 文字列のインデックス
            int iIndex = 0;

            // Start time for the elapsed-time debug line written in the finally block.
            DateTime myDate = DateTime.Now;

            // Receives the address bytes reversed from BitConverter order; the size bytes are kept
            // in BitConverter order.
            byte[] reversedAry = null;
            byte[] reversedSize = null;

            try
            {
                ProtocolHttp protocol = null;
                WebResult wr = null;
                // Uses the HttpPortNo property and the inherited credentials, with a new HTTP
                // connection on each call.
                protocol = new ProtocolHttp(ipAddr, this.HttpPortNo, AdminUserName, AdminPassword);
                // Reads the camera data with a fixed query; an HTTP failure throws as eHttpGet
                // carrying the status code.
                wr = protocol.HttpGet("/cgi-bin/cam_evr?mode=re&add=0213&size=0E", ProtocolHttp.ResponseTypes.String);
                if (false == protocol.IsSuccess(wr.StatusCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(eDllErrCode.eHttpGet, wr.StatusCode));
                }
                // Copy of the response text, which is then searched for three table cells in turn.
                strRead = string.Copy(wr.ResponseString);

                iIndex = 0;

                // Encoder used only to turn the third cell's text into bytes.
                UTF8Encoding utf8 = new UTF8Encoding();

                // 追加データを抽出
                iIndex = strRead.IndexOf("class=\"CssTdLJ\">", 0);
                // 16 is the length of the marker text class="CssTdLJ">, so the value starts right
                // after it and runs up to the next '<'.
                int add0start = iIndex + 16;
                // If the marker or the following '<' is missing, the length goes wrong and
                // Substring or the parse throws, which ends in the generic internal-error catch.
                int add0len = strRead.IndexOf("<", add0start) - add0start;
                // Hex文字列をbyte配列に変換
                UInt16 val = (UInt16)Int16.Parse(strRead.Substring(add0start, add0len), System.Globalization.NumberStyles.AllowHexSpecifier);
                // byte配列に変換
                byte[] add0bytes = BitConverter.GetBytes(val);
                // 逆変換
                reversedAry = new byte[add0bytes.Length];
                for (int j = 0; j < reversedAry.Length; j++)
                {
                    // Reverses the two bytes: hex text "1A2B" parses to 0x1A2B, BitConverter gives
                    // {0x2B, 0x1A} on a little-endian host, and this loop makes {0x1A, 0x2B}.
                    reversedAry[j] = add0bytes[add0bytes.Length - j - 1];
                }
                // The returned address is therefore high byte first, whatever byte order the host
                // uses.
                addData = reversedAry;

                // The search restarts one character past the previous marker, so the second
                // matching cell holds the size.
                iIndex = strRead.IndexOf("class=\"CssTdLJ\">", iIndex + 1);
                int size0start = iIndex + 16;
                int size0len = strRead.IndexOf("<", size0start) - size0start;
                // Hex文字列をbyte配列に変換
                val = (UInt16)Int16.Parse(strRead.Substring(size0start, size0len), System.Globalization.NumberStyles.AllowHexSpecifier);
                // byte配列に変換
                reversedSize = BitConverter.GetBytes(val);
                // Unlike the address, the size bytes are not reversed: "1A2B" comes back as {0x2B,
                // 0x1A} on a little-endian host.
                sizeData = reversedSize;

                // i-PRO独自コマンド用データを抽出
                iIndex = strRead.IndexOf("class=\"CssTdLJ\">", iIndex + 1);
                // The third marked cell holds free text, taken up to the next '<'.
                int res0start = iIndex + 16;
                int res0len = strRead.IndexOf("<", res0start) - res0start;
                // The text is used as is, with no trimming or decoding of HTML entities.
                String sRes = strRead.Substring(res0start, res0len);
                // String文字列をbyte配列に変換
                byte[] bRes = new byte[utf8.GetByteCount(sRes)];
                // GetBytes returns a new array, so the buffer sized by GetByteCount just before is
                // replaced and the result is exactly the UTF-8 bytes of the cell text.
                bRes = utf8.GetBytes(sRes);
                resData = bRes;

                // divide/ 今回常に1データなので、1固定
                object[] noparms = new object[] { };
                // The count is the hex text "01", parsed to 1; BitConverter then gives a two-byte
                // array in host order, {0x01, 0x00} on a little-endian host.
                val = (UInt16)Int16.Parse(string.Format("01", noparms), System.Globalization.NumberStyles.AllowHexSpecifier);
                byte[] num0bytes = BitConverter.GetBytes(val);
                // The out arrays are assigned one at a time, so after an exception some of them
                // may already hold new data.
                numData = num0bytes;

                // 成功時
                retFunctionResult = DeviceCtrl.MakeDllRetCode(eDllErrCode.eSuccess, (int)eDllErrCode.eSuccess);
            }
            catch (AdminConsoleException ex)
            {
                WriteAppLog(ex);
                retFunctionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                // Missing cells, bad hex text or a hex value longer than four digits all end here
                // as an internal error in the eHttpGet category.
                retFunctionResult = DeviceCtrl.MakeDllRetCode(eDllErrCode.eHttpGet, eErrorCode.eInternal);
            }
            finally
            {
                string result = "";
                // The label only feeds the debug line; the return code is unchanged.
                if (DeviceCtrl.IsSuccess(retFunctionResult))
                {
                    result = "OK";
                }
                else
                {
                    result = "NG";
                }
                TimeSpan ts = DateTime.Now - myDate;
                Debug.WriteLine("【所要時間】カメラ部データ取得: " + ts.TotalSeconds + "秒 " + "IPv4Address:" + ConvertIp.ToString(ipAddr.GetAddressBytes()) + " 結果:" + result);
            }
            return retFunctionResult;
        }
        

        /// <summary>
        /// 付加情報設定1アップロード時のパラメータ生成
        /// </summary>
        /// <param name="strSetData">setdata_set1.cgiの記述が入った設定データ(機種依存)</param>
        /// <param name="iCGIhttpMethod">この配列にCGI実行方式定数値(POST)の1を設定</param>
        /// <param name="strCGIName">CGI名が入った配列で戻る</param>
        /// <param name="strCGIParm">CGIパラメータのパラメータが入った配列で戻る</param>
        /// <returns>Return code</returns>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            // 戻り値
            int retFunctionResult = 0;

            // Counts the groups (image adjust, privacy mask, motion detection) that yielded at
            // least one value; the output arrays are assigned only when it is above zero.
            int iCGIParmCnt = 0;

            // Collects "name=value" pairs for the current group only, and is cleared after each
            // group; it is distinct from strCgiParmTmp, which holds one combined parameter string
            // per request.
            List<string> strCGIParmTmp = new List<string>();
            // These three lists grow together, one element per request, and become the three ref
            // arrays in the same order.
            List<int> iCGIhttpMethodTmp = new List<int>();
            List<string> strCgiNameTmp = new List<string>();
            List<string> strCgiParmTmp = new List<string>();

            // Despite its name, this holds the position where a keyword was found, not a length.
            int iSetDataLength;     //走査対象の設定文字列長格納用
            int iScanBgnPos;        //走査開始位置格納用
            int iScanLength;        //走査文字列長格納用

            string prevChar;
            string bwValue;
            string adjustValue;
            string privacyValue;
            string vmdAreaValue;

            AdminConsoleException retException = null;
            Exception SysException = null;

            // 開始時間取得
            DateTime myDate = DateTime.Now;

            try
            {
                //画質調整
                //--------------------------------------------------------
                for (int i = 0; i < IMAGE_ADJUST_336_TBL.Length; i++)
                {
                    // The scan state is reset for each keyword, so every keyword is searched from
                    // the start of the data.
                    iSetDataLength = 0;
                    iScanBgnPos = 0;
                    iScanLength = 0;
                    // The "BW," keyword is accepted only at the start of the data or just after a
                    // newline; the other keywords take their first match anywhere.
                    if (IMAGE_ADJUST_336_TBL[i] == "BW,")
                    {
                        // Each match not at a line start moves the search on by one character; the
                        // loop ends on no match or at the first match at a line start.
                        while (iSetDataLength <= strSetData.Length)
                        {
                            iSetDataLength = strSetData.IndexOf(IMAGE_ADJUST_336_TBL[i], iSetDataLength);
                            if (iSetDataLength < 0)
                            {
                                break;
                            }
                            // Position zero counts as a line start, so the first character of the
                            // data needs no newline before it.
                            prevChar = (iSetDataLength == 0) ? "\n" : strSetData.Substring((int)(iSetDataLength - 1), 1);
                            if (prevChar == "\n")
                            {
                                // The keyword already includes its comma, so one more character is
                                // skipped: for BW,"x" followed by CR LF the value starts at x.
                                iScanBgnPos = (iSetDataLength + IMAGE_ADJUST_336_TBL[i].Length) + 1;
                                // The value ends two characters before the newline, dropping the
                                // closing quote and CR, so BW,"ON" followed by CR LF yields ON.
                                iScanLength = strSetData.IndexOf("\n", iScanBgnPos) - (2 + iScanBgnPos);
                                if (iScanLength < 0)
                                {// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
                                    iScanLength = strSetData.IndexOf("\"", iScanBgnPos) - iScanBgnPos;
                                }
                                // When there is no later newline, the length above is negative and
                                // the value runs up to the next quote instead, as for the last
                                // entry.
                                bwValue = strSetData.Substring(iScanBgnPos, iScanLength);
                                strCGIParmTmp.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_336_TBL[i], bwValue));
                                // Only the first line-start match is used; later "BW," lines are
                                // ignored.
                                break;
                            }
                            // Steps past a match that is not at a line start so that IndexOf finds
                            // the next one.
                            iSetDataLength++;
                        }
                    }
                    else
                    {
                        // Uses the first occurrence anywhere in the data, whatever comes before
                        // it.
                        iSetDataLength = strSetData.IndexOf(IMAGE_ADJUST_336_TBL[i], 0);
                        if (iSetDataLength >= 0)
                        {
                            // Two characters are skipped after the keyword, the comma and the
                            // opening quote: for SHUTTER,"1/100" followed by CR LF the value
                            // starts at 1.
                            iScanBgnPos = (iSetDataLength + IMAGE_ADJUST_336_TBL[i].Length) + 2;
                            iScanLength = strSetData.IndexOf("\n", iScanBgnPos) - (2 + iScanBgnPos);
                            if (iScanLength < 0)
                            {// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
                                iScanLength = strSetData.IndexOf("\"", iScanBgnPos) - iScanBgnPos;
                            }
                            adjustValue = strSetData.Substring(iScanBgnPos, iScanLength);
                            strCGIParmTmp.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_336_TBL[i], adjustValue));
                        }
                    }
                }
                // Requests are built only if at least one image-adjust value was found; otherwise
                // none are added for this group.
                if (strCGIParmTmp.Count > 0)
                {
                    // One count per group, even though this group adds three requests.
                    iCGIParmCnt++;
                    // Method 1 is POST; every request built by this method uses it.
                    iCGIhttpMethodTmp.Add(1);

                    object[] noparms = new object[] { };
                    strCgiNameTmp.Add(string.Format("/cgi-bin/get_camdetail", noparms));

                    noparms = new object[] { };
                    strCgiParmTmp.Add(string.Format("picture=detail", noparms));
                    
                    // The second request sends all collected image-adjust pairs to
                    // /cgi-bin/image_adjust.
                    iCGIhttpMethodTmp.Add(1);

                    noparms = new object[] { };
                    strCgiNameTmp.Add(string.Format("/cgi-bin/image_adjust", noparms));
                    // CombainCGIParms builds a single parameter string from the collected pairs,
                    // and the same string is used for both image_adjust requests.
                    strCgiParmTmp.Add(CombainCGIParms(strCGIParmTmp));

                    // A third request repeats the image_adjust call with the same parameters.
                    iCGIhttpMethodTmp.Add(1);

                    noparms = new object[] { };
                    strCgiNameTmp.Add(string.Format("/cgi-bin/image_adjust", noparms));
                    strCgiParmTmp.Add(CombainCGIParms(strCGIParmTmp));

                    // Cleared so the privacy-mask group starts with no leftover pairs.
                    strCGIParmTmp.Clear();
                }

                //PRIVACYMASK
                //--------------------------------------------------------

                for (int i = 0; i < PRIVACYMODE_336_TBL.Length; i++)
                {
                    iSetDataLength = 0;
                    iScanBgnPos = 0;
                    iScanLength = 0;

                    // Like the image-adjust keywords, each privacy keyword takes its first
                    // occurrence anywhere in the data.
                    iSetDataLength = strSetData.IndexOf(PRIVACYMODE_336_TBL[i], 0);
                    if (iSetDataLength >= 0)
                    {
                        // Skips the comma and the opening quote; the value ends two characters
                        // before the next newline, or at the next quote when no newline follows.
                        iScanBgnPos = (iSetDataLength + PRIVACYMODE_336_TBL[i].Length) + 2;
                        iScanLength = strSetData.IndexOf("\n", iScanBgnPos) - (2 + iScanBgnPos);
                        if (iScanLength < 0)
                        {// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
                            iScanLength = strSetData.IndexOf("\"", iScanBgnPos) - iScanBgnPos;
                        }
                        privacyValue = strSetData.Substring(iScanBgnPos, iScanLength);
                        strCGIParmTmp.Add(string.Format("{0}={1}", PRIVACYMODE_PARAM_336_TBL[i], privacyValue));
                    }
                }
                // One POST to /cgi-bin/privacymode carries all privacy pairs found.
                if (strCGIParmTmp.Count > 0)
                {
                    iCGIParmCnt++;
                    iCGIhttpMethodTmp.Add(1);

                    object[] noparms = new object[] { };
                    // This request is added after the image-adjust requests, so the send order is
                    // image adjust, privacy mask, then motion detection.
                    strCgiNameTmp.Add(string.Format("/cgi-bin/privacymode", noparms));
                    strCgiParmTmp.Add(CombainCGIParms(strCGIParmTmp));

                    strCGIParmTmp.Clear();
                }

                //VMDEA
                //--------------------------------------------------------

                for (int i = 0; i < VMDAREA_336_TBL.Length; i++)
                {
                    iSetDataLength = 0;
                    iScanBgnPos = 0;
                    iScanLength = 0;

                    // Each motion-detection keyword is searched from the start of the data, taking
                    // its first occurrence.
                    iSetDataLength = strSetData.IndexOf(VMDAREA_336_TBL[i], 0);
                    if (iSetDataLength >= 0)
                    {
                        iScanBgnPos = (iSetDataLength + VMDAREA_336_TBL[i].Length) + 2;
                        iScanLength = strSetData.IndexOf("\n", iScanBgnPos) - (2 + iScanBgnPos);
                        if (iScanLength < 0)
                        {// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
                            iScanLength = strSetData.IndexOf("\"", iScanBgnPos) - iScanBgnPos;
                        }
                        // A zero length is widened to two characters, so a keyword with an empty
                        // quoted value does not produce "name=" with nothing after it.
                        if (iScanLength == 0)
                        {
                            iScanLength = 2;
                        }

                        // Value text for the VMD parameter, e.g. area1_ulx=<value>, paired by
                        // index with VMDAREA_PARAM_336_TBL.
                        vmdAreaValue = strSetData.Substring(iScanBgnPos, iScanLength);
                        strCGIParmTmp.Add(string.Format("{0}={1}", VMDAREA_PARAM_336_TBL[i], vmdAreaValue));
                    }
                }
                // All motion-detection pairs go in one POST to /cgi-bin/set_vmdarea.
                if (strCGIParmTmp.Count > 0)
                {
                    iCGIParmCnt++;
                    iCGIhttpMethodTmp.Add(1);

                    object[] noparms = new object[] { };
                    // Added last, after the image-adjust and privacy-mask requests.
                    strCgiNameTmp.Add(string.Format("/cgi-bin/set_vmdarea", noparms));
                    strCgiParmTmp.Add(CombainCGIParms(strCGIParmTmp));

                    strCGIParmTmp.Clear();
                }

                // When no group produced values, the ref arrays are left as passed in, null from
                // the upload methods, which then send nothing.
                if (iCGIParmCnt > 0)
                {
                    iCGIhttpMethod = iCGIhttpMethodTmp.ToArray();
                    strCGIName = strCgiNameTmp.ToArray();
                    strCGIParm = strCgiParmTmp.ToArray();
                }
                // Success is returned even when nothing was found in the data.
                retFunctionResult = DeviceCtrl.MakeDllRetCode(eDllErrCode.eSuccess, (int)eDllErrCode.eSuccess);
            }
            catch (AdminConsoleException ex)
            {
                retException = ex;
                WriteAppLog(retException);
                // The caught exception's own code becomes the result.
                retFunctionResult = retException.ErrorCode;
            }
            catch (Exception ex)
            {
                SysException = ex;
                WriteAppLog(SysException);
                // Parsing exceptions, such as a negative Substring length when neither a newline
                // nor a quote follows a value, become an internal error.
                retFunctionResult = DeviceCtrl.MakeDllRetCode(eDllErrCode.eHttpPost, eErrorCode.eInternal);
            }
            finally
            {
                string result = "";
                if (DeviceCtrl.IsSuccess(retFunctionResult))
                {
                    result = "OK";
                }
                else 
                {
                    result = "NG";
                }
                TimeSpan ts = DateTime.Now - myDate;
                // Unlike the upload methods, this timing line has no address, since only setting
                // text is parsed here.
                Debug.WriteLine("【所要時間】付加情報設定1パラメータ設定: " + ts.TotalSeconds + "秒 結果:" + result);
            }
            return retFunctionResult;
        }

        /// <summary>
        /// 付加情報設定2アップロード時のパラメータ生成
        /// </summary>
        /// <param name="strSetData">setdata_set2.cgiの記述が入った設定データ(機種依存)</param>
        /// <param name="iCGIhttpMethod">この配列にCGI実行方式定数値(POST)の1を設定</param>
        /// <param name="strCGIName">CGI名が入った配列で戻る</param>
        /// <param name="strCGIParm">CGIパラメータのパラメータが入った配列で戻る</param>
        /// <param name="breboot">リブート要否フラグ 要はtrue</param>
        /// <param name="camNwInfo">カメラネットワーク情報</param>
        /// <returns>Return code</returns>
        protected override int Setdata2ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo)
        {
            // 戻り値
            int retFunctionResult = 0;

            // Counts the requests built; the output arrays, including the reboot flags, are
            // assigned only when it is above zero.
            int iCGIParmCnt = 0;

            // The four lists grow together, one element per request, and keep the bandwidth
            // request before the speed request.
            List<int> iCGIhttpMethodTmp = new List<int>();
            List<string> strCgiNameTmp = new List<string>();
            List<string> strCgiParmTmp = new List<string>();
            // Reboot flag per request, read by UploadSetdata2 to decide when to wait for a
            // restart.
            List<bool> bReboot = new List<bool>();

            int iSetDataLength;     //走査対象の設定文字列長格納用
            int iScanBgnPos;        //走査開始位置格納用
            int iScanLength;        //走査文字列長格納用
            iSetDataLength = 0;
            string bandwidth;
            string scanSpeed;
         
            AdminConsoleException retException = null;
            Exception SysException = null;

            // 開始時間取得
            DateTime myDate = DateTime.Now;

            try
            {
                iSetDataLength = 0;
                // Looks for "BWC" only at the start of the data or right after a newline.
                for (; ; )
                {
                    // Stops once the search position has moved past the end of the data.
                    if (iSetDataLength > strSetData.Length)
                    {
                        break;
                    }
                    iSetDataLength = strSetData.IndexOf("BWC", iSetDataLength);
                    if (iSetDataLength < 0)
                    {
                        break;
                    }
                    // A match in mid-line is skipped by advancing one character, so IndexOf finds
                    // the next occurrence.
                    if (iSetDataLength != 0 && strSetData.Substring((int)(iSetDataLength - 1), 1) != "\n")
                    {
                        iSetDataLength++;
                    }
                    else
                    {
                        // Five characters cover "BWC", the comma and the opening quote: for
                        // BWC,"x" followed by CR LF the value starts at x.
                        iScanBgnPos = iSetDataLength + 5;
                        iScanLength = strSetData.IndexOf("\n", iScanBgnPos) - (2 + iScanBgnPos);
                        if (iScanLength < 0)
                        {// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
                            iScanLength = strSetData.IndexOf("\"", iScanBgnPos) - iScanBgnPos;
                        }
                        // The value ends two characters before the newline, or at the next quote
                        // when no newline follows.
                        bandwidth = strSetData.Substring(iScanBgnPos, iScanLength);
                        iCGIParmCnt++;
                        iCGIhttpMethodTmp.Add(1);
                        object[] noparms = new object[] { };
                        strCgiNameTmp.Add(string.Format("/cgi-bin/set_bandwidth", noparms));
                        strCgiParmTmp.Add(string.Format("bandwidth={0}", bandwidth));
                        // Changing the bandwidth is not marked for a reboot wait.
                        bReboot.Add(false);
                        // Only the first line-start "BWC" match is used.
                        break;
                    }
                }
                iSetDataLength = 0;
              
                // Unlike "BWC", "SPEED" takes its first occurrence anywhere, with no line-start
                // check.
                iSetDataLength = strSetData.IndexOf("SPEED", 0);
                if (iSetDataLength >= 0)
                {
                    // Seven characters cover "SPEED", the comma and the opening quote.
                    iScanBgnPos = iSetDataLength + 7;
                    iScanLength = strSetData.IndexOf("\n", iScanBgnPos) - (2 + iScanBgnPos);
                    if (iScanLength < 0)
                    {// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
                        iScanLength = strSetData.IndexOf("\"", iScanBgnPos) - iScanBgnPos;
                    }
                    scanSpeed = strSetData.Substring(iScanBgnPos, iScanLength);
                    // The request is built only when the value differs from the camera's current
                    // speed; a null camNwInfo throws here and is reported as an internal error.
                    if (scanSpeed != camNwInfo.GetNetworkSpeed)
                    {
                        iCGIParmCnt++;
                        iCGIhttpMethodTmp.Add(1);
                        object[] noparms = new object[] { };
                        strCgiNameTmp.Add(string.Format("/cgi-bin/network", noparms));
                        // Sends the new speed as "speed=<value>" to /cgi-bin/network.
                        strCgiParmTmp.Add(string.Format("speed={0}", scanSpeed));
                        // A speed change is marked for a reboot wait, so UploadSetdata2 pauses
                        // after sending it.
                        bReboot.Add(true);
                    }
                }

                // With nothing to send the ref arrays stay as passed in and UploadSetdata2 makes
                // no requests.
                if (iCGIParmCnt > 0)
                {
                    iCGIhttpMethod = iCGIhttpMethodTmp.ToArray();
                    strCGIName = strCgiNameTmp.ToArray();
                    strCGIParm = strCgiParmTmp.ToArray();
                    breboot = bReboot.ToArray();
                }

                // Success is returned even when neither keyword produced a request.
                retFunctionResult = DeviceCtrl.MakeDllRetCode(eDllErrCode.eSuccess, (int)eDllErrCode.eSuccess);
            }
            catch (AdminConsoleException ex)
            {
                retException = ex;
                WriteAppLog(retException);
                retFunctionResult = retException.ErrorCode;
            }
            catch (System.Exception ex)
            {
                SysException = ex;
                WriteAppLog(SysException);
                // Exceptions while parsing, such as a bad Substring range, are reported as an
                // internal error in the eHttpPost category.
                retFunctionResult = DeviceCtrl.MakeDllRetCode(eDllErrCode.eHttpPost, eErrorCode.eInternal);
            }
            finally
            {
                string result = "";
                if (DeviceCtrl.IsSuccess(retFunctionResult))
                {
                    result = "OK";
                }
                else
                {
                    result = "NG";
                }
                TimeSpan ts = DateTime.Now - myDate;
                // The timing line only records how long the parsing took and whether it succeeded.
                Debug.WriteLine("【所要時間】付加情報設定2パラメータ設定: " + ts.TotalSeconds + "秒 結果:" + result);
            }
            return retFunctionResult;
        }

        /// <summary>
        /// 音声入力 感度の設定値テーブル作成
        /// </summary>
        protected override void CreateDeviceValTableAudioSens()
        {
            // The audio sensitivity table is inherited unchanged.
            base.CreateDeviceValTableAudioSens();
        }
		
		/// <summary>
        /// JPEG解像度の設定値テーブル作成
        /// </summary>
        protected override void CreateDeviceValTableJpegResolution()
        {
            // The JPEG resolution table is inherited unchanged.
            base.CreateDeviceValTableJpegResolution();
        }

        /// <summary>
        /// Mpeg解像度の設定値テーブル作成
        /// </summary>
        protected override void CreateDeviceValTableMpegResolution()
        {
            base.CreateDeviceValTableMpegResolution();
        }

        /// <summary>
        /// ｐｒｉｏｒｉｔｙの設定値テーブル作成
        /// </summary>
        protected override void CreateDeviceValTableMpegTransmissionPriority()
        {

            // A local named True that always holds true; comparing with it is the same as testing
            // the condition directly.
            bool True = true;
            // 設定値定義
            Dictionary<int, Object> MpegTransmissionPriorityDictionary = new Dictionary<int, object>();
            // Two entries map index 0 to 0 and index 1 to 1.
            MpegTransmissionPriorityDictionary.Add(0, 0);
            MpegTransmissionPriorityDictionary.Add(1, 1);

            // Replaces an existing entry or adds a new one, so calling this again leaves one table
            // for the key.
            if (True == m_DeviceValTable.ContainsKey((int)CamCtrl.eCamParamKinds.CamParmMpegTransmissionPriority))
            {
                m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmMpegTransmissionPriority] = MpegTransmissionPriorityDictionary;
            }
            else
            {
                m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegTransmissionPriority, MpegTransmissionPriorityDictionary);
            }

        }

        /// <summary>
        /// Ｍｐｅｇフレームレートの設定値テーブル作成
        /// </summary>
        protected override void CreateDeviceValTableMpegFramerate()
        {
            bool True = true;
            // 設定値定義
            Dictionary<int, Object> MpegFramerateDictionary = new Dictionary<int, object>();
            // Eight entries map an index to the frame rate text the camera accepts; index 3, for
            // example, maps to "7.5".
            MpegFramerateDictionary.Add(0, "1");
            MpegFramerateDictionary.Add(1, "3");
            MpegFramerateDictionary.Add(2, "5");
            MpegFramerateDictionary.Add(3, "7.5");
            MpegFramerateDictionary.Add(4, "10");
            MpegFramerateDictionary.Add(5, "15");
            MpegFramerateDictionary.Add(6, "20");
            MpegFramerateDictionary.Add(7, "30");

            // Replaces any inherited frame rate table for this key, or adds one if none exists.
            if (True == m_DeviceValTable.ContainsKey((int)CamCtrl.eCamParamKinds.CamParmMpegFramerate))
            {
                m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmMpegFramerate] = MpegFramerateDictionary;
            }
            else
            {
                m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegFramerate, MpegFramerateDictionary);
            }
        }

        /// <summary>
        /// Ｍｐｅｇバンド幅制御の設定値テーブル作成
        /// </summary>
        protected override void CreateDeviceValTableMpegBandwidth()
        {
            // The bandwidth table is inherited unchanged.
            base.CreateDeviceValTableMpegBandwidth();
        }

        /// <summary>
        /// 動体検知感度の設定値テーブル作成
        /// </summary>
        protected override void CreateDeviceValTableVmdDetectSensitive()
        {
            base.CreateDeviceValTableVmdDetectSensitive();
        }

        /// <summary>
        ///映像設定(MPEG)のパラメータを生成する
        /// </summary>
        /// <param name="deviceProperty">デバイスプロパティ</param>
        /// <param name="strCGITexts">CGI情報が格納される</param>
        /// <returns>0:Success Another=Failed</returns>
        protected override int CreateCgiTextMpeg(Lorvolin.Bus.AdminConsole.AcDocument.SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // The property object must be a PropCamera; any other type makes the cast throw.
            Lorvolin.Bus.AdminConsole.AcDocument.PropCamera camProp = (Lorvolin.Bus.AdminConsole.AcDocument.PropCamera)deviceProperty;
            // When the format is not marked for upload, nothing is added and 0 is returned, so the
            // base builder does not run at all.
            if (false == camProp.UploadTargetFlag[(int)CamCtrl.eCamParamKinds.CamParmMpegFormat])
            {
                return 0;
            }

            // A format value of 0 switches the shared CGI name tables to H.264 names before the
            // base builder reads them; nothing here switches them back.
            int enumVal = (int)camProp.GetValue((int)CamCtrl.eCamParamKinds.CamParmMpegFormat);
            if (0 == enumVal)
            {
                ChangeToMpegH264CGI();
            }
            // The base method builds the CGI text from the tables as they now stand.
            return base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);
        }
        /// <summary>
        ///映像設定(MPEG2)のパラメータを生成する
        /// </summary>
        /// <param name="deviceProperty">デバイスプロパティ</param>
        /// <param name="strCGITexts">CGI情報が格納される</param>
        /// <returns>0:Success Another=Failed</returns>
        protected override int CreateCgiTextMpeg2(Lorvolin.Bus.AdminConsole.AcDocument.SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            Lorvolin.Bus.AdminConsole.AcDocument.PropCamera camProp = (Lorvolin.Bus.AdminConsole.AcDocument.PropCamera)deviceProperty;
            // Both MPEG builders skip on the same flag, the upload flag of the MPEG format.
            if (false == camProp.UploadTargetFlag[(int)CamCtrl.eCamParamKinds.CamParmMpegFormat])
            {
                return 0;
            }

            int enumVal = (int)camProp.GetValue((int)CamCtrl.eCamParamKinds.CamParmMpegFormat);
            if (0 == enumVal)
            {
                // Same H.264 switch as for the first stream, so either builder can leave the
                // tables in H.264 form.
                ChangeToMpegH264CGI();
            }
            return base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);
        }

        /// <summary>
        ///映像設定(JPEG)のパラメータを生成する
        /// </summary>
        /// <param name="deviceProperty">デバイスプロパティ</param>
        /// <param name="strCGITexts">CGI情報が格納される</param>
        /// <returns>0:Success Another=Failed</returns>
        protected override int CreateCgiTextJpegImageCaptureMode(Lorvolin.Bus.AdminConsole.AcDocument.SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // The property object is cast to PropCamera, as in the other builders.
            Lorvolin.Bus.AdminConsole.AcDocument.PropCamera camProp = (Lorvolin.Bus.AdminConsole.AcDocument.PropCamera)deviceProperty;
            // アップロード対象外ならここで終了する
            if (false == camProp.UploadTargetFlag[(int)CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode])
            {
                return 0;
            }

            //設定データおよび設定ファイルを見て設定可能かを調べる
            if (false == camProp.IsSupportProperty(camProp.ModelNo, (int)CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode))
            {
                // Returns 0 without adding anything when the model does not support the capture
                // mode property.
                return 0;
            }
            //カメラ設定取得
            int new_image = (int)camProp.GetValue((int)CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode);
            // Uses the inherited m_Protocol connection, which must already be set up; an HTTP
            // failure throws with the raw status code.
            WebResult wr = m_Protocol.HttpGet("/cgi-bin/setdata", ProtocolHttp.ResponseTypes.String);
            if (false == m_Protocol.IsSuccess(wr.StatusCode))
            {
                // The status code is thrown as is, without being wrapped in a DLL return code.
                throw new AdminConsoleException(wr.StatusCode);
            }

            string txt = wr.ResponseString;
            // JPEG解像度取得
            string findWord = "IMAGESELECT,\"";
            // Reads the current value that follows IMAGESELECT," in the setdata text.
            string wordResult = GetKeywordString(findWord, txt, true);
            // 取得できた場合、現在の設定と同じなら終了する
            if (!string.IsNullOrEmpty(wordResult))
            {
                string current = string.Empty;
                // Capture mode 0 compares with "1.3m" and 1 with "3m"; any other value leaves the
                // text empty.
                if (0 == new_image)
                {
                    current = "1.3m";
                }
                else if (1 == new_image)
                {
                    current = "3m";
                }
                else
                {
                    //ここにはくることはない
                    current = string.Empty;
                }
                // The camera's value must begin with the text, ignoring case; an empty text
                // matches at position 0, so other mode values also return here when a current
                // value was read.
                if (0 == wordResult.IndexOf(current, StringComparison.CurrentCultureIgnoreCase))
                {
                    return 0;
                }
            }

            // Only a change to mode 1 runs the checks against four camera pages; a problem found
            // there returns an eSDCardJpegResolution code before any CGI text is added.
            if (1 == new_image)
            {
                string wk = string.Empty;
                // Reads the SD card settings page; an HTTP failure throws with the status code.
                wr = m_Protocol.HttpGet("/admin/setup_sdcard.html", ProtocolHttp.ResponseTypes.String);
                if (false == m_Protocol.IsSuccess(wr.StatusCode))
                {
                    throw new AdminConsoleException(wr.StatusCode);//通信に失敗
                }
                // A missing variable on any checked page returns eSDCardJpegResolutionNG.
                wk = FindKeywordByHtmlText(wr.ResponseString, "var giUseSd =");
                if (true == string.IsNullOrEmpty(wk))
                {
                    // eSDCardJpegResolutionNG is returned as a plain error code, not built with
                    // MakeDllRetCode.
                    return (int)CamCtrl.eErrorCode.eSDCardJpegResolutionNG;
                }
                // The semicolon and quotes are stripped, so text "1"; parses to 1; text that does
                // not parse leaves 0, which counts as off.
                wk = (wk.Replace(";", string.Empty));
                wk = wk.Replace("\"", string.Empty);
                int capacity = 0;
                int.TryParse(wk, out capacity);

                // The SD mode is checked only when the SD card is in use.
                if (1 == capacity)
                {
                    wk = FindKeywordByHtmlText(wr.ResponseString, "var gsSdMode =");
                    if (true == string.IsNullOrEmpty(wk))
                    {
                        return (int)CamCtrl.eErrorCode.eSDCardJpegResolutionNG;
                    }
                    // A mode containing "local", in any case, makes the resolution value decide; a
                    // value of 320 returns eSDCardJpegResolutionErr.
                    if (0 <= wk.IndexOf("local", StringComparison.CurrentCultureIgnoreCase))
                    {
                        wk = FindKeywordByHtmlText(wr.ResponseString, "var sResolution =");
                        if (true == string.IsNullOrEmpty(wk))
                        {
                            return (int)CamCtrl.eErrorCode.eSDCardJpegResolutionNG;
                        }
                        wk = (wk.Replace(";", string.Empty));
                        wk = (wk.Replace("\"", string.Empty));
                        int localCapacity = 0;
                        int.TryParse(wk, out localCapacity);
                        // TryParse leaves 0 for unreadable text, so only an exact 320 blocks the
                        // change.
                        if (320 == localCapacity)
                        {
                            return (int)CamCtrl.eErrorCode.eSDCardJpegResolutionErr;
                        }
                    }
                }

                // The timer FTP page is checked next; its resolution matters only when iTimerCtr
                // is 1.
                wr = m_Protocol.HttpGet("/admin/setup_tcftp.html", ProtocolHttp.ResponseTypes.String);
                if (false == m_Protocol.IsSuccess(wr.StatusCode))
                {
                    throw new AdminConsoleException(wr.StatusCode);//通信に失敗
                }
                wk = FindKeywordByHtmlText(wr.ResponseString, "var iTimerCtr =");
                if (true == string.IsNullOrEmpty(wk))
                {
                    return (int)CamCtrl.eErrorCode.eSDCardJpegResolutionNG;
                }
                wk = wk.Replace(";", string.Empty);
                wk = wk.Replace("\"", string.Empty);
                int new_timerCtr = 0;
                int.TryParse(wk, out new_timerCtr);
                // A timer value of 1 with a resolution of 320 blocks the change.
                if (1 == new_timerCtr)
                {
                    wk = FindKeywordByHtmlText(wr.ResponseString, "var iResolution =");
                    if (true == string.IsNullOrEmpty(wk))
                    {
                        return (int)CamCtrl.eErrorCode.eSDCardJpegResolutionNG;
                    }
                    wk = wk.Replace(";", string.Empty);
                    wk = wk.Replace("\"", string.Empty);
                    int new_timerReso = 0;
                    int.TryParse(wk, out new_timerReso);
                    if (320 == new_timerReso)
                    {
                        return (int)CamCtrl.eErrorCode.eSDCardJpegResolutionErr;
                    }
                }

                // The alarm settings are read from /cgi-bin/get_alarm, and an FTP alarm of 1 with
                // a resolution of 320 blocks the change.
                wr = m_Protocol.HttpGet("/cgi-bin/get_alarm", ProtocolHttp.ResponseTypes.String);
                if (false == m_Protocol.IsSuccess(wr.StatusCode))
                {
                    throw new AdminConsoleException(wr.StatusCode);//通信に失敗
                }
                wk = FindKeywordByHtmlText(wr.ResponseString, "var iFtpAlarm =");
                if (true == string.IsNullOrEmpty(wk))
                {
                    return (int)CamCtrl.eErrorCode.eSDCardJpegResolutionNG;
                }
                wk = wk.Replace(";", string.Empty);
                wk = wk.Replace("\"", string.Empty);
                int new_ftpAlarm = 0;
                int.TryParse(wk, out new_ftpAlarm);
                // Only an FTP alarm value of exactly 1 leads to the resolution check.
                if (1 == new_ftpAlarm)
                {
                    wk = FindKeywordByHtmlText(wr.ResponseString, "var sResolution =");
                    if (true == string.IsNullOrEmpty(wk))
                    {
                        return (int)CamCtrl.eErrorCode.eSDCardJpegResolutionNG;
                    }
                    wk = wk.Replace(";", string.Empty);
                    wk = wk.Replace("\"", string.Empty);
                    int new_ftpReso = 0;
                    int.TryParse(wk, out new_ftpReso);
                    if (320 == new_ftpReso)
                    {
                        return (int)CamCtrl.eErrorCode.eSDCardJpegResolutionErr;
                    }
                }

                // The system page is checked last; a priority of 1 combined with a kind containing
                // "jpeg" blocks the change.
                wr = m_Protocol.HttpGet("/admin/setup_system.html", ProtocolHttp.ResponseTypes.String);
                if (false == m_Protocol.IsSuccess(wr.StatusCode))
                {
                    throw new AdminConsoleException(wr.StatusCode);//通信に失敗
                }
                wk = FindKeywordByHtmlText(wr.ResponseString, "var sPriority =");
                if (true == string.IsNullOrEmpty(wk))
                {
                    return (int)CamCtrl.eErrorCode.eSDCardJpegResolutionNG;
                }
                wk = wk.Replace(";", string.Empty);
                wk = wk.Replace("\"", string.Empty);
                int new_priority = 0;
                int.TryParse(wk, out new_priority);
                // Only a priority value of exactly 1 leads to the kind check.
                if (1 == new_priority)
                {
                    wk = FindKeywordByHtmlText(wr.ResponseString, "var skind =");
                    if (true == string.IsNullOrEmpty(wk))
                    {
                        return (int)CamCtrl.eErrorCode.eSDCardJpegResolutionNG;
                    }
                    // The match ignores case, so "JPEG" and "jpeg" both block the change.
                    if (0 <= wk.IndexOf("jpeg", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return (int)CamCtrl.eErrorCode.eSDCardJpegResolutionErr;
                    }
                }
            }

            // /cgi-bin/set_resolution
            string parms = string.Empty;
            // The JPEG resolution parameter is built with a fixed value of 1, whatever the chosen
            // capture mode; a non-zero result from CreateCGIParm is returned at once.
            int ret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegResolution, 1, ref parms);
            if (0 != ret)
            {
                return ret;
            }
            CGIText cgiText = new CGIText();
            // The resolution CGI is added before the capture mode CGI, so the camera receives them
            // in that order.
            cgiText.CGIName = GetCgiName(eCGIKinds.CamCgiJpeg);
            cgiText.CGIParm = parms;
            strCGITexts.Add(cgiText);
            // /admin/image_mode.cgi
            parms = string.Empty;
            // The capture mode parameter takes the chosen mode value as read from the property
            // object.
            ret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode, new_image, ref parms);
            if (0 != ret)
            {
                return ret;
            }
            cgiText = new CGIText();
            cgiText.CGIName = GetCgiName(eCGIKinds.CamCgiImageCaptureMode);
            cgiText.CGIParm = parms;
            // Two CGI texts are added on success, the resolution first and then the capture mode.
            strCGITexts.Add(cgiText);
            // 画像合成はない

            return 0;
        }


        /// <summary>
        ///動体検知のパラメータを生成する
        /// </summary>
        /// <param name="deviceProperty">デバイスプロパティ</param>
        /// <param name="strCGITexts">CGI情報が格納される</param>
        /// <returns>0:Success Another=Failed</returns>
        protected override int CreateCgiTextVmdArea(Lorvolin.Bus.AdminConsole.AcDocument.SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // A local that always holds true, used only in the support checks below.
            bool True = true;
            string parms = null;
            Lorvolin.Bus.AdminConsole.AcDocument.PropCamera camProp = (Lorvolin.Bus.AdminConsole.AcDocument.PropCamera)deviceProperty;
            // アップロード対象外ならここで終了する
            if (false == camProp.UploadTargetFlag[(int)CamCtrl.eCamParamKinds.CamParmVmdEnable])
            {
                // Nothing is built when the enable flag is not marked for upload.
                return 0;
            }
            // VMD設定項目 動体検知を操作するかどうか
            if (false == (bool)camProp.GetValue((int)CamCtrl.eCamParamKinds.CamParmVmdEnable))
            {
                // When motion detection is off, no CGI text is produced at all, not even one that
                // turns it off.
                return 0;
            }

            parms = null;
            // Gathers every parameter string for the single set_vmdarea request built at the end.
            List<string> parmList = new List<string>();
            // VMD領域
            int max = camProp.GetMaximumPropertyItemCount((int)CamCtrl.eCamParamKinds.CamParmVmdAreaUlx);
            if (True == camProp.IsSupportProperty(camProp.ModelNo, (int)CamCtrl.eCamParamKinds.CamParmVmdAreaUlx))
            {
                parms = null;
                if (0 < max)
                {
                    // i is the 1-based area number in the parameter while i - 1 is the index read:
                    // i = 1 reads element 0 and emits area 1 values.
                    for (int i = 1; i <= max; ++i)//ｱｸﾃｨﾌﾞ数
                    {
                        // An area with no value is skipped, and the numbering of the next areas
                        // does not change.
                        object obj = camProp.GetValue((int)CamCtrl.eCamParamKinds.CamParmVmdAreaUlx, i - 1);
                        if (null != obj)//ｱｸﾃｨﾌﾞ数が取得できてるなら
                        {
                            Lorvolin.Bus.AdminConsole.AcDocument.AlarmVmdArea vmdArea = (Lorvolin.Bus.AdminConsole.AcDocument.AlarmVmdArea)obj;
                            // Coordinates are added in the order top-left X, top-left Y,
                            // bottom-right X, bottom-right Y; any failure returns its code and no
                            // CGI text is added.
                            int lret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric, i, vmdArea.PosTopLeft.X, ref parms);
                            if (0 != lret)
                            { return lret; }
                            parmList.Add(parms);
                            lret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric, i, vmdArea.PosTopLeft.Y, ref parms);
                            if (0 != lret)
                            { return lret; }
                            parmList.Add(parms);
                            lret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric, i, vmdArea.PosBottomRight.X, ref parms);
                            if (0 != lret)
                            { return lret; }
                            parmList.Add(parms);
                            lret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric, i, vmdArea.PosBottomRight.Y, ref parms);
                            if (0 != lret)
                            { return lret; }
                            // After the last coordinate of an area is added, the loop moves to the
                            // next area.
                            parmList.Add(parms);
                        }
                    }
                }
            }
            // アラーム(No. 1 - 動作)
            if (True == camProp.IsSupportProperty(camProp.ModelNo, (int)CamCtrl.eCamParamKinds.CamParmVmdState))
            {
                parms = null;
                int cnt = 0;
                if (0 < max)
                {
                    // The do-while is guarded by max above zero, so cnt runs from 0 to max - 1 and
                    // the area number passed is cnt + 1.
                    do
                    {
                        object obj = camProp.GetValue((int)CamCtrl.eCamParamKinds.CamParmVmdState, cnt);
                        if (null != obj)
                        {
                            // The boolean state is sent as 1 for true and 0 for false.
                            int lret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdState, DeviceCtrl.eValueKinds.eValNumeric, cnt + 1, (((bool)obj) ? 1 : 0), ref parms);
                            if (0 != lret)
                            { return lret; }
                            parmList.Add(parms);
                        }
                        ++cnt;
                    } while (cnt < max);//ここで処理するのはアクティブ数まで
                }
                // VMD検知感度
                if (True == camProp.IsSupportProperty(camProp.ModelNo, (int)CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive))
                {
                    // Sensitivity is read only when the state property is supported, and only its
                    // element 0 is used.
                    object obj = camProp.GetValue((int)CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive, 0);
                    if (null != obj)
                    {
                        parms = null;
                        int lret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive, (int)obj, ref parms);
                        if (0 != lret)
                        { return lret; }
                        parmList.Add(parms);
                    }
                }
            }
            // リターンCGI用
            CGIText cgiText = new CGIText();
            // One CGI text is always added once past the enable checks, even when no parameters
            // were collected.
            cgiText.CGIName = GetCgiName(eCGIKinds.CamCgiVmdArea);
            cgiText.CGIParm = CombainCGIParms(parmList);
            strCGITexts.Add(cgiText);

            // Failures inside return their own codes earlier; reaching this point means the text
            // was built.
            return 0;
        }

        /// <summary>
        /// mpeg設定のCGI名・パラメータ名をH264用に変更
        /// </summary>
        private void ChangeToMpegH264CGI()
        {
            // Overwrites entries 8 and 9 of the inherited CGI name table on this instance; every
            // later MPEG upload from this object uses these names.
            m_CgiNameTable[8] = "set_h264";
            m_CgiNameTable[9] = "set_h264_2";

            // Replaces the MPEG parameter formats with h264_ names; the {0} placeholder is still
            // filled by the parameter builder later.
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
        # endregion
    }
}
