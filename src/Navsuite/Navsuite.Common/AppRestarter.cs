using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace Torrimex.Navsuite.Common
{
	/// <summary>
	/// Restarts the program at once: starts its entry assembly again with the same arguments, then ends this process with its exit code.
	/// </summary>
	public class AppRestarter
	{
		public static readonly AppRestarter Instance = new AppRestarter();

		public void RequestApplicationRestart(bool prImmediately)
		{
			string arguments = string.Join(" ", Environment.GetCommandLineArgs().Skip(1).Select(a => "\"" + a + "\""));
			ProcessStartInfo start = new ProcessStartInfo(Assembly.GetEntryAssembly().Location, arguments);
			start.UseShellExecute = false;
			Process restarted = Process.Start(start);
			restarted.WaitForExit();
			Environment.Exit(restarted.ExitCode);
		}
	}
}
