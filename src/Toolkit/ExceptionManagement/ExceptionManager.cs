using System;
using System.Diagnostics;

namespace Torrimex.Toolkit.ExceptionManagement
{
	/// <summary>
	/// Publishes exceptions to the trace listeners.
	/// </summary>
	public static class ExceptionManager
	{
		public static void Publish(Exception prException)
		{
			// ToString carries the type, message, stack trace and inner exceptions.
			Trace.TraceError(prException.ToString());
		}
	}
}
