/*
 * Runs the main menu screen. init builds a logo group parked off screen and two help arrows.
 * showScreen resets the button flags, slides the logo in, and shows the arrows once the HUD has
 * appeared. A button press records analytics, stores the chosen destination in navigation and
 * starts hideScreen. When the HUD hide animation ends, hideComplete reads navigation and starts
 * freestyle or a new game, or dispatches an event to another screen, so navigation must be set
 * before hideScreen is called.
 */
using System;
using System.Xml.Serialization;
using System.Linq;
using UnityEngine;
using DeepThought;

public class MainMenu : FriendsScreen {
  private ComponentGroup logoGrp;
  private ButtonSuperclass btnLogo;

  /// <summary>
  /// Destination chosen on this screen. An empty value means the screen just hides and hideComplete
  /// starts nothing.
  /// </summary>
  private string navigation = string.Empty;

  private Rect logo_ONSCREEN = new Rect(0, 0, Screen.width, Screen.height);
  /// <summary>
  /// Same size as logo_ONSCREEN but 200 pixels higher; the logo group tweens between these two
  /// rects.
  /// </summary>
  private Rect logo_OFFSCREEN = new Rect(0, -200, Screen.width, Screen.height);

  private HelpArrowComponent helpArrowPlay;
  private HelpArrowComponent helpArrowCustom;

  public MainMenu() {}

  public override void init() {
    screenName = "MainMenu";
    base.init();

    // Screen BG
    logoGrp = createGroup("logoGrp", logo_OFFSCREEN, "DUG_empty");
    btnLogo = logoGrp.createButton("btnLogo",
                                   new Rect(5, 5, 176, 62),
                                   "DUG_FriendsLogo",
                                   string.Empty,
                                   onButtonPress);

    // Each arrow is registered as a component group before its init call; showScreen then sets
    // both alphas to zero.
    helpArrowPlay = HelpArrowComponent.create();
    addComponentGroup(helpArrowPlay);
    helpArrowPlay.init("helpArrowPlay",
                       this,
                       new Rect(595, 320, 52, 46),
                       string.Empty,
                       skinPath,
                       "CAF_helpArrow");
    helpArrowCustom = HelpArrowComponent.create();
    addComponentGroup(helpArrowCustom);
    helpArrowCustom.init("helpArrowCustom",
                         this,
                         new Rect(55, 320, 52, 46),
                         string.Empty,
                         skinPath,
                         "CAF_helpArrow");
  }

  public override void showScreen() {
    base.showScreen();

    reset();

    // Clears any choice left over from the screen's last visit.
    navigation = string.Empty;
    doDisplayScore = true;
    // The freestyle (back) button appears only after a game has been played, and hudShown uses the
    // same flag to gate the custom arrow.
    doDisplayBack = gameControllerFacade.hasPlayedGame;
    doDisplaySubmit = true;

    // Standalone builds get no hint/map button; only they show the logo link button.
    if (FriendsGameSceneFacade.IS_STANDALONE == false) {
      doDisplayHint = true;
      setMapButton();
    }
    setPlayButton();
    setFreestyleButton();
    btnLogo.setVisiblity(FriendsGameSceneFacade.IS_STANDALONE);

    logoGrp.move(logo_ONSCREEN, tweenSpeed, null);

    // The arrows start transparent and are shown only from hudShown, after the HUD finishes
    // appearing.
    helpArrowPlay.currentAlpha = 0.0f;
    helpArrowCustom.currentAlpha = 0.0f;
    showHud(hudShown);
  }

  /// <summary>
  /// Callback for showHud: shows each arrow only while its help entry is still needed.
  /// </summary>
  void hudShown() {
    if (helpFacade.needsHelp(HelpFacade.MAIN_MENU_PLAY)) {
      helpArrowPlay.show();
    }
    if (doDisplayBack && helpFacade.needsHelp(HelpFacade.MAIN_MENU_CUSTOM)) {
      helpArrowCustom.show();
    }
  }

