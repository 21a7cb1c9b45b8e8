/*
 * Keeps the current and best score on a single static instance, saves the best to PlayerPrefs on
 * each change, and counts the on-screen label up toward the real score in Update. AddScore ignores
 * points in demo mode, raises the best score as soon as the score passes it, and queues one "New
 * Best Score!" message per game until ResetScore.
 */
using UnityEngine;

public class GameHUDManager : MonoBehaviour
{
	public const string kBEST_SCORE = "kTOb45";
	public const string NEW_BEST = "New Best Score!";
	
	public UILabel scoreLabel;
	
	static GameHUDManager instance;
	bool gotBestScore;
	
	int _score;
	int _bestScore;
	
	int _displayedScore;
	
	public static int Score {
		get { return instance._score; }
		set {
			instance._score = value;
			// Zero updates the label at once; other values reach it step by step through Update.
			if (value == 0) {
				instance.scoreLabel.text = instance._score.ToString("N0");
				instance._displayedScore = value;
			}
		}
	}
		
	public static int BestScore {
		get { return instance._bestScore; }
		set {
			instance._bestScore = value;
			PlayerPrefs.SetInt(kBEST_SCORE, value);
			PlayerPrefs.Save();
		}
	}
	
	public static bool GotBestScore {
		get { return instance.gotBestScore; }
	}
	
	public static void AddScore (int points)
	{
		if (PlayingCard.cardsGameBoard.demoMode) {
			return;
		}

		Score += points;
		// While the score stays above the old best, each gain rewrites and saves the best score,
		// not just the first one.
		if (Score > BestScore) {
			BestScore = Score;
			if (!instance.gotBestScore) {
				instance.gotBestScore = true;
				MessageManager.AddMessage(NEW_BEST, Color.magenta);
			}
		}
	}
	
	public static void ResetScore ()
	{
		Score = 0;
		instance.gotBestScore = false;
	}

	void Awake ()
	{
		if (instance == null) instance = this;
	}
	
	void Start ()
	{
		_bestScore = PlayerPrefs.GetInt(kBEST_SCORE, 0);
		ResetScore();
	}
	
	void Update ()
	{
		// Steps toward the score in jumps of 1111, 111 or 11; e.g. a gap of 250 gives 111, 111, 11,
		// 11, then the last 6 in one step.
		if (_displayedScore < _score) {
			int d = _score - _displayedScore;
			if (d > 1111) {
				_displayedScore += 1111;
			} else if (d > 111) {
				_displayedScore += 111;
			} else if (d > 11) {
				_displayedScore += 11;
			} else {
				_displayedScore = _score;
			}
			scoreLabel.text = _displayedScore.ToString("N0");
		} else {
			_displayedScore = _score;
			scoreLabel.text = _score.ToString("N0");
		}
	}
}
