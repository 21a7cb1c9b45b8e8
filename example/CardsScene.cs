// The engine's part, not the game's: builds in code what the scene file would hold, with every
// inspector field that the scripts read, runs its frames and prints its screen as text.
using System;
using System.Linq;
using System.Text;
using UnityEngine;

public class CardsScene
{
	public const float FrameTime = 1f / 60f;

	public GameObject root;
	public CardsOverlayManager overlay;
	public CardsGameBoard board;
	public GameObject dragArea;
	public GameObject effects;

	public CardsScene ()
	{
		PlayerLoop.Clear();
		root = new GameObject("UI Root");
		// Everything is set up before the first Awake, as when a scene loads.
		root.SetActive(false);
		root.AddComponent<UIRoot>().manualHeight = 1280;
		PBInfo.MainUICamera = root.AddComponent<Camera>();
		PBInfo.MainUICamera.aspect = 9f / 16f;
		// Templates sit under an inactive object, out of the running scene, as prefabs do.
		GameObject prefabs = Child(root, "Prefabs");
		prefabs.SetActive(false);

		// First, so that the best score is loaded before the title page shows it.
		GameHUDManager hud = Add<GameHUDManager>(root, "HUD");
		hud.scoreLabel = Add<UILabel>(hud.gameObject, "Score");

		board = Add<CardsGameBoard>(root, "Board");
		board.stackValues = new StackValue[16];
		for (int i = 0; i < 16; i++) {
			StackValue total = Add<StackValue>(board.gameObject, "Total");
			total.transform.localPosition = new Vector3(i % 4 * 180, i / 4 * 180, 0);
			total.valueLabel = total.gameObject.AddComponent<UILabel>();
			board.stackValues[i] = total;
		}
		board.normalAtlas = Add<UIAtlas>(prefabs, "Cards Atlas");
		board.largeAtlas = Add<UIAtlas>(prefabs, "Large Cards Atlas");
		PlayingCard card = board.cardTemplate = Add<PlayingCard>(prefabs, "Card");
		card.gameObject.SetActive(false);
		card.panel = card.gameObject.AddComponent<UIPanel>();
		card.faceSprite = Add<UISprite>(card.gameObject, "Face");
		card.backgroundSprite = Add<UISprite>(card.gameObject, "Background");
		card.backingSprite = Add<UISprite>(card.gameObject, "Backing");
		card.faceSprite.gameObject.SetActive(false);
		card.backgroundSprite.gameObject.SetActive(false);
		foreach (UISprite sprite in new[] { card.faceSprite, card.backgroundSprite, card.backingSprite }) {
			sprite.atlas = board.normalAtlas;
		}
		JellyWobble wobble = card.gameObject.AddComponent<JellyWobble>();
		wobble.scaleFactor = new[] { 1.2f, 0.9f };
		wobble.wobbleDuration = 0.3f;
		wobble.jellySquash = true;

		overlay = Add<CardsOverlayManager>(root, "Overlay");
		overlay.cardsGameBoard = board;
		overlay.titlePanel = Add<UIPanel>(overlay.gameObject, "Title Panel");
		overlay.mainTitleLabel = Add<UILabel>(overlay.titlePanel.gameObject, "Title");
		overlay.overTitleLabel = Add<UILabel>(overlay.titlePanel.gameObject, "Over Title");
		overlay.highscoreLabel = Add<UILabel>(overlay.titlePanel.gameObject, "High Score");
		overlay.gameButtonsPanel = Add<UIPanel>(overlay.gameObject, "Game Buttons");
		overlay.pauseButton = Child(overlay.gameObject, "Pause Button");
		overlay.pausePanel = Add<UIPanel>(overlay.gameObject, "Pause Panel");
		overlay.resultsPanel = Add<UIPanel>(overlay.gameObject, "Results Panel");
		overlay.scoreDisplay = Add<UILabel>(overlay.resultsPanel.gameObject, "Results");
		overlay.scoreDisplay.gameObject.AddComponent<FlashWidget>().flashSpeed = 0.25f;
		overlay.optionsPanel = Add<UIPanel>(overlay.gameObject, "Options Panel");
		overlay.tutorialPanel = Add<UIPanel>(overlay.gameObject, "Tutorial Panel");
		overlay.tutorialScrollView = Add<UIScrollView>(overlay.tutorialPanel.gameObject, "Scroll View");
		overlay.tutorialScrollView.gameObject.AddComponent<UIPanel>();
		overlay.tutorialGridView = Add<UIGrid>(overlay.tutorialScrollView.gameObject, "Grid");
		overlay.tutorialGridView.gameObject.AddComponent<UICenterOnChild>();
		for (int i = 1; i <= 3; i++) {
			Child(overlay.tutorialGridView.gameObject, "Page " + i);
		}

		dragArea = Child(root, "Drag Area");
		dragArea.AddComponent<CardsGameController>();

		MessageManager messages = Add<MessageManager>(root, "Messages");
		messages.messagePanel = messages.gameObject.AddComponent<UIPanel>();
		messages.labelPrefab = Add<UILabel>(prefabs, "Message");
		messages.offScreenLocation = Child(messages.gameObject, "Off Screen").transform;
		messages.offScreenLocation.localPosition = new Vector3(0, 900, 0);

		// Blank placeholders for the skull, stars and bonus-life effects.
		effects = Child(root, "Effects");
		effects.AddComponent<EffectManager>().effectObjects = new[] {
			Child(effects, "Skull"), Child(effects, "Stars"), Child(effects, "Bonus Life") };

		root.SetActive(true);
	}

