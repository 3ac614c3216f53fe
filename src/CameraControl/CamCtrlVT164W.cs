/*
 * Defines the model-110 variant of CamCtrlVT164. It changes the model number and declares its own
 * name/parameter table pairs: there is no PRIVACY_BUTTON camera entry and no SHUTTER image entry,
 * and there is an added display-settings pair. Its CurSetupFileName, SetupFolerName and
 * NewSetupFileName are not overrides; they hide the base getters of the same names, so the getter
 * that runs depends on the static type of the reference. Its constructor runs after the base one
 * and fills its own folder and file-name fields with the same literals the base stores in its
 * fields.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// カメラ型番ごとに異なる付加機能の情報を取得/設定するクラス(年度:06 機種No:110)
    /// </summary>
    /// <remarks>
    /// ファイル入出力を行うため、Disposeでファイル破棄を行うこと。
    /// </remarks>
    public class CamCtrlVT164W : CamCtrlVT164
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
			"PTZDPMODE"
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
			"ptz_display"
        };

        /// <summary>
        /// 獲得するカメラ表示設定項目テーブル
        /// </summary>
        private static string[] SET_BASIC_384_TBL =
        {
            "TIMEDISP",   
            "OSDPOSI",
            "OSDNAMEDISP",  
            "OSDNAME",
            "BRIGHTNESSDISP" 
        };

        /// <summary>
        /// 獲得するカメラ表示設定項目CGIパラメータテーブル
        /// </summary>
        private static string[] SET_BASIC_PARAM_384_TBL =
        {
            "time_display",   
            "display_place",
            "camid_display",  
            "camid",
            "bright_disp" 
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
        /// 設定情報データ保存先パス名
        /// </summary>
        protected string m_SetupFolerName;

        /// <summary>
        /// 取得した設定情報一時保存ファイル名
        /// </summary>
        protected string m_NewSetupFileName;




        /// <summary>
        /// カメラユニットの年度/機種Noを返す
        /// </summary>
        /// <remarks>
        /// 派生クラスでのみ実装する
        /// </remarks>
        public override int ModelNo
        {
            // This overrides the base value of 111, so ModelNo returns 110 whether it is read
            // through a CamCtrlVT164W reference or through a CamCtrlVT164 reference to the same
            // object.
            get { return 110; }
        }

        /// <summary>
        /// カメラユニット設定情報ファイル名
        /// </summary>
        public string CurSetupFileName
        {
            // Reads the same m_CurSetupFileName field as the base getter, so hiding the base
            // getter changes nothing about the value.
            get
            { return m_CurSetupFileName; }
        }

        /// <summary>
        /// 設定情報データ保存先パス名
        /// </summary>
        public string SetupFolerName
        {
            // Returns this class's m_SetupFolerName rather than the base SetupFolder2; after
            // construction both hold the root of drive C.
            get
            { return m_SetupFolerName; }

        }

        /// <summary>
        /// 取得した設定情報一時保存ファイル名
        /// </summary>
        public string NewSetupFileName
        {
            // Returns m_NewSetupFileName, which is set to the same file name that the base
            // constructor stores in NewSetupFile2.
            get
            { return m_NewSetupFileName; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <remarks>
        /// なし
        /// </remarks>
        public CamCtrlVT164W()
        {
            // By the time this body runs, the CamCtrlVT164 constructor has already set
            // SetupFolder2 and NewSetupFile2.
            try
            {
                m_NewSetupFileName = "iprosetup.dat";
                m_SetupFolerName = "C:\\";
          
            }
            catch
            {
                // コンストラクタでエラーになったらDisposeを呼び出さないため、
                // この時点で不要になったリソースを明示的に破棄する
                Dispose(true);
                // Rethrows the same exception after the cleanup, so construction fails with its
                // original stack trace.
                throw;
            }
        }
    }
}
