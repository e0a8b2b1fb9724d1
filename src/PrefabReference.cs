/*
 * Instantiates a prefab as a child at this object's position, rotation and scale, either on Awake
 * or on demand, and forwards scene events to the latest instance. The latest instance is also
 * published through a PrefabInstance component so that SenderList can recognise it. Outside play
 * mode, gizmo drawing asks EditorPrefabManager for a hidden preview and keeps the preview's pose
 * matched.
 */
using UnityEngine;

using DeepThought;

[AddComponentMenu("Editor/Basic Prefab Reference")]

/// <summary>
/// I use this to make sure that templates always have the 
/// opportunity to be modified without losing any data from the 
/// original prefab. 
/// </summary>
public class PrefabReference : MonoBehaviour
{	
	public GameObject prefab;
	public bool createOnAwake = true;

	protected GameObject instance;

	private PrefabInstance retrievableInstance;
	
	public GameObject LastInstance { get { return instance; } }

	protected GameObject editorPrefab;

	void Awake()
	{
		if(createOnAwake)
		{
			Create();
		}
	}

	public virtual GameObject Create()
	{
		if(prefab != null)
		{
			if(retrievableInstance == null)
			{
				retrievableInstance = (PrefabInstance)gameObject.AddComponent(typeof(PrefabInstance));
			}

			// Each call makes a new object and replaces the tracked instance; earlier objects stay
			// in the scene but no longer get forwarded events.
			instance = (GameObject) Object.Instantiate(prefab, transform.position, transform.rotation);
			retrievableInstance.instance = instance;
			// Scales multiply: a prefab scale of (2,2,2) under a reference scaled (1,3,1) gives
			// (2,6,2).
			instance.transform.localScale = Vector3.Scale(instance.transform.localScale, transform.localScale);
			instance.transform.parent = transform;
			instance.name = gameObject.name;
			return instance;	
		}
		else
		{
			Debug.LogWarning("Could not create prefab " + gameObject.name + " because prefab = " + prefab);
			instance = null;
			return instance; 
		}
	}

	public void Spawn(PrefabReferenceSpawner spawner)
	{
		// Hands the new instance back to the spawner, or null if no prefab is set.
		spawner.AcceptSpawnedObject(Create());
	}
	
	protected void createEditorPrefab()
	{
		
		// A preview is made only for references that create on Awake, and only while no preview
		// exists.
		if(createOnAwake && prefab != null && editorPrefab == null)
		{
			EditorPrefabManager manager = (EditorPrefabManager) FindObjectOfType(typeof(EditorPrefabManager)); 
			if(manager == null)
				return;
			editorPrefab = manager.createPrefab(prefab, transform);
		}
	}

	public void OnSceneEvent(GameSceneEvent gameSceneEvent)
	{
		if(instance != null)
		{
			instance.SendMessage("OnSceneEvent", gameSceneEvent);
		}
	}

	void OnDrawGizmos()
	{ 
		if(!Application.isPlaying)
		{
			createEditorPrefab();
			// Without a preview, a small sphere marks the spot.
			if(editorPrefab == null)
				Gizmos.DrawSphere(transform.position, 0.05f);
		}
	}

	// This makes sure the editor prefab stays up to date,
	// as long as we see this prefab, 
	void OnDrawGizmosSelected()
	{
		if(editorPrefab == null || prefab == null)
			return;
		editorPrefab.transform.position = transform.position;
		editorPrefab.transform.rotation = transform.rotation;
		editorPrefab.transform.localScale = Vector3.Scale(transform.localScale, prefab.transform.localScale);
	}
}
