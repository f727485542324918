using System.Collections.Generic;
using UnityEngine;

public enum EM_STAGESTATE
{
    init,
    level,
    begin,
    play,
    pause,
    pausecd,
    result,
    help,
    max,
}

public enum EM_STAGELIMIT
{
    no_item,
    no_run,
}

public enum EM_STAGEICONTYPE
{
    enemy,
    item,
    weapon,
    gold,
    stone,
}

public enum EM_EFFECTPOS
{
    껌,
}

/// <summary>
/// What one stage has won and has equipped, from the save.
/// </summary>
[System.Serializable]
public class StageTmpData
{
    public CL_ITEM[] equip_item;
    public int kill;
    public int gold;
    private int kill_saved;
    private int gold_saved;

    public virtual void Init()
    {
        equip_item = new CL_ITEM[3];
        for (int i = 0; i < 3; i++)
        {
            equip_item[i] = new CL_ITEM();
            equip_item[i].id = SAVEDATA.data.equip_item[i].id;
            equip_item[i].count = SAVEDATA.data.equip_item[i].count;
        }
        kill = gold = kill_saved = gold_saved = 0;
    }

    /// <summary>
    /// The seed equipped in the first slot, or 0.
    /// </summary>
    public virtual int Get_Seed() { return equip_item[0].count > 0 ? equip_item[0].id : 0; }

    /// <summary>
    /// Adds to the save what was won since it was last saved, so saving twice counts it once.
    /// </summary>
    public virtual void Save_Kill_Gold()
    {
        SAVEDATA.showMeIapKill(kill - kill_saved);
        SAVEDATA.data.Show_me_gold(gold - gold_saved);
        kill_saved = kill;
        gold_saved = gold;
        GameSaveLoad.SaveKill();
        GameSaveLoad.SaveGold();
    }

    /// <summary>
    /// The items left are what the save has equipped from now on. Under the no-item limit nothing
    /// was used: the item count was zeroed only to keep the item button off.
    /// </summary>
    public virtual void ComputeUse()
    {
        if (ManagerEnemyWave.self.CheckLimit(EM_STAGELIMIT.no_item) >= 0)
            return;
        for (int i = 0; i < 3; i++)
            SAVEDATA.data.equip_item[i].count = equip_item[i].count;
        GameSaveLoad.SaveEquip();
    }

    public virtual void End()
    {
        Save_Kill_Gold();
        ComputeUse();
    }
}

/// <summary>
/// The result panel: the stage's kill and gold counted up in texts 3 and 4, and the lobby and retry
/// buttons.
/// </summary>
[System.Serializable]
public class GameResult
{
    private int show_kill;
    private int show_gold;

    public virtual void Init(int type)
    {
        ManagerStage stage = ManagerStage.self;
        foreach (GM2GUITouchAI sprite in stage.mgrinfo_result.list_sprite)
            sprite.SetVisible(true);
        stage.mgrinfo_ui.list_sprite[35].SetVisible(true);
        stage.mgrinfo_ui.list_sprite[36].SetVisible(true);
        show_kill = show_gold = 0;
    }

    public virtual void Update()
    {
        StageTmpData tmpData = ManagerStage.self.tmpData;
        show_kill = Mathf.Min(tmpData.kill, show_kill + tmpData.kill / 25 + 1);
        show_gold = Mathf.Min(tmpData.gold, show_gold + tmpData.gold / 25 + 1);
        ManagerText.self.SetText(3, string.Empty + show_kill);
        ManagerText.self.SetText(4, string.Empty + show_gold);
    }
}

[System.Serializable]
public class DeviceDifferenceStage : BaseDeviceDifference
{
    /// <summary>
    /// Text 0 is the pause countdown, 1 and 2 the kill and gold in play, 3 and 4 on the result panel.
    /// </summary>
    public virtual void Init()
    {
        Init_Text(30);
        Vector2[] pos = new Vector2[] { new Vector2(480, 320), new Vector2(820, 40), new Vector2(820, 80),
            new Vector2(560, 300), new Vector2(560, 360) };
        for (int i = 0; i < pos.Length; i++)
            pos_text[i] = iPhoneConver.CGM2TextPos(pos[i]);
        fontinfo_text[0].size = 60;
    }
}

