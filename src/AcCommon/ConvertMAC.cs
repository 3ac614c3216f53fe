using System;
using System.Globalization;

namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// Conversions of MAC addresses between the devices' text and six bytes.
    /// </summary>
    public static class ConvertMAC
    {
        /// <summary>
        /// Six bytes of a MAC text: hex bytes separated by '-', ':' or ' ' ("02-00-00-01-02-03")
        /// or twelve hex digits. Null when the text is no MAC address.
        /// </summary>
        public static byte[] ToByteArry(string strMacAddr)
        {
            string[] parts = (strMacAddr ?? string.Empty).Split(new char[] { '-', ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (1 == parts.Length && 12 == parts[0].Length)
            {
                string digits = parts[0];
                parts = new string[6];
                for (int i = 0; i < 6; i++)
                {
                    parts[i] = digits.Substring(i * 2, 2);
                }
            }
            if (6 != parts.Length)
            {
                return null;
            }
            byte[] macAddr = new byte[6];
            for (int i = 0; i < 6; i++)
            {
                if (2 < parts[i].Length ||
                    !byte.TryParse(parts[i], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out macAddr[i]))
                {
                    return null;
                }
            }
            return macAddr;
        }

        /// <summary>
        /// Text of MAC bytes, upper-case hex joined by '-' ("02-00-00-01-02-03"); empty for null.
        /// </summary>
        public static string ToString(byte[] macAddr)
        {
            return null == macAddr ? string.Empty : BitConverter.ToString(macAddr);
        }
    }
}
