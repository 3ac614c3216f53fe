/*
 * Turns values held in a PropCamera property bag into CGIText requests, each a CGI name plus a
 * combined parameter string, for the MPEG stream, audio, motion detection, SD memory, NTP, clock,
 * user and easy-setup settings. Each builder tests a property index against UploadTargetFlag, and
 * often IsSupportProperty as well, formats the value with CreateCGIParm and collects the strings
 * in a local list. Only when that list is non-empty does it join them with CombainCGIParms, name
 * the request with GetCgiName and append it to the caller's strCGITexts. A non-zero code from
 * CreateCGIParm is returned at once, before anything is appended, so a failing builder adds
 * nothing of its own while requests appended by earlier calls stay in the list.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Web;
using Lorvolin.Bus.AdminConsole.AcCommon;
using static Lorvolin.Bus.AdminConsole.AcCommon.SystemAdmin;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    public partial class CamCtrl : SACamControl
    {

        /// <summary>
        /// Builds the request for the first MPEG stream. Flag 39 gates everything, priority value
        /// 44 decides between frame rate and quality, and delivery type 47 decides between unicast
        /// and multicast port settings. Returns 0 or the first non-zero code from CreateCGIParm.
        /// </summary>
        protected virtual int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
			// o_val is a fixed true that every flag and support test compares against.
			bool o_val = true;
            int ret_val = 0;
            // The cast assumes a PropCamera; any other SADeviceProperty subtype makes it throw
            // InvalidCastException.
            PropCamera devProp = (PropCamera)deviceProperty;
            List<string> cgiTextList = new List<string>();
            string cgi_parm = null;

            //画像１の配信の有無
            if (false == devProp.UploadTargetFlag[39])
            {
                // When flag 39 is off the method returns 0 without touching strCGITexts, even if
                // later flags are set.
                return 0;
            }
            cgi_parm = null;
            // The transmit setting is always the first parameter, so every MPEG request built here
            // starts with it.
            ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmMpegTransmit, (int)devProp.GetValue(39), ref cgi_parm);
            if (0 != ret_val)
            {
                return ret_val;
            }
            cgiTextList.Add(cgi_parm);

            //画像１配信ＦＱＤＮが無に設定されている場合
            //画像1以外の設定値は無いので、処理を終了する。
            if (0 == (int)devProp.GetValue(39))
            {
                // A stored value of 0 at 39 ends the build with a request that carries only the
                // transmit parameter; bandwidth, resolution and the rest are never read.
                CGIText cgiText = new CGIText();
                cgiText.CGIName = this.GetCgiName(eCGIKinds.CamCgiMpeg2);
                cgiText.CGIParm = this.CombainCGIParms(cgiTextList);
                strCGITexts.Add(cgiText);
                return 0;
            }
            
            //帯域使用の上限設定
            if (o_val == devProp.UploadTargetFlag[42])
            {
                cgi_parm = null;
                ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmMpegBandwidth, (int)devProp.GetValue(42), ref cgi_parm);
                if (0 != ret_val)
                {
                    return ret_val;
                }
                cgiTextList.Add(cgi_parm);
            }

            //画像１の解像度
            if (o_val == devProp.UploadTargetFlag[41])
            {
                cgi_parm = null;
                ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmMpegResolution, (int)devProp.GetValue(41), ref cgi_parm);
                if (0 != ret_val)
                {
                    return ret_val;
                }
                cgiTextList.Add(cgi_parm);
            }

            //画像１の転送優先が対象かつ、利用可能なら
			if(o_val == devProp.UploadTargetFlag[44] && o_val == devProp.IsSupportProperty(44))
            {
                // Priority 44 is sent only when it is both flagged and supported, and the
                // frame-rate block below sits inside this one, so frame rate also needs 44 to pass
                // both checks.
                cgi_parm = null;
                ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmMpegTransmissionPriority, (int)devProp.GetValue(44), ref cgi_parm);
                if (0 != ret_val)
                {
                    return ret_val;
                }
                cgiTextList.Add(cgi_parm);

                //転送優先:1)手動?
                if (o_val == devProp.UploadTargetFlag[45] && o_val == devProp.IsSupportProperty(45))
                {
                    // Frame rate goes out only for priority value 1; for example, 44 = 0 with 45
                    // flagged and supported sends no frame rate.
                    int tmp = (int)devProp.GetValue(44);
                    if (1 == tmp)
                    {
                        //フレームレート
                        cgi_parm = null;
                        ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmMpegFrameRate, (int)devProp.GetValue(45), ref cgi_parm);
                        if (0 != ret_val)
                        {
                            return ret_val;
                        }
                        cgiTextList.Add(cgi_parm);
                    }
                }
            }

            //転送優先:2)画質優先?
			if ( o_val == devProp.UploadTargetFlag[43] && o_val == devProp.IsSupportProperty( 43 ) && o_val == devProp.IsSupportProperty( 44 ) )
            {
                // Quality needs 44 to be supported but not flagged, so the stored priority 0 can
                // enable quality even when the priority itself is not uploaded.
                int tmp = (int)devProp.GetValue(44);
                if (0 == tmp)
                {
                    //転送優先:2)画質優先
                    //画質
                    cgi_parm = null;
                    ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmMpegQuality, (int)devProp.GetValue(43), ref cgi_parm);
                    if (0 != ret_val)
                    {
                        return ret_val;
                    }
                    cgiTextList.Add(cgi_parm);
                }
            }

            //画像１のＩ／ＰＶｏｌが対象かつ、利用可能なら
			if(o_val == devProp.UploadTargetFlag[46] && o_val == devProp.IsSupportProperty(46))
            {
                cgi_parm = null;
                ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmMpegIvop, (int)devProp.GetValue(46), ref cgi_parm);
                if (0 != ret_val)
                {
                    return ret_val;
                }
                cgiTextList.Add(cgi_parm);
            }

            //画像１の配信形態が対象かつ、利用不可なら
			if(o_val == devProp.UploadTargetFlag[47] && false == devProp.IsSupportProperty(47))
            {
                // When 47 is flagged but unsupported, the request is closed with what has been
                // collected so far and all delivery settings are skipped.
                CGIText cgiText = new CGIText();
                cgiText.CGIName = this.GetCgiName(eCGIKinds.CamCgiMpeg2);
                cgiText.CGIParm = this.CombainCGIParms(cgiTextList);
                strCGITexts.Add(cgiText);
                return 0;
            }

            //画像１の配信形態
            int targetValue = (int)devProp.GetValue(47);
            // Reached when flag 47 is off, or on and supported; in both cases the stored delivery
            // type read just above is sent.
            cgi_parm = null;
            ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmMpegDeliveryType, targetValue, ref cgi_parm);
            if (0 != ret_val)
            {
                return ret_val;
            }
            cgiTextList.Add(cgi_parm);

            //配信形態:１）ユニキャストの場合
            if(1 == targetValue)
            {
                //画像１の通信ポート／ＨＴＴＰ対象かつ、利用可能なら
                if(o_val == devProp.UploadTargetFlag[48] && o_val == devProp.IsSupportProperty(48))
                {
                    // Unicast (value 1) adds the image port 48 and the port 49, each only if it is
                    // flagged and supported.
                    cgi_parm = null;
                    ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmMpegUnicastImagePort, (int)devProp.GetValue(48), ref cgi_parm);
                    if (0 != ret_val)
                    {
                        return ret_val;
                    }
                    cgiTextList.Add(cgi_parm);
                }

                //画像１の通信ポート／ＲＴＰ対象かつ、利用可能なら
                if (o_val == devProp.UploadTargetFlag[49] && o_val == devProp.IsSupportProperty(49))
                {
                    cgi_parm = null;
                    ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmMpegUnicastAudioPort, (int)devProp.GetValue(49), ref cgi_parm);
                    if (0 != ret_val)
                    {
                        return ret_val;
                    }
                    cgiTextList.Add(cgi_parm);
                }
            }
            //配信形態:２）マルチキャスト
            else if (2 == targetValue)
            { 
                //画像１のマルチキャスト／アドレス対象なら
                if(o_val == devProp.UploadTargetFlag[50])
                {
                    cgi_parm = null;
                    // Multicast (value 2) checks only the upload flags for 50 to 52, not support;
                    // the address goes through the IPAddress overload of CreateCGIParm. Any other
                    // delivery type adds nothing more.
                    ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmMpegMulticastAddr, (IPAddress)devProp.GetValue(50), ref cgi_parm);
                    if (0 != ret_val)
                    {
                        return ret_val;
                    }
                    cgiTextList.Add(cgi_parm);   
                }

                //画像１のマルチキャスト／ポート対象なら
                if (o_val == devProp.UploadTargetFlag[51])
                {
                   cgi_parm = null;
                    ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmMpegMulticastPort, (int)devProp.GetValue(51), ref cgi_parm);
                    if (0 != ret_val)
                    {
                        return ret_val;
                    }
                    cgiTextList.Add(cgi_parm);   
                }

                //画像１のマルチキャスト／ＴＴＬ閾値対象なら
                if (o_val == devProp.UploadTargetFlag[52])
                {
                    cgi_parm = null;
                    ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmMpegMulticastTtl, (int)devProp.GetValue(52), ref cgi_parm);
                    if (0 != ret_val)
                    {
                        return ret_val;
                    }
                    cgiTextList.Add(cgi_parm);   
                }
            }

            //cgiTextListの中にcgiが1つでもセットされていると
            //cgiを送信する処理は必須
            if(0 < cgiTextList.Count)
            {
                // By this point the list always holds at least the transmit parameter, so this
                // block always appends the MPEG request.
                CGIText cgiText = new CGIText();
                cgiText.CGIName = this.GetCgiName(eCGIKinds.CamCgiMpeg2);
                cgiText.CGIParm = this.CombainCGIParms(cgiTextList);
                strCGITexts.Add(cgiText);
            }

            return 0;
        }

        /// <summary>
        /// Builds the audio request from indices 55 to 58. Mode and bitrate need only their upload
        /// flag; sensitivity and interval also need support.
        /// </summary>
        protected virtual int CreateCgiTextAudio(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
			bool o_val = true;
            PropCamera devProp = (PropCamera)deviceProperty;
            string cgi_parm = null;

            if (!devProp.EnableVoice)
            {
                // With voice disabled it returns 6 before reading any audio value, so no audio
                // request is added.
                return 6;
            }

            // cgi_parm is set once here and is not reset between the parameters below, unlike in
            // the other builders.
            cgi_parm = string.Empty;
            List<string> cgiTextList = new List<string>();

            //音声モード
			if(o_val == devProp.UploadTargetFlag[55])
            {
                int ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmAudioMode, (int)devProp.GetValue(55), ref cgi_parm);
                if (0 != ret_val)
                {
                    return ret_val;
                }
                cgiTextList.Add(cgi_parm);
            }

            //ビットレート
			if(o_val == devProp.UploadTargetFlag[56])
            {
                int ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmAudioBitrate, (int)devProp.GetValue(56), ref cgi_parm);
                if (0 != ret_val)
                {
                    return ret_val;
                }
                cgiTextList.Add(cgi_parm);
            }

            //感度
			if(o_val == devProp.UploadTargetFlag[57] && o_val == devProp.IsSupportProperty(57))
            {
                int ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmAudioSens, (int)devProp.GetValue(57), ref cgi_parm);
                if (0 != ret_val)
                {
                    return ret_val;
                }
                cgiTextList.Add(cgi_parm);
            }

            //ビットレートのデータ転送間隔
			if(o_val == devProp.UploadTargetFlag[58] && o_val == devProp.IsSupportProperty(58))
            {
                int ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmAudioInterval, (int)devProp.GetValue(58), ref cgi_parm);
                if (0 != ret_val)
                {
                    return ret_val;
                }
                cgiTextList.Add(cgi_parm);
            }

            if(0 < cgiTextList.Count)
            {
                CGIText cgiText = new CGIText();
                cgiText.CGIName = this.GetCgiName(eCGIKinds.CamCgiAudio);
                cgiText.CGIParm = this.CombainCGIParms(cgiTextList);
                strCGITexts.Add(cgiText);
            }

            return 0;
        }

        /// <summary>
        /// Sends the motion-detection switch at 59; the support check uses the overload of
        /// IsSupportProperty that takes the model number.
        /// </summary>
        protected virtual int CreateCgiTextVmdAlarm(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
			bool o_val = true;
            PropCamera devProp = (PropCamera)deviceProperty;
            List<string> cgiTextList = new List<string>();

            //動体検知
            if (o_val == devProp.UploadTargetFlag[59] && o_val == devProp.IsSupportProperty(devProp.ModelNo, 59))
            {
                string cgi_parm = null;
                // The stored bool is mapped to 1 for true and 0 for false before formatting.
                int ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAlarm, (bool)devProp.GetValue(59) ? 1 : 0, ref cgi_parm);
                if (0 != ret_val)
                {
                    return ret_val;
                }
                cgiTextList.Add(cgi_parm);
            }

            if (0 < cgiTextList.Count)
            {
                CGIText cgiText = new CGIText();
                cgiText.CGIName = this.GetCgiName(eCGIKinds.CamCgiVmdAlarm);
                cgiText.CGIParm = this.CombainCGIParms(cgiTextList);
                strCGITexts.Add(cgiText);
            }

            return 0;
        }

        /// <summary>
        /// Returns 0 and appends nothing, so callers see success while no area request is produced.
        /// </summary>
        protected virtual int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
			// 枠表示の色変更は送信しない
			return 0;

        }

        /// <summary>
        /// Returns 2 when deviceProperty is null or not MOBILE, and 6 when index 64 is unflagged or
        /// unsupported for the model; otherwise it returns 0 after appending one request.
        /// </summary>
        protected virtual int CreateCgiTextVmdAddInfo(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            if (null != deviceProperty && eSaDeviceKinds.MOBILE == deviceProperty.DeviceType)
            {
                // vmd_addinfo
                PropCamera devProp = (PropCamera)deviceProperty;

                if (devProp.UploadTargetFlag[64] && devProp.IsSupportProperty(devProp.ModelNo, 64))
                {
                    List<string> cgiTextList = new List<string>();
                    string cgi_parm = null;
                    // The stored bool becomes 1 or 0, as in the motion-detection builder.
                    int ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAddInfo, (bool)devProp.GetValue(64) ? 1 : 0, ref cgi_parm);
                    if (0 != ret_val)
                    {
                        return ret_val;
                    }
                    cgiTextList.Add(cgi_parm);

                    // Always true here, because one parameter was just added.
                    if (0 < cgiTextList.Count)
                    {
                        CGIText cgiText = new CGIText();
                        cgiText.CGIName = this.GetCgiName(eCGIKinds.CamCgiVmdAddInfo);
                        cgiText.CGIParm = this.CombainCGIParms(cgiTextList);
                        strCGITexts.Add(cgiText);
                    }
                    return 0;
                }
                return 6;
            }
            return 2;
        }

        /// <summary>
        /// Runs only for a non-null MOBILE device and returns 2 otherwise. For a MOBILE device it
        /// returns 0 even when neither flag 4 nor flag 5 is set, in which case nothing is appended.
        /// </summary>
        protected virtual int CreateCgiTextSdMemory(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
			bool o_val = true;
            if (null != deviceProperty && eSaDeviceKinds.MOBILE == deviceProperty.DeviceType)
            {
                PropCamera devProp = (PropCamera)deviceProperty;
                List<string> cgiTextList = new List<string>();
                CGIText cgiText;

                //SDカードが対象なら
                if (o_val == devProp.UploadTargetFlag[4])
                {
                    string cgi_parm = null;
                    // The SD enable flag is stored as a bool and sent as 1 or 0.
                    int ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmSdMemEnable, (bool)devProp.GetValue(4) ? 1 : 0, ref cgi_parm);
                    if (0 != ret_val)
                    {
                        return ret_val;
                    }
                    cgiTextList.Add(cgi_parm);
                }

                //SDカード：SDリコーダ残量値（残量Ｎｏｔｉｃｅ）が対象なら
                if (o_val == devProp.UploadTargetFlag[5])
                {
                    string cgi_parm = null;
                    int ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmSdMemRemainNotice, (int)devProp.GetValue(5), ref cgi_parm);
                    if (0 != ret_val)
                    {
                        return ret_val;
                    }
                    cgiTextList.Add(cgi_parm);
                }

                if (0 < cgiTextList.Count)
                {
                    // sd_memのコマンド
                    cgiText = new CGIText();
                    // Whenever either SD parameter is present, two requests are appended, first
                    // the sd_mem settings and then the fixed reset.
                    cgiText.CGIName = this.GetCgiName(eCGIKinds.CamCgiSD);
                    cgiText.CGIParm = this.CombainCGIParms(cgiTextList);
                    strCGITexts.Add(cgiText);

                    // sd_memのイニシャルを行うコマンド
                    cgiText = new CGIText();
                    // The "initial" request with cmd=reset is built from literal text, not through
                    // GetCgiName, and sits right after the sd_mem request in list order.
                    cgiText.CGIName = string.Format("initial");
                    cgiText.CGIParm = string.Format("cmd=reset");
                    strCGITexts.Add(cgiText);
                }
                return 0;
            }
            return 2;
        }

        /// <summary>
        /// Builds the NTP request. Parameters are added in the order server address 13, polling 15,
        /// time zone 11, adjust time 12, port 14, not in index order, and that is their order in
        /// the combined string.
        /// </summary>
        protected virtual int CreateCgiTextDateNTP(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
			bool o_val = true;
            PropCamera devProp = (PropCamera)deviceProperty;
            string cgiParm = null;
            List<string> cgiTextList = new List<string>();

            //ＮＴＰサーバのアドレス
			if(o_val == devProp.UploadTargetFlag[13])
            {
                cgiParm = null;
                // The server address is held as a string, so it goes through the string overload
                // of CreateCGIParm.
                string hostName = (string)devProp.GetValue(13);
                int ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmDateNtpSvrAddr, hostName, ref cgiParm);
                if (0 != ret_val)
                {
                    return ret_val;
                }
                cgiTextList.Add(cgiParm);
            }

            //ＮＴＰのポーリング間隔
			if(o_val == devProp.UploadTargetFlag[15])
            {
                cgiParm = null;
                int ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmDateNtpPollingTime, (int)devProp.GetValue(15), ref cgiParm);
                if (0 != ret_val)
                {
                    return ret_val;
                }
                cgiTextList.Add(cgiParm);
            }

            //タイムゾーン
			if(o_val == devProp.UploadTargetFlag[11])
            {
                cgiParm = null;
                int ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmDateTimeZone, (int)devProp.GetValue(11), ref cgiParm);
                if (0 != ret_val)
                {
                    return ret_val;
                }
                cgiTextList.Add(cgiParm);
            }

            //時刻調整
			if(o_val == devProp.UploadTargetFlag[12])
            {
                cgiParm = null;
                int ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmDateAdjustTime, (int)devProp.GetValue(12), ref cgiParm);
                if (0 != ret_val)
                {
                    return ret_val;
                }
                cgiTextList.Add(cgiParm);
            }

            //ＮＴＰのポートNo
			if(o_val == devProp.UploadTargetFlag[14])
            {
                cgiParm = null;
                int ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmDateNtpPortNo, (int)devProp.GetValue(14), ref cgiParm);
                if (0 != ret_val)
                {
                    return ret_val;
                }
                cgiTextList.Add(cgiParm);
            }

            if(0 < cgiTextList.Count)
            {
                CGIText cgiText = new CGIText();
                cgiText.CGIName = this.GetCgiName(eCGIKinds.CamCgiNTP);
                cgiText.CGIParm = this.CombainCGIParms(cgiTextList);
                // Of the builders here, only this one sets CGIhttpMethod, to 1; the others leave
                // it at its default.
                cgiText.CGIhttpMethod = 1;
                strCGITexts.Add(cgiText);
            }

            return 0;
        }

        /// <summary>
        /// Builds the date request in the order time format 17, manual clock 10, date format 16.
        /// </summary>
        protected virtual int CreateCgiTextDateTime(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
			bool o_val = true;
            PropCamera devProp = (PropCamera)deviceProperty;
            string cgiParm = null;
            List<string> cgiTextList = new List<string>();

            //時刻表記形式
			if(o_val == devProp.UploadTargetFlag[17])
            {
                cgiParm = null;
                int ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmDateFmtTime, (int)devProp.GetValue(17), ref cgiParm);
                if (0 != ret_val)
                {
                    return ret_val;
                }
                cgiTextList.Add(cgiParm);
            }

            //カメラ時刻設定／時刻調整／手動
			if(o_val == devProp.UploadTargetFlag[10] && o_val == devProp.IsSupportProperty(10))
            {
                // The time is passed by ref through DeviceCtrl.SetTimeWait and written back with
                // SetValue, so the property keeps the exact time that goes into the request.
                DateTime dt = (DateTime)deviceProperty.GetValue(10);
                DeviceCtrl.SetTimeWait(ref dt);
                deviceProperty.SetValue(10, dt);
                // Built by hand rather than through CreateCGIParm, so this step has no error
                // return; fields are not zero-padded, for example hour 9 and minute 5 give
                // set_hour=9&set_min=5.
                cgiParm = string.Format("set_year={0}&set_month={1}&set_day={2}&set_hour={3}&set_min={4}&set_sec={5}&set_time=1",
                    dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);

                cgiTextList.Add(cgiParm);
            }

            //日時表記形式／年月日
			if(o_val == devProp.UploadTargetFlag[16])
            {
                cgiParm = null;
                int ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmDateFmtDate, (int)devProp.GetValue(16), ref cgiParm);
                if (0 != ret_val)
                {
                    return ret_val;
                }
                cgiTextList.Add(cgiParm);
            }

            if(0 < cgiTextList.Count)
            {
                CGIText cgiText = new CGIText();
                // Of the builders here, only this request sets CGIType, to 16.
                cgiText.CGIType = 16;
                cgiText.CGIName = this.GetCgiName(eCGIKinds.CamCgiDate);
                cgiText.CGIParm = this.CombainCGIParms(cgiTextList);
                strCGITexts.Add(cgiText);
            }

            return 0;
        }
        /// <summary>
        /// Sends the admin user name, the password, the same password again as the repassword
        /// field, and the access level, all taken from the RegistUserInformation stored at 74.
        /// </summary>
        protected virtual int CreateCgiTextUser(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
			bool o_val = true;
            List<string> cgiTextList = new List<string>();
            string cgiParm;

            PropCamera devProp = (PropCamera)deviceProperty;
            if (o_val == devProp.UploadTargetFlag[74])
            {
                RegistUserInformation userInfo = (RegistUserInformation)devProp.GetValue(74);

                // A null user record returns 0 with nothing appended, so the other three user
                // parameters are never built.
                if (null == userInfo)
                {
                    return 0;
                }
                cgiParm = null;
                int ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmUserAdminName, userInfo.UserName, ref cgiParm);
                if (0 != ret_val)
                {
                    return ret_val;
                }
                cgiTextList.Add(cgiParm);

                cgiParm = null;
                ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmUserAdminPassword, userInfo.Password, ref cgiParm);
                if (0 != ret_val)
                {
                    return ret_val;
                }
                cgiTextList.Add(cgiParm);

                cgiParm = null;
                // The repassword parameter reuses userInfo.Password, so both password fields
                // always carry the same value.
                ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmUserAdminRepassword, userInfo.Password, ref cgiParm);
                if (0 != ret_val)
                {
                    return ret_val;
                }
                cgiTextList.Add(cgiParm);

                cgiParm = null;
                // AccessLevel is handed to CreateCGIParm as it is stored, with no conversion here.
                ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmUserAccessLevel, userInfo.AccessLevel, ref cgiParm);
                if (0 != ret_val)
                {
                    return ret_val;
                }
                cgiTextList.Add(cgiParm);
            }

            if(0 < cgiTextList.Count)
            {
                CGIText cgiText = new CGIText();
                cgiText.CGIName = this.GetCgiName(eCGIKinds.CamCgiUser);
                cgiText.CGIParm = this.CombainCGIParms(cgiTextList);
                strCGITexts.Add(cgiText);
            }

            return 0;
        }

        /// <summary>
        /// Returns 6 when index 9 is unflagged or unsupported for the model, otherwise 0 after
        /// appending one request or the CreateCGIParm error code.
        /// </summary>
        protected virtual int CreateCgiTextBasicIpEasyValidTime(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {

            PropCamera devProp = (PropCamera)deviceProperty;

            //かんたん設定有効時間
            if (devProp.UploadTargetFlag[9] && devProp.IsSupportProperty(devProp.ModelNo, 9))
            {
                List<string> cgiTextList = new List<string>();
                string cgiParm = null;

                int ret_val = this.CreateCGIParm(CamCtrl.eCamParamKinds.CamParmBasicIpEasyValidTime, (int)devProp.GetValue(9), ref cgiParm);
                if (0 != ret_val)
                {
                    // On a formatting error the code is written to the debug output before it is
                    // returned, which is the only logging in these builders.
                    System.Diagnostics.Debug.WriteLine(string.Format("Err: Create the IPEasyValidTime param. ret:={0:d}", ret_val));
                    return ret_val;
                }
                cgiTextList.Add(cgiParm);

                // Always true here, because the single parameter was just added.
                if (0 < cgiTextList.Count)
                {
                    CGIText cgiText = new CGIText();
                    cgiText.CGIName = this.GetCgiName(eCGIKinds.CamCgiIpEasyValidTime);
                    cgiText.CGIParm = this.CombainCGIParms(cgiTextList);
                    strCGITexts.Add(cgiText);
                }
                return 0;
            }
            return 6;
        }
    }
}
