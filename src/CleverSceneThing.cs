/*
 * Moves, rotates, hides and toggles gravity on a scene object when it receives named scene events.
 * OnSceneEvent only sets flags, timers and start and end values. Update then advances three
 * separate per-frame state machines: rotation, position transition and wait. Position moves
 * between the point captured in Start and the target's position, and isAtOriginalPosition records
 * which end was reached last. The wait timer and the doWaitAndGo and doWaitAndReturn flags chain a
 * wait before or after a move.
 */
using UnityEngine;
using DeepThought;

[AddComponentMenu("Game Items/Clever Scene Thing")]

/// <summary>
/// probably need to make quaternion primary for rotations. 
/// Future of rotations: bullets hitting platform and it bounces off at random angle
/// or maybe a soft physics thing can easily be done with transforms and smooth step.
/// </summary>
public class CleverSceneThing : MonoBehaviour 
{
	public Vector3 rotation = Vector3.zero;
	public Transform target;
	public float transitionTime = 1.0f;
	public float transitionTimeReturn = 2.0f;
	public float waitTime = 1;
	
	/// <summary>
	/// Home point, captured once in Start; every return trip ends here.
	/// </summary>
	Vector3 originalPosition;
	public bool isAtOriginalPosition = true;
	
	Vector3 startRotation;
	
	// Might as well use quarternions here? for future-proofing?
	Quaternion startQuart;
	Quaternion targetQuart; //matched to target object, that is all.
	
	bool doEulerRotate = false;
	bool doQuartRotate = false;
	float progressTimer = 0;

	public float targetStateTransitionTimer;
	public float targetStateTransitionTime;
	public bool targetTransitioning;
	public Vector3 startPosition;
	public Vector3 targetPosition;
	public bool doWaitAndReturn = false;
	public bool doWaitAndGo = false;
	public float waitTimer;
	public bool waiting = false;
	
	/// <summary>
	/// Gravity starts off, so the object holds its placed position until a "Gravity On" event
	/// arrives.
	/// </summary>
	void Start ()
    {
		if(rigidbody)
			rigidbody.useGravity = false;
		originalPosition = transform.position;
    }
	
	/// <summary>
	/// Rewrites the Euler goal so that lerping from the current angles takes the shorter way round
	/// on each axis. Example: goal 350 and current 10 are both in range, but they differ by 340,
	/// which exceeds 180, and the goal is larger, so the goal becomes -10 and the turn is 20
	/// degrees rather than 340.
	/// </summary>
	private void correctRotation()
	{
		rotation = limitVectorBetweenZeroAndThreeSixty(rotation);
		transform.eulerAngles = limitVectorBetweenZeroAndThreeSixty(transform.eulerAngles);
		
		for (int i = 0; i < 3; i++)
		{
			if (Mathf.Abs(rotation[i] - transform.eulerAngles[i]) > 180)
				rotation[i] += (rotation[i] > transform.eulerAngles[i]) ? -360 : 360;
		}
	}

	/// <summary>
	/// Wraps each component into [0, 360). C# % keeps the sign of the dividend, so -30 % 360 is -30
	/// and needs the +360 to become 330; 725 becomes 5.
	/// </summary>
	private Vector3 limitVectorBetweenZeroAndThreeSixty(Vector3 angles)
	{
		for (int i = 0; i < 3; i++)
		{
			angles[i] = angles[i] % 360;
			
			if (angles[i] < 0)
				angles[i] += 360;
		}
		return angles;
	}

	
	/// <summary>
	/// Events are matched by exact type string; unknown ones fall through to default and are
	/// ignored.
	/// </summary>
	public void OnSceneEvent(GameSceneEvent gameSceneEvent)
	{	
		Debug.Log(name + " got event: " + gameSceneEvent.eventType);
		switch(gameSceneEvent.eventType)
		{
			case("Gravity On"):
				if (rigidbody)
					rigidbody.useGravity = true;
				break;
			case("Gravity Off"):
				if (rigidbody)
				{
					rigidbody.useGravity = false;
					// Clearing both velocities stops the object where it is, instead of letting it
					// keep moving after gravity is removed.
					rigidbody.velocity = Vector3.zero;
					rigidbody.angularVelocity = Vector3.zero;
				}
				break;
			case("Rotate"): // Currently does nothing about rotation error
				if (target != null)
				{
					// The target's orientation is captured now, so later rotation of the target
					// does not change this turn.
					targetQuart = target.rotation;
					startQuart = transform.rotation;
					doQuartRotate = true;
				}
				else // here for backwards compatibility. mostly. 
				{
					// The goal is normalised before the start angles are read, so both are
					// comparable.
					correctRotation();
					startRotation = gameObject.transform.eulerAngles;
					doEulerRotate = true;
				}
					
				// Restarts progress for whichever mode was chosen; a new event mid-turn starts
				// over from the current orientation.
				progressTimer = 0.0f;
				break;
				
			case("Go To Target"):
				GoToTarget();
				doWaitAndReturn = false;
				doWaitAndGo = false;
				break;

			case("Go To Home"):
				GoToHome();
				doWaitAndReturn = false;
				doWaitAndGo = false;
				break;

			// Pending wait chains are cleared first, so arriving at the other end does not trigger
			// another move.
			case("Toggle Position"):
				doWaitAndReturn = false;
				doWaitAndGo = false;
				if(isAtOriginalPosition)
				{
					GoToTarget();
				}
				else
				{
					GoToHome();
				}
				break;
				
			// Waits at the current place, then OnWaitFinished sends the object to the target.
			case("Home Wait Target"):
				doWaitAndReturn = false;
				doWaitAndGo = true;
				StartWait();
				break;

			// Moves to the target; arrival starts the wait, and the end of the wait sends the
			// object home.
			case("Target Wait Home"):
				doWaitAndReturn = true;
				doWaitAndGo = false;
				GoToTarget();
				break;
			
			// Starts a wait without changing the chain flags, so what happens afterwards depends
			// on the flags last set.
			case("Wait"):
				StartWait ();
				break;
			
			case("Hide"):
				HideAllRenderers();
				break;
			
			case("Show"):
				ShowAllRenderers();
				break;

			default:
				break;
		}
	}
	
