using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// Telnet client of the devices' Unix shell: log in, run a command, read its output up to the
    /// next prompt ("# " or "$ "). Results are DLL return codes: success, or class ErrClassTelnet
    /// with the cause (LoginRefused, Timeout, ...) as detail.
    /// </summary>
    public class ProtocolTelnet : ProtocolCommon, IDisposable
    {
        #region 定数

        /// <summary>
        /// How the received text is kept.
        /// </summary>
        public enum OptionCharset
        {
            /// <summary>Every byte is kept as the character of the same code.</summary>
            NONE = 0,
            /// <summary>Only 7-bit ASCII is kept; other bytes become '?'.</summary>
            ASCII = 1,

            Ascii = ASCII,
        }

        /// <summary>
        /// Telnet command bytes.
        /// </summary>
        private const byte IAC = 255, DONT = 254, DO = 253, WONT = 252, WILL = 251, SB = 250, SE = 240;

        /// <summary>
        /// Telnet options the client accepts from the device (echo, suppress go-ahead).
        /// </summary>
        private const byte OPT_ECHO = 1, OPT_SGA = 3;

        /// <summary>
        /// Shell prompts that end the output of a command.
        /// </summary>
        private static readonly string[] PROMPTS = { "# ", "$ " };

        #endregion

        #region メンバー変数

        /// <summary>
        /// The connection.
        /// </summary>
        private TcpClient m_Client;

        /// <summary>
        /// Text received and not yet returned.
        /// </summary>
        private readonly StringBuilder m_Received = new StringBuilder();

        #endregion

        #region コンストラクタ

        /// <summary>
        /// A client of the device at the host and port with the account.
        /// </summary>
        public ProtocolTelnet(string hostAddress, int portNo, string userName, string password, OptionCharset charset)
        {
            HostAddress = hostAddress;
            PortNo = portNo;
            UserName = userName;
            Password = password;
            Charset = charset;
            Timeout = 10 * 1000;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Host name or address of the device.
        /// </summary>
        public string HostAddress { get; set; }

        /// <summary>
        /// Telnet port of the device.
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
        /// How the received text is kept.
        /// </summary>
        public OptionCharset Charset { get; set; }

        /// <summary>
        /// Time-out (ms) of connecting and of each login step.
        /// </summary>
        public int Timeout { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// Connects and logs in: answers "login:" and "Password:", then waits for the prompt.
        /// A second "login:" or "incorrect" is a refused login.
        /// </summary>
        public int Login()
        {
            Disconnect();
            try
            {
                m_Client = new TcpClient();
                IAsyncResult ar = m_Client.BeginConnect(HostAddress, PortNo, null, null);
                if (!ar.AsyncWaitHandle.WaitOne(Timeout))
                {
                    Disconnect();
                    return DeviceCtrl.MakeDllRetCode(ErrClassTelnet, (int)ErrCauses.Timeout);
                }
                m_Client.EndConnect(ar);
                m_Received.Length = 0;

                string text;
                int ret = ReadUntil(Timeout, out text, "login:");
                if (IsSuccess(ret))
                {
                    Send(UserName + "\r\n");
                    ret = ReadUntil(Timeout, out text, "assword:");
                }
                if (IsSuccess(ret))
                {
                    Send(Password + "\r\n");
                    ret = ReadUntil(Timeout, out text, "login:", "incorrect", PROMPTS[0], PROMPTS[1]);
                    if (IsSuccess(ret) && !EndsWithPrompt(text))
                    {
                        ret = DeviceCtrl.MakeDllRetCode(ErrClassTelnet, (int)ErrCauses.LoginRefused);
                    }
                }
                if (!IsSuccess(ret))
                {
                    Disconnect();
                }
                return ret;
            }
            catch (Exception ex)
            {
                int cause = (int)CauseOf(ex);
                Disconnect();
                return DeviceCtrl.MakeDllRetCode(ErrClassTelnet, cause);
            }
        }

        /// <summary>
        /// Sends one command line (with its line end) and returns what the device printed up to
        /// the next prompt. Timeout when no prompt came within the time (output then holds what
        /// came); a command that closes the session (exit) ends with what came before.
        /// </summary>
        public int ExecuteCommand(string command, int timeout, ref string output)
        {
            if (null == m_Client || !m_Client.Connected)
            {
                return DeviceCtrl.MakeDllRetCode(ErrClassTelnet, (int)ErrCauses.NotConnected);
            }
            try
            {
                Send(command);
                string text;
                int ret = ReadUntil(timeout, out text, PROMPTS);
                output = text;
                if (!IsSuccess(ret) && (int)ErrCauses.ConnectionClosed == DeviceCtrl.GetDllErrDetail(ret))
                {
                    Disconnect();
                    return Success();
                }
                return ret;
            }
            catch (Exception ex)
            {
                return DeviceCtrl.MakeDllRetCode(ErrClassTelnet, (int)CauseOf(ex));
            }
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        public void Disconnect()
        {
            if (null != m_Client)
            {
                m_Client.Close();
                m_Client = null;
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

        #region 内部処理

        /// <summary>
        /// True when the text ends with a shell prompt.
        /// </summary>
        private static bool EndsWithPrompt(string text)
        {
            foreach (string prompt in PROMPTS)
            {
                if (text.EndsWith(prompt))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sends text as bytes.
        /// </summary>
        private void Send(string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            m_Client.GetStream().Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Reads (answering option negotiation) until the received text ends with one of the
        /// marks, the time runs out or the device closes.
        /// </summary>
        private int ReadUntil(int timeout, out string text, params string[] marks)
        {
            NetworkStream stream = m_Client.GetStream();
            DateTime limit = DateTime.Now.AddMilliseconds(timeout);
            byte[] buffer = new byte[4096];
            while (true)
            {
                string received = m_Received.ToString();
                foreach (string mark in marks)
                {
                    // A prompt ("# ") must end the text; other marks ("login:") may be anywhere.
                    bool found = mark.EndsWith(" ")
                        ? received.EndsWith(mark)
                        : 0 <= received.IndexOf(mark, StringComparison.OrdinalIgnoreCase);
                    if (found)
                    {
                        text = received;
                        m_Received.Length = 0;
                        return Success();
                    }
                }
                int left = (int)(limit - DateTime.Now).TotalMilliseconds;
                if (left <= 0)
                {
                    text = received;
                    m_Received.Length = 0;
                    m_LastOsError = "no prompt within " + timeout + " ms";
                    return DeviceCtrl.MakeDllRetCode(ErrClassTelnet, (int)ErrCauses.Timeout);
                }
                m_Client.ReceiveTimeout = left;
                int count;
                try
                {
                    count = stream.Read(buffer, 0, buffer.Length);
                }
                catch (IOException ex)
                {
                    ErrCauses cause = CauseOf(ex.InnerException ?? ex);
                    if (ErrCauses.Timeout == cause)
                    {
                        continue;
                    }
                    text = m_Received.ToString();
                    m_Received.Length = 0;
                    return DeviceCtrl.MakeDllRetCode(ErrClassTelnet, (int)ErrCauses.ConnectionClosed);
                }
                if (0 == count)
                {
                    text = m_Received.ToString();
                    m_Received.Length = 0;
                    m_LastOsError = "connection closed";
                    return DeviceCtrl.MakeDllRetCode(ErrClassTelnet, (int)ErrCauses.ConnectionClosed);
                }
                Append(stream, buffer, count);
            }
        }

        /// <summary>
        /// Adds received bytes to the text; telnet commands are answered and left out.
        /// </summary>
        private void Append(NetworkStream stream, byte[] buffer, int count)
        {
            for (int i = 0; i < count; i++)
            {
                byte b = buffer[i];
                if (IAC != b)
                {
                    m_Received.Append((OptionCharset.ASCII == Charset && 0x7F < b) ? '?' : (char)b);
                    continue;
                }
                if (count <= i + 1)
                {
                    break;
                }
                byte cmd = buffer[++i];
                if (IAC == cmd)
                {
                    m_Received.Append((OptionCharset.ASCII == Charset) ? '?' : (char)IAC);
                }
                else if ((DO == cmd || DONT == cmd || WILL == cmd || WONT == cmd) && i + 1 < count)
                {
                    byte opt = buffer[++i];
                    byte answer;
                    if (DO == cmd)
                    {
                        answer = (OPT_SGA == opt) ? WILL : WONT;
                    }
                    else if (WILL == cmd)
                    {
                        answer = (OPT_ECHO == opt || OPT_SGA == opt) ? DO : DONT;
                    }
                    else
                    {
                        continue;
                    }
                    stream.Write(new byte[] { IAC, answer, opt }, 0, 3);
                }
                else if (SB == cmd)
                {
                    while (i + 1 < count && !(IAC == buffer[i] && SE == buffer[i + 1]))
                    {
                        i++;
                    }
                    i++;
                }
            }
        }

        #endregion
    }
}
