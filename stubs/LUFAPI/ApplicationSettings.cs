// Stand-in for the web API client (LUFAPI): the settings that LUFSettings and LegoAPI fill in before each request.
namespace LUFAPI.application
{
	/// <summary>
	/// The URLs and SOAP names are kept only because the game sets them; the in-process servers
	/// do not use them. The game id picks the state service's save.
	/// </summary>
	public class ApplicationSettings
	{
		private static ApplicationSettings instance = new ApplicationSettings();

		public static ApplicationSettings Instance
		{
			get { return instance; }
		}

		public string gameId = string.Empty;
		public string ssURL = string.Empty;
		public string codeValidationURL = string.Empty;
		public string soapHost = string.Empty;
		public string soapMethod = string.Empty;
		public string soapMethodXMLns = string.Empty;
		public string soapAction = string.Empty;
		public string tokenUrl = string.Empty;
		public string balanceUrl = string.Empty;
		public string depositUrl = string.Empty;
		public string withdrawUrl = string.Empty;

		public static string STATESERVICE_GAME_ID
		{
			get { return Instance.gameId; }
		}

		public static string STATESERVICE_URL
		{
			get { return Instance.ssURL; }
		}

		/// <summary>Kept as given; the stand-in encrypts nothing, so the state server stores what it is given.</summary>
		public static string STATESERVICE_XOR_KEY = string.Empty;

		public static bool FRIENDS_IS_ENCRYPTED = false;
	}
}
