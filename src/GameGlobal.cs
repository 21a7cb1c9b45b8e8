using UnityEngine;

/// <summary>
/// Values shared by the whole game: the leaderboard ids and whether this is the very first launch.
/// </summary>
public static class GameGlobal
{
	const string kLAUNCHED = "kLaunched";

	// The first id is the best-score leaderboard.
	public static readonly string[] PBLeaderboardIDs = { "cards.bestscore" };

	public static readonly bool firstRun;

	static GameGlobal ()
	{
		// Nothing recorded yet means the very first launch; recording it now makes every later launch
		// not first.
		firstRun = PlayerPrefs.GetInt(kLAUNCHED, 0) == 0;
		PlayerPrefs.SetInt(kLAUNCHED, 1);
		PlayerPrefs.Save();
	}
}
