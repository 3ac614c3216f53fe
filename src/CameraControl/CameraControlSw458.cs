/*
 * Drives one camera model over HTTP and builds the request lists for uploading its settings.
 * Setup-file downloads delegate to the inherited multi-download routine, and GetCamEvr reads one
 * stored block per call for counter values 0 to 16, parsing the camera's script-style reply into
 * byte arrays. Setdata1ParamToUpload scans a settings text for keys listed in paired static
 * tables, turns each found value into a name=value pair under the paired device parameter name,
 * and groups the pairs into parallel lists of CGI path, parameter string and method code, one
 * group per camera function. UploadCamEvr2 does nothing and reports success.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Globalization;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// SW458カメラ制御データクラスの定義
    /// </summary>
    public class CameraControlSw458 : CameraControlBase
	{
        // カメラ設定(基本設定)
        private static string[] SET_BASIC_396_TBL = { 
                "UPSIDEDOWN",
        };

        // カメラ設定(基本設定) 製品内設定名
        private static string[] SET_BASIC_PARAM_396_TBL = { 
                "upsidedown"
        };

        // カメラ設定(カメラ設定)
        private static string[] SET_CAMFUNC_384_TBL = 
        {
            "PREAUTO",
            "PRESELF"
        };

        // カメラ設定(カメラ設定) 本体内設定名
        private static string[] SET_CAMFUNC_PARAM_384_TBL = 
        {
            "atmode",
            "selfreturn"
        };

        // 画質調整
        private static string[] IMAGE_ADJUST_355_TBL = 
        {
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
            "BW,",              // BlackAndWhiteはCGIパラメータが指定値のため
			"DARKCOMP",
            "RVOL",
            "BVOL"
        };

        // 本体内設定名
        private static string[] IMAGE_ADJUST_PARAM_355_TBL = 
        {
            "whitebalance",     // ホワイトバランス
            "sharpness",        // 輪郭強調度
            "slowshutter",      // 遅くシャッター感度    
            "blc",              // 逆光補正
            "alc_elc",          // 電子シャッター
            "sd",               // ディテール
            "shutter",          // シャッター
            "agc",              // 自動ゲイン制御
            "dnr",              // ノイズ低減
            "chroma",           // 色調
            "pedestal",         // 映像レベル
            "black_white",      // 白黒(規定値固定設定用)
            "dark_revise",      // 低輝度補正
            "rvol",             // ホワイトバランスR
            "bvol"              // ホワイトバランスB
        };

        // 画質調整
        private static string[] IMAGE_ADJUST_355_TBL2 = 
        {
            "CGI_IMAGE_ADJUST_MASKAREA"   // 隠しマスク
        };

        // 本体内設定名
        private static string[] IMAGE_ADJUST_PARAM_355_TBL2 = 
        {
            "mask=set&maskarea"           // 隠しマスク
        };

        // プライバシーゾーン
        private static string[] PRIVACYMODE_355_TBL = 
        {
            "PRVULX1",
			"PRVULY1",
			"PRVBRX1",
			"PRVBRY1",
			"PRVULX2",
			"PRVULY2",
			"PRVBRX2",
			"PRVBRY2",
            "PRVULX3",
			"PRVULY3",
			"PRVBRX3",
			"PRVBRY3",
			"PRVULX4",
			"PRVULY4",
			"PRVBRX4",
			"PRVBRY4",
            "PRVMODE1",
            "PRVMODE2",
            "PRVMODE3",
            "PRVMODE4",
        };

        // 本体内設定名
        private static string[] PRIVACYMODE_PARAM_355_TBL = 
        {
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
            "zone1_display",
            "zone2_display",
            "zone3_display",
            "zone4_display",
        };

        // 動体検知
        private static string[] VMDAREA_355_TBL = 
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
            "VMDLIGHTC",
        };

        // 本体内設定名
        private static string[] VMDAREA_PARAM_355_TBL = 
        {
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
        /// 現在の設定ファイル名
        /// </summary>
		protected string CurrentSetupFile5 { get { return m_CurSetupFileName; } }

		/// <summary>
        /// 設定ファイル格納フォルダ
        /// </summary>
        protected string SetupFolder;

		/// <summary>
        /// 書込みファイル名
        /// </summary>
		protected string NewSetupFile;
        
		/// <summary>
        /// モデル番号を取得
        /// </summary>
		public override int ModelNo
        {
            get { return 116; }
        }

        #region パブリック プロパティ1

        /// <summary>
        /// 現在の設定ファイル名
        /// </summary>
        public string CurSetupFileName
        {
            // Reads the inherited m_CurSetupFileName through CurrentSetupFile5; this property
            // hides the inherited CurSetupFileName, so a caller holding a CameraControlBase
            // reference gets the base property instead.
            get { return this.CurrentSetupFile5; }
        }

        /// <summary>
        /// 設定ファイル格納フォルダ
        /// </summary>
        public string SetupFolerName
        {
            get { return this.SetupFolder; }
        }

        /// <summary>
        /// 書込みファイル名
        /// </summary>
        public string NewSetupFileName
        {
            get { return this.NewSetupFile; }
        }

		#endregion

		/// <summary>
		/// CameraControlSw458設定ファイルコンストラクタ
		/// </summary>
		public CameraControlSw458()
		{
            // Becomes true only after both fields are assigned; if an exception escapes before
            // that, the finally block calls Dispose(true) and the exception still propagates to
            // the caller.
            bool bCompleted = false;

			try
			{
              // SetupFolder and NewSetupFile start with these fixed values and are exposed
              // read-only through SetupFolerName and NewSetupFileName; nothing in this class
              // changes them afterwards.
              this.NewSetupFile = "iprosetup.dat";                      //サーバーへアップロード時のファイル名
              this.SetupFolder = "C:\\";                  //設定ファイル格納フォルダ
              bCompleted = true;
            }
			finally
			{
				if (!bCompleted)
				{ this.Dispose(true); }		// 不完全なコンストラクタはリソースを解放する
			}
        }

        /// <summary>
        /// 設定用ファイルのダウンロード
        /// </summary>
        /// <param name="ipAddr">カメラのIP</param>
        /// <param name="strWinSavePath">パソコン上の保存先フォルダパス</param>
        /// <returns></returns>
        public override int DownloadSetupFile(System.Net.IPAddress ipAddr
                                                ,string strWinSavePath  )
        {
            // Uses this class's CurSetupFileName, which returns the inherited m_CurSetupFileName,
            // as the save name.
            string strWinSaveFileName = this.CurSetupFileName;
            // Both overloads pass false and 2 unchanged to DownloadSetupFile_Multi; only the
            // source of the file name differs.
            return DownloadSetupFile_Multi(ipAddr, strWinSavePath, strWinSaveFileName
                                                                    , false
                                                                    , 2);
        }

        /// <summary>
        /// 設定用ファイルのダウンロード
        /// </summary>
        /// <param name="ipAddr">カメラのIP</param>
        /// <param name="strWinSavePath">パソコン上の保存先フォルダパス</param>
        /// <param name="strWinSaveFileName">パソコン上の保存ファイル名</param>
        /// <returns></returns>
        public override int DownloadSetupFile(System.Net.IPAddress ipAddr
                                                ,string strWinSavePath
                                                ,string strWinSaveFileName)
        {
            return DownloadSetupFile_Multi(ipAddr, strWinSavePath, strWinSaveFileName
                                                                    , false
                                                                    , 2);
        }

        /// <summary>
        /// 付加情報読込み
        /// </summary>
        /// <param name="numData">取得データ</param>
        /// <param name="addData">取得データ</param>
        /// <param name="sizeData">取得データ</param>
        /// <param name="resData">取得データ</param>
        /// <returns>リターンコード</returns>
        protected override int GetCamEvr(System.Net.IPAddress ipAddr
            , ref byte[] numData
            , ref byte[] addData
            , ref byte[] sizeData
            , ref byte[] resData)
        {
            // Starts as success so that the branch for counters of 17 or more returns success
            // without any request.
            int nRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            bool result = true;
            DateTime dtStart = DateTime.Now;

            try
            {
                WebResult webReplay = null;

                // The client is built before the counter check, so it is created even when no
                // request follows.
                ProtocolHttp httpCtrl = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);

                // Counter values 0 to 16 each read one block; from 17 on the in-progress flag is
                // set false and the ref arrays are left as passed.
                if (this.m_GetCamEvrProcCnt < 17)
                {
                    string strEEPROMParam = null;
                    string strSize = null;

                    // Set before the lookup and the request, so it is already true when either of
                    // them throws.
                    this.m_GetCamEvrProcFlg = true;

                    // (1) 付加情報設定のCGIで異なるパラメータをResProtocol.xmlから取得
                    PropCameraSW458 propCamera = new PropCameraSW458();
                    // The helper supplies the address and size strings for this counter; false
                    // aborts with a code built from 5007 and the counter.
                    if (!propCamera.CamEvrAddrSizeGet(this.m_GetCamEvrProcCnt,
                        ref strEEPROMParam, ref strSize))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007,
                            this.m_GetCamEvrProcCnt));
                    }

                    // (1) 付加情報読込みに必要なパラメータを製品から取得.
                    string strCgiParam = string.Format("/cgi-bin/cam_evr?mode={0}&add={1}&size={2}"
                        , "re"  //read
                        , strEEPROMParam
                        , strSize
                        );

                    // The reply is requested as a string and parsed purely by character positions
                    // below.
                    webReplay =
                        httpCtrl.HttpGet(strCgiParam, StdProtocolCommon.ResponseTypes.ResponseString);
                    if (!httpCtrl.IsSuccess(webReplay.StatusCode))
                    {
                        // An HTTP failure passes the returned status code as the second argument
                        // of the error code.
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007,
                                                        webReplay.StatusCode));
                    }

                    string strCamData;
                    strCamData = string.Copy(webReplay.ResponseString);

                    // (2) 取得データ(strCamData)を解析してparamsへ設定する.
                    int i;
                    int iStart = 0;
                    Encoding Enc = Encoding.UTF8;

                    // addressの取得
                    iStart = strCamData.IndexOf("var sAddress", 0);
                    // Skips the 12-character marker and four more characters; for var sAddress =
                    // "01A0" the value starts 16 characters after the marker's first character.
                    int iLength = 15 + iStart + 1;
                    // Counts up to the closing quote, giving 4 for the example above.
                    int iStop = strCamData.IndexOf("\"", iLength) - iLength;
                    // Hex text is parsed as Int16 and cast, so FFFF yields 65535 rather than
                    // failing; text that is not hex throws and ends in the general catch.
                    UInt16 iresult = (UInt16)Int16.Parse((strCamData.Substring(iLength, iStop)), System.Globalization.NumberStyles.AllowHexSpecifier);

                    byte[] iConvert = BitConverter.GetBytes(iresult);
                    // ネットワークバイトオーダーに変更
                    byte[] address = new byte[iConvert.Length];
                    // Reverses the host-order bytes; on a little-endian host 0x01A0 turns into
                    // {0x01, 0xA0}, high byte first.
                    for (i = 0; i < (int)address.Length; i++)
                    {
                        address[i] = iConvert[iConvert.Length - i - 1];
                    }
                    addData = address;

                    // sizeの取得
                    iStart = strCamData.IndexOf("var sSize", iStart + 1);
                    // The search for sSize starts just after the address marker, so the reply must
                    // list the address first; the 9-character marker plus four characters reaches
                    // the value.
                    iLength = 12 + iStart + 1;
                    iStop = strCamData.IndexOf("\"", iLength) - iLength;
                    iresult = (UInt16)Int16.Parse((strCamData.Substring(iLength, iStop)), System.Globalization.NumberStyles.AllowHexSpecifier);

                    // The size keeps host byte order, e.g. 0x0010 gives {0x10, 0x00} on a
                    // little-endian host, unlike the reversed address.
                    iConvert = BitConverter.GetBytes(iresult);
                    sizeData = iConvert;

                    // resultの取得
                    iStart = strCamData.IndexOf("var sData", iStart + 1);
                    // sData is searched after sSize, and iStart then jumps to the first character
                    // of its value.
                    iStart = 12 + iStart + 1;
                    int iResultLength = strCamData.IndexOf("\"", iStart) - iStart;
                    string sResult = strCamData.Substring(iStart, iResultLength);
                    int iByteCount = Enc.GetByteCount(sResult);
                    byte[] byreult = new byte[iByteCount];
                    // The data comes back as the UTF-8 bytes of the quoted text itself; the empty
                    // array created just above is discarded.
                    byreult = Enc.GetBytes(sResult);
                    resData = byreult;

                    // EEPROM番号の取得
                    iresult = UInt16.Parse(string.Format("{0}", m_GetCamEvrProcCnt, System.Globalization.NumberStyles.AllowHexSpecifier));
                    // The block number is the counter as two host-order bytes, e.g. 16 gives
                    // {0x10, 0x00} on a little-endian host.
                    iConvert = BitConverter.GetBytes(iresult);
                    numData = iConvert;

                    nRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                }
                else
                {
                    this.m_GetCamEvrProcFlg = false;

                    nRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                }
            }
            catch (AdminConsoleException acEx)
            {
                WriteAppLog(acEx);
                nRetCode = acEx.ErrorCode;      //エラーコード
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                // Any other exception, such as a Parse failure on non-hex text, becomes the code
                // built from 5007 and 5002.
                nRetCode = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            finally
            {
                string strResult = "NG";

                // result is always true, so OK is logged exactly when the code is a success;
                // Debug.WriteLine output exists only in DEBUG builds.
                if (result == DeviceCtrl.IsSuccess(nRetCode))
                {
                    strResult = "OK";
                }
                TimeSpan timeSpan = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine("【所要時間】カメラ部データ取得: "
                    + timeSpan.TotalSeconds + "秒 " + "IPv4Address:"
                    + ConvertIp.ToString(ipAddr.GetAddressBytes()) + " 結果:" + strResult);
            }

            return nRetCode;
        }

       /// <summary>
        /// 付加情報の設定1パラメータ設定
        /// </summary>
        /// <param name="strSetData">設定データ</param>
        /// <param name="iCGIhttpMethod">Http通信のメソッド</param>
        /// <param name="strCGIName">CGI名</param>
        /// <param name="strCGIParm">CGIパラメータ名</param>
        /// <returns>リターンコード</returns>
        protected override int Setdata1ParamToUpload(string strSetData, 
            ref int[] iCGIhttpMethod,
            ref string[] strCGIName,
            ref string[] strCGIParm
            )
        {
            // Only builds request lists from strSetData and sends nothing itself; each group
            // appends to the three lists in lockstep, so index k of the method, name and parameter
            // arrays describes one request.
            int nRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            DateTime dtStart = DateTime.Now;
            string strResult;

            int i;
            int idataStart;
            int iLength;
            int idataLength;
            int j;
            string strResult_setAd;
            string strResult_setAdmask;
            string strResult_setImageAd;
            string strResult_setPrivmd;
            string strResult_setVmd;
            string strStartTime;

            // Counts the requests appended; it always equals the count of each of the three lists.
            int strCgiCnt = 0;

            List<string> strCGINameList = new List<string>();
            List<int> iCgihttpMethodList = new List<int>();
            List<string> strCGIParmList = new List<string>();
            // Collects name=value pairs for the group being built; it is cleared after each group,
            // so pairs never carry over into the next request.
            List<string> strCGIPureParmList = new List<string>();
            try
            {
                ////SetBalanceSW458
                for (j = 0; j < SET_CAMFUNC_384_TBL.Length; j++)
                {
                    //文字列検索、文字列が無い場合は-1
                    idataStart = strSetData.IndexOf(SET_CAMFUNC_384_TBL[j], 0);
                    // IndexOf takes the first occurrence anywhere in the text, not only at a line
                    // start, so the order of lines in the settings text decides which occurrence
                    // is read.
                    if (-1 < idataStart)
                    {
                        // Skips the key and two more characters; for the line PREAUTO="1" followed
                        // by CR LF, the value starts right after the opening quote.
                        iLength = (idataStart + SET_CAMFUNC_384_TBL[j].Length + 2);
                        // The value ends two characters before the next LF, dropping the closing
                        // quote and CR; for PREAUTO="1" this gives length 1.
                        idataLength = strSetData.IndexOf("\n", iLength) - (2 + iLength);
                        // A negative length means no usable LF follows, as on a last line, so the
                        // value runs to the next double quote; with no quote either, Substring
                        // throws and the general catch returns the 5006/5002 code.
                        if (idataLength < 0)
                        {
                            idataLength = strSetData.IndexOf("\"", iLength) - iLength;
                        }

                        // 処理
                        strResult_setAd = strSetData.Substring(iLength, idataLength);
                        strStartTime = string.Format("{0}={1}", 
                            SET_CAMFUNC_PARAM_384_TBL[j], strResult_setAd);
                        // The value is copied as is, so whatever sits between the quotes reaches
                        // the camera under the paired parameter name.
                        strCGIPureParmList.Add(strStartTime);
                    }
                }

                // A group only produces a request when at least one of its keys was found.
                if (0 < strCGIPureParmList.Count)
                {
                    //カメラ設定CGIのcgi_Param作成
                    strCgiCnt = strCgiCnt + 1;
                    // Every request in the list carries the ResponseString response type as its
                    // method code.
                    iCgihttpMethodList.Add((Int32)StdProtocolCommon.ResponseTypes.ResponseString);
                    string strCgiPara = string.Format("/cgi-bin/set_camfunc");
                    strCGINameList.Add(strCgiPara);
                    // The collected pairs are passed to CombainCGIParms to form the single
                    // parameter string for this request.
                    strCGIParmList.Add(CombainCGIParms(strCGIPureParmList));
                    strCGIPureParmList.Clear();
                }


                ////SetAdSW458
                for (i = 0; i < IMAGE_ADJUST_355_TBL.Length; i++)
                {
                    // Reset per key so the BW, scan below starts from the beginning for each
                    // entry.
                    idataStart = 0;
                    iLength = 0;
                    idataLength = 0;

                    // BW, is matched only where it begins a line, right after an LF; the other
                    // keys in this table accept the first hit anywhere.
                    if (IMAGE_ADJUST_355_TBL[i] == "BW,")
                    {
                        while (true)
                        {
                            // Incremented before the first search, so matching starts at index 1
                            // and Substring(idataStart - 1, 1) below always has a valid index; a
                            // BW, at index 0 is never found.
                            idataStart++;
                            // Stops once the search position passes the end of the text.
                            if (idataStart > strSetData.Length)
                            {
                                break;
                            }

                            //文字列検索、文字列が無い場合は-1
                            idataStart = strSetData.IndexOf(IMAGE_ADJUST_355_TBL[i], idataStart);
                            if (0 > idataStart)
                            {
                                break;
                            }

                            // A hit not preceded by LF is skipped: the increment below plus the
                            // one at the loop top restart the search two characters after it.
                            if (strSetData.Substring(idataStart - 1, 1) == "\n")
                            {
                                // Only one character is skipped after the three-character key, so
                                // for BW,"0" followed by CR LF at index p the value starts at p +
                                // 4 and is one character long.
                                iLength = (idataStart + IMAGE_ADJUST_355_TBL[i].Length + 1);
                                idataLength = strSetData.IndexOf("\n", iLength) - (2 + iLength);
                                if (idataLength < 0)
                                {
                                    idataLength = strSetData.IndexOf("\"", iLength) - iLength;
                                }

                                // 処理

                                strResult_setAdmask = strSetData.Substring(iLength, idataLength);
                                strStartTime = string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL[i], strResult_setAdmask);

                                strCGIPureParmList.Add(strStartTime);

                                // Only the first line-start match is used.
                                break;
                            }
                            idataStart = idataStart + 1;

                        }
                    }
                    else
                    {
                        idataStart = strSetData.IndexOf(IMAGE_ADJUST_355_TBL[i], 0);
                        if (-1 < idataStart)
                        {
                            // Same layout rule as the camera-function keys: key, two characters,
                            // value, closing quote, CR LF.
                            iLength = (idataStart + IMAGE_ADJUST_355_TBL[i].Length + 2);
                            idataLength = strSetData.IndexOf("\n", iLength) - (2 + iLength);

                            if (idataLength < 0)
                            {
                                idataLength = strSetData.IndexOf("\"", iLength) - iLength;
                            }

                            // 処理
                            strResult_setAd = strSetData.Substring(iLength, idataLength);
                            strStartTime = string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL[i], strResult_setAd);

                            strCGIPureParmList.Add(strStartTime);
                        }
                    }
                }

                // When any image setting was found, three requests are queued in this order:
                // get_camdetail with picture=detail, then image_adjust twice with the same
                // parameter string.
                if (0 < strCGIPureParmList.Count)
                {
                    //画質調整カメラ設定CGIのcgi_Param作成
                    strCgiCnt = strCgiCnt + 1;
                    iCgihttpMethodList.Add((Int32)StdProtocolCommon.ResponseTypes.ResponseString);
                    string strCgiPara_setdetail = string.Format("/cgi-bin/get_camdetail");
                    strCGINameList.Add(strCgiPara_setdetail);
                    string strStart_param_setdetail = string.Format("picture=detail");
                    strCGIParmList.Add(strStart_param_setdetail);

                    strCgiCnt = strCgiCnt + 1;
                    iCgihttpMethodList.Add((Int32)StdProtocolCommon.ResponseTypes.ResponseString);
                    string strCgiPara_setad_admask = string.Format("/cgi-bin/image_adjust");
                    strCGINameList.Add(strCgiPara_setad_admask);
                    strCGIParmList.Add(CombainCGIParms(strCGIPureParmList));

                    strCgiCnt = strCgiCnt + 1;
                    iCgihttpMethodList.Add((Int32)StdProtocolCommon.ResponseTypes.ResponseString);
                    string strCgiPara_setad = string.Format("/cgi-bin/image_adjust");
                    strCGINameList.Add(strCgiPara_setad);
                    // Clear runs only after both CombainCGIParms calls; clearing earlier would
                    // leave the second image_adjust request with no pairs.
                    strCGIParmList.Add(CombainCGIParms(strCGIPureParmList));

                    strCGIPureParmList.Clear();
                }

                // A second pass over the mask table adds its own three-request group after the
                // image settings group.
                for (i = 0; i < IMAGE_ADJUST_355_TBL2.Length; i++)
                {
                    idataStart = 0;
                    iLength = 0;
                    idataLength = 0;

                    if (IMAGE_ADJUST_355_TBL2[i] == "CGI_IMAGE_ADJUST_MASKAREA")
                    {
                        //文字列検索、文字列が無い場合は-1
                        idataStart = strSetData.IndexOf(IMAGE_ADJUST_355_TBL2[i], 0);
                        if (-1 < idataStart)
                        {
                            iLength = (idataStart + IMAGE_ADJUST_355_TBL2[i].Length + 2);
                            idataLength = strSetData.IndexOf("\n", iLength) - (2 + iLength);

                            if (idataLength < 0)
                            {
                                idataLength = strSetData.IndexOf("\"", iLength) - iLength;
                            }

                            // 処理
                            strResult_setImageAd = strSetData.Substring(iLength, idataLength);

                            //隠しマスクエリアのみパラメータが特殊のため、最初に文字変換
                            StringBuilder sBuilder = new StringBuilder();
                            // Only a value of exactly 48 characters is converted; any other length
                            // leaves the builder empty, so only the twelve zeros below are sent.
                            if (strResult_setImageAd.Length == 48)
                            {
                                // The outer index advances by 8 per pass (7 added inside plus the
                                // loop step), so 48 characters make six bytes.
                                for (int iCntWord = 0; iCntWord < strResult_setImageAd.Length; iCntWord++)
                                {
                                    int xlocBase = 0;
                                    int xloc = 7;
                                    string strHexPosition;

                                    // Reads 8 characters most significant first; each character
                                    // that parses as a digit d adds d shifted left by its bit
                                    // position, so 10000001 gives 128 + 1 = 129, written as 81.
                                    for (int iCnt = 0; iCnt < 8; iCnt++)
                                    {
                                        strHexPosition = strResult_setImageAd.Substring(iCnt + iCntWord, 1);
                                        int outInt;
                                        // Characters that are not digits add nothing to the byte.
                                        if (int.TryParse(strHexPosition, out outInt))
                                        {
                                            xlocBase = (outInt << xloc) + xlocBase;
                                        }
                                        xloc--;
                                    }
                                    iCntWord = iCntWord + 7;
                                    // Two lowercase hex digits per byte, so six bytes give 12
                                    // characters; they are upper-cased afterwards.
                                    sBuilder.Append(string.Format("{0:x2}", xlocBase));
                                }
                            }
                            // Appends twelve zeros, e.g. a mask of eight 1s followed by forty 0s
                            // ends up as FF0000000000000000000000, 24 characters.
                            sBuilder.Append("000000000000");    //12文字あとにするだけ
                            strResult_setAdmask = sBuilder.ToString();

                            //16進数に直したらあとは大文字小文字直したら完了
                            strResult_setAdmask = strResult_setAdmask.ToUpper();
                            // The table's parameter name already carries mask=set&maskarea, so the
                            // pair reads mask=set&maskarea= followed by the 24 hex characters.
                            strStartTime = string.Format("{0}={1}",
                                IMAGE_ADJUST_PARAM_355_TBL2[i], strResult_setAdmask);

                            strCGIPureParmList.Add(strStartTime);
                        }
                    }
                    else
                    {
                        //文字列検索、文字列が無い場合は-1
                        idataStart = strSetData.IndexOf(IMAGE_ADJUST_355_TBL2[i], 0);
                        if (-1 < idataStart)
                        {
                            iLength = (idataStart + IMAGE_ADJUST_355_TBL2[i].Length + 2);
                            idataLength = strSetData.IndexOf("\n", iLength) - (2 + iLength);

                            if (idataLength < 0)
                            {
                                idataLength = strSetData.IndexOf("\"", iLength) - iLength;
                            }

                            // 処理
                            strResult_setImageAd = strSetData.Substring(iLength, idataLength);

                            // Entries of this table other than the mask area would be sent
                            // upper-cased without the bit conversion.
                            strResult_setImageAd = strResult_setImageAd.ToUpper();
                            strStartTime = string.Format("{0}={1}",
                                IMAGE_ADJUST_PARAM_355_TBL2[i], strResult_setImageAd);

                            strCGIPureParmList.Add(strStartTime);
                        }
                    }
                }

                // Queues the same get_camdetail plus double image_adjust sequence for the mask
                // pairs, so a text with both image settings and a mask yields six requests up to
                // this point.
                if (0 < strCGIPureParmList.Count)
                {
                    //画質調整カメラ設定CGIのcgi_Param作成
                    strCgiCnt = strCgiCnt + 1;
                    iCgihttpMethodList.Add((Int32)StdProtocolCommon.ResponseTypes.ResponseString);
                    string strCgiPara_setdetail = string.Format("/cgi-bin/get_camdetail");
                    strCGINameList.Add(strCgiPara_setdetail);
                    string strStart_param_setdetail = string.Format("picture=detail");
                    strCGIParmList.Add(strStart_param_setdetail);

                    strCgiCnt = strCgiCnt + 1;
                    iCgihttpMethodList.Add((Int32)StdProtocolCommon.ResponseTypes.ResponseString);
                    string strCgiPara_setad_admask = string.Format("/cgi-bin/image_adjust");
                    strCGINameList.Add(strCgiPara_setad_admask);
                    strCGIParmList.Add(CombainCGIParms(strCGIPureParmList));

                    strCgiCnt = strCgiCnt + 1;
                    iCgihttpMethodList.Add((Int32)StdProtocolCommon.ResponseTypes.ResponseString);
                    string strCgiPara_setad = string.Format("/cgi-bin/image_adjust");
                    strCGINameList.Add(strCgiPara_setad);
                    strCGIParmList.Add(CombainCGIParms(strCGIPureParmList));
                    strCGIPureParmList.Clear();
                }

                ////SetPrivacySW458
                for (j = 0; j < PRIVACYMODE_355_TBL.Length; j++)
                {
                    //文字列検索、文字列が無い場合は-1
                    idataStart = strSetData.IndexOf(PRIVACYMODE_355_TBL[j], 0);

                    // Privacy keys use the same key, two characters, quoted value layout and the
                    // first occurrence anywhere in the text.
                    if (-1 < idataStart)
                    {
                        iLength = (idataStart + PRIVACYMODE_355_TBL[j].Length + 2);
                        idataLength = strSetData.IndexOf("\n", iLength) - (2 + iLength);
                        if (idataLength < 0)
                        {
                            idataLength = strSetData.IndexOf("\"", iLength) - iLength;
                        }

                        // 処理
                        strResult_setPrivmd = strSetData.Substring(iLength, idataLength);
                        strStartTime = string.Format("{0}={1}"
                            , PRIVACYMODE_PARAM_355_TBL[j], strResult_setPrivmd);
                        strCGIPureParmList.Add(strStartTime);
                    }
                }

                // All privacy pairs go into a single privacymode request.
                if (0 < strCGIPureParmList.Count)
                {
                    //プライバシーカメラ設定CGIのcgi_Param作成
                    strCgiCnt = strCgiCnt + 1;
                    iCgihttpMethodList.Add((Int32)StdProtocolCommon.ResponseTypes.ResponseString);
                    string strCgiPara_setad = string.Format("/cgi-bin/privacymode");
                    strCGINameList.Add(strCgiPara_setad);
                    strCGIParmList.Add(CombainCGIParms(strCGIPureParmList));
                    strCGIPureParmList.Clear();
                }


                ////SetVmdSW458
                for (j = 0; j < VMDAREA_355_TBL.Length; j++)
                {
                    //文字列検索、文字列が無い場合は-1
                    idataStart = strSetData.IndexOf(VMDAREA_355_TBL[j], 0);
                    // Because matching is by first occurrence, the order of lines decides where a
                    // prefix key such as VMDAREA or VMDSENSE is read from, since it also matches
                    // the start of VMDAREA2 or VMDSENSE2.
                    if (-1 < idataStart)
                    {
                        iLength = (idataStart + VMDAREA_355_TBL[j].Length + 2);
                        idataLength = strSetData.IndexOf("\n", iLength) - (2 + iLength);
                        if (idataLength < 0)
                        {
                            idataLength = strSetData.IndexOf("\"", iLength) - iLength;
                        }

                        // 処理

                        if (idataLength == 0)
                        {
                            // An empty quoted value gives length 0 here and is widened to two
                            // characters read from the same position.
                            idataLength = 2;
                        }


                        strResult_setVmd = strSetData.Substring(iLength, idataLength);
                        strStartTime = string.Format("{0}={1}"
                            , VMDAREA_PARAM_355_TBL[j], strResult_setVmd);
                        strCGIPureParmList.Add(strStartTime);
                    }
                }
                // All motion-detection pairs go into one set_vmdarea request, the last group
                // queued.
                if (0 < strCGIPureParmList.Count)
                {
                    //動体検知カメラ設定CGIのcgi_Param作成
                    strCgiCnt = strCgiCnt + 1;
                    iCgihttpMethodList.Add((Int32)StdProtocolCommon.ResponseTypes.ResponseString);
                    string strCgiPara_setvmd = string.Format("/cgi-bin/set_vmdarea");
                    strCGINameList.Add(strCgiPara_setvmd);
                    strCGIParmList.Add(CombainCGIParms(strCGIPureParmList));
                    strCGIPureParmList.Clear();
                }

                // If no key was found, empty arrays are handed back and success is still
                // returned.
                if (0 < strCgiCnt)
                {
                    // http通信属性の格納
                    iCGIhttpMethod = iCgihttpMethodList.ToArray();
                    // 送信 CGI名の格納
                    strCGIName = strCGINameList.ToArray();
                    // 送信パラメータの格納 
                    strCGIParm = strCGIParmList.ToArray();
                }
                else
                {
                    // These replace whatever the caller passed; when an exception is caught
                    // instead, the ref arrays keep their incoming values.
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                }

                // 結果コード
                nRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException acEx)
            {
                WriteAppLog(acEx);
                nRetCode = acEx.ErrorCode;      //エラーコード
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                // Parsing failures such as a negative Substring length end here with the code
                // built from 5006 and 5002.
                nRetCode = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                if (true == DeviceCtrl.IsSuccess(nRetCode))
                {
                    strResult = "OK";
                }
                else
                {
                    strResult = "NG";
                }
                // Elapsed time and OK or NG are written with Debug.WriteLine, so nothing is logged
                // in builds without DEBUG.
                TimeSpan timeSpan = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine("【所要時間】付加情報設定1パラメータ設定: "
                   + timeSpan.TotalSeconds + "秒 " + "結果:" + strResult);
            }

            return nRetCode;
        }

        /// <summary>
        /// 付加情報設定2
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="idataNum">EEPROM番号</param>
        /// <param name="strEEPROM">EEPROM</param>
        /// <param name="strByte">Byte数</param>
        /// <param name="strCamEvr">カメラ付加情報設定</param>
        /// <returns></returns>
        protected override int UploadCamEvr2(System.Net.IPAddress ipAddr
            , ref int idataNum    //EEPROM番号 
            , ref string[] strEEPROM    //EEPROM                 
            , ref string[] strByte    //Byte数     
            , ref string[] strCamEvr)    //カメラ付加情報設定
        {
            // Overridden to do nothing: all ref arguments stay as passed and success is returned
            // without contacting the camera.
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
        }

    }
}
