/*
 * Drives RootManager's node routing over a small hand-built graph of two node files. One test
 * checks which nodes are recorded and in what order, one checks lookups by id, name and file, and
 * one checks the splash starter called through an NCalc expression string. The routing test lets
 * the game boot for 400 frames, destroys the running RootManager and starts a new one on Graph()
 * with RouteTestEvents. That way the visited path comes only from the test graph.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CoreSystem;
using CoreSystem.RootManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Event functions a node's event strings call through NCalc.
public class RouteTestEvents : RootManagerEvent
{
    /// <summary>
    /// Result hands back its argument, so an event string such as "Result(2)" picks the route code
    /// directly.
    /// </summary>
    public int Result(int n) => n;
    /// <summary>
    /// Jump re-enters the manager at the given node id and returns whatever SetToRootNode reports.
    /// </summary>
    public int Jump(int id) => RootManager.Instance.SetToRootNode(id, null);
}

public class RouteTests
{
    /// <summary>
    /// The node's Name equals its guid, and each out link is a (name, target guid) pair kept in the
    /// given order.
    /// </summary>
    static RootManagerDataNode Node(int id, string guid, params (string name, string guid)[] outs)
    {
        var n = new RootManagerDataNode(id, guid) { Name = guid };
        foreach (var o in outs) n.outNode.Add(new OutNodes(o.name, o.guid));
        return n;
    }

    // A graph through every routing rule: pass-through 12, skipNode (on a flagType whose overflag is
    // empty), sub-file call 7 and return 6, flagType with overflag, event results 2 (route), 3 (enter
    // again), 1 (stop), title 9 (to a scene name of an unlisted scene type).
    static RootManagerDatas Graph()
    {
        var t = new NodeDataSave();
        t.nodes.Add(Node(0, "init", ("next", "p")));
        // Node p is absent from the expected visit list, so a type-12 node is passed through
        // without being recorded.
        var p = Node(1, "p", ("next", "s")); p.nodeModeType = 12; t.nodes.Add(p);
        // With skipNode 2 the walk leaves s by its second link, "y" to call, never reaching "bad".
        var s = Node(2, "s", ("x", "bad"), ("y", "call")); s.skipNode = 2; s.flagType = 2; t.nodes.Add(s);
        var call = Node(3, "call", ("next", "f")); call.nodeModeType = 7; call.subFile = "u"; t.nodes.Add(call);
        // f takes "alt" to e2 because the test writes "alt" into overflag[0] before any frame
        // runs.
        var f = Node(4, "f", ("next", "bad"), ("alt", "e2")); f.flagType = 1; t.nodes.Add(f);
        var e2 = Node(5, "e2", ("next", "e3")); e2.nodePreEvent = "Result(2)"; e2.sceneName = "DialogTestScene"; t.nodes.Add(e2);
        var e3 = Node(6, "e3", ("next", "bad")); e3.nodePreEvent = "Jump(7)"; t.nodes.Add(e3);
        var e4 = Node(7, "e4", ("next", "bad")); e4.nodePreEvent = "Result(1)"; e4.sceneName = "DialogTestScene"; t.nodes.Add(e4);
        var tt = Node(8, "tt"); tt.nodeModeType = 9; t.nodes.Add(tt);
        var title = Node(9, "title"); title.sceneName = "DialogTestScene"; title.sceneType = 99; t.nodes.Add(title);
        t.nodes.Add(Node(10, "bad"));
        var u = new NodeDataSave();
        u.nodes.Add(Node(0, "start", ("next", "r")));
        // The type-6 node returns to the calling file, where the walk resumes at call's "next",
        // node f.
        var r = Node(1, "r"); r.nodeModeType = 6; u.nodes.Add(r);
        var d = new RootManagerDatas();
        d.nodeSystem = new NodeSystemDataSave { startNode = "t", rootFile = "t" };
        d.nodeFiles["t"] = t;
        d.nodeFiles["u"] = u;
        return d;
    }

    [Fact]
    public void RoutingRulesWalkTheGraph()
    {
        var run = new GameRun();
        run.Do("frames:400");
        // Unity destroys objects at the end of the frame, so the frame below lets the old manager
        // go before a new one is created.
        Object.Destroy(RootManager.Instance.gameObject);
        Host.Frame();
        var root = new GameObject("RootManager").AddComponent<RootManager>();
        Host.Frame();
        var saves = GameDataSaveSet.Instance.rootManagerSaveSet;
        root.StartRootManager(Graph(), new RouteTestEvents(), new DefaultRootClass(), new HashSet<EventClassBase>());
        saves.overflag[0] = "alt";
        Host.Frames(10);

        var seen = saves.isNodes.Select(n => n.file + "." + n.guid).ToList();
        // p, tt and title are missing from the list. e3's Jump(7) moves to e4, whose Result(1)
        // stops the walk there, and the active scene is still the title.
        Assert.Equal(new[] { "t.init", "t.s", "t.call", "u.start", "u.r", "t.f", "t.e2", "t.e3", "t.e4" }, seen);
        Assert.Equal("e4", saves.currentNode.guid);
        Assert.Equal("TitleScene", SceneManager.GetActiveScene().name);

        // GoToNode starts at id 8, the type-9 node tt, which leads to title. The test expects
        // DialogTestScene to load even though title's sceneType 99 is not a listed type.
        RootManager.GoToNode(8, "t");
        Host.Frames(10);
        Assert.Equal("title", saves.currentNode.guid);
        Assert.Equal("DialogTestScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NodesAreFoundByGuidIdAndName()
    {
        var run = new GameRun();
        run.Do("frames:400");
        // These ids, names and files come from the game's own node data loaded during the 400
        // frames; an unknown id or file gives an empty string.
        Assert.Equal("story", RootManager.GetIdToGuid(3));
        Assert.Equal("extra", RootManager.GetNameToGuid("extra"));
        Assert.Equal("movie", RootManager.Instance.GetFileGuid(9, "main"));
        Assert.Equal("", RootManager.GetIdToGuid(99));
        Assert.Equal("", RootManager.Instance.GetFileGuid("title", "nofile"));
    }

    // The splash duration has a dot decimal, also where the culture's decimal is a comma.
    [Fact]
    public void SceneStarterRunsThroughNcalcWithTheNodeOptions()
    {
        var node = new RootManagerDataNode(1, "sp");
        node.options.AddRange(new[] { "splash/other", "2.5", "se/other" });
        var culture = CultureInfo.CurrentCulture;
        // German formatting uses a comma as its decimal mark, so this checks that "2.5" still
        // parses as two and a half. The finally block restores the culture for later tests.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        object r;
        try { r = new DefaultRootClass().callFunction("SetSplashSceneStarter()", new RootManagerSaveSet(), node, EventClassBase.EventType.Scene, -1); }
        finally { CultureInfo.CurrentCulture = culture; }
        // The starter returns 0 and copies the node's options in order: image file, duration,
        // sound file.
        Assert.Equal(0, r);
        Assert.Equal("splash/other", SplashSceneControl.imageFile);
        Assert.Equal(2.5f, SplashSceneControl.duration);
        Assert.Equal("se/other", SplashSceneControl.soundFile);
        // An unknown function name in the expression gives null.
        Assert.Null(new DefaultRootClass().callFunction("NoSuchStarter()", new RootManagerSaveSet(), node, EventClassBase.EventType.Scene, -1));
    }
}
