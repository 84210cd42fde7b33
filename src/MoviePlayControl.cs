/*
 * Plays a video clip as a modal screen. The clip name comes from the static movieName, which a
 * non-empty testfile overrides in Awake. Opening locks input, loads the clip from its asset
 * bundle, and plays it through the sound manager. After waiting the clip's length it returns
 * control to the modal controller, and a click returns it sooner. Closing pauses the video, runs
 * the front view's close motion, stops the video and calls RootManager.GoNode.
 */
using System.Collections;
using CoreSystem;
using CoreSystem.Expander;
using CoreSystem.RootManager;
using CoreSystem.SoundManager;
using UnityEngine;
using UnityEngine.Video;

public class MoviePlayControl : ControlBase, IModalStartDelay
{
	public static string movieName;

	public static float duration;

	private VideoClip _movie;

	private float addtime;

	public string nowTime;

	public string clipTime;

	public string testfile;

	public MoviePlayControl()
	{
	}

	private void Awake()
	{
		if (!string.IsNullOrEmpty(testfile))
		{
			movieName = testfile;
		}
	}

	private void Start()
	{
		CoreModalControl.Instance.activeModal(base.gameObject);
	}

	private void Update()
	{
		// The time strings are refreshed only while the debug level is above zero.
		if (GameDatas.debugLevel > 0)
		{
			nowTime = SoundManager5.Instance.videoPlayer.time.ToString();
			if (SoundManager5.Instance.videoPlayer.clip != null)
			{
				clipTime = SoundManager5.Instance.videoPlayer.clip.length.ToString();
			}
		}
	}

	public override void OnKeyUpdate()
	{
	}

	public void OnPointerClick(ButtonEventData e)
	{
		CoreModalControl.Instance.restorModal(base.gameObject);
	}

	public override IEnumerator OnOpen()
	{
		OnlockInput();
		yield return StartCoroutine(ShowMotion());
	}

	public override IEnumerator OnClose()
	{
		OnlockInput();
		yield return StartCoroutine(CloseMotion());
	}

	private IEnumerator ShowMotion()
	{
		IsShow = true;
		CoreSystem.SystemDataSet.Save.advDataControl.SetSceneLog(movieName);
		_FrontView.OpenFirst();
		AssetBundleReceiver ar = AssetLoad.GetAssetBundleReceiver(movieName);
		yield return ar;
		_movie = AssetLoad.Load<VideoClip>(ar);
		AssetLoad.UnloadDB(ar);
		SoundManager5.Instance.PlayVideo(_movie);
		OnUnlockInput();
		float cliptime = (float)_movie.length;
		Debug.Log("MoviePlayControl.wait".Field(cliptime));
		yield return new WaitForSecondsSkip(cliptime);
		CoreModalControl.Instance.restorModal(base.gameObject);
	}

	private IEnumerator CloseMotion()
	{
		IsShow = false;
		SoundManager5.Instance.PauseVideo();
		yield return _FrontView.CloseMotion(0.5f);
		SoundManager5.Instance.StopVideo();
		RootManager.GoNode();
	}
}
