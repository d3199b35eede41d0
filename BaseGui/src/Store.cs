namespace BaseGui
{
	/// <summary>
	/// Where settings are kept in the registry.
	/// </summary>
	public static class Store
	{
		public static class Path
		{
			public const string software = DataLogger.regKey;
			// The three "Are you sure?" confirmation switches read by BaseGuiForm.Confirmations.
			public const string autoAssignLotNumbers = "autoAssignLotNumbers";
			public const string autoAssignLaminationNumbers = "autoAssignLaminationNumbers";
			public const string miscellaneous = "miscellaneous";
		}
	}
}
