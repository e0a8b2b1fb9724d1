/*
 * Spawns objects from a PrefabReference on a randomised timer or on scene events, and flings them
 * toward a target. Spawn sends a "Spawn" message to the prefabReference object, which calls back
 * AcceptSpawnedObject with the new instance. Each spawned object is placed at this spawner, sent a
 * fling velocity, registered with GameSceneFacade and added to senderList, so later events from it
 * pass the sender check.
 */
using UnityEngine;
using DeepThought;

public class PrefabReferenceSpawner : MonoBehaviour 
{
	public bool autoSpawn = true;
	public int spawnRatePerMinute = 6;
	public float spawnRateVariance = 0.5f;
	public float flingPower = 1.0f;

	public GameObject prefabReference;

	public Transform flingTarget;
	/// <summary>
	/// For timed spawning, 0 means no limit.
	/// </summary>
	public int autoSpawnLimit = 0;
	public SenderList senderList = new SenderList();
	public GameObject spawnParent;
	
	
	float spawnDelay;
	float spawnTimer = 0;
	float spawnCount = 0;
	
	public GameObject LastSpawnedObject { get {return lastSpawnedObject;} }
	GameObject lastSpawnedObject;
	
	public Vector3 FlingVelocity
	{
		get
		{
			if (flingTarget == null)
				return Vector3.zero;
			// The offset to the target is scaled by flingPower on each axis: a target 4 units
			// ahead with power 1.5 gives 6 along that axis.
			return Vector3.Scale(flingTarget.position - transform.position, flingScale);
		}
	}

	Vector3 flingScale; 
	
	void Start()
	{ 
		GameSceneFacade gameSceneFacade = FacadeManager.Instance.getItem("facades.gameSceneFacade") as GameSceneFacade;
		gameSceneFacade.registerAnyObject(gameObject);
		flingScale = new Vector3(flingPower, flingPower, flingPower);
		CalculateNewSpawnDelay();
		
		if (flingTarget)
			transform.LookAt(flingTarget);
	}
	
	void CalculateNewSpawnDelay()
	{
		if (autoSpawn && spawnRatePerMinute > 0)
		{
			// The delay is 60 / rate seconds, shifted by up to plus or minus variance times
			// itself. For example, 6 per minute with variance 0.5 gives 10 s, randomised within 5
			// to 15 s. With auto-spawn off or a zero rate, the previous delay is kept.
			spawnDelay = 60.0f / spawnRatePerMinute;
			spawnDelay += ((Random.value - 0.5f) * 2.0f * spawnRateVariance * spawnDelay);
			spawnTimer = 0f;
		}
	}
	
	void Update()
	{
		if (autoSpawn)
		{
			spawnTimer += Time.deltaTime;
			if (spawnTimer > spawnDelay)
			{
				CalculateNewSpawnDelay();
				Spawn();
				spawnCount++;
				if(autoSpawnLimit > 0 && spawnCount >= autoSpawnLimit)
				{
					autoSpawn = false;
				}
			}
		}
	}
	
	public void Spawn()
	{
		if (prefabReference != null)
		{
			prefabReference.SendMessage("Spawn", this);
		}
	}
	
	public void AcceptSpawnedObject(GameObject spawnedObject)
	{	
		// Recording the object here lets events it sends pass FindSender.
		senderList.senders.Add(spawnedObject);
		
		lastSpawnedObject = spawnedObject;
		if (spawnedObject == null)
		{
			Debug.LogWarning("AcceptSpawnedObject: null");
			return;
		}
		
		spawnedObject.transform.position = transform.position;
		
		spawnedObject.SendMessage("Fling", FlingVelocity, SendMessageOptions.DontRequireReceiver);
		
		GameSceneFacade gameSceneFacade = FacadeManager.Instance.getItem("facades.gameSceneFacade") as GameSceneFacade;
		gameSceneFacade.registerAnyObject(spawnedObject);
		if(spawnParent != null)
			spawnedObject.transform.parent = spawnParent.transform;
	}	
	
	void OnDrawGizmos()
	{
		// Facing the target keeps the arrow, drawn along forward with the target distance as its
		// length, pointing at it.
		if (flingTarget)
			transform.LookAt(flingTarget);
		
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(transform.position, 0.2f);

		if (flingTarget)
			GizmosPlus.DrawArrow(transform.position, 
								 transform.forward, 
								 transform.right, 
								 0.2f, 0.35f, 0.8f, 
								 (flingTarget.position - transform.position).magnitude);
	}
	
	public void OnSceneEvent(GameSceneEvent gameSceneEvent)
	{
		switch(gameSceneEvent.eventType)
		{
			case("Activate"):
				autoSpawn = true;
				// Zero delay makes the next Update spawn at once.
				spawnDelay = 0;
				spawnTimer = 0;
				spawnCount = 0;

				break;
			
			case("Force Spawn"):
				// Ignores the limit and spawns only for a caller found in senderList.
				if(senderList.FindSender(gameSceneEvent.caller))
					Spawn();
				break;
			
			case("Spawn"):
				// This counts against autoSpawnLimit, so with a limit of 0 this event never
				// spawns.
				if(spawnCount < autoSpawnLimit && senderList.FindSender(gameSceneEvent.caller))
				{
					Spawn();
					spawnCount++;
				}
				break;
			
			case("Deactivate"):
				autoSpawn = false;
				spawnCount = 0;
				break;
			
			default:
				break;
		}
	}
}
