namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// Results of the camera setting steps: done, not executed (a warning) and camera access by
    /// a user (an error the caller reports separately).
    /// </summary>
    public static class DefineCommon
    {
        public const int AC_OK = 0;
        public const int AC_WRN_NOT_EXECUTE = 1;
        public const int AC_USER_CAMERA_ACCESS = 2;
    }
}
