/*
 * Runs the NP10x camera settings sequence one step per call for a camera index c. Each method
 * switches on stepModes[c]: it either starts an ICMP ping or HTTP POST helper (always after
 * Stop_Thrd), or polls that helper's CheckExe, and then hands over to the next mode through
 * ChangeModeNo. The per-camera arrays mode, stepModes, retry, rx_timer, timeout_timer and
 * timer_pause are shared by every method, so a mode picks up whatever retry value the previous
 * mode left. The modes run in this order: mode 2 pings and leads to 3; mode 9 pings and leads to
 * 10; then 11 SNMP, 12 bandwidth, 13 network speed, 14 ping and 15 time, ending in mode -1.
 * Failures also end in mode -1, after writing a code built by DeviceCtrl.MakeDllRetCode into
 * SaCamStdafx2.ether_cam[c].error.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using Lorvolin.Bus.AdminConsole.CameraControl;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;


namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	public partial class UpDownLoadExe : IDisposable
	{
        /// <summary>
        /// Waits in mode 9 until the camera answers three pings in a row: one reply to the ping
        /// started with 5, then two to pings started with 1. After the third reply it waits 18
        /// counts in step 3 and then enters mode 10. A receive error restarts the count at the
        /// first ping. The budget armed in step 0 is not re-armed on these restarts, so it covers
        /// the whole sequence. If it expires, the method fails with code 0x1b66.
        /// </summary>
        private int NP10x_wait_ping2(int c, int timeout)
        {
            switch (this.stepModes[c])
            {
                case 0:
                    this.Stop_Thrd(c);
                    // If the ping cannot be started, the step is not advanced, so the next call
                    // tries to start it again. This return also skips the timeout check after the
                    // switch.
                    if (this.start_icmp_ping(c, 5) < 0)
                    {
                        return 0;
                    }
                    SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING 開始");
                    this.rx_timer[c] = 0;
                    this.ChangeModeNo(c, 9, 1);
                    this.retry[c] = 0;
                    // With timeout 0 the budget is already 0, so the check after the switch fails
                    // the method on this same call.
                    this.timeout_timer[c] = timeout * 2;
                    break;

                case 1:
                    {
                        // rx_timer was zeroed when the ping started, and results are not polled
                        // until it reaches 10.
                        if (this.rx_timer[c] < 10)
                        {
                            return 0;
                        }
                        int status = this.tEthe_icmp_ping_x[c].CheckExe();
                        // Status 1 means a reply arrived. The ping is restarted with argument 1,
                        // which matches the one-second interval named in the log text, and retry
                        // is set to 1 to count this first reply.
                        if (status == 1)
                        {
                            this.Stop_Thrd(c);
                            if (this.start_icmp_ping(c, 1) < 0)
                            {
                                return 0;
                            }
                            SaCamStdafx2.ssFileWrite(c, ((this.mode[c].ToString() + ".  > PING ") + this.retry[c].ToString()) + "個目受信完了");
                            this.rx_timer[c] = 0;
                            this.ChangeModeNo(c, 9, 2);
                            this.retry[c] = 1;
                        }
                        else if (status == 13)
                        {
                            // Status 13 is logged as a receive error. The slower ping is
                            // restarted, the count goes back to 0, and the step stays at 1.
                            this.Stop_Thrd(c);
                            if (this.start_icmp_ping(c, 5) < 0)
                            {
                                return 0;
                            }
                            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING ５秒間隔で受信エラー １個目からやり直し");
                            this.rx_timer[c] = 0;
                            this.retry[c] = 0;
                        }
                        else if (status == 0x17)
                        {
                            // Status 0x17 only sets timer_pause for this camera. The step does not
                            // change, and the next call polls again.
                            this.timer_pause[c] = true;
                        }
                        else
                        {
                            // Any other status means the ping is still running. Returning here
                            // skips the timeout check below, which runs only after a branch of the
                            // switch ends with break.
                            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING ５秒送信中  まだ、待ち");
                            return 0;
                        }
                        break;
                    }
                case 2:
                    {
                        // In step 2, polling waits only until rx_timer reaches 2.
                        if (this.rx_timer[c] < 2)
                        {
                            return 0;
                        }
                        int status = this.tEthe_icmp_ping_x[c].CheckExe();
                        if (status == 1)
                        {
                            // Example: retry is 1 after the first reply, so the second reply makes
                            // it 2 and restarts the ping. The third reply makes it 3 and ends the
                            // sequence.
                            this.retry[c]++;
                            if (this.retry[c] >= 3)
                            {
                                SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING 3回受信完了");
                                // Moves to step 3 with an 18-count wait. The helper is stopped
                                // only when that wait ends, and the return skips the timeout
                                // check.
                                this.ChangeModeNo(c, 9, 3);
                                this.timeout_timer[c] = 18;
                                return 0;
                            }
                            this.Stop_Thrd(c);
                            if (this.start_icmp_ping(c, 1) < 0)
                            {
                                return 0;
                            }
                            SaCamStdafx2.ssFileWrite(c, ((this.mode[c].ToString() + ".  > PING ") + this.retry[c].ToString()) + "個目受信完了");
                            this.rx_timer[c] = 0;
                        }
                        else if (status == 13)
                        {
                            // A receive error in step 2 drops back to step 1 with retry 0, so the
                            // next counted reply must again come from the ping started with 5.
                            this.Stop_Thrd(c);
                            if (this.start_icmp_ping(c, 5) < 0)
                            {
                                return 0;
                            }
                            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING １秒間隔で受信エラー １個目からやり直し");
                            this.rx_timer[c] = 0;
                            this.ChangeModeNo(c, 9, 1);
                            this.retry[c] = 0;
                        }
                        else if (status == 0x17)
                        {
                            this.timer_pause[c] = true;
                        }
                        else
                        {
                            return 0;
                        }
                        break;
                    }
                case 3:
                    // Step 3 always returns before the timeout check. When its 18-count wait
                    // reaches 0, it clears retry and enters mode 10 at step 0.
                    if (this.timeout_timer[c] == 0)
                    {
                        this.retry[c] = 0;
                        this.Stop_Thrd(c);
                        this.ChangeModeNo(c, 10, 0);
                    }
                    return 0;
            }
            // The stepModes test never matters here, because case 3 has already returned. An
            // expired budget stores code 0x1b66 with detail 0x138b. Every timeout in this file
            // uses that same detail value.
            if ((this.stepModes[c] != 3) && (this.timeout_timer[c] == 0))
            {
                SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING タイムアウトエラーで異常終了");
                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b66, 0x138b);
                this.Stop_Thrd(c);
                this.ChangeModeNo(c, -1, 0);
            }
            return 0;
        }

        /// <summary>
        /// Posts the camera's SNMP settings, read from two native setup tables, in mode 11. Success
        /// moves on to mode 12. An HTTP failure or a timeout ends in mode -1 with code 0x1b69.
        /// </summary>
        private unsafe int NP10x_cgi_set_snmp(int c, int timeout)
        {
            int status;
            string str;
            switch (this.stepModes[c])
            {
                case 0:
                    {
                        this.Stop_Thrd(c);
                        str = "";
                        // Both pointers are bases of per-camera records: ver1 records are 0x194
                        // bytes apart and ver2 records 0x184 bytes apart. Camera c's record
                        // therefore starts at base plus c times the stride.
                        SETUP_IP_VER1* ver1 = (SETUP_IP_VER1*)CamNP1000Ext.ptr_sy1I100();
                        SETUP_IP_VER2* ver2 = (SETUP_IP_VER2*)CamNP1000Ext.ptr_sy2I100();
                        // Below version 120, syslocation comes from 0x41 bytes at offset 0x152 of
                        // the ver1 record, converted with convertSJIStoString. Otherwise it comes
                        // from 0x181 bytes at the start of the ver2 record, converted with
                        // convertUTF8toString.
                        if (SaCamStdafx2.Get_camVersion(c) < 120)
                        {
                            str = str + "syslocation=" + SaCamStdafx2.convertSJIStoString((sbyte*)((byte*)ver1 + c * 0x194 + 0x152), 0x41);
                        }
                        else
                        {
                            str = str + "syslocation=" + SaCamStdafx2.convertUTF8toString((sbyte*)((byte*)ver2 + c * 0x184), 0x181);
                        }
                        // The other three fields come from the ver1 record for every version.
                        // Example for c = 2: entry is ver1 + 0x328, so community is read at ver1 +
                        // 0x438, sysname at ver1 + 0x459 and syscontact at ver1 + 0x338.
                        byte* entry = (byte*)ver1 + c * 0x194;
                        str = str + "&community=" + SaCamStdafx2.convertSJIStoString((sbyte*)(entry + 0x110), 0x21);
                        str = str + "&sysname=" + SaCamStdafx2.convertSJIStoString((sbyte*)(entry + 0x131), 0x21);
                        str = str + "&syscontact=" + SaCamStdafx2.convertSJIStoString((sbyte*)(entry + 0x10), 0x100);
                        // The body joins key=value pairs with &. If the POST cannot be started,
                        // the step is not advanced, so the next call rebuilds the body and posts
                        // again.
                        if (this.start_http_POST_set_snmp(c, str) >= 0)
                        {
                            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > POST /cgi-bin/set_snmp");
                            this.ChangeModeNo(c, 11, 1);
                            this.timeout_timer[c] = timeout * 2;
                        }
                        break;
                    }

                case 1:
                    // Status 0 means the POST is still running and 1 means success. Status 0x17
                    // only sets the pause flag. Any other value fails, with the helper's current
                    // HTTP state as the error detail.
                    status = this.tEthe_http_POST_x[c].CheckExe();
                    if (status != 0)
                    {
                        if (status != 1)
                        {
                            if (status == 0x17)
                            {
                                this.timer_pause[c] = true;
                            }
                            else
                            {
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b69, this.tEthe_http_POST_x[c].CheckHttpState());
                                this.Stop_Thrd(c);
                                this.ChangeModeNo(c, -1, 0);
                            }
                        }
                        else
                        {
                            this.Stop_Thrd(c);
                            this.ChangeModeNo(c, 12, 0);
                        }
                    }
                    else if (this.tEthe_http_POST_x[c].CheckEnd() != 0x2328)
                    {
                        // While CheckEnd reports anything other than 0x2328, the budget is reset
                        // to its full value. It can only run down to 0 and fail once CheckEnd
                        // reports 0x2328.
                        this.timeout_timer[c] = timeout * 2;
                    }
                    else if (this.timeout_timer[c] == 0)
                    {
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b69, 0x138b);
                        this.Stop_Thrd(c);
                        this.ChangeModeNo(c, -1, 0);
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Posts bandwidth=iBandWidth[c] in mode 12 and continues to mode 13 on success. Unlike the
        /// SNMP step, it retries: step 2 waits on timeout_timer and then returns to step 0, which
        /// stops the old helper and posts again. HTTP errors and timeouts add to the same retry
        /// counter but are checked against different limits.
        /// </summary>
        private int NP10x_cgi_set_bandwidth(int c, int timeout)
        {
            switch (this.stepModes[c])
            {
                case 0:
                    this.Stop_Thrd(c);
                    if (this.start_http_POST_set_bandwidth(c, "bandwidth=" + this.iBandWidth[c]) >= 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > POST /cgi-bin/set_bandwidth");
                        this.ChangeModeNo(c, 12, 1);
                        this.timeout_timer[c] = timeout * 2;
                    }
                    break;

                case 1:
                    {
                        http_POST_x _x = this.tEthe_http_POST_x[c];
                        int status = _x.CheckExe();
                        if (status != 0)
                        {
                            if (status == 1)
                            {
                                string.Copy(_x.ssAckData());
                                // Clearing the timer lets step 3 pass on its next call, so success
                                // reaches mode 13 without an extra wait.
                                this.timeout_timer[c] = 0;
                                this.Stop_Thrd(c);
                                this.ChangeModeNo(c, 12, 3);
                            }
                            else if (status == 0x17)
                            {
                                this.timer_pause[c] = true;
                            }
                            else
                            {
                                // 0x193 is HTTP 403. That state fails at once, with no retry.
                                if (_x.CheckHttpState() == 0x193)
                                {
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b61, _x.CheckHttpState());
                                    this.Stop_Thrd(c);
                                    this.ChangeModeNo(c, -1, 0);
                                }
                                else if (this.retry[c] > 20)
                                {
                                    // retry is not reset in step 0 and is shared with the timeout
                                    // branch below. Example: after 11 retries, a further timeout
                                    // fails (11 > 10), but a further HTTP error still retries
                                    // until retry exceeds 20.
                                    SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > POST /cgi-bin/set_bandwidth  if(retry[c] > 20)");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b61, this.tEthe_http_POST_x[c].CheckHttpState());
                                    this.Stop_Thrd(c);
                                    this.ChangeModeNo(c, -1, 0);
                                }
                                else
                                {
                                    SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > POST /cgi-bin/set_bandwidth ② retry[c] = " + this.retry[c].ToString());
                                    this.retry[c]++;
                                    // After an HTTP error, the back-off in step 2 before reposting
                                    // is 2 counts.
                                    this.timeout_timer[c] = 2;
                                    this.Stop_Thrd(c);
                                    this.ChangeModeNo(c, 12, 2);
                                }
                            }
                        }
                        else if (_x.CheckEnd() != 0x2328)
                        {
                            // Here the reset value is 2, not the step-0 budget. Once CheckEnd
                            // reports 0x2328, the POST has only about 2 counts before the timeout
                            // branch below runs.
                            this.timeout_timer[c] = 2;
                        }
                        else if (this.timeout_timer[c] == 0)
                        {
                            if (this.retry[c] > 10)
                            {
                                SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > POST /cgi-bin/set_bandwidth  if(retry[c] > 10)");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b61, 0x138b);
                                this.Stop_Thrd(c);
                                this.ChangeModeNo(c, -1, 0);
                            }
                            else
                            {
                                SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > POST /cgi-bin/set_bandwidth ① retry[c] = " + this.retry[c].ToString());
                                this.retry[c]++;
                                // A timeout backs off 8 counts before reposting, longer than the 2
                                // used after an HTTP error.
                                this.timeout_timer[c] = 8;
                                this.Stop_Thrd(c);
                                this.ChangeModeNo(c, 12, 2);
                            }
                        }
                        break;
                    }
                case 2:
                    if (this.timeout_timer[c] == 0)
                    {
                        this.ChangeModeNo(c, 12, 0);
                    }
                    break;

                case 3:
                    // Step 3 is reached with the timer already cleared, so it normally passes
                    // straight to mode 13.
                    if (this.timeout_timer[c] == 0)
                    {
                        this.ChangeModeNo(c, 13, 0);
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Posts speed=giSpeed[c] in mode 13, unless giSpeed[c] equals giSpeed_old[c]. In that case
        /// it jumps straight to mode 15, skipping both the POST and the mode 14 ping check. After a
        /// successful POST it waits 0x1c (28) counts before that ping check. Failures end in mode
        /// -1 with code 0x1b62.
        /// </summary>
        private int NP10x_cgi_set_network(int c, int timeout)
        {
            int status;
            switch (this.stepModes[c])
            {
                case 0:
                    this.Stop_Thrd(c);
                    SaCamStdafx2.ssFileWrite(c, string.Concat(new object[] { this.mode[c].ToString(), ".  > POST /cgi-bin/network NP1000 giSpeed[", c, "]=", this.giSpeed[c] }));
                    SaCamStdafx2.ssFileWrite(c, ((this.mode[c].ToString() + ".  > POST /cgi-bin/network NP1000 giSpeed_old[") + c.ToString() + "]=") + this.giSpeed_old[c]);
                    // String.Compare returns 0 for equal strings and also for two nulls, so both
                    // cases take the skip path.
                    if (string.Compare(this.giSpeed[c], this.giSpeed_old[c]) == 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > POST /cgi-bin/network 通信速度が同じなのでパスする");
                        this.retry[c] = 0;
                        // Here mode and stepModes are written directly, not through ChangeModeNo,
                        // and retry is cleared for the mode 15 step.
                        this.mode[c] = 15;
                        this.stepModes[c] = 0;
                    }
                    else if (this.start_http_POST_network(c, "speed=" + this.giSpeed[c]) >= 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > POST /cgi-bin/network");
                        this.ChangeModeNo(c, 13, 1);
                        this.timeout_timer[c] = timeout * 2;
                    }
                    break;

                case 1:
                    {
                        http_POST_x _x = this.tEthe_http_POST_x[c];
                        status = _x.CheckExe();
                        if (status != 0)
                        {
                            if (status != 1)
                            {
                                if (status == 0x17)
                                {
                                    this.timer_pause[c] = true;
                                }
                                else
                                {
                                    // Any status other than 0, 1 or 0x17 fails at once. This step
                                    // has no retry, unlike the bandwidth and time steps.
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b62, _x.CheckHttpState());
                                    this.Stop_Thrd(c);
                                    this.ChangeModeNo(c, -1, 0);
                                }
                            }
                            else
                            {
                                this.Stop_Thrd(c);
                                this.ChangeModeNo(c, 13, 2);
                                // Gives the camera 0x1c counts in step 2 before the ping check of
                                // mode 14 starts.
                                this.timeout_timer[c] = 0x1c;
                            }
                        }
                        else if (_x.CheckEnd() != 0x2328)
                        {
                            // Same rule as in the SNMP step: the full budget is restored until
                            // CheckEnd reports 0x2328.
                            this.timeout_timer[c] = timeout * 2;
                        }
                        else if (this.timeout_timer[c] == 0)
                        {
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b62, 0x138b);
                            this.Stop_Thrd(c);
                            this.ChangeModeNo(c, -1, 0);
                        }
                        break;
                    }
                case 2:
                    if (this.timeout_timer[c] == 0)
                    {
                        this.Stop_Thrd(c);
                        this.ChangeModeNo(c, 14, 0);
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Runs the same three-reply ping check as NP10x_wait_ping2, in mode 14 after the network
        /// speed POST. It leads to mode 15, and a timeout fails with code 0x1b67.
        /// </summary>
        private int NP10x_wait_ping3(int c, int timeout)
        {
            switch (this.stepModes[c])
            {
                case 0:
                    this.Stop_Thrd(c);
                    if (this.start_icmp_ping(c, 5) < 0)
                    {
                        return 0;
                    }
                    SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING 開始");
                    this.rx_timer[c] = 0;
                    this.ChangeModeNo(c, 14, 1);
                    this.retry[c] = 0;
                    // This budget also covers any restarts caused by receive errors in steps 1 and
                    // 2.
                    this.timeout_timer[c] = timeout * 2;
                    break;

                case 1:
                    {
                        if (this.rx_timer[c] < 10)
                        {
                            return 0;
                        }
                        int status = this.tEthe_icmp_ping_x[c].CheckExe();
                        if (status == 1)
                        {
                            this.Stop_Thrd(c);
                            if (this.start_icmp_ping(c, 1) < 0)
                            {
                                return 0;
                            }
                            SaCamStdafx2.ssFileWrite(c, ((this.mode[c].ToString() + ".  > PING ") + this.retry[c].ToString()) + "個目受信完了");
                            this.rx_timer[c] = 0;
                            this.ChangeModeNo(c, 14, 2);
                            this.retry[c] = 1;
                        }
                        else if (status == 13)
                        {
                            this.Stop_Thrd(c);
                            if (this.start_icmp_ping(c, 5) < 0)
                            {
                                return 0;
                            }
                            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING ５秒間隔で受信エラー １個目からやり直し");
                            this.rx_timer[c] = 0;
                            this.retry[c] = 0;
                        }
                        else if (status == 0x17)
                        {
                            this.timer_pause[c] = true;
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING ５秒送信中  まだ、待ち");
                            return 0;
                        }
                        break;
                    }
                case 2:
                    {
                        if (this.rx_timer[c] < 2)
                        {
                            return 0;
                        }
                        int status = this.tEthe_icmp_ping_x[c].CheckExe();
                        if (status == 1)
                        {
                            this.retry[c]++;
                            // Reaching 3 here means three replies in a row, counting the one from
                            // step 1.
                            if (this.retry[c] >= 3)
                            {
                                SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING 3回受信完了");
                                this.ChangeModeNo(c, 14, 3);
                                this.timeout_timer[c] = 18;
                                return 0;
                            }
                            this.Stop_Thrd(c);
                            if (this.start_icmp_ping(c, 1) < 0)
                            {
                                return 0;
                            }
                            SaCamStdafx2.ssFileWrite(c, ((this.mode[c].ToString() + ".  > PING ") + this.retry[c].ToString()) + "個目受信完了");
                            this.rx_timer[c] = 0;
                        }
                        else if (status == 13)
                        {
                            this.Stop_Thrd(c);
                            if (this.start_icmp_ping(c, 5) < 0)
                            {
                                return 0;
                            }
                            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING １秒間隔で受信エラー １個目からやり直し");
                            this.rx_timer[c] = 0;
                            // Falls back to step 1, so the 10-count wait and the slower ping apply
                            // again.
                            this.ChangeModeNo(c, 14, 1);
                            this.retry[c] = 0;
                        }
                        else if (status == 0x17)
                        {
                            this.timer_pause[c] = true;
                        }
                        else
                        {
                            return 0;
                        }
                        break;
                    }
                case 3:
                    // After the 18-count wait, retry is cleared before mode 15 starts.
                    if (this.timeout_timer[c] == 0)
                    {
                        this.retry[c] = 0;
                        this.Stop_Thrd(c);
                        this.ChangeModeNo(c, 15, 0);
                    }
                    return 0;
            }
            if ((this.stepModes[c] != 3) && (this.timeout_timer[c] == 0))
            {
                SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING タイムアウトエラーで異常終了");
                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b67, 0x138b);
                this.Stop_Thrd(c);
                this.ChangeModeNo(c, -1, 0);
            }
            return 0;
        }

        /// <summary>
        /// In mode 15, step 0 logs that no NTP check is done and ends the sequence in mode -1 with
        /// retry 0. No error code is written on this path, so mode -1 follows success here as well
        /// as the failures in other steps. Steps 1 and 2 hold POST polling with retries in the same
        /// pattern as the bandwidth step.
        /// </summary>
        private int NP10x_cgi_set_time(int c, int timeout)
        {
            int status;
            switch (this.stepModes[c])
            {
                case 0:
                    this.Stop_Thrd(c);
                    SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > NP10x_cgi_set_time ■ＮＴＰチェックは行わずに正常終了■");
                    this.retry[c] = 0;
                    this.ChangeModeNo(c, -1, 0);
                    break;

                case 1:
                    {
                        http_POST_x _x = this.tEthe_http_POST_x[c];
                        status = _x.CheckExe();
                        if (status != 0)
                        {
                            if (status != 1)
                            {
                                if (status == 0x17)
                                {
                                    this.timer_pause[c] = true;
                                }
                                else if (this.retry[c] > 20)
                                {
                                    SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > NP10x_cgi_set_time 通信中の何らかのエラーで異常終了");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b63, this.tEthe_http_POST_x[c].CheckHttpState());
                                    this.Stop_Thrd(c);
                                    this.ChangeModeNo(c, -1, 0);
                                }
                                else
                                {
                                    SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > NP10x_cgi_set_time 通信中の何らかのエラーで再送");
                                    this.retry[c]++;
                                    this.timeout_timer[c] = 2;
                                    this.Stop_Thrd(c);
                                    this.ChangeModeNo(c, 15, 2);
                                }
                            }
                            else if (_x.ssAckData().IndexOf("403 Forbidden", 0) < 0)
                            {
                                this.retry[c] = 0;
                                this.Stop_Thrd(c);
                                this.ChangeModeNo(c, -1, 0);
                            }
                            else
                            {
                                SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > NP10x_cgi_set_time 403 Forbidden");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b63, this.tEthe_http_POST_x[c].CheckHttpState());
                                this.Stop_Thrd(c);
                                this.ChangeModeNo(c, -1, 0);
                            }
                        }
                        else if (_x.CheckEnd() != 0x2328)
                        {
                            // Same 2-count reset as the bandwidth step while CheckEnd is not
                            // 0x2328.
                            this.timeout_timer[c] = 2;
                        }
                        else if (this.timeout_timer[c] == 0)
                        {
                            // Timeouts and errors share retry, so the timeout limit of more than
                            // 10 can be reached partly through earlier error retries.
                            if (this.retry[c] > 10)
                            {
                                SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > NP10x_cgi_set_time リトライ１０回でエラー終了");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b63, 0x138b);
                                this.Stop_Thrd(c);
                                this.ChangeModeNo(c, -1, 0);
                            }
                            else
                            {
                                SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > NP10x_cgi_set_time リトライ");
                                this.retry[c]++;
                                this.timeout_timer[c] = 8;
                                this.Stop_Thrd(c);
                                this.ChangeModeNo(c, 15, 2);
                            }
                        }
                        break;
                    }
                case 2:
                    // Step 2 is the back-off before returning to step 0 of mode 15.
                    if (this.timeout_timer[c] == 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > NP10x_cgi_set_time 通信中の何らかの暫く待ったので再送開始");
                        this.ChangeModeNo(c, 15, 0);
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// The version matters only when xUpDnMode is 1; for any other mode the method returns
        /// true. Otherwise it scans NP1000_VERSION_TBL in order and returns true as soon as
        /// camVersion[c] contains an entry as a substring. Example: with three entries and a match
        /// at index 1, the loop stops at 1 and returns true. With no match, index reaches 3, the
        /// loop breaks, and 3 &lt; 3 gives false. An empty table skips the loop and returns false.
        /// </summary>
        private bool NP10xVersionCheck(int c)
        {
            int index = 0;
            if (this.xUpDnMode != 1)
            {
                return true;
            }
            if (0 < SaCamStdafx2.NP1000_VERSION_TBL.Length)
            {
                while (SaCamStdafx2.camVersion[c].IndexOf(SaCamStdafx2.NP1000_VERSION_TBL[index]) < 0)
                {
                    index++;
                    if (index >= SaCamStdafx2.NP1000_VERSION_TBL.Length)
                    {
                        break;
                    }
                }
            }
            return (index < SaCamStdafx2.NP1000_VERSION_TBL.Length);
        }

        /// <summary>
        /// Runs the same three-reply ping check in mode 2 and leads to mode 3. Its first-reply log
        /// line always writes 1 instead of the retry value, and a timeout fails with code 0x1b65.
        /// </summary>
        private int NT3x4_d_wait_ping1(int c, int timeout)
        {
            switch (this.stepModes[c])
            {
                case 0:
                    this.Stop_Thrd(c);
                    if (this.start_icmp_ping(c, 5) < 0)
                    {
                        return 0;
                    }
                    SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING 開始");
                    this.rx_timer[c] = 0;
                    this.ChangeModeNo(c, 2, 1);
                    this.retry[c] = 0;
                    // As in the other ping checks, this single budget covers every restart, and a
                    // timeout of 0 fails on this call.
                    this.timeout_timer[c] = timeout * 2;
                    break;

                case 1:
                    {
                        if (this.rx_timer[c] < 10)
                        {
                            return 0;
                        }
                        int status = this.tEthe_icmp_ping_x[c].CheckExe();
                        if (status == 1)
                        {
                            this.Stop_Thrd(c);
                            if (this.start_icmp_ping(c, 1) < 0)
                            {
                                return 0;
                            }
                            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING 1個目受信完了");
                            this.rx_timer[c] = 0;
                            this.ChangeModeNo(c, 2, 2);
                            this.retry[c] = 1;
                        }
                        else if (status == 13)
                        {
                            this.Stop_Thrd(c);
                            if (this.start_icmp_ping(c, 5) < 0)
                            {
                                return 0;
                            }
                            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING ５秒間隔で受信エラー １個目からやり直し");
                            this.rx_timer[c] = 0;
                            this.retry[c] = 0;
                        }
                        else if (status == 0x17)
                        {
                            this.timer_pause[c] = true;
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING ５秒送信中  まだ、待ち");
                            return 0;
                        }
                        break;
                    }
                case 2:
                    {
                        if (this.rx_timer[c] < 2)
                        {
                            return 0;
                        }
                        int status = this.tEthe_icmp_ping_x[c].CheckExe();
                        if (status == 1)
                        {
                            this.retry[c]++;
                            // The first reply set retry to 1, so two more replies in step 2 finish
                            // the check.
                            if (this.retry[c] >= 3)
                            {
                                SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING 3回受信完了");
                                this.ChangeModeNo(c, 2, 3);
                                this.timeout_timer[c] = 18;
                                return 0;
                            }
                            this.Stop_Thrd(c);
                            if (this.start_icmp_ping(c, 1) < 0)
                            {
                                return 0;
                            }
                            SaCamStdafx2.ssFileWrite(c, ((this.mode[c].ToString() + ".  > PING ") + this.retry[c].ToString()) + "個目受信完了");
                            this.rx_timer[c] = 0;
                        }
                        else if (status == 13)
                        {
                            this.Stop_Thrd(c);
                            if (this.start_icmp_ping(c, 5) < 0)
                            {
                                return 0;
                            }
                            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING １秒間隔で受信エラー １個目からやり直し");
                            this.rx_timer[c] = 0;
                            this.ChangeModeNo(c, 2, 1);
                            this.retry[c] = 0;
                        }
                        else if (status == 0x17)
                        {
                            this.timer_pause[c] = true;
                        }
                        else
                        {
                            return 0;
                        }
                        break;
                    }
                case 3:
                    // Step 3 returns before the timeout check, so the 18-count settle cannot fail.
                    // It ends by clearing retry and entering mode 3.
                    if (this.timeout_timer[c] == 0)
                    {
                        this.Stop_Thrd(c);
                        this.retry[c] = 0;
                        this.ChangeModeNo(c, 3, 0);
                    }
                    return 0;
            }
            // Reached only after a break from steps 0, 1 or 2, so the early "still waiting"
            // returns never reach this check.
            if ((this.stepModes[c] != 3) && (this.timeout_timer[c] == 0))
            {
                SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING タイムアウトエラーで異常終了");
                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(0x1b65, 0x138b);
                this.Stop_Thrd(c);
                this.ChangeModeNo(c, -1, 0);
            }
            return 0;
        }
    }
}
