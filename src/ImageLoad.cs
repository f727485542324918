using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using CompilerGenerated;
using MyDelegateType;

/// <summary>
/// One entry of a sprite layout: its atlas frame and its place, the sprite's centre in GM2
/// coordinates.
/// </summary>
public class TEXFILESTRUCT
{
    public int frame;
    public Vector2 pos;
}

public class GUIManager
{
    public enum Layers
    {
        background,
        normal,
        obj_menu_layer,
        obj_menu_layer2,
        debug_1,
        debug_2,
        debug_3,
    }

    public Material material;
    public Layers layer;
    public bool visible = true;
    public List<GM2GUITouchAI> list_sprite = new List<GM2GUITouchAI>();
}

/// <summary>
/// A named sprite list. Hide and Show switch the whole list and keep each sprite's own visibility.
/// </summary>
public class GUIMgrInfo
{
    public string name;
    public GUIManager guimgr = new GUIManager();
    public List<GM2GUITouchAI> list_sprite;

    public GUIMgrInfo() { list_sprite = guimgr.list_sprite; }

    public void Show() { guimgr.visible = true; }
    public void Hide() { guimgr.visible = false; }
}

public class GM2GUITouchAI
{
    public Vector2 pos;
    // The part of its atlas frame drawn; a cooldown bar cuts it down from GetOrgRect.
    public Rect rect;
    public Vector2 size = Vector2.one;
    public Color color = Color.white;
    public bool visible;

    private Rect org_rect;
    private List<GUIScaleSimple> list_scale = new List<GUIScaleSimple>();
    private int scale_now;
    private GUIMoveLine move;
    private MoveEndCall move_endcall;

    public GM2GUITouchAI(Vector2 pos, Rect rect)
    {
        this.pos = pos;
        this.rect = org_rect = rect;
    }

    public void SetVisible(bool visible) { this.visible = visible; }
    public void SetSize(float x, float y) { size = new Vector2(x, y); }
    public void SetColor(Color color) { this.color = color; }
    public void SetPos(float x, float y) { pos = new Vector2(x, y); }
    public Vector2 GetPos() { return pos; }
    public Rect GetOrgRect() { return org_rect; }

    public void Reset_ScaleAnimation(bool reset)
    {
        list_scale.Clear();
        scale_now = 0;
        if (reset)
            size = Vector2.one;
    }

    public void Add_ScaleAnimation(GUIScaleSimple scale) { list_scale.Add(scale); }

    public void Set_MoveEndCall(MoveEndCall call) { move_endcall = call; }

    public void Set_Move(GUIMoveLine line) { move = line; }

    public void onMoveEnd(Vector2 pos, int key)
    {
        move = null;
        if (move_endcall != null)
            move_endcall();
    }

    /// <summary>
    /// Plays the scale animations in order, over and over, and follows the move under way.
    /// </summary>
    public void Update()
    {
        if (list_scale.Count > 0)
        {
            GUIScaleSimple scale = list_scale[scale_now];
            if (!scale.bEnabled)
                scale.Set_Enabled(true);
            size = scale.Get_Scale();
            if (!scale.bEnabled)
                scale_now = (scale_now + 1) % list_scale.Count;
        }
        if (move != null)
            pos = move.Get_Pos();
    }
}

/// <summary>
/// A timed change of scale, played as a GUIMoveLine of scales.
/// </summary>
public class GUIScaleSimple
{
    public bool bEnabled;
    private GUIMoveLine line = new GUIMoveLine();
    private int key;

    public void Init(float time, Vector2 scale_org, Vector2 scale_end)
    {
        line.Init(time, scale_org, scale_end);
        line.Set_EndCall(onEnd);
    }

    public void Set_Key(int key) { this.key = key; }

    public void Set_Enabled(bool on)
    {
        bEnabled = on;
        line.Set_Enabled(on);
    }

    public Vector2 Get_Scale() { return line.Get_Pos(); }

    void onEnd(Vector2 scale, int key) { bEnabled = false; }
}

