/*
 * Draws a full-screen black or white overlay with opacity 1 - fadeAlpha, stored in a 1x1 texture
 * that is rewritten each frame. showScreen sets the target to 0 (covered) and hideScreen sets it
 * to 1 (clear). update steps fadeAlpha toward the target. On passing it, update dispatches
 * Global.sceneTransitionMidway when covered or Global.sceneTransitionComplete when clear, unless
 * earlyFade started the fade.
 */
using UnityEngine;

using System;
using DeepThought;

public class TransitionScreen : ScreenSuperclass
{
    /// <summary>
    /// Seconds for a full sweep between 0 and 1. At 60 fps, each frame moves fadeAlpha by about
    /// 0.0083.
    /// </summary>
    private float fadeTime = 2f;
    
    private float fadeAlpha = 1;
    private float targetAlpha = 1;
    
    private string myText = "asdasdasd";

    private Texture2D fadeTexture;
    
    private Color fadeColour = new Color(0, 0, 0);

    private bool isEarlyFade = false;

	public override void init ()
    {
		base.init ();
		
		fadeTexture = new Texture2D(1, 1);
		fadeTexture.SetPixel(1, 1, Color.black);
		fadeTexture.Apply();
	}

	public override void showScreen ()
    {
		base.showScreen ();
        
        targetAlpha = 0;
        isEarlyFade = false;
    }
	
	public override void hideScreen ()
    {
		base.hideScreen ();
		
		targetAlpha = 1;
        isEarlyFade = false;
	}
	
	public override void  receiveEvent (TreeItem eventTreeItem)
    {
		string eventString = eventTreeItem.getItem ("event").Value.String;

		switch(eventString)
        {
            // don't want to chack the isVisible bool
            case "earlyFade":
                // isEarlyFade is set after showScreen because showScreen resets it to false. An
                // early fade dispatches no event when it completes.
                showScreen();
                isEarlyFade = true;
                break;

			case "setToBlack":
				// Covers the screen at once, with no fade, and keeps it covered.
				fadeAlpha = 0;
				// With fadeAlpha already equal to the target, update returns early, so no midway
				// event is sent.
				targetAlpha = 0;
                fadeColour = new Color(0, 0, 0);
                break;

			case "fadeToBlack":
                fadeColour = new Color(0, 0, 0);
				showScreen();
				break;

			case "fadeToWhite":
                fadeColour = new Color(1, 1, 1);
				showScreen();
				break;

			// Sets the clear target directly, without calling base.hideScreen.
			case "fadeIn":
				targetAlpha = 1;
				break;
		}

		base.receiveEvent (eventTreeItem);
	}
	
	public override void update (int elapsedTime)
    {
        base.update (elapsedTime);
        
        if (fadeAlpha == targetAlpha)
            return;
        
        float direction = fadeAlpha > targetAlpha ? -1 : 1;
        
        fadeAlpha += direction * Time.deltaTime / fadeTime;
        
        // Completion is detected only when fadeAlpha passes beyond 0 or 1, so targets must be one
        // of those ends. targetAlphaReached then snaps fadeAlpha to the target.
        if (fadeAlpha < 0 && direction == -1 || fadeAlpha > 1 && direction == 1)
        {
            targetAlphaReached();
        }
        
        // For example, fadeAlpha 0.25 gives an overlay alpha of 0.75.
        fadeColour.a = 1-fadeAlpha;
		
		fadeTexture.SetPixel(1, 1, fadeColour);
		fadeTexture.Apply();
	}
	
    private void targetAlphaReached() 
    {
        fadeAlpha = targetAlpha;

        if (isEarlyFade)
        {
            // noop here
        }
        else 
        {
            if (fadeAlpha == 0)
            {
                dispatchEvent ("Global.sceneTransitionMidway");
            }
            else
            {
                dispatchEvent ("Global.sceneTransitionComplete");
            }
        }
	}
	
	public override void onGUI ()
	{
		base.onGUI ();
		
		GUIStyle style = new GUIStyle();
        style.alignment = TextAnchor.UpperLeft;
        style.wordWrap = true;
		
		// Drawn only while the overlay is not fully clear, over a rect 1 px larger than the screen
		// on each side.
		if (fadeAlpha < 1)
        {
            GUI.DrawTexture(new Rect(-1, -1, Screen.width + 2, Screen.height + 2), fadeTexture, ScaleMode.StretchToFill, true);
		}
	}
}
