/*
 * Controls the SW175 camera model on top of the SC384 controller: it reports its model number and
 * setup file names, downloads the camera's setup file, reads print data over HTTP, and turns saved
 * setup text back into CGI requests for upload. GetCamEvr sends one cam_evr request for the
 * address and size chosen by m_GetCamEvrProcCnt, then unpacks the reply into address, size and
 * data byte arrays. Setdata1ParamToUpload and Setdata3ParamMergeFlgToUpload search the setup text
 * for keys from the static tables and build parallel lists of HTTP method, CGI path and parameter
 * string, where entry n of each list describes the same request. Because the tables are private
 * static, these methods only ever read this class's own copies.
 */
using System;
using System.Net;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using System.Diagnostics;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;


namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// カメラ装置制御クラス （SW175）
    /// </summary>
    public class CamCtrlSW175 : CamCtrlSC384
    {
        #region 各種定義
        #region - 設定ファイル関連 -
        //設定ファイル内文字列
        // カメラ機能設定
        private static string[] SET_CAMFUNC_384_TBL =
        {
            "PREHOME",
            "PREAUTO",
            "PRESELF",
            "PREIMHOLD",
            "ZOOM",
            "PTZDPMODE"
        };

        // カメラ機能設定(Parm名)
        private static string[] SET_CAMFUNC_PARAM_384_TBL =
        {
            "hp",
            "atmode",
            "selfreturn",
            "imghold",
            "elzoom",
            "ptz_display"
        };

        // 画質調整情報
        private static string[] IMAGE_ADJUST_384_TBL =
        {
            "WHITEBAL",     //ホワイトバランス
            "APERTURE",     //鮮鋭度 
            "SENSITIVITY",  //スローシャッター
            "BLC",          //バックライト補正
            "ALCELC",       //オートゲインコントロール
            "MEGASD",       //手ブレ補正
            "SHUTTER",      //シャッター

            "AGC",          //AGCレベル
            "DNR",          //DNRレベル
            "CHROMA",       //色の濃さ
            "PEDESTAL",     //ノイズレベル
            "BW,",          //白黒モード　※部分一致のため，末尾に「,」を付与
            "BWLEVEL",      //白黒しきい値
            "BWTIME",       //白黒しきい値時間
            "DARKCOMP",     //低照度補正
            "RVOL",         //赤の入出力レベル
            "BVOL",         //青の入出力レベル
            "FACESD"        //顔検出による自動露出補正
        };

        // 画質調整情報（画質調整情報）
        private static string[] IMAGE_ADJUST_PARAM_384_TBL =
        {
            "whitebalance",         //ホワイトバランス
            "sharpness",            //鮮鋭度
            "slowshutter",          //スローシャッター
            "blc",                  //バックライト補正
            "alc_elc",              //オートゲインコントロール
            "sd",                   //手ブレ補正
            "shutter",              //シャッター     
            "agc",                  //AGCレベル
            "dnr",                  //DNRレベル
            "chroma",               //色の濃さ
            "pedestal",             //ノイズレベル
            "black_white",          //白黒モード
            "black_white_level",    //白黒しきい値
            "black_white_time",     //白黒しきい値時間
            "dark_revise",          //低照度補正
            "rvol",                 //赤の入出力レベル
            "bvol",                 //青の入出力レベル
            "sd_face"               //顔検出による自動露出補正
        };

        // 画質調整情報(プライバシーマスク)
        private static string[] IMAGE_ADJUST_384_TBL2 =
        {
            "CGI_IMAGE_ADJUST_MASKAREA"     //プライバシーマスク
        };

        // 画質調整情報(プライバシーマスク)（画質調整情報）
        private static string[] IMAGE_ADJUST_PARAM_384_TBL2 =
        {
            "mask=set&maskarea"     //プライバシーマスク
        };

        // 移動物体検知設定
        private static string[] VMDAREA_384_TBL =
        {
            "VMDULX1",      //エリア１検知枠開始Ｘ座標 
            "VMDULY1",      //エリア１検知枠開始Ｙ座標 
            "VMDBRX1",      //エリア１検知枠終了Ｘ座標
            "VMDBRY1",      //エリア１検知枠終了Ｙ座標

            "VMDULX2",      //エリア２検知枠開始Ｘ座標 
            "VMDULY2",      //エリア２検知枠開始Ｙ座標 
            "VMDBRX2",      //エリア２検知枠終了Ｘ座標
            "VMDBRY2",      //エリア２検知枠終了Ｙ座標

            "VMDULX3",      //エリア３検知枠開始Ｘ座標 
            "VMDULY3",      //エリア３検知枠開始Ｙ座標 
            "VMDBRX3",      //エリア３検知枠終了Ｘ座標
            "VMDBRY3",      //エリア３検知枠終了Ｙ座標

            "VMDULX4",      //エリア４検知枠開始Ｘ座標 
            "VMDULY4",      //エリア４検知枠開始Ｙ座標 
            "VMDBRX4",      //エリア４検知枠終了Ｘ座標
            "VMDBRY4",      //エリア４検知枠終了Ｙ座標

            "VMDAREA",      //エリア１しきい値
            "VMDAREA2",     //エリア２しきい値
            "VMDAREA3",     //エリア３しきい値
            "VMDAREA4",     //エリア４しきい値

            "PRENO",        //「エリア検出時に表示する定型文章番号」 
            "VMDSTATUS1",   //エリア１状態 
            "VMDSTATUS2",   //エリア２状態 
            "VMDSTATUS3",   //エリア３状態 
            "VMDSTATUS4",   //エリア４状態 
            "VMDSENSE",     //感度
            "VMDSENSE2",    //侵入速度
            "VMDSENSE3",    //移動方向
            "VMDSENSE4",    //最小サイズ
            "VMDLIGHTC",    //照明制御抑止
        };

        // 移動検出設定設定パラメータ
        private static string[] VMDAREA_PARAM_384_TBL =
        {
            "area1_ulx",    //エリア１検知枠開始Ｘ座標
            "area1_uly",    //エリア１検知枠開始Ｙ座標 
            "area1_brx",    //エリア１検知枠終了Ｘ座標
            "area1_bry",    //エリア１検知枠終了Ｙ座標
            
            "area2_ulx",    //エリア２検知枠開始Ｘ座標
            "area2_uly",    //エリア２検知枠開始Ｙ座標 
            "area2_brx",    //エリア２検知枠終了Ｘ座標
            "area2_bry",    //エリア２検知枠終了Ｙ座標

            "area3_ulx",    //エリア３検知枠開始Ｘ座標
            "area3_uly",    //エリア３検知枠開始Ｙ座標 
            "area3_brx",    //エリア３検知枠終了Ｘ座標
            "area3_bry",    //エリア３検知枠終了Ｙ座標

            "area4_ulx",    //エリア４検知枠開始Ｘ座標
            "area4_uly",    //エリア４検知枠開始Ｙ座標 
            "area4_brx",    //エリア４検知枠終了Ｘ座標
            "area4_bry",    //エリア４検知枠終了Ｙ座標

            "area1_th",     //エリア１しきい値
            "area2_th",     //エリア２しきい値
            "area3_th",     //エリア３しきい値
            "area4_th",     //エリア４しきい値

            "preno=0",      //「エリア検出時に表示する定型文章番号」 
            "area1_state",  //エリア１状態 
            "area2_state",  //エリア２状態 
            "area3_state",  //エリア３状態 
            "area4_state",  //エリア４状態 
            "area_sens",    //感度
            "area_sens2",   //侵入速度
            "area_sens3",   //移動方向
            "area_sens4",   //最小サイズ
            "suspend_ld"    //照明制御抑止
        };
        #endregion
        #endregion

        #region プロパティ
        /// <summary>
        /// Overrides the base model number with SW175_RE, so code that branches on ModelNo treats
        /// this instance as that model.
        /// </summary>
        public override int ModelNo {
            get { return (int)DeviceCtrl.ModelNoEnum.SW175_RE; }
        }

        /// <summary>
        /// Read-only views of the setup file names. CurSetupFileName goes through
        /// CurrentSetupFile6, which returns the inherited m_CurSetupFileName field.
        /// </summary>
        public string CurSetupFileName
        {
            get { return CurrentSetupFile6; }
        }
        /// <summary>
        /// Returns SetupFolder, which the constructor sets to "C:\\".
        /// </summary>
        public string SetupFolerName
        {
            get { return SetupFolder; }
        }
        /// <summary>
        /// Returns NewSetupFile, which the constructor sets to "iprosetup.dat".
        /// </summary>
        public string NewSetupFileName
        {
            get { return NewSetupFile; }
        }
        #endregion

        #region 変数
        // 設定情報取得関連
        protected string CurrentSetupFile6 { get { return m_CurSetupFileName; } }  //現在ファイル名

        //設定ファイルアップロード関連
        protected string SetupFolder;    //設定対象ファイルフォルダ名
        /// <summary>
        /// Name used when a new setup file is created. The constructor assigns it, so it is null
        /// only if construction failed before that step.
        /// </summary>
        protected string NewSetupFile;  //新規作成ファイル名
        #endregion


        #region コンストラクタ
        /// <summary>
        /// The disposed flag becomes true only after both defaults are assigned. If an exception
        /// escapes first, the finally block calls base.Dispose(true) to release what the base
        /// constructors set up, and the exception still reaches the caller.
        /// </summary>
        public CamCtrlSW175()
        {
            bool disposed = false;
            try
            {
                NewSetupFile = "iprosetup.dat";  //新規作成ファイル名
                SetupFolder = "C:\\";
                disposed = true;
            }
            finally
            {
                //コンストラクタが例外で終了したときはDisposeを呼び出す。
                if (false == disposed)
                {
                    base.Dispose(true);
                }
            }
        }
        #endregion


        #region パブリック メソッド
        /// <summary>
        /// SW175 設定ファイルをPCへ転送する
        /// </summary>
        /// <param name="ipAddr">カメラ装置IPアドレス。</param>
        /// <param name="strWinSavePath">パソコンフォルダのパス。</param>
        /// <returns></returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            //現在ファイル名取得
            string strSaveFileName = CurrentSetupFile6;
            // Saves on the PC under the camera's current setup file name. The false and 2
            // arguments are passed unchanged, and the other overload passes the same pair.
            return DownloadSetupFile_Multi(ipAddr, strWinSavePath, strSaveFileName, false, 2);
        }

        /// <summary>
        /// SW175 設定ファイルをPCへ転送する。
        /// </summary>
        /// <param name="ipAddr">カメラ装置IPアドレス。</param>
        /// <param name="strWinSavePath">パソコンフォルダのパス。</param>
        /// <param name="strWinSaveFileName">パソコンフォルダの保存ファイル名。</param>
        /// <returns></returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            // Same as the overload above, except that the caller chooses the name of the saved
            // file on the PC.
            return DownloadSetupFile_Multi(ipAddr, strWinSavePath, strWinSaveFileName, false, 2);
        }


        /// <summary>
        /// カメラ装置から印字情報取得
        /// </summary>
        /// <param name="ipAddr">カメラ装置IPアドレス。</param>
        /// <param name="numData"> ADDRESS数。</param>
        /// <param name="addData">ADDRESSデータ。</param>
        /// <param name="sizeData">SIZEデータ。</param>
        /// <param name="resData">RESデータ。</param>
        /// <returns>処理結果コードを返す。</returns>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            #region <<変数宣言>>
            // Stays 0 until the try block succeeds or a catch block stores an error code. The
            // finally block reads it to choose the OK/NG label for the timing line.
            int lngRetCode = 0;
            // 処理経過時間計測
            DateTime dtStart = DateTime.Now;
            string strResult = "OK";
            string strCamEvrAddr = null;
            string strCamEvrSize = null;
            #endregion

            WebResult ret = null;
            string buf = null;	//応答文字列

            // Failures inside this block are logged and turned into a return code rather than
            // thrown. This includes parsing exceptions from a malformed reply. Once
            // m_GetCamEvrProcCnt reaches 131, the else branch clears m_GetCamEvrProcFlg and
            // returns success without sending a request or touching the ref arrays.
            try
            {
                // ProtocolHttpインスタンス生成
                ProtocolHttp http = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);

                //カウンタ初期化対策
                if (m_GetCamEvrProcCnt < 131)
                {
                    //処理続行フラグ
                    m_GetCamEvrProcFlg = true;
                    #region プロパティセット（Address、Size取得）
                    // PropCameraSW175 maps the current counter value to the address and size
                    // strings for this request. A false return becomes Cam_GetPrintInfo_Error,
                    // with the counter value as the sub code.
                    PropCameraSW175 propcmr = new PropCameraSW175();
                    if (!propcmr.CamEvrAddrSizeGet(m_GetCamEvrProcCnt, ref strCamEvrAddr, ref strCamEvrSize))
                    {
                        // データ取得失敗
                        throw new AdminConsoleException(MakeDllRetCode((uint)DllError.ID.Cam_GetPrintInfo_Error, m_GetCamEvrProcCnt));
                    }
                    #endregion

                    //cam_evr?mode=re&Add=???&Size=???
                    string strRequest = string.Format("/cgi-bin/cam_evr?mode=re&add={0}&size={1}", strCamEvrAddr, strCamEvrSize);

                    // webクライアントに送る記号コードを格納した文字列型変数
                    // HTTPプロトコルで定めれられている記号の意味を付与して文字列変数に挿入
                    ret = http.HttpGet(strRequest, StdProtocolCommon.ResponseTypes.Html);

                    // A non-success HTTP status is reported as Cam_GetPrintInfo_Error, with the
                    // status code as the sub code.
                    if (!http.IsSuccess(ret.StatusCode))
                    {
                        // データ取得失敗
                        throw new AdminConsoleException(MakeDllRetCode((uint)DllError.ID.Cam_GetPrintInfo_Error, ret.StatusCode));
                    }

                    buf = string.Copy(ret.ResponseString);
                    int pos = 0;

                    System.Text.Encoding enc = System.Text.Encoding.GetEncoding("UTF-8");
                    #region <<NOP>>
                    // The reply is scanned in order: sAddress, then sSize after it, then sData
                    // after that. Each search starts just past the previous hit, so the three
                    // markers must appear in that order for the values to be read correctly.
                    pos = buf.IndexOf("var sAddress", 0);
                    // "var sAddress" is 12 characters long, so adding 16 skips four more
                    // characters to reach the value. The value runs up to the next double quote
                    // and is parsed as a hex Int16.
                    int param_s_add = pos + 16;
                    int param_e_len = buf.IndexOf('"', param_s_add) - param_s_add;
                    // ８ビットデータに変換
                    short iData = Int16.Parse(buf.Substring(param_s_add, param_e_len), NumberStyles.HexNumber);
                    // バイトオーダー置換え
                    byte[] temp1 = BitConverter.GetBytes(iData);
                    // The bytes are reversed so that the high byte comes first. For example,
                    // "01A0" parses to 416; BitConverter gives {0xA0, 0x01} on a little-endian
                    // machine, and after the reversal addData is {0x01, 0xA0}.
                    byte[] temp2 = new byte[temp1.Length];
            
                    for (int i = 0; i < temp2.Length; ++i)
                    {
                        temp2[i] = temp1[temp1.Length - i - 1];
                    }
                    addData = temp2;
                    #endregion

                    #region <<SIZE>>
                    pos = buf.IndexOf("var sSize", pos + 1);

                    int param_s_size = pos + 13;	//"var sSize" + "="(1文字分)初めの「"」のインデックス分をカット
                    int param_e_size = buf.IndexOf('"', param_s_size) - param_s_size;
                    short Tmp;
                    // Unlike the address, the size keeps BitConverter's machine byte order. For
                    // example, "0010" parses to 16 and gives {0x10, 0x00} on a little-endian
                    // machine.
                    Tmp= Int16.Parse(buf.Substring(param_s_size, param_e_size),NumberStyles.HexNumber);
                    byte[] oData = BitConverter.GetBytes(Tmp);
                    sizeData = oData;
                    #endregion

                    #region <<RES>>
                    pos = buf.IndexOf("var sData", pos + 1);

                    pos = pos + 13;	//"var sData" + =(1文字分)初めの「"」のインデックス分をカット
                    int p3 = buf.IndexOf('"', pos) - pos;
                    string temp3 = buf.Substring(pos, p3);

                    // The data text is returned as its UTF-8 bytes, with no hex decoding. The
                    // array sized here is replaced by the one GetBytes returns.
                    byte[] dataTemp = new byte[enc.GetByteCount(temp3)];
                    dataTemp = enc.GetBytes(temp3);
                    resData = dataTemp;
                    #endregion

                    //プリンタ接続状態0x01
                    byte[] PrinterData = BitConverter.GetBytes(Int16.Parse(string.Format("1", (new object[] { }))));
                    // numData is always the two bytes of the value 1, which is {0x01, 0x00} on a
                    // little-endian machine. This is the printer-connected state named in the
                    // comment above.
                    numData = PrinterData;
                    // Success is reported only after all three values have been parsed and stored
                    // into the ref arrays.
                    lngRetCode = (int)DeviceCtrl.MakeDllRetCode(DllError.ID.Normal, DllError.SubID.Normal);
                }
                else
                {
                    //レスポンス送信必要なし
                    m_GetCamEvrProcFlg = false;
                    //正常系戻り値
                    return (int)DeviceCtrl.MakeDllRetCode(DllError.ID.Normal, DllError.SubID.Normal);
                }
            }
            catch (AdminConsoleException e)
            {
                WriteAppLog(e);
                // The error code comes from the throw sites above, so the sub code still carries
                // the counter value or the HTTP status.
                lngRetCode = e.ErrorCode;   //エラーID設定
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                // Any other exception maps to Cam_GetPrintInfo_Error with the Default sub code. An
                // example is a Substring call that fails because a marker or a closing quote is
                // missing from the reply.
                lngRetCode = (int)MakeDllRetCode(DllError.ID.Cam_GetPrintInfo_Error, DllError.SubID.Default);
            }
            finally
            {
                // 処理結果名を文字列に格納
                if (DeviceCtrl.IsSuccess(lngRetCode))
                {
                    strResult = "OK";
                }
                else
                {
                    strResult = "NG";
                }
                // 経過時間計算
                TimeSpan span = DateTime.Now - dtStart;
                // A debug-only timing line, written on success and on failure alike.
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                    span.TotalSeconds,
                    ConvertIp.ToString(ipAddr.GetAddressBytes()),
                    strResult));
            }

            return lngRetCode;
        }

        

        /// <summary>
        /// 設定ファイル取得情報として受け取った文字列配列内に"付加情報設定1(パラメータ0)"の開始部分を探索し、
        /// 発見された場合は、その内容をCGIパラメータに設定して、
        /// PMにカメラ装置の情報を設定する処理を呼び出すために情報を集計する。
        /// 主に機能説明書、通知書、SC384の付加情報設定1(パラメータ0)に該当。
        /// </summary>
        /// <param name="strSetData">設定ファイル取得情報として受け取った文字列配列内の"付加情報設定1(パラメータ0)"。</param>
        /// <param name="iCGIhttpMethod">カメラ装置に送信するCGIのHTTPメソッドを格納する配列。</param>
        /// <param name="strCGIName">カメラ装置に送信するCGIの名称。</param>
        /// <param name="strCGIParm">カメラ装置に送信するCGIのパラメータ。</param>
        /// <returns>処理結果(DeviceCtrl.MakeDllRetCode) を戻す。</returns>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            string strBuffTmp; // 一時バッファ用変数
            string strWk;             // 作業用文字列を格納する変数
            #region <<変数宣言>>
            int lngRetCode = 0;
            // 処理経過時間計測
            DateTime dtStart = DateTime.Now;
            string strResult = "OK";
            #endregion
            int wTemp; // 取得した情報設定値用一時変数
            StringBuilder sbStrWork = null;
            // i is the loop index for every table. j, k, l and m are used only when decoding the
            // privacy mask.
            int i, j, k, l, m;
            // Counts the setting groups that produced at least one request. It only decides
            // whether the ref arrays are replaced at the end.
            int iCagIdx = 0;
            int iFindIdx = 0;
            int iFindIdxBak = 0;
            int iFindLen = 0;

            AdminConsoleException adminConsoleException = null;
            Exception e = null;

            // カメラ機能設定
            List<string> CamFuncList = new List<string>();
            // Three parallel lists that always receive one entry each per request, so index n in
            // each list refers to the same request. Their order is the order of the requests.
            List<int> CamFuncCgiMethodList = new List<int>();
            List<string> CamFuncCGIList = new List<string>();
            List<string> CamFuncParmList = new List<string>();

            try
            {
                #region カメラ機能設定
                // For each camera-function key, only its first occurrence anywhere in strSetData
                // is used. The value starts two characters past the end of the key and ends two
                // characters before the next "\n". For example, if "ZOOM" is found at 100, the
                // value starts at 106; with the next "\n" at 110, its length is 110 - (2 + 106) =
                // 2.
                for (i = 0; i < SET_CAMFUNC_384_TBL.Length; i++)
                {
                    iFindIdx = 0;
                    iFindIdxBak = 0;
                    iFindLen = 0;

                    iFindIdx = strSetData.IndexOf(SET_CAMFUNC_384_TBL[i], 0);
                    if (0 <= iFindIdx)
                    {
                        iFindIdxBak = iFindIdx + SET_CAMFUNC_384_TBL[i].Length + 2;
                        // If no "\n" follows, or the line is too short, the length comes out
                        // negative. In that case the value ends at the next double quote instead,
                        // with nothing trimmed.
                        iFindLen = strSetData.IndexOf("\n", iFindIdxBak) - (2 + iFindIdxBak);
                        if (iFindLen < 0)
                        {
                            iFindLen = strSetData.IndexOf("\"", iFindIdxBak) - (0 + iFindIdxBak);
                        }
                        strBuffTmp = strSetData.Substring(iFindIdxBak, iFindLen);
                        // The parameter name is taken from the same index of
                        // SET_CAMFUNC_PARAM_384_TBL, so the two tables must keep the same order
                        // and length.
                        CamFuncList.Add((SET_CAMFUNC_PARAM_384_TBL[i] + "=" + strBuffTmp));
                    }
                }

                // All camera-function values found are joined by CombainCGIParms into a single
                // set_camfunc GET request. If no key is found, no request is added.
                if (0 < CamFuncList.Count)
                {
                    iCagIdx++;
                    CamFuncCgiMethodList.Add((int)PmCommon.EXECUTEMODE.GET);
                    CamFuncCGIList.Add("/cgi-bin/set_camfunc");
                    CamFuncParmList.Add(CombainCGIParms(CamFuncList));
                    CamFuncList.Clear();
                }
                #endregion
                #region 画質調整情報
                // 画質調整情報
                List<string> ImageFuncList = new List<string>();
                // The image-adjust keys are read like the camera-function keys, with one
                // exception: "BW," has its own search rule, handled first.
                for (i = 0; i < IMAGE_ADJUST_384_TBL.Length; i++)
                {
                    iFindIdx = 0;
                    iFindIdxBak = 0;
                    iFindLen = 0;


                    // 白黒モードの場合は複数見つかるので注意する
                    if (IMAGE_ADJUST_384_TBL[i] == "BW,")
                    {
                        // "BW," includes its comma, so a match on a longer key that merely begins
                        // with BW is rejected. A match also counts only at the start of a line,
                        // meaning at index 0 or just after "\n". Any other match restarts the
                        // search one character further on.
                        while (true)
                        {
                            // Stops once the search position has moved past the end of the text,
                            // which ends the loop when no line-start match exists.
                            if (strSetData.Length < iFindIdx)
                            {
                                break;
                            }

                            // BW の場所を探す　
                            // ※同じ内容が他にもヒットする可能性がある。
                            iFindIdx = strSetData.IndexOf(IMAGE_ADJUST_384_TBL[i], iFindIdx);

                            // NOTヒット
                            if (iFindIdx < 0)
                            {
                                break;
                            }

                            // 行頭に存在するかチェックし、存在しなければ、もう一度探しに行く
                            strBuffTmp = (0 == iFindIdx) ? "\n" : strSetData.Substring(iFindIdx - 1, 1);
                            if (strBuffTmp == "\n")
                            {
                                // Adds 1 rather than 2 because the comma is already part of the
                                // key. The value therefore starts at the same offset from "BW" as
                                // other values do from their keys.
                                iFindIdxBak = iFindIdx + IMAGE_ADJUST_384_TBL[i].Length + 1;
                                iFindLen = strSetData.IndexOf("\n", iFindIdxBak) - (2 + iFindIdxBak);
                                if (iFindLen < 0)
                                {
                                    iFindLen = strSetData.IndexOf("\"", iFindIdxBak) - (0 + iFindIdxBak);
                                }
                                strBuffTmp = strSetData.Substring(iFindIdxBak, iFindLen);
                                ImageFuncList.Add((IMAGE_ADJUST_PARAM_384_TBL[i] + "=" + strBuffTmp));
                                // Only the first match at the start of a line is used.
                                break;
                            }
                            else
                            {
                                iFindIdx = iFindIdx + 1;
                            }
                        }


                        // Skips the general search below, so "BW," is never matched without the
                        // line-start check.
                        continue;
                    }

                    // Every other image-adjust key uses its first occurrence anywhere in the text,
                    // with no line-start check.
                    iFindIdx = strSetData.IndexOf(IMAGE_ADJUST_384_TBL[i], 0);
                    if (0 <= iFindIdx)
                    {
                        iFindIdxBak = iFindIdx + IMAGE_ADJUST_384_TBL[i].Length + 2;

                        iFindLen = strSetData.IndexOf("\n", iFindIdxBak) - (2 + iFindIdxBak);

                        if (iFindLen < 0)
                        {
                            iFindLen = strSetData.IndexOf("\"", iFindIdxBak) - (0 + iFindIdxBak);
                        }

                        strWk = strSetData.Substring(iFindIdxBak, iFindLen);
                        ImageFuncList.Add((IMAGE_ADJUST_PARAM_384_TBL[i] + "=" + strWk));
                    }
                }

                // The image-adjust group adds three requests in order: get_camdetail with
                // picture=detail, then image_adjust twice with the same joined parameters.
                if (0 < ImageFuncList.Count)
                {
                    iCagIdx++;
                    CamFuncCgiMethodList.Add((int)PmCommon.EXECUTEMODE.GET);
                    CamFuncCGIList.Add("/cgi-bin/get_camdetail");
                    CamFuncParmList.Add("picture=detail");

                    CamFuncCgiMethodList.Add((int)PmCommon.EXECUTEMODE.GET);
                    CamFuncCGIList.Add("/cgi-bin/image_adjust");
                    CamFuncParmList.Add(CombainCGIParms(ImageFuncList));

                    CamFuncCgiMethodList.Add((int)PmCommon.EXECUTEMODE.GET);
                    CamFuncCGIList.Add("/cgi-bin/image_adjust");
                    CamFuncParmList.Add(CombainCGIParms(ImageFuncList));

                    ImageFuncList.Clear();
                }
                #endregion
                #region 画質調整情報(プライバシーマスク)
                // Reads the privacy mask value and converts it from its stored form into hex.
                List<string> ImageFuncList2 = new List<string>();
                for (i = 0; i < IMAGE_ADJUST_384_TBL2.Length; i++)
                {
                    iFindIdx = 0;
                    iFindIdxBak = 0;
                    iFindLen = 0;

                    // The table holds only this key, so the else branch runs only if more keys are
                    // added. It sends such a value as found, converted to upper case.
                    if (IMAGE_ADJUST_384_TBL2[i] == "CGI_IMAGE_ADJUST_MASKAREA")
                    {
                        iFindIdx = strSetData.IndexOf(IMAGE_ADJUST_384_TBL2[i], 0);
                        if (0 <= iFindIdx)
                        {
                            iFindIdxBak = iFindIdx + IMAGE_ADJUST_384_TBL2[i].Length + 2;
                            iFindLen = strSetData.IndexOf("\n", iFindIdxBak) - (2 + iFindIdxBak);

                            if (iFindLen < 0)
                            {
                                iFindLen = strSetData.IndexOf("\"", iFindIdxBak) - (0 + iFindIdxBak);
                            }

                            strBuffTmp = strSetData.Substring(iFindIdxBak, iFindLen);
                            sbStrWork = new StringBuilder();

                            // A 48-character mask is read as six groups of eight characters. Each
                            // group becomes one byte, with the first character as the most
                            // significant bit, written as two hex digits. For example, "10000001"
                            // gives 128 + 1 = 129, written as "81". Any other length sends
                            // "000000000000".
                            if (48 == strBuffTmp.Length)
                            {
                                for (j = 0; j < strBuffTmp.Length; j = j + 7)
                                {
                                    l = 0;
                                    k = 7;
                                    for (m = 0; m < 8; m++)
                                    {
                                        strWk = strBuffTmp.Substring(m + j, 1);
                                        // A character that does not parse as an integer adds
                                        // nothing. A digit is shifted left by its place k, which
                                        // counts down from 7 to 0.
                                        if (true == int.TryParse(strWk, out wTemp))
                                        {
                                            l = (wTemp << k) + l;
                                        }

                                        k = k - 1;
                                    }

                                    j = j + 1;
                                    sbStrWork.Append(string.Format(null, "{0:x2}", l));
                                }
                            }
                            else
                            {
                                sbStrWork.Append("000000000000");
                            }
                            strWk = sbStrWork.ToString();
                            // Upper case, so for example "8a" is sent as "8A".
                            strWk = strWk.ToUpper();

                            // The parameter name itself contains "mask=set&", so the joined string
                            // also carries a mask=set pair.
                            ImageFuncList2.Add((IMAGE_ADJUST_PARAM_384_TBL2[i] + "=" + strWk));
                        }
                    }
                    else
                    {
                        iFindIdx = strSetData.IndexOf(IMAGE_ADJUST_384_TBL2[i], 0);
                        if (0 <= iFindIdx)
                        {
                            iFindIdxBak = iFindIdx + IMAGE_ADJUST_384_TBL2[i].Length + 2;
                            iFindLen = strSetData.IndexOf("\n", iFindIdxBak) - (2 + iFindIdxBak);

                            if (iFindLen < 0)
                            {
                                iFindLen = strSetData.IndexOf("\"", iFindIdxBak) - (0 + iFindIdxBak);
                            }

                            strWk = strSetData.Substring(iFindIdxBak, iFindLen);
                            strWk = strWk.ToUpper();

                            ImageFuncList2.Add((IMAGE_ADJUST_PARAM_384_TBL2[i] + "=" + strWk));
                        }
                    }
                }

                // Uses the same three-request pattern as the image-adjust group: get_camdetail
                // first, then image_adjust twice with the same parameters.
                if (0 < ImageFuncList2.Count)
                {
                    iCagIdx++;
                    CamFuncCgiMethodList.Add((int)PmCommon.EXECUTEMODE.GET);
                    CamFuncCGIList.Add("/cgi-bin/get_camdetail");
                    CamFuncParmList.Add("picture=detail");

                    CamFuncCgiMethodList.Add((int)PmCommon.EXECUTEMODE.GET);
                    CamFuncCGIList.Add("/cgi-bin/image_adjust");
                    CamFuncParmList.Add(CombainCGIParms(ImageFuncList2));

                    CamFuncCgiMethodList.Add((int)PmCommon.EXECUTEMODE.GET);
                    CamFuncCGIList.Add("/cgi-bin/image_adjust");
                    CamFuncParmList.Add(CombainCGIParms(ImageFuncList2));

                    ImageFuncList2.Clear();
                }
                #endregion
                #region 移動物体検知設定
                List<string> MotionFuncList = new List<string>();


                // Motion-detection keys are read with the first-occurrence rule. The four areas'
                // coordinates, thresholds, states and sensitivities all go into a single request.
                for (i = 0; i < VMDAREA_384_TBL.Length; i++)
                {
                    // PRENO is never read from the text; the literal "preno=0" is always added.
                    // This makes MotionFuncList non-empty on every run, so a set_vmdarea request
                    // is always produced.
                    if ("PRENO" == VMDAREA_384_TBL[i])
                    {
                        MotionFuncList.Add((VMDAREA_PARAM_384_TBL[i]));
                    }
                    else
                    {
                        iFindIdx = 0;
                        iFindIdxBak = 0;
                        iFindLen = 0;

                        iFindIdx = strSetData.IndexOf(VMDAREA_384_TBL[i], 0);
                        if (0 <= iFindIdx)
                        {
                            iFindIdxBak = iFindIdx + VMDAREA_384_TBL[i].Length + 2;
                            iFindLen = strSetData.IndexOf("\n", iFindIdxBak) - (2 + iFindIdxBak);
                            if (iFindLen < 0)
                            {
                                iFindLen = strSetData.IndexOf("\"", iFindIdxBak) - (0 + iFindIdxBak);
                            }

                            // An empty value is widened to two characters, so the two characters
                            // at the value position are sent instead.
                            if (0 == iFindLen) { iFindLen = 2; }

                            strBuffTmp = strSetData.Substring(iFindIdxBak, iFindLen);
                            MotionFuncList.Add((VMDAREA_PARAM_384_TBL[i] + "=" + strBuffTmp));
                        }
                    }
                }

                // Always true because of the PRENO entry, so this group always adds one
                // set_vmdarea GET request.
                if (0 < MotionFuncList.Count)
                {
                    iCagIdx++;
                    CamFuncCgiMethodList.Add((int)PmCommon.EXECUTEMODE.GET);
                    CamFuncCGIList.Add("/cgi-bin/set_vmdarea");
                    CamFuncParmList.Add(CombainCGIParms(MotionFuncList));

                    MotionFuncList.Clear();
                }
                #endregion

                // CGI名称用格納変数
                if (0 < iCagIdx)
                {
                    // Replaces the caller's arrays. Because the motion group always contributes a
                    // request, this happens on every run that reaches this point; after an
                    // exception, the caller's arrays are left unchanged.
                    iCGIhttpMethod = CamFuncCgiMethodList.ToArray();
                    strCGIName = CamFuncCGIList.ToArray();
                    strCGIParm = CamFuncParmList.ToArray();
                }
                // Success is set only after every group has been processed and the arrays have
                // been stored.
                lngRetCode = (int)DeviceCtrl.MakeDllRetCode(DllError.ID.Normal, DllError.SubID.Normal);

            }
            catch (AdminConsoleException acE)
            {
                adminConsoleException = acE;
                // 上位にAdminCosoleExceptionを投げる必要がないのでcatchしたらログ出力のみ行う
                WriteAppLog(adminConsoleException);
                // The exception's own error code is returned, and the exception itself is not
                // passed to the caller.
                lngRetCode = adminConsoleException.ErrorCode;
            }
            catch (Exception exE)
            {
                // Other exceptions map to SetUp_Setdata2CP_SysError. An example is a Substring
                // call that fails because a value has neither a "\n" nor a closing quote after it.
                e = exE;
                // 上位にAdminCosoleExceptionを投げる必要がないのでcatchしたら例外出力のみ行う
                WriteAppLog(e);
                // エラーID設定
                lngRetCode = (int)DeviceCtrl.MakeDllRetCode(DllError.ID.SetUp_Setdata2CP_SysError, DllError.SubID.Default);
            }
            finally
            {
                // 処理結果名を文字列に格納
                if (DeviceCtrl.IsSuccess(lngRetCode))
                {
                    strResult = "OK";
                }
                else
                {
                    strResult = "NG";
                }
                // 経過時間計算
                TimeSpan span = DateTime.Now - dtStart;
                // A debug-only timing line, written on success and on failure alike.
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}",
                    span.TotalSeconds,
                    strResult));
            }

            // Returns a result code; the requests are passed back through the ref arrays.
            return lngRetCode;
        }

        /// <summary>
        /// 分割プロパティページをまとめて設定する場合に使用するCGIの情報を戻します
        /// 派生クラスによって処理が異なる場合は派生クラスでの実装を行う
        /// </summary>
        /// <remarks>
        /// M（マージ）付のプロパティページの実装がされているクラスのみ実装する
        /// </remarks>
        /// <param name="strSetData">プロパティページ実装に使用する文字列</param>
        /// <param name="iCGIhttpMethodList">カメラ装置に送信するCGIのHTTPメソッドを格納する配列</param>
        /// <param name="strCGINameList">カメラ装置に送信するCGIの名称</param>
        /// <param name="strCGIParmList">カメラ装置に送信するCGIのパラメータ</param>
        /// <param name="brebootList">CGIを送信した後の再起動の要否を格納する配列</param>
        /// <returns>追加された内容の数</returns>
        protected override int Setdata3ParamMergeFlgToUpload(string strSetData, List<int> iCGIhttpMethodList, List<string> strCGINameList, List<string> strCGIParmList, List<bool> brebootList, Int64 mergeFlg)
        {
            #region 変数宣言
            int pos;
            int len;
            int paramSindex;
            // Counts the requests appended. The lists are added to and never cleared, so entries
            // the caller has already placed stay in front.
            int added = 0;
            #endregion

            #region M69 H.264画質の詳細設定 (H.264マルチ){host}
            // Bit 0 of mergeFlg enables both H.264 regions. For example, a mergeFlg of 1 or 3 runs
            // both regions and a mergeFlg of 2 runs neither; no other bit is checked in this
            // method.
            if ((int)(mergeFlg & ((Int64)1 << 0)) != 0)
            {
                for (int i = 0; i < SET_H264_MULTI_ADDR_ST1_TBL.Length; ++i)
                {
                    pos = 0;
                    // Searches again from each hit until it finds one directly followed by ",".
                    // Hits that lack the comma, such as a key inside a longer item, are passed
                    // over.
                    for (; pos <= strSetData.Length; ++pos)
                    {
                        // SET_H264_MULTI_ADDR_ST1_TBLの要素を検索
                        pos = strSetData.IndexOf(SET_H264_MULTI_ADDR_ST1_TBL[i], pos);
                        if (pos < 0)
                        {
                            break;
                        }
                        // 検出した文字列がパラメータの集合体の途中結果を含んでいる場合があるので、
                        // 文字の直後に , が無いかチェック
                        if (strSetData.Substring(pos + SET_H264_MULTI_ADDR_ST1_TBL[i].Length, 1) == ",")
                        {
                            break;
                        }
                    }

                    // A pos of -1 means no hit was followed by a comma, and a pos beyond the text
                    // length means the loop ran out. In either case, no request is added for this
                    // key.
                    if (pos < 0 || strSetData.Length < pos)
                    {
                        continue;
                    }

                    //文字列数 :設定値名 :+  :=
                    paramSindex = pos + SET_H264_MULTI_ADDR_ST1_TBL[i].Length + 2;
                    // Uses the same value-end rule as the other parsers: two characters before the
                    // next "\n", or else up to the next double quote.
                    len = strSetData.IndexOf("\n", paramSindex) - (2 + paramSindex);
                    if (len < 0)
                    {
                        len = strSetData.IndexOf("\"", paramSindex) - (0 + paramSindex);
                    }
                    string buff2 = strSetData.Substring(paramSindex, len);

                    ++added;
                    iCGIhttpMethodList.Add((int)PmCommon.EXECUTEMODE.GET);
                    strCGINameList.Add("/cgi-bin/set_h264");
                    // The parameter name comes from CGI_MULTI_ADDR_TBL at the same index, so that
                    // table needs at least as many entries as SET_H264_MULTI_ADDR_ST1_TBL.
                    strCGIParmList.Add(CGI_MULTI_ADDR_TBL[i] + "=" + buff2);
                    // Each request is marked as not needing a reboot after it is sent.
                    brebootList.Add(false);
                }
            }
            #endregion

            #region M69 H.264画質の詳細設定2 (H.264マルチ2){host}
            // Gated by the same bit 0 as the first region, so the two regions always run together
            // or not at all.
            if ((int)(mergeFlg & ((Int64)1 << 0)) != 0)
            {
                for (int i = 0; i < SET_H264_MULTI_ADDR_ST2_TBL.Length; ++i)
                {
                    // Unlike the first region, this uses the first occurrence anywhere in the
                    // text, with no check for a following comma.
                    pos = strSetData.IndexOf(SET_H264_MULTI_ADDR_ST2_TBL[i], 0);
                    if (pos < 0)
                    {
                        continue;
                    }

                    //文字列数 :設定値名 :+  :=
                    paramSindex = pos + SET_H264_MULTI_ADDR_ST2_TBL[i].Length + 2;
                    len = strSetData.IndexOf("\n", paramSindex) - (2 + paramSindex);
                    if (len < 0)
                    {
                        len = strSetData.IndexOf("\"", paramSindex) - (0 + paramSindex);
                    }
                    string buff2 = strSetData.Substring(paramSindex, len);

                    ++added;
                    iCGIhttpMethodList.Add((int)PmCommon.EXECUTEMODE.GET);
                    strCGINameList.Add("/cgi-bin/set_h264_2");
                    // Reuses the CGI_MULTI_ADDR_TBL names from the first region, but sends them to
                    // set_h264_2.
                    strCGIParmList.Add(CGI_MULTI_ADDR_TBL[i] + "=" + buff2);
                    brebootList.Add(false);
                }
            }
            #endregion

            // Returns how many requests were added, not a result code, so 0 means nothing matched
            // or bit 0 was clear.
            return added;
        }
        #endregion
    }
}
