// Stand-in for the network devices: the recorder's and the decoder's state and CGI pages.
using System;
using System.Collections.Generic;
using System.Text;

namespace Lorvolin.Bus.AdminConsole.DeviceStub
{
	public sealed partial class Device
	{
		/// <summary>
		/// One camera registered on a recorder (hdrinfo.cgi, camnetwork.cgi).
		/// </summary>
		private sealed class RegisteredCamera
		{
			public string Model { get; set; }
			public string Title { get; set; }
			public string User { get; set; }
			public string Password { get; set; }
			public string Address { get; set; }
			public int HttpPort { get; set; }
		}

		// Recorder/decoder state (under m_Lock).
		private readonly HashSet<string> m_RecKeys = new HashSet<string>();
		private readonly HashSet<string> m_RecSessions = new HashSet<string>();
		private readonly List<RegisteredCamera> m_RecCameras = new List<RegisteredCamera>();
		private readonly List<string> m_ExtVersions = new List<string>();
		private string m_FirmwareKey;
		private bool m_ResetPending;
		private readonly Random m_Random = new Random();

		private void InitRecorderState()
		{
			m_RecKeys.Clear();
			m_RecSessions.Clear();
			m_RecCameras.Clear();
			for (int i = 0; i < 4; i++)
			{
				m_RecCameras.Add(new RegisteredCamera
				{
					Model = "NP502",
					Title = "Camera" + (i + 1),
					User = "user" + (i + 1),
					Password = "pass" + (i + 1),
					Address = string.Format("127.0.1.{0}", 10 + i),
					HttpPort = 80,
				});
			}
			m_ExtVersions.Clear();
			m_ExtVersions.Add("1.00");
			m_ExtVersions.Add("-");
			m_ExtVersions.Add(m_Version);
			m_FirmwareKey = FormatMac(MacBytes, string.Empty).Substring(6).ToLowerInvariant();
		}

