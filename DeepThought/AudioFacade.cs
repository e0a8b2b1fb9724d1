using UnityEngine;

namespace DeepThought
{
	/// <summary>
	/// Sound effects: each child names a clip, its value the clip's resource path. Events:
	/// "playSFX" plays the child named by the action's "SFXName".
	/// </summary>
	public class AudioFacade : TreeItem
	{
		/// <summary>Set by the game; kept for it, no sound here depends on it.</summary>
		public bool doBubbleSort = true;

		private bool mute;
		private AudioSource source;

		public bool isMute
		{
			get { return mute; }
			set { setMute(value); }
		}

		/// <summary>While muted, PlaySFX plays nothing.</summary>
		public void setMute(bool isMuted)
		{
			mute = isMuted;
		}

		/// <summary>The clip of the child with that name; null (logged) when there is none.</summary>
		public AudioClip getClip(string clipName)
		{
			TreeItem clipItem = getItem(clipName);
			if (clipItem == null)
			{
				Debug.LogWarning("DeepThought: no sound '" + clipName + "'");
				return null;
			}
			return clipItem.Value.GetValue<AudioClip>();
		}

		public void PlaySFX(string clipName)
		{
			if (mute)
			{
				return;
			}
			AudioClip clip = getClip(clipName);
			if (clip == null)
			{
				return;
			}
			if (source == null)
			{
				source = new GameObject("AudioFacade").AddComponent<AudioSource>();
			}
			source.PlayOneShot(clip);
		}

		public override void receiveEvent(TreeItem eventTreeItem)
		{
			switch (eventTreeItem.getItem("event").Value.String)
			{
				case "playSFX":
					PlaySFX(eventTreeItem.getItem("SFXName").Value.String);
					break;
			}
		}
	}
}
