/*
 * Drives the card game's scene through xUnit checks of its screens, moves, merges, scoring and
 * small effects, each test on a scene it builds anew. The constructor points saved preferences at
 * a fresh temp file, builds the scene and runs it briefly, and Dispose deletes that file. NewGame
 * and Press are the helpers most tests call: NewGame starts a real game and replaces its deal with
 * chosen stacks, and Press queues a key and runs the scene on. Tests share static state such as
 * the score, the game mode, the key queue and the preferences, which is why the assembly turns off
 * parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static CardsGameBoard.CardNames;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of DESIGN.md, on the example's scene, then the rules the jobs rest on.
public class GameTests : IDisposable
{
	/// <summary>
	/// xUnit makes one instance of the class for each test, so every test gets its own scene.
	/// </summary>
	readonly CardsScene scene;
	readonly CardsOverlayManager overlay;
	readonly CardsGameBoard board;

	public GameTests ()
	{
		// Set before the scene is built, so the best score starts at 0 and nothing one test saves
		// is read by the next; setting the path also drops values already loaded.
		PlayerPrefs.path = Path.GetTempFileName();
		scene = new CardsScene();
		overlay = scene.overlay;
		board = scene.board;
		// A tenth of a second lets the title page come up before any test looks at it.
		scene.Run(0.1f);
	}

	/// <summary>
	/// xUnit calls this after each test, removing that test's temp preferences file.
	/// </summary>
	public void Dispose () { File.Delete(PlayerPrefs.path); }

	PlayingCard[] Cards () { return board.GetComponentsInChildren<PlayingCard>(); }

	// A real game on an empty board, then the given stacks, bottom card first.
	void NewGame (params (int x, int y, CardsGameBoard.CardNames[] ranks)[] stacks)
	{
		// Starting a real game first gives the mode and panels of play; its dealt cards are then
		// removed, leaving only the chosen stacks.
		overlay.startNewGame();
		// A destroyed card reads as null in its cell.
		foreach (PlayingCard card in Cards()) UnityEngine.Object.Destroy(card.gameObject);
		foreach (var (x, y, ranks) in stacks) {
			PlayingCard[] cards = ranks.Select(rank => {
				PlayingCard card = NGUITools.AddChild(board.gameObject, board.cardTemplate.gameObject).GetComponent<PlayingCard>();
				card.gameObject.SetActive(true);
				card.currentGridPosition = new Vector2(x, y);
				// Each grid cell is 180 units, so the stack at (1, 2) sits at (180, 360).
				card.transform.localPosition = new Vector3(x * 180, y * 180, 0);
				card.cardIndex = (int)rank;
				return card;
			}).ToArray();
			// Only the bottom card is put in the board's cell; after one frame the others join its
			// stack through AddCardToStack.
			board.setCardGamePiece(new Vector2(x, y), cards[0]);
			scene.Run(CardsScene.FrameTime);
			foreach (PlayingCard card in cards.Skip(1)) cards[0].AddCardToStack(card);
		}
	}

	/// <summary>
	/// The default 0.6 s lets a slide finish, and shorter times stop partway through.
	/// </summary>
	void Press (KeyCode key, float seconds = 0.6f)
	{
		Input.PressKey(key);
		scene.Run(seconds);
	}

	[Fact]
	public void TitlePageShowsTitleBestScoreAndRank ()
	{
		Assert.True(overlay.titlePanel.gameObject.activeSelf);
		Assert.Equal(GameMode.titlePage, CardsOverlayManager.GameMode);
		Assert.Equal("Cards", overlay.mainTitleLabel.text);
		Assert.Equal("Cards", overlay.overTitleLabel.text);
		Assert.Equal("Best Score: 0", overlay.highscoreLabel.text);
		// A rank of 1234 for the first leaderboard shows as "#1,234" below the best score.
		GameCenterManager.LeaderboardRanks[GameGlobal.PBLeaderboardIDs[0]] = 1234;
		GameCenterManager.LeaderboardRanksUpdated = true;
		scene.Run(0.1f);
		Assert.Equal("Best Score: 0\nGlobal Rank #1,234", overlay.highscoreLabel.text);
		// The ranks are static, so they are emptied again before later tests.
		GameCenterManager.LeaderboardRanks.Clear();
	}

	[Fact]
	public void DemoPlaysItselfAndIsDealtAnewWhenStuck ()
	{
		PlayingCard[] dealt = Cards();
		scene.Run(5f);
		Assert.NotEmpty(Cards().Except(dealt));
		// Only the stack at (2, 0) can move, right; then nothing can.
		NewGame(Enumerable.Range(0, 16).Where(i => i != 3).Select(i => (i % 4, i / 4, new[] { Ace, Ace, Ace, Ace })).ToArray());
		// Only (3, 0) is empty, because i = 3 gives x = 3 and y = 0; once nothing can move, the
		// card at (0, 0) must be gone after 10 s and demo mode still on, which means a new deal.
		PlayingCard stuck = board.getCardGamePiece(Vector2.zero);
		board.demoMode = true;
		scene.Run(10f);
		Assert.True(stuck == null && board.demoMode);
	}

	[Fact]
	public void NewGameDealsARealBoard ()
	{
		overlay.startNewGame();
		scene.Run(0.6f);
		Assert.Equal(GameMode.playing, CardsOverlayManager.GameMode);
		Assert.False(board.demoMode);
		// A new game deals two cards.
		Assert.Equal(2, Cards().Length);
		Assert.Equal("0", GameObject.Find("Score").GetComponent<UILabel>().text);
		Assert.True(overlay.gameButtonsPanel.gameObject.activeSelf && overlay.pauseButton.activeSelf);
		Assert.False(overlay.titlePanel.gameObject.activeSelf);
	}

	[Fact]
	public void KeysSlideAsFarAsTheyCanAndWaitForTheSlide ()
	{
		NewGame((0, 0, new[] { Five }));
		PlayingCard five = board.getCardGamePiece(Vector2.zero);
		Press(KeyCode.RightArrow, 0.4f);
		Assert.Equal(new Vector2(3, 0), five.currentGridPosition);
		// The grid position already reads (3, 0) after 0.4 s, yet this key leaves y at 0, so a key
		// pressed during the slide's remaining time is dropped; the next press then moves the
		// card.
		Press(KeyCode.UpArrow, 0.3f);
		Assert.Equal(0, five.currentGridPosition.y);
		Press(KeyCode.UpArrow);
		Assert.True(five.currentGridPosition.y > 0);
	}

	[Fact]
	public void DragsSlideAlongOneAxisAndReArmOnLift ()
	{
		NewGame((0, 0, new[] { Five }));
		PlayingCard five = board.getCardGamePiece(Vector2.zero);
		scene.Drag(8, 0);
		// A drag of 20 across and 18 up leaves the card in place. A later drag of 30 across and 2
		// up slides it to the right edge.
		scene.Drag(20, 18);
		scene.Run(0.6f);
		Assert.Equal(Vector2.zero, five.currentGridPosition);
		scene.Drag(30, 2);
		scene.Run(0.4f);
		Assert.Equal(new Vector2(3, 0), five.currentGridPosition);
		scene.Drag(0, 30);
		scene.Run(0.6f);
		Assert.True(five.currentGridPosition.y > 0);
	}

	[Fact]
	public void StacksMergeShowTotalsAndANewCardFlipsUp ()
	{
		NewGame((0, 0, new[] { Five }), (2, 0, new[] { Six }));
		// The Five and the Six end as one stack at (3, 0), with 5 + 6 = 11 shown as its total.
		Press(KeyCode.RightArrow, 0.35f);
		Assert.Equal(2, board.getCardGamePiece(new Vector2(3, 0)).stackDepth);
		Assert.Equal("11", board.stackValues[3].valueLabel.text);
		Assert.True(board.stackValues[3].valueLabel.enabled);
		// The newly dealt card is a single card that sits directly under the board.
		PlayingCard dealt = Cards().Single(card => card.stackDepth == 1 && card.nextCard == null && card.transform.parent == board.transform);
		Assert.False(dealt.faceSprite.gameObject.activeSelf);
		// Totals are indexed x + 4y, so (1, 2) uses entry 9.
		Assert.False(board.stackValues[(int)dealt.currentGridPosition.x + 4 * (int)dealt.currentGridPosition.y].valueLabel.enabled);
		scene.Run(0.3f);
		Assert.True(dealt.faceSprite.gameObject.activeSelf);
	}

	[Fact]
	public void TwentyOneFloatsUpScoresAtTheTopAndKeepsTheBestScore ()
	{
		// The Ace slides left onto the King, giving 21, and the stack floats up instead of staying
		// at (0, 0); the 200 points arrive only after it has gone.
		NewGame((0, 0, new[] { King }), (1, 0, new[] { Ace }));
		Press(KeyCode.LeftArrow);
		PlayingCard stack = Cards().Single(card => card.GetComponent<FloatUp>() != null);
		Assert.Equal(21, stack.stackValue);
		Assert.NotSame(stack, board.getCardGamePiece(Vector2.zero));
		Assert.Equal(0, GameHUDManager.Score);
		Assert.Contains(scene.effects.GetComponentsInChildren<Transform>(), t => t.name == "Stars");
		scene.Run(2f);
		Assert.True(stack == null);
		Assert.Equal(200, GameHUDManager.Score);
		Assert.Equal("200", GameObject.Find("Score").GetComponent<UILabel>().text);
		Assert.Contains(GameObject.Find("Messages").GetComponentsInChildren<UILabel>(), label => label.text == GameHUDManager.NEW_BEST);
		// Setting the path to itself drops the loaded values, so the second scene reads the best
		// score back from the file, as a relaunch would.
		PlayerPrefs.path = PlayerPrefs.path;
		UILabel oldTotal = board.stackValues[0].valueLabel;
		CardsScene relaunched = new CardsScene();
		relaunched.Run(0.1f);
		Assert.Equal("Best Score: 200", relaunched.overlay.highscoreLabel.text);
		relaunched.board.setLargeCards(true);
		// Switching the second scene to large cards leaves the first board's totals at 24, where
		// large ones are 48.
		Assert.Equal(24, oldTotal.height);
	}

	[Fact]
	public void GameOverShowsTheResultsWithoutPause ()
	{
		NewGame(Enumerable.Range(0, 16).Where(i => i != 3).Select(i => (i % 4, i / 4, new[] { Ace, Ace, Ace, Ace })).ToArray());
		// With 100 points and no move possible after the slide, the results show 100 as a new
		// best.
		GameHUDManager.AddScore(100);
		Press(KeyCode.RightArrow);
		Assert.Equal(GameMode.gameOver, CardsOverlayManager.GameMode);
		Assert.True(overlay.resultsPanel.gameObject.activeSelf && overlay.gameButtonsPanel.gameObject.activeSelf);
		Assert.False(overlay.pauseButton.activeSelf);
		Assert.Equal("New Best Score\n100", overlay.scoreDisplay.text);
		Assert.True(overlay.scoreDisplay.GetComponent<FlashWidget>().isFlashing);
	}

	[Fact]
	public void PauseIgnoresSlidesUntilContinue ()
	{
		NewGame((0, 0, new[] { Five }));
		PlayingCard five = board.getCardGamePiece(Vector2.zero);
		overlay.pauseTapped();
		Assert.True(overlay.pausePanel.gameObject.activeSelf);
		Press(KeyCode.RightArrow);
		Assert.Equal(Vector2.zero, five.currentGridPosition);
		overlay.continueTapped();
		Press(KeyCode.RightArrow);
		Assert.Equal(new Vector2(3, 0), five.currentGridPosition);
	}

	[Fact]
	public void OptionsCloseBackToWhereTheyOpenedAndSwitchTheAtlas ()
	{
		overlay.showOptionsPage();
		Assert.True(overlay.optionsPanel.gameObject.activeSelf);
		overlay.closeOptionsPage();
		Assert.True(overlay.titlePanel.gameObject.activeSelf);
		NewGame((0, 0, new[] { Five, Six }));
		overlay.pauseTapped();
		overlay.showOptionsPage();
		overlay.closeOptionsPage();
		Assert.True(overlay.pausePanel.gameObject.activeSelf);
		board.setLargeCards(true);
		// The template is checked as well, so cards dealt later also use the large atlas.
		Assert.All(Cards().Append(board.cardTemplate), card => Assert.Same(board.largeAtlas, card.faceSprite.atlas));
		Assert.Equal(48, board.stackValues[0].valueLabel.height);
	}

	[Fact]
	public void RestartAndAbandonAskFirst ()
	{
		NewGame((0, 0, new[] { Five }));
		PlayingCard five = board.getCardGamePiece(Vector2.zero);
		overlay.restartGameTapped();
		// Button 0 cancels and leaves the card in play; button 1 confirms, clearing it for a new
		// game.
		AlertBoxDialog.PressButton(0);
		Assert.True(five != null);
		overlay.restartGameTapped();
		AlertBoxDialog.PressButton(1);
		Assert.True(five == null);
		Assert.Equal(GameMode.playing, CardsOverlayManager.GameMode);
		overlay.returnToTitleTapped();
		AlertBoxDialog.PressButton(1);
		Assert.True(overlay.titlePanel.gameObject.activeSelf && board.demoMode);
	}

	[Fact]
	public void TutorialPagesAreAScreenWideAndTheViewGoesBack ()
	{
		overlay.tutorialScrollView.transform.localPosition = new Vector3(-500, 0, 0);
		overlay.showTutorialPanel();
		scene.Run(0.1f);
		Transform grid = overlay.tutorialGridView.transform;
		// Pages are set 720 apart, and showing the panel puts the view back at x = 0 from -500.
		Assert.Equal(720, grid.GetChild(1).localPosition.x);
		Assert.Equal(1440, grid.GetChild(2).localPosition.x);
		Assert.Equal(0, overlay.tutorialScrollView.transform.localPosition.x);
		overlay.hideTutorialPanel();
		Assert.False(overlay.tutorialPanel.gameObject.activeSelf);
	}

	[Fact]
	public void MessagesShowOneAtATimeAndEffectsAreCopies ()
	{
		UILabel[] Shown () { return GameObject.Find("Messages").GetComponentsInChildren<UILabel>(); }
		MessageManager.AddMessage("one");
		MessageManager.AddMessage("two");
		// A message added with true is never shown, as the later checks on the labels show.
		MessageManager.AddMessage("dropped", true);
		scene.Run(0.5f);
		Assert.Equal(new[] { "one" }, Shown().Select(label => label.text));
		Assert.Equal(Vector3.one, Shown()[0].transform.localScale);
		scene.Run(1f);
		Assert.Equal(new[] { "one", "two" }, Shown().Select(label => label.text));
		// After 1.5 s the first message has faded below full alpha and risen above its start while
		// the second shows.
		Assert.True(Shown()[0].alpha < 1 && Shown()[0].transform.localPosition.y > 0);
		scene.Run(2.5f);
		Assert.Empty(Shown());
		EffectManager.PlayEffect(EffectManager.STARSEFFECT, new Vector3(180, 360, 0));
		Transform copy = scene.effects.GetComponentsInChildren<Transform>().Last(t => t.name == "Stars");
		Assert.Equal(new Vector3(180, 360, 0), copy.localPosition);
	}

	[Fact]
	public void MergesStayWithin21And4CardsOncePerMove ()
	{
		NewGame((0, 0, new[] { King, Queen }), (1, 0, new[] { Two }),
			(0, 1, new[] { Ace, Two, Three, Four }), (1, 1, new[] { Two }),
			(1, 2, new[] { Two }), (2, 2, new[] { Two }), (3, 2, new[] { Two }));
		Press(KeyCode.LeftArrow);
		Assert.Equal(new[] { 2, 1, 4, 1, 2, 1 }, new[] { (0, 0), (1, 0), (0, 1), (1, 1), (0, 2), (1, 2) }
			.Select(cell => board.getCardGamePiece(new Vector2(cell.Item1, cell.Item2)).stackDepth));
	}

	[Fact]
	public void DemoPointsNeverCountAndTheScoreCountsUp ()
	{
		GameHUDManager.AddScore(500);
		// The scene starts in its demo, so points added before a game leave the score at 0.
		Assert.Equal(0, GameHUDManager.Score);
		NewGame();
		UILabel score = GameObject.Find("Score").GetComponent<UILabel>();
		GameHUDManager.AddScore(250);
		// The label counts up to 250 over five frames, through 111, 222, 233 and 244.
		Assert.Equal(new[] { "111", "222", "233", "244", "250" }, Enumerable.Range(0, 5).Select(i => { scene.Run(CardsScene.FrameTime); return score.text; }));
	}

	[Fact]
	public void WobbleGoesThroughItsStagesBackToOne ()
	{
		JellyWobble wobble = new GameObject("Wobble").AddComponent<JellyWobble>();
		wobble.scaleFactor = new[] { 2f, 0.5f };
		wobble.wobbleDuration = 0.3f;
		wobble.startWobble = true;
		bool complete = false;
		wobble.wobbleComplete = () => complete = true;
		// Over 30 frames the scale peaks near 2, dips near 0.5 and settles back at 1 to three
		// decimals, and the completion callback runs.
		float[] scales = Enumerable.Range(0, 30).Select(i => { scene.Run(CardsScene.FrameTime); return wobble.transform.localScale.x; }).ToArray();
		Assert.InRange(scales.Max(), 1.9f, 2f);
		Assert.InRange(scales.Min(), 0.5f, 0.6f);
		Assert.Equal(1f, scales.Last(), 3);
		Assert.True(complete);
	}

	[Fact]
	public void FlashTogglesAndResetRestoresTheAlpha ()
	{
		FlashWidget flash = overlay.scoreDisplay.GetComponent<FlashWidget>();
		overlay.resultsPanel.gameObject.SetActive(true);
		flash.isFlashing = true;
		// Within 60 frames the alpha reaches both 0 and 1, and resetFlash sets it back to 1.
		float[] alphas = Enumerable.Range(0, 60).Select(i => { scene.Run(CardsScene.FrameTime); return overlay.scoreDisplay.alpha; }).ToArray();
		Assert.Contains(0f, alphas);
		Assert.Contains(1f, alphas);
		flash.resetFlash();
		Assert.Equal(1f, overlay.scoreDisplay.alpha);
	}
}
