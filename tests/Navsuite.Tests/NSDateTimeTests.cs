/*
 * Checks the shared NSDateTime.Instance under xUnit: zone setting and checking, following
 * published zone changes, clock sync from a UTC error, and kind-aware conversion. Every test marks
 * start-up complete first, and all tests use the one instance and the system's zone.
 */
using System;
using Xunit;

using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.DateTimeProvider;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;

namespace Torrimex.Navsuite.Tests
{
	/// <summary>
	/// The jobs of NSDateTime, as a program uses them.
	/// </summary>
	public class NSDateTimeTests
	{
		private NSDateTime _DateTime = NSDateTime.Instance;

		public NSDateTimeTests()
		{
			StartUpEvents.Instance.StartupComplete = true;
		}

		private void AssertZone(string prZone)
		{
			Assert.Equal(prZone, _DateTime.CurrentTimeZone.Name);
			TimeSpan offset = TimeZoneInfo.FindSystemTimeZoneById(prZone).GetUtcOffset(DateTime.UtcNow);
			// The two clocks must differ by the zone's present offset in whole minutes, e.g. 330
			// for Asia/Kolkata.
			Assert.Equal(offset.TotalMinutes, Math.Round((_DateTime.Now - _DateTime.UtcNow).TotalMinutes));
		}

		[Fact]
		public void CheckSystemTimeZoneSetsTheConfiguredZone()
		{
			_DateTime.SetSystemTimeZone("Asia/Tokyo");
			_DateTime.CheckSystemTimeZone();
			// Tokyo was set just before, yet CheckSystemTimeZone is expected to leave
			// Australia/Sydney.
			AssertZone("Australia/Sydney");
		}

		[Fact]
		public void SetSystemTimeZoneSetsTheSystemZone()
		{
			_DateTime.SetSystemTimeZone("America/New_York");
			Assert.Equal("America/New_York", _DateTime.CurrentTimeZone.Name);
			TIME_ZONE_INFORMATION zone = TimeZoneInformation.GetTimeZoneInfo("Europe/Berlin");
			// Berlin gives a one-hour shift as -60, with daylight from March and standard from
			// October, both in week 5, the last.
			Assert.Equal(new[] { -60, 3, 5, 10, 5 }, new[] { zone.daylightBias, zone.daylightDate.wMonth, zone.daylightDate.wDay, zone.standardDate.wMonth, zone.standardDate.wDay });
		}

		[Theory]
		[InlineData("Europe/Berlin")]
		[InlineData("Australia/Sydney")]
		public void PublishedTimeZoneChangeIsFollowed(string prZone)
		{
			EventMediatorFacade.Publish(new SystemTimeZoneChangedEventArgs(prZone));
			AssertZone(prZone);
		}

		[Fact]
		public void SyncCorrectsTheClockOnlyFromAnError()
		{
			// One second of error must bring one correcting Sync and then none; an error of
			// long.MaxValue ticks must also give false.
			_DateTime.UtcError = TimeSpan.TicksPerSecond;
			Assert.True(_DateTime.Sync());
			Assert.False(_DateTime.Sync());
			_DateTime.UtcError = long.MaxValue;
			Assert.False(_DateTime.Sync());
		}

		[Fact]
		public void NowIsLocalAndUtcNowIsUtc()
		{
			Assert.Equal("Local Utc", _DateTime.Now.Kind + " " + _DateTime.UtcNow.Kind);
		}

		[Fact]
		public void ToUtcAndToLocalConvertEachKind()
		{
			EventMediatorFacade.Publish(new SystemTimeZoneChangedEventArgs("Asia/Kolkata"));
			DateTime utc = new DateTime(2026, 1, 1, 12, 0, 0, DateTimeKind.Utc);
			// Kolkata is UTC+5:30, so noon UTC is 17:30 local.
			DateTime local = new DateTime(utc.AddMinutes(330).Ticks, DateTimeKind.Local);
			DateTime other = new DateTime(utc.Ticks);
			DateTime[] converted = { _DateTime.ToLocal(utc), _DateTime.ToLocal(local), _DateTime.ToLocal(other), _DateTime.ToUtc(local), _DateTime.ToUtc(utc), _DateTime.ToUtc(other) };
			Assert.Equal(new[] { local, local, other, utc, utc, other }, converted);
			// DateTime equality ignores Kind, so kinds are checked here by first letter: L is
			// Local, and U is Utc or Unspecified.
			Assert.Equal("LLLUUU", string.Concat(Array.ConvertAll(converted, d => d.Kind.ToString()[0])));
		}
	}
}
