/*
 * Runs one stage of play as a frame-driven state machine on a Unity MonoBehaviour. Awake loads the
 * data tables and the map, fits the camera bounds to the device and publishes the instance through
 * the static self. Each Update first calls StateInit, which runs the exit actions of the old state
 * and then the entry actions of the new one. After that it dispatches to the input handler for the
 * current state. The usual path is init, help, then level or begin, then play, which can move to
 * pause, pausecd and back to play, and GameOver moves to result. The states share fixed sprite
 * indices in the sprite lists, fixed touch slot numbers in buttonTouch, and the kill, gold and
 * item counts in tmpData.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Boo.Lang.Runtime;

using CompilerGenerated;

using MyDelegateType;

using Array = UnityScript.Lang.Array;

[Serializable]
public class ManagerStage : MonoBehaviour{
    [NonSerialized]
    public static ManagerStage self;

    public GameObject MainCamera;
    public GameObject CameraEffect;

    /// <summary>
    /// Taken from MainCamera in Awake. Its Vertical and Horizontal bounds are set per device, and
    /// its target is set to the spawned player when the init state is entered.
    /// </summary>
    private FollowTransform followtransform;
    private Camera now_camera;

    public CameraShock camerashock;
    public StageTmpData tmpData = new StageTmpData();

    /// <summary>
    /// Slot 0 holds the gameplay atlas, slot 1 gameinfo, slot 2 result and slot 3 iconreward00.
    /// Init_UI fills all four slots, and Get_Icon reads entries from slot 0.
    /// </summary>
    private Array[] info_tex = new Array[4];
    private Array[] info_plist = new Array[4];
    private Material[] ui_mat = new Material[4];

    public DeviceDifferenceStage DDiff = new DeviceDifferenceStage();


    //state
    public EM_STAGESTATE state = EM_STAGESTATE.init;
    /// <summary>
    /// Starts at max, which never equals init, so the first StateInit call always runs the entry
    /// actions for init.
    /// </summary>
    private EM_STAGESTATE tmp_state = EM_STAGESTATE.max;

    private GameResult result = new GameResult();


    //pause
    private int    pausecd;
    /// <summary>
    /// Created on the first entry into pausecd and reused afterwards. Its end callback drives the
    /// 3-2-1 countdown.
    /// </summary>
    private GUIMoveLine      guiMove_pausecd;
    private GUITextAI        textai_pausecd;
    /// <summary>
    /// Run on Time.realtimeSinceStartup, because Time.timeScale is 0 while the game is paused and
    /// countdown scaled time would not advance.
    /// </summary>
    private MYTIME mytime_pausecd = new MYTIME();
    private MYTIME mytime_checkcd = new MYTIME();
    /// <summary>
    /// Holds the ambient light saved on pause entry. Pause replaces it with gray, and the exit from
    /// pausecd puts it back.
    /// </summary>
    private Color tmp_ambientLight;


    //Time
    public MYTIME mytime_itemcd = new MYTIME();


    //UI
    public ButtonTouch buttonTouch  = new ButtonTouch();
    public	GUIMgrInfo	mgrinfo_ui     = new GUIMgrInfo();
    public	GUIMgrInfo	mgrinfo_help   = new GUIMgrInfo();
    public	GUIMgrInfo	mgrinfo_result = new GUIMgrInfo();
    /// <summary>
    /// Init_UI adds one entry built from the iconreward00 atlas.
    /// </summary>
    public	List<GUIMgrInfo> mgrinfo_reward = new List<GUIMgrInfo>();



    /// <summary>
    /// Running totals since the last heap sound. They reset to 0 each time they reach the
    /// DEFAULTDATA threshold.
    /// </summary>
    public int soundheap_gold;
    public int soundheap_kill;

    /// <summary>
    /// battlestart records Time.time on begin entry. gametime records Time.time on each play entry
    /// and is the base for the play time saved on pause and on result.
    /// </summary>
    public float battlestart;
    public float gametime;

    /// <summary>
    /// Set on init entry from RANKINFO.GetIdx for the chosen mission.
    /// </summary>
    public int map;
    [HideInInspector]
    public int level;



    /// <summary>
    /// Builds the four sprite sets in the same order each time: read the texture and plist entries
    /// into that slot's Array, create a material, attach the atlas texture, and build the sprite
    /// list on a GUIManager layer. The Arrays must be created before Read_tex and Read_plist fill
    /// them. The gameplay and iconreward00 textures load from the common folder, while gameinfo and
    /// result load from the localized path in Global.LocalPath.
    /// </summary>
    public virtual void Init_UI()
    {
        for(int i=0; i<4; i++)
        {
            info_tex[i] = new Array();
            info_plist[i] = new Array();
        }

        ImageLoad.self.Read_tex(
            "gameplay",
            info_tex[0]
        );
        ImageLoad.self.Read_plist(
            "gameplay",
            info_plist[0]
        );

        ui_mat[0] = ImageLoad.self.Create_Material();
        ui_mat[0].mainTexture = ImageLoad.self.Get_Texture(
            MyDevice.DevicePath + "UITexture/common/",
            "gameplay"
        );
        mgrinfo_ui = ImageLoad.self.Create_SpriteList(
            "ui_stage", 
            info_tex[0],
            info_plist[0],
            GUIManager.Layers.debug_2,
            ui_mat[0]
        );
        // Shows gameplay sprites 12, 11, 41 and 42 from the start. Sprite 10, the pause button, is
        // only shown on play entry.
        mgrinfo_ui.list_sprite[12].SetVisible(true);
        mgrinfo_ui.list_sprite[11].SetVisible(true);
        mgrinfo_ui.list_sprite[41].SetVisible(true);
        mgrinfo_ui.list_sprite[42].SetVisible(true);

        ////////////////////////////////////////////
        ImageLoad.self.Read_tex(
            "gameinfo",
            info_tex[1]
        );
        ImageLoad.self.Read_plist(
            "gameinfo",
            info_plist[1]
        );

        ui_mat[1] = ImageLoad.self.Create_Material();
        ui_mat[1].mainTexture = ImageLoad.self.Get_Texture(
            MyDevice.DevicePath + "UITexture/" + Global.LocalPath,
            "gameinfo"
        );

        mgrinfo_help = ImageLoad.self.Create_SpriteList(
            "ui_help", 
            info_tex[1],
            info_plist[1],
            GUIManager.Layers.debug_1,
            ui_mat[1]
        );


        ////////////////////////////////////////////
        ImageLoad.self.Read_tex(
            "result",
            info_tex[2]
        );
        ImageLoad.self.Read_plist(
            "result",
            info_plist[2]
        );

        ui_mat[2] = ImageLoad.self.Create_Material();
        ui_mat[2].mainTexture = ImageLoad.self.Get_Texture(
            MyDevice.DevicePath + "UITexture/" + Global.LocalPath,
            "result"
        );

        mgrinfo_result = ImageLoad.self.Create_SpriteList(
            "ui_result", 
            info_tex[2],
            info_plist[2],
            GUIManager.Layers.debug_3,
            ui_mat[2]
        );


        ////////////////////////////////////////////
        ImageLoad.self.Read_tex(
            "iconreward00",
            info_tex[3]
        );
        ImageLoad.self.Read_plist(
            "iconreward00",
            info_plist[3]
        );

        ui_mat[3] = ImageLoad.self.Create_Material();
        ui_mat[3].mainTexture = ImageLoad.self.Get_Texture(
            MyDevice.DevicePath + "UITexture/common/",
            "iconreward00"
        );

        // The sprite list returned by Create_SpriteList replaces this object before it goes into
        // mgrinfo_reward.
        GUIMgrInfo new_mgrinfo = new GUIMgrInfo();
        new_mgrinfo = ImageLoad.self.Create_SpriteList(
            "ui_reward00", 
            info_tex[3],
            info_plist[3],
            GUIManager.Layers.debug_1,
            ui_mat[3]
        );
        mgrinfo_reward.Add(new_mgrinfo);
    }
    /// <summary>
    /// Reads 13 touch rectangles from the gameplay touch file, converts them to screen rects and
    /// installs them as the button slots. It turns every slot on, then turns off slot 3 (pause) and
    /// slot 0 (ad close). Play entry turns slot 3 back on, and the ad timer in TouchProcess_Help
    /// turns slot 0 back on.
    /// </summary>
    public virtual void Init_Touch()
    {
        Rect[] touchrect = new Rect[13];
        ReadFile.ReadtTouchInfoFile(MyDevice.DevicePath + "TexFile/" +"gameplay",touchrect);
        iPhoneConver.CGM2RectArray( touchrect);
        buttonTouch.touchRect = MyTouchRect.ConverRect( touchrect);
        buttonTouch.SwitchAll(true);

        buttonTouch.Switch(3,false);
        buttonTouch.Switch(0,false);
    }
    /// <summary>
    /// Creates 30 text objects and registers each one with DDiff by index. In the shown code, index
    /// 0 is the pause countdown, index 1 the kill count and index 2 the gold count.
    /// </summary>
    public virtual void Init_Text()
    {
        DDiff.Init();
        for(int i=0;i<30;i++){
            GUITextObj tmpTextObj = ManagerText.self.CreateTextObj(
                ImageLoad.self.GUIObj,
                12,
                i
            ) as GUITextObj;
            DDiff.Set_TextInfo(i, tmpTextObj);

            //setup text move
            if(i==0){
                // Only text 0 gets a GUITextAI, so the pause countdown can slide across the screen
                // along guiMove_pausecd.
                textai_pausecd = tmpTextObj.gameObject.AddComponent(typeof(GUITextAI)) as GUITextAI;
                textai_pausecd.Init();
            }
        }
    }
    /// <summary>
    /// When the equipped seed is positive, spawns the tree prefab named after equip_item[0].id at a
    /// fixed map position. It then initialises the tree's TreeAI with the saved level for that seed
    /// and registers the tree with ManagerItemPop. With a seed of 0 or less, only the stage pop is
    /// set up.
    /// </summary>
    public virtual void Init_Pop()
    {
        ManagerItemPop.self.Set_StagePop();

        int seed = tmpData.Get_Seed();
        if(seed > 0){
            GameObject tree = RoleCreate.Model("Prefab/tree/", "tree_"+tmpData.equip_item[0].id, null); 
            tree.transform.position = new Vector3(-6.229825f,0,2.200344f);

            CL_WEAPONLV seedlv = SAVEDATA.data.GetSeedLv(seed);
            (tree.GetComponent(typeof(TreeAI)) as TreeAI).Init(seedlv.id, seedlv.lv);

            ManagerItemPop.self.Set_Tree(seed,tree);

            ManagerGoogleAnalytics.Send_Analytics_UseTime(
                EM_ANALYTICSACTION.item,
                tmpData.equip_item[0].id
            );
        }
    }
    public virtual void Init_Map()
    {
        // Loads the map prefab for the chosen mission from Resources and places it at the origin.
        // Awake calls this before the camera is configured.
        GameObject pref = Resources.Load(MyDevice.DevicePath + "Map/Map_" + MISSIONINFO.choose_mission.id_map, typeof(GameObject)) as GameObject;
        Instantiate(pref, Vector3.zero, Quaternion.identity);
    }

    bool bAd;
    MYTIME mytime_admob_cd = new MYTIME();
    /// <summary>
    /// Shows ads only when ManagerAd reports loaded and firstbuy is 0. In that case, a centered
    /// banner and a bottom offer are shown, a 3-block timer starts, and the help panel is hidden.
    /// Switch(9,11,false) keeps the help touch slots inert until onAdViewWillPresentScreen switches
    /// them back on. In every other case bAd is forced to false, and the player UI is shown at
    /// once.
    /// </summary>
    public virtual void Init_Ad_Offer()
    {
        bAd = ManagerAd.bLoad;
        if(bAd && SAVEDATA.data.firstbuy == 0)
        {
            ManagerAd.SetGravity_Ad(BannerGravity.center);
            ManagerAd.Show_BannerAd(true);
            // Registers the same handler that TouchProcess_Help_Ad calls for slot 0, so clicking
            // the ad also dismisses the ad screen.
            ManagerAd.SetAdClickCallBack(onAdViewWillPresentScreen);

            ManagerAd.SetGravity_Offer(BannerGravity.bottom);
            ManagerAd.Show_BannerOffer(true);

            mytime_admob_cd.Set_Block(3);
            mytime_admob_cd.Start();

            mgrinfo_help.Hide();

            buttonTouch.Switch(9,11,false);
        }
        else
        {
            bAd = false;
            PlayerAI.self.ShowUI(true);
        }
    }
    /// <summary>
    /// Begin entry calls this before ItemButton_Open. As a result, a no_item limit zeroes the item
    /// count first, and ItemButton_Open then disables and grays the item button.
    /// </summary>
    public virtual void Set_StageLimit()
    {
        if(ManagerEnemyWave.self.CheckLimit(EM_STAGELIMIT.no_item) >= 0)
            tmpData.equip_item[2].count = 0;

        if(ManagerEnemyWave.self.CheckLimit(EM_STAGELIMIT.no_run) >= 0){
            PlayerAI.self.bLimitRun = true;
            RunButton_Close();
        }
    }


    //system functions
    public virtual void Awake()
    {
        //setup $ number
        WEAPONSKILLINFO.Read();
        BULLETINFO.Read();
        EMITTERINFO.Read();
        BULLETSKILLINFO.Read();
        EFFECTINFO.Read();
        AIINFO.Read();
        CALLINFO.Read();
        LITTLECALLINFO.Read();
        C_REWARDINFO.Read();

        //Init_Map
        Init_Map();


        //setup camera
        MainCamera.SetActiveRecursively(true);
        followtransform = MainCamera.GetComponent(typeof(FollowTransform)) as FollowTransform;
        now_camera = MainCamera.GetComponentInChildren(typeof(Camera)) as Camera;
        Global.TheCamera = now_camera;

        Vector3 effectScale;
        // Each listed device type gets its own horizontal follow bounds and CameraEffect x scale,
        // while the vertical bounds are the same for all of them. A device type not listed here
        // keeps the values from the prefab.
        switch(MyDevice.Type)
        {
        case DEVICETYPE.iPhone:
        case DEVICETYPE.Android320x480:
        case DEVICETYPE.iPhone4:
            followtransform.Vertical = new Vector2(15.4f,-19.7f);
            followtransform.Horizontal = new Vector2(15.3f,-15.3f);
            effectScale = CameraEffect.transform.localScale;
            effectScale.x = 1;
            CameraEffect.transform.localScale = effectScale;
            break;
        case DEVICETYPE.iPhone5:
            followtransform.Vertical = new Vector2(15.4f,-19.7f);
            followtransform.Horizontal = new Vector2(13.5f,-13.5f);
            effectScale = CameraEffect.transform.localScale;
            effectScale.x = 1.2f;
            CameraEffect.transform.localScale = effectScale;
            break;
        case DEVICETYPE.iPad:
            followtransform.Vertical = new Vector2(15.4f,-19.7f);
            followtransform.Horizontal = new Vector2(16.4f,-16.4f);
            effectScale = CameraEffect.transform.localScale;
            effectScale.x = 0.88f;
            CameraEffect.transform.localScale = effectScale;
            break;
        case DEVICETYPE.Android480x800:
            followtransform.Vertical = new Vector2(15.4f,-19.7f);
            followtransform.Horizontal = new Vector2(14.2f,-14.2f);
            effectScale = CameraEffect.transform.localScale;
            effectScale.x = 1.2f;
            CameraEffect.transform.localScale = effectScale;
            break;
        }

        self = this;
    }
    public virtual void Start()
    {
        // Starts a 0.5-block timer.
        mytime_checkcd.Set_Block(0.5f);
        mytime_checkcd.Start();

        SoundPlay.Self.Set_MusicLoop(true);
        SoundPlay.Self.PlayMusic();
    }
    /// <summary>
    /// StateInit runs first in every frame, so a state set during the previous frame gets its entry
    /// actions before its input handler runs. The init and begin states each last only one frame:
    /// init moves to help, and begin moves to play.
    /// </summary>
    public virtual void Update()
    {
        StateInit();

        switch(state)
        {
        case EM_STAGESTATE.init:
            state = EM_STAGESTATE.help;
            break;
        case EM_STAGESTATE.begin:
            state = EM_STAGESTATE.play;
            break;
        case EM_STAGESTATE.play:
            TouchProcess_Play();
            break;
        case EM_STAGESTATE.pause:
            TouchProcess_Pause();
            break;
        case EM_STAGESTATE.pausecd:
            // Checked against real time, because Time.timeScale is still 0 during the countdown.
            // The exit action of this state sets the scale back to 1.
            if(mytime_pausecd.CheckEnd(false,Time.realtimeSinceStartup) == MyTimeState.End)
                state = EM_STAGESTATE.play;
            break;
        case EM_STAGESTATE.result:
            result.Update();
            TouchProcess_Result();
            break;
        case EM_STAGESTATE.help:
            TouchProcess_Help();
            break;
        }
    }

    /// <summary>
    /// Moves to begin. The entry actions run on the next StateInit.
    /// </summary>
    public virtual void GoBegin()
    {
        state = EM_STAGESTATE.begin;
    }

    //check state
    public virtual void StateInit()
    {
        if(state != tmp_state)
        {
            switch(tmp_state)
            {
            case EM_STAGESTATE.init:
                break;
            case EM_STAGESTATE.level:
                // Leaving the level screen frees assets that are no longer referenced before play
                // begins.
                Resources.UnloadUnusedAssets();
                break;
            case EM_STAGESTATE.begin:
                break;
            case EM_STAGESTATE.play:
                mgrinfo_ui.list_sprite[10].SetVisible(false);
                mgrinfo_ui.list_sprite[41].SetVisible(false);
                mgrinfo_ui.list_sprite[42].SetVisible(false);
                break;
            case EM_STAGESTATE.pause:
                ManagerAd.Show_BannerAd(false);
                ManagerAd.Show_BannerOffer(false);

                mgrinfo_ui.list_sprite[33].SetVisible(false);
                mgrinfo_ui.list_sprite[31].SetVisible(false);
                mgrinfo_ui.list_sprite[32].SetVisible(false);
                break;
            case EM_STAGESTATE.pausecd:
                // This is the point where the game leaves its frozen time. Before it, the
                // countdown ran on real time.
                Time.timeScale = 1;
                RenderSettings.ambientLight = tmp_ambientLight;

                if(PlayerAI.self)
                    PlayerAI.self.StageContinue();

                mgrinfo_ui.list_sprite[41].SetVisible(true);
                mgrinfo_ui.list_sprite[42].SetVisible(true);
                break;
            case EM_STAGESTATE.help:
                mgrinfo_help.Hide();
                // Auto-fire is applied when the help panel closes, after the player has had the
                // chance to toggle it.
                if(SAVEDATA.data.autofire == 1)
                    PlayerAI.self.Set_Auto();
                break;
            }

            switch(state)
            {
            case EM_STAGESTATE.init:
                // tmpData must be initialised before the UI and pop setup read equip_item. Init_UI
                // and Init_Touch must run before Init_Ad_Offer, which hides mgrinfo_help and
                // switches touch slots.
                tmpData.Init();
                Init_UI();
                Init_Touch();
                Init_Text();
                Init_Pop();

                PlayerAI player = RoleCreate.Player(SAVEDATA.data.select_role);
                followtransform.targetTransform = player.transform;

                Init_Ad_Offer();
                // Set_Kill does nothing while the state is still init, so only Set_Gold(0) can
                // write the starting text here.
                Set_Kill(0);
                Set_Gold(0);

                ManagerGoogleAnalytics.Send_Analytics_UseTime(
                    EM_ANALYTICSACTION.summon,
                    tmpData.equip_item[1].id
                );
                ManagerGoogleAnalytics.Send_Analytics_UseTime(
                    EM_ANALYTICSACTION.character,
                    SAVEDATA.data.select_role
                );

                map = RANKINFO.GetIdx(MISSIONINFO.choose_mission.id_mission);
                break;
            case EM_STAGESTATE.begin:
                // Clears leftover touches from the help screen so they do not act on the play
                // buttons.
                buttonTouch.ReleaseMultiTouch();
                ManagerEnemyWave.self.enabled = true;
                ManagerItemPop.self.StartPop();
                // Collect(0) runs before the enemy waves produce any kills.
                TreeAI.Collect(0);
                Set_StageLimit();
                ItemButton_Open();
                battlestart = Time.time;
                break;
            case EM_STAGESTATE.level:
                ManagerLevel.self.OpenLevel();
                break;
            case EM_STAGESTATE.play:
                // Reset on every play entry, including the return from pausecd. Each saved play
                // time therefore covers one stretch of play. For example, entering play at
                // Time.time 100 and pausing at 130 stores 30.
                gametime = Time.time;
                mgrinfo_ui.list_sprite[10].SetVisible(true);
                buttonTouch.Switch(3,true);
                break;
            case EM_STAGESTATE.pause:
                tmpData.Save_Kill_Gold();
                tmpData.ComputeUse();

                // Freezing Time.timeScale stops scaled gameplay. The countdown and resume code use
                // real time for this reason.
                Time.timeScale = 0;
                tmp_ambientLight = RenderSettings.ambientLight;
                RenderSettings.ambientLight = Color.gray;

                mgrinfo_ui.list_sprite[33].SetVisible(true);
                mgrinfo_ui.list_sprite[31].SetVisible(true);
                mgrinfo_ui.list_sprite[32].SetVisible(true);

                if(PlayerAI.self)
                    PlayerAI.self.StagePause();

                GAMETIMEINFO.SetGameTime( (int)(Time.time - gametime) );
                GameSaveLoad.SaveTotalGameTime();
                GameSaveLoad.SaveDailyGameTime();

                ManagerAd.SetGravity_Ad(BannerGravity.top);
                ManagerAd.Show_BannerAd(true);
                ManagerAd.Show_BannerOffer(true);
                break;
            case EM_STAGESTATE.pausecd:
                // The countdown starts at 3. Each end of the text slide calls
                // onTextMoveEnd_pausecd, which counts down to 0.
                pausecd = 3;
                ManagerText.self.SetText(0, ""+pausecd);

                if(ReferenceEquals(guiMove_pausecd, null))
                {
                    guiMove_pausecd = new GUIMoveLine();
                    // The slide runs from the right edge of the screen to the center, at half the
                    // screen height converted to text coordinates.
                    Vector2 tmp_orgpos = new Vector2(Screen.width, iPhoneConver.ScreenY_To_Gm2TextY(Screen.height/2));
                    Vector2 tmp_endpos = new Vector2(Screen.width/2, tmp_orgpos.y);
                    guiMove_pausecd.Init(2,tmp_orgpos,tmp_endpos);
                    guiMove_pausecd.Set_EndCall(onTextMoveEnd_pausecd);
                }
                guiMove_pausecd.Set_Enabled(true);

                textai_pausecd.Set_Move(guiMove_pausecd);

                break;
            case EM_STAGESTATE.result:
                SoundPlay.Self.MusicSmoothEnd();
                SoundPlay.Self.Set_MusicLoop(false);
                SoundPlay.Self.PlayMusic( (int)SoundListMusic.Result );
                SoundPlay.Self.Set_MusicVol(SoundManager.vol_music);
                tmpData.End();
                // tmpData.End runs before result.Init, so the result screen sees the final stage
                // totals.
                result.Init(1);
                SAVEDATA.UseRole();
                GameSaveLoad.SaveOwnRole();

                GAMETIMEINFO.SetGameTime( (int)(Time.time - gametime) );
                GameSaveLoad.SaveTotalGameTime();
                GameSaveLoad.SaveDailyGameTime();
                break;
            case EM_STAGESTATE.help:
                mgrinfo_help.list_sprite[1].SetVisible(true);
                mgrinfo_help.list_sprite[0].SetVisible(true);

                mgrinfo_help.list_sprite[4].SetVisible(true);
                mgrinfo_help.list_sprite[5].SetVisible(true);
                // autofire is 0 or 1, so this shows help sprite 2 for off or sprite 3 for on.
                mgrinfo_help.list_sprite[2+SAVEDATA.data.autofire].SetVisible(true);
                break;
            }
            tmp_state = state;
        }
    }

    public virtual void TouchProcess_Play()
    {
        switch(HanderJoystickDemo.controltype)
        { 
        case EM_CONTROLTYPE.joystick:
            TouchProcess_Play_Joystick();
            break;
        case EM_CONTROLTYPE.device:
            TouchProcess_Play_Device();
            break;
        }
    }
    /// <summary>
    /// Walks every tracked touch until Get_MultiTouch returns null. A press acts on idx_down, a
    /// release over the same button acts on idx_up, and a release elsewhere only restores the
    /// pressed sprite. The pause button enlarges sprite 10 to 1.2 on press, and the game only
    /// pauses when the finger lifts on the same button.
    /// </summary>
    public virtual void TouchProcess_Play_Device()
    {
        buttonTouch.MultiCheck();

        MulitTouchInfo TouchInfo = null;
        int i = 0;

        while((TouchInfo = buttonTouch.Get_MultiTouch(i)) != null)
        {
            ++i;
            if(!TouchInfo.buse) continue;


            if(TouchInfo.state == TOUCHSTATE.down)
            {
                switch(TouchInfo.idx_down)
                {
                case 1:
                    if(PlayerAI.self)
                    {
                        // Decrements first and then clamps. A count of 1 becomes 0, and UseItem(0)
                        // runs. A count of 0 becomes -1, is reset to 0, and no item is used. The
                        // button closes in both cases.
                        tmpData.equip_item[2].count--;
                        if(tmpData.equip_item[2].count < 0)
                            tmpData.equip_item[2].count = 0;
                        else
                            PlayerAI.self.UseItem( tmpData.equip_item[2].count );
                        ItemButton_Close();
                    }
                    break;
                case 2:
                    if(PlayerAI.self)
                        PlayerAI.self.Run();
                    break;
                case 3:
                    mgrinfo_ui.list_sprite[10].SetSize(1.2f,1.2f);
                    break;
                }
            }
            else if(TouchInfo.state == TOUCHSTATE.sameup)
            {
                switch(TouchInfo.idx_up)
                {
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    mgrinfo_ui.list_sprite[10].SetSize(1,1);
                    state = EM_STAGESTATE.pause;
                    break;
                }
                TouchInfo.buse = false;
            }
            else if(TouchInfo.state == TOUCHSTATE.anotherup)
            {
                switch(TouchInfo.idx_down)
                {
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    mgrinfo_ui.list_sprite[10].SetSize(1,1);
                    break;
                }
                TouchInfo.buse = false;
            }
        }


        // The device back button pauses in the same way as releasing the pause button.
        if(buttonTouch.Check_ButtonBack())
        {
            mgrinfo_ui.list_sprite[10].SetSize(1,1);
            state = EM_STAGESTATE.pause;
        }
    }

    /// <summary>
    /// Compares each joystick button with its state in the previous frame, kept in the press
    /// fields. Button 10 uses the item and button 13 runs, both on the frame the button goes down.
    /// Button 7 enlarges the pause sprite when pressed and pauses when released.
    /// </summary>
    public virtual void TouchProcess_Play_Joystick()
    {
        bool bPress = HanderJoystickDemo.GetPressOrNot(10);
        if(!pressItem){
            if(bPress){
                if(PlayerAI.self)
                {
                    tmpData.equip_item[2].count--;
                    if(tmpData.equip_item[2].count < 0)
                        tmpData.equip_item[2].count = 0;
                    else
                        PlayerAI.self.UseItem( tmpData.equip_item[2].count );
                    ItemButton_Close();
                }
            }
        }
        pressItem = bPress;

        bPress = HanderJoystickDemo.GetPressOrNot(13);
        if(!pressRun){
            if(bPress){
                if(PlayerAI.self)
                    PlayerAI.self.Run();
            }
        }
        pressRun = bPress;

        bPress = HanderJoystickDemo.GetPressOrNot(7);
        if(!pressPause && bPress){
            mgrinfo_ui.list_sprite[10].SetSize(1.2f,1.2f);
        }
        else if(pressPause && !bPress){
            mgrinfo_ui.list_sprite[10].SetSize(1,1);
            state = EM_STAGESTATE.pause;
        }
        pressPause = bPress;
    }
    private bool pressItem;
    private bool pressRun;
    private bool pressPause;



    /// <summary>
    /// Slot 5 restarts the stage scene, slot 4 returns to the lobby, and slot 6 resumes through the
    /// pausecd countdown. Both scene loads set Time.timeScale back to 1 and hide the banners first,
    /// since the pause exit actions never run once the scene is replaced.
    /// </summary>
    public virtual void TouchProcess_Pause()
    {
        buttonTouch.MultiCheck();

        MulitTouchInfo TouchInfo = null;
        int i = 0;

        while((TouchInfo = buttonTouch.Get_MultiTouch(i)) != null)
        {
            ++i;
            if(!TouchInfo.buse) continue;

            if(TouchInfo.state == TOUCHSTATE.down)
            {
                switch(TouchInfo.idx_down)
                {
                case 5:
                    mgrinfo_ui.list_sprite[32].SetSize(1.2f,1.2f);
                    SoundPlay.Self.PlaySound("button");
                    break;
                case 4:
                    mgrinfo_ui.list_sprite[31].SetSize(1.2f,1.2f);
                    SoundPlay.Self.PlaySound("button");
                    break;
                case 6:
                    mgrinfo_ui.list_sprite[33].SetSize(1.2f,1.2f);
                    SoundPlay.Self.PlaySound("button");
                    break;
                }
            }
            else if(TouchInfo.state == TOUCHSTATE.sameup)
            {
                switch(TouchInfo.idx_up)
                {
                case 5:
                    mgrinfo_ui.list_sprite[32].SetSize(1,1);

                    Time.timeScale = 1;
                    ManagerAd.Show_BannerAd(false);
                    ManagerAd.Show_BannerOffer(false);
                    tmpData.End();

                    Application.LoadLevel("Scene_Stage");
                    break;
                case 4:
                    mgrinfo_ui.list_sprite[31].SetSize(1,1);

                    Time.timeScale = 1;
                    ManagerAd.Show_BannerAd(false);
                    ManagerAd.Show_BannerOffer(false);
                    tmpData.End();

                    Application.LoadLevel("Scene_Lobby");
                    break;
                case 6:
                    mgrinfo_ui.list_sprite[33].SetSize(1,1);
                    state = EM_STAGESTATE.pausecd;
                    break;
                }
                TouchInfo.buse = false;
            }
            else if(TouchInfo.state == TOUCHSTATE.anotherup)
            {
                switch(TouchInfo.idx_down)
                {
                case 5:
                    mgrinfo_ui.list_sprite[32].SetSize(1,1);
                    break;
                case 4:
                    mgrinfo_ui.list_sprite[31].SetSize(1,1);
                    break;
                case 6:
                    mgrinfo_ui.list_sprite[33].SetSize(1,1);
                    break;
                }
                TouchInfo.buse = false;
            }
        }

        // The back button leaves for the lobby without calling tmpData.End.
        if(buttonTouch.Check_ButtonBack())
        {
            Time.timeScale = 1;
            mgrinfo_ui.list_sprite[31].SetSize(1,1);
            ManagerAd.Show_BannerAd(false);
            ManagerAd.Show_BannerOffer(false);
            Application.LoadLevel("Scene_Lobby");
        }
    }




    /// <summary>
    /// Slot 7 returns to the lobby and slot 8 replays the stage, both on release over the same
    /// button. Slot 12 loads the lobby on press. A replay only goes ahead if the selected role is
    /// owned; otherwise a popup shows tip 30.
    /// </summary>
    public virtual void TouchProcess_Result()
    {
        buttonTouch.MultiCheck();

        MulitTouchInfo TouchInfo = null;
        int i = 0;

        while((TouchInfo = buttonTouch.Get_MultiTouch(i)) != null)
        {
            ++i;
            if(!TouchInfo.buse) continue;

            if(TouchInfo.state == TOUCHSTATE.down)
            {
                switch(TouchInfo.idx_down)
                {
                case 7:
                    mgrinfo_ui.list_sprite[35].SetSize(1.2f,1.2f);
                    SoundPlay.Self.PlaySound("button");
                    break;
                case 8:
                    mgrinfo_ui.list_sprite[36].SetSize(1.2f,1.2f);
                    SoundPlay.Self.PlaySound("button");
                    break;
                case 12:
                    Application.LoadLevel("Scene_Lobby");
                    break;
                }
            }
            else if(TouchInfo.state == TOUCHSTATE.sameup)
            {
                switch(TouchInfo.idx_up)
                {
                case 7:
                    mgrinfo_ui.list_sprite[35].SetSize(1,1);
                    Application.LoadLevel("Scene_Lobby");
                    break;
                case 8:
                    mgrinfo_ui.list_sprite[36].SetSize(1,1);
                    if(SAVEDATA.data.HasRole( SAVEDATA.data.select_role ) == 0)//沒角色
                    {
                        MyPopPanel.CreatePanel(
                            string.Empty,
                            MyTips.GetTip(30),
                            new string[] {"OK"},
                            null
                        );
                    }
                    else
                        Application.LoadLevel("Scene_Stage");
                    break;
                }
                TouchInfo.buse = false;
            }
            else if(TouchInfo.state == TOUCHSTATE.anotherup)
            {
                switch(TouchInfo.idx_down)
                {
                case 7:
                    mgrinfo_ui.list_sprite[35].SetSize(1,1);
                    break;
                case 8:
                    mgrinfo_ui.list_sprite[36].SetSize(1,1);
                    break;
                }
                TouchInfo.buse = false;
            }
        }
    }


    /// <summary>
    /// While bAd is true, only the ad handler runs. Once mytime_admob_cd ends, slot 0 and sprite 55
    /// are enabled so the ad can be dismissed. After that, input comes from the joystick or touch
    /// handler, depending on the control type.
    /// </summary>
    public virtual void TouchProcess_Help()
    {
        if(bAd)
        {
            if(mytime_admob_cd.CheckEnd(false) == MyTimeState.End)
            {
                buttonTouch.Switch(0,true);
                mgrinfo_ui.list_sprite[55].SetVisible(true);
            }

            TouchProcess_Help_Ad();
        }
        else
        {
            switch(HanderJoystickDemo.controltype)
            { 
            case EM_CONTROLTYPE.joystick:
                TouchProcess_Help_Joystick();
                break;
            case EM_CONTROLTYPE.device:
                TouchProcess_Help_Device();
                break;
            }
        }
    }
    /// <summary>
    /// Slot 10 closes the left help page and slot 11 the right one. Slot 9 toggles autofire between
    /// 0 and 1 and swaps the shown sprite from 2+old to 2+new. All actions fire on press, and any
    /// release only marks the touch as used.
    /// </summary>
    public virtual void TouchProcess_Help_Device()
    {
        buttonTouch.MultiCheck();

        MulitTouchInfo TouchInfo = null;
        int i = 0;

        while((TouchInfo = buttonTouch.Get_MultiTouch(i)) != null)
        {
            ++i;
            if(!TouchInfo.buse) continue;

            if(TouchInfo.state == TOUCHSTATE.down)
            {
                switch(TouchInfo.idx_down)
                {
                case 10:
                    CloseHelp(true);
                    SoundPlay.Self.PlaySound("button");
                    break;
                case 11:
                    CloseHelp(false);
                    SoundPlay.Self.PlaySound("button");
                    break;
                case 9:
                    mgrinfo_help.list_sprite[2+SAVEDATA.data.autofire].SetVisible(false);
                    if(SAVEDATA.data.autofire == 0) SAVEDATA.data.autofire = 1;
                    else                            SAVEDATA.data.autofire = 0;
                    mgrinfo_help.list_sprite[2+SAVEDATA.data.autofire].SetVisible(true);
                    SoundPlay.Self.PlaySound("button");
                    break;
                }
            }
            else if(TouchInfo.state == TOUCHSTATE.sameup)
            {
                TouchInfo.buse = false;
            }
            else if(TouchInfo.state == TOUCHSTATE.anotherup)
            {
                TouchInfo.buse = false;
            }
        }
    }
    public virtual void TouchProcess_Help_Joystick()
    {
        bool bPress = true;
        // The right shoulder closes the right page and the left shoulder the left page. Holding a
        // button just repeats the call, because CloseHelp latches each side.
        if(HanderJoystickDemo.GetPressOrNotR() == bPress) CloseHelp(false);
        if(HanderJoystickDemo.GetPressOrNotL() == bPress) CloseHelp(true);
    }
    /// <summary>
    /// Pressing slot 0 runs onAdViewWillPresentScreen, which clears bAd, so the next frame uses the
    /// normal help handlers. Lifting the finger switches slot 0 off again.
    /// </summary>
    public virtual void TouchProcess_Help_Ad()
    {
        buttonTouch.MultiCheck();

        MulitTouchInfo TouchInfo = null;
        int i = 0;

        while((TouchInfo = buttonTouch.Get_MultiTouch(i)) != null)
        {
            ++i;
            if(!TouchInfo.buse) continue;

            if(TouchInfo.state == TOUCHSTATE.down)
            {
                switch(TouchInfo.idx_down)
                {
                case 0:
                    onAdViewWillPresentScreen();
                    SoundPlay.Self.PlaySound("button");
                    break;
                }
            }
            else if(TouchInfo.state == TOUCHSTATE.sameup)
            {
                switch(TouchInfo.idx_down)
                {
                case 0:
                    buttonTouch.Switch(0,false);
                    break;
                }
                TouchInfo.buse = false;
            }
            else if(TouchInfo.state == TOUCHSTATE.anotherup)
            {
                switch(TouchInfo.idx_down)
                {
                case 0:
                    buttonTouch.Switch(0,false);
                    break;
                }
                TouchInfo.buse = false;
            }
        }

    }



    public virtual void CameraShock()
    {
        // Uses a fixed set of default shake parameters.
        this.CameraShock(1,2,44,20);
    }
    public virtual void CameraShock(float amplitude, float timeconst,float valueorg,int shocktimepersec)
    {
        camerashock.CameraShockEnable(amplitude,timeconst,valueorg,shocktimepersec);
    }

    /// <summary>
    /// Counts kills only in the play state. For example, with a threshold of 10, kills of 4, 4 and
    /// 3 add up to 11 on the third call. That call plays the heap sound and resets the total to 0,
    /// and the extra 1 is dropped.
    /// </summary>
    public virtual void Set_Kill(int kill)
    {
        if(state == EM_STAGESTATE.play)
        {
            tmpData.kill += kill;
            if(PigAI.self)
                PigAI.self.Set_Kill(kill);

            TreeAI.Collect(kill);

            soundheap_kill += kill;
            if(PlayerAI.self)
            {
                if(soundheap_kill >= DEFAULTDATA.info.soundheap_kill)
                {
                    PlayerAI.self.HeapSound(2, 100);
                    soundheap_kill = 0;
                }

                ManagerText.self.SetText(1, string.Empty + tmpData.kill);
            }
        }
    }
    /// <summary>
    /// When a PigAI exists, the gold goes to it and tmpData.gold is left unchanged. Otherwise gold
    /// is added to tmpData, shown in text 2, and accumulated toward the heap sound threshold in the
    /// same way as kills.
    /// </summary>
    public virtual void Set_Gold( int gold )
    {
        if(PigAI.self)
            PigAI.self.Set_Gold(gold);
        else{

            tmpData.gold += gold;
            ManagerText.self.SetText(2, string.Empty + tmpData.gold);

            soundheap_gold += gold;
            if(PlayerAI.self && soundheap_gold >= DEFAULTDATA.info.soundheap_gold)
            {
                PlayerAI.self.HeapSound(2, 100);
                soundheap_gold = 0;
            }
        }
    }

    public virtual void Set_GoldBonus( int count, int price )
    {
        // Scales the count by the wave's gold_bonus percent using integer division. For example,
        // count 3 with gold_bonus 150 gives 450 / 100 = 4, so a price of 10 adds 40 gold.
        count = count * ManagerEnemyWave.self.waveinfo_now.gold_bonus / 100;
        Set_Gold(count *price);

        if(PlayerAI.self)
            PlayerAI.self.baseAI.CreateEffect(EM_EFFECTPOS.껌, "008", false);
    }

    /// <summary>
    /// Returns the state of mytime_cd. When the timer has ended, the icon is hidden. While it runs,
    /// the icon's width (type 0) or height (any other type) is reset to the timer's time scale, but
    /// only when the check delay timer ends or force is set, which limits how often the sprite is
    /// resized.
    /// </summary>
    public virtual MyTimeState CheckCD( GM2GUITouchAI gui , MYTIME mytime_cd, MYTIME mytime_check_delay, int type, bool force)
    {
        MyTimeState state = mytime_cd.CheckEnd(false);
        if(state == MyTimeState.End){
            gui.SetVisible(false);
        }
        else if(state == MyTimeState.Run){

            if(mytime_check_delay.CheckEnd(true) == MyTimeState.End || force)
                if(type==0)
                    Utility.ResetGM2SpriteWidth(gui,gui.GetOrgRect(),mytime_cd.Get_TimeScale(Time.time));
                else
                    Utility.ResetGM2SpriteHeight(gui,gui.GetOrgRect(),mytime_cd.Get_TimeScale(Time.time));
        }
        return state;
    }

    /// <summary>
    /// Slot 2 and sprite 9 together form the run button: white with touch on, or gray with touch
    /// off.
    /// </summary>
    public virtual void RunButton_Open(){
        mgrinfo_ui.list_sprite[ 9].SetColor(Color.white);
        buttonTouch.Switch(2,true);
    }
    public virtual void RunButton_Close(){
        mgrinfo_ui.list_sprite[ 9].SetColor(Color.gray);
        buttonTouch.Switch(2,false);
    }
    public virtual bool CheckItemCount()
    {
        return tmpData.equip_item[2].count > 0 ? true : false;
    }
    /// <summary>
    /// The item button gets touch and white only while at least one item remains. Otherwise it is
    /// switched off and grayed.
    /// </summary>
    public virtual void ItemButton_Open(){
        if(CheckItemCount()){
            buttonTouch.Switch(1,true);
            mgrinfo_ui.list_sprite[ 8].SetColor(Color.white);
        }
        else{
            ItemButton_Close();
            mgrinfo_ui.list_sprite[ 8].SetColor(Color.gray);
        }
    }
    public virtual void ItemButton_Close(){
        buttonTouch.Switch(1,false);
    }



    /// <summary>
    /// Builds a new sprite from the gameplay atlas entry chosen by type, so Init_UI must have run
    /// first. A type not listed in the switch returns null.
    /// </summary>
    public virtual GM2GUITouchAI Get_Icon(EM_STAGEICONTYPE type){
        GM2GUITouchAI gui = null;
        switch(type)
        {
        case EM_STAGEICONTYPE.enemy :
            gui = ImageLoad.self.Create_SpriteDyn(
                mgrinfo_ui.guimgr,
                info_tex[0][27] as TEXFILESTRUCT,
                info_plist[0]
            );
            break;
        case EM_STAGEICONTYPE.item:
            gui = ImageLoad.self.Create_SpriteDyn(
                mgrinfo_ui.guimgr,
                info_tex[0][30] as TEXFILESTRUCT,
                info_plist[0]
            );
            break;
        case EM_STAGEICONTYPE.weapon:
            gui = ImageLoad.self.Create_SpriteDyn(
                mgrinfo_ui.guimgr,
                info_tex[0][29] as TEXFILESTRUCT,
                info_plist[0]
            );
            break;
        case EM_STAGEICONTYPE.gold:
            gui = ImageLoad.self.Create_SpriteDyn(
                mgrinfo_ui.guimgr,
                info_tex[0][26] as TEXFILESTRUCT,
                info_plist[0]
            );
            break;
        case EM_STAGEICONTYPE.stone:
            gui = ImageLoad.self.Create_SpriteDyn(
                mgrinfo_ui.guimgr,
                info_tex[0][28] as TEXFILESTRUCT,
                info_plist[0]
            );
            break;
        }
        return gui;
    }

    /// <summary>
    /// Only sets state. The result entry actions run on the next Update, through StateInit. The
    /// rest of the method stops enemies, item pops, the player joystick and the pig, then releases
    /// the ads.
    /// </summary>
    public virtual void GameOver()
    {
        state = EM_STAGESTATE.result;
        EnemyAI.Turn_off_AllAI();

        ManagerEnemyWave.self.GameOver();
        ManagerItemPop.self.GameOver();

        PlayerAI.self.DisableJoystick();
        PigAI.GameOver();

        ManagerAd.Release();
    }
    public virtual void OnDestroy()
    {
        ManagerObjPool.Release();
        EnemyAI.Release();
    }

    /// <summary>
    /// Called at the end of each slide. pausecd goes 3 to 2 to 1, restarting the slide and updating
    /// the text each time. At 0 it detaches the move, hides text 0 and starts a 1-block real-time
    /// timer, and Update waits for that timer before returning to play.
    /// </summary>
    public virtual void onTextMoveEnd_pausecd(Vector2 pos, int key)
    {
        pausecd--;
        guiMove_pausecd.Reset();
        if(pausecd == 0){
            textai_pausecd.Set_Move(null);
            mytime_pausecd.Set_Block(1);
            mytime_pausecd.Start(Time.realtimeSinceStartup);
            ManagerText.self.SetEnable(0,false);
        }
        else{
            guiMove_pausecd.Set_Enabled(true);
            ManagerText.self.SetText(0,string.Empty + pausecd);
        }
    }

    private bool close_helpL;
    private bool close_helpR;
    /// <summary>
    /// Each side is closed once and latched. The stage only proceeds after both sides are closed,
    /// in either order. At that point it hides the autofire sprite, saves the autofire choice, and
    /// goes to the level screen for mission type 0 or straight to begin otherwise. The analytics
    /// action is offset by the autofire value.
    /// </summary>
    public virtual void CloseHelp(bool bLeft) {
        if(bLeft && !close_helpL)
        {
            mgrinfo_help.list_sprite[0].SetVisible(false);
            close_helpL = true;
        }
        else if(!bLeft && !close_helpR)
        {
            mgrinfo_help.list_sprite[1].SetVisible(false);
            close_helpR = true;
        }
        if(close_helpR && close_helpL){
            mgrinfo_help.list_sprite[2+SAVEDATA.data.autofire].SetVisible(false);
            GameSaveLoad.SaveAuto();
            if(MISSIONINFO.choose_mission.type == 0)
                state = EM_STAGESTATE.level;
            else
                state = EM_STAGESTATE.begin;

            ManagerGoogleAnalytics.Send_Analytics_UseTime(
                (EM_ANALYTICSACTION)( 8 + SAVEDATA.data.autofire),
                1
            );
        }
    }

    /// <summary>
    /// On resume, the Android480x800 device sets the resolution to 800x480 full screen again. When
    /// the app goes to the background during play, kills and gold are saved and the state switches
    /// to pause, and its entry actions run on the next Update.
    /// </summary>
    public virtual void OnApplicationPause(bool pause)
    {
        if(!pause){
            switch( MyDevice.Type)
            {
            case DEVICETYPE.Android480x800:
                Screen.SetResolution(800, 480, true);
                break;
            }
        }
        else{
            switch(state)
            {
            case EM_STAGESTATE.play:
                tmpData.Save_Kill_Gold();

                state = EM_STAGESTATE.pause;
                break;
            }
        }
    }



	/// <summary>
	/// Ends the ad screen: banners and sprite 55 are hidden, the help panel and player UI are
	/// shown, bAd is cleared, and the help slots are switched back on, undoing Init_Ad_Offer.
	/// </summary>
	public virtual void onAdViewWillPresentScreen()
	{
        ManagerAd.Show_BannerAd(false);
        ManagerAd.Show_BannerOffer(false);
        mgrinfo_ui.list_sprite[55].SetVisible(false);
        mgrinfo_help.Show();
        PlayerAI.self.ShowUI(true);
        bAd = false;
        buttonTouch.Switch( 9 , 11, true);
	}
	public virtual void onAdViewDidReceiveAd()
	{
	}
	public virtual void onAdViewDidFailToReceiveAdWithError()
	{
	}

    public virtual void Main() { 
    }

}
