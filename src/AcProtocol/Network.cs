namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// Conversions of network addresses.
    /// </summary>
    public static class Network
    {
        /// <summary>
        /// The 4 address bytes (network order) of an IPv4 address held in an int whose lowest
        /// byte is the first octet, as ConvertIp.ToInt makes it (127.0.0.1 is 0x0100007F).
        /// </summary>
        public static byte[] IntIPv4AddrToByteArry(int ipv4Addr)
        {
            return new byte[]
            {
                (byte)ipv4Addr,
                (byte)(ipv4Addr >> 8),
                (byte)(ipv4Addr >> 16),
                (byte)(ipv4Addr >> 24),
            };
        }
    }
}
