/*
 * Drives a per-channel step machine for the NT3x4 upload sequence. Each method is called
 * repeatedly with a channel index c and reads stepModes[c]: at step 0 it starts a request, and at
 * later steps it polls the running transfer or waits for a timer, then hands off through
 * ChangeModeNo. The requests are two cam_evr POSTs, an FTP upload, a reset POST, ping waits, and
 * POSTs for SNMP, bandwidth and network speed. All state lives in arrays indexed by c
 * (timeout_timer, retry, rx_timer, the cnt_/ctx_ counters and the tEthe_ transfer objects), so
 * each channel advances on its own. Failures store a code from DeviceCtrl.MakeDllRetCode in
 * SaCamStdafx2.ether_cam[c].error.
 */
using System;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    public partial class UpDownLoadExe : IDisposable
    {
        /// <summary>
        /// Posts the first cam_evr data set through tEthe_http_POST_e1[c]. Step 0 starts the POST,
        /// arms timeout_timer with twice timeout and clears the progress counters; step 1 polls
        /// once per call. Every outcome except PROCEED and PAUSE stops the transfer and goes to
        /// MD_NT3x4_u_PUT_cgi_cam_evr1 + 1 at step 0. Success and failure therefore share the next
        /// mode and differ only in whether ether_cam[c].error was set. Every path returns 0.
        /// </summary>
        private int NT3x4_u_PUT_cgi_cam_evr1(int c, int timeout)
        {
            int ret;
            http_POST_e1 h1;
            int t;

            // A failed start returns before ChangeModeNo, so this method leaves the step at 0 and
            // the next call tries to start again.
            int sd = stepModes[c];
            if (sd == 0)
            {
                Stop_Thrd(c);

                //送信設定開始
                if (start_http_POST_cam_evr1(c) < 0) return 0;

                SaCamStdafx2.ssFileWrite(c, mode[c] +  ". > HTTP POST /cgi-bin/cgi_cam_evr1");
                ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_PUT_cgi_cam_evr1, 1);
                // The shift doubles timeout, so timeout 5 arms the timer with 10; the HTTP methods
                // below arm it the same way.
                timeout_timer[c] = timeout << 1;
                // Both counters must start at 0 so the first byte count seen in step 1 counts as
                // progress and the first log line is judged from zero.
                cnt_cam_evr1[c] = 0;
                ctx_cam_evr1[c] = 0;
            }
            else if (sd == 1)
            {
                h1 = tEthe_http_POST_e1[c];
                ret = h1.CheckExe();
                if (ret == (int)NT3x4Step.RULT_PROCEED)
                {
                    //1秒以上、受信がきていない場合はエラー
                    if (cnt_cam_evr1[c] == h1.CheckEnd())
                    {
                        // Stall check: the POST fails with a timeout code only when CheckEnd
                        // reports the same count as the last poll and the timer has reached 0. Any
                        // new count takes the else branch and re-arms the timer, so the limit
                        // bounds silence, not total transfer time.
                        if (timeout_timer[c] == 0)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] +  ". > HTTP POST /cgi-bin/cgi_cam_evr1 ① エラー ");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((int)NT3x4Step.ERR_NT3x4DL, (int)NT3x4Step.ERR_CODE_TIMEOUT);
                            Stop_Thrd(c);
                            ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_PUT_cgi_cam_evr1 + 1, 0);
                            // Returning here skips the progress log below for a transfer that has
                            // just been failed.
                            return 0;
                        }
                    }
                    else
                    {
                        // Storing the latest count is what lets the next poll tell a stall from
                        // progress.
                        cnt_cam_evr1[c] = h1.CheckEnd();
                        timeout_timer[c] = timeout << 1;	/* 1秒以上、受信がきていない場合はエラー */
                    }

                    t = cnt_cam_evr1[c];//BYTES

                    // A log line is written each time the count crosses a multiple of 16. With ctx
                    // at 0 and a count of 35, 35/16 = 2 differs, so it logs and ctx becomes 2.
                    // Counts 36 to 47 stay at 2 and log nothing, and 48 gives 3 and logs again.
                    if ((t / 16) != ctx_cam_evr1[c])
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] +  ". > HTTP POST /cgi-bin/cgi_cam_evr1 OK " + (t + 1) + "個のコマンドが終了");
                        ctx_cam_evr1[c] = cnt_cam_evr1[c] / 16;
                    }
                }
                else if (ret == (int)NT3x4Step.RULT_COMPLETED)
                {
                    // Success sets no error code and leaves through the same mode as the failures
                    // below.
                    Stop_Thrd(c);
                    ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_PUT_cgi_cam_evr1 + 1, 0);
                }
                else if (ret == (int)NT3x4Step.RULT_BROKEN_PIPE)
                {
                    // Broken pipe and any unlisted result are handled alike and differ only in the
                    // log marker. The detail code comes from the transfer's CheckHttpState, not
                    // from the timeout constant.
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr1 ② エラー ");

                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((int)NT3x4Step.ERR_NT3x4DL, tEthe_http_POST_e1[c].CheckHttpState());
                    Stop_Thrd(c);
                    ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_PUT_cgi_cam_evr1 + 1, 0);
                }
                else if (ret == (int)NT3x4Step.RULT_PAUSE)
                {
                    // PAUSE only raises timer_pause[c]; the step stays at 1 and the timer is not
                    // re-armed, so the next call simply polls again.
                    timer_pause[c] = true;
                }
                else
                {
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr1 ③ エラー ");
 
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((int)NT3x4Step.ERR_NT3x4DL, tEthe_http_POST_e1[c].CheckHttpState());
                    Stop_Thrd(c);
                    ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_PUT_cgi_cam_evr1 + 1, 0);
                }
            }
            return 0;
        }

        /// <summary>
        /// Follows the same start-and-poll pattern as the first cam_evr method, using
        /// tEthe_http_POST_e2[c] and its own cnt_cam_evr2 and ctx_cam_evr2 counters. Every exit,
        /// success included, goes to MD_NT3x4_u_PUT_cgi_cam_evr2 + 2 rather than + 1. The stall
        /// timeout passes the literal 5003 as its detail code instead of ERR_CODE_TIMEOUT.
        /// </summary>
        private int NT3x4_u_PUT_cgi_cam_evr2(int c, int timeout)
        {
            int ret;
            http_POST_e2 h1;
            int t;

            int sd = stepModes[c];
            if (sd == 0)
            {
                Stop_Thrd(c);


                //送信設定開始
                if (start_http_POST_cam_evr2(c) < 0) return 0;

                SaCamStdafx2.ssFileWrite(c, mode[c] +  ". > HTTP POST /cgi-bin/cgi_cam_evr");
                ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_PUT_cgi_cam_evr2, 1);
                // The timer is armed after ChangeModeNo, so step 1 starts from a full doubled
                // timeout.
                timeout_timer[c] = timeout << 1;
                cnt_cam_evr2[c] = 0;
                ctx_cam_evr2[c] = 0;
            }
            else if (sd == 1)
            {
                h1 = tEthe_http_POST_e2[c];
                ret = h1.CheckExe();
                if (ret == (int)NT3x4Step.RULT_PROCEED)
                {
                    //1秒以上、受信がきていない場合はエラー
                    if (cnt_cam_evr2[c] == h1.CheckEnd())
                    {
                        // The same stall rule applies: an unchanged CheckEnd count plus an expired
                        // timer fails the POST, and any change re-arms the timer.
                        if (timeout_timer[c] == 0)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] +  ". > HTTP POST /cgi-bin/cgi_cam_evr ① エラー ");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((int)NT3x4Step.ERR_NT3x4DL, 5003);
                            Stop_Thrd(c);
                            ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_PUT_cgi_cam_evr2 + 2, 0);
                            return 0;
                        }
                    }
                    else
                    {
                        cnt_cam_evr2[c] = h1.CheckEnd();
                        timeout_timer[c] = timeout << 1;	/* 1秒以上、受信がきていない場合はエラー */
                    }

                    t = cnt_cam_evr2[c];
                    // Logging uses the same multiple-of-16 scheme, but this log prints the raw
                    // count t.
                    if ((t / 16) != ctx_cam_evr2[c])
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] +  ". > HTTP POST /cgi-bin/cgi_cam_evr OK " + t + "bytes");
	                    ctx_cam_evr2[c] = cnt_cam_evr2[c] / 16;
                    }
                }
                else if (ret == (int)NT3x4Step.RULT_COMPLETED)
                {
                    Stop_Thrd(c);
                    // Completion stops the transfer and goes to the same + 2 mode as the error
                    // branches, without setting an error code.
                    ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_PUT_cgi_cam_evr2 + 2, 0);
                }
                else if (ret == (int)NT3x4Step.RULT_BROKEN_PIPE)
                {
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr ② エラー ");

                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((int)NT3x4Step.ERR_NT3x4DL, tEthe_http_POST_e2[c].CheckHttpState());
                    Stop_Thrd(c);
                    ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_PUT_cgi_cam_evr2 + 2, 0);
                }
                else if (ret == (int)NT3x4Step.RULT_PAUSE)
                {
                    // PAUSE leaves step and timer unchanged, so polling resumes on the next call.
                    timer_pause[c] = true;
                }
                else
                {
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr ③ エラー ");

                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((int)NT3x4Step.ERR_NT3x4DL, tEthe_http_POST_e2[c].CheckHttpState());
                    Stop_Thrd(c);
                    ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_PUT_cgi_cam_evr2 + 2, 0);
                }
            }
            return 0;
        }

        /// <summary>
        /// Posts cmd=reset to /cgi-bin/initial, waits a fixed delay, and then hands over to the
        /// ping wait. Only a stall timeout is reported as an error, with mode -1. COMPLETED and any
        /// other non-PAUSE result both load NT3x4_reset_wait_timer and go to step 2, so other
        /// results are not reported here. Step 2 waits for timeout_timer[c] to reach 0 and then
        /// moves to MD_NT3x4_u_wait_ping3 + 1 at step 0.
        /// </summary>
        private int NT3x4_u_cgi_initial_res(int c, int timeout)
        {
            int ret;

            int sd = stepModes[c];
            if (sd == 0)
            {
                Stop_Thrd(c);

                //送信設定開始
                string para = "cmd=reset";
                if (start_http_POST_initial(c, para) < 0) return 0;
                SaCamStdafx2.ssFileWrite(c, mode[c] +  ". > HTTP POST /cgi-bin/initial");
                // Unlike the cam_evr methods, step 0 already switches to
                // MD_NT3x4_u_cgi_initial_res + 1 at step 1.
                ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_cgi_initial_res + 1, 1);
                timeout_timer[c] = timeout << 1;
            }
            else if (sd == 1)
            {
                http_POST_x h = tEthe_http_POST_x[c];
                ret = h.CheckExe();
                if (ret == (int)NT3x4Step.RULT_PROCEED)
                {
                    int i = h.CheckEnd();
                    // A CheckEnd value of 9000 counts as no progress. Any other value re-arms the
                    // timer, and the POST fails only once the timer is 0 while 9000 is reported.
                    if (i == 9000)
                    {
                        if (timeout_timer[c] == 0)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] +  ". > HTTP POST /cgi-bin/initial ① エラー ");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((int)NT3x4Step.ERR_EXEC_INITIAL, (int)NT3x4Step.ERR_CODE_TIMEOUT);
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                        }
                    }
                    else
                    {
                        timeout_timer[c] = timeout << 1;	/* 1秒以上、受信がきていない場合はエラー */
                    }
                }
                else if (ret == (int)NT3x4Step.RULT_COMPLETED)
                {
                    // The reset wait replaces the request timeout, so step 2 measures the delay
                    // from this poll.
                    timeout_timer[c] = (int)ConstTimer.NT3x4_reset_wait_timer;
                    Stop_Thrd(c);
                    ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_cgi_initial_res + 1, 2);
                }
                else if (ret == (int)NT3x4Step.RULT_PAUSE)
                {
                    timer_pause[c] = true;
                }
                else
                {
                    // Non-completed results take the same path as completion: the wait is loaded,
                    // the transfer stopped and step 2 entered.
                    timeout_timer[c] = (int)ConstTimer.NT3x4_reset_wait_timer;
                    Stop_Thrd(c);
                    ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_cgi_initial_res + 1, 2);
                }
            }
            else if (sd == 2)
            {
                // Step 2 only waits. Once the timer is 0 it stops the transfer and enters the ping
                // wait at step 0.
                if (timeout_timer[c] == 0)
                {
                    Stop_Thrd(c);
                    ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_wait_ping3 + 1, 0);
                }
            }
            return 0;
        }

        /// <summary>
        /// Uploads the file logged as system.cfg through tEthe_ftp_Up_Down[c]. After success it
        /// waits before moving to MD_NT3x4_u_cgi_initial_res + 1 at step 0. Mode numbers are
        /// literals: 11 during the upload and the wait, 8 on any failure. Unlike the HTTP methods,
        /// step 1 never re-arms the timer on progress, so the doubled timeout set in step 0 bounds
        /// the whole upload.
        /// </summary>
        private int NT3x4_u_FTP_upload(int c, int timeout)
        {
            int ret;


            int sd = stepModes[c];
            if (sd == 0)
            {
                Stop_Thrd(c);

                // If the upload cannot start, the transfer is stopped and the step stays at 0, so
                // the next call tries to start again.
                if (start_ftp_Up_NT304(c) < 0)
                {
                    Stop_Thrd(c);
                    return 0;
                }

                SaCamStdafx2.ssFileWrite(c, mode[c] +  ". > FTP PUT \"system.cfg\"");
                ChangeModeNo(c, 11, 1);
                timeout_timer[c] = timeout << 1;
            }
            else if (sd == 1)
            {
                ret = tEthe_ftp_Up_Down[c].CheckExe();
                if (ret == (int)NT3x4Step.RULT_PROCEED)
                {
                    //1秒以上、受信がきていない場合はエラー
                    if (timeout_timer[c] == 0)
                    {
                        // Hitting the timer during PROCEED fails the upload with ERR_FTP_UP and
                        // ERR_CODE_TIMEOUT and switches to mode 8.
                        SaCamStdafx2.ssFileWrite(c, mode[c] +  ". > FTP PUT \"system.cfg\" ① エラー " + 0);
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((int)NT3x4Step.ERR_FTP_UP, (int)NT3x4Step.ERR_CODE_TIMEOUT);
                        Stop_Thrd(c);
                        ChangeModeNo(c, 8, 0);
                    }
                }
                else if (ret == (int)NT3x4Step.RULT_COMPLETED)
                {
                    Stop_Thrd(c);
                    ChangeModeNo(c, 11, 2);
                    // 28 is the wait that step 2 checks before the reset step is entered.
                    timeout_timer[c] = 28;
                }
                else if (ret == (int)NT3x4Step.RULT_PAUSE)
                {
                    timer_pause[c] = true;
                }
                else
                {
                    SaCamStdafx2.ssFileWrite(c, mode[c] +  ". > FTP PUT \"system.cfg\" ② エラー " + ret);
                    // Any result other than PROCEED, COMPLETED or PAUSE is logged with its raw
                    // value. The FTP status code from CheckStatusCode becomes the detail of the
                    // error.
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((int)NT3x4Step.ERR_FTP_UP, tEthe_ftp_Up_Down[c].CheckStatusCode());
                    Stop_Thrd(c);
                    ChangeModeNo(c, 8, 0);
                }
            }
            else if (sd == 2)
            {
                // Step 2 calls no Stop_Thrd; it only waits for the timer and then enters the reset
                // mode at step 0.
                if (timeout_timer[c] == 0)
                {
                    ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_cgi_initial_res + 1, 0);
                }
            }
            return 0;
        }

        /// <summary>
        /// Waits until the camera has answered three pings before moving to the SNMP step. Step 0
        /// starts a ping with argument 5, and step 1 checks it only once rx_timer[c] reaches 10. A
        /// success switches to pings with argument 1, which step 2 checks whenever rx_timer[c]
        /// reaches 2. A TIMEOUT in step 1 or 2 restarts with argument 5, clears retry[c] and
        /// resumes at step 1. After three replies, step 3 waits out timeout_timer[c] = 18 and then
        /// enters MD_NT3x4_u_cgi_set_snmp at step 0.
        /// </summary>
        private int NT3x4_u_wait_ping3(int c, int timeout)
        {
            int sd = stepModes[c];
            if (sd == 0)
            {
                Stop_Thrd(c);

                //送信設定開始
                if (start_icmp_ping(c, 5) < 0) return 0;

                SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > PING 開始");
                // rx_timer[c] is cleared at every ping start, so the 10 and 2 thresholds below are
                // measured from the latest start.
                rx_timer[c] = 0;
                ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_wait_ping3 + 1, 1);
                retry[c] = 0;
                // This is the only place the overall ping timer is armed for steps 1 and 2.
                // Restarts after a ping TIMEOUT do not re-arm it, so the full three-reply wait
                // must fit in twice timeout.
                timeout_timer[c] = timeout << 1;
            }
            //受信完了 
            else if (sd == 1)
            {
                // Before rx_timer[c] reaches 10 the method returns at once without checking the
                // ping. That early return also skips the overall timeout check at the end.
                if (rx_timer[c] >= 10)
                {
                    int ret = tEthe_icmp_ping_x[c].CheckExe();
                    if (ret == (int)NT3x4Step.RULT_COMPLETED)
                    {
                        Stop_Thrd(c);
                        // The argument-5 ping is stopped and one with argument 1 is started for
                        // the remaining replies; retry[c] = 1 records that the first reply has
                        // arrived.
                        if (start_icmp_ping(c, 1) < 0) return 0;

                        SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > PING 1個目受信完了");

                        rx_timer[c] = 0;
                        ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_wait_ping3 + 1, 2);
                        retry[c] = 1;
                    }
                    else if (ret == (int)NT3x4Step.RULT_TIMEOUT)
                    {
                        Stop_Thrd(c);
                        // Restarting with argument 5 and retry 0 without ChangeModeNo keeps the
                        // method in step 1, so counting begins again from the first reply.
                        if (start_icmp_ping(c, 5) < 0) return 0;

                        SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > PING ５秒間隔で受信エラー １個目からやり直し");

                        rx_timer[c] = 0;
                        retry[c] = 0;
                    }
                    else if (ret == (int)NT3x4Step.RULT_PAUSE)
                    {
                        timer_pause[c] = true;
                    }
                    else
                    {
                        // Any other result means the ping is still running. The method logs and
                        // returns, again bypassing the overall timeout check.
                        SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > PING ５秒送信中  まだ、待ち");
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }
            //受信完了 
            else if (sd == 2)
            {
                if (rx_timer[c] >= 2)
                {
                    int ret = tEthe_icmp_ping_x[c].CheckExe();
                    if (ret == (int)NT3x4Step.RULT_COMPLETED)
                    {
                        // Trace: retry[c] is 1 on entering step 2. The next reply makes it 2,
                        // which is logged and followed by a new ping; the one after makes it 3,
                        // which meets the limit and moves to step 3.
                        retry[c]++;
                        if (retry[c] >= 3)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > PING 3回受信完了");
                            ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_wait_ping3 + 1, 3);
                            // 18 is the wait step 3 checks before the SNMP step. The early return
                            // keeps the overall timeout check from judging this new timer value.
                            timeout_timer[c] = 18;
                            return 0;
                        }
                        else
                        {
                            Stop_Thrd(c);
                            if (start_icmp_ping(c, 1) < 0) return 0;

                            SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > PING " + retry[c] + "個目受信完了");

                            rx_timer[c] = 0;
                        }
                    }
                    else if (ret == (int)NT3x4Step.RULT_TIMEOUT)
                    {
                        Stop_Thrd(c);
                        if (start_icmp_ping(c, 5) < 0) return 0;

                        SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > PING １秒間隔で受信エラー １個目からやり直し");

                        rx_timer[c] = 0;
                        // A timeout in step 2 drops back to step 1, which again waits for
                        // rx_timer[c] to reach 10 before checking.
                        ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_wait_ping3 + 1, 1);
                        retry[c] = 0;
                    }
                    else if (ret == (int)NT3x4Step.RULT_PAUSE)
                    {
                        timer_pause[c] = true;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }
            else if (sd == 3)
            {
                if (timeout_timer[c] == 0)
                {
                    // retry[c] is cleared before the SNMP step, so the next method that counts
                    // with it starts from 0.
                    Stop_Thrd(c);
                    retry[c] = 0;
                    ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_cgi_set_snmp, 0);
                }
                return 0;
            }
            // The overall timeout check runs after step 0 and after any step 1 or 2 branch that
            // did not return early; it re-reads stepModes[c] rather than using sd. With the timer
            // at 0, the wait fails with MakeDllRetCode(7014, 5003) and mode -1.
            if (stepModes[c] != 3)
            {
                if (timeout_timer[c] == 0)
                {
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING タイムアウトエラーで異常終了");
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7014, 5003);
                    Stop_Thrd(c);
                    ChangeModeNo(c, -1, 0);
                }
            }
            return 0;
        }


        /// <summary>
        /// Posts four SNMP values for channel c from CamNT304Ext and, on success, moves to
        /// MD_NT3x4_u_cgi_set_snmp + 3 at step 0. Step 1 uses the same 9000 no-progress test as the
        /// reset POST. A stall timeout, or any result other than PROCEED, COMPLETED or PAUSE, sets
        /// an ERR_EXEC_setsnmp code and passes -1 as the mode.
        /// </summary>
        private int NT3x4_cgi_set_snmp(int c, int timeout)
        {
            string s = null;
            int ret;
            int sd = stepModes[c];
            if (sd == 0)
            {
                Stop_Thrd(c);

                // s starts as null, and C# string concatenation treats null as empty. The body is
                // therefore syslocation=A&community=B&sysname=C&syscontact=D, with no leading
                // ampersand.
                s += "syslocation=" + CamNT304Ext.get_sSyslocationE_304(c);
                s += "&community=" + CamNT304Ext.get_sCommunityE_304(c);
                s += "&sysname=" + CamNT304Ext.get_sSysnameE_304(c);
                s += "&syscontact=" + CamNT304Ext.get_sSyscontactE_304(c);

                //送信設定開始
                if (start_http_POST_set_snmp(c, s) < 0) return 0;

                // The full body is written to the log, including the community value.
                SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > POST /cgi-bin/set_snmp?" + s);

                ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_cgi_set_snmp + 1, 1);
                timeout_timer[c] = timeout << 1;
            }
            else if (sd == 1)
            {
                http_POST_x h = tEthe_http_POST_x[c];
                ret = h.CheckExe();
                if (ret == (int)NT3x4Step.RULT_PROCEED)
                {
                    int i = h.CheckEnd();
                    if (i == 9000)
                    {
                        if (timeout_timer[c] == 0)
                        {
                            // This stall timeout writes no log line before setting the error; only
                            // the error code records it.
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((int)NT3x4Step.ERR_EXEC_setsnmp, (int)NT3x4Step.ERR_CODE_TIMEOUT);
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                        }

                    }
                    else
                    {
                        timeout_timer[c] = timeout << 1;	/* 1秒以上、受信がきていない場合はエラー */
                    }
                }
                else if (ret == (int)NT3x4Step.RULT_COMPLETED)
                {
                    Stop_Thrd(c);
                    ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_cgi_set_snmp + 3, 0);
                }
                else if (ret == (int)NT3x4Step.RULT_PAUSE)
                {
                    timer_pause[c] = true;
                }
                else
                {
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((int)NT3x4Step.ERR_EXEC_setsnmp, tEthe_http_POST_x[c].CheckHttpState());
                    Stop_Thrd(c);
                    ChangeModeNo(c, -1, 0);
                }
            }
            return 0;
        }

        /// <summary>
        /// Posts bandwidth= with the value from get_iBandWidth_304 and retries on failure. A stall
        /// timeout or any other non-PAUSE result waits 8 in step 2 and then returns to step 0 to
        /// post again, counting the attempt in retry[c]. Only when retry[c] is above 20 does it set
        /// an ERR_EXEC_setband code and pass -1 as the mode. Success zeroes the timer and goes to
        /// step 3, which moves on to MD_NT3x4_u_cgi_set_bandwidth + 2 at step 0.
        /// </summary>
        private int NT3x4_u_cgi_set_bandwidth(int c, int timeout)
        {
            int ret;
            int sd = stepModes[c];
            if (sd == 0)
            {
                Stop_Thrd(c);


                //送信設定開始
                string para = "bandwidth=" + CamNT304Ext.get_iBandWidth_304(c);
                if (start_http_POST_set_bandwidth(c, para) < 0)  return 0;

                SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > HTTP POST /cgi-bin/set_bandwidth");

                ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_cgi_set_bandwidth + 1, 1);
                timeout_timer[c] = timeout << 1;
            }
            else if (sd == 1)
            {
                http_POST_x h = tEthe_http_POST_x[c];
                ret = h.CheckExe();
                if (ret == (int)NT3x4Step.RULT_PROCEED)
                {
                    int i = h.CheckEnd();
                    if (i == 9000)
                    {
                        if (timeout_timer[c] == 0)
                        {
                            i = retry[c];
                            // retry[c] is not cleared in this method, so the retry budget depends
                            // on its value on entry. Starting from 0, failures seen with 0 through
                            // 20 each retry, 21 retries in all; the 22nd failure sees 21 > 20 and
                            // ends the flow.
                            if (i > 20)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > エラー NT3x4_u_cgi_set_bandwidth ①");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((int)NT3x4Step.ERR_EXEC_setband, (int)NT3x4Step.ERR_CODE_TIMEOUT);
                                Stop_Thrd(c);
                                ChangeModeNo(c, -1, 0);
                            }
                            else
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] +  ". > HTTP POST /cgi-bin/set_bandwidth  ③ エラー retry " + i);
                                retry[c]++;
                                // 8 is the pause before resending. This path calls no Stop_Thrd
                                // itself; step 0 does so before starting the new POST and arms a
                                // fresh doubled timeout.
                                timeout_timer[c] = 8;
                                ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_cgi_set_bandwidth + 1, 2);
                            }
                        }
                    }
                    else
                    {
                        timeout_timer[c] = timeout << 1;	/* 1秒以上、受信がきていない場合はエラー */
                    }
                }
                else if (ret == (int)NT3x4Step.RULT_COMPLETED)
                {
                    // Zeroing the timer lets step 3 advance on the very next call.
                    timeout_timer[c] = 0;
                    Stop_Thrd(c);
                    ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_cgi_set_bandwidth + 1, 3);
                }
                else if (ret == (int)NT3x4Step.RULT_PAUSE)
                {
                    timer_pause[c] = true;
                }
                else
                {

                    // Errors other than a stall share the 20-retry limit, and the final error
                    // carries the HTTP state from CheckHttpState.
                    ret = retry[c];
                    if (ret > 20)
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > エラー NT3x4_u_cgi_set_bandwidth ②");
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((int)NT3x4Step.ERR_EXEC_setband, tEthe_http_POST_x[c].CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, -1, 0);
                    }
                    else
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] +  ". > HTTP POST /cgi-bin/set_bandwidth  ④ エラー retry " + ret);
                        retry[c]++;
                        timeout_timer[c] = 8;
                        Stop_Thrd(c);
                        ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_cgi_set_bandwidth + 1, 2);
                    }
                }
            }
            else if (sd == 2)
            {
                if (timeout_timer[c] == 0)
                {
                    // After the pause, step 0 of the same mode sends the POST again.
                    ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_cgi_set_bandwidth + 1, 0);
                }
            }
            else if (sd == 3)
            {
                if (timeout_timer[c] == 0)
                {
                    ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_u_cgi_set_bandwidth + 2, 0);
                }
            }
            return 0;
        }

        /// <summary>
        /// Posts speed=giSpeed[c] to /cgi-bin/network only when it differs from giSpeed_old[c].
        /// After success it waits 28 and moves to MD_NT3x4_cgi_set_network + 2 at step 0. A stall
        /// timeout, or any result other than PROCEED, COMPLETED or PAUSE, sets an
        /// ERR_EXEC_setnetwork code and passes -1 as the mode.
        /// </summary>
        private int NT3x4_cgi_set_network(int c, int timeout)
        {
            int ret;
            int sd = stepModes[c];
            if (sd == 0)
            {
                Stop_Thrd(c);

                //通信速度の確認
                if (string.Compare(giSpeed[c], giSpeed_old[c]) == 0)
                {
                    // string.Compare uses a culture-sensitive comparison and returns 0 for equal
                    // strings, including when both are null. In that case nothing is sent: mode[c]
                    // is set to MD_EXIT and stepModes[c] to 0 directly, not through ChangeModeNo,
                    // and retry[c] is cleared.
                    SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > HTTP POST /cgi-bin/network 通信速度が同じなのでパスする");
                    SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > HTTP POST /cgi-bin/network " + "giSpeed[c]<--[" + giSpeed[c] + "]");
                    SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > HTTP POST /cgi-bin/network " + "giSpeed_old[c]<--[" + giSpeed_old[c] + "]");
                    retry[c] = 0;
                    mode[c] = (int)NT3x4Step.MD_EXIT;
                    stepModes[c] = 0;
                    return 0;	//フローを抜ける
                }

                //送信設定開始
                string para = "speed=" + giSpeed[c];
                if (start_http_POST_network(c, para) < 0) return 0;

                SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > HTTP POST /cgi-bin/network");

                ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_cgi_set_network + 1, 1);
                timeout_timer[c] = timeout << 1;

                // Both speed values are logged again after the POST starts, so each run records
                // what was compared.
                SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > HTTP POST /cgi-bin/network " + "giSpeed[c]<--[" + giSpeed[c] + "]");
                SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > HTTP POST /cgi-bin/network " + "giSpeed_old[c]<--[" + giSpeed_old[c] + "]");
            }
            else if (sd == 1)
            {
                http_POST_x h = tEthe_http_POST_x[c];
                ret = h.CheckExe();
                if (ret == (int)NT3x4Step.RULT_PROCEED)
                {
                    int i = h.CheckEnd();
                    // The 9000 test is the same no-progress rule as in the other POST methods; any
                    // other CheckEnd value re-arms the timer.
                    if (i == 9000)
                    {
                        if (timeout_timer[c] == 0)
                        {
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((int)NT3x4Step.ERR_EXEC_setnetwork, (int)NT3x4Step.ERR_CODE_TIMEOUT);
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                        }
                    }
                    else
                    {
                        timeout_timer[c] = timeout << 1;	/* 1秒以上、受信がきていない場合はエラー */
                    }
                }
                else if (ret == (int)NT3x4Step.RULT_COMPLETED)
                {
                    Stop_Thrd(c);
                    ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_cgi_set_network + 1, 2);

                    // 28 is the wait step 2 checks after the speed change before the next mode is
                    // entered.
                    timeout_timer[c] = 28;
                }
                else if (ret == (int)NT3x4Step.RULT_PAUSE)
                {
                    timer_pause[c] = true;
                }
                else
                {
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((int)NT3x4Step.ERR_EXEC_setnetwork, tEthe_http_POST_x[c].CheckHttpState());
                    Stop_Thrd(c);
                    ChangeModeNo(c, -1, 0);
                }
            }
            else if (sd == 2)
            {
                // Once the wait is over, the transfer is stopped and the flow enters
                // MD_NT3x4_cgi_set_network + 2 at step 0.
                if (timeout_timer[c] == 0)
                {
                    Stop_Thrd(c);
                    ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_cgi_set_network + 2, 0);
                }
            }
            return 0;
        }


        /// <summary>
        /// Runs the same three-ping wait as NT3x4_u_wait_ping3, but under MD_NT3x4_wait_ping3. Step
        /// 3 hands off to MD_NT3x4_wait_ping3 + 2 rather than the SNMP step, and the overall
        /// timeout reports MakeDllRetCode(7015, 5003). The thresholds are the same: 10 for the
        /// first ping and 2 for the later ones. The reply count and the restart on TIMEOUT also
        /// work the same way.
        /// </summary>
        private int NT3x4_wait_ping3(int c, int timeout)
        {
            int sd = stepModes[c];
            if (sd == 0)
            {
                Stop_Thrd(c);

                if (start_icmp_ping(c, 5) < 0) return 0;

                SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > PING 開始");
                rx_timer[c] = 0;
                ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_wait_ping3 + 1, 1);
                retry[c] = 0;
                timeout_timer[c] = timeout << 1;
            }
            //受信完了 
            else if (sd == 1)
            {
                // Returning early while rx_timer[c] is below 10 also skips the overall timeout
                // check below.
                if (rx_timer[c] >= 10)
                {
                    int ret = tEthe_icmp_ping_x[c].CheckExe();
                    if (ret == (int)NT3x4Step.RULT_COMPLETED)
                    {
                        Stop_Thrd(c);
                        if (start_icmp_ping(c, 1) < 0) return 0;

                        SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > PING 1個目受信完了");

                        rx_timer[c] = 0;
                        ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_wait_ping3 + 1, 2);
                        // retry[c] = 1 marks the first reply; step 2 counts the next two.
                        retry[c] = 1;
                    }
                    else if (ret == (int)NT3x4Step.RULT_TIMEOUT)
                    {
                        Stop_Thrd(c);
                        if (start_icmp_ping(c, 5) < 0) return 0;

                        SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > PING ５秒間隔で受信エラー １個目からやり直し");

                        rx_timer[c] = 0;
                        retry[c] = 0;
                    }
                    else if (ret == (int)NT3x4Step.RULT_PAUSE)
                    {
                        timer_pause[c] = true;
                    }
                    else
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > PING ５秒送信中  まだ、待ち");
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }
            //受信完了 
            else if (sd == 2)
            {
                if (rx_timer[c] >= 2)
                {
                    int ret = tEthe_icmp_ping_x[c].CheckExe();
                    if (ret == (int)NT3x4Step.RULT_COMPLETED)
                    {
                        // Trace: from 1, a reply makes 2 and starts another ping; the next makes 3
                        // and moves to step 3 with timer 18.
                        retry[c]++;
                        if (retry[c] >= 3)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > PING 3回受信完了");

                            ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_wait_ping3 + 1, 3);
                            timeout_timer[c] = 18;
                            return 0;
                        }
                        else
                        {
                            Stop_Thrd(c);
                            if (start_icmp_ping(c, 1) < 0) return 0;

                            SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > PING " + retry[c] + "個目受信完了");

                            rx_timer[c] = 0;
                        }
                    }
                    else if (ret == (int)NT3x4Step.RULT_TIMEOUT)
                    {
                        Stop_Thrd(c);
                        if (start_icmp_ping(c, 5) < 0) return 0;

                        SaCamStdafx2.ssFileWrite(c, mode[c] +  ".  > PING １秒間隔で受信エラー １個目からやり直し");

                        rx_timer[c] = 0;
                        // A step 2 timeout returns to step 1, again waiting for rx_timer[c] to
                        // reach 10 with retry cleared.
                        ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_wait_ping3 + 1, 1);
                        retry[c] = 0;
                    }
                    else if (ret == (int)NT3x4Step.RULT_PAUSE)
                    {
                        timer_pause[c] = true;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }
            else if (sd == 3)
            {
                if (timeout_timer[c] == 0)
                {
                    Stop_Thrd(c);
                    retry[c] = 0;
                    // retry[c] is cleared before the next mode, so that mode starts counting from
                    // 0.
                    ChangeModeNo(c, (int)NT3x4Step.MD_NT3x4_wait_ping3 + 2, 0);
                }
                return 0;
            }
            //ＴＩＭＥＯＵＴエラー
            if (stepModes[c] != 3)
            {
                // The timer was armed only in step 0, so this check bounds the whole wait,
                // restarts included; it ends the flow with mode -1.
                if (timeout_timer[c] == 0)
                {
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING タイムアウトエラーで異常終了");
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7015, 5003);
                    Stop_Thrd(c);
                    ChangeModeNo(c, -1, 0);
                }
            }
            return 0;
        }

    }
}
