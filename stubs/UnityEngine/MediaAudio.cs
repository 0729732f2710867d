// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener: nothing is heard; a source keeps
// its clip, settings and play position, and counts as playing for the clip's length or while it loops.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A sound asset; the host sets its name and length (seconds).</summary>
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float volume = 1f, pitch = 1f;
        bool playing;
        float position;
        List<float> oneShots = new List<float>(); // time left of each PlayOneShot

        public bool isPlaying { get { return (playing && clip != null) || oneShots.Count > 0; } }

        public void Play() { playing = clip != null; position = 0f; }
        public void Stop() { playing = false; position = 0f; oneShots.Clear(); }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (clip != null && clip.length > 0f) oneShots.Add(clip.length); }

        /// <summary>Advances by game time times pitch; a looping clip wraps, so clearing loop lets the current pass finish.</summary>
        protected internal override void EngineTick(float dt)
        {
            if (!enabled) return;
            float step = dt * System.Math.Abs(pitch);
            if (playing && clip != null)
            {
                position += step;
                if (position >= clip.length)
                {
                    if (loop && clip.length > 0f) position %= clip.length;
                    else if (!loop) { playing = false; position = 0f; }
                }
            }
            for (int i = oneShots.Count - 1; i >= 0; i--)
                if ((oneShots[i] -= step) <= 0f) oneShots.RemoveAt(i);
        }

        protected internal override void OnEngineClone() { oneShots = new List<float>(oneShots); }
    }

    public class AudioListener : Behaviour { }
}
