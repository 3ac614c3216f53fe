/*
 * Drives one NF28x camera, index c, through changing its settings over HTTP POST, FTP and ping, as
 * a set of step machines kept in per-camera arrays. Each method serves one mode number (4, 5, 6,
 * 7, 8, 10, 11, 12), switches on stepModes[c], does at most one step per call and returns at once,
 * so it must be called again and again for the work to advance. Steps start a worker, then poll it
 * with CheckExe(), wait on timeout_timer[c], rx_timer[c] or retry[c], and pick the next mode and
 * step through ChangeModeNo. Failures go into SaCamStdafx2.ether_cam[c].error as a code built by
 * DeviceCtrl.MakeDllRetCode, then go to mode -1, or to mode 6 when an FTP transfer fails, so the
 * FTP server setting is still put back. Every method returns 0 on every path, so callers learn of
 * errors only from the error field.
 */
using System;

using System.IO;

using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;


namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    #region クラスUpDownLoadExe

    // ***********************************************************************
    // ■クラス概要
    //  イーサーネットカメラのFTP＆HTTPアップ＆ダウンロードを実行
    //
    // ***********************************************************************
    public partial class UpDownLoadExe : IDisposable
    {
        #region private int NF28x_d_cgi_set_server1(int c, int timeout)
        // ***********************************************************************
        // ■機能概要
        //  NF28xのFTPサーバーを許可にする
        //
        //  引数：
        //      int     c           ：カメラ番号
        //      int     timeout     ：タイムアウト値    
        //  戻り値：
        //      0          ：正常
        //      0以外      ：エラー
        // ***********************************************************************
        private int NF28x_d_cgi_set_server1(int c, int timeout)
        {
            int sw;
            http_POST_x pNF281set_bandwidth;


            // 初期化要求
            switch (stepModes[c])
            {
                     #region case 0 //// CGI<set_server>リトライ
                // Step 0 of mode 4 decides whether the camera's FTP server has to be switched on,
                // and if so starts that POST.
                case 0:
                    Stop_Thrd(c);

                    // iFtpServer[c] is searched for the character "0". A value with none, such as
                    // "1", skips the POST and goes straight to FTP download, mode 5 step 0. A
                    // value such as "0" goes on to the POST below.
                    if (iFtpServer[c].IndexOf("0", 0) < 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server カメラのFTPが許可の時は必要無いのでパス");
                        // mode[c] and stepModes[c] are written directly here, the same pair that
                        // ChangeModeNo(c, 5, 0) receives on the success path below.
                        mode[c] = 5;        ////5 FTP ダウンロード
                        stepModes[c] = 0;
                        return 0;
                    }

                    // The literal "ftpserver=1" is sent whatever iFtpServer[c] holds. Mode 6 later
                    // posts the stored value itself to put the setting back.
                    string lstrBuff = "ftpserver=1";

                    // When the POST cannot be started, this method changes neither mode nor step.
                    // The next call meets step 0 again and retries.
                    if (start_http_POST_set_server(c, lstrBuff) < 0)
                    {
                        return 0;
                    }
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server?" + lstrBuff);
                    ChangeModeNo(c, 4, 1);
                    // timeout << 1 doubles the argument: a timeout of 10 loads 20. This file only
                    // ever tests the timer against zero.
                    timeout_timer[c] = timeout << 1; /////ここが2なので、最大2秒まで（1秒はOK）
                    break;
                #endregion
                #region case 1 //// CGI<set_server>レスポンス待ち
                // Step 1 polls the POST worker once per call. CheckExe() gives 0 while running, 1
                // on success and 23 for the timer-pause case, and any other value is an error.
                case 1:
                    pNF281set_bandwidth = tEthe_http_POST_x[c];
                    sw = pNF281set_bandwidth.CheckExe();
                    switch (sw)
                    {
                        case 0://// まだ、割込み中である.
                            // While CheckEnd() has not reached ESTATE_RECV_SUCCESS, the else
                            // branch re-arms the timer on every call. The limit therefore only
                            // runs down once that state is reached, and a timeout error is raised
                            // only when the timer is at zero in that state.
                            if (pNF281set_bandwidth.CheckEnd() == HttpState_x.ESTATE_RECV_SUCCESS)
                            {
                                if (timeout_timer[c] == 0)
                                {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server  NF28x エラー NF28x_d_cgi_set_server1 ①");
                                    // MakeDllRetCode joins the set_server code
                                    // SET_V4IP_100585_TEXT with the fixed ERROR_ACKERROR_5003 for
                                    // a timeout. Mode -1 follows, so no FTP step is entered.
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((uint)CamErrorCode.SET_V4IP_100585_TEXT, (uint)ErrorCode.ERROR_ACKERROR_5003);
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, -1, 0);
                                    return 0;
                                }
                            }
                            else
                            {
                                timeout_timer[c] = timeout << 1; //////タイムアウト時間セット
                            }
                            return 0;
                        case 1://// 正常終了した場合
                            // On success the worker is stopped and mode 5 step 0, the FTP
                            // download, is chosen.
                            Stop_Thrd(c);
                            ChangeModeNo(c, 5, 0);
                            return 0;
                        case 23://////時間監視中
                            // Only timer_pause[c] is set here. The step stays at 1, so the next
                            // call polls the worker again.
                            timer_pause[c] = true;
                            return 0;
                        default://// Ａｃｋエラー
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server  NF28x エラー NF28x_d_cgi_set_server1 ③");
                            // For an ack error the second part of the code comes from the worker's
                            // CheckHttpState(), not the fixed 5003 used for a timeout.
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((uint)CamErrorCode.SET_V4IP_100585_TEXT, (uint)tEthe_http_POST_x[c].CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                            return 0;
                    }
                #endregion
            }
            return 0;
        }
        #endregion



        // ------------------------------------------------------------------------
        // # 関数   ： int NF28x_d_FTP_download(int c, int timeout)
        // # 機能   ： NF28xのFTPでダウンロード処理
        // # 引数   ： int c, int timeout      c：カメラ番号 ,  timeout：タイムアウト時間
        // # 戻り値 ： 0
        //

        #region private int NF28x_d_FTP_download(int c, int timeout)
        // ***********************************************************************
        // ■機能概要
        //  NF28xのFTPでダウンロード処理
        //
        //  引数：
        //      int     c           ：カメラ番号
        //      int     timeout     ：タイムアウト値    
        //  戻り値：
        //      0          ：正常
        //      0以外      ：エラー
        // ***********************************************************************
        private int NF28x_d_FTP_download(int c, int timeout)
        {
            int sw;
            string bDestFileName, lpSource, lpTarget;
            // Every failure in mode 5 reports FTP_NF284_GET_100584_TEXT as the first part of its
            // error code.
            int eErrCode = (int)CamErrorCode.FTP_NF284_GET_100584_TEXT;
            int i;

            // 初期化要求
            i = stepModes[c];
            switch (i)
            {
                     #region case 0 //// FTPファイルダウンロードの開始
                case 0:
                    Stop_Thrd(c);
                    // When CheckDatFile(c) is true, the download is skipped. CopyDatToFTPname(c)
                    // runs and mode 7 step 0, the FTP upload, is set directly, bypassing the copy
                    // and the st_mode checks below.
                    if (CheckDatFile(c))
                    {
                        CopyDatToFTPname(c);
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > ★[一括]＆[アップ]＆[*.dat]なので、FTPアップにいきなりジャンプ");
                        mode[c] = 7;        ////↓
                        stepModes[c] = 0;
                        return 0;
                    }

                    // As in mode 4, a failed start leaves stepModes[c] at 0 and returns, so the
                    // start is tried again on the next call.
                    if (start_ftp_Down(c) < 0)
                    {
                        return 0;
                    }
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"system.cfg\"");
                    ChangeModeNo(c, 5, 1);
                    timeout_timer[c] = timeout << 1; /////ここが2なので、最大2秒まで（1秒はOK）
                    break;
                #endregion
                #region case 1 //// FTPファイルダウンロードの終了待ち
                case 1:
                    // Unlike the HTTP waits, this wait never re-arms timeout_timer[c]. The limit
                    // counts from the moment the GET was started.
                    sw = tEthe_ftp_Up_Down[c].CheckExe();
                    switch (sw)
                    {
                        case 0://// まだ、割込み中である.
                            // A timeout and every other FTP failure in this method go to mode 6,
                            // not -1, so the FTP server setting changed in mode 4 is still
                            // restored.
                            if (timeout_timer[c] == 0)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"NF284setup.dat\" ① エラー " + sw);
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((uint)eErrCode, (uint)ErrorCode.ERROR_ACKERROR_5003);
                                Stop_Thrd(c);
                                ChangeModeNo(c, 6, 0);
                                return 0;
                            }
                            break;
                        case 1://// 正常終了した場合
                            Stop_Thrd(c);
                            // The downloaded file FILEPATH[c] + SetUpOLD_PC[c] is copied to
                            // FILEPATH[c] + SetUpNEW_PC[c], so both names exist locally
                            // afterwards.
                            bDestFileName = FILEPATH[c] + SetUpOLD_PC[c];
                            lpSource = bDestFileName;
                            lpTarget = FILEPATH[c] + SetUpNEW_PC[c];

                            try
                            {
                                // File.Delete does not throw when the target is absent, so a first
                                // run reaches the copy. Copy is also told to overwrite.
                                File.Delete(lpTarget);
                                File.Copy(lpSource, lpTarget, true);
                            }
                            catch (Exception)
                            {
                                // The copy failure records an error code and goes to mode 6,
                                // so the FTP setting is still put back.
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"NF284setup.dat\" ファイルコピー エラー");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((uint)eErrCode, (uint)SetUpErrorCode.ERROR_SETUP_5007);
                                ChangeModeNo(c, 6, 0);
                                return 0;
                            }             


                            // With st_mode 0 no upload follows the download. xUpDnMode 1 goes to
                            // mode 6 to restore the FTP setting, and any other value goes straight
                            // to mode -1 without posting it.
                            if (st_mode == 0)
                            {
                                if (xUpDnMode == 1)     ///// 引き継ぎ
                                {
                                    ChangeModeNo(c, 6, 0);
                                }
                                else
                                {
                                    ChangeModeNo(c, -1, 0);
                                }
                            }
                            else
                            {
                                // With any other st_mode, load_upload_data_SEPA(c) must succeed
                                // before the upload. A negative result records ERROR_SETUP_5007
                                // and goes to mode -1, skipping mode 6.
                                if (load_upload_data_SEPA(c) < 0)
                                {
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((uint)eErrCode, (uint)SetUpErrorCode.ERROR_SETUP_5007);
                                    ChangeModeNo(c, -1, 0);
                                    return 0;
                                }
                                ChangeModeNo(c, 7, 0);     ////↑
                            }

                            return 0;
                        // Result 3 and the default branch log different texts but build the same
                        // code from the FTP worker's CheckStatusCode(), and both go to mode 6.
                        case 3:
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"NF284setup.dat\" ② エラー " + sw);
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((uint)eErrCode, (uint)tEthe_ftp_Up_Down[c].CheckStatusCode());
                            Stop_Thrd(c);
                            ChangeModeNo(c, 6, 0);
                            return 0;
                        // After the pause flag is set, control falls through to return 0 with the
                        // step unchanged.
                        case 23://////時間監視中
                            timer_pause[c] = true;
                            break;
                        default://// Ａｃｋエラー
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"NF284setup.dat\" ③ エラー " + sw);
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((uint)eErrCode, (uint)tEthe_ftp_Up_Down[c].CheckStatusCode());
                            Stop_Thrd(c);
                            ChangeModeNo(c, 6, 0);
                            return 0;
                    }
                    break;
                #endregion
            }
            return 0;
        }
        #endregion



        //21 アップロード処理 ... NF28x ; FTP
        private int NF28x_d_cgi_set_server2(int c, int timeout) 
        {
            int sw;
            http_POST_x pNF281set_bandwidth;


            // 初期化要求
            switch (stepModes[c])
            {
                // Mode 6 puts back the FTP server setting saved in iFtpServer[c]. Download and
                // upload failures also arrive here, as does the xUpDnMode 1 case.
                case 0:
                    Stop_Thrd(c);

                    // This uses the same "0" test as mode 4. A value without "0" means mode 4
                    // never posted, so there is nothing to restore and the method goes straight to
                    // mode -1.
                    if (iFtpServer[c].IndexOf("0", 0) < 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server カメラのFTPが許可の時は必要無いのでパス");
                        ChangeModeNo(c, -1, 0);		
                        return 0;
                    }

                    // The stored value itself is posted: iFtpServer[c] "0" gives "ftpserver=0",
                    // undoing the "ftpserver=1" sent by mode 4.
                    string lstrBuff = "ftpserver=" + iFtpServer[c];

                    if (start_http_POST_set_server(c, lstrBuff) < 0)
                    {
                        return 0;
                    }
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server?" + lstrBuff);
                    // This selects mode 6 step 1, the response wait, with the same doubled timeout
                    // as mode 4.
                    ChangeModeNo(c, 6, 1);
                    timeout_timer[c] = timeout << 1; /////ここが2なので、最大2秒まで（1秒はOK）
                    break;

                case 1:
                    pNF281set_bandwidth = tEthe_http_POST_x[c];

                    sw = pNF281set_bandwidth.CheckExe();
                    switch (sw)
                    {
                        case 0:///// まだ、割込み中である.
                            // The same re-arm rule as mode 4 applies: the limit only runs down
                            // after CheckEnd() reports ESTATE_RECV_SUCCESS.
                            if (pNF281set_bandwidth.CheckEnd() == HttpState_x.ESTATE_RECV_SUCCESS)
                            {
                                if (timeout_timer[c] == 0)
                                {
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server ①");
                                    // SET_V4IP_100586_TEXT separates failures of this restore from
                                    // those of mode 4, which use 100585.
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((uint)CamErrorCode.SET_V4IP_100586_TEXT, (uint)ErrorCode.ERROR_ACKERROR_5003);
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, -1, 0);
                                    return 0;
                                }
                            }
                            else
                            {
                                timeout_timer[c] = timeout << 1; //////ここが2なので、最大2秒まで（1秒はOK）
                            }
                            return 0;
                        case 1:///// 正常終了した場合
                            Stop_Thrd(c);
                            // Success also ends at mode -1, the same target as the error paths.
                            // Within this method ether_cam[c].error is written only on the failing
                            // branches.
                            ChangeModeNo(c, -1, 0);  /* SEPAの上書きアップは無い */
                            return 0;
                        case 23://////時間監視中
                            timer_pause[c] = true;
                            return 0;
                        default:///// ＡＣＫエラー
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server ②");
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((uint)CamErrorCode.SET_V4IP_100586_TEXT, (uint)tEthe_http_POST_x[c].CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                            return 0;
                    }
            }
            return 0;
        }

        #region public static int NF28x_u_start_ready(int c, int timeout)
        // ***********************************************************************
        // ■機能概要
        //  NF28xのFTPでアップロードするための準備
        //
        //  引数：
        //      int     c           ：カメラ番号
        //      int     timeout     ：タイムアウト値    
        //  戻り値：
        //      0          ：正常
        //      0以外      ：エラー
        // ***********************************************************************
        public static int NF28x_u_start_ready(int c, int timeout)
        {
            // This does no work: every call returns 0 and changes no state.
            return ((int)0);
        }
        #endregion

        // ------------------------------------------------------------------------
        // # 関数   ： int NF28x_u_FTP_upload(int c, int timeout)
        // # 機能   ： NF28xのFTPアップロード処理
        // # 引数   ：  int c, int timeout      c：カメラ番号 ,  timeout：タイムアウト時間
        // # 戻り値 ： 0
        //
        #region private int NF28x_u_FTP_upload(int c, int timeout)
        // ***********************************************************************
        // ■機能概要
        //  NF28xのFTPアップロード処理
        //
        //  引数：
        //      int     c           ：カメラ番号
        //      int     timeout     ：タイムアウト値    
        //  戻り値：
        //      0          ：正常
        //      0以外      ：エラー
        // ***********************************************************************
        private int NF28x_u_FTP_upload(int c, int timeout)
        {
            int sw;
            // Every failure in mode 7 reports FTP_NF284_PUT_100583_TEXT as the first part of its
            // error code.
            int eErrCode = (int)CamErrorCode.FTP_NF284_PUT_100583_TEXT;
            int i;

            // 初期化要求
            i= stepModes[c];
            switch (i)
            {
                     #region case 0 //// ＦＴＰファイルアップロードの開始
                case 0:
                    Stop_Thrd(c);
                    // A failed start leaves the step at 0, so the upload start is repeated on the
                    // next call.
                    if (start_ftp_Up(c) < 0)
                    {
                        return 0;
                    }
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP PUT \"NF284setup.dat\"");
                    ChangeModeNo(c, 7, 1);
                    timeout_timer[c] = timeout << 1;	///////最大2秒まで（1秒はOK）
                    break;
                #endregion
                #region case 1 //// ＦＴＰファイルアップロードの終了待ち
                case 1:
                    // As in the download, the timer is not re-armed while the PUT runs, so the
                    // limit counts from the start of the transfer.
                    sw = tEthe_ftp_Up_Down[c].CheckExe();
                    switch (sw)
                    {
                        case 0://////処理中
                            if (timeout_timer[c] == 0)
                            {
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP PUT \"NF284setup.dat\" ① エラー " + sw);
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((uint)eErrCode, (uint)ErrorCode.ERROR_ACKERROR_5003);
                                Stop_Thrd(c);
                                // Upload failures go to mode 6, so the FTP server setting is still
                                // put back after a failed PUT.
                                ChangeModeNo(c, 6, 0);
                                return 0;
                            }
                            break;
                        case 1://// 正常終了した場合
                            Stop_Thrd(c);
                            // Success loads DEF_MODE7_INTERVAL into the timer and moves to step 2,
                            // which holds off the ping check of mode 8 until that interval has run
                            // down.
                            ChangeModeNo(c, 7, 2);		////////インターバルがないので
                            timeout_timer[c] = (int)Def.DEF_MODE7_INTERVAL;
                            return 0;
                        case 3:
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP PUT \"NF284setup.dat\" ② エラー " + sw);
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((uint)eErrCode, (uint)tEthe_ftp_Up_Down[c].CheckStatusCode());
                            Stop_Thrd(c);
                            ChangeModeNo(c, 6, 0);
                            return 0;
                        case 23://////時間監視中
                            timer_pause[c] = true;
                            break;
                        default://// Ａｃｋエラー
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP PUT \"NF284setup.dat\" ② エラー " + sw);
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((uint)eErrCode, (uint)tEthe_ftp_Up_Down[c].CheckStatusCode());
                            Stop_Thrd(c);
                            ChangeModeNo(c, 6, 0);
                            return 0;
                    }
                    break;
                #endregion
                #region case 2 //// NF284setup.datアップロード完了後のインターバル
                case 2:
                    // Step 2 only waits. When the timer reaches zero, mode 8 step 0 starts the
                    // ping check.
                    if (timeout_timer[c] == 0)
                    {
                        ChangeModeNo(c, 8, 0);
                    }
                    break;
                #endregion
            }
            return 0;
        }
        #endregion

        // ------------------------------------------------------------------------
        // # 関数   ： int NF28x_u_wait_ping3(int c, int timeout)
        // # 機能   ： NF28xの送信開始から３秒後にPINGを返す処理
        // # 引数   ：  int c, int timeout      c：カメラ番号 ,  timeout：タイムアウト時間
        // # 戻り値 ： 0
        //
        #region private int NF28x_u_wait_ping3(int c, int timeout)
        // ***********************************************************************
        // ■機能概要
        //  NF28xの送信開始から３秒後にPINGを返す処理
        //
        //  引数：
        //      int     c           ：カメラ番号
        //      int     timeout     ：タイムアウト値    
        //  戻り値：
        //      0          ：正常
        //      0以外      ：エラー
        // ***********************************************************************
        private int NF28x_u_wait_ping3(int c, int timeout)
        {
            int sw;
            #region case 0 //// ＰＩＮＧの開始
            // Mode 8 needs three successful ping results in sequence after the upload, then waits
            // in step 3 before moving to mode 9. Step 0 starts the first ping with
            // TIMEOUT_ICMP_INTERVAL, zeroes rx_timer and retry, and arms the overall limit.
            if (stepModes[c] == 0)
            {
                Stop_Thrd(c);
                if (start_icmp_ping(c, refValue.TIMEOUT_ICMP_INTERVAL) < 0)
                {
                    return 0;
                }
                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING 開始");
                // rx_timer[c] is tested against 10 in step 1 and 2 in step 2, and it is zeroed
                // whenever a new ping is started.
                rx_timer[c] = 0;              ////最低１秒は待つ！！！
                ChangeModeNo(c, 8, 1);
                retry[c] = 0;
                timeout_timer[c] = timeout << 1; //////ここが2なので、最大2秒まで（1秒はOK）
            }
            #endregion
            #region case 1 //// ＰＩＮＧの終了待ち
            else if (stepModes[c] == 1)
            {
                // Until rx_timer reaches 10, the call returns early. That return also skips the
                // overall timeout check at the end of the method.
                if (rx_timer[c] < 10)
                {
                    return 0;                                   //// PINGが１０回するまで処理しない
                }
                sw = tEthe_icmp_ping_x[c].CheckExe();
                switch (sw)
                {
                    // The first success starts the next ping with TIMEOUT_ICMP_SECINTERVAL, moves
                    // to step 2, and counts this reply as retry 1.
                    case 1://// 正常終了した場合
                        Stop_Thrd(c);
                        if (start_icmp_ping(c, refValue.TIMEOUT_ICMP_SECINTERVAL) < 0)
                        {
                            return 0;
                        }
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING " + retry[c] + "個目受信完了");
                        rx_timer[c] = 0;              ////最低１秒は待つ！！！
                        ChangeModeNo(c, 8, 2);
                        retry[c] = 1;
                        break;

                    // Result 13 restarts the first ping with TIMEOUT_ICMP_INTERVAL and resets
                    // retry to 0. The step stays at 1.
                    case 13:///// 途中で通信断が生じた場合（物理的に転送量の問題）

                        Stop_Thrd(c);
                        if (start_icmp_ping(c, refValue.TIMEOUT_ICMP_INTERVAL) < 0)
                        {
                            return 0;
                        }
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING ５秒間隔で受信エラー １個目からやり直し");
                        rx_timer[c] = 0;              ////最低１秒は待つ！！！
                        retry[c] = 0;
                        break;
                    case 23://////時間監視中
                        timer_pause[c] = true;
                        break;
                    // Any other result logs and returns, so on this branch the overall timeout
                    // check below is not reached.
                    default:
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING ５秒送信中  まだ、待ち");
                        return 0;
                }
            }
            #endregion
            #region case 2 //// ＰＩＮＧの終了待ち
            else if (stepModes[c] == 2)
            {
                // Step 2 polls only after rx_timer has reached 2 since the last ping was started.
                if (rx_timer[c] < 2)
                {
                    return 0;
                }
                sw = tEthe_icmp_ping_x[c].CheckExe();
                switch (sw)
                {
                    case 1://// 正常終了した場合
                        // retry counts successful replies. Step 1's success sets it to 1, and each
                        // success here adds one. The second success here makes it 3, which moves
                        // to step 3 with the timer at 18. Below 3, another ping is started.
                        retry[c]++;
                        if (retry[c] >= 3)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING 3回受信完了");
                            ChangeModeNo(c, 8, 3);
                            timeout_timer[c] = 18;//////1.8秒まで確実に待つ
                            return 0;
                        }
                        Stop_Thrd(c);
                        if (start_icmp_ping(c, refValue.TIMEOUT_ICMP_SECINTERVAL) < 0)
                        {
                            return 0;
                        }
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING " + retry[c] + "個目受信完了");
                        rx_timer[c] = 0;              ////最低１秒は待つ！！！
                        break;

                    case 13:///// 途中で通信断が生じた場合（物理的に転送量の問題）

                        Stop_Thrd(c);
                        // Result 13 in step 2 starts over from the first ping, passing 5 as
                        // start_icmp_ping's second argument. It returns to step 1 with retry 0, so
                        // all three replies must be collected again.
                        if (start_icmp_ping(c, 5) < 0)
                        {
                            return 0;
                        }
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING １秒間隔で受信エラー １個目からやり直し");
                        rx_timer[c] = 0;              ////最低１秒は待つ！！！
                        ChangeModeNo(c, 8, 1);
                        retry[c] = 0;
                        break;
                    // The pause flag is set and control breaks to the overall timeout check below.
                    case 23://////時間監視中
                        timer_pause[c] = true;
                        break;
                    default:
                        return 0;
                }
            }
            #endregion
            #region case 3 //// ＰＩＮＧの終了待ち : タイムアウト待機
            else if (stepModes[c] == 3)
            {
                // Step 3 waits for the timer. It then clears retry[c] and moves to mode 9, so the
                // next mode finds retry at 0. Mode 10, for one, counts its retries from whatever
                // value it finds.
                if (timeout_timer[c] == 0)
                {
                    retry[c] = 0;
                    Stop_Thrd(c);
                    ChangeModeNo(c, 9, 0);
                }
                return 0;
            }
            #endregion

            // The overall limit applies to steps 0 to 2 and is checked only after a branch above
            // ended with break; early returns skip it. The timer armed in step 0 is never re-armed
            // between pings, so all three replies must come within that one span, or the wait
            // fails with ICMP_PING_100589_TEXT and mode -1.
            if (stepModes[c] != 3)
            {
                if (timeout_timer[c] == 0)
                {
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING タイムアウトエラーで異常終了");
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((uint)CamErrorCode.ICMP_PING_100589_TEXT, (uint)ErrorCode.ERROR_ACKERROR_5003);
                    Stop_Thrd(c);
                    ChangeModeNo(c, -1, 0);
                    return 0;
                }
            }


            return 0;
        }
        #endregion

        //----------------------------------------------------------------------------
        // NF284 共通。 汎用共通機能
        //----------------------------------------------------------------------------

        // ------------------------------------------------------------------------
        // # 関数   ： int NF28x_u_cgi_set_bandwidth(int c, int timeout);
        // # 機能   ： NF28xの回線速度をNF284setup.dat用にセットする。
        // # 引数   ：  int c, int timeout      c：カメラ番号 ,  timeout：タイムアウト時間
        // # 戻り値 ： 0
        //
        #region private int NF28x_u_cgi_set_bandwidth(int c, int timeout)
        // ***********************************************************************
        // ■機能概要
        //  NF28xの回線速度をNF284setup.dat用にセットする。
        //
        //  引数：
        //      int     c           ：カメラ番号
        //      int     timeout     ：タイムアウト値    
        //  戻り値：
        //      0          ：正常
        //      0以外      ：エラー
        // ***********************************************************************
        private int NF28x_u_cgi_set_bandwidth(int c, int timeout)
        {
            http_POST_x pNF281set_bandwidth;
            int sw;
            switch (stepModes[c])
            {
                case 0:
                    Stop_Thrd(c);
                    // The POST body is "bandwidth=" plus CamNF284Ext.get_iBandWidth_284(c). Step 0
                    // does not reset retry[c], so retries count on from the value the previous
                    // mode left.
                    string lstrBuff = "bandwidth=" + CamNF284Ext.get_iBandWidth_284(c);
                    if (start_http_POST_set_bandwidth(c, lstrBuff) < 0)
                    {
                        return 0;
                    }
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/set_bandwidth");
                    // This selects mode 10 step 1 with the doubled timeout. Every later re-post
                    // returns through step 2 back to this step.
                    ChangeModeNo(c, 10, 1);
                    timeout_timer[c] = timeout << 1;/* 最大2秒  */
                    break;
                case 1:
                    pNF281set_bandwidth = tEthe_http_POST_x[c];
                    sw = pNF281set_bandwidth.CheckExe();
                    switch (sw)
                    {
                        case 0://////処理中
                            // While CheckEnd() is not ESTATE_RECV_SUCCESS, the timer is set to a
                            // fixed 2 rather than timeout << 1. Once that state is reached, the
                            // wait is short.
                            if (pNF281set_bandwidth.CheckEnd() == HttpState_x.ESTATE_RECV_SUCCESS)
                            {
                                if (timeout_timer[c] == 0)
                                {
                                    // The timeout path and the error path below share retry[c].
                                    // Starting from 0, failures seen with rt 0 to 20 each retry
                                    // after step 2's wait of 8. The failure seen with rt 21 ends
                                    // with SET_BW_100582_TEXT and mode -1, which makes 22 attempts
                                    // in all.
                                    int rt = retry[c];
                                    if (rt > 20)
                                    {
                                        SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/set_bandwidth ① エラー");
                                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((uint)CamErrorCode.SET_BW_100582_TEXT, (uint)ErrorCode.ERROR_ACKERROR_5003);
                                        Stop_Thrd(c);
                                        ChangeModeNo(c, -1, 0);
                                        return 0;
                                    }
                                    SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/set_bandwidth ② エラー retry " + rt);
                                    retry[c]++;
                                    timeout_timer[c] = 8; /*最大0.8秒  */
                                    Stop_Thrd(c);
                                    // Step 2 holds the POST back until the timer of 8 runs out,
                                    // then step 0 sends it again.
                                    ChangeModeNo(c, 10, 2);
                                    return 0;
                                }
                            }
                            else
                            {
                                timeout_timer[c] = 2;
                            }
                            break;
                        case 1:///// 正常終了した場合
                            // On success the ack text is copied and the timer cleared before step
                            // 3, so step 3 passes on its first call.
                            String tmpBuff = String.Copy(pNF281set_bandwidth.ssAckData());
                            timeout_timer[c] = 0;
                            Stop_Thrd(c);
                            ChangeModeNo(c, 10, 3);
                            return 0;
                        case 23://////時間監視中
                            timer_pause[c] = true;
                            break;
                        default:
                            // A 403 from CheckHttpState() fails at once with no retry. Every other
                            // error goes through the shared retry limit below.
                            if (pNF281set_bandwidth.CheckHttpState() == HttpState_x.ESTATE_ERR_FORBIDDEN_403)
                            {
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((uint)CamErrorCode.SET_BW_100582_TEXT, (uint)pNF281set_bandwidth.CheckHttpState());
                                Stop_Thrd(c);
                                ChangeModeNo(c, -1, 0);
                                return 0;
                            }
                            int rt2 = retry[c];
                            if (rt2 > 20)
                            {
                                Stop_Thrd(c);
                                SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/set_bandwidth  ③");
                                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((uint)CamErrorCode.SET_BW_100582_TEXT, (uint)tEthe_http_POST_x[c].CheckHttpState());
                                Stop_Thrd(c);
                                ChangeModeNo(c, -1, 0);
                                return 0;
                            }
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ". > HTTP POST /cgi-bin/set_bandwidth  ④ エラー retry " + rt2);
                            retry[c]++;
                            timeout_timer[c] = 8; /*最大0.8秒  */
                            Stop_Thrd(c);
                            ChangeModeNo(c, 10, 2);
                            return 0;
                    }
                    break;
                // The retry delay has run out, so step 0 posts the bandwidth again.
                case 2:
                    if (timeout_timer[c] == 0)
                    {
                        ChangeModeNo(c, 10, 0);
                    }
                    break;
                // Step 3 moves to mode 11 once the timer is zero, which is at once after the
                // success branch cleared it.
                case 3:
                    if (timeout_timer[c] == 0)
                    {
                        ChangeModeNo(c, 11, 0);
                    }
                    break;
            }
            return 0;
        }
        #endregion

        //21 アップロード処理 ... NF28x ; HTTP
        #region int NF28x_cgi_set_network(int c, int timeout)
        // ***********************************************************************
        // ■機能概要
        //  NF28xの通信速度を設定する
        //
        //  引数：
        //      int     c           ：カメラ番号
        //      int     timeout     ：タイムアウト値    
        //  戻り値：
        //      0          ：正常
        //      0以外      ：エラー
        // ***********************************************************************
        private int NF28x_cgi_set_network(int c, int timeout)
        {
            int sw;
            http_POST_x pNF281set_bandwidth;
            switch (stepModes[c])
            {
                case 0:
                    Stop_Thrd(c);

                    // When giSpeed[c] equals giSpeed_old[c], the POST and the mode 12 ping wait
                    // are both skipped. String.Compare returns 0 for equal strings, including both
                    // being null. mode 13 step 0 is then set directly, with retry cleared.
                    if (String.Compare(giSpeed[c], giSpeed_old[c]) == 0)
                    {
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > POST /cgi-bin/network 通信速度が同じなのでパスする");
                        retry[c] = 0;
                        mode[c] = 13;
                        stepModes[c] = 0;
                        return 0;
                    }

                    // The POST body is "speed=" plus giSpeed[c], sent only when it differs from
                    // giSpeed_old[c].
                    string lstrBuff = "speed=" + giSpeed[c];

                    if (start_http_POST_network(c, lstrBuff) < 0)
                    {
                        return 0;
                    }
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > POST /cgi-bin/network");
                    // This selects mode 11 step 1 with the doubled timeout, used once the response
                    // state is reached.
                    ChangeModeNo(c, 11, 1);
                    timeout_timer[c] = timeout << 1; //////ここが2なので、最大2秒まで（1秒はOK）
                    break;
                case 1:
                    pNF281set_bandwidth = tEthe_http_POST_x[c];

                    sw = pNF281set_bandwidth.CheckExe();
                    switch (sw)
                    {
                        case 0:///// まだ、割込み中である.
                            // This applies the same re-arm rule as mode 4. A timeout here writes
                            // no log line, only the NETWORK_100580_TEXT code with 5003, then mode
                            // -1.
                            if (pNF281set_bandwidth.CheckEnd() == HttpState_x.ESTATE_RECV_SUCCESS)
                            {
                                if (timeout_timer[c] == 0)
                                {
                                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((uint)CamErrorCode.NETWORK_100580_TEXT, (uint)ErrorCode.ERROR_ACKERROR_5003);
                                    Stop_Thrd(c);
                                    ChangeModeNo(c, -1, 0);
                                    return 0;
                                }
                            }
                            else
                            {
                                timeout_timer[c] = timeout << 1; //////ここが2なので、最大2秒まで（1秒はOK）
                            }
                            break;
                        case 1:///// 正常終了した場合
                            Stop_Thrd(c);
                            // Success loads DEF_MODE11_INTERVAL and moves to step 2, which waits
                            // that interval before the ping check of mode 12.
                            ChangeModeNo(c, 11, 2);
                            timeout_timer[c] = (int)Def.DEF_MODE11_INTERVAL;
                            return 0;
                        case 23://////時間監視中
                            timer_pause[c] = true;
                            break;
                        default:
                            // Any other result fails at once with the worker's CheckHttpState()
                            // and mode -1. Unlike mode 10, there is no retry here and no special
                            // case for 403.
                            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((uint)CamErrorCode.NETWORK_100580_TEXT, (uint)pNF281set_bandwidth.CheckHttpState());
                            Stop_Thrd(c);
                            ChangeModeNo(c, -1, 0);
                            return 0;
                    }
                    break;
                case 2:
                    // When the interval has run out, the worker is stopped and mode 12 step 0
                    // starts the pings.
                    if (timeout_timer[c] == 0)
                    {
                        Stop_Thrd(c);
                        ChangeModeNo(c, 12, 0);
                    }
                    break;
            }
            return 0;
        }
        #endregion
        #region int NF28x_wait_ping3(int c, int timeout)
        // ***********************************************************************
        // ■機能概要
        //  NF28xの通信速度変更後にPINGの応答を待つ
        //
        //  引数：
        //      int     c           ：カメラ番号
        //      int     timeout     ：タイムアウト値    
        //  戻り値：
        //      0          ：正常
        //      0以外      ：エラー
        // ***********************************************************************
        private int NF28x_wait_ping3(int c, int timeout)
        {
            int sw;
            #region case 0 //// ＰＩＮＧの開始
            // Mode 12 follows mode 8 step for step after the speed change. It differs in three
            // ways: it returns to mode 12, it ends in mode 13, and a timeout reports
            // ICMP_PING_NETWORK_TEXT. Its step-2 restart also passes TIMEOUT_ICMP_INTERVAL, where
            // mode 8 passes 5.
            if (stepModes[c] == 0)
            {
                Stop_Thrd(c);
                if (start_icmp_ping(c, refValue.TIMEOUT_ICMP_INTERVAL) < 0)
                {
                    return 0;
                }
                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING 開始");
                rx_timer[c] = 0;              ////最低１秒は待つ！！！
                ChangeModeNo(c, 12, 1);
                retry[c] = 0;
                timeout_timer[c] = timeout << 1; //////ここが2なので、最大2秒まで（1秒はOK）
            }
            #endregion
            #region case 1 //// ＰＩＮＧの終了待ち
            else if (stepModes[c] == 1)
            {
                // As in mode 8, the early return before rx_timer reaches 10 also skips the overall
                // timeout check at the end.
                if (rx_timer[c] < 10)
                {
                    return 0;                                   //// PINGが１０回するまで処理しない
                }
                sw = tEthe_icmp_ping_x[c].CheckExe();
                switch (sw)
                {
                    // The first reply starts the next ping with TIMEOUT_ICMP_SECINTERVAL, moves to
                    // step 2 and sets retry to 1.
                    case 1://// 正常終了した場合
                        Stop_Thrd(c);
                        if (start_icmp_ping(c, refValue.TIMEOUT_ICMP_SECINTERVAL) < 0)
                        {
                            return 0;
                        }
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING 1個目受信完了");
                        rx_timer[c] = 0;              ////最低１秒は待つ！！！
                        ChangeModeNo(c, 12, 2);
                        retry[c] = 1;
                        break;

                    // Result 13 restarts the first ping and zeroes retry while staying in step 1.
                    case 13:///// 途中で通信断が生じた場合（物理的に転送量の問題）

                        Stop_Thrd(c);
                        if (start_icmp_ping(c, refValue.TIMEOUT_ICMP_INTERVAL) < 0)
                        {
                            return 0;
                        }
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING ５秒間隔で受信エラー １個目からやり直し");
                        rx_timer[c] = 0;              ////最低１秒は待つ！！！
                        retry[c] = 0;
                        break;
                    case 23://////時間監視中
                        timer_pause[c] = true;
                        break;
                    default:
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING ５秒送信中  まだ、待ち");
                        return 0;
                }
            }
            #endregion
            #region case 2 //// ＰＩＮＧの終了待ち
            else if (stepModes[c] == 2)
            {
                // Step 2 polls only once rx_timer has reached 2 since the last ping started.
                if (rx_timer[c] < 2)
                {
                    return 0;
                }
                sw = tEthe_icmp_ping_x[c].CheckExe();
                switch (sw)
                {
                    case 1://// 正常終了した場合
                        // The third counted reply moves to step 3 with the timer at 18; fewer
                        // replies start another ping.
                        retry[c]++;
                        if (retry[c] >= 3)
                        {
                            SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING 3回受信完了");
                            ChangeModeNo(c, 12, 3);
                            timeout_timer[c] = 18;//////1.8秒まで確実に待つ
                            return 0;
                        }
                        Stop_Thrd(c);
                        if (start_icmp_ping(c, refValue.TIMEOUT_ICMP_SECINTERVAL) < 0)
                        {
                            return 0;
                        }
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING " + retry[c] + "個目受信完了");
                        rx_timer[c] = 0;              ////最低１秒は待つ！！！
                        break;

                    case 13:///// 途中で通信断が生じた場合（物理的に転送量の問題）

                        // Result 13 in step 2 restarts from the first ping and returns to step 1
                        // with retry 0.
                        Stop_Thrd(c);
                        if (start_icmp_ping(c, refValue.TIMEOUT_ICMP_INTERVAL) < 0)
                        {
                            return 0;
                        }
                        SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING １秒間隔で受信エラー １個目からやり直し");
                        rx_timer[c] = 0;              ////最低１秒は待つ！！！
                        ChangeModeNo(c, 12, 1);
                        retry[c] = 0;
                        break;
                    case 23://////時間監視中
                        timer_pause[c] = true;
                        break;
                    default:
                        return 0;
                }
            }
            #endregion
            #region case 3 //// ＰＩＮＧの終了待ち : タイムアウト待機
            else if (stepModes[c] == 3)
            {
                // After the final wait, retry is cleared and mode 13 step 0 follows.
                if (timeout_timer[c] == 0)
                {
                    retry[c] = 0;
                    Stop_Thrd(c);
                    ChangeModeNo(c, 13, 0);
                }
                return 0;
            }
            #endregion

            // As in mode 8, the step-0 timer is never re-armed between pings. All three replies
            // must arrive within it, or the wait ends with ICMP_PING_NETWORK_TEXT and mode -1.
            if (stepModes[c] != 3)
            {
                if (timeout_timer[c] == 0)
                {
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING タイムアウトエラーで異常終了");
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode((uint)CamErrorCode.ICMP_PING_NETWORK_TEXT, (uint)ErrorCode.ERROR_ACKERROR_5003);
                    Stop_Thrd(c);
                    ChangeModeNo(c, -1, 0);
                    return 0;
                }
            }
            return 0;
        }
        #endregion
    }
    #endregion
}
