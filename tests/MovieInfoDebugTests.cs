using CoreSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MovieInfoDebugTests
{
    const string Panel = "CoreSystem/DebugWindow/DebugCanvasPanel/";

    // The debug window's jump field, as the player types an id and ends the edit.
    static void JumpTo(GameRun run, int id)
    {
        run.Do("key:F12", "frames:2");
        var field = GameObject.Find(Panel + "NodeJump").GetComponent<InputField>();
        field.text = id.ToString();
        field.onEndEdit.Invoke(field.text);
    }

    [Fact]
    public void MoviePlaysForItsLengthIsLoggedThenRoutesOn()
    {
        var run = new GameRun();
        run.Do("frames:400");
        JumpTo(run, 9);
        var shown = run.Do("key:F12", "frames:120", "dump");
        Assert.Contains("scenes: MoviePlay", shown);
        Assert.Contains("movie/opening", SystemDataSet.Save.advDataControl.sceneLog);
        var player = CoreSystem.SoundManager.SoundManager5.Instance.videoPlayer;
        Assert.True(player.isPlaying);
        Assert.Equal(3.0, player.clip.length);
        // The clip is 3 s long: still playing a little before its end, back at the title after it.
        Assert.Contains("scenes: MoviePlay", run.Do("frames:60", "dump"));
        Assert.Contains("scenes: TitleScene", run.Do("frames:200", "dump"));
    }

    [Fact]
    public void ClickEndsTheMovieEarly()
    {
        var run = new GameRun();
        run.Do("frames:400");
        JumpTo(run, 9);
        run.Do("key:F12", "frames:60", "click:MoviePlay/Screen", "frames:60");
        Assert.Contains("scenes: TitleScene", run.Do("dump"));
    }

    // J17: from the title the panel jumps by a typed route name, Next takes the node's next route, a button
    // named after a node id jumps to that node.
    [Fact]
    public void DebugWindowJumpsByNameNextAndId()
    {
        var run = new GameRun();
        Assert.Contains("scenes: ExtraCgScene", run.Do("frames:400", "key:F12", "frames:2", "type:" + Panel + "NodeJumpName=extra", "frames:200", "dump"));
        Assert.Contains("scenes: TitleScene", run.Do("click:" + Panel + "Next", "frames:300", "dump"));
        Assert.Contains("scenes: MoviePlay", run.Do("click:" + Panel + "9", "frames:120", "dump"));
    }

    [Fact]
    public void PopUpsShowOneAfterTheOtherAndLogNewestFirst()
    {
        var run = new GameRun();
        run.Do("frames:400");
        InformationCutinControl.QueueInfoNow("first", "got first", nameof(InformationTextView));
        InformationCutinControl.QueueInfoNow("second", "got second", nameof(InformationTextView));
        var one = run.Do("frames:30", "dump");
        Assert.Contains("Stage/InformationTextView/Text: \"first\"", one);
        Assert.DoesNotContain("\"second\"", one);
        var two = run.Do("frames:120", "dump");
        Assert.Contains("Stage/InformationTextView/Text: \"second\"", two);
        Assert.DoesNotContain("\"first\"", two);
        Assert.DoesNotContain("InformationTextView", run.Do("frames:150", "dump"));
        Assert.Equal(new[] { "got second", "got first" }, BaseDataSet<UserControlDataSet>.Save.activeLogControl.ActiveLog);
        // The title takes input again.
        Assert.Contains("scenes: ExtraCgScene", run.Do("click:Title/Menu/ExtraButton", "frames:200", "dump"));
    }

    [Fact]
    public void ActiveLogKeepsTheNewestMaxLine()
    {
        var log = new ActiveLogControl(2);
        foreach (var s in new[] { "a", "b", "c" }) log.AddActiveLog(s);
        Assert.Equal(new[] { "c", "b" }, log.ActiveLog);
    }

    [Fact]
    public void SideLogLinesSlideInAndTimeOut()
    {
        var run = new GameRun();
        run.Do("frames:400");
        var log = Object.FindObjectOfType<InformationLogControl>();
        log.QueueDialog("hello");
        log.QueueDialog("world");
        var shown = run.Do("frames:30", "dump");
        Assert.Contains("InformationLog/LogLines/log0/Text: \"hello\"", shown);
        Assert.Contains("InformationLog/LogLines/log1/Text: \"world\"", shown);
        // TimeOut is 5 s; both lines are gone after it.
        Assert.Contains("\"hello\"", run.Do("frames:240", "dump"));
        Assert.DoesNotContain("InformationLog/LogLines/log", run.Do("frames:120", "dump"));
    }

    // Clearing while the oldest line scrolls off stops that motion, so a line added after it stays and times out;
    // clearing one log while a line of another slides in keeps the timeouts going.
    [Fact]
    public void ClearingTheSideLogStopsItsMotionAndLeavesOtherLogsRunning()
    {
        var run = new GameRun();
        run.Do("frames:400");
        var log = Object.FindObjectOfType<InformationLogControl>();
        log.QueueDialog("old");
        run.Do("frames:335");
        log.ClearLog();
        log.QueueDialog("new");
        Assert.Contains("InformationLog/LogLines/log0/Text: \"new\"", run.Do("frames:30", "dump"));
        Assert.DoesNotContain("\"new\"", run.Do("frames:400", "dump"));

        Object.Instantiate(log.gameObject).GetComponent<InformationLogControl>().QueueDialog("other");
        run.Do("frames:2");
        log.ClearLog();
        log.QueueDialog("again");
        Assert.Contains("\"again\"", run.Do("frames:30", "dump"));
        Assert.DoesNotContain("\"again\"", run.Do("frames:400", "dump"));
    }

    [Fact]
    public void DebugWindowTogglesShowsNodeSetsSwitchAndFlagViewerMarks()
    {
        var run = new GameRun();
        run.Do("frames:400");
        BaseDataSet<UserControlDataSet>.Save.Flg["found"] = 1;
        var shown = run.Do("key:F12", "frames:2", "dump");
        Assert.Contains(Panel + "NodeID: \"title\"", shown);
        Assert.Contains("found=1", shown);
        GameObject.Find(Panel + "FlagViewer/FindInput").GetComponent<InputField>().text = "found";
        Assert.Contains("<color=red>found=1", run.Do("dump"));

        run.Do("click:" + Panel + "Posision/Toggle0");
        Assert.True(GameDatas.debugSwitch[0]);
        Assert.DoesNotContain("DebugCanvasPanel", run.Do("key:F12", "frames:2", "dump"));
    }
}
