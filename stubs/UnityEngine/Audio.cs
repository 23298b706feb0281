// Part of the Unity engine stand-in: clips with a length and sources that play them by time; no sound is output.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public static class AudioListener
    {
        /// <summary>The master volume: 0 silences every source.</summary>
        public static float volume { get; set; } = 1;
    }

    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> playing = new List<AudioSource>();

        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public float minDistance = 1;
        public bool loop;

        public float time { get; set; }

        public bool isPlaying { get { return playing.Contains(this); } }

        public void Play()
        {
            time = 0;
            if (clip && !isPlaying) playing.Add(this);
        }

        public void Stop() { playing.Remove(this); }

        // Real time, like Unity's audio; a source stops at its clip's end unless it loops, or when its object goes.
        internal static void Advance(float seconds)
        {
            foreach (AudioSource source in playing.ToArray())
            {
                source.time += seconds;
                if (!source || !source.enabled || !source.gameObject.activeInHierarchy) source.Stop();
                else if (source.time >= source.clip.length)
                {
                    if (source.loop) source.time -= source.clip.length;
                    else source.Stop();
                }
            }
        }
    }
}
