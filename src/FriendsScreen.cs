/*
 * Holds the behaviour shared by the game's screens. init looks up the facades and builds the HUD
 * (swoosh strip, action buttons, score display, timer animation, hint and score effects) as groups
 * that tween between paired ONSCREEN and OFFSCREEN rects. Subclasses call init, then drive the HUD
 * through showHud, hideHud and the smaller show/hide helpers, or through events sent to
 * receiveEvent. The doDisplay flags are what decide button visibility: onGUI copies them onto the
 * buttons on every pass while the screen is visible. update adds keyboard shortcuts, keeps the
 * score and timer frame current and plays a rollover sound.
 */
using UnityEngine;
using DeepThought;

/**
 * Class to act as the base class for all friends screens so it takes some general tasks
 */
public class FriendsScreen : ScreenSuperclass
{
	public static string SCREEN_NAME = "friendsScreen";
	public static string SKIN_PATH = "prototypes.additionalAssets.DefaultGUISkin";
	
	protected const int btnWidth = 133;
	protected const int btnHeight = 111;
	protected const int btnOffset = 10;
	/// <summary>
	/// Set in init by integer division of Screen.width and Screen.height, so a 1025 px wide screen
	/// gives centreX 512.
	/// </summary>
	protected float centreX, centerY;
	
	public delegate void ReturnFunction();
	
	#region Display Groups
	
		protected AnimatedComponentGroup timerGrp;
		protected AnimatedComponentGroup btnScoreEffect;
		protected AnimatedComponentGroup btnHintEffect;
	
		protected ComponentGroup actionGrp;
		protected ComponentGroup swooshGrp;
		protected ComponentGroup scoreGrp;
		protected ComponentGroup timerIconGrp;
		protected ComponentGroup eventGrp;
	
		// Tribe UI objects
		protected ButtonSuperclass btnSubmit;
		protected ButtonSuperclass btnBack;
		protected ButtonSuperclass btnScore;
		protected ButtonSuperclass btnHint;
		protected ButtonSuperclass btnKeypress;
	
		protected ButtonSuperclass btnAudio;
		protected ButtonSuperclass btnTimerIcon;
		
		protected NumberComponent scoreNumber;
		
		
	#endregion
	
	// Facades we make reference to
	protected FriendsGameSceneFacade gameSceneFacade;
	protected GameControllerFacade gameControllerFacade;
	protected PlayerDataFacade playerDataFacade;
	protected SalonControllerFacade salonControllerFacade;
	
	protected AudioFacade audioFacade;
	protected HelpFacade helpFacade;
		
	
	// Used to throttle tweens 
	protected float tweenSpeed = 0.4f;	
	
	/// <summary>
	/// Only doShowScoreEffect has an explicit initialiser, but every one of these starts false by
	/// default.
	/// </summary>
	protected bool doDisplaySubmit, doDisplayBack, doDisplayTimer, doDisplayHint, doDisplayScore, lastFrameOverHud, doShowHintEffect, doShowScoreEffect = false;
	
	#region Rects them
    
	/// <summary>
	/// Extends 1 px past each side of the screen; on screen its top is 130 px above the bottom, so
	/// 22 of its 152 px hang below the edge, and off screen it sits 10 px past the bottom.
	/// </summary>
	protected Rect swoosh_ONSCREEN = new Rect(-1, Screen.height - 130, Screen.width + 2, 152);
	protected Rect swoosh_OFFSCREEN = new Rect(-1, Screen.height + 10, Screen.width + 2, 152);

	/// <summary>
	/// The action and score groups are full-screen containers; hiding them offsets them 200 px down
	/// and up, taking the buttons near those edges out of view.
	/// </summary>
	protected Rect action_ONSCREEN = new Rect(0f, 0f, Screen.width, Screen.height);
	protected Rect action_OFFSCREEN = new Rect(0f, 200f, Screen.width, Screen.height);