/// <summary>
/// Follows the target on x and z, within Horizontal (x) and Vertical (z), each given as (max, min).
/// </summary>
public class FollowTransform : MonoBehaviour
{
    public Vector2 Vertical;
    public Vector2 Horizontal;
    public Transform targetTransform;

    public virtual void Update()
    {
        if (!targetTransform)
            return;
        Vector3 pos = transform.position;
        pos.x = Mathf.Clamp(targetTransform.position.x, Horizontal.y, Horizontal.x);
        pos.z = Mathf.Clamp(targetTransform.position.z, Vertical.y, Vertical.x);
        transform.position = pos;
    }
}

/// <summary>
/// Shakes the camera's field of view about valueorg, shocktimepersec swings a second, its amplitude
/// falling by e every 1/timeconst seconds.
/// </summary>
public class CameraShock : MonoBehaviour
{
    private float amplitude;
    private float timeconst;
    private float valueorg;
    private int shocktimepersec;
    private float start;
    private bool bShock;

    public virtual void CameraShockEnable(float amplitude, float timeconst, float valueorg, int shocktimepersec)
    {
        this.amplitude = amplitude;
        this.timeconst = timeconst;
        this.valueorg = valueorg;
        this.shocktimepersec = shocktimepersec;
        start = Time.time;
        bShock = true;
    }

    public virtual void Update()
    {
        if (!bShock)
            return;
        Camera camera = (Camera)GetComponent(typeof(Camera));
        float t = Time.time - start;
        float a = amplitude * Mathf.Exp(-t * timeconst);
        camera.fieldOfView = valueorg + a * Mathf.Sin(2 * Mathf.PI * shocktimepersec * t);
        if (a < 0.01f)
        {
            camera.fieldOfView = valueorg;
            bShock = false;
        }
    }
}

public class BaseAI : MonoBehaviour
{
    /// <summary>
    /// Puts the effect prefab Prefab/effect/name at this actor, on it when bFollow.
    /// </summary>
    public virtual GameObject CreateEffect(EM_EFFECTPOS pos, string name, bool bFollow)
    {
        GameObject effect = RoleCreate.Model("Prefab/effect/", name, bFollow ? transform : null);
        effect.transform.position = transform.position;
        return effect;
    }
}

/// <summary>
/// The player's actor. Its moving and shooting are the battle's; here are the calls the stage makes.
/// </summary>
public class PlayerAI : MonoBehaviour
{
    [System.NonSerialized]
    public static PlayerAI self;

    public BaseAI baseAI;
    public bool bLimitRun;
    public bool bAuto;
    public bool bPause;
    public bool bJoystick = true;

    public virtual void Awake()
    {
        self = this;
        baseAI = (BaseAI)gameObject.AddComponent(typeof(BaseAI));
    }

    /// <summary>
    /// The play UI the player drives: the joystick (sprites 6 and 7), the item and run buttons (8, 9).
    /// </summary>
    public virtual void ShowUI(bool show)
    {
        for (int i = 6; i <= 9; i++)
            ManagerStage.self.mgrinfo_ui.list_sprite[i].SetVisible(show);
    }

    public virtual void Set_Auto() { bAuto = true; }

    public virtual void StagePause() { bPause = true; }

    public virtual void StageContinue() { bPause = false; }

    public virtual void UseItem(int count)
    {
        SoundPlay.Self.PlaySound("item");
        Debug.Log("item used, " + count + " left");
    }

    public virtual void Run()
    {
        if (!bLimitRun)
            SoundPlay.Self.PlaySound("run");
    }

    public virtual void HeapSound(int count, int percent) { SoundPlay.Self.PlaySound("heap"); }

    public virtual void DisableJoystick()
    {
        bJoystick = false;
        ShowUI(false);
    }
}

/// <summary>
/// The pig of a map that has one: it takes the stage's gold and kills.
/// </summary>
public class PigAI : MonoBehaviour
{
    [System.NonSerialized]
    public static PigAI self;

    public int kill;
    public int gold;

    public virtual void Awake() { self = this; }

    public virtual void Set_Kill(int kill) { this.kill += kill; }

    public virtual void Set_Gold(int gold)
    {
        this.gold += gold;
        Debug.Log("pig gold " + this.gold);
    }

    public static void GameOver()
    {
        if (self)
            self.enabled = false;
    }
}

/// <summary>
/// The seed tree, which grows with the stage's kills.
/// </summary>
public class TreeAI : MonoBehaviour
{
    static TreeAI tree;

