/*
 * Walks NSDateTime through a start-up sequence and prints the zone name, both clocks and the Sync
 * result after each step. Arguments are read by position: args[0] is the zone name published as a
 * change event, and args[1] is a whole number of seconds set as the UTC error.
 */
using System;

using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.DateTimeProvider;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;

namespace Torrimex.Navsuite.Example
{
	/// <summary>
	/// A Navsuite program's part with NSDateTime; arguments: a channel's time zone and UTC error in seconds.
	/// </summary>
	public class Program
	{
		private static NSDateTime _DateTime = NSDateTime.Instance;

		public static void Main(string[] args)
		{
			_DateTime.CheckSystemTimeZone();
			StartUpEvents.Instance.StartupComplete = true;
			Print("Started");
			EventMediatorFacade.Publish(new SystemTimeZoneChangedEventArgs(args[0]));
			Print("Zone changed");
			// Seconds become ticks, so 3 gives 3 × 10,000,000 = 30,000,000; text that is not a
			// whole number throws FormatException.
			_DateTime.UtcError = long.Parse(args[1]) * TimeSpan.TicksPerSecond;
			Print("UTC error");
			DateTime local = _DateTime.ToLocal(new DateTime(2026, 7, 1, 12, 0, 0, DateTimeKind.Utc));
			Console.WriteLine("12:00 UTC = {0:t} local = {1:t} UTC", local, _DateTime.ToUtc(local));
		}

		private static void Print(string prStep)
		{
			Console.WriteLine("{0}: zone {1}, Now {2:T}, UtcNow {3:T}, Sync {4}", prStep, _DateTime.CurrentTimeZone.Name, _DateTime.Now, _DateTime.UtcNow, _DateTime.Sync());
		}
	}
}
