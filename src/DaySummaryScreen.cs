/*
 * Shows the end-of-day result. On show it loads the currency earned into a number display over a
 * star graphic, sends analytics, slides the star and HUD in and saves the salon game. The number
 * display has no tween of its own, so update copies the star group's box into it each frame and
 * the two move together. Pressing submit tweens the HUD, timer and star out. Only when the HUD
 * tween ends does the screen hide and the game controller learn that the summary is finished.
 */
using UnityEngine;
using DeepThought;

public class DaySummaryScreen : FriendsScreen
{
		
	private static Vector2 summaryPanelSize = new Vector2 (372, 155);
	private static Vector2 scoreSize = new Vector2(127, 134);
	private static Vector2 currencyIconSize = scoreSize * 0.75f;
	private static Vector2 equalsSize = new Vector2(41, 37);
	/// <summary>
	/// Static initialisers run in textual order, so the sizes above must stay declared first or
	/// these gaps would be built from zero vectors. Worked: icons are 127 * 0.75 = 95.25 wide, so
	/// (372 - 190.5) / 3 = 60.5, and gap + icon + gap + icon + gap fills the 372-wide panel.
	/// </summary>
	private static float imageGapX = (summaryPanelSize.x - currencyIconSize.x * 2) / 3;
	private static float imageGapY = (summaryPanelSize.y - currencyIconSize.y * 2) / 5;
	private static float BUTTON_PADDING = 5;
	
	// Image tags that get used for translating from day summary
	// condition and payment to a string used to get the image
	// from tribe
	private const string SUMMARY_PANEL_STYLE = "DUG_codeResultPanel";
		
	private const string EQUALS_STYLE = "CAF_equals";
	private const string TEXT_STYLE = "DUG_inputText";
	private const string CURRENCY_ICON_STYLE = "DUG_score";
	private const string CAFE_EARNINGS_ICON_STYLE = "DUG_itemCountTops";
	private const string WAGES_ICON_STYLE = "DUG_itemCountShoes";
	
	private ButtonSuperclass btnHeader;
	private ButtonSuperclass btnStar;
	private ComponentGroup starGrp;
	
	/// <summary>
	/// Read from Screen when the object is built; the offscreen rect is the same box pushed 600 px
	/// down, and starGrp tweens between the two.
	/// </summary>
	private Rect star_ONSCREEN = new Rect(0f, 0f, Screen.width, Screen.height);
	private Rect star_OFFSCREEN = new Rect(0f, 600f, Screen.width, Screen.height);
	
	// image positions
	private Rect summary2PanelRect = new Rect(Screen.width / 2f - summaryPanelSize.x / 2, Screen.height / 2f, summaryPanelSize.x, summaryPanelSize.y);
	private Rect titleTextRect = new Rect(0, 0, summaryPanelSize.x, imageGapY * 2);
	private Rect equalsRect = new Rect(summaryPanelSize.x / 2 - equalsSize.x / 2, summaryPanelSize.y / 2 - equalsSize.y / 2, equalsSize.x, equalsSize.y);
	private Rect currencyIconRect = new Rect(imageGapX * 2 + currencyIconSize.x, summaryPanelSize.y / 2 - currencyIconSize.y / 2, currencyIconSize.x, currencyIconSize.y);
	private Rect customerIconRect = new Rect(imageGapX, summaryPanelSize.y / 2 - currencyIconSize.y / 2, currencyIconSize.x, currencyIconSize.y);
	private Rect difficultyIconRect = new Rect(imageGapX, summaryPanelSize.y / 2 - currencyIconSize.y / 2, currencyIconSize.x, currencyIconSize.y);
	
	protected NumberComponent moneyGrp;
	
	public DaySummaryScreen()
	{
	}
	
	#region Initialisation & Setup
	
	/**
	 * Create all the display groups and pass it to components
	 */
	public override void init ()
	{
		this.screenName = "DaySummaryScreen";
		
		base.init();

		// Runs after base.init, so it replaces the skin path that base.init assigned.
		this.skinPath = Facades<ScreenFacade>.Instance.defaultSkinPath;
		
		float headerWidth = 373;
		float headerHeight = 48;
		float starHeight = 141;
		float starWidth = 145;
		
		string headerString = "Well Done!";
		// The built-in header text stays when the localisation item is missing.
		TreeItem headerStringTreeItem = FacadeManager.Instance.getItem("localisation.dressUp.success");
		if (headerStringTreeItem != null)
		{
			headerString = headerStringTreeItem.Value.String;
		}
		
		btnHeader = scoreGrp.createButton("btnHeader", new Rect(centreX-(headerWidth/2), 10, headerWidth, headerHeight), "DUG_headerBar", headerString, null);
		
		starGrp = createGroup("starGrp", this.star_OFFSCREEN, "DUG_empty");
		btnStar = starGrp.createButton("btnStar", new Rect(centreX-(starWidth/2), centerY-(starHeight/2), starWidth, starHeight), "CAF_moneyStar", string.Empty, null);
		
		moneyGrp = new NumberComponent();
		addComponentGroup(moneyGrp);
		moneyGrp.init("moneyGrp", this, this.star_OFFSCREEN, SKIN_PATH, "DUG_empty");
		// Uses the star button's rect shifted 5 px down, so the number lines up with the star.
		moneyGrp.area = new Rect(centreX-(starWidth/2), centerY-(starHeight/2) + 5, starWidth, starHeight);
	}
	
	public override void update(int elapsedTime)
	{
		base.update(elapsedTime);	
			
		moneyGrp.containingBox = starGrp.containingBox;
	}
	
	#endregion
	
	// Button has been pressed
	// Allows the same function to be used across all buttons
	public override void onButtonPress(ButtonSuperclass btnPressed)
	{
		// Does not call the base handler, so only btnSubmit, including the N key shortcut replayed
		// by the base update, acts on this screen.
		switch (btnPressed.name)
		{
			case "btnSubmit":
				doShowScoreEffect = false;
				hideScreen();
				break;		
		}
	}
	
	#region Show n Hide	
	
	public override void showScreen()
	{
		base.showScreen();
		
		reset();
		
		moneyGrp.NumberValue = gameControllerFacade.playerCurrencyEarned;
		Debug.LogWarning("Mini Games Completed " + gameControllerFacade.numberOfMiniGamesPlayed );
		AnalyticsWrapper.Custom("Game Screen", "Mini Games Completed " + gameControllerFacade.numberOfMiniGamesPlayed);
		AnalyticsWrapper.Custom("Result Screen", "Money Won " + moneyGrp.NumberValue);
		AnalyticsWrapper.ForceSend();
		
		starGrp.move(star_ONSCREEN, tweenSpeed, null);
		doDisplaySubmit = true;
		doDisplayScore = true;
		showHud();
		hideAction();
		// The save starts on show, before the player presses anything.
		gameSceneFacade.saveSalonGame();
    }
	
	public override void hideScreen()
	{
		dispatchEvent("Salon.stopMenuEffects");
		// hideComplete is handed to hideHud, so it runs when the HUD tween finishes rather than
		// straight away.
		hideHud(hideComplete);
		hideTimer();
		starGrp.move(star_OFFSCREEN, tweenSpeed, null);
	}
	
	
	private void hideComplete() {
		base.hideScreen();
		gameControllerFacade.summaryScreenFinished();		
    }
			
	#endregion
}
