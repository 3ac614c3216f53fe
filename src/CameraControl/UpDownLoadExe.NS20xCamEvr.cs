using System;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// 転送実行制御クラス
    public partial class UpDownLoadExe : IDisposable 
    {
        /// 機種番号 NW-484
        private const int ModelNoNw484 = 5;

        #region 下り開始
        /// HTTP GET /cgi-bin/cam_evr [NS20x]
        private int NS20x_d_GET_cgi_cam_evr(int c, int timeout)
        {
            // Step 0 sends the request, step 1 polls it, and step 2 waits for retry_tim[c] to read
            // 0 before going back to step 0. camEvrNumbers[c] selects which command string is
            // fetched on this pass, and it is advanced only after a value has been parsed and
            // stored.
            switch (stepModes[c])
            {
                case 0: // HTTP GET /cgi-bin/cam_evr
                    // Stops any worker still running for this channel before a new request is
                    // started; the same call also comes before every final outcome in step 1.
                    Stop_Thrd(c);
                    // With xUpDnMode 0, which the log text calls pair mode, the whole fetch is
                    // skipped and -1 is passed as the next mode.
                    if (xUpDnMode == 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP GET /cgi-bin/cam_evr は、ペアモードなので、パスして終了");
                        ChangeModeNo(c, -1, 0);
                        return 0;
                    }
                    //>>>>> NW-484
                    String iDownload_file = "";
                    // NW-484 units (model number 5) use their own command table; both tables are
                    // indexed by the same camEvrNumbers[c] value.
                    if (SaCamStdafx2.get_ModelNo(c) == ModelNoNw484)
                    {
                        iDownload_file = Ns202Config.CAM_EVR_CMD_484[camEvrNumbers[c]];
                    }
                    else
                    {
                        iDownload_file = Ns202Config.CAM_EVR_CMD[camEvrNumbers[c]];
                    }
                    //<<<<<

                    if (start_Download_cgi(c, iDownload_file) < 0) //受信処理SPA
                    {
                        // If the request could not be started, the step stays at 0, so the next
                        // call tries to start it again.
                        return (0);
                    }
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET " + iDownload_file);
                    // Moves this channel to step 1 of mode 7, the number this method uses for
                    // itself.
                    ChangeModeNo(c, 7, 1);
                    // The timeout is armed only for the first attempt. On a retry, retry[c] is
                    // above 0, so timeout_timer[c] keeps counting down from its earlier value and
                    // all retries share one budget. For example, with timeout 30 the first attempt
                    // sets 60, and a retry started when 20 remain still has only 20.
                    if (retry[c] == 0)
                    {
                        timeout_timer[c] = timeout * 2;
                    }
                    // rx_timer[c] is zeroed here and compared against 606 in step 1; this method
                    // does not advance it.
                    rx_timer[c] = 0;
                    break;
                case 1: // RX実行中
                    // Polls this channel's GET worker; step 1 is entered repeatedly until
                    // CheckExe() reports a result or the timers run out.
                    http_GET_xx obj1 = tEthe_http_GET_xx[c];
                    // CheckExe() returns a DLL_COMMEND value. RC_PENDND, RC_OK, RC_SUKE2 and
                    // RC_SKIPE each get their own branch, and any other value is handled as an
                    // error.
                    var tAck = obj1.CheckExe();
                    if (tAck == (int)DLL_if.DLL_COMMEND.RC_PENDND) //処理中
                    {
                        // A pending request counts as stalled once rx_timer[c] reaches 606; what
                        // happens next depends on whether the shared timeout has also run out.
                        if (rx_timer[c] >= 606)
                        {
                            // With no timeout left, the fetch ends with a receive-timeout error
                            // and goes to mode 8, the number NS20x_d_cgi_set_server2 uses for
                            // itself; no retry is made.
                            if (timeout_timer[c] == 0)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ① エラー " + 0);
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                            (int)DLL_if.DLLRET_DEV.NW202_DEV
                                            , (int)DLL_if.DLLRET_REQ.RC_REQERR_RCVTIMEOVER);
                                Stop_Thrd(c);
                                ChangeModeNo(c, 8, 0);
                            }
                            else
                            {
                                // Otherwise a retry is counted and step 2 is entered with
                                // retry_tim[c] at 0, so the next call goes straight back to step
                                // 0.
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ② エラー " + 0);
                                retry[c]++;
                                Stop_Thrd(c);
                                ChangeModeNo(c, 7, 2);
                                retry_tim[c] = 0;
                            }
                        }
                    }
                    else if (tAck == (int)DLL_if.DLL_COMMEND.RC_OK)
                    {
                        // The reply is expected to hold the wanted value in the third element that
                        // starts with the marker class="CssTdLJ">. Each of the three searches
                        // below has its own failure branch.
                        String iAck = String.Copy(obj1.ssAckData()); //受信データ
                        Int32 iCfound;
                        iCfound = iAck.IndexOf("class=\"CssTdLJ\">", 0);
                        // No marker at all: the raw reply is logged. If the timeout is spent, a
                        // receive-data error ends the fetch at mode 8; otherwise a retry is set up
                        // with retry_tim[c] at 2, so step 2 waits until that counter reads 0.
                        if (iCfound < 0)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > " + iAck);
                            if (timeout_timer[c] == 0)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ③ エラー ");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                            (int)DLL_if.DLLRET_DEV.NW202_DEV
                                            , (int)DLL_if.DLLRET_REQ.RC_REQERR_RCVDATA);
                                Stop_Thrd(c);
                                ChangeModeNo(c, 8, 0);
                            }
                            else
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ④ エラー ");
                                retry[c]++;
                                Stop_Thrd(c);
                                ChangeModeNo(c, 7, 2);
                                retry_tim[c] = 2;
                            }
                        }
                        else
                        {
                            // Searching from one past the first hit skips that marker and finds
                            // the second.
                            iCfound = iAck.IndexOf("class=\"CssTdLJ\">", iCfound + 1);//2つ目の データを探す
                            if (iCfound < 0)
                            {
                                // Only one marker found: this is handled like the no-marker case,
                                // with its own log labels.
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > " + iAck);
                                if (timeout_timer[c] == 0)
                                {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑤ エラー ");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                                (int)DLL_if.DLLRET_DEV.NW202_DEV
                                                , (int)DLL_if.DLLRET_REQ.RC_REQERR_RCVDATA);
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, 8, 0);
                                }
                                else
                                {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑥ エラー ");
                                    retry[c]++;
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, 7, 2);
                                    retry_tim[c] = 2;
                                }
                            }
                            else
                            {
                                iCfound = iAck.IndexOf("class=\"CssTdLJ\">", iCfound + 1);//3つ目の データを探す
                                // A '<' must also follow the 16-character third marker. Without it
                                // the length computed below would be negative and Substring would
                                // throw.
                                if (iCfound < 0 || iAck.IndexOf("<", iCfound + 16) < 0)
                                {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > " + iAck);
                                    if (timeout_timer[c] == 0)
                                    {
                                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑦ エラー ");
                                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                                    (int)DLL_if.DLLRET_DEV.NW202_DEV
                                                    , (int)DLL_if.DLLRET_REQ.RC_REQERR_RCVDATA);
                                        Stop_Thrd(c);
                                        ChangeModeNo(c, 8, 0);
                                    }
                                    else
                                    {
                                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑧ エラー ");
                                        retry[c]++;
                                        Stop_Thrd(c);
                                        ChangeModeNo(c, 7, 2);
                                        retry_tim[c] = 2;
                                    }
                                }
                                else
                                {
                                    // Worked example: if the third marker starts at index 200, the
                                    // value starts at 216. With the next '<' at 223, tDataSize is
                                    // 7 and the value is characters 216 to 222.
                                    iCfound = iCfound + 16; //"class=\"CssTdLJ\">" = 16文字
                                    Int32 tDataSize = iAck.IndexOf("<", iCfound) - iCfound;
                                    iAck = iAck.Substring(iCfound, tDataSize);
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > " + iAck);

                                    //>>>>>>>>>> NW-484
                                    if (SaCamStdafx2.get_ModelNo(c) == ModelNoNw484)
                                    {
                                        // EEP(NS202)
                                        if (!Ns202CameraExtensions.set_EEP_data_484(c, camEvrNumbers[c], iAck))
                                        {
                                            // If the NW-484 setter rejects the value, this is
                                            // handled like a parse failure: an error ending at
                                            // mode 8 if the timeout is spent, otherwise a retry
                                            // through step 2 with retry_tim[c] at 2.
                                            if (timeout_timer[c] == 0)
                                            {
                                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑫ エラー ");
                                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                                            (int)DLL_if.DLLRET_DEV.NW202_DEV
                                                            , (int)DLL_if.DLLRET_REQ.RC_REQERR_RCVDATA);
                                                Stop_Thrd(c);
                                                ChangeModeNo(c, 8, 0);
                                            }
                                            else
                                            {
                                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑬ エラー ");
                                                retry[c]++;
                                                Stop_Thrd(c);
                                                ChangeModeNo(c, 7, 2);
                                                retry_tim[c] = 2;
                                            }
                                            // This break leaves the whole switch, so the NW-202
                                            // setter below is not reached for an NW-484 unit.
                                            break;
                                        }

                                        // After a value is stored, the worker is stopped and
                                        // camEvrNumbers[c] is replaced by the table entry for the
                                        // current index, which names the next command to fetch.
                                        Stop_Thrd(c);
                                        camEvrNumbers[c] = Ns202Config.CAM_EVR_TBL_484[camEvrNumbers[c]];
                                        // A non-negative next index restarts mode 7 at step 0 with
                                        // retry[c] cleared, so the next command gets a fresh
                                        // timeout. A negative entry ends the chain.
                                        if (camEvrNumbers[c] >= 0)
                                        {
                                            retry[c] = 0;
                                            ChangeModeNo(c, 7, 0);
                                        }
                                        else
                                        {
                                            // At the end of the chain, st_mode 0 finishes the
                                            // download here: with xUpDnMode 1 it continues at mode
                                            // 8, otherwise it ends with -1.
                                            if (st_mode == 0)
                                            {
                                                if (xUpDnMode == 1)
                                                {
                                                    ChangeModeNo(c, 8, 0);
                                                }
                                                else
                                                {
                                                    ChangeModeNo(c, -1, 0);
                                                }
                                            }
                                            else
                                            {
                                                // When st_mode is not 0, the upload data is loaded.
                                                // If that fails, a create-file error is recorded and
                                                // the sequence ends with -1.
                                                if (load_upload_data_SEPA(c) < 0)
                                                {
                                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                                                (int)DLL_if.DLLRET_DEV.NW202_DEV
                                                                , (int)DLL_if.DLLRET_REQ.RC_REQERR_CREATEFILE);

                                                    ChangeModeNo(c, -1, 0);
                                                    break;
                                                }
                                                retry[c] = 0;
                                                // NW-484 continues at mode 9, the number
                                                // NS20x_u_cgi_image_adjust uses. retry[c] is cleared
                                                // first, so that method counts its retries from 0.
                                                ChangeModeNo(c, 9, 0);
                                            }
                                        }
                                        // Every NW-484 path after a successful store leaves the
                                        // switch here, so the NW-202 handling below is skipped.
                                        break; //>>> Model NW-484 NS20x_d_GET_cgi_cam_evr() end
                                    }
                                    // Other units store the value through the NW-202 setter, with
                                    // the same error and retry handling as the NW-484 branch.
                                    if (!Ns202CameraExtensions.set_EEP_data_202(c, camEvrNumbers[c], iAck))
                                    {
                                        if (timeout_timer[c] == 0)
                                        {
                                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑫ エラー ");
                                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                                        (int)DLL_if.DLLRET_DEV.NW202_DEV
                                                        , (int)DLL_if.DLLRET_REQ.RC_REQERR_RCVDATA);
                                            Stop_Thrd(c);
                                            ChangeModeNo(c, 8, 0);
                                        }
                                        else
                                        {
                                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑬ エラー ");
                                            retry[c]++;
                                            Stop_Thrd(c);
                                            ChangeModeNo(c, 7, 2);
                                            retry_tim[c] = 2;
                                        }
                                    }
                                    else
                                    {
                                        Stop_Thrd(c);
                                        // Same next-index walk as the NW-484 branch, but over
                                        // CAM_EVR_TBL.
                                        camEvrNumbers[c] = Ns202Config.CAM_EVR_TBL[camEvrNumbers[c]];
                                        if (camEvrNumbers[c] >= 0)
                                        {
                                            retry[c] = 0;
                                            ChangeModeNo(c, 7, 0);
                                        }
                                        else
                                        {
                                            if (st_mode == 0)
                                            {
                                                if (xUpDnMode == 1)
                                                {
                                                    ChangeModeNo(c, 8, 0);
                                                }
                                                else
                                                {
                                                    ChangeModeNo(c, -1, 0);
                                                }
                                            }
                                            else
                                            {
                                                if (load_upload_data_SEPA(c) < 0)
                                                {
                                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                                                (int)DLL_if.DLLRET_DEV.NW202_DEV
                                                                , (int)DLL_if.DLLRET_REQ.RC_REQERR_CREATEFILE);
                                                    ChangeModeNo(c, -1, 0);
                                                }
                                                else
                                                {
                                                    // Unlike the NW-484 branch, a successful load skips
                                                    // image_adjust and goes to mode 10
                                                    // (NS20x_u_PUT_cgi_cam_evr1), with camEvrNumbers[c]
                                                    // reset to 0.
                                                    camEvrNumbers[c] = 0;
                                                    ChangeModeNo(c, 10, 0);
                                                    retry[c] = 0;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (tAck == (int)DLL_if.DLL_COMMEND.RC_SUKE2)//途中中断指示を受けて中断完了
                    {
                        // RC_SUKE2 means the worker stopped after an interrupt request. The
                        // worker's HTTP state becomes the error code, and control goes to mode 8
                        // with no retry.
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑨ エラー " + 7);
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                    (int)DLL_if.DLLRET_DEV.NW202_DEV
                                    , obj1.CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, 8, 0);
                    }
                    else if (tAck == (int)DLL_if.DLL_COMMEND.RC_SKIPE)//応答監視停止
                    {
                        // RC_SKIPE sets timer_pause[c] and leaves the step unchanged, so polling
                        // continues on the next call.
                        timer_pause[c] = true;
                    }
                    else
                    {
                        // Any other result is logged with its numeric value and ends the fetch at
                        // mode 8, using the worker's HTTP state as the error.
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑩ エラー " + tAck);
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                    (int)DLL_if.DLLRET_DEV.NW202_DEV
                                    , obj1.CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, 8, 0);
                    }
                    break;
                case 2:
                    // Reached only from the retry branches; once retry_tim[c] reads 0, the request
                    // is sent again from step 0. The stall branch sets it to 0, so that retry is
                    // immediate, while the data branches set 2.
                    if (retry_tim[c] == 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑪ エラー ");
                        ChangeModeNo(c, 7, 0);
                    }
                    break;
            }
            return 0;
        }

        /// HTTP POST /cgi-bin/set_server [NS20x]
        private Int32 NS20x_d_cgi_set_server2(Int32 c, Int32 timeout)
        {
            // Posts ftpserver= followed by iFtpServer[c] and waits for the result. Every outcome
            // other than pending or paused ends the sequence with -1, and no retry is made.
            switch (stepModes[c])
            {
                case 0:
                    Stop_Thrd(c);
                    var iUrl = "ftpserver=" + iFtpServer[c];
                    if (start_http_POST_set_server(c, iUrl) < 0) //受信処理SPA
                    {
                        return (0);
                    }
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server?" + iUrl);
                    // Mode 8 is this method's own number; step 1 polls the POST.
                    ChangeModeNo(c, 8, 1);
                    // Unlike the GET step, the timeout is armed on every start here.
                    timeout_timer[c] = timeout * 2;
                    break;
                case 1: // RX実行中
                    // tEthe_http_POST_x[c] is the same worker slot used by the image_adjust and
                    // initial steps.
                    http_POST_x obj1 = tEthe_http_POST_x[c];
                    var tAck = obj1.CheckExe();
                    if (tAck == (int)DLL_if.DLL_COMMEND.RC_PENDND)
                    {
                        // The timeout only counts while CheckEnd() returns
                        // HttpWorkerMarker.MAGIC_WORD.
                        if (obj1.CheckEnd() == (int)HttpWorkerMarker.MAGIC_WORD)
                        {
                            // The receive-timeout error is raised only on a call where the marker
                            // is seen and timeout_timer[c] has already reached 0.
                            if (timeout_timer[c] == 0)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server  NS20x エラー NS20x_d_cgi_set_server2 ①");
                                // Errors here are tagged with the NW_202_2 device code, not the
                                // NW202_DEV code used by the GET step.
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                            (int)DLL_if.DLLRET_DEV.NW_202_2, (int)DLL_if.DLLRET_REQ.RC_REQERR_RCVTIMEOVER);
                                Stop_Thrd(c);
                                ChangeModeNo(c, -1, 0);
                            }
                        }
                        else
                        {
                            // With timeout 30, this sets the counter back to 60 on every such
                            // call.
                            timeout_timer[c] = timeout * 2;
                        }
                    }
                    else if (tAck == (int)DLL_if.DLL_COMMEND.RC_OK)//受信完了
                    {
                        // A completed POST ends the sequence with -1 and records no error.
                        Stop_Thrd(c);
                        ChangeModeNo(c, -1, 0);
                    }
                    else if (tAck == (int)DLL_if.DLL_COMMEND.RC_SKIPE)//応答監視停止
                    {
                        timer_pause[c] = true;
                    }
                    else
                    {
                        // The worker's HTTP state becomes the error, and the sequence ends with
                        // -1.
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server  NS20x エラー NS20x_d_cgi_set_server2 ③");
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                    (int)DLL_if.DLLRET_DEV.NW_202_2
                                    , tEthe_http_POST_x[c].CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, -1, 0);
                    }
                    break;
            } /* switch--e */
            return (0);
        }
        #endregion

        #region 上り開始
        /// アップロードデータ最終確認 [NS20x]
        public static int NS20x_u_start_ready(int c, int timeout)
        {
            // Performs no check and always returns 0.
            return 0;
        }

        /// HTTP POST /cgi-bin/image_adjust [NS20x]
        private Int32 NS20x_u_cgi_image_adjust(Int32 c, Int32 timeout)
        {
            // Posts the black/white setting from get_black_white(c). A timeout, or any failure
            // other than HTTP 403, is retried; counting from retry[c] 0, up to twelve attempts are
            // made in all. Success always continues at mode 10, NS20x_u_PUT_cgi_cam_evr1.
            switch (stepModes[c])
            {
                case 0:
                    Stop_Thrd(c);
                    var iUrl = Ns202CameraExtensions.get_black_white(c);
                    if (start_http_POST_image_adjust(c, iUrl) < 0) //受信処理SPA
                    {
                        return (0);
                    }
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/image_adjust?" + iUrl);
                    // Mode 9 is this method's own number; step 1 polls the POST.
                    ChangeModeNo(c, 9, 1); //次の状態
                    // The first attempt gets a fixed 180 / 10 = 18 on timeout_timer[c], whatever
                    // timeout is passed in.
                    timeout_timer[c] = 180 / 10; //タイムアウト
                    break;
                case 1: // RX実行中
                    http_POST_x obj1 = tEthe_http_POST_x[c];
                    var tAck = obj1.CheckExe();
                    if (tAck == (int)DLL_if.DLL_COMMEND.RC_PENDND)
                    {
                        if (obj1.CheckEnd() == (int)HttpWorkerMarker.MAGIC_WORD)
                        {
                            if (timeout_timer[c] == 0)
                            {
                                // retry[c] is checked before it is incremented. Starting from 0,
                                // failures seen with retry 0 through 10 each lead to a retry, and
                                // the failure seen with retry 11 ends the sequence, so twelve
                                // attempts are made in all.
                                if (retry[c] > 10)
                                {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/image_adjust ① エラー");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                                (int)DLL_if.DLLRET_DEV.NW202_IMAGE_ADJUST
                                                , (int)DLL_if.DLLRET_REQ.RC_REQERR_RCVTIMEOVER);
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, -1, 0);
                                }
                                else
                                {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/image_adjust ② エラー retry " + retry[c]);
                                    retry[c]++;
                                    // Step 2 waits for timeout_timer[c], set here to 80 / 10 = 8,
                                    // to reach 0; step 0 then resends and re-arms it to 18.
                                    timeout_timer[c] = 80 / 10;  //タイムアウト
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, 9, 2);
                                }
                            }
                        }
                        else
                        {
                            // While the worker reports something other than the marker, the
                            // timeout is held at 2, not refilled to timeout*2 as in the other POST
                            // steps.
                            timeout_timer[c] = 2;
                        }
                    }
                    else if (tAck == (int)DLL_if.DLL_COMMEND.RC_OK)//受信完了
                    {
                        var iTmp = obj1.ssAckData();
                        // camEvrNumbers[c] is reset to 0 and retry[c] cleared before continuing at
                        // mode 10, NS20x_u_PUT_cgi_cam_evr1.
                        camEvrNumbers[c] = 0; ///  動画タイムラプス設定 
                        Stop_Thrd(c);
                        ChangeModeNo(c, 10, 0);
                        retry[c] = 0;
                    }
                    else if (tAck == (int)DLL_if.DLL_COMMEND.RC_SKIPE)//応答監視停止
                    {
                        timer_pause[c] = true;
                    }
                    else
                    {
                        // HTTP 403 ends the sequence at once with the status as the error code; no
                        // retry is made for it.
                        if (tEthe_http_POST_x[c].CheckHttpState() == 403)  /* 403 = FORBIDDEN */
                        {
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                        (int)DLL_if.DLLRET_DEV.NW202_IMAGE_ADJUST
                                        , tEthe_http_POST_x[c].CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                        }
                        else
                        {
                            // Other failures share the retry limit of the timeout branch, but step
                            // 2 waits only 2 on timeout_timer[c] instead of 8.
                            if (retry[c] > 10)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > エラー NS20x_u_cgi_image_adjust ③");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                            (int)DLL_if.DLLRET_DEV.NW202_IMAGE_ADJUST
                                            , tEthe_http_POST_x[c].CheckHttpState());
                                Stop_Thrd(c);
                                ChangeModeNo(c, -1, 0);
                            }
                            else
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/image_adjust ③ エラー retry " + retry[c]);
                                retry[c]++;
                                timeout_timer[c] = 2;  //タイムアウト
                                Stop_Thrd(c);
                                ChangeModeNo(c, 9, 2);
                            }
                        }
                    }
                    break;
                case 2:
                    // Once the wait set by a retry branch reaches 0, the POST is sent again from
                    // step 0.
                    if (timeout_timer[c] == 0)
                    {
                        ChangeModeNo(c, 9, 0);
                    }
                    break;
            } /* swietch-e */
            return (0);
        }

        /// CGI_CAM-EVR1送信(HTTP POST)実行 [NS20x]
        private int NS20x_u_PUT_cgi_cam_evr1(Int32 c, Int32 timeout)
        {
            // Sends the cam_evr1 POST and follows the worker's progress count from CheckEnd(). The
            // timeout is measured from the last change in that count, and every outcome, error or
            // not, continues at mode 11, NS20x_u_PUT_cgi_cam_evr2.
            switch (stepModes[c])
            {
                case 0:
                    //データ送信開始
                    Stop_Thrd(c);
                    // In pair mode (xUpDnMode 0), mode 14 and step 0 are written directly and this
                    // POST is skipped; the log text names the target as the FTP upload.
                    if (xUpDnMode == 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr1 は、ペアモードなのでパスして、FTPアップにジャンプ");
                        mode[c] = 14;
                        stepModes[c] = 0;
                        break;
                    }
                    if (start_http_POST_cam_evr1(c) < 0) //受信処理NS20x
                    {
                        return (0);
                    }
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr1");
                    ChangeModeNo(c, 10, 1);          //次の状態
                    timeout_timer[c] = timeout * 2;  //タイムアウト
                    // cnt_cam_evr1[c] holds the last progress count seen and ctx_cam_evr1[c] holds
                    // that count divided by 16 at the last log line; both start at 0.
                    cnt_cam_evr1[c] = 0;
                    ctx_cam_evr1[c] = 0;
                    break;
                case 1:
                    // This step uses its own worker array, tEthe_http_POST_e1, and reads
                    // CheckEnd() as a progress count instead of comparing it with the marker.
                    http_POST_e1 obj1 = tEthe_http_POST_e1[c];
                    Int32 tAck = obj1.CheckExe();
                    if (tAck == (int)DLL_if.DLL_COMMEND.RC_PENDND)
                    {
                        // An unchanged count means no progress since the last call, so only then
                        // can the timeout end the request; the break also skips the progress log.
                        if (cnt_cam_evr1[c] == obj1.CheckEnd())
                        {
                            if (timeout_timer[c] == 0)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr1 ① エラー ");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                            (int)DLL_if.DLLRET_DEV.NW202_CAM_EVR
                                            , (int)DLL_if.DLLRET_REQ.RC_REQERR_RCVTIMEOVER);
                                Stop_Thrd(c);
                                ChangeModeNo(c, 11, 0);
                                break;
                            }
                        }
                        else
                        {
                            // A changed count is stored and the timeout is refilled to timeout*2,
                            // so the transfer does not time out while the count keeps changing.
                            cnt_cam_evr1[c] = obj1.CheckEnd();
                            timeout_timer[c] = timeout * 2;
                        }
                        Int32 value = cnt_cam_evr1[c];
                        // A log line is written each time count / 16 changes. If the count moves
                        // from 15 to 17, 17 / 16 = 1 differs from the stored 0, so it logs that 18
                        // commands finished and stores 1. The next line comes once the count
                        // reaches 32.
                        if ((value / 16) != ctx_cam_evr1[c])
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr1 OK " + (value + 1) + "個のコマンドが終了");
                            ctx_cam_evr1[c] = cnt_cam_evr1[c] / 16;
                        }
                    }
                    else if (tAck == (int)DLL_if.DLL_COMMEND.RC_OK)//送信完了
                    {
                        // Completion, cancel and other failures all go to mode 11; only the error
                        // field tells them apart.
                        Stop_Thrd(c);
                        ChangeModeNo(c, 11, 0);
                    }
                    else if (tAck == (int)DLL_if.DLL_COMMEND.RC_CANCEL)//切断処理中の場合
                    {
                        // RC_CANCEL gets its own branch here, which the GET and the marker-based
                        // POST steps do not have.
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr1 ② エラー ");
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                    (int)DLL_if.DLLRET_DEV.NW202_CAM_EVR
                                    , tEthe_http_POST_e1[c].CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, 11, 0);
                    }
                    else if (tAck == (int)DLL_if.DLL_COMMEND.RC_SKIPE)//応答監視停止
                    {
                        timer_pause[c] = true;
                    }
                    else
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr1 ③ エラー ");
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                    (int)DLL_if.DLLRET_DEV.NW202_CAM_EVR
                                    , tEthe_http_POST_e1[c].CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, 11, 0);
                    }
                    break;
            } /* switch--e */
            return 0;
        }

        /// CGI_CAM-EVR2送信(HTTP POST)実行 [NS20x]
        private int NS20x_u_PUT_cgi_cam_evr2(Int32 c, Int32 timeout)
        {
            // Uses the same progress-based timeout and logging as the cam_evr1 step, but logs the
            // count as bytes without adding 1, and every outcome continues at mode 12.
            switch (stepModes[c])
            {
                case 0:
                    //データ送信開始
                    Stop_Thrd(c);
                    // NW-484 units skip this POST; mode 12 and step 0 are written directly.
                    if (SaCamStdafx2.get_ModelNo(c) == ModelNoNw484)
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr2 は、NW484なのでパスして、POST /cgi-bin/image_adjust?black_white=xx にジャンプ");
                        mode[c] = 12; /* HTTP POST /cgi-bin/image_adjust?black_white=xx */
                        stepModes[c] = 0;
                        break;
                    }
                    if (start_http_POST_cam_evr2(c) < 0) //受信処理SPA
                    {
                        return (0);
                    }
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr2");
                    ChangeModeNo(c, 11, 1);          //次の状態
                    timeout_timer[c] = timeout * 2;  //タイムアウト
                    cnt_cam_evr2[c] = 0;
                    ctx_cam_evr2[c] = 0;
                    break;
                case 1:
                    // tEthe_http_POST_e2 is this step's own worker array, and its CheckEnd() is
                    // read as a progress count like the cam_evr1 worker's.
                    http_POST_e2 obj1 = tEthe_http_POST_e2[c];
                    Int32 tAck = obj1.CheckExe();
                    if (tAck == (int)DLL_if.DLL_COMMEND.RC_PENDND)
                    {
                        if (cnt_cam_evr2[c] == obj1.CheckEnd())
                        {
                            if (timeout_timer[c] == 0)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr2 ① エラー ");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                            (int)DLL_if.DLLRET_DEV.NW202_CAM_EVR
                                            , (int)DLL_if.DLLRET_REQ.RC_REQERR_RCVTIMEOVER);
                                Stop_Thrd(c);
                                ChangeModeNo(c, 12, 0);
                                break;
                            }
                        }
                        else
                        {
                            cnt_cam_evr2[c] = obj1.CheckEnd();
                            timeout_timer[c] = timeout * 2;
                        }
                        // With the count at 40, 40 / 16 = 2, so a line reporting 40 bytes is
                        // written if the stored value was not already 2.
                        Int32 value = cnt_cam_evr2[c];
                        if ((value / 16) != ctx_cam_evr2[c])
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr2 OK " + (value) + "bytes");
                            ctx_cam_evr2[c] = cnt_cam_evr2[c] / 16;
                        }
                    }
                    else if (tAck == (int)DLL_if.DLL_COMMEND.RC_OK)//送信完了
                    {
                        Stop_Thrd(c);
                        ChangeModeNo(c, 12, 0);
                    }
                    else if (tAck == (int)DLL_if.DLL_COMMEND.RC_CANCEL)//切断処理中の場合
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr2 ② エラー ");
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                    (int)DLL_if.DLLRET_DEV.NW202_CAM_EVR
                                    , tEthe_http_POST_e2[c].CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, 12, 0);
                    }
                    else if (tAck == (int)DLL_if.DLL_COMMEND.RC_SKIPE)//応答監視停止
                    {
                        timer_pause[c] = true;
                    }
                    else
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr2 ③ エラー ");
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                    (int)DLL_if.DLLRET_DEV.NW202_CAM_EVR
                                    , tEthe_http_POST_e2[c].CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, 12, 0);
                    }
                    break;
            } /* switch--e */
            return 0;
        }

        /// HTTP POST /cgi-bin/initial [NS20x]
        private Int32 NS20x_u_cgi_initial_res(Int32 c, Int32 timeout)
        {
            // Sends the restart command and then waits 118 on timeout_timer[c] before continuing
            // at mode 13. This wait follows completion and also any failure other than a timeout;
            // only a timeout while the marker is seen ends the sequence with -1.
            switch (stepModes[c])
            {
                case 0:
                    Stop_Thrd(c);
                    string iData;
                    //>>>>> NW-484
                    if (SaCamStdafx2.get_ModelNo(c) == ModelNoNw484)
                    {
                        // NW-484 units are sent cmd=reset; all others are sent cmd=restart.
                        iData = "cmd=reset";
                    }
                    else
                    {
                        iData = "cmd=restart";
                    }
                    //<<<<<

                    if (start_http_POST_initial(c, iData) < 0) //受信処理SPA
                    {
                        return (0);
                    }
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/initial?" + iData);
                    // Mode 12 is this method's own number; step 1 polls the POST.
                    ChangeModeNo(c, 12, 1);
                    timeout_timer[c] = timeout * 2;
                    break;
                case 1: // RX実行中
                    http_POST_x obj1 = tEthe_http_POST_x[c];
                    var tAck = obj1.CheckExe();
                    if (tAck == (int)DLL_if.DLL_COMMEND.RC_PENDND)
                    {
                        // As in the set_server step, the timeout counts down only while CheckEnd()
                        // returns the marker, and it is refilled to timeout*2 otherwise.
                        if (obj1.CheckEnd() == (int)HttpWorkerMarker.MAGIC_WORD)
                        {
                            if (timeout_timer[c] == 0)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/initial ① エラー ");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(
                                            (int)DLL_if.DLLRET_DEV.NW202_INITIAL
                                            , (int)DLL_if.DLLRET_REQ.RC_REQERR_RCVTIMEOVER);
                                Stop_Thrd(c);
                                ChangeModeNo(c, -1, 0);
                            }
                        }
                        else
                        {
                            timeout_timer[c] = timeout * 2;
                        }
                    }
                    else if (tAck == (int)DLL_if.DLL_COMMEND.RC_OK)//受信完了
                    {
                        // Step 2 then waits for this counter to reach 0 before moving to mode 13.
                        timeout_timer[c] = 118; //追加 再起動 40~110sec
                        Stop_Thrd(c);
                        ChangeModeNo(c, 12, 2);
                    }
                    else if (tAck == (int)DLL_if.DLL_COMMEND.RC_SKIPE)//応答監視停止
                    {
                        timer_pause[c] = true;
                    }
                    else
                    {
                        /* initial発行後は切断されたものとして再接続する */
                        timeout_timer[c] = 118; //追加 再起動 40~110sec
                        // Handled the same as success, and no error is recorded in this branch.
                        Stop_Thrd(c);
                        ChangeModeNo(c, 12, 2);
                    }
                    break;
                case 2:
                    // After the wait, the worker is stopped again and mode 13 starts at step 0.
                    if (timeout_timer[c] == 0)
                    {
                        Stop_Thrd(c);
                        ChangeModeNo(c, 13, 0);
                    }
                    break;
            }
            return 0;
        }
        #endregion
    }
} /* namespace */
