/*
 * Runs a free-play screen on the shared friends HUD. It shows the score and a back button, turns
 * on submit only when a showSubmit event arrives, and each frame tells the game controller whether
 * the pointer is over those buttons. Back or submit records a mode and tweens the HUD out; when
 * that tween ends, hideComplete uses the mode to exit, saving first for submit.
 */
using UnityEngine;
using DeepThought;

public class FreeStyleScreen : FriendsScreen
{
	// mode of operation
	private string mode = string.Empty;
		
	public FreeStyleScreen()
	{
	}
	
	#region Initialisation & Setup
	
	/**
	 * Create all the display groups and pass it to components
	 */
	public override void init ()
	{
		this.screenName = "FreeStyleScreen";
		
		base.init();
	}
	
	#endregion
	
	#region Show n Hide	
	
	public override void showScreen()
	{
		base.showScreen();
		
		reset();
		
		setBackButon();
		
		doDisplayScore = true;
		doDisplayBack = true;
		doDisplaySubmit = false;
		doDisplayHint = false;
		doDisplayTimer = false;
		
		showHud();
    }
	
	#endregion
	
	public override void update(int elapsedTime)
	{
		base.update(elapsedTime);
		if (!isVisible)
		{
			return;
		}
		
		// Input.mousePosition counts y from the bottom and GUI rects from the top, so y is flipped
		// before the hit test.
		Vector2 mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		bool overBack = doDisplayBack && btnBack.containingBox.Contains(mousePosition);
		bool overSub = doDisplaySubmit && btnSubmit.containingBox.Contains(mousePosition);
		
		gameControllerFacade.isSafeToClick = !overBack && !overSub;
	}
	
	// To get event notifications from Tribe
	public override void receiveEvent(TreeItem eventTreeItem)
	{
		// The base handler also sees "showSubmit" and tweens the action group in; this case adds
		// the flag that onGUI needs to show the button.
		base.receiveEvent(eventTreeItem);
		
		string receivedMessage = eventTreeItem.getItem("event").Value.String;
		switch(receivedMessage)
		{
			case "showSubmit":
				doDisplaySubmit = true;
				break;	
		}
	}
	
	// Button has been pressed
	// Allows the same function to be used across all buttons
	public override void onButtonPress(ButtonSuperclass btnPressed)
	{
		switch (btnPressed.name)
		{
			case "btnBack":
				mode = "back";
				gameControllerFacade.isFreeStyleSafeToClick = false;
				hideScreen();
				break;	
			case "btnSubmit":
				
				playSuccessSound();
				// Dispatched before the HUD starts to tween out.
				dispatchEvent("Salon.takeAvatarPicture");
				
				mode = "save";
				doShowScoreEffect = false;
				hideScreen();
				break;		
		}
	}
	
	
	#region Show n Hide	
	public override void hideScreen()
	{
		hideHud(hideComplete);
	}
	private void hideComplete() {
		base.hideScreen();
		if (mode == "back")
		{
			gameControllerFacade.isFreeStyle = false;
			dispatchEvent("Salon.exitGame");
		}
		else if (mode == "save")
		{
			gameSceneFacade.saveCommonGame();
			gameControllerFacade.isFreeStyle = false;
			dispatchEvent("Salon.exitGame");
		}
		mode = string.Empty;
    }
		
	#endregion
}
