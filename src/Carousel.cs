using UnityEngine;

/// <summary>
/// Sits on the carousel prefab. Slots stand evenly around a ring; the ring turns so that the slot
/// moved to faces the camera, which looks at the ring from its front (local -z).
/// </summary>
public class Carousel : MonoBehaviour
{
	public float radius = 3f;

	/// <summary>
	/// Set by the screen to the item index it shows.
	/// </summary>
	public int currentIdx;

	private GameObject[] slots = new GameObject[0];

	private float angle = 0f;
	private float startAngle;
	private float endAngle;
	private float moveTime;
	private float moveTimer;
	private bool moving = false;

	private float SlotAngle
	{
		get { return 360f / slots.Length; }
	}

	/// <summary>
	/// Replaces the slots with count new ones; slot i stands at i slot angles round the ring.
	/// </summary>
	public void changeNumberOfSlots(int count)
	{
		foreach (GameObject slot in slots)
		{
			Destroy(slot);
		}

		slots = new GameObject[count];

		for (int i = 0; i < count; i++)
		{
			slots[i] = new GameObject("Slot" + i);
			slots[i].transform.parent = transform;
			slots[i].transform.localPosition = Quaternion.Euler(0f, i * SlotAngle, 0f) * new Vector3(0f, 0f, -radius);
		}
	}

	/// <summary>
	/// Hangs the object on a slot, keeping its own rotation.
	/// </summary>
	public void placeObjectAt(GameObject item, int idx)
	{
		item.transform.parent = slots[idx].transform;
		item.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Turns the ring over time seconds, the short way round, to idx slot angles. Slot
	/// count - idx then faces the camera, so idx may equal the count, which is the same as 0.
	/// </summary>
	public void moveToIdx(int idx, float time)
	{
		startAngle = angle;
		endAngle = startAngle + Mathf.DeltaAngle(startAngle, idx * SlotAngle);
		moveTime = time;
		moveTimer = 0f;
		moving = true;
	}

	void Update()
	{
		if (moving == false)
		{
			return;
		}

		moveTimer += Time.deltaTime;
		float t = moveTime > 0f ? Mathf.Clamp01(moveTimer / moveTime) : 1f;
		angle = Mathf.Lerp(startAngle, endAngle, Mathf.SmoothStep(0f, 1f, t));
		transform.localEulerAngles = new Vector3(0f, angle, 0f);

		if (t >= 1f)
		{
			moving = false;
		}
	}
}
