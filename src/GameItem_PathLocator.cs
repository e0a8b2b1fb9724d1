/*
 * Marks a path node with an event that halts an avatar walking the path.
 */
using UnityEngine;
using DeepThought;

public class GameItem_PathLocator : GameItem_Locator {

	public string customEvent = string.Empty;
	public bool isInUse;

}
