using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// CGI command constants of the C1x/HCE48x camera families.
    /// </summary>
    public static class AcProtocol
    {
        /// <summary>
        /// HTTP method of a CGI (the values of DeviceCtrl.HttpMethods, as ExecCGIs reads them).
        /// </summary>
        public enum eCGIcmdMethod
        {
            ePost = (int)DeviceCtrl.HttpMethods.Post,
        }
    }

    /// <summary>
    /// CGI command constants of the HCM camera families.
    /// </summary>
    public static class AcProtocol_COMEx
    {
        /// <summary>
        /// HTTP method of a CGI (the values of DeviceCtrl.HttpMethods, as ExecCGIs reads them).
        /// </summary>
        public enum eHtmlMethod
        {
            Get = (int)DeviceCtrl.HttpMethods.GET,
        }
    }
}
