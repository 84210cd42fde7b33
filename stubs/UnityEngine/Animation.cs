// Stand-in for Unity's legacy Animation: named clips of a set length, played against the simulated clock.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public sealed class AnimationState
    {
        internal Animation owner;
        internal double started = -1;
        public AnimationClip clip { get; internal set; }
        public string name { get; internal set; }
        public float length => clip != null ? clip.length : 0f;
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float time => started < 0 ? 0f : (float)(Time.timeNow - started) * speed;
        /// <summary>
        /// Only Loop counts as endless here, while Unity also repeats PingPong without end, so a
        /// PingPong state stops playing after one length.
        /// </summary>
        internal bool Running => started >= 0 && (wrapMode == WrapMode.Loop || clip?.wrapMode == WrapMode.Loop || time < length);
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        // Clips by name (the editor's clip list); AddClip adds to it.
        public Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        AnimationState State(string name)
        {
            if (!clips.TryGetValue(name, out var c)) return null;
            if (!states.TryGetValue(name, out var s) || s.clip != c) states[name] = s = new AnimationState { owner = this, clip = c, name = name, wrapMode = wrapMode };
            return s;
        }

        public AnimationState this[string name] => State(name);

        public bool isPlaying { get { foreach (var n in clips.Keys) if (IsPlaying(n)) return true; return false; } }
        public bool IsPlaying(string name) => isActiveAndEnabled && states.TryGetValue(name, out var s) && clips.ContainsKey(name) && s.Running;

        /// <summary>
        /// Unlike Unity, playing applies no animation curves to the object, and only the start time
        /// is recorded.
        /// </summary>
        public bool Play(string animation)
        {
            if (clip != null && animation == clip.name && !clips.ContainsKey(animation)) clips[animation] = clip;
            var s = State(animation);
            if (s == null) return false;
            foreach (var o in states.Values) o.started = -1;
            s.started = Time.timeNow;
            return true;
        }

        public void Stop() { foreach (var s in states.Values) s.started = -1; }

        public IEnumerator GetEnumerator() { foreach (var n in clips.Keys) yield return State(n); }
    }
}
