/*
 * Adapts the base camera control for the SW352 model. It turns a text buffer of settings into
 * ordered lists of CGI calls, sends them to the camera over HTTP, and moves the system setup file
 * to and from the camera over FTP. Setdata1ParamToUpload and Setdata2ParamToUpload scan the buffer
 * using paired keyword and parameter tables, and return parallel arrays of HTTP method, CGI path,
 * parameter string and, for the second, a reboot flag. UploadSetdata1 and UploadSetdata2 walk
 * those arrays in order. FTP transfers open the camera's FTP port when it is closed and close it
 * again in finally.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using System.Net;
using System.IO;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using System.Diagnostics;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// SW352 variant of CamCtrlNP502. It overrides the setup-file transfer, the settings-buffer
    /// upload, the reboot waits and a few device value tables, and uses the base class's fields for
    /// credentials, ports and CGI tables.
    /// </summary>
    public class CamCtrlSW352 : CamCtrlNP502
    {
        /// <summary>
        /// アップロードされた付加情報のパースに利用するテーブル
        /// 付加情報バッファをパースするため、
        /// 付加情報バッファに記載される順に記載すること
        /// </summary>
        private static string[] IMAGE_ADJUST_352_TBL = 
        {
            "WHITEBAL", "APERTURE", "SENSITIVITY", "BLC", "ALCELC", "WDR","SHUTTER",
            "AGC", "DNR","CHROMA","PEDESTAL","BW,","BWLEVEL","BWTIME","DARKCOMP",
            "RVOL","BVOL","FACESD", 
        };

        /// <summary>
        /// The camera-side parameter names written as name=value into the image_adjust POST body.
        /// Index i here is the parameter for keyword i in IMAGE_ADJUST_352_TBL, so for example
        /// BWLEVEL becomes black_white_level.
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_352_TBL = 
        {
            "whitebalance","sharpness","slowshutter","blc","alc_elc","sd","shutter","agc",
            "dnr","chroma","pedestal","black_white","black_white_level","black_white_time",
            "dark_revise","rvol","bvol","sd_face",

        };

        /// <summary>
        /// Holds a single key. Its value is a 48-character string of 0/1 digits, which
        /// Setdata1ParamToUpload packs into 12 hex characters before sending.
        /// </summary>
        private static string[] IMAGE_ADJUST_352_TBL2 = 
        {
                "CGI_IMAGE_ADJUST_MASKAREA"
        };
        /// <summary>
        /// The entry already carries "mask=set&amp;", so the combined parameter comes out as
        /// mask=set&amp;maskarea=HEX and is added to the same list as the other image_adjust pairs.
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_352_TBL2 = 
        {  
                "mask=set&maskarea"
        };
        /// <summary>
        /// Ten keys: the upper-left and bottom-right corners of two privacy areas, followed by the
        /// two mode flags. They pair by index with PRIVACYMODE_PARAM_352_TBL.
        /// </summary>
        private static string[] PRIVACYMODE_352_TBL = 
        {
            "PRVULX1","PRVULY1","PRVBRX1","PRVBRY1","PRVULX2","PRVULY2","PRVBRX2","PRVBRY2",
            "PRVMODE1","PRVMODE2",     
        };
        /// <summary>
        /// Parameter names for the privacypmode POST. Entry i carries the value read for
        /// PRIVACYMODE_352_TBL[i], so both lists must stay ten long and in the same order.
        /// </summary>
        private static string[] PRIVACYMODE_PARAM_352_TBL = 
        {
            "area1_ulx","area1_uly","area1_brx","area1_bry","area2_ulx","area2_uly","area2_brx","area2_bry",
            "zone1_display","zone2_display",   
        };

        /// <summary>
        /// 29 keys: four area rectangles (16 corner values), four thresholds, four states, four
        /// sensitivities and one last key. Because VMDAREA and VMDSENSE are prefixes of VMDAREA2
        /// and VMDSENSE2, their own lines must appear first in the buffer for the first-occurrence
        /// search to hit them.
        /// </summary>
        private static string[] VMDAREA_352_TBL = 
        {
            "VMDULX1","VMDULY1","VMDBRX1","VMDBRY1","VMDULX2","VMDULY2","VMDBRX2","VMDBRY2",
            "VMDULX3","VMDULY3","VMDBRX3","VMDBRY3","VMDULX4","VMDULY4","VMDBRX4","VMDBRY4",
            "VMDAREA","VMDAREA2","VMDAREA3","VMDAREA4","VMDSTATUS1","VMDSTATUS2","VMDSTATUS3","VMDSTATUS4",
            "VMDSENSE","VMDSENSE2","VMDSENSE3","VMDSENSE4","VMDLIGHTC",
        };
        /// <summary>
        /// Parameter names for set_vmdarea, index-aligned with VMDAREA_352_TBL, 29 entries each.
        /// </summary>
        private static string[] VMDAREA_PARAM_352_TBL = 
        {
            "area1_ulx","area1_uly","area1_brx","area1_bry","area2_ulx","area2_uly","area2_brx","area2_bry",
            "area3_ulx","area3_uly","area3_brx","area3_bry","area4_ulx","area4_uly","area4_brx","area4_bry",
            "area1_th","area2_th","area3_th","area4_th","area1_state","area2_state","area3_state","area4_state",
            "area_sens","area_sens2","area_sens3","area_sens4","suspend_ld",
        };

        /// <summary>
        /// Camera-side folder that UploadFTPInfo changes into over FTP before it uploads the setup
        /// file. It is set to "C:\\" in the constructor.
        /// </summary>
        protected string m_SetupFolerName;
        /// <summary>
        /// Used both as the local temporary file name under the per-address data folder and as the
        /// remote file name in the FTP upload.
        /// </summary>
        protected string m_NewSetupFileName;

        /// <summary>
        /// Reports the SW352 entry of DeviceCtrl.eModelNo as this controller's model number.
        /// </summary>
        public override int ModelNo
        {
            get { return (int)DeviceCtrl.eModelNo.SW352; }
        }

        /// <summary>
        /// Exposes the inherited m_CurSetupFileName. The two-argument DownloadSetupFile uses the
        /// same field as its local file name.
        /// </summary>
        public string CurSetupFileName
        {
            get { return m_CurSetupFileName; }
        }

        public string SetupFolerName
        {
            get { return m_SetupFolerName; }
        }

        public string NewSetupFileName
        {
            get { return m_NewSetupFileName; }
        }


        /// <summary>
        /// Sets the fixed setup file name and camera folder. bRet turns true only after both
        /// assignments, so if either throws, Dispose(true) runs in finally before the exception
        /// leaves the constructor.
        /// </summary>
        public CamCtrlSW352()
            : base()
        {
            bool bRet = false;

            try
            {
                m_NewSetupFileName = "iprosetup.dat";
                m_SetupFolerName = "C:\\";

                bRet = true;
            }
            finally
            {
                if (!bRet)
                    Dispose(true);
            }


        }

        /// <summary>
        /// カメラよりシステム設定ファイルダウンロード
        /// </summary>
        /// <param name="ipAddr">カメラのIPアドレス</param>
        /// <param name="strWinSavePath">WINの保存先フォルダ</param>
        /// <returns></returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            // When the caller does not give a file name, the inherited current setup file name is
            // used as the local save name.
            string strWinSaveFileName = m_CurSetupFileName;

            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }

        /// <summary>
        /// カメラよりシステム設定ファイルダウンロード
        /// </summary>
        /// <param name="ipAddr">カメラのIPアドレス</param>
        /// <param name="strWinSavePath">WINの保存先フォルダ</param>
        /// <param name="strWinSaveFileName">WINの保存先ファイル名</param>
        /// <returns></returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            // Both short overloads pass false as the fourth argument of the four-argument
            // overload.
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }


        /// <summary>
        /// 付加情報設定1取得設定
        /// </summary>
        /// <param name="ipAddr">ipアドレス</param>
        /// <param name="strSetData">付加情報</param>
        /// <returns></returns>
        public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
        {
            // The code starts as a system error. It is replaced on success, by the builder's
            // failure code, by a network error from a failed CGI call, or by an exception code.
            // Everything is returned after the timing log in finally.
            int iRet = (int)DeviceCtrl.eDllRetCode.RETCD_SYSTEM_ERR;
            int[] iCGIhttpMethod = null;
            string[] strCGIName = null;
            string[] strCGIParm = null;

            string strRunResult = (DeviceCtrl.IsSuccess(iRet)) ? "OK" : "NG";
            AdminConsoleException ace2 = null;
            Exception e = null;
            WebResult wr = null;
            string strCGINameParm = null;
            int httpState = 0;
            string responseString1 = null;

            DateTime t1 = DateTime.Now;

            try
            {
                // 付加情報設定1のパラメータ作成
                iRet = Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
                // A builder failure is rethrown as AdminConsoleException, so the catch below logs
                // it and returns the builder's own code unchanged.
                if (!(DeviceCtrl.IsSuccess(iRet)))
                {
                    throw new AdminConsoleException(iRet);
                }

                string password = m_strAdminPassword;
                string userName = m_strAdminUserName;
                int protNo = (int)m_nHttpPortNo;
                // One ProtocolHttp instance, built from the inherited admin credentials and HTTP
                // port, serves every CGI call in the loop.
                ProtocolHttp http = new ProtocolHttp(ipAddr, protNo, userName, password);

                // パラメータ数分CGIを呼び出す
                int len = (null == strCGIName) ? 0 : strCGIName.Length;
                for (int idx = 0; idx < len; idx++)
                {
                    // A method code of 1 means POST with the parameters as body; any other value
                    // means GET with them as a query string. Every entry made by
                    // Setdata1ParamToUpload in this class uses 1.
                    if (1 == iCGIhttpMethod[idx])
                    {
                        // httpメソッド POST
                        httpState = -1;
                        responseString1 = string.Empty;
                        iRet = http.HttpPost(strCGIName[idx], string.Empty, strCGIParm[idx], ref httpState, ref responseString1);
                        if (!(http.IsSuccess(iRet)))
                        {
                            AcCommon.SharedInstance.AppLog.Write(
                                 string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                  http.UriText, strCGIName[idx], strCGIParm[idx], httpState, responseString1, http.LastOsError));

                            // Returning from inside try still runs finally, so the timing line is
                            // written. Calls later in the array are not attempted after the first
                            // failure.
                            return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_NETWORK_ERR, iRet);
                        }
                        continue;
                    }

                    // httpメソッド GET
                    strCGINameParm = string.Format("{0}?{1}", strCGIName[idx], strCGIParm[idx]);

                    // GET path: the CGI path and parameters are joined as path?params, e.g.
                    // /cgi-bin/image_adjust?agc=1.
                    wr = http.HttpGet(strCGINameParm, ProtocolHttp.ResponseTypes.basic);
                    if (!(http.IsSuccess(wr.StatusCode)))
                    {
                        AcCommon.SharedInstance.AppLog.Write(
                             string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                              http.UriText, strCGIName[idx], strCGIParm[idx], wr.StatusCode, wr.ResponseString, http.LastOsError));

                        return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_NETWORK_ERR, wr.StatusCode);
                    }
                }
                // Success is recorded only after every entry in the array has been sent without
                // error.
                iRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_SUCCESS, (int)DeviceCtrl.eDllRetCode.RETCD_SUCCESS);
            }
            catch (AdminConsoleException ace1)
            {
                ace2 = ace1;
                WriteAppLog(ace2);
                iRet = ace2.ErrorCode;
            }
            catch (Exception ex)
            {
                e = ex;
                WriteAppLog(e);
                // Any exception other than AdminConsoleException becomes a NETWORK_ERR code with
                // the exception detail code.
                iRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_NETWORK_ERR, (int)DeviceCtrl.eDllRetCode.RETCD_SYSECODE_EXCEPTION);
            }
            finally
            {
                // Recomputed here because iRet may have changed on any path through try or catch.
                strRunResult = (DeviceCtrl.IsSuccess(iRet)) ? "OK" : "NG";
                TimeSpan t2 = DateTime.Now - t1;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                     t2.TotalSeconds, AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), strRunResult));
            }
            // DLLの返り値を作成
            return iRet;
        }

        /// <summary>
        /// カメラのシステム設定ファイルアップロード
        /// </summary>
        /// <param name="ipAddr">カメラのIPアドレス</param>
        /// <param name="getsyscfgData">WINの保存元システム設定ファイル</param>
        /// <param name="strFileDataAll">WINの保存元システム設定ファイル</param>
        /// <param name="camNwInfo">カメラの通信経路情報</param>
        /// <returns></returns>
        public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            // Writes getsyscfgData to a temporary file, makes sure FTP is reachable, uploads the
            // file to the camera's setup folder, then waits for the camera to restart. finally
            // disconnects FTP, closes a port this call opened, and removes the temporary file.
            int iRet = (int)DeviceCtrl.eDllRetCode.RETCD_SYSTEM_ERR;

            string strRunResult = null;
            AdminConsoleException acex = null;
            int[] aryResultCode = null;
            FileStream fs = null;
            string strFolderName = null;
            string setupFile = null;
            bool openedPort = false;
            ProtocolFtpExt ft = null;

            string password = m_strAdminPassword;
            string userName = m_strAdminUserName;
            int protNo = (int)m_nHttpPortNo;
            ProtocolHttp http = new ProtocolHttp(ipAddr, protNo, userName, password);

            setupFile = string.Empty;
            strFolderName = string.Empty;
            DateTime t1 = DateTime.Now;

            try
            {
                // システム設定ファイル作成
                strFolderName = string.Format(AcCommon.SharedInstance.DataPath + @"\" + AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()),
                    new object[] { });
                if (!(Directory.Exists(strFolderName)))
                {
                    Directory.CreateDirectory(strFolderName);

                }

                setupFile = strFolderName + string.Format(@"\" + NewSetupFileName,
                   new object[] { });
                // The file is written only if it does not exist yet, so an existing file with the
                // same name is uploaded as it stands. A null getsyscfgData produces an empty file.
                if (!File.Exists(setupFile))
                {
                    fs = new FileStream(setupFile, FileMode.Create, FileAccess.ReadWrite);
                    if (null != getsyscfgData)
                    {
                        for (int idx = 0; idx < getsyscfgData.Length; idx++)
                        {
                            fs.WriteByte(getsyscfgData[idx]);
                        }
                    }
                    fs.Close();
                }

                // FTPポートを開錠していない場合は、アップロード前にFTPポートを開錠する
                if (null == camNwInfo)
                {
                    // openedPort is set only when this method fetched the network info itself.
                    // Only then does finally try to close the FTP port, so a caller that passes
                    // camNwInfo keeps control of the port.
                    openedPort = true;
                    camNwInfo = new CamNetworkInfo();

                    iRet = camNwInfo.DownloadNetworkInfo(http);
                    if (!(DeviceCtrl.IsSuccess(iRet)))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                            (int)DeviceCtrl.eDllRetCode.RETCD_GET_NETINFO_ERR, iRet));

                    }
                    // The port is opened only when the downloaded info says FTP is not reachable
                    // as it is.
                    if (!camNwInfo.CanAccessFtp)
                    {
                        iRet = OpenPort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                        if (!(DeviceCtrl.IsSuccess(iRet)))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                                (int)DeviceCtrl.eDllRetCode.RETCD_OPEN_PORT_ERR, iRet));
                        }
                    }
                }

                // The FTP session uses the FTP port and admin credential properties, not the HTTP
                // port used for the port-control calls.
                ft = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);

                iRet = ft.Connect();
                if (!(ft.IsSuccess(iRet)))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                    (int)DeviceCtrl.eDllRetCode.RETCD_FTP_CONNECT_ERR, iRet));
                }

                aryResultCode = new int[1] {
                    (int)ProtocolFtpExt.eFtpResultCode2.sDosErrFileNotFound};

                // A file-not-found result from changing into the setup folder does not throw. The
                // session is disconnected and the code goes on to the upload; any other failure
                // throws RETCD_FTP_CHDIR_ERR.
                iRet = ft.ChangeDirectory(SetupFolerName);
                if (!(ft.IsSuccess(iRet)))
                {
                    if ((int)ProtocolFtpExt.eFtpResultCode2.sDosErrFileNotFound != iRet)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                             (int)DeviceCtrl.eDllRetCode.RETCD_FTP_CHDIR_ERR, iRet));
                    }
                    ft.Disconnect();
                }

                //ファイルアップロード
                iRet = ft.UploadFile(setupFile, NewSetupFileName);
                // On upload failure the error is logged, FTP is disconnected, the port is closed
                // when FTP was not reachable, and RETCD_FTP_UP_ERR is returned. finally still runs
                // after this return.
                if (!(ft.IsSuccess(iRet)))
                {
                    AcCommon.SharedInstance.AppLog.Write(
                        string.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}",
                            new object[] { AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), iRet }));

                    ft.Disconnect();
                    if (!camNwInfo.CanAccessFtp)
                    {
                        ClosePort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                    }

                    return DeviceCtrl.MakeDllRetCode(
                    (int)DeviceCtrl.eDllRetCode.RETCD_FTP_UP_ERR, iRet);
                }

                // FTPセッション切断
                ft.Disconnect();

                // 再起動待ち
                WaitForReboot();

                // The code returned by the reboot wait is not checked, so an aborted wait still
                // ends in success here.
                iRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_SUCCESS, (int)DeviceCtrl.eDllRetCode.RETCD_SUCCESS);
            }
            catch (AdminConsoleException ace)
            {
                acex = ace;
                WriteAppLog(acex);
                iRet = acex.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                iRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_NETWORK_ERR, (int)DeviceCtrl.eDllRetCode.RETCD_SYSECODE_EXCEPTION);
            }
            finally
            {
                // Makes sure the session is closed on exception paths too. Paths that already
                // disconnected fail the IsConnected test and skip this.
                if ((null != ft) && (ft.IsConnected))
                {
                    // FTPセッション切断
                    ft.Disconnect();
                }
                // The port is closed only when this call opened it and the shared FTP entry of
                // m_OpenedPortStateArry still shows it as open. A close failure replaces iRet with
                // RETCD_CLOSE_PORT_ERR, even after a successful upload.
                if (openedPort && (null != camNwInfo) && (!camNwInfo.CanAccessFtp))
                {
                    bool opendState = this.m_OpenedPortStateArry[(int)ProtocolHttp.eOpenedPort.ftp];
                    if (true == opendState)
                    {
                        //ポートを閉じる
                        int iRetMethod = ClosePort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                        if (!(DeviceCtrl.IsSuccess(iRetMethod)))
                        {
                            iRet = DeviceCtrl.MakeDllRetCode(
                                (int)DeviceCtrl.eDllRetCode.RETCD_CLOSE_PORT_ERR, iRetMethod);
                        }
                    }
                }
                // The temporary file is removed on every path, so the next call writes it again,
                // and its per-address folder too when nothing else is left in it.
                if ((!(string.IsNullOrEmpty(setupFile))) && (File.Exists(setupFile)))
                {
                    File.Delete(setupFile);
                    if (Directory.Exists(strFolderName) && (Directory.GetFileSystemEntries(strFolderName).Length == 0))
                    {
                        Directory.Delete(strFolderName);
                    }
                }

                strRunResult = (DeviceCtrl.IsSuccess(iRet)) ? "OK" : "NG";
                TimeSpan t2 = DateTime.Now - t1;
                Debug.WriteLine(string.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                     t2.TotalSeconds, AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), strRunResult));
            }
            // DLLの返り値を作成
            return iRet;
        }

        /// <summary>
        /// 付加情報設定2取得設定
        /// </summary>
        /// <param name="ipAddr">ipアドレス</param>
        /// <param name="strSetData">付加情報</param>
        /// <param name="camNwInfo">カメラの通信経路情報</param>
        /// <returns></returns>
        public override int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
            // Same send loop as UploadSetdata1, but entries come from Setdata2ParamToUpload along
            // with a reboot flag. camNwInfo is handed to the builder, which compares the requested
            // network speed against it.
            int iRet = (int)DeviceCtrl.eDllRetCode.RETCD_SYSTEM_ERR;
            int[] iCGIhttpMethod = null;
            string[] strCGIName = null;
            string[] strCGIParm = null;
            bool[] breboot = null;

            string strRunResult = (DeviceCtrl.IsSuccess(iRet)) ? "OK" : "NG";
            AdminConsoleException ace2 = null;
            Exception e = null;
            WebResult wr = null;
            string strCGINameParm = null;
            int httpState = 0;
            string responseString1 = null;


            DateTime t1 = DateTime.Now;

            try
            {
                // 付加情報設定2のパラメータ作成
                iRet = Setdata2ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm, ref breboot, camNwInfo);
                // A builder failure is rethrown so the catch logs it and keeps the builder's code.
                if (!(DeviceCtrl.IsSuccess(iRet)))
                {
                    throw new AdminConsoleException(iRet);
                }

                string password = m_strAdminPassword;
                string userName = m_strAdminUserName;
                int protNo = (int)m_nHttpPortNo;
                ProtocolHttp http = new ProtocolHttp(ipAddr, protNo, userName, password);

                // パラメータ数分CGIを呼び出す
                int len = (null == strCGIName) ? 0 : strCGIName.Length;
                for (int idx = 0; idx < len; idx++)
                {
                    // Both the POST and the GET branch check breboot[idx] after a successful call.
                    // The builder keeps breboot the same length as the other arrays, so the index
                    // is valid whenever strCGIName is.
                    if (1 == iCGIhttpMethod[idx])
                    {
                        // httpメソッド POST
                        httpState = -1;
                        responseString1 = string.Empty;
                        iRet = http.HttpPost(strCGIName[idx], string.Empty, strCGIParm[idx], ref httpState, ref responseString1);
                        if (!(http.IsSuccess(iRet)))
                        {
                            AcCommon.SharedInstance.AppLog.Write(
                                 string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                  http.UriText, strCGIName[idx], strCGIParm[idx], httpState, responseString1, http.LastOsError));

                            return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_NETWORK_ERR, iRet);
                        }
                        // The next CGI is sent only after the camera comes back; e.g. a network
                        // speed change is followed by the full reboot wait.
                        if (breboot[idx] == true)
                        {
                            //再起動がかかるCGIは次の処理前に再起動終了待ち
                            WaitForReboot();
                        }
                    }
                    else
                    {
                        // httpメソッド GET
                        strCGINameParm = string.Format("{0}?{1}", strCGIName[idx], strCGIParm[idx]);

                        wr = http.HttpGet(strCGINameParm, ProtocolHttp.ResponseTypes.basic);
                        if (!(http.IsSuccess(wr.StatusCode)))
                        {
                            AcCommon.SharedInstance.AppLog.Write(
                                 string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                  http.UriText, strCGIName[idx], strCGIParm[idx], wr.StatusCode, wr.ResponseString, http.LastOsError));

                            return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_NETWORK_ERR, wr.StatusCode);
                        }
                        if (breboot[idx] == true)
                        {
                            //再起動がかかるCGIは次の処理前に再起動終了待ち
                            WaitForReboot();
                        }
                    }


                }
                // Success is set only after all entries were sent and every flagged reboot wait
                // finished.
                iRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_SUCCESS, (int)DeviceCtrl.eDllRetCode.RETCD_SUCCESS);
            }
            catch (AdminConsoleException ace1)
            {
                ace2 = ace1;
                WriteAppLog(ace2);
                iRet = ace2.ErrorCode;
            }
            catch (Exception ex)
            {
                e = ex;
                WriteAppLog(e);
                // Exceptions other than AdminConsoleException become NETWORK_ERR with the
                // exception detail, the same mapping as UploadSetdata1.
                iRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_NETWORK_ERR, (int)DeviceCtrl.eDllRetCode.RETCD_SYSECODE_EXCEPTION);
            }
            finally
            {
                strRunResult = (DeviceCtrl.IsSuccess(iRet)) ? "OK" : "NG";
                TimeSpan t2 = DateTime.Now - t1;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                     t2.TotalSeconds, AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), strRunResult));
            }
            // DLLの返り値を作成
            return iRet;


        }

        /// <summary>
        /// 再起動待ち
        /// </summary>
        /// <returns></returns>
        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            //SW352 再起動待ち60秒
            System.Threading.Thread.Sleep(60 * 1000);
            // The fixed 60-second sleep cannot be cut short by m_IsAbort, unlike WaitForReboot.
            // The base wait then runs with the same address, port and credentials.
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }

        /// <summary>
        /// Sleeps in one-second steps for up to 60 seconds, checking m_IsAbort before each step,
        /// then defers to the base wait. UploadFTPInfo and UploadSetdata2 call it without checking
        /// its result.
        /// </summary>
        protected override int WaitForReboot()
        {
            int i;

            //再起動待ち(60秒)
            for (i = 0; i < 60; i++)
            {
                if (m_IsAbort == true)
                {
                    System.Diagnostics.Debug.WriteLine("再起動待ち中断(i-PROカメラ:SW352)");
                    // An abort returns a code that pairs the SUCCESS category with the CANCEL
                    // detail, and the base wait is skipped.
                    return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_SUCCESS, (int)DeviceCtrl.eDllRetCode.RETCD_CANCEL);
                }
                System.Threading.Thread.Sleep(1000);
            }

            // Reached only after all 60 one-second sleeps finish without an abort.
            return base.WaitForReboot();
        }
        /// <summary>
        /// The SW352 adds no names of its own here. The base table is changed later by
        /// ChangeToMpegH264CGI when MPEG-4 mode is chosen.
        /// </summary>
        protected override void CreateCgiParameterNameTable()
        {
            base.CreateCgiParameterNameTable();

        }

        /// <summary>
        /// アップロード用CGIアクセスリストを作成する
        /// </summary>
        protected override void CreateUploadCgiSequence()
        {
            // Uses the base upload CGI sequence unchanged.
            base.CreateUploadCgiSequence();
        }

        /// <summary>
        /// カメラよりFTP情報ダウンロード
        /// </summary>
        /// <param name="ipAddr">カメラのIPアドレス</param>
        /// <param name="strWinSavePath">WINの保存先フォルダ</param>
        /// <param name="strWinSaveFileName">WINの保存先ファイル名</param>
        /// <param name="camNwInfo">カメラの通信経路情報</param>
        /// <returns></returns>
        protected override int GetFTPInfo(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo)
        {
            // Downloads the camera's setup file over FTP into strWinSavePath, using a fixed
            // descriptor of where the file sits on the camera. Port handling matches
            // UploadFTPInfo: the port is opened only when camNwInfo is null and FTP is not
            // reachable, and closed again in finally.
            int iRet = (int)DeviceCtrl.eDllRetCode.RETCD_SYSTEM_ERR;


            string strRunResult = (DeviceCtrl.IsSuccess(iRet)) ? "OK" : "NG";
            ProtocolFtpExt ft = null;
            LogInfoFtp logInfoFtp = null;
            int[] aryResultCode = null;
            ProtocolHttp http = null;
            AdminConsoleException ace2 = null;
            Exception e = null;
            string unitName = null;
            string driveName = null;
            bool openedPort = false;

            string password = m_strAdminPassword;
            string userName = m_strAdminUserName;
            int protNo = (int)m_nHttpPortNo;
            http = new ProtocolHttp(ipAddr, protNo, userName, password);
            DateTime t1 = DateTime.Now;

            try
            {
                // The descriptor is built with fixed values, so the camera file, drive and folder
                // are the same on every call and do not depend on the arguments.
                logInfoFtp = new LogInfoFtp(LogInfoFtp.UnitTypes.File, "C:\\", ".", "system.cfg", "C_Drive");
                unitName = strWinSavePath;
                // The local save folder is created if missing, so the download does not fail for
                // lack of a directory.
                if (!Directory.Exists(strWinSavePath))
                    Directory.CreateDirectory(strWinSavePath);


                if (null == camNwInfo)
                {
                    // Marks that this call owns the port decision, so finally closes the port only
                    // when it was opened here.
                    openedPort = true;
                    camNwInfo = new CamNetworkInfo();

                    iRet = camNwInfo.DownloadNetworkInfo(http);
                    if (!(DeviceCtrl.IsSuccess(iRet)))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                            (int)DeviceCtrl.eDllRetCode.RETCD_GET_NETINFO_ERR, iRet));

                    }
                    if (!camNwInfo.CanAccessFtp)
                    {
                        iRet = OpenPort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                        if (!(DeviceCtrl.IsSuccess(iRet)))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                                (int)DeviceCtrl.eDllRetCode.RETCD_OPEN_PORT_ERR, iRet));
                        }
                    }
                }

                ft = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);

                iRet = ft.Connect();
                if (!(ft.IsSuccess(iRet)))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                    (int)DeviceCtrl.eDllRetCode.RETCD_FTP_CONNECT_ERR, iRet));
                }

                aryResultCode = new int[1] { 
                    (int)ProtocolFtpExt.eFtpResultCode2.sDosErrFileNotFound};

                // The directory is changed only when the descriptor names a drive other than ".".
                // A file-not-found result is tolerated, as in UploadFTPInfo.
                if (!string.IsNullOrEmpty(logInfoFtp.DriveName) && ("." != logInfoFtp.DriveName))
                {
                    driveName = logInfoFtp.DriveName;

                    iRet = ft.ChangeDirectory(driveName);
                    if (!(ft.IsSuccess(iRet)))
                    {
                        if ((int)ProtocolFtpExt.eFtpResultCode2.sDosErrFileNotFound != iRet)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                                 (int)DeviceCtrl.eDllRetCode.RETCD_FTP_CHDIR_ERR, iRet));
                        }
                        ft.Disconnect();
                    }

                }

                // The folder branch downloads a whole folder into a subfolder of strWinSavePath,
                // while the file branch downloads one file.
                if (LogInfoFtp.UnitTypes.Folder == logInfoFtp.UnitType)
                {
                    // フォルダ情報収集
                    iRet = DownloadFtpFolder(ft, logInfoFtp.FolderName, Path.Combine(strWinSavePath, logInfoFtp.SaveFolderName), aryResultCode);
                    // A failure whose detail is file-not-found is not raised, so a missing folder
                    // still ends in success.
                    if (!(DeviceCtrl.IsSuccess(iRet)) &&
                        ((int)ProtocolFtpExt.eFtpResultCode2.sDosErrFileNotFound != DeviceCtrl.GetDllErrDetail(iRet)))
                    {
                        throw new AdminConsoleException(iRet);
                    }
                }
                else
                {
                    // アップロードファイル名指定
                    string strCamSaveFileName = string.Format("{0}" /* カメラ上のファイル名 */, logInfoFtp.FileName);

                    // ログファイル名
                    string strWinSaveFile = string.Format("{0}.dat" /* 保存先ファイル名 */, strWinSaveFileName);

                    //ファイルのダウンロード
                    iRet = ft.DownloadFile(strCamSaveFileName, Path.Combine(strWinSavePath, strWinSaveFile));
                    // Saved as strWinSaveFileName plus ".dat", e.g. "cam01" becomes cam01.dat in
                    // strWinSavePath. A file-not-found detail is tolerated, so the method reports
                    // success even when no file was written.
                    if (!(ft.IsSuccess(iRet)))
                    {
                        if ((int)ProtocolFtpExt.eFtpResultCode2.sDosErrFileNotFound != DeviceCtrl.GetDllErrDetail(iRet))
                        {
                            throw new AdminConsoleException(iRet);
                        }
                    }
                }

                //FTPセッション切断
                ft.Disconnect();
                iRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_SUCCESS, (int)DeviceCtrl.eDllRetCode.RETCD_SUCCESS);
            }
            catch (AdminConsoleException ace)
            {
                ace2 = ace;
                WriteAppLog(ace2);
                iRet = ace2.ErrorCode;
            }
            catch (Exception ex)
            {
                e = ex;
                WriteAppLog(e);
                // Unlike the upload methods, unexpected exceptions here are reported under the
                // SYSTEM_ERR category.
                iRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_SYSTEM_ERR, (int)DeviceCtrl.eDllRetCode.RETCD_SYSECODE_EXCEPTION);
            }
            finally
            {
                if ((null != ft) && (ft.IsConnected))
                {
                    //FTPセッション切断
                    ft.Disconnect();
                }

                // Closes the port only if this call opened it and the FTP entry of the open-port
                // state still shows it as open. A close failure overrides the result.
                if (openedPort && (null != camNwInfo) && (!camNwInfo.CanAccessFtp))
                {
                    bool opendState = this.m_OpenedPortStateArry[(int)ProtocolHttp.eOpenedPort.ftp];
                    if (true == opendState)
                    {
                        //ポートを閉じる
                        int iRetMethod = ClosePort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                        if (!(DeviceCtrl.IsSuccess(iRetMethod)))
                        {
                            iRet = DeviceCtrl.MakeDllRetCode(
                                (int)DeviceCtrl.eDllRetCode.RETCD_CLOSE_PORT_ERR, iRetMethod);
                        }
                    }
                }

                strRunResult = (DeviceCtrl.IsSuccess(iRet)) ? "OK" : "NG";
                TimeSpan t2 = DateTime.Now - t1;
                Debug.WriteLine(string.Format("【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}",
                     t2.TotalSeconds, AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), strRunResult));
            }

            // DLLの返り値を作成
            return iRet;
        }

        /// <summary>
        /// 付加情報設定2のマスク値データ取得
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="resData">返却バイト配列</param>
        /// <returns></returns>
        protected override int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData)
        {
            // Reads the current mask area from the camera and appends it to resData as a text
            // record, so the buffer handed back carries the mask along with the caller's data.
            int iRet = (int)DeviceCtrl.eDllRetCode.RETCD_SYSTEM_ERR;

            string strRunResult = (DeviceCtrl.IsSuccess(iRet)) ? "OK" : "NG";


            AdminConsoleException ace2 = null;
            Exception e = null;
            byte[] resDataMask = null;
            DateTime t1 = DateTime.Now;
            byte[] getData = null;
            int idx;
            try
            {
                WebResult wr = null;
                string password = m_strAdminPassword;
                string userName = m_strAdminUserName;
                int protNo = (int)m_nHttpPortNo;
                ProtocolHttp http = new ProtocolHttp(ipAddr, protNo, userName, password);
                // The query string mask=start asks image_adjust for the page whose script holds
                // the sMaskArea value.
                wr = http.HttpGet(@"/cgi-bin/image_adjust?mask=start", ProtocolHttp.ResponseTypes.basic);
                if (!(http.IsSuccess(wr.StatusCode)))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                        (int)DeviceCtrl.eDllRetCode.RETCD_SYSTEM_ERR,
                         wr.StatusCode));
                }

                // The mask text runs from just past the 14-character marker up to the next ';'.
                // For var sMaskArea="0101";, the result is the quoted text "0101" including its
                // quotes.
                string strResult = string.Copy(wr.ResponseString);

                // マスク値を取得
                int iPos1 = 0;
                Encoding encode = System.Text.Encoding.UTF8;


                iPos1 = strResult.IndexOf(@"var sMaskArea=", 0);
                int iPos2 = iPos1 + 14;
                int iPos3 = strResult.IndexOf(@";", iPos2) - iPos2;
                string strMaskArea = strResult.Substring(iPos2, iPos3);
                // The record comes out as CGI_IMAGE_ADJUST_MASKAREA,"value", the KEY,"value"
                // layout that Setdata1ParamToUpload reads back by skipping the key length plus two
                // characters.
                string strSendData = @"CGI_IMAGE_ADJUST_MASKAREA," + strMaskArea;

                //Byte配列化　CGI用
                resDataMask = new byte[(encode).GetByteCount(strSendData)];
                resDataMask = encode.GetBytes(strSendData);

                // The new array is the old bytes followed by the UTF-8 record, e.g. 100 old bytes
                // plus a 40-byte record gives 140. No separator is added between them.
                getData = new byte[resData.Length + resDataMask.Length];
                for (idx = 0; idx < resData.Length; idx++)
                {
                    getData[idx] = resData[idx];
                }
                for (var i = 0; i < resDataMask.Length; i++)
                {
                    getData[resData.Length + i] = resDataMask[i];
                }
                // The caller's reference now points to the longer array; the original array is
                // left as it was.
                resData = getData;
                iRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_SUCCESS, (int)DeviceCtrl.eDllRetCode.RETCD_SUCCESS);
            }
            catch (AdminConsoleException ace1)
            {
                ace2 = ace1;
                WriteAppLog(ace2);
                iRet = ace2.ErrorCode;
            }
            catch (Exception ex)
            {
                e = ex;
                WriteAppLog(e);
                iRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_SYSTEM_ERR, (int)DeviceCtrl.eDllRetCode.RETCD_SYSECODE_EXCEPTION);
            }
            finally
            {
                strRunResult = (DeviceCtrl.IsSuccess(iRet)) ? "OK" : "NG";
                TimeSpan t2 = DateTime.Now - t1;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                     t2.TotalSeconds, AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), strRunResult));
            }
            // DLLの返り値を作成
            return iRet;
        }

        /// <summary>
        /// カメラ部データ取得
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="numData">返却バイト配列</param>
        /// <param name="addData">返却バイト配列</param>
        /// <param name="sizeData">返却バイト配列</param>
        /// <param name="resData">返却バイト配列</param>
        /// <returns></returns>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            // Sends nothing to the camera. All four output arrays are set to null and success is
            // returned, so callers must accept null camera-part data from this model.
            int iRet = (int)DeviceCtrl.eDllRetCode.RETCD_SYSTEM_ERR;

            string strRunResult = (DeviceCtrl.IsSuccess(iRet)) ? "OK" : "NG";


            DateTime t1 = DateTime.Now;
            try
            {
                // The outputs are cleared first, so arrays the caller passed in are never returned
                // as if they were data.
                addData = null;
                sizeData = null;
                resData = null;
                numData = null;
                iRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_SUCCESS, (int)DeviceCtrl.eDllRetCode.RETCD_SUCCESS);
            }
            catch (AdminConsoleException ace)
            {
                WriteAppLog(ace);
                iRet = ace.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                iRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_SYSTEM_ERR, (int)DeviceCtrl.eDllRetCode.RETCD_SYSECODE_EXCEPTION);
            }
            finally
            {
                strRunResult = (DeviceCtrl.IsSuccess(iRet)) ? "OK" : "NG";
                TimeSpan t2 = DateTime.Now - t1;
                Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                     t2.TotalSeconds, AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), strRunResult));
            }
            return iRet;
        }
        /// <summary>
        /// 付加情報設定1のパラメータ作成
        /// </summary>
        /// <param name="strSetData">付加情報</param>
        /// <param name="iCGIhttpMethod">httpメソッド</param>
        /// <param name="strCGIName">CGI名</param>
        /// <param name="strCGIParm">CGIパラメータ</param>
        /// <returns></returns>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            // Scans strSetData section by section: image adjustment, mask area, privacy areas,
            // back focus, then VMD. Each section that found values adds CGI entries to parallel
            // lists, and the order of the lists is the order in which UploadSetdata1 sends them.
            // Any exception becomes a NETWORK_ERR code.
            string strRunResult = null;

            int iRet = (int)DeviceCtrl.eDllRetCode.RETCD_SYSTEM_ERR;

            //パラメータ数の取得
            int nCount1 = 0;

            List<string> lstParam1 = new List<string>();
            List<int> lstCGIhttpMethod = new List<int>();
            List<string> lstCGIName = new List<string>();
            List<string> lstCGIParm = new List<string>();

            int i;
            int len;
            int len2;
            int len3;

            int iPos1;
            int iPos2;
            int iPos3;
            AdminConsoleException ace2 = null;
            Exception e = null;
            string strTmp = null;
            string strTmp1 = null;
            string strTmp2 = null;
            string strTmp3 = null;
            string strTmp4 = null;
            string strTmp5 = null;
            string strTmp6 = null;
            string strTmp7 = null;
            DateTime t1 = DateTime.Now;

            try
            {
                //------------------------------------------
                //画質調整情報
                //------------------------------------------
                len = IMAGE_ADJUST_352_TBL.Length;

                #region "for (i = 0; i < len; i++)"
                // Each key is looked up separately, so keys absent from the buffer simply add no
                // parameter.
                for (i = 0; i < len; i++)
                {
                    iPos1 = 0;
                    iPos2 = 0;
                    iPos3 = 0;

                    //白黒パラメータの場合、ベースバンドから検索
                    //（画質パラメータ）白黒制御　'black_white' は、
                    //'black_white_time'及び'black_white_level' の情報も含んでいるため、
                    //'black_white' を基準にパラメータを取得してはならない。
                    if ("BW," == IMAGE_ADJUST_352_TBL[i])
                    {
                        // Tries each occurrence of "BW," in turn until one starts a line, then
                        // reads its value and stops. If none starts a line, the loop ends when
                        // IndexOf returns -1.
                        while (true)
                        {
                            // Stops once the search position has moved past the end of the buffer.
                            if (iPos1 > (strSetData.Length))
                            {
                                //検索キーワードがない
                                break;
                            }

                            //文頭から検索
                            iPos1 = strSetData.IndexOf(IMAGE_ADJUST_352_TBL[i], iPos1);
                            if (iPos1 < 0)
                            {
                                //検索キーワードがない
                                break;
                            }
                            //行頭判定
                            strTmp = (iPos1 == 0) ? "\n" : strSetData.Substring(iPos1 - 1, 1);
                            // A match counts only at position 0 or right after a newline. This
                            // skips "BW," found inside a longer key such as CLBW, and the search
                            // then restarts one character later.
                            if (strTmp == "\n")
                            {
                                //検索したキーワードがある
                                //値を取得
                                iPos2 = iPos1 + (IMAGE_ADJUST_352_TBL[i].Length + 1);
                                // The key already ends in a comma, so only one more character, the
                                // opening quote, is skipped. For BW,"1" followed by CR LF at
                                // position 0, iPos2 is 4, the newline is at 7, and the length is
                                // 7-2-4 = 1, giving "1".
                                iPos3 = strSetData.IndexOf("\n", iPos2) - 2 - iPos2 ;
                                // A negative length means no newline follows, as on the last line.
                                // The value then ends at the next double quote instead.
                                if (iPos3 < 0)
                                {
                                    iPos3 = strSetData.IndexOf("\"", iPos2) - iPos2;
                                }

                                strTmp1 = strSetData.Substring(iPos2, iPos3);

                                lstParam1.Add(string.Format("{0}={1}",
                                    IMAGE_ADJUST_PARAM_352_TBL[i], strTmp1));
                                break;
                            }
                            // Moves one character past the rejected match so IndexOf cannot find
                            // it again.
                            iPos1 = iPos1 + 1;
                        }
                        continue;
                    }


                    //文頭から検索
                    iPos1 = strSetData.IndexOf(IMAGE_ADJUST_352_TBL[i], 0);
                    // The other keys take the first match anywhere in the buffer, with no
                    // line-start check.
                    if (iPos1 >= 0)
                    {
                        //値を取得
                        iPos2 = iPos1 + IMAGE_ADJUST_352_TBL[i].Length + 2;
                        // The value starts after the key, a comma and a quote, and ends two
                        // characters before the newline. For WHITEBAL,"3" followed by CR LF at
                        // position 0, iPos2 is 10, the newline is at 13, and the length is 13-2-10
                        // = 1, giving "3".
                        iPos3 = strSetData.IndexOf("\n", iPos2) - 2 - iPos2;
                        if (iPos3 < 0)
                        {
                            iPos3 = strSetData.IndexOf("\"", iPos2) - iPos2;
                        }

                        strTmp3 = strSetData.Substring(iPos2, iPos3);

                        lstParam1.Add(string.Format("{0}={1}",
                            IMAGE_ADJUST_PARAM_352_TBL[i], strTmp3));

                    }
                }
                #endregion

                // The image adjustment group is sent as three POSTs: get_camdetail with
                // picture=detail, then image_adjust twice with the same combined parameters. The
                // list is cleared so the next section starts empty.
                if (lstParam1.Count > 0)
                {
                    nCount1++;
                    lstCGIhttpMethod.Add(1);
                    lstCGIName.Add(string.Format("/cgi-bin/get_camdetail", new object[] { }));
                    lstCGIParm.Add(string.Format("picture=detail", new object[] { }));
                    lstCGIhttpMethod.Add(1);
                    lstCGIName.Add(string.Format("/cgi-bin/image_adjust", new object[] { }));
                    lstCGIParm.Add(CombainCGIParms(lstParam1));
                    lstCGIhttpMethod.Add(1);
                    lstCGIName.Add(string.Format("/cgi-bin/image_adjust", new object[] { }));
                    lstCGIParm.Add(CombainCGIParms(lstParam1));
                    lstParam1.Clear();
                }

                //------------------------------------------
                //（画質パラメータ2）カメラの画質調整
                //------------------------------------------
                len2 = IMAGE_ADJUST_352_TBL2.Length;


                #region "for (i = 0; i < len2; i++)"
                for (i = 0; i < len2; i++)
                {
                    iPos1 = 0;
                    iPos2 = 0;
                    iPos3 = 0;

                    // The mask key needs its 0/1 string packed into hex, so it has its own branch
                    // instead of being copied as it is.
                    if (IMAGE_ADJUST_352_TBL2[i] == "CGI_IMAGE_ADJUST_MASKAREA")
                    {
                        //文頭から検索
                        iPos1 = strSetData.IndexOf(IMAGE_ADJUST_352_TBL2[i], 0);

                        if (iPos1 >= 0)
                        {
                            //値を取得
                            iPos2 = iPos1 + IMAGE_ADJUST_352_TBL2[i].Length + 2;
                            iPos3 = strSetData.IndexOf("\n", iPos2) - 2 - iPos2;
                            if (iPos3 < 0)
                            {
                                iPos3 = strSetData.IndexOf("\"", iPos2) - iPos2;
                            }

                            // The value is read with the same offsets as the other keys: the key
                            // length plus two to start, and two characters before the newline to
                            // end.
                            strTmp2 = strSetData.Substring(iPos2, iPos3);
                            //48桁の0、1のデータを16桁に変換して送信させる
                            StringBuilder sb = new System.Text.StringBuilder();
                            // Only a value of exactly 48 characters is converted, as six groups of
                            // eight. Any other length is sent as twelve zeros.
                            if (48 == strTmp2.Length)
                            {
                                for (var y = 0; y < strTmp2.Length; )
                                {
                                    var hex_res = 0;
                                    var hex_baseNum = 7;
                                    // Within a group, the first character has weight 2^7 and the
                                    // last 2^0, e.g. "10000001" gives 128+1 = 129, written as
                                    // "81". Characters that do not parse as integers add nothing.
                                    for (var x = 0; x < 8; x++)
                                    {
                                        strTmp4 = strTmp2.Substring(y + x, 1);

                                        int outRes;
                                        if (true == int.TryParse(strTmp4,out outRes))
                                        {
                                            hex_res += (outRes << hex_baseNum);
                                        }
                                        hex_baseNum--;
                                    }
                                    // Together with the +7 below, y moves on by 8 per group, so
                                    // the outer loop runs 6 times over 48 characters and produces
                                    // 12 hex digits.
                                    y = y + 1;
                                    sb.Append(string.Format("{0:x2}",new object[] {hex_res}));
                                    y = y + 7;
                                }
                            }
                            else
                            {
                                // Twelve zeros is the same length as a converted 48-bit value, so
                                // the parameter always carries 12 digits.
                                sb.Append("000000000000");
                            }
                            strTmp4 = sb.ToString();
                            // The hex digits are sent in upper case, e.g. "a5" becomes "A5".
                            strTmp4 = strTmp4.ToUpper();

                            // The parameter comes out as mask=set&maskarea=HEX, because the table
                            // entry already includes the mask=set prefix.
                            lstParam1.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_352_TBL2[i], strTmp4));
                        }
                    }
                    else
                    {
                        //文頭から検索
                        iPos1 = strSetData.IndexOf(IMAGE_ADJUST_352_TBL2[i], 0);

                        // This branch runs for entries of IMAGE_ADJUST_352_TBL2 other than
                        // CGI_IMAGE_ADJUST_MASKAREA. Such a value is sent upper-cased with no
                        // conversion; the table currently holds only the mask key.
                        if (iPos1 >= 0)
                        {
                            //値を取得
                            iPos2 = iPos1 + IMAGE_ADJUST_352_TBL2[i].Length + 2;
                            iPos3 = strSetData.IndexOf("\n", iPos2) - 2 - iPos2;
                            if (iPos3 < 0)
                            {
                                iPos3 = strSetData.IndexOf("\"", iPos2) - iPos2;
                            }

                            strTmp5 = strSetData.Substring(iPos2, iPos3);
                            strTmp5 = strTmp5.ToUpper();
                            lstParam1.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_352_TBL2[i], strTmp5));
                        }

                    }
                }
                #endregion


                // The mask group is sent with the same three-call pattern as the image adjustment
                // group, but carries only the mask parameter.
                if (lstParam1.Count > 0)
                {
                    nCount1++;
                    lstCGIhttpMethod.Add(1);
                    lstCGIName.Add(string.Format("/cgi-bin/get_camdetail", new object[] { }));
                    lstCGIParm.Add(string.Format("picture=detail", new object[] { }));
                    lstCGIhttpMethod.Add(1);
                    lstCGIName.Add(string.Format("/cgi-bin/image_adjust", new object[] { }));
                    lstCGIParm.Add(CombainCGIParms(lstParam1));
                    lstCGIhttpMethod.Add(1);
                    lstCGIName.Add(string.Format("/cgi-bin/image_adjust", new object[] { }));
                    lstCGIParm.Add(CombainCGIParms(lstParam1));
                    lstParam1.Clear();
                }

                //------------------------------------------
                // プライバシーマスクCGIコマンド作成
                //------------------------------------------
                len3 = PRIVACYMODE_352_TBL.Length;

                #region "for (i = 0; i < len3; i++)"
                // Each privacy key is found by its first occurrence and paired with the same index
                // in PRIVACYMODE_PARAM_352_TBL.
                for (i = 0; i < len3; i++)
                {
                    iPos1 = 0;
                    iPos2 = 0;
                    iPos3 = 0;  
                    //文頭から検索
                    iPos1 = strSetData.IndexOf(PRIVACYMODE_352_TBL[i], 0);
                    if (iPos1 >= 0)
                    {
                        //値を取得
                        iPos2 = iPos1 + PRIVACYMODE_352_TBL[i].Length + 2;
                        iPos3 = strSetData.IndexOf("\n", iPos2) - 2 - iPos2;
                        if (iPos3 < 0)
                        {
                            iPos3 = strSetData.IndexOf("\"", iPos2) - iPos2;
                        }

                        strTmp6 = strSetData.Substring(iPos2, iPos3);
                       
                        lstParam1.Add(string.Format("{0}={1}", PRIVACYMODE_PARAM_352_TBL[i], strTmp6));

                    }
                }
                #endregion

                // All privacy values found go in a single privacymode POST.
                if (lstParam1.Count > 0)
                {
                    nCount1++;
                    lstCGIhttpMethod.Add(1);
                    lstCGIName.Add(string.Format("/cgi-bin/privacymode", new object[] { }));
                    lstCGIParm.Add(CombainCGIParms(lstParam1));
                    lstParam1.Clear();
                }

                //------------------------------------------
                // 背面フォーカス調整
                //------------------------------------------
                iPos1 = 0;

                //文頭から検索
                iPos1 = strSetData.IndexOf("CLBW", 0);
                // CLBW is four characters, so the value starts six characters past the match,
                // after the key, comma and quote. It is sent alone as cl_bw to back_focus.
                if (iPos1 >= 0)
                {
                    //値を取得
                    iPos2 = iPos1 + 6;
                    // The same end rule applies: two characters before the newline, or up to the
                    // closing quote on a line with no newline.
                    iPos3 = strSetData.IndexOf("\n", iPos2) - 2 - iPos2;
                    if (iPos3 < 0)
                    {
                        iPos3 = strSetData.IndexOf("\"", iPos2) - iPos2;
                    }

                    strTmp7 = strSetData.Substring(iPos2, iPos3);

                    // The back focus call is added only when CLBW is present, and it always uses
                    // POST.
                    nCount1++;
                    lstCGIhttpMethod.Add(1);
                    lstCGIName.Add(string.Format("/cgi-bin/back_focus", new object[] { }));
                    lstCGIParm.Add(string.Format("cl_bw={0}", strTmp7));
                }

                //------------------------------------------
                // VMDエリア+VMDアラームステータスCGIコマンド作成
                //------------------------------------------
                len = VMDAREA_352_TBL.Length;

                #region "for (i = 0; i < len; i++)"
                // VMD keys are read the same way as the image keys, and all values found go into
                // one set_vmdarea POST.
                for (i = 0; i < len; i++)
                {
                    iPos1 = 0;
                    iPos2 = 0;
                    iPos3 = 0;
                    //文頭から検索
                    iPos1 = strSetData.IndexOf(VMDAREA_352_TBL[i], 0);
                    if (iPos1 >= 0)
                    {
                        //値を取得
                        iPos2 = iPos1 + VMDAREA_352_TBL[i].Length + 2;
                        iPos3 = strSetData.IndexOf("\n", iPos2) - 2 - iPos2;
                        if (iPos3 < 0)
                        {
                            iPos3 = strSetData.IndexOf("\"", iPos2) - iPos2;
                        }
                        //最低一つのVMDエリアの値を送信
                        if (0 == iPos3)
                        {
                            // A zero-length value is widened to two characters, so every VMD key
                            // found still sends a non-empty value.
                            iPos3 = 2;
                        }
                        strTmp = strSetData.Substring(iPos2, iPos3);

                        lstParam1.Add(string.Format("{0}={1}", VMDAREA_PARAM_352_TBL[i], strTmp));

                    }
                }
                #endregion


                // One set_vmdarea call carries every VMD area, threshold, state and sensitivity
                // found in this pass.
                if (lstParam1.Count > 0)
                {
                    nCount1++;
                    lstCGIhttpMethod.Add(1);
                    lstCGIName.Add(string.Format("/cgi-bin/set_vmdarea", new object[] { }));
                    lstCGIParm.Add(CombainCGIParms(lstParam1));
                    lstParam1.Clear();
                }

                //------------------------------------------
                // 受信結果まとめ
                //------------------------------------------
                if (nCount1 > 0)
                {
                    // The output arrays are replaced only when at least one CGI was queued.
                    // Otherwise the caller's values, null from the upload methods, stay as they
                    // were.
                    iCGIhttpMethod = lstCGIhttpMethod.ToArray();
                    strCGIName = lstCGIName.ToArray();
                    strCGIParm = lstCGIParm.ToArray();
                }

                iRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_SUCCESS, (int)DeviceCtrl.eDllRetCode.RETCD_SUCCESS);

            }
            catch (AdminConsoleException ace1)
            {
                ace2 = ace1;
                WriteAppLog(ace2);
                iRet = ace2.ErrorCode;
            }
            catch (Exception ex)
            {
                e = ex;
                WriteAppLog(e);
                // Unexpected exceptions while parsing are reported as NETWORK_ERR with the
                // exception detail, the same as in the upload methods.
                iRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_NETWORK_ERR, (int)DeviceCtrl.eDllRetCode.RETCD_SYSECODE_EXCEPTION);
            }
            finally
            {
                strRunResult = (DeviceCtrl.IsSuccess(iRet)) ? "OK" : "NG";
                TimeSpan t2 = DateTime.Now - t1;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}",
                     t2.TotalSeconds, strRunResult));
            }
            return iRet;
        }

        /// <summary>
        /// 付加情報設定2のパラメータ作成
        /// </summary>
        /// <param name="strSetData">付加情報</param>
        /// <param name="iCGIhttpMethod">httpメソッド</param>
        /// <param name="strCGIName">CGI名</param>
        /// <param name="strCGIParm">CGIパラメータ</param>
        /// <param name="breboot">再起動するか否か</param>
        /// <param name="camNwInfo">カメラの通信経路情報</param>
        /// <returns></returns>
        protected override int Setdata2ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo)
        {
            // Builds at most two CGI calls: a bandwidth limit that needs no reboot, and a network
            // speed change that is sent only when it differs from the camera's current speed and
            // is followed by a reboot wait.
            string strRunResult = null;

            int iRet = (int)DeviceCtrl.eDllRetCode.RETCD_SYSTEM_ERR;

            //パラメータ数
            int nCount1 = 0;

            int iPos1;
            int iPos2;
            int iPos3;

            List<int> lstCGIhttpMethod = new List<int>();
            List<string> lstCGIName = new List<string>();
            List<string> lstCGIParm = new List<string>();
            List<bool> lstReboot = new List<bool>();

            AdminConsoleException ace2 = null;
            Exception e = null;
            string strTmp = null;
            string strTmp1 = null;
            string strTmp2 = null;


            DateTime t1 = DateTime.Now;

            try
            {
                //------------------------------------------
                //（カメラ部パラメータ) カメラ部設定：発送帯域制限
                //------------------------------------------
                iPos1 = 0;
                // Looks for the first "BWC" that starts a line and moves one character past any
                // match that does not.
                while (iPos1 <= strSetData.Length)
                {
                    //文頭から検索
                    iPos1 = strSetData.IndexOf("BWC", iPos1);
                    if (iPos1 < 0)
                    {
                        break;
                    }

                    //行頭判定
                    strTmp = (iPos1 == 0) ? "\n" : strSetData.Substring(iPos1 - 1, 1);

                    // A match counts only at position 0 or just after a newline.
                    if (strTmp == "\n")
                    {
                        //値を取得
                        iPos2 = iPos1 + 5;
                        // "BWC" plus a comma and quote puts the value five characters past the
                        // match. For BWC,"2048" followed by CR LF at 0, the newline is at 11, and
                        // the length is 11-2-5 = 4, giving "2048".
                        iPos3 = strSetData.IndexOf("\n", iPos2) - 2 - iPos2;
                        if (iPos3 < 0)
                        {
                            iPos3 = strSetData.IndexOf("\"", iPos2) - iPos2;
                        }

                        strTmp1 = strSetData.Substring(iPos2, iPos3);

                        nCount1 = nCount1 + 1;
                        lstCGIhttpMethod.Add(1);
                        lstCGIName.Add(string.Format("/cgi-bin/set_bandwidth", new object[] { }));
                        lstCGIParm.Add(string.Format("bandwidth={0}", strTmp1));
                        lstReboot.Add(false);
                        // Only the first line-start match is used.
                        break;
                    }
                    iPos1 = iPos1 + 1;
                }

                //------------------------------------------
                //（ネットワーク）：通信速度
                //------------------------------------------
                //文頭から検索
                iPos1 = strSetData.IndexOf("SPEED", 0);
                // SPEED is five characters, so the value starts seven past the match. Only the
                // first occurrence anywhere in the buffer is read.
                if (iPos1 >= 0)
                {
                    //値を取得
                    iPos2 = iPos1 + 7;
                    iPos3 = strSetData.IndexOf("\n", iPos2) - 2 - iPos2;
                    if (iPos3 < 0)
                    {
                        iPos3 = strSetData.IndexOf("\"", iPos2) - iPos2;
                    }

                    // The value is compared as text with camNwInfo.GetNetworkSpeed, and a request
                    // is queued only when they differ.
                    strTmp2 = strSetData.Substring(iPos2, iPos3);
                    //現在値と設定値が異なる場合のみCGIにて送信する
                    if (strTmp2 != camNwInfo.GetNetworkSpeed)
                    {
                        nCount1 = nCount1 + 1;
                        lstCGIhttpMethod.Add(1);
                        lstCGIName.Add(string.Format("/cgi-bin/network", new object[] { }));
                        lstCGIParm.Add(string.Format("speed={0}", strTmp2));
                        // The speed change is flagged true, so UploadSetdata2 waits for the camera
                        // to restart before anything else is sent.
                        lstReboot.Add(true);
                    }
                }

                //------------------------------------------
                // 受信結果まとめ
                //------------------------------------------
                if (nCount1 > 0)
                {
                    // The arrays are replaced only when at least one entry was queued, which keeps
                    // all four the same length.
                    iCGIhttpMethod = lstCGIhttpMethod.ToArray();
                    strCGIName = lstCGIName.ToArray();
                    strCGIParm = lstCGIParm.ToArray();
                    breboot = lstReboot.ToArray();
                }

                iRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_SUCCESS, (int)DeviceCtrl.eDllRetCode.RETCD_SUCCESS);

            }
            catch (AdminConsoleException ace1)
            {
                ace2 = ace1;
                WriteAppLog(ace2);
                iRet = ace2.ErrorCode;
            }
            catch (Exception ex)
            {
                e = ex;
                WriteAppLog(e);
                iRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDllRetCode.RETCD_NETWORK_ERR, (int)DeviceCtrl.eDllRetCode.RETCD_SYSECODE_EXCEPTION);
            }
            finally
            {
                strRunResult = (DeviceCtrl.IsSuccess(iRet)) ? "OK" : "NG";
                TimeSpan t2 = DateTime.Now - t1;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}",
                     t2.TotalSeconds, strRunResult));
            }

            return iRet;
        }
        /// <summary>
        /// 音声入力感度テーブル作成
        /// </summary>
        protected override void CreateDeviceValTableAudioSens()
        {
            // Uses the base audio input sensitivity table unchanged.
            base.CreateDeviceValTableAudioSens();
        }
        /// <summary>
        /// Jpegモード用の画像解像度テーブル作成
        /// </summary>
        protected override void CreateDeviceValTableJpegResolution()
        {
            base.CreateDeviceValTableJpegResolution();
        }
        /// <summary>
        /// Mpegモード用の画像解像度テーブルを作成する
        /// </summary>
        protected override void CreateDeviceValTableMpegResolution()
        {
            base.CreateDeviceValTableMpegResolution();
        }
        /// <summary>
        /// マルチキャストの送信時の優先度テーブル作成
        /// </summary>
        protected override void CreateDeviceValTableMpegTransmissionPriority()
        {
            // The table maps each of the two priority values to itself, so image and audio are the
            // only priorities this model offers.
            Dictionary<int, object> dictTbl = new Dictionary<int, object>();
            dictTbl.Add((int)DeviceCtrl.eMulticastTransmissionPriority.Priority_image, (int)DeviceCtrl.eMulticastTransmissionPriority.Priority_image);
            dictTbl.Add((int)DeviceCtrl.eMulticastTransmissionPriority.Priority_audio, (int)DeviceCtrl.eMulticastTransmissionPriority.Priority_audio);

            // Replaces an existing MpegTransmissionPriority table or adds a new one, so the method
            // can run more than once without a duplicate-key exception.
            if (true == this.m_DeviceValTable.ContainsKey((int)DeviceCtrl.eCamProperty.MpegTransmissionPriority))
            {
                this.m_DeviceValTable[(int)DeviceCtrl.eCamProperty.MpegTransmissionPriority] = dictTbl;
            }
            else
            {
                this.m_DeviceValTable.Add((int)DeviceCtrl.eCamProperty.MpegTransmissionPriority, dictTbl);
            }
        }
        /// <summary>
        /// フレームレートテーブル作成
        /// </summary>
        protected override void CreateDeviceValTableMpegFramerate()
        {
            // Eight frame rates, each mapped to the text the camera expects, including "7.5" for
            // v7_5.
            Dictionary<int, object> dictTbl = new Dictionary<int, object>();
            dictTbl.Add((int)DeviceCtrl.eMpegFramerateVal.v1, "1");
            dictTbl.Add((int)DeviceCtrl.eMpegFramerateVal.v3, "3");
            dictTbl.Add((int)DeviceCtrl.eMpegFramerateVal.v5, "5");
            dictTbl.Add((int)DeviceCtrl.eMpegFramerateVal.v7_5, "7.5");
            dictTbl.Add((int)DeviceCtrl.eMpegFramerateVal.v10, "10");
            dictTbl.Add((int)DeviceCtrl.eMpegFramerateVal.v15, "15");
            dictTbl.Add((int)DeviceCtrl.eMpegFramerateVal.v20, "20");
            dictTbl.Add((int)DeviceCtrl.eMpegFramerateVal.v30, "30");


            // The same replace-or-add step as the priority table, keyed by MpegFramerate.
            if (true == this.m_DeviceValTable.ContainsKey((int)DeviceCtrl.eCamProperty.MpegFramerate))
            {
                this.m_DeviceValTable[(int)DeviceCtrl.eCamProperty.MpegFramerate] = dictTbl;
            }
            else
            {
                this.m_DeviceValTable.Add((int)DeviceCtrl.eCamProperty.MpegFramerate, dictTbl);
            }
        }
        /// <summary>
        /// Mpegモード用の帯域テーブルを作成する
        /// </summary>
        protected override void CreateDeviceValTableMpegBandwidth()
        {
            // Uses the base MPEG bandwidth table unchanged.
            base.CreateDeviceValTableMpegBandwidth();
        }
        /// <summary>
        /// ＶＭＤ検知感度テーブル作成
        /// </summary>
        protected override void CreateDeviceValTableVmdDetectSensitive()
        {
            // Uses the base VMD detection sensitivity table unchanged.
            base.CreateDeviceValTableVmdDetectSensitive();
        }

        /// <summary>
        /// Mpegモードのパラメータ(映像系)
        /// </summary>
        /// <param name="deviceProperty">AC用カメラ設定情報</param>
        /// <param name="strCGITexts">送信結果</param>
        protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Returns 0 with no CGI added when MPEG mode is not marked for upload. Otherwise the
            // base builder does the work, after the CGI tables are switched to H.264 names when
            // MPEG-4 mode is chosen.
            PropCamera propCamera = (PropCamera)deviceProperty;

            //対象外
            if (false == propCamera.UploadTargetFlag[(int)DeviceCtrl.eCamProperty.MpegMode])
            {
                return 0;
            }

            //MPEG-4と切替える場合
            int nMpegMode = (int)propCamera.GetValue((int)DeviceCtrl.eCamProperty.MpegMode);
            // The switch changes the instance CGI tables, and nothing in this class puts the
            // earlier names back.
            if (((int)DeviceCtrl.eMpegMode.Mpeg4) == nMpegMode)
            {
                ChangeToMpegH264CGI();
            }

            // The base builder reads the CGI tables now in effect, so the switch above has to come
            // before this call.
            return (base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts));
        }
        /// <summary>
        /// Same rule as CreateCgiTextMpeg for the second stream: the H.264 switch happens first,
        /// then the base builder runs.
        /// </summary>
        protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            PropCamera propCamera = (PropCamera)deviceProperty;

            //対象外
            if (false == propCamera.UploadTargetFlag[(int)DeviceCtrl.eCamProperty.MpegMode])
            {
                return 0;
            }

            //MPEG-4と切替える場合
            int nMpegMode = (int)propCamera.GetValue((int)DeviceCtrl.eCamProperty.MpegMode);
            if (((int)DeviceCtrl.eMpegMode.Mpeg4) == nMpegMode)
            {
                ChangeToMpegH264CGI();
            }

            return (base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts));
        }
        /// <summary>
        /// Jpegモードのパラメータを作成する(映像系)
        /// </summary>
        /// <param name="deviceProperty">AC用カメラ設定情報</param>
        /// <param name="strCGITexts">送信結果</param>
        protected override int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Decides whether a JPEG capture-mode change is needed. It returns 0 when no change is
            // needed, 16 when a page variable it checks is missing, or 17 when it finds a
            // conflicting setting. Otherwise it adds a JPEG resolution CGI and a capture-mode CGI,
            // and HTTP failures throw AdminConsoleException with the status code.
            PropCamera propCamera = (PropCamera)deviceProperty;

            if (false == propCamera.UploadTargetFlag[(int)DeviceCtrl.eCamProperty.JpegImageCaptureMode])
            {
                return 0;
            }

            // Models that do not support the capture-mode property add nothing and return 0.
            if (!propCamera.IsSupportProperty(propCamera.ModelNo, (int)DeviceCtrl.eCamProperty.JpegImageCaptureMode))
            {
                return 0;
            }

            // 1.3M/3Mフレーム切替表示する場合
            int nJpegImageCaptureMode = (int)propCamera.GetValue((int)DeviceCtrl.eCamProperty.JpegImageCaptureMode);

            // Reads the current settings through the base class's eq connection to compare them
            // with the requested mode.
            WebResult result = eq.HttpGet(@"/cgi-bin/setdata", ProtocolHttp.ResponseTypes.basic);
            if (!eq.IsSuccess(result.StatusCode))
            {
                throw new AdminConsoleException(result.StatusCode);
            }

            string webResult = result.ResponseString;
            string res = null;
            string keyWord = @"IMAGESELECT,""";

            // If IMAGESELECT is not found, the comparison is skipped and the method goes on as if
            // a change were needed.
            string tempStr = GetKeywordString(keyWord, webResult, true);
            if (false == string.IsNullOrEmpty(tempStr))
            {
                string tmpStr = string.Empty;

                // Only the two known modes set a prefix. For any other mode tmpStr stays empty,
                // IndexOf of an empty string returns 0, and the method returns 0 whenever a
                // current value was found.
                if ((int)DeviceCtrl.eJpegImageCaptureMode.Pixel13SdCard320x240 == nJpegImageCaptureMode)
                {
                    tmpStr = "1.3m";
                }
                else if ((int)DeviceCtrl.eJpegImageCaptureMode.Pixel3 == nJpegImageCaptureMode)
                {
                    tmpStr = "3m";
                }

                // Case-insensitive prefix test: a current "3M" with mode 3m gives 0 and returns,
                // while a current "1.3m" gives 2 for "3m", so the change goes ahead.
                if (0 == tempStr.IndexOf(tmpStr, StringComparison.CurrentCultureIgnoreCase))
                {
                    //フレーム切替(カメラ部：1.3M/3M)設定値と現在値が同じ場合
                    return 0;
                }
            }

            //フレーム切替を3Mにする場合に以下のチェックを行う
            if ((int)DeviceCtrl.eJpegImageCaptureMode.Pixel3 == nJpegImageCaptureMode)
            {
                //SD画像保存の可能性
                WebResult resulttcftpHtml = eq.HttpGet(@"/admin/setup_sdcard.html", ProtocolHttp.ResponseTypes.basic);
                // The 3M switch is checked against four camera pages in turn: SD card, timed FTP,
                // alarm FTP and system settings. The first conflict found returns 17.
                if (!eq.IsSuccess(resulttcftpHtml.StatusCode))
                {
                    throw new AdminConsoleException(resulttcftpHtml.StatusCode);
                }
                string webTcftpResult = resulttcftpHtml.ResponseString;
                tempStr = FindKeywordByHtmlText(webTcftpResult, "var giUseSd =");
                if (true == string.IsNullOrEmpty(tempStr))
                {
                    // A missing variable on any checked page stops the method with 16 and adds no
                    // CGI text.
                    return 16;
                }
                tempStr = tempStr.Replace(";", string.Empty);
                tempStr = tempStr.Replace("\"", string.Empty);
                int outRes = 0;
                // Semicolons and quotes are stripped first, e.g. "1"; becomes 1. A value that does
                // not parse leaves outRes at 0.
                int.TryParse(tempStr, out outRes);
                if ((int)DeviceCtrl.eSdFlag.UseSd == outRes)
                {
                    tempStr = FindKeywordByHtmlText(webTcftpResult, "var gsSdMode =");
                    if (true == string.IsNullOrEmpty(tempStr))
                    {
                        return 16;
                    }
                    //保存先は本体（SDカード）の場合のみエラーとする
                    if (0 <= tempStr.IndexOf("local", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The resolution is checked only when SD saving is on and the save mode
                        // text contains "local".
                        tempStr = FindKeywordByHtmlText(webTcftpResult, "var sResolution =");
                        if (true == string.IsNullOrEmpty(tempStr))
                        {
                            return 16;
                        }
                        tempStr = tempStr.Replace(";", string.Empty);
                        tempStr = tempStr.Replace("\"", string.Empty);
                        outRes = 0;
                        int.TryParse(tempStr, out outRes);
                        if ((int)DeviceCtrl.eResolution.res320_240 == outRes)
                        {
                            // A 320x240 resolution on the SD side conflicts with the 3M switch, so
                            // the method returns 17 and sends nothing.
                            return 17;
                        }
                    }
                }
                //SD TCFTP保存の可能性
                WebResult resMemoryHtml = eq.HttpGet(@"/admin/setup_tcftp.html", ProtocolHttp.ResponseTypes.basic);
                if (!eq.IsSuccess(resMemoryHtml.StatusCode))
                {
                    throw new AdminConsoleException(resMemoryHtml.StatusCode);
                }
                // The timed FTP page is checked whatever the SD result, as long as the SD check
                // did not return.
                webTcftpResult = resMemoryHtml.ResponseString;
                tempStr = FindKeywordByHtmlText(webTcftpResult, "var iTimerCtr =");
                if (true == string.IsNullOrEmpty(tempStr))
                {
                    return 16;
                }
                tempStr = tempStr.Replace(";", string.Empty);
                tempStr = tempStr.Replace("\"", string.Empty);
                outRes = 0;
                int.TryParse(tempStr, out outRes);
                if ((int)DeviceCtrl.eTcftpTimerFlag.UseTimer == outRes)
                {
                    tempStr = FindKeywordByHtmlText(webTcftpResult, "var iResolution =");
                    if (true == string.IsNullOrEmpty(tempStr))
                    {
                        return 16;
                    }
                    tempStr = tempStr.Replace(";", string.Empty);
                    tempStr = tempStr.Replace("\"", string.Empty);
                    outRes = 0;
                    int.TryParse(tempStr, out outRes);
                    if ((int)DeviceCtrl.eResolution.res320_240 == outRes)
                    {
                        return 17;
                    }
                }
                // The FTP alarm setting is read from the get_alarm CGI, not from an admin HTML
                // page.
                WebResult resAlarmHtml = eq.HttpGet(@"/cgi-bin/get_alarm", ProtocolHttp.ResponseTypes.basic);
                if (!eq.IsSuccess(resAlarmHtml.StatusCode))
                {
                    throw new AdminConsoleException(resAlarmHtml.StatusCode);
                }
                webTcftpResult = resAlarmHtml.ResponseString;
                tempStr = FindKeywordByHtmlText(webTcftpResult, "var iFtpAlarm =");
                if (true == string.IsNullOrEmpty(tempStr))
                {
                    return 16;
                }
                tempStr = tempStr.Replace(";", string.Empty);
                tempStr = tempStr.Replace("\"", string.Empty);
                outRes = 0;
                int.TryParse(tempStr, out outRes);
                if ((int)DeviceCtrl.eFtpMailFlag.UseFtpMail == outRes)
                {
                    tempStr = FindKeywordByHtmlText(webTcftpResult, "var sResolution =");
                    if (true == string.IsNullOrEmpty(tempStr))
                    {
                        return 16;
                    }
                    tempStr = tempStr.Replace(";", string.Empty);
                    tempStr = tempStr.Replace("\"", string.Empty);
                    outRes = 0;
                    int.TryParse(tempStr, out outRes);
                    if ((int)DeviceCtrl.eResolution.res320_240 == outRes)
                    {
                        return 17;

                    }
                }
                // The system page is checked last. With the error-save priority, any kind text
                // containing "jpeg" returns 17.
                WebResult resSystemHtml = eq.HttpGet(@"/admin/setup_system.html", ProtocolHttp.ResponseTypes.basic);
                if (!eq.IsSuccess(resSystemHtml.StatusCode))
                {
                    throw new AdminConsoleException(resSystemHtml.StatusCode);
                }
                webTcftpResult = resSystemHtml.ResponseString;
                tempStr = FindKeywordByHtmlText(webTcftpResult, "var sPriority =");
                if (true == string.IsNullOrEmpty(tempStr))
                {
                    return 16;
                }
                tempStr = tempStr.Replace(";", string.Empty);
                tempStr = tempStr.Replace("\"", string.Empty);
                outRes = 0;
                int.TryParse(tempStr, out outRes);
                if ((int)DeviceCtrl.eSetupFileSaveFlag.UseErrorSave == outRes)
                {
                    tempStr = FindKeywordByHtmlText(webTcftpResult, "var skind =");
                    if (true == string.IsNullOrEmpty(tempStr))
                    {
                        return 16;
                    }
                    // The match is a case-insensitive substring test, so "JPEG" and "jpeg_x" both
                    // match.
                    if (0 <= tempStr.IndexOf("jpeg", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return 17;
                    }

                }
            }
            //------------------------------------------
            //（基本パラメータ3）： JPEG解像度
            //------------------------------------------
            res = string.Empty;
            // The JPEG resolution CGI is always built with the fixed value 1, before the
            // capture-mode CGI.
            int _ret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegResolution, 1, ref res);

            if (0 != _ret)
                return (_ret);

            CGIText cgiText = new CGIText();

            cgiText.CGIName = this.GetCgiName((int)CamCtrl.eCamParamKinds.CamParmJpegResolution);
            cgiText.CGIParm = res;
            strCGITexts.Add(cgiText);

            //------------------------------------------
            //（映像系) フレーム切替
            //------------------------------------------
            res = string.Empty;
            // The capture-mode CGI carries the requested mode value. Both texts are added in this
            // order so the resolution is sent first.
            _ret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode, nJpegImageCaptureMode, ref res);
            if (0 != _ret)
                return (_ret);

            CGIText cgiText1 = new CGIText();

            cgiText1.CGIName = this.GetCgiName((int)CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode);
            cgiText1.CGIParm = res;
            strCGITexts.Add(cgiText1);
            // 0 here means both CGI texts were added.
            return 0;
        }

        /// <summary>
        /// 動体検知エリアのパラメータ作成
        /// </summary>
        /// <param name="deviceProperty">AC用カメラ設定情報</param>
        /// <param name="strCGITexts">送信結果</param>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Builds a single VMD area CGI text from up to iMax areas, their alarm states and one
            // sensitivity. Nothing is added when the property is not marked for upload or its flag
            // is false.
            PropCamera propCamera = (PropCamera)deviceProperty;

            //対象外
            if (false == propCamera.UploadTargetFlag[(int)DeviceCtrl.eCamProperty.VmdDetectArea])
            {
                return 0;
            }

            // The VmdDetectArea value is a bool. When it is false, no area parameters are sent at
            // all.
            bool bVal = (bool)propCamera.GetValue((int)DeviceCtrl.eCamProperty.VmdDetectArea);
            if (false == bVal)
            {
                return 0;
            }

            string res = null;
            int _ret;
            int i;

            int iMax = 0;

            //------------------------------------------
            //（動体検知パラメータ1) VMD検知範囲
            //------------------------------------------
            List<string> uploadSettingData = new List<string>();
            // iMax is read before the support check, and the alarm-state loop below reuses it even
            // when area positions are not supported.
            iMax = propCamera.GetMaximumPropertyItemCount((int)DeviceCtrl.eCamProperty.VmdDetectAreaPos);

            if (true == propCamera.IsSupportProperty(propCamera.ModelNo, (int)DeviceCtrl.eCamProperty.VmdDetectAreaPos))
            {
                res = null;
                if (0 < iMax)
                {
                    // Indexes are 1-based in the CGI and 0-based in the property, so area 1 is
                    // read from index 0.
                    for (i = 1; i < (iMax + 1); i++)
                    {
                        AlarmVmdArea area = (AlarmVmdArea)propCamera.GetValue((int)DeviceCtrl.eCamProperty.VmdDetectAreaPos, i - 1);
                        //エリアの設定値有
                        if (null != area)
                        {
                            // Each area with a value adds four parameters in a fixed order:
                            // upper-left X and Y, then bottom-right X and Y. The first failed
                            // conversion returns its code right away.
                            _ret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUlx,
                                DeviceCtrl.eValueKinds.eValNumeric, i, area.PosTopLeft.X, ref res);

                            if (0 != _ret)

                                return (_ret);

                            uploadSettingData.Add(res);

                            _ret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUly,
                                DeviceCtrl.eValueKinds.eValNumeric, i, area.PosTopLeft.Y, ref res);

                            if (0 != _ret)

                                return (_ret);
                            uploadSettingData.Add(res);

                            _ret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBrx,
                               DeviceCtrl.eValueKinds.eValNumeric, i, area.PosBottomRight.X, ref res);

                            if (0 != _ret)

                                return (_ret);
                            uploadSettingData.Add(res);

                            _ret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBry,
                               DeviceCtrl.eValueKinds.eValNumeric, i, area.PosBottomRight.Y, ref res);

                            if (0 != _ret)

                                return (_ret);
                            uploadSettingData.Add(res);

                        }

                    }

                }

            }

            //------------------------------------------
            //（動体検知パラメータ1) VMDアラームステータスパラメータ
            //------------------------------------------
            if (true == propCamera.IsSupportProperty(propCamera.ModelNo, (int)DeviceCtrl.eCamProperty.VmdAlarmStatus))
            {
                res = null;

                // States are sent as 1 for true and 0 for false. Areas with no stored value are
                // skipped.
                if (0 < iMax)
                {
                    for (i = 1; i < iMax + 1; i++)
                    {
                        object val1 = propCamera.GetValue((int)DeviceCtrl.eCamProperty.VmdAlarmStatus, i - 1);
                        if (null != val1)
                        {
                            _ret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdState,
                                DeviceCtrl.eValueKinds.eValNumeric, i, ((bool)val1) ? 1 : 0, ref res);

                            if (0 != _ret)

                                return (_ret);
                            uploadSettingData.Add(res);

                        }

                    }
                }

                //------------------------------------------
                //（動体検知パラメータ1) VMD検知感度
                //------------------------------------------
                if (true == propCamera.IsSupportProperty(propCamera.ModelNo, (int)DeviceCtrl.eCamProperty.VmdAlarmSens))
                {

                    // Only the sensitivity at index 0 is sent. It is read only inside the
                    // alarm-status block, so a model without alarm-state support sends no
                    // sensitivity.
                    object val2 = propCamera.GetValue((int)DeviceCtrl.eCamProperty.VmdAlarmSens, 0);
                    if (null != val2)
                    {
                        res = null;
                        _ret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive,
                            (int)val2, ref res);
                        if (0 != _ret)
                            return (_ret);
                        uploadSettingData.Add(res);

                    }
                }
            }
            // The text is added even when no parameter was collected, in which case it carries
            // whatever CombainCGIParms returns for an empty list.
            CGIText cgiText = new CGIText();
            cgiText.CGIName = this.GetCgiName((int)CamCtrl.eCamParamKinds.CamParmVmdDetectArea);
            cgiText.CGIParm = CombainCGIParms(uploadSettingData);

            strCGITexts.Add(cgiText);
            return 0;
        }
        #region private
        /// <summary>
        /// MpegのCGI設定値をH264用に切替える
        /// </summary>

        private void ChangeToMpegH264CGI()
        {

            //CGI名称テーブル
            m_CgiNameTable[(int)CamCtrl.eCamParamKinds.CamParmMpeg] = "set_h264";
            // The first and second stream CGI names become set_h264 and set_h264_2, and the upload
            // parameter formats below get the h264_ prefix, e.g. h264_quality={0}.
            m_CgiNameTable[(int)CamCtrl.eCamParamKinds.CamParmMpeg2] = "set_h264_2";

            //アップロード用CGIパラメータ名称テーブル
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = @"h264_rtsp_mode={0}";
            // Keys not listed here keep their base parameter formats.
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode2] = @"h264_rtsp_mode2={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] = @"h264_unimulti={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegQuality] = @"h264_quality={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegTransmit] = @"h264_transmit={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = @"h264_rtsp_mode={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegResolution] = @"h264_resolution={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegBandwidth] = @"h264_bandwidth={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegIvop] = @"h264_Ivop={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] = @"h264_unimulti={0}";
        }
        #endregion
    }
}
