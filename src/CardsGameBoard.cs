using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The 4×4 grid of card stacks: deals the cards, slides every stack a cell at a time until none can
/// move, scores stacks of 21 and ends the game when nothing can move.
/// </summary>
public class CardsGameBoard : MonoBehaviour
{
	public enum Suits { Clubs, Diamonds, Hearts, Spades }
	public enum CardNames { Ace, Two, Three, Four, Five, Six, Seven, Eight, Nine, Ten, Jack, Queen, King }

	public static readonly Vector2[] Directions = { Vector2.up, Vector2.down, Vector2.left, Vector2.right };

	// Raised with true for the large card atlas, false for the normal one.
	public static event System.Action<bool> cardAtlasChanged;

	const float SlideTimePerCell = 0.1f;
	const int PointsPerCard = 100;
	// A scored stack rises to this height above the board, fading over the last part of the way.
	const float ScoreTop = 1000f;
	const float ScoreSpeed = 600f;
	const float ScoreFade = 300f;

	public PlayingCard cardTemplate;
	// One total for each cell, at x + 4 * y.
	public StackValue[] stackValues;
	public UIAtlas normalAtlas;
	public UIAtlas largeAtlas;

	[HideInInspector]
	public bool demoMode;
	[HideInInspector]
	public bool validSlide;
	[HideInInspector]
	public List<PlayingCard> updatedCardGamePieces;

	PlayingCard[] grid;
	List<PlayingCard> slidingCards;
	List<int> deck;
	Vector2 slideDirection;
	float slideTime;
	bool isSliding;

	void Awake ()
	{
		// Set up here rather than in Start: CardsOverlayManager.Start resets the board, and this
		// Start may not have run by then.
		grid = new PlayingCard[16];
		updatedCardGamePieces = new List<PlayingCard>();
		slidingCards = new List<PlayingCard>();
		deck = new List<int>();
	}

	static int cellIndex (Vector2 cell)
	{
		return (int)cell.x + 4 * (int)cell.y;
	}

	public PlayingCard getCardGamePiece (Vector2 cell)
	{
		return grid[cellIndex(cell)];
	}

	public void setCardGamePiece (Vector2 cell, PlayingCard card)
	{
		grid[cellIndex(cell)] = card;
	}

	public void setStackValue (Vector2 cell, int value)
	{
		stackValues[cellIndex(cell)].stackValue = value;
	}

	public void resetCardGameBoard (bool demo)
	{
		isSliding = false;
		// Stacks still floating up go too, so their points never reach the new game.
		foreach (PlayingCard card in GetComponentsInChildren<PlayingCard>()) {
			Destroy(card.gameObject);
		}
		for (int i = 0; i < grid.Length; i++) {
			grid[i] = null;
			stackValues[i].stackValue = 0;
		}
		demoMode = demo;
		if (!demo) {
			GameHUDManager.ResetScore();
		}
		newDeck();
		dealCard();
		dealCard();
	}

	// Cards are drawn at random from what is left, which is the same as dealing from a shuffled deck.
	void newDeck ()
	{
		deck.Clear();
		for (int i = 0; i < 52; i++) {
			deck.Add(i);
		}
	}

	void dealCard ()
	{
		List<Vector2> emptyCells = new List<Vector2>();
		for (int i = 0; i < grid.Length; i++) {
			if (grid[i] == null) {
				emptyCells.Add(new Vector2(i % 4, i / 4));
			}
		}
		if (emptyCells.Count == 0) {
			return;
		}
		if (deck.Count == 0) {
			newDeck();
		}
		Vector2 cell = emptyCells[Random.Range(0, emptyCells.Count)];
		int drawn = Random.Range(0, deck.Count);
		GameObject go = NGUITools.AddChild(gameObject, cardTemplate.gameObject);
		go.SetActive(true);
		go.transform.localPosition = new Vector3(cell.x * 180, cell.y * 180, 0);
		PlayingCard card = go.GetComponent<PlayingCard>();
		// The cell is set before the index, since setting the index writes that cell's total.
		card.currentGridPosition = cell;
		card.cardIndex = deck[drawn];
		deck.RemoveAt(drawn);
		setCardGamePiece(cell, card);
		// Dealt face-down, it flips face-up on its first Update.
		card.animateFlip = true;
		card.isFaceDown = false;
	}

