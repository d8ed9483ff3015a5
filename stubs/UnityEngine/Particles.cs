// Stands in for Unity's ParticleSystem (alive by Time.time for its duration and lifetime) and the legacy ParticleEmitter.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Behaviour
    {
        public float duration = 5f;
        public float startLifetime = 5f;
        public float startSize = 1f;
        public float startSpeed = 5f;
        public Color startColor = Color.white;
        public bool loop = true;
        public bool playOnAwake = true;
        float started = -1f, stopped = -1f;

        void OnEnable() { if (playOnAwake) Play(false); }

        // Emission ends at Stop, or after one duration when not looping.
        float EmitEnd
        {
            get
            {
                float end = loop ? float.MaxValue : started + duration;
                return stopped >= 0f ? Math.Min(stopped, end) : end;
            }
        }

        public bool isPlaying { get { return started >= 0f && stopped < 0f && Time.time < EmitEnd + startLifetime; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren)) { p.started = Time.time; p.stopped = -1f; }
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren)) if (p.started >= 0f && p.stopped < 0f) p.stopped = Time.time;
        }

        public void Clear() { foreach (ParticleSystem p in Systems(true)) if (p.stopped >= 0f) p.started = -1f; }

        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren)) if (p.started >= 0f && Time.time < p.EmitEnd + p.startLifetime) return true;
            return false;
        }

        ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }
    }

    public class ParticleEmitter : Component
    {
        public float maxSize = 0.1f;
        /// <summary>
        /// Empty here, so no particle is ever made; Unity's legacy emitter spawns particles.
        /// </summary>
        public void Emit() { }
    }
}
