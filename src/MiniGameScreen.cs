/*
 * Runs a mouse-movement mini game whose mode (wash, cut, brush, blowdry or sweep) showScreen reads
 * from gameControllerFacade.miniGameMode. showScreen resets all state, picks which mouse axes
 * count, and shows the icon or animation for that mode. Play starts only in onShowScreenComplete,
 * the callback of the progress bar's slide-in tween, which may also show a help hint. Each update
 * turns mouse movement into progress and fills the bar. It uses a smoothed speed to drive the
 * icons, the sweep animation, the particle rate and a raycast-placed effect, and calls
 * miniGameCompeted once progress reaches the required amount. Hiding goes through hideHud, whose
 * callback onHideComplete clears the effects and reports the finish to the game controller.
 */
using UnityEngine;
using DeepThought;
using System.Collections.Generic;

public class MiniGameScreen : FriendsScreen {

	// ONSCREEN POSITION
	
    private Rect progressBarRect = new Rect(progressBarBGSize.x/2-progressBarSize.x/2,
        progressBarBGSize.y/2-progressBarSize.y/2-2,
        0,
        progressBarSize.y
        );

    private Rect upDownRect = new Rect(80, Screen.height/2f-200, 94, 351);
    private Rect leftRightRect = new Rect(Screen.width/2f-165, 30, 331, 97);
    private Rect rotateRect = new Rect(50, Screen.height/2-80, 185, 160);
    private Rect mouseRect = new Rect(0, 0, 66, 86);

    private static Vector2 mixerSize = new Vector2(129f, 111f);
	
    /// <summary>
    /// progressBarRect above centres the fill inside the background using these sizes: x = 610/2 -
    /// 588/2 = 11 and y = 50/2 - 30/2 - 2 = 8. It starts at width 0, and showScreen and update
    /// change only that width while the full-size progressBar sits inside it.
    /// </summary>
    private static Vector2 progressBarSize = new Vector2(588f, 30f);
    private static Vector2 progressBarBGSize = new Vector2(610f, 50f);
	
	/// <summary>
	/// Static rects take Screen.width and Screen.height as they are when the class is first
	/// initialised. The holder groups slide between this pair, and the off-screen one lies just
	/// below the bottom edge.
	/// </summary>
	private static Rect animHolderOnScreen = new Rect(0, 0, Screen.width, Screen.height);
	private static Rect animHolderOffScreen = new Rect(0, Screen.height, Screen.width, Screen.height);
	
	private static Rect sweepRect = new Rect(Screen.width/2f-98, Screen.height/2f-115, 211, 297);
	private static Rect scissorRect = new Rect(Screen.width/2f-100, Screen.height/2f-115, 200, 140);

    /// <summary>
    /// The background is centred horizontally with its middle at 95% of screen height. Its
    /// off-screen twin keeps the same x and size and starts at the bottom edge, so moving between
    /// the two is a vertical slide.
    /// </summary>
    private static Rect progressBGOnScreen = new Rect(
        Screen.width/2f-progressBarBGSize.x/2,
        Screen.height*0.95f-progressBarBGSize.y/2,
        progressBarBGSize.x, progressBarBGSize.y);
    private static Rect progressBGOffScreen = new Rect(
        Screen.width/2f-progressBarBGSize.x/2,
        Screen.height,
        progressBarBGSize.x, progressBarBGSize.y);

	private DeepThought.ComponentGroup sweepHolder;
	private DeepThought.ComponentGroup cutHolder;
		
    private DeepThought.ComponentGroup progressBar;
    private DeepThought.ComponentGroup progressBarMask;
    private DeepThought.ComponentGroup progressBarBG;

    // help badges
    private DeepThought.ComponentGroup helpArrowRotate;

	private DeepThought.AnimatedComponentGroup sweepAnimGroup;
	private DeepThought.AnimatedComponentGroup cutAnimGroup;

    // local
    private bool isPlaying = false;
    /// <summary>
    /// Set per mode in showScreen; update counts mouse movement only on the enabled axes.
    /// </summary>
    private bool doUseVertical = false;
    private bool doUseHorizontal = false;
    /// <summary>
    /// Accumulated movement score. The game completes when it reaches
    /// GameControllerFacade.mouseMovementRequired.
    /// </summary>
    private float progress = 0;
    /// <summary>
    /// Seconds since the last frame with any counted movement. Once it passes actionIdleTime (2 s),
    /// progress drains at 500 per second.
    /// </summary>
    private float timeSinceAction = 0;
    private Vector2 oldMousePos;
    private float actionIdleTime = 2.0f;
    private const string PROGRESS_BAR_BG_STYLE_NAME = "CAF_ProgressBG";
    private const string PROGRESS_BAR_STYLE_NAME = "CAF_Progress";
    private const string CAKE_BOWL_STYLE = "CAF_CakeBowl";
    private const string CAKE_SPOON_STYLE = "CAF_Spoon";
    
