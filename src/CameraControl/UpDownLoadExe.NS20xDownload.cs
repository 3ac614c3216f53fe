/*
 * Drives the early download sequence for one NS20x-family network camera, indexed by c, as a set
 * of polled state machines: a ping check, an HTTP GET of /cgi-bin/getinfo, an HTTP GET of
 * /admin/setup_network.html, an HTTP POST to /cgi-bin/set_server and an FTP fetch of the setup
 * file. Each NS20x_d_* method is called again and again, and stepModes[c] selects where it
 * resumes. Step 0 launches a worker on threads[c] and arms timeout_timer[c], and later steps poll
 * that worker's CheckExe result. Stages hand over by passing the next mode number (3, 4, 5, 6,
 * then 7) to ChangeModeNo. Failures store a DeviceCtrl.MakeDllRetCode value in ether_cam[c].error
 * and pass mode -1, or mode 8 from the FTP stage.
 */
using System;
using System.Threading;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using System.IO;
using System.Net.Sockets;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcApplicationCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    public partial class UpDownLoadExe : IDisposable
    {
        /// <summary>
        /// Builds a POST worker for /cgi-bin/privacymode from camera c's address, credentials and
        /// port, replacing tEthe_http_POST_x[c] and threads[c], then runs its Start on a new
        /// AboveNormal thread that the poll steps check afterwards. It returns 0 in every case, so
        /// a caller's &lt; 0 check never fires on it.
        /// </summary>
        private int start_http_POST_privacymode(int c, String para)
        {
            tEthe_http_POST_x[c] = new http_POST_x("/cgi-bin/privacymode",IPAddress[c],UserName[c],
                                                    PassWord[c],para,(ushort)PORTnumber[c]);
            // The stage methods in this file call Stop_Thrd(c) before starting a worker, so the
            // slot is handled before its thread reference is overwritten here.
            threads[c] = new System.Threading.Thread(new ThreadStart(tEthe_http_POST_x[c].Start));
            threads[c].Name = "_cgi_bin_privacymode";
            threads[c].Priority = ThreadPriority.AboveNormal;
            threads[c].Start();
            return 0;
        }
        /// <summary>
        /// Same pattern as the privacymode helper, posting to /cgi-bin/back_focus; only the path
        /// and thread name differ.
        /// </summary>
        private int start_http_POST_back_focus(int c, String para)
        {
            tEthe_http_POST_x[c] = new http_POST_x("/cgi-bin/back_focus", IPAddress[c], UserName[c],
                                                     PassWord[c], para, (ushort)PORTnumber[c]);
            threads[c] = new System.Threading.Thread(new ThreadStart(tEthe_http_POST_x[c].Start));
            threads[c].Name = "_cgi_bin_back_focus";
            threads[c].Priority = ThreadPriority.AboveNormal;
            threads[c].Start();
            return 0;
        }
        /// <summary>
        /// Same pattern again for /cgi-bin/set_vmdarea, with para sent as the POST body argument.
        /// </summary>
        private int start_http_POST_set_vmdarea(int c, String para)
        {
            tEthe_http_POST_x[c] = new http_POST_x("/cgi-bin/set_vmdarea", IPAddress[c], UserName[c],
                                                     PassWord[c], para, (ushort)PORTnumber[c]);
            threads[c] = new System.Threading.Thread(new ThreadStart(tEthe_http_POST_x[c].Start));
            threads[c].Name = "_cgi_bin_set_vmdarea";
            threads[c].Priority = ThreadPriority.AboveNormal;
            threads[c].Start();
            return 0;
        }
        /// <summary>
        /// Starts a GET worker for any cgi path on camera c and stores it in tEthe_http_GET_xx[c],
        /// where the poll steps read CheckExe, CheckHttpState and ssAckData.
        /// </summary>
        private int start_Download_cgi(int c, string cgi)
        {
            tEthe_http_GET_xx[c] = new http_GET_xx(cgi, IPAddress[c], UserName[c],
                                                    PassWord[c], (ushort)PORTnumber[c]);
            // Bit 3 (value 8) of HttpRetryCgi decides whether the XML-configured timeout and retry
            // values are copied onto the worker; HttpRetryCgi = 9 copies them, HttpRetryCgi = 7
            // leaves whatever http_GET_xx starts with.
            if ((xsaCamControl.HttpRetryCgi & 8) != 0)
            {
                // xml設定
                tEthe_http_GET_xx[c].HttpTimeout = xsaCamControl.HttpTimeout;
                tEthe_http_GET_xx[c].HttpRetryInterval = xsaCamControl.HttpRetryInterval;
                tEthe_http_GET_xx[c].HttpRetryCnt = xsaCamControl.HttpRetryCnt;
            }
            threads[c] = new System.Threading.Thread(new ThreadStart(tEthe_http_GET_xx[c].Start));
            threads[c].Name = "Download_GET_cgi";
            threads[c].Priority = ThreadPriority.AboveNormal;
            threads[c].Start();
            return 0;
        }
        /// <summary>
        /// Ping stage: confirms camera c answers three pings before handing over to mode 3. Step 0
        /// starts a ping run, step 1 waits for a first reply, step 2 counts further replies, and
        /// step 3 holds for 18 timer counts. The timeout check after the switch runs only when a
        /// case breaks instead of returning.
        /// </summary>
        private int NS20x_d_wait_ping1(int c, int timeout)
        {
            switch (stepModes[c])
            {
                case 0:
                    Stop_Thrd(c);
                    // If the ping cannot be started, the step stays at 0 and the start is tried
                    // again on the next call; the deadline is not armed until a start succeeds.
                    if (start_icmp_ping(c, 5) < 0)
                    {
                        return 0;
                    }
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING 開始");
                    rx_timer[c] = 0;
                    ChangeModeNo(c, 2, 1);
                    retry[c] = 0;
                    // The deadline is timeout doubled: a timeout of 30 loads 60. It is armed only
                    // here, so the restarts in steps 1 and 2 do not extend it.
                    timeout_timer[c] = (timeout << 1);
                    break;
                case 1:
                    {
                        // Polls only once rx_timer[c] has reached 10 since the last ping start.
                        if (rx_timer[c] < 10)
                            return 0;
                        int ret = 0;
                        ret = tEthe_icmp_ping_x[c].CheckExe();
                        if (ret == 1) // 正常受信完了
                        {
                            // First reply received: a new run starts with argument 1 and step 2
                            // counts on from retry 1.
                            Stop_Thrd(c);
                            if (start_icmp_ping(c, 1) < 0)
                            {
                                return 0;
                            }
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING " + (retry[c]) + "個目受信完了");
                            rx_timer[c] = 0;
                            ChangeModeNo(c, 2, 2);
                            retry[c] = 1;
                        }
                        else if (ret == 13) // PING送信～受信完了エラー
                        {
                            // A send/receive error restarts the ping with argument 5 and clears
                            // the count while staying in step 1.
                            Stop_Thrd(c);
                            if (start_icmp_ping(c, 5) < 0)
                            {
                                return 0;
                            }
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING ５秒間隔で受信エラー １個目からやり直し");
                            rx_timer[c] = 0;
                            retry[c] = 0;
                        }
                        else if (ret == 23) // 未受信処理完了
                        {
                            // Result 23 sets timer_pause[c] and falls through to the timeout
                            // check.
                            timer_pause[c] = true;
                        }
                        else
                        {
                            // Any other result means the run is still going; returning here also
                            // skips the timeout check below for this call.
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING ５秒送信中  まだ、待ち");
                            return 0;
                        }
                        break;
                    }
                case 2:
                    {
                        // Step 2 polls once rx_timer[c] has reached 2.
                        if (rx_timer[c] < 2)
                            return 0;
                        int ret = 0;
                        ret = tEthe_icmp_ping_x[c].CheckExe();
                        if (ret == 1) // 正常受信完了
                        {
                            // Each reply raises retry[c]; starting from 1 after step 1, two more
                            // replies reach 3.
                            retry[c]++;
                            if (retry[c] >= 3)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING 3回受信完了");
                                ChangeModeNo(c, 2, 3);
                                // 9 << 1 loads 18 counts of hold before mode 3; step 3 is excluded
                                // from the final timeout check, so only this hold applies there.
                                timeout_timer[c] = 9 << 1;
                                return 0;
                            }
                            Stop_Thrd(c);
                            if (start_icmp_ping(c, 2) < 0)
                            {
                                return 0;
                            }
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING " + (retry[c]) + "個目受信完了");
                            rx_timer[c] = 0;
                        } 
                        else if (ret == 13) // PING送信～受信完了エラー
                        {
                            // An error in step 2 drops back to step 1 with the count at 0, so
                            // three replies in a row are needed again.
                            Stop_Thrd(c);
                            if (start_icmp_ping(c, 5) < 0)
                            {
                                return 0;
                            }
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING １秒間隔で受信エラー １個目からやり直し");
                            rx_timer[c] = 0;
                            ChangeModeNo(c, 2, 1);
                            retry[c] = 0;
                        } 
                        else if (ret == 23) // 未受信処理完了
                        {
                            timer_pause[c] = true;
                        } 
                        else 
                        {
                            // Still waiting; returns without reaching the timeout check.
                            return 0;
                        }
                        break;
                    }
                case 3:
                    {
                        // When the 18-count hold has run out, the ping worker is stopped and
                        // control passes to mode 3, step 0.
                        if (timeout_timer[c] == 0)
                        {
                            retry[c] = 0;
                            Stop_Thrd(c);
                            ChangeModeNo(c, 3, 0);
                            return 0;
                        }
                        return 0;
                    }
                default:
                    break;
            }
            // Overall deadline for steps 0 to 2: when timeout_timer[c] reaches 0 the stage fails
            // with 7013/5003 and mode -1.
            if (stepModes[c] != 3 && timeout_timer[c] == 0)
            {
                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING タイムアウトエラーで異常終了");
                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7013, 5003);
                Stop_Thrd(c);
                ChangeModeNo(c, -1, 0);
                return 0;
            }
            return 0;
        }
        /// <summary>
        /// getinfo stage (mode 3): requests /cgi-bin/getinfo?FILE=1 through start_DownloadCAMINF,
        /// checks the reported version, stores the camera name and MAC, and moves to mode 4. A
        /// request still pending after rx_timer reaches 606 is reissued through step 2 until
        /// timeout_timer[c] runs out.
        /// </summary>
        private int NS20x_d_cgi_getinfo_read(int c, int timeout)
        {
            int src, start, end;
            switch (stepModes[c]) 
            {
                case 0:
                    Stop_Thrd(c);
                    if (start_DownloadCAMINF(c) < 0)
                    {
                        return 0;
                    }
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1");
                    ChangeModeNo(c, 3, 1);
                    // The deadline is armed only on the first attempt; when step 2 sends control
                    // back here with retry[c] above 0, the earlier deadline keeps running.
                    if(retry[c] == 0) 
                    {
                        timeout_timer[c] = timeout << 1;
                    }
                    rx_timer[c] = 0;
                    // start_1st[c] is set whenever the worker does not report 23; the same check
                    // repeats at each step 1 poll.
                    if(tEthe_http_GET_xx[c].CheckExe() != 23)
                    {
                        start_1st[c] = true;
                    }
                    break;
                case 1:
                    {
                        if(tEthe_http_GET_xx[c].CheckExe() != 23)
                        {
                            start_1st[c] = true;
                        }
                        int wk = 0;
                        var httpc = tEthe_http_GET_xx[c];
                        wk = httpc.CheckExe();
                        if (wk == 0) 
                        {
                            // A pending request gets at least 606 rx_timer counts before the
                            // deadline or a retry is considered.
                            if (rx_timer[c] < 606)
                            {
                                break;
                            }
                            if (timeout_timer[c] == 0)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1  NS20x エラー NS20x_d_cgi_getinfo_read ①");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5003);
                                Stop_Thrd(c);
                                ChangeModeNo(c, -1, 0);
                                break;
                            }
                            // Deadline not yet reached: count the retry, stop the worker and let
                            // step 2 return to step 0 for a new request.
                            retry[c]++;
                            Stop_Thrd(c);
                            ChangeModeNo(c, 3, 2);
                            retry_tim[c] = 0;
                        } 
                        else if (wk == 1) // 正常受信完了
                        {
                            // The reply is copied once, and every parse below works on that copy.
                            var resInfo = string.Copy(httpc.ssAckData());
                            // src drives the checks below: 1 fails with 5010, 2 fails with 5009,
                            // and 0 can fail with 5041.
                            src = SaCamStdafx2.get_CAM_ETHE_VER(c, resInfo, SaCamStdafx2.get_ModelNo(c));
                            if (SaCamStdafx2.get_ModelNo(c) == (int)EtherCamType.NW48)
                            {
                                // NW48 cameras use their own version check and every other model
                                // the NS20x one; versionChecked[c] also decides later whether the
                                // FTP stage continues.
                                versionChecked[c] = NW48xVersionCheck(c);
                            }
                            else
                            {
                                versionChecked[c] = NS20xVersionCheck(c);
                            }
                            // Fails with 5041 only when all five hold: src is 0, st_mode is
                            // nonzero, xUpDnMode is 1, the version check failed and
                            // CheckDatFile(c) is false. This branch does not call Stop_Thrd.
                            if (src == 0 && st_mode != 0 && this.xUpDnMode == 1 && !versionChecked[c] && !CheckDatFile(c))
                            {
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5041);
                                ChangeModeNo(c, -1, 0);
                                break;
                            }
                            // The save file name is taken from the reply before src 1 or 2 is
                            // rejected.
                            sSaveFileName[c] = SetInfoFileName(c, resInfo);
                            Stop_Thrd(c);
                            if (src == 1)
                            {
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5010);
                                ChangeModeNo(c, -1, 0);
                                break;
                            }
                            if (src == 2)
                            {
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5009);
                                ChangeModeNo(c, -1, 0);
                                break;
                            }
                            // NAME= runs to the next CRLF: for "NAME=NS202\r\n" at index 0, start
                            // becomes 5, end 10 and the name is NS202. A missing NAME=, a missing
                            // CRLF or an empty value fails with 5009.
                            start = resInfo.IndexOf("NAME=", 0);
                            if (start >= 0) start += 5;
                            end = (start >= 0) ? resInfo.IndexOf("\r\n", start) : -1;
                            if (start >= 0 && end >= 0 && start < end)
                            {
                                // camType[c] receives the name through ssCharCopy with 50 as its
                                // length argument.
                                SaCamStdafx2.ssCharCopy(ref SaCamStdafx2.camType[c], resInfo.Substring(start, end - start), 50);
                                string mac_c = SaCamStdafx2.get_Item_ss2(resInfo, @"MAC=");
                                // A reply without a MAC= item fails with the same 5009 code.
                                if (mac_c == null)
                                {
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5009);
                                    ChangeModeNo(c, -1, 0);
                                    break;
                                }
                                var mac = new byte[6];
                                int idx = 0;
                                // Fetches items 1 to 6 of the MAC text with " -" as the third
                                // argument and parses each as hex, so a field "1A" gives 0x1A.
                                // Text that is not hex or exceeds FF makes Convert.ToByte throw,
                                // and nothing in this method catches it.
                                do
                                {
                                    string item_ss3_c = SaCamStdafx2.get_Item_ss3(mac_c, idx + 1, " -");
                                    mac[idx] = System.Convert.ToByte(item_ss3_c, 16);
                                    ++idx;
                                } while (idx < 6);
                                Ns202CameraExtensions.put_MAC_202(c, mac);
                                // The comparison of current and new camera info is stored in
                                // verup_before[c]; every value, 0, 3, 4, 5 or any other, leads to
                                // mode 4 step 0, so later stages see it only through that array.
                                verup_before[c] = SaCamStdafx2.cmp_CAM_inf(SaCamStdafx2.now_cam_inf[c], SaCamStdafx2.new_cam_inf[c]);
                                int now_ver_typ = verup_before[c];
                                if (now_ver_typ == 5)
                                {
                                    ChangeModeNo(c, 4, 0);
                                    break;
                                }
                                if (now_ver_typ == 3)
                                {
                                    ChangeModeNo(c, 4, 0);
                                    break;
                                }
                                if (now_ver_typ == 0)
                                {
                                    ChangeModeNo(c, 4, 0);
                                    break;
                                }
                                if (now_ver_typ == 4)
                                {
                                    ChangeModeNo(c, 4, 0);
                                    break;
                                }
                                ChangeModeNo(c, 4, 0);
                            }
                            else
                            {
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5009);
                                ChangeModeNo(c, -1, 0);
                                break;
                            }
                        } 
                        else if (wk == 7)
                        {
                            // Result 7 records the HTTP state as the detail code and fails the
                            // stage.
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, httpc.CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                            break;
                        } 
                        else if (wk == 23) // 未受信処理完了
                        {
                            timer_pause[c] = true;
                        } 
                        else if(httpc.CheckHttpState() == 403)
                        {
                            // A 403 state fails with that code; unlike the branches around it,
                            // this one does not call Stop_Thrd.
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, httpc.CheckHttpState());
                            ChangeModeNo(c, -1, 0);
                        }
                        else
                        {
                            // Any other result logs the generic error and fails with the current
                            // HTTP state.
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1  NS20x エラー NS20x_d_cgi_getinfo_read ②");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, tEthe_http_GET_xx[c].CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                            break;
                        }
                        break;
                    }
                case 2:
                    // Step 2 re-enters step 0, which starts a new request, once retry_tim[c] is 0;
                    // it was cleared just before this step was entered.
                    if(retry_tim[c] == 0) 
                    {
                        ChangeModeNo(c, 3, 0);
                    }
                    else
                    {
                        break;
                    }
                    break;
                default:
                    break;
            }
            return 0;
        }
        /// <summary>
        /// setup_network stage (mode 4): reads /admin/setup_network.html, passes the page to
        /// get_rx_network and moves to mode 5. Unlike the getinfo stage there is no retry: a
        /// pending request waits until timeout_timer[c] reaches 0 and then fails with 7003/5003.
        /// </summary>
        private int NS20x_d_GET_setup_network(int c, int timeout)
        {
            int wk;
            switch (stepModes[c]) 
            {
                case 0:
                    Stop_Thrd(c);
                    if (start_setup_network(c) < 0)
                    {
                        return 0;
                    }
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html");
                    ChangeModeNo(c, 4, 1);
                    // Deadline is timeout doubled, armed once when the request starts.
                    timeout_timer[c] = timeout << 1;
                    break;
                case 1:
                    {
                        var httpc = tEthe_http_GET_xx[c];
                        wk = httpc.CheckExe();
                        if (wk == 0) 
                        {
                            if (timeout_timer[c] != 0)
                            {
                                break;
                            }
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html  NS20x エラー NS20x_d_GET_setup_network ①");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003, 5003);
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                        } 
                        else if (wk == 1) 
                        {
                            var resInfo = string.Copy(httpc.ssAckData());
                            // get_rx_network returning 0 fails the stage with 5009.
                            if (get_rx_network(resInfo, c) == 0)
                            {
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003, 5009);
                                Stop_Thrd(c);
                                ChangeModeNo(c, -1, 0);
                                break;
                            }
                            // giSpeed is parsed as an unsigned decimal and then cast to int. Text
                            // that is not a number stores 0.
                            if(st_mode != 0)
                            {
                                uint speed;
                                UInt32.TryParse(giSpeed[c], out speed);
                                Ns202CameraExtensions.put_giSpeed_202(c, (int)speed);
                            }
                            Stop_Thrd(c);
                            ChangeModeNo(c, 5, 0);
                        } 
                        else if (wk == 7) // http エラー
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html  NS20x エラー NS20x_d_GET_setup_network ③");
                            // Result 7 stores the HTTP state as the detail code.
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003, tEthe_http_GET_xx[c].CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                        } 
                        else if (wk == 23) // リトライ処理中
                        {
                            timer_pause[c] = true;
                        } 
                        else if (httpc.CheckHttpState() == 401) // 認証エラー
                        {
                            // A 401 state gets its own log line but records the HTTP state just as
                            // the generic branch does.
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html  NS20x エラー NS20x_d_GET_setup_network ⑤");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003, tEthe_http_GET_xx[c].CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                        } 
                        else 
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html  NS20x エラー NS20x_d_GET_setup_network ④");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003, tEthe_http_GET_xx[c].CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                            break;
                        }
                        break;
                    }
                default:
                    break;
            }
            return 0;
        }
        /// <summary>
        /// set_server stage (mode 5): posts ftpserver=1 to /cgi-bin/set_server and moves to mode 6
        /// on success.
        /// </summary>
        private int NS20x_d_cgi_set_server1(int c, int timeout)
        {
            switch (stepModes[c]) 
            {
                case 0:
                    Stop_Thrd(c);
                    string ftpserver1 = "ftpserver=1";
                    if (start_http_POST_set_server(c, ftpserver1) < 0)
                    {
                        return 0;
                    }
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server?" + ftpserver1);
                    ChangeModeNo(c, 5, 1);
                    timeout_timer[c] = timeout << 1;
                    break;
                case 1: 
                    {
                        int ret = 0;
                        var httpc = tEthe_http_POST_x[c];
                        ret = httpc.CheckExe();
                        if (ret == 0) 
                        {
                            // The deadline counts down only while CheckEnd() reports 9000; any
                            // other value reloads timeout_timer[c] with the full doubled timeout
                            // on every poll, so the stage keeps waiting for as long as that lasts.
                            if (httpc.CheckEnd() == 9000) 
                            {
                                if (timeout_timer[c] != 0)
                                {
                                    break;
                                }
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server  NS20x エラー NS20x_d_cgi_set_server1 ①");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7005, 5003);
                                Stop_Thrd(c);
                                ChangeModeNo(c, -1, 0);
                                break;
                            }
                            else
                            {
                                timeout_timer[c] = timeout << 1;
                                break;
                            }
                        } 
                    else if (ret == 1) // 正常受信完了
                        {
                            Stop_Thrd(c);
                            // Both st_mode branches lead to mode 6 step 0.
                            if (st_mode == 0) 
                            {
                                ChangeModeNo(c, 6, 0);
                            }
                            else 
                            {
                                ChangeModeNo(c, 6, 0);
                            }
                        } 
                        else if (ret == 23) // リトライ中
                        {
                            timer_pause[c] = true;
                        } 
                        else 
                        {
                            // Every other result, including 7, fails with 7005 and the HTTP state.
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server  NS20x エラー NS20x_d_cgi_set_server1 ③");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7005, tEthe_http_POST_x[c].CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                            break;
                        }
                        break;
                    }
                default:
                    break;
            }
            return 0;
        }
        /// <summary>
        /// FTP stage (mode 6): fetches the setup file from camera c, copies it to the new-file name
        /// under FILEPATH[c] and moves to mode 7. Its failures pass mode 8 instead of -1. When
        /// CheckDatFile(c) holds, the download is skipped and control jumps to mode 14.
        /// </summary>
        private int NS20x_d_FTP_download(int c, int timeout)
        {
            int ret;
            switch (stepModes[c])
            {
                case 0:
                    Stop_Thrd(c);
                    set_FTP_file_202(c);// FTPのファイル名ソフト内のファイルを記憶
                    if (CheckDatFile(c))
                    {
                        CopyDatToFTPname(c);
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > ★[一括]＆[アップ]＆[*.dat]なので、FTPアップにいきなりジャンプ");
                        // Mode and step are set directly here instead of through ChangeModeNo, and
                        // returning at once skips the download and the deadline.
                        mode[c] = 14;
                        stepModes[c] = 0;
                        return 0;
                    }
                    // A failed start leaves step 0 in place, so the next call tries again.
                    if (start_ftp_Down(c) < 0)
                    {
                        return 0;
                    }
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"system.cfg\"");
                    ChangeModeNo(c, 6, 1);
                    timeout_timer[c] = timeout << 1;
                    break;
                case 1:
                    {
                        // Result 0 is pending, 1 done, 3 an FTP failure and 23 sets the pause
                        // flag.
                        ret = tEthe_ftp_Up_Down[c].CheckExe();
                        if (ret == 0)
                        {
                            if (timeout_timer[c] != 0)
                            {
                                break;
                            }
                            // The deadline ran out while pending: 7000/5003, then mode 8.
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"ns202setup.dat\" ① エラー " + 0);
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, 5003);
                            Stop_Thrd(c);
                            ChangeModeNo(c, 8, 0);
                        }
                        else if (ret == 1)
                        {
                            Stop_Thrd(c);
                            // バージョンアップファイルを選択する例
                            string sSourceFile2 = FILEPATH[c] + SetUpOLD_PC[c];
                            string sDestFile2 = FILEPATH[c] + SetUpNEW_PC[c];
                            //新ファイル作成
                            try
                            {
                                // File.Delete does not fail when the destination is absent, and
                                // File.Copy with overwrite true replaces it; an exception from
                                // either, such as a missing source or directory, is caught below.
                                File.Delete(sDestFile2);
                                File.Copy(sSourceFile2, sDestFile2, true);
                            }
                            catch (Exception)
                            {
                                // A failed copy records 5007 and goes to mode 8.
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, 5007);
                                ChangeModeNo(c, 8, 0);
                                return 0;
                            }

                            // A failed version check ends at mode 8 without setting an error code,
                            // after the copy has already been made.
                            if (versionChecked[c] == false)	// バージョンチェック結果（ NS202 = false   NS204 = なぞ ）
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET の直後で非対応バージョン終了");
                                ChangeModeNo(c, 8, 0);
                                break;
                            }
                            retry[c] = 0;
                            // camEvrNumbers[c] is 1 for NW48 and 0 for every other model.
                            if (SaCamStdafx2.get_ModelNo(c) == (int)EtherCamType.NW48)
                            {
                                camEvrNumbers[c] = 1;	// 非ONSITEモデル
                            }
                            else
                            {
                                camEvrNumbers[c] = 0;	// ONSITEモデル
                            }

                            ChangeModeNo(c, 7, 0);
                        }
                        else if (ret == 3)
                        {
                            // Result 3 records the FTP status code from CheckStatusCode.
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"ns202setup.dat\" ② エラー " + 3);
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, tEthe_ftp_Up_Down[c].CheckStatusCode());
                            Stop_Thrd(c);
                            ChangeModeNo(c, 8, 0);
                        }
                        else if (ret == 23)
                        {
                            timer_pause[c] = true;
                        }
                        else
                        {
                            // Any other result logs its value and fails with the FTP status code,
                            // also at mode 8.
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"ns202setup.dat\" ③ エラー " + ret);
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, tEthe_ftp_Up_Down[c].CheckStatusCode());
                            Stop_Thrd(c);
                            ChangeModeNo(c, 8, 0);
                            break;
                        }
                        break;
                    }
                default:
                    break;
            }
            return 0;
        }
    }
}
