/*
 * Builds the ordered table of CGI request builders for one HCM37x camera, using CamCtrlHCMCommon
 * as the base. CreateUploadCgiSequence calls the base version. It then sets m_CgiCamGroupKindTable
 * to five groups, and each entry links a CGI kind and an error class to the method that writes its
 * request. CreateCgiTextJpeg is the Jpeg builder: it takes resolution and quality from the camera
 * properties when they are enabled and supported, and adds one CgiTopViewImage GET request to the
 * list passed in.
 */
using System;
using System.Collections.Generic;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    //-----------------------------------------------------------------
    /// <summary>
    /// 37x対応のカメラ制御クラス
    /// </summary>
    /// <remarks>1台に対する処理を実装</remarks>
    //-----------------------------------------------------------------

    public class CamCtrlHCM37x : CamCtrlHCMCommon
    {
        /// <summary>
        /// Model identifier for this class, read from DeviceCtrl.eUnitModelID.HCM37x as an int.
        /// </summary>
        public override int ModelNo { get { return (int)DeviceCtrl.eUnitModelID.HCM37x; } }

        //-----------------------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        //-----------------------------------------------------------------
        public CamCtrlHCM37x()
            : base()
        {
        }
	
        #region カメラからの設定と更新

        //-----------------------------------------------------------------
        /// <summary>
        /// カメラから情報を取得する時の引数作成
        /// </summary>
        //-----------------------------------------------------------------
        protected override void CreateUploadCgiSequence()
        {
            // The base version runs before the table is rebuilt. Because a new list is assigned
            // next, groups the base may have added to m_CgiCamGroupKindTable are dropped.
            base.CreateUploadCgiSequence();

            //機能別設定を返す集合
            m_CgiCamGroupKindTable = new List<CgiCamGroupKind>();

            //---タイトル取得手順---
            CgiCamInfo[] gciTTL
                = {
                      new CgiCamInfo(eCGIKinds.CamCgiTitle
                            , false
                            , DeviceCtrl.eErrClasses.ErrClsCgiTitle
                            , CreateCgiTextCameraTitle)
                    };
            // Insertion order fixes group order: Title, Jpeg, DateTime, Alarm, LineSpeed.
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(UploadGroupType.Title, gciTTL));

            //---Jpeg取得手順---
            CgiCamInfo[] gciJPEG
                = {
                      new CgiCamInfo(eCGIKinds.CamCgiJpeg 
                            , false
                            , DeviceCtrl.eErrClasses.ErrClsCgiJpeg 
                            , CreateCgiTextJpeg)
                    };
            // The Jpeg group uses CreateCgiTextJpeg as overridden in this class.
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(UploadGroupType.Jpeg, gciJPEG));

            //---日付と時刻取得手順---
            CgiCamInfo[] gciDATE
                = {
                      new CgiCamInfo(eCGIKinds.CamCgiNTP
                            , false
                            , DeviceCtrl.eErrClasses.ErrClsCgiNTP
                            , CreateCgiTextDateNTP)
                      , new CgiCamInfo(eCGIKinds.CamCgiDate
                            , false
                            , DeviceCtrl.eErrClasses.ErrClsCgiDate
                            , CreateCgiTextDateTime)
                    };
            // DateTime holds two entries, NTP then Date, and is the only group with more than one.
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(UploadGroupType.DateTime, gciDATE));

            //---画像変化警告取得手順---
            CgiCamInfo[] gciALARM
                = {
                      new CgiCamInfo(eCGIKinds.CamCgiVmdAlarm
                            , true
                            , DeviceCtrl.eErrClasses.ErrClsCgiVmdAlarm
                            , CreateCgiTextVmdAlarm)
                    };
            // Alarm is the first entry here created with true as the second CgiCamInfo argument;
            // Title, Jpeg and DateTime pass false.
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(UploadGroupType.Alarm, gciALARM));

            //---回線速度取得手順
            CgiCamInfo[] gciLINE
                = {
                      new CgiCamInfo(eCGIKinds.CamCgiLineSpeed
                            , true
                            , DeviceCtrl.eErrClasses.ErrClsCgiLineSpeed
                            , CreateCgiTextLineSpeed)
                    };

            // Adding LineSpeed completes the table with five groups and six entries.
            m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(UploadGroupType.LineSpeed, gciLINE));

            return;
        }       //CreateUploadCgiSequence

        //-----------------------------------------------------------------
        /// <summary>
        /// CGI情報生成(TopSingle)
        /// </summary>
        /// <param name="deviceProperty">カメラ固有設定格納構造体のコピー</param>
        /// <param name="strCGITexts">CGI情報取得用の文字列</param>
        //-----------------------------------------------------------------
        protected override int CreateCgiTextJpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Both flag checks compare against this constant true, which is the same as testing
            // each bool directly.
            bool bRc = true;
            List<string> strParams;
            AcDocument.PropCamera uiCam;

            //カメラプロパティに変換
            uiCam = (AcDocument.PropCamera)deviceProperty;
            strParams = new List<string>();

            // These strings are assigned only in their branches. The interval entry added just
            // below is unconditional, so at least one parameter always exists.
            string strSingleQuality, strSnapResolution;

            //撮影間隔
            strParams.Add(string.Format("TopSingleRefreshInterval=65535"));

            //解像度
            if ((uiCam.UploadTargetFlag[(int)AcAdmin.AcAdmin_UIWnd.WIDX_C_CAP_RESOLUTION] == bRc)
                && (uiCam.IsSupportProperty(uiCam.ModelNo, (int)AcDocument.EIdxCamera.eIdxCapResolution) == bRc))
            {
                // Resolution is added only when its upload flag is set and the model supports it;
                // the value is converted by ConvertDevicePropertyToDeviceValue with 12 as the
                // first argument.
                strSnapResolution = ConvertDevicePropertyToDeviceValue(12, (int)uiCam.GetValue((int)AcDocument.EIdxCamera.eIdxCapResolution));
                strParams.Add(string.Format("TopSingleResolution={0}", strSnapResolution));
            }

            //画質
            if ((uiCam.UploadTargetFlag[(int)AcAdmin.AcAdmin_UIWnd.WIDX_C_SINGLE_QUAL] == bRc)
                && (uiCam.IsSupportProperty(uiCam.ModelNo, (int)AcDocument.EIdxCamera.eIdxTopSingleQuality) == bRc))
            {
                // Quality has an independent gate, with its own flag and support check, and passes
                // 13 to the conversion, so it may be sent with or without resolution.
                strSingleQuality = ConvertDevicePropertyToDeviceValue(13, (int)uiCam.GetValue((int)AcDocument.EIdxCamera.eIdxTopSingleQuality));
                strParams.Add(string.Format("TopSingleQuality={0}", strSingleQuality));
            }

            // Count is at least one because of the interval entry, so a request is built on every
            // call.
            if (0 < strParams.Count)
            {
                // The fixed entries are inserted at indexes 0 to 3 ahead of the rest. With only
                // quality enabled, the result is Save, BannerUser, BannerImageUrl, BannerLinkUrl,
                // TopSingleRefreshInterval, TopSingleQuality, which is six entries.
                strParams.Insert(0, "Save=Save");
                strParams.Insert(1, "BannerUser=17");
                strParams.Insert(2, "BannerImageUrl=");
                strParams.Insert(3, "BannerLinkUrl=");

                CGIText pCGIText = new CGIText();
                pCGIText.CGIName = "CgiTopViewImage";
                // CombainCGIParms turns the ordered entries into the single parameter text stored
                // on the request.
                pCGIText.CGIParm = CombainCGIParms(strParams);
                pCGIText.CGIhttpMethod = (int)AcProtocol.AcProtocol_COMEx.eHtmlMethod.Get;
                // The request is appended, so requests other builders already put in the list are
                // kept.
                strCGITexts.Add(pCGIText);
            }

            // Always returns 0; nothing on this path signals failure.
            return (0);
        }       //CreateCgiTextJpeg

        //-----------------------------------------------------------------
        /// <summary>
        /// CGI情報生成(VmdAlarm)
        /// </summary>
        /// <param name="deviceProperty">カメラ固有設定格納構造体のコピー</param>
        /// <param name="strCGITexts">CGI情報取得用の文字列</param>
        //-----------------------------------------------------------------
        protected override int CreateCgiTextVmdAlarm(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            // Forwards unchanged to the base implementation, so the alarm request matches the base
            // class.
            return base.CreateCgiTextVmdAlarm(deviceProperty, ref strCGITexts);
        }       //CreateCgiTextVmdAlarm

        #endregion
    }           //CamCtrlHCM37x
}               //Lorvolin.Bus.AdminConsole.CameraControl
