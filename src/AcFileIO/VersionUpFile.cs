using System;
using System.IO;
using System.Text.RegularExpressions;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcFileIO
{
    /// <summary>
    /// A firmware (version-up) file. Its version is the last "major.minor[.build]" in its file
    /// name, e.g. "1.35.02" for "sp102_1.35.02.img".
    /// </summary>
    public class VersionUpFile
    {
        /// <summary>
        /// What a version-up file is for.
        /// </summary>
        public enum VersionUpFileType
        {
            Normal,
            Os,
            Extend,
            Bin,
            FIRMWARE_IMG,
        }

        private static readonly Regex m_regVersion = new Regex(@"(\d+)\.(\d+)(\.\d+)*");
        private readonly string m_strFileName;

        public VersionUpFile()
            : this(null)
        {
        }

        public VersionUpFile(string fileName)
        {
            m_strFileName = fileName;
        }

        /// <summary>
        /// Checks that the file exists, is not empty, carries a version in its name and, for
        /// Bin and FIRMWARE_IMG, has the extension .bin / .img; fills <paramref name="result"/>
        /// with the version. (5000, 5000), or (5005, 5036) when the file does not qualify.
        /// </summary>
        public int CheckValidFormatVersionUpFile(VersionUpFileType type, ref ResultCheckFirmwareFileName result)
        {
            string extension = null;
            if (VersionUpFileType.Bin == type)
            {
                extension = ".bin";
            }
            else if (VersionUpFileType.FIRMWARE_IMG == type)
            {
                extension = ".img";
            }
            Match version = FindVersion();
            if (null == version
                || (null != extension && 0 != string.Compare(Path.GetExtension(m_strFileName), extension, StringComparison.OrdinalIgnoreCase)))
            {
                return DeviceCtrl.MakeDllRetCode(5005, 5036);
            }
            result = new ResultCheckFirmwareFileName();
            result.Version = version.Value;
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
        }

        /// <summary>
        /// The major and minor version of the file. (5000, 5000), or (5005, 5036) when the file
        /// is missing, empty or has no version in its name.
        /// </summary>
        public int GetVersion(VersionUpFileType type, SystemAdmin.ModelRecorder model, ref int major, ref int minor)
        {
            ResultCheckFirmwareFileName result = null;
            int retCode = CheckValidFormatVersionUpFile(type, ref result);
            if (IsSuccess(retCode))
            {
                SplitVersion(result.Version, ref major, ref minor);
            }
            return retCode;
        }

        /// <summary>
        /// True when a result of this class is a success.
        /// </summary>
        public bool IsSuccess(int retCode)
        {
            return DeviceCtrl.IsSuccess(retCode);
        }

        /// <summary>
        /// Major and minor number of a version text, e.g. 2 and 10 for "2.10" or "V2.10".
        /// </summary>
        public void SplitVersion(string version, ref int major, ref int minor)
        {
            Match match = m_regVersion.Match(version);
            if (!match.Success)
            {
                throw new FormatException(version);
            }
            major = int.Parse(match.Groups[1].Value);
            minor = int.Parse(match.Groups[2].Value);
        }

        private Match FindVersion()
        {
            if (string.IsNullOrEmpty(m_strFileName) || !File.Exists(m_strFileName)
                || 0 == new FileInfo(m_strFileName).Length)
            {
                return null;
            }
            MatchCollection matches = m_regVersion.Matches(Path.GetFileNameWithoutExtension(m_strFileName));
            return 0 == matches.Count ? null : matches[matches.Count - 1];
        }
    }
}
