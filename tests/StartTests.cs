/*
 * Boots the whole game through GameRun and follows the opening. The splash logo is on screen after
 * 60 frames and the title menu after 400. The title's tutorial button then leads through every
 * splash scene and the movie, back to the title.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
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

    [Fact]
    public void TutorialRunsEachSplashControlAndTheMovieBackToTheTitle()
    {
        var run = new GameRun();
        run.Do("frames:400", "click:Title/Menu/TutorialButton");
        var shown = new List<string> { "TitleScene" };
        // This polls one frame at a time, for up to 1500 frames or until seven scenes are
        // recorded. A scene is added only when it differs from the last one recorded.
        for (int i = 0; i < 1500 && shown.Count < 7; i++)
        {
            run.Do("frames:1");
            var s = SceneManager.GetActiveScene().name;
            if (s != shown[shown.Count - 1]) shown.Add(s);
        }
        Assert.Equal(new[] { "TitleScene", "SplashLogoScene", "SplashSingleScene", "SplashImageScene", "SplashTempScene", "MoviePlay", "TitleScene" }, shown);
    }
}
