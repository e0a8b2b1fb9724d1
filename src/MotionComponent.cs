using UnityEngine;
using DeepThought;

/// <summary>
/// An icon whose centre goes round a centre point as time grows, along the path its MotionType
/// names: circles for CIRCULAR, side to side on a shallow arc for CUTTING, up and down for
/// BRUSHING and a figure of eight for BLOWDRYING. The path's radii start at half the icon's box.
/// It starts hidden; show and hide fade it in and out.
/// </summary>
public class MotionComponent : ComponentGroup
{
	private const float FADE_TIME = 0.4f;

	private MotionType motionType;
	private Vector2 center;
	private float radiusX;

	/// <summary>
	/// Radians of the path per unit of time.
	/// </summary>
	public float speed = 4f;
	public float radiusY;
	/// <summary>
	/// From the icon's centre to where its effect shows, in pixels with y down.
	/// </summary>
	public Vector2 effectOffset = Vector2.zero;
	public float time = 0f;
	public bool isShowing = false;

	public static MotionComponent create()
	{
		return create(MotionType.CIRCULAR);
	}

	public static MotionComponent create(MotionType motionType)
	{
		MotionComponent motionComponent = new MotionComponent();
		motionComponent.motionType = motionType;
		return motionComponent;
	}

	public void init(string name, ScreenSuperclass parentScreen, Vector2 center, Rect box, string text, string skinPath, string styleName)
	{
		base.init(name, parentScreen, box, text, skinPath, styleName);
		this.center = center;
		radiusX = box.width / 2;
		radiusY = box.height / 2;
		currentAlpha = 0f;
	}

	/// <summary>
	/// Where the effect shows, as a screen point (pixels, y up) for a camera ray.
	/// </summary>
	public Vector3 effectPosition
	{
		get
		{
			Vector2 point = iconCentre + effectOffset;
			return new Vector3(point.x, Screen.height - point.y, 0f);
		}
	}

	private Vector2 iconCentre
	{
		get { return new Vector2(containingBox.x + containingBox.width / 2, containingBox.y + containingBox.height / 2); }
	}

	public void show()
	{
		isShowing = true;
	}

	public void hide()
	{
		isShowing = false;
	}

	/// <summary>
	/// Fades the icon and places it on its path for the current time.
	/// </summary>
	public override void update()
	{
		base.update();
		currentAlpha = Mathf.MoveTowards(currentAlpha, isShowing ? 1f : 0f, Time.deltaTime / FADE_TIME);

		float angle = time * speed;
		Vector2 offset = Vector2.zero;

		switch (motionType)
		{
			case MotionType.CIRCULAR:
				offset = new Vector2(Mathf.Cos(angle) * radiusX, Mathf.Sin(angle) * radiusY);
				break;
			case MotionType.CUTTING:
				offset = new Vector2(Mathf.Sin(angle) * radiusX, Mathf.Cos(angle * 2) * radiusY);
				break;
			case MotionType.BRUSHING:
				offset = new Vector2(0f, Mathf.Sin(angle) * radiusY);
				break;
			case MotionType.BLOWDRYING:
				offset = new Vector2(Mathf.Sin(angle) * radiusX, Mathf.Sin(angle * 2) * radiusY);
				break;
		}

		containingBox = new Rect(
			center.x + offset.x - containingBox.width / 2,
			center.y + offset.y - containingBox.height / 2,
			containingBox.width,
			containingBox.height);
	}
}
