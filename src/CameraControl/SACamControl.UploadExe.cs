/*
 * Starts an upload of camera properties to every configured camera and returns a code built by
 * MakeDllRetCode. It first checks the camera count, then resets the shared static ether_cam table.
 * Each camera's model number is mapped to a model-info value and a camera type, and its address,
 * port, user name and password are checked. Each camera that passes is registered through
 * UpLoadPropCamera and its connection data is copied into ether_cam. A rejected camera is reported
 * on its own through ErrorUploadEndCallBak, and the rest carry on. If at least one camera was
 * accepted, a one-second timer and an UpDownLoadExe in upload mode are created.
 */
using System;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcForms;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// <summary>
	/// カメラコントロールクラス「SACamControl」の基本クラスです。
	/// </summary>
	public partial class SACamControl:DeviceCtrl, IDisposable
	{
		/************************************************** 
			カメラプロパティのアップロード開始
			処理内容	:
			引数　	 	:
			戻り値		:正常時 0, 異常時 -1以下
		**************************************************/
		private int StartUploadCameraPropertyExe(CallBackCam callbackUpload)
		{
			// The upload callback is kept in a field so later steps of the upload can reach it;
			// the device-count error path below clears it again.
			xcallback = callbackUpload;

			// HTTP settings for this upload: a timeout of 60000, and retry interval and retry
			// count both set to zero.
			mHttpTimeout = 60000;
			mHttpRetryInterval = 0;
			mHttpRetryCnt = 0;

			int returnCode;
			// cam_ptr is the number of configured cameras; a count equal to MAX_NETWORK_CAMERA is
			// accepted, and only a larger count is rejected.
			if (cam_ptr > SaCamStdafx2.MAX_NETWORK_CAMERA)
			{	/* パラメータ異常 */
				SaCamStdafx2.ssFileWrite(-1,"StartUploadCameraProperty()が MakeDllRetCode((int)eErrClasses::ErrClsUpload, (int)eErrDetails::ErrDeviceMax) 終了");
				// On a bad count, every slot is marked unchecked with cam_inf -1 so no slot from
				// an earlier run looks valid.
				for (int woki=0; woki < SaCamStdafx2.MAX_NETWORK_CAMERA; woki++)
				{
					SaCamStdafx2.ether_cam[woki].check = false;
					SaCamStdafx2.ether_cam[woki].cam_inf = -1;
				}
				// Callback 関数用
				xcallback = null;
				// Both up/download callbacks are cleared too, so nothing reports progress for an
				// upload that never started.
				m_callbackUpDown = null;
				m_callbackUpDownloadState = null;
				return MakeDllRetCode((int)eErrClasses.ErrClsUpload, (int)eErrDetails.ErrDeviceMax);
			}
			// After clear_ether_cam(0), the loop below resets each slot's fields explicitly,
			// including address and credential strings, before any camera is examined.
			clear_ether_cam(0);

			int i;
			for(i=0; i<SaCamStdafx2.MAX_NETWORK_CAMERA; i++)
			{
				SaCamStdafx2.ether_cam[i].check = false;
				SaCamStdafx2.ether_cam[i].cam_inf = -1;
				SaCamStdafx2.ether_cam[i].ip_addr = string.Empty;
				SaCamStdafx2.ether_cam[i].http_port = -1;
				SaCamStdafx2.ether_cam[i].addr = string.Empty;
				SaCamStdafx2.ether_cam[i].pass = string.Empty;
				// Each slot's error starts as the success code; failing cameras are reported
				// through ErrorUploadEndCallBak instead.
				SaCamStdafx2.ether_cam[i].error = MakeDllRetCode((int)eErrClasses.ErrClsSuccess, (int)eErrDetails.ErrNone);
			}
			// xcam_num counts only the cameras fully accepted below; it decides at the end whether
			// the timer and worker are started.
			xcam_num = 0;
			for(i=0; i<cam_ptr; i++)
			{
				// First pass: the CamModelType models listed here are offered to add_nt304. A
				// non-negative result handles the camera completely, and continue skips the second
				// switch. A negative result hits break, which leaves only this switch, so the same
				// model number then goes through the second switch.
				switch(xnModelNo[i])
				{
					case (int)CamModelType.DIG_B5:
					case (int)CamModelType.DIG_B5AS:
					case (int)CamModelType.DIG_B5W:
					case (int)CamModelType.DIG_B5WAS:
					case (int)CamModelType.ICAM_WJ:
					case (int)CamModelType.ICAM_WJS:
					case (int)CamModelType.ICAM_WD:
					case (int)CamModelType.ICAM_WDS:
						// The non-negative value returned by add_nt304 is passed on as the first
						// argument of AddUpLoadPropCamera.
						if ((returnCode=add_nt304(xnModelNo[i], i, xinfoIpAddr[i])) >= 0)
						{	/* 追加できた */
							// With a non-zero xUpDnMode, the camera is still skipped by the
							// continue below but is not added for upload.
							if (xUpDnMode != 0)
							{	// Nothing
							}
							else
							{
								AddUpLoadPropCamera(returnCode, i);
							}
							continue;
						}
						break;
				}

				/* 処理も含めて全て個別カメラ処理　*/
				switch(xnModelNo[i])
				{
					// Second pass: each known model sets cam_inf, which must be 0 or more to pass
					// the check further down, and a camera type through set_ss_camType. A model
					// that matches no case leaves cam_inf at -1 from the reset above.
					case (int)SaCamStdafx2.MODELID_NS202:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.ICAM_202;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NS202);
					break;
					case (int)SaCamStdafx2.MODELID_NS202A:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.ICAM_202;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NS202A);
					break;
					case (int)SaCamStdafx2.MODELID_NW484:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.ICAM_202;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NW484);
					break;
					case (int)SaCamStdafx2.MODELID_NP244:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.ICAM_244;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NP244);
					break;
					case (int)SaCamStdafx2.MODELID_HNP244:
						// This model stores its own model ID as cam_inf and is given the NP1000
						// camera type.
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODELID_HNP244;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NP1000);			// SP-1000
					break;

					case (int)SaCamStdafx2.MODELID_NT304:
					case (int)SaCamStdafx2.MODELID_NT304A:
					case (int)SaCamStdafx2.MODELID_NT304C:
					case (int)SaCamStdafx2.MODELID_NT304CP:	/* NT304-cp */
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.E2V_ICAM;
						// nt304 is indexed by the model's offset from MODELID_NT304, so the base
						// model uses index 0 and each variant its own offset; the slot records the
						// camera index i.
						SaCamStdafx2.ether_cam[i].nt304[xnModelNo[i]-SaCamStdafx2.MODELID_NT304] = i;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NT304);
					break;
					case (int)SaCamStdafx2.MODELID_NT314:
					case (int)SaCamStdafx2.MODELID_NT314A:
					case (int)SaCamStdafx2.MODELID_NT314C:
					case (int)SaCamStdafx2.MODELID_NT314CP:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.E2V_ICAM;
						// Same scheme as the NT304 group, but offsets are counted from
						// MODELID_NT314.
						SaCamStdafx2.ether_cam[i].nt304[xnModelNo[i]-SaCamStdafx2.MODELID_NT314] = i;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NT314);
					break;
					case (int)SaCamStdafx2.MODELID_WNT304:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.E2V_ICAM;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NT304);
					break;
					case (int)SaCamStdafx2.MODELID_WNT314:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.E2V_ICAM;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NT314);
					break;

					case (int)SaCamStdafx2.MODELID_NF284:
						// Subtracting the constant from itself makes cam_inf 0, which still counts
						// as recognized because the later check is >= 0.
						SaCamStdafx2.ether_cam[i].cam_inf = SaCamStdafx2.MODELID_NF284-SaCamStdafx2.MODELID_NF284;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NF284);
					break;
					case (int)SaCamStdafx2.MODELID_NF302:		/* NF302 */
					case (int)SaCamStdafx2.MODELID_NF304:		/* NF304 */
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.ICAM_302;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NF302);
					break;
					case (int)SaCamStdafx2.MODELID_NP502:		/* NP502 */
					case (int)SaCamStdafx2.MODELID_NP504:		/* NP504 */
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.ICAM_502;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NP502);
					break;

					case (int)SaCamStdafx2.MODELID_NS950:		/* NS950 */
					case (int)SaCamStdafx2.MODELID_NS950A:		/* NS950A */
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.ICAM_950;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NS950);
					break;

					/*　SP300シリーズ対応　*/
					case (int)SaCamStdafx2.MODEL_SP302:
						// In this series, cam_inf holds the model constant itself, not a
						// model_info value.
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SP302;				//新規または変更のモデル種別
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SP302);
					break;
					case (int)SaCamStdafx2.MODEL_SP304:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SP304;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SP304);
					break;
					case (int)SaCamStdafx2.MODEL_SP305:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SP305;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SP305);
					break;
					case (int)SaCamStdafx2.MODEL_SP306:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SP306;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SP306);
					break;
					case (int)SaCamStdafx2.MODEL_SF332:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SF332;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF332);
					break;
					case (int)SaCamStdafx2.MODEL_SF334:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SF334;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF334);
					break;
					case (int)SaCamStdafx2.MODEL_SF335:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SF335;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF335);
					break;
					case (int)SaCamStdafx2.MODEL_SF336:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SF336;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF336);
					break;
					case (int)SaCamStdafx2.MODEL_SP102:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SP102;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SP102);
					break;
					case (int)SaCamStdafx2.MODEL_SP105:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SP105;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SP105);
					break;
					case (int)SaCamStdafx2.MODEL_SC385:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SC385;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SC385);
					break;
					case (int)SaCamStdafx2.MODEL_SC384:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SC384;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SC384);
					break;
					case (int)SaCamStdafx2.MODEL_SW395:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SW395;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW395);
					break;
					case (int)SaCamStdafx2.MODEL_SW355:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SW355;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW355);
					break;
					case (int)SaCamStdafx2.MODEL_SW352:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SW352;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW352);
					break;
					case (int)SaCamStdafx2.MODEL_SF346:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SF346;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF346);
					break;
					case (int)SaCamStdafx2.MODEL_SF342:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SF342;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF342);
					break;
					case (int)SaCamStdafx2.MODEL_SF132:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SF132;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF132);
					break;
					case (int)SaCamStdafx2.MODEL_SF135:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SF135;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF135);
					break;
					case (int)SaCamStdafx2.MODEL_SW152:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SW152;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW152);
					break;
					case (int)SaCamStdafx2.MODEL_SW155:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SW155;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW155);
					break;
					case (int)SaCamStdafx2.MODEL_SW396:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SW396;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW396);
					break;
					case (int)SaCamStdafx2.MODEL_TW310:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_TW310;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_TW310);
					break;
					case (int)SaCamStdafx2.MODEL_SC386:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SC386;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SC386);
					break;
					case (int)SaCamStdafx2.MODEL_SW316:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SW316;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW316);
					break;
					case (int)SaCamStdafx2.MODEL_SW316L:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SW316L;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW316L);
					break;
					case (int)SaCamStdafx2.MODEL_SW314:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SW314;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW314);
					break;

					/* VP100シリーズ対応 */
					case (int)SaCamStdafx2.MODEL_VT164:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_VT164;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_VT164);
					break;
					case (int)SaCamStdafx2.MODEL_VT164W:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_VT164W;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_VT164W);
					break;
					case (int)SaCamStdafx2.MODEL_VP104W:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_VP104W;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_VP104W);
					break;
					case (int)SaCamStdafx2.MODEL_VP104:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_VP104;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_VP104);
					break;
					case (int)SaCamStdafx2.MODEL_VP101:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_VP101;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_VP101);
					break;

					/* SW175-173-172-171 対応 */
					case (int)SaCamStdafx2.MODEL_SW175:
						// From here on, several models take their cam_inf from model_info again.
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.SW175;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW175);
						break;
					case (int)SaCamStdafx2.MODEL_SW172:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.SW172;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW172);
						break;
					/* ST165-162-151-153 対応 */
					case (int)SaCamStdafx2.MODEL_ST165:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.ST165;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_ST165);
						break;
					case (int)SaCamStdafx2.MODEL_ST162:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.ST162;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_ST162);
						break;
					case (int)SaCamStdafx2.MODEL_SW174W:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.SW174W;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW174W);
						break;

					/* SP509-508-508E 対応 */
					case (int)SaCamStdafx2.MODEL_SP509:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.SP509;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SP509);
						break;
					/* SW559-558 対応 */
					case (int)SaCamStdafx2.MODEL_SW559:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.SW559;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW559);
						break;
					/* SF549-548 対応 */
					case (int)SaCamStdafx2.MODEL_SF549:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.SF549;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF549);
						break;
					/* SF539-538 対応 */
					case (int)SaCamStdafx2.MODEL_SF539:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.SF539;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF539);
						break;
					/* SP508 対応 */
					case (int)SaCamStdafx2.MODEL_SP508:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.SP508;						//新規または変更のモデル種別
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SP508);
						break;
					/* SW558-SW559対応 */
					case (int)SaCamStdafx2.MODEL_SW558:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.SW558;						//新規または変更のモデル種別
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW558);
						break;
					/* SF548-549-558対応 */
					case (int)SaCamStdafx2.MODEL_SF548:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.SF548;						//新規または変更のモデル種別
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF548);
						break;
					/* SF539-538 対応 */
					case (int)SaCamStdafx2.MODEL_SF538:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.SF538;						//新規または変更のモデル種別
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF538);
						break;

					/* ★★★★★　追加25/08/08～　★★★★★ */
					/* KXE100 対応 */
					case (int)SaCamStdafx2.MODEL_GXE100:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_GXE100;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_GXE100);
						break;
					/* SW458 対応 */
					case (int)SaCamStdafx2.MODEL_SW458:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)SaCamStdafx2.MODEL_SW458;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW458);
						break;
					/* SF448 対応 */
					case (int)SaCamStdafx2.MODEL_SF448:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.SF448;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF448);
						break;
					/* SF438 対応 */
					case (int)SaCamStdafx2.MODEL_SF438:
						SaCamStdafx2.ether_cam[i].cam_inf = (int)model_info.SF438;
						SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF438);
						break;
					/* ★★★★★　追加25/08/08～　★★★★★ */

					default:	/* その他 */
						// The log line gives the camera as a 1-based count (i + 1).
						// ErrUnknownMachine is reported, and because cam_inf stays -1 the
						// validation and upload block below is skipped for this camera.
						SaCamStdafx2.ssFileWrite(-1, "■ SACamControl::DownloadCameraProperty(): 未対応のカメラモデルだった" + (i + 1) + "台目 xnModelNo[n]=[" + xnModelNo[i] + "]");
						ErrorUploadEndCallBak(i, (int)eErrDetails.ErrUnknownMachine);
					break;
				}

				// Only recognized cameras are validated and queued; each failed check below
				// reports ErrSetting and moves to the next camera.
				if (SaCamStdafx2.ether_cam[i].cam_inf >= 0)
				{	/* 認識OK */
					InfoIpAddr[] infoIpAddrW = xinfoIpAddr;
					/* IPアドレス等が大丈夫かどうか */
					if (infoIpAddrW[i] == null)
					{
						// A camera with no address entry cannot be contacted, so it is rejected
						// here before any field of the entry is read.
						ErrorUploadEndCallBak(i,(int)eErrDetails.ErrSetting);
						continue;	/* 定義がなければエラー */
					}

					long rdata;
					int temp1 ,temp2,temp3;
					// IpAddr packs the four octets with the first octet in the lowest byte. For
					// example, 0x0100A8C0 gives byte casts 0xC0, 0xA8, 0x00 and 0x01, that is
					// 192.168.0.1. The byte casts keep only the low 8 bits of each shifted value.
					rdata = (long)infoIpAddrW[i].IpAddr;
					temp3 = (int)(rdata >> 24);
					temp2 = (int)(rdata >> 16);
					temp1 = (int)(rdata >> 8);
					if (!SaNS202Lstr.chk_IP_addrZ((byte)rdata,(byte)temp1,(byte)temp2,(byte)temp3))
					{	/* 範囲外 IP アドレス 設定エラーの旨通知 */
						ErrorUploadEndCallBak(i,(int)eErrDetails.ErrSetting);
						continue;
					}
					// The HTTP port is checked next; an invalid port rejects the camera the same
					// way as a bad address.
					if (Ns202CameraExtensions.chk_ulHttpPortNo_202(xinfoIpAddr[i].HttpPortNo) == false)
					{	/* ポートNo異常 */
						ErrorUploadEndCallBak(i,(int)eErrDetails.ErrSetting);
						continue;
					}
					// A user name that ssNULL flags, or that fails chk_sUserName_202, rejects the
					// camera; the password below is checked the same way.
					if (SaCamStdafx2.ssNULL(xstrUserName[i]) || Ns202CameraExtensions.chk_sUserName_202(xstrUserName[i]) == false)
					{	/* 異常 User ID（fai より取得）*/
						ErrorUploadEndCallBak(i,(int)eErrDetails.ErrSetting);
						continue;
					}
					if (SaCamStdafx2.ssNULL(xstrPassword[i]) || Ns202CameraExtensions.chk_sPassword_202(xstrPassword[i]) == false)
					{	/* 異常 Password（fai より取得）*/
						ErrorUploadEndCallBak(i,(int)eErrDetails.ErrSetting);
						continue;
					}

					// Only after every check passes is the camera registered for upload; if
					// registration fails, it is reported like a setting error.
					if (UpLoadPropCamera(i) == false)
					{
						ErrorUploadEndCallBak(i,(int)eErrDetails.ErrSetting);
					}
					else
					{
						// On success the camera is counted and its slot is marked checked, and the
						// data below is copied into ether_cam for the upload worker to use.
						xcam_num++;
						SaCamStdafx2.ether_cam[i].check = true;
						string strValue1 = Convert.ToByte(rdata & 0xff).ToString() + "." + 
							Convert.ToByte(temp1  & 0xff).ToString() + "." +
							Convert.ToByte(temp2 & 0xff).ToString() + "." +
							Convert.ToByte(temp3 & 0xff).ToString();

						// The dotted address is copied with a limit of 100; user name and password
						// below use 64.
						SaCamStdafx2.ssCharCopy(ref SaCamStdafx2.ether_cam[i].ip_addr, strValue1, 100);

						SaCamStdafx2.ether_cam[i].http_port = xinfoIpAddr[i].HttpPortNo;
						SaCamStdafx2.ssCharCopy(ref SaCamStdafx2.ether_cam[i].addr, xstrUserName[i], 64);
						SaCamStdafx2.ssCharCopy(ref SaCamStdafx2.ether_cam[i].pass, xstrPassword[i], 64);
						SaCamStdafx2.ether_cam[i].error = MakeDllRetCode((int)eErrClasses.ErrClsSuccess, (int)eErrDetails.ErrNone);
						// Per-camera status and both communication flags start cleared for this
						// upload run.
						xStatus[i] = 0;
						xCommStatusExe[i] = false;
						xCommStatusSat[i] = false;
					}
				}	/* 全てアップロードのスレッドに投げる */
			}

			int upLoadCam;
			// If no camera was accepted, success is returned without a timer or worker; each
			// rejection was already reported through its own callback.
			if ((upLoadCam = xcam_num) == 0)
			{
				return MakeDllRetCode((int)eErrClasses.ErrClsSuccess, (int)eErrDetails.ErrNone);
			}

			SaCamStdafx2.ssFileWrite(-1, "■ SACamControl::UploadCameraProperty(): 正常にアップロード開始。全部で" + upLoadCam + "台");

			// System.Timers.Timer raises Elapsed on a thread-pool thread unless a
			// SynchronizingObject is set, so timer1_Tick runs off the caller's thread.
			Timer1 = new System.Timers.Timer();
			Timer1.Elapsed += new System.Timers.ElapsedEventHandler(timer1_Tick);
			Timer1.Interval = 1000; // １ミリ秒 → 1000だと１秒
			Timer1.Enabled = true; // Timer スタート
			// The mode is recorded before the worker object is built, and the worker is given the
			// same upload mode together with xUpDnMode and xsaRecControl.
			UpDownLoadExeMode = (int)DOWNLOADUPLOADMODE.UPLOADMODE_UPLOAD;
			upDownLoadExe = new UpDownLoadExe(this, (int)DOWNLOADUPLOADMODE.UPLOADMODE_UPLOAD, xUpDnMode, xsaRecControl);

			// Success here means the upload was started, not that it has finished.
			return MakeDllRetCode((int)eErrClasses.ErrClsSuccess, (int)eErrDetails.ErrNone);
		}
	}
}
