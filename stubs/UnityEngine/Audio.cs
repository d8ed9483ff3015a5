// Stands in for Unity's AudioClip (PCM samples, read from WAV), AudioSource (plays for the clip's length) and AudioListener.
using System;
using System.Text;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        float[] data;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        AudioClip(string name, float[] data, int channels, int frequency)
        {
            this.name = name;
            this.data = data;
            this.channels = channels;
            this.frequency = frequency;
            samples = data.Length / channels;
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            return new AudioClip(name, new float[lengthSamples * channels], channels, frequency);
        }

        public bool GetData(float[] buffer, int offsetSamples)
        {
            int from = offsetSamples * channels;
            Array.Copy(data, from, buffer, 0, Math.Max(0, Math.Min(buffer.Length, data.Length - from)));
            return true;
        }

        public bool SetData(float[] buffer, int offsetSamples)
        {
            int to = offsetSamples * channels;
            Array.Copy(buffer, 0, data, to, Math.Max(0, Math.Min(buffer.Length, data.Length - to)));
            return true;
        }

        /// A RIFF/WAVE file with 8, 16, 24 or 32 bit PCM or 32 bit float samples; null for anything else.
        internal static AudioClip FromWav(byte[] b, string name)
        {
            if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE") return null;
            int format = 0, ch = 0, rate = 0, bits = 0;
            for (int p = 12; p + 8 <= b.Length;)
            {
                string id = Encoding.ASCII.GetString(b, p, 4);
                int size = BitConverter.ToInt32(b, p + 4), body = p + 8;
                if (size < 0 || size > b.Length - body) size = b.Length - body;
                if (id == "fmt " && size >= 16)
                {
                    format = BitConverter.ToUInt16(b, body);
                    ch = BitConverter.ToUInt16(b, body + 2);
                    rate = BitConverter.ToInt32(b, body + 4);
                    bits = BitConverter.ToUInt16(b, body + 14);
                    if (format == 0xFFFE && size >= 26) format = BitConverter.ToUInt16(b, body + 24);
                }
                else if (id == "data" && ch > 0 && bits >= 8)
                {
                    int step = bits / 8, n = size / step;
                    float[] s = new float[n - n % ch];
                    for (int i = 0; i < s.Length; i++)
                    {
                        int o = body + i * step;
                        s[i] = bits == 8 ? (b[o] - 128) / 128f
                            : bits == 16 ? BitConverter.ToInt16(b, o) / 32768f
                            : bits == 24 ? (b[o] | b[o + 1] << 8 | (sbyte)b[o + 2] << 16) / 8388608f
                            : format == 3 ? BitConverter.ToSingle(b, o) : BitConverter.ToInt32(b, o) / 2147483648f;
                    }
                    return new AudioClip(name, s, ch, rate);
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
        public bool mute;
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
