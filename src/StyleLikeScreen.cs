/*
 * Shows the friend's localised name in a header bar and offers back or submit. Either press picks
 * an event, hides the HUD, and dispatches that event once the hide completes. While a hint is
 * showing, the timer and its icon are placed on screen; otherwise they move off and the back
 * button is shown.
 */
using UnityEngine;
using System;
using DeepThought;

public class StyleLikeScreen : FriendsScreen {
	// Components
	private ButtonSuperclass btnHeader;

    private string finalEvent = string.Empty;
	
	public override void init()
    {
        screenName = "StyleLikeScreen";
		
		base.init();
		
		float btnHeaderSize = 373;
        float headerHeight = 48;
		
		btnHeader = scoreGrp.createButton("btnHeader", new Rect(centreX - btnHeaderSize / 2, 10, btnHeaderSize, headerHeight),
            "DUG_headerBar", string.Empty, null);
	}
	
	public override void showScreen()
    {
		base.showScreen();
		
        reset();

        doDisplaySubmit = true;
        doDisplayScore = false;

        setFriendName();

		showHud();

        // Cleared on each show, so an event from an earlier visit is never dispatched.
        finalEvent = string.Empty;

        if (gameControllerFacade.isShowingHint)
        {
            doDisplayTimer = true;
            timerGrp.containingBox = timer_ONSCREEN;
            timerIconGrp.containingBox = score_ONSCREEN;
        }
        else
        {
            doDisplayBack = true;
            setBackButon();
            doDisplayTimer = false;
            timerGrp.containingBox = timer_OFFSCREEN;
            timerIconGrp.containingBox = score_OFFSCREEN;
        }
	}
	
	/// <summary>
	/// Only the event name is read. base.receiveEvent is not called, so the base screen receives
	/// none of these events.
	/// </summary>
	public override void receiveEvent(TreeItem eventTreeItem)
	{
		string eventString = eventTreeItem.getItem("event").Value.String;
		
		switch (eventString)
		{
					
		case "highlight":
			break;
		}
	}
	
	public override void onButtonPress(ButtonSuperclass btnPressed)
	{
	    switch (btnPressed.name)
		{
		    case "btnBack":
			    dispatchEvent("Salon.hideHint");
                finalEvent = "Salon.exitGame";
                
                hideScreen();
			    break;
				
			// Submit leads to hintEnd while a hint is shown, to gameReady the first time (also
			// setting hasShownIntro), and to skipGame after that.
			case "btnSubmit":
                doShowScoreEffect = false;
			    dispatchEvent("Salon.hideHint");

                if (gameControllerFacade.isShowingHint)
                {
                    finalEvent = "Salon.hintEnd";
                }
                else if (!gameControllerFacade.hasShownIntro)
                {
                    gameControllerFacade.hasShownIntro = true;
                    finalEvent = "Salon.gameReady";
                }
                else
                {
                    finalEvent = "Salon.skipGame";
                }

                hideScreen();

				break;
		}
	}

    public override void hideScreen()
    {
        hideHud(hideComplete);
    }

    /// <summary>
    /// The base screen hides before the stored event is dispatched, and finalEvent is emptied
    /// afterwards. An empty value dispatches nothing.
    /// </summary>
    private void hideComplete()
    {
        base.hideScreen();

        if (finalEvent.Length > 0)
        {
            dispatchEvent(finalEvent);
        }

        finalEvent = string.Empty;
    }

    private void setFriendName()
    {
        // Looks up a localised name under localisation.friends plus the friend name, falling back
        // to the raw name when no item is found.
        TreeItem item = FacadeManager.Instance.getItem("localisation.friends." + salonControllerFacade.FriendName);
        btnHeader.labelText = item == null ? salonControllerFacade.FriendName : item.Value.String;
    }
}
