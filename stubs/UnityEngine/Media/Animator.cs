// Stand-in for the Unity engine: Animator (keeps its parameters; plays nothing) and ParticleSystem
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;
        [System.NonSerialized] Dictionary<string, object> m_params = new Dictionary<string, object>();

        public void SetInteger(string name, int value) { m_params[name] = value; }
        public int GetInteger(string name) { object v; return m_params.TryGetValue(name, out v) && v is int ? (int)v : 0; }
        public void SetFloat(string name, float value) { m_params[name] = value; }
        public float GetFloat(string name) { object v; return m_params.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public void SetBool(string name, bool value) { m_params[name] = value; }
        /// <summary>A set trigger stays set: no state machine runs to use it up.</summary>
        public void SetTrigger(string name) { m_params[name] = true; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
