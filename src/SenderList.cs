/*
 * Decides whether a game object is an accepted sender: either it is listed directly, or it is the
 * current instance recorded in a listed object's PrefabInstance component. Null entries are
 * skipped.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SenderList
{
	public List<GameObject> senders = new List<GameObject>();
	
	public bool FindSender(GameObject sender)
	{
		foreach(GameObject _sender in senders)
		{
			if(_sender != null)
			{	
				if(sender == _sender)
					return true;


				PrefabInstance prefabInstance = (PrefabInstance)_sender.GetComponent(typeof(PrefabInstance));


				if(prefabInstance != null && prefabInstance.instance == sender)
				{
					return true; // Accept and return this only
				}
			}
		}
		
		return false;
	}
}
