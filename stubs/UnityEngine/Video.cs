// Stand-in for Unity's UnityEngine.Video: VideoClip (length from a small text/JSON file or a WAV) and VideoPlayer (plays against the simulated clock).
using System;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        public double length { get; private set; }

        // A .wav gives its own length; any other file is read as {"length": seconds} or a bare number.
        internal static VideoClip FromFile(string name, string ext, byte[] bytes)
        {
            double len = 0;
            if (ext == ".wav") len = AudioClip.FromWav(name, bytes)?.length ?? 0;
            else
            {
                string text = Encoding.UTF8.GetString(bytes).Trim().TrimStart('\uFEFF');
                try
                {
                    using var doc = JsonDocument.Parse(text);
                    if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("length", out var l)) len = l.GetDouble();
                    else if (doc.RootElement.ValueKind == JsonValueKind.Number) len = doc.RootElement.GetDouble();
                }
                catch (JsonException) { double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out len); }
            }
            return new VideoClip { name = name, length = len };
        }
    }

    public sealed class VideoPlayer : Behaviour
    {
        bool playing, paused;
        double start, pausedAt, offset;
        static double Now => Time.unscaledNow;

        public VideoClip clip { get; set; }
        public bool isLooping { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public double length => clip != null ? clip.length : 0;

        double Position()
        {
            if (!playing) return offset;
            double p = paused ? pausedAt : Math.Max(0, (Now - start) * playbackSpeed);
            return isLooping && length > 0 ? p % length : Math.Min(p, length);
        }

        public bool isPlaying => isActiveAndEnabled && playing && !paused && (isLooping || Position() < length);

        public double time
        {
            get => Position();
            set
            {
                if (!playing) offset = value;
                else if (paused) pausedAt = value;
                else start = Now - value / Math.Max(playbackSpeed, 1e-6f);
            }
        }

        public void Play()
        {
            if (clip == null) return;
            // Play starts or resumes within the call, whereas Unity's VideoPlayer first prepares
            // the clip and begins playback later.
            if (playing && paused) { paused = false; start = Now - pausedAt / Math.Max(playbackSpeed, 1e-6f); return; }
            if (playing && isPlaying) return;
            double from = playing ? 0 : offset;
            playing = true;
            start = Now - from / Math.Max(playbackSpeed, 1e-6f);
            offset = 0;
        }
        public void Pause() { if (playing && !paused) { pausedAt = Position(); paused = true; } }
        public void Stop() { playing = false; paused = false; offset = 0; }
    }
}