	static GameObject Child (GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static T Add<T> (GameObject parent, string name) where T : Component, new()
	{
		return Child(parent, name).AddComponent<T>();
	}

	public void Run (float seconds)
	{
		for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) {
			PlayerLoop.RunFrame(FrameTime);
		}
	}

	// A drag over the controller's object, then the finger lifted a frame later.
	public void Drag (float dx, float dy)
	{
		dragArea.SendMessage("OnDrag", new Vector2(dx, dy));
		Run(FrameTime);
		dragArea.SendMessage("OnDragEnd");
	}

	public PlayingCard StackAt (int x, int y)
	{
		return board.getCardGamePiece(new Vector2(x, y));
	}

	public static string Describe (PlayingCard stack)
	{
		string text = "";
		for (PlayingCard card = stack; card != null; card = card.nextCard) {
			text += (text == "" ? "" : "+") + (card.faceSprite.gameObject.activeSelf
				? "A,2,3,4,5,6,7,8,9,10,J,Q,K".Split(',')[(int)card.rank] + "cdhs"[(int)card.suit] : "##");
		}
		return text;
	}

	// The screen as text, in place of the renderer.
	public string Render ()
	{
		StringBuilder screen = new StringBuilder();
		string panels = string.Join(", ", Enumerable.Range(0, overlay.transform.childCount)
			.Select(overlay.transform.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.name));
		screen.AppendLine("=== " + CardsOverlayManager.GameMode + (board.demoMode ? " (demo)" : "") + " | " + panels);
		foreach (UILabel label in root.GetComponentsInChildren<UILabel>()) {
			FlashWidget flash = label.GetComponent<FlashWidget>();
			if (label.enabled && label.GetComponent<StackValue>() == null) {
				screen.AppendLine("  " + label.name + ": " + label.text.Replace("\n", " / ") + (flash != null && flash.isFlashing ? " (flashing)" : ""));
			}
		}
		if (AlertBoxDialog.OpenAlert != null) {
			screen.AppendLine("  alert: " + AlertBoxDialog.OpenAlert);
		}
		if (overlay.tutorialPanel.gameObject.activeSelf) {
			Transform grid = overlay.tutorialGridView.transform;
			screen.AppendLine("  tutorial pages at x = " + string.Join(", ", Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).localPosition.x))
				+ "; view at " + overlay.tutorialScrollView.transform.localPosition.x);
		}
		screen.AppendLine("  cards: " + board.cardTemplate.faceSprite.atlas.name + ", totals " + board.stackValues[0].valueLabel.height + " high");
		for (int y = 3; y >= 0; y--) {
			screen.Append("  |");
			for (int x = 0; x < 4; x++) {
				PlayingCard stack = StackAt(x, y);
				UILabel total = board.stackValues[x + 4 * y].valueLabel;
				string cell = stack == null ? "" : Describe(stack) + (total.enabled ? " =" + total.text : "");
				screen.Append(" " + cell.PadRight(17) + "|");
			}
			screen.AppendLine();
		}
		foreach (FloatUp rising in board.GetComponentsInChildren<FloatUp>()) {
			screen.AppendLine("  rising: " + Describe(rising.GetComponent<PlayingCard>()) + " +" + rising.scoreValue);
		}
		Transform[] shown = Enumerable.Range(0, effects.transform.childCount).Select(effects.transform.GetChild).Where(t => t.gameObject.activeSelf).ToArray();
		if (shown.Length > 0) {
			screen.AppendLine("  effects played: " + shown.Length + ", last " + shown[^1].name + " at " + shown[^1].localPosition);
		}
		return screen.ToString();
	}
}
