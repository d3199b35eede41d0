namespace CommsLibrary.Properties
{
	/// <summary>
	/// The library's user settings.
	/// </summary>
	public sealed class Settings : System.Configuration.ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)Synchronized(new Settings());

		public static Settings Default
		{
			get { return defaultInstance; }
		}

		/// <summary>
		/// Serial port the laser is looked for on first.
		/// </summary>
		[System.Configuration.UserScopedSetting]
		[System.Configuration.DefaultSettingValue("COM1")]
		public string defaultCommPort
		{
			get { return (string)this["defaultCommPort"]; }
			set { this["defaultCommPort"] = value; }
		}
	}
}
