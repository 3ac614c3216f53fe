/*
 * Reads and writes the settings of one camera model for the admin console, on top of the
 * CamCtrlNP502 behaviour it inherits. The Setdata*ParamToUpload methods scan a text dump of
 * KEY,"value" lines into three parallel arrays: HTTP method code, CGI path and parameter string
 * (plus a reboot flag for sets 2 and 3). The matching UploadSetdata* methods then send those
 * entries one by one over HTTP, stopping at the first failure. The setup file goes to the camera
 * by FTP, and system.cfg is read back the same way, with the FTP port opened for the transfer when
 * the camera reports it closed. The remaining overrides run during upload-text generation: they
 * rename the MPEG CGI and parameter templates to their H.264 forms, drop the SD memory group, and
 * check camera web pages before a JPEG capture-mode change. Credentials, ports, the CGI name
 * tables and the opened-port flags all come from inherited fields shared with the base class.
 */
#define DEBUG

using System;
using System.IO;      // Fileクラス
using System.Net;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using System.Text;    // Encoding
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    //-------------------------------------------------------------------
    //  i-PRO SP105
    //-------------------------------------------------------------------
    public class CamCtrlSP105 : CamCtrlNP502
    {
        #region プライベート定数定義

        /// <summary>
        /// Setting-text keys for picture adjustment, paired by index with
        /// IMAGE_ADJUST_PARAM_105_TBL (17 entries each). The loop in Setdata1ParamToUpload walks
        /// this array's length and indexes the other with the same i, so both arrays must keep the
        /// same order and count. "BW," carries its comma and takes the special line-start search.
        /// </summary>
        private static string[] IMAGE_ADJUST_105_TBL = {"WHITEBAL", "APERTURE", "SENSITIVITY", "BLC",
																"ALCELC", "WDR", "SHUTTER", "AGC",
																"DNR", "CHROMA", "PEDESTAL", "BW,",
																"BWLEVEL", "BWTIME", "DARKCOMP", "RVOL",
																"BVOL"};
        /// <summary>
        /// CGI parameter names for /cgi-bin/image_adjust. Entry i becomes "name=value" for the
        /// value found under key i of IMAGE_ADJUST_105_TBL, so an insert here without the matching
        /// insert there shifts every later pairing.
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_105_TBL = {"whitebalance", "sharpness", "slowshutter", "blc",
																"alc_elc", "sd", "shutter", "agc",
																"dnr", "chroma", "pedestal", "black_white",
																"black_white_level", "black_white_time",
																"dark_revise", "rvol", "bvol"};

        /// <summary>
        /// Second image-adjust key table, holding only the mask-area key. GetSetdata_Mask writes
        /// this same key in front of the mask it fetches from the camera, so that value can be
        /// found again here.
        /// </summary>
        private static string[] IMAGE_ADJUST_105_TBL2 = {"CGI_IMAGE_ADJUST_MASKAREA"};
        /// <summary>
        /// Parameter prefix for the mask key. The emitted pair is this text plus "=" plus the hex
        /// mask, so one entry carries both mask=set and maskarea=....
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_105_TBL2 = {"mask=set&maskarea"};

        /// <summary>
        /// Privacy-zone keys: two rectangles of four corner coordinates each, then two display
        /// flags (10 entries). They pair by index with PRIVACYMODE_PARAM_105_TBL.
        /// </summary>
        private static string[] PRIVACYMODE_105_TBL = {   "PRVULX1", "PRVULY1", "PRVBRX1", "PRVBRY1",
															"PRVULX2", "PRVULY2", "PRVBRX2", "PRVBRY2",
															"PRVMODE1", "PRVMODE2"};
        /// <summary>
        /// Parameter names for /cgi-bin/privacymode, one per key above in the same order.
        /// </summary>
        private static string[] PRIVACYMODE_PARAM_105_TBL = {   "area1_ulx", "area1_uly", "area1_brx", "area1_bry",
															"area2_ulx", "area2_uly", "area2_brx", "area2_bry",
															"zone1_display", "zone2_display"};

        /// <summary>
        /// Motion-detection keys: four rectangles of four coordinates, four thresholds, four
        /// states, four sensitivities and one final flag (29 entries). They pair by index with
        /// VMDAREA_PARAM_105_TBL.
        /// </summary>
        private static string[] VMDAREA_105_TBL = {   "VMDULX1", "VMDULY1", "VMDBRX1", "VMDBRY1",
															"VMDULX2", "VMDULY2", "VMDBRX2", "VMDBRY2",
															"VMDULX3", "VMDULY3", "VMDBRX3", "VMDBRY3",
															"VMDULX4", "VMDULY4", "VMDBRX4", "VMDBRY4",
															"VMDAREA", "VMDAREA2", "VMDAREA3", "VMDAREA4",
															"VMDSTATUS1", "VMDSTATUS2", "VMDSTATUS3", "VMDSTATUS4", "VMDSENSE",
															"VMDSENSE2", "VMDSENSE3", "VMDSENSE4", "VMDLIGHTC"};
        /// <summary>
        /// Parameter names for /cgi-bin/set_vmdarea, 29 entries in the same order as
        /// VMDAREA_105_TBL.
        /// </summary>
        private static string[] VMDAREA_PARAM_105_TBL = {   "area1_ulx", "area1_uly", "area1_brx", "area1_bry",
															"area2_ulx", "area2_uly", "area2_brx", "area2_bry",
															"area3_ulx", "area3_uly", "area3_brx", "area3_bry",
															"area4_ulx", "area4_uly", "area4_brx", "area4_bry",
															"area1_th", "area2_th", "area3_th", "area4_th",
															"area1_state", "area2_state", "area3_state", "area4_state", "area_sens",
															"area_sens2", "area_sens3", "area_sens4", "suspend_ld" };

        #endregion

        #region メンバ変数

        // 現在の設定ファイル名
        // 設定ファイルのフォルダ名
        protected string m_SetupFolerName;
        // アップロードする設定ファイル名
        protected string m_NewSetupFileName;

        #endregion

        #region プロパティの定義

        // プロパティ(i-PRO機種番号)
        public override int ModelNo
        {
            get
            {
                return 54;
            }
        }

        // 現在の設定ファイル名
        public string CurSetupFileName
        {
            get
            {
                // Returns the inherited m_CurSetupFileName. This class never assigns it; the
                // three-argument DownloadSetupFile overload below uses it as the save name.
                return m_CurSetupFileName;
            }
        }

        // 設定ファイルのフォルダ名
        public string SetupFolerName
        {
            get
            {
                // Remote FTP directory that UploadFTPInfo changes into before it uploads.
                return m_SetupFolerName;
            }
        }

        // アップロードする設定ファイル名
        public string NewSetupFileName
        {
            get
            {
                // File name used both for the local copy written under the per-address work folder
                // and for the remote file on the camera.
                return m_NewSetupFileName;
            }
        }

        #endregion

        #region コンストラクタ・デストラクタ

        // コンストラクタ
        public CamCtrlSP105()
        {
            // bInit becomes true only after both fields are set. If anything throws first, the
            // finally block calls Dispose(true) and the exception still leaves the constructor.
            bool bInit = false;
            try
            {
                // UploadFTPInfo builds the local path from this name and passes it to UploadFile
                // as the remote name.
                m_NewSetupFileName = "sp306setup.dat";
                // Root of the camera's drive as the FTP directory. A 550 reply when changing into
                // it is tolerated in UploadFTPInfo.
                m_SetupFolerName = "C:\\";

                bInit = true;
            }
            finally
            {
                if (false == bInit)
                {
                    Dispose(true);
                }
            }
        }

        #endregion

        #region 設定ファイルダウンロード

        // 設定ファイルのダウンロード(現在の設定ファイル名で保存)
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            // Passes false as the fourth argument to the four-argument overload, as the other
            // overload does too.
            string strSaveFileName = m_CurSetupFileName;
            return DownloadSetupFile(ipAddr, strWinSavePath, strSaveFileName, false);
        }

        // 設定ファイルのダウンロード
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }

        #endregion

        #region 付加情報設定データアップロード

        // 付加情報設定データのアップロード
        public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
        {
            // Sends set 1: it parses the text into CGI entries with Setdata1ParamToUpload, then
            // issues them in order over one ProtocolHttp. It returns at the first failed request,
            // so earlier entries stay applied on the camera.
            int iRet = DeviceCtrl.ERR_END;
            string strWaitTime = string.Empty;
            int[] iCGIhttpMethod = null;
            string[] strCGIName = null;
            string[] strCGIParm = null;
            ProtocolHttp cProtocol;
            WebResult retObj = null;
            AdminConsoleException exAppl = null;
            Exception exSystem = null;
            string strCgiCrLf = string.Empty;
            DateTime tmStartime = System.DateTime.Now;
            try
            {
                // A failed parse is rethrown as AdminConsoleException carrying the parser's code,
                // and the catch below returns that code unchanged.
                iRet = Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
                if (false == DeviceCtrl.IsSuccess(iRet))
                {
                    throw new AdminConsoleException(iRet);
                }

                string httpPassword = m_strAdminPassword;
                string httpUsername = m_strAdminUserName;
                int httpPort = m_nHttpPortNo;
                // Uses the inherited admin user name, password and HTTP port, so these must
                // already be set when the upload runs.
                cProtocol = new ProtocolHttp(ipAddr, httpPort, httpUsername, httpPassword);

                // The three arrays are parallel and of equal length. An empty result skips the
                // loop and the method reports success without contacting the camera.
                int cgiTblCnt = strCGIName.Length;
                for (int i = 0; i < cgiTblCnt; i++)
                {
                    // Code 1 means POST; any other code becomes a GET with the parameters as the
                    // query string. Setdata1ParamToUpload only produces code 1.
                    if 
                        (
						      (1 == iCGIhttpMethod[i])                 
                        )
                    {
                        int iHttpState = -1;

                        strCgiCrLf = string.Empty;
                        // strWaitTime is empty here. strCgiCrLf receives the response text that
                        // the error log prints.
                        iRet = cProtocol.HttpPost(strCGIName[i], strWaitTime, strCGIParm[i], ref iHttpState, ref strCgiCrLf);
                        if (false == cProtocol.IsSuccess(iRet))
                        {
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", cProtocol.UriText, strCGIName[i], strCGIParm[i],
                                                                                                                                     iHttpState, strCgiCrLf, cProtocol.LastOsError));
                            // Returning from inside try still runs the finally timing log. The
                            // result combines class 5006 with the protocol's own code.
                            return DeviceCtrl.MakeDllRetCode(5006, iRet);
                        }
                    }
                    else
                    {
                        // GET form: the CGI path, "?", then the parameter string, e.g.
                        // "/cgi-bin/x?a=1&b=2".
                        string strCamGetData = string.Format("{0}?{1}", strCGIName[i], strCGIParm[i]);
                        retObj = cProtocol.HttpGet(strCamGetData, ProtocolHttp.ResponseTypes.Buffered);
                        // The HTTP status code is cast to int so the protocol's success test also
                        // decides GET results.
                        if (false == cProtocol.IsSuccess((int)retObj.StatusCode))
                        {
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", cProtocol.UriText, strCGIName[i], strCGIParm[i],
                                                                                                                                     retObj.StatusCode, retObj.ResponseString, cProtocol.LastOsError));
                            return DeviceCtrl.MakeDllRetCode(5006, (int)retObj.StatusCode);
                        }
                    }
                }

                // Success is reached only after every entry went through.
                iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException exCtrl)
            {
                exAppl = exCtrl;
                WriteAppLog(exAppl);
                // Parse failures and other thrown AdminConsoleExceptions keep their own code.
                iRet = exAppl.ErrorCode;
            }
            catch (Exception exLib)
            {
                exSystem = exLib;
                WriteAppLog(exSystem);
                // Any other exception is logged and reported as 5006 with detail 5002.
                iRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                string strOKorNG;

                if (DeviceCtrl.IsSuccess(iRet))
                {
                    strOKorNG = "OK";
                }
                else
                {
                    strOKorNG = "NG";
                }

                TimeSpan ts = DateTime.Now - tmStartime;
                // Debug.WriteLine compiles into this file because DEBUG is defined at its top, so
                // this timing line is emitted in any build configuration.
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                                ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strOKorNG));
            }
            return iRet;
        }

        #endregion

        #region カメラ固有ネットワーク情報設定データアップロード

        /// <summary>
        /// カメラ固有ネットワーク情報設定データのアップロード
        /// i-PRO SP105ではFTP経由で設定を書き込みます
        /// </summary>
        /// <param name="getsyscfgData"></param>
        /// <param name="strFileDataAll">設定ファイルを行単位に区切った配列データ</param>
        /// <returns>throwによる大域脱出または、0との比較による成功判定をおこなうこと</returns>
        public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            // Sequence: write the setup bytes to a local file, get the network info if it was not
            // passed in (opening FTP if needed), connect by FTP, change directory, upload,
            // disconnect and wait for the reboot. The finally block always closes the session,
            // closes a port this call opened, and removes the local file.
            int iRet = DeviceCtrl.ERR_END;

            ProtocolFtpExt ftpSvrCtrl = null;
            string strCreateFilePath = string.Empty;

            string strWorkFolder = string.Empty;

            bool bTmpOpend = false;

            int iHttpPort = m_nHttpPortNo;

            string httpPassword = m_strAdminPassword;
            string httpUsername = m_strAdminUserName;

            ProtocolHttp cProtocol = new ProtocolHttp(ipAddr, iHttpPort, httpUsername, httpPassword);

            // ダウンロード所要時間の計測用
            DateTime startTime = System.DateTime.Now;

            try
            {
                strCreateFilePath = string.Empty;
                strWorkFolder = string.Empty;

                // Work folder is DataPath plus the camera's dotted address. string.Format here has
                // no placeholders, so it only returns the concatenated path.
                strWorkFolder = string.Format(SharedInstance.DataPath + "\\" + ConvertIp.ToString(ipAddr.GetAddressBytes()));
                if (!Directory.Exists(strWorkFolder))
                {
                    Directory.CreateDirectory(strWorkFolder);
                }
                // The local file takes the same name as the remote upload target,
                // m_NewSetupFileName.
                strCreateFilePath = strWorkFolder + string.Format("\\" + m_NewSetupFileName);

                // An existing file is reused as it is and getsyscfgData is then ignored. With null
                // data a zero-length file is created and uploaded.
                if (!File.Exists(strCreateFilePath))
                {
                    // The stream is closed explicitly below. An exception while writing goes to
                    // the generic catch, and the finally block still tries to delete the file.
                    FileStream fWinFile = new FileStream(strCreateFilePath, FileMode.Create, FileAccess.ReadWrite);
                    // (getsyscfgData引数)のデータがネットワークから取得したファイルバイナリデータなので、
                    // そのままバイナリ単位でローカルのファイルに書き込み保存する
                    if (null != getsyscfgData)
                    {
                        for (int wi = 0; wi < getsyscfgData.Length; wi++)
                        {
                            fWinFile.WriteByte(getsyscfgData[wi]);    // バイナリ単位に書き込む
                        }
                    }

                    fWinFile.Close();
                }

                // 既にネットワーク情報を取得しているか?
                if (null == camNwInfo)
                {
                    // bTmpOpend is set only when this call fetched the network info itself. With
                    // caller-supplied info the finally block leaves port closing alone.
                    bTmpOpend = true;
                    camNwInfo = new CamNetworkInfo();
                    // Port state is read over HTTP before FTP is tried; a failure here becomes
                    // 7047.
                    iRet = camNwInfo.DownloadNetworkInfo(cProtocol);
                    if (false == DeviceCtrl.IsSuccess(iRet))
                    {
                        // No port has been opened yet at this point, but bTmpOpend is already
                        // true, so the finally block still runs its close check.
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7047, iRet));
                    }

                    // FTPポートを開くかどうか・・・
                    if (false == camNwInfo.CanAccessFtp)
                    {
                        // Opens the FTP port through HTTP when the camera reports FTP closed;
                        // failure gives 5011.
                        iRet = OpenPort(DeviceCtrl.UriSchemes.Ftp, cProtocol, string.Empty);
                        if (!DeviceCtrl.IsSuccess(iRet))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5011, iRet));
                        }
                    }
                }


                // The FTP session uses the FtpPortNo, AdminUserName and AdminPassword properties
                // rather than the HTTP fields read above.
                ftpSvrCtrl = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);
                iRet = ftpSvrCtrl.Connect();
                if (false == ftpSvrCtrl.IsSuccess(iRet))
                {
                    // Connection failure becomes 5009. The finally block still closes the port if
                    // this call opened it.
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5009, iRet));
                }

                // 許容するFTP応答コード
                int[] colTolorateRetCodeSvr3 = new int[1] { 550 };

                // Ftp サーバからカレントディレクトリ変更
                iRet = ftpSvrCtrl.ChangeDirectory(this.SetupFolerName);
                // 550 is tolerated: the upload then goes into whatever directory the login starts
                // in. Any other failure becomes 5013.
                if (false == ftpSvrCtrl.IsSuccess(iRet))
                {
                    if (550 != iRet)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5013, iRet));
                    }
                    // エラーを無視
                }

                // 設定ファイル(ローカル環境上にある機器からアップロードしたファイル)をカメラへアップロード
                iRet = ftpSvrCtrl.UploadFile(strCreateFilePath, m_NewSetupFileName);
                // Uploads the local file under the same name on the camera.
                if (false == ftpSvrCtrl.IsSuccess(iRet))
                {
                    SharedInstance.AppLog.Write(string.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}", ConvertIp.ToString(ipAddr.GetAddressBytes()), iRet));
                    // This error path disconnects and, when the info reports FTP closed, closes
                    // the port before returning. The finally block may then run its own close
                    // check as well.
                    ftpSvrCtrl.Disconnect();    // エラーを無視

                    // FTPポートが元々閉じていた場合は、機器保護のために閉じます・・・
                    if (false == camNwInfo.CanAccessFtp)
                    {
                        ClosePort(DeviceCtrl.UriSchemes.Ftp, cProtocol, string.Empty);
                    }

                    // The returned value (7046 with the FTP code) is fixed at this point. iRet
                    // still holds the FTP error, so the finally log shows NG and a later
                    // port-close result cannot change what is returned.
                    return DeviceCtrl.MakeDllRetCode(7046, iRet);
                }

                // WaitForReboot takes at least about 60 seconds here plus the base wait, and its
                // return value, including an abort code, is not used.
                ftpSvrCtrl.Disconnect();
                WaitForReboot();

                // Success is set only after the reboot wait, so a slow reboot lengthens the call
                // but does not fail it.
                iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);

            }
            catch (AdminConsoleException exCtrl)
            {
                WriteAppLog(exCtrl);
                iRet = exCtrl.ErrorCode;
            }
            catch (Exception exLib)
            {
                WriteAppLog(exLib);
                iRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                // Disconnects any session still open after a thrown error; on the normal path it
                // was already closed above.
                if ((null != ftpSvrCtrl) && (ftpSvrCtrl.IsConnected))
                {
                    ftpSvrCtrl.Disconnect();    // エラーを無視
                }

                // 上で一時的にポートを開いた?
                if ((true == bTmpOpend) && (null != camNwInfo) && (false == camNwInfo.CanAccessFtp))
                {
                    // FTPポートが開状態になっているかどうかチェック
                    bool fptOpenedState = m_OpenedPortStateArry[1];
                    // Index 1 of m_OpenedPortStateArry is read as the FTP port's opened state. The
                    // port is closed only if that flag is set and this call fetched the network
                    // info.
                    if (true == fptOpenedState)
                    {
                        int ret = ClosePort(DeviceCtrl.UriSchemes.Ftp, cProtocol, string.Empty);

                        if (!DeviceCtrl.IsSuccess(ret))
                        {	// ポートクローズに失敗した。
                            // A close failure overrides iRet with 5012 even after a successful
                            // upload, so the caller sees the port problem.
                            iRet = DeviceCtrl.MakeDllRetCode(5012, ret);
                        }
                    }
                }

                // The local file is removed on every exit, including the early return after a
                // failed upload, and the work folder when nothing else is left in it.
                if (false == string.IsNullOrEmpty(strCreateFilePath) && File.Exists(strCreateFilePath))
                {
                    // アップロード(ローカル環境上にある機器からアップロードしたファイル)して使用したファイルの場合も削除します
                    File.Delete(strCreateFilePath);
                    // GetFileSystemEntries counts files and subfolders, so the folder is kept
                    // while anything else is in it.
                    if (Directory.Exists(strWorkFolder) && (Directory.GetFileSystemEntries(strWorkFolder).Length == 0))
                    {
                        Directory.Delete(strWorkFolder);
                    }
                }

                string strOKorNG;

                if (DeviceCtrl.IsSuccess(iRet))
                {
                    strOKorNG = "OK";
                }
                else
                {
                    strOKorNG = "NG";
                }

                // Measures from before the work folder was prepared to the end of cleanup.
                TimeSpan ts = DateTime.Now - startTime;
                Debug.WriteLine(string.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                                ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strOKorNG));
            }
            return iRet;
        }

        #endregion

        #region 付加情報設定データ2アップロード

        // 付加情報設定データ2のアップロード
        public override int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
            // Sends set 2: like UploadSetdata1, but each entry carries a reboot flag, and a
            // flagged entry is followed by WaitForReboot before the next request.
            int iRet = DeviceCtrl.ERR_END;

            int[] iCGIhttpMethod = null;
            string[] strCGIName = null;
            string[] strCGIParm = null;
            WebResult retObj = null;
            AdminConsoleException exAppl = null;

            bool[] breboot = null;            // CGI発動後に機器再起動が必要か判定する

            DateTime tmStartime = System.DateTime.Now;
            try
            {
                // camNwInfo is passed through so the parser can compare the requested speed with
                // the camera's current speed.
                iRet = Setdata2ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm, ref breboot, camNwInfo);
                if (false == DeviceCtrl.IsSuccess(iRet))
                {
                    throw new AdminConsoleException(iRet);
                }

                string httpPassword = m_strAdminPassword;
                string httpUsername = m_strAdminUserName;
                int iHttpPort = m_nHttpPortNo;
                // One ProtocolHttp serves every request in the loop, including those sent after a
                // reboot wait.
                ProtocolHttp cProtocol = new ProtocolHttp(ipAddr, iHttpPort, httpUsername, httpPassword);

                // Empty arrays mean nothing to send, which counts as success.
                int cgiTblCnt = strCGIName.Length;
                for (int i = 0; i < cgiTblCnt; i++)
                {
                    if 
                        (
						      (1 == iCGIhttpMethod[i])                 
                        )
                    {
                        int iHttpState = -1;
                        string strCgiRes = string.Empty;
                        // No wait text is passed. On failure the response text in strCgiRes goes
                        // to the error log.
                        iRet = cProtocol.HttpPost(strCGIName[i], string.Empty, strCGIParm[i], ref iHttpState, ref strCgiRes);
                        if (false == cProtocol.IsSuccess(iRet))
                        {
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", cProtocol.UriText, strCGIName[i], strCGIParm[i],
                                                                                                                                     iHttpState, strCgiRes, cProtocol.LastOsError));
                            return DeviceCtrl.MakeDllRetCode(5006, iRet);
                        }
                        // CGI発動後に再起動が必要か?
                        if (breboot[i] == true)
                        {
                            // The reboot wait's result is not checked, so an abort during the wait
                            // does not stop the loop.
                            WaitForReboot();
                        }
                    }
                    else
                    {
                        // GET path for entries whose method code is not 1; Setdata2ParamToUpload
                        // only produces code 1.
                        string strCamGetData = string.Format("{0}?{1}", strCGIName[i], strCGIParm[i]);
                        retObj = cProtocol.HttpGet(strCamGetData, ProtocolHttp.ResponseTypes.Buffered);
                        if (false == cProtocol.IsSuccess((int)retObj.StatusCode))
                        {
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", cProtocol.UriText, strCGIName[i], strCGIParm[i],
                                                                                                                                     retObj.StatusCode, retObj.ResponseString, cProtocol.LastOsError));
                            return DeviceCtrl.MakeDllRetCode(5006, (int)retObj.StatusCode);
                        }
                        // CGI発動後に再起動が必要か?
                        if (breboot[i] == true)
                        {
                            // Same reboot handling as the POST branch.
                            WaitForReboot();
                        }
                    }
                }

                // Reached only when no request failed.
                iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException exCtrl)
            {
                exAppl = exCtrl;
                WriteAppLog(exAppl);
                iRet = exAppl.ErrorCode;
            }
            catch (Exception exLib)
            {
                WriteAppLog(exLib);
                iRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                string strOKorNG;

                if (DeviceCtrl.IsSuccess(iRet))
                {
                    strOKorNG = "OK";
                }
                else
                {
                    strOKorNG = "NG";
                }

                TimeSpan ts = DateTime.Now - tmStartime;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                                ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strOKorNG));
            }
            return iRet;
        }

        #endregion

        #region 付加情報設定データ3アップロード

        // 付加情報設定データ3のアップロード
        public override int UploadSetdata3(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo, long mergeFlg)
        {
            // Sends set 3: same loop as set 2, fed by Setdata3ParamToUpload, which keeps only the
            // H.264 CGI entries.
            int iRet = DeviceCtrl.ERR_END;

            int[] iCGIhttpMethod = null;
            string[] strCGIName = null;
            string[] strCGIParm = null;
            WebResult retObj = null;
            AdminConsoleException exAppl = null;

            bool[] breboot = null;            // CGI発動後に機器再起動が必要か判定する

            DateTime tmStartime = System.DateTime.Now;
            try
            {
                // mergeFlg goes unchanged to the parser, which passes it on to the merge routine.
                iRet = Setdata3ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm, ref breboot, camNwInfo, mergeFlg);
                if (false == DeviceCtrl.IsSuccess(iRet))
                {
                    throw new AdminConsoleException(iRet);
                }

                string httpPassword = m_strAdminPassword;
                string httpUsername = m_strAdminUserName;
                int iHttpPort = m_nHttpPortNo;
                ProtocolHttp cProtocol = new ProtocolHttp(ipAddr, iHttpPort, httpUsername, httpPassword);

                // An empty result skips the loop and reports success.
                int cgiTblCnt = strCGIName.Length;
                for (int i = 0; i < cgiTblCnt; i++)
                {
                    if 
                        (
						      (1 == iCGIhttpMethod[i])                 
                        )
                    {
                        int iHttpState = -1;
                        string strCgiRes = string.Empty;
                        // Every entry is sent in order; a flagged entry waits for the reboot
                        // before the next one starts.
                        iRet = cProtocol.HttpPost(strCGIName[i], string.Empty, strCGIParm[i], ref iHttpState, ref strCgiRes);
                        if (false == cProtocol.IsSuccess(iRet))
                        {
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", cProtocol.UriText, strCGIName[i], strCGIParm[i],
                                                                                                                                     iHttpState, strCgiRes, cProtocol.LastOsError));
                            return DeviceCtrl.MakeDllRetCode(5006, iRet);
                        }
                        // CGI発動後に再起動が必要か?
                        if (breboot[i] == true)
                        {
                            WaitForReboot();
                        }
                    }
                    else
                    {
                        string strCamGetData = string.Format("{0}?{1}", strCGIName[i], strCGIParm[i]);
                        // Buffered response so StatusCode and ResponseString are available for the
                        // error log.
                        retObj = cProtocol.HttpGet(strCamGetData, ProtocolHttp.ResponseTypes.Buffered);
                        if (false == cProtocol.IsSuccess((int)retObj.StatusCode))
                        {
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", cProtocol.UriText, strCGIName[i], strCGIParm[i],
                                                                                                                                     retObj.StatusCode, retObj.ResponseString, cProtocol.LastOsError));
                            return DeviceCtrl.MakeDllRetCode(5006, (int)retObj.StatusCode);
                        }
                        // CGI発動後に再起動が必要か?
                        if (breboot[i] == true)
                        {
                            WaitForReboot();
                        }
                    }
                }

                // Reached only after every entry succeeded.
                iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException exCtrl)
            {
                exAppl = exCtrl;
                WriteAppLog(exAppl);
                iRet = exAppl.ErrorCode;
            }
            catch (Exception exLib)
            {
                WriteAppLog(exLib);
                iRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                string strOKorNG;

                if (DeviceCtrl.IsSuccess(iRet))
                {
                    strOKorNG = "OK";
                }
                else
                {
                    strOKorNG = "NG";
                }

                TimeSpan ts = DateTime.Now - tmStartime;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定3アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                                ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strOKorNG));
            }
            return iRet;
        }

        #endregion

        #region カメラの終端ソフトバージョンアップ
        // SP105用はウェイトタイムが長くなります
        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            // Adds a fixed 60-second sleep before the base routine starts its own wait. The sleep
            // blocks the calling thread and does not check the abort flag.
            System.Threading.Thread.Sleep(60000);
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }

        #endregion

        #region カメラ再起動待ち

        // カメラ再起動待ち.
        protected override int WaitForReboot()
        {
            int iLoopCnt;

            // Polls in one-second steps, 60 steps, so about 60 seconds pass before the base reboot
            // wait is added.
            iLoopCnt = 0;
            do
            {
                // The abort flag is checked before each sleep, so an abort is noticed within about
                // one second and the base wait is skipped.
                if (true == CamCtrl.m_IsAbort)
                {	// スレッドは中止されました。
                    Debug.WriteLine("再起動待ち中断(i-PROカメラ:SP105)");
                    // An aborted wait returns 5000 with detail 5061 instead of going on to the
                    // base check.
                    return (DeviceCtrl.MakeDllRetCode(5000, 5061));
                }
                Thread.Sleep(1000);

                iLoopCnt++;

            } while (iLoopCnt < 60);

            // 基底クラスの再起動待ち
            return base.WaitForReboot();
        }

        #endregion

        #region パラメータ名リストの作成

        protected override void CreateCgiParameterNameTable()
        {
            // Only the base parameter-name table; the H.264 names are swapped in later by
            // ChangeToMpegH264CGI.
            base.CreateCgiParameterNameTable();
        }

        #endregion

        #region 設定CGIシーケンスの作成

        /// <summary>
        /// Builds the base upload group sequence, then edits it: the Mpeg group is replaced at the
        /// same position and the SdMemory group is removed.
        /// </summary>
        protected override void CreateUploadCgiSequence()
        {
            // 基底関数を利用
            base.CreateUploadCgiSequence();

            // MPEG設定はH.264設定CGIに変更
            for (int wi = 0; wi < m_CgiCamGroupKindTable.Count; wi++)
            {
                // The list is edited while this loop walks it. Because Remove and Insert use the
                // same index wi, the sequence order is kept.
                if (CamCtrl.UploadGroupType.Mpeg == m_CgiCamGroupKindTable[wi].GroupType)
                {
                    m_CgiCamGroupKindTable.Remove(m_CgiCamGroupKindTable[wi]);
                    // The replacement Mpeg group holds two CGI steps, first and second stream,
                    // each wired to this class's CreateCgiTextMpeg / CreateCgiTextMpeg2 so the
                    // H.264 switch runs before the base text is built.
                    CgiCamInfo[] cgiCamInfo = new CgiCamInfo[2]
					{
						new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiMpeg , true, DeviceCtrl.eErrClasses.ErrClsCgiMpeg , this.CreateCgiTextMpeg),
						new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiMpeg2, true, DeviceCtrl.eErrClasses.ErrClsCgiMpeg2, this.CreateCgiTextMpeg2)
					};
                    // The new group also has GroupType Mpeg; the loop moves past it on the next
                    // step.
                    m_CgiCamGroupKindTable.Insert(wi, new CgiCamGroupKind(CamCtrl.UploadGroupType.Mpeg, cgiCamInfo));
                }
            }

            // SD MEMORYカード機能をサポートしない機種なので、SDMEMORYのグループを省略する
            for (int wi = 0; wi < m_CgiCamGroupKindTable.Count; wi++)
            {
                // Removing this group drops the SD memory settings from the upload sequence for
                // this model.
                if (CamCtrl.UploadGroupType.SdMemory == m_CgiCamGroupKindTable[wi].GroupType)
                {
                    m_CgiCamGroupKindTable.Remove(m_CgiCamGroupKindTable[wi]);
                }
            }
        }

        #endregion


        #region FTPサーバのダウンロード関係処理

        /// <summary>
        /// Downloads system.cfg by FTP into strWinSavePath under the caller's name plus ".dat". It
        /// opens and closes the FTP port in the same way as UploadFTPInfo. Thrown errors use class
        /// 5007.
        /// </summary>
        protected override int GetFTPInfo(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo)
        {
            int iRet = DeviceCtrl.ERR_END;
            ProtocolFtpExt ftpSvrCtrl = null;
            LogInfoFtp[] logInfoTbl = null;
            string strWinSaveFile = null;
            string strFtpText = null;

            // 許容するFTP応答コード
            int[] iRetErrTbl = new int[1] { 550 };

            string httpPassword = m_strAdminPassword;
            string httpUsername = m_strAdminUserName;

            int iHttpPort = m_nHttpPortNo;

            ProtocolHttp cProtocol = new ProtocolHttp(ipAddr, iHttpPort, httpUsername, httpPassword);

            AdminConsoleException exAppl = null;
            Exception exSystem = null;
            bool bTmpOpend = false;
            DateTime startTime = System.DateTime.Now;

            try
            {
                // FTP取得対象
                logInfoTbl = new LogInfoFtp[1]
                {   
							new LogInfoFtp(LogInfoFtp.UnitTypes.File, @"C:\", @".", @"system.cfg", @"C_Drive")
						};

                // The single table entry above is of File type, so the single-file branch below
                // handles the download.
                strWinSaveFile = strWinSavePath;
                // 保存先がローカルドライブにフォルダが存在するかどうか
                if (false == Directory.Exists(strWinSavePath))
                {	// 存在しない。
                    // The local target folder is created if needed before any network work starts.
                    Directory.CreateDirectory(strWinSavePath);
                }

                // 既にネットワーク情報を取得しているか?
                if (null == camNwInfo)
                {
                    // As in UploadFTPInfo, the port is closed at the end only when this call
                    // fetched the network info itself.
                    bTmpOpend = true;
                    camNwInfo = new CamNetworkInfo();
                    iRet = camNwInfo.DownloadNetworkInfo(cProtocol);
                    if (false == DeviceCtrl.IsSuccess(iRet))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7047, iRet));
                    }

                    // FTPポートを開くかどうか・・・
                    if (false == camNwInfo.CanAccessFtp)
                    {
                        iRet = OpenPort(DeviceCtrl.UriSchemes.Ftp, cProtocol, string.Empty);
                        if (!DeviceCtrl.IsSuccess(iRet))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5011, iRet));
                        }
                    }
                }

                // FTP session with the port and credentials from the base properties; connection
                // failure becomes 5009.
                ftpSvrCtrl = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);
                iRet = ftpSvrCtrl.Connect();
                if (false == ftpSvrCtrl.IsSuccess(iRet))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5009, iRet));
                }

                // Ftp サーバからカレントディレクトリ変更
                if 
                (
                   string.IsNullOrEmpty(logInfoTbl[0].DriveName)
                    ||
                   (@".") == logInfoTbl[0].DriveName
                )
                {
                    // 何もしてはいけない!!
                }
                else
                {
                    // Changes directory only when DriveName is neither empty nor "."; 550 is
                    // accepted, other errors become 5013.
                    iRet = ftpSvrCtrl.ChangeDirectory(logInfoTbl[0].DriveName);
                    if (false == ftpSvrCtrl.IsSuccess(iRet))
                    {
                        if (550 != iRet)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5013, iRet));
                        }

                        // After a 550 the session is disconnected and the method carries on to the
                        // download step.
                        ftpSvrCtrl.Disconnect();    // エラーを無視
                    }
                }

                if (LogInfoFtp.UnitTypes.Folder == logInfoTbl[0].UnitType)
                {	// 指定フォルダをダウンロードして保存する処理。
                    // Folder branch: copies a whole remote folder into a subfolder of the save
                    // path; a missing folder (550 detail) is not an error.
                    iRet = DownloadFtpFolder(ftpSvrCtrl, logInfoTbl[0].FolderName, Path.Combine(strWinSavePath, logInfoTbl[0].SaveFolderName), iRetErrTbl);
                    if (DeviceCtrl.IsSuccess(iRet) || 550 == DeviceCtrl.GetDllErrDetail(iRet))
                    {   // (成功、または対象の指定フォルダがない場合)
                        // 何もしない
                    }
                    else
                    {
                        throw new AdminConsoleException(iRet);
                    }
                }
                else
                {	// 単一ファイルを保存する処理。
                    strFtpText = string.Format("{0}", logInfoTbl[0].FileName);
                    // The caller's name gets ".dat", e.g. "cam01" is saved as "cam01.dat".
                    strWinSaveFile = string.Format("{0}.dat", strWinSaveFileName); // 拡張子 .dat付与

                    iRet = ftpSvrCtrl.DownloadFile(strFtpText, Path.Combine(strWinSavePath, strWinSaveFile));
                    // Only a failure whose detail is not 550 stops the download, so a missing
                    // remote file still ends in success with no local file written.
                    if (false == ftpSvrCtrl.IsSuccess(iRet) && 550 != DeviceCtrl.GetDllErrDetail(iRet))
                    {
                        throw new AdminConsoleException(iRet);
                    }
                }
                ftpSvrCtrl.Disconnect();
                // Success overrides any tolerated 550 code left in iRet.
                iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);

            }
            catch (AdminConsoleException exCtrl)
            {
                exAppl = exCtrl;
                WriteAppLog(exAppl);
                iRet = exAppl.ErrorCode;
            }
            catch (Exception exLib)
            {
                exSystem = exLib;
                WriteAppLog(exSystem);
                // Unexpected exceptions use 5007, the download class, where the upload methods use
                // 5006.
                iRet = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            finally
            {
                // Closes any session left open by a thrown error.
                if ((null != ftpSvrCtrl) && (ftpSvrCtrl.IsConnected))
                {
                    ftpSvrCtrl.Disconnect();    // エラーを無視
                }

                if 
                (
                    (true == bTmpOpend)
                    &&
                    (null != camNwInfo) 
                    && 
                    (false == camNwInfo.CanAccessFtp)
                )
                {
                    // FTPポートが開状態になっているかどうかチェック
                    bool fptOpenedState = m_OpenedPortStateArry[1];

                    // The close runs only if this call fetched the info, the camera reported FTP
                    // closed, and the FTP slot of m_OpenedPortStateArry says it is open.
                    if (true == fptOpenedState)
                    {
                        int ret = ClosePort(DeviceCtrl.UriSchemes.Ftp, cProtocol, string.Empty);

                        if (!DeviceCtrl.IsSuccess(ret))
                        {	// ポートクローズに失敗した。
                            // A close failure replaces the result with 5012 even after a
                            // successful download.
                            iRet = DeviceCtrl.MakeDllRetCode(5012, ret);
                        }
                    }
                }

                string strOKorNG;

                if (DeviceCtrl.IsSuccess(iRet))
                {
                    strOKorNG = "OK";
                }
                else
                {
                    strOKorNG = "NG";
                }

                TimeSpan ts = DateTime.Now - startTime;
                Debug.WriteLine(string.Format("【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}",
                                ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strOKorNG));
            }
            return iRet;
        }

        #endregion

        #region データリストのダウンロード

        // MASK値のダウンロード
        protected override int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData)
        {
            // Gets the mask string from image_adjust and appends "CGI_IMAGE_ADJUST_MASKAREA," plus
            // that string, UTF-8 encoded, to the end of resData. This makes the mask readable by
            // the set-1 parser.
            int iRet = DeviceCtrl.ERR_END;
            int iHttpPort = m_nHttpPortNo;
            ProtocolHttp ctrlProtocol;
            AdminConsoleException exAppl = null;
            Exception exSystem = null;
            DateTime startTime = System.DateTime.Now;
            try
            {
                string httpPassword = m_strAdminPassword;
                string httpUsername = m_strAdminUserName;

                WebResult retObj = null;
                ctrlProtocol = new ProtocolHttp(ipAddr, iHttpPort, httpUsername, httpPassword);
                // The request must succeed; otherwise the status code is wrapped as 5007.
                retObj = ctrlProtocol.HttpGet("/cgi-bin/image_adjust?mask=start", ProtocolHttp.ResponseTypes.Buffered);
                if (false == ctrlProtocol.IsSuccess(retObj.StatusCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, retObj.StatusCode));
                }
                string strwindowsetting = string.Copy(retObj.ResponseString);


                // カメラ側設定を戻りから抽出する
                string regex = "var sMaskArea=";
                int col = 0;
                string strCamRetCols;
                Encoding utf8 = Encoding.UTF8;
                int idx;
                int len;
                String strMaskare;

                // Finds the marker; the value is taken from right after it.
                idx = strwindowsetting.IndexOf(regex, 00);

                // Example: a marker at 100 gives col 114, since the marker text is 14 characters.
                col = idx + regex.Length;
                // The length runs up to the next ";", e.g. a ";" at 162 with col 114 gives len 48.
                len = strwindowsetting.IndexOf(";", col) - col;

                strMaskare = strwindowsetting.Substring(col, len);
                // Prefixing the key makes this text match IMAGE_ADJUST_105_TBL2 when the set-1
                // parser reads it back.
                strCamRetCols = "CGI_IMAGE_ADJUST_MASKAREA," + strMaskare;

                // 抽出データをバイナリ列に置き換える。
                byte[] bethbuff = new byte[utf8.GetByteCount(strCamRetCols)];
                // GetBytes returns a new array, replacing the one allocated just above.
                bethbuff = utf8.GetBytes(strCamRetCols);
                // The new buffer is the old contents followed by the new bytes. A null resData
                // throws here and is reported through the generic catch as 5007/5002.
                byte[] retcols = new byte[resData.Length + bethbuff.Length];

                // レスポンスのバッファに入力する
                for (int i = 0; resData.Length > i; i++)
                {
                    retcols[i] = resData[i];
                }
                for (int j = 0; bethbuff.Length > j; j++)
                {
                    retcols[resData.Length + j] = bethbuff[j];
                }
                // resData is replaced by reference, so the caller sees the longer array.
                resData = retcols;

                iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);

            }
            catch (AdminConsoleException exCtrl)
            {
                exAppl = exCtrl;
                WriteAppLog(exAppl);
                iRet = exAppl.ErrorCode;
            }
            catch (Exception exLib)
            {
                exSystem = exLib;
                WriteAppLog(exSystem);
                iRet = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            finally
            {
                string strOKorNG;

                if (DeviceCtrl.IsSuccess(iRet))
                {
                    strOKorNG = "OK";
                }
                else
                {
                    strOKorNG = "NG";
                }

                TimeSpan ts = DateTime.Now - startTime;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                                ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strOKorNG));
            }

            return iRet;
        }


        // カメラ部データのダウンロード
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            // Gets nothing from the camera for this model: all four outputs are set to null and
            // success is returned.
            int iRet = DeviceCtrl.ERR_END;
            AdminConsoleException exAppl = null;
            Exception exSystem = null;
            DateTime startTime = System.DateTime.Now;

            try
            {
                // Callers must accept null arrays here rather than empty ones.
                addData = null;
                sizeData = null;
                resData = null;
                numData = null;

                iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException exCtrl)
            {
                exAppl = exCtrl;
                WriteAppLog(exAppl);
                iRet = exAppl.ErrorCode;
            }
            catch (Exception exLib)
            {
                exSystem = exLib;
                WriteAppLog(exSystem);
                iRet = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            finally
            {
                string strOKorNG;

                if (DeviceCtrl.IsSuccess(iRet))
                {
                    strOKorNG = "OK";
                }
                else
                {
                    strOKorNG = "NG";
                }

                TimeSpan ts = DateTime.Now - startTime;
                Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                                ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strOKorNG));
            }
            return iRet;
        }

        #endregion

        #region 設定CGIパラメータの作成

        // 付加情報設定1CGI
        protected override int Setdata1ParamToUpload(string strSetData,
                                                                ref int[] iCGIhttpMethod,
                                                                ref string[] strCGIName,
                                                                ref string[] strCGIParm)
        {
            // Turns the set-1 text into CGI entries. For each key table it finds the first
            // occurrence of each key, takes the value between the opening quote and the line end,
            // builds "param=value" pairs, and adds one CGI group if any pair was found. All
            // entries use method code 1.
            int iRet = DeviceCtrl.ERR_END;
            int iCntCols = 0;
            int iIdx = 0;
            int iIdxRet = 0;
            int iCntRet = 0;
            // logList collects the pairs of one table at a time and is cleared after each group is
            // emitted.
            List<string> logList = new List<string>();
            List<int> cgiIndexClassList = null;
            List<string> cgiNameList = null;
            List<string> cgiParmList = null;

            String strReturn;
            String strSetHex = null;

            String strSetCam = null;
            String strSetMask = null;
            String strWhiteBalance = null;
            String strSetMaskArea = null;

            AdminConsoleException exAppl = null;
            Exception exSystem = null;
            DateTime startTime = System.DateTime.Now;

            cgiIndexClassList = new List<int>();
            cgiNameList = new List<string>();
            cgiParmList = new List<string>();

            try
            {
                //ログ情報をメモリ上に積み上げていく
                for (int i = 0; i < IMAGE_ADJUST_105_TBL.Length; i++)
                {
                    // The index and column are reset for each key; every search starts from the
                    // start of the text.
                    iIdx = 0;
                    iCntCols = 0;
                    iIdxRet = 0;

                    // BLACK/WHITEの場合は特殊
                    if (IMAGE_ADJUST_105_TBL[i] == "BW,")
                    {
                        // "BW," is searched only at the start of a line. A match with another
                        // character before it is skipped by moving one position on and searching
                        // again.
                        while (true)
                        {

                            // Stops once the search position is past the end of the text.
                            if (iIdx > strSetData.Length)
                            {
                                break;
                            }
                            iIdx = strSetData.IndexOf(IMAGE_ADJUST_105_TBL[i], iIdx);

                            if (iIdx < 0)
                            {
                                break;
                            }

                            // A match at position 0 counts as a line start, which also keeps
                            // Substring from reading index -1.
                            strSetHex = (iIdx == 0) ? "\n" : strSetData.Substring(iIdx - 1, 1);
                            if (strSetHex == "\n")
                            {

                                // The key already includes its comma, so only one more character
                                // (the opening quote) is skipped; e.g. a match at 40 gives a value
                                // start of 44.
                                iCntCols = iIdx + IMAGE_ADJUST_105_TBL[i].Length + 1;

                                // The value ends two characters before the next newline, e.g. a
                                // newline at 47 with start 44 gives length 1.
                                int len = strSetData.IndexOf("\n", iCntCols) - 2 - iCntCols;
                                if (len < 0)
                                {
                                    // With no later newline, IndexOf returns -1 and the length
                                    // turns negative, so the next double quote ends the value
                                    // instead.
                                    len = strSetData.IndexOf("\"", iCntCols) - iCntCols;
                                }

                                strReturn = strSetData.Substring(iCntCols, len);

                                string strLog = string.Format("{0}={1}", IMAGE_ADJUST_PARAM_105_TBL[i], strReturn);
                                logList.Add(strLog);
                                // Only the first line-start match is used.
                                break;
                            }
                            // Moves past a match that is not at a line start so the next IndexOf
                            // finds a later one.
                            iIdx = iIdx + 1;
                        }
                    }
                    else
                    {
                        // Other keys take their first occurrence anywhere in the text, without the
                        // line-start check.
                        iIdx = strSetData.IndexOf(IMAGE_ADJUST_105_TBL[i], 0);

                        if (iIdx >= 0)
                        {
                            // Skips the key, the comma and the opening quote, e.g. "SHUTTER" at 10
                            // gives a value start of 19.
                            iCntCols = iIdx + IMAGE_ADJUST_105_TBL[i].Length + 2;

                            // Same end rule: a newline at 23 with start 19 gives length 2.
                            int len = strSetData.IndexOf("\n", iCntCols) - 2 - iCntCols;
                            if (len < 0)
                            {
                                len = strSetData.IndexOf("\"", iCntCols) - iCntCols;
                            }

                            // A key found with no newline or quote after it leaves a negative
                            // length, and Substring throws; the exception is reported as
                            // 5006/5002.
                            strSetCam = strSetData.Substring(iCntCols, len);

                            string strLog = string.Format("{0}={1}", IMAGE_ADJUST_PARAM_105_TBL[i], strSetCam);
                            logList.Add(strLog);
                        }
                    }
                }
                // One group becomes three POSTs: get_camdetail with picture=detail, then
                // image_adjust twice with the same combined parameter string.
                if (logList.Count > 0)
                {
                    iCntRet = iCntRet + 1;
                    cgiIndexClassList.Add(1);
                    cgiNameList.Add(string.Format("/cgi-bin/get_camdetail"));
                    cgiParmList.Add(string.Format("picture=detail"));
                    cgiIndexClassList.Add(1);
                    cgiNameList.Add(string.Format("/cgi-bin/image_adjust"));
                    // CombainCGIParms merges all collected "param=value" pairs into one parameter
                    // string.
                    cgiParmList.Add(CombainCGIParms(logList));
                    cgiIndexClassList.Add(1);
                    cgiNameList.Add(string.Format("/cgi-bin/image_adjust"));
                    cgiParmList.Add(CombainCGIParms(logList));

                    logList.Clear();
                }

                //ログ情報をメモリ上に積み上げていく
                for (int i = 0; i < IMAGE_ADJUST_105_TBL2.Length; i++)
                {
                    iIdx = 0;
                    iCntCols = 0;
                    iIdxRet = 0;
                    // The mask key is searched anywhere in the text, the same way as the ordinary
                    // keys.
                    iIdx = strSetData.IndexOf(IMAGE_ADJUST_105_TBL2[i], 0);
                    if (IMAGE_ADJUST_105_TBL2[i] == "CGI_IMAGE_ADJUST_MASKAREA")
                    {
                        if (iIdx >= 0)
                        {
                            iCntCols = iIdx + IMAGE_ADJUST_105_TBL2[i].Length + 2;

                            int len = strSetData.IndexOf("\n", iCntCols) - 2 - iCntCols;
                            if (len < 0)
                            {
                                len = strSetData.IndexOf("\"", iCntCols) - iCntCols;
                            }

                            strSetMask = strSetData.Substring(iCntCols, len);

                            StringBuilder sb = new StringBuilder();
                            // A 48-character mask is read as 48 digits, eight per byte, giving 6
                            // bytes printed as 12 hex digits.
                            if(strSetMask.Length == 48)
                            {
                                for (int wnKeta = 0; wnKeta < strSetMask.Length; )
                                {
                                    int wnVal;
                                    int wnSum16 = 0;
                                    int wni = 7;

                                    // 8桁のビット列を1バイトにまとめる
                                    for (int j = 0; j < 8; j++)
                                    {
                                        // Reads one character of the current eight-digit block;
                                        // wni sets its weight from 7 down to 0.
                                        String strN16 = strSetMask.Substring(j + wnKeta, 1);

                                        // A non-digit adds nothing. Example: "10000001" gives 128
                                        // + 1 = 129, printed "81". A digit above 1 adds more, e.g.
                                        // "2" in the first place adds 256 and prints as three hex
                                        // digits.
                                        if (true == Int32.TryParse(strN16, out wnVal))
                                        {	// 数値に変換できた。
                                            wnSum16 = (wnVal << wni) + wnSum16;
                                        }
                                        wni--;
                                    }
                                    // The two increments together move wnKeta forward by 8, to the
                                    // next block.
                                    wnKeta += 1;
                                    // "x2" pads to at least two lowercase hex digits, e.g. 5
                                    // becomes "05"; the text is upper-cased below.
                                    sb.Append(string.Format("{0:x2}", wnSum16));
                                    wnKeta += 7;
                                }
                            }
                            else
                            {
                                // A mask of any other length is replaced by twelve zero digits,
                                // the same width as six converted bytes.
                                sb.Append("000000000000");
                            }
                            String str16 = sb.ToString();
                            // Upper-cases the hex, e.g. "8f" becomes "8F".
                            str16 = str16.ToUpper();

                            string strLog = string.Format("{0}={1}", IMAGE_ADJUST_PARAM_105_TBL2[i], str16);
                            logList.Add(strLog);

                        }
                    }
                    else
                    {
                        if (iIdx >= 0)
                        {
                            iCntCols = iIdx + IMAGE_ADJUST_105_TBL2[i].Length + 2;

                            int len = strSetData.IndexOf("\n", iCntCols) - 2 - iCntCols;
                            if (len < 0)
                            {
                                len = strSetData.IndexOf("\"", iCntCols) - iCntCols;
                            }
                            strWhiteBalance = strSetData.Substring(iCntCols, len);

                            strWhiteBalance = strWhiteBalance.ToUpper();
                            string strLog = string.Format("{0}={1}", IMAGE_ADJUST_PARAM_105_TBL2[i], strWhiteBalance);
                            logList.Add(strLog);
                        }
                    }
                }
                // Same three-request pattern as the first group, sending only the mask pair.
                if (logList.Count > 0)
                {
                    iCntRet = iCntRet + 1;
                    cgiIndexClassList.Add(1);
                    cgiNameList.Add(string.Format("/cgi-bin/get_camdetail"));
                    cgiParmList.Add(string.Format("picture=detail"));
                    cgiIndexClassList.Add(1);
                    cgiNameList.Add(string.Format("/cgi-bin/image_adjust"));
                    cgiParmList.Add(CombainCGIParms(logList));
                    cgiIndexClassList.Add(1);
                    cgiNameList.Add(string.Format("/cgi-bin/image_adjust"));
                    cgiParmList.Add(CombainCGIParms(logList));

                    logList.Clear();
                }

                //ログ情報をメモリ上に積み上げていく
                for (int i = 0; i < PRIVACYMODE_105_TBL.Length; i++)
                {
                    iIdx = 0;
                    iCntCols = 0;
                    iIdxRet = 0;
                    // Privacy keys are searched anywhere in the text; a missing key simply adds no
                    // pair.
                    iIdx = strSetData.IndexOf(PRIVACYMODE_105_TBL[i], 0);

                    if (iIdx >= 0)
                    {
                        // Value start is the key length plus 2, the comma and the opening quote.
                        iCntCols = iIdx + PRIVACYMODE_105_TBL[i].Length + 2;

                        int len = strSetData.IndexOf("\n", iCntCols) - 2 - iCntCols;
                        if (len < 0)
                        {
                            len = strSetData.IndexOf("\"", iCntCols) - iCntCols;
                        }

                        strSetMaskArea = strSetData.Substring(iCntCols, len);

                        string strLog = string.Format("{0}={1}", PRIVACYMODE_PARAM_105_TBL[i], strSetMaskArea);
                        logList.Add(strLog);
                    }
                }
                if (logList.Count > 0)
                {
                    iCntRet = iCntRet + 1;
                    cgiIndexClassList.Add(1);
                    // All privacy pairs go to /cgi-bin/privacymode in one POST.
                    cgiNameList.Add(string.Format("/cgi-bin/privacymode"));
                    cgiParmList.Add(CombainCGIParms(logList));

                    logList.Clear();
                }

                //ログ情報をメモリ上に積み上げていく
                for (int i = 0; i < VMDAREA_105_TBL.Length; i++)
                {
                    iIdx = 0;
                    iCntCols = 0;
                    iIdxRet = 0;
                    // Motion-detection keys use the same first-occurrence search.
                    iIdx = strSetData.IndexOf(VMDAREA_105_TBL[i], 0);
                    if (iIdx >= 0)
                    {
                        iCntCols = iIdx + VMDAREA_105_TBL[i].Length + 2;

                        int len = strSetData.IndexOf("\n", iCntCols) - 2 - iCntCols;
                        if (len < 0)
                        {
                            len = strSetData.IndexOf("\"", iCntCols) - iCntCols;
                        }

                        // Example: a value start of 30 with a newline at 32 gives length 0, so two
                        // characters are read from 30 instead.
                        if (len == 0)
                        {
                            len = 2; //文字数2の0が入ってこないときの対策
                        }

                        strSetMaskArea = strSetData.Substring(iCntCols, len);

                        string strLog = string.Format("{0}={1}", VMDAREA_PARAM_105_TBL[i], strSetMaskArea);
                        logList.Add(strLog);
                    }
                }
                if (logList.Count > 0)
                {
                    iCntRet = iCntRet + 1;
                    cgiIndexClassList.Add(1);
                    // All motion-detection pairs go to /cgi-bin/set_vmdarea in one POST.
                    cgiNameList.Add(string.Format("/cgi-bin/set_vmdarea"));
                    cgiParmList.Add(CombainCGIParms(logList));

                    logList.Clear();
                }


                // 一件でもCGI起動がある場合
                if (iCntRet > 0)
                {
                    // The arrays are built from the same three lists, so entry i of each describes
                    // the same request.
                    iCGIhttpMethod = cgiIndexClassList.ToArray();
                    strCGIName = cgiNameList.ToArray();
                    strCGIParm = cgiParmList.ToArray();
                }
                else
                {	// 対象なし。
                    // With nothing found, empty arrays are returned rather than null, so the
                    // upload loop runs zero times.
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                }

                iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException exCtrl)
            {
                exAppl = exCtrl;
                WriteAppLog(exAppl);
                iRet = exAppl.ErrorCode;
            }
            catch (Exception exLib)
            {
                exSystem = exLib;
                WriteAppLog(exSystem);
                iRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                string strOKorNG;

                if (DeviceCtrl.IsSuccess(iRet))
                {
                    strOKorNG = "OK";
                }
                else
                {
                    strOKorNG = "NG";
                }

                TimeSpan ts = DateTime.Now - startTime;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}",
                                ts.TotalSeconds, strOKorNG));
            }
            return iRet;
        }

        // 付加情報設定2CGI
        protected override int Setdata2ParamToUpload(string strSetData,
                                                                ref int[] iCGIhttpMethod,
                                                                ref string[] strCGIName,
                                                                ref string[] strCGIParm,
                                                                ref bool[] breboot,
                                                                CamNetworkInfo camNwInfo)
        {
            // Turns the set-2 text into at most two requests: the bandwidth limit from a
            // line-start "BWC" key, and the network speed, sent only when it differs from the
            // camera's current speed and flagged for a reboot.
            int iRet = DeviceCtrl.ERR_END;
            int iCgiCnt = 0;

            List<int> cgiIndexClassList = null;
            List<string> cgiNameList = null;
            List<string> cgiParmList = null;
            List<bool> breootList = new List<bool>();

            AdminConsoleException exAppl = null;
            Exception exSystem = null;
            DateTime startTime = System.DateTime.Now;
            cgiIndexClassList = new List<int>();
            cgiNameList = new List<string>();
            cgiParmList = new List<string>();
            breootList = new List<bool>();

            try
            {
                // 帯域制限(行頭の設定のみ対象)
                int iIdx = 0;
                String strReturn1;
                while (true)
                {
                    // Same line-start search as for "BW," in set 1: a "BWC" not at a line start is
                    // skipped.
                    if (iIdx > strSetData.Length)
                    {
                        break;
                    }
                    // Searching from iIdx lets a skipped match be passed over on the next pass.
                    iIdx = strSetData.IndexOf("BWC", iIdx);

                    if (iIdx < 0)
                    {
                        break;
                    }
                    // Position 0 counts as a line start.
                    string strSetHex = (iIdx == 0) ? "\n" : strSetData.Substring(iIdx - 1, 1);
                    if (strSetHex == "\n")
                    {
                        // Example: "BWC" at 0 gives a value start of 5 (3 characters, the comma
                        // and the quote).
                        int iParamBegin = iIdx + "BWC".Length + 2;
                        // The name reads as an end, but the value is a length, e.g. a newline at 9
                        // with start 5 gives 2.
                        int iParamEnd = strSetData.IndexOf("\n", iParamBegin) - 2 - iParamBegin;
                        if (iParamEnd < 0)
                        {
                            iParamEnd = strSetData.IndexOf("\"", iParamBegin) - iParamBegin;
                        }

                        strReturn1 = strSetData.Substring(iParamBegin, iParamEnd);

                        iCgiCnt = iCgiCnt + 1;
                        cgiIndexClassList.Add(1);
                        cgiNameList.Add(string.Format("/cgi-bin/set_bandwidth"));
                        cgiParmList.Add(string.Format("bandwidth={0}", strReturn1));
                        // A bandwidth change is not followed by a reboot wait.
                        breootList.Add(false);
                        break;
                    }
                    iIdx = iIdx + 1;
                }

                // 通信速度(変更時のみ、設定後に再起動が必要)
                iIdx = strSetData.IndexOf("SPEED", 0);
                // "SPEED" takes its first occurrence anywhere in the text, without the line-start
                // check.
                if (iIdx >= 0)
                {
                    int iParamBegin = iIdx + "SPEED".Length + 2;
                    int iParamEnd = strSetData.IndexOf("\n", iParamBegin) - 2 - iParamBegin;
                    if (iParamEnd < 0)
                    {
                        iParamEnd = strSetData.IndexOf("\"", iParamBegin) - iParamBegin;
                    }

                    strReturn1 = strSetData.Substring(iParamBegin, iParamEnd);

                    // An unchanged speed adds no request. A null camNwInfo throws here and is
                    // reported as 5006/5002.
                    if (strReturn1 != camNwInfo.GetNetworkSpeed)
                    {
                        iCgiCnt = iCgiCnt + 1;
                        cgiIndexClassList.Add(1);
                        cgiNameList.Add(string.Format("/cgi-bin/network"));
                        cgiParmList.Add(string.Format("speed={0}", strReturn1));
                        // Changing the speed is flagged so the upload loop waits for the reboot
                        // before going on.
                        breootList.Add(true);
                    }
                }

                // 一件でもCGI起動がある場合
                if (iCgiCnt > 0)
                {
                    // The reboot list is kept parallel to the other three lists.
                    iCGIhttpMethod = cgiIndexClassList.ToArray();
                    strCGIName = cgiNameList.ToArray();
                    strCGIParm = cgiParmList.ToArray();
                    breboot = breootList.ToArray();
                }
                else
                {	// 対象なし。
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                    breboot = new bool[0];
                }

                iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException exCtrl)
            {
                exAppl = exCtrl;
                WriteAppLog(exAppl);
                iRet = exAppl.ErrorCode;
            }
            catch (Exception exLib)
            {
                exSystem = exLib;
                WriteAppLog(exSystem);
                iRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                string strOKorNG;

                if (DeviceCtrl.IsSuccess(iRet))
                {
                    strOKorNG = "OK";
                }
                else
                {
                    strOKorNG = "NG";
                }

                TimeSpan ts = DateTime.Now - startTime;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}",
                                ts.TotalSeconds, strOKorNG));
            }
            return iRet;
        }

        // 付加情報設定3CGI
        protected override int Setdata3ParamToUpload(string strSetData,
                                                                ref int[] iCGIhttpMethod,
                                                                ref string[] strCGIName,
                                                                ref string[] strCGIParm,
                                                                ref bool[] breboot,
                                                                CamNetworkInfo camNwInfo,
                                                                long mergeFlg)
        {
            // Runs the inherited merge routine into temporary lists, then copies over only the
            // entries whose CGI is set_h264 or set_h264_2, keeping all four lists aligned.
            int iRet = DeviceCtrl.ERR_END;

            List<int> logClassListTmp = new List<int>();
            List<string> logCgiNameListTmp = null;
            List<string> logCgiParmListTmp = null;

            List<int> cgiIndexClassList = new List<int>();
            List<string> cgiNameList = new List<string>();
            List<string> cgiParmList = new List<string>();
            List<bool> breootListTmp = null;
            List<bool> breootList = new List<bool>();

            AdminConsoleException exAppl = null;
            Exception exSystem = null;
            DateTime startTime = System.DateTime.Now;

            logCgiParmListTmp = new List<string>();
            logCgiNameListTmp = new List<string>();
            breootListTmp = new List<bool>();
            try
            {
                // The merge routine fills four parallel lists and returns a count; zero or less
                // means nothing to send.
                int iMergeCnt = Setdata3ParamMergeFlgToUpload(strSetData, logClassListTmp, logCgiNameListTmp, logCgiParmListTmp, breootListTmp, mergeFlg);

                if (iMergeCnt > 0)
                {	// 付加情報3のCGI起動が必要
                    // H.264設定のCGIのみ対象
                    for (int i = 0; i < logCgiNameListTmp.Count; i++)
                    {
                        // Entries for any other CGI are dropped, so a positive count can still end
                        // in empty arrays.
                        if 
                            (
                                logCgiNameListTmp[i].ToString() == "/cgi-bin/set_h264"
                                ||
                                logCgiNameListTmp[i].ToString() == "/cgi-bin/set_h264_2"
                            )
                        {
                            cgiIndexClassList.Add(logClassListTmp[i]);
                            cgiNameList.Add(logCgiNameListTmp[i]);
                            cgiParmList.Add(logCgiParmListTmp[i]);
                            breootList.Add(breootListTmp[i]);
                        }
                    }

                    // The arrays come from the filtered lists, so their length can be lower than
                    // the merge count.
                    iCGIhttpMethod = cgiIndexClassList.ToArray();
                    strCGIName = cgiNameList.ToArray();
                    strCGIParm = cgiParmList.ToArray();
                    breboot = breootList.ToArray();
                }
                else
                {	// 対象なし。
                    // Empty arrays rather than null, so the upload loop simply does not run.
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                    breboot = new bool[0];
                }
                iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException exCtrl)
            {
                exAppl = exCtrl;
                WriteAppLog(exAppl);
                iRet = exAppl.ErrorCode;
            }
            catch (Exception exLib)
            {
                exSystem = exLib;
                WriteAppLog(exSystem);
                iRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                string strOKorNG;

                if (DeviceCtrl.IsSuccess(iRet))
                {
                    strOKorNG = "OK";
                }
                else
                {
                    strOKorNG = "NG";
                }

                TimeSpan ts = DateTime.Now - startTime;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定3パラメータ設定: {0}秒 結果:{1}",
                                ts.TotalSeconds, strOKorNG));
            }
            return iRet;
        }

        #endregion

        #region カメラ個別のパラメータ情報作成処理

        #region 音声感度

        protected override void CreateDeviceValTableAudioSens()
        {
            base.CreateDeviceValTableAudioSens();
        }

        #endregion


        #region jpegのサイズ

        protected override void CreateDeviceValTableJpegResolution()
        {
            base.CreateDeviceValTableJpegResolution();
        }

        #endregion

        #region mpegのサイズ

        protected override void CreateDeviceValTableMpegResolution()
        {
            base.CreateDeviceValTableMpegResolution();
        }

        #endregion

        #region mpegの優先度

        protected override void CreateDeviceValTableMpegTransmissionPriority()
        {	// MPEG配信優先度
            // Two priority options mapped to 0 and 1, stored under the IXD_RESOL slot of
            // m_DeviceValTable.
            bool ret = true;

            // インスタンス生成
            Dictionary<int, object> cTable = new Dictionary<int, object>();
            // Keys are the int values of the eMpegSpecialPriority members.
            cTable.Add((int)DeviceCtrl.eMpegSpecialPriority.totallyFrame, 0);
            cTable.Add((int)DeviceCtrl.eMpegSpecialPriority.totallyResolution, 1);

            // インスタンス生成
            if (ret == m_DeviceValTable.ContainsKey((int)DeviceCtrl.eValDeviceValTableIndex.IXD_RESOL))
            {	// すでに生成済み
                // An existing table is replaced rather than merged, so only these two entries
                // remain.
                m_DeviceValTable[((int)DeviceCtrl.eValDeviceValTableIndex.IXD_RESOL)] = cTable;
            }
            else
            {	// まだ未生成
                m_DeviceValTable.Add((int)DeviceCtrl.eValDeviceValTableIndex.IXD_RESOL, cTable);
            }
        }
        #endregion


        #region mpegフレーム数

        protected override void CreateDeviceValTableMpegFramerate()
        {
            bool bRet = true;
						
			// インスタンス生成
            Dictionary<int, object> cTable = new Dictionary<int, object>();
			// Keys 0 to 7 map to frame-rate strings; "7.5" is the one value that is not a whole
			// number.
			cTable.Add(0, "1");	//"0:1/1"
			cTable.Add(1, "3");	//"1:1/3"
			cTable.Add(2, "5");	//"2:1/5"
			cTable.Add(3, "7.5");	//"3:1/7.5"
			cTable.Add(4, "10");	//"4:1/10"
			cTable.Add(5, "15");	//"5:1/15"
			cTable.Add(6, "20");	//"6:1/20"
            cTable.Add(7, "30");	//"7:1/30"

            // インスタンス生成
            if (bRet == m_DeviceValTable.ContainsKey((int)DeviceCtrl.eValDeviceValTableIndex.FRAM_MAX))
            {	// すでに生成済み
                // Stored under FRAM_MAX, replacing any table already there.
                m_DeviceValTable[((int)DeviceCtrl.eValDeviceValTableIndex.FRAM_MAX)] = cTable;
            }
            else
            {	// まだ未生成
                m_DeviceValTable.Add((int)DeviceCtrl.eValDeviceValTableIndex.FRAM_MAX, cTable);
            }
		}

		#endregion


		#region mpegビットレート

		protected override void CreateDeviceValTableMpegBandwidth()
		{
            // Only the base bandwidth table.
            base.CreateDeviceValTableMpegBandwidth();
		}

		#endregion


        #region 侵⼊物体検知感度

        protected override void CreateDeviceValTableVmdDetectSensitive()
        {
            // Only the base sensitivity table.
            base.CreateDeviceValTableVmdDetectSensitive();
        }

		#endregion

		#endregion


		#region カメラ個別のパラメータ文字列作成処理


		#region mpeg

		protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			// The cast throws if the property object is not a PropCamera.
			PropCamera prop = (PropCamera)deviceProperty;

			// Returns 0 without adding text when the record-size setting is not flagged for
			// upload.
			if (false == prop.UploadTargetFlag[(int)CmnDef.eDeviceVariationKind.UPLOAD_TARGETS_RECORDSIZE102])
			{
				// 無変更判定による対象外
				return 0;
			}

			// A value of 0 switches the CGI and parameter names to their H.264 forms before the
			// base builds the text.
			int iResultOut = (int)prop.GetValue((int)CmnDef.eDeviceVariationKind.UPLOAD_TARGETS_RECORDSIZE102);
			if (0 == iResultOut)
			{	// H.264動作
				// CGI名称: set_h264,set_h264_2
				ChangeToMpegH264CGI();
			}

			// The base builds the text with whatever names the tables hold now. This class never
			// switches them back, so later builds on the same instance keep the H.264 names.
			return base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);
		}

		protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			// Second-stream version of CreateCgiTextMpeg, using the same flag and the same value
			// check.
			PropCamera prop = (PropCamera)deviceProperty;

			if (false == prop.UploadTargetFlag[(int)CmnDef.eDeviceVariationKind.UPLOAD_TARGETS_RECORDSIZE102])
			{
				// 無変更判定による対象外
				return 0;
			}

			int iResultOut = (int)prop.GetValue((int)CmnDef.eDeviceVariationKind.UPLOAD_TARGETS_RECORDSIZE102);
			if (0 == iResultOut)
			{
				// CGI名称: set_h264,set_h264_2
				ChangeToMpegH264CGI();
			}

			// The base second-stream builder reads the tables as changed above.
			return base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);
		}

		#endregion

		#region jpeg撮像モード

		/// <summary>
		/// JPEG撮像モード(1.3M/3M)の設定パラメータを作成します。
		/// 3Mモードへの変更時は、解像度320を使用する設定と競合しないかをカメラに確認します。
		/// </summary>
		/// <param name="deviceProperty">カメラのプロパティ</param>
		/// <param name="strCGITexts">配信コードを追加する参照先</param>
		/// <returns>0:成功 , 16:設定値を取得できない , 17:3Mモードと両立しない設定あり</returns>
		protected override int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			// Builds two requests, JPEG resolution then capture mode, unless the camera is already
			// in the wanted mode. A change to mode 1 is first checked against four camera pages.
			// Page fetches throw AdminConsoleException on an HTTP failure, and this method does
			// not catch it.
			PropCamera prop = (PropCamera)deviceProperty;

			if (false == prop.UploadTargetFlag[(int)CmnDef.eDeviceVariationKind.UPLOAD_TARGETS_IMAGECAPTUREMODE103])
			{
				// 無変更判定による対象外
				return 0;
			}

			// An unsupported property for this model adds nothing and counts as success.
			if (false == prop.IsSupportProperty(prop.ModelNo, (int)CmnDef.eDeviceVariationKind.UPLOAD_TARGETS_IMAGECAPTUREMODE103))
			{
				// 未サポート
				return 0;
			}

			// 0 and 1 are the only values mapped to a mode name below.
			int iCaptureMode = (int)prop.GetValue((int)CmnDef.eDeviceVariationKind.UPLOAD_TARGETS_IMAGECAPTUREMODE103);

			// カメラ側の現在の撮像モード
			string strSetdataText = GetCameraPageText("/cgi-bin/setdata");
			// Current mode is read from the camera's setdata page. An empty result skips the
			// comparison and the change goes ahead.
			string strCurMode = GetKeywordString("IMAGESELECT,\"", strSetdataText, true);
			if (false == string.IsNullOrEmpty(strCurMode))
			{
				string strModeText;
				// Maps the wanted value to the text the camera reports for it.
				if (0 == iCaptureMode)
				{
					strModeText = "1.3m";
				}
				else if (1 == iCaptureMode)
				{
					strModeText = "3m";
				}
				else
				{
					// For any other value the search text is empty. IndexOf with an empty string
					// returns 0, so such a value returns early as "no change" whenever the current
					// mode was read.
					strModeText = string.Empty;
				}

				// The current mode must start with the wanted text, ignoring case: "3M" against
				// "3m" gives 0 and returns, but "1.3M" against "3m" gives 2, so it counts as a
				// change.
				if (0 == strCurMode.IndexOf(strModeText, StringComparison.CurrentCultureIgnoreCase))
				{	// 変更なし
					return 0;
				}
			}

			// Only a change to mode 1 is checked for conflicts; mode 0 goes straight to building
			// the requests.
			if (1 == iCaptureMode)
			{	// 3Mモードへの変更
				string strValue;
				int iValue;

				// SDメモリー記録
				string strSdText = GetCameraPageText("/admin/setup_sdcard.html");
				// Code 16 means a value could not be found on a page; 17 means an active setting
				// uses resolution 320.
				strValue = FindKeywordByHtmlText(strSdText, "var giUseSd =");
				if (true == string.IsNullOrEmpty(strValue))
				{
					return 16;
				}
				iValue = ParseHtmlIntValue(strValue);
				if (1 == iValue)
				{
					strValue = FindKeywordByHtmlText(strSdText, "var gsSdMode =");
					if (true == string.IsNullOrEmpty(strValue))
					{
						return 16;
					}
					// SD recording conflicts only when it is on (1), its mode contains "local" and
					// its resolution is 320.
					if (0 <= strValue.IndexOf("local", StringComparison.CurrentCultureIgnoreCase))
					{
						strValue = FindKeywordByHtmlText(strSdText, "var sResolution =");
						if (true == string.IsNullOrEmpty(strValue))
						{
							return 16;
						}
						// ParseHtmlIntValue strips quotes and semicolons, so "\"320\";" compares
						// as 320.
						if (320 == ParseHtmlIntValue(strValue))
						{
							return 17;
						}
					}
				}

				// FTP定期送信
				string strTcftpText = GetCameraPageText("/admin/setup_tcftp.html");
				// Periodic FTP sending conflicts when it is on and its resolution is 320.
				strValue = FindKeywordByHtmlText(strTcftpText, "var iTimerCtr =");
				if (true == string.IsNullOrEmpty(strValue))
				{
					return 16;
				}
				iValue = ParseHtmlIntValue(strValue);
				if (1 == iValue)
				{
					strValue = FindKeywordByHtmlText(strTcftpText, "var iResolution =");
					if (true == string.IsNullOrEmpty(strValue))
					{
						return 16;
					}
					if (320 == ParseHtmlIntValue(strValue))
					{
						return 17;
					}
				}

				// アラーム時のFTP送信
				string strAlarmText = GetCameraPageText("/cgi-bin/get_alarm");
				// FTP sending on alarm is checked the same way, with its own resolution variable.
				strValue = FindKeywordByHtmlText(strAlarmText, "var iFtpAlarm =");
				if (true == string.IsNullOrEmpty(strValue))
				{
					return 16;
				}
				iValue = ParseHtmlIntValue(strValue);
				if (1 == iValue)
				{
					strValue = FindKeywordByHtmlText(strAlarmText, "var sResolution =");
					if (true == string.IsNullOrEmpty(strValue))
					{
						return 16;
					}
					if (320 == ParseHtmlIntValue(strValue))
					{
						return 17;
					}
				}

				// システム(配信優先)
				string strSystemText = GetCameraPageText("/admin/setup_system.html");
				// Delivery priority 1 together with a kind containing "jpeg" is refused outright,
				// with no resolution check.
				strValue = FindKeywordByHtmlText(strSystemText, "var sPriority =");
				if (true == string.IsNullOrEmpty(strValue))
				{
					return 16;
				}
				iValue = ParseHtmlIntValue(strValue);
				if (1 == iValue)
				{
					// The kind is compared ignoring case, so "JPEG" and "jpeg" both match.
					string strKind = FindKeywordByHtmlText(strSystemText, "var skind =");
					if (true == string.IsNullOrEmpty(strKind))
					{
						return 16;
					}
					if (0 <= strKind.IndexOf("jpeg", StringComparison.CurrentCultureIgnoreCase))
					{
						return 17;
					}
				}
			}

			int iRet;
			CGIText cgiText;
			string strCGIParm = string.Empty;

			// JPEG解像度
			iRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegResolution, 1, ref strCGIParm);
			if (0 != iRet)
			{
				return iRet;
			}
			cgiText = new CGIText();
			cgiText.CGIName = GetCgiName(eCGIKinds.CamCgiJpeg);
			cgiText.CGIParm = strCGIParm;
			strCGITexts.Add(cgiText);

			// 撮像モード
			strCGIParm = string.Empty;
			// The mode request carries the wanted value and goes after the resolution request.
			iRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode, iCaptureMode, ref strCGIParm);
			if (0 != iRet)
			{
				return iRet;
			}
			cgiText = new CGIText();
			cgiText.CGIName = GetCgiName(eCGIKinds.CamCgiImageCaptureMode);
			cgiText.CGIParm = strCGIParm;
			strCGITexts.Add(cgiText);

			return 0;
		}

		// カメラのページを取得し、応答文字列を返します(失敗時は例外)
		private string GetCameraPageText(string strPath)
		{
			// Uses the inherited m_HttpProtocol, so it must be set up before capture-mode text is
			// built.
			WebResult result = m_HttpProtocol.HttpGet(strPath, ProtocolHttp.ResponseTypes.Buffered);
			if (false == m_HttpProtocol.IsSuccess(result.StatusCode))
			{
				// The status code alone becomes the exception's error code; no class code is
				// combined with it.
				throw new AdminConsoleException(result.StatusCode);
			}
			return result.ResponseString;
		}

		// HTML内の値(「;」「"」付き)を数値に変換します(変換できない場合は0)
		private static int ParseHtmlIntValue(string strValue)
		{
			// Strips semicolons and double quotes. Surrounding spaces are accepted by
			// int.TryParse, so " 1;" gives 1.
			string strNum = strValue.Replace(";", string.Empty);
			strNum = strNum.Replace("\"", string.Empty);
			int iValue = 0;
			// A failed parse leaves 0, so text that is not a number reads as "off" in the checks
			// above.
			int.TryParse(strNum, out iValue);
			return iValue;
		}

		#endregion

		/// <summary>
		/// カメラ側のVMDエリア設定タグから、ＯＳＤ用エリア設定を行う機種用
		/// </summary>
		/// <param name="deviceProperty">カメラのプロパティ</param>
		/// <param name="strCGITexts">配信コードを追加する参照先</param>
		/// <returns>0:成功 , 0以外:失敗</returns>
		protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
            // Builds one set_vmdarea request: four corners per area for up to the maximum area
            // count, then a state per area and a single sensitivity if the model supports them.
            // Any nonzero code from CreateCGIParm is returned at once and nothing is added.
            bool bRet = true;

			PropCamera prop = (PropCamera)deviceProperty;

			if (false == prop.UploadTargetFlag[(int)CmnDef.eDeviceVariationKind.UPLOAD_TARGETS_VMDAREA])
			{   // 無変更判定による対象外
				return 0;
			}

			// A false value means nothing is sent, even when the area flag says the areas changed.
			if (false == (bool)prop.GetValue((int)CmnDef.eDeviceVariationKind.UPLOAD_TARGETS_VMDAREA))
			{   // ＯＳＤ表示しないので、カメラ側に何もしてほしくない。
				return 0;
			}
			// カメラ側処理に渡すＣＧＩ送信パラメータ列(部分)
			string strCGIParm = null;
			// カメラ側処理に渡すＣＧＩ送信パラメータ列(一覧)
			List<string> cgiParmList = new List<string>();

			// 最大項目数
			int nMaxCnt = prop.GetMaximumPropertyItemCount((int)CmnDef.eDeviceVariationKind.UPLOAD_TARGETS_VMDAREACOUNT);

			// nMaxCnt is the number of area slots; zero or less skips both per-area loops.
			if (bRet == prop.IsSupportProperty(prop.ModelNo, (int)CmnDef.eDeviceVariationKind.UPLOAD_TARGETS_VMDAREACOUNT))
			{	// VMD領域左上、右下(最大４つ)
				strCGIParm = null;
				int nCurCnt = 0;	// 現在カウント数

				// The loop runs at least once, so it is guarded by the positive count.
				if (0 < nMaxCnt)
				{	// 最大項目数が未取得ではない。
					nCurCnt = 1;
					do
					{
						object objGetValue;		// 先頭値取得

						// The item index is zero-based while the area number passed to
						// CreateCGIParm starts at 1; e.g. with 4 slots, items 0 to 3 become areas
						// 1 to 4.
						objGetValue = prop.GetValue((int)CmnDef.eDeviceVariationKind.UPLOAD_TARGETS_VMDAREACOUNT, nCurCnt - 1);
						if (null != objGetValue)
						{	// 参照成功。

							AlarmVmdArea alarmVmdArea= (AlarmVmdArea)objGetValue;	// 型キャスト

							int nRet;

							// Adds four pairs per area: top-left X and Y, then bottom-right X and
							// Y, all numeric.
							nRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric, nCurCnt,
                                                 alarmVmdArea.PosTopLeft.X, ref strCGIParm);
							if (0 != nRet)
							{
								return nRet;
							}
							cgiParmList.Add(strCGIParm);

							nRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric, nCurCnt,
                                                 alarmVmdArea.PosTopLeft.Y, ref strCGIParm);
							if (0 != nRet)
							{
								return nRet;
							}
							cgiParmList.Add(strCGIParm);

							nRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric, nCurCnt,
                                                 alarmVmdArea.PosBottomRight.X, ref strCGIParm);
							if (0 != nRet)
							{
								return nRet;
							}
							cgiParmList.Add(strCGIParm);

							nRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric, nCurCnt,
                                                 alarmVmdArea.PosBottomRight.Y, ref strCGIParm);
							if (0 != nRet)
							{
								return nRet;
							}
							cgiParmList.Add(strCGIParm);

						}
						// A null slot adds no pairs but still uses up its area number, so later
						// areas keep their numbers.
						nCurCnt++;

					} while ((nCurCnt - 1) < nMaxCnt);  // 最大項目数が到達するまで実施
				}
			}

			// State and sensitivity are sent only when the model supports the first-area display
			// property.
			if (bRet == prop.IsSupportProperty(prop.ModelNo, (int)CmnDef.eDeviceVariationKind.UPLOAD_TARGETS_VMDAREA_DISPLAY1))
			{	// VMD状態表示
				strCGIParm = null;
				int nCurCnt = 0;

				if (0 < nMaxCnt)
				{	// 最大項目数が未取得ではない。

					nCurCnt = 0;
					object objGetValue;
					do
					{
						// Here the counter is zero-based; the area number is nCurCnt + 1.
						objGetValue = prop.GetValue((int)CmnDef.eDeviceVariationKind.UPLOAD_TARGETS_VMDAREA_DISPLAY1, nCurCnt);

						if (null != objGetValue)
						{	// 参照成功。

							int nRet;
							// The state flag is sent as 1 for true and 0 for false.
							nRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdState, DeviceCtrl.eValueKinds.eValNumeric, nCurCnt + 1,
                                                 ((bool)objGetValue ? 1 : 0), ref strCGIParm);
							if (0 != nRet)
							{
								return nRet;
							}
							cgiParmList.Add(strCGIParm);
						}
						nCurCnt++;
					} while (nCurCnt < nMaxCnt);    // 最大項目数が到達するまで実施
				}

				// Sensitivity is read once, from item 0, and sent as a single parameter with no
				// area number.
				if (bRet == prop.IsSupportProperty(prop.ModelNo, (int)CmnDef.eDeviceVariationKind.UPLOAD_TARGETS_VMDAREA_SENSITIVITY1))
				{	// 感度
					object objGetValue = prop.GetValue((int)CmnDef.eDeviceVariationKind.UPLOAD_TARGETS_VMDAREA_SENSITIVITY1, 0);  // 最初の見出し

					if (null != objGetValue)
					{	// 参照成功。

						strCGIParm = null;
						int nRet;
						// The value is unboxed straight to int and uses the two-argument
						// CreateCGIParm overload.
						nRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive, (int)objGetValue, ref strCGIParm);
						if (0 != nRet)
						{
							return nRet;
						}

						cgiParmList.Add(strCGIParm);
					}
				}
			}

			// The request is added even if no pairs were collected, e.g. when nMaxCnt is 0.
			CGIText cgiText = new CGIText();
			cgiText.CGIName = GetCgiName(eCGIKinds.CamCgiVmdArea);
			cgiText.CGIParm = CombainCGIParms(cgiParmList);
			strCGITexts.Add(cgiText);

			return 0;
		}

		private void ChangeToMpegH264CGI()
		{
			// CGI名称: set_h264,set_h264_2
			// パラメータ名称: h264_～
			this.m_CgiNameTable[(int)CmnDef.eCgiIdTableIdx.IXD_SET_MPEG4] = "set_h264";
			// Renames both MPEG CGI slots in m_CgiNameTable, then points the MPEG parameter
			// templates at h264_ names. Later text building for this instance picks these up.
			this.m_CgiNameTable[(int)CmnDef.eCgiIdTableIdx.IXD_SET_MPEG4_2] = "set_h264_2";

			// Each template keeps the "{0}" slot that CreateCGIParm fills with the value.
			this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
			this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode2] = "h264_rtsp_mode2={0}";

			// Delivery type, quality and transmit templates switch to their h264_ names in the
			// same table.
			this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
			this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegQuality] = "h264_quality={0}";
			this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegTransmit] = "h264_transmit={0}";

			this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
			this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegResolution] = "h264_resolution={0}";
			this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegBandwidth] = "h264_bandwidth={0}";

			this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegIvop] = "h264_Ivop={0}";
			this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
		}

		#endregion
	}
}
