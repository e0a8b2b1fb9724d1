using UnityEngine;
using DeepThought;

/// <summary>
/// Shows a whole number in a group of its own at area, a box relative to this group's box, so the
/// number slides with the group.
/// </summary>
public class NumberComponent : ComponentGroup
{
	private const string NUMBER_STYLE = "DUG_numberText";

	private ComponentGroup numberGrp;
	private int numberValue;

	public override void init(string name, ScreenSuperclass parentScreen, Rect box, string skinPath, string styleName)
	{
		base.init(name, parentScreen, box, skinPath, styleName);
		numberGrp = createGroup("numberGrp", new Rect(0, 0, box.width, box.height), NUMBER_STYLE);
		NumberValue = 0;
	}

	public Rect area
	{
		get { return numberGrp.containingBox; }
		set { numberGrp.containingBox = value; }
	}

	public int NumberValue
	{
		get { return numberValue; }
		set
		{
			numberValue = value;
			numberGrp.labelText = value.ToString();
		}
	}
}
