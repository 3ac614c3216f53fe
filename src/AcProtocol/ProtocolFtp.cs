using System;
using System.IO;

using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// One-call FTP transfers of the legacy engine: each GetFile/PutFile connects, changes to the
    /// remote directory, moves one file and disconnects (passive mode, through ProtocolFtpExt).
    /// </summary>
    public class ProtocolFtp : ProtocolCommon, IDisposable
    {
        #region メンバー変数

        /// <summary>
        /// The client of the transfer under way.
        /// </summary>
        private ProtocolFtpExt m_Ftp;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// Transfers with the device at the host and port.
        /// </summary>
        public ProtocolFtp(string hostAddress, int portNo)
        {
            HostAddress = hostAddress;
            PortNo = portNo;
            UserName = string.Empty;
            Password = string.Empty;
            TimeoutSend = 60 * 1000;
            TimeoutRecv = 60 * 1000;
            UsePassive = true;
            UseBinary = true;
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
        /// Time-out (ms) of connecting and sending.
        /// </summary>
        public int TimeoutSend { get; set; }

        /// <summary>
        /// Time-out (ms) of replies and received data.
        /// </summary>
        public int TimeoutRecv { get; set; }

        /// <summary>
        /// Passive mode; only passive mode is supported (false fails with NotSupported).
        /// </summary>
        public bool UsePassive { get; set; }

        /// <summary>
        /// True: binary transfers, false: ASCII.
        /// </summary>
        public bool UseBinary { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// Downloads remoteDir/remoteFile to localDir/localFile; ftpStatus gets the last FTP reply
        /// code.
        /// </summary>
        public int GetFile(string remoteDir, string remoteFile, string localDir, string localFile, ref int ftpStatus)
        {
            return Run(remoteDir, ref ftpStatus, ftp => ftp.DownloadFile(remoteFile, Path.Combine(localDir ?? string.Empty, localFile)));
        }

        /// <summary>
        /// Uploads localDir/localFile to remoteDir/remoteFile; ftpStatus gets the last FTP reply
        /// code.
        /// </summary>
        public int PutFile(string localDir, string localFile, string remoteDir, string remoteFile, ref int ftpStatus)
        {
            return Run(remoteDir, ref ftpStatus, ftp => ftp.UploadFile(Path.Combine(localDir ?? string.Empty, localFile), remoteFile));
        }

        /// <summary>
        /// Ends a transfer under way.
        /// </summary>
        public void Dispose()
        {
            ProtocolFtpExt ftp = m_Ftp;
            if (null != ftp)
            {
                ftp.Disconnect();
            }
        }

        /// <summary>
        /// Connect, change directory (when one is named), the transfer, disconnect.
        /// </summary>
        private int Run(string remoteDir, ref int ftpStatus, Func<ProtocolFtpExt, int> transfer)
        {
            if (!UsePassive)
            {
                return DeviceCtrl.MakeDllRetCode(ErrClassFtp, (int)ErrCauses.NotSupported);
            }
            ProtocolFtpExt ftp = new ProtocolFtpExt();
            ftp.HostAddress = HostAddress;
            ftp.PortNo = PortNo;
            ftp.UserName = UserName;
            ftp.Password = Password;
            ftp.UseBinary = UseBinary;
            ftp.Timeout = Math.Max(TimeoutSend, TimeoutRecv);
            m_Ftp = ftp;
            try
            {
                int ret = ftp.Connect();
                if (IsSuccess(ret) && !string.IsNullOrEmpty(remoteDir))
                {
                    ret = ftp.ChangeDirectory(remoteDir);
                }
                if (IsSuccess(ret))
                {
                    ret = transfer(ftp);
                }
                ftpStatus = ReplyCode(ftp.LastReply);
                m_LastOsError = ftp.LastOsError;
                return ret;
            }
            finally
            {
                ftp.Disconnect();
                m_Ftp = null;
            }
        }

        /// <summary>
        /// The code of a reply text (0 when there is none).
        /// </summary>
        private static int ReplyCode(string reply)
        {
            int code;
            return (null != reply && 3 <= reply.Length && int.TryParse(reply.Substring(0, 3), out code)) ? code : 0;
        }

        #endregion
    }
}
