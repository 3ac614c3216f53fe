using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.DeviceStub;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
	/// <summary>
	/// The protocol clients against small loopback servers written here.
	/// </summary>
	public class ProtocolTests
	{
		private const string User = "admin", Pass = "secret";

		/// <summary>
		/// Accepts connections on 127.0.0.1 (free port) and serves each on its own thread.
		/// </summary>
		private sealed class LoopbackServer : IDisposable
		{
			private readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);

			public LoopbackServer(Action<TcpClient> serve)
			{
				m_Listener.Start();
				new Thread(() =>
				{
					try
					{
						while (true)
						{
							TcpClient client = m_Listener.AcceptTcpClient();
							new Thread(() => { using (client) { try { serve(client); } catch (Exception) { } } }) { IsBackground = true }.Start();
						}
					}
					catch (Exception) { }
				}) { IsBackground = true }.Start();
			}

			public int Port { get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; } }

			public void Dispose() { m_Listener.Stop(); }
		}

		private static string ReadLine(Stream s)
		{
			var sb = new StringBuilder();
			int b;
			while (-1 != (b = s.ReadByte()) && '\n' != b)
			{
				if ('\r' != b) sb.Append((char)b);
			}
			return (-1 == b && 0 == sb.Length) ? null : sb.ToString();
		}

		private static void Write(Stream s, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			s.Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// HTTP: Basic account admin/secret; /missing is 404, /slow never answers, others echo
		/// "METHOD path" and the body.
		/// </summary>
		private static void ServeHttp(TcpClient client)
		{
			NetworkStream s = client.GetStream();
			string request = ReadLine(s);
			string auth = null;
			int length = 0;
			string line;
			while (!string.IsNullOrEmpty(line = ReadLine(s)))
			{
				if (line.StartsWith("Authorization: Basic ")) auth = Encoding.ASCII.GetString(Convert.FromBase64String(line.Substring(21)));
				if (line.StartsWith("Content-Length: ", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(16));
			}
			byte[] body = new byte[length];
			for (int got = 0; got < length;) got += s.Read(body, got, length - got);
			string path = request.Split(' ')[1];
			if ("/slow" == path)
			{
				Thread.Sleep(5000);
				return;
			}
			string status, text;
			if (User + ":" + Pass != auth)
			{
				status = "401 Unauthorized\r\nWWW-Authenticate: Basic realm=\"dev\"";
				text = "denied";
			}
			else if ("/cgi-bin/getinfo?FILE=1" == path)
			{
				status = "200 OK";
				text = "NAME=SW155\r\nVERSION=1.20<br>\r\nMAC=02-00-00-12-34-56\r\n";
			}
			else if ("/missing" == path)
			{
				status = "404 Not Found";
				text = "no page";
			}
			else
			{
				status = "200 OK";
				text = request.Split(' ')[0] + " " + path + "\n" + Encoding.UTF8.GetString(body);
			}
			Write(s, string.Format("HTTP/1.1 {0}\r\nContent-Type: text/plain\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n{2}",
			                       status, Encoding.UTF8.GetByteCount(text), text));
		}

		[Fact]
		public void HttpGetAndPostWithAccountMissingPageRefusedLoginAndTimeout()
		{
			using (var server = new LoopbackServer(ServeHttp))
			{
				var http = new ProtocolHttp(IPAddress.Loopback, server.Port, User, Pass);
				WebResult res = http.HttpGet("/cgi-bin/echo?a=1", StdProtocolCommon.ResponseTypes.String);
				Assert.True(http.IsSuccess(res.StatusCode));
				Assert.Equal("GET /cgi-bin/echo?a=1\n", res.ResponseString);

				int status = 0;
				string text = null;
				int ret = http.HttpPost("/cgi-bin/set_server", string.Empty, "ftpserver=1", ref status, ref text);
				Assert.True(DeviceCtrl.IsSuccess(ret));
				Assert.Equal(200, status);
				Assert.Equal("POST /cgi-bin/set_server\nftpserver=1", text);

				string file = Path.GetTempFileName();
				File.WriteAllText(file, "FIRMWARE");
				var parts = new List<HttpContent>
				{
					new HttpContent(ProtocolHttp.ContentType.Value, "USER", User),
					new HttpContent(ProtocolHttp.ContentType.File, "FILE", file, ProtocolHttp.EncryptType.NONE),
				};
				ret = http.HttpPost("/update.cgi", new ReadOnlyCollection<HttpContent>(parts), ref status, ref text);
				File.Delete(file);
				Assert.True(DeviceCtrl.IsSuccess(ret));
				Assert.Contains("name=\"USER\"\r\n\r\nadmin\r\n", text);
				Assert.Contains("filename=\"" + Path.GetFileName(file) + "\"", text);
				Assert.Contains("\r\n\r\nFIRMWARE\r\n", text);

				res = http.HttpGet("/missing", ProtocolHttp.ResponseTypes.Text);
				Assert.False(http.IsSuccess(res.StatusCode));
				Assert.Equal(404, res.StatusCode);
				Assert.Equal(404, DeviceCtrl.GetDllErrDetail(http.HttpGet("/missing", ref status, ref text)));

				var wrong = new ProtocolHttp(IPAddress.Loopback, server.Port, User, "wrong");
				res = wrong.HttpGet("/cgi-bin/echo");
				Assert.False(wrong.IsSuccess(res.StatusCode));
				Assert.Equal(401, res.StatusCode);

				http.TimeoutSend = 500;
				http.TimeoutRecv = 500;
				ret = http.HttpGet("/slow", ref status, ref text);
				Assert.Equal(ProtocolCommon.ErrClassHttp, DeviceCtrl.GetDllErrClass(ret));
				Assert.Equal((int)ProtocolCommon.ErrCauses.Timeout, DeviceCtrl.GetDllErrDetail(ret));
			}
		}

		/// <summary>
		/// FTP: account admin/secret, passive mode, directories "/" and "/config", files kept in
		/// a dictionary by full path.
		/// </summary>
		private sealed class FtpServer
		{
			public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

			public void Serve(TcpClient client)
			{
				NetworkStream s = client.GetStream();
				string user = null, dir = "/";
				TcpListener pasv = null;
				Write(s, "220 ready\r\n");
				string line;
				while (null != (line = ReadLine(s)))
				{
					string cmd = line.Split(' ')[0].ToUpperInvariant();
					string arg = line.Length > cmd.Length ? line.Substring(cmd.Length + 1) : string.Empty;
					string path = arg.StartsWith("/") ? arg : dir.TrimEnd('/') + "/" + arg;
					switch (cmd)
					{
						case "USER": user = arg; Write(s, "331 password\r\n"); break;
						case "PASS": Write(s, (User == user && Pass == arg) ? "230 in\r\n" : "530 Login incorrect\r\n"); break;
						case "TYPE": Write(s, "200 type\r\n"); break;
						case "CWD":
							if ("/" == path || "/config" == path) { dir = path; Write(s, "250 ok\r\n"); }
							else Write(s, "550 no such directory\r\n");
							break;
						case "PASV":
							pasv = new TcpListener(IPAddress.Loopback, 0);
							pasv.Start();
							int p = ((IPEndPoint)pasv.LocalEndpoint).Port;
							Write(s, string.Format("227 Entering Passive Mode (127,0,0,1,{0},{1})\r\n", p / 256, p % 256));
							break;
						case "RETR":
						case "STOR":
						case "LIST":
							if ("RETR" == cmd && !Files.ContainsKey(path)) { Write(s, "550 no such file\r\n"); pasv.Stop(); break; }
							Write(s, "150 opening\r\n");
							using (TcpClient data = pasv.AcceptTcpClient())
							{
								NetworkStream d = data.GetStream();
								if ("RETR" == cmd) d.Write(Files[path], 0, Files[path].Length);
								else if ("LIST" == cmd)
								{
									string list = ("" == arg || "." == arg) ? dir.TrimEnd('/') : path.TrimEnd('/');
									foreach (string name in Files.Keys)
									{
										if (name.StartsWith(list + "/")) Write(d, "-rw-r--r-- 1 root root 5 Jan 1 00:00 " + name.Substring(list.Length + 1) + "\r\n");
									}
								}
								else
								{
									var ms = new MemoryStream();
									d.CopyTo(ms);
									Files[path] = ms.ToArray();
								}
							}
							pasv.Stop();
							Write(s, "226 done\r\n");
							break;
						case "QUIT": Write(s, "221 bye\r\n"); return;
						default: Write(s, "502 not implemented\r\n"); break;
					}
				}
			}
		}

		[Fact]
		public void FtpUploadDownloadMissingFileAndRefusedLogin()
		{
			var ftpServer = new FtpServer();
			string dir = Path.Combine(Path.GetTempPath(), "ftp" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			try
			{
				using (var server = new LoopbackServer(ftpServer.Serve))
				{
					var ftp = new ProtocolFtpExt(IPAddress.Loopback, server.Port, User, Pass);
					Assert.True(ftp.IsSuccess(ftp.Connect()));
					Assert.True(ftp.IsConnected);
					Assert.Equal(550, DeviceCtrl.GetDllErrDetail(ftp.ChangeDirectory(@"C:\")));
					Assert.True(ftp.IsSuccess(ftp.ChangeDirectory("/config")));

					File.WriteAllText(Path.Combine(dir, "up.dat"), "SETUP=1");
					Assert.True(ftp.IsSuccess(ftp.UploadFile(Path.Combine(dir, "up.dat"), "setup.dat")));
					Assert.Equal("SETUP=1", Encoding.UTF8.GetString(ftpServer.Files["/config/setup.dat"]));

					Assert.True(ftp.IsSuccess(ftp.DownloadFile("setup.dat", Path.Combine(dir, "down.dat"))));
					Assert.Equal("SETUP=1", File.ReadAllText(Path.Combine(dir, "down.dat")));

					var files = new List<string>();
					var folders = new List<string>();
					Assert.True(ftp.IsSuccess(ftp.ListDirectory(".", files, folders)));
					Assert.Equal(new[] { "setup.dat" }, files);

					int ret = ftp.DownloadFile("none.dat", Path.Combine(dir, "none.dat"));
					Assert.Equal(ProtocolFtpExt.RetStateFileUnavailable, DeviceCtrl.GetDllErrDetail(ret));
					Assert.False(File.Exists(Path.Combine(dir, "none.dat")));
					ftp.Disconnect();
					Assert.False(ftp.IsConnected);

					var wrong = new ProtocolFtpExt(IPAddress.Loopback, server.Port, User, "wrong");
					ret = wrong.Connect();
					Assert.Equal(ProtocolCommon.ErrClassFtp, DeviceCtrl.GetDllErrClass(ret));
					Assert.Equal(530, DeviceCtrl.GetDllErrDetail(ret));
					Assert.False(wrong.IsConnected);

					int ftpStatus = 0;
					var legacy = new ProtocolFtp("127.0.0.1", server.Port) { UserName = User, Password = Pass };
					Assert.True(legacy.IsSuccess(legacy.GetFile("/config", "setup.dat", dir, "legacy.dat", ref ftpStatus)));
					Assert.Equal("SETUP=1", File.ReadAllText(Path.Combine(dir, "legacy.dat")));
				}
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		/// <summary>
		/// Telnet: login admin/secret then prompt "# "; "echo X" prints X, "hang" prints nothing.
		/// </summary>
		private static void ServeTelnet(TcpClient client)
		{
			NetworkStream s = client.GetStream();
			s.Write(new byte[] { 255, 251, 1 }, 0, 3);
			Write(s, "dev login: ");
			string user = ReadLine(s);
			Write(s, "Password: ");
			string pass = ReadLine(s);
			user = (user ?? string.Empty).TrimStart((char)255, (char)253, (char)1);
			if (User != user || Pass != pass)
			{
				Write(s, "\r\nLogin incorrect\r\ndev login: ");
				Thread.Sleep(500);
				return;
			}
			Write(s, "\r\n# ");
			string line;
			while (null != (line = ReadLine(s)))
			{
				if (line.StartsWith("echo ")) Write(s, line.Substring(5) + "\r\n# ");
				if ("exit" == line) return;
			}
		}

		[Fact]
		public void TelnetLoginCommandRefusedLoginAndTimeout()
		{
			using (var server = new LoopbackServer(ServeTelnet))
			{
				var telnet = new ProtocolTelnet("127.0.0.1", server.Port, User, Pass, ProtocolTelnet.OptionCharset.ASCII);
				Assert.True(telnet.IsSuccess(telnet.Login()));
				string output = null;
				Assert.True(telnet.IsSuccess(telnet.ExecuteCommand("echo hello\r\n", 2000, ref output)));
				Assert.Equal("hello\r\n# ", output);
				int ret = telnet.ExecuteCommand("hang\r\n", 300, ref output);
				Assert.Equal((int)ProtocolCommon.ErrCauses.Timeout, DeviceCtrl.GetDllErrDetail(ret));
				telnet.Disconnect();

				var wrong = new ProtocolTelnet("127.0.0.1", server.Port, User, "wrong", ProtocolTelnet.OptionCharset.NONE);
				ret = wrong.Login();
				Assert.Equal(ProtocolCommon.ErrClassTelnet, DeviceCtrl.GetDllErrClass(ret));
				Assert.Equal((int)ProtocolCommon.ErrCauses.LoginRefused, DeviceCtrl.GetDllErrDetail(ret));
			}
		}

		/// <summary>
		/// A device whose log list is one page, one FTP folder and one telnet command.
		/// </summary>
		private sealed class LogDevice : DeviceCtrl
		{
			protected override void CreateLogInformation()
			{
				base.CreateLogInformation();
				m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/getinfo?FILE=1",
					StdProtocolCommon.ResponseTypes.ApplicationOctet, "getinfo.html", eErrClasses.ErrClsDownloadLogGetSyslog));
				m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, ".", "/config"));
				m_LogInfoList.Add(new LogInfoTelnet(ProtocolTelnet.OptionCharset.Ascii,
					new[] { new TelnetUnixCommandInformation("echo dmesg-output\r\n", 2000) }, "Command.txt"));
			}

			public int Reboot(IPAddress ip, int port) { return WaitForReboot(ip, port, User, Pass, 5000, 10); }

			public int Exec(ProtocolHttp http, List<CGIText> cgis) { return ExecCGIs(HttpMethods.GET, http, cgis); }
		}

		[Fact]
		public void DeviceGetInfoPortsLogDownloadAndRebootWait()
		{
			var ftpServer = new FtpServer();
			ftpServer.Files["/config/a.ini"] = Encoding.ASCII.GetBytes("A=1");
			string dir = Path.Combine(Path.GetTempPath(), "log" + Guid.NewGuid().ToString("N"));
			try
			{
				using (var http = new LoopbackServer(ServeHttp))
				using (var ftp = new LoopbackServer(ftpServer.Serve))
				using (var telnet = new LoopbackServer(ServeTelnet))
				using (var device = new LogDevice())
				{
					DeviceCtrl.StGetInfo info = null;
					Assert.True(DeviceCtrl.IsSuccess(DeviceCtrl.GetInfo(device.DeviceType, IPAddress.Loopback, http.Port, User, Pass, ref info)));
					Assert.Equal(new[] { "SW155", "1.20", "02-00-00-12-34-56" }, new[] { info.name, info.ver, info.mac });
					Assert.Equal(401, DeviceCtrl.GetDllErrDetail(DeviceCtrl.GetInfo(device.DeviceType, IPAddress.Loopback, http.Port, User, "x", ref info)));

					var ph = new ProtocolHttp(IPAddress.Loopback, http.Port, User, Pass);
					Assert.True(DeviceCtrl.IsSuccess(device.OpenPort(DeviceCtrl.UriSchemes.Ftp, ph)));
					Assert.Equal(404, DeviceCtrl.GetDllErrDetail(device.Exec(ph,
						new List<CGIText> { new CGIText("/cgi-bin/getinfo", "FILE=1"), new CGIText("/missing", "") })));

					Assert.True(DeviceCtrl.IsSuccess(device.DownloadLog(IPAddress.Loopback, http.Port, ftp.Port, telnet.Port, User, Pass, dir, ref info)));
					string saved = Path.Combine(dir, device.CreateSaveLogFolderName(info.name, IPAddress.Loopback, info.ver));
					Assert.StartsWith("NAME=SW155", File.ReadAllText(Path.Combine(saved, "getinfo.html")));
					Assert.Equal("A=1", File.ReadAllText(Path.Combine(saved, "config", "a.ini")));
					Assert.Contains("dmesg-output", File.ReadAllText(Path.Combine(saved, "Command.txt")));

					Assert.True(DeviceCtrl.IsSuccess(device.Reboot(IPAddress.Loopback, http.Port)));
				}
			}
			finally
			{
				if (Directory.Exists(dir)) Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void StandInCameraAndRecorderOverHttpFtpTelnet()
		{
			string dir = Path.Combine(Path.GetTempPath(), "std" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			var camera = new Device(DeviceKind.Camera, "NP502", "1.25", "02-00-00-01-02-03", User, Pass, "127.0.0.1", 0, 0, 0);
			var recorder = new Device(DeviceKind.Recorder, "ND400", "4.10", "02-00-00-12-34-56", User, Pass, "127.0.0.1", 0, 0, 0);
			camera.Start();
			recorder.Start();
			try
			{
				DeviceCtrl.StGetInfo info = null;
				using (var device = new LogDevice())
				{
					Assert.True(DeviceCtrl.IsSuccess(DeviceCtrl.GetInfo(device.DeviceType, IPAddress.Loopback, camera.HttpPort, User, Pass, ref info)));
					Assert.Equal("1.25", info.ver);

					var http = new ProtocolHttp(IPAddress.Loopback, camera.HttpPort, User, Pass);
					Assert.Equal(404, http.HttpGet("/no_such_page.html").StatusCode);
					int status = 0;
					System.Drawing.Image image = null;
					Assert.True(http.IsSuccess(http.HttpGet("SnapshotJPEG?Resolution=320x240&Quality=Standard", ref status, ref image)));
					Assert.Equal(320, image.Width);
					Assert.Equal(401, new ProtocolHttp(IPAddress.Loopback, camera.HttpPort, User, "x").HttpGet("/cgi-bin/getinfo?FILE=1").StatusCode);

					var ftp = new ProtocolFtpExt(IPAddress.Loopback, camera.FtpPort, User, Pass);
					Assert.True(DeviceCtrl.IsSuccess(device.OpenPort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty)));
					Assert.True(ftp.IsSuccess(ftp.Connect()));
					Assert.True(ftp.IsSuccess(ftp.ChangeDirectory(@"C:")));
					Assert.True(ftp.IsSuccess(ftp.DownloadFile("system.cfg", Path.Combine(dir, "system.cfg"))));
					Assert.StartsWith("[system]", File.ReadAllText(Path.Combine(dir, "system.cfg")));
					ftp.Disconnect();
					Assert.True(DeviceCtrl.IsSuccess(device.ClosePort(DeviceCtrl.UriSchemes.Ftp, http)));
					Assert.False(ftp.IsSuccess(ftp.Connect()));

					camera.ResponseDelayMilliseconds = 3000;
					http.TimeoutSend = http.TimeoutRecv = 300;
					Assert.Equal((int)ProtocolCommon.ErrCauses.Timeout, http.HttpGet("/cgi-bin/getinfo?FILE=1").StatusCode);
				}

				var telnet = new ProtocolTelnet("127.0.0.1", recorder.TelnetPort, User, Pass, ProtocolTelnet.OptionCharset.NONE);
				Assert.True(telnet.IsSuccess(telnet.Login()));
				string output = null;
				Assert.True(telnet.IsSuccess(telnet.ExecuteCommand("dmesg\r\n", 3000, ref output)));
				Assert.EndsWith("# ", output);
				telnet.Disconnect();
				var refused = new ProtocolTelnet("127.0.0.1", recorder.TelnetPort, User, "x", ProtocolTelnet.OptionCharset.NONE);
				Assert.Equal((int)ProtocolCommon.ErrCauses.LoginRefused, DeviceCtrl.GetDllErrDetail(refused.Login()));
			}
			finally
			{
				camera.Stop();
				recorder.Stop();
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void BootpRequestGivesMacAndModel()
		{
			byte[] packet = new byte[300];
			packet[0] = 1;
			packet[2] = 6;
			new byte[] { 2, 0, 0, 0x12, 0x34, 0x56 }.CopyTo(packet, 28);
			Encoding.ASCII.GetBytes("HCM330").CopyTo(packet, 44);
			BootpInfoDevice info = BootpInfoDevice.FromPacket(packet);
			Assert.Equal(new byte[] { 2, 0, 0, 0x12, 0x34, 0x56 }, info.MacAddr);
			Assert.Equal("HCM330", info.ModelName);
			packet[0] = 2;
			Assert.Null(BootpInfoDevice.FromPacket(packet));
		}

		[Fact]
		public void PingAnswersOnLoopback()
		{
			var icmp = new ProtocolIcmp();
			Assert.True(icmp.IsSuccess(icmp.Ping(IPAddress.Loopback)));

			var ping = new CameraControl.icmp_ping_x("127.0.0.1", 1000);
			Assert.Equal(-1, ping.CheckEnd());
			ping.Start();
			Assert.Equal((int)DeviceCtrl.eExeCode.recCamCtrlEnd, ping.CheckExe());
			Assert.Equal((int)DeviceCtrl.eExeCode.recCamCtrlOk, ping.CheckEnd());
			ping = new CameraControl.icmp_ping_x("no-address", 1000);
			ping.Start();
			Assert.Equal(13, ping.CheckExe());
		}
	}
}
