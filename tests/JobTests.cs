/*
 * End-to-end tests that start the whole game in a HostDriver for a platform ("phone" or "web") and
 * drive it with typed commands, button clicks and clicks on scene objects. They then check the
 * visible screens, the last GUI pass, facade state, PlayerPrefs and the driver's log. Tests that
 * need a signed-in user or an earlier save set up LUFAPI.StandIn or PlayerPrefs before Start.
 * Every test ends by asserting that no "Exception" text reached the log.
 */
using System;
using System.Linq;
using DeepThought;
using UnityEngine;
using Xunit;

/// <summary>
/// One test per job of the game, driven through the host's scene and typed commands (HostDriver), as a player
/// and the web page would; each asserts what the job leaves behind: screens, GUI, score, saves, log lines.
/// </summary>
public class JobTests
{
	/// <summary>
	/// These properties look the facade up on every read rather than holding it, so a read after
	/// "quit" and a new Start goes through the lookup again.
	/// </summary>
	static GameControllerFacade Game { get { return Facades<GameControllerFacade>.Instance; } }
	static PlayerDataFacade Player { get { return Facades<PlayerDataFacade>.Instance; } }
	static GameItem_Avatar Worker { get { return Facades<SalonControllerFacade>.Instance.WorkerAvatar; } }

	static bool Visible(string screen) { return HostDriver.Visible(screen); }

	[Fact]
	public void StartUpShowsTheSplashThenTheMenuWhoseLogoLinksOut()
	{
		using HostDriver d = new HostDriver();
		// This is a phone start with no user and no save. The sign-in check line and the
		// data-loading line are logged while the splash is up.
		d.Start("phone");
		Assert.True(Visible("SplashScreen"));
		Assert.Contains("NO LUF - CHECK SIGN IN", d.Log);
		Assert.Contains("LOADING GAME DATA", d.Log);
		d.Run("wait 3");
		Assert.True(Visible("MainMenu"));
		Assert.False(Visible("SplashScreen"));
		// The wide texture is the full-screen cover seen at a day's end. Its absence means the
		// menu is not hidden behind it.
		Assert.DoesNotContain(GUI.LastPass, r => r.Kind.Contains("Texture") && r.Rect.width > Screen.width);
		// On the phone with no save, Play is offered, but Free Style and the map button are not.
		Assert.NotNull(HostDriver.Button("DUG_btnPlay"));
		Assert.Null(HostDriver.Button("DUG_btnFreestyle"));
		Assert.Null(HostDriver.Button("GEN_btnMap"));
		// Holding the button over an item is one click: one roll for the bonus.
		d.ClickWorld("AccessoryStand", 0, "hold");
		d.Run("wait 3", "release");
		// Starting from 0, a single roll leaves the score at 0 or 1. More than one roll could go
		// past 1.
		Assert.InRange(Player.Score, 0, 1);
		d.Click("DUG_FriendsLogo");
		// The logo's click goes out through Application.OpenURL, which the driver writes to its
		// log.
		Assert.Contains("Application.OpenURL: http://www.example.com/games", d.Log);
		Assert.DoesNotContain("Exception", d.Log);
	}

	[Fact]
	public void MainMenuOnTheWebOpensTheMapAndMutesTheSound()
	{
		using HostDriver d = new HostDriver();
		d.Start("web");
		d.Run("wait 3");
		// On the web the friends logo is absent and the map button is present.
		Assert.Null(HostDriver.Button("DUG_FriendsLogo"));
		d.Click("GEN_btnMap");
		Assert.True(Visible("MapScreen"));
		Assert.False(Visible("MainMenu"));
		d.Click("DUG_btnBack");
		Assert.True(Visible("MainMenu"));
		Assert.False(Visible("MapScreen"));
		bool mute = Facades<AudioFacade>.Instance.isMute;
		// A raw click at a fixed screen point toggles mute. Comparing with the state read just
		// before keeps the check independent of the starting mute setting.
		d.Run("click 990 5");
		Assert.Equal(!mute, Facades<AudioFacade>.Instance.isMute);
		Assert.DoesNotContain("Exception", d.Log);
	}

