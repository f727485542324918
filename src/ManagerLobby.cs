#pragma warning disable 109
#pragma warning disable 168
#pragma warning disable 219
#pragma warning disable 414
using UnityEngine;
using UnityScript.Lang;
[System.Serializable]
public class ManagerLobby : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Cast to int to index SelectUI, so every state a panel returns must fall in 0..6. Start
	/// checks in slot 0 by hand, so the first panel shown is slot 0.
	/// </summary>
	private EM_LobbyState State = EM_LobbyState.role;
	
	/// <summary>
	/// One panel per lobby state, indexed by the state's number. Start fills all seven slots and
	/// Update dispatches only to the slot for State.
	/// </summary>
	private BaseUIClass[] SelectUI = new BaseUIClass[7];
	
	/// <summary>
	/// Holds the last sprite of the "bg" list that Start creates.
	/// </summary>
	private GM2GUITouchAI bg_sprite;
	
	/// <summary>
	/// The caption lists are static, so they outlive this component and later scene loads.
	/// ReadCaption fills each one only while it is empty.
	/// </summary>
	[System.NonSerialized]
	public static System.Collections.Generic.List<CAPTIONDETAIL> list_rolecaption = new System.Collections.Generic.List<CAPTIONDETAIL>();
	
	[System.NonSerialized]
	public static System.Collections.Generic.List<CAPTIONDETAIL> list_storecaption = new System.Collections.Generic.List<CAPTIONDETAIL>();
	
	[System.NonSerialized]
	public static System.Collections.Generic.List<CAPTIONDETAIL> list_weaponcaption = new System.Collections.Generic.List<CAPTIONDETAIL>();
	
	[System.NonSerialized]
	public static System.Collections.Generic.List<CAPTIONDETAIL> list_mapcaption = new System.Collections.Generic.List<CAPTIONDETAIL>();
	
	[System.NonSerialized]
	public static System.Collections.Generic.List<CAPTIONDETAIL> list_upgradecaption = new System.Collections.Generic.List<CAPTIONDETAIL>();
	
	/// <summary>
	/// Set by onGoToIap. Update consumes it on the next frame and requests state 4, which is the
	/// LobbyIap slot.
	/// </summary>
	[System.NonSerialized]
	public static bool bIap = false;
	
	/// <summary>
	/// Loads id/text pairs through CAPTIONINFO.Read into a temporary list, then wraps each pair in
	/// a CAPTIONDETAIL in file order. A list that already has entries is left untouched, so running
	/// Awake again adds no duplicates.
	/// </summary>
	public  virtual  void  ReadCaption( string file_path ,  System.Collections.Generic.List<CAPTIONDETAIL>   list_caption  )
	{
		if (list_caption.Count == 0)
		{
			System.Collections.Generic.List<CAPTIONINFO> list_info = new System.Collections.Generic.List<CAPTIONINFO>();
			CAPTIONINFO.Read(file_path, list_info);
			int i = 0;
			for (; i < list_info.Count; i++)
			{
				CAPTIONDETAIL tmp = new CAPTIONDETAIL();
				tmp.Init(list_info[i].id, list_info[i].text);
				list_caption.Add(tmp);
			}
		}
	}
	
	/// <summary>
	/// Each path is "GameText/" + Global.LocalPath + the caption name with no separator added, so
	/// LocalPath must carry any separator it needs. Awake runs before Start, so the captions are
	/// loaded before any panel is created.
	/// </summary>
	public  virtual  void  Awake ()
	{
		ReadCaption(("GameText/" + Global.LocalPath) + "RoleCaption", list_rolecaption);
		ReadCaption(("GameText/" + Global.LocalPath) + "StoreCaption", list_storecaption);
		ReadCaption(("GameText/" + Global.LocalPath) + "WeaponCaption", list_weaponcaption);
		ReadCaption(("GameText/" + Global.LocalPath) + "MapCaption", list_mapcaption);
		ReadCaption(("GameText/" + Global.LocalPath) + "RoleUpCaption", list_upgradecaption);
	}
	
	public  virtual  void  Start ()
	{
		UnityEngine.Material mat = ImageLoad.self.Create_Material();
		mat.mainTexture = ImageLoad.self.Get_Texture(MyDevice.DevicePath + "UITexture/common/", ((string)("bg01")));
		// The rect is centred at half the texture size and spans the whole texture. For example, a
		// 1024x768 texture gives a centre of (512,384) and a size of 1024x768.
		UnityEngine.Rect rect = new UnityEngine.Rect(mat.mainTexture.width / 2, mat.mainTexture.height / 2, mat.mainTexture.width, mat.mainTexture.height);
		GUIMgrInfo info = ImageLoad.self.Create_SpriteList("bg", GUIManager.Layers.background, rect, true, mat);
		// Create_SpriteList's newest sprite is the last entry of its list, so the background is
		// taken from the end.
		bg_sprite = info.list_sprite[info.list_sprite.Count - 1];
		int i = default(int);
		{
			int counter = 0;
			// The end is exclusive, so this makes 50 text objects with indices 0..49. The counter
			// supplies each one's index.
			RangeEnumerator range = new RangeEnumerator(0, 50);
			while (range.MoveNext())
			{
				i = counter++;
				ManagerText.self.CreateTextObj(ImageLoad.self.GUIObj, 12, i);
			}
		}
		// Slot numbers, not creation order, decide dispatch. Every lobby panel is initialised with
		// nulls, and only slot 0 is checked in now. The others wait until Update switches to them.
		SelectUI[0] = new LobbyRole();
		SelectUI[0].Init(null, null, null);
		SelectUI[0].CheckIn();
		SelectUI[2] = new LobbyItem();
		SelectUI[2].Init(null, null, null);
		SelectUI[1] = new LobbyWeapon();
		SelectUI[1].Init(null, null, null);
		SelectUI[3] = new LobbyMap();
		SelectUI[3].Init(null, null, null);
		SelectUI[4] = new LobbyIap();
		SelectUI[4].Init(null, null, null);
		SelectUI[5] = new LobbyScore();
		SelectUI[5].Init(null, null, null);
		SelectUI[6] = new LobbyUp();
		SelectUI[6].Init(null, null, null);
		SoundPlay.Self.PlayMusic();
	}
	
	/// <summary>
	/// Each frame the current panel reports the state it wants. When Check_State returns false for
	/// that state, the old panel is checked out, State is replaced, and the new panel is checked
	/// in. CheckOut must run before State is overwritten, or the wrong panel would be torn down.
	/// </summary>
	public  virtual  void  Update ()
	{
		bool KeyState = true;
		int state = default(int);
		// KeyState is always true, so this just tests the flag. Clearing it first makes the jump
		// to state 4 happen only once.
		if (bIap == KeyState)
		{
			bIap = false;
			state = 4;
		}
		else
		{
			state = SelectUI[(int)State].CheckButton();
		}
		// A forced state 4 still goes through Check_State, so the switch happens only if the
		// current panel returns false for it.
		if (!SelectUI[(int)State].Check_State(state))
		{
			SelectUI[(int)State].CheckOut();
			State = ((EM_LobbyState)(state));
			SelectUI[(int)State].CheckIn();
		}
	}
	
	/// <summary>
	/// Runs only on resume, so the panel always receives pause == false. The 800x480 Android type
	/// has its fullscreen resolution set again before the panel is told.
	/// </summary>
	public  virtual  void  OnApplicationPause ( bool pause )
	{
		if (!pause)
		{
			switch (MyDevice.Type)
			{
				case (DEVICETYPE.Android480x800):
				{
					UnityEngine.Screen.SetResolution(800, 480, true);
					break;
				}
			}
			SelectUI[(int)State].OnApplicationPause(pause);
		}
	}
	
	/// <summary>
	/// Only index 0 acts. Device types outside the four listed cases leave url null, and the length
	/// check also skips an empty string, so nothing is opened for them.
	/// </summary>
	public static  void  onLite ( int index )
	{
		if (index == 0)
		{
			System.String url = null;
			switch (MyDevice.Type)
			{
				case DEVICETYPE.iPhone:
				case DEVICETYPE.iPhone4:
				case DEVICETYPE.iPhone5:
				{
					url = "https://itunes.apple.com/app/idYOUR_IPHONE_APP_ID?mt=8";
					break;
				}
				case DEVICETYPE.iPad:
				{
					url = "https://itunes.apple.com/app/idYOUR_IPAD_APP_ID?mt=8";
					break;
				}
			}
			if (url != null && url.Length > 1)
			{
				UnityEngine.Application.OpenURL(url);
			}
		}
	}
	
	/// <summary>
	/// Index 0 raises bIap so the lobby's next Update moves to the purchase panel. Index 1 and any
	/// other value change nothing.
	/// </summary>
	public static  void  onGoToIap ( int index )
	{
		switch (index)
		{
			case 0:
			{
				bIap = true;
				break;
			}
			case 1:
			{
				break;
			}
		}
	}
	
	public  virtual  void  Main ()
	{
	}
}
[System.Serializable]
public class DDMenuCredit : BaseDeviceDifference
{
	/// <summary>
	/// Sets up one text slot anchored at the lower right, with a position and font size chosen per
	/// device. The three smaller types share one converted 960x640 position; within that group the
	/// iPhone4 type gets size 20 and the others 16. The remaining listed types use their own full
	/// width and height directly with size 20.
	/// </summary>
	public virtual  void  Init ()
	{
		Init_Text(1);
		anchor_text[0] = UnityEngine.TextAnchor.LowerRight;
		switch (MyDevice.Type)
		{
			case DEVICETYPE.iPhone:
			case DEVICETYPE.iPhone4:
			case DEVICETYPE.Android320x480:
			{
				pos_text[0] = iPhoneConver.CGM2TextPos(new UnityEngine.Vector2(960, 640));
				if ((MyDevice.Type == DEVICETYPE.iPhone4))
				{
					fontinfo_text[0].size = 20;
				}
				else
				{
					fontinfo_text[0].size = 16;
				}
				break;
			}
			case DEVICETYPE.iPhone5:
			{
				pos_text[0] = new UnityEngine.Vector2(1136, 640);
				fontinfo_text[0].size = 20;
				break;
			}
			case DEVICETYPE.iPad:
			{
				pos_text[0] = new UnityEngine.Vector2(1024, 768);
				fontinfo_text[0].size = 20;
				break;
			}
			case DEVICETYPE.Android480x800:
			{
				pos_text[0] = new UnityEngine.Vector2(800, 480);
				fontinfo_text[0].size = 20;
				break;
			}
		}
	}
}
[System.Serializable]
public class ImageLoadMenu : UnityEngine.MonoBehaviour
{
	public  virtual  void  Main ()
	{
	}
}
[System.Serializable]
public class ManagerMenu : UnityEngine.MonoBehaviour
{
	public System.Collections.Generic.List<GM2GUITouchAI>[] SpriteAI;
	
