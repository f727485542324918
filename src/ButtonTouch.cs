using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public enum EM_MenuState
{
    begin = 0,
    option = 1,
    credits = 2,
}

public enum TOUCHSTATE
{
    none,
    down,
    move,
    sameup,
    anotherup,
}

public enum DEVICETYPE
{
    iPhone,
    iPhone4,
    iPhone5,
    iPad,
    Android320x480,
    Android480x800,
}

public class MyDevice
{
    // Every device type reads the same resource folder.
    public static string DevicePath = string.Empty;

    public static DEVICETYPE Type
    {
        get
        {
            switch (Screen.width)
            {
            case 480: return DEVICETYPE.iPhone;
            case 1136: return DEVICETYPE.iPhone5;
            case 1024: return DEVICETYPE.iPad;
            case 800: return DEVICETYPE.Android480x800;
            default: return DEVICETYPE.iPhone4;
            }
        }
    }
}

/// <summary>
/// Layouts are written in GM2 coordinates: 960x640 with the origin at the top left. Text places are
/// screen pixels from the top left as well.
/// </summary>
public class iPhoneConver
{
    static float ScaleX() { return Screen.width / 960f; }
    static float ScaleY() { return Screen.height / 640f; }

    /// <summary>
    /// Converts the rects in place and returns the same array.
    /// </summary>
    public static Rect[] CGM2RectArray(Rect[] rects)
    {
        for (int i = 0; i < rects.Length; i++)
            rects[i] = new Rect(rects[i].x * ScaleX(), rects[i].y * ScaleY(), rects[i].width * ScaleX(), rects[i].height * ScaleY());
        return rects;
    }

    public static Vector2 CGM2TextPos(Vector2 pos) { return new Vector2(pos.x * ScaleX(), pos.y * ScaleY()); }
    public static Vector2 ScreenPosToGm2Pos(Vector2 pos) { return new Vector2(pos.x / ScaleX(), pos.y / ScaleY()); }
    // Screen y counts from the bottom, text y from the top.
    public static float ScreenY_To_Gm2TextY(float y) { return Screen.height - y; }
}

public class ReadFile
{
    /// <summary>
    /// A text file under Resources, one record a line and its fields split by tabs; blank lines and
    /// lines starting with # are left out.
    /// </summary>
    public static List<string[]> ReadTable(string path)
    {
        List<string[]> list = new List<string[]>();
        foreach (string line in ((TextAsset)Resources.Load(path, typeof(TextAsset))).text.Split('\n'))
            if (line.Trim() != string.Empty && !line.StartsWith("#"))
                list.Add(line.TrimEnd('\r').Split('\t'));
        return list;
    }

    public static int[] ToInt(string[] fields) { return System.Array.ConvertAll(fields, int.Parse); }

    /// <summary>
    /// A touch layout: one rect a line, x, y, width and height.
    /// </summary>
    public static void ReadtTouchInfoFile(string path, Rect[] rects)
    {
        List<string[]> list = ReadTable(path);
        for (int i = 0; i < rects.Length; i++)
        {
            int[] v = ToInt(list[i]);
            rects[i] = new Rect(v[0], v[1], v[2], v[3]);
        }
    }
}

public class MyTouchRect
{
    public Rect rect;
    public Rect org_rect;
    public bool enabled;

    public static MyTouchRect[] ConverRect(Rect[] source)
    {
        MyTouchRect[] list = new MyTouchRect[source.Length];
        for (int i = 0; i < source.Length; i++)
        {
            list[i] = new MyTouchRect();
            list[i].rect = list[i].org_rect = source[i];
        }
        return list;
    }
}

public class MulitTouchInfo
{
    public int fingerId;
    public TOUCHSTATE state;
    public int idx_down = -1;
    public int idx_up = -1;
    public bool buse;
}

public class ButtonTouch
{
    public MyTouchRect[] touchRect;
    public TOUCHSTATE touchState;
    public int touchIndex = -1;
    public Vector2 touchDis;

    private Vector2 pos_down;
    private Vector2 pos_last;
    private List<MulitTouchInfo> list_multi = new List<MulitTouchInfo>();

    static Vector2 TouchPos(Touch touch) { return new Vector2(touch.position.x, Screen.height - touch.position.y); }

    int Find(Vector2 pos)
    {
        for (int i = 0; i < touchRect.Length; i++)
            if (touchRect[i].enabled && touchRect[i].rect.Contains(pos))
                return i;
        return -1;
    }

    // A popup is modal: while one is open, only its own buttons see touches.
    bool Blocked()
    {
        MyPopPanel pop = MyPopPanel.Top();
        return pop && pop.buttonTouch != this;
    }

    /// <summary>
    /// One finger: down in an enabled rect, move while held, and on release sameup in that same rect
    /// or anotherup elsewhere.
    /// </summary>
    public void Check()
    {
        bool blocked = Blocked();
        if (touchState == TOUCHSTATE.sameup || touchState == TOUCHSTATE.anotherup || blocked)
            touchIndex = -1;
        touchState = TOUCHSTATE.none;
        if (Input.touchCount == 0 || blocked)
            return;

        Touch touch = Input.GetTouch(0);
        Vector2 pos = TouchPos(touch);
        if (touch.phase == TouchPhase.Began)
        {
            touchIndex = Find(pos);
            if (touchIndex >= 0)
            {
                touchState = TOUCHSTATE.down;
                pos_down = pos_last = pos;
            }
        }
        else if (touchIndex >= 0 && touch.phase == TouchPhase.Moved)
        {
            touchState = TOUCHSTATE.move;
            touchDis = pos - pos_last;
            pos_last = pos;
        }
        else if (touchIndex >= 0 && touch.phase == TouchPhase.Ended)
        {
            pos_last = pos;
            touchState = Find(pos) == touchIndex ? TOUCHSTATE.sameup : TOUCHSTATE.anotherup;
        }
    }

