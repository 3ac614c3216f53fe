/*
 * Starts a camera-property download for the first cam_ptr cameras described by the index-aligned
 * arrays xnModelNo, xinfoIpAddr, xstrUserName and xstrPassword, and writes the results into the
 * shared static table SaCamStdafx2.ether_cam. The method stores the callback and HTTP settings,
 * rejects a camera count above MAX_ETHER_CAM, then clears the per-model system data and every
 * table slot before filling any. Each camera is classified by model, and its address, HTTP port,
 * user name and password are checked; only cameras that pass every check are copied into their
 * slot and counted in xcam_num. A camera that fails is reported on its own through
 * ErrorDownloadEndCallBak and skipped, and the others still run. When at least one camera passed,
 * a one-second timer and an UpDownLoadExe in download mode are started, and the result is returned
 * as a MakeDllRetCode code.
 */
using System;
using System.Timers;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// SA用動体管理支援システムのカメラコントロールを行う演算処理クラス。
    /// </summary>
    public partial class SACamControl : DeviceCtrl, IDisposable
    {
	    #region StartDownloadCameraPropertyExe
	    /// <summary>
	    /// カメラ情報の取得開始処理
	    /// </summary>
	    /// <param name="callbackDownload">コールバック関数クラス</param>
	    /// <returns>プロセス制御情報</returns>
	    private int StartDownloadCameraPropertyExe(CallBackCam callbackDownload)
	    {
	        // The callback is stored before the count check, so the error branch below has to null
	        // it again.
	        xcallback	= callbackDownload;
	        mHttpTimeout = 60000;   // 取得タイムアウト時間 (60000=60秒)
	        mHttpRetryInterval = 0; // リトライインターバル (0=リトライしない)
	        mHttpRetryCnt = 0;      // リトライ回数 (0=リトライしない)

	        // カメラ台数チェック
	        if(cam_ptr > MAX_ETHER_CAM)
	        {
	            // 接続台数エラー
	            // 共用変数初期化
	            for(int i = 0; i < MAX_ETHER_CAM; i++)
	            {
	                // On a count error only check and cam_inf are reset, for all MAX_ETHER_CAM
	                // slots; the address, port and credential fields keep whatever an earlier run
	                // left, and no per-camera callback is raised.
	                SaCamStdafx2.ether_cam[i].check = false;
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_NUL;
	            }

	            // All three callback references are dropped before returning, so after a rejected
	            // start the object holds neither the callback passed in nor any earlier
	            // upload/download callbacks.
	            xcallback = null;
	            m_callbackUpDown = null;
	            m_callbackUpDownloadState = null;
	            // DLLエラーコードを返す
	            return MakeDllRetCode(DLL_ERR_DLL,DLL_ERR_CAMCTRL_CAMERA_MAX_UNDER);
	        }

	        // Per-model system data for five model families is cleared at the start of every
	        // accepted run, before add_nt304 or the classification loop runs.
	        Ns202CameraExtensions.Clear_tp_sysData_202();
	        CamNT304Ext.Clear_tp_sysData_304();
	        CamNS244Ext.Clear_tp_sysData_244();
	        CamNP1000Ext.Clear_tp_sysData_100();
	        CamNF284Ext.Clear_tp_sysData_284();

	        // カメラ情報クリア
	        clear_ether_cam(1);

	        // 共用変数初期化
	        for(int n = 0; n < MAX_ETHER_CAM; n++)
	        {
	            // Unlike the error branch, every slot up to MAX_ETHER_CAM is reset in full here,
	            // including slots beyond cam_ptr, so a slot this loop never reaches stays
	            // unchecked with an empty address and empty credentials.
	            SaCamStdafx2.ether_cam[n].check = false;
	            SaCamStdafx2.ether_cam[n].cam_inf = DSP_ETHERCAM_TYPE_NUL;
	            SaCamStdafx2.ether_cam[n].ip_addr = String.Empty;
	            SaCamStdafx2.ether_cam[n].http_port = DSP_ETHERCAM_TYPE_NUL;
	            SaCamStdafx2.ether_cam[n].ftpPort = DSP_ETHERCAM_TYPE_NUL;
	            SaCamStdafx2.ether_cam[n].addr = String.Empty;
	            SaCamStdafx2.ether_cam[n].pass = String.Empty;
	            // Each slot starts with a success code; the error field is written with success
	            // again only when the camera passes validation below.
	            SaCamStdafx2.ether_cam[n].error = MakeDllRetCode(DLL_ERR_SUCCEED,DLL_ERR_SUCCEED);
	        }

	        // xcam_num counts only the cameras that pass every check, and at the end it decides
	        // whether the timer and the download are started.
	        xcam_num = 0;
	        for(int i = 0; i < cam_ptr; i++)
	        {
	            // x is the model number of camera i, which is the same position used in
	            // xinfoIpAddr, xstrUserName and xstrPassword.
	            Int32 x = xnModelNo[i];
	            switch(x)
	            {
	            // The NT304/NT314 family, including CS_850 and CS_860, is offered to add_nt304
	            // first. A non-negative result skips the rest of the loop body for this camera, so
	            // it gets no classification, no validation and no count in xcam_num. A negative
	            // result makes break leave only the switch, so the camera falls through to the if
	            // chain, which handles the same models in its NT_304 and NT_314 branches.
	            case NT_304:
	            case NT_304S:
	            case NT_304A:
	            case CS_850:
	            case NT_314:
	            case NT_314S:
	            case NT_314A:
	            case CS_860:
	            	if(add_nt304(x, i, xinfoIpAddr[i]) >= 0) 
	            		continue;
	            	break;
	            }

	            // t will hold the packed IPv4 address, and n is the slot index used only by the
	            // NT_304 and NT_314 branches.
	            Int32 t;
	            Int32 n = 0;

	            // Each branch sets two separate codes for the slot: cam_inf, the display camera
	            // type, and the type passed to set_ss_camType. Several models share one cam_inf
	            // but keep their own ss type.
	            if (xnModelNo[i] == NP_244) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_NP244; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NP244); 
	            }
	            else if (xnModelNo[i] == NP_1000) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_NP1000; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NP1000); 
	            }
	            else if (xnModelNo[i] == NS_202) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_NS202; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NS202); 
	            }
	            else if (xnModelNo[i] == NS_202A) 
	            { 
	                // NS_202A and NW_484 reuse the NS202 cam_inf and differ from NS_202 only in
	                // the ss type passed to set_ss_camType.
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_NS202; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NS202A); 
	            }
	            else if (xnModelNo[i] == NW_484) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_NS202; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NW484); 
	            }
	            else if (xnModelNo[i] == NT_304 || xnModelNo[i] == NT_304S || xnModelNo[i] == NT_304A || xnModelNo[i] == CS_850)
	            {
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_NT304;
	                // n is the distance of this model's constant from NT_304, so the order of the
	                // four constants decides which nt304 entry of camera i receives the index i;
	                // for NT_304 itself n is 0.
	                n = xnModelNo[i] - NT_304;
	                SaCamStdafx2.ether_cam[i].nt304[n] = i;
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NT304);
	            }
	            else if (xnModelNo[i] == NT_314 || xnModelNo[i] == NT_314S || xnModelNo[i] == NT_314A || xnModelNo[i] == CS_860)
	            {
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_NT304;
	                // Same scheme as above, measured from NT_314; these cameras get the NT314 ss
	                // type while cam_inf stays the NT304 display type.
	                n = xnModelNo[i] - NT_314;
	                SaCamStdafx2.ether_cam[i].nt304[n] = i;
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NT314);
	            }
	            else if (xnModelNo[i] == CX_700) 
	            { 
	                // CX_700 and NT_314PJ also use the NT304 display type, but neither writes an
	                // nt304 entry.
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_NT304;
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NT304); 
	            }
	            else if (xnModelNo[i] == NT_314PJ)
	            {
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_NT304;
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NT314);
	            }
	            else if (xnModelNo[i] == NF_284) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_NF284; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NF284); 
	            }
	            else if (xnModelNo[i] == NF_302 || xnModelNo[i] == NF_302S)
	            { 
	                // NF_302 and NF_302S collapse to one cam_inf and one ss type; the same pairing
	                // holds for NP_504J with KX_02, which map to the NP502 codes, and for NS_950
	                // with NS_950N.
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_NF302; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NF302); 
	            }
	            else if (xnModelNo[i] == NP_504J || xnModelNo[i] == KX_02) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_NP502; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NP502); 
	            }
	            else if (xnModelNo[i] == NS_950 || xnModelNo[i] == NS_950N)
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_NS950 ; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_NS950); 
	            }
	            else if (xnModelNo[i] == SP_302) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SP302; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SP302); 
	            }
	            else if (xnModelNo[i] == SP_304) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SP304; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SP304); 
	            }
	            else if (xnModelNo[i] == SP_305) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SP305; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SP305); 
	            }
	            else if (xnModelNo[i] == SP_306) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SP306; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SP306); 
	            }
	            else if (xnModelNo[i] == SF_332) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SF332; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF332); 
	            }
	            else if (xnModelNo[i] == SF_334) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SF334; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF334); 
	            }
	            else if (xnModelNo[i] == SF_335) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SF335; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF335); 
	            }
	            else if (xnModelNo[i] == SF_336) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SF336; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF336); 
	            }
	            else if (xnModelNo[i] == SP_102) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SP102; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SP102); 
	            }
	            else if (xnModelNo[i] == SP_105) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SP105; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SP105); 
	            }
	            else if (xnModelNo[i] == SC_385) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SC385 ; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SC385); 
	            }
	            else if (xnModelNo[i] == SC_384) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SC384 ; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SC384); 
	            }
	            else if (xnModelNo[i] == SW_395) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SW395 ; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW395); 
	            }
	            else if (xnModelNo[i] == SW_355) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SW355 ; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW355); 
	            }
	            else if (xnModelNo[i] == SW_352) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SW352 ; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW352); 
	            }
	            else if (xnModelNo[i] == SF_346) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SF346 ; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF346); 
	            }
	            else if (xnModelNo[i] == SF_342) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SF342 ; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF342); 
	            }
	            else if (xnModelNo[i] == SF_132) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SF132; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF132); 
	            }
	            else if (xnModelNo[i] == SF_135) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SF135; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF135); 
	            }
	            else if (xnModelNo[i] == SW_152) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SW152; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW152); 
	            }
	            else if (xnModelNo[i] == SW_155) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SW155; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW155); 
	            }
	            else if (xnModelNo[i] == SW_396) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SW396; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW396); 
	            }
	            else if (xnModelNo[i] == TW_310) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_TW310; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_TW310); 
	            }
	            else if (xnModelNo[i] == SC_386A) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SC386; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SC386); 
	            }
	            else if (xnModelNo[i] == SW_316) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SW316; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW316); 
	            }
	            else if (xnModelNo[i] == SW_316L) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SW316L; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW316L); 
	            }
	            else if (xnModelNo[i] == SW_314) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SW314; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW314); 
	            }
	            else if (xnModelNo[i] == VT_164) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_VT164; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_VT164); 
	            }
	            else if (xnModelNo[i] == VT_164W) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_VT164W; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_VT164W); 
	            }
	            else if (xnModelNo[i] == VP_104W) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_VP104W; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_VP104W); 
	            }
	            else if (xnModelNo[i] == VP_104) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_VP104; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_VP104); 
	            }
	            else if (xnModelNo[i] == VP_101) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_VP101; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_VP101); 
	            }
	            else if (xnModelNo[i] == VW_175) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_VW175; 
	                // The VW models take cam_inf codes with VW names but ss types with SW and ST
	                // names, set exactly as written in each branch.
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW175); 
	            }
	            else if (xnModelNo[i] == VW_172) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_VW172; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW172); 
	            }
	            else if (xnModelNo[i] == VW_165) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_VW165; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_ST165); 
	            }
	            else if (xnModelNo[i] == VW_162) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_VW162; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_ST162); 
	            }
	            else if (xnModelNo[i] == VW_174W) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_VW174W; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW174W); 
	            }
	            else if (xnModelNo[i] == SP_509) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SP509; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SP509); 
	            }
	            else if (xnModelNo[i] == SW_559) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SW559; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW559); 
	            }
	            else if (xnModelNo[i] == SF_549) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SF549; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF549); 
	            }
	            else if (xnModelNo[i] == SF_539) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SF539; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF539); 
	            }
	            else if (xnModelNo[i] == SP_508) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SP508; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SP508); 
	            }
	            else if (xnModelNo[i] == SW_558) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SW558; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW558); 
	            }
	            else if (xnModelNo[i] == SF_548) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SF548; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF548); 
	            }
	            else if (xnModelNo[i] == SF_538) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SF538; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF538); 
	            }
	            else if (xnModelNo[i] == GX_E100) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_GXE100; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_GXE100); 
	            }
	            else if (xnModelNo[i] == SW_458) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SW458; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SW458); 
	            }
	            else if (xnModelNo[i] == SF_448) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SF448; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF448); 
	            }
	            else if (xnModelNo[i] == SF_438) 
	            { 
	                SaCamStdafx2.ether_cam[i].cam_inf = DSP_ETHERCAM_TYPE_SF438; 
	                SaCamStdafx2.set_ss_camType(i, SaCamStdafx2.TYPE_SF438); 
	            }
	            else
	            {
	                // エラー
	                SaCamStdafx2.ssFileWrite(SaCamStdafx2.SSLOG, (("■ SACamControl::DownloadCameraProperty(): 未対応のカメラモデルだった" + (i+1)) + "台目 xnModelNo[n]=["+ xnModelNo[i]) + "]");
	                // An unlisted model is logged with its 1-based position and reported for index
	                // i with DLL_ERR_FORMAT. The parameter errors below use DLL_ERR_INVALID_PARA
	                // instead. Its slot keeps check false and the cam_inf from the reset loop.
	                ErrorDownloadEndCallBak(i, DLL_ERR_FORMAT);
	                continue;
	            }
	        
	            // Validation runs only for a non-negative cam_inf; a camera whose branch left a
	            // negative type is passed over with no log, no callback and no count.
	            if(SaCamStdafx2.ether_cam[i].cam_inf >= 0)
	            {
	                // The null check on the address object comes first because every later check
	                // reads xinfoIpAddr[i].
	                if(xinfoIpAddr[i] == null) 
	                {
	                    // IPアドレスのインスタンス無しエラー
	                    SaCamStdafx2.ssFileWrite(SaCamStdafx2.SSLOG, ("■ SACamControl::DownloadCameraProperty(): IPアドレスのインスタンスが無し。" + (i+1)) + "台目");
	                        // Each failure below follows the same pattern: log the 1-based camera
	                        // number, report index i through ErrorDownloadEndCallBak with
	                        // DLL_ERR_INVALID_PARA, and continue, which leaves check false and
	                        // xcam_num unchanged.
	                        ErrorDownloadEndCallBak(i, DLL_ERR_INVALID_PARA);
	                    continue;
	                }

	                // IPアドレスチェック
	                t = xinfoIpAddr[i].IpAddr;
	                // The packed address is split by shifting, and the byte casts below keep only
	                // the low 8 bits, so (byte)t is the lowest byte and (byte)tmp the highest. For
	                // example, IpAddr 0x0100A8C0 gives t's low byte 0xC0 (192), tmp3 0xA8 (168),
	                // tmp2 0x00 (0) and tmp 0x01 (1).
	                Int32 tmp;
	                tmp = t >> 24;
	                Int32 tmp2 = t >> 16;
	                Int32 tmp3 = t >> 8;
	                // chk_IP_addrZ receives the bytes lowest first, which is the same order used
	                // to build the dotted string after validation.
	                if(SaNS202Lstr.chk_IP_addrZ((byte)t, (byte)tmp3, (byte)tmp2, (byte)tmp) == false)
	                {
	                    // IPアドレスエラー
	                    SaCamStdafx2.ssFileWrite(SaCamStdafx2.SSLOG, ("■ SACamControl::DownloadCameraProperty(): IPアドレスがエラー。" + (i+1)) + "台目");
	                        ErrorDownloadEndCallBak(i, DLL_ERR_INVALID_PARA);
	                    continue;
	                }
	                // HTTPポート番号チェック
	                if(Ns202CameraExtensions.chk_ulHttpPortNo_202(xinfoIpAddr[i].HttpPortNo) == false)
	                {
	                    // HTTPポート番号エラー
	                    SaCamStdafx2.ssFileWrite(SaCamStdafx2.SSLOG, ("■ SACamControl::DownloadCameraProperty(): HTTPポート番号がエラー。" + (i+1)) + "台目");
	                    ErrorDownloadEndCallBak(i, DLL_ERR_INVALID_PARA);
	                    continue;
	                }

	                // ユーザー名チェック
	                if(SaCamStdafx2.ssNULL(xstrUserName[i]) == false)
	                {
	                    // User name and password are optional: ssNULL decides whether a value is
	                    // present, and only a present value is checked, using the NS202 rules for
	                    // every model.
	                    if(Ns202CameraExtensions.chk_sUserName_202((xstrUserName[i])) == false)
	                    {
	                        // ユーザー名エラー
	                        SaCamStdafx2.ssFileWrite(SaCamStdafx2.SSLOG, ("■ SACamControl::DownloadCameraProperty(): ユーザー名がエラー。" + (i+1)) + "台目");
	                        ErrorDownloadEndCallBak(i, DLL_ERR_INVALID_PARA);
	                        continue;
	                    }
	                }

	                // パスワードチェック
	                if(SaCamStdafx2.ssNULL(xstrPassword[i]) == false)
	                {
	                    if(Ns202CameraExtensions.chk_sPassword_202(xstrPassword[i]) == false)
	                    {
	                        // パスワードエラー
	                        SaCamStdafx2.ssFileWrite(SaCamStdafx2.SSLOG, ("■ SACamControl::DownloadCameraProperty(): パスワードがエラー。" + (i+1)) + "台目");
	                        ErrorDownloadEndCallBak(i, DLL_ERR_INVALID_PARA);
	                        continue;
	                    }
	                }

	                // チェック終り
	                xcam_num++;
	                // This is the only place in the method that sets check to true; every earlier
	                // continue leaves it false.
	                SaCamStdafx2.ether_cam[i].check = true;
	                // The dotted string is built lowest byte first, matching the order given to
	                // chk_IP_addrZ, so the example above reads 192.168.0.1. The & 0xff masks keep
	                // each value in 0..255, which Convert.ToByte requires, even when t is negative
	                // and the shifts carry its sign bit.
	                String str = System.Convert.ToByte(t & 0xff) + "." +
	                	System.Convert.ToByte(tmp3 & 0xff) + "." +
	                		System.Convert.ToByte(tmp2 & 0xff) + "." +
	                			System.Convert.ToByte(tmp & 0xff);
	                
	                // The address string is copied with a limit of 100, and the user name and
	                // password with a limit of 64 each; the user name goes into the addr field.
	                SaCamStdafx2.ssCharCopy(ref SaCamStdafx2.ether_cam[i].ip_addr , (str), 100);

	                // The port is copied as given, after it has passed the HTTP port check above.
	                SaCamStdafx2.ether_cam[i].http_port = xinfoIpAddr[i].HttpPortNo;
	                SaCamStdafx2.ssCharCopy(ref SaCamStdafx2.ether_cam[i].addr, xstrUserName[i], 64);
	                SaCamStdafx2.ssCharCopy(ref SaCamStdafx2.ether_cam[i].pass, xstrPassword[i], 64);
	                SaCamStdafx2.ether_cam[i].error = MakeDllRetCode(DLL_ERR_SUCCEED,DLL_ERR_SUCCEED);

	                // 外部プロセス処理状態初期化
	                xStatus[i] = DSP_SUBETHER_CAM_PROCESS_INACTIVE;
	                // The external process state is reset to inactive, with both communication
	                // flags cleared, only for cameras that passed; cameras that failed keep the
	                // values left from before this call.
	                xCommStatusExe[i] = false;
	                xCommStatusSat[i] = false;
	            
	            }
	        }
	        // ここから実際の処理へ入る。

	        int tmp4 = xcam_num;
	        // With no valid camera the method still returns success, starts neither a timer nor an
	        // UpDownLoadExe, and keeps the callback stored at the top.
	        if(tmp4 > 0)
	        {
	            SaCamStdafx2.ssFileWrite(SaCamStdafx2.SSLOG, ("■ SACamControl::DownloadCameraProperty(): 正常にダウンロード開始。全部で" + tmp4) + "台");

	            // タイマー開始 (1秒間隔)
	            Timer1 = new System.Timers.Timer();
	            // The tick handler is attached before Enabled is set, so the first elapsed event
	            // already reaches timer1_Tick. By default System.Timers.Timer raises Elapsed on a
	            // thread-pool thread, here every 1000 ms.
	            Timer1.Elapsed += new ElapsedEventHandler(timer1_Tick);
	            Timer1.Interval = 1000;
	            Timer1.Enabled = true;

	            // スレッドワーク領域設定
	            UpDownLoadExeMode = UpDown.MODE_DOWNLOAD;  // (0：ダンロード実行、2：アップ実行)

	            // ダウンロード実行
	            upDownLoadExe = new UpDownLoadExe(this, UpDown.MODE_DOWNLOAD, xUpDnMode, null);

	            // Success is returned whatever happened to individual cameras; their failures were
	            // already reported through ErrorDownloadEndCallBak and are not reflected in this
	            // code.
	            return MakeDllRetCode(DLL_ERR_SUCCEED,DLL_ERR_SUCCEED);

	        }
	        else
	        {
	            // カメラ情報なしで正常終了
	            return MakeDllRetCode(DLL_ERR_SUCCEED,DLL_ERR_SUCCEED);
	        }
	    }
	    #endregion

    }
}
