using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// FTP client of the devices (passive mode): connect and log in, change directory, download,
    /// upload and list files. Results are DLL return codes: success, or class ErrClassFtp with the
    /// FTP reply code as detail (550: no such file or directory) or the cause when no reply came.
    /// </summary>
    public class ProtocolFtpExt : ProtocolCommon, IDisposable
    {
        #region 定数

        /// <summary>
        /// FTP reply codes the client expects or the callers test.
        /// </summary>
        public enum ResponseCodes
        {
            DATA_CONNECTION_OPEN = 125,
            FILE_STATUS_OK = 150,
            COMMAND_OK = 200,
            SERVICE_READY = 220,
            CLOSING_DATA_CONNECTION = 226,
            ENTERING_PASSIVE_MODE = 227,
            LOGGED_IN = 230,
            FILE_ACTION_OK = 250,
            NEED_PASSWORD = 331,
            NOT_LOGGED_IN = 530,
            FILE_NOT_FOUND = 550,
        }

        /// <summary>
        /// Reply codes as the DOS-drive models name them.
        /// </summary>
        public enum eFtpResultCode2
        {
            sDosErrFileNotFound = ResponseCodes.FILE_NOT_FOUND,
        }

        /// <summary>
        /// Reply to CWD of a directory that does not exist.
        /// </summary>
        public const int CTRLRESPONSE_CWD_UNAVAILABLE = (int)ResponseCodes.FILE_NOT_FOUND;

        /// <summary>
        /// Reply for a file or directory that does not exist.
        /// </summary>
        public const int RetStateFileUnavailable = CTRLRESPONSE_CWD_UNAVAILABLE;

        /// <summary>
        /// Reply for a file or directory that does not exist.
        /// </summary>
        public const int cReceived_NotAvaiable = CTRLRESPONSE_CWD_UNAVAILABLE;

        /// <summary>
        /// Default time-out (ms) of a reply.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 60 * 1000;

        #endregion

        #region メンバー変数

        /// <summary>
        /// Control connection.
        /// </summary>
        private TcpClient m_Control;

        /// <summary>
        /// Reader of the control connection.
        /// </summary>
        private StreamReader m_Reader;

        /// <summary>
        /// Text of the last reply.
        /// </summary>
        private string m_LastReply = string.Empty;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// A client with no host yet (Connect(ipv4, user, password) names it).
        /// </summary>
        public ProtocolFtpExt()
        {
            PortNo = 21;
            UseBinary = true;
            Timeout = DEFAULT_TIMEOUT;
            UserName = string.Empty;
            Password = string.Empty;
        }

        /// <summary>
        /// A client of the device at the address and port with the account.
        /// </summary>
        public ProtocolFtpExt(IPAddress ipAddr, int portNo, string userName, string password) : this()
        {
            HostAddress = ipAddr.ToString();
            PortNo = portNo;
            UserName = userName;
            Password = password;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Host name or address of the device.
        /// </summary>
        public string HostAddress { get; set; }

        /// <summary>
        /// FTP port of the device.
        /// </summary>
        public int PortNo { get; set; }

        /// <summary>
        /// Account name.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Account password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// True: transfers in binary (TYPE I), false: ASCII (TYPE A).
        /// </summary>
        public bool UseBinary { get; set; }

        /// <summary>
        /// Time-out (ms) of connecting, of each reply and of each data read or write.
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// True while logged in.
        /// </summary>
        public bool IsConnected
        {
            get { return null != m_Control && m_Control.Connected; }
        }

        /// <summary>
        /// Text of the last reply of the device.
        /// </summary>
        public string LastReply
        {
            get { return m_LastReply; }
        }

        #endregion

        #region 接続

        /// <summary>
        /// Connects to the device at the IPv4 address (int, byte order of Network), port 21,
        /// and logs in.
        /// </summary>
        public int Connect(int ipv4Addr, string userName, string password)
        {
            HostAddress = new IPAddress(Network.IntIPv4AddrToByteArry(ipv4Addr)).ToString();
            UserName = userName;
            Password = password;
            return Connect();
        }

        /// <summary>
        /// Connects to HostAddress:PortNo, logs in and sets the transfer type.
        /// </summary>
        public int Connect()
        {
            Disconnect();
            try
            {
                m_Control = new TcpClient();
                IAsyncResult ar = m_Control.BeginConnect(HostAddress, PortNo, null, null);
                if (!ar.AsyncWaitHandle.WaitOne(Timeout))
                {
                    m_Control.Close();
                    m_Control = null;
                    m_LastOsError = "connect timed out";
                    return DeviceCtrl.MakeDllRetCode(ErrClassFtp, (int)ErrCauses.Timeout);
                }
                m_Control.EndConnect(ar);
                m_Control.ReceiveTimeout = Timeout;
                m_Control.SendTimeout = Timeout;
                m_Reader = new StreamReader(m_Control.GetStream(), Encoding.UTF8);
            }
            catch (Exception ex)
            {
                int cause = (int)CauseOf(ex);
                Disconnect();
                return DeviceCtrl.MakeDllRetCode(ErrClassFtp, cause);
            }

            int ret = Expect(ReadReply(), ResponseCodes.SERVICE_READY);
            if (IsSuccess(ret))
            {
                int reply = Command("USER " + UserName);
                if ((int)ResponseCodes.NEED_PASSWORD == reply)
                {
                    reply = Command("PASS " + Password);
                }
                ret = Expect(reply, ResponseCodes.LOGGED_IN);
            }
            if (IsSuccess(ret))
            {
                ret = Expect(Command(UseBinary ? "TYPE I" : "TYPE A"), ResponseCodes.COMMAND_OK);
            }
            if (!IsSuccess(ret))
            {
                Disconnect();
            }
            return ret;
        }

        /// <summary>
        /// Logs out and closes the connection (nothing when not connected).
        /// </summary>
        public void Disconnect()
        {
            if (null == m_Control)
            {
                return;
            }
            try
            {
                if (m_Control.Connected)
                {
                    Command("QUIT");
                }
            }
            finally
            {
                m_Control.Close();
                m_Control = null;
                m_Reader = null;
            }
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        public void Dispose()
        {
            Disconnect();
        }

        #endregion

        #region ファイル操作

        /// <summary>
        /// Changes the current directory of the device (e.g. "C:\" or "/config"). A refusal returns
        /// the bare reply, which the callers compare with 550 (no such folder).
        /// </summary>
        public int ChangeDirectory(string directory)
        {
            int reply = Command("CWD " + directory);
            return (0 < reply && (int)ResponseCodes.FILE_ACTION_OK != reply) ? reply : Expect(reply, ResponseCodes.FILE_ACTION_OK);
        }

        /// <summary>
        /// Downloads the remote file to the local path. The local file is created only once the
        /// device has accepted the transfer.
        /// </summary>
        public int DownloadFile(string remoteFile, string localFile)
        {
            return Transfer("RETR " + remoteFile, delegate(NetworkStream data)
            {
                using (FileStream fs = new FileStream(localFile, FileMode.Create, FileAccess.Write))
                {
                    data.CopyTo(fs);
                }
            });
        }

        /// <summary>
        /// Uploads the local file to the remote name.
        /// </summary>
        public int UploadFile(string localFile, string remoteFile)
        {
            if (!File.Exists(localFile))
            {
                m_LastOsError = "no local file " + localFile;
                return DeviceCtrl.MakeDllRetCode(ErrClassFtp, (int)ErrCauses.LocalFileError);
            }
            return Transfer("STOR " + remoteFile, delegate(NetworkStream data)
            {
                using (FileStream fs = new FileStream(localFile, FileMode.Open, FileAccess.Read))
                {
                    fs.CopyTo(data);
                }
            });
        }

        /// <summary>
        /// Lists a remote directory (LIST; Unix "ls -l" or DOS "dir" lines) into file and folder
        /// names.
        /// </summary>
        public int ListDirectory(string directory, List<string> fileNames, List<string> folderNames)
        {
            List<string> lines = new List<string>();
            int ret = Transfer("LIST " + directory, delegate(NetworkStream data)
            {
                StreamReader reader = new StreamReader(data, Encoding.UTF8);
                string line;
                while (null != (line = reader.ReadLine()))
                {
                    lines.Add(line);
                }
            });
            if (!IsSuccess(ret))
            {
                return ret;
            }
            Regex dosLine = new Regex(@"^\d\d-\d\d-\d\d\d?\d?\s+\d\d:\d\d(AM|PM)?\s+(<DIR>|\d+)\s+(.+)$", RegexOptions.IgnoreCase);
            foreach (string line in lines)
            {
                Match dos = dosLine.Match(line);
                if (dos.Success)
                {
                    AddEntry(dos.Groups[3].Value, "<DIR>" == dos.Groups[2].Value.ToUpperInvariant(), fileNames, folderNames);
                    continue;
                }
                string[] fields = line.Split(new char[] { ' ', '\t' }, 9, StringSplitOptions.RemoveEmptyEntries);
                if (9 != fields.Length || line.StartsWith("total"))
                {
                    continue;
                }
                string name = fields[8];
                if ('l' == line[0] && 0 < name.IndexOf(" -> "))
                {
                    name = name.Substring(0, name.IndexOf(" -> "));
                }
                AddEntry(name, 'd' == line[0], fileNames, folderNames);
            }
            return ret;
        }

        #endregion

        #region 内部処理

        /// <summary>
        /// Adds one listed name, leaving out "." and "..".
        /// </summary>
        private static void AddEntry(string name, bool isFolder, List<string> fileNames, List<string> folderNames)
        {
            if ("." == name || ".." == name)
            {
                return;
            }
            (isFolder ? folderNames : fileNames).Add(name);
        }

        /// <summary>
        /// A passive-mode transfer: PASV, data connection, the command, the data, the final reply.
        /// A closed session (the camera closes it on a refused folder change, and the callers then
        /// disconnect and go on) is connected again first.
        /// </summary>
        private int Transfer(string command, Action<NetworkStream> move)
        {
            if (!IsConnected)
            {
                int connected = Connect();
                if (!IsSuccess(connected))
                {
                    return connected;
                }
            }
            int reply = Command("PASV");
            int ret = Expect(reply, ResponseCodes.ENTERING_PASSIVE_MODE);
            if (!IsSuccess(ret))
            {
                return ret;
            }
            Match m = Regex.Match(m_LastReply, @"(\d+),(\d+),(\d+),(\d+),(\d+),(\d+)");
            if (!m.Success)
            {
                return DeviceCtrl.MakeDllRetCode(ErrClassFtp, (int)ErrCauses.ProtocolViolation);
            }
            string host = string.Format("{0}.{1}.{2}.{3}", m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value, m.Groups[4].Value);
            int port = int.Parse(m.Groups[5].Value) * 256 + int.Parse(m.Groups[6].Value);
            try
            {
                using (TcpClient dataConn = new TcpClient())
                {
                    IAsyncResult ar = dataConn.BeginConnect(host, port, null, null);
                    if (!ar.AsyncWaitHandle.WaitOne(Timeout))
                    {
                        m_LastOsError = "data connect timed out";
                        return DeviceCtrl.MakeDllRetCode(ErrClassFtp, (int)ErrCauses.Timeout);
                    }
                    dataConn.EndConnect(ar);
                    dataConn.ReceiveTimeout = Timeout;
                    dataConn.SendTimeout = Timeout;
                    reply = Command(command);
                    if ((int)ResponseCodes.FILE_STATUS_OK != reply && (int)ResponseCodes.DATA_CONNECTION_OPEN != reply)
                    {
                        return DeviceCtrl.MakeDllRetCode(ErrClassFtp, reply);
                    }
                    using (NetworkStream data = dataConn.GetStream())
                    {
                        move(data);
                    }
                }
            }
            catch (Exception ex)
            {
                int cause = (int)CauseOf(ex);
                Disconnect();
                return DeviceCtrl.MakeDllRetCode(ErrClassFtp, cause);
            }
            return Expect(ReadReply(), ResponseCodes.CLOSING_DATA_CONNECTION);
        }

        /// <summary>
        /// Sends a command and reads its reply code (a negative cause when none came).
        /// </summary>
        private int Command(string command)
        {
            if (!IsConnected)
            {
                return -(int)ErrCauses.NotConnected;
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(command + "\r\n");
                m_Control.GetStream().Write(bytes, 0, bytes.Length);
            }
            catch (Exception ex)
            {
                return -(int)CauseOf(ex);
            }
            return ReadReply();
        }

        /// <summary>
        /// Reads one reply (multi-line replies too) and returns its code (a negative cause when
        /// none came).
        /// </summary>
        private int ReadReply()
        {
            try
            {
                string line = m_Reader.ReadLine();
                if (null == line || line.Length < 3)
                {
                    m_LastOsError = "connection closed";
                    return -(int)ErrCauses.ConnectionClosed;
                }
                m_LastReply = line;
                if (3 < line.Length && '-' == line[3])
                {
                    string end = line.Substring(0, 3) + " ";
                    while (null != (line = m_Reader.ReadLine()) && !line.StartsWith(end))
                    {
                    }
                    if (null == line)
                    {
                        return -(int)ErrCauses.ConnectionClosed;
                    }
                    m_LastReply = line;
                }
                int code;
                return int.TryParse(line.Substring(0, 3), out code) ? code : -(int)ErrCauses.ProtocolViolation;
            }
            catch (Exception ex)
            {
                return -(int)CauseOf(ex);
            }
        }

        /// <summary>
        /// Success when the reply is the expected one; else the reply code (or cause) as detail.
        /// </summary>
        private int Expect(int reply, ResponseCodes expected)
        {
            if ((int)expected == reply)
            {
                return Success();
            }
            return DeviceCtrl.MakeDllRetCode(ErrClassFtp, Math.Abs(reply));
        }

        #endregion
    }

    /// <summary>
    /// FTP client of the HD300 recorder family.
    /// </summary>
    public class ProtocolFtpExtHD300 : ProtocolFtpExt
    {
        /// <summary>
        /// A client with no host yet.
        /// </summary>
        public ProtocolFtpExtHD300()
        {
        }

        /// <summary>
        /// A client of the recorder at the address and port with the account.
        /// </summary>
        public ProtocolFtpExtHD300(IPAddress ipAddr, int portNo, string userName, string password)
            : base(ipAddr, portNo, userName, password)
        {
        }
    }
}