	/// <summary>
	/// The panel in slot 0 (MenuBegin) is the one Start checks in first.
	/// </summary>
	private EM_MenuState State = EM_MenuState.begin;
	
	/// <summary>
	/// Slot 0 is MenuBegin, slot 1 MenuOption and slot 2 MenuCredit. Each panel's keyState equals
	/// its own slot number.
	/// </summary>
	private BaseUIClass[] SelectUI = new BaseUIClass[3];
	
	private ManagerText mgr_text = new ManagerText();
	
	private bool isAndroidCheck;
	
	/// <summary>
	/// One UnityScript Array per atlas, filled by Start. The panels pass element 0 to
	/// Create_SpriteList.
	/// </summary>
	public Array[] info_tex;
	
	public Array[] info_plist;
	
	public string[] name_tex = new string[]{"menu00"};
	
	public string[] name_plist = new string[]{"menu00"};
	
	public MyTouchRect[] myTouchRect;
	
	public  virtual  void  Awake ()
	{
		// The seed mixes seconds since startup with the wall-clock second (0..59), truncated to
		// int. For example, 3.7 + 42 = 45.7 gives a seed of 45.
		UnityEngine.Random.seed = ((int)(Time.realtimeSinceStartup + System.DateTime.Now.Second));
		UnityEngine.Application.targetFrameRate = 60;
	}
	
