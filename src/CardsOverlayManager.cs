/*
 * Switches the NGUI panels between title, play, pause, options, tutorial and results screens and
 * records the matching static GameMode. The first instance, stored in Awake, lets static methods
 * such as ShowTitlePage and ShowGameOver be called from elsewhere; Awake also hands the board to
 * PlayingCard. The title page runs the board in demo mode, starting a game clears demo mode and
 * resets the board, and Update keeps the tutorial grid's cell width equal to the screen's width in
 * UI units.
 */
using UnityEngine;

public class CardsOverlayManager : MonoBehaviour
{
	public UIPanel pausePanel;
	public UIPanel resultsPanel;
	public UIPanel gameButtonsPanel;
	public UIPanel titlePanel;
	public UIPanel optionsPanel;
	public UIPanel tutorialPanel;
	public UIScrollView tutorialScrollView;
	public UIGrid		tutorialGridView;

	public UILabel scoreDisplay;

	public GameObject pauseButton;

	public UILabel mainTitleLabel;

	public UILabel overTitleLabel;

	public UILabel highscoreLabel;
		
	static CardsOverlayManager instance;
	
	public CardsGameBoard cardsGameBoard;
	
	public static GameMode GameMode;
		
	/// <summary>
	/// Set when the pause panel is shown and cleared on the title page, so closing options returns
	/// to whichever screen opened it.
	/// </summary>
	bool wasOnPause;
	/// <summary>
	/// Requests one grid reposition and scroll reset on the next Update.
	/// </summary>
	bool resetScrollView;
	
	UIRoot	mRoot;
	
	void Awake ()
	{
		if (instance == null) instance = this;
		PlayingCard.cardsGameBoard = cardsGameBoard;
	}
	
	void Start ()
	{
		mRoot = UIRoot.list[0];
		
		PBInfo.EnableRotationOnTablets(false);

		mainTitleLabel.text = PBProjectProperties.AppTitle;
		if (overTitleLabel != null) {
			overTitleLabel.text = mainTitleLabel.text;
		}

		hideAllPanels();
		
		ShowTitlePage();

		MusicManager.PlayMusic(0, 0.5f);
		
		if (!GameGlobal.firstRun) {
			AdManager.resetInterstitialTime();
		}
	}
	
	void Update ()
	{
		if (GameCenterManager.LeaderboardRanksUpdated) {
			GameCenterManager.LeaderboardRanksUpdated = false;
			updateHighScoreLabel();
		}

		// Manual height times camera aspect gives the screen width in UI units; e.g. 1136 high at
		// aspect 0.5625 gives 639, and any change triggers a reposition.
		int cellWidth = (int)(mRoot.manualHeight * PBInfo.MainUICamera.aspect);
		if (tutorialGridView.cellWidth != cellWidth) {
			tutorialGridView.cellWidth = cellWidth;
			resetScrollView = true;
		}
		if (resetScrollView && tutorialGridView != null) {
			resetScrollView = false;
			tutorialGridView.Reposition();
			UICenterOnChild center = tutorialGridView.GetComponent<UICenterOnChild>();
			if (center != null && tutorialScrollView != null) {
				// Zeroing both the scroll view position and the clip offset returns the tutorial
				// to its first page.
				tutorialScrollView.transform.localPosition = Vector3.zero;
				if (tutorialScrollView.panel != null) {
					tutorialScrollView.panel.clipOffset = Vector2.zero;
				}
			}
		}
	}
	
	public static void ShowGamePanels ()
	{
		instance.gameButtonsPanel.gameObject.SetActive(true);
		instance.pauseButton.SetActive(true);
	}
	
	public static void HidePauseButton ()
	{
		instance.pauseButton.SetActive(false);
	}
	
	/// <summary>
	/// Most show methods call this first so that only the panels they switch on remain visible;
	/// showTutorialPanel does not, so the tutorial opens over the current screen.
	/// </summary>
	public void hideAllPanels ()
	{
		pausePanel.gameObject.SetActive(false);
		resultsPanel.gameObject.SetActive(false);
		gameButtonsPanel.gameObject.SetActive(false);
		titlePanel.gameObject.SetActive(false);
		pauseButton.SetActive(false);
		optionsPanel.gameObject.SetActive(false);
		tutorialPanel.gameObject.SetActive(false);
	}

