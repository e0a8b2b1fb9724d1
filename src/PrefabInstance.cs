/*
 * Records the object a PrefabReference most recently instantiated; SenderList reads it.
 */
using UnityEngine;

public class PrefabInstance : MonoBehaviour 
{
	public GameObject instance;
}
