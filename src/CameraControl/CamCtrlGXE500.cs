/*
 * Drives one camera model over HTTP CGI and FTP, building on CamCtrlNP502 and overriding its
 * per-model hooks. The constructor fixes the camera-title CGI template, the set of CGI kinds
 * reported as integrated, and the setup file name and FTP folder. Configuration goes up as .conf
 * files (plus a setup data file in UploadFTPInfo) over FTP, or as bandwidth and speed CGI posts
 * parsed from setting text. When the camera reports no FTP access, the FTP port or server is
 * opened first and closed afterwards. Reboot and firmware waits sleep a fixed time before handing
 * over to the base checks. UploadPropertyConf stores the ports and credentials that the FTP and
 * HTTP helpers it calls then read.
 */
using System;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// Most overrides either add fixed waits, return fixed results, or pass straight through to the
    /// CamCtrlNP502 implementation. The FTP and CGI upload paths, the FTP download path and the CGI
    /// text builders hold the model-specific logic.
    /// </summary>
    public class CamCtrlGXE500 : CamCtrlNP502
    {
        /// <summary>
        /// Durations in milliseconds, cast to int where used; Dummy gives the enum a zero member.
        /// </summary>
        protected enum eMaxSize
        {
            Dummy = 0,

            /// <summary>CGI応答受信タイムアウト</summary>
            TimeoutRecvResUploadCGI = 10000,
            /// <summary>Wait 150s for Reboot device</summary>
            WaitTimeRebootDevice = 150 * 1000,
            /// <summary>
            /// 300 * 1000 = 300000 ms, five minutes.
            /// </summary>
            WaitTimeRebootAndUpdateFirmware = 300 * 1000,
        }

        /// <summary>
        /// Only the keys matter: IsIntegrateCGI checks membership, and every value stored is 0.
        /// </summary>
        protected Dictionary<CamCtrl.eCGIKinds, int> m_cmnCGIText;
        #region - ｸﾞﾛｰﾊﾞﾙ定数 -
        /// <summary>
        /// Read-only view of the base field m_CurSetupFileName; this class never assigns it, so it
        /// holds whatever the base code last stored, possibly null.
        /// </summary>
        protected string CurrentSetupFile2 { get { return m_CurSetupFileName; } }
        /// <summary>
        /// Remote FTP directory entered before .conf and setup uploads; the constructor sets it to
        /// C:\ on the device side.
        /// </summary>
        protected string SetupFolder = null;
        /// <summary>
        /// Used both as the local file name under the per-address data folder and as the remote
        /// name on upload.
        /// </summary>
        protected string NewSetupFile = null;
        #endregion

        #region - プロパティ -
        /// <summary>
        /// The value 86 is also tested in CreateCgiTextJpeg against the device property's own
        /// ModelNo.
        /// </summary>
        public override int ModelNo
        {
            get { return 86; }
        }


        /// <summary>GXE500設定ファイル名(拡張子も含む)</summary>
        public string CurSetupFileName
        {
            get { return CurrentSetupFile2; }
        }

        /// <summary>GXE500設定ファイルが入ったフォルダ名</summary>
        public string SetupFolerName
        {
            // Returned to ChangeDirectory by both FTP upload paths.
            get { return SetupFolder; }
        }


        /// <summary>GXE500更新設定ファイル名名(拡張子も含む)</summary>
        public string NewSetupFileName
        {
            // UploadFTPInfo combines this with the local data folder to build the file it creates
            // and then deletes.
            get { return NewSetupFile; }
        }
        #endregion


        #region - コンストラクタ -
        /// <summary>
        /// Construct the CamCtrlGXE500.
        /// </summary>
        public CamCtrlGXE500()
        {
            // Stays false until every step below finishes, so a throw from any of them makes the
            // finally block call Dispose(true) before the exception propagates.
            bool bSuccess = false;

            // The title template takes a channel suffix and a title: with the empty suffix used
            // for channel 1 it renders as cam_title=Name, and for channel 2 as cam_title2=Name.
            try
            {
                // GXE500 only
                m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmCamTitle] = "cam_title{0:s}={1:s}";

                // Dictionary.Add throws on a repeated key, so each of the 13 kinds must appear
                // once; such a throw would trigger the Dispose path below.
                m_cmnCGIText = new Dictionary<CamCtrl.eCGIKinds, int>();
                m_cmnCGIText.Add(CamCtrl.eCGIKinds.CamCgiLineSpeed, 0);
                m_cmnCGIText.Add(CamCtrl.eCGIKinds.CamCgiAlm, 0);
                m_cmnCGIText.Add(CamCtrl.eCGIKinds.CamCgiAlmNotice, 0);

                m_cmnCGIText.Add(CamCtrl.eCGIKinds.CamCgiJpeg, 0);
                m_cmnCGIText.Add(CamCtrl.eCGIKinds.CamCgiMpegRtsp, 0);
                m_cmnCGIText.Add(CamCtrl.eCGIKinds.CamCgiMpeg, 0);

                m_cmnCGIText.Add(CamCtrl.eCGIKinds.CamCgiAudio, 0);
                m_cmnCGIText.Add(CamCtrl.eCGIKinds.CamCgiVmdAlarm, 0);

                m_cmnCGIText.Add(CamCtrl.eCGIKinds.CamCgiVmdArea, 0);
                m_cmnCGIText.Add(CamCtrl.eCGIKinds.CamCgiSD, 0);
                m_cmnCGIText.Add(CamCtrl.eCGIKinds.CamCgiNTP, 0);
                m_cmnCGIText.Add(CamCtrl.eCGIKinds.CamCgiDate, 0);
                m_cmnCGIText.Add(CamCtrl.eCGIKinds.CamCgiUser, 0);

                // 設定ファイル
                NewSetupFile = "gxe500setup.dat";
                // A device-side FTP path, not a local one; UploadFTPInfo and UploadFTPInfoConf
                // pass it to ChangeDirectory.
                SetupFolder = @"C:\";

                // Reached only when no statement above has thrown.
                bSuccess = true;
            }
            finally
            {
                if (!bSuccess)
                {
                    Dispose(true);
                }
            }
        }
        #endregion

        #region - パブリックメソッド -
        /// <summary>
        /// Download the Setup file to PC for GXE500.
        /// </summary>
        /// <param name="ipAddr">IP address of target device</param>
        /// <param name="strWinSavePath">Setup file dir. On Windows</param>
        /// <returns>0:Success error code:Fail</returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            // Saved under CurSetupFileName (the name DownloadProperty last saved under, or null before any save).
            var curSetupFileName = this.CurSetupFileName;
            // Passes false as the fourth argument, so the two- and three-argument overloads behave
            // alike except for where the file name comes from.
            return this.DownloadSetupFile(ipAddr, strWinSavePath, curSetupFileName, false);
        }

        /// <summary>
        /// Download the Setup file to PC for GXE500.
        /// </summary>
        /// <param name="ipAddr">IP address of target device</param>
        /// <param name="strWinSavePath">Setup file dir. On Windows</param>
        /// <param name="strWinSaveFileName">Setup file name. On Windows</param>
        /// <returns>0:Success error code:Fail</returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            // Same as the two-argument overload, but the caller chooses the saved file name.
            return this.DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }



        public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
        {
            // Does no device communication and returns the success code for any input;
            // MakeDllRetCode(ERR_NO, ERR_NO) is the success value used throughout this class.
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
        }

        /// <summary>FTP情報アップロードに使用します。</summary>
        /// <param name="ipAddr"></param>
        /// <param name="getsyscfgData">システムコンフィグ情報</param>
        /// <param name="strFileDataAll">アップロードするファイルのパス</param>
        /// <param name="camNwInfo">IPアドレス等を取得する。</param>
        /// <returns></returns>
        public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            // Sequence: write the setup data file locally, filter the paths, make FTP reachable if
            // needed, connect, upload the setup file and the .conf files, disconnect, then wait
            // for the reboot. The finally block closes what this call opened and deletes the local
            // file.
            var nRet = 0;

            bool bUseIdentifyHttpPort = false;
            ProtocolFtpExt pFtp = null;
            // HTTP access uses the port and credential fields; it is needed only to read network
            // info and to open or close the FTP port.
            ProtocolHttp pHttpPort = new ProtocolHttp(ipAddr, m_nHttpPortNo, m_strAdminUserName, m_strAdminPassword);

            string strFilePath = string.Empty;
            string strSaveDir = string.Empty;

            var listUseStrFileDataPath = new List<string>();
            var dtBegin = DateTime.Now;
            try
            {
                var arry = new object[] { };
                // The joined path is used as the format string with an empty argument array, so
                // for a path without braces the result equals the plain concatenation of DataPath
                // and the address text.
                strSaveDir = string.Format(SharedInstance.DataPath + "\\" + ConvertIp.ToString(ipAddr.GetAddressBytes()), arry);
                // A per-address subfolder keeps setup files for different cameras apart; it is
                // removed in the finally block if left empty.
                if (!Directory.Exists(strSaveDir))
                {
                    Directory.CreateDirectory(strSaveDir);
                }
                arry = new object[] { };
                strFilePath = strSaveDir + string.Format(@"\" + this.NewSetupFileName, arry);

                // 付加情報ファイル　作成
                if (!File.Exists(strFilePath))
                {
                    // The file is written only when absent, so a file left from an earlier call is
                    // uploaded unchanged; a null getsyscfgData gives an empty file.
                    var fs = new FileStream(strFilePath, FileMode.Create, FileAccess.ReadWrite);
                    if (null != getsyscfgData)
                    {
                        for (int i = 0; i < getsyscfgData.Length; i++)
                        {
                            fs.WriteByte(getsyscfgData[i]);
                        }
                    }
                    fs.Close();
                }

                // ファイル名を持つパスだけを抽出
                var j = 0;
                // Keeps only entries with a file-name part, for example C:\work\a.conf but not
                // C:\work\. A null strFileDataAll throws here and ends in the generic 5006/5002
                // result.
                while (j < strFileDataAll.Length)
                {
                    string strTarget = Path.GetFileName(strFileDataAll[j]);
                    if (!string.IsNullOrEmpty(strTarget))
                    {
                        listUseStrFileDataPath.Add(strFileDataAll[j]);
                    }
                    j++;
                }

                // When the caller supplies network info, it also owns the FTP port state. Only
                // when it is null does this method fetch the info, open the port if needed, and
                // mark itself responsible for closing it.
                if (null == camNwInfo)
                {
                    bUseIdentifyHttpPort = true;
                    camNwInfo = new CamNetworkInfo();
                    nRet = camNwInfo.DownloadNetworkInfo(pHttpPort);
                    if (!DeviceCtrl.IsSuccess(nRet))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7047, nRet));
                    }
                    // CanAccessFtp false means the camera's FTP port must be opened through HTTP
                    // before the FTP connect below can succeed.
                    if (!camNwInfo.CanAccessFtp)
                    {
                        nRet = OpenPort(DeviceCtrl.UriSchemes.Ftp, pHttpPort, string.Empty);
                        if (!DeviceCtrl.IsSuccess(nRet))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5011, nRet));
                        }
                    }
                }
                // The FTP connection reads the FtpPortNo, AdminUserName and AdminPassword
                // properties, while the HTTP object above reads the m_ fields directly.
                pFtp = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);
                nRet = pFtp.Connect();
                if (!pFtp.IsSuccess(nRet))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5009, nRet));
                }
                var retCode_NG550 = new int[] { ProtocolFtpExt.RetStateFileUnavailable };

                // A RetStateFileUnavailable reply is tolerated, and the uploads then go to
                // whatever directory the session is in; any other failure disconnects and throws
                // 5013.
                nRet = pFtp.ChangeDirectory(this.SetupFolerName);
                if (!pFtp.IsSuccess(nRet))
                {
                    if (ProtocolFtpExt.RetStateFileUnavailable != nRet)
                    {
                        pFtp.Disconnect();
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5013, nRet));
                    }
                }

                // The setup file goes up first. On failure the method logs, disconnects, closes
                // the port when FTP was not accessible, and returns 7046 wrapping the FTP code;
                // the finally block still runs and deletes the local file.
                nRet = pFtp.UploadFile(strFilePath, this.NewSetupFileName);
                if (!pFtp.IsSuccess(nRet))
                {
                    SharedInstance.AppLog.Write(string.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}",
                        ConvertIp.ToString(ipAddr.GetAddressBytes()),
                        nRet));
                    pFtp.Disconnect();
                    if (!camNwInfo.CanAccessFtp)
                    {
                        ClosePort(DeviceCtrl.UriSchemes.Ftp, pHttpPort, string.Empty);
                    }
                    return DeviceCtrl.MakeDllRetCode(7046, nRet);
                }

                // 0～　FTP情報件数分　アップロード
                for (int i = 0; i < listUseStrFileDataPath.Count; i++)
                {
                    // Only .conf files are sent, with a case-insensitive extension match, under
                    // their bare names: D:\in\Cam.CONF is stored as Cam.CONF. Other files in the
                    // list are skipped silently.
                    string szExt = Path.GetExtension(listUseStrFileDataPath[i]);

                    if (0 == string.Compare(
                            szExt, 
                            ".conf", 
                            true, 
                            CultureInfo.CurrentCulture))
                    {
                        // A failed .conf upload stops the loop, so files later in the list are not
                        // sent.
                        nRet = pFtp.UploadFile(listUseStrFileDataPath[i], Path.GetFileName(listUseStrFileDataPath[i]));
                        if (!pFtp.IsSuccess(nRet))
                        {
                            SharedInstance.AppLog.Write(string.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}",
                                ConvertIp.ToString(ipAddr.GetAddressBytes()),
                                nRet));
                            pFtp.Disconnect();
                            if (!camNwInfo.CanAccessFtp)
                            {
                                ClosePort(DeviceCtrl.UriSchemes.Ftp, pHttpPort, string.Empty);
                            }
                            return DeviceCtrl.MakeDllRetCode(7046, nRet);
                        }
                    }
                }

                pFtp.Disconnect();

                // Always waits here, at least 150 s through the override below, because the
                // uploaded files are followed by a device reboot; UploadFTPInfoConf waits only
                // when FTP was not accessible.
                WaitForReboot();

                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException ae)
            {
                WriteAppLog(ae);
                nRet = ae.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                nRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                // Covers the exception paths that leave the session open.
                if (null != pFtp && true == pFtp.IsConnected)
                {
                    pFtp.Disconnect();
                }

                // Closes the port only if this call fetched the network info itself, the camera
                // lacks FTP access, and the base state array still records the FTP port as open.
                if (true == bUseIdentifyHttpPort && null != camNwInfo && !camNwInfo.CanAccessFtp)
                {
                    if (true == m_OpenedPortStateArry[(int)DeviceCtrl.UriSchemes.Ftp])
                    {
                        // FTPポートを閉じる。
                        int nRetHttpClosed = ClosePort(DeviceCtrl.UriSchemes.Ftp, pHttpPort, string.Empty);
                        if (!DeviceCtrl.IsSuccess(nRetHttpClosed))
                        {
                            // On paths that reach the final return, a failed close replaces the
                            // result even after a successful upload; an early return inside the
                            // try block has already fixed its value, so it is unaffected.
                            nRet = DeviceCtrl.MakeDllRetCode(5012, nRetHttpClosed);
                        }
                    }
                }

                // 作成したファイルは削除
                if (!string.IsNullOrEmpty(strFilePath) && true == File.Exists(strFilePath))
                {
                    // The data folder is removed only if the deletion leaves it with no files or
                    // subfolders.
                    File.Delete(strFilePath);
                    if (true == Directory.Exists(strSaveDir) && Directory.GetFileSystemEntries(strSaveDir).Length == 0)
                    {
                        Directory.Delete(strSaveDir);
                    }
                }

                string strSucceed;
                if (true == DeviceCtrl.IsSuccess(nRet))
                {
                    strSucceed = "OK";
                }
                else
                {
                    strSucceed = "NG";
                }

                // Elapsed wall time and OK/NG go to Debug output only, which is compiled into
                // debug builds alone.
                var ts = DateTime.Now - dtBegin;
                Debug.WriteLine(string.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                                                ts.TotalSeconds,
                                                ConvertIp.ToString(ipAddr.GetAddressBytes()),
                                                strSucceed));
            }
            return nRet;
        }

        /// <summary>
        /// Turns the setting text into a list of CGI calls, sends them in order and stops at the
        /// first failure. A call marked for reboot waits for the device before the next one is
        /// sent.
        /// </summary>
        public override int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
            var nRetCode = 0;

            var dtBegin = DateTime.Now;
            try
            {
                // ■　設定情報のBW、SPEEDから各CGI名を作る -----------------------------------
                int[] iCgiHttpMethod = null;
                string[] strCgiNames = null;
                string[] strCgiParms = null;
                bool[] bReboot = null;

                // The out arrays stay null when the text needs no change; the loop guard below
                // then skips sending and the method reports success.
                nRetCode = Setdata2ParamToUpload(strSetData, ref iCgiHttpMethod, ref strCgiNames, ref strCgiParms, ref bReboot, camNwInfo);
                if (!DeviceCtrl.IsSuccess(nRetCode))
                {
                    // Thrown to reach the catch block, which returns the helper's own code
                    // unchanged.
                    throw new AdminConsoleException(nRetCode);
                }

                // -------------------------------------------------------

                ProtocolHttp pHttpSetdata2Request = new ProtocolHttp(ipAddr, m_nHttpPortNo, m_strAdminUserName, m_strAdminPassword);
                // The four arrays are parallel: index i of each describes the same CGI call.
                for (int i = 0; null != strCgiNames && i < strCgiNames.Length; i++)
                {
                    // Method 1 means POST, and every entry this class's Setdata2ParamToUpload
                    // builds uses it; any other value is sent as a GET.
                    if (iCgiHttpMethod[i] == 1)
                    {
                        int nHttpState_POST = -1;
                        string strHttpResponse_POST = string.Empty;
                        nRetCode = pHttpSetdata2Request.HttpPost(strCgiNames[i], string.Empty, strCgiParms[i], ref nHttpState_POST, ref strHttpResponse_POST);
                        if (!pHttpSetdata2Request.IsSuccess(nRetCode))
                        {
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                                                       pHttpSetdata2Request.UriText,
                                                                       strCgiNames[i],
                                                                       strCgiParms[i],
                                                                       nHttpState_POST,
                                                                       strHttpResponse_POST,
                                                                       pHttpSetdata2Request.LastOsError));
                            // Returns 5006 wrapping the HTTP result, so calls after the failed one
                            // are not sent; the finally block still logs NG.
                            return DeviceCtrl.MakeDllRetCode(5006, nRetCode);
                        }
                        else
                        {
                            if (true == bReboot[i])
                            {
                                WaitForReboot();
                            }
                        }
                    }
                    else // GET
                    {
                        // The GET form joins name and parameters as a query, for example
                        // /cgi-bin/network?speed=X.
                        string szQuery2upload = string.Format("{0}?{1}", strCgiNames[i], strCgiParms[i]);
                        var response = pHttpSetdata2Request.HttpGet(szQuery2upload, StdProtocolCommon.ResponseTypes.String);
                        if (!pHttpSetdata2Request.IsSuccess(response.StatusCode))
                        {
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                                                       pHttpSetdata2Request.UriText,
                                                                       strCgiNames[i],
                                                                       strCgiParms[i],
                                                                       response.StatusCode,
                                                                       response.ResponseString,
                                                                       pHttpSetdata2Request.LastOsError));
                            // For GET the HTTP status code, not a protocol return code, is wrapped
                            // into the result.
                            return DeviceCtrl.MakeDllRetCode(5006, response.StatusCode);
                        }
                        else
                        {
                            if (true == bReboot[i])
                            {
                                // The wait comes only after a successful call, so the camera has
                                // restarted before the next CGI call is sent.
                                WaitForReboot();
                            }
                        }
                    }
                }
                nRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                // The finally block still runs after this return and logs the timing as OK.
                return nRetCode;
            }
            catch (AdminConsoleException ae)
            {
                WriteAppLog(ae);
                nRetCode = ae.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                nRetCode = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                string strSucceed;
                if (true == DeviceCtrl.IsSuccess(nRetCode))
                {
                    strSucceed = "OK";
                }
                else
                {
                    strSucceed = "NG";
                }

                var ts = DateTime.Now - dtBegin;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                                                ts.TotalSeconds,
                                                ConvertIp.ToString(ipAddr.GetAddressBytes()),
                                                strSucceed));
            }
            // Reached only after one of the catch blocks has set the code.
            return nRetCode;
        }




        /// <summary>
        /// Configuration file(property.conf or encrypted property.conf) upload.
        /// </summary>
        /// <param name="ipAddr">target IP address</param>
        /// <param name="httpPortNo">HTTP port No</param>
        /// <param name="ftpPortNo">FTP port No</param>
        /// <param name="userName">User name to use login</param>
        /// <param name="password">Password to use login</param>
        /// <param name="uploadFileName">Upload file name</param>
        /// <param name="getInfo">Information from GetInfo structure</param>
        /// <returns>0:Success error code:Fail</returns>
        public override int UploadPropertyConf(IPAddress ipAddr, int httpPortNo, int ftpPortNo, string userName, string password, string uploadFileName, ref DeviceCtrl.StGetInfo getInfo)
        {
            // Stores the ports and credentials first, because the FTP and HTTP helpers called
            // later read them from instance state. uploadFileName must name a folder: a path
            // ending in .conf is rejected with 5006/5028.
            int nRetCode;

            string[] FileArray;

            string strFileExt = string.Empty;
            string strFirmVersion = string.Empty;
            var strConfFileList = new List<string>();
            string[] strUploadFiles = null;
            CamNetworkInfo camNwInfo = null;
            bool bFtpServerEnabled = false;
            try
            {
                if (null == ipAddr)
                {
                    throw new ArgumentNullException("ipAddr");
                }

                // These assignments persist after the call and affect every later FTP or HTTP
                // operation on this instance.
                this.AdminUserName = userName;
                this.m_strAdminPassword = password;
                this.m_nFtpPortNo = ftpPortNo;
                this.m_nHttpPortNo = httpPortNo;

                // DeviceCtrl.StGetInfo
                strFirmVersion = getInfo.ver;

                // ファイル名の拡張子
                strFileExt = Path.GetExtension(uploadFileName);
                // Any extension other than .conf, including none, is treated as a folder path, and
                // Directory.GetFiles lists only its top level.
                if (0 != string.Compare(strFileExt, ".conf", true, CultureInfo.CurrentCulture))
                {
                    // フォルダ配下のファイル列挙指示し配列に取り込み
                    FileArray = Directory.GetFiles(uploadFileName);

                    for (int i = 0; i < FileArray.Length; i++)
                    {
                        strFileExt = Path.GetExtension(FileArray[i]);
                        if (0 == string.Compare(strFileExt, ".conf", true, CultureInfo.CurrentCulture))
                        {
                            strConfFileList.Add(FileArray[i]);
                        }
                    }


                    // With no .conf files strUploadFiles stays null, and UploadFTPInfoConf then
                    // returns its generic 5006/5002 code, which is thrown on below.
                    if (0 != strConfFileList.Count)
                    {
                        strUploadFiles = strConfFileList.ToArray();
                    }

                    // Fills camNwInfo, so UploadFTPInfoConf receives non-null info and leaves the
                    // port state to this method.
                    nRetCode = CheckedFTPpermission(ipAddr, ref camNwInfo);
                    if (!DeviceCtrl.IsSuccess(nRetCode))
                    {
                        throw new AdminConsoleException(nRetCode);
                    }
                    // If the camera reports no FTP access, its FTP server is switched on with 1
                    // and the flag records that it must be switched back.
                    if (!camNwInfo.CanAccessFtp)
                    {
                        // FTPサーバーをイネーブルにする
                        nRetCode = SetFTPserver(ipAddr, 1);
                        if (!DeviceCtrl.IsSuccess(nRetCode))
                        {
                            throw new AdminConsoleException(nRetCode);
                        }
                        bFtpServerEnabled = true;
                    }

                    byte[] getContent = null;

                    // Because camNwInfo is non-null here, UploadFTPInfoConf neither opens nor
                    // closes the port. It still waits for a reboot when CanAccessFtp is false.
                    nRetCode = UploadFTPInfoConf(ipAddr, getContent, strUploadFiles, camNwInfo);
                    if (!DeviceCtrl.IsSuccess(nRetCode))
                    {
                        throw new AdminConsoleException(nRetCode);
                    }

                    if (!camNwInfo.CanAccessFtp)
                    {
                        // FTPサーバーをディセーブルに戻す
                        bFtpServerEnabled = false;
                        nRetCode = SetFTPserver(ipAddr, 0);
                        if (!DeviceCtrl.IsSuccess(nRetCode))
                        {
                            throw new AdminConsoleException(nRetCode);
                        }
                    }
                    nRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                    return nRetCode;
                }
                else
                {
                    nRetCode = DeviceCtrl.MakeDllRetCode(5006, 5028);
                    throw new AdminConsoleException(nRetCode);
                }
            }
            catch (AdminConsoleException ae)
            {
                // Errors in this method go only to Debug output, not to the application log used
                // by the other methods.
                Debug.WriteLine(ae.ToString());
                nRetCode = ae.ErrorCode;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                nRetCode = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                // Switches the FTP server back off when a failure happened after it was enabled;
                // the result of this call is ignored.
                if (bFtpServerEnabled)
                {
                    SetFTPserver(ipAddr, 0);
                }
            }
            return nRetCode;
        }

        #endregion

        #region - プロテクテッドメソッド -
        protected override bool IsIntegrateCGI(CamCtrl.eCGIKinds kind)
        {
            // True only for the 13 kinds the constructor registered.
            return (m_cmnCGIText.ContainsKey(kind));
        }

        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            // Blocks the calling thread for 600 s (ten minutes) before the base check starts.
            Thread.Sleep(600 * 1000);
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }

        protected override int WaitForReboot()
        {
            // Blocks for 150000 ms before the base wait runs, so every caller waits at least two
            // and a half minutes.
            Thread.Sleep((int)eMaxSize.WaitTimeRebootDevice);
            return base.WaitForReboot();
        }

        protected override int GetTimeoutUploadCgi(CamCtrl.eCommTyps commType)
        {
            int maxTimeout;
            // Receive waits get 10000 ms; every other communication type gets 60000 ms.
            if (commType != CamCtrl.eCommTyps.Recv)
            {
                maxTimeout = 60000;
            }
            else
            {
                maxTimeout = (int)eMaxSize.TimeoutRecvResUploadCGI;
            }

            return maxTimeout;
        }


        protected override int CheckChangedFirmwareVersion(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string strCurFirmVer)
        {
            // Pure pass-through to the base check, with no model-specific step.
            var nRetCode = base.CheckChangedFirmwareVersion(
                iPAddr,
                nHttpPortNo,
                strUserName,
                strPassword,
                strCurFirmVer);
            return nRetCode;
        }

        protected override void CreateCgiNameTable()
        {
            // Keeps the base table unchanged; ChangeToMpegH264CGI is the method that rewrites its
            // MPEG entries.
            base.CreateCgiNameTable();
        }

        protected override void CreateLogInformation()
        {
            base.CreateLogInformation();
        }

        protected override int GetFTPInfo(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo)
        {
            var nRetCode = 0;

            bool bUseIdentifyHttpPort = false;
            ProtocolFtpExt pFtp = null;
            // As in the upload paths, the HTTP connection exists only to read network info and to
            // open or close the FTP port.
            ProtocolHttp pHttpPort = new ProtocolHttp(ipAddr, m_nHttpPortNo, m_strAdminUserName, m_strAdminPassword);

            LogInfoFtp backupInfoFtp = null;          // ファイルのバックアップ情報
            LogInfoFtp backupInfoFolder = null;       // フォルダのバックアップ情報

            string strDestFtpFolderPath_Win;
            string strDestFtpFileName_Win;

            var dtBegin = DateTime.Now;
            try
            {
                // Describes the single system file and the *.conf folder pattern to fetch from the
                // C drive of the device.
                backupInfoFtp = new LogInfoFtp(LogInfoFtp.UnitTypes.File, @"C:\", ".", "system.cfg", "C_Drive");
                backupInfoFolder = new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, @"C:\", ".", "*.conf", "C_Drive");
                strDestFtpFolderPath_Win = strWinSavePath;
                // The local target folder is created on demand; an existing one is reused and its
                // files may be overwritten.
                if (!Directory.Exists(strWinSavePath))
                {
                    Directory.CreateDirectory(strWinSavePath);
                }

                // Same ownership rule as the uploads: only a null camNwInfo makes this method
                // open, and later close, the FTP port.
                if (null == camNwInfo)
                {
                    bUseIdentifyHttpPort = true;
                    camNwInfo = new CamNetworkInfo();
                    nRetCode = camNwInfo.DownloadNetworkInfo(pHttpPort);
                    if (!DeviceCtrl.IsSuccess(nRetCode))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7047, nRetCode));
                    }
                    if (!camNwInfo.CanAccessFtp)
                    {
                        nRetCode = OpenPort(DeviceCtrl.UriSchemes.Ftp, pHttpPort, string.Empty);
                        if (!DeviceCtrl.IsSuccess(nRetCode))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5011, nRetCode));
                        }
                    }
                }

                pFtp = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);
                nRetCode = pFtp.Connect();
                if (!pFtp.IsSuccess(nRetCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5009, nRetCode));
                }
                var retCode_NG550 = new int[] { ProtocolFtpExt.RetStateFileUnavailable };

                // Changes into the backup drive directory unless its name is empty or "."; any
                // failure other than RetStateFileUnavailable throws 5013.
                if (!string.IsNullOrEmpty(backupInfoFtp.DriveName) && ("." != backupInfoFtp.DriveName))
                {
                    nRetCode = pFtp.ChangeDirectory(backupInfoFtp.DriveName);
                    if (!pFtp.IsSuccess(nRetCode))
                    {
                        if (ProtocolFtpExt.RetStateFileUnavailable != nRetCode)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5013, nRetCode));
                        }
                        pFtp.Disconnect();
                    }
                }

                string strFtpFilePath;
                string strWork;

                // システムファイルダウンロード処理
                strFtpFilePath = string.Format("{0}", backupInfoFtp.FileName);

                // The system file is saved locally as the caller's name plus .dat: cam01 becomes
                // strWinSavePath\cam01.dat, whatever the remote name is.
                strWork = string.Format("{0}.dat", strWinSaveFileName);
                strDestFtpFileName_Win = Path.Combine(strWinSavePath, strWork);

                nRetCode = pFtp.DownloadFile(strFtpFilePath, strDestFtpFileName_Win);
                // FTP reply 550 (file unavailable) in the detail part is tolerated, so a camera
                // without the system file still gets its .conf files fetched.
                if (!pFtp.IsSuccess(nRetCode) && 550 != DeviceCtrl.GetDllErrDetail(nRetCode))
                {
                    throw new AdminConsoleException(nRetCode);
                }

                // confファイルのフォルダダウンロード処理
                nRetCode = DownloadFtpFolderToFile(pFtp, backupInfoFolder.FolderName, backupInfoFolder.FileName, strWinSavePath, retCode_NG550);
                if (!DeviceCtrl.IsSuccess(nRetCode) && 550 != DeviceCtrl.GetDllErrDetail(nRetCode))
                {
                    throw new AdminConsoleException(nRetCode);
                }
                pFtp.Disconnect();
                nRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException ae)
            {
                WriteAppLog(ae);
                nRetCode = ae.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                // Unexpected exceptions on this download path report 5007/5002, where the upload
                // methods report 5006/5002.
                nRetCode = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            finally
            {
                if (null != pFtp && true == pFtp.IsConnected)
                {
                    pFtp.Disconnect();
                }

                // Closes the port only if this call opened it and the base state array still marks
                // it open; a close failure replaces the result with 5012.
                if (true == bUseIdentifyHttpPort && null != camNwInfo && !camNwInfo.CanAccessFtp)
                {
                    if (true == m_OpenedPortStateArry[(int)DeviceCtrl.UriSchemes.Ftp])
                    {
                        // FTPポートを閉じる。
                        int nRetHttpClosed = ClosePort(DeviceCtrl.UriSchemes.Ftp, pHttpPort, string.Empty);
                        if (!DeviceCtrl.IsSuccess(nRetHttpClosed))
                        {
                            nRetCode = DeviceCtrl.MakeDllRetCode(5012, nRetHttpClosed);
                        }
                    }
                }

                string strSucceed;
                if (true == DeviceCtrl.IsSuccess(nRetCode))
                {
                    strSucceed = "OK";
                }
                else
                {
                    strSucceed = "NG";
                }

                var ts = DateTime.Now - dtBegin;
                Debug.WriteLine(string.Format("【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}",
                                                ts.TotalSeconds,
                                                ConvertIp.ToString(ipAddr.GetAddressBytes()),
                                                strSucceed));
            }
            return nRetCode;
        }

        /// <summary>
        /// Returns success at once without touching resData, so the caller's array comes back as it
        /// was passed; only the timing log runs.
        /// </summary>
        protected override int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData)
        {
            int nRetCode = 0;

            var dtBegin = DateTime.Now;
            try
            {
                //　データ構造なし
                nRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                return nRetCode;
            }
            catch (AdminConsoleException ae)
            {
                WriteAppLog(ae);
                nRetCode = ae.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                nRetCode = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            finally
            {
                string strSucceed;
                if (true == DeviceCtrl.IsSuccess(nRetCode))
                {
                    strSucceed = "OK";
                }
                else
                {
                    strSucceed = "NG";
                }

                var ts = DateTime.Now - dtBegin;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                                                ts.TotalSeconds,
                                                ConvertIp.ToString(ipAddr.GetAddressBytes()),
                                                strSucceed));
            }
            return nRetCode;
        }

        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            var nRetCode = 0;

            var dtBegin = DateTime.Now;
            try
            {
                // EVR数量取得（2byte）
                var arry = new object[] { };
                // Parsing the literal hex text 00 gives 0, so numData receives two zero bytes;
                // addData, sizeData and resData are left unchanged.
                var iNum = ((short.Parse(string.Format("00", arry), NumberStyles.AllowHexSpecifier)));
                var short_num = (UInt16)iNum;
                var evr_num = BitConverter.GetBytes(short_num);
                numData = evr_num;

                nRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                return nRetCode;
            }
            catch (AdminConsoleException ae)
            {
                WriteAppLog(ae);
                nRetCode = ae.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                nRetCode = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            finally
            {
                string strSucceed;
                if (true == DeviceCtrl.IsSuccess(nRetCode))
                {
                    strSucceed = "OK";
                }
                else
                {
                    strSucceed = "NG";
                }

                var ts = DateTime.Now - dtBegin;
                Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                                                ts.TotalSeconds,
                                                ConvertIp.ToString(ipAddr.GetAddressBytes()),
                                                strSucceed));
            }
            return nRetCode;
        }

        /// <summary>
        /// UploadCGIでパラメータアップロードに必要な各情報生成
        /// </summary>
        /// <param name="strSetData">付加情報に当たる部分</param>
        /// <param name="iCGIhttpMethod">HTTP通信用メソッド種類配列</param>
        /// <param name="strCGIName">CGI名配列</param>
        /// <param name="strCGIParm">アップロードパラメータ配列</param>
        /// <param name="breboot">CGI実行後カメラコンパーボードの再起動要否配列</param>
        /// <param name="camNwInfo">現在のネットワーク情報</param>
        /// <returns>0:Success error code:Fail</returns>
        protected override int Setdata2ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo)
        {
            // Builds at most two CGI calls: a bandwidth POST from the first line that starts with
            // BWC, and a network-speed POST from the first SPEED occurrence, added only when the
            // value differs from the current speed.
            var nRetCode = 0;
            var dtBegin = DateTime.Now;

            // 設定ファイルのBWC値、SPEED値を識別　［２つの別々のCGIへの動作指示が必要］
            int nSetParted = 0;
            var listHttpMethod = new List<int>();
            var listCgiName = new List<string>();
            var listCgiParm = new List<string>();
            var listReboot = new List<bool>();
            try
            {
                var idxCount = 0;
                // When BWC is found but not at the start of a line, the index moves on by one so
                // the next search resumes after it; for example BWC at index 1 preceded by x makes
                // the search continue from 2.
                while (idxCount <= strSetData.Length)
                {
                    idxCount = strSetData.IndexOf("BWC", idxCount);
                    if (idxCount < 0)
                    {
                        break;
                    }

                    // Index 0 is checked first so the look-back at the previous character never
                    // reads before the string.
                    if (idxCount == 0 || strSetData.Substring(idxCount - 1, 1) == "\n")
                    {
                        //BWC value
                        var idx0 = idxCount + 5;
                        var idx1 = strSetData.IndexOf("\n", idx0);
                        if (idx1 < 0)
                        {
                            // Last line without a newline: the value ends at the closing quote.
                            idx1 = strSetData.IndexOf("\"", idx0) + 2;
                        }
                        // The value starts five characters after the "B" of "BWC" and ends two
                        // characters before the next newline. Example: "BWC" at index 10 gives
                        // idx0 = 15; with the newline at 22 the length is 22 - (2 + 15) = 5, so
                        // characters 15 to 19 are taken. On the last line, with no later newline,
                        // the value ends at the closing quote.
                        var strBwcValue = strSetData.Substring(idx0, idx1 - (2 + idx0));
                        nSetParted += 1;

                        // The bandwidth call needs no reboot, and the break keeps only the first
                        // matching line.
                        listHttpMethod.Add(1);
                        listCgiName.Add(string.Format("/cgi-bin/set_bandwidth"));
                        listCgiParm.Add(string.Format("bandwidth={0}", strBwcValue));
                        listReboot.Add(false);
                        break;
                    }
                    idxCount++;
                }

                // The SPEED search restarts from the start of the text and, unlike BWC, does not
                // require a line start.
                idxCount = 0;
                idxCount = strSetData.IndexOf("SPEED", idxCount);
                if (idxCount >= 0)
                {
                    //SPEED value
                    var idx0 = idxCount + 7;
                    var idx1 = strSetData.IndexOf("\n", idx0);
                    if (idx1 < 0)
                    {
                        // Last line without a newline: the value ends at the closing quote.
                        idx1 = strSetData.IndexOf("\"", idx0) + 2;
                    }
                    var strSpeedValue = strSetData.Substring(idx0, idx1 - (2 + idx0));

                    // Exact string comparison with the current speed: an equal value adds nothing
                    // and avoids the reboot wait. A null camNwInfo throws here and yields
                    // 5006/5002.
                    if (strSpeedValue != camNwInfo.GetNetworkSpeed)
                    {
                        nSetParted += 1;
                        listHttpMethod.Add(1);
                        listCgiName.Add(string.Format("/cgi-bin/network"));
                        listCgiParm.Add(string.Format("speed={0}", strSpeedValue));
                        // Marked for reboot, so UploadSetdata2 waits after posting it.
                        listReboot.Add(true);
                    }
                }

                // With no entries, the ref arrays keep the values the caller passed in, null from
                // UploadSetdata2.
                if (nSetParted > 0)
                {
                    iCGIhttpMethod = listHttpMethod.ToArray();
                    strCGIName = listCgiName.ToArray();
                    strCGIParm = listCgiParm.ToArray();
                    breboot = listReboot.ToArray();
                }
                nRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                return nRetCode;
            }
            catch (AdminConsoleException ae)
            {
                WriteAppLog(ae);
                nRetCode = ae.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                nRetCode = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                string succeed;
                if (true == DeviceCtrl.IsSuccess(nRetCode))
                {
                    succeed = "OK";
                }
                else
                {
                    succeed = "NG";
                }

                var ts = DateTime.Now - dtBegin;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}",
                                                ts.TotalSeconds,
                                                succeed));
            }
            return nRetCode;
        }
        #region - CGI作成 -
        protected override int CreateCgiTextCameraTitle(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // The cast throws InvalidCastException for any other property type; the generic catch
            // in the caller chain handles it.
            var deviceProp = (PropCameraGXE500)deviceProperty;
            // Only properties flagged at index 1 produce a title CGI; otherwise nothing is added
            // and 0 is returned.
            if (true == deviceProp.UploadTargetFlag[1])
            {
                // タイトル
                // CGI 実行 ---->   GXE500
                var strCGI = string.Empty;
                var nCGINo = GetCGIParamName(CamCtrl.eCamParamKinds.CamParmCamTitle, ref strCGI);
                if (0 != nCGINo)
                {
                    // A non-zero code from GetCGIParamName is returned as is, and no text is
                    // added.
                    return nCGINo;
                }

                #region - Camera Index(ﾏﾙﾁﾁｬﾝﾈﾙが実現したら) ----------
                var strCurrNode = string.Empty;
                // Channel 1 gets no suffix and other channels get their number, so ChNo 2 with
                // title Gate renders as cam_title2=Gate with the constructor's template.
                if (1 == deviceProp.ChNo)
                {
                    strCurrNode = "";
                }
                else
                {
                    int nTemp = deviceProp.ChNo;
                    strCurrNode = nTemp.ToString();
                }
                #endregion
                var CGIParm = string.Format(strCGI, strCurrNode, (string)deviceProp.GetValue(1));

                var bRet = new CGIText();
                // The title call uses CGI name index 3.
                bRet.CGIName = GetCgiName(3);
                bRet.CGIParm = CGIParm;
                strCGITexts.Add(bRet);
            }
            return 0;

        }

        protected override int CreateCgiTextJpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts )
        {
            var deviceProp = (PropCamera)deviceProperty;

            // The base builder adds the JPEG entries first; a non-zero code is returned unchanged
            // and an empty list leaves nothing to extend.
            var nRetCode = base.CreateCgiTextJpeg(deviceProp, ref strCGITexts);
            if (0 != nRetCode)
            {
                return nRetCode;
            }

            if (0 >= strCGITexts.Count)
            {
                return 0;
            }

            // Only the first entry gets the channel parameter; any further entries built by the
            // base are left unchanged.
            var wkParameter = strCGITexts[0].CGIParm;
            // The property's own ModelNo decides here: 86 always selects channel 1, and any other
            // model uses ModelNo - 81, for example 83 gives ch_jpeg=2.
            if (86 == deviceProp.ModelNo)
            {
                wkParameter += string.Format(CultureInfo.CurrentCulture,
                                             "&ch_jpeg={0:d}",
                                             1);// Ref_eImageSelectedCh_1ch 固定値1
            }
            else
            {
                wkParameter += string.Format(CultureInfo.CurrentCulture,
                                             "&ch_jpeg={0:d}",
                                             deviceProp.ModelNo - 81);
            }

            // Written back into the list element, since CGIParm was read into a local copy.
            strCGITexts[0].CGIParm = wkParameter;

            return 0;
        }
        
        protected override int CreateCgiTextVmdAlarm(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            var deviceProp = (PropCameraGXE500)deviceProperty;
            int nRetCode;
            // Only models that support property 59 get this call; for others the method adds
            // nothing and returns 0.
            if (true == deviceProp.IsSupportProperty(deviceProp.ModelNo, 59))
            {
                var strCGI = string.Empty;
                nRetCode = GetCGIParamName(CamCtrl.eCamParamKinds.CamParmVmdCamSiteAlarm, ref strCGI);
                if (0 != nRetCode)
                {
                    return nRetCode;
                }

                // サイト連動 --------
                string wkParameter;
                // Fills the template with the channel number and the device form of property 59:
                // true maps to eActive.active and false to inactive through
                // ConvertDevicePropertyToDeviceValue.
                var array = new object[]{    deviceProp.ChNo,  
                        ConvertDevicePropertyToDeviceValue(
                            eOSDParams.eID_VmdArea_DispMap, 
                            true == (bool)deviceProp.GetValue(59)?eActive.active:eActive.inactive)    };

                // GetValue(59) is cast to bool above, so a property holding any other type throws
                // before this point.
                wkParameter = string.Format(strCGI, array);

                var m_CGIVector = new List<string>();
                m_CGIVector.Add(wkParameter);

                var tempTxt = new CGIText();
                // The single-parameter list is joined by CombainCGIParms and sent to CGI name
                // index 11.
                tempTxt.CGIName = GetCgiName(11);
                tempTxt.CGIParm = CombainCGIParms(m_CGIVector);
                strCGITexts.Add(tempTxt);
            }
            return 0;
        }
        #endregion


        #endregion

        private void ChangeToMpegH264CGI()
        {
            // Swaps the MPEG name-table entries and parameter templates to their H.264 forms. Any
            // CGI text built from these entries afterwards uses the h264 names.
            m_CgiNameTable[(int)eCGIKind.eCGI_ID_set_mpeg2_h264] = "set_h264";
            m_CgiNameTable[(int)eCGIKind.eCGI_ID_set_mpeg2_h264_2] = "set_h264_2";

            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode2] = "h264_rtsp_mode2={0}";

            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";

            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegQuality] = "h264_quality={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegTransmit] = "h264_transmit={0}";

            // [MPEG1/MPEG2/H.264]設定
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegResolution] = "h264_resolution={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegBandwidth] = "h264_bandwidth={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegIvop] = "h264_Ivop={0}";

            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
        }

        #region - プライベートメソッド -
        /// <summary>confファイルのFTPアップロードに使用します。</summary>
        /// <param name="ipAddr"></param>
        /// <param name="getsyscfgData">システムコンフィグ情報</param>
        /// <param name="strFileDataAll">アップロードするファイルのパス</param>
        /// <param name="camNwInfo">IPアドレス等を取得する。</param>
        /// <returns></returns>
        private int UploadFTPInfoConf(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            // Same FTP flow as UploadFTPInfo, but sends only .conf files without creating a setup
            // file, and waits for a reboot only when the camera lacked FTP access.
            int nRetCode = 0;

            bool bUseIdentifyHttpPort = false;
            ProtocolFtpExt pFtp = null;
            ProtocolHttp pHttpPort = new ProtocolHttp(ipAddr, m_nHttpPortNo, m_strAdminUserName, m_strAdminPassword);

            var listUseStrFileDataPath = new List<string>();

            var dtBegin = DateTime.Now;
            try
            {
                // ファイル名を持つパスだけを抽出
                var j = 0;
                // A null strFileDataAll throws here and ends as 5006/5002, which is what
                // UploadPropertyConf receives when it found no .conf files.
                while (j < strFileDataAll.Length)
                {
                    string strTarget = Path.GetFileName(strFileDataAll[j]);
                    if (!string.IsNullOrEmpty(strTarget))
                    {
                        listUseStrFileDataPath.Add(strFileDataAll[j]);
                    }
                    j++;
                }

                // UploadPropertyConf always passes non-null info, so on that path this block is
                // skipped and the port is left for the caller to manage.
                if (null == camNwInfo)
                {
                    bUseIdentifyHttpPort = true;
                    camNwInfo = new CamNetworkInfo();
                    nRetCode = camNwInfo.DownloadNetworkInfo(pHttpPort);
                    if (!DeviceCtrl.IsSuccess(nRetCode))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7047, nRetCode));
                    }
                    if (!camNwInfo.CanAccessFtp)
                    {
                        nRetCode = OpenPort(DeviceCtrl.UriSchemes.Ftp, pHttpPort, string.Empty);
                        if (!DeviceCtrl.IsSuccess(nRetCode))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5011, nRetCode));
                        }
                    }
                }

                pFtp = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);
                nRetCode = pFtp.Connect();
                if (!pFtp.IsSuccess(nRetCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5009, nRetCode));
                }
                var retCode_NG550 = new int[] { ProtocolFtpExt.RetStateFileUnavailable };

                // A RetStateFileUnavailable reply is tolerated; any other failure disconnects and
                // throws 5013.
                nRetCode = pFtp.ChangeDirectory(this.SetupFolerName);
                if (!pFtp.IsSuccess(nRetCode))
                {
                    if (ProtocolFtpExt.RetStateFileUnavailable != nRetCode)
                    {
                        pFtp.Disconnect();
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5013, nRetCode));
                    }
                }

                // 0～　FTP情報件数分　アップロード
                for (int i = 0; i < listUseStrFileDataPath.Count; i++)
                {
                    string szExt = Path.GetExtension(listUseStrFileDataPath[i]);

                    if (0 == string.Compare(
                            szExt,
                            ".conf",
                            true,
                            CultureInfo.CurrentCulture))
                    {
                        // Each .conf file is stored under its bare name; the first failure logs,
                        // disconnects, closes the port when FTP was not accessible, and returns
                        // 7046 wrapping the FTP code.
                        nRetCode = pFtp.UploadFile(listUseStrFileDataPath[i], Path.GetFileName(listUseStrFileDataPath[i]));
                        if (!pFtp.IsSuccess(nRetCode))
                        {
                            SharedInstance.AppLog.Write(string.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}",
                                ConvertIp.ToString(ipAddr.GetAddressBytes()),
                                nRetCode));
                            pFtp.Disconnect();
                            if (!camNwInfo.CanAccessFtp)
                            {
                                ClosePort(DeviceCtrl.UriSchemes.Ftp, pHttpPort, string.Empty);
                            }
                            return DeviceCtrl.MakeDllRetCode(7046, nRetCode);
                        }
                    }
                }

                pFtp.Disconnect();

                // Waits only when FTP had to be enabled for this upload, the case in which
                // UploadPropertyConf switched the server on.
                if (!camNwInfo.CanAccessFtp)
                {
                    WaitForReboot();
                }

                nRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException ae)
            {
                WriteAppLog(ae);
                nRetCode = ae.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                nRetCode = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                if (null != pFtp && true == pFtp.IsConnected)
                {
                    pFtp.Disconnect();
                }

                if (true == bUseIdentifyHttpPort && null != camNwInfo && !camNwInfo.CanAccessFtp)
                {
                    // Closes the FTP port only when this call opened it itself and the base state
                    // array still marks it open; a close failure replaces the result with 5012.
                    if (true == m_OpenedPortStateArry[(int)DeviceCtrl.UriSchemes.Ftp])
                    {
                        // FTPポートを閉じる。
                        int nRetHttpClosed = ClosePort(DeviceCtrl.UriSchemes.Ftp, pHttpPort, string.Empty);
                        if (!DeviceCtrl.IsSuccess(nRetHttpClosed))
                        {
                            nRetCode = DeviceCtrl.MakeDllRetCode(5012, nRetHttpClosed);
                        }
                    }
                }
                string strSucceed;
                if (true == DeviceCtrl.IsSuccess(nRetCode))
                {
                    strSucceed = "OK";
                }
                else
                {
                    strSucceed = "NG";
                }

                // Uses the same timing label as UploadFTPInfo, so both upload paths appear under
                // one name in Debug output.
                var ts = DateTime.Now - dtBegin;
                Debug.WriteLine(string.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                                                ts.TotalSeconds,
                                                ConvertIp.ToString(ipAddr.GetAddressBytes()),
                                                strSucceed));
            }
            return nRetCode;
        }
        #endregion
    }
}
