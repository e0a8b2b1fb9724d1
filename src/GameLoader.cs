/*
 * Draws the skin's logo label, 497 by 158 pixels, centred on screen on every GUI pass.
 */
using UnityEngine;

public class GameLoader : MonoBehaviour 
{
	
	public GUISkin mySkin;
	
	public void OnGUI()
	{
		Vector2 size = new Vector2(497f,158f);
		
		Rect rectangle = new Rect( (Screen.width/2)-(size.x/2), (Screen.height/2)-(size.y/2), size.x, size.y );
		
		GUI.skin = mySkin;
		
		GUI.Label(rectangle, "", "DUG_logo");
	}

}
