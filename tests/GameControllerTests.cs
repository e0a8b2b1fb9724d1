/*
 * Tests the salon game controller without a scene. Start resets the data tree with optional extra
 * XML, passes the salon event names to Unit.Events and returns a running controller. The tests
 * cover scoring after a mini-game, the day timer's end and summary, and saving and loading of
 * unlocked carousel items. Results are read from playerCurrencyEarned, EventLog.Names and screen
 * visibility.
 */
using System.Collections.Generic;
using DeepThought;
using UnityEngine;
using Xunit;

public class GameControllerTests
{
	static GameControllerFacade Start(string extraXml)
	{
		Unit.Reset("<data>" + extraXml + "</data>");
		Unit.Events("Salon.customerSuccess", "Salon.customerFail", "Salon.spawnNextCustomer",
			"Salon.hairGame", "Salon.dayEnd", "Salon.showDaySummaryScreen", "Salon.playTickTock");
		return new GameControllerFacade { isGameRunning = true };
	}

	[Fact]
	public void SweepScoresOnlyAMatchingAccessoryAndLipstick()
	{
		GameControllerFacade game = Start(string.Empty);
		game.miniGameMode = "sweep";
		game.targetGameItemA = game.currentSelectedItemA = "Hat";
		game.targetGameItemL = game.currentSelectedItemL = "Lipstick2";
		game.miniGameFinished();
		game.currentSelectedItemL = "Lipstick3";
		game.miniGameFinished();
		game.miniGameMode = "wash";
		game.miniGameFinished();
		game.isGameRunning = false;
		game.miniGameFinished();
		// Only the first call scores: both items match there. The lipstick mismatch fails the
		// customer, wash mode moves on to hairGame, and a stopped game records nothing.
		Assert.Equal(1, game.playerCurrencyEarned);
		Assert.Equal(new[] { "Salon.customerSuccess", "Salon.spawnNextCustomer", "Salon.customerFail", "Salon.spawnNextCustomer", "Salon.hairGame" }, EventLog.Names);
	}

	[Fact]
	public void TheDayEndsWhenTheTimerRunsOutThenShowsTheSummaryOnce()
	{
		GameControllerFacade game = Start("<screens type=\"ScreenFacade\"><hud type=\"ScreenSuperclass\"/></screens>");
		FacadeManager.Instance.SetScreenFacade((ScreenFacade)Unit.Item("screens"));
		ScreenSuperclass hud = (ScreenSuperclass)Unit.Item("screens.hud");
		hud.showScreen();
		game.gameTime = 20f;
		game.isTimeRunning = true;
		Time.deltaTime = 0.5f;
		for (int i = 0; i < 40; i++)
		{
			// 20 seconds at 0.5 per frame reaches zero after 40 frames, with the tick-tock played
			// once on the way.
			game.update();
		}
		Assert.Equal(new[] { "Salon.playTickTock" }, EventLog.Names);
		Assert.True(hud.isVisible);
		game.update();
		// The 41st frame ends the day, hiding the HUD and stopping the game.
		Assert.Equal(new[] { "Salon.playTickTock", "Salon.dayEnd" }, EventLog.Names);
		Assert.False(hud.isVisible);
		Assert.Equal(1, game.playerCurrencyEarned);
		Assert.False(game.isGameRunning);
		for (int i = 0; i < 20; i++)
		{
			// The summary screen event is raised once within the next ten seconds.
			game.update();
		}
		Assert.Equal(new[] { "Salon.playTickTock", "Salon.dayEnd", "Salon.showDaySummaryScreen" }, EventLog.Names);
	}

	static Dictionary<string, CarouselItem[]> Carousel(string prefix)
	{
		// Each facade gets its own prefix, so both trees coexist. Accessories hold three locked
		// items and Lipsticks one, and the arrays are keyed by category id.
		FacadeManager.Instance.XMLData.addXMLFromString("<data><" + prefix + ">" +
			"<Accessories><a>Hat<isLocked>true</isLocked></a><b>Bow<isLocked>true</isLocked></b><c>Cap<isLocked>true</isLocked></c></Accessories>" +
			"<Lipsticks><a>Lipstick1<isLocked>true</isLocked></a></Lipsticks></" + prefix + "></data>");
		Dictionary<string, CarouselItem[]> items = new Dictionary<string, CarouselItem[]>();
		foreach (TreeItem category in Unit.Item(prefix).items)
		{
			List<CarouselItem> list = new List<CarouselItem>();
			foreach (TreeItem item in category.items)
			{
				list.Add(new CarouselItem(item));
			}
			items.Add(category.getId(), list.ToArray());
		}
		return items;
	}

	[Fact]
	public void UnlockedCarouselItemsSurviveASaveAndLoad()
	{
		GameControllerFacade saved = Start(string.Empty);
		saved.carouselItems = Carousel("before");
		saved.carouselItems["Accessories"][0].isLocked = false;
		saved.carouselItems["Accessories"][2].isLocked = false;
		string save = saved.saveXmlStringForSalon();
		// Each category lists its unlocked names joined by commas, and a category with none gives
		// an empty element.
		Assert.Equal("<salon><Accessories>Hat,Cap</Accessories><Lipsticks></Lipsticks></salon>", save);

		GameControllerFacade loaded = new GameControllerFacade { carouselItems = Carousel("after") };
		loaded.loadXmlStringForSalon(save);
		// Loading unlocks Hat and Cap by name, while Bow and the lipstick stay locked.
		Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(loaded.carouselItems["Accessories"], i => i.isLocked));
		Assert.True(loaded.carouselItems["Lipsticks"][0].isLocked);
	}
}
