/*
 * Keeps hidden editor previews of prefabs as children of this object, one per placement transform.
 * createPrefab returns the existing preview for a placement, or instantiates and tags a new one.
 * Refresh deletes all previews.
 */
using UnityEngine;

[AddComponentMenu("Editor/Editor Prefab Manager")]
public class EditorPrefabManager : MonoBehaviour 
{
	public GameObject createPrefab(GameObject prefab, Transform placement)
	{
		GameObject instance = Find(placement);

		if(instance == null)
		{
			instance = (GameObject) GameObject.Instantiate(prefab, placement.position, placement.rotation);
			instance.transform.parent = transform;
			instance.name = placement.gameObject.name;
			instance.hideFlags = HideFlags.HideInHierarchy;
			
			// The tag records the prefab and the placement so that Find can match this child
			// later.
			EditorPrefabInstance editorPrefab = (EditorPrefabInstance) instance.AddComponent(typeof(EditorPrefabInstance));
			editorPrefab.prefab = prefab;
			editorPrefab.placement = placement;
		}					

		return instance;
	}

	private GameObject Find(Transform placement)
	{	
		foreach (Transform child in transform)
		{	
			EditorPrefabInstance editorPrefab = (EditorPrefabInstance) child.gameObject.GetComponent(typeof(EditorPrefabInstance));
			if(editorPrefab.placement == placement)
			{
				return child.gameObject;
			}
		}
		return null;
	}

	public void Refresh()
	{
		// Index 0 is taken each time because destroying a child shrinks childCount.
		while(transform.childCount > 0)
		{
			DestroyImmediate(transform.GetChild(0).gameObject);
		}
	}

}
