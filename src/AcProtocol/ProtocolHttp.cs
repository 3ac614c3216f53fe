using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// HTTP client of the devices (GET and POST of CGIs and pages, Basic and Digest
    /// authentication). Results are DLL return codes: success, or class ErrClassHttp with the
    /// HTTP status as detail (or the cause when no reply came).
    /// </summary>
    public class ProtocolHttp : StdProtocolCommon
    {
        #region 定数

        /// <summary>
        /// Kind of a part of a multipart POST. Every spelling in the files points at one member.
        /// </summary>
        public enum ContentType
        {
            /// <summary>A text field: name and value.</summary>
            Text = 0,
            /// <summary>A file field: name and local path (null: an empty file field).</summary>
            File = 1,

            ContentInstr = Text, NORMAL_CONTENT = Text, Parameter = Text, ParamString = Text,
            String = Text, Value = Text, VarContentText = Text,

            ContentFile = File, FILE_CONTENT = File, FileName = File, ParamFile = File,
            VarContentBinary = File,
        }

        /// <summary>
        /// Encryption of a part of a multipart POST. Every spelling of "none" points at None.
        /// </summary>
        public enum EncryptType
        {
            /// <summary>The part is sent as it is.</summary>
            None = 0,
            /// <summary>The part is sent encrypted with the device's open key (cipher not known
            /// here: a POST with such a part fails with ErrCauses.NotSupported).</summary>
            OpenKeyType = 1,

            EncryptNone = None, NONE = None, No = None, Plain = None, VarEncryptNo = None,
        }

        /// <summary>
        /// Ports that the set_server CGI opens on the device (index of m_OpenedPortStateArry).
        /// </summary>
        public enum eOpenedPort
        {
            ftp = DeviceCtrl.UriSchemes.Ftp,
        }

        /// <summary>
        /// Default time-out (ms).
        /// </summary>
        private const int DEFAULT_TIMEOUT = 60 * 1000;

        #endregion

        #region メンバー変数

        /// <summary>
        /// Host name or address of the device.
        /// </summary>
        private string m_HostAddress = string.Empty;

        /// <summary>
        /// HTTP port of the device.
        /// </summary>
        private int m_PortNo = 80;

        /// <summary>
        /// URI of the last request.
        /// </summary>
        private string m_UriText = string.Empty;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// A client with no host yet (set HostAddress and PortNo).
        /// </summary>
        public ProtocolHttp()
        {
            UserName = string.Empty;
            Password = string.Empty;
            TimeoutSend = DEFAULT_TIMEOUT;
            TimeoutRecv = DEFAULT_TIMEOUT;
        }

        /// <summary>
        /// A client of the device at the address, port 80, no account.
        /// </summary>
        public ProtocolHttp(IPAddress ipAddr) : this(ipAddr, 80)
        {
        }

        /// <summary>
        /// A client of the device at the address and port, no account.
        /// </summary>
        public ProtocolHttp(IPAddress ipAddr, int portNo) : this(ipAddr, portNo, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// A client of the device at the address and port with the account.
        /// </summary>
        public ProtocolHttp(IPAddress ipAddr, int portNo, string userName, string password)
            : this(ipAddr.ToString(), portNo, userName, password)
        {
        }

        /// <summary>
        /// A client of the device at the address (text) and port with the account.
        /// </summary>
        public ProtocolHttp(string hostAddress, int portNo, string userName, string password) : this()
        {
            HostAddress = hostAddress;
            PortNo = portNo;
            UserName = userName;
            Password = password;
        }

        /// <summary>
        /// A client of the device at the IPv4 address (int, byte order of Network) and port.
        /// </summary>
        public ProtocolHttp(int ipv4Addr, int portNo, string userName, string password)
            : this(new IPAddress(Network.IntIPv4AddrToByteArry(ipv4Addr)), portNo, userName, password)
        {
        }

        /// <summary>
        /// A client of the device at the IPv4 address (int) and port with one time-out (ms) for
        /// sending and receiving.
        /// </summary>
        public ProtocolHttp(int ipv4Addr, int portNo, int timeout, string userName, string password)
            : this(ipv4Addr, portNo, userName, password)
        {
            TimeoutSend = timeout;
            TimeoutRecv = timeout;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Host name or address of the device.
        /// </summary>
        public string HostAddress
        {
            get { return m_HostAddress; }
            set { m_HostAddress = value ?? string.Empty; }
        }

        /// <summary>
        /// HTTP port of the device.
        /// </summary>
        public int PortNo
        {
            get { return m_PortNo; }
            set { m_PortNo = value; }
        }

        /// <summary>
        /// Account name (empty: no authentication).
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Account password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Time-out (ms) for connecting and sending the request.
        /// </summary>
        public int TimeoutSend { get; set; }

        /// <summary>
        /// Time-out (ms) for the reply.
        /// </summary>
        public int TimeoutRecv { get; set; }

        /// <summary>
        /// Number of repeats of a request that got no reply.
        /// </summary>
        public int RetryCnt { get; set; }

        /// <summary>
        /// Pause (ms) before a repeat.
        /// </summary>
        public int RetryInterval { get; set; }

        /// <summary>
        /// URI of the last request (for the logs).
        /// </summary>
        public string UriText
        {
            get { return m_UriText; }
        }

        #endregion

        #region GET

        /// <summary>
        /// GET of the URI; the body is kept as the response type asks.
        /// </summary>
        public WebResult HttpGet(string uri, ResponseTypes responseType = ResponseTypes.String)
        {
            int httpStatus;
            byte[] data;
            string statusText;
            string contentType;
            int ret = Request("GET", uri, null, null, out httpStatus, out data, out statusText, out contentType);
            return ToWebResult(ret, httpStatus, data, contentType, responseType);
        }

        /// <summary>
        /// GET of the URI: HTTP status and body as text.
        /// </summary>
        public int HttpGet(string uri, ref int httpStatus, ref string response)
        {
            byte[] data;
            string statusText;
            string contentType;
            int ret = Request("GET", uri, null, null, out httpStatus, out data, out statusText, out contentType);
            response = Decode(data, contentType);
            return ret;
        }

        /// <summary>
        /// GET of the URI: HTTP status, body as bytes, status text and content type.
        /// </summary>
        public int HttpGet(string uri, ref int httpStatus, ref byte[] responseData, ref string statusText, ref string contentType)
        {
            return Request("GET", uri, null, null, out httpStatus, out responseData, out statusText, out contentType);
        }

        /// <summary>
        /// GET of an image (snapshot): HTTP status and the decoded image.
        /// </summary>
        public int HttpGet(string uri, ref int httpStatus, ref Image image)
        {
            byte[] data;
            string statusText;
            string contentType;
            int ret = Request("GET", uri, null, null, out httpStatus, out data, out statusText, out contentType);
            if (!IsSuccess(ret))
            {
                return ret;
            }
            try
            {
                image = Image.FromStream(new MemoryStream(data));
            }
            catch (ArgumentException ex)
            {
                m_LastOsError = ex.Message;
                return DeviceCtrl.MakeDllRetCode(ErrClassHttp, (int)ErrCauses.ProtocolViolation);
            }
            return ret;
        }

        #endregion

        #region POST

        /// <summary>
        /// POST of a form body (CGI parameters "a=1&amp;b=2") to the URI; query, when not empty,
        /// is added to the URI after '?'.
        /// </summary>
        public int HttpPost(string uri, string query, string body, ref int httpStatus, ref string response)
        {
            if (!string.IsNullOrEmpty(query))
            {
                uri = uri + "?" + query;
            }
            byte[] data;
            string statusText;
            string contentType;
            int ret = Request("POST", uri, "application/x-www-form-urlencoded",
                              Encoding.UTF8.GetBytes(body ?? string.Empty),
                              out httpStatus, out data, out statusText, out contentType);
            response = Decode(data, contentType);
            return ret;
        }

        /// <summary>
        /// POST of a multipart body built from the parts: HTTP status and body as text.
        /// </summary>
        public int HttpPost(string uri, ReadOnlyCollection<HttpContent> contents, ref int httpStatus, ref string response)
        {
            byte[] data;
            int ret = PostMultipart(uri, contents, out httpStatus, out data);
            response = Decode(data, m_LastContentType);
            return ret;
        }

        /// <summary>
        /// POST of a multipart body built from the parts; the body is kept as the response type
        /// asks.
        /// </summary>
        public WebResult HttpPost(string uri, ReadOnlyCollection<HttpContent> contents, ResponseTypes responseType)
        {
            int httpStatus;
            byte[] data;
            int ret = PostMultipart(uri, contents, out httpStatus, out data);
            return ToWebResult(ret, httpStatus, data, m_LastContentType, responseType);
        }

        #endregion

        #region 内部処理

        /// <summary>
        /// The WebResult of a request: the HTTP status (the cause when no reply came) and the
        /// body as the response type asks.
        /// </summary>
        private static WebResult ToWebResult(int ret, int httpStatus, byte[] data, string contentType, ResponseTypes responseType)
        {
            WebResult result = new WebResult();
            result.StatusCode = (0 != httpStatus) ? httpStatus : DeviceCtrl.GetDllErrDetail(ret);
            result.ResponseByteArray = data;
            result.ResponseString = (ResponseTypes.String == responseType) ? Decode(data, contentType) : string.Empty;
            return result;
        }

        /// <summary>
        /// Content type of the last multipart POST's reply.
        /// </summary>
        private string m_LastContentType = string.Empty;

        /// <summary>
        /// POST of a multipart body built from the parts.
        /// </summary>
        private int PostMultipart(string uri, ReadOnlyCollection<HttpContent> contents, out int httpStatus, out byte[] data)
        {
            httpStatus = 0;
            data = null;
            m_LastContentType = string.Empty;
            string boundary = "----------" + CreateRandString(24);
            byte[] body;
            int ret = BuildMultipart(contents, boundary, out body);
            if (!IsSuccess(ret))
            {
                return ret;
            }
            string statusText;
            return Request("POST", uri, "multipart/form-data; boundary=" + boundary, body,
                           out httpStatus, out data, out statusText, out m_LastContentType);
        }

        /// <summary>
        /// Builds a multipart/form-data body.
        /// </summary>
        private int BuildMultipart(ReadOnlyCollection<HttpContent> contents, string boundary, out byte[] body)
        {
            body = null;
            using (MemoryStream ms = new MemoryStream())
            {
                foreach (HttpContent content in contents)
                {
                    if (EncryptType.None != content.Encrypt)
                    {
                        m_LastOsError = "encryption " + content.Encrypt + " is not supported";
                        return DeviceCtrl.MakeDllRetCode(ErrClassHttp, (int)ErrCauses.NotSupported);
                    }
                    StringBuilder head = new StringBuilder();
                    head.Append("--").Append(boundary).Append("\r\n");
                    head.Append("Content-Disposition: form-data; name=\"").Append(content.Name).Append('"');
                    byte[] value;
                    if (ContentType.File == content.Kind)
                    {
                        string path = content.Value;
                        head.Append("; filename=\"").Append(string.IsNullOrEmpty(path) ? string.Empty : Path.GetFileName(path)).Append("\"\r\n");
                        head.Append("Content-Type: application/octet-stream\r\n");
                        try
                        {
                            value = string.IsNullOrEmpty(path) ? new byte[0] : File.ReadAllBytes(path);
                        }
                        catch (Exception ex)
                        {
                            m_LastOsError = ex.Message;
                            return DeviceCtrl.MakeDllRetCode(ErrClassHttp, (int)ErrCauses.LocalFileError);
                        }
                    }
                    else
                    {
                        head.Append("\r\n");
                        value = Encoding.UTF8.GetBytes(content.Value ?? string.Empty);
                    }
                    head.Append("\r\n");
                    byte[] headBytes = Encoding.UTF8.GetBytes(head.ToString());
                    ms.Write(headBytes, 0, headBytes.Length);
                    ms.Write(value, 0, value.Length);
                    ms.Write(new byte[] { 13, 10 }, 0, 2);
                }
                byte[] tail = Encoding.ASCII.GetBytes("--" + boundary + "--\r\n");
                ms.Write(tail, 0, tail.Length);
                body = ms.ToArray();
            }
            return Success();
        }

        /// <summary>
        /// Sends one request (repeated RetryCnt times while no reply comes) and reads the reply.
        /// </summary>
        private int Request(string method, string uri, string contentType, byte[] body,
                            out int httpStatus, out byte[] data, out string statusText, out string responseContentType)
        {
            string path = (uri ?? string.Empty).StartsWith("/") ? uri : "/" + uri;
            m_UriText = string.Format("http://{0}:{1}{2}", m_HostAddress, m_PortNo, path);
            int ret = 0;
            httpStatus = 0;
            data = null;
            statusText = string.Empty;
            responseContentType = string.Empty;
            for (int attempt = 0; attempt <= Math.Max(0, RetryCnt); attempt++)
            {
                if (0 < attempt && 0 < RetryInterval)
                {
                    Thread.Sleep(RetryInterval);
                }
                ErrCauses cause;
                if (RequestOnce(method, contentType, body, out httpStatus, out data, out statusText, out responseContentType, out cause))
                {
                    if (200 <= httpStatus && httpStatus < 300)
                    {
                        m_LastOsError = string.Empty;
                        return Success();
                    }
                    return DeviceCtrl.MakeDllRetCode(ErrClassHttp, httpStatus);
                }
                ret = DeviceCtrl.MakeDllRetCode(ErrClassHttp, (int)cause);
            }
            return ret;
        }

        /// <summary>
        /// One request. True when a reply (any status) came; else the cause.
        /// </summary>
        private bool RequestOnce(string method, string contentType, byte[] body, out int httpStatus, out byte[] data,
                                 out string statusText, out string responseContentType, out ErrCauses cause)
        {
            httpStatus = 0;
            data = null;
            statusText = string.Empty;
            responseContentType = string.Empty;
            cause = ErrCauses.SendReceiveFailure;
            HttpWebResponse response = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(m_UriText);
                request.Method = method;
                request.Proxy = null;
                request.KeepAlive = false;
                request.ServicePoint.Expect100Continue = false;
                request.Timeout = (int)Math.Min(int.MaxValue, (long)TimeoutSend + TimeoutRecv);
                request.ReadWriteTimeout = Math.Max(TimeoutSend, TimeoutRecv);
                if (!string.IsNullOrEmpty(UserName))
                {
                    request.Credentials = new NetworkCredential(UserName, Password ?? string.Empty);
                }
                if (null != body)
                {
                    request.ContentType = contentType;
                    request.ContentLength = body.Length;
                    using (Stream reqStream = request.GetRequestStream())
                    {
                        reqStream.Write(body, 0, body.Length);
                    }
                }
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException ex)
                {
                    if (WebExceptionStatus.ProtocolError != ex.Status || null == ex.Response)
                    {
                        throw;
                    }
                    m_LastOsError = ex.Message;
                    response = (HttpWebResponse)ex.Response;
                }
                httpStatus = (int)response.StatusCode;
                statusText = response.StatusDescription;
                responseContentType = response.ContentType ?? string.Empty;
                using (Stream resStream = response.GetResponseStream())
                using (MemoryStream ms = new MemoryStream())
                {
                    resStream.CopyTo(ms);
                    data = ms.ToArray();
                }
                return true;
            }
            catch (WebException ex)
            {
                m_LastOsError = ex.Message;
                cause = CauseOf(ex.Status, ex);
                return false;
            }
            catch (IOException ex)
            {
                // Reading the body failed (time-out or closed connection).
                cause = CauseOf(ex.InnerException ?? ex);
                if (ErrCauses.LocalFileError == cause)
                {
                    cause = ErrCauses.ConnectionClosed;
                }
                return false;
            }
            finally
            {
                if (null != response)
                {
                    response.Close();
                }
            }
        }

        /// <summary>
        /// Maps the status of a failed request to a cause.
        /// </summary>
        private ErrCauses CauseOf(WebExceptionStatus status, WebException ex)
        {
            switch (status)
            {
                case WebExceptionStatus.Timeout:
                    return ErrCauses.Timeout;
                case WebExceptionStatus.ConnectFailure:
                    return ErrCauses.ConnectFailure;
                case WebExceptionStatus.NameResolutionFailure:
                    return ErrCauses.NameResolutionFailure;
                case WebExceptionStatus.ConnectionClosed:
                case WebExceptionStatus.KeepAliveFailure:
                    return ErrCauses.ConnectionClosed;
                default:
                    return (null != ex.InnerException) ? CauseOf(ex.InnerException) : ErrCauses.SendReceiveFailure;
            }
        }

        /// <summary>
        /// Decodes a body with the charset of its content type (UTF-8 when none is named).
        /// </summary>
        private static string Decode(byte[] data, string contentType)
        {
            if (null == data)
            {
                return string.Empty;
            }
            Encoding encoding = Encoding.UTF8;
            int idx = (contentType ?? string.Empty).IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
            if (0 <= idx)
            {
                try
                {
                    encoding = Encoding.GetEncoding(contentType.Substring(idx + 8).Trim(' ', '"', ';'));
                }
                catch (ArgumentException)
                {
                    encoding = Encoding.UTF8;
                }
            }
            return encoding.GetString(data);
        }

        #endregion
    }

    /// <summary>
    /// One part of a multipart POST: a text field or a file field.
    /// </summary>
    public class HttpContent
    {
        /// <summary>
        /// A part that is sent as it is.
        /// </summary>
        public HttpContent(ProtocolHttp.ContentType kind, string name, string value)
            : this(kind, name, value, ProtocolHttp.EncryptType.None)
        {
        }

        /// <summary>
        /// A part with its encryption; value is the text (any object, as its text) or the local
        /// path of the file.
        /// </summary>
        public HttpContent(ProtocolHttp.ContentType kind, string name, object value, ProtocolHttp.EncryptType encrypt)
        {
            Kind = kind;
            Name = name;
            Value = (null == value) ? null : value.ToString();
            Encrypt = encrypt;
        }

        /// <summary>
        /// Text or file field.
        /// </summary>
        public ProtocolHttp.ContentType Kind { get; private set; }

        /// <summary>
        /// Field name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Text of a text field, local path of a file field.
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// Encryption of the part.
        /// </summary>
        public ProtocolHttp.EncryptType Encrypt { get; private set; }
    }
}
