using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CoreSystem;
using CoreSystem.AdvSystem;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using CoreSystem.RootManager;

#if DEBUG
#endif
#if UNITY_WSA
using CoreSystem.SoundManager5;
using UnityEngine.CrossPlatformInput;
#endif
#if UNITY_EDITOR
using UnityEditor;
#endif
using CoreSystem.SoundManager;
#if USD_DOTWEEN
using DG.Tweening;
#endif
#if UNITY_PURCHASING
using UnityEngine.Purchasing;
#endif
#if UNITY_UI
using UnityEngine.UI;
using CoreSystem.UI;
#endif
#if UNITY_TIMELINE
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.Experimental.Director;
#endif

[DataContract]
public class UserDataSetBase<T> :BaseDataSet<T>  where T: new()
{
	#region
	public UserDataSetBase(){}
	/// <summary>
	/// 実行順１最初(WorldProcess.Awake前に実行）
	/// </summary>
	public virtual void Awake(){}
	/// <summary>
	/// 実行順２(WorldProcess.Start前に実行）
	/// </summary>
	public virtual void Start(){}
	/// <summary>
	/// 実行３
	/// </summary>
	/// <returns>The asset.</returns>
	public virtual IEnumerator MoundAsset()
	{
		yield break;
	}
	/// <summary>
	/// ロード実行時
	/// </summary>
	public virtual void OnLoaded(){}
	/// <summary>
	/// 復元时(ゲーム実行中）
	/// </summary>
	public virtual void OnRestor(){}
	/// <summary>
	/// ニューゲーム開始時
	/// </summary>
	public virtual void OnDataReset(){}
	public void OnDataResetData(List<bool> b)
	{
		GameDataSaveSet.Instance.advDataControlUser.scenarioLog.Clear ();
	}
	#endregion
	public virtual void SetSaveInfomationData(UserSavedataAttach at, bool pt)
	{
		DateTime dt = DateTime.Now;
		at.saveTime= dt.ToString("yyyy/MM/dd HH:mm:ss");
		if (pt) {
			at.playTime=0;
		} else {
			at.playTime= dt.Ticks - GameDatas.startPlayTimes.Ticks + GameDatas.gamePlayTimes;
		}
		RootManagerSaveSet root = GameDataSaveSet.Instance.rootManagerSaveSet;
		at.name = string.Empty;
		if (!string.IsNullOrEmpty (root.SaveName)) {
			at.name = root.SaveName + " ";
		}
		if (!string.IsNullOrEmpty (root.SaveSubName)) {
			at.name += root.SaveSubName;
		}
	}
}
