/*
 * Controls one camera model by overriding steps of CamCtrlNP502. Settings text is split into CGI
 * requests by Setdata1ParamToUpload and Setdata2ParamToUpload, using key tables paired by index
 * with CGI parameter-name tables, and UploadSetdata1 and UploadSetdata2 then send those requests
 * over HTTP. UploadFTPInfo and GetFTPInfo move a settings file over FTP, opening the FTP port
 * first when the camera reports no FTP access. GetSetdata_Mask and GetCamEvr read data back from
 * CGI pages, and GetCamEvr returns one block per call. The remaining overrides build CGI texts,
 * some after ChangeToMpegH264CGI rewrites the instance's CGI name tables.
 */
using System;
using System.Net;
using System.IO;
using System.Data;
using System.Text;
using System.Globalization;
using Lorvolin.Bus.AdminConsole;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using System.Collections.Generic;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// Each key table (SET_CAMFUNC_395_TBL, SET_BASIC_395_TBL, IMAGE_ADJUST_395_TBL,
    /// IMAGE_ADJUST_395_TBL2, VMDAREA_395_TBL) is matched to its *_PARAM_ table by index, so entry
    /// n of the key table becomes parameter n of the CGI. The pairs hold 9, 7, 18, 1 and 30
    /// entries. Adding, removing or reordering an entry in only one table of a pair shifts every
    /// later mapping. The key strings are searched for as plain text in the settings data, so a key
    /// that also appears inside other text can match there.
    /// </summary>
    public class CamCtrlSW395 : CamCtrlNP502
    {
        #region 機種専用

        #region 設定アップロードCGIパラメータ対照テーブル定義
        /// <summary>
        /// [Setdataコマンド]
        /// カメラコントロール(CGI:set_camfunc)パラメータ対象出力用テーブル(設定ファイル出力依存文字列)
        /// </summary>
        private static string[] SET_CAMFUNC_395_TBL = new string[]
        {
             "PREHOME"             //0:ホームポジションプリセットNo
            ,"PREAUTO"             //1:オートパンプリセットNo
            ,"PRESELF"             //2:セルフ機能プリセットNo
            ,"PREIMHOLD"           //3:映像保持プリセットNo
            ,"ZOOM"                //4:電子ズーム機能
            ,"PTZDPMODE"           //5:画面ディスプレイ
            ,"PTZTILT"             //6:チルト可動範囲
            ,"PTZENDLESS"          //7:水平無限回転機能
            ,"STABILIZER"          //8:手振れ補正機能(設定ファイル上は「ブレ防止機能」)
        };

        /// <summary>
        /// [Setdataコマンド]
        /// カメラコントロール(CGI:set_camfunc)パラメータ対象出力用テーブル(CGI文字列)
        /// </summary>
        private static string[] SET_CAMFUNC_PARAM_395_TBL = new string[]
        {
             "hp"             //0:ホームポジションプリセットNo
            ,"atmode"         //1:オートパンプリセットNo
            ,"selfreturn"     //2:セルフ機能プリセットNo
            ,"imghold"        //3:映像保持プリセットNo
            ,"elzoom"         //4:電子ズーム機能
            ,"ptz_display"    //5:画面ディスプレイ
            ,"tlimit"         //6:チルト可動範囲
            ,"endless"        //7:水平無限回転機能
            ,"stabilizer"     //8:手振れ補正機能(設定ファイル上は「ブレ防止機能」)
        };

        /// <summary>
        /// [Setdataコマンド]
        /// 基本設定(CGI:set_basic)パラメータ対象出力用テーブル(設定ファイル出力依存文字列)
        /// </summary>
        private static string[] SET_BASIC_395_TBL = new string[]
        {
             "TIMEDISP"            //0:時刻表示
            ,"OSDPOSI"             //1:OSD表示位置
            ,"OSDSIZE"             //2:OSDサイズ
            ,"OSDNAMEDISP"         //3:OSD文字列表示
            ,"OSDNAME"             //4:OSD文字列内容（"+"でパディングしない）
            ,"BRIGHTNESSDISP"      //5:明るさ表示
            ,"UPSIDEDOWN"          //6:上下逆転機能
         };

        /// <summary>
        /// [Setdataコマンド]
        /// 基本設定(CGI:set_basic)パラメータ対象出力用テーブル(CGI文字列)
        /// </summary>
        private static string[] SET_BASIC_PARAM_395_TBL = new string[]
        {
             "time_display"       //0:時刻表示
            ,"display_place"      //1:OSD表示位置
            ,"display_size"       //2:OSDサイズ
            ,"camid_display"      //3:OSD文字列表示
            ,"camid"              //4:OSD文字列内容（"+"でパディングしない）
            ,"bright_disp"        //5:明るさ表示
            ,"upsidedown"         //6:上下逆転機能
         };

        /// <summary>
        /// [Setdataコマンド]
        /// 画質調整(CGI:image_adjust)パラメータ対象出力用テーブル(設定ファイル出力依存文字列)
        /// </summary>
        private static string[] IMAGE_ADJUST_395_TBL = new string[]
        {
             "WHITEBAL"            //0:  ホワイトバランス
            ,"APERTURE"            //1:  輪郭補正
            ,"SENSITIVITY"         //2:  スローシャッター
            ,"BLC"                 //3:  バックライト補正
            ,"ALCELC"              //4:  高輝度補正
            ,"MEGASD"              //5:  超解像D&N
            ,"SHUTTER"             //6:  シャッタースピード切替
            ,"AGC"                 //7:  AGC
            ,"DNR"                 //8:  DNR (ノイズリダクション)
            ,"CHROMA"              //9:  色の濃さ調整
            ,"PEDESTAL"            //10: 黒補正
            ,"BW,"                 //11: 白黒切替
            ,"BWLEVEL"             //12: 白黒切替映像レベル
            ,"BWTIME"              //13: 白黒切替黒電復帰時間
            ,"DARKCOMP"            //14: 夜間補正
            ,"RVOL"                //15: 赤の強さ
            ,"BVOL"                //16: 青の強さ
            ,"FACESD"              //17: 顔検出優先D&N
         };

        /// <summary>
        /// [Setdataコマンド]
        /// 画質調整(CGI:image_adjust)パラメータ対象出力用テーブル(CGI文字列)
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_395_TBL = new string[]
        {
             "whitebalance"        // 0: ホワイトバランス
            ,"sharpness"           // 1: 輪郭補正
            ,"slowshutter"         // 2: スローシャッター
            ,"blc"                 // 3: バックライト補正
            ,"alc_elc"             // 4: 高輝度補正
            ,"sd"                  // 5: 超解像D&N
            ,"shutter"             // 6: シャッタースピード切替
            ,"agc"                 // 7: AGC
            ,"dnr"                 // 8: DNR (ノイズリダクション)
            ,"chroma"              // 9: 色の濃さ調整
            ,"pedestal"            //10: 黒補正
            ,"black_white"         //11: 白黒切替
            ,"black_white_level"   //12: 白黒切替映像レベル
            ,"black_white_time"    //13: 白黒切替黒電復帰時間
            ,"dark_revise"         //14: 夜間補正
            ,"rvol"                //15: 赤の強さ
            ,"bvol"                //16: 青の強さ
            ,"sd_face"             //17: 顔検出優先D&N
         };

        /// <summary>
        /// [Setdataコマンド]
        /// 画質調整(CGI:image_adjust)パラメータ対象出力用テーブル(設定ファイル出力依存文字列)
        /// </summary>
        private static string[] IMAGE_ADJUST_395_TBL2 = new string[]
        {
             "CGI_IMAGE_ADJUST_MASKAREA"  //0： マスク値
         };

        /// <summary>
        /// [Setdataコマンド]
        /// 画質調整(CGI:image_adjust)パラメータ対象出力用テーブル(CGI文字列)
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_395_TBL2 = new string[]
        {
             "mask=set&maskarea"         //0: マスク値
         };

        /// <summary>
        /// [Setdataコマンド]
        /// 付加情報設定2(CGI:set_vmdarea)パラメータ対象出力用テーブル(設定ファイル出力依存文字列)
        /// </summary>
        private static string[] VMDAREA_395_TBL = new string[]
        {
             "VMDULX1"   //0:  モニター上のマスク枠左上X1座標位置
            ,"VMDULY1"   //1:  モニター上のマスク枠左上Y1座標位置
            ,"VMDBRX1"   //2:  モニター上のマスク枠右下X1座標位置
            ,"VMDBRY1"   //3:  モニター上のマスク枠右下Y1座標位置
            ,"VMDULX2"   //4:  モニター上のマスク枠左上X2座標位置
            ,"VMDULY2"   //5:  モニター上のマスク枠左上Y2座標位置
            ,"VMDBRX2"   //6:  モニター上のマスク枠右下X2座標位置
            ,"VMDBRY2"   //7:  モニター上のマスク枠右下Y2座標位置
            ,"VMDULX3"   //8:  モニター上のマスク枠左上X3座標位置
            ,"VMDULY3"   //9:  モニター上のマスク枠左上Y3座標位置
            ,"VMDBRX3"   //10: モニター上のマスク枠右下X3座標位置
            ,"VMDBRY3"   //11: モニター上のマスク枠右下Y3座標位置
            ,"VMDULX4"   //12: モニター上のマスク枠左上X4座標位置
            ,"VMDULY4"   //13: モニター上のマスク枠左上Y4座標位置
            ,"VMDBRX4"   //14: モニター上のマスク枠右下X4座標位置
            ,"VMDBRY4"   //15: モニター上のマスク枠右下Y4座標位置
            ,"VMDAREA"   //16: 動作検知を許可するかを設定する．
            ,"VMDAREA2"  //17: 動作検知を許可するかを設定する．
            ,"VMDAREA3"  //18: 動作検知を許可するかを設定する．
            ,"VMDAREA4"  //19: 動作検知を許可するかを設定する．
            ,"PRENO"     //20: プリセットポジション番号
            ,"VMDSTATUS1"//21: 動作検知枠ごとのモータードライブ対象範囲
            ,"VMDSTATUS2"//22: 動作検知枠ごとのモータードライブ対象範囲
            ,"VMDSTATUS3"//23: 動作検知枠ごとのモータードライブ対象範囲
            ,"VMDSTATUS4"//24: 動作検知枠ごとのモータードライブ対象範囲
            ,"VMDSENSE"  //25: 動作検知の検知感度を設定する．
            ,"VMDSENSE2" //26: 動作検知の検知感度を設定する．
            ,"VMDSENSE3" //27: 動作検知の検知感度を設定する．
            ,"VMDSENSE4" //28: 動作検知の検知感度を設定する．
            ,"VMDLIGHTC" //29: 検知枠照明連動
         };

        /// <summary>
        /// [Setdataコマンド]
        /// 付加情報設定2(CGI:set_vmdarea)パラメータ対象出力用テーブル(CGI文字列)
        /// </summary>
        private static string[] VMDAREA_PARAM_395_TBL = new string[]
        {
             "area1_ulx" // 0: モニター上のマスク枠左上X1座標位置
            ,"area1_uly" // 1: モニター上のマスク枠左上Y1座標位置
            ,"area1_brx" // 2: モニター上のマスク枠右下X1座標位置
            ,"area1_bry" // 3: モニター上のマスク枠右下Y1座標位置
            ,"area2_ulx" // 4: モニター上のマスク枠左上X2座標位置
            ,"area2_uly" // 5: モニター上のマスク枠左上Y2座標位置
            ,"area2_brx" // 6: モニター上のマスク枠右下X2座標位置
            ,"area2_bry" // 7: モニター上のマスク枠右下Y2座標位置
            ,"area3_ulx" // 8: モニター上のマスク枠左上X3座標位置
            ,"area3_uly" // 9: モニター上のマスク枠左上Y3座標位置
            ,"area3_brx" //10: モニター上のマスク枠右下X3座標位置
            ,"area3_bry" //11: モニター上のマスク枠右下Y3座標位置
            ,"area4_ulx" //12: モニター上のマスク枠左上X4座標位置
            ,"area4_uly" //13: モニター上のマスク枠左上Y4座標位置
            ,"area4_brx" //14: モニター上のマスク枠右下X4座標位置
            ,"area4_bry" //15: モニター上のマスク枠右下Y4座標位置
            ,"area1_th"  //16: 動作検知を許可するかを設定する．
            ,"area2_th"  //17: 動作検知を許可するかを設定する．
            ,"area3_th"  //18: 動作検知を許可するかを設定する．
            ,"area4_th"  //19: 動作検知を許可するかを設定する．
            ,"preno=0"         //20: プリセットポジション番号
            ,"area1_state"//21: 動作検知枠ごとのモータードライブ対象範囲
            ,"area2_state"//22: 動作検知枠ごとのモータードライブ対象範囲
            ,"area3_state"//23: 動作検知枠ごとのモータードライブ対象範囲
            ,"area4_state"//24: 動作検知枠ごとのモータードライブ対象範囲
            ,"area_sens"  //25: 動作検知の検知感度を設定する．
            ,"area_sens2" //26: 動作検知の検知感度を設定する．
            ,"area_sens3" //27: 動作検知の検知感度を設定する．
            ,"area_sens4" //28: 動作検知の検知感度を設定する．
            ,"suspend_ld" //29: 検知枠照明連動
         };
        #endregion

        #region メンバー変数

        /// <summary>
        /// 設定ファイル読出し時のフォルダ名
        /// </summary>
        protected string m_SetupFolerName;

        /// <summary>
        /// アップロード時のファイル名
        /// </summary>
        protected string m_NewSetupFileName;
        #endregion

        #region プロパティ
        /// <summary>
        /// [所定メンバー] 機種番号
        /// </summary>
        public override int ModelNo
        {
            get { return 57; }
        }

        /// <summary>
        /// [所定メンバー] 設定ファイル読出し時のファイル名
        /// </summary>
        public string CurSetupFileName
        {
            // Exposes the base field m_CurSetupFileName. The first DownloadSetupFile overload uses
            // it as the local file name.
            get { return m_CurSetupFileName; }
        }

        /// <summary>
        /// [所定メンバー] 設定ファイル読出し時のフォルダ名
        /// </summary>
        public string SetupFolerName
        {
            // UploadFTPInfo changes to this directory on the camera's FTP server before it
            // uploads. The constructor sets it and nothing else in this class changes it.
            get { return m_SetupFolerName; }
        }

        /// <summary>
        /// [所定メンバー] アップロード時のファイル名
        /// </summary>
        public string NewSetupFileName
        {
            // UploadFTPInfo uses this one name twice: for the local work file under the data
            // folder and for the remote file it uploads.
            get { return m_NewSetupFileName; }
        }
        #endregion

        #region 機能メンバ
        /// <summary>
        /// [構築]
        /// デフォルトコンストラクタ
        /// </summary>
        public CamCtrlSW395()
        {
            // Only the two field assignments run inside the try. If they throw, the base object is
            // disposed first and the same exception is then rethrown, so the caller receives no
            // half-built instance.
            try
            {
                // Both values are constants. UploadFTPInfo reads them through NewSetupFileName and
                // SetupFolerName.
                m_NewSetupFileName = "sc385setup.dat";
                m_SetupFolerName = "C:\\";

            }
            catch
            {
                base.Dispose(true);           //構築失敗を意味するExceptionをThrowする場合は、Destructorを呼ぶ

                throw;
            }
        }

        #region セットメソッド
        /// <summary>
        /// [所定メソッド] 設定ファイル保存(現在選択中の設定ファイル名保存)
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="strWinSavePath"></param>
        /// <returns></returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            // Uses m_CurSetupFileName as the local name (the name DownloadProperty last saved under, or null before any save).
            string strWinSavedFileName = m_CurSetupFileName;

            return this.DownloadSetupFile_Multi(ipAddr, strWinSavePath, strWinSavedFileName, false);
        }

        /// <summary>
        /// [所定メソッド] 設定ファイル保存(手動設定の設定ファイル名指定)
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="strWinSavePath"></param>
        /// <param name="strWinSaveFileName"></param>
        /// <returns></returns>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            // Both overloads call DownloadSetupFile_Multi with the same final flag. They differ
            // only in where the local file name comes from: the stored current name, or the
            // caller's argument.
            return this.DownloadSetupFile_Multi(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }
        /// <summary>
        /// [所定メソッド] 設定ファイルデータ(カメラ)のアップロード
        /// </summary>
        /// <param name="ipAddr">対象IPアドレス</param>
        /// <param name="strSetData">設定データバッファー</param>
        /// <returns>処理結果状態</returns>
        public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
        {
            #region ローカル変数定義
            // Runs in two phases. Setdata1ParamToUpload first turns the settings text into three
            // parallel arrays (HTTP method, CGI path, parameter string). Each entry is then sent
            // in order over one ProtocolHttp connection. The first failed request ends the method
            // with an upload-failure code, and requests already sent are not undone. Exceptions
            // are logged and turned into codes, so the method returns a code instead of throwing.
            int result = DeviceCtrl.RESULT_OK;          // メソッドの戻り値
            int[] iCGIhttpMethod = null;
            string[] strCGIName = { };
            string[] strCGIParm = { };
            int nIndex;

            string cgiResult;
            WebResult webResult = null;

            AdminConsoleException exceptionOnAdmin = null;
            Exception exceptionOnNet = null;

            DateTime dtStart = DateTime.Now;
            #endregion
            try
            {

                #region 設定ファイルからアップロードするCGI・パラメータを作成
                // If no known key is found, the parser leaves strCGIName and strCGIParm as the
                // empty arrays set above. The loop then runs zero times and the method reports
                // success without sending anything.
                result = this.Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
                if (DeviceCtrl.IsSuccess(result) == false)
                {
                    // The parser's own failure code is wrapped here. The AdminConsoleException
                    // handler below logs it and returns that same code unchanged.
                    throw new AdminConsoleException(result);
                }
                #endregion

                #region アップロード
                //----Datafieldパラメータの作成
                string strUserName = this.m_strAdminUserName;
                string strPasswd = this.m_strAdminPassword;
                int nHttpPortNo = this.m_nHttpPortNo;
                // One protocol object, built from the base's admin credentials and HTTP port,
                // serves every request in the loop.
                ProtocolHttp prot = new ProtocolHttp(ipAddr, nHttpPortNo, strUserName, strPasswd);

                int nMemberCnt = strCGIName.Length;
                string fileUrl;

                for (nIndex = 0; nIndex < nMemberCnt; nIndex++)
                {
                    // Every entry that this class's Setdata1ParamToUpload builds is marked POST.
                    // The GET branch handles entries with any other method value.
                    if (iCGIhttpMethod[nIndex] == DeviceCtrl.HTTP_METHODS_CGI_POST)
                    {
                        //----POSTでアップロード
                        int netStatus = -1;
                        string status = string.Empty;
                        result = prot.HttpPost(strCGIName[nIndex], string.Empty, strCGIParm[nIndex], ref netStatus, ref status);
                        if (prot.IsSuccess(result) != true)
                        {
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", 
                                prot.UriText, strCGIName[nIndex], strCGIParm[nIndex], netStatus, status, prot.LastOsError));

                            // This return leaves the loop at the first failing POST. The finally
                            // block still runs and writes its timing line.
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.STR_DLLRET_UPLOAD_SETTINGS_FAIL, result);
                        }
                    }
                    else
                    {
                        //----GETでアップロード(CGIのupdate=startの代わり)
                        fileUrl = string.Format("{0}?{1}", strCGIName[nIndex], strCGIParm[nIndex]);
                        // For GET, the parameters go into the query string. For example, CGI
                        // "/cgi-bin/x" with parameters "a=1" is requested as "/cgi-bin/x?a=1".
                        webResult = prot.HttpGet(fileUrl, StdProtocolCommon.ResponseTypes.RECEIVE_RESPONSE_CHAR);
                        if (prot.IsSuccess(webResult.StatusCode) != true)
                        {
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", 
                                prot.UriText, strCGIName[nIndex], strCGIParm[nIndex], webResult.StatusCode, webResult.ResponseString, prot.LastOsError));

                            // On GET failure the detail part of the returned code is the HTTP
                            // status code, while the POST branch uses the protocol result instead.
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.STR_DLLRET_UPLOAD_SETTINGS_FAIL, webResult.StatusCode);
                        }
                    }
                }
                #endregion

                result = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_OK, DeviceCtrl.DLL_OK);

            }
            catch (AdminConsoleException aex)
            {
                exceptionOnAdmin = aex;
                this.WriteAppLog(exceptionOnAdmin);
                result = exceptionOnAdmin.ErrorCode;

            }
            catch (Exception ex)
            {
                exceptionOnNet = ex;
                this.WriteAppLog(exceptionOnNet);
                // Any exception other than AdminConsoleException, such as a network or
                // string-parsing error, gets the same upload-fail code with the network-exception
                // cause.
                result = DeviceCtrl.MakeDllRetCode(DeviceCtrl.STR_DLLRET_UPLOAD_SETTINGS_FAIL, DeviceCtrl.STR_DLLRET_CAUSE_NETEXCEPTION);

            }
            finally
            {
                // The finally block only classifies the result as OK or NG for the debug timing
                // line. It never changes the value the method returns.
                if (DeviceCtrl.IsSuccess(result) == true)
                {
                    cgiResult = "OK";
                }
                else
                {
                    cgiResult = "NG";
                }
                TimeSpan duration = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}", duration.TotalSeconds, Lorvolin.Bus.AdminConsole.AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), cgiResult));
            }

            return result;
        }

        /// <summary>
        /// [所定メソッド] 設定ファイルデータ(FTPサーバ)のアップロード
        /// </summary>
        /// <param name="ipAddr">対象IPアドレス</param>
        /// <param name="getsyscfgData">system.cfgファイル読み込み元データ</param>
        /// <param name="strFileDataAll">設定データバッファー</param>
        /// <returns>処理結果状態</returns>
        public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            #region ローカル変数定義
            // Writes the supplied bytes to a local work file and uploads that file by FTP into
            // SetupFolerName, then waits for the camera to restart. When no network info is passed
            // in, it downloads that info and opens the FTP port itself. In that case the finally
            // block closes the port again. The finally block also disconnects FTP and deletes the
            // work file on success and failure alike.
            int result = DeviceCtrl.RESULT_OK;          // メソッドの戻り値
            ProtocolFtpExt protFtp = null;
            string strWinFilePath = string.Empty;
            string strWinFileFolderPath = string.Empty;
            bool blNeedClosePort = false;

            AdminConsoleException exceptionOnAdmin = null;
            Exception exceptionOnNet = null;
            ProtocolHttp prot;
            int portNo;
            string strUserName,strPassword;

            DateTime dtStart = DateTime.Now;

            strPassword = this.m_strAdminPassword;
            strUserName = this.m_strAdminUserName;
            portNo = this.m_nHttpPortNo;

            // Created before the try so that the finally block can use it to close the port. It
            // carries only HTTP calls (network info, port open and close). The file itself goes
            // over the separate FTP connection.
            prot = new ProtocolHttp(ipAddr, portNo, strUserName, strPassword);
            #endregion
            try
            {
                strWinFilePath = string.Empty;
                strWinFileFolderPath = string.Empty;

                #region FTPアップロード用作業ファイル作成
                // The work folder is the data path plus the camera's address text, so each camera
                // gets its own folder.
                strWinFileFolderPath = string.Format(string.Concat(SharedInstance.DataPath, @"\", ConvertIp.ToString(ipAddr.GetAddressBytes())));
                if (!Directory.Exists(strWinFileFolderPath))
                {
                    Directory.CreateDirectory(strWinFileFolderPath);
                }

                strWinFilePath =
                    string.Format(string.Concat(strWinFileFolderPath, @"\", NewSetupFileName));
                // The bytes are written only when no file of that name exists yet. An existing
                // file is uploaded as it is. A null getsyscfgData produces an empty file.
                if (File.Exists(strWinFilePath) == false)
                {
                    //----SystemLocal.cfg向けデータにするのに、ファイルとして保存してから再度読み込みに戻す
                    FileStream fs = new FileStream(strWinFilePath, FileMode.Create, FileAccess.ReadWrite);
                    if (getsyscfgData != null)
                    {
                        for (int i = 0; i < getsyscfgData.Length; i++)
                        {
                            fs.WriteByte(getsyscfgData[i]);
                        }
                    }
                    fs.Close();
                }
                #endregion
                    
                #region ネットワーク情報DL
                // When the caller passes camNwInfo, this method neither downloads network info nor
                // opens the port, and blNeedClosePort stays false, so port handling is left to the
                // caller.
                if (camNwInfo == null)
                {
                    blNeedClosePort = true;
                    camNwInfo = new CamNetworkInfo();
                    result = camNwInfo.DownloadNetworkInfo(prot);
                    if (DeviceCtrl.IsSuccess(result) == false)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7047, result));
                    }

                    // The port is opened only when the downloaded info reports that FTP cannot be
                    // reached.
                    if (camNwInfo.CanAccessFtp == false)
                    {
                        result = this.OpenPort(DeviceCtrl.UriSchemes.Ftp, prot, string.Empty);
                        if (DeviceCtrl.IsSuccess(result) == false)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5011, result));
                        }
                    }
                }
                #endregion

                #region FTPログイン

                // FTP uses the FtpPortNo property and the same admin credentials as HTTP.
                protFtp = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);

                result = protFtp.Connect();
                if (protFtp.IsSuccess(result) == false)
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5009, result));
                }
                #endregion

                #region i-PRO(FTP)書込み先フォルダ移動
                int[] allowFolderNotFound = new int[] { 550 };
                result = protFtp.ChangeDirectory(SetupFolerName);
                if (!protFtp.IsSuccess(result))
                {
                    if (result != 550)// 550 = directory not found
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5013, result));
                    }

                    protFtp.Disconnect();

                }
                #endregion

                #region アップロード
                // Uploads the local work file under NewSetupFileName into the current FTP
                // directory.
                result = protFtp.UploadFile(strWinFilePath, NewSetupFileName);
                if (protFtp.IsSuccess(result) == false)
                {
                    SharedInstance.AppLog.Write(string.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}", ConvertIp.ToString(ipAddr.GetAddressBytes()), result));

                    protFtp.Disconnect();
                    // On this early return the port is closed whenever the camera reports no FTP
                    // access, including when the caller supplied camNwInfo. The finally block
                    // still runs the disconnect check, its own port-close conditions and the
                    // work-file deletion.
                    if (camNwInfo.CanAccessFtp == false)
                    {
                        this.ClosePort(DeviceCtrl.UriSchemes.Ftp, prot, string.Empty);
                    }

                    return DeviceCtrl.MakeDllRetCode(7046, result);
                }
                protFtp.Disconnect();
                #endregion

                // The return value of WaitForReboot is ignored. If the user aborts during the
                // wait, this method still reports success.
                this.WaitForReboot();

                result = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_OK, DeviceCtrl.DLL_OK);

            }
            catch (AdminConsoleException aex)
            {
                exceptionOnAdmin = aex;
                this.WriteAppLog(exceptionOnAdmin);
                result = exceptionOnAdmin.ErrorCode;
            }
            catch (Exception ex)
            {
                exceptionOnNet = ex;
                this.WriteAppLog(exceptionOnNet);
                result = DeviceCtrl.MakeDllRetCode(DeviceCtrl.STR_DLLRET_UPLOAD_SETTINGS_FAIL, DeviceCtrl.STR_DLLRET_CAUSE_NETEXCEPTION);
            }
            finally
            {
                #region FTPログアウト
                // Covers the paths that throw before any Disconnect call runs, so the FTP session
                // does not stay open.
                if (null != protFtp && true == protFtp.IsConnected)
                {
                    protFtp.Disconnect();
                }
                #endregion

                #region ポート閉鎖
                // Closing happens only when this call downloaded the network info itself, FTP was
                // reported unreachable, and the port-state array still marks FTP open. A failed
                // close replaces the result with its own code, even after a successful upload.
                if (blNeedClosePort == true && camNwInfo != null && camNwInfo.CanAccessFtp == false)
                {
                    if (m_OpenedPortStateArry[(int)DeviceCtrl.UriSchemes.Ftp] == true)
                    {
                        int portResult = this.ClosePort(DeviceCtrl.UriSchemes.Ftp, prot, string.Empty);
                        if (!DeviceCtrl.IsSuccess(portResult))
                        {
                            result = DeviceCtrl.MakeDllRetCode(5012, portResult);
                        }
                    }
                }
                #endregion

                #region 作業ファイル削除
                // The work file is removed whatever the outcome, including when it already existed
                // before this call.
                if (!string.IsNullOrEmpty(strWinFilePath))
                {
                    if (File.Exists(strWinFilePath) == true)
                    {
                        File.Delete(strWinFilePath);

                        if (Directory.Exists(strWinFileFolderPath) == true && Directory.GetFileSystemEntries(strWinFileFolderPath).Length == 0)
                        {
                            // Directory.Delete is non-recursive, so the folder is removed only
                            // when nothing else is left in it.
                            Directory.Delete(strWinFileFolderPath);
                        }
                    }
                }
                #endregion

                string cgiResult;
                if (DeviceCtrl.IsSuccess(result) == true)
                {
                    cgiResult = "OK";
                }
                else
                {
                    cgiResult = "NG";
                }
                TimeSpan duration = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}", duration.TotalSeconds, Lorvolin.Bus.AdminConsole.AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), cgiResult));

            }

            return result;
        }

        /// <summary>
        /// [所定メソッド] 設定ファイルデータ(カメラ)のアップロード(変更有無をみて再起動まちを実施するのが1に対する相違点)
        /// </summary>
        /// <param name="ipAddr">対象IPアドレス</param>
        /// <param name="strSetData">設定データバッファー</param>
        /// <returns>処理結果状態</returns>
        public override int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
            #region ローカル変数定義
            // Works like UploadSetdata1, with two differences. The parser also returns a reboot
            // flag per request, and after each successful request whose flag is set the method
            // waits in WaitForReboot before sending the next one.
            int result = DeviceCtrl.RESULT_OK;          // メソッドの戻り値
            int[] iCGIhttpMethod = null;
            string[] strCGIName = { };
            string[] strCGIParm = { };
            bool[] reboot = { };//リブートが必要かどうか
            int nIndex;

            string cgiResult;
            WebResult webResult = null;

            AdminConsoleException exceptionOnAdmin = null;
            Exception exceptionOnNet = null;

            DateTime dtStart = DateTime.Now;
            #endregion
            try
            {

                #region 設定ファイルからアップロードするCGI・パラメータを作成
                // camNwInfo is passed through to the parser for the SPEED comparison. If it is
                // null, that comparison throws inside the parser, which returns a failure code,
                // and the check below turns that code into an exception here.
                result = this.Setdata2ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm, ref reboot, camNwInfo);
                if (DeviceCtrl.IsSuccess(result) == false)
                {
                    throw new AdminConsoleException(result);
                }
                #endregion

                #region アップロード
                //----Datafieldパラメータの作成
                string strUserName = this.m_strAdminUserName;
                string strPasswd = this.m_strAdminPassword;
                int nHttpPortNo = this.m_nHttpPortNo;
                ProtocolHttp prot = new ProtocolHttp(ipAddr, nHttpPortNo, strUserName, strPasswd);

                int nMemberCnt = strCGIName.Length;
                string fileUrl;
                for (nIndex = 0; nIndex < nMemberCnt; nIndex++)
                {
                    if (iCGIhttpMethod[nIndex] == DeviceCtrl.HTTP_METHODS_CGI_POST)
                    {
                        //----POSTでアップロード
                        int netStatus = -1;
                        string status = string.Empty;
                        result = prot.HttpPost(strCGIName[nIndex], string.Empty, strCGIParm[nIndex], ref netStatus, ref status);
                        if (prot.IsSuccess(result) != true)
                        {
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", 
                                prot.UriText, strCGIName[nIndex], strCGIParm[nIndex], netStatus, status, prot.LastOsError));
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.STR_DLLRET_UPLOAD_SETTINGS_FAIL, result);
                        }
                        else
                        {
                            //----アップロード内容によって再起動まちをする
                            if (reboot[nIndex] == true)
                            {
                                // The result of the wait is ignored, so the loop continues with
                                // the next request even after an abort.
                                this.WaitForReboot();
                            }
                        }
                    }
                    else
                    {
                        //---GETでアップロード(CGIのupdate=startの代わり)
                        fileUrl = string.Format("{0}?{1}", strCGIName[nIndex], strCGIParm[nIndex]);
                        webResult = prot.HttpGet(fileUrl, StdProtocolCommon.ResponseTypes.RECEIVE_RESPONSE_CHAR);
                        if (prot.IsSuccess(webResult.StatusCode) != true)
                        {
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", 
                                prot.UriText, strCGIName[nIndex], strCGIParm[nIndex], webResult.StatusCode, webResult.ResponseString, prot.LastOsError));
                            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.STR_DLLRET_UPLOAD_SETTINGS_FAIL, webResult.StatusCode);
                        }
                        else
                        {
                            //----アップロード内容によって再起動まちをする
                            if (reboot[nIndex] == true)
                            {
                                // Same reboot wait as in the POST branch. No entry built by this
                                // class's parser takes this GET path.
                                this.WaitForReboot();
                            }
                        }
                    }
                }
                #endregion

                result = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_OK, DeviceCtrl.DLL_OK);

            }
            catch (AdminConsoleException aex)
            {
                exceptionOnAdmin = aex;
                this.WriteAppLog(exceptionOnAdmin);
                result = exceptionOnAdmin.ErrorCode;

            }
            catch (Exception ex)
            {
                exceptionOnNet = ex;
                this.WriteAppLog(exceptionOnNet);
                result = DeviceCtrl.MakeDllRetCode(DeviceCtrl.STR_DLLRET_UPLOAD_SETTINGS_FAIL, DeviceCtrl.STR_DLLRET_CAUSE_NETEXCEPTION);
            }
            finally
            {
                if (DeviceCtrl.IsSuccess(result) == true)
                {
                    cgiResult = "OK";
                }
                else
                {
                    cgiResult = "NG";
                }
                TimeSpan duration = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}", duration.TotalSeconds, Lorvolin.Bus.AdminConsole.AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), cgiResult));
            }

            return result;
        }

        #endregion

        /// <summary>
        /// 機種依存のファームウェア更新終了待ち
        /// </summary>
        /// <param name="iPAddress"></param>
        /// <param name="httpPortNo"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            // A fixed 60-second sleep on the calling thread comes before the base class's polling.
            // Unlike WaitForReboot, it does not check the abort flag during that time.
            System.Threading.Thread.Sleep(60 * 1000);
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }

        /// <summary>
        /// 機種依存の再起動待ち
        /// </summary>
        /// <returns></returns>
        protected override int WaitForReboot()
        {
            // --- ユーザによる設定中断の確認(1秒間隔60回)
            bool tempAbort = true;
            // Polls m_IsAbort once per second, 60 times, which is about one minute, before the
            // base wait runs. The flag is checked before each sleep, so an abort set during the
            // last second is not seen by this loop.
            int tempCount = 0;
            do
            {
                if (m_IsAbort == tempAbort)
                {
                    System.Diagnostics.Debug.WriteLine("再起動待ち中断(i-PROカメラ:SW395)");
                    // An abort returns a success-class code with detail 5061 and skips
                    // base.WaitForReboot entirely. Callers that test only for success cannot tell
                    // an abort from a completed wait.
                    return DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_OK, 5061);
                }
                System.Threading.Thread.Sleep(1 * 1000);
                tempCount++;
            } while (tempCount < 60);

            return base.WaitForReboot();
        }

        #region 機種依存メンバーメソッド（一部の機種を除いてアクセスオーバーライドしたもの）

        #region CGI名対照テーブルを作る
        /// <summary>
        /// CGI名対照テーブルを作る
        /// </summary>
        protected override void CreateCgiParameterNameTable()
        {
            // Both overrides add nothing to the base behavior. They only pass the call on to the
            // base.
            base.CreateCgiParameterNameTable();
        }

        /// <summary>
        /// アップロードCGIの順序を作る
        /// </summary>
        protected override void CreateUploadCgiSequence()
        {
            base.CreateUploadCgiSequence();
        }
        #endregion

        #region FTPサーバから設定ファイルを取得する
        /// <summary>
        /// FTPサーバから設定ファイル(system.cfg)を取得する
        /// </summary>
        /// <param name="ipAddr">対象IPアドレス</param>
        /// <param name="strWinSavePath">保存先フォルダ</param>
        /// <param name="strWinSaveFileName">保存ファイル名(拡張子なし)</param>
        /// <param name="camNwInfo">ネットワーク情報</param>
        /// <returns>処理結果状態</returns>
        protected override int GetFTPInfo(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo)
        {
            // Fetches one configuration file from the camera's FTP server into strWinSavePath. It
            // uses the same sequence as UploadFTPInfo: optional network-info download and port
            // opening, FTP login, optional directory change, transfer, then logout and port
            // closing in the finally block. Failures become codes, and the method does not throw.
            int result = DeviceCtrl.RESULT_OK;          // メソッドの戻り値
            ProtocolFtpExt protFtp = null;
            LogInfoFtp logInfo = null;
            bool blNeedClosePort = false;
            string strFtpFileName;
            string strWinFileName;

            AdminConsoleException exceptionOnAdmin = null;
            Exception exceptionOnNet = null;

            ProtocolHttp prot = new ProtocolHttp(ipAddr, this.m_nHttpPortNo, this.m_strAdminUserName, this.m_strAdminPassword);
            DateTime dtStart = DateTime.Now;
            try
            {
                // The entry is built with UnitTypes.File. The directory change and the choice
                // between the file and folder branches below are driven by its DriveName,
                // UnitType, FileName, FolderName and SaveFolderName properties.
                logInfo = new LogInfoFtp(LogInfoFtp.UnitTypes.File, "C:\\", ".", "system.cfg", "C_Drive");

                // The local target folder is created on demand, so a missing strWinSavePath is not
                // an error.
                if (!Directory.Exists(strWinSavePath))
                {
                    Directory.CreateDirectory(strWinSavePath);
                }

                #region ネットワーク情報DL
                // Same rule as in UploadFTPInfo: only when no info is passed in does this call
                // download it, open the port if needed and take charge of closing it.
                if (camNwInfo == null)
                {
                    blNeedClosePort = true;
                    camNwInfo = new CamNetworkInfo();
                    result = camNwInfo.DownloadNetworkInfo(prot);
                    if (DeviceCtrl.IsSuccess(result) == false)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7047, result));
                    }

                    if (camNwInfo.CanAccessFtp == false)
                    {
                        result = this.OpenPort(DeviceCtrl.UriSchemes.Ftp, prot, string.Empty);
                        if (DeviceCtrl.IsSuccess(result) == false)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5011, result));
                        }
                    }
                }
                #endregion

                #region FTPログイン
                protFtp = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);

                result = protFtp.Connect();
                if (protFtp.IsSuccess(result) == false)
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5009, result));
                }
                #endregion

                #region 取得元フォルダ移動
                int[] allowFolderNotFound = new int[] { 550 };
                // The directory change is skipped when DriveName is empty or ".", and the transfer
                // then uses the login directory.
                if (!string.IsNullOrEmpty(logInfo.DriveName) && "." != logInfo.DriveName)
                {
                    result = protFtp.ChangeDirectory(logInfo.DriveName);
                    if (!protFtp.IsSuccess(result))
                    {
                        if (result != 550)// 550 = directory not found
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5013, result));
                        }

                        protFtp.Disconnect();
                    }
                }
                #endregion

                #region ダウンロード
                if (LogInfoFtp.UnitTypes.Folder == logInfo.UnitType)
                {
                    // In the folder branch, a failure whose detail is 550 is tolerated and the
                    // method continues.
                    result = this.DownloadFtpFolder(protFtp, logInfo.FolderName, Path.Combine(strWinSavePath, logInfo.SaveFolderName), allowFolderNotFound);
                    if (!DeviceCtrl.IsSuccess(result) && 550 != DeviceCtrl.GetDllErrDetail(result))
                    {
                        throw new AdminConsoleException(result);
                    }
                }
                else
                {
                    strFtpFileName = string.Format("{0}", logInfo.FileName);
                    // The local copy always gets ".dat" appended. For example, strWinSaveFileName
                    // "cam01" saves to "cam01.dat" inside strWinSavePath.
                    strWinFileName = string.Format("{0}.dat", strWinSaveFileName);
                    result = protFtp.DownloadFile(strFtpFileName, Path.Combine(strWinSavePath, strWinFileName));
                    // A download failure with detail 550 does not throw. The result is then
                    // overwritten with success at the end of the try, so a missing remote file
                    // returns OK and writes no local file.
                    if (!protFtp.IsSuccess(result) && 550 != DeviceCtrl.GetDllErrDetail(result))
                    {
                        throw new AdminConsoleException(result);
                    }
                }
                protFtp.Disconnect();
                #endregion

                result = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_OK, DeviceCtrl.DLL_OK);
            }
            catch (AdminConsoleException aex)
            {
                exceptionOnAdmin = aex;
                this.WriteAppLog(exceptionOnAdmin);
                result = exceptionOnAdmin.ErrorCode;
            }
            catch (Exception ex)
            {
                exceptionOnNet = ex;
                this.WriteAppLog(exceptionOnNet);
                // General exceptions are reported with code 5007, while the upload methods use the
                // upload-fail code.
                result = DeviceCtrl.MakeDllRetCode(5007, DeviceCtrl.STR_DLLRET_CAUSE_NETEXCEPTION);
            }
            finally
            {
                #region FTPログアウト
                if (null != protFtp && true == protFtp.IsConnected)
                {
                    protFtp.Disconnect();
                }
                #endregion

                #region ポート閉鎖
                // The same port-closing conditions as in UploadFTPInfo. A failed close replaces
                // the result, even a success.
                if (blNeedClosePort == true && camNwInfo != null && camNwInfo.CanAccessFtp == false)
                {
                    if (m_OpenedPortStateArry[(int)DeviceCtrl.UriSchemes.Ftp] == true)
                    {
                        int portResult = this.ClosePort(DeviceCtrl.UriSchemes.Ftp, prot, string.Empty);
                        if (!DeviceCtrl.IsSuccess(portResult))
                        {
                            result = DeviceCtrl.MakeDllRetCode(5012, portResult);
                        }
                    }
                }
                #endregion

                string cgiResult;
                if (DeviceCtrl.IsSuccess(result) == true)
                {
                    cgiResult = "OK";
                }
                else
                {
                    cgiResult = "NG";
                }
                TimeSpan duration = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}", duration.TotalSeconds, Lorvolin.Bus.AdminConsole.AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), cgiResult));
            }

            return result;
        }
        #endregion

        #region マスク値・カメラ部データ取得
        /// <summary>
        /// マスク値をカメラから取得し、設定データの末尾に追加する
        /// </summary>
        /// <param name="ipAddr">対象IPアドレス</param>
        /// <param name="resData">設定データ(末尾にマスク値行を追加)</param>
        /// <returns>処理結果状態</returns>
        protected override int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData)
        {
            // Reads the current mask value from the image_adjust page and appends it to the
            // settings bytes as a "CGI_IMAGE_ADJUST_MASKAREA," line, so the downloaded settings
            // carry it along. Errors are logged and returned as codes. On any error resData is
            // left as it was.
            int result = DeviceCtrl.RESULT_OK;          // メソッドの戻り値
            WebResult webResult = null;
            string body;
            string maskArea;
            string maskLine;
            byte[] maskData;
            byte[] newData;
            int idx, idx1, len;
            Encoding enc;

            DateTime dtStart = DateTime.Now;
            try
            {
                ProtocolHttp prot = new ProtocolHttp(ipAddr, this.m_nHttpPortNo, this.m_strAdminUserName, this.m_strAdminPassword);
                // The request carries mask=start, and the response body is parsed as text below.
                webResult = prot.HttpGet("/cgi-bin/image_adjust?mask=start", StdProtocolCommon.ResponseTypes.RECEIVE_RESPONSE_CHAR);
                if (prot.IsSuccess(webResult.StatusCode) != true)
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, webResult.StatusCode));
                }

                //----"var sMaskArea=" の後ろから ";" の手前までがマスク値
                body = string.Copy(webResult.ResponseString);
                enc = Encoding.UTF8;
                // 14 is the length of "var sMaskArea=", so idx1 is the first character of the
                // value. For example, with the keyword at 100, idx1 is 114, and a ';' at 162 gives
                // len 48.
                idx = body.IndexOf("var sMaskArea=", 0);
                idx1 = idx + 14;
                len = body.IndexOf(";", idx1) - idx1;
                maskArea = body.Substring(idx1, len);

                //----設定データの末尾に追加する
                maskLine = string.Concat("CGI_IMAGE_ADJUST_MASKAREA,", maskArea);
                // The new line is encoded as UTF-8 and placed directly after the existing bytes,
                // with no line break inserted between them.
                maskData = enc.GetBytes(maskLine);
                newData = new byte[resData.Length + maskData.Length];
                Array.Copy(resData, 0, newData, 0, resData.Length);
                Array.Copy(maskData, 0, newData, resData.Length, maskData.Length);
                // The ref parameter now points to a new array. The caller's original array object
                // is not modified.
                resData = newData;

                result = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_OK, DeviceCtrl.DLL_OK);
            }
            catch (AdminConsoleException aex)
            {
                this.WriteAppLog(aex);
                result = aex.ErrorCode;
            }
            catch (Exception ex)
            {
                this.WriteAppLog(ex);
                result = DeviceCtrl.MakeDllRetCode(5007, DeviceCtrl.STR_DLLRET_CAUSE_NETEXCEPTION);
            }
            finally
            {
                string cgiResult;
                if (DeviceCtrl.IsSuccess(result) == true)
                {
                    cgiResult = "OK";
                }
                else
                {
                    cgiResult = "NG";
                }
                TimeSpan duration = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}", duration.TotalSeconds, Lorvolin.Bus.AdminConsole.AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), cgiResult));
            }

            return result;
        }

        /// <summary>
        /// カメラ部データを1ブロック分取得する
        /// </summary>
        /// <param name="ipAddr">対象IPアドレス</param>
        /// <param name="numData">ブロック数</param>
        /// <param name="addData">アドレス</param>
        /// <param name="sizeData">サイズ</param>
        /// <param name="resData">データ</param>
        /// <returns>処理結果状態</returns>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            // Returns one block of camera data per call, indexed by the base counter
            // m_GetCamEvrProcCnt. The caller calls again until the counter reaches 140. This
            // method reads the counter but never changes it, so advancing it is up to the caller.
            // Each block's address and size come from PropCameraSW395, and the reply fills the
            // four ref arrays.
            int result = DeviceCtrl.RESULT_OK;          // メソッドの戻り値
            WebResult webResult = null;
            string strAddress = null;
            string strSize = null;
            string fileUrl;
            string body;
            int idx, idx1, len;
            ushort usValue;
            byte[] valueBytes;
            byte[] reversedBytes;
            Encoding enc;

            DateTime dtStart = DateTime.Now;
            try
            {
                ProtocolHttp prot = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);

                //----全ブロック取得済みなら終了
                if (m_GetCamEvrProcCnt >= 140)
                {
                    // After the last block the in-progress flag is cleared and success is returned
                    // without touching any of the ref arrays. Callers must not read them as new
                    // data on this return.
                    m_GetCamEvrProcFlg = false;
                    result = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_OK, DeviceCtrl.DLL_OK);
                    return result;
                }

                // Set on every call that still has blocks left and cleared only by the branch
                // above, so it stays true between block calls.
                m_GetCamEvrProcFlg = true;
                PropCameraSW395 propCamera = new PropCameraSW395();
                // If PropCameraSW395 has no address and size for this index, the error's detail is
                // the block index itself, which helps locate the failing block in the log.
                if (!propCamera.CamEvrAddrSizeGet(m_GetCamEvrProcCnt, ref strAddress, ref strSize))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, m_GetCamEvrProcCnt));
                }

                // For example, address "0100" and size "0020" give
                // "/cgi-bin/cam_evr?mode=re&add=0100&size=0020".
                fileUrl = string.Format("/cgi-bin/cam_evr?mode=re&add={0}&size={1}", strAddress, strSize);
                webResult = prot.HttpGet(fileUrl, StdProtocolCommon.ResponseTypes.RECEIVE_RESPONSE_CHAR);
                if (prot.IsSuccess(webResult.StatusCode) != true)
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, webResult.StatusCode));
                }

                body = string.Copy(webResult.ResponseString);
                enc = Encoding.UTF8;

                //----アドレス(上位バイトから並べ替える)
                idx = body.IndexOf("var sAddress", 0);
                // The value starts 16 characters after the start of "var sAddress" and ends at the
                // next double quote. The next two searches begin after this match, so the response
                // must list sAddress, sSize and sData in that order.
                idx1 = idx + 16;
                len = body.IndexOf('"', idx1) - idx1;
                // The value is parsed as hexadecimal into a short and then cast to ushort. For
                // example, "FFFF" parses to -1 and casts to 65535. More than four hex digits
                // overflow, and the general handler below reports that as code 5007.
                usValue = (ushort)short.Parse(body.Substring(idx1, len), NumberStyles.AllowHexSpecifier);
                valueBytes = BitConverter.GetBytes(usValue);
                reversedBytes = new byte[valueBytes.Length];
                for (int i = 0; i < reversedBytes.Length; i++)
                {
                    // Reverses the bytes BitConverter produced. On a little-endian machine, 0x01A0
                    // comes out of GetBytes as {A0, 01} and becomes {01, A0}, high byte first.
                    reversedBytes[i] = valueBytes[valueBytes.Length - i - 1];
                }
                addData = reversedBytes;

                //----サイズ
                idx = body.IndexOf("var sSize", idx + 1);
                idx1 = idx + 13;
                len = body.IndexOf('"', idx1) - idx1;
                usValue = (ushort)short.Parse(body.Substring(idx1, len), NumberStyles.AllowHexSpecifier);
                // Unlike the address, the size bytes keep BitConverter's native byte order.
                sizeData = BitConverter.GetBytes(usValue);

                //----データ
                idx = body.IndexOf("var sData", idx + 1);
                // The data starts 13 characters after the start of "var sData" and ends at the
                // next double quote. It is returned as the UTF-8 bytes of that text, not decoded
                // from hex.
                idx = idx + 13;
                len = body.IndexOf('"', idx) - idx;
                resData = enc.GetBytes(body.Substring(idx, len));

                //----ブロック数
                usValue = (ushort)short.Parse("1", NumberStyles.AllowHexSpecifier);
                // The block count is always 1, stored as the two bytes of a ushort.
                numData = BitConverter.GetBytes(usValue);

                result = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_OK, DeviceCtrl.DLL_OK);
            }
            catch (AdminConsoleException aex)
            {
                this.WriteAppLog(aex);
                result = aex.ErrorCode;
            }
            catch (Exception ex)
            {
                this.WriteAppLog(ex);
                result = DeviceCtrl.MakeDllRetCode(5007, DeviceCtrl.STR_DLLRET_CAUSE_NETEXCEPTION);
            }
            finally
            {
                string cgiResult;
                if (DeviceCtrl.IsSuccess(result) == true)
                {
                    cgiResult = "OK";
                }
                else
                {
                    cgiResult = "NG";
                }
                TimeSpan duration = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}", duration.TotalSeconds, Lorvolin.Bus.AdminConsole.AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), cgiResult));
            }

            return result;
        }
        #endregion

        #region 設定ファイルからアップロードするCGI・パラメータを作成

        /// <summary>
        /// 設定ファイルからアップロードするCGI・パラメータを作成
        /// </summary>
        /// <param name="strSetData"></param>
        /// <param name="iCGIhttpMethod"></param>
        /// <param name="strCGIName"></param>
        /// <param name="strCGIParm"></param>
        /// <returns></returns>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            // Builds the upload requests for the camera settings from the settings text. The key
            // tables are taken in order (camera functions, basic settings, image adjustment, mask,
            // motion-detection areas). Each found key becomes "param=value", and each group with
            // at least one hit adds its requests to the output lists. A line is expected to look
            // like KEY,"value" followed by CR LF. The ref arrays are replaced only when at least
            // one request was built.
            int result = DeviceCtrl.RESULT_OK;          // メソッドの戻り値
            List<string> strCGINameList = new List<string>();
            List<string> strCGIParmList = new List<string>();
            List<string> strParmList = new List<string>();
            int nCnt;

            int nParmIndex = 0;
            List<int> iCGIhttpMethodList = new List<int>();

            int idx = 0;
            int idx1 = 0;
            int len = 0;

            string strParm = null;
            string sTmp = null;
            string str, str1, str2;
            str1 = null;
            str2 = null;
            str = null;
            AdminConsoleException exceptionOnAdmin = null;
            Exception exceptionOnNet = null;

            DateTime dtStart = DateTime.Now;

            try
            {
                #region 機種依存処理開始
                //----アップロードするCGIパラメータを設定ファイルのキーワード抽出テーブルから
                //    1.カメラ機能設定(set_camfunc)
                int iIdx;
                // Group 1. Keys missing from the text are skipped, so a partial settings file
                // sends only the values it contains.
                nCnt = SET_CAMFUNC_395_TBL.Length;
                for (iIdx = 0; iIdx < nCnt; iIdx++)
                {
                    //----該当キーワードを検索し存在すればパラメータ文字列とする
                    idx = 0;
                    idx1 = 0;
                    len = 0;

                    // Takes the first occurrence anywhere in the text, not only at a line start.
                    // The "BW," key below is the one case limited to line starts.
                    idx = strSetData.IndexOf(SET_CAMFUNC_395_TBL[iIdx], 0);

                    if (idx >= 0)
                    {
                        //----設定ファイルから該当キーワードの値を抽出する
                        idx1 = idx + SET_CAMFUNC_395_TBL[iIdx].Length + 2;
                        // A line has the form KEY,"value" then CR LF. The +2 above skips the comma
                        // and the opening quote, and the -2 here drops the closing quote and CR.
                        // Example: ZOOM,"1" at index 10 gives idx1 = 16; with the LF at 19, len =
                        // 19 - 2 - 16 = 1. If no LF follows, IndexOf gives -1 and len goes
                        // negative, and the value then runs to the next double quote instead.
                        len = strSetData.IndexOf("\n", idx1) + (-2 - idx1);
                        if (len < 0)
                        {
                            len = strSetData.IndexOf("\"", idx1) - idx1;
                        }
                        strParm = strSetData.Substring(idx1, len);

                        // For example, the line ZOOM,"1" gives "elzoom=1", because entry 4 of the
                        // key table pairs with entry 4 of the parameter table.
                        strParm = string.Format("{0}={1}", SET_CAMFUNC_PARAM_395_TBL[iIdx], strParm);
                        strParmList.Add(strParm);
                    }
                }
                // nParmIndex counts requests built so far. The parameter list is cleared after
                // each group so that values do not spill into the next CGI.
                if (strParmList.Count > 0)
                {
                    nParmIndex++;
                    iCGIhttpMethodList.Add(DeviceCtrl.HTTP_METHODS_CGI_POST);
                    strCGINameList.Add(string.Format(@"/cgi-bin/set_camfunc"));
                    strCGIParmList.Add(this.CombainCGIParms(strParmList));
                    strParmList.Clear();
                }

                //----    2.基本設定(set_basic)
                nCnt = SET_BASIC_395_TBL.Length;
                for (iIdx = 0; iIdx < nCnt; iIdx++)
                {
                    //----該当キーワードを検索し存在すればパラメータ文字列とする
                    idx = 0;
                    idx1 = 0;
                    len = 0;

                    // Group 2 uses the same search and value extraction as group 1, with OSDNAME
                    // as the one special case.
                    idx = strSetData.IndexOf(SET_BASIC_395_TBL[iIdx], 0);

                    if (idx >= 0)
                    {

                        idx1 = idx + SET_BASIC_395_TBL[iIdx].Length + 2;
                        len = strSetData.IndexOf("\n", idx1) + (-2 - idx1);      // -2 は末尾の引用符とCR
                        if (len < 0)
                        {
                            len = strSetData.IndexOf("\"", idx1) - idx1;
                        }
                        sTmp = strSetData.Substring(idx1, len);

                        if (SET_BASIC_395_TBL[iIdx] == "OSDNAME")
                        {
                            // A blank or whitespace-only OSD name is sent as sixteen '+'
                            // characters. For example, OSDNAME,"   " trims to empty and becomes
                            // "camid=++++++++++++++++". A non-blank name is sent as it is, without
                            // trimming.
                            str1 = sTmp.Trim();

                            if (string.IsNullOrEmpty(str1) == true)
                            {
                                sTmp = "++++++++++++++++";
                            }
                        }

                        strParm = string.Format("{0}={1}", SET_BASIC_PARAM_395_TBL[iIdx], sTmp);
                        strParmList.Add(strParm);
                    }
                }
                if (strParmList.Count > 0)
                {
                    nParmIndex++;
                    iCGIhttpMethodList.Add(DeviceCtrl.HTTP_METHODS_CGI_POST);
                    strCGINameList.Add(string.Format(@"/cgi-bin/set_basic"));
                    strCGIParmList.Add(this.CombainCGIParms(strParmList));
                    strParmList.Clear();
                }

                //----    3.画質調整(image_adjust)
                nCnt = IMAGE_ADJUST_395_TBL.Length;
                for (iIdx = 0; iIdx < nCnt; iIdx++)
                {
                    //----該当キーワードを検索し存在すればパラメータ文字列とする
                    idx = 0;
                    idx1 = 0;
                    len = 0;

                    // 文字被りを回避
                    if (IMAGE_ADJUST_395_TBL[iIdx] == "BW,")
                    {
                        // Searches each occurrence of "BW," in turn until one sits at the start of
                        // a line. An occurrence inside another key's text moves the search forward
                        // by one, and no line-start hit means no parameter.
                        for (idx = 0; idx <= strSetData.Length; )
                        {
                            idx = strSetData.IndexOf(IMAGE_ADJUST_395_TBL[iIdx], idx);
                            if (idx < 0)
                            {
                                break;
                            }

                            // This reads the character before the match. A match at position 0 has
                            // no such character and counts as a line start.
                            str2 = (idx == 0) ? "\n" : strSetData.Substring(idx - 1, 1);
                            if (str2 == "\n")
                            {
                                // Only +1 here, because the key "BW," already includes the comma.
                                // For example, BW,"2" at index 40 gives idx1 = 44, and with LF at
                                // 47, len = 47 - 2 - 44 = 1, which yields "2".
                                idx1 = idx + IMAGE_ADJUST_395_TBL[iIdx].Length + 1;
                                len = strSetData.IndexOf("\n", idx1) + (-2 - idx1);      // -2 は末尾の引用符とCR
                                if (len < 0)
                                {
                                    len = strSetData.IndexOf("\"", idx1) - idx1;
                                }
                                str1 = strSetData.Substring(idx1, len);

                                strParm = string.Format("{0}={1}", IMAGE_ADJUST_PARAM_395_TBL[iIdx], str1);
                                strParmList.Add(strParm);
                                break;
                            }
                            idx++;
                        }
                        // Skips the general search below for this key, so "BW," is never matched
                        // mid-line.
                        continue;
                    }

                    idx = strSetData.IndexOf(IMAGE_ADJUST_395_TBL[iIdx], 0);

                    if (idx >= 0)
                    {

                        idx1 = idx + IMAGE_ADJUST_395_TBL[iIdx].Length + 2;
                        len = strSetData.IndexOf("\n", idx1) + (-2 - idx1);      // -2 は末尾の引用符とCR

                        // 末尾に改行がない場合は引用符までとする
                        if (len < 0)
                        {
                            len = strSetData.IndexOf("\"", idx1) - idx1;
                        }
                        str = strSetData.Substring(idx1, len);


                        strParm = string.Format("{0}={1}", IMAGE_ADJUST_PARAM_395_TBL[iIdx], str);
                        strParmList.Add(strParm);
                    }
                }
                if (strParmList.Count > 0)
                {
                    // A non-empty image group adds three POST requests: get_camdetail with
                    // picture=detail, then image_adjust with the same combined parameters twice.
                    // This raises nParmIndex by three.
                    nParmIndex++;
                    iCGIhttpMethodList.Add(DeviceCtrl.HTTP_METHODS_CGI_POST);
                    strCGINameList.Add(string.Format(@"/cgi-bin/get_camdetail"));
                    strCGIParmList.Add(string.Format(@"picture=detail"));

                    nParmIndex++;
                    iCGIhttpMethodList.Add(DeviceCtrl.HTTP_METHODS_CGI_POST);
                    strCGINameList.Add(string.Format(@"/cgi-bin/image_adjust"));
                    strCGIParmList.Add(this.CombainCGIParms(strParmList));

                    nParmIndex++;
                    iCGIhttpMethodList.Add(DeviceCtrl.HTTP_METHODS_CGI_POST);
                    strCGINameList.Add(string.Format(@"/cgi-bin/image_adjust"));
                    strCGIParmList.Add(this.CombainCGIParms(strParmList));
                    strParmList.Clear();
                }

                //----3-2.マスク値の表記はこの機種だけ特殊なので・・・
                nCnt = IMAGE_ADJUST_395_TBL2.Length;
                for (iIdx = 0; iIdx < nCnt; iIdx++)
                {
                    //----該当キーワードを検索し存在すればパラメータ文字列とする
                    idx = 0;
                    idx1 = 0;
                    len = 0;

                    // The mask key is the only entry in this table. The else branch applies to any
                    // other key added later and sends its value in upper case.
                    if (IMAGE_ADJUST_395_TBL2[iIdx] == "CGI_IMAGE_ADJUST_MASKAREA")
                    {
                        idx = strSetData.IndexOf(IMAGE_ADJUST_395_TBL2[iIdx], 0);

                        if (idx >= 0)
                        {
                            idx1 = idx + IMAGE_ADJUST_395_TBL2[iIdx].Length + 2;
                            len = strSetData.IndexOf("\n", idx1) + (-2 - idx1);      // -2 は末尾の引用符とCR

                            // 末尾に改行がない場合は引用符までとする
                            if (len < 0)
                            {
                                len = strSetData.IndexOf("\"", idx1) - idx1;
                            }
                            str1 = strSetData.Substring(idx1, len);

                            //----48桁の0/1表記を8桁ずつ16進2桁に変換する
                            StringBuilder sb = new StringBuilder();

                            // A 48-character value is read as six groups of eight characters, with
                            // the first character of each group as the most significant bit. For
                            // example, "10100000" gives 0xA0, formatted "a0" and then upper-cased
                            // to "A0". The 48 characters yield 12 hex digits.
                            if (str1.Length == 48)
                            {
                                for (int i = 0; i < str1.Length; i = i + 8)
                                {
                                    int tmpcode = 0;
                                    int bitseek = 7;
                                    int value;
                                    for (int j = 0; j < 8; j++)
                                    {
                                        string tmpchk = str1.Substring(j + i, 1);
                                        if (int.TryParse(tmpchk, out value) == true)
                                        {
                                            // A character that does not parse as a digit adds
                                            // nothing, so it counts as 0 for that bit.
                                            tmpcode = ((value) << (bitseek)) + tmpcode;
                                        }
                                        bitseek--;
                                    }
                                    sb.Append(string.Format("{0:x2}", tmpcode));
                                }
                            }
                            else
                            {
                                // Any other length sends twelve zeros, the hex form of 48 clear
                                // bits.
                                sb.Append("000000000000");
                            }

                            str2 = sb.ToString();
                            str2 = str2.ToUpper();
                            // The parameter-table entry already holds "mask=set&maskarea", so the
                            // result reads "mask=set&maskarea=A0...".
                            strParm = string.Format("{0}={1}", IMAGE_ADJUST_PARAM_395_TBL2[iIdx], str2);
                            strParmList.Add(strParm);
                        }
                    }
                    else
                    {
                        idx = strSetData.IndexOf(IMAGE_ADJUST_395_TBL2[iIdx], 0);

                        if (idx >= 0)
                        {
                            idx1 = idx + IMAGE_ADJUST_395_TBL2[iIdx].Length + 2;
                            len = strSetData.IndexOf("\n", idx1) + (-2 - idx1);      // -2 は末尾の引用符とCR

                            // 末尾に改行がない場合は引用符までとする
                            if (len < 0)
                            {
                                len = strSetData.IndexOf("\"", idx1) - idx1;
                            }
                            str1 = strSetData.Substring(idx1, len);

                            str2 = str1.ToUpper();
                            strParm = string.Format("{0}={1}", IMAGE_ADJUST_PARAM_395_TBL2[iIdx], str2);
                            strParmList.Add(strParm);
                        }
                    }
                }
                if (strParmList.Count > 0)
                {
                    // Same three-request pattern as the image group above, this time carrying the
                    // mask parameter.
                    nParmIndex++;
                    iCGIhttpMethodList.Add(DeviceCtrl.HTTP_METHODS_CGI_POST);
                    strCGINameList.Add(string.Format(@"/cgi-bin/get_camdetail"));
                    strCGIParmList.Add(string.Format(@"picture=detail"));

                    nParmIndex++;
                    iCGIhttpMethodList.Add(DeviceCtrl.HTTP_METHODS_CGI_POST);
                    strCGINameList.Add(string.Format("/cgi-bin/image_adjust"));
                    strCGIParmList.Add(this.CombainCGIParms(strParmList));

                    nParmIndex++;
                    iCGIhttpMethodList.Add(DeviceCtrl.HTTP_METHODS_CGI_POST);
                    strCGINameList.Add(string.Format(@"/cgi-bin/image_adjust"));
                    strCGIParmList.Add(this.CombainCGIParms(strParmList));
                    strParmList.Clear();
                }

                //----    4.付加情報設定2(CGI:set_vmdarea)
                nCnt = VMDAREA_395_TBL.Length;
                for (iIdx = 0; iIdx < nCnt; iIdx++)
                {
                    //----該当キーワードを検索し存在すればパラメータ文字列とする
                    idx = 0;
                    idx1 = 0;
                    len = 0;

                    if (VMDAREA_395_TBL[iIdx] == "PRENO")
                    {
                        // PRENO is never read from the settings text. Its table entry "preno=0" is
                        // inserted as it is, at its position among the area parameters.
                        strParm = string.Format("{0}", VMDAREA_PARAM_395_TBL[iIdx]);
                        strParmList.Add(strParm);
                        continue;
                    }

                    idx = strSetData.IndexOf(VMDAREA_395_TBL[iIdx], 0);
                    if (idx >= 0)
                    {
                        idx1 = idx + VMDAREA_395_TBL[iIdx].Length + 2;
                        len = strSetData.IndexOf("\n", idx1) + (-2 - idx1);      // -2 は末尾の引用符とCR
                        if (len < 0)
                        {
                            len = strSetData.IndexOf("\"", idx1) - idx1;
                        }

                        if (len == 0)
                        {
                            len = 2;
                        }

                        str1 = strSetData.Substring(idx1, len);


                        strParm = string.Format("{0}={1}", VMDAREA_PARAM_395_TBL[iIdx], str1);
                        strParmList.Add(strParm);
                    }
                }
                if (strParmList.Count > 0)
                {
                    nParmIndex++;
                    iCGIhttpMethodList.Add(DeviceCtrl.HTTP_METHODS_CGI_POST);
                    strCGINameList.Add(string.Format(@"/cgi-bin/set_vmdarea"));
                    strCGIParmList.Add(this.CombainCGIParms(strParmList));
                    strParmList.Clear();
                }
                #endregion

                //----戻り値を再配置する
                if (nParmIndex > 0)             // == 0 パラメータナシ
                {
                    // When no group produced a request, the caller's arrays keep the values they
                    // came in with.
                    iCGIhttpMethod = iCGIhttpMethodList.ToArray();
                    strCGIName = strCGINameList.ToArray();
                    strCGIParm = strCGIParmList.ToArray();
                }

                result = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_OK, DeviceCtrl.DLL_OK);
            }
            catch (AdminConsoleException aex)
            {
                exceptionOnAdmin = aex;
                this.WriteAppLog(exceptionOnAdmin);
                result = exceptionOnAdmin.ErrorCode;
            }
            catch (Exception ex)
            {
                exceptionOnNet = ex;
                this.WriteAppLog(exceptionOnNet);
                // A parsing exception, such as a negative length reaching Substring, ends here as
                // the upload-fail code and no arrays are returned.
                result = DeviceCtrl.MakeDllRetCode(DeviceCtrl.STR_DLLRET_UPLOAD_SETTINGS_FAIL, DeviceCtrl.STR_DLLRET_CAUSE_NETEXCEPTION);
            }
            finally
            {
                string cgiResult;
                if (DeviceCtrl.IsSuccess(result) == true)
                {
                    cgiResult = "OK";
                }
                else
                {
                    cgiResult = "NG";
                }
                TimeSpan duration = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", duration.TotalSeconds, cgiResult));
            }

            return result;
        }
        #endregion

        #region 設定ファイルからアップロードするCGI・パラメータを作成

        /// <summary>
        /// 設定ファイルからアップロードするCGI・パラメータを作成
        /// </summary>
        /// <param name="strSetData"></param>
        /// <param name="iCGIhttpMethod"></param>
        /// <param name="strCGIName"></param>
        /// <param name="strCGIParm"></param>
        /// <param name="breboot"></param>
        /// <param name="camNwInfo"></param>
        /// <returns></returns>
        protected override int Setdata2ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo)
        {
            // Builds the network-level requests: bandwidth from the BWC line, and the speed from
            // the SPEED value. The speed is sent only when it differs from the value in camNwInfo,
            // and it is the only request flagged for a reboot wait. The ref arrays are replaced
            // only when at least one request was built.
            int result = DeviceCtrl.RESULT_OK;          // メソッドの戻り値

            List<string> strCGINameList = new List<string>();
            List<string> strCGIParmList = new List<string>();
            List<bool> blrebootlist = new List<bool>();

            int nParmIndex = 0;
            List<int> iCGIhttpMethodList = new List<int>();

            int idx = 0;
            int idx1 = 0;
            int len = 0;

            string scanSpeed = null;
            string bandwidth = null;
            string prevChar = null;
            AdminConsoleException exceptionOnAdmin = null;
            Exception exceptionOnNet = null;

            DateTime dtStart = DateTime.Now;

            try
            {
                #region 機種依存処理開始

                #region set_bandwidth・network(設定ファイルから文字列解析)
                // 帯域制御:BWCは' 'を含んでいる
                for (idx = 0; idx <= strSetData.Length; )
                {
                    // Same line-start search as for "BW," above. An occurrence of "BWC" that is
                    // not at a line start is passed over.
                    idx = strSetData.IndexOf("BWC", idx);
                    if (idx < 0)
                    {
                        break;
                    }

                    prevChar = (idx == 0) ? "\n" : strSetData.Substring(idx - 1, 1);
                    if (prevChar == "\n")
                    {
                        // 5 covers "BWC" plus the comma and the opening quote. For example,
                        // BWC,"1024" at index 0 gives idx1 = 5, and with LF at 11, len = 11 - 2 -
                        // 5 = 4.
                        idx1 = idx + 5;
                        len = strSetData.IndexOf("\n", idx1) + (-2 - idx1);      // -2 は末尾の引用符とCR
                        if (len < 0)
                        {
                            len = strSetData.IndexOf("\"", idx1) - idx1;
                        }
                        bandwidth = strSetData.Substring(idx1, len);

                        nParmIndex++;
                        iCGIhttpMethodList.Add(DeviceCtrl.HTTP_METHODS_CGI_POST);
                        strCGINameList.Add(string.Format(@"/cgi-bin/set_bandwidth"));
                        strCGIParmList.Add(string.Format("bandwidth={0}", bandwidth));
                        // A bandwidth change is marked as needing no reboot wait.
                        blrebootlist.Add(false);
                        break;
                    }
                    idx++;
                }

                //----SPEEDは、カメラに履歴が残る問題があるので、内容が違う場合のみ送信する。
                idx = 0;
                // The first "SPEED" anywhere in the text is used, with no line-start check.
                idx = strSetData.IndexOf("SPEED", 0);

                if (idx >= 0)
                {
                    // 7 covers "SPEED" plus the comma and the opening quote.
                    idx1 = idx + 7;
                    len = strSetData.IndexOf("\n", idx1) + (-2 - idx1);      // -2 は末尾の引用符とCR
                    if (len < 0)
                    {
                        len = strSetData.IndexOf("\"", idx1) - idx1;
                    }
                    scanSpeed = strSetData.Substring(idx1, len);
                    // Only a value that differs from the camera's current speed is sent. If
                    // camNwInfo is null, this line throws, and the handler below returns the
                    // upload-fail code.
                    if (scanSpeed != camNwInfo.GetNetworkSpeed)
                    {
                        nParmIndex++;
                        iCGIhttpMethodList.Add(DeviceCtrl.HTTP_METHODS_CGI_POST);
                        strCGINameList.Add(string.Format(@"/cgi-bin/network"));
                        strCGIParmList.Add(string.Format("speed={0}", scanSpeed));
                        // A speed change is the request that makes UploadSetdata2 wait for a
                        // reboot.
                        blrebootlist.Add(true);

                    }
                }
                #endregion

                if (nParmIndex > 0)             // == 0 パラメータナシ
                {
                    iCGIhttpMethod = iCGIhttpMethodList.ToArray();
                    strCGIName = strCGINameList.ToArray();
                    strCGIParm = strCGIParmList.ToArray();
                    breboot = blrebootlist.ToArray();
                }

                #endregion

                result = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_OK, DeviceCtrl.DLL_OK);

            }
            catch (AdminConsoleException aex)
            {
                exceptionOnAdmin = aex;
                this.WriteAppLog(exceptionOnAdmin);
                result = exceptionOnAdmin.ErrorCode;
            }
            catch (Exception ex)
            {
                exceptionOnNet = ex;
                this.WriteAppLog(exceptionOnNet);
                result = DeviceCtrl.MakeDllRetCode(DeviceCtrl.STR_DLLRET_UPLOAD_SETTINGS_FAIL, DeviceCtrl.STR_DLLRET_CAUSE_NETEXCEPTION);
            }
            finally
            {
                string cgiResult;
                if (DeviceCtrl.IsSuccess(result) == true)
                {
                    cgiResult = "OK";
                }
                else
                {
                    cgiResult = "NG";
                }
                TimeSpan duration = DateTime.Now - dtStart;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}", duration.TotalSeconds, cgiResult));
            }

            return result;
        }
        #endregion

        #endregion

        #region 装置コードに対する装置値テーブルを作る
        /// <summary>
        /// 「音声入力感度」に対する装置値テーブルを作る
        /// </summary>
        protected override void CreateDeviceValTableAudioSens()
        {
            // Uses the base table unchanged, as do the JPEG resolution, MPEG resolution, bandwidth
            // and motion-sensitivity overrides below.
            base.CreateDeviceValTableAudioSens();
        }

        /// <summary>
        /// 「JPEG映像解像度」に対する装置値テーブルを作る
        /// </summary>
        protected override void CreateDeviceValTableJpegResolution()
        {
            base.CreateDeviceValTableJpegResolution();
        }
        
        /// <summary>
        /// 「MPEG映像解像度」に対する装置値テーブルを作る
        /// </summary>
        protected override void CreateDeviceValTableMpegResolution()
        {
            base.CreateDeviceValTableMpegResolution();
        }

        /// <summary>
        /// 「配信優先」に対する装置値テーブルを作る
        /// </summary>
        protected override void CreateDeviceValTableMpegTransmissionPriority()
        {
            // Because blAdd is true, the comparison is true when the key exists. An existing table
            // is then replaced and a missing one is added, so this can run more than once without
            // a duplicate-key exception. The table maps index 0 to 0 and 1 to 1.
            bool blAdd = true;
            Dictionary<int, object> tblValue = new Dictionary<int, object>();
            tblValue.Add(0, 0);
            tblValue.Add(1, 1);
            if(blAdd == this.m_DeviceValTable.ContainsKey((int)DeviceCtrl.eCamParamCodes.CamCodeMpegTransmissionPriority))
            {
                m_DeviceValTable[(int)DeviceCtrl.eCamParamCodes.CamCodeMpegTransmissionPriority] = tblValue;
            }
            else
            {
                this.m_DeviceValTable.Add((int)DeviceCtrl.eCamParamCodes.CamCodeMpegTransmissionPriority, tblValue);
            }
        }

        /// <summary>
        /// 「フレームレート」に対する装置値テーブルを作る
        /// </summary>
        protected override void CreateDeviceValTableMpegFramerate()
        {
            bool blAdd = true;
            Dictionary<int, object> tblValue = new Dictionary<int, object>();
            // Maps the list index to the frame-rate text. For example, index 3 gives "7.5" and
            // index 7 gives "30".
            tblValue.Add(0, "1");
            tblValue.Add(1, "3");
            tblValue.Add(2, "5");
            tblValue.Add(3, "7.5");
            tblValue.Add(4, "10");
            tblValue.Add(5, "15");
            tblValue.Add(6, "20");
            tblValue.Add(7, "30");
            if(blAdd == this.m_DeviceValTable.ContainsKey((int)DeviceCtrl.eCamParamCodes.CamCodeMpegFramerate))
            {
                m_DeviceValTable[(int)DeviceCtrl.eCamParamCodes.CamCodeMpegFramerate] = tblValue;
            }
            else
            {
                this.m_DeviceValTable.Add((int)DeviceCtrl.eCamParamCodes.CamCodeMpegFramerate, tblValue);
            }
        }

        /// <summary>
        /// 「帯域制御」に対する装置値テーブルを作る
        /// </summary>
        protected override void CreateDeviceValTableMpegBandwidth()
        {
            base.CreateDeviceValTableMpegBandwidth();
        }



        /// <summary>
        /// 「動作検知(感度)」に対する装置値テーブルを作る
        /// </summary>
        protected override void CreateDeviceValTableVmdDetectSensitive()
        {
            base.CreateDeviceValTableVmdDetectSensitive();
        }

        /// <summary>
        /// 「MPEG映像品質(レガッシ:通常)」のアップロード用文字列を作る
        /// （H.264選択時はアップロード用文字列CGI名・パラメータを切り替える。）
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts"></param>
        /// <returns></returns>
        protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // If the encode method was not read, nothing is added. If its value is 0, the CGI
            // names and parameter formats are switched to the H.264 set before the base method
            // builds the texts from those tables.
            PropCamera p = (PropCamera)deviceProperty;

            // --- 未取得はスルー
            if (!p.UploadTargetFlag[(int)DeviceCtrl.eCamParamCodes.CamCodeMpegEncodeMethod])
            {
                return DeviceCtrl.RESULT_OK;
            }

            int iKind = (int)p.GetValue((int)DeviceCtrl.eCamParamCodes.CamCodeMpegEncodeMethod);
            if (0 == iKind)
            {
                // The switch rewrites the instance's shared tables and stays in effect for later
                // calls. Nothing in this class restores the previous names when a non-zero method
                // is chosen.
                ChangeToMpegH264CGI();
            }

            return base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);
        }

        /// <summary>
        /// 「MPEG映像品質(SW系:高画質)」のアップロード用文字列を作る
        /// （H.264選択時はアップロード用文字列CGI名・パラメータを切り替える。）
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts"></param>
        /// <returns></returns>
        protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Same rule as CreateCgiTextMpeg, applied to the second MPEG text.
            PropCamera p = (PropCamera)deviceProperty;

            // --- 未取得はスルー
            if (!p.UploadTargetFlag[(int)DeviceCtrl.eCamParamCodes.CamCodeMpegEncodeMethod])
            {
                return DeviceCtrl.RESULT_OK;
            }

            int iKind = (int)p.GetValue((int)DeviceCtrl.eCamParamCodes.CamCodeMpegEncodeMethod);
            if (0 == iKind)
            {
                ChangeToMpegH264CGI();
            }

            return base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);
        }

        /// <summary>
        /// 「JPEG画像取得モード」のアップロード用文字列を作る
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts"></param>
        /// <returns></returns>
        protected override int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Emits the JPEG capture-mode change only when the stored value is uploadable,
            // supported and different from the camera's current IMAGESELECT value. Before choosing
            // 3M (value 1), it checks four camera pages and returns 17 if any of them shows a
            // 320-wide JPEG or JPEG speed priority setting. HTTP failures throw
            // AdminConsoleException with the status code, while parse failures and conflicts are
            // returned as codes.
            PropCamera p = (PropCamera)deviceProperty;

            // --- 未取得はスルー
            if (!p.UploadTargetFlag[(int)DeviceCtrl.eCamParamCodes.CamCodeJpegImageCaptureMode])
            {
                return DeviceCtrl.RESULT_OK;
            }

            // --- 非対応は何もしない
            if (!p.IsSupportProperty(p.ModelNo, (int)DeviceCtrl.eCamParamCodes.CamCodeJpegImageCaptureMode))
            {
                return DeviceCtrl.RESULT_OK;
            }

            // --- 必要なパラメータだけ出力する
            int itemCode = (int)p.GetValue((int)DeviceCtrl.eCamParamCodes.CamCodeJpegImageCaptureMode);


            // The current settings are read over the base's existing protocol object eq, not over
            // a new connection.
            WebResult result = this.eq.HttpGet(@"/cgi-bin/setdata", StdProtocolCommon.ResponseTypes.RECEIVE_RESPONSE_CHAR);
            if (false == eq.IsSuccess(result.StatusCode))
            {
                throw new AdminConsoleException(result.StatusCode);
            }

            string body, keyword;
            body = result.ResponseString;
            keyword = "IMAGESELECT,\"";
            string im = this.GetKeywordString(keyword, body, true);
            if (!string.IsNullOrEmpty(im))
            {
                string imType = string.Empty;
                // Value 0 is compared as "1.3m" and value 1 as "3m". For any other value imType
                // stays empty, and IndexOf of an empty string returns 0, so the method returns
                // here whenever IMAGESELECT had a value.
                if (0 == itemCode)
                {
                    imType = "1.3m";
                }
                else if (1 == itemCode)
                {
                    imType = "3m";
                }

                // Compares case-insensitively at the start of the current value, so "3M" matches a
                // requested 3m.
                if (0 == im.IndexOf(imType, StringComparison.CurrentCultureIgnoreCase))
                {
                    // --- 実際と同じなら設定する必要なし
                    return DeviceCtrl.RESULT_OK;
                }
            }

            #region [条件]取得画像サイズ3M
            if (1 == itemCode)
            {
                string param;

                //----[条件]1-1.常設SDカード有無
                //   常設SDカード有、localまたはperiod、320*240ならNG
                //   setup_sdcard.htmlについて　giUseSd==1(SDカード有)
                //                              gsSdMode=local(load)
                //                              または
                //                              iLocalPeriod==1(period※同一の機能)
                //                              sResolution=="320"(320×240)----JPEG
                //                              iResolution=="0"(最大)とすると、リサイズ対象
                result = this.eq.HttpGet(@"/admin/setup_sdcard.html", StdProtocolCommon.ResponseTypes.RECEIVE_RESPONSE_CHAR);
                if (false == eq.IsSuccess(result.StatusCode))
                {
                    throw new AdminConsoleException(result.StatusCode);
                }

                // SDカード検出
                param = this.FindKeywordByHtmlText(result.ResponseString, "var giUseSd =");
                if (string.IsNullOrEmpty(param))
                {
                    // A missing keyword on the page returns the parse-failure code without sending
                    // anything.
                    return DeviceCtrl.STR_DLLRET_CAUSE_FAILED_PARSE;
                }
                param = param.Replace(@";", string.Empty);
                param = param.Replace(@"""", string.Empty);

                int iSdCardCtl;
                iSdCardCtl = 0;
                // A value that fails to parse leaves 0, which counts as no SD card, so the later
                // checks are skipped.
                int.TryParse(param, out iSdCardCtl);
                if (1 == iSdCardCtl)
                {
                    // localチェック
                    param = this.FindKeywordByHtmlText(result.ResponseString, "var gsSdMode =");
                    if (string.IsNullOrEmpty(param))
                    {
                        return DeviceCtrl.STR_DLLRET_CAUSE_FAILED_PARSE;
                    }

                    // Matches "local" anywhere in the value, ignoring case.
                    if (0 <= param.IndexOf("local", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // JPEG解像度チェック
                        param = this.FindKeywordByHtmlText(result.ResponseString, "var sResolution =");
                        if (string.IsNullOrEmpty(param))
                        {
                            return DeviceCtrl.STR_DLLRET_CAUSE_FAILED_PARSE;
                        }

                        param = param.Replace(@";", string.Empty);
                        param = param.Replace(@"""", string.Empty);

                        int jpegSz;
                        jpegSz = 0;
                        int.TryParse(param, out jpegSz);
                        // With an SD card in local mode and a 320 JPEG resolution, 3M is refused
                        // with code 17 and no texts are added.
                        if (320 == jpegSz)
                        {
                            // --- NG
                            return 17;
                        }
                    }
                }
                // OK: SDCARDなしも含まれる
            }
            #endregion
            #region [条件]取得画像サイズ3M
            if (1 == itemCode)
            {
                string param;

                //----[条件]1-2.FTPタイマー設定
                //   iTimerCtr==1(タイマーFTP 有)、iResolution=320(320×240)ならNG
                //   setup_tcftp.htmlについて
                result = this.eq.HttpGet(@"/admin/setup_tcftp.html", StdProtocolCommon.ResponseTypes.RECEIVE_RESPONSE_CHAR);
                // Second check: with timer FTP enabled and resolution 320, 3M is refused.
                if (false == eq.IsSuccess(result.StatusCode))
                {
                    throw new AdminConsoleException(result.StatusCode);
                }

                // FTP MODEキーワード検出
                param = this.FindKeywordByHtmlText(result.ResponseString, "var iTimerCtr =");
                if (string.IsNullOrEmpty(param))
                {
                    return DeviceCtrl.STR_DLLRET_CAUSE_FAILED_PARSE;
                }

                param = param.Replace(@";", string.Empty);
                param = param.Replace(@"""", string.Empty);
                int tcFtpTimerCtl;
                tcFtpTimerCtl = 0;
                int.TryParse(param, out tcFtpTimerCtl);
                if (1 == tcFtpTimerCtl)
                {
                    // JPEG解像度チェック
                    param = this.FindKeywordByHtmlText(result.ResponseString, "var iResolution =");
                    if (string.IsNullOrEmpty(param))
                    {
                        return DeviceCtrl.STR_DLLRET_CAUSE_FAILED_PARSE;
                    }

                    param = param.Replace(@";", string.Empty);
                    param = param.Replace(@"""", string.Empty);
                    int jpegSz;
                    jpegSz = 0;
                    int.TryParse(param, out jpegSz);
                    if (320 == jpegSz)
                    {
                        // --- NG
                        return 17;
                    }
                }
            }
            #endregion 【条件】取得画像サイズ3M
            #region [条件]取得画像サイズ3M
            if (1 == itemCode)
            {
                string param;

                //----[条件]1-3.アラームFTP送信設定
                //   iFtpAlarm==1(アラームFTP 有)、sResolution=320(320×240)ならNG
                result = this.eq.HttpGet(@"/cgi-bin/get_alarm", StdProtocolCommon.ResponseTypes.RECEIVE_RESPONSE_CHAR);
                if (false == eq.IsSuccess(result.StatusCode))
                {
                    throw new AdminConsoleException(result.StatusCode);
                }

                // FTP MODEキーワード検出
                param = this.FindKeywordByHtmlText(result.ResponseString, "var iFtpAlarm =");
                if (string.IsNullOrEmpty(param))
                {
                    return DeviceCtrl.STR_DLLRET_CAUSE_FAILED_PARSE;
                }

                param = param.Replace(@";", string.Empty);
                param = param.Replace(@"""", string.Empty);
                int alarmFtpCtl;
                alarmFtpCtl = 0;
                int.TryParse(param, out alarmFtpCtl);
                if (1 == alarmFtpCtl)
                {
                    // JPEG解像度チェック
                    param = this.FindKeywordByHtmlText(result.ResponseString, "var sResolution =");
                    if (string.IsNullOrEmpty(param))
                    {
                        return DeviceCtrl.STR_DLLRET_CAUSE_FAILED_PARSE;
                    }
                    param = param.Replace(@";", string.Empty);
                    param = param.Replace(@"""", string.Empty);
                    int jpegSz;
                    jpegSz = 0;
                    int.TryParse(param, out jpegSz);
                    if (320 == jpegSz)
                    {
                        // --- NG
                        return 17;
                    }
                }
            }
            #endregion 【条件】取得画像サイズ3M
            #region [条件]取得画像サイズ3M
            if (1 == itemCode)
            {
                string param;
                //----[条件]1-4.配信優先設定
                //   priority==スピード配信(1)・active==jpeg(静止画撮像)ならNG
                result = this.eq.HttpGet(@"/admin/setup_system.html", StdProtocolCommon.ResponseTypes.RECEIVE_RESPONSE_CHAR);
                if (false == eq.IsSuccess(result.StatusCode))
                {
                    throw new AdminConsoleException(result.StatusCode);
                }

                // 配信優先キーワード検出
                param = this.FindKeywordByHtmlText(result.ResponseString, "var sPriority =");
                if (string.IsNullOrEmpty(param))
                {
                    return DeviceCtrl.STR_DLLRET_CAUSE_FAILED_PARSE;
                }

                param = param.Replace(@";", string.Empty);
                param = param.Replace(@"""", string.Empty);
                int priorityIndex;
                priorityIndex = 0;
                int.TryParse(param, out priorityIndex);
                if (1 == priorityIndex)
                {
                    // skindチェック
                    param = this.FindKeywordByHtmlText(result.ResponseString, "var skind =");
                    if (string.IsNullOrEmpty(param))
                    {
                        return DeviceCtrl.STR_DLLRET_CAUSE_FAILED_PARSE;
                    }
                    if (0 <= param.IndexOf("jpeg", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // --- NG
                        return 17;
                    }
                }
            }
            #endregion 【条件】取得画像サイズ3M

            string cgiParm1 = string.Empty;
            int i;

            // Two texts are added in this order: the JPEG resolution with value 1 for the setdata
            // CGI, then the capture mode itself for the config CGI. If either parameter cannot be
            // built, its code is returned, and with the second one failing, the first text stays
            // in the list.
            i = CreateCGIParm(eCamParamKinds.CamParmJpegResolution, 1, ref cgiParm1);
            if (0 != i)
            {
                return i;
            }
            CGIText cgiText = new CGIText();
            cgiText.CGIName = GetCgiName((int)DeviceCtrl.eCGINameCodesSW.CGINameCodeJpegSetdata);
            cgiText.CGIParm = cgiParm1;
            strCGITexts.Add(cgiText);

            cgiParm1 = string.Empty;
            i = CreateCGIParm(eCamParamKinds.CamParmJpegImageCaptureMode, itemCode, ref cgiParm1);
            if (0 != i)
            {
                return i;
            }
            cgiText = new CGIText();
            cgiText.CGIName = GetCgiName((int)DeviceCtrl.eCGINameCodesSW.CGINameCodeJpegConfig);
            cgiText.CGIParm = cgiParm1;
            strCGITexts.Add(cgiText);

            return DeviceCtrl.RESULT_OK;
        }
        
        /// <summary>
        /// 「動作検知枠」に関する指定文字列を作って、CGI1本を出来上がらせる
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts"></param>
        /// <returns></returns>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {

            // Builds one motion-area CGI from the stored areas: four coordinates per area, a fixed
            // preno=0, each area's active state, and a fixed sensitivity. Nothing is added unless
            // the motion-monitor value was read and is true.
            PropCamera p = (PropCamera)deviceProperty;

            // --- 未取得はスルー
            if (!p.UploadTargetFlag[(int)DeviceCtrl.eCamParamCodes.CamCodeVmdmon])
            {
                return DeviceCtrl.RESULT_OK;
            }

            if (!(bool)p.GetValue((int)DeviceCtrl.eCamParamCodes.CamCodeVmdmon))
            {
                return DeviceCtrl.RESULT_OK;
            }

            string cgiParm = null;
            List<string> cgiParmList = new List<string>();

            int seeker;
            int iRet;
            AlarmVmdArea dat;
            // The area count comes from the property itself, and each area gets 1-based numbering
            // in its parameters.
            int vmdarea_max = p.GetMaximumPropertyItemCount((int)DeviceCtrl.eCamParamCodes.CamCodeVmdArea);
            CGIText cgiText;

            // --- 検知枠座標
            if (true == p.IsSupportProperty(p.ModelNo, (int)DeviceCtrl.eCamParamCodes.CamCodeVmdArea))
            {
                cgiParm = null;
                if (0 < vmdarea_max)            // 検知枠の数でループ
                {
                    // For example, a maximum of 4 numbers the areas 1 to 4. A null area is
                    // skipped, which leaves a gap in the numbering rather than renumbering the
                    // rest.
                    for (int i = 1; i <= vmdarea_max; i++)
                    {
                        object dm = p.GetValue((int)DeviceCtrl.eCamParamCodes.CamCodeVmdArea, i - 1);
                        if (null != dm)
                        {
                            dat = (AlarmVmdArea)dm;
                            // The first coordinate that cannot be built returns its code at once,
                            // and no CGI text is added for any area.
                            if (0 != (iRet = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric, i, dat.PosTopLeft.X, ref cgiParm))) { return iRet; }
                            cgiParmList.Add(cgiParm);

                            if (0 != (iRet = CreateCGIParm(eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric, i, dat.PosTopLeft.Y, ref cgiParm))) { return iRet; }
                            cgiParmList.Add(cgiParm);

                            if (0 != (iRet = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric, i, dat.PosBottomRight.X, ref cgiParm))) { return iRet; }
                            cgiParmList.Add(cgiParm);

                            if (0 != (iRet = CreateCGIParm(eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric, i, dat.PosBottomRight.Y, ref cgiParm))) { return iRet; }
                            cgiParmList.Add(cgiParm);
                        }
                    }
                }
            }

            // --- プリセットポジション関連
            cgiParm = "preno=0";
            // preno=0 is always sent, even when no area coordinates were added.
            cgiParmList.Add(cgiParm);

            // 動作状態
            if (true == p.IsSupportProperty(p.ModelNo, (int)DeviceCtrl.eCamParamCodes.CamCodeVmdActiveState))
            {
                cgiParm = null;
                if (0 < vmdarea_max)            // 検知枠の数でループ
                {
                    for (seeker = 0; seeker < vmdarea_max; seeker++)
                    {
                        object oValue = p.GetValue((int)DeviceCtrl.eCamParamCodes.CamCodeVmdActiveState,  seeker);
                        if (null != oValue)
                        {
                            bool value = (bool)oValue;
                            // The stored bool is sent as 1 or 0 under the area's 1-based number.
                            iRet = CreateCGIParm(eCamParamKinds.CamParmVmdState, DeviceCtrl.eValueKinds.eValNumeric, seeker + 1, value == true ? 1 : 0, ref cgiParm);
                            if (0 != iRet)
                            {
                                return iRet;
                            }
                            cgiParmList.Add(cgiParm);
                        }
                    }
                }

                // 感度
                if (true == p.IsSupportProperty(p.ModelNo, (int)DeviceCtrl.eCamParamCodes.CamCodeVmdDetectSensitive))
                {
                    // The stored sensitivity is only checked for presence, and the parameter
                    // always carries 8. This happens only when active states are supported,
                    // because the check sits inside that block.
                    object oValue = p.GetValue((int)DeviceCtrl.eCamParamCodes.CamCodeVmdDetectSensitive, 0);
                    if (null != oValue)
                    {
                        cgiParm = "area_sens=8";
                        cgiParmList.Add(cgiParm);
                    }
                }
            }

            cgiText = new CGIText();
            cgiText.CGIName = GetCgiName((int)DeviceCtrl.eCGINameCodesSW.CGINameCodeVmdAreaDrive);
            // All collected parameters go out together in a single CGI text.
            cgiText.CGIParm = CombainCGIParms(cgiParmList);
            strCGITexts.Add(cgiText);

            return DeviceCtrl.RESULT_OK;
        }
        #endregion

        #endregion

        #region 専用メンバメソッド

        /// <summary>
        /// H.264用CGI名・パラメータ名切り替え
        /// </summary>
        private void ChangeToMpegH264CGI()
        {
            // Overwrites entries in the instance's CGI name table and parameter-format table with
            // their H.264 forms. Every later text built by this instance uses these forms.
            m_CgiNameTable[(int)DeviceCtrl.eCGINameCodesSW.CGINameCodeSetH264Mpeg] = "set_h264";
            m_CgiNameTable[(int)DeviceCtrl.eCGINameCodesSW.CGINameCodeSetH264Mpeg2] = "set_h264_2";

            m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegRtspMode2] = "h264_rtsp_mode2={0}";
            m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
            m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegQuality] = "h264_quality={0}";
            m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegTransmit] = "h264_transmit={0}";
            m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegResolution] = "h264_resolution={0}";
            m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegBandwidth] = "h264_bandwidth={0}";
            m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegIvop] = "h264_Ivop={0}";
            m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
        }
        #endregion

        #endregion
    }
}
