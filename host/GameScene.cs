/*
 * Scene 2, the game, and the Resources assets it loads: the map, the time of day, the player with
 * its camera, and the interface, wired as the inspector would. Awake runs in the order the
 * components are added here.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>A blank mesh object with its own material.</summary>
	static GameObject MeshObj(string name, GameObject parent) {
		GameObject go = Obj(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
		go.GetComponent<MeshRenderer>().sharedMaterial = new Material { name = name };
		return go;
	}

	static Sprite BlankSprite(string name) {
		return Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
	}

	/// <summary>A touch area answering to zone (screen pixels from the bottom left).</summary>
	static TouchScroll Pad(string name, GameObject parent, Rect zone) {
		TouchScroll pad = Obj(name, parent, typeof(RectTransform), typeof(Image), typeof(TouchScroll)).GetComponent<TouchScroll>();
		pad.touchZone = zone;
		pad.noTouchZone = new Rect[0];
		return pad;
	}

	// ---- scene 2: the game ----

	static void BuildGame() {
		// The camera and its fade first: FadeEffect.Instance is used by UIControl.Awake.
		GameObject player = Obj("Player", (Transform)null);
		Camera camera = MainCamera("Main Camera", player);
		camera.transform.localPosition = new Vector3(0, 0.7f, 0);
		Fade(camera.gameObject);

		// The map before the scripts that reach Map.Instance in their Awake.
		GameObject map = Obj("Map", (Transform)null, typeof(BlockSet), typeof(Map), typeof(ChunkSaver), typeof(GrowingTrees),
			typeof(TreeGrowingMotor), typeof(Pathfinding), typeof(PathRequestManager), typeof(WorldGenerator), typeof(AnimalGenerator));
		map.GetComponent<Map>().ParentItems = Obj("Items", map);

		TOD tod = Obj("TOD", (Transform)null).AddComponent<TOD>();
		tod.sun = MeshObj("Sun", tod.gameObject);
		tod.stars = MeshObj("Stars", tod.gameObject);
		tod.NightAmbientLight = new Color(0.1f, 0.1f, 0.2f);
		tod.DuskAmbientLight = new Color(0.5f, 0.35f, 0.3f);
		tod.MorningAmbientLight = new Color(0.8f, 0.75f, 0.7f);
		tod.MiddayAmbientLight = Color.white;

		// The player; Builder wakes before CharacterInputController, which selects a block through it.
		// Builder.IsNotOccupied keeps blocks 0.92 away across and 1.42 up or down from the
		// player's position: the body fits inside that.
		CharacterController body = player.AddComponent<CharacterController>();
		body.radius = 0.4f;
		body.height = 1.8f;
		player.AddComponent<CharacterMotor>();
		player.AddComponent<TNTExplosions>();
		Builder builder = player.AddComponent<Builder>();
		builder.myCam = camera;
		builder.digClip = new AudioClip { name = "Dig" };
		builder.putBlockClip = new AudioClip { name = "PutBlock" };
		player.AddComponent<MouseLook>();
		CharacterInputController input = player.AddComponent<CharacterInputController>();
		camera.gameObject.AddComponent<MouseLook>();
		camera.gameObject.AddComponent<Screenshot>();
		input.camara = input.charCamera = camera;
		input.cameraPivot = camera.transform;
		input.charTransform = player.transform;
		input.forwardMaxSpeed = 1;
		input.sidestepMaxSpeed = 0.8f;
		input.backwardMaxSpeed = 0.8f;
		input.jump = BlankSprite("Jump");
		input.fly = BlankSprite("Fly");
		// The arm and the hand block, lit as the player; shown once loading ends.
		input.PlayerMesh = MeshObj("PlayerMesh", camera.gameObject);
		GameObject hand = MeshObj("Hand", input.PlayerMesh);
		input.PlayerMesh.SetActive(false);
		input.planoBajoAgua = MeshObj("PlanoBajoAgua", camera.gameObject);
		input.planoBajoAgua.SetActive(false);

		// The interface; UIControl wakes before the panels' UpdateAnimatorInventory.
		GameObject canvas = Obj("Canvas", (Transform)null, typeof(RectTransform), typeof(Animator));
		UIControl ui = canvas.AddComponent<UIControl>();
		ui.BlockButtonPrefab = (GameObject)Resources.Load("BlockButtonPrefab");
		ui.HandObject = hand;

		GameObject loading = Obj("PanelLoading", canvas, typeof(RectTransform), typeof(CanvasGroup));
		Label("Text", loading, EnumWords.Loading);
		ui.ProgresBar = Obj("ProgresBar", loading, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
		ui.PanelLoading = loading.GetComponent<CanvasGroup>();

		// Inventory: a tab shows one panel; the last four are locked until UnlockTab.
		GameObject inventory = Obj("PanelInventory", canvas, typeof(RectTransform), typeof(CanvasGroup));
		ui.PanelInventory = inventory.GetComponent<CanvasGroup>();
		GameObject tabs = Obj("Tabs", inventory, typeof(RectTransform));
		EnumWords[] tabWords = { EnumWords.TabBlocks1, EnumWords.TabBlocks2, EnumWords.TabObjects, EnumWords.TabFurniture, EnumWords.TabPlants };
		string[] panelNames = { "PanelInventoryBlocks1", "PanelInventoryBlocks2", "PanelInventoryObjects", "PanelInventoryFurniture", "PanelInventoryPlants" };
		GameObject[] panels = new GameObject[5];
		for (int i = 0; i < panels.Length; i++) {
			int tab = i;
			panels[i] = Obj(panelNames[i], inventory, typeof(RectTransform), typeof(UpdateAnimatorInventory));
			Control(tabWords[i].ToString(), tabs, () => { for (int p = 0; p < panels.Length; p++) panels[p].SetActive(p == tab); }, tabWords[i]);
			if (i > 0) {
				GameObject lockPanel = Obj("Lock", panels[i], typeof(RectTransform), typeof(Image));
				Label("Text", lockPanel, EnumWords.TextLockedTab);
				Control("Unlock", lockPanel, () => ui.UnlockTab(tab - 1), EnumWords.Unlock);
				panels[i].SetActive(false);
			}
		}
		ui.PanelInventoryBlocks1 = panels[0];
		ui.PanelInventoryBlocks2 = panels[1];
		ui.PanelInventoryObjects = panels[2];
		ui.PanelInventoryFurniture = panels[3];
		ui.PanelInventoryPlants = panels[4];
		Control("Back", inventory, ui.HideInventory, EnumWords.Back);

		GameObject pause = Obj("PanelPause", canvas, typeof(RectTransform), typeof(CanvasGroup));
		ui.PanelPause = pause.GetComponent<CanvasGroup>();
		Label("Title", pause, EnumWords.Pause);
		Control("Resume", pause, ui.Resume, EnumWords.Resume);
		Control("MainMenu", pause, ui.MainMenu, EnumWords.Menu);
		Control("Help", pause, ui.ShowHelp, EnumWords.Help);
		GameObject alwaysDay = Obj("AlwaysDay", pause, typeof(RectTransform), typeof(Toggle));
		Label("Text", alwaysDay, EnumWords.AlwaysDay);
		ui.AlwaysDayButton = alwaysDay.GetComponent<Toggle>();
		ui.AlwaysDayButton.onValueChanged.AddListener(ui.AlwaysDay);
		GameObject sensitivity = Obj("Sensitivity", pause, typeof(RectTransform), typeof(Slider));
		Label("Text", sensitivity, EnumWords.RotationSensitivity);
		ui.SensitivitySlider = sensitivity.GetComponent<Slider>();
		ui.SensitivitySlider.minValue = 1;
		ui.SensitivitySlider.maxValue = 10;
		ui.SensitivitySlider.value = 5;
		ui.SensitivitySlider.onValueChanged.AddListener(ui.SetSensitivity);

		// Quick slots: child i is slot i (UIControl highlights GetChild(0)).
		GameObject fast = Obj("PanelFastInventory", canvas, typeof(RectTransform));
		ui.PanelFastInventory = fast;
		ui.fastInventory = new BlockFastInventoryButton[4];
		for (int i = 0; i < ui.fastInventory.Length; i++) {
			int slot = i;
			GameObject slotObject = Control("Slot" + i, fast, () => ui.fastInventory[slot].OnClick(slot));
			slotObject.AddComponent<Animator>();
			ui.fastInventory[i] = slotObject.AddComponent<BlockFastInventoryButton>();
			ui.fastInventory[i].Cube = MeshObj("Cube", slotObject);
		}
		Control("Inventory", fast, ui.ToggleInventory, EnumWords.Inventory);
		fast.SetActive(false);

		// Touch controls, shown once loading ends.
		GameObject controls = Obj("CanvasInterfaceControls", (Transform)null, typeof(RectTransform));
		ui.CanvasInterfaceControls = controls;
		input.joystickPad = Pad("JoystickPad", controls, new Rect(0, 0, 300, 300));
		input.joystickPunto = Obj("Punto", input.joystickPad.gameObject, typeof(RectTransform), typeof(Image)).GetComponent<RectTransform>();
		input.jumpPad = Pad("JumpPad", controls, new Rect(1130, 0, 150, 150));
		input.jumpPad.GetComponent<Image>().sprite = input.jump;
		input.rotateTouchPad = Pad("RotateTouchPad", controls, new Rect(0, 0, 1280, 800));
		input.rotateTouchPad.noTouchZone = new[] { input.joystickPad.touchZone, input.jumpPad.touchZone };
		input.digIndicator = Obj("DigIndicator", controls, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
		input.digIndicator.enabled = false;
		Control("Pause", controls, ui.Pause, EnumWords.Pause);
		Control("Inventory", controls, ui.ShowInventory, EnumWords.ShowInv);
		controls.SetActive(false);

		GameObject tutorial = Obj("TutorialCanvas", (Transform)null, typeof(RectTransform));
		ui.TutorialCanvas = tutorial;
		for (EnumWords w = EnumWords.TutorialWalk; w <= EnumWords.TutorialEndMessage; w++) Label(w.ToString(), tutorial, w);
		Control("Skip", tutorial, () => tutorial.SetActive(false), EnumWords.TutorialSkipButton);
		tutorial.SetActive(false);
	}

	// ---- Resources for scene 2 ----

	static void RegisterGameAssets() {
		// An inventory button, made by UIControl for every block of the set.
		Resources.Register("BlockButtonPrefab", () => {
			GameObject go = Obj("BlockButton", (Transform)null, typeof(RectTransform), typeof(Image), typeof(Button), typeof(Animator));
			BlockButton button = go.AddComponent<BlockButton>();
			button.Cube = MeshObj("Cube", go);
			go.GetComponent<Button>().onClick.AddListener(button.OnClick);
			return go;
		});
		RegisterHandModels();
		RegisterPrefabAssets();
		RegisterCowAsset();
		RegisterMapEditorAsset();
	}

	// The assets of the blocks' hand models, the prefab blocks, the cow and the map editor, each
	// in its own file.
	static partial void RegisterHandModels();
	static partial void RegisterPrefabAssets();
	static partial void RegisterCowAsset();
	static partial void RegisterMapEditorAsset();
}
