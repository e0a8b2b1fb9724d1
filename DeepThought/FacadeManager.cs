using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
	/// <summary>
	/// Holds the data tree and dispatches events through it; the kick start drives its per-frame
	/// and GUI calls.
	/// </summary>
	public class FacadeManager
	{
		private static FacadeManager instance;

		/// <summary>The running start-up behaviour.</summary>
		public static KickStart kickStart;

		public static FacadeManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new FacadeManager();
				}
				return instance;
			}
		}

		private readonly XMLData xmlData = new XMLData();
		private readonly HashSet<string> missingEvents = new HashSet<string>();
		private ScreenFacade screenFacade;

		public XMLData XMLData
		{
			get { return xmlData; }
		}

		/// <summary>An item by its path from the root, e.g. "config.lang"; null when missing.</summary>
		public TreeItem getItem(string path)
		{
			return xmlData.root.getItem(path);
		}

		public void init()
		{
			xmlData.root.init();
		}

		/// <summary>
		/// Finds "events." + the name (a missing one is logged once and skipped); each child of it is an action whose "target" child is the
		/// path of the item that receives the action.
		/// </summary>
		public void dispatchEvent(string eventName)
		{
			TreeItem eventItem = getItem("events." + eventName);
			if (eventItem == null)
			{
				// Logged once per name: the game sends some events every frame.
				if (missingEvents.Add(eventName))
				{
					Debug.Log("DeepThought: no event '" + eventName + "'");
				}
				return;
			}
			foreach (TreeItem action in eventItem.items.ToArray())
			{
				TreeItem targetPath = action.getItem("target");
				if (targetPath == null)
				{
					Debug.LogWarning("DeepThought: event '" + eventName + "' has an action '" + action.getId() + "' without a target");
					continue;
				}
				TreeItem target = getItem(targetPath.Value.String);
				if (target == null)
				{
					Debug.LogWarning("DeepThought: event '" + eventName + "' targets missing '" + targetPath.Value.String + "'");
					continue;
				}
				target.receiveEvent(action);
			}
		}

		/// <summary>The screens' facade: it gets the per-frame and GUI calls.</summary>
		public void SetScreenFacade(ScreenFacade facade)
		{
			screenFacade = facade;
			Facades<ScreenFacade>.Register(facade);
		}

		public void update()
		{
			if (screenFacade != null)
			{
				screenFacade.update();
			}
		}

		public void onGUI()
		{
			if (screenFacade != null)
			{
				screenFacade.onGUI();
			}
		}
	}

	/// <summary>One registered facade per type; null until registered.</summary>
	public static class Facades<T> where T : class
	{
		private static T instance;

		public static T Instance
		{
			get { return instance; }
		}

		public static void Register(T facade)
		{
			instance = facade;
		}
	}
}
