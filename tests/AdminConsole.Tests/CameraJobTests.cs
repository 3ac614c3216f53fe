/*
 * Drives SACamControl's single-camera requests and its queued download and upload jobs against
 * Device instances listening on loopback addresses, then checks return codes, parsed info and the
 * files or settings left behind. A queued job takes two steps: DownloadCameraProperty or
 * UploadCameraProperty only adds a camera to the control's queue, and the matching Start call runs
 * the queue. The Start call reports each camera through a CallbackCamDownUpload, and RunQueue
 * collects those reports. Every Device is stopped in a finally block so its ports are released
 * even when an assert fails.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.CameraControl;
using Lorvolin.Bus.AdminConsole.DeviceStub;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
	/// <summary>
	/// The camera jobs of SACamControl against in-process stand-in cameras on 127.0.21.x. The
	/// legacy engine's FTP port is fixed at 21 and its HTTP steps use the given port, so the
	/// engine's cameras bind 80 and 21 (the tests run as root).
	/// </summary>
	public class CameraJobTests
	{
		/// <summary>
		/// Every Device is created with these credentials; tests pass a different password to get
		/// the refusal codes.
		/// </summary>
		private const string User = "admin";
		private const string Pass = "secret";

		/// <summary>
		/// Starts a camera Device with a one-second reboot and its own temporary folder. With port
		/// 0 the tests read the port to use back from HttpPort.
		/// </summary>
		private static Device StartCamera(string model, string address, int httpPort = 0, int ftpPort = 0)
		{
			Device device = new Device(DeviceKind.Camera, model, "1.25", "02-00-00-01-02-03", User, Pass, address, httpPort, ftpPort, 0);
			device.RebootSeconds = 1;
			device.Folder = Path.Combine(Path.GetTempPath(), "camtest_" + Guid.NewGuid().ToString("N"));
			device.Start();
			return device;
		}

		/// <summary>
		/// Builds the InfoIpAddr that SACamControl expects from the Device's address bytes and HTTP
		/// port.
		/// </summary>
		private static InfoIpAddr Ip(Device device)
		{
			return new InfoIpAddr(ConvertIp.ToInt(device.Address.GetAddressBytes()), device.HttpPort);
		}

		[Fact]
		public void DefaultInfoHttpSerialSdStatusSnapshotAndNetwork()
		{
			PropCamera prop = null;
			// GetDefaultCameraProperty is called before any Device exists and returns a PropCamera
			// for model number 10.
			Assert.True(DeviceCtrl.IsSuccess(new SACamControl().GetDefaultCameraProperty(10, User, Pass, ref prop)));
			Assert.Equal(10, prop.ModelNo);

			Device device = StartCamera("NP502", "127.0.21.1");
			try
			{
				SACamControl control = new SACamControl();
				CamInfo info = null;
				Assert.True(DeviceCtrl.IsSuccess(control.GetInfo(0, Ip(device), User, Pass, ref info)));
				Assert.Equal("NP502", info.Model);
				Assert.Equal("1.25", info.Version);
				// A wrong password makes GetInfo return the code built from 6013 and 401 instead
				// of success.
				Assert.Equal(DeviceCtrl.MakeDllRetCode(6013, 401), control.GetInfo(0, Ip(device), User, "wrong", ref info));

				string page = null;
				int ret = 0;
				Assert.True(control.GetHttpResponse(Ip(device), User, Pass, "/cgi-bin/setdata", ref page, ref ret));
				Assert.Contains("MODEL,\"NP502\"", page);

				string serial = null;
				Assert.True(DeviceCtrl.IsSuccess(control.GetSerialNo(10, Ip(device), User, Pass, ref serial)));
				Assert.False(string.IsNullOrEmpty(serial));

				int state = 0;
				Assert.True(DeviceCtrl.IsSuccess(control.GetSdStatus(10, Ip(device), User, Pass, ref state)));
				// This Device reports SD state 3, and its snapshot at capture size kind 1 is 640
				// pixels wide.
				Assert.Equal(3, state);

				Bitmap image = null;
				Assert.True(DeviceCtrl.IsSuccess(control.GetSnapshotCameraImage(Ip(device), User, Pass, 10, (SystemAdmin.eSaImageCaptureSizeKinds)1, ref image)));
				Assert.Equal(640, image.Width);

				CamNetworkInfo network = new CamNetworkInfo();
				// This DownloadNetworkInfo overload takes the address and port separately and
				// returns the plain success code. This camera reports FTP as off.
				ret = network.DownloadNetworkInfo(Ip(device).IpAddr, device.HttpPort, User, Pass);
				Assert.Equal(DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLLRET_TYPE.DLLRET_TYPE_ORIGINAL, DeviceCtrl.RET.RET_PROCESS_SUCCEEDED), ret);
				Assert.False(network.CanAccessFtp);
			}
			finally
			{
				device.Stop();
			}
		}

		/// <summary>
		/// Starts the queued job and waits for one callback per camera; the codes by the last
		/// byte of the camera's address.
		/// </summary>
		private static Dictionary<int, int> RunQueue(int nCameras, Func<CallbackCamDownUpload, int> start)
		{
			// results and nDone are shared with the callback, which may run on other threads. Both
			// are therefore changed only under the lock, and whichever callback completes the
			// count sets the event.
			Dictionary<int, int> results = new Dictionary<int, int>();
			int nDone = 0;
			using (ManualResetEvent allDone = new ManualResetEvent(false))
			{
				Assert.True(DeviceCtrl.IsSuccess(start(delegate(int nRet, int nModelNo, InfoIpAddr ipAddr)
				{
					lock (results)
					{
						results[(ipAddr.IpAddr >> 24) & 0xFF] = nRet;
						if (++nDone == nCameras)
						{
							allDone.Set();
						}
					}
				})));
				// Waits up to five minutes, so a callback that never arrives fails the test
				// instead of hanging it.
				Assert.True(allDone.WaitOne(5 * 60 * 1000));
			}
			return results;
		}

		[Fact]
		public void EngineDownloadsThreeCamerasUploadsAndReportsAWrongPassword()
		{
			// These three Devices bind 80 and 21 on distinct addresses, which lets them share
			// those port numbers.
			Device camera2 = StartCamera("NP1000", "127.0.21.2", 80, 21);
			Device camera3 = StartCamera("NP502", "127.0.21.3", 80, 21);
			Device camera5 = StartCamera("NT304", "127.0.21.5", 80, 21);
			string folder = Path.Combine(Path.GetTempPath(), "camdl_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				// Download of three cameras at once: NP1000, the NP502 family by its download model number (NP504J), NT304.
				using (SACamControl control = new SACamControl())
				{
					// The NP502 Device is queued under NP_504J, yet its file is named after the
					// model the camera reports, as the asserts below show.
					Assert.True(DeviceCtrl.IsSuccess(control.DownloadCameraProperty(DeviceCtrl.NP_1000, Ip(camera2), User, Pass, folder)));
					Assert.True(DeviceCtrl.IsSuccess(control.DownloadCameraProperty(DeviceCtrl.NP_504J, Ip(camera3), User, Pass, folder)));
					Assert.True(DeviceCtrl.IsSuccess(control.DownloadCameraProperty(DeviceCtrl.NT_304, Ip(camera5), User, Pass, folder)));
					Dictionary<int, int> results = RunQueue(3, control.StartDownloadCameraProperty);
					Assert.True(DeviceCtrl.IsSuccess(results[2]));
					Assert.True(DeviceCtrl.IsSuccess(results[3]));
					Assert.True(DeviceCtrl.IsSuccess(results[5]));
				}
				// Files are named model_address_vversion. NT304 gets a folder holding system.cfg
				// instead of a single csv.
				Assert.Contains("TITLE,\"NP1000\"", File.ReadAllText(Path.Combine(folder, "NP1000_127.0.21.2_v1.25.csv")));
				Assert.Contains("MODEL,\"NP502\"", File.ReadAllText(Path.Combine(folder, "NP502_127.0.21.3_v1.25.csv")));
				Assert.Contains("TITLE,\"NT304\"", File.ReadAllText(Path.Combine(folder, "NT304_127.0.21.5_v1.25", "system.cfg")));

				// Upload of a setting file to one camera, and to one with a wrong password.
				string setting = Path.Combine(folder, "up.csv");
				File.WriteAllText(setting, "TITLE,\"Gate 3\"\r\n");
				using (SACamControl control = new SACamControl())
				{
					// Camera 3 has FTP on and line speed 3, which the upload keeps.
					string page = null;
					int status = 0;
					// The return values are ignored here; the SetdataText asserts at the end show
					// that both requests took effect.
					control.GetHttpResponse(Ip(camera3), User, Pass, "/cgi-bin/set_server?ftpserver=1", ref page, ref status);
					control.GetHttpResponse(Ip(camera3), User, Pass, "/cgi-bin/network?speed=3", ref page, ref status);
					Assert.True(DeviceCtrl.IsSuccess(control.UploadCameraProperty(10, Ip(camera3).IpAddr, 80, 21, User, Pass, setting)));
					// Queuing with a wrong password still succeeds. The refusal arrives only in
					// the callback, as the code built from 7002 and 401.
					Assert.True(DeviceCtrl.IsSuccess(control.UploadCameraProperty(10, Ip(camera2).IpAddr, 80, 21, User, "wrong", setting)));
					Dictionary<int, int> results = RunQueue(2, delegate(CallbackCamDownUpload callback) { return control.StartUploadCameraProperty(callback); });
					Assert.True(DeviceCtrl.IsSuccess(results[3]));
					Assert.Equal(DeviceCtrl.MakeDllRetCode(7002, 401), results[2]);
				}
				Assert.Contains("TITLE,\"Gate 3\"", camera3.SetdataText());
				Assert.Contains("FTPS,\"1\"", camera3.SetdataText());
				Assert.Contains("\nSPEED,\"3\"", camera3.SetdataText());
				// Camera 2 keeps its own title because its upload was refused.
				Assert.Contains("TITLE,\"NP1000\"", camera2.SetdataText());
			}
			finally
			{
				camera2.Stop();
				camera3.Stop();
				camera5.Stop();
			}
		}

		[Fact]
		public void UploadQueueRefusesACameraPastItsLastSlot()
		{
			using (SACamControl control = new SACamControl())
			{
				// The first 256 uploads queued for one address are all accepted. The 257th returns
				// the code built from 5006 and 5014, so the queue holds at most 256 entries.
				for (int i = 0; i < 256; i++)
				{
					Assert.True(DeviceCtrl.IsSuccess(control.UploadCameraProperty(10, 0x0100007F, 80, 21, User, Pass, "setup.csv")));
				}
				Assert.Equal(DeviceCtrl.MakeDllRetCode(5006, 5014), control.UploadCameraProperty(10, 0x0100007F, 80, 21, User, Pass, "setup.csv"));
			}
		}

		[Fact]
		public void CommonCgisOfAnEncoderAreSentPerAddress()
		{
			Device device = StartCamera("NT304", "127.0.21.4");
			try
			{
				SADeviceProperty prop = null;
				// Builds a model 16 property whose IpData points at the Device. Clearing IpData's
				// upload flag keeps the address itself out of the settings that are sent.
				SADeviceProperty.CreateInstance((int)SystemAdmin.eSaDeviceKinds.CAMERA, 16, SADeviceProperty.FindVersion.SECONDGENERATION, "1.25", ref prop);
				prop.SetValue((int)DeviceCtrl.iDevCtrl.CamIndex.IpData, Ip(device));
				prop.UploadTargetFlag[(int)DeviceCtrl.iDevCtrl.CamIndex.IpData] = false;
				prop.SetValue((int)DeviceCtrl.CamUploadType.CamProp_JpegQuality, 3);
				using (CamCtrlNT304 camCtrl = new CamCtrlNT304())
				{
					camCtrl.UploadProperty(prop, User, Pass);
				}
				int nCalls = 0;
				int result = 0;
				// A new SACamControl reports exactly one callback for the one address the earlier
				// upload touched, so the common CGIs are held in state shared outside either
				// instance. The callback has run by the time the call returns, which the asserts
				// right after it rely on.
				new SACamControl().UploadPropertiesCommon(delegate(int nRet, int nModelNo, InfoIpAddr ipAddr)
				{
					nCalls++;
					result = nRet;
				});
				Assert.Equal(1, nCalls);
				Assert.True(DeviceCtrl.IsSuccess(result));
			}
			finally
			{
				device.Stop();
			}
		}
	}
}
