/*
 * Handles one camera model directly on the common base class. Both setup-file download overloads
 * hand off to the inherited multi-download routine with the same fixed arguments. The
 * extra-information reader fetches at most one stored block per call over HTTP, chosen by the
 * inherited call counter, which this code only reads. Counters 0 and 1 trigger a read of the block
 * whose address and size the property helper supplies. Any higher counter clears the in-progress
 * flag and returns success without touching the output arrays. Each read parses the camera's
 * script-style reply into address, size, data and block-number byte arrays.
 */
using System;
using System.Text;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// SP509v13カメラ制御データクラスの定義
    /// </summary>
    public class CameraControlSp509v13 : CameraControlBase
	{
        #region パブリック オーバーライドメソッド
        /// <summary>
        /// 設定用ファイルのダウンロード
        /// </summary>
        /// <param name="ipAddr">カメラのIP</param>
        /// <param name="strWinSavePath">パソコン上の保存先フォルダパス</param>
        /// <returns></returns>
        public override int DownloadSetupFile(System.Net.IPAddress ipAddr
                                                ,string strWinSavePath
                                        )
        {
            // Without an explicit name, the inherited CurSetupFileName is used as the file name to
            // save under.
            return DownloadSetupFile_Multi(ipAddr, strWinSavePath, this.CurSetupFileName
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
                                                ,string strWinSaveFileName
                                        )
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
            int nRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            bool result = true;
            DateTime dtStart = DateTime.Now;

            try
            {
                WebResult webReplay = null;

                ProtocolHttp httpCtrl = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);

                // Changing this limit changes how many counter values read a block before the
                // in-progress flag drops to false.
                if (this.m_GetCamEvrProcCnt < 2)
                {
                    string strEEPROMParam = null;
                    string strSize = null;

                    this.m_GetCamEvrProcFlg = true;

                    // (1) 付加情報設定のCGIで異なるパラメータをResProtocol.xmlから取得
                    PropCameraSP509v13 propCamera = new PropCameraSP509v13();
                    // A false result aborts with a code built from 5007 and the counter value, so
                    // the failing block can be told from the code.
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

                    webReplay =
                        httpCtrl.HttpGet(strCgiParam, StdProtocolCommon.ResponseTypes.ResponseString);
                    if (!httpCtrl.IsSuccess(webReplay.StatusCode))
                    {
                        // A non-success HTTP status is passed as the second argument of the error
                        // code.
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
                    // Skips the 12-character marker plus four more characters; for var sAddress =
                    // "01A0" the value starts 16 characters after the marker's first character.
                    int iLength = 15 + iStart + 1;
                    // Length of the value up to the next double quote, 4 for the example above.
                    int iStop = strCamData.IndexOf("\"", iLength) - iLength;
                    // Parsed as hex through Int16 and then cast, so FFFF comes out as 65535; text
                    // that is not hex throws and ends in the general catch.
                    UInt16 iresult = (UInt16)Int16.Parse((strCamData.Substring(iLength, iStop)), System.Globalization.NumberStyles.AllowHexSpecifier);

                    byte[] iConvert = BitConverter.GetBytes(iresult);
                    // ネットワークバイトオーダーに変更
                    byte[] address = new byte[iConvert.Length];
                    for (i = 0; i < (int)address.Length; i++)
                    {
                        // Reverses the bytes from BitConverter; on a little-endian host 0x01A0
                        // becomes {0x01, 0xA0}, high byte first.
                        address[i] = iConvert[iConvert.Length - i - 1];
                    }
                    addData = address;

                    // sizeの取得
                    iStart = strCamData.IndexOf("var sSize", iStart + 1);
                    // The size marker is searched after the address marker's position, so the
                    // reply must list sAddress before sSize; the 9-character marker plus four
                    // characters leads to the value.
                    iLength = 12 + iStart + 1;
                    iStop = strCamData.IndexOf("\"", iLength) - iLength;
                    iresult = (UInt16)Int16.Parse((strCamData.Substring(iLength, iStop)), System.Globalization.NumberStyles.AllowHexSpecifier);

                    // Unlike the address, the size keeps host byte order, e.g. 0x0010 becomes
                    // {0x10, 0x00} on a little-endian host.
                    iConvert = BitConverter.GetBytes(iresult);
                    sizeData = iConvert;

                    // resultの取得
                    iStart = strCamData.IndexOf("var sData", iStart + 1);
                    // Searching from the size position means sData must follow sSize; iStart is
                    // moved past the marker and four more characters to the first value character.
                    iStart = 12 + iStart + 1;
                    int iResultLength = strCamData.IndexOf("\"", iStart) - iStart;
                    string sResult = strCamData.Substring(iStart, iResultLength);
                    int iByteCount = Enc.GetByteCount(sResult);
                    byte[] byreult = new byte[iByteCount];
                    // The data is the raw text between the quotes encoded as UTF-8, not decoded
                    // from hex; the array allocated just before is replaced by this one.
                    byreult = Enc.GetBytes(sResult);
                    resData = byreult;

                    // EEPROM番号の取得
                    iresult = UInt16.Parse(string.Format("{0}", m_GetCamEvrProcCnt, System.Globalization.NumberStyles.AllowHexSpecifier));
                    iConvert = BitConverter.GetBytes(iresult);
                    // The block number is the counter as two host-order bytes, e.g. counter 1
                    // gives {0x01, 0x00} on a little-endian host.
                    numData = iConvert;

                    nRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                }
                else
                {
                    // This branch leaves all four ref arrays exactly as the caller passed them.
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
                // Any other exception, for instance Parse failing on non-hex text, becomes the
                // code built from 5007 and 5002.
                nRetCode = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            finally
            {
                string strResult = "NG";

                // result is always true, so this just tests for a success code; the timing line
                // goes through Debug.WriteLine and appears only in builds with DEBUG defined.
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
        #endregion
    }
}
