// Stand-in for the Unity engine (UnityEngine): audio clips, sources and listener (nothing sounds; a source records what it plays).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip() { name = ""; isAsset = true; }
    }

    public class AudioSource : Behaviour
    {

        // Names of the clips played, in order (for the host and tests).
        [System.NonSerialized] public readonly List<string> Played = new List<string>();

        public void PlayOneShot(AudioClip clip) { Played.Add(clip.name); }
    }
}
