using System;
using System.IO;
using System.Text;

namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// Application log file: one timestamped line per Write, safe from any thread.
    /// </summary>
    public class ApplicationLog
    {
        private readonly string m_strPath;
        private readonly object m_Lock = new object();

        /// <summary>
        /// Log written to the file strPath (its folder is created on the first Write).
        /// </summary>
        public ApplicationLog(string strPath)
        {
            m_strPath = strPath;
        }

        /// <summary>
        /// Appends "yyyy/MM/dd HH:mm:ss.fff text" to the file.
        /// </summary>
        public void Write(string strText)
        {
            string strLine = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff") + " " + strText + Environment.NewLine;
            lock (m_Lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(m_strPath));
                File.AppendAllText(m_strPath, strLine, Encoding.UTF8);
            }
        }
    }
}
