/// <summary>
/// Each method asks Preloader to load one fixed scene name, so each screen switch goes through a
/// single call.
/// </summary>
public static class UI {
	
	public static void MainMenu() {
		Preloader.Load("MainMenu");
	}
	
	public static void LevelSelection() {
		Preloader.Load("LevelSelection");
	}
	
	public static void GhostBuster() {
		Preloader.Load("GhostBusterAR");
	}
	
	public static void Fail() {
		Preloader.Load("Fail");
	}
	
	public static void Win() {
		Preloader.Load("Win");
	}
}
