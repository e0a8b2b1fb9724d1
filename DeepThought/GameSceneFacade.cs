using UnityEngine;

namespace DeepThought
{
	/// <summary>
	/// The scene's items: sceneLoaded gives every GameItem in the scene a child item named after
	/// its GameObject and holding it, so tree paths and events can reach it.
	/// </summary>
	public class GameSceneFacade : TreeItem
	{
		public static GameSceneFacade Instance;

		public GameSceneFacade()
		{
			Instance = this;
		}

		public override void init()
		{
			Instance = this;
			base.init();
		}

		public virtual void sceneLoaded()
		{
			foreach (GameItem gameItem in Object.FindObjectsOfType<GameItem>())
			{
				registerGameItem(gameItem);
			}
		}

		/// <summary>The item of the scene object with that name; null when none is registered.</summary>
		public TreeItem getGameItemReference(string name)
		{
			return findChild(name);
		}

		/// <summary>Gives any scene object an item; a GameItem on it is registered and initialised.</summary>
		public void registerAnyObject(GameObject gameObject)
		{
			GameItem gameItem = gameObject.GetComponent<GameItem>();
			if (gameItem != null)
			{
				registerGameItem(gameItem);
				return;
			}
			referenceFor(gameObject).Value.hold(gameObject);
		}

		/// <summary>Sends OnSceneEvent(GameSceneEvent) to each target object.</summary>
		public void triggerEvent(GameObject caller, string eventType, GameObject[] targets)
		{
			if (targets == null)
			{
				return;
			}
			GameSceneEvent sceneEvent = new GameSceneEvent(eventType, caller);
			foreach (GameObject target in targets)
			{
				if (target != null)
				{
					target.SendMessage("OnSceneEvent", sceneEvent, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		private void registerGameItem(GameItem gameItem)
		{
			TreeItem reference = referenceFor(gameItem.gameObject);
			reference.Value.GameItem = gameItem;
			gameItem.init(reference);
		}

		/// <summary>
		/// The object's item: the existing one for that name unless it holds another live object,
		/// else a new one.
		/// </summary>
		private TreeItem referenceFor(GameObject gameObject)
		{
			TreeItem reference = findChild(gameObject.name);
			if (reference is GameItemReference)
			{
				object held = reference.Value.heldObject;
				GameObject heldObject = held is GameItem ? ((GameItem)held).gameObject : held as GameObject;
				if (heldObject == null || heldObject == gameObject)
				{
					return reference;
				}
			}
			reference = new GameItemReference();
			reference.setId(gameObject.name);
			return addItem(reference);
		}
	}

	/// <summary>A scene item's tree item: events sent to it go to the GameItem it holds.</summary>
	public class GameItemReference : TreeItem
	{
		public override void receiveEvent(TreeItem eventTreeItem)
		{
			GameItem gameItem = Value.GameItem;
			if (gameItem == null)
			{
				Debug.LogWarning("DeepThought: '" + getId() + "' holds no scene item");
				return;
			}
			gameItem.receiveEvent(eventTreeItem);
		}
	}

	/// <summary>What triggerEvent sends to its targets.</summary>
	public class GameSceneEvent
	{
		public string eventType;
		public GameObject caller;

		public GameSceneEvent(string eventType, GameObject caller)
		{
			this.eventType = eventType;
			this.caller = caller;
		}
	}
}
