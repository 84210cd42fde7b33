/*
 * Keeps a coroutine suspended while CoreMonoBehaviour.stakCounter stays above zero.
 */
using UnityEngine;

public class WaitForCoroutine : CustomYieldInstruction
{
    public WaitForCoroutine()
    {
    }

    public override bool keepWaiting
    {
        get
        {
            return CoreSystem.CoreMonoBehaviour.stakCounter > 0;
        }
    }

}
