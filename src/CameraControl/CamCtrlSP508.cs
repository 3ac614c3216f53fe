/*
 * Turns a settings text into the list of camera CGI requests needed to upload it, for the SP508
 * model and the models derived from it. Setdata1ParamToUpload walks paired static tables: index i
 * of a tag table names what to look for in the text, and index i of the matching parameter table
 * names the CGI argument. Each value found becomes "param=value", and each group's pairs are
 * joined through CombainCGIParms into one request. The requests are returned as three parallel
 * arrays holding the HTTP method, the CGI path and the argument string. The other classes only fix
 * a model number and the settings file name and folder.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Windows;
using System.Security.Permissions;

using Lorvolin.Bus.AdminConsole;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcApplicationCtrl;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// カメラ制御 SP508クラス
    /// </summary>   
    public class CamCtrlSP508 : CameraControlBase
    {
        /// <summary>
        /// カメラ情報テーブル
        /// </summary>
        private static string[] SET_BASIC_396_TBL =
        {
            "UPSIDEDOWN",		/*天地逆さま変換解析用タグ*/
		};

        /// <summary>
        /// カメラ情報CGIパラメータテーブル
        /// </summary>
        private static string[] SET_BASIC_PARAM_396_TBL =
        {
            "upsidedown",		/*天地逆さま変換*/
		};

        /// <summary>
        /// 画質調整テーブル
        /// </summary>
        private static string[] IMAGE_ADJUST_355_TBL =
        {
            "WHITEBAL",		/*ホワイトバランス			解析用タグ*/
			"APERTURE",		/*鮮鋭度						解析用タグ*/
			"SENSITIVITY",	/*感度（スローシャッター）	解析用タグ*/
			"BLC",			/*逆光補正					解析用タグ*/
			"ALCELC",		/*電子絞り					解析用タグ*/
			"MEGASD",		/*超解像度					解析用タグ*/
			"SHUTTER",		/*シャッター速度			解析用タグ*/
			"AGC",			/*ゲイン（アナログ）		解析用タグ*/
			"DNR",			/*ノイズ抑制				解析用タグ*/
			"CHROMA",		/*彩度						解析用タグ*/
			"PEDESTAL",		/*ペデスタル				解析用タグ*/
			"BW,",			/*モノクロ表示(ON/OFF)		解析用タグ*/
			"BWLEVEL",		/*モノクロ表示レベル		解析用タグ*/
			"BWTIME",		/*モノクロ表示時間帯		解析用タグ*/
			"DARKCOMP",		/*暗部補正					解析用タグ*/
			"RVOL",			/*Rのレベル					解析用タグ*/
			"BVOL",			/*Bのレベル					解析用タグ*/
			"FACESD",		/*顔検出						解析用タグ*/
		};

        /// <summary>
        /// 画質調整CGIパラメータテーブル
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_355_TBL =
        {
            "whitebalance",			/*ホワイトバランス			*/
			"sharpness",			/*鮮鋭度					*/
			"slowshutter",			/*感度（スローシャッター）	*/
			"blc",					/*逆光補正					*/
			"alc_elc",				/*電子絞り					*/
			"sd",					/*超解像度					*/
			"shutter",				/*シャッター速度			*/
			"agc",					/*ゲイン（アナログ）		*/
			"dnr",					/*ノイズ抑制				*/
			"chroma",				/*彩度						*/
			"pedestal",				/*ペデスタル				*/
			"black_white",			/*モノクロ表示(ON/OFF)		*/
			"black_white_level",	/*モノクロ表示レベル		*/
			"black_white_time",		/*モノクロ表示時間帯		*/
			"dark_revise",			/*暗部補正					*/
			"rvol",					/*Rのレベル					*/
			"bvol",					/*Bのレベル					*/
			"sd_face",				/*顔検出						*/
		};

        /// <summary>
        /// 画質調整補助テーブル
        /// </summary>
        private static string[] IMAGE_ADJUST_355_TBL2 =
        {
		    "CGI_IMAGE_ADJUST_MASKAREA",   /*マスクエリア 解析用タグ*/
        };

        /// <summary>
        /// 画質調整補助CGIパラメータテーブル
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_355_TBL2 =
        {
		    "mask=set&maskarea",  /*マスクエリア*/
        };

        /// <summary>
        /// プライバシーマスクテーブル
        /// </summary>
        private static string[] PRIVACYMODE_355_TBL =
        {
			"PRVULX1",	/*プライバシマスク領域左上座標ＸＲｅｇｉｏｎ１  解析用タグ*/
            "PRVULY1",	/*プライバシマスク領域左上座標ＹＲｅｇｉｏｎ１*/
            "PRVBRX1",	/*プライバシマスク領域右下座標ＸＲｅｇｉｏｎ１*/
            "PRVBRY1",	/*プライバシマスク領域右下座標ＹＲｅｇｉｏｎ１*/
            "PRVULX2",	/*プライバシマスク領域左上座標ＸＲｅｇｉｏｎ２*/
            "PRVULY2",	/*プライバシマスク領域左上座標ＹＲｅｇｉｏｎ２*/
            "PRVBRX2",	/*プライバシマスク領域右下座標ＸＲｅｇｉｏｎ２*/
            "PRVBRY2",	/*プライバシマスク領域右下座標ＹＲｅｇｉｏｎ２*/
            "PRVMODE1",	/*プライバシマスク表示モードＭＡＳＫ１*/
            "PRVMODE2",	/*プライバシマスク表示モードＭＡＳＫ２*/
        };

        /// <summary>
        /// プライバシーマスクCGIパラメータテーブル
        /// </summary>
        private static string[] PRIVACYMODE_PARAM_355_TBL =
        {
            "area1_ulx",/*マスク１左上X座標*/
            "area1_uly",/*マスク１左上Y座標*/
            "area1_brx",/*マスク１右下X座標*/
            "area1_bry",/*マスク１右下Y座標*/
            "area2_ulx",/*マスク２左上X座標*/
            "area2_uly",/*マスク２左上Y座標*/
            "area2_brx",/*マスク２右下X座標*/
            "area2_bry",/*マスク２右下Y座標*/
            "zone1_display",/*マスク１表示モード*/
            "zone2_display",/*マスク２表示モード*/
        };



        /// <summary>
        /// VMDテーブル
        /// </summary>
        private static string[] VMDAREA_355_TBL =
        {
			"VMDULX1",	/*モーション検知複合モードＧＡ領域左上Ｘ座標  解析用タグ*/
            "VMDULY1",	/*モーション検知複合モードＧＡ領域左上Ｙ座標*/
            "VMDBRX1",	/*モーション検知複合モードＧＡ領域右下Ｘ座標*/
            "VMDBRY1",	/*モーション検知複合モードＧＡ領域右下Ｙ座標*/
            "VMDULX2",	/*モーション検知複合モードＧＢ領域左上Ｘ座標*/
            "VMDULY2",	/*モーション検知複合モードＧＢ領域左上Ｙ座標*/
            "VMDBRX2",	/*モーション検知複合モードＧＢ領域右下Ｘ座標*/
            "VMDBRY2",	/*モーション検知複合モードＧＢ領域右下Ｙ座標*/
            "VMDULX3",	/*モーション検知複合モードＧＣ領域左上Ｘ座標*/
            "VMDULY3",	/*モーション検知複合モードＧＣ領域左上Ｙ座標*/
            "VMDBRX3",	/*モーション検知複合モードＧＣ領域右下Ｘ座標*/
            "VMDBRY3",	/*モーション検知複合モードＧＣ領域右下Ｙ座標*/
            "VMDULX4",	/*モーション検知複合モードＧＤ領域左上Ｘ座標*/
            "VMDULY4",	/*モーション検知複合モードＧＤ領域左上Ｙ座標*/
            "VMDBRX4",	/*モーション検知複合モードＧＤ領域右下Ｘ座標*/
            "VMDBRY4",	/*モーション検知複合モードＧＤ領域右下Ｙ座標*/
            "VMDAREA",	/*モーション検知複合モードＧＡ動作モード*/
            "VMDAREA2",	/*モーション検知複合モードＧＢ動作モード*/
            "VMDAREA3",	/*モーション検知複合モードＧＣ動作モード*/
            "VMDAREA4",	/*モーション検知複合モードＧＤ動作モード*/
            "VMDSTATUS1",/*モーション検知複合モードＧＡアラーム状態*/
            "VMDSTATUS2",/*モーション検知複合モードＧＢアラーム状態*/
            "VMDSTATUS3",/*モーション検知複合モードＧＣアラーム状態*/
            "VMDSTATUS4",/*モーション検知複合モードＧＤアラーム状態*/
            "VMDSENSE",	/*モーション検知複合モードＧＡ検知感度*/
            "VMDSENSE2",	/*モーション検知複合モードＧＢ検知感度*/
            "VMDSENSE3",	/*モーション検知複合モードＧＣ検知感度*/
            "VMDSENSE4",	/*モーション検知複合モードＧＤ検知感度*/
            "VMDLIGHTC",	/*モーション検知複合モード中断感度*/			
        };

        /// <summary>
        /// VMDのCGIパラメータテーブル
        /// </summary>
        private static string[] VMDAREA_PARAM_355_TBL =
        {
            "area1_ulx",		/*マスク１左上X座標*/
            "area1_uly",		/*マスク１左上Y座標*/
            "area1_brx",		/*マスク１右下X座標*/
            "area1_bry",		/*マスク１右下Y座標*/
            "area2_ulx",		/*マスク２左上X座標*/
            "area2_uly",		/*マスク２左上Y座標*/
            "area2_brx",		/*マスク２右下X座標*/
            "area2_bry",		/*マスク２右下Y座標*/
            "area3_ulx",		/*マスク３左上X座標*/
            "area3_uly",		/*マスク３左上Y座標*/
            "area3_brx",		/*マスク３右下X座標*/
            "area3_bry",		/*マスク３右下Y座標*/
            "area4_ulx",		/*マスク４左上X座標*/
            "area4_uly",		/*マスク４左上Y座標*/
            "area4_brx",		/*マスク４右下X座標*/
            "area4_bry",		/*マスク４右下Y座標*/
            "area1_th",		/*マスク１閾値*/
            "area2_th",		/*マスク２閾値*/
            "area3_th",		/*マスク３閾値*/
            "area4_th",		/*マスク４閾値*/
            "area1_state",	/*マスク１動作モード*/
            "area2_state",	/*マスク２動作モード*/
            "area3_state",	/*マスク３動作モード*/
            "area4_state",	/*マスク４動作モード*/
            "area_sens",		/*マスク１検知感度*/
            "area_sens2",	/*マスク２検知感度*/
            "area_sens3",	/*マスク３検知感度*/
            "area_sens4",	/*マスク４検知感度*/
            "suspend_ld"		/*中断検知感度*/		
        };

        /// <summary>
        /// This class only reads m_CurSetupFileName and never assigns it, so the value depends
        /// entirely on whatever stored it before the call.
        /// </summary>
        protected string currentSetupFile { get { return m_CurSetupFileName; } }    //現在の付加情報設定ファイル名称
        /// <summary>
        /// Assigned once by the constructor and returned unchanged by SetupFolerName; nothing else
        /// in this class writes it.
        /// </summary>
        protected string setupFolder;         //付加情報設定ファイルフォルダパス
        /// <summary>
        /// Assigned once by the constructor and returned unchanged by NewSetupFileName; this class
        /// does not change it afterwards.
        /// </summary>
        protected string newSetupFile;        //付加情報設定ファイル名称

        /// <summary>
        /// 現在の付加情報設定ファイル名称を取得する
        /// </summary>
        public string CurSetupFileName
        {
            // Returns currentSetupFile, so it gives the current m_CurSetupFileName each time it is
            // read rather than a copy taken at construction.
            get { return currentSetupFile; }
        }

        /// <summary>
        /// 付加情報設定ファイルフォルダパスを取得する
        /// </summary>
        public string SetupFolerName
        {
            // Returns the folder set by the constructor, which is the root of drive C unless a
            // subclass or caller changes the protected field.
            get { return setupFolder; }
        }

        /// <summary>
        /// 付加情報設定ファイル名称を取得する
        /// </summary>
        public string NewSetupFileName
        {
            // Returns the file name set by the constructor; the name carries no folder, so it is
            // combined with SetupFolerName to form a full path.
            get { return newSetupFile; }
        }

         /// <summary>
        /// ModelNoプロパティ
        /// </summary>
        public override int ModelNo
        {
            // Fixed model number for this class; each class derived from it overrides it with its
            // own value, so reading it through a CamCtrlSP508 reference still returns the subclass
            // number.
            get { return 97; }
        }

        /// <summary>
        /// The base constructor runs first; this body then fills only the two settings file fields.
        /// </summary>
        public CamCtrlSP508()
            : base()
        {
            // The same file name is also assigned in every subclass constructor shown here.
            newSetupFile  = "iprosetup.dat";  //付加情報設定ファイル名称
            setupFolder   = "C:\\";           //付加情報設定フォルダー名称
        }

        /// <summary>
        /// 付加情報Set_data1パラメータ変換処理を行う
        /// </summary>
        /// <param name="strSetData">付加情報Set_data1パラメータ</param>
        /// <param name="iCGIhttpMethod">HTTPメソッド(1:GET 2:POST)</param>
        /// <param name="strCGIName">CGI名称</param>
		/// <param name="strCGIParm">CGI引数</param>
        /// <returns>処理結果(DLLReturnCode)</returns>
        protected override int Setdata1ParamToUpload(string strSetData, 
                                          ref int[] iCGIhttpMethod, 
                                          ref string[] strCGIName, 
                                          ref string[] strCGIParm)
        {
            // Start time, used only by the finally block to report how long the conversion took.
            DateTime dt = DateTime.Now;
            // retCode first counts the request groups queued. The count only decides whether the
            // output arrays are filled, and it is then overwritten with the success code. When
            // no tag is found, empty arrays are handed back.
            int retCode = 0;
            try
            {
                int ret                 = 0;
                int iFlg                = 0;
                string strGetData       = "";
                int iLen                = 0;
                // listCgiParm holds the "param=value" pairs of the group being scanned and is
                // cleared after each group is queued; the other three lists grow together, so
                // index i of each describes the same request.
                List<string> listCgiParm    = new List<string>();
                List<int> listCGIhttpMethod = new List<int>();
                List<string> listCGIName    = new List<string>();
                List<string> listCGIParm    = new List<string>();

                //カメラ情報取得
                for (int i = 0; i < SET_BASIC_396_TBL.Length; ++i)
                {
                    ret  = 0;
                    iFlg = 0;
                    iLen = 0;
                    // Only the first match of the tag is used. The value starts two characters
                    // after the tag and ends two characters before the next newline. For example,
                    // UPSIDEDOWN (10 characters) found at 0 gives iFlg 12, and a newline at 17
                    // gives iLen 17 - 2 - 12 = 3, so characters 12 to 14 are taken.
                    ret = strSetData.IndexOf(SET_BASIC_396_TBL[i], 0);
                    if (ret >= 0)
                    {
                        iFlg = ret + SET_BASIC_396_TBL[i].Length + 2;
                        iLen = strSetData.IndexOf("\n", iFlg) - 2 - iFlg;
                        // When no newline follows, IndexOf gives -1 and iLen turns negative, so
                        // the value instead runs up to the next double quote. If there is no quote
                        // either, Substring throws and the general catch returns its error code.
                        if (iLen < 0)
                        {
                            iLen = strSetData.IndexOf("\"", iFlg) - iFlg;
                        }
                        strGetData = strSetData.Substring(iFlg, iLen);

                        if (SET_BASIC_396_TBL[i] == "OSDNAME")
                        {
                            string osdName = strGetData.Trim();
                            if (string.IsNullOrEmpty(osdName))
                            {
                                //入力値＝ブランクの場合、"+"×16桁 ※置換してはいけない
                                strGetData = "++++++++++++++++";
                            }
                        }

                        //カメラ情報CGIパラメータ設定
                        listCgiParm.Add(string.Format("{0}={1}", SET_BASIC_PARAM_396_TBL[i], strGetData));
                    }
                }
                // A group yields a request only if at least one of its tags was found, and each
                // queued group adds one to retCode.
                if (listCgiParm.Count > 0)
                {
                    //upload用CGI発行依頼セット
                    ++retCode;
                    listCGIhttpMethod.Add((int)DeviceCtrl.MethodEnum.GET);
                    listCGIName.Add(string.Format("{0}{1}", "/cgi-bin/", CgiEnum.set_basic));
                    // All pairs found for the group go into the single argument string of this
                    // set_basic request.
                    listCGIParm.Add(CombainCGIParms(listCgiParm));
                    listCgiParm.Clear();
                }

                //画質調整情報取得
                for (int i = 0; i < IMAGE_ADJUST_355_TBL.Length; ++i)
                {
                    ret  = 0;
                    iFlg = 0;
                    iLen = 0;
                    // The BW, tag includes its comma, so it cannot match inside BWLEVEL or BWTIME.
                    // It is also accepted only at the start of a line, so the search repeats past
                    // any match preceded by another character.
                    if (IMAGE_ADJUST_355_TBL[i] == "BW,")
                    {
                        while (ret <= strSetData.Length)
                        {
                            ret = strSetData.IndexOf(IMAGE_ADJUST_355_TBL[i], ret);
                            if (ret < 0)
                            {
                                break;
                            }
                            // A match at position 0 has no preceding character, so the start of
                            // the text counts as the start of a line.
                            string strSetDatas = (0 == ret) ? "\n" : strSetData.Substring(ret - 1, 1);
                            if ("\n" == strSetDatas)
                            {
                                // Only one character is skipped after this tag because its length
                                // already includes the comma. For example, BW, found at 40 gives
                                // iFlg 40 + 3 + 1 = 44.
                                iFlg = ret + IMAGE_ADJUST_355_TBL[i].Length + 1;
                                iLen = strSetData.IndexOf("\n", iFlg) - 2 - iFlg;
                                if (iLen < 0)
                                {
                                    iLen = strSetData.IndexOf("\"", iFlg) - iFlg;
                                }
                                string strChk = strSetData.Substring(iFlg, iLen);
                                listCgiParm.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL[i], strChk));
                                // Only the first match at the start of a line is used.
                                break;
                            }
                            // Moves one past the rejected match so the next IndexOf finds a later
                            // one; the loop ends when no further match exists.
                            ret = ret + 1;
                        }
                    }
                    else
                    {
                        // The other image-adjust tags use their first match anywhere in the text,
                        // with the two-character offsets used elsewhere.
                        ret = strSetData.IndexOf(IMAGE_ADJUST_355_TBL[i], 0);
                        if (ret >= 0)
                        {
                            iFlg = ret + IMAGE_ADJUST_355_TBL[i].Length + 2;
                            iLen = strSetData.IndexOf("\n", iFlg) - 2 - iFlg;
                            if (iLen < 0)
                            {
                                iLen = strSetData.IndexOf("\"", iFlg) - iFlg;
                            }
                            strGetData = strSetData.Substring(iFlg, iLen);

                            //画質調整CGIパラメータ設定
                            listCgiParm.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL[i], strGetData));
                        }
                    }

                }
                // The image-adjust group queues three requests in this order: a get_camdetail read
                // with picture=detail, then two image_adjust requests with identical arguments.
                // All three count as one group in retCode.
                if (listCgiParm.Count > 0)
                {
                    //upload用CGI発行依頼セット
                    //カメラ基本情報取得
                    ++retCode;
                    listCGIhttpMethod.Add((int)DeviceCtrl.MethodEnum.GET);
                    listCGIName.Add(string.Format("{0}{1}", "/cgi-bin/", CgiEnum.get_camdetail));
                    listCGIParm.Add(string.Format("picture={0}", CgiEnum.detail));

                    listCGIhttpMethod.Add((int)DeviceCtrl.MethodEnum.GET);
                    listCGIName.Add(string.Format("{0}{1}", "/cgi-bin/", CgiEnum.image_adjust));
                    // CombainCGIParms is called twice on the same list, so both image_adjust
                    // requests carry the same argument string.
                    listCGIParm.Add(CombainCGIParms(listCgiParm));

                    listCGIhttpMethod.Add((int)DeviceCtrl.MethodEnum.GET);
                    listCGIName.Add(string.Format("{0}{1}", "/cgi-bin/", CgiEnum.image_adjust));
                    listCGIParm.Add(CombainCGIParms(listCgiParm));
                    listCgiParm.Clear();
                }

                for (int i = 0; i < IMAGE_ADJUST_355_TBL2.Length; ++i)
                {
                    ret  = 0;
                    iFlg = 0;
                    iLen = 0;

                    //マスクエリアの場合
                    if (IMAGE_ADJUST_355_TBL2[i] == "CGI_IMAGE_ADJUST_MASKAREA")
                    {
                        // The mask area value is found with the same offsets as the other tags,
                        // but it is re-encoded before it is sent.
                        ret = strSetData.IndexOf(IMAGE_ADJUST_355_TBL2[i], 0);
                        if (ret >= 0)
                        {
                            iFlg = ret + IMAGE_ADJUST_355_TBL2[i].Length + 2;
                            iLen = strSetData.IndexOf("\n", iFlg) - 2 - iFlg;
                            if (iLen < 0)
                            {
                                iLen = strSetData.IndexOf("\"", iFlg) - iFlg;
                            }

                            strGetData = strSetData.Substring(iFlg, iLen);
                            StringBuilder sbMaskArea = new StringBuilder();
                            string strChk = "";
                            // Only a 48-character value is converted. It is read as six groups of
                            // eight characters, each group forming one byte with its most
                            // significant bit first and written as two hex digits, which gives
                            // twelve digits. For example, the group 10000001 gives 128 + 1 = 129,
                            // written 81.
                            if (48 == strGetData.Length)
                            {
                                // j moves ahead by 8 on each pass (the + 7 below plus ++j), so k +
                                // j walks the eight characters of the current group, and j takes
                                // the values 0, 8, ..., 40.
                                for (int j = 0; j < strGetData.Length; ++j) 
                                {
                                    int intWk   = 0;
                                    int int4Bit = 7;
                                    for (int k = 0; k < 8; ++k)
                                    {
                                        int intChg  = 0;
                                        // int4Bit goes from 7 down to 0, so the first character of
                                        // the group supplies the highest bit.
                                        string strWk = strGetData.Substring(k + j, 1);
                                        // A character that is not a digit adds nothing but still
                                        // uses up its bit position, so it acts as a 0.
                                        if (int.TryParse(strWk, out intChg))
                                        {
                                            intWk = (intChg << int4Bit) + intWk;
                                        }
                                        int4Bit = int4Bit - 1;
                                    }
                                    sbMaskArea.Append(string.Format("{0:x2}", intWk));
                                    j = j + 7;
                                }
                            }
                            else
                            {
                                //ビット４８を追加（予備扱いのため”固定値”で省くことに変更）
                                sbMaskArea.Append("000000000000");
                            }
                            // sbMaskArea now holds twelve hex characters, either the converted
                            // bytes or the twelve zeros used for any other length. ToUpper then
                            // changes the lowercase output of x2 to uppercase.
                            strChk = sbMaskArea.ToString();

                            //16進数を文字列に変換する
                            strChk = strChk.ToUpper();

                            //画質調整補助CGIパラメータ設定
                            listCgiParm.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL2[i], strChk));
                        }
                    }
                    else
                    {
                        ret = strSetData.IndexOf(IMAGE_ADJUST_355_TBL2[i], 0);
                        if (ret >= 0)
                        {
                            iFlg = ret + IMAGE_ADJUST_355_TBL2[i].Length + 2;
                            iLen = strSetData.IndexOf("\n", iFlg) - 2 - iFlg;
                            if (iLen < 0)
                            {
                                iLen = strSetData.IndexOf("\"", iFlg) - iFlg;
                            }

                            strGetData = strSetData.Substring(iFlg, iLen);

                            //文字列を大文字に変換する
                            strGetData = strGetData.ToUpper(); 

                            //画質調整補助CGIパラメータ設定
                            listCgiParm.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_355_TBL2[i], strGetData));
                        }
                    }
                }
                // The mask area is queued with the same three-request pattern as the image-adjust
                // group, carrying only its own argument, and counts as one more group.
                if (listCgiParm.Count > 0)
                {
                    //upload用CGI発行依頼セット
                    ++retCode;
                    listCGIhttpMethod.Add((int)DeviceCtrl.MethodEnum.GET);
                    listCGIName.Add(string.Format("{0}{1}", "/cgi-bin/", CgiEnum.get_camdetail));
                    listCGIParm.Add(string.Format("picture={0}", CgiEnum.detail));

                    listCGIhttpMethod.Add((int)DeviceCtrl.MethodEnum.GET);
                    listCGIName.Add(string.Format("{0}{1}", "/cgi-bin/", CgiEnum.image_adjust));
                    listCGIParm.Add(CombainCGIParms(listCgiParm));

                    listCGIhttpMethod.Add((int)DeviceCtrl.MethodEnum.GET);
                    listCGIName.Add(string.Format("{0}{1}", "/cgi-bin/", CgiEnum.image_adjust));
                    listCGIParm.Add(CombainCGIParms(listCgiParm));
                    listCgiParm.Clear();
                }

                //プライバシーマスク情報取得
                for (int i = 0; i < PRIVACYMODE_355_TBL.Length; ++i)
                {
                    ret  = 0;
                    iFlg = 0;
                    iLen = 0;
                    // Each coordinate or display mode found becomes an area or zone argument, and
                    // all of them are sent in one privacymode request.
                    ret = strSetData.IndexOf(PRIVACYMODE_355_TBL[i], 0);
                    if (ret >= 0)
                    {
                        iFlg = ret + PRIVACYMODE_355_TBL[i].Length + 2;
                        iLen = strSetData.IndexOf("\n", iFlg) - 2 - iFlg;
                        if (iLen < 0)
                        {
                            iLen = strSetData.IndexOf("\"", iFlg) - iFlg;
                        }
                        strGetData = strSetData.Substring(iFlg, iLen);

                        //プライバシーマスクパラメータ設定
                        listCgiParm.Add(string.Format("{0}={1}", PRIVACYMODE_PARAM_355_TBL[i], strGetData));
                    }
                }
                if (listCgiParm.Count > 0)
                {
                    //upload用CGI発行依頼セット
                    ++retCode;
                    listCGIhttpMethod.Add((int)DeviceCtrl.MethodEnum.GET);
                    listCGIName.Add(string.Format("{0}{1}", "/cgi-bin/", CgiEnum.privacymode));
                    listCGIParm.Add(CombainCGIParms(listCgiParm));
                    listCgiParm.Clear();
                }

                //エンコード設定情報取得
                ret  = 0;
                // DISTCOMP is read outside the tables with the same offset rule: 10 is its eight
                // characters plus the two skipped. Its value is sent as the single argument
                // comp=value of a dist_comp request, without CombainCGIParms.
                ret = strSetData.IndexOf("DISTCOMP", 0);
                if (ret >= 0)
                {
                    iFlg = ret + 10;
                    iLen = strSetData.IndexOf("\n", iFlg) - 2 - iFlg;
                    if (iLen < 0)
                    {
                        iLen = strSetData.IndexOf("\"", iFlg) - iFlg;
                    }
                    strGetData = strSetData.Substring(iFlg, iLen);

                    ++retCode;
                    listCGIhttpMethod.Add((int)DeviceCtrl.MethodEnum.GET);
                    listCGIName.Add(string.Format("{0}{1}", "/cgi-bin/", CgiEnum.dist_comp));  
                    listCGIParm.Add(string.Format("comp={0}", strGetData));
                }

                //VMDエリア情報取得
                for (int i = 0; i < VMDAREA_355_TBL.Length; ++i)
                {
                    ret  = 0;
                    iFlg = 0;
                    iLen = 0;
                    // The VMD tags map by position to the area coordinates, thresholds, states,
                    // sensitivities and suspend_ld arguments of a single set_vmdarea request.
                    ret = strSetData.IndexOf(VMDAREA_355_TBL[i], 0);
                    if (ret >= 0)
                    {
                        iFlg = ret + VMDAREA_355_TBL[i].Length + 2;
                        iLen = strSetData.IndexOf("\n", iFlg) - 2 - iFlg;
                        if (iLen < 0)
                        {
                            iLen = strSetData.IndexOf("\"", iFlg) - iFlg;
                        }
                        // A length of zero, for example when the newline lies exactly two
                        // characters after iFlg, is widened to 2, so the two characters starting
                        // at iFlg are sent instead of an empty value.
                        if (iLen == 0)
                        {
                            iLen = 2;
                        }
                        
                        strGetData = strSetData.Substring(iFlg, iLen);

                        //VMDAREAパラメータ設定
                        listCgiParm.Add(string.Format("{0}={1}", VMDAREA_PARAM_355_TBL[i], strGetData));
                    }
                }
                if (listCgiParm.Count > 0)
                {
                    //upload用CGI発行依頼セット
                    ++retCode;
                    listCGIhttpMethod.Add((int)DeviceCtrl.MethodEnum.GET);
                    // This is the last group, so set_vmdarea is always the final request in the
                    // arrays when it is queued.
                    listCGIName.Add(string.Format("{0}{1}", "/cgi-bin/", CgiEnum.set_vmdarea));
                    listCGIParm.Add(CombainCGIParms(listCgiParm));
                    listCgiParm.Clear();
                }

                //CGI発行依頼確認
                if (retCode > 0)
                {
                    //正常の場合
                    iCGIhttpMethod = listCGIhttpMethod.ToArray();
                    // The arrays keep the order in which the groups were scanned: set_basic, the
                    // image-adjust trio, the mask area trio, privacymode, dist_comp and
                    // set_vmdarea, each present only if its tags were found.
                    strCGIName = listCGIName.ToArray();
                    strCGIParm = listCGIParm.ToArray();   
                }
                else
                {
                    iCGIhttpMethod = new int[0];
                    strCGIName = new string[0];
                    strCGIParm = new string[0];
                }

                //設定値反映成功
                retCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException ace)
            {
                //======================
                //例外処理
                //======================
                WriteAppLog(ace);
                // An AdminConsoleException carries its own error code, which is returned as it
                // stands after logging.
                retCode = ace.ErrorCode;
            }
            catch (Exception ex)
            {
                //======================
                //想定外のエラー
                //======================
                WriteAppLog(ex);
                // This branch is reached, for example, by a null input. The output arrays are
                // then left unassigned and this fixed error code is returned.
                retCode = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                // The finally block runs on success and on both error paths. Debug.WriteLine
                // output appears only in builds with DEBUG defined, and IsSuccess on retCode
                // decides whether OK or NG is printed.
                TimeSpan ts = DateTime.Now - dt;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", ts.TotalSeconds, DeviceCtrl.IsSuccess(retCode) ? "OK" : "NG"));
            }
            return retCode;
        }
    }
    #region S/Fサブクレス

    /// <summary>
    /// カメラ制御 SW559クラス
    /// </summary>   
    public class CamCtrlSW559 : CameraControlBase
    {
        /// <summary>
        /// This class derives from CameraControlBase directly, not from CamCtrlSP508, so it does
        /// not get the SP508 table conversion; it only fixes a model number and the settings file
        /// name and folder.
        /// </summary>
        protected string m_SetupFolerName;      //付加情報設定ファイルフォルダパス
        protected string m_NewSetupFileName;    //付加情報設定ファイル名称

        /// <summary>
        ///ModelNo取得プロパティ
        /// </summary>
        public override int ModelNo
        {
            // Model number reported for this class; it does not come from the SP508 chain.
            get { return 100; }
        }

        /// <summary>
        /// 現在の付加情報設定ファイル名称を取得する
        /// </summary>
        public string CurSetupFileName
        {
            // Reads the same m_CurSetupFileName as the other classes; this class never assigns it.
            get { return m_CurSetupFileName; }
        }

        /// <summary>
        /// 付加情報設定ファイルフォルダパスを取得する
        /// </summary>
        public string SetupFolerName
        {
            get { return m_SetupFolerName; }
        }

        /// <summary>
        /// 付加情報設定ファイル名称を取得する
        /// </summary>
        public string NewSetupFileName
        {
            get { return m_NewSetupFileName; }
        }

        /// <summary>
        /// The base constructor runs first; this body only sets the two settings file fields to the
        /// same strings the other classes use.
        /// </summary>
        public CamCtrlSW559()
            : base()
        {
            m_NewSetupFileName = "iprosetup.dat";   //付加情報設定ファイル名称
            m_SetupFolerName   = "C:\\";            //付加情報設定フォルダー名称
        }
    }

    /// <summary>
    /// カメラ制御 SF549クラス
    /// </summary>   
    public class CamCtrlSF549 : CameraControlBase
    {
        /// <summary>
        /// Like CamCtrlSW559, this class derives from CameraControlBase and only supplies a model
        /// number and the settings file name and folder.
        /// </summary>
        protected string m_SetupFolerName;      //付加情報設定ファイルフォルダパス
        protected string m_NewSetupFileName;    //付加情報設定ファイル名称

        /// <summary>
        ///ModelNo取得プロパティ
        /// </summary>
        public override int ModelNo
        {
            // Model number reported for this class.
            get { return 102; }
        }

        /// <summary>
        /// 現在の付加情報設定ファイル名称を取得する
        /// </summary>
        public string CurSetupFileName
        {
            get { return m_CurSetupFileName; }
        }

        /// <summary>
        /// 付加情報設定ファイルフォルダパスを取得する
        /// </summary>
        public string SetupFolerName
        {
            get { return m_SetupFolerName; }
        }

        /// <summary>
        /// 付加情報設定ファイル名称を取得する
        /// </summary>
        public string NewSetupFileName
        {
            get { return m_NewSetupFileName; }
        }

        /// <summary>
        /// Sets the settings file name and the root of drive C as its folder after the base
        /// constructor has run.
        /// </summary>
        public CamCtrlSF549()
            : base()
        {
            m_NewSetupFileName = "iprosetup.dat";   //付加情報設定ファイル名称
            m_SetupFolerName   = "C:\\";            //付加情報設定フォルダー名称
        }
    }

    /// <summary>
    /// カメラ制御 SF539クラス
    /// </summary>   
    public class CamCtrlSF539 : CameraControlBase
    {
        /// <summary>
        /// Another direct CameraControlBase subclass with the same settings file fields and
        /// properties as CamCtrlSF549, differing only in ModelNo.
        /// </summary>
        protected string m_SetupFolerName;      //付加情報設定ファイルフォルダパス
        protected string m_NewSetupFileName;    //付加情報設定ファイル名称

        /// <summary>
        ///ModelNo取得プロパティ
        /// </summary>
        public override int ModelNo
        {
            // Model number reported for this class.
            get { return 104; }
        }

        /// <summary>
        /// 現在の付加情報設定ファイル名称を取得する
        /// </summary>
        public string CurSetupFileName
        {
            get { return m_CurSetupFileName; }
        }

        /// <summary>
        /// 付加情報設定ファイルフォルダパスを取得する
        /// </summary>
        public string SetupFolerName
        {
            get { return m_SetupFolerName; }
        }

        /// <summary>
        /// 付加情報設定ファイル名称を取得する
        /// </summary>
        public string NewSetupFileName
        {
            get { return m_NewSetupFileName; }
        }

        /// <summary>
        /// Fills the two settings file fields after the base constructor has run.
        /// </summary>
        public CamCtrlSF539()
            : base()
        {
            m_NewSetupFileName = "iprosetup.dat";   //付加情報設定ファイル名称
            m_SetupFolerName   = "C:\\";            //付加情報設定フォルダー名称
        }
    }

    /// <summary>
    /// カメラ制御 SW558クラス
    /// </summary>   
    public class CamCtrlSW558 : CamCtrlSP508
    {
        /// <summary>
        /// This class inherits the CamCtrlSP508 settings conversion and changes only the model
        /// number and the file-name properties. These fields are separate from the base class's
        /// setupFolder and newSetupFile. The base constructor fills its own
        /// fields first and this constructor fills these, so both sets hold the same values after
        /// construction.
        /// </summary>
        protected string m_SetupFolerName;      //付加情報設定ファイルフォルダパス
        protected string m_NewSetupFileName;    //付加情報設定ファイル名称

        /// <summary>
        ///ModelNo取得プロパティ
        /// </summary>
        public override int ModelNo
        {
            // Overrides the SP508 value, so ModelNo read through a CamCtrlSP508 reference still
            // gives 99.
            get { return 99; }
        }

        /// <summary>
        /// 現在の付加情報設定ファイル名称を取得する
        /// </summary>
        public new string CurSetupFileName
        {
            // The new modifier hides the base property: callers typed as CamCtrlSP508 use the base
            // getter and callers typed as CamCtrlSW558 use this one. Both read m_CurSetupFileName,
            // so they agree.
            get { return m_CurSetupFileName; }
        }

        /// <summary>
        /// 付加情報設定ファイルフォルダパスを取得する
        /// </summary>
        public new string SetupFolerName
        {
            // Returns this class's own folder field rather than the base class's setupFolder.
            get { return m_SetupFolerName; }
        }

        /// <summary>
        /// 付加情報設定ファイル名称を取得する
        /// </summary>
        public new string NewSetupFileName
        {
            get { return m_NewSetupFileName; }
        }

        /// <summary>
        /// The SP508 constructor runs first and sets setupFolder and newSetupFile; this body then
        /// sets the hiding fields to the same strings.
        /// </summary>
        public CamCtrlSW558()
            : base()
        {
            m_NewSetupFileName = "iprosetup.dat";   //付加情報設定ファイル名称
            m_SetupFolerName   = "C:\\";            //付加情報設定フォルダー名称
        }
    }

    /// <summary>
    /// カメラ制御 SF548クラス
    /// </summary>   
    public class CamCtrlSF548 : CamCtrlSP508
    {
        /// <summary>
        /// As in CamCtrlSW558, these fields sit beside the base class's setupFolder and
        /// newSetupFile and receive the same strings. Which pair a caller reads depends on whether
        /// its reference is typed as CamCtrlSP508 or CamCtrlSF548.
        /// </summary>
        protected string m_SetupFolerName;      //付加情報設定ファイルフォルダパス
        protected string m_NewSetupFileName;    //付加情報設定ファイル名称

        /// <summary>
        ///ModelNo取得プロパティ
        /// </summary>
        public override int ModelNo
        {
            // Overrides the SP508 value, so ModelNo gives 101 even through a base-class reference.
            get { return 101; }
        }

        /// <summary>
        /// 現在の付加情報設定ファイル名称を取得する
        /// </summary>
        public new string CurSetupFileName
        {
            // Hides the base property with new; both read m_CurSetupFileName.
            get { return m_CurSetupFileName; }
        }

        /// <summary>
        /// 付加情報設定ファイルフォルダパスを取得する
        /// </summary>
        public new string SetupFolerName
        {
            get { return m_SetupFolerName; }
        }

        /// <summary>
        /// 付加情報設定ファイル名称を取得する
        /// </summary>
        public new string NewSetupFileName
        {
            get { return m_NewSetupFileName; }
        }

        /// <summary>
        /// Runs after the SP508 constructor and repeats its file name and folder in this class's
        /// own fields.
        /// </summary>
        public CamCtrlSF548()
            : base()
        {
            m_NewSetupFileName = "iprosetup.dat";   //付加情報設定ファイル名称
            m_SetupFolerName   = "C:\\";            //付加情報設定フォルダー名称
        }
    }

    /// <summary>
    /// カメラ制御 SF538クラス
    /// </summary>   
    public class CamCtrlSF538 : CamCtrlSP508
    {
        /// <summary>
        /// Also derives from CamCtrlSP508, so it gets the same settings conversion; only ModelNo
        /// and the hiding file fields are its own.
        /// </summary>
        protected string m_SetupFolerName;      //付加情報設定ファイルフォルダパス
        protected string m_NewSetupFileName;    //付加情報設定ファイル名称

        /// <summary>
        ///ModelNo取得プロパティ
        /// </summary>
        public override int ModelNo
        {
            // Overrides the SP508 value, so ModelNo gives 103 even through a base-class reference.
            get { return 103; }
        }

        /// <summary>
        /// 現在の付加情報設定ファイル名称を取得する
        /// </summary>
        public new string CurSetupFileName
        {
            // Hides the base property with new; both read m_CurSetupFileName.
            get { return m_CurSetupFileName; }
        }

        /// <summary>
        /// 付加情報設定ファイルフォルダパスを取得する
        /// </summary>
        public new string SetupFolerName
        {
            get { return m_SetupFolerName; }
        }

        /// <summary>
        /// 付加情報設定ファイル名称を取得する
        /// </summary>
        public new string NewSetupFileName
        {
            get { return m_NewSetupFileName; }
        }

        /// <summary>
        /// Runs after the SP508 constructor and assigns its own file name and folder fields the
        /// same values as the base class's.
        /// </summary>
        public CamCtrlSF538()
            : base()
        {
            m_NewSetupFileName = "iprosetup.dat";   //付加情報設定ファイル名称
            m_SetupFolerName   = "C:\\";            //付加情報設定フォルダー名称
        }
    }
    #endregion

}
