/*
 * Drives the console's command-line entry point against a simulated camera and checks the result
 * on the camera itself. Each test starts the camera on loopback with any free ports, runs
 * Program.Main with captured console output, then reads the camera's pages over HTTP. One test
 * also covers BOOTP detection and address upload. Every test stops the camera in finally, so the
 * address can be reused by the next test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.DeviceStub;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
	public class CameraBBTests
	{
		private const string Address = "127.0.0.9";

		private static Device StartCamera()
		{
			// With ports of 0, the stub picks free ports, so callers must read HttpPort after
			// Start. One reboot second keeps waits after a reboot short.
			var device = new Device(DeviceKind.Camera, "HCM381", "1.00", "02-00-00-0B-B0-01", "admin", "secret", Address, 0, 0, 0);
			device.RebootSeconds = 1;
			device.Start();
			return device;
		}

		/// <summary>
		/// Redirects Console.Out into the writer and returns Main's exit code. The old writer is
		/// restored even if Main throws, so later tests still write to the real console.
		/// </summary>
		private static int Run(StringWriter output, params string[] args)
		{
			TextWriter oldOut = Console.Out;
			Console.SetOut(output);
			try
			{
				return Program.Main(args);
			}
			finally
			{
				Console.SetOut(oldOut);
			}
		}

		[Fact]
		public void CamBBAdminRegistersTheAdministratorAndSetsTheNetworkMode()
		{
			Device camera = StartCamera();
			try
			{
				string device = Address + ":" + camera.HttpPort;
				var output = new StringWriter();
				// The password contains '&' to check that it reaches the camera whole. The
				// authenticated read below only succeeds if it does.
				Assert.Equal(0, Run(output, "cam-bb-admin", device, "bbadmin", "bb&pass", "158"));
				Assert.Contains("administrator to register: yes", output.ToString());
				Assert.Contains("administrator registered: yes", output.ToString());
				// Without credentials, the same read is refused with 401.
				Assert.Equal(401, new ProtocolHttp(IPAddress.Parse(Address), camera.HttpPort).HttpGet("/Get?Func=Network&Kind=1").StatusCode);
				var http = new ProtocolHttp(IPAddress.Parse(Address), camera.HttpPort, "bbadmin", "bb&pass");
				Assert.Contains("Mode:2\r\nIP:127.0.0.9\r\nNetmask:255.255.255.0", http.HttpGet("/Get?Func=Network&Kind=1").ResponseString);
				// A wrong password makes the command exit with 1 instead of 0.
				Assert.Equal(1, Run(new StringWriter(), "cam-bb-admin", device, "bbadmin", "wrong", "158"));
			}
			finally
			{
				camera.Stop();
			}
		}

		[Fact]
		public void CamSendSendsTheFamilysCgiSequence()
		{
			Device camera = StartCamera();
			try
			{
				string device = Address + ":" + camera.HttpPort;
				// The administrator is registered first, so that cam-send can log in with these
				// credentials.
				Assert.Equal(0, Run(new StringWriter(), "cam-bb-admin", device, "bbadmin", "bbpass", "158"));
				Assert.Equal(0, Run(new StringWriter(), "cam-send", device, "bbadmin", "bbpass", "158", "1.00", "1=Gate", "12=1"));
				var http = new ProtocolHttp(IPAddress.Parse(Address), camera.HttpPort, "bbadmin", "bbpass");
				Assert.Contains("Data:Gate", http.HttpGet("/Get?Func=CameraName&Kind=1").ResponseString);
				Assert.Contains("Data:32", http.HttpGet("/Get?Func=TimeStamp&Kind=1").ResponseString);
				Assert.Contains("TopSingleRefreshInterval:65535", http.HttpGet("/Get?Func=CgiTopViewImage&Kind=1").ResponseString);
			}
			finally
			{
				camera.Stop();
			}
		}

		[Fact]
		public void FactoryDefaultIsDetectedOverBootpAndTheAddressGivenBack()
		{
			Device camera = StartCamera();
			var detected = new List<DetectedDeviceInfoCamera>();
			// The callback can run on another thread, so both the callback and the polling loop
			// lock the list.
			ProtocolBootP.DelegateCallbackRealtimeDetectDevice callback = (kind, info) =>
			{
				lock (detected)
				{
					detected.Add((DetectedDeviceInfoCamera)info);
				}
			};
			try
			{
				Assert.True(DeviceCtrl.IsSuccess(DeviceCtrl.StartDetectDevices(0, DeviceCtrl.DetectDeviceType.Camera, callback)));
				Assert.True(DeviceCtrl.IsRealtimeDeviceDetecting);
				var http = new ProtocolHttp(IPAddress.Parse(Address), camera.HttpPort);
				// The factory reset is sent without credentials and still succeeds.
				Assert.Contains("Return: 0", http.HttpGet("/Set?Func=FactoryDef&Kind=1&Data=OK").ResponseString);
				DetectedDeviceInfoCamera info = null;
				// Polls for up to 100 × 100 ms = 10 s. BitConverter.ToString writes the MAC as
				// upper-case hex with dashes, which matches the text used to start the camera.
				for (int i = 0; i < 100 && null == info; i++)
				{
					Thread.Sleep(100);
					lock (detected)
					{
						info = detected.Find(d => "02-00-00-0B-B0-01" == BitConverter.ToString(d.MacAddr));
					}
				}
				Assert.NotNull(info);
				Assert.Equal("HCM381", info.ModelName);
				Assert.Equal((int)DetectedDeviceInfoCamera.eOperationCode.NotifyMonopolyFactoryResult, info.OperationCode);
				// Checks only that the top bit of the 16-bit Condition is set.
				Assert.True((ushort)info.Condition >= 0x8000);

				// The detected record is reused: a fixed address with DHCP off is written into it
				// and sent back to the camera.
				info.IpAddr = AcCommon.ConvertIp.ToInt("127.0.0.9");
				info.EnableDhcp = false;
				Assert.True(DeviceCtrl.IsSuccess(DeviceCtrl.UploadIPAddress2(0, 0, info)));
				string network = null;
				// Polls for up to 50 × 100 ms = 5 s, because the new network mode may not show
				// until some time after the upload returns.
				for (int i = 0; i < 50 && (null == network || !network.Contains("Mode:2")); i++)
				{
					Thread.Sleep(100);
					network = http.HttpGet("/Get?Func=Network&Kind=1").ResponseString;
				}
				Assert.Contains("Mode:2\r\nIP:127.0.0.9", network);
			}
			finally
			{
				// The callback is removed before stopping, so detection events do not reach this
				// test's list after it ends.
				DeviceCtrl.RemoveCallbackRealtimeDetectDevice(callback);
				camera.Stop();
			}
		}
	}
}