/// <summary>
/// A timed slide from one point to another. It runs on real time, so it goes on while
/// Time.timeScale is 0, and calls its end call once when it arrives.
/// </summary>
public class GUIMoveLine
{
    private float time;
    private float start;
    private Vector2 pos_org;
    private Vector2 pos_end;
    private bool bEnabled;
    private int key;
    private __GUIMoveLine_EndCall endcall;

    public void Init(float time, Vector2 pos_org, Vector2 pos_end)
    {
        this.time = time;
        this.pos_org = pos_org;
        this.pos_end = pos_end;
    }

    public void Set_EndCall(__GUIMoveLine_EndCall call) { endcall = call; }

    public void Set_Enabled(bool on)
    {
        bEnabled = on;
        start = Time.realtimeSinceStartup;
    }

    public void Reset() { bEnabled = false; }

    public Vector2 Get_Pos()
    {
        if (!bEnabled)
            return pos_org;
        float t = (Time.realtimeSinceStartup - start) / time;
        if (t >= 1)
        {
            bEnabled = false;
            if (endcall != null)
                endcall(pos_end, key);
            return pos_end;
        }
        return Vector2.Lerp(pos_org, pos_end, t);
    }
}

/// <summary>
/// Moves the text object it stands on along a GUIMoveLine.
/// </summary>
public class GUITextAI : MonoBehaviour
{
    private GUIMoveLine move;
    private GUITextObj textobj;

    public void Init() { textobj = (GUITextObj)GetComponent(typeof(GUITextObj)); }

    public void Set_Move(GUIMoveLine line) { move = line; }

    public virtual void Update()
    {
        if (move != null)
            textobj.pos = move.Get_Pos();
    }
}

/// <summary>
/// The role carousel: the selected icon stands at the anchor, the others step by step beside it,
/// and count of them are shown.
/// </summary>
public class GUIGroupMove
{
    public enum EM_FIRSTTYPE
    {
        mid,
    }

    public int now_idx;
    private List<GM2GUITouchAI> list_sprite;
    private int count;
    private Vector2 anchor;
    private int step;

    public void Init(List<GM2GUITouchAI> list_sprite, int count, EM_FIRSTTYPE type, Vector2 anchor, int step)
    {
        this.list_sprite = list_sprite;
        this.count = count;
        this.anchor = anchor;
        this.step = step;
    }

    Vector2 Place(int i) { return new Vector2(anchor.x + (i - now_idx) * step, anchor.y); }

    void Show()
    {
        for (int i = 0; i < list_sprite.Count; i++)
            list_sprite[i].SetVisible(Mathf.Max(i - now_idx, now_idx - i) <= count / 2);
    }

    public void GoTo(int idx)
    {
        now_idx = idx;
        for (int i = 0; i < list_sprite.Count; i++)
            list_sprite[i].SetPos(Place(i).x, Place(i).y);
        Show();
    }

    public void DragDown()
    {
        foreach (GM2GUITouchAI sprite in list_sprite)
            sprite.Set_Move(null);
    }

    public void DragMove(float x)
    {
        for (int i = 0; i < list_sprite.Count; i++)
            list_sprite[i].SetPos(Place(i).x + x, anchor.y);
    }

    /// <summary>
    /// Snaps to the nearest index, clamped to the list, and moves the icons there.
    /// </summary>
    public void DragUp(float x)
    {
        Vector2[] from = new Vector2[list_sprite.Count];
        for (int i = 0; i < list_sprite.Count; i++)
            from[i] = Place(i) + new Vector2(x, 0);
        now_idx = (int)Mathf.Clamp(now_idx - Mathf.RoundToInt(x / step), 0, list_sprite.Count - 1);
        for (int i = 0; i < list_sprite.Count; i++)
        {
            GUIMoveLine line = new GUIMoveLine();
            line.Init(0.2f, from[i], Place(i));
            line.Set_EndCall(list_sprite[i].onMoveEnd);
            line.Set_Enabled(true);
            list_sprite[i].Set_Move(line);
        }
        Show();
    }
}

public class Utility
{
    public static void ResetGM2SpriteWidth(GM2GUITouchAI gui, Rect org, float scale)
    {
        gui.rect = new Rect(org.x, org.y, org.width * scale, org.height);
    }

