namespace Torrimex.Navsuite.Common
{
	/// <summary>
	/// Whether the program has completed its start-up.
	/// </summary>
	public class StartUpEvents
	{
		/// <summary>
		/// One shared instance; StartupComplete is false until something sets it.
		/// </summary>
		public static readonly StartUpEvents Instance = new StartUpEvents();

		public bool StartupComplete { get; set; }
	}
}
