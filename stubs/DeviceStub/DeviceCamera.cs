// Stand-in for the network devices: the camera's state and its CGI pages.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;

namespace Lorvolin.Bus.AdminConsole.DeviceStub
{
	public sealed partial class Device
	{
		/// <summary>
		/// CGI parameter → setdata tag, from the tables the program turns setdata lines into CGI
		/// parameters with (CamCtrlNP502.cs:26-86), so that a CGI sent changes the setdata read back.
		/// </summary>
		private static readonly string[][] m_SetdataMap = new string[][]
		{
			new[] { "set_basic", "time_display,display_place,display_size,camid_display,camid,bright_disp,upsidedown",
				"TIMEDISP,OSDPOSI,OSDSIZE,OSDNAMEDISP,OSDNAME,BRIGHTNESSDISP,UPSIDEDOWN" },
			new[] { "image_adjust", "whitebalance,sharpness,slowshutter,blc,alc_elc,sd,shutter,agc,dnr,chroma,pedestal,black_white,black_white_level,black_white_time,dark_revise,sd_face",
				"WHITEBAL,APERTURE,SENSITIVITY,BLC,ALCELC,MEGASD,SHUTTER,AGC,DNR,CHROMA,PEDESTAL,BW,BWLEVEL,BWTIME,DARKCOMP,FACESD" },
			new[] { "privacymode", Areas("area{0}_ulx,area{0}_uly,area{0}_brx,area{0}_bry", 8) + ",zone1_display,zone2_display,zone3_display,zone4_display,zone5_display,zone6_display,zone7_display,zone8_display",
				Areas("PRVULX{0},PRVULY{0},PRVBRX{0},PRVBRY{0}", 8) + ",PRVMODE1,PRVMODE2,PRVMODE3,PRVMODE4,PRVMODE5,PRVMODE6,PRVMODE7,PRVMODE8" },
			new[] { "set_vmdarea", Areas("area{0}_ulx,area{0}_uly,area{0}_brx,area{0}_bry", 4) + ",area1_th,area2_th,area3_th,area4_th,area1_state,area2_state,area3_state,area4_state,area_sens,area_sens2,area_sens3,area_sens4,suspend_ld",
				Areas("VMDULX{0},VMDULY{0},VMDBRX{0},VMDBRY{0}", 4) + ",VMDAREA,VMDAREA2,VMDAREA3,VMDAREA4,VMDSTATUS1,VMDSTATUS2,VMDSTATUS3,VMDSTATUS4,VMDSENSE,VMDSENSE2,VMDSENSE3,VMDSENSE4,VMDLIGHTC" },
		};

		private static string Areas(string format, int count)
		{
			List<string> items = new List<string>();
			for (int i = 1; i <= count; i++)
			{
				items.Add(string.Format(format, i));
			}
			return string.Join(",", items);
		}

		/// <summary>
		/// The camera's setup files that the legacy engine fetches: system.cfg, NP1000's
		/// np1000setup.dat (UpDownLoadExe.FtpCommandFiles.cs set_FTP_file) and NT304/NT314's /config/system.cfg.
		/// </summary>
		private static readonly string[] m_SettingFiles = { "/C/system.cfg", "/C/np1000setup.dat", "/config/system.cfg" };

		// Camera state (under m_Lock).
		private string m_FtpServer;
		private bool m_TelnetEnabled;
		private string m_LineSpeed;
		private string m_BandWidth;
		private string m_Title;
		private int m_SdState;
		private byte[] m_Eeprom;
		private byte[] m_SetupData;
		private TimeSpan m_ClockOffset;
		private readonly List<string> m_SetdataTags = new List<string>();
		private readonly Dictionary<string, string> m_Setdata = new Dictionary<string, string>();
		private readonly Dictionary<string, Dictionary<string, string>> m_CgiParams = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, string> m_PageVars = new Dictionary<string, string>();
		private readonly List<string> m_PageVarNames = new List<string>();
		private readonly List<string> m_Applications = new List<string>();
		private readonly Dictionary<string, string> m_Users = new Dictionary<string, string>();
		private int m_SnapshotCount;

		/// <summary>
		/// The device's clock (the host's, moved by the clock-setting CGIs).
		/// </summary>
		public DateTime DeviceNow
		{
			get { return DateTime.Now + m_ClockOffset; }
		}