	protected Rect score_ONSCREEN = new Rect(0f, 0f, Screen.width, Screen.height);
	protected Rect score_OFFSCREEN = new Rect(0f, -200f, Screen.width, Screen.height);
	
	/// <summary>
	/// Top right, 10 px in from the edges; the offscreen top of -190 is more than the 134 px
	/// height, so the timer ends fully above the screen.
	/// </summary>
	protected Rect timer_ONSCREEN = new Rect(Screen.width - 128 - 10, 10, 127, 134);
	protected Rect timer_OFFSCREEN = new Rect(Screen.width - 128 - 10, -190, 127, 134);
		
	#endregion
	
	public FriendsScreen()
	{
	}
	
	// we need to have a standard reset function so that on show all the screens are reset
	// but different screens have different resets
	protected virtual void reset() 
	{
		// Rewinds the timer animation to frame 1 when it exists.
		if (timerGrp != null)
		{
			timerGrp.goToAndStop(EAnimationState.OPEN, 1);
		}
		
		doShowScoreEffect = false;
		doShowHintEffect = false;
		
		// Assigning containingBox jumps these groups straight to their offscreen rects with no
		// tween; the swoosh and event groups are left where they are.
		scoreGrp.containingBox = score_OFFSCREEN;
		// scoreNumber is the shared score number, even though it is initialised under the name "moneyGrp".
		scoreNumber.containingBox = score_OFFSCREEN;
		actionGrp.containingBox = action_OFFSCREEN;
	}
	
	#region Screen Setup and Setter Functions

