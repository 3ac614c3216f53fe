/*
 * Reads one camera EVR block from a VP-104 unit over HTTP and hands it back as byte arrays through
 * ref parameters, inheriting the rest of its behavior from CamCtrlVP101. GetCamEvr asks
 * PropCameraVP104 for the hex address and size text for the current pass count, calls the camera's
 * cam_evr CGI with them, and cuts the sAddress, sSize and sData values out of the returned script
 * text. It fetches only while m_GetCamEvrProcCnt is below 1, and it sets m_GetCamEvrProcFlg so the
 * caller can tell whether data was produced. Errors are turned into DeviceCtrl result codes and
 * returned, not thrown, and the elapsed time is written to debug output.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Net;
using System.Net.Sockets;


using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// <summary>
	/// カメラ制御クラス（VP-104K/H用）
	/// </summary>
	public class CamCtrlVP104 : CamCtrlVP101
	{

        #region << メンバ定義 >>
        /// <summary>カレントセットアップファイル名</summary>
        protected string CurSetupFile { get { return m_CurSetupFileName; } }
        /// <summary>セットアップファイル保存先ディレクトリ</summary>
        protected string SetupFolder;
        /// <summary>新規セットアップファイル名</summary>
        protected string NewSetupFile;
        #endregion


        #region << プロパティ定義 >>
        /// <summary>
        /// 機種番号
        /// </summary>
        public override int ModelNo
        {
            // Model number 113 identifies this class; CamCtrlVP104W overrides it again with 112.
            get { return 113; }
        }

        /// <summary>
        /// カレントセットアップファイル名
        /// </summary>
        public string CurSetupFileName
        {
            get { return CurSetupFile; }
        }

        /// <summary>
        /// セットアップファイル保存先ディレクトリ
        /// </summary>
        public string SetupFolerName
        {
            get { return SetupFolder; }
        }

        /// <summary>
        /// 新規セットアップファイル名
        /// </summary>
        public string NewSetupFileName
        {
            get { return NewSetupFile; }
        }
        #endregion


        #region << 関数実装 >>

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlVP104()
        {
            // If the field setup throws, the base resources are released before the exception is
            // rethrown, so a half-built object does not keep holding them.
            try
            {

                // 初期化
                NewSetupFile = "iprosetup.dat";
                SetupFolder = @"C:\";

            }
            catch
            {
                base.Dispose(true);      //クラスリソースを開放
                throw;
            }
        }

        
        /// <summary>
        /// カメラEVRコマンド送信
        /// </summary>
        /// <param name="ipAddr">接続先Address</param>
        /// <param name="numData">取得データ：カメラEVR番号</param>
        /// <param name="addData">取得データ：アドレス</param>
        /// <param name="sizeData">取得データ：データサイズ</param>
        /// <param name="resData">取得データ：レスポンス内容</param>
        /// <returns>
        /// 戻り値：変換済み終了コード
        /// </returns>
        protected override int GetCamEvr(
            IPAddress ipAddr,
            ref byte[] numData,
            ref byte[] addData,
            ref byte[] sizeData,
            ref byte[] resData
        ){
            // Result code returned on every path; the catch blocks overwrite it with an error
            // code, and the finally block reads it to label the timing log OK or NG.
            var r = 0;

            // 処理時間計測開始
            var ct = DateTime.Now;

            try
            {
                WebResult Res = null;
                int pos = 0;

                // The HTTP client is built with the inherited port and admin credentials before
                // the count check, so it is created even on the no-fetch path.
                ProtocolHttp p = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);

                // カウントが1未満の場合のみ処理を実行
                if (m_GetCamEvrProcCnt < 1)
                {
                    

                    // Set before any request, so a failure later still leaves the flag marking a
                    // fetch attempt; only the else branch clears it.
                    m_GetCamEvrProcFlg = true;      //取得を開始する合図

                    /* EVR取得コマンド用URL作成 */
                    PropCameraVP104 objProp = new PropCameraVP104();
                    string param = null;
                    string param1 = null;
                    // The address and size strings come back as text for the current pass count; a
                    // false return becomes error 5007 with the count as detail, caught below and
                    // returned as the result.
                    if (!objProp.CamEvrAddrSizeGet(m_GetCamEvrProcCnt, ref param, ref param1))
                    {
                        throw new AdminConsoleException(
                            DeviceCtrl.MakeDllRetCode(
                                5007,
                                m_GetCamEvrProcCnt
                            )
                        );
                    }
					
					// Both values are inserted into the query text unchanged.
					string cgipath = string.Format("/cgi-bin/cam_evr?mode=re&add={0}&size={1}",
                        param, param1);

                    // カメラEVR取得
                    Res = p.HttpGet(cgipath,
                                    ProtocolHttp.ResponseTypes.RESPONSE_STRING);

                    // A non-success HTTP status becomes error 5007 with the status code as the
                    // detail.
                    if (!p.IsSuccess(Res.StatusCode))
                    {
                        throw new AdminConsoleException(
                            DeviceCtrl.MakeDllRetCode(
                                5007,
                                Res.StatusCode
                            )
                        );
                    }


                    // 取得結果をコピー
                    string ResStr = string.Copy(Res.ResponseString);

                    // 文字列検索からの位置保持
                    pos = 0;

                    // 文字列変換用エンコーディング
                    Encoding targetEncording = System.Text.Encoding.UTF8;

                    #region アドレス解析文字列検索
                    // レスポンス形式：
                    // var sAddress = "0000";
                    // var sSize    = "0200";
                    // var sData    = "";

                    // "var sAddress"の検索（文字列検索文字列から、何文字目にあるか探索する）
                    pos = ResStr.IndexOf("var sAddress", 0);

                    // アドレスの先頭位置（" = \"" の4文字を飛ばす）
                    int domainSPos = pos + "var sAddress".Length + 4;

                    string domainStr = "", domainStr1 = "";

                    // アドレスの長さ
                    domainStr = ResStr.IndexOf('"', domainSPos).ToString();

                    // IndexOf gives the position of the closing quote, and converting it to a
                    // string and parsing it back yields the same int; subtracting the start gives
                    // the value length. For 'var sAddress = "0102"' found at 0, the start is 16,
                    // the closing quote is at 20, and the length is 4.
                    int domainLen = int.Parse(domainStr) - domainSPos;

                    // The text is parsed as hex into a 16-bit value, so more than four hex digits
                    // or non-hex characters throw and end in the general catch; values above 7FFF
                    // parse as a negative Int16 and the cast keeps the same bits, so FFFF becomes
                    // 65535.
                    UInt16 domainData = (UInt16)Int16.Parse(ResStr.Substring(domainSPos, domainLen),
                                                            System.Globalization.NumberStyles.AllowHexSpecifier);

                    byte[] Tmp = BitConverter.GetBytes(domainData);
                    byte[] addDataSwap = new byte[Tmp.Length];

                    // アドレスのバイト順を反転させる
                    for (int i = 0; i < addDataSwap.Length; i++)
                    {
                        // Reversing the BitConverter output puts the high byte first on a
                        // little-endian machine: 0x0102 gives {0x02, 0x01}, reversed to {0x01,
                        // 0x02}.
                        addDataSwap[i] = Tmp[Tmp.Length - i - 1];
                    }

                    addData = addDataSwap;
                    #endregion

                    #region サイズ解析文字列検索

                    // "var sSize"の検索  
                    // 文字列検索文字列から、何文字目にあるか探索する。
                    pos = ResStr.IndexOf("var sSize", pos + 1);

                    // サイズ
                    int dataSizeSPos = pos + "var sSize".Length + 4;

                    // データサイズ
                    domainStr = ResStr.IndexOf('"', dataSizeSPos).ToString();

                    // int.Parse => ()内の文字列を解析して、int型の値を返します
                    int domainLen1 = int.Parse(domainStr) - dataSizeSPos;

                    // The size is parsed the same way, searching from just after the address
                    // marker, so the markers are expected in address, size, data order.
                    UInt16 domainData1 = (UInt16)Int16.Parse(ResStr.Substring(dataSizeSPos, domainLen1),
                                                        System.Globalization.NumberStyles.AllowHexSpecifier);
                    // Unlike the address, the size bytes keep BitConverter order, so on a
                    // little-endian machine size 0200 becomes {0x00, 0x02}.
                    sizeData = BitConverter.GetBytes(domainData1);

                    #endregion

                    #region データ解析文字列検索

                    // "var sData"の検索  
                    pos = ResStr.IndexOf("var sData", pos + 1);

                    // データ
                    int dataSPos = pos + "var sData".Length + 4;

                    // 文字列検索文字列から、何文字目にあるか探索する。
                    domainStr1 = ResStr.IndexOf('"', dataSPos).ToString();

                    // int.Parse => ()内の文字列を解析して、int型の値を返します
                    int domainLen2 = int.Parse(domainStr1) - dataSPos;

                    // The data value is the raw text between the quotes; an empty value gives a
                    // zero-length substring and an empty resData array.
                    string strtemp2 = ResStr.Substring(dataSPos, domainLen2);

                    byte[] byRes = new byte[targetEncording.GetByteCount(strtemp2)];
                    // GetBytes returns a new array, so the array sized on the line above is
                    // replaced, not filled.
                    byRes = (targetEncording.GetBytes(strtemp2));

                    resData = byRes;

                    #endregion

                    #region パラメータ変換

                    // The EVR number is fixed at 1, not taken from the response; it becomes {0x01,
                    // 0x00} on a little-endian machine.
                    UInt16 domainData2 = (UInt16)Int16.Parse("1",
                                                        System.Globalization.NumberStyles.AllowHexSpecifier);

                    numData = BitConverter.GetBytes(domainData2);

                    #endregion


                    // Success code for a completed fetch; all four ref outputs have been set by
                    // this point.
                    r = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);

                }
                else
                {
                    /* 取得しない */

                    m_GetCamEvrProcFlg = false;     //取得しない合図

                    // With the count at 1 or more nothing is fetched and the ref arrays are left
                    // as passed in, yet success is returned, so the caller must check
                    // m_GetCamEvrProcFlg to know whether data arrived. The early return still runs
                    // the finally block, so the skip is timed and logged too.
                    r = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                    return r;
                }
            }
            catch (AdminConsoleException ex)
            {
                WriteAppLog(ex);
                // Errors raised above already carry their composed code, which is returned
                // unchanged.
                r = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                    WriteAppLog(ex);
                    // Any other failure, such as a missing marker making Substring or Parse throw,
                    // maps to the fixed code 5007 with detail 5002.
                    r = DeviceCtrl.MakeDllRetCode(
                            5007,
                            5002
                    );
            }
            finally
            {
                // 処理時間・結果をログ出力
                string logResult = DeviceCtrl.IsSuccess(r) ? "OK" : "NG";
                // Elapsed time covers the whole call, including the HTTP round trip, measured from
                // the DateTime captured at entry.
                TimeSpan ts = DateTime.Now - ct;
                Debug.WriteLine(
                    string.Format(@"【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                        ts.TotalSeconds,
                        ConvertIp.ToString(ipAddr.GetAddressBytes()),
                        logResult
                    )
                );
            }
            return r;

        }

        #endregion
	}
}
