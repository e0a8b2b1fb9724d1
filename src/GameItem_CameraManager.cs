/*
 * Wraps the scene's cameras so tree events can select, animate, move and retarget them by name.
 * RefreshCameraList stores the cameras in a static array alongside a parallel array of name hash
 * codes, and lookups hash the requested name and search that array for its index. Selecting a
 * camera disables the others, remembers the previous selection and reparents a shared attachment
 * point under the chosen camera. receiveEvent maps event strings to these operations and adds
 * CameraMotion or OrbitCamera components on demand. Start relies on the list that init builds when
 * it selects the main camera.
 */
using UnityEngine;
using System.Collections;
using DeepThought;


/// <summary>DeepThought-wrapper around the game's camera.</summary>
public class GameItem_CameraManager : GameItem, IEnumerable
{
	/// <summary>
	/// Index returned by lookups that find no camera; Select rejects it.
	/// </summary>
	const int nullCamera = -1;
	const string KILL_CAMERA = "Kill Camera";
	const string MAIN_CAMERA = "Main Camera";
	const string ATTACHMENT = "Camera Attachment Point";
	
	static int[] cameraHashCodes;
	/// <summary>
	/// Holds a name hash rather than an index, so it still resolves after RefreshCameraList
	/// rebuilds the arrays; it and the arrays are static and shared by every instance.
	/// </summary>
	static int selected; // hashcode; invalid = 0
	/// <summary>
	/// Set to the camera being left on each Select, except when leaving the kill camera, so it
	/// keeps the camera that came before the kill camera.
	/// </summary>
	int previous;
	int swapCamHash = nullCamera;
	int killCamHash;
	int mainCamHash;

	float timer;
	float killCamSideTime = 2;
	float killCamSideWave = 1; // dist from side until wait
	float killCamHeightWave = 0.1f; // dist from end up until wait

	Quaternion targetRotation;
	
	GameObject cameraAttachmentPoint;
	
	static Camera[] cameras = null;
	public int Count { get { return cameras.Length; } }
	
	/// <summary>Typical "foreach" enumerator demand-implementation.</summary>
	public IEnumerator GetEnumerator() { return cameras.GetEnumerator(); }
	
	/// <summary>Gets the number of the currently selected camera.</summary>
	public int Selected { get { return FindCameraByHash(selected); } }
	
	
	public override void init(DeepThought.TreeItem treeItemReference)
	{
		base.init(treeItemReference);
		
		GameObject camGO = GameObject.Find(MAIN_CAMERA);

		// An attachment point already under the main camera is reused after its children are
		// destroyed; otherwise a new one is made at the scene root until the first Select
		// reparents it.
		Transform attachmentTrans = camGO.transform.Find(ATTACHMENT);
		if(attachmentTrans == null)
		{
			cameraAttachmentPoint = new GameObject(ATTACHMENT);
		}
		else
		{
			cameraAttachmentPoint = attachmentTrans.gameObject;
				
			//Remove all the children that may have been attached by accident in the scene!
			while(attachmentTrans.GetChildCount() > 0)
			{
				// Child 0 is detached and destroyed on each pass, so the child count drops every
				// time and the loop ends.
				Transform child = attachmentTrans.GetChild(0);
				child.parent = null;
				GameObject.DestroyImmediate(child.gameObject);
			}
		}
		
		mainCamHash = MAIN_CAMERA.GetHashCode();
		killCamHash = KILL_CAMERA.GetHashCode();

		// The kill camera copies the main camera's culling mask, and creating it also builds the
		// camera list that Start uses.
		CreateCamera(KILL_CAMERA, camGO.camera.cullingMask);
	}
	
	void Start()
	{
		SelectByHash(mainCamHash);
		previous = selected;
	}
	
	void Update()
	{
		if(selected == killCamHash)
		{
			
		}
	}
	
