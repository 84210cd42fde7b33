/*
 * Two AudioClip fields; [Serializable] lets them nest in a serialized host.
 */
using System;
using UnityEngine;

namespace CoreSystem.SoundManager {
	///<summary>
	///画面が鳴らすシステム音の組。インスペクタ（ホスト）で設定する
	///</summary>
	[Serializable]
	public class SoundResources {
		public AudioClip Click;
		public AudioClip Close;
	}
}
