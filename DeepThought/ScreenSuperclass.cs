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

		/// <summary>Holds the screen's display objects, at the screen's origin.</summary>
		private readonly ComponentGroup root = new ComponentGroup();

		public ScreenSuperclass()
		{
			root.init(string.Empty, this, new Rect(0, 0, Screen.width, Screen.height), string.Empty, string.Empty);
		}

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
			root.update();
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
			root.onGUI();
		}

		/// <summary>Called by the buttons created with it as their click function.</summary>
		public virtual void onButtonPress(ButtonSuperclass btnPressed)
		{
		}

		/// <summary>Adds a group (such as a game component) on top of the screen's others.</summary>
		public void addComponentGroup(ComponentGroup group)
		{
			group.parentScreen = this;
			root.addChild(group);
		}

		public ComponentGroup createGroup(string name, Rect box, string styleName)
		{
			return root.createGroup(name, box, styleName);
		}

		public ButtonSuperclass createButton(string name, Rect box, string styleName)
		{
			return root.createButton(name, box, styleName);
		}

		public ButtonSuperclass createButton(string name, Rect box, string styleName, string text, ButtonSuperclass.ClickReturnFunction clickFunction)
		{
			return root.createButton(name, box, styleName, text, clickFunction);
		}

		public AnimatedComponentGroup createAnimation(string name, Rect box, string styleName, int fps)
		{
			return root.createAnimation(name, box, styleName, fps);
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
