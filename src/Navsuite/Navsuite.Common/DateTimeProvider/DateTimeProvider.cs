/*
 * Supplies the program's clock values and, when allowed, sets the Windows system clock and time
 * zone. A static constructor builds the only instance, which reads an enable flag from app
 * settings and then the registry, and subscribes to the event mediator so that OnTimeZoneChanged
 * receives time zone change events. CheckSystemTimeZone and OnTimeZoneChanged store a minute
 * offset in _CurrentBias, which Now, ToLocal and ToUtc apply to UTC instead of asking the
 * operating system. A tick offset set through UtcError is applied to the system clock by Sync and
 * cleared once the clock is set.
 */
using System;
using System.Diagnostics;
using System.Configuration;

using Torrimex.Toolkit.ExceptionManagement;

using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.Logging;
using Torrimex.Navsuite.SetupProperties;
using Torrimex.Navsuite.SingletonManagement;
using Torrimex.Navsuite.Common;
using TimeZoneInformation = Torrimex.Navsuite.Common.TimeZoneInformation;
using Torrimex.Navsuite.TraceLoggingFilters;
using Microsoft.Win32;

namespace Torrimex.Navsuite.Common.DateTimeProvider
{
	/// <summary>
	/// This class provides all date and time functions for a program.
	/// </summary>
	public class NSDateTime
	{
        #region VARIABLES
        public static TraceLogFilter TraceLogFilter = TraceLogFilters.SystemTimeSettingMonitor;

		private static NSDateTime _Instance ; 
        /// <summary>
        /// Gates every clock and time zone change through CheckConditionsToSetSystemTime; false
        /// unless app settings or the registry turn it on.
        /// </summary>
        private bool _EnableToSetSystemTimeFromChannel = false;
        /// <summary>
        /// Ticks to add to the current UTC when setting the clock; zero means Sync has nothing to
        /// apply.
        /// </summary>
        private long _UtcError = 0;
        /// <summary>
        /// Minutes added to UTC by Now and ToLocal and subtracted by ToUtc; for example, -300 turns
        /// 12:00 UTC into 07:00 local.
        /// </summary>
        private double _CurrentBias = 0;
        #endregion

        #region CONSTRUCTOR

        static NSDateTime()
		{
			// The registry is marked as instantiating before the constructor runs and as
			// instantiated only after it returns.
			SingletonRegistry.SetInstantiationState(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, InstantiationState.Instantiating);
			_Instance = new NSDateTime();
			SingletonRegistry.SetInstantiationState(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, InstantiationState.Instantiated);
		}

		public static NSDateTime Instance
		{
			[DebuggerStepThrough()]
			get{return _Instance;}
		}

        /// <summary>
        /// Runs after the app settings read, so a registry Enable value overrides it; a missing key
        /// or value, or one Convert.ToBoolean rejects, leaves the earlier value in place.
        /// </summary>
        private void CheckRegistry()
        {
            using (RegistryKey rkLocalMachine = Registry.LocalMachine)
            {
                using (RegistryKey rkKey = rkLocalMachine.OpenSubKey(@"SOFTWARE\torrimex\NavSuite\EnableToSetSystemTimeFromChannel"))
                {
                    if (rkKey != null)
                    {
                        object value = rkKey.GetValue("Enable");
                        if (value != null)
                        {
                            try
                            {
                                _EnableToSetSystemTimeFromChannel = Convert.ToBoolean(value);
                            }
                            catch { }
                        }
                    }
                }
            }
        }

        private NSDateTime()
        {
            // TryParse leaves the flag false when the setting is missing or not a boolean.
            bool.TryParse(ConfigurationManager.AppSettings["EnableToSetSystemTimeFromChannel"], out _EnableToSetSystemTimeFromChannel);
            CheckRegistry();

			// Subscribing comes last, so time zone events arrive only after the enable flag is
			// settled.
			EventMediatorFacade.Subscribe( this );
		}
		#endregion

        #region PUBLIC METHODS

