/*
 * Runs five per-camera stages of a batch download from an NP50x camera: getinfo GET (mode 3),
 * setup_network GET (mode 4), set_server POST (mode 5), FTP get of the setup file (mode 6) and
 * setdata GET (mode 7), which hands off to mode 8. Every handler is called repeatedly with a
 * camera index c and branches on stepModes[c]. Stage 0 stops the child thread, starts one request,
 * logs it and arms timeout_timer[c]. Stage 1 polls that request's CheckExe code until it finishes,
 * then moves on with ChangeModeNo. Per-camera arrays such as timeout_timer, retry, versionChecked
 * and giSpeed carry state between calls. Each handler returns 0; the outcome is the new mode and
 * the code left in SaCamStdafx2.ether_cam[c].error.
 */
using System;
using System.Diagnostics;
using System.IO;			// File, Stream, TextReader/Writer

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    using Lorvolin.Bus.AdminConsole.AcDocument;
    using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

    // 一括のアップ・ダウン
    public partial class UpDownLoadExe : IDisposable
    {
        /// <summary>
        /// Mode 3 fetches /cgi-bin/getinfo?FILE=1, parses version, model name and MAC, then moves
        /// to mode 4. A stage-1 read that stalls long enough goes to stage 2, which sends the flow
        /// back to stage 0 for another attempt. Every failure records a 7002-group error and sets
        /// mode -1.
        /// </summary>
        private int NP50x_d_cgi_getinfo_read(int c, int timeout) // mode == 3
        {
            string cAckData;
            int siTop, siEnd;
            // The stage is the same per-camera step value that ChangeModeNo's third argument sets
            // and that mode 6 assigns directly before its jump to mode 18.
            int stage = stepModes[c];

            http_GET_xx tEthe_http_x;

            switch (stage)
            {
                case 0:
                    Stop_Thrd(c); // 子スレッド停止
                    // A negative start result returns without changing the stage, so the next call
                    // runs stage 0 again.
                    if (start_DownloadCAMINF(c) < 0) return 0;
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1");
                    ChangeModeNo(c, 3, 1); //モード3 Response受信中
                    // Only the first attempt arms the timer, at double the given value (timeout 30
                    // gives 60). On a retry, retry[c] is non-zero, so timeout_timer[c] keeps its
                    // current value and all attempts share one timeout budget.
                    if (retry[c] == 0)
                    {
                        timeout_timer[c] = timeout * 2; // 最初の送信のみ2倍タイム
                    }
                    // rx_timer[c] starts from 0 for each attempt; stage 1 considers a retry only
                    // once it reaches 606.
                    rx_timer[c] = 0;

                    //必ず２回以上データ受信の処理に入る为、初回STSチェックさせない。
                    if (tEthe_http_GET_xx[c].CheckExe() != 23)
                    {
                        start_1st[c] = true;
                    }
                    return 0;

                case 1: // 受信状態チェック
                    //必ず２回以上データ受信の処理に入る为、初回STSチェックさせない
                    if (tEthe_http_GET_xx[c].CheckExe() != 23)
                    {
                        start_1st[c] = true;
                    }
                    tEthe_http_x = tEthe_http_GET_xx[c];
                    // As this file handles them, CheckExe returns 0 while waiting, 1 when the
                    // response is complete, 7 for an HTTP error, 23 for a pause, and anything else
                    // for a failure.
                    switch (tEthe_http_x.CheckExe())
                    {
                        case 0: //未実行
                            // Until rx_timer[c] reaches 606 a waiting request is simply polled
                            // again. After that, a zero timeout_timer[c] ends the run with 5003.
                            // Any other value raises retry[c], stops the thread and moves to stage
                            // 2 with retry_tim[c] cleared.
                            if (rx_timer[c] >= 606)
                            {
                                if (timeout_timer[c] == 0)
                                { // 受信リードタイムアウト
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1  NP50x エラー NP50x_d_cgi_getinfo_read ①");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5003);
                                    Stop_Thrd(c);	// 子スレッド停止
                                    ChangeModeNo(c, -1, 0);
                                    return 0;
                                }
                                retry[c]++; // リトライ回数カウンタアップ
                                Stop_Thrd(c);	// 子スレッド停止
                                ChangeModeNo(c, 3, 2);
                                retry_tim[c] = 0;
                                return 0;
                            }
                            break;
                        case 1:
                            /* 受信完了 */
                            cAckData = string.Copy(tEthe_http_x.ssAckData());

                            // A result of 1 is reported as 5010 and 2 as 5009. Both are checked
                            // only after sSaveFileName[c] is set. Every other value, not just 0,
                            // goes on to the NAME= parsing.
                            int iRetGetVersion = SaCamStdafx2.get_CAM_ETHE_VER(c, cAckData, SaCamStdafx2.get_ModelNo(c));

                            // versionChecked[c] is stored here and read again in mode 6. An
                            // unsupported version stops at once with 5041 only when all five
                            // conditions hold. With a .dat file present, or when st_mode is 0 or
                            // xUpDnMode is not 1, the run carries on.
                            versionChecked[c] = NP50xVersionCheck(c);
                            if ((iRetGetVersion == 0)
                                && (st_mode != 0)
                                && (xUpDnMode == 1)
                                && (!versionChecked[c])
                                && (!CheckDatFile(c)))
                            {
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5041);
                                ChangeModeNo(c, -1, 0);
                                return 0;
                            }

                            // The save file name is derived from the getinfo reply before any of
                            // the version result checks below.
                            sSaveFileName[c] = SetInfoFileName(c, cAckData);

                            Stop_Thrd(c);       // 子スレッド停止
                            if (iRetGetVersion == 1)
                            {
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5010);
                                //モード -1
                                ChangeModeNo(c, -1, 0);
                                return 0;
                            }
                            else if (iRetGetVersion == 2)
                            {
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5009);
                                //モード -1
                                ChangeModeNo(c, -1, 0);
                                return 0;
                            }
                            else
                            {
                                // The model name runs from just after "NAME=" (5 characters) up to
                                // the next CRLF. For a reply starting "NAME=ABC\r\n", siTop is 5,
                                // siEnd is 8 and "ABC" is taken. A missing tag, a missing CRLF or
                                // an empty value all end with 5009.
                                siTop = cAckData.IndexOf("NAME=", 0);
                                if (siTop >= 0) siTop += 5;
                                siEnd = (siTop >= 0) ? cAckData.IndexOf("\r\n", siTop) : -1;
                                if (siTop >= 0 && siEnd >= 0 && siTop < siEnd)
                                {
                                    // The name is copied into camType[c] with a limit of 50.
                                    SaCamStdafx2.ssCharCopy(ref SaCamStdafx2.camType[c], cAckData.Substring(siTop, siEnd - siTop), 50);

                                    // The MAC value is read from the same reply; a null result
                                    // means the tag was not found.
                                    string csTop = SaCamStdafx2.get_Item_ss2(cAckData, "MAC=");
                                    if (csTop == null) //取得できない場合
                                    {
                                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5009);
                                        ChangeModeNo(c, -1, 0);
                                        return 0;
                                    }

                                    //取得できる場合
                                    byte[] uchMacByte3 = new byte[6];
                                    // Octet i is field i+1 of the MAC text, split on space or
                                    // hyphen. Convert.ToByte with base 16 throws on text that is
                                    // not a hex byte from 00 to FF, and this method has no catch
                                    // around it.
                                    for (int i = 0; i < 6; i++)//MACアドレス
                                    {
                                        uchMacByte3[i] = System.Convert.ToByte(SaCamStdafx2.get_Item_ss3(csTop, i + 1, " -"), 16);//HEX -> byte
                                    }
                                    //物理アドレスを格納
                                    CamNP502Ext.put_MAC_502(c, uchMacByte3);

                                    // cmp_CAM_inf compares the camera's current information with
                                    // the new information. Every result listed below, and the
                                    // default, leads to mode 4 stage 0.
                                    verup_before[c] = SaCamStdafx2.cmp_CAM_inf(SaCamStdafx2.now_cam_inf[c], SaCamStdafx2.new_cam_inf[c]);

                                    switch (verup_before[c])
                                    {
                                        case 5:
                                            ChangeModeNo(c, 4, 0); // GET /admin/setup_network.html へ
                                            return 0;
                                        case 3:
                                            ChangeModeNo(c, 4, 0); // GET /admin/setup_network.html へ
                                            return 0;
                                        case 0:
                                            ChangeModeNo(c, 4, 0); // GET /admin/setup_network.html へ
                                            return 0;
                                        case 4:
                                            ChangeModeNo(c, 4, 0); // GET /admin/setup_network.html へ
                                            return 0;
                                        // Unlike the listed cases, the default breaks instead of
                                        // returning. It still reaches the final return 0, so the
                                        // result is the same.
                                        default:
                                            ChangeModeNo(c, 4, 0); // GET /admin/setup_network.html へ
                                            break;
                                    }
                                }
                                else
                                {
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5009);
                                    //モード -1
                                    ChangeModeNo(c, -1, 0);
                                    return 0;
                                }
                            }
                            break;

                        // The HTTP state from the request object becomes the detail part of the
                        // error code.
                        case 7:
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, tEthe_http_x.CheckHttpState());
                            Stop_Thrd(c);	// 子スレッド停止
                            //モード -1
                            ChangeModeNo(c, -1, 0);
                            return 0;

                        // A pause only sets timer_pause[c]; the stage is unchanged, so polling
                        // continues on the next call.
                        case 23:
                            timer_pause[c] = true;
                            break;

                        default:
                            {
                                // A 403 state records the HTTP state and ends at mode -1 without
                                // logging or stopping the thread. Any other state does all three,
                                // then ends the same way.
                                if (tEthe_http_x.CheckHttpState() == 403)
                                {
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, tEthe_http_x.CheckHttpState());
                                    ChangeModeNo(c, -1, 0);
                                    return 0;
                                }
                                else
                                {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1  NP50x エラー NP50x_d_cgi_getinfo_read ②");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, tEthe_http_GET_xx[c].CheckHttpState());
                                    Stop_Thrd(c);	// 子スレッド停止
                                    ChangeModeNo(c, -1, 0);
                                    return 0;
                                }
                            }
                    }
                    break;

                case 2: // リトライ待ち
                    // retry_tim[c] is cleared just before entering this stage, so stage 0 is
                    // normally re-entered on the next call.
                    if (retry_tim[c] == 0)
                    {
                        ChangeModeNo(c, 3, 0);
                        return 0;
                    }
                    break;
                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Mode 4 fetches /admin/setup_network.html, parses it with get_rx_network and goes on to
        /// the set_server POST in mode 5. Unlike mode 3 there is no retry stage. A waiting request
        /// fails only when timeout_timer[c] is 0, and each error uses the 7003 group.
        /// </summary>
        private int NP50x_d_GET_setup_network(int c, int timeout) // mode == 4
        {
            int rt;
            http_GET_xx httpx;
            int stage = stepModes[c];

            switch (stage)
            {
                case 0:
                    Stop_Thrd(c); // 子スレッド停止
                    if (start_setup_network(c) < 0) return 0;
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html");
                    ChangeModeNo(c, 4, 1); //モード4 Response受信中
                    // Unlike mode 3, the timer is armed at double the timeout on every entry to
                    // stage 0.
                    timeout_timer[c] = timeout * 2;
                    return 0;

                case 1:
                    httpx = tEthe_http_GET_xx[c];
                    rt = httpx.CheckExe();
                    switch (rt)
                    {
                        case 0:
                            if (timeout_timer[c] == 0)
                            {   // 受信リードタイムアウト
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html  NP50x エラー NP50x_d_GET_setup_network ①");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003, 5003);
                                Stop_Thrd(c);	// 子スレッド停止
                                ChangeModeNo(c, -1, 0);
                                return 0;
                            }
                            break;
                        case 1:
                            int bRet;
                            string cAckData = string.Copy(httpx.ssAckData());

                            // A zero result from get_rx_network means the page could not be
                            // parsed. It is recorded as 5009, and the speed is not stored.
                            bRet = get_rx_network(cAckData, c);
                            if (bRet == 0)
                            {           // 失敗
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003, 5009);
                                Stop_Thrd(c);	// 子スレッド停止
                                ChangeModeNo(c, -1, 0);
                                return 0;
                            }
                            // The speed value is only stored through CamNP502Ext when st_mode is
                            // non-zero. If giSpeed[c] does not convert to an unsigned value, 0 is
                            // stored.
                            if (st_mode != 0)
                            {
                                uint speed;
                                UInt32.TryParse(giSpeed[c], out speed);
                                CamNP502Ext.put_giSpeed_502(c, (int)speed);
                            }

                            // The thread is stopped only after the speed has been stored, then
                            // mode 5 starts at stage 0.
                            Stop_Thrd(c);       // 子スレッド停止
                            ChangeModeNo(c, 5, 0);  // POST /cgi-bin/set_server へ
                            return 0;
                        case 7:
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html  NP50x エラー NP50x_d_GET_setup_network ③");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003, tEthe_http_GET_xx[c].CheckHttpState());
                            Stop_Thrd(c);	// 子スレッド停止
                            ChangeModeNo(c, -1, 0);
                            return 0;
                        case 23:
                            timer_pause[c] = true;
                            break;
                        default:
                            // A 401 state and any other state are handled the same way and differ
                            // only in the log marker. Both record the HTTP state and end at mode
                            // -1.
                            if (httpx.CheckHttpState() == 401)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html  NP50x エラー NP50x_d_GET_setup_network ⑤");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003, tEthe_http_GET_xx[c].CheckHttpState());
                                Stop_Thrd(c);	// 子スレッド停止
                                ChangeModeNo(c, -1, 0);
                                return 0;
                            }
                            else
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html  NP50x エラー NP50x_d_GET_setup_network ④");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003, tEthe_http_GET_xx[c].CheckHttpState());
                                Stop_Thrd(c);	// 子スレッド停止
                                ChangeModeNo(c, -1, 0);
                                return 0;
                            }
                    }
                    break;
                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Mode 5 posts the form string ftpserver=1 to /cgi-bin/set_server and then moves to mode
        /// 6. Errors use the 7005 group.
        /// </summary>
        private int NP50x_d_cgi_set_server1(int c, int timeout) // mode == 5
        {
            int rt;
            http_POST_x httpx;
            int stage = stepModes[c];

            switch (stage)
            {
                case 0:
                    Stop_Thrd(c); // 子スレッド停止
                    string strPormString = "ftpserver=1";
                    // The same form string is passed to the request and written to the log, so
                    // both always match.
                    if (start_http_POST_set_server(c, strPormString) < 0) return 0;

                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server?" + strPormString);
                    ChangeModeNo(c, 5, 1); //モード5 Response受信中
                    timeout_timer[c] = timeout * 2;
                    return 0;

                case 1: // 受信状態チェック
                    httpx = tEthe_http_POST_x[c];
                    rt = httpx.CheckExe();
                    switch (rt)
                    {
                        case 0:
                            // The timeout is enforced only while CheckEnd returns 9000. In any
                            // other state the timer is re-armed to double the timeout on each
                            // poll: with timeout 10 it is held at 20 and cannot reach 0.
                            if (httpx.CheckEnd() == 9000)
                            {
                                if (timeout_timer[c] == 0)
                                {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server  NP50x エラー NP50x_d_cgi_set_server1 ①");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7005, 5003);
                                    Stop_Thrd(c); ChangeModeNo(c, -1, 0);		// mode =-1に
                                    return 0;
                                }
                                break;
                            }
                            else
                            {
                                timeout_timer[c] = timeout * 2;
                            }
                            break;
                        case 1:
                            Stop_Thrd(c);// 子スレッド停止
                            // Both branches go to mode 6 stage 0, so st_mode does not change where
                            // a completed POST leads.
                            if (st_mode == 0)
                            {
                                ChangeModeNo(c, 6, 0);
                            }
                            else
                            {
                                ChangeModeNo(c, 6, 0);
                            }
                            return 0;

                        case 23:
                            timer_pause[c] = true;
                            break;

                        // Every other code, including 7, records the HTTP state and ends at mode
                        // -1.
                        default:
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server  NP50x エラー NP50x_d_cgi_set_server1 ③");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7005, tEthe_http_POST_x[c].CheckHttpState());
                            Stop_Thrd(c); ChangeModeNo(c, -1, 0);		// mode =-1に
                            return 0;

                    }
                    break;
                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Mode 6 fetches the setup file over FTP, copies it to a second local name and goes to
        /// mode 7. Unlike the HTTP stages, every failure and the unsupported-version stop end at
        /// mode 9 rather than -1. Errors use the 7000 group.
        /// </summary>
        private int NP50x_d_FTP_download(int c, int timeout) // mode == 6
        {
            int rt;
            int stage = stepModes[c];

            switch (stage)
            {

                case 0:
                    Stop_Thrd(c); // 子スレッド停止

                    // The FTP file names are set before the .dat check, so they are ready on both
                    // paths.
                    set_FTP_file_502(c);

                    // With a .dat file present the FTP get, mode 7 and mode 8 are all skipped.
                    // mode[c] and stepModes[c] are assigned directly, so the run resumes at mode
                    // 18 stage 0.
                    if (CheckDatFile(c))
                    {
                        CopyDatToFTPname(c);
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > ★[一括]＆[アップ]＆[*.dat]なので、FTPアップにいきなりジャンプ");
                        mode[c] = 18;
                        stepModes[c] = 0;
                        return 0;
                    }

                    // A negative start result leaves the stage at 0, so the next call repeats the
                    // .dat check and the start.
                    if (start_ftp_Down(c) < 0) return 0;	// ファイル受信

                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"system.cfg\"");
                    ChangeModeNo(c, 6, 1);	//Response受信中
                    timeout_timer[c] = timeout * 2; //タイムアウト
                    return 0;

                case 1:
                    // Here the FTP object's CheckExe is used. Code 3 and any code other than 0, 1
                    // and 23 are both treated as failures.
                    rt = tEthe_ftp_Up_Down[c].CheckExe();
                    switch (rt)
                    {
                        case 0:
                            // The timer armed in stage 0 is never re-armed in stage 1, so a zero
                            // value ends the run with 5003 at mode 9.
                            if (timeout_timer[c] == 0)
                            {   // 受信リードタイムアウト
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"np502setup.dat\" ① エラー " + rt);
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, 5003);
                                Stop_Thrd(c);	// 子スレッド停止
                                ChangeModeNo(c, 9, 0);
                                return 0;
                            }
                            break;

                        case 1:
                            string new_file_name;
                            Stop_Thrd(c);	// 子スレッド停止

                            // Both paths join FILEPATH[c] to a file name by plain concatenation,
                            // with no separator added.
                            string old_file_name = FILEPATH[c] + SetUpOLD_PC[c];
                            new_file_name = FILEPATH[c] + SetUpNEW_PC[c];
                            try
                            {
                                // The target name is deleted and then overwritten with a copy of
                                // the downloaded file. File.Delete does not throw when the file is
                                // absent, but File.Copy throws when the source is missing.
                                System.IO.File.Delete(new_file_name);
                                System.IO.File.Copy(old_file_name, new_file_name, true);
                            }
                            catch (Exception)
                            {
                                // A failed delete or copy records 5007 and ends at mode 9.
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, 5007);
                                ChangeModeNo(c, 9, 0);
                                return 0;
                            }

                            // An unsupported version still gets its file downloaded and copied
                            // before the run stops, without setting an error code.
                            if (versionChecked[c] == false)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET の直後で非対応バージョン終了");
                                ChangeModeNo(c, 9, 0);
                                return 0;
                            }
                            else
                            {
                                // retry[c] is cleared before the setdata request in mode 7.
                                retry[c] = 0;
                                ChangeModeNo(c, 7, 0); 	// FTP 下り完了、GET /cgi-bin/setdata へ
                                return 0;
                            }
                        // Code 3 and the default branch differ only in the log marker. Both take
                        // the detail from the FTP status code and end at mode 9.
                        case 3:
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"np502setup.dat\" ② エラー " + rt);
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, tEthe_ftp_Up_Down[c].CheckStatusCode());
                            Stop_Thrd(c);	// 子スレッド停止
                            ChangeModeNo(c, 9, 0);
                            return 0;
                        case 23:
                            timer_pause[c] = true;
                            break;
                        default:
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"np502setup.dat\" ③ エラー " + rt);
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, tEthe_ftp_Up_Down[c].CheckStatusCode());
                            Stop_Thrd(c);	// 子スレッド停止
                            ChangeModeNo(c, 9, 0);
                            return 0;
                    }
                    break;
                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Mode 7 fetches /cgi-bin/setdata, parses it with get_rx_setdata_502, stores the speed
        /// again and then moves to mode 8. Errors use the 7054 group and end at mode -1.
        /// </summary>
        private int NP50x_d_GET_setdata(int c, int timeout) // mode == 7
        {
            int rt;
            http_GET_xx httpx;
            string cAckData;
            int stage = stepModes[c];

            switch (stage)
            {
                case 0:
                    Stop_Thrd(c); // 子スレッド停止
                    // A negative start result leaves the stage at 0 for another start on the next
                    // call.
                    if (start_http_GET_cgi_setdata(c) < 0) return 0;
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/setdata");
                    ChangeModeNo(c, 7, 1); //モード7 Response受信中
                    timeout_timer[c] = timeout * 2;
                    return 0;

                case 1:
                    httpx = tEthe_http_GET_xx[c];
                    rt = httpx.CheckExe();
                    switch (rt)
                    {
                        case 0:
                            if (timeout_timer[c] == 0)
                            {   // 受信リードタイムアウト
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/setdata  NP50x エラー NP50x_d_GET_setdata ①");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7054, 5003);
                                Stop_Thrd(c);	// 子スレッド停止
                                ChangeModeNo(c, -1, 0);
                                return 0;
                            }
                            break;
                        case 1:
                            cAckData = string.Copy(httpx.ssAckData());
                            // Debug.WriteLine is compiled only into builds with DEBUG defined,
                            // where it writes the whole setdata reply.
                            Debug.WriteLine("★★★" + cAckData);
                            // A zero result means the reply could not be parsed. It is recorded as
                            // 5009 before any speed is stored.
                            if (get_rx_setdata_502(cAckData, c) == 0)
                            {
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7054, 5009);
                                Stop_Thrd(c);	// 子スレッド停止
                                ChangeModeNo(c, -1, 0);
                                return 0;
                            }
                            // The speed is stored again here, the same way as in mode 4, from
                            // giSpeed[c] as it stands after the setdata reply is parsed.
                            if (st_mode != 0)
                            {
                                uint speed;
                                UInt32.TryParse(giSpeed[c], out speed);
                                CamNP502Ext.put_giSpeed_502(c, (int)speed);
                            }
                            Stop_Thrd(c);               // 子スレッド停止

                            // The retry count and camEvrNumbers[c] are both cleared before mode 8
                            // starts at stage 0.
                            retry[c] = 0;
                            camEvrNumbers[c] = 0;
                            ChangeModeNo(c, 8, 0);  // END 終了

                            return 0;
                        case 7:
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/setdata  NP50x エラー NP50x_d_GET_setdata ③");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7054, tEthe_http_GET_xx[c].CheckHttpState());
                            Stop_Thrd(c);	// 子スレッド停止
                            ChangeModeNo(c, -1, 0);
                            return 0;
                        case 23:
                            timer_pause[c] = true;
                            break;
                        default:
                            // As in mode 4, a 401 state and any other state differ only in the log
                            // marker. Both record the HTTP state and end at mode -1.
                            if (httpx.CheckHttpState() == 401)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/setdata  NP50x エラー NP50x_d_GET_setdata ⑤");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7054, tEthe_http_GET_xx[c].CheckHttpState());
                                Stop_Thrd(c);	// 子スレッド停止
                                ChangeModeNo(c, -1, 0);
                                return 0;
                            }
                            else
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/setdata  NP50x エラー NP50x_d_GET_setdata ④");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7054, tEthe_http_GET_xx[c].CheckHttpState());
                                Stop_Thrd(c);	// 子スレッド停止
                                ChangeModeNo(c, -1, 0);
                                return 0;
                            }
                    }
                    break;
                default:
                    break;
            }
            return 0;
        }
    }
}
