/*
 * Runs a single on-screen dialog fed by a queue. Static QueueDialog calls append requests to the
 * scene's one instance, and Update shows the next request only when CoreModalControl reports
 * standby and no dialog is showing. ShowDialog sets the buttons and text by mode, binds the
 * request's callback to a UnityEvent and hands the object to CoreModalControl. The button handlers
 * report true or false through that event and hide the dialog, while Info mode reports true and
 * closes itself after its time. OnClose clears the current request and lowers the static isDialog
 * flag once the queue is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

using CoreSystem;
using CoreSystem.Expander;
using CoreSystem.RootManager;

/// <summary>
///  Dialogボックス管理スクリプト
/// </summary>
public class DialogControl : ControlBase, IDialogControl
{

	/// <summary>
	/// Set in Awake and cleared in OnDestroy. Every static entry point dereferences it, so each
	/// needs a live instance in the scene.
	/// </summary>
	private static DialogControl _instance = null;

	[SerializeField, SetComponent ("Panel")]
	private GameObject _Panel;

	[SerializeField, SetComponent ("Panel/Back")]
	private GameObject _Back;

	[SerializeField, SetComponent ("Panel/Frame")]
	private GameObject _Frame;

	[SerializeField, SetComponent ("Panel/Frame/Title")]
	private TMPro.TextMeshProUGUI _Title;
	[SerializeField, SetComponent ("Panel/Frame/Text")]
	private TMPro.TextMeshProUGUI _Text;
	[SerializeField, SetComponent ("Panel/Frame/yesButton")]
	private ButtonExpander _yesButton;
	[SerializeField, SetComponent ("Panel/Frame/noButton")]
	private ButtonExpander _noButton;

    /// <summary>
    /// Set true just before quitting through the Quit-mode dialog or OnQuitDialogDone, and set
    /// false when that dialog is declined.
    /// </summary>
    public static bool Quiting = false;
	/// <summary>
	/// モード
	/// YesNo,Check
	/// </summary>
	public enum Mode
	{
		YesNo,
		Check,
        Quit,
		/// <summary>
		/// Has no buttons; it reports true and closes itself after its time in seconds.
		/// </summary>
		Info,
        Yes,
        /// <summary>
        /// Shows the same buttons as YesNo; the difference is in Hide, where confirming a YesNoLock
        /// dialog also calls SetUnLockInputCancel.
        /// </summary>
        YesNoLock,
	};

	/// <summary>
	/// ダイアログ機能セット
	/// </summary>
	public class DialogQueueData
	{
		/// <summary>
		///タイトル
		/// </summary>
		public string title;
		/// <summary>
		///表示文字列
		/// </summary>
		public string text;
		/// <summary>
		/// コールバックメソッドポインタ
		/// </summary>
		public UnityAction<bool> callback;
		/// <summary>
		/// モードプロパティ
		/// </summary>
		public Mode mode;
		/// <summary>
		///タイマー表時間(Modeがinfoのみ使用
		/// </summary>
		public float time;

        /// <summary>
		///固定フレームをつける
		/// </summary>
		public bool freez;

		public DialogQueueData()
		{
			title = string.Empty;
			text = string.Empty;
			callback = null;
			mode = Mode.YesNo;
			time = 0f;
            freez = false;
		}
        /// <summary>
        /// Arguments in order are title, text, callback, mode, display time and freez.
        /// </summary>
        public DialogQueueData(string l,string t,UnityAction<bool> c,Mode m,float o,bool k)
        {
			title = l ;
			text = t ;
			callback = c ;
			mode = m ;
			time = o ;
            freez = k;
        }
	}

	/// <summary>
	/// 現在のセット
	/// </summary>
	public DialogQueueData execQueue ;

	// ダイアログ処理中
	public static bool isDialog = false;

	/// <summary>
	/// The current dialog's callback is its only listener; ShowDialog rebinds it and OnClose clears
	/// it.
	/// </summary>
	public UnityEventDialog callback = new UnityEventDialog ();
	// API用キューテーブル
	Queue <DialogQueueData> DialogQueue = new Queue<DialogQueueData> ();

	/// <summary>
	/// ダイアログ機能セットの新規取得
	/// </summary>
	/// <param name="title">タイトルです</param>
	/// <param name="text">入力文字列です</param>
	/// <param name="callback">選択結果を伝えるためのコールバックです</param>
	/// <param name="mode">モードです</param>
	public static void QueueDialog(string title, string text, UnityAction<bool> callback, Mode mode = Mode.YesNo){
		// isDialog goes true as soon as anything is queued, before it is shown, and stays true
		// until OnClose finds the queue empty.
		isDialog = true;
		_instance.DialogQueue.Enqueue ( new DialogQueueData( title,text,callback,mode,0f,false ) );
		Debug.Log ( "QueueDialog({0}) title= {1} text= {2} callback= {3} mode= {4}".Params( _instance.DialogQueue.Count,title,text,callback,mode ) );
	}
	/// <summary>
	/// ダイアログ機能セットの新規取得
	/// </summary>
	/// <param name="title">タイトルです</param>
	/// <param name="text">入力文字列です</param>
	/// <param name="callback">選択結果を伝えるためのコールバックです</param>
	/// <param name="mode">モードです</param>
	/// <param name="freez">固定フレームをつけるか</param>
	public static void QueueDialog(string title, string text, UnityAction<bool> callback, Mode mode,bool freez){
		isDialog = true;
		_instance.DialogQueue.Enqueue ( new DialogQueueData( title,text,callback,mode,0f,freez ) );
		Debug.Log ( "QueueDialog({0}) title= {1} text= {2} callback= {3} mode= {4}".Params( _instance.DialogQueue.Count,title,text,callback,mode ) );
	}

	/// <summary>
	/// ダイアログ機能セットの新規取得
	/// </summary>
	/// <param name="title">タイトルです</param>
	/// <param name="text">入力文字列です</param>
	/// <param name="callback">選択結果を伝えるためのコールバックです</param>
	/// <param name="time">表示時間です</param>
	public static void QueueDialog(string title, string text, UnityAction<bool> callback, float time){
		// Timed overload that always uses Info mode; a time of 0 closes the dialog one frame after
		// the callback instead of waiting.
		isDialog = true;
		_instance.DialogQueue.Enqueue ( new DialogQueueData( title,text,callback,Mode.Info,time,false ) );
		Debug.Log ( "QueueDialog({0}) title= {1} text= {2} callback= {3} time= {4}".Params( _instance.DialogQueue.Count,title,text,callback,time ) );
	}

	/// <summary>
	/// ダイアログ機能セットの呼び出し
	/// </summary>
	private void ShowDialog(DialogQueueData eq)
	{

		// Both buttons are hidden first and only those the mode needs are shown again, so no
		// button carries over from the previous dialog.
		_Panel.SetActive (true);
		execQueue = eq;
		IsShow = true;

		//yes選択肢初期化
		_yesButton.gameObject.SetActive ( false );

		//no選択肢初期化
		_noButton.gameObject.SetActive ( false );

		//モードにあわせて表示

		switch ( execQueue.mode ) {
		case Mode.YesNo:
		case Mode.YesNoLock:
			_yesButton.MLabelTarget.text = "はい";
			_noButton.MLabelTarget.text = "いいえ";
			_yesButton.gameObject.SetActive ( true );
			_noButton.gameObject.SetActive ( true );
			ShowTextSetter ( execQueue.title , execQueue.text );
			break;
		case Mode.Check:
			// Check shows only the no button, relabelled, so its single choice goes through that
			// button's handler.
			_noButton.MLabelTarget.text = "確認";
			_noButton.gameObject.SetActive ( true );
			ShowTextSetter ( execQueue.title , execQueue.text );
			break;
		case Mode.Yes:
			_yesButton.MLabelTarget.text = "はい";
			_yesButton.gameObject.SetActive ( true );
			ShowTextSetter ( execQueue.title , execQueue.text );
			break;

		case Mode.Info:
			ShowTextSetter ( execQueue.title , execQueue.text );
			break;
        case Mode.Quit:
            _yesButton.gameObject.SetActive(true);
            _noButton.gameObject.SetActive(true);

                 // Quit mode replaces whatever callback was queued with its own: confirming sets
                 // Quiting and quits the application, declining clears Quiting. Title and text are
                 // fixed here and the queued strings are not used.
                 execQueue.callback = b =>
                {
                    if(b)
                    {
                        Quiting = true;
                        Application.Quit();
                    }
                    else
                    {
                        Quiting = false;
                    }
                };
                    
            _Title.text = "ゲームを終了しますか？";
            _Text.text = "保存されてないデータは破棄されます";
            break;

        }


		// Runs after the switch, so the listener bound is the final callback, including the one
		// Quit mode substitutes.
		callback.RemoveAllListeners ();
		if ( execQueue.callback != null ) {
			callback.AddListener ( execQueue.callback );
		}

		Debug.Log ( "showDialog( " + execQueue.text  + "," + execQueue.callback + "," + execQueue.mode + " )" );

        CoreModalControl.Instance.activeModal(this.gameObject);

	}

	public void Show()
	{
        CoreModalControl.Instance.activeModal(this.gameObject);
	}

	protected void ShowEnd(){
        // Only Info dialogs close themselves; every other mode waits for a button.
        if (execQueue.mode == Mode.Info)
        {
            StartCoroutine(infoCallback());
        }
    }

    IEnumerator infoCallback()
    {
        // Waits one frame, then reports true. WaitForSecondsRealtime keeps counting while
        // Time.timeScale is 0. Example: with time 2 it reports true, waits two real seconds, then
        // hides.
        yield return null;
        callback.Invoke(true);
        if (execQueue.time > 0)
        {
            yield return new WaitForSecondsRealtime(execQueue.time);
        }
        Hide(true);
        yield return null;
    }

	/// <summary>
	/// ダイアログ機能セットのクローズ
	/// </summary>
	public void Hide(bool b){

        // A confirmed YesNoLock dialog, or any dialog still queued, makes it call
        // SetUnLockInputCancel before restoring the modal; an Info dialog timing out with an empty
        // queue skips that call.
        if ((b && execQueue.mode == Mode.YesNoLock) || DialogQueue.Count > 0)
        {
            CoreModalControl.Instance.SetUnLockInputCancel();
        }

        CoreModalControl.Instance.restorModal(this.gameObject);
	}

	/// <summary>
	/// ジャンルによって文字情報をセット
	/// </summary>
	private void ShowTextSetter( string t,string v )
	{
		
		// Trailing semicolons are dropped and the rest become line breaks, so "A;B;" shows as A
		// and B on two lines.
		_Title.text = t.TrimEnd ( ';' ).Replace ( ';','\n' );
		_Text.text = v.TrimEnd ( ';' ).Replace ( ';','\n' );
	}

	/// <summary>
	/// オーケーボタンコールバック
	/// </summary>
	public void OnApply(ButtonEventData e)
	{
		callback.Invoke ( true );
		Debug.Log ( "execQueue.freez = " + execQueue.freez );

		// With freez set the dialog stays up and only input is locked after the callback fires;
		// QuitDialog queues its prompt with freez on.
		if ( execQueue.freez ) {
			OnlockInput ();
		} else {
			Hide ( false );
		}

	}
	/// <summary>
	/// キャンセルボタンコールバック
	/// </summary>
	public void OnCancel(ButtonEventData e)
	{
		// Cancel always hides the dialog, whatever freez is.
		callback.Invoke ( false );
		Hide ( false );
	}

	void Update()
	{
		if (DialogQueue.Count > 0) {
			// A dialog leaves the queue only when the modal controller is in standby and none is
			// showing. IsShow is raised before ShowDialog, so at most one dialog is dequeued per
			// pass.
			if (CoreModalControl.Instance.IsStandby) {
				if (!_Back.activeSelf)
					_Back.SetActive (true);

				if (!IsShow) {
					IsShow = true;
					DialogQueueData eq = DialogQueue.Dequeue ();
					ShowDialog (eq);
				}
			}
		} else {
			// The shared backdrop is hidden only when nothing is queued and nothing is showing.
			if (!IsShow)
				if (_Back.activeSelf)
					_Back.SetActive (false);
		}
	}

	public override IEnumerator OnOpen()
	{

		IsShow = true;
		_Panel.gameObject.SetActive(true);
        if (execQueue.mode == Mode.Info)
        {
            // When run as a Unity coroutine, yielding the enumerator runs infoCallback to
            // completion before SetLock is called.
            yield return infoCallback();
        }
        CoreModalControl.Instance.SetLock(true);
        yield break;
	}

	/// <summary>
	/// オリジナルビュー挙動に挙動を上書きする
	/// </summary>
	IEnumerator ShowMotionNone(){

		IsShow = true;

		( _Panel.GetComponent<RectTransform>() ).localScale = new Vector3 ( 1f, 1f, 1f );
		_Back.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
		GetComponent<CanvasGroup> ().alpha = 1f;

        yield return null;
        if (execQueue.mode == Mode.Info)
        {
            yield return infoCallback();
        }
        yield break;
	}

    public override IEnumerator OnClose()
    {
        IsShow = false;
        callback.RemoveAllListeners();
        // Drops the finished request and its listener; isDialog falls only once nothing more is
        // queued.
        execQueue = null;
        _Panel.SetActive(false);
        if (DialogQueue.Count == 0)
        {
            isDialog = false;
        }
        yield break;
    }

    public override void OnKeyUpdate()
    {
        
    }

    void OnApplicationQuit()
    {

        // Saves system data as the application quits, whichever path started the quit.
        CoreSystem.GameDatas.Instance.SaveSystemDatas();

        Application.Quit();
    }

	/// <summary>
	/// ダイアログ機能セット取得
	/// </summary>
	public static DialogControl Instance {
		get {
			return _instance;
		}
	}

    void Awake()
    {
        // Only the last instance to wake is kept, since each Awake overwrites the static
        // reference.
        _instance = this;

        _Back.SetActive ( false );
        _Panel.SetActive ( false );
        _Panel.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
        _Back.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
        IsShow = false;

        isDialog = false;
    }


	void Start(){
	}


	void OnDestroy()
	{
		_instance = null;
	}

	public bool CheckDialog()
    {
        // True while a dialog is queued or on screen.
        return DialogQueue.Count > 0 || IsShow;
    }

    public static void QuitDialog()
    {
        // Queues the quit prompt only when no dialog is showing and CoreModalControl exists with
        // isLockInput set; otherwise nothing happens. The lambda passed here is replaced by
        // ShowDialog's Quit-mode callback.
        if (!_instance.IsShow)
        {
             if(CoreModalControl.Instance != null && CoreModalControl.Instance.isLockInput)
             {
                QueueDialog(string.Empty, string.Empty, (b)=>
                {
                    if (b)
                    {
                        Application.Quit();
                    }
                }, Mode.Quit, true);
             }
        }

    }

    public void OnQuitDialogDone()
    {
        Quiting = true;
        Application.Quit();
    }
}

public class UnityEventDialog : UnityEvent<bool> { }
