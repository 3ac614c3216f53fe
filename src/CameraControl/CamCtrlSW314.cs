/*
 * Converts a block of camera settings text into an ordered list of HTTP CGI requests for this
 * camera model, returned as three parallel arrays of method code, CGI path and parameter string.
 * Each group of settings is described by a pair of parallel tables: one lists the keys searched
 * for in the text, the other gives the CGI parameter name at the same index. Setdata1ParamToUpload
 * walks the groups in a fixed order (image adjustment, mask area, privacy zones, motion-detection
 * areas), collects one name=value pair per key it finds, and queues requests only for groups that
 * yielded pairs. The constructor fixes the setup file name and folder, which read-only properties
 * expose.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// カメラ装置Ｗｅｂ通信上位クラス_SW314(JPEG/H.264/MPEG4の4chカメラ)
    /// </summary>
    public class CamCtrlSW314 : CameraControlModel95 {

        #region [ ------ constructor / Dispose ------ ]

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlSW314()
        {
            // Sets the values that NewSetupFileName and SetupFolerName return; if anything here
            // throws, the object is disposed before the exception is rethrown to the caller.
            try {
                m_NewSetupFileName = "iprosetup.dat";
                m_SetupFolerName = @"C:\";
            }
            catch {
                Dispose(true); // ファイナライザ実行済みかもしれないのでtrue
                throw;
            }
        }
        #endregion


        #region [ ------ definition ------ ]

        //
        //通信仕様書(SU314)PBusS1-099.xls の ＣＧＩ仕様参照
        //

        /// <summary>映像調整の透過パラメータ(ユーザコマンドパラメータでの区別なし)</summary>
        private static string[] IMAGE_ADJUST_355_TBL =
        {
	        "WHITEBAL", "APERTURE", "SENSITIVITY", "BLC", "ALCELC", "MEGASD", "SHUTTER", "AGC",	// 0-7
	        "DNR", "CHROMA", "PEDESTAL", "BW,", "DARKCOMP", "RVOL", "BVOL", "FACESD",				// 8-15
        };

        /// <summary>映像調整での画像設定パラメータ(ユーザコマンドパラメータでの区別なし)</summary>
        private static string[] IMAGE_ADJUST_PARAM_355_TBL =
        {
	        "whitebalance", "sharpness", "slowshutter", "blc", "alc_elc", "sd", "shutter", "agc",	// 0-7
	        "dnr" , "chroma", "pedestal", "black_white", "dark_revise", "rvol", "bvol", "sd_face",	// 8-15
        };

        /// <summary>マスクエリア設定での透過パラメータ(ユーザコマンドパラメータでの区別あり)</summary>
        private static string[] IMAGE_ADJUST_355_TBL2 =
        {
	        "CGI_IMAGE_ADJUST_MASKAREA",
        };

        /// <summary>マスクエリア設定での画像設定パラメータ(ユーザコマンドパラメータでの区別あり)</summary>
        private static string[] IMAGE_ADJUST_PARAM_355_TBL2 =
        {
	        "mask=set&maskarea",
        };

        /// <summary>プライバシーゾーン設定での透過パラメータ(ユーザコマンドパラメータでの区別なし)</summary>
        private static string[] PRIVACYMODE_355_TBL =
        {
            "PRVULX1","PRVULY1","PRVBRX1","PRVBRY1","PRVULX2","PRVULY2","PRVBRX2","PRVBRY2","PRVMODE1","PRVMODE2",
        };

        /// <summary>プライバシーゾーン設定での画像設定パラメータ(ユーザコマンドパラメータでの区別なし)</summary>
        private static string[] PRIVACYMODE_PARAM_355_TBL =
        {
            "area1_ulx","area1_uly","area1_brx","area1_bry","area2_ulx","area2_uly","area2_brx","area2_bry","zone1_display","zone2_display",
        };

        /// <summary>動体検知エリア設定での透過パラメータ(ユーザコマンドパラメータでの区別なし)</summary>
        private static string[] VMDAREA_355_TBL =
        {
            "VMDULX1","VMDULY1","VMDBRX1","VMDBRY1", "VMDULX2","VMDULY2","VMDBRX2","VMDBRY2", "VMDULX3","VMDULY3","VMDBRX3","VMDBRY3", "VMDULX4","VMDULY4","VMDBRX4","VMDBRY4",
            "VMDAREA","VMDAREA2","VMDAREA3","VMDAREA4","VMDSTATUS1","VMDSTATUS2","VMDSTATUS3","VMDSTATUS4","VMDSENSE","VMDSENSE2","VMDSENSE3","VMDSENSE4", "VMDLIGHTC",
        };

        /// <summary>動体検知エリア設定での画像設定パラメータ(ユーザコマンドパラメータでの区別なし)</summary>
        private static string[] VMDAREA_PARAM_355_TBL =
        {
            "area1_ulx","area1_uly","area1_brx","area1_bry", "area2_ulx","area2_uly","area2_brx","area2_bry", "area3_ulx","area3_uly","area3_brx","area3_bry", "area4_ulx","area4_uly","area4_brx","area4_bry",
            "area1_th","area2_th","area3_th","area4_th", "area1_state","area2_state","area3_state","area4_state", "area_sens", "area_sens2", "area_sens3", "area_sens4", "suspend_ld",
        };

        /// <summary>
        /// Folder for the setup file, set to the root of drive C in the constructor and readable
        /// through SetupFolerName.
        /// </summary>
        protected string m_SetupFolerName;
        /// <summary>
        /// Setup file name, set in the constructor and exposed read-only through NewSetupFileName.
        /// </summary>
        protected string m_NewSetupFileName;

        #endregion

        #region [ ------ property ------ ]

        /// <summary>
        /// 対象カメラの識別(カメラサーバが1台で複数台のカメラを制御する時必ずoverride
        /// </summary>
        /// <remarks>
        /// SW314
        /// </remarks>
        public override int ModelNo
        {
            // Constant model number 96 for this class; it does not depend on any instance state.
            get { return 96; }
        }

        public string CurSetupFileName
        {
            // Read-only view of m_CurSetupFileName; nothing in this class assigns it.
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

        #endregion
        #region [ ------ method  ------ ]


       
        /// <summary>
        /// 統合パラメータ 付加情報設定ーパラメータ設定
        /// </summary>
        /// <param name="strSetData">取察対象カメラから出力されたSetdata1パラメータ</param>
        /// <param name="iCGIhttpMethod">CGIのHTTPメソッド格納先リスト</param>
        /// <param name="strCGIName">CGI名格納先リスト</param>
        /// <param name="strCGIParm">CGIパラメータ格納先リスト</param>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            // Used only in the finally block, where comparing it with DeviceCtrl.IsSuccess(ret)
            // makes the timing log print OK exactly when the return code counts as success.
            const bool isCorrectConvert = true;

            // Stays 0 until parsing completes, then becomes the no-error code, or an error code
            // set by one of the catch blocks.
            int ret = 0;
            int i, point, pt, length;
            int value;
            // Holds the name=value pairs of the group being parsed; it is cleared after each
            // group's requests are queued so pairs never carry over into the next group.
            List<string> paramTable = new List<string>();
            // These three work lists grow in step, one entry per request, so index k in each
            // describes the same request.
            List<int> wklstHttpMethod = new List<int>();
            List<string> wklstCGIName = new List<string>();
            List<string> wklstCGIParm = new List<string>();
            string strBytes = null;
            string strParameter = null;
            string strMaskarea = null;
            string wkValue = null;
            int wkint;
            StringBuilder strBitmap = null;

            point = 0;
            pt = 0;
            length = 0;
            // Counts groups that produced requests, not requests: an image-adjust group adds three
            // entries but only one count.
            int cgiCnt = 0; 
            // Start time for the elapsed-time debug line written in the finally block.
            var timerSw = DateTime.Now;

            try
            {
                //＋＋映像調整-ＣＧＩ実行＋＋
                for (i = 0; i < IMAGE_ADJUST_355_TBL.Length; ++i)
                {
                    point = 0;
                    pt = 0;
                    length = 0;
                    
                    // This key already ends in its separator, so it is accepted only at the very
                    // start of the text or right after a newline; any other occurrence is passed
                    // over.
                    if(IMAGE_ADJUST_355_TBL[i] == "BW,")// BW,カンマ付きは無条件
                    {
                        // Ends when IndexOf returns -1 or when a match at a line start has been
                        // taken.
                        while (point <= strSetData.Length)
                        {
                            point = strSetData.IndexOf(IMAGE_ADJUST_355_TBL[i], point);
                            if (point >= 0)
                            {
                                strParameter = (point == 0) ? "\n" : strSetData.Substring(point - 1, 1);
                                if (strParameter == "\n") //先頭文字を探す
                                {
                                    // Only one character is skipped after this key, against two
                                    // for the others, because the comma is part of the key; BW,
                                    // found at index 40 gives pt = 40 + 3 + 1 = 44.
                                    pt = point + IMAGE_ADJUST_355_TBL[i].Length + 1;//BW,の長さ1＋カレントPointの位置(IndexOfの引数は行頭改行をインデックス付けしていないので1つ進める)
                                    length = strSetData.IndexOf("\n", pt) - 2 - pt;//String.Lenght - (Str[pt]に対しての最終文字)
                                    // A negative length means there is no newline after pt, or it
                                    // lies less than two characters away; the value then runs to
                                    // the next double quote, and if there is none either,
                                    // Substring throws and the generic catch sets the error code.
                                    if (length < 0)
                                    {
                                        length = strSetData.IndexOf("\"", pt) - pt;
                                    }
                                    strParameter = strSetData.Substring(pt, length);
                                    paramTable.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL[i], strParameter));//-2は行末の":"と"<CR>"のこと
                                    break;
                                }
                                else
                                {
                                    ++point;//インクリメントを入れないとLoopが終わらない
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        point = strSetData.IndexOf(IMAGE_ADJUST_355_TBL[i], 0);
                        if (point >= 0)
                        {
                            // Example: AGC found at index 10 gives pt = 10 + 3 + 2 = 15; with the
                            // next newline at index 20, the length is 20 - 2 - 15 = 3, so
                            // characters 15 to 17 are taken and the two characters before the
                            // newline are left out.
                            pt = point + IMAGE_ADJUST_355_TBL[i].Length + 2;//IMAGE_ADJUST_355_TBL[i]の長さ＋カレントPointの位置(IndexOfの引数は行頭改行をインデックス付けしていないので1つ進める)＋1(= : BW,以外)
                            length = strSetData.IndexOf("\n", pt) - 2 - pt;//String.Lenght - (Str[pt]に対しての最終文字)
                            if (length < 0)
                            {
                                length = strSetData.IndexOf("\"", pt) - pt;
                            }
                            strParameter = strSetData.Substring(pt, length);
                            paramTable.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL[i], strParameter));//-2は行末の":"と"<CR>"のこと
                        }
                    }
                }
                // The image-adjust group becomes three requests in a fixed order: get_camdetail
                // with picture=detail, then image_adjust twice with the same parameter string
                // built by CombainCGIParms from the collected pairs.
                if (paramTable.Count > 0) 
                {
                    ++cgiCnt;
                    //get_camdetailの実行
                    wklstHttpMethod.Add(1);
                    wklstCGIName.Add(string.Format("/cgi-bin/get_camdetail"));
                    wklstCGIParm.Add(string.Format("picture=detail"));
                    //image_adjust 変更
                    wklstHttpMethod.Add(1);
                    wklstCGIName.Add(string.Format("/cgi-bin/image_adjust"));
                    wklstCGIParm.Add(CombainCGIParms(paramTable));
                    //image_adjust 再送
                    wklstHttpMethod.Add(1);
                    wklstCGIName.Add(string.Format("/cgi-bin/image_adjust"));
                    wklstCGIParm.Add(CombainCGIParms(paramTable));

                    paramTable.Clear();
                }
                for (i = 0; i < IMAGE_ADJUST_355_TBL2.Length; i++)
                {
                    point = 0;

                    pt = 0;
                    length = 0;
                    if (IMAGE_ADJUST_355_TBL2[i] != "CGI_IMAGE_ADJUST_MASKAREA")//CGI_IMAGE_ADJUST_MASKAREA以外
                    {
                        point = strSetData.IndexOf(IMAGE_ADJUST_355_TBL2[i]);
                        if (point >= 0)
                        {
                            pt = point + IMAGE_ADJUST_355_TBL2[i].Length + 2;//IMAGE_ADJUST_355_TBL2[i]の長さ＋カレントPointの位置(IndexOfの引数は行頭改行をインデックス付けしていないので1つ進める)＋2(= : BW,以外)
                            length = strSetData.IndexOf("\n", pt) - 2 - pt;//String.Lenght - (Str[pt]に対しての最終文字) 
                            if (length < 0)
                            {
                                length = strSetData.IndexOf("\"", pt) - pt;
                            }
                            strParameter = strSetData.Substring(pt, length);
                            strParameter = strParameter.ToUpper();
                            paramTable.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL2[i], strParameter));//-2は行末の":"と"<CR>"のこと
                        }
                    }
                    else//CGI_IMAGE_ADJUST_MASKAREA
                    {
                        point = strSetData.IndexOf(IMAGE_ADJUST_355_TBL2[i], 0);
                        if (point >= 0)
                        {
                            // The same two-character skip and newline-or-quote rule as above
                            // locates the mask-area value.
                            pt = point + IMAGE_ADJUST_355_TBL2[i].Length + 2;//IMAGE_ADJUST_355_TBL2[i]の長さ＋カレントPointの位置(IndexOfの引数は行頭改行をインデックス付けしていないので1つ進める)＋2(= : BW,以外)
                            length = strSetData.IndexOf("\n", pt) - 2 - pt;//String.Lenght - (Str[pt]に対しての最終文字)
                            if (length < 0)
                            {
                                length = strSetData.IndexOf("\"", pt) - pt;
                            }
                            strMaskarea = strSetData.Substring(pt, length);

                            strBitmap = new StringBuilder();
                            // A 48-character value is read as six groups of eight characters, each
                            // group becoming one byte: the character at offset 0 supplies bit 7
                            // and the one at offset 7 bit 0, so the group 10000001 yields 0x80 +
                            // 0x01 = 0x81, and the full result has twelve hex digits.
                            if (strMaskarea.Length == 48)
                            {
                                for (int j = 0; j < strMaskarea.Length; ++j)
                                {
                                    value = 0;
                                    int wkiHex = 7;
                                    for (int ii = 0; ii < 8; ii++)
                                    {
                                        strBytes = strMaskarea.Substring((ii + j), 1);
                                        // A character that does not parse as a number adds
                                        // nothing, leaving its bit clear.
                                        if (true == int.TryParse(strBytes, out wkint))
                                        {
                                            value = (wkint << wkiHex) + value;
                                        }
                                        --wkiHex;
                                    }
                                    strBitmap.Append(string.Format("{0:x2}", value));
                                    // Together with the loop's own increment, j advances by 8 to
                                    // the start of the next group.
                                    j += 7;
                                }
                            }
                            else
                            {
                                // Any other length sends twelve zeros, the same size as a
                                // converted 48-character value: six zero bytes.
                                strBitmap.Append("000000000000");//6Bite = 12文字分ストップ ヨケイニカマワルナ!
                            }
                            wkValue = strBitmap.ToString();
                            // The x2 format produces lowercase hex, so the finished bitmap is
                            // upper-cased before it is sent.
                            wkValue = wkValue.ToUpper();
                            // The parameter name already holds mask=set&, so this single pair
                            // carries two query fields: mask=set and maskarea=<bitmap>.
                            paramTable.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL2[i], wkValue));//-2は行末の":"と"<CR>"のこと
                        }
                    }
                }
                // Mask-area pairs go out with the same three-request sequence as the image-adjust
                // group, queued after it as a separate set.
                if (paramTable.Count > 0)
                {
                    ++cgiCnt;
                    //get_camdetailの実行
                    wklstHttpMethod.Add(1);
                    wklstCGIName.Add(string.Format("/cgi-bin/get_camdetail"));
                    wklstCGIParm.Add(string.Format("picture=detail"));
                    //image_adjust 変更
                    wklstHttpMethod.Add(1);
                    wklstCGIName.Add(string.Format("/cgi-bin/image_adjust"));
                    wklstCGIParm.Add(CombainCGIParms(paramTable));
                    //image_adjust 再送
                    wklstHttpMethod.Add(1);
                    wklstCGIName.Add(string.Format("/cgi-bin/image_adjust"));
                    wklstCGIParm.Add(CombainCGIParms(paramTable));

                    paramTable.Clear();
                }
                //映像調整-ＣＧＩ実行

                //付加情報ーＣＧＩ実行
                for (i = 0; i < PRIVACYMODE_355_TBL.Length; ++i)
                {
                    point = 0;
                    pt = 0;
                    length = 0;

                    point = strSetData.IndexOf(PRIVACYMODE_355_TBL[i], 0);
                    if (point >= 0)
                    {
                        // As for the image-adjust keys, a value without a newline after it is
                        // taken up to the next double quote.
                        pt = point + PRIVACYMODE_355_TBL[i].Length + 2;//IMAGE_ADJUST_355_TBL[i]の長さ＋カレントPointの位置(IndexOfの引数は行頭改行をインデックス付けしていないので1つ進める)＋1(= : BW,以外)
                        length = strSetData.IndexOf("\n", pt) - 2 - pt;//String.Lenght - (Str[pt]に対しての最終文字)
                        if (length < 0)
                        {
                            length = strSetData.IndexOf("\"", pt) - pt;
                        }
                        strParameter = strSetData.Substring(pt, length);
                        paramTable.Add(string.Format("{0}={1}", PRIVACYMODE_PARAM_355_TBL[i], strParameter));//-2は行末の":"と"<CR>"のこと
                    }
                }
                // Privacy pairs are sent as a single privacymode request, with no get_camdetail
                // before it and no repeat.
                if (paramTable.Count > 0)
                {
                    ++cgiCnt;
                    //privacymode変更
                    wklstHttpMethod.Add(1);
                    wklstCGIName.Add(string.Format("/cgi-bin/privacymode"));
                    wklstCGIParm.Add(CombainCGIParms(paramTable));
                    paramTable.Clear();
                }
                // The 29 motion-detection keys map by index to VMDAREA_PARAM_355_TBL names, e.g.
                // VMDSENSE3 to area_sens3 and VMDLIGHTC to suspend_ld.
                for (i = 0; i < VMDAREA_355_TBL.Length; ++i)
                {
                    point = 0;
                    pt = 0;
                    length = 0;

                    point = strSetData.IndexOf(VMDAREA_355_TBL[i], 0);
                    if (point >= 0)
                    {
                        pt = point + VMDAREA_355_TBL[i].Length + 2;//IMAGE_ADJUST_355_TBL[i]の長さ＋カレントPointの位置(IndexOfの引数は行頭改行をインデックス付けしていないので1つ進める)＋1(= : BW,以外)
                        length = strSetData.IndexOf("\n", pt) - 2 - pt;//String.Lenght - (Str[pt]に対しての最終文字)
                        if (length < 0)
                        {
                            length = strSetData.IndexOf("\"", pt) - pt;
                        }
                        // Unlike the other groups, an empty value is not sent empty here: the
                        // length is forced to 2, so the two characters starting at pt are taken.
                        if(length == 0)
                        {
                            length = 2;
                        }
                        strParameter = strSetData.Substring(pt, length);
                        paramTable.Add(string.Format("{0}={1}", VMDAREA_PARAM_355_TBL[i], strParameter));//-2は行末の":"と"<CR>"のこと
                    }
                }
                // All motion-detection pairs are sent in one set_vmdarea request.
                if (paramTable.Count > 0)
                {   ++cgiCnt;
                    //set_vmdarea変更
                    wklstHttpMethod.Add(1);
                    wklstCGIName.Add(string.Format("/cgi-bin/set_vmdarea"));
                    wklstCGIParm.Add(CombainCGIParms(paramTable));
                    paramTable.Clear();
                }

                //付加情報ーＣＧＩ実行
                if (cgiCnt > 0)
                {                    
                    // The ref arrays are replaced only here, once all parsing has succeeded; if an
                    // exception occurs earlier, the caller's arrays keep their previous contents.
                    iCGIhttpMethod = wklstHttpMethod.ToArray();
                    strCGIName = wklstCGIName.ToArray();
                    strCGIParm = wklstCGIParm.ToArray();
                }
                else
                {
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                }
                // Reached only when every group parsed without throwing, even if no requests were
                // queued.
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException aex) {
                // An AdminConsoleException keeps its own error code as the return value.
                WriteAppLog(aex);
                ret = aex.ErrorCode;
            } catch (Exception ex) {
                // Any other exception, such as from a null strSetData or a negative Substring
                // length, maps to this fixed code pair.
                WriteAppLog(ex);
                ret = DeviceCtrl.MakeDllRetCode(5006, 5002);
            } finally {
                string successOrFailure; //成功失敗(テストで確認するだけなので翻訳不要）
                // Runs on both the success and error paths, so the log line is written whatever
                // the outcome.
                if (isCorrectConvert == DeviceCtrl.IsSuccess(ret)) {
                    successOrFailure = "OK";
                } else {
                    successOrFailure = "NG";
                }
                TimeSpan timeSpan = DateTime.Now - timerSw;
                // Debug.WriteLine is compiled only when DEBUG is defined, so release builds write
                // no timing line; the time measured covers parsing alone.
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", timeSpan.TotalSeconds, successOrFailure));
            }
            // The caller should check this code before using the ref arrays, since they are left
            // untouched on failure.
            return ret;
        }

        #endregion
    }
}
