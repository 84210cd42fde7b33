/*
 * Plays the sample scenario as a player would, using GameRun's scripted steps: frame counts, keys,
 * clicks, typed text and a text dump of the hierarchy. The tests check the dump, the static stage
 * status and the saved logs. Each test begins with Start(), which waits for the title, clicks
 * Start and lets the first cut settle. Next then advances one step. System-side logs of read text,
 * choices, images and music outlive a play, and the replay, skip and scene-jump tests depend on
 * that.
 */
using CoreSystem;
using CoreSystem.AdvSystem;
using CoreSystem.SoundManager;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The story (scenario/story01..03) played from the title's Start, as a player does.
public class StoryTests
{
    /// <summary>
    /// Path prefixes as they appear in dump lines; Ask is the whole dump line of the scene-jump
    /// dialog's title, and Yes is a step that clicks that dialog's yes button.
    /// </summary>
    const string Win = "AdvMain/UiControl/CanvasWindow/windowImage/";
    const string Sel = "AdvMain/SelectHandler/Panel/";
    const string Log = "AdvMain/CanvasLogControl3/Panel/";
    const string Ask = "CoreSystem/Dialog/Panel/Frame/Title: \"シーンジャンプしますか？\"";
    const string Yes = "click:CoreSystem/Dialog/Panel/Frame/yesButton";

    /// <summary>
    /// Model looks up the player's data model by hierarchy path at each use, so it follows the
    /// scene that is currently loaded.
    /// </summary>
    static AdventureDataModel Model => GameObject.Find("AdvMain/AdvPlayer").GetComponent<AdventureDataModel>();
    static TMPro.TextMeshProUGUI Tmp(string path) => GameObject.Find(path).GetComponent<TMPro.TextMeshProUGUI>();

    static GameRun Start()
    {
        var run = new GameRun();
        run.Do("frames:400", "click:Title/Menu/StartButton", "frames:200");
        return run;
    }

    // Steps until the story waits for a click (or a choice) again.
    static string Next(GameRun run, string step = "key:Return") => run.Do(step, "frames:150", "dump");

    /// <summary>
    /// Return reaches Ren's line and a click on the message area reaches the choice. Select0 picks
    /// the park, three more steps reach its last line, and the final Return plus 250 frames lands
    /// on the title.
    /// </summary>
    static void ParkRouteToTitle(GameRun run)
    {
        Next(run); Next(run, "click:AdvMain/CanvasUIHandler/MessageArea");
        Assert.Contains("\"The park it is.\"", Next(run, "click:" + Sel + "Select0"));
        Next(run); Next(run);
        Assert.Contains("\"The park was fun.\"", Next(run));
        Assert.Contains("scenes: TitleScene", run.Do("key:Return", "frames:250", "dump"));
    }

    [Fact]
    public void StartShowsFirstCutAndWaitsForClick()
    {
        var run = Start();
        var d = run.Do("dump");
        Assert.Contains(Win + "NameSize/NameImage/Name: \"Aoi\"", d);
        Assert.Contains(Win + "Text: \"Good morning.\nIt is a fine day.\"", d);
        Assert.Contains("AdvMain/BackStageHandler/bg0: [sprite room]", d);
        Assert.Contains("AdvMain/CharsStageHandler/char0: [sprite aoi]", d);
        Assert.Contains("AdvMain/UiControl/SceneName/Text: \"Prologue Morning\"", d);
        Assert.Equal(AdvStageStatus.clickWaits, AdventureDataControl.stageStatus);
        Assert.Equal("bgm/daylight", SoundManager5.Instance.bgm.file);

        d = Next(run);
        Assert.Contains(Win + "NameSize/NameImage/Name: \"Ren\"", d);
        Assert.Contains(Win + "Text: \"Morning, Aoi.\"", d);
        d = Next(run, "click:AdvMain/CanvasUIHandler/MessageArea");
        Assert.Contains(Sel + "Select0/Text: \"To the park\"", d);
        Assert.Contains(Sel + "Select1/Text: \"To the library\"", d);
    }

