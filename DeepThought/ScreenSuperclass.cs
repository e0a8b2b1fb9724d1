using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
	/// <summary>
	/// A screen: a child of the screen facade holding display objects (groups, buttons,
	/// animations). Its tweens run every frame, shown or not; it draws them only while visible,
	/// with the GUI skin at skinPath.
	/// </summary>
	public class ScreenSuperclass : TreeItem
	{
		public string screenName;
		/// <summary>The tree path of the screen's GUI skin.</summary>
		public string skinPath;
		public bool isVisible;

		private readonly List<DisplayObject> displayObjects = new List<DisplayObject>();
		private int nextDisplayIndex;

		public override void init()
		{
			base.init();
			if (screenName == null)
			{
				screenName = id;
			}
			if (skinPath == null && Facades<ScreenFacade>.Instance != null)
			{
				skinPath = Facades<ScreenFacade>.Instance.defaultSkinPath;
			}
		}

		public virtual void showScreen()
		{
			isVisible = true;
		}

		public virtual void hideScreen()
		{
			isVisible = false;
		}

		/// <summary>Called every frame with the milliseconds since the last one.</summary>
		public virtual void update(int elapsedTime)
		{
			foreach (DisplayObject displayObject in displayObjects.ToArray())
			{
				displayObject.update();
			}
		}

		public virtual void onGUI()
		{
			if (!isVisible)
			{
				return;
			}
			if (!string.IsNullOrEmpty(skinPath))
			{
				TreeItem skinItem = FacadeManager.Instance.getItem(skinPath);
				if (skinItem != null)
				{
					GUI.skin = skinItem.Value.GUISkin;
				}
			}
			foreach (DisplayObject displayObject in ComponentGroup.inDisplayOrder(displayObjects))
			{
				displayObject.onGUI();
			}
		}

		/// <summary>Called by the buttons created with it as their click function.</summary>
		public virtual void onButtonPress(ButtonSuperclass btnPressed)
		{
		}

		/// <summary>Adds a group (such as a game component) on top of the screen's others.</summary>
		public void addComponentGroup(ComponentGroup group)
		{
			group.parentScreen = this;
			add(group);
		}

		public ComponentGroup createGroup(string name, Rect box, string styleName)
		{
			ComponentGroup group = new ComponentGroup();
			group.init(name, this, box, string.Empty, styleName);
			add(group);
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
			button.parentScreen = this;
			add(button);
			return button;
		}

		public AnimatedComponentGroup createAnimation(string name, Rect box, string styleName, int fps)
		{
			AnimatedComponentGroup animation = new AnimatedComponentGroup();
			animation.init(name, this, box, string.Empty, styleName);
			animation.changeFPS(fps);
			add(animation);
			return animation;
		}

		private void add(DisplayObject displayObject)
		{
			displayObject.displayIndex = nextDisplayIndex++;
			displayObjects.Add(displayObject);
		}

		protected static Object Instantiate(Object original)
		{
			return Object.Instantiate(original);
		}

		protected static void Destroy(Object obj)
		{
			Object.Destroy(obj);
		}
	}
}
