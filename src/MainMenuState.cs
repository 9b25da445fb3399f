/// <summary>
/// Screens within the main menu, numbered explicitly from 0 to 2.
/// </summary>
public enum MainMenuState {

	Main = 0,
	WorldList = 1,
	Loading = 2,
}
