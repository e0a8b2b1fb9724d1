/*
 * Shows a hint overlay: two icons, each inside a speech bubble, fading in when the screen opens
 * and out when it closes. The icon images come from the game controller's target items and depend
 * on the game stage. Their placement switches between a screen-centred layout and a fixed in-game
 * layout, depending on isSafeToClick. A "setTimer" event starts an optional countdown in seconds.
 * When it runs out, update dispatches "Salon.hintEnd" once. All four elements are locked buttons
 * with no handler, so they are display only.
 */
using System;
using DeepThought;
using UnityEngine;

public class HintScreen : FriendsScreen
{
    #region Private Variables
    // Constants
    private static Vector2 bubbleSize = new Vector2(140, 117);
    private static Vector2 btnSize = new Vector2(82, 82);
    
    // Components
    private ComponentGroup btnGroup;
    private DeepThought.ButtonSuperclass iconLeft;
    private DeepThought.ButtonSuperclass iconRight;
    private DeepThought.ButtonSuperclass bubbleLeft;
    private DeepThought.ButtonSuperclass bubbleRight;
    
    // Other
    private float fadeTime = 0.2f;
    /// <summary>
    /// Seconds left before "Salon.hintEnd". Any negative value means no countdown is running.
    /// </summary>
    private float lifeTime = -1;
    /// <summary>
    /// Centred layout: each icon sits inside its bubble. The left icon is 17 pixels right and 18
    /// down from its bubble. The right icon is 38 pixels right and 18 down from its bubble.
    /// </summary>
    private Rect bubbleLeftRect = new Rect(Screen.width / 2 - 250, Screen.height / 2 - 30, bubbleSize.x, bubbleSize.y);
    private Rect bubbleRightRect = new Rect(Screen.width / 2 + 116, Screen.height / 2 - 30, bubbleSize.x, bubbleSize.y);
    private Rect leftIconRect = new Rect(Screen.width / 2 - 233, Screen.height / 2 - 12, btnSize.x, btnSize.y);
    private Rect rightIconRect = new Rect(Screen.width / 2 + 154, Screen.height / 2 - 12, btnSize.x, btnSize.y);

    /// <summary>
    /// Fixed-pixel layout that does not depend on the screen size, used only after stage 1 once
    /// clicking is safe.
    /// </summary>
    private Rect bubbleLeftInGameRect = new Rect(480, 140, bubbleSize.x, bubbleSize.y);
    private Rect bubbleRightInGameRect = new Rect(180, 140, bubbleSize.x, bubbleSize.y);
    private Rect leftInGameIconRect = new Rect(217, 160, btnSize.x, btnSize.y);
    private Rect rightInGameIconRect = new Rect(496, 160, btnSize.x, btnSize.y);

    #endregion

    #region Constructor
    #endregion

    #region Init
    public override void init()
    {
        screenName = "HintScreen";

        base.init();
        btnGroup = createGroup("btnGroup", action_ONSCREEN, "DUG_empty");
        bubbleLeft = btnGroup.createButton("bubbleLeft", bubbleLeftRect, "SLN_bubbleLeft", string.Empty, null);
        // Locked and at zero alpha, so each element stays invisible and inert until showScreen
        // fades it in.
        bubbleLeft.isLocked = true;
        bubbleLeft.currentAlpha = 0;
        bubbleRight = btnGroup.createButton("bubbleRight", bubbleRightRect, "SLN_bubbleRight", string.Empty, null);
        bubbleRight.isLocked = true;
        bubbleRight.currentAlpha = 0;

        iconLeft = btnGroup.createButton("iconLeft", leftIconRect, "SLN_StyleHightlight", string.Empty, null);
        iconLeft.isLocked = true;
        iconLeft.currentAlpha = 0;
        iconRight = btnGroup.createButton("iconRight", rightIconRect, "SLN_StyleHightlight", string.Empty, null);
        iconRight.isLocked = true;
        iconRight.currentAlpha = 0;
    }
    #endregion

    #region Event Handling
    public override void receiveEvent(TreeItem eventTreeItem)
    {
        // Base handling runs first, then only "setTimer" is read here. Example: a time of 3 makes
        // "Salon.hintEnd" fire after about 3 seconds of updates.
        base.receiveEvent(eventTreeItem);
        string evt = eventTreeItem.getItem("event").Value.String;
        switch (evt)
        {
            case "setTimer":
                lifeTime = eventTreeItem.getItem("time").Value.Float;
                break;
        }
    }
    #endregion

    #region UpdateCalls
    public override void showScreen()
    {
        base.showScreen();
        reset();
          
        doDisplaySubmit = false;
        doDisplayScore = false;
        showHud();

        // Stage 1 always shows the wash icon on the left and item H on the right, in the centred
        // layout. Other stages show items A and L. Example: item H "brush" selects the skin
        // "SLN_icon_brush".
        if (gameControllerFacade.gameStage == 1)
        {
            iconLeft.setButtonSkin("SLN_icon_wash");
            iconRight.setButtonSkin("SLN_icon_" + gameControllerFacade.targetGameItemH);
            iconLeft.containingBox = leftIconRect;
            iconRight.containingBox = rightIconRect;
            bubbleLeft.containingBox = bubbleLeftRect;
            bubbleRight.containingBox = bubbleRightRect;
        }
        else
        {
            iconLeft.setButtonSkin("SLN_icon_" + gameControllerFacade.targetGameItemA);
            iconRight.setButtonSkin("SLN_icon_" + gameControllerFacade.targetGameItemL);
            // The in-game rects are used only once the game controller reports it is safe to
            // click. Before that, the centred layout is used.
            if (!gameControllerFacade.isSafeToClick)
            {
                iconLeft.containingBox = leftIconRect;
                iconRight.containingBox = rightIconRect;
                bubbleLeft.containingBox = bubbleLeftRect;
                bubbleRight.containingBox = bubbleRightRect;
            }
            else
            {
                iconLeft.containingBox = leftInGameIconRect;
                iconRight.containingBox = rightInGameIconRect;
                bubbleLeft.containingBox = bubbleLeftInGameRect;
                bubbleRight.containingBox = bubbleRightInGameRect;
            }
        }

        // All four elements fade in together over fadeTime, whichever layout was chosen.
        iconLeft.move(1, fadeTime);
        iconRight.move(1, fadeTime);
        bubbleLeft.move(1, fadeTime);
        bubbleRight.move(1, fadeTime);

        hideSwoosh();
    }

    public override void update(int elapsedTime)
    {
        base.update(elapsedTime);
        // With no countdown running, nothing happens.
        if (lifeTime < 0)
        {
            return;
        }
        lifeTime -= Time.deltaTime;
        // Fires only once: the next update sees a negative value and returns. Example: 0.01 minus
        // a 0.016 frame gives −0.006, which dispatches the event.
        if (lifeTime < 0)
        {
            dispatchEvent("Salon.hintEnd");
        }
    }
    #endregion

    #region Drawing
    #endregion

    #region Tweens
    #endregion

    #region Local Event Handling

    public override void hideScreen()
    {
        hideScoreEffect();
        // Cancels any running countdown, so "Salon.hintEnd" cannot fire after the hint is closed.
        lifeTime = -1;
        bubbleLeft.move(0, fadeTime);
        bubbleRight.move(0, fadeTime);

        iconLeft.move(0, fadeTime);
        iconRight.move(0, fadeTime);
        hideHud();
    }
    #endregion

    #region Public Methods
    #endregion
}
