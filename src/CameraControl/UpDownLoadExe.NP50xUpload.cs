/*
 * Runs the camera upload as a series of small per-camera state machines. Each method is called
 * repeatedly with a camera index c and reads its sub-step from stepModes[c]. Step 0 starts an HTTP
 * POST, ICMP ping or FTP put; later steps poll that request through CheckExe and then wait, retry
 * or move on with ChangeModeNo. The mode numbers passed to ChangeModeNo chain the methods:
 * back_focus 13, set_vmdarea 14, cgi_cam_evr1 15, initial 16, ping 17, FTP upload 18, ping 19,
 * then 20, and set_bandwidth 21 leading to 22. All of them share per-camera arrays:
 * timeout_timer[c] is a deadline the code waits to see reach 0, rx_timer[c] is cleared at each
 * ping start, retry[c] counts failures or replies, and timer_pause[c] is set whenever a request
 * reports 23. Failures store a code in SaCamStdafx2.ether_cam[c].error through
 * DeviceCtrl.MakeDllRetCode and usually end with mode -1, and every method returns 0.
 */
using System;
using System.Web;
using System.Xml.Xsl;
using System.Xml.XPath;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    public partial class UpDownLoadExe : IDisposable
    {
        /**
         ********************************************
         * back_focus 設定
         ********************************************/
        int NP50x_u_cgi_back_focus(int c, int timeout)
        {
            // stepModes[c] selects the sub-step: 0 sends the back_focus POST, 1 polls it, and 2
            // waits out the retry delay before resending. Any other step value falls through to
            // return 0 and does nothing.
            switch (stepModes[c])
            {
                case 0:
                    // Stop_Thrd(c) runs before each new request for camera c is started, here and
                    // in every step 0 below.
                    Stop_Thrd(c);
                    // The POST body comes from CamNP502Ext for this camera, and the same text is
                    // written to the log once the start succeeds.
                    string ssBuffer = CamNP502Ext.get_back_focus(c);
                    // If the request can't be started, the step stays at 0, so the next call tries
                    // to start it again without touching retry[c] or the timer.
                    if (start_http_POST_back_focus(c, ssBuffer) < 0)
                    {
                        return 0;
                    }
                    else
                    {
                        SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > HTTP POST /cgi-bin/back_focus?", ssBuffer));
                        // Moves to step 1 of mode 13 with 18 in timeout_timer; step 1 checks that
                        // deadline only while CheckEnd reports 9000.
                        ChangeModeNo(c, 13, 1);
                        timeout_timer[c] = 18;
                        return 0;
                    }

                case 1:
                    // Step 1 polls the shared tEthe_http_POST_x[c] object. CheckExe 0 is treated
                    // as still running, 1 as done and 23 as waiting for parameters; 403 and every
                    // other value are failures.
                    http_POST_x sHp = tEthe_http_POST_x[c];
                    int iRcode = sHp.CheckExe();
                    if (iRcode == 0)
                    {
                        // The deadline may only expire while CheckEnd reports 9000. Any other
                        // value refills timeout_timer to 2 on each pass, and the expiry check sits
                        // inside this branch, so it can't fire then.
                        if (sHp.CheckEnd() == 9000)
                        {
                            if (timeout_timer[c] == 0)
                            {
                                int ret = retry[c];
                                // retry[c] is shared with the failure branch below, so timeouts
                                // and other failures add to one count. Starting from 0, the
                                // failures seen with retry[c] at 0 through 10 each schedule a
                                // resend (eleven in all), and the twelfth ends the sequence.
                                if (ret > 10)
                                {
                                    SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > HTTP POST /cgi-bin/back_focus ① エラー"));
                                    // Timeout failures use 5003 as the second code and other
                                    // failures use the HTTP state; the first code, 7056, marks
                                    // this step. Mode -1 ends the sequence for this camera.
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7056, 5003);
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, -1, 0);
                                    return 0;
                                }
                                else
                                {
                                    SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > HTTP POST /cgi-bin/back_focus ② エラー retry ", ret));
                                    retry[c]++;
                                    // After a timeout, step 2 waits 8 on the timer before
                                    // resending, longer than the 2 used after other failures.
                                    timeout_timer[c] = 8;
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, 13, 2);
                                    return 0;
                                }
                            }
                        }
                        else
                        {
                            timeout_timer[c] = 2;
                        }
                    }
                    else if (iRcode == 1)
                    {
                        String sPtr = sHp.ssAckData();
                        Stop_Thrd(c);
                        ChangeModeNo(c, 14, 0);
                        // retry[c] is cleared only on success, so set_vmdarea in mode 14 starts
                        // with a fresh count.
                        retry[c] = 0;
                        return 0;
                    }
                    else if (iRcode == 23)
                    {
                        /* HTTPモジュールパラメータ待ち状態設定 */
                        /* HTTPモジュールに対して、タイマー停止引数を設定する */
                        timer_pause[c] = true;
                    }
                    else if (sHp.CheckHttpState() == 403)
                    {
                        // An HTTP state of 403 ends the sequence at once, without using a retry.
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7056, sHp.CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, -1, 0);
                        return 0;
                    }
                    else
                    {
                        // Any other CheckExe result counts against the same limit of more than 10
                        // retries; the error detail is the HTTP state read at that moment.
                        int ret = retry[c];
                        if (ret > 10)
                        {
                            SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > エラー NP50x_u_cgi_back_focus ③"));
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7056, tEthe_http_POST_x[c].CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                            return 0;
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > HTTP POST /cgi-bin/back_focus ③ エラー retry ", ret));
                            retry[c]++;
                            timeout_timer[c] = 2;
                            Stop_Thrd(c);
                            ChangeModeNo(c, 13, 2);
                            return 0;
                        }
                    }
                    // Reached while the request is still running or paused at 23; the step stays
                    // at 1 for the next poll.
                    break;
              
                case 2:   /* リトライ待ち */
                    // Step 0 then starts a fresh POST. retry[c] is kept, so the limit covers all
                    // attempts together.
                    if (timeout_timer[c] == 0)
                    {
                        ChangeModeNo(c, 13, 0);   /* back_focus再送信 */
                        return 0;
                    }
                    break;
            }
            return 0;
        }

        /**
         ********************************************
         * Zoom,VMD エリア設定
         ********************************************/
        int NP50x_u_cgi_set_vmdarea(int c, int timeout)
        {
            // Follows the same pattern as back_focus, but for the set_vmdarea POST in mode 14:
            // step 0 sends, step 1 polls and step 2 waits before a resend.
            switch (stepModes[c])
            {
                case 0:
                    Stop_Thrd(c);
                    string ssBuffer = CamNP502Ext.get_set_vmdarea(c);

                    // A failed start leaves the step at 0, so the start is attempted again on the
                    // next call.
                    if (start_http_POST_set_vmdarea(c, ssBuffer) < 0)
                    {
                        return 0;
                    }
                    else
                    {
                        SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > HTTP POST /cgi-bin/set_vmdarea?", ssBuffer));
                        // The deadline is 18 again. An expiry while CheckEnd is 9000 leads to an 8
                        // wait, and other failures lead to a 2 wait.
                        ChangeModeNo(c, 14, 1);
                        timeout_timer[c] = 18;
                        return 0;
                    }

                case 1:
                    http_POST_x sHp = tEthe_http_POST_x[c];
                    int iRcode = sHp.CheckExe();

                    if (iRcode == 0)
                    {
                        // As in back_focus, a CheckEnd value other than 9000 holds the timer at 2,
                        // so only the 9000 state can time out.
                        if (sHp.CheckEnd() == 9000)
                        {
                            if (timeout_timer[c] == 0)    
                            {
                                // With retry[c] at 0 through 10 a timeout resends; at 11 or more
                                // it fails with 7057/5003.
                                int ret = retry[c];
                                if (ret > 10)
                                {
                                    SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > HTTP POST /cgi-bin/set_vmdarea ① エラー"));
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7057, 5003);
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, -1, 0);
                                    return 0;
                                }
                                else
                                {
                                    SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > HTTP POST /cgi-bin/set_vmdarea ② エラー retry ", ret));
                                    retry[c]++;
                                    timeout_timer[c] = 8;
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, 14, 2);
                                    return 0;
                                }
                            }
                        }
                        else
                        {
                            timeout_timer[c] = 2;
                        }
                    }
                    else if (iRcode == 1)
                    {
                        // On success the sequence moves on to cgi_cam_evr1 in mode 15, with
                        // retry[c] cleared for the next POST-based step.
                        String sPtr = sHp.ssAckData();
                        camEvrNumbers[c] = 0;  // for cgi_cam_evr1
                        Stop_Thrd(c);
                        ChangeModeNo(c, 15, 0);
                        retry[c] = 0;
                        return 0;
                    }
                    else if (iRcode == 23)
                    {
                        /* HTTPモジュールパラメータ待ち状態設定 */
                        /* HTTPモジュールに対して、タイマー停止引数を設定する */
                        timer_pause[c] = true;
                    }
                    else if (sHp.CheckHttpState() == 403)
                    {
                        // A 403 fails at once with 7057 and the HTTP state.
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7057, sHp.CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, -1, 0);
                        return 0;
                    }
                    else
                    {
                        // All other results share the retry limit of more than 10 and wait 2
                        // before resending.
                        int ret = retry[c];
                        if (ret > 10)
                        {
                            SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > エラー NP50x_u_cgi_set_vmdarea ③"));
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7057, tEthe_http_POST_x[c].CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                            return 0;
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > HTTP POST /cgi-bin/set_vmdarea ③ エラー retry ", ret));
                            retry[c]++;
                            timeout_timer[c] = 2;
                            Stop_Thrd(c);
                            ChangeModeNo(c, 14, 2);
                            return 0;
                        }
                    }
                    break;

                case 2:   /* リトライ待ち */
                    if (timeout_timer[c] == 0)
                    {
                        // Goes back to step 0 of mode 14 to rebuild the body and send it again.
                        ChangeModeNo(c, 14, 0);
                        return 0;
                    }
                    break;
            }
            return 0;
        }

        /**
         ********************************************
         * cgi_cam_evr1
         ********************************************/
        int NP50x_u_PUT_cgi_cam_evr1(int c, int timeout)
        {
            // iRcode first holds CheckExe and is later reused to hold the progress count
            // cnt_cam_evr1[c] for logging.
            int iRcode;
            // Step 0 either skips this request or starts it; step 1 polls it until the end or an
            // error. Every outcome of step 1 goes on to mode 16.
            switch (stepModes[c])
            {
                case 0:
                    Stop_Thrd(c);
                    /* HTTP POST パラメータ作成＆設定 */
                    if (xUpDnMode == 0)
                    {
                        // When xUpDnMode is 0, no POST is sent. mode and stepModes are set
                        // directly to 18 and 0, which skips this request and also modes 16 and 17.
                        SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ". > HTTP POST /cgi-bin/cgi_cam_evr1 は、ペアモードなのでパスして、FTPアップにジャンプ"));
                        mode[c] = 18;
                        stepModes[c] = 0;
                        return 0;
                    }
                    else
                    {
                        /* HTTP POST /cgi-bin/cgi_cam_evr1 */
                        if (start_http_POST_cam_evr1(c) < 0)
                        {
                            // A failed start keeps step 0, so the next call checks xUpDnMode and
                            // tries again.
                            return 0;
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ". > HTTP POST /cgi-bin/cgi_cam_evr1"));
                            ChangeModeNo(c, 15, 1);
                            timeout_timer[c] = timeout << 1;  /* すごく時間がかかるのでタイムアウト時間を２倍にする */
                            // cnt_cam_evr1 holds the last CheckEnd value seen, and ctx_cam_evr1
                            // holds the last logged block of 16; both restart at 0 for each new
                            // POST.
                            cnt_cam_evr1[c] = 0; /* 作成カメラREGの数に応じて書込計算する（RSのみ追加） */
                            ctx_cam_evr1[c] = 0; /* 作成カメラREGの数に応じて書込計算する（RSのみ追加） */
                            return 0;
                        }
                    }
                
                case 1:
                    /* PUT /cgi-bin/cgi_cam_evr1  タグ＆パラメータの送信・完了確認  */
                    http_POST_e1 sHp_e1 = tEthe_http_POST_e1[c];

                    // CheckExe 0 is polled as in progress, 1 as done and 23 as paused; 14 and all
                    // other values are errors.
                    iRcode = sHp_e1.CheckExe();
                    if (iRcode == 0)
                    {
                        // The deadline can only run out while CheckEnd stays equal to the last
                        // count seen. Each change stores the new count and re-arms timeout_timer
                        // to timeout << 1, so the limit applies to a stall rather than to the
                        // whole transfer.
                        if (cnt_cam_evr1[c] == sHp_e1.CheckEnd())
                        {
                            if (timeout_timer[c] == 0)
                            {
                                SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ". > HTTP POST /cgi-bin/cgi_cam_evr1 ① エラー "));
                                // A stall records 7007/5003 but still moves on to mode 16, as the
                                // error branches below do, leaving the code in ether_cam[c].error.
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7007, 5003);
                                Stop_Thrd(c);
                                ChangeModeNo(c, 16, 0);  // 処理終了へ
                                return 0;
                            }
                        }
                        else
                        {
                            cnt_cam_evr1[c] = sHp_e1.CheckEnd(); //  作成カメラREGの数に応じて書込計算する（RSのみ変更）
                            timeout_timer[c] = timeout << 1;  /* すごく時間がかかるのでタイムアウト時間を２倍にする */
                        }


                        iRcode = cnt_cam_evr1[c];
                        // Progress is logged once per block of 16. For example, when the count
                        // moves from 15 to 16, 16 / 16 = 1 differs from ctx 0, so the log reports
                        // 17 finished commands and ctx becomes 1; counts 17 to 31 stay in block 1
                        // and log nothing.
                        if ((iRcode / 16) != ctx_cam_evr1[c]) //  作成カメラREGの数に応じて書込計算する（RSのみ変更）
                        {
                            SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ". > HTTP POST /cgi-bin/cgi_cam_evr1 OK ", (iRcode + 1), "個のコマンドが終了"));
                            ctx_cam_evr1[c] = cnt_cam_evr1[c] / 16;
                        }
                    }
                    else if (iRcode == 1)
                    {
                        // Completion goes to mode 16 step 0, the same target as the error paths.
                        Stop_Thrd(c);
                        ChangeModeNo(c, 16, 0);
                        return 0;
                    }
                    else if (iRcode == 14)
                    {
                        SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ". > HTTP POST /cgi-bin/cgi_cam_evr1 ② エラー "));
                        // For CheckExe 14 and for other failures, the detail is the HTTP state of
                        // tEthe_http_POST_e1[c].
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7007, tEthe_http_POST_e1[c].CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, 16, 0);  // 処理終了へ
                        return 0;
                    }
                    else if (iRcode == 23)
                    {
                        /* HTTPモジュールパラメータ待ち状態設定 */
                        /* HTTPモジュールに対して、タイマー停止引数を設定する */
                        timer_pause[c] = true;
                    }
                    else
                    {
                        SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ". > HTTP POST /cgi-bin/cgi_cam_evr1 ③ エラー "));
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7007, tEthe_http_POST_e1[c].CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, 16, 0);  // 処理終了へ
                        return 0;
                    }
                    break;
            }
            return 0;
        }

        /**
          * cgi_initial_restart
          * ＯＳＤのみ設定ではリスタートコマンドを実行すると、設定が再度上書きされるので
          * 改めてリスタートする必要なし。
          */
        int NP50x_u_cgi_initial_res(int c, int timeout)
        {
            int iRcode;
            // Step 0 sends nothing; steps 1 and 2 poll an initial POST and then wait before the
            // ping in mode 17.
            switch (stepModes[c])
            {
                case 0:  // 次のコマンドへスキップ
                    Stop_Thrd(c);
                    // Sets mode and step directly to 18 and 0 rather than calling ChangeModeNo,
                    // which skips the ping wait of mode 17.
                    mode[c] = 18; // FTP upload
                    stepModes[c] = 0;
                    return 0;

                case 1:
                    http_POST_x sHp = tEthe_http_POST_x[c];
                    // Step 1 follows the 9000 deadline rule used above, but the refill here is
                    // timeout << 1 instead of 2.
                    iRcode = sHp.CheckExe();
                    if (iRcode == 0)
                    {
                        if (sHp.CheckEnd() == 9000)
                        {
                            if (timeout_timer[c] == 0)
                            {
                                SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ". > HTTP POST /cgi-bin/initial ① エラー "));
                                // Only the timeout ends this step with an error (7008/5003) and
                                // mode -1.
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7008, 5003);
                                Stop_Thrd(c);
                                ChangeModeNo(c, -1, 0);  // エラー 処理終了へ
                                return 0;
                            }
                        }
                        else
                        {
                            timeout_timer[c] = timeout << 1;  /* すごく時間がかかるのでタイムアウト時間を２倍にする */
                        }
                    }
                    else if (iRcode == 1)
                    {
                        // Success, and every failure other than 23 or the timeout, lead to step 2
                        // with 118 on the timer; no retry count is used.
                        timeout_timer[c] = 118;
                        Stop_Thrd(c);
                        ChangeModeNo(c, 16, 2);  //  初期化完了後、ＰＩＮＧに２分間リトライ
                        return 0;
                    }
                    else if (iRcode == 23)
                    {
                        timer_pause[c] = true;
                    }
                    else
                    {
                        timeout_timer[c] = 118;
                        Stop_Thrd(c);
                        ChangeModeNo(c, 16, 2);  //  初期化完了後、ＰＩＮＧに２分間リトライ
                        return 0;
                    }
                    break;

                case 2:
                    // When the wait is over, mode 17 pings the camera until it answers again.
                    if (timeout_timer[c] == 0)
                    {
                        Stop_Thrd(c);
                        ChangeModeNo(c, 17, 0);
                        return 0;
                    }
                    break;
            }

            return 0;
        }

        /**
        * ping
        */
        int NP50x_u_wait_ping2(int c, int timeout)
        {
            /* 無限送信は5秒間隔にする（ＳＯＫあと１秒 ならモジュール内で強制的に１秒間隔に変更する）*/
            /* PING送信 */

            switch (stepModes[c])
            {
                case 0:
                    Stop_Thrd(c);

                    // The argument 5 starts the slow ping used to catch the first reply; the later
                    // starts use 1.
                    if (start_icmp_ping(c, 5) < 0)
                    {
                        return 0;
                    }
                    else
                    {
                        SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > PING 開始"));
                        // rx_timer[c] is cleared at each ping start. Step 1 doesn't poll until it
                        // reaches 10, and step 2 until it reaches 2.
                        rx_timer[c] = 0;
                        ChangeModeNo(c, 17, 1);
                        retry[c] = 0;
                        // This single deadline isn't re-armed in steps 1 or 2, so all three
                        // replies must arrive before it reaches 0.
                        timeout_timer[c] = timeout << 1; /* ＰＩＮＧは２倍の４分待ち */
                    }
                    // Using break instead of return lets the shared timeout check at the end of
                    // the method run after this step.
                    break;
                case 1:
                    int iRcode;

                    if (rx_timer[c] < 10)
                    {
                        return 0;
                    }
                    // CheckExe 1 is taken as a reply received, 13 as a receive error and 23 as
                    // paused; anything else counts as still waiting.
                    iRcode = tEthe_icmp_ping_x[c].CheckExe();
                    if (iRcode == 1)
                    {
                        Stop_Thrd(c);
                        // After the first reply a new ping with argument 1 is started, and step 2
                        // counts further replies starting from retry[c] = 1.
                        if (start_icmp_ping(c, 1) < 0)
                        {
                            return 0;
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > PING 1個目受信完了"));
                            rx_timer[c] = 0;
                            ChangeModeNo(c, 17, 2);
                            retry[c] = 1;
                        }
                    }
                    else if (iRcode == 13)
                    {
                        Stop_Thrd(c);
                        // A receive error restarts the slow ping and stays in step 1 with the
                        // count cleared.
                        if (start_icmp_ping(c, 5) < 0)
                        {
                            return 0;
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > PING ５秒間隔で受信エラー １個目からやり直し"));
                            rx_timer[c] = 0;
                            retry[c] = 0;
                        }
                    }
                    else if (iRcode == 23)
                    {
                        /* HTTPモジュールパラメータ待ち状態設定 */
                        /* HTTPモジュールに対して、タイマー停止引数を設定する */
                        timer_pause[c] = true;
                    }
                    else
                    {
                        // Returning here skips the shared timeout check below, as the rx_timer
                        // guard and the start failures do; that check runs only on paths that
                        // reach break.
                        SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > PING ５秒送信中  まだ、待ち"));
                        return 0;
                    }

                    break;
                case 2:
                    int iRcode1;

                    if (rx_timer[c] < 2)
                    {
                        return 0;
                    }
                    iRcode1 = tEthe_icmp_ping_x[c].CheckExe();
                    if (iRcode1 == 1)
                    {
                        // Replies are counted from 1. The second reply makes retry[c] 2 and
                        // restarts the fast ping; the third makes it 3 and moves to step 3 with 18
                        // on the timer.
                        retry[c]++;
                        if (retry[c] >= 3)
                        {
                            SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > PING 3回受信完了"));
                            ChangeModeNo(c, 17, 3);
                            timeout_timer[c] = 18; /* 3回目の受信から最大を20秒掛けて？次へ */
                            return 0;
                        }
                        else
                        {
                            Stop_Thrd(c);
                            if (start_icmp_ping(c, 1) < 0)
                            {
                                return 0;
                            }
                            else
                            {
                                SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > PING ", retry[c], "個目受信完了"));
                                rx_timer[c] = 0;
                            }
                        }
                    }
                    else if (iRcode1 == 13)
                    {
                        // A receive error in the fast phase drops back to step 1 with the slow
                        // ping and retry[c] at 0, so three replies must be seen again from the
                        // start.
                        Stop_Thrd(c);
                        if (start_icmp_ping(c, 5) < 0)
                        {
                            return 0;
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > PING １秒間隔で受信エラー １個目からやり直し"));
                            rx_timer[c] = 0;
                            ChangeModeNo(c, 17, 1);
                            retry[c] = 0;
                        }
                    }
                    else if (iRcode1 == 23)
                    {
                        /* HTTPモジュールパラメータ待ち状態設定 */
                        /* HTTPモジュールに対して、タイマー停止引数を設定する */
                        timer_pause[c] = true;
                    }
                    else
                    {
                        // Still waiting, so the method returns without running the timeout check.
                        return 0;
                    }
                    break;
                case 3:
                    // Step 3 uses timeout_timer only as a delay before the FTP upload in mode 18.
                    if (timeout_timer[c] == 0)
                    {
                        Stop_Thrd(c);
                        ChangeModeNo(c, 18, 0);
                        return 0;
                    }
                    break;
            }

            // Step 3 is excluded because there a zero timer means the delay is over, not a
            // failure.
            if (stepModes[c] == 3)
            {
                ;
            }
            else
            {
                // In steps 0 to 2, a zero deadline ends the ping wait with 7013/5003 and mode -1.
                if (timeout_timer[c] == 0)
                {
                    SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > PING タイムアウトエラーで異常終了"));
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7013, 5003);
                    Stop_Thrd(c);
                    ChangeModeNo(c, -1, 0);  // 処理終了へ
                    return 0;
                }
            }

            return 0;
        }

        /**
        *  FTP  NP502setup.dat ファイルを保存 
        */
        int NP50x_u_FTP_upload(int c, int timeout)
        {
            int iRcode;
            switch (stepModes[c])
            {
                case 0:
                    // Step 0 prepares the file and starts the put, step 1 polls it, and step 2
                    // waits before the ping in mode 19.
                    Stop_Thrd(c);

                    /* NP502setup.dat   502用バイナリファイル */
                    set_FTP_file_502(c);

                    /* FTP UPLOAD コマンド送信 */
                    if (start_ftp_Up(c) < 0)
                    {
                        // If the FTP start fails, the step stays at 0, and the next call prepares
                        // the file again and retries the start.
                        return 0;
                    }
                    else
                    {
                        SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ". > FTP PUT \"np502setup.dat\""));
                        ChangeModeNo(c, 18, 1);
                        // Unlike the HTTP steps, there is no progress refill: the whole put must
                        // finish before timeout << 1 counts down to 0.
                        timeout_timer[c] = timeout << 1;
                    }
                    break;
                case 1:
                    /* ACK結果確認 */
                    iRcode = tEthe_ftp_Up_Down[c].CheckExe();

                    // CheckExe 0 is polled as in progress, 1 as finished and 23 as paused; any
                    // other value is a failure and is logged as-is.
                    if (iRcode == 0)
                    {
                        if (timeout_timer[c] == 0)
                        {
                            SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ". > FTP PUT \"np502setup.dat\" ① エラー ", 0));
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7001, 5003);
                            Stop_Thrd(c);
                            // FTP failures go to mode 9 rather than -1.
                            ChangeModeNo(c, 9, 0);
                            return 0;
                        }
                    }
                    else if (iRcode == 1)
                    {
                        Stop_Thrd(c);
                        ChangeModeNo(c, 18, 2);
                        // A finished upload waits 28 on the timer in step 2 before pinging in mode
                        // 19.
                        timeout_timer[c] = 28;
                        return 0;
                    }
                    else if (iRcode == 23)
                    {
                        /* HTTPモジュールパラメータ待ち状態設定 */
                        /* HTTPモジュールに対して、タイマー停止引数を設定する */
                        timer_pause[c] = true;
                    }
                    else
                    {
                        /*  例
                            425  ＦＴＰ接続に失敗しました
                            4xx  通信エラー
                        */
                        SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ". > FTP PUT \"np502setup.dat\" ② エラー ", iRcode));
                        // The error detail here is the FTP status code from CheckStatusCode, not
                        // an HTTP state.
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7001, tEthe_ftp_Up_Down[c].CheckStatusCode());
                        Stop_Thrd(c);
                        ChangeModeNo(c, 9, 0); // 処理終了へ        
                        return 0;
                    }
                    break;
                case 2:
                    /* PING前の待ち */

                    if (timeout_timer[c] == 0)
                    {
                        // Step 0 of mode 19 starts the ping that waits for the camera after the
                        // upload.
                        ChangeModeNo(c, 19, 0); // ping
                        return 0;
                    }
                    break;
            }

            return 0;
        }

        /**
        * ping　アップロード完了
        */
        int NP50x_u_wait_ping3(int c, int timeout)
        {
            /* 無限送信は5秒間隔にする（ＳＯＫあと１秒 ならモジュール内で強制的に１秒間隔に変更する）*/

            /* PING送信 */

            switch (stepModes[c])
            {
                // Repeats the mode 17 ping sequence for mode 19, with error code 7014, and moves
                // to mode 20 at the end.
                case 0:
                    Stop_Thrd(c);

                    if (start_icmp_ping(c, 5) < 0)
                    {
                        return 0;
                    }
                    else
                    {
                        SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > PING 開始"));
                        rx_timer[c] = 0;
                        ChangeModeNo(c, 19, 1);
                        retry[c] = 0;
                        // One deadline covers steps 0 to 2, as in the earlier ping wait.
                        timeout_timer[c] = timeout << 1; /* ＰＩＮＧは２倍の４分待ち */
                    }
                    break;

                case 1:  /* 最初の１０秒間はチェックをスキップ */
                    int iRcode;

                    // Early polls return before the timeout check, so that check applies only on
                    // paths that reach break.
                    if (rx_timer[c] < 10)
                    {
                        return 0;
                    }
                    iRcode = tEthe_icmp_ping_x[c].CheckExe();
                    if (iRcode == 1)
                    {
                        Stop_Thrd(c);
                        if (start_icmp_ping(c, 1) < 0)
                        {
                            return 0;
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > PING 1個目受信完了"));
                            rx_timer[c] = 0;
                            // The first reply switches to the fast ping with argument 1 and starts
                            // the reply count at 1.
                            ChangeModeNo(c, 19, 2);
                            retry[c] = 1;
                        }
                    }
                    else if (iRcode == 13)
                    {
                        Stop_Thrd(c);
                        if (start_icmp_ping(c, 5) < 0)
                        {
                            return 0;
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > PING ５秒間隔で受信エラー １個目からやり直し"));
                            rx_timer[c] = 0;
                            // A receive error in the slow phase restarts the slow ping and clears
                            // the count.
                            retry[c] = 0;
                        }
                    }
                    else if (iRcode == 23)
                    {
                        /* HTTPモジュールパラメータ待ち状態設定 */
                        /* HTTPモジュールに対して、タイマー停止引数を設定する */
                        timer_pause[c] = true;
                    }
                    else
                    {
                        SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > PING ５秒送信中  まだ、待ち"));
                        return 0;
                    }

                    break;
                case 2:
                    if (rx_timer[c] < 2)
                    {
                        return 0;
                    }
                    int iRcode1 = tEthe_icmp_ping_x[c].CheckExe();
                    if (iRcode1 == 1)
                    {
                        // The third consecutive reply, when retry[c] reaches 3, moves to step 3
                        // with 18 on the timer.
                        retry[c]++;
                        if (retry[c] >= 3)
                        {
                            SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > PING 3回受信完了"));
                            ChangeModeNo(c, 19, 3);
                            timeout_timer[c] = 18; /* 3回目の受信から最大を20秒掛けて？次へ */
                            return 0;
                        }
                        else
                        {
                            Stop_Thrd(c);
                            if (start_icmp_ping(c, 1) < 0)
                            {
                                return 0;
                            }
                            else
                            {
                                SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > PING ", retry[c], "個目受信完了"));
                                rx_timer[c] = 0;
                            }
                        }
                    }
                    else if (iRcode1 == 13)
                    {
                        Stop_Thrd(c);
                        if (start_icmp_ping(c, 5) < 0)
                        {
                            return 0;
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > PING １秒間隔で受信エラー １個目からやり直し"));
                            rx_timer[c] = 0;
                            // A receive error in the fast phase returns to step 1, where three
                            // replies are needed again.
                            ChangeModeNo(c, 19, 1);
                            retry[c] = 0;
                        }
                    }
                    else if (iRcode1 == 23)
                    {
                        /* HTTPモジュールパラメータ待ち状態設定 */
                        /* HTTPモジュールに対して、タイマー停止引数を設定する */
                        timer_pause[c] = true;
                    }
                    else
                    {
                        return 0;
                    }
                    break;
                case 3:
                    if (timeout_timer[c] == 0)
                    {
                        // retry[c] held the reply count in this step, so it is cleared before mode
                        // 20.
                        retry[c] = 0;
                        Stop_Thrd(c);
                        ChangeModeNo(c, 20, 0);
                        return 0;
                    }
                    break;
            }

            // Step 3 uses the timer as a delay, so reaching 0 there is not an error.
            if (stepModes[c] == 3)
            {
                ;
            }
            else
            {


                if (timeout_timer[c] == 0)
                {
                    SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > PING タイムアウトエラーで異常終了"));
                    // A ping timeout after the upload uses 7014 instead of 7013.
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7014, 5003);
                    Stop_Thrd(c);
                    ChangeModeNo(c, -1, 0);  // 処理終了へ
                    return 0;
                }
            }


            return 0;
        }

        /**
         * set_bandwidth
         */
        int NP50x_u_cgi_set_bandwidth(int c, int timeout)
        {
            // Step 0 sends the bandwidth POST, step 1 polls it, step 2 waits before a resend, and
            // step 3 passes on to mode 22.
            switch (stepModes[c])
            {
                case 0:
                    Stop_Thrd(c);
                    /* HTTP POST パラメータ作成＆設定 */
                    string ssBuffer = "bandwidth=" + CamNP502Ext.get_iBandWidth_502(c);
                    // The body is "bandwidth=" followed by the value for this camera; only the
                    // path is logged, not the body.
                    if (start_http_POST_set_bandwidth(c, ssBuffer) < 0)
                    {
                        return 0;
                    }
                    else
                    {
                        SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > HTTP POST /cgi-bin/set_bandwidth"));
                        ChangeModeNo(c, 21, 1);
                        // The deadline is timeout << 1, refilled to the same value on each pass
                        // while CheckEnd isn't 9000.
                        timeout_timer[c] = timeout << 1;
                        return 0;
                    }

                case 1:
                    int iRcode;
                    http_POST_x sHp = tEthe_http_POST_x[c];

                    iRcode = sHp.CheckExe();
                    if (iRcode == 0)
                    {
                        if (sHp.CheckEnd() == 9000)
                        {
                            if (timeout_timer[c] == 0)
                            {
                                int ret = retry[c];
                                // The limit is higher here: with retry[c] at 0 through 20 a
                                // failure resends, and the next one ends with 7009. retry[c] isn't
                                // cleared on entry or on success in this method.
                                if (ret > 20)
                                {
                                    SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > エラー NP50x_u_cgi_set_bandwidth ①"));
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7009, 5003);
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, -1, 0);
                                    return 0;
                                }
                                else
                                {
                                    SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ". > HTTP POST /cgi-bin/set_bandwidth  ③ エラー retry ", ret));
                                    retry[c]++;
                                    // Both kinds of failure wait 8 in step 2 before resending.
                                    timeout_timer[c] = 8;
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, 21, 2);
                                    return 0;
                                }
                            }
                        }
                        else
                        {
                            timeout_timer[c] = timeout << 1;  /* すごく時間がかかるのでタイムアウト時間を２倍にする */
                        }
                    }
                    else if (iRcode == 1)
                    {
                        // Success zeroes the timer, so step 3 moves on to mode 22 on its first
                        // call.
                        timeout_timer[c] = 0;
                        Stop_Thrd(c);
                        ChangeModeNo(c, 21, 3);
                        return 0;
                    }
                    else if (iRcode == 23)
                    {
                        /* HTTPモジュールパラメータ待ち状態設定 */
                        /* HTTPモジュールに対して、タイマー停止引数を設定する */
                        timer_pause[c] = true;
                    }
                    else
                    {
                        // There is no separate 403 case here, so every other CheckExe result, 403
                        // included, takes the retry path.
                        int ret = retry[c];
                        if (ret > 20)
                        {
                            SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ".  > エラー NP50x_u_cgi_set_bandwidth ②"));
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7009, tEthe_http_POST_x[c].CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                            return 0;
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, String.Concat(mode[c], ". > HTTP POST /cgi-bin/set_bandwidth  ④ エラー retry ", ret));
                            retry[c]++;
                            timeout_timer[c] = 8;
                            Stop_Thrd(c);
                            ChangeModeNo(c, 21, 2);
                            return 0;
                        }
                    }
                    break;

                case 2:   /* リトライ待ち */
                    if (timeout_timer[c] == 0)
                    {
                        // Step 0 rebuilds the body and sends the POST again.
                        ChangeModeNo(c, 21, 0);   /* 設定やり直し */
                        return 0;
                    }
                    break;

                case 3:
                    // The timer was set to 0 on success, so this check passes at once.
                    if (timeout_timer[c] == 0)
                    {
                        ChangeModeNo(c, 22, 0);
                        return 0;
                    }
                    break;
            }
            return 0;
        }



    }
}
