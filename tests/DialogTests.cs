/*
 * Plays a dialog test scene and the title through GameRun step strings ("frames:n", "click:path",
 * "key:", "dump") and checks the dump text. The tests cover queued dialogs opening one at a time
 * in each mode, their callbacks getting the button pressed, and input going back to the screen
 * underneath when they close. Other tests show a pop-up waiting for a timed dialog, and the quit
 * dialog opened with Escape or the Quit button.
 */
using System.Collections.Generic;
using CoreSystem.RootManager;
using CoreSystem;
using Xunit;

public class DialogTests
{
    /// <summary>
    /// Scene paths of the two answer buttons, used as click steps.
    /// </summary>
    const string Yes = "click:CoreSystem/Dialog/Panel/Frame/yesButton", No = "click:CoreSystem/Dialog/Panel/Frame/noButton";

    [Fact]
    public void QueuedDialogsShowInTurnAndAnswerTheirCallbacks()
    {
        var run = new GameRun("DialogTestScene");
        run.Do("frames:1");
        Assert.False(CoreModalControl.Instance.IsActive("Dialog"));
        // No dialog is up after one frame, and the scene gets 120 frames in all to settle before
        // anything is queued.
        run.Do("frames:119");
        var answers = new List<string>();
        DialogControl.QueueDialog("first", "a", b => answers.Add("first=" + b));
        // The four modes queued are default, Check, Yes and YesNoLock, and the callback strings
        // show which button answered each one.
        DialogControl.QueueDialog("second", "b", b => answers.Add("second=" + b), DialogControl.Mode.Check);
        DialogControl.QueueDialog("third", "c", b => answers.Add("third=" + b), DialogControl.Mode.Yes);
        DialogControl.QueueDialog("fourth", "d", b => answers.Add("fourth=" + b), DialogControl.Mode.YesNoLock);
        Assert.Contains("Title: \"first\"", run.Do("frames:30", "dump"));
        // Each answer closes the current dialog, and the next one in the queue is up after 60
        // frames: Yes answers "first" with True.
        Assert.Contains("Title: \"second\"", run.Do(Yes, "frames:60", "dump"));
        var third = run.Do(No, "frames:60", "dump");
        Assert.Contains("Title: \"third\"", third);
        // "third" uses Mode.Yes, so its dump has no noButton at all.
        Assert.DoesNotContain("noButton", third);
        Assert.Contains("noButton/Text: \"いいえ\"", run.Do(Yes, "frames:60", "dump"));
        // The final No answers the YesNoLock dialog with False, which leaves the queue empty.
        run.Do(No, "frames:60");
        Assert.Equal(new[] { "first=True", "second=False", "third=True", "fourth=False" }, answers);

        // The test screen below has its input back: its button opens the next dialog.
        Assert.Contains("Title: \"Mode.Check\"", run.Do("click:DialogTest/Test2", "frames:30", "dump"));
    }

    // A pop-up asked for while a timed info dialog is opening waits for it; then the screen below has its input.
    [Fact]
    public void AnOpenWaitsForTheStepThatIsRunning()
    {
        var run = new GameRun("DialogTestScene");
        run.Do("frames:120");
        // The float overload queues a timed info dialog, which this test's comment says has no
        // callback.
        DialogControl.QueueDialog("info", "a", null, 1f);
        run.Do("frames:10");
        InformationCutinControl.QueueInfoNow("pop", "got pop", nameof(InformationTextView));
        // Ten frames later the pop-up still has no view, because the dialog that is opening holds
        // the modal slot, as the name check on avtiveGameObject below confirms.
        Assert.DoesNotContain("InformationTextView", run.Do("frames:10", "dump"));
        Assert.Equal("Dialog", CoreModalControl.Instance.avtiveGameObject.name);
        // 300 frames let both the info dialog and the pop-up run their course before the screen
        // underneath is tested.
        run.Do("frames:300");
        Assert.Contains("Title: \"Mode.Check\"", run.Do("click:DialogTest/Test2", "frames:30", "dump"));
    }

    [Fact]
    public void EscapeAsksToQuitAndNoGivesTheTitleItsInputBack()
    {
        var run = new GameRun();
        run.Do("frames:400");
        // Clicking the No button before any dialog exists shows that no dialog panel is hidden on
        // screen waiting.
        Assert.DoesNotContain("Dialog/Panel", run.Do("click:CoreSystem/Dialog/Panel/Frame/noButton", "dump"));
        Assert.Contains("Title: \"ゲームを終了しますか？\"", run.Do("key:Escape", "frames:30", "dump"));
        Assert.DoesNotContain("Dialog/Panel/Frame/Title", run.Do(No, "frames:60", "dump"));
        run.Do("click:Title/Menu/StartButton", "frames:120");
        // The start button works again after No, and the story node reached proves that the title
        // got its input back.
        Assert.Equal("story", GameDataSaveSet.Instance.rootManagerSaveSet.currentNode.guid);
    }

    [Fact]
    public void QuitDialogYesEndsTheProgram()
    {
        var run = new GameRun();
        run.Do("frames:400", "click:Title/Menu/QuitButton", "frames:30", Yes, "frames:60");
        // Quit is recorded on Host instead of ending the test process.
        Assert.True(UnityEngine.Host.QuitRequested);
    }
}
