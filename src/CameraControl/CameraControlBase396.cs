/*
 * Drives one camera model over HTTP CGI requests and FTP. Setting text is turned into queued CGI
 * requests that are sent in order, and the first failed request stops the sequence. The class also
 * downloads and uploads the setup file, reads raw camera-block bytes, and builds model-specific
 * CGI texts and value tables for the base class. Static key tables pair each setting-text key with
 * a CGI parameter name by index. Camera-block work is wrapped in cam_evr writes at address 0E26,
 * one before and one after, including on failure paths. FTP work opens the camera's FTP port when
 * needed and closes it again when it opened it itself.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Globalization;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// SW396型
    /// </summary>
    public class CameraControlBase396 : CamCtrlNP502
    {
        #region メンバ定義
        // パラメータ名とCGIパラメータキーの対応表 （comcsのセットアップ設定クラス参考）

        /// <summary>
        ///　カメラ機能設定CGIのパラメータ名
        /// </summary>
        private static string[] SET_CAMFUNC_396_TBL = { "PREHOME", "PREAUTO", "PRESELF", "PREIMHOLD", "ZOOM", "PTZDPMODE", "PTZTILT", "STABILIZER", "DIRECTION" };

        /// <summary>
        ///　カメラ機能設定CGIのオペレーションコード
        /// </summary>
        private static string[] SET_CAMFUNC_PARAM_396_TBL = { "hp", "atmode", "selfreturn", "imghold", "elzoom", "ptz_display", "tlimit", "stabilizer", "area_title_mode" };


        /// <summary>
        /// 簡易時刻設定CGIのパラメータ名
        /// </summary>
        private static string[] SET_BASIC_396_TBL = { "TIMEDISP", "OSDPOSI", "OSDSIZE", "OSDNAMEDISP", "OSDNAME", "BRIGHTNESSDISP", "UPSIDEDOWN" };

        /// <summary>
        ///　簡易時刻設定CGIのオペレーションコード
        /// </summary>
        private static string[] SET_BASIC_PARAM_396_TBL = { "time_display", "display_place", "display_size", "camid_display", "camid", "bright_disp", "upsidedown" };

        /// <summary>
        /// 基本設定CGIのパラメータ名
        /// </summary>
        private static string[] IMAGE_ADJUST_396_TBL = {"WHITEBAL","APERTURE","SENSITIVITY","BLC","ALCELC",
                                                        "MEGASD","SHUTTER","AGC","DNR","CHROMA","PEDESTAL",
                                                        "BW,","BWLEVEL","BWTIME","DARKCOMP","RVOL","BVOL",
                                                        "FACESD"};

        /// <summary>
        ///　基本設定CGIのオペレーションコード
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_396_TBL = {"whitebalance","sharpness","slowshutter","blc","alc_elc",
                                                              "sd","shutter","agc","dnr","chroma","pedestal",
                                                              "black_white","black_white_level","black_white_time",
                                                              "dark_revise","rvol","bvol","sd_face"};

        /// <summary>
        /// 基本設定CGIのパラメータ名2
        /// </summary>
        private static string[] IMAGE_ADJUST_396_TBL2 = { "CGI_IMAGE_ADJUST_MASKAREA" };

        /// <summary>
        ///　基本設定CGIのオペレーションコード2
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_396_TBL2 = { "mask=set&maskarea" };

        /// <summary>
        /// VMD検知領域設定CGIのパラメータ名
        /// </summary>
        private static string[] VMDAREA_396_TBL = { "VMDULX1", "VMDULY1","VMDBRX1", "VMDBRY1","VMDULX2",
                                                    "VMDULY2", "VMDBRX2", "VMDBRY2", "VMDULX3", "VMDULY3",
                                                    "VMDBRX3","VMDBRY3","VMDULX4","VMDULY4","VMDBRX4","VMDBRY4",
                                                    "VMDAREA", "VMDAREA2", "VMDAREA3", "VMDAREA4", "PRENO",
                                                    "VMDSTATUS1", "VMDSTATUS2", "VMDSTATUS3", "VMDSTATUS4",
                                                    "VMDSENSE", "VMDSENSE2", "VMDSENSE3", "VMDSENSE4",
                                                    "VMDLIGHTC"};


        /// <summary>
        /// VMD検知領域設定CGIのオペレーションコード
        /// </summary>
        private static string[] VMDAREA_PARAM_396_TBL = {"area1_ulx", "area1_uly", "area1_brx", "area1_bry",
                                                         "area2_ulx", "area2_uly", "area2_brx", "area2_bry",
                                                         "area3_ulx", "area3_uly", "area3_brx", "area3_bry",
                                                         "area4_ulx", "area4_uly", "area4_brx", "area4_bry",
                                                         "area1_th", "area2_th", "area3_th", "area4_th",
                                                         "preno=0",
                                                         "area1_state", "area2_state", "area3_state", "area4_state",
                                                         "area_sens", "area_sens2", "area_sens3", "area_sens4",
                                                         "suspend_ld"};

        /// <summary>
        /// ダウンロードするセットアップファイル名
        /// </summary>
        protected string CurrentSetupFile4 { get { return m_CurSetupFileName; } }

        /// <summary>
        /// セットアップファイルの格納フォルダー
        /// </summary>
        protected string SetupFolder;

        /// <summary>
        /// アップロードするセットアップファイル名
        /// </summary>
        protected string DefaultSetupFile;
        #endregion メンバ定義

        #region プロパティ
        /// <summary>
        /// 機種番号
        /// </summary>
        public override int ModelNo { get { return 92; } }

        /// <summary>
        /// セットアップファイル名
        /// </summary>
        public string CurSetupFileName { get { return CurrentSetupFile4; } }

        /// <summary>
        /// セットアップとファイルの一時保存先
        /// </summary>
        public string SetupFolerName { get { return SetupFolder; } }

        /// <summary>
        /// カメラのセットアップファイル名(ダウンロードしたもの。アップロードに使用する)
        /// </summary>
        public string NewSetupFileName { get { return DefaultSetupFile; } }
        #endregion プロパティ

        #region メソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CameraControlBase396()
        {
            // bSuccessInit stays false only if one of the assignments below throws; the finally
            // block then calls Dispose(true) before the exception leaves the constructor.
            bool bSuccessInit = false;
            try
            {
                // セットアップファイル名
                DefaultSetupFile = "iprosetup.dat";
                // SetupFolder is the FTP directory that UploadFTPInfo changes into (through
                // SetupFolerName) before uploading the file named by DefaultSetupFile (through
                // NewSetupFileName).
                SetupFolder = "C:\\";
                bSuccessInit = true;
            }
            finally
            {
                if (bSuccessInit == false) Dispose(true);
            }
        }

        /// <summary>
        /// セットアップファイルのダウンロード
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="strWinSavePath"></param>
        /// <returns></returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            // Sequence is CamEvr_HiOn, the download, then CamEvr_HiOff. If the first write fails
            // nothing else is sent and its code is returned. The file name comes from
            // CurrentSetupFile4, which reads the base field m_CurSetupFileName.
            int ret = CamEvr_HiOn(ipAddr);
            if (!DeviceCtrl.IsSuccess(ret))
            {
                return ret;
            }
            //読み込みファイル名
            string strFileName = CurrentSetupFile4;
            //ファイルのダウンロードは、ファイル名を変えて２つダウンロード
            //ファイルに保存する際に１つ目をファイル名称とし、２つ目はファイル名に".tmp"を付加して保存してください。
            ret = DownloadSetupFile_Multi(ipAddr, strWinSavePath, strFileName, false, 2);
            // DownloadSetupFile_Multi is asked for two files under the one name (count 2, flag
            // false). On failure CamEvr_HiOff is still sent so the flag at 0E26 is rewritten, but
            // its own result is ignored and the download error is returned.
            if (!DeviceCtrl.IsSuccess(ret))
            {
                CamEvr_HiOff(ipAddr);
                return ret;
            }

            ret = CamEvr_HiOff(ipAddr);
            // Once the download has succeeded, the closing write decides the result and its
            // success code becomes the return value. If that write fails, CamEvr_HiOff is tried a
            // second time, that result is ignored, and the first failure code is returned.
            if (!DeviceCtrl.IsSuccess(ret))
            {
                CamEvr_HiOff(ipAddr);
                return ret;
            }

            return ret;

        }

        /// <summary>
        ///　セットアップファイルのダウンロード
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="strWinSavePath"></param>
        /// <param name="strWinSaveFileName">保存するファイル名</param>
        /// <returns></returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            // Same sequence as the overload above, except the caller chooses the save name, which
            // is passed to DownloadSetupFile_Multi in place of CurrentSetupFile4. The failure
            // handling and the second CamEvr_HiOff attempt are identical.
            int ret = CamEvr_HiOn(ipAddr);
            if (!DeviceCtrl.IsSuccess(ret))
            {
                return ret;
            }

            //ファイルのダウンロードは、ファイル名を変えて２つダウンロード
            //ファイルに保存する際に１つ目をファイル名称とし、２つ目はファイル名に".tmp"を付加して保存してください。
            ret = DownloadSetupFile_Multi(ipAddr, strWinSavePath, strWinSaveFileName, false, 2);
            if (!DeviceCtrl.IsSuccess(ret))
            {
                CamEvr_HiOff(ipAddr);
                return ret;
            }

            ret = CamEvr_HiOff(ipAddr);
            if (!DeviceCtrl.IsSuccess(ret))
            {
                CamEvr_HiOff(ipAddr);
                return ret;
            }

            return ret;

        }


        /// <summary>
        /// 付加情報取得1のアップロード
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="strSetData"></param>
        /// <returns></returns>
        /// V4.2
        public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
        {
            // Sends setting text 1 to the camera: CamEvr_HiOn, conversion to CGI requests by
            // Setdata1ParamToUpload, then each request in list order. Every outcome ends up in
            // ret. An AdminConsoleException supplies its own code, and any other exception maps to
            // RET_ERR_SETTING_DATA with RET_ERR_EXCEPTION. The finally block writes CamEvr_HiOff
            // only when the opening write succeeded.
            int ret = DeviceCtrl.RET_NG;
            // debugFlg is constant true, so the comparisons with it in the finally blocks of this
            // class simply test DeviceCtrl.IsSuccess(ret) to choose the OK or NG log text.
            bool debugFlg = true;

            // CGIパラメータの配列
            int[] iCGIhttpMethod = null;
            string[] strCGIName = null;
            string[] strCGIParm = null;

            ProtocolHttp aHttp = null;
            WebResult httpRes = null;
            AdminConsoleException eAdm = null;
            Exception eException = null;
            string strText = string.Empty;

            // nowTime and the finally block only feed the elapsed-seconds line written to Debug
            // output; the same pattern recurs in every method here and never affects the result.
            DateTime nowTime = DateTime.Now;
            bool bHiOn = false;
            try
            {
                // EEPROM HiアドレスアクセスフラグをON
                ret = CamEvr_HiOn(ipAddr);
                if (!DeviceCtrl.IsSuccess(ret))
                {
                    throw new AdminConsoleException(ret);
                }
                // Set only after the flag write succeeded, so a failed CamEvr_HiOn is not followed
                // by a CamEvr_HiOff in finally.
                bHiOn = true;

                // CGIパラメータに変換
                ret = Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
                // With the converter in this class, success always leaves the three arrays filled
                // and of equal length, because the VMD group always contributes the fixed preno=0
                // entry. A conversion error code is rethrown so the finally block still restores
                // the flag.
                if (!DeviceCtrl.IsSuccess(ret))
                {
                    throw new AdminConsoleException(ret);
                }

                string pass = this.m_strAdminPassword;
                string user = this.m_strAdminUserName;
                int iHttpPortNo = this.m_nHttpPortNo;
                // One ProtocolHttp, built from the stored admin credentials and HTTP port, is
                // reused for every request in the list.
                aHttp = new ProtocolHttp(ipAddr, iHttpPortNo, user, pass);
                int imax = strCGIName.Length;
                // Requests run strictly in list order and the first failure returns immediately.
                // That return happens inside try, so the finally block still sends CamEvr_HiOff.
                // The returned value is fixed before finally runs.
                for (int i = 0; i < imax; i++)
                {
                    // CGIの実行
                    if (1 == iCGIhttpMethod[i])
                    {
                        // Method code 1 is sent as a POST with the parameter string as the body;
                        // any other code goes out as a GET with the parameters appended after a
                        // question mark. The converter in this class only queues code 1.
                        int httpStatus = -1;
                        strText = string.Empty;
                        ret = aHttp.HttpPost(strCGIName[i], string.Empty, strCGIParm[i], ref httpStatus, ref strText);
                        if (!aHttp.IsSuccess(ret))
                        {
                            AcCommon.SharedInstance.AppLog.Write(String.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", aHttp.UriText, strCGIName[i], strCGIParm[i], httpStatus, strText, aHttp.LastOsError));
                            // The request, HTTP status and response text are logged first. The
                            // transport result ret then becomes the detail part of the returned
                            // code, with RET_ERR_SETTING_DATA as the main part.
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_SETTING_DATA, ret);
                        }
                    }
                    else
                    {
                        // For GET, the status code in the WebResult both decides success and
                        // becomes the detail of the returned error.
                        string strUri = string.Format("{0}?{1}", strCGIName[i], strCGIParm[i]);
                        httpRes = aHttp.HttpGet(strUri, ProtocolHttp.ResponseTypes.ResponseStrings);
                        if (!aHttp.IsSuccess(httpRes.StatusCode))
                        {
                            AcCommon.SharedInstance.AppLog.Write(String.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", aHttp.UriText, strCGIName[i], strCGIParm[i], httpRes.StatusCode, httpRes.ResponseString, aHttp.LastOsError));
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_SETTING_DATA, httpRes.StatusCode);
                        }
                    }
                }

                // Reached only when every queued request succeeded.
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_SUCCESS, DeviceCtrl.RET_SUCCESS);
            }
            catch (AdminConsoleException e)
            {
                eAdm = e;
                WriteAppLog(eAdm);
                ret = eAdm.ErrorCode;
            }
            catch (Exception e)
            {
                eException = e;
                WriteAppLog(eException);
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_SETTING_DATA, DeviceCtrl.RET_ERR_EXCEPTION);
            }
            finally
            {
                // EEPROM HiアドレスアクセスフラグをOFF
                if (bHiOn) CamEvr_HiOff(ipAddr);

                string resultStr;
                if (debugFlg == DeviceCtrl.IsSuccess(ret))
                    resultStr = "OK";
                else
                    resultStr = "NG";

                TimeSpan timeSpan = DateTime.Now - nowTime;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}", timeSpan.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), resultStr));
            }

            return (ret);

        }

        /// <summary>
        /// カメラのFTP設定行情報アップロード
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="getsyscfgData"></param>
        /// <param name="strFileDataAll"></param>
        /// <param name="camNwInfo"></param>
        /// <returns></returns>
        /// V4.2
        public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            // Uploads the setup file to the camera by FTP and waits for the camera to come back.
            // The steps are: stage the bytes in a per-address folder under the application data
            // path, make sure FTP is reachable, connect, change to SetupFolerName, upload as
            // NewSetupFileName, then call WaitForReboot. The staged file is removed in finally
            // whatever happened.
            int ret = DeviceCtrl.RET_NG;
            bool debugFlg = true;

            ProtocolFtpExt aExtFtp = null;
            string writeDataPath = string.Empty;
            string upSetupFilePath = string.Empty;

            int iHttpPortNo = this.m_nHttpPortNo;
            string user = this.m_strAdminUserName;
            string pass = this.m_strAdminPassword;
            // This HTTP client is only used for the network-info download and for opening or
            // closing the FTP port; file transfer goes through ProtocolFtpExt.
            ProtocolHttp aHttp = new ProtocolHttp(ipAddr, iHttpPortNo, user, pass);

            upSetupFilePath = string.Empty;

            AdminConsoleException eAdm = null;
            Exception eException = null;

            // ctrlNetworkFlg records that this method fetched the network info itself. Only then
            // may finally close the FTP port, so on the normal path a camNwInfo supplied by the
            // caller leaves port handling to the caller.
            bool ctrlNetworkFlg = false;
            bool bclose = false;

            DateTime nowTime = DateTime.Now;
            try
            {
                // The staging folder is DataPath followed by a backslash and the text form of the
                // camera address. It is created when missing, so each camera gets its own folder.
                writeDataPath = String.Format(AcCommon.SharedInstance.DataPath + "\\" + ConvertIp.ToString(ipAddr.GetAddressBytes()));

                if (!Directory.Exists(writeDataPath))
                {
                    Directory.CreateDirectory(writeDataPath);
                }

                String wfps;
                wfps = String.Format("\\" + NewSetupFileName);
                upSetupFilePath = writeDataPath + wfps;

                // getsyscfgData is written only when no file exists at the path; an existing file
                // there is uploaded as it is. A null array yields an empty file. Bytes are written
                // one at a time through a FileStream that is closed before the upload.
                if (!File.Exists(upSetupFilePath))
                {
                    FileStream fs = new FileStream(upSetupFilePath, FileMode.Create, FileAccess.ReadWrite);
                    if (null != getsyscfgData)
                    {
                        for (int i = 0; i < getsyscfgData.Length; ++i)
                        {
                            fs.WriteByte(getsyscfgData[i]);
                        }
                    }
                    fs.Close();
                }

                // When the caller gives no network info it is downloaded here; if it reports FTP
                // as not accessible, the FTP port is opened first. Either failure aborts with its
                // own main code before any FTP connection is tried.
                if (null == camNwInfo)
                {
                    // ネットワーク情報ダウンロード
                    ctrlNetworkFlg = true;
                    camNwInfo = new CamNetworkInfo();
                    ret = camNwInfo.DownloadNetworkInfo(aHttp);
                    if (!DeviceCtrl.IsSuccess(ret))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_DOWNLOAD_INFO_FTP, ret));
                    }

                    // フレームグラバーから覗きアクセスされていて、iデータで上書きされることを防ぐため、現在の設定値がOFFの場合もいったん停止する
                    if (camNwInfo.CanAccessFtp == false)
                    {
                        ret = OpenPort(DeviceCtrl.UriSchemes.Ftp, aHttp, string.Empty);
                        if (!DeviceCtrl.IsSuccess(ret))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_SEND_CMD, ret));
                        }
                    }
                }

                //FTP開始
                aExtFtp = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);
                // Connects with the base-class FTP port and admin credentials; a failed connect
                // aborts with RET_ERR_CONNECT_FTP and the transport code as detail.
                ret = aExtFtp.Connect();
                if (!aExtFtp.IsSuccess(ret))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_CONNECT_FTP, ret));
                }

                // stas holds reply 550, the one failure the directory change may return without
                // aborting. Any other failure code ends the upload with RET_ERR_INVALID_DIRECTORY.
                int[] stas = new int[1];
                stas[0] = 550;

                // フォルダー確認
                ret = aExtFtp.ChangeDirectory(SetupFolerName);
                if (!aExtFtp.IsSuccess(ret))
                {
                    if (stas[0] != ret)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_INVALID_DIRECTORY, ret));
                    }
                    // "550", "550 '/'nn: 既存のファイルやディレクトリは作成できません" は、ファイルが無いので作成するフォルダーがあるので大丈夫なので継続する。
                    aExtFtp.Disconnect();
                }

                // 設定ファイルアップロード
                ret = aExtFtp.UploadFile(upSetupFilePath, NewSetupFileName);

                // On a failed upload the method logs the address and code, disconnects, and closes
                // the FTP port when camNwInfo says FTP was not accessible, which also applies to
                // caller-supplied info. It then returns RET_ERR_UPLOAD_FTP_SETUP_FILE, and finally
                // still runs for cleanup and file deletion.
                if (!aExtFtp.IsSuccess(ret))
                {
                    AcCommon.SharedInstance.AppLog.Write(String.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}", ConvertIp.ToString(ipAddr.GetAddressBytes()), ret));
                    aExtFtp.Disconnect();
                    if (!camNwInfo.CanAccessFtp)
                    {
                        ClosePort(DeviceCtrl.UriSchemes.Ftp, aHttp, string.Empty);
                    }
                    return DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_UPLOAD_FTP_SETUP_FILE, ret);
                }

                aExtFtp.Disconnect();

                // Uses this class's WaitForReboot: up to 60 one-second pauses that m_IsAbort can
                // cut short, then the base wait. Its return value is not checked, so the method
                // reports success once the upload itself succeeded.
                WaitForReboot();

                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_SUCCESS, DeviceCtrl.RET_SUCCESS);
            }
            catch (AdminConsoleException e)
            {
                eAdm = e;
                WriteAppLog(eAdm);
                ret = eAdm.ErrorCode;
            }
            catch (Exception e)
            {
                eException = e;
                WriteAppLog(eException);

                // Any unexpected exception, such as a file I/O error while staging, maps to
                // RET_ERR_SETTING_DATA with RET_ERR_EXCEPTION as detail.
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_SETTING_DATA, DeviceCtrl.RET_ERR_EXCEPTION);

            }
            finally
            {
                // FTP切断
                if ((null != aExtFtp) && (true == aExtFtp.IsConnected))
                {
                    // Disconnects only a session that is still open, so paths that already
                    // disconnected are not disconnected twice.
                    aExtFtp.Disconnect();
                }

                // ネットワーク情報を取得し、自身で止めていたらポートを戻す
                if ((true == ctrlNetworkFlg) && (null != camNwInfo) && (camNwInfo.CanAccessFtp == false))
                {
                    // The port is closed only if element 1 of m_OpenedPortStateArry is true; this
                    // method reads that flag but does not set it. A failed close replaces ret with
                    // main code 5012 and the HTTP result. On the early return after a failed
                    // upload the value is already fixed, so that replacement does not reach the
                    // caller.
                    bclose = m_OpenedPortStateArry[1];

                    if (bclose == true)
                    {
                        int httpStatus = ClosePort(DeviceCtrl.UriSchemes.Ftp, aHttp, string.Empty);
                        if (!DeviceCtrl.IsSuccess(httpStatus))
                        {
                            ret = DeviceCtrl.MakeDllRetCode(5012, httpStatus);
                        }
                    }
                }

                // ファイル削除。
                if (!string.IsNullOrEmpty(upSetupFilePath) && File.Exists(upSetupFilePath))
                {
                    // The temporary file is removed on every exit path, and its per-IP folder
                    // when nothing else is left in it.
                    File.Delete(upSetupFilePath);
                    if (Directory.Exists(writeDataPath) && (Directory.GetFileSystemEntries(writeDataPath).Length == 0)) { Directory.Delete(writeDataPath); }
                }

                string resultStr;
                if (debugFlg == DeviceCtrl.IsSuccess(ret))
                    resultStr = "OK";
                else
                    resultStr = "NG";

                TimeSpan timeSpan = DateTime.Now - nowTime;
                Debug.WriteLine(string.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}", timeSpan.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), resultStr));
            }

            return (ret);

        }

        /// <summary>
        /// 付加情報取得2のアップロード
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="strSetData"></param>
        /// <param name="camNwInfo"></param>
        /// <returns></returns>
        public override int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
            // Sends setting text 2. Setdata2ParamToUpload queues at most a bandwidth request and a
            // speed request, and they are sent in order. Unlike UploadSetdata1, no camera-block
            // flag is written. A request marked in breboot is followed by WaitForReboot before the
            // next one is sent.
            int ret = DeviceCtrl.RET_NG;

            // CGIパラメータの配列
            int[] iCGIhttpMethod = null;
            string[] strCGIName = null;
            string[] strCGIParm = null;
            bool[] breboot = null;

            ProtocolHttp aHttp = null;
            WebResult httpRes = null;
            AdminConsoleException eAdm = null;
            Exception eException = null;
            string strText = string.Empty;

            DateTime nowTime = DateTime.Now;
            try
            {
                // CGIパラメータに変換
                ret = Setdata2ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm, ref breboot, camNwInfo);

                if (!DeviceCtrl.IsSuccess(ret))
                {
                    throw new AdminConsoleException(ret);
                }
                else
                {
                    // When nothing was queued the arrays stay null, so this returns success
                    // without creating an HTTP client; without this check strCGIName.Length below
                    // would throw.
                    if ((null == strCGIName || strCGIName.Length == 0) && (null == strCGIParm || strCGIParm.Length == 0))
                    {
                        ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_SUCCESS, DeviceCtrl.RET_SUCCESS);
                        return ret;
                    }
                }

                string pass = this.m_strAdminPassword;
                string user = this.m_strAdminUserName;
                int iHttpPortNo = this.m_nHttpPortNo;
                aHttp = new ProtocolHttp(ipAddr, iHttpPortNo, user, pass);
                // The loop indexes breboot alongside the other three arrays; the converter fills
                // all four lists together, so they have the same length.
                int imax = strCGIName.Length;
                for (int i = 0; i < imax; i++)
                {
                    // CGIの実行
                    if (1 == iCGIhttpMethod[i])
                    {
                        int httpStatus = -1;
                        strText = string.Empty;
                        ret = aHttp.HttpPost(strCGIName[i], string.Empty, strCGIParm[i], ref httpStatus, ref strText);
                        if (!aHttp.IsSuccess(ret))
                        {
                            AcCommon.SharedInstance.AppLog.Write(String.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", aHttp.UriText, strCGIName[i], strCGIParm[i], httpStatus, strText, aHttp.LastOsError));
                            // A failed request returns immediately, so later entries, such as a
                            // speed change queued after the bandwidth, are not sent.
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_SETTING_DATA, ret);
                        }
                        // ポートの開閉設定を行ったら、OPENの場合は待ち
                        if (breboot[i] == true) WaitForReboot();
                    }
                    else
                    {
                        string strUri = string.Format("{0}?{1}", strCGIName[i], strCGIParm[i]);
                        httpRes = aHttp.HttpGet(strUri, ProtocolHttp.ResponseTypes.ResponseStrings);
                        if (!aHttp.IsSuccess(httpRes.StatusCode))
                        {
                            AcCommon.SharedInstance.AppLog.Write(String.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", aHttp.UriText, strCGIName[i], strCGIParm[i], httpRes.StatusCode, httpRes.ResponseString, aHttp.LastOsError));
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_SETTING_DATA, httpRes.StatusCode);
                        }
                        // ポートの開閉設定を行ったら、OPENの場合は待ち
                        if (breboot[i] == true) WaitForReboot();
                    }
                }

                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_SUCCESS, DeviceCtrl.RET_SUCCESS);
            }
            catch (AdminConsoleException e)
            {
                eAdm = e;
                WriteAppLog(eAdm);
                ret = eAdm.ErrorCode;
            }
            catch (Exception e)
            {
                eException = e;
                WriteAppLog(eException);
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_SETTING_DATA, DeviceCtrl.RET_ERR_EXCEPTION);

            }
            finally
            {
                string resultStr;
                if (true == DeviceCtrl.IsSuccess(ret))
                    resultStr = "OK";
                else
                    resultStr = "NG";

                TimeSpan timeSpan = DateTime.Now - nowTime;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}", timeSpan.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), resultStr));
            }

            return (ret);

        }
        /// <summary>
        /// 付加情報取得3のアップロード
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="strSetData"></param>
        /// <param name="camNwInfo"></param>
        /// <returns></returns>
        public override int UploadSetdata3(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo, long mergeFlg)
        {
            // Setting text 3 has no model-specific handling; the base implementation does all the
            // work.
            return base.UploadSetdata3(ipAddr, strSetData, camNwInfo, mergeFlg);
        }

        /// <summary>
        /// Adds a fixed, blocking 60-second sleep before the base wait. The sleep does not look at
        /// m_IsAbort, unlike WaitForReboot below, so a cancel request cannot shorten it.
        /// </summary>
        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            //快適プライバシーゾーンカメラの場合はリブートマージンを60秒にしているのでここで追加60秒待つ
            System.Threading.Thread.Sleep(60000);

            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }

        /// <summary>
        /// Polls m_IsAbort once per second for 60 rounds before handing over to the base wait. An
        /// abort returns at once with main code RET_SUCCESS and detail RET_ERR_COMMAND_CANCEL, and
        /// the base wait is skipped.
        /// </summary>
        protected override int WaitForReboot()
        {
            bool debug = true;

            int count = 0;

            do
            {
                // m_IsAbort is compared with the constant true. The check comes before each sleep,
                // so an abort set during a sleep is seen at most about one second later.
                if (m_IsAbort == debug)
                {
                    Debug.WriteLine("再起動待ち中断(i-PROカメラ:SW396)");
                    return DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_SUCCESS, DeviceCtrl.RET_ERR_COMMAND_CANCEL);
                }

                Thread.Sleep(1000);

                count++;
            } while (count < 60);

            // After the full 60 rounds, about one minute, the base-class wait runs and its result
            // is returned.
            return (base.WaitForReboot());
        }

        protected override void CreateCgiParameterNameTable()
        {
            base.CreateCgiParameterNameTable();
        }

        protected override void CreateUploadCgiSequence()
        {
            base.CreateUploadCgiSequence();
        }

        /// <summary>
        /// Downloads the camera's system configuration file by FTP into strWinSavePath, naming it
        /// strWinSaveFileName plus .dat. Port handling mirrors UploadFTPInfo: network info is
        /// fetched only when camNwInfo is null, and the FTP port is opened when that info reports
        /// FTP as not accessible. Finally closes the port under the same conditions.
        /// </summary>
        protected override int GetFTPInfo(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo)
        {
            int ret = DeviceCtrl.RET_NG;

            ProtocolFtpExt aExtFtp = null;

            LogInfoFtp loginfo = null;

            int[] stas = null;

            int iHttpPortNo = this.m_nHttpPortNo;
            string user = this.m_strAdminUserName;
            string pass = this.m_strAdminPassword;
            ProtocolHttp aHttp = new ProtocolHttp(ipAddr, iHttpPortNo, user, pass);

            AdminConsoleException eAdm = null;
            Exception eException = null;
            bool ctrlNetworkFlg = false;
            bool bclose = false;

            DateTime nowTime = DateTime.Now;
            try
            {
                // 設定ファイルFTP格納先情報格納
                // システム設定
                loginfo = new LogInfoFtp(LogInfoFtp.UnitTypes.File, "C:\\", ".", "system.cfg", "C_Drive");

                // データ格納先チェック、なかったら作成
                if (!Directory.Exists(strWinSavePath))
                {
                    // The local save folder is created on demand, so a missing strWinSavePath is
                    // not an error. A path that cannot be created throws and ends in the generic
                    // branch with RET_ERR_GETDATA_FROM_DEVICE.
                    Directory.CreateDirectory(strWinSavePath);
                }

                if (null == camNwInfo)
                {
                    // ネットワーク情報ダウンロード
                    ctrlNetworkFlg = true;
                    camNwInfo = new CamNetworkInfo();
                    ret = camNwInfo.DownloadNetworkInfo(aHttp);
                    if (!DeviceCtrl.IsSuccess(ret))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_DOWNLOAD_INFO_FTP, ret));
                    }

                    // フレームグラバーから覗きアクセスされていて、iデータで上書きされることを防ぐため、現在の設定値がOFFの場合もいったん停止する
                    if (camNwInfo.CanAccessFtp == false)
                    {
                        ret = OpenPort(DeviceCtrl.UriSchemes.Ftp, aHttp, string.Empty);
                        if (!DeviceCtrl.IsSuccess(ret))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_SEND_CMD, ret));
                        }
                    }
                }

                // パスワード認証でFTPサーバに接続する
                aExtFtp = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);
                ret = aExtFtp.Connect();
                if (!aExtFtp.IsSuccess(ret))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_CONNECT_FTP, ret));
                }

                //550 正常（サーバーが見つからない対策）
                stas = new int[1];
                // Here 550 is accepted both as the direct result of the directory change and as
                // the detail code of a folder download failure.
                stas[0] = 550;

                // フォルダー確認
                if (!string.IsNullOrEmpty(loginfo.DriveName) && (loginfo.DriveName != "."))
                {
                    // The directory change is skipped when DriveName is empty or a single dot,
                    // leaving the session in its login directory.
                    ret = aExtFtp.ChangeDirectory(loginfo.DriveName);
                    if (!aExtFtp.IsSuccess(ret))
                    {
                        if (stas[0] != ret)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_INVALID_DIRECTORY, ret));
                        }
                        // "550", "550 '/'nn: 既存のファイルやディレクトリは作成できません" は、ファイルが無いので作成するフォルダーがあるので大丈夫なので継続する。
                        aExtFtp.Disconnect();
                    }
                }

                // ファイル／フォルダー群をロード
                if (LogInfoFtp.UnitTypes.Folder == loginfo.UnitType)
                {
                    // Folder mode copies a remote folder into a subfolder named SaveFolderName
                    // under strWinSavePath. A failure whose detail is 550 is ignored; any other is
                    // rethrown with its code unchanged.
                    ret = DownloadFtpFolder(aExtFtp, loginfo.FolderName, Path.Combine(strWinSavePath, loginfo.SaveFolderName), stas);
                    if (!DeviceCtrl.IsSuccess(ret))
                    {
                        if (stas[0] != DeviceCtrl.GetDllErrDetail(ret))
                        {
                            throw new AdminConsoleException(ret);
                        }
                    }
                }
                else
                {
                    //    ロード（ファイル名、ロード先） 
                    string strFileName = string.Format("{0}", loginfo.FileName);
                    // File mode saves the remote FileName locally as strWinSaveFileName plus .dat;
                    // for example, a save name of cam1 gives cam1.dat in strWinSavePath. A result
                    // whose detail is 550 is ignored, so a missing remote file still ends in
                    // success.
                    string strReadFileName = string.Format("{0}.dat", strWinSaveFileName);
                    ret = aExtFtp.DownloadFile(strFileName, Path.Combine(strWinSavePath, strReadFileName));
                    if (!aExtFtp.IsSuccess(ret) && (DeviceCtrl.GetDllErrDetail(ret) != 550))
                    {
                        throw new AdminConsoleException(ret);
                    }
                }
                // ダウンロードを終了する
                aExtFtp.Disconnect();

                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_SUCCESS, DeviceCtrl.RET_SUCCESS);
            }
            catch (AdminConsoleException e)
            {
                eAdm = e;
                WriteAppLog(eAdm);
                ret = eAdm.ErrorCode;
            }
            catch (Exception e)
            {
                eException = e;
                WriteAppLog(eException);

                // Unlike the upload paths, unexpected exceptions here map to
                // RET_ERR_GETDATA_FROM_DEVICE.
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_GETDATA_FROM_DEVICE, DeviceCtrl.RET_ERR_EXCEPTION);
            }
            finally
            {
                // FTP切断
                if ((null != aExtFtp) && (true == aExtFtp.IsConnected))
                {
                    aExtFtp.Disconnect();
                }

                // ネットワーク情報を取得し、自身で止めていたらポートを戻す
                if ((true == ctrlNetworkFlg) && (null != camNwInfo) && (camNwInfo.CanAccessFtp == false))
                {
                    // Same close rule as in UploadFTPInfo: element 1 of m_OpenedPortStateArry must
                    // be true, and a failed close overrides the result with main code 5012.
                    bclose = m_OpenedPortStateArry[1];
                    if (bclose == true)
                    {
                        int httpStatus = ClosePort(DeviceCtrl.UriSchemes.Ftp, aHttp, string.Empty);
                        if (!DeviceCtrl.IsSuccess(httpStatus))
                        {
                            ret = DeviceCtrl.MakeDllRetCode(5012, httpStatus);
                        }
                    }
                }

                string resultStr;
                if (true == DeviceCtrl.IsSuccess(ret))
                    resultStr = "OK";
                else
                    resultStr = "NG";

                TimeSpan timeSpan = DateTime.Now - nowTime;
                Debug.WriteLine(string.Format("【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}", timeSpan.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), resultStr));
            }

            return (ret);

        }

        /// <summary>
        /// 付加情報取得2のマスク値データ取得
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="resData"></param>
        /// <returns></returns>
        protected override int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData)
        {
            // Appends the camera's current mask area to resData as one more line of setting text.
            // It sends image_adjust with mask=start and takes the text between var sMaskArea= and
            // the next semicolon. It prefixes that text with the CGI_IMAGE_ADJUST_MASKAREA key and
            // a comma and appends its UTF-8 bytes after the existing contents.
            int ret = DeviceCtrl.RET_NG;
            bool debugFlg = true;

            WebResult httpRes = null;
            AdminConsoleException eAdm = null;
            Exception eException = null;
            DateTime nowTime = DateTime.Now;
            try
            {
                int iHttpPortNo = this.m_nHttpPortNo;
                string user = this.m_strAdminUserName;
                string pass = this.m_strAdminPassword;
                ProtocolHttp aHttp = new ProtocolHttp(ipAddr, iHttpPortNo, user, pass);

                //　カメラから文字情報とファイルを取り出す
                httpRes = aHttp.HttpGet("/cgi-bin/image_adjust?mask=start", ProtocolHttp.ResponseTypes.ResponseStrings);

                if (!aHttp.IsSuccess(httpRes.StatusCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_GETDATA_FROM_DEVICE, httpRes.StatusCode));
                }

                string strResponse = string.Copy(httpRes.ResponseString);

                int i = 0;
                Encoding myEncode = System.Text.Encoding.UTF8;

                // 最初に各カテゴリの名前だけ持ったデータを作成
                i = strResponse.IndexOf("var sMaskArea=", 0);

                // 14 is the length of var sMaskArea=, so st points at the first character after
                // the equals sign. A missing semicolon after st makes size negative, Substring
                // throws, and the generic branch returns RET_ERR_GETDATA_FROM_DEVICE.
                int st = i + 14;
                int size = strResponse.IndexOf(";", st) - st;
                string data = strResponse.Substring(st, size);
                // The key prefixed here is the same name that Setdata1ParamToUpload searches for
                // in its mask-area group.
                string data2 = "CGI_IMAGE_ADJUST_MASKAREA," + data;

                byte[] reqCgi;

                reqCgi = new byte[myEncode.GetByteCount(data2)];
                reqCgi = myEncode.GetBytes(data2);

                // resData must not be null, because its Length is read here; a null array ends in
                // the generic exception branch. The new array holds the old bytes first and the
                // mask text after them, and it replaces resData through the ref parameter.
                byte[] resbyte = new byte[resData.Length + reqCgi.Length];

                for (i = 0; i < resData.Length; ++i)
                {
                    resbyte[i] = resData[i];
                }

                for (int n = 0; n < reqCgi.Length; ++n)
                {
                    resbyte[resData.Length + n] = reqCgi[n];
                }

                resData = resbyte;

                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_SUCCESS, DeviceCtrl.RET_SUCCESS);
            }
            catch (AdminConsoleException e)
            {
                eAdm = e;
                WriteAppLog(eAdm);
                ret = eAdm.ErrorCode;
            }
            catch (Exception e)
            {
                eException = e;
                WriteAppLog(eException);
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_GETDATA_FROM_DEVICE, DeviceCtrl.RET_ERR_EXCEPTION);
            }
            finally
            {
                string resultStr;
                if (debugFlg == DeviceCtrl.IsSuccess(ret))
                    resultStr = "OK";
                else
                    resultStr = "NG";

                TimeSpan timeSpan = DateTime.Now - nowTime;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}", timeSpan.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), resultStr));
            }

            return (ret);

        }

        /// <summary>
        /// 付加情報取得1/2で個別設定しているカメラ部データを取得
        /// 取得対象は設定ファイルのカメラ切り替え部全般
        /// 前提処理：　なし
        /// 取得対象： 設定ファイルのカメラ切り替え部全般情報
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="numData"></param>
        /// <param name="addData"></param>
        /// <param name="sizeData"></param>
        /// <param name="resData"></param>
        /// <returns></returns>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            // Reads one block of camera memory per call, selected by m_GetCamEvrProcCnt, which
            // this method reads but never changes. While the count is below 736 it fetches the
            // address and size for that step from PropCameraSW396, reads the block with cam_evr
            // mode=re, and fills the four ref arrays. Once the count reaches 736 it returns
            // success with the arrays untouched.
            int ret = DeviceCtrl.RET_NG;
            bool debugFlg = true;

            int i = 0;              //カウンタ
            string strResponse;
            int st = 0;             //最初の文字列のスタート位置  
            int size = 0;           //最初の文字列のサイズ
            byte[] tmpByte;         //カメラ切り替え全般のバイナリ情報格納用
            string valData;         //取得した文字列

            WebResult httpRes = null;

            AdminConsoleException eAdm = null;
            Exception eException = null;

            DateTime nowTime = DateTime.Now;
            try
            {
                ProtocolHttp aHttp = new ProtocolHttp(ipAddr, this.HttpPortNo, this.AdminUserName, this.AdminPassword);

                // m_GetCamEvrProcFlg is set true for every in-range step and cleared only in the
                // else branch. It therefore stays true until a call arrives with a count of 736 or
                // more.
                if ((736 > m_GetCamEvrProcCnt))
                {
                    m_GetCamEvrProcFlg = true;
                    // バイナリ情報を取り出す。
                    PropCameraSW396 camSet = new PropCameraSW396();

                    string aadd = null;
                    string ssiz = null;

                    // CGIで渡すデータを取り出す
                    if (!camSet.CamEvrAddrSizeGet(m_GetCamEvrProcCnt, ref aadd, ref ssiz))
                    {
                        // A step that PropCameraSW396 cannot map fails with the step number itself
                        // as the detail code.
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_GETDATA_FROM_DEVICE, m_GetCamEvrProcCnt));
                    }

                    // URIの作成
                    string strNewUri = string.Format("/cgi-bin/cam_evr?mode=re&add={0}&size={1}", aadd, ssiz);

                    //　カメラから文字情報とファイルを取り出す
                    httpRes = aHttp.HttpGet(strNewUri, ProtocolHttp.ResponseTypes.ResponseStrings);

                    if (!aHttp.IsSuccess(httpRes.StatusCode))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_GETDATA_FROM_DEVICE, httpRes.StatusCode));
                    }

                    // 取得したデータを数値化する
                    strResponse = string.Copy(httpRes.ResponseString);
                    i = 0;

                    Encoding myEncode = System.Text.Encoding.UTF8;

                    //アドレス部を格納
                    i = strResponse.IndexOf("var sAddress", 0);

                    // The sAddress value starts NUMVAL_LENGTH_16 characters after the start of its
                    // marker and ends at the next double quote. The hex text is parsed as Int16
                    // and cast to ushort, so up to four hex digits fit. More digits cause an
                    // OverflowException that ends in the generic branch.
                    st = i + DeviceCtrl.NUMVAL_LENGTH_16;
                    size = strResponse.IndexOf("\"", st) - st;

                    valData = strResponse.Substring(st, size);

                    tmpByte = System.BitConverter.GetBytes((ushort)Int16.Parse(valData, NumberStyles.AllowHexSpecifier));

                    // カメラ切り替え部に合わせてリトルエンディアンに対応
                    byte[] tmpAddData = new byte[tmpByte.Length];

                    // BitConverter.GetBytes uses machine byte order, and the loop reverses the two
                    // bytes. On a little-endian host an address of 0102 gives 0x02,0x01 from
                    // GetBytes and 0x01,0x02 after reversal, high byte first.
                    for (int j = 0; j < tmpByte.Length; j++)
                    {
                        tmpAddData[j] = tmpByte[tmpByte.Length - 1 - j];
                    }

                    addData = tmpAddData;

                    //サイズ作成
                    i = strResponse.IndexOf("var sSize", i + 1);

                    // Each later marker is searched from just after the previous match, so
                    // sAddress, sSize and sData are expected in that order in the response. The
                    // size is not reversed and stays in machine byte order; for example, 0010
                    // becomes 0x10,0x00 on a little-endian host.
                    st = i + DeviceCtrl.NUMVAL_LENGTH_13;
                    size = strResponse.IndexOf("\"", st) - st;

                    valData = strResponse.Substring(st, size);

                    tmpByte = System.BitConverter.GetBytes((ushort)Int16.Parse(valData, NumberStyles.AllowHexSpecifier));

                    sizeData = tmpByte;

                    //値設定
                    i = strResponse.IndexOf("var sData", i + 1);
                    // The data value is not parsed: the text between the marker offset and the
                    // next quote is passed on as its UTF-8 bytes.
                    st = i + DeviceCtrl.NUMVAL_LENGTH_13;
                    size = strResponse.IndexOf("\"", st) - st;

                    valData = strResponse.Substring(st, size);

                    tmpByte = myEncode.GetBytes(valData);

                    resData = tmpByte;

                    //値設定 シーケンスは１固定
                    tmpByte = System.BitConverter.GetBytes((ushort)Int16.Parse(string.Format("{0}", 1), NumberStyles.AllowHexSpecifier));
                    
                    // numData is always the value 1 as two bytes in machine byte order, whatever
                    // the response contains.
                    numData = tmpByte;

                    ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_SUCCESS, DeviceCtrl.RET_SUCCESS);
                }
                else
                {
                    // A count at or past the end ends the read sequence: success is returned
                    // without any HTTP request, and the ref arrays keep what the caller passed in.
                    m_GetCamEvrProcFlg = false;
                    ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_SUCCESS, DeviceCtrl.RET_SUCCESS);
                    return ret;
                }
            }
            catch (AdminConsoleException e)
            {
                eAdm = e;
                WriteAppLog(eAdm);
                ret = eAdm.ErrorCode;
            }
            catch (Exception e)
            {
                eException = e;
                WriteAppLog(eException);
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_GETDATA_FROM_DEVICE, DeviceCtrl.RET_ERR_EXCEPTION);
            }
            finally
            {
                string resultStr;
                if (debugFlg == DeviceCtrl.IsSuccess(ret))
                    resultStr = "OK";
                else
                    resultStr = "NG";

                TimeSpan timeSpan = DateTime.Now - nowTime;
                Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}", timeSpan.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), resultStr));
            }
            return (ret);
        }

        /// <summary>
        /// 付加情報設定1のデータをCGIパラメータに変換する
        /// </summary>
        /// <param name="strSetData">設定データ</param>
        /// <param name="iCGIhttpMethod">送信方法(1:POST)</param>
        /// <param name="strCGIName">CGI名</param>
        /// <param name="strCGIParm">CGIパラメータ</param>
        /// <returns></returns>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            // Converts setting text 1, lines of the form KEY,"value" ending in CR LF, as the fixed
            // offsets assume, into CGI requests grouped per camera CGI. For each group every key
            // of a name table is looked up and mapped by index to the matching parameter-table
            // entry. When at least one key is found, one request is queued with the pairs joined
            // by CombainCGIParms. Groups are queued in a fixed order: camera functions, basic
            // display, image adjust, mask area, VMD area.
            int ret = DeviceCtrl.RET_NG;
            bool debugFlg = true;

            // cgiCount only records whether anything was queued. The image-adjust and mask groups
            // add three list entries but count once, so it is not the request count.
            int cgiCount = 0;
            int idx = 0;
            int st = 0;
            int size = 0;
            string valData = null;

            List<string> cgiParmTbl = new List<string>();
            List<int> methodList = new List<int>();
            List<string> nameList = new List<string>();
            List<string> parmList = new List<string>();

            AdminConsoleException eAdm = null;
            Exception eException = null;

            DateTime nowTime = DateTime.Now;
            try
            {
                // カメラ機能設定
                for (int n = 0; n < SET_CAMFUNC_396_TBL.Length; n++)
                {
                    // Each key is found by its first occurrence anywhere in the text, not only at
                    // a line start, and its value is read from that position. An absent key is
                    // simply left out of the request.
                    idx = strSetData.IndexOf(SET_CAMFUNC_396_TBL[n], 0);
                    if (idx >= 0)
                    {
                        // Worked offsets: for the line ZOOM,"2" followed by CR LF at the start of
                        // the text, idx is 0 and st = 0 + 4 + 2 = 6, just past the comma and
                        // opening quote. The LF is at 9, so size = 9 - 2 - 6 = 1 and the value is
                        // 2; the -2 drops the closing quote and the CR.
                        st = idx + SET_CAMFUNC_396_TBL[n].Length + 2;
                        // With no LF after the key, the value runs to the closing quote.
                        size = strSetData.IndexOf("\n", st) - 2 - st;
                        if (size < 0)
                        {
                            size = strSetData.IndexOf("\"", st) - st;
                        }
                        valData = strSetData.Substring(st, size);
                        cgiParmTbl.Add(string.Format("{0}={1}", SET_CAMFUNC_PARAM_396_TBL[n], valData));
                    }
                }

                // All groups reuse one cgiParmTbl, so it must be cleared after each group is
                // queued; otherwise the next group's request would also carry these pairs.
                if (cgiParmTbl.Count > 0)
                {
                    cgiCount++;
                    methodList.Add(1);
                    nameList.Add("/cgi-bin/set_camfunc");
                    parmList.Add(CombainCGIParms(cgiParmTbl));
                    cgiParmTbl.Clear();
                }

                // 簡易時刻設定
                for (int n = 0; n < SET_BASIC_396_TBL.Length; n++)
                {
                    idx = strSetData.IndexOf(SET_BASIC_396_TBL[n], 0);
                    if (idx >= 0)
                    {
                        st = idx + SET_BASIC_396_TBL[n].Length + 2;
                        size = strSetData.IndexOf("\n", st) - 2 - st;
                        if (size < 0)
                        {
                            size = strSetData.IndexOf("\"", st) - st;
                        }
                        valData = strSetData.Substring(st, size);

                        // カメラタイトルが空の場合は既定値を設定
                        if (SET_BASIC_396_TBL[n] == "OSDNAME")
                        {
                            // A camera title that is empty or only whitespace is replaced by
                            // sixteen plus signs; the other keys of this group pass their value
                            // through unchanged.
                            if (string.IsNullOrEmpty(valData.Trim()))
                            {
                                valData = "++++++++++++++++";
                            }
                        }
                        cgiParmTbl.Add(string.Format("{0}={1}", SET_BASIC_PARAM_396_TBL[n], valData));
                    }
                }

                if (cgiParmTbl.Count > 0)
                {
                    cgiCount++;
                    methodList.Add(1);
                    nameList.Add("/cgi-bin/set_basic");
                    parmList.Add(CombainCGIParms(cgiParmTbl));
                    cgiParmTbl.Clear();
                }

                // 基本設定
                for (int n = 0; n < IMAGE_ADJUST_396_TBL.Length; n++)
                {
                    // This key is BW, with its comma, so the value starts one character later: +1
                    // skips only the opening quote. A match counts only at the very start of the
                    // text or right after an LF, which keeps the search from settling on BW, where
                    // it appears inside another line.
                    if (IMAGE_ADJUST_396_TBL[n] == "BW,")
                    {
                        // 行頭の"BW,"のみ対象とする
                        idx = 0;
                        while (idx <= strSetData.Length)
                        {
                            idx = strSetData.IndexOf(IMAGE_ADJUST_396_TBL[n], idx);
                            if (idx < 0)
                            {
                                break;
                            }

                            if (idx == 0 || strSetData.Substring(idx - 1, 1) == "\n")
                            {
                                st = idx + IMAGE_ADJUST_396_TBL[n].Length + 1;
                                size = strSetData.IndexOf("\n", st) - 2 - st;
                                if (size < 0)
                                {
                                    size = strSetData.IndexOf("\"", st) - st;
                                }
                                valData = strSetData.Substring(st, size);
                                cgiParmTbl.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_396_TBL[n], valData));
                                break;
                            }
                            // With no line-start match yet, the search continues one character
                            // further. The loop leaves through break, either when no further match
                            // exists or after the first line-start match has been taken.
                            idx++;
                        }
                        continue;
                    }

                    idx = strSetData.IndexOf(IMAGE_ADJUST_396_TBL[n], 0);
                    if (idx >= 0)
                    {
                        st = idx + IMAGE_ADJUST_396_TBL[n].Length + 2;
                        size = strSetData.IndexOf("\n", st) - 2 - st;
                        if (size < 0)
                        {
                            size = strSetData.IndexOf("\"", st) - st;
                        }
                        valData = strSetData.Substring(st, size);
                        cgiParmTbl.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_396_TBL[n], valData));
                    }
                }

                if (cgiParmTbl.Count > 0)
                {
                    // A non-empty image-adjust group queues three POSTs: get_camdetail with
                    // picture=detail, then the same image_adjust parameter string twice.
                    // UploadSetdata1 sends them in that order.
                    cgiCount++;
                    methodList.Add(1);
                    nameList.Add("/cgi-bin/get_camdetail");
                    parmList.Add("picture=detail");

                    methodList.Add(1);
                    nameList.Add("/cgi-bin/image_adjust");
                    parmList.Add(CombainCGIParms(cgiParmTbl));

                    methodList.Add(1);
                    nameList.Add("/cgi-bin/image_adjust");
                    parmList.Add(CombainCGIParms(cgiParmTbl));
                    cgiParmTbl.Clear();
                }

                // 基本設定2（マスクエリア）
                for (int n = 0; n < IMAGE_ADJUST_396_TBL2.Length; n++)
                {
                    idx = strSetData.IndexOf(IMAGE_ADJUST_396_TBL2[n], 0);
                    if (idx < 0)
                    {
                        continue;
                    }

                    // The mask value uses the same offsets as the other groups; only the
                    // conversion below differs.
                    st = idx + IMAGE_ADJUST_396_TBL2[n].Length + 2;
                    size = strSetData.IndexOf("\n", st) - 2 - st;
                    if (size < 0)
                    {
                        size = strSetData.IndexOf("\"", st) - st;
                    }
                    valData = strSetData.Substring(st, size);

                    if (IMAGE_ADJUST_396_TBL2[n] == "CGI_IMAGE_ADJUST_MASKAREA")
                    {
                        // 0/1の48文字を8ビットずつ16進数の文字列に変換する
                        StringBuilder sb = new StringBuilder();
                        // Expects 48 characters of 0 and 1, read in six blocks of eight with the
                        // first character as the highest bit. Example: 11000000 gives 128 + 64 =
                        // 192, written as c0 and upper-cased to C0, so 48 characters always make
                        // 12 hex digits. A character that does not parse as a digit adds nothing
                        // to its byte.
                        if (valData.Length == 48)
                        {
                            for (int pos = 0; pos < valData.Length; pos += 8)
                            {
                                int bits = 0;
                                int shift = 7;
                                for (int k = 0; k < 8; k++)
                                {
                                    int num;
                                    if (int.TryParse(valData.Substring(pos + k, 1), out num))
                                    {
                                        bits = (num << shift) + bits;
                                    }
                                    shift--;
                                }
                                sb.Append(string.Format("{0:x2}", bits));
                            }
                        }
                        else
                        {
                            // Any other length sends twelve zeros, the same width as a converted
                            // 48-character value.
                            sb.Append("000000000000");
                        }
                        valData = sb.ToString().ToUpper();
                    }
                    else
                    {
                        valData = valData.ToUpper();
                    }
                    // The parameter name already contains mask=set&maskarea, so the pair becomes
                    // that text followed by an equals sign and the hex digits.
                    cgiParmTbl.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_396_TBL2[n], valData));
                }

                if (cgiParmTbl.Count > 0)
                {
                    cgiCount++;
                    methodList.Add(1);
                    nameList.Add("/cgi-bin/get_camdetail");
                    parmList.Add("picture=detail");

                    methodList.Add(1);
                    nameList.Add("/cgi-bin/image_adjust");
                    parmList.Add(CombainCGIParms(cgiParmTbl));

                    methodList.Add(1);
                    nameList.Add("/cgi-bin/image_adjust");
                    parmList.Add(CombainCGIParms(cgiParmTbl));
                    cgiParmTbl.Clear();
                }

                // VMD検知領域設定
                for (int n = 0; n < VMDAREA_396_TBL.Length; n++)
                {
                    // PRENO is not read from the text: its table entry preno=0 is added on every
                    // call. This group, and with it the set_vmdarea request, is therefore always
                    // queued when conversion gets this far.
                    if (VMDAREA_396_TBL[n] == "PRENO")
                    {
                        cgiParmTbl.Add(string.Format("{0}", VMDAREA_PARAM_396_TBL[n]));
                        continue;
                    }

                    idx = strSetData.IndexOf(VMDAREA_396_TBL[n], 0);
                    if (idx >= 0)
                    {
                        st = idx + VMDAREA_396_TBL[n].Length + 2;
                        size = strSetData.IndexOf("\n", st) - 2 - st;
                        if (size < 0)
                        {
                            size = strSetData.IndexOf("\"", st) - st;
                        }
                        if (size == 0)
                        {
                            size = 2;
                        }
                        valData = strSetData.Substring(st, size);
                        cgiParmTbl.Add(string.Format("{0}={1}", VMDAREA_PARAM_396_TBL[n], valData));
                    }
                }

                if (cgiParmTbl.Count > 0)
                {
                    cgiCount++;
                    methodList.Add(1);
                    nameList.Add("/cgi-bin/set_vmdarea");
                    parmList.Add(CombainCGIParms(cgiParmTbl));
                    cgiParmTbl.Clear();
                }

                // The output arrays are assigned only when something was queued. Because the VMD
                // group is never empty, this holds on every successful run, while an exception
                // leaves the caller's arrays as they were.
                if (cgiCount > 0)
                {
                    iCGIhttpMethod = methodList.ToArray();
                    strCGIName = nameList.ToArray();
                    strCGIParm = parmList.ToArray();
                }

                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_SUCCESS, DeviceCtrl.RET_SUCCESS);
            }
            catch (AdminConsoleException e)
            {
                eAdm = e;
                WriteAppLog(eAdm);
                ret = eAdm.ErrorCode;
            }
            catch (Exception e)
            {
                eException = e;
                WriteAppLog(eException);
                // Any parsing failure lands here as RET_ERR_SETTING_DATA with RET_ERR_EXCEPTION.
                // Examples are a negative size when neither an LF nor a closing quote follows a
                // key, or a null strSetData.
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_SETTING_DATA, DeviceCtrl.RET_ERR_EXCEPTION);
            }
            finally
            {
                string resultStr;
                if (debugFlg == DeviceCtrl.IsSuccess(ret))
                    resultStr = "OK";
                else
                    resultStr = "NG";

                TimeSpan timeSpan = DateTime.Now - nowTime;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", timeSpan.TotalSeconds, resultStr));
            }

            return (ret);
        }

        /// <summary>
        /// 付加情報設定2のデータをCGIパラメータに変換する
        /// </summary>
        /// <param name="strSetData">設定データ</param>
        /// <param name="iCGIhttpMethod">送信方法(1:POST)</param>
        /// <param name="strCGIName">CGI名</param>
        /// <param name="strCGIParm">CGIパラメータ</param>
        /// <param name="breboot">送信後に再起動待ちを行うか</param>
        /// <param name="camNwInfo">カメラのネットワーク情報</param>
        /// <returns></returns>
        protected override int Setdata2ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo)
        {
            // Converts setting text 2 into at most two POST requests. One is the bandwidth limit
            // from the first line starting with BWC. The other is the network speed from the first
            // SPEED key, queued when it differs from the value in camNwInfo. A fourth list,
            // breboot, tells UploadSetdata2 which requests must be followed by a reboot wait.
            int ret = DeviceCtrl.RET_NG;
            bool debugFlg = true;

            int cgiCount = 0;
            int idx = 0;
            int st = 0;
            int size = 0;

            List<int> methodList = new List<int>();
            List<string> nameList = new List<string>();
            List<string> parmList = new List<string>();
            List<bool> rebootList = new List<bool>();

            AdminConsoleException eAdm = null;
            Exception eException = null;

            DateTime nowTime = DateTime.Now;
            try
            {
                // 帯域制限（行頭の"BWC"のみ対象とする）
                idx = 0;
                while (idx <= strSetData.Length)
                {
                    idx = strSetData.IndexOf("BWC", idx);
                    if (idx < 0)
                    {
                        break;
                    }

                    if (idx == 0 || strSetData.Substring(idx - 1, 1) == "\n")
                    {
                        // 5 skips the three letters BWC plus the comma and opening quote. The
                        // value ends before the closing quote and CR, as in setting text 1.
                        st = idx + 5;
                        size = strSetData.IndexOf("\n", st) - 2 - st;
                        if (size < 0)
                        {
                            size = strSetData.IndexOf("\"", st) - st;
                        }
                        string strBandwidth = strSetData.Substring(st, size);

                        cgiCount++;
                        methodList.Add(1);
                        nameList.Add("/cgi-bin/set_bandwidth");
                        parmList.Add(string.Format("bandwidth={0}", strBandwidth));
                        // A bandwidth change is not followed by a reboot wait.
                        rebootList.Add(false);
                        break;
                    }
                    idx++;
                }

                // 通信速度（変更がある場合のみ。変更後は再起動待ち）
                idx = strSetData.IndexOf("SPEED", 0);
                if (idx >= 0)
                {
                    // 7 skips SPEED plus the comma and opening quote. camNwInfo is dereferenced
                    // only when SPEED is present, so a null camNwInfo causes an error only for
                    // text containing that key.
                    st = idx + 7;
                    size = strSetData.IndexOf("\n", st) - 2 - st;
                    if (size < 0)
                    {
                        size = strSetData.IndexOf("\"", st) - st;
                    }
                    string strSpeed = strSetData.Substring(st, size);
                    // A speed equal to the camera's current one queues nothing, so no reboot wait
                    // happens. A different value is sent to the network CGI and flagged for a
                    // reboot wait.
                    if (strSpeed != camNwInfo.GetNetworkSpeed)
                    {
                        cgiCount++;
                        methodList.Add(1);
                        nameList.Add("/cgi-bin/network");
                        parmList.Add(string.Format("speed={0}", strSpeed));
                        rebootList.Add(true);
                    }
                }

                // With nothing queued the arrays stay as the caller passed them, which is null
                // from UploadSetdata2; UploadSetdata2 then returns success without any request.
                if (cgiCount > 0)
                {
                    iCGIhttpMethod = methodList.ToArray();
                    strCGIName = nameList.ToArray();
                    strCGIParm = parmList.ToArray();
                    breboot = rebootList.ToArray();
                }

                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_SUCCESS, DeviceCtrl.RET_SUCCESS);
            }
            catch (AdminConsoleException e)
            {
                eAdm = e;
                WriteAppLog(eAdm);
                ret = eAdm.ErrorCode;
            }
            catch (Exception e)
            {
                eException = e;
                WriteAppLog(eException);
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_SETTING_DATA, DeviceCtrl.RET_ERR_EXCEPTION);
            }
            finally
            {
                string resultStr;
                if (debugFlg == DeviceCtrl.IsSuccess(ret))
                    resultStr = "OK";
                else
                    resultStr = "NG";

                TimeSpan timeSpan = DateTime.Now - nowTime;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}", timeSpan.TotalSeconds, resultStr));
            }

            return (ret);
        }

        /// <summary>
        /// 機種対応パラメータ変換テーブル 音声入力・出力レベル
        /// </summary>
        protected override void CreateDeviceValTableAudioSens()
        {
            base.CreateDeviceValTableAudioSens();
        }

        /// <summary>
        /// 機種対応パラメータ変換テーブル JPEG配信解像度
        /// </summary>
        protected override void CreateDeviceValTableJpegResolution()
        {
            base.CreateDeviceValTableJpegResolution();
        }
        

        /// <summary>
        /// 機種対応パラメータ変換テーブル MPEG-4配信解像度
        /// </summary>
        protected override void CreateDeviceValTableMpegResolution()
        {
            base.CreateDeviceValTableMpegResolution();
        }

        /// <summary>
        /// 機種対応パラメータ変換テーブル MPEG COMP SCB
        /// </summary>
        protected override void CreateDeviceValTableMpegTransmissionPriority()
        {
            // Value table for transmission priority: index 0 maps to 0 and index 1 to 1. An
            // existing entry under this parameter kind is replaced rather than added again, so
            // calling the method twice does not throw on a duplicate key.
            bool debug = true;
            Dictionary<int, object> tbl = new Dictionary<int, object>();

            // フレームレート重視
            tbl.Add(0, 0);

            // 安定性重視
            tbl.Add(1, 1);

            if (debug == m_DeviceValTable.ContainsKey((int)eCamParamKinds.CamParmMpegTransmissionPriority))
            {
                m_DeviceValTable[(int)eCamParamKinds.CamParmMpegTransmissionPriority] = tbl;
            }
            else
            {
                m_DeviceValTable.Add((int)eCamParamKinds.CamParmMpegTransmissionPriority, tbl);
            }

        }

        /// <summary>
        /// 機種対応パラメータ変換テーブル MPEG-4フレームレート
        /// </summary>
        protected override void CreateDeviceValTableMpegFramerate()
        {
            bool debug = true;
            Dictionary<int, object> tbl = new Dictionary<int, object>();

            // Index to frame-rate text; for example, index 3 maps to 7.5 and index 7 to 30. The
            // values are stored as strings, which keeps 7.5 exactly as written.
            tbl.Add(0, "1");
            tbl.Add(1, "3");
            tbl.Add(2, "5");
            tbl.Add(3, "7.5");
            tbl.Add(4, "10");
            tbl.Add(5, "15");
            tbl.Add(6, "20");
            tbl.Add(7, "30");


            // Same replace-or-add rule as the priority table, under CamParmMpegFramerate.
            if (debug == m_DeviceValTable.ContainsKey((int)eCamParamKinds.CamParmMpegFramerate))
            {
                m_DeviceValTable[(int)eCamParamKinds.CamParmMpegFramerate] = tbl;
            }
            else
            {
                m_DeviceValTable.Add((int)eCamParamKinds.CamParmMpegFramerate, tbl);
            }

        }

        /// <summary>
        /// 機種対応パラメータ変換テーブル MPEG-4ビットレート
        /// </summary>
        protected override void CreateDeviceValTableMpegBandwidth()
        {
            base.CreateDeviceValTableMpegBandwidth();
        }


        /// <summary>
        /// 機種対応パラメータ変換テーブル VMD検知感度
        /// </summary>
        protected override void CreateDeviceValTableVmdDetectSensitive()
        {
            base.CreateDeviceValTableVmdDetectSensitive();
        }

        /// <summary>
        /// MPEG-4配信１CGIパラメータ統合（H.264）
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts"></param>
        /// <returns></returns>
        protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Nothing is generated when the delivery method is not marked for upload. When its
            // value is 0, the CGI names and parameter names are switched to the H.264 set before
            // the base builds the texts. Nothing in this class switches them back, so the change
            // stays for later calls on this instance.
            PropCamera camSet = (PropCamera)deviceProperty;

            if (camSet.UploadTargetFlag[(int)eCamParamKinds.CamParmDeliveryMethod] == false)
            {
                return 0;
            }

            int decodeMethod = (int)camSet.GetValue((int)eCamParamKinds.CamParmDeliveryMethod);
            // MPEG4の時はMPEG4専用のCGIに変更しておく
            if (0 == decodeMethod)
            {
                ChangeToMpegH264CGI();
            }

            return base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);
        }

        /// <summary>
        /// MPEG-4配信２CGIパラメータ統合（H.264）
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts"></param>
        /// <returns></returns>
        protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Same as CreateCgiTextMpeg for the second stream. The table switch is shared, so
            // either method turns both streams' CGI names into the H.264 ones.
            PropCamera camSet = (PropCamera)deviceProperty;

            if (camSet.UploadTargetFlag[(int)eCamParamKinds.CamParmDeliveryMethod] == false)
            {
                return 0;
            }

            int decodeMethod = (int)camSet.GetValue((int)eCamParamKinds.CamParmDeliveryMethod);
            // MPEG4の時はMPEG4専用のCGIに変更しておく
            if (0 == decodeMethod)
            {
                ChangeToMpegH264CGI();
            }

            return base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);
        }


        /// <summary>
        /// JPEG配信解像度、撮像モードパラメータ統合（快適プライバシーゾーン）
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts"></param>
        /// <returns></returns>
        protected override int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Queues the JPEG resolution and capture-mode CGIs only when they are needed and
            // allowed. It reads IMAGESELECT from setdata and returns 0 without queuing when the
            // camera already has the wanted mode. For value 1 it then checks the SD, FTP, alarm
            // and system pages, returning 17 on a conflicting combination or 16 when an expected
            // keyword is missing. HTTP failures throw AdminConsoleException with the status code
            // out of this method.
            String response = null;           

            PropCamera camSet = (PropCamera)deviceProperty;

            if (camSet.UploadTargetFlag[(int)eCamParamKinds.CamParmHighResolution] == false)
            {
                return 0;
            }

            // 因为SW396的撮像模式机能比较特殊，在此之前要好好确认一下。
            //「ハイビジョンカメラ機能設定」を行っている場合は、撮像モードとJPEG配信解像度に対する設定値は、パラメータが同じになるので、
            //ハイビジョンカメラ以外のオリジナル機能にし、撮像モードを変更した後に再度ハイビジョンカメラ機能を設定する
            //※機能を変更しなくても、ハイビジョンカメラON中の撮像モード変更は可能。
            //（プリセットの登録値には関係なく、次にプリセットを呼び出したときはパラメータが優先されることには注意が必要）
            if (camSet.IsSupportProperty(camSet.ModelNo, (int)eCamParamKinds.CamParmHighResolution) == false)
            {
                /*「キャプチャーモード切替設定」未対応の場合は、スキップ */
                return 0;
            }

            // Capture-mode value 0 selects the 1.3m text and 1 the 3m text below; any other value
            // leaves the comparison text empty.
            int iJpegHighResolution = (int)camSet.GetValue((int)eCamParamKinds.CamParmHighResolution);
            WebResult ress, res;
            // Uses the instance Http client, not a new ProtocolHttp as the upload methods do, and
            // the method has no catch of its own.
            ress = Http.HttpGet("/cgi-bin/setdata", ProtocolHttp.ResponseTypes.ResponseStrings);
            if (!Http.IsSuccess(ress.StatusCode))
            {
                throw new AdminConsoleException(ress.StatusCode);
            }

            String res2 = ress.ResponseString;
            string sKeyword = "IMAGESELECT,\"";
            string strValue = GetKeywordString(sKeyword, res2, true);
            if (!String.IsNullOrEmpty(strValue))
            {
                string devMdlSetVal1 = String.Empty;
                //1.3m  SW396
                {
                    if (iJpegHighResolution == 0)
                    {
                        devMdlSetVal1 = "1.3m";
                    }
                    else if (iJpegHighResolution == 1)
                    {
                        devMdlSetVal1 = "3m";
                    }
                    else
                    {
                        devMdlSetVal1 = String.Empty;
                    }
                }
                // Case-insensitive prefix test on the current IMAGESELECT value. An empty
                // comparison text matches at 0, so for a value other than 0 or 1 the method
                // returns 0 whenever IMAGESELECT was found. When IMAGESELECT is not found, the
                // checks and CGI texts below still follow.
                if (0 == strValue.IndexOf(devMdlSetVal1, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    return 0;
                }
            }
            // Only a switch to value 1 runs the checks below; value 0 goes straight to building
            // the CGI texts.
            if(1 == iJpegHighResolution)//3M   按照 setdata.js - proceedRequest()  
            {
                //http request 送信
                ress = Http.HttpGet("/admin/setup_sdcard.html", ProtocolHttp.ResponseTypes.ResponseStrings);
                
                if (!Http.IsSuccess(ress.StatusCode))
                {
                    throw new AdminConsoleException(ress.StatusCode);
                }
                response = ress.ResponseString;
                //1.FIf(gsSdMode) とREDIO3と２が一致すれば 
                sKeyword = "var giUseSd =";
                strValue = FindKeywordByHtmlText(response, sKeyword);
                if (String.IsNullOrEmpty(strValue))
                {
                    return 16;
                }
                // Each numeric check strips semicolons and double quotes and parses with TryParse.
                // Text that does not parse counts as 0, so it never matches 1 or 320.
                strValue = strValue.Replace(";", "");
                strValue = strValue.Replace("\"", "");
                int iStrVal = 0;
                int.TryParse(strValue, out iStrVal);
                // First check: giUseSd equal to 1, gsSdMode containing local, and sResolution
                // equal to 320 together return 17. gsSdMode and sResolution are only required, on
                // pain of 16, when the earlier condition holds.
                if (1 == iStrVal)//giUseSd
                {
                    //2.FIf(gsSdMode == local) and(endis_display_sd_full_view == 1)and(resolution == 320)  
                    sKeyword = "var gsSdMode =";//gsSdMode
                    strValue = FindKeywordByHtmlText(response, sKeyword);
                    if (String.IsNullOrEmpty(strValue))
                    {
                        return 16;
                    }
                    if (0 <= strValue.IndexOf("local", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        sKeyword = "var sResolution =";//sResolution
                        strValue = FindKeywordByHtmlText(response, sKeyword);
                        if (String.IsNullOrEmpty(strValue))
                        {
                            return 16;
                        }
                        strValue = strValue.Replace(";", "");
                        strValue = strValue.Replace("\"", "");
                        iStrVal = 0;
                        int.TryParse(strValue, out iStrVal);
                        if (320 == iStrVal)//endis_display_sd_full_view
                        {
                            return 17;
                        }
                    }
                }

                //http request 送信
                res = Http.HttpGet("/admin/setup_tcftp.html", ProtocolHttp.ResponseTypes.ResponseStrings);//func_setting_ftp
                if (!Http.IsSuccess(res.StatusCode))
                {
                    throw new AdminConsoleException(res.StatusCode);
                }
                response = res.ResponseString;
                //3.FIf(iTimerCtrl == REDIO4) and(endis_display_sd_full_view == 1)and(iResolution == 320)
                sKeyword = "var iTimerCtr =";
                // Second check, on the FTP page: iTimerCtr is required on every pass through this
                // branch. iTimerCtr equal to 1 together with iResolution equal to 320 returns 17.
                var strValue3 = FindKeywordByHtmlText(response, sKeyword);
                if (String.IsNullOrEmpty(strValue3))
                {
                    return 16;
                }
                strValue3 = strValue3.Replace(";", "");
                strValue3 = strValue3.Replace("\"", "");
                int iStrVal3 = 0;
                int.TryParse(strValue3, out iStrVal3);
                if (1 == iStrVal3)//iTimerCtl
                {
                    sKeyword = "var iResolution =";
                    strValue3 = FindKeywordByHtmlText(response, sKeyword);
                    if (String.IsNullOrEmpty(strValue3))
                    {
                        return 16;
                    }
                    strValue3 = strValue3.Replace(";", "");
                    strValue3 = strValue3.Replace("\"", "");
                    iStrVal3 = 0;
                    int.TryParse(strValue3, out iStrVal3);
                    if (320 == iStrVal3)//endis_display_sd_full_view
                    {
                        return 17;
                    }
                }
                //http request 送信
                var res5 = Http.HttpGet("/cgi-bin/get_alarm", ProtocolHttp.ResponseTypes.ResponseStrings); //func_setting_alarm キーワード（var sResolution =）
                if (!Http.IsSuccess(res5.StatusCode))
                {
                    throw new AdminConsoleException(res5.StatusCode);
                }
                response = res5.ResponseString;
                //4.FIf(iFtpAlarm == 1) and(endis_display_sd_full_view == 1)and(iResolution == 320)  
                sKeyword = "var iFtpAlarm =";
                // Third check, on the alarm CGI response: iFtpAlarm equal to 1 together with
                // sResolution equal to 320 returns 17.
                var strValue5 = FindKeywordByHtmlText(response, sKeyword);
                if (String.IsNullOrEmpty(strValue5))
                {
                    return 16;
                }
                strValue5 = strValue5.Replace(";", "");
                strValue5 = strValue5.Replace("\"", "");
                int iStrVal5 = 0;
                int.TryParse(strValue5, out iStrVal5);
                if (1 == iStrVal5)//iTimerCtl
                {
                    sKeyword = "var sResolution =";
                    strValue5 = FindKeywordByHtmlText(response, sKeyword);
                    if (String.IsNullOrEmpty(strValue5))
                    {
                        return 16;
                    }
                    strValue5 = strValue5.Replace(";", "");
                    strValue5 = strValue5.Replace("\"", "");
                    iStrVal5 = 0;
                    int.TryParse(strValue5, out iStrVal5);
                    if (320 == iStrVal5)//endis_display_sd_full_view
                    {
                        return 17;
                    }
                }

                //http request 送信
                var res4 = Http.HttpGet("/admin/setup_system.html", ProtocolHttp.ResponseTypes.ResponseStrings);//func_setting_system （var sPriority =）
                if (!Http.IsSuccess(res4.StatusCode))
                {
                    throw new AdminConsoleException(res4.StatusCode);
                }
                response = res4.ResponseString;
                //5.FIf(m_priority == 1) and (settings.skind == 1))  
                sKeyword = "var sPriority =";
                // Last check, on the system page: sPriority equal to 1 and skind containing jpeg,
                // case-insensitive, return 17. Passing every check falls through to the CGI texts.
                var strValue4 = FindKeywordByHtmlText(response, sKeyword);
                if (String.IsNullOrEmpty(strValue4))
                {
                    return 16;
                }
                strValue4 = strValue4.Replace(";", "");
                strValue4 = strValue4.Replace("\"", "");
                int iStrVal4 = 0;
                int.TryParse(strValue4, out iStrVal4);
                if (1 == iStrVal4)//iTimerCtl
                {
                    sKeyword = "var skind =";
                    strValue4 = FindKeywordByHtmlText(response, sKeyword);
                    if (String.IsNullOrEmpty(strValue4))
                    {
                        return 16;
                    }
                    if (0 <= strValue4.IndexOf("jpeg", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        return 17;
                    }
                }
            }


            string cgiParam = string.Empty;
            // The JPEG resolution CGI is always built with value 1, whatever iJpegHighResolution
            // is. A non-zero code from CreateCGIParm is returned before anything is queued.
            int ret = CreateCGIParm(eCamParamKinds.CamParmJpegResolution, 1, ref cgiParam);
            if (0 != ret)
            {
                return ret;
            }
            {
                CGIText cgiT = new CGIText();
                cgiT.CGIName = GetCgiName((int)eCamParamKinds.CamParmJpegResolution);
                cgiT.CGIParm = cgiParam;
                strCGITexts.Add(cgiT);
            }

            cgiParam = string.Empty;
            // The capture-mode CGI carries iJpegHighResolution and is queued after the resolution
            // one. If its build fails, the resolution text already added stays in strCGITexts.
            ret = CreateCGIParm(eCamParamKinds.CamParmJpegImageCaptureMode, iJpegHighResolution, ref cgiParam);
            if (0 != ret)
            {
                return ret;
            }
            {
                CGIText cgiT = new CGIText();
                cgiT.CGIName = GetCgiName((int)eCamParamKinds.CamParmJpegImageCaptureMode);
                cgiT.CGIParm = cgiParam;
                strCGITexts.Add(cgiT);
            }

            return 0;
        }

        /// <summary>
        /// VMDエリア変換テーブル
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts"></param>
        /// <returns></returns>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Builds one VMD CGI text from the area rectangles, the fixed preno=0, the per-area
            // on/off states and the sensitivity. Nothing is queued when the VMD state is not
            // marked for upload or is false.
            bool debug = true;

            PropCamera camSet = (PropCamera)deviceProperty;

            if (camSet.UploadTargetFlag[(int)eCamParamKinds.CamParmVmdState] == false)
            {
                return 0;
            }

            //カメラに書き込むために応じてIDに対応した状態に合わせるために取得
            bool bVmd = (bool)camSet.GetValue((int)eCamParamKinds.CamParmVmdState);

            if (false == bVmd)
            {
                return 0;
            }

            string cgiParam = null;
            int ret = 0;

            int vmdStateMax;
            int vmdSenseVal;

            List<string> cgiParmTbl = new List<string>();

            AlarmVmdArea vmdArea;

            // maxVal, the item count of the upper-left X property, bounds both the area loop and
            // the state loop below; with 0, only preno=0 is sent.
            int maxVal = camSet.GetMaximumPropertyItemCount((int)eCamParamKinds.CamParmVmdAreaUlx);

            if (debug == camSet.IsSupportProperty(camSet.ModelNo, (int)eCamParamKinds.CamParmVmdAreaUlx))
            {
                cgiParam = null;
                if (0 < maxVal)
                {
                    // Area numbers run from 1 to maxVal while property indexes start at 0; with
                    // maxVal 4 the loop asks for indexes 0 to 3 and writes areas 1 to 4. A null
                    // item skips its area without stopping the loop.
                    int maxCount = 1;
                    do
                    {
                        object camVal = camSet.GetValue((int)eCamParamKinds.CamParmVmdAreaUlx, maxCount - 1);

                        if (null != camVal)
                        {
                            // 型変換
                            vmdArea = (AlarmVmdArea)camVal;

                            Point pt;
                            // VMD検知エリア 左上X座標
                            pt = vmdArea.PosTopLeft;
                            // Each corner coordinate becomes its own pair through CreateCGIParm
                            // with the area number. The first non-zero code returns at once and
                            // discards everything collected so far.
                            ret = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric, maxCount, pt.X, ref cgiParam);
                            if (0 != ret)
                            {
                                return ret;
                            }
                            cgiParmTbl.Add(cgiParam);


                            // VMD検知エリア 左上Y座標
                            pt = vmdArea.PosTopLeft;
                            ret = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric, maxCount, pt.Y, ref cgiParam);
                            if (0 != ret)
                            {
                                return ret;
                            }
                            cgiParmTbl.Add(cgiParam);

                            // VMD検知エリア 右下X座標
                            pt = vmdArea.PosBottomRight;
                            ret = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric, maxCount, pt.X, ref cgiParam);
                            if (0 != ret)
                            {
                                return ret;
                            }
                            cgiParmTbl.Add(cgiParam);

                            // VMD検知エリア 右下Y座標
                            pt = vmdArea.PosBottomRight;
                            ret = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric, maxCount, pt.Y, ref cgiParam);
                            if (0 != ret)
                            {
                                return ret;
                            }
                            cgiParmTbl.Add(cgiParam);
                        }

                        maxCount = maxCount + 1;

                    } while (maxCount - 1 < maxVal);
                }
            }

            //VMD検知エリア」や「VMD検知動作設定」をOFFにするには、
            //「preno=0」でカメラプリセット機能のプリセット番号をOFFにしてください。
            cgiParam = "preno=0";
            cgiParmTbl.Add(cgiParam);

            if (debug == camSet.IsSupportProperty(camSet.ModelNo, (int)PropCamera.eCGIVMDSTATUS))
            {
                cgiParam = null;

                vmdStateMax = 0;
                while (vmdStateMax < maxVal)
                {
                    // State items are read from index 0 upward and written under area index + 1,
                    // with true as 1 and false as 0; a null item is left out.
                    object vmdState = camSet.GetValue((int)PropCamera.eCGIVMDSTATUS, vmdStateMax);

                    if (null != vmdState)
                    {
                        // VMD検知動作1 - 4
                        ret = CreateCGIParm(eCamParamKinds.CamParmVmdState, DeviceCtrl.eValueKinds.eValNumeric, vmdStateMax + 1, ((bool)vmdState) ? 1 : 0, ref cgiParam);
                        if (0 != ret)
                        {
                            return ret;
                        }
                        cgiParmTbl.Add(cgiParam);
                    }

                    vmdStateMax++;
                };

                if (debug == camSet.IsSupportProperty(camSet.ModelNo, (int)eCamParamKinds.CamParmVmdDetectSensitive))
                {
                    // When a stored sensitivity value exists, the fixed pair area_sens=8 is added.
                    object vmdTHSense = camSet.GetValue((int)eCamParamKinds.CamParmVmdDetectSensitive, 0);

                    if (null != vmdTHSense)
                    {
                        vmdSenseVal = 8;
                        cgiParam = string.Format("area_sens={0}", vmdSenseVal);
                        cgiParmTbl.Add(cgiParam);

                    }
                }
            }

            CGIText cgiT = new CGIText();

            // All pairs go out as one text for the eCGIVMD CGI, joined by CombainCGIParms in the
            // order they were collected.
            cgiT.CGIName = GetCgiName(PropCamera.eCGIVMD);
            cgiT.CGIParm = CombainCGIParms(cgiParmTbl);
            strCGITexts.Add(cgiT);

            return 0;
        }

        #region 自クラス独自処理

        /// <summary>
        /// MPEG-4配信１＆MPEG-4配信２のMPEG-4をH.264にするためにそれ用のCGIに変更する
        /// </summary>
        private void ChangeToMpegH264CGI()
        {
            // Rewrites shared tables in place: entries 8 and 9 of m_CgiNameTable, and the MPEG
            // parameter-name formats in m_UploadCgiParmNameTable, receive their H.264 names. The
            // change is not limited to a single upload.
            m_CgiNameTable[8] = "set_h264";
            m_CgiNameTable[9] = "set_h264_2";

            m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegRtspMode2] = "h264_rtsp_mode2={0}";
            m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
            m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegQuality] = "h264_quality={0}";
            m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegTransmit] = "h264_transmit={0}";
            m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegResolution] = "h264_resolution={0}";
            m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegBandwidth] = "h264_bandwidth={0}";
            m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegIvop] = "h264_Ivop={0}";
            m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
        }

        /// <summary> EEPROM HiアドレスアクセスフラグをON
        /// 
        /// EEPROMのHiアドレスに、アクセスするためのシーケンスを送信。
        /// 各パラメータアップロード処理を開始する前に、一度CGI送信する必要がある。
        /// 前提処理：　なし
        /// 取得対象： 拡張パラメータ拡張アドレス空間
        /// </summary>
        /// <param name="ipAddr">アクセス対象のカメラのiPv4アドレス</param>
        /// <returns>検知結果</returns>
        int CamEvr_HiOn(IPAddress ipAddr)
        {
            // Writes one byte, 00, at address 0E26 through cam_evr in mode wm, using its own
            // ProtocolHttp. An HTTP failure gives RET_ERR_GETDATA_FROM_DEVICE with the status as
            // detail. No exception leaves this method, so callers only test the returned code.
            int ret = DeviceCtrl.RET_NG;
            bool debugFlg = true;

            // SW396のカメラ部で行うCGIキーワード
            WebResult httpRes = null;

            AdminConsoleException eAdm = null;
            Exception eException = null;

            DateTime nowTime = DateTime.Now;
            try
            {
                int iHttpPortNo = this.m_nHttpPortNo;
                string user = this.m_strAdminUserName;
                string pass = this.m_strAdminPassword;
                ProtocolHttp aHttp = new ProtocolHttp(ipAddr, iHttpPortNo, user, pass);

                // 0E26: 指定アドレス
                // 1   : サイズ
                // 0   : データ
                string strAdd2 = "0E26";
                string strSize2 = "01";
                string strData2 = "00";

                // Query layout is mode, address, size in bytes and data as hex text; this call
                // produces mode=wm&add=0E26&size=01&data=00.
                string strUri = string.Format("/cgi-bin/cam_evr?mode=wm&add={0}&size={1}&data={2}", strAdd2, strSize2, strData2);
                httpRes = aHttp.HttpGet(strUri, ProtocolHttp.ResponseTypes.ResponseStrings);

                if (!aHttp.IsSuccess(httpRes.StatusCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_GETDATA_FROM_DEVICE, httpRes.StatusCode));
                }

                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_SUCCESS, DeviceCtrl.RET_SUCCESS);
            }
            catch (AdminConsoleException e)
            {
                eAdm = e;
                WriteAppLog(eAdm);
                ret = eAdm.ErrorCode;
            }
            catch (Exception e)
            {
                eException = e;
                WriteAppLog(eException);
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_GETDATA_FROM_DEVICE, DeviceCtrl.RET_ERR_EXCEPTION);
            }
            finally
            {
                string resultStr;
                if (debugFlg == DeviceCtrl.IsSuccess(ret))
                    resultStr = "OK";
                else
                    resultStr = "NG";

                TimeSpan timeSpan = DateTime.Now - nowTime;
                Debug.WriteLine(string.Format("【所要時間】: EEPROM HiアドレスアクセスフラグOn\u3000{0}秒 IPv4Address:{1} 結果:{2}", timeSpan.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), resultStr));
            }


            return (ret);
        }

        /// <summary>
        /// EEPROM HiアドレスアクセスフラグをOFF
        /// EEPROMのHiアドレスへのアクセスを終了するシーケンスを送信。
        /// 前提処理：　なし
        /// </summary>
        /// <param name="ipAddr">アクセス対象のカメラのiPv4アドレス</param>
        /// <returns>パラメータ設定結果判定</returns>
        int CamEvr_HiOff(IPAddress ipAddr)
        {
            // Counterpart of CamEvr_HiOn: the same write at 0E26, but with data 01. The download
            // and upload methods send it after CamEvr_HiOn has succeeded, including on their
            // failure paths, and the download methods call it a second time when it fails.
            int ret = DeviceCtrl.RET_NG;
            bool debugFlg = true;

            // SW396のカメラ部で行うCGIキーワード
            WebResult httpRes = null;

            AdminConsoleException eAdm = null;
            Exception eException = null;

            DateTime nowTime = DateTime.Now;
            try
            {
                int iHttpPortNo = this.m_nHttpPortNo;
                string user = this.m_strAdminUserName;
                string pass = this.m_strAdminPassword;
                ProtocolHttp aHttp = new ProtocolHttp(ipAddr, iHttpPortNo, user, pass);

                //EEPROM　Hi＿アドレスチェックフラグ
                //上記のアドレスに、値[0x01]を送信.
                string strAdd2 = "0E26";
                //サイズ 1byte.
                string strSize2 = "01";
                string strData2 = "01";

                //　CGIのURIを作成する

                string strUri = string.Format("/cgi-bin/cam_evr?mode=wm&add={0}&size={1}&data={2}", strAdd2, strSize2, strData2);
                httpRes = aHttp.HttpGet(strUri, ProtocolHttp.ResponseTypes.ResponseStrings);

                if (!aHttp.IsSuccess(httpRes.StatusCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_GETDATA_FROM_DEVICE, httpRes.StatusCode));
                }

                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_SUCCESS, DeviceCtrl.RET_SUCCESS);
            }
            catch (AdminConsoleException e)
            {
                eAdm = e;
                WriteAppLog(eAdm);
                ret = eAdm.ErrorCode;
            }
            catch (Exception e)
            {
                eException = e;
                WriteAppLog(eException);
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_GETDATA_FROM_DEVICE, DeviceCtrl.RET_ERR_EXCEPTION);
            }
            finally
            {
                string resultStr;
                if (debugFlg == DeviceCtrl.IsSuccess(ret))
                    resultStr = "OK";
                else
                    resultStr = "NG";

                TimeSpan timeSpan = DateTime.Now - nowTime;
                Debug.WriteLine(string.Format("【所要時間】: EEPROM HiアドレスアクセスフラグOn\u3000{0}秒 IPv4Address:{1} 結果:{2}", timeSpan.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), resultStr));
            }

            return (ret);
        }
        #endregion
        #endregion メソッド

    }
}
