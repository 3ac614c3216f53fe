/*
 * Runs camera slot c through a chain of HTTP and FTP exchanges, one method per mode: mode 3 reads
 * getinfo, 4 reads the network setup page, 5 posts set_server with ftpserver=1, 6 fetches
 * system.cfg by FTP, 7 loops cam_evr queries and 8 posts set_server with the slot's saved
 * ftpserver value. Each method is a small state machine driven by stepModes[c]. Step 0 starts a
 * request and moves to step 1, step 1 polls the worker's CheckExe status on each call, and step 2,
 * where present, waits on retry_tim[c] before resending. A finished step calls ChangeModeNo to
 * pick the next mode or mode -1, and a failure stores a MakeDllRetCode value in
 * SaCamStdafx2.ether_cam[c].error. Per-slot state lives in arrays indexed by c, while st_mode and
 * xUpDnMode are shared by all slots and choose between the mode 6/8 path and mode 11; every method
 * returns 0 on every path, so callers see progress only through this shared state.
 */
using System;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    public partial class UpDownLoadExe : IDisposable {

        /// <summary>
        // CAMステータスＮＴ３＊５＊；getinfo読込処理
        /// </summary>
        private int NT3x4_d_cgi_getinfo_read(int c, int timeout) {
            string sAck;
            int i;
            int iMac;
            int iPos;

            http_GET_xx pHttpGet;
            int iStatus;

            // Reads the camera's getinfo reply and checks its version, its name line and its MAC.
            // On success it moves to mode 4; otherwise an error ends the run with mode -1, and
            // every error code here has 7002 as its first part. The timeout budget is set only
            // while retry[c] is 0, so soft-timeout retries share one overall limit instead of each
            // getting a fresh one.
            switch (stepModes[c]) {
                // HTTP GET /cgi-bin/getinfo?FILE=1 送信
                case 0:
                    // Stop_Thrd(c) is called before each new request is started, just as it is
                    // after every final result in step 1.
                    Stop_Thrd(c);

                    // If the request cannot be started, the method returns with the step still at
                    // 0, so the next call tries the start again.
                    if (start_DownloadCAMINF(c) < 0) {
                        return(0);
                    }

                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1");
                    // The mode number stays 3, the same mode this method's retry path uses, and
                    // the step moves to 1, the receive-wait case below.
                    ChangeModeNo(c, 3, 1);

                    // Example: with timeout 300 on a first attempt, timeout_timer[c] becomes 600
                    // (timeout << 1); on a retry retry[c] is nonzero, so the remaining count is
                    // kept.
                    if (retry[c] == 0) {
                        timeout_timer[c] = timeout << 1;
                    }
                    // rx_timer[c] restarts at 0 on every send; step 1 compares it with 606 for a
                    // soft timeout, separately from the overall timeout_timer[c].
                    rx_timer[c] = 0;

                    //＝＝＝ 初回受信確認用 ＝＝＝
                    if (tEthe_http_GET_xx[c].CheckExe() != 23) {
                        // start_1st[c] is set on any status other than 23, both right after
                        // sending and again on each poll in step 1.
                        start_1st[c] = true;
                    }
                    return(0);

                // HTTP GET /cgi-bin/getinfo?FILE=1 受信完了待ち
                case 1:
                    //＝＝＝ 初回受信確認用 ＝＝＝
                    if (tEthe_http_GET_xx[c].CheckExe() != 23) {
                        start_1st[c] = true;
                    }

                    // HTTP受信クラス
                    pHttpGet = tEthe_http_GET_xx[c];

                    // A status of 0 keeps waiting and 1 means the reply is complete. 23 only
                    // pauses, and 7 or any other value ends the run with an error.
                    iStatus = pHttpGet.CheckExe();
                    switch (iStatus) {
                        // 受信未完
                        case 0:
                            // Before rx_timer[c] reaches 606 nothing happens. After that, a zero
                            // timeout_timer[c] is a hard failure (7002, 5003), while any time left
                            // causes a resend through step 2.
                            if (rx_timer[c] >= 606) {

                                // Ack受信エラー
                                if (timeout_timer[c] == 0) {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1  NT3x4 エラー NT3x4_d_cgi_getinfo_read ①");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5003);	// (7002)5003
                                    Stop_Thrd(c);

                                    ChangeModeNo(c, -1, 0);
                                    return(0);
                                }
                                // Ack受信ソフトタイムアウト、リトライ実施
                                else {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1 ソフトタイムアウトエラー時の再送");
                                    retry[c]++;
                                    Stop_Thrd(c);
                                    // Step 2 with retry_tim[c] at 0 resends on the very next call;
                                    // retry[c] was already raised, so step 0 keeps the current
                                    // timeout_timer[c].
                                    ChangeModeNo(c, 3, 2);
                                    retry_tim[c] = 0;
                                    return(0);
                                }
                            }

                            break;

                        // <<受信完了>>
                        case 1:
                            sAck = String.Copy(pHttpGet.ssAckData());

                            // A get_CAM_ETHE_VER result of 1 fails with 5010 and 2 fails with
                            // 5009, while any other value continues. versionChecked[c] and
                            // sSaveFileName[c] are set before that check, so they hold values even
                            // when the run then ends with an error.
                            iMac = SaCamStdafx2.get_CAM_ETHE_VER(c, sAck, SaCamStdafx2.get_ModelNo(c));
                            versionChecked[c] = true;

                            sSaveFileName[c] = this.SetInfoFileNameNT304(c, sAck);

                            Stop_Thrd(c);

                            switch (iMac) {
                                case 1:
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5010);// (7002)5010
                                    ChangeModeNo(c, -1, 0);
                                    return(0);
                                case 2:
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5009);// (7002)5009
                                    ChangeModeNo(c, -1, 0);
                                    return(0);
                                default:
                                    break;
                            }

                            // The name runs from just after "NAME=" (5 characters) to the next
                            // Environment.NewLine. Example: for "NAME=AB" with a newline starting
                            // at index 7, i becomes 5, iPos 7, and "AB" is copied. A missing tag,
                            // a missing line end or an empty name (i equal to iPos) fails with
                            // 5009.
                            i = sAck.IndexOf("NAME=", 0);
                            if (i >= 0) {
                                i += 5;
                            }
                            // Math.Max keeps the search start at 0 when "NAME=" is missing and i
                            // is -1; the i >= 0 test below then rejects that case.
                            iPos = sAck.IndexOf(Environment.NewLine, Math.Max(i, 0));
                            if ((i >= 0) && (iPos >= 0) && (i < iPos)) {

                                SaCamStdafx2.ssCharCopy(ref SaCamStdafx2.camType[c], sAck.Substring(i, iPos - i), 50);

                                // A reply with no MAC value (null) fails with 5009, the same code
                                // as a bad name line.
                                string sMAC = SaCamStdafx2.get_Item_ss2(sAck, "MAC=");

                                if (sMAC == null) {
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5009);// (7002)5009
                                    ChangeModeNo(c, -1, 0);
                                    return(0);
                                }

                                // 変換して
                                byte[] abMAC = new byte[6];
                                // The six bytes come from fields 1 through 6 of sMAC, using the
                                // separator set " -", and each field is read as hexadecimal.
                                // Convert.ToByte throws FormatException for text that is not hex
                                // and OverflowException above FF, and no try block in this method
                                // catches either.
                                for (i = 0; i < 6; i++) {
                                    abMAC[i] = Convert.ToByte(SaCamStdafx2.get_Item_ss3(sMAC, (i + 1), " -"), 16);
                                }

                                // 格納
                                CamNT304Ext.put_MAC_304(c, abMAC);

                                // The comparison result is kept in verup_before[c]. Every case
                                // below, including default, goes to mode 4 step 0, so the value
                                // matters only to later readers of verup_before[c].
                                verup_before[c] = SaCamStdafx2.cmp_CAM_inf(SaCamStdafx2.now_cam_inf[c], SaCamStdafx2.new_cam_inf[c]);

                                switch (verup_before[c]) {
                                    case 5:
                                        ChangeModeNo(c, 4, 0);
                                        return(0);

                                    case 3:
                                        ChangeModeNo(c, 4, 0);
                                        return(0);

                                    case 0:
                                        ChangeModeNo(c, 4, 0);
                                        return(0);

                                    case 4:
                                        ChangeModeNo(c, 4, 0);
                                        return(0);

                                    default:
                                        break;
                                }
                                ChangeModeNo(c, 4, 0);
                            } else {
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5009);// (7002)5009
                                ChangeModeNo(c, -1, 0);
                            }
                            return(0);

                        case 7:
                            // Status 7 stores the worker's HTTP state as the second code part.
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, pHttpGet.CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                            return(0);

                        // tEthe_http_GET_xx[c].CheckExe() が 受信状態を返してきた
                        case 23:
                            // Status 23 leaves the step and timers unchanged and only sets
                            // timer_pause[c], so polling goes on at the next call.
                            timer_pause[c] = true;
                            return(0);

                        default:
                            // A 403 state and any other unexpected status end the same way, with
                            // the HTTP state as the error code; they differ only in the log line.
                            if (pHttpGet.CheckHttpState() == 403) {
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, pHttpGet.CheckHttpState());
                                Stop_Thrd(c);
                                ChangeModeNo(c, -1, 0);
                                return(0);
                            }

                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1  NT3x4 エラー NT3x4_d_cgi_getinfo_read ②");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, tEthe_http_GET_xx[c].CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                            return(0);
                    }
                    return(0);

                // リトライ
                case 2:
                    // Step 2 waits until retry_tim[c] reads 0 and then returns to step 0, which
                    // sends the same request again.
                    if (retry_tim[c] == 0) {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1  NT3x4_d_cgi_getinfo_read() の 再送");
                        ChangeModeNo(c, 3, 0);
                    }
                    return(0);
            }

            return(0);
        }

        /// <summary>
        // CAMステータスＮＴ３＊５＊；network内：get処理
        /// </summary>
        private int NT3x4_d_GET_setup_network(int c, int timeout) {
            int iStatus;
            http_GET_xx pHttpGet;

            // Fetches the network setup page, hands the reply to get_rx_network and, on success,
            // moves to mode 5. There is no retry step, so timeout_timer[c] is reset on every send.
            // Any failure ends with mode -1, with 7003 as the first code part.
            switch (stepModes[c]) {
                // HTTP GET /admin/setup_network.html 送信
                case 0:
                    Stop_Thrd(c);

                    if (start_setup_network(c) < 0) {
                        return(0);
                    }

                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html");
                    ChangeModeNo(c, 4, 1);

                    timeout_timer[c] = timeout << 1;
                    return(0);

                // HTTP GET /admin/setup_network.html 受信完了待ち
                case 1:

                    // HTTP受信クラス
                    pHttpGet = tEthe_http_GET_xx[c];

                    iStatus = pHttpGet.CheckExe();
                    switch (iStatus) {
                        // 受信未完
                        case 0:
                            // There is no rx_timer soft window here: the request fails with 5003
                            // as soon as timeout_timer[c] reads 0 while the reply is still
                            // incomplete.
                            if (timeout_timer[c] == 0) {
                                // ACK受信エラー
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html  NT3x4 エラー NT3x4_d_GET_setup_network ①");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003, 5003);	// (7003)5003
                                Stop_Thrd(c);
                                ChangeModeNo(c, -1, 0);
                                return(0);
                            }
                            break;

                        case 1:
                            {
                                string sAck = String.Copy(pHttpGet.ssAckData());
                                // A get_rx_network result of 0 is treated as an unreadable page
                                // and fails with 5009.
                                if (get_rx_network(sAck, c) == 0) {
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003, 5009);	// (7003)5009
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, -1, 0);
                                    return(0);
                                }

                                if (st_mode != 0) {
                                    // The link speed is stored only when st_mode is nonzero.
                                    // Text in giSpeed[c] that is not an unsigned number stores 0,
                                    // and a value above int.MaxValue turns negative in the int
                                    // cast.
                                    uint speed;
                                    // Example: giSpeed[c] of "1000" stores 1000, while
                                    // "4294967295" parses but becomes -1 after the cast.
                                    UInt32.TryParse(giSpeed[c], out speed);
                                    CamNT304Ext.put_giSpeed_304(c, (int)speed);
                                }

                                Stop_Thrd(c);
                                // Mode 5 is the first set_server post, which switches the camera's
                                // ftpserver setting to 1.
                                ChangeModeNo(c, 5, 0);
                                return(0);
                            }

                        case 7:
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html  NT3x4 エラー NT3x4_d_GET_setup_network ③");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003, tEthe_http_GET_xx[c].CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                            return(0);

                        // tEthe_http_GET_xx[c].CheckExe() が 受信状態を返してきた
                        case 23:
                            timer_pause[c] = true;
                            return(0);

                        default:
                            // 401エラー（認証系)
                            if (pHttpGet.CheckHttpState() == 401) {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html  NT3x4 エラー Unauthorized");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003, tEthe_http_GET_xx[c].CheckHttpState());
                                Stop_Thrd(c);
                                ChangeModeNo(c, -1, 0);
                                return(0);
                            }

                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html  NT3x4 エラー NT3x4_d_GET_setup_network ④");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003, tEthe_http_GET_xx[c].CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                            return(0);
                    }
                    return(0);
            }

            return(0);
        }

        /// <summary>
        // CAMステータスＮＴ３＊５＊；cgi_set_server処理
        /// </summary>
        private int NT3x4_d_cgi_set_server1(int c, int timeout) {
            int iStatus;
            http_POST_x pHttpPost;
            string sCmd;
                
            // Posts ftpserver=1 to set_server and, on success, goes to mode 6 for the FTP fetch.
            // The exception is st_mode nonzero with xUpDnMode 1, which loads upload data and goes
            // to mode 11 instead. Failures use 7005 as the first code part and end with mode -1.
            switch (stepModes[c]) {
                // HTTP POST /cgi-bin/set_server 送信
                case 0:
                    Stop_Thrd(c);

                    sCmd = "ftpserver=1";
                    if (start_http_POST_set_server(c, sCmd) < 0) {
                        return(0);
                    }

                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server?" + sCmd);
                    ChangeModeNo(c, 5, 1);

                    timeout_timer[c] = timeout << 1;
                    return(0);

                // HTTP POST /cgi-bin/set_server 受信完了待ち
                case 1:
                    
                    pHttpPost = tEthe_http_POST_x[c];

                    iStatus = pHttpPost.CheckExe();
                    switch (iStatus) {
                        // 受信未完
                        case 0:
                            // The timeout is tested only while CheckEnd() returns 9000. For any
                            // other CheckEnd value, timeout_timer[c] is reloaded with timeout << 1
                            // on every poll, so the limit covers only the time spent with
                            // CheckEnd() at 9000.
                            if (pHttpPost.CheckEnd() == 9000) {
                                if (timeout_timer[c] == 0) {
                                    // ACK受信エラー
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server  NT3x4 エラー NT3x4_d_cgi_set_server1 ①");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7005, 5003);	// (7005)5003
                                    Stop_Thrd(c);

                                    ChangeModeNo(c, -1, 0);
                                    return(0);
                                }
                            }
                            else {
                                timeout_timer[c] = timeout << 1;
                            }
                            break;

                        case 1:
                            Stop_Thrd(c);

                            // With st_mode 0 the run goes to mode 6. With st_mode nonzero and
                            // xUpDnMode 1, load_upload_data_SEPA_NT304 must succeed to reach mode
                            // 11, or the run ends with 5007 and mode -1. With st_mode nonzero and
                            // any other xUpDnMode, the run also goes to mode 6.
                            if (st_mode == 0) {
                                ChangeModeNo(c, 6, 0);
                                return(0);
                            }
                            else {
                                if (xUpDnMode == 1) {
                                    if (load_upload_data_SEPA_NT304(c) < 0) {
                                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7005, 5007);	//  7005 5007
                                        ChangeModeNo(c, -1, 0);
                                        return(0);
                                    }
                                    ChangeModeNo(c, 11, 0);
                                }
                                else {
                                    ChangeModeNo(c, 6, 0);
                                }
                                return(0);
                            }

                        // tEthe_http_POST_x[c].CheckExe() が 受信状態を返してきた
                        case 23:
                            timer_pause[c] = true;
                            return(0);

                        // There is no case 7 here, so status 7 lands in this default with any
                        // other unexpected value.
                        default:
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server  NT3x4 エラー NT3x4_d_cgi_set_server1 ③");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7005, tEthe_http_POST_x[c].CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                            return(0);
                    }
                    return(0);
            }

            return(0);
        }

        /// <summary>
        // CAMステータスＮＴ３＊５＊；network内：FTP(Download)
        /// </summary>
        private int NT3x4_d_FTP_download(int c, int timeout) {
            int iStatus;
            ftp_Up_Down pFtpDown;

            // Fetches system.cfg over FTP with a timeout that progress keeps pushing back.
            // Failures here go to mode 8, not -1, so the second set_server post still runs after a
            // failed transfer. Error codes use 7000 as the first part.
            switch (stepModes[c]) {
                // FTP GET system.cfg 送信
                case 0:
                    Stop_Thrd(c);
                    if (start_ftp_Down_NT304(c) < 0) {
                        return(0);
                    }
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"system.cfg\"");

                    ChangeModeNo(c, 6, 1);

                    timeout_timer[c] = timeout << 1;
                    // nt304Count[c] starts at 0, so the first nonzero get_nt304_ct() value seen
                    // while polling reloads the timer.
                    nt304Count[c] = 0;
                    return(0);

                // FTP GET system.cfg 受信完了待ち
                case 1:
                    pFtpDown = tEthe_ftp_Up_Down[c];

                    iStatus = pFtpDown.CheckExe();

                    switch (iStatus) {
                        // 受信未完
                        case 0:
                            // With no progress left on the timer, the failure is recorded as 5003
                            // and the run continues at mode 8.
                            if (timeout_timer[c] == 0) {
                                // ☆ バイナリーデータの受信エラー
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"system.cfg\" ① エラー " + iStatus);
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, 5003);	// (7000)5003
                                Stop_Thrd(c);

                                ChangeModeNo(c, 8, 0);
                                return(0);
                            }
                        
                            // Whenever get_nt304_ct() differs from the stored value, the new value
                            // is kept and timeout_timer[c] is reset to a fixed 200 instead of
                            // timeout << 1. A count that keeps changing therefore keeps moving the
                            // limit out, while a stalled one fails once the timer reads 0.
                            if (nt304Count[c] != pFtpDown.get_nt304_ct()) {
                                nt304Count[c] = pFtpDown.get_nt304_ct();
                                timeout_timer[c] = 200;
                            }
                            break;

                        case 1:
                            Stop_Thrd(c);
							// retry[c] is cleared here, so the cam_evr step 0, which sets its
							// timeout only while retry[c] is 0, starts with a fresh limit.
							retry[c] = 0;

                            // With st_mode 0, xUpDnMode 1 leads to mode 8 and any other value ends
                            // at mode -1 without the second set_server post. With st_mode nonzero,
                            // load_upload_data_SEPA must succeed to reach mode 11, or the run ends
                            // with 5007 and mode -1.
                            if (st_mode == 0) {
                                if (xUpDnMode == 1) {
                                    ChangeModeNo(c, 8, 0);
                                }
                                else {
                                    ChangeModeNo(c, -1, 0);
                                }
                            }
                            else {
                                if (load_upload_data_SEPA(c) < 0) {
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, 5007);	// (7000)5007
                                    ChangeModeNo(c, -1, 0);
                                    return(0);
                                }
                                ChangeModeNo(c, 11, 0);
                            }
                            return(0);

                        // Status 3 and any other value both take the error code from
                        // CheckStatusCode() rather than from an HTTP state, and both continue at
                        // mode 8.
                        case 3:
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"system.cfg\" ② エラー " + iStatus);
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, tEthe_ftp_Up_Down[c].CheckStatusCode());
                            Stop_Thrd(c);

                            ChangeModeNo(c, 8, 0);
                            return(0);

                        // tEthe_ftp_Up_Down[c].CheckExe() が 受信状態を返してきた
                        case 23:
                            // Status 23 only sets timer_pause[c]; the step stays at 1 and is
                            // polled again next call.
                            timer_pause[c] = true;
                            return(0);

                        // その他（あり得ない筈）
                        default:
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"system.cfg\" ③ エラー " + iStatus);
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, tEthe_ftp_Up_Down[c].CheckStatusCode());
                            Stop_Thrd(c);

                            ChangeModeNo(c, 8, 0);
                            return(0);
                    }
                    return(0);
            }

            return(0);
        }

        /// <summary>
        // CAMステータスＮＴ３＊５＊；cam_evr処理
        /// </summary>
        private int NT3x4_d_GET_cgi_cam_evr(int c, int timeout) {
            int i;
            string sAck;
            int ic;

            http_GET_xx pHttpGet;

            // Sends a chain of cam_evr queries, one per pass through steps 0 and 1, taking each
            // command from Ns202Config.CAM_EVR_CMD at index camEvrNumbers[c]. After a reply it
            // takes the text after the third class="CssTdLJ"> marker and looks up the next index
            // in Ns202Config.CAM_EVR_TBL. A negative next index ends the chain. Failures use 7004
            // as the first code part and continue at mode 8.
            switch (stepModes[c]) {
                // HTTP GET /cgi-bin/cam_evr?... 送信
                case 0:
                    Stop_Thrd(c);

                    // camEvrNumbers[c] must be a valid index into CAM_EVR_CMD; otherwise this
                    // array access throws IndexOutOfRangeException.
                    string sCmd = Ns202Config.CAM_EVR_CMD[camEvrNumbers[c]];
                    if (start_Download_cgi(c, sCmd) < 0) {
                        return(0);
                    }
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET " + sCmd);
                    ChangeModeNo(c, 7, 1);

                    // As in getinfo, timeout_timer[c] is set only when retry[c] is 0. A successful
                    // reply clears retry[c], so each new query in the chain gets its own limit,
                    // while retries of one query share it.
                    if (retry[c] == 0) {
                        timeout_timer[c] = timeout << 1;
                    }
                    rx_timer[c] = 0;

                    return(0);

                // HTTP GET /cgi-bin/cam_evr?... 受信完了待ち
                case 1:

                    // HTTP受信クラス
                    pHttpGet = tEthe_http_GET_xx[c];

                    int iStatus;
                    iStatus = pHttpGet.CheckExe();
                    switch (iStatus) {
                        // 受信未完
                        case 0:
                            // The soft timeout works as in getinfo: at rx_timer[c] 606 a zero
                            // timeout_timer[c] fails with 5003 and mode 8, and otherwise the query
                            // is resent through step 2 with retry_tim[c] at 0, which means at
                            // once.
                            if (rx_timer[c] >= 606) {
                                // Ack受信ソフトタイムアウト
                                if (timeout_timer[c] == 0) {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ① エラー " + iStatus);
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5003);	// (7004)5003
                                    Stop_Thrd(c);

                                    ChangeModeNo(c, 8, 0);
                                    return(0);
                                }

                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ② エラー " + iStatus);
                                retry[c]++;
                                Stop_Thrd(c);
                                ChangeModeNo(c, 7, 2);
                                retry_tim[c] = 0;
                                return(0);
                            }
                            break;

                        // <<受信完了>>
                        case 1:
                            sAck = String.Copy(pHttpGet.ssAckData());
                            // Each parse failure below follows the same rule. A zero
                            // timeout_timer[c] fails with 5003 and mode 8. Otherwise the query is
                            // resent through step 2 with retry_tim[c] set to 2, so the resend
                            // waits until retry_tim[c] reads 0 again instead of going out on the
                            // next call.
                            i = sAck.IndexOf("class=\"CssTdLJ\">", 0);

                            // 項目が見えなかった場合
                            if (i < 0) {
                                if (timeout_timer[c] == 0) {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ③ エラー ");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5003);	// (7004)5003
                                    Stop_Thrd(c);

                                    ChangeModeNo(c, 8, 0);
                                    return(0);
                                }

                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ④ エラー ");
                                retry[c]++;
                                Stop_Thrd(c);
                                ChangeModeNo(c, 7, 2);
                                retry_tim[c] = 2;
                                return(0);
                            }

                            // Searching from i + 1 finds the next marker after the one at i.
                            // Example: with markers at 10, 40 and 70, i ends at 70 after the
                            // second search below.
                            i = sAck.IndexOf("class=\"CssTdLJ\">", i + 1);

                            // 項目が見えなかった場合
                            if (i < 0) {
                                if (timeout_timer[c] == 0) {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑤ エラー ");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5003);	// (7004)5003
                                    Stop_Thrd(c);

                                    ChangeModeNo(c, 8, 0);
                                    return(0);
                                }

                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑥ エラー ");
                                retry[c]++;
                                Stop_Thrd(c);
                                ChangeModeNo(c, 7, 2);
                                retry_tim[c] = 2;
                                return(0);
                            }

                            i = sAck.IndexOf("class=\"CssTdLJ\">", i + 1);

                            // 項目が見えなかった場合
                            if (i < 0 || sAck.IndexOf("<", i + 16) < 0) {
                                if (timeout_timer[c] == 0) {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑦ エラー ");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5003);	// (7004)5003
                                    Stop_Thrd(c);

                                    ChangeModeNo(c, 8, 0);
                                    return(0);
                                }

                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑧ エラー ");
                                retry[c]++;
                                Stop_Thrd(c);
                                ChangeModeNo(c, 7, 2);
                                retry_tim[c] = 2;
                                return(0);
                            }

                            // 項目の値を取り出す
                            i += 16;
                            // The marker class="CssTdLJ"> is 16 characters long, so i now points
                            // at the value, which runs to the next '<'. A reply with no '<' after
                            // the third marker was already handled above as a bad reply.
                            ic = sAck.IndexOf("<", i) - i;
                            sAck = sAck.Substring(i, ic);

                            Stop_Thrd(c);

                            // The value is logged only when the table gives a next index of 0 or
                            // more; that index is sent next, with retry[c] back at 0. Example: if
                            // the current index maps to 2, query 2 follows, and a negative entry
                            // ends the chain without logging the last value.
                            camEvrNumbers[c] = Ns202Config.CAM_EVR_TBL[camEvrNumbers[c]];
                            if (camEvrNumbers[c] >= 0) {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > " + sAck);
                                retry[c] = 0;
                                ChangeModeNo(c, 7, 0);
                                return(0);
                            }
                        
                            // The chain end branches as in the FTP step. st_mode 0 with xUpDnMode
                            // 1 goes to mode 8, and st_mode 0 otherwise goes to mode -1. st_mode
                            // nonzero loads upload data and goes to mode 11, or fails with 5007
                            // and mode -1.
                            if (st_mode == 0) {
                                if (xUpDnMode == 1) {
                                    ChangeModeNo(c, 8, 0);
                                    return(0);
                                }
                                else {
                                    ChangeModeNo(c, -1, 0);
                                    return(0);
                                }
                            }
                            else {
                                if (load_upload_data_SEPA(c) < 0) {
                                    // No Stop_Thrd call is needed on this path, because it already
                                    // ran before the table lookup.
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5007);	// (7004)5007
                                    ChangeModeNo(c, -1, 0);
                                    return(0);
                                }
                                ChangeModeNo(c, 11, 0);
                                return(0);
                            }

                        // Status 7 and the default case end the same way, with the HTTP state as
                        // the code and mode 8 next; only the log text differs.
                        case 7:
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑨ エラー " + iStatus);
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, tEthe_http_GET_xx[c].CheckHttpState());
                            Stop_Thrd(c);

                            ChangeModeNo(c, 8, 0);
                            return(0);

                        // tEthe_http_GET_xx[c].CheckExe() が 受信状態を返してきた
                        case 23:
                            timer_pause[c] = true;
                            return(0);

                        // その他（RST　等）
                        default:
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑩ エラー " + iStatus);
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, tEthe_http_GET_xx[c].CheckHttpState());
                            Stop_Thrd(c);

                            ChangeModeNo(c, 8, 0);
                            return(0);
                    }
                    return(0);

                // リトライ
                case 2:
                    // With retry_tim[c] set to 2 by a parse failure, the step stays here across
                    // calls; with 0 from a soft timeout, the query is resent at once.
                    if (retry_tim[c] == 0) {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑪ エラー ");

                        // HTTP GET /cgi-bin/cam_evr?... を再送
                        ChangeModeNo(c, 7, 0);
                        return(0);
                    }
                    break;
            }

            return(0);
        }


        /// <summary>
        // CAMステータスＮＴ３＊５＊；cgi_set_server処理
        /// </summary>
        private int NT3x4_d_cgi_set_server2(int c, int timeout) {
            int iStatus;
            http_POST_x pHttpPost;
            string sCmd;

            // Posts ftpserver with the slot's iFtpServer[c] value and then ends the run with mode
            // -1, whether the post succeeds or fails. Errors use 7006 as the first code part.
            switch (stepModes[c]) {
                // HTTP POST /cgi-bin/set_server?... 送信
                case 0:
                    Stop_Thrd(c);

                    // Example: an iFtpServer[c] of 0 gives the body text "ftpserver=0".
                    sCmd = String.Concat("ftpserver=", iFtpServer[c]);
                    if (start_http_POST_set_server(c, sCmd) < 0) {
                        return(0);
                    }

                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server?" + sCmd);
                    ChangeModeNo(c, 8, 1);

                    timeout_timer[c] = timeout << 1;
                    return(0);

                // HTTP POST /cgi-bin/set_server?... 受信完了待ち
                case 1:
                    
                    pHttpPost = tEthe_http_POST_x[c];

                    iStatus = pHttpPost.CheckExe();
                    switch (iStatus) {
                        // ACK未受信
                        case 0:
                            // The timeout applies only while CheckEnd() returns 9000, as in the
                            // first set_server post; any other CheckEnd value reloads
                            // timeout_timer[c].
                            if (pHttpPost.CheckEnd() == 9000) {
                                if (timeout_timer[c] == 0) {
                                    // ACK受信エラー
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server  NT3x4 エラー NT3x4_d_cgi_set_server2 ①");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7006, 5003);	// (7006)5003
                                    Stop_Thrd(c);

                                    ChangeModeNo(c, -1, 0);
                                    return(0);
                                }
                            }
                            else {
                                timeout_timer[c] = timeout << 1;
                            }
                            break;

                        case 1:
                            Stop_Thrd(c);
                            // Success ends the run with mode -1 and sets no error code.
                            ChangeModeNo(c, -1, 0);
                            return(0);

                        // tEthe_http_POST_x[c].CheckExe() が 受信状態を返してきた
                        case 23:
                            timer_pause[c] = true;
                            return(0);

                        default:
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server  NT3x4 エラー NT3x4_d_cgi_set_server2 ③");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7006, tEthe_http_POST_x[c].CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                            return(0);
                    }
                    return(0);
            }

            return(0);
        }

        /// <summary>
        /// Returns 0 for every c and timeout, and reads or changes no state.
        /// </summary>
        public static int NT3x4_u_start_ready(int c, int timeout) {
            return(0);
        }
    }
}
