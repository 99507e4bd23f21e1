using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.TraceLoggingFilters
{
	/// <summary>
	/// The program's trace log filters.
	/// </summary>
	public static class TraceLogFilters
	{
		/// <summary>
		/// Its level comes from the config switch of this name; it is Off when the switch is
		/// absent.
		/// </summary>
		public static TraceLogFilter SystemTimeSettingMonitor = new TraceLogFilter("SystemTimeSettingMonitor", "System time setting");
	}
}
