/*
 * Holds the camera-model-specific half of CamCtrl: the tables that map CGI kinds to CGI names,
 * parameter kinds to query-string format strings, and on/off settings to device values, plus the
 * upload sequence that groups CGIs with their error classes and text builders. The overridden
 * Create methods fill instance fields (m_CgiNameTable, m_UploadCgiParmNameTable,
 * m_CgiCamGroupKindTable, m_PropCam2DevValOnOffTbl). The rest of the file holds blocking waits.
 * They poll the camera with ping and DeviceCtrl.GetInfo after a restart, reboot or firmware
 * update, and turn the outcome into a DLL return code. A thread entry point posts encoder CGI
 * texts over HTTP and reports the result through a callback while holding the field-member lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net;

using Lorvolin.Bus.AdminConsole;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    // ==============================================================
    //      【カメラクラス】
    //      ・CGI送信・カメラ固有プロパティ⇒カメラ機種ごとに差異のある部分
    // ==============================================================
    public partial class CamCtrl : SACamControl
    {
        // =====================================================================
        //      【Public:カメラの再起動完了を待つ】
        //      ・戻り値：DLL返却コード
        // =====================================================================
        public int KmsCameraRestart(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword)
        {
            // Blocks the calling thread for a fixed 60 seconds before any polling, so this call
            // never returns in under a minute.
            Thread.Sleep(60 * 1000);
            // The polling wait can add up to about 20 more minutes, checking every 30 seconds,
            // before it gives up with a restart error.
            int nRet = WaitForEndofUpdateFirmware(iPAddr, nHttpPortNo, strUserName, strPassword);
            // A failure code from the wait goes back to the caller unchanged, so its error class
            // and detail stay as the wait set them.
            if (false == DeviceCtrl.IsSuccess(nRet))
                return nRet;

            // Success is rebuilt here as the API class with NoError, the same code the wait itself
            // returns on success.
            return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsAPI, (int)DeviceCtrl.eErrDetail.NoError);
        }
        #region サブルーチン
        // =====================================================================
        //      【Protected:CGIのテーブルを作成する】
        // =====================================================================
        protected override void CreateCgiNameTable()
        {
            // ---------- 基底クラスの処理 ----------
            base.CreateCgiNameTable();

            // ---------- カメラ固有の設定 ----------
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiNetwork, "network");
            // Most entries store only a bare CGI name. The last two entries store a path with a
            // format placeholder instead, so code that reads this table must handle both shapes.
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiAlm, "pana_alm");
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiAlmNotice, "reg_addr");
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiTitle, "set_basic");
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiJpeg, "set_jpeg");
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiMpeg, "set_stream");
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiMpegRtsp, "set_rtsp");
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiMPEGDetail, "set_mpeg");
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiMPEGRmv, "set_mpeg_2");
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiAudio, "set_audio");
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiJpegAlarm, "jpeg_alarm");
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiVmdArea, "set_vmdarea");
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiVmdAlarm, "set_vmdplay");
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiVmdAddInfo, "vmd_addinfo");
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiSdMemory, "set_sdcard");
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiNTP, "time");
            // CamCgiDate maps to the same "set_basic" name as CamCgiTitle, so date settings and
            // the camera title go to one CGI on this model.
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiDate, "set_basic");
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiUser, "reg_user");
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiBasicIpEasy, "easyipset");
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiJpegImageMode, "set_imgmode");
            // The {0} placeholder is filled with the FTP server value when the text is formatted.
            // The entry already carries the /cgi-bin/ prefix and the query start.
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiServer, "/cgi-bin/set_server?ftpserver={0}");
            // Unlike the server entry, this one sits under /cgi-bin/admin/, and the whole query is
            // one formatted argument.
            m_CgiNameTable.Add((int)eCGIKinds.CamCgiEncoderCommon, "/cgi-bin/admin/set_encode?{0:s}");
        }
        // =====================================================================
        //      【Protected:パラメタ名のテーブルを作成する】
        // =====================================================================
        protected override void CreateCgiParameterNameTable()
        {
            // Each call builds a fresh dictionary, so any earlier parameter table is dropped. The
            // base table is not merged in, because base is not called here. Dictionary.Add throws
            // on a repeated key, so each parameter kind may appear only once below.
            m_UploadCgiParmNameTable = new Dictionary<eCamParamKinds, object>();

            // ---------- ネットワーク ----------
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmNetworkLineSpeed, "speed={0}");

            // ---------- アラーム ----------
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmAlmEnable, "pana_alm={0}");
            // Single-value entries take one argument. For example, a port of 1818 formatted into
            // "pana_port={0}" yields "pana_port=1818".
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmAlmPortNo, "pana_port={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmAlmRetry, "pana_retry={0}");
            // Indexed entries take two arguments: a number formatted with "d" and then the value.
            // For example, 2 and "x" give "notice2_addr=x".
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmAlmNoticeAddr, "notice{0:d}_addr={1}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmAlmNoticeEnable, "notice{0:d}_onoff={1}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmAlmNoticeSelfEnable, "notice{0:d}_self_onoff={1}");

            // ---------- カメラタイトル ----------
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmCamTitle, "cam_title={0}");

            // ---------- JPEG ----------
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmJpegImageCaptureMode, "pic_mode={0:s}&img_mode={0:s}");
            // The JPEG keys use the same one-argument shape. The formatted value is whatever
            // device value the caller passes, usually looked up from the device-value tables built
            // further down.
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmJpegInterval, "jpeg_interval={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmJpegResolution, "jpeg_resolution={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmJpegQuality, "jpeg_quality={0}");

            // ---------- MPEG4 ----------
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegVideoEncodingFormat, "stream_mode={0}");
            // The RTSP mode and port sit in this table like the other MPEG keys, but the upload
            // sequence sends them through their own CamCgiMpegRtsp entry.
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegRtspMode, "rtsp_mode={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegRtspPort, "rtsp_port={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegTransmit, "mpeg_transmit={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegBandwidth, "mpeg_bandwidth={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegTransmissionPriority, "f_priority={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegFrameRate, "nr_framerate={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegResolution, "mpeg_resolution={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegQuality, "mpeg_quality={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegIvop, "mpeg_Ivop={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegDeliveryType, "mpeg_unimulti={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegUnicastImagePort, "unicast_port={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegUnicastAudioPort, "unicast_audio_port={0}");
            // The multicast address is indexed, so 1 and "x" give "multicast_addr1=x". The port
            // and TTL entries below take no index.
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegMulticastAddr, "multicast_addr{0:d}={1}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegMulticastPort, "multicast_port={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegMulticastTtl, "multicast_ttl={0}");

            // ---------- 音声 ----------
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmAudioMode, "audio={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmAudioBitrate, "audio_bitrate={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmAudioSens, "audio_sens={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmAudioInterval, "audio_interval={0}");

            // ---------- 動体検知(検知エリア・プレイバック情報・付加情報) ----------
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdAlarm, "vmd_alarm={0}");
            // The camera-site alarm uses the same index-then-value shape as the area keys that
            // follow.
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdCamSiteAlarm, "cams_alarm{0:d}={1}");
            // Each detection-area corner is indexed by area number. For example, 3 and 120 give
            // "area3_ulx=120", and the uly, brx and bry keys follow the same pattern.
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdAreaUlx, "area{0:d}_ulx={1}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdAreaUly, "area{0:d}_uly={1}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdAreaBrx, "area{0:d}_brx={1}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdAreaBry, "area{0:d}_bry={1}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdState, "area{0:d}_state={1}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdKind, "area{0:d}_type={1}");
            // The detection sensitivity is a single value rather than a per-area one, so it takes
            // no area index.
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdDetectSensitive, "area_sens={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdAddInfo, "vmdinfo={0}");
            // The notice-type entry is the bare "{0}", so the argument must already hold the whole
            // name=value text. Nothing is added around it.
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdNoticeType, "{0}");

            // ---------- SDメモリカード ----------
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmSdMemEnable, "sdcard={0}");
            // The SD card keys take one value each, just like the simple keys above.
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmSdMemRemainNotice, "remain_notice={0}");

            // ---------- 時刻設定 ----------
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmDateNtpSvrAddr, "ntp_addr={0}");
            // The NTP and time keys are all single-value entries. The upload sequence groups them
            // under the CamCgiNTP and CamCgiDate CGIs.
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmDateNtpPollingTime, "ntp_interval={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmDateTimeZone, "timezone={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmDateAdjustTime, "time_adjust={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmDateNtpPortNo, "ntp_port={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmDateFmtTime, "time_display={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmDateFmtDate, "display_format={0}");

            // ---------- ユーザ登録 ----------
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmUserAdminName, "name={0}");
            // The password and repassword keys are kept as separate entries, so the caller
            // supplies the value for each one.
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmUserAdminPassword, "password={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmUserAdminRepassword, "repassword={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmUserAccessLevel, "access_level={0}");

            // ---------- 簡易IP設定（BasicIP） ----------
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmBasicIpEasyValidTime, "time={0}");
        }
        // =====================================================================
        //      【Protected:アップロードシーケンスを作成する】
        // =====================================================================
        protected override void CreateUploadCgiSequence()
        {
            // The group list is rebuilt on every call. Groups are added in the order written
            // below, and each group lists its CGI entries in order. Each entry binds a CGI kind, a
            // flag, an error class for failures and a delegate to a text-building method on this
            // instance.
            m_CgiCamGroupKindTable = new List<CgiCamGroupKind>();

            // ---------- グループ A ----------
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(
                                        UploadGroupType.Alarm,
                                        new CgiCamInfo[]{
                                            new CgiCamInfo(eCGIKinds.CamCgiAlm, false
                                                            , DeviceCtrl.eErrClasses.ErrClsCgiAlm
                                                            , new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextAlarm)),
                                            new CgiCamInfo(eCGIKinds.CamCgiAlmNotice, false
                                                            , DeviceCtrl.eErrClasses.ErrClsCgiAlmNotice
                                                            , new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextAlarmNotice)),
                                        }));

            // ---------- グループ B ----------
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(
                                        UploadGroupType.Title,
                                        new CgiCamInfo[]{
                                            new CgiCamInfo(eCGIKinds.CamCgiTitle, false
                                                            , DeviceCtrl.eErrClasses.ErrClsCgiTitle
                                                            , new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextCameraTitle)),
                                        }));

            // ---------- グループ C ----------
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(
                                        UploadGroupType.Jpeg,
                                        new CgiCamInfo[]{
                                            new CgiCamInfo(eCGIKinds.CamCgiJpeg, false
                                                            , DeviceCtrl.eErrClasses.ErrClsCgiJpeg
                                                            , new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextJpeg)),
                                        }));

            // ---------- グループ D ----------
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(
                                        UploadGroupType.Jpeg,
                                        new CgiCamInfo[]{
                                            new CgiCamInfo(eCGIKinds.CamCgiJpeg, false
                                                            , DeviceCtrl.eErrClasses.ErrClsCgiJpeg
                                                            , new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextJpeg)),
                                        }));

            // ---------- グループ E ----------
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(
                                        UploadGroupType.Audio,
                                        new CgiCamInfo[]{
                                            new CgiCamInfo(eCGIKinds.CamCgiAudio, false
                                                            , DeviceCtrl.eErrClasses.ErrClsCgiAudio
                                                            , new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextAudio)),
                                        }));

            // ---------- グループ F ----------
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(
                                        UploadGroupType.DateTime,
                                        new CgiCamInfo[]{
                                            new CgiCamInfo(eCGIKinds.CamCgiNTP, false
                                                            , DeviceCtrl.eErrClasses.ErrClsCgiNTP
                                                            , new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextDateNTP)),
                                            new CgiCamInfo(eCGIKinds.CamCgiDate, false
                                                            , DeviceCtrl.eErrClasses.ErrClsCgiDate
                                                            , new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextDateTime)),
                                        }));

            // ---------- グループ H ----------
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(
                                        UploadGroupType.User,
                                        new CgiCamInfo[]{
                                            new CgiCamInfo(eCGIKinds.CamCgiUser, false
                                                            , DeviceCtrl.eErrClasses.ErrClsCgiUser
                                                            , new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextUser)),
                                        }));

            // ---------- グループ K ----------
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(
                                        UploadGroupType.Alarm,
                                        new CgiCamInfo[]{
                                            new CgiCamInfo(eCGIKinds.CamCgiVmdAlarm, true
                                                            , DeviceCtrl.eErrClasses.ErrClsCgiVmdAlarm
                                                            , new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextVmdAlarm)),
                                            new CgiCamInfo(eCGIKinds.CamCgiVmdArea, false
                                                            , DeviceCtrl.eErrClasses.ErrClsCgiVmdArea
                                                            , new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextVmdArea)),
                                            new CgiCamInfo(eCGIKinds.CamCgiVmdAddInfo, false
                                                            , DeviceCtrl.eErrClasses.ErrClsCgiVmdPlay
                                                            , new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextVmdAddInfo)),
                                        }));

            // ---------- グループ L N/W専用 ----------
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(
                                        UploadGroupType.LineSpeed,
                                        new CgiCamInfo[]{
                                            new CgiCamInfo(eCGIKinds.CamCgiLineSpeed, true
                                                            , DeviceCtrl.eErrClasses.ErrClsCgiLineSpeed
                                                            , new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextLineSpeed)),
                                        }));

            // ---------- グループ M ----------
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(
                                        UploadGroupType.Mpeg,
                                        new CgiCamInfo[]{
                                            new CgiCamInfo(eCGIKinds.CamCgiMpeg, false
                                                            , DeviceCtrl.eErrClasses.ErrClsCgiMpeg
                                                            , new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextMpeg)),
                                            new CgiCamInfo(eCGIKinds.CamCgiMpegRtsp, true
                                                            , DeviceCtrl.eErrClasses.ErrClsCgiMpegRtsp
                                                            , new DeviceCtrl.CreateCGITextsDelegate(this.CreateCgiTextMpegRtsp)),
                                        }));
        }
        // =====================================================================
        //      【Protected:デバイス値テーブルの作成】
        // =====================================================================
        protected override void CreateDeviceValTable()
        {
            // The on/off table is recreated on each call and maps the eCamParmOnOff values to
            // device integers: On gives 1 and Off gives 0.
            m_PropCam2DevValOnOffTbl = new Dictionary<int, object>();

            // ---------- 表示・非表示 ----------
            m_PropCam2DevValOnOffTbl.Add((int)eCamParmOnOff.On, 1);
            // Only these two keys go in here. Every other device-value table comes from the
            // base-class builder methods called next.
            m_PropCam2DevValOnOffTbl.Add((int)eCamParmOnOff.Off, 0);

            // ---------- 以下の各メソッドは基底クラスのメソッドで定義 ----------
            CreateDeviceValTableNetworkBandwidth();  // ネットワーク 回線容量
            // Each of these calls relies on a base-class method. The list runs by category:
            // network, alarm, image, JPEG, MPEG, audio, motion detection, time, user and basic IP.
            CreateDeviceValTableLineSpeed();  // ネットワーク 通信速度（回線） N/W専用
            CreateDeviceValTableAlmEnable();  // アラーム 通報
            CreateDeviceValTableAlmNoticeEnable();  // アラーム 通報
            CreateDeviceValTableAlmNoticeSelfEnable();  // アラーム 通報
            CreateDeviceValTableImgCmnMaxImageSize();  // 画像 最大画像サイズ
            CreateDeviceValTableJpegInterval();  // JPEG自動配信  間隔
            CreateDeviceValTableJpegResolution();  // JPEG自動配信  解像度
            CreateDeviceValTableJpegQuality();  // JPEG自動配信  画質
            CreateDeviceValTableMpegVideoEncodingFormat();  // MPEG-4 画像auto配信
            CreateDeviceValTableMpegRtspMode();  // MPEG-4 画像auto配信  auto配信
            CreateDeviceValTableMpegTransmit();  // MPEG-4 画像auto配信  転送
            CreateDeviceValTableMpegTransmissionPriority();  // MPEG-4 画像auto配信  転送優先
            CreateDeviceValTableMpegFramerate();  // MPEG-4 画像auto配信  フレームレート
            CreateDeviceValTableMpegBandwidth();  // MPEG-4 画像auto配信  帯域
            CreateDeviceValTableMpegResolution();  // MPEG-4 画像auto配信  解像度
            CreateDeviceValTableMpegQuality();  // MPEG-4 画像auto配信  画質
            CreateDeviceValTableMpegIvop();  // MPEG-4 画像auto配信  固定Ｉピクチャ
            CreateDeviceValTableMpegDeliveryType();  // MPEG-4 マルチキャスト配信先  送信先
            CreateDeviceValTableJpegImageCaptureMode();  // JPEG自動配信  連続撮影モード
            CreateDeviceValTableAudioEnable();  // 音声入力
            CreateDeviceValTableAudioBitrate();  // 音声入力  ビットレート
            CreateDeviceValTableAudioSens();  // 音声入力  感度
            CreateDeviceValTableAudioInterval();  // 音声入力  間隔
            CreateDeviceValTableVmdAlarm();  // 検知エリア  検知時アクション
            CreateDeviceValTableVmdArea();  // 検知エリア  検知エリア設定
            CreateDeviceValTableVmdState();  // 検知エリア  状態
            CreateDeviceValTableVmdKind();  // 検知エリア  検知の種類
            CreateDeviceValTableVmdDetectSensitive();  // 検知エリア  検知感度
            CreateDeviceValTableVmdAddInfo();  // プレイバック情報  追加撮影時間
            CreateDeviceValTableVmdNoticeType();  // プレイバック情報 通知方法
            CreateDeviceValTableDateNtpPollingTime();  // 時刻設定 接続間隔
            CreateDeviceValTableDateTimeZone();  // 時刻設定 タイムゾーン
            CreateDeviceValTableDateAdjustTime();  // 時刻設定 調整時刻
            CreateDeviceValTableDateTimeDisplay();  // 時刻設定 時刻表示
            CreateDeviceValTableDateDispFormat();  // 時刻設定 表示形式
            CreateDeviceValTableUserAccessLevel();  // ユーザー設定
            CreateBasicIpEasyValidTime();  // 簡易IP有効
        }
        // =====================================================================
        //      【Protected:CGIを結合するかどうかを取得する】
        // =====================================================================
        protected virtual bool IsIntegrateCGI(eCGIKinds kind)
        {
            // Returns false for every CGI kind, so this class never asks to combine CGIs. A
            // subclass can override it to opt in per kind.
            return false;
        }
        // =====================================================================
        //      【Protected:ファームウェアの更新が終わるまで待つ】
        // =====================================================================
        protected virtual int WaitForEndofUpdateFirmware(
            IPAddress iPAddress,
            int httpPortNo,
            string userName,
            string password)
        {
            // bRet is always true and is used only as the comparand for the success checks below.
            bool bRet = true;

            // ---------- まずは pingコマンドが実行できるかどうか ----------
            ProtocolIcmp pingPacketTx = new ProtocolIcmp();
            int nRet;
            // The start time is taken once before the loop, so the 20-minute limit counts from the
            // first ping and includes the time spent inside each ping and GetInfo call.
            DateTime startTime = DateTime.Now;
            while (true)
            {
                // Device info is requested only after a ping succeeds. While the camera does not
                // answer ping, the loop just checks the time limit and sleeps.
                nRet = pingPacketTx.Ping(iPAddress);
                if (bRet == pingPacketTx.IsSuccess(nRet))
                {
                    // pGetInfo is reset on each try. The retrieved info is not used afterwards,
                    // because only the return code matters here.
                    DeviceCtrl.StGetInfo pGetInfo = null;
                    nRet = DeviceCtrl.GetInfo(
                                                this.DeviceType
                                              , iPAddress
                                              , httpPortNo
                                              , userName
                                              , password
                                              , ref pGetInfo
                                              );
                    // A successful GetInfo leaves the loop, and the method then returns the
                    // API/NoError code.
                    if (bRet == DeviceCtrl.IsSuccess(nRet))
                    {
                        // 取得成功なので、終了
                        break;
                    }
                    else
                    {
                        // A detail of 403 keeps polling, just like a failed ping does.
                        if (403 != DeviceCtrl.GetDllErrDetail(nRet))
                        {
                            // 4xx / 5xx エラーは終了扱い
                            int nErr = DeviceCtrl.GetDllErrDetail(nRet) / 100;
                            // Any other detail is divided by 100 to get its hundreds digit. For
                            // example, 404 gives 4 and 503 gives 5, and both leave the loop the
                            // same way a success does. A detail such as 12 gives 0, so polling
                            // continues.
                            if (4 == nErr || 5 == nErr)
                            {
                                break;
                            }
                        }
                    }
                }

                // ・20分経過しているかどうか
                TimeSpan elapsedTime = (DateTime.Now - startTime);
                // Elapsed seconds are truncated to a whole number, multiplied by 1000 and compared
                // with 1,200,000 ms. For example, 1200.9 s gives 1,200,000, which is not greater,
                // so the loop runs one more round. The limit is only hit from 1201 s on.
                if (20 * 60 * 1000 < (int)elapsedTime.TotalSeconds * 1000)
                {
                    // ---------- エラー ----------
                    nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsDeviceRestart,
                                                  (int)DeviceCtrl.eErrDetail.ErrRestartCmd);
                    // On timeout the method returns the device-restart error class with
                    // ErrRestartCmd, whatever the last ping or GetInfo code was.
                    return nRet;
                }

                // ・次の動作までの待機
                Thread.Sleep(30 * 1000);
            }

            // ---------- 正常終了 ----------
            nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsAPI,
                                          (int)DeviceCtrl.eErrDetail.NoError);
            // This line is reached only through a break: after a successful GetInfo or after a
            // 4xx/5xx detail.
            return nRet;
        }
        // ---------------------------------------------------------------------
        //      【Protected:リブート完了を待つ】
        // ---------------------------------------------------------------------
        protected override int WaitForReboot()
        {
            // ---------- 10 秒待つ ----------
            Thread.Sleep(10 * 1000);

            // The fixed 10-second pause runs even when no IP address is set.
            int nRet;

            // ---------- デバイス情報が取得できるまで待つ ----------
            if (null != m_IPAddress)
            {
                // The device info is requested only when m_IPAddress is set. With no address, the
                // method skips the check and reports success.
                DeviceCtrl.StGetInfo pGetInfo = null;
                // This overload always queries as a Camera device type and uses the stored admin
                // credentials and HTTP port, not arguments. It passes 60 s, 2 and 15 s as extra
                // arguments to GetInfo.
                nRet = DeviceCtrl.GetInfo(
                                                SystemAdmin.eSaDeviceKinds.Camera
                                              , m_IPAddress
                                              , m_nHttpPortNo
                                              , m_strAdminUserName
                                              , m_strAdminPassword
                                              , 60 * 1000
                                              , 2
                                              , 15 * 1000
                                              , ref pGetInfo);
                // Any failing code from GetInfo ends the wait at once, with no loop here.
                if (false == DeviceCtrl.IsSuccess(nRet))
                {
                    // The full GetInfo return code, not just its detail, is passed as the detail
                    // under the reboot error class.
                    return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsReboot, nRet);
                }
            }
            // Success is the API class with NoError, the same shape the other waits in this file
            // return.
            return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsAPI, (int)DeviceCtrl.eErrDetail.NoError);
        }

        // ---------------------------------------------------------------------
        //      【Protected:CGI送信を行うタイムアウト値を取得する】
        //       成功　⇒　0 以上
        // ---------------------------------------------------------------------
        protected virtual int GetTimeoutUploadCgi(eCommTyps commType)
        {
            // Returns 60,000 ms for every communication type. Subclasses can override this per
            // type, and the comment above calls any value of 0 or more a success.
            return 60 * 1000;
        }

        // ---------------------------------------------------------------------
        //      【Protected:ファームウェアのバージョンが変わったか確認する】
        // ---------------------------------------------------------------------
        protected virtual int CheckChangedFirmwareVersion(
                                    IPAddress iPAddr
                                  , int nHttpPortNo
                                  , string strUserName
                                  , string strPassword
                                  , string strCurFirmVer)
        {
            // nCount counts only the retryable failures. Any other failure returns at once, so the
            // loop ends either by success, by the retry limit or by an error return.
            bool bRet = true;
            int nRet;
            int nCount = 0;
            DeviceCtrl.StGetInfo pInfo = null;
            while (true)
            {
                // pInfo is cleared before each GetInfo, so after the loop it holds only the info
                // from the successful call.
                pInfo = null;
                nRet = DeviceCtrl.GetInfo(
                                              this.DeviceType
                                        , iPAddr
                                        , nHttpPortNo
                                        , strUserName
                                        , strPassword
                                        , ref pInfo);
                // Success breaks out, and only then is pInfo.ver read below.
                if (bRet == DeviceCtrl.IsSuccess(nRet))
                {
                    break;
                }

                // ・一時的に「2023 14 15」が返却された時は、無応答なのでリトライ
                if (2023 == DeviceCtrl.GetDllErrClass(nRet)
                        &&
                     (14 == DeviceCtrl.GetDllErrDetail(nRet)
                     || 15 == DeviceCtrl.GetDllErrDetail(nRet)))
                {
                    // Each retryable failure waits 10 seconds before the count is checked. The
                    // third one returns, so there are at most three GetInfo attempts in this case:
                    // fail gives 1, fail gives 2, fail gives 3 and the method returns.
                    Thread.Sleep(10 * 1000);
                    nCount++;
                    // After the limit is hit, the method returns the firmware-update class with
                    // ErrComm instead of the original code.
                    if (3 <= nCount)
                    {
                        // リトライ回数超過
                        return DeviceCtrl.MakeDllRetCode(
                                                    (int)DeviceCtrl.eErrClasses.ErrClsFirmUpdate
                                                  , (int)DeviceCtrl.eErrDetail.ErrComm);
                    }
                }
                else
                {
                    // Any other failure keeps its own detail but is moved under the
                    // firmware-update error class.
                    return DeviceCtrl.MakeDllRetCode(
                                                        (int)DeviceCtrl.eErrClasses.ErrClsFirmUpdate
                                                     , DeviceCtrl.GetDllErrDetail(nRet));
                }
            }

            // If IsSameVersion says the reported version equals strCurFirmVer, the update is
            // treated as not applied, giving ErrClsCurVersion with ErrDownload. Any other answer
            // counts as success.
            if (bRet == IsSameVersion(strCurFirmVer, pInfo.ver))
            {
                // 更新は失敗しています
                return DeviceCtrl.MakeDllRetCode(
                                             (int)DeviceCtrl.eErrClasses.ErrClsCurVersion
                                           , (int)DeviceCtrl.eErrDetail.ErrDownload);
            }
            else
            {
                // 更新成功
                return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eErrClasses.ErrClsAPI,
                                              (int)DeviceCtrl.eErrDetail.NoError);
            }
        }

        // =====================================================================
        //      【Protected:CGI送信のスレッド処理】
        // =====================================================================
        protected void ThreadCGIEncoderCommon(object pParm)
        {
            // ---------- パラメタから情報を取得 ----------
            List<object> pObjs = (List<object>)pParm;
            // The single object parameter must be a List<object> with the callback at index 0 and
            // the CGIEncoderCommon info at index 1. A different shape throws when cast.
            CallbackResultCgiEncoderCommon pCallbackProc
                                = (CallbackResultCgiEncoderCommon)pObjs[0];
            // The target address, port, credentials, model number and CGI texts all come from this
            // info object.
            CGIEncoderCommon pInfo = (CGIEncoderCommon)pObjs[1];

            // ---------- CGIコマンドの送信側プロトコルのインスタンスを生成 ----------
            int nRet;
            // A new HTTP protocol instance with a 60-second timeout is built for each thread run,
            // so runs do not share a connection object.
            ProtocolHttp pHttpTx = new ProtocolHttp(pInfo.IPAddr.IpAddr
                                                    , pInfo.IPAddr.HttpPortNo
                                                    , 60 * 1000
                                                    , pInfo.AdminUsername
                                                    , pInfo.AdminPassword
                                                    );

            // ---------- CGIコマンドの送信と結果を受信 ----------
            nRet = ExecCGIs(DeviceCtrl.HttpMethods.Post
                            , pHttpTx
                            , pInfo.CGITexts
                            );

            // ---------- スレッドセーフ処理呼び出し ----------
            Lock(DeviceCtrl.LockKids.FieldMember, true);
            // The callback gets the ExecCGIs result together with the model number and address. It
            // runs between locking and unlocking the field-member lock, so its access to shared
            // fields is serialized with other holders of that lock.
            pCallbackProc(nRet, pInfo.ModelNo, pInfo.IPAddr);
            Lock(DeviceCtrl.LockKids.FieldMember, false);
        }
        #endregion
    }
}
