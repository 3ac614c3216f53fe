/*
 * Tests the recorder-control layer (SARecControl, RecCtrl and its model classes, and the
 * rec-download/rec-upload commands of Program.Main) against simulated Device recorders running in
 * the test process on loopback addresses. Each test starts its devices with StartRecorder and then
 * drives them through login, info, queued download and upload, settings merge, firmware update,
 * log collection and reboot. Each test stops its devices in a finally block so their listeners
 * close even when an assert fails. Every recorder gets its own 127.0.20.x address, so several of
 * them can bind FTP port 21 at once. SARecControl's upload flags are static and shared, so the
 * queued test waits between its download and upload runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCtrl;
using Lorvolin.Bus.AdminConsole.DeviceStub;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
	/// <summary>
	/// The recorder jobs against in-process stand-in recorders on 127.0.20.x. The legacy engine
	/// (SARecControl's queue for ND200/ND300) uses FTP port 21, so those recorders bind it.
	/// </summary>
	public class RecorderJobTests
	{
		/// <summary>
		/// Credentials every started Device is created with; tests pass "wrong" in place of Pass to
		/// provoke login failures.
		/// </summary>
		private const string User = "admin";
		private const string Pass = "secret";

		/// <summary>
		/// Builds a recorder-kind Device with a fixed MAC string and the shared credentials, then
		/// starts it. ftpPort defaults to 0; only recorders that take part in the FTP-based queue
		/// pass 21.
		/// </summary>
		private static Device StartRecorder(string model, string version, string address, int ftpPort = 0)
		{
			Device device = new Device(DeviceKind.Recorder, model, version, "02-00-00-12-34-56", User, Pass, address, 0, ftpPort, 0);
			// A one-second reboot keeps the reboot test inside its five-second polling loop.
			device.RebootSeconds = 1;
			// Guid format "N" gives 32 hex digits with no dashes, so each device gets its own temp
			// folder and no two devices share files.
			device.Folder = Path.Combine(Path.GetTempPath(), "rectest_" + Guid.NewGuid().ToString("N"));
			device.Start();
			return device;
		}

		private static InfoIpAddr Ip(Device device)
		{
			// Converts the address bytes to the integer form InfoIpAddr takes and pairs it with
			// the HTTP port. It serves the APIs that take one InfoIpAddr instead of an IPAddress
			// and a port.
			return new InfoIpAddr(ConvertIp.ToInt(device.Address.GetAddressBytes()), device.HttpPort);
		}

		private static string Text(Device device, string path)
		{
			// Code page 28591 is ISO-8859-1, which maps each byte to exactly one char. This lets
			// binary setup files be searched as strings without loss.
			return Encoding.GetEncoding(28591).GetString(device.ReadFile(path));
		}

		[Fact]
		public void LoginLogoutInfoHttpAndDefaults()
		{
			Device device = StartRecorder("ND400", "4.10", "127.0.20.1");
			try
			{
				SARecControl control = new SARecControl();
				string uid = null;
				// Login fills uid by ref, and a non-empty uid is the session that Logout then
				// closes.
				Assert.True(DeviceCtrl.IsSuccess(control.Login(device.Address, device.HttpPort, User, Pass, ref uid)));
				Assert.False(string.IsNullOrEmpty(uid));
				Assert.True(DeviceCtrl.IsSuccess(control.Logout(device.Address, device.HttpPort, uid)));
				string none = null;
				// A bad password must yield the LOGIN error class combined with the HTTP status
				// 401, not a generic failure code.
				Assert.Equal(DeviceCtrl.MakeDllRetCode(DeviceCtrl.DllErrClass.LOGIN, 401), control.Login(device.Address, device.HttpPort, User, "wrong", ref none));

				RecInfo info = null;
				Assert.True(DeviceCtrl.IsSuccess(control.GetInfo(0, Ip(device), User, Pass, ref info)));
				Assert.Equal("ND400", info.Model);
				Assert.Equal("4.10", info.SoftVersion);

				string page = null;
				int ret = 0;
				// GetHttpResponse reports through a bool and also returns a code in ret by ref.
				// The page body arrives in page.
				Assert.True(control.GetHttpResponse(Ip(device), User, Pass, "/cgi-bin/hdrinfo.cgi", ref page, ref ret));
				Assert.Contains("MODEL=ND400", page);

				PropRecorder prop = null;
				// The default property is built from the model number alone, with no recorder
				// contacted. For the 300 model it has 32 camera registration slots.
				Assert.True(DeviceCtrl.IsSuccess(control.GetDefaultRecorderProperty(DeviceCtrl.REC_300_MODEL, User, Pass, ref prop)));
				Assert.Equal(DeviceCtrl.REC_300_MODEL, prop.ModelNo);
				Assert.Equal(32, prop.RegistCamera.Length);
			}
			finally
			{
				device.Stop();
			}
		}

		[Fact]
		public void StructureReadsModelAndCamerasAfterLogin()
		{
			Device device = StartRecorder("WJ-ND300", "2.10", "127.0.20.2");
			try
			{
				RecorderStructure structure = null;
				// This call signals success with 0 rather than a code checked through IsSuccess.
				Assert.Equal(0, new SARecControl().DownloadRecorderStructure(DeviceCtrl.REC_300_MODEL, Ip(device), User, Pass, ref structure));
				Assert.Equal("WJ-ND300", structure.RecInfo.m_strRecModel);
				// Index 0 is the first registered camera and index 3 the fourth. The values come
				// from the simulated recorder's camera table.
				Assert.Equal("Camera1", structure.RegistCamInfo[0].CameraTitle);
				Assert.Equal("127.0.1.10", ConvertIp.ToString(structure.RegistCamInfo[0].IPv4Address));
				Assert.Equal("user4", structure.RegistCamInfo[3].UserName);
			}
			finally
			{
				device.Stop();
			}
		}

		[Fact]
		public void QueueRefusesARecorderPastItsLastSlot()
		{
			SARecControl download = new SARecControl();
			SARecControl upload = new SARecControl();
			// Fills REC_MAX queue entries on each instance without starting any recorder, so
			// queueing alone must succeed. Each SARecControl keeps its own download and upload
			// entries.
			for (int i = 0; i < DeviceCtrl.REC_MAX; i++)
			{
				Assert.True(DeviceCtrl.IsSuccess(download.DownloadRecorderProperty(DeviceCtrl.REC_ND400_MODEL, 0x0100007F, 80, 21, User, Pass, "rec")));
				Assert.True(DeviceCtrl.IsSuccess(upload.UploadRecorderProperty(DeviceCtrl.REC_ND400_MODEL, 0x0100007F, 80, 21, User, Pass, "setup.bin")));
			}
			// Entry REC_MAX + 1 is refused with CONNECTION_VOLUME_LIMIT_EXCEEDED. The error class
			// follows the direction: DOWNLOAD_REST_SETTING or UPLOAD_REST_SETTING.
			Assert.Equal(DeviceCtrl.MakeDllRetCode(DeviceCtrl.DllErrClass.DOWNLOAD_REST_SETTING, DllErrDetail.CONNECTION_VOLUME_LIMIT_EXCEEDED),
				download.DownloadRecorderProperty(DeviceCtrl.REC_ND400_MODEL, 0x0100007F, 80, 21, User, Pass, "rec"));
			Assert.Equal(DeviceCtrl.MakeDllRetCode(DeviceCtrl.DllErrClass.UPLOAD_REST_SETTING, DllErrDetail.CONNECTION_VOLUME_LIMIT_EXCEEDED),
				upload.UploadRecorderProperty(DeviceCtrl.REC_ND400_MODEL, 0x0100007F, 80, 21, User, Pass, "setup.bin"));
		}

		[Fact]
		public void QueuedDownloadAndUploadReportThroughTheCallbacks()
		{
			// All four recorders bind port 21 on different loopback addresses.
			Device nd300 = StartRecorder("ND300", "2.10", "127.0.20.3", 21);
			Device nd400 = StartRecorder("ND400", "3.20", "127.0.20.4", 21);
			Device second = StartRecorder("ND300", "2.10", "127.0.20.5", 21);
			Device hd300 = StartRecorder("HD300", "2.20", "127.0.20.12", 21);
			string folder = Path.Combine(Path.GetTempPath(), "recdl_" + Guid.NewGuid().ToString("N"));
			try
			{
				// Download (old callback style): the ND300 settings as a PropRecorder, the ND400 file saved.
				SARecControl control = new SARecControl();
				Dictionary<int, PropRecorder> props = new Dictionary<int, PropRecorder>();
				// One signal is expected per queued recorder. Results arrive asynchronously, so
				// the test blocks on done, bounded by a 60-second Wait.
				CountdownEvent done = new CountdownEvent(2);
				int failures = 0;
				Assert.True(DeviceCtrl.IsSuccess(control.DownloadRecorderProperty(DeviceCtrl.REC_300_MODEL, Ip(nd300), User, Pass)));
				Assert.True(DeviceCtrl.IsSuccess(control.DownloadRecorderProperty(DeviceCtrl.REC_ND400_MODEL, Ip(nd400).IpAddr, nd400.HttpPort, nd400.FtpPort, User, Pass, folder)));
				Assert.True(DeviceCtrl.IsSuccess(control.StartDownloadRecorderProperty(new CallBackRec((ret, model, ip, prop) =>
				{
					// failures counts callbacks whose code is not a success. props is keyed by
					// model, so two recorders of one model would overwrite each other.
					failures += DeviceCtrl.IsSuccess(ret) ? 0 : 1;
					props[model] = prop;
					done.Signal();
				}))));
				Assert.True(done.Wait(60000));
				Assert.Equal(0, failures);
				Assert.Equal("Camera1", props[DeviceCtrl.REC_300_MODEL].RegistCamera[0].Title);
				Assert.StartsWith("ND4V", Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(folder, "ND400_127.0.20.4_v3.20.bin"))));

				// The same through the January 2008 callback (result, model, address); the HD300 (4),
				// whose settings the queued download does not read, is reported failed.
				SARecControl again = new SARecControl();
				Dictionary<int, int> results = new Dictionary<int, int>();
				CountdownEvent reported = new CountdownEvent(2);
				again.DownloadRecorderProperty(DeviceCtrl.REC_ND400_MODEL, Ip(nd400).IpAddr, nd400.HttpPort, nd400.FtpPort, User, Pass, folder);
				again.DownloadRecorderProperty(4, Ip(hd300).IpAddr, hd300.HttpPort, hd300.FtpPort, User, Pass, folder);
				Assert.True(DeviceCtrl.IsSuccess(again.StartDownloadRecorderProperty(new CallbackRecDownUpload((ret, model, ip) =>
				{
					results[model] = ret;
					reported.Signal();
				}))));
				Assert.True(reported.Wait(60000));
				Assert.True(DeviceCtrl.IsSuccess(results[DeviceCtrl.REC_ND400_MODEL]));
				// The failure for model 4 carries the DOWNLOAD_REST_SETTING class with the FAILED
				// detail.
				Assert.Equal(DeviceCtrl.MakeDllRetCode(DeviceCtrl.DllErrClass.DOWNLOAD_REST_SETTING, DllErrDetail.FAILED), results[4]);

				// Through the start: the download of one recorder, then (once its last timer tick,
				// which resets SARecControl's shared static upload flags, has passed) the upload of
				// one settings file to the HD300 (sent as it is), an ND300 with a wrong password and
				// one that takes it merged into its settings, whose network block stays, empty values
				// empty; each recorder counted once.
				PropRecorder changed = props[DeviceCtrl.REC_300_MODEL];
				changed.RegistCamera[0].Title = "Gate";
				// SetAll runs before AH.SetupInf is saved. The later check for <title>Gate</title>
				// in the uploaded XML depends on the edited title reaching the saved file.
				changed.SetAll();
				string file = Path.Combine(Path.GetTempPath(), "recup_" + Guid.NewGuid().ToString("N") + ".xml");
				changed.AH.SetupInf.Save(file);
				StringWriter output = new StringWriter();
				// Console output is captured so Program.Main's summary can be checked. The old
				// writer is restored in finally so later tests write to the real console.
				TextWriter oldOut = Console.Out;
				Console.SetOut(output);
				try
				{
					// rec-download takes a folder and then model, address:port, user and password.
					// It returns 0 when every recorder succeeds.
					Assert.Equal(0, Program.Main(new[] { "rec-download", folder, "400", "127.0.20.4:" + nd400.HttpPort, User, Pass }));
					Thread.Sleep(1500);
					// rec-upload takes the file and then groups of four (model, address:port,
					// user, password), one group per recorder. One recorder fails here, so it
					// returns 1.
					Assert.Equal(1, Program.Main(new[] { "rec-upload", file, "4", "127.0.20.12:" + hd300.HttpPort, User, Pass,
						"300", "127.0.20.3:" + nd300.HttpPort, User, "wrong", "300", "127.0.20.5:" + second.HttpPort, User, Pass }));
				}
				finally
				{
					Console.SetOut(oldOut);
				}
				Assert.Contains("result: 2 of 3 recorders done", output.ToString());
				// The second ND300's stored XML shows the merge: the title comes from the file,
				// its own address is kept, and an empty NTP server value stays empty.
				string xml = Text(second, RecUpDown.XmlSetupFileName);
				Assert.Contains("<title>Gate</title>", xml);
				Assert.Contains("<ipaddr>127.0.20.5</ipaddr>", xml);
				Assert.Contains("<ntpsvripaddr></ntpsvripaddr>", xml);
			}
			finally
			{
				nd300.Stop();
				nd400.Stop();
				second.Stop();
				hd300.Stop();
			}
		}

		[Fact]
		public void SendMergesSettingsUploadsAndSetsTheClock()
		{
			Device device = StartRecorder("ND300", "2.10", "127.0.20.6", 21);
			Device other = StartRecorder("ND300", "2.10", "127.0.20.13", 21);
			try
			{
				PropRecorder prop = null;
				new SARecControl().GetDefaultRecorderProperty(DeviceCtrl.REC_300_MODEL, User, Pass, ref prop);
				// UploadProperty takes no address, so the network fields of prop must point at the
				// target recorder's HTTP port and LAN addresses.
				prop.AH.SetText(PropRecorder.AccessHelper.NwBasePath + "httpport", device.HttpPort.ToString());
				prop.AH.SetText(PropRecorder.AccessHelper.NwBasePath + "lan0/ipaddr", "127.0.20.6");
				prop.AH.SetText(PropRecorder.AccessHelper.NwBasePath + "lan1/ipaddr", "127.0.20.6");
				prop.AdminUserAcct.UserName = User;
				prop.AdminUserAcct.Password = Pass;
				prop.TimeZone = 9;
				prop.SetClock = DateTime.Now;
				// CreateRecCtrl chooses the class from the model number and version string.
				RecCtrl recCtrl = RecCtrl.CreateRecCtrl(DeviceCtrl.REC_300_MODEL, "2.10");
				Assert.IsType<RecCtrlND300>(recCtrl);
				Assert.True(DeviceCtrl.IsSuccess(recCtrl.UploadProperty(prop, User, Pass)));
				// The timezone set on prop must appear in the setup XML stored on the recorder.
				Assert.Contains("<timezone>9</timezone>", Text(device, RecUpDown.XmlSetupFileName));

				// A recorder whose settings can't be read gets nothing, not the last one's settings.
				string before = Text(other, RecUpDown.XmlSetupFileName);
				// Retargets the same prop at the second recorder, which is then sent a wrong
				// password.
				prop.AH.SetText(PropRecorder.AccessHelper.NwBasePath + "httpport", other.HttpPort.ToString());
				prop.AH.SetText(PropRecorder.AccessHelper.NwBasePath + "lan0/ipaddr", "127.0.20.13");
				Assert.False(DeviceCtrl.IsSuccess(recCtrl.UploadProperty(prop, User, "wrong")));
				// The stored file is compared byte for byte as text with its state before the
				// failed upload.
				Assert.Equal(before, Text(other, RecUpDown.XmlSetupFileName));
			}
			finally
			{
				device.Stop();
				other.Stop();
			}
		}

		[Fact]
		public void ModelTablePicksClassesThatReadVersionsAndReboot()
		{
			Assert.IsType<RecCtrlND400v12x>(RecCtrl.CreateRecCtrl(DeviceCtrl.REC_ND400_MODEL, "1.25"));
			// A leading "V" in the version string is accepted: "V3.42" falls in the v3.4x class.
			Assert.IsType<RecCtrlND400v34x>(RecCtrl.CreateRecCtrl(DeviceCtrl.REC_ND400_MODEL, "V3.42"));
			Assert.IsType<RecCtrlHD309A>(RecCtrl.CreateRecCtrl(9, "2.00"));
			Assert.IsType<RecCtrlHD700v22x>(RecCtrl.CreateRecCtrl(RecCtrl.REC_HD700_MODEL, "2.21"));
			Device nd400 = StartRecorder("ND400", "4.10", "127.0.20.7");
			Device nd300 = StartRecorder("ND300", "2.10", "127.0.20.8");
			try
			{
				RecCtrl recCtrl = RecCtrl.CreateRecCtrl(DeviceCtrl.REC_ND400_MODEL, nd400.Version);
				string version = null;
				string hardVersion = null;
				Assert.True(DeviceCtrl.IsSuccess(recCtrl.GetCurrentFirmwareSystemVersion(nd400.Address, nd400.HttpPort, User, Pass, ref version, ref hardVersion)));
				Assert.Equal("4.10", version);
				Assert.Equal("01", hardVersion);
				string[] units = null;
				RecCtrl nd300Ctrl = RecCtrl.CreateRecCtrl(DeviceCtrl.REC_300_MODEL, nd300.Version);
				Assert.True(DeviceCtrl.IsSuccess(nd300Ctrl.GetCurrentFirmwareExtendVersion(nd300.Address, nd300.HttpPort, User, Pass, ref units)));
				Assert.Equal(new[] { "1.00", "-", "2.10" }, units);

				Assert.True(DeviceCtrl.IsSuccess(recCtrl.Reboot(nd400.Address, nd400.HttpPort, User, Pass)));
				Assert.True(DeviceCtrl.IsSuccess(nd300Ctrl.Reboot(nd300.Address, nd300.HttpPort, User, Pass)));
				// Polls up to 50 × 100 ms = 5 s until both devices report a reboot, then expects
				// exactly one each.
				for (int i = 0; i < 50 && (0 == nd400.RebootCount || 0 == nd300.RebootCount); i++)
				{
					Thread.Sleep(100);
				}
				Assert.Equal(1, nd400.RebootCount);
				Assert.Equal(1, nd300.RebootCount);
			}
			finally
			{
				nd400.Stop();
				nd300.Stop();
			}
		}

		/// <summary>
		/// The ND400 v4.1x class with the fixed 5-minute restart wait replaced by polling getinfo.
		/// </summary>
		private class QuickND400 : RecCtrlND400v41x
		{
			protected override int WaitForReboot()
			{
				// Calls the base overload with the address, HTTP port and admin credentials held
				// by the base class, plus 30000 and 500.
				return WaitForReboot(m_IPAddress, m_nHttpPortNo, m_strAdminUserName, m_strAdminPassword, 30000, 500);
			}
		}

		[Fact]
		public void FirmwareUpdateSendsTheFileAndTheRecorderRestartsWithIt()
		{
			Device device = StartRecorder("ND400", "4.10", "127.0.20.9");
			string file = Path.Combine(Path.GetTempPath(), "nd400_4.20.img");
			// 1000 zero bytes. After the update the device reports 4.20, the version in the file
			// name.
			File.WriteAllBytes(file, new byte[1000]);
			try
			{
				DeviceCtrl.StGetInfo before = null;
				// before receives the recorder's info from before the update, so it still shows
				// 4.10.
				Assert.True(DeviceCtrl.IsSuccess(new QuickND400().UpdateFirmware(device.Address, device.HttpPort, User, Pass, file, null, null, ref before)));
				Assert.Equal("4.10", before.ver);
				Assert.Equal("4.20", device.Version);
				DeviceCtrl.StGetInfo dummy = null;
				// An unknown model number is rejected with GET_VERSION and INVALID_PARAMETERS.
				Assert.Equal(DeviceCtrl.MakeDllRetCode(DeviceCtrl.DllErrClass.GET_VERSION, DllErrDetail.INVALID_PARAMETERS),
					new SARecControl().UpdateFirmware(12345, device.Address, device.HttpPort, User, Pass, file, null, null, ref dummy));
			}
			finally
			{
				device.Stop();
			}
		}

		[Fact]
		public void SaveAndRestoreMergeTheNd400SetupFile()
		{
			Device device = StartRecorder("ND400", "3.20", "127.0.20.10");
			string folder = Path.Combine(Path.GetTempPath(), "recsave_" + Guid.NewGuid().ToString("N"));
			try
			{
				RecCtrl recCtrl = RecCtrl.CreateRecCtrl(DeviceCtrl.REC_ND400_MODEL, device.Version);
				string fileName = null;
				DeviceCtrl.StGetInfo getInfo = null;
				Assert.True(DeviceCtrl.IsSuccess(recCtrl.DownloadProperty(device.Address, device.HttpPort, device.FtpPort, User, Pass, folder, ref fileName, ref getInfo)));
				string saved = Path.Combine(folder, fileName);
				Encoding latin1 = Encoding.GetEncoding(28591);
				string text = latin1.GetString(File.ReadAllBytes(saved));
				// Renames both the 00 and 02 record prefixes in the downloaded file, so the stored
				// result shows which records the upload took from the file.
				File.WriteAllBytes(saved, latin1.GetBytes(text.Replace("ND400:00;", "XX400:00;").Replace("ND400:02;", "XX400:02;")));
				Assert.True(DeviceCtrl.IsSuccess(recCtrl.UploadProperty(device.Address, device.HttpPort, device.FtpPort, User, Pass, saved, ref getInfo)));
				string stored = Text(device, "/mnt/setup/setup.bin");
				Assert.Contains("XX400:02;", stored);   // mask bit 2 set: taken from the file
				Assert.Contains("ND400:00;", stored);   // mask bit 0 clear: kept from the recorder
			}
			finally
			{
				device.Stop();
			}
		}

		[Fact]
		public void LogCollectsTelnetFtpAndHttpLogs()
		{
			Device device = StartRecorder("ND400", "4.10", "127.0.20.11");
			string folder = Path.Combine(Path.GetTempPath(), "reclog_" + Guid.NewGuid().ToString("N"));
			try
			{
				RecCtrl recCtrl = RecCtrl.CreateRecCtrl(DeviceCtrl.REC_ND400_MODEL, device.Version);
				DeviceCtrl.StGetInfo getInfo = null;
				// GetInfo fills getInfo for DownloadLog; its own return code is not checked.
				DeviceCtrl.GetInfo(SystemAdmin.eSaDeviceKinds.eREC, device.Address, device.HttpPort, User, Pass, ref getInfo);
				Assert.True(DeviceCtrl.IsSuccess(recCtrl.DownloadLog(device.Address, device.HttpPort, device.FtpPort, device.TelnetPort, User, Pass, folder, ref getInfo)));
				// The log folder is named model_address_vversion, like the saved settings file.
				string logFolder = Path.Combine(folder, "ND400_127.0.20.11_v4.10");
				// Checks one artifact of each kind: Command.txt holding dmesg output, config.txt
				// under mntSetup, and recordedtime.html.
				Assert.Contains("dmesg", File.ReadAllText(Path.Combine(logFolder, "Command.txt")));
				Assert.True(File.Exists(Path.Combine(logFolder, "mntSetup", "config.txt")));
				Assert.True(File.Exists(Path.Combine(logFolder, "recordedtime.html")));
			}
			finally
			{
				device.Stop();
			}
		}
	}
}
