using System;
using System.Collections.Generic;
using System.IO;

namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// Program-wide settings, read once at start from AdminConsole.ini beside the program
    /// (key=value lines; ';' starts a comment), and the application log.
    /// </summary>
    public static class SharedInstance
    {
        private static readonly Dictionary<string, string> m_Settings =
            ReadSettings(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AdminConsole.ini"));

        static SharedInstance()
        {
            DataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GetSetting("DataPath", "Data"));
            Directory.CreateDirectory(Path.Combine(DataPath, "DllLog"));
            EnableLog = GetSetting("EnableLog", false);
            UseNicNo = int.Parse(GetSetting("UseNicNo", "0"));
            DefaultAdminUserNameCamBB = GetSetting("DefaultAdminUserNameCamBB", string.Empty);
            DefaultAdminPasswordCamBB = GetSetting("DefaultAdminPasswordCamBB", string.Empty);
            AppLog = new ApplicationLog(Path.Combine(DataPath, "AppLog.txt"));
        }

        /// <summary>
        /// Folder of the program's data and logs (setting DataPath, relative to the program's
        /// folder; default "Data"), with its DllLog folder, made at start.
        /// </summary>
        public static string DataPath { get; private set; }

        /// <summary>
        /// Whether optional trace lines go to the application log (setting EnableLog).
        /// </summary>
        public static bool EnableLog { get; private set; }

        /// <summary>
        /// Number of the network card used for device detection (setting UseNicNo).
        /// </summary>
        public static int UseNicNo { get; private set; }

        /// <summary>
        /// Factory admin user of the BB cameras (setting DefaultAdminUserNameCamBB).
        /// </summary>
        public static string DefaultAdminUserNameCamBB { get; private set; }

        /// <summary>
        /// Factory admin password of the BB cameras (setting DefaultAdminPasswordCamBB).
        /// </summary>
        public static string DefaultAdminPasswordCamBB { get; private set; }

        /// <summary>
        /// Application log, DataPath\AppLog.txt.
        /// </summary>
        public static ApplicationLog AppLog { get; private set; }

        /// <summary>
        /// A setting's text, or strDefault when the file lacks it.
        /// </summary>
        internal static string GetSetting(string strKey, string strDefault)
        {
            string strValue;
            return m_Settings.TryGetValue(strKey, out strValue) ? strValue : strDefault;
        }

        /// <summary>
        /// A true/false setting, or bDefault when the file lacks it.
        /// </summary>
        internal static bool GetSetting(string strKey, bool bDefault)
        {
            return bool.Parse(GetSetting(strKey, bDefault.ToString()));
        }

        /// <summary>
        /// The key=value lines of a settings file (none when the file is missing).
        /// </summary>
        internal static Dictionary<string, string> ReadSettings(string strPath)
        {
            Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(strPath))
            {
                foreach (string strLine in File.ReadAllLines(strPath))
                {
                    int nEqual = strLine.IndexOf('=');
                    if (!strLine.TrimStart().StartsWith(";") && 0 < nEqual)
                    {
                        settings[strLine.Substring(0, nEqual).Trim()] = strLine.Substring(nEqual + 1).Trim();
                    }
                }
            }
            return settings;
        }
    }
}