	public  virtual  void  Start ()
	{
		// Creates text object index 0, the only one MenuCredit uses, since its EM_TEXT.max is 1.
		ManagerText.self.CreateTextObj(ImageLoad.self.GUIObj, 12, 0);
		info_tex = new Array[1];
		info_plist = new Array[1];
		int i = default(int);
		{
			int counter = 0;
			// The exclusive range 0..1 runs once, creating the single Array in each one-element
			// array.
			RangeEnumerator range = new RangeEnumerator(0, 1);
			while (range.MoveNext())
			{
				i = counter++;
				info_tex[i] = new Array();
				info_plist[i] = new Array();
			}
		}
		ImageLoad.self.Read_tex("menu00", info_tex[0]);
		ImageLoad.self.Read_plist("menu00", info_plist[0]);
		// Ten touch rects are read and converted to device coordinates. All three panels receive
		// the same MyTouchRect array, so a slider rect moved in MenuOption stays moved when that
		// panel is entered again. Button indices used here run from 0 to 9.
		UnityEngine.Rect[] source = new UnityEngine.Rect[10];
		ReadFile.ReadtTouchInfoFile(MyDevice.DevicePath + "TexFile/menu", source);
		source = iPhoneConver.CGM2RectArray(source);
		MyTouchRect[] info = MyTouchRect.ConverRect(source);
		SelectUI[0] = new MenuBegin();
		SelectUI[0].Init(info, info_tex, info_plist);
		SelectUI[0].CheckIn();
		SelectUI[2] = new MenuCredit();
		SelectUI[2].Init(info, info_tex, info_plist);
		SelectUI[1] = new MenuOption();
		SelectUI[1].Init(info, info_tex, info_plist);
		// Applies the stored music volume before playback starts.
		SoundPlay.Self.Set_MusicVol(SoundManager.vol_music);
		SoundPlay.Self.PlayMusic();
	}
	
	public  virtual  void  Update ()
	{
		// Uses the same switch protocol as the lobby: the current panel returns its own slot
		// number to stay, or another slot number to leave.
		int state = SelectUI[(int)State].CheckButton();
		if (!SelectUI[(int)State].Check_State(state))
		{
			SelectUI[(int)State].CheckOut();
			State = ((EM_MenuState)(state));
			SelectUI[(int)State].CheckIn();
		}
	}
	
	public  virtual  void  OnApplicationPause ( bool pause )
	{
		if (!pause)
		{
			switch (MyDevice.Type)
			{
				case (DEVICETYPE.Android480x800):
				{
					UnityEngine.Screen.SetResolution(800, 480, true);
					break;
				}
			}
		}
	}
	
