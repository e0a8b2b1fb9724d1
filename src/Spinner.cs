/*
 * Spins the object about its vertical axis at ninety degrees per second.
 */
using UnityEngine;

public class Spinner : MonoBehaviour
{
	float yAngle = 0f;

	// Use this for initialization
	void Start () {
	
	}

    void Update()
    {
        yAngle += 90f * Time.deltaTime;
        transform.rotation = Quaternion.Euler(0f, yAngle, 0f);
    }
}