	public void SlideAllCards (Vector2 dir)
	{
		validSlide = false;
		// The controller sends keys in every mode; only the demo and a game in play slide, and not
		// while a slide is still moving.
		if (isSliding || !(demoMode || CardsOverlayManager.GameMode == GameMode.playing)) {
			return;
		}
		updatedCardGamePieces.Clear();
		foreach (PlayingCard card in grid) {
			if (card != null) {
				card.didUpdate = false;
			}
		}
		slideDirection = dir;
		slideTime = 0;
		// SetupSlide sets validSlide, so the demo can read it as soon as this returns.
		isSliding = setupSlides();
	}

	// Calls SetupSlide on every stack, starting from the edge the slide moves toward, so that the
	// cells it leaves are free for the stacks behind; returns whether any stack moves.
	bool setupSlides ()
	{
		slidingCards.Clear();
		bool towardEnd = slideDirection.x + slideDirection.y > 0;
		for (int i = 0; i < 4; i++) {
			int line = towardEnd ? 3 - i : i;
			for (int j = 0; j < 4; j++) {
				PlayingCard card = getCardGamePiece(slideDirection.x != 0 ? new Vector2(line, j) : new Vector2(j, line));
				if (card != null) {
					card.SetupSlide(slideDirection);
					if (card.isSliding) {
						slidingCards.Add(card);
					}
				}
			}
		}
		return slidingCards.Count > 0;
	}

	void Update ()
	{
		if (!isSliding) {
			return;
		}
		slideTime += Time.deltaTime / SlideTimePerCell;
		foreach (PlayingCard card in slidingCards) {
			card.UpdateSlide(slideTime);
		}
		// Each step moves the stacks one cell; they go on until none can move.
		if (slideTime >= 1f) {
			slideTime = 0;
			if (!setupSlides()) {
				isSliding = false;
				endSlide();
			}
		}
	}

	void endSlide ()
	{
		foreach (PlayingCard card in updatedCardGamePieces) {
			if (card.stackValue == 21) {
				scoreStack(card);
			} else {
				JellyWobble wobble = card.GetComponent<JellyWobble>();
				if (wobble != null) {
					wobble.startWobble = true;
				}
			}
		}
		dealCard();
		if (!canMove()) {
			if (demoMode) {
				resetCardGameBoard(true);
			} else {
				CardsOverlayManager.GameMode = GameMode.gameOver;
				CardsOverlayManager.ShowGameOver();
			}
		}
	}

	// The stack leaves the grid and floats up; its points count when it reaches the top.
	void scoreStack (PlayingCard card)
	{
		setCardGamePiece(card.currentGridPosition, null);
		setStackValue(card.currentGridPosition, 0);
		card.scoreValue = card.stackDepth * PointsPerCard;
		FloatUp floatUp = card.gameObject.AddComponent<FloatUp>();
		floatUp.maxYPosition = ScoreTop;
		floatUp.verticalSpeed = ScoreSpeed;
		floatUp.alphaFadeStart = ScoreFade;
		floatUp.adjustXToZero = true;
		floatUp.destroyIfOffscreen = true;
		floatUp.scoreValue = card.scoreValue;
		floatUp.onAutoDestroy = GameHUDManager.AddScore;
		EffectManager.PlayEffect(EffectManager.STARSEFFECT, card.transform.localPosition);
	}

	// A stack can move when a neighbouring cell is empty, or holds a stack that would take it within
	// 21 and 4 cards.
	bool canMove ()
	{
		for (int i = 0; i < grid.Length; i++) {
			if (grid[i] == null) {
				continue;
			}
			foreach (Vector2 dir in Directions) {
				Vector2 cell = new Vector2(i % 4, i / 4) + dir;
				if (cell.x < 0 || cell.x >= 4 || cell.y < 0 || cell.y >= 4) {
					continue;
				}
				PlayingCard other = getCardGamePiece(cell);
				if (other == null || (other.stackValue + grid[i].stackValue <= 21 && other.stackDepth + grid[i].stackDepth <= 4)) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The options page's large-cards toggle: sets the atlas of the template's and every card's
	/// sprites, and lets the totals resize.
	/// </summary>
	public void setLargeCards (bool large)
	{
		UIAtlas atlas = large ? largeAtlas : normalAtlas;
		setAtlas(cardTemplate, atlas);
		foreach (PlayingCard card in GetComponentsInChildren<PlayingCard>()) {
			setAtlas(card, atlas);
		}
		if (cardAtlasChanged != null) {
			cardAtlasChanged(large);
		}
	}

	static void setAtlas (PlayingCard card, UIAtlas atlas)
	{
		card.faceSprite.atlas = atlas;
		card.backgroundSprite.atlas = atlas;
		card.backingSprite.atlas = atlas;
	}
}
