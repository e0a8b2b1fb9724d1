using UnityEngine;
using DeepThought;

/// Same as a GameItem except it also rotates.
public class GameItem_Rotator : GameItem
{
#region properties
	/// <summary>
	/// Degrees added on each axis every frame, so the spin rate depends on frame rate; zero leaves
	/// the object still.
	/// </summary>
	public Vector3 angleSpeed = new Vector3(0, 0, 0);
	
#endregion // properties
#region innerclasses
#endregion // innerclasses
#region methods
		
	/// Rotate this object
    public void Update()
    {
		// Rotates in local space by angleSpeed once per Update call, with no scaling by
		// Time.deltaTime.
		transform.Rotate(angleSpeed);
    }
	
#endregion // methods
}
