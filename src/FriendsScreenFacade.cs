/*
 * Runs the screen manager that receives events and draws a mute toggle over all screens.
 * receiveEvent switches on the "event" string. "changeScreen" and "hideScreen" show or hide a
 * named screen. "startUpMode", "reset" and any unmatched name are passed to each child screen.
 * Every event then also reaches base.receiveEvent. The audio button fades through shared alpha
 * state: showAudio and hideAudio only set the target, update eases the current alpha toward it,
 * and onGUI draws and handles the button at that alpha.
 */
using System;
using UnityEngine;
using DeepThought;

public class FriendsScreenFacade : ScreenFacade
{
    #region Private Variables
    // Constants
    private const string MUTE_STYLE_NAME = "DUG_btnAudioOn";
    private const string UNMUTE_STYLE_NAME = "DUG_btnAudioOff";

    // Components
    
    // Other
    private static Rect muteRect = new Rect(Screen.width - 46 - 10, 0, 46, 46);
    /// <summary>
    /// Current opacity of the mute button. Zero means it is neither drawn nor clickable.
    /// </summary>
    private float audioAlpha = 0f;
    /// <summary>
    /// Opacity the fade moves toward. It is set to 0 or 1 only by hideAudio and showAudio.
    /// </summary>
    private float audioTargetAlpha = 0f;

    #endregion

    #region Constructor
    #endregion

    #region Init
    #endregion

    #region Event Handling

    public override void receiveEvent(TreeItem eventTreeItem)
    {

        switch (eventTreeItem.getItem("event").Value.String)
        {
            case "changeScreen":

                string screenName = eventTreeItem.getItem("screen").Value.String;
                TreeItem screen = getItem(screenName);

                // Other screens are hidden first only when the named screen exists and the event
                // carries a true "hideAll" flag. showScreen is called in every case.
                if (screen != null && eventTreeItem.getItem ("hideAll") != null && eventTreeItem.getItem ("hideAll").Value.Bool ) hideAll();
                showScreen(screenName );
					
                break;

            case "hideScreen":
                string hideScreenName = eventTreeItem.getItem("screen").Value.String;
                hideScreen(hideScreenName);
                break;


            case "startUpMode":
                // Every child is cast and forwarded the same event, so each screen can run its own
                // start-up or reset handling.
                foreach (TreeItem child in items)
                {
                    ScreenSuperclass s = child as ScreenSuperclass;
                    s.receiveEvent(eventTreeItem);
                }

                break;

            case "reset":
                foreach (TreeItem child in items)
                {
                    ScreenSuperclass s = child as ScreenSuperclass;
                    s.receiveEvent(eventTreeItem);
                }
                break;

            case "initLocalisation":
                initLocalisation();
                break;

            case "showAudio":
				showAudio();
				break;

			case "hideAudio":
				hideAudio();
				break;

            default:                
                // Null children and children that are not ScreenSuperclass are skipped, so any
                // event name not handled above is broadcast to all real screens.
                foreach (TreeItem child in items)
                {
                    if (child == null)
                    {
                        continue;
                    }
                    ScreenSuperclass s = child as ScreenSuperclass;
                    if (s != null)
                    {
                        s.receiveEvent(eventTreeItem);
                    }
                }
                break;
        }

        base.receiveEvent(eventTreeItem);
    }
    #endregion

    #region UpdateCalls
    public override void update()
    {
        base.update();
	
        // The fade snaps to its target once within 0.01, since SmoothStep only approaches it.
        if (audioAlpha != audioTargetAlpha)
        {
            // Example: at 60 frames per second, t is about 0.167 and SmoothStep's curve gives
            // 3t²−2t³ ≈ 0.074, so a fade from 0 to 1 reaches about 0.074 on the first frame.
            audioAlpha = Mathf.SmoothStep(audioAlpha, audioTargetAlpha, Time.deltaTime * 10);
            if (Mathf.Abs(audioAlpha - audioTargetAlpha) < 0.01f) audioAlpha = audioTargetAlpha;
        }
    }
    #endregion

    #region Drawing

    public override void onGUI()
    {
        base.onGUI();

        // Returns early while fully faded out, so a hidden button cannot be clicked.
        if (audioAlpha == 0) return;

        GUI.skin = FacadeManager.Instance.getItem(defaultSkinPath).Value.GUISkin;

        Color guiColor = GUI.color;
		// Only the alpha of the current GUI colour is replaced, so the button keeps its tint and
		// takes the fade opacity.
		guiColor.a = audioAlpha;
		GUI.color = guiColor;

        // The style follows the current state: while muted the "Off" style is drawn, otherwise the
        // "On" style.
        string audioStyleName = Facades<AudioFacade>.Instance.isMute ? UNMUTE_STYLE_NAME : MUTE_STYLE_NAME;

        if (GUI.Button(muteRect, string.Empty, audioStyleName))
        {
            // Each click flips the shared mute flag on AudioFacade, so the icon changes on the
            // next GUI pass.
            Facades<AudioFacade>.Instance.isMute = !Facades<AudioFacade>.Instance.isMute;
        }
    }

	#endregion

    #region Tweens
    #endregion

    #region Local Event Handling
    #endregion

    #region Public Methods
	public void showAudio()
	{
		audioTargetAlpha = 1f;
	}

	public void hideAudio()
	{
		audioTargetAlpha = 0f;
	}
    #endregion
}
