using UnityEngine;
using DeepThought;

/// <summary>
/// Shows "x of y" in a group of its own at area, a box relative to this group's box.
/// </summary>
public class XofYComponent : ComponentGroup
{
	private const string TEXT_STYLE = "DUG_numberText";

	private ComponentGroup textGrp;
	private int numberX;
	private int numberY;

	public override void init(string name, ScreenSuperclass parentScreen, Rect box, string skinPath, string styleName)
	{
		base.init(name, parentScreen, box, skinPath, styleName);
		textGrp = createGroup("textGrp", new Rect(0, 0, box.width, box.height), TEXT_STYLE);
		updateText();
	}

	public Rect area
	{
		get { return textGrp.containingBox; }
		set { textGrp.containingBox = value; }
	}

	public int NumberX
	{
		get { return numberX; }
		set
		{
			numberX = value;
			updateText();
		}
	}

	public int NumberY
	{
		get { return numberY; }
		set
		{
			numberY = value;
			updateText();
		}
	}

	private void updateText()
	{
		textGrp.labelText = numberX + " of " + numberY;
	}
}
