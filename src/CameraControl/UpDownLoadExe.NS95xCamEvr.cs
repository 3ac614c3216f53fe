/*
 * Runs a per-camera sequence of FTP and HTTP steps, one step per call, with each method handling
 * one step for camera index c and returning 0 on every path. Each method branches on stepModes[c]:
 * sub-step 0 calls Stop_Thrd and starts a job, sub-step 1 polls the job's CheckExe until it
 * finishes, fails or timeout_timer[c] reads zero, and some methods add a sub-step 2 that waits
 * before restarting or moving on. Each outcome is passed to ChangeModeNo as a step number and a
 * sub-step, and failures are also stored through DeviceCtrl.MakeDllRetCode in
 * SaCamStdafx2.ether_cam[c].error. Several download failures go to step 8, the number the
 * set_server method uses for itself, and that step always ends at -1. Per-camera arrays such as
 * timeout_timer, retry, camEvrNumbers and timer_pause carry state from call to call and from one
 * step to the next. For example, the FTP download zeroes camEvrNumbers, the cam_evr GET walks it
 * through a table, and a successful GET hands a zeroed retry count to image_adjust.
 */
using System;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl {
    public partial class UpDownLoadExe : IDisposable {

        //****************************************************************************
        //  NS95x_d_FTP_download
        //
        //  戻り値　0:処理継続
        //****************************************************************************
        private int NS95x_d_FTP_download(
            int c,
            int timeout)
        {
            // Uses step number 6 for its own wait. Sub-step 0 either takes the .dat shortcut or
            // starts the download, sub-step 1 polls tEthe_ftp_Up_Down[c], and any other sub-step
            // value does nothing. Every code recorded here uses 7000 as the first MakeDllRetCode
            // argument.
            int stat;

            //初期呼出し時
            int sta = stepModes[c];
            if (sta == 0)
            {
                Stop_Thrd(c);
                
                // 前処理 Start
                set_FTP_file_950(c);
                // When CheckDatFile succeeds, no download is started. CopyDatToFTPname runs, and
                // mode[c] and stepModes[c] are set directly to 13 and 0, without a timeout and
                // without a call to start_ftp_Down.
                if (CheckDatFile(c))
                {
                    CopyDatToFTPname(c);
                    //メッセージ用フォルダに書き込み
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > ★[一括]＆[アップ]＆[*.dat]なので、FTPアップにいきなりジャンプ");
                    mode[c] = 13;
                    stepModes[c] = 0;
                    return 0;
                }
                else
                {
                    // 前処理 End
                    stat = start_ftp_Down(c);
                }

                //正常時
                if (stat >= 0)
                {
                    //メッセージ用フォルダに書き込み
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"system.cfg\"");

                    // A negative start result changes nothing, so the sub-step stays 0 and the
                    // next call repeats the start. On success the deadline is twice the passed
                    // timeout (30 becomes 60), and sub-step 1 of step 6 is requested.
                    ChangeModeNo(c, 6, 1);
                    timeout_timer[c] = (timeout << 1);
                }
            }

            //待ち合わせ時
            else if (sta == 1)
            {
                // While CheckExe keeps returning 0, the only way out is timeout_timer[c] reading
                // zero. This method does not touch the timer after sub-step 0, so the deadline
                // counts from the start of the transfer.
                int status = tEthe_ftp_Up_Down[c].CheckExe();
                switch (status)
                {
                    //処理中
                    case 0:
                        if (timeout_timer[c] == 0)
                        {
                            //メッセージ用フォルダに書き込み
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"ns950setup.dat\" ① エラー " + status);
                            // A job that is still running at the deadline is recorded with 5003,
                            // the same second code every method here uses for its running-timeout
                            // case.
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, 5003);
                            Stop_Thrd(c);
                            ChangeModeNo(c, 8, 0);
                        }
                        break;

                    //終了
                    case 1:
                        {
                            Stop_Thrd(c);

                            // Both names are joined to FILEPATH[c]. File.Delete raises no error
                            // when the target does not exist yet, so a first run still reaches the
                            // copy, and Copy is also told to overwrite.
                            String filePath_old = FILEPATH[c] + SetUpOLD_PC[c];    //ネットワーク情報
                            String filePath_new = FILEPATH[c] + SetUpNEW_PC[c];   //ネットワーク情報

                            // 上書き　「古い名前を消し」「新しいファイルを作る」
                            try
                            {
                                // If either file operation fails, the stage ends at 8 with no log
                                // line and error 5007 recorded.
                                System.IO.File.Delete(filePath_new);
                                System.IO.File.Copy(filePath_old, filePath_new, true);
                            }
                            catch (System.Exception)
                            {
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, 5007);
                                ChangeModeNo(c, 8, 0);
                                return 0;
                            }
                            //バージョンチェック
                            if (!versionChecked[c])
                            {
                                //バージョンの違いを表示
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET の直後で非対応バージョン終了");
                                // versionChecked[c] is read but not set in this method. A false
                                // value ends at step 8 after the copy has already been made, and
                                // unlike the other failures it stores no error code.
                                ChangeModeNo(c, 8, 0);
                                return 0;
                            }
                            // Clearing retry[c] and camEvrNumbers[c] before step 7 makes the
                            // cam_evr GET start at table entry 0 with a fresh deadline, because
                            // that method sets timeout_timer only while retry is 0.
                            retry[c] = 0;

                            //成功したら、定期送受信処理の時の送受信データ管理番号をクリア
                            camEvrNumbers[c] = 0;

                            ChangeModeNo(c, 7, 0);
                            return 0;
                        }

                    //エラー
                    case 3:
                        {
                            //メッセージ用フォルダに書き込み
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"ns950setup.dat\" ② エラー " + status);
                            // Status 3 and the default branch both store the FTP object's own
                            // CheckStatusCode as the second code and end at step 8 without a
                            // retry.
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, tEthe_ftp_Up_Down[c].CheckStatusCode());
                            Stop_Thrd(c);
                            ChangeModeNo(c, 8, 0);
                            return 0;
                        }

                    case 23:
                        // Status 23 only sets timer_pause[c] and keeps sub-step 1, so the next
                        // call polls again. No method here clears the flag.
                        timer_pause[c] = true;
                        break;

                    //圏外エラー
                    default:
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"ns950setup.dat\" ③ エラー " + status);
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, tEthe_ftp_Up_Down[c].CheckStatusCode());
                        Stop_Thrd(c);
                        ChangeModeNo(c, 8, 0);
                        break;
                }
            }
            // The step's real outcome travels through mode, stepModes and the error field, not
            // through the return value.
            return 0;

        }

        //****************************************************************************
        //  NS95x_d_cgi_cam_evr
        //
        //  戻り値　0:処理継続
        //****************************************************************************
        private int NS95x_d_GET_cgi_cam_evr(
            int c,
            int timeout)
        {
            // Reads one value per pass from the cam_evr CGI. camEvrNumbers[c] selects the command,
            // the reply is parsed for the text of the third CssTdLJ cell, and that text is stored
            // through Ns950Settings.set_EEP_data_950. The next table index then decides whether to
            // loop, finish, or move on to step 9. Failed attempts go through sub-step 2 again and
            // again until timeout_timer[c] reads zero, with no count limit. All codes use 7004 as
            // the first argument.
            int rt = stepModes[c];

            if (rt == 0)
            {
                // ペア
                Stop_Thrd(c);
                // With xUpDnMode 0, no request is made and the method ends at step -1 straight
                // away.
                if (xUpDnMode == 0)
                {
                    //メッセージ用フォルダに書き込み
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP GET /cgi-bin/cam_evr は、ペアモードなので、パスして終了");
                    ChangeModeNo(c, -1, 0);
                    return 0;
                }

                // 初期呼出し時
                String str_cmd = Ns950Settings.get_CAM_EVR_950_CMD(camEvrNumbers[c]);
                // The command text depends only on camEvrNumbers[c], so a retry repeats the same
                // entry. A negative start result leaves sub-step 0, so the start runs again on the
                // next call.
                int stat = start_Download_cgi(c, str_cmd);

                //正常時
                if (stat >= 0)
                {
                    //メッセージ用フォルダに書き込み
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET " + str_cmd);
                    ChangeModeNo(c, 7, 1);
                    // The deadline is set only on a first attempt. Retries keep the timer left
                    // from that attempt, so a run of failures cannot extend it. The count is
                    // cleared again after each stored value, so the next entry gets its own
                    // deadline.
                    if (retry[c] == 0)
                    {
                        timeout_timer[c] = (timeout << 1);
                    }
                    // rx_timer[c] is zeroed per attempt. Sub-step 1 lets a running request be
                    // until rx_timer reaches 606.
                    rx_timer[c] = 0;
                }
            }
            //応答待ち 　入力一行目からデータを探す
            else if (rt == 1)
            {
                int status;
                http_GET_xx http_x = tEthe_http_GET_xx[c];
                status = http_x.CheckExe();
                switch (status)
                {
                    //処理中
                    case 0:
                        {
                            // At 606 or more, a running request is either given up, when the
                            // deadline is at zero (error 5003, step 8), or abandoned and retried.
                            // That retry sets retry_tim to 0, unlike the 2 used by the parse
                            // failures, so sub-step 2 restarts it at once.
                            if (rx_timer[c] < 606)
                            {
                                break;
                            }

                            if (timeout_timer[c] == 0)
                            {
                                //メッセージ用フォルダに書き込み
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ① エラー " + status);
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5003);
                                Stop_Thrd(c);
                                ChangeModeNo(c, 8, 0);
                            }
                            else
                            {
                                //メッセージ用フォルダに書き込み
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ② エラー " + status);
                                retry[c]++;
                                Stop_Thrd(c);
                                ChangeModeNo(c, 7, 2);
                                retry_tim[c] = 0;
                            }
                            break;
                        }

                    //終了
                    case 1:
                        {
                            // The reply is parsed by counting occurrences of the marker
                            // class="CssTdLJ">. The first and second only have to exist, and the
                            // value is the text after the third, up to the next '<'. Every missing
                            // piece is handled the same way: the raw reply is logged, then a zero
                            // deadline gives 5025 and step 8, otherwise retry[c] grows and
                            // sub-step 2 is entered with retry_tim 2.
                            String msg = String.Copy(http_x.ssAckData());

                            int p_s;
                            int p_e;
                            p_s = msg.IndexOf("class=\"CssTdLJ\">", 0);
                            if (p_s < 0)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > " + msg);
                                if (timeout_timer[c] == 0)
                                {
                                    Stop_Thrd(c);
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ③ エラー ");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5025);

                                    ChangeModeNo(c, 8, 0);
                                    break;
                                }
                                else
                                {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ④ エラー ");
                                    retry[c]++;
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, 7, 2);
                                    retry_tim[c] = 2;
                                    break;
                                }
                            }
                            //受信データのシーケンスNo
                            p_s = msg.IndexOf("class=\"CssTdLJ\">", p_s + 1);
                            if (p_s < 0)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > " + msg);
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
                                    retry_tim[c] = 2;
                                }
                                break;
                            }
                            //機種名、本体ID
                            p_s = msg.IndexOf("class=\"CssTdLJ\">", p_s + 1);
                            // Requiring a '<' after the third marker here keeps the length
                            // computed below from being negative. It searches from the same
                            // position as the later IndexOf.
                            if (p_s < 0 || msg.IndexOf("<", p_s + 16) < 0)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > " + msg);
                                if (timeout_timer[c] == 0)
                                {
                                    Stop_Thrd(c);
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑦ エラー ");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5025);
                                    ChangeModeNo(c, 8, 0);
                                }
                                else
                                {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑧ エラー ");
                                    retry[c]++;
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, 7, 2);
                                    retry_tim[c] = 2;
                                }
                                break;
                            }
                            // 16 is the length of the marker, so p_s moves to the first character
                            // of the cell text. For example, a marker at 200 with the next '<' at
                            // 225 gives start 216 and length 9, the characters 216 to 224.
                            p_s = p_s + 16;
                            p_e = (msg.IndexOf("<", p_s) - p_s);
                            msg = msg.Substring(p_s, p_e);

                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > " + msg);

                            //ＤＢにあった形式に変換して、テーブルに登録
                            if (!Ns950Settings.set_EEP_data_950(c, camEvrNumbers[c], msg))
                            {
                                // A value that set_EEP_data_950 rejects is handled like a parse
                                // failure: 5025 and step 8 at the deadline, otherwise a retry of
                                // the same entry through sub-step 2.
                                if (timeout_timer[c] == 0)
                                {
                                    Stop_Thrd(c);
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑫ エラー ");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5025);

                                    ChangeModeNo(c, 8, 0);
                                }
                                else
                                {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑬ エラー ");
                                    retry[c]++;
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, 7, 2);
                                    retry_tim[c] = 2;
                                }
                                break;
                            }

                            //正常終了
                            Stop_Thrd(c);

                            //受信データが続くかどうかチェック
                            camEvrNumbers[c] = Ns950Settings.get_CAM_EVR_950_TBL(c, camEvrNumbers[c]);
                            // get_CAM_EVR_950_TBL gives the next index for this camera. A value of
                            // 0 or more clears retry[c] and restarts at sub-step 0 with the next
                            // entry and a new deadline. A negative value ends the loop.
                            if (camEvrNumbers[c] >= 0)
                            {
                                retry[c] = 0;
                                //定期送受信処理１回
                                ChangeModeNo(c, 7, 0);
                            }

                            else
                            {

                                //初期呼出し時は終了
                                if (st_mode == 0)
                                {
                                    //ペア
                                    if (xUpDnMode == 1)
                                    {
                                        // With st_mode 0 the sequence stops after the read:
                                        // xUpDnMode 1 goes to step 8, any other value to step -1.
                                        ChangeModeNo(c, 8, 0);
                                    }

                                    // アップ/ダウン
                                    else
                                    {
                                        ChangeModeNo(c, -1, 0);
                                    }
                                }
                                else
                                {
                                    // With any other st_mode, load_upload_data_SEPA must succeed
                                    // before step 9. A negative result stores 5007 and ends at
                                    // step -1, skipping the steps that follow. retry is cleared so
                                    // that image_adjust counts its limit from zero.
                                    if (load_upload_data_SEPA(c) < 0)
                                    {
                                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, 5007);
                                        ChangeModeNo(c, -1, 0);
                                        break;
                                    }
                                    retry[c] = 0;
                                    ChangeModeNo(c, 9, 0);
                                }
                            }
                            break;
                        }

                    //エラー
                    case 7:
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑨ エラー " + status);
                        // Status 7 and the default branch both record the HTTP object's
                        // CheckHttpState as the second code and end at step 8 without a retry.
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, tEthe_http_GET_xx[c].CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, 8, 0);
                        break;

                    case 23:
                        // Only pauses; sub-step 1 stays and polls again.
                        timer_pause[c] = true;
                        break;

                    //圏外エラー
                    default:
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑩ エラー " + status);
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7004, tEthe_http_GET_xx[c].CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, 8, 0);
                        break;
                }

            }
            else if (rt == 2)
            {
                //リトライ
                if (retry_tim[c] == 0)
                {
                    // Sub-step 2 does nothing until retry_tim[c] reads zero, then restarts the
                    // request at sub-step 0 with the same camEvrNumbers entry. retry[c] is now
                    // non-zero, so the deadline is not renewed.
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > d_GET_cgi_cam_evr ⑪ エラー ");
                    ChangeModeNo(c, 7, 0);
                }
            }
            return 0;
        }

        //****************************************************************************
        //  NS95x_d_cgi_set_server2
        //
        //  戻り値　0:処理継続
        //****************************************************************************
        private int NS95x_d_cgi_set_server2(
            int c,
            int timeout)
        {
            // Posts ftpserver= followed by iFtpServer[c] and waits for the reply. Every outcome
            // except a pause or a failed start ends at step -1, and errors use 7006 as the first
            // code.
            int status;

            //初期呼出し時
            int rt = stepModes[c];
            if (rt == 0)
            {
                Stop_Thrd(c);
                String ini_cmd = "ftpserver=" + iFtpServer[c];
                int stat = start_http_POST_set_server(c, ini_cmd);
                //正常時
                if (stat >= 0)
                {
                    //メッセージ用フォルダに書き込み
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server?" + ini_cmd);
                    ChangeModeNo(c, 8, 1);
                    // A negative start result leaves sub-step 0, so the post is tried again on the
                    // next call.
                    timeout_timer[c] = (timeout << 1);
                }
            }
            //待ち合わせ時
            else if (rt == 1)
            {
                http_POST_x http_x = tEthe_http_POST_x[c];
                status = http_x.CheckExe();
                // In status 0, a CheckEnd result of 9000 leaves the deadline as it is, and any
                // other value resets it to twice timeout. The timeout therefore measures time
                // since CheckEnd last returned something other than 9000, and it gets no retry.
                switch (status)
                {
                    //処理中
                    case 0:
                        //送信終了データの有無をチェック
                        if (http_x.CheckEnd() == 9000)
                        {
                            //処理中＆ここのタイムアウトでリトライはない
                            if (timeout_timer[c] == 0)
                            {
                                //メッセージ用フォルダに書き込み
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server  NS95x エラー NS95x_d_cgi_set_server2 ①");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7006, 5003);
                                Stop_Thrd(c);
                                ChangeModeNo(c, -1, 0);
                            }
                        }
                        else
                        {
                            timeout_timer[c] = (timeout << 1);
                        }
                        break;

                    //終了
                    case 1:
                        Stop_Thrd(c);
                        // Completion and failure both end at step -1 and differ only in whether
                        // ether_cam[c].error is written.
                        ChangeModeNo(c, -1, 0);                               // 一回復帰
                        break;

                    case 23:
                        timer_pause[c] = true;
                        break;
                    default:
                        //メッセージ用フォルダに書き込み
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server  NS95x エラー NS95x_d_cgi_set_server2 ③");
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7006, tEthe_http_POST_x[c].CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, -1, 0);                               // 一回復帰
                        break;
                }
            }
            return 0;

        }

        //***************************************************************************
        //  NS95x_u_start_ready
        //***************************************************************************
        public static int NS95x_u_start_ready(
            int c,
            int timeout)
        {
            // Returns 0 without reading c or timeout. Being static, it touches no per-camera
            // state.
            return 0;
        }

        //****************************************************************************
        // ＵＰ※ 画質調整
        //****************************************************************************
        private int NS95x_u_cgi_image_adjust(
            int c,
            int timeout)
        {
            // Posts the get_black_white_950 string to image_adjust, retrying on timeouts and
            // failures. On success it zeroes camEvrNumbers[c] and retry[c] and moves to step 10. A
            // 403 reply or exhausted retries end at step -1, with errors under 7018.
            http_POST_x http_x;
            int status;

            //初期呼出し時
            int rt = stepModes[c];
            if (rt == 0)
            {
                Stop_Thrd(c);

                String ini_cmd = Ns950Settings.get_black_white_950(c);
                int stat = start_http_POST_image_adjust(c, ini_cmd);

                //正常時
                if (stat >= 0)
                {
                    //メッセージ用フォルダに書き込み
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/image_adjust?" + ini_cmd);
                    ChangeModeNo(c, 9, 1);
                    // The first wait is a fixed 18, not derived from the timeout argument, and
                    // every restart from sub-step 2 sets it back to 18 here.
                    timeout_timer[c] = (18);

                }
            }
            //待ち合わせ時
            else if (rt == 1)
            {
                http_x = tEthe_http_POST_x[c];
                status = http_x.CheckExe();
                switch (status)
                {
                    //処理中
                    case 0:

                        //応答終了データの有無をチェック
                        if (http_x.CheckEnd() == 9000)
                        {
                            //受信終了データがない時
                            if (timeout_timer[c] == 0)
                            {
                                //メッセージ用フォルダに書き込み
                                if (retry[c] > 10)
                                {
                                    // Retries stop once retry[c] exceeds 10. Starting from 0,
                                    // failures seen at counts 0 through 10 each retry, which gives
                                    // 11 retries, and the twelfth failure ends the step.
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/image_adjust ① エラー");
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7018, 5003);
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, -1, 0);
                                    break;
                                }

                                //メッセージ用フォルダに書き込み
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/image_adjust ② エラー retry " + retry[c]);
                                retry[c]++;
                                // The 8 set here is the pause that sub-step 2 waits out before
                                // posting again. Sub-step 0 then replaces it with 18.
                                timeout_timer[c] = 8;
                                Stop_Thrd(c);
                                ChangeModeNo(c, 9, 2);
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            // Each poll whose CheckEnd result is not 9000 resets the timer to 2,
                            // replacing the 18 set at the start.
                            timeout_timer[c] = 2;
                        }
                        break;

                    //終了
                    case 1:
                        {
                            String msg = String.Copy(http_x.ssAckData());      //使われていない
                            camEvrNumbers[c] = 0;
                            Stop_Thrd(c);
                            ChangeModeNo(c, 10, 0);
                            retry[c] = 0;
                            break;
                        }

                    case 23:
                        timer_pause[c] = true;
                        break;

                    //エラー
                    default:

                        //NVRがデータを受付けていない＝＞＝エラー終了
                        if (http_x.CheckHttpState() == 403)
                        {
                            // A 403 reply is final: no retry and no log line, only 7018 with 403
                            // as the error and step -1.
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7018, http_x.CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                            break;
                        }

                        //メッセージ用フォルダに書き込み
                        if (retry[c] > 10)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > エラー NS95x_u_cgi_image_adjust ③");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7018, tEthe_http_POST_x[c].CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                            break;
                        }

                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/image_adjust ③ エラー retry " + retry[c]);
                        retry[c]++;
                        // Other failures wait only 2 before posting again, against 8 after a
                        // running timeout. Both kinds share the same retry[c] limit.
                        timeout_timer[c] = 2;
                        Stop_Thrd(c);
                        ChangeModeNo(c, 9, 2);
                        break;
                }

            }
            else if (rt == 2)
            {
                //待ち
                if (timeout_timer[c] == 0)
                {
                    // The restart posts the same command text again from sub-step 0, keeping the
                    // current retry count.
                    ChangeModeNo(c, 9, 0);
                }
            }
            return 0;
        }

        //****************************************************************************
        //  NS95x_u_PUT_cgi_cam_evr1
        //
        //  戻り値　0:処理継続
        //****************************************************************************
        private int NS95x_u_PUT_cgi_cam_evr1(
            int c,
            int timeout)
        {
            // Starts the cam_evr1 post and tracks its progress through CheckEnd. Every outcome
            // except a pause or a failed start goes on to step 11 sub-step 0; failures only add an
            // error under 7007.
            int status;

            //初期呼出し時
            int rt = stepModes[c];
            if (rt == 0)
            {
                //ペアの時は推奨値を変えないので、cgi_cam_evr1をパスする
                Stop_Thrd(c);
                // With xUpDnMode 0, no post is made. mode[c] and stepModes[c] are set directly to
                // 13 and 0, the same jump as the FTP download's .dat shortcut.
                if (xUpDnMode == 0)
                {
                    //メッセージ用フォルダに書き込み
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr1 は、ペアモードなのでパスして、FTPアップにジャンプ");
                    mode[c] = 13;
                    stepModes[c] = 0;
                    return 0;
                }

                int stat = start_http_POST_cam_evr1(c);

                //正常時
                if (stat >= 0)
                {
                    //メッセージ用フォルダに書き込み
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr1");
                    ChangeModeNo(c, 10, 1);
                    timeout_timer[c] = (timeout << 1);
                    // cnt_cam_evr1 holds the last CheckEnd value seen, and ctx_cam_evr1 holds that
                    // value divided by 16. Both are reset for each new post.
                    cnt_cam_evr1[c] = 0;
                    ctx_cam_evr1[c] = 0;

                }
            }
            //待ち合わせ時
            else if (rt == 1)
            {
                http_POST_e1 http_x = tEthe_http_POST_e1[c];
                status = http_x.CheckExe();
                switch (status)
                {
                    //処理中
                    case 0:
                        //送信終了データの有無をチェック
                        if (cnt_cam_evr1[c] == http_x.CheckEnd())
                        {
                            //受信終了データがない時
                            //処理中＆ここのタイムアウトでリトライはない
                            if (timeout_timer[c] == 0)
                            {
                                //メッセージ用フォルダに書き込み
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr1 ① エラー ");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7007, 5003);
                                Stop_Thrd(c);
                                ChangeModeNo(c, 11, 0);
                                return 0;
                            }
                        }
                        else
                        {
                            // A changed CheckEnd value counts as progress: it is stored and the
                            // deadline is renewed to twice timeout. The 5003 case therefore fires
                            // only when timeout_timer is zero and CheckEnd has not changed since
                            // that renewal.
                            cnt_cam_evr1[c] = http_x.CheckEnd();
                            timeout_timer[c] = (timeout << 1);
                        }

                        //メッセージ用フォルダに書き込み debug Start
                        int ctx = cnt_cam_evr1[c];
                        // Logs once each time the count crosses a multiple of 16. Going from 15 to
                        // 16 gives 16 / 16 = 1, which differs from the stored 0, so it logs 17 and
                        // stores 1. The next line comes at 32, and polls without progress find the
                        // values equal.
                        if ((ctx / 16) != ctx_cam_evr1[c])
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr1 OK " + (ctx + 1) + "個のコマンドが終了");
                            ctx_cam_evr1[c] = (cnt_cam_evr1[c] / 16);
                        }
                        //メッセージ用フォルダに書き込み debug End

                        break;

                    //終了
                    case 1:
                        Stop_Thrd(c);

                        // Both values of xUpDnMode lead to step 11 sub-step 0.
                        if (xUpDnMode == 1)
                        {
                            ChangeModeNo(c, 11, 0);
                        }
                        else
                        {
                            //送信側：上書き＆変更＆初期化OFF
                            ChangeModeNo(c, 11, 0);
                        }
                        break;

                    //エラー
                    case 14:
                        // Status 14 and the default branch differ only in their log text.
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr1 ② エラー ");
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7007, tEthe_http_POST_e1[c].CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, 11, 0);
                        break;

                    case 23:
                        timer_pause[c] = true;
                        break;

                    //圏外エラー
                    default:
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/cgi_cam_evr1 ③ エラー ");
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7007, tEthe_http_POST_e1[c].CheckHttpState());
                        Stop_Thrd(c);
                        ChangeModeNo(c, 11, 0);
                        break;
                }
            }
            return 0;
        }

        //****************************************************************************
        //  NS95x_u_cgi_initial_res
        //
        //  戻り値　0:処理継続
        //****************************************************************************
        private int NS95x_u_cgi_initial_res(
            int c,
            int timeout)
        {
            //Send
            int status;

            //初期呼出し時
            int rt = stepModes[c];
            // Posts cmd=restart to the initial CGI, then holds in sub-step 2 until
            // timeout_timer[c] reads zero before moving to step 12. A running timeout (5003 under
            // 7008) is the only outcome that stops at step -1 instead.
            if (rt == 0)
            {
                Stop_Thrd(c);
                //cmd=restart
                String ini_cmd = "cmd=restart";
                int stat = start_http_POST_initial(c, ini_cmd);
                //正常時
                if (stat >= 0)
                {
                    //メッセージ用フォルダに書き込み
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/initial?" + ini_cmd);
                    ChangeModeNo(c, 11, 1);
                    // A negative start result leaves sub-step 0 for another attempt on the next
                    // call.
                    timeout_timer[c] = (timeout << 1);
                }
            }
            //待ち合わせ時
            else if (rt == 1)
            {
                http_POST_x http_x = tEthe_http_POST_x[c];
                status = http_x.CheckExe();
                switch (status)
                {
                    //処理中
                    case 0:
                        //送信終了データの有無をチェック
                        if (http_x.CheckEnd() == 9000)
                        {
                            //処理中＆ここのタイムアウトでリトライはない
                            if (timeout_timer[c] == 0)
                            {
                                //メッセージ用フォルダに書き込み
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/initial ① エラー ");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7008, 5003);
                                Stop_Thrd(c);
                                ChangeModeNo(c, -1, 0);
                            }
                        }
                        else
                        {
                            // As in the set_server step, any CheckEnd value other than 9000 renews
                            // the deadline to twice timeout.
                            timeout_timer[c] = (timeout << 1);
                        }
                        break;

                    //終了
                    case 1:
                        //タイムアウトはきっちり守る
                        timeout_timer[c] = 118;
                        // Completion and any status other than 0 or 23 are handled alike. The
                        // timer is set to a fixed 118, independent of timeout, and sub-step 2
                        // waits it out; a failure stores no error code.
                        Stop_Thrd(c);
                        ChangeModeNo(c, 11, 2);
                        break;

                    case 23:
                        timer_pause[c] = true;
                        break;

                    default:
                        //タイムアウトはきっちり守る
                        timeout_timer[c] = 118;
                        Stop_Thrd(c);
                        ChangeModeNo(c, 11, 2);
                        break;
                }
            }
            else if (rt == 2)
            {
                //待ち合わせ後
                if (timeout_timer[c] == 0)
                {
                    // Once the fixed wait reads zero, the sequence moves on to step 12 whatever
                    // the post returned.
                    Stop_Thrd(c);
                    ChangeModeNo(c, 12, 0);
                }
            }
            return 0;
        }
    }
}
