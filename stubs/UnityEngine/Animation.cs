// Stand-in for the Unity engine (UnityEngine): legacy Animation (records which clip plays), particles.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public AnimationClip() { name = ""; isAsset = true; }
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public bool enabled;
        public float time;
        public float normalizedTime;
        public float speed = 1f;
        public float weight;
        public int layer;
    }

    // Nothing moves: Play and CrossFade only mark the clip's state as playing. A state is made for any name asked.
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        [System.NonSerialized] List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s = states.FirstOrDefault(k => k.name == name);
                if (s == null)
                {
                    s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
                    states.Add(s);
                }
                return s;
            }
        }

        public bool Play() { return clip != null && Play(clip.name); }

        // Stops the others of its layer.
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            foreach (AnimationState other in states)
            {
                if (other != s && other.layer == s.layer) other.enabled = false;
            }
            s.enabled = true;
            s.weight = 1f;
            return true;
        }

        public void CrossFade(string animation) { Play(animation); }

        public void Stop()
        {
            foreach (AnimationState s in states) { s.enabled = false; s.time = 0; }
        }

        // Plays the clip alongside the others.
        public void Blend(string animation)
        {
            AnimationState s = this[animation];
            s.enabled = true;
            s.weight = 1f;
        }

        public void SyncLayer(int layer) { }
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }

    public class ParticleSystem : Component
    {
        public float emissionRate = 10f;
    }
}