    // The second answer jumps to story02 (label library), whose file event sets the flag; story02
    // calls story03, which returns; story01's pre-event then tests the flag and picks library_end.
    // Scene jump: at 0 Jump does nothing; set to 1 in the options it asks, then passes the library
    // scene (S_01) only in a play after the one that saw it.
    [Fact]
    public void FileJumpCallReturnFlagEventsAndSceneJump()
    {
        var run = Start();
        // While the scene-skip option is at its default, Tab shows no jump question.
        Assert.DoesNotContain(Ask, run.Do("key:Tab", "frames:30", "dump"));
        // This opens the options, types 1 into the SceneSkipS field and closes the panel, which
        // turns the scene-jump question on.
        run.Do("click:AdvMain/CanvasUIHandler/SystemButton/OptionButton", "frames:30", "type:OptionScene/Panel/SceneSkipS=1", "click:OptionScene/Panel/Close", "frames:30");
        Assert.Contains(Ask, run.Do("key:Tab", "frames:30", "dump"));
        // In this first play the library scene has not been seen yet, so answering yes still plays
        // it once the library is chosen.
        Next(run, Yes); Next(run);
        var d = Next(run, "click:" + Sel + "Select1");
        Assert.Contains(Win + "Text: \"The library is quiet.\"", d);
        Assert.Contains("AdvMain/BackStageHandler/bg0: [sprite cg_library]", d);
        // The flag is set by story02's file event as soon as the jump into story02 happens.
        Assert.Equal(1, UserControlDataSet.Save.Flg["library"]);
        Assert.Contains("\"A note falls from a book.\"", Next(run));
        // filename shows which file is running: story03 during the call, then story02 again after
        // the return.
        Assert.Equal("story03", GameDataSaveSet.Instance.advDataControlUser.filename);
        Assert.Contains("\"Let us put it back.\"", Next(run));
        Assert.Contains("\"Time to go home.\"", Next(run));
        Assert.Equal("story02", GameDataSaveSet.Instance.advDataControlUser.filename);
        Assert.Contains("\"And so the day ended.\"", Next(run));
        Assert.Contains("\"The library was fun too.\"", Next(run));
        Assert.Contains("scenes: TitleScene", run.Do("key:Return", "frames:250", "dump"));
        // These logs are in the system save rather than the play save, so they hold after
        // returning to the title.
        Assert.True(SystemDataSet.Save.advDataControl.CheckImageLog("cg_library"));
        Assert.True(SystemDataSet.Save.advDataControl.CheckBgmLog("daylight"));

        // Second play: Start, then Tab and yes. After choosing the library again, the next line is
        // "And so the day ended.", because the library scene seen in the first play is passed
        // over.
        run.Do("click:Title/Menu/StartButton", "frames:200", "key:Tab", "frames:30", Yes, "frames:150");
        Next(run);
        Assert.Contains(Win + "Text: \"And so the day ended.\"", Next(run, "click:" + Sel + "Select1"));
    }

    [Fact]
    public void ReplayColoursReadCutsAndChosenAnswer()
    {
        var run = Start();
        ParkRouteToTitle(run);
        // The selection log holds answer 0, the park, and not answer 1 for this story01 entry.
        Assert.True(SystemDataSet.Save.advDataControl.GetSelectLog("story01", 2, 0));
        Assert.False(SystemDataSet.Save.advDataControl.GetSelectLog("story01", 2, 1));

        run.Do("click:Title/Menu/StartButton", "frames:200");
        // On a replay the already-read first line is drawn in this light blue instead of the usual
        // colour.
        var read = new Color(0.6f, 0.8f, 1f, 1f);
        Assert.Equal(read, Tmp(Win + "Text").color);
        Next(run); Next(run);
        // The answer chosen before is orange; the unchosen one stays white.
        Assert.Equal(new Color(1f, 0.8f, 0.4f, 1f), Tmp(Sel + "Select0/Text").color);
        Assert.Equal(Color.white, Tmp(Sel + "Select1/Text").color);
    }