		/// <summary>
		/// The camera's serial number (from its MAC).
		/// </summary>
		public string SerialNumber
		{
			get { return "SN" + FormatMac(MacBytes, string.Empty).Substring(4); }
		}

		private void InitState()
		{
			m_FtpServer = "0";
			m_LineSpeed = "0";
			m_BandWidth = "0";
			m_Title = Model;
			m_SdState = 3;
			m_ClockOffset = TimeSpan.Zero;
			m_Eeprom = new byte[0x10000];
			for (int i = 0; i < m_Eeprom.Length; i++)
			{
				// Every EEPROM byte is computed from its own address XOR-ed with one of the six
				// MAC bytes, so a fresh stub always reads the same pattern for a given MAC. A real
				// camera's EEPROM instead returns whatever data is stored in it. Writes through
				// WriteEeprom change this array only until the next InitState.
				m_Eeprom[i] = (byte)(i ^ MacBytes[i % 6]);
			}
			m_SetdataTags.Clear();
			m_Setdata.Clear();
			foreach (string[] map in m_SetdataMap)
			{
				foreach (string tag in map[2].Split(','))
				{
					SetTag(tag, tag.StartsWith("OSDNAME", StringComparison.Ordinal) && tag.Length == 7 ? Model : "0");
				}
			}
			SetTag("IMAGESELECT", "1.3m");
			SetTag("TITLE", m_Title);
			m_CgiParams.Clear();
			m_PageVarNames.Clear();
			m_PageVars.Clear();
			SetPageVar("giUseSd", "1");
			SetPageVar("gsSdMode", "\"1\"");
			SetPageVar("sResolution", "\"640\"");
			SetPageVar("iTimerCtr", "0");
			SetPageVar("iResolution", "640");
			SetPageVar("iFtpAlarm", "0");
			SetPageVar("sPriority", "\"0\"");
			SetPageVar("skind", "\"0\"");
			SetPageVar("sMaskArea", "\"0000000000000000\"");
			// Read through CamCgi.SetBASIC...Language and CamCgi.SetCALARM...Regaddr (CamCtrl.EasySettingLanguageUpload.cs, CamCtrl.SetupUploadAndFirmware.cs).
			SetPageVar("giLanguage", "1");
			SetPageVar("giAlarmNotice", "0");
			m_Users.Clear();
			InitRecorderState();
			InitSwitchState();
		}

		private void SetTag(string tag, string value)
		{
			if (!m_Setdata.ContainsKey(tag))
			{
				m_SetdataTags.Add(tag);
			}
			m_Setdata[tag] = value;
		}

		private void SetPageVar(string name, string value)
		{
			if (!m_PageVars.ContainsKey(name))
			{
				m_PageVarNames.Add(name);
			}
			m_PageVars[name] = value;
		}

		private void OnRebooted()
		{
			m_RecSessions.Clear();
		}

