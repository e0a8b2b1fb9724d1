using UnityEngine;

namespace DeepThought
{
	/// <summary>
	/// A button drawn with a style of its skin. A click calls its ClickReturnFunction unless it is
	/// locked or hidden; a locked button is drawn as a label, so it takes no clicks from the ones
	/// under it.
	/// </summary>
	public class ButtonSuperclass : DisplayObject
	{
		public delegate void ClickReturnFunction(ButtonSuperclass button);

		public bool isLocked;
		public ClickReturnFunction clickReturnFunction;

		internal void init(string name, Rect box, string styleName, string text, ClickReturnFunction clickFunction)
		{
			this.name = name;
			this.containingBox = box;
			this.styleName = styleName ?? string.Empty;
			this.labelText = text ?? string.Empty;
			this.clickReturnFunction = clickFunction;
		}

		/// <summary>Draws it with another style of its skin.</summary>
		public void setButtonSkin(string styleName)
		{
			this.styleName = styleName;
		}

		public override void onGUI()
		{
			if (!isVisible)
			{
				return;
			}
			Color saved = GUI.color;
			GUI.color = alphaColour(drawAlpha);
			GUIStyle style = getStyle(styleName);
			if (isLocked)
			{
				GUI.Label(containingBox, labelText, style);
			}
			else if (GUI.Button(containingBox, labelText, style) && clickReturnFunction != null)
			{
				GUI.color = saved;
				clickReturnFunction(this);
			}
			GUI.color = saved;
		}
	}
}
