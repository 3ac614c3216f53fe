namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// Checks of network parameters given by the user.
    /// </summary>
    public static class CheckParam
    {
        /// <summary>
        /// Checks an IPv4 setting in the int form (lowest byte = first octet).
        /// nHostCheck 1: the address must be a unicast host address (first octet 1-223;
        /// loopback allowed). A non-zero subnet mask must be contiguous and leave a host part
        /// that is neither all zeros nor all ones; a non-zero gateway must lie in that subnet.
        /// Returns 0 when valid, 1 bad address, 2 bad mask, 3 bad gateway.
        /// </summary>
        public static int IpValid(int nIpAddr, int nSubnetMask, int nDefaultGateway, int nHostCheck)
        {
            uint ip = ToHostOrder(nIpAddr);
            uint firstOctet = ip >> 24;
            if (1 == nHostCheck && (0 == firstOctet || 224 <= firstOctet))
            {
                return 1;
            }
            if (0 != nSubnetMask)
            {
                uint mask = ToHostOrder(nSubnetMask);
                uint hostBits = ~mask;
                if (0 != (hostBits & (hostBits + 1)) || 0 == (ip & hostBits) || hostBits == (ip & hostBits))
                {
                    return 2;
                }
                if (0 != nDefaultGateway && (ToHostOrder(nDefaultGateway) & mask) != (ip & mask))
                {
                    return 3;
                }
            }
            return 0;
        }

        /// <summary>
        /// The int form turned into a number whose highest byte is the first octet.
        /// </summary>
        private static uint ToHostOrder(int nAddr)
        {
            uint addr = (uint)nAddr;
            return (addr << 24) | ((addr & 0xFF00) << 8) | ((addr >> 8) & 0xFF00) | (addr >> 24);
        }
    }
}
