/*
 * Specialises the inherited camera control for model number 87 by converting a text settings block
 * into HTTP CGI requests, reading the mask area from the camera, and overriding two inherited
 * steps so they produce nothing. Setdata1ParamToUpload scans the settings text for the keys in the
 * first key table and for the mask-area key. It turns each value found into a name=value pair,
 * using the parameter name at the same index, and returns the requests as three index-aligned
 * arrays. GetSetdata_Mask fetches the mask area over HTTP and appends it to a byte buffer as a
 * "CGI_IMAGE_ADJUST_MASKAREA," record, which is the same key the upload conversion searches for.
 * Setdata1ParamToUpload, GetSetdata_Mask and GetCamEvr turn exceptions into return codes and write
 * their elapsed time and OK/NG result to the debug output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Text;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl {
    /// <summary>
    /// CamCtrlTW310 はTW310向け機能クラス
    /// </summary>
    public class CamCtrlTW310 : CamCtrlSP306 {

        /// <summary>
        /// モデルNo
        /// </summary>
        public override int ModelNo {
            // Overrides the inherited value with this class's fixed model number.
            get {
                return 87;
            }
        }

        /// <summary>
        /// Keys searched for in the settings text. Each entry is paired by index with
        /// IMAGE_ADJUST_PARAM_TW310_TBL, so both arrays must keep the same length (18) and order.
        /// For example, index 1 "APERTURE" is sent as "sharpness".
        /// </summary>
        private static string[] IMAGE_ADJUST_TW310_TBL = {
                                                            "WHITEBAL"
                                                           ,"APERTURE"
                                                           ,"SENSITIVITY"
                                                           ,"BLC"
                                                           ,"ALCELC"
                                                           ,"WDR"
                                                           ,"SHUTTER"
                                                           ,"AGC"
                                                           ,"DNR"
                                                           ,"CHROMA"
                                                           ,"PEDESTAL"
                                                           ,"BW,"
                                                           ,"BWLEVEL"
                                                           ,"BWTIME"
                                                           ,"DARKCOMP"
                                                           ,"FACESD"
                                                           ,"RVOL"
                                                           ,"BVOL"
                                                          };

        /// <summary>
        /// CGI parameter names written for the key at the same index in IMAGE_ADJUST_TW310_TBL. The
        /// value text is copied unchanged after the "=".
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_TW310_TBL = {
                                                            "whitebalance"
                                                           ,"sharpness"
                                                           ,"slowshutter"
                                                           ,"blc"
                                                           ,"alc_elc"
                                                           ,"sd"
                                                           ,"shutter"
                                                           ,"agc"
                                                           ,"dnr"
                                                           ,"chroma"
                                                           ,"pedestal"
                                                           ,"black_white"
                                                           ,"black_white_level"
                                                           ,"black_white_time"
                                                           ,"dark_revise"
                                                           ,"sd_face"
                                                           ,"rvol"
                                                           ,"bvol"
                                                          };

        /// <summary>
        /// Second-pass keys, handled after the first batch of requests is built. The mask-area key
        /// gets its own conversion from a bit string to hex.
        /// </summary>
        private static string[] IMAGE_ADJUST_TW310_TBL2 = {
                                                            "CGI_IMAGE_ADJUST_MASKAREA"
                                            };

        /// <summary>
        /// Parameter text paired by index with IMAGE_ADJUST_TW310_TBL2. The mask value is appended
        /// after an extra "=", which gives "mask=set&amp;maskarea=&lt;hex&gt;".
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_TW310_TBL2 = {
                                                            "mask=set&maskarea"
                                            };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlTW310() {
            // Sets the setup file name and folder used by the inherited code. If this fails, the
            // instance is disposed before the exception is rethrown, so a half-built object is not
            // left holding resources.
            try {
                m_NewSetupFileName = "tw310setup.dat";
                m_SetupFolerName = "C:\\";
            } catch
            {
                Dispose(true);

                throw;
            }
        }

        /// <summary>
        /// 設定データ変換
        /// </summary>
        /// <param name="strSetData"></param>
        /// <param name="iCGIhttpMethod"></param>
        /// <param name="strCGIName"></param>
        /// <param name="strCGIParm"></param>
        /// <returns></returns>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm) {
            // Starts as success. The catch blocks replace it, and the finally block reads it to
            // log OK or NG.
            int ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            string MaskAreaValue = null;
            string decTmp = null;
            string WWF_DUM1 = null;
            string WWF_DUM2 = null;
            string wk_str = null;
            AdminConsoleException myAcEx = null;
            Exception ex = null;

            int iPos = 0;
            int iIdx = 0;
            int iFndIdx = 0;
            int indexStart = 0;
            int indexLength = 0;

            int iSndCgiCnt = 0;
            // myCGIparamList gathers the name=value pairs for one pass and is cleared after each
            // batch. The other three lists hold one entry per request and must stay index-aligned.
            List<string> myCGIparamList = new List<string>();
            List<int> iCGIhttpMethodList = new List<int>();
            List<string> strCGINameList = new List<string>();
            List<string> strCGIParmList = new List<string>();

            DateTime dtDebugS = DateTime.Now;

            try {
                // One pass over all 18 keys. Each key contributes at most one pair, because only
                // the first accepted match is used.
                for (iIdx = 0; iIdx < IMAGE_ADJUST_TW310_TBL.Length; iIdx++) {

                    iFndIdx = 0;
                    indexStart = 0;
                    indexLength = 0;

                    // The table entry includes the comma, so "BW" alone would not also match
                    // "BWLEVEL" or "BWTIME". A match only counts at the start of the text or when a
                    // newline comes right before it.
                    if (IMAGE_ADJUST_TW310_TBL[iIdx] == "BW,") {
                        // Scans forward through every occurrence until one passes the
                        // start-of-line test. The loop ends through break, either when IndexOf
                        // returns -1 or when a match is accepted.
                        while (iFndIdx <= strSetData.Length) {
                            iFndIdx = strSetData.IndexOf(IMAGE_ADJUST_TW310_TBL[iIdx], iFndIdx);
                            if (iFndIdx < 0) break;

                            // A match at position 0 has no preceding character, so it is treated
                            // as if a newline came before it.
                            WWF_DUM1 = (iFndIdx == 0) ? "\n" : strSetData.Substring(iFndIdx - 1, 1);
                            if (WWF_DUM1 == "\n") {
                                // The key already contains its comma, so adding 1 gives the same
                                // offset as the +2 used for the other keys. For example, "BW,"
                                // found at 20 gives a start of 24. If the next newline is at 30,
                                // the length is 30-24-2 = 4.
                                indexStart = iFndIdx + IMAGE_ADJUST_TW310_TBL[iIdx].Length + 1;
                                indexLength = strSetData.IndexOf("\n", indexStart) - indexStart - 2;
                                if (indexLength < 0) {
                                    indexLength = strSetData.IndexOf("\"", indexStart) - indexStart;
                                }
                                WWF_DUM2 = strSetData.Substring(indexStart, indexLength);
                                myCGIparamList.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_TW310_TBL[iIdx], WWF_DUM2));
                                break;
                            }

                            // Moves one character past a rejected match so the next IndexOf call
                            // does not find the same position again.
                            iFndIdx += 1;
                        }
                    } else {
                        // Only the first occurrence anywhere in the text is checked. Unlike "BW,",
                        // it does not need to sit at the start of a line.
                        iFndIdx = strSetData.IndexOf(IMAGE_ADJUST_TW310_TBL[iIdx], 0);
                        if (iFndIdx >= 0) {
                            // The value starts two characters after the key and stops two
                            // characters before the next newline. For example, "WDR" found at 10
                            // gives a start of 15. If there is no newline after it, the length
                            // comes out negative and the value ends at the next double quote
                            // instead.
                            indexStart = iFndIdx + IMAGE_ADJUST_TW310_TBL[iIdx].Length + 2;
                            indexLength = strSetData.IndexOf("\n", indexStart) - indexStart - 2;
                            if (indexLength < 0) {
                                indexLength = strSetData.IndexOf("\"", indexStart) - indexStart;
                            }
                            WWF_DUM2 = strSetData.Substring(indexStart, indexLength);
                            myCGIparamList.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_TW310_TBL[iIdx], WWF_DUM2));
                        }
                    }
                }

                // Builds a batch only if at least one key was found. With an empty list, no
                // requests are added for this pass.
                if (myCGIparamList.Count > 0) {
                    iSndCgiCnt++;

                    // get_camdetail
                    iCGIhttpMethodList.Add(1);
                    // Each batch opens with a get_camdetail request before the adjustment
                    // requests. All three requests in the batch use method code 1.
                    strCGINameList.Add(string.Format("/cgi-bin/get_camdetail"));
                    strCGIParmList.Add(string.Format("picture=detail"));

                    // image_adjust
                    iCGIhttpMethodList.Add(1);
                    // The same combined parameter string built by CombainCGIParms is queued twice
                    // as two identical image_adjust requests.
                    strCGINameList.Add(string.Format("/cgi-bin/image_adjust"));
                    strCGIParmList.Add(CombainCGIParms(myCGIparamList));

                    // image_adjust
                    iCGIhttpMethodList.Add(1);
                    strCGINameList.Add(string.Format("/cgi-bin/image_adjust"));
                    strCGIParmList.Add(CombainCGIParms(myCGIparamList));

                    // Cleared so the mask-area pass below starts with an empty list and does not
                    // resend these pairs.
                    myCGIparamList.Clear();
                }

                for (iIdx = 0; iIdx < IMAGE_ADJUST_TW310_TBL2.Length; iIdx++) {

                    iFndIdx = 0;
                    indexStart = 0;
                    indexLength = 0;

                    if (IMAGE_ADJUST_TW310_TBL2[iIdx] == "CGI_IMAGE_ADJUST_MASKAREA") {
                        // The value is read with the same offsets as the first-pass keys. It
                        // starts two characters after the key, skipping the comma and one more
                        // character.
                        iFndIdx = strSetData.IndexOf(IMAGE_ADJUST_TW310_TBL2[iIdx], 0);
                        if (iFndIdx >= 0) {
                            indexStart = iFndIdx + IMAGE_ADJUST_TW310_TBL2[iIdx].Length + 2;
                            indexLength = strSetData.IndexOf("\n", indexStart) - indexStart - 2;
                            if (indexLength < 0) {
                                indexLength = strSetData.IndexOf("\"", indexStart) - indexStart;
                            }
                            wk_str = strSetData.Substring(indexStart, indexLength);
                            StringBuilder MaskAreaSB = new StringBuilder();
                            // Only a value of exactly 48 characters is converted. That makes 6
                            // groups of 8 characters, which become 6 bytes and 12 hex digits. Any
                            // other length clears the mask with twelve zeros.
                            if (wk_str.Length == 48) {
                                for (iPos = 0; iPos < wk_str.Length; iPos += 8) {
                                    int iStart = 0;
                                    int iBit = 0;
                                    int my_bitdown1 = 7;

                                    // Packs eight characters into one byte, most significant
                                    // first. The first character is shifted by 7 and the last by
                                    // 0. For example, "11000000" gives 128+64 = 192.
                                    for (int k = 0; k < 8; k++) {
                                        decTmp = wk_str.Substring(k + iPos, 1);
                                        // A character that does not parse as an integer adds
                                        // nothing. Its bit position is still used up by the
                                        // decrement below, so the later characters keep their
                                        // weights.
                                        if (int.TryParse(decTmp, out iBit)) {
                                            iStart = (iBit << my_bitdown1) + iStart;
                                        }

                                        my_bitdown1--;
                                    }

                                    // Writes each byte as two lowercase hex digits. For example,
                                    // 192 becomes "c0".
                                    MaskAreaSB.Append(string.Format("{0:x2}", iStart));
                                }
                            } else {
                                // Mask解除
                                MaskAreaSB.Append("000000000000");
                            }

                            MaskAreaValue = MaskAreaSB.ToString();
                            // Uppercased after the join, so 192 is sent as "C0" and a full mask
                            // reads like "C00000000000".
                            MaskAreaValue = MaskAreaValue.ToUpper();
                            myCGIparamList.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_TW310_TBL2[iIdx], MaskAreaValue));
                        }
                    } else {
                        iFndIdx = strSetData.IndexOf(IMAGE_ADJUST_TW310_TBL2[iIdx], 0);
                        if (iFndIdx >= 0) {
                            indexStart = iFndIdx + IMAGE_ADJUST_TW310_TBL2[iIdx].Length + 2;
                            indexLength = strSetData.IndexOf("\n", indexStart) - indexStart - 2;
                            if (indexLength < 0) {
                                indexLength = strSetData.IndexOf("\"", indexStart) - indexStart;
                            }

                            wk_str = strSetData.Substring(indexStart, indexLength);
                            wk_str = wk_str.ToUpper();
                            myCGIparamList.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_TW310_TBL2[iIdx], wk_str));
                        }
                    }
                }

                // The second batch has the same three-request shape as the first, but carries only
                // the mask-area pair.
                if (myCGIparamList.Count > 0) {
                    iSndCgiCnt++;

                    // get_camdetail
                    iCGIhttpMethodList.Add(1);
                    strCGINameList.Add(string.Format("/cgi-bin/get_camdetail"));
                    strCGIParmList.Add(string.Format("picture=detail"));

                    // image_adjust
                    iCGIhttpMethodList.Add(1);
                    strCGINameList.Add(string.Format("/cgi-bin/image_adjust"));
                    strCGIParmList.Add(CombainCGIParms(myCGIparamList));

                    // image_adjust
                    iCGIhttpMethodList.Add(1);
                    strCGINameList.Add(string.Format("/cgi-bin/image_adjust"));
                    strCGIParmList.Add(CombainCGIParms(myCGIparamList));

                    myCGIparamList.Clear();
                }

                // The ref arrays are replaced only when at least one batch was built. If no key
                // was found, the caller's arrays are returned as they were passed in.
                if (iSndCgiCnt > 0) {
                    iCGIhttpMethod = iCGIhttpMethodList.ToArray();
                    strCGIName = strCGINameList.ToArray();
                    strCGIParm = strCGIParmList.ToArray();
                }

                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }  catch (AdminConsoleException exTmp) {
                // An AdminConsoleException passes its own error code through unchanged. Any other
                // exception maps to the fixed code pair 5006/5002.
                myAcEx = exTmp;
                WriteAppLog(myAcEx);
                ret = myAcEx.ErrorCode;
            } catch (System.Exception exTmp) {
                ex = exTmp;
                WriteAppLog(ex);
                ret = DeviceCtrl.MakeDllRetCode(5006, 5002);
            } finally {
                // Runs on success and on failure alike, so the elapsed time and result are always
                // written to the debug output.
                string strResult = null;
                if (DeviceCtrl.IsSuccess(ret)) {
                    strResult = "OK";
                } else {
                    strResult = "NG";
                }
                TimeSpan objTime = DateTime.Now - dtDebugS;

                Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", objTime.TotalSeconds, strResult));
            }
            return ret;
        }

        /// <summary>
        /// 付加情報設定3のデータ変換
        /// </summary>
        /// <param name="strSetData"></param>
        /// <param name="iCGIhttpMethodList"></param>
        /// <param name="strCGINameList"></param>
        /// <param name="strCGIParmList"></param>
        /// <param name="brebootList"></param>
        /// <param name="mergeFlg"></param>
        /// <returns></returns>
        protected override int Setdata3ParamMergeFlgToUpload(string strSetData, List<int> iCGIhttpMethodList, List<string> strCGINameList, List<string> strCGIParmList, List<bool> brebootList, long mergeFlg) {
            // Adds nothing to any of the lists and returns 0 without reading strSetData or
            // mergeFlg.
            return 0;
        }

        /// <summary>
        /// 付加情報設定2のマスク値データを取得
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="resData"></param>
        /// <returns></returns>
        protected override int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData) {
            int ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            AdminConsoleException myAcEx = null;
            Exception ex = null;
            string strGet = null;

            DateTime dtDebugS = DateTime.Now;
            try {
                // Opens a connection using the port and administrator credentials held in the
                // inherited fields.
                ProtocolHttp Http = new ProtocolHttp(ipAddr, m_nHttpPortNo, m_strAdminUserName, m_strAdminPassword);
                WebResult webResult = null;

                // Maskエリア取得
                webResult = Http.HttpGet("/cgi-bin/image_adjust?mask=start", StdProtocolCommon.ResponseTypes.JAVASCRIPT);

                // A status that is not a success becomes an AdminConsoleException carrying that
                // status, so the catch below returns a code built from 5007 and the status.
                if (!Http.IsSuccess(webResult.StatusCode)) {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, webResult.StatusCode));
                }

                strGet = string.Copy(webResult.ResponseString);
                int iFndIdx = 0;
                int indexStart = 0;
                int indexLength = 0;
                Encoding enc;

                enc = Encoding.UTF8; //デフォルトはUTF-8。

                // The mask value is the script text between "var sMaskArea=" and the next
                // semicolon.
                iFndIdx = strGet.IndexOf("var sMaskArea=", 0);
                indexStart = iFndIdx + "var sMaskArea=".Length;
                indexLength = strGet.IndexOf(";", indexStart) - indexStart;

                string strGetMessage = strGet.Substring(indexStart, indexLength);

                // The record uses the key that Setdata1ParamToUpload searches for. That method
                // starts reading two characters past the key, which skips this comma and the first
                // character of strGetMessage.
                string strData = "CGI_IMAGE_ADJUST_MASKAREA," + strGetMessage;

                // The byte count sizes the array, but GetBytes returns a new array that replaces
                // it.
                byte[] strGetBuf = new byte[enc.GetByteCount(strData)];
                strGetBuf = enc.GetBytes(strData);

                // resData must already be non-null, because its length sizes the combined buffer.
                // The new record is placed after the existing bytes.
                byte[] NewresData = new byte[resData.Length + strGetBuf.Length];

                // Copies the existing bytes first, unchanged and in order.
                for (int Idx = 0; Idx < resData.Length; Idx++) {
                    NewresData[Idx] = resData [Idx];
                }

                // Then appends the UTF-8 bytes of the record, starting at the old length.
                for (int Idx = 0; Idx < strGetBuf.Length; Idx++) {
                    NewresData[resData.Length + Idx] = strGetBuf [Idx];
                }

                // The caller's array is replaced only here. If anything earlier throws, resData
                // keeps its original content.
                resData = NewresData;

                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }  catch (AdminConsoleException exTmp) {
                myAcEx = exTmp;
                WriteAppLog(myAcEx);
                ret = myAcEx.ErrorCode;
            } catch (System.Exception exTmp) {
                ex = exTmp;
                WriteAppLog(ex);
                // Failures other than AdminConsoleException map to the code pair 5007/5002.
                ret = DeviceCtrl.MakeDllRetCode(5007, 5002);
            } finally {
                string strResult = null;
                if (DeviceCtrl.IsSuccess(ret)) {
                    strResult = "OK";
                } else {
                    strResult = "NG";
                }
                TimeSpan objTime = DateTime.Now - dtDebugS;

                // ipAddr must be non-null even on the failure path, because its bytes are
                // formatted for this log line.
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}", objTime.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strResult));
            }
            return ret;
        }

        /// <summary>
        /// 設定データを取得
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="numData"></param>
        /// <param name="addData"></param>
        /// <param name="sizeData"></param>
        /// <param name="resData"></param>
        /// <returns></returns>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData) {
            int ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            AdminConsoleException myAcEx = null;
            Exception ex = null;

            DateTime dtDebugS = DateTime.Now;

            try {
                // No request is sent to the camera. All four output buffers are set to null and
                // success is returned, so callers must accept null buffers from this model.
                addData = null;
                sizeData = null;
                resData = null;
                numData = null;
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }  catch (AdminConsoleException exTmp) {
                myAcEx = exTmp;
                WriteAppLog(myAcEx);
                ret = myAcEx.ErrorCode;
            } catch (System.Exception exTmp) {
                ex = exTmp;
                WriteAppLog(ex);
                ret = DeviceCtrl.MakeDllRetCode(5007, 5002);
            } finally {
                string strResult = null;
                if (DeviceCtrl.IsSuccess(ret)) {
                    strResult = "OK";
                } else {
                    strResult = "NG";
                }
                TimeSpan objTime = DateTime.Now - dtDebugS;

                // Like the other methods, it logs the elapsed time, the address and the OK/NG
                // result whatever the outcome.
                Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}", objTime.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strResult));
            }
            return ret;
        }
    }
}
