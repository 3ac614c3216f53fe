/*
 * Runs per-slot camera steps for NP50x cameras. Each method is called repeatedly for slot c and
 * branches on stepModes[c]: sub-step 0 starts an HTTP request, sub-step 1 polls it, and sub-step 2
 * waits before a resend. Moves between steps go through ChangeModeNo with a step number and a
 * sub-step. The GET cam_evr loop (step 8) reads a chain of values, then goes to step 9 (POST
 * ftpserver), step 10 or an end. The upload POSTs run set_basic (10), image_adjust (11),
 * privacymode (12), and cgi_xml_alm as step 22. The per-slot arrays retry, timeout_timer,
 * rx_timer, retry_tim and timer_pause are shared by all handlers, and failures write a code to
 * ether_cam[c].error.
 */
using System;
using System.Windows.Forms;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    public partial class UpDownLoadExe: System.IDisposable
    {
        // True on a slot whose image settings post has reached the second part.
        private readonly bool[] m_ImageAdjustPart2 = new bool[SaCamStdafx2.CAMERA_MAX];

        /// <summary>
        /// Step 8 handler. It fetches one cam_evr value per round trip and stores it through
        /// set_EEP_data_502. It then follows CAM_EVR_502_TBL to the next index until the table
        /// yields a negative one. After that it branches on st_mode and xUpDnMode.
        /// </summary>
        private int NP50x_d_GET_cgi_cam_evr(int c, int timeout)
        {
            int rr;
            string str;
            int pos;
            // Sub-step of this slot: 0 sends the GET, 1 polls the reply, 2 waits for retry_tim
            // before sending again.
            int r = stepModes[c];
            if (r == 0)
            {
                // Any request thread left from an earlier step or attempt is stopped before a new
                // one is started for this slot.
                Stop_Thrd(c);
                // With xUpDnMode 0 no request is sent at all. The step logs and ends the slot
                // through ChangeModeNo(c, -1, 0).
                if (xUpDnMode == 0)
                {
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP GET /cgi-bin/cam_evr は、ペアモードなので、パスして終了");
                    this.ChangeModeNo(c, -1, 0);
                    return 0;
                }
                // camEvrNumbers[c] is the current position in the chain. It picks the request URL
                // here and the table entry that follows it after a successful reply.
                string url = SaNP502cfg.CAM_EVR_502_CMD[camEvrNumbers[c]];
                // If the download cannot be started, the method returns without a transition, so
                // the same sub-step runs again on the next call.
                if (this.start_Download_cgi(c, url) < 0)
                {
                    return 0;
                }
                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET " + url);
                this.ChangeModeNo(c, 8, 1);
                // The time budget is set only on the first attempt. Resends after a failure keep
                // drawing on what is left of it and do not get a fresh timeout * 2.
                if (retry[c] == 0)
                {
                    timeout_timer[c] = timeout * 2;
                }
                // rx_timer restarts for every send. Sub-step 1 gives the attempt up once it
                // reaches 606.
                rx_timer[c] = 0;
            }
            else if (r == 1)
            {
                http_GET_xx ewh = tEthe_http_GET_xx[c];
                rr = ewh.CheckExe();
                if (rr == 0)
                {
                    // rr 0 means the reply is still pending. When rx_timer reaches 606, an
                    // exhausted timeout_timer makes it a final failure (error 7004/5003, step 9).
                    // Otherwise the slot goes to sub-step 2 with retry_tim 0, so the resend
                    // follows on the next call.
                    if (rx_timer[c] >= 606)
                    {
                        if (timeout_timer[c] == 0)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ① エラー " + rr);
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5003);
                            Stop_Thrd(c);
                            this.ChangeModeNo(c, 9, 0);
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ② エラー " + rr);
                            retry[c]++;
                            Stop_Thrd(c);
                            this.ChangeModeNo(c, 8, 2);
                            retry_tim[c] = 0;
                        }
                        return 0;
                    }
                }
                else if (rr == 1)
                {
                    // rr 1 means the reply arrived. The value is the text after the third
                    // occurrence of class="CssTdLJ">, up to the next '<'. Each missing piece is
                    // handled like a failed attempt.
                    str = string.Copy(ewh.ssAckData());
                    pos = str.IndexOf("class=\"CssTdLJ\">", 0);
                    // The same rule is used for every parse failure: a final error 7004/5025 and
                    // step 9 once timeout_timer is 0. Otherwise a resend via sub-step 2 after
                    // retry_tim 2.
                    if (pos < 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > " + str);
                        if (timeout_timer[c] == 0)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ③ エラー ");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5025);
                            Stop_Thrd(c);
                            this.ChangeModeNo(c, 9, 0);
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ④ エラー ");
                            retry[c]++;
                            Stop_Thrd(c);
                            this.ChangeModeNo(c, 8, 2);
                            retry_tim[c] = 2;
                        }
                        return 0;
                    }
                    pos = str.IndexOf("class=\"CssTdLJ\">", pos + 1);
                    if (pos < 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > " + str);
                        if (timeout_timer[c] == 0)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑤ エラー ");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5025);
                            Stop_Thrd(c);
                            this.ChangeModeNo(c, 9, 0);
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑥ エラー ");
                            retry[c]++;
                            Stop_Thrd(c);
                            this.ChangeModeNo(c, 8, 2);
                            retry_tim[c] = 2;
                        }
                        return 0;
                    }
                    pos = str.IndexOf("class=\"CssTdLJ\">", pos + 1);
                    // The third marker must exist and must be followed by a '<' after its 16
                    // characters. Otherwise the Substring length below would be negative.
                    if (pos < 0 || str.IndexOf("<", pos + 16) < 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > " + str);
                        if (timeout_timer[c] == 0)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑦ エラー ");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5025);
                            Stop_Thrd(c);
                            this.ChangeModeNo(c, 9, 0);
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑧ エラー ");
                            retry[c]++;
                            Stop_Thrd(c);
                            this.ChangeModeNo(c, 8, 2);
                            retry_tim[c] = 2;
                        }
                        return 0;
                    }
                    // 16 is the length of class="CssTdLJ">. For ...class="CssTdLJ">42</td>, pos
                    // moves to the '4', len is 2 and str becomes "42".
                    pos += 16;
                    int len = str.IndexOf("<", pos) - pos;
                    str = str.Substring(pos, len);
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > " + str);
                    // A value that set_EEP_data_502 rejects for the current index counts as a
                    // failed attempt, with the same timeout or resend choice as a parse failure.
                    if (!CamNP502Ext.set_EEP_data_502(c, camEvrNumbers[c], str))
                    {
                        if (timeout_timer[c] == 0)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑫ エラー ");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5025);
                            Stop_Thrd(c);
                            this.ChangeModeNo(c, 9, 0);
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑬ エラー ");
                            retry[c]++;
                            Stop_Thrd(c);
                            this.ChangeModeNo(c, 8, 2);
                            retry_tim[c] = 2;
                        }
                        return 0;
                    }
                    Stop_Thrd(c);
                    // The table maps the finished index to the next one to read. A value of 0 or
                    // more restarts step 8 at sub-step 0 with a fresh retry count, and a negative
                    // value ends the chain.
                    camEvrNumbers[c] = SaNP502cfg.CAM_EVR_502_TBL[camEvrNumbers[c]];
                    if (camEvrNumbers[c] >= 0)
                    {
                        retry[c] = 0;
                        this.ChangeModeNo(c, 8, 0);
                        return 0;
                    }
                    // At the end of the chain, st_mode 0 goes to step 9 when xUpDnMode is 1 and
                    // ends otherwise. Any other st_mode loads the upload data and starts the
                    // upload chain at step 10.
                    if (st_mode == 0)
                    {
                        if (xUpDnMode == 1)
                        {
                            this.ChangeModeNo(c, 9, 0);
                        }
                        else
                        {
                            this.ChangeModeNo(c, -1, 0);
                        }
                    }
                    else
                    {
                        // If loading the upload data fails, the slot gets error 7004/5007 and ends
                        // instead of starting step 10.
                        if (this.load_upload_data_SEPA(c) < 0)
                        {
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5007);
                            this.ChangeModeNo(c, -1, 0);
                            return 0;
                        }
                        this.ChangeModeNo(c, 10, 0);
                        retry[c] = 0;
                    }
                }
                else if (rr == 7)
                {
                    // rr 7 is a final failure, and the detail of the error code is the HTTP state
                    // reported by the request object.
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑨ エラー " + rr);
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, tEthe_http_GET_xx[c].CheckHttpState());
                    Stop_Thrd(c);
                    this.ChangeModeNo(c, 9, 0);
                }
                else if (rr == 23)
                {
                    // rr 23 only sets timer_pause for the slot. The sub-step stays at 1, so the
                    // next call polls the same request again.
                    timer_pause[c] = true;
                }
                else
                {
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑩ エラー " + rr);
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, tEthe_http_GET_xx[c].CheckHttpState());
                    Stop_Thrd(c);
                    this.ChangeModeNo(c, 9, 0);
                }
            }
            else if (r == 2)
            {
                // Sub-step 2 does nothing until retry_tim reaches 0. Then it logs and returns to
                // sub-step 0 to resend the current index.
                if (retry_tim[c] == 0)
                {
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑪ エラー ");
                    this.ChangeModeNo(c, 8, 0);
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Step 9 handler. It posts ftpserver=iFtpServer[c] to set_server, and success or failure
        /// both end the slot with -1. On success it writes no error, so a code set by an earlier
        /// step such as step 8 stays in ether_cam[c].error.
        /// </summary>
        private int NP50x_d_cgi_set_server2(int c, int timeout)
        {
            int rr;
            http_POST_x ppp;
            string str;
            int r = stepModes[c];

            if (r == 0)
            {
                Stop_Thrd(c);
                str = "ftpserver=" + iFtpServer[c];
                if (this.start_http_POST_set_server(c, str) < 0)
                {
                    return 0;
                }
                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server?" + str);
                this.ChangeModeNo(c, 9, 1);
                // Unlike step 8, the budget is renewed for every send of this step.
                timeout_timer[c] = timeout * 2;
            }
            else if (r == 1)
            {
                ppp = tEthe_http_POST_x[c];
                rr = ppp.CheckExe();

                if (rr == 0)
                {
                    // While CheckEnd reports something other than 9000, the budget is reset to
                    // timeout * 2. The timeout can therefore only expire while CheckEnd reports
                    // 9000, and then it fails with 7006/5003.
                    if (ppp.CheckEnd() == 9000)
                    {
                        if (timeout_timer[c] == 0)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server  NP50x エラー NP50x_d_cgi_set_server2 ①");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7006, 5003);
                            Stop_Thrd(c);
                            this.ChangeModeNo(c, -1, 0);
                        }
                    }
                    else
                    {
                        timeout_timer[c] = timeout * 2;
                    }
                }
                else if (rr == 1)
                {
                    // A complete reply ends the slot at once. The response body is not read here.
                    Stop_Thrd(c);
                    this.ChangeModeNo(c, -1, 0);
                }
                else if (rr == 23)
                {
                    timer_pause[c] = true;
                }
                else
                {
                    // Any other result, rr 7 included, is final. There is no retry in this step,
                    // and the detail is the HTTP state.
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server  NP50x エラー NP50x_d_cgi_set_server2 ③");
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7006, tEthe_http_POST_x[c].CheckHttpState());
                    Stop_Thrd(c);
                    this.ChangeModeNo(c, -1, 0);
                }
            }
            return 0;
        }

        /// <summary>
        /// Performs no action for any slot and always returns 0.
        /// </summary>
        public static int NP50x_u_start_ready(int c, int timeout)
        {
            return 0;
        }

        /// <summary>
        /// Step 10 handler. It posts the get_set_basic body to cgi_set_basic and goes to step 11 on
        /// success. Timeouts and failures other than 403 resend via sub-step 2 until the retry
        /// count exceeds 10.
        /// </summary>
        private int NP50x_u_cgi_set_basic(int c, int timeout)
        {
            int rr;
            http_POST_x ppp;
            string str;
            int r = stepModes[c];

            if (r == 0)
            {
                Stop_Thrd(c);
                str = CamNP502Ext.get_set_basic(c);
                if (this.start_http_POST_cgi_set_basic(c, str) < 0)
                {
                    return 0;
                }
                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/cgi_set_basic?" + str);
                this.ChangeModeNo(c, 10, 1);
                // The timeout here is a fixed 18 and does not use the timeout argument, which this
                // method never reads.
                timeout_timer[c] = 18;
            }
            else if (r == 1)
            {
                ppp = tEthe_http_POST_x[c];
                rr = ppp.CheckExe();

                if (rr == 0)
                {
                    // The time budget only runs down while CheckEnd reports 9000. Any other report
                    // sets it to 2, which keeps it from reaching 0 while that lasts.
                    if (ppp.CheckEnd() == 9000)
                    {
                        if (timeout_timer[c] == 0)
                        {
                            // retry starts at 0 and is checked before it is raised, so failures
                            // seen at retry 0 through 10 are resent. The twelfth failed attempt in
                            // a row, seen at retry 11, ends the slot with 7012/5003.
                            if (retry[c] > 10)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/cgi_set_basic ① エラー");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7012, 5003);
                                Stop_Thrd(c);
                                this.ChangeModeNo(c, -1, 0);
                            }
                            else
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/cgi_set_basic ② エラー retry " + retry[c]);
                                retry[c]++;
                                // A timeout waits 8 in sub-step 2 before resending, while a failed
                                // request waits only 2.
                                timeout_timer[c] = 8;
                                Stop_Thrd(c);
                                this.ChangeModeNo(c, 10, 2);
                            }
                        }
                    }
                    else
                    {
                        timeout_timer[c] = 2;
                    }
                }
                else if (rr == 1)
                {
                    // The reply is read only to complete the exchange, and its content is ignored.
                    // The retry count is cleared so step 11 starts with a fresh budget.
                    ppp.ssAckData();
                    Stop_Thrd(c);
                    this.ChangeModeNo(c, 11, 0);
                    retry[c] = 0;
                }
                else if (rr == 23)
                {
                    timer_pause[c] = true;
                }
                else
                {
                    // An HTTP 403 is never retried. The slot ends straight away with 7012 and the
                    // HTTP state as its detail.
                    if (ppp.CheckHttpState() == 403)
                    {
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7012, ppp.CheckHttpState());
                        Stop_Thrd(c);
                        this.ChangeModeNo(c, -1, 0);
                    }
                    else
                    {
                        if (retry[c] > 10)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > エラー NP50x_u_cgi_cgi_set_basic ③");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7012, tEthe_http_POST_x[c].CheckHttpState());
                            Stop_Thrd(c);
                            this.ChangeModeNo(c, -1, 0);
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/cgi_set_basic ③ エラー retry " + retry[c]);
                            retry[c]++;
                            timeout_timer[c] = 2;
                            Stop_Thrd(c);
                            this.ChangeModeNo(c, 10, 2);
                        }
                    }
                }
            }
            else if (r == 2)
            {
                // Sub-step 2 waits for timeout_timer, as set by the timeout or failure branch, to
                // reach 0 and then resends from sub-step 0.
                if (timeout_timer[c] == 0)
                {
                    this.ChangeModeNo(c, 10, 0);
                }
            }
            return 0;
        }

        /// <summary>
        /// Step 22 handler. It posts get_xml_alm to cgi_xml_alm with the same timeout, 403 and
        /// retry rules as step 10. It moves to step 23 on success and also when there is nothing to
        /// send.
        /// </summary>
        private int NP50x_u_cgi_xml_alm(int c, int timeout)
        {
            bool fg = true;
            int rr;
            http_POST_x ppp;
            string str;
            int r = stepModes[c];

            if (r == 0)
            {
                Stop_Thrd(c);
                str = CamNP502Ext.get_xml_alm(c);
                // fg is always true, so this tests for a null or empty body. That case logs ④ and
                // skips straight to step 23 with retry cleared, without a request.
                if (string.IsNullOrEmpty(str) == fg)
                {
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/cgi_xml_alm ④ エラー");
                    this.ChangeModeNo(c, 23, 0);
                    retry[c] = 0;
                    return 0;
                }
                if (this.start_http_POST_cgi_xml_alm(c, str) < 0)
                {
                    return 0;
                }
                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/cgi_xml_alm?" + str);
                this.ChangeModeNo(c, 22, 1);
                // The budget is the same fixed 18 as in step 10. The error codes below also use
                // 7012, so a failure here looks like one from set_basic.
                timeout_timer[c] = 18;
            }
            else if (r == 1)
            {
                ppp = tEthe_http_POST_x[c];
                rr = ppp.CheckExe();

                if (rr == 0)
                {
                    if (ppp.CheckEnd() == 9000)
                    {
                        if (timeout_timer[c] == 0)
                        {
                            if (retry[c] > 10)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/cgi_xml_alm ① エラー");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7012, 5003);
                                Stop_Thrd(c);
                                this.ChangeModeNo(c, -1, 0);
                            }
                            else
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/cgi_xml_alm ② エラー retry " + retry[c]);
                                retry[c]++;
                                timeout_timer[c] = 8;
                                Stop_Thrd(c);
                                this.ChangeModeNo(c, 22, 2);
                            }
                        }
                    }
                    else
                    {
                        timeout_timer[c] = 2;
                    }
                }
                else if (rr == 1)
                {
                    ppp.ssAckData();
                    Stop_Thrd(c);
                    this.ChangeModeNo(c, 23, 0);
                    retry[c] = 0;
                }
                else if (rr == 23)
                {
                    timer_pause[c] = true;
                }
                else
                {
                    if (ppp.CheckHttpState() == 403)
                    {
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7012, ppp.CheckHttpState());
                        Stop_Thrd(c);
                        this.ChangeModeNo(c, -1, 0);
                    }
                    else
                    {
                        if (retry[c] > 10)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > エラー NP50x_u_cgi_cgi_xml_alm ③");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7012, tEthe_http_POST_x[c].CheckHttpState());
                            Stop_Thrd(c);
                            this.ChangeModeNo(c, -1, 0);
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/cgi_xml_alm ③ エラー retry " + retry[c]);
                            retry[c]++;
                            timeout_timer[c] = 2;
                            Stop_Thrd(c);
                            this.ChangeModeNo(c, 22, 2);
                        }
                    }
                }
            }
            else if (r == 2)
            {
                if (timeout_timer[c] == 0)
                {
                    this.ChangeModeNo(c, 22, 0);
                }
            }
            return 0;
        }

        /// <summary>
        /// Step 11 handler. It sends image_adjust as two POSTs, one for each part built by
        /// CamNP502Ext, using m_ImageAdjustPart2 to know which part is due. It goes to step 12 only
        /// after the second part succeeds.
        /// </summary>
        private int NP50x_u_cgi_image_adjust(int c, int timeout)
        {
            int rr;
            http_POST_x ppp;
            string str;
            int r = stepModes[c];

            if (r == 0)
            {
                Stop_Thrd(c);
                // retry 0 starts with the first part. The second part is sent once the first
                // has succeeded, and retries resend the part that failed.
                if (retry[c] == 0)
                {
                    // The part flag is cleared only when retry is 0, which is how the step is
                    // entered from step 10. Later entries through sub-step 2 keep the flag.
                    m_ImageAdjustPart2[c] = false;
                    str = CamNP502Ext.get_image_adjust1(c);
                }
                else if (m_ImageAdjustPart2[c])
                {
                    str = CamNP502Ext.get_image_adjust2(c);
                }
                else
                {
                    str = CamNP502Ext.get_image_adjust1(c);
                }
                if (this.start_http_POST_image_adjust(c, str) < 0)
                {
                    return 0;
                }
                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/image_adjust?" + str);
                this.ChangeModeNo(c, 11, 1);
                // Each part, and each resend of it, gets a fresh budget of 18.
                timeout_timer[c] = 18;
            }
            else if (r == 1)
            {
                ppp = tEthe_http_POST_x[c];
                rr = ppp.CheckExe();

                if (rr == 0)
                {
                    if (ppp.CheckEnd() == 9000)
                    {
                        if (timeout_timer[c] == 0)
                        {
                            // The limit of more than 10 is shared by both parts. Part 2 starts
                            // counting at 1, so it gets one resend fewer than part 1 would from 0.
                            if (retry[c] > 10)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/image_adjust ① エラー");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7018, 5003);
                                Stop_Thrd(c);
                                this.ChangeModeNo(c, -1, 0);
                            }
                            else
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/image_adjust ② エラー retry " + retry[c]);
                                retry[c]++;
                                timeout_timer[c] = 8;
                                Stop_Thrd(c);
                                this.ChangeModeNo(c, 11, 2);
                            }
                        }
                    }
                    else
                    {
                        timeout_timer[c] = 2;
                    }
                }
                else if (rr == 1)
                {
                    ppp.ssAckData();
                    Stop_Thrd(c);
                    // After a success on the first part, retry becomes 1, and sub-step 2 waits 2
                    // before sub-step 0 sends the second part. A success on the second part ends
                    // the step.
                    if (!m_ImageAdjustPart2[c])
                    {
                        m_ImageAdjustPart2[c] = true;
                        retry[c] = 1;
                        timeout_timer[c] = 2;
                        this.ChangeModeNo(c, 11, 2);
                        return 0;
                    }
                    this.ChangeModeNo(c, 12, 0);
                    retry[c] = 0;
                }
                else if (rr == 23)
                {
                    timer_pause[c] = true;
                }
                else
                {
                    // As in the other POST steps, a 403 ends the slot at once with 7018 and the
                    // HTTP state, on either part.
                    if (ppp.CheckHttpState() == 403)
                    {
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7018, ppp.CheckHttpState());
                        Stop_Thrd(c);
                        this.ChangeModeNo(c, -1, 0);
                    }
                    else
                    {
                        if (retry[c] > 10)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > エラー NP50x_u_cgi_image_adjust ③");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7018, tEthe_http_POST_x[c].CheckHttpState());
                            Stop_Thrd(c);
                            this.ChangeModeNo(c, -1, 0);
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/image_adjust ③ エラー retry " + retry[c]);
                            // Failures raise the retry count, and the resend carries the
                            // same part as the one that failed.
                            retry[c]++;
                            timeout_timer[c] = 2;
                            Stop_Thrd(c);
                            this.ChangeModeNo(c, 11, 2);
                        }
                    }
                }
            }
            else if (r == 2)
            {
                // Sub-step 2 handles three cases: the short wait after part 1 succeeds, the wait
                // of 8 after a timeout and the wait of 2 after a failure. Sub-step 0 then chooses
                // the part from the flag.
                if (timeout_timer[c] == 0)
                {
                    this.ChangeModeNo(c, 11, 0);
                }
            }
            return 0;
        }

        /// <summary>
        /// Step 12 handler. It posts get_privacymode to privacymode and goes to step 13 on success.
        /// It uses the same timeout, 403 and retry-limit rules as steps 10 and 11, with error code
        /// 7055.
        /// </summary>
        private int NP50x_u_cgi_privacymode(int c, int timeout)
        {
            int rr;
            http_POST_x ppp;
            string str;
            int r = stepModes[c];

            if (r == 0)
            {
                Stop_Thrd(c);
                str = CamNP502Ext.get_privacymode(c);
                if (this.start_http_POST_privacymode(c, str) < 0)
                {
                    return 0;
                }
                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/privacymode?" + str);
                this.ChangeModeNo(c, 12, 1);
                // The budget is the same fixed 18 as in the other upload steps.
                timeout_timer[c] = 18;
            }
            else if (r == 1)
            {
                ppp = tEthe_http_POST_x[c];
                rr = ppp.CheckExe();

                if (rr == 0)
                {
                    if (ppp.CheckEnd() == 9000)
                    {
                        if (timeout_timer[c] == 0)
                        {
                            if (retry[c] > 10)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/privacymode ① エラー");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7055, 5003);
                                Stop_Thrd(c);
                                this.ChangeModeNo(c, -1, 0);
                            }
                            else
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/privacymode ② エラー retry " + retry[c]);
                                retry[c]++;
                                timeout_timer[c] = 8;
                                Stop_Thrd(c);
                                this.ChangeModeNo(c, 12, 2);
                            }
                        }
                    }
                    else
                    {
                        timeout_timer[c] = 2;
                    }
                }
                else if (rr == 1)
                {
                    ppp.ssAckData();
                    Stop_Thrd(c);
                    // The retry count is cleared after the move to step 13, so the next step
                    // starts with a fresh count.
                    this.ChangeModeNo(c, 13, 0);
                    retry[c] = 0;
                }
                else if (rr == 23)
                {
                    timer_pause[c] = true;
                }
                else
                {
                    if (ppp.CheckHttpState() == 403)
                    {
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7055, ppp.CheckHttpState());
                        Stop_Thrd(c);
                        this.ChangeModeNo(c, -1, 0);
                    }
                    else
                    {
                        if (retry[c] > 10)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > エラー NP50x_u_cgi_privacymode ③");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7055, tEthe_http_POST_x[c].CheckHttpState());
                            Stop_Thrd(c);
                            this.ChangeModeNo(c, -1, 0);
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/privacymode ③ エラー retry " + retry[c]);
                            retry[c]++;
                            timeout_timer[c] = 2;
                            Stop_Thrd(c);
                            // The resend goes through sub-step 2 and waits 2 before sub-step 0
                            // rebuilds the body from get_privacymode.
                            this.ChangeModeNo(c, 12, 2);
                        }
                    }
                }
            }
            else if (r == 2)
            {
                if (timeout_timer[c] == 0)
                {
                    this.ChangeModeNo(c, 12, 0);
                }
            }
            return 0;
        }
    }
}
