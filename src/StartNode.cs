/*
 * A fixed path node standing for the follower's own position: Prev and Next both return
 * startOfPath, the setters ignore values, and the wait time is zero.
 */
using UnityEngine;

using DeepThought;

public class StartNode : IPathNode 
{
	public IPathNode startOfPath;
	public Transform follower;
	
	public StartNode()
	{
	}

	public IPathNode Prev
	{
		get { return startOfPath; }
		set {}
		
	}
	
	public IPathNode Next
	{
		get { return startOfPath; }
		set {}
	}
	
	public Transform getTransform()
	{
		return follower;
	}
	
	public float getAIWaitTime()
	{
		return 0;
	}
	
	public string Name { get { return "Start Node"; } }
}
