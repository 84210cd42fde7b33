/*
 * Real-time wait that ends early through OnSkip, when the optional predicate returns false, or
 * when a static counter shared by all instances is reset to 0. Each construction increments the
 * counter and each finished wait decrements it, never below 0. A negative duration waits until one
 * of these early ends happens.
 */
using System;
using UnityEngine;

public class WaitForSecondsSkip : CustomYieldInstruction
{
    float _wait;

    Func<bool> _func;

    public WaitForSecondsSkip(float f)
    {

        SetWaitForSecondsSkip(f, null);
    }

    public WaitForSecondsSkip(float f, System.Func<bool> fc)
    {

        SetWaitForSecondsSkip(f, fc);
    }

    static int _waitForSecondsCounter = 0;

    public static void ResetWaitForSecondsCounter ()
    {
        _waitForSecondsCounter = 0;
    }

    public override bool keepWaiting
    {
        get
        {
            // Once ResetWaitForSecondsCounter sets 0, every pending wait ends at its next poll;
            // waits built afterwards raise the counter again and run normally.
            if (_waitForSecondsCounter == 0)
            {
                _wait = 0f;
            }

            if (_func != null && !_func())
            {
                _wait = 0f;
            }
            // A negative deadline keeps waiting indefinitely; a deadline of 0 ends the wait at
            // once.
            bool b = _wait < 0f || Time.realtimeSinceStartup < _wait;
            if (!b)
            {
                // Kept at 0 once reset, so every other pending wait still sees the reset.
                if (_waitForSecondsCounter > 0) _waitForSecondsCounter--;
                Debug.Log("WaitForSecondsCounter= " + _waitForSecondsCounter);
            }
            return b;
        }
    }

    private void SetWaitForSecondsSkip(float f, System.Func<bool> fc)
    {
        _func = fc;

        _waitForSecondsCounter++;
        if (f < 0f)
        {
            _wait = f;
        }
        else
        {
            _wait = Time.realtimeSinceStartup + f;
        }
    }

    public void OnSkip()
    {
        _wait = 0f;
    }

}
