/*
 * Tests for the web API wrapper's sign-in check, retries, late answers and standalone mode, run
 * against LUFAPI.StandIn. Each call takes a success and a failure callback, which the tests count
 * in ok and fail. Logged counts console lines to show how many attempts a request made.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using LUFAPI.application;
using UnityEngine;
using Xunit;

public class LegoApiTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so both counters start at 0 every time.
	/// </summary>
	int ok, fail;

	static XmlDocument Doc(string xml)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xml);
		return doc;
	}

	/// <summary>Runs the action and counts the stand-in's lines that contain the text.</summary>
	internal static int Logged(string text, Action action)
	{
		TextWriter saved = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			action();
		}
		finally
		{
			// Console output is restored even if the action throws, so later output is not
			// swallowed.
			Console.SetOut(saved);
		}
		// Regex.Escape makes the text literal. Every occurrence counts, even several on one line.
		return Regex.Matches(log.ToString(), Regex.Escape(text)).Count;
	}

	LegoAPI Online()
	{
		Unit.Reset("<data/>");
		// Set after Reset, which turns standalone mode on, so this instance sends requests.
		FriendsGameSceneFacade.IS_STANDALONE = false;
		return new LegoAPI();
	}

	[Fact]
	public void NotSignedInFailsAtOnceWithoutARequest()
	{
		LegoAPI api = Online();
		api.checkLogIn(() => ok++, () => fail++);
		Assert.Equal(ESignedIn.NOT_SIGNED_IN, api.isSignedIn);
		// With no user signed in, the save fails at once with no SaveState line. That makes fail
		// 2: one from the check and one from the save.
		Assert.Equal(0, Logged("SaveState", () => api.SaveSalonGame(Doc("<save/>"), () => ok++, () => fail++)));
		Assert.Equal(0, ok);
		Assert.Equal(2, fail);
	}

	[Fact]
	public void AFailingRequestIsTriedThreeTimesThenFails()
	{
		LegoAPI api = Online();
		LUFAPI.StandIn.SignIn("player");
		api.checkLogIn(() => ok++, () => fail++);
		Assert.Equal(1, ok);

		// No game id set: the state server cannot serve.
		Assert.Equal(3, Logged("SaveState failed", () => api.SaveSalonGame(Doc("<save><a/></save>"), () => ok++, () => fail++)));
		Assert.Equal(1, fail);

		// The count starts again for the next request.
		Assert.Equal(3, Logged("SaveState failed", () => api.SaveSalonGame(Doc("<save/>"), () => ok++, () => fail++)));
		Assert.Equal(2, fail);
		Assert.Equal(1, ok);

		// The friends list too, while its server cannot read its file.
		string friends = LUFAPI.net.friends.FriendsServer.FriendsFile;
		// The file is moved back in finally so other tests find it.
		File.Move(friends, friends + ".off");
		try
		{
			Assert.Equal(3, Logged("GetFriendshipList failed", () => api.GetFriendshipList(() => ok++, () => fail++)));
		}
		finally
		{
			File.Move(friends + ".off", friends);
		}
		Assert.Equal(3, fail);
	}

	[Fact]
	public void AFailureAfterTheRequestSucceededIsIgnored()
	{
		LegoAPI api = Online();
		LUFAPI.StandIn.SignIn("player");
		api.checkLogIn(() => ok++, () => fail++);
		ApplicationSettings.Instance.gameId = "salon";
		api.SaveSalonGame(Doc("<save><a/></save>"), () => ok++, () => fail++);
		Assert.Equal(2, ok);

		// The same request answers again, late, with a failure.
		ApplicationSettings.Instance.gameId = string.Empty;
		// Reads the private request object and runs it again, as a late second answer would.
		object request = typeof(LegoAPI).GetField("saveState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(api);
		Assert.Equal(1, Logged("SaveState", () => request.GetType().GetMethod("execute").Invoke(request, null)));
		Assert.Equal(2, ok);
		Assert.Equal(0, fail);

		// It did not count against the next request.
		Assert.Equal(3, Logged("SaveState failed", () => api.SaveSalonGame(Doc("<save/>"), () => ok++, () => fail++)));
		Assert.Equal(1, fail);
	}

	[Fact]
	public void StandaloneKeepsTheBalanceAndSavesInPlayerPrefs()
	{
		Unit.Reset("<data/>");
		// Instance is fresh because Reset cleared the singleton, and Reset left standalone mode
		// on.
		LegoAPI api = LegoAPI.Instance;
		api.checkLogIn(() => ok++, () => fail++);
		Assert.Equal(1, fail);
		api.DepositCurrency(5, () => ok++, null);
		api.WithdrawCurrency(8, () => ok++, null);
		api.GetBalance(() => ok++, null);
		// Depositing 5 and withdrawing 8 stores -3 in PlayerPrefs while the reported balance is 0.
		// Depositing 10 then gives 7, so the stored negative was kept.
		Assert.Equal(0, api.currentBalance);
		Assert.Equal(-3, PlayerPrefs.GetInt("GameBalance"));
		api.DepositCurrency(10, null, null);
		api.GetBalance(null, null);
		Assert.Equal(7, api.currentBalance);
		Assert.Equal(3, ok);

		api.SaveSalonGame(Doc("<save><salon/></save>"), null, null);
		api.LoadSalonGame(() => ok++, null);
		// The loaded game string comes back in XmlDocument's form, with the empty element written
		// as <salon />. Only the game string is filled.
		Assert.Equal("<save><salon /></save>", api.xmlStringGameLoaded);
		Assert.Equal(string.Empty, api.xmlStringLoaded);
		Assert.Equal(4, ok);
	}
}
