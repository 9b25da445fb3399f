/*
 * Holds game-wide static settings and wraps calls into the Android Java layer. Awake sets
 * AndroidStudioProyect from the build type, and each native helper (ads, offer wall, achievements,
 * rewarded video, rating, sharing, state changes) checks that flag before creating the Java class
 * and calling one of its static methods, so a debug build makes no native calls. Per-screen
 * counters space out the ads. SetSDCardPath fixes the storage root and creates the worlds folder,
 * while CurrentWorld and gameState carry the chosen world and the play state from scene to scene.
 */
using UnityEngine;
using System;

public class GameSetup : MonoBehaviour {
	public const int AmountSlot = 8;


	#region Identifica el modelo de android
	/// <summary>
	/// Indica si es un proyecto dentro de Android Studio
	/// o si es un proyecto de unity sin android
	/// </summary>
	public static bool AndroidStudioProyect = false;
	#endregion



	public static MainMenuState mainMenuState;

	public static ControllerType Controller = ControllerType.Android_touch;


	/// <summary>
	/// Only CambiarEstado writes this, so the native side hears about every state change that goes
	/// through it.
	/// </summary>
	public static GameState gameState{ get; private set; }
	public static string SDCardPath = "/sdcard";
	public static String WorldsPath = "/WorldBuild/maps/";
	public static String TemplatesPath = "/WorldBuild/templates/";



	/// <summary>
	/// Static initializers run in text order, so SDCardPath and WorldsPath are already set here:
	/// the path is "/sdcard/WorldBuild/maps/Slot0/" and does not change when SetSDCardPath runs
	/// later.
	/// </summary>
	public static World CurrentWorld = new World (0, false, 5, 5, SDCardPath + WorldsPath + "Slot0/", null);


	public static float ResolutionX = 1280 ;
	public static float ResolutionY = 800;


	#region IDs de logros y clase para desbloquear logros
	/*
	 * Las constantes se toman desde google console
	 */
	public static string LOGRO_FIRST_PLAY = "ACHIEVEMENT_ID_FIRST_PLAY";
	public static string LOGRO_PUT_1000_BLOCK = "ACHIEVEMENT_ID_PUT_1000_BLOCK";
	public static string LOGRO_REMOVE_1000_BLOCK = "ACHIEVEMENT_ID_REMOVE_1000_BLOCK";
	public static string LOGRO_PLAY_10_MINUTOS = "ACHIEVEMENT_ID_PLAY_10_MINUTOS";
	public static string LOGRO_PLAY_30_MINUTOS = "ACHIEVEMENT_ID_PLAY_30_MINUTOS";
	#endregion
	
