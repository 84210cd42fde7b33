// Stand-in for Unity's AudioClip (length from a WAV header) and AudioSource (plays against the simulated clock, no sound).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        /// <summary>
        /// Only the sizes are kept and stream is ignored. No sample data is allocated for the clip,
        /// whereas Unity's clip holds its samples for GetData and SetData.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };

        // Reads the fmt and data chunk headers of a RIFF/WAVE file; null if it is not one.
        internal static AudioClip FromWav(string name, byte[] bytes)
        {
            if (bytes == null || bytes.Length < 12 || Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF" || Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE") return null;
            int ch = 0, rate = 0, bits = 0;
            for (int p = 12; p + 8 <= bytes.Length;)
            {
                string id = Encoding.ASCII.GetString(bytes, p, 4);
                int size = BitConverter.ToInt32(bytes, p + 4);
                if (id == "fmt " && p + 24 <= bytes.Length) { ch = BitConverter.ToInt16(bytes, p + 10); rate = BitConverter.ToInt32(bytes, p + 12); bits = BitConverter.ToInt16(bytes, p + 22); }
                if (id == "data" && ch > 0 && bits > 0)
                {
                    size = Math.Min(size < 0 ? int.MaxValue : size, bytes.Length - p - 8);
                    return Create(name, size / (ch * bits / 8), ch, rate, false);
                }
                if (size < 0) break;
                p += 8 + size + (size & 1);
            }
            return null;
        }
    }

    public class AudioSource : Behaviour
    {
        bool playing, paused;
        double start, pausedAt, offset, oneShotEnd;

        static double Now => Time.unscaledNow;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }

        double Position()
        {
            if (!playing) return offset;
            // A negative pitch is clamped to 0 here, so the position stays at 0 and a non-looping
            // clip never reaches its end. Unity plays such a clip backwards.
            double p = paused ? pausedAt : Math.Max(0, (Now - start) * pitch);
            float len = clip != null ? clip.length : 0f;
            if (loop) return len > 0 ? p % len : 0;
            return p;
        }

        bool Finished => !loop && (clip == null || Position() >= clip.length);

        public bool isPlaying => isActiveAndEnabled && ((playing && !paused && !Finished) || Now < oneShotEnd);

        public float time
        {
            get { if (playing && Finished) { playing = false; offset = 0; } return (float)Position(); }
            set
            {
                if (!playing) offset = value;
                else if (paused) pausedAt = value;
                else start = Now - value / Math.Max(pitch, 1e-6f);
            }
        }

        public void Play() => PlayDelayed(0f);
        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            double from = playing ? 0 : offset;
            playing = true;
            paused = false;
            start = Now + delay - from / Math.Max(pitch, 1e-6f);
            offset = 0;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) oneShotEnd = Math.Max(oneShotEnd, Now + clip.length); }

        public void Stop() { playing = false; paused = false; offset = 0; oneShotEnd = 0; }
        public void Pause() { if (playing && !paused) { pausedAt = Position(); paused = true; } }
        public void UnPause() { if (playing && paused) { paused = false; start = Now - pausedAt / Math.Max(pitch, 1e-6f); } }
    }
}
