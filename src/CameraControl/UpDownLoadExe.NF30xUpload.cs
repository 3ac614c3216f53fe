/*
 * Runs the NF30x camera download and upload sequences as per-channel state machines. Each method
 * takes a channel index c, reads stepModes[c] as its step, and on each call either starts a
 * transfer, polls it, or waits on a timer before moving on with ChangeModeNo. They share the
 * per-channel arrays mode, stepModes, retry, retry_tim, timeout_timer, rx_timer and timer_pause,
 * plus one worker object per transfer kind (HTTP GET, HTTP POST, ICMP ping, FTP), whose CheckExe
 * result picks the branch. Because step 0 starts a request and later steps poll or wait, a handler
 * must be called again and again, not once. Failures store a DeviceCtrl.MakeDllRetCode value in
 * ether_cam[c].error, then retry, end the task with mode -1, or hand over to another mode; every
 * method returns 0 whatever happens.
 */
using System;

using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// ソースエンコーダ（nf200）・カメラ（NF30x）のダウンロード／アップロードクラス
    /// 
    /// </summary>
    public partial class UpDownLoadExe : IDisposable
    {
        /// <summary>
        /// Reads camera settings one entry at a time: camEvrNumbers[c] indexes CAM_EVR_302_CMD for
        /// the request and CAM_EVR_302_TBL for the next entry, and a negative next entry ends the
        /// loop. In upload mode (xUpDnMode 0) nothing is fetched and the sub-task ends at once.
        /// </summary>
        int NF30x_d_GET_cgi_cam_evr(int c, int timeout)
        {
            int i;
            string buf;
            int ret;
            // st is copied once, so a step change made during this call only shapes the next call,
            // not the rest of this one.
            int st = stepModes[c];

            if (st == 0)
            {                                                        // for cCamCtrl.ini file
                Stop_Thrd(c);

                if (xUpDnMode == 0)
                {                                   // NF30xアップロード
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP GET /cgi-bin/cam_evr は、ペアモードなので、パスして終了");

                    ChangeModeNo(c, -1, 0);                                 // 自分自身は、一発で終わるはずなので、子タスクを終了させる
                }
                else
                {                                                           // NF30xダウンロード

                    // camEvrNumbers[c] must be a valid index into CAM_EVR_302_CMD at this point;
                    // it is reset to 0 before mode 9 and advanced only after a value has been
                    // stored.
                    string aa = SaNF302cfg.CAM_EVR_302_CMD[camEvrNumbers[c]];

                    // If the GET cannot be started, the step stays at 0, so the next call tries to
                    // start it again.
                    if (start_Download_cgi(c, aa) < 0)
                    {
                        return 0;
                    }

                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET " + aa);

                    ChangeModeNo(c, 7, 1);

                    // The deadline is loaded only on the first attempt (retry 0). A retry that
                    // comes back through step 0 keeps whatever timeout_timer[c] still holds, so
                    // all retries share one budget of timeout doubled, e.g. timeout 30 gives 60.
                    if (retry[c] == 0)
                        timeout_timer[c] = (timeout << 1);

                    // rx_timer is cleared here and compared with 606 in step 1 before a busy
                    // transfer is treated as stalled.
                    rx_timer[c] = 0;
                }
            }
            else if (st == 1)
            {                                                        // for cCamCtrl.ini file

                http_GET_xx aEthe_http_GET_xx = tEthe_http_GET_xx[c];

                ret = aEthe_http_GET_xx.CheckExe();

                if (ret == 0)
                {                                          // CSCI_EVT_BUSY  通信中
                    // A busy transfer is acted on only once rx_timer reaches 606 (10 + 596). Then
                    // an expired timeout_timer fails for good and moves to mode 8; otherwise the
                    // GET is retried.
                    if (rx_timer[c] >= 10 + 596)
                    {
                        if (timeout_timer[c] == 0)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ① エラー " + 0);
                            // Every timer-expiry failure in these methods uses 5003 as the second
                            // part of the error code, while the first part is fixed per method,
                            // 7004 here.
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5003);
                            Stop_Thrd(c);
                            ChangeModeNo(c, 8, 0);                             // NF30xカメラの動作モード確認(/cgi-bin/cam_status)に移行
                        }
                        else
                        {                                                       // リトライ
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ② エラー " + 0);
                            retry[c]++;
                            Stop_Thrd(c);
                            // retry_tim is set to 0 on this path, so step 2 resends on the very
                            // next call.
                            ChangeModeNo(c, 7, 2);
                            retry_tim[c] = 0; //
                        }
                    }
                }
                else if (ret == 1)
                {                                          // CSCI_EVT_DONE  正常受信終了

                    // The value sits after the third occurrence of class="CssTdLJ">. Each IndexOf
                    // below starts one past the previous match, and any missing match counts as a
                    // bad reply.
                    buf = aEthe_http_GET_xx.ssAckData().ToString(); // 受信データ
                    i = buf.IndexOf(("class=\"CssTdLJ\">"), 0);

                    if (i < 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > " + buf);

                        // A bad reply either fails for good when timeout_timer has run out (code
                        // 5025, then mode 8), or retries through step 2 with retry_tim 2, and step
                        // 2 only resends once retry_tim[c] reads 0.
                        if (timeout_timer[c] == 0)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ③ エラー ");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5025);
                            Stop_Thrd(c);
                            ChangeModeNo(c, 8, 0);
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ④ エラー ");
                            retry[c]++;
                            Stop_Thrd(c);
                            ChangeModeNo(c, 7, 2);
                            retry_tim[c] = 2; //
                        }
                    }
                    else
                    {
                        i = buf.IndexOf(("class=\"CssTdLJ\">"), (i + 1));

                        if (i < 0)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > " + buf);

                            if (timeout_timer[c] == 0)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑤ エラー ");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5025);
                                Stop_Thrd(c);
                                ChangeModeNo(c, 8, 0);
                            }
                            else
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑥ エラー ");
                                retry[c]++;
                                Stop_Thrd(c);
                                ChangeModeNo(c, 7, 2);
                                retry_tim[c] = 2; //
                            }
                        }
                        else
                        {
                            i = buf.IndexOf(("class=\"CssTdLJ\">"), (i + 1));

                            // The third match also needs a '<' after the marker; without it the
                            // value has no end and the reply is rejected.
                            if (i < 0 || buf.IndexOf("<", i + 16) < 0)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > " + buf);

                                if (timeout_timer[c] == 0)
                                {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑦ エラー ");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5025);
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, 8, 0);
                                }
                                else
                                {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑧ エラー ");
                                    retry[c]++;
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, 7, 2);
                                    retry_tim[c] = 2; //
                                }
                            }
                            else
                            {
                                // 16 is the length of the marker class="CssTdLJ">, so i now points
                                // at the first character of the value. For example, in
                                // ...class="CssTdLJ">ON</td> the value runs up to the next '<', k
                                // is 2, and buf becomes "ON".
                                i = i + 16;
                                int k = buf.IndexOf("<", i) - i;

                                buf = buf.Substring(i, k);

                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > " + buf);

                                // set_EEP_data_302 stores the value for the current entry. A false
                                // result is treated like a malformed reply and takes the same
                                // fail-or-retry path.
                                if (CamNF302Ext.set_EEP_data_302(c, camEvrNumbers[c], buf) == false)
                                {
                                    if (timeout_timer[c] == 0)
                                    {
                                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑫ エラー ");
                                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5025);
                                        Stop_Thrd(c);
                                        ChangeModeNo(c, 8, 0);
                                    }
                                    else
                                    {
                                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑬ エラー ");
                                        retry[c]++;
                                        Stop_Thrd(c);
                                        ChangeModeNo(c, 7, 2);
                                        retry_tim[c] = 2; //
                                    }
                                }
                                else
                                {
                                    Stop_Thrd(c);

                                    // The entry is advanced only after the value is stored,
                                    // because both calls depend on the current index.
                                    camEvrNumbers[c] = SaNF302cfg.CAM_EVR_302_TBL[camEvrNumbers[c]];

                                    // A non-negative next entry loops back to step 0 of mode 7
                                    // with a cleared retry count, so the next GET gets a fresh
                                    // deadline.
                                    if (camEvrNumbers[c] >= 0)
                                    {
                                        retry[c] = 0;
                                        ChangeModeNo(c, 7, 0);                     // cam_evr_1.i の転送を開始。
                                    }
                                    else
                                    {
                                        // The table is used up, and st_mode and xUpDnMode choose
                                        // what follows. With st_mode 0, a download (xUpDnMode 1)
                                        // moves on to mode 8 and anything else ends the task; with
                                        // any other st_mode, the SEPA upload data is built first.
                                        if (st_mode == 0)
                                        {             // == 0:NF30x Upload
                                            if (xUpDnMode == 1)
                                            {                   // == 1:NF30x Download
                                                ChangeModeNo(c, 8, 0);                 // NF30x カメラの動作モード確認(/cgi-bin/cam_status)に移行
                                            }
                                            else
                                            {
                                                ChangeModeNo(c, -1, 0);
                                            }
                                        }
                                        else
                                        {
                                            // If load_upload_data_SEPA fails, the task ends with
                                            // code 5007. On success the entry index goes back to 0
                                            // and mode 9 starts with retry cleared.
                                            if (load_upload_data_SEPA(c) < 0)
                                            {						   // カメラ・ソースエンコーダアップデート用ファイル作成要求
                                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5007);
                                                ChangeModeNo(c, -1, 0);
                                            }
                                            else
                                            {
                                                camEvrNumbers[c] = 0;
                                                ChangeModeNo(c, 9, 0);                 // SEPA本体のアップロードを開始する
                                                retry[c] = 0;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (ret == 7)
                {                                          // CSCI_EVT_ERROR 	通信エラー

                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑨ エラー " + 7);
                    // For communication errors, the second half of the error code is the worker's
                    // HTTP state rather than a fixed reason.
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, tEthe_http_GET_xx[c].CheckHttpState());
                    Stop_Thrd(c);
                    ChangeModeNo(c, 8, 0);                                 // NF30xカメラの動作モード確認(cam_status)に移行
                }
                else if (ret == 23)
                {                  // プロトコルからのタイムアウトエラー
                    // A protocol timeout only sets timer_pause[c]. The step is unchanged, so the
                    // same transfer is polled again on the next call.
                    timer_pause[c] = true;
                }
                else
                {                                                          // エラー
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑩ エラー " + ret);
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, tEthe_http_GET_xx[c].CheckHttpState());
                    Stop_Thrd(c);
                    ChangeModeNo(c, 8, 0);                                 // NF30x カメラの動作モード確認(/cgi-bin/cam_status)に移行
                }
            }
            else if ((st == 2) && (retry_tim[c] == 0))
            {                                                // 失敗した時、リトライタイマまち
                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑪ エラー ");
                ChangeModeNo(c, 7, 0);                                     // 失敗した時、リトライ
            }
            return 0;
        }

        /// <summary>
        /// Sends the channel's FTP server setting as an HTTP POST to /cgi-bin/set_server with body
        /// ftpserver=iFtpServer[c]. Success and failure both end the task with mode -1; only the
        /// failure paths set ether_cam[c].error.
        /// </summary>
        int NF30x_d_cgi_set_server2(int c, int timeout)
        {
            int i;
            string buf;
            http_POST_x aEthe_http_POST_x;

            int st = stepModes[c];

            if (st == 0)
            {                                                       // 2重起動防止バージョン
                Stop_Thrd(c);

                buf = "ftpserver=" + iFtpServer[c];

                // A failed start leaves step 0 in place, so the POST is attempted again on the
                // next call.
                if (start_http_POST_set_server(c, buf) < 0)
                {
                    return 0;
                }

                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server?" + buf);

                ChangeModeNo(c, 8, 1);

                // Unlike the cam_evr GET, the deadline is loaded every time, because this POST has
                // no retry path.
                timeout_timer[c] = (timeout << 1);
            }
            else if (st == 1)
            {
                aEthe_http_POST_x = tEthe_http_POST_x[c];

                i = aEthe_http_POST_x.CheckExe();

                if (i == 0)
                {                                          // CSCI_EVT_BUSY  通信中
                    // While the worker is busy, timeout_timer can run down only while CheckEnd
                    // reports 9000; any other CheckEnd value reloads it to timeout doubled. So the
                    // 5003 failure fires only after a whole period spent at 9000.
                    if (aEthe_http_POST_x.CheckEnd() == 9000)
                    {
                        if (timeout_timer[c] == 0)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server  NF30x エラー NF30x_d_cgi_set_server2 ①");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7006, 5003);
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                        }
                    }
                    else
                    {
                        timeout_timer[c] = (timeout << 1);
                    }
                }
                else if (i == 1)
                {                                     // CSCI_EVT_DONE  正常受信終了
                    Stop_Thrd(c);
                    ChangeModeNo(c, -1, 0);                                 // 自分自身は、成功したので、子タスクを終了させる
                }
                else if (i == 23)
                {                               // プロトコルからのタイムアウトエラー
                    // This handles a protocol timeout the same way as the GET: it flags the pause
                    // and polls again.
                    timer_pause[c] = true;
                }
                else
                {
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server  NF30x エラー NF30x_d_cgi_set_server2 ③");
                    // Any other CheckExe result ends the task and records the HTTP state as the
                    // error detail.
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7006, tEthe_http_POST_x[c].CheckHttpState());
                    Stop_Thrd(c);
                    ChangeModeNo(c, -1, 0);                                 // 自分自身は、終了（エラー）させる
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 and touches no channel state.
        /// </summary>
        public static int NF30x_u_start_ready(int c, int timeout)
        {
            return 0;
        }

        /// <summary>
        /// For a download, posts the cam_evr1 data and logs its progress. In upload mode it skips
        /// the POST and jumps to mode 13 step 0 by writing mode and stepModes directly. Every
        /// outcome of the POST, success, timeout or error, continues to mode 10 step 0.
        /// </summary>
        int NF30x_u_PUT_cgi_cam_evr1(int c, int timeout)
        {
            int i;
            http_POST_e1 http_post_cam;
            int st = stepModes[c];

            if (st == 0)
            {                                                       // 2重起動防止バージョン
                Stop_Thrd(c);

                if (xUpDnMode == 0)
                {                                // NF30xアップロード  
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr1 は、ペアモードなのでパスして、FTPアップにジャンプ");

                    mode[c] = 13;     // FTPアッブロード
                    stepModes[c] = 0;
                }
                else
                {                                                // NF30xダウンロード

                    if (start_http_POST_cam_evr1(c) < 0)
                    {
                        return 0;
                    }

                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr1");

                    ChangeModeNo(c, 9, 1);

                    timeout_timer[c] = (timeout << 1);

                    // cnt_cam_evr1 holds the last CheckEnd progress value, and ctx_cam_evr1 holds
                    // the last block of 16 that was logged. Both restart at 0 for each POST.
                    cnt_cam_evr1[c] = 0;
                    ctx_cam_evr1[c] = 0;
                }
            }
            else if (st == 1)
            {                                                       // 2重起動防止バージョン
                http_post_cam = tEthe_http_POST_e1[c];

                i = http_post_cam.CheckExe();

                if (i == 0)
                {                                          // CSCI_EVT_BUSY  通信中
                    // This timeout is a stall timer. Whenever CheckEnd reports a new value the
                    // deadline is reloaded, so the POST fails only after timeout doubled passes
                    // with no progress at all.
                    if (cnt_cam_evr1[c] != http_post_cam.CheckEnd())
                    {
                        cnt_cam_evr1[c] = http_post_cam.CheckEnd();   //データ送信バッファーサイズ
                        timeout_timer[c] = (timeout << 1);
                    }
                    else if (timeout_timer[c] == 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr1 ① エラー ");
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7007, 5003);
                        Stop_Thrd(c);
                        ChangeModeNo(c, 10, 0);                             // 子タスクを終了させ、FTPアップロードタスク起動待ち
                        return 0;
                    }

                    // Progress is logged once per block of 16, since integer division maps counts
                    // 0–15 to 0, 16–31 to 1, and so on. For example, going from 15 to 16 gives
                    // 16/16 = 1, which differs from ctx 0, so "17" is logged and ctx becomes 1;
                    // the next log comes at 32.
                    int j = cnt_cam_evr1[c];

                    if ((j / (0 + 16)) != ctx_cam_evr1[c])
                    {

                        SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr1 OK " + (j + 1) + "個のコマンドが終了");

                        ctx_cam_evr1[c] = (cnt_cam_evr1[c] / (0 + 16));
                    }
                }
                else if (i == 1)
                {                                     // CSCI_EVT_DONE  正常受信終了
                    Stop_Thrd(c);
                    ChangeModeNo(c, 10, 0);                                 // FTPアップロードタスク起動待ち
                }
                else if (i == 14)
                {              // http file upload データーエラー
                    // Result 14 differs from the final else only in its log text: both record the
                    // HTTP state and go on to mode 10.
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr1 ② エラー ");

                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7007, tEthe_http_POST_e1[c].CheckHttpState());
                    Stop_Thrd(c);
                    ChangeModeNo(c, 10, 0);
                }
                else if (i == 23)
                {                               // プロトコルからのタイムアウトエラー
                    timer_pause[c] = true;
                }
                else
                {                                                          // エラー
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr1 ③ エラー ");
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7007, tEthe_http_POST_e1[c].CheckHttpState());
                    Stop_Thrd(c);
                    ChangeModeNo(c, 10, 0);                                 // 自分自身は、終了（エラー）させる
                }
            }
            return 0;
        }

        /// <summary>
        /// In step 0 this sends nothing and hands straight to mode 12 step 0 by writing mode and
        /// stepModes directly. Steps 1 and 2 poll a POST worker, then hold for a timeout_timer of
        /// 118 before moving to mode 11 step 0, the ping wait.
        /// </summary>
        int NF30x_u_cgi_initial_res(int c, int timeout)
        {
            int i;
            http_POST_x aEthe_http_POST_x;

            int st = stepModes[c];

            if (st == 0)
            {                                                       // 2重起動防止バージョン
                Stop_Thrd(c);

                mode[c] = 12;      // NF302 /cgi-bin/initial まち
                stepModes[c] = 0;
            }
            else if (st == 1)
            {
                aEthe_http_POST_x = tEthe_http_POST_x[c];

                i = aEthe_http_POST_x.CheckExe();

                if (i == 0)
                {                                          // CSCI_EVT_BUSY  通信中
                    // Busy handling matches set_server2: the timer runs only while CheckEnd is
                    // 9000, and a timeout there ends the task with code 5003.
                    if (aEthe_http_POST_x.CheckEnd() == 9000)
                    {
                        if (timeout_timer[c] == 0)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/initial ① エラー ");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7008, 5003);
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                        }
                    }
                    else
                    {
                        timeout_timer[c] = (timeout << 1);
                    }
                }
                else if (i == 1)
                {                                     // CSCI_EVT_DONE  正常受信終了
                    // Success and any error other than busy or 23 lead to the same place:
                    // timeout_timer is set to 118 and step 2 waits it out, so a failed reply does
                    // not stop the sequence.
                    timeout_timer[c] = 118;
                    Stop_Thrd(c);
                    ChangeModeNo(c, 10, 2);                                 // cgi1 あんてい まち
                }
                else if (i == 23)
                {                               // プロトコルからのタイムアウトエラー
                    timer_pause[c] = true;
                }
                else
                {                                                          // エラー
                    timeout_timer[c] = 118;
                    Stop_Thrd(c);
                    ChangeModeNo(c, 10, 2);                                 // cgi1 あんてい まち
                }
            }
            else if (st == 2)                                                // cgi1 あんてい まち
            {
                // Mode 11 is entered only after the full 118 wait has read 0.
                if (timeout_timer[c] == 0)
                {
                    Stop_Thrd(c);
                    ChangeModeNo(c, 11, 0);                                 // ping 交信まち
                }
            }
            return 0;
        }

        /// <summary>
        /// Waits for the camera's link to settle. It starts one ping with argument 5 and then pings
        /// with argument 1, and three replies in a row (the first plus two more) move to step 3,
        /// where a wait of 18 leads to mode 12. Any missed reply (result 13) starts over from the
        /// first ping with retry at 0. timeout_timer, loaded in step 0, caps the whole sequence and
        /// ends the task with 7013/5003 when it reads 0.
        /// </summary>
        int NF30x_u_wait_ping2(int c, int timeout)
        {
            int i;
            int st = stepModes[c];

            if (st == 0)
            {
                Stop_Thrd(c);

                // A failed start keeps step 0, so the ping is started again on the next call.
                if (start_icmp_ping(c, 5) < 0)
                {
                    return 0;
                }

                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING 開始");

                rx_timer[c] = 0;

                ChangeModeNo(c, 11, 1);                                     // 5秒間交信チェック

                retry[c] = 0;

                // This deadline covers every ping round. Neither replies nor restarts from steps 1
                // and 2 reload it; only step 0 and the move to step 3 do.
                timeout_timer[c] = (timeout << 1);
            }
            else if (st == 1)
            {                                                // 5秒間交信チェック
                // The result is read only once rx_timer reaches 10, twice the 5 passed to
                // start_icmp_ping. Until then the call returns early and skips the deadline check
                // at the end of the method.
                if (rx_timer[c] < 5 + 5)			// 受信まちは受信タイムアウトに5秒プラス
                {
                    return 0;
                }

                i = tEthe_icmp_ping_x[c].CheckExe();
                if (i == 1)                                  // CSCI_EVT_DONE	正常受信終了
                {
                    // As in step 0, Stop_Thrd runs before every new start_icmp_ping.
                    Stop_Thrd(c);

                    if (start_icmp_ping(c, 1) < 0)
                    {					// ping 送信
                        return 0;
                    }

                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING 1個目受信完了");

                    rx_timer[c] = 0;

                    ChangeModeNo(c, 11, 2);                                 // 1秒間隔ping送信さらにチェック
                    // retry counts replies in a row, so the first reply already counts as 1.
                    retry[c] = 1;									// 1秒待ち送信終了
                }
                else if (i == 13)                            // CSCI_EVT_TIMEOUT 	受信タイムアウト
                {
                    Stop_Thrd(c);

                    if (start_icmp_ping(c, 5) < 0)
                    {					// ping 送信
                        return 0;
                    }

                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING ５秒間隔で受信エラー １個目からやり直し");

                    rx_timer[c] = 0;

                    retry[c] = 0;
                }
                else if (i == 23)
                {                              // プロトコルからのタイムアウトエラー
                    timer_pause[c] = true;
                }
                else
                {
                    // Any other result means the ping is still running. Returning here also skips
                    // the deadline check at the end of the method.
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING ５秒送信中  まだ、待ち");
                    return 0;
                }
            }
            else if (st == 2)
            {                                                // 1秒間隔ping送信後
                // The pings started with 1 are read once rx_timer reaches 2, again twice the
                // argument.
                if (rx_timer[c] < 1 + 1)			// 受信まちは受信タイムアウトに、1秒プラス
                {
                    return 0;
                }

                int i2 = tEthe_icmp_ping_x[c].CheckExe();
                if (i2 == 1)                                  // CSCI_EVT_DONE	正常受信終了
                {
                    retry[c]++;
                    // Trace: the first reply left retry at 1. The next reply makes it 2 and sends
                    // another ping, and the one after makes it 3, which moves to step 3 with a
                    // wait of 18.
                    if (retry[c] >= 3)
                    {					// ３回連続正常受信なら
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING 3回受信完了");
                        ChangeModeNo(c, 11, 3);
                        timeout_timer[c] = 18;
                        return 0;
                    }
                    else
                    {
                        Stop_Thrd(c);

                        if (start_icmp_ping(c, 1) < 0)
                        {					// ping 送信
                            return 0;
                        }

                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING " + retry[c] + "個目受信完了");

                        rx_timer[c] = 0;
                    }
                }
                else if (i2 == 13)                            // CSCI_EVT_TIMEOUT 	受信タイムアウト
                {                                          // 受信エラー
                    Stop_Thrd(c);

                    if (start_icmp_ping(c, 5) < 0)
                    {					// ping 送信
                        return 0;
                    }

                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING １秒間隔で受信エラー １個目からやり直し");

                    rx_timer[c] = 0;

                    // A missed reply falls back to step 1 with a fresh ping started with 5 and the
                    // count cleared, so three replies in a row are needed again.
                    ChangeModeNo(c, 11, 1);
                    retry[c] = 0;

                }
                else if (i2 == 23)
                {                            // プロトコルからのタイムアウトエラー
                    timer_pause[c] = true;
                }
                else
                {
                    return 0;
                }
            }
            else if (st == 3)
            {                                                // Ethernet安定交信 まち
                // Step 3 returns before the deadline check, so only its own wait of 18 applies
                // here.
                if (timeout_timer[c] == 0)
                {
                    Stop_Thrd(c);
                    ChangeModeNo(c, 12, 0);                                  // CGI2 / initial
                }
                return 0;
            }


            // This is reached from steps 0, 1 and 2 when no early return was taken, including
            // after result 23. Once the step 0 deadline reads 0, the task ends. If timeout is 0,
            // timeout_timer is already 0 right after step 0, and the task ends on that same call.
            if (stepModes[c] != 3)
            {
                if (timeout_timer[c] == 0)                                   // ping 交信がタイムアウトした時は、通信があやしいので通信できないエラー
                {
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING タイムアウトエラーで異常終了");

                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7013, 5003);
                    Stop_Thrd(c);
                    ChangeModeNo(c, -1, 0);                                  // 自分自身は、終了（エラー）させる
                }
            }
            return 0;
        }

        /// <summary>
        /// Posts the camera ID display settings from CamNF302Ext.get_camid_display and, on success,
        /// starts the FTP upload at mode 13 step 0. Failures retry through step 2 until retry[c]
        /// exceeds 10. A 403 HTTP state is the exception: it ends the task at once with that state
        /// as the error detail.
        /// </summary>
        int NF30x_u_cgi_camid_display(int c, int timeout)
        {
            http_POST_x aEthe_http_POST_x;
            int i;

            int st = stepModes[c];
            if (st == 0)
            {
                Stop_Thrd(c);

                string buf = CamNF302Ext.get_camid_display(c);

                if (start_http_POST_camid_display(c, buf) < 0)
                {
                    return 0;
                }

                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/camid_display?" + buf);

                ChangeModeNo(c, 12, 1);

                // The first attempt gets a fixed deadline of 18, not one derived from timeout.
                timeout_timer[c] = 18;
            }
            else if (st == 1)
            {
                aEthe_http_POST_x = tEthe_http_POST_x[c];

                i = aEthe_http_POST_x.CheckExe();

                if (i == 0)
                {                                          // CSCI_EVT_BUSY  通信中
                    // While busy, any CheckEnd other than 9000 reloads timeout_timer to 2. So the
                    // deadline that applies at 9000 is the last one loaded: 18 if 9000 is seen
                    // from the start, otherwise 2. A timeout at 9000 retries after a wait of 8.
                    if (aEthe_http_POST_x.CheckEnd() == 9000)
                    {
                        if (timeout_timer[c] == 0)
                        {
                            // This method never clears retry[c], so the attempts left depend on
                            // its value on entry. Starting from 0, failures raise it up to 11 and
                            // the next failure ends the task, which allows eleven retries after
                            // the first try.
                            if (retry[c] > 10)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/camid_display ① エラー");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7012, 5003);
                                Stop_Thrd(c);
                                ChangeModeNo(c, -1, 0);
                            }
                            else
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/camid_display ② エラー retry " + retry[c]);
                                retry[c]++;
                                timeout_timer[c] = 8;
                                Stop_Thrd(c);
                                ChangeModeNo(c, 12, 2);
                            }
                        }
                    }
                    else
                    {
                        timeout_timer[c] = 2;
                    }
                }
                else if (i == 1)
                {                                     // CSCI_EVT_DONE  正常受信終了

                    string buf = aEthe_http_POST_x.ssAckData().ToString(); // 受信データ
                    Stop_Thrd(c);
                    ChangeModeNo(c, 13, 0);                                 // FTPアッブロードタスク起動
                }
                else if (i == 23)
                {                               // プロトコルからのタイムアウトエラー
                    timer_pause[c] = true;
                }
                else
                {
                    // A 403 state ends the task without retrying and without a log line.
                    if (aEthe_http_POST_x.CheckHttpState() == 403)
                    {          // ユーザー名・パスワードエラー
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7012, aEthe_http_POST_x.CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, -1, 0);

                        return 0;
                    }

                    if (retry[c] > 10)
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > エラー NF30x_u_cgi_camid_display ③");
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7012, tEthe_http_POST_x[c].CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, -1, 0);                                 // 自分自身は、終了（エラー）させる

                        return 0;
                    }

                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/camid_display ③ エラー retry " + retry[c]);
                    retry[c]++;
                    // Other errors wait 2 before retrying, which is shorter than the 8 used after
                    // a busy timeout.
                    timeout_timer[c] = 2;
                    Stop_Thrd(c);
                    ChangeModeNo(c, 12, 2);
                }
            }
            else if (st == 2)                                               // リトライ待ち
            {
                // Going back to step 0 calls get_camid_display again and sends a new POST.
                if (timeout_timer[c] == 0)
                {
                    ChangeModeNo(c, 12, 0);                                 // CGI2リトライ
                }
            }

            return 0;
        }

        /// <summary>
        /// Prepares the upload file with set_FTP_file_302, sends it by FTP (logged as
        /// nf302setup.dat) and, after a wait of 28, moves to mode 14 step 0. A busy timeout and any
        /// other error both record code 7001 and move to mode 8 step 0 instead.
        /// </summary>
        int NF30x_u_FTP_upload(int c, int timeout)
        {
            int i;
            int st = stepModes[c];
            if (st == 0)
            {
                Stop_Thrd(c);

                // set_FTP_file_302 runs before start_ftp_Up on every start, including one repeated
                // after a failed start.
                set_FTP_file_302(c);

                if (start_ftp_Up(c) < 0)
                {
                    return 0;
                }

                SaCamStdafx2.ssFileWrite(c, mode[c] + ". > FTP PUT \"nf302setup.dat\"");

                ChangeModeNo(c, 13, 1);

                // This deadline covers the whole transfer; unlike the cam_evr1 POST, progress does
                // not reload it.
                timeout_timer[c] = (timeout << 1);
            }
            else if (st == 1)
            {
                i = tEthe_ftp_Up_Down[c].CheckExe();

                if (i == 0)
                {                                          // CSCI_EVT_BUSY  通信中
                    if (timeout_timer[c] == 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ". > FTP PUT \"nf302setup.dat\" ① エラー " + 0);
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7001, 5003);
                        Stop_Thrd(c);
                        ChangeModeNo(c, 8, 0);
                    }
                }
                else if (i == 1)
                {                                     // CSCI_EVT_DONE  正常受信終了
                    Stop_Thrd(c);
                    ChangeModeNo(c, 13, 2);                                 // FTPにおまち
                    timeout_timer[c] = 28;
                }
                else if (i == 23)
                {                               // プロトコルからのタイムアウトエラー
                    timer_pause[c] = true;
                }
                else
                {                                                     // エラー
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > FTP PUT \"nf302setup.dat\" ② エラー " + i);
                    // The error detail comes from CheckStatusCode, the FTP worker's status, rather
                    // than an HTTP state.
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7001, tEthe_ftp_Up_Down[c].CheckStatusCode());
                    Stop_Thrd(c);
                    ChangeModeNo(c, 8, 0);                                 // NF30xカメラの動作モード確認(cam_status)に移行
                }
            }
            else if (st == 2)                                                   // FTP完了まち
            {
                // The wait of 28 after a finished transfer must run out before mode 14 is entered.
                if (timeout_timer[c] == 0)
                {
                    ChangeModeNo(c, 14, 0);                                 // nf200 再起動要求
                }
            }
            return 0;
        }
    }
}