	public  virtual  void  Main ()
	{
	}
}
[System.Serializable]
public class MenuBegin : BaseUIClass
{
	/// <summary>
	/// The sprites of the shared "menu00" list. Positions in the list follow the atlas plist, so
	/// the fixed indices below depend on that order.
	/// </summary>
	public System.Collections.Generic.List<GM2GUITouchAI> list_sprite;
	
	public GM2GUITouchAI bg_sprite;
	
	/// <summary>
	/// keyState 0 matches this panel's slot, so CheckButton returns it when nothing is chosen.
	/// mat[0] holds the background material and mat[1] the menu atlas material.
	/// </summary>
	public  override  void  Init ( MyTouchRect[] touchRect ,  Array[] list_info_tex ,  Array[] list_info_plist )
	{
		buttonTouch.touchRect = touchRect;
		this.list_info_plist = list_info_plist;
		this.list_info_tex = list_info_tex;
		keyState = 0;
		mat = new UnityEngine.Material[2];
	}
	
	/// <summary>
	/// The "bg" and "menu00" sprite lists may already exist from another panel. In that case only
	/// the texture is reloaded, because every CheckOut clears mainTexture.
	/// </summary>
	public  override  void  CheckIn ()
	{
		GUIMgrInfo mgr;
		mgr = ((GUIMgrInfo)(ImageLoad.self.Get_Mgrinfo("bg")));
		if (mgr == null)
		{
			mat[0] = ImageLoad.self.Create_Material();
			mat[0].mainTexture = ImageLoad.self.Get_Texture(MyDevice.DevicePath + "UITexture/common/", ((string)("bg00")));
			UnityEngine.Rect info = new UnityEngine.Rect(mat[0].mainTexture.width / 2, mat[0].mainTexture.height / 2, mat[0].mainTexture.width, mat[0].mainTexture.height);
			mgr = ImageLoad.self.Create_SpriteList("bg", GUIManager.Layers.background, info, false, mat[0]);
			bg_sprite = mgr.list_sprite[mgr.list_sprite.Count - 1];
		}
		else
		{
			mat[0] = mgr.guimgr.material;
			mat[0].mainTexture = ImageLoad.self.Get_Texture(MyDevice.DevicePath + "UITexture/common/", ((string)("bg00")));
			// The credit and option panels tint the background gray, so reusing it here restores
			// white.
			bg_sprite.SetColor(UnityEngine.Color.white);
		}
		mgr = ((GUIMgrInfo)(ImageLoad.self.Get_Mgrinfo("menu00")));
		if (mgr == null)
		{
			mat[1] = ImageLoad.self.Create_Material();
			mat[1].mainTexture = ImageLoad.self.Get_Texture(MyDevice.DevicePath + "UITexture/" + Global.LocalPath, ((string)("menu00")));
			mgr = ImageLoad.self.Create_SpriteList("menu00", ((UnityScript.Lang.Array)(list_info_tex[0])), ((UnityScript.Lang.Array)(list_info_plist[0])), GUIManager.Layers.normal, mat[1]);
			list_sprite = mgr.list_sprite;
		}
		else
		{
			list_sprite = mgr.list_sprite;
			mat[1] = mgr.guimgr.material;
			mat[1].mainTexture = ImageLoad.self.Get_Texture(MyDevice.DevicePath + "UITexture/" + Global.LocalPath, ((string)("menu00")));
		}
		// Buttons 0, 1, 2 and 9 are enabled, and sprite 33 goes with button 9, which Show does not
		// cover.
		Show(true);
		buttonTouch.Switch(0, true);
		buttonTouch.Switch(1, true);
		buttonTouch.Switch(2, true);
		list_sprite[33].SetVisible(true);
		buttonTouch.Switch(9, true);
	}
	
	/// <summary>
	/// Hides everything, disables the buttons, and drops both material textures before
	/// ImageLoad.self.UnLoadRes(). The next panel's CheckIn loads them again.
	/// </summary>
	public  override  void  CheckOut ()
	{
		Show(false);
		bg_sprite.SetVisible(false);
		buttonTouch.Switch(0, false);
		buttonTouch.Switch(1, false);
		buttonTouch.Switch(2, false);
		buttonTouch.Switch(7, false);
		list_sprite[33].SetVisible(false);
		mat[0].mainTexture = null;
		mat[1].mainTexture = null;
		ImageLoad.self.UnLoadRes();
	}
	
