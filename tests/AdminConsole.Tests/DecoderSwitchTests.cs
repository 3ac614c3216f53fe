/*
 * Covers the decoder and network switch controllers that Program creates by model name. The tests
 * run a firmware update on both decoder classes chosen by version, read a switch's MAC address
 * table over Telnet, and check the rules of the text parser behind that table. UpdateDecoder runs
 * one decoder update from start to finish and returns the version the Device reports afterwards.
 * The Parser subclass exposes the protected parser so it can be fed text directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl.MNOSwitch;
using Lorvolin.Bus.AdminConsole.DeviceStub;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
	public class DecoderSwitchTests
	{
		private const string User = "admin";
		private const string Pass = "secret";

		/// <summary>
		/// dec-firmware as the start runs it: getinfo, class by version, update, new version.
		/// </summary>
		private static string UpdateDecoder(string version, string firmwareName, Type expectedClass)
		{
			// Each call starts its own decoder Device, so the two updates can run at the same time
			// without sharing ports.
			var device = new Device(DeviceKind.Decoder, "GXD400", version, "02-00-00-DD-EE-FF", User, Pass, "127.0.0.1", 0, 0, 0);
			device.RebootSeconds = 1;
			device.Start();
			// The random prefix keeps parallel runs apart, and the name ends with the firmware
			// name, whose version is the one the test expects back.
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "_" + firmwareName);
			try
			{
				File.WriteAllText(file, "firmware image");
				DeviceCtrl.StGetInfo info = null;
				// GetInfo is called with the eREC kind, and the ver it returns chooses the decoder
				// class.
				Assert.True(DeviceCtrl.IsSuccess(DeviceCtrl.GetInfo(SystemAdmin.eSaDeviceKinds.eREC, IPAddress.Loopback, device.HttpPort, User, Pass, ref info)));
				DecoderControl decoder = Program.CreateDecoderCtrl("GXD400", info.ver);
				Assert.IsType(expectedClass, decoder);
				int ret = decoder.UpdateFirmware(IPAddress.Loopback, device.HttpPort, User, Pass, info.ver, file);
				// On failure, the message names the class and the error class and detail split out
				// of the return code.
				Assert.True(DeviceCtrl.IsSuccess(ret), string.Format("{0}: {1}/{2}", expectedClass.Name, DeviceCtrl.GetDllErrClass(ret), DeviceCtrl.GetDllErrDetail(ret)));
				return device.Version;
			}
			finally
			{
				device.Stop();
				File.Delete(file);
			}
		}

		[Fact]
		public async Task DecoderFirmwareUpdateOfBothClasses()
		{
			// An unknown decoder model gives null.
			Assert.Null(Program.CreateDecoderCtrl("GXE100", "1.00"));
			// v1.0x sends the plain password; the latest class the password XOR the page's KEY,
			// which the stand-in checks against its own key. Both wait for the restart (30 s steps).
			Task<string> v10x = Task.Run(() => UpdateDecoder("1.00", "gxd400_1.05.bin", typeof(DecoderCtrlGXD400v10x)));
			Task<string> latest = Task.Run(() => UpdateDecoder("2.00", "gxd400_2.10.bin", typeof(DecoderCtrlGXD400Latest)));
			Assert.Equal(new[] { "1.05", "2.10" }, await Task.WhenAll(v10x, latest));
		}

		[Fact]
		public void SwitchMacTableOverTelnet()
		{
			// The lower-case name still selects its class, and an unknown name gives null.
			Assert.IsType<MNOCtrlM16eGPWR_PLUS>(Program.CreateSwitchCtrl("m16egpwr_plus"));
			Assert.Null(Program.CreateSwitchCtrl("M99"));
			var device = new Device(DeviceKind.Switch, "M24PWR", "1.00", "02-00-00-AA-BB-CC", User, Pass, "127.0.0.1", 0, 0, 0);
			device.Start();
			try
			{
				MNOControl mno = Program.CreateSwitchCtrl("M24PWR");
				var macList = new List<MacAddressInformation>();
				Assert.True(DeviceCtrl.IsSuccess(mno.GetMacAddressTable(IPAddress.Loopback, device.TelnetPort, User, Pass, ref macList)));
				// Port numbers are text, so they are sorted as integers before the comparison.
				// Port 0 carries the Device's own MAC, written in lower case with colons.
				Assert.Equal(new[] { "0", "1", "3", "5", "7" }, macList.Select(m => m.PortNo).OrderBy(p => int.Parse(p)));
				Assert.Equal("02:00:00:aa:bb:cc", macList.Single(m => "0" == m.PortNo).MacAddress);

				var untouched = new List<MacAddressInformation>();
				// A refused login returns failure and adds nothing to the list.
				Assert.False(DeviceCtrl.IsSuccess(mno.GetMacAddressTable(IPAddress.Loopback, device.TelnetPort, User, "wrong", ref untouched)));
				Assert.Empty(untouched);
			}
			finally
			{
				device.Stop();
			}
		}

		/// <summary>
		/// Runs the switch parser on a text.
		/// </summary>
		private class Parser : MNOCtrlM24PWR
		{
			public int Run(string text, ref List<MacAddressInformation> macList)
			{
				// Passes the text and list straight through to the protected parser.
				return AnalyzeShowMacAddressString(text, ref macList);
			}
		}

		[Fact]
		public void MacTableRules()
		{
			var parser = new Parser();
			var macList = new List<MacAddressInformation> { new MacAddressInformation("1", "kept") };
			// Empty text returns the code built from 9000 and 5001 and leaves the list as it was.
			Assert.Equal(DeviceCtrl.MakeDllRetCode(9000, 5001), parser.Run(string.Empty, ref macList));
			Assert.Equal("kept", macList.Single().MacAddress);

			string text = "MAC Address  Port  Type\r\n" +
			              "00:11:22:33:44:55   cpu   static\r\n" +
			              "00:11:22:33:44:66   Gi1/0/2   dynamic\r\n" +
			              "00:11:22:33:44:77   07   dynamic\r\n" +
			              "00:11:22:33:44:88   10000   dynamic\r\n";
			// A successful parse replaces the list, so the kept entry is gone. The cpu row becomes
			// port 0 and 07 becomes 7, while the Gi1/0/2 and 10000 rows are dropped.
			Assert.True(DeviceCtrl.IsSuccess(parser.Run(text, ref macList)));
			Assert.Equal(new[] { "0 00:11:22:33:44:55", "7 00:11:22:33:44:77" }, macList.Select(m => m.PortNo + " " + m.MacAddress));
		}
	}
}
