/*
 * Handles a card on a 4 by 4 board that can slide one cell and stack onto another card, tracking
 * the stack's blackjack-style total and flipping its face with an optional rotation. SetupSlide
 * checks a move and claims it, and UpdateSlide moves the card by a progress value; at 1 the card
 * either takes the empty cell or joins the stack already there. A stack is a linked list through
 * nextCard with totals kept on its head, and didUpdate stops a stack that has merged from moving
 * or taking another card.
 */
using UnityEngine;


public class PlayingCard : MonoBehaviour
{
	public const float flipDuration = 0.25f;

	public static CardsGameBoard cardsGameBoard;

	public CardsGameBoard.Suits suit;
	public CardsGameBoard.CardNames rank;
	public UISprite faceSprite;
	public UISprite backgroundSprite;
	public UISprite backingSprite;
	public UIPanel panel;
	
	public PlayingCard nextCard;
	
	public bool isFaceDown;
	public bool animateFlip;
	
	public int aceCount;
	
	public Vector2 currentGridPosition;
	
	[HideInInspector]
	public Vector3 destinationGridPosition;
	[HideInInspector]
	public bool isSliding;
	[HideInInspector]
	public bool didUpdate;
	[HideInInspector]
	public bool freezePanelDepth;

	[HideInInspector]
	public int scoreValue;
	
	bool lastFaceDown;
	bool isAnimating;
	
	int _stackValue;
	public int stackDepth;
		
	bool issuedWarning;

	/// <summary>
	/// Rank ordinal 0 counts as 1 (the ace), ordinals up to 9 add one, and every higher rank counts
	/// 10.
	/// </summary>
	public int cardValue {
		get {
			if ((int)rank < 10) {
				return (int)rank + 1;
			}
			return 10;
		}
	}
	
	/// <summary>
	/// An ace counts 11 only when that makes exactly 21; e.g. ace plus king holds 11 and reads 21,
	/// while ace, 5 and 3 stays 9.
	/// </summary>
	public int stackValue {
		get {
			if (aceCount > 0 && _stackValue + 10 == 21) {
				return 21;
			}
			return _stackValue;
		}
	}
	
	/// <summary>
	/// Each suit spans 13 indexes; setting 27 gives rank ordinal 1 and suit ordinal 2, then
	/// refreshes the sprite and totals.
	/// </summary>
	public int cardIndex {
		get { return ((int)suit * 13) + ((int)rank); }
		set {
			rank = (CardsGameBoard.CardNames)(value % 13);
			suit = (CardsGameBoard.Suits)(value / 13);
			updateCardFromRankAndSuit();
		}
	}
	
	void Awake ()
	{
		isFaceDown = true;
		lastFaceDown = true;
	}
	
	void Start ()
	{
		if (panel == null) {
			panel = GetComponent<UIPanel>();
		}
		updateCardFromRankAndSuit();
	}
	
	void updateCardFromRankAndSuit ()
	{
		// The sprite name is the lower-case suit and rank joined by an underscore, so the atlas
		// must follow that naming.
		string spriteName = suit.ToString().ToLower() + "_" + rank.ToString().ToLower();
		faceSprite.spriteName = spriteName;
		_stackValue = cardValue;
		recalcStackInfo();
	}

	public void SetupSlide (Vector2 slideDirection)
	{
		isSliding = false;
		if (didUpdate) {
			return;
		}
		Vector2 pos = currentGridPosition + slideDirection;
		// A target outside cells 0 to 3 is off the board, so the card stays put.
		if (pos.x < 0 || pos.x >= 4 || pos.y < 0 || pos.y >= 4) {
			return;
		}
		destinationGridPosition = pos;
		PlayingCard gamePiece = cardsGameBoard.getCardGamePiece(destinationGridPosition);
		if (gamePiece != null) {
			// A merge is refused when the totals pass 21, the target has already merged, or the
			// stack would exceed four cards; e.g. a 9 onto a 13 gives 22 and is refused.
			if (gamePiece.stackValue + stackValue > 21 || gamePiece.didUpdate || gamePiece.stackDepth + stackDepth > 4) {
				destinationGridPosition = currentGridPosition;
				return;
			}
		}
		// The cell is cleared once the move is accepted, so later checks in the same pass see it
		// empty.
		cardsGameBoard.setCardGamePiece(currentGridPosition, null);
		cardsGameBoard.setStackValue(currentGridPosition, 0);
		isSliding = true;
		cardsGameBoard.validSlide = true;
	}

	public override string ToString ()
	{
		return rank.ToString() + " of " + suit.ToString() + "(" + cardIndex + ")";
	}

