	using UnityEngine;
using DeepThought;

[AddComponentMenu("Cameras/Orbit Camera")]
public class OrbitCamera : MonoBehaviour {
	
	public Transform target;
	public bool usePlayer;
	public bool orbiting = true;
	
	void Start() {
		if (usePlayer) {
			target = null;
		}
	}
	
	
	void Update () {
		
		// Turns to face the target each frame without moving; with no target (usePlayer clears it
		// in Start) it stays as it is.
		if(orbiting && target != null)
		{
			// Calculate the direction from the orbiting position to the target.
			Vector3 direction =  target.position - transform.position;
		
			// Calculate the rotation that looks down this direction.
			transform.rotation = Quaternion.LookRotation (direction);
		}
	}
	
	
	/// <summary>
	/// Accepts the same enable and disable strings as the camera manager, plus toggle.
	/// </summary>
	public void OnSceneEvent (GameSceneEvent gameSceneEvent)
	{
	  	switch(gameSceneEvent.eventType)
		{
		case "enable orbiting":
			orbiting = true;
			break;
				
		case "disable orbiting":
			orbiting = false;
			break;
	
		case "toggle orbiting":
			orbiting = !orbiting;
			break;
		}
	}
}
