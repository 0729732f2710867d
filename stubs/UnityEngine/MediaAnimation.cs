// Stand-in for UnityEngine's legacy Animation, AnimationState, AnimationClip and WrapMode: named states
// keep their time, speed, layer, weight and wrap mode and advance in the frame loop; nothing is posed.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    /// <summary>An asset with a name and a length in seconds; the host builds it:
    /// new AnimationClip { name = "idle", length = 1f, wrapMode = WrapMode.Loop }.</summary>
    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed = 1f, time, weight;
        public int layer;
        public WrapMode wrapMode;
        public bool enabled;
        public float length { get { return clip != null ? clip.length : 0f; } }
        internal float targetWeight, fadeRate; // fadeRate > 0 while a CrossFade moves weight toward targetWeight
        internal List<Transform> mixingTransforms = new List<Transform>();

        public void AddMixingTransform(Transform mix, bool recursive = true) { mixingTransforms.Add(mix); }
        public static implicit operator bool(AnimationState s) { return !ReferenceEquals(s, null); }

        internal AnimationState Copy()
        {
            var c = (AnimationState)MemberwiseClone();
            c.mixingTransforms = new List<Transform>(mixingTransforms);
            return c;
        }
        internal void Halt() { enabled = false; time = 0f; weight = 0f; fadeRate = 0f; }
        internal bool Loops { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever; } }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        internal Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get { AnimationState s; return name != null && states.TryGetValue(name, out s) ? s : null; }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { name = newName, clip = clip, wrapMode = clip != null ? clip.wrapMode : WrapMode.Default };
            if (this.clip == null) this.clip = clip;
        }

        public bool isPlaying { get { foreach (var s in states.Values) if (s.enabled) return true; return false; } }
        public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }

        public bool Play() { return clip != null && Play(clip.name); }

        /// <summary>Starts the state at full weight and stops the others of its layer.</summary>
        public bool Play(string name)
        {
            var s = this[name];
            if (s == null) { Debug.Log("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
            foreach (var o in states.Values) if (o != s && o.layer == s.layer) o.Halt();
            s.enabled = true; s.weight = 1f; s.fadeRate = 0f;
            return true;
        }

        /// <summary>Fades the state in over fadeLength seconds and the others of its layer out (they stop at weight 0).
        /// A state already playing keeps its time.</summary>
        public void CrossFade(string name, float fadeLength = 0.3f)
        {
            var s = this[name];
            if (s == null) { Debug.Log("The animation state " + name + " could not be played because it couldn't be found!"); return; }
            if (fadeLength <= 0f) { Play(name); return; }
            foreach (var o in states.Values)
                if (o != s && o.layer == s.layer && o.enabled) { o.targetWeight = 0f; o.fadeRate = 1f / fadeLength; }
            s.enabled = true; s.targetWeight = 1f; s.fadeRate = 1f / fadeLength;
        }

        public void Stop() { foreach (var s in states.Values) s.Halt(); }
        public void Stop(string name) { var s = this[name]; if (s != null) s.Halt(); }
        public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0f; }

        protected internal override void EngineTick(float dt)
        {
            if (!enabled) return;
            foreach (var s in states.Values)
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                if (s.fadeRate > 0f)
                {
                    float step = s.fadeRate * dt;
                    s.weight = s.weight < s.targetWeight ? System.Math.Min(s.weight + step, s.targetWeight)
                                                         : System.Math.Max(s.weight - step, s.targetWeight);
                    if (s.weight == s.targetWeight) s.fadeRate = 0f;
                    if (s.targetWeight == 0f && s.weight == 0f) { s.Halt(); continue; }
                }
                if (!s.Loops && (s.speed >= 0f ? s.time >= s.length : s.time <= 0f)) s.Halt();
            }
        }

        protected internal override void OnEngineClone()
        {
            var copy = new Dictionary<string, AnimationState>();
            foreach (var kv in states) copy[kv.Key] = kv.Value.Copy();
            states = copy;
        }
    }
}
