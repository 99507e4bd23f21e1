/*
 * Reads the program's settings from the config file's appSettings; a missing SystemTimeZone key
 * gives an empty string, not null.
 */
using System.Configuration;

namespace Torrimex.Navsuite.SetupProperties
{
	/// <summary>
	/// The program's settings.
	/// </summary>
	public class GlobalProperties
	{
		public static readonly GlobalProperties Instance = new GlobalProperties();

		public string SystemTimeZone
		{
			get {return ConfigurationManager.AppSettings["SystemTimeZone"] ?? string.Empty;}
		}
	}
}
