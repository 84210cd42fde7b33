/*
 * Real-time wait that OnSkip ends early; a negative duration waits until skipped. The constructor
 * stores itself in the ref argument, so a caller gets a skip handle even when creating it inline
 * in a yield return.
 */
using UnityEngine;

public class WaitForSecondsSkipEvent : CustomYieldInstruction
{
    float _wait;

    public WaitForSecondsSkipEvent(float f, ref WaitForSecondsSkipEvent cm)
    {
        cm = this;
        if (f < 0f)
        {
            _wait = f;
        }
        else
        {
            _wait = Time.realtimeSinceStartup + f;
        }
    }

    public override bool keepWaiting
    {
        get
        {
            return _wait < 0f || Time.realtimeSinceStartup < _wait;
        }
    }

    public void OnSkip()
    {
        _wait = 0f;
    }

}