	/**
	 * Needs to be put into generic screens; just reduces clutter when reading the screens themselves
	 * Create all the display groups and pass it to components
	 */
	public override void init ()
	{
		// Assigned before initChildren runs; DaySummaryScreen replaces it after calling base.init.
		this.skinPath = SKIN_PATH;
		this.initChildren();
		
		
		this.centreX = Screen.width / 2;
		this.centerY = Screen.height / 2;
	
		gameSceneFacade = Facades<FriendsGameSceneFacade>.Instance;
		this.gameControllerFacade = Facades<GameControllerFacade>.Instance;
		playerDataFacade = Facades<PlayerDataFacade>.Instance;
		audioFacade = Facades<AudioFacade>.Instance;
		helpFacade = Facades<HelpFacade>.Instance;
		
		salonControllerFacade = Facades<SalonControllerFacade>.Instance;
		
		#region Timer
		
		timerGrp = createAnimation("timerGrp", timer_OFFSCREEN, "DUG_empty",  30);
		timerGrp.addAnimation(EAnimationState.OPEN, new Rect(0, 0, 1016, 938), "DUG_timer",  50);
		// Parked on frame 1 and hidden until a showTimer event or doDisplayTimer turns it on.
		timerGrp.goToAndStop(EAnimationState.OPEN, 1);
		timerGrp.setVisiblity(false);
		
		#endregion
		
		// Now we've number set it in center we can add our groups and buttons.
    	swooshGrp = createGroup("swooshGrp", swoosh_OFFSCREEN, "DUG_swoosh");
    	actionGrp = createGroup("actionGrp", action_OFFSCREEN, "DUG_empty");
	    scoreGrp = createGroup("scoreGrp", score_OFFSCREEN, "DUG_empty");
		timerIconGrp = createGroup("timerIconGrp", score_OFFSCREEN, "DUG_empty");
		eventGrp = createGroup("eventGrp", score_OFFSCREEN, "DUG_empty");
		
		scoreNumber = new NumberComponent();
		addComponentGroup(scoreNumber);
		// Created at the offscreen rect; area puts the number at the same rect as btnScore, top
		// right.
		scoreNumber.init("moneyGrp", this, score_OFFSCREEN, SKIN_PATH, "DUG_empty");
		scoreNumber.area = new Rect(Screen.width - btnOffset - 127, 10, 127, 134);
		
		// Set up the score effect display
		int effectHolderWidth = 190;
		int effectHolderheight = 200;
		
		btnScoreEffect = createAnimation("btnScoreEffect", new Rect(Screen.width - effectHolderWidth + 23, -27, effectHolderWidth, effectHolderheight), "DUG_empty",  18);
		btnScoreEffect.addAnimation(EAnimationState.OPEN, new Rect(0, 0, 570, 600), "DUG_BrickCountPulse",  9);
		btnScoreEffect.setVisiblity(false);
		doShowScoreEffect = false;
		doDisplayScore = true;
		
		// Create the buttons
		btnScore = scoreGrp.createButton("btnScore", new Rect(Screen.width - btnOffset - 127, 10, 127, 134), "DUG_score", string.Empty, null);
		// Locked and given no callback, so the score and timer icon are display only.
		btnScore.isLocked = true;
		btnTimerIcon = timerIconGrp.createButton("btnTimerIcon", timer_ONSCREEN, "DUG_btnTimerIcon", string.Empty, null);
		btnTimerIcon.isLocked = true;
		// Back and submit share onButtonPress, and subclasses tell them apart by name, which the
		// skin setters below never change.
		btnBack = actionGrp.createButton("btnBack", new Rect(btnOffset, Screen.height - btnHeight - btnOffset, btnWidth, btnHeight), "DUG_btnExit", string.Empty, onButtonPress);
		btnSubmit = actionGrp.createButton("btnSubmit", new Rect(Screen.width - btnWidth - btnOffset, Screen.height - btnHeight - btnOffset, btnWidth, btnHeight), "DUG_btnConfirm", string.Empty, onButtonPress);
		btnHint = scoreGrp.createButton("btnHint", new Rect(btnOffset, btnOffset, 129, 111), "DUG_btnHelp", string.Empty, onButtonPress);
		
		
		// Set up the hint effect display
		int hintEffectWidth = 205;
		int hintEffectheight = 180;
		
		btnHintEffect = createAnimation("btnHintEffect", new Rect(-27, -25, hintEffectWidth, hintEffectheight), "DUG_empty",  18);
		btnHintEffect.addAnimation(EAnimationState.OPEN, new Rect(0, 0, 615, 540), "DUG_heartPulse",  9);
		btnHintEffect.setVisiblity(false);
		doShowHintEffect = false;
		
		// A hidden 1x1 button far off screen, named "-", that update renames to replay keyboard
		// shortcuts through onButtonPress.
		btnKeypress = scoreGrp.createButton("-", new Rect(-1000, -1000, 1, 1), "DUG_empty", string.Empty, null);
	}
	
	#endregion
	
	#region Display Functions	
	
	#region Event Handling
	/**
	 * To get event notifications from Tribe
	 * 
	 * These functions determine how friends screens can show/hide all their component groups
	 */
	public override void receiveEvent(TreeItem eventTreeItem)
	{
		// Handles the message, then always passes it to the base class too; messages not listed
		// reach only the base.
		string receivedMessage = eventTreeItem.getItem("event").Value.String;
		switch(receivedMessage)
		{
			case "showScreen":
				showScreen();
				break;
			case "showAction":
				showAction();
				break;
			case "showHud":
				showHud();
				break;
			case "hideHud":
				hideHud();
				break;
			// Like showAction, this only tweens the action group; the submit button itself appears
			// only once doDisplaySubmit is true.
			case "showSubmit":
				showAction();
				break;
			case "hideSubmit":
				hideAction();
				break;		
			case "showScore":
				showScore();
				break;		
			case "hideScore":
				hideScore();
				break;
			case "showTimer":
				// The flag is set as well, since onGUI would otherwise hide both groups again on
				// its next pass.
				doDisplayTimer = true;
				timerGrp.setVisiblity(true);
				timerIconGrp.setVisiblity(true);
				break;
			case "showHint":
				doDisplayHint = true;
				btnHint.setVisiblity(doDisplayHint);
				break;
			case "showScoreEffect":
				showScoreEffect();
				break;		
			case "hideScoreEffect":
				hideScoreEffect();
				break;	
			case "showCutScene":
				Debug.Log("%%%%%%% %%%%%%%%%%%% %%%%%%%%%% %%%%%%%%%%% %%%%%%%%%% %%%%%%%%  ------   showCutScene");
				// Hides score, timer, hint and back, puts the scene facade in cut-scene mode, and
				// turns submit into a skip button with the action group on screen.
				hideScore();
				doDisplayBack = false;
				doDisplayTimer = false;
				doDisplayHint = false;
				doDisplayScore = false;
				gameSceneFacade.isCutSceneMode = true;
				doDisplaySubmit = true;
				setSkipButon();
				btnSubmit.setVisiblity(true);
				showAction();
				hideSwoosh();
				break;			
			case "reset":
				reset();
				break;			
		}
		
		base.receiveEvent(eventTreeItem);
	}
	
