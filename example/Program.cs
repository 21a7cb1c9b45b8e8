// The start: does the engine's part. It builds the scene, runs frames of 1/60 s, turns each typed
// command into the key, drag or button tap it stands for, and prints the screen after it.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
	const string Commands = "commands: up, down, left, right, drag DX DY, new, pause, continue, restart, title, "
		+ "options, close, tutorial, hidetutorial, large on, large off, yes, no, rank N, wait S, quit";

	// Long enough for a slide, its new card's flip, and the controller to take keys again.
	const float Settle = 0.6f;

	public static void Main ()
	{
		CardsScene scene = new CardsScene();
		CardsOverlayManager o = scene.overlay;
		GameObject title = o.titlePanel.gameObject, pause = o.pausePanel.gameObject, options = o.optionsPanel.gameObject;
		GameObject gameButtons = o.gameButtonsPanel.gameObject;
		Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode> {
			["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow, ["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow };
		// Each button, the panels it shows on, and the handler it calls in the scene.
		Dictionary<string, (GameObject[] on, Action tap)> buttons = new Dictionary<string, (GameObject[], Action)> {
			["new"] = (new[] { title }, o.startNewGame),
			["pause"] = (new[] { o.pauseButton }, o.pauseTapped),
			["continue"] = (new[] { pause }, o.continueTapped),
			["restart"] = (new[] { gameButtons, pause }, o.restartGameTapped),
			["title"] = (new[] { gameButtons, pause }, o.returnToTitleTapped),
			["options"] = (new[] { title, pause }, o.showOptionsPage),
			["close"] = (new[] { options }, o.closeOptionsPage),
			["tutorial"] = (new[] { title }, o.showTutorialPanel),
			["hidetutorial"] = (new[] { o.tutorialPanel.gameObject }, o.hideTutorialPanel),
			["large on"] = (new[] { options }, () => scene.board.setLargeCards(true)),
			["large off"] = (new[] { options }, () => scene.board.setLargeCards(false)),
		};
		scene.Run(Settle);
		Console.WriteLine(Commands);
		Console.Write(scene.Render());
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			string command = string.Join(" ", words);
			float a = 0, b = 0;
			bool numbers = words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out a)
				&& (words.Length < 3 || float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b));
			if (command == "" ) {
				continue;
			} else if (command == "quit") {
				break;
			} else if (words[0] == "wait" && numbers) {
				scene.Run(a);
			} else if (AlertBoxDialog.OpenAlert != null && (command == "yes" || command == "no")) {
				AlertBoxDialog.PressButton(command == "yes" ? 1 : 0);
			} else if (AlertBoxDialog.OpenAlert != null) {
				Console.WriteLine("the alert is open: yes or no");
				continue;
			} else if (keys.TryGetValue(command, out KeyCode key)) {
				Input.PressKey(key);
			} else if (words[0] == "drag" && words.Length == 3 && numbers) {
				scene.Drag(a, b);
			} else if (words[0] == "rank" && numbers) {
				GameCenterManager.LeaderboardRanks[GameGlobal.PBLeaderboardIDs[0]] = (long)a;
				GameCenterManager.LeaderboardRanksUpdated = true;
			} else if (buttons.TryGetValue(command, out var button)) {
				if (!Array.Exists(button.on, panel => panel.activeSelf)) {
					Console.WriteLine("no " + command + " button on this screen");
					continue;
				}
				button.tap();
			} else {
				Console.WriteLine(Commands);
				continue;
			}
			scene.Run(Settle);
			// The demo may be mid-slide; the screen waits for its stacks to land.
			while (Array.Exists(scene.board.GetComponentsInChildren<PlayingCard>(), card => card.isSliding)) {
				scene.Run(CardsScene.FrameTime);
			}
			Console.Write(scene.Render());
		}
	}
}
