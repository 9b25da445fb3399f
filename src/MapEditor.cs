/*
 * A Unity component that runs an in-game block editor. Each frame it rebuilds a status-bar line
 * from the focused toolbar, turns left and right mouse clicks into an action of the chosen tool on
 * the current selection box, and records the horizontal direction the player faces. The
 * add/remove, replace, paste and import tools write blocks into chunk arrays through ReplaceBlock,
 * which queues each touched chunk; a batch that edits ends by starting Map's save coroutine over
 * that queue. Export and import share a text format stored as if viewed facing Z_PLUS: a size
 * line, then one "type,direction[,extras]" line per cell in x, y, z order.
 * currentPositionToReference and referencePositionToCurrent move cells between that frame and the
 * player's facing.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;

public class MapEditor : MonoBehaviour {
	/// <summary>
	/// The one editor prefab created by Show; OnDestroy sets it back to null so that a later Show
	/// instantiates a fresh copy.
	/// </summary>
	private static GameObject prefabInstance;

	private SelectionRendering selectionRendering;
	private InputReading inputReading;
	public bool showExportGUI = false;
	public bool showHelp = false;
	private string importFileName;
	private int importFileIndex = 0;
	public bool importToolSelected;
	private string[] importFiles;
	private Vector2 scrollPosition;

	private static MapEditor instance = null;
	public static MapEditor Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// Folder used both to write exports and to list import files; it ends in a slash because file
	/// names are appended to it directly.
	/// </summary>
	private string exportPath = GameSetup.SDCardPath + "/WorldBuild/exported/";
	private string exportFileName = string.Empty;

	/// <summary>
	/// Chooses the Replace filter and replacement: 1 finds slot 1 and puts slot 0, 2 finds Air and
	/// puts slot 0, 3 finds slot 0 and puts Air, and 0 or any other value finds slot 0 and puts
	/// slot 1.
	/// </summary>
	public int replaceMode;
	public string replaceDescription;
	public Text statusBarText;
	public InputField exportFileNameInput;
	/// <summary>
	/// While true, Update ignores mouse clicks entirely.
	/// </summary>
	public static bool locked = false;
	public static bool enabled = false;
	public static bool lockDigAndPut;
	/// <summary>
	/// Set by InputToGUI and cleared by InputToGame; while it is true, a left click acts only if
	/// the export field is showing.
	/// </summary>
	public static bool pausePlayer;
	/// <summary>
	/// paste writes the two mismatched sizes into slots 0 and 1 when a paste is refused.
	/// </summary>
	public static string[] debugArray = new string[10];
	public static int debugArrayInt = 0;
	public static bool disableBlocksBar = false;

	//Toolbar
	public Texture toolBarLeftBG;
	public Texture toolBarRightBG;
	public Texture arrow;
	public Texture exportWindowBG;
	public Texture importWindowBG;
	public int toolBarLeftItemsNumber;
	public bool showToolBarLeft;
	public bool showToolBarRight;
	public bool externalSelectionMode;

	//Mensaje
	public float legendTime = 0;
	/// <summary>
	/// legendText replaces the whole status line for as long as legendTime, in seconds, stays above
	/// zero; Update counts it down by the frame time.
	/// </summary>
	public string legendText = "";

	/// <summary>
	/// Float corner of the selection; each tool gets its integer start cell by adding 0.5 and then
	/// truncating or rounding, e.g. 2.7 gives 3.2 and then 3.
	/// </summary>
	public Vector3 selectionInitPoint = new Vector3();

	public byte currentCoordenate; //Eje de coordenadas actual (0 = x, 1 = y, 2 = z)

	/// <summary>
	/// Recomputed every frame in Update from the player's forward vector, and read by the rotations
	/// in paste, export and import.
	/// </summary>
	public BlockDirection currentDirection;
	private string[] selectionTypes = new string[] { "block", "column", "line x", "line z", "layer", "wall x", "wall z", "chunk" };
	/// <summary>
	/// The four horizontal facings in quarter-turn order; RotateBlockDirection counts steps through
	/// this array and wraps after index 3.
	/// </summary>
	private BlockDirection[] directionsArray = new BlockDirection[] { 
			BlockDirection.Z_PLUS,
			BlockDirection.X_PLUS,
			BlockDirection.Z_MINUS,
			BlockDirection.X_MINUS
		};
	/// <summary>
	/// Facing at Copy time; paste undoes this turn before applying the current facing.
	/// </summary>
	private BlockDirection copiedDirection;
	private Vector3i copiedSelectionSize; //Tamaño de selección copiada
	private bool replaceAir;

	/// <summary>
	/// Start cell of the copied region; paste reads the blocks from the live map here, so Copy
	/// stores only a region and not a snapshot of its contents.
	/// </summary>
	public Vector3i copiedInitPoint; //Punto inicial de la selección copiada
	private BlockData[,,] importedObjectBlocks;

	private List<string> importData = new List<string>();

	private Builder builder;
	public CharacterInputController characterInputController;

	/// <summary>
	/// ReplaceBlock enqueues a chunk only when newSave is set or the chunk differs from this one,
	/// so runs of blocks in the same chunk are not re-checked against the queue.
	/// </summary>
	private Vector3i lastModifiedChunk;
	private bool newSave;

	/// <summary>
	/// Values are compared against inputReading.toolBarLeftFocus, so their order must match the
	/// toolbar layout.
	/// </summary>
	public enum ToolBarLeftTools : int {
		copyPaste,
		addRemove,
		export,
		import,
		replace
	}
	public enum ToolBarRightTools : int {
		block,
		column,
		lineX,
		lineZ,
		layer,
		wallX,
		wallZ,
		chunk
	}
	/// <summary>
	/// Values 0, 1 and 2 match the inputReading.focus values that Update branches on.
	/// </summary>
	public enum ToolBar : int {
		left,
		blocks,
		right
	}
	// Use this for initialization
	void Awake () {
		// Sibling components; inputReading must be present because Awake writes its focus at once.
		selectionRendering = GetComponent<SelectionRendering> ();
		inputReading = GetComponent<InputReading> ();
		lockDigAndPut = true;
		Debug.Log ("no se ejecuta");
		showToolBarLeft = true;
		showToolBarRight = true;
		inputReading.focus = 0;
		// Scene-wide lookups; Update and the click handlers use both results without checking them
		// for null.
		builder = (Builder)FindObjectOfType (typeof(Builder));
		characterInputController = (CharacterInputController)FindObjectOfType (typeof(CharacterInputController));
		newSave = true;
		pausePlayer = false;

		//Ocultar inputField
		exportFileNameInput.gameObject.SetActive (false);
		importToolSelected = false;
	}

	void Start () {

	}

	// Update is called once per frame
	void Update () {
		//Barra de estado
		if (inputReading.focus == 0) { //toolBarLeft 
			// The status text is rebuilt from scratch every frame, so appending below never piles
			// up across frames.
			statusBarText.text = "Action Toolbar: ";

			switch (inputReading.toolBarLeftFocus) {
			case (int)ToolBarLeftTools.addRemove:
				statusBarText.text += " add / remove";
				break;
			case (int)ToolBarLeftTools.replace:
				// replaceDescription is rebuilt at the end of Update, so this shows the text built
				// on the previous frame.
				statusBarText.text += replaceDescription;
				break;
			case (int)ToolBarLeftTools.copyPaste:
				statusBarText.text += " copy / paste";
				break;
			case (int)ToolBarLeftTools.export:
				statusBarText.text += " export";
				break;
			case (int)ToolBarLeftTools.import:
				statusBarText.text += " import: " + importFileName;
				break;
			default:
				break;
			}

		} else if (inputReading.focus == 1) {
			// Needs fastInventory to hold at least four slots, each with a block.
			string fastInventoryNames = UIControl.Instance.fastInventory [0].block.GetName ();
			fastInventoryNames += ", " + UIControl.Instance.fastInventory [1].block.GetName ();
			fastInventoryNames += ", " + UIControl.Instance.fastInventory [2].block.GetName ();
			fastInventoryNames += ", " + UIControl.Instance.fastInventory [3].block.GetName ();

			statusBarText.text = "Blocks Toolbar: " + fastInventoryNames;

		} else if (inputReading.focus == 2) {
			statusBarText.text = "Selection Toolbar: ";
			switch (inputReading.toolBarRightFocus) {
			case (int)ToolBarRightTools.block:
				statusBarText.text += " block";
				break;
			case (int)ToolBarRightTools.chunk:
				statusBarText.text += " chunk";
				break;
			case (int)ToolBarRightTools.column:
				statusBarText.text += " column";
				break;
			case (int)ToolBarRightTools.layer:
				statusBarText.text += " layer";
				break;
			case (int)ToolBarRightTools.lineX:
				statusBarText.text += " line x";
				break;
			case (int)ToolBarRightTools.lineZ:
				statusBarText.text += " line z";
				break;
			case (int)ToolBarRightTools.wallX:
				statusBarText.text += " wall x";
				break;
			case (int)ToolBarRightTools.wallZ:
				statusBarText.text += " wall z";
				break;
			default:
				break;
			}
		}

		// While the export name field is open, the game stays paused with a free cursor, and the
		// hint is appended.
		if (showExportGUI) {
			InputToGUI ();
			statusBarText.text += ", Enter name, Click to save";
		}
		if (legendTime > 0) {
			statusBarText.text = legendText;
		}

		if (showExportGUI) {
			InputToGUI ();
		}

		if (legendTime>0) {
			legendTime -= Time.deltaTime;
		}

		// GetMouseButtonDown is true only on the frame of the press, so holding a button fires one
		// action.
		if (!locked) {
			if (Input.GetMouseButtonDown (0)) {
				ActionLeft ();
			}
			if (Input.GetMouseButtonDown (1)) {
				ActionRight ();
			}
		}


		// Snaps the player's look direction to a block direction; every rotation in this class
		// depends on it.
		currentDirection = Builder.GetDirection (characterInputController.transform.forward);

		// Mirrors the block choice in Replace, written as "find x put".
		replaceDescription = " replace: ";
		switch (replaceMode) {
		case 0:
			replaceDescription += UIControl.Instance.fastInventory [0].block.GetName ();
			replaceDescription += " x " + UIControl.Instance.fastInventory [1].block.GetName ();
			break;
		case 1:
			replaceDescription += UIControl.Instance.fastInventory [1].block.GetName ();
			replaceDescription += " x " + UIControl.Instance.fastInventory [0].block.GetName ();
			break;
		case 2:
			replaceDescription += " Air x " + UIControl.Instance.fastInventory [0].block.GetName ();
			break;
		case 3:
			replaceDescription += UIControl.Instance.fastInventory [0].block.GetName () +" x Air";
			break;
		default:
			break;
		}
	}

	void OnDestroy () {
		// Static flags outlive the object, so they are reset here; clearing prefabInstance lets
		// Show create the editor again.
		disableBlocksBar = false;
		lockDigAndPut = false;
		prefabInstance = null;
	}

	void OnGUI () {
	}

	public static void Show () {
		enabled = true;
		// Repeated calls reuse the live instance and only set the flag.
		if (prefabInstance == null) {
			prefabInstance = Instantiate (PrefabList.Load ("MapEditor"));
		}
	}


	//Acciones con los click izquierdo y derecho
	void ActionLeft () {
		Debug.Log ("action left");
		// Left clicks act only while the builder holds a Block; the is test is also false for
		// null.
		if (builder.GetSelectedBlock () is Block) {
			if (!pausePlayer || showExportGUI) {
				Debug.Log ("lblf: " + inputReading.toolBarLeftFocus.ToString ());
				switch (inputReading.toolBarLeftFocus) {
				case (int)ToolBarLeftTools.addRemove:
					EditBlocksBatch (true);
					break;
				case (int)ToolBarLeftTools.copyPaste:
					Copy ();
					break;
				case (int)ToolBarLeftTools.export:
					ShowExportGUI ();
					break;
				case (int)ToolBarLeftTools.import:
					// importFiles is filled by SelectImportTool; import runs only when that
					// listing found files.
					if (importFiles.Length > 0) {
						Import ();
					}
					break;
				case (int)ToolBarLeftTools.replace:
					Replace (false);
					break;
				default:
					break;
				}
			}
		}
	}
	void ActionRight () {
		// Right clicks skip the selected-block and pause checks; export and import have no
		// right-click action.
		switch (inputReading.toolBarLeftFocus) {
		case (int)ToolBarLeftTools.addRemove:
			EditBlocksBatch (false);
			break;
		case (int)ToolBarLeftTools.copyPaste:
			paste (false);
			break;
		case (int)ToolBarLeftTools.replace:
			Replace (true);
			break;
		default:
			break;
		}
	}

	//Acciones con la selección

	void EditBlocksBatch (bool remove) {
		// Left click passes true (remove) and right click false (add); placing a prefab is refused
		// with a legend instead.
		if (remove || !(builder.GetSelectedBlock () is PrefabBlock)) { //Si no está en modo remove no se puede añadir un prefab
			// Truncation after adding 0.5, e.g. x = 4.6 gives (int)5.1 = 5.
			int xInit = (int)(selectionInitPoint.x + 0.5f);
			int yInit = (int)(selectionInitPoint.y + 0.5f);
			int zInit = (int)(selectionInitPoint.z + 0.5f);
			Vector3i initPoint = new Vector3i (xInit, yInit, zInit);
			Vector3i selectionSize = new Vector3i (
				selectionRendering.actualSelectionSize.x,
				selectionRendering.actualSelectionSize.y, 
				selectionRendering.actualSelectionSize.z);
			newSave = true;

			Vector3i position = Vector3i.zero;

			BlockData bData = new BlockData ();

			// Loop bounds come from actualSelectionSize; a zero or negative axis makes the batch
			// do nothing.
			int iEnd = initPoint.x + selectionSize.x;
			int kEnd = initPoint.z + selectionSize.z;

			for (int i = initPoint.x; i < iEnd; i++) {
				for (int j = initPoint.y; j < initPoint.y + selectionSize.y; j++) {
					for (int k = initPoint.z; k < kEnd; k++) {

						position = new Vector3i (i, j, k);

						BlockDirection direction = BlockDirection.Z_PLUS;
						// Anchored blocks always point down; other blocks face back toward the
						// player, opposite the forward vector.
						if (builder.GetSelectedBlock ().IsAnchored ()) {
							direction = BlockDirection.Y_MINUS;
						} else {
							direction = Builder.GetDirection (-characterInputController.transform.forward);
						}
						bData = new BlockData (builder.GetSelectedBlock (), position, direction);

						// When remove is true, bData is ignored and the cell is cleared.
						ReplaceBlock(bData, position, remove); //Con modificación
					}
				}
			}
			// Started once after the whole batch, so each queued chunk is saved once and not once
			// per cell.
			StartCoroutine (Map.Instance.saveChunksInQueue ());
		} else if (!remove) {			
			// Reached only when adding with a prefab selected.
			legendText = "No se pueden colocar prefabs desde el Map Editor";
			legendTime = 2.0f;
		}
	}

	void Copy () {

		// Blocks are read at paste time, so any edits made to the source region after Copy appear
		// in the pasted result.
		copiedDirection = currentDirection;

		copiedSelectionSize = selectionRendering.actualSelectionSize; //Tamaño de selección copiada

		copiedInitPoint = new Vector3i (
			Mathf.RoundToInt(selectionInitPoint.x+0.5f),
			Mathf.RoundToInt(selectionInitPoint.y+0.5f),
			Mathf.RoundToInt(selectionInitPoint.z+0.5f)); //Punto inicial de la selección copiada

		legendText = "Selection copied";
		legendTime = 2.0f;
	}
	void Replace(bool replaceAir) {
		// Start cell uses rounding after adding 0.5, e.g. 2.7 gives 3.2 and then 3.
		int xInit = (int)Mathf.Round(selectionInitPoint.x+0.5f);
		int yInit = (int)Mathf.Round(selectionInitPoint.y+0.5f);
		int zInit = (int)Mathf.Round(selectionInitPoint.z+0.5f);
		Vector3i initPoint = new Vector3i(xInit, yInit, zInit);

		Block auxBlock, replaceBlock;
		BlockSet blockSet = Map.Instance.GetBlockSet();
		// These two lines set mode 0, which also serves as the fallback for any value the switch
		// does not list.
		auxBlock = blockSet.GetBlock (UIControl.Instance.fastInventory[0].block.GetBlockType ());
		replaceBlock = blockSet.GetBlock (UIControl.Instance.fastInventory[1].block.GetBlockType ());
		switch (replaceMode) {
		case 1:
			auxBlock = blockSet.GetBlock (UIControl.Instance.fastInventory [1].block.GetBlockType ()); //El bloque con el que hacer el filtro de reemplazo
			replaceBlock = blockSet.GetBlock (UIControl.Instance.fastInventory [0].block.GetBlockType ());
			break;
		case 2:
			auxBlock = blockSet.GetBlock (EnumBlocks.Air); //El bloque con el que hacer el filtro de reemplazo
			replaceBlock = blockSet.GetBlock (UIControl.Instance.fastInventory [0].block.GetBlockType ());
			break;
		case 3:
			auxBlock = blockSet.GetBlock (UIControl.Instance.fastInventory [0].block.GetBlockType ()); //El bloque con el que hacer el filtro de reemplazo
			replaceBlock = blockSet.GetBlock (EnumBlocks.Air);
			break;
		}

		// Prefab filters or replacements are ignored silently, with no legend shown.
		if (!(auxBlock is PrefabBlock) && !(replaceBlock is PrefabBlock)) {
			newSave = true;

			for(int i=initPoint.x; i<initPoint.x+ selectionRendering.actualSelectionSize.x; i++) {
				for(int j=initPoint.y; j<initPoint.y+selectionRendering.actualSelectionSize.y; j++) {
					for(int k=initPoint.z; k<initPoint.z+selectionRendering.actualSelectionSize.z; k++) {
						// Only cells holding the filter block change; every other cell in the box
						// is left as it is.
						if(Map.Instance.GetBlock(i, j, k).block == auxBlock) {
							// A null replacement clears the cell through ReplaceBlock's remove
							// branch instead of writing a BlockData.
							if(replaceBlock == null) {
								ReplaceBlock (new BlockData(), new Vector3i(i, j, k), true); //Con modificación

							} else {
								// This BlockData is built without a direction, unlike
								// EditBlocksBatch.
								BlockData bData = new BlockData (replaceBlock, new Vector3i (i, j, k));

								ReplaceBlock (bData, new Vector3i (i, j, k)); //Con modificación
							}
						}
					}
				}
			}
			StartCoroutine (Map.Instance.saveChunksInQueue ());
		}
	}
	void paste (bool importedObject) {
		Vector3i copiedSelectionModified = Vector3i.zero; //Modificado según la rotación

		copiedSelectionModified = copiedSelectionSize; //Modificado según la rotación

		// A quarter turn swaps width and depth, e.g. a 2,1,5 copy made facing X_PLUS is checked as
		// 5,1,2.
		if ((copiedDirection == BlockDirection.X_MINUS || copiedDirection == BlockDirection.X_PLUS)) { //Giro a 90 o -90
			copiedSelectionModified.x = copiedSelectionSize.z;
			copiedSelectionModified.z = copiedSelectionSize.x;
		}

		// The current selection must match the turned size exactly on every axis; otherwise
		// nothing is pasted.
		if (selectionRendering.selectionSize == copiedSelectionModified) {
			newSave = true;

			for (int i = 0; i < copiedSelectionSize.x; i++) {
				for (int j = 0; j < copiedSelectionSize.y; j++) {
					for (int k = 0; k < copiedSelectionSize.z; k++) {
						// Each copied cell is mapped into the Z_PLUS reference frame with the
						// copy's size and facing, then out to the current frame with the current
						// size and facing.
						Vector3i positionInReferenceSpace = currentPositionToReference (i, j, k, copiedSelectionSize, copiedDirection);
						Vector3i positionInCurrentSpace = referencePositionToCurrent (positionInReferenceSpace.x, positionInReferenceSpace.y, positionInReferenceSpace.z, selectionRendering.selectionSize, currentDirection);
						Vector3i pastePosition = new Vector3i (
							Mathf.RoundToInt (selectionInitPoint.x + 0.5f),
							Mathf.RoundToInt (selectionInitPoint.y + 0.5f),
							Mathf.RoundToInt (selectionInitPoint.z + 0.5f)) + positionInCurrentSpace;

						// Empty source cells are skipped, so they leave whatever is at the
						// destination in place.
						BlockData blockInCopiedPosition = Map.Instance.GetBlock (copiedInitPoint + new Vector3i (i, j, k));	
						if (blockInCopiedPosition.block != null) {
							// Turns the block's own facing by the same number of quarter steps as
							// the move from copiedDirection to currentDirection.
							BlockDirection pasteDirection = RotateBlockDirection (copiedDirection, blockInCopiedPosition.GetDirection (), currentDirection);
							blockInCopiedPosition.SetDirection (pasteDirection);

							//Condiciones especiales para modificar prefabs

							if (blockInCopiedPosition.block is PrefabBlock) {
								// Prefab blocks get a new BlockData at the paste position, and the
								// state of the old attached object is carried over.
								BlockData oldData = blockInCopiedPosition;
								EnumBlocks sBlock = oldData.block.GetBlockType ();
								blockInCopiedPosition = new BlockData (blockInCopiedPosition.block, pastePosition, pasteDirection, false);
								// Door types are recognised by a "Door" prefix in the enum name;
								// the length check keeps Substring(0, 4) in range.
								if (sBlock.ToString ().Length > 3 && sBlock.ToString ().Substring (0, 4) == "Door") {
									Door oldDoor = oldData.associatedObject.GetComponent<Door> ();
									bool abierto = oldDoor.open;
									bool clockwiseOpening = oldDoor.IsClockwiseOpening ();
									if (clockwiseOpening) {
										blockInCopiedPosition.associatedObject.GetComponent<Door> ().SetClockwiseOpening (pasteDirection);
									}
									if (abierto) {
										blockInCopiedPosition.associatedObject.GetComponent<Door> ().Open ();
									}
								} else if (sBlock == EnumBlocks.Switch) {
									// The switch's complement position is copied unchanged, in
									// world coordinates.
									Switch oldSwitch = oldData.associatedObject.GetComponent<Switch> ();
									Switch currentSwitch = blockInCopiedPosition.associatedObject.GetComponent<Switch> ();
									currentSwitch.complementPos = oldSwitch.complementPos;
									currentSwitch.hasLamp = oldSwitch.hasLamp;
								} else if (sBlock == EnumBlocks.Lamp) {
									// A lamp with a switch keeps its complement position; one
									// without a switch sets the Map's lamp-without-switch flag and
									// position instead.
									Lamp oldLamp = oldData.associatedObject.GetComponent<Lamp> ();
									Lamp currentLamp = blockInCopiedPosition.associatedObject.GetComponent<Lamp> ();
									currentLamp.on = oldLamp.on;
									if (oldLamp.hasSwitch) {
										currentLamp.complementPos = oldLamp.complementPos;
									} else {
										Map.lampWithoutSwitch = true;
										Map.lampPosition = pastePosition;
									}

									currentLamp.FixLight ();
								} else if (sBlock == EnumBlocks.GrowingTree) {
									GrowingTree oldGrowingTree = oldData.associatedObject.GetComponent<GrowingTree> ();
									int oldTime = oldGrowingTree.time;
									blockInCopiedPosition.associatedObject.GetComponent<GrowingTree> ().setTime (oldTime, pastePosition);
								}
							}

							ReplaceBlock (blockInCopiedPosition, pastePosition); //Con modificación
						}
					}
				}
			}
			StartCoroutine (Map.Instance.saveChunksInQueue ());
			legendText = "Pasted";
			legendTime = 2.0f;

		} else {
			// Shown when the selection does not match the turned copy size.
			legendText = "El tamaño de las selecciones no coincide";
			legendTime = 2.0f;

			debugArray [0] = "sr.ss: " + selectionRendering.selectionSize.ToString ();
			debugArray [1] = "rss: " + copiedSelectionModified.ToString ();
		}
	}

	public void ShowExportGUI () {
		// First call opens and focuses the name field; second call reads the name, closes the
		// field and exports.
		if (!showExportGUI) {
			exportFileNameInput.gameObject.SetActive (true);
			exportFileNameInput.Select ();
			exportFileNameInput.ActivateInputField ();
			showExportGUI = true;
		} else {
			exportFileName = exportFileNameInput.text;
			showExportGUI = false;
			exportFileNameInput.gameObject.SetActive (false);
			Export ();
		}
	}
	public void SelectImportTool () {
		// A missing folder gives an empty list, and NextImportFile then reports that no files were
		// exported.
		if (Directory.Exists (exportPath)) {
			importFiles = Directory.GetFiles (exportPath);
			// Advances from the current index, so with 3 files and index 0 the first pick is index
			// 1.
			NextImportFile (1);
		} else {
			importFiles = new string[0];
			NextImportFile (1);
		}
		importToolSelected = true;
	}
	public void NextImportFile (int jump) {
		importFileIndex += jump;
		// Only the upper end wraps, e.g. with 3 files index 2 plus 1 gives 3, and 3 % 3 = 0.
		if (importFileIndex >= importFiles.Length) {
			importFileIndex = importFiles.Length > 0 ? importFileIndex % importFiles.Length : 0;
		}
		if(importFiles.Length > 0){
			// Keeps the text after the last '/', because GetFiles returns paths that start with
			// exportPath.
			string[] auxSplit = importFiles[importFileIndex].Split (new char[] { '/' });
			importFileName = auxSplit [auxSplit.Length - 1];
			// Reloads importData and the import selection size for the newly chosen file.
			ReadImportData ();
		}else{
			importFileName = "no files exported";
		}
	}
	void InputToGUI () {
		// Pauses the game and frees the cursor so the name field can be typed in; InputToGame
		// reverses each step.
		pausePlayer = true;
		GameSetup.CambiarEstado(GameState.Pause);
		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.None;
	}
	public void InputToGame () {
		pausePlayer = false;
		GameSetup.CambiarEstado(GameState.Playing);
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
	}
	public void Export () {
		showExportGUI = false;
		InputToGame ();
		// An empty name saves as noname.dat.
		if (exportFileName == string.Empty) {
			exportFileName = "noname";
		}

		legendText = "Exportando";
		legendTime = 2.0f;


		StringBuilder stringBuilder = new StringBuilder ();

		// The grid is indexed in the reference frame, so the file does not depend on the direction
		// the exporter faced.
		BlockData[,,] exportBlocks2 = new BlockData[selectionRendering.selectionSize.x, selectionRendering.selectionSize.y, selectionRendering.selectionSize.z];
		// Header line "x,y,z", which ReadImportData parses into importSelectionSize.
		string dataString = selectionRendering.selectionSize.x.ToString () + ',';
		dataString += selectionRendering.selectionSize.y.ToString () + ',';
		dataString += selectionRendering.selectionSize.z.ToString ();
		stringBuilder.AppendLine (dataString);

		//punto inicial de lo exportado; el de la copia queda para pegar
		Vector3i exportInitPoint = new Vector3i (
			Mathf.RoundToInt (selectionInitPoint.x + 0.5f),
			Mathf.RoundToInt (selectionInitPoint.y + 0.5f),
			Mathf.RoundToInt (selectionInitPoint.z + 0.5f));
		// First pass gathers world cells from the start cell into their reference-frame slots.
		for (int i = 0; i < selectionRendering.actualSelectionSize.x; i++) {
			for (int j = 0; j < selectionRendering.actualSelectionSize.y; j++) {
				for (int k = 0; k < selectionRendering.actualSelectionSize.z; k++) {			
					Vector3i positionInReferenceSpace = currentPositionToReference (i, j, k, selectionRendering.actualSelectionSize, currentDirection);
					exportBlocks2 [positionInReferenceSpace.x, positionInReferenceSpace.y, positionInReferenceSpace.z] = Map.Instance.GetBlock (exportInitPoint + new Vector3i (i, j, k));
				}
			}
		}

		Vector3i srss = selectionRendering.selectionSize;

		// Second pass writes one line per slot in x, y, z order; Import reads them back in the
		// same order.
		for (int i = 0; i < srss.x; i++) {
			for (int j = 0; j < srss.y; j++) {
				for (int k = 0; k < srss.z; k++) {
					BlockData bData = exportBlocks2 [i, j, k];
					EnumBlocks blockType = EnumBlocks.Air;
					BlockDirection bDirection = BlockDirection.Z_PLUS;

					// Empty cells are written as Air facing Z_PLUS.
					if (bData.block != null) { //Si el bloque no está vacío
						
						blockType = bData.block.GetBlockType ();
						// Turns the facing from the current frame to Z_PLUS; Import later turns it
						// from Z_PLUS to the importer's facing.
						bDirection = RotateBlockDirection (currentDirection, bData.GetDirection (), BlockDirection.Z_PLUS);
					}
					// Base line is the enum values as integers, e.g. "type,direction".
					dataString = (int)blockType + "," + (int)bDirection;
					//Si es una puerta añadir si está abierta
					//Añadir si está abierta y el sentido
					if (blockType.ToString ().Length > 3 && blockType.ToString ().Substring (0, 4) == "Door") {

						// Doors add two flags, each 1 or 0: open, then clockwise opening.
						if (bData.associatedObject.GetComponent<Door> ().open) { //Abierta
							dataString += ",1";
						} else {
							dataString += ",0";
						}
						//En sentido reloj o antirreloj
						if (bData.associatedObject.GetComponent<Door> ().IsClockwiseOpening ()) { //Sentido reloj
							dataString += ",1";
						} else {
							dataString += ",0";
						}
					} else if (blockType == EnumBlocks.Switch) {
						Switch auxSwitch = bData.associatedObject.GetComponent<Switch> ();

						if (auxSwitch.hasLamp) {
							bool inXRange = auxSwitch.complementPos.x >= selectionInitPoint.x && auxSwitch.complementPos.x < (selectionInitPoint.x + selectionRendering.actualSelectionSize.x);
							bool inYRange = auxSwitch.complementPos.y >= selectionInitPoint.y && auxSwitch.complementPos.y < (selectionInitPoint.y + selectionRendering.actualSelectionSize.y);
							bool inZRange = auxSwitch.complementPos.z >= selectionInitPoint.z && auxSwitch.complementPos.z < (selectionInitPoint.z + selectionRendering.actualSelectionSize.z);
							if (inXRange && inYRange && inZRange) {
								Vector3i initPoint = new Vector3i ((int)Mathf.Round (selectionInitPoint.x + 0.5f),
									(int)Mathf.Round (selectionInitPoint.y + 0.5f),
									(int)Mathf.Round (selectionInitPoint.z + 0.5f));
								// Offset of the linked lamp relative to the rounded start cell,
								// before turning it into the reference frame.
								Vector3i reCom = auxSwitch.complementPos - initPoint;
								Vector3i reCom2 = currentPositionToReference (reCom.x, reCom.y, reCom.z, selectionRendering.actualSelectionSize, currentDirection);
								dataString = dataString + "," + reCom2.x;
								dataString = dataString + "," + reCom2.y;
								dataString = dataString + "," + reCom2.z;
							} else {
								dataString = (int)EnumBlocks.Air + "," + (int)BlockDirection.Z_PLUS;
							}
						}
					} else if (blockType == EnumBlocks.Lamp) {
						// Lamps add an on flag, then the switch offset only when the switch lies
						// inside the selection.
						Lamp auxLamp = bData.associatedObject.GetComponent<Lamp> ();
						if (auxLamp.on) { //Encendida
							dataString += ",1";
						} else {
							dataString += ",0";
						}

						if (auxLamp.hasSwitch) {
							bool inXRange = auxLamp.complementPos.x >= selectionInitPoint.x && auxLamp.complementPos.x < (selectionInitPoint.x + selectionRendering.actualSelectionSize.x);
							bool inYRange = auxLamp.complementPos.y >= selectionInitPoint.y && auxLamp.complementPos.y < (selectionInitPoint.y + selectionRendering.actualSelectionSize.y);
							bool inZRange = auxLamp.complementPos.z >= selectionInitPoint.z && auxLamp.complementPos.z < (selectionInitPoint.z + selectionRendering.actualSelectionSize.z);
							if (inXRange && inYRange && inZRange) {
								Vector3i initPoint = new Vector3i ((int)Mathf.Round (selectionInitPoint.x + 0.5f),
									(int)Mathf.Round (selectionInitPoint.y + 0.5f),
									(int)Mathf.Round (selectionInitPoint.z + 0.5f));
								Vector3i reCom = auxLamp.complementPos - initPoint;
								Vector3i reCom2 = currentPositionToReference (reCom.x, reCom.y, reCom.z, selectionRendering.actualSelectionSize, currentDirection);
								dataString = dataString + "," + reCom2.x;
								dataString = dataString + "," + reCom2.y;
								dataString = dataString + "," + reCom2.z;
							} //si el switch queda fuera, la lámpara va sin switch
						}
					} else if (blockType == EnumBlocks.GrowingTree) {
						GrowingTree auxGrowingTree = bData.associatedObject.GetComponent<GrowingTree> ();
						// Writes the sum of time and posInArray as a single number.
						int growingTreeTime = auxGrowingTree.time + auxGrowingTree.posInArray;
						dataString = dataString + "," + growingTreeTime;
					}
					stringBuilder.AppendLine (dataString);
				}
			}
		}
		string data = stringBuilder.ToString ();
		try {
			// Creates the folder if needed; the StreamWriter overwrites any existing file with the
			// same name.
			Directory.CreateDirectory (exportPath);
			using (StreamWriter outputFile = new StreamWriter (exportPath+ exportFileName + ".dat")) {
				outputFile.Write (data);
			}
		} catch (System.Exception e) {
			// The failure text replaces the legend for the rest of its two seconds.
			Debug.Log ("entro al catch: " + e.Message);
			legendText = "No se pudo exportar: " + e.Message;
		}
	}
	void Import () {
		legendText = "Importando";
		legendTime = 2.0f;

		List<string> data = importData;

		// Starts at 1 to skip the size header line.
		int index = 1;

		// Set by ReadImportData from the file's header, so the loops match the file's cell count.
		Vector3i selectionRenderingImportSelectionSize = selectionRendering.importSelectionSize;

		int xLength = selectionRenderingImportSelectionSize.x;
		int yLength = selectionRenderingImportSelectionSize.y;
		int zLength = selectionRenderingImportSelectionSize.z;


		int blocksCounter = 0;
		newSave = true;
		for (int i = 0; i < xLength; i++) {
			for (int j = 0; j < yLength; j++) {
				for (int k = 0; k < zLength; k++) {

					// Consumes one line per cell in the x, y, z order used by Export.
					string nextLine = data [index++];

					if (nextLine != null) {
						string[] auxSplit = nextLine.Split(new char[] { ',' });
						EnumBlocks blockType = (EnumBlocks)int.Parse(auxSplit[0]);
						// The direction passes through byte before the cast to BlockDirection.
						BlockDirection blockDirection = (BlockDirection)((byte)int.Parse(auxSplit[1]));

						// Maps the stored reference cell into the current facing, then offsets it
						// from the start cell.
						Vector3i positionInCurrentSpace = referencePositionToCurrent (i, j, k, selectionRendering.selectionSize, currentDirection);

						Vector3i pastePosition = new Vector3i (
							Mathf.RoundToInt (selectionInitPoint.x + 0.5f),
							Mathf.RoundToInt (selectionInitPoint.y + 0.5f),
							Mathf.RoundToInt (selectionInitPoint.z + 0.5f)) + positionInCurrentSpace;
						// Turns the stored facing from Z_PLUS to the importer's current facing.
						BlockDirection pasteDirection = RotateBlockDirection (BlockDirection.Z_PLUS, blockDirection, currentDirection); //Rotación en el Eje Y
						Block block = Map.Instance.GetBlockSet().GetBlock(blockType);
						BlockData bData = new BlockData(block, pastePosition, pasteDirection, false);

						// Types with no block in the set are skipped unless replaceAir is set.
						if (bData.block != null || replaceAir) {
							bData.SetDirection (pasteDirection);

							//Puerta
							if (bData.block is PrefabBlock) {
								if (blockType.ToString().Length > 3 && blockType.ToString().Substring(0,4) =="Door") {
									// Fields 2 and 3 are the door's open and clockwise flags
									// written by Export.
									bool open = auxSplit [2].Equals ("1"); //Estado de apertura
									bool clockWiseOpening = auxSplit [3].Equals ("1"); //Sentido de apertura

									if (clockWiseOpening) { //Sentido reloj
										bData.associatedObject.GetComponent<Door> ().SetClockwiseOpening (pasteDirection);
									}
									if (open) { //Abierta
										bData.associatedObject.GetComponent<Door> ().Open ();
									}
								} else if (blockType == EnumBlocks.Switch) {

									// Extra fields 2 to 4 are the lamp offset in the reference
									// frame; they are turned back into world coordinates and mark
									// the switch as linked.
									if (auxSplit.Length > 2) {
										int i2 = int.Parse (auxSplit [2]);
										int j2 = int.Parse (auxSplit [3]);
										int k2 = int.Parse (auxSplit [4]);

										Vector3i initPoint = new Vector3i ((int)Mathf.Round (selectionInitPoint.x + 0.5f),
											(int)Mathf.Round (selectionInitPoint.y + 0.5f),
											(int)Mathf.Round (selectionInitPoint.z + 0.5f));
										Vector3i reCom2 = referencePositionToCurrent (i2, j2, k2, selectionRendering.selectionSize, currentDirection);
										bData.associatedObject.GetComponent<Switch> ().complementPos = reCom2 + initPoint;
										bData.associatedObject.GetComponent<Switch> ().hasLamp = true;
									}
								} else if (blockType == EnumBlocks.Lamp) {
									// Field 2 is the on flag, and fields 3 to 5, when present, are
									// the switch offset.
									if (auxSplit.Length > 2) {
										bData.associatedObject.GetComponent<Lamp> ().on = auxSplit [2].Equals ("1");
										if (auxSplit.Length > 3) {
											int i2 = int.Parse (auxSplit [3]);
											int j2 = int.Parse (auxSplit [4]);
											int k2 = int.Parse (auxSplit [5]);
											Vector3i initPoint = new Vector3i ((int)Mathf.Round (selectionInitPoint.x + 0.5f),
												(int)Mathf.Round (selectionInitPoint.y + 0.5f),
												(int)Mathf.Round (selectionInitPoint.z + 0.5f));
											Vector3i reCom2 = referencePositionToCurrent (i2, j2, k2, selectionRendering.selectionSize, currentDirection);
											bData.associatedObject.GetComponent<Lamp> ().complementPos = reCom2 + initPoint;
										} else {
											// With no switch offset, the lamp is flagged to the
											// Map as having no switch.
											Map.lampWithoutSwitch = true;
											Map.lampPosition = pastePosition;
										}
									}
									bData.associatedObject.GetComponent<Lamp> ().FixLight ();
								} else if (blockType == EnumBlocks.GrowingTree) {
									if (auxSplit.Length > 2) {
										// The stored value is Export's sum of time and posInArray,
										// and it is passed on as the time.
										int importedTime = int.Parse(auxSplit [2]);
										bData.associatedObject.GetComponent<GrowingTree> ().setTime (importedTime, pastePosition);
									}
								}
							}

							ReplaceBlock (bData, pastePosition); //Con modificación
						}
					}
					blocksCounter++;
				}
			}
		}
		// One save pass over the chunks queued during the import.
		StartCoroutine (Map.Instance.saveChunksInQueue ());
	}
	public void ReadImportData () {
		List<string> auxImportDataList = new List<string> ();

		try {
			// With no file chosen yet, falls back to the first file in the export folder.
			if (importFileName == null || importFileName.Length == 0) {
				if (Directory.Exists (exportPath)) {
					debugArray [1] = "exists true";
					string[] auxFiles = Directory.GetFiles (exportPath);
					string[] auxSplit = auxFiles [0].Split (new char[] { '/' });
					importFileName = auxSplit [auxSplit.Length - 1];
				}
			}
			if (importFileName != null && importFileName.Length >0) {
				// Reads every line into a new list, so a failed read leaves importData empty
				// instead of half-filled.
				using (StreamReader sr = new StreamReader (exportPath + importFileName)) {
					while (!sr.EndOfStream) {
						auxImportDataList.Add (sr.ReadLine ());
					}

				}
			}
		} catch (IOException) {
		}
		// An IOException above leaves the list empty, which sets the import size to zero below.
		importData = auxImportDataList;

		if (auxImportDataList.Count > 0) {
			// Header "x,y,z" becomes the import selection size.
			string dataSize = auxImportDataList [0];
			string[] auxSplit = dataSize.Split (new char[] { ',' });
			int x = int.Parse (auxSplit [0]);
			int y = int.Parse (auxSplit [1]);
			int z = int.Parse (auxSplit [2]);
			selectionRendering.importSelectionSize = new Vector3i (x, y, z);
		} else {
			selectionRendering.importSelectionSize = Vector3i.zero; //sin datos no hay nada que importar
		}
	}

	public Vector3i currentPositionToReference (int x, int y, int z, Vector3i selectionSize, BlockDirection direction) {
		Vector3i result = new Vector3i (x, y, z);
		// Turns a cell from the player's facing into the Z_PLUS frame; Z_PLUS and any other facing
		// return it unchanged, and y never changes. E.g. Z_MINUS with size 3,1,2 maps 0,0,0 to
		// 2,0,1.
		if (direction == BlockDirection.X_PLUS) {
			result.z = x;
			result.x = selectionSize.z - 1 - z;
		}
		if (direction == BlockDirection.Z_MINUS) {
			result.z = selectionSize.z - 1 - z;
			result.x = selectionSize.x - 1 - x;
		}
		if (direction == BlockDirection.X_MINUS) {
			result.z = selectionSize.x - 1 - x;
			result.x = z;
		}
		return result;
	}
	public Vector3i referencePositionToCurrent (int x, int y, int z, Vector3i selectionSize, BlockDirection direction) {
		Vector3i result = new Vector3i (x, y, z);
		// Undoes the turn for the given facing; the X cases read selectionSize.x and
		// selectionSize.z the other way round from currentPositionToReference. E.g. Z_MINUS with
		// size 3,1,2 maps 2,0,1 back to 0,0,0.
		if (direction == BlockDirection.X_PLUS) {
			result.z = selectionSize.x - 1 - x;
			result.x = z;
		}
		if (direction == BlockDirection.Z_MINUS) {
			result.z = selectionSize.z - 1 - z;
			result.x = selectionSize.x - 1 - x;
		}
		if (direction == BlockDirection.X_MINUS) {
			result.z = x;
			result.x = selectionSize.z - 1 - z;
		}
		return result;
	}

	int GetDirectionIndex (BlockDirection direction) {
		// Position in directionsArray; any direction not listed returns 0, the index of Z_PLUS.
		for (int i = 0; i < directionsArray.Length; i++) {
			if (directionsArray [i] == direction) {
				return i;
			}
		}
		return 0;
	}

	BlockDirection RotateBlockDirection (BlockDirection sourceDirection, BlockDirection blockDirection, BlockDirection destinationDirection) {
		// Up and down facings are returned unchanged.
		if (blockDirection == BlockDirection.Y_MINUS || blockDirection == BlockDirection.Y_PLUS) { //Arriba y abajo no giran
			return blockDirection;
		}
		// Counts backward quarter steps from destination to source, i.e. (destination − source)
		// mod 4, then adds that to the block's index with wrap. E.g. Z_PLUS to X_MINUS gives 3
		// steps, so X_PLUS (1) becomes 4 − 4 = 0, Z_PLUS.
		int destinationDirectionIndex = GetDirectionIndex (destinationDirection);
		int sourceDirectionIndex = GetDirectionIndex (sourceDirection);
		int sourceDestPlus = 0;
		while (destinationDirectionIndex != sourceDirectionIndex) {
			destinationDirectionIndex--;
			sourceDestPlus++;
			if (destinationDirectionIndex < 0) {
				destinationDirectionIndex = directionsArray.Length - 1;
			}
		}
		int blockDirectionIndex = GetDirectionIndex (blockDirection);
		if (blockDirectionIndex + sourceDestPlus > 3) {
			return directionsArray [blockDirectionIndex + sourceDestPlus - 4];
		} else {
			return directionsArray [blockDirectionIndex + sourceDestPlus];
		}
	}

	void ReplaceBlock (BlockData newBLock, Vector3i worldPos, bool remove = false, bool recompute = false) {
		bool modificated = false;
		// Removal destroys the cell's attached object and clears the cell; otherwise
		// PrefabExtension blocks and positions outside Map.limites on x or z are skipped.
		if (remove) {
			BlockData bData = Map.Instance.GetBlock(worldPos);
			bData.DestroyBlock(false, worldPos, true);
			Map.Instance.SetBlock(new BlockData(), worldPos);
			modificated = true;
		} else if (newBLock.block.GetBlockType()!= EnumBlocks.PrefabExtension && worldPos.x >= Map.limites.x && worldPos.x <= Map.limites.width && worldPos.z >= Map.limites.height && worldPos.z <= Map.limites.y) {
			if (recompute) {
				Map.Instance.SetBlockAndRecompute (new BlockData(), worldPos);
			} else {
				// Writes straight into the chunk's array, indexed z, y, x, without SetBlock; the
				// chunk is only queued for the save pass.
				BlockInMap blockatworldPos = Map.Instance.GetBlockInMap (worldPos);
				Chunk ch = Map.Instance.GetChunkInstance (blockatworldPos.chunkPosition);
				ch.blocks [blockatworldPos.localPosition.z, blockatworldPos.localPosition.y, blockatworldPos.localPosition.x] = newBLock;
			}
			modificated = true;
		}

		// Only changed cells queue their chunk, and a chunk already in the queue is not added
		// twice.
		if (modificated) { //Guardar el chunk
			Vector3i chunk = Map.Instance.GetBlockInMap (worldPos).chunkPosition;
			if(newSave || chunk != lastModifiedChunk){
				if(!(Map.chunksToSaveQueue.Contains(chunk))){
					Map.chunksToSaveQueue.Enqueue (chunk);
				}
				lastModifiedChunk = chunk;
				newSave = false;
			}
		}
	}
	public void showSelectionData () {
		// In move mode the legend shows the selection position; otherwise it shows the selection
		// size, for two seconds.
		if(inputReading.moveSelectionMode){
			legendText = "Position: ";
			legendText += "X:" + selectionRendering.selectionPos.x.ToString ();
			legendText += " Y:" + selectionRendering.selectionPos.y.ToString ();
			legendText += " Z:" + selectionRendering.selectionPos.z.ToString ();
		} else {
			legendText = "Size: ";
			legendText += "X:" + selectionRendering.selectionSize.x.ToString ();
			legendText += " Y:" + selectionRendering.selectionSize.y.ToString ();
			legendText += " Z:" + selectionRendering.selectionSize.z.ToString ();
		}
		legendTime = 2.0f;
	}

}
