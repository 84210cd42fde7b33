using UnityEngine;

namespace CoreSystem.SoundManager {
	///<summary>
	///BGM チャンネル。1つの AudioSource と、再生中の BGM 名を持つ
	///</summary>
	public class BgmChannel {
		public AudioSource source { get; private set; }

		/// <summary>
		/// Name of the BGM playing or about to play; empty once stopped.
		/// </summary>
		public string file = string.Empty;

		/// <summary>
		/// Fade level 0..1, multiplied by the saved BGM volume.
		/// </summary>
		public float fade = 1f;

		/// <summary>
		/// Name of the clip in the source (file can already name the next BGM during a fade).
		/// </summary>
		public string clipName { get; private set; }

		bool _playing;
		bool _paused;
		float _waitPar = -1f;

		public BgmChannel(AudioSource src) {
			source = src;
			source.loop = true;
		}

		public void ApplyVolume() {
			source.volume = fade * SoundManager5.Save.BgmVolume;
		}

		/// <summary>
		/// Progress 0..1. While a clip is still loading it gives the position it will start from;
		/// a track that has played to its end (not looping) gives 1.
		/// </summary>
		public float PlayPar() {
			if (_waitPar >= 0f) {
				return _waitPar;
			}
			var clip = source.clip;
			if (!_playing || clip == null || clip.length <= 0f) {
				return 0f;
			}
			if (!_paused && !source.isPlaying) {
				return 1f;
			}
			return Mathf.Clamp01(source.time / clip.length);
		}

		public void Pause() {
			if (_playing && !_paused) {
				source.Pause();
				_paused = true;
			}
		}

		/// <summary>
		/// Marks the position a clip being loaded will start from.
		/// </summary>
		public void Wait(string name, float par) {
			file = name;
			_waitPar = Mathf.Clamp01(par);
		}

		public void Play(AudioClip clip, string name, bool loop, float time) {
			_waitPar = -1f;
			file = name;
			clipName = name;
			source.Stop();
			source.clip = clip;
			source.loop = loop;
			ApplyVolume();
			source.Play();
			if (time > 0f && time < clip.length) {
				source.time = time;
			}
			_playing = true;
			_paused = false;
		}

		/// <summary>
		/// Continues from par (0..1): unpauses a paused clip, restarts one that has ended.
		/// </summary>
		public void Resume(float par) {
			var clip = source.clip;
			if (!_playing || clip == null) {
				return;
			}
			if (_paused) {
				source.UnPause();
			} else if (!source.isPlaying) {
				source.Play();
			}
			_paused = false;
			float t = Mathf.Clamp01(par) * clip.length;
			if (t < clip.length) {
				source.time = t;
			}
		}

		/// <summary>
		/// Seconds played so far, 0 when nothing is playing.
		/// </summary>
		public float Position() {
			if (!_playing || source.clip == null) {
				return 0f;
			}
			return source.time;
		}

		public bool IsPlaying() {
			return _playing && (_paused || source.isPlaying);
		}

		public void Stop() {
			source.Stop();
			_playing = false;
			_paused = false;
			_waitPar = -1f;
			file = string.Empty;
			clipName = string.Empty;
		}
	}
}
