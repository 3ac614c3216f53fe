/*
 * Holds the host and timeout for a ping job and shares the polling protocol of the other
 * controllers: end_code starts at -1, and Stop sets end_code to recCamCtrlOk and exe_code to
 * recCamCtrlError. Stop and close release the ExecutiveParallel lock only when f_Lock is set.
 */
using System;
using System.Runtime.InteropServices;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	public partial class icmp_ping_x : DeviceCtrl, IDisposable
	{
	    // ------ Variable ------ //
        private bool f_Lock = false;

        private string Host;
	    private int timeout;

        private int exe_code = 0;
		private int end_code = -1;

		public icmp_ping_x(string xHost, int xtimeout)
		{
			Host = xHost;
			timeout = xtimeout;
            // Repeats the field initializer, so CheckEnd reports -1 until Stop runs.
            end_code = -1;
        }

        private void fe()
        {
        }


		public int CheckEnd()
		{
			return this.end_code;
		}

		public int CheckExe()
		{
            return this.exe_code;
		}

		public void Stop()
		{
            // The first check clears f_Lock, so the identical check after it finds the flag false.
            if (f_Lock == true)
            {
                f_Lock = false;
                Lock(LockKids.ExecutiveParallel, false);
            }
            if (f_Lock == true)
            {
                f_Lock = false;
                Lock(LockKids.ExecutiveParallel, false);
            }
            end_code = (int)eExeCode.recCamCtrlOk;
			exe_code = (int)eExeCode.recCamCtrlError;
		}


	    public void close()
	    {
            if (f_Lock == true)
            {
                f_Lock = false;
                Lock(LockKids.ExecutiveParallel, false);
            }
        }

		/// <summary>
		/// Dispose releases nothing in this type, so a held lock is freed only by Stop or close.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

	    public void Dispose()
	    {
	        Dispose(true);
	        GC.SuppressFinalize(this);
	    }
    }
}