	/// <summary>
	/// Starts from keyState, meaning stay. A down press scales the button's sprite to 1.2 and plays
	/// a click. sameup resets the size and acts: 0 goes to credits, 1 to options, 2 loads the lobby
	/// scene, and 9 quits. anotherup only resets the size.
	/// </summary>
	public  override  int  CheckButton ()
	{
		EM_MenuState keystate = ((EM_MenuState)(keyState));
		buttonTouch.Check();
		if (buttonTouch.touchState == TOUCHSTATE.down)
		{
			switch (buttonTouch.touchIndex)
			{
				case 0:
				{
					list_sprite[1].SetSize(1.2f, 1.2f);
					SoundPlay.Self.PlaySound("button");
					break;
				}
				case 1:
				{
					list_sprite[2].SetSize(1.2f, 1.2f);
					SoundPlay.Self.PlaySound("button");
					break;
				}
				case 2:
				{
					list_sprite[3].SetSize(1.2f, 1.2f);
					SoundPlay.Self.PlaySound("button");
					break;
				}
				case 7:
				{
					list_sprite[12].SetSize(1.2f, 1.2f);
					break;
				}
				case 9:
				{
					list_sprite[33].SetSize(1.2f, 1.2f);
					SoundPlay.Self.PlaySound("button");
					break;
				}
			}
		}
		else if (buttonTouch.touchState == TOUCHSTATE.sameup)
		{
			switch (buttonTouch.touchIndex)
			{
				case 0:
				{
					list_sprite[1].SetSize(1, 1);
					keystate = EM_MenuState.credits;
					break;
				}
				case 1:
				{
					list_sprite[2].SetSize(1, 1);
					keystate = EM_MenuState.option;
					break;
				}
				case 2:
				{
					list_sprite[3].SetSize(1, 1);
					// The scene change does not go through the state switch. keystate stays at
					// begin.
					UnityEngine.Application.LoadLevel("Scene_Lobby");
					break;
				}
				case 7:
				{
					list_sprite[12].SetSize(1, 1);
					break;
				}
				case 9:
				{
					list_sprite[33].SetSize(1, 1);
					onQuitGame(0);
					break;
				}
			}
		}
		else if (buttonTouch.touchState == TOUCHSTATE.anotherup)
		{
			switch (buttonTouch.touchIndex)
			{
				case 0:
				{
					list_sprite[1].SetSize(1, 1);
					break;
				}
				case 1:
				{
					list_sprite[2].SetSize(1, 1);
					break;
				}
				case 2:
				{
					list_sprite[3].SetSize(1, 1);
					break;
				}
				case 7:
				{
					list_sprite[12].SetSize(1, 1);
					break;
				}
				case 9:
				{
					list_sprite[33].SetSize(1, 1);
					break;
				}
			}
		}
		return ((int)(keystate));
	}
	
	/// <summary>
	/// Covers the button sprites 1, 2 and 3, sprite 13 and the background.
	/// </summary>
	public virtual  void  Show ( bool visible )
	{
		list_sprite[1].SetVisible(visible);
		list_sprite[2].SetVisible(visible);
		list_sprite[3].SetVisible(visible);
		list_sprite[13].SetVisible(visible);
		bg_sprite.SetVisible(visible);
	}
	
	/// <summary>
	/// Only button 0 quits the application.
	/// </summary>
	public virtual  void  onQuitGame ( int button )
	{
		if (button == 0)
		{
			UnityEngine.Application.Quit();
		}
	}
}
[System.Serializable]
public class MenuCredit : BaseUIClass
{
	public System.Collections.Generic.List<GM2GUITouchAI> list_sprite_menu00;
	
	public GM2GUITouchAI bg_sprite;
	
	private DDMenuCredit dd_credit = new DDMenuCredit();
	
	/// <summary>
	/// max is the number of text slots this panel uses. With a value of 1, only index 0 (version)
	/// is set up.
	/// </summary>
	[System.Serializable]
	public enum EM_TEXT
	{
		version = 0,
		max = 1,
	}
	
	/// <summary>
	/// keyState 2 matches this panel's slot in ManagerMenu. dd_credit computes the per-device text
	/// layout once here.
	/// </summary>
	public  override  void  Init ( MyTouchRect[] touchRect ,  Array[] list_info_tex ,  Array[] list_info_plist )
	{
		buttonTouch.touchRect = touchRect;
		this.list_info_plist = list_info_plist;
		this.list_info_tex = list_info_tex;
		keyState = 2;
		mat = new UnityEngine.Material[2];
		dd_credit.Init();
	}
	