    public Vector2 GetMove() { return pos_last - pos_down; }

    public bool Check_ButtonBack() { return Input.GetKeyDown(KeyCode.Escape); }

    /// <summary>
    /// Every finger at once, one MulitTouchInfo a finger that went down in an enabled rect; the ones
    /// whose release was handled (buse cleared) are dropped.
    /// </summary>
    public void MultiCheck()
    {
        list_multi.RemoveAll(info => !info.buse);
        foreach (MulitTouchInfo info in list_multi)
            info.state = TOUCHSTATE.none;
        if (Blocked())
            return;

        foreach (Touch touch in Input.touches)
        {
            Vector2 pos = TouchPos(touch);
            int idx = Find(pos);
            MulitTouchInfo info = list_multi.Find(m => m.fingerId == touch.fingerId);
            if (touch.phase == TouchPhase.Began && idx >= 0)
            {
                info = new MulitTouchInfo();
                info.fingerId = touch.fingerId;
                info.state = TOUCHSTATE.down;
                info.idx_down = idx;
                info.buse = true;
                list_multi.Add(info);
            }
            else if (info != null && touch.phase == TouchPhase.Ended)
            {
                info.idx_up = idx;
                info.state = info.idx_up == info.idx_down ? TOUCHSTATE.sameup : TOUCHSTATE.anotherup;
            }
            else if (info != null && touch.phase == TouchPhase.Moved)
                info.state = TOUCHSTATE.move;
        }
    }

    public MulitTouchInfo Get_MultiTouch(int i) { return i < list_multi.Count ? list_multi[i] : null; }

    public void ReleaseMultiTouch() { list_multi.Clear(); }

    public void Switch(int i, bool on) { touchRect[i].enabled = on; }

    public void Switch(int from, int to, bool on)
    {
        for (int i = from; i <= to; i++)
            Switch(i, on);
    }

    public void SwitchAll(bool on) { Switch(0, touchRect.Length - 1, on); }

    public void RectReset(int i, Vector2 offset)
    {
        touchRect[i].rect = touchRect[i].org_rect;
        touchRect[i].rect.x += offset.x;
        touchRect[i].rect.y += offset.y;
    }
}

/// <summary>
/// A screen of the menu or the lobby. Used as it is, it is a plain screen of one layout named name:
/// its sprite layout, its touch layout TexFile/name with the back button at 0, shown on CheckIn,
/// hidden on CheckOut, and the back button or the back key return to the first screen.
/// </summary>
public class BaseUIClass
{
    public int keyState;
    public Material[] mat;
    public Array[] list_info_tex;
    public Array[] list_info_plist;
    public ButtonTouch buttonTouch = new ButtonTouch();
    public bool bFirst_CheckIn;
    public bool enabled;
    public string name;
    public GUIMgrInfo mgrinfo;

    public virtual void Init(MyTouchRect[] touchRect, Array[] list_info_tex, Array[] list_info_plist)
    {
        Set_Touch(ReadFile.ReadTable(MyDevice.DevicePath + "TexFile/" + name).Count, name);
        this.list_info_tex = new Array[] { new Array() };
        this.list_info_plist = new Array[] { new Array() };
        ImageLoad.self.Read_tex(name, this.list_info_tex[0]);
        ImageLoad.self.Read_plist(name, this.list_info_plist[0]);
        mat = new Material[] { ImageLoad.self.Create_Material() };
        mat[0].mainTexture = ImageLoad.self.Get_Texture(MyDevice.DevicePath + "UITexture/common/", name);
        mgrinfo = ImageLoad.self.Create_SpriteList(name, this.list_info_tex[0], this.list_info_plist[0], GUIManager.Layers.obj_menu_layer, mat[0]);
        foreach (GM2GUITouchAI sprite in mgrinfo.list_sprite)
            sprite.SetVisible(true);
        mgrinfo.Hide();
    }

    public virtual void CheckIn()
    {
        enabled = true;
        if (mgrinfo != null)
        {
            mgrinfo.Show();
            buttonTouch.SwitchAll(true);
        }
    }

    public virtual void CheckOut()
    {
        enabled = false;
        if (mgrinfo != null)
        {
            mgrinfo.Hide();
            buttonTouch.SwitchAll(false);
        }
    }

    public virtual int CheckButton()
    {
        buttonTouch.Check();
        if ((buttonTouch.touchState == TOUCHSTATE.sameup && buttonTouch.touchIndex == 0) || buttonTouch.Check_ButtonBack())
            return 0;
        return keyState;
    }

    public virtual bool Check_State(int state) { return state == keyState; }

    public virtual void OnApplicationPause(bool pause)
    {
    }

    public void Set_Touch(int count, string name)
    {
        Rect[] rects = new Rect[count];
        ReadFile.ReadtTouchInfoFile(MyDevice.DevicePath + "TexFile/" + name, rects);
        buttonTouch.touchRect = MyTouchRect.ConverRect(iPhoneConver.CGM2RectArray(rects));
    }
}
