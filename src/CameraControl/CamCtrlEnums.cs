/*
 * Declares the enums nested in the partial CamCtrl class: the kinds of camera setting parameter,
 * the send/receive direction, the firmware update mode, and a table of retry counts, waits and
 * timeouts that are read as integers.
 */
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// <summary>
	/// カメラ制御クラス（列挙定義）
	/// </summary>
	public partial class CamCtrl : SACamControl
	{
		/// <summary>
		/// カメラ設定パラメータ種別
		/// </summary>
		public enum eCamParamKinds
		{
			/// <summary>
			/// Distinct kinds run from 0 to 77 with no gaps. Later members set to an earlier name
			/// are aliases with the same numeric value. For example, CamParmMpegFramerate and
			/// CamParmMpegFrameRate are both 21 and reach the same entry in any table keyed by this
			/// enum.
			/// </summary>
			CamParmNetworkLineSpeed = 0,
			CamParmNetworkBandwidth = 1,
			CamParmAlmEnable = 2,
			CamParmAlmPortNo = 3,
			CamParmAlmRetry = 4,
			CamParmAlmNoticeAddr = 5,
			CamParmAlmNoticeEnable = 6,
			CamParmAlmNoticeSelfEnable = 7,
			CamParmCamTitle = 8,
			CamParmImgCmnMaxImageSize = 9,
			CamParmJpegImageCaptureMode = 10,
			CamParmJpegInterval = 11,
			CamParmJpegResolution = 12,
			CamParmJpegQuality = 13,
			CamParmMpegVideoEncodingFormat = 14,
			CamParmMpegRtspMode = 15,
			CamParmMpegRtspMode2 = 16,
			CamParmMpegRtspPort = 17,
			CamParmMpegTransmit = 18,
			CamParmMpegBandwidth = 19,
			CamParmMpegTransmissionPriority = 20,
			CamParmMpegFrameRate = 21,
			CamParmMpegResolution = 22,
			CamParmMpegQuality = 23,
			CamParmMpegIvop = 24,
			CamParmMpegDeliveryType = 25,
			CamParmMpegUnicastImagePort = 26,
			CamParmMpegUnicastAudioPort = 27,
			CamParmMpegMulticastAddr = 28,
			CamParmMpegMulticastPort = 29,
			CamParmMpegMulticastTtl = 30,
			CamParmAudioMode = 31,
			CamParmAudioBitrate = 32,
			CamParmAudioSens = 33,
			CamParmAudioInterval = 34,
			CamParmVmdAlarm = 35,
			CamParmVmdCamSiteAlarm = 36,
			CamParmVmdAreaUlx = 37,
			CamParmVmdAreaUly = 38,
			CamParmVmdAreaBrx = 39,
			CamParmVmdAreaBry = 40,
			CamParmVmdState = 41,
			CamParmVmdKind = 42,
			CamParmVmdDetectSensitive = 43,
			CamParmVmdAddInfo = 44,
			CamParmVmdNoticeType = 45,
			CamParmSdMemEnable = 46,
			CamParmSdMemRemainNotice = 47,
			CamParmDateNtpSvrAddr = 48,
			CamParmDateNtpPollingTime = 49,
			CamParmDateTimeZone = 50,
			CamParmDateAdjustTime = 51,
			CamParmDateNtpPortNo = 52,
			CamParmDateFmtTime = 53,
			CamParmDateFmtDate = 54,
			CamParmUserAdminName = 55,
			CamParmUserAdminPassword = 56,
			CamParmUserAdminRepassword = 57,
			CamParmUserAccessLevel = 58,
			CamParmBasicIpEasyValidTime = 59,
			CamParmAudioEnable = 60,
			/// <summary>
			/// Because aliases share values, Enum.ToString on such a value may return either name,
			/// so code should compare values rather than names.
			/// </summary>
			CamParmDateDateTimeZone = CamParmDateTimeZone,
			CamParmDateDateTimeDisplay = 61,
			CamParmDateDateDispFormat = 62,
			CamParmBasicIpEasySettingValid = CamParmBasicIpEasyValidTime,
			CamParmMpegFramerate = CamParmMpegFrameRate,
			CamParmMpegFormat = CamParmMpegVideoEncodingFormat,
			CamParmVmdArea = 63,
			CamParmDeliveryMethod = CamParmMpegDeliveryType,
			CamParmMaxResolution = CamParmImgCmnMaxImageSize,
			CamParmVmdAreaEnable = 64,
			CamParmHighResolution = 65,
			CamParmVmdUseNotify = 66,
			CamParmVmdEnableArea = 67,
			CamParmVmdEnable = 68,
			CamParmVmdAreaState = 69,
			CamParmSingleJpgResolution = 70,
			CamParmSDLimitEquals = 71,
			CamParmVmdAreaSetting = 72,
			CamParmMpegEnable = 73,
			CamParmMpegEnable2 = 74,
			CamParmVmdDetectArea = 75,
			CamParmMpeg = 76,
			CamParmMpeg2 = 77,
			/// <summary>
			/// KindCnt is one past the highest distinct kind (77 + 1 = 78) and can size arrays
			/// indexed by kind. New kinds must go below it, and it must be raised to match.
			/// </summary>
			KindCnt = 78,
		}

		/// <summary>
		/// 通信種別
		/// </summary>
		protected enum eCommTyps
		{
			Send = 0,
			Recv = 1,
		}

		/// <summary>
		/// ファーム更新モード
		/// </summary>
		public enum eFirmUpdateMode
		{
			NoInit = 0,
			Init = 1,
		}

		/// <summary>
		/// 待ち時間・リトライ回数等の定義
		/// </summary>
		public enum eMaxSize
		{
			/// <summary>
			/// Counts and waits share this enum and are read by casting to int. Members with equal
			/// values are aliases of each other, such as RetryCntGetinfoCheckModel and
			/// RetryCntGetinfo (both 3) or WaitRebootAfterUpdateFirm and RetryIntervalGetinfo (both
			/// 10000). Dummy holds 0 as the default value.
			/// </summary>
			Dummy = 0,
			RetryCntGetinfoCheckModel = 3,
			RetryCntGetinfo = 3,
			RetryCntUploadCgi = 10,
			WaitTimeAfterChangeIPAddress = 90,
			RetryIntervalGetinfoCheckModel = 1000,
			RetryIntervalUploadCgi = 1000,
			RetryIntervalInitial = 5000,
			WaitRebootAfterUpdateFirm = 10000,
			RetryIntervalGetinfo = 10000,
			HttpRecvTimeout = 60000,
			HttpSendTimeout = 60000,
			SendTimeoutFirmFile = 360000,
		}
	}//CamCtrl

}//Lorvolin.Bus.AdminConsole.CameraControl