	public void CreateCamera(string name, LayerMask cullingMask)
	{
		// The new camera starts disabled so it renders only once selected, and the list is rebuilt
		// so its name hash can be found.
		Camera newCamera = new GameObject(name).AddComponent(typeof(Camera)) as Camera;
		newCamera.cullingMask = cullingMask;
		newCamera.enabled = false;
		RefreshCameraList();
	}
	
	public void RefreshCameraList()
	{
		// Indices follow the order this search returns. Two cameras with the same name share a
		// hash, and lookups return the first.
		cameras = FindSceneObjectsOfType(typeof(Camera)) as Camera[];
		cameraHashCodes = new int[cameras.Length];
		
		int i = 0;
		
		foreach (Camera cam in cameras)
		{
			cameraHashCodes[i++] = cam.name.GetHashCode();
		}
	}
	
	public void AttachToCamera(Transform child)
	{
		child.parent = cameraAttachmentPoint.transform;
	}
	
	public Transform AttachmentPoint { get { return cameraAttachmentPoint.transform; } }
	
	/// <summary>Selects the camera by index.</summary>
	public bool Select(int i)
	{
		// Only the not-found index is checked here; the other callers pass indices from the hash
		// search.
		if(i == nullCamera)
		{
			Debug.LogError("Camera Selection Failure");
			return false;
		}
		
		// Every listed camera is disabled first so only the chosen one renders afterward; null
		// entries, such as destroyed cameras, are skipped.
		foreach (Camera cam in cameras)
		{
			if (cam != null)
			{
				cam.enabled = false;
			}
		}

		cameras[i].enabled = true;
		
		if(selected != killCamHash)
		{
			previous = selected;
		}
		selected = cameraHashCodes[i];

		// The attachment point moves under the new camera with zero local offset and rotation, so
		// anything attached follows whichever camera is selected.
		cameraAttachmentPoint.transform.parent = GetSelectedCamera().transform;
		cameraAttachmentPoint.transform.localPosition = Vector3.zero;
		cameraAttachmentPoint.transform.localRotation = Quaternion.identity;
		
		return true;
	}
	
	/// <summary>Selects the camera by hash of the camera's string name.</summary>
	bool SelectByHash(int nameHash)
	{
		// An unknown hash yields −1, which Select logs and rejects, returning false.
		return Select(FindCameraByHash(nameHash));
	}
	
	/// <summary>Selects the camera by name.</summary>
	public bool Select(string name)
	{
		return SelectByHash(name.GetHashCode());
	}
	
	public void SelectAndPlay(string name)
	{
		int cameraIndex = FindCamera(name);
		
		if(cameraIndex >= 0)
		{
			Select(cameraIndex);
			
			// Selection happens either way; the camera's Animation plays only if it has one.
			if(cameras[cameraIndex].animation != null)
			{
				cameras[cameraIndex].animation.Play();
			}
		}
	}
	
	
	/// <summary>Finds the index of the camera by name.</summary>
	int FindCamera(string name)
	{
		return FindCameraByHash(name.GetHashCode());
	}
	
	/// <summary>Finds the index of the camera by hash of name.</summary>
	static int FindCameraByHash(int nameHash)
	{
		int i = 0;
		
		// Linear search, e.g. with hashes {hash("Main Camera"), hash("Kill Camera")}, looking up
		// "Kill Camera" returns 1.
		foreach (int code in cameraHashCodes)
		{
			if (code == nameHash)
			{ 
				return i;
			}
	
			++i;
		}
		
		Debug.LogError("COULD NOT FIND CAMERA");
		return nullCamera;
	}
	
	public Camera GetCamera(string name)
	{
		int camIndex = FindCamera(name);
		
		if(camIndex >= 0)
			return cameras[camIndex];
		
		return null;
	}

	public static Camera GetSelectedCamera()
	{
		// The stored hash is resolved to an index on each call, so the result follows the latest
		// camera list.
		return cameras[FindCameraByHash(selected)];
	}
		
