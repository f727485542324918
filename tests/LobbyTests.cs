/*
 * Drives the lobby scene through Play with a save text, a list of commands and optional
 * environment settings, then checks the logged output. The output marks each command with "> ", so
 * splitting on it gives the output before the first command at index 0 and the output after the
 * n-th command at index n. Play.Save's result is the save file's path, which some tests read back
 * to check what was written. Where a test changes state between commands, it starts with Play.Here
 * and continues with Play.Do.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Every lobby start shows the offer-wall popup (a balance of 0 still credits 0 gold): tap 400 420
// closes it.
public class LobbyTests
{
    [Fact]
    public void TheLobbyStartsOnTheRoleScreenWithTheTotalsAndMusic()
    {
        // The save's kill and gold lines, 7 and 9, come back as the two totals in text 0 and text
        // 1.
        string output = Play.Run(Play.Save("kill=7\ngold=9"), "Scene_Lobby", "tap 400 420");
        Assert.Contains("music Lobby vol 1.00", output);
        Assert.Contains("text 0: 7\ntext 1: 9\ntext 2: Farmer\ntext 3: Uses: Max\ntext 5: A farmer who keeps the fields / clear."
            + " Steady and cheap to run, the / first friend of every new player.\ntext 6: 0 / 10\nsprites bg: 0\n"
            + "sprites ui_role: 0 1 2 3 4 5 6 8 9 14 15 16 18 23 24\nsprites icon_role00: 0* 1 2 3\n", Play.Last(output));
    }

    [Fact]
    public void APopupTakesTheTouchesFromTheScreenBeneath()
    {
        // The tap at 80 580 lands on the popup that is still open, so the item screen beneath it
        // does not open.
        string last = Play.Last(Play.Run(Play.Save(string.Empty), "Scene_Lobby", "tap 80 580"));
        Assert.Contains("popup: You got 0 ! [OK]", last);
        Assert.DoesNotContain("sprites item", last);
    }

    [Fact]
    public void BrowsingShowsEachRoleAndOnlyAUsableOneStaysSelected()
    {
        // To the owned knight, back one to the locked hunter, then out to the menu and in again.
        string output = Play.Run(Play.Save("role=0:-1,2:-1"), "Scene_Lobby",
            "tap 400 420;drag 400 300 -30 300;drag 400 300 610 300;back;tap 760 520;tap 400 420");
        // The commands are 1 tap, 2 and 3 drags, 4 back, 5 tap into the lobby and 6 tap closing
        // its popup. So screens[2] follows the first drag, screens[3] the second, and screens[6]
        // the return, where the knight from the save's role line is shown again.
        string[] screens = output.Split("> ");
        Assert.Contains("text 2: Knight\ntext 3: Uses: Max\ntext 5: A knight in old armour who never / leaves the field once hired.\n", screens[2]);
        Assert.Contains("text 2: Hunter\ntext 3: Uses: 0\ntext 4: Unlock for 100 kills\ntext 5: A hunter back from the hills. Every /"
            + " unlock gives three outings, so / choose the day with care.\ntext 6: 0 / 10\n", screens[3]);
        Assert.Contains("sprites ui_role: 0 1 2 3 4(gray) 5 6 7(gray) 8 9 10 14 15 16 18 23 24\n", screens[3]);
        Assert.Contains("text 2: Knight\n", screens[6]);
    }

    [Fact]
    public void UnlockingAGoldRoleSpendsAndSavesTheGold()
    {
        string save = Play.Save("gold=600");
        // 600 gold less the knight's 500 leaves the 100 that is shown and saved, and the unlock is
        // reported to analytics and Game Center with role id 2.
        string last = Play.Last(Play.Run(save, "Scene_Lobby", "tap 400 420;drag 400 300 -30 300;wait 0.3;tap 700 475"));
        Assert.Contains("analytics unlock character 2\ngame center achievement 2\nsound unlock vol 1.00\n", last);
        Assert.Contains("text 1: 100\ntext 2: Knight\ntext 3: Uses: Max\n", last);
        string text = File.ReadAllText(save);
        Assert.Contains("gold=100\n", text);
        Assert.Contains("role=0:-1,2:-1\nselect_role=2\nup=2:0\n", text);
    }

    [Fact]
    public void TheUnlockButtonIsGrayAndOffWhereTheTotalIsShort()
    {
        // 499 is one short of the 500 the knight costs, so the tap neither unlocks nor plays the
        // unlock sound.
        string last = Play.Last(Play.Run(Play.Save("gold=499"), "Scene_Lobby", "tap 400 420;drag 400 300 -30 300;wait 0.3;tap 700 475"));
        Assert.Contains(" 7(gray) ", last);
        Assert.DoesNotContain("unlock", last);
    }

    [Fact]
    public void NotEnoughGoldOffersTheStore()
    {
        // The gold is spent after the knight was chosen, so its unlock button is still on.
        Play.Here("gold=600", "Scene_Lobby", "tap 400 420;drag 400 300 -30 300;wait 0.3");
        // Setting the gold straight in the data after the knight's page is built leaves 100, short
        // of 500. The tap then offers the store, and screens[2], after the OK tap, is the store
        // screen.
        SAVEDATA.data.gold = 100;
        string[] screens = Play.Do("tap 700 475;tap 400 420").Split("> ");
        Assert.Contains("popup: Not enough gold. Visit the store? [OK] [Cancel]", screens[1]);
        Assert.Contains("sprites iap: 0 1\n", screens[2]);
    }

    [Fact]
    public void EachLobbyScreenOpensAndComesBack()
    {
        // Each screen opens on an even-numbered command and closes on the next. So names[i]'s
        // screen is screens[2 + 2i], the role screen is back in screens[3 + 2i], and screens[10]
        // is the map.
        string[] screens = Play.Run(Play.Save(string.Empty), "Scene_Lobby",
            "tap 400 420;tap 80 580;tap 70 60;tap 220 580;back;tap 360 580;tap 70 60;tap 800 60;back;tap 870 580;tap 70 60").Split("> ");
        string[] names = { "item", "weapon", "up", "iap", "map" };
        for (int i = 0; i < names.Length; i++)
        {
            Assert.Contains("sprites " + names[i] + ": 0 1", screens[2 + 2 * i]);
            Assert.DoesNotContain("ui_role", screens[2 + 2 * i]);
            Assert.Contains("sprites ui_role", screens[3 + 2 * i]);
        }
        Assert.Contains("text 7: Green Field\ntext 8: Pig Farm\n", screens[10]);
    }

    [Fact]
    public void TheMapStartsTheStageWithTheChosenMission()
    {
        // Mission 1 has the no-item and no-run limits and is not of type 0: closing the help begins
        // the battle without a level choice.
        string output = Play.Run(Play.Save("equip=0:0,0:0,3:2"), "Scene_Lobby", "tap 400 420;tap 870 580;tap 660 320;tap 240 240;tap 720 240");
        Assert.Contains("load level Scene_Stage", output);
        Assert.Contains("sprites ui_stage: 6 7 8(gray) 9(gray) 10 11 12 41 42\n", Play.Last(output));
    }

    [Fact]
    public void BackAndTheBackKeyGoToTheMenuAndTheGamePadToTheMap()
    {
        Assert.Contains("load level Scene_MainMenu", Play.Run(Play.Save(string.Empty), "Scene_Lobby", "tap 400 420;tap 70 60"));
        Assert.Contains("load level Scene_MainMenu", Play.Run(Play.Save(string.Empty), "Scene_Lobby", "tap 400 420;back"));
        // The R pad button is pressed on one command and released on the next, and the map opens
        // from that.
        Assert.Contains("sprites map: 0 1 2 3", Play.Last(Play.Run(Play.Save(string.Empty), "Scene_Lobby", "tap 400 420;pad R down;pad R up")));
    }

    [Fact]
    public void OfferWallPointsBecomeGoldOnEntryOnClosingTheWallAndOnResume()
    {
        string save = Play.Save(string.Empty);
        // The commands are 1 wait, 2 tap, 3 the offer-wall tap, 4 tap and 5 resume. The 2 points
        // from the environment show as 500 gold on entry and are then consumed to 0, so closing
        // the wall and resuming each credit 0.
        string[] screens = Play.Run(save, "Scene_Lobby", "wait 2.05;tap 400 420;tap 700 60;tap 400 420;resume", "OFFERWALL_BALANCE=2").Split("> ");
        Assert.Contains("text 1: 500\n", screens[0]);
        Assert.Contains("popup: You got 500 ! [OK]", screens[0]);
        Assert.Contains(" 5* ", screens[1]);
        Assert.Contains("offer wall open\noffer wall close\noffer wall balance 0\noffer wall consume 0\n", screens[3]);
        Assert.Contains("popup: You got 0 ! [OK]", screens[3]);
        Assert.Contains("offer wall balance 0\noffer wall consume 0\n", screens[5]);
        // Only the 500 credited on entry stays in the save.
        Assert.Contains("gold=500\n", File.ReadAllText(save));
    }

    [Fact]
    public void StoryMailFacebookAndTwitterOpenTheirPages()
    {
        string output = Play.Run(Play.Save(string.Empty), "Scene_Lobby", "tap 400 420;tap 600 60;tap 470 50;tap 330 50;tap 400 50");
        Assert.Contains("open url http://blog.studio.example/\n", output);
        Assert.Contains("open url mailto:games@studio.example\n", output);
        Assert.Contains("open url https://facebook.studio.example/en\n", output);
        Assert.Contains("open url https://twitter.studio.example/\n", output);

        Play.Here(string.Empty, "Scene_Lobby", "tap 400 420");
        // The language folder is switched after the scene is up, and it is restored in finally so
        // later tests still see En/.
        Global.LocalPath = "zh_CN/";
        try
        {
            Assert.Contains("open url http://weibo.studio.example/\n", Play.Do("tap 330 50"));
        }
        finally
        {
            Global.LocalPath = "En/";
        }
    }

    [Fact]
    public void AnOfferWallRoleShowsItsHelpTip()
    {
        // Two drags back from the farmer reach the offer-wall role, whose unlock tap opens a help
        // tip.
        string last = Play.Last(Play.Run(Play.Save(string.Empty), "Scene_Lobby", "tap 400 420;drag 400 300 -30 300;drag 400 300 -30 300;wait 0.3;tap 700 475"));
        Assert.Contains("popup: Earn points on the offer wall to unlock this role. [OK]", last);
    }

    [Fact]
    public void GameCenterSignedInShowsTheAchievementsAndSignedOutGraysTheButton()
    {
        Assert.Contains("game center achievements shown", Play.Run(Play.Save(string.Empty), "Scene_Lobby", "tap 400 420;tap 900 160", "GAMECENTER=1"));

        // Without the GAMECENTER setting the player is signed out, so the tap logs nothing and the
        // achievement sprite stays gray.
        string output = Play.Here(string.Empty, "Scene_Lobby", "tap 400 420;tap 900 160");
        Assert.DoesNotContain("achievements", output);
        Assert.Equal(Color.gray, ((GUIMgrInfo)ImageLoad.self.Get_Mgrinfo("ui_role")).list_sprite[(int)LobbyRole.EM_Sprite.achievement].color);
    }

    [Fact]
    public void ResumeSetsThe800x480ScreenBackAndReachesTheRoleScreen()
    {
        // With SCREEN=800x480, resuming sets that resolution again and then asks the offer wall
        // for its balance.
        string last = Play.Last(Play.Run(Play.Save(string.Empty), "Scene_Lobby", "resume", "SCREEN=800x480"));
        Assert.Contains("resolution 800x480\noffer wall balance 0\n", last);
    }
}