    private const string ICE_CREAM_MACHINE_STYLE = "CAF_IceCreamMachine";
    private const string ICE_CREAM_HANDLE = "CAF_IceCreamHandle";
    private const string ICE_CREAM = "CAF_IceCream";
    private const string BLENDER_STYLE = "CAF_Blender";
    private const string MIXER_STYLE_NAME = "Mixer";
    private const string BLANK_STYLE_NAME = "DUG_empty";
    private const string SWOOSH_STYLE_NAME = "DUG_swoosh";
    
    /// <summary>
    /// Compared as a plain string throughout. A mode not listed in showScreen enables no axis and
    /// shows no icon, so movement never adds progress.
    /// </summary>
    private string gameMode = string.Empty;
    
    // scissor
    private Vector2 textureOffeset;

	// This is the derivative of mouse's movement
	// So it's acceleration
	private List<float> frameMovements;
	
	// help badges
    private Rect cutRect = new Rect(Screen.width/2f-92, 255, 185, 160);
    private Rect brushRect = new Rect(Screen.width/2f-92, 255, 185, 160);
    private Rect blowdryRect = new Rect(Screen.width/2f-92, 255, 185, 160);
    private HelpArrowComponent helpArrowLeftRight;
    private HelpArrowComponent helpArrowUpDown;
    private MotionComponent helpArrowRotateMouse;
    
    #region mini games all using same solution screen
    // these are currently sharing the same solution screen as the other mini-games
    private MotionComponent gameIconWash;
    private MotionComponent gameIconCut;
    private MotionComponent gameIconBrush;
    private MotionComponent gameIconBlowdry;
	/// <summary>
	/// Holds the four icons in the order wash, cut, brush, blowdry. showScreen rewinds and hides
	/// every one before showing the one for the mode, and update only drives those whose isShowing
	/// is set.
	/// </summary>
	private List<MotionComponent> gameIcons;
    #endregion
    
    // particle effect
    private GameItem_Effect particleEffect;
    
    // the 3d effects that are attached to the solution thing
    private GameItem_Effect gameEffect;
	
