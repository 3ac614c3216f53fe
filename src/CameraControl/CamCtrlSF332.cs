/*
 * Controls one camera model over HTTP CGI and FTP. It inherits most behaviour from CamCtrlNP502
 * and overrides the steps where this model differs. Settings go up in two passes:
 * Setdata1ParamToUpload and Setdata2ParamToUpload scan a text of KEY,"value" lines and build
 * parallel arrays of HTTP method, CGI path and parameter string, which UploadSetdata1 and
 * UploadSetdata2 then send in order, returning at the first failed request. UploadFTPInfo and
 * GetFTPInfo share one pattern: fetch network info when the caller gave none, open the FTP port
 * over HTTP if FTP is unreachable, connect, transfer, and in finally disconnect and close the port
 * this call opened. The reboot and firmware waits add fixed sleeps before calling the base class,
 * and the CGI text builders either switch MPEG names to H.264 or check JPEG size conflicts before
 * building text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using System.IO;
using System.Net;
using System.Threading;
using System.Diagnostics;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// １機種ごとのカメラの制御（SF332）
    /// </summary>
    public class CamCtrlSF332 : CamCtrlNP502
    {
        # region "プロパティ"

        /// <summary>
        /// 機種番号の取得
        /// </summary>
        /// <value></value>
        /// <returns>機種番号</returns>
        /// <remarks></remarks>
        public override int ModelNo
        {
            get
            {
                // A constant rather than a derived value, so every instance of this class reports
                // the same model number, 49, whatever camera it is pointed at.
                return 49;  // i-PRO SF332
            }
        }

        /// <summary>
        /// 今回設定するFTP設定用コマンドファイル名
        /// </summary>
        protected string m_NewSetupFileName;
        /// <summary>
        /// Read-only view of the name set in the constructor. UploadFTPInfo uses this one name both
        /// for the local work file in the per-IP folder and for the remote file it uploads.
        /// </summary>
        public string NewSetupFileName
        {
            get { return m_NewSetupFileName; }
        }

        /// <summary>
        /// セットアップデータを保存するフォルダ名
        /// </summary>
        protected string m_SetupFolerName;
        /// <summary>
        /// Read-only view of the camera-side directory that UploadFTPInfo changes into before
        /// uploading. The constructor sets it to C:\ and nothing in this class changes it
        /// afterwards.
        /// </summary>
        public string SetupFolerName
        {
            get { return m_SetupFolerName; }
        }

        /// <summary>
        /// カメラに保存されているセットアップデータ
        /// </summary>
        public string CurSetupFileName
        {
            // Exposes the inherited m_CurSetupFileName. The two-argument DownloadSetupFile passes
            // it on as the save file name, so changing that field changes where that overload
            // saves.
            get { return m_CurSetupFileName; }
        }

        #endregion

        #region "データメンバ"
        /// <summary>
        /// 画質設定のパラメータテーブル(SF332)
        /// </summary>
        private static string[] IMAGE_ADJUST_332_TBL = {
            // WHITEBAL:ホワイト
            // APERTURE:シャープネス
            // SENSITIVITY:低速シャッター
            // BLC:逆光補正
            // ALCELC:順光補正
            // WDR
            // SHUTTER:シャッター
            // AGC:ゲイン
            // DNR:動体補正
            // CHROMA:色
            // PEDESTAL:ペデスタルレベル
            // BW:BW切替え
            // BWLEVEL:BW切替えレベル
            // BWTIME:BW切替え時間
            // DARKCOMP:見えにくい補正
            // FACESD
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
        /// 画質設定CGIのパラメータテーブル(SF332)
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_332_TBL = {
            // CGI中のパラメータ意味
            // whitebalance:ホワイト
            // sharpness:シャープネス
            // slowshutter:低速シャッター
            // blc:逆光補正
            // alc_elc:順光補正
            // sd:WDR
            // shutter:シャッター
            // agc:ゲイン
            // dnr:動体補正
            // chroma:色
            // pedestal:ペデスタルレベル
            // black_white:BW切替え
            // black_white_level:BW切替えレベル
            // black_white_time:BW切替え時間
            // dark_revise:見えにくい補正
            // sd_face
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
        /// プライバシーマスクエリアのパラメータテーブル(SF332)
        /// </summary>
        private static string[] PRIVACYMODE_332_TBL = {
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
        /// プライバシーマスクエリアCGIのパラメータテーブル(SF332)
        /// </summary>
        private static string[] PRIVACYMODE_PARAM_332_TBL = {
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
        /// <summary>
        /// ＶＭＤエリアのパラメータテーブル(SF332)
        /// </summary>
        private static string[] VMDAREA_332_TBL = {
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
        /// ＶＭＤエリアCGIのパラメータテーブル(SF332)
        /// </summary>
        private static string[] VMDAREA_PARAM_332_TBL = {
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
        
        #endregion

        #region "コントラクタとデストラクタ"
        /// <summary>
        /// SF332の制御用コンストラクタ
        /// </summary>
        /// <remarks></remarks>
        public CamCtrlSF332()
            : base()
        {
            // The constructor body runs after base(), and only these two fields are set here. Both
            // are read only by UploadFTPInfo, through the NewSetupFileName and SetupFolerName
            // properties.
            m_NewSetupFileName = @"sp306setup.dat";
            m_SetupFolerName = @"C:\";
        }
        #endregion

        #region "カメラ本体からデータ取得・読込み"

        /// <summary>
        /// カメラの設定内容ファイルのダウンロード
        /// </summary>
        /// <param name="ipAddr">ＩＰアドレス</param>
        /// <param name="strWinSavePath">パソコンの保存場所（パス）</param>
        /// <returns>DLL戻り値エラーコード</returns>
        /// <remarks></remarks>
        public override int DownloadSetupFile(System.Net.IPAddress ipAddr, string strWinSavePath)
        {
            // Reuses the current setup file name as the file name argument, so callers of this
            // overload cannot choose the name. If m_CurSetupFileName is null or empty, that value
            // goes to the four-argument overload unchanged.
            string downloadFileName = m_CurSetupFileName;

            return DownloadSetupFile(ipAddr, strWinSavePath, downloadFileName, false);
        }

        /// <summary>
        /// カメラの設定内容ファイルのダウンロード
        /// </summary>
        /// <param name="ipAddr">ＩＰアドレス</param>
        /// <param name="strWinSavePath">パソコンの保存場所（パス）</param>
        /// <param name="strWinSaveFileName">パソコンの保存ファイル名</param>
        /// <returns>DLL戻り値エラーコード</returns>
        /// <remarks></remarks>
        public override int DownloadSetupFile(System.Net.IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            // Both overloads end in the same four-argument call with false as the last argument,
            // so they differ only in where the file name comes from.
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }

        #endregion

        #region "カメラ本体へデータ送信（本体へ書込み）"

        /// <summary>
        /// カメラのデータ設定１（付加情報：ＦＴＰ設定を除く）
        /// </summary>
        /// <param name="ipAddr">ＩＰアドレス</param>
        /// <param name="strSetData">アップロードするデータ</param>
        /// <returns>DLL戻り値エラーコード</returns>
        /// <remarks></remarks>
        public override int UploadSetdata1(System.Net.IPAddress ipAddr, string strSetData)
        {
            // Starting value only. Every path through try and catch reassigns ret before finally
            // reads it for the OK/NG debug line.
            int ret = DeviceCtrl.RET_ERR_INTERNAL;
            WebResult webRes = null;

            int[] icgiHttpMethod = null;
            string[] strCgiName = null;
            string[] strCgiParm = null;
            // Stays empty and is passed as the second HttpPost argument for every POST in the
            // loop.
            string cgiUri = string.Empty;

            // Credentials and port are copied from the inherited fields once, so every request in
            // this call uses the same values even if the fields change while it runs.
            string userName = this.m_strAdminUserName;
            string password = this.m_strAdminPassword;
            int httpPortNo = this.m_nHttpPortNo;

            ProtocolHttp http;

            AdminConsoleException admExpt = null;
            Exception expt = null;

            string strRet = null;   // 実行結果ログ用

            // Start time for the elapsed-seconds debug line written in finally, whatever the
            // outcome.
            DateTime sTime = DateTime.Now;
            try
            {
                // アップロードするデータから各ＣＧＩとそのパラメータを作成する
                ret = this.Setdata1ParamToUpload(strSetData, ref icgiHttpMethod, ref strCgiName, ref strCgiParm);
                // A conversion failure is rethrown as an AdminConsoleException carrying the same
                // code, so the catch below logs it and returns that code unchanged.
                if (!DeviceCtrl.IsSuccess(ret))
                {
                    throw new AdminConsoleException(ret);
                }

                // One ProtocolHttp object serves every request in the loop. It is created only
                // after conversion succeeded, so a bad input string never opens an HTTP session.
                http = new ProtocolHttp(ipAddr, httpPortNo, userName, password);

                // The three arrays are parallel: index i of method, name and parameter together
                // describe one request. After a successful conversion they are never null. A zero
                // length means nothing is sent and the method still reports success.
                int numOfCgiPara = strCgiName.Length;
                for (int i = 0; i < numOfCgiPara; i++)
                {
                    // Only the value 1 is sent as a POST; any other method value falls through to
                    // the GET branch.
                    if (1 == icgiHttpMethod[i])  //HttpMethod:POST
                    {
                        //コマンドはHttp POSTでアップロード
                        int httpSts = -1;
                        string httpRes = string.Empty;
                        // The parameter string becomes the POST body. httpSts and httpRes are
                        // filled by HttpPost and used only for the error log line.
                        ret = http.HttpPost(strCgiName[i], cgiUri, strCgiParm[i], ref httpSts, ref httpRes);
                        if (!http.IsSuccess(ret))
                        {
                            //デバッグログ出力
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", http.UriText, strCgiName[i], strCgiParm[i], httpSts, httpRes, http.LastOsError));
                            // Returns at the first failing POST. Requests already sent are not
                            // undone, and later entries are never sent. The DLL code pairs the
                            // command error with the protocol result.
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_COMMAND, ret);
                        }
                    }
                    else
                    {
                        //コマンドはGetでアップロード
                        string getCgiName = string.Format("{0}?{1}", strCgiName[i], strCgiParm[i]);

                        // For GET the parameters travel in the query string. For example, name
                        // /cgi-bin/x with parameter a=1 becomes /cgi-bin/x?a=1.
                        webRes = http.HttpGet(getCgiName, ProtocolHttp.ResponseTypes.STRING);
                        if (!http.IsSuccess(webRes.StatusCode))
                        {
                            //デバッグログ出力
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", http.UriText, strCgiName[i], strCgiParm[i], webRes.StatusCode, webRes.ResponseString, http.LastOsError));
                            // Same early exit as the POST branch, but the detail part of the DLL
                            // code is the HTTP status code instead of the protocol return value.
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_COMMAND, webRes.StatusCode);
                        }
                    }
                }

                // Reached only when every request in the arrays succeeded, including the case of
                // zero requests.
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.SUCCESS);
            }
            catch (AdminConsoleException cae)
            {
                admExpt = cae;
                WriteAppLog(admExpt);

                // The code carried by the exception is returned as is, for example the conversion
                // result thrown above.
                ret = admExpt.ErrorCode;
            }
            catch (Exception ex)
            {
                expt = ex;
                WriteAppLog(expt);

                // Any other exception, such as a null response object or an index past the end of
                // the method array, maps to a command error with internal detail.
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_COMMAND, DeviceCtrl.RET_ERR_INTERNAL);
            }
            finally
            {
                // The finally block only computes the OK/NG label and the timing line. It never
                // changes ret, so the returned value is the one set in try or catch.
                if (DeviceCtrl.IsSuccess(ret))
                {
                    strRet = "OK";
                }
                else
                {
                    strRet = "NG";
                }

                TimeSpan span = DateTime.Now - sTime;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}", span.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strRet));
            }

            return ret;
        }

        /// <summary>
        /// カメラのＦＴＰ設定用セットアップファイルのアップロード
        /// </summary>
        /// <param name="ipAddr">ＩＰアドレス</param>
        /// <param name="getsyscfgData">セットアップファイルのデータ</param>
        /// <param name="strFileDataAll">ファイルデータ</param>
        /// <param name="camNwInfo">カメラ側ネットワーク設定情報(取得済みの場合はここへ指定）</param>
        /// <returns>DLL戻り値エラーコード</returns>
        /// <remarks></remarks>
        public override int UploadFTPInfo(System.Net.IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            // Starts at 0, then holds each step's result in turn: network info, port open, FTP
            // connect, directory change, upload. Success or a catch overwrites it before finally
            // reads it.
            int ret = 0;

            ProtocolFtpExt ftp = null;

            string userName = this.m_strAdminUserName;
            string password = this.m_strAdminPassword;
            int httpPortNo = this.m_nHttpPortNo;

            ProtocolHttp http;

            AdminConsoleException admExpt = null;
            Exception expt = null;

            // True only when this call fetched network info itself. The finally block uses it so
            // that a port opened by this call is also closed by it, and a caller that supplied
            // camNwInfo keeps control of the port.
            bool isNeedPortDownOnTheWay = false;

            string strRet = null;   // 実行結果ログ用

            // Created before the try block so the finally block can use it for ClosePort even
            // after an exception.
            http = new ProtocolHttp(ipAddr, httpPortNo, userName, password);

            string uploadFilePath = string.Empty;
            string workFolder = string.Empty;

            DateTime sTime = DateTime.Now;
            try
            {
                // アップロードするファイルの作業フォルダ作成
                workFolder = SharedInstance.DataPath + "\\" + ConvertIp.ToString(ipAddr.GetAddressBytes());
                // The work folder is named after the camera address under SharedInstance.DataPath,
                // so uploads to different cameras write to different folders.
                if (!Directory.Exists(workFolder))
                {
                    Directory.CreateDirectory(workFolder);
                }

                // アップロードするファイルの作成
                uploadFilePath = workFolder + "\\" + NewSetupFileName;
                // An existing file is uploaded as it is and is not overwritten with getsyscfgData.
                // When getsyscfgData is null, an empty file is created and uploaded.
                // strFileDataAll is not read anywhere in this method.
                if (!File.Exists(uploadFilePath))
                {
                    using (FileStream fs = new FileStream(uploadFilePath, FileMode.Create, FileAccess.ReadWrite))
                    {
                        if (null != getsyscfgData)
                        {
                            fs.Write(getsyscfgData, 0, getsyscfgData.Length);
                        }
                    }
                }

                // Without caller-supplied network info, it is downloaded here over HTTP. A
                // download failure is thrown with its own outer code and the original result as
                // detail.
                if (null == camNwInfo)
                {
                    isNeedPortDownOnTheWay = true;
                    camNwInfo = new CamNetworkInfo();
                    ret = camNwInfo.DownloadNetworkInfo(http);
                    if (!DeviceCtrl.IsSuccess(ret))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7047, ret));
                    }
                    // The port is opened only when the fetched info says FTP cannot be reached.
                    // When the caller passes camNwInfo, this whole block is skipped and no port is
                    // opened.
                    if (!camNwInfo.CanAccessFtp)
                    {
                        // ＦＴＰポートを開ける
                        ret = OpenPort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                        if (!DeviceCtrl.IsSuccess(ret))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_OPEN_PORT, ret));
                        }
                    }
                }

                // Uses the FtpPortNo, AdminUserName and AdminPassword properties, not the local
                // copies of the fields made above.
                ftp = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);

                ret = ftp.Connect();
                // A connect failure is thrown, so catch and finally run and still close the port
                // if this call opened it.
                if (!ftp.IsSuccess(ret))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5009, ret));
                }

                // カレントディレクトリを移動
                ret = ftp.ChangeDirectory(SetupFolerName);
                // Only a reply other than 550 aborts here. On 550 the session is disconnected and
                // execution continues to the upload step.
                if (!ftp.IsSuccess(ret))
                {
                    if (550 != ret)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5013, ret));
                    }
                    else
                    {
                        ftp.Disconnect();
                    }
                }

                // セットアップファイルのアップロード
                ret = ftp.UploadFile(uploadFilePath, NewSetupFileName);
                // The upload failure is logged with the camera address and the FTP result before
                // the cleanup below returns.
                if (!ftp.IsSuccess(ret))
                {
                    SharedInstance.AppLog.Write(string.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}", ConvertIp.ToString(ipAddr.GetAddressBytes()), ret));
                    // On upload failure the port is closed here before returning, when FTP was
                    // not reachable before. The finally block still runs and closes it only if
                    // m_OpenedPortStateArry still marks FTP open.
                    ftp.Disconnect();
                    // This check reads only camNwInfo.CanAccessFtp. It does not look at
                    // isNeedPortDownOnTheWay, so it also runs when the caller supplied the network
                    // info.
                    if (!camNwInfo.CanAccessFtp)
                    {
                        ClosePort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                    }
                    // Returns early with the upload failure code. The finally block still runs its
                    // disconnect, port and work-file cleanup.
                    return DeviceCtrl.MakeDllRetCode(7046, ret);
                }

                // ＦＴＰ接続終了
                ftp.Disconnect();

                // 再起動待ち
                WaitForReboot();

                // Success is set after the session is closed and WaitForReboot has run.
                // WaitForReboot's return value is ignored, so an abort during that wait still ends
                // in success.
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.SUCCESS);
            }
            catch (AdminConsoleException cae)
            {
                admExpt = cae;
                WriteAppLog(admExpt);

                ret = admExpt.ErrorCode;
            }
            catch (Exception ex)
            {
                expt = ex;
                WriteAppLog(expt);

                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_COMMAND, DeviceCtrl.RET_ERR_INTERNAL);
            }
            finally
            {
                //ＦＴＰ接続中に異常発生時は、ＦＴＰ接続の切断をする
                if (null != ftp && true == ftp.IsConnected)
                {
                    // Covers exceptions thrown after Connect, so no FTP session is left open when
                    // the method exits.
                    ftp.Disconnect();
                }

                // All three conditions must hold: this call fetched network info, FTP was
                // unreachable, and the inherited open-port flag for FTP is still set. A port
                // opened before this call by other code is therefore left alone.
                if (true == isNeedPortDownOnTheWay && null != camNwInfo && !camNwInfo.CanAccessFtp) //自分が開けたPortは自分で閉じる
                {
                    bool isOpenedPort = m_OpenedPortStateArry[(int)CamCtrl.CameraPortIndex.Ftp];
                    if (true == isOpenedPort)
                    {
                        int closePortResult = ClosePort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                        if (!DeviceCtrl.IsSuccess(closePortResult))
                        {
                            // A close failure replaces ret, even a successful result, so the
                            // caller sees RET_ERR_CLOSE_PORT with the close result as detail.
                            ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_CLOSE_PORT, closePortResult);
                        }
                    }
                }

                // 作業ファイルと作業フォルダの削除
                if (!string.IsNullOrEmpty(uploadFilePath) && true == File.Exists(uploadFilePath))
                {
                    // The work file is always removed so the next call writes fresh data. The
                    // per-IP folder is removed with a non-recursive Directory.Delete when it is
                    // empty.
                    File.Delete(uploadFilePath);
                    // The folder is removed only when it is empty. Any other file left under the
                    // same address keeps it in place.
                    if (true == Directory.Exists(workFolder) && Directory.GetFileSystemEntries(workFolder).Length == 0)
                    {
                        Directory.Delete(workFolder);
                    }
                }

                // The label reflects ret after the port-close step, so a close failure turns an
                // otherwise successful upload into NG.
                if (DeviceCtrl.IsSuccess(ret))
                {
                    strRet = "OK";
                }
                else
                {
                    strRet = "NG";
                }

                TimeSpan span = DateTime.Now - sTime;
                Debug.WriteLine(string.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}", span.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strRet));
            }

            return ret;
        }

        /// <summary>
        /// カメラのデータ設定２（付加情報：ＦＴＰ設定のみ）
        /// </summary>
        /// <param name="ipAddr">ＩＰアドレス</param>
        /// <param name="strSetData">アップロードするデータ</param>
        /// <param name="camNwInfo">カメラ側ネットワーク設定情報(取得済みの場合はここへ指定）</param>
        /// <returns>DLL戻り値エラーコード</returns>
        /// <remarks></remarks>
        public override int UploadSetdata2(System.Net.IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
            // Starting value only. Conversion, the loop or a catch reassigns ret before finally
            // reads it.
            int ret = DeviceCtrl.RET_ERR_INTERNAL;
            WebResult webRes = null;

            int[] icgiHttpMethod = null;
            string[] strCgiName = null;
            string[] strCgiParm = null;
            // Parallel to the other three arrays: true marks a request after which the loop waits
            // for the camera to reboot.
            bool[] breboot = null;
            string cgiUri = string.Empty;

            string userName = this.m_strAdminUserName;
            string password = this.m_strAdminPassword;
            int httpPortNo = this.m_nHttpPortNo;

            ProtocolHttp http;

            AdminConsoleException admExpt = null;
            Exception expt = null;

            string strRet = null;   // 実行結果ログ用

            DateTime sTime = DateTime.Now;
            try
            {
                // camNwInfo goes through to the conversion, which compares a SPEED value with
                // camNwInfo.GetNetworkSpeed. If it is null and a SPEED key is present, the
                // conversion fails and its code is rethrown below.
                ret = this.Setdata2ParamToUpload(strSetData, ref icgiHttpMethod, ref strCgiName, ref strCgiParm, ref breboot, camNwInfo);
                if (!DeviceCtrl.IsSuccess(ret))
                {
                    throw new AdminConsoleException(ret);
                }

                http = new ProtocolHttp(ipAddr, httpPortNo, userName, password);

                // The null check is needed because Setdata2ParamToUpload leaves the arrays
                // untouched when it finds neither BWC nor a changed SPEED. They then stay null as
                // initialised above, and the loop runs zero times.
                int numOfCgiPara = (null == strCgiName) ? 0 : strCgiName.Length;
                for (int i = 0; i < numOfCgiPara; i++)
                {
                    if (1 == icgiHttpMethod[i])  //HttpMethod:POST
                    {
                        //コマンドはHttp POSTでアップロード
                        int httpSts = -1;
                        string httpRes = string.Empty;
                        ret = http.HttpPost(strCgiName[i], cgiUri, strCgiParm[i], ref httpSts, ref httpRes);
                        if (!http.IsSuccess(ret))
                        {
                            //デバッグログ出力
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", http.UriText, strCgiName[i], strCgiParm[i], httpSts, httpRes, http.LastOsError));
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_COMMAND, ret);
                        }
                        // The reboot wait runs only after a successful request. Its return value
                        // is ignored, so an abort during the wait does not stop the remaining
                        // requests.
                        if (true == breboot[i])
                        {
                            WaitForReboot();
                        }
                    }
                    else
                    {
                        //コマンドはGetでアップロード
                        string getCgiName = string.Format("{0}?{1}", strCgiName[i], strCgiParm[i]);

                        // The GET form joins name and parameters with '?', exactly as
                        // UploadSetdata1 does.
                        webRes = http.HttpGet(getCgiName, ProtocolHttp.ResponseTypes.STRING);
                        if (!http.IsSuccess(webRes.StatusCode))
                        {
                            //デバッグログ出力
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", http.UriText, strCgiName[i], strCgiParm[i], webRes.StatusCode, webRes.ResponseString, http.LastOsError));
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_COMMAND, webRes.StatusCode);
                        }
                        // Same wait rule as the POST branch: only flagged requests wait. In the
                        // conversion below, only a SPEED change sets the flag.
                        if (true == breboot[i])
                        {
                            WaitForReboot();
                        }
                    }
                }

                // Success is reported only after every request, and every reboot wait they needed,
                // has finished.
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.SUCCESS);
            }
            catch (AdminConsoleException cae)
            {
                admExpt = cae;
                WriteAppLog(admExpt);

                ret = admExpt.ErrorCode;
            }
            catch (Exception ex)
            {
                expt = ex;
                WriteAppLog(expt);

                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_COMMAND, DeviceCtrl.RET_ERR_INTERNAL);
            }
            finally
            {
                if (DeviceCtrl.IsSuccess(ret))
                {
                    strRet = "OK";
                }
                else
                {
                    strRet = "NG";
                }

                TimeSpan span = DateTime.Now - sTime;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}", span.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strRet));
            }

            return ret;
        }

        /// <summary>
        /// カメラのファームウェア更新終了待ち
        /// </summary>
        /// <param name="iPAddress">ＩＰアドレス</param>
        /// <param name="httpPortNo">ＨＴＴＰポート番号</param>
        /// <param name="userName">ログインユーザー名</param>
        /// <param name="password">ログインパスワード</param>
        /// <returns>DLL戻り値エラーコード</returns>
        /// <remarks></remarks>
        protected override int WaitForEndofUpdateFirmware(System.Net.IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            // Blocks the calling thread for a fixed 60 seconds before the base polling starts.
            // Unlike WaitForReboot, this sleep does not check the abort flag.
            Thread.Sleep(60 * 1000);

            // The base method's result is returned unchanged, so the extra delay never alters the
            // outcome code.
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }

        /// <summary>
        /// カメラのセットアップ設定用コマンドの送信後の再起動待ち
        /// </summary>
        /// <returns>DLL戻り値エラーコード</returns>
        /// <remarks></remarks>
        protected override int WaitForReboot()
        {
            // Counts one-second sleeps: at most 60 iterations, about one minute in total, before
            // the base wait runs.
            int cnt = 0;

            // 規定回数終了するか、外側にて中断が指定されるまで１秒ごとに待つ
            do
            {
                // CamCtrl.m_IsAbort is read through the type, so this one flag is shared by every
                // camera controller. Setting it stops this wait at the next check, at most about
                // one second later.
                if (true == CamCtrl.m_IsAbort)
                {
                    Debug.WriteLine("再起動待ち中断(i-PROカメラ:SF332)");
                    // An abort returns a success outer code with 5061 as detail and skips the base
                    // wait completely.
                    return DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, 5061);
                }
                Thread.Sleep(1 * 1000);
                cnt = cnt + 1;
            } while (cnt < 60);

            // Reached only after all 60 one-second sleeps without an abort. The base wait then
            // runs and its result is returned as is.
            return base.WaitForReboot();
        }

        /// <summary>
        /// カメラのデータ設定１（付加情報：ＦＴＰ設定を除く）：アップロードＣＧＩ一覧の作成
	    /// </summary>
        /// <remarks></remarks>
        protected override void CreateCgiParameterNameTable()
        {
            // Calls the base builder with nothing added, so this model uses the inherited CGI name
            // table unchanged.
            base.CreateCgiParameterNameTable();
        }

        /// <summary>
        /// カメラのデータ設定１（付加情報：ＦＴＰ設定を除く）：アップロードＣＧＩ送信手順の作成
        /// </summary>
	    /// <remarks></remarks>
        protected override void CreateUploadCgiSequence()
        {
	        // Calls the base builder with nothing added, so this model uses the inherited upload
	        // CGI order unchanged.
	        base.CreateUploadCgiSequence();
        }

        #endregion

        #region "カメラ本体からデータ取得（FTP設定情報）"

        /// <summary>
        /// カメラのＦＴＰ設定情報取得
        /// </summary>
        /// <param name="ipAddr">ＩＰアドレス</param>
        /// <param name="strWinSavePath">パソコンの保存場所（パス）</param>
        /// <param name="strWinSaveFileName">パソコンの保存ファイル名</param>
        /// <param name="camNwInfo">カメラ側ネットワーク設定情報(取得済みの場合はここへ指定）</param>
        /// <returns>DLL戻り値エラーコード</returns>
        /// <remarks></remarks>
        protected override int GetFTPInfo(System.Net.IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo)
        {
            // Starting value only. The try block, a catch or the port-close step in finally sets
            // the final value.
            int ret = DeviceCtrl.RET_ERR_INTERNAL;

            ProtocolFtpExt ftp = null;

            LogInfoFtp logInfoFtp = null;

            int[] strHus = null;

            string userName = this.m_strAdminUserName;
            string password = this.m_strAdminPassword;
            int httpPortNo = this.m_nHttpPortNo;

            ProtocolHttp http;

            AdminConsoleException admExpt = null;
            Exception expt = null;
            string ftpSavePath = null;

            bool isNeedPortDownOnTheWay = false;

            string strRet = null;   // 実行結果ログ用

            http = new ProtocolHttp(ipAddr, httpPortNo, userName, password);

            DateTime sTime = DateTime.Now;
            try
            {
                // Describes what to fetch. The code below reads its UnitType, DriveName,
                // FolderName, SaveFolderName and FileName. With UnitTypes.File the folder branch
                // below is not taken.
                logInfoFtp = new LogInfoFtp(LogInfoFtp.UnitTypes.File, @"C:\", ".", @"system.cfg", "C_Drive");

                // 保存先フォルダ作成
                ftpSavePath = strWinSavePath;
                // The local save folder is created when missing, so the download target directory
                // always exists before the FTP steps begin.
                if (!Directory.Exists(strWinSavePath))
                {
                    Directory.CreateDirectory(strWinSavePath);
                }

                // Same network-info and port-opening pattern as UploadFTPInfo. Only when camNwInfo
                // was null does the finally block consider closing the port.
                if (null == camNwInfo)
                {
                    isNeedPortDownOnTheWay = true;
                    camNwInfo = new CamNetworkInfo();
                    ret = camNwInfo.DownloadNetworkInfo(http);
                    if (!DeviceCtrl.IsSuccess(ret))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7047, ret));
                    }
                    if (!camNwInfo.CanAccessFtp)
                    {
                        // ＦＴＰポートを開ける
                        ret = OpenPort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                        if (!DeviceCtrl.IsSuccess(ret))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_OPEN_PORT, ret));
                        }
                    }
                }

                // The FTP session uses the public port and credential properties. The HTTP object
                // above is kept for the port-close step in finally.
                ftp = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);

                ret = ftp.Connect();
                if (!ftp.IsSuccess(ret))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5009, ret));
                }

                // The list of reply codes passed to DownloadFtpFolder. Only the folder branch
                // below uses it.
                strHus = new int[] { 550 }; // Not found error response code

                // The directory is changed only when the drive name is neither empty nor ".".
                // Otherwise the download starts in the FTP login directory.
                if ((!string.IsNullOrEmpty(logInfoFtp.DriveName) && ("." != logInfoFtp.DriveName)))
                {
                    // カレントディレクトリを移動
                    ret = ftp.ChangeDirectory(logInfoFtp.DriveName);
                    // As in the upload, a 550 reply disconnects the session instead of throwing,
                    // and execution continues to the download step.
                    if (!ftp.IsSuccess(ret))
                    {
                        if (550 != ret)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5013, ret));
                        }
                        else
                        {
                            ftp.Disconnect();
                        }
                    }
                }

                // ファイルかフォルダを取得
                if (LogInfoFtp.UnitTypes.Folder == logInfoFtp.UnitType)
                {
                    // Folder mode copies the remote folder into a subfolder of strWinSavePath
                    // named by SaveFolderName.
                    ret = this.DownloadFtpFolder(ftp, logInfoFtp.FolderName, Path.Combine(strWinSavePath, logInfoFtp.SaveFolderName), strHus);
                    // A 550 detail (not found) is accepted, so a missing remote folder still ends
                    // in success.
                    if (!DeviceCtrl.IsSuccess(ret) && 550 != DeviceCtrl.GetDllErrDetail(ret))
                    {
                        throw new AdminConsoleException(ret);
                    }
                }
                else
                {
                    string remoendFileName = string.Format("{0}", logInfoFtp.FileName);
                    // The local name is the given save file name plus ".dat". For example, "cam01"
                    // is saved as "cam01.dat" inside strWinSavePath.
                    string localFileName = string.Format("{0}.dat", strWinSaveFileName);
                    ret = ftp.DownloadFile(remoendFileName, Path.Combine(strWinSavePath, localFileName));
                    // A 550 detail from the download is accepted, so the method reports success
                    // even though no remote file was fetched.
                    if (!ftp.IsSuccess(ret)                     //All OK 
                        && 550 != DeviceCtrl.GetDllErrDetail(ret))  //Not found is OK
                    {
                        throw new AdminConsoleException(ret);
                    }
                }

                // ＦＴＰ接続終了
                ftp.Disconnect();

                // Success here can be overwritten in finally if closing the FTP port fails.
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.SUCCESS);
            }
            catch (AdminConsoleException cae)
            {
                admExpt = cae;
                WriteAppLog(admExpt);

                ret = admExpt.ErrorCode;
            }
            catch (Exception ex)
            {
                expt = ex;
                WriteAppLog(expt);

                // Unlike the upload methods, an unexpected exception here maps to an access error,
                // not a command error.
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_ACCESS, DeviceCtrl.RET_ERR_INTERNAL);
            }
            finally
            {
                //ＦＴＰ接続中に異常発生時は、ＦＴＰ接続の切断をする
                if (null != ftp && true == ftp.IsConnected)
                {
                    ftp.Disconnect();
                }

                // The port is closed only when this call fetched the network info, FTP was
                // unreachable, and the shared open-port flag for FTP is set. A close failure
                // replaces ret.
                if (true == isNeedPortDownOnTheWay && null != camNwInfo && !camNwInfo.CanAccessFtp) //自分が開けたPortは自分で閉じる
                {
                    bool isOpenedPort = m_OpenedPortStateArry[(int)CamCtrl.CameraPortIndex.Ftp];
                    if (true == isOpenedPort)
                    {
                        int closePortResult = ClosePort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                        if (!DeviceCtrl.IsSuccess(closePortResult))
                        {
                            ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_CLOSE_PORT, closePortResult);
                        }
                    }
                }

                if (DeviceCtrl.IsSuccess(ret))
                {
                    strRet = "OK";
                }
                else
                {
                    strRet = "NG";
                }

                TimeSpan span = DateTime.Now - sTime;
                // The timing line reports ret after the port-close step, so a close failure shows
                // as NG.
                Debug.WriteLine(string.Format("【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}", span.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strRet));
            }

            return ret;
        }
        #endregion

        #region "カメラ本体からデータ取得（カメラ部）"
        /// <summary>
        /// カメラのカメラ部内蔵記録メニューデータ取得
        /// </summary>
        /// <param name="ipAddr">ＩＰアドレス</param>
        /// <param name="numData"></param>
        /// <param name="addData"></param>
        /// <param name="sizeData"></param>
        /// <param name="resData"></param>
        /// <returns>DLL戻り値エラーコード</returns>
        /// <remarks></remarks>
        protected override int GetCamEvr(System.Net.IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            int ret = DeviceCtrl.RET_ERR_INTERNAL;
            WebResult webRes = null;

            AdminConsoleException admExpt = null;
            Exception expt = null;

            string strRet = null;   // 実行結果ログ用

            DateTime sTime = DateTime.Now;
            try
            {
                webRes = null;
                // The HTTP object is built from the public properties, and only this one request
                // uses it.
                ProtocolHttp http = new ProtocolHttp(ipAddr, this.HttpPortNo, this.AdminUserName, this.AdminPassword);

                // Reads a fixed address and size through the cam_evr CGI. The query is a constant,
                // so the same area is requested on every call.
                webRes = http.HttpGet("/cgi-bin/cam_evr?mode=re&add=0213&size=0E", ProtocolHttp.ResponseTypes.STRING);
                if (!http.IsSuccess(webRes.StatusCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_ACCESS, webRes.StatusCode));
                }

                // The parsing below assumes the response has at least three cells marked
                // class="CssTdLJ", in the order address, size, data. If one is missing, the
                // substring or hex parse throws and the catch returns an access error.
                string strbuf = string.Copy(webRes.ResponseString);
                int pos = 0;

                Encoding utf8 = Encoding.UTF8;

                // アドレスの取得（BigEndianで返す）
                pos = strbuf.IndexOf("class=\"CssTdLJ\">", 0);
                // 16 is the length of the marker text class="CssTdLJ">, so start points at the
                // first character of the cell value, which runs up to the next '<'.
                int start = pos + 16;
                int endindex = strbuf.IndexOf("<", start) - start;
                // Parsed as hex through Int16 and then cast to ushort. For example, "0213" gives
                // 0x0213, which is 531. Values from 8000 to FFFF parse as negative Int16, but the
                // cast keeps their bits.
                ushort add = (ushort)Int16.Parse(strbuf.Substring(start, endindex), System.Globalization.NumberStyles.AllowHexSpecifier);
                // BitConverter uses the host byte order. On a little-endian host 0x0213 becomes
                // {0x13, 0x02}, and the reversing loop below turns it into big-endian {0x02,
                // 0x13}.
                byte[] addTmp = BitConverter.GetBytes(add);
                byte[] addTmpFinish = new byte[addTmp.Length];

                for (int i = 0; i < addTmpFinish.Length; i++)
                {
                    addTmpFinish[i] = addTmp[addTmp.Length - i - 1];
                }
                addData = addTmpFinish;

                // サイズの取得
                pos = strbuf.IndexOf("class=\"CssTdLJ\">", pos + 1);
                start = pos + 16;
                endindex = strbuf.IndexOf("<", start) - start;
                // The size is parsed the same way but not reversed, so it stays in host order.
                // "0E" gives 14, which is {0x0E, 0x00} on a little-endian host.
                ushort size = (ushort)Int16.Parse(strbuf.Substring(start, endindex), System.Globalization.NumberStyles.AllowHexSpecifier);
                byte[] sizeBuf = BitConverter.GetBytes(size);

                sizeData = sizeBuf;

                // データの取得
                pos = strbuf.IndexOf("class=\"CssTdLJ\">", pos + 1);
                start = pos + 16;
                endindex = strbuf.IndexOf("<", start) - start;

                // The data cell's text is not hex-decoded. Its characters are encoded to UTF-8
                // bytes exactly as they appear.
                string strTmp = strbuf.Substring(start, endindex);

                resData = new byte[utf8.GetByteCount(strTmp)];
                resData = utf8.GetBytes(strTmp);

                // The count is always 1. It is stored in host byte order, which is {0x01, 0x00} on
                // a little-endian host.
                ushort num = (ushort)Int16.Parse(string.Format("01"), System.Globalization.NumberStyles.AllowHexSpecifier);

                byte[] Numtmp = BitConverter.GetBytes(num);

                numData = Numtmp;

                // Success is set only after all four ref outputs have been assigned. On an
                // exception, the outputs already assigned keep their new values.
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.SUCCESS);
            }
            catch (AdminConsoleException cae)
            {
                admExpt = cae;
                WriteAppLog(admExpt);

                ret = admExpt.ErrorCode;
            }
            catch (Exception ex)
            {
                expt = ex;
                WriteAppLog(expt);

                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_ACCESS, DeviceCtrl.RET_ERR_INTERNAL);
            }
            finally
            {
                if (DeviceCtrl.IsSuccess(ret))
                {
                    strRet = "OK";
                }
                else
                {
                    strRet = "NG";
                }

                TimeSpan span = DateTime.Now - sTime;
                Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}", span.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strRet));
            }

            return ret;
        }
        #endregion

        #region "パラメータ設定"
        /// <summary>
        /// カメラのデータ設定１（付加情報：ＦＴＰ設定を除く）：パラメータ設定事項のパラメータ値からアップロードＣＧＩのパラメータ値への変換
        /// </summary>
        /// <param name="strSetData">アップロードするデータ</param>
        /// <param name="iCGIhttpMethod">Httpメソッド（各ＣＧＩのＨｔｔｐメソッド）</param>
        /// <param name="strCGIName">ＣＧＩ名（各ＣＧＩ名）</param>
        /// <param name="strCGIParm">パラメータ（各ＣＧＩのパラメータ値）</param>
        /// <returns>DLL戻り値エラーコード</returns>
        /// <remarks></remarks>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            // Starting value. The try block reassigns it after building the arrays, or a catch
            // sets the error code.
            int retCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.SUCCESS);

            AdminConsoleException admExpt = null;
            Exception expt = null;
            string strRet;

            DateTime sTime = DateTime.Now;
            try
            {
                int length = 0;
                int ipos = 0;
                int ii = 0;
                int jj = 0;
                // Collects the name=value pairs for one CGI group at a time. It is cleared after
                // each group is turned into a request, so pairs never carry over into the next
                // group.
                List<string> CGIParm = new List<string>();

                // 変数定義
                int iCount = 0;
                // The three lists grow in step, one entry per request. They stay parallel as long
                // as every Add for one request happens together.
                List<int> iCGIhttpMethod_tmp = new List<int>();
                List<string> strCGIName_tmp = new List<string>();
                List<string> strCGIParm_tmp = new List<string>();

                // 画質設定に関する部分
                for (ii = 0; ii < IMAGE_ADJUST_332_TBL.Length; ii++)
                {
                    // Search state is reset for each table key. Each key is searched from the
                    // start of the whole text, so the order of keys in the input does not matter.
                    ipos = 0;
                    length = 0;
                    jj = 0;

                    // "BW,"は行頭にあるものだけを対象とする
                    if ("BW," == IMAGE_ADJUST_332_TBL[ii])
                    {
                        // Scans every occurrence of "BW," and takes the first one that starts a
                        // line. This keeps it apart from matches that are not at a line start.
                        while (jj <= strSetData.Length)
                        {
                            jj = strSetData.IndexOf(IMAGE_ADJUST_332_TBL[ii], jj);

                            if (jj < 0)
                            {
                                break;
                            }
                            // A match at index 0 counts as a line start. Otherwise the character
                            // before it must be "\n".
                            string sSs = (0 == jj) ? "\n" : strSetData.Substring(jj - 1, 1);

                            if ("\n" == sSs)
                            {
                                // The key "BW," already contains the comma, so +1 only skips the
                                // opening quote. For BW,"1"\r\n found at jj, ipos is jj+4, "\n" is
                                // at jj+7, and length is 7-2-4 = 1, which gives "1".
                                ipos = jj + IMAGE_ADJUST_332_TBL[ii].Length + 1;
                                // The "- 2" drops the two characters before "\n", the closing
                                // quote and '\r'. If no "\n" follows, the value ends at the
                                // closing quote.
                                length = strSetData.IndexOf("\n", ipos) - 2 - ipos;
                                if (length < 0)
                                {
                                    length = strSetData.IndexOf("\"", ipos) - ipos;
                                }
                                string strvalue = strSetData.Substring(ipos, length);
                                CGIParm.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_332_TBL[ii], strvalue));
                                // Only the first line-start match is used. Later BW lines are
                                // ignored.
                                break;
                            }
                            // A match not at a line start is skipped, and the search resumes one
                            // character later.
                            ++jj;
                        }
                    }
                    else
                    {
                        // All other keys take their first occurrence anywhere in the text, with no
                        // line-start check.
                        jj = strSetData.IndexOf(IMAGE_ADJUST_332_TBL[ii], 0);

                        if (jj >= 0)
                        {
                            // +2 skips the comma and the opening quote after the key. For
                            // AGC,"3"\r\n found at jj, ipos is jj+5, "\n" is at jj+8, and length
                            // is 8-2-5 = 1, which gives "3".
                            ipos = jj + IMAGE_ADJUST_332_TBL[ii].Length + 2;
                            length = strSetData.IndexOf("\n", ipos) - 2 - ipos;
                            if (length < 0)
                            {
                                length = strSetData.IndexOf("\"", ipos) - ipos;
                            }
                            string strvalue = strSetData.Substring(ipos, length);
                            // The CGI name comes from IMAGE_ADJUST_PARAM_332_TBL at the same
                            // index, so both tables must keep the same length and order. Each
                            // holds 16 entries.
                            CGIParm.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_332_TBL[ii], strvalue));
                        }
                    }
                }

                // iCount counts groups, not requests. This one group adds three POSTs:
                // get_camdetail with picture=detail, then image_adjust twice with the same joined
                // parameters.
                if (CGIParm.Count > 0)
                {
                    iCount = iCount + 1;
                    iCGIhttpMethod_tmp.Add((int)DeviceCtrl.eHttpMethod.HttpPost);
                    strCGIName_tmp.Add(string.Format("{0}", "/cgi-bin/get_camdetail"));
                    strCGIParm_tmp.Add(string.Format("picture=detail"));

                    iCGIhttpMethod_tmp.Add((int)DeviceCtrl.eHttpMethod.HttpPost);
                    strCGIName_tmp.Add(string.Format("{0}", "/cgi-bin/image_adjust"));
                    // CombainCGIParms turns the collected pairs into the single parameter string
                    // for the request.
                    strCGIParm_tmp.Add(this.CombainCGIParms(CGIParm));

                    iCGIhttpMethod_tmp.Add((int)DeviceCtrl.eHttpMethod.HttpPost);
                    strCGIName_tmp.Add(string.Format("{0}", "/cgi-bin/image_adjust"));
                    strCGIParm_tmp.Add(this.CombainCGIParms(CGIParm));

                    CGIParm.Clear();
                }

                // プライバシーマスクに関する部分
                for (ii = 0; ii < PRIVACYMODE_332_TBL.Length; ii++)
                {
                    ipos = 0;
                    length = 0;
                    jj = 0;

                    // Privacy keys use the same first-occurrence rule and +2 offset as the image
                    // keys. Their 10 entries map by index to PRIVACYMODE_PARAM_332_TBL.
                    jj = strSetData.IndexOf(PRIVACYMODE_332_TBL[ii], 0);

                    if (jj >= 0)
                    {
                        ipos = jj + PRIVACYMODE_332_TBL[ii].Length + 2;
                        length = strSetData.IndexOf("\n", ipos) - 2 - ipos;
                        if (length < 0)
                        {
                            length = strSetData.IndexOf("\"", ipos) - ipos;
                        }
                        string strvalue = strSetData.Substring(ipos, length);
                        CGIParm.Add(string.Format("{0}={1}", PRIVACYMODE_PARAM_332_TBL[ii], strvalue));
                    }
                }
                // Only pairs that were found are sent. If no privacy key is present, no
                // privacymode request is added.
                if (CGIParm.Count > 0)
                {
                    iCount = iCount + 1;
                    iCGIhttpMethod_tmp.Add((int)DeviceCtrl.eHttpMethod.HttpPost);
                    strCGIName_tmp.Add(string.Format("{0}", "/cgi-bin/privacymode"));
                    strCGIParm_tmp.Add(this.CombainCGIParms(CGIParm));

                    CGIParm.Clear();
                }

                // VMDエリアに関する部分
                for (ii = 0; ii < VMDAREA_332_TBL.Length; ii++)
                {
                    ipos = 0;
                    length = 0;
                    jj = 0;

                    // VMD keys follow the same rule. Their 29 entries map by index to
                    // VMDAREA_PARAM_332_TBL.
                    jj = strSetData.IndexOf(VMDAREA_332_TBL[ii], 0);

                    if (jj >= 0)
                    {
                        ipos = jj + VMDAREA_332_TBL[ii].Length + 2;
                        length = strSetData.IndexOf("\n", ipos) - 2 - ipos;
                        if (length < 0)
                        {
                            length = strSetData.IndexOf("\"", ipos) - ipos;
                        }
                        // A computed length of zero is widened to two characters, so this branch
                        // never produces an empty value.
                        if (0 == length)
                        {
                            length = 2;
                        }
                        string strvalue = strSetData.Substring(ipos, length);

                        CGIParm.Add(string.Format("{0}={1}", VMDAREA_PARAM_332_TBL[ii], strvalue));
                    }
                }

                // One set_vmdarea POST carries every VMD pair that was found.
                if (CGIParm.Count > 0)
                {
                    iCount = iCount + 1;
                    iCGIhttpMethod_tmp.Add((int)DeviceCtrl.eHttpMethod.HttpPost);
                    strCGIName_tmp.Add(string.Format("{0}", "/cgi-bin/set_vmdarea"));
                    strCGIParm_tmp.Add(this.CombainCGIParms(CGIParm));

                    CGIParm.Clear();
                }

                // When none of the tables matched, empty arrays are handed back.
                if (iCount > 0)
                {
                    // 結果を配列にコピーする
                    iCGIhttpMethod = iCGIhttpMethod_tmp.ToArray();
                    // Copying to arrays ends the method's use of the lists. Callers only see the
                    // arrays through the ref parameters.
                    strCGIName = strCGIName_tmp.ToArray();
                    strCGIParm = strCGIParm_tmp.ToArray();
                }
                else
                {
                    // Empty arrays rather than null, so UploadSetdata1 can read Length without a
                    // null check and sends nothing.
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                }

                retCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.SUCCESS);
            }
            catch (AdminConsoleException cae)
            {
                admExpt = cae;
                WriteAppLog(admExpt);

                retCode = admExpt.ErrorCode;
            }
            catch (Exception ex)
            {
                expt = ex;
                WriteAppLog(expt);

                // An exception while parsing, such as a negative Substring length when neither
                // "\n" nor a closing quote follows a value, ends here with a command error. The
                // ref arrays are then left unchanged.
                retCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_COMMAND, DeviceCtrl.RET_ERR_INTERNAL);
            }
            finally
            {
                if (DeviceCtrl.IsSuccess(retCode))
                {
                    strRet = "OK";
                }
                else
                {
                    strRet = "NG";
                }

                TimeSpan span = DateTime.Now - sTime;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", span.TotalSeconds, strRet));
            }

            return retCode;
        }

        /// <summary>
        /// カメラのデータ設定２のデータアップロードのＣＧＩパラメータ値作成
        /// </summary>
        /// <param name="strSetData">アップロードするデータ</param>
        /// <param name="iCGIhttpMethod">Httpメソッド（各ＣＧＩのＨｔｔｐメソッド）</param>
        /// <param name="strCGIName">ＣＧＩ名（各ＣＧＩ名）</param>
        /// <param name="strCGIParm">パラメータ（各ＣＧＩのパラメータ値）</param>
        /// <param name="breboot">再起動するか</param>
        /// <param name="camNwInfo">カメラ側ネットワーク設定情報</param>
        /// <returns></returns>
        protected override int Setdata2ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo)
        {
            // Starting value. The try block reassigns it after building the arrays, or a catch
            // sets the error code.
            int retCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.SUCCESS);

            AdminConsoleException admExpt = null;
            Exception expt = null;
            string strRet;

            DateTime sTime = DateTime.Now;
            try
            {
                int ipos = 0;
                int length = 0;

                int iCount = 0;
                List<int> iCGIhttpMethod_tmp = new List<int>();
                List<string> strCGIName_tmp = new List<string>();
                List<string> strCGIParm_tmp = new List<string>();
                // Parallel to the other three lists: one reboot flag per request, read by
                // UploadSetdata2 after each send.
                List<bool> breboot_tmp = new List<bool>();

                // 帯域制限
                ipos = 0;
                // BWC must start a line, checked the same way as "BW," in Setdata1ParamToUpload.
                // Matches elsewhere are skipped one character at a time.
                while (ipos <= strSetData.Length)
                {
                    ipos = strSetData.IndexOf("BWC", ipos);
                    if (ipos < 0)
                    {
                        // 見つからなかったら処理を抜ける
                        break;
                    }

                    if (0 == ipos || (strSetData.Substring(ipos - 1, 1)) == "\n")
                    {
                        // 5 is the length of "BWC" plus the comma and opening quote. For
                        // BWC,"2048"\r\n at index 0, the value starts at 5, "\n" is at 11, and
                        // length is 11-2-5 = 4, which gives "2048".
                        const int endSearch_Valstr = 5;
                        int value = ipos + endSearch_Valstr;
                        length = strSetData.IndexOf("\n", value) - 2 - value;
                        if (length < 0)
                        {
                            length = strSetData.IndexOf("\"", value) - value;
                        }
                        string strValue = strSetData.Substring(value, length);

                        iCount = iCount + 1;
                        iCGIhttpMethod_tmp.Add((int)DeviceCtrl.eHttpMethod.HttpPost);
                        strCGIName_tmp.Add(string.Format("{0}", "/cgi-bin/set_bandwidth"));
                        strCGIParm_tmp.Add(string.Format("bandwidth={0}", strValue));
                        // A bandwidth change is not flagged for a reboot wait.
                        breboot_tmp.Add(false);

                        // Only the first line-start BWC is used, so at most one set_bandwidth
                        // request is added.
                        break;
                    }

                    ipos = ipos + 1;
                }

                // スピード
                ipos = 0;

                // SPEED is looked up as its first occurrence anywhere, with no line-start check.
                ipos = strSetData.IndexOf("SPEED", 0);

                if (ipos >= 0)
                {
                    // 7 is the length of "SPEED" plus the comma and opening quote, so the value
                    // starts right after the opening quote.
                    const int endSearch_Valstr = 7;
                    int value = ipos + endSearch_Valstr;
                    length = strSetData.IndexOf("\n", value) - 2 - value;
                    if (length < 0)
                    {
                        length = strSetData.IndexOf("\"", value) - value;
                    }
                    string strValue = strSetData.Substring(value, length);

                    // 現在の設定から変わった場合のみ設定する
                    string networkSpeed = camNwInfo.GetNetworkSpeed;
                    // The value is compared exactly, as a string, with the camera's current speed.
                    // Only a different value adds the network request. A null camNwInfo throws
                    // here and ends in the command-error catch.
                    if (strValue != networkSpeed)
                    {
                        iCount = iCount + 1;
                        iCGIhttpMethod_tmp.Add((int)DeviceCtrl.eHttpMethod.HttpPost);
                        strCGIName_tmp.Add(string.Format("{0}", "/cgi-bin/network"));
                        strCGIParm_tmp.Add(string.Format("speed={0}", strValue));
                        // A speed change is the only request flagged for a reboot wait, so
                        // UploadSetdata2 waits after sending it.
                        breboot_tmp.Add(true);
                    }
                }

                // When nothing was added, the ref arrays are left as the caller passed them.
                // UploadSetdata2 passes nulls and checks for null before looping.
                if (iCount > 0)
                {
                    // 結果を配列にコピーする
                    iCGIhttpMethod = iCGIhttpMethod_tmp.ToArray();
                    strCGIName = strCGIName_tmp.ToArray();
                    strCGIParm = strCGIParm_tmp.ToArray();
                    breboot = breboot_tmp.ToArray();
                }

                retCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.SUCCESS, DeviceCtrl.SUCCESS);
            }
            catch (AdminConsoleException cae)
            {
                admExpt = cae;
                WriteAppLog(admExpt);

                retCode = admExpt.ErrorCode;
            }
            catch (Exception ex)
            {
                expt = ex;
                WriteAppLog(expt);

                retCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.RET_ERR_COMMAND, DeviceCtrl.RET_ERR_INTERNAL);
            }
            finally
            {
                if (DeviceCtrl.IsSuccess(retCode))
                {
                    strRet = "OK";
                }
                else
                {
                    strRet = "NG";
                }

                TimeSpan span = DateTime.Now - sTime;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}", span.TotalSeconds, strRet));
            }

            return retCode;
        }
        
        /// <summary>
        /// 音声感度
        /// </summary>
        protected override void CreateDeviceValTableAudioSens()
        {
            // Calls the base table builder with nothing added, so audio sensitivity values are the
            // inherited ones.
            base.CreateDeviceValTableAudioSens();
        }
        
        /// <summary>
        /// ＪＰＥＧ画像サイズ
        /// </summary>
        protected override void CreateDeviceValTableJpegResolution()
        {
            // Calls the base table builder with nothing added, so JPEG size values are the
            // inherited ones.
            base.CreateDeviceValTableJpegResolution();
        }

        /// <summary>
        /// ＭＰＥＧ　画像サイズ
        /// </summary>
        protected override void CreateDeviceValTableMpegResolution()
        {
            // Calls the base table builder with nothing added, so MPEG size values are the
            // inherited ones.
            base.CreateDeviceValTableMpegResolution();
        }

        /// <summary>
        /// ＭＰＥＧ　配信優先
        /// </summary>
        protected override void CreateDeviceValTableMpegTransmissionPriority()
        {
            // Compared with the result of ContainsKey, so the table entry is replaced when it
            // exists and added when it does not. Calling this again never throws on a duplicate
            // key.
            const bool is_new = true;
            Dictionary<int, object> id = new Dictionary<int, object>();
            // Each index maps to the same integer, so the value sent equals the selected index: 0
            // or 1.
            id.Add(0, 0); // 0:フレームレート優先
            id.Add(1, 1); // 1:画質優先

            if (is_new == m_DeviceValTable.ContainsKey((int)CamCtrl.eCamParamKinds.CamParmMpegTransmit))
            {
                m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmMpegTransmit] = id;
            }
            else
            {
                m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegTransmit, id);
            }
        }

        /// <summary>
        /// ＭＰＥＧ　フレームレート
        /// </summary>
        /// <remarks></remarks>
        protected override void CreateDeviceValTableMpegFramerate()
        {
            // Same replace-or-add rule as the transmission priority table, so repeated calls just
            // replace the entry.
            const bool is_new = true;
            Dictionary<int, object> id = new Dictionary<int, object>();

            id.Add(0, "1");      // 0:1fps    
            id.Add(1, "3");      // 1:3fps
            id.Add(2, "5");      // 2:5fps    
            // Frame rates are stored as strings so that a non-integer rate such as 7.5 can be held
            // next to whole numbers.
            id.Add(3, "7.5");    // 3:7.5fps
            id.Add(4, "10");     // 4:10fps  
            id.Add(5, "15");     // 5:15fps
            id.Add(6, "20");     // 6:20fps   
            id.Add(7, "30");     // 7:30fps

            if (is_new == m_DeviceValTable.ContainsKey((int)CamCtrl.eCamParamKinds.CamParmMpegFrameRate))
            {
                m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmMpegFrameRate] = id;
            }
            else
            {
                m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegFrameRate, id);
            }
        }

        /// <summary>
        /// ＭＰＥＧ　帯域
        /// </summary>
        protected override void CreateDeviceValTableMpegBandwidth()
        {
            // Calls the base table builder with nothing added, so MPEG bandwidth values are the
            // inherited ones.
            base.CreateDeviceValTableMpegBandwidth();
        }

        /// <summary>
        /// 検出感度
        /// </summary>
        protected override void CreateDeviceValTableVmdDetectSensitive()
        {
            // Calls the base table builder with nothing added, so VMD sensitivity values are the
            // inherited ones.
            base.CreateDeviceValTableVmdDetectSensitive();
        }
        #endregion

        #region "CGIセットテキスト作成"

        /// <summary>
        /// ＭＰＥＧのセットＣＧＩテキスト作成
        /// </summary>
        /// <param name="deviceProperty">デバイスプロパティ</param>
        /// <param name="strCGITexts">CGIパラメータ文字列リスト</param>
        /// <returns>戻りコード</returns>
        protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // The cast throws InvalidCastException if the property is not a PropCamera. The whole
            // MPEG text is skipped unless the RTSP mode item is flagged for upload.
            PropCamera propCam = (PropCamera)deviceProperty;

            // 転送不要な項目ならスキップする
            if (true != propCam.UploadTargetFlag[(int)CamCtrl.eCamParamKinds.CamParmMpegRtspMode])
            {
                // データアップロード不要な項目
                return 0;
            }

            // パラメータ取得
            int rtspMode = (int)propCam.GetValue(CamCtrl.eCamParamKinds.CamParmMpegRtspMode);

            // When RTSP mode is off, the instance name tables are switched to H.264 names before
            // the base builder runs. The switch persists on this instance, and nothing here
            // switches them back.
            if ((int)DeviceCtrl.eOnOff.OnOff_Off == rtspMode)
            {
                this.ChangeToMpegH264CGI();
            }

            // The base builder produces the actual CGI texts, using whatever names are now in the
            // tables.
            int ret = base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);

            return ret;
        }

        /// <summary>
        /// ＭＰＥＧ−２のセットＣＧＩテキスト作成
        /// </summary>
        /// <param name="deviceProperty">デバイスプロパティ</param>
        /// <param name="strCGITexts">CGIパラメータ文字列リスト</param>
        /// <returns>戻りコード</returns>
        protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Same rule as CreateCgiTextMpeg: skipped unless RTSP mode is flagged, and the H.264
            // names are switched in when RTSP mode is off.
            PropCamera propCam = (PropCamera)deviceProperty;

            // 転送不要な項目ならスキップする
            if (true != propCam.UploadTargetFlag[(int)CamCtrl.eCamParamKinds.CamParmMpegRtspMode])
            {
                // データアップロード不要な項目
                return 0;
            }

            // パラメータ取得
            int rtspMode = (int)propCam.GetValue(CamCtrl.eCamParamKinds.CamParmMpegRtspMode);

            if ((int)DeviceCtrl.eOnOff.OnOff_Off == rtspMode)
            {
                this.ChangeToMpegH264CGI();
            }

            // The base MPEG-2 builder adds the texts to the same list the caller passed in.
            int ret = base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);

            return ret;
        }

        /// <summary>
        /// ＪＰＥＧ画像キャプチャーモードのセットＣＧＩテキスト作成
        /// </summary>
        /// <param name="deviceProperty">デバイスプロパティ</param>
        /// <param name="strCGITexts">CGIパラメータ文字列リスト</param>
        /// <returns>戻りコード</returns>
        protected override int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // The method returns 0 both when nothing needs to be sent and after adding texts.
            // Conflicts return an eUpLoadErrorCode value, and HTTP failures throw.
            PropCamera propCam = (PropCamera)deviceProperty;

            bool ret = true;
            int iRet = 0;
            string strCGIParm = string.Empty;
            WebResult webRes = null;

            // 転送不要な項目ならスキップする
            if (true != propCam.UploadTargetFlag[(int)CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode])
            {
                // データアップロード不要な項目
                return 0;
            }
            // A model without this property adds nothing and reports 0, the same as an item not
            // flagged for upload.
            if (true != propCam.IsSupportProperty(propCam.ModelNo, (int)CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode))
            {
                //非サポート情報
                return 0;
            }

            // パラメータ取得
            int jpegResolution = (int)propCam.GetValue(CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode);

            // A non-success status is thrown as AdminConsoleException with that status. This
            // method does not catch it, so it reaches the caller.
            webRes = eq.HttpGet("/cgi-bin/setdata", ProtocolHttp.ResponseTypes.STRING);
            if (!eq.IsSuccess(webRes.StatusCode))
            {
                throw new AdminConsoleException(webRes.StatusCode);
            }

            // 現在の撮像モードを取得し、設定値と同じなら何もしない
            string strTg = "IMAGESELECT,\"";
            // The text after IMAGESELECT," is compared with the wanted mode to skip setting a mode
            // the camera already has.
            string strTmp = this.GetKeywordString(strTg, webRes.ResponseString, true);
            if (!string.IsNullOrEmpty(strTmp))
            {
                string szres;
                // 0 selects "1.3m" and 1 selects "3m". Any other value gives an empty string, and
                // IndexOf of an empty string returns 0, so such a value always takes the early
                // return below whenever strTmp is not empty.
                if (0 == jpegResolution)
                {
                    szres = "1.3m";
                }
                else if (1 == jpegResolution)
                {
                    szres = "3m";
                }
                else
                {
                    szres = string.Empty;
                }

                // The match must be at index 0 and ignores case. Wanting 3m while the camera
                // reports "1.3m" finds "3m" at index 2, so the code goes on.
                if ((0 == strTmp.IndexOf(szres, StringComparison.CurrentCultureIgnoreCase)))
                {
                    return 0;
                }
            }
            // The size-conflict checks run only when switching to mode 1. Each check returns its
            // own error code before any CGI text is added.
            if (1 == jpegResolution)
            {
                // ＳＤ使用設定が[ローカル]、且つ、JPEGサイズが[320×180]のエラー検出

                // SDカード設定の確認
                webRes = eq.HttpGet("/admin/setup_sdcard.html", ProtocolHttp.ResponseTypes.STRING);
                if (!eq.IsSuccess(webRes.StatusCode))
                {
                    throw new AdminConsoleException(webRes.StatusCode);
                }

                // HTMLテキストから目的のキーワードとその値を検索し、取得している
                string strValue = FindKeywordByHtmlText(webRes.ResponseString, "var giUseSd =");

                // A missing keyword returns UPLOAD_READ_ERROR, not an exception.
                ret = !string.IsNullOrEmpty(strValue);
                if (ret == false)
                {
                    return (int)DeviceCtrl.eUpLoadErrorCode.UPLOAD_READ_ERROR;
                }

                // Semicolons and double quotes are stripped before parsing. If parsing fails,
                // TryParse leaves value at 0, which is treated as SD not in use.
                strValue = strValue.Replace(";", string.Empty);
                strValue = strValue.Replace(@"""", string.Empty);
                int value = 0;
                int.TryParse(strValue, out value);

                // SDカード使用設定なら
                if (1 == value)
                {
                    strValue = FindKeywordByHtmlText(webRes.ResponseString, "var gsSdMode =");
                    ret = !string.IsNullOrEmpty(strValue);
                    if (ret == false)
                    {
                        return (int)DeviceCtrl.eUpLoadErrorCode.UPLOAD_READ_ERROR;
                    }
                    // SDカード使用設定のローカルなら
                    if (0 <= strValue.IndexOf("local", StringComparison.CurrentCultureIgnoreCase))
                    {
                        strValue = FindKeywordByHtmlText(webRes.ResponseString, "var sResolution =");
                        ret = !string.IsNullOrEmpty(strValue);
                        if (ret == false)
                        {
                            return (int)DeviceCtrl.eUpLoadErrorCode.UPLOAD_READ_ERROR;
                        }
                        strValue = strValue.Replace(";", string.Empty);
                        strValue = strValue.Replace(@"""", string.Empty);
                        value = 0;
                        int.TryParse(strValue, out value);
                        // A local SD resolution of 320 blocks the change with UPLOAD_320LOCAL.
                        if (320 == value)
                        {
                            //SDローカルサイズ320
                            return (int)DeviceCtrl.eUpLoadErrorCode.UPLOAD_320LOCAL;
                        }
                    }
                }

                // FTP送信画像サイズを確認
                webRes = eq.HttpGet("/admin/setup_tcftp.html", ProtocolHttp.ResponseTypes.STRING);
                // The FTP settings page is checked even when the SD check passed. The checks run
                // in order and the first conflict found is returned.
                if (!eq.IsSuccess(webRes.StatusCode))
                {
                    throw new AdminConsoleException(webRes.StatusCode);
                }

                // HTMLテキストから目的のキーワードとその値を検索し、取得している
                strValue = FindKeywordByHtmlText(webRes.ResponseString, "var iTimerCtr =");
                ret = !string.IsNullOrEmpty(strValue);
                if (ret == false)
                {
                    return (int)DeviceCtrl.eUpLoadErrorCode.UPLOAD_READ_ERROR;
                }

                strValue = strValue.Replace(@";", string.Empty);
                strValue = strValue.Replace(@"""", string.Empty);
                int value2 = 0;
                // value2 keeps the timer-transfer flag apart from the SD value parsed above,
                // though both follow the same strip-and-parse rule.
                int.TryParse(strValue, out value2);

                // 定期画像転送設定が機能「する」なら
                if (1 == value2)
                {
                    strValue = FindKeywordByHtmlText(webRes.ResponseString, "var iResolution =");
                    ret = !string.IsNullOrEmpty(strValue);
                    if (ret == false)
                    {
                        return (int)DeviceCtrl.eUpLoadErrorCode.UPLOAD_READ_ERROR;
                    }

                    strValue = strValue.Replace(";", string.Empty);
                    strValue = strValue.Replace(@"""", string.Empty);
                    value2 = 0;
                    int.TryParse(strValue, out value2);
                    // A periodic FTP transfer at 320 returns UPLOAD_320FTP.
                    if (320 == value2)
                    {
                        //定期画像転送サイズ320
                        return (int)DeviceCtrl.eUpLoadErrorCode.UPLOAD_320FTP;
                    }
                }

                // 連続撮影画像転送画面
                webRes = eq.HttpGet("/cgi-bin/get_alarm", ProtocolHttp.ResponseTypes.STRING);
                // The alarm page is read next. Event-time transfer at 320 also returns
                // UPLOAD_320FTP, so the caller cannot tell the two FTP cases apart by the code.
                if (!eq.IsSuccess(webRes.StatusCode))
                {
                    throw new AdminConsoleException(webRes.StatusCode);
                }
                // HTMLテキストから目的のキーワードとその値を検索し、取得している
                strValue = FindKeywordByHtmlText(webRes.ResponseString, "var iFtpAlarm =");
                ret = !string.IsNullOrEmpty(strValue);
                if (ret == false)
                {
                    return (int)DeviceCtrl.eUpLoadErrorCode.UPLOAD_READ_ERROR;
                }

                strValue = strValue.Replace(";", string.Empty);
                strValue = strValue.Replace(@"""", string.Empty);
                value = 0;
                // Reuses value, reset to 0 first so a failed parse reads as "off".
                int.TryParse(strValue, out value);
                // 連続撮影画像転送設定が機能「する」なら
                if (1 == value)
                {
                    // HTMLテキストから目的のキーワードとその値を検索し、取得している
                    strValue = FindKeywordByHtmlText(webRes.ResponseString, "var sResolution =");
                    ret = !string.IsNullOrEmpty(strValue);
                    if (ret == false)
                    {
                        return (int)DeviceCtrl.eUpLoadErrorCode.UPLOAD_READ_ERROR;
                    }

                    strValue = strValue.Replace(";", string.Empty);
                    strValue = strValue.Replace(@"""", string.Empty);
                    value = 0;
                    int.TryParse(strValue, out value);
                    if (320 == value)
                    {
                        //イベント時画像転送サイズ320
                        return (int)DeviceCtrl.eUpLoadErrorCode.UPLOAD_320FTP;
                    }
                }

                // E-mail設定画面
                webRes = eq.HttpGet("/admin/setup_system.html", ProtocolHttp.ResponseTypes.STRING);
                // The system page is read last, for the mail settings.
                if (!eq.IsSuccess(webRes.StatusCode))
                {
                    throw new AdminConsoleException(webRes.StatusCode);
                }
                // HTMLテキストから目的のキーワードとその値を検索し、取得している
                strValue = FindKeywordByHtmlText(webRes.ResponseString, "var sPriority =");
                ret = !string.IsNullOrEmpty(strValue);
                if (ret == false)
                {
                    return (int)DeviceCtrl.eUpLoadErrorCode.UPLOAD_READ_ERROR;
                }

                strValue = strValue.Replace(";", string.Empty);
                strValue = strValue.Replace(@"""", string.Empty);
                value = 0;
                int.TryParse(strValue, out value);
                // Only a priority value of 1 leads on to the attachment-type check.
                if (1 == value)
                {
                    // HTMLテキストから目的のキーワードとその値を検索し、取得している
                    strValue = FindKeywordByHtmlText(webRes.ResponseString, "var skind =");
                    // An attachment kind containing "jpeg" in any case returns UPLOAD_320MAIL.
                    // This check does not compare any resolution.
                    ret = !string.IsNullOrEmpty(strValue);
                    if (ret == false)
                    {
                        return (int)DeviceCtrl.eUpLoadErrorCode.UPLOAD_READ_ERROR;
                    }

                    // メール添付ファイル形式がJPEGなら
                    if (0 <= strValue.IndexOf("jpeg", StringComparison.CurrentCultureIgnoreCase))
                    {
                        //E-mail添付有りイベント時画像転送サイズ320
                        return (int)DeviceCtrl.eUpLoadErrorCode.UPLOAD_320MAIL;
                    }
                }
            }

            // JPEG画像サイズ
            strCGIParm = string.Empty;
            // The JPEG resolution parameter is always built with value 1 here, whatever mode was
            // chosen, and it is added before the capture-mode text.
            iRet = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegResolution, 1, ref strCGIParm);
            // A parameter-building error is returned as is, and no text is added for this step.
            if ((0 != iRet))
            {
                return iRet;
            }
            else
            {
                CGIText strCGITxt = new CGIText();
                // The first text goes to the SetCfg04 CGI, and the capture-mode text is added
                // after it to the Uploadimage CGI, so the list order is resolution, then mode.
                strCGITxt.CGIName = this.GetCgiName((int)CgiNameIndex.SetCfg04);
                strCGITxt.CGIParm = strCGIParm;
                strCGITexts.Add(strCGITxt);
            }

            // JPEG画像キャプチャー設定
            strCGIParm = string.Empty;
            // The capture mode is sent with the selected value, 0 or 1.
            iRet = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode, jpegResolution, ref strCGIParm);
            if ((0 != iRet))
            {
                return iRet;
            }
            else
            {
                CGIText strCGITxt = new CGIText();
                strCGITxt.CGIName = this.GetCgiName((int)CgiNameIndex.Uploadimage);
                strCGITxt.CGIParm = strCGIParm;
                strCGITexts.Add(strCGITxt);
            }

            // Reached after both texts were added.
            return 0;
        }

        /// <summary>
        /// ＶＭＤエリアのセットＣＧＩテキスト作成
        /// </summary>
        /// <param name="deviceProperty">デバイスプロパティ</param>
        /// <param name="strCGITexts">CGIパラメータ文字列リスト</param>
        /// <returns>戻りコード</returns>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // The whole VMD text is skipped unless the area-enable item is flagged for upload.
            PropCamera propCam = (PropCamera)deviceProperty;

            // 転送不要な項目ならスキップする
            if (true != propCam.UploadTargetFlag[(int)CamCtrl.eCamParamKinds.CamParmVmdAreaEnable])
            {
                // データアップロード不要な項目
                return 0;
            }

            // 有効/無効チェック
            bool ena = (bool)propCam.GetValue(CamCtrl.eCamParamKinds.CamParmVmdAreaEnable);
            // A disabled area setting adds nothing to the list, not even an empty VMD CGI text.
            if (false == ena)
            {
                return 0;
            }

            string cgiParm = null;
            List<string> cgiParms = new List<string>();

            int retCode;
            int length;
            // The maximum item count of the upper-left X item also bounds the state loop below, so
            // both loops cover the same number of areas.
            length = propCam.GetMaximumPropertyItemCount((int)(CamCtrl.eCamParamKinds.CamParmVmdAreaUlx));

            if (true == propCam.IsSupportProperty(propCam.ModelNo, (int)(CamCtrl.eCamParamKinds.CamParmVmdAreaUlx)))
            {
                cgiParm = null;

                if (0 < length)
                {
                    // The CGI numbering is 1-based while GetValue takes a 0-based position. With
                    // length 4, index runs from 1 to 4 and the items read are 0 to 3.
                    for (int index = 1; (index - 1) < length; index++)
                    {
                        AlarmVmdArea vmdArea = (AlarmVmdArea)propCam.GetValue((int)CamCtrl.eCamParamKinds.CamParmVmdAreaUlx, (index - 1));
                        // A null area is skipped. Its number is not reused, so the numbering can
                        // have gaps, for example areas 1, 2 and 4.
                        if (null != vmdArea)
                        {
                            // 不審者検知エリアの左上のx座標
                            retCode = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric, index, vmdArea.PosTopLeft.X, ref cgiParm);
                            // The first failed coordinate returns its code, and the pairs
                            // collected so far are dropped with the local list.
                            if ((0 != retCode))
                            {
                                return retCode;
                            }
                            cgiParms.Add(cgiParm);

                            // 不審者検知エリアの左上のy座標
                            retCode = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric, index, vmdArea.PosTopLeft.Y, ref cgiParm);
                            if ((0 != retCode))
                            {
                                return retCode;
                            }
                            cgiParms.Add(cgiParm);

                            // 不審者検知エリアの右下のx座標
                            retCode = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric, index, vmdArea.PosBottomRight.X, ref cgiParm);
                            if ((0 != retCode))
                            {
                                return retCode;
                            }
                            cgiParms.Add(cgiParm);

                            // 不審者検知エリアの右下のy座標
                            retCode = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric, index, vmdArea.PosBottomRight.Y, ref cgiParm);
                            if ((0 != retCode))
                            {
                                return retCode;
                            }
                            cgiParms.Add(cgiParm);
                        }
                    }
                }
            }

            // The state and sensitivity pairs are added only when the model supports the state
            // item, and they go into the same list as the coordinates.
            if (true == propCam.IsSupportProperty(propCam.ModelNo, (int)(CamCtrl.eCamParamKinds.CamParmVmdState)))
            {
                cgiParm = null;
                // 不審者検知エリア状態
                if (0 < length)
                {
                    for (int index = 0; index < length; index++)
                    {
                        object val = propCam.GetValue((int)CamCtrl.eCamParamKinds.CamParmVmdState, index);
                        if (null != val)
                        {
                            // The bool state is sent as 1 or 0 under the 1-based area number.
                            retCode = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdState, DeviceCtrl.eValueKinds.eValNumeric, (index + 1), ((bool)val) ? 1 : 0, ref cgiParm);
                            if ((0 != retCode))
                            {
                                return retCode;
                            }
                            cgiParms.Add(cgiParm);
                        }
                    }
                }

                // The sensitivity check sits inside the state block, so a model without state
                // support never sends sensitivity. Only item 0 is read.
                if (true == propCam.IsSupportProperty(propCam.ModelNo, (int)(CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive)))
                {
                    object oTmp = propCam.GetValue((int)CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive, 0);
                    if (null != oTmp)
                    {
                        cgiParm = null;
                        // 不審者検知感度
                        retCode = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive, (int)oTmp, ref cgiParm);
                        if ((0 != retCode))
                        {
                            return retCode;
                        }
                        cgiParms.Add(cgiParm);
                    }
                }
            }

            // ＣＧＩテキスト変数へ入力
            CGIText strCGITxt = new CGIText();
            // The text is appended even when no coordinate, state or sensitivity pair was
            // collected. Its parameter string is then whatever CombainCGIParms returns for an
            // empty list.
            strCGITxt.CGIName = GetCgiName((int)CgiNameIndex.SetCfg13);
            strCGITxt.CGIParm = CombainCGIParms(cgiParms);
            strCGITexts.Add(strCGITxt);

            return 0;
        }
        #endregion

        #region "内部処理"
        /// <summary>
        /// MPEGの各データを対応するH.264のコマンド名、パラメータ名へ置き換える
        /// </summary>
        /// <remarks></remarks>
        private void ChangeToMpegH264CGI()
        {
            // Overwrites entries in the inherited CGI name table in place. The SetCfg05 and
            // SetCfg06 slots now hold the H.264 names.
            this.m_CgiNameTable[(int)CgiNameIndex.SetCfg05] = "set_h264";
            this.m_CgiNameTable[(int)CgiNameIndex.SetCfg06] = "set_h264_2";

            // Each format keeps its {0} placeholder, which is filled with the value later. The
            // replacement stays in the instance tables after this call, and nothing in this class
            // restores the original entries.
            this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode2] = "h264_rtsp_mode2={0}";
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
