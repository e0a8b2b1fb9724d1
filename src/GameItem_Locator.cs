using UnityEngine;
using DeepThought;

/// <summary>
/// Shown in the editor as a magenta arrow along its forward axis, so both position and facing can
/// be seen.
/// </summary>
[AddComponentMenu("Items/Locator")]
/// <summary>Empty GameObject used as locator in the new xml level editing system.</summary>
public class GameItem_Locator : GameItem
{
	#region innerclasses
	#endregion // innerclasses
	#region methods
	/// for creating and naming in sceneEditor
	void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;
		GizmosPlus.DrawArrow(transform.position, transform.forward, transform.right, 0.5f, 0.75f, 0.75f, 1.0f);
	}
	#endregion // methods
}
