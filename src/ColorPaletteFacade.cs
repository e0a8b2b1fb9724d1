/*
 * Fixed palette of ten colours read from the children color0 to color9. init must run first to
 * bind those children. Indexed accessors check the range 0 to 9: outside it, getColorItem returns
 * null, getColor returns black, getColorString returns 0,0,0 and setColor does nothing.
 */
using DeepThought;

using System;

using System.Xml.Serialization;

using UnityEngine;
public class ColorPaletteFacade: TreeItem
{

	private const int NUM_COLORS = 10;
	public int numItems { get { return NUM_COLORS; } }
	
	private AvatarItem avatar;
	
	private	TreeItem[] colors = new TreeItem[NUM_COLORS];

	public ColorPaletteFacade()
	{

	}
	
	public override  void init()
	{
		for (int i = 0; i < NUM_COLORS; i++)
		{
			this.colors[i] = base.getItem("color" + i);
		}
	}
		
	public void setAvatar(AvatarItem _avatar)
	{
		this.avatar = _avatar;	
	}


	public void setColor(int index, string colorString)
	{
		if (index < 0 || index >= NUM_COLORS) return;
		colors[index].Value.String = colorString;
	}


	/// <summary>
	/// Stores the colour as invariant text, e.g. 1,0.5,0,1.
	/// </summary>
	public void setColor(int index, Color color)
	{
		setColor(index, FormattableString.Invariant($"{color.r},{color.g},{color.b},{color.a}"));
	}

	
	
	public TreeItem getColorItem(int index)
	{
		if (index < 0 || index >= NUM_COLORS) return null;
		return colors[index];
	}
	
	
	public Color getColor(int index)
	{
		if (index < 0 || index >= NUM_COLORS) return Color.black;
		return colors[index].Value.Colour;
	}
	
	
	public string getColorString(int index)
	{
		if (index < 0 || index >= NUM_COLORS) return "0,0,0";
		return colors[index].Value.String;
	}
	


	/// <summary>
	/// Integer Random.Range excludes its upper bound, so this picks any of slots 0 to 9.
	/// </summary>
	public Color getRandomColor()
	{
		return this.getColor(UnityEngine.Random.Range(0, NUM_COLORS));
	}
	
	
	public void DebugColours()
	{
		Debug.Log("----------------------------------------------------------------------------------");
		Debug.Log(" - " + this.getId());
		for (int i = 0; i < NUM_COLORS; i++)
		{
			Debug.Log(colors[i].Value.String);
		}
		Debug.Log("----------------------------------------------------------------------------------");
	}
}
