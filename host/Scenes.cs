/*
 * The game's scenes and Resources assets, built in code as Unity would load them: only the
 * objects, components, children and field values that the scripts look up or bind, and the UI
 * controls wired to the handlers that Unity's inspector would name. Missing art is left blank.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Scene numbers are the indices that Host.Start passes to Engine.LoadScene. The scene builders
	/// are registered first and the Resources factories second, so every named asset is registered
	/// by the time Register returns.
	/// </summary>
	public static void Register() {
		Engine.RegisterScene(0, BuildStartup);
		Engine.RegisterScene(1, BuildMainMenu);
		Engine.RegisterScene(2, BuildGame);
		Engine.RegisterScene(3, BuildBlockScreenshots);
		RegisterAssets();
	}

	// ---- building blocks ----

	public static GameObject Obj(string name, Transform parent, params Type[] components) {
		// SetParent with worldPositionStays false keeps the new object's local position, rotation
		// and scale as they are, so a child starts at its parent's origin. The components are
		// added in the order of the array.
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// A null GameObject becomes a null Transform, which makes the new object a root.
	/// </summary>
	public static GameObject Obj(string name, GameObject parent, params Type[] components) {
		return Obj(name, parent != null ? parent.transform : null, components);
	}

	/// <summary>A UI control: a Button whose click calls the handler, with an optional label.</summary>
	public static GameObject Control(string name, GameObject parent, System.Action onClick, EnumWords? word = null) {
		// The handler becomes the Button's click listener. A "Text" label child is made only when
		// a word is given, so Delete and MostarPublicidad have no label.
		GameObject go = Obj(name, parent, typeof(RectTransform), typeof(Image), typeof(Button));
		go.GetComponent<Button>().onClick.AddListener(onClick);
		if (word.HasValue) Label("Text", go, word.Value);
		return go;
	}

	/// <summary>A text that takes its words from the language set, as LanguageUpdater does.</summary>
	public static Text Label(string name, GameObject parent, EnumWords word) {
		// The word is set on LanguageUpdater right after the component is added. The Text itself
		// is returned so callers such as WorldSlot.label can keep it.
		GameObject go = Obj(name, parent, typeof(RectTransform), typeof(Text), typeof(LanguageUpdater));
		go.GetComponent<LanguageUpdater>().word = word;
		return go.GetComponent<Text>();
	}

	public static Camera MainCamera(string name, GameObject parent) {
		GameObject go = Obj(name, parent, typeof(Camera));
		// The "MainCamera" tag is what Camera.main looks for, and Host.Screen reports and raycasts
		// through that camera.
		go.tag = "MainCamera";
		return go.GetComponent<Camera>();
	}

	/// <summary>The black overlay that FadeEffect fades: a MeshRenderer with its material.</summary>
	public static void Fade(GameObject camera) {
		// The overlay is a child of the camera, so it moves with the view. FadeEffect is added
		// after the renderer and its material exist.
		GameObject fade = Obj("Fade", camera, typeof(MeshFilter), typeof(MeshRenderer));
		fade.GetComponent<MeshRenderer>().sharedMaterial = new Material { name = "Fade" };
		fade.AddComponent<FadeEffect>();
	}

	// ---- scene 0: start-up ----

	static void BuildStartup() {
		// GameSetup and the language first: Startup's prompts read both as they wake.
		Obj("GameSetup", (Transform)null, typeof(GameSetup), typeof(LanguageSetLoad), typeof(Startup));
	}

	// ---- scene 1: main menu ----

	static void BuildMainMenu() {
		// This camera has no parent, unlike the game's camera, which sits under Player.
		Camera camera = MainCamera("Main Camera", null);
		Fade(camera.gameObject);

		GameObject canvas = Obj("Canvas", (Transform)null, typeof(RectTransform), typeof(Animator));
		GameObject container = Obj("WorldSlotContainer", canvas, typeof(RectTransform));
		// One slot is built per GameSetup.AmountSlot, each named Slot0, Slot1 and so on. Clicking
		// the slot calls its Load, and its Delete child calls Delete.
		for (int i = 0; i < GameSetup.AmountSlot; i++) {
			GameObject slotObject = Obj("Slot" + i, container, typeof(RectTransform), typeof(Image), typeof(Button), typeof(WorldSlot));
			WorldSlot slot = slotObject.GetComponent<WorldSlot>();
			slotObject.GetComponent<Button>().onClick.AddListener(slot.Load);
			slot.image = slotObject.GetComponent<Image>();
			slot.label = Label("Label", slotObject, EnumWords.EmptySlot);
			slot.deleteButton = Control("Delete", slotObject, slot.Delete);
		}

		GameObject dialog = Obj("DialogDelete", canvas, typeof(RectTransform), typeof(DialogPanel));
		DialogPanel panel = dialog.GetComponent<DialogPanel>();
		Label("Message", dialog, EnumWords.DeleteMensaje);
		Control("Yes", dialog, panel.Confirm, EnumWords.Yes);
		Control("No", dialog, panel.Cancel, EnumWords.No);
		// The delete dialog starts hidden. Its Yes and No buttons call the panel's Confirm and
		// Cancel.
		dialog.SetActive(false);

		GameObject joystickMessage = Obj("JoystickMessage", canvas, typeof(RectTransform));
		joystickMessage.SetActive(false);

		// MainMenuNew is added only after the container, dialog and message exist, so its fields
		// can be assigned right away.
		MainMenuNew menu = canvas.AddComponent<MainMenuNew>();
		menu.WorldSlotContainer = container.transform;
		menu.DialogDelete = panel;
		menu.JoystickMessage = joystickMessage;
		Control("Quit", canvas, menu.Quit, EnumWords.Quit);
		Control("MostarPublicidad", canvas, menu.MostarPublicidad);
	}

	// ---- scene 3: the block screenshot tool ----

	static void BuildBlockScreenshots() {
		Camera camera = MainCamera("Main Camera", null);
		GameObject cube = Obj("Cube", (Transform)null, typeof(MeshFilter), typeof(MeshRenderer));
		GameObject blocks = Obj("BlockSet", (Transform)null, typeof(BlockSet));
		CubosScreen tool = camera.gameObject.AddComponent<CubosScreen>();
		tool.mesh = cube.GetComponent<MeshFilter>();
		tool.blockset = blocks.GetComponent<BlockSet>();
		// This is a 400-pixel square from (440, 200) to (840, 600), centred on 1280 x 800, the
		// extent of the game's rotate pad.
		tool.AreaScreen = new Rect(440, 200, 400, 400);
		tool.Marco = new Texture2D(1, 1) { name = "Marco" };
	}

	// ---- Resources ----

	static void RegisterAssets() {
		// Each asset is registered by name with a function that builds its object.
		Resources.Register("AudioPlayer", () => Obj("AudioPlayer", (Transform)null, typeof(AudioSource), typeof(SfxPlayer)));

		Resources.Register("Canvas Like", () => {
			GameObject canvas = Obj("Canvas Like", (Transform)null, typeof(RectTransform));
			GameObject slider = Obj("Slider", canvas, typeof(RectTransform), typeof(Slider));
			// With maxValue 5 and wholeNumbers set, the slider takes only whole values up to 5.
			slider.GetComponent<Slider>().maxValue = 5;
			slider.GetComponent<Slider>().wholeNumbers = true;
			Label("Message", canvas, EnumWords.TextDoYouLike);
			CanvasLikeRate like = canvas.AddComponent<CanvasLikeRate>();
			like.slider = slider.GetComponent<Slider>();
			Control("LikeLater", canvas, like.LikeLater, EnumWords.Later);
			Control("LikeSend", canvas, like.LikeSend, EnumWords.Send);
			return canvas;
		});

		// The rating canvas uses the same CanvasLikeRate component but never sets its slider, and
		// it wires the three Rate handlers instead.
		Resources.Register("Canvas Rate", () => {
			GameObject canvas = Obj("Canvas Rate", (Transform)null, typeof(RectTransform));
			Label("Message", canvas, EnumWords.TextRateIt);
			CanvasLikeRate rate = canvas.AddComponent<CanvasLikeRate>();
			Control("RateNever", canvas, rate.RateNever, EnumWords.Never);
			Control("RateLater", canvas, rate.RateLater, EnumWords.Later);
			Control("RateSend", canvas, rate.RateSend, EnumWords.Rate);
			return canvas;
		});

		// The assets of scene 2, including hand models, prefabs, the cow and the map editor, are
		// registered last.
		RegisterGameAssets();
	}
}
