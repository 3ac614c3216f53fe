/*
 * Controls one camera model through its HTTP CGI interface and its FTP server, reusing the
 * CamCtrlNP502 behaviour and replacing only the model-specific steps. Set-data text is parsed by
 * Setdata1ParamToUpload and Setdata2ParamToUpload into parallel arrays holding an HTTP method
 * flag, a CGI path and a parameter string. UploadSetdata1 and UploadSetdata2 then send those
 * entries one by one and stop at the first failure. UploadFTPInfo writes a setup file to a local
 * staging folder, uploads it over FTP and waits for the reboot, while GetFTPInfo downloads a file
 * from the camera. Both FTP methods open the camera's FTP port over HTTP when they had to fetch
 * the network info themselves, and close it again afterwards. The CGI-text builders adjust the
 * shared tables m_CgiNameTable, m_UploadCgiParmNameTable and m_DeviceValTable before, or instead
 * of, calling the base builders.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.IO;
using System.Text;
using System.Threading;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// i−PROカメラ SF334の制御用クラス
    /// </summary>
    public class CamCtrlSF334 : CamCtrlNP502
    {
        #region 戻り値コード
        /// <summary>
        /// Detail codes: most are merged with a lower-level result by DeviceCtrl.MakeDllRetCode.
        /// RET_DATA_IS_NULL and RET_RESOLUTION_IN_USE are returned on their own by
        /// CreateCgiTextJpegImageCaptureMode, and RET_CANCEL becomes the detail part of the result
        /// WaitForReboot returns on abort.
        /// </summary>
        private const int RET_GET_FAILURE = 5007;                   // 取得失敗
        private const int RET_EXCEPTION_FAILURE = 5006;             // 処理失敗
        private const int RET_FTP_CONNECT_FAILURE = 5009;           // FTP接続失敗
        private const int RET_OPEN_PORT_FAILURE = 5011;             // ポートオープン失敗
        private const int RET_CLOSE_PORT_FAILURE = 5012;            // ポートクローズ失敗
        private const int RET_CHANGE_DIRECTORY_FAILURE = 5013;      // FTPフォルダ移動失敗
        private const int RET_CANCEL = 5061;                        // 中断
        private const int RET_SETUPFILE_UPLOAD_FAILURE = 7046;      // セットアップファイルアップロード失敗
        private const int RET_NETWORKINFO_FAILURE = 7047;           // カメラNW情報取得失敗
        private const int RET_DATA_IS_NULL = 16;                    // 取得データなし
        private const int RET_RESOLUTION_IN_USE = 17;               // 他の機能が解像度を使用中
        #endregion

        #region カメラ画質のCGIパラメータ名の対応表  部分値はCGIパラメータの順（変更しないこと）

        // カメラ部分画質のCGIパラメータ名の対応表
        private static string[] IMAGE_ADJUST_334_TBL = {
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
        /// CGI parameter names that match IMAGE_ADJUST_334_TBL index for index: the key found at
        /// position i in the set data is sent as "name[i]=value", so both arrays must keep the same
        /// length (16) and the same order. The "BW," key keeps its trailing comma so that it
        /// matches only the black/white switch line and not the BWLEVEL or BWTIME lines.
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_334_TBL = {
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

        /// <summary>
        /// Privacy-zone keys searched for in the set data: the upper-left and bottom-right corners
        /// of two zones, then the mode of each zone. There are ten entries, paired by index with
        /// PRIVACYMODE_PARAM_334_TBL.
        /// </summary>
        private static string[] PRIVACYMODE_334_TBL = {
            "PRVULX1",
            "PRVULY1",
            "PRVBRX1",
            "PRVBRY1",
            "PRVULX2",
            "PRVULY2",
            "PRVBRX2",
            "PRVBRY2",
            "PRVMODE1",
            "PRVMODE2" };
        /// <summary>
        /// Parameter names sent to the privacymode CGI, one for each key of PRIVACYMODE_334_TBL at
        /// the same index; reordering either table pairs a value with the wrong name.
        /// </summary>
        private static string[] PRIVACYMODE_PARAM_334_TBL = {
            "area1_ulx" ,
            "area1_uly" ,
            "area1_brx" ,
            "area1_bry" ,
            "area2_ulx" ,
            "area2_uly" ,		
            "area2_brx" ,
            "area2_bry" ,		
            "zone1_display" ,
            "zone2_display" };

        /// <summary>
        /// Motion-detection keys: four corner values for each of four areas, then the keys mapped
        /// to per-area threshold, state and sensitivity, and one final key. There are 29 entries,
        /// paired by index with VMDAREA_PARAM_334_TBL.
        /// </summary>
        private static string[] VMDAREA_334_TBL = {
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
            "VMDLIGHTC" };

        /// <summary>
        /// Names sent to set_vmdarea, in the same order as VMDAREA_334_TBL; both tables must stay
        /// 29 entries long.
        /// </summary>
        private static string[] VMDAREA_PARAM_334_TBL = {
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
            "suspend_ld"   };

        #endregion

        /// <summary>カメラ機種コードを取得する。AcCommon.DistributeSetting.ModelType参照</summary>
        public override int ModelNo
        {
            // Fixed model code reported for this class.
            get { return 50; }
        }

        /// <summary>現在のセットアップファイル名を取得する。 </summary>
        public string CurSetupFileName { get { return m_CurSetupFileName; } }


        /// <summary>
        /// Folder on the camera's FTP server that UploadFTPInfo changes into before uploading; the
        /// constructor sets it to C:\.
        /// </summary>
        protected string m_SetupFolerName; // セットアップファイルフォルダー   
        /// <summary>セットアップファイル用フォルダー名を取得する。 </summary>
        public string SetupFolerName { get { return m_SetupFolerName; } }

        /// <summary>
        /// Name used both for the local staging file and for the remote file in UploadFTPInfo.
        /// </summary>
        protected string m_NewSetupFileName;  // 新規セットアップファイル名   
        /// <summary>新規セットアップファイル名を取得する。 </summary>
        public string NewSetupFileName { get { return m_NewSetupFileName; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlSF334()
            : base()
        {
            m_NewSetupFileName = "sp306setup.dat";   // 新規セットアップファイル名（これしか上げられない）
            m_SetupFolerName = "C:\\";
        }

        /// <summary>
        /// セットアップファイルを取得する。
        /// </summary>
        /// <param name="ipAddr">IPアドレス。</param>
        /// <param name="strWinSavePath">取得したセットアップファイルを保存するフォルダ。</param>
        /// <returns></returns>
        /// <remarks>１回しか呼び出さないので、カメラNW情報はこの中でダウンロードする。</remarks>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            // The local file name defaults to the current setup file name in m_CurSetupFileName.
            // The work is done by the four-argument overload, with false as its last argument.
            string strWinSaveFileName = m_CurSetupFileName;

            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }

        /// <summary>
        ///  新設　ダウンロードしたファイルの属性が単にファイル所有者のみの読み込み属性が付与されるため、移動先での削除を防ぐためファイル名を変更可能とした
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="strWinSavePath"></param>
        /// <param name="strWinSaveFileName"></param>
        /// <returns></returns>
        /// <remarks>１回しか呼び出さないので、カメラNW情報はこの中でダウンロードする</remarks>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            // Same forwarding as the two-argument overload, except that the caller chooses the
            // local file name.
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }

        /// <summary>
        /// サイズ付き付加情報を設定（付加情報1）
        /// </summary>
        /// <param name="ipAddr">カメラのIPアドレス</param>
        /// <param name="strSetData">送信データ</param>
        /// <returns></returns>
        public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
        {
            // Pre-set to complete, but every path below assigns it again before the return.
            int nRet = DeviceCtrl.cAcRetComplete;

            // Start time for the elapsed-seconds trace written at Bailout.
            DateTime StaTime = DateTime.Now;

            // Stays "NG" unless the final code counts as a success.
            string sMsg = "NG";
            string sCGIparm1;

            string[] strCGIName = null;
            string[] strCGIParm = null;

            // Kept only so that the catch blocks can pass them to WriteAppLog.
            AdminConsoleException LastWorkAppExcptn = null;
            Exception LastWorkExcptn = null;

            try
            {
                int[] iCGIhttpMethod = null;
                // A parsing failure is rethrown as an exception, so the AdminConsoleException
                // handler below returns its code unchanged.
                nRet = Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
                if (!DeviceCtrl.IsSuccess(nRet))
                {
                    throw new AdminConsoleException(nRet);
                }

                string strAdminPassword = m_strAdminPassword;
                string strAdminUserName = m_strAdminUserName;
                int nHttpPortNo = m_nHttpPortNo;
                // One client, built from the admin user name, password and HTTP port fields,
                // serves every request in the loop.
                ProtocolHttp http = new ProtocolHttp(ipAddr, nHttpPortNo, strAdminUserName, strAdminPassword);

                // A null name array sends nothing, and the call still ends in success.
                int MAX_CNT = (null == strCGIName) ? 0 : strCGIName.Length;
                for (int Idx = 0; Idx < MAX_CNT; Idx++)
                {
                    // Flag 1 sends a POST carrying the parameter string; any other flag sends a
                    // GET with the parameters appended to the path. Setdata1ParamToUpload only
                    // ever queues flag 1.
                    if (1 == iCGIhttpMethod[Idx])
                    {
                        int nHttpCode = -1;
                        string strStatusDescription = string.Empty;
                        nRet = http.HttpPost(strCGIName[Idx], string.Empty, strCGIParm[Idx], ref nHttpCode, ref strStatusDescription);
                        if (!http.IsSuccess(nRet))
                        {
                            // Upload全体エラーログ書込
                            AcCommon.SharedInstance.AppLog.Write(String.Format(null, "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", http.UriText, strCGIName[Idx], strCGIParm[Idx], nHttpCode, strStatusDescription, http.LastOsError));

                            // The first failed request ends the loop, so later CGIs are not sent.
                            // The result pairs RET_EXCEPTION_FAILURE with the protocol layer's
                            // return code.
                            nRet = DeviceCtrl.MakeDllRetCode(RET_EXCEPTION_FAILURE, nRet);
                            goto Bailout;
                        }
                    }
                    else
                    {
                        // For example, "/cgi-bin/privacymode" with "area1_ulx=10" becomes
                        // "/cgi-bin/privacymode?area1_ulx=10".
                        sCGIparm1 = String.Format(null, "{0}?{1}", strCGIName[Idx], strCGIParm[Idx]);
                        WebResult wResult = http.HttpGet(sCGIparm1, StdProtocolCommon.ResponseTypes.FullText);
                        if (!http.IsSuccess(wResult.StatusCode))
                        {
                            // Upload全体エラーログ書込
                            AcCommon.SharedInstance.AppLog.Write(String.Format(null, "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", http.UriText, strCGIName[Idx], strCGIParm[Idx], wResult.StatusCode, wResult.ResponseString, http.LastOsError));

                            // For a GET, the detail part is the HTTP status taken from WebResult
                            // rather than a protocol return code.
                            nRet = DeviceCtrl.MakeDllRetCode(RET_EXCEPTION_FAILURE, wResult.StatusCode);
                            goto Bailout;
                        }
                    }
                }

                // Reached only after every queued request has succeeded.
                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.cAcRetComplete, DeviceCtrl.cAcRetComplete);
            }
            catch (AdminConsoleException Ex1)
            {
                LastWorkAppExcptn = Ex1;
                WriteAppLog(LastWorkAppExcptn);

                // Errors raised as AdminConsoleException keep their own code.
                nRet = LastWorkAppExcptn.ErrorCode;
                goto Bailout;
            }
            catch (Exception Ex2)
            {
                LastWorkExcptn = Ex2;
                WriteAppLog(LastWorkExcptn);

                // Any other exception is reported as RET_EXCEPTION_FAILURE with the
                // anonymous-exception detail.
                nRet = DeviceCtrl.MakeDllRetCode(RET_EXCEPTION_FAILURE, DeviceCtrl.cAcRetAnonymousException);
                goto Bailout;
            }

        // Every path ends here; this block only writes the elapsed time and OK/NG to the debugger
        // output.
        Bailout:
            if (DeviceCtrl.IsSuccess(nRet))
            {
                sMsg = "OK";
            }

            TimeSpan lapTimespan = (DateTime.Now - StaTime);           // 所要時間
            System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                lapTimespan.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), sMsg));
            return (nRet);
        }

        /// <summary>
        /// FTPサーバー設定情報設定
        /// </summary>
        /// <param name="ipAddr">カメラのIPアドレス</param>
        /// <param name="getsyscfgData">FTPサーバー設定情報取得で取得したデータ</param>
        /// <param name="strFileDataAll">動的デバイスプロパティを変換したcgi設定用文字列</param>
        /// <param name="camNwInfo">カメラ側ネットワーク情報</param>
        /// <returns></returns>
        /// <remarks>i-PROカメラ(SF306)との違いはセットアップファイルの上げ先のみ</remarks>
        public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            int nRet = DeviceCtrl.cAcRetComplete;

            // True only when this method had to fetch the network info itself. Only then does
            // Bailout consider closing the FTP port, so a caller that passes camNwInfo keeps
            // control of the port.
            bool bOpendPortByUs = false;
            AdminConsoleException LastWorkAppExcptn = null;
            Exception LastWorkExcptn = null;

            // Declared outside the try so that Bailout can disconnect a session left open by an
            // exception.
            ProtocolFtpExt ftporg = null;

            string strAdminPassword = m_strAdminPassword;
            string strAdminUserName = m_strAdminUserName;
            int nHttpPortNo = m_nHttpPortNo;
            // Used only to download the network info and to open and close the FTP port; the file
            // itself goes over FTP.
            ProtocolHttp http = new ProtocolHttp(ipAddr, nHttpPortNo, strAdminUserName, strAdminPassword);
            
            string strFileName = string.Empty;
            string sFolderName = String.Empty;

            DateTime StaTimeSF334FTP = System.DateTime.Now;			// 所要時間取得用
            try
            {
                object[] aryLogArgs = { };
                // Local staging folder: the data path plus a subfolder named by ConvertIp.ToString
                // of the camera's address bytes.
                sFolderName = String.Format(
                     AcCommon.SharedInstance.DataPath + @"\" + ConvertIp.ToString(ipAddr.GetAddressBytes()), aryLogArgs);

                // Created when absent so the staging file can be written; Bailout removes it again
                // if it ends up empty.
                if (!Directory.Exists(sFolderName))
                {
                    Directory.CreateDirectory(sFolderName);
                }

                object[] aryLogArgs2 = { };
                // Staging file path: the folder, a backslash, then NewSetupFileName.
                strFileName = sFolderName + String.Format(@"\" + NewSetupFileName, aryLogArgs2);

                // An existing staging file is uploaded as it is, and getsyscfgData is not written
                // to it. A new file receives the bytes one at a time, and null data gives an empty
                // file.
                if (!File.Exists(strFileName))
                {
                    FileStream filestream = new FileStream(strFileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
                    if(null!=getsyscfgData)
                    {
                        for (int Idx = 0; Idx < getsyscfgData.Length; Idx++)
                        {
                            filestream.WriteByte(getsyscfgData[Idx]);
                        }
                    }
                    // The stream is closed before the upload reads the file.
                    filestream.Close();
                }

                // Without caller-supplied network info, the info is downloaded here. If the camera
                // reports FTP as not reachable, the FTP port is opened over HTTP first.
                if (camNwInfo == null)
                {
                    bOpendPortByUs = true;
                    camNwInfo = new CamNetworkInfo();
                    nRet = camNwInfo.DownloadNetworkInfo(http);
                    if (!DeviceCtrl.IsSuccess(nRet))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(RET_NETWORKINFO_FAILURE, nRet));
                    }

                    if (!camNwInfo.CanAccessFtp)
                    {
                        nRet = OpenPort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                        if (!DeviceCtrl.IsSuccess(nRet))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(RET_OPEN_PORT_FAILURE, nRet));
                        }
                    }
                }

                // The FTP session uses the FtpPortNo, AdminUserName and AdminPassword properties
                // rather than the m_ fields read for HTTP.
                ftporg = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);

                nRet = ftporg.Connect();
                if (!ftporg.IsSuccess(nRet))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(RET_FTP_CONNECT_FAILURE, nRet));
                }

                //サーバ設定　デフォルトフォルダがある
                nRet = ftporg.ChangeDirectory(SetupFolerName);
                // A failed change of folder aborts with RET_CHANGE_DIRECTORY_FAILURE, except when
                // the reply is cReceived_NotAvaiable.
                if (!ftporg.IsSuccess(nRet))
                {
                    if (ProtocolFtpExt.cReceived_NotAvaiable != nRet)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(RET_CHANGE_DIRECTORY_FAILURE, nRet));
                    }
                    ftporg.Disconnect();
                }

                //↑を使っているのは、i-PROカメラのうち、使用フォルダ名が固定のものと、NASとして使うサーバからみた時に異なるフォルダになっているものがあるため上記が必要になっている。
                nRet = ftporg.UploadFile(strFileName, NewSetupFileName);
                // On failure the IP and code are logged and the session is dropped. If FTP was not
                // reachable, the port is closed before RET_SETUPFILE_UPLOAD_FAILURE is returned.
                // camNwInfo cannot be null here: either the caller supplied it or it was created
                // above.
                if (!ftporg.IsSuccess(nRet))
                {
                    // Uploadエラーログ書込
                    object[] aryLogArgs1 = { ConvertIp.ToString(ipAddr.GetAddressBytes()), nRet };
                    AcCommon.SharedInstance.AppLog.Write(String.Format(null, "Err: Upload the setup file. IP:{0:s} ret:={1:d}", aryLogArgs1));

                    ftporg.Disconnect();
                    if (!camNwInfo.CanAccessFtp)
                    {
                        ClosePort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                    }
                    nRet = DeviceCtrl.MakeDllRetCode(RET_SETUPFILE_UPLOAD_FAILURE, nRet);
                    goto Bailout;
                }
                ftporg.Disconnect();

                // A successful upload is followed by the reboot wait: sixty one-second sleeps, cut
                // short if m_IsAbort is set, then the base wait.
                WaitForReboot();

                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.cAcRetComplete, DeviceCtrl.cAcRetComplete);
            }
            catch (AdminConsoleException Ex1)
            {
                LastWorkAppExcptn = Ex1;
                WriteAppLog(LastWorkAppExcptn);

                nRet = LastWorkAppExcptn.ErrorCode;
                goto Bailout;
            }
            catch (Exception Ex2)
            {
                LastWorkExcptn = Ex2;
                WriteAppLog(LastWorkExcptn);

                nRet = DeviceCtrl.MakeDllRetCode(RET_EXCEPTION_FAILURE, DeviceCtrl.cAcRetAnonymousException);
                goto Bailout;
            }
        Bailout:
            {
                // This cleanup runs on every path, starting with closing any FTP session an
                // exception left open.
                if (null != ftporg && ftporg.IsConnected)
                {
                    ftporg.Disconnect();
                }

                // The port is closed only when three conditions hold: this method fetched the
                // network info, FTP was reported unreachable, and slot 1 of m_OpenedPortStateArry
                // is true. A failed close replaces nRet with RET_CLOSE_PORT_FAILURE, even after a
                // successful upload.
                if (bOpendPortByUs == true && null != camNwInfo)
                {
                    if (!camNwInfo.CanAccessFtp)
                    {
                        bool SpecifiedPortState = m_OpenedPortStateArry[1];           // Closeの必要チェック用
                        if (true == SpecifiedPortState)
                        {
                            int nClosePortRetCode = ClosePort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);

                            if (!DeviceCtrl.IsSuccess(nClosePortRetCode))
                            {
                                nRet = DeviceCtrl.MakeDllRetCode(RET_CLOSE_PORT_FAILURE, nClosePortRetCode);
                            }
                        }
                    }
                }

                // The staging file is deleted whether or not the upload worked, including a file
                // that already existed before the call. Its folder is removed only when nothing
                // else is left in it.
                if (!string.IsNullOrEmpty(strFileName) && File.Exists(strFileName))
                {
                    File.Delete(strFileName);
                    if (Directory.Exists(sFolderName) && Directory.GetFileSystemEntries(sFolderName).Length == 0)  // フォルダが存在すれば
                    {
                        Directory.Delete(sFolderName);  // フォルダを削除
                    }
                }

                string status;
                if (DeviceCtrl.IsSuccess(nRet))
                {
                    status = "OK";
                }
                else
                {
                    status = "NG";
                }

                TimeSpan lapTimeSf334FTP = (DateTime.Now - StaTimeSF334FTP);
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    lapTimeSf334FTP.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), status));
            }
            return (nRet);
        }


        /// <summary>
        /// サイズ付き付加情報を設定（付加情報２）
        /// </summary>
        /// <param name="ipAddr">カメラのIPアドレス</param>
        /// <param name="strSetData">送信データ</param>
        /// <param name="camNwInfo">カメラ側ネットワーク情報</param>
        /// <returns></returns>
        /// <remarks>i-PROカメラ(SF306)との違いはセットアップファイルの上げ先のみ</remarks>
        public override int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
            int nRet = DeviceCtrl.cAcRetComplete;

            DateTime StaTime = DateTime.Now;
            string sMsg = "NG";
            string sCGIparm1;

            string[] strCGIName = null;
            string[] strCGIParm = null;

            AdminConsoleException LastWorkAppExcptn = null;
            Exception LastWorkExcptn = null;

            try
            {
                int[] iCGIhttpMethod = null;

                bool[] breboot = null;      // true: 再起動あり
                // camNwInfo is passed to the parser so that the link-speed CGI is queued only when
                // the new value differs from the camera's current speed.
                nRet = Setdata2ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm, ref breboot, camNwInfo);
                if (!DeviceCtrl.IsSuccess(nRet))
                {
                    throw new AdminConsoleException(nRet);
                }

                string strAdminPassword = m_strAdminPassword;
                string strAdminUserName = m_strAdminUserName;
                int nHttpPortNo = m_nHttpPortNo;
                ProtocolHttp http = new ProtocolHttp(ipAddr, nHttpPortNo, strAdminUserName, strAdminPassword);

                // When the parser queues nothing, it leaves the arrays as they were passed in
                // (null here), so this guard skips the loop and the call succeeds.
                int MAX_CNT = (null == strCGIName) ? 0 : strCGIName.Length;
                for (int Idx = 0; Idx < MAX_CNT; Idx++)
                {
                    // Same POST/GET choice as in UploadSetdata1; this parser also only queues flag
                    // 1.
                    if (1 == iCGIhttpMethod[Idx])
                    {
                        int nHttpCode = -1;
                        string strStatusDescription = string.Empty;
                        nRet = http.HttpPost(strCGIName[Idx], string.Empty, strCGIParm[Idx], ref nHttpCode, ref strStatusDescription);
                        if (!http.IsSuccess(nRet))
                        {
                            // Upload全体エラーログ書込
                            AcCommon.SharedInstance.AppLog.Write(String.Format(null, "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", http.UriText, strCGIName[Idx], strCGIParm[Idx], nHttpCode, strStatusDescription, http.LastOsError));

                            nRet = DeviceCtrl.MakeDllRetCode(RET_EXCEPTION_FAILURE, nRet);
                            goto Bailout;
                        }
                        // breboot is filled alongside the names, one flag per entry. A flagged
                        // entry, which is the speed change, is followed by the reboot wait before
                        // the next request goes out.
                        if (true == breboot[Idx])
                        {
                            WaitForReboot();
                        }

                    }
                    else
                    {
                        sCGIparm1 = String.Format(null, "{0}?{1}", strCGIName[Idx], strCGIParm[Idx]);
                        WebResult wResult = http.HttpGet(sCGIparm1, StdProtocolCommon.ResponseTypes.FullText);
                        if (!http.IsSuccess(wResult.StatusCode))
                        {
                            // Upload全体エラーログ書込
                            AcCommon.SharedInstance.AppLog.Write(String.Format(null, "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", http.UriText, strCGIName[Idx], strCGIParm[Idx], wResult.StatusCode, wResult.ResponseString, http.LastOsError));

                            nRet = DeviceCtrl.MakeDllRetCode(RET_EXCEPTION_FAILURE, wResult.StatusCode);
                            goto Bailout;
                        }
                        // A flagged GET entry is also followed by the reboot wait.
                        if (true == breboot[Idx])
                        {

                            WaitForReboot();
                        }

                    }
                }

                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.cAcRetComplete, DeviceCtrl.cAcRetComplete);
            }
            catch (AdminConsoleException Ex1)
            {
                LastWorkAppExcptn = Ex1;
                WriteAppLog(LastWorkAppExcptn);

                nRet = LastWorkAppExcptn.ErrorCode;
                goto Bailout;
            }
            catch (Exception Ex2)
            {
                LastWorkExcptn = Ex2;
                WriteAppLog(LastWorkExcptn);

                nRet = DeviceCtrl.MakeDllRetCode(RET_EXCEPTION_FAILURE, DeviceCtrl.cAcRetAnonymousException);
                goto Bailout;
            }

        Bailout:
            if (DeviceCtrl.IsSuccess(nRet))
            {
                sMsg = "OK";
            }

            TimeSpan lapTimespan = (DateTime.Now - StaTime);           // 所要時間
            System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                lapTimespan.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), sMsg));
            return (nRet);
        }

        /// <summary>
        /// カメラのファームアップデート完了を待つ処理
        /// </summary>
        /// <param name="iPAddress">カメラのIPアドレス</param>
        /// <param name="httpPortNo">カメラのポート番号</param>
        /// <param name="userName">管理者権限ユーザ名</param>
        /// <param name="password">管理者権限パスワード</param>
        /// <returns></returns>
        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            // 他の機種の再起動待ちは5秒で実施していますが、SF334は60秒の固定で実施 
            Thread.Sleep(60000);    // 60000ミリ秒 = 60秒間待ちます。

            // The sixty-second sleep above cannot be interrupted by m_IsAbort. Only after it does
            // the base wait run, with the same address, port and credentials.
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }

        /// <summary>
        /// カメラ機器の再起動完了を待つ処理
        /// </summary>
        /// <returns></returns>
        /// <remarks>SF334は再起動時間が異なるので、1秒の待ちを60回行ってから基本の再起動待ちを行う。</remarks>
        protected override int WaitForReboot()
        {
            // Runs sixty rounds of a one-second sleep and checks m_IsAbort before each one, so an
            // abort is noticed within about a second. For example, an abort raised during the
            // tenth sleep is seen at the next check, and the method returns after about 10 s.
            int nWaitCount = 0;
            do
            {
                if (m_IsAbort == true)
                {
                    Debug.WriteLine("再起動待ち中断(i-PROカメラ:SF334)");
                    // The abort result pairs the complete code with RET_CANCEL as its detail, and
                    // the base wait is skipped.
                    return DeviceCtrl.MakeDllRetCode(DeviceCtrl.cAcRetComplete, RET_CANCEL);
                }

                Thread.Sleep(1000);  // 1000ミリ秒 = 1秒間待ちます。

                ++nWaitCount;
            }
            while (nWaitCount < 60);

            // After the full sixty seconds, the base wait still runs.
            return base.WaitForReboot();
        }

        /// <summary>SF334専用CGIパラメータ名テーブルを作成する</summary>        
        protected override void CreateCgiParameterNameTable()
        {
            // Adds nothing to the table the base builds.
            base.CreateCgiParameterNameTable();

        }

        protected override void CreateUploadCgiSequence()
        {
            // The base sequence is built first; the loop below then removes entries of
            // m_CgiCamGroupKindTable whose GroupType is SdMemory.
            base.CreateUploadCgiSequence();

            // SD関連がライブカメラにはない
            int nIdx = 0;
            // The Count check guards the do-while, which reads index 0 before its first test, so
            // an empty table is left alone.
            if (0 < m_CgiCamGroupKindTable.Count)
            {
                do
                {
                    if (CamCtrl.UploadGroupType.SdMemory == m_CgiCamGroupKindTable[nIdx].GroupType)
                    {
                        // Remove drops the first entry equal to this element.
                        m_CgiCamGroupKindTable.Remove(m_CgiCamGroupKindTable[nIdx]);
                    }
                    ++nIdx;
                } while (nIdx < m_CgiCamGroupKindTable.Count);

            }
        }

        /// <summary>
        /// FTPサーバー設定情報を取得し、指定フォルダに保存
        /// </summary>
        /// <param name="ipAddr">カメラのIPアドレス</param>
        /// <param name="strWinSavePath">保存先フォルダ</param>
        /// <param name="strWinSaveFileName">保存ファイル名</param>
        /// <param name="camNwInfo">カメラNW情報</param>
        /// <returns></returns>
        /// <remarks>i-PROカメラ(SF306)との違いはセットアップファイルの上げ先のみ</remarks>
        protected override int GetFTPInfo(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo)
        {
            int nRet = DeviceCtrl.cAcRetComplete;

            LogInfoFtp ftpInfo = null;

            // As in UploadFTPInfo: set only when the network info is fetched here, so Bailout
            // closes only a port that this call may have opened.
            bool bOpendPortByUs = false;
            AdminConsoleException LastWorkAppExcptn = null;
            Exception LastWorkExcptn = null;

            string strAdminPassword = m_strAdminPassword;
            string strAdminUserName = m_strAdminUserName;
            int nHttpPortNo = m_nHttpPortNo;
            ProtocolHttp http = new ProtocolHttp(ipAddr, nHttpPortNo, strAdminUserName, strAdminPassword);
	
	        DateTime StaTimeSf306FTP = System.DateTime.Now;			// 所要時間取得用

            ProtocolFtpExt ftporg = null;
            try
            {
                // The transfer is described by a fixed LogInfoFtp of file type that names
                // "system.cfg". Its DriveName, FolderName, FileName and SaveFolderName properties
                // steer the steps below.
                ftpInfo = new LogInfoFtp(LogInfoFtp.UnitTypes.File, "C:\\", ".", "system.cfg", "C_Drive");

                // Windows側フォルダは必要なら生成する（既存の場合何もしない）
                string strWinFinalFile = strWinSavePath;
                if (!Directory.Exists(strWinSavePath))
                {
                    Directory.CreateDirectory(strWinSavePath);
                }

                // Same network-info and port-opening step as in UploadFTPInfo.
                if (camNwInfo == null)
                {
                    bOpendPortByUs = true;
                    camNwInfo = new CamNetworkInfo();
                    nRet = camNwInfo.DownloadNetworkInfo(http);
                    if (!DeviceCtrl.IsSuccess(nRet))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(RET_NETWORKINFO_FAILURE, nRet));
                    }

                    if (!camNwInfo.CanAccessFtp)
                    {
                        nRet = OpenPort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                        if (!DeviceCtrl.IsSuccess(nRet))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(RET_OPEN_PORT_FAILURE, nRet));
                        }
                    }
                }

                ftporg = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);
                nRet = ftporg.Connect();
                if (!ftporg.IsSuccess(nRet))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(RET_FTP_CONNECT_FAILURE, nRet));
                }

                //サーバ設定　デフォルトフォルダがある
                int[] abAcceptableReplyCodes = {
                    ProtocolFtpExt.cReceived_NotAvaiable
                };
                // The folder change is skipped for an empty or "." DriveName, and a
                // cReceived_NotAvaiable reply does not abort.
                if (!string.IsNullOrEmpty(ftpInfo.DriveName) && "." != ftpInfo.DriveName)
                {
                    nRet = ftporg.ChangeDirectory(ftpInfo.DriveName);
                    if (!ftporg.IsSuccess(nRet))
                    {
                        if (ProtocolFtpExt.cReceived_NotAvaiable != nRet)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(RET_CHANGE_DIRECTORY_FAILURE, nRet));
                        }
                        ftporg.Disconnect();
                    }
                }
                if (LogInfoFtp.UnitTypes.Folder == ftpInfo.UnitType)
                {
                    // A folder unit is fetched with DownloadFtpFolder into
                    // strWinSavePath\SaveFolderName, passing the not-available reply as an
                    // acceptable code.
                    nRet = DownloadFtpFolder(ftporg, ftpInfo.FolderName, System.IO.Path.Combine(strWinSavePath, ftpInfo.SaveFolderName), abAcceptableReplyCodes);
                    if (!DeviceCtrl.IsSuccess(nRet) && ProtocolFtpExt.cReceived_NotAvaiable != DeviceCtrl.GetDllErrDetail(nRet))
                    {
                        throw new AdminConsoleException(nRet);
                    }
                }
                else
                {
                    string strFile = String.Format(@"{0}", ftpInfo.FileName);
                    // The local name is strWinSaveFileName plus ".dat": for example, "cam01" is
                    // saved as cam01.dat inside strWinSavePath. The remote name is FileName
                    // unchanged.
                    string strWinFile = String.Format(@"{0}.dat", strWinSaveFileName);

                    nRet = ftporg.DownloadFile(strFile, System.IO.Path.Combine(strWinFinalFile, strWinFile));
                    // A download that fails with the not-available detail does not throw, so a
                    // missing remote file still ends in success.
                    if (!ftporg.IsSuccess(nRet) && ProtocolFtpExt.cReceived_NotAvaiable != DeviceCtrl.GetDllErrDetail(nRet))
                    {
                        throw new AdminConsoleException(nRet);
                    }
                }
                ftporg.Disconnect();

                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.cAcRetComplete, DeviceCtrl.cAcRetComplete);
            }
            catch (AdminConsoleException Ex1)
            {
                LastWorkAppExcptn = Ex1;
                WriteAppLog(LastWorkAppExcptn);

                nRet = LastWorkAppExcptn.ErrorCode;
                goto Bailout;
            }
            catch (Exception Ex2)
            {
                LastWorkExcptn = Ex2;
                WriteAppLog(LastWorkExcptn);

                // Unexpected exceptions are reported as RET_GET_FAILURE here, whereas the upload
                // methods use RET_EXCEPTION_FAILURE.
                nRet = DeviceCtrl.MakeDllRetCode(RET_GET_FAILURE, DeviceCtrl.cAcRetAnonymousException);
                goto Bailout;
            }

        Bailout:
            {
                // Same cleanup as in UploadFTPInfo: drop an open session, then close the port
                // under the same three conditions. No local file is deleted here.
                if (null != ftporg && ftporg.IsConnected)
                {
                    ftporg.Disconnect();
                }

                if (bOpendPortByUs == true && null != camNwInfo)
                {
                    if (!camNwInfo.CanAccessFtp)
                    {
                        bool SpecifiedPortState = m_OpenedPortStateArry[1];           // Closeの必要チェック用
                        if (true == SpecifiedPortState)
                        {
                            int nClosePortRetCode = ClosePort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);

                            if (!DeviceCtrl.IsSuccess(nClosePortRetCode))
                            {
                                nRet = DeviceCtrl.MakeDllRetCode(RET_CLOSE_PORT_FAILURE, nClosePortRetCode);
                            }
                        }
                    }
                }


                string status;
                if (DeviceCtrl.IsSuccess(nRet))
                {
                    status = "OK";
                }
                else
                {
                    status = "NG";
                }

                TimeSpan lapTimeSf306FTP = (DateTime.Now - StaTimeSf306FTP);
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}",
                    lapTimeSf306FTP.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), status));
                
            }
            return (nRet);
        }

        /// <summary>
        /// カメラ部データ取得
        /// </summary>
        /// <param name="ipAddr">カメラのIPアドレス</param>
        /// <param name="numData">ブロック数データ</param>
        /// <param name="addData">アドレスデータ</param>
        /// <param name="sizeData">サイズデータ</param>
        /// <param name="resData">レスポンスデータ</param>
        /// <returns></returns>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            int nRet = DeviceCtrl.cAcRetComplete;

            DateTime StaTime = DateTime.Now;

            string sMsg = "NG";

            AdminConsoleException LastWorkAppExcptn = null;
            Exception LastWorkExcptn = null;

            ProtocolHttp protocol;
            try
            {
                string responce,strTmp;

                WebResult http;
                // Uses the HttpPortNo, AdminUserName and AdminPassword properties.
                protocol = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);
                // A fixed read request; an unsuccessful status aborts with RET_GET_FAILURE
                // carrying that status.
                http = protocol.HttpGet("/cgi-bin/cam_evr?mode=re&add=0213&size=0E", StdProtocolCommon.ResponseTypes.FullText);
                if (!protocol.IsSuccess(http.StatusCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(RET_GET_FAILURE, http.StatusCode));
                }
                responce=String.Copy(http.ResponseString);
                int indexTemp;
        	    // The response is read as a run of cells, each being the text between the marker
        	    // class="CssTdLJ"> and the next "<". The first three cells give the address, the
        	    // size and the data, in that order.
        	    strTmp="class=\"CssTdLJ\">";
                indexTemp=responce.IndexOf(strTmp,0);
                int indexnum=indexTemp+strTmp.Length;
                // The first cell is hexadecimal. It is parsed as Int16 and cast to ushort, so
                // "0213" gives 0x0213 and "FFFF" gives -1, which becomes 65535. A non-hex cell
                // makes Parse throw, and the method ends in RET_GET_FAILURE.
                ushort srecordaddr= (ushort)System.Int16.Parse(responce.Substring(indexnum,responce.IndexOf("<",indexnum)-indexnum),System.Globalization.NumberStyles.AllowHexSpecifier);

                // ビッグ・エンディアンで転送するため、変換
                byte[] dWorkLE;
                byte[] dWorkBE;
                // BitConverter returns host byte order, and copying the bytes in reverse gives
                // big-endian. For example, on a little-endian host 0x0213 goes from {0x13, 0x02}
                // to {0x02, 0x13}.
                dWorkLE = BitConverter.GetBytes(srecordaddr);
                dWorkBE = new byte[dWorkLE.Length];
                int idxBE = 0;
                while (idxBE < dWorkBE.Length)
                {
                    dWorkBE[idxBE] = dWorkLE[dWorkLE.Length - idxBE - 1];
                    ++idxBE;
                }
                addData = dWorkBE;

        	    // The search restarts one character after the previous marker, so the next cell is
        	    // found.
        	    indexTemp=responce.IndexOf(strTmp,indexTemp+1);
            	indexnum=indexTemp+strTmp.Length;
                ushort recordNum = (ushort)System.Int16.Parse(responce.Substring(indexnum, responce.IndexOf("<", indexnum) - indexnum), System.Globalization.NumberStyles.AllowHexSpecifier);
                // The record count is not reversed and stays in host byte order: for example, "0E"
                // gives 14, or {0x0E, 0x00} on a little-endian host.
                sizeData = System.BitConverter.GetBytes(recordNum);

                indexTemp=responce.IndexOf(strTmp,indexTemp+1);
            	indexTemp=indexTemp+strTmp.Length;
            	// The third cell is taken as raw text and handed back as its UTF-8 bytes.
            	string strResdata= responce.Substring(indexTemp, responce.IndexOf("<",indexTemp) - indexTemp);
            	// 文字列の長さ分のバイト配列を用意
                byte[] resdata = new byte[Encoding.UTF8.GetByteCount(strResdata)];
                // The array allocated on the line above is replaced by the one GetBytes returns.
                resdata = Encoding.UTF8.GetBytes(strResdata);
                resData = resdata;

                object[] aryLogArgs = { };
                // numData always holds the constant 1, parsed from hex "01": {0x01, 0x00} on a
                // little-endian host.
                ushort sMethod = (ushort)System.Int16.Parse(String.Format("01", aryLogArgs), System.Globalization.NumberStyles.AllowHexSpecifier);
                byte[] method = System.BitConverter.GetBytes(sMethod);
                numData=method;

                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.cAcRetComplete, DeviceCtrl.cAcRetComplete);
            }
            catch (AdminConsoleException Ex1)
            {
                LastWorkAppExcptn = Ex1;
                WriteAppLog(LastWorkAppExcptn);

                nRet = LastWorkAppExcptn.ErrorCode;
                goto Bailout;
            }
            catch (Exception Ex2)
            {
                LastWorkExcptn = Ex2;
                WriteAppLog(LastWorkExcptn);

                nRet = DeviceCtrl.MakeDllRetCode(RET_GET_FAILURE, DeviceCtrl.cAcRetAnonymousException);
                goto Bailout;
            }

        Bailout:
            if (DeviceCtrl.IsSuccess(nRet))
            {
                sMsg = "OK";
            }

            TimeSpan lapTimespan = (DateTime.Now - StaTime);           // 所要時間
            System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                lapTimespan.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), sMsg));
            return (nRet);
        }

        /// <summary>
        /// アップロードパラメータを解析
        /// </summary>
        /// <param name="strSetData"></param>
        /// <param name="iCGIhttpMethod"></param>
        /// <param name="strCGIName"></param>
        /// <param name="strCGIParm"></param>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            int nRet = DeviceCtrl.cAcRetComplete;

            DateTime StaTime = DateTime.Now;

            // Counts the groups found (image, privacy, motion detection), not the requests queued.
            int cgilnum = 0;
            int p1 = 0;
            int p2 = 0;
            int p3 = 0;
            // workList gathers the "name=value" pairs of the current group. breserv, work and
            // workListcgi grow together, one entry per request.
            List<string> workList = new List<string>();
            List<int> breserv = new List<int>();
            List<string> workListcgi = new List<string>();
            List<string> work = new List<string>();

            string strWorkStringMINE1 = null;
            string strWorkStringMINE2 = null;
            string strWorkStringMINE3 = null;

            AdminConsoleException LastWorkAppExcptn = null;
            Exception LastWorkExcptn = null;

            try
            {
                #region 部分値利用の調整値一覧

                // カメラ部分画質関係
                for (int Idx = 0; Idx < IMAGE_ADJUST_334_TBL.Length; Idx++)
                {
                    p1 = 0;
                    p2 = 0;
                    p3 = 0; // 白黒切換レベル

                    // The set data is expected to hold lines of the form KEY,"value"\r\n. The
                    // black/white switch key is the only image key that must start a line: a hit
                    // counts only at position 0 or directly after \n.
                    if (IMAGE_ADJUST_334_TBL[Idx] == "BW,")
                    {
                        #region 白黒切り替えが含まれる文字列を含む行の含むレベル値の取得
                        // 白黒切替を３文字にするため「,」を追加し、後方一致を利用できるようにしている
                        while (true)
                        {
                            // IndexOf throws for a start index beyond the string length, so the
                            // loop stops before reaching one.
                            if (p1 > strSetData.Length) break;

                            p1 = strSetData.IndexOf(IMAGE_ADJUST_334_TBL[Idx], p1);

                            if (p1 < 0) break;

                            // A hit at position 0 has no character before it and counts as a
                            // line start.
                            strWorkStringMINE3 = (0 == p1) ? "\n" : strSetData.Substring(p1 - 1, 1);
                            // At a line start, the value begins one character after the key, which
                            // skips the opening quote because the comma is part of the key. For
                            // example, BW,"1"\r\n at position 0 gives p2 = 4, and with \n at 7, p3
                            // = 7 - 2 - 4 = 1, so the value is "1".
                            if (strWorkStringMINE3 == "\n")
                            {
                                // 行頭の場合だけ数値を取得する

                                p2 = p1 + IMAGE_ADJUST_334_TBL[Idx].Length + 1;

                                // 改行文字(\r\n)を２文字取得しているため、-2している
                                p3 = strSetData.IndexOf("\n", p2) - 2 - p2;
                                if (p3 < 0)
                                {
                                    p3 = strSetData.IndexOf("\"", p2) - p2;
                                }

                                strWorkStringMINE1 = strSetData.Substring(p2, p3);

                                workList.Add(IMAGE_ADJUST_PARAM_334_TBL[Idx] + "=" + strWorkStringMINE1);
                                // Only the first line-start hit is used.
                                break;
                            }
                            // A mid-line hit is passed over by moving one character on and
                            // searching again.
                            ++p1;   // 後方一致検索のための対処。

                        }
                        #endregion

                        // 次の項目の検索に進む
                        continue;
                    }

                    // Every other image key uses its first occurrence anywhere in the text,
                    // without the line-start check.
                    p1 = strSetData.IndexOf(IMAGE_ADJUST_334_TBL[Idx], 0);

                    if (p1 >= 0)
                    {
                        #region 行頭合致する文字列を含む行の含むレベル値の取得
                        // Skips the key plus the comma and the opening quote. For example,
                        // WHITEBAL,"3"\r\n at 0 gives p2 = 10, and with \n at 13, p3 = 13 - 2 - 10
                        // = 1, so "3" is sent as whitebalance=3.
                        p2 = p1 + IMAGE_ADJUST_334_TBL[Idx].Length + 2;

                        // 改行文字(\r\n)を２文字取得しているため、-2している
                        p3 = strSetData.IndexOf("\n", p2) - 2 - p2;
                        if (p3 < 0)
                        {
                            p3 = strSetData.IndexOf("\"", p2) - p2;
                        }

                        // If no \n follows the key, the value ends at the closing quote.
                        strWorkStringMINE2 = strSetData.Substring(p2, p3);

                        workList.Add(IMAGE_ADJUST_PARAM_334_TBL[Idx] + "=" + strWorkStringMINE2);
                        #endregion
                    }
                }
                // Image values produce three requests, in order: get_camdetail with
                // picture=detail, then image_adjust twice with the same joined parameters.
                if (workList.Count > 0)
                {
                    // The group adds one to cgilnum even though it queues three requests.
                    cgilnum++;

                    breserv.Add(1);
                    work.Add("/cgi-bin/get_camdetail");
                    workListcgi.Add("picture=detail");

                    breserv.Add(1);
                    work.Add(String.Format("/cgi-bin/{0}", "image_adjust"));
                    workListcgi.Add(CombainCGIParms(workList));

                    breserv.Add(1);
                    work.Add(String.Format("/cgi-bin/{0}", "image_adjust"));
                    workListcgi.Add(CombainCGIParms(workList));
                    // Emptied so that the privacy group starts with no pairs.
                    workList.Clear();
                }
                #endregion

                #region プライバシーゾーン関連の調整値一覧
                for (int Idx = 0; Idx < PRIVACYMODE_334_TBL.Length; Idx++)
                {
                    p1 = 0;
                    p2 = 0;
                    p3 = 0;

                    // Privacy keys follow the image-key rule: first occurrence anywhere, value
                    // after the comma and quote, ending before \r\n or at the closing quote.
                    p1 = strSetData.IndexOf(PRIVACYMODE_334_TBL[Idx], 0);

                    if (p1 >= 0)
                    {
                        #region 行頭合致する文字列を含む行の含むレベル値の取得
                        p2 = p1 + PRIVACYMODE_334_TBL[Idx].Length + 2;

                        // 改行文字(\r\n)を２文字取得しているため、-2している
                        p3 = strSetData.IndexOf("\n", p2) - 2 - p2;
                        if (p3 < 0)
                        {
                            p3 = strSetData.IndexOf("\"", p2) - p2;
                        }

                        strWorkStringMINE2 = strSetData.Substring(p2, p3);

                        workList.Add(PRIVACYMODE_PARAM_334_TBL[Idx] + "=" + strWorkStringMINE2);
                        #endregion
                    }
                }
                if (workList.Count > 0)
                {
                    cgilnum++;

                    breserv.Add(1);
                    // All privacy pairs go out in a single privacymode request.
                    work.Add(String.Format("/cgi-bin/{0}", "privacymode"));
                    workListcgi.Add(CombainCGIParms(workList));
                    workList.Clear();
                }
                #endregion

                #region VMD_AREA関連の調整値一覧
                for (int Idx = 0; Idx < VMDAREA_334_TBL.Length; Idx++)
                {
                    p1 = 0;
                    p2 = 0;
                    p3 = 0;

                    // Motion-detection keys use the same first-occurrence search and the same
                    // value offsets.
                    p1 = strSetData.IndexOf(VMDAREA_334_TBL[Idx], 0);

                    if (p1 >= 0)
                    {
                        #region 行頭合致する文字列を含む行の含むレベル値の取得
                        p2 = p1 + VMDAREA_334_TBL[Idx].Length + 2;

                        // 改行文字(\r\n)を２文字取得しているため、-2している
                        p3 = strSetData.IndexOf("\n", p2) - 2 - p2;
                        if (p3 < 0)
                        {
                            p3 = strSetData.IndexOf("\"", p2) - p2;
                        }

                        // Only this group turns a zero-length value into a two-character
                        // substring.
                        if (p3 == 0) p3 = 2;

                        strWorkStringMINE2 = strSetData.Substring(p2, p3);

                        workList.Add(VMDAREA_PARAM_334_TBL[Idx] + "=" + strWorkStringMINE2);
                        #endregion
                    }
                }
                if (workList.Count > 0)
                {
                    cgilnum++;

                    breserv.Add(1);
                    // All motion-detection pairs go out in a single set_vmdarea request.
                    work.Add(String.Format("/cgi-bin/{0}", "set_vmdarea"));
                    workListcgi.Add(CombainCGIParms(workList));
                    workList.Clear();
                }
                #endregion

                // When no key at all is found, empty arrays are handed back and the result is
                // still success.
                if (0 < cgilnum)
                {
                    // Converting the lists with ToArray keeps index i aligned across method flag,
                    // CGI path and parameters.
                    iCGIhttpMethod = breserv.ToArray();
                    strCGIName = work.ToArray();
                    strCGIParm = workListcgi.ToArray();
                }
                else
                {
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                }

                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.cAcRetComplete, DeviceCtrl.cAcRetComplete);
            }
            catch (AdminConsoleException Ex1)
            {
                LastWorkAppExcptn = Ex1;
                WriteAppLog(LastWorkAppExcptn);

                // There is no goto here, so the trace block below runs after either handler.
                nRet = LastWorkAppExcptn.ErrorCode;
            }
            catch (Exception Ex2)
            {
                LastWorkExcptn = Ex2;
                WriteAppLog(LastWorkExcptn);

                // Unexpected errors end here. For example, a key followed by neither \n nor a
                // quote gives a negative length, and Substring throws.
                nRet = DeviceCtrl.MakeDllRetCode(RET_EXCEPTION_FAILURE, DeviceCtrl.cAcRetAnonymousException);
            }

            {

                string status;
                if (DeviceCtrl.IsSuccess(nRet))
                {
                    status = "OK";
                }
                else
                {
                    status = "NG";
                }

                TimeSpan lapTimeSF334SetData1 = (DateTime.Now - StaTime);
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}",
                    lapTimeSF334SetData1.TotalSeconds, status));
                
            }
             

            return (nRet);
        }

        /// <summary>
        /// 送信データのうち、CGIでアップロードするパラメータ部分を取り出して、配列に入れて返す。
        /// </summary>
        /// <param name="strSetData">送信データ</param>
        /// <param name="iCGIhttpMethod">CGIの種類 0: GET, 1: POST</param>
        /// <param name="strCGIName">CGI名</param>
        /// <param name="strCGIParm">CGIパラメータ</param>
        /// <param name="breboot">true：再起動を行う</param>
        /// <param name="camNwInfo">カメラ側ネットワーク情報</param>
        /// <returns></returns>
        protected override int Setdata2ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo)
        {
            int nRet = DeviceCtrl.cAcRetComplete;

            DateTime StaTime = DateTime.Now;

            int cgilnum = 0;
            int p1 = 0;
            int p2 = 0;
            int p3 = 0;

            // Parallel lists of method flag, CGI path, parameter string and reboot flag, one entry
            // per request.
            List<int> breserv = new List<int>();
            List<string> workListcgi = new List<string>();
            List<string> work = new List<string>();
            List<bool> breserv1 = new List<bool>();

            string strWorkStringMINE1 = null;
            string strWorkStringMINE2 = null;
            string strWorkStringMINE3 = null;

            AdminConsoleException LastWorkAppExcptn = null;
            Exception LastWorkExcptn = null;

            try
            {
                #region 帯域制限の調整値
                p1 = 0;
                // BWC uses the same line-start search as "BW," in Setdata1ParamToUpload.
                while (true)
                {
                    if (p1 > strSetData.Length) break;

                    p1 = strSetData.IndexOf("BWC", p1);

                    if (p1 < 0) break;

                    // As with BW, a hit at position 0 counts as a line start.
                    strWorkStringMINE3 = (0 == p1) ? "\n" : strSetData.Substring(p1 - 1, 1);
                    if (strWorkStringMINE3 == "\n")
                    {
                        // 行頭の場合だけ数値を取得する

                        p2 = p1 + "BWC".Length + 2;

                        // 改行文字(\r\n)を２文字取得しているため、-2している
                        p3 = strSetData.IndexOf("\n", p2) - 2 - p2;
                        if (p3 < 0)
                        {
                            p3 = strSetData.IndexOf("\"", p2) - p2;
                        }

                        // For example, BWC,"2048"\r\n at 0 gives p2 = 5 and p3 = 11 - 2 - 5 = 4,
                        // which queues set_bandwidth with bandwidth=2048.
                        strWorkStringMINE1 = strSetData.Substring(p2, p3);

                        cgilnum++;

                        breserv.Add(1);
                        work.Add(String.Format("/cgi-bin/{0}", "set_bandwidth"));
                        workListcgi.Add("bandwidth=" + strWorkStringMINE1);
                        // A bandwidth change is not followed by a reboot wait.
                        breserv1.Add(false);
                        break;
                    }
                    ++p1;   // 後方一致検索のための対処。

                }
                #endregion

                #region 通信速度の調整
                // Speedの項目処理
                p1 = 0;
                p2 = 0;
                p3 = 0;

                p1 = strSetData.IndexOf("SPEED", 0);

                if (p1 >= 0)
                {
                    #region 行頭合致する文字列を含む行の含むレベル値の取得
                    // Skips the five-character key plus the comma and the opening quote.
                    p2 = p1 + 7;

                    // 改行文字(\r\n)を２文字取得しているため、-2している
                    p3 = strSetData.IndexOf("\n", p2) - 2 - p2;
                    if (p3 < 0)
                    {
                        p3 = strSetData.IndexOf("\"", p2) - p2;
                    }

                    strWorkStringMINE2 = strSetData.Substring(p2, p3);

                    // The speed request is queued only when the value differs from
                    // camNwInfo.GetNetworkSpeed. A null camNwInfo here throws, and the call ends
                    // as RET_EXCEPTION_FAILURE.
                    if (strWorkStringMINE2 != camNwInfo.GetNetworkSpeed)
                    {
                        cgilnum++;

                        breserv.Add(1);
                        work.Add(String.Format("/cgi-bin/{0}", "network"));
                        workListcgi.Add("speed=" + strWorkStringMINE2);
                        // Flagged so that UploadSetdata2 waits for the reboot after sending it.
                        breserv1.Add(true);
                    }
                    #endregion
                }
                #endregion

                // With nothing queued, the ref arrays are left as passed in, unlike
                // Setdata1ParamToUpload, which hands back empty arrays.
                if (0 < cgilnum)
                {
                    iCGIhttpMethod = breserv.ToArray();
                    strCGIName = work.ToArray();
                    strCGIParm = workListcgi.ToArray();
                    breboot = breserv1.ToArray();
                }

                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.cAcRetComplete, DeviceCtrl.cAcRetComplete);
            }
            catch (AdminConsoleException Ex1)
            {
                LastWorkAppExcptn = Ex1;
                WriteAppLog(LastWorkAppExcptn);

                nRet = LastWorkAppExcptn.ErrorCode;
            }
            catch (Exception Ex2)
            {
                LastWorkExcptn = Ex2;
                WriteAppLog(LastWorkExcptn);

                nRet = DeviceCtrl.MakeDllRetCode(RET_EXCEPTION_FAILURE, DeviceCtrl.cAcRetAnonymousException);
            }

            {

                string status;
                if (DeviceCtrl.IsSuccess(nRet))
                {
                    status = "OK";
                }
                else
                {
                    status = "NG";
                }

                TimeSpan lapTimeSF334SetData2 = (DateTime.Now - StaTime);
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}",
                    lapTimeSF334SetData2.TotalSeconds, status));
                
            }

            return (nRet);
        }

        #region デバイスプロパティの構築

        /// <summary>
        /// 音声入力の設定対応リスト
        /// </summary>
        protected override void CreateDeviceValTableAudioSens()
        {
            // Adds nothing to the base table; the same holds for the resolution, bandwidth and
            // sensitivity builders below.
            base.CreateDeviceValTableAudioSens();
        }

        /// <summary>J圧縮画像設定-解像度に関するデバイスプロパティを構築する</summary>
        protected override void CreateDeviceValTableJpegResolution()
        {
            base.CreateDeviceValTableJpegResolution();
        }

        /// <summary>MPEG-4圧縮画像設定-解像度に関するデバイスプロパティを構築する</summary>
        protected override void CreateDeviceValTableMpegResolution()
        {
            base.CreateDeviceValTableMpegResolution();
        }

        /// <summary>[ネットワーク帯域抑制値]MPEG-4圧縮画像出力優先</summary>
        protected override void CreateDeviceValTableMpegTransmissionPriority()
        {
            bool bOK = true;

            Dictionary<int, Object> objDic35;
            objDic35 = new Dictionary<int, object>();
            objDic35.Add(0, 0); // Item1:フレームレート
            objDic35.Add(1, 1); // Item1:ビットレート

            // Key 15 of m_DeviceValTable maps index 0 to 0 and index 1 to 1. An existing entry is
            // replaced; otherwise one is added.
            if (bOK == m_DeviceValTable.ContainsKey(15))
            {
                m_DeviceValTable[15] = objDic35;
            }
            else
            {
                m_DeviceValTable.Add(15, objDic35);
            }
        }

        /// <summary>MPEG-4圧縮画像設定-フレームレートに関するデバイスプロパティを構築する</summary>
        protected override void CreateDeviceValTableMpegFramerate()
        {
            bool bOK = true;

            Dictionary<int, Object> objDic59;
            objDic59 = new Dictionary<int, object>();
            // Index-to-frame-rate strings for key 21, eight entries: for example, index 3 is "7.5"
            // and index 7 is "30".
            objDic59.Add(0, "1");
            objDic59.Add(1, "3");
            objDic59.Add(2, "5");
            objDic59.Add(3, "7.5");
            objDic59.Add(4, "10");
            objDic59.Add(5, "15");
            objDic59.Add(6, "20");
            objDic59.Add(7, "30");

            // Replaced or added, as for key 15.
            if (bOK == m_DeviceValTable.ContainsKey(21))
            {
                m_DeviceValTable[21] = objDic59;
            }
            else
            {
                m_DeviceValTable.Add(21, objDic59);
            }
        }

        /// <summary>[帯域制限値]プロファイル3</summary>
        protected override void CreateDeviceValTableMpegBandwidth()
        {
            base.CreateDeviceValTableMpegBandwidth();
        }

        /// <summary>【閾値（局所/画面分布）→検知感度】</summary>
        protected override void CreateDeviceValTableVmdDetectSensitive()
        {
            base.CreateDeviceValTableVmdDetectSensitive();
        }


        #endregion

        #region Mpeg4関連
        /// <summary>
        /// リアル画像転送設定 Mpeg4の場合
        /// </summary>
        protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            PropCamera propCamera = (PropCamera)deviceProperty;

            // Nothing is produced when the codec is not marked for upload.
            if (false == propCamera.UploadTargetFlag[(int)PropCamera.eySADPPos.yspImageCodec])
            {
                return (C_RETURN_SUCCESS);
            }

            int intVal1 = (int)propCamera.GetValue((int)PropCamera.eySADPPos.yspImageCodec);       // 0:H.264, 1:MPEG4
            // Codec 0 switches the CGI and parameter-name tables to H.264 before the base builder
            // reads them; codec 1 keeps whatever the tables already hold.
            if (0 == intVal1)
            {
                // H.264用  テーブル入れ替え。
                ChangeToMpegH264CGI();
            }

            // The base builder creates the CGI texts from whichever tables are now in place.
            int nRet = base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);

            return (nRet);

        }

        /// <summary>
        /// リアル画像転送設定 Mpeg4（2）の場合
        /// </summary>
        protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            PropCamera propCamera = (PropCamera)deviceProperty;

            if (false == propCamera.UploadTargetFlag[(int)PropCamera.eySADPPos.yspImageCodec])
            {
                return (C_RETURN_SUCCESS);
            }

            int intVal1 = (int)propCamera.GetValue((int)PropCamera.eySADPPos.yspImageCodec);       // 0:H.264, 1:MPEG4
            // Same codec check and table switch as in CreateCgiTextMpeg, here before the second
            // stream's builder.
            if (0 == intVal1)
            {
                // H.264用  テーブル入れ替え。
                ChangeToMpegH264CGI();
            }

            int nRet = base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);

            return (nRet);

        }

        /// <summary>
        /// JPEG画像キャプチャモード（1.3M/3M）切り替えのCGIを作成する（SF334のみ）
        /// </summary>
        protected override int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            PropCamera propCamera = (PropCamera)deviceProperty;
            // Nothing is produced when the capture mode is not marked for upload.
            if (false == propCamera.UploadTargetFlag[(int)PropCamera.eySADPPos.yspImageCaptureMode])
            {
                return (C_RETURN_SUCCESS);
            }

            int ValImageSelect;

            // Models for which IsSupportProperty reports no property 21 need no change.
            if (false == propCamera.IsSupportProperty(propCamera.ModelNo, 21))
            {
                // 解像度を選べないモデルなら 変更必要なし
                return (C_RETURN_SUCCESS);
            }

            // 0 selects 1.3M and 1 selects 3M, per the branches below.
            ValImageSelect = (int)propCamera.GetValue((int)PropCamera.eySADPPos.yspImageCaptureMode);

            // カメラの今の設定から画像キャプチャモードを判定する
            AcProtocol.WebResult http = eq.HttpGet("/cgi-bin/setdata", AcProtocol.StdProtocolCommon.ResponseTypes.FullText);
            if (!eq.IsSuccess(http.StatusCode))
            {
                throw new AdminConsoleException(http.StatusCode);
            }
            string httpRes = http.ResponseString;       // 現在設定データ
            string searchWord = "IMAGESELECT,\"";
            // The current mode is taken from the IMAGESELECT line of the setdata response.
            string strOneLineOfCgiResult = GetKeywordString(searchWord, httpRes, true);
            if (!string.IsNullOrEmpty(strOneLineOfCgiResult))
            {
                string strDestCheck;
                if (0 == ValImageSelect) // 1.3M
                {
                    strDestCheck = "1.3m";
                }
                else if (1 == ValImageSelect) // 3M
                {
                    strDestCheck = "3m";
                }
		else
                {
                    strDestCheck = string.Empty;
                }
                    
                // If the current value starts with the requested mode (case ignored), nothing is
                // sent. For a mode other than 0 or 1 the check text is empty, IndexOf returns 0,
                // and any line found counts as a match.
                if (0 == strOneLineOfCgiResult.IndexOf(strDestCheck, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    return (C_RETURN_SUCCESS);
                }
            }

            // Only a switch to 3M is checked against other users of the 320 resolution. Each check
            // returns RET_RESOLUTION_IN_USE when it finds one, and a missing script variable
            // returns RET_DATA_IS_NULL.
            if (1 == ValImageSelect) // 3M
            {
                WebResult wres;

                // SDメモリーカード記録の解像度を確認
                wres = eq.HttpGet("/admin/setup_sdcard.html",
                    StdProtocolCommon.ResponseTypes.FullText);
                if (!eq.IsSuccess(wres.StatusCode))
                {
                    throw new AdminConsoleException(wres.StatusCode);
                }

                // Each variable's value is read from the page's script text, stripped of ";" and
                // quotes, then parsed. A failed TryParse leaves 0, which is treated as off.
                string motoMotoString = FindKeywordByHtmlText(wres.ResponseString, "var giUseSd =");
                if (string.IsNullOrEmpty(motoMotoString))
                {
                    // 1件も見つからないか、nullが入っていれば終了。
                    return (RET_DATA_IS_NULL);
                }
                motoMotoString = motoMotoString.Replace(";", string.Empty);
                motoMotoString = motoMotoString.Replace("\"", string.Empty);
                int ipGiUseSd = 0;
                int.TryParse(motoMotoString, out ipGiUseSd);
		if (1 == ipGiUseSd)
                {
                    motoMotoString = FindKeywordByHtmlText(wres.ResponseString, "var gsSdMode =");
                    if (string.IsNullOrEmpty(motoMotoString))
                    {
                        // 1件も見つからないか、nullが入っていれば終了。
                        return (RET_DATA_IS_NULL);
                    }

                    // SD recording counts only when its mode contains "local"; its resolution is
                    // checked after that.
                    if (0 <= motoMotoString.IndexOf("local", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        motoMotoString = FindKeywordByHtmlText(wres.ResponseString, "var sResolution =");
                        if (string.IsNullOrEmpty(motoMotoString))
                        {
                            // 1件も見つからないか、nullが入っていれば終了。
                            return (RET_DATA_IS_NULL);
                        }
                        motoMotoString = motoMotoString.Replace(";", string.Empty);
                        motoMotoString = motoMotoString.Replace("\"", string.Empty);
			    int ipSResolution = 0;
                        int.TryParse(motoMotoString, out ipSResolution);
                        if (320 == ipSResolution)
                        {
                            return (RET_RESOLUTION_IN_USE);
                        }

                    }
                }

                // FTP定期送信の解像度を確認
                wres = eq.HttpGet("/admin/setup_tcftp.html",
                    StdProtocolCommon.ResponseTypes.FullText);
                if (!eq.IsSuccess(wres.StatusCode))
                {
                    throw new AdminConsoleException(wres.StatusCode);
                }

                // FTP periodic sending: iTimerCtr equal to 1 means it is on, and then an
                // iResolution of 320 blocks the switch.
                string giFtpTimer = FindKeywordByHtmlText(wres.ResponseString, "var iTimerCtr =");
                if (string.IsNullOrEmpty(giFtpTimer))
                {
                    // 1件も見つからないか、nullが入っていれば終了。
                    return (RET_DATA_IS_NULL);
                }
                giFtpTimer = giFtpTimer.Replace(";", string.Empty);
                giFtpTimer = giFtpTimer.Replace("\"", string.Empty);
        	int iFtpTimer = 0;
                int.TryParse(giFtpTimer, out iFtpTimer);
		if (1 == iFtpTimer)
                {

                    giFtpTimer = FindKeywordByHtmlText(wres.ResponseString, "var iResolution =");
                    if (string.IsNullOrEmpty(giFtpTimer))
                    {
                        // 1件も見つからないか、nullが入っていれば終了。
                        return (RET_DATA_IS_NULL);
                    }
                    giFtpTimer = giFtpTimer.Replace(";", string.Empty);
                    giFtpTimer = giFtpTimer.Replace("\"", string.Empty);
		    iFtpTimer = 0;
                    int.TryParse(giFtpTimer, out iFtpTimer);
                    if (320 == iFtpTimer)
                    {
                        return (RET_RESOLUTION_IN_USE);
                    }
                }

                // アラーム時の送信解像度を確認
                wres = eq.HttpGet("/cgi-bin/get_alarm",
                    StdProtocolCommon.ResponseTypes.FullText);
                if (!eq.IsSuccess(wres.StatusCode))
                {
                    throw new AdminConsoleException(wres.StatusCode);
                }

                string ialarmtime;
                // Alarm FTP sending: iFtpAlarm equal to 1 together with an sResolution of 320
                // blocks the switch. iFtpTimer is reused to hold these values.
                ialarmtime = FindKeywordByHtmlText(wres.ResponseString, "var iFtpAlarm =");
                if (string.IsNullOrEmpty(ialarmtime))
                {
                    // 1件も見つからないか、nullが入っていれば終了。
                    return (RET_DATA_IS_NULL);
                }
                ialarmtime = ialarmtime.Replace(";", string.Empty);
                ialarmtime = ialarmtime.Replace("\"", string.Empty);
		iFtpTimer = 0;
                int.TryParse(ialarmtime, out iFtpTimer);
                if (1 == iFtpTimer)
                {
                    ialarmtime = FindKeywordByHtmlText(wres.ResponseString, "var sResolution =");
                    if (string.IsNullOrEmpty(ialarmtime))
                    {
                        // 1件も見つからないか、nullが入っていれば終了。
                        return (RET_DATA_IS_NULL);
                    }
                    ialarmtime = ialarmtime.Replace(";", string.Empty);
                    ialarmtime = ialarmtime.Replace("\"", string.Empty);
		    iFtpTimer = 0;
                    int.TryParse(ialarmtime, out iFtpTimer);
                    if (320 == iFtpTimer)
                    {
                        return (RET_RESOLUTION_IN_USE);
                    }
                }

                // 配信優先設定を確認
                wres = eq.HttpGet("/admin/setup_system.html", AcProtocol.StdProtocolCommon.ResponseTypes.FullText);
                if (!eq.IsSuccess(wres.StatusCode))
                {
                    throw new AdminConsoleException(wres.StatusCode);
                }

                // An sPriority of 1 together with an skind containing "jpeg" also blocks the
                // switch.
                string ConsoleTime = FindKeywordByHtmlText(wres.ResponseString, "var sPriority =");
                if (string.IsNullOrEmpty(ConsoleTime))
                {
                    // 1件も見つからないか、nullが入っていれば終了。
                    return (RET_DATA_IS_NULL);
                }

                ConsoleTime = ConsoleTime.Replace(";", string.Empty);
                ConsoleTime = ConsoleTime.Replace("\"", string.Empty);
                int ipsPriority = 0;
                int.TryParse(ConsoleTime, out ipsPriority);
                if (1 == ipsPriority)
                {
                    ConsoleTime = FindKeywordByHtmlText(wres.ResponseString, "var skind =");
                    if (string.IsNullOrEmpty(ConsoleTime))
                    {
                        // 1件も見つからないか、nullが入っていれば終了。
                        return (RET_DATA_IS_NULL);
                    }

                    if (0 <= ConsoleTime.IndexOf("jpeg", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        return (RET_RESOLUTION_IN_USE);
                    }
                }
            }

            // 最終画像モードのCGIを取る
            int retWork;
            string strParam = string.Empty;     // リアル画像配信（キャプチャサイズ用）
            // Two texts are appended in order: the JPEG resolution parameter with value 1 on the
            // Mjpeg CGI, then the capture mode on the ChangeMode CGI. A failed CreateCGIParm
            // returns its code, leaving the first text added if it was the second that failed.
            retWork = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegResolution, 1, ref strParam);        // パラメータ設定用文字列を作る。
            if (DeviceCtrl.C_RETURN_SUCCESS != retWork)
            {
                return retWork;
            }
            CGIText myClass1 = new CGIText();
            myClass1.CGIName = GetCgiName((int)CamCtrlNP502.ColumnNoInCgiCarriedCamctrl.Mjpeg);
            myClass1.CGIParm = strParam;
            strCGITexts.Add(myClass1);

            string strParamEx = string.Empty;   // トリガ           
            retWork = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode, ValImageSelect, ref strParamEx);    // パラメータ設定用文字列を作る。
            if (DeviceCtrl.C_RETURN_SUCCESS != retWork)
            {
                return retWork;
            }

            CGIText myClassAccess = new CGIText();
            myClassAccess.CGIName = GetCgiName((int)CamCtrlNP502.ColumnNoInCgiCarriedCamctrl.ChangeMode);
            myClassAccess.CGIParm = strParamEx;
            strCGITexts.Add(myClassAccess);

            return (C_RETURN_SUCCESS);
        }


        #endregion

        /// <summary>
        /// VMDAREA関係
        /// </summary>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            PropCamera propCamera = (PropCamera)deviceProperty;
            // Nothing is produced when the motion-detection setting is not marked for upload.
            if (false == propCamera.UploadTargetFlag[(int)PropCamera.eySADPPos.yspAlarmVmdSetting])
            {
                return (C_RETURN_SUCCESS);
            }

            // VMDカメラではない場合はスキップする
            if (!(bool)propCamera.GetValue((int)PropCamera.eySADPPos.yspAlarmVmdSetting))
            {
                return (C_RETURN_SUCCESS);
            }

            string strUriParm = null;
            int nRet;
            List<string> strCGIParams = new List<string>();

            #region ＜動体検知エリア：範囲＞
            strUriParm = null;
            int wrkcount;

            // The count from GetMaximumPropertyItemCount(63) bounds both the area loop and the
            // state loop.
            int iGetAlarmTimes = propCamera.GetMaximumPropertyItemCount(63);
            if (true == propCamera.IsSupportProperty(propCamera.ModelNo, (int)PropCamera.eySADPPos.yspAlarmVmdAreaZone))
            {
                strUriParm = null;
                if (0 < iGetAlarmTimes)
                {
                    int iLoopCount = 1;     // 回数
                    // Area numbers passed to CreateCGIParm start at 1, while value indexes start
                    // at 0: with a count of 4, indexes 0 to 3 give areas 1 to 4. An area whose
                    // value is null adds no parameters.
                    do
                    {
                        object TgtDeviceClass = propCamera.GetValue((int)PropCamera.eySADPPos.yspAlarmVmdAreaZone, (iLoopCount - 1));

                        if (null != TgtDeviceClass)
                        {
                            AlarmVmdArea wrkDev = (AlarmVmdArea)TgtDeviceClass;

                            // Four parameters per area: upper-left X and Y, then bottom-right X
                            // and Y.
                            nRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric, iLoopCount, wrkDev.PosTopLeft.X, ref strUriParm);
                            if (DeviceCtrl.C_RETURN_SUCCESS != nRet)
                            {
                                // Any CreateCGIParm failure returns at once, and no CGI text is
                                // added.
                                return nRet;
                            }
                            strCGIParams.Add(strUriParm);

                            nRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric, iLoopCount, wrkDev.PosTopLeft.Y, ref strUriParm);
                            if (DeviceCtrl.C_RETURN_SUCCESS != nRet)
                            {
                                return nRet;
                            }
                            strCGIParams.Add(strUriParm);

                            nRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric, iLoopCount, wrkDev.PosBottomRight.X, ref strUriParm);
                            if (DeviceCtrl.C_RETURN_SUCCESS != nRet)
                            {
                                return nRet;
                            }
                            strCGIParams.Add(strUriParm);

                            nRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric, iLoopCount, wrkDev.PosBottomRight.Y, ref strUriParm);
                            if (DeviceCtrl.C_RETURN_SUCCESS != nRet)
                            {
                                return nRet;
                            }
                            strCGIParams.Add(strUriParm);
                        }

                        ++iLoopCount;
                    } while ((iLoopCount - 1) < iGetAlarmTimes);
                }
            }

            #endregion

            #region ＜動体検知エリア；有効無効＞
            if (true == propCamera.IsSupportProperty(propCamera.ModelNo, (int)PropCamera.eySADPPos.yspAlarmVmdAreaState))
            {
                strUriParm = null;
                wrkcount = 0;
                if (0 < iGetAlarmTimes)
                {
                    do
                    {
                        object TgtDeviceClass = propCamera.GetValue((int)PropCamera.eySADPPos.yspAlarmVmdAreaState, wrkcount);

                        if (null != TgtDeviceClass)
                        {
                            // The state is sent as 1 or 0 for area wrkcount + 1.
                            nRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdState, DeviceCtrl.eValueKinds.eValNumeric, wrkcount + 1, (bool)TgtDeviceClass ? 1 : 0, ref strUriParm);
                            if (DeviceCtrl.C_RETURN_SUCCESS != nRet)
                            {
                                return nRet;
                            }
                            strCGIParams.Add(strUriParm);
                        }

                        ++wrkcount;
                    } while (wrkcount < iGetAlarmTimes);
                }

                #region ＜動体検知: 検知感度＞
                // Sensitivity is read only when area states are supported, and only from index 0.
                if (true == propCamera.IsSupportProperty(propCamera.ModelNo, (int)PropCamera.eySADPPos.yspAlarmVmdDetectSensitive))
                {
                    object TgtDeviceClass = propCamera.GetValue((int)PropCamera.eySADPPos.yspAlarmVmdDetectSensitive, 0);

                    if (null != TgtDeviceClass)
                    {
                        strUriParm = null;
                        nRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive, (int)TgtDeviceClass, ref strUriParm);
                        if (DeviceCtrl.C_RETURN_SUCCESS != nRet)
                        {
                            return nRet;
                        }

                        strCGIParams.Add(strUriParm);
                    }
                }

                #endregion
            }
            #endregion

            // set_vmdareaに送信する調整値を設定
            CGIText cGIText = new CGIText();
            // A single VmdArea CGI text carries all the gathered parameters; it is added even when
            // none were gathered.
            cGIText.CGIName = GetCgiName((int)CamCtrlNP502.ColumnNoInCgiCarriedCamctrl.VmdArea); // カメラ制御　VmdAreaを送る
            cGIText.CGIParm = CombainCGIParms(strCGIParams);

            strCGITexts.Add(cGIText);

            return (C_RETURN_SUCCESS);
        }


        /// <summary>
        /// h264の場合の関連CGIに変更する
        /// </summary>
        private void ChangeToMpegH264CGI()
        {
            // Points the VideoD1 and VideoVga columns at the H.264 CGIs and gives the MPEG
            // parameters an h264_ prefix: for example, CamParmMpegQuality becomes
            // h264_quality={0}.
            m_CgiNameTable[(int)ColumnNoInCgiCarriedCamctrl.VideoD1] = "set_h264";
            m_CgiNameTable[(int)ColumnNoInCgiCarriedCamctrl.VideoVga] = "set_h264_2";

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
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegResolution] = "h264_resolution={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegBandwidth] = "h264_bandwidth={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegIvop] = "h264_Ivop={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
        }
    }
}
