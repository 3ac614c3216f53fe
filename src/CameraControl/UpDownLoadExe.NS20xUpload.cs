/*
 * Runs per-channel camera setup as polled state machines. Each method is called again and again
 * with a channel index c. It reads stepModes[c] to pick its step, starts or checks a ping, FTP or
 * HTTP POST worker, and hands on through ChangeModeNo to the next mode number. The modes shown
 * form two chains: 13 (ping wait) to 14 (FTP upload) to 15 (ping wait) to 16, and 17 (bandwidth
 * POST) to 18 (network speed POST) to 19 (ping wait) to 20 (time step), which ends at mode -1. The
 * per-channel arrays rx_timer and timeout_timer are only read and set here and nothing in these
 * methods counts them down; retry counts attempts, and timer_pause is raised whenever a worker
 * reports 23. Failures store a code in SaCamStdafx2.ether_cam[c].error and jump to mode -1 (mode 8
 * for the FTP step), the same mode used on success, so only error tells the two apart.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    public partial class UpDownLoadExe : IDisposable
    {
        /// <summary>
        /// Mode 13 step machine: waits for the camera to answer pings three times in a row, then
        /// waits out an 18-tick pause and passes to mode 14. The return value is always 0, so
        /// callers learn progress only from mode[c] and stepModes[c].
        /// </summary>
        private int NS20x_u_wait_ping2(int c, int timeout)
        {
            switch (stepModes[c])
            {
                // Step 0 starts a ping with argument 5, which the log text calls the 5-second
                // interval. It resets rx_timer so step 1 waits before its first check, and arms
                // the overall timeout at twice the given value (timeout 30 gives 60).
                case 0:
                    Stop_Thrd(c);
                    // A negative start result returns before the mode changes, so the same start
                    // is tried again on the next call.
                    if (start_icmp_ping(c, 5) < 0) return 0;
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING 開始");
                    rx_timer[c] = 0;
                    ChangeModeNo(c, 13, 1);
                    retry[c] = 0;
                    timeout_timer[c] = timeout << 1;
                    break;

                case 1:
                    // Step 1 does not look at the worker until rx_timer has reached 10 since the
                    // last start.
                    if (rx_timer[c] < 10) return 0;
                    // In the ping worker, 1 means a reply arrived and 13 means a reception error;
                    // any other result, 23 aside, means still waiting.
                    switch (tEthe_icmp_ping_x[c].CheckExe())
                    {
                        // The first reply switches to single pings (argument 1) in step 2 and
                        // counts it by setting retry to 1.
                        case 1:
                            Stop_Thrd(c);
                            if (start_icmp_ping(c, 1) < 0) return 0;
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING " + retry[c] + "個目受信完了");
                            rx_timer[c] = 0;
                            ChangeModeNo(c, 13, 2);
                            retry[c] = 1;
                            break;

                        // A reception error restarts the 5-interval ping and clears the count,
                        // staying in step 1.
                        case 13:
                            Stop_Thrd(c);
                            if (start_icmp_ping(c, 5) < 0) return 0;
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING ５秒間隔で受信エラー １個目からやり直し");
                            rx_timer[c] = 0;
                            retry[c] = 0;
                            break;

                        // Result 23 only sets timer_pause for this channel and leaves the step
                        // unchanged.
                        case 23:
                            timer_pause[c] = true;
                            break;

                        // This early return skips the overall timeout check at the end of the
                        // method, which runs only after a case breaks out.
                        default:
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING ５秒送信中  まだ、待ち");
                            return 0;
                    }
                    break;

                case 2:
                    // Step 2 polls sooner, after rx_timer reaches 2.
                    if (rx_timer[c] < 2) return 0;
                    switch (tEthe_icmp_ping_x[c].CheckExe())
                    {
                        case 1:
                            // retry enters step 2 at 1. The first reply here makes it 2 (<3) and
                            // sends another ping; the next makes it 3 and ends the wait, so three
                            // replies in all are needed.
                            if (++retry[c] < 3)
                            {
                                Stop_Thrd(c);
                                if (start_icmp_ping(c, 1) < 0) return 0;
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING " + retry[c] + "個目受信完了");
                                rx_timer[c] = 0;
                            }
                            else
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING 3回受信完了");
                                ChangeModeNo(c, 13, 3);
                                // Step 3 waits for this 18-tick pause to run out before moving on;
                                // the early return keeps the timeout check below from firing on
                                // the 0 that step 3 waits for.
                                timeout_timer[c] = 18;
                                return 0;
                            }
                            break;

                        // An error during the single pings drops back to step 1 with the
                        // 5-interval ping and a zero count, so the three replies must start again.
                        case 13:
                            Stop_Thrd(c);
                            if (start_icmp_ping(c, 5) < 0) return 0;
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING １秒間隔で受信エラー １個目からやり直し");
                            rx_timer[c] = 0;
                            ChangeModeNo(c, 13, 1);
                            retry[c] = 0;
                            break;

                        case 23:
                            timer_pause[c] = true;
                            break;

                        default:
                            return 0;
                    }
                    break;

                case 3:
                    // When the pause has run out, the worker is stopped and control passes to the
                    // FTP upload (mode 14).
                    if (timeout_timer[c] == 0)
                    {
                        Stop_Thrd(c);
                        ChangeModeNo(c, 14, 0);
                    }
                    return 0;
            }
            // If the overall timer hits 0 in steps 0 to 2, the wait is abandoned with this
            // method's own error code (first argument 0x1b65) and mode -1.
            if ((stepModes[c] != 3) && (timeout_timer[c] == 0))
            {
                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING タイムアウトエラーで異常終了");
                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b65, 0x138b);
                Stop_Thrd(c);
                ChangeModeNo(c, -1, 0);
            }
            return 0;
        }

        /// <summary>
        /// Mode 14 step machine: uploads the setup file by FTP, waits 28 ticks after it finishes
        /// and then passes to mode 15. Any failure goes to mode 8, not -1.
        /// </summary>
        private int NS20x_u_FTP_upload(int c, int timeout)
        {
            switch (stepModes[c])
            {
                case 0:
                    Stop_Thrd(c);
                    // The file to send is prepared before the worker starts; the log names it as
                    // ns202setup.dat.
                    this.set_FTP_file_202(c);
                    if (start_ftp_Up(c) < 0) return 0;
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > FTP PUT \"ns202setup.dat\"");
                    ChangeModeNo(c, 14, 1);
                    // Only step 1 reads this deadline; it is twice the given timeout.
                    timeout_timer[c] = timeout << 1;
                    break;

                case 1:
                    {
                        int num = tEthe_ftp_Up_Down[c].CheckExe();
                        switch (num)
                        {
                            // Result 0 means the transfer is still running. The method fails only
                            // once the deadline reaches 0; otherwise it returns and polls again.
                            case 0:
                                if (timeout_timer[c] == 0)
                                {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > FTP PUT \"ns202setup.dat\" ① エラー " + 0);
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b59, 0x138b);
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, 8, 0);
                                }
                                return 0;

                            // On success the worker is stopped and a 28-tick (0x1c) pause is
                            // armed, which step 2 waits out before mode 15.
                            case 1:
                                Stop_Thrd(c);
                                ChangeModeNo(c, 14, 2);
                                timeout_timer[c] = 0x1c;
                                break;

                            case 23:
                                timer_pause[c] = true;
                                break;

                            // Any other result is a failure: its number is logged and the worker's
                            // status code is folded into the error value.
                            default:
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ". > FTP PUT \"ns202setup.dat\" ② エラー " + num);
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b59, tEthe_ftp_Up_Down[c].CheckStatusCode());
                                Stop_Thrd(c);
                                ChangeModeNo(c, 8, 0);
                                break;
                        }
                        break;
                    }

                case 2:
                    // Step 2 does not stop the worker again because step 1 already did so on
                    // success.
                    if (timeout_timer[c] == 0) ChangeModeNo(c, 15, 0);
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Same three-ping wait as NS20x_u_wait_ping2, but run as mode 15. It hands on to mode 16
        /// and uses error code 0x1b66 on timeout.
        /// </summary>
        private int NS20x_u_wait_ping3(int c, int timeout)
        {
            switch (stepModes[c])
            {
                case 0:
                    Stop_Thrd(c);
                    if (start_icmp_ping(c, 5) < 0) return 0;
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING 開始");
                    rx_timer[c] = 0;
                    ChangeModeNo(c, 15, 1);
                    retry[c] = 0;
                    timeout_timer[c] = timeout << 1;
                    break;

                case 1:
                    // Step 1 waits for rx_timer to reach 10, then acts on the ping result: 1 moves
                    // to step 2 with retry set to 1, 13 restarts the 5-interval ping.
                    if (rx_timer[c] < 10) return 0;
                    switch (tEthe_icmp_ping_x[c].CheckExe())
                    {
                        case 1:
                            Stop_Thrd(c);
                            if (start_icmp_ping(c, 1) < 0) return 0;
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING " + retry[c] + "個目受信完了");
                            rx_timer[c] = 0;
                            ChangeModeNo(c, 15, 2);
                            retry[c] = 1;
                            break;

                        case 13:
                            Stop_Thrd(c);
                            if (start_icmp_ping(c, 5) < 0) return 0;
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING ５秒間隔で受信エラー １個目からやり直し");
                            rx_timer[c] = 0;
                            retry[c] = 0;
                            break;

                        case 23:
                            timer_pause[c] = true;
                            break;

                        default:
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING ５秒送信中  まだ、待ち");
                            return 0;
                    }
                    break;

                case 2:
                    if (rx_timer[c] < 2) return 0;
                    switch (tEthe_icmp_ping_x[c].CheckExe())
                    {
                        case 1:
                            // Needs two more replies in step 2 (retry goes 1, 2, 3) before the
                            // 18-tick pause.
                            if (++retry[c] < 3)
                            {
                                Stop_Thrd(c);
                                if (start_icmp_ping(c, 1) < 0) return 0;
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING " + retry[c] + "個目受信完了");
                                rx_timer[c] = 0;
                            }
                            else
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING 3回受信完了");
                                ChangeModeNo(c, 15, 3);
                                timeout_timer[c] = 18;
                                return 0;
                            }
                            break;

                        case 13:
                            Stop_Thrd(c);
                            if (start_icmp_ping(c, 5) < 0) return 0;
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING １秒間隔で受信エラー １個目からやり直し");
                            rx_timer[c] = 0;
                            ChangeModeNo(c, 15, 1);
                            retry[c] = 0;
                            break;

                        case 23:
                            timer_pause[c] = true;
                            break;

                        default:
                            return 0;
                    }
                    break;

                case 3:
                    if (timeout_timer[c] == 0)
                    {
                        // Unlike the mode 13 wait, this clears retry before handing on, so the
                        // next mode starts its own count from zero.
                        retry[c] = 0;
                        Stop_Thrd(c);
                        ChangeModeNo(c, 16, 0);
                    }
                    return 0;
            }
            // Timeout in steps 0 to 2 aborts to mode -1 with error 0x1b66.
            if ((stepModes[c] != 3) && (timeout_timer[c] == 0))
            {
                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING タイムアウトエラーで異常終了");
                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b66, 0x138b);
                Stop_Thrd(c);
                ChangeModeNo(c, -1, 0);
            }
            return 0;
        }

        /// <summary>
        /// Mode 17 step machine: POSTs the bandwidth setting to /cgi-bin/set_bandwidth and re-sends
        /// after an 8-tick wait on failure. It passes to mode 18 on success and gives up once retry
        /// has gone past 20. retry is not reset in this method, so the count carries over from
        /// whatever value it holds on entry.
        /// </summary>
        private int NS20x_u_cgi_set_bandwidth(int c, int timeout)
        {
            switch (stepModes[c])
            {
                case 0:
                    Stop_Thrd(c);
                    {
                        // The body is built as "bandwidth=" followed by the channel's configured
                        // value, for example "bandwidth=" + 512 gives "bandwidth=512".
                        string val = "bandwidth=" + Ns202CameraExtensions.get_iBandWidth_202(c);
                        if (start_http_POST_set_bandwidth(c, val) < 0) return 0;
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_bandwidth");
                    }
                    ChangeModeNo(c, 17, 1);
                    timeout_timer[c] = timeout << 1;
                    break;

                case 1:
                    switch (tEthe_http_POST_x[c].CheckExe())
                    {
                        case 0:
                            // While the POST is running, the deadline applies only when CheckEnd
                            // reports 0x2328; for any other value the deadline is reloaded below,
                            // so it keeps being pushed back.
                            if (tEthe_http_POST_x[c].CheckEnd() == 0x2328)
                            {
                                if (timeout_timer[c] != 0) return 0;
                                // Starting from 0, retry values 0 to 20 each allow one re-send, so
                                // up to 21 re-sends happen before the error path.
                                if (retry[c] <= 20)
                                {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/set_bandwidth  ③ エラー retry " + retry[c]);
                                    retry[c]++;
                                    timeout_timer[c] = 8;
                                    Stop_Thrd(c);
                                    // Step 2 waits for the 8-tick timer and then re-enters step 0,
                                    // which stops the worker and POSTs again.
                                    ChangeModeNo(c, 17, 2);
                                }
                                else
                                {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > エラー NS20x_u_cgi_set_bandwidth ①");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b61, 0x138b);
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, -1, 0);
                                }
                            }
                            else
                            {
                                timeout_timer[c] = timeout << 1;
                            }
                            break;

                        // On success the timer is cleared so step 3 hands on to mode 18 on its
                        // next call.
                        case 1:
                            timeout_timer[c] = 0;
                            Stop_Thrd(c);
                            ChangeModeNo(c, 17, 3);
                            break;

                        case 23:
                            timer_pause[c] = true;
                            break;

                        // Other worker results use the same retry budget as the timeout path but
                        // go to step 2 without stopping the worker here; step 0 stops it before
                        // the re-send.
                        default:
                            if (retry[c] <= 20)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/set_bandwidth  ④ エラー retry " + retry[c]);
                                retry[c]++;
                                timeout_timer[c] = 8;
                                ChangeModeNo(c, 17, 2);
                            }
                            else
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > エラー NS20x_u_cgi_set_bandwidth ②");
                                // After the last retry, the worker's HTTP state is folded into
                                // error code 0x1b61.
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b61, tEthe_http_POST_x[c].CheckHttpState());
                                Stop_Thrd(c);
                                ChangeModeNo(c, -1, 0);
                            }
                            break;
                    }
                    break;

                case 2:
                    if (timeout_timer[c] == 0) ChangeModeNo(c, 17, 0);
                    break;

                case 3:
                    if (timeout_timer[c] == 0) ChangeModeNo(c, 18, 0);
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Mode 18 step machine: sends a new link speed to /cgi-bin/network only when it differs
        /// from the previous one. After success it waits 28 ticks and passes to the ping wait in
        /// mode 19. If the speed is unchanged it jumps straight to mode 20, skipping both the POST
        /// and the ping wait.
        /// </summary>
        private int NS20x_cgi_set_network(int c, int timeout)
        {
            switch (stepModes[c])
            {
                case 0:
                    Stop_Thrd(c);
                    // string.Compare returns 0 for equal strings and also when both are null, so
                    // two null speeds count as unchanged.
                    if (string.Compare(giSpeed[c], giSpeed_old[c]) == 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > POST /cgi-bin/network 通信速度が同じなのでパスする");
                        retry[c] = 0;
                        // mode and step are set directly here instead of through ChangeModeNo;
                        // retry is cleared for the time step.
                        mode[c] = 20;
                        stepModes[c] = 0;
                    }
                    else
                    {
                        // The body is "speed=" plus the new speed string; the log shows the old
                        // and new values side by side.
                        string val = "speed=" + giSpeed[c];
                        if (start_http_POST_network(c, val) < 0) return 0;
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > POST /cgi-bin/network " + "旧通信速度=" + giSpeed_old[c] + " " + "新通信速度=" + giSpeed[c]);
                        ChangeModeNo(c, 18, 1);
                        timeout_timer[c] = timeout << 1;
                    }
                    break;

                case 1:
                    {
                        http_POST_x t = tEthe_http_POST_x[c];
                        switch (t.CheckExe())
                        {
                            case 0:
                                // As with the bandwidth POST, the deadline applies only while
                                // CheckEnd reports 0x2328 and is reloaded otherwise. This step has
                                // no retry: a timeout or bad result fails straight to mode -1 with
                                // code 0x1b62.
                                if (t.CheckEnd() == 0x2328)
                                {
                                    if (timeout_timer[c] == 0)
                                    {
                                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b62, 0x138b);
                                        Stop_Thrd(c);
                                        ChangeModeNo(c, -1, 0);
                                    }
                                }
                                else
                                {
                                    timeout_timer[c] = timeout << 1;
                                }
                                break;

                            case 1:
                                Stop_Thrd(c);
                                // Writing 0x12 here is the same mode 18 as elsewhere in this
                                // method; 0x1c gives a 28-tick pause before step 2.
                                ChangeModeNo(c, 0x12, 2);
                                timeout_timer[c] = 0x1c;
                                break;

                            case 23:
                                timer_pause[c] = true;
                                break;

                            default:
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b62, t.CheckHttpState());
                                Stop_Thrd(c);
                                ChangeModeNo(c, -1, 0);
                                break;
                        }
                        break;
                    }

                case 2:
                    // After the pause the worker is stopped and the ping wait in mode 19 (0x13)
                    // begins.
                    if (timeout_timer[c] == 0)
                    {
                        Stop_Thrd(c);
                        ChangeModeNo(c, 0x13, 0);
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Three-ping wait run as mode 19 (0x13) after a speed change. It hands on to the time step
        /// in mode 20 and uses error code 0x1b67 on timeout.
        /// </summary>
        private int NS20x_wait_ping3(int c, int timeout)
        {
            switch (stepModes[c])
            {
                case 0:
                    Stop_Thrd(c);
                    if (start_icmp_ping(c, 5) < 0) return 0;
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING 開始");
                    rx_timer[c] = 0;
                    ChangeModeNo(c, 0x13, 1);
                    retry[c] = 0;
                    timeout_timer[c] = timeout << 1;
                    break;

                case 1:
                    if (rx_timer[c] < 10) return 0;
                    switch (tEthe_icmp_ping_x[c].CheckExe())
                    {
                        case 1:
                            Stop_Thrd(c);
                            if (start_icmp_ping(c, 1) < 0) return 0;
                            // The log names the first reply directly, since retry is still 0 at
                            // this point and is set to 1 just below.
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING 1個目受信完了");
                            rx_timer[c] = 0;
                            ChangeModeNo(c, 0x13, 2);
                            retry[c] = 1;
                            break;

                        case 13:
                            Stop_Thrd(c);
                            if (start_icmp_ping(c, 5) < 0) return 0;
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING ５秒間隔で受信エラー １個目からやり直し");
                            rx_timer[c] = 0;
                            retry[c] = 0;
                            break;

                        case 23:
                            timer_pause[c] = true;
                            break;

                        default:
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING ５秒送信中  まだ、待ち");
                            return 0;
                    }
                    break;

                case 2:
                    if (rx_timer[c] < 2) return 0;
                    switch (tEthe_icmp_ping_x[c].CheckExe())
                    {
                        case 1:
                            // Same count as the other waits: replies at retry 2 and 3 complete it,
                            // then an 18-tick pause follows.
                            if (++retry[c] < 3)
                            {
                                Stop_Thrd(c);
                                if (start_icmp_ping(c, 1) < 0) return 0;
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING " + retry[c] + "個目受信完了");
                                rx_timer[c] = 0;
                            }
                            else
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING 3回受信完了");
                                ChangeModeNo(c, 0x13, 3);
                                timeout_timer[c] = 18;
                                return 0;
                            }
                            break;

                        case 13:
                            Stop_Thrd(c);
                            if (start_icmp_ping(c, 5) < 0) return 0;
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING １秒間隔で受信エラー １個目からやり直し");
                            rx_timer[c] = 0;
                            ChangeModeNo(c, 0x13, 1);
                            retry[c] = 0;
                            break;

                        case 23:
                            timer_pause[c] = true;
                            break;

                        default:
                            return 0;
                    }
                    break;

                case 3:
                    if (timeout_timer[c] == 0)
                    {
                        // retry is cleared so the time step's retry limits count from zero.
                        retry[c] = 0;
                        Stop_Thrd(c);
                        ChangeModeNo(c, 20, 0);
                    }
                    return 0;
            }
            // Timeout in steps 0 to 2 aborts to mode -1 with error 0x1b67.
            if ((stepModes[c] != 3) && (timeout_timer[c] == 0))
            {
                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING タイムアウトエラーで異常終了");
                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b67, 0x138b);
                Stop_Thrd(c);
                ChangeModeNo(c, -1, 0);
            }
            return 0;
        }

        /// <summary>
        /// Mode 20 step machine. Step 0 logs that the NTP check is not done and ends at mode -1
        /// without setting an error, so the sequence finishes as a success. Steps 1 and 2 poll an
        /// HTTP POST worker with retries.
        /// </summary>
        private int NS20x_cgi_set_time(int c, int timeout)
        {
            switch (stepModes[c])
            {
                case 0:
                    Stop_Thrd(c);
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > NS20x_cgi_set_time ■ＮＴＰチェックは行わずに正常終了■");
                    retry[c] = 0;
                    ChangeModeNo(c, -1, 0);
                    break;

                // Step 1 reads the shared POST worker for this channel.
                case 1:
                    {
                        http_POST_x t = tEthe_http_POST_x[c];
                        switch (t.CheckExe())
                        {
                            case 0:
                                // With CheckEnd at 0x2328 and the deadline at 0, a retry is taken
                                // unless retry has gone past 10. Any other CheckEnd value sets a
                                // 2-tick deadline instead.
                                if (t.CheckEnd() == 0x2328)
                                {
                                    if (timeout_timer[c] == 0)
                                    {
                                        if (retry[c] > 10)
                                        {
                                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > NS20x_cgi_set_time リトライ１０回でエラー終了");
                                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b63, 0x138b);
                                            Stop_Thrd(c);
                                            ChangeModeNo(c, -1, 0);
                                        }
                                        else
                                        {
                                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > NS20x_cgi_set_time リトライ");
                                            retry[c]++;
                                            timeout_timer[c] = 8;
                                            Stop_Thrd(c);
                                            ChangeModeNo(c, 20, 2);
                                        }
                                        return 0;
                                    }
                                }
                                else
                                {
                                    timeout_timer[c] = 2;
                                }
                                break;

                            case 1:
                                // A completed POST whose reply text contains "403 Forbidden" is
                                // treated as a failure; any other reply ends successfully at mode
                                // -1 with retry cleared.
                                if (t.ssAckData().IndexOf("403 Forbidden", 0) >= 0)
                                {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > NS20x_cgi_set_time 403 Forbidden");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b63, tEthe_http_POST_x[c].CheckHttpState());
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, -1, 0);
                                }
                                else
                                {
                                    retry[c] = 0;
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, -1, 0);
                                }
                                break;

                            case 23:
                                timer_pause[c] = true;
                                break;

                            default:
                                // Other results allow re-sends until retry passes 20 (a looser
                                // limit than the 10 on the timeout path), each after a 2-tick wait
                                // in step 2.
                                if (retry[c] > 20)
                                {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > NS20x_cgi_set_time 通信中の何らかのエラーで異常終了");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b63, tEthe_http_POST_x[c].CheckHttpState());
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, -1, 0);
                                }
                                else
                                {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > NS20x_cgi_set_time 通信中の何らかのエラーで再送");
                                    retry[c]++;
                                    timeout_timer[c] = 2;
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, 20, 2);
                                }
                                break;
                        }
                        break;
                    }

                case 2:
                    // Step 2 returns to step 0 once its wait runs out.
                    if (timeout_timer[c] == 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > NS20x_cgi_set_time 通信中の何らかの暫く待ったので再送開始");
                        ChangeModeNo(c, 20, 0);
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Returns true when not in transfer mode 1, or when camVersion[c] contains any entry of
        /// NS202_VERSION_TBL. The search stops at the first matching entry. For a 3-entry table
        /// matching at entry 1, index stops at 1 and 1 &lt; 3 gives true; with no match index
        /// reaches 3 and 3 &lt; 3 gives false. An empty table also gives false. IndexOf(string)
        /// compares using the current culture.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool NS20xVersionCheck(int c)
        {
            if (xUpDnMode != 1) return true;
            int index = 0;
            if (0 < SaCamStdafx2.NS202_VERSION_TBL.Length)
            {
                while (SaCamStdafx2.camVersion[c].IndexOf(SaCamStdafx2.NS202_VERSION_TBL[index]) < 0)
                {
                    if (++index >= SaCamStdafx2.NS202_VERSION_TBL.Length) break;
                }
            }
            return (index < SaCamStdafx2.NS202_VERSION_TBL.Length);
        }

        /// <summary>
        /// Same check as NS20xVersionCheck against NW484_VERSION_TBL. It returns true outside
        /// transfer mode 1 or when the version string contains any table entry, and false for an
        /// empty table or no match.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool NW48xVersionCheck(int c)
        {
            if (xUpDnMode != 1) return true;
            int index = 0;
            if (0 < SaCamStdafx2.NW484_VERSION_TBL.Length)
            {
                while (SaCamStdafx2.camVersion[c].IndexOf(SaCamStdafx2.NW484_VERSION_TBL[index]) < 0)
                {
                    if (++index >= SaCamStdafx2.NW484_VERSION_TBL.Length) break;
                }
            }
            return (index < SaCamStdafx2.NW484_VERSION_TBL.Length);
        }
    }
}
