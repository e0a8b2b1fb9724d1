/*
 * Doubly linked path node exposing a transform, wait time and name.
 */
using UnityEngine;


	public interface IPathNode {
		IPathNode Next { get; set; }
		IPathNode Prev { get; set; }
		Transform getTransform();
		float getAIWaitTime();
		string Name { get; }
	}
