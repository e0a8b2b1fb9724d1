using UnityEngine;

using DeepThought;

[AddComponentMenu("Items/Pathing/Node")]
public class GameItem_PathNode : GameItem, IPathNode 
{
	//The wait time for AI at a node before they start moving on again
	public float AIWaitTime;

	//Next Node
	IPathNode next;

	//Prev Node
	IPathNode prev;

	//Whether or not the collider is enabled
	bool colliderEnabled = true;

	public IPathNode Next
	{
		get { return next; }
		// The trigger stays active only on an end node, meaning one with no Next or no Prev.
		set { next = value; colliderEnabled = next == null || prev == null; } 
	}
	
	public IPathNode Prev
	{
		get { return prev; }
		set { prev = value; colliderEnabled = next == null || prev == null; } 
	}

	public string Name { get { return gameObject.name; } }

	public Transform getTransform()
	{
		return transform;
	}
	
	public float getAIWaitTime()
	{
		return this.AIWaitTime;
	}

	void Awake () 
	{
	}

	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	//for debugging
	void OnDrawGizmos()
	{
		Gizmos.color = Color.white;
		
		Gizmos.DrawSphere(transform.position, 0.2f);

		if(next != null)
		{
			Gizmos.color = Color.magenta;
			Gizmos.DrawLine(next.getTransform().position, transform.position);
		}
	}
	
	//If something collides with the node, make sure its a PathFollower and if so have it start following
	//the path from this node.
	void OnTriggerEnter(Collider other) 
	{
		if(colliderEnabled)
		{
			PathFollower pf = other.gameObject.GetComponentInChildren(typeof(PathFollower)) as PathFollower;
			
			if(pf != null)
			{
				// A node with a Prev is the last one, so a follower entering there runs the path
				// backwards.
				bool goingBackwards = prev != null;
				pf.Follow(this, goingBackwards);
			}
		}
	}
}
