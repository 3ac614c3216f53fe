/*
 * Pushes settings to and reads settings from one camera model over HTTP CGI requests and FTP,
 * building on the behaviour of CamCtrlNP502. The two upload entry points first have a parser turn
 * the settings text into parallel arrays (HTTP method, CGI path, parameter string), then send
 * those requests in order and stop at the first failure. The FTP upload and FTP read share one
 * sequence: fetch network info if none was given, open the FTP port through HTTP if the camera
 * does not allow FTP, connect, transfer, then disconnect. Their finally blocks close the port only
 * when the call fetched the network info itself. Several overrides edit state owned by the base
 * class (m_CgiNameTable, m_UploadCgiParmNameTable, m_DeviceValTable), so later CGI text built on
 * the same instance sees those changes. The CGI text builders return 0 on success or a DLL return
 * code, and they add their requests to the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Globalization;
using System.Text;
using System.Threading;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    #region SF335クラス
    /// <summary>
    /// i-PROシリーズカメラSF335クラス
    /// </summary>
    public class CamCtrlSF335 : CamCtrlNP502
    {
        #region メンバー変数
        /// <summary>イメージ調整CGIパラメータの属性文字列配列</summary>
        static string[] IMAGE_ADJUST_335_TBL = {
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

        /// <summary>イメージ調整CGIパラメータの属性列挙文字列配列</summary>
        static string[] IMAGE_ADJUST_PARAM_335_TBL = {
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

        /// <summary>プライバシーマスクCGIパラメータの属性文字列配列</summary>
        static string[] PRIVACYMODE_335_TBL = {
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

        /// <summary>プライバシーマスクCGIパラメータの属性列挙文字列配列</summary>
        static string[] PRIVACYMODE_PARAM_335_TBL = {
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

        /// <summary>VMDエリアCGIパラメータの属性文字列配列</summary>
        static string[] VMDAREA_335_TBL = {
            "VMDULX1",              //エリア1 検知領域左上の座標 X
	        "VMDULY1",              //エリア1 検知領域左上の座標 Y
	        "VMDBRX1",              //エリア1 検知領域右下の座標 X(最大値)
	        "VMDBRY1",              //エリア1 検知領域右下の座標 Y(最大値)
	        "VMDULX2",              //エリア2 検知領域左上の座標 X
	        "VMDULY2",              //エリア2 検知領域左上の座標 Y
	        "VMDBRX2",              //エリア2 検知領域右下の座標 X(最大値)
	        "VMDBRY2",              //エリア2 検知領域右下の座標 Y(最大値)
	        "VMDULX3",              //エリア3 検知領域左上の座標 X
	        "VMDULY3",              //エリア3 検知領域左上の座標 Y
	        "VMDBRX3",              //エリア3 検知領域右下の座標 X(最大値)
	        "VMDBRY3",              //エリア3 検知領域右下の座標 Y(最大値)
	        "VMDULX4",              //エリア4 検知領域左上の座標 X
	        "VMDULY4",              //エリア4 検知領域左上の座標 Y
	        "VMDBRX4",              //エリア4 検知領域右下の座標 X(最大値)
	        "VMDBRY4",              //エリア4 検知領域右下の座標 Y(最大値)
	        "VMDAREA",              //エリア1 有効
	        "VMDAREA2",             //エリア2 有効
	        "VMDAREA3",             //エリア3 有効
	        "VMDAREA4",             //エリア4 有効
	        "VMDSTATUS1",            //エリア1 検知領域 動作有効
	        "VMDSTATUS2",           //エリア2 検知領域 動作有効
	        "VMDSTATUS3",           //エリア3 検知領域 動作有効
	        "VMDSTATUS4",           //エリア4 検知領域 動作有効
	        "VMDSENSE",         //エリア1 検知感度
	        "VMDSENSE2",        //エリア2 検知感度
	        "VMDSENSE3",        //エリア3 検知感度
	        "VMDSENSE4",        //エリア4 検知感度
	        "VMDLIGHTC"         //動き検知 有効/無効
        };

        /// <summary>VMDエリアCGIパラメータの属性列挙文字列配列</summary>
        static string[] VMDAREA_PARAM_335_TBL = {
	        "area1_ulx",        	//エリア1 検知領域左上の座標 X
	        "area1_uly",        	//エリア1 検知領域左上の座標 Y
	        "area1_brx",       	//エリア1 検知領域右下の座標 X(最大値)
	        "area1_bry",        	//エリア1 検知領域右下の座標 Y(最大値)
            "area2_ulx",       	//エリア2 検知領域左上の座標 X
	        "area2_uly",       	//エリア2 検知領域左上の座標 Y
	        "area2_brx",        	//エリア2 検知領域右下の座標 X(最大値)
	        "area2_bry",       	//エリア2 検知領域右下の座標 Y(最大値)
	        "area3_ulx",        	//エリア3 検知領域左上の座標 X
	        "area3_uly",        	//エリア3 検知領域左上の座標 Y
	        "area3_brx",        	//エリア3 検知領域右下の座標 X(最大値)
	        "area3_bry",       	//エリア3 検知領域右下の座標 Y(最大値)
	        "area4_ulx",       	//エリア4 検知領域左上の座標 X
	        "area4_uly",       	//エリア4 検知領域左上の座標 Y
	        "area4_brx",       	//エリア4 検知領域右下の座標 X(最大値)
	        "area4_bry",       	//エリア4 検知領域右下の座標 Y(最大値)
	        "area1_th",           //エリア1 有効
	        "area2_th",         //エリア2 有効
	        "area3_th",         //エリア3 有効
	        "area4_th",         //エリア4 有効
	        "area1_state",        //エリア1 検知領域 動作有効
	        "area2_state",      //エリア2 検知領域 動作有効
	        "area3_state",      //エリア3 検知領域 動作有効
	        "area4_state",      //エリア4 検知領域 動作有効
	        "area_sens",    	//エリア1 検知感度
	        "area_sens2",   	//エリア2 検知感度
	        "area_sens3",   	//エリア3 検知感度
	        "area_sens4",   	//エリア4 検知感度
	        "suspend_ld"   	    //動き検知 有効/無効
	    };

        /// <summary>セットアップファイルの置き場所</summary>
        protected string m_SetupFolerName;
        /// <summary>ファームでのセットアップファイル名</summary>
        protected string m_NewSetupFileName;
        #endregion メンバ変数

        #region プロパティ
        public override int ModelNo { get { return 51; } }
        /// <summary>カレントのセットアップファイル名</summary>
        public string CurSetupFileName
        {
            // Exposes the base-class field m_CurSetupFileName. The two-argument DownloadSetupFile
            // overload passes this field on as the save file name.
            get { return m_CurSetupFileName; }
        }
        /// <summary>セットアップファイルの置き場所(SF335)</summary>
        public string SetupFolerName
        {
            // Camera-side FTP directory that UploadFTPInfo changes into before sending the setup
            // file. The constructor sets it to the drive root.
            get { return m_SetupFolerName; }
        }
        /// <summary>ファームでのセットアップファイル名</summary>
        public string NewSetupFileName
        {
            // Used both as the name of the local temporary copy and as the remote file name in
            // UploadFTPInfo, so the two names stay identical.
            get { return m_NewSetupFileName; }
        }
        #endregion プロパティ

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlSF335()
        {
            // If initialisation throws, the instance is disposed before the exception propagates,
            // so whatever the base constructor set up is released before the caller sees the
            // failure.
            try
            {
                // The local temporary file under the per-address folder and the file written to
                // the camera over FTP both take this name.
                m_NewSetupFileName = "sp306setup.dat";
                // This is a path on the camera's FTP server, not a local Windows folder, even
                // though it is written like one.
                m_SetupFolerName = "C:\\";
            }
            catch
            {
                Dispose(true);
                // A bare throw rethrows the original exception object with its stack trace intact,
                // after Dispose has run.
                throw;
            }
        }
        #endregion コンストラクタ

        #region メソッド(public)
        /// <summary>
        /// カメラ本体についているセットアップファイルのダウンロード
        /// </summary>
        /// <param name="ipAddr">接続先IPアドレス</param>
        /// <param name="strWinSavePath">保存先フォルダー名</param>
        /// <returns></returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            // Uses the current setup file name as the save name and passes false as the trailing
            // flag to the four-argument overload. The flag is passed on unchanged.
            string strFileName = m_CurSetupFileName;
            return DownloadSetupFile(ipAddr, strWinSavePath, strFileName, false);
        }

        /// <summary>
        /// 指定のセットアップファイルのダウンロード
        /// </summary>
        /// <param name="ipAddr">接続先IPアドレス</param>
        /// <param name="strWinSavePath">保存先フォルダー名</param>
        /// <param name="strWinSaveFileName">保存先ファイル名</param>
        /// <returns></returns>
        public override int DownloadSetupFile(System.Net.IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            // Same as the two-argument form, but the caller chooses the save file name; the
            // trailing false flag is the same.
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }

        /// <summary>
        /// 付加情報1から付加情報3までのカメラ部データをアップロードする。
        /// </summary>
        /// <param name="ipAddr">接続先IPアドレス</param>
        /// <param name="strSetData">
        /// カメラ部データ
        /// データファイル先頭にコメントがあった場合はコメントの最後の改行コードまでも含んで突っ込んで下さい。
        /// 設定値は半角文字、区切り記号は半角コロン。設定値に半角コロンが入っている場合は、全角コロンとして送られてくる。
        /// </param>
        /// <returns></returns>
        public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
        {
            // Starts as undefined; the success path, both catch blocks and the parser call
            // overwrite it. The finally block reports OK or NG from whatever it holds when control
            // leaves the try.
            int ret = DeviceCtrl.RtnCodeUnDefine;
            WebResult webRes = null;
            AdminConsoleException exAcCmn = null;
            Exception exDotNet = null;
            string strRequest = null;
            int rebootTime;
            int[] iCGIhttpMethod = null;
            string[] strCGIName = null;			// CGI名
            string[] strCGIParm = null;			// CGIパラメータ
            ProtocolHttp proHttp = null;

            DateTime dtNow = DateTime.Now;
            try
            {
                // Parses the settings text into three parallel arrays; index i of each array
                // describes one request. A failing parse code is rethrown as
                // AdminConsoleException, so the catch below logs it and returns that same code
                // unchanged.
                ret = Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
                if (false == DeviceCtrl.IsSuccess(ret)) { throw new AdminConsoleException(ret); }

                string webPassword = m_strAdminPassword;
                string webUserName = m_strAdminUserName;
                int webPortNo = m_nHttpPortNo;
                // One HTTP client with the admin credentials and HTTP port serves every request in
                // the loop below.
                proHttp = new ProtocolHttp(ipAddr, webPortNo, webUserName, webPassword);

                // cnt comes from the name array. On success Setdata1ParamToUpload always assigns
                // the arrays, empty when no key matched, so the loop may send nothing and the
                // method still reports success.
                var cnt = strCGIName.Length;
                for (int i = 0; i < cnt; i++)
                {
                    // Method code 1 sends the parameters as a POST body. Any other code puts them
                    // in a GET query string. Setdata1ParamToUpload only emits 1, so the GET branch
                    // is not reached with its output.
                    if (1 == iCGIhttpMethod[i])
                    {
                        int iPostResponseCode = -1;
                        string strPostResponseMsg = string.Empty;
                        ret = proHttp.HttpPost(strCGIName[i], string.Empty, strCGIParm[i],
                                                ref iPostResponseCode, ref strPostResponseMsg);
                        // A successful POST moves on to the next request. The first failure logs
                        // the URI, CGI, parameters, HTTP state, response text and OS error, then
                        // returns, so later requests in the array are not sent.
                        if (proHttp.IsSuccess(ret))
                        { continue; }
                        SharedInstance.AppLog.Write(
                            string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                            proHttp.UriText, strCGIName[i], strCGIParm[i], iPostResponseCode, strPostResponseMsg, proHttp.LastOsError));
                        // The returned code pairs 5006 with the HTTP layer's result as detail. The
                        // finally block still runs and writes the elapsed time.
                        return DeviceCtrl.MakeDllRetCode(5006, ret);
                    }
                    else
                    {
                        //URI送信
                        strRequest = string.Format("{0}?{1}", strCGIName[i], strCGIParm[i]);
                        // The GET form appends the parameter string after '?' unchanged, giving a
                        // request of the form name?params.
                        webRes = proHttp.HttpGet(strRequest, ProtocolHttp.ResponseTypes.APPLICATION_CGI);

                        if (false == proHttp.IsSuccess(webRes.StatusCode))
                        {
                            SharedInstance.AppLog.Write(
                                string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                                proHttp.UriText, strCGIName[i], strCGIParm[i], webRes.StatusCode,
                                                webRes.ResponseString, proHttp.LastOsError));
                            // In the GET case the detail of the failure code is the HTTP status
                            // code rather than a protocol return value.
                            return DeviceCtrl.MakeDllRetCode(5006, webRes.StatusCode);
                        }
                    }
                }

                // Reached only when no request failed, including the case of zero requests.
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RtnCodeSuccess, DeviceCtrl.RtnCodeSuccess);
            }
            catch (AdminConsoleException exAc)
            {
                exAcCmn = exAc;
                WriteAppLog(exAcCmn);
                // Exceptions that carry a DLL return code pass it through, so a parse failure from
                // Setdata1ParamToUpload surfaces with its own code.
                ret = exAcCmn.ErrorCode;
            }
            catch (Exception ex)
            {
                exDotNet = ex;
                WriteAppLog(exDotNet);
                // Any other exception becomes 5006 with an unknown detail; the exception text goes
                // only to the application log.
                ret = DeviceCtrl.MakeDllRetCode(5006, DeviceCtrl.RtnCodeUnknown);
            }
            finally
            {
                String msg;
                if (DeviceCtrl.IsSuccess(ret)) { msg = "OK"; }
                else { msg = "NG"; }
                // Elapsed time and the OK/NG result go to the debug output only; nothing here
                // changes the return value.
                TimeSpan ts = DateTime.Now - dtNow;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), msg));
            }
            return ret;
        }

        /// <summary>
        /// FTPサーバー情報をアップロードする。
        /// 実際のFTPサーバー設定は画像アップロードで行われる
        /// </summary>
        /// <param name="ipAddr">接続先IPアドレス</param>
        /// <param name="getsyscfgData">FTPサーバー設定のカメラ部データ</param>
        /// <param name="strFileDataAll">ファイルの全データ(getsyscfgデータの全データ時のみ利用可)</param>
        /// <param name="camNwInfo">ネットワーク情報</param>
        /// <returns></returns>
        public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            DateTime dtNow = DateTime.Now;
            int ret = DeviceCtrl.RtnCodeUnDefine;
            ProtocolFtpExt proFtp = null;
            string fullPathFileName = string.Empty;
            string fullPath = string.Empty;
            AdminConsoleException exAcCmn = null;
            Exception exSys = null;
            // Per-camera working folder: the shared data path plus the address text from
            // ConvertIp. The temporary setup file is written here and removed in the finally
            // block.
            fullPath = string.Format(SharedInstance.DataPath + @"\" + ConvertIp.ToString(ipAddr.GetAddressBytes()));
            string webPassword = m_strAdminPassword;
            string webUserName = m_strAdminUserName;
            int webPortNo = m_nHttpPortNo;

            //FTP利用可否権の取得
            ProtocolHttp proHttp = new ProtocolHttp(ipAddr, webPortNo, webUserName, webPassword);
            // Set only when this call fetched the network info itself. The finally block uses it
            // so that a port opened on behalf of a caller who supplied camNwInfo is left for that
            // caller to close.
            bool isRelesePort = false;
            try
            {
                // Creates the working folder when it is missing; the finally block deletes it
                // again once it is empty.
                if (false == Directory.Exists(fullPath)) { Directory.CreateDirectory(fullPath); }
                fullPathFileName = fullPath + string.Format(@"\" + NewSetupFileName);
                // An existing file with the same name is reused as it is. Otherwise the getsyscfg
                // bytes are written one at a time, and a null array leaves an empty file that is
                // still uploaded.
                if (false == File.Exists(fullPathFileName))
                {
                    FileStream fileStream = new FileStream(fullPathFileName, FileMode.Create,
                        FileAccess.ReadWrite);

                    if (null != getsyscfgData)
                    {
                        for (int i = 0; i < getsyscfgData.Length; i++)
                        {
                            fileStream.WriteByte(getsyscfgData[i]);
                        }
                    }
                    fileStream.Close();
                }

                // A caller-supplied camNwInfo means the caller owns the FTP port state. Only on
                // this branch is the info downloaded and the port opened when the camera does not
                // already allow FTP.
                if (null == camNwInfo)
                {
                    isRelesePort = true;
                    camNwInfo = new CamNetworkInfo();
                    // A failure is wrapped as a network-info error code, with the original result
                    // kept as the detail.
                    ret = camNwInfo.DownloadNetworkInfo(proHttp);
                    if (false == DeviceCtrl.IsSuccess(ret)) { throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RtnCodeAcGetNetinfo, ret)); }
                    if (false == camNwInfo.CanAccessFtp)
                    {
                        // Opens the FTP port through an HTTP request. Before closing it, the
                        // finally block checks m_OpenedPortStateArry for the FTP slot.
                        ret = OpenPort(DeviceCtrl.UriSchemes.Ftp, proHttp, string.Empty);
                        if (false == DeviceCtrl.IsSuccess(ret))
                        { throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RtnCodeAcOpenPort, ret)); }
                    }
                }

                //FTP操作開始
                proFtp = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);
                // The FTP login uses the FtpPortNo, AdminUserName and AdminPassword properties,
                // not the local copies taken for the HTTP client.
                ret = proFtp.Connect();
                if (false == proFtp.IsSuccess(ret))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RtnCodeAcFtpConnect, ret));
                }

                // A 550 reply (file or folder not found) from the directory change is tolerated.
                // Any other failure aborts with a change-directory error code.
                int[] allowedNoticeFtpResCdTbl = { 550 };	//550:ファイル、またはフォルダが見つかりません。を許可
                ret = proFtp.ChangeDirectory(SetupFolerName);
                if (false == proFtp.IsSuccess(ret))
                {
                    if (allowedNoticeFtpResCdTbl[0] != ret)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RtnCodeAcFtpChangeDir, ret));
                    }
                    proFtp.Disconnect();
                }

                //アップロード
                ret = proFtp.UploadFile(fullPathFileName, NewSetupFileName);

                // On a failed upload the code logs the address and result, disconnects, closes the
                // port if the camera lacked FTP access, and returns a setup-upload error code. The
                // finally block then runs its own cleanup as well.
                if (false == proFtp.IsSuccess(ret))
                {
                    SharedInstance.AppLog.Write(string.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}",
                        ConvertIp.ToString(ipAddr.GetAddressBytes()), ret));

                    proFtp.Disconnect();
                    if (false == camNwInfo.CanAccessFtp)
                    { ClosePort(DeviceCtrl.UriSchemes.Ftp, proHttp, string.Empty); }
                    return DeviceCtrl.MakeDllRetCode(DeviceCtrl.RtnCodeFtpCtrlSetupUpload, ret);
                }
                //FTP操作の終わり
                proFtp.Disconnect();

                //カメラ再起動待ち
                WaitForReboot();

                // Set after the fixed reboot wait returns; the wait's own result does not change
                // this value.
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RtnCodeSuccess, DeviceCtrl.RtnCodeSuccess);
            }
            catch (AdminConsoleException exAc)
            {
                exAcCmn = exAc;
                WriteAppLog(exAcCmn);
                ret = exAcCmn.ErrorCode;
            }
            catch (Exception ex)
            {
                exSys = ex;
                WriteAppLog(exSys);
                ret = DeviceCtrl.MakeDllRetCode(5006, DeviceCtrl.RtnCodeUnknown);
            }
            finally
            {
                // Disconnecting here as well covers exceptions thrown after Connect succeeded but
                // before the explicit Disconnect calls.
                if (null != proFtp)
                {
                    if (proFtp.IsConnected)
                    { proFtp.Disconnect(); }
                }

                //FTP利用拒否
                if (true == isRelesePort && null != camNwInfo && false == camNwInfo.CanAccessFtp)
                {
                    // The port is closed only if the FTP slot records it as opened. A close
                    // failure replaces ret even when the upload itself succeeded, so the caller
                    // sees a close-port error.
                    if (m_OpenedPortStateArry[(int)DeviceCtrl.SettingDevicePorts.FtpPort])
                    {
                        int retClosePort = ClosePort(DeviceCtrl.UriSchemes.Ftp, proHttp, string.Empty);
                        if (false == DeviceCtrl.IsSuccess(retClosePort))
                        {
                            ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RtnCodeAcClosePort, retClosePort);
                        }
                    }
                }

                //一時ファイルの削除
                if ((false == string.IsNullOrEmpty(fullPathFileName)) && (true == File.Exists(fullPathFileName)))
                {
                    // The temporary file is deleted whether the upload succeeded or not, including
                    // a pre-existing file that was reused instead of written.
                    File.Delete(fullPathFileName);
                    if ((true == Directory.Exists(fullPath)) && (0 == Directory.GetFileSystemEntries(fullPath).Length))
                    {
                        // Directory.Delete is non-recursive here, so the per-address folder is
                        // removed only when nothing else is left in it.
                        Directory.Delete(fullPath);
                    }
                }

                String msg;
                if (DeviceCtrl.IsSuccess(ret)) { msg = "OK"; }
                else { msg = "NG"; }
                TimeSpan ts = DateTime.Now - dtNow;
                Debug.WriteLine(string.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), msg));
            }

            return ret;
        }

        /// <summary>
        /// 付加情報1から付加情報3より、付加情報2を分離して先に送信する。
        /// 付加情報２の要素にネットワーク速度の変更がある場合はカメラ再起動操作を行う。
        /// </summary>
        /// <param name="ipAddr">接続先IPアドレス</param>
        /// <param name="strSetData">
        /// カメラ部データの前半部
        /// データファイル先頭にコメントがあった場合はコメントの最後の改行コードまでも含んで突っ込んで下さい。
        /// 設定値は文字、区切り記号は半角コロン。
        /// 設定値に半角コロンが入っている場合は、全角コロンとして送られてくる
        /// </param>
        /// <param name="camNwInfo">カメラ本体がもつネットワーク情報</param>
        /// <returns></returns>
        public override int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
            int ret = DeviceCtrl.RtnCodeUnDefine;
            WebResult webRes = null;
            AdminConsoleException exAcCmn = null;
            Exception exDotNet = null;
            string strRequest = null;
            int rebootTime;
            int[] iCGIhttpMethod = null;
            string[] strCGIName = null;			// CGI名
            string[] strCGIParm = null;			// CGIパラメータ
            bool[] breboot = null;				// カメラを再起動する
            ProtocolHttp proHttp = null;

            DateTime dtNow = DateTime.Now;
            try
            {
                // Besides the three request arrays, this fills breboot with one flag per request.
                // It also uses camNwInfo to decide whether the requested network speed differs
                // from the camera's current speed.
                ret = Setdata2ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm, ref breboot, camNwInfo);
                if (false == DeviceCtrl.IsSuccess(ret)) { throw new AdminConsoleException(ret); }

                string webPassword = m_strAdminPassword;
                string webUserName = m_strAdminUserName;
                int webPortNo = m_nHttpPortNo;
                proHttp = new ProtocolHttp(ipAddr, webPortNo, webUserName, webPassword);

                // Setdata2ParamToUpload leaves the arrays untouched when it built no request, so
                // they stay null here; a null name array is treated as nothing to send, and the
                // call still succeeds.
                var cnt = (null == strCGIName) ? 0 : strCGIName.Length;
                for (int i = 0; i < cnt; i++)
                {
                    if (1 == iCGIhttpMethod[i])
                    {
                        int iPostResponseCode = -1;
                        string strPostResponseMsg = string.Empty;
                        ret = proHttp.HttpPost(strCGIName[i], string.Empty, strCGIParm[i],
                                                ref iPostResponseCode, ref strPostResponseMsg);
                        if (false == proHttp.IsSuccess(ret))
                        {
                            SharedInstance.AppLog.Write(
                                string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                                proHttp.UriText, strCGIName[i], strCGIParm[i], iPostResponseCode, strPostResponseMsg, proHttp.LastOsError));
                            return DeviceCtrl.MakeDllRetCode(5006, ret);
                        }
                        else
                        {
                            // A request whose reboot flag is set (the network speed change) blocks
                            // here until WaitForReboot returns, before the next request goes out.
                            if (breboot[i])
                            {
                                //カメラ再起動待ち
                                WaitForReboot();
                            }
                        }
                    }
                    else
                    {
                        //URI送信
                        strRequest = string.Format("{0}?{1}", strCGIName[i], strCGIParm[i]);
                        webRes = proHttp.HttpGet(strRequest, ProtocolHttp.ResponseTypes.APPLICATION_CGI);

                        if (false == proHttp.IsSuccess(webRes.StatusCode))
                        {
                            SharedInstance.AppLog.Write(
                                string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                                proHttp.UriText, strCGIName[i], strCGIParm[i], webRes.StatusCode,
                                                webRes.ResponseString, proHttp.LastOsError));
                            return DeviceCtrl.MakeDllRetCode(5006, webRes.StatusCode);
                        }
                        else
                        {
                            // GET requests honour the reboot flag the same way.
                            // Setdata2ParamToUpload only emits method 1, so this branch is not
                            // reached with its output.
                            if (breboot[i])
                            {
                                //カメラ再起動待ち
                                WaitForReboot();
                            }
                        }
                    }
                }

                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RtnCodeSuccess, DeviceCtrl.RtnCodeSuccess);
            }
            catch (AdminConsoleException exAc)
            {
                exAcCmn = exAc;
                WriteAppLog(exAcCmn);
                ret = exAcCmn.ErrorCode;
            }
            catch (Exception ex)
            {
                exDotNet = ex;
                WriteAppLog(exDotNet);
                ret = DeviceCtrl.MakeDllRetCode(5006, DeviceCtrl.RtnCodeUnknown);
            }
            finally
            {
                String msg;
                if (DeviceCtrl.IsSuccess(ret)) { msg = "OK"; }
                else { msg = "NG"; }
                TimeSpan ts = DateTime.Now - dtNow;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), msg));
            }
            return ret;
        }
        #endregion メソッド(public)


        #region メソッド(protected)
        /// <summary>
        /// カメラ再起動待ち
        /// ファーム書き込み中は応答しないからsleepさせる。
        /// </summary>
        /// <param name="iPAddress">IPアドレス</param>
        /// <param name="httpPortNo">ポート番号</param>
        /// <param name="userName">ユーザー名</param>
        /// <param name="password">パスワード</param>
        /// <returns></returns>
        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            // Sleeps a fixed 60 seconds first because the camera does not answer while it writes
            // firmware; the base class then performs its own wait with the same arguments.
            Thread.Sleep(60 * 1000);

            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }

        /// <summary>
        /// カメラ再起動処理
        /// </summary>
        /// <returns></returns>
        protected override int WaitForReboot()
        {
            // Waits up to 60 one-second steps and checks the shared CamCtrl.m_IsAbort flag before
            // each step. Only after the full 60 seconds does the base WaitForReboot run.
            for (int i = 0; i < 60; i++)
            {
                if (CamCtrl.m_IsAbort)
                {
                    Debug.WriteLine("再起動待ち中断(i-PROカメラ:SF335)");
                    // An abort returns at once with success as the main code and user-cancelled as
                    // the detail, skipping the base wait entirely.
                    return DeviceCtrl.MakeDllRetCode(DeviceCtrl.RtnCodeSuccess, DeviceCtrl.RtnCodeUserCanceled);
                }
                Thread.Sleep(1000);
            }

            return base.WaitForReboot();
        }

        /// <summary>
        /// CGI名称番号、CGIパラメータ名テーブル生成
        /// </summary>
        protected override void CreateCgiParameterNameTable()
        {
            // Pass-through: this model keeps the CGI name and parameter tables that the base class
            // builds.
            base.CreateCgiParameterNameTable();
        }

        /// <summary>
        /// アップロードすべきCGI情報テーブルの生成
        /// </summary>
        protected override void CreateUploadCgiSequence()
        {
            // Pass-through: the upload order of CGI requests is the base class's sequence.
            base.CreateUploadCgiSequence();
        }

        /// <summary>
        /// FTPサーバー情報の設定情報取得
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="strWinSavePath">保存場所</param>
        /// <param name="strWinSaveFileName">保存ファイル名</param>
        /// <param name="camNwInfo">カメラ部ネットワーク情報</param>
        /// <returns></returns>
        protected override int GetFTPInfo(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo)
        {
            DateTime dtNow = DateTime.Now;
            int ret = DeviceCtrl.RtnCodeUnDefine;
            LogInfoFtp dataFtp = null;
            int[] allowedNoticeFtpResCdTbl = null;	//550:ファイル、またはリが見つかりませんを許可

            string webPassword = m_strAdminPassword;
            string webUserName = m_strAdminUserName;
            int webPortNo = m_nHttpPortNo;
            // Same port-handling pattern as UploadFTPInfo. This client is used for the network
            // info and the FTP port open/close, not for the transfer.
            ProtocolHttp proHttp = new ProtocolHttp(ipAddr, webPortNo, webUserName, webPassword);
            string sourceFileName = null;
            string curFileName = null;
            AdminConsoleException exAcCmn = null;
            Exception exSys = null;
            ProtocolFtpExt proFtp = null;
            bool isRelesePort = false;
            try
            {
                // A descriptor of type File, so the single-file branch below is taken. The file
                // name and folder values it carries drive the directory change and the download.
                dataFtp = new LogInfoFtp(LogInfoFtp.UnitTypes.File, "C:\\", ".", "system.cfg", "C_Drive");

                curFileName = strWinSavePath;
                // The save folder is created up front so that DownloadFile can write into it.
                if (false == Directory.Exists(strWinSavePath))
                { Directory.CreateDirectory(strWinSavePath); }

                // As in UploadFTPInfo, network info is fetched and the FTP port opened only when
                // the caller passed no camNwInfo. isRelesePort then lets the finally block close
                // that port.
                if (null == camNwInfo)
                {
                    isRelesePort = true;
                    camNwInfo = new CamNetworkInfo();
                    ret = camNwInfo.DownloadNetworkInfo(proHttp);
                    if (false == DeviceCtrl.IsSuccess(ret))
                    { throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RtnCodeAcGetNetinfo, ret)); }
                    if (false == camNwInfo.CanAccessFtp)
                    {
                        ret = OpenPort(DeviceCtrl.UriSchemes.Ftp, proHttp, string.Empty);
                        if (false == DeviceCtrl.IsSuccess(ret))
                        { throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RtnCodeAcOpenPort, ret)); }
                    }
                }

                //FTP操作開始
                proFtp = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);
                ret = proFtp.Connect();
                if (false == proFtp.IsSuccess(ret))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RtnCodeAcFtpConnect, ret));
                }
                // 550 (not found) is tolerated on the directory change and again when checking the
                // download result, so a missing file on the camera still ends in success.
                allowedNoticeFtpResCdTbl = new int[] { 550 };	//550:ファイル、またはリが見つかりませんを許可
                // The directory change is skipped when DriveName is empty or ".", and the session
                // stays in its login directory.
                if (false == string.IsNullOrEmpty(dataFtp.DriveName) && "." != dataFtp.DriveName)
                {
                    ret = proFtp.ChangeDirectory(dataFtp.DriveName);
                    if (false == proFtp.IsSuccess(ret))
                    {
                        if (allowedNoticeFtpResCdTbl[0] != ret)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RtnCodeAcFtpChangeDir, ret));
                        }

                        proFtp.Disconnect();
                    }
                }

                //ダウンロード
                if (LogInfoFtp.UnitTypes.Folder == dataFtp.UnitType)
                {
                    // The folder branch saves under strWinSavePath combined with the descriptor's
                    // save folder name and uses the same 550 allowance.
                    ret = DownloadFtpFolder(proFtp, dataFtp.FolderName, Path.Combine(strWinSavePath, dataFtp.SaveFolderName), allowedNoticeFtpResCdTbl);
                    if (false == DeviceCtrl.IsSuccess(ret)
                        && allowedNoticeFtpResCdTbl[0] != DeviceCtrl.GetDllErrDetail(ret))
                    {
                        throw new AdminConsoleException(ret);
                    }
                }
                else
                {
                    sourceFileName = string.Format("{0}", dataFtp.FileName);
                    // The local name is the caller's name plus ".dat"; for example, "cam01" is
                    // saved as cam01.dat in strWinSavePath.
                    curFileName = string.Format("{0}.dat", strWinSaveFileName);
                    ret = proFtp.DownloadFile(sourceFileName, Path.Combine(strWinSavePath, curFileName));

                    if (false == proFtp.IsSuccess(ret)
                        && allowedNoticeFtpResCdTbl[0] != DeviceCtrl.GetDllErrDetail(ret))
                    {
                        throw new AdminConsoleException(ret);
                    }
                }

                //FTP操作の終わり
                proFtp.Disconnect();
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RtnCodeSuccess, DeviceCtrl.RtnCodeSuccess);
            }
            catch (AdminConsoleException exAc)
            {
                exAcCmn = exAc;
                WriteAppLog(exAcCmn);
                ret = exAcCmn.ErrorCode;
            }
            catch (Exception ex)
            {
                exSys = ex;
                WriteAppLog(exSys);
                // Unexpected exceptions map to 5007 here, whereas the upload paths in this class
                // use 5006.
                ret = DeviceCtrl.MakeDllRetCode(5007, DeviceCtrl.RtnCodeUnknown);
            }
            finally
            {
                if (null != proFtp)
                {
                    if (proFtp.IsConnected)
                    { proFtp.Disconnect(); }
                }

                //FTP利用拒否
                if (true == isRelesePort && null != camNwInfo && false == camNwInfo.CanAccessFtp)
                {
                    // The port is closed only when this call fetched network info itself, the
                    // camera lacked FTP access, and the FTP slot records the port as opened. A
                    // close failure overrides ret.
                    if (m_OpenedPortStateArry[(int)DeviceCtrl.SettingDevicePorts.FtpPort])
                    {
                        int retClosePort = ClosePort(DeviceCtrl.UriSchemes.Ftp, proHttp, string.Empty);
                        if (false == DeviceCtrl.IsSuccess(retClosePort))
                        {
                            ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RtnCodeAcClosePort, retClosePort);
                        }
                    }
                }

                string msg;
                if (DeviceCtrl.IsSuccess(ret)) { msg = "OK"; }
                else { msg = "NG"; }
                TimeSpan ts = DateTime.Now - dtNow;
                Debug.WriteLine(string.Format("【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}",
                    ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), msg));
            }

            return ret;
        }

        /// <summary>
        /// カメラ部データの取得
        /// </summary>
        /// <param name="ipAddr">取得先IPアドレス</param>
        /// <param name="numData">num</param>
        /// <param name="addData">add</param>
        /// <param name="sizeData">size</param>
        /// <param name="resData">res</param>
        /// <returns>
        /// カメラ部データ取得結果
        /// 詳細リターンコードはDllRtnCode.csを見よ
        /// </returns>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            DateTime dtNow = DateTime.Now;
            int ret = DeviceCtrl.RtnCodeUnDefine;
            // Fixed read request. The returned HTML carries its values in table cells marked
            // class="CssTdLJ", which are located in order below.
            string strRequest = "/cgi-bin/cam_evr?mode=re&add=0213&size=0E";
            string strResponse;
            int position = 0;
            WebResult webRes = null;
            AdminConsoleException exAcCmn = null;
            Exception exDotNet = null;
            string strWork;
            byte[] wkData;
            try
            {
                webRes = null;
                // Builds its own HTTP client from the HttpPortNo, AdminUserName and AdminPassword
                // properties. A non-success status throws with 5007 and that status as detail.
                ProtocolHttp proHttp = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);
                webRes = proHttp.HttpGet(strRequest, ProtocolHttp.ResponseTypes.APPLICATION_CGI);
                if (false == proHttp.IsSuccess(webRes.StatusCode))
                {
                    throw new AdminConsoleException(
                        DeviceCtrl.MakeDllRetCode(5007, webRes.StatusCode));
                }

                strResponse = string.Copy(webRes.ResponseString);
                position = 0;
                Encoding enc = System.Text.Encoding.UTF8;

                //num data
                position = strResponse.IndexOf("class=\"CssTdLJ\">", 0);		// CGIより返却されたHTMLを解析
                int valuePosHead = position + 16;									// 16はClassのあとのタグ'class="CssTdLJ("の文字長
                // The value text runs from just after the marker up to the next '<', which is the
                // cell's closing tag.
                int valueLen = strResponse.IndexOf("<", valuePosHead) - valuePosHead;
                // Parses the cell as hexadecimal. Up to four hex digits fit; text above 7FFF
                // parses as a negative Int16, and the ushort cast keeps the same bit pattern, so
                // "8000" becomes 0x8000.
                ushort value = (ushort)(Int16.Parse(strResponse.Substring(valuePosHead, valueLen), NumberStyles.AllowHexSpecifier));
                byte[] wkByte = BitConverter.GetBytes(value);
                wkData = new byte[wkByte.Length];
                // BitConverter yields bytes in machine order, and this loop reverses them; for
                // example, 0x1A2B becomes {0x1A, 0x2B} on a little-endian machine.
                for (int j = 0; j < wkData.Length; j++)
                {
                    wkData[j] = wkByte[wkByte.Length - j - 1];				// DeviceCtrl.csでリトルエーンディアンへ変換しているため
                }
                // The value from the first cell is stored in addData.
                addData = wkData;

                //size data
                position = strResponse.IndexOf("class=\"CssTdLJ\">", position + 1);
                valuePosHead = position + 16;									// 16はClassのあとのタグ'class="CssTdLJ("の文字長
                valueLen = strResponse.IndexOf("<", valuePosHead) - valuePosHead;
                value = (ushort)(Int16.Parse(strResponse.Substring(valuePosHead, valueLen), NumberStyles.AllowHexSpecifier));
                // The second cell goes to sizeData in BitConverter's native byte order, without
                // the reversal applied to addData.
                sizeData = BitConverter.GetBytes(value);

                //res data
                position = strResponse.IndexOf("class=\"CssTdLJ\">", position + 1);
                position += 16;											// 16はClassのあとのタグ'class="CssTdLJ("の文字長
                valueLen = (int)(strResponse.IndexOf("<", position) - position);
                strWork = strResponse.Substring(position, valueLen);
                // The third cell is not parsed as a number: its text is kept as UTF-8 bytes in
                // resData. After it, numData is set to the constant 1 in native byte order.
                wkData = new byte[enc.GetByteCount(strWork)];
                wkData = enc.GetBytes(strWork);
                resData = wkData;

                //num data
                numData = BitConverter.GetBytes((UInt16)Int16.Parse(string.Format("01")
                                                        , NumberStyles.AllowHexSpecifier));

                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RtnCodeSuccess, DeviceCtrl.RtnCodeSuccess);
            }
            catch (AdminConsoleException exAc)
            {
                exAcCmn = exAc;
                WriteAppLog(exAcCmn);
                ret = exAcCmn.ErrorCode;
            }
            catch (Exception ex)
            {
                exDotNet = ex;
                WriteAppLog(exDotNet);
                ret = DeviceCtrl.MakeDllRetCode(5007, DeviceCtrl.RtnCodeUnknown);
            }
            finally
            {
                String msg;
                if (DeviceCtrl.IsSuccess(ret)) { msg = "OK"; }
                else { msg = "NG"; }
                TimeSpan ts = DateTime.Now - dtNow;
                Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                    ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), msg));
            }
            return ret;
        }

        /// <summary>
        /// 付加情報1をアップロードするパラメータ生成
        /// </summary>
        /// <param name="strSetData">付加情報1カメラ部データ</param>
        /// <param name="iCGIhttpMethod">CGI通信方法</param>
        /// <param name="strCGIName">CGI名</param>
        /// <param name="strCGIParm">CGIパラメータ</param>
        /// <returns></returns>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            int ret = DeviceCtrl.RtnCodeUnDefine;

            DateTime dtNow = DateTime.Now;
            try
            {
                int loopCnt;
                int lineNum1 = 0;
                int index = 0;
                int posHead = 0;
                int valLen = 0;
                List<string> cgiParamRow = new List<string>();

                List<int> iCGIhttpMethodList = new List<int>();			// CGI通信方法
                List<string> strCGINameList = new List<string>();			// CGI名
                List<string> strCGIParmList = new List<string>();			// CGIパラメータ

                string sStr = string.Empty;
                string sVal = string.Empty;
                string baseCgiHandle = null;
                string baseCgiParm = null;

                //パラメータ生成
                loopCnt = IMAGE_ADJUST_335_TBL.Length;
                // IMAGE_ADJUST_335_TBL and IMAGE_ADJUST_PARAM_335_TBL are matched by index: the
                // value found after the key at index i is sent as name=value, with the name at the
                // same index. For example, a WDR value is sent as sd=value, so both tables must
                // keep the same length and order.
                for (index = 0; index < loopCnt; index++)
                {
                    posHead = 0;
                    valLen = 0;
                    // The "BW," entry must start a line. Because its key already contains the
                    // comma, only one more character is skipped before the value instead of two.
                    if ("BW," == IMAGE_ADJUST_335_TBL[index])
                    {
                        //BW,XX,XX,XXだった場合「BW,」を探して、先頭に＾を持つ「BW,」を探す
                        while (posHead <= strSetData.Length)
                        {
                            //BW,はBWLEVELなどにもHITするので、+の値に3を設定して検索する
                            posHead = strSetData.IndexOf(IMAGE_ADJUST_335_TBL[index], posHead);
                            if (posHead < 0)
                            { break; }
                            // Position 0 counts as a line start, so a "BW," key on the first line
                            // of the text also matches.
                            sStr = (0 == posHead) ? "\n" : strSetData.Substring(posHead - 1, 1);
                            //見つかった場合はX番目が\nであるかを確認する
                            if ("\n" == sStr)
                            {
                                valLen = posHead + IMAGE_ADJUST_335_TBL[index].Length + 1;		// 1はセパレータ分
                                lineNum1 = strSetData.IndexOf("\n", valLen) + (-2 - valLen);	// -2は、末尾の\r\nを省く
                                if (lineNum1 < 0)
                                {// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
                                    lineNum1 = strSetData.IndexOf("\"", valLen) - valLen;
                                }
                                sVal = strSetData.Substring(valLen, lineNum1);

                                cgiParamRow.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_335_TBL[index], sVal));

                                break;
                            }

                            //行頭のチェック対象文字に掛かたのがBW,ではなかったので＋１して検索する
                            ++posHead;
                        }
                        // The generic search below is skipped for this entry whether or not a
                        // line-start match was found.
                        continue;
                    }
                    // Other keys are taken at their first occurrence anywhere in the text, not
                    // only at a line start.
                    posHead = strSetData.IndexOf(IMAGE_ADJUST_335_TBL[index], 0);
                    // Trace for a line WDR,"3" followed by \r\n at offset p: valLen = p+5 points
                    // at 3, '\n' is at p+8, so lineNum1 = p+8-2-(p+5) = 1 and sVal is "3".
                    if (0 <= posHead)
                    {
                        valLen = posHead + IMAGE_ADJUST_335_TBL[index].Length + 2;		// 2はセパレータ分
                        lineNum1 = strSetData.IndexOf("\n", valLen) + (-2 - valLen);		// -2は、末尾の\r\nを省く
                        if (lineNum1 < 0)
                        {// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
                            lineNum1 = strSetData.IndexOf("\"", valLen) - valLen;
                        }
                        sVal = strSetData.Substring(valLen, lineNum1);

                        cgiParamRow.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_335_TBL[index], sVal));
                    }
                }
                // When any image value was found, three POST requests are queued in this order:
                // get_camdetail with picture=detail, then image_adjust twice with the same
                // combined parameters.
                if (0 < cgiParamRow.Count)
                {
                    iCGIhttpMethodList.Add(1);
                    strCGINameList.Add(string.Format("/cgi-bin/get_camdetail"));
                    strCGIParmList.Add(string.Format("picture=detail"));
                    iCGIhttpMethodList.Add(1);
                    strCGINameList.Add(string.Format("/cgi-bin/image_adjust"));
                    strCGIParmList.Add(CombainCGIParms(cgiParamRow));
                    iCGIhttpMethodList.Add(1);
                    strCGINameList.Add(string.Format("/cgi-bin/image_adjust"));
                    strCGIParmList.Add(CombainCGIParms(cgiParamRow));
                    // Cleared so the privacy-mask section starts collecting into an empty row
                    // list.
                    cgiParamRow.Clear();
                }

                //プライバシーマスク
                loopCnt = PRIVACYMODE_335_TBL.Length;
                // PRIVACYMODE_335_TBL pairs by index with PRIVACYMODE_PARAM_335_TBL; for example,
                // PRVULX1 is sent as area1_ulx and PRVMODE2 as zone2_display.
                for (index = 0; index < loopCnt; index++)
                {
                    posHead = 0;
                    valLen = 0;

                    posHead = strSetData.IndexOf(PRIVACYMODE_335_TBL[index], 0);
                    if (0 <= posHead)
                    {
                        valLen = posHead + PRIVACYMODE_335_TBL[index].Length + 2;	// 2はセパレータ分
                        lineNum1 = strSetData.IndexOf("\n", valLen) + (-2 - valLen);	// -2は、末尾の\r\nを省く
                        if (lineNum1 < 0)
                        {// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
                            lineNum1 = strSetData.IndexOf("\"", valLen) - valLen;
                        }
                        sVal = strSetData.Substring(valLen, lineNum1);

                        cgiParamRow.Add(string.Format("{0}={1}", PRIVACYMODE_PARAM_335_TBL[index], sVal));
                    }
                }
                // All found mask values go into one privacymode request. No request is queued when
                // no mask key matched.
                if (0 < cgiParamRow.Count)
                {
                    strCGINameList.Add(string.Format("/cgi-bin/privacymode"));
                    strCGIParmList.Add(CombainCGIParms(cgiParamRow));
                    iCGIhttpMethodList.Add(1);
                    cgiParamRow.Clear();
                }

                //VMD
                loopCnt = VMDAREA_335_TBL.Length;
                // VMDAREA_335_TBL pairs by index with VMDAREA_PARAM_335_TBL, 29 entries each; for
                // example, VMDAREA is sent as area1_th, VMDSENSE as area_sens and VMDLIGHTC as
                // suspend_ld.
                for (index = 0; index < loopCnt; index++)
                {
                    posHead = 0;
                    valLen = 0;

                    posHead = strSetData.IndexOf(VMDAREA_335_TBL[index], 0);
                    if (0 <= posHead)
                    {
                        valLen = posHead + VMDAREA_335_TBL[index].Length + 2;		// 2はセパレータ分
                        lineNum1 = strSetData.IndexOf("\n", valLen) + (-2 - valLen);	// -2は、末尾の\r\nを省く
                        if (lineNum1 < 0)
                        {// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
                            lineNum1 = strSetData.IndexOf("\"", valLen) - valLen;
                        }
                        // In this table only, a computed length of zero is widened to two
                        // characters before the substring is taken.
                        if (0 == lineNum1) { lineNum1 = 2; }
                        sVal = strSetData.Substring(valLen, lineNum1);

                        cgiParamRow.Add(string.Format("{0}={1}", VMDAREA_PARAM_335_TBL[index], sVal));
                    }
                }
                // All VMD values found go into one set_vmdarea request, which follows the image
                // and privacy requests in the arrays.
                if (0 < cgiParamRow.Count)
                {
                    strCGINameList.Add(string.Format("/cgi-bin/set_vmdarea"));
                    strCGIParmList.Add(CombainCGIParms(cgiParamRow));
                    iCGIhttpMethodList.Add(1);
                    cgiParamRow.Clear();
                }

                // The outputs are assigned from the lists. When no command was built they are
                // set to empty arrays.
                if (0 < iCGIhttpMethodList.Count)
                {
                    iCGIhttpMethod = iCGIhttpMethodList.ToArray();
                    strCGIName = strCGINameList.ToArray();
                    strCGIParm = strCGIParmList.ToArray();
                }
                else
                {
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                }

                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RtnCodeSuccess, DeviceCtrl.RtnCodeSuccess);
            }
            catch (AdminConsoleException exAc)
            {
                WriteAppLog(exAc);
                ret = exAc.ErrorCode;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                // Any exception from parsing ends here as error 5006 with an unknown detail, e.g.
                // a key line with neither '\n' nor a closing quote after it.
                ret = DeviceCtrl.MakeDllRetCode(5006, DeviceCtrl.RtnCodeUnknown);
            }
            finally
            {
                String msg;
                if (DeviceCtrl.IsSuccess(ret)) { msg = "OK"; }
                else { msg = "NG"; }
                TimeSpan ts = DateTime.Now - dtNow;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}",
                    ts.TotalSeconds, msg));
            }

            return ret;
        }

        /// <summary>
        /// 付加情報2をアップロードするパラメータ生成
        /// </summary>
        /// <param name="strSetData">付加情報2カメラ部データ</param>
        /// <param name="iCGIhttpMethod">CGI通信方法</param>
        /// <param name="strCGIName">CGI名</param>
        /// <param name="strCGIParm">CGIパラメータ</param>
        /// <param name="breboot">カメラ再起動が必要か</param>
        /// <param name="camNwInfo">カメラ部ネットワーク情報</param>
        /// <returns></returns>
        protected override int Setdata2ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo)
        {
            int ret = DeviceCtrl.RtnCodeUnDefine;
            DateTime dtNow = DateTime.Now;
            try
            {
                int lineNum1 = 0;
                int index = 0;
                int posHead = 0;
                int valLen = 0;
                int cmdCnt = 0;
                List<string> cgiParamRow = new List<string>();

                List<int> iCGIhttpMethodList = new List<int>();			// CGI通信方法
                List<string> strCGINameList = new List<string>();			// CGI名
                List<string> strCGIParmList = new List<string>();			// CGIパラメータ
                List<bool> rbootList = new List<bool>();

                string sStr = string.Empty;
                string sAryNW = string.Empty;
                string sVal = string.Empty;
                string baseCgiHandle = null;
                string baseCgiParm = null;

                //パラメータ生成

                //帯域制限

                index = 0;
                // Scans for BWC and moves one character past each hit that does not start a line.
                // The scan stops at the first line-start hit or when no BWC remains, so at most
                // one bandwidth request is built.
                while (index <= strSetData.Length)
                {
                    //BWCはminbwc/maxbwc/intvminbwc/intvmaxbwcなどにもHITするので、+の値に3を設定して検索する
                    index = strSetData.IndexOf("BWC", index);
                    if (index < 0)
                    { break; }
                    //BWCの直前が\nであるかを確認する
                    if (0 == index || "\n" == strSetData.Substring(index - 1, 1))
                    {
                        posHead = index + 5;	// 行頭の'BWC,'は５文字
                        // Trace for BWC,"2048" followed by \r\n at offset p: posHead = p+5 points
                        // at 2, '\n' is at p+11, so lineNum1 = 4 and the request parameter is
                        // bandwidth=2048.
                        lineNum1 = strSetData.IndexOf("\n", posHead) + (-2 - posHead);
                        if (lineNum1 < 0)
                        {// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
                            lineNum1 = strSetData.IndexOf("\"", posHead) - posHead;
                        }
                        sVal = strSetData.Substring(posHead, lineNum1);

                        ++cmdCnt;
                        iCGIhttpMethodList.Add(1);
                        strCGINameList.Add(string.Format("/cgi-bin/set_bandwidth"));
                        strCGIParmList.Add(string.Format("bandwidth={0}", sVal));
                        // The bandwidth request is flagged for no reboot, so UploadSetdata2 sends
                        // the next request right away.
                        rbootList.Add(false);
                        break;
                    }

                    //行頭のチェック対象文字にひかからなかったので検索位置を１つ送る
                    ++index;
                }

                //ネットワーク速度
                posHead = 0;
                valLen = 0;
                // Only the first occurrence of SPEED anywhere in the text is used.
                posHead = strSetData.IndexOf("SPEED", 0);
                if (0 <= posHead)
                {
                    valLen = posHead + 7;	//１番目のカンマ迄の文字数分
                    lineNum1 = strSetData.IndexOf("\n", valLen) + (-2 - valLen);	// -2は、末尾の\r\nを省く
                    if (lineNum1 < 0)
                    {// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
                        lineNum1 = strSetData.IndexOf("\"", valLen) - valLen;
                    }
                    sAryNW = strSetData.Substring(valLen, lineNum1);

                    // Compared as exact strings with the camera's current speed; an equal value
                    // queues nothing. camNwInfo must be non-null when SPEED is present, otherwise
                    // the exception ends here as 5006.
                    if (sAryNW != camNwInfo.GetNetworkSpeed)
                    {
                        ++cmdCnt;
                        iCGIhttpMethodList.Add(1);
                        strCGINameList.Add(string.Format("/cgi-bin/network"));
                        strCGIParmList.Add(string.Format("speed={0}", sAryNW));
                        // Flagged for reboot, so UploadSetdata2 waits through WaitForReboot after
                        // the speed request succeeds.
                        rbootList.Add(true);
                    }
                }

                // With no request built, the ref arrays keep what the caller passed in;
                // UploadSetdata2 passes null and reads that as nothing to send.
                if (0 < cmdCnt)
                {
                    iCGIhttpMethod = iCGIhttpMethodList.ToArray();
                    strCGIName = strCGINameList.ToArray();
                    strCGIParm = strCGIParmList.ToArray();
                    breboot = rbootList.ToArray();
                }

                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RtnCodeSuccess, DeviceCtrl.RtnCodeSuccess);
            }
            catch (AdminConsoleException exAc)
            {
                WriteAppLog(exAc);
                ret = exAc.ErrorCode;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                ret = DeviceCtrl.MakeDllRetCode(5006, DeviceCtrl.RtnCodeUnknown);
            }
            finally
            {
                String msg;
                if (DeviceCtrl.IsSuccess(ret)) { msg = "OK"; }
                else { msg = "NG"; }
                TimeSpan ts = DateTime.Now - dtNow;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}",
                    ts.TotalSeconds, msg));
            }
            return ret;
        }

        /// <summary>
        /// 一覧表示用音声入力感度の変換情報生成
        /// </summary>
        protected override void CreateDeviceValTableAudioSens()
        {
            // Pass-through: this model uses the base audio sensitivity table.
            base.CreateDeviceValTableAudioSens();
        }

        /// <summary>
        /// 一覧表示用JPEG解像度変換情報生成
        /// </summary>
        protected override void CreateDeviceValTableJpegResolution()
        {
            // Pass-through: this model uses the base JPEG resolution table.
            base.CreateDeviceValTableJpegResolution();
        }

        /// <summary>
        /// 一覧表示用H.264A解像度変換情報生成
        /// </summary>
        protected override void CreateDeviceValTableMpegResolution()
        {
            // Pass-through: this model uses the base H.264 resolution table.
            base.CreateDeviceValTableMpegResolution();
        }

        /// <summary>
        /// 一覧表示用H.264A画質送信優先変換情報生成
        /// SF335は独自に画質送信優先を持つ
        /// </summary>
        protected override void CreateDeviceValTableMpegTransmissionPriority()
        {
            bool TrueFlg = true;

            Dictionary<int, object> wkTbl = new Dictionary<int, object>();

            // Frame rate priority maps to device value 0 and image quality priority to 1; these
            // are the two choices this model offers for the list display.
            wkTbl.Add((int)DeviceCtrl.eMpegTransmission.FrameRate, (object)(int)0); //フレームレート優先は0
            wkTbl.Add((int)DeviceCtrl.eMpegTransmission.ImageQuality, (object)(int)1);//画質優先は1

            // Replaces any existing entry and adds one otherwise, so the base table for
            // CamParmMpegTransmit is discarded and repeated calls leave the same result.
            if (TrueFlg == m_DeviceValTable.ContainsKey((int)CamCtrl.eCamParamKinds.CamParmMpegTransmit))
            {
                m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmMpegTransmit] = wkTbl;
            }
            else
            {
                m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegTransmit, wkTbl);
            }
        }

        /// <summary>
        /// 一覧表示用H.264Aフレームレート変換情報生成
        /// </summary>
        protected override void CreateDeviceValTableMpegFramerate()
        {
            bool TrueFlg = true;

            Dictionary<int, object> wkTbl = new Dictionary<int, object>();
            // Maps eight frame rate steps to their display text; f7pt5 is the one non-integer
            // entry, "7.5".
            wkTbl.Add((int)DeviceCtrl.eMpegFramerate.f1, "1");
            wkTbl.Add((int)DeviceCtrl.eMpegFramerate.f3, "3");
            wkTbl.Add((int)DeviceCtrl.eMpegFramerate.f5, "5");
            wkTbl.Add((int)DeviceCtrl.eMpegFramerate.f7pt5, "7.5");
            wkTbl.Add((int)DeviceCtrl.eMpegFramerate.f10, "10");
            wkTbl.Add((int)DeviceCtrl.eMpegFramerate.f15, "15");
            wkTbl.Add((int)DeviceCtrl.eMpegFramerate.f20, "20");
            wkTbl.Add((int)DeviceCtrl.eMpegFramerate.f30, "30");

            // Overwrites the framerate entry when present and adds it otherwise, so this list
            // replaces any table the base class put under the same key.
            if (TrueFlg == m_DeviceValTable.ContainsKey((int)CamCtrl.eCamParamKinds.CamParmMpegFramerate))
            {
                m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmMpegFramerate] = wkTbl;
            }
            else
            {
                m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegFramerate, wkTbl);
            }
        }

        /// <summary>
        /// 一覧表示用H.264A帯域制限変換情報生成
        /// </summary>
        protected override void CreateDeviceValTableMpegBandwidth()
        {
            // Pass-through: this model uses the base bandwidth table.
            base.CreateDeviceValTableMpegBandwidth();
        }

        /// <summary>
        /// 一覧表示用VMD検知感度変換情報生成
        /// </summary>
        protected override void CreateDeviceValTableVmdDetectSensitive()
        {
            // Pass-through: this model uses the base VMD sensitivity table.
            base.CreateDeviceValTableVmdDetectSensitive();
        }

        /// <summary>
        /// アップロードする設定値情報からH.264A設定のCGIパラメータ生成
        /// LT3ではH.264Aを使用するようになったのでフラグによって切り替える
        /// </summary>
        /// <param name="deviceProperty">設定したデバイスのプロパティ情報</param>
        /// <param name="strCGITexts">戻り値格納先</param>
        /// <returns></returns>
        protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            //デバイスプロパティを継承したクラスに変換する
            PropCamera curDevicePropaties = (PropCamera)deviceProperty;

            //アップロード対象フラグがオフの場合はスルー
            if (false == curDevicePropaties.UploadTargetFlag[(int)DeviceCtrl.eDeviceParams.MpegScreenMode]) return 0; ;

            // With the upload flag off, the method returns 0 before this point. When H.264 mode is
            // enabled, the shared CGI tables are switched before the base builder runs, so the
            // base emits H.264 names; this method does not restore them.
            int value = (int)curDevicePropaties.GetValue((int)DeviceCtrl.eDeviceParams.MpegScreenMode);
            if ((int)DeviceCtrl.eMpegScreenMode.Enable == value)
            {
                ChangeToMpegH264CGI();
            }
            return base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);
        }

        /// <summary>
        /// アップロードする設定値情報からH.264A設定のCGIパラメータ生成
        /// LT3ではH.264Aを使用するようになったのでフラグによって切り替える
        /// </summary>
        /// <param name="deviceProperty">設定したデバイスのプロパティ情報</param>
        /// <param name="strCGITexts">戻り値格納先</param>
        /// <returns></returns>
        protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            //デバイスプロパティを継承したクラスに変換する
            PropCamera curDevicePropaties = (PropCamera)deviceProperty;

            //アップロード対象フラグがオフの場合はスルー
            if (false == curDevicePropaties.UploadTargetFlag[(int)DeviceCtrl.eDeviceParams.MpegScreenMode]) return 0; ;

            // Same switch as CreateCgiTextMpeg, applied before the second stream's base builder
            // runs.
            int value = (int)curDevicePropaties.GetValue((int)DeviceCtrl.eDeviceParams.MpegScreenMode);
            if ((int)DeviceCtrl.eMpegScreenMode.Enable == value)
            {
                ChangeToMpegH264CGI();
            }
            return base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);
        }

        /// <summary>
        /// アップロードする設定値情報からJPEG画像取込モード設定のCGIパラメータ生成
        /// </summary>
        /// <param name="deviceProperty">設定したデバイスのプロパティ情報</param>
        /// <param name="strCGITexts">戻り値格納先</param>
        /// <returns></returns>
        protected override int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            bool TrueFlg = true;
            string strKeyWordSTr, sRes, sOldStr, sF, sE;
            int iF;
            WebResult webResponse, cgiresult, html, res;
            int iset14;
            string strResponse = null;
            string strResponse_cu;
            WebResult webRes;
            // Uses the instance's m_ProtocolHttp connection rather than a new client, so that
            // connection has to be set up before this builder is called.
            ProtocolHttp proHttp = m_ProtocolHttp;
            string strCGIParm;
            int retValue;
            CGIText eleCGIText;
            // デバイスプロパティを継承したクラスに変換する
            PropCamera curDevicePropaties = (PropCamera)deviceProperty;

            //アップロード対象フラグがオフの場合はスルー
            if (false == curDevicePropaties.UploadTargetFlag[(int)(int)DeviceCtrl.eDeviceParams.JpegImageCaptureMode]) return 0; ;
            //410だと、サポートしてないのもあるため対応に
            if (false == curDevicePropaties.IsSupportProperty(curDevicePropaties.ModelNo, (int)(DeviceCtrl.eDeviceParams.JpegImageCaptureMode)))
            { return 0; }
            // iset14 is the requested capture mode. Values 0 and 1 are compared with the camera's
            // current text below, and only 1 triggers the restriction checks.
            iset14 = (int)curDevicePropaties.GetValue((int)DeviceCtrl.eDeviceParams.JpegImageCaptureMode);
            // Reads the current settings text to see whether the camera already has the requested
            // mode. A failed status throws with that status code.
            res = proHttp.HttpGet("/cgi-bin/setdata", ProtocolHttp.ResponseTypes.APPLICATION_CGI);
            if (false == proHttp.IsSuccess(res.StatusCode))
                throw new AdminConsoleException(res.StatusCode);
            sOldStr = res.ResponseString;
            strKeyWordSTr = "IMAGESELECT,\"";
            sE = GetKeywordString(strKeyWordSTr, sOldStr, TrueFlg);
            if (false == string.IsNullOrEmpty(sE))
            {
                sRes = string.Empty;
                if (0 == iset14)
                {
                    sRes = "1.3m";
                }
                else if (1 == iset14)
                {
                    sRes = "3m";
                }
                // If the current value starts with the requested text, ignoring case, nothing is
                // queued and 0 is returned. For a mode other than 0 or 1, sRes is empty, IndexOf
                // gives 0, and the method also returns early.
                if (0 == sE.IndexOf(sRes, StringComparison.CurrentCultureIgnoreCase))
                { return 0; }
            }

            // For mode 1, each check below reads a page and extracts a JavaScript variable, strips
            // ';' and quotes, then parses an integer. A missing variable returns
            // RtnCodeJpegImageCaptureMode, and a blocking setting returns
            // RtnCodeJpegImageCaptureModeBySD320x240.
            if (1 == iset14)
            {
                string sStr, sResolution;
                int resoCode;

                // HTTP Post
                sStr = string.Empty;
                sResolution = string.Empty;

                #region 制限事項のチェック条件
                //////////////////制限事項チェック///////////////////////
                //制限事項①
                webResponse = proHttp.HttpGet("/admin/setup_sdcard.html", ProtocolHttp.ResponseTypes.APPLICATION_CGI);
                if (false == proHttp.IsSuccess(webResponse.StatusCode))
                    throw new AdminConsoleException(webResponse.StatusCode);

                //SDカードの使用が 無効 の場合にのみ編集可能
                sStr = FindKeywordByHtmlText(webResponse.ResponseString, "var giUseSd =");//SDカードの使用を調べる
                if (true == string.IsNullOrEmpty(sStr)) return DeviceCtrl.RtnCodeJpegImageCaptureMode;
                sStr = sStr.Replace(";", string.Empty);
                sStr = sStr.Replace("\"", string.Empty);
                iF = 0;
                // TryParse leaves 0 when the text is not a number, so an unreadable value is
                // treated as 0.
                int.TryParse(sStr, out iF);
                // SD card use enabled, local recording mode and an SD resolution of 320 together
                // block the change.
                if (iF == (int)DeviceCtrl.eSDCardSRec.Enable)//使用 の場合
                {
                    sStr = FindKeywordByHtmlText(webResponse.ResponseString, "var gsSdMode =");//録画モードを調べる
                    if (true == string.IsNullOrEmpty(sStr)) return DeviceCtrl.RtnCodeJpegImageCaptureMode;
                    if (0 <= sStr.IndexOf("local", StringComparison.CurrentCultureIgnoreCase))//ローカルモードの時「local」という文字が入ってるかを見て
                    {
                        //解像度
                        sStr = FindKeywordByHtmlText(webResponse.ResponseString, "var sResolution =");//解像度を調べる
                        if (true == string.IsNullOrEmpty(sStr)) return DeviceCtrl.RtnCodeJpegImageCaptureMode;
                        sStr = sStr.Replace(";", string.Empty);
                        sStr = sStr.Replace("\"", string.Empty);
                        iF = 0;
                        int.TryParse(sStr, out iF);
                        if (320 == iF) { return DeviceCtrl.RtnCodeJpegImageCaptureModeBySD320x240; }// 320×240使用不可;とりあえずリターンさせる
                    }
                }
                //関連箇所
                //FTP/アラーム送信 FTP：使用する ファイル送信先画像 が 320×240の場合
                webResponse = proHttp.HttpGet("/admin/setup_tcftp.html", ProtocolHttp.ResponseTypes.APPLICATION_CGI);
                if (false == proHttp.IsSuccess(webResponse.StatusCode))
                    throw new AdminConsoleException(webResponse.StatusCode);

                strKeyWordSTr = "var iTimerCtr =";//FTP:定期送信する場合
                strResponse_cu = FindKeywordByHtmlText(webResponse.ResponseString, strKeyWordSTr);
                if (true == string.IsNullOrEmpty(strResponse_cu)) return DeviceCtrl.RtnCodeJpegImageCaptureMode;
                strResponse_cu = strResponse_cu.Replace(";", string.Empty);
                strResponse_cu = strResponse_cu.Replace("\"", string.Empty);
                int iFTP = 0;
                int.TryParse(strResponse_cu, out iFTP);
                // Periodic FTP sending enabled (1) with an image resolution of 320 also blocks the
                // change, returning the same code as the SD case.
                if (iFTP == 1)
                {
                    strKeyWordSTr = "var iResolution =";
                    strResponse_cu = FindKeywordByHtmlText(webResponse.ResponseString, strKeyWordSTr);
                    if (true == string.IsNullOrEmpty(strResponse_cu)) return DeviceCtrl.RtnCodeJpegImageCaptureMode;
                    strResponse_cu = strResponse_cu.Replace(";", string.Empty);
                    strResponse_cu = strResponse_cu.Replace("\"", string.Empty);
                    iF = 0;
                    int.TryParse(strResponse_cu, out iF);
                    if (320 == iF)
                    {
                        return DeviceCtrl.RtnCodeJpegImageCaptureModeBySD320x240;
                    }
                }

                //制限事項②
                //アラーム FTP：使用する 解像度 が 320×240の場合
                webResponse = proHttp.HttpGet("/cgi-bin/get_alarm", ProtocolHttp.ResponseTypes.APPLICATION_CGI);
                if (false == proHttp.IsSuccess(webResponse.StatusCode))
                    throw new AdminConsoleException(webResponse.StatusCode);

                strKeyWordSTr = "var iFtpAlarm =";
                strResponse_cu = FindKeywordByHtmlText(webResponse.ResponseString, strKeyWordSTr);
                if (true == string.IsNullOrEmpty(strResponse_cu)) return DeviceCtrl.RtnCodeJpegImageCaptureMode;
                strResponse_cu = strResponse_cu.Replace(";", string.Empty);
                strResponse_cu = strResponse_cu.Replace("\"", string.Empty);
                iF = 0;
                int.TryParse(strResponse_cu, out iF);
                // Alarm FTP enabled with an alarm image resolution of 320 blocks the change too.
                if (iF == (int)DeviceCtrl.eAlarmTcpHttp.Enable)
                {// 有効の場合
                    strKeyWordSTr = "var sResolution =";
                    strResponse_cu = FindKeywordByHtmlText(webResponse.ResponseString, strKeyWordSTr);
                    if (true == string.IsNullOrEmpty(strResponse_cu)) return DeviceCtrl.RtnCodeJpegImageCaptureMode;
                    strResponse_cu = strResponse_cu.Replace(";", string.Empty);
                    strResponse_cu = strResponse_cu.Replace("\"", string.Empty);
                    iF = 0;
                    int.TryParse(strResponse_cu, out iF);
                    if (320 == iF) { return DeviceCtrl.RtnCodeJpegImageCaptureModeBySD320x240; }
                }

                //関連箇所
                //システム	送信優先
                webResponse = proHttp.HttpGet("/admin/setup_system.html", ProtocolHttp.ResponseTypes.APPLICATION_CGI);
                if (false == proHttp.IsSuccess(webResponse.StatusCode))
                    throw new AdminConsoleException(webResponse.StatusCode);

                strKeyWordSTr = "var sPriority =";
                sRes = FindKeywordByHtmlText(webResponse.ResponseString, strKeyWordSTr);
                if (true == string.IsNullOrEmpty(sRes)) return DeviceCtrl.RtnCodeJpegImageCaptureMode;
                sRes = sRes.Replace(";", string.Empty);
                sRes = sRes.Replace("\"", string.Empty);
                resoCode = 0;
                int.TryParse(sRes, out resoCode);

                // When the transmission priority is the transfer option and the kind text contains
                // "jpeg" in any case, the change is refused.
                if (resoCode == (int)DeviceCtrl.ePriorityTrans.Transfer)
                {
                    //チェック
                    strKeyWordSTr = "var skind =";
                    sRes = FindKeywordByHtmlText(webResponse.ResponseString, strKeyWordSTr);
                    if (true == string.IsNullOrEmpty(sRes)) return DeviceCtrl.RtnCodeJpegImageCaptureMode;
                    if (0 <= sRes.IndexOf("jpeg", StringComparison.CurrentCultureIgnoreCase)) { return DeviceCtrl.RtnCodeJpegImageCaptureModeBySD320x240; }
                }
            }
            #endregion 制限事項のチェック条件
            // 解像度パラメータを生成
            strCGIParm = string.Empty;
            // Two requests are queued: first the JPEG resolution with the fixed value 1, then the
            // capture mode itself under the CamParmSDLimitEquals CGI name. If the second
            // CreateCGIParm fails, its code is returned with the first request already in the
            // list.
            retValue = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegResolution, 1, ref strCGIParm);
            if (0 != retValue)
            { return retValue; }
            eleCGIText = new CGIText();
            eleCGIText.CGIName = GetCgiName((int)eCamParamKinds.CamParmJpegResolution);
            eleCGIText.CGIParm = strCGIParm;
            strCGITexts.Add(eleCGIText);

            // JPEG画像取込モード（SDカード対応）
            strCGIParm = string.Empty;
            retValue = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode, iset14, ref strCGIParm);
            if (0 != retValue)
            { return retValue; }
            eleCGIText = new CGIText();
            eleCGIText.CGIName = GetCgiName((int)eCamParamKinds.CamParmSDLimitEquals);
            eleCGIText.CGIParm = strCGIParm;
            strCGITexts.Add(eleCGIText);

            return 0;
        }
        /// <summary>
        /// アップロードする設定値情報からVMDエリア設定のCGIパラメータ生成
        /// </summary>
        /// <param name="deviceProperty">設定したデバイスのプロパティ情報</param>
        /// <param name="strCGITexts">戻り値格納先</param>
        /// <returns></returns>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Nothing is queued when the VMD upload flag or VMD itself is off. Otherwise exactly
            // one VMD area request is added at the end, even when no supported property produced a
            // parameter.
            bool TrueFlg = true;
            // デバイスプロパティを継承したクラスに変換する
            PropCamera curDevicePropaties = (PropCamera)deviceProperty;

            //アップロード対象フラグがオフの場合はスルー
            if (false == curDevicePropaties.UploadTargetFlag[(int)DeviceCtrl.eDeviceParams.Vmd])
            { return 0; }

            //VMD有効／無効を見て、オフならスルーしている
            if (false == (bool)curDevicePropaties.GetValue((int)DeviceCtrl.eDeviceParams.Vmd))
            { return 0; }

            string strCGIParm = null;
            string sVal = string.Empty;
            int retValue;
            int tblCount;
            int index;
            List<string> cgiParamRow = new List<string>();
            CGIText eleCGIText;
            object wkObj;

            //get VMD Zone setting
            tblCount = curDevicePropaties.GetMaximumPropertyItemCount((int)DeviceCtrl.eDeviceParams.VmdArea);

            // tblCount is the maximum number of VMD areas. Property slots are 0-based and CGI area
            // indexes 1-based, so slot 0 is sent as area 1.
            if (TrueFlg == curDevicePropaties.IsSupportProperty(curDevicePropaties.ModelNo, (int)DeviceCtrl.eDeviceParams.VmdArea))
            {
                strCGIParm = null;
                if (0 < tblCount)
                {
                    index = 1;
                    do
                    {
                        // Empty slots are skipped. A filled slot adds four parameters in order:
                        // top-left X, top-left Y, bottom-right X, bottom-right Y.
                        wkObj = curDevicePropaties.GetValue((int)DeviceCtrl.eDeviceParams.VmdArea, (index - 1));
                        if (null != wkObj)
                        {
                            // 左上座標
                            Point posX = ((AlarmVmdArea)wkObj).PosTopLeft;
                            retValue = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric, index, posX.X, ref strCGIParm);
                            if (0 != retValue)
                            { return retValue; }
                            cgiParamRow.Add(strCGIParm);

                            // 左上座標
                            posX = ((AlarmVmdArea)wkObj).PosTopLeft;
                            retValue = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric, index, posX.Y, ref strCGIParm);
                            if (0 != retValue)
                            { return retValue; }
                            cgiParamRow.Add(strCGIParm);

                            // 右下座標
                            posX = ((AlarmVmdArea)wkObj).PosBottomRight;
                            retValue = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric, index, posX.X, ref strCGIParm);
                            if (0 != retValue)
                            { return retValue; }
                            cgiParamRow.Add(strCGIParm);

                            // 右下座標
                            posX = ((AlarmVmdArea)wkObj).PosBottomRight;
                            retValue = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric, index, posX.Y, ref strCGIParm);
                            if (0 != retValue)
                            { return retValue; }
                            cgiParamRow.Add(strCGIParm);
                        }

                        // The do-while covers slots 0 to tblCount-1; the earlier tblCount check
                        // stops it from running once when the count is zero.
                        index = index + 1;
                    } while ((index - 1) < tblCount);
                }
            }

            //get VMD Zone state
            if (TrueFlg == curDevicePropaties.IsSupportProperty(curDevicePropaties.ModelNo, (int)DeviceCtrl.eDeviceParams.VmdEnableEachArea))
            {
                // Per-area enable flags are sent as 1 or 0 with 1-based indexes, reusing tblCount
                // from the area lookup. The sensitivity block below is nested here, so it runs
                // only when per-area enable is supported.
                strCGIParm = null;
                if (0 < tblCount)
                {
                    for (index = 0; index < tblCount; index++)
                    {
                        wkObj = curDevicePropaties.GetValue((int)DeviceCtrl.eDeviceParams.VmdEnableEachArea, index);
                        if (null != wkObj)
                        {
                            retValue = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdState, DeviceCtrl.eValueKinds.eValNumeric, index + 1, (bool)wkObj ? 1 : 0, ref strCGIParm);
                            if (0 != retValue)
                            { return retValue; }
                            cgiParamRow.Add(strCGIParm);
                        }
                    }
                }

                //sensitive
                if (TrueFlg == curDevicePropaties.IsSupportProperty(curDevicePropaties.ModelNo, (int)DeviceCtrl.eDeviceParams.VmdSensitivity))
                {
                    // A single sensitivity value taken from slot 0 is sent without an area index.
                    wkObj = curDevicePropaties.GetValue((int)DeviceCtrl.eDeviceParams.VmdSensitivity, 0);	// 設定値
                    if (null != wkObj)
                    {
                        strCGIParm = null;
                        retValue = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive, (int)wkObj, ref strCGIParm);
                        if (0 != retValue)
                        { return retValue; }
                        cgiParamRow.Add(strCGIParm);
                    }
                }
            }

            // All collected parameters are combined into one request under the CamParmVmdArea CGI
            // name, which may be empty when nothing was collected.
            eleCGIText = new CGIText();
            eleCGIText.CGIName = GetCgiName((int)eCamParamKinds.CamParmVmdArea);
            eleCGIText.CGIParm = CombainCGIParms(cgiParamRow);
            strCGITexts.Add(eleCGIText);

            return 0;
        }
        #endregion メソッド(protected)

        #region メソッド(private)
        /// <summary>H.264を使用するCGIへ変更する</summary>
        private void ChangeToMpegH264CGI()
        {
            // Rewrites shared tables in place: the slots keyed by the audio compression items are
            // pointed at the H.264 CGIs, and the MPEG parameter templates get h264_ names.
            // Anything that builds CGI text on this instance afterwards sees these values.
            m_CgiNameTable[(int)eCgiItem.CGI_SET_AUDIO_COMPRESSION] = "set_h264";						// H.264 設定CGI
            m_CgiNameTable[(int)eCgiItem.CGI_SET_AUDIO_COMPRESSION_SMALL] = "set_h264_2";						// H.264 設定CGI (リモートアクセス)

            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";				// .RTSP使用

            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode2] = "h264_rtsp_mode2={0}";				// .RTSP ユニキャスト/マルチキャスト

            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";			// 動画-MPEG4送信モード (不使用だがパラメータは存在している)

            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegQuality] = "h264_quality={0}";				// 動画-MPEG4画像品質

            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegTransmit] = "h264_transmit={0}";				// 動画-MPEG4送信優先

            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";				// .RTSP使用
            // Each template keeps a {0} slot where the setting value is placed, for example
            // h264_resolution={0} for the resolution parameter.
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegResolution] = "h264_resolution={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegBandwidth] = "h264_bandwidth={0}";				// 動画-H264帯域制限
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegIvop] = "h264_Ivop={0}";					// 動画-H264プロファイルモード
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
        }
        #endregion
    }
    #endregion
}