	/// <summary>Receives the event.</summary>
	public override void receiveEvent(TreeItem treeItem)
	{
		// Each event must carry an "event" string, and event types that match no case are ignored.
		string eventType = treeItem.getItem("event").Value.String;
		
		switch (eventType)
		{
		case "select":
			Select(treeItem.getItem("camera").Value.String);
			break;
		
		case "play":
			SelectAndPlay(treeItem.getItem("camera").Value.String);
			break;
			
		case "teleport":
			Teleport(treeItem.getItem("camera").Value.String, treeItem.getItem("pad").Value.GameItem as GameItem_Locator);
			break;
		
		case "follow":
			Follow(treeItem.getItem("camera").Value.String, true);
			break;
		
		case "unfollow":
			Follow(treeItem.getItem("camera").Value.String, false);
			break;

		case "transition to camera":
			ICameraScript cs1;
			// With an "isMoving" item, its value chooses between following the target camera live
			// and using a fixed snapshot. doRotate defaults to false, which the transition treats
			// as position only.
			if(treeItem.getItem("isMoving") != null)
				cs1 = TransitionTo(treeItem.getItem("camera").Value.String,
							treeItem.getItem("toCamera").Value.String,
							treeItem.getItem("time").Value.Float,
							treeItem.getItem("isMoving").Value.Bool,
						 	(treeItem.getItem("doRotate") != null)?treeItem.getItem("doRotate").Value.Bool:false);
			else
				cs1 = TransitionTo(treeItem.getItem("camera").Value.String,
							treeItem.getItem("toCamera").Value.String,
							treeItem.getItem("time").Value.Float,
							false,
						 	(treeItem.getItem("doRotate") != null)?treeItem.getItem("doRotate").Value.Bool:false);
			
			// A "select" item names a camera to switch to once the transition finishes.
			if(cs1 != null && treeItem.getItem("select") != null)
			{
				cs1.SetPostTransitionCamera(treeItem.getItem("select").Value.String);
			}
			break;
			
		case "transition to pos":
			ICameraScript cs2;
			// Without "lookat", null is passed and the move keeps the current rotation; with it,
			// the camera ends facing that point.
			if(treeItem.getItem("lookat") == null)
			{
				cs2 = TransitionTo(treeItem.getItem("camera").Value.String,
						 	treeItem.getItem("position").Value.Vector3,
							null,
							treeItem.getItem("time").Value.Float);
			}
			else
			{
				cs2 = TransitionTo(treeItem.getItem("camera").Value.String,
						 	treeItem.getItem("position").Value.Vector3,
						 	treeItem.getItem("lookat").Value.Vector3,
							treeItem.getItem("time").Value.Float);
			}
			if(cs2 != null && treeItem.getItem("select") != null)
			{
				cs2.SetPostTransitionCamera(treeItem.getItem("select").Value.String);
			}
			break;
			
		case "transition back":
			TransitionBack(treeItem.getItem("camera").Value.String,
						 	treeItem.getItem("time").Value.Float);
			break;
			
		case "stop transition":
			// Goes through SetEnableControl, which halts the transition wherever it has reached.
			StopTransition(treeItem.getItem("camera").Value.String);
			break;

		case "enable orbiting":
			EnableOrbitCamera(treeItem.getItem("camera").Value.String, true);
			break;
				
		case "disable orbiting":
			EnableOrbitCamera(treeItem.getItem("camera").Value.String, false);
			break;
		case "setFoV":
			Debug.Log("SETTING FOV: " + treeItem.getItem("fov").Value.Float);
			// The new field of view applies to the currently selected camera, not a named one.
			GetSelectedCamera().fov = treeItem.getItem("fov").Value.Float;
			break;
		}
	}
	
	/// <summary>
	/// Returns the camera's OrbitCamera, adding one if it is missing; a newly added one has no
	/// target, so it turns toward nothing until a target is assigned.
	/// </summary>
	private OrbitCamera GetOrbitCameraScript(Camera camera)
	{
		OrbitCamera ocs
			 = camera.gameObject.GetComponent(typeof(OrbitCamera)) as OrbitCamera;
		
		if(ocs != null)
			return ocs;
		
		return camera.gameObject.AddComponent(typeof(OrbitCamera)) as OrbitCamera;
	}
	
