/*
 * Copies a DateTime field by field into the Win32 SYSTEMTIME layout and declares the kernel32
 * calls that set the system clock and time zone from such structs.
 */
using System;
using System.Runtime.InteropServices;

namespace Torrimex.Navsuite.Common
{
	/// <summary>
	/// Win32 SYSTEMTIME.
	/// </summary>
	public struct SYSTEMTIME
	{
		public ushort wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;

		/// <summary>
		/// Fields are copied as they stand, with no Kind conversion, and SetSystemTime reads them
		/// as UTC.
		/// </summary>
		public SYSTEMTIME(DateTime prUtc)
		{
			wYear = (ushort)prUtc.Year;
			wMonth = (ushort)prUtc.Month;
			wDayOfWeek = (ushort)prUtc.DayOfWeek;
			wDay = (ushort)prUtc.Day;
			wHour = (ushort)prUtc.Hour;
			wMinute = (ushort)prUtc.Minute;
			wSecond = (ushort)prUtc.Second;
			wMilliseconds = (ushort)prUtc.Millisecond;
		}
	}

	/// <summary>
	/// The system's clock and time zone calls of kernel32.dll.
	/// </summary>
	public class SystemTime
	{
		[DllImport("kernel32.dll")]
		public static extern bool SetSystemTime(ref SYSTEMTIME prTime);

		[DllImport("kernel32.dll")]
		public static extern bool SetTimeZoneInformation(ref TIME_ZONE_INFORMATION prZone);
	}
}