        /// <summary>
        /// An empty configured zone skips the correction; a mismatch sets the configured zone, and
        /// before startup completes also requests a restart if changes are allowed. The bias is
        /// then recomputed from the current zone either way.
        /// </summary>
        public void CheckSystemTimeZone()
        {
            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Expected TimeZone: " + GlobalProperties.Instance.SystemTimeZone + "  Actual TimeZone: " + TimeZoneInformation.CurrentTimeZone.Name);

            if (GlobalProperties.Instance.SystemTimeZone != string.Empty && TimeZoneInformation.CurrentTimeZone.Name != GlobalProperties.Instance.SystemTimeZone)
            {
                TraceLogFilter.WriteLine(TraceLevel.Warning, "Expected TimeZone: " + GlobalProperties.Instance.SystemTimeZone + "  Actual TimeZone: " + TimeZoneInformation.CurrentTimeZone.Name);
                TIME_ZONE_INFORMATION newZone = TimeZoneInformation.GetTimeZoneInfo(GlobalProperties.Instance.SystemTimeZone);
                SetSystemTimeZone(newZone);
                if (!StartUpEvents.Instance.StartupComplete && CheckConditionsToSetSystemTime() == true)
                {
                    TraceLogFilter.WriteLine(TraceLevel.Error, "Forcing restart to sync TimeZone");
                    AppRestarter.Instance.RequestApplicationRestart( true );
                }
            }

            // Read again here so the bias reflects any zone change just made.
            TimeZoneInformation timeZone = TimeZoneInformation.CurrentTimeZone;
            if (TimeZoneInformation.IsDayLightSaving(timeZone.Name))
            {
                _CurrentBias = timeZone.DaylightBias;
            }
            else
            {
                _CurrentBias = timeZone.StandardBias;
            }          

        }

        /// <summary>
        /// A domain is assumed when UserDomainName is non-empty and differs from MachineName; for
        /// example, both "PC1" means a local account and allows the change.
        /// </summary>
        private bool CheckConditionsToSetSystemTime()
        {
            if (!_EnableToSetSystemTimeFromChannel)
            {
                TraceLogFilter.WriteLine(TraceLevel.Error, "Setting System time has been disabled in a config");
                return false;
            }
            string userDomainName = Environment.UserDomainName;
            string machineName = Environment.MachineName;
            if (!string.IsNullOrEmpty(userDomainName) && machineName != userDomainName)
            {
                TraceLogFilter.WriteLine(TraceLevel.Error, "System time was not set because machine is on a domain");
                return false;
            }

            return true;
        }

        bool SetSystemTime()
		{
            if (CheckConditionsToSetSystemTime() == false)
            {
                return false;
            }
            // For example, an offset of 10,000,000 ticks sets the clock one second ahead of the
            // current UTC.
            DateTime utc = DateTime.UtcNow.AddTicks(_UtcError);
			SYSTEMTIME st = new SYSTEMTIME(utc);
            bool ret = SystemTime.SetSystemTime( ref st );
		    if (!ret)
            {
                TraceLogFilter.WriteLine(TraceLevel.Error, "System can`t set system time");
                return false;
            }
			// Cleared only after success, so a failed attempt keeps the offset for a later Sync.
			_UtcError = 0;
            TraceLogFilter.WriteLine(TraceLevel.Info, "System time has been set.");
            return true;
		}

        public void SetSystemTimeZone(string prTimeZone)
        {
            TIME_ZONE_INFORMATION newZone = TimeZoneInformation.GetTimeZoneInfo(prTimeZone);
            SetSystemTimeZone(newZone);
        }

        /// <summary>
        /// The offset is logged even when the system call fails; a blocked change returns before
        /// any logging.
        /// </summary>
        void SetSystemTimeZone(TIME_ZONE_INFORMATION newZone)
        {
            if (!CheckConditionsToSetSystemTime())
            {
                return;
            }
            TraceLogFilter.WriteLine(TraceLevel.Info, "Attempting to set new time zone. Standard:" + newZone.standardName + " Daylight:" + newZone.daylightName);
			bool ret = SystemTime.SetTimeZoneInformation(ref newZone);
            if (!ret)
            {
                TraceLogFilter.WriteLine(TraceLevel.Error, "System can`t set time zone");
            }
            TraceLogFilter.WriteLine(TraceLevel.Info, String.Format("Time zone offset = {0}", newZone.bias));
        }

