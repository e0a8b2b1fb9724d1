using UnityEngine;

namespace DeepThought
{
	/// <summary>
	/// The screens are its children (ScreenSuperclass items). Every frame each screen updates with
	/// the elapsed milliseconds and then draws in child order; a hidden screen skips its own
	/// display objects.
	/// </summary>
	public class ScreenFacade : TreeItem
	{
		/// <summary>The tree path of the default GUI skin; internalConfig.defaultSkinPath overrides it.</summary>
		public string defaultSkinPath = "prototypes.additionalAssets.DefaultGUISkin";

		public override void init()
		{
			TreeItem skinPathItem = FacadeManager.Instance.getItem("internalConfig.defaultSkinPath");
			if (skinPathItem != null)
			{
				defaultSkinPath = skinPathItem.Value.String;
			}
			base.init();
		}

		public void showScreen(string name)
		{
			ScreenSuperclass screen = findScreen(name);
			if (screen != null)
			{
				screen.showScreen();
			}
		}

		public void hideScreen(string name)
		{
			ScreenSuperclass screen = findScreen(name);
			if (screen != null)
			{
				screen.hideScreen();
			}
		}

		/// <summary>Asks every visible screen to hide.</summary>
		public void hideAll()
		{
			foreach (TreeItem child in items.ToArray())
			{
				ScreenSuperclass screen = child as ScreenSuperclass;
				if (screen != null && screen.isVisible)
				{
					screen.hideScreen();
				}
			}
		}

		/// <summary>
		/// The screens read their texts from the "localisation" tree when they are built; this
		/// reports the language that tree was chosen for.
		/// </summary>
		public void initLocalisation()
		{
			TreeItem lang = FacadeManager.Instance.getItem("config.lang");
			Debug.Log("DeepThought: localisation " + (lang == null ? "(default)" : lang.Value.String));
		}

		public virtual void update()
		{
			int elapsedTime = Mathf.RoundToInt(Time.deltaTime * 1000f);
			foreach (TreeItem child in items.ToArray())
			{
				ScreenSuperclass screen = child as ScreenSuperclass;
				if (screen != null)
				{
					screen.update(elapsedTime);
				}
			}
		}

		public virtual void onGUI()
		{
			foreach (TreeItem child in items.ToArray())
			{
				ScreenSuperclass screen = child as ScreenSuperclass;
				if (screen != null)
				{
					screen.onGUI();
				}
			}
		}

		/// <summary>The child with that id, else the screen with that screenName.</summary>
		private ScreenSuperclass findScreen(string name)
		{
			ScreenSuperclass screen = findChild(name) as ScreenSuperclass;
			if (screen == null)
			{
				foreach (TreeItem child in items)
				{
					ScreenSuperclass candidate = child as ScreenSuperclass;
					if (candidate != null && candidate.screenName == name)
					{
						screen = candidate;
						break;
					}
				}
			}
			if (screen == null)
			{
				Debug.LogWarning("DeepThought: no screen '" + name + "'");
			}
			return screen;
		}
	}
}
