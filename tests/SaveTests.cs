using System.IO;
using Xunit;

public class SaveTests
{
    [Fact]
    public void ProgressWrittenByOneRunIsThereInTheNext()
    {
        string save = Play.Save("kill=150");
        // The hunter is unlocked for 100 kills with three uses, then played once with auto-fire on.
        Play.Run(save, "Scene_Lobby", "tap 400 420;drag 400 300 190 300;wait 0.3;tap 700 475");
        Play.Run(save, "Scene_Stage", "tap 480 590;tap 240 240;tap 720 240;tap 300 320;kill 5;gold 40;wait 2;gameover");

        Assert.Contains("text 0: 55\ntext 1: 40\ntext 2: Hunter\ntext 3: Uses: 2\n", Play.Run(save, "Scene_Lobby", string.Empty));
        string text = File.ReadAllText(save);
        Assert.Contains("role=0:-1,1:2\n", text);
        Assert.Contains("autofire=1\n", text);
        Assert.Contains("totaltime=2\n", text);
        Assert.Contains("dailytime=2\n", text);
    }

    // The save is loaded first by the scene started: the lobby, or the stage played to the end.
    [Theory]
    [InlineData(0, "Your progress has been made good.", "Scene_Stage", "tap 240 240;tap 720 240;tap 300 320;gameover;tap 390 520;tap 400 420")]
    [InlineData(1, "Your purchases have been made good.", "Scene_Lobby", "tap 400 420")]
    public void TheCompensationNoticeShowsOnceByFirstBuy(int firstbuy, string notice, string scene, string commands)
    {
        string save = Play.Save("compensate=1\nfirstbuy=" + firstbuy);
        Assert.Contains("popup: Sorry for the trouble! " + notice + " [OK]", Play.Last(Play.Run(save, scene, commands)));
        Assert.DoesNotContain("Sorry", Play.Run(save, "Scene_Lobby", string.Empty));
    }
}