	/// <summary>
	/// Applies the per-device layout to text objects 0..max-1 before writing the version string.
	/// bg_sprite is picked up from an existing "bg" list when this panel did not create it. The
	/// gray tint dims the background behind the credits.
	/// </summary>
	public  override  void  CheckIn ()
	{
		int i = 0;
		for (; i < ((int)(EM_TEXT.max)); i++)
		{
			GUITextObj txtobj = ManagerText.self.GetTextObj(i);
			dd_credit.Set_TextInfo(i, txtobj);
		}
		ManagerText.self.SetText(((int)(EM_TEXT.version)), "Ver. " + MyGameSetting.ver);
		GUIMgrInfo mgr;
		mgr = ((GUIMgrInfo)(ImageLoad.self.Get_Mgrinfo("bg")));
		if (mgr == null)
		{
			mat[0] = ImageLoad.self.Create_Material();
			mat[0].mainTexture = ImageLoad.self.Get_Texture(MyDevice.DevicePath + "UITexture/common/", ((string)("bg00")));
			UnityEngine.Rect info = new UnityEngine.Rect(mat[0].mainTexture.width / 2, mat[0].mainTexture.height / 2, mat[0].mainTexture.width, mat[0].mainTexture.height);
			mgr = ImageLoad.self.Create_SpriteList("bg", GUIManager.Layers.background, info, false, mat[0]);
			bg_sprite = mgr.list_sprite[mgr.list_sprite.Count - 1];
		}
		else
		{
			mat[0] = mgr.guimgr.material;
			mat[0].mainTexture = ImageLoad.self.Get_Texture(MyDevice.DevicePath + "UITexture/common/", ((string)("bg00")));
			if (bg_sprite == null)
			{
				bg_sprite = mgr.list_sprite[mgr.list_sprite.Count - 1];
			}
		}
		mgr = ((GUIMgrInfo)(ImageLoad.self.Get_Mgrinfo("menu00")));
		if (mgr == null)
		{
			mat[1] = ImageLoad.self.Create_Material();
			mat[1].mainTexture = ImageLoad.self.Get_Texture(MyDevice.DevicePath + "UITexture/" + Global.LocalPath, ((string)("menu00")));
			mgr = ImageLoad.self.Create_SpriteList("menu00", ((UnityScript.Lang.Array)(list_info_tex[0])), ((UnityScript.Lang.Array)(list_info_plist[0])), GUIManager.Layers.normal, mat[1]);
			list_sprite_menu00 = mgr.list_sprite;
		}
		else
		{
			list_sprite_menu00 = mgr.list_sprite;
			mat[1] = mgr.guimgr.material;
			mat[1].mainTexture = ImageLoad.self.Get_Texture(MyDevice.DevicePath + "UITexture/" + Global.LocalPath, ((string)("menu00")));
		}
		Show(true);
		bg_sprite.SetColor(UnityEngine.Color.gray);
		buttonTouch.Switch(4, true);
	}
	
	/// <summary>
	/// Hides the version text as well as the sprites. The exclusive range 0..2 clears both material
	/// textures.
	/// </summary>
	public  override  void  CheckOut ()
	{
		Show(false);
		ManagerText.self.SetEnable(((int)(EM_TEXT.version)), false);
		bg_sprite.SetVisible(false);
		buttonTouch.Switch(4, false);
		int i = default(int);
		{
			int counter = 0;
			RangeEnumerator range = new RangeEnumerator(0, 2);
			while (range.MoveNext())
			{
				i = counter++;
				mat[i].mainTexture = null;
			}
		}
		ImageLoad.self.UnLoadRes();
	}
	
	/// <summary>
	/// Button 4 (sprite 5) is the back control. Check_ButtonBack is tested after the touch switch,
	/// so it can also force a return to begin.
	/// </summary>
	public  override  int  CheckButton ()
	{
		EM_MenuState keystate = ((EM_MenuState)(keyState));
		buttonTouch.Check();
		if (buttonTouch.touchState == TOUCHSTATE.down)
		{
			switch (buttonTouch.touchIndex)
			{
				case 4:
				{
					list_sprite_menu00[5].SetSize(1.2f, 1.2f);
					SoundPlay.Self.PlaySound("button");
					break;
				}
			}
		}
		else if (buttonTouch.touchState == TOUCHSTATE.sameup)
		{
			switch (buttonTouch.touchIndex)
			{
				case 4:
				{
					list_sprite_menu00[5].SetSize(1, 1);
					keystate = EM_MenuState.begin;
					break;
				}
			}
		}
		else if (buttonTouch.touchState == TOUCHSTATE.anotherup)
		{
			switch (buttonTouch.touchIndex)
			{
				case 4:
				{
					list_sprite_menu00[5].SetSize(1, 1);
					break;
				}
			}
		}
		if (buttonTouch.Check_ButtonBack())
		{
			keystate = EM_MenuState.begin;
		}
		return ((int)(keystate));
	}
	
	/// <summary>
	/// Shows sprites 15 and 5 and the inclusive run 16..32, which is 17 sprites.
	/// </summary>
	public virtual  void  Show ( bool visible )
	{
		list_sprite_menu00[15].SetVisible(visible);
		list_sprite_menu00[5].SetVisible(visible);
		int i = 16;
		for (; i <= 32; i++)
		{
			list_sprite_menu00[i].SetVisible(visible);
		}
		bg_sprite.SetVisible(visible);
	}
}
[System.Serializable]
public class MenuOption : BaseUIClass
{
	public System.Collections.Generic.List<GM2GUITouchAI> list_sprite;
	
	public GM2GUITouchAI bg_sprite;
	
	/// <summary>
	/// Horizontal travel limits for both sliders. Init_Range takes them from rect 5's starting x,
	/// so rect 6 is expected to start at the same x.
	/// </summary>
	private int x_min;
	
	private int x_max;
	
