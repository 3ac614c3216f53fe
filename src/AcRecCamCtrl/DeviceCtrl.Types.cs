// Nested enums, constant classes and constants of DeviceCtrl.
namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
    public partial class DeviceCtrl
    {
        #region 定数

        /// <summary>
        /// Display types of the Ethernet camera slots (cam_inf); the later models use their model number.
        /// </summary>
        public const int DSP_ETHERCAM_TYPE_GXE100 = GX_E100;
        public const int DSP_ETHERCAM_TYPE_NF284 = 0;
        public const int DSP_ETHERCAM_TYPE_NF302 = 8;
        public const int DSP_ETHERCAM_TYPE_NP1000 = 2;
        public const int DSP_ETHERCAM_TYPE_NP244 = 1;
        public const int DSP_ETHERCAM_TYPE_NP502 = 10;
        public const int DSP_ETHERCAM_TYPE_NS202 = 3;
        public const int DSP_ETHERCAM_TYPE_NS950 = 6;
        public const int DSP_ETHERCAM_TYPE_NT304 = 12;
        public const int DSP_ETHERCAM_TYPE_NUL = -1;
        public const int DSP_ETHERCAM_TYPE_SC384 = SC_384;
        public const int DSP_ETHERCAM_TYPE_SC385 = SC_385;
        public const int DSP_ETHERCAM_TYPE_SC386 = SC_386A;
        public const int DSP_ETHERCAM_TYPE_SF132 = SF_132;
        public const int DSP_ETHERCAM_TYPE_SF135 = SF_135;
        public const int DSP_ETHERCAM_TYPE_SF332 = SF_332;
        public const int DSP_ETHERCAM_TYPE_SF334 = SF_334;
        public const int DSP_ETHERCAM_TYPE_SF335 = SF_335;
        public const int DSP_ETHERCAM_TYPE_SF336 = SF_336;
        public const int DSP_ETHERCAM_TYPE_SF342 = SF_342;
        public const int DSP_ETHERCAM_TYPE_SF346 = SF_346;
        public const int DSP_ETHERCAM_TYPE_SF438 = SF_438;
        public const int DSP_ETHERCAM_TYPE_SF448 = SF_448;
        public const int DSP_ETHERCAM_TYPE_SF538 = SF_538;
        public const int DSP_ETHERCAM_TYPE_SF539 = SF_539;
        public const int DSP_ETHERCAM_TYPE_SF548 = SF_548;
        public const int DSP_ETHERCAM_TYPE_SF549 = SF_549;
        public const int DSP_ETHERCAM_TYPE_SP102 = SP_102;
        public const int DSP_ETHERCAM_TYPE_SP105 = SP_105;
        public const int DSP_ETHERCAM_TYPE_SP302 = SP_302;
        public const int DSP_ETHERCAM_TYPE_SP304 = SP_304;
        public const int DSP_ETHERCAM_TYPE_SP305 = SP_305;
        public const int DSP_ETHERCAM_TYPE_SP306 = SP_306;
        public const int DSP_ETHERCAM_TYPE_SP508 = SP_508;
        public const int DSP_ETHERCAM_TYPE_SP509 = SP_509;
        public const int DSP_ETHERCAM_TYPE_SW152 = SW_152;
        public const int DSP_ETHERCAM_TYPE_SW155 = SW_155;
        public const int DSP_ETHERCAM_TYPE_SW314 = SW_314;
        public const int DSP_ETHERCAM_TYPE_SW316 = SW_316;
        public const int DSP_ETHERCAM_TYPE_SW316L = SW_316L;
        public const int DSP_ETHERCAM_TYPE_SW352 = SW_352;
        public const int DSP_ETHERCAM_TYPE_SW355 = SW_355;
        public const int DSP_ETHERCAM_TYPE_SW395 = SW_395;
        public const int DSP_ETHERCAM_TYPE_SW396 = SW_396;
        public const int DSP_ETHERCAM_TYPE_SW458 = SW_458;
        public const int DSP_ETHERCAM_TYPE_SW558 = SW_558;
        public const int DSP_ETHERCAM_TYPE_SW559 = SW_559;
        public const int DSP_ETHERCAM_TYPE_TW310 = TW_310;
        public const int DSP_ETHERCAM_TYPE_VP101 = VP_101;
        public const int DSP_ETHERCAM_TYPE_VP104 = VP_104;
        public const int DSP_ETHERCAM_TYPE_VP104W = VP_104W;
        public const int DSP_ETHERCAM_TYPE_VT164 = VT_164;
        public const int DSP_ETHERCAM_TYPE_VT164W = VT_164W;
        public const int DSP_ETHERCAM_TYPE_VW162 = VW_162;
        public const int DSP_ETHERCAM_TYPE_VW165 = VW_165;
        public const int DSP_ETHERCAM_TYPE_VW172 = VW_172;
        public const int DSP_ETHERCAM_TYPE_VW174W = VW_174W;
        public const int DSP_ETHERCAM_TYPE_VW175 = VW_175;

        /// <summary>
        /// Model numbers (ModelNo of the model classes).
        /// </summary>
        public const int NF_284 = 0;
        public const int NP_244 = 1;
        public const int NP_1000 = 2;
        public const int NS_202 = 3;
        public const int NS_202A = 4;
        public const int NW_484 = 5;
        public const int NS_950 = 6;
        public const int NF_302 = 8;
        public const int NT_304 = 12;
        public const int NT_304S = 13;
        public const int NT_304A = 14;
        public const int CS_850 = 15;
        public const int NT_314 = 17;
        public const int NT_314S = 18;
        public const int NT_314A = 19;
        public const int CS_860 = 20;
        public const int SP_302 = 45;
        public const int SP_305 = 47;
        public const int SP_306 = 48;
        public const int SF_332 = 49;
        public const int SF_334 = 50;
        public const int SF_335 = 51;
        public const int SP_105 = 54;
        public const int SC_384 = 55;
        public const int SC_385 = 56;
        public const int SW_395 = 57;
        public const int SW_355 = 58;
        public const int SF_346 = 60;
        public const int TW_310 = 87;
        public const int SF_132 = 88;
        public const int SW_396 = 92;
        public const int SC_386A = 93;
        public const int SW_316L = 94;
        public const int SW_316 = 95;
        public const int SW_314 = 96;
        public const int SP_508 = 97;
        public const int SP_509 = 98;
        public const int SW_558 = 99;
        public const int SW_559 = 100;
        public const int SF_548 = 101;
        public const int SF_549 = 102;
        public const int SF_538 = 103;
        public const int SF_539 = 104;
        public const int SW_174W = 105;
        public const int SW_175 = 106;
        public const int ST_165 = 108;
        public const int ST_162 = 109;
        public const int VT_164W = 110;
        public const int VT_164 = 111;
        public const int VP_104W = 112;
        public const int VP_104 = 113;
        public const int VP_101 = 114;
        public const int GX_E100 = 115;
        public const int SW_458 = 116;
        public const int SF_448 = 117;
        public const int SF_438 = 118;
        public const int SF_135 = 133;
        public const int SW_152 = 134;
        public const int SW_155 = 135;
        public const int SP_304 = 136;
        public const int SF_336 = 137;
        public const int SF_342 = 138;
        public const int SP_102 = 139;
        public const int SW_352 = 140;
        public const int SW_172 = 141;
        public const int VW_162 = 142;
        public const int VW_165 = 143;
        public const int VW_172 = 144;
        public const int VW_174W = 145;
        public const int VW_175 = 146;
        public const int NS_950N = 147;
        public const int NF_302S = 148;
        public const int NP_504J = 149;
        public const int KX_02 = 150;
        public const int CX_700 = 151;
        public const int NT_314PJ = 152;

        /// <summary>
        /// Property item numbers of SADeviceProperty (UploadTargetFlag / GetValue).
        /// </summary>
        public const int MPEG_BANDWIDTH = 0;
        public const int MPEG_DELIVERY_TYPE = 1;
        public const int MPEG_FRAME_RATE = 2;
        public const int MPEG_IVOP = 3;
        public const int MPEG_MAXCLIENT = 4;
        public const int MPEG_MULTICAST_IP = 5;
        public const int MPEG_MULTICAST_PORT = 6;
        public const int MPEG_MULTICAST_TTL = 7;
        public const int MPEG_QUALITY = 8;
        public const int MPEG_RESOLUTION = 9;
        public const int MPEG_TRANSMISSION_PRIORITY = 10;
        public const int MPEG_TRANSMIT = 11;
        public const int MPEG_UNICAST_AUDIO_PORT = 12;
        public const int MPEG_UNICAST_PORT = 13;
        public const int TIMEZONE = 14;
        public const int VMD_AREA = 15;
        public const int VMD_FRAME_ENABLE = 16;
        public const int VMD_SENSITIVE = 17;
        public const int VMD_SITE = 18;
        public const int VMD_STATE = 19;

        /// <summary>
        /// Recorder model numbers and the size of the recorder tables.
        /// </summary>
        public const int REC_200_MODEL = 200;
        public const int REC_300A_MODEL = 301;
        public const int REC_300_MODEL = 300;
        public const int REC_MAX = 256;
        public const int REC_ND400_MODEL = 400;

        /// <summary>
        /// Success of the CGI-text builders (CreateCgiText*), the same 0 that CreateCGIParm returns.
        /// </summary>
        public const int C_RETURN_SUCCESS = 0;
        public const int ERR_COMMON_SUCCESS = 0;
        public const int ERR_DLL_OK = 0;
        public const int NO_ERROR = 0;
        public const int RESULT_OK = 0;
        public const int RET_OK = 0;
        public const int SUCCEED_CODE = 0;
        public const int ErrSuccess = 0;
        public const int ERR_OK = 0;
        public const int RET_ERR_NONE = 0;

        /// <summary>
        /// Other results of the CGI-text builders: 6 not executed (model unsupported), 16 value not found, 17 conflicting setting.
        /// </summary>
        public const int STR_DLLRET_CAUSE_FAILED_PARSE = 16;
        public const int ErrIllegalModel = 6;
        public const int RtnCodeJpegImageCaptureMode = 16;
        public const int RtnCodeJpegImageCaptureModeBySD320x240 = 17;

        /// <summary>
        /// Success: class and detail of a successful DLL return code.
        /// </summary>
        public const int CMPLTSTATUS_NOMALEND = 5000;
        public const int DLL_COM_RET_NUMBER_OK = 5000;
        public const int DLL_OK = 5000;
        public const int ERR_CLS_NONE = 5000;
        public const int ERR_DETAIL_CAUSEOK = 5000;
        public const int ERR_DETAIL_OK = 5000;
        public const int ERR_EN_A1_STATEOK = 5000;
        public const int ERR_NO = 5000;
        public const int ERR_NO_ERROR = 5000;
        public const int RET_CODE_API_SUCCESS = 5000;
        public const int RET_ERR_ALL_SUCCEED = 5000;
        public const int RET_SUCCESS = 5000;
        public const int SUCCESS = 5000;
        public const int DeviceResultSucceed = 5000;
        public const int RtnCodeSuccess = 5000;
        public const int cAcRetComplete = 5000;
        public const int DLL_ERR_SUCCEED = 5000;

        /// <summary>
        /// Error classes and details of DLL return codes (MakeDllRetCode).
        /// </summary>
        public const int CAPIGROUP_CAM = 5100;
        public const int CAPIGROUP_CAM28 = 5005;
        public const int ERR_CAUSE_CAMSET_JPEG = 5101;
        public const int ERR_CLS_CLOSEPORTCGI = 5102;
        public const int ERR_CLS_CLOSE_PORT = 5103;
        public const int ERR_CLS_DEVICECONDITION = 5104;
        public const int ERR_CLS_FTP = 5105;
        public const int ERR_CLS_FTPCONNECT = 5106;
        public const int ERR_CLS_FTPSENDATFIRST = 5107;
        public const int ERR_CLS_FTPSENDDATA = 5108;
        public const int ERR_CLS_FTP_DIR_CHANGE = 5109;
        public const int ERR_CLS_FTP_FILE_UPLOAD = 5110;
        public const int ERR_CLS_FTP_INFO_DOWNLOAD = 5111;
        public const int ERR_CLS_NWINFO = 5112;
        public const int ERR_CLS_OPENPORTCGI = 5113;
        public const int ERR_CLS_OPEN_PORT = 5114;
        public const int ERR_CLS_SETCONFIG = 5115;
        public const int ERR_CLS_SETTING_FILE_DOWNLOAD = 5116;
        public const int ERR_CLS_SETTING_FILE_UPLOAD = 5117;
        public const int ERR_CMN_REBOOT_ABOART = 5118;
        public const int ERR_CMN_UNEXPECTED = 5119;
        public const int ERR_CODECLS_DLL = 5120;
        public const int ERR_CODECLS_NETWORK = 5007;
        public const int ERR_COMMON_ERROR = 5121;
        public const int ERR_DETAIL_ARG = 5002;
        public const int ERR_DETAIL_CAUSEOFL = 5001;
        public const int ERR_DETAIL_DLL_INTERNAL = 5122;
        public const int ERR_DETAIL_NOT_CAUSEOFD = 5123;
        public const int ERR_DETAIL_NOT_CAUSEOFS = 5124;
        public const int ERR_DETAIL_OPERATION_CANCEL = 5125;
        public const int ERR_END = 5126;
        public const int ERR_EN_F5_STATEOFD = 5127;
        public const int ERR_EN_F6_STATEOFS = 5128;
        public const int ERR_EN_F7_STATEOFL = 5007;
        public const int ERR_EN_F7_STATEOFS = 5129;
        public const int ERR_HTTP = 5007;
        public const int ERR_SYSTEM = 5130;
        public const int RET_ERR_ABORT_BY_UI = 5131;
        public const int RET_ERR_ACCESS = 5132;
        public const int RET_ERR_CLOSE_PORT = 5133;
        public const int RET_ERR_CLOSE_PORT_STATE_FAILED = 5134;
        public const int RET_ERR_COMMAND = 5135;
        public const int RET_ERR_COMMAND_CANCEL = 5136;
        public const int RET_ERR_CONNECT_FTP = 5137;
        public const int RET_ERR_DLL_INTERNAL_ERROR = 5002;
        public const int RET_ERR_DOWNLOAD_INFO_FAILED = 5138;
        public const int RET_ERR_DOWNLOAD_INFO_FTP = 5139;
        public const int RET_ERR_EXCEPTION = 5140;
        public const int RET_ERR_FTP_DOWNLOAD_FAILED = 5141;
        public const int RET_ERR_FTP_FUNC_DISABLED = 5142;
        public const int RET_ERR_GETDATA_FROM_DEVICE = 5143;
        public const int RET_ERR_INTERNAL = 5144;
        public const int RET_ERR_INVALID_DIRECTORY = 5145;
        public const int RET_ERR_NO_PRREV_OPERATION = 5146;
        public const int RET_ERR_NO_RESPONSE_FROM_DEVICE = 5147;
        public const int RET_ERR_OPEN_PORT = 5148;
        public const int RET_ERR_SEND_CMD = 5149;
        public const int RET_ERR_SETTING_DATA = 5150;
        public const int RET_ERR_UPLOAD_FTP_SETUP_FILE = 5151;
        public const int RET_NG = 5152;
        public const int UNDECL = 5153;
        public const int STR_DLLRET_CAUSE_NETEXCEPTION = 5002;
        public const int STR_DLLRET_UPLOAD_SETTINGS_FAIL = 5007;
        public const int RtnCodeAcClosePort = 5154;
        public const int RtnCodeAcFtpChangeDir = 5155;
        public const int RtnCodeAcFtpConnect = 5156;
        public const int RtnCodeAcGetNetinfo = 5157;
        public const int RtnCodeAcOpenPort = 5158;
        public const int RtnCodeFtpCtrlSetupUpload = 7046;
        public const int RtnCodeUnknown = 5002;
        public const int RtnCodeUserCanceled = 5159;
        public const int cAcRetAnonymousException = 5160;
        public const int RtnCodeUnDefine = 5161;
        public const int DLL_ERR_CAMCTRL_CAMERA_MAX_UNDER = 5162;
        public const int DLL_ERR_DLL = 5163;
        public const int DLL_ERR_FORMAT = 5164;
        public const int DLL_ERR_INVALID_PARA = 5165;

        /// <summary>
        /// HTTP method value of a POST CGI (CGIText.CGIhttpMethod).
        /// </summary>
        public const int HTTP_METHODS_CGI_POST = (int)HttpMethods.Post;
        /// <summary>
        /// Recorder up/download mode: download.
        /// </summary>
        public const int ModeDownload = 0;
        /// <summary>
        /// Recorder up/download mode: upload.
        /// </summary>
        public const int ModeUpload = 1;
        /// <summary>
        /// Length of a 13-digit numeric field in a CGI response.
        /// </summary>
        public const int NUMVAL_LENGTH_13 = 13;
        /// <summary>
        /// Length of a 16-digit numeric field in a CGI response.
        /// </summary>
        public const int NUMVAL_LENGTH_16 = 16;
        /// <summary>
        /// Result text of a failed CGI.
        /// </summary>
        public const string RES_NG = "NG";
        /// <summary>
        /// Result text of a successful CGI.
        /// </summary>
        public const string RES_OK = "OK";
        /// <summary>
        /// Send timeout (ms) for a version-up file.
        /// </summary>
        public const int TimeoutSendVersionUpFile = 300000;
        /// <summary>
        /// Extend-unit version an HD300 system version-up needs.
        /// </summary>
        public const string HD300SystemVersionCanVersionUpExtendUnit = "1.00";
        /// <summary>
        /// Extend-unit version an ND300 system version-up needs.
        /// </summary>
        public const string ND300SystemVersionCanVersionUpExtendUnit = "1.00";
        /// <summary>
        /// CGI name table index of the general settings CGI.
        /// </summary>
        public const int DEV_GENERAL_CGI_KIND = 1;
        /// <summary>
        /// CGI name table index of the VMD CGI.
        /// </summary>
        public const int DEV_VMD_CGI_KIND = 2;
        /// <summary>
        /// Status of a camera slot with no process running.
        /// </summary>
        public const int DSP_SUBETHER_CAM_PROCESS_INACTIVE = 0;
        /// <summary>
        /// Number of Ethernet camera slots (slot 256 is the shared work slot).
        /// </summary>
        public const int MAX_ETHER_CAM = 256;
        /// <summary>
        /// NTP mode: off.
        /// </summary>
        public const int NTP_Off = 0;
        /// <summary>
        /// Up/download mode that reads nothing (xUpDnMode 0).
        /// </summary>
        public const int Up_Down_Dummy = 0;
        /// <summary>
        /// Up/download mode that really transfers (xUpDnMode 1).
        /// </summary>
        public const int Up_Down_No_Dummy = 1;

        /// <summary>
        /// Holder of the nested Ac Admin constants.
        /// </summary>
        public static class AcAdmin
        {
            /// <summary>
            /// Ac Admin UIWnd values.
            /// </summary>
            public static class AcAdmin_UIWnd
            {
                public const int WIDX_C_CAP_RESOLUTION = 0;
                public const int WIDX_C_SINGLE_QUAL = 1;
            }
        }

        /// <summary>
        /// Error classes and details (Ac App Const) of DLL return codes; 5000 is success.
        /// </summary>
        public static class AcAppConst
        {
            /// <summary>
            /// Error classes and details (RETURN VALUE) of DLL return codes; 5000 is success.
            /// </summary>
            public enum RETURN_VALUE
            {
                OK = 5000,
                NG = 5001,
                NG_SYSTEM_ERROR = 5002,
                NG_USER_ABORTED = 5003,
                NG_GET_CAMERA_CFG = 5005,
                NG_SET_CAMERA_CFG = 5006,
                NG_GET_NETWORK_CFG = 5009,
                NG_OPENPORT_FTP = 5010,
                NG_CONNECT_FTP = 5011,
                NG_CLOSEPORT_FTP = 5012,
                NG_CHANGE_FTP_DIR = 5013,
                NG_TX_OVER_FTP = 5014,
            }
        }

        /// <summary>
        /// Audio Sens values.
        /// </summary>
        public static class AudioSens
        {
            public const int SensLow = 5;
            public const int SensMiddle = 4;
            public const int SensHigh = 3;
        }

        /// <summary>
        /// Indexes into the CGI name table (m_CgiNameTable); set_h264 / set_h264_2 are 8 / 9.
        /// </summary>
        public static class CamCmdNames
        {
            public const int CamCgiJpegResolution = 22;
            public const int CamCgiJpegSetting = 23;
            public const int CamCgiManipulateVmdArea = 12;
            public const int CamCgiMpeg = 8;
            public const int CamCgiMpeg2 = 9;
        }

        /// <summary>
        /// Holder of the nested Camera Cgi Info constants.
        /// </summary>
        public static class CameraCgiInfo
        {
            /// <summary>
            /// HTTP method of a CGI (CGIText.CGIhttpMethod): GET 0, POST 1.
            /// </summary>
            public static class CgiHttpMethod
            {
                public const int POST = (int)HttpMethods.Post;
            }
        }

        /// <summary>
        /// Indexes into the camera CGI name table: the CamCtrl.eCGIKinds of pana_alm, reg_addr,
        /// set_basic, set_jpeg, set_rtsp, set_stream and set_imgmode.
        /// </summary>
        public static class CameraCgiInfoIndex
        {
            public const int CamCgi_Alarm = 1;
            public const int CamCgi_AlarmNotice = 2;
            public const int CamCgi_CamTitle = 3;
            public const int CamCgi_ImageCaptureModeJpeg = 5;
            public const int CamCgi_ImageCaptureModeJpegSS_1414 = 28;
            public const int CamCgi_ImageCaptureModeMmpeg = 8;
            public const int CamCgi_ImageCaptureModeMpegSS_1414 = 28;
            public const int CamCgi_MpegRtsp = 6;
        }

        /// <summary>
        /// Port kind for OpenPort / ClosePort and index into the opened-port states.
        /// </summary>
        public enum CameraPortIndex
        {
            Ftp = (int)UriSchemes.Ftp,
        }

        /// <summary>
        /// Model numbers (Cam Model Type).
        /// </summary>
        public enum CamModelType
        {
            DIG_B5 = 12,
            DIG_B5AS = 13,
            DIG_B5W = 14,
            DIG_B5WAS = 15,
            ICAM_WD = 19,
            ICAM_WDS = 20,
            ICAM_WJ = 17,
            ICAM_WJS = 18,
        }

        /// <summary>
        /// Indexes into the CGI name table (m_CgiNameTable); set_h264 / set_h264_2 are 8 / 9.
        /// </summary>
        public enum CamParamCmdTableIndex
        {
            iSET_IMAGECAPTURE = 19,
            iSET_KIROKU = 22,
            iSET_MPEG = 8,
            iSET_MPEG2 = 9,
            iSET_VMDAREA = 12,
        }

        /// <summary>
        /// Property ids the camera CGI-text builders read: title 1 (CamCtrl.DownloadProperty.cs sets it), the
        /// alarm notice table 101 (PropCamera's AlarmNoticeComputer, AlarmNoticeInformation items).
        /// </summary>
        public enum CamUploadType
        {
            CamProp_AlarmMode = 0,
            CamProp_AlarmMode_NoticeTable = 101,
            CamProp_AlarmMode_RetryCount = 2,
            CamProp_AlarmMode_ScanIndex = 3,
            CamProp_CamTitle = 1,
            CamProp_JpegImageMode = 5,
            CamProp_JpegInterval = 26,
            CamProp_JpegQuality = 7,
            CamProp_JpegResolution = 8,
            CamProp_MpegBand = 9,
            CamProp_MpegComMode = 10,
            CamProp_MpegFps = 11,
            CamProp_MpegIntraframe = 12,
            CamProp_MpegQuality = 13,
            CamProp_MpegResolution = 14,
            CamProp_MpegTimerEnable = 15,
            CamProp_MpegTrans = 16,
            CamProp_MpegUdpMultiAddr = 17,
            CamProp_MpegUdpMultiPort = 18,
            CamProp_MpegUdpMultiTtl = 19,
            CamProp_MpegUdpUniAudio = 20,
            CamProp_MpegUdpUniMedia = 21,
            CamProp_Rtsp_MulticastVideoSend = 22,
            CamProp_Rtsp_UnicastPortNo = 23,
            CamProp_Rtsp_UnicastVideoSend = 24,
            CamProp_VideoEncoding1or2 = 25,
        }

        /// <summary>
        /// Indexes into the CGI name table (m_CgiNameTable); set_h264 / set_h264_2 are 8 / 9.
        /// </summary>
        public static class CGICommand
        {
            public const int set_alarm = 1;
            public const int set_alarmsize = 22;
            public const int set_vmdarea = 12;
        }

        /// <summary>
        /// Error classes and details (CGIControl) of DLL return codes; 5000 is success.
        /// </summary>
        public static class CGIControl
        {
            /// <summary>
            /// Error classes and details (ERR SENDING CGI) of DLL return codes; 5000 is success.
            /// </summary>
            public enum ERR_SENDING_CGI
            {
                ERR_SUCCESS = 5000,
                ERR_WARNING_CGI_FILE_NOFOUND = 5001,
            }
        }

        /// <summary>
        /// Cgi Enum values.
        /// </summary>
        public enum CgiEnum
        {
            detail = 0,
            dist_comp = 1,
            get_camdetail = 2,
            image_adjust = 3,
            privacymode = 4,
            set_basic = 5,
            set_vmdarea = 6,
        }

        /// <summary>
        /// HTTP method of a CGI (CGIText.CGIhttpMethod): GET 0, POST 1.
        /// </summary>
        public enum CGIExecMethod
        {
            CGIExec_POST = (int)HttpMethods.Post,
        }

        /// <summary>
        /// Indexes into the CGI name table (m_CgiNameTable); set_h264 / set_h264_2 are 8 / 9.
        /// </summary>
        public static class CGIKindsNP502
        {
            public const int CamCgiMpeg = 9;
            public const int CamCgiMpeg2 = 8;
            public const int CamCgiImgSize = 22;
            public const int CamCgiImgSelect = 23;
            public const int CamCgiVmd = 12;
        }

        /// <summary>
        /// Indexes into the CGI name table (m_CgiNameTable); set_h264 / set_h264_2 are 8 / 9.
        /// </summary>
        public enum CgiNameIndex
        {
            SetCfg04 = 22,
            SetCfg05 = 8,
            SetCfg06 = 9,
            SetCfg13 = 23,
            Uploadimage = 24,
        }

        /// <summary>
        /// Cgi Type values.
        /// </summary>
        public enum CgiType
        {
            CgiTypeDateUpdownRequest = 0,
        }

        /// <summary>
        /// Holder of the nested Cmn Def constants.
        /// </summary>
        public static class CmnDef
        {
            /// <summary>
            /// Indexes into the CGI name table (m_CgiNameTable); set_h264 / set_h264_2 are 8 / 9.
            /// </summary>
            public enum eCgiIdTableIdx
            {
                IXD_SET_MPEG4 = 8,
                IXD_SET_MPEG4_2 = 9,
            }

            /// <summary>
            /// Device Variation Kind values.
            /// </summary>
            public enum eDeviceVariationKind
            {
                UPLOAD_TARGETS_IMAGECAPTUREMODE103 = 0,
                UPLOAD_TARGETS_RECORDSIZE102 = 1,
                UPLOAD_TARGETS_VMDAREA = 2,
                UPLOAD_TARGETS_VMDAREACOUNT = 3,
                UPLOAD_TARGETS_VMDAREA_DISPLAY1 = 4,
                UPLOAD_TARGETS_VMDAREA_SENSITIVITY1 = 5,
            }
        }

        /// <summary>
        /// Indexes into the CGI name table (m_CgiNameTable); set_h264 / set_h264_2 are 8 / 9.
        /// </summary>
        public static class ColumnNoInCgiCarriedCamctrl
        {
            public const int ChangeMode = 22;
            public const int Mjpeg = 23;
            public const int VideoD1 = 8;
            public const int VideoVga = 9;
            public const int VmdArea = 12;
        }

        /// <summary>
        /// Const Common values.
        /// </summary>
        public static class ConstCommon
        {
            public const bool ON = true;
            public const int ZERO = 0;
        }

        /// <summary>
        /// Error classes and details (Ctrl Err Detail No Kinds) of DLL return codes; 5000 is success.
        /// </summary>
        public enum CtrlErrDetailNoKinds
        {
            ERRNO_ALLOCATION_MEMORY = 5002,
            ERRNO_AMBIGUITY_CGI_FALSE = 5001,
            ERRNO_CAMERA_DATA_PROC_FAIL = 5003,
            ERRNO_CONFIRM_SETTING_USEROPTION = 5004,
            ERRNO_DIFF_UPLOADFILE_AND_CAMMODEL_OLDVERSION = 5005,
            ERRNO_ERROR_CREATE_CGI = 5006,
            ERRNO_FAIL_EXECUTE_CGI = 5007,
            ERRNO_FALSE_PARAM = 5008,
            ERRNO_LANGUAGE_BAD_FILE = 5009,
            ERRNO_ONLYCAMERA_PROCESS = 5010,
            ERRNO_SUCCESS = 5000,
            ERRNO_USER_AUTHENTICATE_FAIL = 5011,
        }

        /// <summary>
        /// Error classes and details (Ctrl Err No Kinds) of DLL return codes; 5000 is success.
        /// </summary>
        public enum CtrlErrNoKinds
        {
            ERRNO_CREATE_CGI = 5001,
            ERRNO_DIGEST = 5002,
            ERRNO_HTTP = 5003,
            ERRNO_NG = 5004,
            ERRNO_SUCCESS = 5000,
        }

        /// <summary>
        /// Error classes and details (Detail Error) of DLL return codes; 5000 is success.
        /// </summary>
        public static class DetailError
        {
            public const int DETERR_DEV_INNER_CMD_PARAM_ERR = 5001;
            public const int DETERR_DEV_INNER_SETTING_ERR = 5002;
            public const int DETERR_DEV_NO_ERROR = 5000;
        }

        /// <summary>
        /// Detect Device Type values.
        /// </summary>
        public enum DetectDeviceType
        {
            Camera = 0,
        }

        /// <summary>
        /// Indexes into the CGI name table (m_CgiNameTable); set_h264 / set_h264_2 are 8 / 9.
        /// </summary>
        public enum DeviceSetCtrlType
        {
            CGI_SetH264 = 8,
            CGI_SetH264_2 = 9,
            CGI_SetImage = 22,
            CGI_SetMpeg = 23,
            CGI_SetVmdarea = 12,
            CGI_WriteCGI = 24,
        }

        /// <summary>
        /// Device Value Converter Table ID values.
        /// </summary>
        public static class DeviceValueConverterTableID
        {
            public const int ClientAccessMode = 0;
            public const int DateTimeDisplay = 53;
            public const int DateTimeZone = 50;
            public const int NetworkBandwidth = 1;
            public const int NoticeType = 45;
            public const int NtpServerUpdateEnable = 5;
            public const int Switch = 6;
        }

        /// <summary>
        /// Error classes and details (Dll Err Class) of DLL return codes; 5000 is success.
        /// </summary>
        public static class DllErrClass
        {
            public const int COMMOM = 5001;
            public const int DOWNLOAD_REST_SETTING = 5002;
            public const int GET_VERSION = 5003;
            public const int LOGIN = 5004;
            public const int LOGOUT = 5005;
            public const int NORMAL = 5000;
            public const int RECORDER_INFO = 5007;
            public const int UPLOAD_REST_SETTING = 5008;
        }

        /// <summary>
        /// Error classes and details (Dll Error) of DLL return codes; 5000 is success.
        /// </summary>
        public static class DllError
        {
            /// <summary>
            /// Error classes and details (Sub ID) of DLL return codes; 5000 is success.
            /// </summary>
            public static class SubID
            {
                public const int Normal = 5000;
                public const int Default = 5002;
            }

            /// <summary>
            /// Error classes and details (ID) of DLL return codes; 5000 is success.
            /// </summary>
            public static class ID
            {
                public const int Normal = 5000;
                public const int Cam_GetPrintInfo_Error = 5001;
                public const int SetUp_Setdata2CP_SysError = 5002;
            }
        }

        /// <summary>
        /// Active values.
        /// </summary>
        public static class eActive
        {
            public const int inactive = 0;
            public const int active = 1;
        }

        /// <summary>
        /// Alarm Tcp Http values.
        /// </summary>
        public enum eAlarmTcpHttp
        {
            Enable = 0,
        }

        /// <summary>
        /// Audio Enable values.
        /// </summary>
        public enum eAudioEnable
        {
            DD_NEED = 0,
            DD_NONEED = 1,
        }

        /// <summary>
        /// Audio Sense values.
        /// </summary>
        public enum eAudioSense
        {
            Low = 5,
            Middle = 4,
            High = 3,
        }

        /// <summary>
        /// Error classes and details (Basic Results Index) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eBasicResultsIndex
        {
            LAYOUT_FORMAT = 0,
        }

        /// <summary>
        /// Indexes into the CGI name table (m_CgiNameTable); set_h264 / set_h264_2 are 8 / 9.
        /// </summary>
        public enum eCamCgiKind
        {
            CamCgiSetPicture = 0,
        }

        /// <summary>
        /// Cam Ctrl Val values.
        /// </summary>
        public enum eCamCtrlVal
        {
            JpegImageCaptureMode = 0,
            MpegFrameMode = 1,
            MpegMode = 2,
            MpegTransmissionPriority = 3,
            VmdArea = 4,
            VmdAreaState = 5,
            VmdDetectSensitive = 6,
            VmdEnable = 7,
        }

        /// <summary>
        /// Camera Cap Mode values.
        /// </summary>
        public enum eCameraCapMode
        {
            CameraCapMode1chOnly = 0,
        }

        /// <summary>
        /// Cam Evr Param Kinds values.
        /// </summary>
        public enum eCamEvrParamKinds
        {
            CamParmJpegImageCaptureMode = 0,
            CamParmMpegCodec = 1,
            CamParmVmdAreaDtc = 2,
            CamParmVmdAreaSetting = 3,
            CamParmVmdDetectSensitive = 4,
            CamParmVmdState = 5,
        }

        /// <summary>
        /// Cam Kinds values.
        /// </summary>
        public enum eCamKinds
        {
            eFrameSend = 0,
            eTransmitPriority = 1,
        }

        /// <summary>
        /// Cam Param Alm Loc values.
        /// </summary>
        public enum eCamParamAlmLoc
        {
            AlmNoticeSetting = 0,
        }

        /// <summary>
        /// Cam Param Codes values.
        /// </summary>
        public enum eCamParamCodes
        {
            CamCodeJpegImageCaptureMode = 0,
            CamCodeMpegEncodeMethod = 1,
            CamCodeMpegFramerate = 2,
            CamCodeMpegTransmissionPriority = 3,
            CamCodeVmdActiveState = 4,
            CamCodeVmdArea = 5,
            CamCodeVmdDetectSensitive = 6,
            CamCodeVmdmon = 7,
        }

        /// <summary>
        /// Cam Parameter values.
        /// </summary>
        public enum eCamParameter
        {
            EnabledVmdAreaFrame = 0,
            JpegImageCaptureMode = 1,
            MpegResolution = 2,
            SetEnableVMDArea = 3,
            VmdAreaSize = 4,
            VmdDetectSens = 5,
        }

        /// <summary>
        /// Cam Param Jpeg Loc values.
        /// </summary>
        public enum eCamParamJpegLoc
        {
            Jpeg = 0,
        }

        /// <summary>
        /// Indexes into the CGI name table (m_CgiNameTable); set_h264 / set_h264_2 are 8 / 9.
        /// </summary>
        public enum eCamParamMpegLoc
        {
            Mpeg = 8,
            MpegSub = 9,
        }

        /// <summary>
        /// Cam Parm On Off values.
        /// </summary>
        public enum eCamParmOnOff
        {
            Off = 0,
            On = 1,
        }

        /// <summary>
        /// Cam Property values.
        /// </summary>
        public enum eCamProperty
        {
            JpegImageCaptureMode = 0,
            MpegFramerate = 1,
            MpegMode = 2,
            MpegTransmissionPriority = 3,
            VmdAlarmSens = 4,
            VmdAlarmStatus = 5,
            VmdDetectArea = 6,
            VmdDetectAreaPos = 7,
        }

        /// <summary>
        /// Error classes and details (Cam Res Ret Kinds) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eCamResRetKinds
        {
            eCamResSucceed = 5000,
        }

        /// <summary>
        /// Error classes and details (Cam Ret Value) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eCamRetValue
        {
            CAM_SETERR_ILLEGAL_ONMODEL = 6,
        }

        /// <summary>
        /// HTTP method of a CGI (CGIText.CGIhttpMethod): GET 0, POST 1.
        /// </summary>
        public enum eCGIhttpMethod
        {
            Post = (int)HttpMethods.Post,
        }

        /// <summary>
        /// HTTP method of a CGI (CGIText.CGIhttpMethod): GET 0, POST 1.
        /// </summary>
        public enum eCgiHttpMethod
        {
            Post = (int)HttpMethods.Post,
        }

        /// <summary>
        /// Indexes into the CGI name table (m_CgiNameTable); set_h264 / set_h264_2 are 8 / 9.
        /// </summary>
        public enum eCgiItem
        {
            CGI_SET_AUDIO_COMPRESSION = 8,
            CGI_SET_AUDIO_COMPRESSION_SMALL = 9,
        }

        /// <summary>
        /// Indexes into the CGI name table (m_CgiNameTable); set_h264 / set_h264_2 are 8 / 9.
        /// </summary>
        public enum eCGIKind
        {
            eCGI_ID_set_mpeg2_h264 = 8,
            eCGI_ID_set_mpeg2_h264_2 = 9,
        }

        /// <summary>
        /// Indexes into the CGI name table (m_CgiNameTable); set_h264 / set_h264_2 are 8 / 9.
        /// </summary>
        public enum eCGINameCodesSW
        {
            CGINameCodeJpegConfig = 22,
            CGINameCodeJpegSetdata = 23,
            CGINameCodeSetH264Mpeg = 8,
            CGINameCodeSetH264Mpeg2 = 9,
            CGINameCodeVmdAreaDrive = 12,
        }

        /// <summary>
        /// CGIText Kind values.
        /// </summary>
        public enum eCGITextKind
        {
            DateTime = 0,
        }

        /// <summary>
        /// HTTP method of a CGI (CGIText.CGIhttpMethod): GET 0, POST 1.
        /// </summary>
        public enum ECGIType
        {
            POST = (int)HttpMethods.Post,
        }

        /// <summary>
        /// Error classes and details (Cls Err Detail D) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eClsErrDetail_D
        {
            Error5061 = 5061,
        }

        /// <summary>
        /// Error classes and details (ECommon Ret ID) of DLL return codes; 5000 is success.
        /// </summary>
        public static class ECommonRetID
        {
            public const int Fail = 5001;
            public const int Success = 5000;
        }

        /// <summary>
        /// Port kind for OpenPort / ClosePort and index into the opened-port states.
        /// </summary>
        public enum eConnectPortKinds
        {
            eFTP = UriSchemes.Ftp,
        }

        /// <summary>
        /// Model numbers (Depro Camera Model).
        /// </summary>
        public enum eDeproCameraModel
        {
            C10Axx = 163,
            C11Axx = 164,
            C12Axx = 165,
            C13Axx = 166,
            HCE48AA = 167,
        }

        /// <summary>
        /// Device Param Kinds values.
        /// </summary>
        public static class eDeviceParamKinds
        {
            public const int DeviceParmMpegFramerate = 0;
            public const int DeviceParmMpegTransmit = 1;
        }

        /// <summary>
        /// Device Params values.
        /// </summary>
        public enum eDeviceParams
        {
            JpegImageCaptureMode = 0,
            MpegScreenMode = 1,
            Vmd = 2,
            VmdArea = 3,
            VmdEnableEachArea = 4,
            VmdSensitivity = 5,
        }

        /// <summary>
        /// Device Properties values.
        /// </summary>
        public enum eDeviceProperties
        {
            AudioSens = 0,
            JpegImageCaptureMode = 1,
            MpegBandwidth = 2,
            MpegFramerate = 3,
            MpegResolution = 4,
            MpegTransmissionPriority = 5,
            VmdArea = 6,
            VmdDetectSensitive = 7,
            VmdMonitor = 8,
            VmdState = 9,
            JpegResolution = 10,
        }

        /// <summary>
        /// Device Property Kinds values.
        /// </summary>
        public enum eDevicePropertyKinds
        {
            DevicePropAudioSens = 0,
            DevicePropJpegResolution = 1,
            DevicePropMpegBandwidth = 2,
            DevicePropMpegFramerate = 3,
            DevicePropMpegResolution = 4,
            DevicePropMpegTransmissionPriority = 5,
            DevicePropVmdArea = 6,
            DevicePropVmdDetectSensitive = 7,
            DevicePropVmdEnable = 8,
            DevicePropVmdState = 9,
        }

        /// <summary>
        /// Error classes and details (Dll Err Code) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eDllErrCode
        {
            eApiSetAfterCGI = 5001,
            eApiSetBeforeCGI = 5002,
            eDLGetNetworkInfo = 5003,
            eFtpChangeDir = 5004,
            eFtpConnect = 5005,
            eFtpUploadWebData = 5006,
            eHttpGet = 5007,
            eHttpPost = 5008,
            eSuccess = 5000,
        }

        /// <summary>
        /// Error classes and details (Dll Err Detail) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eDllErrDetail
        {
            ERR_PROTO_FAIL = 5001,
            ERR_PROTO_SUCCEED = 5000,
        }

        /// <summary>
        /// Error classes and details (Dll Ret Client Internal Error) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eDllRetClientInternalError
        {
            ABORT = 5001,
            ELSE = 5002,
            WOK = 5000,
        }

        /// <summary>
        /// Error classes and details (Dll Ret Code) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eDllRetCode
        {
            DLL_ERR_CAM = 5001,
            DLL_ERR_DLFT_CAM = 5003,
            DLL_ERR_FTP_CONNECT = 5004,
            DLL_ERR_FTP_CWD = 5005,
            DLL_ERR_FTP_E = 5006,
            DLL_ERR_FTP_S = 5007,
            DLL_ERR_GET_CAM = 5008,
            DLL_ERR_SD_C = 5009,
            DLL_SUCCEED = 5000,
            RETCD_CANCEL = 5010,
            RETCD_CLOSE_PORT_ERR = 5011,
            RETCD_FTP_CHDIR_ERR = 5012,
            RETCD_FTP_CONNECT_ERR = 5013,
            RETCD_FTP_UP_ERR = 5014,
            RETCD_GET_NETINFO_ERR = 5015,
            RETCD_NETWORK_ERR = 5016,
            RETCD_OPEN_PORT_ERR = 5017,
            RETCD_SUCCESS = 5000,
            RETCD_SYSECODE_EXCEPTION = 5002,
            RETCD_SYSTEM_ERR = 5018,
        }

        /// <summary>
        /// Error classes and details (Dll Ret Err Class) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eDllRetErrClass
        {
            Cgi_Download_Error = 5001,
            Cgi_Error = 5002,
            Client_Internal_Error = 5003,
            Ftp_Directory_Error = 5004,
            Ftp_Error = 5005,
            Ftp_Upload_Error = 5006,
            HTTP_Error = 5007,
            Option_Port_Close_Error = 5008,
            Option_Port_Error = 5009,
        }

        /// <summary>
        /// Enum Param Mpeg Resolution values.
        /// </summary>
        public enum eEnumParamMpegResolution
        {
            QVGA = 0,
        }

        /// <summary>
        /// Enum Param Vmd Area State values.
        /// </summary>
        public enum eEnumParamVmdAreaState
        {
            Disabled = 0,
            Enabled = 1,
        }

        /// <summary>
        /// Indexes into the CGI name table (m_CgiNameTable); set_h264 / set_h264_2 are 8 / 9.
        /// </summary>
        public enum eEnvTableKinds
        {
            ENV_SET_H264_NAME = 8,
            ENV_SET_H264_NAME_2 = 9,
        }

        /// <summary>
        /// Error classes and details (Err Classes) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eErrClasses
        {
            ERR_NON_ERROR = 0,
            ErrClsAPI = ErrClsSuccess,
            ErrClsCamGet = 5001,
            ErrClsCamSetdata = 5002,
            ErrClsCgiAlm = 5003,
            ErrClsCgiAlmNotice = 5004,
            ErrClsCgiAudio = 5005,
            ErrClsCgiCamInit = 5006,
            ErrClsCgiCamInitSet = 5007,
            ErrClsCgiDate = 5008,
            ErrClsCgiDownload = 5009,
            ErrClsCgiEasyIpSet = 5010,
            ErrClsCgiExec = 5011,
            ErrClsCgiImage2 = 5012,
            ErrClsCgiImageCaptureMode = 5013,
            ErrClsCgiJpeg = 5014,
            ErrClsCgiLineSpeed = 5015,
            ErrClsCgiMpeg = 5016,
            ErrClsCgiMpeg2 = 5017,
            ErrClsCgiMpegRtsp = 5018,
            ErrClsCgiNTP = 5019,
            ErrClsCgiSD = 5020,
            ErrClsCgiSuccess = ErrClsSuccess,
            ErrClsCgiTitle = 5021,
            ErrClsCgiUpload = 5022,
            ErrClsCgiUser = 5023,
            ErrClsCgiVmdAlarm = 5024,
            ErrClsCgiVmdArea = 5025,
            ErrClsCgiVmdPlay = 5026,
            ErrClsCurVersion = 5027,
            ErrClsDeviceRestart = 5028,
            ErrClsDownloadLogGetSyslog = 5029,
            ErrClsDownloadRecordedTime = 5030,
            ErrClsDownloadStreamID = 5031,
            ErrClsFirmUpdate = 5032,
            ErrClsFtpConn = 5033,
            ErrClsFtpCwd = 5034,
            ErrClsFtpUpload = 5035,
            ErrClsFunction = 5036,
            ErrClsHttpRes = 5037,
            ErrClsHttpUpload = 5038,
            ErrClsInitDeviceDetect = 5039,
            ErrClsNetwork = 5040,
            ErrClsParam = 5041,
            ErrClsPortControl = 5042,
            ErrClsReboot = 5043,
            ErrClsSuccess = 5000,
            ErrClsUpload = 5044,
            Success = ErrClsSuccess,
        }

        /// <summary>
        /// Error classes and details (Err Codes) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eErrCodes
        {
            DevErrCdNoSetIPAddr = 5001,
            ErrCdNoSupport = 5003,
            ErrCdTargetErr = 5002,
            ErrCdTimeup = 5004,
            ManualTransition = 5005,
        }

        /// <summary>
        /// Error classes and details (Err Codes Function) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eErrCodesFunction
        {
            ErrFunctionMismatchFirmwareVersionFtpServer = 5001,
        }

        /// <summary>
        /// Error classes and details (Err Detail) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eErrDetail
        {
            ERR_COMMON_ERROR = ErrComm,
            ERR_DLFILE_NO_LOCAL_DIR = 5001,
            ERR_UPFILE_INVALID = 5002,
            ErrComm = 5003,
            ErrDownload = 5004,
            ErrRestartCmd = 5005,
            NoError = 5000,
        }

        /// <summary>
        /// Error classes and details (Err Details) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eErrDetails
        {
            ErrDeviceMax = 5001,
            ErrNone = 5000,
            ErrSetting = 5002,
            ErrUnknown = 5003,
            ErrUnknownMachine = 5004,
            Reset = 5005,
            Success = ErrNone,
        }

        /// <summary>
        /// Error classes and details (Error) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eError
        {
            eABORT = 5001,
            eINTERNAL_ERROR = 5002,
        }

        /// <summary>
        /// Error classes and details (Error Code) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eErrorCode
        {
            eHTTPWithCancel = 5001,
            eInternal = 5002,
            eSDCardJpegResolutionErr = 17,
            eSDCardJpegResolutionNG = 16,
        }

        /// <summary>
        /// Error classes and details (EFail Factor) of DLL return codes; 5000 is success.
        /// </summary>
        public static class EFailFactor
        {
            public const int ChangeWorkingDirectoryFail = 5001;
            public const int CloseFtpPortFail = 5002;
            public const int ConnectToFtpServerFail = 5003;
            public const int GetCamNetworkInfoFail = 5004;
            public const int OpenFtpPortFail = 5005;
            public const int SubmitRequestFail = 7046;
            public const int UnknownError = 5006;
        }

        /// <summary>
        /// Ftp Mail Flag values.
        /// </summary>
        public enum eFtpMailFlag
        {
            UseFtpMail = 0,
        }

        /// <summary>
        /// EFtp Response Code values.
        /// </summary>
        public enum EFtpResponseCode
        {
            FileTransferError = 550,
        }

        /// <summary>
        /// HTTP method of a CGI (CGIText.CGIhttpMethod): GET 0, POST 1.
        /// </summary>
        public enum eHttpMethod
        {
            HttpPost = (int)HttpMethods.Post,
        }

        /// <summary>
        /// Http Response values.
        /// </summary>
        public enum eHttpResponse
        {
            Bad = 400,
        }

        /// <summary>
        /// Jpeg Image Capture Mode values.
        /// </summary>
        public enum eJpegImageCaptureMode
        {
            Pixel13SdCard320x240 = 0,
            Pixel3 = 1,
        }

        /// <summary>
        /// Jpeg Resolution values.
        /// </summary>
        public enum eJpegResolution
        {
            DD_FullHD = 0,
            DD_QVGA = 1,
            DD_VGA = 2,
            JpegResolution1_3m = 3,
            JpegResolution3m = 4,
        }

        /// <summary>
        /// Jpeg Resoluton values.
        /// </summary>
        public enum eJpegResoluton
        {
            _2048 = 2048,
        }

        /// <summary>
        /// Model numbers (Model No).
        /// </summary>
        public enum eModelNo
        {
            MODEL_HCM381 = 158,
            MODEL_HCM386 = 159,
            MODEL_HCM520 = 160,
            MODEL_HCM580 = 161,
            MODEL_HCM581 = 162,
            SW352 = SW_352,
            eSF135 = SF_135,
        }

        /// <summary>
        /// Model numbers (Model No Kinds).
        /// </summary>
        public enum eModelNoKinds
        {
            ModelNoSW152 = SW_152,
            eModelNoSP304 = SP_304,
        }

        /// <summary>
        /// Model numbers (Models).
        /// </summary>
        public enum eModels
        {
            eRecModelSF336 = SF_336,
        }

        /// <summary>
        /// Mpeg Bandwidth Kbps values.
        /// </summary>
        public enum eMpegBandwidthKbps
        {
            _1024 = 6,
            _128 = 1,
            _1536 = 7,
            _2048 = 8,
            _256 = 2,
            _3072 = 9,
            _384 = 3,
            _4096 = 10,
            _512 = 4,
            _64 = 0,
            _768 = 5,
            _8192 = 14,
            _none = 16,
        }

        /// <summary>
        /// Mpeg Frame Priority values.
        /// </summary>
        public enum eMpegFramePriority
        {
            eFrame = 0,
            ePixel = 1,
        }

        /// <summary>
        /// Mpeg Framerate values.
        /// </summary>
        public enum eMpegFramerate
        {
            eMpegFramerate01 = 0,
            eMpegFramerate03 = 1,
            eMpegFramerate05 = 2,
            eMpegFramerate075 = 3,
            eMpegFramerate10 = 4,
            eMpegFramerate15 = 5,
            eMpegFramerate20 = 6,
            eMpegFramerate30 = 7,
            _1 = eMpegFramerate01,
            _10 = eMpegFramerate10,
            _15 = eMpegFramerate15,
            _20 = eMpegFramerate20,
            _3 = eMpegFramerate03,
            _30 = eMpegFramerate30,
            _5 = eMpegFramerate05,
            _7_5 = eMpegFramerate075,
            f1 = eMpegFramerate01,
            f10 = eMpegFramerate10,
            f15 = eMpegFramerate15,
            f20 = eMpegFramerate20,
            f3 = eMpegFramerate03,
            f30 = eMpegFramerate30,
            f5 = eMpegFramerate05,
            f7pt5 = eMpegFramerate075,
        }

        /// <summary>
        /// Mpeg Framerate Val values.
        /// </summary>
        public enum eMpegFramerateVal
        {
            v1 = 0,
            v3 = 1,
            v5 = 2,
            v7_5 = 3,
            v10 = 4,
            v15 = 5,
            v20 = 6,
            v30 = 7,
        }

        /// <summary>
        /// Mpeg Mode values.
        /// </summary>
        public enum eMpegMode
        {
            Mpeg4 = 0,
        }

        /// <summary>
        /// Mpeg Resoluton values.
        /// </summary>
        public enum eMpegResoluton
        {
            _1280 = 2,
            _320 = 0,
            _640 = 1,
        }

        /// <summary>
        /// Mpeg Screen Mode values.
        /// </summary>
        public enum eMpegScreenMode
        {
            Enable = 0,
        }

        /// <summary>
        /// Mpeg Special Priority values.
        /// </summary>
        public enum eMpegSpecialPriority
        {
            totallyFrame = 0,
            totallyResolution = 1,
        }

        /// <summary>
        /// Mpeg Transmission values.
        /// </summary>
        public enum eMpegTransmission
        {
            FrameRate = 0,
            Framerate = FrameRate,
            ImageQuality = 1,
            Quality = ImageQuality,
        }

        /// <summary>
        /// Multicast Transmission Priority values.
        /// </summary>
        public enum eMulticastTransmissionPriority
        {
            Priority_audio = 0,
            Priority_image = 1,
        }

        /// <summary>
        /// On Off values.
        /// </summary>
        public enum eOnOff
        {
            OnOff_Off = 0,
        }

        /// <summary>
        /// Error classes and details (Op Failed Class) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eOpFailedClass
        {
            GetSettingFailed = 16,
            QvgaInUse = 17,
        }

        /// <summary>
        /// OSDParams values.
        /// </summary>
        public static class eOSDParams
        {
            public const int eID_VmdArea_DispMap = 0;
        }

        /// <summary>
        /// Param values.
        /// </summary>
        public enum eParam
        {
            CommonVmdDetectSensitive = 0,
            OtherJpegImageCaptureMode = 1,
            OtherMpegCodec = 2,
            OtherVmdMd = 3,
            OtherVmdOpe = 4,
            OtherVmdUlx = 5,
        }

        /// <summary>
        /// Port kind for OpenPort / ClosePort and index into the opened-port states.
        /// </summary>
        public static class EPortID
        {
            public const int FTP = UriSchemes.Ftp;
        }

        /// <summary>
        /// Port kind for OpenPort / ClosePort and index into the opened-port states.
        /// </summary>
        public enum ePortKinds
        {
            FTP = UriSchemes.Ftp,
        }

        /// <summary>
        /// Priority values.
        /// </summary>
        public enum ePriority
        {
            ePriority_QUALITY = 0,
            ePriority_TRANSMIT = 1,
        }

        /// <summary>
        /// Priority Trans values.
        /// </summary>
        public enum ePriorityTrans
        {
            Transfer = 0,
        }

        /// <summary>
        /// Prop Camera values.
        /// </summary>
        public enum ePropCamera
        {
            SingleImageQuality1 = 0,
            SingleImageSize1 = 1,
        }

        /// <summary>
        /// Prop Dictionary values.
        /// </summary>
        public enum ePropDictionary
        {
            eTopViewQuality = (int)AcDocument.PropCamera.CommonProperties.COMMON_TOP_SINGLE_QUALITY,
            eTopViewResolution = (int)AcDocument.PropCamera.CommonProperties.COMMON_TOP_SINGLE,
        }

        /// <summary>
        /// Property ids of PropCamera: VMD on/off 64, states 60, sensitivity 61, areas 63.
        /// </summary>
        public enum eProperty_PropCamera
        {
            en_DetectingAreaCornerCodList = 63,
            en_Image1DisplayPlace = 7,
            en_VmdArea = 64,
            en_VmdDetectSensitive = 61,
            en_VmdKind = 62,
            en_VmdState = 60,
        }

        /// <summary>
        /// Prop Item Ix values.
        /// </summary>
        public enum ePropItemIx
        {
            JPEG_IMAGE_CAPTURE_MODE = 0,
            MPEG_COMPRESSION_TYPE = 1,
            VMD_AREA = 2,
            VMD_AREA_POSITION = 3,
            VMD_DETECT_SENSITIVE = 4,
            VMD_STATE = 5,
        }

        /// <summary>
        /// Prop Values Mpeg Transmission Priority values.
        /// </summary>
        public enum ePropValuesMpegTransmissionPriority
        {
            eMPEGTransmissionPriority_UpperSpeed = 0,
        }

        /// <summary>
        /// Indexes into the CGI name table (m_CgiNameTable); set_h264 / set_h264_2 are 8 / 9.
        /// </summary>
        public enum eRecKinds
        {
            ImageCaptureMode = 19,
            JpegRec = 22,
            Mpeg = 8,
            Mpeg2 = 9,
            VmdArea = 12,
        }

        /// <summary>
        /// Error classes and details (Ref Err Id) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eRefErrId
        {
            ErrCaseOther = 5001,
            ErrClosePortFailed = 5002,
            ErrFtpChangeDirectoryFailed = 5003,
            ErrFtpConnectFailed = 5004,
            ErrFtpUploadFailed = 5005,
            ErrOpenPortFailed = 5006,
            ErrSetNetworkInfoFailed = 5007,
        }

        /// <summary>
        /// Resolution values.
        /// </summary>
        public enum eResolution
        {
            res320_240 = 0,
        }

        /// <summary>
        /// Error classes and details (Ret Business Logic Err) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eRetBusinessLogicErr
        {
            eRetBusline_In3MSdIsEmpty = 16,
            eRetBusline_In3MSdIsSet3MScene = 17,
        }

        /// <summary>
        /// Error classes and details (Ret Code) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eRetCode
        {
            RET_CND_CANT_SETTING = 17,
            RET_ERR = 5001,
            RET_ERR_CLOSE_PORT = 5002,
            RET_ERR_FTP_CHANGE_DIRECTORY = 5003,
            RET_ERR_FTP_CONNECT = 5004,
            RET_ERR_GET_NETWORK_INFO = 5005,
            RET_ERR_HTTP_GET = 5006,
            RET_ERR_HTTP_POST = 5007,
            RET_ERR_INVALID_RETCODE = 16,
            RET_ERR_OPEN_PORT = 5008,
            RET_ERR_UPLOAD_SETUP_FILE = 5009,
            RET_OK = 5000,
        }

        /// <summary>
        /// Error classes and details (Err) of DLL return codes; 5000 is success.
        /// </summary>
        public enum Err
        {
            iError = 5001,
            iNotSuuport = 5002,
            iOK = 5000,
            iRebooting = 5003,
        }

        /// <summary>
        /// Error classes and details (Err28) of DLL return codes; 5000 is success.
        /// </summary>
        public static class Err28
        {
            public const int iHttpUpdateFail = 5001;
            public const int iOK = 5000;
            public const int iWaitForEofFm = 5002;
        }

        /// <summary>
        /// SDCard SRec values.
        /// </summary>
        public enum eSDCardSRec
        {
            Enable = 0,
        }

        /// <summary>
        /// Sd Flag values.
        /// </summary>
        public enum eSdFlag
        {
            UseSd = 0,
        }

        /// <summary>
        /// Setup File Save Flag values.
        /// </summary>
        public enum eSetupFileSaveFlag
        {
            UseErrorSave = 0,
        }

        /// <summary>
        /// Tcftp Timer Flag values.
        /// </summary>
        public enum eTcftpTimerFlag
        {
            UseTimer = 0,
        }

        /// <summary>
        /// Model numbers (Unit Model ID).
        /// </summary>
        public enum eUnitModelID
        {
            HCM33x = 153,
            HCM37x = 154,
            HCM38x = 155,
            HCM51x = 156,
            HCM52x = 157,
        }

        /// <summary>
        /// Error classes and details (Up Load Error Code) of DLL return codes; 5000 is success.
        /// </summary>
        public enum eUpLoadErrorCode
        {
            UPLOAD_320FTP = 17,
            UPLOAD_320LOCAL = 17,
            UPLOAD_320MAIL = 17,
            UPLOAD_READ_ERROR = 16,
        }

        /// <summary>
        /// EUpload Set Data Type values.
        /// </summary>
        public enum EUploadSetDataType
        {
            SetH264MultiAddrData = 0,
        }

        /// <summary>
        /// Val Camera Param values.
        /// </summary>
        public enum eValCameraParam
        {
            JpegResolutionQvga = 0,
        }

        /// <summary>
        /// Val Device Val Table Index values.
        /// </summary>
        public enum eValDeviceValTableIndex
        {
            FRAM_MAX = 0,
            IXD_RESOL = 1,
        }

        /// <summary>
        /// Val Jpeg Ic Mode values.
        /// </summary>
        public enum eValJpegIcMode
        {
            QXGA = 0,
            SXGA = 1,
        }

        /// <summary>
        /// Val Mpeg CType values.
        /// </summary>
        public enum eValMpegCType
        {
            H264 = 0,
        }

        /// <summary>
        /// Val Mpeg Transmission Priority Device values.
        /// </summary>
        public enum eValMpegTransmissionPriorityDevice
        {
            level0 = 0,
            level1 = 1,
        }

        /// <summary>
        /// Val Resolution values.
        /// </summary>
        public enum eValResolution
        {
            level320 = 0,
            level640 = 1,
            level1280 = 2,
            level2048 = 3,
        }

        /// <summary>
        /// Val Transmission Priority values.
        /// </summary>
        public enum eValTransmissionPriority
        {
            level0 = 0,
            level1 = 1,
        }

        /// <summary>
        /// Value Kind Mpeg Framerate NP502 values.
        /// </summary>
        public enum eValueKindMpegFramerateNP502
        {
            FPS1 = 0,
            FPS3 = 1,
            FPS5 = 2,
            FPS7_5 = 3,
            FPS10 = 4,
            FPS15 = 5,
            FPS20 = 6,
        }

        /// <summary>
        /// Value Kind Mpeg Framerate SP302 values.
        /// </summary>
        public enum eValueKindMpegFramerateSP302
        {
            FPS30 = 7,
        }

        /// <summary>
        /// Value Kind Mpeg Trans values.
        /// </summary>
        public enum eValueKindMpegTrans
        {
            FrameRate = 0,
            ImageQuality = 1,
        }

        /// <summary>
        /// Value Kinds values.
        /// </summary>
        public enum eValueKinds
        {
            level0 = 0,
            level1 = 1,
            level2 = 2,
            level3 = 3,
            level4 = 4,
            level5 = 5,
            level6 = 6,
            level7 = 7,
            level8 = 8,
            level9 = 9,
            level10 = 10,
            level11 = 11,
            level12 = 12,
            level13 = 13,
            level14 = 14,
            level16 = 16,
            MpegFramerate = 15,
            MpegTrans = 17,
            eValIPv4 = 18,
            eValNumeric = 19,
        }

        /// <summary>
        /// Exchange Merge Flg values.
        /// </summary>
        public static class ExchangeMergeFlg
        {
            public const int ExchangeMultiaddressFlg = 0;
        }

        /// <summary>
        /// Ftp Condition values.
        /// </summary>
        public static class FtpCondition
        {
            public const int SERVERSTATE_OFF = 0;
            public const int SERVERSTATE_ON = 1;
        }

        /// <summary>
        /// Error classes and details (Fttp Server Return Code Table) of DLL return codes; 5000 is success.
        /// </summary>
        public static class FttpServerReturnCodeTable
        {
            public const int FTP_RET_ERR = 5001;
        }

        /// <summary>
        /// HTTP method of a CGI (CGIText.CGIhttpMethod): GET 0, POST 1.
        /// </summary>
        public static class HttpMethodDiv
        {
            public const int Post = (int)HttpMethods.Post;
        }

        /// <summary>
        /// HTTP method of a CGI (CGIText.CGIhttpMethod): GET 0, POST 1.
        /// </summary>
        public enum HttpMethods
        {
            GET = 0,
            Post = 1,
        }

        /// <summary>
        /// HTTP method of a CGI (CGIText.CGIhttpMethod): GET 0, POST 1.
        /// </summary>
        public enum HttpMethodType
        {
            GET_METHOD = (int)HttpMethods.GET,
        }

        /// <summary>
        /// Holder of the nested i Dev Ctrl constants.
        /// </summary>
        public static class iDevCtrl
        {
            /// <summary>
            /// Property ids of a camera's administrator and address (CamCtrl.DownloadProperty.cs stores the address under 6).
            /// </summary>
            public enum CamIndex
            {
                AdminUserName = 2,
                AdminPassword = 3,
                IpData = 6,
            }
        }

        /// <summary>
        /// Insert Str Set CGIParam1 values.
        /// </summary>
        public static class InsertStrSetCGIParam1
        {
            public const int SetFunc = 0;
        }

        /// <summary>
        /// Insert Str Set CGIParam2 values.
        /// </summary>
        public static class InsertStrSetCGIParam2
        {
            public const int SetKind = 0;
        }

        /// <summary>
        /// HTTP method of a CGI (CGIText.CGIhttpMethod): GET 0, POST 1.
        /// </summary>
        public enum MethodEnum
        {
            GET = (int)HttpMethods.GET,
        }

        /// <summary>
        /// Model numbers (Model).
        /// </summary>
        public static class Model
        {
            public const int SAT102 = SP_102;
        }

        /// <summary>
        /// Display types (cam_inf) of the camera models.
        /// </summary>
        public static class model_info
        {
            public const int E2V_ICAM = DSP_ETHERCAM_TYPE_NT304;
            public const int ICAM_202 = DSP_ETHERCAM_TYPE_NS202;
            public const int ICAM_244 = DSP_ETHERCAM_TYPE_NP244;
            public const int ICAM_302 = DSP_ETHERCAM_TYPE_NF302;
            public const int ICAM_502 = DSP_ETHERCAM_TYPE_NP502;
            public const int ICAM_950 = DSP_ETHERCAM_TYPE_NS950;
            public const int SF438 = DSP_ETHERCAM_TYPE_SF438;
            public const int SF448 = DSP_ETHERCAM_TYPE_SF448;
            public const int SF538 = DSP_ETHERCAM_TYPE_SF538;
            public const int SF539 = DSP_ETHERCAM_TYPE_SF539;
            public const int SF548 = DSP_ETHERCAM_TYPE_SF548;
            public const int SF549 = DSP_ETHERCAM_TYPE_SF549;
            public const int SP508 = DSP_ETHERCAM_TYPE_SP508;
            public const int SP509 = DSP_ETHERCAM_TYPE_SP509;
            public const int ST162 = ST_162;
            public const int ST165 = ST_165;
            public const int SW172 = SW_172;
            public const int SW174W = SW_174W;
            public const int SW175 = SW_175;
            public const int SW558 = DSP_ETHERCAM_TYPE_SW558;
            public const int SW559 = DSP_ETHERCAM_TYPE_SW559;
        }

        /// <summary>
        /// Model numbers (Model Kind No).
        /// </summary>
        public static class ModelKindNo
        {
            public const int Model_NT304 = 16;
            public const int Model_NT314 = 21;
        }

        /// <summary>
        /// Model numbers (Model No Enum).
        /// </summary>
        public enum ModelNoEnum
        {
            SW172_RE = SW_172,
            SW175_RE = SW_175,
        }

        /// <summary>
        /// Model numbers (Model No Index).
        /// </summary>
        public enum ModelNoIndex
        {
            SF342 = SF_342,
        }

        /// <summary>
        /// Model numbers (Model No Kind).
        /// </summary>
        public enum ModelNoKind
        {
            ModelNoSW155 = SW_155,
        }

        /// <summary>
        /// Module values.
        /// </summary>
        public static class Module
        {
            public const int AcRecCamCtrl = 0;
        }

        /// <summary>
        /// Mpeg Bandwidth values.
        /// </summary>
        public static class MpegBandwidth
        {
            public const int Limit64 = 0;
            public const int Limit128 = 1;
            public const int Limit256 = 2;
            public const int Limit384 = 3;
            public const int Limit512 = 4;
            public const int Limit768 = 5;
            public const int Limit1024 = 6;
            public const int Limit1536 = 7;
            public const int Limit2048 = 8;
            public const int Limit3072 = 9;
            public const int Limit4096 = 10;
            public const int Limit8192 = 14;
            public const int LimitUnlimited = 16;
        }

        /// <summary>
        /// Mpeg Framerate values.
        /// </summary>
        public static class MpegFramerate
        {
            public const int rateVlow = 0;
            public const int ratelow = 1;
            public const int ratemed = 2;
            public const int rate7f50 = 3;
            public const int rateA = 4;
            public const int rateB = 5;
            public const int rateC = 6;
            public const int rateD = 7;
        }

        /// <summary>
        /// Mpeg Resolution values.
        /// </summary>
        public static class MpegResolution
        {
            public const int Mpeg320 = 0;
            public const int Mpeg640 = 1;
            public const int Mpeg1280 = 2;
        }

        /// <summary>
        /// Mpg Trans Pri values.
        /// </summary>
        public static class MpgTransPri
        {
            public const int TransFrameRate = 0;
            public const int TransImageQuality = 1;
        }

        /// <summary>
        /// Holder of the nested Pm Common constants.
        /// </summary>
        public static class PmCommon
        {
            /// <summary>
            /// HTTP method of a CGI (CGIText.CGIhttpMethod): GET 0, POST 1.
            /// </summary>
            public enum EXECUTEMODE
            {
                GET = (int)HttpMethods.GET,
            }
        }

        /// <summary>
        /// Error classes and details (Proc Area Number) of DLL return codes; 5000 is success.
        /// </summary>
        public static class ProcAreaNumber
        {
            public const int CHECK_DIR_FTP = 5001;
            public const int COMMON = 5000;
            public const int COMMON_CLOSE_FTP = 5003;
            public const int COMMON_CONNECT_FTP = 5004;
            public const int COMMON_OPEN_FTP = 5005;
            public const int UPLOAD_GET_CAM = 5006;
            public const int UPLOAD_GET_NETWORK = 5007;
            public const int UPLOAD_SEND_CAM = 5008;
            public const int UPLOAD_SEND_FTP = 5009;
        }

        /// <summary>
        /// Holder of the nested Property constants.
        /// </summary>
        public static class Property
        {
            /// <summary>
            /// Property values.
            /// </summary>
            public enum eProperty
            {
                IpAddr = 0,
            }
        }

        /// <summary>
        /// Holder of the nested Res Manager constants.
        /// </summary>
        public static class ResManager
        {
            /// <summary>
            /// Default port numbers.
            /// </summary>
            public static class PortNumber
            {
                public const int FTP = 21;
            }

            /// <summary>
            /// Progress values.
            /// </summary>
            public static class Progress
            {
                public const int STATUS_NOPROGRESS = 0;
            }

            /// <summary>
            /// Error classes and details (Ret Code) of DLL return codes; 5000 is success.
            /// </summary>
            public static class RetCode
            {
                /// <summary>
                /// Error classes and details (Dll) of DLL return codes; 5000 is success.
                /// </summary>
                public static class Dll
                {
                    public const int SUCCESS = 5000;
                    public const int PARAMETER_OUT_OF_RANGE = 5001;
                    public const int SEARCH_ERR_REG = 5002;
                    public const int SEARCH_ERR_UPDOWNLOAD_EXEC = 5003;
                }

                /// <summary>
                /// Type values.
                /// </summary>
                public enum Type
                {
                    /// <summary>Mode of a finished slot of the legacy engine (UpDownLoadExe.CheckCommStatus).</summary>
                    STATUS_CanNOT_START_COMM_Com = -2,
                }
            }
        }

        /// <summary>
        /// Error classes and details (Result Number) of DLL return codes; 5000 is success.
        /// </summary>
        public static class ResultNumber
        {
            public const int COMMON_ABORT = 5001;
            public const int COMMON_EXCEPTION = 5002;
            public const int SUCCESS = 5000;
        }

        /// <summary>
        /// Error classes and details (Ret Code Tbl) of DLL return codes; 5000 is success.
        /// </summary>
        public static class RetCodeTbl
        {
            public const int Err_AccessFtpCommand = 5001;
            public const int Err_AccessFtpConnect = 5002;
            public const int Err_AccessGetInfo = 5003;
            public const int Err_AccessSetup = 5004;
            public const int Err_AccessSetupUpload = 5005;
            public const int Err_GetCamInfo_NetworkInfo = 5006;
            public const int Err_NoDefined = 5007;
            public const int Err_PortClose = 5008;
            public const int Err_PortOpen = 5009;
            public const int Ok = 5000;
            public const int Ok_CancelWaitForStartingUp = 5010;
        }

        /// <summary>
        /// Error classes and details (Ret Error Code) of DLL return codes; 5000 is success.
        /// </summary>
        public enum RetErrorCode
        {
            AbortCommand = 5001,
            CheckBackLog = 5002,
        }

        /// <summary>
        /// Error classes and details (Ret Kinds) of DLL return codes; 5000 is success.
        /// </summary>
        public enum RetKinds
        {
            RetCamNetworkInfoErr = 5001,
            RetCamPortCloseErr = 5002,
            RetCamPortErr = 5003,
            RetFtpErrConnect = 5004,
            RetFtpErrRealCmd = 5005,
            RetFtpUploadErr = 5006,
            RetHttpDownloadError = 5007,
            RetHttpError = 5008,
            RetInSide = 5009,
        }

        /// <summary>
        /// Error classes and details (Ret Success Code) of DLL return codes; 5000 is success.
        /// </summary>
        public enum RetSuccessCode
        {
            Succeed = 5000,
        }

        /// <summary>
        /// Sa Doc System Def values.
        /// </summary>
        public enum SaDocSystemDef
        {
            MAX_CAMERA = MAX_ETHER_CAM,
        }

        /// <summary>
        /// SAMerge Changed Flg Kind values.
        /// </summary>
        public enum SAMergeChangedFlgKind
        {
            SAMergeFlgIP_ADDR = 0,
        }

        /// <summary>
        /// Set Data Down Load Version values.
        /// </summary>
        public static class SetDataDownLoadVersion
        {
            public const int SetDataVersion2 = 0;
        }

        /// <summary>
        /// Port kind for OpenPort / ClosePort and index into the opened-port states.
        /// </summary>
        public static class SettingDevicePorts
        {
            public const int FtpPort = UriSchemes.Ftp;
        }

        /// <summary>
        /// Status values.
        /// </summary>
        public static class status
        {
            public const int CAMERA_UNKNOWN = DSP_ETHERCAM_TYPE_NUL;
        }

        /// <summary>
        /// Port kind for OpenPort / ClosePort and index into the opened-port states.
        /// </summary>
        public enum SupportProtocolTypes
        {
            Ftp = UriSchemes.Ftp,
        }

        /// <summary>
        /// Up Down values.
        /// </summary>
        public static class UpDown
        {
            public const int MODE_DOWNLOAD = ModeDownload;
        }

        /// <summary>
        /// Port kind for OpenPort / ClosePort and index into the opened-port states.
        /// </summary>
        public static class UriSchemes
        {
            public const int Ftp = 1;
        }

        /// <summary>
        /// Holder of the nested Value Constants constants.
        /// </summary>
        public static class ValueConstants
        {
            /// <summary>
            /// Const Dev Val values: the keys of the camera device-value tables, as CamCtrl.eCamParamKinds.
            /// </summary>
            public enum eConstDevVal
            {
                ConstDevValAudioSens = 33,
                ConstDevValJpegResolution = 12,
                ConstDevValMpegBandwidth = 19,
                ConstDevValMpegFramerate = 21,
                ConstDevValMpegResolution = 22,
                ConstDevValMpegTransmissionPriority = 20,
                ConstDevValVmdDetectSensitive = 43,
            }
        }

        /// <summary>
        /// On / off flags.
        /// </summary>
        public static class DEFINE
        {
            public const bool ON = true;
            public const bool OFF = false;
        }

        /// <summary>
        /// Error classes and details (DLLRET TYPE) of DLL return codes; 5000 is success.
        /// </summary>
        public enum DLLRET_TYPE
        {
            DLLRET_TYPE_ORIGINAL = 5000,
            DLLRET_TYPE_RECORDCAM = 5005,
        }

        /// <summary>
        /// DOWNLOADUPLOADMODE values.
        /// </summary>
        public enum DOWNLOADUPLOADMODE
        {
            /// <summary>Upload run of the legacy engine (st_mode and UpDownLoadExeMode 1; 0 is download).</summary>
            UPLOADMODE_UPLOAD = 1,
        }

        /// <summary>
        /// Error classes and details (ERR RETURN CAM) of DLL return codes; 5000 is success.
        /// </summary>
        public enum ERR_RETURN_CAM
        {
            ERR_ABNORMAL = 5001,
            ERR_FILE_OPE_PCS = 5002,
            ERR_FILE_PCS_GET_FAIL = 5003,
            ERR_NG_FILE_FORMAT_BAD = 5004,
            ERR_NO = 5000,
            ERR_SUCCESSS = 5000,
        }

        /// <summary>
        /// Error classes and details (ERR RETURN DEVICEINFO) of DLL return codes; 5000 is success.
        /// </summary>
        public enum ERR_RETURN_DEVICEINFO
        {
            ERR_ABNORMAL = 5001,
            ERR_NG_CREATE_CGI_USER = 5002,
            ERR_SUCCESSS = 5000,
        }

        /// <summary>
        /// Error classes and details (ERR RETURN WEB) of DLL return codes; 5000 is success.
        /// </summary>
        public enum ERR_RETURN_WEB
        {
            ERR_DETL_HTTP_RESPONSE_1XX_GOT = 5001,
            ERR_DETL_HTTP_RESPONSE_2XX_OTHER = 5002,
        }

        /// <summary>
        /// HTTP method of a CGI (CGIText.CGIhttpMethod): GET 0, POST 1.
        /// </summary>
        public enum HTTP_METHOD
        {
            GET = (int)HttpMethods.GET,
            HTTP_METHOD_POST = (int)HttpMethods.Post,
        }

        /// <summary>
        /// HTTP method of a CGI (CGIText.CGIhttpMethod): GET 0, POST 1.
        /// </summary>
        public enum HTTP_REQUEST_METHOD
        {
            eHTTP_METHOD_POST = (int)HttpMethods.Post,
        }

        /// <summary>
        /// Model numbers (MODEL NO).
        /// </summary>
        public enum MODEL_NO
        {
            BB500 = 168,
            BB513 = 169,
            BB550 = 170,
            BB611 = 171,
            BL302 = 172,
            BL304 = 173,
            BL322 = 174,
            BL500F = 175,
            BX120 = 176,
            BX130 = 177,
            HD280 = 178,
            HD280EX = 179,
            HD283 = 180,
            HD285 = 181,
            NM100 = 182,
            NP244 = NP_244,
            NT252 = 183,
            NT302_CAM = 184,
            NT302_PTZ = 185,
            NT304_CAM1 = NT_304,
            VA101 = 186,
            VA202 = 187,
            VB200 = 188,
            VK604 = 189,
            VK614 = 190,
            VK616 = 191,
            VK622 = 192,
            VK625 = 193,
            VK634 = 194,
            VK635 = 195,
            VK654 = 196,
            VK664 = 197,
            VK674 = 198,
            VK675 = 199,
            VK684 = 200,
            VK684_KAI = 201,
            VK685 = 202,
            VK685_KAI = 203,
            ZN300 = 204,
            ZN300E = 205,
            ZN300E_IP = 206,
            ZN300_IP = 207,
            ZN302 = 208,
            ZN302E = 209,
            ZN302E_IP = 210,
            ZN302_IP = 211,
            ZN304 = 212,
            ZN304E = 213,
            ZN304_IP = 214,
            ZN305 = 215,
            ZN305E = 216,
            ZN305E_48 = 217,
            ZN305E_48_IP = 218,
            ZN305E_IP = 219,
            ZN305_48 = 220,
            ZN305_48_IP = 221,
            ZN320 = 222,
            ZN320_IP = 223,
            ZN330E = 224,
            ZN330E_IP = 225,
            ZR700 = 226,
            ZR702 = 227,
            ZR702V = 228,
            ZR704 = 229,
            ZR705 = 230,
        }

        /// <summary>
        /// Error classes and details (RECORDCAM ERR DETAIL) of DLL return codes; 5000 is success.
        /// </summary>
        public enum RECORDCAM_ERR_DETAIL
        {
            ERR_DETAIL_CAMCTRL_INTERNAL = 5001,
            ERR_DETAIL_CAMCTRL_INVALID_PARAM = 5049,
        }

        /// <summary>
        /// Error classes and details (RET) of DLL return codes; 5000 is success.
        /// </summary>
        public enum RET
        {
            RET_PROCESS_SUCCEEDED = 5000,
        }

        /// <summary>
        /// Error classes and details (RET CODE) of DLL return codes; 5000 is success.
        /// </summary>
        public enum RET_CODE
        {
            INNER_COMMAND_ERR = 5001,
            INNER_PROC_ERR = 5002,
            RET_OK = 5000,
        }
        #endregion
    }
}
