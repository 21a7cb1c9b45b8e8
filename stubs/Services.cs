// Stand-ins for the services and plug-ins the game calls, not the services themselves: ads
// (AdManager), the leaderboard (GameCenterManager), the native alert box (AlertBoxDialog), music
// playback (MusicManager) and device info (PBInfo). Only the called members; they let the code run.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AdManager
{
	// No ad is shown.
	public static void resetInterstitialTime () { Debug.Log("ads: interstitial timer reset"); }
	public static void showInterstitial () { Debug.Log("ads: interstitial asked for"); }
}

public static class GameCenterManager
{
	// Ranks by leaderboard id, as the leaderboard service delivers them.
	public static Dictionary<string, long> LeaderboardRanks = new Dictionary<string, long>();
	public static bool LeaderboardRanksUpdated;
}

public static class AlertBoxDialog
{
	// The open alert as the player sees it, or null.
	public static string OpenAlert;
	static Action<int> onButton;

	public static void ShowAlertBox (string title, string message, string button0, string button1, Action<int> callback)
	{
		OpenAlert = title + " " + message + " [" + button0 + "] [" + button1 + "]";
		onButton = callback;
	}

	// The player presses button 0 or 1; the callback gets its index.
	public static void PressButton (int index)
	{
		Action<int> callback = onButton;
		OpenAlert = null;
		onButton = null;
		if (callback != null) callback(index);
	}
}

public static class MusicManager
{
	public static void PlayMusic (int track, float volume) { Debug.Log("music: track " + track + " at volume " + volume); }
}

public static class PBInfo
{
	// The scene's UI camera.
	public static Camera MainUICamera;

	public static void EnableRotationOnTablets (bool enable) { }
}
