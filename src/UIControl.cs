/*
 * Drives the in-game interface from GameSetup.gameState. While loading, it drains a progress bar
 * and switches to play once it empties. During play, inventory and pause, it opens and closes
 * screens on key presses, freezing time while a screen is open. At startup it builds the inventory
 * buttons from the map's block set and fills the quick-select slots. It also keeps the hand model
 * in step with the selected slot. Pausing saves the chunks, the position and a screenshot. Other
 * scripts reach it through the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIControl : MonoBehaviour {

	// Prefab que es un boton que contiene un bloque
	public GameObject BlockButtonPrefab;
	
	public UnityEngine.UI.Image ProgresBar;
	
	public CanvasGroup PanelLoading;
	public CanvasGroup PanelInventory;
	public CanvasGroup PanelPause;

	public GameObject CanvasInterfaceControls;
	public GameObject TutorialCanvas;
	
	// Se encarga de pintar las animaciones
	private Animator animator;
	/// <summary>
	/// Assigned in Awake; if more than one instance exists, the last one to wake wins.
	/// </summary>
	public static UIControl Instance;
	
	// Panel que contiene los bloques que se pueden usar estan en el inventario del medio
	public GameObject PanelInventoryBlocks1;
	public GameObject PanelInventoryBlocks2;
	public GameObject PanelInventoryObjects;
	public GameObject PanelInventoryFurniture;
	public GameObject PanelInventoryPlants;

	public Toggle AlwaysDayButton;

	// Panel que contiene los bloques que se puede usar del inventario rápido
	public GameObject PanelFastInventory;

	// Array que contiene los puntos del inventario rápido donde estan los bloques
	public BlockFastInventoryButton[] fastInventory;

	// Punto de la mano donde se pone el bloque que se debe usar
	public GameObject HandObject;

	// Slider de la sensibilidad para la dificultad de la camaraa al movel.
	public Slider SensitivitySlider;
	
	// Posicion dentro del fast inventory del bloque que estas usando.
	private int fastInventorySelected = 0;
	
	// Delegate de los botones seleccionados en los inventarios
	public BlockSelection SelectInventoryBlock;

	// Use this for initialization
	void Awake () {
		Instance = this;
		// variables Globales
		animator = GetComponent<Animator>();

		FadeEffect.Instance.FadeOut(0.00001f, false);

		// Needs Map.Instance and the fastInventory slots ready, because it fills the slots and the
		// hand immediately.
		LoadingInventoryBlocks();
	}

	void Update () {
		switch(GameSetup.gameState) {
		case GameState.Loading: 
			// A total of zero would divide by zero, so the bar only moves once generation reports
			// a total.
			if(TerrainGenerator.worldCompleteTotal != 0 ){

				// The fill falls from 1 to 0 as worldCompletePerc climbs to the total: 30 of 120
				// gives 3000 / 120 = 25, then 0.25, for a fill of 0.75.
				ProgresBar.fillAmount = 1f - TerrainGenerator.worldCompletePerc*100/TerrainGenerator.worldCompleteTotal/100f;
				if(ProgresBar.fillAmount == 0) {
					// Zeroing the total keeps the guard above false, so this transition cannot run
					// twice.
					TerrainGenerator.worldCompleteTotal = 0;
					FadeEffect.Instance.FadeIn(3, null);
					animator.SetTrigger("LoadingFadeOut");
					GameSetup.CambiarEstado(GameState.Playing);
					CanvasInterfaceControls.SetActive(true);
					CharacterInputController.Instance.LockPlayer(false);
					CharacterInputController.Instance.PlayerMesh.SetActive(true);
					Time.timeScale = 1;
					AlwaysDayButton.isOn = TOD.Instance.alwaysDay;

					PanelFastInventory.SetActive(true);
					// Highlights the first slot, matching fastInventorySelected starting at 0.
					PanelFastInventory.transform.GetChild(0).GetComponent<Animator>().SetTrigger ("Pressed");

					// The flag is stored before the help opens, so the help appears automatically
					// only once per stored preferences.
					if (PlayerPrefs.GetInt ("showHelpFirstTime", 0) == 0) {
						PlayerPrefs.SetInt ("showHelpFirstTime", 1);
						ShowHelp ();
					}
				}
			}
			break;
		case GameState.Playing:
			if(Input.GetButtonDown("Pause") || Input.GetKeyDown(KeyCode.Escape)) {
				Pause();
			}

			if(Input.GetButtonDown("Inventory")) {
				ShowInventory();
			}

			break;
		case GameState.Inventory:
			if(Input.GetButtonDown("Inventory") || Input.GetKeyDown(KeyCode.Escape)) {
				HideInventory();
			}
		break;
		case GameState.Pause:
			if(Input.GetButtonDown("Pause") || Input.GetKeyDown(KeyCode.Escape)) {
				Resume();
			}
		break;
		}
	}

	
	/// <summary>
	/// Genera todas las casillas en los inventarios con todos los bloques que hay disponibles en el juego.
	/// </summary>
	private void LoadingInventoryBlocks() {
		BlockSet blockSet = Map.Instance.GetBlockSet();
		BlockButton blockButtonTmp;

		Block[] blocks = blockSet.GetBlocks ();
		// The first fastInventory.Length blocks of the set fill the slots, so the set must hold at
		// least that many blocks.
		for (int i=0; i<fastInventory.Length; i++) {
			fastInventory[i].SetBlock(blocks[i]);
		}

		ChangeHandBlock ();

		// Generacion de todos los botones del inventario al jugador
		for(int i=0; i<blocks.Length; i++) {
			Block block = blocks[i];
			// A block whose tab matches none of these cases gets no button.
			switch(block.GetBlockPestania()){
			case BlockPestania.Blocks1:
				blockButtonTmp = Instantiate(BlockButtonPrefab).GetComponent<BlockButton>();
				blockButtonTmp.SetBlock(block);
				blockButtonTmp.transform.SetParent(PanelInventoryBlocks1.transform, false);
				break;
			case BlockPestania.Block2:
				blockButtonTmp = Instantiate(BlockButtonPrefab).GetComponent<BlockButton>();
				blockButtonTmp.SetBlock(block);
				blockButtonTmp.transform.SetParent(PanelInventoryBlocks2.transform, false);
				break;
			case BlockPestania.Object:
				blockButtonTmp = Instantiate(BlockButtonPrefab).GetComponent<BlockButton>();
				blockButtonTmp.SetBlock(block);
				blockButtonTmp.transform.SetParent(PanelInventoryObjects.transform, false);
				break;
			case BlockPestania.Furniture:
				blockButtonTmp = Instantiate(BlockButtonPrefab).GetComponent<BlockButton>();
				blockButtonTmp.SetBlock(block);
				blockButtonTmp.transform.SetParent(PanelInventoryFurniture.transform, false);
				break;
			case BlockPestania.Plants:
				blockButtonTmp = Instantiate(BlockButtonPrefab).GetComponent<BlockButton>();
				blockButtonTmp.SetBlock(block);
				blockButtonTmp.transform.SetParent(PanelInventoryPlants.transform, false);
				break;
			}

		}

		// Moves each panel's pre-existing first child after the generated buttons.
		// UnlockTabCorrect later destroys the last child of these same panels.
		PanelInventoryBlocks2.transform.GetChild (0).SetSiblingIndex (9999);
		PanelInventoryObjects.transform.GetChild (0).SetSiblingIndex (9999);
		PanelInventoryFurniture.transform.GetChild (0).SetSiblingIndex (9999);
		PanelInventoryPlants.transform.GetChild (0).SetSiblingIndex (9999);
	}

	/// <summary>
	/// Llama a la camara para realizar una foto y salvar los datos del mapa (SavePosition + SaveChunks).
	/// </summary>
	private void Save() {
		// Captures a square of side height/2, centred horizontally, starting height/4 up. At
		// 1920×1080 that is x = 690, y = 270, side 540. The callback saves the texture once it is
		// ready.
		Screenshot.Instance.TakeScreenShot( (Texture2D texture) => {
			StartCoroutine( MapSaverFactory.GetMapSaver().SaveScreenShot(GameSetup.CurrentWorld, texture) );
		}, new Rect((Screen.width/2)-Screen.height/4, Screen.height/4, Screen.height/2, Screen.height/2));

		// The chunks and the position are saved without waiting for the screenshot callback.
		ChunkSaver.SaveAll();
		StartCoroutine (MapSaverFactory.GetMapSaver().SavePosition()); // Para salvar la posición.


		// The pause panel's animation is triggered here, so Pause shows its panel through Save.
		animator.SetTrigger ("ShowPause");
	}

	/// <summary>
	/// Asigna a la mano el bloque seleccionado en el inventario rapido.
	/// </summary>
	private void ChangeHandBlock() {
		// Destroy is deferred until the end of the frame, so childCount stays stable while this
		// index loop runs.
		for (int i=0; i<HandObject.transform.childCount; i++) {
			Destroy(HandObject.transform.GetChild (i).gameObject);
		}
		// Prefab blocks clear the hand mesh and parent a hand prefab loaded by name. Other blocks
		// have their built mesh put straight into the hand.
		if(fastInventory[fastInventorySelected].block is PrefabBlock ) {
			HandObject.GetComponent<MeshFilter>().sharedMesh = null;
			GameObject clone = (GameObject) Instantiate(PrefabList.Load("ObjetosMano/Mano" + ((PrefabBlock) fastInventory[fastInventorySelected].block).GetPrefabName() ), HandObject.transform.position, HandObject.transform.rotation);
			clone.transform.SetParent(HandObject.transform, true);
			clone.transform.localScale = new Vector3(1, 1, 1);
		} else {
			HandObject.GetComponent<MeshFilter>().sharedMesh = fastInventory[fastInventorySelected].block.Build().ToMesh(null);
		}
		CharacterInputController.Instance.CalculoLuzPersonaje(true);
	}
	
	/// <summary>
	///	Callback para cuando se presiona encima de un bloque en el inventario.
	/// </summary>
	public void OnClickBlock(Block block) {
		// An inventory click replaces the block in the current quick slot rather than adding a
		// slot.
		fastInventory[fastInventorySelected].SetBlock(block);
		ChangeHandBlock();
		Builder.Instance.SetSelectedBlock(block);
		UpdateBlockSelected();
		// Listeners are optional; nothing is raised when none are attached.
		if (SelectInventoryBlock != null) {
			SelectInventoryBlock (block);
		}
	}
	
	public void ShowInventory() {
		GameSetup.CambiarEstado (GameState.Inventory);
		// A time scale of 0 freezes time-based updates while the inventory is open.
		Time.timeScale = 0;
		CharacterInputController.Instance.LockPlayer (true);
		animator.SetTrigger ("ShowInventory");
		CanvasInterfaceControls.SetActive(false);
			GameSetup.MostrarPublicidadInventario();
	}
	
	public void HideInventory() {
		GameSetup.CambiarEstado(GameState.Playing);
		Time.timeScale = 1;
		CharacterInputController.Instance.LockPlayer (false);
		animator.SetTrigger ("HideInventory");
		CanvasInterfaceControls.SetActive(true);
	}

	public void ShowHelp () {
		TutorialCanvas.SetActive (true);
		if (GameSetup.gameState == GameState.Pause) {
			// Opening help from the pause screen returns to play first.
			Resume ();
		}
	}

	public void MainMenu() {
		// The flag is cleared before leaving, and scene 1 loads only after the fade finishes.
		WorldGenerator.ExecuteBuildingThread = false;
		GameSetup.CambiarEstado(GameState.MainMenu);

		animator.SetTrigger("GoToMainMenu");
		PanelFastInventory.SetActive(false);
		FadeEffect.Instance.FadeOut (2, false, () => {
			Debug.Log ("Start Loading MainMenu");
			UnityEngine.SceneManagement.SceneManager.LoadScene(1);
		});
	}
	
	public void Pause() {
		// SetSensitivity stores the slider value unscaled in rotationSpeed.x, so reading it back
		// restores the slider position.
		SensitivitySlider.value = CharacterInputController.Instance.rotationSpeed.x;
		Time.timeScale = 0;
		GameSetup.CambiarEstado(GameState.Pause);
		CharacterInputController.Instance.LockPlayer (true);
		CanvasInterfaceControls.SetActive(false);
		PanelFastInventory.SetActive(false);
		CharacterInputController.Instance.PlayerMesh.SetActive(false);
		// Every pause also saves the world.
		Save();

		GameSetup.MostrarPublicidadPausa();
	}
	
	public void Resume() {
		GameSetup.CambiarEstado(GameState.Playing);
		CharacterInputController.Instance.LockPlayer (false);
		animator.SetTrigger ("HidePause");
		Time.timeScale = 1;
		CanvasInterfaceControls.SetActive(true);
		ActivePanelFastInventory ();
		
	}

	private void ActivePanelFastInventory() {
		PanelFastInventory.SetActive (true);
		fastInventory [fastInventorySelected].GetComponent<Animator> ().SetTrigger ("Pressed");
		CharacterInputController.Instance.PlayerMesh.SetActive (true);
	}
	/// <summary>
	/// Callback para cuando se cambia el bloque seleccionado en el inventario rápido.
	/// </summary>
	public void ChangeFastInventorySelected(int selected) {
		// Clamps the index to 0 to 3, so only four slots can be reached. Choosing the current slot
		// again does nothing.
		if (selected < 0) {
			selected = 0;
		}
		if (selected > 3) {
			selected = 3;
		}
		if (selected != fastInventorySelected) {
			fastInventory[fastInventorySelected].GetComponent<Animator>().SetTrigger ("Deselected");
			fastInventorySelected = selected;
			fastInventory [fastInventorySelected].GetComponent<Animator> ().SetTrigger ("Pressed");
			Builder.Instance.SetSelectedBlock (fastInventory[selected].block);
			// Highlights only matter while the inventory is open; UpdateAnimatorInventory
			// refreshes them when a panel becomes enabled.
			if (GameSetup.gameState == GameState.Inventory) {
				UpdateBlockSelected ();
			}
			ChangeHandBlock ();
		}
	}
	
	/// <summary>
	///	Activa que siempre sea de día.
	/// </summary>
	public void AlwaysDay(bool value) {
		TOD.Instance.alwaysDay = value;
	}
	
	public void UpdateBlockSelected () {
		GameObject panel = null;
		// If several panels are active, the last one checked wins; if none is active, nothing
		// changes.
		if(PanelInventoryBlocks1.activeSelf){
			panel = PanelInventoryBlocks1;
		}
		if(PanelInventoryBlocks2.activeSelf){
			panel = PanelInventoryBlocks2;
		}
		if(PanelInventoryObjects.activeSelf){
			panel = PanelInventoryObjects;
		}
		if(PanelInventoryFurniture.activeSelf){
			panel = PanelInventoryFurniture;
		}
		if(PanelInventoryPlants.activeSelf){
			panel = PanelInventoryPlants;
		}
		if(panel != null) {
		BlockButton[] buttons = panel.GetComponentsInChildren<BlockButton> ();
			for (int i=0; i < buttons.Length; i++) {
				// Matching is by block type, so every button of the held type is highlighted.
				if (buttons [i].GetBlock().GetBlockType() == fastInventory [fastInventorySelected].block.GetBlockType()) {
					buttons [i].GetComponent<Animator> ().SetBool ("Deselected", false);
					buttons [i].GetComponent<Animator> ().SetBool ("Selected", true);
				} else {
					buttons [i].GetComponent<Animator> ().SetBool ("Selected", false);
					buttons [i].GetComponent<Animator> ().SetBool ("Deselected", true);
				}
			}
		}
	}
	
	public EnumBlocks GetBlockActive () {
		return fastInventory[fastInventorySelected].block.GetBlockType();
	}
	
	public void UnlockTab(int index) {
			// GameSetup.VideoReward receives the tab index; UnlockTabCorrect expects the same 0 to
			// 3 numbering.
			GameSetup.VideoReward(index);
	}

	public void UnlockTabCorrect (int index) {
		switch(index) {
		case 0:
			// PanelInventoryBlocks2
			Destroy(PanelInventoryBlocks2.transform.GetChild(PanelInventoryBlocks2.transform.childCount - 1).gameObject);
			break;
		case 1:
			// PanelInventoryObjects
			Destroy(PanelInventoryObjects.transform.GetChild(PanelInventoryObjects.transform.childCount - 1).gameObject);
			break;
		case 2:
			// PanelInventoryFurniture
			Destroy(PanelInventoryFurniture.transform.GetChild(PanelInventoryFurniture.transform.childCount - 1).gameObject);
			break;
		case 3:
			// PanelInventoryPlants
			Destroy(PanelInventoryPlants.transform.GetChild(PanelInventoryPlants.transform.childCount - 1).gameObject);
			break;
		}
	}

	public void SetSensitivity (float value) {
		// The vertical speed is 0.7 times the value: 2 gives x = 2 and y = 1.4. Only x is
		// persisted.
		CharacterInputController.Instance.rotationSpeed.x = 1 * value;
		CharacterInputController.Instance.rotationSpeed.y = 0.7f * value;
		PlayerPrefs.SetFloat ("rotationSpeed2", CharacterInputController.Instance.rotationSpeed.x);
	}
	/// <summary>
	/// Any other state, such as pause or loading, ignores the toggle.
	/// </summary>
	public void ToggleInventory () {
		if (GameSetup.gameState == GameState.Playing) {
			ShowInventory ();
		} else if (GameSetup.gameState == GameState.Inventory) {
			HideInventory ();
		}
	}
}
