namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// Results of the camera setting steps: done, not executed (a warning; the 6 the CGI-text
    /// builders return) and camera access by a user (an error the caller reports separately).
    /// </summary>
    public static class DefineCommon
    {
        public const int AC_OK = 0;
        public const int AC_WRN_NOT_EXECUTE = 6;
        public const int AC_USER_CAMERA_ACCESS = 2;
    }
}