	/// <summary>
	/// True only until the first CheckIn. Later visits keep the slider rects where the shared touch
	/// array left them.
	/// </summary>
	private bool bfirst = true;
	
	public  override  void  Init ( MyTouchRect[] touchRect ,  Array[] list_info_tex ,  Array[] list_info_plist )
	{
		buttonTouch.touchRect = touchRect;
		this.list_info_plist = list_info_plist;
		this.list_info_tex = list_info_tex;
		// keyState 1 matches this panel's slot. Button 4 is back, 5 the music slider and 6 the
		// sound slider.
		keyState = 1;
		mat = new UnityEngine.Material[2];
	}
	
	public  override  void  CheckIn ()
	{
		GUIMgrInfo mgr;
		mgr = ((GUIMgrInfo)(ImageLoad.self.Get_Mgrinfo("bg")));
		if (mgr == null)
		{
			mat[0] = ImageLoad.self.Create_Material();
			mat[0].mainTexture = ImageLoad.self.Get_Texture(MyDevice.DevicePath + "UITexture/common/", ((string)("bg00")));
			UnityEngine.Rect info = new UnityEngine.Rect(mat[0].mainTexture.width / 2, mat[0].mainTexture.height / 2, mat[0].mainTexture.width, mat[0].mainTexture.height);
			mgr = ImageLoad.self.Create_SpriteList("bg", GUIManager.Layers.background, info, false, mat[0]);
			bg_sprite = mgr.list_sprite[mgr.list_sprite.Count - 1];
		}
		else
		{
			mat[0] = mgr.guimgr.material;
			mat[0].mainTexture = ImageLoad.self.Get_Texture(MyDevice.DevicePath + "UITexture/common/", ((string)("bg00")));
			if (bg_sprite == null)
			{
				bg_sprite = mgr.list_sprite[mgr.list_sprite.Count - 1];
			}
		}
		mgr = ((GUIMgrInfo)(ImageLoad.self.Get_Mgrinfo("menu00")));
		if (mgr == null)
		{
			mat[1] = ImageLoad.self.Create_Material();
			mat[1].mainTexture = ImageLoad.self.Get_Texture(MyDevice.DevicePath + "UITexture/" + Global.LocalPath, ((string)("menu00")));
			mgr = ImageLoad.self.Create_SpriteList("menu00", ((UnityScript.Lang.Array)(list_info_tex[0])), ((UnityScript.Lang.Array)(list_info_plist[0])), GUIManager.Layers.normal, mat[1]);
			list_sprite = mgr.list_sprite;
		}
		else
		{
			list_sprite = mgr.list_sprite;
			mat[1] = mgr.guimgr.material;
			mat[1].mainTexture = ImageLoad.self.Get_Texture(MyDevice.DevicePath + "UITexture/" + Global.LocalPath, ((string)("menu00")));
		}
		Show(true);
		buttonTouch.Switch(4, true);
		buttonTouch.Switch(5, true);
		buttonTouch.Switch(6, true);
		bg_sprite.SetColor(UnityEngine.Color.gray);
		// Init_Range must run first, because Init_Sound and Init_Music scale by x_max - x_min. It
		// must also read rect 5 before Init_Music moves it.
		if (bfirst)
		{
			Init_Range();
			Init_Sound();
			Init_Music();
			bfirst = false;
		}
	}
	
	public  override  void  CheckOut ()
	{
		Show(false);
		bg_sprite.SetVisible(false);
		buttonTouch.Switch(4, false);
		buttonTouch.Switch(5, false);
		buttonTouch.Switch(6, false);
		mat[0].mainTexture = null;
		mat[1].mainTexture = null;
		// The volumes are written out on every exit from this panel.
		SaveOption();
		ImageLoad.self.UnLoadRes();
	}
	
	public  override  int  CheckButton ()
	{
		EM_MenuState keystate = ((EM_MenuState)(keyState));
		buttonTouch.Check();
		if (buttonTouch.touchState == TOUCHSTATE.down)
		{
			switch (buttonTouch.touchIndex)
			{
				case 4:
				{
					list_sprite[5].SetSize(1.2f, 1.2f);
					SoundPlay.Self.PlaySound("button");
					break;
				}
			}
		}
		else if (buttonTouch.touchState == TOUCHSTATE.sameup)
		{
			switch (buttonTouch.touchIndex)
			{
				case 4:
				{
					list_sprite[5].SetSize(1, 1);
					keystate = EM_MenuState.begin;
					break;
				}
				case 6:
				{
					// A click on releasing the sound slider plays at the newly set sound volume.
					SoundPlay.Self.PlaySound("button");
					break;
				}
			}
		}
		else if (buttonTouch.touchState == TOUCHSTATE.anotherup)
		{
			switch (buttonTouch.touchIndex)
			{
				case 4:
				{
					list_sprite[5].SetSize(1, 1);
					break;
				}
				case 6:
				{
					SoundPlay.Self.PlaySound("button");
					break;
				}
			}
		}
		else if (buttonTouch.touchState == TOUCHSTATE.move)
		{
			// A drag moves the slider rect by the horizontal touch distance unless Check_Dis
			// cancels it. It then moves the knob sprite (9 for music, 10 for sound) by the same
			// amount and recomputes that volume from the rect's new x.
			int shift_x = default(int);
			switch (buttonTouch.touchIndex)
			{
				case 5:
				{
					shift_x = Check_Dis(((int)(buttonTouch.touchRect[5].rect.x)), ((int)(buttonTouch.touchDis.x)));
					buttonTouch.touchRect[5].rect.x += shift_x;
					Set_vol_pos(9, shift_x);
					Set_Music();
					break;
				}
				case 6:
				{
					shift_x = Check_Dis(((int)(buttonTouch.touchRect[6].rect.x)), ((int)(buttonTouch.touchDis.x)));
					buttonTouch.touchRect[6].rect.x += shift_x;
					Set_vol_pos(10, shift_x);
					Set_Sound();
					break;
				}
			}
		}
		if (buttonTouch.Check_ButtonBack())
		{
			keystate = EM_MenuState.begin;
		}
		return ((int)(keystate));
	}
	
