/*
 * Shows a full-screen group with a centred logo until two conditions hold: a hideLogo event has
 * arrived and gameSceneFacade reports loading finished. update checks both each frame. hideScreen
 * then tweens the group, and its callback dispatches Salon.showMainMenu before the base screen
 * hides.
 */
using UnityEngine;
using DeepThought;

public class SplashScreen : FriendsScreen {

    private Rect screenSize = new Rect(0, 0, Screen.width, Screen.height);
	
    private static Vector2 logoSize = new Vector2(497, 158);
    private Rect friendsLogoRect;

    // screens group
    private DeepThought.ComponentGroup splashGroup;
    
    private bool isHudReady = false;
    private bool isStarted = false;

    public override void init () 
    {
        base.init();
        
        friendsLogoRect = new Rect(centreX - logoSize.x/2, centerY - logoSize.y/2, logoSize.x, logoSize.y);

        screenName = "SplashScreen";

        splashGroup = createGroup("splashGroup", screenSize, "DUG_empty");
        
        splashGroup.createGroup("friendsLogo", friendsLogoRect, "DUG_logo");
		
	}
	
	public override void receiveEvent(TreeItem eventTreeItem)
    {
		string eventString = eventTreeItem.getItem("event").Value.String;
		
		switch (eventString) {
		                                           		
			case "hideLogo":
				this.isHudReady = true;
				break;
		}
		
		base.receiveEvent(eventTreeItem);
	}

	public override void hideScreen()
    {
		// Tweens to the same rect the group was created at, with a final argument of 0, and calls
		// hideComplete when done.
		splashGroup.move(screenSize, tweenSpeed, hideComplete, 0.0f);
    }

    private void hideComplete()
    {
        dispatchEvent("Salon.showMainMenu");
        
        base.hideScreen();
    }

    public override void update(int elapsedTime)
    {
        base.update(elapsedTime);

        if (!isVisible) return;

        if (!isStarted)
        {
            isStarted = true;
        }

        if (isHudReady && gameSceneFacade.isLoadFinished)
        {
            // Cleared first, so hideScreen is called only once.
            isHudReady = false;
            hideScreen();
        }
    }
}
