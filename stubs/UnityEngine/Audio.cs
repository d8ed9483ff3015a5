// Stands in for Unity's AudioClip (its length, read from a WAV file), AudioSource (plays for the clip's length) and AudioListener.
using System;
using System.Text;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        AudioClip(string name, int samples, int channels, int frequency)
        {
            this.name = name;
            this.samples = samples;
            this.channels = channels;
            this.frequency = frequency;
        }

        /// <summary>
        /// The 3D and stream flags are ignored, and the clip holds no sample data, only its sizes.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            return new AudioClip(name, lengthSamples, channels, frequency);
        }

        /// A RIFF/WAVE file with 8 to 32 bit samples; null for anything else.
        internal static AudioClip FromWav(byte[] b, string name)
        {
            if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE") return null;
            int ch = 0, rate = 0, bits = 0;
            for (int p = 12; p + 8 <= b.Length;)
            {
                string id = Encoding.ASCII.GetString(b, p, 4);
                int size = BitConverter.ToInt32(b, p + 4), body = p + 8;
                if (size < 0 || size > b.Length - body) size = b.Length - body;
                if (id == "fmt " && size >= 16)
                {
                    ch = BitConverter.ToUInt16(b, body + 2);
                    rate = BitConverter.ToInt32(b, body + 4);
                    bits = BitConverter.ToUInt16(b, body + 14);
                }
                else if (id == "data" && ch > 0 && bits >= 8)
                {
                    return new AudioClip(name, size / (bits / 8) / ch, ch, rate);
                }
                p = body + size + (size & 1);
            }
            return null;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public int priority = 128;
        bool playing, paused;
        float position;

        public float time { get { return position; } set { position = value; } }
        public bool isPlaying { get { return playing && !paused && clip != null && enabled && gameObject.activeInHierarchy; } }

        public void Play() { if (playing && !paused) position = 0f; playing = clip != null; paused = false; }
        public void Pause() { paused = playing; }
        public void Stop() { playing = paused = false; position = 0f; }

        void Awake() { if (playOnAwake) Play(); }
        void OnDisable() { Stop(); }

        /// <summary>
        /// Only the position moves, by Time.deltaTime; no sound is made here, so volume and
        /// priority have no effect.
        /// </summary>
        internal override void EngineUpdate()
        {
            if (!playing || paused) return;
            if (clip == null) { Stop(); return; }
            position += Time.deltaTime;
            if (position < clip.length) return;
            if (loop && clip.length > 0f) position %= clip.length;
            else Stop();
        }
    }

    public class AudioListener : Behaviour { }
}