		/// <summary>
		/// The /cgi-bin/setdata text: one `TAG,"value"` line per setting.
		/// </summary>
		public string SetdataText()
		{
			lock (m_Lock)
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("MODEL,\"{0}\"\r\n", Model);
				sb.AppendFormat("VERSION,\"{0}\"\r\n", m_Version);
				// FTPS is the FTP server on/off flag (CamCtrl.cs UploadProperty); FTPSERVER and CRSPSPEED
				// are the tags the engine reads it and the speed by (CamSysData).
				sb.AppendFormat("FTPS,\"{0}\"\r\n", m_FtpServer);
				sb.AppendFormat("FTPSERVER,\"{0}\"\r\n", m_FtpServer);
				sb.AppendFormat("HTTPPORT,\"{0}\"\r\n", HttpPort);
				sb.AppendFormat("SPEED,\"{0}\"\r\n", m_LineSpeed);
				sb.AppendFormat("CRSPSPEED,\"{0}\"\r\n", m_LineSpeed);
				sb.AppendFormat("BANDWIDTH,\"{0}\"\r\n", m_BandWidth);
				// The NP502-family model classes read the bandwidth as BWC (bw_cycle, CamCtrlNP502.cs Setdata2ParamToUpload).
				sb.AppendFormat("BWC,\"{0}\"\r\n", m_BandWidth);
				foreach (string tag in m_SetdataTags)
				{
					sb.AppendFormat("{0},\"{1}\"\r\n", tag, m_Setdata[tag]);
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// Takes in setdata lines (`TAG,"value"`) from an uploaded setup file.
		/// </summary>
		private void ApplySetdataText(string text)
		{
			int count = 0;
			lock (m_Lock)
			{
				foreach (Match match in Regex.Matches(text, "^([A-Z][A-Z0-9_]*),\"([^\"\\r\\n]*)\"\\r?$", RegexOptions.Multiline))
				{
					string tag = match.Groups[1].Value;
					string value = match.Groups[2].Value;
					switch (tag)
					{
						case "MODEL":
						case "VERSION":
						case "FTPS":
						case "FTPSERVER":
						case "CRSPSPEED":
						case "HTTPPORT":
							continue;
						case "SPEED":
							m_LineSpeed = value;
							break;
						case "BANDWIDTH":
						case "BWC":
							m_BandWidth = value;
							break;
						case "TITLE":
							m_Title = value;
							SetTag(tag, value);
							break;
						default:
							SetTag(tag, value);
							break;
					}
					count++;
				}
			}
			if (count > 0)
			{
				AddLog(string.Format("setup data applied: {0} settings", count));
			}
		}

		/// <summary>
		/// Stores the fields of a setting CGI: mapped ones into the setdata, the rest per CGI.
		/// </summary>
		private void StoreCgiFields(string cgi, HttpRequest request)
		{
			lock (m_Lock)
			{
				Dictionary<string, string> stored;
				if (!m_CgiParams.TryGetValue(cgi, out stored))
				{
					stored = new Dictionary<string, string>();
					m_CgiParams[cgi] = stored;
				}
				foreach (KeyValuePair<string, string> field in request.Fields)
				{
					string tag = MapToTag(cgi, field.Key);
					if (null != tag)
					{
						SetTag(tag, field.Value);
					}
					else
					{
						stored[field.Key] = field.Value;
					}
					if ("maskarea" == field.Key)
					{
						SetPageVar("sMaskArea", "\"" + field.Value + "\"");
					}
					if ("cam_title" == field.Key || ("set_basic" == cgi && "title" == field.Key))
					{
						m_Title = field.Value;
						SetTag("TITLE", field.Value);
					}
				}
			}
			AddLog(string.Format("{0}: {1}", cgi, request.Method == "POST" ? request.BodyText : request.Query));
			WriteSettingFiles();
		}

		/// <summary>
		/// The camera's setup files (what a setup-file download fetches over FTP) take the current settings.
		/// </summary>
		private void WriteSettingFiles()
		{
			foreach (string path in m_SettingFiles)
			{
				WriteText(path, "[system]\r\n" + SetdataText());
			}
		}

		private static string MapToTag(string cgi, string param)
		{
			foreach (string[] map in m_SetdataMap)
			{
				if (map[0] != cgi)
				{
					continue;
				}
				int index = Array.IndexOf(map[1].Split(','), param);
				if (index >= 0)
				{
					return map[2].Split(',')[index];
				}
			}
			return null;
		}

		/// <summary>
		/// A page of JavaScript variables: the page variables, then what was set through the CGI
		/// (setdata tags it maps to, and its other stored fields).
		/// </summary>
		private string VariablesPage(string title, string cgi)
		{
			lock (m_Lock)
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("<html><head><title>{0}</title>\r\n<script type=\"text/javascript\">\r\n", title);
				// The title is the rest of the line after "var sTitle " (CamCtrl.DownloadProperty.cs DownloadProperty).
				sb.AppendFormat("var sTitle {0}\r\n", m_Title);
				foreach (string name in m_PageVarNames)
				{
					// The mask area is read as "var sMaskArea=" up to ';' (CamCtrlSC384.cs:748, SC385.cs:948).
					// Language and alarm notice are read to the line end (GetKeywordString), so they carry no ';'.
					string format = "sMaskArea" == name ? "var {0}={1};\r\n"
						: ("giLanguage" == name || "giAlarmNotice" == name) ? "var {0} = {1}\r\n" : "var {0} = {1};\r\n";
					sb.AppendFormat(format, name, m_PageVars[name]);
				}
				if (null != cgi)
				{
					foreach (string[] map in m_SetdataMap)
					{
						if (map[0] != cgi)
						{
							continue;
						}
						string[] names = map[1].Split(',');
						string[] tags = map[2].Split(',');
						for (int i = 0; i < names.Length; i++)
						{
							sb.AppendFormat("var {0} = \"{1}\";\r\n", names[i], m_Setdata[tags[i]]);
						}
					}
					Dictionary<string, string> stored;
					if (m_CgiParams.TryGetValue(cgi, out stored))
					{
						foreach (KeyValuePair<string, string> field in stored)
						{
							sb.AppendFormat("var {0} = \"{1}\";\r\n", field.Key, field.Value);
						}
					}
				}
				sb.Append("</script></head><body></body></html>\r\n");
				return sb.ToString();
			}
		}

		private string NetworkPage()
		{
			lock (m_Lock)
			{
				byte[] ip = Address.GetAddressBytes();
				StringBuilder sb = new StringBuilder();
				sb.Append("<html><head><script type=\"text/javascript\">\r\n");
				sb.AppendFormat("var iFtpServer = {0};\r\n", m_FtpServer);
				sb.AppendFormat("var giSpeed = {0};\r\n", m_LineSpeed);
				sb.AppendFormat("var iBandWidth = {0};\r\n", m_BandWidth);
				sb.Append("var giDhcp = 0;\r\n");
				for (int i = 0; i < 4; i++)
				{
					sb.AppendFormat("var gsIp{0} = \"{1}\";\r\n", i + 1, ip[i]);
				}
				string[] mask = { "255", "0", "0", "0" };
				for (int i = 0; i < 4; i++)
				{
					sb.AppendFormat("var gsMask{0} = \"{1}\";\r\n", i + 1, mask[i]);
				}
				for (int i = 0; i < 4; i++)
				{
					sb.AppendFormat("var gsGate{0} = \"{1}\";\r\n", i + 1, i < 3 ? ip[i] : 1);
				}
				sb.AppendFormat("var gsHttpPort = \"{0}\";\r\n", HttpPort);
				sb.Append("var gsDns = \"manual\";\r\n");
				for (int i = 0; i < 4; i++)
				{
					sb.AppendFormat("var gsPriServer{0} = \"0\";\r\n", i + 1);
				}
				for (int i = 0; i < 4; i++)
				{
					sb.AppendFormat("var gsSecServer{0} = \"0\";\r\n", i + 1);
				}
				sb.Append("</script></head><body></body></html>\r\n");
				return sb.ToString();
			}
		}

		private static int ParseHex(string text, int fallback)
		{
			int value;
			return int.TryParse(text ?? string.Empty, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value) ? value : fallback;
		}

		/// <summary>
		/// The EEPROM read page: the address, size and data cells (class="CssTdLJ") and the same
		/// values as sAddress/sSize/sData variables.
		/// </summary>
		private string EepromPage(int address, int size)
		{
			StringBuilder data = new StringBuilder();
			lock (m_Lock)
			{
				for (int i = 0; i < size; i++)
				{
					data.Append(m_Eeprom[(address + i) & 0xFFFF].ToString("X2"));
				}
			}
			string add = address.ToString("X4");
			string sz = size.ToString("X2");
			StringBuilder sb = new StringBuilder();
			sb.Append("<html><head><script type=\"text/javascript\">\r\n");
			sb.AppendFormat("var sAddress = \"{0}\";\r\nvar sSize = \"{1}\";\r\nvar sData = \"{2}\";\r\n", add, sz, data);
			sb.Append("</script></head><body><table><tr>");
			sb.AppendFormat("<td class=\"CssTdLJ\">{0}</td><td class=\"CssTdLJ\">{1}</td><td class=\"CssTdLJ\">{2}</td>", add, sz, data);
			sb.Append("</tr></table></body></html>\r\n");
			return sb.ToString();
		}

		private void WriteEeprom(int address, int size, string data)
		{
			string hex = Regex.Replace(data ?? string.Empty, "[^0-9A-Fa-f]", string.Empty);
			lock (m_Lock)
			{
				for (int i = 0; i < size && (i * 2 + 1) < hex.Length; i++)
				{
					m_Eeprom[(address + i) & 0xFFFF] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber);
				}
			}
			AddLog(string.Format("eeprom write {0:X4} size {1:X2}", address, size));
		}

