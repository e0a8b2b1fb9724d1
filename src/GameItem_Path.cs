using UnityEngine;
using System.Collections.Generic;

using DeepThought;

[AddComponentMenu("Items/Pathing/Path")]
public class GameItem_Path : GameItem 
{
	//List of nodes in the Path
	public List<GameItem_PathNode> nodes = new List<GameItem_PathNode>();
	
	//Get the first node in the path
	public IPathNode FirstNode { get { return nodes != null && nodes.Count > 0 ? nodes[0] : null; } }
	
	//Get the last node in the path
	public IPathNode LastNode { get { return nodes != null && nodes.Count > 0 ? nodes[(nodes.Count - 1)] : null; } }
    
	void Start () 
	{
		buildNodeList();
    }
	
	//Both lists have Prev and Next elements.
	//Prev node in the list for a node should reference
	//the node before it in the list.
	private void buildNodeList()
	{
		// Null entries are skipped, so the links bridge over them. The first node gets a null
		// Prev.
		GameItem_PathNode prevNode = null;
		
		foreach(GameItem_PathNode node in nodes)
		{
			if(node != null)
			{
				node.Prev = prevNode;
				if(prevNode != null)
				{
					prevNode.Next = node;
				}
				prevNode = node;
			}
		}
	}
	
	void Update () 
	{
    }
	
	//For debugging purposes
	//Draw Line That Represents the path
	void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;
		for(int idx = 0; idx < nodes.Count; idx++)
		{
			// Draws nothing while any entry is null.
			if(nodes[idx] == null)
				return;
		}
		for(int idx = 0; idx < nodes.Count-1; idx++)
		{
			if(nodes[idx] != null && nodes[idx+1] != null)
			{
				Gizmos.DrawLine(nodes[idx].gameObject.transform.position, nodes[idx+1].gameObject.transform.position);
			}
		}
		
	}
}
