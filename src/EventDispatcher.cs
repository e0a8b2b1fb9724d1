/*
 * Forwards each scene event's type string to the FacadeManager singleton's dispatchEvent.
 */
using UnityEngine;
using DeepThought;

public class EventDispatcher : MonoBehaviour 
{
	public EventDispatcher ()
	{
	}
	
	public void OnSceneEvent(GameSceneEvent gameSceneEvent)
	{
		FacadeManager.Instance.dispatchEvent(gameSceneEvent.eventType);
	}

}