	public override void init() 
    {
        #region init frameMovements
        frameMovements = new List<float>();
        #endregion

        screenName = "MiniGameScreen";

        base.init();

        #region init sweeping screen
		// The sweep holder starts below the screen and slides on in showScreen. The cut holder
		// stays in place and is switched by visibility instead.
		sweepHolder = createGroup("sweepHolder", animHolderOffScreen, BLANK_STYLE_NAME);
		sweepAnimGroup = sweepHolder.createAnimation("sweepAnimGroup", sweepRect, BLANK_STYLE_NAME, 19);
		sweepAnimGroup.addAnimation(DeepThought.EAnimationState.RUNNING, new Rect(0, 0, 1266, 1188), "SLN_Broom", 19);
		#endregion

		#region init cutting screen
		cutHolder = createGroup("cutHolder", animHolderOnScreen, BLANK_STYLE_NAME);
		cutAnimGroup = cutHolder.createAnimation("cutAnimGroup", scissorRect, BLANK_STYLE_NAME, 38);
		cutAnimGroup.addAnimation(DeepThought.EAnimationState.RUNNING, new Rect(0, 0, 800, 700), "SLN_Scissors", 19);
		#endregion
		
        #region init mini game
        // Wash, brush and blowdry circle a centre offset right by half the rotate hint's width
        // (92.5 px). The cut icon uses its own centre, 80 px right of and 120 px below screen
        // centre, with radiusY narrowed to 40.
        Vector2 motionCenter = new Vector2(centreX + rotateRect.width / 2, centerY);
        Vector2 motionCenterCut = new Vector2(centreX + 80, centerY + 120);
        Rect motionRadius = new Rect(0, 0, 315, 315);
        
        gameIcons = new List<MotionComponent>();

        gameIconWash = MotionComponent.create(MotionType.CIRCULAR);
        addComponentGroup(gameIconWash);
        gameIconWash.init("gameIconWash", this, motionCenter, motionRadius, string.Empty, skinPath, "SLN_Wash");
        gameIcons.Add(gameIconWash);

        gameIconWash.speed = 6;
        
        gameIconCut = MotionComponent.create(MotionType.CUTTING);
        addComponentGroup(gameIconCut);
        gameIconCut.init("gameIconCut", this, motionCenterCut, motionRadius, string.Empty, skinPath, BLANK_STYLE_NAME);
        gameIconCut.radiusY = 40;
        gameIconCut.effectOffset = new Vector2(90f, -150);
        gameIcons.Add(gameIconCut);

        gameIconBrush = MotionComponent.create(MotionType.BRUSHING);
        addComponentGroup(gameIconBrush);
        gameIconBrush.init("gameIconBrush", this, motionCenter, motionRadius, string.Empty, skinPath, "SLN_Brush");
        gameIconBrush.speed = 1;
        gameIconBrush.effectOffset = new Vector2(70f, -150);
        gameIcons.Add(gameIconBrush);

        gameIconBlowdry = MotionComponent.create(MotionType.BLOWDRYING);
        addComponentGroup(gameIconBlowdry);
        gameIconBlowdry.init("gameIconBlowdry", this, motionCenter, motionRadius, string.Empty, skinPath, "SLN_Blowdry");
        gameIconBlowdry.effectOffset = new Vector2(70f, -150);
        gameIcons.Add(gameIconBlowdry);

        // Three nested groups: the background tweens on and off, the mask inside it has its width
        // changed, and the full-width bar inside the mask is never resized.
        progressBarBG = createGroup("progressBarBG", progressBGOffScreen, PROGRESS_BAR_BG_STYLE_NAME);
        progressBarMask = progressBarBG.createGroup("progressBarMask", progressBarRect, BLANK_STYLE_NAME);
        progressBar = progressBarMask.createGroup("progressBar", new Rect(0, 0,
            progressBarSize.x, progressBarSize.y), PROGRESS_BAR_STYLE_NAME);
        #endregion
        
        #region init help arrows
        helpArrowUpDown = HelpArrowComponent.create();
        addComponentGroup(helpArrowUpDown);
        helpArrowUpDown.init("helpArrowUpDown", this, upDownRect, string.Empty, skinPath, "CAF_helpUpDown");
        
        helpArrowLeftRight = HelpArrowComponent.create();
        addComponentGroup(helpArrowLeftRight);
        helpArrowLeftRight.init("helpArrowLeftRight", this, leftRightRect, string.Empty, skinPath, "CAF_helpLeftRight");

		// The same component type serves both arrow hints; these flags make this one the
		// left-right hint.
		helpArrowLeftRight.isUpDown = false;
		helpArrowLeftRight.isLeftRight = true;
        
        // Starts fully transparent. onShowScreenComplete and hideScreen move it to this same rect
        // with a last argument of 1 and 0 respectively.
        helpArrowRotate = createGroup("helpArrowRotate", rotateRect, "CAF_helpRotate");
        helpArrowRotate.currentAlpha = 0;
        
        // Placed at the centre of rotateRect; update advances its time every frame while playing.
        helpArrowRotateMouse = MotionComponent.create();
        addComponentGroup(helpArrowRotateMouse);
        helpArrowRotateMouse.init("helpArrowRotateMouse", this, 
            new Vector2(rotateRect.x + rotateRect.width / 2, rotateRect.y + rotateRect.height / 2),
            mouseRect, string.Empty, skinPath, "CAF_helpMouse");
        #endregion
	}
	
	/// <summary>
	/// Looks up the named effect through gameSceneFacade and casts it to GameItem_Effect, so an
	/// item of another type throws. Both effects are cleared in onHideComplete, so each run needs
	/// these events sent again, and a null effect is skipped in update. Every event is then passed
	/// to the base screen.
	/// </summary>
	public override void receiveEvent(TreeItem eventTreeItem)
    {
		string eventString = eventTreeItem.getItem("event").Value.String;
		
		switch (eventString) 
        {
            case "setParticleEffect":
                particleEffect = (GameItem_Effect)gameSceneFacade.getGameItemReference(eventTreeItem.getItem("effect").Value.String).Value.GameItem;
                break;
            case "setGameEffect":
                gameEffect = (GameItem_Effect)gameSceneFacade.getGameItemReference(eventTreeItem.getItem("effect").Value.String).Value.GameItem;
                break;
            default:
                break;
		}
		
		base.receiveEvent(eventTreeItem);
	}
	
