/*
 * Translates admin-console settings into CGI requests and FTP transfers for one camera model,
 * adding its own rules on top of CamCtrlNP502. Setdata1ParamToUpload and Setdata2ParamToUpload
 * parse the caller's settings text against parallel tag and parameter tables. They produce
 * matching arrays of CGI names, parameters, HTTP methods and reboot flags, which UploadSetdata1
 * and UploadSetdata2 send in order, stopping at the first failed request. UploadFTPInfo and
 * GetFTPInfo move the setup file over FTP; when they fetch the network info themselves and FTP is
 * off, they open the camera's FTP port and close it again afterwards. The CreateCgiText overrides
 * append camera requests to a shared list, and ChangeToMpegH264CGI rewrites the inherited name
 * tables in place before the base class builds MPEG requests.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.IO;
using System.Net;
using System.Diagnostics;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// i-PROネットワークカメラSP305クラス
    /// </summary>
    public class CamCtrlSP305 : CamCtrlNP502
    {
        // カメラ[画質調整]パラメータ変換用 TABLE
        static private String[] IMAGE_ADJUST_305_TBL =
            {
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
        // カメラ[画質調整]パラメータ変換用 TABLE
        static private String[] IMAGE_ADJUST_PARAM_305_TBL =
            {
                "whitebalance",       //ホワイトバランスモード 0:オート,1:ATW1,2:ATW2,3:屋内,4:屋外,5:屋外間接,6:マニュアル
                "sharpness",          //アパチャ 0超低,1低,2標準,3高,4超高
                "slowshutter",        //高感度 0:OFF,1:AUTO,2:2/3port1:OFF,2:2/3,3:4/5,4:1
                "blc",                //逆光補正 0:OFF,1:ON
                "alc_elc",            //ALC・ELC切替 0:ALC,1:ELC
                "sd",                 //露出モード 0::通常,1:AE,2:フリッカレス,3:フリッカレス2,4:白とび重視
                "shutter",            //シャッタースピード 0:自動,1:1/30(1/25),2:1/60(1/50),3:1/120(1/100),4:1/240(1/215),5:1/480(1/430),6:1/960(1/1000),7:1/1920(1/1000)
                "agc",                //ゲインアップ上限値 0:0dB,1:6dB,2:12dB,3:18dB,4:24dB
                "dnr",                //ノイズリダクション 0:OFF,1:標準,2:最小
                "chroma",             //赤みゲイン(-14~14)
                "pedestal",           //ベースレベル(-30~30)
                "black_white",        //白黒切替 0:OFF,1:AUTO,2:ON
                "black_white_level",  //白黒切替レベル(0~30)
                "black_white_time",   //白黒切替時間 0:5秒,1:10秒,2:20秒,3:30秒,4:40秒,5:60秒
                "dark_revise",        //暗部補正 0:OFF,1:ON
                "sd_face"             //顔検出AE 0:OFF,1:ON
            };

        // カメラ[プライバシーゾーン.]パラメータ変換用 TABLE
        static private String[] PRIVACYMODE_305_TBL =
            {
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
        // カメラ[プライバシーゾーン]パラメータ変換用 TABLE
        static private String[] PRIVACYMODE_PARAM_305_TBL =
            {
                "area1_ulx",          //ゾーン1ULXcood
                "area1_uly",          //ゾーン1ULYcood
                "area1_brx",          //ゾーン1BRXcood
                "area1_bry",          //ゾーン1BRYcood
                "area2_ulx",          //ゾーン2ULXcood
                "area2_uly",          //ゾーン2ULYcood
                "area2_brx",          //ゾーン2BRXcood
                "area2_bry",          //ゾーン2BRYcood
                "zone1_display",      //ゾーン1表示方法
                "zone2_display"       //ゾーン2表示方法
            };

        // カメラ[動体検知]パラメータ変換用 TABLE
        static private String[] VMDAREA_305_TBL =
            {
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
        // カメラ[動体検知]パラメータ変換用 TABLE
        static private String[] VMDAREA_PARAM_305_TBL =
            {
                "area1_ulx",          //動体検知解除領域1ULXcood
                "area1_uly",          //動体検知解除領域1ULYcood
                "area1_brx",          //動体検知解除領域1BRXcood
                "area1_bry",          //動体検知解除領域1BRYcood
                "area2_ulx",          //動体検知解除領域2ULXcood
                "area2_uly",          //動体検知解除領域2ULYcood
                "area2_brx",          //動体検知解除領域2BRXcood
                "area2_bry",          //動体検知解除領域2BRYcood
                "area3_ulx",          //動体検知解除領域3ULXcood
                "area3_uly",          //動体検知解除領域3ULYcood
                "area3_brx",          //動体検知解除領域3BRXcood
                "area3_bry",          //動体検知解除領域3BRYcood
                "area4_ulx",          //動体検知解除領域4ULXcood
                "area4_uly",          //動体検知解除領域4ULYcood
                "area4_brx",          //動体検知解除領域4BRXcood
                "area4_bry",          //動体検知解除領域4BRYcood
                "area1_th",           //動体検知閾値領域1
                "area2_th",           //動体検知閾値領域2
                "area3_th",           //動体検知閾値領域3
                "area4_th",           //動体検知閾値領域4
                "area1_state",        //設定実行領域1動体検知状態
                "area2_state",        //設定実行領域2動体検知状態
                "area3_state",        //設定実行領域3動体検知状態
                "area4_state",        //設定実行領域4動体検知状態
                "area_sens",        // 動体検知解除領域1感度
                "area_sens2",       // 動体検知解除領域2感度
                "area_sens3",       // 動体検知解除領域3感度
                "area_sens4",       // 動体検知解除領域4感度
                "suspend_ld"        //IP通信帯域が狭く動体検知パラメータを設定できなかった場合 1:設定出来ず状態
            };
        #region プロパティ
        /// <summary>
        /// 機種コード取得
        /// </summary>
        public override int ModelNo
        {
            // Constant model code for this class, overriding the base class value. The support
            // checks in the CreateCgiText methods below use the property object's own ModelNo
            // instead of this getter.
            get { return 47; }
        }
        /// <summary>現在のセットアップファイル名</summary>
        public string CurSetupFileName
        {
            // Exposes the inherited field m_CurSetupFileName, which the two-argument
            // DownloadSetupFile passes on as the saved file name.
            get { return m_CurSetupFileName; }
        }
        /// <summary>セットアップファイル格納フォルダ名</summary>
        protected string m_SetupFolerName;
        /// <summary>セットアップファイル格納フォルダ名</summary>
        public string SetupFolerName
        {
            // Folder on the camera that UploadFTPInfo changes into before it uploads. In this
            // class only the constructor sets it.
            get { return m_SetupFolerName; }
        }
        /// <summary>アップロード用に作成するセットアップファイル名</summary>
        protected string m_NewSetupFileName;
        /// <summary>アップロード用に作成するセットアップファイル名</summary>
        public string NewSetupFileName
        {
            // One name serves two purposes in UploadFTPInfo: the local staging file it writes
            // under DataPath, and the remote file name it uploads to.
            get { return m_NewSetupFileName; }
        }
        #endregion

        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public CamCtrlSP305()
            : base()
        {
            // Both values are fixed for this model. The base constructor runs before these
            // assignments, so during base() both fields are still null.
            this.m_NewSetupFileName = "sp306setup.dat";
            this.m_SetupFolerName = @"C:\";
        }
        #region Methods

        /// <summary>
        /// セットアップファイルのダウンロード
        /// </summary>
        /// <param name="ipAddr">カメラIPアドレス</param>
        /// <param name="strWinSavePath">PC側の保存先フォルダ名</param>
        /// <returns>通信結果</returns> 
        /// <remarks>
        /// <para><b>Note :</b></para> 
        /// <para>カメラから設定値の情報を取得します。</para>
        /// <para>指定したフォルダにファイルをコピーします。同名ファイルがあった際は上書きされます。</para>
        /// <para>成功後に戻り値を画面に掲示してください。処理が失敗した時は以下のエラーメッセージが表示されます。</para>
        /// <para>「情報取得に失敗しました。しばらく待ってから、再度実行してください。」</para>
        /// <para></para>
        /// <para><b>Bug :</b></para>
        /// <para></para>
        /// </remarks>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            // The saved file name comes from m_CurSetupFileName (the name DownloadProperty last saved under, or null before any save).
            string strWinSaveFileName = m_CurSetupFileName;

            // The last argument is always false here. The four-argument overload is not defined in
            // this class, so what that flag does comes from the base class.
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }

        /// <summary>
        /// セットアップファイルのダウンロード
        /// </summary>
        /// <param name="ipAddr">カメラIPアドレス</param>
        /// <param name="strWinSavePath">PC側の保存先フォルダ名</param>
        /// <param name="strWinSaveFileName">PC側の保存先ファイル名</param>
        /// <returns>通信結果</returns> 
        /// <remarks>
        /// <para><b>Note :</b></para> 
        /// <para>カメラから設定値の情報を取得します。</para>
        /// <para>指定したフォルダにファイルをコピーします。同名ファイルがあった際は上書きされます。</para>
        /// <para>成功後に戻り値を画面に掲示してください。処理が失敗した時は以下のエラーメッセージが表示されます。</para>
        /// <para>「情報取得に失敗しました。しばらく待ってから、再度実行してください。」</para>
        /// <para></para>
        /// <para><b>Bug :</b></para>
        /// <para></para>
        /// </remarks>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            // Same delegation as the two-argument overload, but it uses the caller's file name
            // instead of m_CurSetupFileName.
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }

        /// <summary>
        /// 付加情報設定1アップロード
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="strSetData">設定データ</param>
        /// <returns>通信結果</returns>
        /// <remarks>
        /// <para><b>Note :</b></para> 
        /// <para></para>
        /// <para><b>Bug :</b></para>
        /// <para></para>
        /// </remarks>
        public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
        {
            // Converts the settings text with Setdata1ParamToUpload, then sends each resulting
            // request in array order through one ProtocolHttp object that uses the admin
            // credentials. The result is a WOK code when every request succeeds. Otherwise it is
            // the conversion code, a Cgi_Error code made from the first failing request, or
            // Cgi_Error/ELSE for any other exception.
            int iRet = 0;
            DateTime dtStart = DateTime.Now;

            try
            {
                // アップロードパラメータへ変換
                int[] iCGIhttpMethod = null;
                string[] strCGIName = null;
                string[] strCGIParm = null;
                // The three ref arrays come back in step: index i of each describes one request.
                // On success they are never null, because an empty result is returned as
                // zero-length arrays, so the loop below reads strCGIName.Length without a null
                // check.
                iRet = Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
                if (!DeviceCtrl.IsSuccess(iRet))
                {// パラメータ変換失敗
                    // The conversion code is rethrown as it is, so the AdminConsoleException
                    // handler below returns it unchanged.
                    throw new AdminConsoleException(iRet);
                }

                // パラメータ変換後、カメラに対して設定器情報を送信
                string strPasswd = base.m_strAdminPassword;
                string strUserName = base.m_strAdminUserName;
                int iHttpPortNo = base.m_nHttpPortNo;
                // A single connection object serves every request in the loop, so all of them go
                // to the same address, HTTP port and credentials taken from the base fields.
                ProtocolHttp ePttdupload = new ProtocolHttp(ipAddr, iHttpPortNo, strUserName, strPasswd);
                int iSeqCount = strCGIName.Length;
                for (int i = 0; i < iSeqCount; i++)
                {
                    // Method code 1 selects POST with the parameters in the request body. Any
                    // other value sends a GET with the parameters appended after a question mark.
                    // Setdata1ParamToUpload emits only 1.
                    if (1 == iCGIhttpMethod[i])
                    {// POST Method
                        int httpStatusCode = -1;
                        string httpResponseStr = string.Empty;
                        // The second argument is passed empty. The status code and response text
                        // that come back by ref are used only in the error log line.
                        iRet = ePttdupload.HttpPost(strCGIName[i], string.Empty, strCGIParm[i], ref httpStatusCode, ref httpResponseStr);
                        if (!ePttdupload.IsSuccess(iRet))
                        {
                            object[] oRet = { ePttdupload.UriText, strCGIName[i], strCGIParm[i], httpStatusCode, httpResponseStr, ePttdupload.LastOsError };
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", oRet));

                            // Returning from inside try skips both catch blocks but still runs
                            // finally, so the elapsed-time line is still written. The code pairs
                            // the Cgi_Error class with the protocol's own return value.
                            return DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Cgi_Error, iRet);
                        }
                    }
                    else
                    {// GET Method

                        // For example, a name "/cgi-bin/x" with the parameter "a=1" becomes
                        // "/cgi-bin/x?a=1". The parameter text is inserted exactly as given, with
                        // no escaping in this method.
                        string strCgiPath = string.Format("{0}?{1}", strCGIName[i], strCGIParm[i]);
                        WebResult webRet = ePttdupload.HttpGet(strCgiPath, StdProtocolCommon.ResponseTypes.String);

                        if (!ePttdupload.IsSuccess(webRet.StatusCode))
                        {
                            object[] oRet = { ePttdupload.UriText, strCGIName[i], strCGIParm[i], webRet.StatusCode, webRet.ResponseString, ePttdupload.LastOsError };
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", oRet));

                            // In the GET branch the detail part of the code is the HTTP status
                            // code from WebResult, not a protocol return value as in the POST
                            // branch.
                            return DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Cgi_Error, webRet.StatusCode);
                        }
                    }
                }

                // Reached only when every request succeeded, which includes the case of zero
                // requests when the settings text held none of the tags.
                iRet = DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Client_Internal_Error, (int)eDllRetClientInternalError.WOK);
            }
            catch (AdminConsoleException e)
            {
                WriteAppLog(e);
                iRet = e.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                // Any exception that is not an AdminConsoleException is logged and becomes the
                // same Cgi_Error/ELSE code, whatever its cause.
                iRet = DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Cgi_Error, (int)eDllRetClientInternalError.ELSE);
            }
            finally
            {
                string strRslt;
                if (true == DeviceCtrl.IsSuccess(iRet))
                {
                    strRslt = "OK";
                }
                else
                {
                    strRslt = "NG";
                }
                TimeSpan oTimeSpan = DateTime.Now - dtStart;
                // Debug.WriteLine is compiled only into builds that define DEBUG, so in release
                // builds only the OK/NG decision above still runs.
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}", oTimeSpan.TotalSeconds, AdminConsole.AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), strRslt));
            }
            return iRet;
        }

        /// <summary>
        /// FTP情報アップロード
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="getsyscfgData">アップロードデータ</param>
        /// <param name="strFileDataAll">アップロードデータ</param>
        /// <param name="camNwInfo">カメラのネットワーク情報(nullなら再度ネットワーク情報を取得)</param>
        /// <returns>通信結果</returns>
        /// <remarks>  
        /// <para><b>Note :</b></para> 
        /// <para>FTP接続によるセットアップファイルアップロード</para>
        /// <para><b>Bug :</b></para>
        /// <para></para>
        /// </remarks>
        public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            // Writes getsyscfgData to a local staging file in a folder named after the camera's
            // address, uploads it over FTP, and then waits for the camera to restart. The FTP port
            // is opened only when camNwInfo was null and the freshly fetched info shows FTP off.
            // The finally block disconnects, may close that port, and deletes the staging file and
            // its folder if the folder is then empty.
            int iRet = 0;
            ProtocolFtpExt ex = null;
            // Set only when this call fetched the network info itself. The finally block needs it
            // so that a port opened by this call, and only then, gets closed.
            bool isOpenedPort = false;

            string ftpUploadFolerPath = null;
            string transferFileName = null;

            string strPasswd = base.m_strAdminPassword;
            string strUserName = base.m_strAdminUserName;
            int iHttpPortNo = base.m_nHttpPortNo;
            // This HTTP connection is used to fetch the network info and to open and close the FTP
            // port, not for the file transfer itself.
            ProtocolHttp eHttpdload = new ProtocolHttp(ipAddr, iHttpPortNo, strUserName, strPasswd);

            // 保存ファイル名作成
            ftpUploadFolerPath = string.Empty;
            transferFileName = string.Empty;
            DateTime dtStartTime = DateTime.Now;
            try
            {
                // 保存＋アップロードフォルダを作成する          
                object[] oParm1 = { };
                // The format string has no placeholders and the argument array is empty, so Format
                // returns the path text unchanged: DataPath, a backslash, then the address text
                // from ConvertIp.
                ftpUploadFolerPath = string.Format(SharedInstance.DataPath + @"\" + ConvertIp.ToString(ipAddr.GetAddressBytes()), oParm1);
                if (false == Directory.Exists(ftpUploadFolerPath))
                {
                    // CreateDirectory also creates any missing parent folders, so a missing
                    // DataPath folder does not stop the staging step.
                    Directory.CreateDirectory(ftpUploadFolerPath);
                }

                // アップロード用設定ファイルを作成する
                object[] oParm2 = { };
                // Same no-op Format as above. The staging file lies directly in that folder under
                // NewSetupFileName.
                transferFileName = ftpUploadFolerPath + string.Format(@"\" + this.NewSetupFileName, oParm2);
                // If a file with this name already exists, it is uploaded as it is and is not
                // rewritten from getsyscfgData.
                if (false == File.Exists(transferFileName))
                {
                    using (FileStream fs = new FileStream(transferFileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        // A null getsyscfgData still produces a file, just an empty one, and that
                        // empty file is what gets uploaded.
                        if (null != getsyscfgData)
                        {
                            for (int i = 0; i < getsyscfgData.Length; i++)
                            {
                                fs.WriteByte(getsyscfgData[i]);
                            }
                        }
                        fs.Close();
                    }
                }

                // When the caller supplies camNwInfo, no port is opened here and isOpenedPort
                // stays false, so the finally block will not close the port either.
                if (null == camNwInfo)
                {// 検索初期値指定用データネットワーク設定取得
                    // カメラのネットワーク情報を取得
                    isOpenedPort = true;
                    camNwInfo = new CamNetworkInfo();
                    iRet = camNwInfo.DownloadNetworkInfo(eHttpdload);
                    if (false == DeviceCtrl.IsSuccess(iRet))
                    {// ネットワーク情報の取得に失敗
                        // The HTTP_Error class lets callers tell a failed network-info download
                        // apart from a later FTP failure.
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.HTTP_Error, iRet));
                    }

                    // FTPポートの使用状態が未起動なら起動
                    if (camNwInfo.CanAccessFtp == false)
                    {
                        // OpenPort is inherited. Its result is checked with DeviceCtrl.IsSuccess,
                        // and a failure is rethrown with the Option_Port_Error class.
                        iRet = OpenPort(DeviceCtrl.UriSchemes.Ftp, eHttpdload, string.Empty);
                        if (false == DeviceCtrl.IsSuccess(iRet))
                        {// FTPポートの起動に失敗
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Option_Port_Error, iRet));
                        }
                    }
                }

                // ProtocolFTPクラスのインスタンス作成      
                ex = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);

                // 接続
                iRet = ex.Connect();
                // The FTP connection uses FtpPortNo and the same admin credentials as HTTP. A
                // failed connect is reported with the Ftp_Error class.
                if (false == ex.IsSuccess(iRet))
                {// FTP接続失敗
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Ftp_Error, iRet));
                }

                // カメラ側の管理フォルダ(C:/)に移動（Udランプ対策）
                iRet = ex.ChangeDirectory(this.SetupFolerName);
                // Only a failed directory change is examined further; on success the upload runs
                // in SetupFolerName.
                if (!ex.IsSuccess(iRet))
                {
                    // Reply 550 is the FTP code for an unavailable file or directory. It does not
                    // throw: the connection is closed and the method goes on to the upload step.
                    // Any other failure throws with the Ftp_Directory_Error class.
                    if (550 != iRet)
                    {// 550(ファイル操作不能)以外の場合
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Ftp_Directory_Error, iRet));
                    }
                    else
                    {// 550はSPモデル64MB対策
                        ex.Disconnect();
                    }
                }

                // アップロード設定ファイルをカメラへアップロードする
                iRet = ex.UploadFile(transferFileName, this.NewSetupFileName);
                // The remote file takes the name NewSetupFileName in whatever directory the FTP
                // session is in at this point.
                if (false == ex.IsSuccess(iRet))
                {// アップロード失敗
                    object[] oParm3 = { ConvertIp.ToString(ipAddr.GetAddressBytes()), iRet };
                    // {1:d} prints the integer upload return code in decimal next to the camera
                    // address.
                    SharedInstance.AppLog.Write(string.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}", oParm3));

                    ex.Disconnect();
                    // This failure path closes the FTP port only when FTP was off on the camera.
                    if (false == camNwInfo.CanAccessFtp)
                    {
                        ClosePort(DeviceCtrl.UriSchemes.Ftp, eHttpdload, string.Empty);
                    }

                    // The early return still runs the finally block. That block disconnects,
                    // deletes the local file and the emptied folder, and may replace the result
                    // with a port-close error.
                    return DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Ftp_Upload_Error, iRet);
                }

                // FTP接続を切断する
                ex.Disconnect();
                // 再起動待ち（再度CGIコマンドを発行して、レスポンスが返ってくるかでハードウェア的に再起動ができたかを判断する）
                WaitForReboot();

                // Success is set only after both the upload and the reboot wait have returned.
                iRet = DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Client_Internal_Error, (int)eDllRetClientInternalError.WOK);
            }
            catch (AdminConsoleException e)
            {
                WriteAppLog(e);
                iRet = e.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                // Unexpected exceptions, for example from local file or folder access, are
                // reported with the Cgi_Error/ELSE code.
                iRet = DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Cgi_Error, (int)eDllRetClientInternalError.ELSE);
            }
            finally
            {
                // FTP通信を切断する
                if (null != ex && true == ex.IsConnected)
                {
                    // Needed mainly for exits through the exception handlers, where the FTP
                    // connection may still be open.
                    ex.Disconnect();
                }
                // FTPポートを起動しておらず事前に起動した場合は終了
                if (isOpenedPort == true && null != camNwInfo && false == camNwInfo.CanAccessFtp)
                {
                    // Three conditions must all hold before the port is closed: this call fetched
                    // the info, that info showed FTP off, and the inherited port-state array marks
                    // the FTP port as in use. A port that was already open before the call is
                    // therefore left open.
                    if (true == m_OpenedPortStateArry[(int)CamCtrl.ePortKinds.FTP])
                    {// 使用状態の場合
                        int iRetOut = ClosePort(DeviceCtrl.UriSchemes.Ftp, eHttpdload, string.Empty);
                        if (false == DeviceCtrl.IsSuccess(iRetOut))
                        {// 未使用状態への変更に失敗
                            // A close failure replaces the result even when the upload succeeded,
                            // so the caller learns that the port may still be open.
                            iRet = DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Option_Port_Close_Error, iRetOut);
                        }

                    }
                }
                // アップロードファイルの削除
                if (false == string.IsNullOrEmpty(transferFileName) && true == File.Exists(transferFileName))
                {
                    // Directory.Delete without the recursive flag removes the folder only when it
                    // is empty, so it is called only then.
                    File.Delete(transferFileName);
                    // フォルダの削除
                    if (true == Directory.Exists(ftpUploadFolerPath) && 0 == Directory.GetFileSystemEntries(ftpUploadFolerPath).Length)
                    {
                        Directory.Delete(ftpUploadFolerPath);
                    }
                }
                string strRslt;
                if (true == DeviceCtrl.IsSuccess(iRet))
                {
                    strRslt = "OK";
                }
                else
                {
                    strRslt = "NG";
                }
                TimeSpan oTimeSpan = DateTime.Now - dtStartTime;
                // Elapsed-time line in debug builds, tagged OK or NG from the final iRet. That
                // value already includes any port-close failure written just above.
                Debug.WriteLine(string.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}", oTimeSpan.TotalSeconds, AdminConsole.AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), strRslt));
            }
            return iRet;
        }

        /// <summary>
        /// 付加情報設定2アップロード
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="strSetData">設定データ</param>
        /// <param name="camNwInfo">カメラのネットワーク情報</param>
        /// <returns>通信結果</returns>
        /// <remarks>
        /// <para><b>Note :</b></para> 
        /// <para>設定パラメータをCGIコマンドでカメラへ送信する</para>
        /// <para>再起動を伴う設定の場合は、カメラの再起動を待つ</para>
        /// <para><b>Bug :</b></para>
        /// <para></para>
        /// </remarks>
        public override int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
            // Same sending loop as UploadSetdata1, but the requests come from
            // Setdata2ParamToUpload, which also receives camNwInfo for the speed comparison. After
            // each successful request whose reboot flag is set, the method waits for the camera to
            // restart before sending the next request.
            int iRet = 0;
            DateTime dtStart = DateTime.Now;

            try
            {
                bool[] breboot = null;

                // アップロードパラメータへ変換
                int[] iCGIhttpMethod = null;
                string[] strCGIName = null;
                string[] strCGIParm = null;
                // Even on success the arrays may still be null. Setdata2ParamToUpload assigns them
                // only when it built at least one request, and here they start as null.
                iRet = Setdata2ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm, ref breboot, camNwInfo);
                if (!DeviceCtrl.IsSuccess(iRet))
                {// パラメータ変換失敗
                    throw new AdminConsoleException(iRet);
                }

                // パラメータ変換後、カメラに対して設定器情報を送信
                string strPasswd = base.m_strAdminPassword;
                string strUserName = base.m_strAdminUserName;
                int iHttpPortNo = base.m_nHttpPortNo;
                ProtocolHttp ePttdupload = new ProtocolHttp(ipAddr, iHttpPortNo, strUserName, strPasswd);
                // That null case counts as zero requests. breboot is indexed only inside the loop,
                // so it is never read when it is null.
                int iSeqCount = (null == strCGIName) ? 0 : strCGIName.Length;
                for (int i = 0; i < iSeqCount; i++)
                {
                    if (1 == iCGIhttpMethod[i])
                    {// POST Method
                        int httpStatusCode = -1;
                        string httpResponseStr = string.Empty;
                        iRet = ePttdupload.HttpPost(strCGIName[i], string.Empty, strCGIParm[i], ref httpStatusCode, ref httpResponseStr);
                        if (!ePttdupload.IsSuccess(iRet))
                        {
                            object[] oRet = { ePttdupload.UriText, strCGIName[i], strCGIParm[i], httpStatusCode, httpResponseStr, ePttdupload.LastOsError };
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", oRet));

                            return DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Cgi_Error, iRet);
                        }
                        // The reboot wait runs only after the request itself succeeded.
                        // Setdata2ParamToUpload sets the flag only for the network speed request.
                        if (breboot[i] == true)
                        {
                            // 再起動への対応を行う
                            WaitForReboot();
                        }
                    }
                    else
                    {// GET Method
                        string strCgiPath = string.Format("{0}?{1}", strCGIName[i], strCGIParm[i]);
                        WebResult webRet = ePttdupload.HttpGet(strCgiPath, StdProtocolCommon.ResponseTypes.String);

                        if (!ePttdupload.IsSuccess(webRet.StatusCode))
                        {
                            object[] oRet = { ePttdupload.UriText, strCGIName[i], strCGIParm[i], webRet.StatusCode, webRet.ResponseString, ePttdupload.LastOsError };
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", oRet));

                            return DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Cgi_Error, webRet.StatusCode);
                        }
                        // Same wait in the GET branch, although Setdata2ParamToUpload builds only
                        // POST requests.
                        if (breboot[i] == true)
                        {    // 再起動への対応を行う
                            WaitForReboot();
                        }
                    }
                }

                // Success means every request went through and every required reboot wait
                // returned.
                iRet = DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Client_Internal_Error, (int)eDllRetClientInternalError.WOK);
            }
            catch (AdminConsoleException e)
            {
                WriteAppLog(e);
                iRet = e.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                // Unexpected exceptions, including an index outside breboot, become Cgi_Error/ELSE
                // after being logged.
                iRet = DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Cgi_Error, (int)eDllRetClientInternalError.ELSE);
            }
            finally
            {
                string strRslt;
                if (true == DeviceCtrl.IsSuccess(iRet))
                {
                    strRslt = "OK";
                }
                else
                {
                    strRslt = "NG";
                }
                TimeSpan oTimeSpan = DateTime.Now - dtStart;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}", oTimeSpan.TotalSeconds, AdminConsole.AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), strRslt));
            }
            return iRet;
        }

        /// <summary>
        /// アップデート完了確認
        /// </summary>
        /// <param name="iPAddress">IPアドレス</param>
        /// <param name="httpPortNo">HTTPポート番号</param>
        /// <param name="userName">ユーザー名</param>
        /// <param name="password">パスワード</param>
        /// <returns>接続結果</returns>
        /// <remarks>
        /// <para><b>Note :</b></para>
        /// <para>カメラへ再接続を行って、カメラがアップデートを完了したかを確認します。</para>
        /// <para>確認の前に60秒間待ちます</para>
        /// <para></para>
        /// <para><b>Bug :</b></para>
        /// <para></para>
        /// </remarks>
        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            // Blocks the calling thread for a fixed 60 seconds before the inherited reconnect
            // check. Unlike WaitForReboot, this sleep cannot be cut short by the abort flag.
            System.Threading.Thread.Sleep(60 * 1000);
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }

        /// <summary>
        /// 再起動完了確認
        /// </summary>
        /// <returns>接続結果</returns>
        /// <remarks>
        /// <para><b>Note :</b></para>
        /// <para>カメラへ再接続を行って、カメラが再起動を完了したかを確認します。</para>
        /// <para>確認の前に60秒間待ちます</para>
        /// <para></para>
        /// <para><b>Bug :</b></para>
        /// <para></para>
        /// </remarks>
        protected override int WaitForReboot()
        {
            // Stopが押された場合、派生クラス側で特別な処理を入れる
            const bool rebootStop = true;   // 再起動待ち中断:true
            // Sleeps in one-second steps, up to 60 of them, and checks the shared
            // CamCtrl.m_IsAbort flag before each step, so an abort is noticed within about a
            // second.
            int count = 0;
            while (true)
            {
                // The constant is true, so this test means the abort flag is set. An abort returns
                // the ABORT code at once and skips the inherited check completely.
                if (rebootStop == CamCtrl.m_IsAbort)
                {
                    Debug.WriteLine("再起動待ち中断(i-PROカメラ:SP305)");
                    return DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Client_Internal_Error, (int)eDllRetClientInternalError.ABORT);
                }

                System.Threading.Thread.Sleep(1000);
                count++;
                // After the sixtieth step, roughly one minute, the loop ends. The total wait is
                // that minute plus however long the base check takes.
                if (60 <= count)
                {
                    break;
                }
            }
                       
            // The base result decides whether the restart counts as complete, and that result is
            // returned unchanged.
            return base.WaitForReboot();
        }

        /// <summary>
        /// CGIコマンド名設定用のテーブル作成
        /// </summary>
        protected override void CreateCgiParameterNameTable()
        {
            // Plain pass-through to the base class. The MPEG entries that these tables hold are
            // later overwritten by ChangeToMpegH264CGI when H.264 is selected.
            base.CreateCgiParameterNameTable();
        }

        /// <summary>
        /// アップロード「付加情報設定2」で作成するデータ作成シーケンスを決める。
        /// </summary>
        protected override void CreateUploadCgiSequence()
        {

            // Plain pass-through. This class keeps the base class sequence for building the second
            // group of settings.
            base.CreateUploadCgiSequence();
        }

        /// <summary>
        /// FTP情報の取得
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="strWinSavePath">PC側の保存先フォルダ名</param>
        /// <param name="strWinSaveFileName">PC側の保存先ファイル名</param>
        /// <param name="camNwInfo">カメラのネットワーク情報(nullなら再度ネットワーク情報を取得)</param>
        /// <returns>通信結果</returns>
        /// <remarks>
        /// <para><b>Note :</b></para>
        /// <para>カメラのsystem.cfgファイルを取得します。</para>
        /// <para></para>
        /// <para><b>Bug :</b></para>
        /// <para></para>
        /// </remarks>
        protected override int GetFTPInfo(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo)
        {
            // Downloads the camera's configuration file over FTP into strWinSavePath, named
            // strWinSaveFileName plus ".dat". It opens and closes the FTP port by the same rule as
            // UploadFTPInfo. A 550 reply during the directory change or the download is tolerated
            // instead of being reported as a failure.
            int iRet = 0;
            string strRslt;
            bool isOpenedPort = false;
            LogInfoFtp logInfo = null;
            ProtocolFtpExt eFtpdload = null;
            // Detail codes that DownloadFtpFolder is told to accept. Only the folder branch passes
            // them on.
            int[] SPRetError = { 550 };

            string strPasswd = base.m_strAdminPassword;
            string strUserName = base.m_strAdminUserName;
            int iHttpPortNo = base.m_nHttpPortNo;
            ProtocolHttp eHttpdload = new ProtocolHttp(ipAddr, iHttpPortNo, strUserName, strPasswd);

            DateTime dtStartTime = DateTime.Now;
            try
            {
                // 取得するファイル情報作成
                logInfo = new LogInfoFtp(LogInfoFtp.UnitTypes.File, @"C:\", ".", "system.cfg", "C_Drive");

                // The local folder and any missing parents are created before any network work, so
                // the folder exists even if the download later fails.
                if (false == Directory.Exists(strWinSavePath))
                {
                    Directory.CreateDirectory(strWinSavePath);
                }

                // Same rule as in UploadFTPInfo: a camNwInfo supplied by the caller means this
                // call neither opens nor closes the port.
                if (null == camNwInfo)
                {// 検索初期値指定用データネットワーク設定取得
                    // カメラのネットワーク情報を取得
                    isOpenedPort = true;
                    camNwInfo = new CamNetworkInfo();
                    iRet = camNwInfo.DownloadNetworkInfo(eHttpdload);
                    if (false == DeviceCtrl.IsSuccess(iRet))
                    {// ネットワーク情報の取得に失敗
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.HTTP_Error, iRet));
                    }

                    // FTPポートの使用状態が未起動なら起動
                    if (camNwInfo.CanAccessFtp == false)
                    {
                        iRet = OpenPort(DeviceCtrl.UriSchemes.Ftp, eHttpdload, string.Empty);
                        if (false == DeviceCtrl.IsSuccess(iRet))
                        {// FTPポートの起動に失敗
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Option_Port_Error, iRet));
                        }
                    }
                }

                // ProtocolFTPクラスのインスタンス作成
                eFtpdload = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);

                // 接続
                iRet = eFtpdload.Connect();
                // A failed connect is reported with the Ftp_Error class, and the finally block may
                // then close the port.
                if (false == eFtpdload.IsSuccess(iRet))
                {// FTP接続失敗
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Ftp_Error, iRet));
                }

                // The directory change is skipped when DriveName is null, empty or ".", so the
                // download then runs in the FTP session's starting directory.
                if (false == String.IsNullOrEmpty(logInfo.DriveName) && "." != logInfo.DriveName)
                {
                    // ドライブ（カレントディレクトリ）移動
                    iRet = eFtpdload.ChangeDirectory(logInfo.DriveName);
                    if (false == eFtpdload.IsSuccess(iRet))
                    {
                        // As in UploadFTPInfo, reply 550 closes the connection instead of
                        // throwing, and the method continues to the download step.
                        if (550 != iRet)
                        {// 550(ファイル操作不能)以外の場合
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Ftp_Directory_Error, iRet));
                        }
                        else
                        {// 550はSPモデル64MB対策
                            eFtpdload.Disconnect();
                        }
                    }
                }
                // ファイルかフォルダかで変わる
                if (LogInfoFtp.UnitTypes.Folder == logInfo.UnitType)
                {
                    // 指定フォルダとその配下ファイルをすべて取得する
                    iRet = DownloadFtpFolder(eFtpdload, logInfo.FolderName, Path.Combine(strWinSavePath, logInfo.SaveFolderName), SPRetError);
                    // A folder download failure is tolerated only when its detail part is 550. Any
                    // other failure is rethrown with its code unchanged.
                    if (false == DeviceCtrl.IsSuccess(iRet) && 550 != DeviceCtrl.GetDllErrDetail(iRet))
                    {// 再帰的なフォルダ処理
                        throw new AdminConsoleException(iRet);
                    }
                }
                else
                {
                    // ファイル名作成
                    string ftpSrcFileName = string.Format("{0}", logInfo.FileName);
                    // For example, a save name of "cam01" gives the local file "cam01.dat", and a
                    // null name gives ".dat".
                    string ftpDstFileName = string.Format("{0}.dat", strWinSaveFileName);

                    // ソースファイルを取得する
                    iRet = eFtpdload.DownloadFile(ftpSrcFileName, Path.Combine(strWinSavePath, ftpDstFileName));
                    // Both checks read the same iRet: IsSuccess on the FTP object, and the detail
                    // part from DeviceCtrl.GetDllErrDetail. A detail of 550 lets the method carry
                    // on and report success even though the download did not succeed.
                    if (false == eFtpdload.IsSuccess(iRet) && 550 != DeviceCtrl.GetDllErrDetail(iRet))
                    {// 付加情報設定機能付ネットワークカメラ対策（"550"はSPモデル64MB対策）
                        throw new AdminConsoleException(iRet);
                    }
                }
                // FTP接続を切断する
                eFtpdload.Disconnect();

                // Success here can therefore include the tolerated 550 cases from the directory
                // change and the download.
                iRet = DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Client_Internal_Error, (int)eDllRetClientInternalError.WOK);
            }
            catch (AdminConsoleException e)
            {
                WriteAppLog(e);
                iRet = e.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                // Unexpected exceptions are reported with Cgi_Download_Error/ELSE, a different
                // error class from the one the upload methods use.
                iRet = DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Cgi_Download_Error, (int)eDllRetClientInternalError.ELSE);
            }
            finally
            {
                if (null != eFtpdload && true == eFtpdload.IsConnected)
                {
                    // Closes a connection left open by an exception path before the port is
                    // closed.
                    eFtpdload.Disconnect();
                }
                // FTPポートを起動しておらず事前に起動した場合は終了
                if (isOpenedPort == true && null != camNwInfo && false == camNwInfo.CanAccessFtp)
                {
                    // Same closing rule as UploadFTPInfo. A close failure overrides the result,
                    // including a success.
                    if (true == m_OpenedPortStateArry[(int)CamCtrl.ePortKinds.FTP])
                    {// 使用状態の場合
                        int iRetOut = ClosePort(DeviceCtrl.UriSchemes.Ftp, eHttpdload, string.Empty);
                        if (false == DeviceCtrl.IsSuccess(iRetOut))
                        {// 未使用状態への変更に失敗
                            iRet = DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Option_Port_Close_Error, iRetOut);
                        }

                    }
                }
                if (true == DeviceCtrl.IsSuccess(iRet))
                {
                    strRslt = "OK";
                }
                else
                {
                    strRslt = "NG";
                }
                TimeSpan oTimeSpan = DateTime.Now - dtStartTime;
                // Elapsed-time line in debug builds, computed from the final iRet after any
                // port-close failure.
                Debug.WriteLine(string.Format("【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}", oTimeSpan.TotalSeconds, AdminConsole.AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), strRslt));
            }
            return iRet;
        }

        /// <summary>
        /// 付加情報設定2(Setdata2.bin)からマスク値取得
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="resData">Setdata2.binデータ格納領域</param>
        /// <returns>通信結果</returns>
        /// <remarks>
        /// <para><b>Note :</b></para>
        /// <para>カメラからは取得せず、渡されたデータをそのまま使用します。</para>
        /// <para><b>Bug :</b></para>
        /// <para></para>
        /// </remarks>
        protected override int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData)
        {
            // Does no network access. resData is left exactly as passed in and the method returns
            // a WOK code, so callers keep the mask data they already hold. ipAddr is used only in
            // the timing line.
            int iRet = 0;
            DateTime dtStart = DateTime.Now;

            try
            {
                iRet = DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Client_Internal_Error, (int)eDllRetClientInternalError.WOK);
            }
            catch (AdminConsoleException e)
            {
                WriteAppLog(e);
                iRet = e.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                iRet = DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Cgi_Download_Error, (int)eDllRetClientInternalError.ELSE);
            }
            finally
            {
                string strRslt;
                if (true == DeviceCtrl.IsSuccess(iRet))
                {
                    strRslt = "OK";
                }
                else
                {
                    strRslt = "NG";
                }
                TimeSpan oTimeSpan = DateTime.Now - dtStart;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}", oTimeSpan.TotalSeconds, AdminConsole.AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), strRslt));
            }
            return iRet;
        }

        /// <summary>
        /// 付加情報のパラメータ取得
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="numData">ナンバーデータ</param>
        /// <param name="addData">アドレスデータ</param>
        /// <param name="sizeData">サイズデータ</param>
        /// <param name="resData">データ部</param>
        /// <returns>通信結果</returns>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            // Reads one block from the camera through the cam_evr CGI. It then takes three table
            // cells from the HTML reply in order: the address, the size and the text data. From
            // these it fills the four ref arrays. A cell value that is not valid hex makes
            // Int16.Parse throw, and the generic handler turns that into Cgi_Download_Error/ELSE.
            int iRet = 0;
            DateTime dtStart = DateTime.Now;

            try
            {
                WebResult webRet = null;
                int startIndex = 0;
                Encoding utf8Enc = Encoding.UTF8;

                // Uses the HttpPortNo, AdminUserName and AdminPassword properties rather than the
                // base fields that the upload methods read.
                ProtocolHttp eHttpdload = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);

                // The query fixes the requested address and size, and the reply is read as a
                // string. A failed status throws with the Cgi_Download_Error class.
                webRet = eHttpdload.HttpGet("/cgi-bin/cam_evr?mode=re&add=0213&size=0E", StdProtocolCommon.ResponseTypes.String);      // QVGAJpeg
                if (false == eHttpdload.IsSuccess(webRet.StatusCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Cgi_Download_Error, webRet.StatusCode));
                }

                // 取得したデータから各データを切り出す
                string strReadData = string.Copy(webRet.ResponseString);
                startIndex = 0;

                utf8Enc = System.Text.Encoding.UTF8;

                // addrデータ作成 2バイトbigendian
                startIndex = strReadData.IndexOf("class=\"CssTdLJ\">", startIndex);
                // 16 is the length of the marker text class="CssTdLJ">, so start points at the
                // first character inside the cell.
                int start = startIndex + 16;
                // The value runs up to the next '<', which ends the cell text.
                int getByteSize = strReadData.IndexOf("<", start) - start;
                // The hex text is parsed as Int16 and then cast to ushort, so "FFFF" parses as -1
                // and becomes 65535. Text of more than four hex digits overflows and throws.
                ushort val = (ushort)Int16.Parse(strReadData.Substring(start, getByteSize), System.Globalization.NumberStyles.AllowHexSpecifier);
                byte[] addrDataLitten = BitConverter.GetBytes(val);
                byte[] addrDataBig = new byte[addrDataLitten.Length];
                // BitConverter returns bytes in the machine's order, and reversing them gives
                // big-endian on a little-endian machine. For example, 0x0213 comes back as {0x13,
                // 0x02} and is stored as {0x02, 0x13}.
                for (int icnt = 0; icnt < addrDataBig.Length; ++icnt)
                {
                    addrDataBig[icnt] = addrDataLitten[addrDataLitten.Length - icnt - 1];
                }
                addData = addrDataBig;

                // sizeデータ作成 2バイトlittengedian
                startIndex = strReadData.IndexOf("class=\"CssTdLJ\">", startIndex + 1);
                start = startIndex + 16;
                getByteSize = strReadData.IndexOf("<", start) - start;
                val = (ushort)Int16.Parse(strReadData.Substring(start, getByteSize), System.Globalization.NumberStyles.AllowHexSpecifier);
                byte[] sizeDataLittlen = BitConverter.GetBytes(val);
                // The size keeps BitConverter's order without reversing. On a little-endian
                // machine, a size of 0x0010 is stored as {0x10, 0x00}.
                sizeData = sizeDataLittlen;

                // データ部作成 テキスト部をUTF-8エンコードしてbyte列へ変換
                startIndex = strReadData.IndexOf("class=\"CssTdLJ\">", startIndex + 1);
                startIndex = startIndex + 16;
                getByteSize = strReadData.IndexOf("<", startIndex) - startIndex;
                string strdata = strReadData.Substring(startIndex, getByteSize);
                // The cell text is encoded as UTF-8. GetBytes returns a new array of the same
                // length, which replaces the one allocated here.
                byte[] data = new byte[utf8Enc.GetByteCount(strdata)];
                data = utf8Enc.GetBytes(strdata);
                resData = data;

                // ナンバーデータ作成 固定1byte
                val = (ushort)Int16.Parse(string.Format("01", new object[] { }), System.Globalization.NumberStyles.AllowHexSpecifier);
                byte[] numDataLittlen = BitConverter.GetBytes(val);
                numData = numDataLittlen;

                iRet = DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Client_Internal_Error, (int)eDllRetClientInternalError.WOK);
            }
            catch (AdminConsoleException e)
            {
                WriteAppLog(e);
                iRet = e.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                iRet = DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Cgi_Download_Error, (int)eDllRetClientInternalError.ELSE);
            }
            finally
            {
                string strRslt;
                if (true == DeviceCtrl.IsSuccess(iRet))
                {
                    strRslt = "OK";
                }
                else
                {
                    strRslt = "NG";
                }
                TimeSpan oTimeSpan = DateTime.Now - dtStart;
                Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}", oTimeSpan.TotalSeconds, AdminConsole.AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), strRslt));
            }
            return iRet;
        }

        /// <summary>
        /// 付加情報設定1にアップロードするパラメータ情報を作成する
        /// </summary>
        /// <param name="strSetData">付加情報設定値</param>
        /// <param name="iCGIhttpMethod">CGI名の中でHTTP-GETか、HTTP-POSTかの区別。1:HTTP-POST 0:HTTP-GET</param>
        /// <param name="strCGIName">アップするCGIコマンド</param>
        /// <param name="strCGIParm">アップするCGIパラメータ</param>
        /// <returns>作成結果</returns>
        /// <remarks>
        /// <para><b>Note :</b></para>
        /// <para>[htmloutsetfile.htm]以下パラメータ</para>
        /// <para></para>
        /// <para><b>Bug :</b></para>
        /// <para></para>
        /// </remarks>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            // Scans the settings text for every tag in the three tag tables. Each tag it finds
            // becomes name=value text, using the parameter name at the same index in the matching
            // parameter table. Each group that yields pairs becomes POST requests, in a fixed
            // order: get_camdetail with picture=detail, then image_adjust twice with the same
            // combined parameters, then privacymode, then set_vmdarea. The method only builds the
            // arrays and sends nothing.
            int iRet = 0;
            DateTime dtStart = DateTime.Now;

            try
            {
                int iStart = 0;
                int iEnd = 0;
                int nGet = 0;
                List<string> listcgiParm = new List<string>();
                List<int> iHttpMethod = new List<int>();
                List<string> listnameValueStr = new List<string>();
                List<string> listcgiName = new List<string>();

                // procCount walks a tag table and its parameter table together, so each pair of
                // tables must keep the same length and order. The image tables hold 16 entries,
                // the privacy tables 10 and the motion tables 29.
                int procCount = 0;
                #region 「システム情報」設定情報アップロードパラメータへ変換

                // カメラ[画質調整]
                // SetdataからTag検索
                procCount = 0;
                while (procCount < IMAGE_ADJUST_305_TBL.Length)
                {
                    int iSearchPos = 0;
                    iStart = 0;
                    iEnd = 0;
                    // "BW," is the one image tag that must sit at the very start of the text or
                    // right after a newline. Every other tag is taken at its first occurrence
                    // anywhere in the text.
                    if ("BW," == IMAGE_ADJUST_305_TBL[procCount])
                    {
                        while (true)
                        {
                            // The inner loop ends when the position passes the end of the text,
                            // when no further match exists, or when a match at a line start has
                            // been used.
                            if (iSearchPos > strSetData.Length)
                            {
                                break;
                            }

                            // 'BW,'で始まっている行ならば、先頭1バイトが\n(CF)の行に対して処理を行う
                            iSearchPos = strSetData.IndexOf(IMAGE_ADJUST_305_TBL[procCount], iSearchPos);
                            if (iSearchPos < 0)
                            {
                                break;
                            }

                            // 先頭バイトが、'\n'(0A)があれば
                            string strBW = (0 == iSearchPos) ? "\n" : strSetData.Substring((iSearchPos - 1), 1);
                            if ("\n" == strBW)
                            {
                                // 白黒切替項目があれば取得
                                // 位置計算
                                // 開始位置は項目名より1byte空き
                                // 終了位置は終端が\n(CF)なので1byte引き
                                iStart = iSearchPos + IMAGE_ADJUST_305_TBL[procCount].Length + 1;
                                // iEnd holds a length, not an end index: the distance to the next
                                // '\n' minus two, minus iStart. For "BW," found at 100, iStart is
                                // 100 + 3 + 1 = 104; with the newline at 107 the length is 107 - 2
                                // - 104 = 1, so only the character at 104 is taken. If no '\n'
                                // follows, IndexOf returns -1, the length goes negative, and the
                                // value then ends at the next double quote.
                                iEnd = strSetData.IndexOf("\n", iStart) + ((-2) - iStart);
                                if (iEnd < 0)
                                {// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
                                    iEnd = strSetData.IndexOf("\"", iStart) - iStart;
                                }
                                // If neither a newline nor a quote follows, the length is negative
                                // and Substring throws. The generic handler then returns
                                // Cgi_Error/ELSE.
                                string strLumlev = strSetData.Substring(iStart, iEnd);
                                listnameValueStr.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_305_TBL[procCount], strLumlev));
                                // Only the first "BW," found at a line start is used; later ones
                                // are ignored.
                                break;
                            }
                            // A match that is not at a line start moves the search one character
                            // further, so the same match is not found again.
                            iSearchPos++;
                        }

                    }
                    else
                    {
                        // SetdataからTag検索
                        iSearchPos = strSetData.IndexOf(IMAGE_ADJUST_305_TBL[procCount], 0);
                        // A tag that is missing is skipped without error, so only settings present
                        // in the text are sent.
                        if (0 <= iSearchPos)
                        {
                            // 設定値取得
                            // 位置計算
                            // 開始位置は項目名より2byte空き
                            // 終了位置は終端が\n(CF)なので1byte引き
                            const int extraLength = 2;
                            // For example, with "BLC" found at 10, iStart is 10 + 3 + 2 = 15. A
                            // newline at 19 gives a length of 19 - 2 - 15 = 2, which takes
                            // characters 15 and 16 and drops the two characters before the
                            // newline.
                            iStart = iSearchPos + IMAGE_ADJUST_305_TBL[procCount].Length + extraLength;
                            iEnd = strSetData.IndexOf("\n", iStart) + ((-2) - iStart);
                            if (iEnd < 0)
                            {// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
                                iEnd = strSetData.IndexOf("\"", iStart) - iStart;
                            }
                            // The value goes into the name=value text without escaping, and it can
                            // be empty when the length works out to 0.
                            string strValue = strSetData.Substring(iStart, iEnd);
                            listnameValueStr.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_305_TBL[procCount], strValue));
                        }
                    }
                    ++procCount;
                }
                // nGet counts groups that produced pairs, not requests; the image group alone adds
                // three requests.
                if (0 < listnameValueStr.Count)
                {
                    nGet++;
                    iHttpMethod.Add(1); // post
                    object[] objParm0 = { };
                    // These Format calls have no placeholders and an empty argument array, so each
                    // returns its text unchanged.
                    listcgiName.Add(string.Format("/cgi-bin/get_camdetail", objParm0));

                    object[] objParm1 = { };
                    // The three lists grow in step, so entry i in each of them describes the same
                    // request.
                    listcgiParm.Add(string.Format("picture=detail", objParm1));

                    iHttpMethod.Add(1);
                    object[] objParm2 = { };
                    listcgiName.Add(string.Format("/cgi-bin/image_adjust", objParm2));
                    // CombainCGIParms turns every collected image pair into one parameter string
                    // for this request.
                    listcgiParm.Add(CombainCGIParms(listnameValueStr));

                    iHttpMethod.Add(1);
                    object[] objParm3 = { };
                    listcgiName.Add(string.Format("/cgi-bin/image_adjust", objParm3));
                    // The same parameter string is queued a second time, so the image settings are
                    // posted twice in a row after get_camdetail.
                    listcgiParm.Add(CombainCGIParms(listnameValueStr));

                    // Clearing the list lets the next group reuse it. The joined strings already
                    // queued are separate string values and are not affected.
                    listnameValueStr.Clear();
                }

                // カメラ[プライバシーゾーン]
                // SetdataからTag検索
                procCount = 0;
                while (procCount < PRIVACYMODE_305_TBL.Length)
                {
                    iStart = 0;
                    iEnd = 0;
                    int iSearchPos = 0;
                    iSearchPos = strSetData.IndexOf(PRIVACYMODE_305_TBL[procCount], 0);
                    if (0 <= iSearchPos)
                    {
                        // 位置計算
                        // 開始位置は項目名より2byte空き
                        // 終了位置は終端が\n(CF)なので1byte引き
                        const int extraLength = 2;
                        // Same two-character offset, length rule and quote fallback as for the
                        // image tags.
                        iStart = iSearchPos + PRIVACYMODE_305_TBL[procCount].Length + extraLength;         // name,=dataで区切り文字に*1
                        iEnd = strSetData.IndexOf("\n", iStart) + ((-2) - iStart);
                        if (iEnd < 0)
                        {// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
                            iEnd = strSetData.IndexOf("\"", iStart) - iStart;
                        }
                        string strPvZone = strSetData.Substring(iStart, iEnd);
                        listnameValueStr.Add(string.Format("{0}={1}", PRIVACYMODE_PARAM_305_TBL[procCount], strPvZone));
                    }
                    ++procCount;
                }

                // Every privacy pair found goes into a single privacymode request.
                if (0 < listnameValueStr.Count)
                {
                    nGet++;
                    iHttpMethod.Add(1); // post
                    object[] objParm4 = { };
                    listcgiName.Add(string.Format("/cgi-bin/privacymode", objParm4));
                    listcgiParm.Add(CombainCGIParms(listnameValueStr));
                    listnameValueStr.Clear();
                }
                //カメラ動体検知
                procCount = 0;
                while (procCount < VMDAREA_305_TBL.Length)
                {
                    iStart = 0;
                    iEnd = 0;
                    int iSearchPos = 0;
                    // As in the other groups, each tag is matched at its first occurrence anywhere
                    // in the text. A tag that is a prefix of another, such as VMDAREA and
                    // VMDAREA2, therefore matches whichever of them appears first.
                    iSearchPos = strSetData.IndexOf(VMDAREA_305_TBL[procCount], 0);
                    if (0 <= iSearchPos)
                    {
                        // 位置計算
                        // 開始位置は項目名より2byte空き
                        // 終了位置は終端が\n(CF)なので1byte引き
                        const int extraLength = 2;
                        iStart = iSearchPos + VMDAREA_305_TBL[procCount].Length + extraLength;          // name,=dataで区切り文字に*1
                        iEnd = strSetData.IndexOf("\n", iStart) + ((-2) - iStart);
                        if (iEnd < 0)
                        {// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
                            iEnd = strSetData.IndexOf("\"", iStart) - iStart;
                        }
                        // When the newline lies exactly two characters after iStart, the length is
                        // 0. It is widened to 2, so those two characters are read as the value.
                        if (0 == iEnd)
                        {
                            iEnd = 2;
                        }
                        string strVmdArea = strSetData.Substring(iStart, iEnd);
                        listnameValueStr.Add(string.Format("{0}={1}", VMDAREA_PARAM_305_TBL[procCount], strVmdArea));
                    }
                    ++procCount;
                }

                if (0 < listnameValueStr.Count)
                {
                    nGet++;
                    iHttpMethod.Add(1); // post
                    object[] objParm5 = { };
                    listcgiName.Add(string.Format("/cgi-bin/set_vmdarea", objParm5));
                    // All motion pairs go out together in a single set_vmdarea request.
                    listcgiParm.Add(CombainCGIParms(listnameValueStr));
                    listnameValueStr.Clear();
                }

                // アップロードするCGI情報返却
                if (0 < nGet)
                {
                    // ToArray copies the lists, so the caller gets arrays of equal length in
                    // request order.
                    iCGIhttpMethod = iHttpMethod.ToArray();
                    strCGIName = listcgiName.ToArray();
                    strCGIParm = listcgiParm.ToArray();
                }
                else
                {// 対象なし
                    // With no tags found, the caller gets empty arrays instead of null, and
                    // UploadSetdata1 reads strCGIName.Length on them directly.
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                }
                #endregion
                iRet = DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Client_Internal_Error, (int)eDllRetClientInternalError.WOK);
            }
            catch (AdminConsoleException e)
            {
                WriteAppLog(e);
                iRet = e.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                // Parsing exceptions, such as a negative Substring length, come back as
                // Cgi_Error/ELSE, and the ref arrays keep whatever they held before.
                iRet = DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Cgi_Error, (int)eDllRetClientInternalError.ELSE);
            }
            finally
            {
                string strRslt;
                if (true == DeviceCtrl.IsSuccess(iRet))
                {
                    strRslt = "OK";
                }
                else
                {
                    strRslt = "NG";
                }
                TimeSpan oTimeSpan = DateTime.Now - dtStart;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", oTimeSpan.TotalSeconds, strRslt));
            }
            return iRet;
        }

        /// <summary>
        /// 付加情報設定2にアップロードするパラメータ情報を作成する
        /// </summary>
        /// <param name="strSetData">付加情報設定値</param>
        /// <param name="iCGIhttpMethod">CGI名の中でHTTP-GETか、HTTP-POSTかの区別。1:HTTP-POST 0:HTTP-GET</param>
        /// <param name="strCGIName">アップするCGIコマンド</param>
        /// <param name="strCGIParm">アップするCGIパラメータ</param>
        /// <param name="breboot">CGI実行後の再起動有無の区別。1:再起動有り 0:再起動無し</param>
        /// <param name="camNwInfo">カメラのネットワーク情報</param>
        /// <returns>作成結果</returns>  
        /// <remarks>
        /// <para><b>Note :</b></para>
        /// <para>[htmloutsetfile.htm]以下パラメータ</para>
        /// <para></para>
        /// <para><b>Bug :</b></para>
        /// <para></para>
        /// </remarks>
        protected override int Setdata2ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo)
        {
            // Builds at most two POST requests. The first is set_bandwidth, from the first BWC tag
            // at a line start. The second is a network speed request, built only when the speed in
            // the text differs from camNwInfo.GetNetworkSpeed. Each request carries a single
            // name=value pair, and only the speed request is flagged for a reboot wait. The ref
            // arrays are assigned only when a request was built; otherwise they keep the values
            // the caller passed in.
            int iRet = 0;
            DateTime dtStart = DateTime.Now;

            try
            {
                int nGet = 0;
                List<int> iHttpMethod = new List<int>();
                List<string> listcgiName = new List<string>();
                List<string> listnameValueStr = new List<string>();
                List<bool> listRebootFlag = new List<bool>();

                #region 帯域制限設定アップロードパラメータへ変換
                // 'BWC'で始まっている行ならば、先頭1バイトが\n(CF)の行に対して処理を行う
                int iSearchPos = 0;
                // Same line-start rule as the "BW," image tag: a BWC match counts only at position
                // 0 or right after a newline.
                while (iSearchPos <= strSetData.Length)
                {
                    iSearchPos = strSetData.IndexOf("BWC", iSearchPos);
                    if (iSearchPos < 0)
                    {
                        break;
                    }

                    // 先頭バイトが、'\n'(0A)があれば
                    string strBW = (0 == iSearchPos) ? "\n" : strSetData.Substring((iSearchPos - 1), 1);
                    if ("\n" == strBW)
                    {
                        // Bandwidth項目があれば取得
                        // 位置計算
                        // 開始位置は項目名より5byte
                        // 終了位置は終端が\n(CF)なので1byte引き
                        const int extraLength = 5;
                        // The value starts five characters after the match, and the length rule is
                        // the same as in Setdata1ParamToUpload. For example, BWC at 0 with a
                        // newline at 10 gives iStart 5 and a length of 10 - 2 - 5 = 3.
                        int iStart = iSearchPos + extraLength;
                        int iEnd = strSetData.IndexOf("\n", iStart) + ((-2) - iStart);
                        if (iEnd < 0)
                        {// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
                            iEnd = strSetData.IndexOf("\"", iStart) - iStart;
                        }
                        string strBW_BandWidth = strSetData.Substring(iStart, iEnd);
                        nGet++;
                        iHttpMethod.Add(1);

                        object[] objParm1 = { };
                        listcgiName.Add(string.Format("/cgi-bin/set_bandwidth", objParm1));

                        // Here each list entry is the full parameter string of its own request,
                        // not a pair to be combined with others.
                        listnameValueStr.Add(string.Format("bandwidth={0}", strBW_BandWidth));
                        // A bandwidth change is sent without any reboot wait afterwards.
                        listRebootFlag.Add(false);
                        // Only the first BWC at a line start is used, and the loop ends here.
                        break;
                    }
                    iSearchPos++;
                }
                #endregion

                #region ネットワーク情報へスピード設定変更ありならば、設定

                // SetdataからTag検索
                iSearchPos = 0;
                // SPEED has no line-start check; its first occurrence anywhere in the text is
                // used.
                iSearchPos = strSetData.IndexOf("SPEED", 0);
                if (0 <= iSearchPos)
                {
                    // 位置計算
                    // 開始位置は項目長分
                    // 終了位置は終端の位置 
                    const int extraLength = 7;
                    // The value starts seven characters after the match, two past the five letters
                    // of SPEED, and uses the same length and quote fallback rules.
                    int iStart = iSearchPos + extraLength;
                    int iEnd = strSetData.IndexOf("\n", iStart) + ((-2) - iStart);
                    if (iEnd < 0)
                    {// ターゲットDLLの付加情報最終オプションの後にはデリミタが付かない仕様なため
                        iEnd = strSetData.IndexOf("\"", iStart) - iStart;
                    }
                    string strNw_Speed = strSetData.Substring(iStart, iEnd);

                    // When a SPEED tag exists, camNwInfo must not be null: a null value throws,
                    // and the handler returns Cgi_Error/ELSE. An unchanged speed adds no request,
                    // so it triggers no restart.
                    if (strNw_Speed != camNwInfo.GetNetworkSpeed)
                    {
                        nGet++;
                        iHttpMethod.Add(1); // post
                        object[] objParm2 = { };
                        listcgiName.Add(string.Format("/cgi-bin/network", objParm2));
                        listnameValueStr.Add(string.Format("speed={0}", strNw_Speed));
                        // This is the one request flagged true, which makes UploadSetdata2 wait
                        // for the camera to restart after sending it.
                        listRebootFlag.Add(true);
                    }
                }
                #endregion

                // アップロードするCGI情報返却
                if (0 < nGet)
                {
                    // The four arrays stay in step: index i in each of them describes one request.
                    iCGIhttpMethod = iHttpMethod.ToArray();
                    strCGIName = listcgiName.ToArray();
                    strCGIParm = listnameValueStr.ToArray();
                    breboot = listRebootFlag.ToArray();
                }
                // Success is returned even when no request was built.
                iRet = DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Client_Internal_Error, (int)eDllRetClientInternalError.WOK);
            }
            catch (AdminConsoleException e)
            {
                WriteAppLog(e);
                iRet = e.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                iRet = DeviceCtrl.MakeDllRetCode((int)eDllRetErrClass.Cgi_Error, (int)eDllRetClientInternalError.ELSE);
            }
            finally
            {
                string strRslt;
                if (true == DeviceCtrl.IsSuccess(iRet))
                {
                    strRslt = "OK";
                }
                else
                {
                    strRslt = "NG";
                }
                TimeSpan oTimeSpan = DateTime.Now - dtStart;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}", oTimeSpan.TotalSeconds, strRslt));
            }

            return iRet;
        }
        /// <summary>
        /// 音声収音の感度レベルの数値のテーブルを作る
        /// </summary>
        protected override void CreateDeviceValTableAudioSens()
        {
            // Plain pass-through, so this model uses the base audio sensitivity table.
            base.CreateDeviceValTableAudioSens();
        }

        /// <summary>
        /// JPEG解像度のパラメータテーブル作成
        /// </summary>
        protected override void CreateDeviceValTableJpegResolution()
        {
            // Plain pass-through to the base JPEG resolution table.
            base.CreateDeviceValTableJpegResolution();
        }

        /// <summary>
        /// MPEG解像度のパラメータテーブル作成
        /// </summary>
        protected override void CreateDeviceValTableMpegResolution()
        {
            // Plain pass-through to the base MPEG resolution table.
            base.CreateDeviceValTableMpegResolution();
        }

        /// <summary>
        /// MPEG送信優先のパラメータテーブル作成
        /// </summary>
        protected override void CreateDeviceValTableMpegTransmissionPriority()
        {
            // Registers a two-entry table for the transmission priority setting that maps index 0
            // to 0 and index 1 to 1. It replaces any table the base class stored under that key.
            const bool isStKinds = true;                      // STD   :true

            Dictionary<int, object> onOffTable = new Dictionary<int, object>();
            onOffTable.Add(0, 0);   //帯域重視
            onOffTable.Add(1, 1);   //フレームレート      

            // Comparing true with ContainsKey gives the same result as ContainsKey alone. Both
            // branches leave exactly this table under the key.
            if (isStKinds == m_DeviceValTable.ContainsKey((int)DeviceCtrl.eCamCtrlVal.MpegTransmissionPriority))
            {
                m_DeviceValTable[(int)DeviceCtrl.eCamCtrlVal.MpegTransmissionPriority] = onOffTable;
            }
            else
            {
                m_DeviceValTable.Add((int)DeviceCtrl.eCamCtrlVal.MpegTransmissionPriority, onOffTable);
            }
        }

        /// <summary>
        /// MPEGフレームレートのパラメータテーブル作成
        /// </summary>
        protected override void CreateDeviceValTableMpegFramerate()
        {
            // Maps indexes 0 to 7 onto frame-rate strings, so index 3 gives "7.5" and index 7
            // gives "30". The values are strings, not numbers.
            const bool isSpMb = true;                         // SP    :true

            Dictionary<int, object> onOffTable = new Dictionary<int, object>();
            onOffTable.Add(0, "1");
            onOffTable.Add(1, "3");
            onOffTable.Add(2, "5");
            onOffTable.Add(3, "7.5");
            onOffTable.Add(4, "10");
            onOffTable.Add(5, "15");
            onOffTable.Add(6, "20");
            onOffTable.Add(7, "30");
            // Same replace-or-add rule as the transmission priority table, this time under the
            // MpegFrameMode key.
            if (isSpMb == m_DeviceValTable.ContainsKey((int)DeviceCtrl.eCamCtrlVal.MpegFrameMode))
            {
                m_DeviceValTable[(int)DeviceCtrl.eCamCtrlVal.MpegFrameMode] = onOffTable;
            }
            else
            {
                m_DeviceValTable.Add((int)DeviceCtrl.eCamCtrlVal.MpegFrameMode, onOffTable);
            }
        }

        /// <summary>
        /// MPEG帯域制限のパラメータテーブル作成
        /// </summary>
        protected override void CreateDeviceValTableMpegBandwidth()
        {
            // Plain pass-through to the base MPEG bandwidth table.
            base.CreateDeviceValTableMpegBandwidth();
        }

        /// <summary>
        /// 動体検知感度レベルの数値のテーブルを作る
        /// </summary>
        protected override void CreateDeviceValTableVmdDetectSensitive()
        {
            // Plain pass-through to the base motion sensitivity table.
            base.CreateDeviceValTableVmdDetectSensitive();
        }

        /// <summary>
        /// MPEG（H264）関連について、CGIコマンドを作成する。
        /// </summary>
        /// <param name="deviceProperty">本体プロパティ情報の格納先</param>
        /// <param name="strCGITexts">CGI電文作成情報（カメラ部）</param>
        /// <returns>変換結果</returns>
        /// <remarks>
        /// <para><b>Note :</b></para>
        /// <para> </para>
        /// <para><b>Bug :</b></para>
        /// <para>特になし</para>
        /// </remarks>
        protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // The cast expects deviceProperty to be a PropCamera; any other type throws
            // InvalidCastException here.
            PropCamera propCamera = (PropCamera)deviceProperty;

            // 最終取得値をチェック
            if (false == propCamera.UploadTargetFlag[(int)DeviceCtrl.eCamCtrlVal.MpegMode])     // MPEGモード
            {
                // Returning 0 adds nothing to strCGITexts and skips the base method entirely.
                return 0;
            }

            int iCamMpegMode = (int)propCamera.GetValue((int)DeviceCtrl.eCamCtrlVal.MpegMode);
            // Mode 0 switches the inherited CGI and parameter name tables to their H.264 names
            // before the base class builds the requests. This method does not switch them back for
            // other modes.
            if (0 == iCamMpegMode)
            {// H.264であれば
                ChangeToMpegH264CGI();
            }
            return base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);
        }

        /// <summary>
        /// MPEG2S（H264複数ストリーム）関連について、CGIコマンドを作成する。
        /// </summary>
        /// <param name="deviceProperty">本体プロパティ情報の格納先</param>
        /// <param name="strCGITexts">CGI電文作成情報（カメラ部）</param>
        /// <returns>変換結果</returns>
        /// <remarks>
        /// <para><b>Note :</b></para>
        /// <para></para>
        /// <para><b>Bug :</b></para>
        /// <para></para>
        /// </remarks>
        protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            PropCamera propCamera = (PropCamera)deviceProperty;

            // 最終取得値をチェック
            if (false == propCamera.UploadTargetFlag[(int)DeviceCtrl.eCamCtrlVal.MpegMode])   // MPEGモード
            {
                return 0;
            }

            int iCamMpegMode = (int)propCamera.GetValue((int)DeviceCtrl.eCamCtrlVal.MpegMode);
            // Same switch as in CreateCgiTextMpeg, so either method can be the first to run it;
            // running it twice writes the same values.
            if (0 == iCamMpegMode)
            {// H.264であれば
                ChangeToMpegH264CGI();
            }
            return base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);
        }

        /// <summary>
        /// JPEG撮影モード選択関連について、CGIコマンドを作成する。
        /// </summary>
        /// <param name="deviceProperty">本体プロパティ情報の格納先</param>
        /// <param name="strCGITexts">CGI電文作成情報（カメラ部）</param>
        /// <returns>変換結果</returns>
        protected override int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Adds two requests, the JPEG resolution parameter with value 1 and then the capture
            // mode, unless the camera already reports the wanted mode. Before switching to mode 1,
            // it reads several setup pages. It refuses with QvgaInUse when SD card, FTP, alarm FTP
            // or log recording conflicts with the change, and with GetSettingFailed when a page
            // lacks an expected marker. HTTP failures throw AdminConsoleException with the raw
            // status code, because this method has no handler of its own.
            String strParm;
            int iRet;

            PropCamera deviceProp = (PropCamera)deviceProperty;

            if (false == deviceProp.UploadTargetFlag[(int)DeviceCtrl.eCamCtrlVal.JpegImageCaptureMode])	// 「JPEG撮影モード選択」
            {
                return 0;
            }
            // The support check uses the property object's model number, not this class's ModelNo
            // getter.
            if (false == deviceProp.IsSupportProperty(deviceProp.ModelNo, (int)DeviceCtrl.eCamCtrlVal.JpegImageCaptureMode))
            {
                return 0;
            }

            int iCamImageCaptureMode = (int)deviceProp.GetValue((int)DeviceCtrl.eCamCtrlVal.JpegImageCaptureMode);

            string strRslt;

            // 撮影モードが既に指定のサイズになっているか
            WebResult wret = eq.HttpGet("/cgi-bin/setdata", StdProtocolCommon.ResponseTypes.String);
            if (!eq.IsSuccess(wret.StatusCode))// 失敗
            {
                throw new AdminConsoleException(wret.StatusCode);
            }

            strRslt = wret.ResponseString;
            string strTitle = "IMAGESELECT,\"";
            string strResult; 
            // The current IMAGESELECT value is taken from the setdata reply with the inherited
            // GetKeywordString. A null or empty result skips the comparison and the method goes on
            // to build the requests.
            strResult = GetKeywordString(strTitle, strRslt, true);

            if (false == string.IsNullOrEmpty(strResult))                                     // 設定値を持っていれば
            {
                // 現在の設定値が以下の文字列で始まっていたら変更しない

                string imageselectString = String.Empty;

                if (0 == iCamImageCaptureMode)
                {
                    imageselectString = "1.3m";// 1MW,...
                }
                else if (1 == iCamImageCaptureMode)
                {
                    imageselectString = "3m";  // 3MW,...
                }

                // HTMLから取り出した文字列がimageselectStringで始まっているか
                if (0 == strResult.IndexOf(imageselectString, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    // The prefix match ignores case, so with mode 1 a current value starting with
                    // "3M" returns here. For a mode other than 0 or 1 the prefix stays empty, and
                    // IndexOf of an empty string returns 0, so any non-empty current value also
                    // returns here.
                    return 0;
                }
            }

            // 撮影モードが1の場合のみ、記録・ログの使用状態をチェックする
            if (1 == iCamImageCaptureMode)
            {
                // ① 【SDカード】ページを開く(カメラ再起動を行うと、画面が変わるので、ページの再読み込みを行う必要がある）
                // ② SDカード使用の有無と使用条件をチェック　使用中の場合：エラー
                // ③ 【ローカルファイル記録[ＦＴＰサーバー]】の有無と使用条件をチェック
                // ④ 【NASサーバー記録】ページを開く
                // ⑤ NASサーバー記録使用の有無と使用条件をチェック
                // ⑥ 【FTPサーバー記録[アラーム記録]】ページを開く
                // ⑦ FTPサーバー記録[アラーム記録]使用の有無と使用条件をチェック
                // ⑨ 【システムログ/アクティブログ】ページを開く
                // ⑩ システムログ/アクティブログ使用の有無と使用条件をチェック
                // ⑪ ALLチェックでNGならエラー

                // ① 【SDカード】ページを開く
                WebResult webSdCardResult = eq.HttpGet("/admin/setup_sdcard.html", StdProtocolCommon.ResponseTypes.String);
                // Each page fetch that fails throws at once. Each missing marker returns
                // GetSettingFailed before any request has been added.
                if (false == eq.IsSuccess(webSdCardResult.StatusCode))
                {// 失敗
                    throw new AdminConsoleException(webSdCardResult.StatusCode);
                }
                // ② SDカード使用の有無と使用条件をチェック　使用中の場合：エラー
                string strSdcardPrivRecUse = FindKeywordByHtmlText(webSdCardResult.ResponseString, "var giUseSd =");
                if (true == string.IsNullOrEmpty(strSdcardPrivRecUse))
                {
                    return (int)DeviceCtrl.eOpFailedClass.GetSettingFailed;
                }
                // Semicolons and double quotes are stripped before parsing. A failed TryParse
                // leaves 0, which counts as not in use.
                strSdcardPrivRecUse = strSdcardPrivRecUse.Replace(";", string.Empty);
                strSdcardPrivRecUse = strSdcardPrivRecUse.Replace("\"", string.Empty);
                int sdCardPrivRecUse = 0;
                Int32.TryParse(strSdcardPrivRecUse, out sdCardPrivRecUse);

                if (sdCardPrivRecUse == 1)
                {// SDカード記録する場合
                    // SDカード記憶域の形状が「ローカル」か
                    string strSdCardType = FindKeywordByHtmlText(webSdCardResult.ResponseString, "var gsSdMode =");
                    if (true == string.IsNullOrEmpty(strSdCardType))
                    {
                        return (int)DeviceCtrl.eOpFailedClass.GetSettingFailed;
                    }

                    // Only a local SD recording mode is checked for QVGA; any other SD mode lets
                    // the change through.
                    if (strSdCardType.IndexOf(@"local", System.StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {// local記録の場合、QVGA不正
                        // localに記録して、且つQVGAかをチェック
                        string strSdCardResol = FindKeywordByHtmlText(webSdCardResult.ResponseString, "var sResolution =");
                        if (true == string.IsNullOrEmpty(strSdCardResol))
                        {
                            return (int)DeviceCtrl.eOpFailedClass.GetSettingFailed;
                        }
                        strSdCardResol = strSdCardResol.Replace(";", string.Empty);
                        strSdCardResol = strSdCardResol.Replace("\"", string.Empty);
                        int sdCardResol = 0;
                        Int32.TryParse(strSdCardResol, out sdCardResol);
                        // 解像度がQVGA：エラー
                        if (sdCardResol == (int)DeviceCtrl.eValCameraParam.JpegResolutionQvga)
                        {// QVGA
                            // QvgaInUse and GetSettingFailed are returned as plain failure codes,
                            // not built through MakeDllRetCode.
                            return (int)DeviceCtrl.eOpFailedClass.QvgaInUse; //＜SDカード記録中はQVGAに変更できない＞
                        }
                    }
                }

                // ③ 【ローカルファイル記録[ＦＴＰサーバー]】の有無と使用条件をチェック
                WebResult webFtpPrivRecResult = eq.HttpGet("/admin/setup_tcftp.html", StdProtocolCommon.ResponseTypes.String);
                if (false == eq.IsSuccess(webFtpPrivRecResult.StatusCode))
                {// 失敗
                    throw new AdminConsoleException(webFtpPrivRecResult.StatusCode);
                }
                // The same strip-and-parse steps are repeated for each page that follows.
                string strFtpPrivRecUse = FindKeywordByHtmlText(webFtpPrivRecResult.ResponseString, "var iTimerCtr =");
                if (true == string.IsNullOrEmpty(strFtpPrivRecUse))
                {
                    return (int)DeviceCtrl.eOpFailedClass.GetSettingFailed;
                }
                strFtpPrivRecUse = strFtpPrivRecUse.Replace(";", string.Empty);
                strFtpPrivRecUse = strFtpPrivRecUse.Replace("\"", string.Empty);
                int ftpPrivRecUse = 0;
                Int32.TryParse(strFtpPrivRecUse, out ftpPrivRecUse);
                if (ftpPrivRecUse == 1)
                {// FTP記録する場合
                    // 解像度がQVGA：エラー
                    string strFTPPrivRecReso = FindKeywordByHtmlText(webFtpPrivRecResult.ResponseString, "var iResolution =");
                    if (true == string.IsNullOrEmpty(strFTPPrivRecReso))
                    {
                        return (int)DeviceCtrl.eOpFailedClass.GetSettingFailed;
                    }
                    strFTPPrivRecReso = strFTPPrivRecReso.Replace(";", string.Empty);
                    strFTPPrivRecReso = strFTPPrivRecReso.Replace("\"", string.Empty);
                    int ftpPrivRecReso = 0;
                    Int32.TryParse(strFTPPrivRecReso, out ftpPrivRecReso);
                    if (ftpPrivRecReso == (int)DeviceCtrl.eValCameraParam.JpegResolutionQvga)
                    {
                        return (int)DeviceCtrl.eOpFailedClass.QvgaInUse; //＜FTPサーバー記録中はQVGAに変更できない＞
                    }
                }
                // ④ 【NASサーバー記録】ページを開く(※③で設定しているので、開かなくてもチェック可）
                // ⑤ NASサーバー記録使用の有無と使用条件をチェック　　     有りならば⑥へ

                // ⑥ 【FTPサーバー記録[アラーム記録]】ページを開く
                WebResult webAlarmResult = eq.HttpGet("/cgi-bin/get_alarm", StdProtocolCommon.ResponseTypes.String);
                // The alarm settings come from a CGI reply rather than a setup page, but they are
                // read with the same marker search.
                if (false == eq.IsSuccess(webAlarmResult.StatusCode))
                {// 失敗
                    throw new AdminConsoleException(webAlarmResult.StatusCode);
                }
                // ⑦ FTPサーバー記録[アラーム記録]使用の有無と使用条件をチェック
                string strFtpAlarmUse = FindKeywordByHtmlText(webAlarmResult.ResponseString, "var iFtpAlarm =");
                if (true == string.IsNullOrEmpty(strFtpAlarmUse))
                {
                    return (int)DeviceCtrl.eOpFailedClass.GetSettingFailed;
                }
                strFtpAlarmUse = strFtpAlarmUse.Replace(";", string.Empty);
                strFtpAlarmUse = strFtpAlarmUse.Replace("\"", string.Empty);
                int ftpAlarmUse = 0;
                Int32.TryParse(strFtpAlarmUse, out ftpAlarmUse);
                if (ftpAlarmUse == 1)
                {// FTPアラーム記録する場合
                    // 解像度がQVGA：エラー
                    string strFtpAlarmReso = FindKeywordByHtmlText(webAlarmResult.ResponseString, "var sResolution =");
                    if (true == string.IsNullOrEmpty(strFtpAlarmReso))
                    {
                        return (int)DeviceCtrl.eOpFailedClass.GetSettingFailed;
                    }
                    strFtpAlarmReso = strFtpAlarmReso.Replace(";", string.Empty);
                    strFtpAlarmReso = strFtpAlarmReso.Replace("\"", string.Empty);
                    int ftpAlarmReso = 0;
                    Int32.TryParse(strFtpAlarmReso, out ftpAlarmReso);
                    if (ftpAlarmReso == (int)DeviceCtrl.eValCameraParam.JpegResolutionQvga)
                    {
                        return (int)DeviceCtrl.eOpFailedClass.QvgaInUse; //＜FTPサーバー記録（アラーム記録）中はQVGAに変更できない＞
                    }
                }

                // ⑨ 【システムログ/アクティブログ】ページを開く
                WebResult webLogResult = eq.HttpGet("/admin/setup_system.html", StdProtocolCommon.ResponseTypes.String);
                if (false == eq.IsSuccess(webLogResult.StatusCode))
                {// 失敗
                    throw new AdminConsoleException(webLogResult.StatusCode);
                }
                // ⑩ システムログ/アクティブログ使用の有無と使用条件をチェック
                string strLogUse = FindKeywordByHtmlText(webLogResult.ResponseString, "var sPriority =");
                if (true == string.IsNullOrEmpty(strLogUse))
                {
                    return (int)DeviceCtrl.eOpFailedClass.GetSettingFailed;
                }
                strLogUse = strLogUse.Replace(";", string.Empty);
                strLogUse = strLogUse.Replace("\"", string.Empty);
                int logUse = 0;
                Int32.TryParse(strLogUse, out logUse);
                if (logUse == 1)
                {// (スタンダード/アクティブ)ログ有効
                    string strEnvLog = FindKeywordByHtmlText(webLogResult.ResponseString, "var skind =");
                    if (true == string.IsNullOrEmpty(strEnvLog))
                    {
                        return (int)DeviceCtrl.eOpFailedClass.GetSettingFailed;
                    }
                    // Any log kind containing "jpeg", in any case, blocks the change; other kinds
                    // let it through.
                    if (strEnvLog.IndexOf(@"jpeg", System.StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {// アクティブログ時、QVGA不正
                        return (int)DeviceCtrl.eOpFailedClass.QvgaInUse; //＜(スタンダード/アクティブ)ログ有効時はQVGAに変更できない＞
                    }
                }
            }

            strParm = string.Empty;
            // The resolution parameter is always built with value 1, whatever the capture mode,
            // and its request goes into the list ahead of the capture mode request.
            iRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegResolution, 1, ref strParm);
            if (DeviceCtrl.SUCCESS != iRet)
            {
                return iRet;
            }

            // CGI電文格納領域取得
            CGIText cgi;
            cgi = new CGIText();
            // Both requests take their CGI names from the inherited name table, looked up by
            // record kind.
            cgi.CGIName = GetCgiName((int)CamCtrl.eRecKinds.JpegRec);
            cgi.CGIParm = strParm;

            // CGI電文リストに格納
            strCGITexts.Add(cgi);

            strParm = string.Empty;
            iRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode, iCamImageCaptureMode, ref strParm);
            // If this second build fails, the resolution request added above stays in strCGITexts.
            if (DeviceCtrl.SUCCESS != iRet)
            {
                return iRet;
            }

            // CGI電文格納領域取得
            cgi = new CGIText();
            cgi.CGIName = GetCgiName((int)CamCtrl.eRecKinds.ImageCaptureMode);
            cgi.CGIParm = strParm;

            // CGI電文リストに格納
            strCGITexts.Add(cgi);

            return DeviceCtrl.SUCCESS;
        }

        /// <summary>
        /// VMD（動体検知）関係について、CGIコマンドを作成する。
        /// </summary>
        /// <param name="deviceProperty">本体プロパティ情報の格納先</param>
        /// <param name="strCGITexts">CGI電文作成情報（カメラ部）</param>
        /// <returns>変換結果</returns>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Builds one motion-detection request that combines area coordinates, per-area states
            // and the sensitivity, each as far as the property object marks it supported. Nothing
            // is added when VmdEnable is not flagged for upload or is false. Otherwise the request
            // is added even if no part contributed a parameter.
            PropCamera deviceProp = (PropCamera)deviceProperty;

            if (false == deviceProp.UploadTargetFlag[(int)DeviceCtrl.eCamCtrlVal.VmdEnable])                // VMD有効無効
            {
                return 0;
            }

            // 動体検知が有効でなければ
            if (false == (bool)deviceProp.GetValue((int)DeviceCtrl.eCamCtrlVal.VmdEnable))             // VMD有効無効
            {
                return 0;
            }

            String strVmdParm = null;

            List<string> strParmList = new List<string>();

            // 登録上限数
            int iMaxCount = deviceProp.GetMaximumPropertyItemCount((int)DeviceCtrl.eCamCtrlVal.VmdArea);

            // カメラ[動体検知エリア座標]
            if (true == deviceProp.IsSupportProperty(deviceProp.ModelNo, (int)DeviceCtrl.eCamCtrlVal.VmdArea))
            {
                System.Drawing.Point pos;       // 座標

                strVmdParm = null;
                // Area numbers sent to the camera are 1-based, while property indexes are 0-based,
                // so iProcCount starts at 1 and reads index iProcCount - 1. With a maximum of 4,
                // the loop reads indexes 0 to 3 and sends areas 1 to 4, up to four parameters
                // each.
                int iProcCount = 1;    // 登録上限数からの処理回数取得
                // A maximum of 0 or less skips the loop, which as a do-while would otherwise run
                // at least once.
                if (0 < iMaxCount)
                {
                    do
                    {
                        Object obVmdArea = deviceProp.GetValue((int)DeviceCtrl.eCamCtrlVal.VmdArea, iProcCount - 1);
                        // A null area is skipped, which leaves a gap in the numbering instead of
                        // shifting later areas down.
                        if (null != obVmdArea)
                        {
                            AlarmVmdArea vmdArea = (AlarmVmdArea)obVmdArea;

                            // 上線X座標
                            pos = vmdArea.PosTopLeft;
                            // strVmdParm is reused for every call; its text is added to the list
                            // right after each successful build. Any failure returns at once, and
                            // the request is never added.
                            int iRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric, iProcCount, pos.X, ref strVmdParm);
                            if (DeviceCtrl.SUCCESS != iRet)
                            {
                                return iRet;
                            }
                            strParmList.Add(strVmdParm);

                            // 上線Y座標
                            pos = vmdArea.PosTopLeft;
                            iRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric, iProcCount, pos.Y, ref strVmdParm);
                            if (DeviceCtrl.SUCCESS != iRet)
                            {
                                return iRet;
                            }
                            strParmList.Add(strVmdParm);

                            // 下線X座標
                            pos = vmdArea.PosBottomRight;
                            iRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric, iProcCount, pos.X, ref strVmdParm);
                            if (DeviceCtrl.SUCCESS != iRet)
                            {
                                return iRet;
                            }
                            strParmList.Add(strVmdParm);

                            // 下線Y座標
                            pos = vmdArea.PosBottomRight;
                            iRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric, iProcCount, pos.Y, ref strVmdParm);
                            if (DeviceCtrl.SUCCESS != iRet)
                            {
                                return iRet;
                            }
                            strParmList.Add(strVmdParm);
                        }
                        iProcCount++;
                    } while (iProcCount - 1 < iMaxCount);
                }
            }

            // カメラ[動体検知エリア。状態]
            if (true == deviceProp.IsSupportProperty(deviceProp.ModelNo, (int)DeviceCtrl.eCamCtrlVal.VmdAreaState))
            {
                strVmdParm = null;
                // This loop counts from 0 and passes iProcCount + 1 as the area number, which
                // matches the 1-based numbering of the coordinates.
                int iProcCount = 0;        // 処理回数

                if (0 < iMaxCount)
                {// ブロック最大分ループ
                    do
                    {
                        Object obVmdState = deviceProp.GetValue((int)DeviceCtrl.eCamCtrlVal.VmdAreaState, iProcCount);
                        if (obVmdState != null)
                        {
                            // A true state is sent as 1 and false as 0; the cast throws if the
                            // stored value is not a bool.
                            int iRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdState, DeviceCtrl.eValueKinds.eValNumeric, iProcCount + 1, (((bool)obVmdState == true) ? 1 : 0), ref strVmdParm);
                            if (DeviceCtrl.SUCCESS != iRet)
                            {
                                return iRet;
                            }
                            strParmList.Add(strVmdParm);
                        }
                        iProcCount++;
                    } while (iProcCount < iMaxCount);
                }

                // カメラ[動体検知感度]
                if (true == deviceProp.IsSupportProperty(deviceProp.ModelNo, (int)DeviceCtrl.eCamCtrlVal.VmdDetectSensitive))
                {
                    // The sensitivity is read once, from index 0, and only when area states are
                    // supported, since this check sits inside that block.
                    Object obVmdSens = deviceProp.GetValue((int)DeviceCtrl.eCamCtrlVal.VmdDetectSensitive, (int)0);
                    if (obVmdSens != null)
                    {
                        strVmdParm = null;
                        // Uses the shorter CreateCGIParm overload, which takes no area number.
                        int iRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdDetectSensitive, (int)obVmdSens, ref strVmdParm);
                        if (DeviceCtrl.SUCCESS != iRet)
                        {
                            return iRet;
                        }
                        strParmList.Add(strVmdParm);
                    }
                }
            }

            // 作成したパラメータをまとめて送信する
            CGIText cgi = new CGIText();
            // The CGI name comes from the VmdArea entry of the inherited name table.
            cgi.CGIName = GetCgiName((int)CamCtrl.eRecKinds.VmdArea);
            // All collected parameters are joined into one string, and the request is added even
            // when the list is empty.
            cgi.CGIParm = CombainCGIParms(strParmList);

            // CGI電文リストに格納
            strCGITexts.Add(cgi);

            return DeviceCtrl.SUCCESS;
        }

        #region Private Methods

        /// <summary>
        /// H.264関連のCGIコマンド(set_h264、set_h264_2)とパラメータ名が、
        ///  Mpeg関連のcgiになるように、CGIコマンドテーブルをリロードする。
        /// </summary>
        private void ChangeToMpegH264CGI()
        {
            // CGI電文取得領域（MPEGタブページ情報）を、H.264用へ更新する
            m_CgiNameTable[(int)CamCtrl.eRecKinds.Mpeg] = "set_h264";
            // These writes change the instance's inherited tables in place, so later lookups of
            // the Mpeg and Mpeg2 names return the H.264 names until something else writes these
            // entries.
            m_CgiNameTable[(int)CamCtrl.eRecKinds.Mpeg2] = "set_h264_2";

            // CGIパラメータテーブルのH264関連もリロードする
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            // Each template keeps a {0} placeholder for the parameter value; only the name in
            // front of it changes to the H.264 form.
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
