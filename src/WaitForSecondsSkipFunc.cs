/*
 * Real-time wait that OnSkip ends early, or that the predicate ends by returning false; a negative
 * duration waits until one of these happens. Unlike WaitForSecondsSkip, it uses no shared counter.
 */
using System;
using UnityEngine;

public class WaitForSecondsSkipFunc : CustomYieldInstruction
{
    float _wait;

    Func<bool> _func;

    public WaitForSecondsSkipFunc(float f, System.Func<bool> fc)
    {
        SetWaitForSecondsSkip(f, fc);
    }

    public override bool keepWaiting
    {
        get
        {
            // The predicate is checked on every poll; a single false result sets the deadline to 0
            // for good.
            if (_func != null && !_func())
            {
                _wait = 0f;
            }

            return _wait < 0f || Time.realtimeSinceStartup < _wait;
        }
    }

    private void SetWaitForSecondsSkip(float f, System.Func<bool> fc)
    {
        _func = fc;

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
