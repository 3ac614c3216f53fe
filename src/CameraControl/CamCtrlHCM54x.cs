/*
 * Adapts CamCtrlHCM3xx with a fixed model number, its own sequence of CGI upload groups and its
 * own builder for the top-view JPEG request. CreateUploadCgiSequence performs the base setup and
 * then assigns a fresh m_CgiCamGroupKindTable. In that table each upload group lists CgiCamInfo
 * entries giving a CGI kind, an error class and the method that writes the CGI text.
 * CreateCgiTextJpeg is one of those methods: it reads upload flags and values from a PropCamera
 * and appends one POST request to the caller's list.
 */
using System;
using System.Collections.Generic;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    public class CamCtrlHCM54x : CamCtrlHCM3xx
    {
        #region メンバ変数
        /// <summary>
        /// Returns a constant unrelated to any device property; CreateCgiTextJpeg checks support
        /// using the property object's own ModelNo.
        /// </summary>
        public override int ModelNo
        { get { return 71; } }
        #endregion

        #region コンストラクタ|デストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlHCM54x()
            : base()
        {
        }
        #endregion

        /// <summary>
        /// Rebuilds the table that decides which CGI requests an upload generates and their order;
        /// the last argument of each entry is the method that writes that CGI text.
        /// </summary>
        protected override void CreateUploadCgiSequence()
        {
            // Comes before the assignment below, so whatever the base left in
            // m_CgiCamGroupKindTable gives way to the five groups created here.
            base.CreateUploadCgiSequence();

            // CGIの送信要求種別をフラグに対応づける
            m_CgiCamGroupKindTable = new List<CgiCamGroupKind>();

            // This is the only group with two entries, and NTP is listed before the explicit date.
            CgiCamInfo[] cginfos_DateTime = new CgiCamInfo[2]
            {
                new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiNTP,
                    false, // SubWin関係なし
                    Lorvolin.Bus.AdminConsole.AcRecCamCtrl.DeviceCtrl.eErrClasses.ErrClsCgiNTP,
                    CreateCgiTextDateNTP),
                new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiDate,
                    false, // SubWin関係なし
                    Lorvolin.Bus.AdminConsole.AcRecCamCtrl.DeviceCtrl.eErrClasses.ErrClsCgiDate,
                    CreateCgiTextDateTime),
            };

            CgiCamInfo[] cginfos_Title = new CgiCamInfo[1] {
                new CgiCamInfo( CamCtrl.eCGIKinds.CamCgiTitle,
                    false, // SubWin関係なし
                    Lorvolin.Bus.AdminConsole.AcRecCamCtrl.DeviceCtrl.eErrClasses.ErrClsCgiTitle,
                    CreateCgiTextCameraTitle ),
            };

            CgiCamInfo[] cginfos_DispData = new CgiCamInfo[1]
            {
                new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiJpeg,
                    false, //SubWin関係なし
                    Lorvolin.Bus.AdminConsole.AcRecCamCtrl.DeviceCtrl.eErrClasses.ErrClsCgiJpeg,
                    CreateCgiTextJpeg),
            };

            // Alarm and line speed are the only entries that set the SubWin flag to true.
            CgiCamInfo[] cginfos_Alarm = new CgiCamInfo[1]
            {
                    new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiVmdAlarm,
                        true, // SubWin関係
                        Lorvolin.Bus.AdminConsole.AcRecCamCtrl.DeviceCtrl.eErrClasses.ErrClsCgiVmdAlarm,
                        CreateCgiTextVmdAlarm),
            };

            CgiCamInfo[] cginfos_linespeed = new CgiCamInfo[1]
            {
                new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiLineSpeed,
                    true, // SubWin関係
                    Lorvolin.Bus.AdminConsole.AcRecCamCtrl.DeviceCtrl.eErrClasses.ErrClsCgiLineSpeed,
                    CreateCgiTextLineSpeed),
            };

            // CGI送信順序を規定する
            // CGI送信要求種別に対応づいたフラグが立っている場合は、CGIを作成し送信要求する
            // 順序はリストの要素の順序に依存する

            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(CamCtrl.UploadGroupType.Title, cginfos_Title));
            // Together these calls give the group order Title, Jpeg, DateTime, Alarm, LineSpeed.
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(CamCtrl.UploadGroupType.Jpeg, cginfos_DispData));
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(CamCtrl.UploadGroupType.DateTime, cginfos_DateTime));
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(CamCtrl.UploadGroupType.Alarm, cginfos_Alarm));
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(CamCtrl.UploadGroupType.LineSpeed, cginfos_linespeed));
        }

        /// <summary>
        /// JPEG表示関連設定
        /// </summary>
        /// <param name="deviceProperty">装置プロパティ</param>
        /// <param name="strCGITexts">CGI文字列リスト</param>
        /// <returns>処理ステータス</returns>
        protected override int CreateCgiTextJpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            bool TRUE = true;
            List<string> CGIParams = new List<string>();
            // The cast throws InvalidCastException for any SADeviceProperty that is not a
            // PropCamera.
            PropCamera property = (PropCamera)deviceProperty;
            CGIParams = new List<string>();
            CGIText requestCGIText;
            string _targetVal;

            //// TopSingleイメージ画面自動更新間隔
            CGIParams.Add(string.Format("TopSingleRefreshInterval=65535"));

            // A parameter is added only when both its upload flag is set and the property reports
            // support for it under property.ModelNo.
            if (TRUE == property.UploadTargetFlag[(Int32)PropCamera.CommonProperties.COMMON_TOP_SINGLE] &&
                TRUE == property.IsSupportProperty(property.ModelNo, (Int32)PropCamera.CommonProperties.COMMON_TOP_SINGLE))
            {
                // The stored value is cast to Int32 and turned into the device's string by the
                // camera-resolution conversion.
                _targetVal = ConvertDevicePropertyToDeviceValue(
                            (Int32)PropCamera.CameraProperties.CAMERA_RESOLUTION,
                            (Int32)property.GetValue((Int32)PropCamera.CommonProperties.COMMON_TOP_SINGLE));
                CGIParams.Add(string.Format("TopSingleResolution={0}", _targetVal));
            }
            if (TRUE == property.UploadTargetFlag[(Int32)PropCamera.CommonProperties.COMMON_TOP_SINGLE_QUALITY] &&
                TRUE == property.IsSupportProperty(property.ModelNo, (Int32)PropCamera.CommonProperties.COMMON_TOP_SINGLE_QUALITY))
            {
                _targetVal = ConvertDevicePropertyToDeviceValue(
                            (Int32)PropCamera.CameraProperties.CAMERA_QUALITY,
                            (Int32)property.GetValue((Int32)PropCamera.CommonProperties.COMMON_TOP_SINGLE_QUALITY));
                CGIParams.Add(string.Format("TopSingleQuality={0}", _targetVal));
            }

            // Since the refresh-interval entry is always added, the count is at least one and this
            // block runs every time.
            if (0 < CGIParams.Count)
            {
                // Each insert uses the next index, so the four fixed entries come first in the
                // order shown. With both flags set the list becomes Save, BannerUser,
                // BannerImageUrl, BannerLinkUrl, TopSingleRefreshInterval, TopSingleResolution,
                // TopSingleQuality, seven entries; with neither flag set it has five.
                CGIParams.Insert(0, "Save=Save");
                CGIParams.Insert(1, "BannerUser=17");
                CGIParams.Insert(2, "BannerImageUrl=");
                CGIParams.Insert(3, "BannerLinkUrl=");

                requestCGIText = new CGIText();
                requestCGIText.CGIName = "CgiTopViewImage";
                requestCGIText.CGIParm = CombainCGIParms(CGIParams);
                requestCGIText.CGIhttpMethod = (Int32)Lorvolin.Bus.AdminConsole.AcRecCamCtrl.DeviceCtrl.eHttpMethod.HttpPost;
                // Adds to the caller's list, so existing entries remain.
                strCGITexts.Add(requestCGIText);
            }

            // The status is always zero; no path returns an error.
            return (0);
        }

        /// <summary>
        /// Named in the alarm group yet adds no behaviour: it forwards the arguments to the
        /// CamCtrlHCM3xx version and returns whatever that returns.
        /// </summary>
        protected override int CreateCgiTextVmdAlarm(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            return (base.CreateCgiTextVmdAlarm(deviceProperty, ref strCGITexts));
        }
    }
}