	public virtual  void  Show ( bool visible )
	{
		list_sprite[7].SetVisible(visible);
		list_sprite[8].SetVisible(visible);
		list_sprite[9].SetVisible(visible);
		list_sprite[10].SetVisible(visible);
		list_sprite[5].SetVisible(visible);
		bg_sprite.SetVisible(visible);
	}
	
	/// <summary>
	/// Picks the slider length for each device type, measured in the same units as the touch rects.
	/// </summary>
	private  void  Init_Range ()
	{
		x_min = ((int)(buttonTouch.touchRect[5].rect.x));
		switch (MyDevice.Type)
		{
			case DEVICETYPE.iPhone4:
			case DEVICETYPE.iPhone5:
			{
				x_max = x_min + 316;
				break;
			}
			case DEVICETYPE.iPhone:
			case DEVICETYPE.Android320x480:
			{
				x_max = x_min + 158;
				break;
			}
			case DEVICETYPE.iPad:
			{
				x_max = x_min + 300;
				break;
			}
			case DEVICETYPE.Android480x800:
			{
				x_max = x_min + 236;
				break;
			}
		}
	}
	
	/// <summary>
	/// The knob offset is the volume times the track length. For example, a volume of 0.5 on a 316
	/// track gives 158. The rect and knob sprite are then moved by that offset.
	/// </summary>
	private  void  Init_Sound ()
	{
		int xpos = default(int);
		xpos = ((int)(SoundManager.vol_sound * (x_max - x_min)));
		buttonTouch.RectReset(6, new UnityEngine.Vector2(xpos, 0));
		Set_vol_pos(10, xpos);
	}
	
	private  void  Init_Music ()
	{
		int xpos = default(int);
		xpos = ((int)(SoundManager.vol_music * (x_max - x_min)));
		buttonTouch.RectReset(5, new UnityEngine.Vector2(xpos, 0));
		Set_vol_pos(9, xpos);
	}
	
	/// <summary>
	/// A move that would leave [x_min, x_max] is dropped entirely rather than clamped. For example,
	/// with x_min 100 and x_max 416, a rect at 410 with dis 10 would reach 420, so it stays at 410.
	/// </summary>
	private  int  Check_Dis ( int rect_x ,  int dis )
	{
		int xpos = rect_x + dis;
		if (xpos < x_min || xpos > x_max)
		{
			dis = 0;
		}
		return dis;
	}
	
	/// <summary>
	/// Maps x linearly to 0..1. For example, on a track from 100 to 416, x = 258 gives 158 / 316 =
	/// 0.5.
	/// </summary>
	private  float  GetVol ( int xpos )
	{
		return ((xpos - x_min) / ((float)(x_max - x_min)));
	}
	
	private  void  Set_Music ()
	{
		SoundManager.vol_music = GetVol(((int)(buttonTouch.touchRect[5].rect.x)));
		SoundPlay.Self.Set_MusicVol(SoundManager.vol_music);
	}
	
	private  void  Set_Sound ()
	{
		SoundManager.vol_sound = GetVol(((int)(buttonTouch.touchRect[6].rect.x)));
		SoundPlay.Self.Set_SoundVol(SoundManager.vol_sound);
	}
	
	/// <summary>
	/// The shift is in screen units, so it is converted with ScreenPosToGm2Pos before being added
	/// to the sprite's x. The sprite's y is kept.
	/// </summary>
	private  void  Set_vol_pos ( int option ,  int shift_x )
	{
		UnityEngine.Vector2 pos = list_sprite[option].GetPos();
		pos.x += iPhoneConver.ScreenPosToGm2Pos(new UnityEngine.Vector2(shift_x, 0)).x;
		list_sprite[option].SetPos(pos.x, pos.y);
	}
	
	private  void  SaveOption ()
	{
		GameSaveLoad.SaveVol_Music();
		GameSaveLoad.SaveVol_Sound();
	}
}
