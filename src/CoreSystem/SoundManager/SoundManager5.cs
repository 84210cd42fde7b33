using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

namespace CoreSystem.SoundManager {
	///<summary>
	///サウンド・ビデオ管理。BGM、ボイス（チャンネル別）、バックボイス、効果音、システム音、環境音、動画
	///</summary>
	///
	[AddComponentMenu("Core/SoundManager5")]
	[DefaultExecutionOrder(-1000)]
	public class SoundManager5 : MonoBehaviour {
		private static SoundManager5 _instance = null;
		private static SoundManagerSave _save = null;

		public static SoundManager5 Instance { get { return _instance; } }

		/// <summary>
		/// Volume settings, shared by every instance; created with full volumes on first use.
		/// </summary>
		public static SoundManagerSave Save {
			get {
				if (_save == null) {
					_save = new SoundManagerSave();
				}
				return _save;
			}
			set { _save = value; }
		}

		public BgmChannel bgm { get; private set; }
		public VideoPlayer videoPlayer { get; private set; }
		public string voiceFile { get; private set; }

		private AudioSource _system;
		private AudioSource _voiceBack;
		private AudioSource _atoms;
		private Dictionary<int, AudioSource> _voices = new Dictionary<int, AudioSource>();
		private Dictionary<string, AudioSource> _sounds = new Dictionary<string, AudioSource>();
		private Dictionary<string, AudioSource> _systems = new Dictionary<string, AudioSource>();
		// Seconds each BGM had played when it was last stopped or replaced (mode 2 resumes there).
		private Dictionary<string, float> _bgmPositions = new Dictionary<string, float>();
		private Coroutine _bgmRoutine;

		void Awake() {
			// One instance survives scene loads; a later one is removed.
			if (_instance != null && _instance != this) {
				Destroy(gameObject);
				return;
			}
			_instance = this;
			DontDestroyOnLoad(gameObject);

			bgm = new BgmChannel(gameObject.AddComponent<AudioSource>());
			_system = AddSource(false);
			_voiceBack = AddSource(true);
			_atoms = AddSource(true);
			videoPlayer = gameObject.AddComponent<VideoPlayer>();
			voiceFile = string.Empty;
			Debug.Log("SoundManager5.Standby".Green());
		}

		void OnDestroy() {
			if (_instance == this) {
				_instance = null;
			}
		}

		public static void AddSoundManager() {
			if (_instance == null) {
				GameObject go = new GameObject("SoundManager5");
				go.AddComponent<SoundManager5>();
			}
		}

		AudioSource AddSource(bool loop) {
			var src = gameObject.AddComponent<AudioSource>();
			src.loop = loop;
			return src;
		}

		AudioSource GetSource<T>(Dictionary<T, AudioSource> db, T key) {
			AudioSource src;
			if (!db.TryGetValue(key, out src)) {
				src = AddSource(false);
				db[key] = src;
			}
			return src;
		}

		#region BGM
		public void PlayBgm(AudioClip clip) {
			if (clip != null) {
				PlayBgm(clip, clip.name, 0, 0f);
			}
		}

		/// <summary>
		/// Plays a looping BGM. mode 2 starts where this BGM was last stopped, 0 from the start.
		/// The BGM already playing under the same name is left as it is. With fade > 0 the old BGM
		/// fades out over fade seconds and the new one fades in over the same time.
		/// </summary>
		public void PlayBgm(AudioClip clip, string name, int mode, float fade) {
			if (clip == null) {
				return;
			}
			if (bgm.file == name && bgm.IsPlaying()) {
				return;
			}
			StoreBgmPosition();
			StopBgmRoutine();

			float start = 0f;
			if (mode == 2 && _bgmPositions.ContainsKey(name)) {
				start = _bgmPositions[name];
			}
			if (fade > 0f) {
				bgm.file = name;
				_bgmRoutine = StartCoroutine(BgmChange(clip, name, start, fade));
			} else {
				bgm.fade = 1f;
				bgm.Play(clip, name, true, start);
			}
		}

		/// <summary>
		/// Loads the BGM from its asset bundle (AssetLoad) and plays it once from position 0..1 of
		/// its length (music room). At the end bgm.PlayPar() gives 1.
		/// </summary>
		public void PlayBgm(string file, float position) {
			StoreBgmPosition();
			StopBgmRoutine();
			bgm.Stop();
			bgm.Wait(file, position);
			_bgmRoutine = StartCoroutine(LoadBgm(file, position));
		}

		/// <summary>
		/// Continues the paused BGM from position 0..1.
		/// </summary>
		public void PlayPauseBgm(float position) {
			bgm.Resume(position);
		}

		public void StopBgm() {
			StopBgm(0f);
		}

		public void StopBgm(float fade) {
			StoreBgmPosition();
			StopBgmRoutine();
			if (fade <= 0f || !bgm.IsPlaying()) {
				bgm.Stop();
				bgm.fade = 1f;
				return;
			}
			bgm.file = string.Empty;
			_bgmRoutine = StartCoroutine(BgmFadeStop(fade));
		}

		void StoreBgmPosition() {
			if (!string.IsNullOrEmpty(bgm.clipName) && bgm.IsPlaying()) {
				_bgmPositions[bgm.clipName] = bgm.Position();
			}
		}

		void StopBgmRoutine() {
			if (_bgmRoutine != null) {
				StopCoroutine(_bgmRoutine);
				_bgmRoutine = null;
			}
		}

		IEnumerator BgmChange(AudioClip clip, string name, float start, float fade) {
			if (bgm.IsPlaying()) {
				yield return FadeBgm(0f, fade);
			}
			bgm.fade = 0f;
			bgm.Play(clip, name, true, start);
			yield return FadeBgm(1f, fade);
			_bgmRoutine = null;
		}

