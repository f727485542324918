using System.Collections.Generic;
using UnityEngine;
using MyDelegateType;

/// <summary>
/// One text on the screen: its place in screen pixels from the top left, its anchor and size.
/// </summary>
public class GUITextObj : MonoBehaviour
{
    public int id;
    public string text = string.Empty;
    public Vector2 pos;
    public TextAnchor anchor;
    public int size;
}

/// <summary>
/// Keeps the scene's texts by id. Setting a text shows it.
/// </summary>
public class ManagerText : MonoBehaviour
{
    [System.NonSerialized]
    public static ManagerText self;

    public SortedDictionary<int, GUITextObj> list_text = new SortedDictionary<int, GUITextObj>();

    public virtual void Awake()
    {
        self = this;
    }

    public virtual GUITextObj CreateTextObj(GameObject parent, int size, int id)
    {
        GameObject obj = new GameObject("text" + id);
        obj.transform.parent = parent.transform;
        GUITextObj textobj = (GUITextObj)obj.AddComponent(typeof(GUITextObj));
        textobj.id = id;
        textobj.size = size;
        textobj.enabled = false;
        list_text[id] = textobj;
        return textobj;
    }

    public virtual GUITextObj GetTextObj(int id) { return list_text[id]; }

    public virtual void SetText(int id, string text)
    {
        list_text[id].text = text;
        list_text[id].enabled = true;
    }

    public virtual void SetEnable(int id, bool on) { list_text[id].enabled = on; }
}

public class FONTINFO
{
    public int size = 20;
}

/// <summary>
/// The text places of one screen for the device the game runs on.
/// </summary>
public class BaseDeviceDifference
{
    public Vector2[] pos_text;
    public TextAnchor[] anchor_text;
    public FONTINFO[] fontinfo_text;

    public void Init_Text(int count)
    {
        pos_text = new Vector2[count];
        anchor_text = new TextAnchor[count];
        fontinfo_text = new FONTINFO[count];
        for (int i = 0; i < count; i++)
            fontinfo_text[i] = new FONTINFO();
    }

    public void Set_TextInfo(int i, GUITextObj textobj)
    {
        textobj.pos = pos_text[i];
        textobj.anchor = anchor_text[i];
        textobj.size = fontinfo_text[i].size;
    }
}

/// <summary>
/// Wraps a text into pages that fit a box, at the size of the text object it stands on: a letter
/// is half the size wide and a line the size high.
/// </summary>
public class WrapFeedText : MonoBehaviour
{
    private List<string> list_page = new List<string>();

    public void SetWrap(float width, float height, string text)
    {
        int size = ((GUITextObj)GetComponent(typeof(GUITextObj))).size;
        int letters = (int)(width * 2 / size);
        int lines = Mathf.Max(1, (int)(height / size));
        List<string> list_line = new List<string>();
        string line = string.Empty;
        foreach (string word in text.Split(' '))
        {
            if (line != string.Empty && line.Length + 1 + word.Length > letters)
            {
                list_line.Add(line);
                line = word;
            }
            else
                line = line == string.Empty ? word : line + " " + word;
        }
        list_line.Add(line);
        list_page.Clear();
        for (int i = 0; i < list_line.Count; i += lines)
            list_page.Add(string.Join("\n", list_line.GetRange(i, Mathf.Min(lines, list_line.Count - i))));
    }

    public string GetPageText(int page) { return page < list_page.Count ? list_page[page] : string.Empty; }
}

public enum MyTimeState
{
    Stop,
    Run,
    End,
}

/// <summary>
/// A block timer on Time.time, or on the times it is given. It ends once a block after Start; with
/// restart it starts the next block at once, else it stops.
/// </summary>
public class MYTIME
{
    private float block;
    private float start;
    private bool bRun;

    public void Set_Block(float block) { this.block = block; }

    public void Start() { Start(Time.time); }

    public void Start(float now)
    {
        start = now;
        bRun = true;
    }

    public MyTimeState CheckEnd(bool restart) { return CheckEnd(restart, Time.time); }

    public MyTimeState CheckEnd(bool restart, float now)
    {
        if (!bRun)
            return MyTimeState.Stop;
        if (now - start < block)
            return MyTimeState.Run;
        if (restart)
            start = now;
        else
            bRun = false;
        return MyTimeState.End;
    }

