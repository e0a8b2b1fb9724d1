using UnityEngine;

/// <summary>
/// Walks along IPathNode links at speed units per second, forwards by Next or backwards by Prev,
/// waiting at each node for its AI wait time. At the end of the path wrapMode decides: None stops,
/// PingPong turns back and Loop heads for the path's other end and carries on the same way.
/// </summary>
public class PathFollower : MonoBehaviour
{
	public float speed = 1f;
	public AIWrapMode wrapMode = AIWrapMode.None;

	private IPathNode currentNode;
	private IPathNode targetNode;
	private bool goingBackwards;
	private bool isFollowing = false;
	private float waitTimer;

	/// <summary>
	/// Starts from where the follower stands towards node. A call while already on a path is
	/// ignored, so the end node's trigger does not restart it.
	/// </summary>
	public void Follow(IPathNode node, bool goingBackwards)
	{
		if (isFollowing)
		{
			return;
		}

		StartNode startNode = new StartNode();
		startNode.startOfPath = node;
		startNode.follower = transform;

		currentNode = startNode;
		targetNode = null;
		waitTimer = currentNode.getAIWaitTime();
		this.goingBackwards = goingBackwards;
		isFollowing = true;
	}

	void Update()
	{
		if (isFollowing == false)
		{
			return;
		}

		if (targetNode == null)
		{
			waitTimer -= Time.deltaTime;
			if (waitTimer > 0)
			{
				return;
			}

			targetNode = nextNode();
			if (targetNode == null)
			{
				isFollowing = false;
				return;
			}
		}

		Vector3 targetPosition = targetNode.getTransform().position;
		transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed * Time.deltaTime);

		if (transform.position == targetPosition)
		{
			currentNode = targetNode;
			targetNode = null;
			waitTimer = currentNode.getAIWaitTime();
		}
	}

	private IPathNode nextNode()
	{
		IPathNode node = goingBackwards ? currentNode.Prev : currentNode.Next;
		if (node != null)
		{
			return node;
		}

		switch (wrapMode)
		{
			case AIWrapMode.PingPong:
				goingBackwards = !goingBackwards;
				return goingBackwards ? currentNode.Prev : currentNode.Next;

			case AIWrapMode.Loop:
				node = currentNode;
				while ((goingBackwards ? node.Next : node.Prev) != null)
				{
					node = goingBackwards ? node.Next : node.Prev;
				}
				// A path of one node has nowhere to go.
				return node == currentNode ? null : node;
		}

		return null;
	}
}
