/*
 * Adapts a camera-control base class to one camera model. It fixes the model number, swaps in
 * model-specific CGI names, parameter templates and device value tables, and reorders the upload
 * CGI sequence. The Setdata conversion methods turn settings text into parallel arrays of method
 * code, CGI path and parameters, plus a reboot flag for sets 2 and 3, and the matching Upload
 * methods send those requests in order, stopping at the first failure. Keys in the settings text
 * map to CGI parameter names through pairs of static tables matched by index, so each pair must
 * keep the same length and order. The FTP methods fetch network info and open the FTP port only
 * when the caller passes no network info, and close that port again in their finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;

using System.Data;

using System.Net;
using System.IO;
using System.Web;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// カメラ制御クラス SW152 用
    /// </summary>
    public class CamCtrlSW152 : CamCtrlNF302Latest
    {
        /// <summary>
        /// 画質・画像調整設定1　パラメータ名(推定値)
        /// </summary>
        private static string[] IMAGE_ADJUST_152_TBL = {
          "WHITEBAL",
          "APERTURE",
          "SENSITIVITY",
          "BLC",
          "ALCELC",
          "MEGASD",
          "SHUTTER",
          "AGC",
          "DNR",
          "CHROMA",
          "PEDESTAL",
          "BW,",
          "DARKCOMP",
          "RVOL",
          "BVOL",
          "FACESD"
        };
        /// <summary>
        /// 画質・画像調整設定1　パラメータ名
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_152_TBL = {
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
          "dark_revise",
          "rvol",
          "bvol",
          "sd_face"
        };
        /// <summary>
        /// 画質・画像調整設定2　パラメータ名(推定値)
        /// </summary>
        private static string[] IMAGE_ADJUST_152_TBL2 = {
          "CGI_IMAGE_ADJUST_MASKAREA"
        };
        /// <summary>
        /// 画質・画像調整設定2　パラメータ名
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_152_TBL2 = {
          "mask=set&maskarea"
        };
        /// <summary>
        /// プライバシーマスク設定値　パラメータ名(推定値)
        /// </summary>
        private static string[] PRIVACYMODE_152_TBL = {
          "PRVULX1",
          "PRVULY1",
          "PRVBRX1",
          "PRVBRY1",
          "PRVULX2",
          "PRVULY2",
          "PRVBRX2",
          "PRVBRY2",
          "PRVMODE1",
          "PRVMODE2",
        };
        /// <summary>
        /// プライバシーマスク設定値　パラメータ名
        /// </summary>
        private static string[] PRIVACYMODE_PARAM_152_TBL = {
          "area1_ulx",
          "area1_uly",
          "area1_brx",
          "area1_bry",
          "area2_ulx",
          "area2_uly",
          "area2_brx",
          "area2_bry",
          "zone1_display",
          "zone2_display",
        };
        /// <summary>
        /// 動体検知有効エリア設定値　パラメータ名(推定値)
        /// </summary>
        private static string[] VMDAREA_152_TBL = {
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
        /// <summary>
        /// 動体検知有効エリア設定値　パラメータ名
        /// </summary>
        private static string[] VMDAREA_PARAM_152_TBL = {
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
        /// <summary>
        /// アップロード時のダウンロード用フォルダ名
        /// </summary>
        protected string m_SetupFolerName;
        /// <summary>
        /// アップロード時の新しいファイル名
        /// </summary>
        protected string m_NewSetupFileName;
        /// <summary>
        /// モデル指定番号(SW152)
        /// </summary>
        public override int ModelNo
        {
            // Fixed at the SW152 member of DeviceCtrl.eModelNoKinds, cast to int; the value never
            // changes during the object's life.
            get { return (int)DeviceCtrl.eModelNoKinds.ModelNoSW152; }
        }
        /// <summary>
        /// アップロード時のダウンロード用ファイル名
        /// </summary>
        public string CurSetupFileName
        {
            // Exposes m_CurSetupFileName, a field this class reads but never assigns. The
            // two-argument DownloadSetupFile overload saves under this same name.
            get { return this.m_CurSetupFileName; }
        }
        /// <summary>
        /// アップロード時のダウンロード用フォルダ名
        /// </summary>
        public string SetupFolerName
        {
            // Set once in the constructor. UploadFTPInfo changes to this folder on the camera
            // before it uploads the temporary file.
            get { return this.m_SetupFolerName; }
        }
        /// <summary>
        /// アップロード時の新しいファイル名
        /// </summary>
        public string NewSetupFileName
        {
            // Set once in the constructor. UploadFTPInfo uses it both as the local temporary file
            // name and as the remote name of the uploaded file, so one value names both ends of
            // the transfer.
            get { return this.m_NewSetupFileName; }
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlSW152()
        {
            // blnSuccess becomes true only after every assignment in the try block has run. If
            // anything throws first, the finally block calls Dispose(true) before the exception
            // leaves the constructor.
            bool blnSuccess = false;
            try
            {
                // Because this name is used on both sides of the FTP upload, changing it changes
                // the local temporary path and the remote target together.
                this.m_NewSetupFileName = "iprosetup.dat";
                // 定数定義
                this.m_SetupFolerName = "C:\\";     // 設定値格納フォルダ名

                // ここまで来たら正常終了
                blnSuccess = true;
            }
            finally
            {
                // 最終処理
                if (blnSuccess != true)
                {
                    // 解放されていないリソースの解放を行う。
                    this.Dispose(true);
                }
            }
        }
        /// <summary>
        /// 設定値ファイルのダウンロード
        /// </summary>
        /// <param name="ipAddr">接続IPアドレス</param>
        /// <param name="strWinSavePath">ダウンロード先フォルダー名</param>
        /// <returns>
        /// 0:正常終了
        /// 0以外:エラー
        /// </returns>
        public override int DownloadSetupFile(System.Net.IPAddress ipAddr, string strWinSavePath)
        {
            // Saved under m_CurSetupFileName (the name DownloadProperty last saved under, or null before any save).
            string strSaveFileName = this.m_CurSetupFileName;

            // Delegates to the five-argument overload with the fixed trailing arguments false and
            // 2, the same ones the three-argument overload below passes. The two public overloads
            // therefore differ only in where the save name comes from.
            return this.DownloadSetupFile(ipAddr, strWinSavePath, strSaveFileName, false, 2);
        }
        /// <summary>
        /// 設定値ファイルのダウンロード
        /// </summary>
        /// <param name="ipAddr">接続IPアドレス</param>
        /// <param name="strWinSavePath">ダウンロード先フォルダー名</param>
        /// <param name="strWinSaveFileName">ダウンロードしたファイル名</param>
        /// <returns>
        /// 0:正常終了
        /// 0以外:エラー
        /// </returns>
        public override int DownloadSetupFile(System.Net.IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            // Same delegation as the two-argument overload, except that the caller supplies the
            // save name directly instead of it coming from m_CurSetupFileName.
            return this.DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false, 2);
        }
        /// <summary>
        /// 付加情報設定１アップロード
        /// </summary>
        /// <param name="ipAddr">接続IPアドレス</param>
        /// <param name="strSetData">付加情報設定１文字列</param>
        /// <returns>
        /// 0:正常終了
        /// 0以外:エラー
        /// </returns>
        public override int UploadSetdata1(System.Net.IPAddress ipAddr, string strSetData)
        {
            // Holds the final status. The finally block reads it to label the timing line OK or
            // NG, and it is the method's return value unless a request fails and the loop returns
            // early with its own code.
            int iRetbyDLLfunctions = 0;             // 本関数の戻り値
            WebResult result = null;                // HTTP GETの戻り値
            AdminConsoleException excepDef = null;  // 例外クラス
            Exception excepCom = null;              // 共通の例外
            string strWriteAppLogCgi = null;        // ログ書込みで使用するCGI文字列
            string strAdminPassword = string.Empty; // Admin権限のパスワード
            string strAdminUserName = string.Empty; // Admin権限のユーザー名
            int intHttpPortNo = 0;                  // Web用ポート番号
            string strDesc = null;                  // 成功・失敗結果
            DateTime dtMeasure;                     // 計測開始時刻
            TimeSpan tsMeasure;                     // 計測終了時刻
            int[] iCgiMethod = null;                // HTTPリクエストメソッド
            string[] strCGIParmTbl = null;          // CGI引数配列
            string[] strCGINameTbl = null;          // CGI名配列

            // Start time for the elapsed-seconds Debug line written in finally. The measurement
            // covers the parsing step as well as every request sent.
            dtMeasure = System.DateTime.Now;
            try
            {
                // 設定値文字列をCGI形式に分解
                iRetbyDLLfunctions = this.Setdata1ParamToUpload(strSetData, ref iCgiMethod, ref strCGINameTbl, ref strCGIParmTbl);
                // The conversion fills three arrays in parallel, and index i describes one
                // request. They stay null when the settings text produced no request group, which
                // the loop guard below relies on.
                if (DeviceCtrl.IsSuccess(iRetbyDLLfunctions) != true)
                {
                    // A conversion failure is rethrown as AdminConsoleException, so the catch
                    // below logs it and returns its ErrorCode unchanged.
                    throw new AdminConsoleException(iRetbyDLLfunctions);
                }
                // The port and Admin credentials are read once from the instance and reused by the
                // single protocol object for every request in the loop.
                intHttpPortNo = this.HttpPortNo;
                strAdminUserName = this.AdminUserName;
                strAdminPassword = this.AdminPassword;

                // プロトコル制御準備
                ProtocolHttp objProHttp = new ProtocolHttp(ipAddr, intHttpPortNo, strAdminUserName, strAdminPassword);
                // The null check lets the loop run zero times when Setdata1ParamToUpload queued
                // nothing. In that case the method ends with the success code without contacting
                // the camera.
                for (int i = 0; null != strCGINameTbl && i < strCGINameTbl.Length; ++i)
                {
                    // Method code 1 selects POST, and any other value falls through to GET.
                    // Setdata1ParamToUpload here queues only code 1, so the GET branch is reached
                    // only when an override queues other codes.
                    if (iCgiMethod[i] == 1)
                    {
                        // HTTP リクエスト送信 POST
                        int httpState = -1;
                        string httpRes = string.Empty;
                        // The parameters travel as the POST body with an empty second argument.
                        // httpState and httpRes are filled by the call and used only in the error
                        // log line.
                        iRetbyDLLfunctions = objProHttp.HttpPost(strCGINameTbl[i], string.Empty, strCGIParmTbl[i], ref httpState, ref httpRes);
                        // On the first failed POST the URI, CGI, parameters, HTTP state, response
                        // text and last OS error are logged, and the method returns at once, so
                        // the remaining requests are never sent. The finally block still runs
                        // before the return completes.
                        if (objProHttp.IsSuccess(iRetbyDLLfunctions) != true)
                        {
                            // CGI エラー
                            strWriteAppLogCgi = string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                objProHttp.UriText,
                                strCGINameTbl[i],
                                strCGIParmTbl[i],
                                httpState,
                                httpRes,
                                objProHttp.LastOsError);
                            SharedInstance.AppLog.Write(strWriteAppLogCgi);
                            // The failure is rebuilt under the setting-file-upload error class,
                            // with the POST result as the detail part of the code.
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETTING_FILE_UPLOAD, iRetbyDLLfunctions);
                        }
                    }
                    else
                    {
                        // HTTP リクエスト送信 GET
                        string strSetValue = string.Format("{0}?{1}", strCGINameTbl[i], strCGIParmTbl[i]);
                        // For GET the CGI path and parameters are joined with a question mark; for
                        // example, path /cgi-bin/x with parameters a=1 becomes /cgi-bin/x?a=1. The
                        // response is read as text.
                        result = objProHttp.HttpGet(strSetValue, ProtocolCommon.ResponseTypes.AsText);
                        // On this path success is judged from the HTTP status code in the result
                        // object, not from a return code. That status becomes the detail of the
                        // returned error.
                        if (objProHttp.IsSuccess(result.StatusCode) != true)
                        {
                            // CGI エラー
                            strWriteAppLogCgi = string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                objProHttp.UriText,
                                strCGINameTbl[i],
                                strCGIParmTbl[i],
                                result.StatusCode,
                                result.ResponseString,
                                objProHttp.LastOsError);
                            SharedInstance.AppLog.Write(strWriteAppLogCgi);
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETTING_FILE_UPLOAD, result.StatusCode);
                        }
                    }
                }

                // 正常終了
                iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.SUCCESS);
            }
            catch (AdminConsoleException excep)
            {
                // An AdminConsoleException already carries a finished return code, so after
                // logging it is returned as is.
                excepDef = excep;
                this.WriteAppLog(excepDef);
                iRetbyDLLfunctions = excepDef.ErrorCode;
            }
            catch (Exception excep)
            {
                // Any other exception, for instance one raised while indexing the parallel arrays,
                // is logged and mapped to the setting-upload class with the internal-error detail.
                excepCom = excep;
                this.WriteAppLog(excepCom);
                iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETTING_FILE_UPLOAD, DeviceCtrl.ERR_DETAIL_DLL_INTERNAL);
            }
            finally
            {
                // 最終処理
                if (DeviceCtrl.IsSuccess(iRetbyDLLfunctions) == true)
                {
                    strDesc = "OK";
                }
                else
                {
                    strDesc = "NG";
                }
                // Elapsed time is computed in finally, so the timing line is written whether the
                // method succeeded, failed or threw.
                tsMeasure = System.DateTime.Now - dtMeasure;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}", tsMeasure.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strDesc));
            }
            return iRetbyDLLfunctions;
        }
        /// <summary>
        /// FTPサーバー設定情報アップロード
        /// </summary>
        /// <param name="ipAddr">接続IPアドレス</param>
        /// <param name="getsyscfgData">IPL+から取得したヘッダ情報</param>
        /// <param name="strFileDataAll">IPL+から取得した全情報</param>
        /// <param name="camNwInfo">ネットワーク設定情報</param>
        /// <returns>
        /// 0:正常終了
        /// 0以外:エラー
        /// </returns>
        public override int UploadFTPInfo(System.Net.IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            // The result code. In the finally block a failed FTP port close replaces even a
            // success value held here.
            int iRetbyDLLfunctions = 0;             // 本関数の戻り値
            AdminConsoleException excepDef = null;  // 例外クラス
            Exception excepCom = null;              // 共通の例外
            ProtocolFtpExt objPrtFtpEx = null;      // FTP通信クラス
            string strFilePath = string.Empty;      // 引数で指定されたファイル
            string strSaveFolderPath = string.Empty;// 保存用フォルダーを含んだファイル
            // Set only when this method fetched the network info itself and so may have opened the
            // FTP port. The finally block closes the port only in that case.
            bool DisconnectCamera = false;  // カメラ切断を行ったか否かのフラグ
            string strAdminPassword = string.Empty; // Admin権限のパスワード
            string strAdminUserName = string.Empty; // Admin権限のユーザー名
            int intHttpPortNo = 0;                  // Web用ポート番号
            ProtocolHttp objProHttp;                // CGI専用HTTP通信プロトコルクラス
            string strDesc = null;                  // 成功・失敗結果
            DateTime dtMeasure;                     // 計測開始時刻
            TimeSpan tsMeasure;                     // 計測終了時刻

            // The credentials and the HTTP protocol object are prepared before the try block
            // because the finally block needs the HTTP object to close the FTP port.
            intHttpPortNo = this.HttpPortNo;
            strAdminUserName = this.AdminUserName;
            strAdminPassword = this.AdminPassword;

            // プロトコル制御準備
            objProHttp = new ProtocolHttp(ipAddr, intHttpPortNo, strAdminUserName, strAdminPassword);

            strFilePath = string.Empty;
            strSaveFolderPath = string.Empty;
            dtMeasure = System.DateTime.Now;
            try
            {
                // ダウンロードしたファイルの書き込み領域作成
                {
                    // args is empty, so string.Format returns the concatenated path unchanged. The
                    // exception is a path containing braces, which Format would read as
                    // placeholders.
                    object[] args = { };
                    // The working folder is DataPath plus a subfolder named after the camera's
                    // dotted address text, so transfers to different cameras use separate folders.
                    strSaveFolderPath = string.Format(string.Concat(
                        AcCommon.SharedInstance.DataPath
                        , "\\"
                        , ConvertIp.ToString(ipAddr.GetAddressBytes())), args);
                    // The folder is created only when missing. The finally block removes it again
                    // if it ends up empty.
                    if (!Directory.Exists(strSaveFolderPath))
                    {
                        Directory.CreateDirectory(strSaveFolderPath);
                    }

                    // 一時ファイルリネーム用文字列
                    object[] args2 = { };
                    // The temporary file is NewSetupFileName inside the per-address folder, the
                    // same name later used as the remote file name.
                    strFilePath = strSaveFolderPath + string.Format(
                        string.Concat(
                        "\\"
                        , this.NewSetupFileName), args2);
                    // An existing file of that name is uploaded as found, and getsyscfgData is not
                    // written. A new file gets the header bytes written one at a time, or stays
                    // empty when getsyscfgData is null.
                    if (File.Exists(strFilePath) != true)
                    {
                        // 一時ファイル作成
                        FileStream fsSetup = new FileStream(strFilePath, FileMode.Create, FileAccess.ReadWrite);
                        if (null != getsyscfgData)
                        {
                            for (int i = 0; i < getsyscfgData.Length; ++i)
                            {
                                fsSetup.WriteByte(getsyscfgData[i]);
                            }
                        }
                        // The stream is closed here, before the FTP upload opens the same path for
                        // reading.
                        fsSetup.Close();
                    }
                }

                // 手順１．ネットワーク設定情報取得
                if (camNwInfo == null)
                {
                    // When the caller passes network info, steps 1 and 2 are skipped and the
                    // finally block leaves the port alone. Only this branch sets DisconnectCamera.
                    DisconnectCamera = true;
                    camNwInfo = new CamNetworkInfo();
                    // A failed network-info fetch is raised under the FTP-info-download class,
                    // with the fetch result as detail.
                    iRetbyDLLfunctions = camNwInfo.DownloadNetworkInfo(objProHttp);
                    if(DeviceCtrl.IsSuccess(iRetbyDLLfunctions) != true)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_FTP_INFO_DOWNLOAD, iRetbyDLLfunctions));
                    }
                    // 手順２．FTPポート開放
                    if (!camNwInfo.CanAccessFtp)
                    {
                        // The port is opened only when the fetched info reports FTP as not
                        // reachable. The finally block later closes it only if
                        // m_OpenedPortStateArry marks the FTP port as open.
                        iRetbyDLLfunctions = OpenPort(DeviceCtrl.UriSchemes.Ftp, objProHttp, string.Empty);
                        if(DeviceCtrl.IsSuccess(iRetbyDLLfunctions) != true)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_OPEN_PORT, iRetbyDLLfunctions));
                        }
                    }
                }

                // 手順３．FTP通信準備
                objPrtFtpEx = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);
                // The FTP session uses the FTP port number and the same Admin credentials as the
                // HTTP calls. A connect failure is raised under the FTP error class.
                iRetbyDLLfunctions = objPrtFtpEx.Connect();
                if (objPrtFtpEx.IsSuccess(iRetbyDLLfunctions) != true)
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_FTP, iRetbyDLLfunctions));
                }
                // 手順４．FTP－ファイル転送
                iRetbyDLLfunctions = objPrtFtpEx.ChangeDirectory(this.SetupFolerName);
                // A change-directory reply of 550 is not raised as an error: the session is
                // disconnected and the code goes on to the upload call. Any other failure ends the
                // method through the catch block with the directory-change class.
                if (objPrtFtpEx.IsSuccess(iRetbyDLLfunctions) != true)
                {
                    if (
                        ( 550 ) != iRetbyDLLfunctions
                    )
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_FTP_DIR_CHANGE, iRetbyDLLfunctions));
                    }
                    else
                    {
                        //未接続状態にする
                        objPrtFtpEx.Disconnect();
                    }
                }
                // The local temporary file is sent under the same name it has locally.
                iRetbyDLLfunctions = objPrtFtpEx.UploadFile(strFilePath, this.NewSetupFileName);
                // On upload failure the result is logged and the session closed. The FTP port is
                // closed whenever camNwInfo reports FTP as not reachable, whichever method opened
                // it, and then the method returns the FTP-file-upload code; the finally block
                // still runs afterwards.
                if (objPrtFtpEx.IsSuccess(iRetbyDLLfunctions) != true)
                {
                    // FTPファイル転送エラー
                    SharedInstance.AppLog.Write(string.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}",
                        ConvertIp.ToString(ipAddr.GetAddressBytes()),
                        iRetbyDLLfunctions));
                    // FTP切断
                    objPrtFtpEx.Disconnect();
                    // FTPポート閉塞
                    if (!camNwInfo.CanAccessFtp)
                    {
                        this.ClosePort(DeviceCtrl.UriSchemes.Ftp, objProHttp, string.Empty);
                    }
                    return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_FTP_FILE_UPLOAD, iRetbyDLLfunctions);
                }
                // FTP切断
                objPrtFtpEx.Disconnect();
                // 約1分間の再起動待ち
                this.WaitForReboot();

                // 正常終了
                iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.SUCCESS);
            }
            catch (AdminConsoleException excep)
            {
                excepDef = excep;
                this.WriteAppLog(excepDef);
                iRetbyDLLfunctions = excepDef.ErrorCode;
            }
            catch (Exception excep)
            {
                excepCom = excep;
                this.WriteAppLog(excepCom);
                // Unexpected exceptions, including file errors while creating the folder or
                // writing the temporary file, map to the setting-upload class with the
                // internal-error detail.
                iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETTING_FILE_UPLOAD, DeviceCtrl.ERR_DETAIL_DLL_INTERNAL);
            }
            finally
            {
                // The session can still be open when an exception left the try block after
                // Connect, so it is closed here whenever IsConnected reports true.
                if (null != objPrtFtpEx && true == objPrtFtpEx.IsConnected)
                {
                    objPrtFtpEx.Disconnect();
                }
                // カメラ切断を行っている場合は、FTPポートの閉塞を行う
                if(DisconnectCamera == true)
                {
                    if (camNwInfo != null)
                    {
                        if (!camNwInfo.CanAccessFtp)
                        {
                            // The port is closed only if it is marked open, so a port that step 2
                            // never opened is left untouched.
                            bool blnport = m_OpenedPortStateArry[(int)DeviceCtrl.UriSchemes.Ftp];
                            if (blnport == true)
                            {
                                int iRetTmp = this.ClosePort(DeviceCtrl.UriSchemes.Ftp, objProHttp, string.Empty);
                                if (DeviceCtrl.IsSuccess(iRetTmp) != true)
                                {
                                    // A failed close overrides the result, so an otherwise
                                    // successful transfer is reported under the close-port class.
                                    iRetbyDLLfunctions =
                                        DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_CLOSE_PORT, iRetTmp);
                                }
                            }
                        }
                    }
                }
                // ファイル削除
                if (!string.IsNullOrEmpty(strFilePath) && File.Exists(strFilePath) == true)
                {
                    // The temp file is deleted even if it existed before the call, and the
                    // per-address folder is removed after it when nothing else is left in it.
                    File.Delete(strFilePath);

                    if (Directory.Exists(strSaveFolderPath) == true && Directory.GetFileSystemEntries(strSaveFolderPath).Length == 0)
                    {
                        Directory.Delete(strSaveFolderPath);
                    }
                }
                if (DeviceCtrl.IsSuccess(iRetbyDLLfunctions) == true)
                {
                    strDesc = "OK";
                }
                else
                {
                    strDesc = "NG";
                }
                tsMeasure = System.DateTime.Now - dtMeasure;
                Debug.WriteLine(string.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}", tsMeasure.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strDesc));
            }
            return iRetbyDLLfunctions;
        }
        /// <summary>
        /// 付加情報設定２アップロード
        /// </summary>
        /// <param name="ipAddr">接続IPアドレス</param>
        /// <param name="strSetData">付加情報設定２文字列</param>
        /// <param name="camNwInfo">ネットワーク設定情報</param>
        /// <returns>
        /// 0:正常終了
        /// 0以外:エラー
        /// </returns>
        public override int UploadSetdata2(System.Net.IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
            // Same request loop as UploadSetdata1, with one addition: after each successful
            // request whose reboot flag is set, the method waits for the camera before sending the
            // next one.
            int iRetbyDLLfunctions = 0;             // 本関数の戻り値
            AdminConsoleException excepDef = null;  // 例外クラス
            Exception excepCom = null;              // 共通の例外
            string strWriteAppLogCgi = null;        // ログ書込みで使用するCGI文字列
            string strAdminPassword = string.Empty; // Admin権限のパスワード
            string strAdminUserName = string.Empty; // Admin権限のユーザー名
            int intHttpPortNo = 0;                  // Web用ポート番号
            WebResult result = null;
            string strDesc = null;                  // 成功・失敗結果
            DateTime dtMeasure;                     // 計測開始時刻
            TimeSpan tsMeasure;                     // 計測終了時刻

            // Parallel to the method, name and parameter arrays. Entry i is true when request i
            // needs the camera to restart before further requests are sent.
            bool[] blnRebootFlag = null;            // 再起動処理のフラグ
            int[] iCgiMethod = null;                // HTTPで送信するパラメータ配列
            string[] strCGIParmTbl = null;          // CGI引数配列
            string[] strCGINameTbl = null;          // CGI名配列

            dtMeasure = System.DateTime.Now;
            try
            {
                // 設定値文字列をCGI形式に分解
                iRetbyDLLfunctions = this.Setdata2ParamToUpload(strSetData, ref iCgiMethod, ref strCGINameTbl, ref strCGIParmTbl, ref blnRebootFlag, camNwInfo);
                // camNwInfo is passed on because the SPEED entry is compared with the camera's
                // current network speed. A conversion failure returns through the catch with its
                // own code.
                if (DeviceCtrl.IsSuccess(iRetbyDLLfunctions) != true)
                {
                    throw new AdminConsoleException(iRetbyDLLfunctions);
                }

                intHttpPortNo = this.HttpPortNo;
                strAdminUserName = this.AdminUserName;
                strAdminPassword = this.AdminPassword;

                // プロトコル制御準備
                ProtocolHttp objProHttp = new ProtocolHttp(ipAddr, intHttpPortNo, strAdminUserName, strAdminPassword);
                // HTTP CGI Set 開始（ここから）
                for (int i = 0; i < strCGINameTbl.Length; ++i)
                {
                    // The arrays need no null check here. On success Setdata2ParamToUpload always
                    // assigns them, as empty arrays when nothing was queued, so the loop then runs
                    // zero times.
                    if (iCgiMethod[i] == 1)
                    {
                        // HTTP リクエスト送信 POST
                        int httpState = -1;
                        string httpRes = string.Empty;
                        iRetbyDLLfunctions = objProHttp.HttpPost(strCGINameTbl[i], string.Empty, strCGIParmTbl[i], ref httpState, ref httpRes);
                        if (objProHttp.IsSuccess(iRetbyDLLfunctions) != true)
                        {
                            // CGI エラー
                            strWriteAppLogCgi = string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                objProHttp.UriText,
                                strCGINameTbl[i],
                                strCGIParmTbl[i],
                                httpState,
                                httpRes,
                                objProHttp.LastOsError);
                            SharedInstance.AppLog.Write(strWriteAppLogCgi);
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETTING_FILE_UPLOAD, iRetbyDLLfunctions);
                        }
                        // The wait follows the request that triggered the restart and comes before
                        // the next request, so later CGI calls reach the camera only after the
                        // restart window has passed.
                        if (blnRebootFlag[i] == true)
                        {
                            // リブート待ち
                            this.WaitForReboot();
                        }
                    }
                    else
                    {
                        // HTTP リクエスト送信 GET
                        string strSetValue = string.Format("{0}?{1}", strCGINameTbl[i], strCGIParmTbl[i]);
                        result = objProHttp.HttpGet(strSetValue, ProtocolCommon.ResponseTypes.AsText);
                        if (objProHttp.IsSuccess(result.StatusCode) != true)
                        {
                            // CGI エラー
                            strWriteAppLogCgi = string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                objProHttp.UriText,
                                strCGINameTbl[i],
                                strCGIParmTbl[i],
                                result.StatusCode,
                                result.ResponseString,
                                objProHttp.LastOsError);
                            SharedInstance.AppLog.Write(strWriteAppLogCgi);
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETTING_FILE_UPLOAD, result.StatusCode);
                        }
                        // Same reboot rule on the GET path. Setdata2ParamToUpload queues only POST
                        // requests, so this branch runs only when an override queues other method
                        // codes.
                        if (blnRebootFlag[i] == true)
                        {
                            // リブート待ち
                            this.WaitForReboot();
                        }
                    }
                }

                // 正常終了
                iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.SUCCESS);
            }
            catch (AdminConsoleException excep)
            {
                excepDef = excep;
                this.WriteAppLog(excepDef);
                iRetbyDLLfunctions = excepDef.ErrorCode;
            }
            catch (Exception excep)
            {
                excepCom = excep;
                this.WriteAppLog(excepCom);
                iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETTING_FILE_UPLOAD, DeviceCtrl.ERR_DETAIL_DLL_INTERNAL);
            }
            finally
            {
                // 最終処理
                if (DeviceCtrl.IsSuccess(iRetbyDLLfunctions) == true)
                {
                    strDesc = "OK";
                }
                else
                {
                    strDesc = "NG";
                }
                tsMeasure = System.DateTime.Now - dtMeasure;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}", tsMeasure.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strDesc));
            }
            return iRetbyDLLfunctions;
        }
        /// <summary>
        /// マルチキャストアドレス用付加情報設定３アップロード
        /// </summary>
        /// <param name="ipAddr">接続IPアドレス</param>
        /// <param name="strSetData">付加情報設定3文字列</param>
        /// <param name="camNwInfo">ネットワーク設定情報</param>
        /// <param name="mergeFlg">ﾏﾙﾁｷｬｽﾄｱﾄﾞﾚｽ用付加情報設定文字列有無ﾌﾗｸﾞ</param>
        /// <returns>
        /// 0:正常終了
        /// 0以外:エラー
        /// </returns>
        public override int UploadSetdata3(System.Net.IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo, long mergeFlg)
        {
            // Identical in flow to UploadSetdata2. Only the conversion differs: it takes mergeFlg
            // to decide whether any multicast requests are built.
            int iRetbyDLLfunctions = 0;             // 本関数の戻り値
            AdminConsoleException excepDef = null;  // 例外クラス
            Exception excepCom = null;              // 共通の例外
            string strWriteAppLogCgi = null;        // ログ書込みで使用するCGI文字列
            string strAdminPassword = string.Empty; // Admin権限のパスワード
            string strAdminUserName = string.Empty; // Admin権限のユーザー名
            int intHttpPortNo = 0;                  // Web用ポート番号
            WebResult result = null;
            string strDesc = null;                  // 成功・失敗結果
            DateTime dtMeasure;                     // 計測開始時刻
            TimeSpan tsMeasure;                     // 計測終了時刻

            bool[] blnRebootFlag = null;            // 再起動処理のフラグ
            int[] iCgiMethod = null;                // HTTPで送信するパラメータ配列
            string[] strCGIParmTbl = null;          // CGI引数配列
            string[] strCGINameTbl = null;          // CGI名配列

            dtMeasure = System.DateTime.Now;
            try
            {
                // 設定値文字列をCGI形式に分解
                iRetbyDLLfunctions = this.Setdata3ParamToUpload(strSetData, ref iCgiMethod, ref strCGINameTbl, ref strCGIParmTbl, ref blnRebootFlag, camNwInfo, mergeFlg);
                // When mergeFlg has bit 0 clear, the conversion returns empty arrays and the loop
                // sends nothing, ending in the success code.
                if (DeviceCtrl.IsSuccess(iRetbyDLLfunctions) != true)
                {
                    throw new AdminConsoleException(iRetbyDLLfunctions);
                }

                intHttpPortNo = this.HttpPortNo;
                strAdminUserName = this.AdminUserName;
                strAdminPassword = this.AdminPassword;

                // プロトコル制御準備
                ProtocolHttp objProHttp = new ProtocolHttp(ipAddr, intHttpPortNo, strAdminUserName, strAdminPassword);
                // HTTP CGI Set 開始（ここから）
                for (int i = 0; i < strCGINameTbl.Length; ++i)
                {
                    if (iCgiMethod[i] == 1)
                    {
                        // HTTP リクエスト送信 POST
                        int httpState = -1;
                        string httpRes = string.Empty;
                        iRetbyDLLfunctions = objProHttp.HttpPost(strCGINameTbl[i], string.Empty, strCGIParmTbl[i], ref httpState, ref httpRes);
                        if (objProHttp.IsSuccess(iRetbyDLLfunctions) != true)
                        {
                            // CGI エラー
                            strWriteAppLogCgi = string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                objProHttp.UriText,
                                strCGINameTbl[i],
                                strCGIParmTbl[i],
                                httpState,
                                httpRes,
                                objProHttp.LastOsError);
                            SharedInstance.AppLog.Write(strWriteAppLogCgi);
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETTING_FILE_UPLOAD, iRetbyDLLfunctions);
                        }
                        // Setdata3ParamMergeFlgToUpload marks every request it builds as false, so
                        // no reboot wait happens here unless an override sets the flag.
                        if (blnRebootFlag[i] == true)
                        {
                            // リブート待ち
                            this.WaitForReboot();
                        }
                    }
                    else
                    {
                        // HTTP リクエスト送信 GET
                        string strSetValue = string.Format("{0}?{1}", strCGINameTbl[i], strCGIParmTbl[i]);
                        result = objProHttp.HttpGet(strSetValue, ProtocolCommon.ResponseTypes.AsText);
                        if (objProHttp.IsSuccess(result.StatusCode) != true)
                        {
                            // CGI エラー
                            strWriteAppLogCgi = string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                objProHttp.UriText,
                                strCGINameTbl[i],
                                strCGIParmTbl[i],
                                result.StatusCode,
                                result.ResponseString,
                                objProHttp.LastOsError);
                            SharedInstance.AppLog.Write(strWriteAppLogCgi);
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETTING_FILE_UPLOAD, result.StatusCode);
                        }
                        if (blnRebootFlag[i] == true)
                        {
                            // リブート待ち
                            this.WaitForReboot();
                        }
                    }
                }

                // 正常終了
                iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.SUCCESS);
            }
            catch (AdminConsoleException excep)
            {
                excepDef = excep;
                this.WriteAppLog(excepDef);
                iRetbyDLLfunctions = excepDef.ErrorCode;
            }
            catch (Exception excep)
            {
                excepCom = excep;
                this.WriteAppLog(excepCom);
                iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETTING_FILE_UPLOAD, DeviceCtrl.ERR_DETAIL_DLL_INTERNAL);
            }
            finally
            {
                // 最終処理
                if (DeviceCtrl.IsSuccess(iRetbyDLLfunctions) == true)
                {
                    strDesc = "OK";
                }
                else
                {
                    strDesc = "NG";
                }
                tsMeasure = System.DateTime.Now - dtMeasure;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定3アップロード: {0}秒 IPv4Address:{1} 結果:{2}", tsMeasure.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strDesc));
            }
            return iRetbyDLLfunctions;
        }

        /// <summary>
        /// ファーム更新完了待ち(60秒間待ち)
        /// </summary>
        /// <param name="iPAddress">対象カメラのIPアドレス</param>
        /// <param name="httpPortNo">対象カメラのHTTPポート</param>
        /// <param name="userName">ダウンロード時HTTPのユーザー名</param>
        /// <param name="password">ダウンロード時HTTPのパスワード。</param>
        /// <returns>
        /// 0:正常終了
        /// 0以外:エラー
        /// </returns>
        protected override int WaitForEndofUpdateFirmware(System.Net.IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            // 1分間スリープ
            System.Threading.Thread.Sleep(60000);

            // The fixed 60-second sleep runs first and cannot be cut short by m_IsAbort, unlike
            // WaitForReboot. Only afterwards does the base class wait, so every call takes at
            // least one minute.
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }

        /// <summary>
        /// 設定値変更後の再起動待ち時間
        /// </summary>
        /// <returns>リブート処理結果。0:正常終了 0以外:エラー</returns>
        protected override int WaitForReboot()
        {
            // Sleep granularity: the abort flag is checked once per second.
            const int OneSecond = 1000;                             // 1000ミリ秒 = 1秒
            const int TotalTimeSec = 60;                            // 通常の待ち時間(単位:秒)

            int iRetbyDLLfunctions;     // 戻り値
            // Counts whole seconds slept; the loop ends once it reaches TotalTimeSec, 60.
            int iSecSpan = 0;           // 経過時間(単位:秒)

            // １分経過するまで繰り返し
            while (iSecSpan < TotalTimeSec)
            {
                // 中断
                if (m_IsAbort == true)
                {
                    // Abort is checked before each sleep, so a cancellation is seen within about
                    // one second. On cancellation the base-class check is skipped entirely.
                    System.Diagnostics.Debug.WriteLine("再起動待ち中断(i-PROカメラ:SW152)");
                    // Cancellation is reported with the success class and the operation-cancel
                    // detail, not with an error class.
                    return DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.ERR_DETAIL_OPERATION_CANCEL);
                }

                // 1秒間スリープ
                System.Threading.Thread.Sleep(OneSecond);

                // Sixty one-second sleeps make the fixed minute before the base-class check. The
                // real total is slightly longer because of loop overhead.
                iSecSpan += 1;
            }

            // 1分間待ちを行った場合はまだ再起動していない場合がある。
            // 基底クラスの再起動待ちで再起動しているか否かを確認する。
            iRetbyDLLfunctions = base.WaitForReboot();

            return iRetbyDLLfunctions;
        }
        /// <summary>
        /// CGIﾊﾟﾗﾒｰﾀ名テーブルを作成する。(SW152)
        /// </summary>
        protected override void CreateCgiParameterNameTable()
        {
            // 1.親クラスのメソッドを実行
            base.CreateCgiParameterNameTable();

            // 2.共通で実装しているﾊﾟﾗﾒｰﾀを指定機種のCGIにあわせて変更
            // 接続パラメータタイプ
            this.m_UploadCgiParmNameTable.Add(
                CamCtrl.eCamParamKinds.CamParmMpegRtspMode2,
                "rtsp_mode2={0}");
        }
        /// <summary>
        /// CGIｺﾏﾝﾄﾞ実行順序のｼｰｹﾝｽを作成する。(SW152)
        /// </summary>
        protected override void CreateUploadCgiSequence()
        {
            // 1.親クラスのメソッドを実行
            base.CreateUploadCgiSequence();

            // 2.CGI種類・特殊処理種類の処理
            int count = m_CgiCamGroupKindTable.Count;
            // Each Mpeg group in the base sequence is replaced in place by a group holding three
            // entries, so the base order of all groups is kept.
            for (int i = 0; i < count; ++i)
            {
                if (CamCtrl.UploadGroupType.Mpeg == m_CgiCamGroupKindTable[i].GroupType)
                {
                    // ｢G:MPEG4｣ｸﾞﾙｰﾌﾟ
                    CgiCamInfo[] cgiCamInfoArray = new CgiCamInfo[3];
                    // The three entries run in array order: main stream, second stream, then RTSP,
                    // each with its own error class and text builder. The first two builders are
                    // the overrides here that switch the tables to the h264 names before building.
                    cgiCamInfoArray[0] = new CgiCamInfo(
                        CamCtrl.eCGIKinds.CamCgiMpeg,
                        true,
                        DeviceCtrl.eErrClasses.ErrClsCgiMpeg,
                        CreateCgiTextMpeg);
                    cgiCamInfoArray[1] = new CgiCamInfo(
                        CamCtrl.eCGIKinds.CamCgiMpeg2,
                        true,
                        DeviceCtrl.eErrClasses.ErrClsCgiMpeg2,
                        CreateCgiTextMpeg2);
                    cgiCamInfoArray[2] = new CgiCamInfo(
                        CamCtrl.eCGIKinds.CamCgiMpegRtsp,
                        true,
                        DeviceCtrl.eErrClasses.ErrClsCgiMpegRtsp,
                        CreateCgiTextMpegRtsp);
                    // Replacing by index inside the loop is allowed because the list length does
                    // not change. The Insert and Add below come after the loop, which is why count
                    // was read before it.
                    m_CgiCamGroupKindTable[i] = new CgiCamGroupKind(CamCtrl.UploadGroupType.Mpeg, cgiCamInfoArray);
                }
            }

            // CamCgiImageCaptureModeは先頭に追加
            CgiCamInfo[] CamCgiImageCaptureModeArray = new CgiCamInfo[1];
            // This entry uses the five-argument CgiCamInfo constructor with two true flags. Its
            // text builder is the override below, which may query the camera before queueing
            // anything.
            CamCgiImageCaptureModeArray[0] = new CgiCamInfo(
                    CamCtrl.eCGIKinds.CamCgiImageCaptureMode,
                    true,
                    true,
                    DeviceCtrl.eErrClasses.ErrClsCgiImageCaptureMode,
                    CreateCgiTextJpegImageCaptureMode);
            // Inserting at index 0 makes the image capture mode group run before every other
            // group. It is filed under the Alarm group type.
            m_CgiCamGroupKindTable.Insert(0, new CgiCamGroupKind(CamCtrl.UploadGroupType.Alarm, CamCgiImageCaptureModeArray));
            // CgiCamSdを末尾に追加
            CgiCamInfo[] CamCgiSDArray = new CgiCamInfo[1];
            CamCgiSDArray[0] = new CgiCamInfo(
                    CamCtrl.eCGIKinds.CamCgiSD,
                    true,
                    true,
                    DeviceCtrl.eErrClasses.ErrClsCgiSD,
                    CreateCgiTextSdMemory);
            // Appended after all other groups, so the SD memory settings are sent last in the
            // upload sequence.
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(CamCtrl.UploadGroupType.SdMemory, CamCgiSDArray));
        }
        /// <summary>
        /// FTPサーバー設定情報取得のCGIを実行する  (SW152対応)
        /// </summary>
        /// <param name="ipAddr">接続IPアドレス</param>
        /// <param name="strWinSavePath">Windows保存先パス</param>
        /// <param name="strWinSaveFileName">Windows保存先ファイル名</param>
        /// <param name="camNwInfo">ネットワーク設定情報</param>
        /// <returns>
        /// 0:正常終了
        /// 0以外:エラー
        /// </returns>
        protected override int GetFTPInfo(System.Net.IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo)
        {
            // Fetches one file or folder from the camera over FTP into strWinSavePath. Port open
            // and close handling matches UploadFTPInfo, but unexpected exceptions map to the
            // setting-file-download class.
            int iRetbyDLLfunctions = 0;             // 本関数の戻り値
            AdminConsoleException excepDef = null;  // 例外クラス
            Exception excepCom = null;              // 共通の例外
            LogInfoFtp objLogInfoFtp = null;        // FTP関連の情報クラス
            string strAdminPassword = string.Empty; // Admin権限のパスワード
            string strAdminUserName = string.Empty; // Admin権限のユーザー名
            int intHttpPortNo = 0;                  // Web用ポート番号
            ProtocolFtpExt objPrtFtpEx = null;      // FTP通信クラス
            bool DisconnectCamera = false;  // カメラ切断を行ったか否かのフラグ
            string strDesc = null;                  // 成功・失敗結果
            DateTime dtMeasure;                     // 計測開始時刻
            TimeSpan tsMeasure;                     // 計測終了時刻
            int[] intExclude = null;                // FTPｴﾗｰ無視ﾘｽﾄ
            string strSaveFileName = string.Empty;  // 保存先のﾌｧｲﾙ名
            string directory = null;    // ﾃﾞｨﾚｸﾄﾘ名
            ProtocolHttp objProHttp;    // CGI専用HTTP通信プロトコルクラス

            // The HTTP object is created before the try block because the finally block may need
            // it to close the FTP port.
            intHttpPortNo = this.HttpPortNo;
            strAdminUserName = this.AdminUserName;
            strAdminPassword = this.AdminPassword;

            // プロトコル制御準備
            objProHttp = new ProtocolHttp(ipAddr, intHttpPortNo, strAdminUserName, strAdminPassword);

            dtMeasure = System.DateTime.Now;
            try
            {
                // 指定情報クラス
                objLogInfoFtp = new LogInfoFtp(
                    LogInfoFtp.UnitTypes.File,
                    "C:\\",
                    ".",
                    "system.cfg",
                    "C_Drive");

                // ダウンロードしたファイルの書き込み領域作成
                {
                    // The local target folder is created when missing. Unlike UploadFTPInfo,
                    // nothing here deletes it afterwards.
                    if (!Directory.Exists(strWinSavePath))
                    {
                        Directory.CreateDirectory(strWinSavePath);
                    }
                }

                // 手順１．ネットワーク設定情報取得
                if (camNwInfo == null)
                {
                    // Only when the caller passes no network info does this method fetch it,
                    // possibly open the FTP port, and later close that port in finally.
                    DisconnectCamera = true;
                    camNwInfo = new CamNetworkInfo();
                    iRetbyDLLfunctions = camNwInfo.DownloadNetworkInfo(objProHttp);
                    if(DeviceCtrl.IsSuccess(iRetbyDLLfunctions) != true)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_FTP_INFO_DOWNLOAD, iRetbyDLLfunctions));
                    }
                    // 手順２．FTPポート開放
                    if (!camNwInfo.CanAccessFtp)
                    {
                        iRetbyDLLfunctions = OpenPort(DeviceCtrl.UriSchemes.Ftp, objProHttp, string.Empty);
                        if(DeviceCtrl.IsSuccess(iRetbyDLLfunctions) != true)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_OPEN_PORT, iRetbyDLLfunctions));
                        }
                    }
                }

                // 手順３．FTP通信準備
                objPrtFtpEx = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);
                iRetbyDLLfunctions = objPrtFtpEx.Connect();
                if (objPrtFtpEx.IsSuccess(iRetbyDLLfunctions) != true)
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_FTP, iRetbyDLLfunctions));
                }
                // 550 is the one FTP reply that is treated as not-found and tolerated below, both
                // for the directory change and for the transfer itself.
                intExclude = new int[] { 550 };
                // ファイルダウンロード場所が存在しない場合は無視する
                if (!String.IsNullOrEmpty(objLogInfoFtp.DriveName) && objLogInfoFtp.DriveName != ".")
                {
                    // The directory change happens only when the drive name is set and is not a
                    // single dot. A 550 reply closes the session and the transfer step still runs.
                    iRetbyDLLfunctions = objPrtFtpEx.ChangeDirectory(objLogInfoFtp.DriveName);
                    if (objPrtFtpEx.IsSuccess(iRetbyDLLfunctions) != true)
                    {
                        if (
                            ( 550 ) != iRetbyDLLfunctions
                        )
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_FTP_DIR_CHANGE, iRetbyDLLfunctions));
                        }
                        else
                        {
                            //未接続状態にする
                            objPrtFtpEx.Disconnect();
                        }
                    }
                }

                // 手順４．FTP－ファイル転送
                if (LogInfoFtp.UnitTypes.Folder == objLogInfoFtp.UnitType)
                {
                    // A folder download goes into a subfolder of strWinSavePath named by
                    // SaveFolderName. A failure whose detail is 550 is accepted; any other failure
                    // is thrown with its full code.
                    iRetbyDLLfunctions = DownloadFtpFolder(objPrtFtpEx, objLogInfoFtp.FolderName, Path.Combine(strWinSavePath, objLogInfoFtp.SaveFolderName), intExclude);
                    if (DeviceCtrl.IsSuccess(iRetbyDLLfunctions) == false)
                    {
                        if (DeviceCtrl.GetDllErrDetail(iRetbyDLLfunctions) != intExclude[0])
                        {
                            throw new AdminConsoleException(iRetbyDLLfunctions);
                        }
                    }
                }
                else
                {
                    // The remote name is FileName alone, so the file is read relative to the
                    // current FTP directory.
                    directory = string.Format("{0}", objLogInfoFtp.FileName);
                    // The local name is the caller's name plus .dat; for example,
                    // strWinSaveFileName cam01 gives cam01.dat inside strWinSavePath.
                    strSaveFileName = string.Format("{0}.dat", strWinSaveFileName);
                    iRetbyDLLfunctions = objPrtFtpEx.DownloadFile(directory, Path.Combine(strWinSavePath, strSaveFileName));
                    // A failed download whose error detail is 550 is let through, so a missing
                    // remote file still ends in the success code.
                    if (objPrtFtpEx.IsSuccess(iRetbyDLLfunctions) == false && DeviceCtrl.GetDllErrDetail(iRetbyDLLfunctions) != intExclude[0])
                    {
                        throw new AdminConsoleException(iRetbyDLLfunctions);
                    }
                }
                // FTP切断
                objPrtFtpEx.Disconnect();

                // 正常終了
                iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.SUCCESS);
            }
            catch (AdminConsoleException excep)
            {
                excepDef = excep;
                this.WriteAppLog(excepDef);
                iRetbyDLLfunctions = excepDef.ErrorCode;
            }
            catch (Exception excep)
            {
                excepCom = excep;
                this.WriteAppLog(excepCom);
                // Unexpected exceptions go to the setting-file download class, not the upload
                // class used by the upload methods.
                iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETTING_FILE_DOWNLOAD, DeviceCtrl.ERR_DETAIL_DLL_INTERNAL);
            }
            finally
            {
                if (null != objPrtFtpEx && true == objPrtFtpEx.IsConnected)
                {
                    objPrtFtpEx.Disconnect();
                }

                // カメラ切断を行っている場合は、FTPポートの閉塞を行う
                if(DisconnectCamera == true)
                {
                    if (camNwInfo != null)
                    {
                        if (!camNwInfo.CanAccessFtp)
                        {
                            // The FTP port is closed only when this method fetched the network
                            // info itself and the port is marked open. A failed close replaces the
                            // result code.
                            bool blnport = m_OpenedPortStateArry[(int)DeviceCtrl.UriSchemes.Ftp];
                            if (blnport == true)
                            {
                                int iRetTmp = this.ClosePort(DeviceCtrl.UriSchemes.Ftp, objProHttp, string.Empty);
                                if (DeviceCtrl.IsSuccess(iRetTmp) != true)
                                {
                                    iRetbyDLLfunctions = 
                                        DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_CLOSE_PORT, iRetTmp);
                                }
                            }
                        }
                    }
                }
                if (DeviceCtrl.IsSuccess(iRetbyDLLfunctions) == true)
                {
                    strDesc = "OK";
                }
                else
                {
                    strDesc = "NG";
                }
                tsMeasure = System.DateTime.Now - dtMeasure;
                Debug.WriteLine(string.Format("【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}", tsMeasure.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strDesc));
            }
            return iRetbyDLLfunctions;
        }
        /// <summary>
        /// 画像調整２　マスク設定値を取得する
        /// </summary>
        /// <param name="ipAddr">IP</param>
        /// <param name="resData">マスク値</param>
        /// <returns>
        /// 0:正常終了
        /// 0以外:エラー
        /// </returns>
        protected override int GetSetdata_Mask(System.Net.IPAddress ipAddr, ref byte[] resData)
        {
            int iRetbyDLLfunctions = 0;             // 本関数の戻り値
            AdminConsoleException excepDef = null;  // 例外クラス
            Exception excepCom = null;              // 共通の例外
            string strAdminPassword = string.Empty; // Admin権限のパスワード
            string strAdminUserName = string.Empty; // Admin権限のユーザー名
            int intHttpPortNo = 0;                  // Web用ポート番号
            string strDesc = null;                  // 成功・失敗結果
            DateTime dtMeasure;                     // 計測開始時刻
            TimeSpan tsMeasure;                     // 計測終了時刻

            dtMeasure = System.DateTime.Now;
            try
            {
                // Appends the camera's current mask area to resData as one more key-comma-value
                // entry, under the key that Setdata1ParamToUpload later searches for.
                WebResult result = null; // HTTP GETの戻り値
                strAdminPassword = this.AdminPassword;
                strAdminUserName = this.AdminUserName;
                intHttpPortNo = this.HttpPortNo;

                // プロトコル制御準備
                ProtocolHttp httpPrtc = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);

                // 画像調整２　マスク設定値ダウンロード
                result = httpPrtc.HttpGet(
                    "/cgi-bin/image_adjust?mask=start",
                    ProtocolCommon.ResponseTypes.AsText);
                // A non-success status is raised under the setting-file-download class, with the
                // status as detail.
                if (httpPrtc.IsSuccess(result.StatusCode) != true)
                {
                    throw new AdminConsoleException(
                        DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETTING_FILE_DOWNLOAD, result.StatusCode));
                }
                string strTmp = string.Copy(result.ResponseString);

                int intPos = 0;
                Encoding myEncoding = Encoding.UTF8;
                // The value starts right after the 14-character marker and runs up to the next
                // semicolon; for example, a response containing var sMaskArea=ABC; yields ABC.
                intPos = strTmp.IndexOf("var sMaskArea=", 0);    // Maskエリアの位置      
                int dataStartIndex = intPos + 14;
                int dataLength = (strTmp.IndexOf(";", dataStartIndex)) - dataStartIndex;
                string value = strTmp.Substring(dataStartIndex, dataLength);    // "&H" + maskエリアのステータス

                // 取得データの末尾にマスク値を追加
                string strWork = "CGI_IMAGE_ADJUST_MASKAREA," + value;
                // The entry is encoded as UTF-8. The first allocation is simply replaced by the
                // array GetBytes returns.
                byte[] strTmpData = new byte[myEncoding.GetByteCount(strWork)];
                strTmpData = myEncoding.GetBytes(strWork);
                // A new array of both lengths is filled with the old bytes followed by the entry,
                // so resData grows while the caller's earlier bytes stay in front. resData must
                // not be null; a null array throws and the method returns the internal-error code.
                byte[] combinedData = new byte[resData.Length + strTmpData.Length];
                for (int i = 0; i < resData.Length; ++i)
                {
                    combinedData[i] = resData[i];
                }
                for (int i = 0; i < strTmpData.Length; ++i)
                {
                    combinedData[resData.Length + i] = strTmpData[i];
                }
                resData = combinedData;
                // 正常終了
                iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.SUCCESS);
            }
            catch (AdminConsoleException excep)
            {
                excepDef = excep;
                this.WriteAppLog(excepDef);
                iRetbyDLLfunctions = excepDef.ErrorCode;
            }
            catch (Exception excep)
            {
                excepCom = excep;
                this.WriteAppLog(excepCom);
                iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(
                    DeviceCtrl.ERR_CLS_SETTING_FILE_DOWNLOAD, DeviceCtrl.ERR_DETAIL_DLL_INTERNAL);
            }
            finally
            {
                // 最終処理
                if (DeviceCtrl.IsSuccess(iRetbyDLLfunctions) == true)
                {
                    strDesc = "OK";
                }
                else
                {
                    strDesc = "NG";
                }
                tsMeasure = System.DateTime.Now - dtMeasure;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}", tsMeasure.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strDesc));
            }
            return iRetbyDLLfunctions;
        }
        /// <summary>
        /// カメラ部のデータを取得します
        /// </summary>
        /// <param name="ipAddr">接続IPアドレス</param>
        /// <param name="numData">番号文字列</param>
        /// <param name="addData">取得したアドレス</param>
        /// <param name="sizeData">取得したサイズ</param>
        /// <param name="resData">取得したデータ</param>
        /// <returns>
        /// 0:正常終了
        /// 0以外:エラー
        /// </returns>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            // One call reads one block of camera memory through the cam_evr CGI, and only while
            // m_GetCamEvrProcCnt is below 1. This method reads the counter but never changes it.
            int iRetbyDLLfunctions = 0;             // 本関数の戻り値
            AdminConsoleException excepDef = null;  // 例外クラス
            Exception excepCom = null;              // 共通の例外
            string strDesc = null;                  // 成功・失敗結果
            DateTime dtMeasure;                     // 計測開始時刻
            TimeSpan tsMeasure;                     // 計測終了時刻

            dtMeasure = System.DateTime.Now;
            try
            {
                WebResult result = null; // HTTP GETの戻り値

                // プロトコル制御準備
                ProtocolHttp httpPrtc = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);

                // CGI処理開始
                if (m_GetCamEvrProcCnt < 1)
                {
                    // 【4/4】処理が追加された場合はこのフラグをtrueにしてください。
                    m_GetCamEvrProcFlg = true;

                    // カメラ部情報ダウンロード
                    PropCameraSW152 prop = new PropCameraSW152();
                    // PropCameraSW152 supplies the address and size text for the current counter
                    // value. A false result is raised with the counter value as the error detail.
                    string strReadAddr = null, strReadSize = null;
                    if (prop.CamEvrAddrSizeGet(m_GetCamEvrProcCnt, ref strReadAddr, ref strReadSize) != true)
                    {
                        throw new AdminConsoleException(
                            DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETTING_FILE_DOWNLOAD, m_GetCamEvrProcCnt));
                    }

                    // 引数文字列生成 (/cgi-bin/cam_evr?mode=re&add={0:x4}&size={1:x2})
                    string commandText = string.Format("/cgi-bin/cam_evr?mode=re&add={0}&size={1}", strReadAddr, strReadSize);

                    // The request names the block by the address and size text exactly as the
                    // property table supplied it, with no reformatting.
                    result = httpPrtc.HttpGet(commandText, ProtocolCommon.ResponseTypes.AsText);
                    if (httpPrtc.IsSuccess(result.StatusCode) != true)
                    {
                        throw new AdminConsoleException(
                            DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETTING_FILE_DOWNLOAD, result.StatusCode));
                    }
                    string strTmp = string.Copy(result.ResponseString);

                    int intPos = 0;
                    Encoding myEncoding = Encoding.UTF8;
                    // アドレスを取得
                    intPos = strTmp.IndexOf("var sAddress", 0);           // アドレス
                    // The address text starts 16 characters after the start of the 12-character
                    // marker, so four characters between them are skipped, and it ends at the next
                    // double quote.
                    int dataStartIndex = intPos + 16;
                    int dataLength = (strTmp.IndexOf("\"", dataStartIndex)) - dataStartIndex;
                    // The text is parsed as hexadecimal. Int16 accepts up to four hex digits as a
                    // bit pattern, and the cast to ushort restores the unsigned value; for
                    // example, FFFF parses to -1 and becomes 65535.
                    ushort ushortaddress = (ushort)Int16.Parse(strTmp.Substring(dataStartIndex, dataLength), System.Globalization.NumberStyles.AllowHexSpecifier);
                    // BitConverter returns the machine's byte order and the loop reverses it, so
                    // on a little-endian machine an address of 0A10 becomes the bytes 0A then 10.
                    byte[] num = BitConverter.GetBytes(ushortaddress);
                    byte[] add = new byte[num.Length];
                    for (int i = 0; i < add.Length; ++i)
                    {
                        add[i] = num[(num.Length - i) - 1];      // バイト順の反転
                    }
                    addData = add;

                    // サイズを取得
                    intPos = strTmp.IndexOf("var sSize", intPos + 1);     // サイズ               
                    // The size uses the same scheme, searched after the address marker: a
                    // 9-character marker, with the value running from 13 characters after its
                    // start to the next quote. Its bytes stay in machine order, not reversed like
                    // the address.
                    dataStartIndex = intPos + 13;
                    dataLength = (strTmp.IndexOf("\"", dataStartIndex)) - dataStartIndex;
                    ushort ushortsize = (ushort)Int16.Parse(strTmp.Substring(dataStartIndex, dataLength), System.Globalization.NumberStyles.AllowHexSpecifier);
                    byte[] size = BitConverter.GetBytes(ushortsize);
                    sizeData = size;

                    // データを取得
                    intPos = strTmp.IndexOf("var sData", intPos + 1);     // データ
                    // The data value is found the same way but returned as the UTF-8 bytes of its
                    // text, without hex conversion.
                    dataStartIndex = intPos + 13;
                    dataLength = (strTmp.IndexOf("\"", dataStartIndex)) - dataStartIndex;
                    string value = strTmp.Substring(dataStartIndex, dataLength);
                    byte[] bdata = new byte[myEncoding.GetByteCount(value)];
                    bdata = myEncoding.GetBytes(value);                     // &HXXXX・・・・

                    resData = bdata;

                    // numData is the constant 1 as a two-byte value in machine order. The parsed
                    // text is always 1.
                    ushort ushortnum = (ushort)Int16.Parse(string.Format("1"), System.Globalization.NumberStyles.AllowHexSpecifier);
                    byte[] bnum = BitConverter.GetBytes(ushortnum);
                    numData = bnum;

                    // 正常終了
                    iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.SUCCESS);
                }
                else
                {
                    // On every pass after the first, the flag is cleared and success is returned
                    // without contacting the camera. The finally block still writes the timing
                    // line.
                    m_GetCamEvrProcFlg = false;

                    // 正常終了
                    iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.SUCCESS);
                    return iRetbyDLLfunctions;
                }
            }
            catch (AdminConsoleException excep)
            {
                excepDef = excep;
                this.WriteAppLog(excepDef);
                iRetbyDLLfunctions = excepDef.ErrorCode;
            }
            catch (Exception excep)
            {
                excepCom = excep;
                this.WriteAppLog(excepCom);
                iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(
                    DeviceCtrl.ERR_CLS_SETTING_FILE_DOWNLOAD, DeviceCtrl.ERR_DETAIL_DLL_INTERNAL);
            }
            finally
            {
                // 最終処理
                if (DeviceCtrl.IsSuccess(iRetbyDLLfunctions) == true)
                {
                    strDesc = "OK";
                }
                else
                {
                    strDesc = "NG";
                }
                tsMeasure = System.DateTime.Now - dtMeasure;
                Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}", tsMeasure.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strDesc));
            }
            return iRetbyDLLfunctions;
        }

        /// <summary>
        /// 付加情報設定１アップロードのCGIパラメータ変換(SW152)
        /// </summary>
        /// <param name="strSetData">付加情報設定１文字列</param>
        /// <param name="iCGIhttpMethod">CGIのメソッド GET/POST</param>
        /// <param name="strCGIName">CGI名</param>
        /// <param name="strCGIParm">CGIパラメータ</param>
        /// <returns>
        /// 0:正常終了
        /// 0以外:エラー
        /// </returns>
        protected virtual int Setdata1ParamToUpload(
            string strSetData,
            ref int[] iCGIhttpMethod,
            ref string[] strCGIName,
            ref string[] strCGIParm)
        {
            // Scans the settings text for known keys and turns each group found into POST
            // requests. Nothing is sent here; the results only fill the ref arrays for
            // UploadSetdata1.
            int iRetbyDLLfunctions = 0;             // 本関数の戻り値
            Int32 intTmp;                           // int代入用ﾊﾞｯﾌｧ
            List<string> strCGIParmArray = new List<string>();   // CGIﾊﾟﾗﾒｰﾀ配列
            string strByHandSpan = null;            // 1文字ずつのHEX変換で使用する文字列ﾊﾞｯﾌｧ
            // Counts the request groups queued, not the requests. The ref arrays are assigned only
            // when it is above zero.
            int iCgi = 0;

            AdminConsoleException excepDef = null;  // 例外クラス
            Exception excepCom = null;              // 共通の例外

            List<int> iCGIhttpMethod2 = new List<int>();         // 出力するCGIのメソッド GET/POST
            List<string> strCGIParm2 = new List<string>();       // 指定情報文字列ﾊﾞｯﾌｧ
            List<string> strCGIName2 = new List<string>();       // 指定情報文字列ﾊﾞｯﾌｧ
            string strDesc = null;
            // e holds a key's position, c the start of its value and n the value length. All three
            // are reused for every key.
            int n = 0, c = 0, e = 0;

            DateTime dtMeasure;     // 計測開始時刻
            TimeSpan tsMeasure;     // 計測終了時刻

            dtMeasure = System.DateTime.Now;
            try
            {
                // ■上下反転
                e = 0;
                // Values follow one rule: they start two characters after the key and end two
                // characters before the next newline. For example, in DNR,"2" followed by CR LF,
                // the key at 0 gives c = 5, and the newline at 8 gives n = 8 - 5 - 2 = 1, so the
                // value is 2.
                e = strSetData.IndexOf("UPSIDEDOWN", 0);
                if (e >= 0)
                {
                    c = e + 12;
                    n = strSetData.IndexOf("\n", c) - c - 2;
                    // With no newline after the value, IndexOf returns -1 and n becomes negative,
                    // so the value ends at the next double quote instead.
                    if (n < 0)
                    {
                        n = strSetData.IndexOf("\"", c) - c;
                    }
                    string value = strSetData.Substring(c, n); // 値部分文字列
                    // iCgi is set to 1, not increased; this group is always the first one checked.
                    iCgi = 1;
                    iCGIhttpMethod2.Add((int)0x01);
                    strCGIName2.Add(string.Format("/cgi-bin/set_basic"));
                    // The flip setting goes alone to set_basic, queued ahead of every image
                    // adjustment request.
                    strCGIParm2.Add(string.Format("{0}={1}", "upsidedown", value));
                }

                // 指定情報リストと、設定値ファイル文字列の指定情報名を比較し、合致する指定情報を配列に格納する
                for (int i = 0; i < IMAGE_ADJUST_152_TBL.Length; ++i)
                {
                    e = 0;
                    c = 0;
                    n = 0;
                    // "BW," is accepted only at the text start or where the character before it is
                    // a newline. The same three characters inside another key or inside a value
                    // are passed over, and the search resumes one character later.
                    if (IMAGE_ADJUST_152_TBL[i] == "BW,")
                    {
                        while (e <= strSetData.Length)
                        {
                            e = strSetData.IndexOf(IMAGE_ADJUST_152_TBL[i], e);
                            if (e < 0)
                            {
                                break;
                            }
                            string strByHandSpanOld = (e == 0) ? "\n" : strSetData.Substring((e - 1), 1);
                            // 文頭かの判定
                            if (strByHandSpanOld == "\n") 
                            {
                                // The comma is already part of this key, so only one more
                                // character is skipped: c = e + 3 + 1.
                                c = e + (IMAGE_ADJUST_152_TBL[i].Length) + 1;      // "="の検索対象文字列の開始位置
                                n = strSetData.IndexOf("\n", c) - c - 2;      // 次の改行の手前までの文字数
                                if (n < 0)
                                {
                                    n = strSetData.IndexOf("\"", c) - c;
                                }
                                string value = strSetData.Substring(c, n); // 値部分文字列

                                strCGIParmArray.Add(string.Format("{0}={1}",
                                    IMAGE_ADJUST_PARAM_152_TBL[i], value));
                                break;
                            }
                            else {
                                e += 1;
                            }
                        }
                        // continue skips the general search below, which would otherwise accept a
                        // BW, match in the middle of a line.
                        continue;
                    }
                    // Every other key takes its first occurrence anywhere in the text, with no
                    // line-start check.
                    e = strSetData.IndexOf(IMAGE_ADJUST_152_TBL[i], 0);
                    if (e >= 0)
                    {
                        c = e + (IMAGE_ADJUST_152_TBL[i].Length) + 2;      // "="の検索対象文字列の開始位置
                        n = strSetData.IndexOf("\n", c) - c - 2;      // 次の改行の手前までの文字数
                        if (n < 0)
                        {
                            n = strSetData.IndexOf("\"", c) - c;
                        }
                        string value = strSetData.Substring(c, n); // 値部分文字列

                        // The pair is added under the CGI name at the same table index; for
                        // example, DNR at index 8 becomes dnr=value.
                        strCGIParmArray.Add(string.Format("{0}={1}",
                            IMAGE_ADJUST_PARAM_152_TBL[i], value));
                    }
                }

                // パラメータを詳細文字列に設定
                if (strCGIParmArray.Count > 0)
                {
                    // All image adjustment values found go out as one group: a get_camdetail
                    // request with picture=detail, then image_adjust requests carrying every pair
                    // joined by CombainCGIParms.
                    iCgi += 1;
                    iCGIhttpMethod2.Add((int)0x01);
                    strCGIName2.Add(string.Format("/cgi-bin/get_camdetail"));
                    strCGIParm2.Add(string.Format("{0}=detail", "picture"));

                    iCGIhttpMethod2.Add((int)0x01);
                    strCGIName2.Add(string.Format("/cgi-bin/image_adjust"));
                    strCGIParm2.Add(CombainCGIParms(strCGIParmArray));

                    iCGIhttpMethod2.Add((int)0x01);
                    strCGIName2.Add(string.Format("/cgi-bin/image_adjust"));
                    strCGIParm2.Add(CombainCGIParms(strCGIParmArray));

                    // The list is cleared so that the next table starts with no pairs left over
                    // from this one.
                    strCGIParmArray.Clear();
                }

                // パラメータを詳細文字列に設定
                for (int i = 0; i < IMAGE_ADJUST_152_TBL2.Length; ++i)
                {
                    e = 0;
                    c = 0;
                    n = 0;
                    // This mask key is the one GetSetdata_Mask appends to downloaded data, so a
                    // downloaded mask can be sent back through this branch.
                    if (IMAGE_ADJUST_152_TBL2[i] == "CGI_IMAGE_ADJUST_MASKAREA")
                    {
                        e = strSetData.IndexOf(IMAGE_ADJUST_152_TBL2[i], 0);
                        if (e >= 0)
                        {
                            c = e + (IMAGE_ADJUST_152_TBL2[i].Length) + 2;      // "="の検索対象文字列の開始位置
                            n = strSetData.IndexOf("\n", c) - c - 2;      // 次の改行の手前までの文字数
                            if (n < 0)
                            {
                                n = strSetData.IndexOf("\"", c) - c;
                            }
                            string value = strSetData.Substring(c, n); // 値部分文字列

                            StringBuilder tmpString = new StringBuilder();
                            // A 48-character value is read as 48 bits, one character each, with
                            // the first character highest. Any other length sends twelve zero
                            // digits instead.
                            if (value.Length == 48)
                            {
                                // 8文字(ビット)ごとに1バイトのHEX文字列に変換
                                for (int j = 0; j < value.Length; ++j)
                                {
                                    int HexWork = 0;
                                    int iCount = 7;
                                    // Eight characters make one byte: character k is shifted left
                                    // by 7 - k. For example, 10000001 gives 128 + 1 = 129, written
                                    // as 81.
                                    for (int k = 0; k < 8; ++k)
                                    {
                                        strByHandSpan = value.Substring((k + j), 1);
                                        // A character that is not a digit adds nothing, exactly as
                                        // a 0 would.
                                        if(true == int.TryParse(strByHandSpan, out intTmp))
                                        {
                                            HexWork += (int)intTmp << iCount;
                                        }
                                        --iCount;
                                    }
                                    // j += 7 plus the loop's own ++j moves to the next group of
                                    // eight, so j takes 0, 8, ... 40, and six bytes give twelve
                                    // hex digits.
                                    j += 7;
                                    tmpString.Append(string.Format("{0:x2}", (int)HexWork));
                                }
                            }
                            else
                            {
                                tmpString.Append("000000000000");
                            }
                            string strMask = tmpString.ToString();
                            // Hex digits are upper-cased before being sent.
                            strMask = strMask.ToUpper();

                            // The parameter name holds mask=set&maskarea, so the final text is
                            // mask=set&maskarea= followed by the hex digits: two query parameters
                            // in one entry.
                            strCGIParmArray.Add(string.Format("{0}={1}",
                            IMAGE_ADJUST_PARAM_152_TBL2[i], strMask));
                        }
                    }
                    else
                    {
                        e = strSetData.IndexOf(IMAGE_ADJUST_152_TBL2[i], 0);
                        if (e >= 0)
                        {
                            c = e + (IMAGE_ADJUST_152_TBL2[i].Length) + 2;      // "="の検索対象文字列の開始位置
                            n = strSetData.IndexOf("\n", c) - c - 2;      // 次の改行の手前までの文字数
                            if (n < 0)
                            {
                                n = strSetData.IndexOf("\"", c) - c;
                            }
                            string value = strSetData.Substring(c, n); // 値部分文字列

                            value = value.ToUpper();

                            strCGIParmArray.Add(string.Format("{0}={1}",
                            IMAGE_ADJUST_PARAM_152_TBL2[i], value));
                        }
                    }
                }

                // パラメータを詳細文字列に設定
                if (strCGIParmArray.Count > 0)
                {
                    // The mask goes out as its own group, with the same
                    // get_camdetail-then-image_adjust shape as the first image adjustment group.
                    iCgi += 1;
                    iCGIhttpMethod2.Add((int)0x01);
                    strCGIName2.Add(string.Format("/cgi-bin/get_camdetail"));
                    strCGIParm2.Add(string.Format("{0}=detail", "picture"));

                    iCGIhttpMethod2.Add((int)0x01);
                    strCGIName2.Add(string.Format("/cgi-bin/image_adjust"));
                    strCGIParm2.Add(CombainCGIParms(strCGIParmArray));

                    iCGIhttpMethod2.Add((int)0x01);
                    strCGIName2.Add(string.Format("/cgi-bin/image_adjust"));
                    strCGIParm2.Add(CombainCGIParms(strCGIParmArray));

                    strCGIParmArray.Clear();
                }

                // 指定情報リストと、設定値ファイル文字列の指定情報名を比較し、合致する指定情報を配列に格納する
                for (int i = 0; i < PRIVACYMODE_152_TBL.Length; ++i)
                {
                    e = 0;
                    c = 0;
                    n = 0;
                    // Privacy mask keys follow the general rule: first occurrence anywhere in the
                    // text, value two characters after the key.
                    e = strSetData.IndexOf(PRIVACYMODE_152_TBL[i], 0);
                    if (e >= 0)
                    {
                        c = e + (PRIVACYMODE_152_TBL[i].Length) + 2;      // "="の検索対象文字列の開始位置
                        n = strSetData.IndexOf("\n", c) - c - 2;      // 次の改行の手前までの文字数
                        if (n < 0)
                        {
                            n = strSetData.IndexOf("\"", c) - c;
                        }
                        string value = strSetData.Substring(c, n); // 値部分文字列

                        strCGIParmArray.Add(string.Format("{0}={1}",
                            PRIVACYMODE_PARAM_152_TBL[i], value));
                    }
                }
                // パラメータを詳細文字列に設定
                if (strCGIParmArray.Count > 0)
                {
                    // All privacy pairs go out as a single POST to privacymode.
                    iCgi += 1;
                    iCGIhttpMethod2.Add((int)0x01);
                    strCGIName2.Add(string.Format("/cgi-bin/privacymode"));
                    strCGIParm2.Add(CombainCGIParms(strCGIParmArray));

                    strCGIParmArray.Clear();
                }

                // 指定情報リストと、設定値ファイル文字列の指定情報名を比較し、合致する指定情報を配列に格納する
                for (int i = 0; i < VMDAREA_152_TBL.Length; ++i)
                {
                    e = 0;
                    c = 0;
                    n = 0;
                    e = strSetData.IndexOf(VMDAREA_152_TBL[i], 0);
                    if (e >= 0)
                    {
                        c = e + (VMDAREA_152_TBL[i].Length) + 2;      // "="の検索対象文字列の開始位置
                        n = strSetData.IndexOf("\n", c) - c - 2;      // 次の改行の手前までの文字数
                        if (n < 0)
                        {
                            n = strSetData.IndexOf("\"", c) - c;
                        }
                        // When the value span works out to zero length, two characters are taken
                        // instead.
                        if (n == 0)
                        {
                            n = 2;
                        }
                        string value = strSetData.Substring(c, n); // 値部分文字列

                        strCGIParmArray.Add(string.Format("{0}={1}",
                            VMDAREA_PARAM_152_TBL[i], value));
                    }
                }
                // パラメータを詳細文字列に設定
                if (strCGIParmArray.Count > 0)
                {
                    // All motion detection pairs go out as a single POST to set_vmdarea, queued
                    // after the privacy group.
                    iCgi += 1;
                    iCGIhttpMethod2.Add((int)0x01);
                    strCGIName2.Add(string.Format("/cgi-bin/set_vmdarea"));
                    strCGIParm2.Add(CombainCGIParms(strCGIParmArray));

                    strCGIParmArray.Clear();
                }

                // With nothing queued, the ref arrays keep the values the caller passed.
                // UploadSetdata1 passes nulls, and its loop checks for null.
                if (iCgi > 0)
                {
                    iCGIhttpMethod = iCGIhttpMethod2.ToArray();
                    strCGIName = strCGIName2.ToArray();
                    strCGIParm = strCGIParm2.ToArray();
                }

                // 正常終了
                iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.SUCCESS);
            }
            catch (AdminConsoleException excep)
            {
                excepDef = excep;
                this.WriteAppLog(excepDef);
                iRetbyDLLfunctions = excepDef.ErrorCode;
            }
            catch (Exception excep)
            {
                excepCom = excep;
                this.WriteAppLog(excepCom);
                // Unexpected exceptions, such as a Substring range error from a value the offsets
                // do not fit, become the internal-error code. The arrays are then left as the
                // caller passed them.
                iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETTING_FILE_UPLOAD, DeviceCtrl.ERR_DETAIL_DLL_INTERNAL);
            }
            finally
            {
                // 最終処理
                if (DeviceCtrl.IsSuccess(iRetbyDLLfunctions) == true)
                {
                    strDesc = "OK";
                }
                else
                {
                    strDesc = "NG";
                }
                tsMeasure = System.DateTime.Now - dtMeasure;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", tsMeasure.TotalSeconds, strDesc));
            }
            return iRetbyDLLfunctions;
        }
        /// <summary>
        /// 付加情報設定２アップロードのCGIパラメータ変換(SW152)
        /// </summary>
        /// <param name="strSetData">付加情報設定２文字列</param>
        /// <param name="iCGIhttpMethod">CGIのメソッド GET/POST</param>
        /// <param name="strCGIName">CGI名</param>
        /// <param name="strCGIParm">CGIパラメータ</param>
        /// <param name="breboot">
        /// 設定反映に必要なリブートの状態
        /// true: リブート要求
        /// false: リブート不要
        /// </param>
        /// <param name="camNwInfo">ネットワーク設定情報</param>
        /// <returns>
        /// 0:正常終了
        /// 0以外:エラー
        /// </returns>
        protected virtual int Setdata2ParamToUpload(
            string strSetData,
            ref int[] iCGIhttpMethod,
            ref string[] strCGIName,
            ref string[] strCGIParm,
            ref bool[] breboot, CamNetworkInfo camNwInfo)
        {
            int iRetbyDLLfunctions = 0;             // 本関数の戻り値
            // Counts queued requests; each accepted BWC or SPEED entry adds one.
            int intRegCGICnt = 0;

            AdminConsoleException excepDef = null;  // 例外クラス
            Exception excepCom = null;              // 共通の例外

            List<string> strCGIParm2 = new List<string>();       // 指定情報文字列ﾊﾞｯﾌｧ
            List<int> iCGIhttpMethod2 = new List<int>();         // 出力するCGIのメソッド GET/POST
            List<string> strCGIName2 = new List<string>();       // 指定情報文字列ﾊﾞｯﾌｧ
            List<bool> breboot2 = new List<bool>();       // 指定情報文字列ﾊﾞｯﾌｧ
            string strDesc = null;

            DateTime dtMeasure;     // 計測開始時刻
            TimeSpan tsMeasure;     // 計測終了時刻

            // Search position for BWC. It only moves forward, one character past each rejected
            // match.
            int rdstart = 0;
            int c = 0, e = 0;

            dtMeasure = System.DateTime.Now;
            try
            {
                // 帯域制御
                while (rdstart <= strSetData.Length)
                {
                    rdstart = strSetData.IndexOf("BWC", rdstart);
                    if (rdstart < 0)
                    {
                        break;
                    }
                    // Only a BWC at the text start or right after a newline is used; the same
                    // letters elsewhere are passed over.
                    string strByHand = (rdstart == 0) ? "\n" : strSetData.Substring((rdstart - 1), 1);
                    // 文頭かの判定
                    if (strByHand == "\n") 
                    {
                        // The value starts 5 characters after the key, three for BWC plus two
                        // more. The first accepted match ends the search.
                        c = rdstart + 5;
                        int n = strSetData.IndexOf("\n", c) - c - 2;
                        if (n < 0)
                        {
                            n = strSetData.IndexOf("\"", c) - c;
                        }
                        string value = strSetData.Substring(c, n); // 値部分文字列
                        ++intRegCGICnt; // 1発で終わる文字列の場合:1 複数行の場合、行数
                        iCGIhttpMethod2.Add((int)0x01);
                        strCGIName2.Add(string.Format(string.Concat("/cgi-bin/set_bandwidth")));
                        strCGIParm2.Add(string.Format("{0}={1}", "bandwidth", value));
                        // A bandwidth change is queued without a reboot wait.
                        breboot2.Add(false);
                        break;
                    }
                    else
                    {
                        rdstart += 1;
                    }
                }

                // 付加情報設定2の速度
                c = 0;
                // SPEED is taken at its first occurrence anywhere in the text, with its value
                // starting 7 characters after the match.
                c = strSetData.IndexOf("SPEED", 0);    // 速度
                if (c >= 0)
                {
                    e = c + 7;      // "="の検索対象文字列の開始位置
                    //情報の書き換えのみ
                    {
                        int n = strSetData.IndexOf("\n", e) - e - 2;      // 次の改行の手前までの文字数
                        if (n < 0)
                        {
                            n = strSetData.IndexOf("\"", e) - e;
                        }
                        string value = strSetData.Substring(e, n); // 値部分文字列
                        // The speed request is queued only when the value differs from the
                        // camera's current speed, and it is flagged for a reboot wait. camNwInfo
                        // must not be null here, or the dereference throws and the method returns
                        // the internal-error code.
                        if (value != camNwInfo.GetNetworkSpeed)
                        {
                            ++intRegCGICnt; // 1発で終わる文字列の場合:1 複数行の場合、行数
                            iCGIhttpMethod2.Add((int)0x01);
                            strCGIName2.Add(string.Format("/cgi-bin/network"));
                            strCGIParm2.Add(string.Format("{0}={1}", "speed", value));
                            breboot2.Add(true);
                        }
                    }
                }

                // The arrays are filled when something was queued; otherwise they are set to
                // empty arrays, so the upload loop runs zero times.
                if (intRegCGICnt > 0)
                {
                    iCGIhttpMethod = iCGIhttpMethod2.ToArray();
                    strCGIName = strCGIName2.ToArray();
                    strCGIParm = strCGIParm2.ToArray();
                    breboot = breboot2.ToArray();
                }
                else
                {
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                    breboot = new bool[0];
                }

                // 正常終了
                iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.SUCCESS);
            }
            catch (AdminConsoleException excep)
            {
                excepDef = excep;
                this.WriteAppLog(excepDef);
                iRetbyDLLfunctions = excepDef.ErrorCode;
            }
            catch (Exception excep)
            {
                excepCom = excep;
                this.WriteAppLog(excepCom);
                iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETTING_FILE_UPLOAD, DeviceCtrl.ERR_DETAIL_DLL_INTERNAL);
            }
            finally
            {
                // 最終処理
                if (DeviceCtrl.IsSuccess(iRetbyDLLfunctions) == true)
                {
                    strDesc = "OK";
                }
                else
                {
                    strDesc = "NG";
                }
                tsMeasure = System.DateTime.Now - dtMeasure;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}", tsMeasure.TotalSeconds, strDesc));
            }
            return iRetbyDLLfunctions;
        }
        /// <summary>
        /// マルチキャストアドレス用付加情報設定３アップロードのCGIパラメータ変換(SW152)
        /// </summary>
        /// <param name="strSetData">付加情報設定３文字列</param>
        /// <param name="iCGIhttpMethod">CGIのメソッド GET/POST</param>
        /// <param name="strCGIName">CGI名</param>
        /// <param name="strCGIParm">CGIパラメータ</param>
        /// <param name="breboot">
        /// 設定反映に必要なリブートの状態
        /// true: リブート要求
        /// false: リブート不要
        /// </param>
        /// <param name="camNwInfo">ネットワーク設定情報</param>
        /// <param name="mergeFlg">ﾏﾙﾁｷｬｽﾄｱﾄﾞﾚｽ用付加情報設定文字列有無ﾌﾗｸﾞ</param>
        /// <returns>
        /// 0:正常終了
        /// 0以外:エラー
        /// </returns>
        protected virtual int Setdata3ParamToUpload(
            string strSetData,
            ref int[] iCGIhttpMethod,
            ref string[] strCGIName,
            ref string[] strCGIParm,
            ref bool[] breboot, CamNetworkInfo camNwInfo, long mergeFlg)
        {
            int iRetbyDLLfunctions = 0;             // 本関数の戻り値
            AdminConsoleException excepDef = null;  // 例外クラス
            Exception excepCom = null;              // 共通の例外

            List<string> strCGIParm2 = new List<string>();       // 指定情報文字列ﾊﾞｯﾌｧ
            List<int> iCGIhttpMethod2 = new List<int>();         // 出力するCGIのメソッド GET/POST
            List<string> strCGIName2 = new List<string>();       // 指定情報文字列ﾊﾞｯﾌｧ
            List<bool> breboot2 = new List<bool>();       // 指定情報文字列ﾊﾞｯﾌｧ
            string strDesc = null;

            DateTime dtMeasure;     // 計測開始時刻
            TimeSpan tsMeasure;     // 計測終了時刻

            dtMeasure = System.DateTime.Now;
            try
            {
                // ﾏﾙﾁｷｬｽﾄｱﾄﾞﾚｽ用付加情報設定文字列(ﾊﾟﾗﾒｰﾀ配列に格納された場合)、ｺﾏﾝﾄﾞ配列を作成する
                if (Setdata3ParamMergeFlgToUpload(
                    strSetData,
                    iCGIhttpMethod2,
                    strCGIName2,
                    strCGIParm2,
                    breboot2,
                    mergeFlg) > 0)
                {
                    // The helper fills the lists and returns how many requests it queued. Any
                    // positive count turns the lists into the ref arrays; otherwise empty arrays
                    // are assigned.
                    iCGIhttpMethod = iCGIhttpMethod2.ToArray();
                    strCGIName = strCGIName2.ToArray();
                    strCGIParm = strCGIParm2.ToArray();
                    breboot = breboot2.ToArray();
                }
                else
                {
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                    breboot = new bool[0];
                }

                // 正常終了
                iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.SUCCESS);
            }
            catch (AdminConsoleException excep)
            {
                excepDef = excep;
                this.WriteAppLog(excepDef);
                iRetbyDLLfunctions = excepDef.ErrorCode;
            }
            catch (Exception excep)
            {
                excepCom = excep;
                this.WriteAppLog(excepCom);
                iRetbyDLLfunctions = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CLS_SETTING_FILE_UPLOAD, DeviceCtrl.ERR_DETAIL_DLL_INTERNAL);
            }
            finally
            {
                // 最終処理
                if (DeviceCtrl.IsSuccess(iRetbyDLLfunctions) == true)
                {
                    strDesc = "OK";
                }
                else
                {
                    strDesc = "NG";
                }
                tsMeasure = System.DateTime.Now - dtMeasure;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}", tsMeasure.TotalSeconds, strDesc));
            }
            return iRetbyDLLfunctions;
        }
        /// <summary>
        /// マルチキャストアドレス用付加情報設定文字列(ﾊﾟﾗﾒｰﾀ配列に格納された場合)、ｺﾏﾝﾄﾞ配列を作成する(SW152)
        /// </summary>
        /// <param name="strSetData">付加情報設定文字列</param>
        /// <param name="iCGIhttpMethodList">作成CGIのメソッド</param>
        /// <param name="strCGINameList">作成CGI名ﾘｽﾄ</param>
        /// <param name="strCGIParmList">作成CGIﾊﾟﾗﾒｰﾀﾘｽﾄ</param>
        /// <param name="brebootList">作成CGIﾘﾌﾞｰﾄﾌﾗｸﾞリスト</param>
        /// <param name="mergeFlg">ﾏﾙﾁｷｬｽﾄｱﾄﾞﾚｽ用付加情報設定文字列有無ﾌﾗｸﾞ</param>
        /// <returns>
        /// 作成CGIｺﾏﾝﾄﾞの数
        /// </returns>
        protected override int Setdata3ParamMergeFlgToUpload(
            string strSetData,
            List<int> iCGIhttpMethodList,
            List<string> strCGINameList,
            List<string> strCGIParmList,
            List<bool> brebootList,
            long mergeFlg)
        {
            int c, n, e;
            int ansCgi = 0;

            // Only bit 0 of mergeFlg is tested. With it clear, the lists are left untouched and 0
            // is returned.
            if ((mergeFlg & 1L) != 0) // bit0(マルチキャスト) == フラグあり
            {
                //マルチキャストアドレス（開始アドレス）
                for (e = 0; e < SET_H264_MULTI_ADDR_ST1_TBL.Length; ++e)
                {
                    c = 0;
                    while (c <= strSetData.Length)
                    {
                        // Each start-address key is searched repeatedly from c. A match counts
                        // only when the character right after the key is a comma, so a key that is
                        // the start of a longer key is skipped.
                        c = strSetData.IndexOf(SET_H264_MULTI_ADDR_ST1_TBL[e], c);
                        if (c < 0)
                        {
                            // 次のﾊﾟﾗﾒｰﾀ
                            break;
                        }
                        // The one-character Substring needs a character after the key, so a match
                        // must not end the text.
                        string strByHand = strSetData.Substring((SET_H264_MULTI_ADDR_ST1_TBL[e].Length + c), 1);
                        // 名称の次の文字が区切り文字かの判定
                        if (strByHand == ",")
                        {
                            // Value offsets match the other parsers: two characters after the key,
                            // ending two before the next newline or at the next double quote.
                            int iSt = c + (SET_H264_MULTI_ADDR_ST1_TBL[e].Length) + 2;      // "="の検索対象文字列の開始位置
                            int dataLen = strSetData.IndexOf("\n", iSt) - iSt - 2;      // 次の改行の手前までの文字数
                            if (dataLen < 0)
                            {
                                dataLen = strSetData.IndexOf("\"", iSt) - iSt;
                            }
                            string value = strSetData.Substring(iSt, dataLen); // 値部分文字列

                            ++ansCgi; // 1発で終わる文字列の場合:1 複数行の場合、行数
                            iCGIhttpMethodList.Add((int)0x01);
                            strCGINameList.Add(string.Format(string.Concat("/cgi-bin/set_h264")));
                            // The start-address value goes to set_h264 under the
                            // CGI_MULTI_ADDR_TBL entry at the same index e, so the two tables must
                            // line up.
                            strCGIParmList.Add(string.Format(
                                 string.Concat(
                                        CGI_MULTI_ADDR_TBL[e]
                                        + "={0}"), value));
                            brebootList.Add(false);
                            // 次のﾊﾟﾗﾒｰﾀ
                            break;
                        }
                        // A rejected match moves the search on by one character.
                        ++c;
                    }
                }

                //マルチキャストアドレス（ルーターTTL）
                for (e = 0; e < SET_H264_MULTI_ADDR_ST2_TBL.Length; ++e)
                {
                    // TTL keys take their first occurrence with no comma check and go to
                    // set_h264_2.
                    n = strSetData.IndexOf(SET_H264_MULTI_ADDR_ST2_TBL[e], 0);
                    if (n >= 0)
                    {
                        c = n + (SET_H264_MULTI_ADDR_ST2_TBL[e].Length) + 2;      // "="の検索対象文字列の開始位置
                        int dataLen = strSetData.IndexOf("\n", c) - c - 2;      // 次の改行の手前までの文字数
                        if (dataLen < 0)
                        {
                            dataLen = strSetData.IndexOf("\"", c) - c;
                        }
                        string value = strSetData.Substring(c, dataLen); // 値部分文字列

                        ++ansCgi; // 1発で終わる文字列の場合:1 複数行の場合、行数
                        iCGIhttpMethodList.Add((int)0x01);
                        strCGINameList.Add(string.Format(string.Concat("/cgi-bin/set_h264_2")));
                        // The TTL parameter name also comes from CGI_MULTI_ADDR_TBL at index e,
                        // the same table used for the start addresses.
                        strCGIParmList.Add(string.Format(
                                string.Concat(
                                        CGI_MULTI_ADDR_TBL[e]
                                        + "={0}"), value));
                        brebootList.Add(false);
                    }
                }
            }
            // The count equals the number of entries added to each of the four lists.
            return ansCgi;
        }
        /// <summary>
        /// 音声入力レベルデバイス定義値のデータ作成（SW152）
        /// </summary>
        protected override void CreateDeviceValTableAudioSens()
        {
            // 1.親クラスのメソッドを実行
            base.CreateDeviceValTableAudioSens();
            // 2.モデル番号ごとに独自になる処理
            Dictionary<int, object> AudioSens = m_DeviceValTable[(int)DeviceCtrl.eDevicePropertyKinds.DevicePropAudioSens] as Dictionary<int, object>;
                // Three keys are added to the table the base method built. A key the base already
                // holds would make Dictionary.Add throw.
                AudioSens.Add(5, "line_low");
                AudioSens.Add(4, "line_middle");
                AudioSens.Add(3, "line_high");
            m_DeviceValTable[(int)DeviceCtrl.eDevicePropertyKinds.DevicePropAudioSens] = AudioSens;
        }
        /// <summary>
        /// JPEG解像度デバイス定義値のデータを作成する(SW152対応)
        /// </summary>
        protected override void CreateDeviceValTableJpegResolution()
        {
            // 1.親クラスのメソッドを実行
            base.CreateDeviceValTableJpegResolution();
            // 2.モデル番号ごとに独自になる処理
            Dictionary<int, object> JpegResolution = m_DeviceValTable[(int)DeviceCtrl.eDevicePropertyKinds.DevicePropJpegResolution] as Dictionary<int, object>;
                // Key 3 is added to the base JPEG table with the value 2048.
                JpegResolution.Add(3, 2048);
            m_DeviceValTable[(int)DeviceCtrl.eDevicePropertyKinds.DevicePropJpegResolution] = JpegResolution;
        }
        /// <summary>
        /// Mpeg解像度デバイス定義値のデータを作成する(SW152対応)
        /// </summary>
        protected override void CreateDeviceValTableMpegResolution()
        {
            // 1.親クラスのメソッドを実行
            base.CreateDeviceValTableMpegResolution();
            // 2.モデル番号ごとに独自になる処理
            Dictionary<int, object> MpegResolution = new Dictionary<int, object>();
            // A new table replaces whatever the base method stored for this key, so only keys 0, 1
            // and 2 exist afterwards; for example, key 2 maps to 1280.
            MpegResolution.Add(0, 320);
            MpegResolution.Add(1, 640);
            MpegResolution.Add(2, 1280);
            m_DeviceValTable[(int)DeviceCtrl.eDevicePropertyKinds.DevicePropMpegResolution] = MpegResolution;
        }
        /// <summary>
        /// Mpeg送信優先デバイス定義値のデータを作成する(SW152対応)
        /// </summary>
        protected override void CreateDeviceValTableMpegTransmissionPriority()
        {
            // checkFlg is always true, so the comparison below is just ContainsKey: an existing
            // entry is overwritten, otherwise the table is added.
            bool checkFlg = true;
            // 伝送優先
            Dictionary<int, object> MpegTransmissionPriority = new Dictionary<int, object>();
            // Each key maps to the same number: 0 to 0, and 1 to 1.
            MpegTransmissionPriority.Add(0, 0);
            MpegTransmissionPriority.Add(1, 1);

            // SW152用に追加
            if (checkFlg == m_DeviceValTable.ContainsKey(
                (int)DeviceCtrl.eDevicePropertyKinds.DevicePropMpegTransmissionPriority))
            {
                m_DeviceValTable[(int)DeviceCtrl.eDevicePropertyKinds.DevicePropMpegTransmissionPriority] =
                    MpegTransmissionPriority;
            }
            else
            {
                m_DeviceValTable.Add((int)DeviceCtrl.eDevicePropertyKinds.DevicePropMpegTransmissionPriority,
                    MpegTransmissionPriority);
            }
        }
        /// <summary>
        /// Mpegフレームレートデバイス定義値のデータを作成する。(SW152対応)
        /// </summary>
        protected override void CreateDeviceValTableMpegFramerate()
        {
            // Same replace-or-add pattern as above. The base table is not consulted, so these
            // eight entries form the whole set.
            bool checkFlg = true;
            // フレームレート
            Dictionary<int, object> MpegFramerate = new Dictionary<int, object>();
            // Rates are stored as strings so that 7.5 keeps its written form; key 3 maps to 7.5.
            MpegFramerate.Add(0, "1");
            MpegFramerate.Add(1, "3");
            MpegFramerate.Add(2, "5");
            MpegFramerate.Add(3, "7.5");
            MpegFramerate.Add(4, "10");
            MpegFramerate.Add(5, "15");
            MpegFramerate.Add(6, "20");
            MpegFramerate.Add(7, "30");

            // SW152用に追加
            if (checkFlg == m_DeviceValTable.ContainsKey(
                (int)DeviceCtrl.eDevicePropertyKinds.DevicePropMpegFramerate))
            {
                m_DeviceValTable[(int)DeviceCtrl.eDevicePropertyKinds.DevicePropMpegFramerate] =
                    MpegFramerate;
            }
            else
            {
               m_DeviceValTable.Add((int)DeviceCtrl.eDevicePropertyKinds.DevicePropMpegFramerate,
                    MpegFramerate);
            }
        }
        /// <summary>
        /// Mpegビットレートデバイス定義値のデータを作成する(SW152対応)
        /// </summary>
        protected override void CreateDeviceValTableMpegBandwidth()
        {
            // 1.親クラスのメソッドを実行
            base.CreateDeviceValTableMpegBandwidth();
            // 2.モデル番号ごとに独自になる処理
            Dictionary<int, object> MpegBandwidth = new Dictionary<int, object>();
                // A new table replaces the base one. Keys 11 to 13 and 15 are absent, so lookups
                // of those keys find nothing, and key 16 maps to the text F_unlimited, not a
                // number.
                MpegBandwidth.Add(0, "64");
                MpegBandwidth.Add(1, "128");
                MpegBandwidth.Add(2, "256");
                MpegBandwidth.Add(3, "384");
                MpegBandwidth.Add(4, "512");
                MpegBandwidth.Add(5, "768");
                MpegBandwidth.Add(6, "1024");
                MpegBandwidth.Add(7, "1536");
                MpegBandwidth.Add(8, "2048");
                MpegBandwidth.Add(9, "3072");
                MpegBandwidth.Add(10, "4096");
                MpegBandwidth.Add(14, "8192");
                MpegBandwidth.Add(16, "F_unlimited");
            m_DeviceValTable[(int)DeviceCtrl.eDevicePropertyKinds.DevicePropMpegBandwidth] = MpegBandwidth;
        }

        /// <summary>
        /// 動体検知判定感度値のデータを作成する(SW152対応)
        /// </summary>
        protected override void CreateDeviceValTableVmdDetectSensitive()
        {
            Dictionary<int, object> VmdDetectSensitive = new Dictionary<int, object>();
                // Each key k maps to the text of 15 - k, so key 0 is 15 and key 14 is 1. The table
                // replaces any base entry.
                VmdDetectSensitive.Add(0, "15");
                VmdDetectSensitive.Add(1, "14");
                VmdDetectSensitive.Add(2, "13");
                VmdDetectSensitive.Add(3, "12");
                VmdDetectSensitive.Add(4, "11");
                VmdDetectSensitive.Add(5, "10");
                VmdDetectSensitive.Add(6, "9");
                VmdDetectSensitive.Add(7, "8");
                VmdDetectSensitive.Add(8, "7");
                VmdDetectSensitive.Add(9, "6");
                VmdDetectSensitive.Add(10, "5");
                VmdDetectSensitive.Add(11, "4");
                VmdDetectSensitive.Add(12, "3");
                VmdDetectSensitive.Add(13, "2");
                VmdDetectSensitive.Add(14, "1");
            m_DeviceValTable[(int)DeviceCtrl.eDevicePropertyKinds.DevicePropVmdDetectSensitive] = VmdDetectSensitive;
        }
        /// <summary>
        /// 付加情報設定ファイルのアップロードのCGIﾊﾟﾗﾒｰﾀ作成(Mpeg)
        /// </summary>
        /// <param name="deviceProperty">SAデバイス定義ｸﾗｽ</param>
        /// <param name="strCGITexts">作成したCGIﾊﾟﾗﾒｰﾀ文字列のﾘｽﾄ</param>
        /// <returns>
        /// 0:正常終了
        /// 0以外:エラー
        /// </returns>
        protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // The CGI name and parameter tables are switched to the h264 names before the base
            // builder reads them. The change stays in the shared tables for every later build.
            ChangeToMpegH264CGI();
            return base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);
        }
        /// <summary>
        /// 付加情報設定ファイルのアップロードのCGIﾊﾟﾗﾒｰﾀ作成(Mpeg2)
        /// </summary>
        /// <param name="deviceProperty">SAデバイス定義ｸﾗｽ</param>
        /// <param name="strCGITexts">作成したCGIパラメータ文字列のリスト</param>
        /// <returns>
        /// 0:正常終了
        /// 0以外:エラー
        /// </returns>
        protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Same switch before the second-stream builder, so both builders see the h264 names
            // whichever one runs first.
            ChangeToMpegH264CGI();
            return base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);
        }
        /// <summary>
        /// 付加情報設定ファイルのアップロードのCGIﾊﾟﾗﾒｰﾀ作成(JPEG画像撮影設定)
        /// </summary>
        /// <param name="deviceProperty">SAデバイス定義ｸﾗｽ</param>
        /// <param name="strCGITexts">作成したCGIパラメータ文字列のリスト</param>
        /// <returns>
        /// 0:正常終了
        /// 0以外:エラー
        /// </returns>
        protected override int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Always true, so each comparison with it below simply tests whether IsNullOrEmpty
            // returned true.
            bool checkFlg = true;

            // The cast requires deviceProperty to be a PropCamera; any other type throws
            // InvalidCastException.
            PropCamera prop = (PropCamera)deviceProperty;

            // ■撮影設定
            // 付加情報設定を行う対象か
            if (prop.UploadTargetFlag[(int)DeviceCtrl.eDevicePropertyKinds.DevicePropJpegResolution] != true)
            {
                // Returning 0 without adding a text means nothing is sent for this group.
                return 0;
            }
            // 機種チェック
            if (prop.IsSupportProperty(prop.ModelNo, (int)DeviceCtrl.eDevicePropertyKinds.DevicePropJpegResolution) != true)
            {
                return 0;
            }
            // The value read is the JPEG resolution setting, later compared with the
            // JpegResolution1_3m and JpegResolution3m members.
            int propValueMpegResolution = (int)prop.GetValue((int)DeviceCtrl.eDevicePropertyKinds.DevicePropJpegResolution);

            string workFact;

            // 現在の撮影設定を取得する
            WebResult result;
            // httpPrtc is not created in this method, so these requests use that instance-level
            // object as it stands.
            result = httpPrtc.HttpGet(
                "/cgi-bin/setdata",
                ProtocolCommon.ResponseTypes.AsText);
            {
                // A failed status is thrown with the bare status code, not with a code built by
                // MakeDllRetCode.
                if (!httpPrtc.IsSuccess(result.StatusCode))
                {
                    throw new AdminConsoleException(result.StatusCode);
                }
                // 取得文字列に対して解析
                string htmlTxt = result.ResponseString;

                // 現在の設定が設定値と同じ場合はCGI処理を行わない。
                string wkString;
                // The current setting is the text that follows IMAGESELECT, a comma and a double
                // quote in the setdata response.
                string FactDataModel = "IMAGESELECT,\"";
                wkString = GetKeywordString(FactDataModel, htmlTxt, true);
                if (!string.IsNullOrEmpty(wkString))
                {
                    workFact = string.Empty;
                    if (propValueMpegResolution == (int)DeviceCtrl.eJpegResolution.JpegResolution1_3m)
                    {
                        workFact = "1.3m";
                    }
                    else if(propValueMpegResolution == (int)DeviceCtrl.eJpegResolution.JpegResolution3m)
                    {
                        workFact = "3m";
                    }
                    else
                    {
                        workFact = string.Empty;
                    }
                    // A current value that starts with the target text, ignoring case, means no
                    // change is needed, and 0 is returned. For any other resolution workFact stays
                    // empty, and IndexOf of an empty string returns 0, so the method also returns
                    // 0 there whenever the keyword was found.
                    if (wkString.IndexOf(workFact,StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        return 0;
                    }
                }
                // 3mに変更する場合は、320x240を使用している設定がないかを確認する
                if (propValueMpegResolution == (int)DeviceCtrl.eJpegResolution.JpegResolution3m)
                {
                    // Only a switch to 3m runs these checks. Each page is fetched and a value
                    // read: a setting in use at 320 returns 17, and a missing value returns 16.
                    string wkString1;
                    string wkString2;

                    // SDメモリー設定の確認
                    result = httpPrtc.HttpGet(
                        "/admin/setup_sdcard.html",
                        ProtocolCommon.ResponseTypes.AsText);
                    if (!httpPrtc.IsSuccess(result.StatusCode))
                    {
                        throw new AdminConsoleException(result.StatusCode);
                    }
                    // Semicolons and double quotes are stripped before parsing. A value that does
                    // not parse leaves 0, which counts as not in use.
                    wkString1 = FindKeywordByHtmlText(result.ResponseString, "var giUseSd =");
                    if (checkFlg == string.IsNullOrEmpty(wkString1))
                    {
                        return 16;
                    }
                    wkString1 = wkString1.Replace(";", string.Empty);   // ；を除外
                    wkString1 = wkString1.Replace("\"", string.Empty);  // ”を除外
                    int SdUseResult = 0;
                    int.TryParse(wkString1, out SdUseResult);
                    if (1 == SdUseResult)        // 1(使用する)
                    {
                        wkString1 = FindKeywordByHtmlText(result.ResponseString, "var gsSdMode =");
                        if (checkFlg == string.IsNullOrEmpty(wkString1))
                        {
                            return 16;
                        }
                        // The SD resolution is checked only when SD is in use and its mode text
                        // contains local, ignoring case.
                        if (0 <= wkString1.IndexOf("local",StringComparison.CurrentCultureIgnoreCase)) // 通常撮影・イベント撮影にSD保存するのみ
                        {
                            wkString1 = FindKeywordByHtmlText(result.ResponseString, "var sResolution =");
                            if (checkFlg == string.IsNullOrEmpty(wkString1))
                            {
                                return 16;
                            }
                            wkString1 = wkString1.Replace(";", string.Empty);   // ；を除外
                            wkString1 = wkString1.Replace("\"", string.Empty);  // ”を除外
                            int SdResolutionResult = 0;
                            int.TryParse(wkString1, out SdResolutionResult);
                            if (320 == SdResolutionResult)        // 320x240
                            {
                                return 17;
                            }
                        }

                    }

                    // 定時FTP転送設定の確認
                    result = httpPrtc.HttpGet(
                    "/admin/setup_tcftp.html",
                    ProtocolCommon.ResponseTypes.AsText);
                    if (!httpPrtc.IsSuccess(result.StatusCode))
                    {
                        throw new AdminConsoleException(result.StatusCode);
                    }
                    // Timer FTP is checked the same way: it is in use when iTimerCtr parses to 1,
                    // and then its resolution is read.
                    wkString2 = FindKeywordByHtmlText(result.ResponseString, "var iTimerCtr =");
                    if (checkFlg == string.IsNullOrEmpty(wkString2))
                    {
                        return 16;
                    }
                    wkString2 = wkString2.Replace(";", string.Empty);   // ；を除外
                    wkString2 = wkString2.Replace("\"", string.Empty);  // ”を除外
                    int TcFtpUseResult = 0;
                    int.TryParse(wkString2, out TcFtpUseResult);
                    if (1 == TcFtpUseResult)        // 1(使用する)
                    {
                        wkString2 = FindKeywordByHtmlText(result.ResponseString, "var iResolution =");
                        if (checkFlg == string.IsNullOrEmpty(wkString2))
                        {
                            return 16;
                        }
                        wkString2 = wkString2.Replace(";", string.Empty);   // ；を除外
                        wkString2 = wkString2.Replace("\"", string.Empty);  // ”を除外
                        int TcFtpResolutionResult = 0;
                        int.TryParse(wkString2, out TcFtpResolutionResult);
                        if (320 == TcFtpResolutionResult)        // 320x240
                        {
                            return 17;
                        }
                    }

                    // アラーム時FTP転送設定の確認
                    result = httpPrtc.HttpGet(
                        "/cgi-bin/get_alarm",
                        ProtocolCommon.ResponseTypes.AsText);
                    if (!httpPrtc.IsSuccess(result.StatusCode))
                    {
                        throw new AdminConsoleException(result.StatusCode);
                    }
                    // Alarm FTP is in use when iFtpAlarm parses to 1, and then sResolution from
                    // the get_alarm response is checked.
                    wkString1 = FindKeywordByHtmlText(result.ResponseString, "var iFtpAlarm =");
                    if (checkFlg == string.IsNullOrEmpty(wkString1))
                    {
                        return 16;
                    }
                    wkString1 = wkString1.Replace(";", string.Empty);   // ；を除外
                    wkString1 = wkString1.Replace("\"", string.Empty);  // ”を除外
                    int ftpAlarmUseResult = 0;
                    int.TryParse(wkString1, out ftpAlarmUseResult);
                    if (1 == ftpAlarmUseResult)        // 1(使用する)
                    {
                        wkString1 = FindKeywordByHtmlText(result.ResponseString, "var sResolution =");
                        if (checkFlg == string.IsNullOrEmpty(wkString1))
                        {
                            return 16;
                        }
                        wkString1 = wkString1.Replace(";", string.Empty);   // ；を除外
                        wkString1 = wkString1.Replace("\"", string.Empty);  // ”を除外
                        int ftpAlarmResolutionResult = 0;
                        int.TryParse(wkString1, out ftpAlarmResolutionResult);
                        if (320 == ftpAlarmResolutionResult)        // 320x240
                        {
                            return 17;
                        }
                    }


                    // 送信優先設定の確認
                    result = httpPrtc.HttpGet(
                        "/admin/setup_system.html",
                        ProtocolCommon.ResponseTypes.AsText);
                    if (!httpPrtc.IsSuccess(result.StatusCode))
                    {
                        throw new AdminConsoleException(result.StatusCode);
                    }
                    // On the system page, a priority of 1 together with a kind containing jpeg
                    // also returns 17.
                    wkString1 = FindKeywordByHtmlText(result.ResponseString, "var sPriority =");
                    if (checkFlg == string.IsNullOrEmpty(wkString1))
                    {
                        return 16;
                    }
                    wkString1 = wkString1.Replace(";", string.Empty);   // ；を除外
                    wkString1 = wkString1.Replace("\"", string.Empty);  // ”を除外
                    int ftpRegularUseResult = 0;
                    int.TryParse(wkString1, out ftpRegularUseResult);
                    if (1 == ftpRegularUseResult)        // 1(使用する)
                    {
                        wkString1 = FindKeywordByHtmlText(result.ResponseString, "var skind =");
                        if (checkFlg == string.IsNullOrEmpty(wkString1))
                        {
                            return 16;
                        }
                        if (0 <= wkString1.IndexOf("jpeg",StringComparison.CurrentCultureIgnoreCase))
                        {
                            return 17;
                        }
                    }
                }
            }

            string strTextTemp = string.Empty;      // パラメータ一時ﾊﾞｯﾌｧ
            int recoverCd;
            // First text: the JPEG resolution parameter built for the one-channel capture mode,
            // sent to the image capture mode CGI.
            recoverCd = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegResolution, (int)DeviceCtrl.eCameraCapMode.CameraCapMode1chOnly, ref strTextTemp);
            // A non-zero build code is returned at once. Texts already added to strCGITexts stay
            // there.
            if (recoverCd != 0)
            {
                return recoverCd;
            }
            CGIText strText = new CGIText();
            {
                strText.CGIName = GetCgiName((int)CamCtrl.eCGIKinds.CamCgiImageCaptureMode);
                strText.CGIParm = strTextTemp;
            }
            strCGITexts.Add(strText);

            strTextTemp = string.Empty;      // パラメータ一時ﾊﾞｯﾌｧ
            // Second text: the capture mode parameter built from the chosen resolution value, sent
            // to the image CGI, so the capture mode CGI always comes first.
            recoverCd = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode, (int)propValueMpegResolution, ref strTextTemp);
            if (recoverCd != 0)
            {
                return recoverCd;
            }
            strText = new CGIText();
            {
                strText.CGIName = GetCgiName((int)CamCtrl.eCGIKinds.CamCgiImage);
                strText.CGIParm = strTextTemp;
            }
            strCGITexts.Add(strText);

            return 0;
        }
        /// <summary>
        /// 付加情報設定ファイルのアップロードのCGIﾊﾟﾗﾒｰﾀ作成(動体検知エリア)
        /// </summary>
        /// <param name="deviceProperty">SAデバイス定義ｸﾗｽ</param>
        /// <param name="strCGITexts">作成したCGIパラメータ文字列のリスト</param>
        /// <returns>
        /// 0:正常終了
        /// 0以外:エラー
        /// </returns>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            PropCamera prop = (PropCamera)deviceProperty;
            // 付加情報設定を行う対象か
            if (prop.UploadTargetFlag[(int)DeviceCtrl.eDevicePropertyKinds.DevicePropVmdEnable] != true)
            {
                return 0;
            }
            // 動体検知が有効か
            if ((bool)prop.GetValue((int)DeviceCtrl.eDevicePropertyKinds.DevicePropVmdEnable) == false)
            {
                // Nothing is sent while motion detection is off. The bool cast requires the stored
                // value to be a bool.
                return 0;
            }
            string strTextTemp = null;

            // 動体検知エリアのCGIパラメータ
            List<string> strTemps = new List<string>();

            // 最大設定数を取得
            int maxPropValueCount = prop.GetMaximumPropertyItemCount((int)DeviceCtrl.eDevicePropertyKinds.DevicePropVmdArea);

            // 機種チェック
            if (prop.IsSupportProperty(prop.ModelNo, (int)DeviceCtrl.eDevicePropertyKinds.DevicePropVmdArea) == true)
            {
                strTextTemp = null;

                // 値が取得できた場合はCGIパラメータ（座標）を編集
                if (0 < maxPropValueCount)
                {
                    // ユーザー定義動体検知エリアの設定数
                    for (int propIndexCd = 1; (propIndexCd - 1) < maxPropValueCount; ++propIndexCd)
                    {
                        // Areas are numbered from 1 in the CGI parameters but read from index 0,
                        // so propIndexCd 1 reads item 0.
                        Object objPropVal = prop.GetValue(
                            (int)DeviceCtrl.eDevicePropertyKinds.DevicePropVmdArea, (propIndexCd - 1));
                        // An empty slot is skipped and its number is not reused, so area numbers
                        // stay tied to slot positions.
                        if (null != objPropVal)
                        {
                            AlarmVmdArea alarmVmdArea = (AlarmVmdArea)objPropVal;
                            int recordCd;
                            // 左上Ｘ座標
                            recordCd = CreateCGIParm(
                                CamCtrl.eCamParamKinds.CamParmVmdAreaUlx,
                                DeviceCtrl.eValueKinds.eValNumeric,
                                propIndexCd,
                                alarmVmdArea.PosTopLeft.X,
                                ref strTextTemp);
                            // Each coordinate is built into strTextTemp and then added. The first
                            // non-zero build code is returned, and nothing is added to
                            // strCGITexts.
                            if (recordCd != 0)
                            {
                                return recordCd;
                            }
                            strTemps.Add(strTextTemp);

                            // 左上Ｙ座標
                            recordCd = CreateCGIParm(
                                CamCtrl.eCamParamKinds.CamParmVmdAreaUly,
                                DeviceCtrl.eValueKinds.eValNumeric,
                                propIndexCd,
                                alarmVmdArea.PosTopLeft.Y,
                                ref strTextTemp);
                            if (recordCd != 0)
                            {
                                return recordCd;
                            }
                            strTemps.Add(strTextTemp);

                            // 右下Ｘ座標
                            recordCd = CreateCGIParm(
                                CamCtrl.eCamParamKinds.CamParmVmdAreaBrx,
                                DeviceCtrl.eValueKinds.eValNumeric,
                                propIndexCd,
                                alarmVmdArea.PosBottomRight.X,
                                ref strTextTemp);
                            if (recordCd != 0)
                            {
                                return recordCd;
                            }
                            strTemps.Add(strTextTemp);

                            // 右下Ｙ座標
                            recordCd = CreateCGIParm(
                                CamCtrl.eCamParamKinds.CamParmVmdAreaBry,
                                DeviceCtrl.eValueKinds.eValNumeric,
                                propIndexCd,
                                alarmVmdArea.PosBottomRight.Y,
                                ref strTextTemp);
                            if (recordCd != 0)
                            {
                                return recordCd;
                            }
                            strTemps.Add(strTextTemp);
                        }
                    }
                }
            }

            // 機種チェック
            if (prop.IsSupportProperty(prop.ModelNo, (int)DeviceCtrl.eDevicePropertyKinds.DevicePropVmdState) == true)
            {
                strTextTemp = null;
                int recordCd;

                // State entries use 0-based indexes and pass index + 1 as the area number,
                // matching the coordinate numbering. The flag is sent as 1 for true and 0 for
                // false.
                for (int propIndexCd = 0; propIndexCd < maxPropValueCount; ++propIndexCd)
                {
                    Object objPropVal = prop.GetValue(
                        (int)DeviceCtrl.eDevicePropertyKinds.DevicePropVmdState, propIndexCd);
                    if (null != objPropVal)
                    {
                        // 有効/無効
                        recordCd = CreateCGIParm(
                            CamCtrl.eCamParamKinds.CamParmVmdState, 
                            DeviceCtrl.eValueKinds.eValNumeric,
                            (propIndexCd + 1),
                            Convert.ToInt32((bool)objPropVal), 
                            ref strTextTemp);
                        if (recordCd != 0)
                        {
                            return recordCd;
                        }
                        strTemps.Add(strTextTemp);
                    }
                }

                // 動体検知判定感度
                if (prop.IsSupportProperty(prop.ModelNo, (int)DeviceCtrl.eDevicePropertyKinds.DevicePropVmdDetectSensitive) == true)
                {
                    // The sensitivity is one value at index 0. It is built only when the state
                    // property is also supported, because this check sits inside that block.
                    Object objPropVal = prop.GetValue(
                        (int)DeviceCtrl.eDevicePropertyKinds.DevicePropVmdDetectSensitive, 0);
                    if (null != objPropVal)
                    {
                        strTextTemp = null;
                        recordCd = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive, (int)objPropVal, ref strTextTemp);
                        if (recordCd != 0)
                        {
                            return recordCd;
                        }
                        strTemps.Add(strTextTemp);
                    }
                }
            }
            // CGIText作成
            CGIText strText = new CGIText();
            // Once the early checks pass, one CGIText is always added, even when no parameter was
            // collected; it holds whatever CombainCGIParms makes of the list.
            strText.CGIName = GetCgiName((int)CamCtrl.eCGIKinds.CamCgiVmdArea);
            strText.CGIParm = CombainCGIParms(strTemps);
            strCGITexts.Add(strText);

            return 0;
        }

        /// <summary>
        /// mpegH264用のCGI処理名に変更
        /// </summary>
        private void ChangeToMpegH264CGI()
        {
            // CGI名の変更
            m_CgiNameTable[(int)CamCtrl.eCGIKinds.CamCgiMpeg]  = "set_h264";
            // Only the two stream CGIs are renamed; the RTSP CGI keeps its base name.
            m_CgiNameTable[(int)CamCtrl.eCGIKinds.CamCgiMpeg2] = "set_h264_2";

            // ｺﾏﾝﾄﾞ実行ﾊﾟﾗﾒｰﾀ名の変更
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] =
                "h264_rtsp_mode={0}";
            // This overwrites the rtsp_mode2 entry added in CreateCgiParameterNameTable, so once
            // the switch has run, that parameter goes out under its h264 name.
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode2] =
                "h264_rtsp_mode2={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] =
                "h264_unimulti={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegQuality] =
                "h264_quality={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegTransmit] =
                "h264_transmit={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = // 手動設定
                "h264_rtsp_mode={0}";
            // Each template keeps a {0} slot for the value. The parameter kinds stay the same, and
            // only the names the camera receives change.
            m_UploadCgiParmNameTable[
                CamCtrl.eCamParamKinds.CamParmMpegResolution] =
                    "h264_resolution={0}";
            m_UploadCgiParmNameTable[
                CamCtrl.eCamParamKinds.CamParmMpegBandwidth] =
                    "h264_bandwidth={0}";
            m_UploadCgiParmNameTable[
                CamCtrl.eCamParamKinds.CamParmMpegIvop] =
                    "h264_Ivop={0}";
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] = // 手動設定
                "h264_unimulti={0}";
        }
    }
}
