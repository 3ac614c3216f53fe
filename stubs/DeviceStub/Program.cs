// Stand-in for the network devices (cameras, recorders, decoder, switches) that the admin console
// drives: a device is a host that is not rebuilt here. It answers what the program sends, on loopback.
using System;
using System.Threading;

namespace Lorvolin.Bus.AdminConsole.DeviceStub
{
	public static class Program
	{
		private const string Usage =
			"usage: DeviceStub.exe <kind> <model> <version> <mac> <user> <password> <address> [httpPort ftpPort telnetPort]\n" +
			"  kind: camera | recorder | decoder | switch; ports default to 80 21 23, 0 = any free port\n" +
			"  e.g. DeviceStub.exe camera NP502 1.25 02-00-00-01-02-03 admin secret 127.0.0.2 8080 2121 2323\n" +
			"  environment: DEVICESTUB_FOLDER (files folder), DEVICESTUB_REBOOT_SECONDS (default 5),\n" +
			"  DEVICESTUB_DELAY_MS (HTTP answer delay), DEVICESTUB_VERBOSE=1";

		public static int Main(string[] args)
		{
			if (args.Length != 7 && args.Length != 10)
			{
				Console.WriteLine(Usage);
				return args.Length == 0 ? 0 : 2;
			}
			Device device;
			try
			{
				int http = args.Length == 10 ? int.Parse(args[7]) : 80;
				int ftp = args.Length == 10 ? int.Parse(args[8]) : 21;
				int telnet = args.Length == 10 ? int.Parse(args[9]) : 23;
				device = new Device(Device.ParseKind(args[0]), args[1], args[2], args[3], args[4], args[5], args[6], http, ftp, telnet);
				device.Folder = Environment.GetEnvironmentVariable("DEVICESTUB_FOLDER");
				int seconds;
				if (int.TryParse(Environment.GetEnvironmentVariable("DEVICESTUB_REBOOT_SECONDS"), out seconds))
				{
					device.RebootSeconds = seconds;
				}
				int delay;
				if (int.TryParse(Environment.GetEnvironmentVariable("DEVICESTUB_DELAY_MS"), out delay))
				{
					device.ResponseDelayMilliseconds = delay;
				}
				device.Verbose = "1" == Environment.GetEnvironmentVariable("DEVICESTUB_VERBOSE");
				device.Start();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("DeviceStub: " + e.Message);
				Console.WriteLine(Usage);
				return 2;
			}
			Console.WriteLine("{0} {1} v{2} MAC {3} on {4}: http {5} ftp {6} telnet {7}, files in {8}",
				device.Kind, device.Model, device.Version, device.MacText, device.Address, device.HttpPort, device.FtpPort, device.TelnetPort, device.Folder);
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
			stop.WaitOne();
			device.Stop();
			return 0;
		}
	}
}
