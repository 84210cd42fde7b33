using System.IO;
using System.Linq;
using CoreSystem;
using UnityEngine;
using Xunit;

public class ExtrasTests
{
    static GameRun Boot()
    {
        var run = new GameRun();
        run.Do("frames:400");
        return run;
    }

    static T Get<T>(string path) where T : Component => GameObject.Find(path).GetComponent<T>();

    // J12: title → Extra shows the CG page; a CG the story showed unlocks its slot with its count; the viewer
    // shows its unlocked image and closes on the next click; tabs switch (current one disabled); return goes home.
    [Fact]
    public void GalleryFromTitleUnlocksSeenCgAndViews()
    {
        var run = Boot();
        SystemDataSet.Save.advDataControl.SetImageLog("cg/cg_library");
        var page = run.Do("click:Title/Menu/ExtraButton", "frames:120", "dump");
        Assert.Contains("scenes: ExtraCgScene", page);
        Assert.Contains("Extra/Select/item0/Image: [sprite open_s]", page);
        Assert.Contains("Extra/Select/item1/Image: [sprite cg_library_s]", page);
        Assert.Contains("Extra/Select/item1/Count: \"1/2\"", page);
        Assert.DoesNotContain("Extra/Select/item2/", page);
        Assert.Contains("Extra/par: \"25%\"", page);
        Assert.Contains("Extra/Tabs/button0: [button disabled]", page);

        var view = run.Do("click:Extra/Select/item1", "frames:30", "dump");
        Assert.Contains("ViewCanvas/Panel/viewImage: [sprite cg_library]", view);
        Assert.DoesNotContain("ViewCanvas/Panel", run.Do("click:ViewCanvas/Panel/viewImage", "frames:30", "dump"));

        var all = run.Do("click:Extra/Tabs/button1", "frames:120", "dump");
        Assert.Contains("scenes: ExtraAllScene", all);
        Assert.Contains("Extra/Tabs/button1: [button disabled]", all);
        Assert.Contains("scenes: TitleScene", run.Do("click:Extra/Tabs/ReturnButton", "frames:200", "dump"));
        Assert.False(CoreSystem.AdvSystem.AdventureDataControl.RecollectionMode);
    }

    // Unlock rules: before any play only "open" is unlocked (its image views); debug switch 0 unlocks every
    // entry with its full count, and the viewer steps through every image; right click closes it.
    [Fact]
    public void OpenAndDebugSwitchUnlock()
    {
        var run = Boot();
        var page = run.Do("click:Title/Menu/ExtraButton", "frames:120", "dump");
        Assert.DoesNotContain("Extra/Select/item1/", page);
        Assert.DoesNotContain("Extra/Select/item0/Count", page);
        Assert.Contains("Extra/par: \"0%\"", page);
        Assert.Contains("ViewCanvas/Panel/viewImage: [sprite open]", run.Do("click:Extra/Select/item0", "frames:30", "dump"));
        Assert.DoesNotContain("ViewCanvas/Panel", run.Do("key:Mouse1", "frames:30", "dump"));
        Assert.Contains("Extra/Select/item1: [button]", run.Do("click:Extra/Select/item1", "frames:30", "dump"));
        Assert.Null(GameObject.Find("ViewCanvas/Panel"));

        GameDatas.debugSwitch[0] = true;
        page = run.Do("click:Extra/Tabs/button1", "frames:120", "click:Extra/Tabs/button0", "frames:120", "dump");
        Assert.Contains("Extra/Select/item2/Image: [sprite cg_sunset_s]", page);
        Assert.Contains("Extra/Select/item1/Count: \"2/2\"", page);
        Assert.Contains("[sprite cg_library]", run.Do("click:Extra/Select/item1", "frames:30", "dump"));
        Assert.Contains("ViewCanvas/Panel/viewImage: [sprite cg_note]", run.Do("click:ViewCanvas/Panel/viewImage", "frames:30", "dump"));
        Assert.DoesNotContain("ViewCanvas/Panel", run.Do("click:ViewCanvas/Panel/viewImage", "frames:30", "dump"));
    }

    // 36 slots a page: 37 entries make 2 page buttons; the percentage is truncated; a page button reloads that
    // page and is disabled while it is the current one.
    [Fact]
    public void PageCountAndPercentage()
    {
        var run = Boot();
        run.Do("click:Title/Menu/ExtraButton", "frames:120");
        var pages = Get<ExtraPageHandler>("Extra");
        int asked = -1;
        pages.SetInitPages(37, 7f, 9f, n => asked = n);
        Assert.Equal(2, pages.maxPage);
        var shown = run.Do("dump");
        Assert.Contains("Extra/Pages/Button1: [button]", shown);
        Assert.DoesNotContain("Extra/Pages/Button2", shown);
        Assert.Contains("Extra/par: \"77%\"", shown);
        Assert.Contains("Extra/Pages/Button1: [button disabled]", run.Do("click:Extra/Pages/Button1", "dump"));
        Assert.Equal(1, asked);
    }

