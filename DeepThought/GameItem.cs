using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
	/// <summary>
	/// A scene object known to the tree: GameSceneFacade gives it an item of its own, and events
	/// sent to that item arrive at receiveEvent.
	/// </summary>
	public class GameItem : MonoBehaviour
	{
		/// <summary>This object's item under the scene facade.</summary>
		public TreeItem treeItemReference;

		public virtual void init(TreeItem treeItemReference)
		{
			this.treeItemReference = treeItemReference;
		}

		public virtual void receiveEvent(TreeItem eventTreeItem)
		{
		}

		/// <summary>Every object below parent (children, their children, ...) whose name contains text.</summary>
		public List<GameObject> findAllChildrenWhosNameIncludes(GameObject parent, string text)
		{
			List<GameObject> result = new List<GameObject>();
			addChildrenWhosNameIncludes(parent.transform, text, result);
			return result;
		}

		private static void addChildrenWhosNameIncludes(Transform parent, string text, List<GameObject> result)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform child = parent.GetChild(i);
				if (child.gameObject.name.Contains(text))
				{
					result.Add(child.gameObject);
				}
				addChildrenWhosNameIncludes(child, text, result);
			}
		}
	}
}
