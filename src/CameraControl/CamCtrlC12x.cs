/*
 * Controller for camera model C12Axx, built on CamCtrlHCM3xx. It reports its model number, builds
 * its own ordered table of upload groups, and formats the top-view JPEG settings request.
 * CreateUploadCgiSequence fills m_CgiCamGroupKindTable with CgiCamInfo entries whose delegates
 * point at the CreateCgiText methods, including the JPEG and VMD alarm overrides here.
 * CreateCgiTextJpeg keeps only camera settings that are flagged for upload and supported by the
 * model, then appends one POST request to the caller's list.
 */
using System;
using System.Data;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcApplicationCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using static Lorvolin.Bus.AdminConsole.AcRecCamCtrl.DeviceCtrl;
using System.Collections.Generic;
using Lorvolin.Bus.AdminConsole.AcForms;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    public class CamCtrlC12x : CamCtrlHCM3xx
    {
        #region pbulic property

        /// <summary>
        /// モデル番号を返します。
        /// </summary>
        public override int ModelNo
        {
            get
            {
                // Returned as an int, which is the only thing that tells this class apart from the
                // other controllers here that share the same upload logic.
                return (int)eDeproCameraModel.C12Axx;
            }
        }

        #endregion

        /// <summary>
        /// 機種に応じたアップロード順のCGI名と、メソッドデリゲートを作成します。
        /// </summary>
        protected override void CreateUploadCgiSequence()
        {
            // The base runs first. The field is then reassigned below, so afterwards it holds this
            // table rather than any list the base stored there.
            base.CreateUploadCgiSequence();
            m_CgiCamGroupKindTable = new List<CgiCamGroupKind>();

            // The groups are added in a fixed order: title, JPEG, date/time, alarm, line speed.
            CgiCamInfo[] titleCgi = new CgiCamInfo[] 
			    {   new CgiCamInfo(CameraControl.CamCtrl.eCGIKinds.CamCgiTitle, false, eErrClasses.ErrClsCgiTitle, CreateCgiTextCameraTitle) };
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(CameraControl.CamCtrl.UploadGroupType.Title, titleCgi));

            CgiCamInfo[] jpegCgi = new CgiCamInfo[] 
			    {   new CgiCamInfo(CameraControl.CamCtrl.eCGIKinds.CamCgiJpeg, false, eErrClasses.ErrClsCgiJpeg, CreateCgiTextJpeg) };
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(CameraControl.CamCtrl.UploadGroupType.Jpeg, jpegCgi));

            // This is the only two-entry group, and NTP is listed before Date.
            CgiCamInfo[] dateTimeCgi = new CgiCamInfo[] 
		        {   new CgiCamInfo(CameraControl.CamCtrl.eCGIKinds.CamCgiNTP, false, eErrClasses.ErrClsCgiNTP, CreateCgiTextDateNTP),
                new CgiCamInfo(CameraControl.CamCtrl.eCGIKinds.CamCgiDate, false, eErrClasses.ErrClsCgiDate, CreateCgiTextDateTime) };
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(CameraControl.CamCtrl.UploadGroupType.DateTime, dateTimeCgi));

            // The boolean is true only for the alarm and line-speed entries in this table.
            CgiCamInfo[] alarmCgi = new CgiCamInfo[] 
			    {   new CgiCamInfo(CameraControl.CamCtrl.eCGIKinds.CamCgiVmdAlarm, true , eErrClasses.ErrClsCgiVmdAlarm, CreateCgiTextVmdAlarm) };
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(CameraControl.CamCtrl.UploadGroupType.Alarm, alarmCgi));

            CgiCamInfo[] lineSpeedCgi = new CgiCamInfo[] 
			    {   new CgiCamInfo(CameraControl.CamCtrl.eCGIKinds.CamCgiLineSpeed, true , eErrClasses.ErrClsCgiLineSpeed, CreateCgiTextLineSpeed) };
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(CameraControl.CamCtrl.UploadGroupType.LineSpeed, lineSpeedCgi));
        }
        /// <summary>
        /// CGIパラメータ文字列配列を作成します。(JPEG)
        /// </summary>
        /// <param name="deviceProperty">機器プロパティ</param>
        /// <param name="strCGITexts">CGIパラメータ文字列</param>
        protected override int CreateCgiTextJpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            const bool UPLOAD_ON = true;
            List<String> cgiParms;
            // A direct cast, so a device property that is not a PropCamera throws
            // InvalidCastException here.
            PropCamera prop_camera = (PropCamera)deviceProperty;

            cgiParms = new List<String>();
            CGIText cgiText;
            string resolution;
            string quality;

            // This entry is always added first, so the list is never empty by the count check
            // below.
            cgiParms.Add(string.Format("{0}={1}", "TopSingleRefreshInterval", 65535));
            // A setting is included only when its upload flag is set and the property's model
            // supports it.
            if (UPLOAD_ON == prop_camera.UploadTargetFlag[(int)ePropCamera.SingleImageSize1]
                && UPLOAD_ON == prop_camera.IsSupportProperty(prop_camera.ModelNo, (int)ePropCamera.SingleImageSize1))
            {
                // The stored value is converted through ConvertDevicePropertyToDeviceValue before
                // formatting, and quality below uses its own selector.
                resolution = ConvertDevicePropertyToDeviceValue(12, (int)prop_camera.GetValue((int)ePropCamera.SingleImageSize1));
                cgiParms.Add(string.Format("{0}={1}", "TopSingleResolution", resolution));
            }
            if (UPLOAD_ON == prop_camera.UploadTargetFlag[(int)ePropCamera.SingleImageQuality1]
                        && UPLOAD_ON == prop_camera.IsSupportProperty(prop_camera.ModelNo, (int)ePropCamera.SingleImageQuality1))
            {
                quality = ConvertDevicePropertyToDeviceValue(13, (int)prop_camera.GetValue((int)ePropCamera.SingleImageQuality1));
                cgiParms.Add(string.Format("{0}={1}", "TopSingleQuality", quality));
            }

            // The count is at least 1 here, so a request is built on every call.
            if (0 < cgiParms.Count)
            {
                //Dual互換フィールド追加
                cgiParms.Insert(0, "Save=Save");
                // Each insert uses the next index, so the four fixed fields end up ahead of the
                // settings in written order. With both settings flagged, the order is Save,
                // BannerUser, BannerImageUrl, BannerLinkUrl, refresh interval, resolution,
                // quality.
                cgiParms.Insert(1, "BannerUser=17");
                cgiParms.Insert(2, "BannerImageUrl=");
                cgiParms.Insert(3, "BannerLinkUrl=");

                cgiText = new CGIText();
                cgiText.CGIName = "CgiTopViewImage";
                // The ordered list is handed to CombainCGIParms to form the single parameter
                // string.
                cgiText.CGIParm = CombainCGIParms(cgiParms);
                cgiText.CGIhttpMethod = (int)AcProtocol.AcProtocol.eCGIcmdMethod.ePost;
                strCGITexts.Add(cgiText);
            }
            // Always returns 0. The only output is the request appended to the caller's list.
            return 0;
        }
        /// <summary>
        /// CGIパラメータ文字列配列を作成します。(Vmdアラーム)
        /// </summary>
        /// <param name="deviceProperty">機器プロパティ</param>
        /// <param name="strCGITexts">CGIパラメータ文字列</param>
        protected override int CreateCgiTextVmdAlarm(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Delegates unchanged to the base. The list goes by reference, so anything the base
            // adds lands in the caller's list.
            return base.CreateCgiTextVmdAlarm(deviceProperty, ref strCGITexts);
        }

    }
}
