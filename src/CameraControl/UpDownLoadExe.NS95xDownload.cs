/*
 * Runs per-channel, step-by-step state machines that push network settings to a camera and read
 * its identity back; every array is indexed by channel c, and each method branches on
 * stepModes[c], starts a ping or HTTP exchange, polls it with CheckExe on later calls, and then
 * calls ChangeModeNo with the next mode and step. The NP50x chain runs set_network (0x17), then
 * ping3 (0x18), then set_time (0x19). The NS95x chain runs wait_ping1 (0x02), getinfo_read (0x03),
 * GET_setup_network (4) and set_server1 (5), which hands on to mode 6. Every path that returns
 * gives 0, so outcomes are carried only by the mode and step and by ether_cam[c].error. Failure
 * paths pass -1 to ChangeModeNo.
 */
namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    using Lorvolin.Bus.AdminConsole.AcCommon;
    using Lorvolin.Bus.AdminConsole.AcDocument;
    using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
    using System;
    using System.Web;

    public partial class UpDownLoadExe : IDisposable
    {
        /// <summary>
        /// Sends the speed setting by POST when it differs from the previous speed, and otherwise
        /// goes straight to mode 0x19. Step 1 polls the POST and step 2 waits out a delay before
        /// mode 0x18 starts the pings.
        /// </summary>
        private int NP50x_cgi_set_network(int c, int timeout)
        {
            int Complet_Code;
            int iret;
            http_POST_x xp;

            iret = 0;
            switch (stepModes[c])
            {
                case 0:
                    Stop_Thrd(c);
                    // string.Compare returns 0 only when both strings are equal, so an unchanged
                    // speed skips both the POST and the ping stage in mode 0x18.
                    if (string.Compare(this.giSpeed[c], this.giSpeed_old[c]) == 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > POST /cgi-bin/network 通信速度が同じなのでパスする");
                        this.retry[c] = 0;
                        // Mode and step are written directly here instead of through ChangeModeNo,
                        // and retry is cleared for the next mode.
                        this.mode[c] = 0x19;
                        this.stepModes[c] = 0;
                        iret = 0;
                        return (iret);
                    }
                    else
                    {
                        string sd = "speed=" + this.giSpeed[c];
                        // When the POST cannot be started, the step stays at 0, so the next call
                        // tries again from the speed comparison.
                        if (this.start_http_POST_network(c, sd) < 0)
                        {
                            return (iret);
                        }
                        SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > POST /cgi-bin/network 通信速度が異なるので送信開始");
                        SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > POST /cgi-bin/network 旧通信速度="+this.giSpeed_old[c]+" 新通信速度="+giSpeed[c]);
                        ChangeModeNo(c, 0x17, 1);
                        // The deadline is twice the timeout argument, so a timeout of 30 loads 60
                        // into timeout_timer.
                        this.timeout_timer[c] = timeout << 1;
                        iret = 0;
                    }
                    break;
                case 1:
                    xp = this.tEthe_http_POST_x[c];
                    // As handled here, 0 means the POST is still running, 1 means it finished,
                    // 0x17 asks for a pause, and any other value ends the mode with an error.
                    Complet_Code = xp.CheckExe();
                    if (Complet_Code == 0)
                    {
                        // The deadline is enforced only while CheckEnd reports this value. Any
                        // other CheckEnd value reloads the full deadline below, so a POST that
                        // keeps making progress is not timed out.
                        if (xp.CheckEnd() == 0x2328)
                        {
                            if (this.timeout_timer[c] == 0)
                            {
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b62, 0x138b);
                                Stop_Thrd(c);
                                this.ChangeModeNo(c, -1, 0);
                                iret = 0;
                            }
                            return (iret);
                        }
                        this.timeout_timer[c] = timeout << 1;
                    }
                    else if (Complet_Code == 1)
                    {
                        Stop_Thrd(c);
                        // A successful POST does not go to the ping stage at once: step 2 first
                        // waits until the fixed value loaded into timeout_timer here reads zero.
                        this.ChangeModeNo(c, 0x17, 2);
                        this.timeout_timer[c] = 0x1c;
                        iret = 0;
                    }
                    else if (Complet_Code == 0x17)			/* 時間延期   */
                    {
                        // The step is left unchanged, so the same CheckExe poll repeats on the
                        // next call.
                        this.timer_pause[c] = true;
                    }
                    else
                    {
                        // The error code pairs a per-method code with the HTTP state of the
                        // exchange, and -1 ends the sequence.
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b62, xp.CheckHttpState());
                        Stop_Thrd(c);
                        this.ChangeModeNo(c, -1, 0);
                        iret = 0;
                    }
                    break;
                case 2:
                    // Once the wait reaches zero, the ping check in mode 0x18 begins at step 0.
                    if (this.timeout_timer[c] == 0)
                    {
                        Stop_Thrd(c);
                        this.ChangeModeNo(c, 0x18, 0);
                        iret = 0;
                    }
                    break;
            }
            return (iret);
        }

        /// <summary>
        /// Waits until the camera answers three pings in a row, then waits for a settle delay and
        /// moves to mode 0x18's successor, mode 0x19. Step 1 waits for the first reply with the
        /// ping started using argument 5. Step 2 counts further replies, with each new ping started
        /// using argument 1. A receive error in either step restarts the count from step 1.
        /// </summary>
        private int NP50x_wait_ping3(int c, int timeout)
        {
            int iRet;
            int n_md = this.stepModes[c];
            if (n_md == 0)
            {
                this.Stop_Thrd(c);
                // When the ping cannot be started, the method returns with step 0 unchanged, so
                // the start is retried on the next call.
                if (this.start_icmp_ping(c, 5) < 0)
                {
                    return 0;
                }
                SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > PING 開始");
                this.rx_timer[c] = 0;
                this.ChangeModeNo(c, 0x18, 1);
                this.retry[c] = 0;
                this.timeout_timer[c] = timeout << 1;
            }
            else if (n_md == 1)
            {
                // Nothing is polled until rx_timer[c] reaches 10. rx_timer is cleared each time a
                // ping is started.
                if (this.rx_timer[c] < 10)
                {
                    return 0;
                }
                iRet = this.tEthe_icmp_ping_x[c].CheckExe();
                // The first reply sets retry to 1 and starts the next ping, which step 2 then
                // waits for.
                if (iRet == 1)
                {
                    this.Stop_Thrd(c);
                    if (this.start_icmp_ping(c, 1) < 0)
                    {
                        return 0;
                    }
                    SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > PING "+this.retry[c]+"個目受信完了");
                    this.rx_timer[c] = 0;
                    this.ChangeModeNo(c, 0x18, 2);
                    this.retry[c] = 1;
                }
                else if (iRet == 13)
                {
                    // Result 13 restarts the slow ping and clears retry, so replies already
                    // counted are discarded.
                    this.Stop_Thrd(c);
                    if (this.start_icmp_ping(c, 5) < 0)
                    {
                        return 0;
                    }
                    SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > PING ５秒間隔で受信エラー １個目からやり直し");
                    this.rx_timer[c] = 0;
                    this.retry[c] = 0;
                }
                else if (iRet == 0x17)
                {
                    this.timer_pause[c] = true;
                }
                else
                {
                    // This branch returns before the timeout check at the end, so the deadline is
                    // checked only after a result of 1, 13 or 0x17, or right after step 0.
                    SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > PING ５秒送信中  まだ、待ち");
                    return 0;
                }
            }
            else if (n_md == 2)
            {
                if (this.rx_timer[c] < 2)
                {
                    return 0;
                }
                iRet = this.tEthe_icmp_ping_x[c].CheckExe();
                if (iRet == 1)
                {
                    // Example: the first reply in step 1 sets retry to 1. Replies in step 2 raise
                    // it to 2 and then to 3, and at 3 the method stops pinging and moves to step
                    // 3.
                    this.retry[c]++;
                    if (this.retry[c] >= 3)
                    {
                        SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > PING 3回受信完了");
                        this.ChangeModeNo(c, 0x18, 3);
                        // A new delay is loaded, and step 3 waits for it to reach zero before the
                        // next mode. Step 3 is also excluded from the timeout error below.
                        this.timeout_timer[c] = 0x12;
                        return 0;
                    }
                    this.Stop_Thrd(c);
                    if (this.start_icmp_ping(c, 1) < 0)
                    {
                        return 0;
                    }
                    SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > PING "+this.retry[c]+"個目受信完了");
                    this.rx_timer[c] = 0;
                }
                else if (iRet == 13)
                {
                    this.Stop_Thrd(c);
                    if (this.start_icmp_ping(c, 5) < 0)
                    {
                        return 0;
                    }
                    SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > PING １秒間隔で受信エラー １個目からやり直し");
                    this.rx_timer[c] = 0;
                    // A receive error in step 2 drops back to step 1 with the slow ping, so three
                    // new replies are needed.
                    this.ChangeModeNo(c, 0x18, 1);
                    this.retry[c] = 0;
                }
                else if (iRet == 0x17)
                {
                    this.timer_pause[c] = true;
                }
                else
                {
                    return 0;
                }
            }
            else if (n_md == 3)
            {
                // When the delay has elapsed, retry is cleared and control passes to step 0 of
                // mode 0x19.
                if (this.timeout_timer[c] == 0)
                {
                    this.retry[c] = 0;
                    this.Stop_Thrd(c);
                    this.ChangeModeNo(c, 0x19, 0);
                    return 0;
                }
                return 0;
            }
            // The deadline loaded in step 0 is not reloaded when a reply arrives, so all three
            // replies must come in before it expires.
            if ((this.stepModes[c] != 3) && (this.timeout_timer[c] == 0))
            {
                SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > PING タイムアウトエラーで異常終了");
                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b67, 0x138b);
                this.Stop_Thrd(c);
                this.ChangeModeNo(c, -1, 0);
            }
            return 0;
        }

        /// <summary>
        /// Handles the time-setting mode 0x19. Step 0 logs that the NTP check is skipped and ends
        /// the sequence with -1 without sending anything. Step 1 polls a POST with retry limits,
        /// and step 2 waits and then returns to step 0.
        /// </summary>
        private int NP50x_cgi_set_time(int c, int timeout)
        {
            int Complet_Code;
            int iret;
            http_POST_x xp;
            iret = 0;
            switch (stepModes[c])
            {
                case 0:		                        /* 送信開始   */
                    Stop_Thrd(c);
                    // This is a normal end rather than an error: retry is cleared and no error
                    // code is set before -1 is passed.
                    SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > NP50x_cgi_set_time ■ＮＴＰチェックは行わずに正常終了■");
                    this.retry[c] = 0;
                    this.ChangeModeNo(c, -1, 0);
                    break;

                case 1:		                        /* 送信完了待ち   */
                    xp = this.tEthe_http_POST_x[c];
                    Complet_Code = xp.CheckExe();
                    if (Complet_Code == 0)
                    {
                        if (xp.CheckEnd() == 0x2328)
                        {
                            if (this.timeout_timer[c] == 0)
                            {
                                // The error ends the mode only once retry is above 10. Until then
                                // each expiry adds one to retry, loads a short wait and moves to
                                // step 2.
                                if (this.retry[c] > 10)
                                {
                                    SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > NP50x_cgi_set_time リトライ１０回でエラー終了");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b63, 0x138b);
                                    this.Stop_Thrd(c);
                                    this.ChangeModeNo(c, -1, 0);
                                }
                                else
                                {
                                    SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > NP50x_cgi_set_time リトライ");
                                    this.retry[c]++;
                                    this.timeout_timer[c] = 8;
                                    this.Stop_Thrd(c);
                                    this.ChangeModeNo(c, 0x19, 2);
                                }
                            }
                            return (iret);
                        }
                        // Progress reported by CheckEnd reloads only a short deadline of 2 here,
                        // not the doubled timeout.
                        this.timeout_timer[c] = 2;
                        iret = 0;
                    }
                    else if (Complet_Code == 1)
                    {
                        // A completed reply can still be a refusal, so the acknowledgement text is
                        // searched for "403 Forbidden" before the exchange is treated as a
                        // success.
                        if (this.tEthe_http_POST_x[c].ssAckData().IndexOf("403 Forbidden", 0) >= 0)
                        {
                            SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > NP50x_cgi_set_time 403 Forbidden");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b63, tEthe_http_POST_x[c].CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                        }
                        else
                        {
                            this.retry[c] = 0;
                            this.Stop_Thrd(c);
                            this.ChangeModeNo(c, -1, 0);
                        }
                        iret = 0;
                    }
                    else if (Complet_Code == 0x17)			/* 時間延期   */
                    {
                        this.timer_pause[c] = true;
                        iret = 0;
                    }
                    else
                    {
                        // Other results are retried until retry exceeds 20, and each retry waits
                        // in step 2 before starting over.
                        if (this.retry[c] > 20)
                        {
                            SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > NP50x_cgi_set_time 通信中の何らかのエラーで異常終了");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b63, tEthe_http_POST_x[c].CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                            break;
                        }
                        SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > NP50x_cgi_set_time 通信中の何らかのエラーで再送");
                        this.retry[c]++;
                        this.timeout_timer[c] = 2;
                        Stop_Thrd(c);
                        ChangeModeNo(c, 0x19, 2);
                    }
                    break;

                case 2:
                    // After the wait, control returns to step 0 of this mode. The message logged
                    // here says the resend is starting.
                    if (this.timeout_timer[c] == 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > NP50x_cgi_set_time 通信中の何らかの暫く待ったので再送開始");
                        ChangeModeNo(c, 0x19, 0);
                    }
                    iret = 0;
                    break;
            }
            return (iret);
        }

        /// <summary>
        /// When xUpDnMode is 1, returns true only if camVersion[c] contains one of the entries of
        /// NP502_VERSION_TBL. In any other mode it returns true without checking.
        /// </summary>
        private bool NP50xVersionCheck(int c)
        {
            if (this.xUpDnMode == 1)
            {
                int N1 = 0;
                // With an empty table, N1 stays 0, which equals the length, so the check below
                // returns false.
                if (0 < SaCamStdafx2.NP502_VERSION_TBL.Length)
                {
                    // N1 stops at the first table entry found in the version string. If none is
                    // found, N1 reaches the table length.
                    while (SaCamStdafx2.camVersion[c].IndexOf(SaCamStdafx2.NP502_VERSION_TBL[N1]) < 0)
                    {
                        N1++;
                        if (N1 >= SaCamStdafx2.NP502_VERSION_TBL.Length)
                        {
                            break;
                        }
                    }
                }
                if (N1 >= SaCamStdafx2.NP502_VERSION_TBL.Length)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Works like the NP50x three-ping wait, but in modes 0x02 to 0x03. It starts each
        /// follow-up ping with argument 2 instead of 1, and it uses its own error code on timeout.
        /// </summary>
        private int NS95x_d_wait_ping1(int c, int timeout)
        {
            int n_md;
            int iRet;

            n_md = this.stepModes[c];
            if (n_md == 0)		/* 送信開始   */
            {
                this.Stop_Thrd(c);
                if (this.start_icmp_ping(c, 5) < 0)
                {
                    return (0);
                }
                SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > PING 開始");
                this.rx_timer[c] = 0;
                // From here the method takes over with step 1 and an empty retry count, and the
                // deadline is the doubled timeout.
                this.ChangeModeNo(c, 0x02, 1);
                this.retry[c] = 0;
                this.timeout_timer[c] = timeout << 1;
            }
            else if (n_md == 1)							/* 送信完了待ち   */
            {
                if (this.rx_timer[c] < 10)
                {
                    return (0);
                }
                iRet = this.tEthe_icmp_ping_x[c].CheckExe();
                if (iRet == 1)
                {
                    this.Stop_Thrd(c);
                    if (this.start_icmp_ping(c, 1) < 0)
                    {
                        return (0);
                    }
                    // The count logged here is fixed at one, because retry is set to 1 just after.
                    SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > PING 1個目受信完了");
                    this.rx_timer[c] = 0;
                    this.ChangeModeNo(c, 0x02, 2);
                    this.retry[c] = 1;
                }
                else if (iRet == 13)
                {
                    this.Stop_Thrd(c);
                    if (this.start_icmp_ping(c, 5) < 0)
                    {
                        return (0);
                    }
                    SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > PING ５秒間隔で受信エラー １個目からやり直し");
                    this.rx_timer[c] = 0;
                    this.retry[c] = 0;
                }
                else if (iRet == 0x17)
                {
                    this.timer_pause[c] = true;
                }
                else
                {
                    SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > PING ５秒送信中  まだ、待ち");
                    return (0);
                }
            }
            else if (n_md == 2)							/* 送信完了待ち   */
            {
                if (this.rx_timer[c] < 2)
                {
                    return (0);
                }
                iRet = this.tEthe_icmp_ping_x[c].CheckExe();
                if (iRet == 1)
                {
                    this.retry[c]++;
                    if (this.retry[c] >= 3)
                    {
                        SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > PING 3回受信完了");
                        this.ChangeModeNo(c, 0x02, 3);
                        this.timeout_timer[c] = 0x12;
                        return (0);
                    }
                    this.Stop_Thrd(c);
                    // Follow-up pings in step 2 use argument 2, while the ping after the first
                    // reply in step 1 uses argument 1.
                    if (this.start_icmp_ping(c, 2) < 0)
                    {
                        return (0);
                    }
                    SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > PING "+this.retry[c]+"個目受信完了");
                    this.rx_timer[c] = 0;
                }
                else if (iRet == 13)
                {
                    this.Stop_Thrd(c);
                    if (this.start_icmp_ping(c, 5) < 0)
                    {
                        return (0);
                    }
                    SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > PING １秒間隔で受信エラー １個目からやり直し");
                    this.rx_timer[c] = 0;
                    this.ChangeModeNo(c, 0x02, 1);
                    this.retry[c] = 0;
                }
                else if (iRet == 0x17)
                {
                    this.timer_pause[c] = true;
                }
                else
                {
                    return (0);
                }
            }
            else if (n_md == 3)
            {
                if (this.timeout_timer[c] == 0)
                {
                    this.retry[c] = 0;
                    this.Stop_Thrd(c);
                    // After three replies and the settle delay, the camera information is read in
                    // mode 0x03.
                    this.ChangeModeNo(c, 0x03, 0);
                    return (0);
                }
                return (0);
            }
            // Expiry in steps 0 to 2 ends the chain with -1. Step 3 returns before reaching this
            // check.
            if ((this.stepModes[c] != 3) && (this.timeout_timer[c] == 0))
            {
                SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > PING タイムアウトエラーで異常終了");
                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b65, 0x138b);
                this.Stop_Thrd(c);
                this.ChangeModeNo(c, -1, 0);
            }
            return (0);
        }

        /// <summary>
        /// Downloads the camera information file, checks its version, and reads the camera type and
        /// MAC address from it before moving to mode 4. A download that stalls is restarted through
        /// step 2, and every restart counts against the first deadline.
        /// </summary>
        private int NS95x_d_cgi_getinfo_read(int c, int timeout)
        {
            int n_md;
            http_GET_xx x;
            int iRet;
            string tmp;
            int n1;
            int n3;
            int n5;
            byte[] macAddress;

            n_md = this.stepModes[c];
            if (n_md == 0)		/* 送信開始   */
            {
                this.Stop_Thrd(c);
                if (this.start_DownloadCAMINF(c) < 0)
                {
                    return (0);
                }
                SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > HTTP GET /cgi-bin/getinfo?FILE=1");
                this.ChangeModeNo(c, 0x03, 1);
                // The deadline is loaded only while retry is 0, so restarts from step 2 do not
                // extend it.
                if (this.retry[c] == 0)
                {
                    this.timeout_timer[c] = timeout << 1;
                }
                this.rx_timer[c] = 0;
                // start_1st[c] is set whenever the download is not reporting 0x17. The same test
                // is repeated on every poll in step 1.
                if ((this.tEthe_http_GET_xx[c].CheckExe() != 0x17))
                {
                    this.start_1st[c] = true;
                }
            }
            else if (n_md == 1)		/* 送信完了待ち   */
            {
                if ((this.tEthe_http_GET_xx[c].CheckExe() != 0x17))
                {
                    this.start_1st[c] = true;
                }
                x = this.tEthe_http_GET_xx[c];
                iRet = x.CheckExe();
                if (iRet == 0)
                {
                    // A result of 0 is acted on only once rx_timer reaches the threshold. Below it
                    // the call just returns and keeps waiting.
                    if (this.rx_timer[c] >= 0x25e)
                    {
                        if (this.timeout_timer[c] == 0)
                        {
                            SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > HTTP GET /cgi-bin/getinfo?FILE=1  NS95x エラー NS95x_d_cgi_getinfo_read ①");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b5a, 0x138b);
                            this.Stop_Thrd(c);
                            this.ChangeModeNo(c, -1, 0);
                        }
                        else
                        {
                            // When time remains, retry is raised and retry_tim is cleared, so step
                            // 2 starts the download again on its next call.
                            this.retry[c]++;
                            this.Stop_Thrd(c);
                            this.ChangeModeNo(c, 0x03, 2);
                            this.retry_tim[c] = 0;
                        }
                    }
                }
                else if (iRet == 1)
                {
                    // get_CAM_ETHE_VER returns 0 to continue, and returns 1 or 2 to end the mode
                    // with different detail codes.
                    tmp = string.Copy(x.ssAckData());
                    iRet = SaCamStdafx2.get_CAM_ETHE_VER(c, tmp, SaCamStdafx2.get_ModelNo(c));
                    this.versionChecked[c] = this.NS95xVersionCheck(c);
                    // All four conditions must hold for the data-file check to run. In that case a
                    // false CheckDatFile ends the mode without Stop_Thrd and without parsing the
                    // reply.
                    if ((((iRet == 0) && (this.st_mode != 0)) && ((this.xUpDnMode == 1) && !this.versionChecked[c])) && !this.CheckDatFile(c))
                    {
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b5a, 0x13b1);
                        this.ChangeModeNo(c, -1, 0);
                    }
                    else
                    {
                        // The save file name is derived from the reply before the result code is
                        // examined, so it is set even on the error branches that follow.
                        this.sSaveFileName[c] = this.SetInfoFileName(c, tmp);
                        this.Stop_Thrd(c);
                        if (iRet == 1)
                        {
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b5a, 0x1392);
                            this.ChangeModeNo(c, -1, 0);
                        }
                        else if (iRet == 2)
                        {
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b5a, 0x1391);
                            this.ChangeModeNo(c, -1, 0);
                        }
                        else
                        {
                            // Example: for "NAME=ABC\r\n", n5 points just past "NAME=", n3 is the
                            // index of the following CRLF, and "ABC" is taken. An empty name makes
                            // n5 equal n3, which fails.
                            n5 = tmp.IndexOf("NAME=", 0);
                            if (n5 >= 0) n5 += 5;
                            n3 = (n5 >= 0) ? tmp.IndexOf("\r\n", n5) : -1;
                            if ((n5 >= 0) && (n3 >= 0) && (n5 < n3))
                            {
                                // The camera type is copied with a limit of 50 passed to
                                // ssCharCopy.
                                SaCamStdafx2.ssCharCopy(ref SaCamStdafx2.camType[c], tmp.Substring(n5, n3 - n5), 50);
                                // tmp is replaced by the MAC item. A null result means the item is
                                // missing, and that ends the mode with an error.
                                tmp = SaCamStdafx2.get_Item_ss2(tmp, "MAC=");
                                if (tmp == null)
                                {
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b5a, 0x1391);
                                    this.ChangeModeNo(c, -1, 0);
                                }
                                else
                                {
                                    // Fields 1 to 6 from get_Item_ss3 are each parsed as base-16,
                                    // so "1F" becomes 31. A field that is not hex or is above FF
                                    // makes Convert.ToByte throw, and nothing here catches it.
                                    macAddress = new byte[6];
                                    n5 = 0;
                                    do
                                    {
                                        macAddress[n5] = System.Convert.ToByte(SaCamStdafx2.get_Item_ss3(tmp, n5 + 1, " -"), 0x10);
                                        n5++;
                                    }
                                    while (n5 < 6);
                                    Ns950Settings.put_MAC_950(c, macAddress);
                                    // The comparison result is kept in verup_before[c], but every
                                    // value of it leads to step 0 of mode 4.
                                    this.verup_before[c] = SaCamStdafx2.cmp_CAM_inf(SaCamStdafx2.now_cam_inf[c], SaCamStdafx2.new_cam_inf[c]);
                                    n1 = this.verup_before[c];
                                    if (n1 == 5)
                                    {
                                        this.ChangeModeNo(c, 4, 0);
                                    }
                                    else if (n1 == 3)
                                    {
                                        this.ChangeModeNo(c, 4, 0);
                                    }
                                    else if (n1 == 0)
                                    {
                                        this.ChangeModeNo(c, 4, 0);
                                    }
                                    else if (n1 == 4)
                                    {
                                        this.ChangeModeNo(c, 4, 0);
                                    }
                                    else
                                    {
                                        this.ChangeModeNo(c, 4, 0);
                                    }
                                    return (0);
                                }
                            }
                            else
                            {
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b5a, 0x1391);
                                this.ChangeModeNo(c, -1, 0);
                            }
                        }
                    }
                }
                else
                {
                    // Result 7 ends the mode at once, with the HTTP state as the detail code.
                    if (iRet == 7)
                    {
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b5a, x.CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, -1, 0);
                        return (0);
                    }
                    if (iRet == 0x17)
                    {
                        this.timer_pause[c] = true;
                    }
                    else if (x.CheckHttpState() == 0x193)
                    {
                        // This HTTP state ends the mode without calling Stop_Thrd, unlike the
                        // other error branches.
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b5a, x.CheckHttpState());
                        this.ChangeModeNo(c, -1, 0);
                        return (0);
                    }
                    else
                    {
                        SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > HTTP GET /cgi-bin/getinfo?FILE=1  NS95x エラー NS95x_d_cgi_getinfo_read ②");
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b5a, this.tEthe_http_GET_xx[c].CheckHttpState());
                        this.Stop_Thrd(c);
                        this.ChangeModeNo(c, -1, 0);
                        return (0);
                    }
                }
            }
            else if (n_md == 2)					/* 暫くまって再度実行中   */
            {
                // Once retry_tim[c] reads zero, control returns to step 0 of mode 3 to request the
                // file again. retry stays above 0, so the deadline keeps running.
                if (this.retry_tim[c] == 0)
                {
                    this.ChangeModeNo(c, 3, 0);
                }
            }
            return (0);
        }

        /// <summary>
        /// Fetches the network setup page and parses it with get_rx_network. When st_mode is
        /// nonzero it also stores the parsed speed, then moves on to mode 5. Results other than
        /// completion or 0x17 end the sequence with -1.
        /// </summary>
        private int NS95x_d_GET_setup_network(int c, int timeout)
        {
            int iRet;
            http_GET_xx x;
            string tmp;

            iRet = 0;
            int n_md = this.stepModes[c];
            if (n_md == 0)		/* 送信開始   */
            {
                this.Stop_Thrd(c);
                if (this.start_setup_network(c) < 0)
                {
                    return (0);
                }
                SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > HTTP GET /admin/setup_network.html");
                this.ChangeModeNo(c, 4, 1);
                // This is the only deadline for the GET, and no branch in step 1 reloads it.
                this.timeout_timer[c] = timeout << 1;
            }
            else if (n_md == 1)		/* 送信完了待ち   */
            {
                x = this.tEthe_http_GET_xx[c];
                iRet = x.CheckExe();
                if (iRet == 0)
                {
                    if (this.timeout_timer[c] == 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > HTTP GET /admin/setup_network.html  NS95x エラー NS95x_d_GET_setup_network ①");
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b5b, 0x138b);
                        this.Stop_Thrd(c);
                        this.ChangeModeNo(c, -1, 0);
                        return (0);
                    }
                }
                else if (iRet == 1)
                {
                    tmp = string.Copy(x.ssAckData());
                    // A return of 0 from get_rx_network counts as an unreadable page and ends the
                    // mode.
                    if (this.get_rx_network(tmp, c) == 0)
                    {
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b5b, 0x1391);
                        this.Stop_Thrd(c);
                        this.ChangeModeNo(c, -1, 0);
                        return (0);
                    }
                    // The speed is stored only when st_mode is nonzero. The page is parsed either
                    // way.
                    if (this.st_mode != 0)
                    {
                        // If giSpeed[c] is not a non-negative decimal number, 0 is stored, and a
                        // value above int.MaxValue turns negative in the int cast.
                        uint speed;
                        UInt32.TryParse(this.giSpeed[c], out speed);
                        Ns950Settings.put_giSpeed_950(c, (int)speed);
                    }
                    this.Stop_Thrd(c);
                    // Both st_mode cases continue with the server setting in mode 5.
                    this.ChangeModeNo(c, 5, 0);
                    return (0);
                }
                else if (iRet == 7)
                {
                    SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > HTTP GET /admin/setup_network.html  NS95x エラー NS95x_d_GET_setup_network ③");
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b5b, tEthe_http_GET_xx[c].CheckHttpState());
                    Stop_Thrd(c);
                    ChangeModeNo(c, -1, 0);
                    return (0);
                }
                else if (iRet == 0x17)			/* 時間延期   */
                {
                    this.timer_pause[c] = true;
                }
                else
                {
                    // This HTTP state and every other remaining result both end the mode. They
                    // differ only in the marker written to the log.
                    if (x.CheckHttpState() == 0x191)
                    {
                        SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > HTTP GET /admin/setup_network.html  NS95x エラー NS95x_d_GET_setup_network ⑤");
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b5b, tEthe_http_GET_xx[c].CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, -1, 0);
                        return (0);
                    }
                    SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > HTTP GET /admin/setup_network.html  NS95x エラー NS95x_d_GET_setup_network ④");
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b5b, tEthe_http_GET_xx[c].CheckHttpState());
                    Stop_Thrd(c);
                    ChangeModeNo(c, -1, 0);
                    return (0);
                }
            }
            return (0);
        }

        /// <summary>
        /// Sends "ftpserver=1" by POST and polls it with the same CheckEnd deadline handling as the
        /// NP50x speed POST. On completion it moves to mode 6 step 0 whatever st_mode is.
        /// </summary>
        private int NS95x_d_cgi_set_server1(int c, int timeout)
        {
            int iRet;
            http_POST_x x;
            string txdata;

            iRet = 0;
            int n_md = this.stepModes[c];
            if (n_md == 0)		/* 送信開始   */
            {
                this.Stop_Thrd(c);
                txdata = "ftpserver=1";
                // If the POST cannot be started, the step stays at 0 and the next call builds and
                // sends the request again.
                if (this.start_http_POST_set_server(c, txdata) < 0)
                {
                    return (0);
                }
                SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > HTTP POST /cgi-bin/set_server?"+txdata);
                this.ChangeModeNo(c, 5, 1);
                this.timeout_timer[c] = timeout << 1;
            }
            else if (n_md == 1)		/* 送信完了待ち   */
            {
                x = this.tEthe_http_POST_x[c];
                iRet = x.CheckExe();
                if (iRet == 0)
                {
                    // The deadline is checked only while CheckEnd reports this value. Any other
                    // value reloads the doubled timeout in the else branch.
                    if (x.CheckEnd() == 0x2328)
                    {
                        if (this.timeout_timer[c] == 0)
                        {
                            SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > HTTP POST /cgi-bin/set_server  NS95x エラー NS95x_d_cgi_set_server1 ①");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b5d, 0x138b);
                            this.Stop_Thrd(c);
                            this.ChangeModeNo(c, -1, 0);
                        }
                    }
                    else
                    {
                        this.timeout_timer[c] = timeout << 1;
                    }
                }
                else if (iRet == 1)
                {
                    // Both values of st_mode lead to the same next mode.
                    this.Stop_Thrd(c);
                    if (this.st_mode == 0)
                    {
                        this.ChangeModeNo(c, 6, 0);
                    }
                    else
                    {
                        this.ChangeModeNo(c, 6, 0);
                    }
                }
                else if (iRet == 0x17)			/* 時間延期   */
                {
                    this.timer_pause[c] = true;
                }
                else
                {
                    // Any result other than 0, 1 or 0x17 ends the sequence, with the HTTP state in
                    // the error code.
                    SaCamStdafx2.ssFileWrite(c, this.mode[c]+".  > HTTP POST /cgi-bin/set_server  NS95x エラー NS95x_d_cgi_set_server1 ③");
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b5d, tEthe_http_POST_x[c].CheckHttpState());
                    Stop_Thrd(c);
                    ChangeModeNo(c, -1, 0);
                }
            }
            return (0);
        }
    }
}
