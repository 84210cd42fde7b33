using Xunit;
using Xunit.Abstractions;

public class OptionHelpTests
{
    readonly ITestOutputHelper o;
    public OptionHelpTests(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Scratch()
    {
        var run = new GameRun("CreateHelpScene");
        run.Do("frames:60");
        new UnityEngine.GameObject("h").AddComponent<CoreSystem.AdvSystem.HelpShowHandler>().OnHelpShow(null);
        o.WriteLine(run.Do("frames:30", "dump"));
        o.WriteLine(run.Do("click:HelpScene/Stage/panel/NextButton", "dump"));
        o.WriteLine(run.Do("click:HelpScene/Stage/panel/NextButton", "dump"));
        o.WriteLine(run.Do("click:HelpScene/Stage/panel/RevButton", "dump"));
        o.WriteLine(run.Do("key:F1", "frames:30", "dump"));
        new UnityEngine.GameObject("h").AddComponent<CoreSystem.AdvSystem.HelpShowHandler>().OnHelpShow(null);
        o.WriteLine(run.Do("frames:30", "dump"));
        o.WriteLine(run.Do("click:HelpScene/Stage/panel/HelpCancelButton", "frames:30", "dump"));
        o.WriteLine(run.Do("click:CreateHelp/Test1", "frames:30", "dump"));
    }
}
