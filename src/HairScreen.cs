/*
 * Shows the hair tool menu: three buttons (cut, brush, blowdry) in a row along the bottom, with a
 * help arrow and rollover sounds. showScreen slides the buttons on and shows the HUD. Once the HUD
 * is shown, the arrow appears over the target tool, but only while first-go help is still needed.
 * A press stores the chosen tool in navigation and starts hiding. After the HUD finishes hiding,
 * hideComplete dispatches "Salon.playGame_" plus that tool, unless the game is ending. update
 * compares the mouse with each button's box every frame to play a rollover sound when the hover
 * target changes.
 */
using System;
using UnityEngine;
using DeepThought;

public class HairScreen : FriendsScreen
{
    #region Private Variables
    // Constants
    private static Vector2 btnSize = new Vector2(106, 106);
    private static Vector2 helpSize = new Vector2(52, 46);
    private const float BUTTON_GAP = 10f;
    
    
    // Components
    private ComponentGroup btnGroup;
    private ButtonSuperclass[] hairButtons;
    private ButtonSuperclass btnCut;
    private ButtonSuperclass btnBrush;
    private ButtonSuperclass btnBlowdry;
    private HelpArrowComponent helpArrowFirst;
    
    // Other
    private Rect cutRect = new Rect(Screen.width * 0.5f - (btnSize.x * 1.5f + BUTTON_GAP), Screen.height - btnSize.y - BUTTON_GAP, btnSize.x, btnSize.y);
    private Rect brushRect = new Rect(Screen.width * 0.5f - btnSize.x * 0.5f, Screen.height - btnSize.y - BUTTON_GAP, btnSize.x, btnSize.y);
    private Rect blowdryRect = new Rect(Screen.width * 0.5f + (btnSize.x * 0.5f + BUTTON_GAP), Screen.height - btnSize.y - BUTTON_GAP, btnSize.x, btnSize.y);
    private Rect screenSize = new Rect(0, 0, Screen.width, Screen.height);
    /// <summary>
    /// Tool chosen by the last press ("cut", "brush" or "blowdry"). Empty means there is no pending
    /// navigation.
    /// </summary>
    private string navigation = string.Empty;
    /// <summary>
    /// Name of the button under the mouse on the previous update, or empty when none, used to
    /// detect a change of hover.
    /// </summary>
    private string lastButtonName = string.Empty;
    #endregion

    #region Constructor
    #endregion

    #region Init
    public override void init()
    {
		screenName = "HairScreen";

        base.init();
        // The group is created at the offscreen position and slides on only when showScreen runs.
        btnGroup = createGroup("btnGroup", action_OFFSCREEN, "DUG_empty");
        btnCut = btnGroup.createButton("btnCut", cutRect, "SLN_btnCut", string.Empty, onButtonPress);
        btnBrush = btnGroup.createButton("btnBrush", brushRect, "SLN_btnBrush", string.Empty, onButtonPress);
        btnBlowdry = btnGroup.createButton("btnBlowdry", blowdryRect, "SLN_btnBlowdry", string.Empty, onButtonPress);
        // Array of the three tool buttons, which update scans for hovering.
        hairButtons = new ButtonSuperclass[]{btnCut, btnBrush, btnBlowdry};
        
        helpArrowFirst = HelpArrowComponent.create();
        addComponentGroup(helpArrowFirst);
        // The arrow rect starts at the origin, because showScreen sets its real position each time
        // the screen opens.
        helpArrowFirst.init("helpArrowFirst", this, new Rect(0, 0, helpSize.x, helpSize.y), string.Empty, skinPath, "CAF_helpArrow");
    }
    #endregion

    #region Event Handling

    public override void showScreen()
    {
        base.showScreen();
        reset();

        // The arrow is kept invisible until hudShown decides whether to show it.
        helpArrowFirst.currentAlpha = 0;
        gameControllerFacade.isSafeToClick = false;
        Vector2 arrowTarget = new Vector2(cutRect.x, cutRect.y);
        // Any value other than "blowdry" or "brush", including "cut", leaves the arrow over the
        // cut button.
        switch (gameControllerFacade.targetGameItemH)
        {
            case "blowdry":
                arrowTarget.x = blowdryRect.x;
                break;
            case "brush":
                arrowTarget.x = brushRect.x;
                break;

        }
        // Centres the 52-pixel arrow over the 106-pixel button (+27) and raises it by half its
        // height (−23). Example for brush: x = W/2−26, y = H−139.
        arrowTarget.x += btnSize.x / 2 - helpSize.x / 2;
        arrowTarget.y -= helpSize.y / 2;
        helpArrowFirst.position = arrowTarget;

        doDisplayScore = false;
        doDisplayTimer = true;
        doDisplayHint = true;

        showTimer();
        // hudShown is passed as the callback, so the help arrow can only appear after the HUD has
        // finished showing.
        showHud(hudShown);
        btnGroup.move(action_ONSCREEN, tweenSpeed);
    }

    private void hudShown()
    {
        // The arrow appears only while FIRST_GO help is still needed. hideComplete marks that help
        // as used after the first tool is chosen.
        if (helpFacade.needsHelp(HelpFacade.FIRST_GO))
        {
            helpArrowFirst.show(); 
        }
    }

    public override void onButtonPress(ButtonSuperclass btnPressed)
    {

        switch (btnPressed.name)
        {
            case "btnHint":
                dispatchEvent("Salon.showHint");
                break;
            case "btnCut":
                navigation = "cut";
                hideScreen();
                break;
            case "btnBrush":
                navigation = "brush";
                hideScreen();
                break;
            case "btnBlowdry":
                navigation = "blowdry";
                hideScreen();
                break;
        }
    }

    #endregion

    #region UpdateCalls
    public override void update(int elapsedTime)
	{
        base.update(elapsedTime);

        if (!isVisible) return;

        // Input.mousePosition counts y from the bottom while GUI rects count from the top.
        // Example: with H = 600, a mouse y of 50 becomes 550.
        Vector2 mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

        string currentRolloverButton = string.Empty;
        for (int i = 0; i < hairButtons.Length; i++)
        {
            if (hairButtons[i].containingBox.Contains(mousePosition))
            {
                currentRolloverButton = hairButtons[i].name;
            }
        }

        // Plays once when the pointer enters a button or moves straight to another one. Staying on
        // a button or leaving to empty space plays nothing.
        if (currentRolloverButton != lastButtonName && currentRolloverButton.Length > 0)
        {
            playRolloverSound();
        }

        lastButtonName = currentRolloverButton;
    }
    #endregion

    #region Drawing
    #endregion

    #region Tweens
    #endregion

    #region Local Event Handling

    /// <summary>
    /// The arrow and buttons animate away together. The real hide and the navigation dispatch wait
    /// for the HUD's hideComplete callback.
    /// </summary>
    public override void hideScreen()
    {
        helpArrowFirst.hide();
        btnGroup.move(action_OFFSCREEN, tweenSpeed);
        hideHud(hideComplete);
    }

    private void hideComplete()
    {
        base.hideScreen();

        // No event is sent when the screen closes without a tool press, or while the game is
        // ending. Example: after pressing brush, "Salon.playGame_brush" is dispatched.
        if (navigation.Length > 0 && !gameControllerFacade.isGameEnding)
        {
            helpFacade.usedHelp(HelpFacade.FIRST_GO);
            dispatchEvent("Salon.playGame_" + navigation);
            // Clearing the choice stops a later hide from sending the same game event again.
            navigation = string.Empty;
        }
    }
    #endregion

    #region Public Methods
    #endregion
}
