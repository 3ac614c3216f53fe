using Lorvolin.Bus.AdminConsole.AcProtocol;

namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
    /// <summary>
    /// One entry of a device's log list (m_LogInfoList, filled by CreateLogInformation): what to
    /// fetch over HTTP, FTP or telnet and where to save it.
    /// </summary>
    public abstract class DeviceLogInfo
    {
    }

    /// <summary>
    /// A log fetched by HTTP GET of a CGI or page, saved as a file.
    /// </summary>
    public class LogInfoHttp : DeviceLogInfo
    {
        /// <summary>
        /// One CGI, or a CGI with a page number {0} running from a start to an end.
        /// </summary>
        public enum CGITypes
        {
            Fixed = 0,
            Range1 = 1,
        }

        /// <summary>
        /// Verdict on one page of a Range1 CGI.
        /// </summary>
        public enum CGIResults
        {
            /// <summary>The request failed: the download fails.</summary>
            Error = 0,
            /// <summary>No log on the page: nothing saved, the range ends.</summary>
            EmptyContents = 1,
            /// <summary>The last page: saved, the range ends.</summary>
            NormalPart = 2,
            /// <summary>A full page: saved, the next page follows.</summary>
            NormalAll = 3,
        }

        /// <summary>
        /// Judges one page of a Range1 CGI.
        /// </summary>
        public delegate CGIResults CheckCGIResultDelegate(ProtocolHttp http, WebResult webResult);

        /// <summary>
        /// One CGI saved as one file.
        /// </summary>
        public LogInfoHttp(CGITypes cgiType, string cgiName, StdProtocolCommon.ResponseTypes responseType,
                           string fileName, DeviceCtrl.eErrClasses errorClass)
        {
            CGIType = cgiType;
            CGIName = cgiName;
            ResponseType = responseType;
            FileName = fileName;
            ErrorClass = errorClass;
        }

        /// <summary>
        /// Pages start..end of a CGI ({0} in cgiName and fileName is the page number), each
        /// judged by checkResult.
        /// </summary>
        public LogInfoHttp(CGITypes cgiType, string cgiName, StdProtocolCommon.ResponseTypes responseType,
                           string fileName, int rangeStart, int rangeEnd, CheckCGIResultDelegate checkResult,
                           DeviceCtrl.eErrClasses errorClass)
            : this(cgiType, cgiName, responseType, fileName, errorClass)
        {
            RangeStart = rangeStart;
            RangeEnd = rangeEnd;
            CheckResult = checkResult;
        }

        /// <summary>
        /// Fixed or Range1.
        /// </summary>
        public CGITypes CGIType { get; private set; }

        /// <summary>
        /// Path of the CGI or page ({0}: page number for Range1).
        /// </summary>
        public string CGIName { get; private set; }

        /// <summary>
        /// How the reply is read (text or bytes).
        /// </summary>
        public StdProtocolCommon.ResponseTypes ResponseType { get; private set; }

        /// <summary>
        /// Name of the saved file ({0}: page number for Range1).
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// First page of a Range1 CGI.
        /// </summary>
        public int RangeStart { get; private set; }

        /// <summary>
        /// Last page of a Range1 CGI.
        /// </summary>
        public int RangeEnd { get; private set; }

        /// <summary>
        /// Judge of the pages of a Range1 CGI.
        /// </summary>
        public CheckCGIResultDelegate CheckResult { get; private set; }

        /// <summary>
        /// Error class of a failed download.
        /// </summary>
        public DeviceCtrl.eErrClasses ErrorClass { get; private set; }
    }

    /// <summary>
    /// A log folder or file fetched over FTP.
    /// </summary>
    public class LogInfoFtp : DeviceLogInfo
    {
        /// <summary>
        /// A whole folder or one file.
        /// </summary>
        public enum UnitTypes
        {
            Folder = 0,
            File = 1,
        }

        /// <summary>
        /// A folder given by its full path; saved under its last name.
        /// </summary>
        public LogInfoFtp(UnitTypes unitType, string folderName)
            : this(unitType, string.Empty, folderName)
        {
        }

        /// <summary>
        /// A folder on a drive; saved under the folder's last name.
        /// </summary>
        public LogInfoFtp(UnitTypes unitType, string driveName, string folderName)
            : this(unitType, driveName, folderName, LastName(folderName))
        {
        }

        /// <summary>
        /// A folder on a drive, saved in the local folder saveFolderName.
        /// </summary>
        public LogInfoFtp(UnitTypes unitType, string driveName, string folderName, string saveFolderName)
            : this(unitType, driveName, folderName, string.Empty, saveFolderName)
        {
        }

        /// <summary>
        /// A file (or the files matching a pattern such as "*.conf") in a folder on a drive,
        /// saved in the local folder saveFolderName.
        /// </summary>
        public LogInfoFtp(UnitTypes unitType, string driveName, string folderName, string fileName, string saveFolderName)
        {
            UnitType = unitType;
            DriveName = driveName ?? string.Empty;
            FolderName = folderName ?? string.Empty;
            FileName = fileName ?? string.Empty;
            SaveFolderName = saveFolderName ?? string.Empty;
        }

        /// <summary>
        /// Folder or file.
        /// </summary>
        public UnitTypes UnitType { get; private set; }

        /// <summary>
        /// Directory to change to first ("C:\", "B:"); empty or "." keeps the login directory.
        /// </summary>
        public string DriveName { get; private set; }

        /// <summary>
        /// Folder on the drive ("." the drive itself).
        /// </summary>
        public string FolderName { get; private set; }

        /// <summary>
        /// File name (File) or name pattern.
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// Local folder (under the log folder) that receives the files.
        /// </summary>
        public string SaveFolderName { get; private set; }

        /// <summary>
        /// The last name of a remote path ("/user/ND200/USER_DATA/" gives "USER_DATA").
        /// </summary>
        private static string LastName(string path)
        {
            string trimmed = (path ?? string.Empty).TrimEnd('/', '\\');
            int idx = trimmed.LastIndexOfAny(new char[] { '/', '\\' });
            return (0 <= idx) ? trimmed.Substring(idx + 1) : trimmed;
        }
    }

    /// <summary>
    /// A log made of the output of shell commands run over telnet, saved in one text file.
    /// </summary>
    public class LogInfoTelnet : DeviceLogInfo
    {
        /// <summary>
        /// The commands, in order, and the file that receives their output.
        /// </summary>
        public LogInfoTelnet(ProtocolTelnet.OptionCharset charset, TelnetUnixCommandInformation[] commands, string dataFileName)
        {
            Charset = charset;
            Commands = commands;
            DataFileName = dataFileName;
        }

        /// <summary>
        /// How the received text is kept.
        /// </summary>
        public ProtocolTelnet.OptionCharset Charset { get; private set; }

        /// <summary>
        /// The commands.
        /// </summary>
        public TelnetUnixCommandInformation[] Commands { get; private set; }

        /// <summary>
        /// Name of the saved file.
        /// </summary>
        public string DataFileName { get; private set; }
    }

    /// <summary>
    /// One shell command (with its line end) and how long (ms) to wait for its output.
    /// </summary>
    public class TelnetUnixCommandInformation
    {
        /// <summary>
        /// The command and its wait.
        /// </summary>
        public TelnetUnixCommandInformation(string command, int timeout)
        {
            Command = command;
            Timeout = timeout;
        }

        /// <summary>
        /// Command line, e.g. "dmesg\r\n".
        /// </summary>
        public string Command { get; private set; }

        /// <summary>
        /// Longest wait (ms) for the prompt after the command.
        /// </summary>
        public int Timeout { get; private set; }
    }
}
