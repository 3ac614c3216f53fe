/*
 * Builds CGI request texts for a camera's alarm mode, alarm notice list, camera title, JPEG, RTSP
 * and MPEG image settings. Each method casts the device property to PropCamera and checks
 * UploadTargetFlag for each property, and in many places IsSupportProperty for the model. It
 * formats each value with CreateCGIParm and gathers the results in a local list. Only after every
 * parameter of a group formats without error does it join them with CombainCGIParms into one
 * CGIText, named by GetCgiName, and append it to the caller's list. A nonzero CreateCGIParm result
 * is returned at once, so a failing method adds nothing to that list. A return of 0 also covers
 * the case where nothing was marked and nothing was added.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Net;		//IPAddress

using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	//========================================
	public partial class CamCtrl : SACamControl
	{
		//----------------------------------
		//CGIテキスト生成関連メソッド（カメラ個別CGI）
		//----------------------------------

		//----------------------------------
		//CGIテキストを生成(アラームモード設定)
		protected virtual int CreateCgiTextAlarm(SADeviceProperty deviceProperty, ref List<Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText> strCGITexts)
		{
            // A constant true, so every "domain ==" test below is a plain true test on an upload
            // flag or a support check.
            const bool domain = true;
			int parm = 0;
			PropCamera device = (PropCamera)deviceProperty;
			string addParm = null;
			List<string> tmpCgiParms = new List<string>();
			Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText textData;

			// addParm is reused as the ref output of each CreateCGIParm call; each successful
			// call's text is copied into tmpCgiParms before the next call.
			addParm = string.Empty;

			//■スキャンモード移動（アラームモード）モード（変数取得CGIで取得した値）[68]
			if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_AlarmMode])
			{
				// The stored value is unboxed as bool, so this property must hold a bool or the
				// cast throws; true is sent as 1 and false as 0.
				parm = CreateCGIParm(eCamParamKinds.CamParmAlmEnable,
									(bool)device.GetValue((int)CamUploadType.CamProp_AlarmMode) ? 1 : 0,
									ref addParm);
				// A nonzero code from CreateCGIParm is passed straight up, and parameters already
				// gathered are dropped because nothing has been added to strCGITexts yet.
				if (0 != parm)
				{
					return parm;
				}
				tmpCgiParms.Add(addParm);
			}
			//■アラーム動作時のスキャンモード移動位置（変数取得CGIで取得した値）[69]
			if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_AlarmMode_ScanIndex])
			{
				parm = CreateCGIParm(eCamParamKinds.CamParmAlmPortNo,
										(int)device.GetValue((int)CamUploadType.CamProp_AlarmMode_ScanIndex),
										ref addParm);
				if (0 != parm)
				{
					return parm;
				}
				tmpCgiParms.Add(addParm);
			}
			//■アラーム動作時の画像送信バスとの疎通確認のリトライ回数（変数取得CGIで取得した値）[70]
			if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_AlarmMode_RetryCount])
			{
				parm = CreateCGIParm(eCamParamKinds.CamParmAlmRetry,
										(int)device.GetValue((int)CamUploadType.CamProp_AlarmMode_RetryCount),
										ref addParm);
				if (0 != parm)
				{
					return parm;
				}
				tmpCgiParms.Add(addParm);
            }
			
			// Any subset of the three alarm parameters may be marked, and all marked ones go into
			// a single CGI text; with none marked, nothing is added and 0 is still returned.
			if (0 < tmpCgiParms.Count)
			{
				textData = new Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText();
				textData.CGIName = GetCgiName(CameraCgiInfoIndex.CamCgi_Alarm);
				textData.CGIParm = CombainCGIParms(tmpCgiParms);
				// This is the only CGI text in this file that sets CGIhttpMethod explicitly; the
				// others keep whatever a new CGIText holds.
				textData.CGIhttpMethod = (int)CameraCgiInfo.CgiHttpMethod.POST;
				strCGITexts.Add(textData);
			}
			return 0;
		}

		//----------------------------------
		//CGIテキストを生成(アラームメール通知設定)
		protected virtual int CreateCgiTextAlarmNotice(SADeviceProperty deviceProperty, ref List<Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText> strCGITexts)
		{
            const bool domain = true;
			int cntI, parm, resultParm1, resultParm2, resultParm3;
			string addParm = null;
			List<string> tmpCgiParms = new List<string>();
			PropCamera device = (PropCamera)deviceProperty;
			AlarmNoticeInformation anInfo;
			Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText textData;

			//アラームモードがfalse（無効）の場合は下位コマンド全てを非送信とする。
			if (false == device.UploadTargetFlag[(int)CamUploadType.CamProp_AlarmMode])
			{
				return 0;
			}

			addParm = string.Empty;
			
			//最大件数を満たさない場合は未設定としてこのメソッド側で補完する
			//直前に行われているプロパティアップロードは要素数0の可能性がある
			int tmpCnt = device.GetMaximumPropertyItemCount((int)CamUploadType.CamProp_AlarmMode_NoticeTable);
			if (0 < tmpCnt)
			{
				// cntI is 1-based for CreateCGIParm's entry number, while GetValue uses the
				// 0-based cntI - 1. For a maximum of 4, entries 1..4 are read from slots 0..3 and
				// produce 12 parameters, three per entry.
				for (cntI = 1; cntI <= tmpCnt; cntI++)
				{
					anInfo = (AlarmNoticeInformation)device.GetValue((int)CamUploadType.CamProp_AlarmMode_NoticeTable, cntI - 1);

					//■アラームメール通知リスト.IPアドレス（変数取得CGIで取得した値）[71]
					int tmpIpAddress;
					// Only an entry with EnableAlarm set sends its stored address; any other entry
					// is sent with address 0.
					if (domain == anInfo.EnableAlarm)
					{
						tmpIpAddress = anInfo.IPAddress;
					}
					else
					{
						//未登録=0x00000000固定でCGIテキストを生成する
						tmpIpAddress = 0x00000000;
					}
                    // This overload takes a value kind and an entry number; the address is passed
                    // as an int and formatted as IPv4.
                    resultParm1 = CreateCGIParm(eCamParamKinds.CamParmAlmNoticeAddr, DeviceCtrl.eValueKinds.eValIPv4, cntI, tmpIpAddress, ref addParm);
					if (0 != resultParm1)
					{
						return resultParm1;
					}
					//IPアドレス空の場合は不正となるためIPアドレスのみ、空とする
					addParm = addParm.Replace("0.0.0.0", "");
					tmpCgiParms.Add(addParm);

					//■アラームメール通知リスト.アラームメール通知機能（変数取得CGIで取得した値）[72]
					resultParm2 = CreateCGIParm(eCamParamKinds.CamParmAlmNoticeEnable, DeviceCtrl.eValueKinds.eValNumeric, cntI, (anInfo.EnableAlarm) ? 1 : 0, ref addParm);
					if (0 != resultParm2)
					{
						return resultParm2;
					}
					tmpCgiParms.Add(addParm);

					//■アラームメール通知リスト.異常監視メール通知機能（変数取得CGIで取得した値）[73]
					resultParm3 = CreateCGIParm(eCamParamKinds.CamParmAlmNoticeSelfEnable, DeviceCtrl.eValueKinds.eValNumeric, cntI, (anInfo.EnableDiagnosis) ? 1 : 0, ref addParm);
					if (0 != resultParm3)
					{
						return resultParm3;
					}
					tmpCgiParms.Add(addParm);
				}
			}

			// This list is empty only when the maximum count is 0 or below. In that case no notice
			// text is added.
			if (0 < tmpCgiParms.Count)
			{
				textData = new Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText();
				textData.CGIName = GetCgiName(CameraCgiInfoIndex.CamCgi_AlarmNotice);
				textData.CGIParm = CombainCGIParms(tmpCgiParms);
				strCGITexts.Add(textData);
			}
			return 0;
		}

		//----------------------------------
		//CGIテキストを生成(カメラタイトル)
		protected virtual int CreateCgiTextCameraTitle(SADeviceProperty deviceProperty, ref List<Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText> strCGITexts)
		{
            const bool domain = true;
			PropCamera device = (PropCamera)deviceProperty;
			Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText textData;
			int ret;

			// The title is a single parameter, so its formatted text becomes CGIParm directly
			// without CombainCGIParms.
			if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_CamTitle])
			{
				string addParm = null;
				// The value is cast to string, so this property must hold a string or null.
				ret = CreateCGIParm(eCamParamKinds.CamParmCamTitle, (string)device.GetValue((int)CamUploadType.CamProp_CamTitle), ref addParm);
				if (0 != ret)
				{
					return ret;
				}

				textData = new Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText();
				textData.CGIName = GetCgiName(CameraCgiInfoIndex.CamCgi_CamTitle);
				textData.CGIParm = addParm;
				strCGITexts.Add(textData);
			}
			return 0;
		}

		//----------------------------------
		//CGIテキストを生成(カメラHD画像共通設定取得)
		protected virtual int CreateCgiTextImageCommon(SADeviceProperty deviceProperty, ref List<Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText> strCGITexts)
        {
            //未実装
            return DeviceCtrl.MakeDllRetCode(
                (int)DeviceCtrl.Module.AcRecCamCtrl,
                (int)AcRecCamCtrl.RetCode.NotImplement);
		}

      
		//----------------------------------
		//CGIテキストを生成(カメラ画像設定JPEG(ネットワーク))
		protected virtual int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty, ref List<Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText> strCGITexts)
		{
			PropCamera device = (PropCamera)deviceProperty;
			Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText textData;

			// The upload flag is checked before model support, so an unsupported model returns
			// CAM_SETERR_ILLEGAL_ONMODEL only when this property is actually marked for upload.
			if (false == device.UploadTargetFlag[(int)CamUploadType.CamProp_JpegImageMode])
			{
				return 0;
			}

			//■モデル判定
			if (false == device.IsSupportProperty(device.ModelNo,
				(int)CamUploadType.CamProp_JpegImageMode))
			{
				//非対応モデルならreturnコードは特殊なコード（CAM_SETERR_ILLEGAL_ONMODEL）
				return (int)DeviceCtrl.eCamRetValue.CAM_SETERR_ILLEGAL_ONMODEL;
			}

			int parm;
			string addParm = null;

			//■JPEG撮像（変数取得CGIで取得した値）[21]
			parm = CreateCGIParm(eCamParamKinds.CamParmJpegImageCaptureMode,
									(int)device.GetValue((int)CamUploadType.CamProp_JpegImageMode),
									ref addParm);
			if (0 != parm)
			{
				return parm;
			}

			textData = new Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText();
			// Like the title, this is a one-parameter CGI text and uses the formatted text as is.
			textData.CGIName = GetCgiName(CameraCgiInfoIndex.CamCgi_ImageCaptureModeJpegSS_1414);
			textData.CGIParm = addParm;
			strCGITexts.Add(textData);

			return 0;
		}

		//----------------------------------
		//CGIテキストを生成(カメラ画像設定JPEG)
		protected virtual int CreateCgiTextJpeg(SADeviceProperty deviceProperty, ref List<Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText> strCGITexts)
		{
            const bool domain = true;
			PropCamera device = (PropCamera)deviceProperty;
			string addParm = null;
			List<string> tmpCgiParms = new List<string>();
			Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText textData;

			//■画像送出間隔[18]
			if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_JpegInterval])
			{
				// addParm is cleared before each call here, so each call starts from null rather
				// than from the previous parameter's text.
				addParm = null;
				int parm = CreateCGIParm(eCamParamKinds.CamParmJpegInterval,
										(int)device.GetValue((int)CamUploadType.CamProp_JpegInterval),
										ref addParm);
				if (0 != parm)
				{
					return parm;
				}
				tmpCgiParms.Add(addParm);
			}
			//■解像度[19]
			if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_JpegResolution])
			{
				addParm = null;
                int parm = CreateCGIParm(eCamParamKinds.CamParmJpegResolution,
                                       (int)device.GetValue((int)CamUploadType.CamProp_JpegResolution),
                                       ref addParm);
				if (0 != parm)
				{
					return parm;
				}
				tmpCgiParms.Add(addParm);
			}
			//■画質[20]
			if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_JpegQuality])
			{
				addParm = null;
				int parm = CreateCGIParm(eCamParamKinds.CamParmJpegQuality,
										(int)device.GetValue((int)CamUploadType.CamProp_JpegQuality),
										ref addParm);
				if (0 != parm)
				{
					return parm;
				}
				tmpCgiParms.Add(addParm);
			}

			// Interval, resolution and quality are independent; any marked subset goes into one
			// CGI text in that fixed order.
			if (0 < tmpCgiParms.Count)
			{
				textData = new Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText();
				textData.CGIName = GetCgiName(CameraCgiInfoIndex.CamCgi_ImageCaptureModeJpeg);
				textData.CGIParm = CombainCGIParms(tmpCgiParms);
				strCGITexts.Add(textData);
			}
			return 0;
		}

		//----------------------------------
		//プロファイル制限なし
		//CGIテキストを生成(カメラ動画像通信設定RTSP)
		protected virtual int CreateCgiTextMpegRtsp(SADeviceProperty deviceProperty, ref List<Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText> strCGITexts)
		{
            const bool domain = true;
			PropCamera device = (PropCamera)deviceProperty;

			// Unlike the JPEG capture mode method, the model check comes before any upload flag.
			// On a model without unicast RTSP support, this method returns
			// CAM_SETERR_ILLEGAL_ONMODEL even when nothing is marked.
			if (false == device.IsSupportProperty(device.ModelNo,
				(int)CamUploadType.CamProp_Rtsp_UnicastVideoSend))
			{
				//非対応モデルならreturnコードは特殊なコード（CAM_SETERR_ILLEGAL_ONMODEL）
				return (int)DeviceCtrl.eCamRetValue.CAM_SETERR_ILLEGAL_ONMODEL;
			}

			List<string> tmpCgiParms;
			string addParm;
			Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText textData;
          	
			// This becomes true when a marked unicast or multicast send value equals 1. Only then
			// is the port parameter added below.
			bool isDoneTmpCgiParm = false;
			addParm = null;

			tmpCgiParms = new List<string>();

			// The unicast mode needs no further support test here because the check above already
			// returned for unsupported models.
			if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_Rtsp_UnicastVideoSend])
			{
				int parm = CreateCGIParm(eCamParamKinds.CamParmMpegRtspMode,
										(int)device.GetValue((int)CamUploadType.CamProp_Rtsp_UnicastVideoSend),
										ref addParm);
				if (0 != parm)
				{
					return parm;
				}
				tmpCgiParms.Add(addParm);

				if (1 == (int)device.GetValue((int)CamUploadType.CamProp_Rtsp_UnicastVideoSend))
				{
					isDoneTmpCgiParm = true;
				}
            }
            // Multicast needs its own model support as well as its upload flag; on models without
            // it, the multicast value is skipped silently rather than reported.
            if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_Rtsp_MulticastVideoSend]
                && domain == device.IsSupportProperty(device.ModelNo, (int)CamUploadType.CamProp_Rtsp_MulticastVideoSend))
            {
				int parm2 = CreateCGIParm(eCamParamKinds.CamParmMpegRtspMode2,
									   (int)device.GetValue((int)CamUploadType.CamProp_Rtsp_MulticastVideoSend),
									   ref addParm);
                if (0 != parm2)
                {
                    return parm2;
                }
                tmpCgiParms.Add(addParm);

				if (1 == (int)device.GetValue((int)CamUploadType.CamProp_Rtsp_MulticastVideoSend))
				{
					isDoneTmpCgiParm = true;
				}
            }

            // The port is added whenever a send mode of 1 was marked and the port is supported;
            // the port's own upload flag is not consulted. For example, unicast marked with value
            // 1 gives mode plus port, while unicast marked with 0 and multicast unmarked gives the
            // mode alone.
            if ((domain == isDoneTmpCgiParm)
				&& domain == device.IsSupportProperty(device.ModelNo, (int)CamUploadType.CamProp_Rtsp_UnicastPortNo))
			{
				addParm = null;
				int parm3 = CreateCGIParm(eCamParamKinds.CamParmMpegRtspPort,
										(int)device.GetValue((int)CamUploadType.CamProp_Rtsp_UnicastPortNo),
										ref addParm);
				if (0 != parm3)
				{
					return parm3;
				}
				tmpCgiParms.Add(addParm);
			}

            
            if (0 < tmpCgiParms.Count)
            {
                textData = new Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText();
				textData.CGIName = GetCgiName(CameraCgiInfoIndex.CamCgi_MpegRtsp);
                textData.CGIParm = CombainCGIParms(tmpCgiParms);
                strCGITexts.Add(textData);
            }
			
			return 0;
		}

		//----------------------------------
		//プロファイル制限なし
		//CGIテキストを生成(カメラ画像設定MPEG)
		protected virtual int CreateCgiTextMpegVideoEncodingFormat(SADeviceProperty deviceProperty, ref List<Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText> strCGITexts)
		{
            const bool domain = true;
			PropCamera device = (PropCamera)deviceProperty;
			List<string> tmpCgiParms;
			Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText textData;

			tmpCgiParms = new List<string>();

			// Both the upload flag and model support must hold. When either fails, no CGI text is
			// added and 0 is returned, with no model error.
			if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_VideoEncoding1or2]
				&& domain == device.IsSupportProperty(device.ModelNo,
				(int)CamUploadType.CamProp_VideoEncoding1or2))
			{
				string addParm = null;
				int parm = CreateCGIParm(eCamParamKinds.CamParmMpegVideoEncodingFormat,
										(int)device.GetValue((int)CamUploadType.CamProp_VideoEncoding1or2),
										ref addParm);
				if (0 != parm)
				{
					return parm;
				}
				tmpCgiParms.Add(addParm);
			}
			
			if (0 < tmpCgiParms.Count)
			{
				textData = new Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText();
				textData.CGIName = GetCgiName(CameraCgiInfoIndex.CamCgi_ImageCaptureModeMpegSS_1414);
				textData.CGIParm = CombainCGIParms(tmpCgiParms);
				strCGITexts.Add(textData);
			}
			return 0;
		}

		//----------------------------------
		//CGIテキストを生成(カメラ画像設定MPEG)
		protected virtual int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText> strCGITexts)
		{
            const bool domain = true;
			PropCamera device = (PropCamera)deviceProperty;
			int parm;
			string addParm;
			List<string> tmpCgiParms = new List<string>();

			//■MPEG4送信[23]
			if (false == device.UploadTargetFlag[(int)CamUploadType.CamProp_MpegTrans])
			{
				return 0;
			}

			addParm = null;
			parm = CreateCGIParm(eCamParamKinds.CamParmMpegTransmit,
									(int)device.GetValue((int)CamUploadType.CamProp_MpegTrans),
									ref addParm);
			if (0 != parm)
			{
				return parm;
			}
			tmpCgiParms.Add(addParm);

			// A transmit value of 0 sends only the transmit parameter and ends. The CGI name is
			// the same one used at the end of the method.
			if (0 == (int)device.GetValue((int)CamUploadType.CamProp_MpegTrans))
			{
				Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText textData_2;

				//■送信しない場合
				textData_2 = new Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText();
				textData_2.CGIName = GetCgiName(CameraCgiInfoIndex.CamCgi_ImageCaptureModeMmpeg);
				textData_2.CGIParm = CombainCGIParms(tmpCgiParms);
				strCGITexts.Add(textData_2);

				return 0;
			}

			//■画像サイズ[26]
			if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_MpegBand]
				&& domain == device.IsSupportProperty((int)CamUploadType.CamProp_MpegBand))
			{
				// These checks call IsSupportProperty with the property index alone, unlike the
				// RTSP and encoding methods, which also pass ModelNo.
				addParm = null;
				parm = CreateCGIParm(eCamParamKinds.CamParmMpegBandwidth,
										(int)device.GetValue((int)CamUploadType.CamProp_MpegBand),
										ref addParm);
				if (0 != parm)
				{
					return parm;
				}
				tmpCgiParms.Add(addParm);
			}

			//■解像度[27]
			if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_MpegResolution]
				&& domain == device.IsSupportProperty((int)CamUploadType.CamProp_MpegResolution))
			{
				addParm = null;
				parm = CreateCGIParm(eCamParamKinds.CamParmMpegResolution,
										(int)device.GetValue((int)CamUploadType.CamProp_MpegResolution),
										ref addParm);
				if (0 != parm)
				{
					return parm;
				}
				tmpCgiParms.Add(addParm);
			}

			// Frame rate is considered only inside this block, so it is sent only when the
			// priority property is itself marked for upload.
			if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_MpegTimerEnable])
			{
				// The priority parameter and the frame rate are gated separately; an unsupported
				// priority still lets the frame rate through when its value is 1.
				if (domain == device.IsSupportProperty((int)CamUploadType.CamProp_MpegTimerEnable))
				{
					addParm = null;
					parm = CreateCGIParm(eCamParamKinds.CamParmMpegTransmissionPriority,
											(int)device.GetValue((int)CamUploadType.CamProp_MpegTimerEnable),
											ref addParm);
					if (0 != parm)
					{
						return parm;
					}
					tmpCgiParms.Add(addParm);
				}

				if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_MpegFps]
					&& domain == device.IsSupportProperty((int)CamUploadType.CamProp_MpegFps))
				{
					int tmpTransPriority;
					tmpTransPriority = (int)device.GetValue((int)CamUploadType.CamProp_MpegTimerEnable);
					// Frame rate is sent only when the priority value is 1. For example, with
					// priority 1, frame rate goes and quality below is skipped; with priority 0,
					// frame rate is skipped and quality goes.
					if (1 == tmpTransPriority)
					{
						addParm = null;
						parm = CreateCGIParm(eCamParamKinds.CamParmMpegFrameRate,
												(int)device.GetValue((int)CamUploadType.CamProp_MpegFps),
												ref addParm);
						if (0 != parm)
						{
							return parm;
						}
						tmpCgiParms.Add(addParm);
					}
				}
			}

			//画質 [28]
			if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_MpegQuality]
				&& domain == device.IsSupportProperty((int)CamUploadType.CamProp_MpegQuality))
			{
				// Quality is sent when the priority property is unsupported or its value is 0.
				// This reads the priority value whether or not it is marked, which makes frame
				// rate and quality mutually exclusive on supporting models.
				if (
					(false == device.IsSupportProperty((int)CamUploadType.CamProp_MpegTimerEnable))
					|| 0 == (int)device.GetValue((int)CamUploadType.CamProp_MpegTimerEnable)
					)
				{
					addParm = null;
					parm = CreateCGIParm(eCamParamKinds.CamParmMpegQuality,
											(int)device.GetValue((int)CamUploadType.CamProp_MpegQuality),
											ref addParm);
					if (0 != parm)
					{
						return parm;
					}
					tmpCgiParms.Add(addParm);
				}
			}

			//描画フレーム選択 [31]
			if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_MpegIntraframe]
				&& domain == device.IsSupportProperty((int)CamUploadType.CamProp_MpegIntraframe))
			{
				addParm = null;
				parm = CreateCGIParm(eCamParamKinds.CamParmMpegIvop,
										(int)device.GetValue((int)CamUploadType.CamProp_MpegIntraframe),
										ref addParm);
				if (0 != parm)
				{
					return parm;
				}
				tmpCgiParms.Add(addParm);
			}

			//■通信モード[32]
			if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_MpegComMode]
				&& domain == device.IsSupportProperty((int)CamUploadType.CamProp_MpegComMode))
			{
				// The delivery type chooses the follow-up parameters: 1 adds the unicast video and
				// audio ports, 2 adds the multicast address, port and TTL, and any other value
				// sends the delivery type alone.
				int comMode = (int)device.GetValue((int)CamUploadType.CamProp_MpegComMode);
				addParm = null;
				parm = CreateCGIParm(eCamParamKinds.CamParmMpegDeliveryType,
										comMode,
										ref addParm);
				if (0 != parm)
				{
					return parm;
				}
				tmpCgiParms.Add(addParm);

				if (1 == comMode)
				{
					//UDPユニキャストの場合
					//■映像ポート[34]
					if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_MpegUdpUniMedia]
						&& domain == device.IsSupportProperty((int)CamUploadType.CamProp_MpegUdpUniMedia))
					{
						addParm = null;
						parm = CreateCGIParm(eCamParamKinds.CamParmMpegUnicastImagePort,
												(int)device.GetValue((int)CamUploadType.CamProp_MpegUdpUniMedia),
												ref addParm);
						if (0 != parm)
						{
							return parm;
						}
						tmpCgiParms.Add(addParm);
					}
					//■音声ポート[35]
					if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_MpegUdpUniAudio]
						&& domain == device.IsSupportProperty((int)CamUploadType.CamProp_MpegUdpUniAudio))
					{
						addParm = null;
						parm = CreateCGIParm(eCamParamKinds.CamParmMpegUnicastAudioPort,
												(int)device.GetValue((int)CamUploadType.CamProp_MpegUdpUniAudio),
												ref addParm);
						if (0 != parm)
						{
							return parm;
						}
						tmpCgiParms.Add(addParm);
					}
				}
				else if (2 == comMode)
				{
					//UDPマルチキャストの場合
					//■アドレス[36]
					if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_MpegUdpMultiAddr])
					{
						addParm = null;
						// The value is unboxed as IPAddress, which selects a different
						// CreateCGIParm overload from the int values around it.
						parm = CreateCGIParm(eCamParamKinds.CamParmMpegMulticastAddr,
                                                (IPAddress)device.GetValue((int)CamUploadType.CamProp_MpegUdpMultiAddr),
												ref addParm);
						if (0 != parm)
						{
							return parm;
						}
						tmpCgiParms.Add(addParm);
					}

					//■ポート[37]
					if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_MpegUdpMultiPort])
					{
						addParm = null;
						parm = CreateCGIParm(eCamParamKinds.CamParmMpegMulticastPort,
												(int)device.GetValue((int)CamUploadType.CamProp_MpegUdpMultiPort),
												ref addParm);
						if (0 != parm)
						{
							return parm;
						}
						tmpCgiParms.Add(addParm);
					}

					//■TTL/HOP LIMIT[38]
					if (domain == device.UploadTargetFlag[(int)CamUploadType.CamProp_MpegUdpMultiTtl])
					{
						addParm = null;
						parm = CreateCGIParm(eCamParamKinds.CamParmMpegMulticastTtl,
												(int)device.GetValue((int)CamUploadType.CamProp_MpegUdpMultiTtl),
												ref addParm);
						if (0 != parm)
						{
							return parm;
						}
						tmpCgiParms.Add(addParm);
					}
				}
			}

			// By this point the transmit parameter is always in the list, so a CGI text is always
			// added on this path whenever the method gets here.
			if (0 < tmpCgiParms.Count)
			{
				Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText textData_1;
				textData_1 = new Lorvolin.Bus.AdminConsole.AcRecCamCtrl.CGIText();
				textData_1.CGIName = GetCgiName(CameraCgiInfoIndex.CamCgi_ImageCaptureModeMmpeg);
				textData_1.CGIParm = CombainCGIParms(tmpCgiParms);
				strCGITexts.Add(textData_1);
			}

			return 0;
		}
    }

}
