using System;
using System.Net;

namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// Conversions of IPv4 addresses between dotted text, address bytes and the int form,
    /// whose lowest byte is the first octet (127.0.0.1 = 0x0100007F, as IPAddress.Address).
    /// </summary>
    public static class ConvertIp
    {
        /// <summary>
        /// Dotted text of an int address, first octet from the lowest byte.
        /// </summary>
        public static string ToString(int nIpAddr)
        {
            return string.Format("{0}.{1}.{2}.{3}",
                nIpAddr & 0xFF, (nIpAddr >> 8) & 0xFF, (nIpAddr >> 16) & 0xFF, (nIpAddr >> 24) & 0xFF);
        }

        /// <summary>
        /// Text of address bytes in network order (IPAddress.GetAddressBytes), e.g. "192.168.0.10".
        /// </summary>
        public static string ToString(byte[] addrBytes)
        {
            return new IPAddress(addrBytes).ToString();
        }

        /// <summary>
        /// Int form of four address bytes in network order.
        /// </summary>
        public static int ToInt(byte[] addrBytes)
        {
            if (null == addrBytes || 4 != addrBytes.Length)
            {
                throw new ArgumentException("IPv4 address bytes expected", "addrBytes");
            }
            return addrBytes[0] | (addrBytes[1] << 8) | (addrBytes[2] << 16) | (addrBytes[3] << 24);
        }

        /// <summary>
        /// Int form of dotted text "a.b.c.d"; other text throws FormatException.
        /// </summary>
        public static int ToInt(string strIpAddr)
        {
            string[] octets = (strIpAddr ?? string.Empty).Trim().Split('.');
            if (4 != octets.Length)
            {
                throw new FormatException("IPv4 address expected: " + strIpAddr);
            }
            byte[] addrBytes = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                addrBytes[i] = byte.Parse(octets[i], System.Globalization.CultureInfo.InvariantCulture);
            }
            return ToInt(addrBytes);
        }
    }
}