	/// <summary>
	/// The order matters: a wait started on arrival is advanced in that same frame.
	/// </summary>
	void Update()
	{
		UpdateRotateEvent();
		UpdateTargetTransitioning();
		UpdateWait();
	}
	
	void StartWait()
	{
		waitTimer = 0;
		waiting = true;
	}
	
	void UpdateWait()
	{
		if(!waiting)
			return;
		waitTimer += Time.deltaTime;
		if(waitTimer > waitTime)
		{
			waiting = false;
			OnWaitFinished();
		}
	}
	
	/// <summary>
	/// Both flags are checked, though the event handlers never set both at once.
	/// </summary>
	void OnWaitFinished()
	{
		if(doWaitAndReturn)
			GoToHome();
		if(doWaitAndGo)
			GoToTarget();
	}
	
	void UpdateRotateEvent()
	{
		if(!doEulerRotate && !doQuartRotate)
			return;
		
		// Clamping to transitionTime makes the final frame lerp at exactly 1, so the object lands
		// on the goal orientation in the frame the flag below switches off.
		progressTimer = Mathf.Min(transitionTime, progressTimer + Time.deltaTime);
		if (doEulerRotate)
		{
			doEulerRotate = progressTimer < transitionTime;
			transform.eulerAngles = 
				Vector3.Lerp(startRotation, rotation, progressTimer/transitionTime);	
		}		
		else
		{
			doQuartRotate = progressTimer < transitionTime;
			transform.rotation = 
				Quaternion.Lerp(startQuart, targetQuart, progressTimer/transitionTime);	
		}
	}
	
	void GoToTarget()
	{
		// Starts only from home and only when no move is running; the move always begins at
		// originalPosition, not at the current position.
		if(targetTransitioning || !isAtOriginalPosition)
			return;
		targetTransitioning = true;
		targetStateTransitionTimer = 0;
		targetStateTransitionTime = transitionTime;
		startPosition = originalPosition;
		targetPosition = target.position;
	}
	
	void HideAllRenderers()
	{
		if(renderer != null)
			renderer.enabled = false;
		
		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = false;
		}
	}

	void ShowAllRenderers()
	{
		if(renderer != null)
			renderer.enabled = true;

		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = true;
		}
	}

	
	void GoToHome()
	{
		// Starts only when away from home and no move is running; the return trip uses its own
		// duration.
		if(targetTransitioning || isAtOriginalPosition)
			return;
		targetTransitioning = true;
		targetStateTransitionTimer = 0;
		targetStateTransitionTime = transitionTimeReturn;
		// The return trip starts from where the object is now.
		startPosition = transform.position;
		targetPosition = originalPosition;;
	}
			
	void UpdateTargetTransitioning()
	{
		if(!targetTransitioning)
			return;
		targetStateTransitionTimer += Time.deltaTime;
		// Once the time is exceeded, the object snaps to the end point and flips which end it is
		// at.
		if(targetStateTransitionTimer > targetStateTransitionTime)
		{
			transform.position = targetPosition;
			isAtOriginalPosition = !isAtOriginalPosition;
			targetTransitioning = false;
			targetStateTransitionTimer = 0;
			// In a "Target Wait Home" chain, this starts the wait after the object reaches the
			// target.
			if(doWaitAndReturn)
				StartWait();
		}
		else
		{
			// SmoothStep eases in and out: at a quarter of the time, the object has covered 3t² -
			// 2t³ = 0.15625 of the distance.
			float lerp = Mathf.SmoothStep(0, 1, targetStateTransitionTimer / targetStateTransitionTime);
			transform.position = Vector3.Lerp(startPosition, targetPosition, lerp);
		}
	}
}
