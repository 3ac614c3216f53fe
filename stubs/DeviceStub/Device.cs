// Stand-in for the network devices: one device (camera, recorder, decoder or switch) with its
// state, its files and its HTTP, FTP and telnet servers on a loopback address.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Lorvolin.Bus.AdminConsole.DeviceStub
{
	/// <summary>
	/// The kinds of device the stand-in plays.
	/// </summary>
	public enum DeviceKind
	{
		/// <summary>
		/// A network camera.
		/// </summary>
		Camera,

		/// <summary>
		/// A recorder.
		/// </summary>
		Recorder,

		/// <summary>
		/// A video decoder.
		/// </summary>
		Decoder,

		/// <summary>
		/// A managed network switch.
		/// </summary>
		Switch,
	}

	/// <summary>
	/// One stand-in device. Its state lives in memory (settings, EEPROM, version, sessions, MAC
	/// table...) and in a folder (the files served over FTP and read over telnet); what the
	/// program sends changes it and later requests read it back.
	/// </summary>
	public sealed partial class Device
	{
		private readonly object m_Lock = new object();
		private readonly HttpServer m_Http;
		private readonly FtpServer m_Ftp;
		private readonly TelnetServer m_Telnet;
		private readonly List<string> m_Log = new List<string>();
		private string m_Version;
		private string m_PendingVersion;
		private volatile bool m_Rebooting;
		private bool m_Started;
		private bool m_TemporaryFolder;
		private int m_RebootCount;

		/// <summary>
		/// Creates a device. Ports 0 bind free ports.
		/// </summary>
		public Device(DeviceKind kind, string model, string version, string mac, string user, string password,
			string address, int httpPort = 80, int ftpPort = 21, int telnetPort = 23)
		{
			Kind = kind;
			Model = model;
			m_Version = version;
			MacBytes = ParseMac(mac);
			User = user;
			Password = password;
			Address = IPAddress.Parse(address);
			HttpPort = httpPort;
			FtpPort = ftpPort;
			TelnetPort = telnetPort;
			RebootSeconds = 5;
			m_Http = new HttpServer(this);
			m_Ftp = new FtpServer(this);
			m_Telnet = new TelnetServer(this);
			InitState();
		}

		/// <summary>
		/// Parses a kind name (camera, recorder, decoder, switch).
		/// </summary>
		public static DeviceKind ParseKind(string text)
		{
			return (DeviceKind)Enum.Parse(typeof(DeviceKind), text, true);
		}

		/// <summary>
		/// The kind of device.
		/// </summary>
		public DeviceKind Kind { get; private set; }

		/// <summary>
		/// The model name (NAME= of getinfo).
		/// </summary>
		public string Model { get; private set; }

		/// <summary>
		/// The six MAC bytes.
		/// </summary>
		public byte[] MacBytes { get; private set; }

		/// <summary>
		/// The MAC as getinfo shows it (hex bytes separated by '-').
		/// </summary>
		public string MacText
		{
			get { return FormatMac(MacBytes, "-"); }
		}

		/// <summary>
		/// The user the device accepts (changed by the user registration CGIs).
		/// </summary>
		public string User { get; private set; }

		/// <summary>
		/// The password the device accepts.
		/// </summary>
		public string Password { get; private set; }

		/// <summary>
		/// The loopback address the servers bind.
		/// </summary>
		public IPAddress Address { get; private set; }

		/// <summary>
		/// The HTTP port (the bound one after Start).
		/// </summary>
		public int HttpPort { get; private set; }

		/// <summary>
		/// The FTP port (the bound one after Start).
		/// </summary>
		public int FtpPort { get; private set; }

		/// <summary>
		/// The telnet port (the bound one after Start).
		/// </summary>
		public int TelnetPort { get; private set; }

		/// <summary>
		/// How long a reboot keeps the device silent.
		/// </summary>
		public int RebootSeconds { get; set; }

		/// <summary>
		/// The folder that holds the device's files (a new temporary folder unless set before Start).
		/// </summary>
		public string Folder { get; set; }

		/// <summary>
		/// How long the HTTP server waits before it answers (0 = at once); lets a client's
		/// receive time-out expire.
		/// </summary>
		public int ResponseDelayMilliseconds { get; set; }

		/// <summary>
		/// Writes each request to the console when set.
		/// </summary>
		public bool Verbose { get; set; }

		/// <summary>
		/// The firmware version now running.
		/// </summary>
		public string Version
		{
			get { lock (m_Lock) { return m_Version; } }
		}

		/// <summary>
		/// True while the device reboots (no server answers).
		/// </summary>
		public bool IsRebooting
		{
			get { return m_Rebooting; }
		}

		/// <summary>
		/// How many reboots the device went through.
		/// </summary>
		public int RebootCount
		{
			get { lock (m_Lock) { return m_RebootCount; } }
		}

		/// <summary>
		/// Seeds the folder and starts the three servers.
		/// </summary>
		public void Start()
		{
			if (null == Folder)
			{
				m_TemporaryFolder = true;
				Folder = Path.Combine(Path.GetTempPath(), string.Format("devicestub-{0}-{1}", Kind.ToString().ToLowerInvariant(), Guid.NewGuid().ToString("N").Substring(0, 8)));
			}
			Directory.CreateDirectory(Folder);
			SeedFiles();
			StartServers();
			m_Started = true;
		}

		/// <summary>
		/// Stops the servers (and removes the folder if Start made a temporary one).
		/// </summary>
		public void Stop()
		{
			m_Started = false;
			StopServers();
			if (m_TemporaryFolder && Directory.Exists(Folder))
			{
				try { Directory.Delete(Folder, true); } catch (IOException) { }
			}
		}

		private void StartServers()
		{
			HttpPort = m_Http.Start(Address, HttpPort);
			FtpPort = m_Ftp.Start(Address, FtpPort);
			TelnetPort = m_Telnet.Start(Address, TelnetPort);
		}

		private void StopServers()
		{
			m_Http.Stop();
			m_Ftp.Stop();
			m_Telnet.Stop();
		}

		/// <summary>
		/// Reboots in the background: after a short delay every server goes away for
		/// RebootSeconds, then comes back running the pending firmware version (if any).
		/// </summary>
		public void Reboot(string reason)
		{
			lock (m_Lock)
			{
				if (m_Rebooting)
				{
					return;
				}
				m_Rebooting = true;
				AddLog("reboot: " + reason);
			}
			Thread thread = new Thread(() =>
			{
				Thread.Sleep(300);
				StopServers();
				Thread.Sleep(RebootSeconds * 1000);
				lock (m_Lock)
				{
					if (null != m_PendingVersion)
					{
						AddLog(string.Format("firmware {0} -> {1}", m_Version, m_PendingVersion));
						m_Version = m_PendingVersion;
						m_PendingVersion = null;
					}
					m_RebootCount++;
					OnRebooted();
				}
				if (m_Started)
				{
					StartServers();
				}
				m_Rebooting = false;
			}) { IsBackground = true };
			thread.Start();
		}

		/// <summary>
		/// Writes a trace line when Verbose.
		/// </summary>
		public void Trace(string text)
		{
			if (Verbose)
			{
				Console.WriteLine("{0:HH:mm:ss.fff} {1}", DateTime.Now, text);
			}
		}

		/// <summary>
		/// Adds a line to the device log (served by the log pages, files and commands).
		/// </summary>
		public void AddLog(string text)
		{
			lock (m_Lock)
			{
				m_Log.Add(string.Format("{0:yyyy/MM/dd HH:mm:ss} {1}", DeviceNow, text));
			}
			Trace("log: " + text);
		}

		private string[] LogLines()
		{
			lock (m_Lock)
			{
				return m_Log.ToArray();
			}
		}

		/// <summary>
		/// Checks a user and password against the device's.
		/// </summary>
		public bool CheckLogin(string user, string password)
		{
			lock (m_Lock)
			{
				return user == User && password == Password;
			}
		}

		/// <summary>
		/// Sets the version that runs after the next reboot, from a firmware file: the first
		/// "d.dd" found in its name, else in its first bytes; the current version plus 0.01
		/// when neither has one that differs.
		/// </summary>
		private string SetPendingVersion(string fileName, byte[] data)
		{
			string current = Version;
			string found = FindVersion(Path.GetFileNameWithoutExtension(fileName ?? string.Empty));
			if (null == found || found == current)
			{
				int length = Math.Min(data.Length, 512);
				found = FindVersion(Encoding.GetEncoding(28591).GetString(data, 0, length));
			}
			if (null == found || found == current)
			{
				found = BumpVersion(current);
			}
			lock (m_Lock)
			{
				m_PendingVersion = found;
			}
			AddLog(string.Format("firmware received: {0} ({1} bytes), next version {2}", fileName, data.Length, found));
			return found;
		}

		private static string FindVersion(string text)
		{
			Match match = Regex.Match(text, @"(\d+)\.(\d\d)");
			if (match.Success)
			{
				return match.Groups[1].Value + "." + match.Groups[2].Value;
			}
			match = Regex.Match(text, @"[vV](\d)(\d\d)(?!\d)");
			return match.Success ? match.Groups[1].Value + "." + match.Groups[2].Value : null;
		}

		private static string BumpVersion(string version)
		{
			Match match = Regex.Match(version ?? string.Empty, @"(\d+)\.(\d+)");
			if (!match.Success)
			{
				return "1.01";
			}
			int major = int.Parse(match.Groups[1].Value);
			int minor = int.Parse(match.Groups[2].Value) + 1;
			int width = Math.Max(2, match.Groups[2].Value.Length);
			return version.Substring(0, match.Index) + major + "." + minor.ToString(new string('0', width)) + version.Substring(match.Index + match.Length);
		}

		/// <summary>
		/// Parses a MAC given as 6 hex bytes with ':', '-', ' ' or nothing between them.
		/// </summary>
		public static byte[] ParseMac(string mac)
		{
			string hex = Regex.Replace(mac ?? string.Empty, "[^0-9A-Fa-f]", string.Empty);
			if (12 != hex.Length)
			{
				throw new ArgumentException("MAC must have 6 hex bytes: " + mac);
			}
			byte[] bytes = new byte[6];
			for (int i = 0; i < 6; i++)
			{
				bytes[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber);
			}
			return bytes;
		}

		/// <summary>
		/// Formats MAC bytes as upper-case hex with a separator.
		/// </summary>
		public static string FormatMac(byte[] mac, string separator)
		{
			string[] parts = new string[mac.Length];
			for (int i = 0; i < mac.Length; i++)
			{
				parts[i] = mac[i].ToString("X2");
			}
			return string.Join(separator, parts);
		}

		// ---------------------------------------------------------------- files

		/// <summary>
		/// Turns a path as the program sends it (FTP or telnet: "/config", "C:\", "C_Drive",
		/// "tmp/decdata", "..") into a clean absolute device path ("/C", "/config"...).
		/// Drive letters become top folders: "C:\x" is "/C/x".
		/// </summary>
		public static string ResolvePath(string cwd, string path)
		{
			string p = (path ?? string.Empty).Trim().Replace('\\', '/');
			Match drive = Regex.Match(p, @"^/?([A-Za-z]):(/.*)?$");
			if (drive.Success)
			{
				p = "/" + drive.Groups[1].Value.ToUpperInvariant() + drive.Groups[2].Value;
			}
			Match named = Regex.Match(p, @"^/?([A-Za-z])_Drive(/.*)?$", RegexOptions.IgnoreCase);
			if (named.Success)
			{
				p = "/" + named.Groups[1].Value.ToUpperInvariant() + named.Groups[2].Value;
			}
			if (!p.StartsWith("/", StringComparison.Ordinal))
			{
				p = (cwd ?? "/").TrimEnd('/') + "/" + p;
			}
			List<string> parts = new List<string>();
			foreach (string part in p.Split('/'))
			{
				if (0 == part.Length || "." == part)
				{
					continue;
				}
				if (".." == part)
				{
					if (parts.Count > 0)
					{
						parts.RemoveAt(parts.Count - 1);
					}
					continue;
				}
				parts.Add(part);
			}
			return "/" + string.Join("/", parts);
		}

		/// <summary>
		/// The file-system path of a device path.
		/// </summary>
		public string DiskPath(string devicePath)
		{
			string relative = devicePath.TrimStart('/').Replace('/', System.IO.Path.DirectorySeparatorChar);
			return 0 == relative.Length ? Folder : System.IO.Path.Combine(Folder, relative);
		}

		/// <summary>
		/// Reads a device file, or null.
		/// </summary>
		public byte[] ReadFile(string devicePath)
		{
			string disk = DiskPath(devicePath);
			return File.Exists(disk) ? File.ReadAllBytes(disk) : null;
		}

		/// <summary>
		/// Writes a device file (creating its folder).
		/// </summary>
		public void WriteFile(string devicePath, byte[] data)
		{
			string disk = DiskPath(devicePath);
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(disk));
			File.WriteAllBytes(disk, data);
		}

		/// <summary>
		/// Writes a device file as ASCII text.
		/// </summary>
		public void WriteText(string devicePath, string text)
		{
			WriteFile(devicePath, Encoding.GetEncoding(28591).GetBytes(text));
		}

		/// <summary>
		/// Called by the FTP server after a file was stored: the device takes in what it got.
		/// </summary>
		public void OnFileStored(string devicePath)
		{
			AddLog("ftp stored " + devicePath);
			string name = System.IO.Path.GetFileName(devicePath);
			string folder = devicePath.Substring(0, devicePath.Length - name.Length);
			byte[] data = ReadFile(devicePath);
			if (null == data)
			{
				return;
			}
			if (Kind == DeviceKind.Camera && name.EndsWith("setup.dat", StringComparison.OrdinalIgnoreCase))
			{
				// A camera applies an uploaded setup file: it becomes its system.cfg.
				WriteFile(folder + "system.cfg", data);
				ApplySetdataText(Encoding.GetEncoding(28591).GetString(data));
			}
			else if (name.EndsWith("save.bin", StringComparison.OrdinalIgnoreCase))
			{
				// A recorder applies an uploaded "<model>save.bin": it becomes "<model>set.bin".
				WriteFile(folder + name.Substring(0, name.Length - "save.bin".Length) + "set.bin", data);
			}
		}

		/// <summary>
		/// Whether the FTP server takes logins now (cameras: only while set_server opened it).
		/// </summary>
		public bool FtpOpen
		{
			get
			{
				lock (m_Lock)
				{
					return Kind != DeviceKind.Camera || "0" != m_FtpServer;
				}
			}
		}

		/// <summary>
		/// Whether the telnet server takes logins now (cameras: only after nt304_telnetlogin?MODE=1).
		/// </summary>
		public bool TelnetOpen
		{
			get
			{
				lock (m_Lock)
				{
					return Kind != DeviceKind.Camera || m_TelnetEnabled;
				}
			}
		}

		/// <summary>
		/// The shell prompt: "$ " for the ND200/ND300/HD300 recorders, "# " otherwise.
		/// </summary>
		public string Prompt
		{
			get
			{
				string model = Model.ToUpperInvariant();
				bool dollar = Kind == DeviceKind.Recorder && (model.StartsWith("ND200") || model.StartsWith("ND300") || model.StartsWith("HD3"));
				return dollar ? "$ " : "# ";
			}
		}

		// ---------------------------------------------------------------- HTTP dispatch

		/// <summary>
		/// Paths served without HTTP authentication: recorder pages protected by their own
		/// login (start/ulogin/logout, UID pages, hdrinfo), the cameras' /live pages and the BB
		/// cameras' /Set and /Get while no administrator is registered.
		/// </summary>
		public bool IsOpenPath(HttpRequest request)
		{
			string path = request.Path.ToLowerInvariant();
			if (path.StartsWith("/live/"))
			{
				return true;
			}
			if (Kind == DeviceKind.Camera && ("/set" == path || "/get" == path))
			{
				return !m_AdminRegistered;
			}
			if (Kind == DeviceKind.Recorder || Kind == DeviceKind.Decoder)
			{
				string name = System.IO.Path.GetFileName(path);
				return name == "start.cgi" || name == "ulogin.cgi" || name == "logout.cgi" || name == "hdrinfo.cgi" ||
					name == "camnetwork.cgi" || name == "daytimesetup.cgi" || name == "nd300maintenance_reboot.cgi";
			}
			return false;
		}

		/// <summary>
		/// Answers one authenticated request.
		/// </summary>
		public HttpResponse HandleHttp(HttpRequest request)
		{
			string name = request.Path.ToLowerInvariant();
			if (name.StartsWith("/cgi-bin/getinfo"))
			{
				return HttpResponse.Text(200, GetInfoText(), "text/plain");
			}
			switch (Kind)
			{
				case DeviceKind.Camera:
					return HandleCamera(request);
				case DeviceKind.Recorder:
				case DeviceKind.Decoder:
					return HandleRecorder(request);
				default:
					return HandleSwitch(request);
			}
		}

		private string GetInfoText()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("NAME={0}\r\n", Model);
			sb.AppendFormat("MAC={0}\r\n", MacText);
			sb.AppendFormat("VERSION={0}\r\n", Version);
			sb.AppendFormat("IPADDR={0}\r\n", Address);
			sb.AppendFormat("HTTPPORT={0}\r\n", HttpPort);
			return sb.ToString();
		}

		private static HttpResponse NotFound(HttpRequest request)
		{
			return HttpResponse.Text(404, "<html><body>404 Not Found: " + request.Path + "</body></html>");
		}

		private static HttpResponse Ok(string text)
		{
			return HttpResponse.Text(200, "<html><body>" + text + "</body></html>");
		}

		private HttpResponse HandleSwitch(HttpRequest request)
		{
			if (request.Path.ToLowerInvariant().StartsWith("/cgi-bin/mac"))
			{
				return HttpResponse.Text(200, MacTableText(), "text/plain");
			}
			return NotFound(request);
		}
	}
}
