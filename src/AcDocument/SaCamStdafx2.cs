using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcDocument
{
	/// <summary>
	/// Shared state of the legacy camera engine (one slot per camera, slot CAMERA_MAX the work
	/// slot), its model and type tables, and the text helpers its steps parse the camera pages with.
	/// </summary>
	public static class SaCamStdafx2
	{
		#region Types
		/// <summary>
		/// Codes of the legacy engine: mode numbers of the NP1000 steps, results of cmp_CAM_inf and
		/// the execution states the workers report through CheckExe.
		/// </summary>
		public enum eCamStart
		{
			/// <summary>Start kind: normal start (st_mode).</summary>
			START_Normal = 0,
			/// <summary>Up/down kind: upload and download (xUpDnMode).</summary>
			START_UpDown = 1,
			/// <summary>Mode: read getinfo.</summary>
			START_CgiGetInfo = 2,
			/// <summary>Mode after getinfo was read.</summary>
			START_CgiGetInfo_OK1 = 3,
			/// <summary>Mode: read the network settings.</summary>
			START_GetSetupNetwork = 3,
			/// <summary>Mode after the network settings were read (SNMP settings).</summary>
			START_GetSetupNetwork_OK = 4,
			/// <summary>Mode: open FTP on the camera (set_server).</summary>
			START_SetFtpServer = 5,
			/// <summary>Mode after FTP was opened.</summary>
			START_SetFtpServer_OK = 6,
			/// <summary>Mode: FTP download of the settings.</summary>
			START_FTP_Load = 6,
			/// <summary>Mode: put the camera's FTP setting back (set_server).</summary>
			START_SetFtpServer1 = 7,
			/// <summary>Mode after an FTP failure: put the FTP setting back.</summary>
			START_RetryNP = 7,
			/// <summary>Mode: FTP upload of the settings.</summary>
			START_FTP_UP = 8,
			/// <summary>Mode: wait for the camera's restart.</summary>
			START_Reset_Wait = 9,

			/// <summary>cmp_CAM_inf: the same type and version.</summary>
			VER_SAME = 0,
			/// <summary>cmp_CAM_inf: the camera type changed.</summary>
			CAMTYPE_CNG = 3,
			/// <summary>cmp_CAM_inf: the camera's version is newer.</summary>
			NEW_VERSION_UP = 4,
			/// <summary>cmp_CAM_inf: this side's information is newer (the settings file is overwritten).</summary>
			NEW_CAMINF_UP = 5,

			/// <summary>Worker state: failed (connection).</summary>
			E_START_InternetConnect = (int)DeviceCtrl.eExeCode.recCamCtrlError,
			/// <summary>Worker state: failed (request).</summary>
			E_START_HttpSendRequestEx = (int)DeviceCtrl.eExeCode.recCamCtrlError,
			/// <summary>Worker state: finished.</summary>
			SUCCESS = (int)DeviceCtrl.eExeCode.recCamCtrlEnd,
			/// <summary>Worker state: transferring (the step timer pauses).</summary>
			E_START_Pause = (int)DeviceCtrl.eExeCode.recCamCtrlExeFtp,
		}

		/// <summary>
		/// Connection data and state of one camera slot.
		/// </summary>
		public class ETHER_CAM
		{
			/// <summary>True while the slot takes part in the job.</summary>
			public bool check;
			/// <summary>Display type of the camera (DeviceCtrl.DSP_ETHERCAM_TYPE_*).</summary>
			public int cam_inf = DeviceCtrl.DSP_ETHERCAM_TYPE_NUL;
			/// <summary>IP address text.</summary>
			public string ip_addr = string.Empty;
			/// <summary>HTTP port.</summary>
			public int http_port = DeviceCtrl.DSP_ETHERCAM_TYPE_NUL;
			/// <summary>FTP port.</summary>
			public int ftpPort = DeviceCtrl.DSP_ETHERCAM_TYPE_NUL;
			/// <summary>User name.</summary>
			public string addr = string.Empty;
			/// <summary>Password.</summary>
			public string pass = string.Empty;
			/// <summary>DLL return code of the slot's job.</summary>
			public int error;
			/// <summary>Slots of the NT304 channels 1 to 4 (-1: none).</summary>
			public int[] nt304 = new int[] { -1, -1, -1, -1 };
			/// <summary>Slots of the NT314 channels 1 to 4 (-1: none).</summary>
			public int[] nt314 = new int[] { -1, -1, -1, -1 };
		}

		/// <summary>
		/// Type, version and MAC address of a camera, as its getinfo page gives them.
		/// </summary>
		public class CAM_INF
		{
			/// <summary>Type name.</summary>
			public string type;
			/// <summary>Firmware version.</summary>
			public string version;
			/// <summary>MAC address text.</summary>
			public string mac;
		}
		#endregion

		#region Sizes
		/// <summary>
		/// Number of camera slots; slot CAMERA_MAX is the work slot.
		/// </summary>
		public const int CAMERA_MAX = DeviceCtrl.MAX_ETHER_CAM;

		/// <summary>
		/// Number of cameras one job takes.
		/// </summary>
		public const int MAX_NETWORK_CAMERA = DeviceCtrl.MAX_ETHER_CAM;

		/// <summary>
		/// Log slot of the lines that belong to no camera.
		/// </summary>
		public const int SSLOG = -1;

		/// <summary>
		/// Longest version text kept per slot.
		/// </summary>
		private const int VERSION_LENGTH = 50;
		#endregion

		#region Model numbers
		/// <summary>NF284.</summary>
		public const int MODELID_NF284 = DeviceCtrl.NF_284;
		/// <summary>NP244.</summary>
		public const int MODELID_NP244 = DeviceCtrl.NP_244;
		/// <summary>NP244 high resolution (NP1000).</summary>
		public const int MODELID_HNP244 = DeviceCtrl.NP_1000;
		/// <summary>NS202.</summary>
		public const int MODELID_NS202 = DeviceCtrl.NS_202;
		/// <summary>NS202A.</summary>
		public const int MODELID_NS202A = DeviceCtrl.NS_202A;
		/// <summary>NW484.</summary>
		public const int MODELID_NW484 = DeviceCtrl.NW_484;
		/// <summary>NS950.</summary>
		public const int MODELID_NS950 = DeviceCtrl.NS_950;
		/// <summary>NS950A.</summary>
		public const int MODELID_NS950A = 7;
		/// <summary>NF302.</summary>
		public const int MODELID_NF302 = DeviceCtrl.NF_302;
		/// <summary>NF304.</summary>
		public const int MODELID_NF304 = 9;
		/// <summary>NP502.</summary>
		public const int MODELID_NP502 = 10;
		/// <summary>NP504.</summary>
		public const int MODELID_NP504 = 11;
		/// <summary>NT304 channel 1 (channels 1 to 4 are consecutive).</summary>
		public const int MODELID_NT304 = DeviceCtrl.NT_304;
		/// <summary>NT304 channel 2.</summary>
		public const int MODELID_NT304A = MODELID_NT304 + 1;
		/// <summary>NT304 channel 3.</summary>
		public const int MODELID_NT304C = MODELID_NT304 + 2;
		/// <summary>NT304 channel 4.</summary>
		public const int MODELID_NT304CP = MODELID_NT304 + 3;
		/// <summary>NT304 single unit.</summary>
		public const int MODELID_WNT304 = MODELID_NT304 + 4;
		/// <summary>NT314 channel 1 (channels 1 to 4 are consecutive).</summary>
		public const int MODELID_NT314 = DeviceCtrl.NT_314;
		/// <summary>NT314 channel 2.</summary>
		public const int MODELID_NT314A = MODELID_NT314 + 1;
		/// <summary>NT314 channel 3.</summary>
		public const int MODELID_NT314C = MODELID_NT314 + 2;
		/// <summary>NT314 channel 4.</summary>
		public const int MODELID_NT314CP = MODELID_NT314 + 3;
		/// <summary>NT314 single unit.</summary>
		public const int MODELID_WNT314 = MODELID_NT314 + 4;

		/// <summary>SP302.</summary>
		public const int MODEL_SP302 = DeviceCtrl.SP_302;
		/// <summary>SP304.</summary>
		public const int MODEL_SP304 = DeviceCtrl.SP_304;
		/// <summary>SP305.</summary>
		public const int MODEL_SP305 = DeviceCtrl.SP_305;
		/// <summary>SP306.</summary>
		public const int MODEL_SP306 = DeviceCtrl.SP_306;
		/// <summary>SF332.</summary>
		public const int MODEL_SF332 = DeviceCtrl.SF_332;
		/// <summary>SF334.</summary>
		public const int MODEL_SF334 = DeviceCtrl.SF_334;
		/// <summary>SF335.</summary>
		public const int MODEL_SF335 = DeviceCtrl.SF_335;
		/// <summary>SF336.</summary>
		public const int MODEL_SF336 = DeviceCtrl.SF_336;
		/// <summary>SF342.</summary>
		public const int MODEL_SF342 = DeviceCtrl.SF_342;
		/// <summary>SF346.</summary>
		public const int MODEL_SF346 = DeviceCtrl.SF_346;
		/// <summary>SP102.</summary>
		public const int MODEL_SP102 = DeviceCtrl.SP_102;
		/// <summary>SP105.</summary>
		public const int MODEL_SP105 = DeviceCtrl.SP_105;
		/// <summary>SC384.</summary>
		public const int MODEL_SC384 = DeviceCtrl.SC_384;
		/// <summary>SC385.</summary>
		public const int MODEL_SC385 = DeviceCtrl.SC_385;
		/// <summary>SC386.</summary>
		public const int MODEL_SC386 = DeviceCtrl.SC_386A;
		/// <summary>SW395.</summary>
		public const int MODEL_SW395 = DeviceCtrl.SW_395;
		/// <summary>SW396.</summary>
		public const int MODEL_SW396 = DeviceCtrl.SW_396;
		/// <summary>SW352.</summary>
		public const int MODEL_SW352 = DeviceCtrl.SW_352;
		/// <summary>SW355.</summary>
		public const int MODEL_SW355 = DeviceCtrl.SW_355;
		/// <summary>TW310.</summary>
		public const int MODEL_TW310 = DeviceCtrl.TW_310;
		/// <summary>SF132.</summary>
		public const int MODEL_SF132 = DeviceCtrl.SF_132;
		/// <summary>SF135.</summary>
		public const int MODEL_SF135 = DeviceCtrl.SF_135;
		/// <summary>SW152.</summary>
		public const int MODEL_SW152 = DeviceCtrl.SW_152;
		/// <summary>SW155.</summary>
		public const int MODEL_SW155 = DeviceCtrl.SW_155;
		/// <summary>SW172.</summary>
		public const int MODEL_SW172 = DeviceCtrl.SW_172;
		/// <summary>SW174W.</summary>
		public const int MODEL_SW174W = DeviceCtrl.SW_174W;
		/// <summary>SW175.</summary>
		public const int MODEL_SW175 = DeviceCtrl.SW_175;
		/// <summary>SW314.</summary>
		public const int MODEL_SW314 = DeviceCtrl.SW_314;
		/// <summary>SW316.</summary>
		public const int MODEL_SW316 = DeviceCtrl.SW_316;
		/// <summary>SW316L.</summary>
		public const int MODEL_SW316L = DeviceCtrl.SW_316L;
		/// <summary>SW458.</summary>
		public const int MODEL_SW458 = DeviceCtrl.SW_458;
		/// <summary>SW558.</summary>
		public const int MODEL_SW558 = DeviceCtrl.SW_558;
		/// <summary>SW559.</summary>
		public const int MODEL_SW559 = DeviceCtrl.SW_559;
		/// <summary>SP508.</summary>
		public const int MODEL_SP508 = DeviceCtrl.SP_508;
		/// <summary>SP509.</summary>
		public const int MODEL_SP509 = DeviceCtrl.SP_509;
		/// <summary>SF438.</summary>
		public const int MODEL_SF438 = DeviceCtrl.SF_438;
		/// <summary>SF448.</summary>
		public const int MODEL_SF448 = DeviceCtrl.SF_448;
		/// <summary>SF538.</summary>
		public const int MODEL_SF538 = DeviceCtrl.SF_538;
		/// <summary>SF539.</summary>
		public const int MODEL_SF539 = DeviceCtrl.SF_539;
		/// <summary>SF548.</summary>
		public const int MODEL_SF548 = DeviceCtrl.SF_548;
		/// <summary>SF549.</summary>
		public const int MODEL_SF549 = DeviceCtrl.SF_549;
		/// <summary>ST162.</summary>
		public const int MODEL_ST162 = DeviceCtrl.ST_162;
		/// <summary>ST165.</summary>
		public const int MODEL_ST165 = DeviceCtrl.ST_165;
		/// <summary>VP101.</summary>
		public const int MODEL_VP101 = DeviceCtrl.VP_101;
		/// <summary>VP104.</summary>
		public const int MODEL_VP104 = DeviceCtrl.VP_104;
		/// <summary>VP104W.</summary>
		public const int MODEL_VP104W = DeviceCtrl.VP_104W;
		/// <summary>VT164.</summary>
		public const int MODEL_VT164 = DeviceCtrl.VT_164;
		/// <summary>VT164W.</summary>
		public const int MODEL_VT164W = DeviceCtrl.VT_164W;
		/// <summary>GXE100.</summary>
		public const int MODEL_GXE100 = DeviceCtrl.GX_E100;
		#endregion

		#region Type names
		/// <summary>Type names, as the cameras' getinfo NAME= gives them.</summary>
		public const string TYPE_NF284 = "NF284", TYPE_NP244 = "NP244", TYPE_NP1000 = "NP1000", TYPE_NS202 = "NS202",
			TYPE_NS202A = "NS202A", TYPE_NW484 = "NW484", TYPE_NS950 = "NS950", TYPE_NF302 = "NF302", TYPE_NP502 = "NP502",
			TYPE_NT304 = "NT304", TYPE_NT314 = "NT314", TYPE_SP302 = "SP302", TYPE_SP304 = "SP304", TYPE_SP305 = "SP305",
			TYPE_SP306 = "SP306", TYPE_SF332 = "SF332", TYPE_SF334 = "SF334", TYPE_SF335 = "SF335", TYPE_SF336 = "SF336",
			TYPE_SF342 = "SF342", TYPE_SF346 = "SF346", TYPE_SP102 = "SP102", TYPE_SP105 = "SP105", TYPE_SC384 = "SC384",
			TYPE_SC385 = "SC385", TYPE_SC386 = "SC386", TYPE_SW395 = "SW395", TYPE_SW396 = "SW396", TYPE_SW352 = "SW352",
			TYPE_SW355 = "SW355", TYPE_TW310 = "TW310", TYPE_SF132 = "SF132", TYPE_SF135 = "SF135", TYPE_SW152 = "SW152",
			TYPE_SW155 = "SW155", TYPE_SW172 = "SW172", TYPE_SW174W = "SW174W", TYPE_SW175 = "SW175", TYPE_SW314 = "SW314",
			TYPE_SW316 = "SW316", TYPE_SW316L = "SW316L", TYPE_SW458 = "SW458", TYPE_SW558 = "SW558", TYPE_SW559 = "SW559",
			TYPE_SP508 = "SP508", TYPE_SP509 = "SP509", TYPE_SF438 = "SF438", TYPE_SF448 = "SF448", TYPE_SF538 = "SF538",
			TYPE_SF539 = "SF539", TYPE_SF548 = "SF548", TYPE_SF549 = "SF549", TYPE_ST162 = "ST162", TYPE_ST165 = "ST165",
			TYPE_VP101 = "VP101", TYPE_VP104 = "VP104", TYPE_VP104W = "VP104W", TYPE_VT164 = "VT164", TYPE_VT164W = "VT164W",
			TYPE_GXE100 = "GXE100";

		/// <summary>
		/// Model number of each type name (the first model of a shared name).
		/// </summary>
		private static readonly Dictionary<string, int> m_TypeModels = new Dictionary<string, int>
		{
			{ TYPE_NF284, MODELID_NF284 }, { TYPE_NP244, MODELID_NP244 }, { TYPE_NP1000, MODELID_HNP244 },
			{ TYPE_NS202, MODELID_NS202 }, { TYPE_NS202A, MODELID_NS202A }, { TYPE_NW484, MODELID_NW484 },
			{ TYPE_NS950, MODELID_NS950 }, { TYPE_NF302, MODELID_NF302 }, { TYPE_NP502, MODELID_NP502 },
			{ TYPE_NT304, MODELID_NT304 }, { TYPE_NT314, MODELID_NT314 }, { TYPE_SP302, MODEL_SP302 },
			{ TYPE_SP304, MODEL_SP304 }, { TYPE_SP305, MODEL_SP305 }, { TYPE_SP306, MODEL_SP306 },
			{ TYPE_SF332, MODEL_SF332 }, { TYPE_SF334, MODEL_SF334 }, { TYPE_SF335, MODEL_SF335 },
			{ TYPE_SF336, MODEL_SF336 }, { TYPE_SF342, MODEL_SF342 }, { TYPE_SF346, MODEL_SF346 },
			{ TYPE_SP102, MODEL_SP102 }, { TYPE_SP105, MODEL_SP105 }, { TYPE_SC384, MODEL_SC384 },
			{ TYPE_SC385, MODEL_SC385 }, { TYPE_SC386, MODEL_SC386 }, { TYPE_SW395, MODEL_SW395 },
			{ TYPE_SW396, MODEL_SW396 }, { TYPE_SW352, MODEL_SW352 }, { TYPE_SW355, MODEL_SW355 },
			{ TYPE_TW310, MODEL_TW310 }, { TYPE_SF132, MODEL_SF132 }, { TYPE_SF135, MODEL_SF135 },
			{ TYPE_SW152, MODEL_SW152 }, { TYPE_SW155, MODEL_SW155 }, { TYPE_SW172, MODEL_SW172 },
			{ TYPE_SW174W, MODEL_SW174W }, { TYPE_SW175, MODEL_SW175 }, { TYPE_SW314, MODEL_SW314 },
			{ TYPE_SW316, MODEL_SW316 }, { TYPE_SW316L, MODEL_SW316L }, { TYPE_SW458, MODEL_SW458 },
			{ TYPE_SW558, MODEL_SW558 }, { TYPE_SW559, MODEL_SW559 }, { TYPE_SP508, MODEL_SP508 },
			{ TYPE_SP509, MODEL_SP509 }, { TYPE_SF438, MODEL_SF438 }, { TYPE_SF448, MODEL_SF448 },
			{ TYPE_SF538, MODEL_SF538 }, { TYPE_SF539, MODEL_SF539 }, { TYPE_SF548, MODEL_SF548 },
			{ TYPE_SF549, MODEL_SF549 }, { TYPE_ST162, MODEL_ST162 }, { TYPE_ST165, MODEL_ST165 },
			{ TYPE_VP101, MODEL_VP101 }, { TYPE_VP104, MODEL_VP104 }, { TYPE_VP104W, MODEL_VP104W },
			{ TYPE_VT164, MODEL_VT164 }, { TYPE_VT164W, MODEL_VT164W }, { TYPE_GXE100, MODEL_GXE100 },
		};
		#endregion

		#region Tables
		/// <summary>
		/// Firmware versions whose settings the engine reads and writes (a camera's version must contain one).
		/// </summary>
		public static readonly string[] NF284_VERSION_TBL = { "1.", "2.", "3." };
		/// <summary>See NF284_VERSION_TBL.</summary>
		public static readonly string[] NF302_VERSION_TBL = { "1.", "2.", "3." };
		/// <summary>See NF284_VERSION_TBL.</summary>
		public static readonly string[] NP1000_VERSION_TBL = { "1.", "2.", "3." };
		/// <summary>See NF284_VERSION_TBL.</summary>
		public static readonly string[] NP244_VERSION_TBL = { "1.", "2.", "3." };
		/// <summary>See NF284_VERSION_TBL.</summary>
		public static readonly string[] NP502_VERSION_TBL = { "1.", "2.", "3." };
		/// <summary>See NF284_VERSION_TBL.</summary>
		public static readonly string[] NS202_VERSION_TBL = { "1.", "2.", "3." };
		/// <summary>See NF284_VERSION_TBL.</summary>
		public static readonly string[] NS950_VERSION_TBL = { "1.", "2.", "3." };
		/// <summary>See NF284_VERSION_TBL.</summary>
		public static readonly string[] NW484_VERSION_TBL = { "1.", "2.", "3." };

		/// <summary>
		/// Setting files of an NT304 over FTP in /config: system.cfg is the setup file the engine
		/// loads as the slot's SetUpNEW_PC; then the VMD area and polygon files per channel.
		/// </summary>
		public static readonly string[] FTPFILETBL_304 = { "interfaces", "essnmp.conf", "system.cfg",
			"AVMDAREA_1", "AVMDAREA_2", "AVMDAREA_3", "AVMDAREA_4", "AVMDPOLY_1", "AVMDPOLY_2", "AVMDPOLY_3", "AVMDPOLY_4" };

		/// <summary>
		/// Setting files of an NT314 over FTP.
		/// </summary>
		public static readonly string[] FTPFILETBL_314 = { "interfaces", "essnmp.conf", "system.cfg",
			"AVMDAREA_1", "AVMDAREA_2", "AVMDAREA_3", "AVMDAREA_4", "AVMDPOLY_1", "AVMDPOLY_2", "AVMDPOLY_3", "AVMDPOLY_4" };
		#endregion

		#region Slot state
		/// <summary>Connection data and state per slot.</summary>
		public static ETHER_CAM[] ether_cam = NewSlots();
		/// <summary>Firmware version per slot.</summary>
		public static string[] camVersion = NewTexts();
		/// <summary>Type name per slot.</summary>
		public static string[] camType = NewTexts();
		/// <summary>MAC address text per slot.</summary>
		public static string[] camMAC = NewTexts();
		/// <summary>Model name per slot.</summary>
		public static string[] ModelName = NewTexts();
		/// <summary>Camera information this side holds, per slot.</summary>
		public static CAM_INF[] now_cam_inf = new CAM_INF[CAMERA_MAX + 1];
		/// <summary>Camera information last read from the camera, per slot.</summary>
		public static CAM_INF[] new_cam_inf = new CAM_INF[CAMERA_MAX + 1];
		/// <summary>Slot whose item is being uploaded (-1: none).</summary>
		public static int f_Up_Item = -1;

		/// <summary>
		/// Guards the debug log.
		/// </summary>
		private static readonly object m_LogLock = new object();

		/// <summary>
		/// New slot records.
		/// </summary>
		private static ETHER_CAM[] NewSlots()
		{
			ETHER_CAM[] slots = new ETHER_CAM[CAMERA_MAX + 1];
			for (int i = 0; i < slots.Length; i++)
			{
				slots[i] = new ETHER_CAM();
			}
			return slots;
		}

		/// <summary>
		/// Empty texts, one per slot.
		/// </summary>
		private static string[] NewTexts()
		{
			string[] texts = new string[CAMERA_MAX + 1];
			for (int i = 0; i < texts.Length; i++)
			{
				texts[i] = string.Empty;
			}
			return texts;
		}
		#endregion

		#region Slot accessors
		/// <summary>
		/// Sets the type name of a slot.
		/// </summary>
		public static void set_ss_camType(int c, string type)
		{
			ssCharCopy(ref camType[c], type, VERSION_LENGTH);
		}

		/// <summary>
		/// Type name of a slot.
		/// </summary>
		public static string get_ss_camType(int c)
		{
			return camType[c];
		}

		/// <summary>
		/// Firmware version of a slot.
		/// </summary>
		public static string get_ss_camVersion(int c)
		{
			return camVersion[c];
		}

		/// <summary>
		/// Model name of a slot.
		/// </summary>
		public static string get_ss_ModelName(int c)
		{
			return ModelName[c];
		}

		/// <summary>
		/// MAC address text of a slot.
		/// </summary>
		public static string get_ss_camMAC(int c)
		{
			return camMAC[c];
		}

		/// <summary>
		/// Model number of a slot, from its type name (the longest type name the slot's name
		/// contains, e.g. "NS202A" in "WV-NS202A"); -1 when no type matches.
		/// </summary>
		public static int get_ModelNo(int c)
		{
			string type = camType[c] ?? string.Empty;
			int nModelNo = -1;
			int nLength = 0;
			foreach (KeyValuePair<string, int> item in m_TypeModels)
			{
				if (item.Key.Length > nLength && 0 <= type.IndexOf(item.Key, StringComparison.OrdinalIgnoreCase))
				{
					nModelNo = item.Value;
					nLength = item.Key.Length;
				}
			}
			return nModelNo;
		}

		/// <summary>
		/// Firmware version of a slot as a number: major * 100 + minor ("1.20" gives 120); 0 when
		/// the slot has no version.
		/// </summary>
		public static int Get_camVersion(int c)
		{
			return VersionNumber(camVersion[c]);
		}

		/// <summary>
		/// A version text as major * 100 + minor, the minor taken as two digits ("1.3" and "1.30"
		/// give 130, "V2.00-037" 200); 0 when it has no digits.
		/// </summary>
		internal static int VersionNumber(string version)
		{
			if (string.IsNullOrEmpty(version))
			{
				return 0;
			}
			int nStart = 0;
			while (nStart < version.Length && !char.IsDigit(version[nStart]))
			{
				nStart++;
			}
			int nMajor = 0;
			while (nStart < version.Length && char.IsDigit(version[nStart]))
			{
				nMajor = nMajor * 10 + (version[nStart] - '0');
				nStart++;
			}
			int nMinor = 0;
			if (nStart < version.Length && '.' == version[nStart])
			{
				nStart++;
				for (int nDigits = 0; nDigits < 2; nDigits++)
				{
					nMinor *= 10;
					if (nStart < version.Length && char.IsDigit(version[nStart]))
					{
						nMinor += version[nStart] - '0';
						nStart++;
					}
				}
			}
			return nMajor * 100 + nMinor;
		}
		#endregion

		#region getinfo
		/// <summary>
		/// Takes the type, version and MAC address of a camera from its getinfo page into slot c
		/// (the information held before becomes now_cam_inf[c]).
		/// </summary>
		/// <param name="c">Slot.</param>
		/// <param name="text">getinfo page (NAME=, MAC=, VERSION= lines).</param>
		/// <param name="modelNo">Model number the slot was given.</param>
		/// <returns>0 taken; 1 the page names another model; 2 the page has no version.</returns>
		public static int get_CAM_ETHE_VER(int c, string text, int modelNo)
		{
			string version = get_Item_ss2(text, "VERSION=");
			if (string.IsNullOrEmpty(version))
			{
				return 2;
			}
			string name = get_Item_ss2(text, "NAME=");
			if (null != name && 0 <= modelNo)
			{
				foreach (KeyValuePair<string, int> item in m_TypeModels)
				{
					if (item.Value == modelNo && name.IndexOf(item.Key, StringComparison.OrdinalIgnoreCase) < 0)
					{
						return 1;
					}
				}
			}

			CAM_INF info = new CAM_INF();
			info.type = (null != name) ? name.Trim() : camType[c];
			info.version = version.Trim();
			info.mac = get_Item_ss2(text, "MAC=");
			ssCharCopy(ref camVersion[c], info.version, VERSION_LENGTH);
			now_cam_inf[c] = (null != new_cam_inf[c]) ? new_cam_inf[c] : info;
			new_cam_inf[c] = info;
			return 0;
		}

		/// <summary>
		/// Compares the information this side holds with the camera's.
		/// </summary>
		/// <param name="now">Information this side holds.</param>
		/// <param name="camera">Information read from the camera.</param>
		/// <returns>An eCamStart result: VER_SAME, CAMTYPE_CNG, NEW_VERSION_UP or NEW_CAMINF_UP.</returns>
		public static int cmp_CAM_inf(CAM_INF now, CAM_INF camera)
		{
			if (null == now || null == camera)
			{
				return (int)eCamStart.CAMTYPE_CNG;
			}
			if (!string.Equals(now.type, camera.type, StringComparison.OrdinalIgnoreCase))
			{
				return (int)eCamStart.CAMTYPE_CNG;
			}
			int nNow = VersionNumber(now.version);
			int nCamera = VersionNumber(camera.version);
			if (nNow == nCamera)
			{
				return (int)eCamStart.VER_SAME;
			}
			return (nCamera > nNow) ? (int)eCamStart.NEW_VERSION_UP : (int)eCamStart.NEW_CAMINF_UP;
		}
		#endregion

		#region Text helpers
		/// <summary>
		/// Value of a page variable: what follows the key after spaces, an '=' and an opening
		/// quote, up to the closing quote (or, unquoted, up to ';' or the line end).
		/// "var gsIp1 = \"127\";" gives "127" for the key "var gsIp1". Null when the key is absent.
		/// </summary>
		public static string get_Item_ss(string text, string key)
		{
			if (null == text || string.IsNullOrEmpty(key))
			{
				return null;
			}
			int nPos = text.IndexOf(key, StringComparison.Ordinal);
			if (nPos < 0)
			{
				return null;
			}
			nPos += key.Length;
			while (nPos < text.Length && (' ' == text[nPos] || '\t' == text[nPos] || '=' == text[nPos]))
			{
				nPos++;
			}
			if (nPos < text.Length && ('"' == text[nPos] || '\'' == text[nPos]))
			{
				char quote = text[nPos];
				int nClose = text.IndexOf(quote, nPos + 1);
				return (nClose < 0) ? text.Substring(nPos + 1) : text.Substring(nPos + 1, nClose - nPos - 1);
			}
			int nEnd = text.IndexOfAny(new char[] { ';', '\r', '\n' }, nPos);
			return (nEnd < 0) ? text.Substring(nPos) : text.Substring(nPos, nEnd - nPos);
		}

		/// <summary>
		/// The rest of the line after a key, e.g. "02-00-00-01-02-03" for "MAC=" in
		/// "MAC=02-00-00-01-02-03\r\n". Null when the key is absent.
		/// </summary>
		public static string get_Item_ss2(string text, string key)
		{
			if (null == text || string.IsNullOrEmpty(key))
			{
				return null;
			}
			int nPos = text.IndexOf(key, StringComparison.Ordinal);
			if (nPos < 0)
			{
				return null;
			}
			nPos += key.Length;
			int nEnd = text.IndexOfAny(new char[] { '\r', '\n' }, nPos);
			return (nEnd < 0) ? text.Substring(nPos) : text.Substring(nPos, nEnd - nPos);
		}

		/// <summary>
		/// Field n (from 1) of a text split at any of the delimiter characters, e.g. field 2 of
		/// "02-00-00" with " -" is "00". Null when the text has fewer fields.
		/// </summary>
		public static string get_Item_ss3(string text, int n, string delimiters)
		{
			if (null == text || n < 1)
			{
				return null;
			}
			string[] fields = text.Split(delimiters.ToCharArray());
			return (n <= fields.Length) ? fields[n - 1] : null;
		}

		/// <summary>
		/// Field n (from 1) of a text split at a separator string, e.g. field 3 of "a&amp;b&amp;S123"
		/// with "&amp;" is "S123". Null when the text has fewer fields.
		/// </summary>
		public static string get_Item_ss3_s(string text, int n, string separator)
		{
			if (null == text || n < 1)
			{
				return null;
			}
			string[] fields = text.Split(new string[] { separator }, StringSplitOptions.None);
			return (n <= fields.Length) ? fields[n - 1] : null;
		}

		/// <summary>
		/// Copies a text into a buffer of a size: at most size - 1 characters, as into a
		/// NUL-terminated buffer; null copies as empty.
		/// </summary>
		public static void ssCharCopy(ref string target, string source, int size)
		{
			if (null == source)
			{
				target = string.Empty;
				return;
			}
			target = (source.Length < size) ? source : source.Substring(0, Math.Max(0, size - 1));
		}

		/// <summary>
		/// True when a text is null or empty.
		/// </summary>
		public static bool ssNULL(string text)
		{
			return string.IsNullOrEmpty(text);
		}

		/// <summary>
		/// IPv4 address text of an address whose lowest byte is the first octet.
		/// </summary>
		public static string convertADDRtoString(uint address)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}",
				address & 0xFF, (address >> 8) & 0xFF, (address >> 16) & 0xFF, (address >> 24) & 0xFF);
		}

		/// <summary>
		/// Text of a Shift-JIS buffer, up to its NUL or its size.
		/// </summary>
		public static unsafe string convertSJIStoString(sbyte* buffer, int size)
		{
			return DecodeBuffer(buffer, size, Encoding.GetEncoding(932));
		}

		/// <summary>
		/// Text of a UTF-8 buffer, up to its NUL or its size.
		/// </summary>
		public static unsafe string convertUTF8toString(sbyte* buffer, int size)
		{
			return DecodeBuffer(buffer, size, Encoding.UTF8);
		}

		/// <summary>
		/// Text of a NUL-terminated buffer in an encoding.
		/// </summary>
		private static unsafe string DecodeBuffer(sbyte* buffer, int size, Encoding encoding)
		{
			int nLength = 0;
			while (nLength < size && 0 != buffer[nLength])
			{
				nLength++;
			}
			byte[] bytes = new byte[nLength];
			for (int i = 0; i < nLength; i++)
			{
				bytes[i] = (byte)buffer[i];
			}
			return encoding.GetString(bytes);
		}
		#endregion

		#region Log and memory
		/// <summary>
		/// Writes a line to the engine's debug log (DllLog under SharedInstance.DataPath; one file
		/// per slot, SaCamLog.txt for SSLOG) when logging is on.
		/// </summary>
		/// <param name="c">Slot, or SSLOG.</param>
		/// <param name="text">Line.</param>
		public static void ssFileWrite(int c, string text)
		{
			if (!SharedInstance.EnableLog)
			{
				return;
			}
			string folder = Path.Combine(SharedInstance.DataPath, "DllLog");
			string file = (SSLOG == c) ? "SaCamLog.txt" : c.ToString(CultureInfo.InvariantCulture) + "SaCamLog.txt";
			lock (m_LogLock)
			{
				Directory.CreateDirectory(folder);
				File.AppendAllText(Path.Combine(folder, file),
					DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + text + Environment.NewLine,
					Encoding.UTF8);
			}
		}

		/// <summary>
		/// Gives memory back after a job: collects the garbage and runs the finalizers.
		/// </summary>
		public static void zSetProcessWorkingSetSize()
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
		}
		#endregion
	}
}
