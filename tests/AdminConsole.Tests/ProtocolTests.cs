/*
 * Exercises the HTTP, FTP, telnet, BOOTP and ICMP clients and DeviceCtrl's protocol members
 * against in-process Device instances on loopback. Each Device is built with port arguments of 0,
 * the tests read the ports it uses back from its properties, and finally stops it and deletes the
 * temp folder. LogDevice extends DeviceCtrl with one HTTP, one FTP and one telnet log entry and
 * exposes the protected reboot wait and CGI runner to the tests. Failures come back as packed ints
 * whose class and detail are read with GetDllErrClass and GetDllErrDetail.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.DeviceStub;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
	/// <summary>
	/// The protocol clients and DeviceCtrl's protocol members against the stand-in devices.
	/// </summary>
	public class ProtocolTests
	{
		private const string User = "admin", Pass = "secret";

		private static Device StartDevice(DeviceKind kind, string model, string version)
		{
			// The MAC, model and version given here are what the GetInfo asserts compare against
			// later.
			var device = new Device(kind, model, version, "02-00-00-01-02-03", User, Pass, "127.0.0.1", 0, 0, 0);
			// One second keeps each simulated restart short, so reboot waits end quickly.
			device.RebootSeconds = 1;
			device.Start();
			return device;
		}

		private static string TempDir()
		{
			// The GUID in the name gives every call its own folder, so tests running in parallel
			// never share files.
			string dir = Path.Combine(Path.GetTempPath(), "protocol" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>
		/// A device whose log list is one CGI, one FTP folder and two telnet commands.
		/// </summary>
		private sealed class LogDevice : DeviceCtrl
		{
			/// <summary>
			/// The base list is built first, so the three entries below come after whatever it
			/// already holds in m_LogInfoList.
			/// </summary>
			protected override void CreateLogInformation()
			{
				base.CreateLogInformation();
				// The fixed recorded-time CGI is saved as recordedtime.html, and a failure is
				// reported under ErrClsDownloadRecordedTime.
				m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/recordedtime.cgi",
					StdProtocolCommon.ResponseTypes.ApplicationOctet, "recordedtime.html", eErrClasses.ErrClsDownloadRecordedTime));
				// A folder entry copies the whole remote tree under /mnt/patch/ into a local
				// mntPatch folder, nested folders included.
				m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, string.Empty, "/mnt/patch/", "mntPatch"));
				// The two commands run in order, the last one ending the session, and the output
				// goes into Command.txt.
				m_LogInfoList.Add(new LogInfoTelnet(ProtocolTelnet.OptionCharset.Ascii, new[]
				{
					new TelnetUnixCommandInformation("cat /mnt/setup/config.txt\r\n", 3000),
					new TelnetUnixCommandInformation("exit\r\n", 3000),
				}, "Command.txt"));
			}

			/// <summary>
			/// Exposes the protected WaitForReboot for a device on loopback, using the class's
			/// fixed credentials.
			/// </summary>
			public int Reboot(int port) { return WaitForReboot(IPAddress.Loopback, port, User, Pass, 20000, 1000); }

			/// <summary>
			/// Runs the list through ExecCGIs with POST. An HTTP failure status such as 404 ends up
			/// as the detail of the returned code.
			/// </summary>
			public int Exec(ProtocolHttp http, List<CGIText> cgis) { return ExecCGIs(HttpMethods.Post, http, cgis); }
		}

		[Fact]
		public void HttpGetPostMultipartRefusedLoginMissingPageAndTimeout()
		{
			Device camera = StartDevice(DeviceKind.Camera, "NP502", "1.25");
			camera.RebootSeconds = 2;
			string dir = TempDir();
			try
			{
				var http = new ProtocolHttp(IPAddress.Loopback, camera.HttpPort, User, Pass);
				// This overload returns a WebResult with the raw status. The ref overloads below
				// return a packed code instead.
				WebResult res = http.HttpGet("/cgi-bin/getinfo?FILE=1", StdProtocolCommon.ResponseTypes.Text);
				Assert.Equal(200, res.StatusCode);
				Assert.Contains("NAME=NP502\r\n", res.ResponseString);

				var wrong = new ProtocolHttp(IPAddress.Loopback, camera.HttpPort, User, "wrong");
				// A refused login shows up as 401 in StatusCode, not as an exception.
				Assert.Equal(401, wrong.HttpGet("/cgi-bin/getinfo?FILE=1").StatusCode);
				int status = 0;
				string text = null;
				// The ref overload packs a failure as class ErrClassHttp with the HTTP status as
				// detail, and also writes that status to status.
				int ret = http.HttpGet("/no_such_page.html", ref status, ref text);
				Assert.Equal(ProtocolCommon.ErrClassHttp, DeviceCtrl.GetDllErrClass(ret));
				Assert.Equal(404, DeviceCtrl.GetDllErrDetail(ret));
				Assert.Equal(404, status);

				System.Drawing.Image image = null;
				// The path has no leading slash, and the decoded snapshot has the requested
				// 320-pixel width.
				Assert.True(http.IsSuccess(http.HttpGet("SnapshotJPEG?Resolution=320x240&Quality=Standard", ref status, ref image)));
				Assert.Equal(320, image.Width);

				// A multipart upload is what data_download gives back after the camera's restart.
				string file = Path.Combine(dir, "setup.dat");
				File.WriteAllText(file, "TITLE,\"uploaded\"\r\n");
				var parts = new List<HttpContent>
				{
					new HttpContent(ProtocolHttp.ContentType.File, "setdata_pics", file, ProtocolHttp.EncryptType.None),
					new HttpContent(ProtocolHttp.ContentType.Value, "kind", "setupdata"),
				};
				// The multipart post sends the file part and a plain value part. The camera
				// returns the file only after the restart below.
				Assert.True(http.IsSuccess(http.HttpPost("/cgi-bin/data_upload", parts.AsReadOnly(), ref status, ref text)));
				using (var device = new LogDevice())
				{
					Assert.True(DeviceCtrl.IsSuccess(device.Reboot(camera.HttpPort)));
				}
				// RebootCount of 1 shows that WaitForReboot saw exactly one restart.
				Assert.Equal(1, camera.RebootCount);
				res = http.HttpGet("/cgi-bin/data_download?kind=setupdata", StdProtocolCommon.ResponseTypes.ByteArray);
				Assert.Equal("TITLE,\"uploaded\"\r\n", Encoding.ASCII.GetString(res.ResponseByteArray));

				// The same part with OpenKeyType encryption makes the post report
				// ErrCauses.NotSupported in StatusCode instead of an HTTP status.
				parts[0] = new HttpContent(ProtocolHttp.ContentType.File, "setdata_pics", file, ProtocolHttp.EncryptType.OpenKeyType);
				Assert.Equal((int)ProtocolCommon.ErrCauses.NotSupported, http.HttpPost("/cgi-bin/data_upload", parts.AsReadOnly(), ProtocolHttp.ResponseTypes.Text).StatusCode);

				// The device now waits 3000 milliseconds before answering, far beyond the client's
				// send and receive limits of 300.
				camera.ResponseDelayMilliseconds = 3000;
				http.TimeoutSend = http.TimeoutRecv = 300;
				ret = http.HttpPost("/cgi-bin/set_basic", string.Empty, "cam_title=x", ref status, ref text);
				Assert.Equal(ProtocolCommon.ErrClassHttp, DeviceCtrl.GetDllErrClass(ret));
				Assert.Equal((int)ProtocolCommon.ErrCauses.Timeout, DeviceCtrl.GetDllErrDetail(ret));
				// The WebResult overload reports the same Timeout cause, but in StatusCode.
				Assert.Equal((int)ProtocolCommon.ErrCauses.Timeout, http.HttpGet("/cgi-bin/getinfo?FILE=1").StatusCode);
			}
			finally
			{
				camera.Stop();
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void FtpPortUploadDownloadMissingFileAndRefusedLogin()
		{
			Device camera = StartDevice(DeviceKind.Camera, "NP502", "1.25");
			string dir = TempDir();
			try
			{
				var ftp = new ProtocolFtpExt(IPAddress.Loopback, camera.FtpPort, User, Pass);
				// Before OpenPort the camera's FTP service turns the client away, and the detail
				// is 421.
				Assert.Equal(421, DeviceCtrl.GetDllErrDetail(ftp.Connect()));

				var http = new ProtocolHttp(IPAddress.Loopback, camera.HttpPort, User, Pass);
				using (var device = new LogDevice())
				{
					// OpenPort is given the HTTP client and enables FTP on the camera; only after
					// it does Connect succeed.
					Assert.True(DeviceCtrl.IsSuccess(device.OpenPort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty)));
					Assert.True(ftp.IsSuccess(ftp.Connect()));
					Assert.True(ftp.IsConnected);
					// ChangeDirectory returns the CWD-unavailable reply constant itself rather
					// than a packed code.
					Assert.Equal(ProtocolFtpExt.CTRLRESPONSE_CWD_UNAVAILABLE, ftp.ChangeDirectory("/no_such_dir"));
					Assert.True(ftp.IsSuccess(ftp.ChangeDirectory(@"C:\")));

					File.WriteAllText(Path.Combine(dir, "up.dat"), "[system]\r\nTITLE,\"ftp\"\r\n");
					// The file uploaded as np502setup.dat is downloaded back as system.cfg with
					// the same text.
					Assert.True(ftp.IsSuccess(ftp.UploadFile(Path.Combine(dir, "up.dat"), "np502setup.dat")));
					Assert.True(ftp.IsSuccess(ftp.DownloadFile("system.cfg", Path.Combine(dir, "system.cfg"))));
					Assert.Equal("[system]\r\nTITLE,\"ftp\"\r\n", File.ReadAllText(Path.Combine(dir, "system.cfg")));

					// A missing remote file gives detail RetStateFileUnavailable and leaves no
					// empty local file behind.
					int ret = ftp.DownloadFile("none.dat", Path.Combine(dir, "none.dat"));
					Assert.Equal(ProtocolFtpExt.RetStateFileUnavailable, DeviceCtrl.GetDllErrDetail(ret));
					Assert.False(File.Exists(Path.Combine(dir, "none.dat")));

					// Only names matching *.conf under /config are copied, into a conf subfolder
					// that the call creates.
					Assert.True(ftp.IsSuccess(device.DownloadFtpFolderToFile(ftp, "/config", "*.conf", Path.Combine(dir, "conf"), null)));
					Assert.True(File.Exists(Path.Combine(dir, "conf", "system.conf")));
					ftp.Disconnect();
					Assert.False(ftp.IsConnected);
					// After Disconnect an upload still succeeds, so UploadFile connects again when
					// it needs to.
					Assert.True(ftp.IsSuccess(ftp.UploadFile(Path.Combine(dir, "up.dat"), "np502setup.dat")));

					// A wrong password is reported under ErrClassFtp with the server's reply 530
					// as detail.
					ret = new ProtocolFtpExt(IPAddress.Loopback, camera.FtpPort, User, "wrong").Connect();
					Assert.Equal(ProtocolCommon.ErrClassFtp, DeviceCtrl.GetDllErrClass(ret));
					Assert.Equal(530, DeviceCtrl.GetDllErrDetail(ret));

					int ftpStatus = 0;
					// The older ProtocolFtp takes a string address and property credentials.
					// GetFile hands back the last FTP reply, here 226, through ftpStatus.
					var legacy = new ProtocolFtp("127.0.0.1", camera.FtpPort) { UserName = User, Password = Pass };
					Assert.True(legacy.IsSuccess(legacy.GetFile("/C", ".fatal.log", dir, "fatal.log", ref ftpStatus)));
					Assert.Equal(226, ftpStatus);
					Assert.Contains("no fatal error", File.ReadAllText(Path.Combine(dir, "fatal.log")));

					// ClosePort turns the camera's FTP service off again, so Connect is refused
					// with 421 once more.
					Assert.True(DeviceCtrl.IsSuccess(device.ClosePort(DeviceCtrl.UriSchemes.Ftp, http)));
					Assert.Equal(421, DeviceCtrl.GetDllErrDetail(ftp.Connect()));
				}
			}
			finally
			{
				camera.Stop();
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void RecorderGetInfoCgisAndLogDownloadOverHttpFtpTelnet()
		{
			Device recorder = StartDevice(DeviceKind.Recorder, "ND400", "4.10");
			string dir = TempDir();
			try
			{
				using (var device = new LogDevice())
				{
					DeviceCtrl.StGetInfo info = null;
					// ConvertIp.ToInt turns the dotted address into the int form that this GetInfo
					// overload and ProtocolHttp accept.
					int ip = AcCommon.ConvertIp.ToInt("127.0.0.1");
					Assert.True(DeviceCtrl.IsSuccess(DeviceCtrl.GetInfo(AcCommon.SystemAdmin.eSaDeviceKinds.eREC, ip, recorder.HttpPort, User, Pass, 5000, 0, 0, ref info)));
					Assert.Equal(new[] { "ND400", "4.10", "02-00-00-01-02-03" }, new[] { info.name, info.ver, info.mac });
					// The IPAddress overload of GetInfo with a wrong password gives detail 401.
					Assert.Equal(401, DeviceCtrl.GetDllErrDetail(DeviceCtrl.GetInfo(AcCommon.SystemAdmin.eSaDeviceKinds.eREC, IPAddress.Loopback, recorder.HttpPort, User, "x", ref info)));

					var http = new ProtocolHttp(ip, recorder.HttpPort, User, Pass);
					Assert.True(DeviceCtrl.IsSuccess(device.Exec(http, new List<CGIText> { new CGIText("/cgi-bin/logout.cgi", "UID=1") })));
					Assert.Equal(404, DeviceCtrl.GetDllErrDetail(device.Exec(http, new List<CGIText> { new CGIText("/no_such_page.html", "a=1") })));

					// DownloadLog fills info, and the folder it saves into is named by
					// CreateSaveLogFolderName from the model, address and version.
					Assert.True(DeviceCtrl.IsSuccess(device.DownloadLog(IPAddress.Loopback, recorder.HttpPort, recorder.FtpPort, recorder.TelnetPort, User, Pass, dir, ref info)));
					string saved = Path.Combine(dir, device.CreateSaveLogFolderName(info.name, IPAddress.Loopback, info.ver));
					// Each of LogDevice's three entries (the HTTP page, the FTP folder tree and
					// the telnet output) is checked in turn.
					Assert.True(new FileInfo(Path.Combine(saved, "recordedtime.html")).Length > 0);
					Assert.Equal("ND400 patch files\r\n", File.ReadAllText(Path.Combine(saved, "mntPatch", "etc_files", "readme.txt")));
					Assert.Contains("Disk Size : 1100GB", File.ReadAllText(Path.Combine(saved, "Command.txt")));
				}

				// A wrong telnet password gives ErrCauses.LoginRefused as the detail of Login's
				// result.
				var refused = new ProtocolTelnet("127.0.0.1", recorder.TelnetPort, User, "x", ProtocolTelnet.OptionCharset.NONE);
				Assert.Equal((int)ProtocolCommon.ErrCauses.LoginRefused, DeviceCtrl.GetDllErrDetail(refused.Login()));
			}
			finally
			{
				recorder.Stop();
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void TelnetLoginTimesOutOnASilentHost()
		{
			// Port 0 lets the OS pick a free port, which is read back from LocalEndpoint. The
			// listener never answers.
			var silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			try
			{
				var telnet = new ProtocolTelnet("127.0.0.1", ((IPEndPoint)silent.LocalEndpoint).Port, User, Pass, ProtocolTelnet.OptionCharset.NONE);
				// No prompt ever arrives, so after 300 Login returns class ErrClassTelnet with
				// detail Timeout.
				telnet.Timeout = 300;
				int ret = telnet.Login();
				Assert.Equal(ProtocolCommon.ErrClassTelnet, DeviceCtrl.GetDllErrClass(ret));
				Assert.Equal((int)ProtocolCommon.ErrCauses.Timeout, DeviceCtrl.GetDllErrDetail(ret));
			}
			finally
			{
				silent.Stop();
			}
		}

		[Fact]
		public void BootpRequestGivesMacAndModel()
		{
			// Laid out as a 300-byte BOOTP message: byte 0 is the op code (1 is a request), byte 2
			// the hardware address length, the client hardware address starts at byte 28 and the
			// server-name field at byte 44, which FromPacket returns as the model name.
			byte[] packet = new byte[300];
			packet[0] = 1;
			packet[2] = 6;
			new byte[] { 2, 0, 0, 0x12, 0x34, 0x56 }.CopyTo(packet, 28);
			Encoding.ASCII.GetBytes("HCM330").CopyTo(packet, 44);
			BootpInfoDevice info = BootpInfoDevice.FromPacket(packet);
			Assert.Equal(new byte[] { 2, 0, 0, 0x12, 0x34, 0x56 }, info.MacAddr);
			Assert.Equal("HCM330", info.ModelName);
			// Op code 2 is a BOOTP reply, and FromPacket returns null for it.
			packet[0] = 2;
			Assert.Null(BootpInfoDevice.FromPacket(packet));
		}

		[Fact]
		public void PingAnswersOnLoopback()
		{
			var icmp = new ProtocolIcmp();
			Assert.True(icmp.IsSuccess(icmp.Ping(IPAddress.Loopback)));

			// Before Start, CheckEnd returns -1. After Start, CheckExe reports recCamCtrlEnd and
			// CheckEnd reports recCamCtrlOk. A host name that does not resolve makes CheckExe
			// return 13.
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
