/*
 * Adds i-VMD bitmap handling for four detection conditions to CamCtrlNP502, working in both
 * directions. When reading settings, GetSetdata_iVMDBitmap fetches each condition's bitmaps from
 * the camera over HTTP. It appends one CGI_IVMD_<n>_<KEY>,"value" line per key to the response
 * buffer. When uploading, Setdata2ParamToUpload reads those same lines back out of the settings
 * text and places four set_ivmd requests ahead of the requests the base class built. The shared
 * key table fixes the key names and their order for both methods, and each method turns any
 * exception into a DLL return code.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Assemblies;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Web;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing.Printing;

using Lorvolin.Bus.AdminConsole;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

using System.Web.Configuration;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// カメラ制御クラス
    /// </summary>
    public class CamCtrlNP502v7 : CamCtrlNP502
    {
        /// <summary>
        /// i-VMDビットマップ項目名一覧
        /// </summary>
        private static string[] SET_IVMD_502_TBL = new string[]
        {
            "bitmap_det1=",
            "bitmap_det2=",
            "bitmap_det3=",
            "bitmap_mask="
        };

#region コンストラクタ

        /// <summary>
        /// Does no setup of its own; all initialisation comes from the CamCtrlNP502 constructor.
        /// </summary>
        public CamCtrlNP502v7()
            : base()
        {
        }

#endregion

#region プライベートメソッド

        /// <summary>
        /// i-VMDビットマップデータ取得処理
        /// </summary>
        /// <param name="ipAddr">カメラのIPアドレス</param>
        /// <param name="resData">取得データ（ビットマップ情報を追記）</param>
        /// <returns>処理結果</returns>
        protected override int GetSetdata_iVMDBitmap(IPAddress ipAddr, ref byte[] resData)
        {
            int iResult = 0;
            // Timed so the finally block can log elapsed seconds for success and failure alike.
            Stopwatch sw = Stopwatch.StartNew();

            // ビットマップ情報取得対象かのチェック
            if (Encoding.ASCII.GetString(resData).IndexOf("IVMDINFO", 0) < 0)
            {
                // A buffer without the IVMDINFO marker is returned unchanged, with no HTTP
                // traffic, and ERR_NO is used for both parts of the code.
                return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }

            try
            {
                ProtocolHttp prHttp;
                WebResult webRes;

                // The credentials and port come from instance fields, so they must be set before
                // this runs.
                string strAdminUserName = m_strAdminUserName;
                string strAdminPassword = m_strAdminPassword;
                int iHttpPortNo = m_nHttpPortNo;

                prHttp = new ProtocolHttp(ipAddr, iHttpPortNo, strAdminUserName, strAdminPassword);

                webRes = null;
                //i-VMD検出条件毎のcgi 4回分ループ
                for (int iLayerNo = 1; iLayerNo <= 4; iLayerNo++)
                {
                    // Conditions 1 to 4 are fetched in order, and a failure on any one skips the
                    // rest.
                    string resParam = string.Format(@"/cgi-bin/get_ivmd_bitmap?sel_condition={0}", iLayerNo);
                    webRes = prHttp.HttpGet(resParam, StdProtocolCommon.ResponseTypes.CMD_RESPONSE);

                    // A non-success HTTP status aborts with 5007 as the first part and the HTTP
                    // status as the second, and the catch below returns that code.
                    if (!prHttp.IsSuccess(webRes.StatusCode))
                    {
                        //取得失敗
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                            5007, webRes.StatusCode));
                    }

                    string befstring = string.Copy(webRes.ResponseString);

                    Encoding objEncoding = Encoding.UTF8;
                    //i-VMDビットマップ取得値設定
                    for (int i = 0; i < SET_IVMD_502_TBL.Length; i++)
                    {
                        string replaceString = "";
                        int index = 0;

                        // 取得の文字列から、"SET_IVMD_502_TBL[i]" を探す 
                        index = befstring.IndexOf(SET_IVMD_502_TBL[i], 0);
                        // Every response must contain all four keys; a missing one aborts with
                        // 5007/5002.
                        if (index < 0)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                                5007, 5002));
                        }
                        // Value length is the distance from the end of the key to the next CRLF;
                        // for "bitmap_det1=ABC\r\n" at index 0 the CRLF is at 15, so 15-0-12 gives
                        // 3 and the value is "ABC".
                        int end = befstring.IndexOf("\r\n", index) - index - SET_IVMD_502_TBL[i].Length;
                        if (0 > end)
                        {
                            // When no CRLF follows the key, IndexOf returns -1 and end goes
                            // negative, so the value runs to the end of the response.
                            end = befstring.Length - index - SET_IVMD_502_TBL[i].Length;
                        }

                        // index から、("SET_IVMD_502_TBL[i]" の文字数) 以降、行末までの文字列を取得
                        replaceString = befstring.Substring(SET_IVMD_502_TBL[i].Length + index, end);


                        // The key is upper-cased and its trailing '=' is dropped; "bitmap_det1="
                        // on condition 1 becomes CGI_IVMD_1_BITMAP_DET1.
                        string val1 = SET_IVMD_502_TBL[i].ToUpper();
                        // CGI_IVMD_AAAA用の変数を作成
                        string GetSetdataName = "CGI_IVMD_" + iLayerNo + "_" + val1.Substring(0, val1.Length - 1);

                        // CGI_IVMD_AAAA,"bbbb"\r\n の行を作成          
                        string appendLine = GetSetdataName + "," +
                            "\"" + replaceString + "\"" + "\r\n";

                        //付加情報設定１用　CGI_IVMD_AAAA,"bbbb"\r\nを作成
                        byte[] appendLineData = new byte[objEncoding.GetByteCount(appendLine)];
                        appendLineData = objEncoding.GetBytes(appendLine);

                        // The buffer grows by copying into a new array. Because resData is passed
                        // by ref, lines appended before a later failure remain in the caller's
                        // buffer, and a full success adds sixteen lines.
                        byte[] reBuf = new byte[resData.Length + appendLineData.Length];
                        //resDataのコピー
                        for (int intLine = 0; intLine < resData.Length; intLine++)
                            reBuf[intLine] = resData[intLine];

                        //resDataの後ろにappendLineDataのコピー
                        for (int intLine = 0; intLine < appendLineData.Length; intLine++)
                            reBuf[resData.Length + intLine] = appendLineData[intLine];
                        resData = reBuf;
                    }

                    // Set after each condition, so the final value reflects the last condition
                    // that completed.
                    iResult = DeviceCtrl.MakeDllRetCode(
                        5000, 5000);
                }
            }
            catch (AdminConsoleException acEx)
            {
                WriteAppLog(acEx);
                // Returns the exception's own code, for example 5007 with the HTTP status.
                iResult = acEx.ErrorCode;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                // Any other exception maps to 5007/5002.
                iResult = DeviceCtrl.MakeDllRetCode(
                    5007, 5002);
            }
            finally
            {
                string strResult;
                if (DeviceCtrl.IsSuccess(iResult))
                {
                    strResult = "OK";
                }
                else
                {
                    strResult = "NG";
                }
                sw.Stop();
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2のi-VMDビットマップデータ取得: {0}秒 IPv4Address:{1} 結果:{2}", sw.Elapsed.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strResult));
            }
            return iResult;
        }

        /// <summary>
        /// 付加情報設定1（パラメータ設定）
        /// </summary>
        /// <param name="strSetData">パラメータ文字列</param>
        /// <param name="iCGIhttpMethod">HTTPメソッド配列</param>
        /// <param name="strCGIName">CGI名文字列</param>
        /// <param name="strCGIParm">パラメータ文字列</param>
        /// <param name="breboot">再起動フラグ</param>
        /// <param name="camNwInfo">カメラネットワーク情報</param>
        /// <returns>処理結果</returns>
        protected override int Setdata2ParamToUpload(string strSetData, ref int[] iCGIhttpMethod,
            ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo)
        {
            int iResult = 0;
            Stopwatch sw = Stopwatch.StartNew();

            try
			{

                // 基底クラスのパラメータ設定
                iResult = base.Setdata2ParamToUpload(strSetData, ref iCGIhttpMethod, 
                            ref strCGIName, ref strCGIParm, ref breboot, camNwInfo);

                // I-VMD requests are added only when the base call succeeds; otherwise the arrays
                // stay as the base left them and its code is returned.
                if (DeviceCtrl.IsSuccess(iResult))
                {
                    int iItemIdx = 0;

                    //i-VMD設定を先頭に追加
                    //転送先
                    List<int> cgiMethod = new List<int>();
                    // These four lists stay parallel: one entry in each list per request.
                    List<string> cgiName = new List<string>();
                    List<string> cgiParm = new List<string>();
                    List<bool> rebootData = new List<bool>();

                    string serchstr = null;
                    string strTemp = null;
                    int start = 0;
                    int end = 0;

                    // 検出条件 1〜4 まで
                    for (int intLage = 1; intLage <= 4; intLage++)
                    {
                        strTemp = "";

                        // --CGI_IVMD_AAAA--
                        for (int intItem = 0; intItem < SET_IVMD_502_TBL.Length; intItem++)
                        {
                            serchstr = SET_IVMD_502_TBL[intItem].ToUpper();
                            // The name is built the same way as in GetSetdata_iVMDBitmap, so the
                            // lines that method writes are the ones read here.
                            serchstr = "CGI_IVMD_" + intLage + "_" + serchstr.Substring(0, serchstr.Length - 1);
                            //--AAAA--

                            start = 0;
                            // The first occurrence anywhere in the text is used.
                            start = strSetData.IndexOf(serchstr, 0);
                            // A key that is absent is skipped, so a request may carry only
                            // sel_condition.
                            if (0 <= start)
                            {
                                // Skips the name, the comma and the opening quote. In
                                // CGI_IVMD_1_BITMAP_DET1,"ABC"\r\n at 0, start becomes 22+2=24,
                                // the CRLF is at 28, and end is 28-24-1=3, which drops the closing
                                // quote.
                                start += serchstr.Length + 2;
                                // 末尾の引用符を除く
                                end = strSetData.IndexOf("\r\n", start) - start - 1;

                                //--& + AAAA= + BBBB--
                                strTemp = strTemp + "&" + SET_IVMD_502_TBL[intItem]
                                    //--URLエンコード済みの [BBBB(=%%%uuu)] --
                                    + HttpUtility.UrlEncode(strSetData.Substring(start, end));
                            }
                        }

                        ++iItemIdx;
                        // Uses HTTP method code 1 and the set_ivmd path, and needs no reboot.
                        cgiMethod.Add(1);
                        cgiName.Add("/cgi-bin/set_ivmd");

                        // Produces, for example,
                        // "sel_condition=2&bitmap_det1=...&bitmap_mask=...", with the values
                        // URL-encoded.
                        cgiParm.Add(string.Format(
                            "sel_condition={0}{1}", intLage, strTemp));
                        rebootData.Add(false); // 再起動不要
                    }

                    //もとの配列を追加
                    for (int intLine = 0; intLine < iCGIhttpMethod.Length; intLine++)
                    {
                        ++iItemIdx;
                        // The base entries follow the four i-VMD entries in their original order.
                        // The loop indexes all four arrays by the length of iCGIhttpMethod, so the
                        // others must be at least that long.
                        cgiMethod.Add(iCGIhttpMethod[intLine]);
                        cgiName.Add(strCGIName[intLine]);
                        cgiParm.Add(strCGIParm[intLine]);
                        rebootData.Add(breboot[intLine]);
                    }

                    // 要素が1つでもある場合
                    if (0 < iItemIdx)
                    {
                        //元の配列から置き換える
                        iCGIhttpMethod = cgiMethod.ToArray();
                        strCGIName = cgiName.ToArray();
                        strCGIParm = cgiParm.ToArray();
                        breboot = rebootData.ToArray();
                    }
                }
            }
            catch (AdminConsoleException acEx)
            {
                WriteAppLog(acEx);
                iResult = acEx.ErrorCode;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                // Other exceptions map to 5006/5002. This includes Substring throwing when a found
                // name has no CRLF after it, which makes end negative.
                iResult = DeviceCtrl.MakeDllRetCode(
                    5006, 5002);
            }
            finally
            {
                string strResult;
                if (DeviceCtrl.IsSuccess(iResult))
                {
                    strResult = "OK";
                }
                else
                {
                    strResult = "NG";
                }
                sw.Stop();
                // Logs elapsed seconds and OK/NG whatever the outcome.
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", sw.Elapsed.TotalSeconds, strResult));
            }
            return iResult;
        }

#endregion
    }
}