	public override void showScreen()
    {
		// Cleared so that speed smoothing does not carry frames over from the previous run.
		frameMovements.Clear();

        base.showScreen();
        
        // The tween's callback onShowScreenComplete is what sets isPlaying, so mouse movement
        // during the slide-in is not counted.
        progressBarBG.move(progressBGOnScreen, tweenSpeed, onShowScreenComplete);
		
		// init variable
		sweepHolder.move(animHolderOnScreen, tweenSpeed);
        progress = 0;
        timeSinceAction = 0;
        isPlaying = false;
        
        // reset the progress bar
        Rect containingBox = progressBarMask.containingBox;
        // The fill collapses to width 0 so the bar starts empty.
        containingBox.width = 0;
        progressBarMask.containingBox = containingBox;
        
        showSwoosh();
        
        doDisplayTimer = true;
        showTimer();

		// init mini game
        doUseVertical = false;
        doUseHorizontal = false;

        sweepAnimGroup.setVisiblity(false);
        cutAnimGroup.setVisiblity(false);

        gameControllerFacade.isSafeToClick = false;
		
		gameMode = gameControllerFacade.miniGameMode;
        AnalyticsWrapper.Custom("Game Screen", "Mini Game " + gameMode + " plays");

        // Rewind and hide every icon first, so only the icon for this mode is shown below.
        foreach (MotionComponent motionComponent in gameIcons)
        {
            motionComponent.time = 0;
            motionComponent.setVisiblity(false);
        }
        
        // Wash and blowdry count both axes, cut and sweep count horizontal only, and brush counts
        // vertical only.
        switch(gameMode)
        {
            case "wash":
                doUseVertical = true;
                doUseHorizontal = true;
                
                gameIconWash.setVisiblity(true);
                gameIconWash.show();
                break;
			case "cut":
                doUseHorizontal = true;
                
                gameIconCut.setVisiblity(true);
                gameIconCut.show();

                cutHolder.setVisiblity(true);
                cutAnimGroup.setVisiblity(true);
				cutAnimGroup.changeFPS(60);
                
                // The cut icon is updated once and the scissors aligned with it, so they start at
                // the icon's position before play begins.
                gameIconCut.update();
                updateCutAnimPosition(gameIconCut);
                break;
            case "brush":
                doUseVertical = true;
                
                gameIconBrush.setVisiblity(true);
                gameIconBrush.show();
                break;
            case "blowdry":
                doUseVertical = true;
                doUseHorizontal = true;

                gameIconBlowdry.setVisiblity(true);
                gameIconBlowdry.show();
                break;
            case "sweep":
                doUseHorizontal = true;
		        sweepAnimGroup.setVisiblity(true);
		        // The broom starts at 0 fps; update then sets its frame rate from the smoothed
		        // speed.
		        sweepAnimGroup.changeFPS(0);
                break;
        }
	}

    /// <summary>
    /// A hint shows only while helpFacade reports it needed for the mode. Wash and blowdry get the
    /// rotate badge and mouse, cut and sweep the left-right arrow, and brush the up-down arrow.
    /// isPlaying is set last, after the start mouse position is taken.
    /// </summary>
    public void onShowScreenComplete()
    {
        if (gameMode == "wash" && helpFacade.needsHelp(HelpFacade.MINI_GAME_WASH))
        {
            helpArrowRotate.move(rotateRect, tweenSpeed, 1);
            helpArrowRotateMouse.show();
        }
        
        if (gameMode == "cut" && helpFacade.needsHelp(HelpFacade.MINI_GAME_CUT))
        {
            helpArrowLeftRight.show();
        }
        
        if (gameMode == "brush" && helpFacade.needsHelp(HelpFacade.MINI_GAME_BRUSH))
        {
            helpArrowUpDown.show();
        }

        if (gameMode == "blowdry" && helpFacade.needsHelp(HelpFacade.MINI_GAME_BLOWDRY))
        {
            helpArrowRotate.move(rotateRect, tweenSpeed, 1);
            helpArrowRotateMouse.show();
        }

        if (gameMode == "sweep" && helpFacade.needsHelp(HelpFacade.MINI_GAME_SWEEP))
        {
            helpArrowLeftRight.show();
        }

        oldMousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        isPlaying = true;
    }
	
