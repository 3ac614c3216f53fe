/*
 * Runs a chain of per-camera network steps for a camera download: a ping check, an HTTP GET of
 * camera info, an HTTP GET of the network setup page, an HTTP POST that sets the FTP server
 * option, then an FTP download. There is also a time-setting POST handler. Each handler is polled
 * repeatedly for camera index c, and it branches on stepModes[c]. Step 0 stops the worker thread
 * and starts a request. Later steps poll the request object's CheckExe() and hand over to the next
 * stage by calling ChangeModeNo(c, mode, step). The handlers share per-camera arrays such as
 * retry, timeout_timer, rx_timer, timer_pause and ether_cam[c].error, and every path returns 0.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    public partial class UpDownLoadExe : IDisposable
    {
        //---------------------------------------------------------------
        // Private メソッド 情報取得モード
        //---------------------------------------------------------------
        // --------------------------------------------------------------------------------
        // HTTP POST コマンド cgi-bin/set_timezone_ntpserver
        //
        // retunr  ０       正常終了
        //
        private int NT3x4_cgi_set_time(int c, int timeout)
        {
            int status;
            http_POST_x httpPost = null;

            // The outcome is signalled only through ChangeModeNo and ether_cam[c].error, never
            // through the return value. Step 1 polls the POST stored in tEthe_http_POST_x[c], and
            // step 2 waits out a back-off before restarting.
            switch (this.stepModes[c])
            {
                // Step 0 sends no request. It ends this mode as a success at once and clears the
                // retry count.
                case 0:     // リセットから開始
                    //-----
                    // NTP時刻チェックは行わずに正常終了！
                    //-----
                    this.Stop_Thrd(c);
                    Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > NT3x4_cgi_set_time ■ＮＴＰチェックは行わずに正常終了■");
                    this.retry[c] = 0;
                    // Passing mode -1 is how this handler, and the ping, info, network and
                    // set_server handlers, end their run. The FTP download's failures go to mode 8
                    // instead.
                    this.ChangeModeNo(c, -1, 0);
                    return 0;

                case 1: // 結果取得から再開

                    // Step 1 reuses the POST object started for this camera. It is not created
                    // here, so it must already exist when step 1 runs.
                    httpPost = this.tEthe_http_POST_x[c];
                    status = httpPost.CheckExe();
                    if (status == NT3x4Step.RULT_PROCEED)
                    {
                        // The timeout is only allowed to run out while CheckEnd() reports 0x2328
                        // (9000). For any other CheckEnd value, the else branch keeps re-arming
                        // the timer to 2.
                        if (httpPost.CheckEnd() == 0x2328)
                        {
                            if (this.timeout_timer[c] == 0)
                            {
                                // retry starts at 0 and gains one per expiry. Expiries at retry 0
                                // through 10 each resend, and the next expiry at retry 11 records
                                // error (0x1b63, 0x138b), which is (7011, 5003).
                                if (this.retry[c] > 10)
                                {
                                    // リトライ１０回で強制的に終了
                                    Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > NT3x4_cgi_set_time リトライ１０回でエラー終了");
                                    Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b63, 0x138b));
                                    this.Stop_Thrd(c);
                                    this.ChangeModeNo(c, -1, 0);
                                    return 0;
                                }
                                Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > NT3x4_cgi_set_time リトライ");
                                this.retry[c]++;
                                // The back-off is 8 here. Step 2 then waits for timeout_timer to
                                // reach 0 before going back to step 0.
                                this.timeout_timer[c] = 8;
                                this.Stop_Thrd(c);
                                this.ChangeModeNo(c, 20, 2);
                                return 0;
                            }
                        }
                        else
                        {
                            // Re-arming to 2 on every poll keeps the expiry check above from
                            // firing until CheckEnd() reports 0x2328.
                            this.timeout_timer[c] = 2;
                        }
                    }
                    else
                    {
                        if (status == NT3x4Step.RULT_COMPLETED)
                        {
                            // The reply body is searched for the text "403 Forbidden". When it is
                            // found, the recorded error's second part comes from CheckHttpState()
                            // rather than from a fixed code.
                            string s = string.Copy(httpPost.ssAckData());
                            if (s.IndexOf("403 Forbidden", 0) >= 0)
                            {
                                Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > NT3x4_cgi_set_time 403 Forbidden");
                                Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b63, this.tEthe_http_POST_x[c].CheckHttpState()));
                                this.Stop_Thrd(c);
                                this.ChangeModeNo(c, -1, 0);
                                return 0;
                            }
                            // A completed reply without that text is a success, so the retry count
                            // is cleared before the mode ends.
                            this.retry[c] = 0;
                            this.Stop_Thrd(c);
                            this.ChangeModeNo(c, -1, 0);
                            return 0;
                        }
                        if (status == NT3x4Step.RULT_PAUSE)
                        {
                            // On pause the step is left at 1, so the next poll checks the same
                            // request again.
                            this.timer_pause[c] = true;
                        }
                        else
                        {
                            // This counter is separate from the CheckEnd path above but uses the
                            // same retry[c]. Resends happen while retry is 0 to 20, and the call
                            // after that, with retry at 21, fails.
                            if (this.retry[c] > 20)
                            {
                                Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > NT3x4_cgi_set_time 通信中の何らかのエラーで異常終了");
                                Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b63,
                                    this.tEthe_http_POST_x[c].CheckHttpState()));
                                this.Stop_Thrd(c);
                                this.ChangeModeNo(c, -1, 0);
                                return 0;
                            }
                            Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > NT3x4_cgi_set_time 通信中の何らかのエラーで再送");
                            this.retry[c]++;
                            this.timeout_timer[c] = 2;
                            this.Stop_Thrd(c);
                            this.ChangeModeNo(c, 20, 2);
                            return 0;
                        }
                    }
                    break;

                // Step 2 only waits. When the timer is 0 it switches to step 0, and step 0 ends
                // the mode through the case 0 path.
                case 2:
                    if (this.timeout_timer[c] == 0)
                    {
                        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > NT3x4_cgi_set_time 通信中の何らかの暫く待ったので再送開始");
                        this.ChangeModeNo(c, 20, 0);
                        return 0;
                    }
                    break;
            }
            return 0;
        }

        // --------------------------------------------------------------------------------
        // PING コマンド
        //
        // １）　PING
        // ２）　PING
        // ３）　PING ３つ目で、成功とする
        //
        // retunr  ０       正常終了
        //
        private int NF30x_d_wait_ping1(int c, int timeout)
        {
            int status;

            // A ping check needing three replies. Step 1 waits for the first reply, step 2 counts
            // the second and third, and step 3 waits 18 ticks before handing over to mode 3 step
            // 0. Any status 13 starts the count over from the first ping.
            switch (this.stepModes[c])
            {
                case 0:     // リセットから開始 "PING --> line100"
                    this.Stop_Thrd(c);
                    // If the ping cannot be started, the step stays at 0, so the next poll tries
                    // to start it again.
                    if (this.start_icmp_ping(c, 5) < 0)
                    {
                        return (0);
                    }
                    Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > PING 開始");
                    this.rx_timer[c] = 0;
                    this.ChangeModeNo(c, 2, 1);
                    this.retry[c] = 0;
                    // The timer is set only here, to twice the timeout (a timeout of 15 gives 30).
                    // It therefore bounds the whole three-reply sequence, including restarts after
                    // status 13.
                    this.timeout_timer[c] = (timeout << 1);         // 初回の送信だったら２倍
                    break;

                case 1: // 結果取得から再開 "PING --> line200"
                    // Step 1 waits until rx_timer reaches 10 after the ping starts before it looks
                    // at the result.
                    if (this.rx_timer[c] < 10)
                    {
                        return (0);
                    }
                    status = this.tEthe_icmp_ping_x[c].CheckExe();
                    // The first reply counts as one, so retry is set to 1 before step 2 counts on.
                    // The next ping is started with argument 1 instead of 5.
                    if (status == 1)
                    {
                        this.Stop_Thrd(c);
                        if (this.start_icmp_ping(c, 1) < 0)
                        {
                            return (0);
                        }
                        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > PING 1個目受信完了");
                        this.rx_timer[c] = 0;
                        this.ChangeModeNo(c, 2, 2);
                        this.retry[c] = 1;
                        break;
                    }
                    // Status 13 restarts the ping with argument 5 and zeroes the count, but stays
                    // in step 1.
                    if (status == 13)
                    {
                        this.Stop_Thrd(c);
                        if (this.start_icmp_ping(c, 5) < 0)
                        {
                            return (0);
                        }
                        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > PING ５秒間隔で受信エラー １個目からやり直し");
                        this.rx_timer[c] = 0;
                        this.retry[c] = 0;
                        break;
                    }
                    if (status == 0x17)
                    {
                        this.timer_pause[c] = true;
                    }
                    else
                    {
                        // Any other status returns here. This skips the shared timeout check
                        // below, so polls that end on this path never trip the timeout.
                        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > PING ５秒送信中  まだ、待ち");
                        return (0);
                    }
                    break;

                case 2: // 結果取得から再開 "PING --> line300"
                    {
                        // Step 2 needs rx_timer to reach only 2 before checking, compared with 10
                        // in step 1.
                        if (this.rx_timer[c] < 2)
                        {
                            return (0);
                        }
                        status = this.tEthe_icmp_ping_x[c].CheckExe();
                        if (status == 1)
                        {
                            this.retry[c]++;
                            // Trace: retry arrives at 1, and the second reply makes it 2, which
                            // starts another ping with argument 2. The third reply makes it 3,
                            // which moves to step 3 with an 18-tick wait.
                            if (this.retry[c] >= 3)
                            {
                                Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > PING 3回受信完了");
                                this.ChangeModeNo(c, 2, 3);
                                this.timeout_timer[c] = 18;
                                return (0);
                            }
                            this.Stop_Thrd(c);
                            if (this.start_icmp_ping(c, 2) < 0)
                            {
                                return (0);
                            }
                            Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > PING " + this.retry[c] + "個目受信完了");
                            this.rx_timer[c] = 0;
                            break;
                        }

                        // Status 13 here also sends the machine back to step 1 with a fresh ping
                        // (argument 5) and a zero count.
                        if (status == 13)
                        {
                            this.Stop_Thrd(c);
                            if (this.start_icmp_ping(c, 5) < 0)
                            {
                                return (0);
                            }
                            Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > PING １秒間隔で受信エラー １個目からやり直し");
                            this.rx_timer[c] = 0;
                            this.ChangeModeNo(c, 2, 1);     // 最初からやり直し
                            this.retry[c] = 0;
                            break;
                        }

                        if (status == 0x17)
                        {
                            this.timer_pause[c] = true;
                            break;
                        }
                        // Other statuses return without the timeout check, the same as in step 1.
                        return (0);
                    }
                case 3: //  "PING --> line400"
                    {
                        // Step 3 only waits for the 18 ticks to run out, then clears retry and
                        // moves to mode 3 step 0. The zero retry makes the info handler set its
                        // timer on entry.
                        if (this.timeout_timer[c] == 0)
                        {
                            this.Stop_Thrd(c);
                            this.retry[c] = 0;
                            this.ChangeModeNo(c, 3, 0);
                            return (0);
                        }
                        else
                        {
                            return (0);
                        }
                    }
            }
            // Only the break paths reach this check. A timer at 0 then ends the run with error
            // (0x1b65, 0x138b). Step 3 is excluded because its own timer running out is the normal
            // way it finishes.
            if (this.stepModes[c] != 3)          // 正常終了（全部受信できた）からのタイムアウトは強制終了しれ
            {
                if (this.timeout_timer[c] == 0)
                {
                    Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > PING タイムアウトエラーで異常終了");
                    Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b65, 0x138b));
                    this.Stop_Thrd(c);
                    this.ChangeModeNo(c, -1, 0);
                    return (0);
                }
            }
            return (0);
        }


        // --------------------------------------------------------------------------------
        // HTTP GET /cgi-bin/getinfo?FILE=1
        //
        // 受信 カメラのファイル
        //
        // retunr  ０       正常終了
        //
        private int NF30x_d_cgi_getinfo_read(int c, int timeout)
        {
            string infoText;
            int nameStart;
            int nameEnd;
            http_GET_xx httpGet;
            int verResult;
            int verupState;
            int exeState;
            int nextMode;

            // Fetches camera info and parses the version, NAME and MAC values from it, then goes
            // on to mode 4. Step 1 polls the GET in tEthe_http_GET_xx[c], and step 2 restarts the
            // request after an unanswered wait.
            switch (this.stepModes[c])
            {
                case 0:
                    this.Stop_Thrd(c);
                    if (this.start_DownloadCAMINF(c) < 0)
                    {
                        return (0);
                    }
                    Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1");
                    this.ChangeModeNo(c, 3, 1);
                    // The timer is set only when retry is 0. Restarts through step 2 keep the
                    // first, doubled budget instead of getting a fresh one.
                    if (this.retry[c] == 0)
                    {
                        this.timeout_timer[c] = (timeout << 1);
                    }
                    this.rx_timer[c] = 0;
                    // start_1st is set whenever the GET's state is not 0x17. The same test is
                    // repeated at the top of each step 1 poll.
                    if (this.tEthe_http_GET_xx[c].CheckExe() != 0x17)
                    {
                        this.start_1st[c] = true;
                    }
                    break;

                case 1:
                    if (this.tEthe_http_GET_xx[c].CheckExe() != 0x17)
                    {
                        this.start_1st[c] = true;
                    }
                    httpGet = this.tEthe_http_GET_xx[c];
                    exeState = httpGet.CheckExe();
                    if (exeState == 0)
                    {
                        // While CheckExe() is 0, nothing is decided until rx_timer reaches 606.
                        // The inline comment gives that as 10 minutes plus 6 seconds.
                        if (this.rx_timer[c] < 600 + 6)     // 10分+6秒
                        {
                            break;
                        }

                        // If the overall timer has also run out, the run fails with (0x1b5a,
                        // 0x138b). Otherwise retry is raised and the request is restarted through
                        // step 2.
                        if (this.timeout_timer[c] == 0)
                        {
                            Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1  NF30x エラー NF30x_d_cgi_getinfo_read ①");
                            Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b5a, 0x138b));
                            this.Stop_Thrd(c);
                            this.ChangeModeNo(c, -1, 0);
                            return (0);
                        }
                        this.retry[c]++;
                        this.Stop_Thrd(c);
                        this.ChangeModeNo(c, 3, 2);
                        // retry_tim is set to 0 here, and step 2 goes back to step 0 as soon as it
                        // reads 0.
                        this.retry_tim[c] = 0;
                        break;
                    }
                    if (exeState == 1)
                    {
                        infoText = string.Copy(httpGet.ssAckData());
                        verResult = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_CAM_ETHE_VER(c, infoText, Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_ModelNo(c));
                        // versionChecked[c] is stored here and read again by the FTP download. The
                        // next test fails the run with 0x13b1 only when the version result is 0,
                        // st_mode is non-zero, xUpDnMode is 1, the version check is false and
                        // CheckDatFile(c) is false.
                        this.versionChecked[c] = this.NF30xVersionCheck(c);
                        // 推奨Ｖｅｒでなくても *.dat ファイルが取得出来ていればその先へ
                        if (verResult == 0 && this.st_mode != 0 && this.xUpDnMode == 1 && !this.versionChecked[c] && !this.CheckDatFile(c))
                        {
                            Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b5a, 0x13b1));
                            this.ChangeModeNo(c, -1, 0);
                            return (0);
                        }
                        // The save file name is set and the thread stopped before the version
                        // results 1 and 2 are rejected. Both of those end the run with different
                        // second codes.
                        this.sSaveFileName[c] = this.SetInfoFileName(c, infoText);
                        this.Stop_Thrd(c);

                        if (verResult == 1)
                        {
                            Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b5a, 0x1392));
                            this.ChangeModeNo(c, -1, 0);
                            return (0);
                        }
                        if (verResult == 2)
                        {
                            Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b5a, 0x1391));
                            this.ChangeModeNo(c, -1, 0);
                            return (0);
                        }
                        // The value runs from just after "NAME=" (5 characters) to the next CRLF.
                        // For "NAME=AB\r\n" at the start, namePos is 0, nameStart is 5 and nameEnd
                        // is 7, which gives "AB".
                        int namePos = infoText.IndexOf("NAME=", 0);
                        nameStart = (namePos >= 0) ? namePos + 5 : -1;
                        nameEnd = (nameStart >= 0) ? infoText.IndexOf("\r\n", nameStart) : -1;
                        if (((nameStart >= 0) && (nameEnd >= 0)) && (nameStart < nameEnd))
                        {
                            // The name goes into camType[c] through ssCharCopy with 50 as its last
                            // argument.
                            Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssCharCopy(ref Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.camType[c], infoText.Substring(nameStart, nameEnd - nameStart), 50);
                            string macText = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss2(infoText, "MAC=");
                            if (macText == null)
                            {
                                Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b5a, 0x1391));
                                this.ChangeModeNo(c, -1, 0);
                                return (0);
                            }
                            // Fields 1 to 6 of the MAC= value, taken with the separator string "
                            // -", are each parsed as hex into one byte. A field that is not hex,
                            // or is over FF, throws out of this method, because nothing here
                            // catches it.
                            byte[] buffer = new byte[6];
                            int index = 0;
                            do
                            {
                                buffer[index] = Convert.ToByte(Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss3(macText, index + 1, " -"), 0x10);
                                index++;
                            }
                            while (index < 6);
                            Lorvolin.Bus.AdminConsole.AcDocument.CamNF302Ext.put_MAC_302(c, buffer);
                            // The comparison result is kept in verup_before[c]. Every branch below
                            // picks mode 4, so it does not change where this handler goes next.
                            this.verup_before[c] = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.cmp_CAM_inf(Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.now_cam_inf[c], Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.new_cam_inf[c]);
                            if ((verupState = this.verup_before[c]) == 5)
                            {
                                nextMode = 4;
                            }
                            else if (verupState == 3)
                            {
                                nextMode = 4;
                            }
                            else if (verupState == 0)
                            {
                                nextMode = 4;
                            }
                            else if (verupState == 4)
                            {
                                nextMode = 4;
                            }
                            else
                            {
                                nextMode = 4;
                            }
                            this.ChangeModeNo(c, nextMode, 0);
                            break;
                        }
                        // This is reached when there is no NAME= line, or it gives no non-empty
                        // value before the line break.
                        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b5a, 0x1391));
                        this.ChangeModeNo(c, -1, 0);
                    }
                    else
                    {
                        // State 7 ends the run with the HTTP state as the second error code.
                        if (exeState == 7)
                        {
                            Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b5a, this.tEthe_http_GET_xx[c].CheckHttpState()));
                            this.Stop_Thrd(c);
                            this.ChangeModeNo(c, -1, 0);
                            return (0);
                        }
                        if (exeState == 0x17)
                        {
                            this.timer_pause[c] = true;
                            break;
                        }

                        // A state of 0x193 (403) ends the run without calling Stop_Thrd, unlike
                        // the other failures in this step.
                        if (httpGet.CheckHttpState() == 0x193)
                        {
                            Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b5a, httpGet.CheckHttpState()));
                            this.ChangeModeNo(c, -1, 0);
                            return (0);
                        }
                        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1  NF30x エラー NF30x_d_cgi_getinfo_read ②");
                        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b5a, this.tEthe_http_GET_xx[c].CheckHttpState()));
                        this.Stop_Thrd(c);
                        this.ChangeModeNo(c, -1, 0);
                        return (0);
                    }
                    break;

                case 2:
                    // Step 2 restarts from step 0 once retry_tim is 0. With retry now non-zero,
                    // step 0 leaves the timer alone.
                    if (this.retry_tim[c] == 0)
                    {
                        this.ChangeModeNo(c, 3, 0);
                    }
                    break;

                default:
                    break;
            }
            return (0);
        }

        // --------------------------------------------------------------------------------
        // HTTP GET /admin/setup_network.html
        //
        // 受信 カメラのファイル
        //
        // retunr  ０       正常終了
        //
        private int NF30x_d_GET_setup_network(int c, int timeout)
        {
            int status;
            http_GET_xx httpGet;

            // Fetches the network setup page, parses it with get_rx_network and, when st_mode is
            // non-zero, stores the link speed, then goes on to mode 5.
            switch (this.stepModes[c])
            {
                case 0:
                    this.Stop_Thrd(c);
                    if (this.start_setup_network(c) < 0)
                    {
                        return (0);
                    }
                    Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html");
                    this.ChangeModeNo(c, 4, 1);
                    // The timer is doubled and set once. Step 1 fails with (0x1b5b, 0x138b) only
                    // if the request is still at state 0 when it reaches 0.
                    this.timeout_timer[c] = (timeout << 1);
                    break;

                case 1:
                    httpGet = this.tEthe_http_GET_xx[c];
                    status = httpGet.CheckExe();
                    if (status == 0)
                    {
                        if (this.timeout_timer[c] == 0)
                        {
                            Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  NF30x エラー NF30x_d_GET_setup_network ①");
                            Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b5b, 0x138b));
                            this.Stop_Thrd(c);
                            this.ChangeModeNo(c, -1, 0);
                            return (0);
                        }
                        break;
                    }
                    if (status == 1)
                    {
                        string ack_str = string.Copy(httpGet.ssAckData());
                        // A return of 0 from get_rx_network counts as an unusable page and ends
                        // the run with second code 0x1391.
                        if (this.get_rx_network(ack_str, c) == 0)
                        {
                            Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b5b, 0x1391));
                            this.Stop_Thrd(c);
                            this.ChangeModeNo(c, -1, 0);
                            return (0);
                        }
                        if (this.st_mode != 0)
                        {
                            // Runs only when st_mode is non-zero. If giSpeed[c] is not a plain
                            // unsigned number, 0 is stored.
                            uint speed;
                            UInt32.TryParse(this.giSpeed[c], out speed);
                            Lorvolin.Bus.AdminConsole.AcDocument.CamNF302Ext.put_giSpeed_302(c, (int)speed);
                        }
                        this.Stop_Thrd(c);
                        // After parsing succeeds, the handler moves to mode 5, the set_server
                        // POST.
                        this.ChangeModeNo(c, 5, 0);
                        return (0);
                    }
                    if (status == 7)
                    {
                        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  NF30x エラー NF30x_d_GET_setup_network ③");
                        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b5b, this.tEthe_http_GET_xx[c].CheckHttpState()));
                        this.Stop_Thrd(c);
                        this.ChangeModeNo(c, -1, 0);
                        return (0);
                    }
                    if (status == 0x17)
                    {
                        this.timer_pause[c] = true;
                        break;
                    }

                    // A state of 0x191 (401) and any other unexpected state record the same kind
                    // of error and end the same way. They differ only in the log label, ⑤ or ④.
                    if (httpGet.CheckHttpState() == 0x191)
                    {
                        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  NF30x エラー NF30x_d_GET_setup_network ⑤");
                        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b5b, this.tEthe_http_GET_xx[c].CheckHttpState()));
                    }
                    else
                    {
                        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  NF30x エラー NF30x_d_GET_setup_network ④");
                        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b5b, this.tEthe_http_GET_xx[c].CheckHttpState()));
                    }
                    this.Stop_Thrd(c);
                    this.ChangeModeNo(c, -1, 0);
                    return (0);

                default:
                    break;
            }
            return (0);
        }


        // --------------------------------------------------------------------------------
        // HTTP POST /cgi-bin/set_server ftpserver=1
        //
        // retunr  ０       正常終了
        private int NF30x_d_cgi_set_server1(int c, int timeout)
        {
            int status;
            http_POST_x httpPost;
            string cmd_str;

            // Posts the fixed body "ftpserver=1" and, once the POST completes, goes on to mode 6,
            // the FTP download.
            switch (this.stepModes[c])
            {
                case 0:
                    this.Stop_Thrd(c);
                    cmd_str = "ftpserver=1";

                    if (this.start_http_POST_set_server(c, cmd_str) < 0)
                    {
                        return (0);
                    }
                    Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP POST /cgi-bin/set_server?" + cmd_str);
                    // The timer is set to twice the timeout. Step 1 re-arms it to the same value
                    // while CheckEnd() is not 0x2328.
                    this.ChangeModeNo(c, 5, 1);
                    this.timeout_timer[c] = (timeout << 1);
                    break;

                case 1:
                    httpPost = this.tEthe_http_POST_x[c];
                    status = httpPost.CheckExe();
                    if (status == 0)
                    {
                        // As in the time-setting POST, the timeout is counted only while
                        // CheckEnd() is 0x2328. Any other CheckEnd value re-arms the timer below.
                        if (httpPost.CheckEnd() == 0x2328)
                        {
                            if (this.timeout_timer[c] == 0)
                            {
                                Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP POST /cgi-bin/set_server  NF30x エラー NF30x_d_cgi_set_server1 ①");
                                Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b5d, 0x138b));
                                this.Stop_Thrd(c);
                                this.ChangeModeNo(c, -1, 0);
                                return (0);
                            }
                            break;
                        }

                        this.timeout_timer[c] = (timeout << 1);
                        break;
                    }
                    if (status == 1)
                    {
                        this.Stop_Thrd(c);
                        // Both branches of the st_mode test move to mode 6 step 0, so st_mode
                        // makes no difference here.
                        if (this.st_mode == 0)
                        {
                            this.ChangeModeNo(c, 6, 0);
                            break;
                        }
                        this.ChangeModeNo(c, 6, 0);
                        break;
                    }
                    // Pause keeps step 1. Any other state ends the run, with CheckHttpState() as
                    // the second code.
                    if (status == 0x17)
                    {
                        this.timer_pause[c] = true;
                    }
                    else
                    {
                        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP POST /cgi-bin/set_server  NF30x エラー NF30x_d_cgi_set_server1 ③");
                        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b5d, this.tEthe_http_POST_x[c].CheckHttpState()));
                        this.Stop_Thrd(c);
                        this.ChangeModeNo(c, -1, 0);
                        return (0);
                    }
                    break;

                default:
                    break;
            }
            return (0);
        }

        // --------------------------------------------------------------------------------
        // FTP GET nf302setup.dat
        //
        // retunr  ０       正常終了
        private int NF30x_d_FTP_download(int c, int timeout)
        {
            int statu;

            // Downloads the camera setup file by FTP, copies it under a second local name and goes
            // to mode 7. Every failure goes to mode 8 instead. If CheckDatFile(c) is true, the
            // download is skipped and control jumps straight to mode 13.
            switch (this.stepModes[c])
            {
                case 0:         // リセットから開始
                    this.Stop_Thrd(c);
                    //--------------------------------------------
                    // *.dat ファイルが取得できていれば、
                    // FTPアップロードにいきなり遷移させる。
                    //--------------------------------------------
                    this.set_FTP_file_302(c);

                    // set_FTP_file_302 runs before this test, so the file names are set on both
                    // paths.
                    if (this.CheckDatFile(c))
                    {
                        CopyDatToFTPname(c);
                        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > ★[一括]＆[アップ]＆[*.dat]なので、FTPアップにいきなりジャンプ");
                        // The jump sets mode and stepModes directly rather than through
                        // ChangeModeNo.
                        this.mode[c] = 13;
                        this.stepModes[c] = 0;
                        return (0);
                    }
                    //---------

                    if (this.start_ftp_Down(c) < 0)
                    {
                        return (0);
                    }
                    Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > FTP GET \"system.cfg\"");
                    this.ChangeModeNo(c, 6, 1);
                    // The timer is doubled and set once. Step 1 fails with (0x1b58, 0x138b) if the
                    // transfer is still at state 0 when the timer reaches 0.
                    this.timeout_timer[c] = (timeout << 1);
                    break;

                case 1:
                    {
                        string local_file;
                        statu = this.tEthe_ftp_Up_Down[c].CheckExe();
                        if (statu == 0)
                        {
                            // Unlike the earlier handlers, a timeout here goes to mode 8 rather
                            // than -1.
                            if (this.timeout_timer[c] == 0)
                            {
                                Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > FTP GET \"nf302setup.dat\" ① エラー " + statu);
                                Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b58, 0x138b));
                                this.Stop_Thrd(c);
                                // 16/07/06 スキップ先を変更
                                this.ChangeModeNo(c, 8, 0);
                                return 0;
                            }
                            break;
                        }
                        if (statu == 1)
                        {
                            this.Stop_Thrd(c);
                            // The downloaded file is found at FILEPATH plus SetUpOLD_PC, and it is
                            // copied to FILEPATH plus SetUpNEW_PC.
                            local_file = this.FILEPATH[c] + this.SetUpOLD_PC[c];

                            try
                            {
                                // File.Delete does not throw when the file is missing. Copy then
                                // overwrites. Any exception, such as a missing downloaded file,
                                // records 5007 and goes to mode 8.
                                File.Delete(this.FILEPATH[c] + this.SetUpNEW_PC[c]);
                                File.Copy(local_file, this.FILEPATH[c] + this.SetUpNEW_PC[c], true);
                            }
                            catch (Exception)
                            {
                                Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b58, 0x138f));
                                this.ChangeModeNo(c, 8, 0);
                                return 0;
                            }
                            // versionChecked[c] comes from the info handler. When it is false, the
                            // run goes to mode 8 after a successful download without setting an
                            // error code.
                            if (!this.versionChecked[c])
                            {
                                Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > FTP GET の直後で非対応バージョン終了");
                                this.ChangeModeNo(c, 8, 0);
                                return (0);
                            }
                            // retry and camEvrNumbers are cleared before mode 7 starts.
                            this.retry[c] = 0;
                            this.camEvrNumbers[c] = 0;
                            this.ChangeModeNo(c, 7, 0);
                            return (0);
                        }

                        // State 3 and any other unexpected state record CheckStatusCode() as the
                        // second code and go to mode 8.
                        if (statu == 3)
                        {
                            Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > FTP GET \"nf302setup.dat\" ② エラー " + statu);
                            Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b58, this.tEthe_ftp_Up_Down[c].CheckStatusCode()));
                            this.Stop_Thrd(c);
                            // 16/07/06 スキップ先を変更
                            this.ChangeModeNo(c, 8, 0);
                            return (0);
                        }

                        if (statu == 0x17)
                        {
                            // Pause leaves step 1 unchanged, so the next poll checks the same
                            // transfer again.
                            this.timer_pause[c] = true;
                        }
                        else
                        {
                            Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > FTP GET \"nf302setup.dat\" ③ エラー " + statu);
                            Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].error = (DeviceCtrl.MakeDllRetCode(0x1b58, this.tEthe_ftp_Up_Down[c].CheckStatusCode()));
                            this.Stop_Thrd(c);
                            // 16/07/06 スキップ先を変更
                            this.ChangeModeNo(c, 8, 0);
                            return (0);
                        }
                    }
                    break;
                default:
                    break;
            }
            return (0);
        }
    }
}