    public static void ResetGM2SpriteHeight(GM2GUITouchAI gui, Rect org, float scale)
    {
        gui.rect = new Rect(org.x, org.y, org.width, org.height * scale);
    }
}

/// <summary>
/// Keeps the scene's sprite lists by name and reads the layouts they are made from.
/// </summary>
public class ImageLoad : MonoBehaviour
{
    [System.NonSerialized]
    public static ImageLoad self;

    public GameObject GUIObj;
    public List<GUIMgrInfo> list_mgrinfo = new List<GUIMgrInfo>();

    public virtual void Awake()
    {
        self = this;
        GUIObj = new GameObject("GUIObj");
    }

    public virtual void Update()
    {
        foreach (GUIMgrInfo info in list_mgrinfo.ToArray())
            foreach (GM2GUITouchAI sprite in info.list_sprite.ToArray())
                sprite.Update();
    }

    public virtual Material Create_Material() { return new Material(); }

    public virtual Texture Get_Texture(string path, string name) { return Resources.Load(path + name, typeof(Texture)) as Texture; }

    public virtual object Get_Mgrinfo(string name) { return list_mgrinfo.Find(info => info.name == name); }

    public virtual void UnLoadRes() { Resources.UnloadUnusedAssets(); }

    /// <summary>
    /// A sprite layout (Layout/name): one sprite a line, its atlas frame and its x and y.
    /// </summary>
    public virtual void Read_tex(string name, Array info)
    {
        foreach (string[] f in ReadFile.ReadTable(MyDevice.DevicePath + "Layout/" + name))
        {
            TEXFILESTRUCT tex = new TEXFILESTRUCT();
            tex.frame = int.Parse(f[0]);
            tex.pos = new Vector2(float.Parse(f[1]), float.Parse(f[2]));
            info.Add(tex);
        }
    }

    /// <summary>
    /// An atlas frame list (Atlas/name): one frame a line, its x, y, width and height in the texture.
    /// </summary>
    public virtual void Read_plist(string name, Array info)
    {
        foreach (string[] f in ReadFile.ReadTable(MyDevice.DevicePath + "Atlas/" + name))
        {
            int[] v = ReadFile.ToInt(f);
            info.Add(new Rect(v[0], v[1], v[2], v[3]));
        }
    }

    GUIMgrInfo New_Mgrinfo(string name, GUIManager.Layers layer, Material mat)
    {
        GUIMgrInfo info = new GUIMgrInfo();
        info.name = name;
        info.guimgr.layer = layer;
        info.guimgr.material = mat;
        list_mgrinfo.Add(info);
        return info;
    }

    /// <summary>
    /// One hidden sprite a layout entry.
    /// </summary>
    public virtual GUIMgrInfo Create_SpriteList(string name, Array tex, Array plist, GUIManager.Layers layer, Material mat)
    {
        GUIMgrInfo info = New_Mgrinfo(name, layer, mat);
        foreach (TEXFILESTRUCT t in tex)
            Create_SpriteDyn(info.guimgr, t, plist);
        return info;
    }

    /// <summary>
    /// One sprite of the whole texture, centred at rect.x and rect.y and rect's size, added to the
    /// list of that name (made when there is none).
    /// </summary>
    public virtual GUIMgrInfo Create_SpriteList(string name, GUIManager.Layers layer, Rect rect, bool visible, Material mat)
    {
        GUIMgrInfo info = (GUIMgrInfo)Get_Mgrinfo(name) ?? New_Mgrinfo(name, layer, mat);
        GM2GUITouchAI sprite = new GM2GUITouchAI(new Vector2(rect.x, rect.y), new Rect(0, 0, rect.width, rect.height));
        sprite.SetVisible(visible);
        info.list_sprite.Add(sprite);
        return info;
    }

    public virtual GM2GUITouchAI Create_SpriteDyn(GUIManager guimgr, TEXFILESTRUCT tex, Array plist)
    {
        GM2GUITouchAI sprite = new GM2GUITouchAI(tex.pos, (Rect)plist[tex.frame]);
        guimgr.list_sprite.Add(sprite);
        return sprite;
    }
}
