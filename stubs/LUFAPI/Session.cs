// Stand-in for the web API client (LUFAPI): the sign-in (authentication) server, reduced to who is signed in.
namespace LUFAPI.comm
{
	/// <summary>
	/// Nobody is signed in until the host signs a user in (StandIn.SignIn), which is the web page's part.
	/// </summary>
	public static class Session
	{
		public const string LoginPage = "http://localhost/sign-in";

		public static string UserName;

		public static bool IsSignedIn
		{
			get { return !string.IsNullOrEmpty(UserName); }
		}
	}
}
