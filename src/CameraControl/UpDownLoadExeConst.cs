namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// <summary>
	/// Step modes, error classes and worker results of the NT304/314 state machine.
	/// </summary>
	public static class NT3x4Step
	{
		/// <summary>Mode of a finished slot.</summary>
		public const int MD_EXIT = -1;
		/// <summary>Upload: cam_evr write 1.</summary>
		public const int MD_NT3x4_u_PUT_cgi_cam_evr1 = 9;
		/// <summary>Upload: cam_evr write 2.</summary>
		public const int MD_NT3x4_u_PUT_cgi_cam_evr2 = 10;
		/// <summary>Upload: initial?cmd=reset.</summary>
		public const int MD_NT3x4_u_cgi_initial_res = 12;
		/// <summary>Upload: ping after the reset.</summary>
		public const int MD_NT3x4_u_wait_ping3 = 13;
		/// <summary>Upload: set_snmp.</summary>
		public const int MD_NT3x4_u_cgi_set_snmp = 16;
		/// <summary>Upload: set_bandwidth.</summary>
		public const int MD_NT3x4_u_cgi_set_bandwidth = 17;
		/// <summary>Upload: network.</summary>
		public const int MD_NT3x4_cgi_set_network = 18;
		/// <summary>Upload: ping after the network change.</summary>
		public const int MD_NT3x4_wait_ping3 = 19;

		/// <summary>Worker result: running.</summary>
		public const int RULT_PROCEED = 0;
		/// <summary>Worker result: done.</summary>
		public const int RULT_COMPLETED = 1;
		/// <summary>Worker result: failed.</summary>
		public const int RULT_BROKEN_PIPE = 7;
		/// <summary>Worker result: timed out.</summary>
		public const int RULT_TIMEOUT = 5003;
		/// <summary>Worker result: waiting for the ExecutiveParallel lock.</summary>
		public const int RULT_PAUSE = 23;

		/// <summary>Error detail of a time-out.</summary>
		public const int ERR_CODE_TIMEOUT = 5003;
		/// <summary>Error class: FTP put.</summary>
		public const int ERR_FTP_UP = 7001;
		/// <summary>Error class: initial.</summary>
		public const int ERR_EXEC_INITIAL = 7008;
		/// <summary>Error class: set_bandwidth.</summary>
		public const int ERR_EXEC_setband = 7009;
		/// <summary>Error class: network.</summary>
		public const int ERR_EXEC_setnetwork = 7010;
		/// <summary>Error class: set_snmp.</summary>
		public const int ERR_EXEC_setsnmp = 7017;
		/// <summary>Error class: cam_evr write.</summary>
		public const int ERR_NT3x4DL = 7007;
	}

	/// <summary>
	/// Worker states, error classes and counts of the legacy engine's steps.
	/// </summary>
	public static class AcCamConst
	{
		/// <summary>Worker state: running.</summary>
		public const int STATUS_0 = 0;
		/// <summary>Worker state: done.</summary>
		public const int STATUS_1 = 1;
		/// <summary>Worker state 2.</summary>
		public const int STATUS_2 = 2;
		/// <summary>Worker state: FTP error.</summary>
		public const int STATUS_3 = 3;
		/// <summary>Worker state: no ping answer.</summary>
		public const int STATUS_13 = 13;
		/// <summary>Worker state: done.</summary>
		public const int FIN_1 = 1;
		/// <summary>CheckEnd of a request sent and not answered yet.</summary>
		public const int HTTP_STATUS_9000 = HttpWorkerMarker.MAGIC_WORD;
		/// <summary>Retries of a step.</summary>
		public const int RETRY_3 = 3;
		/// <summary>Retries of a step.</summary>
		public const int RETRY_20 = 20;
		/// <summary>Error detail of a time-out.</summary>
		public const int FIX_ERR_05003 = 5003;
		/// <summary>Error class: set_bandwidth.</summary>
		public const int ERR_7009 = 7009;
		/// <summary>Error class: network.</summary>
		public const int ERR_7010 = 7010;
		/// <summary>Error class: time.</summary>
		public const int ERR_7011 = 7011;
		/// <summary>Error class: ping 1/2.</summary>
		public const int ERR_7013 = 7013;
		/// <summary>Error class: ping 3.</summary>
		public const int ERR_7014 = 7014;
		/// <summary>Error class: ping 3 after the network change.</summary>
		public const int ERR_7015 = 7015;
	}

	/// <summary>
	/// Codes of the NS202 family's steps.
	/// </summary>
	public static class DLL_if
	{
		/// <summary>Worker states as the NS202 steps name them.</summary>
		public enum DLL_COMMEND
		{
			/// <summary>Running.</summary>
			RC_PENDND = 0,
			/// <summary>Done.</summary>
			RC_OK = 1,
			/// <summary>Cancelled.</summary>
			RC_CANCEL = 2,
			/// <summary>Failed.</summary>
			RC_SUKE2 = 7,
			/// <summary>Waiting for the ExecutiveParallel lock.</summary>
			RC_SKIPE = 23,
		}

		/// <summary>Error classes of the NS202 steps.</summary>
		public enum DLLRET_DEV
		{
			/// <summary>cam_evr read.</summary>
			NW202_DEV = 7004,
			/// <summary>cam_evr write.</summary>
			NW202_CAM_EVR = 7007,
			/// <summary>initial.</summary>
			NW202_INITIAL = 7008,
			/// <summary>image_adjust.</summary>
			NW202_IMAGE_ADJUST = 7018,
			/// <summary>cam_evr write 2.</summary>
			NW_202_2 = 7019,
		}

		/// <summary>Error details of the NS202 steps.</summary>
		public enum DLLRET_REQ
		{
			/// <summary>No reply in time.</summary>
			RC_REQERR_RCVTIMEOVER = 5003,
			/// <summary>A reply that does not parse.</summary>
			RC_REQERR_RCVDATA = 5009,
			/// <summary>A file that could not be written.</summary>
			RC_REQERR_CREATEFILE = 5008,
		}
	}

	/// <summary>
	/// Error classes of the NF284/NP244/NP1000 steps.
	/// </summary>
	public enum CamErrorCode
	{
		/// <summary>FTP get.</summary>
		FTP_NF284_GET_100584_TEXT = 7000,
		/// <summary>FTP put.</summary>
		FTP_NF284_PUT_100583_TEXT = 7001,
		/// <summary>set_bandwidth.</summary>
		SET_BW_100582_TEXT = 7009,
		/// <summary>network.</summary>
		NETWORK_100580_TEXT = 7010,
		/// <summary>set_server (first).</summary>
		SET_V4IP_100585_TEXT = 7005,
		/// <summary>set_server (restore).</summary>
		SET_V4IP_100586_TEXT = 7006,
		/// <summary>ping.</summary>
		ICMP_PING_100589_TEXT = 7013,
		/// <summary>ping after the network change.</summary>
		ICMP_PING_NETWORK_TEXT = 7015,
	}

	/// <summary>
	/// Error details of the legacy engine.
	/// </summary>
	public enum ErrorCode
	{
		/// <summary>No answer in time.</summary>
		ERROR_ACKERROR_5003 = 5003,
	}

	/// <summary>
	/// Error details of the setup steps.
	/// </summary>
	public enum SetUpErrorCode
	{
		/// <summary>Retries used up.</summary>
		ERROR_SETUP_5007 = 5007,
	}

	/// <summary>
	/// Ping time-outs (ms) of the legacy engine.
	/// </summary>
	public static class refValue
	{
		/// <summary>Time-out of a ping.</summary>
		public const int TIMEOUT_ICMP_INTERVAL = 1000;
		/// <summary>Time-out of a ping repeated each second.</summary>
		public const int TIMEOUT_ICMP_SECINTERVAL = 1000;
	}

	/// <summary>
	/// Values the HTTP workers report.
	/// </summary>
	public static class HttpState_x
	{
		/// <summary>CheckEnd of a request sent.</summary>
		public const int ESTATE_RECV_SUCCESS = HttpWorkerMarker.MAGIC_WORD;
		/// <summary>HTTP status Forbidden.</summary>
		public const int ESTATE_ERR_FORBIDDEN_403 = 403;
	}

	/// <summary>
	/// Markers of the legacy engine.
	/// </summary>
	public static class HttpWorkerMarker
	{
		/// <summary>CheckEnd of a request sent and waiting for its reply.</summary>
		public const int MAGIC_WORD = 9000;
	}

	/// <summary>
	/// Model numbers the NS202 family's steps test.
	/// </summary>
	public enum EtherCamType
	{
		/// <summary>NW484.</summary>
		NW48 = 5,
	}

	/// <summary>
	/// Step waits (timer ticks of 500 ms).
	/// </summary>
	public static class Def
	{
		/// <summary>Wait of mode 7.</summary>
		public const int DEF_MODE7_INTERVAL = 20;
		/// <summary>Wait of mode 11.</summary>
		public const int DEF_MODE11_INTERVAL = 20;
	}

	/// <summary>
	/// Step waits (timer ticks of 500 ms) of the NT304/314 steps.
	/// </summary>
	public enum ConstTimer
	{
		/// <summary>Wait for the reset to finish.</summary>
		NT3x4_reset_wait_timer = 120,
	}

	/// <summary>
	/// cam_evr pages read by the NS202/NW484 and NT304/314 steps: CAM_EVR_CMD holds the pages,
	/// CAM_EVR_TBL the index of the next one (negative: the last).
	/// </summary>
	public static class Ns202Config
	{
		/// <summary>Pages of NS202 and NT304/314.</summary>
		public static readonly string[] CAM_EVR_CMD = { "/cgi-bin/cam_evr?mode=re&add=E003&size=0E" };
		/// <summary>Next page of NS202 and NT304/314.</summary>
		public static readonly int[] CAM_EVR_TBL = { -1 };
		/// <summary>Pages of NW484.</summary>
		public static readonly string[] CAM_EVR_CMD_484 = CAM_EVR_CMD;
		/// <summary>Next page of NW484.</summary>
		public static readonly int[] CAM_EVR_TBL_484 = CAM_EVR_TBL;
	}

	/// <summary>
	/// cam_evr pages read by the NP502 steps.
	/// </summary>
	public static class SaNP502cfg
	{
		/// <summary>Pages.</summary>
		public static readonly string[] CAM_EVR_502_CMD = Ns202Config.CAM_EVR_CMD;
		/// <summary>Next page.</summary>
		public static readonly int[] CAM_EVR_502_TBL = Ns202Config.CAM_EVR_TBL;
	}

	/// <summary>
	/// cam_evr pages read by the NF302 steps.
	/// </summary>
	public static class SaNF302cfg
	{
		/// <summary>Pages.</summary>
		public static readonly string[] CAM_EVR_302_CMD = Ns202Config.CAM_EVR_CMD;
		/// <summary>Next page.</summary>
		public static readonly int[] CAM_EVR_302_TBL = Ns202Config.CAM_EVR_TBL;
	}

	/// <summary>
	/// Checks of the legacy engine's input.
	/// </summary>
	public static class SaNS202Lstr
	{
		/// <summary>
		/// True for an IPv4 address a.b.c.d that is neither 0.x.x.x nor a multicast or
		/// broadcast address, nor ends in 0 or 255.
		/// </summary>
		public static bool chk_IP_addrZ(byte a, byte b, byte c, byte d)
		{
			return 0 != a && a < 224 && 0 != d && 255 != d;
		}
	}
}
