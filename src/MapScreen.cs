/*
 * Shows a map screen whose location buttons open URLs read from config.mapLinks. init builds the
 * background and the map, fills links, and creates play buttons named after their link keys, so
 * onButtonPress can look up the URL by button name. The stable button exists only when its link is
 * non-empty. update tracks which play button the pointer is over to play a rollover sound. The
 * back button hides the HUD, and its callback hides the screen and returns to the menus.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using UnityEngine;
using DeepThought;

public class MapScreen : FriendsScreen {
  private Rect backgroundRect = new Rect(0, 0, Screen.width, Screen.height);

  private ComponentGroup screenBG;
  private ComponentGroup mapBG;
  private ComponentGroup dressUpBG;
  private ComponentGroup cafeBG;
  private ComponentGroup salonBG;
  private ComponentGroup stableBG;

  private Rect mapRect;

  private ButtonSuperclass btnPlayCafe;
  private ButtonSuperclass btnPlayDressUp;
  private ButtonSuperclass btnPlaySalon;
  private ButtonSuperclass btnPlayStable;

  private List<ButtonSuperclass> playButtons;

  /// <summary>
  /// Keys are DressUp, Cafe, Salon and Stable. A key whose config child is missing maps to an empty
  /// string.
  /// </summary>
  private Dictionary<string, string> links;
  private bool useEmbededLogin;

  /// <summary>
  /// Name of the play button under the pointer in the previous update, or empty if none.
  /// </summary>
  private string lastButtonName = string.Empty;
  private bool lastFrameOverScreenHud = false;

  public MapScreen() {}

  public override void init() {
    FriendsScreen.SCREEN_NAME = "mapScreen";
    base.init();

    // Screen BG
    screenBG = createGroup("mainPanel", backgroundRect, "DUG_popUpBG");
    // Swaps the display indices of actionGrp and the new background group, exchanging their draw
    // order.
    int actionIndex = actionGrp.displayIndex;
    actionGrp.displayIndex = screenBG.displayIndex;
    screenBG.displayIndex = actionIndex;

    mapRect = backgroundRect;
    mapBG = screenBG.createGroup("mapBG", mapRect, "GEN_mapBG");

    links = new Dictionary<string, string>();
    TreeItem linkList = FacadeManager.Instance.getItem("config.mapLinks");
    // Without config.mapLinks the dictionary stays empty. No button then opens a URL, and the
    // stable is shown locked with no button.
    if (linkList != null) {
      links.Add("DressUp", (linkList.getItem("DressUp") == null) ? string.Empty : linkList.getItem("DressUp").Value.String);
      links.Add("Cafe", (linkList.getItem("Cafe") == null) ? string.Empty : linkList.getItem("Cafe").Value.String);
      links.Add("Salon", (linkList.getItem("Salon") == null) ? string.Empty : linkList.getItem("Salon").Value.String);
      links.Add("Stable", (linkList.getItem("Stable") == null) ? string.Empty : linkList.getItem("Stable").Value.String);
    }
    playButtons = new List<ButtonSuperclass>();
    dressUpBG = mapBG.createGroup("dressUpBG", new Rect(495, 107, 135, 156), "GEN_dressUpBG");
    // The button name doubles as the key into links.
    btnPlayDressUp = mapBG.createButton("DressUp", new Rect(535, 201, 58, 60), "GEN_btnMapPlay", string.Empty, onButtonPress); playButtons.Add(btnPlayDressUp);

    cafeBG = mapBG.createGroup("cafeBG", new Rect(363, 287, 122, 119), "GEN_cafeBG");
    btnPlayCafe = mapBG.createButton("Cafe", new Rect(393, 365, 58, 60), "GEN_btnMapPlay", string.Empty, onButtonPress); playButtons.Add(btnPlayCafe);

    salonBG = mapBG.createGroup("salonBG", new Rect(175, 82, 114, 105), "GEN_salonBG");

    // An absent or empty Stable link gives a locked texture and no play button.
    bool hasStableLink = links.ContainsKey("Stable") && links["Stable"].Length > 0;
    string stableTexture = (hasStableLink == false) ? "GEN_stableBGLocked" : "GEN_stableBG";
    stableBG = mapBG.createGroup("stableBG", new Rect(128, 253, 140, 124), stableTexture);
    if (hasStableLink) {
      btnPlayStable = mapBG.createButton("Stable", new Rect(168, 334, 58, 60), "GEN_btnMapPlay", string.Empty, onButtonPress); playButtons.Add(btnPlayStable);
    }
  }

  public override void showScreen() {
    base.showScreen();

    // Clicks stay flagged unsafe the whole time the map is shown.
    gameControllerFacade.isSafeToClick = false;
    doDisplayBack = true;
    setBackButon();
    showAction();
  }

  public override void update(int elapsedTime) {
    base.update(elapsedTime);

    if (isVisible == false) {
      return ;
    }
    Vector2 mousePos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

    string overButtonName = string.Empty;
    // If boxes overlap, the last matching button in the list wins.
    foreach (ButtonSuperclass playButton in playButtons) {
      if (playButton.containingBox.Contains(mousePos)) {
        overButtonName = playButton.name;
      }
    }

    // The sound plays only on entering a different button, never on leaving one. For example,
    // None→Cafe plays once, Cafe→None plays nothing, and Cafe→DressUp plays again.
    if (overButtonName != lastButtonName && overButtonName.Length > 0) {
      playRolloverSound();
    }

    lastButtonName = overButtonName;
  }

  public override void onButtonPress(ButtonSuperclass btnPressed) {
    switch (btnPressed.name) {
    case "btnBack":
      hideHud(hideComplete);
      break;
    }
    // Checked for every button press. btnBack is not a link key, so it only hides.
    if (links.ContainsKey(btnPressed.name)) {
      Debug.LogWarning(links[btnPressed.name]);
      Application.OpenURL(links[btnPressed.name]);
    }
  }

  /// <summary>
  /// Runs after the HUD hides: the screen hides, then main-menu and game-menu events are dispatched
  /// in that order.
  /// </summary>
  void hideComplete() {
    hideScreen();
    dispatchEvent("Salon.showMainMenu");
    dispatchEvent("Salon.startGameMenu");
  }
}