	/// <summary>
	/// Appends to the tail, parents to the old tail and offsets 20 units right so the stack fans
	/// out, then recalculates on the head, marks it updated and records it in the board's updated
	/// list.
	/// </summary>
	public void AddCardToStack (PlayingCard oCard)
	{
		PlayingCard card = this;
		while (card.nextCard != null) {
			card = card.nextCard;
		}
		card.nextCard = oCard;
		oCard.transform.parent = card.transform;
		oCard.transform.localPosition = new Vector3(20, 0, 0);
		oCard.currentGridPosition = currentGridPosition;
		recalcStackInfo();
		didUpdate = true;
		if (cardsGameBoard != null && cardsGameBoard.updatedCardGamePieces != null) {
			cardsGameBoard.updatedCardGamePieces.Add(this);
		}
	}
	
	/// <summary>
	/// Walks the list from this card, setting panel depths by position unless this card has
	/// freezePanelDepth; the board cell gets the total only for stacks of two or more cards,
	/// otherwise 0.
	/// </summary>
	public void recalcStackInfo ()
	{
		int depth = 0;
		PlayingCard card = this;
		int val = 0;
		aceCount = 0;
		while (card != null) {
			if (!freezePanelDepth) {
				card.panel.depth = depth;
			}
			depth++;
			if (card.cardValue == 1) { aceCount++; }
			val += card.cardValue;
			card = card.nextCard;
		}
		stackDepth = depth;
		_stackValue = val;
		if (depth > 1) {
			cardsGameBoard.setStackValue(currentGridPosition, val);
		} else {
			cardsGameBoard.setStackValue(currentGridPosition, 0);
		}
	}
	
	public void UpdateSlide (float elapsedTime)
	{
		if (isSliding) {
			// Progress runs 0 to 1 at 180 units per cell; halfway from (1, 1) to (2, 1) sits at
			// (270, 180).
			Vector2 pos = Vector2.Lerp(currentGridPosition, destinationGridPosition, elapsedTime);
			this.transform.localPosition = new Vector3(pos.x * 180, pos.y * 180, 0);
			if (elapsedTime >= 1f) {
				isSliding = false;
				currentGridPosition = destinationGridPosition;
				PlayingCard gamePiece = cardsGameBoard.getCardGamePiece(currentGridPosition);
				if (gamePiece != null) {
					gamePiece.AddCardToStack(this);
					didUpdate = true;
				} else {
					cardsGameBoard.setCardGamePiece(currentGridPosition, this);
					recalcStackInfo();
				}
			}
		}
	}
	
	void checkFaceDown ()
	{
		// A change made while a flip animates is picked up on a later frame. Animated flips turn
		// 90 degrees edge-on, swap sprites there, then turn back, each half taking half of
		// flipDuration.
		if (lastFaceDown != isFaceDown && !isAnimating) {
			lastFaceDown = isFaceDown;
			if (isFaceDown) {
				if (!animateFlip) {
					hideFace();
				} else {
					isAnimating = true;
					TweenRotation tRot = TweenRotation.Begin(gameObject, flipDuration * 0.5f, Quaternion.Euler(0, 90, 0));
					tRot.AddOnFinished(hideFace);
				}
			} else {
				if (!animateFlip) {
					showFace();
				} else {
					isAnimating = true;
					TweenRotation tRot = TweenRotation.Begin(gameObject, flipDuration * 0.5f, Quaternion.Euler(0, 90, 0));
					tRot.AddOnFinished(showFace);
				}
			}
		}
	}
	
	void hideFace ()
	{
		backingSprite.depth = 100;
		backgroundSprite.depth = 0;
		faceSprite.depth = 1;
		backingSprite.gameObject.SetActive(true);
		backgroundSprite.gameObject.SetActive(false);
		faceSprite.gameObject.SetActive(false);
		if (isAnimating) {
			TweenRotation nrot = TweenRotation.Begin(gameObject, flipDuration * 0.5f, Quaternion.Euler(0, 0, 0));
			nrot.AddOnFinished(flipComplete);
		}
	}
	
	void showFace ()
	{
		backingSprite.depth = -1;
		backgroundSprite.depth = 0;
		faceSprite.depth = 1;
		backingSprite.gameObject.SetActive(false);
		backgroundSprite.gameObject.SetActive(true);
		faceSprite.gameObject.SetActive(true);
		if (isAnimating) {
			TweenRotation nrot = TweenRotation.Begin(gameObject, 0.5f * flipDuration, Quaternion.Euler(0, 0, 0));
			nrot.AddOnFinished(flipComplete);
		}
	}
	
	void flipComplete ()
	{
		isAnimating = false;
		TweenRotation rot = GetComponent<TweenRotation>();
		if (rot != null) {
			Destroy(rot);
		}
	}
	
	void Update ()
	{
		checkFaceDown();
	}
}
