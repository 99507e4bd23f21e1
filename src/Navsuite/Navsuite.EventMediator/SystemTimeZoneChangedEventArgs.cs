using System;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
	/// <summary>
	/// Published when the system's time zone is to change to NewTimeZone.
	/// </summary>
	public class SystemTimeZoneChangedEventArgs : EventArgs
	{
		public SystemTimeZoneChangedEventArgs(string newTimeZone)
		{
			NewTimeZone = newTimeZone;
		}

		/// <summary>
		/// The only public property, so handlers take a single string argument.
		/// </summary>
		public string NewTimeZone { get; private set; }
	}
}
