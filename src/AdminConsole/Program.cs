using System;

namespace Lorvolin.Bus.AdminConsole
{
	/// *******************************************************************
	/// <Core Name="Program">
	/// <Name>Start of the admin console's device-control layer</Name>
	/// <Task>One command per job: creates the device classes, runs the job, prints its result</Task>
	/// </Core>
	/// *******************************************************************
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length == 0)
			{
				PrintUsage();
				return 0;
			}
			Console.Error.WriteLine("unknown command: " + args[0]);
			PrintUsage();
			return 2;
		}

		private static void PrintUsage()
		{
			Console.WriteLine("usage: AdminConsole.exe <command> <arguments>");
			Console.WriteLine("commands:");
		}
	}
}
