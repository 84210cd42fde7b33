/*
 * Bench builds a fresh engine scene for component tests, with empty temporary folders, an event
 * system and a coroutine owner. Wait turns any yield instruction into a polled done flag.
 * WaitTests use it to find when each skip-able wait ends. Plain WaitForSecondsSkip waits end on
 * time, on their own OnSkip, when their predicate turns false, or when the shared counter is
 * reset. The Event and Func variants ignore that reset, and WaitForCoroutine holds while
 * CoreMonoBehaviour.stakCounter is above zero.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// A fresh stand-in engine for component tests: empty (or given) folders, an event system, a coroutine owner.
static class Bench
{
    public class Runner : MonoBehaviour { }

    public static string Temp()
    {
        // A GUID in the name gives each call its own folder, so tests never share files.
        var d = Path.Combine(Path.GetTempPath(), "cs-bench-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(d);
        return d;
    }

    // Loads a scene holding an event system, a coroutine owner and what build makes (built as a scene file is: no messages until loaded).
    public static Runner Fresh(string resources = null, string streamingAssets = null, Action build = null)
    {
        // This clears earlier host state. Resources and streaming assets default to new empty
        // folders, and the third folder is always a new one.
        Host.Reset();
        Host.SetFolders(resources ?? Temp(), streamingAssets ?? Temp(), Temp());
        Host.RegisterScene("Bench", () =>
        {
            new GameObject("EventSystem", typeof(EventSystem));
            new GameObject("Runner").AddComponent<Runner>();
            build?.Invoke();
        });
        Host.LoadFirstScene("Bench");
        // Wait finds the coroutine owner with FindObjectOfType, so a bench scene must hold exactly
        // one Runner.
        return UnityEngine.Object.FindObjectOfType<Runner>();
    }

    public static Sprite Sprite(string name)
    {
        var s = UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    // A coroutine that waits on the instruction, then marks itself done.
    public static Func<bool> Wait(object instruction)
    {
        // The flag is captured by both lambdas: the coroutine sets it and the returned function
        // reads it.
        bool done = false;
        UnityEngine.Object.FindObjectOfType<Runner>().StartCoroutine(Then(instruction, () => done = true));
        return () => done;
    }

    static IEnumerator Then(object instruction, Action done)
    {
        yield return instruction;
        done();
    }
}

public class WaitTests
{
    [Fact]
    public void SkipWaitEndsOnTimeAndAllPendingEndWhenTheSharedCounterIsReset()
    {
        Bench.Fresh();
        WaitForSecondsSkip.ResetWaitForSecondsCounter();
        var timed = Bench.Wait(new WaitForSecondsSkip(0.5f));
        // The half-second wait is still pending after 25 frames and has ended by 35.
        Host.Frames(25);
        Assert.False(timed());
        Host.Frames(10);
        Assert.True(timed());

        var longWait = Bench.Wait(new WaitForSecondsSkip(100f));
        // A negative time has no timeout; this wait ends only through a skip or a counter reset.
        var endless = Bench.Wait(new WaitForSecondsSkip(-1f));
        Host.Frames(30);
        Assert.False(longWait() || endless());
        // One reset ends every plain skip wait then pending, including the 100-second one and the
        // untimed one, within a frame.
        WaitForSecondsSkip.ResetWaitForSecondsCounter();
        Host.Frame();
        Assert.True(longWait() && endless());
    }

    [Fact]
    public void SkipWaitEndsWhenSkippedOrItsPredicateTurnsFalse()
    {
        Bench.Fresh();
        WaitForSecondsSkip.ResetWaitForSecondsCounter();
        bool hold = true;
        var skip = new WaitForSecondsSkip(-1f);
        var skipped = Bench.Wait(skip);
        // The predicate keeps the wait going while it returns true; when it turns false the wait
        // ends even with most of 100 seconds left.
        var held = Bench.Wait(new WaitForSecondsSkip(100f, () => hold));
        Host.Frames(10);
        Assert.False(skipped() || held());
        // OnSkip ends only the instance it is called on; the held wait keeps running.
        skip.OnSkip();
        Host.Frame();
        Assert.True(skipped());
        Assert.False(held());
        hold = false;
        Host.Frame();
        Assert.True(held());
    }

    [Fact]
    public void EventAndFuncWaitsIgnoreTheCounterReset()
    {
        Bench.Fresh();
        WaitForSecondsSkipEvent handle = null;
        // The constructor stores itself in the ref handle, so the caller gets the instance through
        // it.
        var ev = new WaitForSecondsSkipEvent(-1f, ref handle);
        Assert.Same(ev, handle);
        var evDone = Bench.Wait(ev);
        var timed = Bench.Wait(new WaitForSecondsSkipEvent(0.2f, ref handle));
        bool hold = true;
        var funcDone = Bench.Wait(new WaitForSecondsSkipFunc(-1f, () => hold));
        Host.Frames(15);
        Assert.True(timed());
        // Neither the event wait nor the function wait ends on the reset; they end through OnSkip
        // and a false predicate.
        WaitForSecondsSkip.ResetWaitForSecondsCounter();
        Host.Frames(5);
        Assert.False(evDone() || funcDone());
        ev.OnSkip();
        hold = false;
        Host.Frame();
        Assert.True(evDone() && funcDone());
    }

    [Fact]
    public void CoroutineWaitHoldsWhileTheStackCounterIsAboveZero()
    {
        Bench.Fresh();
        try
        {
            // stakCounter is static, so the finally block puts it back to 0; otherwise later
            // coroutine waits would hang.
            CoreSystem.CoreMonoBehaviour.stakCounter = 1;
            var done = Bench.Wait(new WaitForCoroutine());
            Host.Frames(10);
            Assert.False(done());
            CoreSystem.CoreMonoBehaviour.stakCounter = 0;
            Host.Frame();
            Assert.True(done());
        }
        finally { CoreSystem.CoreMonoBehaviour.stakCounter = 0; }
    }
}