	[Fact]
	public void SignInPromptYesLetsThePageSignInThenLoadsAndStartsAGame()
	{
		using HostDriver d = new HostDriver();
		LUFAPI.StandIn.SignIn("player");
		LUFAPI.net.friends.FriendsServer.Balance = 4;
		LUFAPI.StandIn.SignOut();
		d.Start("web");
		d.Run("wait 3");
		d.Click("DUG_btnPlay");
		Assert.True(Visible("LoginConfirmScreen"));
		// No balance request is made while the prompt is up.
		Assert.DoesNotContain("GetBalance", d.Log);
		d.Click("DUG_btnConfirm");
		// Confirming hands sign-in to the page through a script call, and the game does not start
		// yet.
		Assert.Contains("Application.ExternalEval: openSignIn();", d.Log);
		Assert.False(Game.isGameRunning);
		// The driver plays the page's part: it signs the user in, then sends the completion
		// message to the KickStart object.
		d.Run("signin player", "send KickStart OnLEGOSignInComplete 1", "wait 1");
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(d.Log, "LOAD GAME ID: salon"));
		Assert.Equal(4, Player.Score);
		// A friend avatar is added, and the game runs with the prompt gone.
		Assert.Contains("Friend Avatar added - Emma", d.Log);
		Assert.True(Game.isGameRunning);
		Assert.False(Visible("LoginConfirmScreen"));
		Assert.DoesNotContain("Exception", d.Log);
	}

	[Fact]
	public void SignInPromptNoStartsAGameUnsignedIn()
	{
		using HostDriver d = new HostDriver();
		d.Start("web");
		d.Run("wait 3");
		d.Click("DUG_btnPlay");
		// Declining the prompt starts play without a user.
		d.Click("DUG_btnExit", 6);
		Assert.False(Visible("LoginConfirmScreen"));
		Assert.True(Visible("StyleLikeScreen"));
		// Neither the page's sign-in script nor a state load is requested.
		Assert.DoesNotContain("ExternalEval", d.Log);
		Assert.DoesNotContain("GetState", d.Log);
		Assert.DoesNotContain("Exception", d.Log);
	}

	/// <summary>
	/// A day on the web, signed in: the first customer done right (intro skipped), the next one arriving, the
	/// day's end fading to black, the summary, the deposit; then the user's next start loads it, and another user's doesn't.
	/// </summary>
	[Fact]
	public void SalonDayEarnsDepositsAndIsLoadedOnTheNextStart()
	{
		using HostDriver d = new HostDriver();
		LUFAPI.StandIn.SignIn("player");
		d.Start("web");
		d.Run("wait 3");
		// The balance before the day, kept to check the deposit against.
		int balance = LUFAPI.StandIn.Balance;
		// This seed's first customer wants the cut, so the scissors show.
		UnityEngine.Random.seed = 2;
		d.Click("DUG_btnPlay", 6);
		Assert.True(Visible("StyleLikeScreen"));
		// No audio button is drawn visibly over this screen.
		Assert.DoesNotContain(GUI.LastPass, r => r.StyleName.StartsWith("DUG_btnAudio") && r.Alpha > 0);
		// The first customer is the friend avatar, and the header bar shows its name.
		string friend = Facades<SalonControllerFacade>.Instance.CustomerAvatar.avatar.avatarName;
		Assert.Same(Facades<AvatarFacade>.Instance.getFriendAvatar(), Facades<SalonControllerFacade>.Instance.CustomerAvatar.avatar);
		Assert.Equal(friend, HostDriver.Button("DUG_headerBar").Text);

		d.Click("DUG_btnConfirm");
		Assert.True(Visible("IntroScreen"));
		// A move before play starts is no progress.
		d.Run("move 1020 5", "key Escape", "wait 1");
		// Escape skipped the intro and went straight to the wash game.
		Assert.True(Visible("MiniGameScreen"));
		Assert.False(Visible("IntroScreen"));
		Assert.Equal("wash", Game.miniGameMode);
		// The wash is done by holding, scrubbing and releasing.
		d.Run("hold 300 300");
		d.Scrub();
		d.Run("release");
		Assert.True(Visible("HairScreen"));

		// Clicks the tool button that matches the customer's wish. Any wish other than cut or
		// brush maps to the blow-dryer.
		d.Click(Game.targetGameItemH == "cut" ? "SLN_btnCut" : Game.targetGameItemH == "brush" ? "SLN_btnBrush" : "SLN_btnBlowdry");
		Assert.Equal(Game.targetGameItemH, Game.miniGameMode);
		Assert.Contains(GUI.LastPass, r => r.StyleName == "SLN_Scissors" && r.Alpha > 0);
		d.Scrub();
		d.Run("wait 2");
		// Using the wished tool counts as the correct hair choice and leads on to the stands.
		Assert.True(Game.didSelectCorrectHair);
		Assert.True(Visible("InGameScreen"));

		// Both stands are set to the wished accessory and lipstick, and confirming starts the
		// sweeping game.
		Pick(d, "AccessoryStand", "Accessories", Game.targetGameItemA);
		Pick(d, "LipstickStand", "Lipstick", Game.targetGameItemL);
		Assert.Equal(Game.targetGameItemA, Game.currentSelectedItemA);
		Assert.Equal(Game.targetGameItemL, Game.currentSelectedItemL);
		d.Click("DUG_btnConfirm");
		Assert.Equal("sweep", Game.miniGameMode);
		d.Scrub();
		// Finishing the sweep pays 1 for this customer.
		Assert.Equal(1, Game.playerCurrencyEarned);

		// The next customer walks in, so a different name is in the header.
		d.Run("wait 6");
		Assert.True(Visible("StyleLikeScreen"));
		Assert.NotEqual(friend, HostDriver.Button("DUG_headerBar").Text);

		// Waits one second at a time, up to 300 times, for the day's end. The bound keeps a day
		// that never ends from hanging the test.
		for (int i = 0; i < 300 && !Visible("TransitionScreen"); i++) d.Run("wait 1");
		d.Run("wait 1");
		// One second into the transition, the full-screen cover is fully opaque.
		Assert.Contains(GUI.LastPass, r => r.Kind.Contains("Texture") && r.Rect.width > Screen.width && r.Alpha == 1);
		d.Run("wait 4");
		Assert.False(Visible("TransitionScreen"));
		Assert.True(Visible("DaySummaryScreen"));
		Assert.Contains(GUI.LastPass, r => r.StyleName == "DUG_numberText" && r.Text == "1");
		Assert.Equal(balance + 1, LUFAPI.StandIn.Balance);
		// The wash, the hair game and the sweep make three.
		Assert.Contains("Mini Games Completed 3", d.Log);

		// The finished day unlocks Free Style.
		d.Click("DUG_btnConfirm");
		Assert.True(Visible("MainMenu"));
		Assert.NotNull(HostDriver.Button("DUG_btnFreestyle"));

		// Restart as the same user: the saved state restores Free Style, the first-go hint counts
		// as used and the score equals the deposited balance.
		d.Run("quit");
		d.Start("web");
		d.Run("wait 3");
		Assert.NotNull(HostDriver.Button("DUG_btnFreestyle"));
		Assert.False(Facades<HelpFacade>.Instance.needsHelp(HelpFacade.FIRST_GO));
		Assert.Equal(balance + 1, Player.Score);

		// Another user gets neither that save nor that balance.
		d.Run("quit");
		LUFAPI.StandIn.SignIn("bea");
		d.Start("web");
		d.Run("wait 3");
		Assert.Null(HostDriver.Button("DUG_btnFreestyle"));
		Assert.Equal(0, Player.Score);
		Assert.DoesNotContain("Exception", d.Log);
	}

	/// <summary>Opens a stand's carousel, turns it to the item and picks it.</summary>
	static void Pick(HostDriver d, string stand, string carousel, string item)
	{
		d.ClickWorld(stand);
		Assert.True(Visible("CarouselScreen"));
		CarouselItem[] items = Game.carouselItems[carousel];
		// The click count is the item's offset from the middle index, wrapped into 0 to length
		// minus 1. With 5 items, index 1 gives (1 - 2 + 5) % 5 = 4 clicks and index 2 gives 0.
		int turns = (Array.FindIndex(items, i => i.name == item) - items.Length / 2 + items.Length) % items.Length;
		for (int i = 0; i < turns; i++) d.Click("DUG_btnMoveLeft", 0.2f);
		d.Click("DUG_btnConfirm", 2.5f);
	}

	/// <summary>
	/// Free style on the phone after an earlier game (its save in PlayerPrefs, 2 to spend): dress the worker,
	/// buy one hair and be refused the next, save with a picture; the next start loads what was saved.
	/// </summary>
	[Fact]
	public void FreeStyleDressesBuysSavesAndIsLoadedOnTheNextStart()
	{
		using HostDriver d = new HostDriver();
		// The earlier save marks only the main-menu Play hint as used and leaves 2 to spend. The
		// phone start reads both from PlayerPrefs.
		PlayerPrefs.SetString("SalonGame", "<save><helpFacade>MAIN_MENU_PLAY</helpFacade></save>");
		PlayerPrefs.SetInt("GameBalance", 2);
		PlayerPrefs.Save();
		d.Start("phone");
		d.Run("wait 3");
		Assert.Equal(2, Player.Score);
		d.Click("DUG_btnFreestyle", 3);
		Assert.True(Visible("FreeStyleScreen"));

		d.ClickWorld("Avatar_Worker", 1);
		Assert.True(Visible("CarouselScreen"));
		CarouselItem[] hairs = Game.carouselItems["Hairs"];
		// Buying the hair shown first unlocks H_Dad_Hair and costs 1 of the 2.
		d.Click("DUG_btnPurchase");
		Assert.False(hairs.Single(h => h.name == "H_Dad_Hair").isLocked);
		Assert.Equal(1, Player.Score);
		// The next hair stays locked and the score is untouched: the purchase is refused.
		d.Click("DUG_btnMoveLeft");
		d.Click("DUG_btnPurchaseLocked");
		Assert.True(hairs.Single(h => h.name == "H_Bowl_Cut").isLocked);
		Assert.Equal(1, Player.Score);
		// Moving back to the bought hair and confirming puts it on the worker.
		d.Click("DUG_btnMoveRight");
		d.Click("DUG_btnConfirm", 2.5f);
		Assert.True(Visible("FreeStyleScreen"));
		Assert.Equal("H_Dad_Hair", Worker.avatar.Hair.MeshName);

		d.ClickWorld("AccessoryStand");
		d.Click("DUG_btnMoveRight");
		d.Click("DUG_btnConfirm", 2.5f);
		Assert.Equal("A_Flowerpin1", Worker.avatar.hairAccessoryName);
		d.ClickWorld("LipstickStand");
		d.Click("DUG_btnMoveRight");
		d.Click("DUG_btnConfirm", 2.5f);
		// The lipstick colour is taken from the lip palette and lands in the third face colour.
		Assert.Equal(Game.lipPalette.getColor(4), Worker.avatar.faceColors[2]);

		// Confirming saves: a picture of the avatar is taken, and the common save holds the hair
		// by its id and the accessory by name.
		d.Click("DUG_btnConfirm");
		Assert.True(Visible("MainMenu"));
		Assert.NotEmpty(Player.avatarImage);
		Assert.Contains("<id>hair_dad</id>", PlayerPrefs.GetString("SaveCommonGame"));
		Assert.Contains("<ha>A_Flowerpin1</ha>", PlayerPrefs.GetString("SaveCommonGame"));

		// After a restart the bought hair is still unlocked, the Free Style hint counts as used
		// and the spent balance is kept.
		d.Run("quit");
		d.Start("phone");
		d.Run("wait 3");
		Assert.False(Game.carouselItems["Hairs"].Single(h => h.name == "H_Dad_Hair").isLocked);
		Assert.False(Facades<HelpFacade>.Instance.needsHelp(HelpFacade.MAIN_MENU_CUSTOM));
		Assert.Equal(1, Player.Score);
		Assert.DoesNotContain("Exception", d.Log);
	}

	[Fact]
	public void CheatScreenFromItsEventDressesTheCustomerAndGoesBack()
	{
		using HostDriver d = new HostDriver();
		d.Start("phone");
		d.Run("wait 3");
		// The cheat screen is opened by dispatching its event.
		FacadeManager.Instance.dispatchEvent("Salon.cheatView");
		d.Run("wait 1");
		Assert.True(Visible("CheatScreen"));
		GameItem_Avatar customer = Facades<SalonControllerFacade>.Instance.CustomerAvatar;
		string before = customer.avatar.saveString();
		// Moving right changes the customer's look, which shows as a different save string.
		d.Click("DUG_btnMoveRight");
		Assert.NotEqual(before, customer.avatar.saveString());
		d.Click("DUG_btnExit");
		Assert.False(Visible("CheatScreen"));
		// Opened a second time, the screen draws the compare background fully opaque.
		FacadeManager.Instance.dispatchEvent("Salon.cheatView");
		d.Run("wait 1");
		Assert.Contains(GUI.LastPass, r => r.StyleName == "DUG_compareBG" && r.Alpha == 1);
		Assert.DoesNotContain("Exception", d.Log);
	}
}
