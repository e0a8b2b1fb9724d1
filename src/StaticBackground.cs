/*
 * Before each camera render, blits the background texture to the active render target when one is
 * assigned and isOn is set.
 */
using UnityEngine;

[ExecuteInEditMode()]
[AddComponentMenu("Image Effects/Static Background")]
public class StaticBackground : MonoBehaviour {

	public Texture2D background;
    public bool isOn;

	void OnPreRender() {
		if (background != null && isOn)
			Graphics.Blit(background, RenderTexture.active);
	}
	
	void Update()
	{

	}
}
