// Stand-ins for the outside services the game calls: the ad and offer-wall SDK (ManagerAd),
// Game Center (MyGameCenter), Google Analytics (ManagerGoogleAnalytics) and the game-pad plug-in
// (HanderJoystickDemo). Each prints what it is asked to do; what a real service would answer comes
// from environment variables (README, "Settings").
using System;
using UnityEngine;
using MyDelegateType;

public enum BannerGravity
{
	top,
	center,
	bottom,
}

public class ManagerAd
{
	// AD_LOADED=1: an ad has been loaded. OFFERWALL_BALANCE: the points earned on the offer wall.
	public static bool bLoad = Environment.GetEnvironmentVariable("AD_LOADED") == "1";
	public static int balance = int.Parse(Environment.GetEnvironmentVariable("OFFERWALL_BALANCE") ?? "0");

	public static bool CanGetPoint () { return true; }
	public static void GetBalance ( BalanceCall call ) { Debug.Log("offer wall balance " + balance); call(balance); }
	public static void Consume ( int amount ,  ConsumeCall call )
	{
		balance -= amount;
		Debug.Log("offer wall consume " + amount);
		call();
	}
	public static void ShowOfferWall ( OfferWallCall open ,  OfferWallCall destroy )
	{
		Debug.Log("offer wall open");
		if (open != null) open();
		Debug.Log("offer wall close");
		if (destroy != null) destroy();
	}
	public static void SetGravity_Ad ( BannerGravity gravity ) { Debug.Log("ad banner at " + gravity); }
	public static void SetGravity_Offer ( BannerGravity gravity ) { Debug.Log("offer banner at " + gravity); }
	public static void Show_BannerAd ( bool show ) { Debug.Log("ad banner " + (show ? "shown" : "hidden")); }
	public static void Show_BannerOffer ( bool show ) { Debug.Log("offer banner " + (show ? "shown" : "hidden")); }
	public static void SetAdClickCallBack ( AdClickCall call ) { }
	public static void Release () { Debug.Log("ads released"); }
}

public class MyGameCenter
{
	// GAMECENTER=1: the player is signed in.
	public static bool bLog = Environment.GetEnvironmentVariable("GAMECENTER") == "1";
	static LoggedCall logged_call;

	public static void Set_LoggedCall ( LoggedCall call )
	{
		logged_call += call;
		call(bLog);
	}
	public static void Del_LoggedCall ( LoggedCall call ) { logged_call -= call; }
	public static void ShowAchievement () { Debug.Log("game center achievements shown"); }
	public static void reportAchievement ( int id ) { Debug.Log("game center achievement " + id); }
}

public class ManagerGoogleAnalytics
{
	public static void Send_Analytics_Unlock ( EM_ANALYTICSACTION action ,  int id ) { Debug.Log("analytics unlock " + action + " " + id); }
	public static void Send_Analytics_UseTime ( EM_ANALYTICSACTION action ,  int id ) { Debug.Log("analytics use " + action + " " + id); }
}

public class HanderJoystickDemo
{
	// GAMEPAD=1: play with the game pad. The host sets the button states.
	public static EM_CONTROLTYPE controltype = Environment.GetEnvironmentVariable("GAMEPAD") == "1" ? EM_CONTROLTYPE.joystick : EM_CONTROLTYPE.device;
	public static bool[] press = new bool[16];
	public static bool pressL, pressR;

	public static bool GetPressOrNot ( int button ) { return press[button]; }
	public static bool GetPressOrNotL () { return pressL; }
	public static bool GetPressOrNotR () { return pressR; }
}
