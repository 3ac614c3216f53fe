/*
 * Builds the upload requests for the model-111 camera from a saved settings text.
 * Setdata1ParamToUpload walks four pairs of parallel tables. In each pair, entry i of the name
 * table is the key searched for in the text, and entry i of the parameter table is the CGI key its
 * value is sent under, so both tables of a pair must keep the same length and order. Values found
 * in one group become key=value pairs, and each group that has pairs adds one or three POST
 * entries to three parallel output arrays. The constructor fills the folder and file-name fields
 * that the public getters return, and CamCtrlVT164W derives from this class.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// カメラ型番ごとに異なる付加機能の情報を取得/設定するクラス(年度:06 機種No:111)
    /// </summary>
    /// <remarks>
    /// ファイル入出力を行うため、Disposeでファイル破棄を行うこと。
    /// </remarks>
    public class CamCtrlVT164 : CamCtrlSW175
    {
        /// <summary>
        /// 獲得するカメラユニット設定項目テーブル
        /// </summary>
        private static string[] SET_CAMFUNC_384_TBL =
        {
            "PREHOME",		
			"PREAUTO",		
			"PRESELF",		
			"PREIMHOLD",	
			"ZOOM",	
			"PTZDPMODE",
            "PRIVACY_BUTTON"
        };

        /// <summary>
        /// 獲得するカメラユニット設定項目CGIパラメータテーブル
        /// </summary>
        private static string[] SET_CAMFUNC_PARAM_384_TBL =
        {
            "hp",		
			"atmode",		
			"selfreturn",		
			"imghold",	
            "elzoom",		
			"ptz_display",
            "priv_btn"
        };

        /// <summary>
        /// 獲得する映像調整2設定項目テーブル
        /// </summary>
        private static string[] IMAGE_ADJUST_384_TBL = 
        {
			"WHITEBAL",     
            "APERTURE",       
			"SENSITIVITY",     
            "BLC",
			"ALCELC",
			"SHUTTER",
			"AGC",		
            "DNR",	
            "CHROMA",
            "PEDESTAL",
			"BW,",		
            "DARKCOMP",
            "RVOL",
            "BVOL"
        };

        /// <summary>
        /// 獲得する映像調整2設定項目CGIパラメータテーブル
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_384_TBL =
        {
			"whitebalance",     
            "sharpness",       
			"slowshutter",       
            "blc",
			"alc_elc",
            "shutter",
			"agc",		
            "dnr",	
            "chroma",
            "pedestal",
			"black_white",		
            "dark_revise",
            "rvol",
            "bvol"
        };

        /// <summary>
        /// 獲得する映像調整2設定項目テーブル
        /// </summary>
        private static string[] IMAGE_ADJUST_384_TBL2 = 
        {
			"CGI_IMAGE_ADJUST_MASKAREA"
        };

        /// <summary>
        /// 獲得する映像調整2設定項目CGIパラメータテーブル
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_384_TBL2 =
        {
			"mask=set&maskarea"
        };

        /// <summary>
        /// 獲得する設定項目テーブル
        /// </summary>
        private static string[] VMDAREA_384_TBL =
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
            "PRENO",			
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
        /// 獲得する設定項目テーブル
        /// </summary>
        private static string[] VMDAREA_PARAM_384_TBL =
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
            "preno=0",			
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
        /// カメラユニット設定情報ファイル名
        /// </summary>
        protected string CurrentSetupFile7 { get { return m_CurSetupFileName; } }

        /// <summary>
        /// 設定情報データ保存先パス名
        /// </summary>
        protected string SetupFolder2;

        /// <summary>
        /// 取得した設定情報一時保存ファイル名
        /// </summary>
        protected string NewSetupFile2;




        /// <summary>
        /// カメラユニットの年度/機種Noを返す
        /// </summary>
        /// <remarks>
        /// 派生クラスでのみ実装する
        /// </remarks>
        public override int ModelNo
        {
            // Overrides the base model number; CamCtrlVT164W overrides it again with 110, so the
            // value returned depends on the runtime type of the object.
            get { return 111; }
        }

        /// <summary>
        /// カメラユニット設定情報ファイル名
        /// </summary>
        public string CurSetupFileName
        {
            // Not virtual. CamCtrlVT164W declares a getter of the same name; both read
            // m_CurSetupFileName.
            get
            { return CurrentSetupFile7; }
        }

        /// <summary>
        /// 設定情報データ保存先パス名
        /// </summary>
        public string SetupFolerName
        {
            // Returns SetupFolder2, which the constructor sets to the root of drive C.
            get
            { return SetupFolder2; }

        }

        /// <summary>
        /// 取得した設定情報一時保存ファイル名
        /// </summary>
        public string NewSetupFileName
        {
            // Returns NewSetupFile2, a bare file name with no folder part, set in the constructor.
            get
            { return NewSetupFile2; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <remarks>
        /// なし
        /// </remarks>
        public CamCtrlVT164()
        {
            try
            {
                // Both values are plain literals; CamCtrlVT164W keeps its own copies of the same
                // values in separate fields.
                NewSetupFile2 = "iprosetup.dat";
                SetupFolder2 = "C:\\";
          
            }
            catch
            {
                // コンストラクタでエラーになったらDisposeを呼び出さないため、
                // この時点で不要になったリソースを明示的に破棄する
                Dispose(true);
                // A bare throw passes the original exception on with its stack trace intact.
                throw;
            }
        }

        /// <summary>
        /// 設定データから付加情報設定1のCGIパラメータを生成する
        /// </summary>
        /// <returns>処理結果</returns>
        protected override int Setdata1ParamToUpload(string strSetData, ref
            int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            // This initial code is replaced on every path below: by the success code at the end of
            // the try, by an AdminConsoleException's own code, or by an inner setting error. The
            // requests are emitted in this order: set_camfunc, then get_camdetail plus two
            // image_adjust calls for each image group that found a value, then set_vmdarea, so the
            // arrays hold at most eight entries.
            int ret = DeviceCtrl.MakeDllRetCode((int)RET_CODE.INNER_COMMAND_ERR, (int)DetailError.DETERR_DEV_INNER_CMD_PARAM_ERR);

            // Start time for the elapsed-time debug line written in finally.
            DateTime dtStart = DateTime.Now;
            string timeResult = "NG";

            try
            {
                //--------------------------
                // パラメータ取得
                //--------------------------
                List<string> ltParams = new List<string>();
                // These three lists grow together, one entry per request, and at the end become
                // the three ref arrays with matching indexes.
                List<int> listCGIhttpMethod = new List<int>();
                List<string> listCGIPath = new List<string>();
                List<string> listCGIParam = new List<string>();
                // nHowManyCGI counts groups that produced parameters, not requests, and it is only
                // compared with zero.
                int nHowManyCGI = 0;

                // Scratch offsets and values are shared by all four loops, so each iteration
                // resets the offsets before it searches.
                int iPos = 0, iNameStart = 0, iNameLength = 0;
                string strValue = null, strValue2 = null, strValue3 = null, strTmp = null;
                StringBuilder strbTmp = null;
                string strParam = null;
                int temp;
                int unit;
                int val;

                //
                // カメラ機能設定
                //
                for (int i = 0; i < SET_CAMFUNC_384_TBL.Length; i++)
                {

                    // データの頭だし
                    iPos = 0;
                    iNameStart = 0;
                    iNameLength = 0;

                    // 項目名を取得(行の先頭にあること)
                    iPos = strSetData.IndexOf(SET_CAMFUNC_384_TBL[i], 0);
                    // The first occurrence anywhere in the text is used, and a name that is absent
                    // simply skips its entry. For a line such as ZOOM="1" followed by CR LF, the
                    // name is at 0, the value starts at 0+4+2 = 6, the LF is at 9, and the length
                    // is 9-2-6 = 1, which gives the value 1.
                    if (iPos >= 0)
                    {
                        // 開始の"を検索
                        iNameStart = iPos + SET_CAMFUNC_384_TBL[i].Length + 2;

                        // 終端改行or終端の"を検索
                        iNameLength = (strSetData.IndexOf("\n", iNameStart) - 2) - iNameStart;

                        // If no LF follows the value, the length goes negative, so the value
                        // instead runs up to the next double quote.
                        if (iNameLength < 0)
                        {
                            iNameLength = (strSetData.IndexOf("\"", iNameStart) - iNameStart);
                        }
                        // If neither an LF nor a closing quote follows, the length is negative and
                        // Substring throws ArgumentOutOfRangeException, which ends the whole
                        // method through the generic catch.
                        strValue = strSetData.Substring(iNameStart, iNameLength);

                        // Index i picks the matching CGI key, so the value found for PREHOME is
                        // sent as hp=value.
                        ltParams.Add(string.Format("{0}={1}", SET_CAMFUNC_PARAM_384_TBL[i], strValue));
                    }
                }
                // The whole camera-function group becomes a single POST to set_camfunc, and the
                // list is then cleared so the next group starts empty.
                if (ltParams.Count > 0)
                {
                    nHowManyCGI++;

                    listCGIhttpMethod.Add((int)HTTP_METHOD.HTTP_METHOD_POST);
                    listCGIPath.Add(string.Format("/cgi-bin/set_camfunc"));
                    listCGIParam.Add(CombainCGIParms(ltParams));
                    ltParams.Clear();
                }

                //
                // 映像調整2
                // 
                for (int i = 0; i < IMAGE_ADJUST_384_TBL.Length; i++)
                {

                    // データの頭だし
                    iPos = 0;
                    iNameStart = 0;
                    iNameLength = 0;
                    // BW, carries its separator in the name, so its value starts one character
                    // after it rather than two. A hit counts only at the text start or when the
                    // character before it is LF, that is, at the start of a line.
                    if (IMAGE_ADJUST_384_TBL[i] == "BW,")
                    {
                        // The loop moves past hits that are not at a line start. Once iPos passes
                        // the last possible match, IndexOf returns -1 and the else branch ends the
                        // loop.
                        while (iPos <= strSetData.Length)
                        {
                            // 項目名を取得(行の先頭にあること)
                            iPos = strSetData.IndexOf(IMAGE_ADJUST_384_TBL[i], iPos);
                            if (iPos >= 0)
                            {
                                // iPos == 0 is tested first, so Substring(iPos - 1, 1) is never
                                // called with -1.
                                if (iPos == 0 || strSetData.Substring(iPos - 1, 1) == "\n")
                                {
                                    // 開始の"を検索
                                    iNameStart = iPos + IMAGE_ADJUST_384_TBL[i].Length + 1;
                                    // 終端改行or終端の"を検索
                                    iNameLength = (strSetData.IndexOf("\n", iNameStart) - 2) - iNameStart;
                                    if (iNameLength < 0)
                                    {
                                        iNameLength = (strSetData.IndexOf("\"", iNameStart) - iNameStart);
                                    }
                                    strValue3 = strSetData.Substring(iNameStart, iNameLength);
                                    ltParams.Add(string.Format("{0}={1}",
                                        IMAGE_ADJUST_PARAM_384_TBL[i], strValue3));
                                    // Only the first hit at a line start is used; any later BW,
                                    // lines are ignored.
                                    break;
                                }
                                iPos++;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // 項目名を取得(行の先頭にあること)
                        iPos = strSetData.IndexOf(IMAGE_ADJUST_384_TBL[i], 0);
                        // Every other image item takes its first occurrence anywhere in the text,
                        // with the same two-character offsets as the camera-function loop.
                        if (iPos >= 0)
                        {
                            // 開始の"を検索
                            iNameStart = iPos + IMAGE_ADJUST_384_TBL[i].Length + 2;

                            // 終端改行or終端の"を検索
                            iNameLength = (strSetData.IndexOf("\n", iNameStart) - 2) - iNameStart;
                            if (iNameLength < 0)
                            {
                                iNameLength = (strSetData.IndexOf("\"", iNameStart) - iNameStart);
                            }

                            strValue2 = strSetData.Substring(iNameStart, iNameLength);

                            ltParams.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_384_TBL[i], strValue2));
                        }
                    }
                }
                // Any image-adjust value yields three POSTs: get_camdetail with picture=detail,
                // then image_adjust twice with identical combined parameters. nHowManyCGI still
                // rises by only one.
                if (ltParams.Count > 0)
                {
                    nHowManyCGI++;
                    listCGIhttpMethod.Add((int)HTTP_METHOD.HTTP_METHOD_POST);
                    listCGIPath.Add(string.Format("/cgi-bin/get_camdetail"));
                    listCGIParam.Add(string.Format("picture=detail"));

                    listCGIhttpMethod.Add((int)HTTP_METHOD.HTTP_METHOD_POST);
                    listCGIPath.Add(string.Format("/cgi-bin/image_adjust"));
                    listCGIParam.Add(CombainCGIParms(ltParams));

                    listCGIhttpMethod.Add((int)HTTP_METHOD.HTTP_METHOD_POST);
                    listCGIPath.Add(string.Format("/cgi-bin/image_adjust"));
                    listCGIParam.Add(CombainCGIParms(ltParams));

                    ltParams.Clear();
                }

                //
                // 映像調整2
                // 
                for (int i = 0; i < IMAGE_ADJUST_384_TBL2.Length; i++)
                {

                    // データの頭だし
                    iPos = 0;
                    iNameStart = 0;
                    iNameLength = 0;

                    if (IMAGE_ADJUST_384_TBL2[i] == "CGI_IMAGE_ADJUST_MASKAREA")
                    {
                        // 項目名を取得(行の先頭にあること)
                        iPos = strSetData.IndexOf(IMAGE_ADJUST_384_TBL2[i], 0);
                        if (iPos >= 0)
                        {
                            // 開始の"を検索
                            iNameStart = iPos + IMAGE_ADJUST_384_TBL2[i].Length + 2;

                            // 終端改行or終端の"を検索
                            iNameLength = (strSetData.IndexOf("\n", iNameStart) - 2) - iNameStart;
                            if (iNameLength < 0)
                            {
                                iNameLength = (strSetData.IndexOf("\"", iNameStart) - iNameStart);
                            }

                            strValue = strSetData.Substring(iNameStart, iNameLength);
                            strbTmp = new StringBuilder();
                            // A value of any other length sends twelve zeros instead. A
                            // 48-character value is read as six 8-character chunks, each turned
                            // into one byte, which gives twelve hex digits.
                            if (strValue.Length == 48)
                            {
                                //ビットセット
                                for (int x = 0; x < strValue.Length; x++)
                                {
                                    unit = 0;
                                    val = 7;
                                    // val counts down from 7 to 0, so the first character of a
                                    // chunk weighs 128 and the last weighs 1. For example,
                                    // 11000000 gives 128+64 = 192, which is written as c0.
                                    for (int y = 0; y < 8; y++)
                                    {
                                        // This reads the y-th character of the chunk that starts
                                        // at x; a character that is not a digit fails TryParse and
                                        // adds nothing.
                                        strParam = strValue.Substring(y + x, 1);
                                        if (int.TryParse(strParam, out temp))
                                        {
                                            unit = (temp << val) + unit;
                                        }

                                        val = val - 1;
                                    }
                                    // {0:x2} writes lower-case hex with at least two digits;
                                    // ToUpper below turns c0 into C0.
                                    strbTmp.Append(String.Format("{0:x2}", unit));
                                    // Together with the loop's own x++, this moves x forward by 8,
                                    // so chunks start at 0, 8, 16, 24, 32 and 40.
                                    x = x + 7;
                                }
                            }
                            else
                            {
                                // Twelve zeros are the same width that a 48-character value
                                // produces.
                                strbTmp.Append("000000000000");
                            }
                            strTmp = strbTmp.ToString();
                            strTmp = strTmp.ToUpper();
                            // The parameter name already contains mask=set&, so the pair sent
                            // reads mask=set&maskarea=<hex>.
                            ltParams.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_384_TBL2[i], strTmp));
                        }
                    }
                    else
                    {
                        // 項目名を取得(行の先頭にあること)
                        iPos = strSetData.IndexOf(IMAGE_ADJUST_384_TBL2[i], 0);
                        if (iPos >= 0)
                        {
                            // 開始の"を検索
                            iNameStart = iPos + IMAGE_ADJUST_384_TBL2[i].Length + 2;

                            // 終端改行or終端の"を検索
                            iNameLength = (strSetData.IndexOf("\n", iNameStart) - 2) - iNameStart;
                            if (iNameLength < 0)
                            {
                                iNameLength = (strSetData.IndexOf("\"", iNameStart) - iNameStart);
                            }

                            strValue2 = strSetData.Substring(iNameStart, iNameLength);
                            strValue2 = strValue2.ToUpper();
                            ltParams.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_384_TBL2[i], strValue2));
                        }
                    }
                }
                // The mask group gets the same three-request sequence as the image group before
                // it, again counted once.
                if (ltParams.Count > 0)
                {
                    nHowManyCGI++;
                    listCGIhttpMethod.Add((int)HTTP_METHOD.HTTP_METHOD_POST);
                    listCGIPath.Add(string.Format("/cgi-bin/get_camdetail"));
                    listCGIParam.Add(string.Format("picture=detail"));

                    listCGIhttpMethod.Add((int)HTTP_METHOD.HTTP_METHOD_POST);
                    listCGIPath.Add(string.Format("/cgi-bin/image_adjust"));
                    listCGIParam.Add(CombainCGIParms(ltParams));

                    listCGIhttpMethod.Add((int)HTTP_METHOD.HTTP_METHOD_POST);
                    listCGIPath.Add(string.Format("/cgi-bin/image_adjust"));
                    listCGIParam.Add(CombainCGIParms(ltParams));

                    ltParams.Clear();
                }

                //
                // 動体検知領域設定
                //
                for (int i = 0; i < VMDAREA_384_TBL.Length; i++)
                {
                    // 動体検知領域番号、O時の処理
                    if (VMDAREA_384_TBL[i] == "PRENO")
                    {
                        // PRENO is not read from the text; the table entry preno=0 is added as it
                        // is, so this group always has at least one pair and set_vmdarea is always
                        // the last request.
                        ltParams.Add(string.Format("{0}", VMDAREA_PARAM_384_TBL[i]));
                    }
                    else
                    {
                        // データの頭だし
                        iPos = 0;
                        iNameStart = 0;
                        iNameLength = 0;

                        // 項目名を取得(行の先頭にあること)
                        iPos = strSetData.IndexOf(VMDAREA_384_TBL[i], 0);
                        if (iPos >= 0)
                        {
                            // 開始の"を検索
                            iNameStart = iPos + VMDAREA_384_TBL[i].Length + 2;

                            // 終端改行or終端の"を検索
                            iNameLength = (strSetData.IndexOf("\n", iNameStart) - 2) - iNameStart;
                            if (iNameLength < 0)
                            {
                                iNameLength = (strSetData.IndexOf("\"", iNameStart) - iNameStart);
                            }
                            // Only this group widens an empty value: a length of zero becomes two
                            // characters taken from the value start.
                            if (iNameLength == 0)
                            {
                                iNameLength = 2;
                            }

                            strValue = strSetData.Substring(iNameStart, iNameLength);

                            ltParams.Add(string.Format("{0}={1}", VMDAREA_PARAM_384_TBL[i], strValue));
                        }
                    }
                }
                if (ltParams.Count > 0)
                {
                    nHowManyCGI++;
                    listCGIhttpMethod.Add((int)HTTP_METHOD.HTTP_METHOD_POST);
                    // All motion-area pairs, including preno=0, go out in a single POST.
                    listCGIPath.Add(string.Format("/cgi-bin/set_vmdarea"));
                    listCGIParam.Add(CombainCGIParms(ltParams));

                    ltParams.Clear();
                }

                // The ref arrays are replaced only when some group produced requests; because
                // preno=0 is always present, that holds for every run that reaches this point.
                if (nHowManyCGI > 0)
                {
                    iCGIhttpMethod = listCGIhttpMethod.ToArray();
                    strCGIName = listCGIPath.ToArray();
                    strCGIParm = listCGIParam.ToArray();
                }

                // This is reached only if no parsing step threw.
                ret = DeviceCtrl.MakeDllRetCode((int)RET_CODE.RET_OK, (int)DetailError.DETERR_DEV_NO_ERROR);
            }
            catch (AdminConsoleException ex)
            {
                // An AdminConsoleException keeps its own error code. Any other exception,
                // including one from a null strSetData or a bad Substring range, is logged and
                // mapped to an inner setting error below.
                WriteAppLog(ex);
                ret = ex.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                ret = DeviceCtrl.MakeDllRetCode((int)RET_CODE.INNER_PROC_ERR, (int)DetailError.DETERR_DEV_INNER_SETTING_ERR);
            }
            finally
            {
                // This runs on success and on failure, so every call writes the timing line, with
                // OK or NG taken from the final ret.
                if (DeviceCtrl.IsSuccess(ret))
                {
                    timeResult = "OK";
                }
                else
                {
                    timeResult = "NG";
                }
                TimeSpan tsElapsed = DateTime.Now - dtStart;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}",
                    tsElapsed.TotalSeconds, timeResult));
            }

            return ret;
        }
    }
}