		/// <summary>
		/// A JPEG of the given size drawn from the camera's state (MAC colours, title length,
		/// a counter that moves with every snapshot).
		/// </summary>
		private byte[] SnapshotJpeg(int width)
		{
			// The image is drawn, not captured as a real camera's would be. Its height is three
			// quarters of the width (640 gives 480). It has a gradient in MAC-derived colours and
			// a white bar that moves 16 pixels with each snapshot. For example, at width 640 the
			// bar's x is count*16 % 640, so it returns to 0 every 40 snapshots.
			int height = width * 3 / 4;
			int count;
			lock (m_Lock)
			{
				count = ++m_SnapshotCount;
			}
			using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb))
			using (Graphics g = Graphics.FromImage(bitmap))
			using (MemoryStream ms = new MemoryStream())
			{
				Color a = Color.FromArgb(MacBytes[3], MacBytes[4], MacBytes[5]);
				Color b = Color.FromArgb(MacBytes[5], MacBytes[3], MacBytes[4]);
				using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, 0, width, height), a, b, 45f))
				{
					g.FillRectangle(brush, 0, 0, width, height);
				}
				int x = (count * 16) % width;
				g.FillRectangle(Brushes.White, x, height / 3, width / 10, height / 3);
				g.FillRectangle(Brushes.Black, 0, height - 10, Math.Min(width, 8 * m_Title.Length), 10);
				bitmap.Save(ms, ImageFormat.Jpeg);
				return ms.ToArray();
			}
		}

		private string SyslogItems(int page)
		{
			string[] lines = LogLines();
			List<string> items = new List<string>();
			for (int i = (page - 1) * 100; i < lines.Length && i < page * 100; i++)
			{
				items.Add(lines[i].Replace(",", " ").Replace(";", " "));
			}
			return string.Join(",", items);
		}

		private byte[] GzipText(string name, string text)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress, true))
				{
					byte[] data = Encoding.GetEncoding(28591).GetBytes(text);
					gz.Write(data, 0, data.Length);
				}
				return ms.ToArray();
			}
		}

		private bool m_AdminRegistered;
		private string m_BbNetwork = string.Empty;

		/// <summary>
		/// The "/Set?Func=..." and "/Get?Func=..." requests of the BB cameras: "Return: 0" for
		/// OK, -9 while no administrator is registered.
		/// </summary>
		private HttpResponse HandleBbCamera(HttpRequest request, bool set)
		{
			string func = request.Get("Func") ?? string.Empty;
			string result;
			lock (m_Lock)
			{
				if (set && "Admin" == func)
				{
					User = request.Get("ID") ?? User;
					Password = request.Get("Pass") ?? Password;
					m_AdminRegistered = true;
					result = "Return: 0";
				}
				else if (set && "CameraName" == func)
				{
					if (!m_AdminRegistered)
					{
						result = "Return: -9";
					}
					else
					{
						m_Title = request.Get("Data") ?? m_Title;
						SetTag("TITLE", m_Title);
						result = "Return: 0";
					}
				}
				else if (set && "Network" == func)
				{
					m_BbNetwork = string.Format("Mode:{0}\r\nIP:{1}\r\nNetmask:{2}\r\nGateway:{3}\r\n", request.Get("Mode"), request.Get("IP"), request.Get("Netmask"), request.Get("Gateway"));
					result = "Return: 0";
				}
				else if (set && "FactoryDef" == func)
				{
					InitState();
					m_AdminRegistered = false;
					m_BbNetwork = string.Empty;
					result = "Return: 0";
				}
				else if (set && Array.IndexOf(m_BbSetFuncs, func) >= 0)
				{
					StoreBbFields(func, request);
					result = "Return: 0";
				}
				else if (!set && "CameraName" == func)
				{
					result = string.Format("Return: 0\r\nData:{0}", m_Title);
				}
				else if (!set && "Network" == func)
				{
					result = "Return: 0\r\n" + (0 == m_BbNetwork.Length ? string.Format("Mode:0\r\nIP:{0}\r\nNetmask:255.0.0.0\r\nGateway:{0}\r\n", Address) : m_BbNetwork);
				}
				else if (!set && m_CgiParams.ContainsKey("Func=" + func))
				{
					StringBuilder sb = new StringBuilder("Return: 0\r\n");
					foreach (KeyValuePair<string, string> field in m_CgiParams["Func=" + func])
					{
						sb.AppendFormat("{0}:{1}\r\n", field.Key, field.Value);
					}
					result = sb.ToString();
				}
				else
				{
					result = "Return: -1";
				}
			}
			AddLog(string.Format("{0}?{1} -> {2}", request.Path, request.Query, result.Split('\r')[0]));
			HttpResponse reply = HttpResponse.Text(200, result + "\r\n", "text/plain");
			if (set && "FactoryDef" == func)
			{
				reply.After = () => { Reboot("factory default"); StartBootpNotify(); };
			}
			return reply;
		}

		/// <summary>
		/// The other /Set functions of the BB cameras; what they set is read back by /Get.
		/// </summary>
		private static readonly string[] m_BbSetFuncs = { "ImageTransfer", "Ntp", "TimeStamp", "Date", "VDelivery", "SingleCamera" };

		/// <summary>
		/// Stores the fields of a BB-camera function (Date moves the clock, Data=yyyyMMddHHmm).
		/// </summary>
		private void StoreBbFields(string func, HttpRequest request)
		{
			Dictionary<string, string> stored;
			if (!m_CgiParams.TryGetValue("Func=" + func, out stored))
			{
				stored = new Dictionary<string, string>();
				m_CgiParams["Func=" + func] = stored;
			}
			foreach (KeyValuePair<string, string> field in request.Fields)
			{
				if ("Func" != field.Key && "Kind" != field.Key)
				{
					stored[field.Key] = field.Value;
				}
			}
			DateTime date;
			if ("Date" == func && DateTime.TryParseExact(request.Get("Data"), "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
			{
				m_ClockOffset = date - DateTime.Now;
			}
		}

		private HttpResponse HandleCamera(HttpRequest request)
		{
			string path = request.Path;
			string lower = path.ToLowerInvariant();
			string cgi = lower.StartsWith("/cgi-bin/") ? lower.Substring("/cgi-bin/".Length) : null;

			switch (lower)
			{
				case "/admin/setup_network.html":
					return HttpResponse.Text(200, NetworkPage());
				case "/live/serialinfo.html":
					return HttpResponse.Text(200, string.Format("<html><script>\r\nvar sMacInfo = \"{0}&{1}&{2}\";\r\n</script></html>\r\n", MacText, Model, SerialNumber));
				case "/admin/setup_verup.html":
					return HttpResponse.Text(200, string.Format("<html><script>\r\nvar sVersion = \"{0}\";\r\nvar sSeri = \"{1}\";\r\nvar sSiri = \"{1}\";\r\n</script></html>\r\n", Version, SerialNumber));
				case "/admin/setup_syslog.html":
					return HttpResponse.Text(200, "<html><body><pre>\r\n" + string.Join("\r\n", LogLines()) + "\r\n</pre></body></html>\r\n");
				case "/snapshotjpeg":
				case "/cgi-bin/camera":
					{
						string resolution = request.Get("resolution") ?? request.Get("Resolution") ?? "640";
						int width;
						if (!int.TryParse(resolution.Split('x')[0], out width) || width < 16 || width > 1920)
						{
							width = 640;
						}
						return new HttpResponse { ContentType = "image/jpeg", Body = SnapshotJpeg(width) };
					}
			}

			if ("/set" == lower || "/get" == lower)
			{
				return HandleBbCamera(request, "/set" == lower);
			}
			if ("/cgitopviewimage" == lower)
			{
				lock (m_Lock)
				{
					StoreBbFields("CgiTopViewImage", request);
				}
				return HttpResponse.Text(200, "Return: 0\r\n", "text/plain");
			}
			if (lower.StartsWith("/admin/") || lower == "/cgi-bin/get_alarm" || lower == "/cgi-bin/get_camdetail")
			{
				string page = System.IO.Path.GetFileNameWithoutExtension(lower);
				return HttpResponse.Text(200, VariablesPage(page, page.StartsWith("setup_") ? page.Substring(6) : page));
			}
			if (null == cgi)
			{
				return NotFound(request);
			}

			switch (cgi)
			{
				case "setdata":
					return HttpResponse.Text(200, SetdataText(), "text/plain");
				case "set_server":
					{
						string value = request.Get("ftpserver");
						if (null != value)
						{
							lock (m_Lock)
							{
								m_FtpServer = value;
							}
							AddLog("ftp server " + ("0" == value ? "closed" : "opened"));
							WriteSettingFiles();
						}
						return Ok("set_server ftpserver=" + value);
					}
				case "network":
					{
						string speed = request.Get("speed");
						if (null != speed)
						{
							lock (m_Lock)
							{
								m_LineSpeed = speed;
							}
						}
						StoreCgiFields(cgi, request);
						return Ok("network");
					}
				case "set_bandwidth":
					{
						string bandwidth = request.Get("bandwidth");
						if (null != bandwidth)
						{
							lock (m_Lock)
							{
								m_BandWidth = bandwidth;
							}
						}
						StoreCgiFields(cgi, request);
						return Ok("set_bandwidth");
					}
				case "sdcard":
					{
						string cmd = request.Get("cmd") ?? string.Empty;
						if ("get_status" == cmd)
						{
							int state;
							lock (m_Lock)
							{
								state = m_SdState;
							}
							return HttpResponse.Text(200, string.Format("<html><script>\r\nvar iState = {0};\r\n</script></html>\r\n", state));
						}
						if ("bkup_settings" == cmd)
						{
							WriteText("/B/setup_bkup.txt", SetdataText());
							AddLog("settings backed up to SD");
							return Ok("bkup_settings");
						}
						if ("format" == cmd)
						{
							// Formatting here only resets the SD state to 3 and deletes and
							// recreates the folder behind /B. No card is actually formatted,
							// unlike on a real camera.
							lock (m_Lock)
							{
								m_SdState = 3;
							}
							string sd = DiskPath("/B");
							if (Directory.Exists(sd))
							{
								Directory.Delete(sd, true);
							}
							Directory.CreateDirectory(sd);
							AddLog("SD formatted");
							return Ok("format");
						}
						return HttpResponse.Text(400, "<html><body>unknown cmd</body></html>");
					}
				case "cam_evr":
					{
						string mode = request.Get("mode") ?? "re";
						int address = ParseHex(request.Get("add"), -1);
						int size = ParseHex(request.Get("size"), -1);
						if (address < 0 || size < 0)
						{
							return HttpResponse.Text(400, "<html><body>add/size missing</body></html>");
						}
						if ("re" == mode)
						{
							return HttpResponse.Text(200, EepromPage(address, size));
						}
						WriteEeprom(address, size, request.Get("data"));
						return HttpResponse.Text(200, EepromPage(address, size));
					}
				case "upload":
					{
						HttpFilePart file = request.GetFile("pics") ?? (request.Files.Count > 0 ? request.Files[0] : null);
						if (null == file)
						{
							return HttpResponse.Text(400, "<html><body>no file</body></html>");
						}
						WriteFile("/C/upload/" + System.IO.Path.GetFileName(file.FileName.Replace('\\', '/')), file.Data);
						string extension = System.IO.Path.GetExtension(file.FileName).ToLowerInvariant();
						if (".img" == extension || ".bin" == extension)
						{
							string next = SetPendingVersion(file.FileName, file.Data);
							HttpResponse reply = Ok("Upload complete. Version " + next + " after restart.");
							reply.After = () => Reboot("firmware update");
							return reply;
						}
						lock (m_Lock)
						{
							m_Applications.Add(System.IO.Path.GetFileName(file.FileName));
						}
						AddLog("application installed: " + file.FileName);
						HttpResponse appReply = Ok("Upload complete.");
						appReply.After = () => Reboot("application install");
						return appReply;
					}
				case "adam_install.cgi":
					{
						HttpFilePart file = request.GetFile("applicationPackage");
						if (null == file || "installApplication" != request.Get("methodName"))
						{
							return HttpResponse.Text(400, "<html><body>bad request</body></html>");
						}
						lock (m_Lock)
						{
							m_Applications.Add(System.IO.Path.GetFileName(file.FileName));
						}
						WriteFile("/C/adam/" + System.IO.Path.GetFileName(file.FileName.Replace('\\', '/')), file.Data);
						AddLog("application installed: " + file.FileName);
						return HttpResponse.Text(200, "<?xml version=\"1.0\"?><result>OK</result>", "text/xml");
					}
				case "initial":
					{
						string cmd = request.Get("cmd") ?? string.Empty;
						// cmd=reset restarts as cmd=restart does (sent after an upload, UpDownLoadExe.NT3x4Upload.cs).
						if ("restart" == cmd || "reset" == cmd)
						{
							HttpResponse reply = Ok(cmd);
							reply.After = () => Reboot(cmd);
							return reply;
						}
						return Ok(string.Format("Initial {0} {1}", Model, Version));
					}
				case "get_syslog":
					{
						string page = request.Get("page") ?? "1";
						int number;
						if (!int.TryParse(page, out number) || number < 1)
						{
							number = 1;
						}
						return HttpResponse.Text(200, string.Format("<html><script>\r\nvar sSysLog = {0};\r\n</script></html>\r\n", SyslogItems(number)));
					}
				case "data_download":
					{
						string kind = request.Get("kind") ?? string.Empty;
						if ("setupdata" == kind)
						{
							byte[] data;
							lock (m_Lock)
							{
								data = m_SetupData;
							}
							return new HttpResponse { ContentType = "application/octet-stream", Body = data ?? Encoding.GetEncoding(28591).GetBytes(SetdataText()) };
						}
						if ("systemlog" == kind)
						{
							return new HttpResponse { ContentType = "application/octet-stream", Body = GzipText("systemlog", string.Join("\n", LogLines()) + "\n") };
						}
						return NotFound(request);
					}
				case "data_upload":
					{
						HttpFilePart file = request.GetFile("setdata_pics") ?? (request.Files.Count > 0 ? request.Files[0] : null);
						if (null == file)
						{
							return HttpResponse.Text(400, "<html><body>no file</body></html>");
						}
						lock (m_Lock)
						{
							m_SetupData = file.Data;
						}
						ApplySetdataText(Encoding.GetEncoding(28591).GetString(file.Data));
						HttpResponse reply = Ok("data_upload complete");
						reply.After = () => Reboot("setup data upload");
						return reply;
					}
				case "nt304_telnetlogin":
					{
						string mode = request.Get("MODE") ?? "0";
						lock (m_Lock)
						{
							m_TelnetEnabled = "0" != mode;
						}
						AddLog("telnet " + ("0" == mode ? "disabled" : "enabled"));
						return Ok("telnet login mode " + mode);
					}
				case "get_ivmd_bitmap":
					{
						// "bitmap_det1=...\r\n" lines (CamCtrlNP502v7.cs:34-121), from what set_ivmd stored.
						StringBuilder sb = new StringBuilder();
						lock (m_Lock)
						{
							Dictionary<string, string> stored;
							m_CgiParams.TryGetValue("set_ivmd", out stored);
							foreach (string key in new[] { "bitmap_det1", "bitmap_det2", "bitmap_det3", "bitmap_mask" })
							{
								string value;
								if (null == stored || !stored.TryGetValue(key, out value))
								{
									value = new string('0', 32);
								}
								sb.AppendFormat("{0}={1}\r\n", key, value);
							}
						}
						return HttpResponse.Text(200, sb.ToString(), "text/plain");
					}
				case "reg_user":
					{
						string name = request.Get("name");
						string password = request.Get("password");
						if (null != name)
						{
							lock (m_Lock)
							{
								m_Users[name] = password ?? string.Empty;
							}
						}
						StoreCgiFields(cgi, request);
						return Ok("reg_user");
					}
			}

			// Any other CGI: fields sent are stored (setdata tags where they map to one), a
			// request without fields reads the CGI's stored values back.
			if (request.Fields.Count == 0 || (request.Fields.Count == 1 && "mask" == request.Fields[0].Key))
			{
				return HttpResponse.Text(200, VariablesPage(cgi, cgi));
			}
			StoreCgiFields(cgi, request);
			return Ok(cgi + " OK");
		}
	}
}
