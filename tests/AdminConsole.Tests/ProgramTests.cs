/*
 * Runs Program.Main with no arguments and then with an unknown command while capturing the
 * console, and checks the exit codes, the command listing and the error text.
 */
using System;
using System.IO;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
	public class ProgramTests
	{
		[Fact]
		public void NoArgumentsListsCommandsAndUnknownCommandFails()
		{
			var output = new StringWriter();
			var error = new StringWriter();
			// The console writers are process-wide, so the originals are restored in finally even
			// when an assert throws.
			TextWriter oldOut = Console.Out, oldErr = Console.Error;
			Console.SetOut(output);
			Console.SetError(error);
			try
			{
				Assert.Equal(0, Program.Main(new string[0]));
				Assert.Contains("commands:", output.ToString());
				Assert.NotEqual(0, Program.Main(new[] { "no-such-command" }));
				Assert.Contains("unknown command", error.ToString());
			}
			finally
			{
				Console.SetOut(oldOut);
				Console.SetError(oldErr);
			}
		}
	}
}
