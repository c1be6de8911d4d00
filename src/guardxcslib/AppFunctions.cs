namespace guardxcslib
{
	/// <summary>
	/// Gemeinsame Werte: Produkttypen, Rückgabewerte des Programms, Status der Pipe,
	/// Benutzerstatus des Webservice und Fensterbefehle.
	/// </summary>
	public class AppFunctions
	{
		/// <summary>
		/// Produkttypen, aus dem product-String der Konfiguration ermittelt
		/// </summary>
		public class APP_TYPE
		{
			public const int A1PC		= 4099;
			public const int SIM		= 4100;
			public const int VIP		= 4101;
			public const int TORRIRIX	= 4102;
		}

		/// <summary>
		/// Rückgabewerte des Programms (Exit-Code)
		/// </summary>
		public class returnCodes
		{
			public const int RC_OK									= 0;
			public const int RC_ERROR_COMMON_FAILURE				= -1;
			public const int RC_ERROR_ALREADY_RUNNING				= -2;
			public const int RC_ERROR_CANT_LOAD_LANGUAGE			= -3;
			public const int RC_ERROR_CANT_OPEN_SERVICECONNECTION	= -4;
			public const int RC_ERROR_NOT_AUTH_FOR_SERVICE			= -5;
			public const int RC_ERROR_NO_FREE_ACCESSRIGHTS			= -6;
			public const int RC_ERROR_CANT_LICENSE					= -7;
			public const int RC_ERROR_STAT_FILEEXIST				= -8;
		}

		/// <summary>
		/// Status der Antwort über die Pipe
		/// </summary>
		public class ReturnCode
		{
			public const int OK				= 100;
			public const int OK_FILEEXIST	= 101;
		}

		/// <summary>
		/// Benutzerstatus, wie ihn der Webservice liefert
		/// </summary>
		public class UserStatus
		{
			public const string MSAVALL		= "MSAVALL";
			public const string MSAVGW		= "MSAVGW";
			public const string MSAVPC		= "MSAVPC";
			public const string MSAVHDY		= "MSAVHDY";
			public const string MSAVDEMO	= "MSAVDEMO";
			public const string NONE		= "NONE";
		}

		public enum SW_TYPE
		{
			SW_RESTORE = 9
		}
	}
}
