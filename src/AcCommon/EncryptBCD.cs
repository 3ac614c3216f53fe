using System.Text;

namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// Encryption of the user name and password sent to the extension-unit update page: the
    /// numeric key packed as BCD (two digits a byte) is added, cycling, to the text.
    /// </summary>
    public class EncryptBCD
    {
        /// <summary>
        /// Encrypts <paramref name="text"/> (ASCII, at most <paramref name="length"/> bytes,
        /// zero-padded to it) with the decimal key: byte i + BCD key byte (i mod key bytes),
        /// modulo 256; the result is 2 * length uppercase hex digits. False when the text is
        /// longer or not ASCII, or the key is empty or not all digits.
        /// </summary>
        public bool Encrypt(string text, string key, int length, ref string result)
        {
            if (null == text || string.IsNullOrEmpty(key) || text.Length > length)
            {
                return false;
            }
            foreach (char c in text)
            {
                if (c > 0x7F)
                {
                    return false;
                }
            }
            byte[] bcd = new byte[(key.Length + 1) / 2];
            for (int i = 0; i < key.Length; i++)
            {
                if (key[i] < '0' || '9' < key[i])
                {
                    return false;
                }
                bcd[i / 2] |= (byte)((key[i] - '0') << (0 == i % 2 ? 4 : 0));
            }
            StringBuilder sb = new StringBuilder(length * 2);
            for (int i = 0; i < length; i++)
            {
                int plain = i < text.Length ? text[i] : 0;
                sb.Append(((byte)(plain + bcd[i % bcd.Length])).ToString("X2"));
            }
            result = sb.ToString();
            return true;
        }
    }
}
