/*
 * Runs the main menu. Awake registers the singleton, blacks the screen with an almost instant fade
 * and fills the world slots, and Start fades back in over three seconds. Slots call back through
 * Instance to load or delete a world. Loading stores the world in GameSetup.CurrentWorld, reports
 * the Loading state and opens scene index 2.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;


public class MainMenuNew : MonoBehaviour {

	public GameObject WorldButtonPrefab;

	public Transform WorldSlotContainer;

	public DialogPanel DialogDelete;
	public GameObject JoystickMessage;

	private string ordenMundos;

	private List<World> worlds;

	public static MainMenuNew Instance;
	
	private void Awake ()
	{

		Instance = this;

		FadeEffect.Instance.FadeOut (0.00001f, false);

		worlds = new List<World>();

		LoadWorldsList();// carga los mundos

		
	}
	
	// Use this for initialization
	private void Start () {
		Debug.Log ("Loading Main Menu");

		FadeEffect.Instance.FadeIn (3f, null);

	}
	
	// Update is called once per frame
	private void Update () {

	}
	
	private void LoadWorldsList(){
		StartCoroutine (MapSaverFactory.GetMapSaver ().GetWorlds (worlds));

		// Each world goes to the container child at the same index, so the container needs at
		// least as many WorldSlot children as there are worlds.
		for (int i = 0; i < worlds.Count; i++) {
			WorldSlotContainer.GetChild(i).GetComponent<WorldSlot>().SetWorld(worlds[i]);
		}
	}
	
	public void LoadWorld(World world){
		GameSetup.CurrentWorld = world;
		GameSetup.CambiarEstado (GameState.Loading);

		SceneManager.LoadScene (2);//carga el mundo

	}
	
	public void DeleteWorld(World world) {
		StartCoroutine (MapSaverFactory.GetMapSaver().DeleteWorld(world));
	}

	public void ShowDialogDelete(ConfirmAction confirmAction) {
		DialogDelete.Show(confirmAction);
	}

	public void Quit() {
		Application.Quit();
	}

	public void MostarPublicidad(){
		GameSetup.MostrarPublicidadMenu ();
	}
}
