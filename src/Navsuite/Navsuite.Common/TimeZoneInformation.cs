/*
 * Reads the present system zone through TimeZoneInfo and builds a Win32 TIME_ZONE_INFORMATION for
 * a named zone. GetTimeZoneInfo negates .NET's minutes-east offsets into Win32 biases. It takes
 * the daylight shift and rule from DaylightDelta and turns that rule's transitions into Win32's
 * yearly form through Transition.
 */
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
	/// A time zone of the system's database.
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
				// Clearing the cache makes TimeZoneInfo.Local reread the system's zone, so a zone
				// set since the last read shows here.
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
			// Counts minutes east, opposite in sign to the struct's biases: a +60 standard offset
			// with a 60-minute shift gives 120.
			get {return StandardBias + DaylightDelta(_Zone, out _);}
		}

		public static TIME_ZONE_INFORMATION GetTimeZoneInfo(string prName)
		{
			TimeZoneInfo zone = TimeZoneInfo.FindSystemTimeZoneById(prName);
			TIME_ZONE_INFORMATION info = new TIME_ZONE_INFORMATION();
			info.bias = -(int)zone.BaseUtcOffset.TotalMinutes;
			info.standardName = zone.Id;
			info.daylightName = zone.DaylightName;
			// A one-hour shift gives -60. With no daylight rule it is 0, and both dates stay
			// zeroed.
			info.daylightBias = -DaylightDelta(zone, out TimeZoneInfo.AdjustmentRule rule);
			if (rule != null)
			{
				info.daylightDate = Transition(rule.DaylightTransitionStart, rule.DateStart.Year);
				info.standardDate = Transition(rule.DaylightTransitionEnd, rule.DateEnd.Year);
			}
			return info;
		}

		public static bool IsDayLightSaving(string prName)
		{
			return TimeZoneInfo.FindSystemTimeZoneById(prName).IsDaylightSavingTime(DateTime.UtcNow);
		}

		/// <summary>Minutes that daylight time adds by prRule, the daylight rule of today or next.</summary>
		private static int DaylightDelta(TimeZoneInfo prZone, out TimeZoneInfo.AdjustmentRule prRule)
		{
			DateTime today = DateTime.UtcNow.Date;
			prRule = null;
			foreach (TimeZoneInfo.AdjustmentRule rule in prZone.GetAdjustmentRules())
			{
				// Rules are taken in GetAdjustmentRules order. The first one that has not ended by
				// today and shifts the clock wins, even if it has not yet begun.
				if (today <= rule.DateEnd && rule.DaylightDelta != TimeSpan.Zero)
				{
					prRule = rule;
					return (int)rule.DaylightDelta.TotalMinutes;
				}
			}
			return 0;
		}

		/// <summary>A yearly transition, Win32's way: wDay the month's week, 5 the last.</summary>
		private static SYSTEMTIME Transition(TimeZoneInfo.TransitionTime prTime, int prYear)
		{
			DateTime date = new DateTime(prYear, prTime.Month, prTime.IsFixedDateRule ? prTime.Day : 1);
			SYSTEMTIME time = new SYSTEMTIME(date + prTime.TimeOfDay.TimeOfDay);
			// wYear 0 marks a recurring date, read as month, weekday and week number.
			time.wYear = 0;
			if (prTime.IsFixedDateRule)
			{
				// A fixed date becomes its week: day 10 gives (10 + 6) / 7 = 2, and any day in the
				// month's last seven gives 5. wDayOfWeek keeps that date's weekday.
				time.wDay = (ushort)(date.AddDays(7).Month != date.Month ? 5 : (date.Day + 6) / 7);
			}
			else
			{
				time.wDayOfWeek = (ushort)prTime.DayOfWeek;
				time.wDay = (ushort)prTime.Week;
			}
			return time;
		}
	}
}
