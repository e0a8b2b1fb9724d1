/*
 * Shows the HUD during play with a hint button and timer. It also shows a back button in
 * free-style mode and a submit button once the customer is complete. Back and submit each store
 * the event to send, block clicks and start hiding the HUD. The stored event is dispatched only
 * after the HUD finishes hiding, and is then cleared.
 */
using UnityEngine;
using DeepThought;

public class InGameScreen : FriendsScreen
{
    #region Private Variables
    /// <summary>
    /// Event to send after hiding. Empty means nothing is sent.
    /// </summary>
    private string finalEvent = string.Empty;
    #endregion

    #region Constructor
    #endregion

    #region Init
    public override void init()
    {
        screenName = "InGameScreen";

        base.init();
    }
    #endregion

    #region Event Handling
    #endregion

    #region UpdateCalls
    public override void showScreen()
    {
        base.showScreen();
        reset();
        setBackButon();

        doDisplayScore = false;
        // The back button is shown only in free-style mode, and submit only once the current
        // customer is complete.
        doDisplayBack = gameControllerFacade.isFreeStyle;
        doDisplaySubmit = gameControllerFacade.IsCustomerComplete;
        doDisplayHint = true;
        doDisplayTimer = true;

        showHud();
        showTimer();
        finalEvent = string.Empty;
    }
    #endregion

    #region Drawing
    #endregion

    #region Tweens
    public override void onButtonPress(ButtonSuperclass btnPressed)
    {

        switch (btnPressed.name)
        {
            case "btnBack":
                Debug.LogWarning("BACK BUTTON PRESSED");
                // Leaving free style also clears the mode before the exit event goes out.
                gameControllerFacade.isFreeStyle = false;
                gameControllerFacade.isSafeToClick = false;
                finalEvent = "Salon.exitGame";
                hideScreen();
                break;
            case "btnSubmit":
                gameControllerFacade.isSafeToClick = false;
                finalEvent = "Salon.customerFinished";
                hideScreen();
                break;
            case "btnHint":
                dispatchEvent("Salon.showHint");
                break;
        }
    }
    #endregion

    #region Local Event Handling
    public override void hideScreen()
    {
        hideHud(hideComplete);
    }

    private void hideComplete()
    {
        base.hideScreen();
        // base.hideScreen runs before the dispatch, and the event is cleared so each press sends
        // it at most once.
        if (finalEvent.Length > 0)
        {
            dispatchEvent(finalEvent);
        }
        finalEvent = string.Empty;
    }
    #endregion

    #region Public Methods
    #endregion
}
