/*
 * Checks the option and help screens. One test runs the built host twice as separate dotnet
 * processes that share a save folder, to show that option values persist across a restart and
 * change how the story prints. The others drive the option screen over a running story and page
 * through help, both in-process through GameRun. Output is read by splitting dumps on "scenes: ",
 * which starts each one.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

public class OptionHelpTests
{
    const string Option = "OptionScene/Panel/";
    const string Help = "HelpScene/Stage/panel/";
    const string Text = "AdvMain/UiControl/CanvasWindow/windowImage/Text: ";

    // A separate run of the built host (a real restart); returns its standard output.
    static string RunHost(string save, params string[] steps)
    {
        var dll = typeof(Example.Program).Assembly.Location;
        // The working directory is the parent of the data root, so the child process finds the
        // same data as this process.
        var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Path.GetDirectoryName(Example.Program.DataRoot()) };
        foreach (var a in new[] { dll, "--save", save }.Concat(steps)) psi.ArgumentList.Add(a);
        using var p = Process.Start(psi);
        // Standard error is drained with an empty handler so that a full error pipe cannot block
        // the child while standard output is being read.
        p.ErrorDataReceived += (s, e) => { };
        p.BeginErrorReadLine();
        // Output is read to the end before waiting, because a child blocked on a full output pipe
        // would never exit.
        var output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output;
    }

    [Fact]
    public void OptionValueSurvivesRestartAndReachesStory()
    {
        // A unique folder per test run; both host runs get the same path so the second reads what
        // the first saved.
        var save = Path.Combine(Path.GetTempPath(), "cs-test-option-" + System.Guid.NewGuid().ToString("N"));
        // Text speed 10 -> 0 and auto time 2 -> 2.5, from the title (no way back to a title there).
        var first = RunHost(save, new[] { "frames:400", "click:Title/Menu/OptionButton", "frames:30", "dump",
            "type:" + Option + "TextSpeed=0", "type:" + Option + "AutoTime=2.5", "click:" + Option + "Close", "frames:30", "dump" });
        // The dump taken before typing shows the default speed of 10, and Home is disabled when
        // options open from the title.
        Assert.Contains(Option + "TextSpeed: [slider 10]", first);
        Assert.Contains(Option + "Home: [button disabled]", first);
        // The last dump's scene list starts with TitleScene, so closing the options returned to
        // the title.
        Assert.StartsWith("TitleScene\n", first.Split("scenes: ").Last());

        var second = RunHost(save, new[] { "frames:400", "click:Title/Menu/OptionButton", "frames:30", "dump", "click:" + Option + "Close", "frames:30", "click:Title/Menu/StartButton" }
            .Concat(Enumerable.Repeat(new[] { "frames:5", "dump" }, 60).SelectMany(s => s)).ToArray());
        // Text before the first "scenes: " is startup output, so dumps[1] is the options dump and
        // holds the saved values.
        var dumps = second.Split("scenes: ");
        Assert.Contains(Option + "TextSpeed: [slider 0]", dumps[1]);
        Assert.Contains(Option + "AutoTime: [slider 2.5]", dumps[1]);
        // Speed 0 shows the whole line at once: the first frame showing text shows all of it.
        Assert.Contains(Text + "\"Good morning.\nIt is a fine day.\"", dumps.First(d => d.Contains(Text)));
    }

    [Fact]
    public void OptionScreenOverStoryClosesBackToIt()
    {
        var run = new GameRun();
        // Opened over the story, the option scene is loaded next to AdvViews, and its Home button
        // is enabled, unlike from the title.
        var shown = run.Do("frames:400", "click:Title/Menu/StartButton", "frames:200", "click:AdvMain/CanvasUIHandler/SystemButton/OptionButton", "frames:30", "dump");
        Assert.Contains("scenes: AdvViews, OptionScene", shown);
        Assert.Contains(Option + "Home: [button]", shown);
        // After Close, Return must reach the story again, which the next line of text confirms.
        shown = run.Do("click:" + Option + "Close", "frames:30", "key:Return", "frames:120", "dump");
        Assert.StartsWith("scenes: AdvViews\n", shown);
        Assert.Contains(Text + "\"Morning, Aoi.\"", shown);
    }

    [Fact]
    public void HelpPagingStopsAtBothEnds()
    {
        var run = new GameRun();
        var shown = run.Do("frames:400", "click:Title/Menu/StartButton", "frames:200", "key:F1", "frames:30", "dump");
        Assert.Contains("HelpScene/Stage: [texture help_keyBoard_adv]", shown);
        // Rev on page 1 stays at 1/2 instead of wrapping around.
        Assert.Contains(Help + "HelpCancelButton/Text: \"1/2\"", run.Do("click:" + Help + "RevButton", "dump"));
        shown = run.Do("click:" + Help + "NextButton", "dump");
        Assert.Contains("HelpScene/Stage: [texture help_keyPad_adv]", shown);
        Assert.Contains(Help + "HelpCancelButton/Text: \"2/2\"", shown);
        // Next on the last page stays at 2/2.
        Assert.Contains(Help + "HelpCancelButton/Text: \"2/2\"", run.Do("click:" + Help + "NextButton", "dump"));
        Assert.Contains(Help + "HelpCancelButton/Text: \"1/2\"", run.Do("click:" + Help + "RevButton", "dump"));
        // F1 closes it (the scene goes) and the story takes input again.
        Assert.StartsWith("scenes: AdvViews\n", run.Do("key:F1", "frames:30", "dump"));
        // Reopening with F1 shows page 1, and the cancel button also closes the help scene.
        Assert.Contains(Help + "HelpCancelButton/Text: \"1/2\"", run.Do("key:F1", "frames:30", "dump"));
        Assert.StartsWith("scenes: AdvViews\n", run.Do("click:" + Help + "HelpCancelButton", "frames:30", "dump"));
    }
}
