/*
 * Drives one camera model's settings over HTTP and FTP. A settings text of key-prefixed lines is
 * turned into ordered lists of CGI calls, which are then sent one by one as POST or GET, with a
 * wait for the camera to restart after calls flagged for it. Setup-file transfer goes through FTP.
 * When no network state is passed in, the code reads it first, opens the camera's FTP port if it
 * is closed, and closes the port again afterwards. Overrides of the inherited value tables, CGI
 * name tables and upload sequence adapt the base CGI text builders. ChangeToMpegH264CGI rewrites
 * those shared tables in place, so it must run before the base MPEG builders read them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// Controller that reports model number 10. It is built on CamCtrlNF302Latest and reuses that
    /// class's HTTP client, name tables, value tables and port-state array.
    /// </summary>
    public class CamCtrlNP502 : CamCtrlNF302Latest
    {
        /// <summary>
        /// Parallel to SET_BASIC_PARAM_502_TBL. Entry j is the key searched for in the settings
        /// text, and entry j of the other table is the set_basic parameter name it is sent as. Both
        /// arrays must keep the same length (seven) and the same order.
        /// </summary>
        private static string[] SET_BASIC_502_TBL = new string[] { "TIMEDISP", "OSDPOSI", "OSDSIZE", "OSDNAMEDISP", "OSDNAME", "BRIGHTNESSDISP", "UPSIDEDOWN" };
        private static string[] SET_BASIC_PARAM_502_TBL = new string[] { "time_display", "display_place", "display_size", "camid_display", "camid", "bright_disp", "upsidedown" };

        /// <summary>
        /// Parallel key and parameter-name tables for the image_adjust post, sixteen entries each.
        /// "BW," carries its comma so that it does not match keys such as BWLEVEL or BWTIME that
        /// share its first two letters. Setdata1ParamToUpload parses that entry on a separate path.
        /// </summary>
        private static string[] IMAGE_ADJUST_502_TBL = new string[] { "WHITEBAL", "APERTURE", "SENSITIVITY", "BLC", "ALCELC", "MEGASD", "SHUTTER", "AGC", "DNR", "CHROMA", "PEDESTAL", "BW,", "BWLEVEL", "BWTIME", "DARKCOMP", "FACESD" };
        private static string[] IMAGE_ADJUST_PARAM_502_TBL = new string[] { "whitebalance", "sharpness", "slowshutter", "blc", "alc_elc", "sd", "shutter", "agc", "dnr", "chroma", "pedestal", "black_white", "black_white_level", "black_white_time", "dark_revise", "sd_face" };

        /// <summary>
        /// Keys for eight privacy areas, four corner coordinates each, followed by the eight
        /// per-area mode keys. PRIVACYMODE_PARAM_502_TBL lists the matching privacymode parameter
        /// names in the same order, forty entries in both.
        /// </summary>
        private static string[] PRIVACYMODE_502_TBL = new string[] {
        "PRVULX1"  ,"PRVULY1"  ,"PRVBRX1"  ,"PRVBRY1"  ,
        "PRVULX2"  ,"PRVULY2"  ,"PRVBRX2"  ,"PRVBRY2"  ,
        "PRVULX3"  ,"PRVULY3"  ,"PRVBRX3"  ,"PRVBRY3"  ,
        "PRVULX4"  ,"PRVULY4"  ,"PRVBRX4"  ,"PRVBRY4"  ,
        "PRVULX5"  ,"PRVULY5"  ,"PRVBRX5"  ,"PRVBRY5"  ,
        "PRVULX6"  ,"PRVULY6"  ,"PRVBRX6"  ,"PRVBRY6"  ,
        "PRVULX7"  ,"PRVULY7"  ,"PRVBRX7"  ,"PRVBRY7"  ,
        "PRVULX8"  ,"PRVULY8"  ,"PRVBRX8"  ,"PRVBRY8"  ,
        "PRVMODE1" ,"PRVMODE2" ,"PRVMODE3" ,"PRVMODE4" ,"PRVMODE5" ,"PRVMODE6" ,"PRVMODE7" ,"PRVMODE8"
    };
        private static string[] PRIVACYMODE_PARAM_502_TBL = new string[] {
        "area1_ulx"  ,"area1_uly"  ,"area1_brx"  ,"area1_bry"  ,
        "area2_ulx"  ,"area2_uly"  ,"area2_brx"  ,"area2_bry"  ,
        "area3_ulx"  ,"area3_uly"  ,"area3_brx"  ,"area3_bry"  ,
        "area4_ulx"  ,"area4_uly"  ,"area4_brx"  ,"area4_bry"  ,
        "area5_ulx"  ,"area5_uly"  ,"area5_brx"  ,"area5_bry"  ,
        "area6_ulx"  ,"area6_uly"  ,"area6_brx"  ,"area6_bry"  ,
        "area7_ulx"  ,"area7_uly"  ,"area7_brx"  ,"area7_bry"  ,
        "area8_ulx"  ,"area8_uly"  ,"area8_brx"  ,"area8_bry"  ,
        "zone1_display" ,"zone2_display" ,"zone3_display" ,"zone4_display" ,"zone5_display" ,"zone6_display" ,"zone7_display" ,"zone8_display" 
    };

        /// <summary>
        /// Keys for four motion-detection areas with four coordinates each, then the per-area
        /// VMDAREA, VMDSTATUS and VMDSENSE keys and one last key, twenty-nine in all.
        /// VMDAREA_PARAM_502_TBL pairs with it index by index for the set_vmdarea post.
        /// </summary>
        private static string[] VMDAREA_502_TBL = new string[] {
        "VMDULX1"  ,"VMDULY1"  ,"VMDBRX1"  ,"VMDBRY1"  ,
        "VMDULX2"  ,"VMDULY2"  ,"VMDBRX2"  ,"VMDBRY2"  ,
        "VMDULX3"  ,"VMDULY3"  ,"VMDBRX3"  ,"VMDBRY3"  ,
        "VMDULX4"  ,"VMDULY4"  ,"VMDBRX4"  ,"VMDBRY4"  ,
        "VMDAREA"  ,"VMDAREA2","VMDAREA3","VMDAREA4",
        "VMDSTATUS1", "VMDSTATUS2", "VMDSTATUS3", "VMDSTATUS4",
        "VMDSENSE", "VMDSENSE2", "VMDSENSE3", "VMDSENSE4",
        "VMDLIGHTC"
    };
        private static string[] VMDAREA_PARAM_502_TBL = new string[] {
        "area1_ulx"  ,"area1_uly"  ,"area1_brx"  ,"area1_bry"  ,
        "area2_ulx"  ,"area2_uly"  ,"area2_brx"  ,"area2_bry"  ,
        "area3_ulx"  ,"area3_uly"  ,"area3_brx"  ,"area3_bry"  ,
        "area4_ulx"  ,"area4_uly"  ,"area4_brx"  ,"area4_bry"  ,
        "area1_th", "area2_th", "area3_th", "area4_th",
        "area1_state", "area2_state", "area3_state", "area4_state",
        "area_sens", "area_sens2", "area_sens3", "area_sens4",
        "suspend_ld"
    };

        #region 戻り値・インデックス定数
        /// <summary>
        /// The codes below are passed in pairs to MakeDllRetCode as a class and a detail value.
        /// CGI_METHOD_POST marks a queued call that is sent with HttpPost. Any other method value
        /// is sent as a GET, with the parameters appended after a question mark.
        /// </summary>
        private const int CGI_METHOD_POST = 1;
        private const int RET_CLASS_SUCCESS = 5000;
        private const int RET_DETAIL_OK = 5000;
        private const int RET_DETAIL_METHOD_ERROR = 5002;
        private const int RET_DETAIL_ABORT_REBOOT_WAIT = 5061;
        private const int ERR_CLASS_UPLOAD = 5006;
        private const int ERR_CLASS_DOWNLOAD = 5007;
        private const int ERR_CLASS_FTP_CONNECT = 5009;
        private const int ERR_CLASS_OPEN_PORT = 5011;
        private const int ERR_CLASS_CLOSE_PORT = 5012;
        private const int ERR_CLASS_FTP_CHANGE_DIRECTORY = 5013;
        private const int ERR_CLASS_FTP_UPLOAD = 7046;
        private const int ERR_CLASS_NETWORK_INFO = 7047;
        /// <summary>
        /// Used only by UploadSetdata3: a POST whose result equals this code is not treated as a
        /// failure.
        /// </summary>
        private const int HTTP_STATUS_FORBIDDEN = 403;
        /// <summary>
        /// Returned as plain numbers, not through MakeDllRetCode, by
        /// CreateCgiTextJpegImageCaptureMode. 16 means a camera page lacked an expected script
        /// variable. 17 means the camera's current settings conflict with the requested capture
        /// mode.
        /// </summary>
        private const int RET_CREATE_CGI_INITIAL_ERROR = 16;
        private const int RET_CREATE_CGI_ARGUMENT_ERROR = 17;
        /// <summary>
        /// Index into the inherited m_OpenedPortStateArry recording whether the FTP port is open.
        /// The finally blocks close the port only when this entry is true.
        /// </summary>
        private const int FTP_PORT_INDEX = 1;
        /// <summary>
        /// Property indices used with PropCamera.UploadTargetFlag, GetValue, IsSupportProperty and
        /// GetMaximumPropertyItemCount.
        /// </summary>
        private const int PROP_JPEG_IMAGE_CAPTURE_MODE = 21;
        private const int PROP_MPEG_CODEC = 22;
        private const int PROP_VMD_AREA_ENABLE = 59;
        private const int PROP_VMD_STATE = 60;
        private const int PROP_VMD_DETECT_SENSITIVE = 61;
        private const int PROP_VMD_AREA = 63;
        #endregion

        public override int ModelNo { get { return 10; } }

        /// <summary>
        /// Reads the inherited m_CurSetupFileName. CurSetupFileName exposes the same value
        /// publicly, and the two-argument DownloadSetupFile uses it as the default local file name.
        /// </summary>
        protected String CurrentSetupFile { get { return m_CurSetupFileName; } }
        protected String BaseFolderPath;
        protected String DefaultSetupFileName;

        #region Member Properties

        public string CurSetupFileName { get { return CurrentSetupFile; } }

        #region ファームアップ
        /// <summary>
        /// SetupFolerName is the FTP directory that UploadFTPInfo changes to. NewSetupFileName is
        /// both the temporary local file name and the remote name the file is uploaded under.
        /// </summary>
        public string SetupFolerName { get { return BaseFolderPath; } }
        public string NewSetupFileName { get { return DefaultSetupFileName; } }
        #endregion
        #endregion

        #region Member methods
        #region コンストラクタ

        /// <summary>
        /// Sets the default setup file name and the base FTP folder. The flag is set only after
        /// both assignments, so if either one throws, the finally block calls base.Dispose(true)
        /// before the exception leaves the constructor.
        /// </summary>
        public CamCtrlNP502()
        {
            bool bConstructed = false;
            try
            {
                DefaultSetupFileName = "np502setup.dat";
                BaseFolderPath = @"C:\";
                bConstructed = true;
            }
            finally
            {
                if (bConstructed != true)
                {
                    base.Dispose(true);
                }
            }
        }
        #endregion

        #region ダウンロード メソッド
        /// <summary>
        /// Saves under the current setup file name and forwards to the four-argument overload with
        /// false as its last argument. The overload below does the same with the caller's file
        /// name.
        /// </summary>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            string strWinSaveFileName = CurSetupFileName;
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }

        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath,
            string strWinSaveFileName)
        {
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }

        /// <summary>
        /// Turns the settings text into CGI calls with Setdata1ParamToUpload and sends them in
        /// order. It uses a new ProtocolHttp client built from the stored admin credentials and
        /// HTTP port. The first failed call is logged and ends the method with ERR_CLASS_UPLOAD
        /// combined with the client result or HTTP status; later calls are not sent. A builder
        /// failure is thrown and caught here. Unlike UploadSetdata2 and 3, the builder's own code
        /// is then replaced by ERR_CLASS_UPLOAD with RET_DETAIL_METHOD_ERROR.
        /// </summary>
        public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
        {
            int iRet = DeviceCtrl.RET_ERR_NONE;
            string strRes = DeviceCtrl.RES_NG;
            int iHttpRetCode = -1;
            WebResult wcRes2 = null;
            AdminConsoleException adminConsoleException = null;
            Exception exception = null;
            int[] iCGIhttpMethod = null;
            string[] strCGIName = null;
            string[] strCGIParm = null;
            int iMax = 0;
            int i;
            string strHttpCGIResult = null;
            // The start time feeds the elapsed-seconds line that the finally block writes to the
            // debug output.
            DateTime dtStart = DateTime.Now;
            try
            {
                // The three arrays come back parallel: index i gives the method, the CGI path and
                // its parameter string.
                iRet = Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
                if (false == DeviceCtrl.IsSuccess(iRet))
                {
                    throw new AdminConsoleException(iRet);
                }

                string strPassword = m_strAdminPassword;
                string strUserName = m_strAdminUserName;
                int iHttpPortNo = m_nHttpPortNo;
                ProtocolHttp httpClient = new ProtocolHttp(ipAddr, iHttpPortNo, strUserName, strPassword);

                // The builder returns empty arrays when no key matched. iMax is then 0, and the
                // method reports success without contacting the camera. A null name array also
                // counts as no calls.
                iMax = (null == strCGIName) ? 0 : strCGIName.Length;
                i = 0;

                while (i < iMax)
                {
                    if (CGI_METHOD_POST == iCGIhttpMethod[i])
                    {
                        iHttpRetCode = -1;
                        strHttpCGIResult = string.Empty;
                        iRet = httpClient.HttpPost(strCGIName[i], string.Empty, strCGIParm[i], ref iHttpRetCode, ref strHttpCGIResult);
                        if (false == httpClient.IsSuccess(iRet))
                        {
                            SharedInstance.AppLog.Write(
                            string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"
                            , httpClient.UriText, strCGIName[i], strCGIParm[i], iHttpRetCode
                            , strHttpCGIResult, httpClient.LastOsError)
                            );
                            // Returning from inside try still runs the finally block below, which
                            // writes the timing line before the value leaves.
                            return DeviceCtrl.MakeDllRetCode(ERR_CLASS_UPLOAD, iRet);
                        }
                    }
                    else
                    {
                        // A GET carries its parameters in the query string. For example, CGI name
                        // /cgi-bin/set_basic with parameter time_display=1 becomes
                        // /cgi-bin/set_basic?time_display=1.
                        string str = string.Format("{0}?{1}", strCGIName[i], strCGIParm[i]);
                        wcRes2 = httpClient.HttpGet(str, StdProtocolCommon.ResponseTypes.EnableCache);
                        if (false == httpClient.IsSuccess(wcRes2.StatusCode))
                        {
                            SharedInstance.AppLog.Write(
                            string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"
                            , httpClient.UriText, strCGIName[i], strCGIParm[i], wcRes2.StatusCode
                            , wcRes2.ResponseString, httpClient.LastOsError)
                            );
                            return DeviceCtrl.MakeDllRetCode(ERR_CLASS_UPLOAD, wcRes2.StatusCode);
                        }
                    }
                    i++;
                }
                // Reached only when every queued call succeeded, including the case of zero calls.
                iRet = DeviceCtrl.MakeDllRetCode(RET_CLASS_SUCCESS, RET_DETAIL_OK);

            }
            catch (AdminConsoleException e)
            {
                adminConsoleException = e;
                WriteAppLog(adminConsoleException);
                iRet = DeviceCtrl.MakeDllRetCode(ERR_CLASS_UPLOAD, RET_DETAIL_METHOD_ERROR);

            }
            catch (Exception exception1)
            {
                exception = exception1;
                WriteAppLog(exception);
                iRet = DeviceCtrl.MakeDllRetCode(ERR_CLASS_UPLOAD, RET_DETAIL_METHOD_ERROR);
            }
            finally
            {
                // strRes only feeds the timing line written to the debug output; it does not
                // change the returned code.
                if (true == DeviceCtrl.IsSuccess(iRet))
                {
                    strRes = DeviceCtrl.RES_OK;
                }
                else
                {
                    strRes = DeviceCtrl.RES_NG;
                }

                TimeSpan spanMakePostData = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(string.Format(
                    "【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    spanMakePostData.TotalSeconds,
                    ConvertIp.ToString(ipAddr.GetAddressBytes()),
                    strRes));
            }
            return iRet;
        }
        /// <summary>
        /// Uploads a system configuration image to the camera by FTP. The bytes are first written
        /// to a temporary file under the data path, in a folder named after the camera's address
        /// text. The finally block removes that file, and removes the folder too when it is left
        /// empty. When camNwInfo is null, the method reads the network state itself and opens the
        /// FTP port if needed. Only in that case is the port closed again at the end.
        /// </summary>
        public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData,
            String[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            int iRet = DeviceCtrl.RET_ERR_NONE;
            string strRes = DeviceCtrl.RES_NG;
            ProtocolFtpExt ftpClient = null;
            string filename = null;
            string foldername = null;
            FileStream fs = null;
            bool bOpenedNetworkpath = false;
            string FtpUserName = m_strAdminUserName;
            string FtpPassword = m_strAdminPassword;

            int iHttpPortNo = m_nHttpPortNo;
            ProtocolHttp httpClient = new ProtocolHttp(ipAddr, iHttpPortNo, FtpUserName, FtpPassword);

            filename = string.Empty;
            foldername = string.Empty;

            DateTime dtStart = DateTime.Now;
            try
            {
                String[] addstring = {
                };

                // string.Format is given an empty argument array, so the result is DataPath, a
                // backslash and the address text produced by ConvertIp.
                foldername = string.Format(SharedInstance.DataPath + @"\" + ConvertIp.ToString(ipAddr.GetAddressBytes()), addstring);

                if (Directory.Exists(foldername) == false)
                {
                    Directory.CreateDirectory(foldername);
                }

                String[] addstring2 = {
                };
                filename = foldername + String.Format(@"\" + NewSetupFileName, addstring2);

                // An existing file of the same name is not overwritten; it is uploaded as it
                // stands and deleted in finally like a newly written one. A null getsyscfgData
                // produces an empty file.
                if (false == File.Exists(filename))
                {
                    fs = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite);
                    if (null != getsyscfgData)
                    {
                        for (int i = 0; i < getsyscfgData.Length; i++)
                        {
                            fs.WriteByte(getsyscfgData[i]);
                        }
                    }
                    fs.Close();
                }
                // A caller that already holds the network state passes it in and stays responsible
                // for the FTP port. bOpenedNetworkpath records that this call read the state
                // itself and may have opened the port.
                if (null == camNwInfo)
                {
                    bOpenedNetworkpath = true;
                    camNwInfo = new CamNetworkInfo();
                    // Failures while reading the network state or opening the port are thrown with
                    // their own classes. The AdminConsoleException catch returns those codes
                    // unchanged.
                    iRet = camNwInfo.DownloadNetworkInfo(httpClient);
                    if (false == IsSuccess(iRet))
                    {
                        throw new AdminConsoleException(MakeDllRetCode(ERR_CLASS_NETWORK_INFO, iRet));
                    }
                    if (false == camNwInfo.CanAccessFtp)
                    {
                        iRet = OpenPort(DeviceCtrl.UriSchemes.Ftp, httpClient, string.Empty);
                        if (false == IsSuccess(iRet))
                        {
                            throw new AdminConsoleException(MakeDllRetCode(ERR_CLASS_OPEN_PORT, iRet));
                        }
                    }
                }

                // FtpPortNo, AdminUserName and AdminPassword are not declared in this class, while
                // the HTTP client above is built from the m_ fields.
                ftpClient = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);

                // A failed connect is reported with ERR_CLASS_FTP_CONNECT combined with the FTP
                // client's code.
                iRet = ftpClient.Connect();
                if (false == ftpClient.IsSuccess(iRet))
                {
                    throw new AdminConsoleException(MakeDllRetCode(ERR_CLASS_FTP_CONNECT, iRet));
                }

                //カレントディレクトリを変更する
                iRet = ftpClient.ChangeDirectory(SetupFolerName);
                if (false == ftpClient.IsSuccess(iRet))
                {
                    // Any result other than 550 from the directory change ends the method with
                    // ERR_CLASS_FTP_CHANGE_DIRECTORY. A 550 result disconnects, and execution
                    // continues to the upload step.
                    if (550 != iRet)
                    {
                        throw new AdminConsoleException(MakeDllRetCode(ERR_CLASS_FTP_CHANGE_DIRECTORY, iRet));
                    }
                    else
                    {
                        ftpClient.Disconnect();
                    }
                }
                // The local temporary file is sent under NewSetupFileName, the same name it was
                // written under.
                iRet = ftpClient.UploadFile(filename, NewSetupFileName);
                if (false == ftpClient.IsSuccess(iRet))
                {
                    SharedInstance.AppLog.Write(string.Format(
             "Err: Upload the setup file. IP:{0:s} ret:={1:d}", ConvertIp.ToString(ipAddr.GetAddressBytes()), iRet)
             );
                    ftpClient.Disconnect();
                    
                    // On a failed upload the FTP port close is requested here before returning,
                    // whatever the origin of camNwInfo, but only when FTP was not reachable before.
                    if (false == camNwInfo.CanAccessFtp)
                    {
                        this.ClosePort(DeviceCtrl.UriSchemes.Ftp, httpClient, string.Empty);
                    }
                    // This value is fixed when the return executes. A port-close failure recorded
                    // in finally afterwards does not change what this path returns.
                    return DeviceCtrl.MakeDllRetCode(ERR_CLASS_FTP_UPLOAD, iRet);
                }
                ftpClient.Disconnect();
                // The result of the reboot wait is not examined, so an aborted wait still leads to
                // a success code.
                WaitForReboot();
                iRet = DeviceCtrl.MakeDllRetCode(RET_CLASS_SUCCESS, RET_DETAIL_OK);
            }
            catch (AdminConsoleException e)
            {
                WriteAppLog(e);
                iRet = e.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                iRet = DeviceCtrl.MakeDllRetCode(ERR_CLASS_UPLOAD, RET_DETAIL_METHOD_ERROR);
            }
            finally
            {
                // Every exit path disconnects an FTP session that is still open, including exits
                // by exception.
                if (null != ftpClient)
                {
                    if (true == ftpClient.IsConnected)
                    {
                        ftpClient.Disconnect();
                    }
                }
                // The port is closed here only if this call fetched the network state, the camera
                // reported FTP as unreachable, and the port table still records FTP as open. On
                // the success path a close failure replaces the success code, because iRet is
                // returned after finally.
                if ((true == bOpenedNetworkpath) && (null != camNwInfo))
                {
                    if (false == camNwInfo.CanAccessFtp)
                    {
                        if (true == m_OpenedPortStateArry[FTP_PORT_INDEX])
                        {
                            int iRetNetwork = this.ClosePort(DeviceCtrl.UriSchemes.Ftp, httpClient, string.Empty);

                            if (false == IsSuccess(iRetNetwork))
                            {
                                iRet = MakeDllRetCode(ERR_CLASS_CLOSE_PORT, iRetNetwork);
                            }
                        }
                    }
                }
                // Cleanup runs whether or not the upload worked. The folder is removed only when
                // nothing else remains in it.
                if ((false == String.IsNullOrEmpty(filename)) && (true == File.Exists(filename)))
                {
                    File.Delete(filename);
                    if (true == Directory.Exists(foldername) && Directory.GetFileSystemEntries(foldername).Length == 0)
                    {
                        Directory.Delete(foldername);
                    }
                }
                // As in the other methods, strRes is used only for the debug timing line.
                if (true == DeviceCtrl.IsSuccess(iRet))
                {
                    strRes = DeviceCtrl.RES_OK;
                }
                else
                {
                    strRes = DeviceCtrl.RES_NG;
                }
                TimeSpan spanMakePostData = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(string.Format(
                   "【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                   spanMakePostData.TotalSeconds,
                   ConvertIp.ToString(ipAddr.GetAddressBytes()),
                   strRes));
            }

            return iRet;
        }

        /// <summary>
        /// 付加情報設定2のアップロード
        /// </summary>
        public override int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
            // Uses the same send loop as UploadSetdata1, with two differences. After a call
            // flagged in breboot succeeds, the method waits for the camera to restart before
            // sending the next call. A builder failure returns the builder's own error code.
            // camNwInfo is passed through to the builder, which compares the requested line speed
            // with it.
            int iRet = DeviceCtrl.RET_ERR_NONE;
            string strRes = DeviceCtrl.RES_NG;

            int iHttpRetCode = -1;
            WebResult wcRes2 = null;
            AdminConsoleException adminConsoleException = null;
            Exception exception = null;
            int[] iCGIhttpMethod = null;
            string[] strCGIName = null;
            string[] strCGIParm = null;
            bool[] breboot = null;
            int iMax = 0;
            int i;
            string strHttpCGIResult = null;
            DateTime dtStart = DateTime.Now;
            try
            {
                // breboot is filled by the builder alongside the other three arrays, so it holds
                // exactly one flag per queued call.
                iRet = Setdata2ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm, ref breboot, camNwInfo);
                if (false == DeviceCtrl.IsSuccess(iRet))
                {
                    throw new AdminConsoleException(iRet);
                }

                string strPassword = m_strAdminPassword;
                string strUserName = m_strAdminUserName;
                int iHttpPortNo = m_nHttpPortNo;
                ProtocolHttp httpClient = new ProtocolHttp(ipAddr, iHttpPortNo, strUserName, strPassword);

                iMax = (null == strCGIName) ? 0 : strCGIName.Length;
                i = 0;

                while (i < iMax)
                {
                    if (CGI_METHOD_POST == iCGIhttpMethod[i])
                    {
                        iHttpRetCode = -1;
                        strHttpCGIResult = string.Empty;
                        iRet = httpClient.HttpPost(strCGIName[i], string.Empty, strCGIParm[i], ref iHttpRetCode, ref strHttpCGIResult);
                        if (false == httpClient.IsSuccess(iRet))
                        {
                            SharedInstance.AppLog.Write(
                            string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"
                            , httpClient.UriText, strCGIName[i], strCGIParm[i], iHttpRetCode
                            , strHttpCGIResult, httpClient.LastOsError)
                            );
                            return DeviceCtrl.MakeDllRetCode(ERR_CLASS_UPLOAD, iRet);
                        }
                        // The wait's return value is not used, so an aborted wait still goes on to
                        // the next call.
                        if (breboot[i] == true)
                        {
                            WaitForReboot();
                        }
                    }
                    else
                    {
                        String str = String.Format("{0}?{1}", strCGIName[i], strCGIParm[i]);
                        wcRes2 = httpClient.HttpGet(str, StdProtocolCommon.ResponseTypes.EnableCache);
                        if (false == httpClient.IsSuccess(wcRes2.StatusCode))
                        {
                            SharedInstance.AppLog.Write(
                            string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"
                            , httpClient.UriText, strCGIName[i], strCGIParm[i], wcRes2.StatusCode
                            , wcRes2.ResponseString, httpClient.LastOsError)
                            );
                            return DeviceCtrl.MakeDllRetCode(ERR_CLASS_UPLOAD, wcRes2.StatusCode);
                        }
                        if (breboot[i] == true)
                        {
                            WaitForReboot();
                        }
                    }
                    i++;

                }
                iRet = DeviceCtrl.MakeDllRetCode(RET_CLASS_SUCCESS, RET_DETAIL_OK);
            }
            catch (AdminConsoleException e)
            {
                adminConsoleException = e;
                WriteAppLog(adminConsoleException);
                // The code thrown after a failed builder call is the builder's own, so callers see
                // why parameter building failed.
                iRet = adminConsoleException.ErrorCode;
            }
            catch (Exception exception1)
            {
                exception = exception1;
                WriteAppLog(exception);
                iRet = DeviceCtrl.MakeDllRetCode(ERR_CLASS_UPLOAD, RET_DETAIL_METHOD_ERROR);
            }
            finally
            {
                if (true == DeviceCtrl.IsSuccess(iRet))
                {
                    strRes = DeviceCtrl.RES_OK;
                }
                else
                {
                    strRes = DeviceCtrl.RES_NG;
                }
                TimeSpan spanMakePostData = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(string.Format(
                    "【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    spanMakePostData.TotalSeconds,
                    ConvertIp.ToString(ipAddr.GetAddressBytes()),
                    strRes));
            }
            return iRet;
        }

        /// <summary>
        /// 付加情報設定3のアップロード
        /// </summary>
        public override int UploadSetdata3(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo, long mergeFlg)
        {
            // Sends the calls produced by Setdata3ParamToUpload for the given merge flag, with the
            // same reboot-wait handling as UploadSetdata2.
            int iRet = DeviceCtrl.RET_ERR_NONE;
            string strRes = DeviceCtrl.RES_NG;

            int iHttpRetCode = -1;
            WebResult wcRes2 = null;
            AdminConsoleException adminConsoleException = null;
            Exception exception = null;
            int[] iCGIhttpMethod = null;
            string[] strCGIName = null;
            string[] strCGIParm = null;
            bool[] breboot = null;
            int iMax = 0;
            int i;
            string strHttpCGIResult = null;
            DateTime dtStart = DateTime.Now;
            try
            {
                iRet = Setdata3ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm, ref breboot, camNwInfo, mergeFlg);
                if (false == DeviceCtrl.IsSuccess(iRet))
                {
                    throw new AdminConsoleException(iRet);
                }

                string strPassword = m_strAdminPassword;
                string strUserName = m_strAdminUserName;
                int iHttpPortNo = m_nHttpPortNo;
                ProtocolHttp httpClient = new ProtocolHttp(ipAddr, iHttpPortNo, strUserName, strPassword);

                iMax = (null == strCGIName) ? 0 : strCGIName.Length;
                i = 0;

                while (i < iMax)
                {
                    if (CGI_METHOD_POST == iCGIhttpMethod[i])
                    {
                        iHttpRetCode = -1;
                        strHttpCGIResult = string.Empty;
                        iRet = httpClient.HttpPost(strCGIName[i], string.Empty, strCGIParm[i], ref iHttpRetCode, ref strHttpCGIResult);
                        // Unlike the other upload loops, a POST whose result equals 403 is let
                        // through. It is not logged, its reboot flag is still honoured, and the
                        // next call is sent. GET responses get no such exception.
                        if (false == httpClient.IsSuccess(iRet) && HTTP_STATUS_FORBIDDEN != iRet)
                        {
                            SharedInstance.AppLog.Write(
                            string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"
                            , httpClient.UriText, strCGIName[i], strCGIParm[i], iHttpRetCode
                            , strHttpCGIResult, httpClient.LastOsError)
                            );
                            return DeviceCtrl.MakeDllRetCode(ERR_CLASS_UPLOAD, iRet);
                        }
                        if (breboot[i] == true)
                        {
                            WaitForReboot();
                        }
                    }
                    else
                    {
                        String str = String.Format("{0}?{1}", strCGIName[i], strCGIParm[i]);
                        wcRes2 = httpClient.HttpGet(str, StdProtocolCommon.ResponseTypes.EnableCache);
                        if (false == httpClient.IsSuccess(wcRes2.StatusCode))
                        {
                            SharedInstance.AppLog.Write(
                            string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"
                            , httpClient.UriText, strCGIName[i], strCGIParm[i], wcRes2.StatusCode
                            , wcRes2.ResponseString, httpClient.LastOsError)
                            );
                            return DeviceCtrl.MakeDllRetCode(ERR_CLASS_UPLOAD, wcRes2.StatusCode);
                        }
                        if (breboot[i] == true)
                        {
                            WaitForReboot();
                        }
                    }
                    i++;

                }
                iRet = DeviceCtrl.MakeDllRetCode(RET_CLASS_SUCCESS, RET_DETAIL_OK);
            }
            catch (AdminConsoleException e)
            {
                adminConsoleException = e;
                WriteAppLog(adminConsoleException);
                iRet = adminConsoleException.ErrorCode;
            }
            catch (Exception exception1)
            {
                exception = exception1;
                WriteAppLog(exception);
                iRet = DeviceCtrl.MakeDllRetCode(ERR_CLASS_UPLOAD, RET_DETAIL_METHOD_ERROR);
            }
            finally
            {
                if (true == DeviceCtrl.IsSuccess(iRet))
                {
                    strRes = DeviceCtrl.RES_OK;
                }
                else
                {
                    strRes = DeviceCtrl.RES_NG;
                }
                TimeSpan spanMakePostData = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(string.Format(
                    "【所要時間】付加情報設定3アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    spanMakePostData.TotalSeconds,
                    ConvertIp.ToString(ipAddr.GetAddressBytes()),
                    strRes));
            }
            return iRet;
        }
        #endregion

        #region ファームアップ メソッド
        #region カメラリブート待ち (オーバーライド)

        /// <summary>
        /// Waits a fixed sixty seconds before the inherited completion check starts. The sleep does
        /// not look at the abort flag.
        /// </summary>
        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            Thread.Sleep(60000);
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }
        #endregion

        #region カメラリブート待ち
        /// <summary>
        /// Polls the abort flag once a second for up to sixty seconds, then hands over to the
        /// inherited wait. If the flag is set during, say, the tenth second, the method returns
        /// after about ten seconds with the success class and RET_DETAIL_ABORT_REBOOT_WAIT, and the
        /// inherited wait is skipped.
        /// </summary>
        protected override int WaitForReboot()
        {
            int j;

            for (j = 0; (j < 60); ++j)
            {
                if (true == m_IsAbort)
                {
                    System.Diagnostics.Debug.WriteLine("再起動待ち中断(i-PROカメラ:NP502)");
                    return MakeDllRetCode(RET_CLASS_SUCCESS, RET_DETAIL_ABORT_REBOOT_WAIT);
                }
                System.Threading.Thread.Sleep(1000);
            }
            return base.WaitForReboot();
        }
        #endregion

        #region UploadCGIのパラメータ名テーブルを作成 (オーバーライド)
        /// <summary>
        /// Extends the inherited parameter-name table with a format string for the second RTSP
        /// mode. ChangeToMpegH264CGI later overwrites this same entry with its H.264 form.
        /// </summary>
        protected override void CreateCgiParameterNameTable()
        {
            base.CreateCgiParameterNameTable();
            m_UploadCgiParmNameTable.Add(CamCtrl.eCamParamKinds.CamParmMpegRtspMode2, "rtsp_mode2={0}");

        }
        #endregion

        #region CGI送信シーケンスの作成 (オーバーライド)

        /// <summary>
        /// Runs the inherited sequence first, then edits the group table it built. Each MPEG group
        /// is replaced by four entries: encoding format, MPEG, MPEG2 and RTSP, each with its text
        /// builder. The JPEG capture-mode group is inserted at the front, and the SD memory group
        /// is appended at the end.
        /// </summary>
        protected override void CreateUploadCgiSequence()
        {
            base.CreateUploadCgiSequence();
            int iMax = m_CgiCamGroupKindTable.Count;
            int i;

            //★MPEG関連
            for (i = 0; (i < iMax); ++i)
            {
                if (UploadGroupType.Mpeg == m_CgiCamGroupKindTable[i].GroupType)
                {
                    CgiCamInfo[] camInfoArry = new CgiCamInfo[4];
                    camInfoArry[0] = new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiMpegVideoEncodingFormat, false,
                        DeviceCtrl.eErrClasses.ErrClsCgiMpeg, CreateCgiTextMpegVideoEncodingFormat);
                    camInfoArry[1] = new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiMpeg, true,
                        DeviceCtrl.eErrClasses.ErrClsCgiMpeg, CreateCgiTextMpeg);
                    camInfoArry[2] = new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiMpeg2, true,
                        DeviceCtrl.eErrClasses.ErrClsCgiMpeg2, CreateCgiTextMpeg2);
                    camInfoArry[3] = new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiMpegRtsp, true,
                        DeviceCtrl.eErrClasses.ErrClsCgiMpegRtsp, CreateCgiTextMpegRtsp);
                    m_CgiCamGroupKindTable[i] = new CgiCamGroupKind(UploadGroupType.Mpeg, camInfoArry);
                }
            }

            //★JPEG画像保存関連
            CgiCamInfo[] camInfoArry2 = new CgiCamInfo[1];
            camInfoArry2[0] = new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiImageCaptureMode,
                                true, true,
                                DeviceCtrl.eErrClasses.ErrClsCgiImageCaptureMode, CreateCgiTextJpegImageCaptureMode);
            // Inserting at index 0 puts this group before every group the base created. It is
            // typed as an Alarm group but built by the capture-mode builder.
            m_CgiCamGroupKindTable.Insert(0, new CgiCamGroupKind(UploadGroupType.Alarm, camInfoArry2));

            //★SDメモリ
            CgiCamInfo[] camInfoArry3 = new CgiCamInfo[1];
            camInfoArry3[0] = new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiSD,
                                true, true,
                                DeviceCtrl.eErrClasses.ErrClsCgiSD, CreateCgiTextSdMemory);
            // Appended after all other groups, so it is the last entry in the table.
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(UploadGroupType.SdMemory, camInfoArry3));
        }
        #endregion

        #region FTPでサーバーの設定ファイルを取得
        /// <summary>
        /// Fetches the camera's system.cfg over FTP into strWinSavePath, named strWinSaveFileName
        /// plus .dat. The save folder is created if it is absent. When camNwInfo is null, the FTP
        /// port is opened and closed around the transfer in the same way as in UploadFTPInfo.
        /// </summary>
        protected override int GetFTPInfo(IPAddress ipAddr, string strWinSavePath,
            string strWinSaveFileName, CamNetworkInfo camNwInfo)
        {
            int iRet = DeviceCtrl.RET_ERR_NONE;
            string strRes = DeviceCtrl.RES_NG;

            ProtocolFtpExt ftpClient = null;
            LogInfoFtp fileInfo = null;
            int[] iFTPResult = null;
            String strRemoteFileName = null;
            String strLocalFileName = null;
            bool bCloseNetworkpath = false;
            int iRetNetwork = DeviceCtrl.RET_ERR_NONE;

            string FtpUserName = m_strAdminUserName;
            string FtpPassword = m_strAdminPassword;

            int iHttpPortNo = m_nHttpPortNo;
            ProtocolHttp httpClient = new ProtocolHttp(ipAddr, iHttpPortNo, FtpUserName, FtpPassword);
            string httpWinSavePath = null;

            DateTime dtStart = DateTime.Now;
            try
            {
                // The unit type is fixed to File, so only the single-file branch below runs with
                // this descriptor.
                fileInfo = new LogInfoFtp(LogInfoFtp.UnitTypes.File, @"C:\", ".", @"system.cfg", "C_Drive");
                httpWinSavePath = strWinSavePath;
                if (false == Directory.Exists(strWinSavePath))
                {
                    Directory.CreateDirectory(strWinSavePath);
                }

                // Port handling matches UploadFTPInfo: only a call that fetched the state itself
                // may open the port and is expected to close it.
                if (null == camNwInfo)
                {
                    bCloseNetworkpath = true;
                    camNwInfo = new CamNetworkInfo();
                    iRet = camNwInfo.DownloadNetworkInfo(httpClient);
                    if (false == IsSuccess(iRet))
                    {
                        throw new AdminConsoleException(MakeDllRetCode(ERR_CLASS_NETWORK_INFO, iRet));
                    }
                    if (false == camNwInfo.CanAccessFtp)
                    {
                        iRet = OpenPort(DeviceCtrl.UriSchemes.Ftp, httpClient, string.Empty);
                        if (false == IsSuccess(iRet))
                        {
                            throw new AdminConsoleException(MakeDllRetCode(ERR_CLASS_OPEN_PORT, iRet));
                        }
                    }
                }
                ftpClient = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);
                iRet = ftpClient.Connect();
                if (false == ftpClient.IsSuccess(iRet))
                {
                    throw new AdminConsoleException(MakeDllRetCode(ERR_CLASS_FTP_CONNECT, iRet));
                }
                iFTPResult = new Int32[1];
                iFTPResult[0] = 550;
                // The directory change is skipped when DriveName is empty or a dot. A 550 result
                // is not thrown as an error; it disconnects, and execution goes on to the
                // download.
                if ((!String.IsNullOrEmpty(fileInfo.DriveName)) && ("." != fileInfo.DriveName))
                {
                    iRet = ftpClient.ChangeDirectory(fileInfo.DriveName);
                    if (false == ftpClient.IsSuccess(iRet))
                    {
                        if (550 != iRet)
                        {
                            throw new AdminConsoleException(MakeDllRetCode(ERR_CLASS_FTP_CHANGE_DIRECTORY, iRet));
                        }
                        else
                        {
                            ftpClient.Disconnect();
                        }
                    }
                }
                if (LogInfoFtp.UnitTypes.Folder == fileInfo.UnitType)//フォルダ単位でダウンロード
                {
                    // Folder downloads treat an error detail of 550 as tolerable. iFTPResult is
                    // preset to 550 for this helper.
                    iRet = DownloadFtpFolder(ftpClient, fileInfo.FolderName,
                        Path.Combine(strWinSavePath, fileInfo.SaveFolderName), iFTPResult);
                    if (!IsSuccess(iRet) &&
                        (550 != DeviceCtrl.GetDllErrDetail(iRet)))
                    {
                        throw new AdminConsoleException(iRet);
                    }
                }
                else//ファイル単位でダウンロード
                {
                    // Example: with strWinSaveFileName cam01, the remote file is written to
                    // strWinSavePath\cam01.dat.
                    strRemoteFileName = string.Format("{0}", fileInfo.FileName);
                    strLocalFileName = string.Format("{0}.dat", strWinSaveFileName);
                    iRet = ftpClient.DownloadFile(strRemoteFileName, Path.Combine(strWinSavePath, strLocalFileName));
                    // A download whose error detail is 550 is tolerated, and the method still
                    // reports success. Any other failure is thrown with its own code.
                    if (!ftpClient.IsSuccess(iRet) &&
                        (550 != DeviceCtrl.GetDllErrDetail(iRet)))
                    {
                        throw new AdminConsoleException(iRet);
                    }
                }
                // Disconnecting before the success code is set keeps the finally block from
                // finding a live session on this path.
                ftpClient.Disconnect();
                iRet = DeviceCtrl.MakeDllRetCode(RET_CLASS_SUCCESS, RET_DETAIL_OK);
            }
            catch (AdminConsoleException e)
            {
                WriteAppLog(e);
                iRet = e.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                iRet = DeviceCtrl.MakeDllRetCode(ERR_CLASS_DOWNLOAD, RET_DETAIL_METHOD_ERROR);
            }
            finally
            {
                if (null != ftpClient)
                {
                    if (true == ftpClient.IsConnected)
                    {
                        ftpClient.Disconnect();
                    }
                }
                // Same closing rule as in UploadFTPInfo. Since iRet is returned after finally, a
                // close failure here replaces even a success code.
                if ((bCloseNetworkpath) && (null != camNwInfo))
                {
                    if (!camNwInfo.CanAccessFtp)
                    {
                        if (true == m_OpenedPortStateArry[FTP_PORT_INDEX])
                        {
                            iRetNetwork = this.ClosePort(DeviceCtrl.UriSchemes.Ftp, httpClient, string.Empty);

                            if (!IsSuccess(iRetNetwork))
                            {
                                iRet = MakeDllRetCode(ERR_CLASS_CLOSE_PORT, iRetNetwork);
                            }
                        }
                    }
                }
                if (IsSuccess(iRet))
                {
                    strRes = DeviceCtrl.RES_OK;
                }
                else
                {
                    strRes = DeviceCtrl.RES_NG;
                }
                TimeSpan spanMakePostData = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(string.Format(
                                      "【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}",
                                      spanMakePostData.TotalSeconds,
                                      ConvertIp.ToString(ipAddr.GetAddressBytes()),
                                      strRes));

            }

            return iRet;
        }
        #endregion

        #region ユニットからデータを読み出し(前回設定値取得)
        #region 付加情報設定2マスク値データを取得
        /// <summary>
        /// 付加情報設定2マスク値データを取得
        /// </summary>
        protected override int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData)
        {
            // Does not contact the camera. resData is left as the caller passed it, success is
            // returned, and only the timing line is written.
            int iRet = DeviceCtrl.RET_ERR_NONE;
            string strRes = DeviceCtrl.RES_NG;

            DateTime dtStart = DateTime.Now;
            try
            {
                resData = resData;
                iRet = DeviceCtrl.MakeDllRetCode(RET_CLASS_SUCCESS, RET_DETAIL_OK);
            }
            catch (AdminConsoleException e)
            {
                WriteAppLog(e);
                iRet = e.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                iRet = DeviceCtrl.MakeDllRetCode(ERR_CLASS_DOWNLOAD, RET_DETAIL_METHOD_ERROR);
            }
            finally
            {
                if (true == DeviceCtrl.IsSuccess(iRet))
                {
                    strRes = DeviceCtrl.RES_OK;
                }
                else
                {
                    strRes = DeviceCtrl.RES_NG;
                }
                TimeSpan spanMakePostData = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(string.Format(
                    "【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                    spanMakePostData.TotalSeconds,
                    ConvertIp.ToString(ipAddr.GetAddressBytes()),
                    strRes));

            }

            return iRet;
        }
        #endregion

        #region カメラ部データを取得
        /// <summary>
        /// Reads one block through the cam_evr CGI and parses the returned HTML. The first three
        /// cells marked with the CssTdLJ class give the address, the size and the data. numData is
        /// always the two bytes of the value 1.
        /// </summary>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData,
            ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            int iRet = DeviceCtrl.RET_ERR_NONE;
            string strRes = DeviceCtrl.RES_NG;

            DateTime dtStart = DateTime.Now;
            try
            {
                WebResult wcRes = null;
                ProtocolHttp httpClient = new ProtocolHttp(
                    ipAddr, HttpPortNo,
                    AdminUserName, AdminPassword);
                // The address and size are fixed in the query string. Only the response cells feed
                // the output buffers.
                wcRes =
                    httpClient.HttpGet(
                    "/cgi-bin/cam_evr?mode=re&add=E003&size=0E",
                    StdProtocolCommon.ResponseTypes.EnableCache);
                // A failed status is thrown with ERR_CLASS_DOWNLOAD combined with that status and
                // is returned through the catch below.
                if (false == httpClient.IsSuccess(wcRes.StatusCode))
                {
                    throw new AdminConsoleException(MakeDllRetCode(ERR_CLASS_DOWNLOAD,
                        wcRes.StatusCode));
                }

                int ivalue = 0;

                string str = string.Copy(wcRes.ResponseString);
                ivalue = 0;
                Encoding u8 = Encoding.UTF8;

                //データを切り出す
                ivalue = str.IndexOf("class=\"CssTdLJ\">", ivalue);
                // The marker is 16 characters long, so the value starts right after it and runs to
                // the next '<'. A missing or malformed cell makes the substring or hex parse
                // throw. The generic catch then returns ERR_CLASS_DOWNLOAD with
                // RET_DETAIL_METHOD_ERROR.
                int iStartAdd = ivalue + ("class=\"CssTdLJ\">".Length);
                int k = str.IndexOf("<", iStartAdd) - iStartAdd;
                // Int16.Parse with AllowHexSpecifier reads up to four hex digits as a
                // two's-complement value, and the cast back to ushort restores the bit pattern. A
                // cell holding E003 parses to -8189 and becomes 0xE003.
                ushort usAdd = (ushort)Int16.Parse(str.Substring(iStartAdd, k), NumberStyles.AllowHexSpecifier);
                //Byte順を変える
                Byte[] tmpadd = BitConverter.GetBytes(usAdd);
                Byte[] bytesAdd = new Byte[tmpadd.Length];
                for (int i = 0; i < bytesAdd.Length; ++i)
                {
                    bytesAdd[i] = tmpadd[tmpadd.Length - i - 1];
                }
                addData = bytesAdd;
                // Searching from ivalue + 1 moves past the previous marker to the next cell.
                ivalue = str.IndexOf("class=\"CssTdLJ\">", ivalue + 1);
                int iStartSize = ivalue + ("class=\"CssTdLJ\">".Length);
                int iLenSize = str.IndexOf("<", iStartSize) - iStartSize;
                ushort usSize = (ushort)Int16.Parse(str.Substring(iStartSize, iLenSize), NumberStyles.AllowHexSpecifier);
                // The size is not reversed: a cell holding 0E gives 0E 00 on a little-endian host.
                Byte[] bytesSize = BitConverter.GetBytes(usSize);
                sizeData = bytesSize;
                ivalue = str.IndexOf("class=\"CssTdLJ\">", ivalue + 1);
                int iStartRes = ivalue + ("class=\"CssTdLJ\">".Length);
                int iLenRes = str.IndexOf("<", iStartRes) - iStartRes;
                String targetStr = str.Substring(iStartRes, iLenRes);
                // The third cell is kept as text and returned as its UTF-8 bytes.
                Byte[] bytesRes = new Byte[u8.GetByteCount(targetStr)];
                bytesRes = u8.GetBytes(targetStr);
                resData = bytesRes;
                // String.Format with no arguments returns "01" unchanged, so numData holds the
                // bytes of the value 1.
                numData = BitConverter.GetBytes((ushort)Int16.Parse(String.Format("01", new Object[] { }), NumberStyles.AllowHexSpecifier));

                iRet = DeviceCtrl.MakeDllRetCode(RET_CLASS_SUCCESS, RET_DETAIL_OK);
            }
            catch (AdminConsoleException e)
            {
                WriteAppLog(e);
                iRet = e.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                iRet = DeviceCtrl.MakeDllRetCode(ERR_CLASS_DOWNLOAD, RET_DETAIL_METHOD_ERROR);
            }
            finally
            {
                if (true == DeviceCtrl.IsSuccess(iRet))
                {
                    strRes = DeviceCtrl.RES_OK;
                }
                else
                {
                    strRes = DeviceCtrl.RES_NG;
                }
                TimeSpan spanMakePostData = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(string.Format(
                     "【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                     spanMakePostData.TotalSeconds,
                     ConvertIp.ToString(ipAddr.GetAddressBytes()),
                     strRes));
            }
            return iRet;
        }
        #endregion
        #endregion

        #region ファームアップ用CGIパラメータ作成
        #region 付加情報設定1のパラメータ作成
        /// <summary>
        /// Scans the settings text once per known key and queues up to five groups of POST calls in
        /// a fixed order. The order is set_basic, then get_camdetail followed by image_adjust, then
        /// privacymode, back_focus and set_vmdarea. Each key is looked up with IndexOf from the
        /// start, so the first occurrence anywhere wins; only the BW, key requires its match to
        /// begin a line. A group is queued only when at least one of its keys was found.
        /// </summary>
        protected virtual int Setdata1ParamToUpload(string strSetData,
            ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            int iRet = DeviceCtrl.RET_ERR_NONE;
            string strRes = DeviceCtrl.RES_NG;

            int j;
            int j2 = 0;
            int ivalue = 0;
            int iOffset = 0;
            int iEnd = 0;
            string data = null;
            AdminConsoleException adminConsoleException = null;
            Exception excepition = null;
            string ivaleu1, ivaleu2, ivaleu3, ivaleu4, ivaleu5, ivaleu6;
            string strwork = null;
            // strCGIlist collects one group's name=value pairs. The other three lists grow
            // together, one entry per queued call: the method, the CGI path and the parameter
            // string.
            List<string> strCGIlist = new List<string>();
            List<string> strCGIlist2 = new List<string>();
            List<Int32> iCGIHttpMethodlist = new List<Int32>();
            List<string> strCGIlist3 = new List<string>();
            char[] cgevn = new char[] { '\n' };

            DateTime dtStart = DateTime.Now;

            try
            {
                ///基本設定(SET_BASIC.GI)
                for (j = 0; (j < SET_BASIC_502_TBL.Length); ++j)
                {

                    ivalue = 0;
                    iEnd = 0;
                    iOffset = 0;
                    // A key that is absent adds nothing, so a partial settings text sends only the
                    // parameters it contains.
                    ivalue = strSetData.IndexOf(SET_BASIC_502_TBL[j], 0);
                    if (ivalue >= 0)
                    {
                        // The value starts two characters after the key and ends two characters
                        // before the next newline. For a line TIMEDISP,"1" followed by a carriage
                        // return and newline, the key at 0 gives iOffset 10 and the newline is at
                        // 13. iEnd is then 13 - 2 - 10 = 1, so the value is 1.
                        iOffset = ivalue + SET_BASIC_502_TBL[j].Length + 2;
                        iEnd = strSetData.IndexOf("\n", iOffset) - 2 - iOffset;
                        if (iEnd < 0)
                        {
                            // Last line without a newline: the value ends at the closing quote.
                            iEnd = strSetData.IndexOf("\"", iOffset) - iOffset;
                        }
                        data = strSetData.Substring(iOffset, iEnd);
                        // A blank or all-whitespace camera name is sent as sixteen plus signs
                        // instead of an empty value.
                        if (SET_BASIC_502_TBL[j] == "OSDNAME")
                        {
                            strwork = data.Trim();
                            if (true == String.IsNullOrEmpty(strwork))
                            {
                                data = "++++++++++++++++";
                            }
                        }

                        strCGIlist.Add(string.Format("{0}={1}", SET_BASIC_PARAM_502_TBL[j], data));
                    } // if
                } // for SET_BASIC_TBL
                // CombainCGIParms merges all collected name=value pairs into one parameter string.
                // The list is cleared so the next group starts empty, and j2 counts the groups
                // queued.
                if (strCGIlist.Count > 0)
                {
                    j2 = j2 + 1;
                    iCGIHttpMethodlist.Add(CGI_METHOD_POST);
                    strCGIlist2.Add(string.Format("/cgi-bin/set_basic"));
                    strCGIlist3.Add(CombainCGIParms(strCGIlist));

                    strCGIlist.Clear();

                } //(test >0)

                ///撮影設定(SET_IMAGE.GI)
                for (j = 0; (j < IMAGE_ADJUST_502_TBL.Length); ++j)
                {
                    ivalue = 0;
                    iEnd = 0;
                    iOffset = 0;
                    #region 黒白自動切替は特別扱い
                    // BW, already includes the comma, so iOffset adds one instead of two. A hit is
                    // used only at position 0 or right after a newline. Other hits are skipped by
                    // searching again one character further on, and no hit adds nothing.
                    if (IMAGE_ADJUST_502_TBL[j] == "BW,")
                    {
                        while (true)
                        {
                            if (ivalue > strSetData.Length)
                            {
                                break;
                            }
                            ivalue = strSetData.IndexOf(IMAGE_ADJUST_502_TBL[j], ivalue);
                            if (ivalue < 0)
                            {
                                break;
                            }
                            // At position 0 there is no preceding character, so a newline is
                            // assumed and the match counts as the start of a line.
                            ivaleu1 = (0 == ivalue) ? cgevn[0].ToString() : strSetData.Substring(ivalue - 1, 1);
                            if (ivaleu1 == cgevn[0].ToString())
                            {
                                iOffset = ivalue + IMAGE_ADJUST_502_TBL[j].Length + 1;

                                iEnd = strSetData.IndexOf("\n", iOffset) - 2 - iOffset;
                                if (iEnd < 0)
                                {
                                    // Last line without a newline: the value ends at the closing quote.
                                    iEnd = strSetData.IndexOf("\"", iOffset) - iOffset;
                                }
                                ivaleu2 = strSetData.Substring(iOffset, iEnd);
                                strCGIlist.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_502_TBL[j], ivaleu2));
                                break;
                            }
                            ivalue = ivalue + 1;
                        }
                        // continue skips the generic lookup below, which would otherwise add
                        // black_white a second time from an unchecked match.
                        continue;
                    }
                    #endregion

                    ivalue = strSetData.IndexOf(IMAGE_ADJUST_502_TBL[j], 0);
                    if (ivalue >= 0)
                    {
                        iOffset = ivalue + IMAGE_ADJUST_502_TBL[j].Length + 2;
                        iEnd = strSetData.IndexOf("\n", iOffset) - 2 - iOffset;
                        if (iEnd < 0)
                        {
                            // Last line without a newline: the value ends at the closing quote.
                            iEnd = strSetData.IndexOf("\"", iOffset) - iOffset;
                        }
                        ivaleu3 = strSetData.Substring(iOffset, iEnd);
                        strCGIlist.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_502_TBL[j], ivaleu3));
                    } // if
                } //for(j)
                if (strCGIlist.Count > 0)
                {
                    j2 = j2 + 1;
                    iCGIHttpMethodlist.Add(CGI_METHOD_POST);
                    // The image group starts with a get_camdetail POST with picture=detail,
                    // followed by image_adjust posts built from the collected pairs.
                    strCGIlist2.Add(string.Format("/cgi-bin/get_camdetail"));
                    strCGIlist3.Add(string.Format("picture=detail"));

                    iCGIHttpMethodlist.Add(CGI_METHOD_POST);
                    strCGIlist2.Add(string.Format("/cgi-bin/image_adjust"));
                    strCGIlist3.Add(CombainCGIParms(strCGIlist));

                    iCGIHttpMethodlist.Add(CGI_METHOD_POST);
                    strCGIlist2.Add(string.Format("/cgi-bin/image_adjust"));
                    strCGIlist3.Add(CombainCGIParms(strCGIlist));

                    strCGIlist.Clear();
                } //(test >0)

                ///プライバシーマスク(SET_PRIVACYMASK.GI)
                for (j = 0; (j < PRIVACYMODE_502_TBL.Length); ++j)
                {
                    ivalue = 0;
                    iEnd = 0;
                    iOffset = 0;
                    ivalue = strSetData.IndexOf(PRIVACYMODE_502_TBL[j], 0);
                    if (ivalue >= 0)
                    {
                        iOffset = ivalue + PRIVACYMODE_502_TBL[j].Length + 2;
                        iEnd = strSetData.IndexOf("\n", iOffset) - 2 - iOffset;
                        if (iEnd < 0)
                        {
                            // Last line without a newline: the value ends at the closing quote.
                            iEnd = strSetData.IndexOf("\"", iOffset) - iOffset;
                        }
                        ivaleu5 = strSetData.Substring(iOffset, iEnd);
                        strCGIlist.Add(string.Format("{0}={1}", PRIVACYMODE_PARAM_502_TBL[j], ivaleu5));
                    } // if
                } //for(j)
                if (strCGIlist.Count > 0)
                {
                    j2 = j2 + 1;
                    iCGIHttpMethodlist.Add(CGI_METHOD_POST);
                    strCGIlist2.Add(string.Format("/cgi-bin/privacymode"));
                    strCGIlist3.Add(CombainCGIParms(strCGIlist));

                    strCGIlist.Clear();

                } //(test >0)


                ///バックフォーカスAF(SET_BACKFOCUSAF.GI)
                ivalue = 0;
                // CLBW is a four-character key, hence the 4 + 2 offset. It forms a one-call group
                // of its own with the single cl_bw parameter.
                ivalue = strSetData.IndexOf("CLBW", 0);
                if (ivalue >= 0)
                {
                    iOffset = ivalue + 4 + 2;
                    iEnd = strSetData.IndexOf("\n", iOffset) - 2 - iOffset;
                    if (iEnd < 0)
                    {
                        // Last line without a newline: the value ends at the closing quote.
                        iEnd = strSetData.IndexOf("\"", iOffset) - iOffset;
                    }
                    ivaleu4 = strSetData.Substring(iOffset, iEnd);

                    j2 = j2 + 1;
                    iCGIHttpMethodlist.Add(CGI_METHOD_POST);
                    strCGIlist2.Add(string.Format("/cgi-bin/back_focus"));
                    strCGIlist3.Add(string.Format("cl_bw={0}", ivaleu4));
                } // if

                ///エリア別感度他(SET_VMDAREA.GI)
                for (j = 0; (j < VMDAREA_502_TBL.Length); ++j)
                {
                    ivalue = 0;
                    iEnd = 0;
                    iOffset = 0;
                    ivalue = strSetData.IndexOf(VMDAREA_502_TBL[j], 0);
                    if (ivalue >= 0)
                    {
                        iOffset = ivalue + VMDAREA_502_TBL[j].Length + 2;
                        iEnd = strSetData.IndexOf("\n", iOffset) - 2 - iOffset;
                        if (iEnd < 0)
                        {
                            // Last line without a newline: the value ends at the closing quote.
                            iEnd = strSetData.IndexOf("\"", iOffset) - iOffset;
                        }
                        // A computed value length of zero is widened to two characters.
                        if (0 == iEnd)
                        {
                            iEnd = 2;
                        }
                        ivaleu6 = strSetData.Substring(iOffset, iEnd);
                        strCGIlist.Add(string.Format("{0}={1}", VMDAREA_PARAM_502_TBL[j], ivaleu6));
                    } // if
                } //for(j)
                if (strCGIlist.Count > 0)
                {
                    j2 = j2 + 1;
                    iCGIHttpMethodlist.Add(CGI_METHOD_POST);
                    strCGIlist2.Add(string.Format("/cgi-bin/set_vmdarea"));
                    strCGIlist3.Add(CombainCGIParms(strCGIlist));

                    strCGIlist.Clear();

                } //(test >0)

                //★パラメータ群をCGI群に追加
                if (j2 > 0)
                {
                    // When no group was queued, the caller gets empty non-null arrays, so its send
                    // loop runs zero times.
                    iCGIhttpMethod = iCGIHttpMethodlist.ToArray();
                    strCGIName = strCGIlist2.ToArray();
                    strCGIParm = strCGIlist3.ToArray();
                }
                else
                {
                    iCGIhttpMethod = new Int32[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                }
                iRet = DeviceCtrl.MakeDllRetCode(RET_CLASS_SUCCESS, RET_DETAIL_OK);
            }
            catch (AdminConsoleException e)
             {
                adminConsoleException = e;
                WriteAppLog(adminConsoleException);
                // Every failure here is returned as a code instead of thrown. UploadSetdata1
                // raises its own exception from it.
                iRet = adminConsoleException.ErrorCode;
            }
            catch (Exception exception1)
            {
                excepition = exception1;
                WriteAppLog(excepition);
                iRet = DeviceCtrl.MakeDllRetCode(ERR_CLASS_UPLOAD, RET_DETAIL_METHOD_ERROR);
            }
            finally
            {
                if (true == DeviceCtrl.IsSuccess(iRet))
                {
                    strRes = DeviceCtrl.RES_OK;
                }
                else
                {
                    strRes = DeviceCtrl.RES_NG;
                }

                TimeSpan spanMakePostData = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(string.Format(
                "【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}",
                spanMakePostData.TotalSeconds,
                strRes));

            }
            return iRet;
        }
        #endregion

        #region 付加情報設定2のパラメータ作成
        /// <summary>
        /// Builds at most two POST calls. The first line beginning with BWC becomes a set_bandwidth
        /// call with no reboot wait. A SPEED value that differs from the camera's current speed
        /// becomes a network call flagged for a reboot wait. breboot receives one flag per queued
        /// call.
        /// </summary>
        protected virtual int Setdata2ParamToUpload(string strSetData,
            ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo)
        {
            int iRet = DeviceCtrl.RET_ERR_NONE;
            string strRes = DeviceCtrl.RES_NG;
            int j2 = 0;
            int ivalue = 0;
            int iEnd = 0;
            int iOffset;
            string data = null;
            string ivaleu;
            List<string> strCGIlist2 = new List<string>();
            List<Int32> iCGIHttpMethodlist = new List<Int32>();
            List<string> strCGIlist3 = new List<string>();
            List<bool> breboot2 = new List<bool>();
            Exception excepition = null;
            DateTime dtStart = DateTime.Now;
            try
            {
                ///bw_cycle
                ivalue = 0;
                // A BWC match counts only at the start of the text or right after a newline. The
                // first such match is used and the loop stops; the loop also ends when no further
                // match exists.
                while (ivalue <= strSetData.Length)
                {
                    ivalue = strSetData.IndexOf("BWC", ivalue);
                    if (ivalue < 0)
                    {
                        break;
                    }
                    ivaleu = (0 == ivalue) ? "\n" : strSetData.Substring(ivalue - 1, 1);
                    if (ivaleu == "\n")
                    {
                        iOffset = ivalue + ("BWC".Length + 2);
                        iEnd = strSetData.IndexOf("\n", iOffset) - 2 - iOffset;
                        if (iEnd < 0)
                        {
                            // Last line without a newline: the value ends at the closing quote.
                            iEnd = strSetData.IndexOf("\"", iOffset) - iOffset;
                        }
                        data = strSetData.Substring(iOffset, iEnd);
                        j2 = j2 + 1;
                        iCGIHttpMethodlist.Add(CGI_METHOD_POST);
                        strCGIlist2.Add(string.Format("/cgi-bin/set_bandwidth"));
                        strCGIlist3.Add(string.Format("bandwidth={0}", data));
                        breboot2.Add(false);
                        break;
                    } // if
                    ivalue = ivalue + 1;
                }

                ///回線速度
                ivalue = 0;
                ivalue = strSetData.IndexOf("SPEED", 0);
                if (ivalue >= 0)
                {
                    // SPEED is found with a plain IndexOf from the start, with no start-of-line
                    // check.
                    iOffset = ivalue + ("SPEED".Length + 2);
                    iEnd = strSetData.IndexOf("\n", iOffset) - 2 - iOffset;
                    if (iEnd < 0)
                    {
                        // Last line without a newline: the value ends at the closing quote.
                        iEnd = strSetData.IndexOf("\"", iOffset) - iOffset;
                    }
                    ivaleu = strSetData.Substring(iOffset, iEnd);

                    // A SPEED value equal to camNwInfo.GetNetworkSpeed is not sent. If SPEED is
                    // present and camNwInfo is null, this access throws, and the generic catch
                    // returns ERR_CLASS_UPLOAD with RET_DETAIL_METHOD_ERROR.
                    if (ivaleu != camNwInfo.GetNetworkSpeed)
                    {
                        j2 = j2 + 1;
                        iCGIHttpMethodlist.Add(CGI_METHOD_POST);
                        strCGIlist2.Add(string.Format("/cgi-bin/network"));
                        strCGIlist3.Add(string.Format("speed={0}", ivaleu));
                        breboot2.Add(true);
                    }
                } // if

                // As in the Setdata1 builder, empty arrays are returned when nothing was
                // queued.
                if (j2 > 0)
                {
                    iCGIhttpMethod = iCGIHttpMethodlist.ToArray();
                    strCGIName = strCGIlist2.ToArray();
                    strCGIParm = strCGIlist3.ToArray();
                    breboot = breboot2.ToArray();
                }
                else
                {
                    iCGIhttpMethod = new Int32[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                    breboot = new bool[0];
                }
                iRet = DeviceCtrl.MakeDllRetCode(RET_CLASS_SUCCESS, RET_DETAIL_OK);

            }
            catch (AdminConsoleException e)
            {
                WriteAppLog(e);
                iRet = e.ErrorCode;
            }
            catch (Exception exception1)
            {
                excepition = exception1;
                WriteAppLog(excepition);
                iRet = DeviceCtrl.MakeDllRetCode(ERR_CLASS_UPLOAD, RET_DETAIL_METHOD_ERROR);
            }
            finally
            {

                if (true == DeviceCtrl.IsSuccess(iRet))
                {
                    strRes = DeviceCtrl.RES_OK;
                }
                else
                {
                    strRes = DeviceCtrl.RES_NG;
                }

                TimeSpan spanMakePostData = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(string.Format(
                "【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}",
                spanMakePostData.TotalSeconds,
                strRes));

            }
            return iRet;
        }
        #endregion

        #region 付加情報設定3のパラメータ作成
        /// <summary>
        /// Lets Setdata3ParamMergeFlgToUpload fill the four lists for the given merge flag.
        /// </summary>
        protected virtual int Setdata3ParamToUpload(string strSetData,
            ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo,long mergeFlg)
        {
            int iRet = DeviceCtrl.RET_ERR_NONE;
            string strRes = DeviceCtrl.RES_NG;
            List<string> strCGIlist2 = new List<string>();
            List<Int32> iCGIHttpMethodlist = new List<Int32>();
            List<string> strCGIlist3 = new List<string>();
            List<bool> breboot2 = new List<bool>();
            Exception excepition = null;
            DateTime dtStart = DateTime.Now;
            try
            {
                iRet = Setdata3ParamMergeFlgToUpload(strSetData, iCGIHttpMethodlist, strCGIlist2, strCGIlist3, breboot2, mergeFlg);
                // The arrays are built from the lists only on a positive return value. Any other
                // value yields empty arrays, and the method still reports success because iRet is
                // overwritten right after.
                if (iRet > 0)
                { 
                    iCGIhttpMethod = iCGIHttpMethodlist.ToArray();
                    strCGIName = strCGIlist2.ToArray();
                    strCGIParm = strCGIlist3.ToArray();
                    breboot = breboot2.ToArray();
                }
                else
                {
                    iCGIhttpMethod = new Int32[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                    breboot = new bool[0];
                }
                
                iRet = DeviceCtrl.MakeDllRetCode(RET_CLASS_SUCCESS, RET_DETAIL_OK);

            }
            catch (AdminConsoleException e)
            {
                WriteAppLog(e);
                iRet = e.ErrorCode;
            }
            catch (Exception exception1)
            {
                excepition = exception1;
                WriteAppLog(excepition);
                iRet = DeviceCtrl.MakeDllRetCode(ERR_CLASS_UPLOAD, RET_DETAIL_METHOD_ERROR);
            }
            finally
            {

                if (true == DeviceCtrl.IsSuccess(iRet))
                {
                    strRes = DeviceCtrl.RES_OK;
                }
                else
                {
                    strRes = DeviceCtrl.RES_NG;
                }

                TimeSpan spanMakePostData = DateTime.Now - dtStart;
               
                System.Diagnostics.Debug.WriteLine(string.Format(
                "【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}",
                spanMakePostData.TotalSeconds,
                strRes));

            }
            return iRet;
        }
        #endregion

        #region CameraParam名に対応するデバイス値の一覧（メニュー選択肢に対応する表示文字列に対応する値）
        #region 音声入出力-->入力感度 （オーバーライド)
        /// <summary>
        /// Adds three entries to the dictionary the base built for audio sensitivity.
        /// Dictionary.Add throws on a key that is already present, so the base table must not
        /// already hold level3 to level5.
        /// </summary>
        protected override void CreateDeviceValTableAudioSens()
        {
            base.CreateDeviceValTableAudioSens();
            //***************************
            //* Key:  値（整数値) 
            //* Value: デバイスに対する値
            //***************************
            Dictionary<int, Object> objVal = (Dictionary<int, Object>)(m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmAudioSens]);

            objVal.Add((int)DeviceCtrl.eValueKinds.level5, "line_low");
            objVal.Add((int)DeviceCtrl.eValueKinds.level4, "line_middle");
            objVal.Add((int)DeviceCtrl.eValueKinds.level3, "line_high");
            m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmAudioSens] = objVal;
        }
        #endregion

        #region 動画解像度 （オーバーライド)
        protected override void CreateDeviceValTableJpegResolution()
        {
            base.CreateDeviceValTableJpegResolution();
            //***************************
            //* Key:  値（整数値) 
            //* Value: デバイスに対する値
            //***************************
            Dictionary<int, Object> objVal = (Dictionary<int, Object>)(m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmJpegResolution]);
            // Adds a level3 choice mapped to the 2048 resolution value to the base JPEG table. As
            // with the audio table, Add throws if the base already defines level3.
            objVal.Add((int)DeviceCtrl.eValueKinds.level3, (int)DeviceCtrl.eValResolution.level2048);
            m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmJpegResolution] = objVal;
        }
        #endregion

        #region MPEG系動画
        #region MPEG解像度 (オーバーライド)
        protected override void CreateDeviceValTableMpegResolution()
        {
            base.CreateDeviceValTableMpegResolution();

            // The base table is built first and then replaced whole, so only these three levels
            // remain.
            Dictionary<int, Object> objVal = new Dictionary<int, Object>();
            //* Key:  値（整数値) 
            //* Value: デバイスに対する値
            objVal.Add((int)DeviceCtrl.eValueKinds.level0, (int)DeviceCtrl.eValResolution.level320);
            objVal.Add((int)DeviceCtrl.eValueKinds.level1, (int)DeviceCtrl.eValResolution.level640);
            objVal.Add((int)DeviceCtrl.eValueKinds.level2, (int)DeviceCtrl.eValResolution.level1280);
            m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmMpegResolution] = objVal;
        }
        #endregion

        #region Mpeg通信優先度　（オーバーライド)　選択欄が0,1なので
        protected override void CreateDeviceValTableMpegTransmissionPriority()
        {
            //***************************
            //* Key:  値（整数値) 
            //* Value: デバイスに対する値
            //***************************
           Dictionary<int, Object> objVal = new Dictionary<int, object>();
            // The base is not called; the entry is inserted or replaced with exactly two levels.
            objVal.Add((int)DeviceCtrl.eValTransmissionPriority.level0, (int)DeviceCtrl.eValMpegTransmissionPriorityDevice.level0);
            objVal.Add((int)DeviceCtrl.eValTransmissionPriority.level1, (int)DeviceCtrl.eValMpegTransmissionPriorityDevice.level1);

            if (true == m_DeviceValTable.ContainsKey((int)CamCtrl.eCamParamKinds.CamParmMpegTransmit))
            {
                m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmMpegTransmit] = objVal;
            }
            else
            {
                m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegTransmit, objVal);
            }
        }
        #endregion

        #region Mpeg動画レートコントロール（上限レート)
        protected override void CreateDeviceValTableMpegFramerate()
        {
            //***************************
            //* Key:  値（整数値) 
            //* Value: デバイスに対する値
            //***************************
            Dictionary<int, Object> objVal = new Dictionary<int, Object>();
            // Maps eight levels to the frame-rate strings sent to the camera; for example, level3
            // sends 7.5. The entry is inserted or replaced without calling the base.
            objVal.Add((int)DeviceCtrl.eValueKinds.level0, "1");
            objVal.Add((int)DeviceCtrl.eValueKinds.level1, "3");
            objVal.Add((int)DeviceCtrl.eValueKinds.level2, "5");
            objVal.Add((int)DeviceCtrl.eValueKinds.level3, "7.5");
            objVal.Add((int)DeviceCtrl.eValueKinds.level4, "10");
            objVal.Add((int)DeviceCtrl.eValueKinds.level5, "15");
            objVal.Add((int)DeviceCtrl.eValueKinds.level6, "20");
            objVal.Add((int)DeviceCtrl.eValueKinds.level7, "30");

            if (true == m_DeviceValTable.ContainsKey((int)CamCtrl.eCamParamKinds.CamParmMpegFramerate))
            {
                m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmMpegFramerate] = objVal;
            }
            else
            {
                m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegFramerate, objVal);
            }
        }
        #endregion

        #region Mpeg動画レートコントロール（目標レート） (オーバーライド）
        protected override void CreateDeviceValTableMpegBandwidth()
        {
            base.CreateDeviceValTableMpegBandwidth();

            // Replaces the base table with thirteen choices, levels 0 to 10 plus 14 and 16. Levels
            // 11 to 13 and 15 have no entry here.
            Dictionary<int, Object> objVal = new Dictionary<int, object>();
            objVal.Add((int)DeviceCtrl.eValueKinds.level0, "64");
            objVal.Add((int)DeviceCtrl.eValueKinds.level1, "128");
            objVal.Add((int)DeviceCtrl.eValueKinds.level2, "256");
            objVal.Add((int)DeviceCtrl.eValueKinds.level3, "384");
            objVal.Add((int)DeviceCtrl.eValueKinds.level4, "512");
            objVal.Add((int)DeviceCtrl.eValueKinds.level5, "768");
            objVal.Add((int)DeviceCtrl.eValueKinds.level6, "1024");
            objVal.Add((int)DeviceCtrl.eValueKinds.level7, "1536");
            objVal.Add((int)DeviceCtrl.eValueKinds.level8, "2048");
            objVal.Add((int)DeviceCtrl.eValueKinds.level9, "3072");
            objVal.Add((int)DeviceCtrl.eValueKinds.level10, "4096");
            objVal.Add((int)DeviceCtrl.eValueKinds.level14, "8192");
            objVal.Add((int)DeviceCtrl.eValueKinds.level16, "F_unlimited");

            m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmMpegBandwidth] = objVal;
        }
        #endregion
        #endregion

        #region VMD検知感度  数値が大きいほど感知する
        protected override void CreateDeviceValTableVmdDetectSensitive()
        {

            //***************************
            //* Key:  値（整数値) 
            //* Value: デバイスに対する値
            //***************************
            Dictionary<int, Object> objVal = new Dictionary<int, object>();
            // The sent value runs opposite to the level: it is 15 minus the level number. level0
            // sends 15, level3 sends 12 and level14 sends 1. The base table is not built first.
            objVal.Add((int)DeviceCtrl.eValueKinds.level0, "15");
            objVal.Add((int)DeviceCtrl.eValueKinds.level1, "14");
            objVal.Add((int)DeviceCtrl.eValueKinds.level2, "13");
            objVal.Add((int)DeviceCtrl.eValueKinds.level3, "12");
            objVal.Add((int)DeviceCtrl.eValueKinds.level4, "11");
            objVal.Add((int)DeviceCtrl.eValueKinds.level5, "10");
            objVal.Add((int)DeviceCtrl.eValueKinds.level6, "9");
            objVal.Add((int)DeviceCtrl.eValueKinds.level7, "8");
            objVal.Add((int)DeviceCtrl.eValueKinds.level8, "7");
            objVal.Add((int)DeviceCtrl.eValueKinds.level9, "6");
            objVal.Add((int)DeviceCtrl.eValueKinds.level10, "5");
            objVal.Add((int)DeviceCtrl.eValueKinds.level11, "4");
            objVal.Add((int)DeviceCtrl.eValueKinds.level12, "3");
            objVal.Add((int)DeviceCtrl.eValueKinds.level13, "2");
            objVal.Add((int)DeviceCtrl.eValueKinds.level14, "1");

            m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive] = objVal;
        }
        #endregion
        #endregion 

        #region CGIのテキスト作成 メソッド (オーバーライド)
        #region MPEG設定

        protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty,
            ref List<CGIText> strCGITexts)
        {
            PropCamera mCameraProp = (PropCamera)deviceProperty;

            // Nothing is built when MPEG settings are not marked for upload, so the codec is not
            // read and the tables stay unchanged.
            if (false == mCameraProp.UploadTargetFlag[PROP_MPEG_CODEC])
            {
                return DeviceCtrl.RET_ERR_NONE;
            }

            int iValMpegCodec = (int)(mCameraProp.GetValue(PROP_MPEG_CODEC));

            // Codec value 0 switches the shared CGI and parameter-name tables to H.264 before the
            // base builds the text, so the base uses the rewritten names. Nothing in this class
            // switches them back, so later builds on this instance keep them.
            if (0 == iValMpegCodec)
            {
                //★Ｈ.264形式のCGIに変更
                ChangeToMpegH264CGI();
            }

            return  base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);

        }
        #endregion
        #region MPEG2設定
        protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty,
            ref List<CGIText> strCGITexts)
        {
            PropCamera mCameraProp = (PropCamera)deviceProperty;

            if (false == mCameraProp.UploadTargetFlag[PROP_MPEG_CODEC])
            {
                return DeviceCtrl.RET_ERR_NONE;
            }

            int iValMpegCodec = (int)(mCameraProp.GetValue(PROP_MPEG_CODEC));

            // The switch rewrites the names for both streams, so whichever builder first sees
            // codec 0 also changes what the other one sends.
            if (0 == iValMpegCodec)
            {
                //★Ｈ.264形式のCGIに変更
                ChangeToMpegH264CGI();
            }
            return base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);

        }

        #endregion
        #region JPEG画像保存動作設定 　(オーバーライド)

        /// <summary>
        /// Builds the JPEG resolution and capture-mode CGIs only when the mode is marked for
        /// upload, supported by the model, and different from what the camera reports. For mode 1
        /// it first reads several setup pages and refuses the change when the camera is configured
        /// in a way that conflicts with it. HTTP failures are thrown as AdminConsoleException
        /// carrying the status code. Missing page values and conflicts return the plain codes 16
        /// and 17.
        /// </summary>
        protected override int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty,
            ref List<CGIText> strCGITexts)
        {
            PropCamera mCameraProp = (PropCamera)deviceProperty;

            if (false == mCameraProp.UploadTargetFlag[PROP_JPEG_IMAGE_CAPTURE_MODE])
            {
                return DeviceCtrl.RET_ERR_NONE;
            }


            if (false == mCameraProp.IsSupportProperty(mCameraProp.ModelNo, PROP_JPEG_IMAGE_CAPTURE_MODE))
            {
                //この機種はJPEG画像保存動作をサポートしていないので作成しない
                return DeviceCtrl.RET_ERR_NONE;
            }

            int iValImageResolution
                 = (int)(mCameraProp.GetValue(PROP_JPEG_IMAGE_CAPTURE_MODE));

            WebResult wcRes = null;

            // These requests use the inherited m_HttpClient rather than a new client.
            wcRes =
                m_HttpClient.HttpGet(
                "/cgi-bin/setdata",
                StdProtocolCommon.ResponseTypes.EnableCache);
            if (false == m_HttpClient.IsSuccess(wcRes.StatusCode))
            {
                throw new AdminConsoleException(wcRes.StatusCode);
            }
            string strHtmlText = wcRes.ResponseString;
            string strvalue = "IMAGESELECT,\"";
            string strRes = GetKeywordString(strvalue, strHtmlText, true);
            // IMAGESELECT from /cgi-bin/setdata is compared at position 0. Target 0 matches a
            // value starting with 1.3m, and target 1 matches one starting with 3m, so a current
            // 1.3m with target 1 (3m found at index 2) goes on. For any other target the search
            // text is empty and IndexOf returns 0, so a non-empty current value ends the method
            // with nothing built.
            if ((false == String.IsNullOrEmpty(strRes))
                && (0 == strRes.IndexOf(0 == iValImageResolution ? "1.3m" : 1 == iValImageResolution ? "3m" : String.Empty, StringComparison.CurrentCultureIgnoreCase)))
            {
                //画像サイズと同じなら作らない。
                return DeviceCtrl.RET_ERR_NONE;
            }

            //SDカード選択
            if (1 == iValImageResolution)
            {
                wcRes =
                  m_HttpClient.HttpGet(
                  "/admin/setup_sdcard.html",
                  StdProtocolCommon.ResponseTypes.EnableCache);
                if (false == m_HttpClient.IsSuccess(wcRes.StatusCode))
                {
                    throw new AdminConsoleException(wcRes.StatusCode);
                }
                // Each page value is read the same way: the text after the script variable, with
                // semicolons and double quotes removed, parsed as an integer. A value that
                // int.TryParse cannot read becomes 0.
                String str = FindKeywordByHtmlText(wcRes.ResponseString, "var giUseSd =");
                if (true == String.IsNullOrEmpty(str))
                {
                    return RET_CREATE_CGI_INITIAL_ERROR;
                }
                str = str.Replace(";", String.Empty);
                str = str.Replace("\"", String.Empty);
                int istr = 0;
                int.TryParse(str, out istr);
                // When the SD card is in use, its mode contains local and its resolution is 320,
                // the change is refused with the argument error.
                if (1 == istr)//（SDカードを使う）
                {

                    str = FindKeywordByHtmlText(wcRes.ResponseString, "var gsSdMode =");
                    if (true == String.IsNullOrEmpty(str))
                    {
                        return RET_CREATE_CGI_INITIAL_ERROR;
                    }
                    if (0 <= str.IndexOf("local", StringComparison.CurrentCultureIgnoreCase))
                    {
                        str = FindKeywordByHtmlText(wcRes.ResponseString, "var sResolution =");
                        if (true == String.IsNullOrEmpty(str))
                        {
                            return RET_CREATE_CGI_INITIAL_ERROR;
                        }
                        str = str.Replace(";", String.Empty);
                        str = str.Replace("\"", String.Empty);
                        istr = 0;
                        int.TryParse(str, out istr);

                        if (320 == istr)
                        {
                            return RET_CREATE_CGI_ARGUMENT_ERROR;
                        }
                    }
                }
                // The next three pages are read in order, and each can refuse the change on its
                // own.
                wcRes =
                  m_HttpClient.HttpGet(
                  "/admin/setup_tcftp.html",
                  StdProtocolCommon.ResponseTypes.EnableCache);
                if (false == m_HttpClient.IsSuccess(wcRes.StatusCode))
                {
                    throw new AdminConsoleException(wcRes.StatusCode);
                }
                str = FindKeywordByHtmlText(wcRes.ResponseString, "var iTimerCtr =");
                if (true == String.IsNullOrEmpty(str))
                {
                    return RET_CREATE_CGI_INITIAL_ERROR;
                }
                str = str.Replace(";", String.Empty);
                str = str.Replace("\"", String.Empty);
                istr = 0;
                int.TryParse(str, out istr);

                // Timer transfer enabled with a resolution of 320 also refuses the change.
                if (1 == istr)//タイマー転送
                {

                    str = FindKeywordByHtmlText(wcRes.ResponseString, "var iResolution =");
                    if (true == String.IsNullOrEmpty(str))
                    {
                        return RET_CREATE_CGI_INITIAL_ERROR;
                    }
                    str = str.Replace(";", String.Empty);
                    str = str.Replace("\"", String.Empty);
                    istr = 0;
                    int.TryParse(str, out istr);

                    if (320 == istr)
                    {
                        return RET_CREATE_CGI_ARGUMENT_ERROR;
                    }
                }
                wcRes =
                 m_HttpClient.HttpGet(
                 "/cgi-bin/get_alarm",
                 StdProtocolCommon.ResponseTypes.EnableCache);
                if (false == m_HttpClient.IsSuccess(wcRes.StatusCode))
                {
                    throw new AdminConsoleException(wcRes.StatusCode);
                }
                str = FindKeywordByHtmlText(wcRes.ResponseString, "var iFtpAlarm =");
                if (true == String.IsNullOrEmpty(str))
                {
                    return RET_CREATE_CGI_INITIAL_ERROR;
                }
                str = str.Replace(";", String.Empty);
                str = str.Replace("\"", String.Empty);
                istr = 0;
                int.TryParse(str, out istr);
                // The same 320 check applies to FTP alarm transfer, read from the get_alarm page.
                if (1 == istr)//FTPアラーム
                {
                    str = FindKeywordByHtmlText(wcRes.ResponseString, "var sResolution =");
                    if (true == String.IsNullOrEmpty(str))
                    {
                        return RET_CREATE_CGI_INITIAL_ERROR;
                    }
                    str = str.Replace(";", String.Empty);
                    str = str.Replace("\"", String.Empty);
                    istr = 0;
                    int.TryParse(str, out istr);
                    if (320 == istr)
                    {
                        return RET_CREATE_CGI_ARGUMENT_ERROR;
                    }
                }

                wcRes =
                  m_HttpClient.HttpGet(
                  "/admin/setup_system.html",
                  StdProtocolCommon.ResponseTypes.EnableCache);
                if (false == m_HttpClient.IsSuccess(wcRes.StatusCode))
                {
                    throw new AdminConsoleException(wcRes.StatusCode);
                }
                str = FindKeywordByHtmlText(wcRes.ResponseString, "var sPriority =");
                if (true == String.IsNullOrEmpty(str))
                {
                    return RET_CREATE_CGI_INITIAL_ERROR;
                }
                str = str.Replace(";", String.Empty);
                str = str.Replace("\"", String.Empty);
                istr = 0;
                int.TryParse(str, out istr);
                // With priority 1 and a stream kind containing jpeg, the change is refused too.
                if (1 == istr)
                {
                    str = FindKeywordByHtmlText(wcRes.ResponseString, "var skind =");
                    if (true == String.IsNullOrEmpty(str))
                    {
                        return RET_CREATE_CGI_INITIAL_ERROR;
                    }
                    if (0 <= str.IndexOf("jpeg", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return RET_CREATE_CGI_ARGUMENT_ERROR;
                    }
                }
            }
            //JPEG解像度
            string strAdminData = string.Empty;
            // The JPEG resolution is always sent as level1, queued before the capture-mode CGI,
            // whatever the target mode.
            int iErr = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegResolution, (int)DeviceCtrl.eValueKinds.level1, ref strAdminData);
            if (DeviceCtrl.RET_ERR_NONE != iErr)
            {
                return iErr;
            }

            CGIText sendcgiStrvalue = new CGIText();
            sendcgiStrvalue.CGIName = GetCgiName(eCGIKinds.CamCgiJpeg);
            sendcgiStrvalue.CGIParm = strAdminData;
            strCGITexts.Add(sendcgiStrvalue);

            //JPEG画像保存動作
            strAdminData = string.Empty;
            // The capture mode is sent with the target value read from the property. Both texts
            // are added only if both parameters were built.
            iErr = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode, iValImageResolution, ref strAdminData);
            if (DeviceCtrl.RET_ERR_NONE != iErr)
            {
                return iErr;
            }

            sendcgiStrvalue = new CGIText();
            sendcgiStrvalue.CGIName = GetCgiName(eCGIKinds.CamCgiImageCaptureMode);
            sendcgiStrvalue.CGIParm = strAdminData;
            strCGITexts.Add(sendcgiStrvalue);

            return DeviceCtrl.RET_ERR_NONE;

        }

        #endregion



        #region VMDエリアを作成 メソッド（オーバーライド）
        /// <summary>
        /// Builds one set of VMD-area parameters when the feature is marked for upload and enabled.
        /// The order is corner coordinates for each stored area, then one on/off state per area,
        /// then a single detection sensitivity. Each part is added only when the model supports its
        /// property, and the sensitivity only inside the state part. One CGIText is always added
        /// once the enable checks pass, even if no parameter was collected.
        /// </summary>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty,
            ref List<CGIText> strCGITexts)
        {
            PropCamera mCameraProp = (PropCamera)deviceProperty;

            if (false == mCameraProp.UploadTargetFlag[PROP_VMD_AREA_ENABLE])
            {
                return DeviceCtrl.RET_ERR_NONE;
            }
            if (false == (bool)mCameraProp.GetValue(PROP_VMD_AREA_ENABLE))
            {
                return DeviceCtrl.RET_ERR_NONE;
            }
            string strAdminData = null;
            List<string> strAry3 = new List<string>();
            int iErr;
            int iMaxEntry = mCameraProp.GetMaximumPropertyItemCount(PROP_VMD_AREA);

            //（エリア座標）
            if (true == mCameraProp.IsSupportProperty(mCameraProp.ModelNo, PROP_VMD_AREA))
            {
                strAdminData = null;

                // The do-while runs for area numbers 1 to iMaxEntry and reads stored index j3 - 1.
                // With iMaxEntry 4 it reads indices 0 to 3 and sends areas 1 to 4. Empty slots are
                // skipped, and the 0 < iMaxEntry check keeps the loop from running once for zero
                // entries.
                if (0 < iMaxEntry)
                {
                    int j3 = 1;

                    do
                    {
                        object objInt = mCameraProp.GetValue(PROP_VMD_AREA, j3 - 1);

                        if (null != objInt)
                        {
                            AlarmVmdArea entryData = (AlarmVmdArea)objInt;

                            // Each coordinate is turned into a name=value pair by the inherited
                            // CreateCGIParm using area number j3. Any error code stops the build
                            // and is returned as is, and nothing is added to strCGITexts.
                            iErr = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric, j3, entryData.PosTopLeft.X, ref strAdminData);
                            if (DeviceCtrl.RET_ERR_NONE != iErr)
                            {
                                return iErr;
                            }
                            strAry3.Add(strAdminData);

                            iErr = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric, j3, entryData.PosTopLeft.Y, ref strAdminData);
                            if (DeviceCtrl.RET_ERR_NONE != iErr)
                            {
                                return iErr;
                            }
                            strAry3.Add(strAdminData);

                            iErr = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric, j3, entryData.PosBottomRight.X, ref strAdminData);
                            if (DeviceCtrl.RET_ERR_NONE != iErr)
                            {
                                return iErr;
                            }
                            strAry3.Add(strAdminData);

                            iErr = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric, j3, entryData.PosBottomRight.Y, ref strAdminData);
                            if (DeviceCtrl.RET_ERR_NONE != iErr)
                            {
                                return iErr;
                            }
                            strAry3.Add(strAdminData);
                        }
                        ++j3;
                    } while ((j3 - 1) < iMaxEntry);

                }
            }

            //（VMD状態）
            if (true == mCameraProp.IsSupportProperty(mCameraProp.ModelNo, PROP_VMD_STATE))
            {
                strAdminData = null;
                int i = 0;
                if (0 < iMaxEntry)
                {

                    do
                    {
                        object ovl = mCameraProp.GetValue(PROP_VMD_STATE, i);
                        if (null != ovl)
                        {
                            // true is sent as 1 and false as 0, with area number i + 1.
                            int iErr2 = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdState, DeviceCtrl.eValueKinds.eValNumeric, i + 1, ((bool)ovl) ? (1) : (0), ref strAdminData);
                            if (DeviceCtrl.RET_ERR_NONE != iErr2)
                            {
                                return iErr2;
                            }
                            strAry3.Add(strAdminData);
                        }

                        ++i;
                    } while (i < iMaxEntry);
                }

                //（検知感度）
                if (true == mCameraProp.IsSupportProperty(mCameraProp.ModelNo, PROP_VMD_DETECT_SENSITIVE))
                {
                    // Only the first stored sensitivity is sent. It is cast to int and mapped
                    // through the value table, so its level is inverted as set up in
                    // CreateDeviceValTableVmdDetectSensitive.
                    object ovl = mCameraProp.GetValue(PROP_VMD_DETECT_SENSITIVE, 0);
                    if (null != ovl)
                    {
                        strAdminData = null;
                        int iErr3 = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive, (int)ovl, ref strAdminData);
                        if (DeviceCtrl.RET_ERR_NONE != iErr3)
                        {
                            return iErr3;
                        }
                        strAry3.Add(strAdminData);
                    }
                }
            }

            CGIText entryData2 = new CGIText();
            entryData2.CGIName = GetCgiName(eCGIKinds.CamCgiVmdArea);
            // All collected pairs from the three parts go into one parameter string for the
            // VMD-area CGI.
            entryData2.CGIParm = CombainCGIParms(strAry3);
            strCGITexts.Add(entryData2);

            return DeviceCtrl.RET_ERR_NONE;
        }
        #endregion
        #endregion
        #endregion
        #endregion
        #endregion

        #region    Private methods
        #region H.264 CGIへ変換する処理
        /// <summary>
        /// Rewrites the shared CGI name table and parameter-format table in place, giving both
        /// stream CGIs and the MPEG parameter formats their h264 forms. CreateCgiTextMpeg and
        /// CreateCgiTextMpeg2 call it before the base builders, which read these tables.
        /// </summary>
        private void ChangeToMpegH264CGI()
        {
            m_CgiNameTable[(int)CamCtrl.eCGIKinds.CamCgiMpeg] = "set_h264";
            m_CgiNameTable[(int)CamCtrl.eCGIKinds.CamCgiMpeg2] = "set_h264_2";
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
        #endregion
        #endregion
    }
}