	#endregion
	
	public override void update(int elapsedTime)
	{
		base.update(elapsedTime);	
		// Nothing below runs while the screen is hidden, so shortcuts and rollover sounds stop as
		// well.
		if (!isVisible)
		{
			return;
		}
		// This is a kind of cheat to allow for the keyboard controles thing
		if (Input.GetKeyUp(KeyCode.B))
		{
			btnKeypress.name = "btnBack";
		}
		else if (Input.GetKeyUp(KeyCode.N))
		{
			btnKeypress.name = "btnSubmit";
		}
		else if (Input.GetKeyUp(KeyCode.H))
		{
			btnKeypress.name = "btnHint";
		}
		if (btnKeypress.name != "-")
		{
			onButtonPress(btnKeypress);
			btnKeypress.name = "-";
		}
		
		scoreNumber.NumberValue = playerDataFacade.Score;
		 
		
		// Maps progress 0..1 to frames 0..50 with integer division; 0.37 gives 37 / 2 = 18.
		int timerFrame = Mathf.FloorToInt(gameControllerFacade.gameTimeProgressAsDecimal * 100) / 2;
		if (timerGrp != null)
		{
			timerGrp.goToAndStop(EAnimationState.OPEN, timerFrame);
		}
		
		if (scoreGrp != null)
		{
			// The hint pulse overlaps the hint button's corner in scoreGrp, so it stays hidden
			// while that group is off screen, even with its flag set.
			btnHintEffect.setVisiblity(doShowHintEffect && scoreGrp.currentMovementState != EMoveState.OFFSCREEN);
		}
	
		
		// Input.mousePosition counts y upward from the bottom and GUI rects count downward, so y
		// is flipped.
		Vector2 mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		bool over = ((doDisplayBack && btnBack.containingBox.Contains(mousePosition)) || (doDisplaySubmit && btnSubmit.containingBox.Contains(mousePosition)) || (doDisplayHint && btnHint.containingBox.Contains(mousePosition)));
		
		// Plays the sound once on entering a button area, not on every frame spent over it.
		if (!lastFrameOverHud && over)
		{
			lastFrameOverHud = true;
			playRolloverSound();
		}
		else if (lastFrameOverHud && !over)
		{
			lastFrameOverHud = false;
		}
	}
	
	// Button has been pressed
	// Allows the same function to be used across all buttons
	public override void onButtonPress(ButtonSuperclass btnPressed)
	{
		base.onButtonPress(btnPressed);
		
		switch (btnPressed.name)
		{
			case "btnAudio":
				// Toggles mute and shows the matching on or off skin.
				audioFacade.setMute(!audioFacade.isMute);
				btnAudio.setButtonSkin((audioFacade.isMute) ? "DUG_btnAudioOff" : "DUG_btnAudioOn");
				break;
		}
	}
	
