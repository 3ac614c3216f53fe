// Stand-in for the network devices (cameras, recorders, decoder, switches) that the admin console
// drives: a device is a host that is not rebuilt here. It answers what the program sends, on loopback.
using System;

namespace Lorvolin.Bus.AdminConsole.DeviceStub
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Console.WriteLine("usage: DeviceStub.exe <kind> <model> <version> <mac> <user> <password> <address> [httpPort ftpPort telnetPort]");
			return args.Length == 0 ? 0 : 2;
		}
	}
}
