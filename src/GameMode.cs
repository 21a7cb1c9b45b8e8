/// <summary>
/// What the player is doing; CardsOverlayManager keeps it in step with the panels, and the board sets
/// gameOver when a real game ends.
/// </summary>
public enum GameMode
{
	titlePage,
	playing,
	paused,
	options,
	gameOver
}
