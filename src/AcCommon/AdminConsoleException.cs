using System;

namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// Failure of a device operation, carrying its DLL return code.
    /// </summary>
    public class AdminConsoleException : Exception
    {
        /// <summary>
        /// Failure without a return code (ErrorCode 0).
        /// </summary>
        public AdminConsoleException()
        {
        }

        /// <summary>
        /// Failure with the DLL return code (DeviceCtrl.MakeDllRetCode) or a raw status code.
        /// </summary>
        public AdminConsoleException(int errorCode)
            : base(string.Format("Admin console error 0x{0:X8}", errorCode))
        {
            ErrorCode = errorCode;
        }

        /// <summary>
        /// The return code the failure carries.
        /// </summary>
        public int ErrorCode { get; }
    }
}
