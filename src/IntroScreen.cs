/*
 * Shows the intro screen with the HUD's submit button set up as a skip button. Pressing it chooses
 * a skip event based on free-style mode and starts hiding. hideScreen dispatches that event at
 * once, before the HUD starts hiding, and base.hideScreen runs only in the HUD's completion
 * callback.
 */
using UnityEngine;
using DeepThought;

public class IntroScreen : FriendsScreen
{
    #region Private Variables
    // Constants
    
    // Components
    private ButtonSuperclass btnHeader;
    
    // Other
    private string finalEvent = string.Empty;
    #endregion

    #region Constructor
    #endregion

    #region Init
    public override void init()
    {
        screenName = "IntroScreen";
        base.init();
    }
    #endregion

    #region Event Handling

    public override void update(int elapsedTime)
    {
        base.update(elapsedTime);
    }

    public override void onButtonPress(ButtonSuperclass btnPressed)
    {
        switch (btnPressed.name)
        {
            case "btnSubmit":
                // Free style sends "Salon.skipFreeStyle". Otherwise the skip event is
                // "Salon.skipGame", and "Salon.introMoveCustomer" is dispatched immediately,
                // before the screen hides.
                if (gameControllerFacade.isFreeStyle) finalEvent = "Salon.skipFreeStyle";
                else
                {
                    finalEvent = "Salon.skipGame";
                    dispatchEvent("Salon.introMoveCustomer");
                }
                finalEvent = gameControllerFacade.isFreeStyle ? "Salon.skipFreeStyle" : "Salon.skipGame";
                hideScreen();
                break;
        }
    }

    public override void showScreen()
    {
        base.showScreen();
        reset();
        doDisplaySubmit = true;
        doDisplayScore = false;
        setSkipButon();
        showHud();
        // Cleared on show, so a hide without a press sends nothing.
        finalEvent = string.Empty;
    }

    #endregion

    #region UpdateCalls
    #endregion

    #region Drawing
    #endregion

    #region Tweens
    #endregion

    #region Local Event Handling

    public override void hideScreen()
    {
        // The event goes out before the HUD animation starts, and is cleared so it is sent once.
        if (finalEvent.Length > 0)
        {
            dispatchEvent(finalEvent);
        }
        finalEvent = string.Empty;

        hideHud(hideComplete);
    }

    private void hideComplete()
    {
        base.hideScreen();
    }
    #endregion

    #region Public Methods
    #endregion
}
