/*
 * Two camera-control classes for specific models. CamCtrlSW158 turns a block of setting text into
 * an ordered list of camera CGI requests. For each group of setting names, it looks up every name
 * in the text and turns each value found into a name=value pair, using the CGI parameter name at
 * the same index of a parallel table. Each non-empty group appends one or more entries to three
 * parallel lists (execution code, CGI path, parameter string), which are copied out through the
 * ref arrays. GetCamEvr reads an address, a size and a data block from the camera's cam_evr CGI
 * over HTTP while the counter m_GetCamEvrProcCnt is below 3, and returns them as byte arrays.
 * CamCtrlSP307 fixes a model number and sets a setup file name and folder in its constructor,
 * disposing the base object if that setup throws.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;

using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// SW158
    /// </summary>
    public class CamCtrlSW158
        : CamCtrlSP508v13
    {
        /// <summary>
        /// 基本設定情報(設定データ項目名)
        /// </summary>
        private static string[] SET_BASIC_396_TBL = new string[] { "UPSIDEDOWN" };

        /// <summary>
        /// 基本設定情報(CGIパラメータ名)
        /// </summary>
        private static string[] SET_BASIC_PARAM_396_TBL = new string[] { "upsidedown" };

        /// <summary>
        /// 画質調整情報(設定データ項目名)
        /// </summary>
        private static string[] IMAGE_ADJUST_355_TBL = new string[]
        {
            "WHITEBAL", "APERTURE", "SENSITIVITY", "BLC",
            "ALCELC", "MEGASD", "SHUTTER", "AGC",
            "DNR", "CHROMA", "PEDESTAL", "BW,",
            "DARKCOMP", "RVOL", "BVOL", "FACESD",
        };

        /// <summary>
        /// 画質調整情報(CGIパラメータ名)
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_355_TBL = new string[]
        {
            "whitebalance", "sharpness", "slowshutter", "blc",
            "alc_elc", "sd", "shutter", "agc",
            "dnr", "chroma", "pedestal", "black_white",
            "dark_revise", "rvol", "bvol", "sd_face",
        };

        /// <summary>
        /// 画質調整情報2(設定データ項目名)
        /// </summary>
        private static string[] IMAGE_ADJUST_355_TBL2 = new string[] { "CGI_IMAGE_ADJUST_MASKAREA" };

        /// <summary>
        /// 画質調整情報2(CGIパラメータ名)
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_355_TBL2 = new string[] { "mask=set&maskarea" };

        /// <summary>
        /// プライバシー保護部(設定データ項目名)
        /// </summary>
        private static string[] PRIVACYMODE_355_TBL = new string[]
        {
            "PRVULX1", "PRVULY1", "PRVBRX1", "PRVBRY1",
            "PRVULX2", "PRVULY2", "PRVBRX2", "PRVBRY2",
            "PRVMODE1", "PRVMODE2",
        };

        /// <summary>
        /// プライバシー保護部(CGIパラメータ名)
        /// </summary>
        private static string[] PRIVACYMODE_PARAM_355_TBL = new string[]
        {
            "area1_ulx", "area1_uly", "area1_brx", "area1_bry",
            "area2_ulx", "area2_uly", "area2_brx", "area2_bry",
            "zone1_display", "zone2_display",
        };

        /// <summary>
        /// 動体検知エリア情報(設定データ項目名)
        /// </summary>
        private static string[] VMDAREA_355_TBL = new string[]
        {
            "VMDULX1", "VMDULY1", "VMDBRX1", "VMDBRY1",
            "VMDULX2", "VMDULY2", "VMDBRX2", "VMDBRY2",
            "VMDULX3", "VMDULY3", "VMDBRX3", "VMDBRY3",
            "VMDULX4", "VMDULY4", "VMDBRX4", "VMDBRY4",
            "VMDAREA", "VMDAREA2", "VMDAREA3", "VMDAREA4",
            "VMDSTATUS1", "VMDSTATUS2", "VMDSTATUS3", "VMDSTATUS4",
            "VMDSENSE", "VMDSENSE2", "VMDSENSE3", "VMDSENSE4",
            "VMDLIGHTC",
        };

        /// <summary>
        /// 動体検知エリア情報(CGIパラメータ名)
        /// </summary>
        private static string[] VMDAREA_PARAM_355_TBL = new string[]
        {
            "area1_ulx", "area1_uly", "area1_brx", "area1_bry",
            "area2_ulx", "area2_uly", "area2_brx", "area2_bry",
            "area3_ulx", "area3_uly", "area3_brx", "area3_bry",
            "area4_ulx", "area4_uly", "area4_brx", "area4_bry",
            "area1_th", "area2_th", "area3_th", "area4_th",
            "area1_state", "area2_state", "area3_state", "area4_state",
            "area_sens", "area_sens2", "area_sens3", "area_sens4",
            "suspend_ld",
        };

        /// <summary>
        /// モデルNo.
        /// </summary>
        public override int ModelNo
        {
            // Model number reported for this class, returned as a constant.
            get { return (121); }
        }

        /// <summary>
        /// 1パラメータより設定データ取得
        /// </summary>
        /// <param name="strSetData">設定データ</param>
        /// <param name="iCGIhttpMethod">CGI実行手順配列</param>
        /// <param name="strCGIName">CGI名前取得配列</param>
        /// <param name="strCGIParm">CGIパラメータ配列</param>
        /// <returns>結果</returns>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            // Starts as success and is set to success again once every group is built; only the
            // two catch blocks change it, to the exception's own code or to the fixed pair
            // 5006/5002.
            int iRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            // Start time, used only by the finally block to print the elapsed seconds to the debug
            // output.
            DateTime dt1 = System.DateTime.Now;

            try
            {
                //--------------
                // 設定用テーブル
                //--------------
                //
                // 基本設定情報
                string[] setBasicTbl = SET_BASIC_396_TBL;
                // Each setting-name table is paired with a CGI-parameter table of the same length:
                // entry i of one names the same item as entry i of the other, so both must be
                // edited together and kept in the same order.
                string[] setBasicParamTbl = SET_BASIC_PARAM_396_TBL;
                // 画質調整情報
                string[] imageAdjustTbl = IMAGE_ADJUST_355_TBL;
                string[] imageAdjustParamTbl = IMAGE_ADJUST_PARAM_355_TBL;
                // 画質調整情報2
                string[] imageAdjust2Tbl = IMAGE_ADJUST_355_TBL2;
                string[] imageAdjust2ParamTbl = IMAGE_ADJUST_PARAM_355_TBL2;
                // プライバシー保護部
                string[] privacyTbl = PRIVACYMODE_355_TBL;
                string[] privacyParamTbl = PRIVACYMODE_PARAM_355_TBL;
                // 動体検知エリア情報
                string[] vmdareaTbl = VMDAREA_355_TBL;
                string[] vmdareaParamTbl = VMDAREA_PARAM_355_TBL;
                //
                int i, startPos = 0, valStart = 0, valLength = 0;
                //
                string argStr;
                // pt is the bit shift used while packing the mask; it counts down from 7 to 0
                // within each group of 8 characters.
                int pt;
                //
                int setCount = 0;
                argStr = null;
                //
                //CGI リスト確認
                string nextCGIparm;
                // nextCGIparmAry holds the name=value pairs of the group being built and is
                // cleared once that group is emitted; the other three lists grow in step, one
                // entry per request, and become the result.
                List<string> nextCGIparmAry = new List<string>();
                List<int> nextCGIexecAry = new List<int>();
                List<string> nextCGInameAry = new List<string>();
                List<string> nextCGIparmList = new List<string>();
                //
                int iCnt, iPt, bit;
                string valStr = null;
                string tmpStr = null;
                string maskStr = null, bitStr = null;
                // Built fresh for each mask value, so no hex digits carry over between uses.
                StringBuilder maskBuilder = null;

                //--------------------
                // 設定データからの取得
                //--------------------
                //
                //1.基本設定情報
                for (i = 0; i < setBasicTbl.Length; i++)
                {
                    valStart = startPos = valLength = 0;
                    // Plain IndexOf is used, so the first place the letters occur anywhere in the
                    // text is taken, even if it is inside a longer name.
                    startPos = strSetData.IndexOf(setBasicTbl[i], 0); //UPSIDEDOWNの開始位置取得
                    if (startPos >= 0)
                    {
                        // Value layout used by every group: the value starts two characters after
                        // the name and ends two characters before the next line feed. Example: a
                        // 10-character name at 0 gives valStart 12; a line feed at 15 gives length
                        // 15 - 2 - 12 = 1.
                        valStart = startPos + setBasicTbl[i].Length + 2; //UPSIDEDOWN=の値の開始位置
                        valLength = strSetData.IndexOf("\n", valStart) - 2 - valStart; //UPSIDEDOWN= )の長さ(改行コードは除く)
                        // With no line feed after the value, IndexOf returns -1 and the length
                        // goes negative, so the value instead runs up to the next double quote.
                        if (valLength < 0)
                        {
                            valLength = strSetData.IndexOf("\"", valStart) - valStart;
                        }
                        // If neither a line feed nor a double quote follows, the length stays
                        // negative and Substring throws, which ends in the generic catch with code
                        // 5006/5002.
                        tmpStr = strSetData.Substring(valStart, valLength);

                        if (setBasicTbl[i] == "OSDNAME")
                        {
                            valStr = tmpStr.Trim();
                            if (string.IsNullOrEmpty(valStr) == true)   // NULLの場合
                            {
                                tmpStr = "++++++++++++++++";
                            }
                        }

                        //カメラ側CGIパラメータ作成
                        nextCGIparm = string.Format("{0}={1}", setBasicParamTbl[i], tmpStr);
                        nextCGIparmAry.Add(nextCGIparm);
                    }
                }
                // A group produces requests only if at least one of its names was found; setCount
                // counts groups, not requests, and only decides whether the ref arrays are
                // replaced at the end.
                if (nextCGIparmAry.Count > 0)
                {
                    setCount++;
                    // Every request built by this method gets execution code 1.
                    nextCGIexecAry.Add(1);
                    nextCGInameAry.Add(string.Format("/cgi-bin/set_basic"));
                    // The group's pairs are joined by CombainCGIParms into a single parameter
                    // string for the set_basic request.
                    nextCGIparmList.Add(CombainCGIParms(nextCGIparmAry));
                    //
                    nextCGIparmAry.Clear();
                }

                //2.画質調整情報
                for (i = 0; i < imageAdjustTbl.Length; i++)
                {
                    startPos = valStart = valLength = 0;

                    // The name BW, includes its comma, so its value starts one character after the
                    // name instead of two, and a match counts only at the start of a line.
                    if (imageAdjustTbl[i] == "BW,")
                    {
                        // Scans match by match. A match not preceded by a line feed moves startPos
                        // one past it and searches again; the first line-start match is used and
                        // ends the loop. Example: a match at 5 preceded by another letter is
                        // skipped, and a match at 20 preceded by a line feed gives valStart 20 + 3
                        // + 1 = 24.
                        while (startPos <= strSetData.Length)
                        {
                            startPos = strSetData.IndexOf(imageAdjustTbl[i], startPos); //BW,の開始位置取得
                            if (startPos < 0)
                            {
                                break;
                            }

                            //直前の文字が改行（\n）であることを確認
                            tmpStr = (startPos == 0) ? "\n" : strSetData.Substring(startPos - 1, 1);
                            // At position 0 there is no previous character, so the start of the
                            // text counts as a line start.
                            if (tmpStr == "\n")
                            {
                                valStart = startPos + imageAdjustTbl[i].Length + 1; //1=の値の開始位置
                                valLength = strSetData.IndexOf("\n", valStart) - 2 - valStart; //1)の長さ(改行コードは除く)
                                if (valLength < 0)
                                {
                                    valLength = strSetData.IndexOf("\"", valStart) - valStart;
                                }
                                tmpStr = strSetData.Substring(valStart, valLength);

                                //カメラ側CGIパラメータ作成
                                nextCGIparm = string.Format("{0}={1}", imageAdjustParamTbl[i], tmpStr);
                                nextCGIparmAry.Add(nextCGIparm);

                                break; //次の項目へ
                            }
                            // Without this step IndexOf would find the same rejected match again
                            // and the loop would not advance.
                            startPos++;
                        }
                    }
                    else
                    {
                        startPos = strSetData.IndexOf(imageAdjustTbl[i], 0); //WHITEBALの開始位置取得
                        if (startPos >= 0)
                        {
                            valStart = startPos + imageAdjustTbl[i].Length + 2; //WHITEBAL=の値の開始位置
                            valLength = strSetData.IndexOf("\n", valStart) - 2 - valStart; //WHITEBAL=)の長さ(改行コードは除く)
                            if (valLength < 0)
                            {
                                valLength = strSetData.IndexOf("\"", valStart) - valStart;
                            }
                            tmpStr = strSetData.Substring(valStart, valLength);

                            //カメラ側CGIパラメータ作成
                            nextCGIparm = string.Format("{0}={1}", imageAdjustParamTbl[i], tmpStr);
                            nextCGIparmAry.Add(nextCGIparm);
                        }
                    }
                }
                // The image-adjust group becomes three requests in this order: get_camdetail with
                // picture=detail, then image_adjust with the collected pairs, then the same
                // image_adjust request again with the identical parameter string.
                if (nextCGIparmAry.Count > 0)
                {
                    setCount++;
                    nextCGIexecAry.Add(1);
                    nextCGInameAry.Add(string.Format("/cgi-bin/get_camdetail"));
                    nextCGIparmList.Add(string.Format("picture=detail"));
                    nextCGIexecAry.Add(1);
                    nextCGInameAry.Add(string.Format("/cgi-bin/image_adjust"));
                    nextCGIparmList.Add(CombainCGIParms(nextCGIparmAry));
                    //2パラメータ
                    nextCGIexecAry.Add(1);
                    nextCGInameAry.Add(string.Format("/cgi-bin/image_adjust"));
                    nextCGIparmList.Add(CombainCGIParms(nextCGIparmAry));
                    //
                    nextCGIparmAry.Clear();
                }

                //3.画質調整情報2
                for (i = 0; i < imageAdjust2Tbl.Length; i++)
                {
                    startPos = valStart = valLength = 0;

                    switch (imageAdjust2Tbl[i])
                    {
                        case "CGI_IMAGE_ADJUST_MASKAREA":
                            // The mask value is read with the same layout as the other items, then
                            // reshaped before it is sent.
                            startPos = strSetData.IndexOf(imageAdjust2Tbl[i], 0); //CGI_IMAGE_ADJUST_MASKAREA開始位置取得
                            if (startPos >= 0)
                            {
                                valStart = startPos + imageAdjust2Tbl[i].Length + 2; //CGI_IMAGE_ADJUST_MASKAREA＝の値の開始位置
                                valLength = strSetData.IndexOf("\n", valStart) - 2 - valStart; //CGI_IMAGE_ADJUST_MASKAREA＝の長さ(改行コードは除く)
                                if (valLength < 0)
                                {
                                    valLength = strSetData.IndexOf("\"", valStart) - valStart;
                                }
                                tmpStr = strSetData.Substring(valStart, valLength);

                                maskBuilder = new StringBuilder();

                                // A 48-character mask is packed as 6 groups of 8 characters, each
                                // group read as one binary byte with its first character as the
                                // most significant bit. Any other length sends twelve zeros, the
                                // hex width of six bytes.
                                if (tmpStr.Length == 48)
                                {
                                    iPt = 0;

                                    for (iCnt = 0; iCnt <= tmpStr.Length - 1; iCnt += 8)
                                    {
                                        iPt = 0;
                                        pt = 7;

                                        // Each digit character is shifted left by pt and added to
                                        // iPt; characters that are not digits add nothing.
                                        // Example: 10000001 gives 128 + 1 = 129, written as 81.
                                        for (int j = 0; j <= 8 - 1; j++)
                                        {
                                            bitStr = tmpStr.Substring(j + iCnt, 1);
                                            if (int.TryParse(bitStr, out bit) == true)
                                            {
                                                iPt = (bit << pt) + iPt;
                                            }
                                            pt = pt - 1;
                                        }

                                        // Two lowercase hex digits per byte; the string is
                                        // uppercased afterwards, so 48 characters become 12
                                        // uppercase hex characters.
                                        maskBuilder.Append(string.Format("{0:x2}", iPt));
                                    }
                                }
                                else
                                {
                                    maskBuilder.Append("000000000000");
                                }

                                maskStr = maskBuilder.ToString();
                                maskStr = maskStr.ToUpper();

                                //カメラ側CGIパラメータ作成
                                nextCGIparm = string.Format("{0}={1}", imageAdjust2ParamTbl[i], maskStr);
                                // The parameter-table entry already holds mask=set&maskarea, so
                                // this single pair adds two query parameters, e.g.
                                // mask=set&maskarea=81000000000F.
                                nextCGIparmAry.Add(nextCGIparm);
                            }
                            break;

                        default:
                            startPos = strSetData.IndexOf(imageAdjust2Tbl[i], 0); //DARKCOMPの開始位置取得
                            if (startPos >= 0)
                            {
                                valStart = startPos + imageAdjust2Tbl[i].Length + 2; //DARKCOMP=の値の開始位置
                                valLength = strSetData.IndexOf("\n", valStart) - 2 - valStart; //DARKCOMP=)の長さ(改行コードは除く)
                                if (valLength < 0)
                                {
                                    valLength = strSetData.IndexOf("\"", valStart) - valStart;
                                }
                                tmpStr = strSetData.Substring(valStart, valLength);
                                argStr = tmpStr.ToUpper();

                                //カメラ側CGIパラメータ作成
                                nextCGIparm = string.Format("{0}={1}", imageAdjust2ParamTbl[i], argStr);
                                nextCGIparmAry.Add(nextCGIparm);
                            }
                            break;
                    }
                }
                // Sent in the same three-request pattern as the image-adjust group: get_camdetail
                // first, then the mask request twice with the same parameter string.
                if (nextCGIparmAry.Count > 0)
                {
                    setCount++;
                    nextCGIexecAry.Add(1);
                    nextCGInameAry.Add(string.Format("/cgi-bin/get_camdetail"));
                    nextCGIparmList.Add(string.Format("picture=detail"));
                    nextCGIexecAry.Add(1);
                    nextCGInameAry.Add(string.Format("/cgi-bin/image_adjust"));
                    nextCGIparmList.Add(CombainCGIParms(nextCGIparmAry));
                    //2パラメータ
                    nextCGIexecAry.Add(1);
                    nextCGInameAry.Add(string.Format("/cgi-bin/image_adjust"));
                    nextCGIparmList.Add(CombainCGIParms(nextCGIparmAry));
                    //
                    nextCGIparmAry.Clear();
                }

                //プライバシー保護部
                for (i = 0; i < privacyTbl.Length; i++)
                {
                    startPos = valStart = valLength = 0;

                    startPos = strSetData.IndexOf(privacyTbl[i], 0); //PRVULX1の開始位置取得
                    if (startPos >= 0)
                    {
                        valStart = startPos + privacyTbl[i].Length + 2; //PRVULX1=の値の開始位置
                        valLength = strSetData.IndexOf("\n", valStart) - 2 - valStart; //PRVULX1=)の長さ(改行コードは除く)
                        if (valLength < 0)
                        {
                            valLength = strSetData.IndexOf("\"", valStart) - valStart;
                        }
                        tmpStr = strSetData.Substring(valStart, valLength);

                        //カメラ側CGIパラメータ作成
                        nextCGIparm = string.Format("{0}={1}", privacyParamTbl[i], tmpStr);
                        nextCGIparmAry.Add(nextCGIparm);
                    }
                }
                // All privacy pairs found go out in one privacymode request.
                if (nextCGIparmAry.Count > 0)
                {
                    setCount++;
                    nextCGIexecAry.Add(1);
                    nextCGInameAry.Add(string.Format("/cgi-bin/privacymode"));
                    nextCGIparmList.Add(CombainCGIParms(nextCGIparmAry));
                    //
                    nextCGIparmAry.Clear();
                }
                //
                valStart = startPos = valLength = 0;
                // DISTCOMP is read outside any table. The offset 10 is the name's 8 characters
                // plus the usual 2, and the value becomes its own dist_comp request under the
                // parameter name comp.
                startPos = strSetData.IndexOf("DISTCOMP", 0); //DISTCOMP=0(0〜255)
                if (startPos >= 0)
                {
                    valStart = startPos + 10; //DISTCOMP=の値の開始位置
                    valLength = strSetData.IndexOf("\n", valStart) - 2 - valStart; //DISTCOMP=の長さ(改行コードは除く)
                    if (valLength < 0)
                    {
                        valLength = strSetData.IndexOf("\"", valStart) - valStart;
                    }
                    tmpStr = strSetData.Substring(valStart, valLength);

                    //カメラ側CGIパラメータ作成
                    setCount++;
                    nextCGIexecAry.Add(1);
                    nextCGInameAry.Add(string.Format("/cgi-bin/dist_comp"));
                    nextCGIparmList.Add(string.Format("comp={0}", tmpStr));
                }

                // 
                //動体検知エリア情報
                for (i = 0; i < vmdareaTbl.Length; i++)
                {
                    startPos = valStart = valLength = 0;

                    // Plain IndexOf means that for VMDAREA the first of VMDAREA, VMDAREA2,
                    // VMDAREA3 or VMDAREA4 in the text is the one read.
                    startPos = strSetData.IndexOf(vmdareaTbl[i], 0); //VMDULX1の開始位置取得
                    if (startPos >= 0)
                    {
                        valStart = startPos + vmdareaTbl[i].Length + 2; //VMDULX1=の値の開始位置
                        valLength = strSetData.IndexOf("\n", valStart) - 2 - valStart; //VMDULX1=)の長さ(改行コードは除く)
                        if (valLength < 0)
                        {
                            valLength = strSetData.IndexOf("\"", valStart) - valStart;
                        }
                        // An empty motion-detection value is replaced by the two characters that
                        // start at valStart rather than sent empty. Example: valStart 30 and a
                        // line feed at 32 give length 32 - 2 - 30 = 0, so characters 30 and 31 are
                        // taken.
                        if (valLength == 0)
                        {
                            valLength = 2;
                        }
                        tmpStr = strSetData.Substring(valStart, valLength);

                        //カメラ側CGIパラメータ作成
                        nextCGIparm = string.Format("{0}={1}", vmdareaParamTbl[i], tmpStr);
                        nextCGIparmAry.Add(nextCGIparm);
                    }
                }
                if (nextCGIparmAry.Count > 0)
                {
                    setCount++;
                    nextCGIexecAry.Add(1);
                    nextCGInameAry.Add(string.Format("/cgi-bin/set_vmdarea"));
                    // All motion-detection pairs found go out in one set_vmdarea request, the last
                    // request in the list.
                    nextCGIparmList.Add(CombainCGIParms(nextCGIparmAry));
                    //
                    nextCGIparmAry.Clear();
                }

                // If nothing at all was found, the ref arrays are left as the caller passed them,
                // while the method still returns success.
                if (setCount > 0)
                {
                    // カメラ側CGI設定情報リストをセットして戻る
                    iCGIhttpMethod = nextCGIexecAry.ToArray();
                    strCGIName = nextCGInameAry.ToArray();
                    strCGIParm = nextCGIparmList.ToArray();
                }

                //戻り値結果
                iRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException aex)
            {
                this.WriteAppLog(aex);
                // The application exception carries its own return code, which is passed back
                // unchanged.
                iRetCode = aex.ErrorCode;
            }
            catch (Exception ex)
            {
                this.WriteAppLog(ex);
                // Any other exception maps to the fixed code pair 5006/5002.
                iRetCode = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                string strRetChk;
                // Runs on success and failure alike; it only prints the elapsed time and OK or NG,
                // and does not change the return code.
                if (DeviceCtrl.IsSuccess(iRetCode) == true)
                {
                    strRetChk = "OK";
                }
                else
                {
                    strRetChk = "NG";
                }
                TimeSpan ts = DateTime.Now - dt1;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", ts.TotalSeconds, strRetChk));
            }

            return (iRetCode);
        }

        /// <summary>
        /// カメラプライバシーモード情報取得
        /// </summary>
        /// <param name="ipAddr">ＩＰ</param>
        /// <param name="numData">数値データ配列(実数)</param>
        /// <param name="addData">数値データ配列(アドレス)</param>
        /// <param name="sizeData">数値データ配列(サイズ)</param>
        /// <param name="resData">戻りデータ</param>
        /// <returns>結果</returns>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            // Markers searched for in the cam_evr response. Each value is taken to start four
            // characters after the end of its marker and to run up to the next double quote.
            const string PRM_NAME_ADD = "var sAddress";
            const string PRM_NAME_SIZE = "var sSize";
            const string PRM_NAME_SDATA = "var sData";
            const string PRM_NAME_QUOTO = "\"";

            DateTime dt1 = System.DateTime.Now;
            int iRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            WebResult webResult = null;
            ProtocolHttp protocol = null;

            try
            {
                // Built with this instance's HTTP port and admin credentials before the counter
                // check, so it is created even when the check then skips the request.
                protocol = new ProtocolHttp(ipAddr, this.HttpPortNo, this.AdminUserName, this.AdminPassword);

                // 取得回数チェック
                if (m_GetCamEvrProcCnt < 3)
                {
                    // 取得処理中フラグを立てる
                    m_GetCamEvrProcFlg = true;
                    
                    // Reached only while m_GetCamEvrProcCnt is below 3. This method reads the
                    // counter but never changes it, and leaves m_GetCamEvrProcFlg set to true
                    // whether this branch succeeds or throws.
                    String addrStr = null, sizeStr = null;

                    // The current counter value is passed in to obtain the address and size
                    // strings; a false return aborts with code pair 5007 and that counter value.
                    PropCameraSW158 propCamera = new PropCameraSW158();
                    if (propCamera.CamEvrAddrSizeGet(m_GetCamEvrProcCnt, ref addrStr, ref sizeStr) == false)
                    {
                        // ADD/SIZE値取得時に設定値エラーが発生した場合
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, m_GetCamEvrProcCnt));
                    }

                    // The add and size strings go into the query exactly as returned, with
                    // mode=re.
                    string cgiUrl = string.Format("/cgi-bin/cam_evr?mode=re&add={0}&size={1}", addrStr, sizeStr);
                    webResult = protocol.HttpGet(cgiUrl, StdProtocolCommon.ResponseTypes.GET_RESP);
                    // A non-success HTTP status aborts with code pair 5007 and the status code
                    // itself.
                    if (protocol.IsSuccess(webResult.StatusCode) == false)
                    {
                        // カメラからの取得時の結果が失敗の場合
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, webResult.StatusCode));
                    }

                    string response = string.Copy(webResult.ResponseString);
                    int pos = 0;

                    #region PrivacyModeData変換

                    Encoding encUTF8 = System.Text.Encoding.UTF8;

                    // ---------------------------
                    // 数値データ変換(プライバシーアドレス値取得)
                    // ---------------------------
                    pos = 0;
                    // The markers are searched in order: sSize after the sAddress position and
                    // sData after the sSize position, so they must appear in the response in that
                    // sequence.
                    pos = response.IndexOf(PRM_NAME_ADD, 0);

                    // 数値変換
                    int valStart = pos + PRM_NAME_ADD.Length + 4;
                    int valLength = response.IndexOf(PRM_NAME_QUOTO, valStart) - valStart;
                    String addrValStr = response.Substring(valStart, valLength);
                    // The hex text is parsed as a signed 16-bit value and reinterpreted as
                    // unsigned, so the result always fits two bytes. Example: 1A2B parses to
                    // 0x1A2B.
                    UInt16 addrVal = (UInt16)Int16.Parse(addrValStr, System.Globalization.NumberStyles.AllowHexSpecifier);
                    byte[] addrBytes = BitConverter.GetBytes(addrVal);
                    byte[] addrBytesRev = new byte[addrBytes.Length];

                    // IPProの表示に合わせて字列反転
                    for (int i = 0; i < addrBytesRev.Length; i++)
                    {
                        // BitConverter gives bytes in machine order; reversing them puts the most
                        // significant byte first on a little-endian machine. Example: 0x1A2B gives
                        // 2B 1A, which is reversed to 1A 2B.
                        addrBytesRev[i] = addrBytes[addrBytes.Length - i - 1];

                    }
                    addData = addrBytesRev;

                    // ---------------------------
                    // 数値データ変換(プライバシーサイズ値取得)
                    // ---------------------------
                    pos = response.IndexOf(PRM_NAME_SIZE, pos + 1);

                    // 数値変換
                    int sizeStart = pos + PRM_NAME_SIZE.Length + 4;
                    valLength = response.IndexOf(PRM_NAME_QUOTO, sizeStart) - sizeStart;
                    String sizeValStr = response.Substring(sizeStart, valLength);
                    UInt16 sizeVal = (UInt16)Int16.Parse(sizeValStr, System.Globalization.NumberStyles.AllowHexSpecifier);
                    byte[] sizeBytes = BitConverter.GetBytes(sizeVal);
                    // Unlike the address, the size bytes keep BitConverter's order with no
                    // reversal, so a size of 0010 yields 10 00 on a little-endian machine.
                    sizeData = sizeBytes;

                    // ---------------------------
                    // 数値データ変換(プライバシーデータ取得)
                    // ---------------------------
                    pos = response.IndexOf(PRM_NAME_SDATA, pos + 1); // sData

                    // 文字列連結・変換
                    pos = pos + PRM_NAME_SDATA.Length + 4;
                    valLength = response.IndexOf(PRM_NAME_QUOTO, pos) - pos;
                    String dataStr = response.Substring(pos, valLength);
                    byte[] dataBytes = new byte[encUTF8.GetByteCount(dataStr)];
                    // The data text is returned as its UTF-8 bytes, not decoded from hex, so each
                    // character of the response becomes at least one byte.
                    dataBytes = encUTF8.GetBytes(dataStr);
                    resData = dataBytes;

                    // ---------------------------
                    // パラメータ値設定(カウンタ)
                    // ---------------------------
                    // 数値変換
                    UInt16 numVal = (UInt16)Int16.Parse(string.Format("1"), System.Globalization.NumberStyles.AllowHexSpecifier);
                    // numData is always the value 1 as two bytes in machine order, e.g. 01 00 on a
                    // little-endian machine.
                    byte[] numBytes = BitConverter.GetBytes(numVal);

                    numData = numBytes;

                    iRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                    #endregion(PrivacyModeData)
                }
                else
                {
                    // Once the counter reaches 3, the flag is cleared and success is returned
                    // without any request and without touching the ref arrays; the finally block
                    // still logs the time.
                    m_GetCamEvrProcFlg = false;

                    //取得回数上限オーバー
                    iRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);

                    return (iRetCode);
                }
            }
            catch (AdminConsoleException aex)
            {
                this.WriteAppLog(aex);
                // The application exception's own code is returned; for the two checks above it
                // holds 5007 with the counter or the HTTP status.
                iRetCode = aex.ErrorCode; //アプリ例外
            }
            catch (Exception ex)
            {
                this.WriteAppLog(ex);
                // Other exceptions, such as a failed hex parse or Substring on an unexpected
                // response, map to the pair 5007/5002.
                iRetCode = DeviceCtrl.MakeDllRetCode(5007, 5002); //システム例外
            }
            finally
            {
                string strRetChk;
                if (DeviceCtrl.IsSuccess(iRetCode) == true)
                {
                    strRetChk = "OK";
                }
                else
                {
                    strRetChk = "NG";
                }
                // Logs elapsed seconds, the camera's IPv4 address and OK or NG to the debug
                // output; the return code is not changed here.
                TimeSpan ts = DateTime.Now - dt1;
                Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                    ts.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strRetChk));
            }
            return (iRetCode);
        }
    }

	/// <summary>
	/// SP307用のカメラコントロールクラス
	/// </summary>
	public class CamCtrlSP307
		: CameraControlSp509v13
	{
        /// <summary>
        /// 装置機種情報
        /// </summary>
		public override int ModelNo
		{
			// Model number reported for this class, returned as a constant in place of the base
			// class's value.
			get { return (123); }
		}

		/// <summary>
        /// カメラ設定ファイル名の取得
		/// </summary>
        public string CurSetupFileName
        {
            // Returns m_CurSetupFileName, which this class reads but never assigns;
            // NewSetupFileName is the one the constructor fills.
            get { return (m_CurSetupFileName); }
        }

        /// <summary>
        /// カメラ設定ファイルがあるディレクトリ
        /// </summary>
		protected string m_SetupFolerName = null;
        /// <summary>
        /// カメラ設定ファイルがあるディレクトリの取得
        /// </summary>
        public string SetupFolerName
        {
            // Set to the C: drive root by the constructor.
            get { return (m_SetupFolerName); }
        }

        /// <summary>
        /// 新アップロード時、ウェブストレージ上に
        /// 設定するカメラ設定ファイル名
        /// </summary>
		protected string m_NewSetupFileName = null;
        /// <summary>
        /// 新アップロード時、ウェブストレージ上に
        /// 設定するカメラ設定ファイル名の取得
        /// </summary>
        public string NewSetupFileName
        {
            // File name used for the setup file on a new upload, set to iprosetup.dat by the
            // constructor.
            get { return (m_NewSetupFileName); }
        }

        /// <summary>
        /// CamCtrlSP307クラスのコンストラクタ
        /// </summary>
		public CamCtrlSP307()
			: base()
		{
			// Stays false until both assignments complete; a normal run sets it to true and so
			// skips disposal in the finally block.
			bool bNeedDispose = false;
			try
			{
				//カメラ設定ファイル名
				this.m_NewSetupFileName = "iprosetup.dat";
				//カメラ設定ファイルがあるディレクトリ
				this.m_SetupFolerName = "C:\\";
				//Disposeを呼び出す必要はない
				bNeedDispose = true;
			}
			finally
			{
				// True only when the try block threw before the flag was set; base.Dispose(true)
				// then runs, and the exception still propagates afterwards because there is no
				// catch.
				if (bNeedDispose == false)
				{
					//コンストラクトに失敗したので、リソースを解放しなければならない。
					base.Dispose(true);
				}
			}
		}
	}
}
