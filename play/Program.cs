// The host: it does what the Unity player and the scene files would do. It builds each scene's
// objects, runs frames, reads commands from standard input (README, "Playing") and prints the
// screen as text after each.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// The object is made inactive before its components are added, so none of them wakes until
    /// BuildScene has wired it and turns it on.
    /// </summary>
    static GameObject Add(string name, params Type[] types)
    {
        GameObject obj = new GameObject(name);
        obj.active = false;
        foreach (Type type in types)
            obj.AddComponent(type);
        return obj;
    }

    /// <summary>
    /// The scene table. Objects are built inactive, wired as the scene file wires them, then woken.
    /// </summary>
    static void BuildScene(string scene)
    {
        // Every scene gets this GUI object, and only its music differs between scenes.
        GameObject gui = Add("GUI", typeof(ImageLoad), typeof(ManagerText), typeof(SoundPlay));
        GameObject manager;
        switch (scene)
        {
        case "Scene_Lobby":
            ((SoundPlay)gui.GetComponent(typeof(SoundPlay))).music = SoundListMusic.Lobby;
            manager = Add(scene, typeof(ManagerLobby));
            break;
        case "Scene_Stage":
            ((SoundPlay)gui.GetComponent(typeof(SoundPlay))).music = SoundListMusic.Stage;
            GameObject main_camera = Add("MainCamera", typeof(FollowTransform));
            GameObject camera = Add("Camera", typeof(Camera), typeof(CameraShock));
            // Parenting makes the Camera move with MainCamera.
            camera.transform.parent = main_camera.transform;
            manager = Add(scene, typeof(ManagerEnemyWave), typeof(ManagerItemPop), typeof(ManagerLevel), typeof(ManagerStage));
            ManagerStage stage = (ManagerStage)manager.GetComponent(typeof(ManagerStage));
            stage.MainCamera = main_camera;
            // CameraEffect is a bare object with no components.
            stage.CameraEffect = new GameObject("CameraEffect");
            stage.camerashock = (CameraShock)camera.GetComponent(typeof(CameraShock));
            break;
        // Scene_MainMenu and any unknown scene name both build the menu.
        default:
            ((SoundPlay)gui.GetComponent(typeof(SoundPlay))).music = SoundListMusic.Menu;
            manager = Add(scene, typeof(ManagerMenu));
            break;
        }
        // The GUI wakes first, so ImageLoad.self, which ImageLoad.Awake sets, is already there
        // when the manager's screens read layouts.
        gui.SetActiveRecursively(true);
        manager.SetActiveRecursively(true);
    }

    static void Frames(int count)
    {
        // The loop stops early once the game quits.
        for (int i = 0; i < count && !Player.quit; i++)
            Player.Frame();
    }

    // One frame with one finger at x, y (from the top left).
    static void Touch(TouchPhase phase, float x, float y)
    {
        // Commands give y from the top and touches count it from the bottom. On a 640-high screen,
        // y 100 becomes 540, and ButtonTouch.TouchPos flips it back. The touch lasts exactly one
        // frame.
        Input.touches = new UnityEngine.Touch[] { new UnityEngine.Touch { phase = phase, position = new Vector2(x, Screen.height - y) } };
        Player.Frame();
        Input.touches = new UnityEngine.Touch[0];
    }

    static void Print()
    {
        // The light is reported gray when its red channel equals Color.gray's.
        Console.WriteLine("scene " + Player.scene + (Time.timeScale == 0 ? ", time stopped" : string.Empty)
            + (RenderSettings.ambientLight.r == Color.gray.r ? ", gray light" : string.Empty));
        // Only enabled, non-empty texts are printed, with line breaks shown as " / ".
        foreach (GUITextObj text in ManagerText.self.list_text.Values)
            if (text.enabled && text.text != string.Empty)
                Console.WriteLine("text " + text.id + ": " + text.text.Replace("\n", " / "));
        foreach (GUIMgrInfo info in ImageLoad.self.list_mgrinfo.Where(info => info.guimgr.visible))
        {
            // Each visible sprite is listed by its index in the list. A "*" marks an x size other
            // than 1, and "(gray)" marks a red channel other than 1. Sprites 0 and 2 visible with
            // 2 scaled print "0 2*".
            string shown = string.Join(" ", info.list_sprite.Select((sprite, i) => sprite.visible
                ? i + (sprite.size.x != 1 ? "*" : string.Empty) + (sprite.color.r != 1 ? "(gray)" : string.Empty) : null).Where(s => s != null));
            if (shown != string.Empty)
                Console.WriteLine("sprites " + info.name + ": " + shown);
        }
        // Only the topmost popup is printed.
        MyPopPanel pop = MyPopPanel.Top();
        if (pop)
            Console.WriteLine("popup: " + pop.text + " [" + string.Join("] [", pop.buttons) + "]");
    }

    /// <summary>
    /// Runs one command line, then two more frames, and prints the screen.
    /// </summary>
    public static void Command(string line)
    {
        // Blank lines and lines starting with # are skipped without an echo, frames or a print.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#"))
            return;
        Console.WriteLine("> " + line);
        // Arguments are parsed as numbers and anything else becomes 0, so v[0] holds the first
        // argument.
        float[] v = w.Skip(1).Select(s => float.TryParse(s, out float f) ? f : 0).ToArray();
        // Stage-only commands elsewhere run no frames and print no screen.
        if ((w[0] == "kill" || w[0] == "gold" || w[0] == "gameover") && Player.scene != "Scene_Stage")
        {
            Console.WriteLine("not on the stage");
            return;
        }
        switch (w[0])
        {
        // Began and Ended at the same point in two frames give ButtonTouch a sameup when the point
        // is in an enabled rect.
        case "tap":
            Touch(TouchPhase.Began, v[0], v[1]);
            Touch(TouchPhase.Ended, v[0], v[1]);
            break;
        // Each phase takes its own frame: it goes down at the first point, then moves and lifts at
        // the second.
        case "drag":
            Touch(TouchPhase.Began, v[0], v[1]);
            Touch(TouchPhase.Moved, v[2], v[3]);
            Touch(TouchPhase.Ended, v[2], v[3]);
            break;
        case "back":
            // The back key is held for exactly one frame.
            Input.escape = true;
            Player.Frame();
            Input.escape = false;
            break;
        case "wait":
            // Seconds are turned into frames and truncated, so a wait shorter than one step runs
            // no frames.
            Frames((int)(v[0] / Time.step));
            break;
        case "pause":
        case "resume":
            Player.Pause(w[0] == "pause");
            break;
        case "pad":
            // The second word is L, R or an index into press, and only "down" presses; any other
            // word releases. "pad 3 down" sets press[3].
            bool down = w[2] == "down";
            if (w[1] == "L")
                HanderJoystickDemo.pressL = down;
            else if (w[1] == "R")
                HanderJoystickDemo.pressR = down;
            else
                HanderJoystickDemo.press[(int)v[0]] = down;
            break;
        case "kill":
            ManagerStage.self.Set_Kill((int)v[0]);
            break;
        case "gold":
            ManagerStage.self.Set_Gold((int)v[0]);
            break;
        case "gameover":
            ManagerStage.self.GameOver();
            break;
        default:
            Console.WriteLine("unknown command");
            return;
        }
        Frames(2);
        Print();
    }

    /// <summary>
    /// Sets the screen size (SCREEN=WxH, 960x640 by default) and starts the scene.
    /// </summary>
    public static void Start(string scene)
    {
        // "SCREEN=1136x640" gives width 1136, which MyDevice.Type reads as iPhone5.
        string[] size = (Environment.GetEnvironmentVariable("SCREEN") ?? "960x640").Split('x');
        Screen.width = int.Parse(size[0]);
        Screen.height = int.Parse(size[1]);
        // The hook must be set before LoadScene so the load can build the scene's objects.
        Player.build_scene = BuildScene;
        Player.LoadScene(scene);
        Frames(2);
        Print();
    }

    /// <summary>
    /// Starts the scene named first (Scene_MainMenu by default) and runs the commands read from
    /// standard input until it ends or the game quits.
    /// </summary>
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "Scene_MainMenu");
        string line;
        // The quit check comes before each read, so nothing more is read once the game quits. The
        // loop also ends at the end of input.
        while (!Player.quit && (line = Console.ReadLine()) != null)
            Command(line);
    }
}
