using System;
using System.Collections.Generic;
using System.IO;
using Lorvolin.Bus.AdminConsole.CameraControl;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcCommon;

using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// カメラ制御クラス（HCM7xx版）
    /// </summary>
    public class CamCtrlHCM7xx : CamCtrlHCM5xx
    {
        #region プロパティ
        /// <summary>
        /// カメラモデル
        /// </summary>
        public override int ModelNo
        {
            get
            {
                return (int)SystemAdmin.ModelCamera.HCM7xx;
            }
        }

        #endregion

        #region メンバ関数

        /// <summary>
        /// CGIシーケンス群作成(カメラのアップロード用)
        /// </summary>
        protected override void CreateUploadCgiSequence()
        {
            base.CreateUploadCgiSequence();
            this.m_CgiCamGroupKindTable = new List<CgiCamGroupKind>();
            CgiCamInfo[] CgiCamInfos_Date = {
                new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiNTP,   false, eErrClasses.ErrClsCgiNTP,   CreateCgiTextDateNTP),
                new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiDate,  false, eErrClasses.ErrClsCgiDate,  CreateCgiTextDateTime),
                                                        };
            CgiCamInfo[] CgiCamInfos_Mpeg = {
                new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiMpegVideoEncodingFormat, true, true, eErrClasses.ErrClsCgiMpeg,  CreateCgiTextMpegVideoEncodingFormat),
                new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiMpeg,  true, true, eErrClasses.ErrClsCgiMpeg,  CreateCgiTextMpeg),
                new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiMpeg2, true, true, eErrClasses.ErrClsCgiMpeg2, CreateCgiTextMpeg2),
                                                        };
            CgiCamInfo[] CgiCamInfos_Jpeg = {
               new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiJpeg,   false, eErrClasses.ErrClsCgiJpeg, CreateCgiTextJpeg),
            };
            CgiCamInfo[] CgiCamInfos_Alm = {
                new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiAlm,        false, eErrClasses.ErrClsCgiAlm,        CreateCgiTextAlarm),
                new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiAlmNotice,  false, eErrClasses.ErrClsCgiAlmNotice,  CreateCgiTextAlarmNotice),
                                                           };

            CgiCamInfo[] CgiCamInfos_VmdAlarm = {
                new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiVmdAlarm,        true, eErrClasses.ErrClsCgiVmdAlarm,        CreateCgiTextVmdAlarm),
                                                           };

            CgiCamInfo[] CgiCamInfos_LineSpeed = {
                new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiLineSpeed,      true, eErrClasses.ErrClsCgiLineSpeed,      CreateCgiTextLineSpeed),
                                                           };

            CgiCamInfo[] CgiCamInfos_Title = { new CgiCamInfo(CamCtrl.eCGIKinds.CamCgiTitle, false, eErrClasses.ErrClsCgiTitle, CreateCgiTextCameraTitle) };
            this.m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(UploadGroupType.Title, CgiCamInfos_Title));
            this.m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(UploadGroupType.DateTime, CgiCamInfos_Date));
            this.m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(UploadGroupType.Mpeg, CgiCamInfos_Mpeg));
            this.m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(UploadGroupType.Jpeg, CgiCamInfos_Jpeg));
            this.m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(UploadGroupType.Alarm, CgiCamInfos_Alm));
            this.m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(UploadGroupType.Alarm, CgiCamInfos_VmdAlarm));
            this.m_CgiCamGroupKindTable.Add(new CgiCamGroupKind(UploadGroupType.LineSpeed, CgiCamInfos_LineSpeed));


        }


        /// <summary>
        /// 機種依存性のある値の設定値と実際の値の対応テーブル作成
        /// </summary>
        protected override void CreateDeviceValTableImgCmnMaxImageSize()
        {
            // SetCGI/ViewCGI/CommandCGI - MaxResolution (1=VGA,2=SXGA)
            Dictionary<int, object> ResolutionTbl = new Dictionary<int, object>();

            ResolutionTbl.Add((int)SystemAdmin.DevicePropData.ImgCmnMaxImageSizeDef.VGA, "640x480");
            ResolutionTbl.Add((int)SystemAdmin.DevicePropData.ImgCmnMaxImageSizeDef.SXGA, "1280x960");

            this.m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMaxResolution, ResolutionTbl);
        }


        /// <summary>
        /// 機種依存性のある値の設定値と実際の値の対応テーブル作成
        /// </summary>
        protected override void CreateDeviceValTableMpegResolution()
        {
            Dictionary<int, object> ResolutionTbl = new Dictionary<int, object>();

            ResolutionTbl.Add((int)SystemAdmin.DevicePropData.Resolution.XGA_192, "192");  // XGA以外なので、使われない
            ResolutionTbl.Add((int)SystemAdmin.DevicePropData.Resolution.QVGA, "320");
            ResolutionTbl.Add((int)SystemAdmin.DevicePropData.Resolution.VGA, "640");
            ResolutionTbl.Add((int)SystemAdmin.DevicePropData.Resolution.SXGA, "1280");

            this.m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegResolution, ResolutionTbl);

        }


        /// <summary>
        /// 機種依存性のある値の設定値と実際の値の対応テーブル作成
        /// </summary>
        protected override void CreateDeviceValTableMpegFramerate()
        {
            bool _Rtn = true;

            // SetCGI/ViewCGI/CommandCGI
            Dictionary<int, object> FrameRateTbl = new Dictionary<int, object>();

            FrameRateTbl.Add((int)SystemAdmin.DevicePropData.FrameRate.TwoScreenPerSecond, "5");   // （７）および（１５）-（２１）以外なので、使われない
            FrameRateTbl.Add((int)SystemAdmin.DevicePropData.FrameRate.FourScreenPerSecond, "10");   // （１５）-（２１）以外なので、使われない
            FrameRateTbl.Add((int)SystemAdmin.DevicePropData.FrameRate.FiveScreenPerSecond, "15");   // （１５）-（２１）以外なので、使われない
            FrameRateTbl.Add((int)SystemAdmin.DevicePropData.FrameRate.SevenScreenPerSecond, "30");
            if (_Rtn == this.m_DeviceValTable.ContainsKey((int)CamCtrl.eCamParamKinds.CamParmMpegFramerate))
            {
                this.m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmMpegFramerate] = FrameRateTbl;
            }
            else
            {
                this.m_DeviceValTable.Add((int)CamCtrl.eCamParamKinds.CamParmMpegFramerate, FrameRateTbl);
            }

        }


        /// <summary>
        /// 機種依存性のある値の設定値と実際の値の対応テーブル作成
        /// </summary>
        protected override void CreateDeviceValTableMpegBandwidth()
        {
            // SetCGI/ViewCGI
            Dictionary<int, object> BandwidthTbl = new Dictionary<int, object>();

            BandwidthTbl.Add((int)SystemAdmin.DevicePropData.ffMpeg.Kbps_64, "64");
            BandwidthTbl.Add((int)SystemAdmin.DevicePropData.ffMpeg.Kbps_128, "128");
            BandwidthTbl.Add((int)SystemAdmin.DevicePropData.ffMpeg.Kbps_256, "256");
            BandwidthTbl.Add((int)SystemAdmin.DevicePropData.ffMpeg.Kbps_384, "384");
            BandwidthTbl.Add((int)SystemAdmin.DevicePropData.ffMpeg.Kbps_512, "512");
            BandwidthTbl.Add((int)SystemAdmin.DevicePropData.ffMpeg.Kbps_768, "768");
            BandwidthTbl.Add((int)SystemAdmin.DevicePropData.ffMpeg.Kbps_1024, "1024");
            BandwidthTbl.Add((int)SystemAdmin.DevicePropData.ffMpeg.Kbps_1536, "1536");
            BandwidthTbl.Add((int)SystemAdmin.DevicePropData.ffMpeg.Kbps_2048, "2048");
            BandwidthTbl.Add((int)SystemAdmin.DevicePropData.ffMpeg.Kbps_3072, "3072");
            BandwidthTbl.Add((int)SystemAdmin.DevicePropData.ffMpeg.Kbps_4096, "4096");
            BandwidthTbl.Add((int)SystemAdmin.DevicePropData.ffMpeg.Kbps_4096Free, "F_4096");
            BandwidthTbl.Add((int)SystemAdmin.DevicePropData.ffMpeg.Kbps_FreeLimited, "F_unlimited");
            this.m_DeviceValTable[(int)CamCtrl.eCamParamKinds.CamParmMpegBandwidth] = BandwidthTbl;


        }


        /// <summary>
        /// 画像共通設定のCGIテキスト作成
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts"></param>
        /// <returns></returns>
        protected override int CreateCgiTextImageCommon(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            bool _Rtn = true;

            List<string> strCGIParamList;
            strCGIParamList = new List<string>();
            PropCamera deviceProp = (PropCamera)deviceProperty;

            // HCE480最大サイズは不定のためスキップ
            if ((deviceProperty.ModelNo != (int)SystemAdmin.ModelCamera.HCE480) &&
                (_Rtn == deviceProperty.UploadTargetFlag[(int)AcDocument.eCameraProperty.CmnMaxImageSize])
                && _Rtn == deviceProp.IsSupportProperty((int)AcDocument.eCameraProperty.CmnMaxImageSize))
            {
                strCGIParamList.Insert((int)InsertStrSetCGIParam1.SetFunc, "Func=VDelivery");
                strCGIParamList.Insert((int)InsertStrSetCGIParam2.SetKind, "Kind=1");

                strCGIParamList.Add(string.Format("MaxResolution={0}",
                    ConvertDevicePropertyToDeviceValue((int)CamCtrl.eCamParamKinds.CamParmMaxResolution,
                        (int)deviceProperty.GetValue((int)AcDocument.eCameraProperty.CmnMaxImageSize))));

            }

            if (0 < strCGIParamList.Count)
            {
                CGIText strCGIText = new CGIText();
                strCGIText.CGIName = "Set";
                strCGIText.CGIParm = this.CombainCGIParms(strCGIParamList);
                strCGIText.CGIhttpMethod = 0;
                strCGITexts.Add(strCGIText);

            }


            return 0;
        }

        /// <summary>
        /// JPEG設定のCGIテキスト作成
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts"></param>
        /// <returns></returns>
        protected override int CreateCgiTextJpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            bool _Rtn = true;

            PropCamera deviceProp = (PropCamera)deviceProperty;

            #region SetCGI(jpeg.cgi)
            if (_Rtn == deviceProperty.UploadTargetFlag[(int)AcDocument.eCameraProperty.JpgImageSize]
                && _Rtn == deviceProp.IsSupportProperty((int)deviceProp.ModelNo, (int)AcDocument.eCameraProperty.JpgImageSize))
            {

                // 画像サイズ（JPEG画像）
                string val = ConvertDevicePropertyToDeviceValue((int)CamCtrl.eCamParamKinds.CamParmSingleJpgResolution,
                        (int)deviceProperty.GetValue((int)AcDocument.eCameraProperty.JpgImageSize));

                // Marge CGI parameter to send command
                CGIText strCGIText = new CGIText();
                strCGIText.CGIName = "Set";
                strCGIText.CGIParm = string.Format("Func=SingleCamera&Kind=1&SingleInterval=65535&SingleResolution={0}", val);
                strCGIText.CGIhttpMethod = 0;
                strCGITexts.Add(strCGIText);
                // Marge CGI parameter END
            }

            #endregion


            #region SetCGI(jpeg2.cgi)

            if (_Rtn == deviceProperty.UploadTargetFlag[(int)AcDocument.eCameraProperty.JpgImageQuality]
                && _Rtn == deviceProp.IsSupportProperty((int)deviceProp.ModelNo, (int)AcDocument.eCameraProperty.JpgImageQuality))
            {
                #region (1)SetCGI
                //画質(圧縮率)（JPEG画像）
                string strCGIParmSet = null;
                int retCGIParamSet = CreateCGIParm(
                    CamCtrl.eCamParamKinds.CamParmJpegQuality,
                    (int)deviceProperty.GetValue((int)AcDocument.eCameraProperty.JpgImageQuality),
                    ref strCGIParmSet);

                if (DeviceCtrl.ErrSuccess != retCGIParamSet)
                {
                    return retCGIParamSet;

                }

                CGIText strCGIText1 = new CGIText();
                strCGIText1.CGIName = String.Concat("cgi-bin/", GetCgiName((int)CamCtrl.eCamParamJpegLoc.Jpeg));
                strCGIText1.CGIParm = strCGIParmSet;
                strCGIText1.CGIhttpMethod = 1;
                strCGITexts.Add(strCGIText1);
                #endregion
            }


            #endregion

            return DeviceCtrl.ErrSuccess;
        }

        /// <summary>
        /// MPEG配信形式（配信方法）のCGIテキスト作成
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts"></param>
        /// <returns></returns>
        protected override int CreateCgiTextMpegVideoEncodingFormat(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            bool _Rtn = true;
            List<string> strCGIParmList;

            // Prepare Group setting
            PropCamera deviceProp = (PropCamera)deviceProperty;
            strCGIParmList = new List<string>();

            //　欠）動画Stream（１）送出動作
            #region Stream(1) config for video stream on set CGI

            // HCE480最大サイズは不定のためスキップ
            if ((deviceProperty.ModelNo != (int)SystemAdmin.ModelCamera.HCE480) &&
                (_Rtn == deviceProperty.UploadTargetFlag[(int)AcDocument.eCameraProperty.CmnMaxImageSize])
                && _Rtn == deviceProp.IsSupportProperty((int)AcDocument.eCameraProperty.CmnMaxImageSize))
            {
                strCGIParmList.Add(string.Format("MaxResolution={0}",	// 動画最大解像度
                        ConvertDevicePropertyToDeviceValue((int)CamCtrl.eCamParamKinds.CamParmMaxResolution,
                                (int)deviceProperty.GetValue((int)AcDocument.eCameraProperty.CmnMaxImageSize))));

            }
            #endregion

            #region Stream(1) config for mpeg format on set CGI

            if (_Rtn == deviceProperty.UploadTargetFlag[(int)AcDocument.eCameraProperty.VCodec1]
                && _Rtn == deviceProp.IsSupportProperty((int)deviceProp.ModelNo, (int)AcDocument.eCameraProperty.VCodec1))
            {
                string StringVal;

                int VCodec1 = ((int)deviceProperty.GetValue((int)AcDocument.eCameraProperty.VCodec1));
                int streamSetting1 = (int)deviceProperty.GetValue((int)AcDocument.eCameraProperty.Stream1);
                int streamSetting2 = (int)deviceProperty.GetValue((int)AcDocument.eCameraProperty.Stream2);

                if ((streamSetting1 == (int)SystemAdmin.DevicePropData.Stream.Off)
                    && (streamSetting2 == (int)SystemAdmin.DevicePropData.Stream.Off))
                {
                    StringVal = "MJPEG";
                }
                else
                {
                    if (VCodec1 == (int)SystemAdmin.DevicePropData.ffMpegCodecKind.H264)
                    {
                        StringVal = "H.264";
                    }
                    else
                    {
                        StringVal = "MPEG-4";
                    }
                }

                strCGIParmList.Add(string.Format("Format={0}", StringVal));

            }
            #endregion


            if (0 < strCGIParmList.Count)
            {
                strCGIParmList.Insert((int)InsertStrSetCGIParam1.SetFunc, "Func=VDelivery");
                strCGIParmList.Insert((int)InsertStrSetCGIParam2.SetKind, "Kind=1");

                CGIText strCGIText = new CGIText();
                strCGIText.CGIName = "Set";
                strCGIText.CGIParm = CombainCGIParms(strCGIParmList);
                strCGIText.CGIhttpMethod = 0;
                strCGITexts.Add(strCGIText);
            }

            return 0;
        }

        /// <summary>
        /// MPEG設定のCGIテキスト作成
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts"></param>
        /// <returns></returns>
        protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            bool _Rtn = true;

            // Prepare Group setting
            PropCamera deviceProp = (PropCamera)deviceProperty;
            List<string> strCGIParmList;
            strCGIParmList = new List<string>();

            //　欠）動画Stream（１）送出動作
            #region Stream(1) config for video stream on set CGI

            #region MPEG Stream(1) setting
            int VCodec1 = (int)(deviceProperty.GetValue((int)AcDocument.eCameraProperty.VCodec1));

            if ((int)SystemAdmin.DevicePropData.ffMpegCodecKind.H264 == VCodec1)
            {
                ChangeToMpegH264CGI();
            }
            #endregion MPEG Stream(1) setting

            // Process Steam select
            int iStream1 = (int)deviceProperty.GetValue((int)AcDocument.eCameraProperty.Stream1);

            // First Stream set none
            if (0 == iStream1)
            {
                return 0;
            }

            if (_Rtn == deviceProperty.UploadTargetFlag[(int)AcDocument.eCameraProperty.Mpeg1Resolution]
                && _Rtn == deviceProp.IsSupportProperty((int)AcDocument.eCameraProperty.Mpeg1Resolution))
            {
                #region Mpeg(1) Resolution
                // 画像解像度（MPEG(1)動画）
                string strCGIParmSet = null;
                int retCGIParamSet = CreateCGIParm(
                    CamCtrl.eCamParamKinds.CamParmMpegResolution,
                    (int)deviceProperty.GetValue((int)AcDocument.eCameraProperty.Mpeg1Resolution),
                    ref strCGIParmSet);
                if (DeviceCtrl.ErrSuccess != retCGIParamSet)
                {
                    return retCGIParamSet;

                }
                strCGIParmList.Add(strCGIParmSet);
                #endregion Mpeg(1) Resolution
            }

            if (_Rtn == deviceProperty.UploadTargetFlag[(int)AcDocument.eCameraProperty.Mpeg1FrameRate]
                && _Rtn == deviceProp.IsSupportProperty((int)AcDocument.eCameraProperty.Mpeg1FrameRate))
            {

                // 上限フレームレート（MPEG(1)動画）
                string strCGIParmSet = ConvertDevicePropertyToDeviceValue(
                                        (int)CamCtrl.eCamParamKinds.CamParmMpegFramerate,
                                        (int)deviceProperty.GetValue((int)AcDocument.eCameraProperty.Mpeg1FrameRate));

                strCGIParmSet = string.Format("framerate={0}", strCGIParmSet);
                strCGIParmList.Add(strCGIParmSet);

            }

            if (_Rtn == deviceProperty.UploadTargetFlag[(int)AcDocument.eCameraProperty.Mpeg1Bandwidth]
                && _Rtn == deviceProp.IsSupportProperty((int)AcDocument.eCameraProperty.Mpeg1Bandwidth))
            {

                // ビットレート（MPEG(1)動画）
                string strCGIParmSet = null;
                int retCGIParamSet = CreateCGIParm(
                    CamCtrl.eCamParamKinds.CamParmMpegBandwidth,
                    (int)deviceProperty.GetValue((int)AcDocument.eCameraProperty.Mpeg1Bandwidth),
                    ref strCGIParmSet);
                if (DeviceCtrl.ErrSuccess != retCGIParamSet)
                {
                    return retCGIParamSet;

                }
                strCGIParmList.Add(strCGIParmSet);

            }

            if (_Rtn == deviceProperty.UploadTargetFlag[(int)AcDocument.eCameraProperty.Mpeg1DeliveryMultiAddress]
                && _Rtn == deviceProp.IsSupportProperty((int)AcDocument.eCameraProperty.Mpeg1DeliveryMultiAddress))
            {
                // MPEG(1)動画マルチキャストIPアドレス
                string strCGIParmSet = null;
                int retCGIParamSet = CreateCGIParm(
                                        CamCtrl.eCamParamKinds.CamParmMpegMulticastAddr,
                                        (System.Net.IPAddress)deviceProperty.GetValue((int)AcDocument.eCameraProperty.Mpeg1DeliveryMultiAddress),
                                        ref strCGIParmSet);
                if (DeviceCtrl.ErrSuccess != retCGIParamSet)
                {
                    return retCGIParamSet;

                }

                strCGIParmList.Add(strCGIParmSet);
            }

            if (_Rtn == deviceProperty.UploadTargetFlag[(int)AcDocument.eCameraProperty.Mpeg1DeliveryMultiPort]
                && _Rtn == deviceProp.IsSupportProperty((int)AcDocument.eCameraProperty.Mpeg1DeliveryMultiPort))
            {
                // MPEG(1)動画マルチキャストポート番号
                string strCGIParmSet = null;
                int retCGIParamSet = CreateCGIParm(
                    CamCtrl.eCamParamKinds.CamParmMpegMulticastPort,
                    (int)deviceProperty.GetValue((int)AcDocument.eCameraProperty.Mpeg1DeliveryMultiPort),
                    ref strCGIParmSet);
                if (DeviceCtrl.ErrSuccess != retCGIParamSet)
                {
                    return retCGIParamSet;

                }

                strCGIParmList.Add(strCGIParmSet);
            }

            if (0 < strCGIParmList.Count)
            {

                CGIText strCGIText = new CGIText();
                strCGIText.CGIName = String.Concat("cgi-bin/", GetCgiName((int)CamCtrl.eCamParamMpegLoc.Mpeg));
                strCGIText.CGIParm = CombainCGIParms(strCGIParmList);
                strCGIText.CGIhttpMethod = 1;
                strCGITexts.Add(strCGIText);

            }
            #endregion


            strCGIParmList.Clear();

            #region MPEG Stream(2) config for set CGI

            // RTSPポート番号
            if (_Rtn == deviceProperty.UploadTargetFlag[(int)AcDocument.eCameraProperty.RtspPortNo]
                && _Rtn == deviceProp.IsSupportProperty((int)deviceProp.ModelNo, (int)AcDocument.eCameraProperty.RtspPortNo))
            {
                strCGIParmList.Add(string.Format("RTSPPortNo={0}",
                        (int)deviceProperty.GetValue((int)AcDocument.eCameraProperty.RtspPortNo)));

            }

            if (0 < strCGIParmList.Count)
            {
                strCGIParmList.Insert((int)InsertStrSetCGIParam1.SetFunc, "Func=VDelivery");
                strCGIParmList.Insert((int)InsertStrSetCGIParam2.SetKind, "Kind=1");

                CGIText strCGIText = new CGIText();
                strCGIText.CGIName = "Set";
                strCGIText.CGIParm = CombainCGIParms(strCGIParmList);
                strCGIText.CGIhttpMethod = 0;
                strCGITexts.Add(strCGIText);
            }
            #endregion

            return 0;
        }

        /// <summary>
        /// MPEG2設定のCGIテキスト作成
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts"></param>
        /// <returns></returns>
        protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            bool _Rtn = true;

            // Prepare Group setting
            PropCamera deviceProp = (PropCamera)deviceProperty;
            List<string> strCGIParmList;
            strCGIParmList = new List<string>();


            // 欠）動画Stream（２）送出動作
            #region MPEG Stream(2) config for video stream on set CGI

            // Single stream will not process
            int MaxImageSize = (int)deviceProperty.GetValue((int)AcDocument.eCameraProperty.CmnMaxImageSize);
            if (MaxImageSize == (int)SystemAdmin.DevicePropData.ImgCmnMaxImageSizeDef.SXGA)
            {
#if DEBUG
                System.Diagnostics.Debug.WriteLine(
                   string.Format("MPEG Stream2 Skiped. Because, max resolution is 1280x960. Now 1 stream mode. Model:{0}",
                   ((SystemAdmin.ModelCamera)this.ModelNo).ToString()));
#endif
                return 0;
            }
            #region MPEG Stream(1) setting

            int VCodec1 = (int)deviceProperty.GetValue((int)AcDocument.eCameraProperty.VCodec1);

            if ((int)SystemAdmin.DevicePropData.ffMpegCodecKind.H264 == VCodec1)
            {
                ChangeToMpegH264CGI();
            }
            #endregion MPEG Stream(2) setting

            // 画像解像度（MPEG(2)動画）
            // Process Steam select
            int iStream2 = (int)deviceProperty.GetValue((int)AcDocument.eCameraProperty.Stream2);

            // Second Stream set none
            if (0 == iStream2)
            {
                return 0;
            }

            if (_Rtn == deviceProperty.UploadTargetFlag[(int)AcDocument.eCameraProperty.Mpeg2Resolution]
                && _Rtn == deviceProp.IsSupportProperty((int)AcDocument.eCameraProperty.Mpeg2Resolution))
            {
                #region Mpeg(2) Resolution
                // 画像解像度（MPEG(2)動画）
                string strCGIParmSet = null;
                int retCGIParamSet = CreateCGIParm(
                    CamCtrl.eCamParamKinds.CamParmMpegResolution,
                    (int)deviceProperty.GetValue((int)AcDocument.eCameraProperty.Mpeg2Resolution),
                    ref strCGIParmSet);
                if (DeviceCtrl.ErrSuccess != retCGIParamSet)
                {
                    return retCGIParamSet;

                }
                strCGIParmList.Add(strCGIParmSet);
                #endregion Mpeg(2) Resolution
            }

            // 上限フレームレート（MPEG(2)動画）
            if (_Rtn == deviceProperty.UploadTargetFlag[(int)AcDocument.eCameraProperty.Mpeg2FrameRate]
                && _Rtn == deviceProp.IsSupportProperty((int)AcDocument.eCameraProperty.Mpeg2FrameRate))
            {
                string strCGIParmSet;
                strCGIParmSet = ConvertDevicePropertyToDeviceValue((int)CamCtrl.eCamParamKinds.CamParmMpegFramerate,
                        (int)deviceProperty.GetValue((int)AcDocument.eCameraProperty.Mpeg2FrameRate));

                strCGIParmSet = string.Format("framerate={0}", strCGIParmSet);
                strCGIParmList.Add(strCGIParmSet);
            }

            if (_Rtn == deviceProperty.UploadTargetFlag[(int)AcDocument.eCameraProperty.Mpeg2Bandwidth]
                && _Rtn == deviceProp.IsSupportProperty((int)AcDocument.eCameraProperty.Mpeg2Bandwidth))
            {

                // ビットレート（MPEG(2)動画）
                string strCGIParmSet = null;
                int retCGIParamSet = CreateCGIParm(
                    CamCtrl.eCamParamKinds.CamParmMpegBandwidth,
                    (int)deviceProperty.GetValue((int)AcDocument.eCameraProperty.Mpeg2Bandwidth),
                    ref strCGIParmSet);
                if (DeviceCtrl.ErrSuccess != retCGIParamSet)
                {
                    return retCGIParamSet;

                }
                strCGIParmList.Add(strCGIParmSet);
            }

            // MPEG(2)動画マルチキャストIPアドレス
            if (_Rtn == deviceProperty.UploadTargetFlag[(int)AcDocument.eCameraProperty.Mpeg2DeliveryMultiAddress]
                && _Rtn == deviceProp.IsSupportProperty((int)AcDocument.eCameraProperty.Mpeg2DeliveryMultiAddress))
            {
                string strCGIParmSet = null;
                int retCGIParamSet = CreateCGIParm(
                                        CamCtrl.eCamParamKinds.CamParmMpegMulticastAddr,
                                        (System.Net.IPAddress)deviceProperty.GetValue((int)AcDocument.eCameraProperty.Mpeg2DeliveryMultiAddress),
                                        ref strCGIParmSet);
                if (DeviceCtrl.ErrSuccess != retCGIParamSet)
                {
                    return retCGIParamSet;

                }
                strCGIParmList.Add(strCGIParmSet);
            }

            // MPEG(2)動画マルチキャストポート番号
            if (_Rtn == deviceProperty.UploadTargetFlag[(int)AcDocument.eCameraProperty.Mpeg2DeliveryMultiPort]
                && _Rtn == deviceProp.IsSupportProperty((int)AcDocument.eCameraProperty.Mpeg2DeliveryMultiPort))
            {
                string strCGIParmSet = null;
                int retCGIParamSet = CreateCGIParm(
                    CamCtrl.eCamParamKinds.CamParmMpegMulticastPort,
                    (int)deviceProperty.GetValue((int)AcDocument.eCameraProperty.Mpeg2DeliveryMultiPort),
                    ref strCGIParmSet);
                if (DeviceCtrl.ErrSuccess != retCGIParamSet)
                {
                    return retCGIParamSet;

                }
                strCGIParmList.Add(strCGIParmSet);
            }

            if (0 < strCGIParmList.Count)
            {
                CGIText strCGIText = new CGIText();
                strCGIText.CGIName = String.Concat("cgi-bin/", GetCgiName((int)CamCtrl.eCamParamMpegLoc.MpegSub));
                strCGIText.CGIParm = CombainCGIParms(strCGIParmList);
                strCGIText.CGIhttpMethod = 1;
                strCGITexts.Add(strCGIText);

            }

            #endregion

            return 0;
        }




        /// <summary>
        /// アラーム転送先設定のCGIテキスト作成
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts"></param>
        /// <returns></returns>
        protected override int CreateCgiTextAlarmNotice(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            bool _Rtn = true;

            int index;
            int retCGIParamSet;
            string strCGIParmSet = null;

            PropCamera deviceProp = (PropCamera)deviceProperty;
            if (!deviceProperty.UploadTargetFlag[(int)AcDocument.eCameraProperty.AlarmNotice])
            {
                return DeviceCtrl.ErrSuccess;
            }
            if (!deviceProp.IsSupportProperty(deviceProperty.ModelNo, (int)AcDocument.eCameraProperty.AlarmNotice))
            {
                // カメラ機種がサポートしていないのであれば何もしない
                return DeviceCtrl.ErrIllegalModel;
            }
            strCGIParmSet = string.Empty;

            List<string> strCGIParamList;
            strCGIParamList = new List<string>();

            // 写真サーバの数を取得する。今は１なのでループ範囲は１
            int ItemCount;
            ItemCount = deviceProp.GetMaximumPropertyItemCount((int)AcDocument.eCameraProperty.AlarmNoticeComputer);
            for (index = 0; index < ItemCount; index++)
            {
                // EnableAlarm
                AlarmNoticeInformation val1 = (AlarmNoticeInformation)deviceProperty.GetValue((int)AcDocument.eCameraProperty.AlarmNoticeComputer, index);
                int val;
                if (_Rtn == val1.EnableAlarm)
                {
                    val = val1.IPAddress;
                }
                else
                {
                    val = 0;
                }

                retCGIParamSet = CreateCGIParm(
                    CamCtrl.eCamParamKinds.CamParmAlmNoticeAddr,
                    DeviceCtrl.eValueKinds.eValIPv4,
                    (index + 1),
                    val,
                    ref strCGIParmSet);

                if (DeviceCtrl.ErrSuccess != retCGIParamSet)
                {
                    return retCGIParamSet;
                }

                strCGIParmSet = strCGIParmSet.Replace("0.0.0.0", "");
                strCGIParamList.Add(strCGIParmSet);


                retCGIParamSet = CreateCGIParm(
                    CamCtrl.eCamParamKinds.CamParmAlmNoticeEnable,
                    DeviceCtrl.eValueKinds.eValNumeric,
                    (index + 1),
                    val1.EnableAlarm ? 1 : 0,
                    ref strCGIParmSet);

                if (DeviceCtrl.ErrSuccess != retCGIParamSet)
                {
                    return retCGIParamSet;
                }
                strCGIParamList.Add(strCGIParmSet);

            }

            if (0 < strCGIParamList.Count)
            {
                CGIText strCGIText = new CGIText();
                strCGIText.CGIName = String.Concat("cgi-bin/", GetCgiName((int)CamCtrl.eCamParamAlmLoc.AlmNoticeSetting));
                strCGIText.CGIParm = CombainCGIParms(strCGIParamList);
                strCGIText.CGIhttpMethod = 1;
                strCGITexts.Add(strCGIText);

            }

            return 0;
        }

        /// <summary>
        /// カメラモーションの転送先設定のCGIテキスト作成
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <param name="strCGITexts"></param>
        /// <returns></returns>
        protected override int CreateCgiTextVmdAlarm(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            return base.CreateCgiTextVmdAlarm(deviceProperty, ref strCGITexts);
        }
        #endregion

        #region プライベートメソッド
        /// <summary>
        /// CGI設定を修正
        /// </summary>
        private void ChangeToMpegH264CGI()
        {

            this.m_CgiNameTable[(int)CamCtrl.eCamParamMpegLoc.Mpeg] = "set_h264";
            this.m_CgiNameTable[(int)CamCtrl.eCamParamMpegLoc.MpegSub] = "set_h264_2";

            this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode2] = "h264_rtsp_mode2={0}";
            this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
            this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegQuality] = "h264_quality={0}";
            this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegTransmit] = "h264_transmit={0}";
            this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegResolution] = "h264_resolution={0}";
            this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegBandwidth] = "h264_bandwidth={0}";
            this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegIvop] = "h264_Ivop={0}";
            this.m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
        }

        #endregion




    }

    /// <summary>
    ///  from HMC701-7xx 
    /// </summary>
    public class CamCtrlHCM701 : CamCtrlHCM7xx  // 087
    {
        /// <summary>
        /// モデル
        /// </summary>
        public override int ModelNo
        {
            get { return (int)SystemAdmin.ModelCamera.HCE480; }
        }
    }

    /// <summary>
    ///  from HMC705-7xx 
    /// </summary>
    public class CamCtrlHCM705 : CamCtrlHCM7xx	// 088
    {
        /// <summary>
        /// モデル
        /// </summary>
        public override int ModelNo
        {
            get { return (int)SystemAdmin.ModelCamera.HCM7xxAvc; }
        }
    }

    /// <summary>
    ///  HCM715-7xx 
    /// </summary>
    public class CamCtrlHCM715 : CamCtrlHCM7xx	// 085
    {
        /// <summary>
        /// モデル
        /// </summary>
        public override int ModelNo
        {
            get { return (int)SystemAdmin.ModelCamera.HCM7xx2Mp; }
        }
    }

    /// <summary>
    ///  HCM735-7xx 
    /// </summary>
    public class CamCtrlHCM735 : CamCtrlHCM7xx	// 086
    {
        /// <summary>
        /// モデル
        /// </summary>
        public override int ModelNo
        {
            get { return (int)SystemAdmin.ModelCamera.HCM7xx2MpAvc; }
        }
    }

    /// <summary>
    /// カメラ制御クラス（MK2版）
    /// </summary>
    public class CamCtrlHCE481 : CamCtrlHCM5xx
    {
        #region プロパティ
        /// <summary>
        /// カメラモデル
        /// </summary>
        public override int ModelNo
        {
            get
            {
                return (int)SystemAdmin.ModelCamera.HCE481;
            }
        }


        #endregion
    }


}