	public void pauseTapped ()
	{
		wasOnPause = true;
		hideAllPanels();
		pausePanel.gameObject.SetActive(true);
		GameMode = GameMode.paused;
	}
	
	public void continueTapped ()
	{
		hideAllPanels();
		ShowGamePanels();
		GameMode = GameMode.playing;
	}
	
	public void showTutorialPanel ()
	{
		tutorialPanel.gameObject.SetActive(true);
		resetScrollView = true;
	}
	
	public void hideTutorialPanel ()
	{
		tutorialPanel.gameObject.SetActive(false);
	}

	public void restartGameTapped ()
	{
		// The dialog calls restartConfirm with its result, and the game restarts only when that
		// result is 1.
		AlertBoxDialog.ShowAlertBox("Restart Game?", "Are you sure you want to restart the current game?",
		                            "No", "Yes", restartConfirm);
	}

	public void returnToTitleTapped ()
	{
		AlertBoxDialog.ShowAlertBox("Abandon Game?", "Are you sure you want to abandon the current game?",
		                            "No", "Yes", abandonConfirm);
	}
	
	/// <summary>
	/// resetFlash first restores the label alpha from any earlier flash; the label then flashes
	/// only when this game set a new best score.
	/// </summary>
	public static void ShowGameOver ()
	{
		instance.hideAllPanels();
		FlashWidget flasher = instance.scoreDisplay.GetComponent<FlashWidget>();
		if (flasher != null) { flasher.resetFlash(); }
		if (GameHUDManager.GotBestScore && instance.scoreDisplay != null) {
			instance.scoreDisplay.text = "New Best Score\n" + GameHUDManager.BestScore.ToString("N0");
			if (flasher != null) { flasher.isFlashing = true; }
		} else {
			instance.scoreDisplay.text = "Best Score\n" + GameHUDManager.BestScore.ToString("N0");
			if (flasher != null) { flasher.isFlashing = false; }
		}
		instance.resultsPanel.gameObject.SetActive(true);
		ShowGamePanels();
		HidePauseButton();
	}
	
	public void showOptionsPage ()
	{
		GameMode = GameMode.options;
		hideAllPanels();
		optionsPanel.gameObject.SetActive(true);
	}
	
	public void showTitlePage ()
	{
		ShowTitlePage();
	}

	void updateHighScoreLabel ()
	{
		if (highscoreLabel != null) {
			highscoreLabel.text = "Best Score: " + GameHUDManager.BestScore.ToString("N0");
			long rank = -1;
			// The rank line is added only when the leaderboard data holds a rank for the first
			// leaderboard ID.
			if (GameCenterManager.LeaderboardRanks.TryGetValue(GameGlobal.PBLeaderboardIDs[0], out rank)) {
				highscoreLabel.text += "\nGlobal Rank #" + rank.ToString("N0");
			}
		}
	}
	
	public void closeOptionsPage ()
	{
		if (wasOnPause) {
			pauseTapped();
		} else {
			showTitlePage();
		}
	}
	
	/// <summary>
	/// The board is reset before demo mode is turned on, and demo mode makes the controller play
	/// random slides behind the title while AddScore ignores points.
	/// </summary>
	public static void ShowTitlePage ()
	{
		GameMode = GameMode.titlePage;
		if (instance.cardsGameBoard != null) {
			instance.cardsGameBoard.resetCardGameBoard(true);
		}
		instance.hideAllPanels();
		instance.titlePanel.gameObject.SetActive(true);
		instance.updateHighScoreLabel();
		instance.wasOnPause = false;
		instance.cardsGameBoard.demoMode = true;
		AdManager.showInterstitial();
	}
	
	public void startNewGame ()
	{
		GameMode = GameMode.playing;
		// Demo mode is cleared before the board reset so points from the new game count.
		cardsGameBoard.demoMode = false;
		hideAllPanels();
		cardsGameBoard.resetCardGameBoard(false);
		ShowGamePanels();
	}
	
	void abandonConfirm (int result)
	{
		if (result == 1) {
			showTitlePage();
		}
	}
	
	void restartConfirm (int result)
	{
		if (result == 1) {
			startNewGame();
			AdManager.showInterstitial();
		}
	}
}
