using UnityEngine;

namespace DeepThought
{
	/// <summary>Where a display object is: on the screen, off it, or on its way.</summary>
	public enum EMoveState
	{
		ONSCREEN,
		OFFSCREEN,
		MOVING
	}

	/// <summary>
	/// Something a screen draws: a box in pixels (y down, relative to its group), an alpha, a style
	/// of a GUI skin, a draw order and a tween that moves box and alpha over seconds.
	/// </summary>
	public class DisplayObject
	{
		public delegate void ReturnFunction();

		public string name = string.Empty;
		public Rect containingBox;
		public float currentAlpha = 1f;
		/// <summary>Draw order within its screen or group: lower draws first, higher on top.</summary>
		public int displayIndex;
		public string labelText = string.Empty;
		/// <summary>The skin's path in the tree; empty uses the skin its screen draws with.</summary>
		public string skinPath = string.Empty;
		public ScreenSuperclass parentScreen;
		public ComponentGroup parentGroup;

		protected string styleName = string.Empty;
		private bool visible = true;

		private bool isMoving;
		private bool isMovingBox;
		private Rect startBox;
		private Rect targetBox;
		private float startAlpha;
		private float targetAlpha;
		private float moveDuration;
		private float moveElapsed;
		private ReturnFunction onMoveComplete;

		public bool isVisible
		{
			get { return visible; }
		}

		public void setVisiblity(bool isVisible)
		{
			visible = isVisible;
		}

		public void move(Rect target, float time)
		{
			move(target, time, null, currentAlpha);
		}

		public void move(Rect target, float time, ReturnFunction finishedFunction)
		{
			move(target, time, finishedFunction, currentAlpha);
		}

		public void move(Rect target, float time, float alpha)
		{
			move(target, time, null, alpha);
		}

		/// <summary>Fades to the alpha, leaving the box where it is.</summary>
		public void move(float alpha, float time)
		{
			startTween(false, containingBox, time, null, alpha);
		}

		/// <summary>
		/// Tweens box and alpha to the targets over time seconds, then calls finishedFunction once.
		/// A new move replaces a running one, whose function is then not called.
		/// </summary>
		public void move(Rect target, float time, ReturnFunction finishedFunction, float alpha)
		{
			startTween(true, target, time, finishedFunction, alpha);
		}

		private void startTween(bool withBox, Rect target, float time, ReturnFunction finishedFunction, float alpha)
		{
			isMoving = true;
			isMovingBox = withBox;
			startBox = containingBox;
			targetBox = target;
			startAlpha = currentAlpha;
			targetAlpha = alpha;
			moveDuration = time;
			moveElapsed = 0f;
			onMoveComplete = finishedFunction;
		}

		/// <summary>Runs the tween by Time.deltaTime.</summary>
		public virtual void update()
		{
			if (!isMoving)
			{
				return;
			}
			moveElapsed += Time.deltaTime;
			float t = moveDuration <= 0f ? 1f : Mathf.Clamp01(moveElapsed / moveDuration);
			float eased = Mathf.SmoothStep(0f, 1f, t);
			if (isMovingBox)
			{
				containingBox = new Rect(
					Mathf.Lerp(startBox.x, targetBox.x, eased),
					Mathf.Lerp(startBox.y, targetBox.y, eased),
					Mathf.Lerp(startBox.width, targetBox.width, eased),
					Mathf.Lerp(startBox.height, targetBox.height, eased));
			}
			currentAlpha = Mathf.Lerp(startAlpha, targetAlpha, eased);
			if (t >= 1f)
			{
				isMoving = false;
				ReturnFunction finished = onMoveComplete;
				onMoveComplete = null;
				if (finished != null)
				{
					finished();
				}
			}
		}

		public virtual void onGUI()
		{
		}

		/// <summary>MOVING while a tween runs; otherwise whether what it shows is on the screen.</summary>
		public EMoveState currentMovementState
		{
			get
			{
				if (isMoving)
				{
					return EMoveState.MOVING;
				}
				return isOnScreen(Vector2.zero) ? EMoveState.ONSCREEN : EMoveState.OFFSCREEN;
			}
		}

		internal virtual bool isOnScreen(Vector2 offset)
		{
			float left = containingBox.x + offset.x;
			float top = containingBox.y + offset.y;
			return left < Screen.width && left + containingBox.width > 0
				&& top < Screen.height && top + containingBox.height > 0;
		}

		/// <summary>Its alpha times its groups' alphas.</summary>
		protected float drawAlpha
		{
			get { return parentGroup == null ? currentAlpha : currentAlpha * parentGroup.drawAlpha; }
		}

		/// <summary>The named style of its skin, or of the skin the GUI draws with.</summary>
		protected GUIStyle getStyle(string style)
		{
			GUISkin skin = null;
			if (!string.IsNullOrEmpty(skinPath))
			{
				TreeItem skinItem = FacadeManager.Instance.getItem(skinPath);
				if (skinItem != null)
				{
					skin = skinItem.Value.GUISkin;
				}
			}
			if (skin == null)
			{
				skin = GUI.skin;
			}
			return skin.GetStyle(style);
		}

		protected static Color alphaColour(float alpha)
		{
			return new Color(1f, 1f, 1f, alpha);
		}
	}
}
