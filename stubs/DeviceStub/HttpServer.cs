// Stand-in for the network devices: the HTTP/1.0-1.1 server (Basic and Digest authentication,
// GET and POST with form-urlencoded or multipart/form-data bodies, one request per connection).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace Lorvolin.Bus.AdminConsole.DeviceStub
{
	/// <summary>
	/// One file part of a multipart/form-data body.
	/// </summary>
	public sealed class HttpFilePart
	{
		/// <summary>
		/// The form field name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// The file name the client gave.
		/// </summary>
		public string FileName { get; set; }

		/// <summary>
		/// The file bytes.
		/// </summary>
		public byte[] Data { get; set; }
	}

	/// <summary>
	/// A parsed request: method, path, query and body fields, file parts.
	/// </summary>
	public sealed class HttpRequest
	{
		/// <summary>
		/// GET, POST...
		/// </summary>
		public string Method { get; set; }

		/// <summary>
		/// The request target as sent.
		/// </summary>
		public string Target { get; set; }

		/// <summary>
		/// The path, always with one leading slash, without the query.
		/// </summary>
		public string Path { get; set; }

		/// <summary>
		/// The raw query text (after '?').
		/// </summary>
		public string Query { get; set; } = string.Empty;

		/// <summary>
		/// Header fields (names case-insensitive).
		/// </summary>
		public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// The body bytes.
		/// </summary>
		public byte[] Body { get; set; } = new byte[0];

		/// <summary>
		/// Fields of the query, the form body and the multipart text parts, in order.
		/// </summary>
		public List<KeyValuePair<string, string>> Fields { get; } = new List<KeyValuePair<string, string>>();

		/// <summary>
		/// The multipart file parts.
		/// </summary>
		public List<HttpFilePart> Files { get; } = new List<HttpFilePart>();

		/// <summary>
		/// The last value of a field, or null.
		/// </summary>
		public string Get(string name)
		{
			string value = null;
			foreach (KeyValuePair<string, string> field in Fields)
			{
				if (string.Equals(field.Key, name, StringComparison.OrdinalIgnoreCase))
				{
					value = field.Value;
				}
			}
			return value;
		}

		/// <summary>
		/// The file part of a field, or null.
		/// </summary>
		public HttpFilePart GetFile(string name)
		{
			return Files.Find(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// The body as Latin-1 text.
		/// </summary>
		public string BodyText
		{
			get { return Encoding.GetEncoding(28591).GetString(Body); }
		}
	}

	/// <summary>
	/// A response: status, content type, body.
	/// </summary>
	public sealed class HttpResponse
	{
		/// <summary>
		/// The status code.
		/// </summary>
		public int Status { get; set; } = 200;

		/// <summary>
		/// The content type.
		/// </summary>
		public string ContentType { get; set; } = "text/html";

		/// <summary>
		/// The body.
		/// </summary>
		public byte[] Body { get; set; } = new byte[0];

		/// <summary>
		/// Extra header lines ("Name: value").
		/// </summary>
		public List<string> ExtraHeaders { get; } = new List<string>();

		/// <summary>
		/// Run after the response has been sent (e.g. a reboot).
		/// </summary>
		public Action After { get; set; }

		/// <summary>
		/// A text response (Latin-1 bytes, as the devices send ASCII).
		/// </summary>
		public static HttpResponse Text(int status, string text, string contentType = "text/html")
		{
			return new HttpResponse { Status = status, ContentType = contentType, Body = Encoding.GetEncoding(28591).GetBytes(text) };
		}
	}

	/// <summary>
	/// The HTTP server of a device. Checks the credentials the device was started with (Basic or
	/// Digest MD5 with qop=auth) unless the device says the path is open, then hands the request
	/// to the device.
	/// </summary>
	public sealed class HttpServer : TcpServer
	{
		private const string Realm = "device";
		private readonly ConcurrentDictionary<string, DateTime> m_Nonces = new ConcurrentDictionary<string, DateTime>();

		/// <summary>
		/// Creates the server of a device.
		/// </summary>
		public HttpServer(Device device) : base(device)
		{
		}

		/// <inheritdoc/>
		protected override void Serve(TcpClient client)
		{
			NetworkStream stream = client.GetStream();
			stream.ReadTimeout = 60000;
			HttpRequest request = ReadRequest(stream);
			if (null == request)
			{
				return;
			}
			HttpResponse response;
			if (!m_Device.IsOpenPath(request) && !IsAuthorized(request))
			{
				response = HttpResponse.Text(401, "<html><body>401 Unauthorized</body></html>");
				string nonce = Guid.NewGuid().ToString("N");
				m_Nonces[nonce] = DateTime.Now;
				response.ExtraHeaders.Add(string.Format("WWW-Authenticate: Digest realm=\"{0}\", qop=\"auth\", nonce=\"{1}\", algorithm=MD5", Realm, nonce));
				response.ExtraHeaders.Add(string.Format("WWW-Authenticate: Basic realm=\"{0}\"", Realm));
			}
			else
			{
				try
				{
					response = m_Device.HandleHttp(request);
				}
				catch (Exception e)
				{
					m_Device.Trace("HTTP handler: " + e);
					response = HttpResponse.Text(500, "<html><body>500 Internal Server Error</body></html>");
				}
			}
			m_Device.Trace(string.Format("HTTP {0} {1} -> {2}", request.Method, request.Target, response.Status));
			if (m_Device.ResponseDelayMilliseconds > 0)
			{
				System.Threading.Thread.Sleep(m_Device.ResponseDelayMilliseconds);
			}
			WriteResponse(stream, response);
			stream.Flush();
			if (null != response.After)
			{
				response.After();
			}
		}

		private static string ReasonPhrase(int status)
		{
			switch (status)
			{
				case 100: return "Continue";
				case 200: return "OK";
				case 400: return "Bad Request";
				case 401: return "Unauthorized";
				case 403: return "Forbidden";
				case 404: return "Not Found";
				case 405: return "Method Not Allowed";
				case 500: return "Internal Server Error";
				case 503: return "Service Unavailable";
				default: return "Status";
			}
		}

		private static void WriteResponse(Stream stream, HttpResponse response)
		{
			StringBuilder head = new StringBuilder();
			head.AppendFormat("HTTP/1.1 {0} {1}\r\n", response.Status, ReasonPhrase(response.Status));
			head.AppendFormat("Content-Type: {0}\r\n", response.ContentType);
			head.AppendFormat("Content-Length: {0}\r\n", response.Body.Length);
			foreach (string line in response.ExtraHeaders)
			{
				head.Append(line).Append("\r\n");
			}
			head.Append("Connection: close\r\n\r\n");
			byte[] headBytes = Encoding.ASCII.GetBytes(head.ToString());
			stream.Write(headBytes, 0, headBytes.Length);
			stream.Write(response.Body, 0, response.Body.Length);
		}

		private static string ReadLine(Stream stream)
		{
			List<byte> line = new List<byte>();
			while (true)
			{
				int b = stream.ReadByte();
				if (b < 0)
				{
					return 0 == line.Count ? null : Encoding.GetEncoding(28591).GetString(line.ToArray());
				}
				if ('\n' == b)
				{
					break;
				}
				if ('\r' != b)
				{
					line.Add((byte)b);
				}
			}
			return Encoding.GetEncoding(28591).GetString(line.ToArray());
		}

		private static byte[] ReadExactly(Stream stream, int count)
		{
			byte[] data = new byte[count];
			int done = 0;
			while (done < count)
			{
				int n = stream.Read(data, done, count - done);
				if (n <= 0)
				{
					throw new IOException("connection closed in the body");
				}
				done += n;
			}
			return data;
		}

		private static HttpRequest ReadRequest(Stream stream)
		{
			string requestLine = ReadLine(stream);
			if (string.IsNullOrEmpty(requestLine))
			{
				return null;
			}
			string[] parts = requestLine.Split(' ');
			if (parts.Length < 2)
			{
				return null;
			}
			HttpRequest request = new HttpRequest { Method = parts[0].ToUpperInvariant(), Target = parts[1] };
			string line;
			while (!string.IsNullOrEmpty(line = ReadLine(stream)))
			{
				int colon = line.IndexOf(':');
				if (colon > 0)
				{
					request.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
				}
			}

			string target = request.Target;
			int scheme = target.IndexOf("://", StringComparison.Ordinal);
			if (scheme > 0)
			{
				int slash = target.IndexOf('/', scheme + 3);
				target = slash < 0 ? "/" : target.Substring(slash);
			}
			int question = target.IndexOf('?');
			string path = question < 0 ? target : target.Substring(0, question);
			request.Query = question < 0 ? string.Empty : target.Substring(question + 1);
			path = Uri.UnescapeDataString(path);
			while (path.Contains("//"))
			{
				path = path.Replace("//", "/");
			}
			request.Path = path.StartsWith("/", StringComparison.Ordinal) ? path : "/" + path;
			AddFormFields(request, request.Query);

			string expect;
			if (request.Headers.TryGetValue("Expect", out expect) && expect.IndexOf("100-continue", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
				stream.Write(cont, 0, cont.Length);
			}
			string value;
			if (request.Headers.TryGetValue("Content-Length", out value))
			{
				request.Body = ReadExactly(stream, int.Parse(value));
			}
			else if (request.Headers.TryGetValue("Transfer-Encoding", out value) && value.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				MemoryStream body = new MemoryStream();
				while (true)
				{
					string sizeLine = ReadLine(stream) ?? "0";
					int size = Convert.ToInt32(sizeLine.Split(';')[0].Trim(), 16);
					if (0 == size)
					{
						while (!string.IsNullOrEmpty(ReadLine(stream)))
						{
						}
						break;
					}
					byte[] chunk = ReadExactly(stream, size);
					body.Write(chunk, 0, chunk.Length);
					ReadLine(stream);
				}
				request.Body = body.ToArray();
			}

			string contentType;
			request.Headers.TryGetValue("Content-Type", out contentType);
			contentType = contentType ?? string.Empty;
			if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
			{
				ParseMultipart(request, contentType);
			}
			else if (request.Body.Length > 0)
			{
				AddFormFields(request, request.BodyText);
			}
			return request;
		}

		private static string Decode(string text)
		{
			try
			{
				return Uri.UnescapeDataString(text.Replace('+', ' '));
			}
			catch (Exception)
			{
				return text;
			}
		}

		private static void AddFormFields(HttpRequest request, string text)
		{
			foreach (string pair in text.Split('&'))
			{
				if (0 == pair.Length)
				{
					continue;
				}
				int equal = pair.IndexOf('=');
				string name = equal < 0 ? pair : pair.Substring(0, equal);
				string val = equal < 0 ? string.Empty : pair.Substring(equal + 1);
				request.Fields.Add(new KeyValuePair<string, string>(Decode(name).Trim(), Decode(val)));
			}
		}

		private static int IndexOf(byte[] data, byte[] pattern, int start)
		{
			for (int i = start; i <= data.Length - pattern.Length; i++)
			{
				int j = 0;
				while (j < pattern.Length && data[i + j] == pattern[j])
				{
					j++;
				}
				if (j == pattern.Length)
				{
					return i;
				}
			}
			return -1;
		}

		private static string HeaderParameter(string header, string name)
		{
			foreach (string item in header.Split(';'))
			{
				string trimmed = item.Trim();
				if (trimmed.StartsWith(name + "=", StringComparison.OrdinalIgnoreCase))
				{
					return trimmed.Substring(name.Length + 1).Trim('"');
				}
			}
			return null;
		}

		private static void ParseMultipart(HttpRequest request, string contentType)
		{
			string boundary = HeaderParameter(contentType, "boundary");
			if (null == boundary)
			{
				return;
			}
			Encoding latin1 = Encoding.GetEncoding(28591);
			byte[] delimiter = latin1.GetBytes("--" + boundary);
			byte[] data = request.Body;
			int pos = IndexOf(data, delimiter, 0);
			while (pos >= 0)
			{
				int partStart = pos + delimiter.Length;
				if (partStart + 2 <= data.Length && '-' == data[partStart] && '-' == data[partStart + 1])
				{
					break;
				}
				int headerEnd = IndexOf(data, latin1.GetBytes("\r\n\r\n"), partStart);
				if (headerEnd < 0)
				{
					break;
				}
				string headers = latin1.GetString(data, partStart, headerEnd - partStart);
				int contentStart = headerEnd + 4;
				int next = IndexOf(data, latin1.GetBytes("\r\n--" + boundary), contentStart);
				int contentEnd = next < 0 ? data.Length : next;
				byte[] content = new byte[contentEnd - contentStart];
				Array.Copy(data, contentStart, content, 0, content.Length);

				string name = null;
				string fileName = null;
				foreach (string headerLine in headers.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
				{
					if (headerLine.StartsWith("Content-Disposition", StringComparison.OrdinalIgnoreCase))
					{
						name = HeaderParameter(headerLine, "name");
						fileName = HeaderParameter(headerLine, "filename");
					}
				}
				if (null != name)
				{
					if (null != fileName)
					{
						request.Files.Add(new HttpFilePart { Name = name, FileName = fileName, Data = content });
					}
					else
					{
						request.Fields.Add(new KeyValuePair<string, string>(name, latin1.GetString(content)));
					}
				}
				pos = next < 0 ? -1 : next + 2;
			}
		}

		private static string Md5Hex(string text)
		{
			using (MD5 md5 = MD5.Create())
			{
				byte[] hash = md5.ComputeHash(Encoding.GetEncoding(28591).GetBytes(text));
				StringBuilder sb = new StringBuilder();
				foreach (byte b in hash)
				{
					sb.Append(b.ToString("x2"));
				}
				return sb.ToString();
			}
		}

		private static Dictionary<string, string> DigestParameters(string text)
		{
			Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			int i = 0;
			while (i < text.Length)
			{
				while (i < text.Length && (' ' == text[i] || ',' == text[i]))
				{
					i++;
				}
				int equal = text.IndexOf('=', i);
				if (equal < 0)
				{
					break;
				}
				string key = text.Substring(i, equal - i).Trim();
				i = equal + 1;
				string value;
				if (i < text.Length && '"' == text[i])
				{
					int close = text.IndexOf('"', i + 1);
					if (close < 0)
					{
						close = text.Length;
					}
					value = text.Substring(i + 1, close - i - 1);
					i = close + 1;
				}
				else
				{
					int comma = text.IndexOf(',', i);
					if (comma < 0)
					{
						comma = text.Length;
					}
					value = text.Substring(i, comma - i).Trim();
					i = comma;
				}
				result[key] = value;
			}
			return result;
		}

		private bool IsAuthorized(HttpRequest request)
		{
			string authorization;
			if (!request.Headers.TryGetValue("Authorization", out authorization))
			{
				return false;
			}
			string user = m_Device.User;
			string password = m_Device.Password;
			if (authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
			{
				string pair;
				try
				{
					pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim()));
				}
				catch (FormatException)
				{
					return false;
				}
				return pair == user + ":" + password;
			}
			if (authorization.StartsWith("Digest ", StringComparison.OrdinalIgnoreCase))
			{
				Dictionary<string, string> p = DigestParameters(authorization.Substring(7));
				string name, realm, nonce, uri, response;
				if (!p.TryGetValue("username", out name) || !p.TryGetValue("realm", out realm) ||
					!p.TryGetValue("nonce", out nonce) || !p.TryGetValue("uri", out uri) ||
					!p.TryGetValue("response", out response))
				{
					return false;
				}
				if (name != user || realm != Realm || !m_Nonces.ContainsKey(nonce))
				{
					return false;
				}
				string ha1 = Md5Hex(user + ":" + Realm + ":" + password);
				string ha2 = Md5Hex(request.Method + ":" + uri);
				string qop, nc, cnonce;
				string expected;
				if (p.TryGetValue("qop", out qop) && p.TryGetValue("nc", out nc) && p.TryGetValue("cnonce", out cnonce))
				{
					expected = Md5Hex(ha1 + ":" + nonce + ":" + nc + ":" + cnonce + ":" + qop + ":" + ha2);
				}
				else
				{
					expected = Md5Hex(ha1 + ":" + nonce + ":" + ha2);
				}
				return string.Equals(expected, response, StringComparison.OrdinalIgnoreCase);
			}
			return false;
		}
	}
}
