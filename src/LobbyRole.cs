/*
 * Runs the lobby's character-select screen: a swipeable row of role icons, the selected role's
 * name, unlock cost, caption and upgrade points, and buttons that lead to other lobby states or to
 * outside links. Init loads the atlas data and materials once; CheckIn builds the sprites on its
 * first call and only re-shows them after that, then jumps to the saved role and refreshes the
 * buttons. CheckButton is polled for touches and returns the next lobby state as an int.
 * SelectRole, Check_UnLock and UnLock share select_info and also write the chosen role into save
 * data. The static balance callbacks turn ad points into gold.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// A lobby screen driven through BaseUIClass's Init, CheckIn, CheckButton and CheckOut calls; the
/// touch ids, sprite indices and text slots below are what tie those calls together.
/// </summary>
[System.Serializable]
public class LobbyRole : BaseUIClass
{
    /// <summary>
    /// Indices straight into list_sprite_ui, the sprite list built from the "ui_role" atlas, so
    /// each value must match that list's order. Values after roleHelp are implicit and continue
    /// from 26, so nopoint is 32.
    /// </summary>
    [System.Serializable]
    public enum EM_Sprite : int
    {
        title = 0,
        back = 1,
        item = 2,
        weapon = 3,
        stage = 4,
        offerwall = 5,
        iap = 6,
        unlock = 7,
        gold = 8,
        kill = 9,
        @lock = 10,
        story = 11,
        achievement = 12,
        leaderboard = 13,
        facebook = 14,
        twitter = 15,
        mail = 16,
        weibo = 17,
        story2 = 18,
        gift = 19,
        nouse1 = 20,
        nouse2 = 21,
        nouse3 = 22,
        upgrade = 23,
		star = 24,
		roleHelp = 25,

		stageStarBase01,
		stageStarBase02,
		stageStarBase03,
		stageStar01,
		stageStar02,
		stageStar03,

		/// <summary>
		/// Shown in place of the offerwall sprite when ManagerAd.CanGetPoint is false at first
		/// check-in.
		/// </summary>
		nopoint,

		max,
    }

    /// <summary>
    /// Touch ids registered with buttonTouch. They do not match EM_Sprite numerically (back is 0
    /// here but 1 there), so every branch in CheckButton maps a touch id to its sprite by hand.
    /// </summary>
    [System.Serializable]
    public enum EM_UITouch : int
    {
        back = 0,
        item = 1,
        weapon = 2,
        stage = 3,
        offerwall = 4,
        iap = 5,
        achievement = 6,
        leaderboard = 7,
        facebook = 8,
        twitter = 9,
        unlock = 10,
        roleHelp = 11,
        mail = 12,
        select = 13,
        story = 14,
        story2 = 15,
        upgrade = 16,
        /// <summary>
        /// Used as the touch count passed to Set_Touch in Init.
        /// </summary>
        max = 17,
    }

    /// <summary>
    /// Slots in ManagerText; CheckIn binds slots 0 to max-1 into dd_role, and CheckOut disables the
    /// same range.
    /// </summary>
    [System.Serializable]
    public enum EM_TEXT : int
    {
        kill = 0,
        gold,
        name,
        type,
        price,
        caption,
        point,
        max
    }

	/// <summary>
	/// Index for dd_role.Get_OtherPos; caption_wh supplies the width and height used to wrap the
	/// role caption.
	/// </summary>
	[System.Serializable]
	public enum EM_OTHERPOS : int
	{
		caption_wh = 0,
		max
	}

    /// <summary>
    /// Replaced by the list created in the first CheckIn; the initial instance only keeps the field
    /// non-null before that.
    /// </summary>
    GUIMgrInfo mgrinfo_ui = new GUIMgrInfo();
    List<GM2GUITouchAI> list_sprite_ui;
    /// <summary>
    /// The highlight drawn over the selected icon. It is hidden while the row is dragged and shown
    /// again by onIconMoveEnd.
    /// </summary>
    GM2GUITouchAI sprite_select;
    /// <summary>
    /// Points at either the offerwall or the nopoint sprite, chosen once, so the touch handlers and
    /// scale animation can use it without rechecking ad availability.
    /// </summary>
    GM2GUITouchAI spriteOfferWall;

    /// <summary>
    /// Two icon atlases; PLAYERROLEINFO.mat picks which one a role's icon comes from.
    /// </summary>
    GUIMgrInfo[] mgrinfo_role;
    /// <summary>
    /// One icon per PLAYERROLEINFO.list entry, in the same order, so a groupmove index is also a
    /// role index.
    /// </summary>
    List<GM2GUITouchAI> list_sprite_role = new List<GM2GUITouchAI>();
    int select_index = 0;
    /// <summary>
    /// The role last passed to SelectRole; UnLock and the roleHelp popup read it, so SelectRole
    /// must have run before those buttons can act.
    /// </summary>
    PLAYERROLEINFO select_info;

    /// <summary>
    /// Handles dragging and snapping the icon row; its now_idx is the role index fed to SelectRole.
    /// </summary>
    GUIGroupMove groupmove = new GUIGroupMove();

    DDLobbyRole dd_role = new DDLobbyRole();

    /// <summary>
    /// Wraps the caption text into pages; only page 0 is ever shown here.
    /// </summary>
    WrapFeedText text_wrap;

    /// <summary>
    /// Set while either joystick side is pressed, so that the release can be detected as the
    /// trigger for going to the map.
    /// </summary>
    public bool joystickDown = false;

    /// <summary>
    /// Holds the balance reported by OnGetBalanceSuccess until OnConsumeSuccess converts it to
    /// gold. It is static because both callbacks are static.
    /// </summary>
    [System.NonSerialized]
    static int consume;
  
    //----
    
    public override void Init(MyTouchRect[] touchRect, UnityScript.Lang.Array[] list_info_tex,
       UnityScript.Lang.Array[] list_info_plist)
    {
        // Registers EM_UITouch.max (17) touch areas under the "role" key.
        Set_Touch((int)EM_UITouch.max, "role");
      
        // Slot 0 holds the main UI atlas; slots 1 and 2 hold the two role icon atlases. The same
        // indices are used for mat and (minus one) for mgrinfo_role.
        this.list_info_tex = new UnityScript.Lang.Array[3];
        this.list_info_plist = new UnityScript.Lang.Array[3];
        for (int i = 0; i < 3; i++)
        {
            this.list_info_tex[i] = new UnityScript.Lang.Array();
            this.list_info_plist[i] = new UnityScript.Lang.Array();
        }
        ImageLoad.self.Read_tex("role", this.list_info_tex[0]);
        ImageLoad.self.Read_tex("iconrole00", this.list_info_tex[1]);
        ImageLoad.self.Read_tex("iconrole01", this.list_info_tex[2]);
        ImageLoad.self.Read_plist("role00", this.list_info_plist[0]);
        ImageLoad.self.Read_plist("iconrole00", this.list_info_plist[1]);
        ImageLoad.self.Read_plist("iconrole01", this.list_info_plist[2]);

        // keyState is what CheckButton returns when nothing changes, so the lobby stays on this
        // screen.
        keyState = (int)EM_LobbyState.role;

        mat = new Material[3];
        mat[0] = ImageLoad.self.Create_Material();
        mat[1] = ImageLoad.self.Create_Material();
        mat[2] = ImageLoad.self.Create_Material();

        mgrinfo_role = new GUIMgrInfo[2];

        dd_role.Init();

		// Reuses a WrapFeedText already attached to the caption text object, and adds one only if
		// none exists, so repeated Init calls do not stack components.
		GUITextObj t = ManagerText.self.GetTextObj((int)EM_TEXT.caption);
		text_wrap = (WrapFeedText)t.gameObject.GetComponent(typeof(WrapFeedText));
		if(text_wrap == null)text_wrap = (WrapFeedText)t.gameObject.AddComponent(typeof(WrapFeedText));

        // The flag is cleared before the popup is created, so the compensation message appears
        // only once. Tip 40 is chosen when firstbuy is 0, tip 41 otherwise.
        if (GameSaveLoad.bCompensate)
        {
            GameSaveLoad.bCompensate = false;

            string str = string.Empty;
            if (SAVEDATA.data.firstbuy == 0)
                str = MyTips.GetTip(40);
            else
                str = MyTips.GetTip(41);
            MyPopPanel.CreatePanel(string.Empty, str, new string[] { MyTips.GetTip(17) }, null);
        }
    }
   
    public override void CheckIn()
    {
        // Each check-in rebinds the text slots, refreshes the kill and gold counters and reassigns
        // the three textures before any sprite is shown.
        base.CheckIn();

        // Gives dd_role every text object so it can place or configure them for this screen.
        for (int i = 0; i < (int)EM_TEXT.max; i++)
        {
            GUITextObj t = ManagerText.self.GetTextObj(i);
            dd_role.Set_TextInfo(i, t);
        }

        ManagerText.self.SetText((int)EM_TEXT.kill, string.Empty + SAVEDATA.getKill());
        ManagerText.self.SetText((int)EM_TEXT.gold, string.Empty + SAVEDATA.data.AllGold());
        
        // Textures are assigned on every check-in, not just the first, so the materials created in
        // Init always have their textures when the sprites are shown.
        mat[0].mainTexture = ImageLoad.self.Get_Texture(MyDevice.DevicePath + "UITexture/common/", "role00");
        mat[1].mainTexture = ImageLoad.self.Get_Texture(MyDevice.DevicePath + "UITexture/common/", "iconrole00");
        mat[2].mainTexture = ImageLoad.self.Get_Texture(MyDevice.DevicePath + "UITexture/common/", "iconrole01");
        
        // Sprite lists are created only on the first check-in; later check-ins only call Show on
        // the lists that CheckOut hid.
        if (bFirst_CheckIn == false)
        {
            bFirst_CheckIn = true;

            mgrinfo_ui = ImageLoad.self.Create_SpriteList("ui_role",
                list_info_tex[0], list_info_plist[0], GUIManager.Layers.obj_menu_layer, mat[0]);

            list_sprite_ui = mgrinfo_ui.list_sprite;

            // Resets item and weapon to their normal scale; CheckButton enlarges them to 1.2 on
            // touch-down.
            list_sprite_ui[(int)EM_Sprite.item].SetSize(1f, 1f);
            list_sprite_ui[(int)EM_Sprite.weapon].SetSize(1f, 1f);

            // Decided once, so the offer-wall button keeps the same sprite for the rest of this
            // screen's life even if point availability changes later.
            if (ManagerAd.CanGetPoint())
                spriteOfferWall = list_sprite_ui[(int)EM_Sprite.offerwall];
            else
                spriteOfferWall = list_sprite_ui[(int)EM_Sprite.nopoint];

            mgrinfo_role[0] = ImageLoad.self.Create_SpriteList("icon_role00",
                list_info_tex[1], list_info_plist[1], GUIManager.Layers.obj_menu_layer2, mat[1]);
            mgrinfo_role[1] = ImageLoad.self.Create_SpriteList("icon_role01",
                list_info_tex[2], list_info_plist[2], GUIManager.Layers.obj_menu_layer2, mat[2]);

            sprite_select = mgrinfo_role[0].list_sprite[0];
            sprite_select.SetSize(1.2f, 1.2f);

            // Builds the icon row from the role table. For example, a role with mat 1 and pic 3
            // uses sprite 3 of the second icon atlas.
            foreach (PLAYERROLEINFO info in PLAYERROLEINFO.list)
            {
                list_sprite_role.Add(mgrinfo_role[info.mat].list_sprite[info.pic]);
            }
            
			// Anchored at the first icon's position, so list_sprite_role must already be filled
			// here.
			groupmove.Init(list_sprite_role, 5, GUIGroupMove.EM_FIRSTTYPE.mid,
				list_sprite_role[0].GetPos(), 210);

            // ShowUI relies on spriteOfferWall and sprite_select, so it runs after both are set.
            // The first balance query starts right after.
            ShowUI();

            ManagerAd.GetBalance(OnGetBalanceSuccess);
        }
        else
        {            
            mgrinfo_role[0].Show();
            mgrinfo_role[1].Show();

            mgrinfo_ui.Show();
        }

        // GetIdx may return a negative value when the saved role is not found; clamping sends the
        // row to role 0 instead.
        int idx = Mathf.Max(0, PLAYERROLEINFO.GetIdx(SAVEDATA.data.select_role));
        groupmove.GoTo(idx);

        // Reads now_idx back from groupmove rather than using idx, so the displayed role is
        // whatever position groupmove actually settled on.
        SelectRole(groupmove.now_idx);

        // Runs after SelectRole because Check_UnLock switches the unlock, roleHelp and stage
        // buttons itself, and CheckIn_Button handles the rest.
        CheckIn_Button();
        CheckIn_Iap();

        // Achievement colour and button state follow Game Center login through this callback,
        // which CheckOut removes again.
        MyGameCenter.Set_LoggedCall(OnGameCenterLogCall);
    }

    public override void CheckOut()
    {
        // Hides the sprites rather than destroying them, which is why later CheckIn calls can just
        // Show them again.
        mgrinfo_role[0].Hide();
        mgrinfo_role[1].Hide();

        mgrinfo_ui.Hide();

        // Turns every touch area off, including ones Check_UnLock or the login callback enabled,
        // so the next CheckIn starts from a known state.
        buttonTouch.SwitchAll(false);
        for (int i = 0; i < (int)EM_TEXT.max; i++)
        {
            ManagerText.self.SetEnable(i, false);
        }

        base.CheckOut();

        MyGameCenter.Del_LoggedCall(OnGameCenterLogCall);
    }

    public override int CheckButton()
    {
        // The joystick test below compares against this, so any press on either side counts.
        bool bSelect = true;
        // Defaults to this screen's own state, so a frame with no completed action returns
        // keyState unchanged.
        EM_LobbyState state = (EM_LobbyState)(keyState);

        buttonTouch.Check();
        // Touch-down only gives feedback (1.2x scale and a click sound); the action waits for a
        // release on the same button.
        if (buttonTouch.touchState == TOUCHSTATE.down)
        {
            int id = buttonTouch.touchIndex;
            if (id == (int)EM_UITouch.back)
            {
                list_sprite_ui[(int)EM_Sprite.back].SetSize(1.2f, 1.2f);
                SoundPlay.Self.PlaySound("button");
            }
            else if (id == (int)EM_UITouch.item)
            {
                list_sprite_ui[(int)EM_Sprite.item].SetSize(1.2f, 1.2f);
                SoundPlay.Self.PlaySound("button");
            }
            else if (id == (int)EM_UITouch.weapon)
            {
                list_sprite_ui[(int)EM_Sprite.weapon].SetSize(1.2f, 1.2f);
                SoundPlay.Self.PlaySound("button");
            }
            else if (id == (int)EM_UITouch.upgrade)
            {
                list_sprite_ui[(int)EM_Sprite.upgrade].SetSize(1.2f, 1.2f);
                SoundPlay.Self.PlaySound("button");
            }
            else if (id == (int)EM_UITouch.iap)
            {
                list_sprite_ui[(int)EM_Sprite.iap].SetSize(1.2f, 1.2f);
                SoundPlay.Self.PlaySound("button");
            }
            else if (id == (int)EM_UITouch.unlock)
            {
                list_sprite_ui[(int)EM_Sprite.unlock].SetSize(1.2f, 1.2f);
                SoundPlay.Self.PlaySound("button");
            }
            else if (id == (int)EM_UITouch.achievement)
            {
                list_sprite_ui[(int)EM_Sprite.achievement].SetSize(1.2f, 1.2f);
                SoundPlay.Self.PlaySound("button");
            }
            else if (id == (int)EM_UITouch.mail)
            {
                list_sprite_ui[(int)EM_Sprite.mail].SetSize(1.2f, 1.2f);
                SoundPlay.Self.PlaySound("button");
            }
            else if (id == (int)EM_UITouch.facebook)
            {
                // The same touch id drives a different sprite when LocalPath is "zh_CN/", matching
                // the sprite ShowUI made visible.
                if (Global.LocalPath == "zh_CN/")
                    list_sprite_ui[(int)EM_Sprite.weibo].SetSize(1.2f, 1.2f);
                else
                    list_sprite_ui[(int)EM_Sprite.facebook].SetSize(1.2f, 1.2f);
                SoundPlay.Self.PlaySound("button");
            }
            else if (id == (int)EM_UITouch.twitter)
            {
                list_sprite_ui[(int)EM_Sprite.twitter].SetSize(1.2f, 1.2f);
                SoundPlay.Self.PlaySound("button");
            }
            else if (id == (int)EM_UITouch.leaderboard)
            {
                list_sprite_ui[(int)EM_Sprite.gift].SetSize(1.2f, 1.2f);
                SoundPlay.Self.PlaySound("button");
            }
            else if (id == (int)EM_UITouch.select)
            {
                // Starting a drag clears the first icon's move-end callback and hides the
                // highlight, lock, star and point text, so stale details are not shown while the
                // row scrolls.
                groupmove.DragDown();

                list_sprite_role[0].Set_MoveEndCall(null);
                sprite_select.SetVisible(false);
                list_sprite_ui[(int)EM_Sprite.@lock].SetVisible(false);

                list_sprite_ui[(int)EM_Sprite.star].SetVisible(false);
                ManagerText.self.SetText((int)EM_TEXT.point, string.Empty);
            }
            else if (id == (int)EM_UITouch.stage)
            {
                list_sprite_ui[(int)EM_Sprite.stage].SetSize(1.2f, 1.2f);
                SoundPlay.Self.PlaySound("button");
            }
            else if (id == (int)EM_UITouch.story)
            {
                list_sprite_ui[(int)EM_Sprite.story].SetSize(1.2f, 1.2f);
                SoundPlay.Self.PlaySound("button");
            }
            else if (id == (int)EM_UITouch.story2)
            {
                list_sprite_ui[(int)EM_Sprite.story2].SetSize(1.2f, 1.2f);
                SoundPlay.Self.PlaySound("button");
            }
            else if (id == (int)EM_UITouch.offerwall)
            {
                spriteOfferWall.SetSize(1.2f, 1.2f);
                SoundPlay.Self.PlaySound("button");
            }
            else if (id == (int)EM_UITouch.roleHelp)
            {
                list_sprite_ui[(int)EM_Sprite.roleHelp].SetSize(1.2f, 1.2f);
                SoundPlay.Self.PlaySound("button");
            }
        }
        else if (buttonTouch.touchState == TOUCHSTATE.sameup)
        {
            // A release on the same button that was pressed: the sprite is restored to normal
            // scale and the button's action runs.
            int id = buttonTouch.touchIndex;
            if (id == (int)EM_UITouch.back)
            {
                list_sprite_ui[(int)EM_Sprite.back].SetSize(1f, 1f);
                // Back leaves the lobby by loading the main menu scene directly instead of
                // returning a state.
                Application.LoadLevel("Scene_MainMenu");
            }
            else if (id == (int)EM_UITouch.item)
            {
                list_sprite_ui[(int)EM_Sprite.item].SetSize(1f, 1f);
                state = EM_LobbyState.item;
            }
            else if (id == (int)EM_UITouch.weapon)
            {
                list_sprite_ui[(int)EM_Sprite.weapon].SetSize(1f, 1f);
                state = EM_LobbyState.weapon;
            }
            else if (id == (int)EM_UITouch.upgrade)
            {
                list_sprite_ui[(int)EM_Sprite.upgrade].SetSize(1f, 1f);
                state = EM_LobbyState.upgrade;
            }
            else if (id == (int)EM_UITouch.iap)
            {
                list_sprite_ui[(int)EM_Sprite.iap].SetSize(1f, 1f);
                state = EM_LobbyState.iap;
            }
            else if (id == (int)EM_UITouch.unlock)
            {
                list_sprite_ui[(int)EM_Sprite.unlock].SetSize(1f, 1f);
                // In the lite build, the unlock button only shows a popup whose choice goes to
                // ManagerLobby.onLite; otherwise the selected role is unlocked.
                if (Global.bLite)
                {
                    MyPopPanel.CreatePanel(string.Empty, MyTips.GetTip(23), new string[] { MyTips.GetTip(17), MyTips.GetTip(19) }, ManagerLobby.onLite);
                }
                else
                    UnLock();
            }
            else if (id == (int)EM_UITouch.achievement)
            {
                list_sprite_ui[(int)EM_Sprite.achievement].SetSize(1f, 1f);
                MyGameCenter.ShowAchievement();
            }
            else if (id == (int)EM_UITouch.mail)
            {
                list_sprite_ui[(int)EM_Sprite.mail].SetSize(1f, 1f);
                string url = "mailto:games@studio.example";
                Application.OpenURL(url);
            }
            else if (id == (int)EM_UITouch.facebook)
            {
                // The link depends on LocalPath: one URL for "zh_CN/", one for "zh_TW/", and a
                // shared one for "En/" and "Ja/".
                string url = null;
                if (Global.LocalPath == "zh_CN/")
                {
                    list_sprite_ui[(int)EM_Sprite.weibo].SetSize(1f, 1f);
                    url = "http://weibo.studio.example/";
                }
                else
                {
                    list_sprite_ui[(int)EM_Sprite.facebook].SetSize(1f, 1f);
                    if (Global.LocalPath == "zh_TW/")
                        url = "https://facebook.studio.example/tc";
                    else if (Global.LocalPath == "En/" || Global.LocalPath == "Ja/")
                        url = "https://facebook.studio.example/en";
                }
                Application.OpenURL(url);
            }
            else if (id == (int)EM_UITouch.twitter)
            {
                list_sprite_ui[(int)EM_Sprite.twitter].SetSize(1f, 1f);
                string url = null;
                if (Global.LocalPath == "Ja/")
                    url = "https://twitter.studio.example/jp";
                else
                    url = "https://twitter.studio.example/";
                Application.OpenURL(url);
            }
            else if (id == (int)EM_UITouch.leaderboard)
            {
                list_sprite_ui[(int)EM_Sprite.gift].SetSize(1f, 1f);
                // The leaderboard touch id is tied to the gift sprite; releasing it opens a
                // two-button popup whose choice index goes to onGift.
                MyPopPanel.CreatePanel(string.Empty, MyTips.GetTip(37), new string[] { MyTips.GetTip(33), MyTips.GetTip(19) }, onGift);
            }
            else if (id == (int)EM_UITouch.select)
            {
                // The drag ends with the touch's movement converted to GM2 space; only its x
                // component is used for the row.
                groupmove.DragUp(iPhoneConver.ScreenPosToGm2Pos(buttonTouch.GetMove()).x);

                SelectRole(groupmove.now_idx);

                // Registered on icon 0 only, so the highlight reappears when that icon's movement
                // ends.
                list_sprite_role[0].Set_MoveEndCall(onIconMoveEnd);
            }
            else if (id == (int)EM_UITouch.stage)
            {
                list_sprite_ui[(int)EM_Sprite.stage].SetSize(1f, 1f);
                state = EM_LobbyState.map;
            }
            else if (id == (int)EM_UITouch.story)
            {
                // story and story2 both open the localized blog; which one is active depends on
                // OfferWall_Type in CheckIn_Button.
                GoStory();
                list_sprite_ui[(int)EM_Sprite.story].SetSize(1f, 1f);
            }
            else if (id == (int)EM_UITouch.story2)
            {
                GoStory();
                list_sprite_ui[(int)EM_Sprite.story2].SetSize(1f, 1f);
            }
            else if (id == (int)EM_UITouch.offerwall)
            {
                spriteOfferWall.SetSize(1f, 1f);
                // After the offer wall closes, OnOfferWallDestroy queries the balance so any
                // points earned become gold.
                ManagerAd.ShowOfferWall(null, OnOfferWallDestroy);
                
            }
            else if (id == (int)EM_UITouch.roleHelp)
            {
                list_sprite_ui[(int)EM_Sprite.roleHelp].SetSize(1f, 1f);

                // The help text is a tip looked up by the selected role's id.
                MyPopPanel.CreatePanel(string.Empty, MyTips.GetTip(select_info.id), new string[] { MyTips.GetTip(17) }, null);
            }
        }
        else if (buttonTouch.touchState == TOUCHSTATE.anotherup)
        {
            // The touch was released somewhere other than the pressed button: scales are restored
            // with no action, except that a role drag still completes.
            int id = buttonTouch.touchIndex;
            if (id == (int)EM_UITouch.back)
                list_sprite_ui[(int)EM_Sprite.back].SetSize(1f, 1f);
            else if (id == (int)EM_UITouch.iap)
                list_sprite_ui[(int)EM_Sprite.iap].SetSize(1f, 1f);
            else if (id == (int)EM_UITouch.item)
                list_sprite_ui[(int)EM_Sprite.item].SetSize(1f, 1f);
            else if (id == (int)EM_UITouch.weapon)
                list_sprite_ui[(int)EM_Sprite.weapon].SetSize(1f, 1f);
            else if (id == (int)EM_UITouch.upgrade)
                list_sprite_ui[(int)EM_Sprite.upgrade].SetSize(1f, 1f);
            else if (id == (int)EM_UITouch.unlock)
                list_sprite_ui[(int)EM_Sprite.unlock].SetSize(1f, 1f);
            else if (id == (int)EM_UITouch.achievement)
                list_sprite_ui[(int)EM_Sprite.achievement].SetSize(1f, 1f);
            else if (id == (int)EM_UITouch.mail)
                list_sprite_ui[(int)EM_Sprite.mail].SetSize(1f, 1f);
            else if (id == (int)EM_UITouch.facebook)
            {
                if (Global.LocalPath == "zh_CN/")
                    list_sprite_ui[(int)EM_Sprite.weibo].SetSize(1f, 1f);
                else
                    list_sprite_ui[(int)EM_Sprite.facebook].SetSize(1f, 1f);
            }
            else if (id == (int)EM_UITouch.twitter)
                list_sprite_ui[(int)EM_Sprite.twitter].SetSize(1f, 1f);
            else if (id == (int)EM_UITouch.leaderboard)
                list_sprite_ui[(int)EM_Sprite.gift].SetSize(1f, 1f);
            else if (id == (int)EM_UITouch.select)
            {
                // A drag released off the select area still snaps the row and selects a role, so
                // the row never stays mid-drag.
                groupmove.DragUp(iPhoneConver.ScreenPosToGm2Pos(buttonTouch.GetMove()).x);

                SelectRole(groupmove.now_idx);

                list_sprite_role[0].Set_MoveEndCall(onIconMoveEnd);
            }
            else if (id == (int)EM_UITouch.stage)
                list_sprite_ui[(int)EM_Sprite.stage].SetSize(1f, 1f);
            else if (id == (int)EM_UITouch.story)
                list_sprite_ui[(int)EM_Sprite.story].SetSize(1f, 1f);
            else if (id == (int)EM_UITouch.story2)
                list_sprite_ui[(int)EM_Sprite.story2].SetSize(1f, 1f);
            else if (id == (int)EM_UITouch.offerwall)
                spriteOfferWall.SetSize(1f, 1f);
            else if (id == (int)EM_UITouch.roleHelp)
                list_sprite_ui[(int)EM_Sprite.roleHelp].SetSize(1f, 1f);
        }
        else if (buttonTouch.touchState == TOUCHSTATE.move)
        {
            // Only the select area reacts to movement; it feeds the horizontal offset to the row
            // while dragging.
            int id = buttonTouch.touchIndex;
            if (id == (int)EM_UITouch.select)
            {
                groupmove.DragMove(iPhoneConver.ScreenPosToGm2Pos(buttonTouch.GetMove()).x);
            }
        }

        // The platform back button also loads the main menu scene.
        if (buttonTouch.Check_ButtonBack())
        {
            state = (EM_LobbyState)(keyState);
            Application.LoadLevel("Scene_MainMenu");
        }

        // Pressing either side arms joystickDown; the later release of both sides then returns the
        // map state, so a joystick acts like the stage button.
        if (HanderJoystickDemo.GetPressOrNotR() == bSelect || HanderJoystickDemo.GetPressOrNotL() == bSelect)
            joystickDown = true;
        if (joystickDown && !HanderJoystickDemo.GetPressOrNotR() && !HanderJoystickDemo.GetPressOrNotL())
        {
            joystickDown = false;
            state = EM_LobbyState.map;
        }

        // Cast back to int because the base class returns lobby states as ints.
        return (int)state;  
    }

    /// <summary>
    /// Move-end callback set in CheckButton; it shows the highlight again once the row stops
    /// moving.
    /// </summary>
    public virtual void onIconMoveEnd()
    {
        sprite_select.SetVisible(true);
    }


    /// <summary>
    /// The IAP sprite and button appear only when MyGameSetting.bIap is set; otherwise they stay
    /// off from CheckOut or from being created hidden.
    /// </summary>
    void CheckIn_Iap()
    {
        if (MyGameSetting.bIap)
        {
            list_sprite_ui[(int)EM_Sprite.iap].SetVisible(true);
            buttonTouch.Switch((int)EM_UITouch.iap, true);	
        }
    }

    /// <summary>
    /// Turns on the buttons whose availability does not depend on the selected role; unlock,
    /// roleHelp, stage and achievement are switched elsewhere.
    /// </summary>
    void CheckIn_Button()
    {
        buttonTouch.Switch((int)EM_UITouch.back, true);
        buttonTouch.Switch((int)EM_UITouch.item, true);
        buttonTouch.Switch((int)EM_UITouch.weapon, true);
        buttonTouch.Switch((int)EM_UITouch.upgrade, true);

        buttonTouch.Switch((int)EM_UITouch.select, true);
        buttonTouch.Switch((int)EM_UITouch.mail, true);
        buttonTouch.Switch((int)EM_UITouch.twitter, true);
        buttonTouch.Switch((int)EM_UITouch.facebook, true);
        // A nonzero OfferWall_Type enables story2 and the offer-wall button together; otherwise
        // only story is enabled. ShowUI uses the same test for the sprites.
        if (MyGameSetting.OfferWall_Type != 0)
        {
            buttonTouch.Switch((int)EM_UITouch.story2, true);
            buttonTouch.Switch((int)EM_UITouch.offerwall, true);
        }
        else
        {
            buttonTouch.Switch((int)EM_UITouch.story, true);
        }
    }

    /// <summary>
    /// Makes the fixed UI sprites visible on first check-in; role-dependent sprites are left to
    /// Check_UnLock and SelectRole.
    /// </summary>
    void ShowUI()
    {
        // Walks indices 0 to 9 and skips 5, 6 and 7, so title, back, item, weapon, stage, gold and
        // kill are shown; offer wall, IAP and unlock are handled elsewhere.
        for (int i = 0; i <= (int)(EM_Sprite.kill); i++)
        {
            if (i == (int)EM_Sprite.offerwall || i == (int)EM_Sprite.iap ||
			    i == (int)EM_Sprite.unlock)
                continue;

            list_sprite_ui[i].SetVisible(true);
        }
        sprite_select.SetVisible(true);
        // upgrade is past the loop's range, so it is shown separately.
        list_sprite_ui[(int)EM_Sprite.upgrade].SetVisible(true);
        
        if (Global.LocalPath == "zh_CN/")
            list_sprite_ui[(int)EM_Sprite.weibo].SetVisible(true);
        else
            list_sprite_ui[(int)EM_Sprite.facebook].SetVisible(true);
        list_sprite_ui[(int)EM_Sprite.twitter].SetVisible(true);
        list_sprite_ui[(int)EM_Sprite.mail].SetVisible(true);

        // Must match the OfferWall_Type test in CheckIn_Button so that visible sprites and active
        // buttons agree.
        if (MyGameSetting.OfferWall_Type != 0)
        {
            list_sprite_ui[(int)EM_Sprite.story2].SetVisible(true);
            spriteOfferWall.SetVisible(true);

            Set_OfferWallScale();
        }
        else
        {
            list_sprite_ui[(int)EM_Sprite.story].SetVisible(true);
        }
    }

    /// <summary>
    /// Replaces the offer-wall sprite's scale animations with a list of steps.
    /// </summary>
    void Set_OfferWallScale()
    {
        // Clears existing steps first so repeated calls do not keep appending to the list.
        spriteOfferWall.Reset_ScaleAnimation(true);

        GUIScaleSimple s = new GUIScaleSimple();
        s.Init(2f, Vector2.one, Vector2.one);
        s.Set_Key(0);
        s.Set_Enabled(true);
        spriteOfferWall.Add_ScaleAnimation(s);
        // After the first, enabled step (2 seconds at unit scale) come five disabled pairs: 0.1
        // seconds growing to 1.2x, then 0.2 seconds back to 1x, with keys 0 and 1.
        for (int i = 0; i < 5; i++)
        {
            s = new GUIScaleSimple();
            s.Init(0.1f, Vector2.one, Vector2.one * 1.2f);
            s.Set_Key(0);
            s.Set_Enabled(false);
            spriteOfferWall.Add_ScaleAnimation(s);

            s = new GUIScaleSimple();
            s.Init(0.2f, Vector2.one * 1.2f, Vector2.one);
            s.Set_Key(1);
            s.Set_Enabled(false);
            spriteOfferWall.Add_ScaleAnimation(s);
        }
    }

	/// <summary>
	/// Refreshes everything shown for role idx. An idx with no role data leaves the previous
	/// display and select_info is set to null.
	/// </summary>
	public virtual void SelectRole (int idx)
	{
		select_info = PLAYERROLEINFO.GetData_index(idx);
		if (select_info != null) 
		{
			// Check_UnLock also switches the unlock, help and stage buttons and may save this role
			// as the selected one.
			int unlocknum = Check_UnLock (select_info);

			CAPTIONDETAIL data = CAPTIONDETAIL.GetData (select_info.id, ManagerLobby.list_rolecaption);
			ManagerText.self.SetText ((int)EM_TEXT.name, data.name);
			// A negative count from HasRole shows "Max" in the type line and hides the price;
			// otherwise the type line shows the count and the price shows unlock_value.
			if (unlocknum < 0) {
				ManagerText.self.SetText ((int)EM_TEXT.type, ColdText.Combine (data.loadown, new string[] { "Max" }));
				ManagerText.self.SetEnable ((int)EM_TEXT.price, false);
			} else {
				ManagerText.self.SetText ((int)EM_TEXT.type, ColdText.Combine (data.loadown, new int[] { unlocknum }));

				ManagerText.self.SetText((int)EM_TEXT.price,
				                         ColdText.Combine(data.price, new int[] { select_info.unlock_value }));
			}

			// The caption is wrapped to the width and height from dd_role, and only its first page
			// is displayed.
			Vector2 pos = dd_role.Get_OtherPos((int)EM_OTHERPOS.caption_wh);
			text_wrap.SetWrap(pos.x, pos.y, data.caption);
			ManagerText.self.SetText((int)EM_TEXT.caption, text_wrap.GetPageText(0));

			// Roles with no PLAYERUP record show 0 points, e.g. "0 / 10" for a max_point of 10.
			PLAYERUP tmpdata = PLAYERUP.GetData (select_info.id);
			int sum = 0;
			if (tmpdata != null) sum = tmpdata.point;

			list_sprite_ui[(int)EM_Sprite.star].SetVisible(true);

			// Restores the star and point text that a drag hid in CheckButton.
			ManagerText.self.SetText((int)EM_TEXT.point,
			                         string.Empty + sum + " / " + select_info.max_point);
		}
	}
	
    /// <summary>
    /// Sets buttons and sprites for a role from HasRole's count and returns that count. Below zero:
    /// usable without limits. Zero: locked. Above zero: usable. Usable roles are written to
    /// select_role.
    /// </summary>
    public virtual int Check_UnLock(PLAYERROLEINFO check_info)
    {
        int unlocknum = SAVEDATA.data.HasRole(check_info.id);
        // Unlock and help are hidden and stage is enabled, since nothing remains to unlock.
        if (unlocknum < 0)
        {
            SAVEDATA.data.select_role = check_info.id;
            buttonTouch.Switch((int)EM_UITouch.unlock, false);
            buttonTouch.Switch((int)EM_UITouch.roleHelp, false);
            buttonTouch.Switch((int)EM_UITouch.stage, true);
            list_sprite_ui[(int)EM_Sprite.stage].SetColor(Color.white);

            list_sprite_ui[(int)EM_Sprite.@lock].SetVisible(false);
            list_sprite_ui[(int)EM_Sprite.unlock].SetVisible(false);
            list_sprite_ui[(int)EM_Sprite.roleHelp].SetVisible(false);
        }
        else
        {
            // Roles unlocked through the ad wall show the help button with an explanation instead
            // of an unlock button.
            if (check_info.unlock_term == (int)EM_UNLOCK_TERM.adwall)
            {
                buttonTouch.Switch((int)EM_UITouch.unlock, false);
                buttonTouch.Switch((int)EM_UITouch.roleHelp, true);
                list_sprite_ui[(int)EM_Sprite.unlock].SetVisible(false);
                list_sprite_ui[(int)EM_Sprite.roleHelp].SetVisible(true);
            }
            else
            {
                buttonTouch.Switch((int)EM_UITouch.roleHelp, false);
                list_sprite_ui[(int)EM_Sprite.roleHelp].SetVisible(false);
                list_sprite_ui[(int)EM_Sprite.unlock].SetVisible(true);
                // The unlock sprite stays visible but turns gray with its button off when the
                // player can't meet the cost yet.
                if (Check_UnLockButton(check_info) == false)
                {
                    buttonTouch.Switch((int)EM_UITouch.unlock, false);
                    list_sprite_ui[(int)EM_Sprite.unlock].SetColor(Color.gray);
                }
                else
                {
                    buttonTouch.Switch((int)EM_UITouch.unlock, true);
                    list_sprite_ui[(int)EM_Sprite.unlock].SetColor(Color.white);
                }
            }

            // A count of exactly 0 blocks the stage button and shows the lock icon; select_role is
            // left unchanged, so a locked role is never saved as the selection.
            if (unlocknum == 0)
            {
                buttonTouch.Switch((int)EM_UITouch.stage, false);
                list_sprite_ui[(int)EM_Sprite.stage].SetColor(Color.gray);

                list_sprite_ui[(int)EM_Sprite.@lock].SetVisible(true);
            }
            else
            {
                buttonTouch.Switch((int)EM_UITouch.stage, true);
                list_sprite_ui[(int)EM_Sprite.stage].SetColor(Color.white);

                list_sprite_ui[(int)EM_Sprite.@lock].SetVisible(false);
                SAVEDATA.data.select_role = check_info.id;
            }
        }

        return unlocknum;
    }

    /// <summary>
    /// True when the unlock condition is met right now: enough kills or gold for unlock_value, or
    /// always for the IAP term. Any other term returns false.
    /// </summary>
    public virtual bool Check_UnLockButton(PLAYERROLEINFO check_info)
    {
        bool bUnLock;
        bUnLock = false;
        switch (check_info.unlock_term)
        {
            case (int)EM_UNLOCK_TERM.kill:
                if (SAVEDATA.getKill() >= check_info.unlock_value)
                    bUnLock = true;
                break;
            case (int)EM_UNLOCK_TERM.gold:
                if (SAVEDATA.data.AllGold() >= check_info.unlock_value)
                    bUnLock = true;
                break;
            // The IAP term is always reported as unlockable, so its button is enabled regardless
            // of kills or gold.
            case (int)EM_UNLOCK_TERM.iap:
                bUnLock = true;
                break;

            default:
                break;
        }

        return bUnLock;
    }

    /// <summary>
    /// Pays the selected role's unlock cost and, on success, grants the role and saves. It acts
    /// only on kill and gold terms.
    /// </summary>
    public virtual void UnLock()
    {
        bool bUnLock = false;

        switch (select_info.unlock_term)
        {
            case (int)EM_UNLOCK_TERM.kill:
                if (SAVEDATA.getKill() >= select_info.unlock_value)
                {
                    // The cost is passed as a negative amount to deduct it. For example, with 800
                    // kills and an unlock_value of 500, 500 kills are removed, then saved and the
                    // counter refreshed.
                    SAVEDATA.showMeIapKill(-select_info.unlock_value);
                    GameSaveLoad.SaveKill();
                    ManagerText.self.SetText((int)EM_TEXT.kill, string.Empty + SAVEDATA.getKill());

                    bUnLock = true;
                }
                break;
            case (int)EM_UNLOCK_TERM.gold:
                // Not enough gold opens a popup that can lead to the IAP screen; the kill term has
                // no such popup because its button is already disabled when kills are short.
                if (SAVEDATA.data.AllGold() >= select_info.unlock_value)
                {
                    SAVEDATA.data.Show_me_gold(-select_info.unlock_value);
                    GameSaveLoad.SaveGold();
                    ManagerText.self.SetText((int)EM_TEXT.gold, string.Empty + SAVEDATA.data.AllGold());

                    bUnLock = true;
                }
                else 
                {
                    MyPopPanel.CreatePanel(string.Empty, MyTips.GetTip(2), new string[] { MyTips.GetTip(17), MyTips.GetTip(19) }, ManagerLobby.onGoToIap);
                    bUnLock = false;
                }
                break;

            default:
                break;
        }
        

        // Steps run in order: hide the price, grant the role, redraw through SelectRole (which now
        // saves it as selected), then persist and report.
        if (bUnLock == true)
        {
            ManagerText.self.SetEnable((int)EM_TEXT.price, false);

            // unlock_count is passed with the id; the value HasRole later returns for this role
            // drives the display in SelectRole.
            SAVEDATA.data.UnLockRole(select_info.id, select_info.unlock_count);
            // Re-running SelectRole updates the type text, buttons and lock icon from the new
            // ownership.
            SelectRole(groupmove.now_idx);

            GameSaveLoad.SaveOwnRole();
            GameSaveLoad.SaveUp();

            ManagerGoogleAnalytics.Send_Analytics_Unlock(EM_ANALYTICSACTION.character, select_info.id);
            
            MyGameCenter.reportAchievement(select_info.id);
            
            SoundManager.CreateOnceAudio(SoundPlay.Self.Get_Sound("unlock"),
                SoundManager.vol_sound, "roleunlock#" + select_info.id);
        }
    }
    
    /// <summary>
    /// Opens the blog link for the current LocalPath; zh_TW, En, zh_CN and Ja each have a branch,
    /// with En and Ja sharing one.
    /// </summary>
    public virtual void GoStory()
    {
        string url = null;
        if (Global.LocalPath == "zh_TW/")
            url = "http://tw.blog.studio.example/";
        else if (Global.LocalPath == "En/")
            url = "http://blog.studio.example/";
        else if (Global.LocalPath == "zh_CN/")
            url = "http://sc.blog.studio.example/";
        else if (Global.LocalPath == "Ja/")
            url = "http://blog.studio.example/";
        Application.OpenURL(url);
    }

    /// <summary>
    /// Grays out the achievement sprite when logged out. The button is switched only while this
    /// component is enabled, so a call during CheckOut does not turn it back on.
    /// </summary>
    public virtual void OnGameCenterLogCall(bool bLog)
    {
        if (bLog)
        {
            list_sprite_ui[(int)EM_Sprite.achievement].SetColor(Color.white);

            if (enabled)
                buttonTouch.Switch((int)EM_UITouch.achievement, true);
        }
        else
        {
            list_sprite_ui[(int)EM_Sprite.achievement].SetColor(Color.gray);

            if (enabled)
                buttonTouch.Switch((int)EM_UITouch.achievement, false);
        }
    }

	/// <summary>
	/// Popup choice handler: index 0 opens the store gift page for the current device type, and
	/// index 1 or any other choice just closes the popup.
	/// </summary>
	public virtual void onGift(int index)
	{
		string url = null;
		switch (index) 
		{
		case 0:
			// iPad devices get their own store link; all other device types use the other one.
			if (MyDevice.Type == DEVICETYPE.iPad)
				url = "https://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/giftSongsWizard?gift=1&salableAdamId=IPAD_APP_ID&productType=C&pricingParameter=STDQ";
			else
				url = "https://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/giftSongsWizard?gift=1&salableAdamId=IPHONE_APP_ID&productType=C&pricingParameter=STDQ";
			Application.OpenURL (url);
			break;
		case 1:
			break;
		default:
			break;
		}
		
	}

	/// <summary>
	/// Re-checks the ad balance when the app resumes, so points earned outside the app become gold.
	/// </summary>
	public override void OnApplicationPause(bool pause)
	{
		if (pause == false)
		{
			ManagerAd.GetBalance (OnGetBalanceSuccess);
		}
	}

    /// <summary>
    /// A negative balance is ignored. Otherwise the amount is stored in consume and the same number
    /// of points is spent; gold is granted only after the spend succeeds.
    /// </summary>
    public static void OnGetBalanceSuccess(int amount)
    {
        if (amount < 0)
            return;

        consume = amount;
        ManagerAd.Consume(consume, OnConsumeSuccess);
    }

    /// <summary>
    /// Converts the spent points into gold, saves it, refreshes the gold text and shows a popup
    /// with the amount.
    /// </summary>
    public static void OnConsumeSuccess()
    {
        int get_gold = 0;
        // Each point is worth 250 gold: a balance of 4 gives 1000 gold.
        get_gold = consume * 250;
        SAVEDATA.data.Show_me_gold(get_gold);
        GameSaveLoad.SaveGold();

        ManagerText.self.SetText((int)EM_TEXT.gold, string.Empty + SAVEDATA.data.AllGold());

        MyPopPanel.CreatePanel(string.Empty,
            MyTips.GetTip(24) + " " + get_gold + " !", new string[] { "OK" }, null);
    }

    /// <summary>
    /// Offer-wall close callback; it starts the same balance-then-consume chain as a resume.
    /// </summary>
    public static void OnOfferWallDestroy()
    {
        ManagerAd.GetBalance(OnGetBalanceSuccess);
    }

}
