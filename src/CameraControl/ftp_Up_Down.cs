/*
 * Runs one FTP transfer job between a local folder and a camera, and reports its progress through
 * status codes that callers poll. Start moves a single file with ProtocolFtp, in the direction set
 * by the mode. Start304 moves every name in a model-dependent file table with ProtocolFtpExt. Both
 * take the ExecutiveParallel lock, set exe_code and end_code, and release the lock on every exit
 * path they reach. close, Stop and Dispose share the lock flag and the two connection fields, and
 * close nulls each one so it can be called more than once.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Lorvolin.Bus.AdminConsole.CameraControl;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;


namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	public class ftp_Up_Down : DeviceCtrl, IDisposable
	{
	    // ------ Variable ------ //
	    private string[] FTPFILETBL_3x4;
        /// <summary>
        /// True while this instance holds the ExecutiveParallel lock, so that each release path
        /// unlocks only once.
        /// </summary>
        private bool f_Lock = false;
        /// <summary>
        /// Set by Start304; close nulls it, and the Start304 loops stop at their next iteration
        /// when they see null.
        /// </summary>
        private ProtocolFtpExt pFtpExt = null;
        private ProtocolFtp cFtp = null;
        /// <summary>
        /// Index of the table entry Start304 is handling, read through get_nt304_ct.
        /// </summary>
        private int nt304_ct = 0;
        private int nStatusCode = 0;
	    private string Host;
	    private string user;
	    private string pass;
	    private string DriveD;
	    private string DriveS;
	    private string Source;
	    private string Dest;
	    /// <summary>
	    /// 1 means download from the camera; any other value means upload.
	    /// </summary>
	    private int up_down_mode = 0;
	    private int cc = 0;
        private int exe_code = 0;
		/// <summary>
		/// Stays -1 until a run finishes or Stop is called, so CheckEnd can tell a finished job
		/// from one still running.
		/// </summary>
		private int end_code = -1;


		public ftp_Up_Down(string xHost, string xuser, string xpass, string xDriveD, string xSource, string xDriveS, string xDest, int xsw, int xcc)
		{
			Host = xHost;
			user = xuser;
			pass = xpass;
			// xDriveD is stored in DriveS and xDriveS in DriveD; the transfer calls and log lines
			// use these fields as assigned here.
			DriveS = xDriveD;
			Source = xSource;
			DriveD = xDriveS;
			Dest = xDest;
			up_down_mode = xsw;
			cc = xcc;
            // Model numbers 17 through 21 select FTPFILETBL_314; any other model selects
            // FTPFILETBL_304.
            if (SaCamStdafx2.get_ModelNo(xcc) != 17 && SaCamStdafx2.get_ModelNo(cc) != 18 && SaCamStdafx2.get_ModelNo(cc) != 19 && SaCamStdafx2.get_ModelNo(cc) != 20 && SaCamStdafx2.get_ModelNo(cc) != 21)
            {
                this.FTPFILETBL_3x4 = SaCamStdafx2.FTPFILETBL_304;
            }
            else
            {
                this.FTPFILETBL_3x4 = SaCamStdafx2.FTPFILETBL_314;
            }

            Debug.WriteLine("Host    =" + Host);
            Debug.WriteLine("user    =" + user);
            // Only a mask is logged, and only when a password is present.
            Debug.WriteLine("pass    =" + (string.IsNullOrEmpty(pass) ? "" : "********"));
            Debug.WriteLine("DriveS  =" + DriveS);
            Debug.WriteLine("Source  =" + Source);
            Debug.WriteLine("DriveD  =" + DriveD);
            Debug.WriteLine("Dest    =" + Dest);
            Debug.WriteLine("up_down_mode =" + Convert.ToString(up_down_mode));
        }

        private void fd()
        {
            this.close();       // リソース解放し忘れ解消
        }

        public void Start()
        {
            // exe_code reads recCamCtrlExeFtp across the Lock call, then recCamCtrlOk while the
            // transfer runs.
            exe_code = (int)eExeCode.recCamCtrlExeFtp;
            f_Lock = true;
            Lock(LockKids.ExecutiveParallel, true);
            exe_code = (int)eExeCode.recCamCtrlOk;

	        int rc;
	        int nStatusCode=0;

            ProtocolFtp ftp = new ProtocolFtp(Host, 21);
            cFtp = ftp;
            ftp.UserName = user;
            ftp.Password = pass;
            ftp.TimeoutSend = 10000;
            ftp.TimeoutRecv = 20000;
            ftp.UsePassive = true;
            ftp.UseBinary = true;

            // Only the PutFile branch copies the status code into the field that CheckStatusCode
            // returns.
            if (up_down_mode == 1)
            {
                // On failure this returns without calling close, so cFtp stays set until close,
                // Stop or Dispose runs.
                rc = ftp.GetFile(DriveS, Source, DriveD, Dest, ref nStatusCode);
                Debug.WriteLine("■■■ GetFile()の戻り =[" + rc + "]");
                SaCamStdafx2.ssFileWrite(cc, "      □ GetFile(" + Source + ")の戻り =[" + rc + "]");
                if (!ftp.IsSuccess(rc))
                {
                    Debug.WriteLine("■■■ GetFile()の戻りがエラーだった");
                    exe_code = (int)eExeCode.recCamCtrlError;
                    if (f_Lock == true)
                    {
                        f_Lock = false;
                        Lock(LockKids.ExecutiveParallel, false);
                    }
                    return;
                }
                else
                {
                    Debug.WriteLine("■■■ GetFile()の戻りが正常終了だった");
                }
            }
            else
            {
                rc = ftp.PutFile(DriveD, Dest, DriveS, Source, ref nStatusCode);
                this.nStatusCode = nStatusCode;
                Debug.WriteLine("■■■ PutFile()の戻り =[" + rc + "]");
                SaCamStdafx2.ssFileWrite(cc, "      □ PutFile(" + Dest + ")の戻り =[" + rc + "]");
                if (!ftp.IsSuccess(rc))
                {
                    Debug.WriteLine("■■■ PutFile()の戻りがエラーだった");
                    exe_code = (int)eExeCode.recCamCtrlError;
                    if (f_Lock == true)
                    {
                        f_Lock = false;
                        Lock(LockKids.ExecutiveParallel, false);
                    }
                    return;
                }
                else
                {
                    Debug.WriteLine("■■■ PutFile()の戻りが正常終了だった");
                }
            }
            // Disposes cFtp and releases the lock before the success codes are set; the later
            // unlock check then finds f_Lock already false.
            close();

            this.end_code = (int)eExeCode.recCamCtrlOk;
            exe_code = (int)eExeCode.recCamCtrlEnd;

            if (f_Lock == true)
            {
                f_Lock = false;
                Lock(LockKids.ExecutiveParallel, false);
            }
        }

        public void Start304()
        {
            exe_code = (int)eExeCode.recCamCtrlExeFtp;
            f_Lock = true;
            Lock(LockKids.ExecutiveParallel, true);
            exe_code = (int)eExeCode.recCamCtrlOk;

	        int i, rc;
            string buf;

            ProtocolFtpExt ftp = new ProtocolFtpExt();
            pFtpExt = ftp;
            ftp.UseBinary = true;

            rc = ftp.Connect(ConvertIp.ToInt(Host), user, pass);

            if (!ftp.IsSuccess(rc))
            {
                exe_code = (int)eExeCode.recCamCtrlError;
                if (f_Lock == true)
                {
                    f_Lock = false;
                    Lock(LockKids.ExecutiveParallel, false);
                }
                return;
            }
            // Later transfers use plain file names, so they are relative to this remote directory.
            ftp.ChangeDirectory(DriveS); 
            if (up_down_mode == 1)
            {
                // The local path is DriveD, then cc, then the name; for example DriveD "C:\w\", cc
                // 3 and name "a.conf" give "C:\w\3a.conf".
                for (i = 0; i < FTPFILETBL_3x4.Length; i++)
                {
                    // A concurrent Stop or close nulls pFtpExt; the loop then disconnects and
                    // returns without changing exe_code, which Stop has already set to
                    // recCamCtrlError.
                    if (pFtpExt == null)
                    {
                        ftp.Disconnect();
                        return;
                    }
                    nt304_ct = i;
                    rc = ftp.DownloadFile(FTPFILETBL_3x4[i], DriveD + Convert.ToString(cc) + FTPFILETBL_3x4[i]);
                    Debug.WriteLine("■■■ DownloadFile()の戻り =[" + rc + "]");
                    SaCamStdafx2.ssFileWrite(cc, "      □ DownloadFile(" + FTPFILETBL_3x4[i] + ")の戻り =[" + rc + "]");
                    if (!ftp.IsSuccess(rc))
                    {
                        // Failures on AVMDAREA_ or AVMDPOLY_ entries are logged and skipped; any
                        // other failure ends the whole run with recCamCtrlError.
                        if (FTPFILETBL_3x4[i].IndexOf("AVMDAREA_") >= 0 || FTPFILETBL_3x4[i].IndexOf("AVMDPOLY_") >= 0)
                        {
                            SaCamStdafx2.ssFileWrite(cc, "      □ 失敗だけど次に進む");
                        }
                        else
                        {
                            SaCamStdafx2.ssFileWrite(cc, "      □ 失敗");
                            ftp.Disconnect();
                            exe_code = (int)eExeCode.recCamCtrlError;
                            if (f_Lock == true)
                            {
                                f_Lock = false;
                                Lock(LockKids.ExecutiveParallel, false);
                            }
                            return;
                        }
                    }
                }
            }
            else
            {
                for (i = 0; i < FTPFILETBL_3x4.Length; i++)
                {
                    if (pFtpExt == null)
                    {
                        ftp.Disconnect();
                        return;
                    }
                    nt304_ct = i;
                    // Upload skips "interfaces", "essnmp.conf" and any entry with no local copy.
                    if ((FTPFILETBL_3x4[i] != "interfaces") && (FTPFILETBL_3x4[i] != "essnmp.conf") &&
                        (System.IO.File.Exists(DriveD + Convert.ToString(cc) + FTPFILETBL_3x4[i])))
                    {
                        // Each failure sleeps 5000 before the count check, so an entry gets at
                        // most four attempts (count 0 to 3), and it gives up only after the fourth
                        // failure and its sleep.
                        for (int count = 0; ; count++)
                        {
                            buf = FTPFILETBL_3x4[i];
                            rc = ftp.UploadFile(DriveD + Convert.ToString(cc) + buf, buf);
                            Debug.WriteLine("■■■ UploadFile()の戻り =[" + rc + "]");
                            SaCamStdafx2.ssFileWrite(cc, "      □ UploadFile(" + FTPFILETBL_3x4[i] + ")の戻り =[" + rc + "]");
                            if (ftp.IsSuccess(rc))
                            {
                                break;
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(5000);
                                if (count >= 3)
                                {
                                    SaCamStdafx2.ssFileWrite(cc, "      □ 失敗");
                                    ftp.Disconnect();
                                    exe_code = (int)eExeCode.recCamCtrlError;
                                    if (f_Lock == true)
                                    {
                                        f_Lock = false;
                                        Lock(LockKids.ExecutiveParallel, false);
                                    }
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            if (f_Lock == true)
            {
                f_Lock = false;
                Lock(LockKids.ExecutiveParallel, false);
            }


            // close disconnects and disposes pFtpExt; only after that does the run report
            // recCamCtrlOk and recCamCtrlEnd.
            this.close();

			this.end_code = (int)eExeCode.recCamCtrlOk;

			exe_code = (int)eExeCode.recCamCtrlEnd;
        }

		public int CheckEnd()
		{
			return this.end_code;
		}

        public int CheckExe()
		{
            return exe_code;
		}

		/// <summary>
		/// A stopped job reports end_code recCamCtrlOk but exe_code recCamCtrlError, so pollers see
		/// it as ended with an error.
		/// </summary>
		public void Stop()
		{
			this.close();
			this.end_code = (int)eExeCode.recCamCtrlOk;
			exe_code = (int)eExeCode.recCamCtrlError;
		}

        public int CheckStatusCode()
        {
            return this.nStatusCode;
        }

        public int get_nt304_ct()
        {
            return nt304_ct;
        }

	    /// <summary>
	    /// Unlocks first, then tears down whichever connection objects exist.
	    /// </summary>
	    public void close()
	    {
            if (f_Lock == true)
            {
                f_Lock = false;
                Lock(LockKids.ExecutiveParallel, false);
            }
            if (pFtpExt != null)
            {
                pFtpExt.Disconnect();
                if (pFtpExt is IDisposable)
                {
                    ((IDisposable)pFtpExt).Dispose();
                }
                pFtpExt = null;
            }
            if (cFtp != null)
            {
                ((IDisposable)cFtp).Dispose();
                cFtp = null;
            }
        }

        // destructor
        // http://msdn.microsoft.com/ja-jp/library/aa720161
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Cleanup runs only for the explicit Dispose() path, not when disposing is false.
			if (disposing && this != null)
			{
                this.close();
			}
		}

	    public void Dispose()
	    {
	        Dispose(true);
	        GC.SuppressFinalize(this);
	    }

    }
}
