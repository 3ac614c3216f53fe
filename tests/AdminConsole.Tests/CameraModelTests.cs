using System;
using System.IO;
using System.Net;
using System.Text;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.CameraControl;
using Lorvolin.Bus.AdminConsole.DeviceStub;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
	/// <summary>
	/// The camera jobs through the model class that CamCtrlFactory picks, against stand-in cameras.
	/// </summary>
	public class CameraModelTests
	{
		private const string User = "admin", Pass = "secret";

		private static Device StartCamera(string model, string version)
		{
			// Port 0 makes each server bind a free port, so several devices can run in one test;
			// the MAC only has to give ParseMac six hex bytes.
			var device = new Device(DeviceKind.Camera, model, version, "02-00-00-01-02-03", User, Pass, "127.0.0.1", 0, 0, 0);
			// Cuts the reboot silence from the default 5 s; Device.Reboot sleeps this long before
			// it starts its servers again.
			device.RebootSeconds = 1;
			device.Start();
			return device;
		}

		/// <summary>
		/// The model class of the table, set to the stand-in as the start's commands set it.
		/// </summary>
		private static CamCtrl CreateCamera(int modelNo, string version, Device device)
		{
			CamCtrl camera = CamCtrlFactory.Create(modelNo, version);
			// The ports are read from the device after Start, because with port 0 the bound number
			// is known only then.
			camera.IPv4Addr = AcCommon.ConvertIp.ToInt(IPAddress.Loopback.GetAddressBytes());
			camera.HttpPortNo = device.HttpPort;
			camera.FtpPortNo = (ushort)device.FtpPort;
			camera.AdminUserName = User;
			camera.AdminPassword = Pass;
			camera.Version = version;
			// Sends the job's HTTP requests to this device with the user and password that
			// Device.CheckLogin accepts.
			camera.HttpCtrl = new AcProtocol.ProtocolHttp(IPAddress.Loopback, device.HttpPort, User, Pass);
			return camera;
		}

		private static string NewFolder()
		{
			// A GUID in the name gives each caller its own folder; callers delete it in finally.
			string folder = Path.Combine(Path.GetTempPath(), "cam" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		[Fact]
		public void TableChoosesTheClassByModelAndVersion()
		{
			Assert.IsType<CamCtrlNP502>(CamCtrlFactory.Create(10, "1.25"));
			Assert.IsType<CameraControlBase>(CamCtrlFactory.Create(98, "1.20"));
			Assert.IsType<CameraControlSp509v13>(CamCtrlFactory.Create(98, "1.30"));
			Assert.IsType<CamCtrlSP508v13>(CamCtrlFactory.Create(97, "1.40"));
			Assert.IsType<CamCtrlSP508v15>(CamCtrlFactory.Create(97, "1.50"));
			Assert.IsType<CamCtrlSC384v18>(CamCtrlFactory.Create(55, "1.80"));
			Assert.IsType<CamCtrlSC384v42>(CamCtrlFactory.Create(55, "4.20"));
			Assert.IsType<CamCtrlSW175v42>(CamCtrlFactory.Create(106, "4.20"));
			Assert.IsType<CamCtrlSP104Wv42>(CamCtrlFactory.Create(112, "4.20"));
			Assert.IsType<CamCtrlSF332v20>(CamCtrlFactory.Create(49, "2.00"));
			Assert.IsType<CamCtrlNF302Latest>(CamCtrlFactory.Create(8, "2.00"));
			Assert.IsType<CamCtrlNT314Latest>(CamCtrlFactory.Create(19, "2.10"));
			// A null version still yields the NF302 class, while model number -1 yields null.
			Assert.IsType<CamCtrlNF302>(CamCtrlFactory.Create(8, null));
			Assert.Null(CamCtrlFactory.Create(-1, "1.00"));
			// Each class reports the number it is chosen by (the Latest class of NP304 its parent's).
			foreach (int modelNo in new[] { 0, 3, 10, 45, 55, 86, 97, 99, 106, 119, 121, 123, 132, 135, 136, 137, 138 })
			{
				Assert.Equal(modelNo, CamCtrlFactory.Create(modelNo, "9.99").ModelNo);
			}
			// Model number 9 gives a class that reports 8, which is why it is kept out of the loop
			// above.
			Assert.Equal(8, CamCtrlFactory.Create(9, "2.00").ModelNo);
		}

		[Fact]
		public void PropertyIsSentAsCgiGroupsAndReadBack()
		{
			Device np502 = StartCamera("NP502", "1.25");
			Device nf302 = StartCamera("NF302", "1.00");
			try
			{
				foreach (Tuple<int, string, Device> target in new[] { Tuple.Create(10, "1.25", np502), Tuple.Create(8, "1.00", nf302) })
				{
					using (CamCtrl camera = CreateCamera(target.Item1, target.Item2, target.Item3))
					{
						AcDocument.SADeviceProperty property = null;
						AcDocument.SADeviceProperty.CreateInstance((int)AcCommon.SystemAdmin.eSaDeviceKinds.Camera, target.Item1,
							AcDocument.SADeviceProperty.FindVersion.SECONDGENERATION, target.Item2, ref property);
						// Kind 6 carries the device's address and port, but its upload flag is
						// cleared so the upload does not try to change them.
						property.SetValue(6, new AcCommon.InfoIpAddr(camera.IPv4Addr, target.Item3.HttpPort));
						property.UploadTargetFlag[6] = false;
						property.SetValue(1, "Gate " + target.Item1);
						if (10 == target.Item1)
						{
							// VMD add-info, SD memory and quick setup time: the CGI names of kinds 13, 14 and 18.
							property.SetValue(64, true);
							property.SetValue(5, 1);
							property.SetValue(9, 1);
						}
						// Model 8 uploads through UploadPropertyForEasySetting and model 10
						// through UploadProperty; DownloadProperty then has to return the title of
						// kind 1 that was sent.
						int ret = (8 == target.Item1) ? camera.UploadPropertyForEasySetting(property, User, Pass) : camera.UploadProperty(property, User, Pass);
						Assert.True(DeviceCtrl.IsSuccess(ret));
						AcDocument.SADeviceProperty read = null;
						Assert.True(DeviceCtrl.IsSuccess(camera.DownloadProperty(ref read)));
						Assert.Equal("Gate " + target.Item1, read.GetValue(1, 0));
					}
				}
				// Settings that change nothing (the line speed as it is, no bandwidth line) send nothing.
				using (CamCtrl sf336 = CreateCamera(137, "1.25", np502))
				{
					var network = new CamNetworkInfo();
					Assert.True(DeviceCtrl.IsSuccess(network.DownloadNetworkInfo(sf336.HttpCtrl)));
					// Sends the speed the device already reports; the call must still succeed when
					// nothing differs.
					Assert.True(DeviceCtrl.IsSuccess(sf336.UploadSetdata2(IPAddress.Loopback, "SPEED,\"" + network.GetNetworkSpeed + "\"\r\n", network)));
				}
				// An H.264 upload (codec 0) leaves the next upload of another codec its own MPEG CGI names.
				using (CamCtrl sf346 = CreateCamera(60, "1.25", np502))
				{
					// Codec 0 and then codec 1 go through the same CamCtrl, so the second upload
					// runs after the H.264 one; set_stream must then hold mpeg_transmit.
					foreach (int codec in new[] { 0, 1 })
					{
						AcDocument.SADeviceProperty property = null;
						AcDocument.SADeviceProperty.CreateInstance((int)AcCommon.SystemAdmin.eSaDeviceKinds.Camera, 60,
							AcDocument.SADeviceProperty.FindVersion.SECONDGENERATION, "1.25", ref property);
						property.SetValue(6, new AcCommon.InfoIpAddr(sf346.IPv4Addr, np502.HttpPort));
						property.UploadTargetFlag[6] = false;
						property.SetValue(0x16, codec);
						property.UploadTargetFlag[0x16] = true;
						property.SetValue(16, 1);
						property.UploadTargetFlag[16] = true;
						Assert.True(DeviceCtrl.IsSuccess(sf346.UploadProperty(property, User, Pass)));
					}
					int state = 0;
					string page = null;
					// Reads the page straight from the device to see which CGI names the last
					// upload stored.
					Assert.True(sf346.HttpCtrl.IsSuccess(sf346.HttpCtrl.HttpGet("/cgi-bin/set_stream", ref state, ref page)));
					Assert.Contains("mpeg_transmit", page);
				}
			}
			finally
			{
				np502.Stop();
				nf302.Stop();
			}
		}

		[Fact]
		public void SaveWritesTheSetupFileWithTheEepromBlocksOfV13()
		{
			Device device = StartCamera("SP508", "1.50");
			string folder = NewFolder();
			try
			{
				using (CamCtrl camera = CreateCamera(97, "1.50", device))
				{
					int count = 1;
					// One EEPROM block at 0221 with size 0x0E, which is 14 bytes and matches the
					// 28 hex digits of data.
					string[] address = { "0221" }, size = { "0E" }, data = { "0A0B0C0D0E0F1011121314151617" };
					Assert.True(DeviceCtrl.IsSuccess(camera.UploadCamEvr(IPAddress.Loopback, ref count, ref address, ref size, ref data)));
					var info = new DeviceCtrl.StGetInfo { name = "SP508", ver = "1.50" };
					string fileName = null;
					Assert.True(DeviceCtrl.IsSuccess(camera.DownloadProperty(IPAddress.Loopback, device.HttpPort, device.FtpPort, User, Pass, folder, ref fileName, ref info)));
					Assert.Equal("SP508_127.0.0.1_v1.50", fileName);
					// The two-argument download saves again under the name the save set.
					File.Delete(Path.Combine(folder, fileName + ".pcs"));
					// The .pcs is deleted first, so the assertions below can only pass on the file
					// that DownloadSetupFile writes again.
					Assert.True(DeviceCtrl.IsSuccess(camera.DownloadSetupFile(IPAddress.Loopback, folder)));
				}
				byte[] pcs = File.ReadAllBytes(Path.Combine(folder, "SP508_127.0.0.1_v1.50.pcs"));
				// The setup file starts with "CS" and holds the EEPROM block that was written
				// above.
				Assert.Equal("CS", Encoding.ASCII.GetString(pcs, 0, 2));
				Assert.Contains("0A0B0C0D0E0F1011121314151617", Encoding.ASCII.GetString(pcs));
			}
			finally
			{
				device.Stop();
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void TitleLanguageAlarmAndEepromAreReadBack()
		{
			Device device = StartCamera("NP502", "1.25");
			try
			{
				using (CamCtrl camera = CreateCamera(10, "1.25", device))
				{
					AcDocument.SADeviceProperty property = null;
					Assert.True(DeviceCtrl.IsSuccess(camera.DownloadProperty(ref property)));
					Assert.Equal("NP502", property.GetValue(1, 0));

					string language = null, alarm = null;
					Assert.True(camera.GetLanguageInfo(ref language));
					// A freshly started NP502 device reports language "1" and alarm registration
					// "0".
					Assert.Equal("1", language);
					Assert.True(camera.GetRegistAlarmInfo(ref alarm));
					Assert.Equal("0", alarm);

					// A language file for a UniphierS camera goes over FTP as it is.
					string file = Path.Combine(Path.GetTempPath(), "lang" + Guid.NewGuid().ToString("N") + ".dat");
					File.WriteAllText(file, "lang_format=0x32\r\n");
					var info = new DeviceCtrl.StGetInfo { name = "NA202S01", ver = "1.30" };
					Assert.True(DeviceCtrl.IsSuccess(camera.UploadPropertyLanguage(IPAddress.Loopback, device.HttpPort, device.FtpPort, User, Pass, file, ref info)));
					// The language file lands at the device's root under its own name, byte for
					// byte.
					Assert.Equal(File.ReadAllBytes(file), device.ReadFile("/" + Path.GetFileName(file)));
					// A failed send switches the FTP server that it opened off again.
					Assert.False(DeviceCtrl.IsSuccess(camera.UploadPropertyLanguage(IPAddress.Loopback, device.HttpPort, 1, User, Pass, file, ref info)));
					// FTP port 1 makes the send fail; FtpOpen then being false shows that the
					// camera's FTP server was closed again.
					Assert.False(device.FtpOpen);
					File.Delete(file);

					int count = 1;
					// The block written at E003 reads back with address bytes E0 03, and the data
					// comes back as the same ASCII hex text.
					string[] address = { "E003" }, size = { "0E" }, data = { "1112131415161718191A1B1C1D1E" };
					Assert.True(DeviceCtrl.IsSuccess(camera.UploadCamEvr(IPAddress.Loopback, ref count, ref address, ref size, ref data)));
					byte[] num = null, add = null, len = null, read = null;
					Assert.True(DeviceCtrl.IsSuccess(camera.ReadCamEvr(IPAddress.Loopback, ref num, ref add, ref len, ref read)));
					Assert.Equal(new byte[] { 0xE0, 0x03 }, add);
					Assert.Equal(data[0], Encoding.ASCII.GetString(read));
				}
			}
			finally
			{
				device.Stop();
			}
		}

		[Fact]
		public void ApplicationIsInstalled()
		{
			Device device = StartCamera("SP509", "1.30");
			string folder = NewFolder();
			try
			{
				string app = Path.Combine(folder, "counter.ext");
				File.WriteAllBytes(app, new byte[] { 1, 2, 3, 4 });
				using (CamCtrl camera = CreateCamera(98, "1.30", device))
				{
					int ret = camera.UpdateKmsApplicationS2(IPAddress.Loopback, device.HttpPort, User, Pass, app);
					// The exact return code is checked, not only IsSuccess.
					Assert.Equal(DeviceCtrl.MakeDllRetCode(28000, 28000), ret);
				}
				// "/C/adam/counter.ext" is the device path that ResolvePath gives for a C: drive
				// path, so the application landed on drive C under adam.
				Assert.Equal(new byte[] { 1, 2, 3, 4 }, device.ReadFile("/C/adam/counter.ext"));
			}
			finally
			{
				device.Stop();
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void LogsAreSavedOverHttpFtpTelnetAndDataDownload()
		{
			Device nt304 = StartCamera("NT304", "2.00");
			Device sfv631l = StartCamera("SFV631L", "1.00");
			string folder = NewFolder();
			try
			{
				var info = new DeviceCtrl.StGetInfo { name = "NT304", ver = "2.00" };
				using (CamCtrl camera = CreateCamera(16, "2.00", nt304))
				{
					Assert.True(DeviceCtrl.IsSuccess(camera.DownloadLog(IPAddress.Loopback, nt304.HttpPort, nt304.FtpPort, nt304.TelnetPort, User, Pass, folder, ref info)));
				}
				string saved = Path.Combine(folder, "NT304_127.0.0.1_v2.00");
				Assert.True(File.Exists(Path.Combine(saved, "LogDebug.txt")));
				Assert.True(File.Exists(Path.Combine(saved, "setup_syslog.html")));
				Assert.False(nt304.FtpOpen);

				info = new DeviceCtrl.StGetInfo { name = "SFV631L", ver = "1.00" };
				using (CamCtrl camera = CreateCamera(132, "1.00", sfv631l))
				{
					// SFV631L gets 0 for its FTP and telnet ports, and its log arrives as one .tgz
					// file; 0x1F 0x8B are the gzip magic bytes.
					Assert.True(DeviceCtrl.IsSuccess(camera.DownloadLog(IPAddress.Loopback, sfv631l.HttpPort, 0, 0, User, Pass, folder, ref info)));
				}
				byte[] tgz = File.ReadAllBytes(Path.Combine(folder, "SFV631L_127.0.0.1_v1.00", "SFV631L_127.0.0.1_v1.00.tgz"));
				Assert.Equal(new byte[] { 0x1F, 0x8B }, new[] { tgz[0], tgz[1] });
			}
			finally
			{
				nt304.Stop();
				sfv631l.Stop();
				Directory.Delete(folder, true);
			}
		}
	}

	/// <summary>
	/// Jobs with reboot waits: run with CamCtrl.m_IsAbort set, which ends the models' fixed waits,
	/// so they run alone (the flag is static).
	/// </summary>
	[CollectionDefinition("CameraWaits", DisableParallelization = true)]
	public class CameraWaitsCollection
	{
	}

	[Collection("CameraWaits")]
	public class CameraModelWaitTests
	{
		private const string User = "admin", Pass = "secret";

		[Fact]
		public void SavedSetupFileIsRestoredAndReadBackEqual()
		{
			var device = new Device(DeviceKind.Camera, "NP502", "1.25", "02-00-00-01-02-03", User, Pass, "127.0.0.1", 0, 0, 0);
			device.RebootSeconds = 1;
			device.Start();
			string folder = Path.Combine(Path.GetTempPath(), "cam" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			// The static flag ends the models' fixed waits. It is reset in finally so that it
			// cannot leak into later tests.
			CamCtrl.m_IsAbort = true;
			try
			{
				var http = new AcProtocol.ProtocolHttp(IPAddress.Loopback, device.HttpPort, User, Pass);
				int status = 0;
				string response = null;
				// The title is SAVED when the setup is saved and CHANGED afterwards, so reading
				// back SAVED proves the restore.
				http.HttpPost("/cgi-bin/set_basic", string.Empty, "cam_title=SAVED", ref status, ref response);
				using (CamCtrl camera = CamCtrlFactory.Create(10, "1.25"))
				{
					var info = new DeviceCtrl.StGetInfo { name = "NP502", ver = "1.25" };
					string fileName = null;
					Assert.True(DeviceCtrl.IsSuccess(camera.DownloadProperty(IPAddress.Loopback, device.HttpPort, device.FtpPort, User, Pass, folder, ref fileName, ref info)));
					http.HttpPost("/cgi-bin/set_basic", string.Empty, "cam_title=CHANGED", ref status, ref response);

					// This CamCtrl comes straight from the factory and not from CreateCamera, so
					// its FTP port has to be set here.
					camera.FtpPortNo = (ushort)device.FtpPort;
					Assert.True(DeviceCtrl.IsSuccess(camera.UploadSetupFile(IPAddress.Loopback, device.HttpPort, User, Pass, Path.Combine(folder, "NP502_127.0.0.1_v1.25.pcs"))));
					AcDocument.SADeviceProperty read = null;
					Assert.True(DeviceCtrl.IsSuccess(camera.DownloadProperty(IPAddress.Loopback, device.HttpPort, User, Pass, ref read)));
					Assert.Equal("SAVED", read.GetValue(1, 0));
				}
			}
			finally
			{
				CamCtrl.m_IsAbort = false;
				device.Stop();
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void FirmwareUpdateEndsWithTheNewVersion()
		{
			// NP24x adds no wait of its own: the base's 60 s after the upload, then the polls.
			var device = new Device(DeviceKind.Camera, "NP244", "1.10", "02-00-00-01-02-03", User, Pass, "127.0.0.1", 0, 0, 0);
			device.RebootSeconds = 1;
			device.Start();
			// SetPendingVersion takes the version "1.20" from this file name; the 1024 zero bytes
			// hold no version text.
			string firmware = Path.Combine(Path.GetTempPath(), "np244_1.20_" + Guid.NewGuid().ToString("N") + ".img");
			File.WriteAllBytes(firmware, new byte[1024]);
			try
			{
				var info = new DeviceCtrl.StGetInfo { name = "NP244", ver = "1.10" };
				using (var control = new SACamControl())
				{
					int ret = control.UpdateFirmware(1, IPAddress.Loopback, device.HttpPort, User, Pass, firmware, string.Empty, ref info);
					Assert.True(DeviceCtrl.IsSuccess(ret));
				}
				// After the reboot the device runs the pending version taken from the file name.
				Assert.Equal("1.20", device.Version);
			}
			finally
			{
				device.Stop();
				File.Delete(firmware);
			}
		}
	}
}
