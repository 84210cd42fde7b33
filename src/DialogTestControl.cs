/*
 * Test screen that opens itself as a modal on Start. Its buttons queue a YesNo dialog, a Check
 * dialog or the quit prompt, and the two dialogs log their results.
 */
using UnityEngine;
using UnityEngine.UI;   //UGUI
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

using CoreSystem;
using CoreSystem.Expander;
using CoreSystem.SoundControl;


/// <summary>
///  ダイアログテスト画面制御スクリプト
/// </summary>
public class DialogTestControl : ControlBase,IModalStartDelay{
	
	void Awake(){
	}

	// Use this for initialization
	void Start () {

		CoreModalControl.Instance.activeModal( this.gameObject );
	}

	// Update is called once per frame
	void Update () {

	}

	public override void OnKeyUpdate()
	{
	}

    public override IEnumerator OnOpen()
    {
        // IsShow tells the first open, which uses OnUnlockInputFirst, from later opens, which use
        // OnUnlockInput; OnClose clears it and locks input again.
        if (IsShow)
        {
            OnUnlockInput();
        }
        else
        {
            IsShow = true;
            OnUnlockInputFirst();
        }
        yield break;
    }

    public override IEnumerator OnClose()
    {
        IsShow = false;
        OnlockInput();
        yield break;
    }

	public void Test1(ButtonEventData e){
		DialogControl.QueueDialog ( "Mode.YesNo","test",(bool b) => {Debug.Log("Mode.YesNo".Field(b));},DialogControl.Mode.YesNo );
	}
	public void Test2(ButtonEventData e){
		DialogControl.QueueDialog ( "Mode.Check","test",(bool b) => {Debug.Log("Mode.Check".Field(b));},DialogControl.Mode.Check );
	}
	public void Test3(ButtonEventData e){
		DialogControl.QuitDialog ();
	}
}