	private void Awake(){
		
		// Debug builds run without the native layer; release builds expect it to be there.
		if (Debug.isDebugBuild) {
			AndroidStudioProyect = false;
		
		}else{ 
			AndroidStudioProyect = true;
						
		}

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	#region publicidad
	/// <summary>
	///  publicidad es una clase que tiene muchas funciones estaticas para invocar
	/// los metodos nativos en android studio, por decirlo de una forma
	/// </summary>
	private static int contadorPublicidadMenu = 0;
	private static int contadorPublicidadInventario = 0;
	/// <summary>
	/// Starts at 1, not 0, so the first pause ad comes on the second call (1→2 no, 2→3 show and
	/// reset) and then on every third call.
	/// </summary>
	private static int contadorPublicidadPausa = 1;

	/// <summary>
	/// Muestra la publicidad de Management desde el menu.
	/// </summary>
	public static void MostrarPublicidadMenu(){
		contadorPublicidadMenu++;
		// Calls one and two only count; the third shows an ad and resets to 0.
		if(contadorPublicidadMenu>=3)
		{
			MostrarPublicidad ();
			contadorPublicidadMenu = 0;
		}
	}

	/// <summary>
	/// Muestra la publicidad de Management desde el inventario
	/// </summary>
	public static void MostrarPublicidadInventario(){
		contadorPublicidadInventario++;
		// The inventory ad shows on every sixth call.
		if(contadorPublicidadInventario>=6)
		{
			MostrarPublicidad ();
			contadorPublicidadInventario = 0;
		}	
	}

	/// <summary>
	/// Muestra la publicidad de Management desde pausa
	/// </summary>
	public static void MostrarPublicidadPausa(){
		contadorPublicidadPausa++;
		if(contadorPublicidadPausa>=3)
		{
			MostrarPublicidad ();
			contadorPublicidadPausa = 0;
		}	
	}



	/// <summary>
	/// Muestra la publicidad de Management
	/// </summary>
	private static void MostrarPublicidad(){
		if (AndroidStudioProyect) {
			AndroidJavaClass jc = new AndroidJavaClass ("com.game.LoadLibraries");
			jc.CallStatic ("CargarPublicidadUnity");
		}
	}
	#endregion

	/// <summary>
	/// Muestra el wall de AppiaAds
	/// admob: no aplicable
	/// </summary>
	public static void MostrarWall() {

		if (AndroidStudioProyect) {
			AndroidJavaClass jc = new AndroidJavaClass ("com.game.LoadLibraries");
			jc.CallStatic ("CargarWallUnity");
		}
	}



	#region GooglePlay LOGROS
	public static void SignInGooglePlay() {

		if (AndroidStudioProyect) {
			AndroidJavaClass jc = new AndroidJavaClass ("com.game.LoadLibraries");
			jc.CallStatic ("SignInGooglePlayUnity");
		}
	}

	public static void MostrarLogros() {
		if (AndroidStudioProyect) {
			AndroidJavaClass jc = new AndroidJavaClass ("com.game.LoadLibraries");
			jc.CallStatic ("MostrarLogrosUnity");
		}
	}
	
	public static void DesbloquearLogro(string codigo) {
		if (AndroidStudioProyect) {
			AndroidJavaClass jc = new AndroidJavaClass ("com.game.LoadLibraries");
			jc.CallStatic ("DesbloquearLogroUnity", codigo);
		}
	}
	#endregion
	#region videoreward
	public static void VideoReward(int reward){
		// Saved first because the native result arrives later through VideoRewardResult, which
		// reads this field.
		rewardSelected = reward;
		if (AndroidStudioProyect) {
			Debug.Log ("Reward " + reward);
			AndroidJavaClass jc = new AndroidJavaClass ("com.game.LoadLibraries");
			jc.CallStatic ("VideoRewardUnity");
		}else{
			Debug.Log ("Reward debug");
			// Without the native layer, the reward is granted at once. This needs an object named
			// "GameSetup" with this component in the scene.
			GameObject.Find("GameSetup").GetComponent<GameSetup>().VideoRewardResult("true");
		}
	}

	private static int rewardSelected;

	/// <summary>
	/// Only the exact string "true" unlocks the saved tab; any other reply is ignored.
	/// </summary>
	public void VideoRewardResult(string complete){
		if (complete.CompareTo ("true") == 0) {
			UIControl.Instance.UnlockTabCorrect (rewardSelected);
		}
	}
	#endregion

	#region links de compartir con amigos
	public static void RateGame() {

		if (AndroidStudioProyect) {
			AndroidJavaClass jc = new AndroidJavaClass ("com.game.LoadLibraries");
			jc.CallStatic ("RateGameUnity");
		}
	}
	
	public static void ShareApp() {
		if (AndroidStudioProyect) {
			AndroidJavaClass jc = new AndroidJavaClass ("com.game.LoadLibraries");
			jc.CallStatic ("ShareAppUnity", "This game is great", "Share", "Play Minebuild");
		}
		
		
	}
	
	public static void ShareScreenShot() {
		if (AndroidStudioProyect) {
		}
	}
	#endregion



	public void SetSDCardPath(string valor){
		SDCardPath = valor;

		
		Debug.Log (SDCardPath);
		
		string dirFilesPath = Application.persistentDataPath;


		
		Debug.Log (dirFilesPath);
		
		// An empty path falls back to the app's persistent data folder.
		if (SDCardPath == string.Empty)
			SDCardPath = dirFilesPath;
		
		Debug.Log (SDCardPath);

		if (!System.IO.Directory.Exists(SDCardPath+WorldsPath))
		{//No existe, lo crea
			// CreateDirectory also creates any missing parent folders on the way.
			System.IO.Directory.CreateDirectory(SDCardPath+WorldsPath);
		}
	}

	#region conection
	public static bool IsConnectedToInternet() {
		// Only NotReachable counts as offline; a carrier or wifi route counts as connected even if
		// no server answers.
		if(Application.internetReachability == NetworkReachability.NotReachable){
			return false;
		}else{
			return true;
		}
	} 
	#endregion

	public static void CambiarEstado(GameState estado){

		gameState = estado;

		if (AndroidStudioProyect) {
			AndroidJavaClass jc = new AndroidJavaClass ("com.game.LoadLibraries");

			// Loading and Pause send 0, Playing and Inventory send 1. Other states update
			// gameState but send nothing.
			switch (gameState) {
			case GameState.Loading:
			case GameState.Pause:
				jc.CallStatic ("CambiarEstadoUnity", 0);
				break;
			case GameState.Playing:
			case GameState.Inventory:
				jc.CallStatic ("CambiarEstadoUnity", 1);
				break;
			}
		}
	}

	


}
