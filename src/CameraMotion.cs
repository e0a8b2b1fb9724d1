/*
 * Moves a camera from its current pose to a target pose over a set time, stepped once per frame by
 * Update while a transition is active. Each Transition call snapshots the current position,
 * rotation and field of view as the start. It records the end either as fixed values or as a live
 * camera to follow, then resets the timer. UpdateTransition eases between the two with SmoothStep
 * and snaps to the end when time runs out, then may ask the camera manager to select another
 * camera by name. TransitionBack swaps the stored start and end to replay the last fixed
 * transition in reverse.
 */
using UnityEngine;
using DeepThought;


public class CameraMotion : MonoBehaviour, ICameraScript
{
	/// <summary>
	/// Start and end copies of this snapshot are both kept so that TransitionBack can swap them.
	/// </summary>
	struct CameraSettings
	{
		public float fov;
		public Quaternion rotation;
		public Vector3 position;
	};

	private bool transitioning = false;
	private float transitionTime = -1f;
	private float transitionTimer = -1f;
	private string postTransitionCamera = null;
	
	private CameraSettings startCam;
	private CameraSettings endCam;
	/// <summary>
	/// When set, the end pose is read from this camera every frame instead of from endCam, so the
	/// target may move during the transition.
	/// </summary>
	private Camera movingEndCam = null;
	
	/// <summary>
	/// When false, rotation is left untouched during and at the end of a transition, and only
	/// position and field of view change.
	/// </summary>
	private bool doRotation = false;
	
	void Update()
	{
		if(transitioning)
		{
			UpdateTransition();
		}
	}
	
	public void SetEnableControl(bool enable) 
	{ 
		// The argument is ignored; this only halts a running transition, leaving the camera
		// wherever the last frame put it.
		transitioning = false;
	}
	
	public bool IsTransitioning() { return transitioning; }
	
	public void TransitionToMovingCamera(Camera toCamera, bool positionOnly, float time)
	{
		if(toCamera == null)
		{
			Debug.LogError("Cannot transition to a null camera!");
			return;
		}
		
		this.movingEndCam = toCamera;
		this.doRotation = !positionOnly;
		// Save the starting camera Transform
		startCam.fov  = camera.fieldOfView;
		startCam.rotation = transform.rotation;
		startCam.position = transform.position;
		
		transitionTime = time;
		transitionTimer = 0;
		transitioning = true;
		postTransitionCamera = null;
	}
	
	public void TransitionTo(Camera toCamera, bool positionOnly, float time)
	{
		if(toCamera == null)
		{
			Debug.LogError("Cannot transition to a null camera!");
			return;
		}
		
		this.movingEndCam = null;
		this.doRotation = !positionOnly;
		// Save the starting camera Transform
		startCam.fov  = camera.fieldOfView;
		startCam.rotation = transform.rotation;
		startCam.position = transform.position;

		// Save the destination camera Transform
		endCam.fov = toCamera.fieldOfView;
		endCam.rotation = toCamera.transform.rotation;
		endCam.position = toCamera.transform.position;
		
		transitionTime = time;
		transitionTimer = 0;
		transitioning = true;
		postTransitionCamera = null;
	}

	public void TransitionTo(Vector3 position, Vector3 target, float time)
	{
		this.movingEndCam = null;
		this.doRotation = true;
		// Save the starting camera Transform
		startCam.fov  = camera.fieldOfView;
		startCam.rotation = transform.rotation;
		startCam.position = transform.position;

		// Save the destination camera Transform
		endCam.fov = camera.fieldOfView;
		// The camera ends at position facing target, e.g. position (0,0,0) and target (0,0,10)
		// face along +Z; field of view stays as it is.
		endCam.rotation = Quaternion.LookRotation((target - position).normalized);
		endCam.position = position;
		
		transitionTime = time;
		transitionTimer = 0;
		transitioning = true;
		postTransitionCamera = null;
	}

	public void TransitionTo(Vector3 position, float time)
	{
		this.movingEndCam = null;
		// Rotation is not snapshotted here, and the stale rotation fields go unread because
		// doRotation is false.
		this.doRotation = false;
		// Save the starting camera Transform
		startCam.fov = camera.fieldOfView;
		startCam.position = transform.position;

		// Save the destination camera Transform
		endCam.fov = camera.fieldOfView;
		endCam.position = position;
		
		transitionTime = time;
		transitionTimer = 0;
		transitioning = true;
		postTransitionCamera = null;
	}
	
	/// <summary>
	/// Only the stored fixed endpoints are swapped, and rotation is swapped only when the last
	/// transition rotated; postTransitionCamera is kept as it was.
	/// </summary>
	public void TransitionBack(float time)
	{
		// Swap start and end
		CameraSettings temp;
		temp.fov = startCam.fov;
		temp.position = startCam.position;
		temp.rotation = startCam.rotation;

		startCam.fov = endCam.fov;
		startCam.position = endCam.position;
		if(doRotation)
			startCam.rotation = endCam.rotation;

		endCam.fov = temp.fov;
		endCam.position = temp.position;
		if(doRotation)
			endCam.rotation = temp.rotation;
		
		transitionTime = time;
		transitionTimer = 0;
		transitioning = true;
	}
	
	public void SetPostTransitionCamera(string name)
	{
		postTransitionCamera = name;
	}
	
	private void UpdateTransition()
	{
		// Progress is eased, e.g. with transitionTime 2 and timer 0.5 the ratio 0.25 becomes
		// 0.25²·(3−0.5) = 0.15625.
		float t = Mathf.SmoothStep(
						   0.0f, 
						   1.0f, 
						   transitionTimer / transitionTime);
		
		if(movingEndCam == null)
		{
			transform.position 
				= Vector3.Lerp(startCam.position, endCam.position, t);
			
			if(doRotation)
				transform.rotation 
					= Quaternion.Slerp(startCam.rotation, endCam.rotation, t);		
			
			camera.fieldOfView
				= Mathf.Lerp(startCam.fov, endCam.fov, t);
		}
		else
		{
			transform.position 
				= Vector3.Lerp(startCam.position, movingEndCam.transform.position, t);
			
			if(doRotation)
				transform.rotation 
					= Quaternion.Slerp(startCam.rotation, movingEndCam.transform.rotation, t);		
			
			camera.fieldOfView
				= Mathf.Lerp(startCam.fov, movingEndCam.fieldOfView, t);
		}
		
		
		// The timer advances after the pose is applied, so the first frame shows the exact start
		// pose. Once the timer passes the duration, the pose is snapped to the end so the last
		// eased step cannot fall short.
		transitionTimer += Time.deltaTime;
		if(transitionTimer > transitionTime)
		{
			if(movingEndCam == null)
			{
				transform.position = endCam.position;
				if(doRotation)
					transform.rotation = endCam.rotation;
				
				camera.fieldOfView = endCam.fov;
			}
			else
			{
				transform.position = movingEndCam.transform.position;
				if(doRotation)
					transform.rotation = movingEndCam.transform.rotation;
				
				camera.fieldOfView = movingEndCam.fieldOfView;
			}
			
			transitioning = false;

			if(postTransitionCamera != null)
			{
				// The manager is looked up through the facade tree only when a follow-up camera
				// was requested; if the item is not a camera manager, nothing is selected.
				GameItem_CameraManager cameraManager = FacadeManager.Instance.getItem("facades.gameSceneFacade.CameraManager").Value.GameItem as GameItem_CameraManager;
				
				if(cameraManager != null)
				{
					cameraManager.Select(postTransitionCamera);
				}
			}
		}
	}
}
