/*
 * Drives the game through GameRun and checks save and load from the player's side: the save/load
 * screen, the quick slot, a second run in the same save folder, the encrypted save header, and the
 * data classes called directly. Story and Advance step the opening story to two known cuts. Each
 * test saves at one cut, moves on to the other, then loads and reads the message window from the
 * dump. It also checks the files in run.Save and the game's static state. Some tests call
 * GameDatas and BinaryLoad directly, and these write into the folder of the current run.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using CoreSystem;
using CoreSystem.AdvSystem;
using UnityEngine;
using Xunit;

// Save and load (J8, J9, J18): the save/load screen, the quick slot and the data kept across runs.
public class SaveLoadTests
{
    /// <summary>
    /// Path of the slot list in the save/load screen. Each slot is saveload_N, where N is the place
    /// on the page and 0 is the quick slot.
    /// </summary>
    const string List = "SaveloadScene/Panel/ListPanel/";
    /// <summary>
    /// Saving, loading and deleting open a confirm dialog, so each of them needs this click before
    /// the action happens.
    /// </summary>
    const string Yes = "click:CoreSystem/Dialog/Panel/Frame/yesButton";
    /// <summary>
    /// Dump prefix of the message window's text line.
    /// </summary>
    const string Win = "AdvMain/UiControl/CanvasWindow/windowImage/Text: ";

    // The story at its second cut ("Morning, Aoi.").
    static GameRun Story()
    {
        var run = new GameRun();
        // Waits for the title, starts the game and advances once.
        run.Do("frames:400", "click:Title/Menu/StartButton", "frames:200", "key:Return", "frames:150");
        return run;
    }

    // Past the choice, to "The park it is.".
    static string Advance(GameRun run) =>
        run.Do("key:Return", "frames:150", "click:AdvMain/SelectHandler/Panel/Select0", "frames:150", "dump");

    [Fact]
    public void SaveToSlotThenLoadResumesTheSavedCut()
    {
        var run = Story();
        // F5 opens Save mode. The name reads "Prologue " with a trailing space because the name
        // joins the node's save name with the cut's sub title, and this cut has no sub title.
        var d = run.Do("key:F5", "frames:100", "click:" + List + "saveload_3", "frames:30", Yes, "frames:100", "dump");
        Assert.True(File.Exists(Path.Combine(run.Save, "save3.dat")));
        Assert.Contains(List + "saveload_3/Name: \"Prologue \"", d);
        Assert.Matches(List + @"saveload_3/Time: ""\d{4}/\d\d/\d\d \d\d:\d\d:\d\d""", d);
        Assert.Contains(List + "saveload_3/PlayTime: \"プレイ時間 0:00:", d);
        Assert.Contains(List + "saveload_3/New: \"NEW\"", d);

        // Leaves the screen and moves past the choice, so the load has a different cut to go back
        // from.
        run.Do("click:SaveloadScene/Panel/InfoBack/Return", "frames:100");
        Assert.Contains(Win + "\"The park it is.\"", Advance(run));
        // F6 opens Load mode. Getting "Morning, Aoi." back proves the load restores the saved cut,
        // not the current one.
        d = run.Do("key:F6", "frames:100", "click:" + List + "saveload_3", "frames:30", Yes, "frames:300", "dump");
        Assert.Contains("scenes: AdvViews\n", d);
        Assert.Contains(Win + "\"Morning, Aoi.\"", d);
        Assert.True(GameDatas.isLoaded);
    }

    [Fact]
    public void QuickSaveThenQuickLoadReturnsToThatCut()
    {
        var run = Story();
        // F7 saves to the quick slot, number 0, which gives save0.dat.
        run.Do("key:F7", "frames:60", Yes, "frames:60");
        Assert.True(File.Exists(Path.Combine(run.Save, "save0.dat")));
        Assert.Contains(Win + "\"The park it is.\"", Advance(run));
        // F8 loads the quick slot and asks the same confirm question.
        Assert.Contains(Win + "\"Morning, Aoi.\"", run.Do("key:F8", "frames:60", Yes, "frames:300", "dump"));
    }

    // "Time to go home." (story02, after story03's call returns) jumps on to story01: the load
    // shows that cut of that file again, and the jump is taken only on the next advance.
    [Fact]
    public void LoadAfterACallShowsTheSavedCutBeforeItsJump()
    {
        var run = Story();
        // Select1 takes the other branch, the one that calls story03.
        run.Do("key:Return", "frames:150", "click:AdvMain/SelectHandler/Panel/Select1", "frames:150");
        run.Do("key:Return", "frames:150", "key:Return", "frames:150", "key:Return", "frames:150");
        // Quick-saves at "Time to go home." and then advances once, which takes the jump, so that
        // the load has to undo it.
        run.Do("key:F7", "frames:60", Yes, "frames:60", "key:Return", "frames:150");
        Assert.Contains(Win + "\"Time to go home.\"", run.Do("key:F8", "frames:60", Yes, "frames:300", "dump"));
        Assert.Contains(Win + "\"And so the day ended.\"", run.Do("key:Return", "frames:150", "dump"));
    }

    // The last page (101–110) takes saves too; the name joins the node's save name and the cut's sub title.
    [Fact]
    public void SaveOnTheLastPageKeepsSaveAndSubName()
    {
        var run = new GameRun();
        // <<- on the first page wraps to the last page. Slot 1 there is number 101, which gives
        // save101.dat.
        run.Do("frames:400", "click:Title/Menu/StartButton", "frames:200", "key:F5", "frames:100", "click:" + List + "Tab/<<-", "frames:10");
        var d = run.Do("click:" + List + "saveload_1", "frames:30", Yes, "frames:100", "dump");
        Assert.True(File.Exists(Path.Combine(run.Save, "save101.dat")));
        Assert.Contains(List + "saveload_1/Name: \"Prologue Morning\"", d);
    }

    // A second run in the same save folder: the saves are listed, the page and the read log are kept.
    [Fact]
    public void SavesSystemDataAndOptionsSurviveARestart()
    {
        var first = Story();
        // ->> moves from page index 0 to 1, so slot 2 is number 1*10+2 = 12 and the file is
        // save12.dat.
        first.Do("key:F5", "frames:100", "click:" + List + "Tab/->>", "frames:10", "click:" + List + "saveload_2", "frames:30", Yes, "frames:100");
        Assert.True(File.Exists(Path.Combine(first.Save, "save12.dat")));

        // Uses the same folder. GameRun resets the statics, so only what is on disk carries over.
        var run = new GameRun(save: first.Save);
        var d = run.Do("frames:400", "click:Title/Menu/LoadButton", "frames:60", "dump");
        // The read log of story01's first cut was kept from the first run.
        Assert.True(SystemDataSet.Save.advDataControl.GetReadLog("story01", 0));
        // The tab of the kept page, index 1, is the disabled one.
        Assert.Contains(List + "Tab/ButtonP1: [button disabled]", d);
        Assert.Contains(List + "saveload_2/Number: \"No.012\"", d);
        Assert.Contains(List + "saveload_2/Name: \"Prologue \"", d);
        d = run.Do("click:" + List + "saveload_2", "frames:30", Yes, "frames:300", "dump");
        Assert.Contains(Win + "\"Morning, Aoi.\"", d);
    }

    [Fact]
    public void DeleteEmptiesTheSlotAndPageTabsWrap()
    {
        var run = new GameRun();
        run.Do("frames:400");
        // Writes save5.dat and lists it directly, without using the screen.
        GameDatas.Instance.SaveUserDatas(5, null);
        GameDatas.Instance.saveloadUserCheckAdd(5);
        var d = run.Do("click:Title/Menu/LoadButton", "frames:60", "dump");
        // An empty slot can be chosen in Load mode; the click asks nothing.
        Assert.Contains(List + "saveload_6: [button]", d);
        Assert.DoesNotContain("Dialog", run.Do("click:" + List + "saveload_6", "frames:30", "dump"));

        // Deleting removes the file and turns the slot back to "NO DATA".
        d = run.Do("click:" + List + "saveload_5/Delete", "frames:30", Yes, "frames:60", "dump");
        Assert.False(File.Exists(Path.Combine(run.Save, "save5.dat")));
        Assert.Contains(List + "saveload_5/Name: \"NO DATA\"", d);

        // From page index 0, <<- wraps to index 10 (101–110). Slot 0 still shows QUICK there.
        d = run.Do("click:" + List + "Tab/<<-", "frames:10", "dump");
        Assert.Contains(List + "saveload_1/Number: \"No.101\"", d);
        Assert.Contains(List + "Tab/ButtonP10: [button disabled]", d);
        Assert.Contains(List + "saveload_0/Number: \"QUICK\"", d);
        d = run.Do("click:" + List + "Tab/->>", "frames:10", "dump");
        Assert.Contains(List + "saveload_1/Number: \"No.001\"", d);
    }

    [Fact]
    public void SaveNumbersFollowThePage()
    {
        var o = new OptionDataSet { currentUserPage = 2 };
        // Number = page*10 + slot: 2*10 + 3 = 23. Slot 0 stays 0 on any page.
        Assert.Equal(23, o.GetSaveNumber(3));
        Assert.Equal(0, o.GetSaveNumber(0));
        o.currentUserNo = 7;
        // GetSaveTarget gives 1 when currentUserNo is set and 0 when it is 0.
        Assert.Equal(1, o.GetSaveTarget(3));
        o.currentUserNo = 0;
        Assert.Equal(0, o.GetSaveTarget(3));
    }

    // Serial and eq code are encrypted with the product name and come back through the save file;
    // a save of another product or a broken file is not listed; play time carries on after a load.
    [Fact]
    public void HeaderRoundTripsAndForeignSavesAreSkipped()
    {
        var run = new GameRun();
        run.Do("frames:400");
        var h = new GameDataSaveSetHeader { productName = Application.productName, image = new byte[] { 1 }, attache = new UserSavedataAttach() };
        h.SetGameSeriale("SER-123");
        h.SetEqCode("EQ-9");
        // The stored serial bytes do not hold the plain text.
        Assert.DoesNotContain("SER-123", System.Text.Encoding.UTF8.GetString(h.gameSeriale));
        BinaryLoad.WriteToJsonSaveData(h, new GameDataSaveSet(), "save7.dat");
        var back = new GameDataSaveSetHeader(BinaryLoad.ReadToJsonSaveHead("save7.dat"));
        Assert.Equal("SER-123", back.GetGameSeriale());
        Assert.Equal("EQ-9", back.GetEqCode());
        // A different product name means a different key. Decrypting then either throws or yields
        // other text, and the test accepts both.
        back.productName = "Other";
        string other;
        try { other = back.GetGameSeriale(); } catch (CryptographicException) { other = null; }
        Assert.NotEqual("SER-123", other);

        GameDatas.Instance.saveloadUserCheckAdd(7);
        Assert.NotNull(GameDatas.Instance.savedataList[7]);
        h.productName = "Other";
        BinaryLoad.WriteToJsonSaveData(h, new GameDataSaveSet(), "save8.dat");
        File.WriteAllText(Path.Combine(run.Save, "save9.dat"), "{broken");
        // The rescan drops save8, whose product is foreign, and save9, which is not valid JSON.
        GameDatas.Instance.SaveloadUserCheckAll();
        Assert.Null(GameDatas.Instance.savedataList[8]);
        Assert.Null(GameDatas.Instance.savedataList[9]);
        // Slot 10 has no file, so loading it does not set isLoaded.
        GameDatas.Instance.loadProcess(10);
        Assert.False(GameDatas.isLoaded);

        // 26 hours in ticks is saved, then the counter is cleared, and the load must bring it
        // back. The check uses >= because play time may have grown since.
        GameDatas.gamePlayTimes = TimeSpan.FromHours(26).Ticks;
        GameDatas.Instance.SaveUserDatas(4, null);
        GameDatas.gamePlayTimes = 0;
        GameDatas.Instance.loadProcess(4);
        Assert.True(GameDatas.gamePlayTimes >= TimeSpan.FromHours(26).Ticks);
    }

    [Fact]
    public void AdvDataSaveLoadRoundTrips()
    {
        // A temp file outside the run's folder. It is deleted at the end of the test.
        var path = Path.Combine(Path.GetTempPath(), "adv-" + Guid.NewGuid().ToString("N"));
        var u = new AdvDataControlUser { filename = "story02", indexNum = 4 };
        // Pushes a return point that returnCall gives back after the round trip.
        u.stackCall("story01", 3, true);
        new AdvDataSaveLoad().SaveToBinaryFile(u, path);
        var back = (AdvDataControlUser)new AdvDataSaveLoad().LoadFromBinaryFile(path);
        Assert.Equal("story02", back.filename);
        Assert.Equal(4, back.indexNum);
        Assert.Equal("story01", back.returnCall().file);
        // A file that holds a type no save holds is refused.
        new AdvDataSaveLoad().SaveToBinaryFile(new System.Collections.ArrayList { 1 }, path);
        Assert.Throws<System.Runtime.Serialization.SerializationException>(() => new AdvDataSaveLoad().LoadFromBinaryFile(path));
        File.Delete(path);
    }
}
