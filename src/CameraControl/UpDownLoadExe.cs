/*
 * Runs per-camera network jobs for a set of cameras, driven by a 500 ms System.Timers.Timer. Each
 * tick checks the cameras through exe_camera_check, counts down the per-camera timeout and retry
 * counters, and calls the step routine for each enabled camera's model, chosen by its cam_inf
 * value. The model routines start one background worker per camera through the start_* helpers:
 * HTTP GET, HTTP POST, FTP upload or download, or ICMP ping. Every per-camera array is indexed by
 * the same camera slot and sized to SaCamStdafx2.CAMERA_MAX. Public methods let callers read each
 * camera's mode, error, first-start flag, version-check flag and info file name, and
 * Stop_UpDownLoadExe stops the timer and the workers.
 */
using System.Threading;
using System.Timers;
using Lorvolin.Bus.AdminConsole.AcDocument;
using System;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    public partial class UpDownLoadExe : System.IDisposable
    {
        #region 初期化統合

        /// <summary>
        /// Allocates every per-camera array and resets it, works out how many slots the tick must
        /// scan, and starts the timer. The timer is enabled as the last step, so ticks can begin on
        /// a pool thread before the constructor returns.
        /// </summary>
        private void Initialize()
        {
            // Starting at 1 makes the very first tick run the camera check and the timer countdown
            // block in timer1_Tick2.
            mabiki = 1;
            CfS_sCamname = new string[SaCamStdafx2.CAMERA_MAX];
            CfS_sCamid = new string[SaCamStdafx2.CAMERA_MAX];
            CfS_sHome = new string[SaCamStdafx2.CAMERA_MAX];
            CfS_iSelfreturn = new string[SaCamStdafx2.CAMERA_MAX];
            CfS_sAtmode = new string[SaCamStdafx2.CAMERA_MAX];
            CfS_sImghold = new string[SaCamStdafx2.CAMERA_MAX];
            CfS_sTurnover = new string[SaCamStdafx2.CAMERA_MAX];
            CfS_sElzoom = new string[SaCamStdafx2.CAMERA_MAX];
            cfsCoordinates = new string[SaCamStdafx2.CAMERA_MAX];
            CfS_sTlimit = new string[SaCamStdafx2.CAMERA_MAX];

            cdpDnr = new string[SaCamStdafx2.CAMERA_MAX];
            CdP_sShutter = new string[SaCamStdafx2.CAMERA_MAX];
            cdpAgc = new string[SaCamStdafx2.CAMERA_MAX];
            CdP_sSensup = new string[SaCamStdafx2.CAMERA_MAX];
            CdP_sWhitebal = new string[SaCamStdafx2.CAMERA_MAX];
            cdpSd3 = new string[SaCamStdafx2.CAMERA_MAX];
            CdP_sMaskArea = new string[SaCamStdafx2.CAMERA_MAX];

            cgi_bin_setdata = new string[SaCamStdafx2.CAMERA_MAX];


            // The set_camfunc, image_adjust and setdata slots start as empty strings, while the
            // connection and configuration slots in the next loop start as null. Code that tests
            // for null, as GetInfoFileName does with sSaveFileName, tells the two groups apart.
            for (int i = 0; i < SaCamStdafx2.CAMERA_MAX; i++)
            {
                CfS_sCamname[i] = "";
                CfS_sCamid[i] = "";
                CfS_sHome[i] = "";
                CfS_iSelfreturn[i] = "";
                CfS_sAtmode[i] = "";
                CfS_sImghold[i] = "";
                CfS_sTurnover[i] = "";
                CfS_sElzoom[i] = "";
                cfsCoordinates[i] = "";
                CfS_sTlimit[i] = "";

                cdpDnr[i] = "";
                CdP_sShutter[i] = "";
                cdpAgc[i] = "";
                CdP_sSensup[i] = "";
                CdP_sWhitebal[i] = "";
                cdpSd3[i] = "";
                CdP_sMaskArea[i] = "";

                cgi_bin_setdata[i] = "";
            }

            // nt304Count is allocated here but not set in the reset loop below, so its slots keep
            // the int default of 0.
            retry       			   = new int[SaCamStdafx2.CAMERA_MAX];
            retry_tim                  = new int[SaCamStdafx2.CAMERA_MAX];
            timeout_timer              = new int[SaCamStdafx2.CAMERA_MAX];
            start_1st                  = new bool[SaCamStdafx2.CAMERA_MAX];
            timer_pause                = new bool[SaCamStdafx2.CAMERA_MAX];
            end_net                    = new bool[SaCamStdafx2.CAMERA_MAX];
            cnt_cam_evr1               = new int[SaCamStdafx2.CAMERA_MAX];
            ctx_cam_evr1               = new int[SaCamStdafx2.CAMERA_MAX];
            cnt_cam_evr2               = new int[SaCamStdafx2.CAMERA_MAX];
            ctx_cam_evr2               = new int[SaCamStdafx2.CAMERA_MAX];
            verup_before               = new int[SaCamStdafx2.CAMERA_MAX];
            rx_timer                   = new int[SaCamStdafx2.CAMERA_MAX];
            nt304Count                 = new int[SaCamStdafx2.CAMERA_MAX];
            tEthe_http_GET_xx          = new http_GET_xx[SaCamStdafx2.CAMERA_MAX];
            tEthe_http_POST_x          = new http_POST_x[SaCamStdafx2.CAMERA_MAX];
            tEthe_http_POST_e1         = new http_POST_e1[SaCamStdafx2.CAMERA_MAX];
            tEthe_http_POST_e2         = new http_POST_e2[SaCamStdafx2.CAMERA_MAX];
            tEthe_ftp_Up_Down          = new ftp_Up_Down[SaCamStdafx2.CAMERA_MAX];
            tEthe_icmp_ping_x          = new icmp_ping_x[SaCamStdafx2.CAMERA_MAX];
            threads                    = new Thread[SaCamStdafx2.CAMERA_MAX];

            IPAddress		   		   = new string[SaCamStdafx2.CAMERA_MAX];
            UserName		   		   = new string[SaCamStdafx2.CAMERA_MAX];
            PassWord		   		   = new string[SaCamStdafx2.CAMERA_MAX];
            Authoriza		   		   = new string[SaCamStdafx2.CAMERA_MAX];
            SetUpOLD_CM				   = new string[SaCamStdafx2.CAMERA_MAX];
            SetUpOLD_PC		   		   = new string[SaCamStdafx2.CAMERA_MAX];
            SetUpNEW_CM		   		   = new string[SaCamStdafx2.CAMERA_MAX];
            SetUpNEW_PC		   		   = new string[SaCamStdafx2.CAMERA_MAX];
            SetUpTMP		   		   = new string[SaCamStdafx2.CAMERA_MAX];
            FILEPATH		   		   = new string[SaCamStdafx2.CAMERA_MAX];
            PORTnumber		   		   = new int[SaCamStdafx2.CAMERA_MAX];
            mode			   		   = new int[SaCamStdafx2.CAMERA_MAX];
            stepModes					= new int[SaCamStdafx2.CAMERA_MAX];
            camEvrNumbers	   		   = new int[SaCamStdafx2.CAMERA_MAX];
            iFtpServer		   		   = new string[SaCamStdafx2.CAMERA_MAX];
            giSpeed			   		   = new string[SaCamStdafx2.CAMERA_MAX];
            iBandWidth		   		   = new string[SaCamStdafx2.CAMERA_MAX];
            sLocation		   		   = new string[SaCamStdafx2.CAMERA_MAX];
            sFileName		   		   = new string[SaCamStdafx2.CAMERA_MAX];
            sSaveFileName	   		   = new string[SaCamStdafx2.CAMERA_MAX];
            giSpeed_old		   		   = new string[SaCamStdafx2.CAMERA_MAX];
            sCommunity		   		   = new string[SaCamStdafx2.CAMERA_MAX];
            sName			   		   = new string[SaCamStdafx2.CAMERA_MAX];
            sContact		   		   = new string[SaCamStdafx2.CAMERA_MAX];
            Dhcp			   		   = new int[SaCamStdafx2.CAMERA_MAX];
            IpAddr			   		   = new int[SaCamStdafx2.CAMERA_MAX];
            SubNetMask		   		   = new int[SaCamStdafx2.CAMERA_MAX];
            DefaultGateWay	   		   = new int[SaCamStdafx2.CAMERA_MAX];
            HttpPortNum		   		   = new int[SaCamStdafx2.CAMERA_MAX];
            Dns				   		   = new int[SaCamStdafx2.CAMERA_MAX];
            PriServer		   		   = new int[SaCamStdafx2.CAMERA_MAX];
            SecServer		   		   = new int[SaCamStdafx2.CAMERA_MAX];
            versionChecked             = new bool[SaCamStdafx2.CAMERA_MAX];

            for (int i = 0; i < SaCamStdafx2.CAMERA_MAX; i++)
            {
                retry[i] = 0;
                retry_tim[i] = 0;
                timeout_timer[i] = 0;
                start_1st[i] = false;
                timer_pause[i] = false;
                end_net[i] = false;
                cnt_cam_evr1[i] = 0;
                ctx_cam_evr1[i] = 0;
                cnt_cam_evr2[i] = 0;
                ctx_cam_evr2[i] = 0;
                verup_before[i] = 0;
                rx_timer[i] = 0;

                tEthe_http_GET_xx[i] = null;				
                tEthe_http_POST_x[i] = null;		
                tEthe_http_POST_e1[i] = null;		
                tEthe_http_POST_e2[i] = null;		
                tEthe_ftp_Up_Down[i] = null;			
                tEthe_icmp_ping_x[i] = null;			
                threads[i] = null;					
                IPAddress[i] = null;					
                UserName[i] = null;					
                PassWord[i] = null;					
                Authoriza[i] = null;					
                SetUpOLD_CM[i] = null;				
                SetUpOLD_PC[i] = null;				
                SetUpNEW_CM[i] = null;				
                SetUpNEW_PC[i] = null;				
                SetUpTMP[i] = null;					
                FILEPATH[i] = null;					
                PORTnumber[i] = 0;					
                mode[i] = 0;							
                // -1 means no mode is saved yet; the field comment says this slot keeps the mode
                // that was running while a ping is in progress.
                stepModes[i] = -1;
                camEvrNumbers[i] = 0;					
                iFtpServer[i] = null;					
                giSpeed[i] = null;					
                iBandWidth[i] = null;					
                sLocation[i] = null;					
                sFileName[i] = null;					
                sSaveFileName[i] = null;				
                giSpeed_old[i] = null;
                sCommunity[i] = null;					
                sName[i] = null;						
                sContact[i] = null;					
                Dhcp[i] = 0;							
                IpAddr[i] = 0;						
                SubNetMask[i] = 0;					
                DefaultGateWay[i] = 0;				
                HttpPortNum[i] = 0;					
                Dns[i] = 0;							
                PriServer[i] = 0;						
                SecServer[i] = 0;

                versionChecked[i] = false;
            }

            // kiki_num becomes the highest checked slot plus one. For example, with slots 0 and 2
            // checked and slot 1 not, it becomes 3, and slot 1 is still visited but skipped. If no
            // slot is checked, it stays at CAMERA_MAX as set by the constructor, and the first
            // tick lowers it to 0.
            for (int i = 0; i < SaCamStdafx2.CAMERA_MAX; i++)
            {
                if (SaCamStdafx2.ether_cam[i].check == true)
                {
                    kiki_num = (i + 1);
                }
            }

            // Elapsed is raised on a thread-pool thread every 500 ms, so each countdown value
            // counts in half-seconds.
            Timer1 = new System.Timers.Timer();
            Timer1.Elapsed += new System.Timers.ElapsedEventHandler(timer1_Tick);
            Timer1.Interval = 500;

            Timer1.Enabled = true;
        }
        #endregion

        #region メインタイマイベント
        //*************************************/
        //timer&&event                         /
        //*************************************/
        private void timer1_Tick(object source, ElapsedEventArgs e)
        {
            // Skips this tick if the previous one has not yet cleared f_nest, so a slow tick is
            // not entered a second time. Clearing the flag after timer1_Tick2 returns lets the
            // next tick run.
            if (f_nest == false)
            {
                f_nest = true;
                timer1_Tick2();
                f_nest = false;
            }
        }

        /// <summary>
        /// Created and started in Initialize, turned off by timer1_Tick2 when the camera check
        /// fails, and turned off by Stop_UpDownLoadExe.
        /// </summary>
        System.Timers.Timer Timer1;

        /// <summary>
        /// Runs one tick: the check and countdown block, then one step of each enabled camera's
        /// model routine. The model routines talk to this method through end_net and timer_pause.
        /// </summary>
        private void timer1_Tick2()
        {
            bool	cstt = true;
            int		i;

            // mabiki is set to 0 here and raised back to 1 at the end of the tick, so as written
            // this block runs on every tick (1 → 0 → 1). If it returns early, mabiki stays 0, but
            // the timer is already off.
            if (mabiki >= 1)
            {
                mabiki = 0;

                // Any negative result disables the timer and ends the tick. -2 is handled the same
                // way as other negative values, and after this no more ticks run until Timer1 is
                // enabled again.
                int result = exe_camera_check();
                if (result == -2)
                {
                    Timer1.Enabled = false;
                    return;
                }
                if (result < 0)
                {
                    Timer1.Enabled = false;
                    return;
                }

                //--- タイマ減算 ---
                int g = 0;
                // Countdowns stop at 0 and rx_timer stops at 100, which is 50 seconds at one tick
                // per 500 ms. A slot whose timer_pause was set during the previous tick keeps its
                // values for this tick.
                for (i = 0; i < kiki_num; i++)
                {
                    if (timer_pause[i] == false)
                    {
                        if (timeout_timer[i] != 0) timeout_timer[i]--;  // 0以下には行かない
                        if (retry_tim[i] != 0) retry_tim[i]--;        // 0以下には行かない

                        if (rx_timer[i] < 100) rx_timer[i]++;
                    }
                    if (SaCamStdafx2.ether_cam[i].check == true)
                    {
                        g = i + 1;
                    }
                }
                // The scan runs only below the current kiki_num, so this can lower the slot count
                // but never raise it. A camera enabled later in a slot above the last enabled one
                // is not picked up by this loop.
                kiki_num = g;				//1以降が設定なしの場合の通信を防ぐ

            }

            // Brings mabiki back to 1 so the next tick runs the check and countdown block again.
            mabiki++;

            //--- 終了カメラのタグを初期化 ---
            for (i = 0; i < kiki_num; i++)
            {
                // Both flags are cleared before the model routine runs, so only a flag set during
                // this call counts. A timer_pause set here freezes that slot's countdowns in the
                // next tick's block, and is then cleared again.
                end_net[i] = false;
                timer_pause[i] = false;

                if (SaCamStdafx2.ether_cam[i].check == true)
                {
                    // The model routine is chosen by cam_inf; a checked camera whose cam_inf is
                    // none of 3, 1, 2, 0, 12, 8, 10 or 6 gets no step.
                    if (SaCamStdafx2.ether_cam[i].cam_inf == 3)  //NS202
                    {
                        NS202_prog(i);
                    }
                    else if (SaCamStdafx2.ether_cam[i].cam_inf == 1)   //NP244
                    {
                        NP244_prog(i);
                    }
                    else if (SaCamStdafx2.ether_cam[i].cam_inf == 2)   //NP1000
                    {
                        NP1000_prog(i);
                    }
                    else if (SaCamStdafx2.ether_cam[i].cam_inf == 0)	  //NF284
                    {
                        NF284_prog(i);
                    }
                    else if (SaCamStdafx2.ether_cam[i].cam_inf == 12)	  //NT304
                    {
                        NT304_prog(i);
                    }
                    else if (SaCamStdafx2.ether_cam[i].cam_inf == 8)	  //NF302
                    {
                        NF302_prog(i);
                    }
                    else if (SaCamStdafx2.ether_cam[i].cam_inf == 10)	  //NP502
                    {
                        NP502_prog(i);
                    }
                    else if (SaCamStdafx2.ether_cam[i].cam_inf == 6)	  //NS950
                    {
                        NS950_prog(i);
                    }

                    // When a model routine sets end_net, the scan starts over. i becomes 0 and the
                    // loop then adds 1, so slots from 1 up are visited again and slot 0 is not.
                    // For example, if end_net is set at i = 3, the next slot handled is 1.
                    if (end_net[i] == cstt)
                    {
                        i = 0;
                    }
                }

            }

        }
        #endregion


        #region カメラ個別機能
        //0
        private int start_DownloadCAMINF(int i)
        {
            // Builds a GET for the camera info file using this slot's address, login and port, and
            // runs it on its own thread. The worker and the thread replace whatever this slot held
            // before, and the method always returns 0.
            tEthe_http_GET_xx[i] = new http_GET_xx("/cgi-bin/getinfo?FILE=1", IPAddress[i], UserName[i], PassWord[i], (UInt16)PORTnumber[i]);
            SACamControl c = xsaCamControl;
            // Bit 0x001 of HttpRetryCgi turns on the shared timeout and retry settings for this
            // request; when it is clear, the worker keeps its own defaults.
            if ((c.HttpRetryCgi & 0x001) != 0)
            {
                tEthe_http_GET_xx[i].HttpTimeout       = c.HttpTimeout;
                tEthe_http_GET_xx[i].HttpRetryInterval = xsaCamControl.HttpRetryInterval;
                tEthe_http_GET_xx[i].HttpRetryCnt      = xsaCamControl.HttpRetryCnt;
            }            
            // Only the latest thread per slot is kept in threads[i]; this is the reference
            // Stop_Thrd receives the slot index for.
            threads[i] = new System.Threading.Thread(new System.Threading.ThreadStart(tEthe_http_GET_xx[i].Start));
            threads[i].Name = "DownloadCAMINF";
            threads[i].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[i].Start();
            return 0;
        }

        //1
        private int start_ftp_Up(int i)
        {
            // Upload (direction 0) of SetUpNEW_CM from the local side SetUpNEW_PC, with "C:\\" as
            // the remote root. The slot index is passed along so the worker can report back for
            // this camera.
            tEthe_ftp_Up_Down[i] = new ftp_Up_Down(IPAddress[i], UserName[i], PassWord[i], "C:\\", SetUpNEW_CM[i], FILEPATH[i], SetUpNEW_PC[i], 0, i);		//0=UPLOAD
            threads[i] = new Thread(new ThreadStart(tEthe_ftp_Up_Down[i].Start));
            threads[i].Name = "ftp_Up_Up";
            threads[i].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[i].Start();
            return 0;
        }

        //2
        private int start_ftp_Down(int i)
        {
            // Download (direction 1) into the OLD pair of paths, SetUpOLD_CM and SetUpOLD_PC,
            // which is the opposite direction from start_ftp_Up.
            tEthe_ftp_Up_Down[i] = new ftp_Up_Down(IPAddress[i], UserName[i], PassWord[i], "C:\\", SetUpOLD_CM[i], FILEPATH[i], SetUpOLD_PC[i], 1, i);		//1=DOWNLOAD
            threads[i] = new System.Threading.Thread(new System.Threading.ThreadStart(tEthe_ftp_Up_Down[i].Start));
            threads[i].Name = "ftp_Up_Down";
            threads[i].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[i].Start();
            return 0;
        }

        //sNT304S
        private int start_ftp_Up_NT304(int i)
        {
            // Same as start_ftp_Up, but the remote root is "/config" and the thread runs Start304
            // instead of Start.
            tEthe_ftp_Up_Down[i] = new ftp_Up_Down(IPAddress[i], UserName[i], PassWord[i], "/config", SetUpNEW_CM[i], FILEPATH[i], SetUpNEW_PC[i], 0, i);
            threads[i] = new System.Threading.Thread(new System.Threading.ThreadStart(tEthe_ftp_Up_Down[i].Start304));
            threads[i].Name = "ftp_Up_Up";
            threads[i].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[i].Start();
            return 0;
        }
        private int start_ftp_Down_NT304(int i)
        {
            // Same as start_ftp_Down, but the remote root is "/config" and the entry point is
            // Start304.
            tEthe_ftp_Up_Down[i] = new ftp_Up_Down(IPAddress[i], UserName[i], PassWord[i], "/config", SetUpOLD_CM[i], FILEPATH[i], SetUpOLD_PC[i], 1, i);		//1=DOWNLOAD
            threads[i] = new System.Threading.Thread(new System.Threading.ThreadStart(tEthe_ftp_Up_Down[i].Start304));
            threads[i].Name = "ftp_Up_Down";
            threads[i].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[i].Start();
            return 0;
        }
        //sNT304E

        //3 -Addr,Id
        private int start_http_POST_set_server(int c, string para)
        {
            // Each POST helper from here on has the same pattern. It posts the caller's para
            // string to one cgi-bin path, using this slot's login and port, on a new thread kept
            // in threads[c]. These helpers never apply the HttpRetryCgi settings, and each returns
            // 0 at once, without waiting for the result.
            tEthe_http_POST_x[c] = new http_POST_x("/cgi-bin/set_server", IPAddress[c], UserName[c], PassWord[c], para, (UInt16)PORTnumber[c]);
            threads[c] = new Thread(new ThreadStart(tEthe_http_POST_x[c].Start));
            threads[c].Name = "_cgi_bin_set_server";
            threads[c].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[c].Start();
            return 0;
        }
        //3j cgi_bin/reg_user
        private int start_http_POST_reg_user(int c, string para)
        {
            tEthe_http_POST_x[c] = new http_POST_x("/cgi-bin/reg_user", IPAddress[c], UserName[c], PassWord[c], para, (UInt16)PORTnumber[c]);
            threads[c] = new Thread(new ThreadStart(tEthe_http_POST_x[c].Start));
            threads[c].Name = "_cgi_bin_reg_user";
            threads[c].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[c].Start();
            return 0;
        }


        //4 -Snmp
        private int start_http_POST_set_snmp(int c, string para)
        {
            tEthe_http_POST_x[c] = new http_POST_x("/cgi-bin/set_snmp", IPAddress[c], UserName[c], PassWord[c], para, (UInt16)PORTnumber[c]);
            threads[c] = new Thread(new ThreadStart(tEthe_http_POST_x[c].Start));
            threads[c].Name = "_cgi_bin_set_snmp";
            threads[c].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[c].Start();
            return 0;
        }

//sOPT
        public int start_http_POST_set_camfunc(int c, string para)
        {
            // Public, unlike most of the helpers, so it can be called from outside the class.
            tEthe_http_POST_x[c] = new http_POST_x("/cgi-bin/set_camfunc", IPAddress[c], UserName[c], PassWord[c], para, (UInt16)PORTnumber[c]);
            threads[c] = new Thread(new ThreadStart(tEthe_http_POST_x[c].Start));
            threads[c].Name = "_cgi_bin_set_camfunc";
            threads[c].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[c].Start();
            return 0;
        }

        //5 -Cameraid表示切
        private int start_http_POST_camid_display(int c, string para)
        {
            // Posts to the same set_basic path as start_http_POST_cgi_set_basic and differs only
            // in the thread name.
            tEthe_http_POST_x[c] = new http_POST_x("/cgi-bin/set_basic", IPAddress[c], UserName[c], PassWord[c], para, (UInt16)PORTnumber[c]);
            threads[c] = new Thread(new ThreadStart(tEthe_http_POST_x[c].Start));
            threads[c].Name = "_cgi_camid_display";
            threads[c].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[c].Start();
            return 0;
        }

        //5 -DNR等
        private int start_http_POST_image_adjust(int c, string para)
        {
            tEthe_http_POST_x[c] = new http_POST_x("/cgi-bin/image_adjust", IPAddress[c], UserName[c], PassWord[c], para, (UInt16)PORTnumber[c]);
            threads[c] = new Thread(new ThreadStart(tEthe_http_POST_x[c].Start));
            threads[c].Name = "_cgi_bin_image_adjust";
            threads[c].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[c].Start();
            return 0;
        }

        //6 -時刻調整
        public int start_http_POST_time(int c, string para)
        {
            // Public, like start_http_POST_set_camfunc, so a caller outside the class can start a
            // time POST for a slot.
            tEthe_http_POST_x[c] = new http_POST_x("/cgi-bin/time", IPAddress[c], UserName[c], PassWord[c], para, (UInt16)PORTnumber[c]);
            threads[c] = new Thread(new ThreadStart(tEthe_http_POST_x[c].Start));
            threads[c].Name = "_cgi_bin_time_adjust";
            threads[c].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[c].Start();
            return 0;
        }

        //8 -本体リレーCH1
        private int start_http_POST_cam_evr1(int c)
        {
            // The relay channel 1 POST takes no para string; the slot index is passed instead.
            tEthe_http_POST_e1[c] = new http_POST_e1("/cgi-bin/cam_evr", IPAddress[c], UserName[c], PassWord[c], c, (UInt16)PORTnumber[c]);
            threads[c] = new Thread(new ThreadStart(tEthe_http_POST_e1[c].Start));
            threads[c].Name = "_cgi_bin_cam_evr1";
            threads[c].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[c].Start();
            return 0;
        }
        //9 -本体リレーCH2
        private int start_http_POST_cam_evr2(int c)
        {
            // The channel 2 worker receives the slot index twice, in its fifth and last arguments.
            tEthe_http_POST_e2[c] = new http_POST_e2("/cgi-bin/cam_evr", IPAddress[c], UserName[c], PassWord[c], c, (UInt16)PORTnumber[c], c);
            threads[c] = new Thread(new ThreadStart(tEthe_http_POST_e2[c].Start));
            threads[c].Name = "_cgi_bin_cam_evr2";
            threads[c].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[c].Start();
            return 0;
        }


        //H -本体の再起動 
        private int start_http_POST_initial(int c, string para)
        {
            tEthe_http_POST_x[c] = new http_POST_x("/cgi-bin/initial", IPAddress[c], UserName[c], PassWord[c], para, (UInt16)PORTnumber[c]);
            threads[c] = new Thread(new ThreadStart(tEthe_http_POST_x[c].Start));
            threads[c].Name = "_cgi_bin_image_adjust";
            threads[c].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[c].Start();
            return 0;
        }

        //19
        private int start_icmp_ping(int i, int timer)
        {
            // Starts a ping of this slot's address; timer is passed straight to the icmp_ping_x
            // worker.
            tEthe_icmp_ping_x[i] = new icmp_ping_x(IPAddress[i], timer);
            threads[i] = new Thread(new ThreadStart(tEthe_icmp_ping_x[i].Start));
            threads[i].Name = "start_icmp_ping";
            threads[i].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[i].Start();
            return 0;
        }

        //20
        private int start_setup_network(int i)
        {
            tEthe_http_GET_xx[i] = new http_GET_xx("/admin/setup_network.html", IPAddress[i], UserName[i], PassWord[i], (UInt16)PORTnumber[i]);
            SACamControl c = xsaCamControl;
            // Bit 0x002 of HttpRetryCgi controls the shared timeout and retry settings for the
            // network page.
            if ((c.HttpRetryCgi & 0x002) != 0)
            {
                tEthe_http_GET_xx[i].HttpTimeout       = c.HttpTimeout;
                tEthe_http_GET_xx[i].HttpRetryInterval = xsaCamControl.HttpRetryInterval;
                tEthe_http_GET_xx[i].HttpRetryCnt      = xsaCamControl.HttpRetryCnt;
            }           
            threads[i] = new Thread(new ThreadStart(tEthe_http_GET_xx[i].Start));
            threads[i].Name = "setup_network";
            threads[i].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[i].Start();
            return 0;
        }


        //21
        private int start_setup_snmp(int i)
        {
            tEthe_http_GET_xx[i] = new http_GET_xx("/admin/setup_snmp.html", IPAddress[i], UserName[i], PassWord[i], (UInt16)PORTnumber[i]);
            SACamControl c = xsaCamControl;
            // Bit 0x004 of HttpRetryCgi controls them for the SNMP page.
            if ((c.HttpRetryCgi & 0x004) != 0)
            {
                tEthe_http_GET_xx[i].HttpTimeout       = c.HttpTimeout;
                tEthe_http_GET_xx[i].HttpRetryInterval = xsaCamControl.HttpRetryInterval;
                tEthe_http_GET_xx[i].HttpRetryCnt      = xsaCamControl.HttpRetryCnt;
            }
            threads[i] = new Thread(new ThreadStart(tEthe_http_GET_xx[i].Start));
            threads[i].Name = "setup_snmp";
            threads[i].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[i].Start();
            return 0;
        }

        //24-Network
        private int start_http_POST_network(int c, string para)
        {
            tEthe_http_POST_x[c] = new http_POST_x("/cgi-bin/network", IPAddress[c], UserName[c], PassWord[c], para, (UInt16)PORTnumber[c]);
            threads[c] = new Thread(new ThreadStart(tEthe_http_POST_x[c].Start));
            threads[c].Name = "_cgi_bin_network";
            threads[c].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[c].Start();
            return 0;
        }

        //25  -bandwidth
        private int start_http_POST_set_bandwidth(int c, string para)
        {
            tEthe_http_POST_x[c] = new http_POST_x("/cgi-bin/set_bandwidth", IPAddress[c], UserName[c], PassWord[c], para, (UInt16)PORTnumber[c]);
            threads[c] = new Thread(new ThreadStart(tEthe_http_POST_x[c].Start));
            threads[c].Name = "_cgi_bin_set_bandwidth";
            threads[c].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[c].Start();
            return 0;
        }
        
        //26 -get setdata
        private int start_http_GET_cgi_setdata(int c)
        {
            tEthe_http_GET_xx[c] = new http_GET_xx("/cgi-bin/setdata", IPAddress[c], UserName[c], PassWord[c], (UInt16)PORTnumber[c]);
            SACamControl c0 = xsaCamControl;
            // Bit 0x010 controls the settings for the setdata GET. No bit 0x008 is read by the
            // shown methods.
            if ((c0.HttpRetryCgi & 0x010) != 0)
            {
                tEthe_http_GET_xx[c].HttpTimeout       = c0.HttpTimeout;
                tEthe_http_GET_xx[c].HttpRetryInterval = xsaCamControl.HttpRetryInterval;
                tEthe_http_GET_xx[c].HttpRetryCnt      = xsaCamControl.HttpRetryCnt;
            }        
            threads[c] = new Thread(new ThreadStart(tEthe_http_GET_xx[c].Start));
            threads[c].Name = "cgi_setdata";
            threads[c].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[c].Start();
            return 0;
        }

        //27 -cgi basic
        private int start_http_POST_cgi_set_basic(int c, string para)
        {
            tEthe_http_POST_x[c] = new http_POST_x("/cgi-bin/set_basic", IPAddress[c], UserName[c], PassWord[c], para, (UInt16)PORTnumber[c]);
            threads[c] = new Thread(new ThreadStart(tEthe_http_POST_x[c].Start));
            threads[c].Name = "_cgi_bin_set_basic";
            threads[c].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[c].Start();
            return 0;
        }

        //28 -サ－バ通報設定
        private int start_http_POST_cgi_xml_alm(int c, string para)
        {
            tEthe_http_POST_x[c] = new http_POST_x("/cgi-bin/xml_alm", IPAddress[c], UserName[c], PassWord[c], para, (UInt16)PORTnumber[c]);
            threads[c] = new Thread(new ThreadStart(tEthe_http_POST_x[c].Start));
            threads[c].Name = "_cgi_bin_xml_alm";
            threads[c].Priority = System.Threading.ThreadPriority.AboveNormal;
            threads[c].Start();
            return 0;
        }
        #endregion

        #region Public Prop
        /// <summary>
        /// Builds the CSV name under which a slot's downloaded info is saved, and logs it. ss must
        /// not be null, because IndexOf is called on it directly.
        /// </summary>
        public string SetInfoFileName(int c, string ss)
        {
            string s;

            // The name is the text after "NAME=" up to the next CRLF. s2 stays -1 when "NAME=" is
            // missing.
            int s1 = ss.IndexOf("NAME=", 0);
            int s2 = -1;
            if (s1 >= 0)
            {
                s1 += 5;
                s2 = ss.IndexOf("\r\n", s1);
            }

            // An empty name fails here because s1 equals s2. For example, "NAME=\r\n" gives
            // "FileError".
            if ((s1 >= 0) && (s2 >= 0) && (s1 < s2))
            {
                // For ss containing "NAME=Cam1\r\n" and version text V, the result is "Cam1_" +
                // IPAddress[c] + "_vV.csv".
                s = ss.Substring(s1, s2 - s1);
                s = s + "_";
                s = s + IPAddress[c];					//IPAddr
                s = s + "_v";
                s = s + SaCamStdafx2.get_ss_camVersion(c);	//Version
                s = s + ".csv";
                SaCamStdafx2.ssFileWrite(c, "getinfo FileName：[" + s + "]");
                return s;
            }
            return "FileError";
        }
//sNT304
        public string SetInfoFileNameNT304(int c, string ss)
        {
            // Same parse as SetInfoFileName, but null or empty input is accepted, and the result
            // has no ".csv" extension.
            if (string.IsNullOrEmpty(ss) == false)
            {
                string s;

                int s1 = ss.IndexOf("NAME=", 0);
                int s2 = -1;
                if (s1 >= 0)
                {
                    s1 += 5;
                    s2 = ss.IndexOf("\r\n", s1);
                }

                if ((s1 >= 0) && (s2 >= 0) && (s1 < s2))
                {
                    s = ss.Substring(s1, s2 - s1);
                    s = s + "_";
                    s = s + IPAddress[c];					//IPアドレス
                    s = s + "_v";
                    s = s + SaCamStdafx2.get_ss_camVersion(c);
                    SaCamStdafx2.ssFileWrite(c, "getinfo FileName：[" + s + "]");
                    return s;
                }
            }
                // The NT304 path uses its own error string, so callers can tell this failure apart
                // from "FileError".
                return "NT3x4_FolderNameError";
        }
//sNT304
        public string GetInfoFileName(int c)
        {
            // sSaveFileName starts as null in Initialize, so this returns "FileError" until some
            // other code stores a name for the slot.
            if (sSaveFileName[c] == null)
            {
                SaCamStdafx2.ssFileWrite(c, "GetInfoFileName() Error");
                return "FileError";
            }
            else
            {
                return sSaveFileName[c];
            }
        }

        /// <summary>
        /// コントロール開始時にコール
        /// </summary>
        public int CheckCommStatus(int c)
        {
            int n;
            
            // Returns the slot's current mode as is. Stop_UpDownLoadExe sets it to -3 for every
            // scanned slot.
            n = mode[c];

            return n;
        }

        public static int CheckCommErrors(int c)
        {
            // Reads the error value kept in the shared SaCamStdafx2.ether_cam table, not in this
            // instance; it returns the same value as GetCommErrors.
            return SaCamStdafx2.ether_cam[c].error;
        }



        /// <summary>
        /// SACamStatus.startの直後にコール
        /// </summary>
        public void CheckSet_start_1st(int c, int rc)
        {
            // Any rc other than 23 marks the slot as started. Nothing in this method sets the flag
            // back to false, and Initialize is what clears it.
            if (rc != 23)
            {
                start_1st[c] = true;
            }
         }
        //sNS950
        public bool CheckCommStatusExe(int c)
        {
            // Returns the flag set by CheckSet_start_1st.
            return start_1st[c];
        }

        /// <summary>
        /// SACamStatus.startの後にコール
        /// </summary>
        public static int GetCommErrors(int c)
        {
            return SaCamStdafx2.ether_cam[c].error;
        }


        /// <summary>
        /// OnClose()にコール
        /// </summary>
        public void Stop_UpDownLoadExe()
        {
            int i;

            // The timer is turned off first, so no new tick starts while the workers are stopped.
            // A tick already running can still finish.
            Timer1.Enabled = false;
            
            
            // Only slots below the current kiki_num are stopped and given mode -3; slots above it
            // keep their mode.
            for (i = 0; i < kiki_num; i++)
            {
                Stop_Thrd(i);
                mode[i] = -3;

            }

            // Called once after every scanned slot has been stopped.
            SaCamStdafx2.zSetProcessWorkingSetSize();
        }
        #endregion



        #region Verチェック状態
        public bool GetCheckVer(int c)
        {
            // Returns the slot's version-checked flag, which Initialize sets to false.
            return versionChecked[c];
        }
        #endregion
        public UpDownLoadExe(SACamControl saCamControl, int md, int UpDnMode, Lorvolin.Bus.AdminConsole.AcRecCtrl.SARecControl saRecControl)	// Constructor
        {
            //Do not add any initialization after calling Initialize()
            st_mode = md;
            // The arguments are stored before Initialize runs, because the timer it starts can
            // tick at once and use xsaCamControl.
            xUpDnMode = UpDnMode;
            xsaRecControl = saRecControl;
            xsaCamControl = saCamControl;

            // Starts at CAMERA_MAX so that, if no camera is checked, Initialize leaves every slot
            // in range for the first tick's scan.
            kiki_num = SaCamStdafx2.CAMERA_MAX;
            Initialize();
        }

        /// <summary>
        /// Tick phase counter: set to 1 by Initialize, set to 0 inside the check block, and raised
        /// again at the end of each tick.
        /// </summary>
        private int mabiki;
        /// <summary>
        /// One past the highest enabled slot. It bounds every per-camera loop in the tick and in
        /// Stop_UpDownLoadExe.
        /// </summary>
        private int kiki_num;
        private int st_mode;
        /// <summary>
        /// Set for the length of one timer1_Tick2 call, so that overlapping Elapsed events are
        /// dropped.
        /// </summary>
        bool f_nest;

        int[] retry;
        int[] retry_tim;
        /// <summary>
        /// Countdowns in 500 ms ticks. They stop at 0 and hold while timer_pause is set for the
        /// slot.
        /// </summary>
        int[] timeout_timer;
        bool[] start_1st;
        bool[] timer_pause;
        /// <summary>
        /// Set by a model routine to make the current scan start over from slot 1.
        /// </summary>
        bool[] end_net;
        int[] cnt_cam_evr1;
        int[] ctx_cam_evr1;
        int[] cnt_cam_evr2;
        int[] ctx_cam_evr2;
        int[] verup_before;
        /// <summary>
        /// Counts up once per tick and stops at 100.
        /// </summary>
        int[] rx_timer;
        int[] nt304Count;								// ユニット内カメラ通信リトライのカウンター

        int xUpDnMode;
        Lorvolin.Bus.AdminConsole.AcRecCtrl.SARecControl xsaRecControl;
        SACamControl xsaCamControl;

        /// <summary>
        /// The latest worker of each kind for each slot. A new start overwrites the previous entry
        /// without touching it.
        /// </summary>
        http_GET_xx[] tEthe_http_GET_xx;
        http_POST_x[] tEthe_http_POST_x;
        http_POST_e1[] tEthe_http_POST_e1;
        http_POST_e2[] tEthe_http_POST_e2;
        ftp_Up_Down[] tEthe_ftp_Up_Down;
        icmp_ping_x[] tEthe_icmp_ping_x;
        /// <summary>
        /// One thread reference per slot, shared by all kinds of worker, so a slot can hold only
        /// one tracked job at a time.
        /// </summary>
        Thread[] threads;

        string[] IPAddress;
        string[] UserName;
        string[] PassWord;
        string[] Authoriza;
        string[] SetUpOLD_CM;
        string[] SetUpOLD_PC;
        string[] SetUpNEW_CM;
        string[] SetUpNEW_PC;
        string[] SetUpTMP;
        string[] FILEPATH;
        int[] PORTnumber;
        /// <summary>
        /// Per-slot state read by CheckCommStatus and set to -3 on stop.
        /// </summary>
        int[] mode;
        int[] stepModes;			// PING実行中のモードを退避
        int[] camEvrNumbers;
        string[] iFtpServer;
        string[] giSpeed;
        string[] giSpeed_old;
        string[] iBandWidth;
        string[] sLocation;
        string[] sCommunity;
        string[] sName;
        string[] sContact;
        string[] sFileName;
        /// <summary>
        /// The saved info file name returned by GetInfoFileName; it is null until set.
        /// </summary>
        string[] sSaveFileName;
        int[] Dhcp;
        int[] IpAddr;
        int[] SubNetMask;
        int[] DefaultGateWay;
        int[] HttpPortNum;
        int[] Dns;
        int[] PriServer;
        int[] SecServer;
        bool[] versionChecked;
        /// <summary>
        /// Per-slot text for the setdata request, set to an empty string by Initialize.
        /// </summary>
        string[] cgi_bin_setdata;
        #region メンバー統合
        /* cgi/set_camfunc */
        string[] CfS_sCamname;
        /// <summary>
        /// Per-slot set_camfunc parameter strings, set to empty strings by Initialize.
        /// </summary>
        string[] CfS_sCamid;
        string[] CfS_sHome;
        string[] CfS_iSelfreturn;
        string[] CfS_sAtmode;
        string[] CfS_sImghold;
        string[] CfS_sTurnover;
        string[] CfS_sElzoom;
        string[] cfsCoordinates;
        string[] CfS_sTlimit;

        /* cgi/image_adjust */
        string[] cdpDnr;
        /// <summary>
        /// Per-slot image_adjust parameter strings, set to empty strings by Initialize.
        /// </summary>
        string[] CdP_sShutter;
        string[] cdpAgc;
        string[] CdP_sSensup;
        string[] CdP_sWhitebal;
        string[] cdpSd3;
        string[] CdP_sMaskArea;

        #endregion
    }
}