		/// <summary>
		/// Returns true whenever an offset is pending, even if setting the clock is blocked or
		/// fails; false when no offset is pending or an exception is published.
		/// </summary>
		public bool Sync()
		{
			try
			{
				if (_UtcError != 0)
				{
					// Local time plus the offset, used only in the log message.
					DateTime testDt = DateTime.Now.AddTicks(_UtcError);

                    if (CheckConditionsToSetSystemTime())
                    {
						SetSystemTime();
						TraceLogFilter.WriteLine(TraceLevel.Info, "Sync'd UTC {0}", testDt);
                    }
					return true;
				}
			}
			catch(Exception ex)
			{
				ExceptionManager.Publish( ex );
			}
			return false;
		}
		#endregion

		#region EVENT SUBSCRIPTION

        /// <summary>
        /// The bias becomes the negated sum of the zone bias and its daylight or standard bias; for
        /// example, bias 300 and daylight bias -60 give -240, so Now is UTC minus four hours.
        /// </summary>
        [EventHandlerAttribute(typeof(SystemTimeZoneChangedEventArgs))]
		public void OnTimeZoneChanged(string newTimeZone)
		{
			TIME_ZONE_INFORMATION newZone = TimeZoneInformation.GetTimeZoneInfo(newTimeZone);
			SetSystemTimeZone(newZone); 
            _CurrentBias = newZone.bias;

			if (TimeZoneInformation.IsDayLightSaving(newTimeZone))
            {
				_CurrentBias += newZone.daylightBias;
            }
            else
            {
                _CurrentBias += newZone.standardBias;       
            }
            _CurrentBias *= -1;
        }

		#endregion
		
		#region PROPERTIES

		/// <summary>
		/// Sync reads this offset and SetSystemTime resets it to zero once the clock is set.
		/// </summary>
		public long UtcError 
		{
			get{return _UtcError;}
			set{_UtcError = value;}
		}

		public TimeZoneInformation CurrentTimeZone
		{
			get {return TimeZoneInformation.CurrentTimeZone;}
		}

		public DateTime UtcNow
		{
			get {return DateTime.UtcNow;}
		}

		public DateTime Now
		{
			get 
            {
                // Built from UTC plus the stored bias and labelled Local, so it can differ from
                // the operating system's local time until the bias is refreshed.
                return new DateTime(DateTime.UtcNow.AddMinutes(_CurrentBias).Ticks, DateTimeKind.Local);
            }
		}

        /// <summary>
        /// Local values are shifted back by the bias, UTC values are returned as they are, and
        /// unspecified values are relabelled as UTC without any shift.
        /// </summary>
        public DateTime ToUtc(DateTime dt)
        {
            switch (dt.Kind)
            {
                case DateTimeKind.Local:
                    return new DateTime(dt.Ticks, DateTimeKind.Utc).AddMinutes(-1 * _CurrentBias);
                case DateTimeKind.Utc:
                    return dt;
                default:
                    return new DateTime(dt.Ticks, DateTimeKind.Utc);
            }

        }

        /// <summary>
        /// Mirrors ToUtc: UTC values are shifted forward by the bias, and unspecified values are
        /// relabelled as Local without any shift.
        /// </summary>
        public DateTime ToLocal(DateTime dt)
        {
            switch (dt.Kind)
            {
                case DateTimeKind.Local:
                    return dt;
                case DateTimeKind.Utc:
                    return new DateTime(dt.Ticks, DateTimeKind.Local).AddMinutes(_CurrentBias);
                default:
                    return new DateTime(dt.Ticks, DateTimeKind.Local);
            }
        }

		#endregion
	}
}
