/*
 * Defines one camera model on top of CamCtrlSW175, with ModelNo fixed to its own number and paired
 * string tables mapping setting keys to parameter names. The tables cover camera-function, OSD,
 * image-adjust, mask-area and motion-detection settings. The constructor fills in a default setup
 * folder and file name that read-only properties expose. CurSetupFileName reports a field
 * inherited from the base class.
 */
namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// <summary>
	/// Apart from the ModelNo override, all behaviour here comes from CamCtrlSW175.
	/// </summary>
	public class CamCtrlST165 : CamCtrlSW175
	{
		#region 定数

		/* ST165用 */

		// カメラ機能動作設定
		private static string[] SET_CAMFUNC_384_TBL = new string[]
													 {
														 "PREHOME",
														 "PREAUTO",
														 "PRESELF",
														 "PREIMHOLD",
														 "ZOOM",
														 "PTZDPMODE"
													 };
		/// <summary>
		/// Holds six names, one for each key in SET_CAMFUNC_384_TBL at the same position; edit both
		/// tables together so their lengths stay equal.
		/// </summary>
		private static string[] SET_CAMFUNC_PARAM_384_TBL = new string[]
														   {
															   "hp",
															   "atmode",
															   "selfreturn",
															   "imghold",
															   "elzoom",
															   "ptz_display"
														   };

		// 基本設定（OSD設定のみ）
		private static string[] SET_BASIC_384_TBL = new string[]
													{
														"TIMEDISP",
														"OSDPOSI",
														"OSDNAMEDISP",
														"OSDNAME",
														// ST165 only
														"BRIGHTNESSDISP"
														// ここまで
													};
		/// <summary>
		/// Five names opposite the five keys in SET_BASIC_384_TBL; "bright_disp" pairs with
		/// "BRIGHTNESSDISP", the pair marked as ST165 only.
		/// </summary>
		private static string[] SET_BASIC_PARAM_384_TBL = new string[]
														  {
															  "time_display",
															  "display_place",
															  "camid_display",
															  "camid",
															  // ST165 only
															  "bright_disp"
															  // ここまで
														  };
		// 映像特性設定
		private static string[] IMAGE_ADJUST_384_TBL	= new string[]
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
															  "BW,",	// BW, BWONTIME, BWONDET
															  "DARKCOMP",
															  "RVOL",
															  "BVOL"
														  };
		/// <summary>
		/// Thirteen names, the same count as IMAGE_ADJUST_384_TBL; at index 9, "black_white" faces
		/// the key "BW,", whose comma belongs to the literal.
		/// </summary>
		private static string[] IMAGE_ADJUST_PARAM_384_TBL = new string[]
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
		/// Single-key table handled apart from the main image-adjust list and paired with
		/// IMAGE_ADJUST_PARAM_384_TBL2.
		/// </summary>
		private static string[] IMAGE_ADJUST_384_TBL2 = new string[]
													   {
														   "CGI_IMAGE_ADJUST_MASKAREA"
													   };
		/// <summary>
		/// This one entry already contains '=' and '&amp;' inside the string, unlike the bare names
		/// in the other tables.
		/// </summary>
		private static string[] IMAGE_ADJUST_PARAM_384_TBL2 =	new string[]
																{
																	"mask=set&maskarea"
																};

		/// <summary>
		/// Thirty keys in order: sixteen coordinate keys in four groups of four, four VMDAREA keys,
		/// PRENO, four status keys, and five marked ST165 only.
		/// </summary>
		private static string[] VMDAREA_384_TBL			= new string[]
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
															  // ST165 only
															  "VMDSENSE",
															  "VMDSENSE2",
															  "VMDSENSE3",
															  "VMDSENSE4",
															  "VMDLIGHTC"
															  // ここまで
														  };
		/// <summary>
		/// Kept in step with VMDAREA_384_TBL, thirty entries each; "preno=0" sits at index 20
		/// opposite "PRENO" and includes its value.
		/// </summary>
		private static string[] VMDAREA_PARAM_384_TBL	= new string[]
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
															  // ST165 only
															  "area_sens",
															  "area_sens2",
															  "area_sens3",
															  "area_sens4",
															  "suspend_ld"
															  // ここまで
														  };
		#endregion

		#region フィールド
		/// <summary>
		/// Given the value C:\ by the constructor, written as "C:\\" because a single backslash
		/// starts an escape.
		/// </summary>
		protected string m_SetupFolerName;
		/// <summary>
		/// Starts as "iprosetup.dat"; protected, so derived classes can change it.
		/// </summary>
		protected string m_NewSetupFileName;
		#endregion

		#region プロパティ
		/// <summary>
		/// A constant return, so the number does not depend on any instance state.
		/// </summary>
		public override int ModelNo
		{
			get
			{
				return 108;		// WJ-ST165
			}
		}
		/// <summary>
		/// Exposes the inherited m_CurSetupFileName; nothing in this class writes it.
		/// </summary>
		public string CurSetupFileName
		{
			get
			{
				return m_CurSetupFileName;
			}
		}
		
		/// <summary>
		/// No setter; only code in this class or a subclass can change the folder, through the
		/// protected field.
		/// </summary>
		public string SetupFolerName
		{
			get 
			{
				return m_SetupFolerName;
			}
		}

		public string NewSetupFileName
		{
			get
			{
				return m_NewSetupFileName;
			}
		}
		#endregion

		#region メソッド

		#region public CamCtrlST165();
		/// <summary>
		/// Runs after the base constructor, so these defaults are set after the base class's own
		/// initialization.
		/// </summary>
		public CamCtrlST165()
		{
			// フィールドの初期化
			m_NewSetupFileName = "iprosetup.dat";
			m_SetupFolerName = "C:\\";
		}
		#endregion

		#endregion
	}

}
