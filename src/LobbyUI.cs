/*
 * Defines the lobby's screens, their slot numbers and the role screen's text places. Most screens
 * are plain BaseUIClass screens that only name their layout and slot. The map screen also puts
 * each mission's caption at the centre of its touch rect, and a tap on a mission starts the stage.
 */
using UnityEngine;

// The lobby's screens: the values of EM_LobbyState are their slots in ManagerLobby.SelectUI.
[System.Serializable]
public enum EM_LobbyState
{
    role = 0,
    weapon = 1,
    item = 2,
    map = 3,
    iap = 4,
    score = 5,
    upgrade = 6,
}

public enum EM_ANALYTICSACTION
{
    character = 0,
    item = 1,
    summon = 2,
    autofire_off = 8,
    autofire_on = 9,
}

public enum EM_CONTROLTYPE
{
    device,
    joystick,
}

[System.Serializable]
public class DDLobbyRole : BaseDeviceDifference
{
    /// <summary>
    /// Extra places besides the texts; only index 0, the caption's box, is filled.
    /// </summary>
    private Vector2[] pos_other;

    /// <summary>
    /// The role screen's texts (LobbyRole.EM_TEXT) and the caption's box, in GM2 places.
    /// </summary>
    public virtual void Init()
    {
        // The seven places fill pos_text in EM_TEXT order and are converted from GM2 to screen
        // pixels. On a 480x320 screen (scale 0.5), (200, 140) becomes (100, 70).
        Init_Text((int)LobbyRole.EM_TEXT.max);
        Vector2[] pos = new Vector2[] { new Vector2(200, 140), new Vector2(420, 140), new Vector2(640, 180),
            new Vector2(640, 220), new Vector2(640, 260), new Vector2(640, 300), new Vector2(310, 440) };
        // The loop runs over pos.Length, so pos_text must hold at least seven entries.
        for (int i = 0; i < pos.Length; i++)
            pos_text[i] = iPhoneConver.CGM2TextPos(pos[i]);
        fontinfo_text[(int)LobbyRole.EM_TEXT.caption].size = 16;
        pos_other = new Vector2[] { iPhoneConver.CGM2TextPos(new Vector2(280, 128)) };
    }

    /// <summary>
    /// Only index 0 exists.
    /// </summary>
    public virtual Vector2 Get_OtherPos(int i) { return pos_other[i]; }
}

[System.Serializable]
public class LobbyItem : BaseUIClass
{
    /// <summary>
    /// These screens differ only in name, which picks their TexFile/, Layout/ and Atlas/ files, and
    /// keyState, their slot; everything else is BaseUIClass's plain screen.
    /// </summary>
    public LobbyItem()
    {
        name = "item";
        keyState = (int)EM_LobbyState.item;
    }
}

[System.Serializable]
public class LobbyWeapon : BaseUIClass
{
    public LobbyWeapon()
    {
        name = "weapon";
        keyState = (int)EM_LobbyState.weapon;
    }
}

[System.Serializable]
public class LobbyIap : BaseUIClass
{
    public LobbyIap()
    {
        name = "iap";
        keyState = (int)EM_LobbyState.iap;
    }
}

[System.Serializable]
public class LobbyScore : BaseUIClass
{
    public LobbyScore()
    {
        name = "score";
        keyState = (int)EM_LobbyState.score;
    }
}

[System.Serializable]
public class LobbyUp : BaseUIClass
{
    public LobbyUp()
    {
        name = "up";
        keyState = (int)EM_LobbyState.upgrade;
    }
}

/// <summary>
/// The stage map: touch 0 is the back button, touch 1 and on the missions of MISSIONINFO.list, each
/// named by its map caption. A tap on one chooses it and starts the stage.
/// </summary>
[System.Serializable]
public class LobbyMap : BaseUIClass
{
    public LobbyMap()
    {
        name = "map";
        keyState = (int)EM_LobbyState.map;
    }

    public override void CheckIn()
    {
        base.CheckIn();
        // Mission i uses touch rect i + 1 because rect 0 is the back button, and its text id
        // follows the role screen's texts. A rect at x 100, y 200, 80 wide and 40 high puts the
        // caption at (140, 220).
        for (int i = 0; i < MISSIONINFO.list.Count; i++)
        {
            Rect rect = buttonTouch.touchRect[i + 1].rect;
            int id = (int)LobbyRole.EM_TEXT.max + i;
            ManagerText.self.GetTextObj(id).pos = new Vector2(rect.x + rect.width / 2, rect.y + rect.height / 2);
            ManagerText.self.SetText(id, CAPTIONDETAIL.GetData(MISSIONINFO.list[i].id, ManagerLobby.list_mapcaption).name);
        }
    }

    public override void CheckOut()
    {
        base.CheckOut();
        // Only the mission captions are hidden here; the base call hides the sprites and touches.
        for (int i = 0; i < MISSIONINFO.list.Count; i++)
            ManagerText.self.SetEnable((int)LobbyRole.EM_TEXT.max + i, false);
    }

    public override int CheckButton()
    {
        // The base returns 0 for the back button or back key, else keyState. A tap on touch 2
        // chooses MISSIONINFO.list[1].
        int state = base.CheckButton();
        if (buttonTouch.touchState == TOUCHSTATE.sameup && buttonTouch.touchIndex > 0)
        {
            MISSIONINFO.choose_mission = MISSIONINFO.list[buttonTouch.touchIndex - 1];
            Application.LoadLevel("Scene_Stage");
        }
        return state;
    }
}
