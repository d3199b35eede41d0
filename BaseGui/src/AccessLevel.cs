namespace BaseGui
{
	/// <summary>
	/// User and laser access levels, lowest first (comparisons and (int) tests rely on the order;
	/// Service is 4, Production 5). The other spellings used across the project are aliases.
	/// Values are stored in the database as integers.
	/// </summary>
	public enum AccessLevel
	{
		Unkown = -1,
		ReadOnly = 0,
		Customer = 1,
		CustomerService = 2,
		Undocumented = 3,
		Service = 4,
		Production = 5,
		ProductionSuper = 6,
		Debug = 7,

		operato = Customer,
		DataEntry = Customer,
		Limited = CustomerService,
		service = Service,
		Expert = Service,
		Advanced = Service,
		Mfg = Production,
		Factory = Production,
		Super = ProductionSuper,
		Administrator = ProductionSuper,
		Developer = Debug,
		HiddenAdvanced = Debug,
		Secret = Debug,
		AL_CHAMELEON = Debug,
	}

	public partial class DataLogger
	{
		/// <summary>Older spelling of AccessLevel (DataLogger.AccessLevelType.Super).</summary>
		public static class AccessLevelType
		{
			public const AccessLevel Super = AccessLevel.Super;
		}
	}
}
