using System.Collections.Generic;
using UnityEngine;

// The game's tables: text files under Resources, one record a line, read once into static lists.

public enum EM_UNLOCK_TERM
{
    kill,
    gold,
    iap,
    adwall,
}

public class PLAYERROLEINFO
{
    public int id;
    // Which icon atlas (0 or 1) and which frame of it.
    public int mat;
    public int pic;
    public int unlock_term;
    public int unlock_value;
    public int unlock_count;
    public int max_point;

    public static List<PLAYERROLEINFO> list = Read();

    static List<PLAYERROLEINFO> Read()
    {
        List<PLAYERROLEINFO> list = new List<PLAYERROLEINFO>();
        foreach (string[] f in ReadFile.ReadTable("Table/Role"))
        {
            int[] v = ReadFile.ToInt(f);
            PLAYERROLEINFO info = new PLAYERROLEINFO();
            info.id = v[0];
            info.mat = v[1];
            info.pic = v[2];
            info.unlock_term = v[3];
            info.unlock_value = v[4];
            info.unlock_count = v[5];
            info.max_point = v[6];
            list.Add(info);
        }
        return list;
    }

    public static int GetIdx(int id) { return list.FindIndex(info => info.id == id); }

    public static PLAYERROLEINFO GetData_index(int idx) { return idx >= 0 && idx < list.Count ? list[idx] : null; }
}

public class CAPTIONINFO
{
    public int id;
    public string text;

    /// <summary>
    /// A caption file: the id, then the caption's fields.
    /// </summary>
    public static void Read(string file_path, List<CAPTIONINFO> list)
    {
        foreach (string[] f in ReadFile.ReadTable(file_path))
        {
            CAPTIONINFO info = new CAPTIONINFO();
            info.id = int.Parse(f[0]);
            info.text = string.Join("\t", f, 1, f.Length - 1);
            list.Add(info);
        }
    }
}

public class CAPTIONDETAIL
{
    public int id;
    public string name;
    public string loadown;
    public string price;
    public string caption;

    /// <summary>
    /// The fields are the name, the type text, the price text and the caption.
    /// </summary>
    public void Init(int id, string text)
    {
        string[] f = text.Split('\t');
        this.id = id;
        name = f[0];
        loadown = f[1];
        price = f[2];
        caption = f[3];
    }

    public static CAPTIONDETAIL GetData(int id, List<CAPTIONDETAIL> list) { return list.Find(data => data.id == id); }
}

public class ColdText
{
    /// <summary>
    /// Fills the text's %s places with the values, in order.
    /// </summary>
    public static string Combine(string text, string[] values)
    {
        foreach (string value in values)
        {
            int i = text.IndexOf("%s");
            if (i >= 0)
                text = text.Substring(0, i) + value + text.Substring(i + 2);
        }
        return text;
    }

    public static string Combine(string text, int[] values) { return Combine(text, System.Array.ConvertAll(values, v => v.ToString())); }
}

public class MyTips
{
    static string[] list_tip;

    /// <summary>
    /// Line n of the tips file.
    /// </summary>
    public static string GetTip(int n)
    {
        if (list_tip == null)
            list_tip = ((TextAsset)Resources.Load("GameText/" + Global.LocalPath + "Tips", typeof(TextAsset))).text.Replace("\r", string.Empty).Split('\n');
        return list_tip[n];
    }
}

public class MISSIONINFO
{
    public int id;
    public int id_map;
    public int id_mission;
    // Type 0 missions let the player choose a level first.
    public int type;

    public static List<MISSIONINFO> list = Read();
    // Set by the stage map; the stage started on its own plays the first mission.
    public static MISSIONINFO choose_mission = list[0];

    static List<MISSIONINFO> Read()
    {
        List<MISSIONINFO> list = new List<MISSIONINFO>();
        foreach (string[] f in ReadFile.ReadTable("Table/Mission"))
        {
            int[] v = ReadFile.ToInt(f);
            MISSIONINFO info = new MISSIONINFO();
            info.id = v[0];
            info.id_map = v[1];
            info.id_mission = v[2];
            info.type = v[3];
            list.Add(info);
        }
        return list;
    }
}

public class RANKINFO
{
    public static List<string[]> list = ReadFile.ReadTable("Table/Rank");

    public static int GetIdx(int id_mission) { return list.FindIndex(f => int.Parse(f[0]) == id_mission); }
}

public class DEFAULTDATA
{
    // After how many kills and how much gold the heap sound plays.
    public int soundheap_kill;
    public int soundheap_gold;

    public static DEFAULTDATA info = Read();

    static DEFAULTDATA Read()
    {
        int[] v = ReadFile.ToInt(ReadFile.ReadTable("Table/Default")[0]);
        DEFAULTDATA info = new DEFAULTDATA();
        info.soundheap_kill = v[0];
        info.soundheap_gold = v[1];
        return info;
    }
}

public class WAVEINFO
{
    public int id_mission;
    // Gold won in the wave, in percent.
    public int gold_bonus;
    public List<int> list_limit = new List<int>();
}

// The battle's tables, which ManagerStage.Awake reads for the battle code.

public class WEAPONSKILLINFO
{
    public static List<string[]> list;
    public static void Read() { list = list ?? ReadFile.ReadTable("Table/WeaponSkill"); }
}

public class BULLETINFO
{
    public static List<string[]> list;
    public static void Read() { list = list ?? ReadFile.ReadTable("Table/Bullet"); }
}

public class EMITTERINFO
{
    public static List<string[]> list;
    public static void Read() { list = list ?? ReadFile.ReadTable("Table/Emitter"); }
}

public class BULLETSKILLINFO
{
    public static List<string[]> list;
    public static void Read() { list = list ?? ReadFile.ReadTable("Table/BulletSkill"); }
}

public class EFFECTINFO
{
    public static List<string[]> list;
    public static void Read() { list = list ?? ReadFile.ReadTable("Table/Effect"); }
}

public class AIINFO
{
    public static List<string[]> list;
    public static void Read() { list = list ?? ReadFile.ReadTable("Table/AI"); }
}

public class CALLINFO
{
    public static List<string[]> list;
    public static void Read() { list = list ?? ReadFile.ReadTable("Table/Call"); }
}

public class LITTLECALLINFO
{
    public static List<string[]> list;
    public static void Read() { list = list ?? ReadFile.ReadTable("Table/LittleCall"); }
}

public class C_REWARDINFO
{
    public static List<string[]> list;
    public static void Read() { list = list ?? ReadFile.ReadTable("Table/Reward"); }
}
