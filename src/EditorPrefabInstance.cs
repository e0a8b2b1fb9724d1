using UnityEngine;

[AddComponentMenu("Editor/Editor Prefab Instance")]

/// <summary>
/// This class isn't meant to be used directly. It is a placeholder for a prefab while in the editor.
/// </summary>
public class EditorPrefabInstance : MonoBehaviour 
{	
	public GameObject prefab;
	public Transform placement;

}