	/**
	 * Used to override the default OnGUI function. System function
	 */
	public override void onGUI()
	{
		base.onGUI();
		
		
		if (isVisible)
		{
			// Reapplied on every GUI pass, so a direct setVisiblity call on these elsewhere lasts
			// only until the flags are applied again.
			btnSubmit.setVisiblity(doDisplaySubmit);
			btnBack.setVisiblity(doDisplayBack);
			timerGrp.setVisiblity(doDisplayTimer);
			timerIconGrp.setVisiblity(doDisplayTimer);
			
			btnHint.setVisiblity(doDisplayHint);
			btnScore.setVisiblity(doDisplayScore);
			scoreNumber.setVisiblity(doDisplayScore);
			btnScoreEffect.setVisiblity(doShowScoreEffect);
		}
	}
	
	#region Show n Hide	
	
	/**
	 * Used to override the default show screen function which is used by tribe.
	 */
	public override void showScreen()
	{
		base.showScreen();
		btnScoreEffect.setVisiblity(doShowScoreEffect);
		btnHintEffect.setVisiblity(false);
		
			
		// reset runs after base.showScreen, so the groups start off screen, ready for showHud to
		// tween them in.
		reset();
		gameSceneFacade.isOverHUD = false;
	}
	
	public virtual void showHud()
	{
		showHud(null);
	}
	
	public virtual void showHud(DisplayObject.ReturnFunction finishedFunction)
	{
		// Only the event group's tween reports completion; every group uses tweenSpeed, so the
		// callback marks the end of the shared tween.
		eventGrp.move(swoosh_ONSCREEN, tweenSpeed, finishedFunction);
		swooshGrp.move(swoosh_ONSCREEN, tweenSpeed, null);
    	actionGrp.move(action_ONSCREEN, tweenSpeed, null);
    	scoreGrp.move(score_ONSCREEN, tweenSpeed, null);
		
		scoreNumber.move(score_ONSCREEN, tweenSpeed, null);
		
		if (btnAudio != null)
		{
			// The audio button is shown only in the web player or the editor.
			btnAudio.setVisiblity(Application.isWebPlayer || Application.isEditor);
		}
	}
	
	public virtual void hideHud()
	{
		hideHud(null);
	}
	
	public virtual void hideHud(DisplayObject.ReturnFunction finishedFunction)
	{
		// Clearing the flag lets update hide the hint pulse.
		doShowHintEffect = false;
		eventGrp.move(swoosh_OFFSCREEN, tweenSpeed, finishedFunction);
		swooshGrp.move(swoosh_OFFSCREEN, tweenSpeed, null);
    	actionGrp.move(action_OFFSCREEN, tweenSpeed, null);
    	scoreGrp.move(score_OFFSCREEN, tweenSpeed, null);
		scoreNumber.move(score_OFFSCREEN, tweenSpeed, null);
	}
	
	public virtual void showAction()
	{
    	actionGrp.move(action_ONSCREEN, tweenSpeed, null);
	}
	
	public virtual void hideAction()
	{
		doShowHintEffect = false;
    	actionGrp.move(action_OFFSCREEN, tweenSpeed, null);
	}
	
	public virtual void showScore()
	{
    	scoreGrp.move(score_ONSCREEN, tweenSpeed, null);
		scoreNumber.move(score_ONSCREEN, tweenSpeed, null);
	}
	
	public virtual void hideScore()
	{
    	scoreGrp.move(score_OFFSCREEN, tweenSpeed, null);
		scoreNumber.move(score_OFFSCREEN, tweenSpeed, null);
	}
	
	public void showScoreEffect()
	{
		// Restarts the pulse from frame 1 on each call.
		doShowScoreEffect = true;
		if (btnScoreEffect != null)
		{
			btnScoreEffect.goToAndPlay(EAnimationState.OPEN, 1);
		}
	}
	
