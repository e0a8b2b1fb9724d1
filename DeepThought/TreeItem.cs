using System.Collections.Generic;

namespace DeepThought
{
	/// <summary>How getItem treats a path whose items are missing.</summary>
	public enum CreationMode
	{
		DontCreate,
		Create
	}

	/// <summary>
	/// A node of the data tree: an id, a value and child items. Paths such as "a.b.c" name the
	/// child ids below an item.
	/// </summary>
	public class TreeItem
	{
		protected string id = string.Empty;
		public List<TreeItem> items = new List<TreeItem>();
		private readonly Value itemValue = new Value();

		public Value Value
		{
			get { return itemValue; }
		}

		public string getId()
		{
			return id;
		}

		/// <summary>A new plain item with that id.</summary>
		public static TreeItem createTreeItem(string id)
		{
			TreeItem item = new TreeItem();
			item.id = id;
			return item;
		}

		internal void setId(string newId)
		{
			id = newId;
		}

		public TreeItem getItem(string path)
		{
			return getItem(path, CreationMode.DontCreate);
		}

		/// <summary>
		/// Follows the dotted path from this item; returns null when an item is missing, unless the
		/// mode is Create, which adds the missing ones as plain items.
		/// </summary>
		public TreeItem getItem(string path, CreationMode mode)
		{
			if (path == null)
			{
				return null;
			}
			TreeItem current = this;
			foreach (string part in path.Split('.'))
			{
				TreeItem child = current.findChild(part);
				if (child == null)
				{
					if (mode != CreationMode.Create)
					{
						return null;
					}
					child = current.addItem(createTreeItem(part));
				}
				current = child;
			}
			return current;
		}

		internal TreeItem findChild(string childId)
		{
			foreach (TreeItem child in items)
			{
				if (child != null && child.id == childId)
				{
					return child;
				}
			}
			return null;
		}

		public TreeItem addItem(TreeItem item)
		{
			items.Add(item);
			return item;
		}

		public virtual void init()
		{
			initChildren();
		}

		public void initChildren()
		{
			foreach (TreeItem child in items.ToArray())
			{
				child.init();
			}
		}

		/// <summary>An event action sent to this item; items that act on events override it.</summary>
		public virtual void receiveEvent(TreeItem eventTreeItem)
		{
		}

		/// <summary>Sends the named event (a path below "events") to its targets.</summary>
		public void dispatchEvent(string eventName)
		{
			FacadeManager.Instance.dispatchEvent(eventName);
		}
	}
}
