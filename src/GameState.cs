/// <summary>
/// Top-level game states, from main menu through play to pause, numbered 0 to 4.
/// </summary>
public enum GameState {
	MainMenu = 0,
	Loading = 1,
	Playing = 2,
	Inventory = 3,
    Pause = 4,
}
