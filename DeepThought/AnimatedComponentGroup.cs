using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
	/// <summary>The animations an AnimatedComponentGroup can hold.</summary>
	public enum EAnimationState
	{
		OPEN,
		RUNNING
	}

	/// <summary>
	/// A group that shows sprite-sheet animations: each state's style is a sheet of frames the size
	/// of the group's box, laid out left to right and then top to bottom. It plays its current
	/// animation at its fps, looping, until told to stop; frame numbers start at 1.
	/// </summary>
	public class AnimatedComponentGroup : ComponentGroup
	{
		private class SpriteSheet
		{
			public Rect sheet;
			public string styleName;
			public int frames;
		}

		private readonly Dictionary<EAnimationState, SpriteSheet> animations = new Dictionary<EAnimationState, SpriteSheet>();
		private SpriteSheet current;
		private float frame;
		private int fps;
		private bool isPlaying = true;

		/// <summary>Adds a sheet for the state; the first one added is the one shown.</summary>
		public void addAnimation(EAnimationState state, Rect sheetRect, string sheetStyleName, int frames)
		{
			SpriteSheet sheet = new SpriteSheet();
			sheet.sheet = sheetRect;
			sheet.styleName = sheetStyleName;
			sheet.frames = Mathf.Max(1, frames);
			animations[state] = sheet;
			if (current == null)
			{
				current = sheet;
				frame = 0f;
			}
		}

		public void goToAndStop(EAnimationState state, int frameNumber)
		{
			goTo(state, frameNumber);
			isPlaying = false;
		}

		public void goToAndPlay(EAnimationState state, int frameNumber)
		{
			goTo(state, frameNumber);
			isPlaying = true;
		}

		/// <summary>Frames per second; 0 holds the current frame.</summary>
		public void changeFPS(int framesPerSecond)
		{
			fps = framesPerSecond;
		}

		private void goTo(EAnimationState state, int frameNumber)
		{
			SpriteSheet sheet;
			if (!animations.TryGetValue(state, out sheet))
			{
				Debug.LogWarning("DeepThought: '" + name + "' has no animation " + state);
				return;
			}
			current = sheet;
			frame = Mathf.Clamp(frameNumber - 1, 0, sheet.frames - 1);
		}

		public override void update()
		{
			base.update();
			if (isPlaying && current != null && fps > 0)
			{
				frame = (frame + Time.deltaTime * fps) % current.frames;
			}
		}

		/// <summary>Shows the current frame: the sheet is placed so that frame fills the box.</summary>
		protected override void drawContent()
		{
			if (current == null || containingBox.width <= 0 || containingBox.height <= 0)
			{
				return;
			}
			int index = Mathf.FloorToInt(frame);
			int columns = Mathf.Max(1, Mathf.FloorToInt(current.sheet.width / containingBox.width));
			int column = index % columns;
			int row = index / columns;
			Rect sheetPosition = new Rect(-column * containingBox.width, -row * containingBox.height, current.sheet.width, current.sheet.height);
			GUI.Label(sheetPosition, string.Empty, getStyle(current.styleName));
		}
	}
}