	public void EnableOrbitCamera(string name, bool enable)
	{
		Camera camera = GetCamera(name);
		
		if(camera == null)
		{
			Debug.LogError("Could not make a non-existent camera orbit : " + name);
			return;
		}
		
		OrbitCamera ocs = GetOrbitCameraScript(camera);
		
		if(ocs == null)
		{
			return;
		}
		
		ocs.orbiting = enable;
	}
	
	/// <summary>
	/// Returns the camera's CameraMotion, adding one if it is missing, so every transition request
	/// finds a script to drive it.
	/// </summary>
	private ICameraScript GetCameraScript(Camera camera)
	{
		CameraMotion cms
			 = camera.gameObject.GetComponent(typeof(CameraMotion)) as CameraMotion;
		
		if(cms != null)
			return cms;
		
		return camera.gameObject.AddComponent(typeof(CameraMotion)) as ICameraScript;
	}
	
	public ICameraScript TransitionTo(string fromCamera, string toCamera,
								 float time, bool isMoving, bool doRotate)		
	{
		Camera from = GetCamera(fromCamera);
		
		if(from == null)
		{
			Debug.LogError("Could not make a non-existent transition : " + fromCamera);
			return null;
		}
		
		Camera to = GetCamera(toCamera);
		
		if(to == null)
		{
			Debug.LogError("Could transition to a non-existent camera : " + toCamera);
			return null;
		}
		
		ICameraScript cms = GetCameraScript(from);
		
		if(isMoving)
			cms.TransitionToMovingCamera(to, !doRotate, time);
		else
			cms.TransitionTo(to, !doRotate, time);

		return cms;
	}
	
	public ICameraScript TransitionTo(string camera,  Vector3 position, Vector3? lookat, float time)
	{
		Camera cam = GetCamera(camera);
		
		if(cam == null)
		{
			Debug.LogError("Could not make a non-existent transition : " + camera);
			return null;
		}
		
		ICameraScript cms = GetCameraScript(cam);
		
		// A null lookat selects the position-only overload, so the camera keeps its rotation.
		if(lookat == null)
			cms.TransitionTo(position, time);
		else
			cms.TransitionTo(position, (Vector3) lookat, time);
		
		return cms;
	}
	
	public void TransitionBack(string camera,
								 float time)
	{
		Camera cam = GetCamera(camera);
		
		if(cam == null)
		{
			Debug.LogError("Could not make a non-existent transition back : " + camera);
			return;
		}
		
		ICameraScript cms = GetCameraScript(cam);
		
		// Reverses the fixed endpoints this camera's script last stored.
		cms.TransitionBack(time);
	}

	public void StopTransition(string camera)
	{
		Camera cam = GetCamera(camera);
		
		if(cam == null)
		{
			Debug.LogError("Could not stop transition on a non-existent : " + camera);
			return;
		}
		
		ICameraScript cms = GetCameraScript(cam);

		cms.SetEnableControl(true);
	}
	
	public void Follow(string name, bool enable)
	{
		// Only logs an error for any name and either flag; no camera is changed.
		Debug.LogError("Could not make a camera without the SpringFollowCamera component follow/unfollow player : " + name);
	}
	
	public void Teleport(string name, GameItem_Locator locator)
	{
		Camera camera = GetCamera(name);
		
		if(camera == null)
		{
			Debug.LogError("Could not teleport non-existent camera: " + name);
			return;
		}
		
		if(locator == null)
		{
			Debug.LogError("Could not teleport camera: " + name + " to null locator");
			return;
		}
		
		// Copies the locator's world pose in one step, with no transition.
		camera.transform.position = locator.transform.position;
		camera.transform.rotation = locator.transform.rotation;
	}
}