    public int id;
    public int lv;
    public int collect;

    public virtual void Init(int id, int lv)
    {
        this.id = id;
        this.lv = lv;
        tree = this;
    }

    public static void Collect(int kill)
    {
        if (tree)
            tree.collect += kill;
    }
}

public class EnemyAI : MonoBehaviour
{
    static List<EnemyAI> list_enemy = new List<EnemyAI>();

    public virtual void Awake() { list_enemy.Add(this); }

    public static void Turn_off_AllAI()
    {
        foreach (EnemyAI enemy in list_enemy)
            enemy.enabled = false;
    }

    public static void Release() { list_enemy.Clear(); }
}

public class ManagerObjPool
{
    // Objects the battle keeps for reuse, released with the stage.
    public static List<GameObject> list_obj = new List<GameObject>();

    public static void Release() { list_obj.Clear(); }
}

/// <summary>
/// The waves of the chosen mission (Table/Wave: mission, gold bonus, limits split by commas). It is
/// enabled when the battle begins.
/// </summary>
public class ManagerEnemyWave : MonoBehaviour
{
    [System.NonSerialized]
    public static ManagerEnemyWave self;

    public WAVEINFO waveinfo_now = new WAVEINFO();

    public virtual void Awake()
    {
        self = this;
        enabled = false;
        foreach (string[] f in ReadFile.ReadTable("Table/Wave"))
            if (int.Parse(f[0]) == MISSIONINFO.choose_mission.id_mission)
            {
                waveinfo_now.id_mission = int.Parse(f[0]);
                waveinfo_now.gold_bonus = int.Parse(f[1]);
                foreach (string limit in f[2].Split(','))
                    if (limit != string.Empty)
                        waveinfo_now.list_limit.Add((int)System.Enum.Parse(typeof(EM_STAGELIMIT), limit));
            }
    }

    /// <summary>
    /// 0 or more when the wave has the limit, else -1.
    /// </summary>
    public virtual int CheckLimit(EM_STAGELIMIT limit) { return waveinfo_now.list_limit.IndexOf((int)limit); }

    public virtual void GameOver() { enabled = false; }
}

public class ManagerItemPop : MonoBehaviour
{
    [System.NonSerialized]
    public static ManagerItemPop self;

    public int seed;
    public GameObject tree;
    public bool bPop;

    public virtual void Awake() { self = this; }

    public virtual void Set_StagePop()
    {
        seed = 0;
        tree = null;
        bPop = false;
    }

    public virtual void Set_Tree(int seed, GameObject tree)
    {
        this.seed = seed;
        this.tree = tree;
    }

    public virtual void StartPop() { bPop = true; }

    public virtual void GameOver() { bPop = false; }
}

/// <summary>
/// The level choice of a type-0 mission: the plain screen "level", one button a level. A tap sets
/// the stage's level and begins the battle.
/// </summary>
public class ManagerLevel : MonoBehaviour
{
    [System.NonSerialized]
    public static ManagerLevel self;

    private BaseUIClass ui;

    public virtual void Awake() { self = this; }

    public virtual void OpenLevel()
    {
        ui = new BaseUIClass();
        ui.name = "level";
        ui.Init(null, null, null);
        ui.CheckIn();
    }

    public virtual void Update()
    {
        if (ui == null || !ui.enabled)
            return;
        ui.buttonTouch.Check();
        if (ui.buttonTouch.touchState == TOUCHSTATE.sameup)
        {
            ManagerStage.self.level = ui.buttonTouch.touchIndex;
            ui.CheckOut();
            ManagerStage.self.GoBegin();
        }
    }
}

public class RoleCreate
{
    /// <summary>
    /// Makes a model from its prefab, path + name, under parent when there is one.
    /// </summary>
    public static GameObject Model(string path, string name, Transform parent)
    {
        GameObject model = (GameObject)Object.Instantiate(Resources.Load(MyDevice.DevicePath + path + name, typeof(GameObject)), Vector3.zero, Quaternion.identity);
        if (parent)
            model.transform.parent = parent;
        return model;
    }

    /// <summary>
    /// The player of a role, from Prefab/role/role_id.
    /// </summary>
    public static PlayerAI Player(int role) { return (PlayerAI)Model("Prefab/role/", "role_" + role, null).GetComponent(typeof(PlayerAI)); }
}
