using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace Torrimex.Navsuite.Common
{
	/// <summary>
	/// Restarts the program: runs its entry assembly again with the same arguments and exits with its exit code.
	/// </summary>
	public class AppRestarter
	{
		public static readonly AppRestarter Instance = new AppRestarter();

		/// <summary>
		/// Never returns: it waits for the restarted process, then ends this one with that
		/// process's exit code.
		/// </summary>
		public void RequestApplicationRestart(bool prImmediately)
		{
			// Skip(1) drops the program's own path; quoting keeps an argument with spaces as one
			// argument.
			string arguments = string.Join(" ", Environment.GetCommandLineArgs().Skip(1).Select(a => "\"" + a + "\""));
			Process restarted = Process.Start(new ProcessStartInfo(Assembly.GetEntryAssembly().Location, arguments) { UseShellExecute = false });
			restarted.WaitForExit();
			Environment.Exit(restarted.ExitCode);
		}
	}
}
