using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;


namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// Takes all camera traffic and settings parsing from CamCtrlSW175 and changes only the model
    /// number and its own setup-file fields. Its tables are private statics, which CamCtrlSW175's
    /// inherited methods never see: those methods read CamCtrlSW175's tables of the same names.
    /// </summary>
    public class CamCtrlSW172:CamCtrlSW175
    {
        #region 定義
        #region - 設定ファイル関連 -
        //設定ファイル内文字列
        // カメラ機能設定
        private static string[] SET_CAMFUNC_384_TBL =
        {
            "PREHOME",
            "PREAUTO",
            "PRESELF",
            "PREIMHOLD",
            "ZOOM",
            "PTZDPMODE"
        };

        // カメラ機能設定(Parm名)
        private static string[] SET_CAMFUNC_PARAM_384_TBL =
        {
            "hp",
            "atmode",
            "selfreturn",
            "imghold",
            "elzoom",
            "ptz_display"
        };

        // 基本設定情報
        private static string[] SET_BASIC_384_TBL =
        {
            "TIMEDISP",       //タイトル表示SW:カメラIDの①表示：時刻
            "OSDPOSI",        //タイトル表示SW:カメラIDの②表示場所
            "OSDNAMEDISP",    //タイトル表示SW:カメラIDの②表示SW
            "OSDNAME",        //タイトル表示SW:カメラIDの②表示内容
            "BRIGHTNESSDISP",  //タイトル表示SW:カメラIDの④表示：映像レベル
        };

        // 基本設定情報(パラメータ名)
        private static string[] SET_BASIC_PARAM_384_TBL =
        {
            "time_display",         //タイトル表示SW:カメラIDの①表示：時刻
            "display_place",        //タイトル表示SW:カメラIDの②表示場所
            "camid_display",        //タイトル表示SW:カメラIDの②表示SW
            "camid",                //タイトル表示SW:カメラIDの②表示内容
            "bright_disp",          //タイトル表示SW:カメラIDの④表示：映像レベル
        };

        // 画質調整情報
        private static string[] IMAGE_ADJUST_384_TBL =
        {
            "WHITEBAL",     //ホワイトバランス
            "APERTURE",     //鮮鋭度 
            "SENSITIVITY",  //スローシャッター
            "BLC",          //バックライト補正
            "ALCELC",       //オートゲインコントロール
            "AGC",          //AGCレベル
            "DNR",          //DNRレベル
            "CHROMA",       //色の濃さ
            "PEDESTAL",     //ノイズレベル
            "BW,",          //白黒モード　※部分一致のため，末尾に「,」を付与
            "DARKCOMP",     //低照度補正
            "RVOL",         //赤の入出力レベル
            "BVOL"          //青の入出力レベル
        };

        // 画質調整情報（画質調整情報）
        private static string[] IMAGE_ADJUST_PARAM_384_TBL =
        {
            "whitebalance",         //ホワイトバランス
            "sharpness",            //鮮鋭度
            "slowshutter",          //スローシャッター
            "blc",                  //バックライト補正
            "alc_elc",              //オートゲインコントロール
            "agc",                  //AGCレベル
            "dnr",                  //DNRレベル
            "chroma",               //色の濃さ
            "pedestal",             //ノイズレベル
            "black_white",          //白黒モード
            "dark_revise",          //低照度補正
            "rvol",                 //赤の入出力レベル
            "bvol"                  //青の入出力レベル
        };

        // 画質調整情報(プライバシーマスク)
        private static string[] IMAGE_ADJUST_384_TBL2 =
        {
            "CGI_IMAGE_ADJUST_MASKAREA"     //プライバシーマスク
        };

        // 画質調整情報(プライバシーマスク)（画質調整情報）
        private static string[] IMAGE_ADJUST_PARAM_384_TBL2 =
        {
            "mask=set&maskarea"     //プライバシーマスク
        };

        // 移動物体検知設定
        private static string[] VMDAREA_384_TBL =
        {
            "VMDULX1",      //エリア１検知枠開始Ｘ座標 
            "VMDULY1",      //エリア１検知枠開始Ｙ座標 
            "VMDBRX1",      //エリア１検知枠終了Ｘ座標
            "VMDBRY1",      //エリア１検知枠終了Ｙ座標

            "VMDULX2",      //エリア２検知枠開始Ｘ座標 
            "VMDULY2",      //エリア２検知枠開始Ｙ座標 
            "VMDBRX2",      //エリア２検知枠終了Ｘ座標
            "VMDBRY2",      //エリア２検知枠終了Ｙ座標

            "VMDULX3",      //エリア３検知枠開始Ｘ座標 
            "VMDULY3",      //エリア３検知枠開始Ｙ座標 
            "VMDBRX3",      //エリア３検知枠終了Ｘ座標
            "VMDBRY3",      //エリア３検知枠終了Ｙ座標

            "VMDULX4",      //エリア４検知枠開始Ｘ座標 
            "VMDULY4",      //エリア４検知枠開始Ｙ座標 
            "VMDBRX4",      //エリア４検知枠終了Ｘ座標
            "VMDBRY4",      //エリア４検知枠終了Ｙ座標

            "VMDAREA",      //エリア１しきい値
            "VMDAREA2",     //エリア２しきい値
            "VMDAREA3",     //エリア３しきい値
            "VMDAREA4",     //エリア４しきい値

            "PRENO",        //「エリア検出時に表示する定型文章番号」 
            "VMDSTATUS1",   //エリア１状態 
            "VMDSTATUS2",   //エリア２状態 
            "VMDSTATUS3",   //エリア３状態 
            "VMDSTATUS4",   //エリア４状態 
            "VMDSENSE",     //感度
            "VMDSENSE2",    //侵入速度
            "VMDSENSE3",    //移動方向
            "VMDSENSE4",    //最小サイズ
            "VMDLIGHTC",    //照明制御抑止
        };

        // 移動検出設定設定パラメータ
        private static string[] VMDAREA_PARAM_384_TBL =
        {
            "area1_ulx",    //エリア１検知枠開始Ｘ座標
            "area1_uly",    //エリア１検知枠開始Ｙ座標 
            "area1_brx",    //エリア１検知枠終了Ｘ座標
            "area1_bry",    //エリア１検知枠終了Ｙ座標
            
            "area2_ulx",    //エリア２検知枠開始Ｘ座標
            "area2_uly",    //エリア２検知枠開始Ｙ座標 
            "area2_brx",    //エリア２検知枠終了Ｘ座標
            "area2_bry",    //エリア２検知枠終了Ｙ座標

            "area3_ulx",    //エリア３検知枠開始Ｘ座標
            "area3_uly",    //エリア３検知枠開始Ｙ座標 
            "area3_brx",    //エリア３検知枠終了Ｘ座標
            "area3_bry",    //エリア３検知枠終了Ｙ座標

            "area4_ulx",    //エリア４検知枠開始Ｘ座標
            "area4_uly",    //エリア４検知枠開始Ｙ座標 
            "area4_brx",    //エリア４検知枠終了Ｘ座標
            "area4_bry",    //エリア４検知枠終了Ｙ座標

            "area1_th",     //エリア１しきい値
            "area2_th",     //エリア２しきい値
            "area3_th",     //エリア３しきい値
            "area4_th",     //エリア４しきい値

            "preno=0",      //「エリア検出時に表示する定型文章番号」 
            "area1_state",  //エリア１状態 
            "area2_state",  //エリア２状態 
            "area3_state",  //エリア３状態 
            "area4_state",  //エリア４状態 
            "area_sens",    //感度
            "area_sens2",   //侵入速度
            "area_sens3",   //移動方向
            "area_sens4",   //最小サイズ
            "suspend_ld"    //照明制御抑止
        };
        #endregion
        #endregion

        #region プロパティ
        /// <summary>
        /// Overrides the virtual ModelNo, so code in CamCtrlSW175 and its bases that reads ModelNo
        /// gets SW172_RE for this object.
        /// </summary>
        public override int ModelNo {
            get { return (int)DeviceCtrl.ModelNoEnum.SW172_RE; }
        }

        /// <summary>
        /// Hides CamCtrlSW175.CurSetupFileName rather than overriding it; both read m_CurSetupFileName.
        /// The two properties below hide CamCtrlSW175's too: through a CamCtrlSW175 reference the
        /// base getters run and return its own fields.
        /// </summary>
        public string CurSetupFileName
        {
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

        #region 変数
        // 設定情報取得関連

        //設定ファイルアップロード関連
        protected string m_SetupFolerName;    //設定対象ファイルフォルダ名
        /// <summary>
        /// These fields are separate from CamCtrlSW175's SetupFolder and NewSetupFile; setting one
        /// pair does not change the other.
        /// </summary>
        protected string m_NewSetupFileName;  //新規作成ファイル名
        #endregion

        #region コンストラクタ
        /// <summary>
        /// CamCtrlSW175's constructor runs first and sets its own fields to the same two values. As
        /// there, base.Dispose(true) runs only if something throws before the flag is set, and the
        /// exception still propagates.
        /// </summary>
        public CamCtrlSW172()
        {
            bool disposed = false;
            try
            {
                m_NewSetupFileName = "iprosetup.dat";  //新規作成ファイル名
                m_SetupFolerName = "C:\\";
                disposed = true;
            }
            finally
            {
                //コンストラクタが例外で終了したときはDisposeを呼び出す。
                if (false == disposed)
                {
                    base.Dispose(true);
                }
            }
        }
        #endregion
    }
}
