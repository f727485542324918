/*
 * Runs the main menu through Play and checks its logged output and the save file it leaves; as in
 * the lobby tests, splitting the output on "> " gives one part per command.
 */
using System.IO;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MainMenuShowsItsButtonsPlaysMusicAtTheSavedVolumeAndStartsTheLobby()
    {
        // The saved vol_music of 0.25 is the volume the menu music starts at.
        string output = Play.Run(Play.Save("vol_music=0.25"), "Scene_MainMenu", "tap 760 520");
        Assert.Contains("music Menu vol 0.25", output);
        Assert.Contains("sprites bg: 0\nsprites menu00: 1 2 3 13 33", output);
        Assert.Contains("load level Scene_Lobby", output);
        Assert.Contains("scene Scene_Lobby", Play.Last(output));
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        string output = Play.Run(Play.Save(string.Empty), "Scene_MainMenu", "tap 900 60;tap 200 520");
        Assert.Contains("quit", output);
        // Quitting ends the run before the last command is echoed.
        Assert.DoesNotContain("> tap 200 520", output);
    }

    [Fact]
    public void CreditsShowTheVersionAndCloseByTheirButtonOrTheBackKey()
    {
        string[] screens = Play.Run(Play.Save(string.Empty), "Scene_MainMenu", "tap 200 520;tap 60 60;tap 200 520;back").Split("> ");
        Assert.Contains("text 0: Ver. 1.0\nsprites bg: 0(gray)\nsprites menu00: 5 15 16 17 18 19 20 21 22 23 24 25 26 27 28 29 30 31 32\n", screens[1]);
        Assert.EndsWith("sprites bg: 0\nsprites menu00: 1 2 3 13 33\n", screens[2]);
        Assert.EndsWith("sprites bg: 0\nsprites menu00: 1 2 3 13 33\n", screens[4]);
    }

    [Fact]
    public void OptionsSetTheVolumesFromTheHandlesAndTheNextStartOpensWithThem()
    {
        string save = Play.Save(string.Empty);
        // The music handle goes from the end of the track to its middle; the sound handle's drag
        // would leave the track and is dropped.
        Play.Run(save, "Scene_MainMenu", "tap 480 520;drag 636 260 478 260;drag 636 380 900 380;back");
        Assert.Contains("vol_music=0.5\nvol_sound=1", File.ReadAllText(save));

        // Handle positions map to volume along the track: 636 gives 1, 478 gives 0.5 and 320 gives
        // 0, 158 pixels to each half.
        string output = Play.Run(save, "Scene_MainMenu", "tap 480 520;drag 478 260 320 260;back");
        Assert.Contains("music Menu vol 0.50", output);
        Assert.Contains("vol_music=0\n", File.ReadAllText(save));
    }
}
