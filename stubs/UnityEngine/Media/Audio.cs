// Stand-in for the Unity engine: AudioSource (state only; nothing is heard), AudioClip (keeps its samples)
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        float[] m_data;
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency == 0 ? 0f : (float)samples / frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip c = new AudioClip();
            c.name = name; c.samples = lengthSamples; c.channels = channels; c.frequency = frequency;
            c.m_data = new float[lengthSamples * channels];
            return c;
        }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            return Create(name, lengthSamples, channels, frequency, stream);
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels;
            Array.Copy(data, 0, m_data, start, Math.Min(data.Length, m_data.Length - start));
            return true;
        }
        /// <summary>
        /// Copying stops at the clip's end, and the rest of data is left untouched. Unity instead
        /// wraps around and fills the rest from the clip's start.
        /// </summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels;
            Array.Copy(m_data, start, data, 0, Math.Min(data.Length, m_data.Length - start));
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        /// <summary>True from Play until Stop: no time passes for sound.</summary>
        public bool isPlaying { get; private set; }

        public void Play() { if (clip != null) isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