		private string NewToken(int length)
		{
			const string chars = "0123456789abcdef";
			StringBuilder sb = new StringBuilder();
			lock (m_Random)
			{
				for (int i = 0; i < length; i++)
				{
					sb.Append(chars[m_Random.Next(chars.Length)]);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// The login obfuscation the recorder's login page expects (SARecControl.LoginEncryption):
		/// the device encrypts its own user and password with the key it issued and compares.
		/// </summary>
		private static string LoginEncryption(string key, string text)
		{
			byte[] src = new byte[32];
			byte[] enc = new byte[32];
			byte[] work = Encoding.ASCII.GetBytes(text);
			if (work.Length > 32)
			{
				return string.Empty;
			}
			Array.Copy(work, src, work.Length);
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < 32; i++)
			{
				byte e = src[i];
				if (0 != i)
				{
					e = (byte)(enc[i - 1] ^ e);
				}
				foreach (byte k in Encoding.ASCII.GetBytes(key))
				{
					e = (byte)((k ^ e) - k);
				}
				enc[i] = e;
				sb.Append(e.ToString("x2"));
			}
			return sb.ToString();
		}

		private bool HasSession(HttpRequest request)
		{
			string uid = request.Get("UID");
			lock (m_Lock)
			{
				return null != uid && m_RecSessions.Contains(uid);
			}
		}

		private string HdrInfoText()
		{
			lock (m_Lock)
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("MODEL={0}\r\n", Model);
				sb.AppendFormat("VERSION={0}\r\n", m_Version);
				string[] keys = { "CAM_MODEL_", "CAM_TITLE_", "CAM_USER_", "CAM_PWD_", "CAM_ADD_", "CAM_HPORT_" };
				foreach (string key in keys)
				{
					for (int i = 0; i < m_RecCameras.Count; i++)
					{
						RegisteredCamera camera = m_RecCameras[i];
						string value;
						switch (key)
						{
							case "CAM_MODEL_": value = camera.Model; break;
							case "CAM_TITLE_": value = camera.Title; break;
							case "CAM_USER_": value = camera.User; break;
							case "CAM_PWD_": value = camera.Password; break;
							case "CAM_ADD_": value = camera.Address; break;
							default: value = camera.HttpPort.ToString(); break;
						}
						sb.AppendFormat("{0}{1:D2}CH={2}\r\n", key, i + 1, value);
					}
				}
				return sb.ToString();
			}
		}

		private string CamNetworkPage(int first)
		{
			lock (m_Lock)
			{
				List<RegisteredCamera> cameras = m_RecCameras.GetRange(Math.Min(first, m_RecCameras.Count), Math.Max(0, Math.Min(16, m_RecCameras.Count - first)));
				StringBuilder sb = new StringBuilder("<html><head><script type=\"text/javascript\">\r\n");
				string[] names = { "CAMERA_USER", "CAMERA_PASS", "CAMERA_IP", "CAMERA_TITLE", "CAMERA_PORT" };
				foreach (string name in names)
				{
					List<string> values = new List<string>();
					foreach (RegisteredCamera camera in cameras)
					{
						string value = name == "CAMERA_USER" ? camera.User : name == "CAMERA_PASS" ? camera.Password :
							name == "CAMERA_IP" ? camera.Address : name == "CAMERA_TITLE" ? camera.Title : camera.HttpPort.ToString();
						values.Add("\"" + value + "\"");
					}
					sb.AppendFormat("{0}\t= new Array({1});\r\n", name, string.Join(",", values));
				}
				sb.Append("</script></head><body></body></html>\r\n");
				return sb.ToString();
			}
		}

		/// <summary>
		/// The ND400 setup file: "ND4V", a table of 32 sections (offset and length, little-endian
		/// uint32) and the sections, each naming the model and its number (Latin-1 text).
		/// </summary>
		private string Nd4vSetupText()
		{
			List<byte> data = new List<byte>(Encoding.ASCII.GetBytes("ND4V"));
			List<byte> sections = new List<byte>();
			int offset = 4 + 32 * 8;
			for (int n = 0; n < 32; n++)
			{
				byte[] section = Encoding.ASCII.GetBytes(string.Format("{0}:{1:D2};", Model, n));
				data.AddRange(BitConverter.GetBytes((uint)(offset + sections.Count)));
				data.AddRange(BitConverter.GetBytes((uint)section.Length));
				sections.AddRange(section);
			}
			data.AddRange(sections);
			return Encoding.GetEncoding(28591).GetString(data.ToArray());
		}

		/// <summary>
		/// The ND200/ND300 setup document (xml_data/setupdata) with the lists at their full length.
		/// </summary>
		private string SetupXmlText()
		{
			Func<string, int, Func<int, string>, string> list = (name, count, item) =>
			{
				StringBuilder items = new StringBuilder();
				for (int i = 0; i < count; i++)
				{
					items.Append("<item>" + item(i) + "</item>");
				}
				return "<" + name + ">" + items + "</" + name + ">";
			};
			StringBuilder sb = new StringBuilder("<?xml version=\"1.0\"?>\r\n<xml_data><version>1.00</version><setupdata>");
			sb.AppendFormat("<communicate><nwbase><httpport>{0}</httpport><ftpport>21</ftpport><linespeed>0</linespeed><mediatype>0</mediatype>", HttpPort);
			sb.AppendFormat("<lan0><ipaddr>{0}</ipaddr></lan0><lan1><ipaddr>{0}</ipaddr></lan1></nwbase></communicate>", Address);
			sb.Append("<ntpsvripaddr></ntpsvripaddr><timezone>0</timezone>");
			sb.Append(list("summertime", 2, i => "0"));
			sb.AppendFormat("<adminuseracct><username>{0}</username><password>{1}</password></adminuseracct>", User, Password);
			sb.Append(list("useracc", 16, i => "<username></username><password></password>"));
			sb.Append(list("registcamera", 32, i => "<title>" + (i < m_RecCameras.Count ? m_RecCameras[i].Title : "") + "</title>"));
			sb.Append(list("schrecday", 7, i => "0") + list("schrecprogram", 8, i => "0") + list("emergencyrecrate", 32, i => "0"));
			sb.Append(list("connectasm100iphosts", 8, i => ""));
			sb.Append("</setupdata></xml_data>\r\n");
			return sb.ToString();
		}

		private string UpdatePage()
		{
			lock (m_Lock)
			{
				StringBuilder sb = new StringBuilder("<html><head><title>update</title></head><body>\r\n");
				sb.Append("<form method=\"post\" action=\"/update.cgi\" enctype=\"multipart/form-data\">\r\n");
				sb.AppendFormat("<input type=\"hidden\" name=\"KEY\" value=\"{0}\">\r\n", m_FirmwareKey);
				sb.Append("<table>\r\n");
				sb.AppendFormat("<tr><td class=\"cell1\">PROGRAM Ver.</td><td class=\"cell2\">V{0}</td></tr>\r\n", m_Version);
				sb.Append("<tr><td class=\"cell1\">HARD VERSION : </td><td class=\"cell2\">01</td></tr>\r\n");
				sb.AppendFormat("<tr><td>SYSTEM:V{0}</td></tr>\r\n", m_Version);
				sb.Append("</table></form></body></html>\r\n");
				return sb.ToString();
			}
		}

		private string ExtUpdatePage()
		{
			lock (m_Lock)
			{
				List<string> quoted = new List<string>();
				foreach (string version in m_ExtVersions)
				{
					quoted.Add("\"" + version + "\"");
				}
				StringBuilder sb = new StringBuilder("<html><head><script type=\"text/javascript\">\r\n");
				sb.AppendFormat("var EXT_VERSION = new Array({0});\r\n", string.Join(",", quoted));
				sb.Append("</script></head><body>\r\n");
				sb.AppendFormat("SYSTEM:V{0}&EXT:{1}<br>\r\n", m_Version, m_ExtVersions.Count);
				sb.Append("</body></html>\r\n");
				return sb.ToString();
			}
		}

		/// <summary>
		/// The firmware password check: the plain password, or the upper-case hex of the password
		/// XOR the key of the update page.
		/// </summary>
		private bool CheckFirmwarePassword(string password)
		{
			if (null == password)
			{
				return false;
			}
			if (password == Password)
			{
				return true;
			}
			StringBuilder sb = new StringBuilder();
			string key;
			lock (m_Lock)
			{
				key = m_FirmwareKey;
			}
			for (int i = 0; i < Password.Length; i++)
			{
				sb.Append(((int)(Password[i] ^ key[i % key.Length])).ToString("X2"));
			}
			return string.Equals(sb.ToString(), password, StringComparison.OrdinalIgnoreCase);
		}

		private HttpResponse HandleRecorder(HttpRequest request)
		{
			string lower = request.Path.ToLowerInvariant();
			string name = System.IO.Path.GetFileName(lower);
			switch (name)
			{
				case "start.cgi":
					{
						string key = NewToken(8);
						lock (m_Lock)
						{
							m_RecKeys.Add(key);
						}
						return HttpResponse.Text(200, string.Format("<html><head><script type=\"text/javascript\">\r\nvar strKey = \"{0}\";\r\n</script></head><body></body></html>\r\n", key));
					}
				case "ulogin.cgi":
					{
						string key = request.Get("KEY") ?? string.Empty;
						bool known;
						lock (m_Lock)
						{
							known = m_RecKeys.Remove(key);
						}
						bool ok = known &&
							string.Equals(request.Get("USER"), LoginEncryption(key, User), StringComparison.OrdinalIgnoreCase) &&
							string.Equals(request.Get("PASS"), LoginEncryption(key, Password), StringComparison.OrdinalIgnoreCase);
						if (!ok)
						{
							AddLog("login refused");
							return HttpResponse.Text(200, "<html><body>Login Error</body></html>\r\n");
						}
						string uid = NewToken(16);
						lock (m_Lock)
						{
							m_RecSessions.Add(uid);
						}
						AddLog("login " + uid);
						return HttpResponse.Text(200, string.Format("<html><head><script>location.replace(\"/cgi-bin/top.cgi?UID={0}&HTML=top.html\")</script></head></html>\r\n", uid));
					}
				case "logout.cgi":
					{
						string uid = request.Get("UID");
						lock (m_Lock)
						{
							if (null != uid)
							{
								m_RecSessions.Remove(uid);
							}
						}
						return Ok("logout");
					}
				case "set_server":
					{
						// The recorders open their FTP port for a logged-in session (UID).
						if (!HasSession(request))
						{
							return HttpResponse.Text(200, "<html><body>Login Error</body></html>\r\n");
						}
						AddLog("ftp port " + request.Get("ftpserver"));
						return Ok("set_server ftpserver=" + request.Get("ftpserver"));
					}
				case "hdrinfo.cgi":
					return HttpResponse.Text(200, HdrInfoText(), "text/plain");
				case "camnetwork.cgi":
					if (!HasSession(request))
					{
						return HttpResponse.Text(200, "<html><body>Login Error</body></html>\r\n");
					}
					return HttpResponse.Text(200, CamNetworkPage((request.Get("HTML") ?? string.Empty).StartsWith("nwcamsetup1") ? 16 : 0));
				case "daytimesetup.cgi":
					{
						if (!HasSession(request))
						{
							return HttpResponse.Text(200, "<html><body>Login Error</body></html>\r\n");
						}
						int year, month, day, hour, minute;
						if (!int.TryParse(request.Get("YEAR"), out year) || !int.TryParse(request.Get("MONTH"), out month) ||
							!int.TryParse(request.Get("DAY"), out day) || !int.TryParse(request.Get("HOUR"), out hour) ||
							!int.TryParse(request.Get("MINUTE"), out minute))
						{
							return HttpResponse.Text(400, "<html><body>bad date</body></html>");
						}
						DateTime set = new DateTime(year < 100 ? 2000 + year : year, month, day, hour, minute, 0);
						lock (m_Lock)
						{
							m_ClockOffset = set - DateTime.Now;
						}
						AddLog(string.Format("clock set to {0:yyyy/MM/dd HH:mm}", set));
						return Ok(string.Format("{0:yyyy/MM/dd HH:mm}", set));
					}
				case "nd300maintenance_reboot.cgi":
					{
						if (!HasSession(request))
						{
							return HttpResponse.Text(200, "<html><body>Login Error</body></html>\r\n");
						}
						HttpResponse reply = Ok("reboot");
						reply.After = () => Reboot("maintenance reboot");
						return reply;
					}
				case "recordedtime.cgi":
					return HttpResponse.Text(200, string.Format("<html><body>\r\nSTART={0:yyyy/MM/dd HH:mm:ss}\r\nEND={1:yyyy/MM/dd HH:mm:ss}\r\n</body></html>\r\n", DeviceNow.AddDays(-1), DeviceNow));
				case "as_getinfo.cgi":
					return HttpResponse.Text(200, GetInfoText() + HdrInfoText(), "text/plain");
				case "ext-update.cgi":
					if ("POST" == request.Method)
					{
						HttpFilePart ext = request.GetFile("EXTFILE");
						if (null == ext)
						{
							return HttpResponse.Text(400, "<html><body>no file</body></html>");
						}
						string next = FindVersion(ext.FileName) ?? "1.01";
						lock (m_Lock)
						{
							for (int i = 0; i < m_ExtVersions.Count - 1; i++)
							{
								if ("on" == request.Get("SELEXT" + (i + 1)))
								{
									m_ExtVersions[i] = next;
								}
							}
						}
						AddLog("extension units updated to " + next);
						HttpResponse reply = Ok("Install complete.");
						reply.After = () => Reboot("extension update");
						return reply;
					}
					return HttpResponse.Text(200, ExtUpdatePage());
				case "update.cgi":
					return HandleUpdateCgi(request);
			}
			return NotFound(request);
		}

		private HttpResponse HandleUpdateCgi(HttpRequest request)
		{
			if ("POST" != request.Method)
			{
				if (null != request.Get("SYSTEM"))
				{
					if (!CheckLogin(request.Get("USER"), request.Get("PASS")))
					{
						return HttpResponse.Text(200, "<html><body>Authorization error</body></html>\r\n");
					}
					AddLog("system stopped for update");
					return Ok("SYSTEM " + request.Get("SYSTEM"));
				}
				if (null != request.Get("RESET"))
				{
					lock (m_Lock)
					{
						m_ResetPending = false;
					}
					HttpResponse reply = Ok("reset");
					reply.After = () => Reboot("reset");
					return reply;
				}
				return HttpResponse.Text(200, UpdatePage());
			}

			string user = request.Get("USER");
			string password = request.Get("PASS");
			if (user != User || !CheckFirmwarePassword(password))
			{
				AddLog("firmware update refused");
				return HttpResponse.Text(200, "<html><body>Authorization error</body></html>\r\n");
			}
			HttpFilePart file = request.GetFile("FILE");
			if (null != file)
			{
				// The "FILE" form (ND400, NV200, decoder): written, then the device restarts.
				string next = SetPendingVersion(file.FileName, file.Data);
				WriteFile("/tmp/update/" + System.IO.Path.GetFileName(file.FileName.Replace('\\', '/')), file.Data);
				HttpResponse reply = Ok("Write success. Version " + next + " after restart.");
				reply.After = () => Reboot("firmware update");
				return reply;
			}
			HttpFilePart system = request.GetFile("SYS_FILE");
			HttpFilePart os = request.GetFile("OS_FILE");
			if ((null != system && system.Data.Length > 0) || null != os)
			{
				// The "SYS_FILE"/"OS_FILE" form (ND200/ND300/HD300): the new version runs after the
				// reset the program sends next (update.cgi?RESET=1), or after 30 s without one.
				HttpFilePart part = null != os ? os : system;
				string next = SetPendingVersion(part.FileName, part.Data);
				WriteFile("/tmp/update/" + System.IO.Path.GetFileName(part.FileName.Replace('\\', '/')), part.Data);
				lock (m_Lock)
				{
					m_ResetPending = true;
				}
				System.Threading.ThreadPool.QueueUserWorkItem(_ =>
				{
					System.Threading.Thread.Sleep(30000);
					bool pending;
					lock (m_Lock)
					{
						pending = m_ResetPending;
						m_ResetPending = false;
					}
					if (pending)
					{
						Reboot("firmware update");
					}
				});
				return Ok((null != os ? "Expand Success." : "Update complete.") + " Version " + next + " after reset.");
			}
			return HttpResponse.Text(400, "<html><body>no file</body></html>");
		}
	}
}
