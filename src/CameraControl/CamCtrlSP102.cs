/*
 * Drives one camera model, reporting Model.SAT102, on top of the inherited CamCtrlNP502
 * controller. It turns SETDATA text into ordered lists of CGI requests, sends them to the camera
 * over HTTP, and moves setup and configuration files to and from the camera over FTP. Each
 * UploadSetdataN method first calls its matching SetdataNParamToUpload builder. The builder fills
 * parallel arrays holding the HTTP method, CGI path, parameter string and, for sets 2 and 3, a
 * reboot flag, and the upload loop walks those arrays by index until the first failed request. The
 * FTP methods fetch the camera's network info when the caller passes none, open the FTP port over
 * HTTP when the camera reports FTP as closed, and close it again in their finally blocks. The
 * remaining overrides reshape inherited state: the upload CGI group sequence, the device value
 * tables, and the CGI and parameter name tables, which an H.264 compression setting rewrites in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcCommon.ExText;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;


namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// カメラ制御 演算クラス
    /// </summary>
    public class CamCtrlSP102 : CamCtrlNP502
    {
        /// <summary>
        /// IMAGE_ADJUST_PARAM置き換えテーブル
        /// </summary>
        private static string[] IMAGE_ADJUST_102_TBL =
            new string[]{ "WHITEBAL", "APERTURE", "SENSITIVITY", "BLC", "ALCELC", "WDR",
                    "SHUTTER", "AGC", "DNR", "CHROMA", "PEDESTAL", "BW,", "BWLEVEL",
                    "BWTIME", "DARKCOMP", "RVOL", "BVOL" };

        /// <summary>
        /// IMAGE_ADJUST_PARAM置き換えテーブル(CGI用)
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_102_TBL =
            new string[]{ "whitebalance", "sharpness", "slowshutter", "blc", "alc_elc", "sd",
                    "shutter", "agc", "dnr", "chroma", "pedestal", "black_white", "black_white_level",
                    "black_white_time", "dark_revise", "rvol", "bvol" };

        /// <summary>
        /// IMAGE_ADJUST_PARAM置き換えテーブル2
        /// </summary>
        private static string[] IMAGE_ADJUST_102_TBL2 =
            new string[] { "CGI_IMAGE_ADJUST_MASKAREA" };
        /// <summary>
        /// IMAGE_ADJUST_PARAM置き換えテーブル2(CGI用)
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_102_TBL2 =
            new string[] { "mask=set&maskarea" };

        /// <summary>
        /// PRIVACYMODE_PARAM置き換えテーブル
        /// </summary>
        private static string[] PRIVACYMODE_102_TBL =
            new string[] { "PRVULX1", "PRVULY1", "PRVBRX1", "PRVBRY1",
                    "PRVULX2", "PRVULY2", "PRVBRX2", "PRVBRY2", "PRVMODE1", "PRVMODE2" };

        /// <summary>
        /// PRIVACYMODE_PARAM置き換えテーブル(CGI用)
        /// </summary>
        private static string[] PRIVACYMODE_PARAM_102_TBL =
            new string[] { "area1_ulx", "area1_uly", "area1_brx", "area1_bry",
                    "area2_ulx", "area2_uly", "area2_brx", "area2_bry", "zone1_display", "zone2_display" };

        /// <summary>
        /// VMDAREA_PARAM置き換えテーブル
        /// </summary>
        private static string[] VMDAREA_102_TBL =
            new string[] { "VMDULX1", "VMDULY1", "VMDBRX1", "VMDBRY1",
                "VMDULX2", "VMDULY2", "VMDBRX2", "VMDBRY2", 
                "VMDULX3", "VMDULY3", "VMDBRX3", "VMDBRY3", 
                "VMDULX4", "VMDULY4", "VMDBRX4", "VMDBRY4", 
                "VMDAREA", "VMDAREA2", "VMDAREA3", "VMDAREA4",
                "VMDSTATUS1", "VMDSTATUS2", "VMDSTATUS3", "VMDSTATUS4", 
                "VMDSENSE", "VMDSENSE2", "VMDSENSE3", "VMDSENSE4", 
                "VMDLIGHTC" };

        /// <summary>
        /// VMDAREA_PARAM置き換えテーブル(CGI用)
        /// </summary>
        private static string[] VMDAREA_PARAM_102_TBL =
            new string[] { 
                "area1_ulx", "area1_uly", "area1_brx", "area1_bry",
                "area2_ulx", "area2_uly", "area2_brx", "area2_bry", 
                "area3_ulx", "area3_uly", "area3_brx", "area3_bry", 
                "area4_ulx", "area4_uly", "area4_brx", "area4_bry", 
                "area1_th", "area2_th", "area3_th", "area4_th",
                "area1_state", "area2_state", "area3_state", "area4_state", 
                "area_sens", "area_sens2", "area_sens3", "area_sens4", 
                "suspend_ld" };

        /// <summary>
        /// セットアップファイルフォルダー
        /// </summary>
        protected string m_SetupFolerName;
        /// <summary>
        /// 新のセットアップファイル名
        /// </summary>
        protected string m_NewSetupFileName;

        /// <summary>
        /// モデル番号（ハード固有／読取専用プロパティ）
        /// </summary>
        public override int ModelNo
        {
            // The model number is the enum value Model.SAT102 cast to int. It does not depend on
            // any instance state.
            get { return (int)Model.SAT102; }
        }

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlSP102()
        {
            //設定ファイル名を設定
            this.m_SetupFolerName = @"C:\";
            // These two values drive UploadFTPInfo. The FTP session changes into m_SetupFolerName,
            // and the local temporary copy is uploaded under m_NewSetupFileName, which is also the
            // name of that temporary file on the PC.
            this.m_NewSetupFileName = "sp306setup.dat";
        }
        #endregion //コンストラクタ

        #region プロパティ
        /// <summary>
        /// 現在のセットアップファイル名取得
        /// </summary>
        public string CurSetupFileName
        {
            // m_CurSetupFileName is not declared in this class, so its value comes from the base
            // class. The two-argument DownloadSetupFile also uses it as the local file name.
            get { return this.m_CurSetupFileName; }
        }
        /// <summary>
        /// セットアップファイルフォルダー取得
        /// </summary>
        public string SetupFolerName
        {
            // Read by UploadFTPInfo as the remote directory passed to ChangeDirectory before the
            // setup file is uploaded.
            get { return this.m_SetupFolerName; }
        }
        /// <summary>
        /// 新のセットアップファイル名取得
        /// </summary>
        public string NewSetupFileName
        {
            // Read by UploadFTPInfo for two things: the temporary file name under the per-camera
            // data folder, and the remote file name of the upload.
            get { return this.m_NewSetupFileName; }
        }
        #endregion //プロパティ

        #region パブリックメソッド
        /// <summary>
        /// カメラからセットアップファイルをダウンロード
        /// </summary>
        /// <param name="ipAddr">カメラのIPアドレス</param>
        /// <param name="strWinSavePath">PCに保存先のパス</param>
        /// <returns>結果コード</returns>
        public override int DownloadSetupFile(IPAddress ipAddr,string strWinSavePath)
        {
            // When no file name is given, the current setup file name is used for the saved copy.
            // Both short overloads forward to the four-argument overload with false as the last
            // argument, so they differ only in where the local name comes from.
            string strWinSaveFileName = this.m_CurSetupFileName;
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }

        /// <summary>
        /// カメラからセットアップファイルをダウンロード
        /// </summary>
        /// <param name="ipAddr">カメラのIPアドレス</param>
        /// <param name="strWinSavePath">PCに保存先のパス</param>
        /// <param name="strWinSaveFileName">ファイル名</param>
        /// <returns>結果コード</returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            // Same forwarding as the shorter overload, except that the caller's file name is used
            // instead of m_CurSetupFileName.
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }

        /// <summary>
        /// 付帯情報１をアップロードする
        /// </summary>
        /// <param name="ipAddr">カメラのIPアドレス</param>
        /// <param name="strSetData">SETDATA文字列</param>
        /// <returns>結果コード</returns>
        public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
        {
            // nRes starts as ERR_DLL_OK but is replaced on every path before the method returns.
            // It ends as the builder's error, a network-class code from a failed request, the
            // exception's code, or the packed DLL-class OK code.
            int nRes = DeviceCtrl.ERR_DLL_OK;
            ProtocolHttp cHttp = null;
            int[] iCGIhttpMethod = null;
            string[] strCGIName = null;
            string[] strCGIParm = null;
            WebResult wr = null;
            AdminConsoleException acEx = null;
            Exception ex = null;

            // befDt is taken before the try block so that the finally block measures the whole
            // call, including the time spent building the CGI list.
            DateTime befDt = DateTime.Now;
            try
            {
                // The builder fills three arrays of equal length, one entry per request, in the
                // order the camera receives them. On success they are never null: when SETDATA
                // holds no known key they are zero-length, so no request is sent and the result is
                // still OK.
                nRes = Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
                if (!DeviceCtrl.IsSuccess(nRes))
                {
                    // Throwing the builder's code sends it through the AdminConsoleException
                    // catch, which logs it and returns it unchanged.
                    throw new AdminConsoleException(nRes);
                }

                string strWebPassword = this.AdminPassword;
                string strWebUserName = this.AdminUserName;
                int nWebPort = this.m_nHttpPortNo;//コンスト化
                // A single ProtocolHttp object, holding the admin credentials and the inherited
                // HTTP port, carries every request of this call.
                cHttp = new ProtocolHttp(ipAddr, nWebPort, strWebUserName, strWebPassword);


                int iCGICnt = strCGIName.Length;
                for (int i = 0; i < iCGICnt; i++)
                {
                    string strURL = null;
                    // A method value of 1 selects POST with the parameter string. Any other value
                    // sends a GET with the parameters after a question mark; for example, name
                    // /cgi-bin/a and parameter b=1 give /cgi-bin/a?b=1. Setdata1ParamToUpload in
                    // this class emits only 1.
                    if (1 == iCGIhttpMethod[i])
                    {
                        int nResultCode = -1;
                        string strResponse = String.Empty;

                        nRes = cHttp.HttpPost(strCGIName[i], String.Empty, strCGIParm[i], ref nResultCode, ref strResponse);
                        if (!cHttp.IsSuccess(nRes))
                        {
                            SharedInstance.AppLog.Write(String.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                cHttp.UriText, strCGIName[i], strCGIParm[i], nResultCode, strResponse, cHttp.LastOsError));
                            // The POST result becomes the detail under the network error class.
                            // The goto leaves the try block, so the finally block still writes the
                            // timing log before END_FUNC returns this code, and the remaining
                            // requests are not sent.
                            nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_NETWORK, nRes);
                            goto END_FUNC;
                        }
                    }
                    else
                    {
                        strURL = String.Format("{0}?{1}", strCGIName[i], strCGIParm[i]);
                        wr = cHttp.HttpGet(strURL, ProtocolHttp.ResponseTypes.Setdata);
                        if (!cHttp.IsSuccess(wr.StatusCode))
                        {
                            SharedInstance.AppLog.Write(String.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                cHttp.UriText, strCGIName[i], strCGIParm[i], wr.StatusCode, wr.ResponseString, cHttp.LastOsError));
                            // For GET, the HTTP status code from the WebResult becomes the detail
                            // of the network-class result.
                            nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_NETWORK, wr.StatusCode);
                            goto END_FUNC;
                        }

                    }
                }

                // This point is reached only when every request in the list succeeded, which
                // includes the case of an empty list.
                nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_DLL, DeviceCtrl.ERR_DETAIL_OK);

            }
            catch (AdminConsoleException acExTemp)
            {
                acEx = acExTemp;
                WriteAppLog(acEx);
                // The exception's own code is returned as is, so an error code from the builder
                // keeps its original class.
                nRes = acEx.ErrorCode;
            }
            catch (Exception exTemp)
            {
                ex = exTemp;
                WriteAppLog(ex);
                // Any other exception raised inside the try block is reported with the network
                // class and the ERR_DETAIL_ARG detail.
                nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_NETWORK, DeviceCtrl.ERR_DETAIL_ARG);
            }
            finally
            {
                //NG時イベントに行かないのでここでログ出力する
                DateTime aftDt = DateTime.Now;
                TimeSpan tsDt = aftDt - befDt;
                string strResult = "";
                if (DeviceCtrl.IsSuccess(nRes))
                {
                    strResult = "OK";
                }
                else
                {
                    strResult = "NG";
                }
                // The elapsed seconds and an OK/NG flag derived from nRes go to debug output only.
                // The finally block runs on every exit, including the goto to END_FUNC.
                Debug.WriteLine(String.Format("【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}", tsDt.TotalSeconds, AcCommon.ConvertIp.ToString( ipAddr.GetAddressBytes() ), strResult));
            }
        END_FUNC:
            return nRes;

        }

        /// <summary>
        /// FTP情報をアップロードする
        /// </summary>
        /// <param name="ipAddr">カメラのIPアドレス</param>
        /// <param name="getsyscfgData">getsyscfg情報 ※なし:null設定</param>
        /// <param name="strFileDataAll">FTP情報１</param>
        /// <param name="camNwInfo">NetworkInfo情報 ※無 null</param>
        /// <returns>結果コード</returns>
        public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            // nRes is replaced at each FTP or port step. After a caught exception it holds the
            // exception's code, and the finally block can still override that code with a
            // port-closing failure.
            int nRes = DeviceCtrl.ERR_DLL_OK;
            ProtocolFtpExt cFTP = null;
            string tempDirName = null;			//FTP情報用テンポラリディレクトリ名
            string tempFileName = null;			//FTP情報用テンポラリファイル名
            int[] nFtpOkErrCode = null;
            FileStream fs = null;

            AdminConsoleException acEx = null;
            Exception ex = null;

            ProtocolHttp cHttp = null;
            String strWebPassword = this.AdminPassword;
            String strWebUserName = this.AdminUserName;
            int  nWebPort = this.m_nHttpPortNo;//コンスト化
            // The HTTP connection is created before the try block so that the finally block can
            // use it to close an FTP port that this call opened.
            cHttp = new ProtocolHttp(ipAddr, nWebPort, strWebUserName, strWebPassword);

            // Starting both paths as empty strings lets the finally block's IsNullOrEmpty test
            // skip file cleanup when an exception occurs before the temporary path is built.
            tempDirName = String.Empty;
            tempFileName = String.Empty;

            bool bFirst = false;
            DateTime befDt = DateTime.Now;
            try
            {
                //ファイルのアップロード
                tempDirName = SharedInstance.DataPath + @"\" + AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes());
                // The temporary folder is per camera: it sits under SharedInstance.DataPath and is
                // named after the IPv4 address string, so uploads to different cameras use
                // different folders.
                if (!System.IO.Directory.Exists(tempDirName))
                {
                    System.IO.Directory.CreateDirectory(tempDirName);
                }

                // The local temporary file uses NewSetupFileName, the same name that the remote
                // copy receives in UploadFile below.
                tempFileName = tempDirName + String.Format(@"\" + NewSetupFileName);
                // The file is written only when it does not exist yet. A file already at that path
                // is uploaded as it stands, and getsyscfgData is then not used. With null data an
                // empty file is created and uploaded. Bytes are written one at a time in array
                // order.
                if (!System.IO.File.Exists(tempFileName))
                {
                    fs = new FileStream(tempFileName, FileMode.Create, FileAccess.ReadWrite);
                    if (null != getsyscfgData)
                    {
                        //getsyscfg情報を書き込む
                        for (int i = 0; i < getsyscfgData.Length; i++)
                        {
                            fs.WriteByte(getsyscfgData[i]);
                        }
                    }
                    // The stream is closed before the upload so that UploadFile can open the
                    // finished file.
                    fs.Close();//ファイルを閉じる  

                }
                //NetworkInfoがなければ取得する
                if ( camNwInfo == null )
                {
                    // bFirst records that this call fetched the network info itself and therefore
                    // owns any port it opens. When the caller passes camNwInfo, this method
                    // neither opens the port nor, in the finally block, closes it.
                    bFirst = true;
                    camNwInfo = new CamNetworkInfo();
                    nRes = camNwInfo.DownloadNetworkInfo(cHttp);

                    if (!DeviceCtrl.IsSuccess(nRes))
                    {
                        // A failed network-info download is wrapped with class 7047. A failed port
                        // opening below uses class 5011, and a failed FTP connect uses class 5009.
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7047, nRes));
                    }
                    if ( !camNwInfo.CanAccessFtp )
                    {
                        // The port is opened through the HTTP connection only when the downloaded
                        // info reports that FTP cannot be accessed.
                        nRes = OpenPort( DeviceCtrl.UriSchemes.Ftp, cHttp, String.Empty);
                        if (!DeviceCtrl.IsSuccess(nRes))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5011, nRes));
                        }
                    }
                }


                //ftp設定変更
                cFTP = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);
                // The FTP session uses the inherited FTP port number and the same admin user name
                // and password as the HTTP requests.
                nRes = cFTP.Connect();
                if (!cFTP.IsSuccess(nRes))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5009, nRes));
                }
                nFtpOkErrCode = new int[]{(int)ProtocolFtpExt.ResponseCodes.FILE_NOT_FOUND};
                // A failed directory change with any reply other than 550 throws with class 5013.
                nRes = cFTP.ChangeDirectory( this.SetupFolerName );
                if (!cFTP.IsSuccess(nRes))
                {
                    //550はディレクトリが無い場合のエラー番号。よって、550エラーの場合は成功とする。
                    if (550 != nRes)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5013, nRes));
                    }
                    cFTP.Disconnect();   // 一度ftpサーバとの接続を切断する 
                }
                //セットアップファイルをアップロードする
                nRes = cFTP.UploadFile(tempFileName, this.NewSetupFileName);
                if (!cFTP.IsSuccess(nRes))
                {
                    SharedInstance.AppLog.Write(String.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}", AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), nRes));
                    cFTP.Disconnect();
                    // On upload failure the FTP port is closed here when FTP was off on the
                    // camera, before the 7046 class is returned.
                    if (!camNwInfo.CanAccessFtp)
                    {
                        ClosePort(DeviceCtrl.UriSchemes.Ftp, cHttp, String.Empty);
                    }
                    // The FTP result becomes the detail under class 7046. The goto skips the
                    // reboot wait, but the finally block still runs and deletes the temporary
                    // file.
                    nRes = DeviceCtrl.MakeDllRetCode(7046, nRes);
                    goto END_FUNC;
                }

                cFTP.Disconnect();

                //再起動待ち
                nRes = WaitForReboot();

                nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_DLL, DeviceCtrl.ERR_DETAIL_OK);

            }
            catch (AdminConsoleException acExTemp)
            {
                acEx = acExTemp;
                WriteAppLog(acEx);
                nRes = acEx.ErrorCode;
            }
            catch (Exception exTemp)
            {
                ex = exTemp;
                WriteAppLog(ex);
                nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_NETWORK, DeviceCtrl.ERR_DETAIL_ARG);
            }
            finally
            {
                // The FTP session is closed here whenever it was created and is still connected,
                // including after an exception thrown after Connect.
                if (null != cFTP)
                {
                    if (true == cFTP.IsConnected)
                    {
                        cFTP.Disconnect();
                    }
                }
                // Only a call that fetched the network info itself closes the port, and only when
                // the inherited port-state flag for FTP says the port is open. A close failure
                // replaces nRes with class 5012, even after a successful upload, because END_FUNC
                // returns nRes after this block.
                if (bFirst)
                {
                    if (null != camNwInfo && !camNwInfo.CanAccessFtp)
                    {
                        //ポートが開かれていれば、閉じる
                        bool portOpenState = m_OpenedPortStateArry[(int)DeviceCtrl.SupportProtocolTypes.Ftp];
                        if (true == portOpenState)
                        {
                            int ret = ClosePort(DeviceCtrl.UriSchemes.Ftp, cHttp, String.Empty);
                            if (!DeviceCtrl.IsSuccess(ret))
                            {
                                nRes = DeviceCtrl.MakeDllRetCode(5012, ret);
                            }
                        }
                    }
                }
                // The folder is deleted only when the temporary file existed and the folder is
                // then empty, as Directory.Delete without the recursive flag needs.
                if (!String.IsNullOrEmpty(tempFileName))
                {
                    if (System.IO.File.Exists(tempFileName) == true)
                    {
                        System.IO.File.Delete(tempFileName);
                        if (System.IO.Directory.Exists(tempDirName) == true && System.IO.Directory.GetFileSystemEntries(tempDirName).Length == 0)
                        {
                            System.IO.Directory.Delete(tempDirName);
                        }
                    }
                }

                //NG時イベントに行かないのでここでログ出力する
                DateTime aftDt = DateTime.Now;
                TimeSpan tsDt = aftDt - befDt;
                string strResult = "";
                if (DeviceCtrl.IsSuccess(nRes))
                {
                    strResult = "OK";
                }
                else
                {
                    strResult = "NG";
                }
                // The timing log is written after the cleanup above, so the OK/NG flag reflects
                // any port-closing failure that replaced nRes.
                Debug.WriteLine(String.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}", tsDt.TotalSeconds, AcCommon.ConvertIp.ToString( ipAddr.GetAddressBytes() ), strResult));
            }
        END_FUNC:
            return nRes;
        }

        /// <summary>
        /// 付帯情報２をアップロードする
        /// </summary>
        /// <param name="ipAddr">カメラのIPアドレス</param>
       /// <param name="strSetData">SETDATA文字列</param>
        /// <param name="camNwInfo">NetworkInfo情報 ※無 null</param>
        /// <returns>結果コード</returns>
        public override int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
            // The request loop matches UploadSetdata1, with a fourth array of reboot flags
            // produced by the builder from the same SETDATA.
            int nRes = DeviceCtrl.ERR_DLL_OK;
            ProtocolHttp cHttp = null;
            int[] iCGIhttpMethod = null;
            string[] strCGIName = null;
            string[] strCGIParm = null;
            WebResult wr = null;
            AdminConsoleException acEx = null;
            Exception ex = null;

            bool[] breboot = null;

            DateTime befDt = DateTime.Now;
            try
            {
                // camNwInfo is passed through so that the builder can leave out a network speed
                // the camera already has. When camNwInfo is null, the speed found in SETDATA is
                // always sent.
                nRes = Setdata2ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm, ref breboot, camNwInfo);
                if (!DeviceCtrl.IsSuccess(nRes))
                {
                    throw new AdminConsoleException(nRes);
                }

                string strWebPassword = this.AdminPassword;
                string strWebUserName = this.AdminUserName;
                int nWebPort = this.m_nHttpPortNo;//コンスト化
                cHttp = new ProtocolHttp(ipAddr, nWebPort, strWebUserName, strWebPassword);


                int iCGICnt = strCGIName.Length;
                for (int i = 0; i < iCGICnt; i++)
                {
                    string strURL = null;
                    if (1 == iCGIhttpMethod[i])
                    {
                        int nResultCode = -1;
                        string strResponse = String.Empty;

                        nRes = cHttp.HttpPost(strCGIName[i], String.Empty, strCGIParm[i], ref nResultCode, ref strResponse);
                        if (!cHttp.IsSuccess(nRes))
                        {
                            SharedInstance.AppLog.Write(String.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                cHttp.UriText, strCGIName[i], strCGIParm[i], nResultCode, strResponse, cHttp.LastOsError));
                            nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_NETWORK, nRes);
                            goto END_FUNC;
                        }
                        // A request flagged for reboot is followed by a wait for the camera to
                        // restart before the next request is sent. In this class's builder, only
                        // the network speed change is flagged.
                        if (breboot[i] == true)
                        { 
                           nRes = WaitForReboot();
                        }
                    }
                    else
                    {
                        strURL = String.Format("{0}?{1}", strCGIName[i], strCGIParm[i]);
                        wr = cHttp.HttpGet(strURL, ProtocolHttp.ResponseTypes.Setdata);
                        if (!cHttp.IsSuccess(wr.StatusCode))
                        {
                            SharedInstance.AppLog.Write(String.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                cHttp.UriText, strCGIName[i], strCGIParm[i], wr.StatusCode, wr.ResponseString, cHttp.LastOsError));
                            nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_NETWORK, wr.StatusCode);
                            goto END_FUNC;
                        }
                        // GET requests use the same reboot flag as POST requests, checked only
                        // after the request succeeded.
                        if (breboot[i] == true)
                        {
                            nRes = WaitForReboot();
                        }

                    }
                }

                // nRes is set to the DLL-class OK code here, after the last request and any reboot
                // wait that followed it.
                nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_DLL, DeviceCtrl.ERR_DETAIL_OK);

            }
            catch (AdminConsoleException acExTemp)
            {
                acEx = acExTemp;
                WriteAppLog(acEx);
                nRes = acEx.ErrorCode;
            }
            catch (Exception exTemp)
            {
                ex = exTemp;
                WriteAppLog(ex);
                nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_NETWORK, DeviceCtrl.ERR_DETAIL_ARG);
            }
            finally
            {
                //NG時イベントに行かないのでここでログ出力する
                DateTime aftDt = DateTime.Now;
                TimeSpan tsDt = aftDt - befDt;
                string strResult = "";
                if (DeviceCtrl.IsSuccess(nRes))
                {
                    strResult = "OK";
                }
                else
                {
                    strResult = "NG";
                }
                Debug.WriteLine(String.Format("【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}", tsDt.TotalSeconds, AcCommon.ConvertIp.ToString( ipAddr.GetAddressBytes() ), strResult));
            }
        END_FUNC:
            return nRes;

        }

        /// <summary>
        /// 付帯情報３をアップロードする
        /// </summary>
        /// <param name="ipAddr">カメラのIPアドレス</param>
        /// <param name="strSetData">SETDATA文字列</param>
        /// <param name="camNwInfo">NetworkInfo情報 ※無 null</param>
        /// <param name="mergeFlg">DEFSET取得したH264Codec数により、H264か判定する情報</param>
        /// <returns>結果コード</returns>
        public override int UploadSetdata3(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo, long mergeFlg)
        {
            int nRes = DeviceCtrl.ERR_DLL_OK;
            ProtocolHttp cHttp = null;
            int[] iCGIhttpMethod = null;
            string[] strCGIName = null;
            string[] strCGIParm = null;
            WebResult wr = null;
            AdminConsoleException acEx = null;
            Exception ex = null;

            bool[] breboot = null;
            DateTime befDt = DateTime.Now;
            try
            {
                // mergeFlg is handed to the builder, which keeps only the H.264 CGI requests
                // produced by the inherited merge step. The loop below sends them exactly as
                // UploadSetdata2 does, with reboot waits where flagged.
                nRes = Setdata3ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm, ref breboot, camNwInfo, mergeFlg);

                if (!DeviceCtrl.IsSuccess(nRes))
                {
                    throw new AdminConsoleException(nRes);
                }

                string strWebPassword = this.AdminPassword;
                string strWebUserName = this.AdminUserName;
                int nWebPort = this.m_nHttpPortNo;//コンスト化
                cHttp = new ProtocolHttp(ipAddr, nWebPort, strWebUserName, strWebPassword);


                int iCGICnt = strCGIName.Length;
                for (int i = 0; i < iCGICnt; i++)
                {
                    string strURL = null;
                    if (1 == iCGIhttpMethod[i])
                    {
                        int nResultCode = -1;
                        string strResponse = String.Empty;

                        nRes = cHttp.HttpPost(strCGIName[i], String.Empty, strCGIParm[i], ref nResultCode, ref strResponse);
                        if (!cHttp.IsSuccess(nRes))
                        {
                            SharedInstance.AppLog.Write(String.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                cHttp.UriText, strCGIName[i], strCGIParm[i], nResultCode, strResponse, cHttp.LastOsError));
                            nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_NETWORK, nRes);
                            goto END_FUNC;
                        }
                        if (breboot[i] == true)
                        {
                            nRes = WaitForReboot();
                        }
                    }
                    else
                    {
                        strURL = String.Format("{0}?{1}", strCGIName[i], strCGIParm[i]);
                        wr = cHttp.HttpGet(strURL, ProtocolHttp.ResponseTypes.Setdata);
                        if (!cHttp.IsSuccess(wr.StatusCode))
                        {
                            SharedInstance.AppLog.Write(String.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                cHttp.UriText, strCGIName[i], strCGIParm[i], wr.StatusCode, wr.ResponseString, cHttp.LastOsError));
                            nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_NETWORK, wr.StatusCode);
                            goto END_FUNC;
                        }
                        if (breboot[i] == true)
                        {
                            nRes = WaitForReboot();
                        }

                    }
                }
                
                nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_DLL, DeviceCtrl.ERR_DETAIL_OK);

            }
            catch (AdminConsoleException acExTemp)
            {
                acEx = acExTemp;
                WriteAppLog(acEx);
                nRes = acEx.ErrorCode;
            }
            catch (Exception exTemp)
            {
                ex = exTemp;
                WriteAppLog(ex);
                nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_NETWORK, DeviceCtrl.ERR_DETAIL_ARG);
            }
            finally
            {
                //NG時イベントに行かないのでここでログ出力する
                DateTime aftDt = DateTime.Now;
                TimeSpan tsDt = aftDt - befDt;
                string strResult = "";
                if (DeviceCtrl.IsSuccess(nRes))
                {
                    strResult = "OK";
                }
                else
                {
                    strResult = "NG";
                }
                Debug.WriteLine(String.Format("【所要時間】付加情報設定3アップロード: {0}秒 IPv4Address:{1} 結果:{2}", tsDt.TotalSeconds, AcCommon.ConvertIp.ToString( ipAddr.GetAddressBytes() ), strResult));
            }

        END_FUNC:
            return nRes;
        }
        #endregion //パブリックメソッド

        #region プロテクトメソッド

        /// <summary>
        /// ファームウェアアップデート中の処理終了待ち処理
        /// </summary>
        /// <param name="iPAddress">接続IPアドレス</param>
        /// <param name="httpPortNo">接続httpポート番号</param>
        /// <param name="userName">ユーザー名</param>
        /// <param name="password">パスワード</param>
        /// <returns>関数評価値</returns>
        protected override int WaitForEndofUpdateFirmware(System.Net.IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            int nRes = DeviceCtrl.ERR_DLL_OK;
            int nUpdateTimer = 60000;

            // The calling thread sleeps a fixed 60000 ms, one minute, before the inherited polling
            // starts, whatever state the camera is in. This sleep does not check the abort flag.
            System.Threading.Thread.Sleep(nUpdateTimer);      //ファームウェア更新処理待ち
            nRes = base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
            return nRes;
        }

        /// <summary>
        /// カメラの再起動　終了まで待ち
        /// </summary>
        /// <returns>関数評価値</returns>
        protected override int WaitForReboot()
        {
            // The loop sleeps one second per pass for 60 passes, so the wait is at least one
            // minute. The CamCtrl.m_IsAbort flag is checked before each sleep. On abort the method
            // returns a DLL-class code with detail 5061 without calling the base wait; otherwise
            // the base class's own reboot wait decides the result.
            int nRes = DeviceCtrl.ERR_DLL_OK;
            //1分間以上指定
            for (int iWaitCount = 0; iWaitCount < 60; iWaitCount++)
            {
                //中断フラグ判定
                if (CamCtrl.m_IsAbort == true)
                {
                    Debug.WriteLine(@"再起動待ち中断(i-PROカメラ:SP102)");
                    nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_DLL, 5061);
                    goto END_FUNC;
                }

                System.Threading.Thread.Sleep(1000);
            }
            nRes = base.WaitForReboot();
        END_FUNC:
            return nRes;
        }


        /// <summary>
        /// カメラ寄りのパラメータ作成用関数テーブルの作成
        /// </summary>
        protected override void CreateCgiParameterNameTable()
        {
            // The name tables come wholly from the base class. ChangeToMpegH264CGI rewrites some
            // of their entries later, when H.264 compression is selected.
            base.CreateCgiParameterNameTable();

        }
        #endregion //プロテクトメソッド

        #region プロテクトメソッド2

        /// <summary>
        /// アップロード順に並べたCGIシーケンスの作成
        /// </summary>
        protected override void CreateUploadCgiSequence()
        {
            //基底クラス処理
            base.CreateUploadCgiSequence();

            //SP102固有の調整

            #region [Mpegグループ]

            //「mpeg」グループは削除して、「mpeg」「mpeg2」のグループはカメラ依存文字列を作成する
            int iGrpKindTableCnt = m_CgiCamGroupKindTable.Count;
            // The count check guards the do-while loop, which would otherwise index an empty list.
            // The loop condition reads Count again on each pass because entries are removed and
            // inserted in place.
            int iGrpCnt = 0;
            if (0 < iGrpKindTableCnt)
            {
                do
                {
                    //削除
                    if (CamCtrl.UploadGroupType.Mpeg == m_CgiCamGroupKindTable[iGrpCnt].GroupType)
                    {
                        // The Mpeg group entry is removed, and a new entry is inserted at the same
                        // index, so the group keeps its place in the upload order. The new group
                        // holds two CGI kinds, CamCgiMpeg then CamCgiMpeg2. Each kind has its own
                        // error class and uses this class's text builder, which is where the H.264
                        // switch happens.
                        m_CgiCamGroupKindTable.Remove(m_CgiCamGroupKindTable[iGrpCnt]);
                        CgiCamInfo[] CgiCamInfoTable = new CgiCamInfo[2];
                        CgiCamInfoTable[0] = new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiMpeg, true, DeviceCtrl.eErrClasses.ErrClsCgiMpeg, new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextMpeg));
                        CgiCamInfoTable[1] = new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiMpeg2, true, DeviceCtrl.eErrClasses.ErrClsCgiMpeg2, new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextMpeg2));

                        m_CgiCamGroupKindTable.Insert(iGrpCnt, new CgiCamGroupKind(CamCtrl.UploadGroupType.Mpeg, CgiCamInfoTable));
                    }
                    iGrpCnt++;
                } while (iGrpCnt < m_CgiCamGroupKindTable.Count);
            }

            #endregion //[Mpegグループ]

            #region [SDカードフォーマットグループ]

            //「SDカードフォーマット」グループは削除
            iGrpKindTableCnt = m_CgiCamGroupKindTable.Count;
            iGrpCnt = 0;
            if (0 < iGrpKindTableCnt)
            {
                do
                {
                    //削除
                    if (CamCtrl.UploadGroupType.SdMemory == m_CgiCamGroupKindTable[iGrpCnt].GroupType)
                    {
                        // The SdMemory group entry found at this index is taken out of the upload
                        // sequence for this model.
                        m_CgiCamGroupKindTable.Remove(m_CgiCamGroupKindTable[iGrpCnt]);
                    }
                    iGrpCnt++;
                } while (iGrpCnt < m_CgiCamGroupKindTable.Count);
            }
            #endregion //[SDカードフォーマットグループ]

        }

        /// <summary>
        /// カメラからFTPサーバー設定情報を取得し、指定されたファイルに保存する
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="strWinSavePath">保存先パス</param>
        /// <param name="strWinSaveFileName">保存先ファイル名</param>
        /// <param name="camNwInfo">NetworkInfo情報 ※無の場合はnull</param>
        /// <returns>関数評価値</returns>
        protected override int GetFTPInfo(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo)
        {
            int nRes = DeviceCtrl.ERR_DLL_OK;
            ProtocolFtpExt cFTP = null;
            LogInfoFtp logInfoFtp = null;
            int[] nFtpOkErrCode = null;

            AdminConsoleException acEx = null;
            Exception ex = null;

            ProtocolHttp cHttp = null;
            String strWebPassword = this.AdminPassword;
            String strWebUserName = this.AdminUserName;
            int nWebPort = this.m_nHttpPortNo;//コンスト化
            cHttp = new ProtocolHttp(ipAddr, nWebPort, strWebUserName, strWebPassword);


            string strLocalPath = null;
            string strFileGet = null;
            bool bFirst = false;
            DateTime befDt = DateTime.Now;
            try
            {
                // The FTP source is described by a LogInfoFtp built from fixed values with
                // UnitTypes.File. The branches below read its DriveName, UnitType, FolderName,
                // FileName and SaveFolderName properties, not the caller's arguments.
                logInfoFtp = new LogInfoFtp(LogInfoFtp.UnitTypes.File, @"C:\", ".", "system.cfg", "C_Drive");

                strLocalPath = strWinSavePath;
                // The local target folder is created when it is missing, so that the download can
                // write into it.
                if (!System.IO.Directory.Exists(strWinSavePath))
                {
                    System.IO.Directory.CreateDirectory(strWinSavePath);
                }

                //NetworkInfoがなければ取得する
                if (camNwInfo == null)
                {
                    // Port ownership works as in UploadFTPInfo: only when camNwInfo is null does
                    // this call fetch the network info, open the FTP port if needed, and later
                    // close it.
                    bFirst = true;
                    camNwInfo = new CamNetworkInfo();
                    nRes = camNwInfo.DownloadNetworkInfo(cHttp);

                    if (!DeviceCtrl.IsSuccess(nRes))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7047, nRes));
                    }
                    if (!camNwInfo.CanAccessFtp)
                    {
                        nRes = OpenPort(DeviceCtrl.UriSchemes.Ftp, cHttp, String.Empty);
                        if (!DeviceCtrl.IsSuccess(nRes))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5011, nRes));
                        }
                    }
                }


                cFTP = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);
                nRes = cFTP.Connect();
                if (!cFTP.IsSuccess(nRes))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5009, nRes));
                }

                nFtpOkErrCode = new int[]{(int)ProtocolFtpExt.ResponseCodes.FILE_NOT_FOUND};

                // The directory change is skipped when DriveName is empty or ".". A failure with
                // any reply other than 550 throws with class 5013.
                if ((!String.IsNullOrEmpty(logInfoFtp.DriveName)) && (@"." != logInfoFtp.DriveName) )
                {
                    nRes = cFTP.ChangeDirectory( logInfoFtp.DriveName );
                    if ( !cFTP.IsSuccess(nRes))
                    {
                        //550はディレクトリが無い場合のエラー番号。よって、550エラーの場合は成功とする。
                        if (550 != nRes)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5013, nRes));
                        }
                        cFTP.Disconnect();   // 一度ftpサーバとの接続を切断する 
                    }
                }

                if (LogInfoFtp.UnitTypes.Folder == logInfoFtp.UnitType)
                {
                    // For a folder unit, the whole remote folder is copied into a subfolder of
                    // strWinSavePath named by SaveFolderName. A result whose detail is 550 is not
                    // treated as an error.
                    nRes = DownloadFtpFolder(cFTP, logInfoFtp.FolderName, System.IO.Path.Combine(strWinSavePath, logInfoFtp.SaveFolderName), nFtpOkErrCode);
                    if ((!DeviceCtrl.IsSuccess(nRes)) && (550 != DeviceCtrl.GetDllErrDetail(nRes)))
                    {
                        throw new AdminConsoleException(nRes);
                    }
                }
                else
                {
                    strFileGet = String.Format(@"{0}", logInfoFtp.FileName);
                    // The caller's name gets a .dat extension; for example, cam01 becomes
                    // cam01.dat, written directly into strWinSavePath.
                    strWinSaveFileName = String.Format(@"{0}.dat", strWinSaveFileName);
                    nRes = cFTP.DownloadFile(strFileGet, System.IO.Path.Combine(strWinSavePath, strWinSaveFileName));
                    // Failures are read with GetDllErrDetail, and a detail of 550, the FTP reply
                    // for a file that is not available, lets the method go on and report OK.
                    if ((!cFTP.IsSuccess(nRes)) && (550 != DeviceCtrl.GetDllErrDetail(nRes)))
                    {
                        throw new AdminConsoleException(nRes);
                    }
                }

                    cFTP.Disconnect();

                nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_DLL, DeviceCtrl.ERR_DETAIL_OK);
                // The value is returned from inside the try block, so it is fixed before the
                // finally block runs. A later change to nRes there, such as class 5012 on a close
                // failure, does not reach the caller on this path. On the catch paths, the final
                // return reports it.
                return nRes;
            }
            catch (AdminConsoleException acExTemp)
            {
                acEx = acExTemp;
                WriteAppLog(acEx);
                nRes = acEx.ErrorCode;
            }
            catch (Exception exTemp)
            {
                ex = exTemp;
                WriteAppLog(ex);
                // Unexpected exceptions here use class 5007 with ERR_DETAIL_ARG, whereas the
                // upload methods use the network class.
                nRes = DeviceCtrl.MakeDllRetCode(5007, DeviceCtrl.ERR_DETAIL_ARG);
            }
            finally
            {
                if (null != cFTP)
                {
                    if (true == cFTP.IsConnected)
                    {
                        cFTP.Disconnect();
                    }
                }
                // As in UploadFTPInfo, the port is closed only by a call that fetched the network
                // info itself and only when the port-state flag is set.
                if (bFirst)
                {
                    if (null != camNwInfo && !camNwInfo.CanAccessFtp)
                    {
                        //ポートが開かれていれば、閉じる
                        bool portOpenState = m_OpenedPortStateArry[(int)DeviceCtrl.SupportProtocolTypes.Ftp];
                        if (true == portOpenState)
                        {
                            int ret = ClosePort(DeviceCtrl.UriSchemes.Ftp, cHttp, String.Empty);
                            if (!DeviceCtrl.IsSuccess(ret))
                            {
                                nRes = DeviceCtrl.MakeDllRetCode(5012, ret);
                            }
                        }

                    }
                }


                //NG時イベントに行かないのでここでログ出力する
                DateTime aftDt = DateTime.Now;
                TimeSpan tsDt = aftDt - befDt;
                string strResult = "";
                if (DeviceCtrl.IsSuccess(nRes))
                {
                    strResult="OK";
                }
                else
                {
                    strResult="NG";
                }
                Debug.WriteLine(String.Format("【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}", tsDt.TotalSeconds, AcCommon.ConvertIp.ToString( ipAddr.GetAddressBytes() ), strResult));
            }
            return nRes;
        }

        /// <summary>
        /// マスク値データの取得取得
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="resData">付帯情報2にマスク値</param>
        /// <returns>関数評価値</returns>
        protected override int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData)
        {
            int nRes = DeviceCtrl.ERR_DLL_OK;
            ProtocolHttp cHttp = null;
            string strWebPassword = this.AdminPassword;
            string strWebUserName = this.AdminUserName;
            int nWebPort = this.m_nHttpPortNo;//コンスト化

            cHttp = new ProtocolHttp(ipAddr, nWebPort, strWebUserName, strWebPassword);


            WebResult resRes = null;
            string strResponseText = null;

            DateTime befDt = DateTime.Now;
            try
            {
                resRes = null;

                // The mask=start query returns page text that holds the current mask in a script
                // variable. A non-success HTTP status throws with class 5007 and the status as
                // detail.
                resRes = cHttp.HttpGet("/cgi-bin/image_adjust?mask=start", ProtocolHttp.ResponseTypes.StdCommand);
                if (!cHttp.IsSuccess(resRes.StatusCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, resRes.StatusCode));
                }
                strResponseText = String.Copy(resRes.ResponseString);


                int iIdx = 0;

                Encoding enc = Encoding.UTF8;
                // The marker "var sMaskArea=" is 14 characters long, so iStart points at the first
                // character of the value, and the value runs up to the next semicolon. For
                // example, "var sMaskArea=0110;" yields 0110.
                iIdx = strResponseText.IndexOf("var sMaskArea=", 0);
                int iStart = iIdx + 14;
                int iEnd = strResponseText.IndexOf(";", iStart);
                string strWork = strResponseText.Substring(iStart, iEnd - iStart);

                // The value is tagged with the same CGI_IMAGE_ADJUST_MASKAREA key that
                // Setdata1ParamToUpload searches for, joined to the value by a comma.
                string strCGIAddQueryParmLoadVal = "CGI_IMAGE_ADJUST_MASKAREA" + "," + strWork;

                byte[] bytesCGIAddDataStrLoadVal = new byte[enc.GetByteCount(strCGIAddQueryParmLoadVal)];
                bytesCGIAddDataStrLoadVal = enc.GetBytes(strCGIAddQueryParmLoadVal);

                //CGIのアドレスのパラメーターをResDataに追加する
                byte[] toAddBucket = new byte[resData.Length + bytesCGIAddDataStrLoadVal.Length];
                // The existing bytes are copied first, and the new UTF-8 bytes are appended
                // directly after them with no separator inserted. A null resData throws a
                // NullReferenceException when its Length is read, which the general catch turns
                // into class 5007.
                for (int i = 0; i < (resData.Length); i++)
                {
                    toAddBucket[i] = resData[i];
                }
                for (int i = 0; i < bytesCGIAddDataStrLoadVal.Length; i++)
                {
                    toAddBucket[resData.Length + i] = bytesCGIAddDataStrLoadVal[i];
                }

                // The ref parameter is replaced by the new, longer array. The array object the
                // caller passed in is not modified.
                resData = toAddBucket;

                nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_DLL, DeviceCtrl.ERR_DETAIL_OK);

            }
            catch (AdminConsoleException acEx)
            {
                WriteAppLog(acEx);
                nRes = acEx.ErrorCode;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                nRes = DeviceCtrl.MakeDllRetCode(5007, DeviceCtrl.ERR_DETAIL_ARG);
            }
            finally
            {
                //NG時イベントに行かないのでここでログ出力する
                DateTime aftDt = DateTime.Now;
                TimeSpan tsDt = aftDt - befDt;
                string strResult = "";
                if (DeviceCtrl.IsSuccess(nRes))
                {
                    strResult = "OK";
                }
                else
                {
                    strResult = "NG";
                }
                Debug.WriteLine(String.Format("【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}", tsDt.TotalSeconds, AcCommon.ConvertIp.ToString( ipAddr.GetAddressBytes() ), strResult));
            }
            return nRes;


        }

        /// <summary>
        /// カメラ部データ取得
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="numData">0</param>
        /// <param name="addData">追加情報</param>
        /// <param name="sizeData">なし？</param>
        /// <param name="resData">0</param>
        /// <returns>関数評価値</returns>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            int nRes = DeviceCtrl.ERR_DLL_OK;
            DateTime befDt = DateTime.Now;
            try
            {
                // No camera-section data is read for this model. All four outputs become null and
                // a DLL-class OK code is returned, so callers get null arrays together with a
                // success code.
                addData = null;
                sizeData = null;
                resData = null;
                numData = null;
                nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_DLL, DeviceCtrl.ERR_DETAIL_OK);
                return nRes;
            }
            catch (AdminConsoleException acEx)
            {
                WriteAppLog(acEx);
                nRes = acEx.ErrorCode;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                nRes = DeviceCtrl.MakeDllRetCode(5007, DeviceCtrl.ERR_DETAIL_ARG);
            }
            finally
            {
                //NG時イベントに行かないのでここでログ出力する
                DateTime aftDt = DateTime.Now;
                TimeSpan tsDt = aftDt - befDt;
                string strResult = "";
                if (DeviceCtrl.IsSuccess(nRes))
                {
                    strResult = "OK";
                }
                else
                {
                    strResult = "NG";
                }
                Debug.WriteLine(String.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}", tsDt.TotalSeconds, AcCommon.ConvertIp.ToString( ipAddr.GetAddressBytes() ), strResult));
            }
            return nRes;
        }

        /// <summary>
        /// SetdataからカメラのCGIリスト作成（1回目の送信分）
        /// </summary>
        /// <param name="strSetData">Setdata</param>
        /// <param name="iCGIhttpMethod">カメラのCGIHTTPメソッドリスト（リターン）</param>
        /// <param name="strCGIName">カメラのCGI名リスト（リターン）</param>
        /// <param name="strCGIParm">カメラのCGIパラメータリスト（リターン）</param>
        /// <returns>結果コード</returns>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            // Every value is read with the same rule. The arithmetic expects lines of the form
            // KEY,"value" followed by a two-character line end, so the value starts two characters
            // after the key, and its length is the next newline index minus two minus the start.
            // For WHITEBAL,"ATW" then \r\n at offset 0, iStart is 10, the newline is at 15, and
            // the length is 15 - 12 = 3, giving ATW.
            int nRes = DeviceCtrl.ERR_DLL_OK;

            List<string> strParmList = new List<string>();

            int iIdx = 0;
            int iStart = 0;
            int iEnd = 0;
            int iNo = 0;

            //リストに登録してから配列に変換する
            List<int> iCGIhttpMethod2 = new List<int>();
            List<string> sgiName2 = new List<string>();
            List<string> strCGIParm2 = new List<string>();

            string sSTR = null;
            string sTMP = null;
            string strAdjustValue = null;
            string strMaskArea = null;
            string strString2 = null;
            string strVmdValue = null;
            string strPrivacyValue = null;

            AdminConsoleException acEx = null;
            Exception ex = null;

            DateTime befDt = DateTime.Now;
            try
            {
                int iCnt = 0;
                // Image-adjust keys are looked up in table order. A match adds name=value using
                // the parameter name at the same index of IMAGE_ADJUST_PARAM_102_TBL, so the two
                // tables must stay equal in length and order.
                for (iCnt = 0; iCnt < IMAGE_ADJUST_102_TBL.Length; iCnt++)
                {
                    iIdx = 0;
                    iStart = 0;
                    iEnd = 0;
                    // "BW," gets its own search because a plain substring BW also begins BWLEVEL,
                    // BWTIME and other keys, and the comma rules those out. A match counts only at
                    // the start of the text or right after a newline. After any other match the
                    // loop steps one character forward and searches again, and it stops when
                    // nothing more is found.
                    if (IMAGE_ADJUST_102_TBL[iCnt] == "BW,")
                    {
                        while (true)
                        {
                            if (iIdx <= strSetData.Length)
                            {
                                iIdx = strSetData.IndexOf(IMAGE_ADJUST_102_TBL[iCnt], iIdx);
                                if (iIdx >= 0)
                                {
                                    //もしSETDATA途中で該当文字列を発見した場合は、先頭にあるかどうかを探す
                                    sTMP = (iIdx == 0) ? "\n" : strSetData.Substring(iIdx - 1, 1);
                                    if (sTMP == "\n")
                                    {
                                        //行頭で見つかれば、「BW」をパラメータ名とする
                                        iStart = iIdx + IMAGE_ADJUST_102_TBL[iCnt].Length + 1;
                                        // iStart, set just above, skips only one character past
                                        // the key because the comma is already part of "BW,". That
                                        // one character is the opening quote. The length then
                                        // follows the shared rule.
                                        iEnd = strSetData.IndexOf("\n", iStart) - (2 + iStart);
                                        if (iEnd < 0)
                                        {
                                            //最後が改行でないとき、ダブルクォーテーションまでを取り出す
                                            iEnd = strSetData.IndexOf("\"", iStart) - iStart;
                                        }
                                        sSTR = strSetData.Substring(iStart, iEnd);

                                        strParmList.Add(String.Format("{0}={1}", IMAGE_ADJUST_PARAM_102_TBL[iCnt], sSTR));
                                        break;
                                    }
                                    iIdx++;
                                    continue;
                                }
                            }
                            break;
                        }

                    }
                    else
                    {
                        // Other keys use their first occurrence anywhere in the text, with no
                        // line-start check.
                        iIdx = strSetData.IndexOf(IMAGE_ADJUST_102_TBL[iCnt], 0);
                        if (iIdx >= 0)
                        {
                            iStart = iIdx + IMAGE_ADJUST_102_TBL[iCnt].Length + 2;
                            iEnd = strSetData.IndexOf("\n", iStart) - (2 + iStart);
                            if (iEnd < 0)
                            {
                                //最後が改行でないとき、ダブルクォーテーションまでを取り出す
                                iEnd = strSetData.IndexOf("\"", iStart) - iStart;
                            }
                            strAdjustValue = strSetData.Substring(iStart, iEnd);

                            strParmList.Add(String.Format("{0}={1}", IMAGE_ADJUST_PARAM_102_TBL[iCnt], strAdjustValue));

                        }
                    }
                }
                // When any image-adjust value was found, three POST requests are queued:
                // get_camdetail with picture=detail, then image_adjust twice with the same
                // combined parameter string. iNo counts queued groups, not requests.
                if (0 < strParmList.Count)
                {
                    iNo++;
                    iCGIhttpMethod2.Add(1);
                    sgiName2.Add(String.Format(@"/cgi-bin/get_camdetail"));
                    strCGIParm2.Add(String.Format(@"picture=detail"));

                    iCGIhttpMethod2.Add(1);
                    sgiName2.Add(String.Format(@"/cgi-bin/image_adjust"));
                    strCGIParm2.Add(CombainCGIParms(strParmList));

                    iCGIhttpMethod2.Add(1);
                    sgiName2.Add(String.Format(@"/cgi-bin/image_adjust"));
                    strCGIParm2.Add(CombainCGIParms(strParmList));

                    // Clearing the list lets the mask, privacy and VMD groups reuse it for their
                    // own parameters.
                    strParmList.Clear();
                }

                for (iCnt = 0; iCnt < IMAGE_ADJUST_102_TBL2.Length; iCnt++)
                {
                    iIdx = 0;
                    iStart = 0;
                    iEnd = 0;

                    if (IMAGE_ADJUST_102_TBL2[iCnt] == "CGI_IMAGE_ADJUST_MASKAREA")
                    {
                        // The mask value in SETDATA is one character per bit, and it is turned
                        // into hexadecimal bytes before sending.
                        iIdx = strSetData.IndexOf(IMAGE_ADJUST_102_TBL2[iCnt], 0);
                        if (iIdx >= 0)
                        {
                            iStart = iIdx + IMAGE_ADJUST_102_TBL2[iCnt].Length + 2;
                            iEnd = strSetData.IndexOf("\n", iStart) - (2 + iStart);
                            if (iEnd < 0)
                            {
                                //最後が改行でないとき、ダブルクォーテーションまでを取り出す
                                iEnd = strSetData.IndexOf("\"", iStart) - iStart;
                            }
                            strMaskArea = strSetData.Substring(iStart, iEnd);

                            StringBuilder sbWork1 = new StringBuilder();
                            int iPos;
                            int iBit;
                            int iShift = 7;
                            int iByteVal = 0;
                            int iDigit = 0;
                            string strDigit = null;
                            // Only a 48-character value is converted. Each run of 8 characters
                            // becomes one byte, with the first character as bit 7, written as two
                            // hex digits, so 48 characters give 6 bytes and 12 hex digits. For a
                            // run of 10000001 the byte is 128 + 1 = 129, written as 81. A
                            // character that is not a digit adds nothing to its byte.
                            if (strMaskArea.Length == 48)
                            {
                                for (iPos = 0; iPos < strMaskArea.Length; )
                                {
                                    iByteVal = 0;
                                    iShift = 7;
                                    for (iBit = 0; iBit < 8; iBit++)
                                    {
                                        strDigit = strMaskArea.Substring(iBit + iPos, 1);
                                        if (true == int.TryParse(strDigit, out iDigit))
                                        {
                                            iByteVal = (iDigit << iShift) + iByteVal;
                                        }
                                        iShift--;
                                    }

                                    // iPos advances by 1 and then by 7, 8 in total, which is the
                                    // width of one run.
                                    iPos = iPos + 1;
                                    sbWork1.Append(String.Format("{0:x2}", iByteVal));
                                    iPos = iPos + 7;
                                }
                            }
                            else
                            {
                                // A value of any other length sends 12 zeros, the same width as a
                                // converted 48-character mask.
                                sbWork1.Append(@"000000000000");
                            }
                            strString2 = sbWork1.ToString();
                            //小文字を大文字に変換する
                            strString2 = strString2.ToUpper();

                            // The parameter name already holds "mask=set&maskarea", so the entry
                            // becomes, for example, mask=set&maskarea=810000000000.
                            strParmList.Add(String.Format("{0}={1}", IMAGE_ADJUST_PARAM_102_TBL2[iCnt], strString2));
                        }
                    }
                    else
                    {
                        iIdx = strSetData.IndexOf(IMAGE_ADJUST_102_TBL2[iCnt], 0);

                        if (iIdx >= 0)
                        {
                            iStart = iIdx + IMAGE_ADJUST_102_TBL2[iCnt].Length + 2;
                            iEnd = strSetData.IndexOf("\n", iStart) - (2 + iStart);
                            if (iEnd < 0)
                            {
                                //最後が改行でないとき、ダブルクォーテーションまでを取り出す
                                iEnd = strSetData.IndexOf("\"", iStart) - iStart;
                            }
                            sTMP = strSetData.Substring(iStart, iEnd);
                            //小文字を大文字に変換する
                            sTMP = sTMP.ToUpper();
                            strParmList.Add(String.Format("{0}={1}", IMAGE_ADJUST_PARAM_102_TBL2[iCnt], sTMP));
                        }
                    }
                }
                // The mask group repeats the image-adjust pattern of get_camdetail followed by two
                // identical image_adjust requests. It is queued after the image-adjust group.
                if (0 < strParmList.Count)
                {
                    iNo++;
                    iCGIhttpMethod2.Add(1);
                    sgiName2.Add(String.Format(@"/cgi-bin/get_camdetail"));
                    strCGIParm2.Add(String.Format(@"picture=detail"));

                    iCGIhttpMethod2.Add(1);
                    sgiName2.Add(String.Format(@"/cgi-bin/image_adjust"));
                    strCGIParm2.Add(CombainCGIParms(strParmList));

                    iCGIhttpMethod2.Add(1);
                    sgiName2.Add(String.Format(@"/cgi-bin/image_adjust"));
                    strCGIParm2.Add(CombainCGIParms(strParmList));

                    strParmList.Clear();
                }

                // Privacy keys follow the shared parsing rule. Each found value is named by the
                // entry at the same index of PRIVACYMODE_PARAM_102_TBL, and all of them go out in
                // one privacymode POST.
                for (iCnt = 0; iCnt < PRIVACYMODE_102_TBL.Length; iCnt++)
                {
                    iIdx = 0;
                    iStart = 0;
                    iEnd = 0;
                    //タグの位置を探す
                    iIdx = strSetData.IndexOf(PRIVACYMODE_102_TBL[iCnt], 0);
                    if (iIdx >= 0)
                    {
                        // As for the other keys, a line with no later newline ends at the next
                        // double quote.
                        iStart = iIdx + PRIVACYMODE_102_TBL[iCnt].Length + 2;
                        iEnd = strSetData.IndexOf("\n", iStart) - (2 + iStart);
                        if (iEnd < 0)
                        {
                            //最後が改行でないとき、ダブルクォーテーションまでを取り出す
                            iEnd = strSetData.IndexOf("\"", iStart) - iStart;
                        }
                        strPrivacyValue = strSetData.Substring(iStart, iEnd);

                        strParmList.Add(String.Format("{0}={1}", PRIVACYMODE_PARAM_102_TBL[iCnt], strPrivacyValue));

                    }
                }
                if (0 < strParmList.Count)
                {
                    iNo++;
                    iCGIhttpMethod2.Add(1);
                    sgiName2.Add(String.Format(@"/cgi-bin/privacymode"));
                    strCGIParm2.Add(CombainCGIParms(strParmList));
                    strParmList.Clear();
                }

                // VMD keys are also matched as plain substrings in table order. All values found
                // are named from VMDAREA_PARAM_102_TBL by index and go out in one set_vmdarea
                // POST.
                for (iCnt = 0; iCnt < VMDAREA_102_TBL.Length; iCnt++)
                {
                    iIdx = 0;
                    iStart = 0;
                    iEnd = 0;
                    //タグの位置を探す
                    iIdx = strSetData.IndexOf(VMDAREA_102_TBL[iCnt], 0);
                    if (iIdx >= 0)
                    {
                        iStart = iIdx + VMDAREA_102_TBL[iCnt].Length + 2;
                        iEnd = strSetData.IndexOf("\n", iStart) - (2 + iStart);
                        if (iEnd < 0)
                        {
                            //最後が改行でないとき、ダブルクォーテーションまでを取り出す
                            iEnd = strSetData.IndexOf("\"", iStart) - iStart;
                        }
                        if (iEnd == 0)
                        {
                            //長さが0の場合は、2文字を固定で取り出す
                            iEnd = 2;
                        }
                        strVmdValue = strSetData.Substring(iStart, iEnd);
                        strParmList.Add(String.Format("{0}={1}", VMDAREA_PARAM_102_TBL[iCnt], strVmdValue));
                    }

                }
                if (0 < strParmList.Count)
                {
                    iNo++;
                    iCGIhttpMethod2.Add(1);
                    sgiName2.Add(String.Format(@"/cgi-bin/set_vmdarea"));
                    strCGIParm2.Add(CombainCGIParms(strParmList));
                    strParmList.Clear();

                }
                // The ref arrays are assigned only after every group is built. If an exception is
                // caught earlier, they keep what the caller passed in, and the error code makes
                // UploadSetdata1 stop before using them.
                if (0 < iNo)
                {
                    iCGIhttpMethod = iCGIhttpMethod2.ToArray();
                    strCGIName = sgiName2.ToArray();
                    strCGIParm = strCGIParm2.ToArray();
                }
                else
                {
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                }

                nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_DLL, DeviceCtrl.ERR_DETAIL_OK);

            }
            catch (AdminConsoleException acExTemp)
            {
                acEx = acExTemp;
                WriteAppLog(acEx);
                nRes = acEx.ErrorCode;
            }
            catch (Exception exTemp)
            {
                ex = exTemp;
                WriteAppLog(ex);
                // A value with neither a later newline nor a closing quote gives a negative
                // length. Substring then throws, and this catch turns the exception into a
                // network-class ERR_DETAIL_ARG code.
                nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_NETWORK, DeviceCtrl.ERR_DETAIL_ARG);
            }
            finally
            {
                //NG時イベントに行かないのでここでログ出力する
                DateTime aftDt = DateTime.Now;
                TimeSpan tsDt = aftDt - befDt;
                string strResult = "";
                if (DeviceCtrl.IsSuccess(nRes))
                {
                    strResult = "OK";
                }
                else
                {
                    strResult = "NG";
                }
                Debug.WriteLine(String.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", tsDt.TotalSeconds, strResult));
            }
            return nRes;
        }

        /// <summary>
        /// SetdataからカメラのCGIリスト作成（2回目の送信分）
        /// </summary>
        /// <param name="strSetData">Setdata</param>
        /// <param name="iCGIhttpMethod">カメラのCGIHTTPメソッドリスト（リターン）</param>
        /// <param name="strCGIName">カメラのCGI名リスト（リターン）</param>
        /// <param name="strCGIParm">カメラのCGIパラメータリスト（リターン）</param>
        /// <param name="breboot">再起動フラグ（リターン）</param>
        /// <param name="camNwInfo">NetworkInfo情報 ※無 null</param>
        /// <returns>結果コード</returns>
        protected override int Setdata2ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo)
        {
            int nRes = DeviceCtrl.ERR_DLL_OK;

            List<string> strParmList = new List<string>();

            int iIdx = 0;
            int iStart = 0;
            int iEnd = 0;
            int iNo = 0;

            //リストに登録してから配列に変換する
            List<int> iCGIhttpMethod2 = new List<int>();
            List<string> sgiName2 = new List<string>();
            List<string> strCGIParm2 = new List<string>();
            List<bool> breboot2 = new List<bool>();

            string strBandwidth = null;
            string sSpeed = null;

            AdminConsoleException acEx = null;
            Exception ex = null;

            DateTime befDt = DateTime.Now;
            try
            {
                //帯域制御の設定（行頭のBWC）
                iIdx = 0;
                while (iIdx <= strSetData.Length)
                {
                    // Only a BWC at the start of a line counts, and only the first such line is
                    // used. A BWC at index 0 is at the start of the text and counts as a line
                    // start.
                    iIdx = strSetData.IndexOf("BWC", iIdx);
                    if (iIdx < 0)
                    {
                        break;
                    }
                    else if (iIdx == 0 || strSetData.Substring(iIdx - 1, 1) == "\n")
                    {
                        // iStart skips the three-character key, its comma and the opening quote.
                        // For BWC,"2048" followed by \r\n at offset 0, iStart is 5, the newline is
                        // at 11, and the length is 11 - 7 = 4, giving 2048.
                        iStart = iIdx + 5;
                        iEnd = strSetData.IndexOf("\n", iStart) - (iStart + 2);
                        if (iEnd < 0)
                        {
                            //最後が改行でないとき、ダブルクォーテーションまでを取り出す
                            iEnd = strSetData.IndexOf("\"", iStart) - iStart;
                        }
                        strBandwidth = strSetData.Substring(iStart, iEnd);
                        iNo++;

                        iCGIhttpMethod2.Add(1);
                        // The bandwidth request is queued first and is never flagged for reboot.
                        sgiName2.Add(String.Format(@"/cgi-bin/set_bandwidth"));
                        strCGIParm2.Add(String.Format("bandwidth={0}", strBandwidth));
                        breboot2.Add(false);
                        break;

                    }
                    // Stepping one character past a match that is not at a line start stops the
                    // same position from being found again.
                    iIdx++;
                }

                //ネットワークスピードの設定
                iIdx = 0;
                iIdx = strSetData.IndexOf("SPEED", 0);
                if (iIdx >= 0)
                {
                    // SPEED is taken from its first occurrence anywhere in the text. Adding 7
                    // skips the five-character key, its comma and the opening quote.
                    iStart = iIdx + 7;

                    iEnd = strSetData.IndexOf("\n", iStart) - (2 + iStart);
                    if (iEnd < 0)
                    {
                        //最後が改行でないとき、ダブルクォーテーションまでを取り出す
                        iEnd = strSetData.IndexOf("\"", iStart) - iStart;
                    }
                    sSpeed = strSetData.Substring(iStart, iEnd);

                    // When camNwInfo is null the current speed is unknown, so the speed is sent.
                    if (null == camNwInfo || sSpeed != camNwInfo.GetNetworkSpeed)//取得済みのスピードと違っていたら
                    {
                        iNo++;

                        iCGIhttpMethod2.Add(1);
                        sgiName2.Add(String.Format(@"/cgi-bin/network"));
                        strCGIParm2.Add(String.Format("speed={0}", sSpeed));
                        // Only the speed change is flagged, so UploadSetdata2 waits for a camera
                        // restart after sending it. Because it is queued after the bandwidth
                        // request, that wait comes last.
                        breboot2.Add(true);
                    }
                }

                //あれば配列に入れ込む
                if (0 < iNo)
                {
                    // iNo is 0, 1 or 2 here. With no match, empty arrays are returned, so the
                    // upload loop sends nothing and still reports success.
                    iCGIhttpMethod = iCGIhttpMethod2.ToArray();
                    strCGIName = sgiName2.ToArray();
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

                nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_DLL, DeviceCtrl.ERR_DETAIL_OK);

            }
            catch (AdminConsoleException acExTemp)
            {
                acEx = acExTemp;
                WriteAppLog(acEx);
                nRes = acEx.ErrorCode;
            }
            catch (Exception exTemp)
            {
                ex = exTemp;
                WriteAppLog(ex);
                nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_NETWORK, DeviceCtrl.ERR_DETAIL_ARG);
            }
            finally
            {
                //NG時イベントに行かないのでここでログ出力する
                DateTime aftDt = DateTime.Now;
                TimeSpan tsDt = aftDt - befDt;
                string strResult = "";
                if (DeviceCtrl.IsSuccess(nRes))
                {
                    strResult = "OK";
                }
                else
                {
                    strResult = "NG";
                }
                Debug.WriteLine(String.Format("【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}", tsDt.TotalSeconds, strResult));

            }

            return nRes;
        }


        /// <summary>
        /// SetdataからカメラのCGIリスト作成（3回目の送信分）
        /// </summary>
        /// <param name="strSetData">Setdata</param>
        /// <param name="iCGIhttpMethod">カメラのCGIHTTPメソッドリスト（リターン）</param>
        /// <param name="strCGIName">カメラのCGI名リスト（リターン）</param>
        /// <param name="strCGIParm">カメラのCGIパラメータリスト（リターン）</param>
        /// <param name="breboot">再起動フラグ（リターン）</param>
        /// <param name="camNwInfo">NetworkInfo情報 ※無 null</param>
        /// <param name="mergeFlg">DEFSET取得したH264Codec数により、H264か判定する情報</param>
        /// <returns>結果コード</returns>
        protected override int Setdata3ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo, long mergeFlg)
        {
            int nRes = DeviceCtrl.ERR_DLL_OK;

            List<string> strParmList = new List<string>();

            AdminConsoleException acEx = null;
            Exception ex = null;

            //リストに登録してから配列に変換する
            List<int> iCGIhttpMethod2 = new List<int>();
            List<string> sgiName2 = new List<string>();
            List<string> strCGIParm2 = new List<string>();
            List<bool> breboot2 = new List<bool>();

            List<int> iCGIhttpMethod3 = new List<int>();

            List<string> sgiName1 = new List<string>();
            List<string> strCGIParm1 = new List<string>();
            List<bool> breboot1 = new List<bool>();

            DateTime befDt = DateTime.Now;
            try
            {
                // The inherited merge step fills these lists from SETDATA and mergeFlg. Its method
                // list goes into iCGIhttpMethod2, while names, parameters and reboot flags go into
                // the lists ending in 1. Only a positive return value lets the filtering below
                // run; otherwise empty arrays are returned.
                int SetdataParamRet = Setdata3ParamMergeFlgToUpload(strSetData, iCGIhttpMethod2, sgiName1, strCGIParm1, breboot1, mergeFlg);

                //H.264のCGIが有ったら送信する
                if (0 < SetdataParamRet)
                {
                    for (int i = 0; i < sgiName1.Count; i++)
                    {
                        // Only requests to /cgi-bin/set_h264 and /cgi-bin/set_h264_2 are kept, in
                        // their original order, each with the method, parameters and reboot flag
                        // from the same index. Every other request from the merge step is dropped,
                        // and when none match the arrays are empty.
                        if (sgiName1[i].ToString() == "/cgi-bin/set_h264" || sgiName1[i].ToString() == "/cgi-bin/set_h264_2")
                        {
                            iCGIhttpMethod3.Add(iCGIhttpMethod2[i]);
                            sgiName2.Add(sgiName1[i]);
                            strCGIParm2.Add(strCGIParm1[i]);
                            breboot2.Add(breboot1[i]);

                        }
                    }
                    iCGIhttpMethod = iCGIhttpMethod3.ToArray();
                    strCGIName = sgiName2.ToArray();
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

                nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_DLL, DeviceCtrl.ERR_DETAIL_OK);

            }
            catch (AdminConsoleException acExTemp)
            {
                acEx = acExTemp;
                WriteAppLog(acEx);
                nRes = acEx.ErrorCode;
            }
            catch (Exception exTemp)
            {
                ex = exTemp;
                WriteAppLog(ex);
                nRes = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_CODECLS_NETWORK, DeviceCtrl.ERR_DETAIL_ARG);
            }
            finally
            {
                //NG時イベントに行かないのでここでログ出力する
                DateTime aftDt = DateTime.Now;
                TimeSpan tsDt = aftDt - befDt;
                string strResult = "";
                if (DeviceCtrl.IsSuccess(nRes))
                {
                    strResult = "OK";
                }
                else
                {
                    strResult = "NG";
                }
                Debug.WriteLine(String.Format("【所要時間】付加情報設定3パラメータ設定: {0}秒 結果:{1}", tsDt.TotalSeconds, strResult));
            }
            return nRes;

        }

        /// <summary>
        /// 音声入力レベルパラメータ作成
        /// </summary>
        protected override void CreateDeviceValTableAudioSens()
        {
            // The inherited table is used unchanged for this model.
            base.CreateDeviceValTableAudioSens();
        }

        /// <summary>
        /// JPEG画像サイズパラメータ作成
        /// </summary>
        protected override void CreateDeviceValTableJpegResolution()
        {
            base.CreateDeviceValTableJpegResolution();
        }

        /// <summary>
        /// MPEG画像サイズパラメータ作成
        /// </summary>
        protected override void CreateDeviceValTableMpegResolution()
        {
            base.CreateDeviceValTableMpegResolution();
        }

        /// <summary>
        /// MPEG送信パラメータ作成
        /// </summary>
        protected override void CreateDeviceValTableMpegTransmissionPriority()
        {
            //パラメータ設定値テーブル用Dictionaryオブジェクト作成
            Dictionary<int, object> deviceValTable = new Dictionary<int, object>();

            //パラメータ設定値テーブル作成
            deviceValTable.Add(0, (int)0);  //Frame
            // Keys are option indexes and values are the numbers sent to the camera: index 0 sends
            // 0 and index 1 sends 1.
            deviceValTable.Add(1, (int)1);  //Quality
            //パラメータ設定値テーブル追加
            if (true == this.m_DeviceValTable.ContainsKey(CamCtrl.eDeviceParamKinds.DeviceParmMpegTransmit))
            {
                // A table already stored under this kind, such as one built by the base class, is
                // replaced, not merged.
                this.m_DeviceValTable[CamCtrl.eDeviceParamKinds.DeviceParmMpegTransmit] = deviceValTable;
            }
            else
            {
                this.m_DeviceValTable.Add(CamCtrl.eDeviceParamKinds.DeviceParmMpegTransmit, deviceValTable);
            }

        }

        /// <summary>
        /// MPEG送信ビットレートパラメータ作成
        /// </summary>
        protected override void CreateDeviceValTableMpegFramerate()
        {
            //パラメータ設定値テーブル作成
            Dictionary<int, object> deviceValTable = new Dictionary<int, object>();

            //パラメータ設定値テーブル作成
            deviceValTable.Add(0, "1");
            deviceValTable.Add(1, "3");
            deviceValTable.Add(2, "5");
            // The eight options, indexes 0 to 7, map to the strings sent to the camera. Index 3
            // sends "7.5", which an integer value could not hold.
            deviceValTable.Add(3, "7.5");
            deviceValTable.Add(4, "10");
            deviceValTable.Add(5, "15");
            deviceValTable.Add(6, "20");
            deviceValTable.Add(7, "30");

            //パラメータ設定値テーブル追加
            if (true == this.m_DeviceValTable.ContainsKey(CamCtrl.eDeviceParamKinds.DeviceParmMpegFramerate))
            {
                // The table is stored under DeviceParmMpegFramerate and replaces any existing
                // table for that kind.
                this.m_DeviceValTable[CamCtrl.eDeviceParamKinds.DeviceParmMpegFramerate] = deviceValTable;
            }
            else
            {
                this.m_DeviceValTable.Add(CamCtrl.eDeviceParamKinds.DeviceParmMpegFramerate, deviceValTable);
            }

        }


        /// <summary>
        /// MPEG送信画質パラメータ作成
        /// </summary>
        protected override void CreateDeviceValTableMpegBandwidth()
        {
            // The inherited table is used unchanged for this model.
            base.CreateDeviceValTableMpegBandwidth();
        }

        /// <summary>
        /// 動体検知感度パラメータ作成
        /// </summary>
        protected override void CreateDeviceValTableVmdDetectSensitive()
        {
            base.CreateDeviceValTableVmdDetectSensitive();
        }

        #endregion //プロテクトメソッド2

        #region プロテクトメソッド3

        /// <summary>
        /// MPEG-4CGIパラメータ文字作成
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts"></param>
        /// <returns></returns>
        protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // The cast throws InvalidCastException when deviceProperty is not a PropCamera. The
            // cast result is not used further.
            Lorvolin.Bus.AdminConsole.AcDocument.PropCamera propCamera = (Lorvolin.Bus.AdminConsole.AcDocument.PropCamera)deviceProperty;
        
            // Nothing is added, and OK is returned, when the compression setting is not marked for
            // upload.
            if (false == deviceProperty.UploadTargetFlag[(int)Lorvolin.Bus.AdminConsole.AcDocument.PropCamera.PropFuncs.PropIndexMpegCompression])
            {
                return DeviceCtrl.ERR_DLL_OK;
            }

            int _compMode = (int)deviceProperty.GetValue((int)Lorvolin.Bus.AdminConsole.AcDocument.PropCamera.PropFuncs.PropIndexMpegCompression);

            // With H.264 selected, the shared CGI and parameter name tables are rewritten before
            // the base class builds the text, so its output uses the H.264 names. The rewritten
            // entries stay in the tables for later text creation on this instance.
            if (( ( int) Lorvolin.Bus.AdminConsole.AcDocument.SADeviceProperty.eMpegCompressionMode.enumH264 ) == _compMode  )
            {
                ChangeToMpegH264CGI();
            }
            return base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);
        
        }
        
        /// <summary>
        /// MPEG2-CGIパラメータ文字作成
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts"></param>
        /// <returns></returns>
        protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            Lorvolin.Bus.AdminConsole.AcDocument.PropCamera propCamera = (Lorvolin.Bus.AdminConsole.AcDocument.PropCamera)deviceProperty;

            if (false == deviceProperty.UploadTargetFlag[(int)Lorvolin.Bus.AdminConsole.AcDocument.PropCamera.PropFuncs.PropIndexMpegCompression])
            {
                return DeviceCtrl.ERR_DLL_OK;
            }
            int _compMode = (int)deviceProperty.GetValue((int)Lorvolin.Bus.AdminConsole.AcDocument.PropCamera.PropFuncs.PropIndexMpegCompression);

            // This is the same switch as in CreateCgiTextMpeg. Whichever of the two runs first
            // with H.264 rewrites the tables that both of them use.
            if (( ( int) Lorvolin.Bus.AdminConsole.AcDocument.SADeviceProperty.eMpegCompressionMode.enumH264 ) == _compMode  )
            {
                ChangeToMpegH264CGI();
            }
            return base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);
        
        }

        /// <summary>
        /// JPEG画像取込みモード文字作成
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts"></param>
        /// <returns></returns>
        protected override int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            string htmlText = null;

            Lorvolin.Bus.AdminConsole.AcDocument.PropCamera propCamera = (Lorvolin.Bus.AdminConsole.AcDocument.PropCamera)deviceProperty;
 
            // No text is produced unless the JPEG resolution is marked for upload and supported
            // for this camera's model number.
            if (false == deviceProperty.UploadTargetFlag[(int)PropCamera.PropFuncs.PropIndexJpegResolution])
            {
                return DeviceCtrl.ERR_DLL_OK;
            }
            if (!propCamera.IsSupportProperty( propCamera.ModelNo, (int)PropCamera.PropFuncs.PropIndexJpegResolution ))
            {
                return DeviceCtrl.ERR_DLL_OK;
            }

            //画像パラメータを取得する
            int resol = (int)deviceProperty.GetValue((int)PropCamera.PropFuncs.PropIndexJpegResolution);

            WebResult wr;

            // The inherited m_cHttp connection is used for every query in this method, so it has
            // to be set up before this builder is called.
            ProtocolHttp cHttp = m_cHttp;

            //CGIコマンド送信
            wr = cHttp.HttpGet("/cgi-bin/setdata", ProtocolHttp.ResponseTypes.Setdata);
            // A non-success status on the setdata read throws with the raw HTTP status code, not a
            // packed DLL code.
            if (!cHttp.IsSuccess(wr.StatusCode))
            {
                throw new AdminConsoleException(wr.StatusCode);
            }

            htmlText = wr.ResponseString;
            
            //撮影サイズ値が一致したらHTMLページ問い合わせをしない
            String searchKey = "IMAGESELECT,\"";
            
            // The current IMAGESELECT value is looked up in the SETDATA text. When it is missing
            // or empty, the prefix test is skipped and the other checks continue.
            String imageSelect = GetKeywordString(searchKey, htmlText, true);

            if (!String.IsNullOrEmpty(imageSelect))
            {
                String strWork;
                strWork = String.Empty;

                // Only 640 and 1280 have a capture-size prefix, 1.3m and 3m respectively.
                switch ((PropCamera.JpegResolution)resol)
                {
                    case  PropCamera.JpegResolution.Horizontal640:
                        strWork = @"1.3m";
                        break;
                    case PropCamera.JpegResolution.Horizontal1280:
                        strWork = @"3m";
                        break;
                    default:
                        break;
                }

                //先頭一致で判定する
                if (0 == imageSelect.IndexOf(strWork, StringComparison.CurrentCultureIgnoreCase))
                {
                    // The prefix has to be at position 0, ignoring case. With 1280 selected, a
                    // current value of 1.3M has 3m at index 2, so it does not match. For any other
                    // resolution strWork stays empty, and IndexOf of an empty string returns 0, so
                    // any non-empty current value ends the method here with OK.
                    return DeviceCtrl.ERR_DLL_OK;
                }
            }
            
            //1280設定時は他機能の設定をチェックする
            if (PropCamera.JpegResolution.Horizontal1280 == (PropCamera.JpegResolution)resol)
            {
                // With 1280 selected, four more camera pages are checked. If any page's conditions
                // match, the method returns 17 and adds no CGI text; a missing keyword returns 16.
                // A page request with a non-success status throws with that status.
                String strDrivePath;
                String resDefaultPriority;

                WebResult wrSdSetup = null;
                WebResult wrJpeg = null;
                WebResult wrPublic = null;
                WebResult wrSys = null;

                ProtocolHttp cHttpSd = m_cHttp;

                //SDカード設定情報
                wrSdSetup = cHttpSd.HttpGet("/admin/setup_sdcard.html", ProtocolHttp.ResponseTypes.StdCommand);
                if (!cHttpSd.IsSuccess(wrSdSetup.StatusCode))
                {
                    throw new AdminConsoleException(wrSdSetup.StatusCode);
                }
                // On the SD card page, giUseSd equal to 1, a gsSdMode containing local, and an
                // sResolution of 320 together give 17. Semicolons and double quotes are stripped
                // before parsing, and a value that does not parse counts as 0.
                strDrivePath = FindKeywordByHtmlText(wrSdSetup.ResponseString, "var giUseSd =");
                if (String.IsNullOrEmpty(strDrivePath))
                {
                    return 16;
                }

                //「;」と「"」を取り除く
                strDrivePath = strDrivePath.Replace(";", String.Empty);
                strDrivePath = strDrivePath.Replace("\"", String.Empty);
                int val = 0;
                int.TryParse(strDrivePath, out val);
                if (1 == val)
                {
                    strDrivePath = FindKeywordByHtmlText(wrSdSetup.ResponseString, "var gsSdMode =");
                    if (String.IsNullOrEmpty(strDrivePath))
                    {
                        return 16;
                    }

                    if (0 <= strDrivePath.IndexOf("local", StringComparison.CurrentCultureIgnoreCase))
                    {
                        strDrivePath = FindKeywordByHtmlText(wrSdSetup.ResponseString, "var sResolution =");
                        if (String.IsNullOrEmpty(strDrivePath))
                        {
                            return 16;
                        }
                        //「;」と「"」を取り除く
                        strDrivePath = strDrivePath.Replace(";", String.Empty);
                        strDrivePath = strDrivePath.Replace("\"", String.Empty);
                        val = 0;
                        int.TryParse(strDrivePath, out val);
                        if (320 == val)
                        {
                            return 17;
                        }
                    }
                }

                //共通FTP設定情報
                wrJpeg = cHttpSd.HttpGet("/admin/setup_tcftp.html", ProtocolHttp.ResponseTypes.StdCommand);
                if (!cHttpSd.IsSuccess(wrJpeg.StatusCode))
                {
                    throw new AdminConsoleException(wrJpeg.StatusCode);
                }
                // On the timer FTP page, iTimerCtr equal to 1 together with an iResolution of 320
                // gives 17.
                strDrivePath = FindKeywordByHtmlText(wrJpeg.ResponseString, "var iTimerCtr =");
                if (String.IsNullOrEmpty(strDrivePath))
                {
                    return 16;
                }

                //「;」と「"」を取り除く
                strDrivePath = strDrivePath.Replace(";", String.Empty);
                strDrivePath = strDrivePath.Replace("\"", String.Empty);
                val = 0;
                int.TryParse(strDrivePath, out val);
                if (1 == val)
                {
                    strDrivePath = FindKeywordByHtmlText(wrJpeg.ResponseString, "var iResolution =");
                    if (String.IsNullOrEmpty(strDrivePath))
                    {
                        return 16;
                    }
                    //「;」と「"」を取り除く
                    strDrivePath = strDrivePath.Replace(";", String.Empty);
                    strDrivePath = strDrivePath.Replace("\"", String.Empty);
                    val = 0;
                    int.TryParse(strDrivePath, out val);
                    if (320 == val)
                    {
                        return 17;
                    }
                }
                
                //SD画像FTP送信設定情報
                wrPublic = cHttpSd.HttpGet("/cgi-bin/get_alarm", ProtocolHttp.ResponseTypes.StdCommand);
                if (!cHttpSd.IsSuccess(wrPublic.StatusCode))
                {
                    throw new AdminConsoleException(wrPublic.StatusCode);
                }
                // On the alarm settings, iFtpAlarm equal to 1 together with an sResolution of 320
                // gives 17.
                strDrivePath = FindKeywordByHtmlText(wrPublic.ResponseString, "var iFtpAlarm =");
                if (String.IsNullOrEmpty(strDrivePath))
                {
                    return 16;
                }

                //「;」と「"」を取り除く
                strDrivePath = strDrivePath.Replace(";", String.Empty);
                strDrivePath = strDrivePath.Replace("\"", String.Empty);
                val = 0;
                int.TryParse(strDrivePath, out val);
                if (1 == val)
                {
                    strDrivePath = FindKeywordByHtmlText(wrPublic.ResponseString, "var sResolution =");
                    if (String.IsNullOrEmpty(strDrivePath))
                    {
                        return 16;
                    }
                    strDrivePath = strDrivePath.Replace(";", String.Empty);	//「;」と「"」を取り除く
                    strDrivePath = strDrivePath.Replace("\"", String.Empty);
                    val = 0;
                    int.TryParse(strDrivePath, out val);
                    if (320 == val)
                    {
                        return 17;
                    }
                }
                //SD画像FTP送信時のファイル保存優先設定情報
                wrSys = cHttpSd.HttpGet("/admin/setup_system.html", ProtocolHttp.ResponseTypes.StdCommand);
                if (!cHttpSd.IsSuccess(wrSys.StatusCode))
                {
                    throw new AdminConsoleException(wrSys.StatusCode);
                }
                // On the system page, sPriority equal to 1 together with an skind value containing
                // jpeg, ignoring case, gives 17. skind is searched as found, without stripping.
                resDefaultPriority = FindKeywordByHtmlText(wrSys.ResponseString, "var sPriority =");
                if (String.IsNullOrEmpty(resDefaultPriority))
                {
                    return 16;
                }

                //「;」と「"」を取り除く
                resDefaultPriority = resDefaultPriority.Replace(";", String.Empty);
                resDefaultPriority = resDefaultPriority.Replace("\"", String.Empty);
                val = 0;
                int.TryParse(resDefaultPriority, out val);
                if (1 == val)
                {
                    strDrivePath = FindKeywordByHtmlText(wrSys.ResponseString, "var skind =");
                    if (String.IsNullOrEmpty(strDrivePath))
                    {
                        return 16;
                    }
                    if (0 <= strDrivePath.IndexOf("jpeg", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return 17;
                    }
                }
            }
            string strCGIParm = String.Empty;
            // Two CGI texts are queued, size first: CamCgiImgSize with the fixed value 1 for the
            // JPEG-resolution parameter, then CamCgiImgSelect with the selected resolution. If
            // CreateCGIParm returns an error, that code is returned before the matching text is
            // added.
            int iRes = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegResolution, 1, ref strCGIParm);
            if (DeviceCtrl.ERR_DLL_OK != iRes)
            {
                return iRes;
            }
            CGIText work1 = new CGIText();
            work1.CGIName = GetCgiName((int)CGIKindsNP502.CamCgiImgSize);
            work1.CGIParm = strCGIParm;
            strCGITexts.Add(work1);

            strCGIParm = String.Empty;
            iRes = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode, resol, ref strCGIParm);
            if (DeviceCtrl.ERR_DLL_OK != iRes)
            {
                return iRes;
            }
            CGIText work = new CGIText();
            work.CGIName = GetCgiName((int)CGIKindsNP502.CamCgiImgSelect);
            work.CGIParm = String.Copy(strCGIParm);
            strCGITexts.Add(work);

            return DeviceCtrl.ERR_DLL_OK;
        }


        /// <summary>
        /// 動体検知感度パラメータ文字作成
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts"></param>
        /// <returns></returns>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            Lorvolin.Bus.AdminConsole.AcDocument.PropCamera propCamera = (Lorvolin.Bus.AdminConsole.AcDocument.PropCamera)deviceProperty;
        
            // Nothing is produced unless the action-area setting is marked for upload and its
            // value is true.
            if (false == deviceProperty.UploadTargetFlag[(int)Lorvolin.Bus.AdminConsole.AcDocument.PropCamera.PropFuncs.PropIndexVmdActionArea])
            {
                return DeviceCtrl.ERR_DLL_OK;
            }
            bool bUsableVmdActionArea = (bool)deviceProperty.GetValue((int)PropCamera.PropFuncs.PropIndexVmdActionArea);
            if (false == bUsableVmdActionArea)
            {
                return DeviceCtrl.ERR_DLL_OK;
            }

            string strCGIParm = null;

            int iRes, i;
            int cnt;

            List<string> strCGIParmTemp = new List<string>();

            // maxPropVmdRect bounds both the rectangle loop and the per-area action loop below.
            int maxPropVmdRect = propCamera.GetMaximumPropertyItemCount((int)PropCamera.PropFuncs.PropIndexVmdRect);

            if (true == propCamera.IsSupportProperty(propCamera.ModelNo, (int)PropCamera.PropFuncs.PropIndexVmdRect))
            {
                strCGIParm = null;

                //VMD矩形情報
                if (0 < maxPropVmdRect)
                {
                    // Areas are numbered from 1 in the CGI parameters, while values are read from
                    // index cnt - 1. With a maximum of 4, areas 1 to 4 read indexes 0 to 3. Each
                    // area present adds four parameters: upper-left x, upper-left y, bottom-right
                    // x, bottom-right y. A null entry adds nothing but still uses up its area
                    // number.
                    cnt = 1;
                    do
                    {
                        object areaData = deviceProperty.GetValue((int)PropCamera.PropFuncs.PropIndexVmdRect, cnt - 1);
                        if (null != areaData)
                        {
                            AlarmVmdArea alarmVmdArea = (AlarmVmdArea)areaData;

                            System.Drawing.Point ptRectBegin = alarmVmdArea.PosTopLeft;

                            iRes = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric, cnt, ptRectBegin.X, ref strCGIParm);
                            if (DeviceCtrl.ERR_DLL_OK != iRes) { return iRes; }
                            strCGIParmTemp.Add(strCGIParm);

                            System.Drawing.Point ptRectBeginTmp = alarmVmdArea.PosTopLeft;

                            iRes = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric, cnt, ptRectBeginTmp.Y, ref strCGIParm);
                            if (DeviceCtrl.ERR_DLL_OK != iRes) { return iRes; }
                            strCGIParmTemp.Add(strCGIParm);

                            System.Drawing.Point ptRectEnd = alarmVmdArea.PosBottomRight;
                            iRes = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric, cnt, ptRectEnd.X, ref strCGIParm);
                            if (DeviceCtrl.ERR_DLL_OK != iRes) { return iRes; }
                            strCGIParmTemp.Add(strCGIParm);

                            System.Drawing.Point ptRectEndTmp = alarmVmdArea.PosBottomRight;
                            iRes = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric, cnt, ptRectEndTmp.Y, ref strCGIParm);
                            if (DeviceCtrl.ERR_DLL_OK != iRes) { return iRes; }
                            strCGIParmTemp.Add(strCGIParm);
                        }
                        cnt++;
                    } while (cnt - 1 < maxPropVmdRect);
                }
            }
            if (true == propCamera.IsSupportProperty(propCamera.ModelNo, (int)PropCamera.PropFuncs.PropIndexVmdAction))
            {
                strCGIParm = null;
                int vmdActions;
                int vmdStateRes;
                object oData;

                //VMDアクション個別無効
                if (0 < maxPropVmdRect)
                {
                    // Action states use the same 1-based area numbers, with true sent as 1 and
                    // false as 0. Null entries are skipped.
                    for (i = 0; i < maxPropVmdRect; i++)
                    {
                        oData = deviceProperty.GetValue((int)PropCamera.PropFuncs.PropIndexVmdAction, i);
                        if (null != oData)
                        {
                            vmdActions = (bool)oData ? 1 : 0;
                            vmdStateRes = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdState, DeviceCtrl.eValueKinds.eValNumeric, i + 1, vmdActions, ref strCGIParm);
                            if (DeviceCtrl.ERR_DLL_OK != vmdStateRes)
                            {
                                return vmdStateRes;
                            }
                            strCGIParmTemp.Add(strCGIParm);
                        }
                    }
                }
                if (true == propCamera.IsSupportProperty(propCamera.ModelNo, (int)PropCamera.PropFuncs.PropIndexVmdSensitivity))
                {
                    // Sensitivity is read from index 0 only and sent once for all areas.
                    oData = deviceProperty.GetValue((int)PropCamera.PropFuncs.PropIndexVmdSensitivity, 0);
                    if (null != oData)
                    {
                        strCGIParm = null;

                        iRes = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive, (int)oData, ref strCGIParm);
                        if (DeviceCtrl.ERR_DLL_OK != iRes)
                        {
                            return iRes;
                        }
                        strCGIParmTemp.Add(strCGIParm);
                    }
                }
            }
            // All collected parameters go into one CamCgiVmd text. This text is added whenever the
            // action-area checks passed, even if no rectangle, state or sensitivity was collected.
            CGIText workVmd = new CGIText();
            workVmd.CGIName = GetCgiName((int)CGIKindsNP502.CamCgiVmd);
            workVmd.CGIParm = CombainCGIParms(strCGIParmTemp);
            strCGITexts.Add(workVmd);

            return DeviceCtrl.ERR_DLL_OK;

        }
        #endregion //プロテクトメソッド3

        #region プライベートメソッド
        /// <summary>
        /// H.264用のCGIパラメータ文字作成開始、セットアップ
        /// </summary>
        /// <remarks>
        /// NP502と同様、テーブルを置き換えて対応。
        /// </remarks>
       private void ChangeToMpegH264CGI()
        {
            // The CGI names for the two MPEG kinds are replaced: CamCgiMpeg2 becomes set_h264 and
            // CamCgiMpeg becomes set_h264_2.
            m_CgiNameTable[(int)CGIKindsNP502.CamCgiMpeg2] = "set_h264";
            m_CgiNameTable[(int)CGIKindsNP502.CamCgiMpeg] = "set_h264_2";
            // Each MPEG parameter kind gets an h264_ name pattern whose {0} receives the value;
            // for example, a quality value of 1 gives h264_quality=1. These entries replace the
            // inherited patterns and stay in place for later text creation on this instance.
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

        #endregion //プライベートメソッド


    }
}
