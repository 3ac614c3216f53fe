namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// Conversions of network addresses.
    /// </summary>
    public static class Network
    {
        /// <summary>
        /// The 4 address bytes of an IPv4 address held in an int, first octet in the high byte
        /// (192.168.0.1 is 0xC0A80001).
        /// </summary>
        public static byte[] IntIPv4AddrToByteArry(int ipv4Addr)
        {
            return new byte[]
            {
                (byte)(ipv4Addr >> 24),
                (byte)(ipv4Addr >> 16),
                (byte)(ipv4Addr >> 8),
                (byte)ipv4Addr,
            };
        }
    }
}
