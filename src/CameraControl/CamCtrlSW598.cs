/*
 * Reads and writes the settings of one camera model over HTTP CGI requests, as a subclass of
 * CameraControlBase. Setup downloads and the upload of additional setting data 1 are wrapped
 * between a cam_evr write that turns the EEPROM high-address access flag on and one that turns it
 * off. When a step after the on-write reports failure, an off-write is still sent before
 * returning. Setdata1ParamToUpload turns setup text made of KEY,"value" lines into parallel lists
 * of CGI paths and parameter strings, using static pairs of key and parameter-name tables.
 * GetCamEvr reads one camera data entry per call, chosen by the base-class counter
 * m_GetCamEvrProcCnt, and decodes the address, size and data from script variables in the
 * response. Each operation returns a combined DeviceCtrl code, logs exceptions, and writes its
 * elapsed time and OK or NG to the debug output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Windows.Forms;
using System.Diagnostics;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcDocument;
    
namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    public class CamCtrlSW598 : CameraControlBase
    {
        /// <summary>
        /// Setup keys and CGI parameter names are kept as pairs of parallel arrays. The key at a
        /// given row of a key table is sent under the name at the same row of its PARAM table, so
        /// both arrays of a pair must keep the same length and order. For example, OSDPOSI goes out
        /// as display_place.
        /// </summary>
        static private string[] SET_BASIC_396_TBL;//基本情報の指定内容反映（指定文字TBL）　　::カメラのセットアップファイル(*.dat)
        static private string[] SET_BASIC_PARAM_396_TBL;//基本情報の指定内容反映（CGIパラメータTBL）
        #region CGI定義テーブルV3.96_PC用=====================
        static private string[] SET_CAMFUNC_396_TBL;//機能ポジション機能選択情報の指定内容反映（指定文字TBL）
        static private string[] SET_CAMFUNC_PARAM_396_TBL;//機能ポジション機能選択情報の指定内容反映（CGIパラメータTBL）  
        static private string[] IMAGE_ADJUST_355_TBL;//画質設定/カメラ動作設定の指定内容反映（指定文字TBL）
        static private string[] IMAGE_ADJUST_PARAM_355_TBL;//画質設定/カメラ動作設定の指定内容反映（CGIパラメータTBL）
        private static string[] IMAGE_ADJUST_355_TBL2;//マスキングエリア情報の指定内容反映（指定文字TBL）
        private static string[] IMAGE_ADJUST_PARAM_355_TBL2;//マスキングエリア情報の指定内容反映（CGIパラメータTBL）
        static private string[] VMDAREA_396_TBL;//侵入検知エリアの指定内容反映（指定文字TBL）
        static private string[] VMDAREA_PARAM_396_TBL;//侵入検知エリアの指定内容反映（CGIパラメータTBL）
        #endregion

        protected string m_SetupFolerName;
        protected string m_NewSetupFileName;

        /// <summary>
        /// Fills every table once, before the class is first used. The pairs hold 5 basic, 9
        /// function-position, 19 image-adjust, 1 masking-area and 30 intrusion-detection entries,
        /// and each key table has the same count as its parameter table.
        /// </summary>
        static CamCtrlSW598()
        {
            SET_BASIC_396_TBL = new string[] {
                "OSDPOSI", "OSDSIZE", "OSDNAMEDISP", "OSDNAME", "BRIGHTNESSDISP" };
            SET_BASIC_PARAM_396_TBL = new string[] {
                "display_place", "display_size", "camid_display", "camid", "bright_disp" };

            SET_CAMFUNC_396_TBL = new string[] {
                "PREHOME", "PREAUTO", "PRESELF", "PREIMHOLD", "UPSIDEDOWN",
                "ZOOM", "PTZDPMODE", "DIRECTION", "PTZTILT" };
            SET_CAMFUNC_PARAM_396_TBL = new string[] {
                "hp", "atmode", "selfreturn", "imghold", "upsidedown",
                "elzoom", "ptz_display", "area_title_mode", "tlimit" };

            // The comma in "BW," is part of the search text. Setdata1ParamToUpload accepts it only
            // at the start of a line, so it cannot match the longer keys BWLEVEL and BWTIME, which
            // begin with the same two letters.
            IMAGE_ADJUST_355_TBL = new string[] {
                "WHITEBAL", "APERTURE", "SENSITIVITY", "BLC", "ALCELC",
                "MEGASD", "SHUTTER", "AGC", "DNR", "CHROMA",
                "PEDESTAL", "BW,", "BWLEVEL", "BWTIME", "DARKCOMP",
                "RVOL", "BVOL", "FACESD", "STABILIZER" };
            IMAGE_ADJUST_PARAM_355_TBL = new string[] {
                "whitebalance", "sharpness", "slowshutter", "blc", "alc_elc",
                "sd", "shutter", "agc", "dnr", "chroma",
                "pedestal", "black_white", "black_white_level", "black_white_time", "dark_revise",
                "rvol", "bvol", "sd_face", "stabilizer" };

            // The single parameter name already carries mask=set&. The finished parameter
            // therefore reads mask=set&maskarea= followed by 12 hex characters.
            IMAGE_ADJUST_355_TBL2 = new string[] { "CGI_IMAGE_ADJUST_MASKAREA" };
            IMAGE_ADJUST_PARAM_355_TBL2 = new string[] { "mask=set&maskarea" };

            VMDAREA_396_TBL = new string[] {
                "VMDULX1", "VMDULY1", "VMDBRX1", "VMDBRY1",
                "VMDULX2", "VMDULY2", "VMDBRX2", "VMDBRY2",
                "VMDULX3", "VMDULY3", "VMDBRX3", "VMDBRY3",
                "VMDULX4", "VMDULY4", "VMDBRX4", "VMDBRY4",
                "VMDAREA", "VMDAREA2", "VMDAREA3", "VMDAREA4",
                "PRENO",
                "VMDSTATUS1", "VMDSTATUS2", "VMDSTATUS3", "VMDSTATUS4",
                "VMDSENSE", "VMDSENSE2", "VMDSENSE3", "VMDSENSE4",
                "VMDLIGHTC" };
            // The PRENO row maps to the complete pair preno=0 rather than to a bare name, because
            // Setdata1ParamToUpload adds it as is without reading a value from the setup text.
            VMDAREA_PARAM_396_TBL = new string[] {
                "area1_ulx", "area1_uly", "area1_brx", "area1_bry",
                "area2_ulx", "area2_uly", "area2_brx", "area2_bry",
                "area3_ulx", "area3_uly", "area3_brx", "area3_bry",
                "area4_ulx", "area4_uly", "area4_brx", "area4_bry",
                "area1_th", "area2_th", "area3_th", "area4_th",
                "preno=0",
                "area1_state", "area2_state", "area3_state", "area4_state",
                "area_sens", "area_sens2", "area_sens3", "area_sens4",
                "suspend_ld" };
        }

        /// <summary>
        /// Returns the same constant on every call.
        /// </summary>
        public override int ModelNo
        {
            get { return 119; }
        }

        /// 現在書換え中のカメラのセットアップファイル名称
        public string CurSetupFileName
        {
            // Backed by m_CurSetupFileName from the base class. The two-argument DownloadSetupFile
            // downloads the file under this name.
            get { return m_CurSetupFileName; }
        }

        /// PC側のセットアップファイル格納場所
        public string SetupFolerName
        {
            // Returns C:\ as set by the constructor; nothing shown in this class changes it
            // afterwards.
            get { return m_SetupFolerName; }
        }

        /// カメラの最新セットアップファイル名称
        public string NewSetupFileName
        {
            get { return m_NewSetupFileName; }
        }

        /// <summary>
        /// Sets the fixed download file name and the local folder. If anything in the body throws,
        /// the base object is disposed with Dispose(true) before the exception propagates to the
        /// caller.
        /// </summary>
        public CamCtrlSW598()
            : base() 
        {
            try 
            {
                //最新セットアップファイルのDLのファイル名を代入
                this.m_NewSetupFileName = "iprosetup.dat";
                //PC側のセットアップファイル格納場所を設定
                this.m_SetupFolerName = @"C:\";
            }
            catch { base.Dispose(true); throw; }
        }

        /// <summary>
        /// セットアップファイルのダウンロード(構成情報の取得)
        /// </summary>
        /// <param name="ipAddr">IPv4Address</param>
        /// <param name="strWinSavePath">セットアップファイル格納パス</param>
        /// <returns>概略(3桁) + 詳細(5桁)</returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            // Order matters: the flag is turned on first, the file is read with the two-byte
            // variant of DownloadSetupFile_Multi, and the flag is turned off last. A failed
            // on-write returns at once, before any download request is sent.
            int iRet;
            // EEPROM HiアドレスアクセスフラグをOnにする。
            iRet = CamEvr_HiOn(ipAddr);
            if (!DeviceCtrl.IsSuccess(iRet))
            {
                return iRet;
            }
            // DL対象のセットアップファイル名指定
            string strSetupFileName = m_CurSetupFileName;
            iRet = DownloadSetupFile_Multi(ipAddr, strWinSavePath, strSetupFileName, false, 2);
            //２バイト通信版をコールし、cam_evrへのアドレス書き込み、カメラ情報構造体の要求処理を実行
            if (!DeviceCtrl.IsSuccess(iRet))
            {
                // The download failed while the flag was on, so an off-write is sent first. Its
                // result is discarded, so the caller receives the download's error code.
                CamEvr_HiOff(ipAddr);
                return iRet;
            }
            // EEPROM HiアドレスアクセスフラグをOffにする。
            iRet = CamEvr_HiOff(ipAddr);

            if (!DeviceCtrl.IsSuccess(iRet))
            {
                // The first off-write failed, so one more off-write is sent. Its result is
                // discarded and the first failure code is returned.
                CamEvr_HiOff(ipAddr);
                return iRet;
            }     
            return(iRet);
        }

        /// <summary>
        /// セットアップファイルのダウンロード(構成情報の取得)
        /// </summary>
        /// <param name="ipAddr">IPv4Address</param>
        /// <param name="strWinSavePath">セットアップファイル格納パス</param>
        /// <param name="strWinSaveFileName">保存するファイル名称</param>
        /// <returns>概略(3桁) + 詳細(5桁)</returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            int iRet;
            // EEPROM HiアドレスアクセスフラグをOnにする。
            iRet = CamEvr_HiOn(ipAddr);
            if (!DeviceCtrl.IsSuccess(iRet))
            {
                return iRet;
            }

            //２バイト通信版をコールし、カメラ情報構造体の要求処理を実行
            iRet = DownloadSetupFile_Multi(ipAddr, strWinSavePath, strWinSaveFileName, false, 2);

            if (!DeviceCtrl.IsSuccess(iRet))
            {
                CamEvr_HiOff(ipAddr);
                return iRet;
            }
            // EEPROM HiアドレスアクセスフラグをOffにする。
            iRet = CamEvr_HiOff(ipAddr);

            if (!DeviceCtrl.IsSuccess(iRet))
            {
                CamEvr_HiOff(ipAddr);
                return iRet;
            }     
            return (iRet);
        }

        /// <summary>
        /// 付加情報設定1のアップロード
        /// </summary>
        /// <param name="ipAddr">IPv4Address</param>
        /// <param name="strSetData">付加情報設定1</param>
        /// <returns>概略(3桁) + 詳細(5桁)</returns>
        public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
        {
            // iRet starts at 0, and every path through the try and catch blocks overwrites it
            // before the finally block reads it.
            int iRet = UInt16.MinValue;
            // upFlag never changes, so the log says OK exactly when iRet is a success code.
            bool upFlag = true;
            string result;
            
            DateTime start = DateTime.Now;
            try
            {

                // The steps run as flag on, base upload, flag off. Each failure is thrown as an
                // AdminConsoleException that carries its code, so a single catch turns it into the
                // return value.
                iRet = CamEvr_HiOn(ipAddr);
                if (!DeviceCtrl.IsSuccess(iRet))
                {
                    throw new AdminConsoleException(iRet);
                }

                iRet = base.UploadSetdata1(ipAddr, strSetData);
                if (!DeviceCtrl.IsSuccess(iRet))
                {
                    // The base upload failed after the flag went on, so an off-write is sent
                    // before throwing. Its own result is discarded, and the upload's code is
                    // thrown.
                    CamEvr_HiOff(ipAddr);
                    throw new AdminConsoleException(iRet);
                }

                // EEPROM HiアドレスアクセスフラグをOffにする。
                iRet = CamEvr_HiOff(ipAddr);
                if (!DeviceCtrl.IsSuccess(iRet))
                {
                    throw new AdminConsoleException(iRet);
                }

            }
            catch (AdminConsoleException ex) 
            {
                // Codes thrown above are already in the combined format, so they are returned
                // unchanged.
                WriteAppLog(ex);
                iRet = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                // Any exception other than AdminConsoleException is reported with the fixed code
                // built from 5006 and 5002.
                iRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                if (DeviceCtrl.IsSuccess(iRet) == upFlag)
                {
                    result = "OK";
                }
                else
                {
                    result = "NG";
                }
                
                // The elapsed time covers the whole sequence, including both flag writes, and is
                // written only to the debug output.
                TimeSpan span = DateTime.Now - start;
                
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}",
                span.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), result));                
            }
            return (iRet);
        }

        /// <summary>
        /// カメラ部データ取得
        /// </summary>
        /// <param name="ipAddr">IPv4Address</param>
        /// <param name="numData">カメラ部情報ID</param>
        /// <param name="addData">カメラ部情報データ先頭アドレス</param>
        /// <param name="sizeData">カメラ部情報データサイズ</param>
        /// <param name="resData">カメラ部情報データ</param>
        /// <returns>概略(3桁) + 詳細(5桁)</returns>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            // Each call reads one entry. m_GetCamEvrProcCnt selects an address and size through
            // PropCameraSW598, cam_evr is queried in read mode, and the address, size and data are
            // taken out of the response text into the ref arrays. While the counter is below
            // 0x216, m_GetCamEvrProcFlg is set true before the lookup.
            int iRet = 0;
            string result = "NG";
            
            DateTime start = DateTime.Now;
            
            try
            {
                string strHttpAddr = null;
                string strHttpAddr_SIZE = null;
                WebResult res = null;

                ProtocolHttp ph = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);

                //m_GetCamEvrProcCntに対応するカメラ部情報アドレステーブルのアドレス、サイズを取得してHTTPIFで読み出す

                if (m_GetCamEvrProcCnt < 0x216)
                {
                    //カメラ部データ取得処理の完了フラグをTrueに
                    m_GetCamEvrProcFlg = true;

                    // A new PropCameraSW598 is created on every call only to look up the address
                    // and size strings for the current counter. A false result becomes the code
                    // built from 5007 with the counter value as the detail part.
                    PropCameraSW598 property = new PropCameraSW598();
                    if (!property.CamEvrAddrSizeGet(m_GetCamEvrProcCnt, ref strHttpAddr, ref strHttpAddr_SIZE))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, m_GetCamEvrProcCnt));
                    }

                    string strCGI;

                    strCGI = string.Format("/cgi-bin/cam_evr?mode=re&add={0}&size={1}", strHttpAddr, strHttpAddr_SIZE);
                    // The String response type makes ResponseString hold the script text that is
                    // parsed below.
                    res = ph.HttpGet(strCGI, StdProtocolCommon.ResponseTypes.String);

                    // A non-success HTTP status is thrown with the status code as the detail part,
                    // so the returned code shows which status the camera answered with.
                    if (!ph.IsSuccess(res.StatusCode))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, res.StatusCode));
                    }
                    string[] items;
                    int i = 0;
                    int index;
                    int valueIndex;
                    int length;
                    int hex;
                    string HexStr;
                    byte[] bdat;
                    Encoding enc = Encoding.UTF8;

                    //アドレス
                    string strResponse = null;
                    if (ph.IsSuccess(res.StatusCode))
                    {
                        strResponse = string.Copy(res.ResponseString);
                    }
                    index = 0;
                    
                    //アドレス取得処理
                    index = strResponse.IndexOf("var sAddress", 0);
                    // The response is script text. Adding 16 moves past the 12 characters of var
                    // sAddress and four more, which for the form var sAddress = "1A2B" lands on
                    // the first hex digit. The value then runs up to the next double quote.
                    valueIndex = index + 16;
                    length = strResponse.IndexOf('"', valueIndex) - valueIndex;
                    // The value is parsed as hexadecimal into a 16-bit value. Up to four hex
                    // digits fit, and FFFF parses as -1 with the same bits. A longer value throws
                    // an overflow, which the general catch reports with the code built from 5007
                    // and 5002.
                    hex = Int16.Parse(strResponse.Substring(valueIndex, length), System.Globalization.NumberStyles.AllowHexSpecifier);
                    bdat = BitConverter.GetBytes((short)hex);
                    // The bytes from BitConverter are copied in reverse order, so on a
                    // little-endian machine addData holds the high byte first: 1A2B becomes {
                    // 0x1A, 0x2B }. The round trip through decimal strings and byte.Parse leaves
                    // the values unchanged.
                    items = new string[bdat.Length];
                    for (i = 0; i < items.Length; i++)
                    {
                        items[i] = bdat[bdat.Length - i-1].ToString();
                    }
                    addData =  new byte[items.Length];
                    for (i = 0; i < items.Length; i++)
                    {
                    addData[i] = byte.Parse(items[i]);
                    }

                    //サイズ            
                    index = strResponse.IndexOf("var sSize", index + 1);
                    valueIndex = index + 13;
                    length = strResponse.IndexOf('"', valueIndex) - valueIndex;
                    hex = Int16.Parse(strResponse.Substring(valueIndex, length), System.Globalization.NumberStyles.AllowHexSpecifier);
                    bdat = BitConverter.GetBytes((short)hex);
                    // Unlike addData, sizeData keeps BitConverter order, so on a little-endian
                    // machine 0010 becomes { 0x10, 0x00 }.
                    sizeData = bdat;

                    //データ
                    index = strResponse.IndexOf("var sData", index + 1);
                    index = index + 13;
                    length = strResponse.IndexOf('"', index) - index;
                    HexStr = strResponse.Substring(index, length);
                    byte[] data = new byte[enc.GetByteCount(HexStr)];
                    data = enc.GetBytes(HexStr);
                    resData = data;
                    
                    //numData 決め打ちで 1を入れる 
                    items = new string[] { "1" };
                    // String.Format receives the string array itself as its argument list, so {0}
                    // is the string 1. Because a string ignores the x2 format, the result is 1,
                    // which parses to 1, and numData becomes the two bytes of the 16-bit value 1
                    // in BitConverter order.
                    hex = Int16.Parse(String.Format("{0:x2}", items), System.Globalization.NumberStyles.AllowHexSpecifier);
                    bdat = BitConverter.GetBytes((short)hex);
                    numData = bdat;
                                       
                    iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);    
                }
                else
                {
                    //カメラ部データ取得処理の完了フラグをFalseに
                    m_GetCamEvrProcFlg = false;
                    // The counter is at or past 0x216, so no request is sent. With the completion
                    // flag cleared just above, success is returned, so reaching the end of the
                    // table is not reported as an error.
                    iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                    // Returning from inside the try block still runs the finally block, so this
                    // path is also timed and logged as OK.
                    return(iRet);
                }
            }

            catch (AdminConsoleException ex)
            {
                WriteAppLog(ex);
                
                iRet = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                
                // Any other failure while parsing is reported with the fixed code built from 5007
                // and 5002. For example, a marker missing from the response gives Substring
                // invalid bounds.
                iRet = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            finally
            {
                
                if (DeviceCtrl.IsSuccess(iRet))
                {
                    result = "OK";
   }
                                
                TimeSpan span = DateTime.Now - start;
                Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}",
                span.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), result));
            }
            return (iRet);
        }
        #region CGIパラメータ送信　　　　　　　　　　
        /// <summary>
        /// 付加情報設定1パラメータ設定処置（CGIをCALLするパラメータを作成）
        /// </summary>
        /// <param name="strSetData">付加情報設定1</param>
        /// <param name="iCGIhttpMethod">HTTPメソッド</param>
        /// <param name="strCGIName">CGI名称</param>
        /// <param name="strCGIParm">CGIパラメータ</param>
        /// <returns>概略(3桁) + 詳細(5桁)</returns>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            // Builds CGI requests in a fixed order: set_basic, set_camfunc, then get_camdetail
            // followed by two identical image_adjust calls for the image settings, the same three
            // for the mask area, and finally set_vmdarea. A group is added only when at least one
            // of its parameters was collected. The three output lists stay parallel, so entry i of
            // each describes request i.
            int iRet = 0;
            bool rnFlag = true;
            string result;
            
            DateTime start = DateTime.Now;
            
            try
            {

                int posIndex = 0;
                int index = 0;
                int length = 0;
                string strValue = "";

                // lstCGIParms collects name=value pairs for one request at a time. It is cleared
                // after each group is queued, so every group starts empty.
                List<string> lstCGIParms = new List<string>();
                List<int> httpmethod = new List<int>();
                List<string> cgiName = new List<string>();
                List<string> cgiParam = new List<string>();
                int cgiCount = 0;

                //OSD名称
                string strOSDName = null;

                #region 基本情報の指定内容反映 ::CGIパラメータの取得
                #region マスタ情報の取得(指定文字TBL)
                // For each basic key, the first occurrence of that text anywhere in strSetData is
                // used. Keys absent from the text are left out of the request.
                for (int row = 0; row < SET_BASIC_396_TBL.Length; row++)
                {
                    posIndex = index = 0;
                    index = length = 0;
                    strValue = null;

                    posIndex = strSetData.IndexOf(SET_BASIC_396_TBL[row], 0);//[posIndex]:マスタ情報値を返す。

                    if (posIndex >= 0)
                    {
                        // The value runs from two characters after the key to two characters
                        // before the next line feed. For the line OSDPOSI,"1" ending in CR LF this
                        // gives 1. If no line feed follows, the value runs up to the next double
                        // quote instead.
                        index = posIndex + SET_BASIC_396_TBL[row].Length + 2;
                        length = strSetData.IndexOf("\n", index) - index - 2;
                        if (length < 0)
                        {
                            length = strSetData.IndexOf("\"", index) - index;
                        }
                        strValue = strSetData.Substring(index, length);

                        // An OSD name that is empty or made only of spaces is replaced by sixteen
                        // plus signs before sending. Any other name keeps its original spacing,
                        // because only the copy in strOSDName is trimmed.
                        if (SET_BASIC_396_TBL[row] == "OSDNAME")
                        {
                            strOSDName = strValue.Trim();
                            if (string.IsNullOrEmpty(strOSDName))
                            {   // 空白のみ 
                                strValue = "++++++++++++++++";
                            }
                        }
                        lstCGIParms.Add(string.Format("{0}={1}", SET_BASIC_PARAM_396_TBL[row], strValue));
                    }
                }

                // set_basic is queued only if at least one basic key was found. CombainCGIParms
                // merges the collected pairs into a single parameter string for it.
                if (lstCGIParms.Count > 0)
                {
                    cgiCount++;
                    httpmethod.Add(1);
                    cgiName.Add(string.Format("/cgi-bin/set_basic"));
                    cgiParam.Add(CombainCGIParms(lstCGIParms));
                    lstCGIParms.Clear();
                }
                #endregion
                #endregion

                #region 機能ポジション機能選択情報の指定内容反映::CGIパラメータの取得
                // Function-position keys follow the same extraction rule as the basic keys, with
                // no special values, and their pairs go to set_camfunc.
                for (int row = 0; row < SET_CAMFUNC_396_TBL.Length; row++)
                {
                    posIndex = index = 0;
                    index = length = 0;
                    strValue = null;

                    posIndex = strSetData.IndexOf(SET_CAMFUNC_396_TBL[row], 0);

                    if (posIndex >= 0)
                    {
                        index = posIndex + SET_CAMFUNC_396_TBL[row].Length + 2;
                        length = strSetData.IndexOf("\n", index) - index - 2;
                        if (length < 0)
                        {
                            length = strSetData.IndexOf("\"", index) - index;
                        }
                        strValue = strSetData.Substring(index, length);

                        lstCGIParms.Add(string.Format("{0}={1}", SET_CAMFUNC_PARAM_396_TBL[row], strValue));
                    }
                }

                if (lstCGIParms.Count > 0)
                {
                    cgiCount++;
                    httpmethod.Add(1);
                    cgiName.Add(string.Format("/cgi-bin/set_camfunc"));
                    cgiParam.Add(CombainCGIParms(lstCGIParms));
                    lstCGIParms.Clear();
                }
                #endregion

                #region 画質設定/カメラ動作設定の指定内容反映::CGIパラメータの取得

                for (int row = 0; row < IMAGE_ADJUST_355_TBL.Length; row++)
                {
                    posIndex = index = 0;
                    index = length = 0;
                    strValue = null;

                    #region カメラ情報の取得(指定文字TBL内容と比較しない要素).
                    //カメラ情報の取得(指定文字TBL内容と比較しない要素).
                    if (IMAGE_ADJUST_355_TBL[row] == "BW,")
                    {
                        // Scans each occurrence of BW, and takes the first one found at the start
                        // of the text or right after a line feed. The key already includes the
                        // comma, so only the opening quote is skipped next: for BW,"2" followed by
                        // CR LF the value is 2.
                        while (true)
                        {
                            if (posIndex > strSetData.Length) break;
                            posIndex = strSetData.IndexOf(IMAGE_ADJUST_355_TBL[row], posIndex);
                            if (posIndex < 0) break;
                            
                            // 行頭の"BW,"のみを対象とする
                            string bwflg = (posIndex == 0) ? "\n" : strSetData.Substring(posIndex-1, 1);
                            if (bwflg == "\n")
                            {
                                index = posIndex + IMAGE_ADJUST_355_TBL[row].Length + 1;//検索位置の算出。
                                length = strSetData.IndexOf("\n", index) - index - 2;//カメラ性能（4桁⇒ 引数[False時]値に対応）の桁数算出。
                                if (length < 0)
                                {
                                    length = strSetData.IndexOf("\"", index) - index;//カメラ性能（4桁⇒ 引数[False時]値に対応）の桁数算出。
                                }
                                strValue = strSetData.Substring(index, length);//カメラ性能（4桁）の値

                                lstCGIParms.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL[row], strValue));//CGIパラメータとして処理内容を格納。
                                break;
                            }
                            // Moving one character past a rejected match keeps the search going
                            // forward until no later match exists.
                            posIndex++;
                        }
                    }
                    else
                    {
                        #region カメラ性能：Sensitivity以外のの取得   
                        // All other image keys use the common first-occurrence rule and skip two
                        // characters, the comma and the opening quote.
                        posIndex = strSetData.IndexOf(IMAGE_ADJUST_355_TBL[row], 0);//検索　※指定文字TBLから該当項目の検索。[posIndex]:マスタ情報値を返す。

                        if (posIndex >= 0)
                        {
                            index = posIndex + IMAGE_ADJUST_355_TBL[row].Length + 2;//検索位置の算出。
                            length = strSetData.IndexOf("\n", index) - index - 2;//カメラ性能（4桁⇒ 引数[False時]値に対応）の桁数算出。
                            if (length < 0)
                            {
                                length = strSetData.IndexOf("\"", index) - index;//カメラ性能（4桁⇒ 引数[False時]値に対応）の桁数算出。
                            }
                            strValue = strSetData.Substring(index, length);//カメラ性能（4桁）の値

                            lstCGIParms.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL[row], strValue));//CGIパラメータとして処理内容を格納。
                        }
                    }
                        #endregion

                    #endregion

                }

                // When any image setting was found, three requests are queued: get_camdetail with
                // picture=detail, then image_adjust twice with the same parameter string.
                if (lstCGIParms.Count > 0)
                {
                    cgiCount++;
                    httpmethod.Add(1);
                    cgiName.Add(string.Format("/cgi-bin/get_camdetail"));
                    cgiParam.Add(string.Format("picture=detail"));

                    cgiCount++;
                    httpmethod.Add(1);
                    cgiName.Add(string.Format("/cgi-bin/image_adjust"));
                    cgiParam.Add(CombainCGIParms(lstCGIParms));

                    cgiCount++;
                    httpmethod.Add(1);
                    cgiName.Add(string.Format("/cgi-bin/image_adjust"));
                    cgiParam.Add(CombainCGIParms(lstCGIParms));

                    lstCGIParms.Clear();
                }
                #endregion
                #region マスキングエリア情報の取得(指定文字TBL内容と比較しない要素).

                for (int row = 0; row < IMAGE_ADJUST_355_TBL2.Length; row++)
                {
                    posIndex = index = 0;
                    index = length = 0;
                    strValue = null;

                    #region カメラ情報の取得(指定文字TBL内容と比較しない
                    if (IMAGE_ADJUST_355_TBL2[row] == "CGI_IMAGE_ADJUST_MASKAREA")
                    {
                        posIndex = strSetData.IndexOf(IMAGE_ADJUST_355_TBL2[row], 0);//検索　※指定文字TBLから該当項目の検索。[posIndex]:マスタ情報値を返す。
                        if (posIndex >= 0)
                        {
                            index = posIndex + IMAGE_ADJUST_355_TBL2[row].Length + 2;//検索位置の算出。
                            length = strSetData.IndexOf("\n", index) - index - 2;//カメラ性能（4桁⇒ 引数[False時]値に対応）の桁数算出。
                            if (length < 0)
                            {
                                length = strSetData.IndexOf("\"", index) - index;//カメラ性能（4桁⇒ 引数[False時]値に対応）の桁数算出。
                            }

                            // The mask value is expected to be exactly 48 characters long; any
                            // other length sends twelve zeros instead.
                            string hexData = strSetData.Substring(index, length);

                            StringBuilder hexDataString = new StringBuilder();
                            if (hexData.Length == 48)
                            {
                                int hexBit;
                                int byteTableIdx;

                                // Packs each run of 8 characters into one byte, most significant
                                // first. A digit d at position k adds d shifted left by 7 minus k,
                                // and a non-digit adds nothing. For 10000001 the byte is 0x81,
                                // written as 81; 48 characters give 6 bytes, or 12 hex characters,
                                // the same length as the zero fallback.
                                for (int j = 0; j < hexData.Length;)
                                {
                                    byteTableIdx = 0;
                                    hexBit = 7;
                                    for (int k = 0; k < 8; k++)
                                    {
                                        string seq = hexData.Substring(k+j, 1);
                                        int iRep;
                                        //数値以外（XやYといった値）のビットは0として扱う
                                        if (Int32.TryParse(seq, out iRep))
                                        {
                                            byteTableIdx = (iRep << hexBit) + byteTableIdx;
                                        }
                                        hexBit = hexBit - 1;
                                    }

                                    // j advances by 1 here and by 7 after the append, so each pass
                                    // moves forward exactly one 8-character group.
                                    j = j + 1;

                                    hexDataString.Append(string.Format("{0:x2}", byteTableIdx));

                                    j = j + 7;
                                }
                            }
                            else
                            {
                                hexDataString.Append(string.Format("000000000000"));
                            }

                            string strResultAdd = hexDataString.ToString();
                            // Hex letters are upper-cased before sending, so ff becomes FF.
                            strResultAdd = strResultAdd.ToUpper();

                            lstCGIParms.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL2[row], strResultAdd));//CGIパラメータとして処理内容を格納。
                        }
                    }
                    else
                    {
                        posIndex = strSetData.IndexOf(IMAGE_ADJUST_355_TBL2[row], 0);//検索　※指定文字TBLから該当項目の検索。[posIndex]:マスタ情報値を返す。
                        if (posIndex >= 0)
                        {
                            index = posIndex + IMAGE_ADJUST_355_TBL2[row].Length + 2;//検索位置の算出。
                            length = strSetData.IndexOf("\n", index) - index - 2;//カメラ性能（4桁⇒ 引数[False時]値に対応）の桁数算出。
                            if (length < 0)
                            {
                                length = strSetData.IndexOf("\"", index) - index;//カメラ性能（4桁⇒ 引数[False時]値に対応）の桁数算出。
                            }
                            string strResultAdd = strSetData.Substring(index, length);//カメラ性能（4桁）の値

                            strResultAdd = strResultAdd.ToUpper();
                            lstCGIParms.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL2[row], strResultAdd));//CGIパラメータとして処理内容を格納。
                        }

                    }

                    #endregion
                }
                #region マスキングエリア情報のCGI登録

                // Same three-request sequence as for the image settings, carrying only the mask
                // parameter.
                if (lstCGIParms.Count > 0)
                {
                    cgiCount++;
                    httpmethod.Add(1);
                    cgiName.Add(string.Format("/cgi-bin/get_camdetail"));
                    cgiParam.Add(string.Format("picture=detail"));

                    cgiCount++;
                    httpmethod.Add(1);
                    cgiName.Add(string.Format("/cgi-bin/image_adjust"));
                    cgiParam.Add(CombainCGIParms(lstCGIParms));

                    cgiCount++;
                    httpmethod.Add(1);
                    cgiName.Add(string.Format("/cgi-bin/image_adjust"));
                    cgiParam.Add(CombainCGIParms(lstCGIParms));

                    lstCGIParms.Clear();
                }
                #endregion

                #endregion

                #region 侵入検知エリアの指定内容反映 ::CGIパラメータの取得
                #region マスタ情報の取得(指定文字TBL)
                for (int row = 0; row < VMDAREA_396_TBL.Length; row++)
                {
                    #region 個別情報の取得(PRENO、状態部分は登録固定としておくので、無条件に登録しておく)
                    #region マスター情報の取得

                    if (VMDAREA_396_TBL[row] == "PRENO")
                    {

                        // preno=0 is added on every call without reading the setup text, so this
                        // group is never empty and set_vmdarea is always queued.
                        lstCGIParms.Add(string.Format("{0}", VMDAREA_PARAM_396_TBL[row]));
                    }
                    else
                    {
                        posIndex = index = 0;
                        index = length = 0;
                        strValue = null;

                        posIndex = strSetData.IndexOf(VMDAREA_396_TBL[row], 0);

                        if (posIndex >= 0)
                        {
                            index = posIndex + VMDAREA_396_TBL[row].Length + 2;
                            length = strSetData.IndexOf("\n", index) - index - 2;
                            if (length < 0)
                            {
                                length = strSetData.IndexOf("\"", index) - index;
                            }
                            // A zero length, as for nothing between the quotes, is widened to two
                            // characters. The two characters starting at the value position are
                            // then sent.
                            if (0 == length)
                            {
                                length = 2;
                            }
                            strValue = strSetData.Substring(index, length);

                            lstCGIParms.Add(string.Format("{0}={1}", VMDAREA_PARAM_396_TBL[row], strValue));
                        }

                    }
                    #endregion
                    #endregion
                }

                if (lstCGIParms.Count > 0)
                {
                    cgiCount++;
                    httpmethod.Add(1);
                    cgiName.Add(string.Format("/cgi-bin/set_vmdarea"));
                    cgiParam.Add(CombainCGIParms(lstCGIParms));
                    lstCGIParms.Clear();
                }

                #endregion
                #endregion

                // Because the intrusion-detection group always adds a request, the ref arrays are
                // replaced here with the new lists.
                if (cgiCount > 0)
                {
                    iCGIhttpMethod = httpmethod.ToArray();
                    strCGIName = cgiName.ToArray();
                    strCGIParm = cgiParam.ToArray();
                }

                iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
        }
            catch (AdminConsoleException admEx) //製品ラインアドミンが自分で定義したエラーの場合
            {   
                WriteAppLog(admEx);
                iRet = admEx.ErrorCode;
            }
            catch (Exception ex)
            {   //制御ライン起因、コマンド非受け付け状態等の想定外エラーの場合
                WriteAppLog(ex);
                // An exception during extraction becomes the fixed code built from 5006 and 5002,
                // and the ref arrays are left as passed. For example, a value followed by neither
                // a line feed nor a closing quote gives Substring a negative length.
                iRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                if (DeviceCtrl.IsSuccess(iRet) == rnFlag)
                {
                    result = "OK";
                }
                else
                {
                    result = "NG";
                }
                
                TimeSpan span = DateTime.Now - start;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}",
                span.TotalSeconds, result));

    }
            return (iRet);
        }
        #endregion


        /// <summary>
        /// アップロード要求
        /// </summary>
        /// <param name="ipAddr">IPv4Address</param>
        /// <param name="idataNum">パラメータ件数</param>
        /// <param name="strEEPROM">パラメータ（配列）</param>
        /// <returns>概略(3桁) + 詳細(5桁)</returns>
        protected override int UploadCamEvr2(IPAddress ipAddr, ref int idataNum, ref string[] strEEPROM, ref string[] strByte, ref string[] strCamEvr)
        {
            // Sends nothing and returns success, leaving idataNum and every ref array exactly as
            // the caller passed them.
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
        }


        #region 共通処理

        /// <summary>
        /// EEPROM HiアドレスアクセスフラグをOnにする。
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <returns></returns>
        private int CamEvr_HiOn(IPAddress ipAddr)
        {
            // Writes one byte, 00, to cam_evr address 0E26 in write mode (mode=wm), using the
            // stored admin credentials and port. Only the HTTP status is checked; the response
            // body is not read.
            int iRet = 0;
            String result = "NG";
            
            DateTime start = DateTime.Now;
            try
            {
                WebResult res = null;

                string strPropPassword;
                string strPropUsername;
                int nPropPortNo;
                strPropPassword = m_strAdminPassword;
                strPropUsername = m_strAdminUserName;
                nPropPortNo = m_nHttpPortNo;

                ProtocolHttp ph = new ProtocolHttp(ipAddr, nPropPortNo, strPropUsername, strPropPassword);

                string hexAddr = "0E26";
                string hexData = "00";
                string hexSize;
                string strCGI;

                hexSize = "01";

                // CAMEVRに書き込みを行う。
                strCGI = string.Format("/cgi-bin/cam_evr?mode=wm&add={0}&size={1}&data={2}", hexAddr, hexSize, hexData);
                res = ph.HttpGet(strCGI, StdProtocolCommon.ResponseTypes.String);

                //通信エラーだった場合は処理を抜ける
                if (ph.IsSuccess(res.StatusCode) == false)
                {
                    // A failed HTTP status becomes the code built from 5007 with the status as
                    // detail. Other exceptions become 5007 with 5002, the same codes GetCamEvr
                    // uses.
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, res.StatusCode));
                }
                else
                {
                    iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                }
            }
            catch (AdminConsoleException ex)
            {
                WriteAppLog(ex);
                
                iRet = ex.ErrorCode;
            }
            catch (Exception ex)
            {

                WriteAppLog(ex);
                
                iRet = DeviceCtrl.MakeDllRetCode(5007, 5002);
}
            finally
            {
                
                if (DeviceCtrl.IsSuccess(iRet))
                {
                    result = "OK";
            }
                                
                TimeSpan span = DateTime.Now - start;
                Debug.WriteLine(string.Format("【所要時間】: EEPROM HiアドレスアクセスフラグOn　{0}秒 IPv4Address:{1} 結果:{2}",
                span.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), result));
        }
            return (iRet);
        }


        /// <summary>
        /// EEPROM HiアドレスアクセスフラグをＯｆｆにする。
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <returns></returns>
        private int CamEvr_HiOff(IPAddress ipAddr)
        {
            // Sends the same request as CamEvr_HiOn except that the data byte is 01. The size is
            // taken from the same string, so it is also 01, one byte.
            int iRet = 0;
            String result = "NG";
            
            DateTime start = DateTime.Now;

            try
            {
                WebResult res = null;

                string strPropPassword;
                string strPropUsername;
                int nPropPortNo;
                strPropPassword = m_strAdminPassword;
                strPropUsername = m_strAdminUserName;
                nPropPortNo = m_nHttpPortNo;

                ProtocolHttp ph = new ProtocolHttp(ipAddr, nPropPortNo, strPropUsername, strPropPassword);

                string hexAddr = "0E26";
                string hexData = "01";
                string hexSize;
                string strCGI;

                // CAMEVRに書き込みを行う。
                hexSize = hexData;

                strCGI = string.Format("/cgi-bin/cam_evr?mode=wm&add={0}&size={1}&data={2}", hexAddr, hexSize, hexData);
                res = ph.HttpGet(strCGI, StdProtocolCommon.ResponseTypes.String);

                //通信エラーだった場合は処理を抜ける
                if (ph.IsSuccess(res.StatusCode) == false)
                {
                    // A failed status is reported exactly as in CamEvr_HiOn. Callers that send an
                    // extra off-write after a failure ignore that second result.
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, res.StatusCode));
                }
                else
                {
                    iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                }

            }
            catch (AdminConsoleException ex)
            {
                WriteAppLog(ex);
                
                iRet = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                
                iRet = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            finally
            {
                
                if (DeviceCtrl.IsSuccess(iRet))
                {
                    result = "OK";
            }
                                
                TimeSpan span = DateTime.Now - start;
                Debug.WriteLine(string.Format("【所要時間】: EEPROM HiアドレスアクセスフラグOn　{0}秒 IPv4Address:{1} 結果:{2}",
                span.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), result));
        }
            return (iRet);
        }

        #endregion


    }
}