	public void hideScoreEffect()
	{
		// Only clears the flag; onGUI hides the effect on its next pass.
		doShowScoreEffect = false;
	}
	
	public void showTimer()
	{
		timerGrp.move(timer_ONSCREEN, tweenSpeed, null);
		// The icon group uses the full-screen score rects, because the icon's own rect already
		// places it at the timer position.
		timerIconGrp.move(score_ONSCREEN, tweenSpeed, null);
	}
	
	public void hideTimer()
	{
		timerGrp.move(timer_OFFSCREEN, tweenSpeed, null);
		timerIconGrp.move(score_OFFSCREEN, tweenSpeed, null);
	}
	
	public void showSwoosh()
	{
		swooshGrp.move(swoosh_ONSCREEN, tweenSpeed, null);
	}
	
	public void hideSwoosh()
	{
		swooshGrp.move(swoosh_OFFSCREEN, tweenSpeed, null);
	}
	
	/**
	 * Setters for changing button skin and text
	 * 
	 * These functions determine how friends screens can change the skins of the buttons of the screen
	 */
	public void setBackButon()
	{
		// These setters only swap skins; the names stay btnBack, btnSubmit and btnHint, so button
		// handling is the same whatever skin is shown.
		btnBack.setButtonSkin("DUG_btnBack");
	}
	
	public void setExitButon()
	{
		btnBack.setButtonSkin("DUG_btnExit");
	}
	
	public void setSubmitButon()
	{
		btnSubmit.setButtonSkin("DUG_btnConfirm");
	}
	
	public void setSkipButon()
	{
		btnSubmit.setButtonSkin("DUG_btnSkip");
	}
	
	public void setSubmitButonDisabled()
	{
		btnSubmit.setButtonSkin("DUG_btnConfirmDisabled");
	}
	
	public void setPurchase()
	{
		btnSubmit.setButtonSkin("DUG_btnPurchase");
	}
	
	public void setPurchaseLocked()
	{
		btnSubmit.setButtonSkin("DUG_btnPurchaseLocked");
	}
	
	public void setItemLocked()
	{
		btnSubmit.setButtonSkin("DUG_greenBtnLocked");
	}
	
	public void setHelpButton()
	{
		btnBack.setButtonSkin("DUG_btnHelp");
	}
	
	public void setPlayButton()
	{
		btnSubmit.setButtonSkin("DUG_btnPlay");
	}
	
	public void setFreestyleButton()
	{
		btnBack.setButtonSkin("DUG_btnFreestyle");
	}
	
	public void setCustomiseButton()
	{
		btnBack.setButtonSkin("SLN_btnCustomise");
	}
	
	public void setUnlockCodeButton()
	{
		btnHint.setButtonSkin("DUG_btnUnlockCode");
	}
	
	public void setMapButton()
	{
		btnHint.setButtonSkin("GEN_btnMap");
	}
	
	// THIS SECTION IS FOR THE AUDIO FUNCTIONS 
	protected void playGameStartSound()
	{
		// Each helper plays one effect by its key through the audio facade; the click sound plays
		// attach_piece and the swoosh sound plays rotate_piece.
		audioFacade.PlaySFX("game_start");
	}
	
	protected void playTransitionSound()
	{
		audioFacade.PlaySFX("button_transition");
	}
	
	protected void playRolloverSound()
	{
		audioFacade.PlaySFX("button_rollover");
	}
	
	protected void playCashSound()
	{
		audioFacade.PlaySFX("cash");
	}
	
	protected void playSuccessSound()
	{
		audioFacade.PlaySFX("success");
	}
	
	protected void playFailureSound()
	{
		audioFacade.PlaySFX("failure");
	}
	
	protected void playClickSound()
	{
		audioFacade.PlaySFX("attach_piece");
	}
	
	protected void playSwooshSound()
	{
		audioFacade.PlaySFX("rotate_piece");
	}
	
	#endregion
	#endregion
}