	/// <summary>
	/// base.update runs every frame, but the game logic runs only while visible and playing. Timing
	/// uses Time.deltaTime, not elapsedTime.
	/// </summary>
	public override void update(int elapsedTime)
    {
		base.update(elapsedTime);
		
		if (!isVisible) return;
		if (!isPlaying) return;
		
		if (helpArrowRotateMouse != null)
        {
		    helpArrowRotateMouse.time += Time.deltaTime;
		}
        
        float acceleration = 0;
        
		Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		
		// oldMousePos is set where play starts, so only moves made during play count.
		Vector2 mouseMoved = oldMousePos - mousePos;
		oldMousePos = mousePos;
        
        // Example: in wash, a move of 10 px across and 5 px down adds (10 + 5) * 2 = 30 to
        // progress. In brush only the 5 counts, giving 10.
        if (doUseVertical)
        {
            acceleration += Mathf.Abs(mouseMoved.y);
        }
        
        if (doUseHorizontal)
        {
            acceleration += Mathf.Abs(mouseMoved.x);
        }
        
        acceleration *= 2;

        progress += acceleration;
        
        // Any counted movement resets the idle clock; otherwise it grows. After 2 s without
        // movement, progress drains by 500 per second and is floored at 0 below.
        if (acceleration != 0)
            timeSinceAction = 0;
        else
            timeSinceAction += Time.deltaTime;
        
        if (timeSinceAction > actionIdleTime)
        {
            progress -= Time.deltaTime * 500;
        }
        
        if (progress < 0)
            progress = 0;
        
        Rect containingBox = progressBarMask.containingBox;
        // The fill width is 588 px scaled by the fraction done. For example, progress at half of
        // mouseMovementRequired gives 294 px.
        containingBox.width = progressBarSize.x * (progress / Facades<GameControllerFacade>.Instance.mouseMovementRequired);
        progressBarMask.containingBox = containingBox;
		
        // Calculate speed of particle effect
        // This is acceleration
		float calculatedSpeed = 50*(acceleration/100);

		// Then we put acceleration into an array
		frameMovements.Add(calculatedSpeed);

		// we only take cares of last 10 frames
		// Take the oldest one out
		if(frameMovements.Count==11)
		{
			// One value is added per frame and the oldest is dropped when the count reaches 11, so
			// at most the 10 latest values are kept.
			frameMovements.RemoveAt(0);
		}

		// This snippet of code calculates the difference between acceleration of current frame and the future frames
		// Then add these differences together and average them (derivative of acceleration is how fast the speed changes, or jerk)
		// Jerk = abs(le)+abs(leNext)+abs(leNext2)+abs(leNext3)... etc

		calculatedSpeed = 0;
		
		// The loop simply sums the stored values, skipping indices past the list's length while
		// fewer than 10 frames have been recorded.
		for(int i = 0; i <10; i++)
		{
			// since don't have 10 values in our list yet
			// we just continue
			if(i >= frameMovements.Count)
			{
				continue;
			}
			else
			{
				calculatedSpeed += frameMovements[i];
			}
		}
		
		// Dividing by 20 halves the 10-frame sum: ten frames of 15 (acceleration 30) give 150 / 20
		// = 7.5. Icon time then advances by speed / 500, capped at 0.01 per frame, so 7.5 would
		// give 0.015 and is capped to 0.01.
		calculatedSpeed = calculatedSpeed/20;
		// Jerk is the thing which adds movements to the wheel
		// This is a hack solution
		// This can be better if I can use accelerometer
		
		float movement = Mathf.Min(calculatedSpeed/500, 0.01f);
		Ray ray;
		Vector3 effectPosition;
		// Stays at the zero vector when no icon is showing, as in sweep, so the raycast then
		// starts from screen point (0, 0).
		effectPosition = new Vector3();

        // games can have multiple icons to show
        // only show one of them
		foreach (MotionComponent motionComponent in gameIcons)
        {
            // If several icons were showing, the effect position would come from the last one in
            // the list. The scissors animation is moved to follow each showing icon but is only
            // visible in cut mode.
            if (motionComponent.isShowing)
            {
                effectPosition = motionComponent.effectPosition;
                motionComponent.time += movement;
                updateCutAnimPosition(motionComponent);
            }
        }
        
        if (gameMode == "sweep")
        {
		    // The frame rate is the smoothed speed truncated to an int, so 7.5 becomes 7 fps. It
		    // drops to 0 once ten still frames fill the list.
		    sweepAnimGroup.changeFPS((int)calculatedSpeed);
        }
        
        if (particleEffect != null)
            particleEffect.setEmitionRate(calculatedSpeed/2);

        // raycast to find the solution's position
        // based on the effect vector given in GameComponent
        if (gameEffect != null)
        {
			// Casts from the selected camera through the effect point. The effect is shown and
			// moved only when something is hit; otherwise it stays where it was.
			ray = GameItem_CameraManager.GetSelectedCamera().ScreenPointToRay(effectPosition);

			RaycastHit hit;
			if(Physics.Raycast(ray, out hit))
			{
                gameEffect.show();
                gameEffect.transform.position = hit.point;
			}
        }
        
        // Checked last, so the bar and effects are updated on the finishing frame.
        // miniGameCompeted clears isPlaying, so this fires once per run.
        if (progress >= Facades<GameControllerFacade>.Instance.mouseMovementRequired)
        {
            miniGameCompeted();
        }
	}