    /// <summary>
    /// The share of the block still to run, from 1 down to 0.
    /// </summary>
    public float Get_TimeScale(float now) { return Mathf.Clamp(1 - (now - start) / block, 0, 1); }
}

/// <summary>
/// A modal popup: its text and buttons on the plain screen of layout "popup". A tap on button i
/// closes it and calls callback(i). The newest popup is on top and takes the touches.
/// </summary>
public class MyPopPanel : MonoBehaviour
{
    [System.NonSerialized]
    public static List<MyPopPanel> list_panel = new List<MyPopPanel>();

    public string title;
    public string text;
    public string[] buttons;
    public ButtonTouch buttonTouch;
    private BaseUIClass ui = new BaseUIClass();
    private PopPanelCall callback;

    public static MyPopPanel Top() { return list_panel.Count > 0 ? list_panel[list_panel.Count - 1] : null; }

    public static MyPopPanel CreatePanel(string title, string text, string[] buttons, PopPanelCall callback)
    {
        MyPopPanel pop = (MyPopPanel)new GameObject("popup").AddComponent(typeof(MyPopPanel));
        pop.title = title;
        pop.text = text;
        pop.buttons = buttons;
        pop.callback = callback;
        pop.ui.name = "popup";
        pop.ui.Init(null, null, null);
        pop.ui.CheckIn();
        pop.buttonTouch = pop.ui.buttonTouch;
        // Sprite 0 is the panel and sprite i + 1 the button i; the buttons not asked for are left out.
        for (int i = buttons.Length; i < pop.buttonTouch.touchRect.Length; i++)
        {
            pop.buttonTouch.Switch(i, false);
            pop.ui.mgrinfo.list_sprite[i + 1].SetVisible(false);
        }
        list_panel.Add(pop);
        return pop;
    }

    public virtual void Update()
    {
        if (Top() != this)
            return;
        buttonTouch.Check();
        if (buttonTouch.touchState == TOUCHSTATE.sameup)
        {
            ui.CheckOut();
            Destroy(gameObject);
            if (callback != null)
                callback(buttonTouch.touchIndex);
        }
    }

    public virtual void OnDestroy()
    {
        list_panel.Remove(this);
    }
}

public enum SoundListMusic
{
    Menu,
    Lobby,
    Stage,
    Result,
}

public class SoundManager
{
    // The volumes of music and sounds, loaded from the save before the menu starts.
    public static float vol_music = PlayerPrefs.GetFloat("vol_music", 1);
    public static float vol_sound = PlayerPrefs.GetFloat("vol_sound", 1);

    public static void CreateOnceAudio(AudioClip clip, float vol, string name)
    {
        AudioSource audio = (AudioSource)new GameObject(name).AddComponent(typeof(AudioSource));
        audio.PlayOneShot(clip, vol);
    }
}

/// <summary>
/// The scene's music and the game's sounds, from Resources/Sound.
/// </summary>
public class SoundPlay : MonoBehaviour
{
    [System.NonSerialized]
    public static SoundPlay Self;

    // The scene's own music, as its scene sets it.
    public SoundListMusic music;
    private AudioSource audio_music;
    private AudioSource audio_sound;

    public virtual void Awake()
    {
        Self = this;
        audio_music = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
        audio_sound = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
        audio_music.volume = SoundManager.vol_music;
        audio_sound.volume = SoundManager.vol_sound;
    }

    public virtual void PlayMusic() { PlayMusic((int)music); }

    public virtual void PlayMusic(int index)
    {
        audio_music.clip = Get_Sound(((SoundListMusic)index).ToString());
        audio_music.Play();
    }

    public virtual void PlaySound(string name) { audio_sound.PlayOneShot(Get_Sound(name), audio_sound.volume); }

    public virtual AudioClip Get_Sound(string name) { return Resources.Load("Sound/" + name, typeof(AudioClip)) as AudioClip; }

    public virtual void Set_MusicVol(float vol) { audio_music.volume = vol; }

    public virtual void Set_SoundVol(float vol) { audio_sound.volume = vol; }

    public virtual void Set_MusicLoop(bool loop) { audio_music.loop = loop; }

    public virtual void MusicSmoothEnd() { audio_music.Stop(); }
}