		IEnumerator BgmFadeStop(float fade) {
			yield return FadeBgm(0f, fade);
			bgm.Stop();
			bgm.fade = 1f;
			_bgmRoutine = null;
		}

		IEnumerator FadeBgm(float to, float time) {
			float from = bgm.fade;
			float t = 0f;
			while (t < time) {
				t += Time.unscaledDeltaTime;
				bgm.fade = Mathf.Lerp(from, to, t / time);
				bgm.ApplyVolume();
				yield return null;
			}
			bgm.fade = to;
			bgm.ApplyVolume();
		}

		IEnumerator LoadBgm(string file, float position) {
			var rec = AssetLoad.GetAssetBundleReceiver(file);
			yield return rec;
			var clip = AssetLoad.Load<AudioClip>(rec);
			AssetLoad.UnloadDB(rec);
			_bgmRoutine = null;
			if (clip == null) {
				bgm.Stop();
				yield break;
			}
			bgm.fade = 1f;
			bgm.Play(clip, file, false, Mathf.Clamp01(position) * clip.length);
		}
		#endregion

		#region Voice
		/// <summary>
		/// Plays a voice on its channel (volume from Save); stopOther stops the other voice channels first.
		/// </summary>
		public void PlayVoice(AudioClip clip, string file, bool stopOther, int channel) {
			if (stopOther) {
				StopVoice();
			}
			if (clip == null) {
				return;
			}
			var src = GetSource(_voices, channel);
			src.Stop();
			src.clip = clip;
			src.volume = Save.GetVoiceVolume(channel);
			src.Play();
			voiceFile = file;
		}

		public bool IsVoicePlay() {
			foreach (var v in _voices.Values) {
				if (v.isPlaying) {
					return true;
				}
			}
			return false;
		}

		public void StopVoice() {
			foreach (var v in _voices.Values) {
				v.Stop();
			}
			voiceFile = string.Empty;
		}

		/// <summary>
		/// Loops the background voice; the same clip already playing carries on.
		/// </summary>
		public void PlayVoiceBack(AudioClip clip) {
			PlayLoop(_voiceBack, clip, Save.VoiceVolume);
		}

		public void StopVoiceBack() {
			_voiceBack.Stop();
		}

		public void MuteVoiceBack(bool mute) {
			_voiceBack.mute = mute;
		}
		#endregion

		#region Atoms
		/// <summary>
		/// Loops the ambience; the same clip already playing carries on.
		/// </summary>
		public void PlayAtoms(AudioClip clip) {
			PlayLoop(_atoms, clip, Save.SoundVolume);
		}

		public void StopAtoms() {
			_atoms.Stop();
		}

		void PlayLoop(AudioSource src, AudioClip clip, float volume) {
			if (clip == null) {
				return;
			}
			src.volume = volume;
			if (src.isPlaying && src.clip != null && src.clip.name == clip.name) {
				return;
			}
			src.Stop();
			src.clip = clip;
			src.loop = true;
			src.Play();
		}
		#endregion

		#region Sound / System
		/// <summary>
		/// Plays a sound effect on a named channel after delay seconds, replacing what that channel played.
		/// </summary>
		public void PlaySound(string channel, AudioClip clip, float delay) {
			PlayChannel(GetSource(_sounds, channel), clip, delay, Save.SoundVolume);
		}

		public void StopSound() {
			foreach (var v in _sounds.Values) {
				v.Stop();
			}
		}

		/// <summary>
		/// Plays a system sound on a named channel after delay seconds.
		/// </summary>
		public void PlaySystem(string channel, AudioClip clip, float delay) {
			PlayChannel(GetSource(_systems, channel), clip, delay, Save.SystemVolume);
		}

		/// <summary>
		/// Plays a UI sound; several may overlap.
		/// </summary>
		public void PlaySystem(AudioClip clip) {
			if (clip == null) {
				return;
			}
			_system.volume = Save.SystemVolume;
			_system.PlayOneShot(clip);
		}

		/// <summary>
		/// Loads the clip from its asset bundle (AssetLoad) and plays it as a UI sound.
		/// </summary>
		public void PlaySystem(string file) {
			StartCoroutine(LoadSystem(file));
		}

		IEnumerator LoadSystem(string file) {
			var rec = AssetLoad.GetAssetBundleReceiver(file);
			yield return rec;
			var clip = AssetLoad.Load<AudioClip>(rec);
			AssetLoad.UnloadDB(rec);
			PlaySystem(clip);
		}

		void PlayChannel(AudioSource src, AudioClip clip, float delay, float volume) {
			if (clip == null) {
				return;
			}
			src.Stop();
			src.clip = clip;
			src.volume = volume;
			if (delay > 0f) {
				src.PlayDelayed(delay);
			} else {
				src.Play();
			}
		}

		void StopSystem() {
			_system.Stop();
			foreach (var v in _systems.Values) {
				v.Stop();
			}
		}
		#endregion

		/// <summary>
		/// Stops every sound except the BGM (which callers fade themselves).
		/// </summary>
		public void StopSoundAll() {
			StopVoice();
			StopVoiceBack();
			StopAtoms();
			StopSound();
			StopSystem();
		}

		/// <summary>
		/// Stops every sound, the BGM and the video at once.
		/// </summary>
		public void StopAll() {
			StopSoundAll();
			StopBgm();
			StopVideo();
		}

		#region Video
		public void PlayVideo(VideoClip clip) {
			videoPlayer.clip = clip;
			videoPlayer.Play();
		}

		public void PauseVideo() {
			videoPlayer.Pause();
		}

		public void StopVideo() {
			videoPlayer.Stop();
		}
		#endregion
	}
}
