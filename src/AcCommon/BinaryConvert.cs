using System;
using System.IO;
using System.Text;

namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// The readable copy of a binary setup file: a hex dump, 16 bytes a line
    /// ("offset: hex bytes  characters"), saved as &lt;file name&gt;.txt in the output folder.
    /// </summary>
    public class BinaryConvert
    {
        /// <summary>
        /// Outcome of the last conversion; a failure value is the detail of its DLL return code.
        /// </summary>
        public enum ResultMessages
        {
            Success = 5000,
            InputFileNotFound = 5001,
            OutputFailed = 5002,
            InvalidRange = 5008,
        }

        /// <summary>
        /// Outcome of the last BinaryConvertText.
        /// </summary>
        public ResultMessages ResultMessage { get; private set; }

        /// <summary>
        /// Writes the hex dump of <paramref name="length"/> bytes of the input file from
        /// <paramref name="offset"/> on (length -1 = to the end) to
        /// outFolder/&lt;input file name&gt;.txt, creating the folder; the outcome is in
        /// ResultMessage.
        /// </summary>
        public void BinaryConvertText(string inFile, string outFolder, int offset, int length)
        {
            if (!File.Exists(inFile))
            {
                ResultMessage = ResultMessages.InputFileNotFound;
                return;
            }
            byte[] data = File.ReadAllBytes(inFile);
            if (-1 == length)
            {
                length = data.Length - offset;
            }
            if (offset < 0 || length < 0 || (long)offset + length > data.Length)
            {
                ResultMessage = ResultMessages.InvalidRange;
                return;
            }
            StringBuilder sb = new StringBuilder();
            for (int line = 0; line < length; line += 16)
            {
                int count = Math.Min(16, length - line);
                sb.AppendFormat("{0:X8}:", offset + line);
                for (int i = 0; i < 16; i++)
                {
                    sb.Append(i < count ? " " + data[offset + line + i].ToString("X2") : "   ");
                }
                sb.Append("  ");
                for (int i = 0; i < count; i++)
                {
                    byte b = data[offset + line + i];
                    sb.Append(0x20 <= b && b < 0x7F ? (char)b : '.');
                }
                sb.Append("\r\n");
            }
            try
            {
                Directory.CreateDirectory(outFolder);
                File.WriteAllText(Path.Combine(outFolder, Path.GetFileName(inFile) + ".txt"), sb.ToString(), Encoding.ASCII);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                SharedInstance.AppLog.Write(ex.ToString());
                ResultMessage = ResultMessages.OutputFailed;
                return;
            }
            ResultMessage = ResultMessages.Success;
        }
    }
}
