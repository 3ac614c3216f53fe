using System;
using System.IO;
using System.Text;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcDocument
{
    /// <summary>
    /// Shared state of the recorder batch engine (SARecControl) and the text helpers its
    /// recorder pages need: key=value lines, quoted keys, the login UID, the ulogin.cgi
    /// parameters, and the engine's debug log.
    /// </summary>
    public static class SaRecStdAfx3
    {
        /// <summary>
        /// One queue slot of the recorder batch engine.
        /// </summary>
        public struct EtherRec
        {
            public bool check;
            /// <summary>
            /// Recorder kind of the slot; -1 = the slot is free.
            /// </summary>
            public int rec_inf;
            public string ip_addr;
            public int http_port;
            public int ftpPort;
            public string addr;
            public string pass;
            public string path;
            /// <summary>
            /// DLL return code of the slot's last step.
            /// </summary>
            public int error;
            public string version;
        }

        private static readonly object m_lockLog = new object();
        private static readonly object m_lockInit = new object();

        /// <summary>
        /// The slots, REC_MAX of them, shared by every SARecControl.
        /// </summary>
        public static EtherRec[] m_ether_rec;

        /// <summary>
        /// Other spelling of m_ether_rec (SARecControl.clear_ether_rec); the same array.
        /// </summary>
        public static EtherRec[] ether_rec
        {
            get { return m_ether_rec; }
        }

        /// <summary>
        /// Creates the slot table once, every slot free; later calls keep the slots of a
        /// running job.
        /// </summary>
        public static void InitialStdafx3()
        {
            lock (m_lockInit)
            {
                if (null != m_ether_rec)
                {
                    return;
                }
                EtherRec[] slots = new EtherRec[DeviceCtrl.REC_MAX];
                for (int i = 0; i < slots.Length; i++)
                {
                    slots[i].rec_inf = -1;
                    slots[i].http_port = -1;
                    slots[i].ftpPort = -1;
                    slots[i].ip_addr = "";
                    slots[i].addr = "";
                    slots[i].pass = "";
                    slots[i].path = "";
                    slots[i].error = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                }
                m_ether_rec = slots;
            }
        }

        /// <summary>
        /// Path of the debug log: DataPath/DllLog/SaRecLog.txt.
        /// </summary>
        private static string LogFileName
        {
            get { return Path.Combine(Path.Combine(SharedInstance.DataPath, "DllLog"), "SaRecLog.txt"); }
        }

        /// <summary>
        /// Writes one line to the debug log, without a slot number.
        /// </summary>
        public static void ssFileWrite(string text)
        {
            ssFileWrite(-1, text);
        }

        /// <summary>
        /// Writes one line "time [slot] text" to the debug log when logging is on; slot -1
        /// = no slot.
        /// </summary>
        public static void ssFileWrite(int slot, string text)
        {
            if (!SharedInstance.EnableLog)
            {
                return;
            }
            string line = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff")
                + (0 <= slot ? " [" + slot + "] " : " ") + text + Environment.NewLine;
            lock (m_lockLog)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFileName));
                File.AppendAllText(LogFileName, line, Encoding.UTF8);
            }
        }

        /// <summary>
        /// Dotted text of an address held as in InfoIpAddr.IpAddr (lowest byte = first octet).
        /// </summary>
        public static string convertADDRtoString(uint ipAddr)
        {
            return string.Format("{0}.{1}.{2}.{3}",
                ipAddr & 0xFF, (ipAddr >> 8) & 0xFF, (ipAddr >> 16) & 0xFF, (ipAddr >> 24) & 0xFF);
        }

        /// <summary>
        /// The quoted value after a key, e.g. "K" for key "var strKey" in
        /// <c>var strKey = "K";</c>; null when the key or the quotes are missing.
        /// </summary>
        public static string get_Item_ss(string text, string key)
        {
            if (null == text || null == key)
            {
                return null;
            }
            int pos = text.IndexOf(key, StringComparison.Ordinal);
            if (0 > pos)
            {
                return null;
            }
            int open = text.IndexOf('"', pos + key.Length);
            if (0 > open)
            {
                return null;
            }
            int close = text.IndexOf('"', open + 1);
            if (0 > close)
            {
                return null;
            }
            return text.Substring(open + 1, close - open - 1);
        }

        /// <summary>
        /// The value of a "KEY=value" line: the text after the key up to the end of its line;
        /// null when the key is missing.
        /// </summary>
        public static string get_Item_ss2(string text, string key)
        {
            if (null == text || null == key)
            {
                return null;
            }
            int pos = text.IndexOf(key, StringComparison.Ordinal);
            if (0 > pos)
            {
                return null;
            }
            pos += key.Length;
            int end = text.IndexOfAny(new char[] { '\r', '\n' }, pos);
            if (0 > end)
            {
                end = text.Length;
            }
            return text.Substring(pos, end - pos);
        }

        /// <summary>
        /// The login UID: the text between the first "UID=" and the next "&amp;HTML"; null when
        /// either is missing.
        /// </summary>
        public static string getUID(string text)
        {
            const string keyUid = "UID=";
            const string keyHtml = "&HTML";
            if (null == text)
            {
                return null;
            }
            int pos = text.IndexOf(keyUid, StringComparison.Ordinal);
            if (0 > pos)
            {
                return null;
            }
            pos += keyUid.Length;
            int end = text.IndexOf(keyHtml, pos, StringComparison.Ordinal);
            if (0 > end)
            {
                return null;
            }
            return text.Substring(pos, end - pos);
        }

        /// <summary>
        /// The decimal digits of a text, e.g. "140" for "1.40", "" when there are none.
        /// </summary>
        public static string get_val(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                if ('0' <= c && c <= '9')
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// A device version for display: trimmed, without a leading "Ver."/"Ver"/"V", e.g.
        /// "2.10" for "V2.10".
        /// </summary>
        public static string DispConvCamVer(string version)
        {
            string text = version.Trim();
            foreach (string prefix in new string[] { "Ver.", "Ver", "V" })
            {
                if (text.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    return text.Substring(prefix.Length).Trim();
                }
            }
            return text;
        }

        /// <summary>
        /// The TEMP parameter of ulogin.cgi: seconds from 1970-01-01 00:00 local time to now.
        /// </summary>
        public static string GetTempParam()
        {
            DateTime now = DateTime.Now;
            DateTime basePoint = new DateTime(1970, 1, 1, 0, 0, 0, now.Kind);
            return ((uint)((now - basePoint).Ticks / TimeSpan.TicksPerSecond)).ToString();
        }

        /// <summary>
        /// A number as two digits, e.g. "07" for 7.
        /// </summary>
        public static string __z_box2(int value)
        {
            return value.ToString("00");
        }

        /// <summary>
        /// The USER/PASS parameter of ulogin.cgi: the ASCII text, zero-padded to 32 bytes, each
        /// byte chained with the previous encrypted byte and passed through every key character
        /// ((k ^ e) - k); 64 lowercase hex digits.
        /// </summary>
        public static string LoginEncryption(string key, string text)
        {
            if (null == key)
            {
                throw new ArgumentNullException("key");
            }
            if (null == text)
            {
                throw new ArgumentNullException("text");
            }
            byte[] src = new byte[32];
            byte[] plain = Encoding.ASCII.GetBytes(text);
            Array.Copy(plain, src, plain.Length);
            byte[] keyBytes = Encoding.ASCII.GetBytes(key);
            StringBuilder sb = new StringBuilder();
            byte prev = 0;
            for (int i = 0; i < src.Length; i++)
            {
                byte enc = (byte)(src[i] ^ prev);
                foreach (byte k in keyBytes)
                {
                    enc = (byte)((k ^ enc) - k);
                }
                prev = enc;
                sb.Append(enc.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
