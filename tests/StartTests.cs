using Xunit;

public class StartTests
{
    [Fact]
    public void BootShowsSplashThenTitle()
    {
        var run = new GameRun();
        Assert.Contains("SplashCanvas/MainImage: [texture logo]", run.Do("frames:60", "dump"));
        var title = run.Do("frames:340", "dump");
        Assert.Contains("scenes: TitleScene", title);
        Assert.Contains("Title/Menu/StartButton/Text: \"Start\"", title);
    }
}
