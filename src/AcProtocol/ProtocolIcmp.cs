using System;
using System.Net;
using System.Net.NetworkInformation;

using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// Ping (ICMP echo) of a device. Results are DLL return codes: success, or class ErrClassIcmp
    /// with the cause (Timeout when no echo came) as detail.
    /// </summary>
    public class ProtocolIcmp : ProtocolCommon
    {
        /// <summary>
        /// Time (ms) to wait for the echo.
        /// </summary>
        private const int PING_TIMEOUT = 1000;

        /// <summary>
        /// Sends one echo request to the address and waits up to a second for the reply.
        /// </summary>
        public int Ping(IPAddress ipAddr)
        {
            return Ping(ipAddr, PING_TIMEOUT);
        }

        /// <summary>
        /// Ping of an int address (InfoIpAddr.IpAddr).
        /// </summary>
        public int Ping(int ipv4Addr)
        {
            return Ping(new IPAddress(Network.IntIPv4AddrToByteArry(ipv4Addr)), PING_TIMEOUT);
        }

        /// <summary>
        /// Sends one echo request to the address and waits up to timeout ms for the reply.
        /// </summary>
        public int Ping(IPAddress ipAddr, int timeout)
        {
            try
            {
                using (Ping ping = new Ping())
                {
                    PingReply reply = ping.Send(ipAddr, timeout);
                    if (IPStatus.Success == reply.Status)
                    {
                        m_LastOsError = string.Empty;
                        return Success();
                    }
                    m_LastOsError = reply.Status.ToString();
                    ErrCauses cause = (IPStatus.TimedOut == reply.Status) ? ErrCauses.Timeout : ErrCauses.NameResolutionFailure;
                    return DeviceCtrl.MakeDllRetCode(ErrClassIcmp, (int)cause);
                }
            }
            catch (PingException ex)
            {
                return DeviceCtrl.MakeDllRetCode(ErrClassIcmp, (int)CauseOf(ex.InnerException ?? ex));
            }
        }
    }
}
