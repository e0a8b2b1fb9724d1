/*
 * Shows a modal popup asking the player to log in to save progress, with Yes and No buttons over a
 * full-screen background. Yes locks both buttons, records analytics and starts sign-in. Sign-in
 * happens either through an embedded-login event or by calling the hosting web page's "loginPage"
 * function, chosen by config. No sends a back event and starts a new game straight away. The
 * sign-in result arrives later through receiveEvent: "signInSuccess" loads the saved game and then
 * starts, while "signInFail" just starts. update plays a rollover sound when the pointer enters
 * either button.
 */
using System;
using DeepThought;
using UnityEngine;

public class LoginConfirmScreen : FriendsScreen
{
    #region Private Variables
    // Constants

    // Components
    private ComponentGroup mainPanel;
    private ButtonSuperclass btnFrame;
    private ButtonSuperclass btnYes;
    private ButtonSuperclass btnNo;
    private ButtonSuperclass btnText;

    // Other
    private Rect backgroundRect = new Rect(0, 0, Screen.width, Screen.height);
    /// <summary>
    /// Read from "config.useEmbeddedLogin" during init. False when the key is missing.
    /// </summary>
    private bool useEmbededLogin = false;
    /// <summary>
    /// Whether the pointer was over Yes or No on the previous update, so the sound plays only on
    /// entry.
    /// </summary>
    private bool lastFrameOverScreenHud = false;
    #endregion

    #region Constructor
    #endregion

    #region Init
    public override void init()
    {
        FriendsScreen.SCREEN_NAME = "loginConfirmScreen";
        base.init();

        // Full-screen background group that holds the whole popup.
        mainPanel = createGroup("mainPanel", backgroundRect, "DUG_popUpBG");

        // Locked, so the frame is only a decorative panel.
        btnFrame = mainPanel.createButton("btnFrame", new Rect(98, 71, 496, 341), "DUG_LoginPanel");
        btnFrame.isLocked = true;

        // Fixed pixel positions: Yes on the right and No on the left, both 143×119.
        btnYes = mainPanel.createButton("btnYes", new Rect(386, 271, 143, 119), "DUG_btnConfirm", string.Empty, onButtonPress);
        btnNo = mainPanel.createButton("btnNo", new Rect(172, 271, 143, 119), "DUG_btnExit", string.Empty, onButtonPress);

        btnText = mainPanel.createButton("btnText", new Rect(132, 125, 430, 130), "DUG_popUpText");
        // Localised prompt, with the given English text as the fallback.
        btnText.labelText = FacadeFactory.getInstance().getFacade<LocalisationFacade>(ApplicationMetaData.ModuleName.LOCALISATION_FACADE).getString("localisation.signIn.notSignedIn", "Please log in to save\nyour game progress");

        TreeItem useEmbededLoginTreeItem = FacadeFactory.getInstance().getFacade<ConfigFacade>(ApplicationMetaData.ModuleName.CONFIG_FACADE).getItem("config.useEmbeddedLogin");
        useEmbededLogin = useEmbededLoginTreeItem == null ? false : useEmbededLoginTreeItem.Value.Bool;
    }
    #endregion

    #region Event Handling

    public override void update(int elapsedTime)
    {
        base.update(elapsedTime);

        if (!isVisible) return;

        // Flips y from the mouse's bottom-left origin to the GUI's top-left origin.
        Vector2 mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

        // Both buttons count as one area, so moving straight from No to Yes plays no second sound.
        bool overScreenHud = btnYes.containingBox.Contains(mousePosition) || btnNo.containingBox.Contains(mousePosition);

        if (!lastFrameOverScreenHud && overScreenHud)
        {
            lastFrameOverScreenHud = true;
            playRolloverSound();
        }
        else if (lastFrameOverScreenHud && !overScreenHud)
        {
            lastFrameOverScreenHud = false;        
        }
    }

    public override void receiveEvent(TreeItem eventTreeItem)
    {
        base.receiveEvent(eventTreeItem);

        string evt = eventTreeItem.getItem("event").Value.String;

        switch (evt)
        {
            case "signInSuccess":
                LoginSuccess();
                break;
            case "signInFail":
                ContinueGame();
                break;
        }
    }

    public override void onButtonPress(ButtonSuperclass btnPressed)
    {
        // Recorded for every press that reaches this handler, before the button is identified.
        gameSceneFacade.hasAskedToSignIn = true;
        switch (btnPressed.name)
        {
            case "btnYes":
                Debug.Log("Yes I want to log in");
				Debug.Log("Analytics - LoggedIn/Yes");
                AnalyticsWrapper.Custom("LoggedIn", "Yes");
                // Both buttons are locked so no further choice can be made while sign-in is in
                // progress.
                btnYes.isLocked = true;
                btnNo.isLocked = true;
                if (useEmbededLogin)
                {
                    dispatchEvent("LoginConfirmScreen.signIn");
                }
                else
                {
                    // Application.ExternalCall invokes the named JavaScript function in the page
                    // hosting the player.
                    Application.ExternalCall("loginPage");
                }
                break;
            case "btnNo":
                Debug.Log("No I dont want to log in");
				Debug.Log("Analytics - LoggedIn/No");
                AnalyticsWrapper.Custom("LoggedIn", "No");
                btnYes.isLocked = true;
                btnNo.isLocked = true;
                // The back event is sent first, then a new game starts without signing in.
                dispatchEvent("LoginConfirmScreen.back");
                ContinueGame();
                break;
        }
    }

    private void LoginSuccess()
    {
        // The saved game is loaded before startNewGame runs, so the new session starts from the
        // loaded state.
        gameSceneFacade.loadGame();
        ContinueGame();
    }

    private void ContinueGame()
    {
        gameControllerFacade.startNewGame();
        playGameStartSound();
    }

    /// <summary>
    /// Opens the login URL when it is non-empty. Otherwise it falls back to the configured logo
    /// URL.
    /// </summary>
    private void onLoginUrlSuccess()
    {
        if (LegoAPI.Instance.loginURL.Length > 0)
        {
            Application.OpenURL(LegoAPI.Instance.loginURL);
        }
        else
        {
            onLoginUrlFail();
        }
    }

    private void onLoginUrlFail()
    {
        string url = FacadeManager.Instance.getItem("config.logoUrl").Value.String ;
        Debug.Log(url);
        Application.OpenURL(url);
    }
    #endregion

    #region UpdateCalls
    #endregion

    #region Drawing
    #endregion

    #region Tweens
    #endregion

    #region Local Event Handling
    #endregion

    #region Public Methods
    #endregion
}