    // With 40 entries (2 CG pages) each tab keeps its own page, the All tab shows its page 1, and leaving for
    // the title starts the gallery again at page 1.
    [Fact]
    public void EachTabKeepsItsPageUntilTheTitle()
    {
        var run = new GameRun();
        string from = Path.Combine(Application.dataPath, "Resources"), res = Path.Combine(run.Save, "Resources");
        Directory.CreateDirectory(Path.Combine(res, "dataset"));
        foreach (var f in Directory.GetFiles(from, "*", SearchOption.AllDirectories)) File.Copy(f, Path.Combine(res, Path.GetRelativePath(from, f)));
        const string open = "{\"ident\":\"open\",\"thum\":\"extraimage/open_s\",\"dataCount\":1,\"data\":[\"extraimage@open\"]}";
        File.WriteAllText(Path.Combine(res, "dataset", "LDExtraDataSet0.json"), "[" + string.Join(",", Enumerable.Repeat(open, 40)) + "]");
        Host.SetFolders(res, Application.streamingAssetsPath, run.Save);

        run.Do("frames:400", "click:Title/Menu/ExtraButton", "frames:120", "click:Extra/Pages/Button1", "frames:30");
        var all = run.Do("click:Extra/Tabs/button1", "frames:120", "dump");
        Assert.Contains("Extra/Pages/Button0: [button disabled]", all);
        Assert.Contains("Extra/Select/item0/Image: [sprite open_s]", all);
        var cg = run.Do("click:Extra/Tabs/button0", "frames:120", "dump");
        Assert.Contains("Extra/Pages/Button1: [button disabled]", cg);
        Assert.Contains("Extra/Select/item3/Image", cg);
        Assert.DoesNotContain("Extra/Select/item4/Image", cg);
        var again = run.Do("click:Extra/Tabs/ReturnButton", "frames:200", "click:Title/Menu/ExtraButton", "frames:120", "dump");
        Assert.Contains("Extra/Pages/Button0: [button disabled]", again);
        Assert.Contains("Extra/Select/item35/Image", again);
    }

    // J13: only heard tracks play; the slider follows, pause holds it, play resumes from it; the same track's
    // button stops it; a track that reaches its end stops; track stepping wraps at both ends.
    [Fact]
    public void MusicRoomPlaysHeardTracks()
    {
        var run = Boot();
        SystemDataSet.Save.advDataControl.SetBgmLog("bgm/daylight");
        run.Do("click:Title/Menu/ExtraButton", "frames:120", "click:Extra/Tabs/button3", "frames:120");
        var bgm = Get<ExtraBgmControl>("ExtraBgm");
        const string track = "click:ExtraBgm/Panel/BgmMode/Track/track", pages = "click:ExtraBgm/Panel/BgmMode/Pages/";
        // Track buttons navigate explicitly: to their neighbours, and from the edge rows to play / stop.
        var nav = GameObject.Find("ExtraBgm/Panel/BgmMode/Track/track0").GetComponent<UnityEngine.UI.Selectable>().navigation;
        Assert.Equal("Explicit PlayButton StopButton track1", $"{nav.mode} {nav.selectOnUp.name} {nav.selectOnDown.name} {nav.selectOnRight.name}");

        run.Do(track + "0", "frames:30");
        Assert.Equal(0, bgm.played);
        run.Do(track + "1", "frames:60");
        Assert.Equal(1, bgm.played);
        Assert.Contains("[slider 0.25]", run.Do(pages + "PauseButton", "frames:30", "dump"));
        Assert.Contains("[slider 0.38]", run.Do(pages + "PlayButton", "frames:30", "dump"));
        run.Do(track + "1");
        Assert.Equal(0, bgm.played);
        Assert.Contains("PlayTrackText: \"Daylight\"", run.Do(track + "1", "frames:60", "dump"));
        var end = run.Do("frames:240", "dump");
        Assert.Equal(0, bgm.played);
        Assert.Contains("TrackSlider: [slider 0]", end);
        Assert.DoesNotContain("PlayTrackText", end);

        // Stepping steps over the locked first track and selects the one reached; play after a pause starts it.
        SystemDataSet.Save.advDataControl.SetBgmLog("bgm/bgm01");
        bgm.tracks = 0;
        bgm.BgmTrack(false);
        Assert.Equal(2, bgm.tracks);
        bgm.BgmTrack(true);
        Assert.Equal(1, bgm.tracks);
        Assert.Contains("BgmMode/TrackText: \"Daylight\"", run.Do("dump"));
        run.Do(pages + "PlayButton", "frames:30", pages + "PauseButton");
        bgm.BgmTrack(true);
        Assert.Contains("PlayTrackText: \"Evening\"", run.Do(pages + "PlayButton", "frames:30", "dump"));
        Assert.Equal("bgm/bgm01", CoreSystem.SoundManager.SoundManager5.Instance.bgm.file);
    }
}
