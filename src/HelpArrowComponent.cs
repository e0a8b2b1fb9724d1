using UnityEngine;
using DeepThought;

/// <summary>
/// A help arrow drawn with its group style. It starts hidden; show fades it in and bobs it up and
/// down (or left and right) about position, hide fades it out where it rests.
/// </summary>
public class HelpArrowComponent : ComponentGroup
{
	private const float FADE_TIME = 0.4f;
	private const float BOB_DISTANCE = 10f;
	/// <summary>
	/// Radians per second, about 1.3 bobs a second.
	/// </summary>
	private const float BOB_SPEED = 8f;

	/// <summary>
	/// Top left of the arrow's box when it is not bobbing, in the screen's pixels.
	/// </summary>
	public Vector2 position;
	public bool isUpDown = true;
	public bool isLeftRight = false;

	private bool isShowing = false;
	private float bobTime = 0f;

	public static HelpArrowComponent create()
	{
		return new HelpArrowComponent();
	}

	public override void init(string name, ScreenSuperclass parentScreen, Rect box, string text, string skinPath, string styleName)
	{
		base.init(name, parentScreen, box, text, skinPath, styleName);
		position = new Vector2(box.x, box.y);
		currentAlpha = 0f;
	}

	public void show()
	{
		isShowing = true;
		bobTime = 0f;
	}

	public void hide()
	{
		isShowing = false;
	}

	public override void update()
	{
		base.update();
		currentAlpha = Mathf.MoveTowards(currentAlpha, isShowing ? 1f : 0f, Time.deltaTime / FADE_TIME);

		float bob = 0f;
		if (isShowing)
		{
			bobTime += Time.deltaTime;
			bob = Mathf.Sin(bobTime * BOB_SPEED) * BOB_DISTANCE;
		}

		containingBox = new Rect(
			position.x + (isLeftRight ? bob : 0f),
			position.y + (isUpDown ? bob : 0f),
			containingBox.width,
			containingBox.height);
	}
}
