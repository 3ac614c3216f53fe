using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// Base of the device protocol clients: the result codes they return and how to read them.
    /// A result is a DLL return code (DeviceCtrl.MakeDllRetCode): success is
    /// MakeDllRetCode(ERR_NO, ERR_NO); a failure carries the protocol's error class and, as detail,
    /// the device's reply code (HTTP status, FTP reply) or a cause (ErrCauses) when no reply came.
    /// WebResult.StatusCode is the HTTP status itself (callers divide it by 100).
    /// </summary>
    public class ProtocolCommon
    {
        #region 定数

        /// <summary>
        /// Error class of the HTTP client (CamCtrl.CgiTablesAndWaits.cs retries class 2023 with detail 14/15).
        /// </summary>
        public const int ErrClassHttp = 2023;

        /// <summary>
        /// Error class of the FTP client.
        /// </summary>
        public const int ErrClassFtp = 2024;

        /// <summary>
        /// Error class of the ping.
        /// </summary>
        public const int ErrClassIcmp = 2025;

        /// <summary>
        /// Error class of the telnet client.
        /// </summary>
        public const int ErrClassTelnet = 2026;

        /// <summary>
        /// Error class of the BOOTP receiver.
        /// </summary>
        public const int ErrClassBootP = 2027;

        /// <summary>
        /// Initial values of a status that nothing has set yet.
        /// </summary>
        public enum ErrCode
        {
            enNG = -1,
        }

        /// <summary>
        /// Details of a failure where the device gave no reply code. The retryable ones are the
        /// values CamCtrl.EasySettingLanguageUpload.cs retries (3, 4, 8, 14, 15).
        /// </summary>
        public enum ErrCauses
        {
            /// <summary>The connection was refused or could not be made.</summary>
            ConnectFailure = 3,
            /// <summary>The device closed the connection before the reply was complete.</summary>
            ConnectionClosed = 4,
            /// <summary>The host name could not be resolved or the host is unreachable.</summary>
            NameResolutionFailure = 8,
            /// <summary>No reply within the time-out.</summary>
            Timeout = 14,
            /// <summary>Sending or receiving failed.</summary>
            SendReceiveFailure = 15,
            /// <summary>A local file could not be read or written.</summary>
            LocalFileError = 20,
            /// <summary>The request asks for something this client does not do.</summary>
            NotSupported = 21,
            /// <summary>The reply could not be understood.</summary>
            ProtocolViolation = 22,
            /// <summary>The client is not connected.</summary>
            NotConnected = 23,
            /// <summary>The login was refused.</summary>
            LoginRefused = 24,
        }

        /// <summary>
        /// How the body of a reply is kept. Every spelling in the files points at one of the two
        /// members.
        /// </summary>
        public enum ResponseTypes
        {
            /// <summary>The body is decoded into ResponseString (the bytes are kept too).</summary>
            String = 0,
            /// <summary>The body is kept as bytes only (ResponseByteArray).</summary>
            Binary = 1,

            ALL = String, APPLICATION_CGI = String, AbortIfErrorHeader = String, AsText = String,
            AsciiText = String, Body = String, Buffered = String, CGI = String, CMD_RESPONSE = String,
            EnableCache = String, EntireString = String, FullText = String, GET_RESP = String,
            HTML_TEXT = String, HTTP_BODY = String, Html = String, IGNORE_CHARSET = String,
            JAVASCRIPT = String, None = String, Normal = String, PLAIN_TEXT = String,
            RECEIVE_RESPONSE_CHAR = String, RESPONSE_STRING = String, Refer = String,
            ResponseString = String, ResponseStrings = String, STRING = String, Setdata = String,
            StatusCode = String, StdCommand = String, Text = String, TextHtml = String,
            TiString = String, WebPage = String, basic = String, text = String,

            ApplicationOctet = Binary, BodyBinaryStrict = Binary, ByteArray = Binary,
        }

        #endregion

        #region メンバー変数

        /// <summary>
        /// Text of the last .NET error, for the logs.
        /// </summary>
        protected string m_LastOsError = string.Empty;

        #endregion

        #region プロパティ

        /// <summary>
        /// Text of the last system error (empty after a success).
        /// </summary>
        public string LastOsError
        {
            get { return m_LastOsError; }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// True when a result of this client, or an HTTP status (WebResult.StatusCode), is a
        /// success (2xx).
        /// </summary>
        public bool IsSuccess(int retCode)
        {
            return DeviceCtrl.IsSuccess(retCode) || (200 <= retCode && retCode < 300);
        }

        /// <summary>
        /// The detail part (reply code or cause) of a result.
        /// </summary>
        public static int GetDllErrDetail(int retCode)
        {
            return DeviceCtrl.GetDllErrDetail(retCode);
        }

        /// <summary>
        /// The success result.
        /// </summary>
        protected static int Success()
        {
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
        }

        /// <summary>
        /// Maps a socket error to a cause.
        /// </summary>
        protected static ErrCauses CauseOf(SocketError error)
        {
            switch (error)
            {
                case SocketError.TimedOut:
                case SocketError.WouldBlock:
                    return ErrCauses.Timeout;
                case SocketError.ConnectionRefused:
                    return ErrCauses.ConnectFailure;
                case SocketError.HostNotFound:
                case SocketError.HostUnreachable:
                case SocketError.NetworkUnreachable:
                case SocketError.NoData:
                    return ErrCauses.NameResolutionFailure;
                case SocketError.ConnectionReset:
                case SocketError.ConnectionAborted:
                case SocketError.Shutdown:
                    return ErrCauses.ConnectionClosed;
                default:
                    return ErrCauses.SendReceiveFailure;
            }
        }

        /// <summary>
        /// Maps an exception of a socket or stream operation to a cause and keeps its text.
        /// </summary>
        protected ErrCauses CauseOf(Exception ex)
        {
            m_LastOsError = ex.Message;
            SocketException sockEx = ex as SocketException ?? ex.InnerException as SocketException;
            if (null != sockEx)
            {
                return CauseOf(sockEx.SocketErrorCode);
            }
            if (ex is System.IO.IOException || ex is UnauthorizedAccessException)
            {
                return ex is System.IO.EndOfStreamException ? ErrCauses.ConnectionClosed : ErrCauses.LocalFileError;
            }
            if (ex is ObjectDisposedException)
            {
                return ErrCauses.ConnectionClosed;
            }
            return ErrCauses.SendReceiveFailure;
        }

        #endregion
    }

    /// <summary>
    /// Common part of the request/reply clients (HTTP).
    /// </summary>
    public class StdProtocolCommon : ProtocolCommon
    {
        /// <summary>
        /// Success result of a request.
        /// </summary>
        public static readonly int ERR_OK = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);

        /// <summary>
        /// Characters of CreateRandString.
        /// </summary>
        private const string RAND_CHARS = "0123456789abcdefghijklmnopqrstuvwxyz";

        /// <summary>
        /// Shared generator of CreateRandString.
        /// </summary>
        private static readonly Random s_Random = new Random();

        /// <summary>
        /// A random string of digits and lower-case letters (cache-busters, temporary names).
        /// </summary>
        public static string CreateRandString(int length)
        {
            StringBuilder sb = new StringBuilder(length);
            lock (s_Random)
            {
                for (int i = 0; i < length; i++)
                {
                    sb.Append(RAND_CHARS[s_Random.Next(RAND_CHARS.Length)]);
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Result of an HTTP request.
    /// </summary>
    public class WebResult
    {
        /// <summary>
        /// HTTP status of the reply (200, 404, ...); the cause (ErrCauses) when no reply came.
        /// </summary>
        public int StatusCode { get; set; }

        /// <summary>
        /// The body as text (ResponseTypes.String), else empty.
        /// </summary>
        public string ResponseString { get; set; }

        /// <summary>
        /// The body as bytes; null when no reply came.
        /// </summary>
        public byte[] ResponseByteArray { get; set; }
    }
}
