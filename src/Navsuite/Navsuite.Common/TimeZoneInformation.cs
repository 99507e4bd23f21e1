using System;
using System.Runtime.InteropServices;

namespace Torrimex.Navsuite.Common
{
	/// <summary>
	/// Win32 TIME_ZONE_INFORMATION; biases in minutes, UTC = local + bias.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct TIME_ZONE_INFORMATION
	{
		public int bias;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string standardName;
		public SYSTEMTIME standardDate;
		public int standardBias;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string daylightName;
		public SYSTEMTIME daylightDate;
		public int daylightBias;
	}

	/// <summary>
	/// A time zone of the system's time zone database.
	/// </summary>
	public class TimeZoneInformation
	{
		private TimeZoneInfo _Zone;

		private TimeZoneInformation(TimeZoneInfo prZone)
		{
			_Zone = prZone;
		}

		public static TimeZoneInformation CurrentTimeZone
		{
			get
			{
				TimeZoneInfo.ClearCachedData();
				return new TimeZoneInformation(TimeZoneInfo.Local);
			}
		}

		public string Name
		{
			get {return _Zone.Id;}
		}

		/// <summary>Minutes east of UTC in standard time.</summary>
		public int StandardBias
		{
			get {return (int)_Zone.BaseUtcOffset.TotalMinutes;}
		}

		/// <summary>Minutes east of UTC in daylight time.</summary>
		public int DaylightBias
		{
			get {return StandardBias + DaylightDelta(_Zone);}
		}

		public static TIME_ZONE_INFORMATION GetTimeZoneInfo(string prName)
		{
			TimeZoneInfo zone = TimeZoneInfo.FindSystemTimeZoneById(prName);
			TIME_ZONE_INFORMATION info = new TIME_ZONE_INFORMATION();
			info.bias = -(int)zone.BaseUtcOffset.TotalMinutes;
			info.standardName = zone.Id;
			info.daylightName = zone.DaylightName;
			info.daylightBias = -DaylightDelta(zone);
			return info;
		}

		public static bool IsDayLightSaving(string prName)
		{
			return TimeZoneInfo.FindSystemTimeZoneById(prName).IsDaylightSavingTime(DateTime.UtcNow);
		}

		/// <summary>Minutes that daylight time adds, by the rule in force today.</summary>
		private static int DaylightDelta(TimeZoneInfo prZone)
		{
			DateTime today = DateTime.UtcNow.Date;
			foreach (TimeZoneInfo.AdjustmentRule rule in prZone.GetAdjustmentRules())
			{
				if (rule.DateStart <= today && today <= rule.DateEnd)
				{
					return (int)rule.DaylightDelta.TotalMinutes;
				}
			}
			return 0;
		}
	}
}
