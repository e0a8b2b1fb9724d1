using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DeepThought
{
	/// <summary>
	/// A box of display objects: its children's boxes are relative to it, it draws its style as a
	/// background and its children in display order, and its alpha applies to them too.
	/// </summary>
	public class ComponentGroup : DisplayObject
	{
		protected List<DisplayObject> children = new List<DisplayObject>();
		private int nextDisplayIndex;

		public virtual void init(string name, ScreenSuperclass parentScreen, Rect box, string skinPath, string styleName)
		{
			init(name, parentScreen, box, string.Empty, skinPath, styleName);
		}

		public virtual void init(string name, ScreenSuperclass parentScreen, Rect box, string text, string skinPath, string styleName)
		{
			this.parentScreen = parentScreen;
			init(name, box, text, skinPath, styleName);
		}

		/// <summary>Sets it up; parentScreen is set by the caller or by addComponentGroup.</summary>
		public virtual void init(string name, Rect box, string text, string skinPath, string styleName)
		{
			this.name = name;
			this.containingBox = box;
			this.labelText = text ?? string.Empty;
			this.skinPath = skinPath ?? string.Empty;
			this.styleName = styleName ?? string.Empty;
		}

		public ComponentGroup createGroup(string name, Rect box, string styleName)
		{
			ComponentGroup group = new ComponentGroup();
			group.init(name, parentScreen, box, skinPath, styleName);
			addChild(group);
			return group;
		}

		public ButtonSuperclass createButton(string name, Rect box, string styleName)
		{
			return createButton(name, box, styleName, string.Empty, null);
		}

		public ButtonSuperclass createButton(string name, Rect box, string styleName, string text, ButtonSuperclass.ClickReturnFunction clickFunction)
		{
			ButtonSuperclass button = new ButtonSuperclass();
			button.init(name, box, styleName, text, clickFunction);
			button.skinPath = skinPath;
			button.parentScreen = parentScreen;
			addChild(button);
			return button;
		}

		public AnimatedComponentGroup createAnimation(string name, Rect box, string styleName, int fps)
		{
			AnimatedComponentGroup animation = new AnimatedComponentGroup();
			animation.init(name, parentScreen, box, skinPath, styleName);
			animation.changeFPS(fps);
			addChild(animation);
			return animation;
		}

		/// <summary>Adds a child on top of the ones before it.</summary>
		protected internal void addChild(DisplayObject child)
		{
			child.parentGroup = this;
			child.displayIndex = nextDisplayIndex++;
			children.Add(child);
		}

		/// <summary>Its own tween, then its children's.</summary>
		public override void update()
		{
			base.update();
			foreach (DisplayObject child in children.ToArray())
			{
				child.update();
			}
		}

		public override void onGUI()
		{
			if (!isVisible)
			{
				return;
			}
			Color saved = GUI.color;
			GUI.color = alphaColour(drawAlpha);
			if (styleName.Length > 0 || labelText.Length > 0)
			{
				GUI.Label(containingBox, labelText, getStyle(styleName));
			}
			GUI.BeginGroup(containingBox);
			drawContent();
			GUI.color = saved;
			foreach (DisplayObject child in inDisplayOrder(children))
			{
				child.onGUI();
			}
			GUI.EndGroup();
			GUI.color = saved;
		}

		/// <summary>Drawn inside the group, over its background and under its children.</summary>
		protected virtual void drawContent()
		{
		}

		/// <summary>On screen when one of its children is (or, without children, its own box).</summary>
		internal override bool isOnScreen(Vector2 offset)
		{
			if (children.Count == 0)
			{
				return base.isOnScreen(offset);
			}
			Vector2 inner = new Vector2(offset.x + containingBox.x, offset.y + containingBox.y);
			foreach (DisplayObject child in children)
			{
				if (child.isOnScreen(inner))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Sorted by displayIndex; equal indexes keep the order they were added in.</summary>
		internal static List<DisplayObject> inDisplayOrder(List<DisplayObject> objects)
		{
			return objects.OrderBy(o => o.displayIndex).ToList();
		}
	}
}
