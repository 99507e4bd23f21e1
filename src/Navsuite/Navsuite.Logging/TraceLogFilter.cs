using System.Diagnostics;

namespace Torrimex.Navsuite.Logging
{
	/// <summary>
	/// A trace switch of the program's config; writes the lines at or below its level to the trace.
	/// </summary>
	public class TraceLogFilter : TraceSwitch
	{
		public TraceLogFilter(string prName, string prDescription) : base(prName, prDescription)
		{
		}

		public void WriteLine(TraceLevel prLevel, string prFormat, params object[] prArgs)
		{
			// TraceLevel runs Off < Error < Warning < Info < Verbose, so a switch at Info writes
			// Error, Warning and Info.
			if (Level >= prLevel)
			{
				Trace.WriteLine(string.Format(prFormat, prArgs), DisplayName);
			}
		}
	}
}
