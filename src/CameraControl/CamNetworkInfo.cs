/*
 * Fetches a camera's network setup page over HTTP, pulls the FTP-server flag and the network speed
 * out of script variables in that page, and caches them in fields that the two properties expose.
 * The properties hold false and null until a DownloadNetworkInfo call succeeds in setting them.
 * Every outcome is returned as a code built by MakeDllRetCode, not as an exception.
 */
using System;
using System.Runtime.InteropServices;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcDocument;

using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    public class CamNetworkInfo : DeviceCtrl
    {
        /// <summary>
        /// Set only by DownloadNetworkInfo: true when the page's FTP-server value is non-zero.
        /// </summary>
        protected bool m_bCanAccessFtp;
        /// <summary>
        /// Digits-only speed text from the page; stays null until a page yields a non-empty value.
        /// </summary>
        protected string m_NetworkSpeed;

        public bool CanAccessFtp
        {
            get
            {
                return this.m_bCanAccessFtp;
            }
        }

        public string GetNetworkSpeed
        {
            get
            {
                return this.m_NetworkSpeed;
            }
        }

        public CamNetworkInfo()
        {
        }

        /// <summary>
        /// Builds a fresh ProtocolHttp for each call, then uses the overload below.
        /// </summary>
        public int DownloadNetworkInfo(int nIPv4Addr, int nHttpPortNo, string strUser, string strPass)
        {
            ProtocolHttp http = new ProtocolHttp(nIPv4Addr, nHttpPortNo, strUser, strPass);
            return this.DownloadNetworkInfo(http);
        }

        public int DownloadNetworkInfo(ProtocolHttp http)
        {
            string strFtpServer;
            string strSpeed;
            string strTarget = null;

            strFtpServer = null;
            strSpeed = null;

            if (null == http)
            {
                return MakeDllRetCode(DLLRET_TYPE.DLLRET_TYPE_RECORDCAM, (int)RECORDCAM_ERR_DETAIL.ERR_DETAIL_CAMCTRL_INVALID_PARAM);
            }

            int http_ret;
            int ret = 0;
            int stet_http = -1;

            strTarget = System.String.Empty;
            // The page body arrives in strTarget and the status in stet_http; success is judged by
            // IsSuccess on the returned code, which GetDllErrDetail maps on failure.
            http_ret = http.HttpGet("/admin/setup_network.html", ref stet_http, ref strTarget);
            if (false == http.IsSuccess(http_ret))
            {
                return MakeDllRetCode(DLLRET_TYPE.DLLRET_TYPE_RECORDCAM, GetDllErrDetail(http_ret));
            }

            try
            {
                strFtpServer = SaCamStdafx2.get_Item_ss2(strTarget, "var iFtpServer =");
                if (true == System.String.IsNullOrEmpty(strFtpServer))
                {
                    // In case of the new register name.(AW-RP50,XNR555)
                    strFtpServer = SaCamStdafx2.get_Item_ss2(strTarget, "var iFtpServer=");
                }

                strFtpServer = DeviceInfoBasic.RemoveCharExceptForNumeric(strFtpServer);
                // Non-digits are stripped first, so "1;" gives 1 (FTP available) and "0" gives
                // false; text that is still not a number makes Convert.ToInt32 throw, which the
                // catch turns into an internal error.
                if (0 == System.Convert.ToInt32(strFtpServer))
                {
                    this.m_bCanAccessFtp = false;
                }
                else
                {
                    this.m_bCanAccessFtp = true;
                }

                strSpeed = SaCamStdafx2.get_Item_ss2(strTarget, "var giSpeed =");
                if (true == System.String.IsNullOrEmpty(strSpeed))
                {
                    // In case of the new register name.(AW-RP50,XNR555)
                    strSpeed = SaCamStdafx2.get_Item_ss2(strTarget, "var giSpeed=");
                }
                strSpeed = DeviceInfoBasic.RemoveCharExceptForNumeric(strSpeed);
                // An empty result leaves any speed stored by an earlier call in place.
                if (false == System.String.IsNullOrEmpty(strSpeed))
                {
                    this.m_NetworkSpeed = strSpeed;
                }
            }
            catch (System.Exception)
            {
                // m_bCanAccessFtp may already have changed when a later step throws.
                ret = MakeDllRetCode(DLLRET_TYPE.DLLRET_TYPE_RECORDCAM, (int)RECORDCAM_ERR_DETAIL.ERR_DETAIL_CAMCTRL_INTERNAL);
                return ret;
            }

            return MakeDllRetCode(DLLRET_TYPE.DLLRET_TYPE_ORIGINAL, (int)RET.RET_PROCESS_SUCCEEDED);
        }

    }
}
