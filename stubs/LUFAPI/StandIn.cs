// Stand-in for the web API client (LUFAPI): what the host (the console start, the tests) uses to play the web page's part.
using LUFAPI.comm;
using LUFAPI.net.friends;
using LUFAPI.net.stateservice;

namespace LUFAPI
{
	/// <summary>
	/// The host's handle on the in-process servers behind the requests: who is signed in, where the
	/// state service keeps its saves and the balances, and the signed-in user's balance.
	/// </summary>
	public static class StandIn
	{
		/// <summary>Signs a user in, as the web page's sign-in form would.</summary>
		public static void SignIn(string userName)
		{
			Session.UserName = userName;
		}

		public static void SignOut()
		{
			Session.UserName = null;
		}

		/// <summary>The file of the state service's saves (SALON_STATESERVICE, or StateService.xml in the current directory).</summary>
		public static string StateFile
		{
			get { return StateServer.FilePath; }
			set { StateServer.FilePath = value; }
		}

		public static int Balance
		{
			get { return FriendsServer.Balance; }
		}

		/// <summary>Signs out and forgets the saves and balances read so far (the state file stays).</summary>
		public static void Reset()
		{
			SignOut();
			StateServer.Forget();
		}
	}
}
