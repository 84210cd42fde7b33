using System;
using System.Runtime.Serialization;

namespace CoreSystem.SoundManager {
	///<summary>
	///音量設定。0..1 で、再生時に各 AudioSource の音量に掛ける
	///</summary>
	[Serializable]
	[DataContract]
	public class SoundManagerSave {
		[DataMember] public float BgmVolume = 1f;
		[DataMember] public float VoiceVolume = 1f;
		/// <summary>
		/// Per voice channel, channel n reads [n-1]; 0 means that channel's voices are not played.
		/// </summary>
		[DataMember] public float[] subVoiceVolume = { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f };
		[DataMember] public float SoundVolume = 1f;
		[DataMember] public float SystemVolume = 1f;

		/// <summary>
		/// Volume of a voice on channel ch; channels outside the list use the master voice volume alone.
		/// </summary>
		public float GetVoiceVolume(int ch) {
			float v = VoiceVolume;
			if (ch >= 1 && ch <= subVoiceVolume.Length) {
				v *= subVoiceVolume[ch - 1];
			}
			return v;
		}
	}
}