  public override void receiveEvent(TreeItem eventTreeItem) {
    base.receiveEvent(eventTreeItem);

    string eventName = eventTreeItem.getItem("event").Value.String;
    switch (eventName) {
    case "hideMenu":
      // Clearing navigation makes hideComplete dispatch nothing, so the menu closes without moving
      // to another screen.
      navigation = string.Empty;
      hideScreen();
      break;
    }
  }

  public override void onButtonPress(ButtonSuperclass btnPressed) {
    switch (btnPressed.name) {
    case "btnLogo": {
      AnalyticsWrapper.Custom("Home Screen",
                              "LEGO Friends Logo link");
      AnalyticsWrapper.ForceSend();

      // The logo opens the URL stored under config.logoUrl.
      string url = FacadeManager.Instance.getItem("config.logoUrl").Value.String;
      Debug.Log(url);
      Application.OpenURL(url);
      break;
    }
    case "btnSubmit": // Play
      Debug.Log("Analytics - Play");
      AnalyticsWrapper.Play();
      AnalyticsWrapper.Custom("Home Screen",
                              "Play Button");
      AnalyticsWrapper.ForceSend();
      navigation = "game";
      hideScreen();
      // Marking the help as used makes update hide this arrow and keeps it hidden on later visits.
      helpFacade.usedHelp(HelpFacade.MAIN_MENU_PLAY);
      break;
    // btnBack serves as the freestyle button on this screen.
    case "btnBack": // Free Custom
      Debug.Log("Analytics - Play");
      AnalyticsWrapper.Play();
      AnalyticsWrapper.Custom("Home Screen",
                              "Freestyle Button");
      AnalyticsWrapper.ForceSend();
      navigation = "cust";
      hideScreen();
      helpFacade.usedHelp(HelpFacade.MAIN_MENU_CUSTOM);
      break;
    case "btnHint":
      navigation = "map";
      hideScreen();
      break;
    }
  }

  public override void update(int elapsedTime) {
    base.update(elapsedTime);

    if (isVisible == false) {
      return ;
    }

    if (helpFacade.needsHelp(HelpFacade.MAIN_MENU_PLAY) == false) {
      helpArrowPlay.hide();
    }
    if (helpFacade.needsHelp(HelpFacade.MAIN_MENU_CUSTOM) == false) {
      helpArrowCustom.hide();
    }

    // Unity's mouse y counts up from the bottom, while the button boxes count down from the top.
    // For example, with a height of 600 a mouse y of 100 becomes 500.
    Vector2 mousePos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
    bool overBackButton = (doDisplayBack && btnBack.containingBox.Contains(mousePos));
    bool overPlayButton = (doDisplaySubmit && btnSubmit.containingBox.Contains(mousePos));
    // Clicks are flagged unsafe only while the pointer is over a visible play or freestyle button.
    gameControllerFacade.isSafeToClick = !(overBackButton || overPlayButton);
  }

  public override void hideScreen() {
    // base.hideScreen is not called here; it runs in hideComplete once the HUD has hidden.
    hideHud(hideComplete);
    logoGrp.move(logo_OFFSCREEN, tweenSpeed, null);

    helpArrowPlay.hide();
    helpArrowCustom.hide();
  }

  void hideComplete() {
    base.hideScreen();

    switch (navigation) {
    case "cust":
      gameControllerFacade.startFreeStyle();
      break;
    case "game":
      // A new game starts at once when standalone, already asked to sign in, or signed in.
      // Otherwise the login confirm screen is shown instead.
      if (FriendsGameSceneFacade.IS_STANDALONE ||
          (gameSceneFacade.hasAskedToSignIn || LegoAPI.Instance.IsSignedIn)) {
        gameControllerFacade.startNewGame();
      } else {
        dispatchEvent("Salon.showLoginConfirmScreen");
      }
      break;
    case "cheat":
      dispatchEvent("Salon.cheatView");
      break;
    case "map":
      dispatchEvent("Salon.mapView");
      break;
    }
  }
}
