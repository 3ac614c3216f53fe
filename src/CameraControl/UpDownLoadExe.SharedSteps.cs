using System;
using System.IO;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// The start of a camera slot, the save of its downloaded settings, and the steps the family
    /// tables name beside the ones written out per family: the upload's restore of the FTP server
    /// setting, NT304/314's user registration and NP1000's SNMP page read.
    /// </summary>
    public partial class UpDownLoadExe
    {
        /// <summary>
        /// Starts slot i: takes its address, HTTP port, user and password from
        /// SaCamStdafx2.ether_cam (where SACamControl's Start stored them), its work folder
        /// (DataPath\DllLog\) and FTP file names, and moves it to its first step (mode 2).
        /// </summary>
        /// <returns>0; -1 when the work folder cannot be made.</returns>
        private int up_down_start(int i)
        {
            IPAddress[i] = SaCamStdafx2.ether_cam[i].ip_addr;
            PORTnumber[i] = SaCamStdafx2.ether_cam[i].http_port;
            UserName[i] = SaCamStdafx2.ether_cam[i].addr;
            PassWord[i] = SaCamStdafx2.ether_cam[i].pass;
            FILEPATH[i] = Path.Combine(SharedInstance.DataPath, "DllLog") + Path.DirectorySeparatorChar;
            try
            {
                Directory.CreateDirectory(FILEPATH[i]);
            }
            catch (Exception ex)
            {
                SaCamStdafx2.ssFileWrite(i, "up_down_start: " + ex.Message);
                return -1;
            }
            set_FTP_file(i);
            SaCamStdafx2.ether_cam[i].error = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            SaCamStdafx2.ssFileWrite(i, "★Start [" + IPAddress[i] + ":" + PORTnumber[i] + "]");
            ChangeModeNo(i, 2, 0);
            return 0;
        }

        /// <summary>
        /// Settings file of slot c's download: DataPath\DllLog\&lt;c&gt;DownLoad_data.csv.
        /// </summary>
        public string DownloadDataFile(int c)
        {
            return FILEPATH[c] + c.ToString() + "DownLoad_data.csv";
        }

        /// <summary>
        /// Keeps slot i's downloaded setup file (FILEPATH + SetUpNEW_PC) as its download
        /// settings file (DownloadDataFile), which SACamControl saves per camera.
        /// </summary>
        private void save_download_data(int i)
        {
            try
            {
                File.Copy(FILEPATH[i] + SetUpNEW_PC[i], DownloadDataFile(i), true);
            }
            catch (Exception ex)
            {
                SaCamStdafx2.ssFileWrite(i, "save_download_data: " + ex.Message);
                SaCamStdafx2.ether_cam[i].error = DeviceCtrl.MakeDllRetCode(5007, 5008);
            }
        }

        /// <summary>
        /// Worker of the http_step running on each slot.
        /// </summary>
        private readonly http_worker[] m_StepWorker = new http_worker[SaCamStdafx2.CAMERA_MAX];

        /// <summary>
        /// One HTTP step: sub-step 0 starts the worker (start gives it), 1 polls it; on an answer
        /// it goes to nextMode, on a failure or a time-out (timeout x2 ticks after sending) the
        /// slot ends (mode -1) with errClass.
        /// </summary>
        private int http_step(int c, int timeout, Func<http_worker> start, string text, int errClass, int nextMode)
        {
            if (0 == stepModes[c])
            {
                Stop_Thrd(c);
                m_StepWorker[c] = start();
                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP " + text);
                ChangeModeNo(c, mode[c], 1);
                timeout_timer[c] = timeout * 2;
                return 0;
            }
            http_worker worker = m_StepWorker[c];
            int rt = worker.CheckExe();
            if (0 == rt)
            {
                if (HttpWorkerMarker.MAGIC_WORD != worker.CheckEnd())
                {
                    timeout_timer[c] = timeout * 2;
                }
                else if (0 == timeout_timer[c])
                {
                    SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP " + text + " time-out");
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(errClass, 5003);
                    ChangeModeNo(c, -1, 0);
                }
            }
            else if (1 == rt)
            {
                Stop_Thrd(c);
                ChangeModeNo(c, nextMode, 0);
            }
            else
            {
                SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP " + text + " error " + worker.CheckHttpState());
                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(errClass, worker.CheckHttpState());
                ChangeModeNo(c, -1, 0);
            }
            return 0;
        }

        /// <summary>
        /// Upload: sets the FTP server back to what the camera had before (POST set_server
        /// "ftpserver=" + iFtpServer), then goes to nextMode.
        /// </summary>
        private int u_cgi_set_server2(int c, int timeout, int nextMode)
        {
            string para = "ftpserver=" + iFtpServer[c];
            return http_step(c, timeout, delegate { start_http_POST_set_server(c, para); return tEthe_http_POST_x[c]; },
                             "POST /cgi-bin/set_server?" + para, 7006, nextMode);
        }

        /// <summary>NS202 upload mode 16: FTP server setting restored, then set_bandwidth (17).</summary>
        private int NS20x_u_cgi_set_server2(int c, int timeout) { return u_cgi_set_server2(c, timeout, 17); }
        /// <summary>NT304/314 upload mode 15: FTP server setting restored, then set_snmp (16).</summary>
        private int NT3x4_u_cgi_set_server2(int c, int timeout) { return u_cgi_set_server2(c, timeout, 16); }
        /// <summary>NP244 upload mode 9: FTP server setting restored, then set_bandwidth (10).</summary>
        private int NP24x_u_cgi_set_server2(int c, int timeout) { return u_cgi_set_server2(c, timeout, 10); }
        /// <summary>NP1000 upload mode 10: FTP server setting restored, then set_snmp (11).</summary>
        private int NP10x_cgi_set_server2(int c, int timeout) { return u_cgi_set_server2(c, timeout, 11); }
        /// <summary>NF284 upload mode 9: FTP server setting restored, then set_bandwidth (10).</summary>
        private int NF28x_u_cgi_set_server2(int c, int timeout) { return u_cgi_set_server2(c, timeout, 10); }
        /// <summary>NF302 upload mode 15: FTP server setting restored, then set_bandwidth (16).</summary>
        private int NF30x_u_cgi_set_server2(int c, int timeout) { return u_cgi_set_server2(c, timeout, 16); }
        /// <summary>NP502 upload mode 20: FTP server setting restored, then set_bandwidth (21).</summary>
        private int NP50x_u_cgi_set_server2(int c, int timeout) { return u_cgi_set_server2(c, timeout, 21); }
        /// <summary>NS950 upload mode 15: FTP server setting restored, then set_bandwidth (16).</summary>
        private int NS95x_u_cgi_set_server2(int c, int timeout) { return u_cgi_set_server2(c, timeout, 16); }

        /// <summary>
        /// NT304/314 upload mode 14: registers the administrator again (POST reg_user
        /// "name=&amp;password="), by which the camera is seen to be initialised, then mode 15.
        /// </summary>
        private int NT3x4_u_cgi_set_reg_user(int c, int timeout)
        {
            string para = "name=" + Uri.EscapeDataString(UserName[c]) + "&password=" + Uri.EscapeDataString(PassWord[c]);
            return http_step(c, timeout, delegate { start_http_POST_reg_user(c, para); return tEthe_http_POST_x[c]; },
                             "POST /cgi-bin/reg_user", 7012, 15);
        }

        /// <summary>
        /// NP1000 download mode 4: reads the SNMP page (/admin/setup_snmp.html), then mode 5.
        /// </summary>
        private int NP10x_GET_setup_snmp(int c, int timeout)
        {
            return http_step(c, timeout, delegate { start_setup_snmp(c); return tEthe_http_GET_xx[c]; },
                             "GET /admin/setup_snmp.html", 7017, 5);
        }
    }
}
