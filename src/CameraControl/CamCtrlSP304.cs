/*
 * Controls one camera model over HTTP CGI and FTP by extending CamCtrlNP502 with only the
 * behaviour that differs. Setdata1ParamToUpload and Setdata2ParamToUpload read a settings text
 * made of KEY,"value" lines. They map each key found to a CGI parameter through index-paired
 * lookup tables and return parallel arrays of HTTP method, CGI path and parameter string.
 * UploadSetdata1 and UploadSetdata2 then send those requests in array order and stop at the first
 * failure. Other methods move the setup file by FTP, read mask and camera-section data back from
 * the camera, adjust the inherited CGI name and value tables, and build model-specific CGI texts.
 * The upload, download and parameter-building methods catch exceptions, log them and return a code
 * from DeviceCtrl.MakeDllRetCode; the CGI-text builders return plain codes or throw instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Net;
using System.IO;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using System.Threading;   

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    #region カメラコントロールクラス
    /// <summary>
    /// iPROカメラコントロールクラス
    ///  カメラコントロールクラスNP502を継承する(増分のみ追加作成する)
    /// </summary>
    public class CamCtrlSP304 : CamCtrlNP502
    {
        #region 変数定義
        //HTTPメソッド(POST)
        private const int POST = 1;

        //付加情報設定1
        static private string[] IMAGE_ADJUST_304_TBL = new string[] {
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
        /// CGI parameter names for the keys in IMAGE_ADJUST_304_TBL, matched by index, so both
        /// arrays must keep the same length and order. A key at index i that is found in the
        /// settings text becomes "IMAGE_ADJUST_PARAM_304_TBL[i]=value". For example, index 5 pairs
        /// WDR with sd, so a WDR value of on is sent as sd=on.
        /// </summary>
        static private string[] IMAGE_ADJUST_PARAM_304_TBL = new string[]{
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
        //付加情報設定2
        static private string[] IMAGE_ADJUST_304_TBL2 = new string[] { 
            "CGI_IMAGE_ADJUST_MASKAREA" };

        /// <summary>
        /// The only parameter paired with CGI_IMAGE_ADJUST_MASKAREA. Its name already carries a
        /// mask=set field, so the text that is posted reads mask=set&amp;maskarea= followed by the
        /// hex string built in Setdata1ParamToUpload.
        /// </summary>
        static private string[] IMAGE_ADJUST_PARAM_304_TBL2 = new string[] {
            "mask=set&maskarea"};

        //プライバシーマスク設定用
        static private string[] PRIVACYMODE_304_TBL = new string[]{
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
        /// Privacy-mask parameter names, index-paired with PRIVACYMODE_304_TBL. All values found in
        /// the settings text are joined and posted to /cgi-bin/privacymode in a single request. For
        /// example, a PRVMODE2 value becomes zone2_display=value.
        /// </summary>
        static private string[] PRIVACYMODE_PARAM_304_TBL = new string[] {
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
        /// Settings-text keys for the motion-detection group, index-paired with
        /// VMDAREA_PARAM_304_TBL and sent together to /cgi-bin/set_vmdarea. There are 29 entries:
        /// four coordinate keys for each of four areas, then four AREA keys, four STATUS keys, four
        /// SENSE keys and one light key.
        /// </summary>
        static private string[] VMDAREA_304_TBL = new string[] {
            //動体監視エリアULX:1-4
            "VMDULX1",
            //動体監視エリアULY:1-4
            "VMDULY1",
            //動体監視エリアBRX:1-4
            "VMDBRX1",
            //動体監視エリアBRY:1-4
            "VMDBRY1",
            //動体監視エリアULX:1-4
            "VMDULX2",
            //動体監視エリアULY:1-4
            "VMDULY2",
            //動体監視エリアBRX:1-4
            "VMDBRX2",
            //動体監視エリアBRY:1-4
            "VMDBRY2",
            //動体監視エリアULX:1-4
            "VMDULX3",
            //動体監視エリアULY:1-4
            "VMDULY3",
            //動体監視エリアBRX:1-4
            "VMDBRX3",
            //動体監視エリアBRY:1-4
            "VMDBRY3",
            //動体監視エリアULX:1-4
            "VMDULX4",
            //動体監視エリアULY:1-4
            "VMDULY4",
            //動体監視エリアBRX:1-4
            "VMDBRX4",
            //動体監視エリアBRY:1-4
            "VMDBRY4",
            //動体検出エリア
            "VMDAREA",
            "VMDAREA2",
            "VMDAREA3",
            "VMDAREA4",
            //動体判定中光源切替
            "VMDSTATUS1",
            "VMDSTATUS2",
            "VMDSTATUS3",
            "VMDSTATUS4",
            //動体検出感度
            "VMDSENSE",
            "VMDSENSE2",
            "VMDSENSE3",
            "VMDSENSE4",
            //動体時光源
            "VMDLIGHTC"
        };
        /// <summary>
        /// Parameter names for VMDAREA_304_TBL, matched by position. If a key is added to one table
        /// without a matching entry at the same position in the other, values are sent under the
        /// wrong name, or the lookup runs past the end and the general catch returns the
        /// internal-error code.
        /// </summary>
        static private string[] VMDAREA_PARAM_304_TBL = new string[] {
            //動体監視エリアULX:1-4
            "area1_ulx",
            //動体監視エリアULY:1-4
            "area1_uly",
            //動体監視エリアBRX:1-4
            "area1_brx",
            //動体監視エリアBRY:1-4
            "area1_bry",
            //動体監視エリアULX:1-4
            "area2_ulx",
            //動体監視エリアULY:1-4
            "area2_uly",
            //動体監視エリアBRX:1-4
            "area2_brx",
            //動体監視エリアBRY:1-4
            "area2_bry",
            //動体監視エリアULX:1-4
            "area3_ulx",
            //動体監視エリアULY:1-4
            "area3_uly",
            //動体監視エリアBRX:1-4
            "area3_brx",
            //動体監視エリアBRY:1-4
            "area3_bry",
            //動体監視エリアULX:1-4
            "area4_ulx",
            //動体監視エリアULY:1-4
            "area4_uly",
            //動体監視エリアBRX:1-4
            "area4_brx",
            //動体監視エリアBRY:1-4
            "area4_bry",
            //動体検出エリア
            "area1_th",
            "area2_th",
            "area3_th",
            "area4_th",
            //動体判定中光源切替
            "area1_state",
            "area2_state",
            "area3_state",
            "area4_state",
            //動体検出感度
            "area_sens",
            "area_sens2",
            "area_sens3",
            "area_sens4",
            //動体時光源
            "suspend_ld"
        };

        /// <summary>
        /// Identifies this controller as the SP304 entry of DeviceCtrl.eModelNoKinds. The support
        /// checks in the CGI builders below pass propCamera.ModelNo, not this property.
        /// </summary>
        public override int ModelNo
        {
            get { return (int)DeviceCtrl.eModelNoKinds.eModelNoSP304; }
        }

        //古い機種(SP301)製のカメラセットアップファイル名
        //カメラセットアップファイルフォルダネーム
        protected string m_SetupFolerName;
        //カメラ撮像部用セットアップファイル名
        protected string m_NewSetupFileName;
        #endregion

        #region プロパティ
        /// <summary>
        /// Exposes m_CurSetupFileName, which is declared in the base class. The DownloadSetupFile
        /// overload without a file name uses this field as the local save name.
        /// </summary>
        public string CurSetupFileName
        {
            get { return m_CurSetupFileName; }
        }

        /// <summary>
        /// The remote FTP directory that UploadFTPInfo changes into before it uploads. The
        /// constructor sets it to C:\\.
        /// </summary>
        public string SetupFolerName
        {
            get { return m_SetupFolerName; }
        }

        /// <summary>
        /// The setup file name used in UploadFTPInfo for both the local temporary copy and the
        /// remote file. The constructor sets it to sp306setup.dat.
        /// </summary>
        public string NewSetupFileName
        {
            get { return m_NewSetupFileName; }
        }
        #endregion      

        #region コンストラクタ・デストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlSP304()
            : base()
        {
            // Both assignments are plain string stores. If anything here throws, the catch
            // disposes the base part and rethrows with throw;, which keeps the original stack
            // trace.
            try
            {
                m_NewSetupFileName = "sp306setup.dat";
                m_SetupFolerName = "C:\\";
            }
            catch (Exception)
            {
                base.Dispose(true);
                throw;
            }
        }
        #endregion

        #region カメラセットアップファイル操作
        /// <summary>
        /// カメラセットアップファイルダウンロード
        /// </summary>
        /// <param name="ipAddr">カメラのIPアドレス</param>
        /// <param name="strWinSavePath">セットアップファイル保存先</param>
        /// <returns>戻り値(0:OK 以外:ERR)</returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            // Saves under m_CurSetupFileName. Both overloads pass false as the last argument of
            // DownloadSetupFile_Multi, so they differ only in where the local file name comes
            // from.
            string setupFileName = m_CurSetupFileName;
            return DownloadSetupFile_Multi(ipAddr, strWinSavePath, setupFileName, false);
        }
        /// <summary>
        /// Same as the overload above, except that the caller chooses the local file name.
        /// </summary>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            return DownloadSetupFile_Multi(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }
        #endregion

        #region 拡張付加情報設定1アップロード
        /// <summary>
        /// CGI使って、付加情報設定1をアップロードする
        /// </summary>
        /// <returns>戻り値(0:OK 以外:ERR)</returns>
        public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
        {

			int ret = (int)DeviceCtrl.eRetCode.RET_ERR;

			// Start time for the elapsed seconds that finally writes to the debug output.
			DateTime before = DateTime.Now;

            try
            {
                // CGIパラメータ作成
                int[] iCGIhttpMethod = null;
                string[] strCGIName = null;
                string[] strCGIParm = null;
                // Builds parallel arrays in which index i of each array describes one request. A
                // failed build is rethrown as an AdminConsoleException, so the catch below logs it
                // and returns ex.ErrorCode.
                ret = Setdata1ParamToUpload(strSetData
                    , ref iCGIhttpMethod
                    , ref strCGIName
                    , ref strCGIParm);
                if (!DeviceCtrl.IsSuccess(ret))
                {
                    throw new AdminConsoleException(ret);
                }

                string adminPassword = m_strAdminPassword;
                string adminUserName = m_strAdminUserName;
                int httpPortNo = m_nHttpPortNo;
                // A single client, built from the stored admin user, password and HTTP port, is
                // reused for every request in the loop. On success, Setdata1ParamToUpload always
                // assigns the arrays, even as empty arrays, so the count taken below from
                // strCGIName.Length needs no null check.
                ProtocolHttp http = new ProtocolHttp(ipAddr, httpPortNo, adminUserName, adminPassword);
                //-----------------------------------------------------------------
                // 設定値毎にCGI実行
                //-----------------------------------------------------------------
                int cgiCount = strCGIName.Length;
                // Requests run in list order, and the first failure logs and returns, so later
                // requests are not sent.
                for (int cgiNo = 0; cgiNo < cgiCount; cgiNo++)
                {
                    // HTTPメソッド取得
                    if (POST == iCGIhttpMethod[cgiNo])
                    {
                        #region POSTメソッドでCGI実行
                        //CGI実行
                        int httpStatus = (int)DeviceCtrl.eHttpResponse.Bad;
                        string resString = string.Empty;
                        // For POST, the parameter string is passed as the third argument.
                        // httpStatus and resString come back by ref and are used here only for the
                        // error log.
                        ret = http.HttpPost(strCGIName[cgiNo], string.Empty, strCGIParm[cgiNo]
                            , ref httpStatus, ref resString);
                        // Success is judged from the HttpPost return value, not from httpStatus.
                        if (!http.IsSuccess(ret))
                        {
                            #region
                            object[] logArray = {
                                http.UriText,
                                strCGIName[cgiNo],
                                strCGIParm[cgiNo],
                                httpStatus,
                                resString,
                                http.LastOsError, };
                            SharedInstance.AppLog.Write(string.Format(
                                "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                    logArray));
                            // This returns from inside try, so the finally block still writes the
                            // timing line. The detail part of the returned code is the HttpPost
                            // return value.
                            return DeviceCtrl.MakeDllRetCode(
                                (int)DeviceCtrl.eRetCode.RET_ERR_HTTP_POST, ret);
                            #endregion
                        }
                        #endregion
                    }
                    else
                    {
                        #region GETメソッドでCGI実行
                        //CGI実行
                        WebResult result = null;
                        // Any method value other than POST (1) is sent as a GET with the
                        // parameters as a query string. For example, name /cgi-bin/x with
                        // parameters a=1&b=2 gives /cgi-bin/x?a=1&b=2.
                        string urlParm = string.Format("{0}?{1}", strCGIName[cgiNo], strCGIParm[cgiNo]);
                        result = http.HttpGet(
                            urlParm, ProtocolHttp.ResponseTypes.AbortIfErrorHeader);
                        // GET success is judged from the response status code. A failure is also
                        // reported with the RET_ERR_HTTP_POST kind, with the status code as its
                        // detail.
                        if (!http.IsSuccess(result.StatusCode))
                        {
                            #region
                            object[] logArray = {
                                http.UriText,
                                strCGIName[cgiNo],
                                strCGIParm[cgiNo],
                                result.StatusCode,
                                result.ResponseString,
                                http.LastOsError, };
                            SharedInstance.AppLog.Write(string.Format(
                                "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                logArray));
                            return DeviceCtrl.MakeDllRetCode(
                                (int)DeviceCtrl.eRetCode.RET_ERR_HTTP_POST, result.StatusCode);
                            #endregion
                        }
                        #endregion
                    }
                }
                // Reached only after every request succeeded. An empty request list also ends here
                // with RET_OK.
                ret = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRetCode.RET_OK, (int)DeviceCtrl.eRetCode.RET_OK);
            }
            catch (AdminConsoleException ex)
            {
                WriteAppLog(ex);
                ret = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                // Any other exception thrown in the try block is reported as RET_ERR_HTTP_POST
                // with the internal-error detail.
                ret = DeviceCtrl.MakeDllRetCode(
                    (int)DeviceCtrl.eRetCode.RET_ERR_HTTP_POST, (int)DeviceCtrl.eError.eINTERNAL_ERROR);
            }
            finally
            {
                string str = "OK";
                if (!DeviceCtrl.IsSuccess(ret)) str = "NG";
                TimeSpan ts = DateTime.Now - before;
                #region
                // The timing line goes only to the debug output. It is written on the success,
                // failure and exception paths alike.
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), str));
                #endregion
            }

            return ret;
		}

		/// <summary>
		/// 付加情報設定1アップロードのパラメータをSADataクラスからカメラに投げるCGIレベルのパラメータへCreateCgiText()を使用せずに作成
		/// </summary>
		/// <returns></returns>
		protected override int Setdata1ParamToUpload(string strSetData
            , ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
			int ret = (int)DeviceCtrl.eRetCode.RET_ERR;
			DateTime before = DateTime.Now;

			try
			{
				// invokeCgiCnt counts groups that produced requests, not the requests themselves.
				// Each image-adjust group adds three requests and the privacy and motion groups
				// add one each, so the four groups give at most eight requests.
				int invokeCgiCnt = 0;
				int idxStrSetData = 0;
				int idxStrTargetKyeWord = 0;
				// A value starts two characters after the end of its key and ends two characters
				// before the next LF. The no-LF fallback instead ends it at the next double quote.
				int lenStrTargetValue = 0;

				// Collects name=value pairs for the current group only. It is cleared after each
				// group has been turned into requests, so pairs from one group never reach another
				// group's request.
				List<string> cgiParams;

				List<int> ilCGIhttpMethod = new List<int>();
				List<string> lstrCGIName = new List<string>();
				List<string> lstrCGIParm = new List<string>();

				string strCGI_value;

				cgiParams = new List<string>();

				// The table is walked in its own order, so the pairs in the combined string follow
				// table order, not the order of the settings text.
				for (int idxOfBaseTable = 0; idxOfBaseTable < IMAGE_ADJUST_304_TBL.Length; idxOfBaseTable++)
				{
					idxStrSetData = 0;
					idxStrTargetKyeWord = 0;
					lenStrTargetValue = 0;

					// The key "BW," includes its comma, so its value starts one character after
					// the key instead of two. A match counts only at the very start of the text or
					// right after a newline, so a longer key that merely ends in BW, is skipped.
					if ("BW," == IMAGE_ADJUST_304_TBL[idxOfBaseTable])
					{
						// After each rejected match the search moves forward one character, until
						// a line-start match is found or IndexOf returns -1. A start index equal
						// to the text length is allowed and simply yields -1.
						while (idxStrSetData <= strSetData.Length)
						{
							idxStrSetData = strSetData.IndexOf(IMAGE_ADJUST_304_TBL[idxOfBaseTable], idxStrSetData);
							if (0 > idxStrSetData) break;
							// Testing idxStrSetData == 0 first keeps Substring(idx - 1, 1) from
							// reading before the start of the text.
							if (0 == idxStrSetData || "\n" == strSetData.Substring(idxStrSetData - 1, 1))
							{
								idxStrTargetKyeWord = idxStrSetData + IMAGE_ADJUST_304_TBL[idxOfBaseTable].Length + 1;
								// With no LF after the value, IndexOf returns -1 and the length
								// becomes negative, which switches to the fallback that ends the
								// value at the next double quote.
								lenStrTargetValue = (strSetData.IndexOf("\n", idxStrTargetKyeWord)) - 2 - idxStrTargetKyeWord;
								if (0 > lenStrTargetValue)
								{
									//戻り句がない場合は固定長で取得
									lenStrTargetValue = (strSetData.IndexOf("\"", idxStrTargetKyeWord) - idxStrTargetKyeWord);
								}
								// If neither an LF nor a later quote follows, the length stays
								// negative and Substring throws. The general catch then returns
								// the internal-error code.
								strCGI_value = strSetData.Substring(idxStrTargetKyeWord, lenStrTargetValue);
								//カンマ付きで取るので;=を付加しない
								cgiParams.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_304_TBL[idxOfBaseTable], strCGI_value));
								// Only the first line-start match is used, even if the key appears
								// on several lines.
								break;
							}
							idxStrSetData = idxStrSetData + 1;
							continue;
						}
					}
					else
					{
						// All keys other than "BW," use their first occurrence anywhere in the
						// text, without the line-start check.
						idxStrSetData = strSetData.IndexOf(IMAGE_ADJUST_304_TBL[idxOfBaseTable], 0);
						if (0 <= idxStrSetData)
						{
							// Worked example: with WDR,"on" followed by CR LF at the start of the
							// text, the value starts at 0+3+2=5, the LF is at 9, and the length is
							// 9-2-5=2, giving "on".
							idxStrTargetKyeWord = idxStrSetData + IMAGE_ADJUST_304_TBL[idxOfBaseTable].Length + 2;
							lenStrTargetValue = (strSetData.IndexOf("\n", idxStrTargetKyeWord)) - 2 - idxStrTargetKyeWord;
							if (0 > lenStrTargetValue)
							{
								//戻り句がない場合は固定長で取得
								lenStrTargetValue = (strSetData.IndexOf("\"", idxStrTargetKyeWord) - idxStrTargetKyeWord);
							}
							strCGI_value = strSetData.Substring(idxStrTargetKyeWord, lenStrTargetValue);
							cgiParams.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_304_TBL[idxOfBaseTable], strCGI_value));
						}
					}
				}
				// Each group that found values yields three POSTs. The first is get_camdetail with
				// picture=detail, and then the same combined image_adjust string is posted twice.
				// UploadSetdata1 sends them in this order.
				if (0 < cgiParams.Count)
				{
					invokeCgiCnt++;
					ilCGIhttpMethod.Add(POST);
					lstrCGIName.Add(String.Format("{0}", "/cgi-bin/get_camdetail"));
					lstrCGIParm.Add(String.Format("{0}", "picture=detail"));

					ilCGIhttpMethod.Add(POST);
					lstrCGIName.Add(String.Format("{0}", "/cgi-bin/image_adjust"));
					// CombainCGIParms turns the collected pairs into one parameter string for the
					// request.
					lstrCGIParm.Add(CombainCGIParms(cgiParams));

					ilCGIhttpMethod.Add(POST);
					lstrCGIName.Add(String.Format("{0}", "/cgi-bin/image_adjust"));

					lstrCGIParm.Add(CombainCGIParms(cgiParams));
					// Clearing here means the mask group below starts with no pairs left over from
					// the image-adjust group.
					cgiParams.Clear();
				}

				// The second group lists only CGI_IMAGE_ADJUST_MASKAREA, so with the current table
				// only the mask branch below is used.
				for (int idxOfBaseTable = 0; idxOfBaseTable < IMAGE_ADJUST_304_TBL2.Length; idxOfBaseTable++)
				{
					idxStrSetData = 0;
					idxStrTargetKyeWord = 0;
					lenStrTargetValue = 0;

					if ("CGI_IMAGE_ADJUST_MASKAREA" == IMAGE_ADJUST_304_TBL2[idxOfBaseTable])
					{
						idxStrSetData = strSetData.IndexOf(IMAGE_ADJUST_304_TBL2[idxOfBaseTable], 0);
						if (0 <= idxStrSetData)
						{
							// The offset and length rules are the same as for the first group: two
							// characters after the key, ending two characters before the next LF,
							// or at the next quote when no LF follows.
							idxStrTargetKyeWord = idxStrSetData + IMAGE_ADJUST_304_TBL2[idxOfBaseTable].Length + 2;
							lenStrTargetValue = (strSetData.IndexOf("\n", idxStrTargetKyeWord)) - 2 - idxStrTargetKyeWord;
							if (0 > lenStrTargetValue)
							{
								//戻り句がない場合は固定長で取得
								lenStrTargetValue = (strSetData.IndexOf("\"", idxStrTargetKyeWord) - idxStrTargetKyeWord);
							}

							strCGI_value = strSetData.Substring(idxStrTargetKyeWord, lenStrTargetValue);

							//値によってカンマが27桁固定で構成されるため成型
							StringBuilder sb = new StringBuilder();
							//6桁分ずつ8bitで判定した結果をhex化
							if (48 == strCGI_value.Length)
							{
								// Each run of 8 characters becomes one byte, with the first
								// character as the top bit. The body reads i to i+7, then i = i +
								// 7 plus the loop's i++ moves to the next run, so 48 characters
								// give 6 bytes and 12 hex digits.
								for (int i = 0; i < strCGI_value.Length; i++)
								{
									int num = 0;
									int t = 7;
									for (int u = 0; u < 8; u++)
									{
										// u + i picks character u of the current run of 8
										// characters. The length check above guarantees 48
										// characters, so the index stays within the string.
										string strCGI_00_1 = strCGI_value.Substring(u + i, 1);
										int iCGI_00_1 = 0;

										// A character that does not parse as an integer adds
										// nothing, so it counts as 0.
										if (true == Int32.TryParse(strCGI_00_1, out iCGI_00_1))
										{
											// num accumulates digit << t while t runs from 7 down
											// to 0. For example, 10000001 gives 128 + 1 = 129.
											num = (iCGI_00_1 << t) + num;
										}
										t = t - 1;
									}
									i = i + 7;
									// {0:x2} writes two lowercase hex digits with zero padding, so
									// 129 becomes 81 and 5 becomes 05. ToUpper below turns the
									// whole string to uppercase.
									sb.Append(string.Format("{0:x2}", num));
								}
							}
							else
							{
								// Any length other than 48 sends twelve zeros, the same width as a
								// converted 48-character value.
								sb.Append("000000000000");
							}
							string get_value = sb.ToString();
							get_value = get_value.ToUpper();
							// The pair becomes mask=set&maskarea=HEX, because the parameter name
							// already contains the mask=set field.
							cgiParams.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_304_TBL2[idxOfBaseTable], get_value));
						}
					}
					else
					{
						idxStrSetData = strSetData.IndexOf(IMAGE_ADJUST_304_TBL2[idxOfBaseTable], 0);
						if (0 <= idxStrSetData)
						{
							idxStrTargetKyeWord = idxStrSetData + IMAGE_ADJUST_304_TBL2[idxOfBaseTable].Length + 2;
							lenStrTargetValue = (strSetData.IndexOf("\n", idxStrTargetKyeWord)) - 2 - idxStrTargetKyeWord;
							if (0 > lenStrTargetValue)
							{
								//戻り句がない場合は固定長で取得
								lenStrTargetValue = (strSetData.IndexOf("\"", idxStrTargetKyeWord) - idxStrTargetKyeWord);
							}
							// Values for other keys in this table are sent in uppercase, like the
							// mask value.
							string get_value = strSetData.Substring(idxStrTargetKyeWord, lenStrTargetValue);
							get_value = get_value.ToUpper();
							cgiParams.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_304_TBL2[idxOfBaseTable], get_value));
						}
					}
				}
				// The same three-request shape as the first group: get_camdetail, then this
				// group's image_adjust string posted twice.
				if (0 < cgiParams.Count)
				{
					invokeCgiCnt++;
					ilCGIhttpMethod.Add(POST);
					lstrCGIName.Add(String.Format("{0}", "/cgi-bin/get_camdetail"));
					lstrCGIParm.Add(String.Format("{0}", "picture=detail"));

					ilCGIhttpMethod.Add(POST);
					lstrCGIName.Add(String.Format("{0}", "/cgi-bin/image_adjust"));
					lstrCGIParm.Add(CombainCGIParms(cgiParams));

					ilCGIhttpMethod.Add(POST);
					lstrCGIName.Add(String.Format("{0}", "/cgi-bin/image_adjust"));
					lstrCGIParm.Add(CombainCGIParms(cgiParams));

					cgiParams.Clear();
				}

				// Privacy keys use the first occurrence anywhere in the text and the same offset
				// and length rules as above.
				for (int i = 0; i < PRIVACYMODE_304_TBL.Length; i++)
				{
					idxStrSetData = 0;
					idxStrTargetKyeWord = 0;
					lenStrTargetValue = 0;

					idxStrSetData = strSetData.IndexOf(PRIVACYMODE_304_TBL[i], 0);
					if (0 <= idxStrSetData)
					{
						idxStrTargetKyeWord = idxStrSetData + PRIVACYMODE_304_TBL[i].Length + 2;
						lenStrTargetValue = (strSetData.IndexOf("\n", idxStrTargetKyeWord)) - 2 - idxStrTargetKyeWord;
						if (0 > lenStrTargetValue)
						{
							//戻り句がない場合は固定長で取得
							lenStrTargetValue = (strSetData.IndexOf("\"", idxStrTargetKyeWord) - idxStrTargetKyeWord);
						}
						strCGI_value = strSetData.Substring(idxStrTargetKyeWord, lenStrTargetValue);
						cgiParams.Add(string.Format("{0}={1}", PRIVACYMODE_PARAM_304_TBL[i], strCGI_value));
					}
				}
				// All privacy values go out in one POST to /cgi-bin/privacymode.
				if (0 < cgiParams.Count)
				{
					invokeCgiCnt++;
					ilCGIhttpMethod.Add(POST);
					lstrCGIName.Add(String.Format("{0}", "/cgi-bin/privacymode"));
					lstrCGIParm.Add(CombainCGIParms(cgiParams));
					cgiParams.Clear();
				}

				// Motion-detection keys use the first occurrence anywhere in the text and the same
				// offset and length rules, with one extra rule for empty values.
				for (int i = 0; i < VMDAREA_304_TBL.Length; i++)
				{
					idxStrSetData = 0;
					idxStrTargetKyeWord = 0;
					lenStrTargetValue = 0;

					idxStrSetData = strSetData.IndexOf(VMDAREA_304_TBL[i], 0);
					if (0 <= idxStrSetData)
					{
						idxStrTargetKyeWord = idxStrSetData + VMDAREA_304_TBL[i].Length + 2;
						lenStrTargetValue = (strSetData.IndexOf("\n", idxStrTargetKyeWord)) - 2 - idxStrTargetKyeWord;
						if (0 > lenStrTargetValue)
						{
							//戻り句がない場合は固定長で取得
							lenStrTargetValue = (strSetData.IndexOf("\"", idxStrTargetKyeWord) - idxStrTargetKyeWord);
						}
						// A zero-length value is widened to two characters, so the parameter
						// carries the two characters that follow the value start instead of an
						// empty value.
						if (0 == lenStrTargetValue)
						{
							lenStrTargetValue = 2;
						}
						strCGI_value = strSetData.Substring(idxStrTargetKyeWord, lenStrTargetValue);
						cgiParams.Add(string.Format("{0}={1}", VMDAREA_PARAM_304_TBL[i], strCGI_value));
					}
				}
				// All motion values go out in one POST to /cgi-bin/set_vmdarea.
				if (0 < cgiParams.Count)
				{
					invokeCgiCnt++;
					ilCGIhttpMethod.Add(POST);
					lstrCGIName.Add(String.Format("{0}", "/cgi-bin/set_vmdarea"));
					lstrCGIParm.Add(CombainCGIParms(cgiParams));
					cgiParams.Clear();
				}

				// The ref arrays are filled when at least one group produced requests. Otherwise
				// they are set to empty arrays.
				if (0 < invokeCgiCnt)
				{
					iCGIhttpMethod = ilCGIhttpMethod.ToArray();
					strCGIName = lstrCGIName.ToArray();
					strCGIParm = lstrCGIParm.ToArray();
				}
				else
				{
					iCGIhttpMethod = new int[0];
					strCGIName = new string[0];
					strCGIParm = new string[0];
				}

				// RET_OK is returned even when no key was found, in which case the arrays are
				// empty.
				ret = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRetCode.RET_OK, (int)DeviceCtrl.eRetCode.RET_OK);

			}
			catch (AdminConsoleException ex)
			{
				WriteAppLog(ex);
				ret = ex.ErrorCode;
			}
			catch (Exception ex)
			{
				WriteAppLog(ex);
				// Any exception while scanning, such as a Substring range error, is reported as
				// RET_ERR_HTTP_POST with the internal-error detail.
				ret = DeviceCtrl.MakeDllRetCode(
					(int)DeviceCtrl.eRetCode.RET_ERR_HTTP_POST, (int)DeviceCtrl.eError.eINTERNAL_ERROR);
			}
			finally
			{
				string str = "OK";
				if (!DeviceCtrl.IsSuccess(ret)) str = "NG";
				TimeSpan ts = DateTime.Now - before;
				#region
				Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}",
				ts.TotalSeconds, str));
				#endregion
			}

			return ret;
		}
		#endregion

		#region FTP情報設定アップロード
		/// <summary>
		/// FTPを使って、カメラセットアップファイルをアップロードする
		/// </summary>
		/// <param name="ipAddr">カメラのIPアドレス</param>
		/// <param name="getsyscfgData">セットアップファイルデータ</param>
		/// <param name="strFileDataAll"></param>
		/// <param name="camNwInfo">カメラネットワーク情報</param>
		/// <returns>戻り値(0:OK 以外:ERR)</returns>
		public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
		{
			int ret = (int)DeviceCtrl.eRetCode.RET_ERR;
			// Stays null until the FTP object is created, so finally can tell whether there is a
			// connection to close.
			ProtocolFtpExt ftp = null;
			// Set only when this call fetched the network information itself. Only then does
			// finally consider closing the FTP port; a caller that passes camNwInfo manages the
			// port itself.
			bool isNetworkInfoDownloaded = false;
			// Used for the network-information download and for opening and closing the FTP port,
			// not for the file transfer.
			ProtocolHttp http = new ProtocolHttp(ipAddr, m_nHttpPortNo, m_strAdminUserName, m_strAdminPassword);
			string setupFilePath = string.Empty;
			string setupFolderPath = string.Empty;
			DateTime before = DateTime.Now;

			try
			{
				// 一時フォルダ作成
				setupFolderPath = SharedInstance.DataPath + "\\" + ConvertIp.ToString(ipAddr.GetAddressBytes());
				// The temporary folder is a subfolder of SharedInstance.DataPath named after the
				// camera address as ConvertIp formats it.
				if (!Directory.Exists(setupFolderPath))
				{
					Directory.CreateDirectory(setupFolderPath);
				}

				// セットアップファイル作成
				setupFilePath = setupFolderPath + "\\" + NewSetupFileName;
				// A file that already exists at this path is kept and uploaded as it is.
				// getsyscfgData is written only when the file is created here.
				if (!File.Exists(setupFilePath))
				{
					using (FileStream fs = new FileStream(setupFilePath, FileMode.Create, FileAccess.ReadWrite))
					{
						// A null getsyscfgData produces an empty file, which is still uploaded.
						if (null != getsyscfgData)
						{
							fs.Write(getsyscfgData, 0, getsyscfgData.Length);
						}
					}
				}

				// ネットワーク情報取得・FTPポート開放
				if (camNwInfo == null)
				{
					// The flag is set before the download, so finally still checks the port if the
					// download or the port opening fails.
					isNetworkInfoDownloaded = true;
					camNwInfo = new CamNetworkInfo();
					ret = camNwInfo.DownloadNetworkInfo(http);
					if (!DeviceCtrl.IsSuccess(ret))
					{
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
							(int)DeviceCtrl.eRetCode.RET_ERR_GET_NETWORK_INFO, ret));
					}
					// The port is opened only when the camera reports that FTP is not accessible.
					if (!camNwInfo.CanAccessFtp)
					{
						ret = OpenPort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
						if (!DeviceCtrl.IsSuccess(ret))
						{
							throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
								(int)DeviceCtrl.eRetCode.RET_ERR_OPEN_PORT, ret));
						}
					}
				}

				// FTP接続
				ftp = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);
				// The FTP login uses the FtpPortNo, AdminUserName and AdminPassword properties,
				// while the HTTP client above uses the m_ fields.
				ret = ftp.Connect();
				if (!ftp.IsSuccess(ret))
				{
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
						(int)DeviceCtrl.eRetCode.RET_ERR_FTP_CONNECT, ret));
				}

				// フォルダ移動
				ret = ftp.ChangeDirectory(SetupFolerName);
				if (!ftp.IsSuccess(ret))
				{
					// An FTP 550 reply to the directory change is tolerated, and the upload then
					// goes to whatever directory is current. Any other failure aborts the upload.
					if (550 != ret)
					{
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
							(int)DeviceCtrl.eRetCode.RET_ERR_FTP_CHANGE_DIRECTORY, ret));
					}
				}

				// セットアップファイルアップロード
				ret = ftp.UploadFile(setupFilePath, NewSetupFileName);
				// On an upload failure this path logs, disconnects, and closes the port when the
				// camera reports no FTP access, then returns the upload error. finally still runs
				// afterwards.
				if (!ftp.IsSuccess(ret))
				{
					object[] logArray = {
						ConvertIp.ToString(ipAddr.GetAddressBytes()),
						ret, };
					SharedInstance.AppLog.Write(string.Format(
						"Err: Upload the setup file. IP:{0:s} ret:={1:d}", logArray));
					ftp.Disconnect();
					if (!camNwInfo.CanAccessFtp)
					{
						ClosePort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
					}
					return DeviceCtrl.MakeDllRetCode(
						(int)DeviceCtrl.eRetCode.RET_ERR_UPLOAD_SETUP_FILE, ret);
				}
				// The connection is closed before the wait in WaitForReboot, which lasts at least
				// 60 seconds, so it is not held open during that time.
				ftp.Disconnect();

				// 再起動待ち
				WaitForReboot();

				// Reached only after the upload and the wait have finished.
				ret = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRetCode.RET_OK, (int)DeviceCtrl.eRetCode.RET_OK);
			}
			catch (AdminConsoleException ex)
			{
				WriteAppLog(ex);
				ret = ex.ErrorCode;
			}
			catch (Exception ex)
			{
				WriteAppLog(ex);
				ret = DeviceCtrl.MakeDllRetCode(
					(int)DeviceCtrl.eRetCode.RET_ERR_HTTP_POST, (int)DeviceCtrl.eError.eINTERNAL_ERROR);
			}
			finally
			{
				// This covers paths where an exception was thrown while the connection was still
				// open.
				if (null != ftp && ftp.IsConnected)
				{
					ftp.Disconnect();
				}

				// FTPポートを閉じる
				if (isNetworkInfoDownloaded && null != camNwInfo && !camNwInfo.CanAccessFtp)
				{
					// The port is closed only when the opened-port flag at index 1 of
					// m_OpenedPortStateArry is set.
					if (m_OpenedPortStateArry[1])
					{
						int closeRet = ClosePort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
						if (!DeviceCtrl.IsSuccess(closeRet))
						{
							// A close failure replaces ret, even if the upload itself succeeded.
							ret = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRetCode.RET_ERR_CLOSE_PORT, closeRet);
						}
					}
				}

				// 一時ファイル削除
				if (!string.IsNullOrEmpty(setupFilePath) && File.Exists(setupFilePath))
				{
					// The temporary file is deleted on every path. Directory.Delete is not
					// recursive, so the folder is removed only when nothing else remains in it.
					File.Delete(setupFilePath);
					if (Directory.Exists(setupFolderPath) && Directory.GetFileSystemEntries(setupFolderPath).Length == 0)
					{
						Directory.Delete(setupFolderPath);
					}
				}

				string str = "OK";
				if (!DeviceCtrl.IsSuccess(ret)) str = "NG";
				TimeSpan ts = DateTime.Now - before;
				Debug.WriteLine(string.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
					ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), str));
			}

			return ret;
		}
		#endregion

		#region 拡張付加情報設定2アップロード
		/// <summary>
		/// CGI使って、付加情報設定2をアップロードする
		/// </summary>
		/// <param name="ipAddr"></param>
		/// <param name="strSetData"></param>
		/// <param name="camNwInfo"></param>
		/// <returns>戻り値(0:OK 以外:ERR)</returns>
		public override int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
			int ret = (int)DeviceCtrl.eRetCode.RET_ERR;
            DateTime before = DateTime.Now;

            try
            {
                // CGIパラメータ作成
                int[] iCGIhttpMethod = null;
                string[] strCGIName = null;
                string[] strCGIParm = null;
                // A flag per request that says whether to wait for the camera to reboot after
                // sending it. It stays null when no request is built.
                bool[] breboot = null;
                // camNwInfo is passed through so the current network speed can be compared with
                // the requested one.
                ret = Setdata2ParamToUpload(strSetData
                    , ref iCGIhttpMethod
                    , ref strCGIName
                    , ref strCGIParm
                    , ref breboot
                    , camNwInfo);
                if (!DeviceCtrl.IsSuccess(ret))
                {
                    throw new AdminConsoleException(ret);
                }

                string adminPassword = m_strAdminPassword;
                string adminUserName = m_strAdminUserName;
                int httpPortNo = m_nHttpPortNo;
                ProtocolHttp http = new ProtocolHttp(ipAddr, httpPortNo, adminUserName, adminPassword);
                //-----------------------------------------------------------------
                // 設定値毎にCGI実行
                //-----------------------------------------------------------------
                int cgiCount = (null == strCGIName) ? 0 : strCGIName.Length;
                // cgiCount is 0 when Setdata2ParamToUpload left the arrays null, which happens
                // when neither BWC nor a changed SPEED value was found.
                for (int cgiNo = 0; cgiNo < cgiCount; cgiNo++)
                {
                    // HTTPメソッド取得
                    if (POST == iCGIhttpMethod[cgiNo])
                    {
                        #region POSTメソッドでCGI実行
                        //CGI実行
                        int httpStatus = (int)DeviceCtrl.eHttpResponse.Bad;
                        string resString = string.Empty;
                        ret = http.HttpPost(strCGIName[cgiNo], string.Empty, strCGIParm[cgiNo]
                            , ref httpStatus, ref resString);
                        if (!http.IsSuccess(ret))
                        {
                            #region
                            object[] logArray = {
                                http.UriText,
                                strCGIName[cgiNo],
                                strCGIParm[cgiNo],
                                httpStatus,
                                resString,
                                http.LastOsError, };
                            SharedInstance.AppLog.Write(string.Format(
                                "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                    logArray));
                            return DeviceCtrl.MakeDllRetCode(
                                (int)DeviceCtrl.eRetCode.RET_ERR_HTTP_POST, ret);
                            #endregion
                        }
                        
                        // The wait follows only a successful send, because a failure has already
                        // returned above. In the lists built by Setdata2ParamToUpload, only the
                        // network-speed request sets this flag.
                        if (breboot[cgiNo])
                        {
                            //認証設定を投げた後すぐに次のCGIを投げると失敗するためリブートの状態取得
                            WaitForReboot();
                        }
                            
                        #endregion
                    }
                    else
                    {
                        #region GETメソッドでCGI実行
                        //CGI実行
                        WebResult result = null;
                        string urlParm = string.Format("{0}?{1}", strCGIName[cgiNo], strCGIParm[cgiNo]);
                        result = http.HttpGet(
                            urlParm, ProtocolHttp.ResponseTypes.AbortIfErrorHeader);
                        if (!http.IsSuccess(result.StatusCode))
                        {
                            #region
                            object[] logArray = {
                                http.UriText,
                                strCGIName[cgiNo],
                                strCGIParm[cgiNo],
                                result.StatusCode,
                                result.ResponseString,
                                http.LastOsError, };
                            SharedInstance.AppLog.Write(string.Format(
                                "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                logArray));
                            return DeviceCtrl.MakeDllRetCode(
                                (int)DeviceCtrl.eRetCode.RET_ERR_HTTP_POST, result.StatusCode);
                            #endregion
                        }

                        // The GET branch honours the reboot flag in the same way as the POST
                        // branch.
                        if (breboot[cgiNo])
                        {
                            //認証設定を投げた後すぐに次のCGIを投げると失敗するためリブートの状態取得
                            WaitForReboot();
                        }
                        #endregion
                    }

                }
                // Reached only after every request, including any reboot waits, has been handled.
                ret = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRetCode.RET_OK, (int)DeviceCtrl.eRetCode.RET_OK);
            }
            catch (AdminConsoleException ex)
            {
                WriteAppLog(ex);
                ret = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                ret = DeviceCtrl.MakeDllRetCode(
                    (int)DeviceCtrl.eRetCode.RET_ERR_HTTP_POST, (int)DeviceCtrl.eError.eINTERNAL_ERROR);
            }
            finally
            {
                string str = "OK";
                if (!DeviceCtrl.IsSuccess(ret)) str = "NG";
                TimeSpan ts = DateTime.Now - before;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                    ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), str));
            }

            return ret;
		}

		/// <summary>
		/// 付加情報設定2アップロードのパラメータをSADataクラスからカメラに投げるCGIレベルのパラメータへCreateCgiText()を使用せずに作成
		/// </summary>
		/// <returns></returns>
		protected override int Setdata2ParamToUpload(string strSetData
            , ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot
            , CamNetworkInfo camNwInfo)
        {
			int ret = (int)DeviceCtrl.eRetCode.RET_ERR;
			DateTime before = DateTime.Now;

			try
			{
				// Each item here is a single request, so the count equals the number of requests
				// built.
				int invokeCgiCnt = 0;
				int idxStrSetData = 0;
				int lenStrTargetValue = 0;

				List<int> ilCGIhttpMethod = new List<int>();
				List<string> lstrCGIName = new List<string>();
				List<string> lstrCGIParm = new List<string>();

				// Parallel to the three request lists. The value added for each request is copied
				// into breboot.
				List<bool> lblightKind = new List<bool>();

				//BWC
				idxStrSetData = 0;
				// BWC counts only at the start of the text or right after a newline, and only the
				// first such match is used.
				while (idxStrSetData <= strSetData.Length)
				{
					idxStrSetData = strSetData.IndexOf("BWC", idxStrSetData);
					if (0 > idxStrSetData) break;
					if (0 == idxStrSetData || "\n" == strSetData.Substring(idxStrSetData - 1, 1))
					{
						// 3 + 2 is the length of BWC plus two more characters, the same offset
						// used for other keys.
						int idxStrTargetKyeWord = idxStrSetData + 3 + 2;
						lenStrTargetValue = (strSetData.IndexOf("\n", idxStrTargetKyeWord)) - 2 - idxStrTargetKyeWord;
						if (0 > lenStrTargetValue)
						{
							//戻り句がない場合は固定長で取得
							lenStrTargetValue = (strSetData.IndexOf("\"", idxStrTargetKyeWord) - idxStrTargetKyeWord);
						}
						// If neither an LF nor a later quote follows, the length stays negative
						// and Substring throws. The general catch then returns the internal-error
						// code.
						string strCGI_value = strSetData.Substring(idxStrTargetKyeWord, lenStrTargetValue);

						invokeCgiCnt++;
						ilCGIhttpMethod.Add(POST);
						lstrCGIName.Add(String.Format("{0}", "/cgi-bin/set_bandwidth"));
						// Bandwidth is always sent when BWC is present, whatever the camera
						// currently uses.
						lstrCGIParm.Add(string.Format("{0}={1}", "bandwidth", strCGI_value));
						// No reboot wait follows the bandwidth request.
						lblightKind.Add(false);

						break;
					}
					idxStrSetData = idxStrSetData + 1;
					continue;
				}

				//Ethernetスピード
				idxStrSetData = strSetData.IndexOf("SPEED", 0);
				// SPEED uses its first occurrence anywhere in the text, without the line-start
				// check.
				if (0 <= idxStrSetData)
				{
					// 4 + 3 equals 7, which is the length of SPEED (5) plus two, so the offset
					// matches the other keys.
					int idxStrTargetKyeWord = idxStrSetData + 4 + 3;
					lenStrTargetValue = (strSetData.IndexOf("\n", idxStrTargetKyeWord)) - 2 - idxStrTargetKyeWord;
					if (0 > lenStrTargetValue)
					{
						//戻り句がない場合は固定長で取得
						lenStrTargetValue = (strSetData.IndexOf("\"", idxStrTargetKyeWord) - idxStrTargetKyeWord);
					}
					string strCGI_value = strSetData.Substring(idxStrTargetKyeWord, lenStrTargetValue);
					// The speed request is built only when the value differs from
					// camNwInfo.GetNetworkSpeed. camNwInfo must therefore be non-null whenever
					// SPEED is present; otherwise the dereference throws and the general catch
					// returns the internal-error code.
					if (strCGI_value != camNwInfo.GetNetworkSpeed)
					{
						invokeCgiCnt++;
						ilCGIhttpMethod.Add(POST);
						lstrCGIName.Add(String.Format("{0}", "/cgi-bin/network"));

						lstrCGIParm.Add(string.Format("{0}={1}", "speed", strCGI_value));

						// The speed request is the only one that triggers a reboot wait in
						// UploadSetdata2.
						lblightKind.Add(true);
					}
				}

				// With no requests, the ref arrays keep whatever the caller passed; UploadSetdata2
				// passes null. When both requests are built, bandwidth comes before speed.
				if (0 < invokeCgiCnt)
				{
					iCGIhttpMethod = ilCGIhttpMethod.ToArray();
					strCGIName = lstrCGIName.ToArray();
					strCGIParm = lstrCGIParm.ToArray();
					breboot = lblightKind.ToArray();
				}

				ret = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRetCode.RET_OK, (int)DeviceCtrl.eRetCode.RET_OK);

			}
			catch (AdminConsoleException ex)
			{
				WriteAppLog(ex);
				ret = ex.ErrorCode;
			}
			catch (Exception ex)
			{
				WriteAppLog(ex);
				ret = DeviceCtrl.MakeDllRetCode(
					(int)DeviceCtrl.eRetCode.RET_ERR_HTTP_POST, (int)DeviceCtrl.eError.eINTERNAL_ERROR);
			}
			finally
			{
				string str = "OK";
				if (!DeviceCtrl.IsSuccess(ret)) str = "NG";
				TimeSpan ts = DateTime.Now - before;
				Debug.WriteLine(string.Format("【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}",
				ts.TotalSeconds, str));
			}
			return ret;
		}
		#endregion

		#region 再起動・ファームウェア更新待ち
		/// <summary>
		/// ファームウェア更新終了待ち
		/// </summary>
		/// <returns>戻り値(0:OK 以外:ERR)</returns>
		protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
		{
			// A fixed 60-second pause that cannot be interrupted, before the base class starts its
			// own completion check.
			Thread.Sleep(60000);
			return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
		}

		/// <summary>
		/// 再起動待ち
		/// </summary>
		/// <returns>戻り値(0:OK 以外:ERR)</returns>
		protected override int WaitForReboot()
		{
			// Sixty one-second sleeps give a delay of about 60 seconds, with CamCtrl.m_IsAbort
			// checked before each sleep.
			for (int waitCount = 0; waitCount < 60; waitCount++)
			{
				if (CamCtrl.m_IsAbort)
				{
					Debug.WriteLine("再起動待ち中断(i-PROカメラ:SP304)");
					// An abort returns the RET_OK kind with the eABORT detail and skips the base
					// wait entirely.
					return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRetCode.RET_OK, (int)DeviceCtrl.eError.eABORT);
				}
				Thread.Sleep(1000);
			}
			// After the full delay, the base class wait runs as well.
			return base.WaitForReboot();
		}
		#endregion

		#region CGIテーブル作成
		/// <summary>
		/// CGIパラメータ名テーブル作成
		/// </summary>
		protected override void CreateCgiParameterNameTable()
		{
			// The base name table is used unchanged.
			base.CreateCgiParameterNameTable();
		}

		/// <summary>
		/// アップロードCGIシーケンス作成(SDメモリーグループを除外)
		/// </summary>
		protected override void CreateUploadCgiSequence()
		{
			// The base class builds the full sequence, and then groups of type SdMemory are
			// removed from m_CgiCamGroupKindTable.
			base.CreateUploadCgiSequence();
			for (int groupNo = 0; groupNo < m_CgiCamGroupKindTable.Count; groupNo++)
			{
				if (m_CgiCamGroupKindTable[groupNo].GroupType == CamCtrl.UploadGroupType.SdMemory)
				{
					m_CgiCamGroupKindTable.Remove(m_CgiCamGroupKindTable[groupNo]);
				}
			}
		}
		#endregion

		#region カメラ情報取得
		/// <summary>
		/// FTPを使って、カメラの設定ファイルを取得する
		/// </summary>
		/// <param name="ipAddr">カメラのIPアドレス</param>
		/// <param name="strWinSavePath">保存先フォルダ</param>
		/// <param name="strWinSaveFileName">保存ファイル名(拡張子なし)</param>
		/// <param name="camNwInfo">カメラネットワーク情報</param>
		/// <returns>戻り値(0:OK 以外:ERR)</returns>
		protected override int GetFTPInfo(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo)
		{
			int ret = (int)DeviceCtrl.eRetCode.RET_ERR;
			ProtocolFtpExt ftp = null;
			LogInfoFtp logInfo = null;
			bool isNetworkInfoDownloaded = false;
			ProtocolHttp http = new ProtocolHttp(ipAddr, m_nHttpPortNo, m_strAdminUserName, m_strAdminPassword);
			DateTime before = DateTime.Now;

			try
			{
				// Describes the single remote file to fetch. Its values are fixed for this model;
				// only the local folder and file name come from the parameters.
				logInfo = new LogInfoFtp(LogInfoFtp.UnitTypes.File, "C:\\", ".", "system.cfg", "C_Drive");
				// The local save folder is created when it is missing.
				if (!Directory.Exists(strWinSavePath))
				{
					Directory.CreateDirectory(strWinSavePath);
				}

				// ネットワーク情報取得・FTPポート開放
				if (camNwInfo == null)
				{
					// As in UploadFTPInfo, the flag is set before the download so finally
					// considers closing the port even when later steps fail.
					isNetworkInfoDownloaded = true;
					camNwInfo = new CamNetworkInfo();
					ret = camNwInfo.DownloadNetworkInfo(http);
					if (!DeviceCtrl.IsSuccess(ret))
					{
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
							(int)DeviceCtrl.eRetCode.RET_ERR_GET_NETWORK_INFO, ret));
					}
					if (!camNwInfo.CanAccessFtp)
					{
						ret = OpenPort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
						if (!DeviceCtrl.IsSuccess(ret))
						{
							throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
								(int)DeviceCtrl.eRetCode.RET_ERR_OPEN_PORT, ret));
						}
					}
				}

				// FTP接続
				ftp = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);
				ret = ftp.Connect();
				if (!ftp.IsSuccess(ret))
				{
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
						(int)DeviceCtrl.eRetCode.RET_ERR_FTP_CONNECT, ret));
				}

				// Reply codes that the folder download treats as tolerable; they are passed only
				// to DownloadFtpFolder.
				int[] ignoreCodes = new int[] { 550 };

				// ドライブ移動
				if (!string.IsNullOrEmpty(logInfo.DriveName) && "." != logInfo.DriveName)
				{
					// The drive change is skipped when DriveName is empty or ".". A 550 reply is
					// tolerated and the download runs from the current directory.
					ret = ftp.ChangeDirectory(logInfo.DriveName);
					if (!ftp.IsSuccess(ret))
					{
						if (550 != ret)
						{
							throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
								(int)DeviceCtrl.eRetCode.RET_ERR_FTP_CHANGE_DIRECTORY, ret));
						}
					}
				}

				if (LogInfoFtp.UnitTypes.Folder == logInfo.UnitType)
				{
					// フォルダ単位でダウンロード
					ret = DownloadFtpFolder(ftp, logInfo.FolderName, Path.Combine(strWinSavePath, logInfo.SaveFolderName), ignoreCodes);
					// A folder download is accepted when its detail part is 550; any other failure
					// is thrown and returned by the catch.
					if (!DeviceCtrl.IsSuccess(ret) && 550 != DeviceCtrl.GetDllErrDetail(ret))
					{
						throw new AdminConsoleException(ret);
					}
				}
				else
				{
					// ファイル単位でダウンロード
					string remoteFileName = string.Format("{0}", logInfo.FileName);
					// The local name is strWinSaveFileName plus .dat, so "cam01" gives cam01.dat
					// inside strWinSavePath.
					string localFileName = string.Format("{0}.dat", strWinSaveFileName);
					ret = ftp.DownloadFile(remoteFileName, Path.Combine(strWinSavePath, localFileName));
					// A failure whose detail part, as extracted by DeviceCtrl.GetDllErrDetail, is
					// 550 is tolerated, and the method still returns RET_OK.
					if (!ftp.IsSuccess(ret) && 550 != DeviceCtrl.GetDllErrDetail(ret))
					{
						throw new AdminConsoleException(ret);
					}
				}
				ftp.Disconnect();

				ret = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRetCode.RET_OK, (int)DeviceCtrl.eRetCode.RET_OK);
			}
			catch (AdminConsoleException ex)
			{
				WriteAppLog(ex);
				ret = ex.ErrorCode;
			}
			catch (Exception ex)
			{
				WriteAppLog(ex);
				// Exceptions in this download path are reported with the RET_ERR_HTTP_GET kind.
				ret = DeviceCtrl.MakeDllRetCode(
					(int)DeviceCtrl.eRetCode.RET_ERR_HTTP_GET, (int)DeviceCtrl.eError.eINTERNAL_ERROR);
			}
			finally
			{
				if (null != ftp && ftp.IsConnected)
				{
					ftp.Disconnect();
				}

				// FTPポートを閉じる
				if (isNetworkInfoDownloaded && null != camNwInfo && !camNwInfo.CanAccessFtp)
				{
					if (m_OpenedPortStateArry[1])
					{
						int closeRet = ClosePort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
						if (!DeviceCtrl.IsSuccess(closeRet))
						{
							ret = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRetCode.RET_ERR_CLOSE_PORT, closeRet);
						}
					}
				}

				string str = "OK";
				if (!DeviceCtrl.IsSuccess(ret)) str = "NG";
				TimeSpan ts = DateTime.Now - before;
				Debug.WriteLine(string.Format("【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}",
					ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), str));
			}

			return ret;
		}

		/// <summary>
		/// 付加情報設定2のマスク値データ取得
		/// </summary>
		/// <param name="ipAddr">カメラのIPアドレス</param>
		/// <param name="resData">取得データ(末尾に追加する)</param>
		/// <returns>戻り値(0:OK 以外:ERR)</returns>
		protected override int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData)
		{
			int ret = (int)DeviceCtrl.eRetCode.RET_ERR;
			DateTime before = DateTime.Now;

			try
			{
				ProtocolHttp http = new ProtocolHttp(ipAddr, m_nHttpPortNo, m_strAdminUserName, m_strAdminPassword);
				// The mask-area value is read from the response to image_adjust with mask=start.
				WebResult result = http.HttpGet("/cgi-bin/image_adjust?mask=start", ProtocolHttp.ResponseTypes.AbortIfErrorHeader);
				if (!http.IsSuccess(result.StatusCode))
				{
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
						(int)DeviceCtrl.eRetCode.RET_ERR_HTTP_GET, result.StatusCode));
				}

				// マスクエリア値取得
				string htmlText = result.ResponseString;
				Encoding encoding = Encoding.UTF8;
				// The value is the text between the marker var sMaskArea= and the next semicolon,
				// copied as it is, including any quotes.
				int idxKeyWord = htmlText.IndexOf("var sMaskArea=", 0);
				int idxValue = idxKeyWord + "var sMaskArea=".Length;
				int lenValue = htmlText.IndexOf(";", idxValue) - idxValue;
				string maskArea = htmlText.Substring(idxValue, lenValue);
				// The copied value is prefixed with CGI_IMAGE_ADJUST_MASKAREA and a comma, which
				// is the key Setdata1ParamToUpload looks for. No line ending is added. For
				// example, var sMaskArea="0101"; gives CGI_IMAGE_ADJUST_MASKAREA,"0101".
				string setData = "CGI_IMAGE_ADJUST_MASKAREA," + maskArea;
				byte[] maskData = encoding.GetBytes(setData);

				// 取得データの末尾に追加
				byte[] newData = new byte[resData.Length + maskData.Length];
				// resData must be non-null. Its bytes are kept first and the UTF-8 mask bytes
				// follow them in a new array, which is assigned back through ref.
				Array.Copy(resData, 0, newData, 0, resData.Length);
				Array.Copy(maskData, 0, newData, resData.Length, maskData.Length);
				resData = newData;

				ret = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRetCode.RET_OK, (int)DeviceCtrl.eRetCode.RET_OK);
			}
			catch (AdminConsoleException ex)
			{
				WriteAppLog(ex);
				ret = ex.ErrorCode;
			}
			catch (Exception ex)
			{
				WriteAppLog(ex);
				ret = DeviceCtrl.MakeDllRetCode(
					(int)DeviceCtrl.eRetCode.RET_ERR_HTTP_GET, (int)DeviceCtrl.eError.eINTERNAL_ERROR);
			}
			finally
			{
				string str = "OK";
				if (!DeviceCtrl.IsSuccess(ret)) str = "NG";
				TimeSpan ts = DateTime.Now - before;
				Debug.WriteLine(string.Format("【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
					ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), str));
			}

			return ret;
		}

		/// <summary>
		/// カメラ部データ取得
		/// </summary>
		/// <param name="ipAddr">カメラのIPアドレス</param>
		/// <param name="numData">データ数</param>
		/// <param name="addData">アドレス</param>
		/// <param name="sizeData">サイズ</param>
		/// <param name="resData">データ</param>
		/// <returns>戻り値(0:OK 以外:ERR)</returns>
		protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
		{
			int ret = (int)DeviceCtrl.eRetCode.RET_ERR;
			string address = null;
			string size = null;
			DateTime before = DateTime.Now;

			try
			{
				ProtocolHttp http = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);
				// m_GetCamEvrProcCnt selects which address and size block to read. At 4 or more,
				// the flag is cleared and RET_OK is returned without any request. Nothing in this
				// method changes the counter.
				if (4 <= m_GetCamEvrProcCnt)
				{
					// 全データ取得済み
					m_GetCamEvrProcFlg = false;
					ret = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRetCode.RET_OK, (int)DeviceCtrl.eRetCode.RET_OK);
					return ret;
				}

				// Set while a block remains to be read, and cleared only by the branch above.
				m_GetCamEvrProcFlg = true;
				// PropCameraSP304.CamEvrAddrSizeGet supplies the address and size text for the
				// current index. If it fails, the index itself is returned as the error detail.
				PropCameraSP304 propCamera = new PropCameraSP304();
				if (!propCamera.CamEvrAddrSizeGet(m_GetCamEvrProcCnt, ref address, ref size))
				{
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
						(int)DeviceCtrl.eRetCode.RET_ERR_HTTP_GET, m_GetCamEvrProcCnt));
				}

				// The address and size are inserted as the text returned above, for example
				// add=1A2B&size=0010.
				string urlParm = string.Format("/cgi-bin/cam_evr?mode=re&add={0}&size={1}", address, size);
				WebResult result = http.HttpGet(urlParm, ProtocolHttp.ResponseTypes.AbortIfErrorHeader);
				if (!http.IsSuccess(result.StatusCode))
				{
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
						(int)DeviceCtrl.eRetCode.RET_ERR_HTTP_GET, result.StatusCode));
				}

				string htmlText = result.ResponseString;
				Encoding encoding = Encoding.UTF8;

				// アドレス(バイト順を反転)
				int idxKeyWord = htmlText.IndexOf("var sAddress", 0);
				// 16 skips the 12 characters of var sAddress plus 4 more, and the value runs to
				// the next double quote. A layout such as var sAddress = "1A2B" fits this offset.
				int idxValue = idxKeyWord + 16;
				int lenValue = htmlText.IndexOf('"', idxValue) - idxValue;
				// Hex text is parsed as a short and cast to ushort, so FFFF parses as -1 and
				// becomes 65535.
				ushort addressValue = (ushort)short.Parse(htmlText.Substring(idxValue, lenValue), NumberStyles.AllowHexSpecifier);
				// The bytes are reversed, so the high byte comes first: 0x1A2B, which BitConverter
				// gives on a little-endian machine as 2B 1A, becomes 1A 2B.
				byte[] addressBytes = BitConverter.GetBytes(addressValue);
				byte[] reversedBytes = new byte[addressBytes.Length];
				for (int i = 0; i < reversedBytes.Length; i++)
				{
					reversedBytes[i] = addressBytes[addressBytes.Length - i - 1];
				}
				addData = reversedBytes;

				// サイズ
				idxKeyWord = htmlText.IndexOf("var sSize", idxKeyWord + 1);
				// 13 skips the 9 characters of var sSize plus 4 more. The search starts after the
				// address marker.
				idxValue = idxKeyWord + 13;
				lenValue = htmlText.IndexOf('"', idxValue) - idxValue;
				ushort sizeValue = (ushort)short.Parse(htmlText.Substring(idxValue, lenValue), NumberStyles.AllowHexSpecifier);
				// The size bytes are not reversed and stay in BitConverter's machine order.
				sizeData = BitConverter.GetBytes(sizeValue);

				// データ
				idxKeyWord = htmlText.IndexOf("var sData", idxKeyWord + 1);
				// Like the size, 13 skips the 9 characters of var sData plus 4 more before the
				// quoted value.
				idxKeyWord = idxKeyWord + 13;
				lenValue = htmlText.IndexOf('"', idxKeyWord) - idxKeyWord;
				// The data is the quoted text itself encoded as UTF-8, not decoded from hex.
				// numData is always set to a count of one.
				resData = encoding.GetBytes(htmlText.Substring(idxKeyWord, lenValue));

				// データ数
				numData = BitConverter.GetBytes((ushort)1);

				ret = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRetCode.RET_OK, (int)DeviceCtrl.eRetCode.RET_OK);
			}
			catch (AdminConsoleException ex)
			{
				WriteAppLog(ex);
				ret = ex.ErrorCode;
			}
			catch (Exception ex)
			{
				WriteAppLog(ex);
				ret = DeviceCtrl.MakeDllRetCode(
					(int)DeviceCtrl.eRetCode.RET_ERR_HTTP_GET, (int)DeviceCtrl.eError.eINTERNAL_ERROR);
			}
			finally
			{
				string str = "OK";
				if (!DeviceCtrl.IsSuccess(ret)) str = "NG";
				TimeSpan ts = DateTime.Now - before;
				Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
					ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), str));
			}

			return ret;
		}
		#endregion

		#region デバイス別Enum値⇔カメラ用CGIパラメータ値 変換テーブル作成

		/// <summary>
		/// 音声感度設定Enum値⇒カメラ値変換テーブル作成
		/// </summary>
		protected override void CreateDeviceValTableAudioSens()
        {
            base.CreateDeviceValTableAudioSens();
        }

        /// <summary>
        /// カメラのvalスタイルの変換テーブル作成（JPEG解像度）
        /// </summary>
        protected override void CreateDeviceValTableJpegResolution()
        {
            base.CreateDeviceValTableJpegResolution();
        }
        /// <summary>
        /// カメラのvalスタイルの変換テーブル作成（MPEG解像度）
        /// </summary>
        protected override void CreateDeviceValTableMpegResolution()
        {
            base.CreateDeviceValTableMpegResolution();
        }

        /// <summary>
        /// パケットサイズ設定Enum値⇒カメラ値変換テーブル作成
        /// </summary>
        protected override void CreateDeviceValTableMpegTransmissionPriority()
        {
            const bool FINALLY = true;

            // Maps the display enum to the camera value, with ePixel as 0 and eFrame as 1, and
            // stores the table under the CamParmMpegRtspMode key of m_DeviceValTable.
            System.Collections.Generic.Dictionary<int, Object> devValTable = new System.Collections.Generic.Dictionary<int, Object>();

            // 表示値  , カメラ値
            devValTable.Add((int)CamCtrl.eMpegFramePriority.ePixel, 0);
            devValTable.Add((int)CamCtrl.eMpegFramePriority.eFrame, 1);

            // The entry is replaced when present and added otherwise, because Dictionary.Add
            // throws on a duplicate key when this runs again.
            if (FINALLY == m_DeviceValTable.ContainsKey((int)CamCtrl.eCamParamKinds.CamParmMpegRtspMode))
            {
                m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = devValTable;
            }
            else
            {
                m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegRtspMode, devValTable);
            }
        }
        /// <summary>
        /// カメラのvalスタイルの変換テーブル作成（MPEGフレームレート）
        /// </summary>
        protected override void CreateDeviceValTableMpegFramerate()
        {
            const bool FINALLY = true;

            // Camera values are strings, so a rate such as 7.5 can be sent exactly as written.
            Dictionary<int, Object> devValTable = new Dictionary<int, Object>();

            // device value(画面表示値) ,  camera value(カメラパラメータ値)
            devValTable.Add((int)CamCtrl.eMpegFramerate.eMpegFramerate01, "1");
            devValTable.Add((int)CamCtrl.eMpegFramerate.eMpegFramerate03, "3");
            devValTable.Add((int)CamCtrl.eMpegFramerate.eMpegFramerate05, "5");
            devValTable.Add((int)CamCtrl.eMpegFramerate.eMpegFramerate075, "7.5");
            devValTable.Add((int)CamCtrl.eMpegFramerate.eMpegFramerate10, "10");
            devValTable.Add((int)CamCtrl.eMpegFramerate.eMpegFramerate15, "15");
            devValTable.Add((int)CamCtrl.eMpegFramerate.eMpegFramerate20, "20");
            devValTable.Add((int)CamCtrl.eMpegFramerate.eMpegFramerate30, "30");

            // The same replace-or-add rule keeps repeated calls from throwing.
            if (FINALLY == m_DeviceValTable.ContainsKey((int)CamCtrl.eCamParamKinds.CamParmMpegFramerate))
            {
                m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmMpegFramerate] = devValTable;
            }
            else
            {
                m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegFramerate, devValTable);
            }
            return;
        }

        /// <summary>
        /// カメラのvalスタイルの変換テーブル作成（MPEG帯域）
        /// </summary>
        protected override void CreateDeviceValTableMpegBandwidth()
        {
            base.CreateDeviceValTableMpegBandwidth();
        }

        /// <summary>
        /// 動体検知感度設定Enum値⇒カメラ値変換テーブル作成
        /// </summary>
        protected override void CreateDeviceValTableVmdDetectSensitive()
        {
            base.CreateDeviceValTableVmdDetectSensitive();
        }
        #endregion

        #region デバイス別CGI作成

        /// <summary>
        /// MPEG1の共通設定のCGI作成
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts">CGIデータ</param>
        protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            PropCamera propCamera = (PropCamera)deviceProperty;
            // When the codec is not an upload target, nothing is built at all, not even the base
            // MPEG texts.
            if (false == propCamera.UploadTargetFlag[(int)CamCtrl.eCamEvrParamKinds.CamParmMpegCodec])
            {
                return 0;
            }

            int mpegCodec = (int)propCamera.GetValue((int)CamCtrl.eCamEvrParamKinds.CamParmMpegCodec);
            // Codec value 0 switches the shared name tables to the H.264 names before the base
            // class builds the texts that use them.
            if (0 == mpegCodec)
            {
                ChangeToMpegH264CGI();
            }

            // The base class builds the texts with whichever name tables are current.
            return base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);
        }

        /// <summary>
        /// MPEG2の共通設定のCGI作成
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts">CGIデータ</param>
        protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            PropCamera propCamera = (PropCamera)deviceProperty;
            if (false == propCamera.UploadTargetFlag[(int)CamCtrl.eCamEvrParamKinds.CamParmMpegCodec])
            {
                return 0;
            }

            // The MPEG2 settings follow the same codec rule and use the same shared tables as
            // MPEG1.
            int mpegCodec = (int)propCamera.GetValue((int)CamCtrl.eCamEvrParamKinds.CamParmMpegCodec);
            if (0 == mpegCodec)
            {
                ChangeToMpegH264CGI();
            }
            return base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);
        }

        /// <summary>
        /// JPEG画像キャプチャモードのCGI作成
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts">CGIデータ</param>
        protected override int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            PropCamera propCamera = (PropCamera)deviceProperty;
            // Returning 0 without adding a text means that nothing is sent for this setting.
            if (false == propCamera.UploadTargetFlag[(int)CamCtrl.eCamEvrParamKinds.CamParmJpegImageCaptureMode])
            {
                return 0;
            }
            // Models that do not support the capture mode are skipped, with 0 returned.
            if (false == propCamera.IsSupportProperty(propCamera.ModelNo, (int)CamCtrl.eCamEvrParamKinds.CamParmJpegImageCaptureMode))
            {
                return 0;
            }

            // 設定値取得
            int ImageCaptureMode = (int)propCamera.GetValue((int)CamCtrl.eCamEvrParamKinds.CamParmJpegImageCaptureMode);

            // CGI取得
            WebResult Result = eq.HttpGet("/cgi-bin/setdata", ProtocolHttp.ResponseTypes.AbortIfErrorHeader);
            // A failed read throws AdminConsoleException with the bare status code; no DLL code is
            // built here.
            if (!eq.IsSuccess(Result.StatusCode))
            {
                // 取得失敗
                throw new AdminConsoleException(Result.StatusCode);
            }

            // 画像設定情報取得
            string htmlText = Result.ResponseString;
            string targetKeyString = "IMAGESELECT,\"";
            // When IMAGESELECT is missing or empty, the comparison is skipped and the mode is
            // always applied.
            string getValue = GetKeywordString(targetKeyString, htmlText, true);
            if (!string.IsNullOrEmpty(getValue))
            {
                string cgiSettingValue = string.Empty;
                // Mode 0 is compared with the text 1.3m and mode 1 with 3m; any other mode leaves
                // the text empty.
                if (0 == ImageCaptureMode)  // 1.3m
                {
                    cgiSettingValue = "1.3m";
                }
                else if (1 == ImageCaptureMode)      // 3m
                {
                    cgiSettingValue = "3m";
                }

                // 現在のカメラ値が画面で設定した値と同じなら適応しない
                if (0 == getValue.IndexOf(cgiSettingValue, StringComparison.CurrentCultureIgnoreCase))
                {
                    // The camera already has the requested mode, so no text is added. IndexOf
                    // returning 0 means the camera value starts with the mode text, ignoring case.
                    // An empty mode text also gives IndexOf 0, so other modes return here whenever
                    // IMAGESELECT was found.
                    return 0;
                }
            }

            // Only a change to mode 1 runs the four conflict checks below: SD recording, the FTP
            // timer, FTP alarm transfer and video priority. Each one reads a page and can refuse
            // the change.
            if (1 == ImageCaptureMode)      // 3m
            {
				// SD状態取得
				WebResult result = eq.HttpGet("/admin/setup_sdcard.html", ProtocolHttp.ResponseTypes.AbortIfErrorHeader);
				if (!eq.IsSuccess(result.StatusCode))
				{
					// 取得失敗
					throw new AdminConsoleException(result.StatusCode);
				}
                // SDカード
                string strWork = FindKeywordByHtmlText(result.ResponseString, "var giUseSd =");
                // A missing marker returns the plain RET_ERR_INVALID_RETCODE value, not a DLL
                // code.
                if (string.IsNullOrEmpty(strWork))
                {
                    return (int)DeviceCtrl.eRetCode.RET_ERR_INVALID_RETCODE;
                }

                strWork = strWork.Replace(";", string.Empty);
                strWork = strWork.Replace("\"", string.Empty);
                int giUseSd = 0;
                // If TryParse fails, the value stays 0, which is treated as not in use.
                Int32.TryParse(strWork, out giUseSd);
                // SD使用あり
                if (1 == giUseSd)
                {
                    // SD記録モード
                    strWork = FindKeywordByHtmlText(result.ResponseString, "var gsSdMode =");
                    if (string.IsNullOrEmpty(strWork))
                    {
                        return (int)DeviceCtrl.eRetCode.RET_ERR_INVALID_RETCODE;
                    }
                    // ローカルのみ
                    if (0 <= strWork.IndexOf("local", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // SD解像度
                        strWork = FindKeywordByHtmlText(result.ResponseString, "var sResolution =");
                        if (string.IsNullOrEmpty(strWork))
                        {
                            return (int)DeviceCtrl.eRetCode.RET_ERR_INVALID_RETCODE;
                        }
                        strWork = strWork.Replace(";", string.Empty);
                        strWork = strWork.Replace("\"", string.Empty);
                        int sResolution = 0;
                        Int32.TryParse(strWork, out sResolution);
                        // 解像度320
                        if (320 == sResolution)
                        {
                            // Local SD recording at resolution 320 blocks the change with
                            // RET_CND_CANT_SETTING.
                            return (int)DeviceCtrl.eRetCode.RET_CND_CANT_SETTING;
                        }
                    }
                }
                // FTP情報取得
                result = eq.HttpGet("/admin/setup_tcftp.html", ProtocolHttp.ResponseTypes.AbortIfErrorHeader);
                if (!eq.IsSuccess(result.StatusCode))
                {
                    // 取得失敗
                    throw new AdminConsoleException(result.StatusCode);
                }
                // FTP
                strWork = FindKeywordByHtmlText(result.ResponseString, "var iTimerCtr =");
                if (string.IsNullOrEmpty(strWork))
                {
                    return (int)DeviceCtrl.eRetCode.RET_ERR_INVALID_RETCODE;
                }
                strWork = strWork.Replace(";", string.Empty);
                strWork = strWork.Replace("\"", string.Empty);
                int iTimerCtr = 0;
                Int32.TryParse(strWork, out iTimerCtr);
                // FTP ON
                if (1 == iTimerCtr)
                {
                    // FTP画像解像度
                    strWork = FindKeywordByHtmlText(result.ResponseString, "var iResolution =");
                    if (string.IsNullOrEmpty(strWork))
                    {
                        return (int)DeviceCtrl.eRetCode.RET_ERR_INVALID_RETCODE;
                    }
                    strWork = strWork.Replace(";", string.Empty);
                    strWork = strWork.Replace("\"", string.Empty);
                    int iResolution = 0;
                    Int32.TryParse(strWork, out iResolution);
                    // 解像度320
                    if (320 == iResolution)
                    {
                        // An enabled FTP timer with resolution 320 blocks the change.
                        return (int)DeviceCtrl.eRetCode.RET_CND_CANT_SETTING;
                    }
                }
                // アラーム通知情報設定取得
                result = eq.HttpGet("/cgi-bin/get_alarm", ProtocolHttp.ResponseTypes.AbortIfErrorHeader);
                // The alarm page is read even when the FTP timer is off.
                if (!eq.IsSuccess(result.StatusCode))
                {
                    // 取得失敗
                    throw new AdminConsoleException(result.StatusCode);
                }
                // アラーム通知情報設定
                strWork = FindKeywordByHtmlText(result.ResponseString, "var iFtpAlarm =");
                if (string.IsNullOrEmpty(strWork))
                {
                    return (int)DeviceCtrl.eRetCode.RET_ERR_INVALID_RETCODE;
                }
                strWork = strWork.Replace(";", string.Empty);
                strWork = strWork.Replace("\"", string.Empty);
                int iFtpAlarm = 0;
                Int32.TryParse(strWork, out iFtpAlarm);
                // ON
                if (1 == iFtpAlarm)
                {
                    // FTPアラーム転送解像度
                    strWork = FindKeywordByHtmlText(result.ResponseString, "var sResolution =");
                    if (string.IsNullOrEmpty(strWork))
                    {
                        return (int)DeviceCtrl.eRetCode.RET_ERR_INVALID_RETCODE;
                    }
                    strWork = strWork.Replace(";", string.Empty);
                    strWork = strWork.Replace("\"", string.Empty);
                    int sResolution = 0;
                    Int32.TryParse(strWork, out sResolution);
                    // 解像度320
                    if (320 == sResolution)
                    {
                        // An enabled FTP alarm with resolution 320 blocks the change.
                        return (int)DeviceCtrl.eRetCode.RET_CND_CANT_SETTING;
                    }
                }

                // カメラシステム情報設定取得
                result = eq.HttpGet("/admin/setup_system.html", ProtocolHttp.ResponseTypes.AbortIfErrorHeader);
                if (!eq.IsSuccess(result.StatusCode))
                {
                    // 取得失敗
                    throw new AdminConsoleException(result.StatusCode);
                }
                // カメラシステム情報設定 映像優先
                strWork = FindKeywordByHtmlText(result.ResponseString, "var sPriority =");
                if (string.IsNullOrEmpty(strWork))
                {
                    return (int)DeviceCtrl.eRetCode.RET_ERR_INVALID_RETCODE;
                }
                strWork = strWork.Replace(";", string.Empty);
                strWork = strWork.Replace("\"", string.Empty);
                int sPriority = 0;
                Int32.TryParse(strWork, out sPriority);
                // ON
                if (1 == sPriority)
                {
                    // コーデック
                    strWork = FindKeywordByHtmlText(result.ResponseString, "var skind =");
                    if (string.IsNullOrEmpty(strWork))
                    {
                        return (int)DeviceCtrl.eRetCode.RET_ERR_INVALID_RETCODE;
                    }
                    // jpeg
                    if (0 <= strWork.IndexOf("jpeg", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Video priority set to 1 with a codec text containing jpeg blocks the
                        // change.
                        return (int)DeviceCtrl.eRetCode.RET_CND_CANT_SETTING;
                    }
                }
            }

            // 付加情報設定1 JPEG解像度CGI作成
            CGIText cgiParm;
            string jpegparam = string.Empty;
            // The JPEG resolution parameter is always built with the fixed value 1, whatever
            // ImageCaptureMode is.
            int ret = CreateCGIParm(eCamParamKinds.CamParmJpegResolution, 1, ref jpegparam);
            if (0 != ret)
            {
                return ret;
            }
            cgiParm = new CGIText();
            // The resolution text is added before the capture-mode text, so the resolution CGI
            // comes first in strCGITexts.
            cgiParm.CGIName = GetCgiName((int)CamCtrl.eCamParamKinds.CamParmJpegResolution);
            cgiParm.CGIParm = jpegparam;
            strCGITexts.Add(cgiParm);

            // システム情報　JPEG画像キャプチャモードCGI
            string imageCaptureMode = string.Empty;
            // A nonzero return here leaves the resolution text already added to strCGITexts.
            ret = CreateCGIParm(eCamParamKinds.CamParmJpegImageCaptureMode, ImageCaptureMode, ref imageCaptureMode);
            if (0 != ret)
            {
                return ret;
            }
            cgiParm = new Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText();
            cgiParm.CGIName = GetCgiName((int)CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode);
            cgiParm.CGIParm = imageCaptureMode;
            strCGITexts.Add(cgiParm);

            // 0 means both texts were added.
            return 0;
        }

        /// <summary>
        /// 動体エリアのCGI作成
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts">CGIデータ</param>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            const bool FINALLY = true;

            PropCamera propCamera = (PropCamera)deviceProperty;
            // When the area setting is not an upload target, nothing is built.
            if (false == propCamera.UploadTargetFlag[(int)CamCtrl.eCamEvrParamKinds.CamParmVmdAreaSetting])
            {
                return 0;
            }
            // When the area setting is off, no motion CGI text is produced at all.
            if (false == (bool)propCamera.GetValue((int)CamCtrl.eCamEvrParamKinds.CamParmVmdAreaSetting))
            {
                return 0;
            }

            string cgiParm = null;
            List<string> cgiParams = new List<string>();
            int ret;

            // The same maximum bounds both the area loop and the state loop.
            int maxAreaCount = propCamera.GetMaximumPropertyItemCount((int)CamCtrl.eCamEvrParamKinds.CamParmVmdAreaDtc);
            if (FINALLY == propCamera.IsSupportProperty(propCamera.ModelNo, (int)CamCtrl.eCamEvrParamKinds.CamParmVmdAreaDtc))
            {
                #region パラメータ作成
                cgiParm = null;
                if (0 < maxAreaCount)
                {
                    // areaNo is 1-based for CreateCGIParm, while GetValue takes areaNo - 1.
                    for (int areaNo = 1; areaNo <= maxAreaCount; areaNo++)
                    {
                        // 設定値取得
                        object propertyObject = propCamera.GetValue((int)CamCtrl.eCamEvrParamKinds.CamParmVmdAreaDtc, areaNo - 1);
                        // An empty area slot is skipped, so no coordinates are sent for it.
                        if (null == propertyObject)
                        {
                            continue;
                        }
                        AlarmVmdArea vmdArea = (AlarmVmdArea)propertyObject;

                        // 動体エリアULX:1-4
                        System.Drawing.Point topLeft = vmdArea.PosTopLeft;
                        // Each call writes one name=value into cgiParm by ref. Any nonzero return
                        // ends the method at once and adds nothing to strCGITexts.
                        ret = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric
                            , areaNo, topLeft.X, ref cgiParm);
                        if (0 != ret)
                        {
                            return ret;
                        }
                        cgiParams.Add(cgiParm);

                        // 動体エリアULY:1-4
                        topLeft = vmdArea.PosTopLeft;
                        ret = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric
                            , areaNo, topLeft.Y, ref cgiParm);
                        if (0 != ret)
                        {
                            return ret;
                        }
                        cgiParams.Add(cgiParm);

                        // 動体エリアBRX:1-4
                        System.Drawing.Point bottomRight = vmdArea.PosBottomRight;
                        ret = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric
                            , areaNo, bottomRight.X, ref cgiParm);
                        if (0 != ret)
                        {
                            return ret;
                        }
                        cgiParams.Add(cgiParm);

                        // 動体エリアBRY:1-4
                        bottomRight = vmdArea.PosBottomRight;
                        ret = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric
                            , areaNo, bottomRight.Y, ref cgiParm);
                        if (0 != ret)
                        {
                            return ret;
                        }
                        cgiParams.Add(cgiParm);
                    }
                }
                #endregion
            }

            // State values are read per area with a 0-based index and sent as 1 for true and 0 for
            // false.
            if (FINALLY == propCamera.IsSupportProperty(propCamera.ModelNo, (int)CamCtrl.eCamEvrParamKinds.CamParmVmdState))
            {
                #region パラメータ作成
                cgiParm = null;
                if (0 < maxAreaCount)
                {
                    for (int areaIndex = 0; areaIndex < maxAreaCount; areaIndex++)
                    {
                        // 設定値取得
                        object propertyObject = propCamera.GetValue((int)CamCtrl.eCamEvrParamKinds.CamParmVmdState, areaIndex);
                        // A null state leaves that area's state out of the request.
                        if (null == propertyObject)
                        {
                            continue;
                        }

                        // 動体判定中光源切替
                        ret = CreateCGIParm(eCamParamKinds.CamParmVmdState, DeviceCtrl.eValueKinds.eValNumeric
                            , areaIndex + 1, (bool)propertyObject ? 1 : 0, ref cgiParm);
                        if (0 != ret)
                        {
                            return ret;
                        }
                        cgiParams.Add(cgiParm);
                    }
                }
                #endregion

                // Sensitivity is added only when the state property is also supported, because
                // this check sits inside that block.
                if (FINALLY == propCamera.IsSupportProperty(propCamera.ModelNo, (int)CamCtrl.eCamEvrParamKinds.CamParmVmdDetectSensitive))
                {
                    #region グローバル設定
                    object propertyObject = null;
                    // A single global sensitivity is read at index 0, not one per area.
                    propertyObject = propCamera.GetValue((int)CamCtrl.eCamEvrParamKinds.CamParmVmdDetectSensitive, 0);
                    if (null != propertyObject)
                    {
                        // 動体検出感度
                        cgiParm = null;
                        ret = CreateCGIParm(eCamParamKinds.CamParmVmdDetectSensitive, (int)propertyObject, ref cgiParm);
                        if (0 != ret)
                        {
                            return ret;
                        }
                        cgiParams.Add(cgiParm);
                    }
                    #endregion
                }
            }

            // 動体検知エリアのCGI追加
            CGIText cgiParam = new CGIText();
            // The CGI text is added even when cgiParams is empty, for example when neither
            // coordinates nor states are supported.
            cgiParam.CGIName = GetCgiName((int)CamCtrl.eCamParamKinds.CamParmVmdAreaSetting);
            cgiParam.CGIParm = CombainCGIParms(cgiParams);
            strCGITexts.Add(cgiParam);

            return 0;
        }
        #endregion

        #region 　MPEGのCGI名を変更するメソッド
        /// <summary>
        /// MPEGのCGI名を変更します
        /// </summary>
        /// <returns></returns>
        private void ChangeToMpegH264CGI()
        {
            //MPEGのCGI名変更
            m_CgiNameTable[(int)CamCtrl.eCamParamKinds.CamParmMpegEnable] = "set_h264";
            // Rewrites the shared name tables in place. The H.264 names then stay for every later
            // CGI built by this instance, and nothing in this class switches them back.
            m_CgiNameTable[(int)CamCtrl.eCamParamKinds.CamParmMpegEnable2] = "set_h264_2";
            //CGIパラメータ名変更
            m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            // {0} in each template marks where the parameter value goes.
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
    }
    #endregion
}
