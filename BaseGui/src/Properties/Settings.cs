namespace BaseGui.Properties
{
	/// <summary>
	/// The program's user settings.
	/// </summary>
	public sealed class Settings : System.Configuration.ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)Synchronized(new Settings());

		public static Settings Default
		{
			get { return defaultInstance; }
		}

		/// <summary>
		/// Address the logger's Ethernet link starts with; "none" (as BaseGuiForm marks a missing
		/// address) until the main window sets the stored one.
		/// </summary>
		[System.Configuration.UserScopedSetting]
		[System.Configuration.DefaultSettingValue("none")]
		public string defaultIPAddress
		{
			get { return (string)this["defaultIPAddress"]; }
			set { this["defaultIPAddress"] = value; }
		}
	}
}
