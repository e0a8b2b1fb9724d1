/*
 * Turns a tree event into a scene event: it reads the "event" string and has GameSceneFacade
 * trigger it, with this object as caller and targetList as targets.
 */
using UnityEngine;
using DeepThought;

public class GameItem_SceneEventDispatcher : GameItem 
{
	public GameObject[] targetList;

	public GameItem_SceneEventDispatcher ()
	{
	
	}

	public override void init(TreeItem treeItemReference)
	{
		base.init(treeItemReference);
	}

	public override void receiveEvent (TreeItem treeItem) 
	{
		string eventType = treeItem.getItem("event").Value.String;

		GameSceneFacade.Instance.triggerEvent(gameObject, eventType, targetList);
	}
}