    /// <summary>
    /// Copies only the icon's x and y to the scissors animation; the animation keeps its own width
    /// and height.
    /// </summary>
    private void updateCutAnimPosition(MotionComponent motionComponent)
    {
        Rect containingBox = cutAnimGroup.containingBox;
        containingBox.x = motionComponent.containingBox.x;
        containingBox.y = motionComponent.containingBox.y;
        cutAnimGroup.containingBox = containingBox;
    }

    /// <summary>
    /// Marks this mode's help as used. For cut, brush and blowdry it records whether the mode
    /// matches targetGameItemH, then applies the hair style named by the mode. Wash switches the
    /// hair mesh instead, and sweep only marks its help.
    /// </summary>
    private void miniGameCompeted()
    {
        if (gameMode == "wash")
        {
            helpFacade.usedHelp(HelpFacade.MINI_GAME_WASH);
            salonControllerFacade.setWashingHairMesh();
        }

        if (gameMode == "cut")
        {
            helpFacade.usedHelp(HelpFacade.MINI_GAME_CUT);
        }

        if (gameMode == "brush")
        {
            helpFacade.usedHelp(HelpFacade.MINI_GAME_BRUSH);
        }

        if (gameMode == "blowdry")
        {
            helpFacade.usedHelp(HelpFacade.MINI_GAME_BLOWDRY);
        }
        
        if (gameMode == "cut"
            || gameMode == "brush"
            || gameMode == "blowdry")
        {
            gameControllerFacade.didSelectCorrectHair = gameMode == gameControllerFacade.targetGameItemH;

            salonControllerFacade.setHairStyle(gameMode);
        }

        if (gameMode == "sweep")
        {
            helpFacade.usedHelp(HelpFacade.MINI_GAME_SWEEP);
        }

        // Cleared before hiding, so no later update counts movement during the hide tweens.
        isPlaying = false;
        hideScreen();
    }
	
	public override void hideScreen()
    {
        // Returns at once when already hidden, so a second call does not restart the hide.
        if (!isVisible) return;
        
        if (particleEffect != null) particleEffect.hide();
        if (gameEffect != null) gameEffect.hide();
        
        helpArrowUpDown.hide();
        helpArrowLeftRight.hide();
		helpArrowRotate.move(rotateRect, tweenSpeed, 0);
        helpArrowRotateMouse.hide();

        foreach(MotionComponent motionComponent in gameIcons)
        {
            motionComponent.hide();
        }

        isPlaying = false;
        
        // onHideComplete runs once the HUD has hidden, and finishes the teardown.
        hideHud(onHideComplete);
		
        progressBarBG.move(progressBGOffScreen, tweenSpeed);
		sweepHolder.move(animHolderOffScreen, tweenSpeed);

        // The scissors vanish at once rather than sliding off with the sweep holder.
        cutHolder.setVisiblity(false);
	}
	
	/// <summary>
	/// Effect references are dropped, so the next run needs fresh setParticleEffect and
	/// setGameEffect events. base.hideScreen runs last, after
	/// gameControllerFacade.miniGameFinished.
	/// </summary>
	private void onHideComplete()
    {
        particleEffect = null;
        gameEffect = null;

        progress = 0;
        
        gameControllerFacade.miniGameFinished();
        
        base.hideScreen();
    }
}
