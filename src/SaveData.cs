using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The settings of the shipped build: the full English build with the store and the offer wall.
/// </summary>
public class Global
{
    public static string LocalPath = "En/";
    public static bool bLite = false;
    public static Camera TheCamera;
}

public class MyGameSetting
{
    public static string ver = "1.0";
    public static bool bIap = true;
    public static int OfferWall_Type = 1;
}

public class CL_WEAPONLV
{
    public int id;
    public int lv;
}

public class CL_ITEM
{
    public int id;
    public int count;
}

public class PLAYERUP
{
    public int id;
    public int point;

    public static PLAYERUP GetData(int id) { return SAVEDATA.data.list_up.Find(up => up.id == id); }
}

public class GAMETIMEINFO
{
    public static int total;
    public static int daily;
    public static string day;

    /// <summary>
    /// Adds one stretch of play, in seconds, to the total and to today's time.
    /// </summary>
    public static void SetGameTime(int time)
    {
        string today = System.DateTime.Now.ToString("yyyyMMdd");
        if (day != today)
        {
            day = today;
            daily = 0;
        }
        total += time;
        daily += time;
    }
}

/// <summary>
/// The player's progress, loaded through GameSaveLoad the first time it is used.
/// </summary>
public class SAVEDATA
{
    public static SAVEDATA data = GameSaveLoad.Load();

    public int firstbuy;
    public int select_role;
    public int autofire;
    public int gold;
    public int kill;
    // Role id to count: below 0 owned without limit, 0 locked, above 0 uses left.
    public Dictionary<int, int> list_role = new Dictionary<int, int>();
    public List<PLAYERUP> list_up = new List<PLAYERUP>();
    public List<CL_WEAPONLV> list_weaponlv = new List<CL_WEAPONLV>();
    // The equipped seed, summon and item.
    public CL_ITEM[] equip_item;

    public int AllGold() { return gold; }

    public void Show_me_gold(int add) { gold += add; }

    public int HasRole(int id)
    {
        int count;
        return list_role.TryGetValue(id, out count) ? count : 0;
    }

    /// <summary>
    /// A count above 0 is added to the uses left; any other count replaces them.
    /// </summary>
    public void UnLockRole(int id, int count)
    {
        list_role[id] = count > 0 ? Mathf.Max(0, HasRole(id)) + count : count;
        if (PLAYERUP.GetData(id) == null)
        {
            PLAYERUP up = new PLAYERUP();
            up.id = id;
            list_up.Add(up);
        }
    }

    public CL_WEAPONLV GetSeedLv(int seed)
    {
        CL_WEAPONLV seedlv = list_weaponlv.Find(lv => lv.id == seed);
        if (seedlv == null)
        {
            seedlv = new CL_WEAPONLV();
            seedlv.id = seed;
        }
        return seedlv;
    }

    public static int getKill() { return data.kill; }

    public static void showMeIapKill(int add) { data.kill += add; }

    public static void UseRole()
    {
        int count = data.HasRole(data.select_role);
        if (count > 0)
            data.list_role[data.select_role] = count - 1;
    }
}

/// <summary>
/// Reads and writes the save through PlayerPrefs, one part a key; lists are written as
/// id:value pairs split by commas.
/// </summary>
public class GameSaveLoad
{
    // Set while the save carries the compensation mark; Load clears the mark. The static
    // constructor has the mark read before Load first runs, whichever of the two is used first.
    public static bool bCompensate = PlayerPrefs.HasKey("compensate");

    static GameSaveLoad() { }

    static List<int[]> Pairs(string text)
    {
        return text.Split(',').Where(p => p != string.Empty).Select(p => ReadFile.ToInt(p.Split(':'))).ToList();
    }

    static void SavePairs(string key, IEnumerable<string> pairs) { PlayerPrefs.SetString(key, string.Join(",", pairs)); }

    /// <summary>
    /// A new save owns the first role without limit and has nothing equipped.
    /// </summary>
    public static SAVEDATA Load()
    {
        SAVEDATA data = new SAVEDATA();
        data.gold = PlayerPrefs.GetInt("gold", 0);
        data.kill = PlayerPrefs.GetInt("kill", 0);
        data.firstbuy = PlayerPrefs.GetInt("firstbuy", 0);
        data.autofire = PlayerPrefs.GetInt("autofire", 0);
        data.select_role = PlayerPrefs.GetInt("select_role", PLAYERROLEINFO.list[0].id);
        foreach (int[] p in Pairs(PlayerPrefs.GetString("role", PLAYERROLEINFO.list[0].id + ":-1")))
            data.list_role[p[0]] = p[1];
        foreach (int[] p in Pairs(PlayerPrefs.GetString("up", string.Empty)))
        {
            PLAYERUP up = new PLAYERUP();
            up.id = p[0];
            up.point = p[1];
            data.list_up.Add(up);
        }
        foreach (int[] p in Pairs(PlayerPrefs.GetString("weaponlv", string.Empty)))
        {
            CL_WEAPONLV lv = new CL_WEAPONLV();
            lv.id = p[0];
            lv.lv = p[1];
            data.list_weaponlv.Add(lv);
        }
        data.equip_item = Pairs(PlayerPrefs.GetString("equip", "0:0,0:0,0:0")).Select(p => new CL_ITEM { id = p[0], count = p[1] }).ToArray();
        GAMETIMEINFO.total = PlayerPrefs.GetInt("totaltime", 0);
        GAMETIMEINFO.daily = PlayerPrefs.GetInt("dailytime", 0);
        GAMETIMEINFO.day = PlayerPrefs.GetString("day", string.Empty);
        if (PlayerPrefs.HasKey("compensate"))
            PlayerPrefs.DeleteKey("compensate");
        return data;
    }

    public static void SaveGold() { PlayerPrefs.SetInt("gold", SAVEDATA.data.gold); }

    public static void SaveKill() { PlayerPrefs.SetInt("kill", SAVEDATA.data.kill); }

    public static void SaveOwnRole()
    {
        SavePairs("role", SAVEDATA.data.list_role.Select(role => role.Key + ":" + role.Value));
        PlayerPrefs.SetInt("select_role", SAVEDATA.data.select_role);
    }

    public static void SaveUp() { SavePairs("up", SAVEDATA.data.list_up.Select(up => up.id + ":" + up.point)); }

    public static void SaveEquip() { SavePairs("equip", SAVEDATA.data.equip_item.Select(item => item.id + ":" + item.count)); }

    public static void SaveAuto() { PlayerPrefs.SetInt("autofire", SAVEDATA.data.autofire); }

    public static void SaveTotalGameTime() { PlayerPrefs.SetInt("totaltime", GAMETIMEINFO.total); }

    public static void SaveDailyGameTime()
    {
        PlayerPrefs.SetString("day", GAMETIMEINFO.day);
        PlayerPrefs.SetInt("dailytime", GAMETIMEINFO.daily);
    }

    public static void SaveVol_Music() { PlayerPrefs.SetFloat("vol_music", SoundManager.vol_music); }

    public static void SaveVol_Sound() { PlayerPrefs.SetFloat("vol_sound", SoundManager.vol_sound); }
}
