using System;
using System.Collections.Generic;
using System.Net;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl.MNOSwitch;

namespace Lorvolin.Bus.AdminConsole
{
	/// <summary>
	/// The decoder and switch jobs of the start: dec-firmware and sw-mac.
	/// </summary>
	public static partial class Program
	{
		/// <summary>
		/// The switch classes by model name (they have no model number).
		/// </summary>
		private static readonly Dictionary<string, Func<MNOControl>> s_SwitchModels =
			new Dictionary<string, Func<MNOControl>>(StringComparer.OrdinalIgnoreCase)
		{
			{ "M24PWR", () => new MNOCtrlM24PWR() },
			{ "M12PWR", () => new MNOCtrlM12PWR() },
			{ "M16PWR", () => new MNOCtrlM16PWR() },
			{ "M24HiPWR", () => new MNOCtrlM24HiPWR() },
			{ "M8ePWR", () => new MNOCtrlM8ePWR() },
			{ "M5ePWR", () => new MNOCtrlM5ePWR() },
			{ "M24eG", () => new MNOCtrlM24eG() },
			{ "M5eGPWR_PLUS", () => new MNOCtrlM5eGPWR_PLUS() },
			{ "M16eG", () => new MNOCtrlM16eG() },
			{ "M24DCPWR", () => new MNOCtrlM24DCPWR() },
			{ "M8esPWR", () => new MNOCtrlM8esPWR() },
			{ "M24GPWR_PLUS", () => new MNOCtrlM24GPWR_PLUS() },
			{ "M24sG", () => new MNOCtrlM24sG() },
			{ "M8eG", () => new MNOCtrlM8eG() },
			{ "M8eGPWR_PLUS", () => new MNOCtrlM8eGPWR_PLUS() },
			{ "M12eGPWR_PLUS", () => new MNOCtrlM12eGPWR_PLUS() },
			{ "M48eG", () => new MNOCtrlM48eG() },
			{ "M16eGPWR_PLUS", () => new MNOCtrlM16eGPWR_PLUS() },
		};

		/// <summary>
		/// Registers the decoder and switch commands.
		/// </summary>
		private static void RegisterDeviceCommands()
		{
			Add("dec-firmware", "<IP[:port]> <user> <password> <model> <firmwareFile>", RunDecoderFirmware);
			Add("sw-mac", "<IP> <user> <password> <modelName> [telnetPort]", RunSwitchMac);
		}

		/// <summary>
		/// The decoder class of a model and firmware version: GXD400 v1.0x has its own class,
		/// later versions the latest one; null for another model.
		/// </summary>
		public static DecoderControl CreateDecoderCtrl(string model, string version)
		{
			if (0 != string.Compare(model.Replace("-", string.Empty), "GXD400", StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}
			if (version.TrimStart('v', 'V').StartsWith("1.0"))
			{
				return new DecoderCtrlGXD400v10x();
			}
			return new DecoderCtrlGXD400Latest();
		}

		/// <summary>
		/// The switch class of a model name; null for an unknown name.
		/// </summary>
		public static MNOControl CreateSwitchCtrl(string modelName)
		{
			Func<MNOControl> create;
			return s_SwitchModels.TryGetValue(modelName, out create) ? create() : null;
		}

		/// <summary>
		/// dec-firmware: reads the current version, picks the class, sends the firmware, waits for
		/// the restart and prints the new version.
		/// </summary>
		private static int RunDecoderFirmware(string[] args)
		{
			int httpPort;
			IPAddress ipAddr = ParseDevice(args[0], out httpPort);
			string user = args[1];
			string password = args[2];
			string model = args[3];
			string firmwareFile = args[4];

			DeviceCtrl.StGetInfo info = null;
			int ret = DeviceCtrl.GetInfo(SystemAdmin.eSaDeviceKinds.eREC, ipAddr, httpPort, user, password, ref info);
			if (!DeviceCtrl.IsSuccess(ret))
			{
				Console.WriteLine("getinfo failed");
				return PrintResult(ret);
			}
			DecoderControl decoder = CreateDecoderCtrl(model, info.ver);
			if (null == decoder)
			{
				Console.Error.WriteLine("unknown decoder model: " + model);
				return 2;
			}
			Console.WriteLine("model: {0}  version: {1}  class: {2}", info.name, info.ver, decoder.GetType().Name);

			using (decoder)
			{
				ret = decoder.UpdateFirmware(ipAddr, httpPort, user, password, info.ver, firmwareFile);
			}
			int exitCode = PrintResult(ret);
			if (0 != exitCode)
			{
				return exitCode;
			}
			DeviceCtrl.StGetInfo newInfo = null;
			ret = DeviceCtrl.GetInfo(decoder.DeviceType, ipAddr, httpPort, user, password, ref newInfo);
			if (!DeviceCtrl.IsSuccess(ret))
			{
				Console.WriteLine("getinfo after the update failed");
				return PrintResult(ret);
			}
			Console.WriteLine("new version: {0}", newInfo.ver);
			return 0;
		}

		/// <summary>
		/// sw-mac: reads the switch's MAC address table over telnet and prints it by port.
		/// </summary>
		private static int RunSwitchMac(string[] args)
		{
			IPAddress ipAddr = IPAddress.Parse(args[0]);
			string user = args[1];
			string password = args[2];
			MNOControl mno = CreateSwitchCtrl(args[3]);
			int telnetPort = (5 <= args.Length) ? int.Parse(args[4]) : 23;
			if (null == mno)
			{
				Console.Error.WriteLine("unknown switch model: " + args[3]);
				return 2;
			}

			List<MacAddressInformation> macList = new List<MacAddressInformation>();
			int ret;
			using (mno)
			{
				ret = mno.GetMacAddressTable(ipAddr, telnetPort, user, password, ref macList);
			}
			int exitCode = PrintResult(ret);
			if (0 != exitCode)
			{
				return exitCode;
			}
			macList.Sort((a, b) => int.Parse(a.PortNo).CompareTo(int.Parse(b.PortNo)));
			Console.WriteLine("port  MAC address");
			foreach (MacAddressInformation mac in macList)
			{
				Console.WriteLine("{0,-5} {1}", mac.PortNo, mac.MacAddress);
			}
			Console.WriteLine("{0} entries", macList.Count);
			return 0;
		}
	}
}
