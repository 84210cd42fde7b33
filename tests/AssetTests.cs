/*
 * Checks how AssetLoad finds bundles, which are zip files of PNGs, either in a local
 * streaming-assets folder or over HTTP from an asset URL. It also covers how bundle names are
 * split and lowercased, how loaded bundles are cached and unloaded, and how resources and data
 * sets are read. BundleServer plays the remote host and records every path requested, Bundle and
 * Write build the files, and Get starts a request and pumps Host frames until it finishes. Each
 * test starts its own run with GameRun or Bench.Fresh before it loads anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using CoreSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AssetTests
{
    /// <summary>
    /// Target type for the data-set test: ReadDataSet&lt;Probe&gt;() with no path reads
    /// dataset/Probe.json, whose {"n":5} lands in this public field.
    /// </summary>
    public class Probe { public int n; }

    // Serves the given files on a free loopback port until disposed, and notes every path asked for.
    sealed class BundleServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, byte[]> files;
        public readonly List<string> Asked = new List<string>();
        public readonly string Url;

        public BundleServer(Dictionary<string, byte[]> files)
        {
            this.files = files;
            // Binding to port 0 makes the OS choose a free port; the port is read and the probe
            // released so that HttpListener can claim the same number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            // The listen loop runs on a pool task so the constructor returns at once; requests are
            // answered while the test thread runs Host frames.
            Task.Run(Serve);
        }

        async Task Serve()
        {
            try
            {
                while (listener.IsListening)
                {
                    // Once Dispose closes the listener, this await throws, and the empty catch
                    // below ends the task quietly.
                    var ctx = await listener.GetContextAsync();
                    var path = ctx.Request.Url.AbsolutePath;
                    // Asked is written here on the pool thread and read by the test thread, so
                    // both sides lock it.
                    lock (Asked) Asked.Add(path);
                    // Keys must match the request path exactly, so a path that is not in the
                    // dictionary gets a 404, which the loader must report as a finished but failed
                    // receiver.
                    if (files.TryGetValue(path, out var body)) await ctx.Response.OutputStream.WriteAsync(body);
                    else ctx.Response.StatusCode = 404;
                    ctx.Response.Close();
                }
            }
            catch (Exception) { }
        }

        public void Dispose() => listener.Close();
    }

    // A bundle file: a zip holding one blank PNG per name.
    static byte[] Bundle(params string[] names)
    {
        var ms = new MemoryStream();
        // leaveOpen keeps the MemoryStream usable, and ToArray runs only after the archive is
        // disposed so the zip's central directory has been written.
        using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            foreach (var n in names)
                using (var s = zip.CreateEntry(n + ".png").Open()) s.Write(new Texture2D(4, 4).EncodeToPNG());
        return ms.ToArray();
    }

    static void Write(string root, string path, byte[] bytes)
    {
        var full = Path.Combine(root, path);
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        File.WriteAllBytes(full, bytes);
    }

    static AssetBundleReceiver Get(string name)
    {
        var r = AssetLoad.GetAssetBundleReceiver(name);
        // Gives up after ten frames and returns the receiver as it is, so callers check isDone
        // rather than assume it.
        for (int i = 0; i < 10 && !r.isDone; i++) Host.Frame();
        return r;
    }

    [Fact]
    public void AssetUrlBringsBundlesThatAreNotLocalOverHttp()
    {
        // The keys are lowercase, but the request below is mixed case, so this test only passes if
        // names are lowercased before the URL is built.
        using var server = new BundleServer(new Dictionary<string, byte[]> { ["/remote/pack"] = Bundle("pic"), ["/remote/scene"] = Bundle("s") });
        // Sixty frames give the run time to create the AssetLoad component that is looked up
        // further down.
        new GameRun(assetUrl: server.Url).Do("frames:60");
        var rec = Get("Remote/Pack@pic.png");
        Assert.True(rec.isSuccess, rec.message);
        // The message prefix tells a download apart from a local load ("localload") and a cache
        // hit ("DB(...)").
        Assert.StartsWith("LoadAssetBundle.download", rec.message);
        Assert.Equal("pic", AssetLoad.Load<Sprite>(rec).name);
        var missing = Get("remote/none@x");
        Assert.True(missing.isDone);
        Assert.False(missing.isSuccess);
        // A scene receiver, a coroutine-driven load of the same bundle and a missing scene are all
        // started before one shared loop pumps frames until all three are done.
        var scene = AssetLoad.GetAssetBundleReceiverScene("remote/scene");
        var www = new AssetBundleReceiver("remote/scene", "", "");
        var load = UnityEngine.Object.FindObjectOfType<AssetLoad>();
        load.StartCoroutine(load.AssetLoadeStreamingAssets(www, true, true));
        var noScene = AssetLoad.GetAssetBundleReceiverScene("remote/none");
        for (int i = 0; i < 10 && !(scene.isDone && www.isDone && noScene.isDone); i++) Host.Frame();
        Assert.All(new[] { scene, www }, r => Assert.True(r.isDone && r.isSuccess, r.message));
        Assert.True(noScene.isDone);
        Assert.False(noScene.isSuccess);
        lock (server.Asked) Assert.Equal(new[] { "/remote/pack", "/remote/none", "/remote/scene" }, server.Asked.Distinct());
    }

    [Fact]
    public void BundleNamesParseIntoBundleFileAndSub()
    {
        (string, string, string) P(AssetBundleReceiver r) => (r.bundle, r.file, r.sub);
        // The bundle part is lowercased and the file part loses any folders and extension. For
        // example, "UI@icons/a.png:b" gives bundle ui, file a and sub b. Without an "@", the whole
        // name is the bundle and its last segment, in its original case, is the file.
        Assert.Equal(("ui", "a", "b"), P(new AssetBundleReceiver("UI@icons/a.png:b")));
        Assert.Equal(("chara/eri", "face", ""), P(new AssetBundleReceiver("Chara/Eri@face")));
        Assert.Equal(("sheet", "Sheet", "s1"), P(new AssetBundleReceiver("Sheet:s1")));
        Assert.Equal(("splash/logo", "logo", ""), P(new AssetBundleReceiver("Splash/logo")));
        // In the two-argument form, the first argument is the bundle and the second is parsed as
        // the file with an optional ":sub".
        Assert.Equal(("bgm", "title", "x"), P(new AssetBundleReceiver("BGM", "dir/title.wav:x")));
        Assert.Equal(("se", "click", ""), P(new AssetBundleReceiver("SE", "click")));
    }

    [Fact]
    public void LocalBundlesLoadOnceAndUnloadByNamePartExceptionsAndAll()
    {
        var sa = Bench.Temp();
        Write(sa, "pics/a", Bundle("a"));
        Write(sa, "pics/b", Bundle("b"));
        Write(sa, "other/c", Bundle("c"));
        Bench.Fresh(streamingAssets: sa);
        AssetLoad.AddAssetLoad();
        // Reports which of the three bundles are in the loaded-bundle cache, always in this fixed
        // order, so the asserts can compare whole arrays.
        string[] Keys() => new[] { "pics/a", "pics/b", "other/c" }.Where(AssetLoad.IsAssetDB).ToArray();

        var a = Get("pics/a@a");
        Assert.True(a.isSuccess);
        Assert.StartsWith("LoadAssetBundle.localload", a.message);
        // The mixed-case second request hits the cache instead of loading again, which shows that
        // the lookup uses the lowercased name.
        Assert.Equal("LoadAssetBundle.DB(pics/a)= true", Get("Pics/A@a").message);
        var none = Get("pics/none@x");
        Assert.True(none.isDone);
        Assert.False(none.isSuccess);
        // The part after ":" picks a sprite by name inside the bundle, and an unknown name gives
        // null instead of throwing.
        Assert.Equal("a", AssetLoad.Load<Sprite>("pics/a@a:a").name);
        Assert.Null(AssetLoad.Load<Sprite>("pics/a@a:zz"));

        var img = Example.Build.Ui(null, "Img", typeof(Image)).GetComponent<Image>();
        AssetLoad.UpdateImage(img, "pics/a@a");
        var shown = img.sprite;
        Assert.Equal("pics/a@a", shown.name);
        // Asking again for the key already shown keeps the same sprite instance, and an empty key
        // clears the image.
        AssetLoad.UpdateImage(img, "pics/a@a");
        Assert.Same(shown, img.sprite);
        AssetLoad.UpdateImage(img, "");
        Assert.Null(img.sprite);

        // The request is started without waiting, so the Get that follows for the same name finds
        // it already in the cache and both receivers succeed.
        var b = AssetLoad.GetAssetBundleReceiver("pics/b@b");
        Assert.Equal("LoadAssetBundle.DB(pics/b)= true", Get("pics/b@b").message);
        Assert.True(b.isSuccess);
        Get("other/c@c");
        // The asserts fix the behaviour: "pics" alone unloads nothing, while with an exception
        // list the other "pics" bundle (a) goes and pics/b stays.
        AssetLoad.UnloadDB("pics");
        Assert.Equal(3, Keys().Length);
        AssetLoad.UnloadDB("pics", new[] { "pics/b" });
        Assert.Equal(new[] { "pics/b", "other/c" }, Keys());
        // Unity's overloaded == treats destroyed objects as null, so this shows that the sprite
        // already on the image survives a partial unload.
        Assert.True(shown != null);
        Get("pics/a@a");
        // After a is reloaded, every key containing "pics" is dropped, including pics/b, which the
        // earlier exception list had kept.
        AssetLoad.UnloadDBContains("pics");
        Assert.Equal(new[] { "other/c" }, Keys());
        AssetLoad.UnloadDB(Get("other/c@c"));
        Assert.Empty(Keys());
        Get("pics/a@a");
        var loaded = AssetLoad.Load<Sprite>("pics/a@a");
        AssetLoad.UnloadDBAll();
        Assert.Empty(Keys());
        // Unlike the partial unload above, UnloadDBAll also destroys sprites already taken from
        // the bundles, so the held reference now compares equal to null.
        Assert.True(loaded == null);
    }

    [Fact]
    public void ResourcesLookUpByPathOrFolderAndNameAndReadDataSets()
    {
        var res = Bench.Temp();
        var png = new Texture2D(4, 4).EncodeToPNG();
        Write(res, "icons/a.png", png);
        Write(res, "icons/b.png", png);
        Write(res, "dataset/Probe.json", System.Text.Encoding.UTF8.GetBytes("{\"n\":5}"));
        Write(res, "dataset/Bad.json", System.Text.Encoding.UTF8.GetBytes("not json"));
        Bench.Fresh(resources: res);
        // "folder:name" and "folder/name" both reach one PNG under the resources root, and a name
        // that is not found gives null.
        Assert.Equal("b", AssetLoad.Resource<Sprite>("icons:b").name);
        Assert.Equal("a", AssetLoad.Resource<Sprite>("icons/a").name);
        Assert.Null(AssetLoad.Resource<Sprite>("icons:zz"));
        Assert.Equal(5, AssetLoad.ReadDataSet<Probe>().n);
        // Unparsable JSON and a missing file both give null instead of an exception.
        Assert.Null(AssetLoad.ReadDataSet<Probe>("dataset/Bad"));
        Assert.Null(AssetLoad.ReadDataSet<Probe>("dataset/None"));
    }
}
