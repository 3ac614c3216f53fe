using System;
using System.Collections.Generic;
using System.Net;

using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole
{
	/// *******************************************************************
	/// <Core Name="Program">
	/// <Name>Start of the admin console's device-control layer</Name>
	/// <Task>One command per job: creates the device classes, runs the job, prints its result</Task>
	/// </Core>
	/// *******************************************************************
	public static partial class Program
	{
		/// <summary>
		/// One command of the start: its arguments and the job it runs.
		/// </summary>
		private class Command
		{
			public string Arguments;
			public int MinArgs;
			public Func<string[], int> Run;
		}

		/// <summary>
		/// The commands by name.
		/// </summary>
		private static readonly SortedDictionary<string, Command> s_Commands = new SortedDictionary<string, Command>();

		public static int Main(string[] args)
		{
			if (0 == s_Commands.Count)
			{
				RegisterCommands();
			}
			if (args.Length == 0)
			{
				PrintUsage();
				return 0;
			}
			Command command;
			if (!s_Commands.TryGetValue(args[0], out command))
			{
				Console.Error.WriteLine("unknown command: " + args[0]);
				PrintUsage();
				return 2;
			}
			string[] commandArgs = new string[args.Length - 1];
			Array.Copy(args, 1, commandArgs, 0, commandArgs.Length);
			if (commandArgs.Length < command.MinArgs)
			{
				Console.Error.WriteLine("usage: AdminConsole.exe " + args[0] + " " + command.Arguments);
				return 2;
			}
			return command.Run(commandArgs);
		}

		/// <summary>
		/// Registers the commands of every job.
		/// </summary>
		private static void RegisterCommands()
		{
			RegisterRecorderCommands();
			RegisterCameraCommands();
			RegisterDeviceCommands();
			RegisterCameraModelCommands();
			RegisterCameraBBCommands();
		}

		/// <summary>
		/// Adds a command.
		/// </summary>
		private static void Add(string name, string arguments, Func<string[], int> run)
		{
			int minArgs = 0;
			foreach (string word in arguments.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (!word.StartsWith("["))
				{
					minArgs++;
				}
			}
			s_Commands[name] = new Command { Arguments = arguments, MinArgs = minArgs, Run = run };
		}

		private static void PrintUsage()
		{
			Console.WriteLine("usage: AdminConsole.exe <command> <arguments>");
			Console.WriteLine("A device is IP[:httpPort] (port 80 by default), followed by its user and password.");
			Console.WriteLine("commands:");
			foreach (KeyValuePair<string, Command> command in s_Commands)
			{
				Console.WriteLine("  " + command.Key + " " + command.Value.Arguments);
			}
		}

		/// <summary>
		/// Splits IP[:httpPort] into the address and the HTTP port.
		/// </summary>
		private static IPAddress ParseDevice(string device, out int httpPort)
		{
			httpPort = 80;
			int colon = device.IndexOf(':');
			if (0 <= colon)
			{
				httpPort = int.Parse(device.Substring(colon + 1));
				device = device.Substring(0, colon);
			}
			return IPAddress.Parse(device);
		}

		/// <summary>
		/// Prints a DLL return code as class and detail; 0 when it is success, 1 otherwise.
		/// </summary>
		private static int PrintResult(int nRet)
		{
			Console.WriteLine("result: class={0} detail={1} ({2})", DeviceCtrl.GetDllErrClass(nRet), DeviceCtrl.GetDllErrDetail(nRet),
				DeviceCtrl.IsSuccess(nRet) ? "success" : "failure");
			return DeviceCtrl.IsSuccess(nRet) ? 0 : 1;
		}
	}
}
