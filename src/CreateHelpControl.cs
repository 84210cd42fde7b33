/*
 * Modal screen that registers itself with the modal controller on Start and locks or unlocks input
 * as it opens and closes. Its two button handlers both pass an empty string to
 * HelpControl.SetData.
 */
using System.Collections;
using CoreSystem;
using CoreSystem.Expander;
using UnityEngine;

public class CreateHelpControl : ControlBase, IModalStartDelay
{
    private void Awake()
    {
    } 

    private void Start()
    {
        CoreModalControl.Instance.activeModal(this.gameObject);
    }

    private void Update()
    {
    }

    public override void OnKeyUpdate()
    {

    }

    public override System.Collections.IEnumerator OnOpen()
    {
        // The first open marks the screen shown and uses the first-time unlock. An open while it
        // is already shown only unlocks input again.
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

    public override System.Collections.IEnumerator OnClose()
    {
        IsShow = false;
        OnlockInput();
        yield break;
    }

    public void Test1(ButtonEventData e)
    {
        // SetData splits on commas, so an empty string gives a list with one empty entry.
        HelpControl.SetData(string.Empty);
    }

    public void Test2(ButtonEventData e)
    {
        HelpControl.SetData(string.Empty);
    }
}
