using UnityEngine;
using DeepThought;

/// <summary>
/// A bar with one button per palette colour, named colourChange0, colourChange1 and so on. A press
/// sets currentButtonIndex to the button's colour and then passes the button on to the parent
/// screen's onButtonPress.
/// </summary>
public class ColorPaletteComponent : ComponentGroup
{
	private const string BUTTON_NAME = "colourChange";
	private const string BUTTON_STYLE = "DUG_colourButton";
	private const float BUTTON_GAP = 6f;

	public int currentButtonIndex;

	/// <summary>
	/// Replaces the buttons with one per colour of the palette, side by side across the bar.
	/// </summary>
	public void updatePalette(ColorPaletteFacade palette)
	{
		children.Clear();

		float slotWidth = containingBox.width / palette.numItems;
		float buttonSize = Mathf.Min(slotWidth, containingBox.height) - BUTTON_GAP;

		for (int i = 0; i < palette.numItems; i++)
		{
			Rect buttonRect = new Rect(slotWidth * i + BUTTON_GAP / 2, containingBox.height / 2 - buttonSize / 2, buttonSize, buttonSize);
			createButton(BUTTON_NAME + i, buttonRect, BUTTON_STYLE, string.Empty, new ButtonSuperclass.ClickReturnFunction(onColourPress));
		}
	}

	private void onColourPress(ButtonSuperclass btnPressed)
	{
		currentButtonIndex = int.Parse(btnPressed.name.Substring(BUTTON_NAME.Length));
		parentScreen.onButtonPress(btnPressed);
	}
}
