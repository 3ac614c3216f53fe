/*
 * Builds the CGI requests that upload stored settings to HCM-series cameras. Each class fills
 * m_CgiCamGroupKindTable with upload groups. Each group lists CGI kinds, and each kind pairs an
 * error class with a delegate that appends CGIText requests. CamCtrlHCM3xx and CamCtrlHCM5xx each
 * define the same five groups: title, JPEG, date/time, alarm and line speed. Both also build the
 * same top-view image POST request and pass alarm building to the base class. The smaller
 * subclasses change only the model number that ModelNo reports.
 */
using System;
using System.Collections.Generic;

using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /**
     * HCM386 クラス
     */
    public class CamCtrlHCM3xx : CamCtrlHCMCommon
    {
        /**
         * 機種名
         */
        public override int ModelNo
        {
            // HCM3xx reports MODEL_HCM386, and CamCtrlHCM381 overrides this with its own value.
            get { return (int)eModelNo.MODEL_HCM386; }
        }

        /**
         * コンストラクタ
         */
        public CamCtrlHCM3xx() { }

        /**
         * Uploadするカメラ設定のCGIリスト定義
         */
        protected override void CreateUploadCgiSequence()
        {
            // 基本クラス
            base.CreateUploadCgiSequence();

            // リスト作成
            m_CgiCamGroupKindTable = new List<CgiCamGroupKind>();

            // 1.Camera Title 
            CgiCamInfo[] eKind = new CgiCamInfo[]{
				new CgiCamInfo(eCGIKinds.CamCgiTitle,
								false,
                                eErrClasses.ErrClsCgiTitle, 
								new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextCameraTitle)
							)
			};
            // The base call runs first, but the table is then replaced with a new list, so only
            // these five groups stay in it. Group order follows the Add calls: Title, Jpeg,
            // DateTime, Alarm, LineSpeed.
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(Bus.AdminConsole.CameraControl.CamCtrl.UploadGroupType.Title, eKind));

            // 2.Jpeg
            CgiCamInfo[] eKind2 = new CgiCamInfo[]{
				new CgiCamInfo(eCGIKinds.CamCgiJpeg,
								false,
                                eErrClasses.ErrClsCgiJpeg, 
								new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextJpeg)
							)
			};
            // The delegate is bound to this instance's override of CreateCgiTextJpeg, so the
            // top-view request built below is the one that gets used.
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(Bus.AdminConsole.CameraControl.CamCtrl.UploadGroupType.Jpeg, eKind2));

            // 3.日時関連
            CgiCamInfo[] eKind3 = new CgiCamInfo[]{
				new CgiCamInfo(eCGIKinds.CamCgiNTP,
								false,
                                eErrClasses.ErrClsCgiNTP, 
								new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextDateNTP)
							),
				new CgiCamInfo(eCGIKinds.CamCgiDate,
								false,
                                eErrClasses.ErrClsCgiDate, 
								new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextDateTime)
							)
			};
            // The DateTime group is the only one with two kinds: NTP is listed before the date
            // entry, and each has its own error class.
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(Bus.AdminConsole.CameraControl.CamCtrl.UploadGroupType.DateTime, eKind3));

            // 4.Alarm
            CgiCamInfo[] eKind4 = new CgiCamInfo[]{
				new CgiCamInfo(eCGIKinds.CamCgiVmdAlarm,
								true,
                                eErrClasses.ErrClsCgiVmdAlarm, 
								new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextVmdAlarm)
							)
			};
            // The second constructor argument is true only for the Alarm and LineSpeed entries;
            // the Title, Jpeg and date/time entries pass false.
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(Bus.AdminConsole.CameraControl.CamCtrl.UploadGroupType.Alarm, eKind4));

            // 5.LineSpeed
            CgiCamInfo[] eKind5 = new CgiCamInfo[]{
				new CgiCamInfo(eCGIKinds.CamCgiLineSpeed,
								true,
                                eErrClasses.ErrClsCgiLineSpeed, 
								new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextLineSpeed)
							)
			};
            // Once this Add runs, the table holds exactly five groups and six CgiCamInfo entries.
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(Bus.AdminConsole.CameraControl.CamCtrl.UploadGroupType.LineSpeed, eKind5));
        }

        /**
         * 画質設定TOP画面:一部設定漏れの不具合
         */
        protected override int CreateCgiTextJpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            {
                // Parameters are collected as separate "name=value" strings and joined into one
                // CGI parameter text only at the end.
                List<string> strCGIParms = new List<string>();
                // The direct cast throws InvalidCastException if the property object is not a
                // PropCamera.
                PropCamera propObj = (PropCamera)deviceProperty;
                
                // 更新間隔（固定。画質変更時に更新できなくならないように大きめに設定）
                strCGIParms.Add("TopSingleRefreshInterval=65535");

                // CGI再生する映像対象の場合のみ送信する
                if (true == propObj.UploadTargetFlag[(int)ePropDictionary.eTopViewResolution] &&
                    true == propObj.IsSupportProperty(propObj.ModelNo, (int)ePropDictionary.eTopViewResolution))
                {
                    // 映像サイズ
                    string pTopViewResolution = ConvertDevicePropertyToDeviceValue((int)ePropDictionary.eTopViewResolution,
                                                                                    (int)propObj.GetValue((int)ePropDictionary.eTopViewResolution));
                    // The resolution goes out only when its upload flag is set and the property
                    // object's own ModelNo supports it. The stored integer is turned into the
                    // device's text form before formatting.
                    strCGIParms.Add(string.Format("TopSingleResolution={0}", pTopViewResolution));
                }

                // CGI再生する映像対象の場合のみ送信する
                if (true == propObj.UploadTargetFlag[(int)ePropDictionary.eTopViewQuality] &&
                    true == propObj.IsSupportProperty(propObj.ModelNo, (int)ePropDictionary.eTopViewQuality))
                {
                    // 画質
                    string pTopViewQuality = ConvertDevicePropertyToDeviceValue((int)ePropDictionary.eTopViewQuality,
                                                                                (int)propObj.GetValue((int)ePropDictionary.eTopViewQuality));
                    // Quality follows the same flag and support rule as resolution, so either one,
                    // both or neither may be added.
                    strCGIParms.Add(string.Format("TopSingleQuality={0}", pTopViewQuality));
                }

                // The refresh interval is always added first, so the count is at least 1 here and
                // a request is built on every call. For example, with both optional values
                // included, the inserts give this order: Save, BannerUser, BannerImageUrl,
                // BannerLinkUrl, TopSingleRefreshInterval, TopSingleResolution, TopSingleQuality.
                if (0 < strCGIParms.Count)
                {
                    // 1.固定
                    strCGIParms.Insert(0, "Save=Save");

                    // 2.固定
                    strCGIParms.Insert(1, "BannerUser=17");

                    // 3.固定
                    strCGIParms.Insert(2, "BannerImageUrl=");

                    // 4.固定
                    strCGIParms.Insert(3, "BannerLinkUrl=");

                    // One CGIText is appended to the caller's list, and any entries already in
                    // that list are kept.
                    CGIText cText = new CGIText();
                    cText.CGIName = "CgiTopViewImage";
                    // The parameters are joined by the inherited CombainCGIParms in the list order
                    // set above.
                    cText.CGIParm = CombainCGIParms(strCGIParms);
                    // The request is sent as an HTTP POST, not a GET.
                    cText.CGIhttpMethod = (int)DeviceCtrl.HTTP_REQUEST_METHOD.eHTTP_METHOD_POST;
                    strCGITexts.Add(cText);
                }
            }

            // A success code is always returned. A missing property value or a failed conversion
            // comes out of the called methods, not through this return value.
            return (int)eErrClasses.ERR_NON_ERROR;
        }

        /**
         * ALARM設定 CGI文を作成：Motion detect/Alarm duration
         * ALARM設定 CGI文を作成：Auto Contrast Level
         * ALARM設定 CGI文を作成：Alarm Input
         * カメラと保存される設定値が違う不具合（メールのファイルタイプが反映されない）
         */
        protected override int CreateCgiTextVmdAlarm(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // This passes the work straight to the base alarm builder and returns its error code
            // unchanged. Any alarm CGIText entries come only from the base class.
            int ret = base.CreateCgiTextVmdAlarm(deviceProperty, ref strCGITexts);
            return ret;
        }
    }

    /**
     * HCM381クラス
     */
    public class CamCtrlHCM381 : CamCtrlHCM3xx
            {
                /**
                 * 機種名
                 */
                public override int ModelNo
                {
                    // The only change from HCM3xx is the model number, so the upload groups and
                    // the JPEG request are inherited unchanged.
                    get { return (int)eModelNo.MODEL_HCM381; }
                }

                /**
                 * コンストラクタ
                 */
                public CamCtrlHCM381() { }
            }

    /**
     * HCM5xxクラス
     * 画質設定TOP画面:一部設定漏れの不具合
     * 波及不具合の修正（メールのファイルタイプが反映されない）
     */
    public class CamCtrlHCM5xx : CamCtrlHCM3xx
    {
        /**
         * 機種名
         */
        public override int ModelNo
        {
            // HCM5xx reports MODEL_HCM520, and CamCtrlHCM580 and CamCtrlHCM581 override it in
            // turn.
            get { return (int)eModelNo.MODEL_HCM520; }
        }

        /**
         * コンストラクタ
         */
        public CamCtrlHCM5xx() { }

        /**
         * Uploadするカメラ設定のCGIリスト定義
         */
        protected override void CreateUploadCgiSequence()
        {
            // 基本クラス
            base.CreateUploadCgiSequence();

            // リスト作成
            m_CgiCamGroupKindTable = new List<CgiCamGroupKind>();

            // 1.Camera Title 
            CgiCamInfo[] eKind = new CgiCamInfo[]{
				new CgiCamInfo(eCGIKinds.CamCgiTitle,
								false,
                                eErrClasses.ErrClsCgiTitle, 
								new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextCameraTitle)
							)
			};
            // As in HCM3xx, the list set by the base call is thrown away and rebuilt with the same
            // five groups in the same order.
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(Bus.AdminConsole.CameraControl.CamCtrl.UploadGroupType.Title, eKind));

            // 2.Jpeg
            CgiCamInfo[] eKind2 = new CgiCamInfo[]{
				new CgiCamInfo(eCGIKinds.CamCgiJpeg,
								false,
                                eErrClasses.ErrClsCgiJpeg, 
								new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextJpeg)
							)
			};
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(Bus.AdminConsole.CameraControl.CamCtrl.UploadGroupType.Jpeg, eKind2));

            // 3.日時関連
            CgiCamInfo[] eKind3 = new CgiCamInfo[]{
				new CgiCamInfo(eCGIKinds.CamCgiNTP,
								false,
                                eErrClasses.ErrClsCgiNTP, 
								new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextDateNTP)
							),
				new CgiCamInfo(eCGIKinds.CamCgiDate,
								false,
                                eErrClasses.ErrClsCgiDate, 
								new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextDateTime)
							)
			};
            // The NTP entry comes before the date entry here as well, matching the HCM3xx order.
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(Bus.AdminConsole.CameraControl.CamCtrl.UploadGroupType.DateTime, eKind3));

            // 4.Alarm
            CgiCamInfo[] eKind4 = new CgiCamInfo[]{
				new CgiCamInfo(eCGIKinds.CamCgiVmdAlarm,
								true,
                                eErrClasses.ErrClsCgiVmdAlarm, 
								new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextVmdAlarm)
							)
			};
            // The Alarm delegate binds to this class's CreateCgiTextVmdAlarm, which only calls the
            // HCM3xx version and so ends in the same base builder.
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(Bus.AdminConsole.CameraControl.CamCtrl.UploadGroupType.Alarm, eKind4));

            // 5.LineSpeed
            CgiCamInfo[] eKind5 = new CgiCamInfo[]{
				new CgiCamInfo(eCGIKinds.CamCgiLineSpeed,
								true,
                                eErrClasses.ErrClsCgiLineSpeed, 
								new DeviceCtrl.CreateCGITextsDelegate(CreateCgiTextLineSpeed)
							)
			};
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(Bus.AdminConsole.CameraControl.CamCtrl.UploadGroupType.LineSpeed, eKind5));
        }

        /**
         * 画質設定TOP画面:一部設定漏れの不具合
         */
        protected override int CreateCgiTextJpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            {
                // This has the same body as the HCM3xx override, so a change to the top-view
                // parameters must be made in both places to keep the models the same.
                List<string> strCGIParms = new List<string>();
                PropCamera propObj = (PropCamera)deviceProperty;
                
                // 更新間隔（固定。画質変更時に更新できなくならないように大きめに設定）
                strCGIParms.Add("TopSingleRefreshInterval=65535");

                // CGI再生する映像対象の場合のみ送信する
                if (true == propObj.UploadTargetFlag[(int)ePropDictionary.eTopViewResolution] &&
                    true == propObj.IsSupportProperty(propObj.ModelNo, (int)ePropDictionary.eTopViewResolution))
                {
                    // 映像サイズ
                    string pTopViewResolution = ConvertDevicePropertyToDeviceValue((int)ePropDictionary.eTopViewResolution,
                                                                                    (int)propObj.GetValue((int)ePropDictionary.eTopViewResolution));
                    // Each optional value depends on its upload flag and on the support check for
                    // the property object's model.
                    strCGIParms.Add(string.Format("TopSingleResolution={0}", pTopViewResolution));
                }

                // CGI再生する映像対象の場合のみ送信する
                if (true == propObj.UploadTargetFlag[(int)ePropDictionary.eTopViewQuality] &&
                    true == propObj.IsSupportProperty(propObj.ModelNo, (int)ePropDictionary.eTopViewQuality))
                {
                    // 画質
                    string pTopViewQuality = ConvertDevicePropertyToDeviceValue((int)ePropDictionary.eTopViewQuality,
                                                                                (int)propObj.GetValue((int)ePropDictionary.eTopViewQuality));
                    strCGIParms.Add(string.Format("TopSingleQuality={0}", pTopViewQuality));
                }

                // The refresh interval is always present, so the fixed Save and Banner parameters
                // are always put at the front and one POST request is always appended.
                if (0 < strCGIParms.Count)
                {
                    // 1.固定
                    strCGIParms.Insert(0, "Save=Save");

                    // 2.固定
                    strCGIParms.Insert(1, "BannerUser=17");

                    // 3.固定
                    strCGIParms.Insert(2, "BannerImageUrl=");

                    // 4.固定
                    strCGIParms.Insert(3, "BannerLinkUrl=");

                    CGIText cText = new CGIText();
                    cText.CGIName = "CgiTopViewImage";
                    cText.CGIParm = CombainCGIParms(strCGIParms);
                    cText.CGIhttpMethod = (int)DeviceCtrl.HTTP_REQUEST_METHOD.eHTTP_METHOD_POST;
                    strCGITexts.Add(cText);
                }
            }

            // A success code is returned whichever optional parameters were included.
            return (int)eErrClasses.ERR_NON_ERROR;
        }

        /**
         * ALARM設定 CGI文を作成：Motion detect/Alarm duration
         * ALARM設定 CGI文を作成：Auto Contrast Level
         * ALARM設定 CGI文を作成：Alarm Input
         * カメラと保存される設定値が違う不具合（メールのファイルタイプが反映されない）
         */
        protected override int CreateCgiTextVmdAlarm(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // The call goes up through the HCM3xx override, which itself only calls its base, and
            // the error code is returned unchanged.
            int ret = base.CreateCgiTextVmdAlarm(deviceProperty, ref strCGITexts);
            return ret;
        }
    }

    /**
     * HCM580クラス
     */
    public class CamCtrlHCM580 : CamCtrlHCM5xx
    {
        /**
         * 機種名
         */
        public override int ModelNo
        {
            // Only the model number differs, so all CGI building comes from CamCtrlHCM5xx.
            get { return (int)eModelNo.MODEL_HCM580; }
        }

        /**
         * コンストラクタ
         */
        public CamCtrlHCM580() { }
    }

    /**
     * HCM581クラス
     */
    public class CamCtrlHCM581 : CamCtrlHCM5xx
    {
        /**
         * 機種名
         */
        public override int ModelNo
        {
            // Only the model number differs; the upload groups and requests are the same as in
            // CamCtrlHCM580.
            get { return (int)eModelNo.MODEL_HCM581; }
        }

        /**
         * コンストラクタ
         */
        public CamCtrlHCM581() { }
    }
}
