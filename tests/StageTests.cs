/*
 * Stage tests run the game two ways. One is a separate process through Play.Run, where the output
 * is split on the "> " prompt: screens[0] is the start and screens[n] is the screen after the nth
 * command. The other is Play.Here, which runs in this process so that singletons such as
 * ManagerStage.self, Player.objects and the camera can be checked directly. Saves are temporary
 * files, and some tests read them back after the run to check what was written.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stage started on its own plays mission 0, of type 0: tap 240 240 and tap 720 240 close the
// help panels and tap 300 320 chooses the first level, which begins the battle.
public class StageTests
{
    /// <summary>
    /// These are three commands, so in tests that begin with ToPlay, screens[3] is the battle start
    /// and screens[4] is the first command added after it.
    /// </summary>
    const string ToPlay = "tap 240 240;tap 720 240;tap 300 320;";

    /// <summary>
    /// The wider 1136x640 screen gives a smaller horizontal camera limit (13.5 against 15.3) and a
    /// larger effect scale (1.2). SCREEN is set only for the in-process start and cleared right
    /// after. Test parallelisation is turned off for the assembly, so the variable cannot leak into
    /// a test running at the same time.
    /// </summary>
    [Theory]
    [InlineData("960x640", 15.3f, 1)]
    [InlineData("1136x640", 13.5f, 1.2f)]
    public void LoadingReadsTheTablesAndTheMapAndSetsTheCameraForTheDevice(string screen, float horizontal, float effect)
    {
        System.Environment.SetEnvironmentVariable("SCREEN", screen);
        string output = Play.Here(string.Empty, "Scene_Stage", string.Empty);
        System.Environment.SetEnvironmentVariable("SCREEN", null);
        Assert.Contains("music Stage vol 1.00 loop", output);
        Assert.Single(C_REWARDINFO.list);
        Assert.Contains(Player.objects, obj => obj.name == "Map_0");
        FollowTransform follow = (FollowTransform)ManagerStage.self.MainCamera.GetComponent(typeof(FollowTransform));
        Assert.Equal(new Vector2(horizontal, -horizontal), follow.Horizontal);
        Assert.Equal(new Vector2(15.4f, -19.7f), follow.Vertical);
        Assert.Equal(effect, ManagerStage.self.CameraEffect.transform.localScale.x);
        Assert.Same(Global.TheCamera, ManagerStage.self.MainCamera.GetComponentInChildren(typeof(Camera)));
    }

    /// <summary>
    /// With no SCREEN set, the camera stops at 15.3, the same limit as the 960x640 case above. So a
    /// player at x 40 leaves the camera at x 15.3.
    /// </summary>
    [Fact]
    public void TheStageStartsWithThePlayUiTheHelpAndTheSeedTreeAndTheCameraFollowsThePlayer()
    {
        string output = Play.Here("equip=1:1,2:1,3:2", "Scene_Stage", string.Empty);
        Assert.Contains("analytics use item 1\n", output);
        Assert.Contains("sprites ui_stage: 6 7 8 9 11 12 41 42\nsprites ui_help: 0 1 2 4 5\n", output);
        Assert.Equal(30, ManagerText.self.list_text.Count);
        Assert.Equal(1, ((TreeAI)Player.objects.Single(obj => obj.name == "tree_1").GetComponent(typeof(TreeAI))).id);

        PlayerAI.self.transform.position = new Vector3(40, 0, -3);
        Player.Frame();
        Assert.Equal(new Vector3(15.3f, 0, -3), ManagerStage.self.MainCamera.transform.position);
    }

    /// <summary>
    /// Commands: tap, wait 3, tap. While the ad is shown the help sprites are missing, and sprite
    /// 55 appears only after the wait. The second tap on it hides both banners and brings back the
    /// help. A save with firstbuy=1 shows the help even with an ad loaded.
    /// </summary>
    [Fact]
    public void AnAdHidesTheHelpUntilItsCloseButtonIsTappedAfterThreeSeconds()
    {
        string[] screens = Play.Run(Play.Save(string.Empty), "Scene_Stage", "tap 900 60;wait 3;tap 900 60", "AD_LOADED=1").Split("> ");
        Assert.Contains("ad banner shown\noffer banner at bottom\noffer banner shown\n", screens[0]);
        Assert.EndsWith("sprites ui_stage: 11 12 41 42\n", screens[1]);
        Assert.EndsWith("sprites ui_stage: 11 12 41 42 55\n", screens[2]);
        Assert.Contains("ad banner hidden\noffer banner hidden\n", screens[3]);
        Assert.EndsWith("sprites ui_stage: 6 7 8 9 11 12 41 42\nsprites ui_help: 0 1 2 4 5\n", screens[3]);

        Assert.Contains("sprites ui_help", Play.Run(Play.Save("firstbuy=1"), "Scene_Stage", string.Empty, "AD_LOADED=1"));
    }

    /// <summary>
    /// The first tap removes help sprite 0. The tap at 480 590 turns 2 into 3, and tapping 240 240
    /// again changes nothing. The autofire analytics line and the level choice come out only when
    /// 720 240 closes the second panel. Choosing a level shows sprite 10 and greys out 8.
    /// </summary>
    [Fact]
    public void HelpPanelsCloseOnTheirTapsAutoFireIsSavedAndTheLevelChoiceBegins()
    {
        string save = Play.Save(string.Empty);
        string[] screens = Play.Run(save, "Scene_Stage", "tap 240 240;tap 480 590;tap 240 240;tap 720 240;tap 300 320").Split("> ");
        Assert.EndsWith("sprites ui_help: 1 2 4 5\n", screens[1]);
        Assert.EndsWith("sprites ui_help: 1 3 4 5\n", screens[2]);
        Assert.EndsWith("sprites ui_help: 1 3 4 5\n", screens[3]);
        Assert.Contains("analytics use autofire_on 1\n", screens[4]);
        Assert.EndsWith("sprites level: 0 1 2\n", screens[4]);
        Assert.EndsWith("sprites ui_stage: 6 7 8(gray) 9 10 11 12 41 42\n", screens[5]);
        Assert.Contains("autofire=1\n", File.ReadAllText(save));
    }

    /// <summary>
    /// The level choice appears after R goes down, with L already down. Pressing pad 7 only marks
    /// sprite 10 with a star, and the pause comes on its release.
    /// </summary>
    [Fact]
    public void GamePadShouldersCloseTheHelpAndItsButtonPausesOnRelease()
    {
        string[] screens = Play.Run(Play.Save(string.Empty), "Scene_Stage", "pad L down;pad R down;pad L up;pad R up;tap 300 320;pad 7 down;pad 7 up", "GAMEPAD=1").Split("> ");
        Assert.EndsWith("sprites level: 0 1 2\n", screens[2]);
        Assert.Contains(" 10* ", screens[6]);
        Assert.Contains("scene Scene_Stage, time stopped, gray light\n", screens[7]);
    }

    /// <summary>
    /// Of the two item taps, only the first reports a use. Kills add up to 4 + 6 = 10 in text 1.
    /// The saved equip drops slot 3 from 2 to 1.
    /// </summary>
    [Fact]
    public void ItemsAndRunWorkInPlayAndKillsAndGoldAreCounted()
    {
        string save = Play.Save("equip=1:1,2:1,3:2");
        string[] screens = Play.Run(save, "Scene_Stage", ToPlay + "tap 750 570;tap 750 570;tap 870 570;kill 4;kill 6;gold 30;gameover").Split("> ");
        Assert.EndsWith("sprites ui_stage: 6 7 8 9 10 11 12 41 42\n", screens[3]);
        Assert.Contains("item used, 1 left", screens[4]);
        Assert.DoesNotContain("item used", screens[5]);
        Assert.Contains("sound run", screens[6]);
        Assert.Contains("text 1: 4\n", screens[7]);
        Assert.Contains("sound heap", screens[8]);
        Assert.Contains("text 1: 10\ntext 2: 30\n", screens[9]);
        Assert.Contains("equip=1:1,2:1,3:1\n", File.ReadAllText(save));
    }

    /// <summary>
    /// The lobby taps choose a level that greys out 8 and 9. Run gives no sound, gold 30 goes to
    /// the pig rather than to text 2, and the equip line is saved unchanged.
    /// </summary>
    [Fact]
    public void UnderTheNoItemAndNoRunLimitsItemAndRunAreOffThePigTakesTheGoldAndTheItemsStay()
    {
        string save = Play.Save("equip=0:0,0:0,3:2");
        string[] screens = Play.Run(save, "Scene_Lobby", "tap 400 420;tap 870 580;tap 660 320;tap 240 240;tap 720 240;tap 870 570;gold 30;gameover").Split("> ");
        Assert.Contains(" 8(gray) 9(gray) ", screens[5]);
        Assert.DoesNotContain("sound run", screens[6]);
        Assert.Contains("pig gold 30", screens[7]);
        Assert.DoesNotContain("text 2", screens[7]);
        Assert.Contains("equip=0:0,0:0,3:2\n", File.ReadAllText(save));
    }

    /// <summary>
    /// Continue shows the countdown 3, 2 and 1 over the next two waits. After the third wait the
    /// count is gone but time is still stopped, and the last wait of 1 brings back the normal scene
    /// with sprite 10.
    /// </summary>
    [Fact]
    public void PauseStopsTimeAndContinueCountsDownBackToPlay()
    {
        string[] screens = Play.Run(Play.Save(string.Empty), "Scene_Stage", ToPlay + "tap 55 55;tap 600 440;wait 2;wait 2;wait 2;wait 1").Split("> ");
        Assert.Contains("ad banner at top\nad banner shown\noffer banner shown\nscene Scene_Stage, time stopped, gray light\n", screens[4]);
        Assert.EndsWith("sprites ui_stage: 6 7 8(gray) 9 11 12 31 32 33\n", screens[4]);
        Assert.Contains("text 0: 3\n", screens[5]);
        Assert.Contains("text 0: 2\n", screens[6]);
        Assert.Contains("text 0: 1\n", screens[7]);
        Assert.Contains("scene Scene_Stage, time stopped, gray light\n", screens[8]);
        Assert.DoesNotContain("text 0", screens[8]);
        Assert.Contains("scene Scene_Stage\n", screens[9]);
        Assert.EndsWith(" 10 11 12 41 42\n", screens[9]);
    }

    [Fact]
    public void TheBackKeyPausesAndInPauseGoesToTheLobbyAndPauseRetryReloadsTheStage()
    {
        // The first back in play pauses the game, and the second, from the pause, loads the lobby.
        string[] screens = Play.Run(Play.Save(string.Empty), "Scene_Stage", ToPlay + "back;back").Split("> ");
        Assert.Contains("time stopped", screens[4]);
        Assert.Contains("load level Scene_Lobby", screens[5]);
        // The scene loaded starts with its own light, not the pause's gray.
        string lobby = Play.Last(Play.Run(Play.Save(string.Empty), "Scene_Stage", ToPlay + "tap 55 55;tap 360 440"));
        Assert.Contains("load level Scene_Lobby", lobby);
        Assert.Contains("scene Scene_Lobby\n", lobby);
        string retry = Play.Last(Play.Run(Play.Save(string.Empty), "Scene_Stage", ToPlay + "tap 55 55;tap 480 440"));
        Assert.Contains("load level Scene_Stage", retry);
        Assert.Contains("scene Scene_Stage\n", retry);
    }

    [Fact]
    public void SuspendingInPlaySavesKillAndGoldOnceAndPauses()
    {
        // The pause command comes after 3 kills and 20 gold. Both totals must be in the save file
        // afterwards.
        string save = Play.Save(string.Empty);
        Assert.Contains("time stopped", Play.Last(Play.Run(save, "Scene_Stage", ToPlay + "kill 3;gold 20;pause")));
        Assert.Contains("gold=20\n", File.ReadAllText(save));
        Assert.Contains("kill=3\n", File.ReadAllText(save));
    }

    [Fact]
    public void GameOverStopsTheStageSavesSpendsAUseAndRefusesARetryWithoutOne()
    {
        // Role 1 has one use and is selected. Game over spends it (1:1 becomes 1:0), so retry at
        // 570 520 only shows the popup. The later taps at 400 420 and 390 520 reach the lobby.
        // With an empty save, the same retry tap loads the stage.
        string save = Play.Save("role=0:-1,1:1\nselect_role=1");
        string[] screens = Play.Run(save, "Scene_Stage", ToPlay + "kill 2;gold 10;gameover;wait 1;tap 570 520;tap 400 420;tap 390 520").Split("> ");
        Assert.Contains("ads released\nmusic stop\nmusic Result vol 1.00\n", screens[6]);
        Assert.EndsWith("sprites ui_stage: 11 12 35 36\nsprites ui_result: 0 1\n", screens[6]);
        Assert.Contains("text 3: 2\ntext 4: 10\n", screens[7]);
        Assert.Contains("popup: This role has no uses left. [OK]", screens[8]);
        Assert.DoesNotContain("load level", screens[8]);
        Assert.Contains("load level Scene_Lobby", screens[10]);
        string text = File.ReadAllText(save);
        Assert.Contains("role=0:-1,1:0\n", text);
        Assert.Contains("kill=2\n", text);
        Assert.Contains("gold=10\n", text);

        Assert.Contains("load level Scene_Stage", Play.Run(Play.Save(string.Empty), "Scene_Stage", ToPlay + "gameover;tap 570 520"));
    }

    [Fact]
    public void TheCallsOfTheBattleCode()
    {
        // In-process, so ManagerStage.self can be driven frame by frame after the battle begins.
        Play.Here(string.Empty, "Scene_Stage", ToPlay);
        ManagerStage stage = ManagerStage.self;

        // The shock changes the field of view, and within 200 frames it is back at 44.
        Camera camera = (Camera)stage.camerashock.GetComponent(typeof(Camera));
        stage.CameraShock();
        Player.Frame();
        Assert.NotEqual(44, camera.fieldOfView);
        for (int i = 0; i < 200; i++)
            Player.Frame();
        Assert.Equal(44, camera.fieldOfView);

        // The icons are made from layout entries 26 to 30.
        EM_STAGEICONTYPE[] types = { EM_STAGEICONTYPE.gold, EM_STAGEICONTYPE.enemy, EM_STAGEICONTYPE.stone, EM_STAGEICONTYPE.weapon, EM_STAGEICONTYPE.item };
        // The icons are 40 apart from x 600: 600, 640, 680, 720 and 760.
        for (int i = 0; i < types.Length; i++)
            Assert.Equal(600 + 40 * i, stage.Get_Icon(types[i]).GetPos().x);

        // The cooldown has a block of 1. After 25 frames it is still running and bar 41 is about
        // 90 to 110 wide. After 30 more frames it has ended and the bar is hidden.
        GM2GUITouchAI bar = stage.mgrinfo_ui.list_sprite[41];
        MYTIME cd = new MYTIME();
        cd.Set_Block(1);
        cd.Start();
        for (int i = 0; i < 25; i++)
            Player.Frame();
        Assert.Equal(MyTimeState.Run, stage.CheckCD(bar, cd, new MYTIME(), 0, true));
        Assert.InRange(bar.rect.width, 90, 110);
        for (int i = 0; i < 30; i++)
            Player.Frame();
        Assert.Equal(MyTimeState.End, stage.CheckCD(bar, cd, new MYTIME(), 0, false));
        Assert.False(bar.visible);

        // 3 items at the wave's 150 percent are 4, at 10 gold each.
        stage.Set_GoldBonus(3, 10);
        Assert.Equal(40, stage.tmpData.gold);
        Assert.Contains(Player.objects, obj => obj.name == "008");

        // Closing Run greys sprite 9 and turns off touch rect 2. An item count of 1 is set first
        // so that ItemButton_Open has an item to turn rect 1 on for.
        stage.RunButton_Close();
        Assert.Equal(Color.gray, stage.mgrinfo_ui.list_sprite[9].color);
        Assert.False(stage.buttonTouch.touchRect[2].enabled);
        stage.RunButton_Open();
        Assert.Equal(Color.white, stage.mgrinfo_ui.list_sprite[9].color);
        Assert.True(stage.buttonTouch.touchRect[2].enabled);
        stage.tmpData.equip_item[2].count = 1;
        stage.ItemButton_Open();
        Assert.True(stage.buttonTouch.touchRect[1].enabled);
        stage.ItemButton_Close();
        Assert.False(stage.buttonTouch.touchRect[1].enabled);
    }
}