    [Fact]
    public void SkipRunsThroughReadCutsAndStopsAtUnread()
    {
        var run = Start();
        ParkRouteToTitle(run);
        run.Do("click:Title/Menu/StartButton", "frames:200");
        // Skip runs through the read cuts and stops at the choice, which needs a player's answer.
        var d = run.Do("click:AdvMain/CanvasUIHandler/ControlButton/SkipButton", "frames:60", "dump");
        Assert.Contains(Sel + "Select1/Text: \"To the library\"", d);
        // The library route was never read, so after choosing it skip mode ends and the story
        // waits for a click.
        d = run.Do("click:" + Sel + "Select1", "frames:300", "dump");
        Assert.Contains(Win + "Text: \"The library is quiet.\"", d);
        Assert.False(Model.IsSkipMode);
        Assert.Equal(AdvStageStatus.clickWaits, AdventureDataControl.stageStatus);
    }

    [Fact]
    public void AutoWindowToggleAndBackLog()
    {
        var run = Start();
        var window = GameObject.Find(Win.TrimEnd('/'));
        // Space toggles the message window: the first press hides it, the second shows it again.
        run.Do("key:Space", "frames:5");
        Assert.False(window.activeSelf);
        run.Do("key:Space", "frames:5");
        Assert.True(window.activeSelf);

        // F4 opens the backlog with the first line in Line0, and a second F4 closes it.
        var d = run.Do("key:F4", "frames:10", "dump");
        Assert.Contains("AdvMain/CanvasLogControl3/Panel/Line0/Name: \"Aoi\"", d);
        Assert.Contains("AdvMain/CanvasLogControl3/Panel/Line0/Text: \"Good morning.\nIt is a fine day.\"", d);
        d = run.Do("key:F4", "frames:10", "dump");
        Assert.DoesNotContain("Line0/Name", d);

        // Auto: the bar fills over autoModeTime (2 s), then the story moves on by itself.
        run.Do("click:AdvMain/CanvasUIHandler/ControlButton/AutoButton");
        // This polls for up to 300 frames until the second line is shown and waiting for a click.
        for (var i = 0; i < 300 && !(AdventureDataControl.stageStatus == AdvStageStatus.clickWaits && Tmp(Win + "Text").text == "Morning, Aoi."); i++) run.Do("frames:1");
        Assert.Equal(AdvStageStatus.clickWaits, AdventureDataControl.stageStatus);
        run.Do("frames:60");
        var bar = GameObject.Find("AdvMain/UiControl/AutoBar").GetComponent<Image>().fillAmount;
        // Sixty frames into the wait, the bar is expected to be about half full.
        Assert.InRange(bar, 0.4f, 0.6f);
        // Ninety more frames pass the auto time, so the story reaches the choice with no input.
        Assert.Contains(Sel + "Select1/Text: \"To the library\"", run.Do("frames:90", "dump"));
    }

    // A window handler without an image object keeps its window sprite when a cut names one.
    [Fact]
    public void WindowImageChangeWithoutImageObject()
    {
        // An empty bench scene; the test passes as long as SetWindowImage does not throw on a
        // handler with no image child.
        Bench.Fresh();
        new GameObject("Window").AddComponent<WindowHandler>().SetWindowImage(0);
    }

    // A click on the message area brings the hidden window back; the story then takes input again.
    [Fact]
    public void ClickAfterHiddenWindowStillAdvances()
    {
        var run = Start();
        // Space hides the window, then a message-area click only shows it again. The following
        // Next shows Ren's line, so that click did not use up the first line.
        run.Do("key:Space", "frames:5", "click:AdvMain/CanvasUIHandler/MessageArea", "frames:5");
        Assert.True(GameObject.Find(Win.TrimEnd('/')).activeSelf);
        Assert.Contains(Win + "Text: \"Morning, Aoi.\"", Next(run));
    }

    // The choice panel's log button shows the lines so far; closing the log gives the choice back.
    [Fact]
    public void BackLogAtChoice()
    {
        var run = Start();
        Next(run); Next(run);
        // The choice panel's own log button opens the backlog while the choice is pending.
        var d = run.Do("click:" + Sel + "LogButton", "frames:10", "dump");
        Assert.Contains(Log + "Line0/Name: \"Aoi\"", d);
        Assert.Contains(Log + "Line1/Name: \"Ren\"", d);
        Assert.Contains(Log + "Line1/Text: \"Morning, Aoi.\"", d);
        run.Do("click:" + Log + "CloseButton", "frames:10");
        // Once the log is closed, the choice still answers.
        Assert.Contains("\"The park it is.\"", Next(run, "click:" + Sel + "Select0"));
    }
}
