namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// Address of one device: IPv4 address in the int form (lowest byte = first octet),
    /// HTTP port (0 = not given) and MAC address.
    /// </summary>
    public class InfoIpAddr
    {
        /// <summary>
        /// Empty address, filled by the caller.
        /// </summary>
        public InfoIpAddr()
        {
        }

        /// <summary>
        /// Address in the int form, no port.
        /// </summary>
        public InfoIpAddr(int nIpAddr)
        {
            IpAddr = nIpAddr;
        }

        /// <summary>
        /// Address in dotted text, no port.
        /// </summary>
        public InfoIpAddr(string strIpAddr)
            : this(ConvertIp.ToInt(strIpAddr))
        {
        }

        /// <summary>
        /// Address in the int form and HTTP port.
        /// </summary>
        public InfoIpAddr(int nIpAddr, int nHttpPortNo)
            : this(nIpAddr)
        {
            HttpPortNo = nHttpPortNo;
        }

        /// <summary>
        /// Address, subnet mask, gateway, MAC, HTTP port and DHCP flag. The callers pass 0, 0 and
        /// false for mask, gateway and DHCP, and nothing reads them back, so they are not kept.
        /// </summary>
        public InfoIpAddr(int nIpAddr, int nSubnetMask, int nDefaultGateway, byte[] macAddr, int nHttpPortNo, bool bDhcp)
            : this(nIpAddr)
        {
            MacAddr = macAddr;
            HttpPortNo = nHttpPortNo;
        }

        /// <summary>
        /// IPv4 address, lowest byte = first octet (127.0.0.1 = 0x0100007F).
        /// </summary>
        public int IpAddr { get; set; }

        /// <summary>
        /// HTTP port; 0 when not given.
        /// </summary>
        public int HttpPortNo { get; set; }

        /// <summary>
        /// MAC address (6 bytes) or null.
        /// </summary>
        public byte[] MacAddr { get; set; }
    }
}
