/*
 * The start: does Unity's part for the game's scripts. It registers the scenes and the Resources
 * assets with the stand-in engine, sets the data folder as the phone side does, loads the first
 * scene and runs the commands it is given (frames, input, clicks on UI controls, the screen).
 * It holds no game logic.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	/// <summary>Starts the program as a launch on the phone would, with its saves in dataDir.</summary>
	public static void Start(string dataDir, bool pc, int scene) {
		Engine.Reset();
		Application.persistentDataPath = dataDir;
		Scenes.Register();
		GameSetup.Controller = pc ? ControllerType.PC_Keyboard_mouse : ControllerType.Android_touch;
		Engine.LoadScene(scene);
		// The phone side hands the game its storage folder once the first scene has started.
		GameSetup setup = UnityEngine.Object.FindObjectOfType<GameSetup>();
		if (setup != null) {
			setup.SetSDCardPath(dataDir);
		} else {
			GameSetup.SDCardPath = dataDir;
		}
	}

	/// <summary>Runs one command line; what it prints is returned.</summary>
	public static string Execute(string line) {
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		string rest = line.Trim().Substring(w[0].Length).Trim();
		switch (w[0]) {
		case "frames":
			Engine.Frames(int.Parse(w[1]));
			return "";
		case "wait":
			DateTime end = DateTime.Now.AddSeconds(Number(w[1]));
			while (DateTime.Now < end) {
				Engine.Frame();
				Thread.Sleep((int)(Time.Step * 1000));
			}
			return "";
		case "key":
			Input.Hold((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true), w.Length > 2 ? int.Parse(w[2]) : 1);
			return "";
		case "button":
			Input.HoldButton(w[1], w.Length > 2 ? int.Parse(w[2]) : 1);
			return "";
		case "axis":
			// The axis name may have a space: "axis Mouse X 1".
			Input.SetAxis(PathBeforeLast(rest), Number(w[w.Length - 1]));
			return "";
		case "mouse":
			Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0);
			return "";
		case "touch":
			Input.SetTouch(int.Parse(w[1]), Number(w[2]), Number(w[3]));
			return "";
		case "release":
			Input.ReleaseTouch(int.Parse(w[1]));
			return "";
		case "click":
			Control<Button>(rest).onClick.Invoke();
			return "";
		case "slider":
			Control<Slider>(PathBeforeLast(rest)).value = Number(w[w.Length - 1]);
			return "";
		case "toggle":
			Control<Toggle>(PathBeforeLast(rest)).isOn = w[w.Length - 1] == "on";
			return "";
		case "type":
			// The path has no spaces; the text is the rest of the line.
			Control<InputField>(w[1]).Type(rest.Substring(w[1].Length).Trim());
			return "";
		case "gui":
			GUI.Press(rest);
			return "";
		case "screen":
			return Screen();
		default:
			throw new ArgumentException("Unknown command: " + w[0]);
		}
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	static string PathBeforeLast(string rest) { return rest.Substring(0, rest.LastIndexOf(' ')).Trim(); }

	static T Control<T>(string path) where T : Component {
		GameObject go = Find(path);
		if (go == null) throw new ArgumentException("No active object at " + path);
		T control = go.GetComponent<T>();
		if (control == null) throw new ArgumentException(path + " has no " + typeof(T).Name);
		return control;
	}

	/// <summary>
	/// An active object by its path of names; "NAME#K" is the K-th (from 0) of the siblings so
	/// named, as the buttons made from one prefab are.
	/// </summary>
	static GameObject Find(string path) {
		GameObject found = null;
		foreach (string part in path.Split('/')) {
			string name = part;
			int k = 0, hash = part.LastIndexOf('#');
			if (hash > 0 && int.TryParse(part.Substring(hash + 1), out k)) name = part.Substring(0, hash);
			IEnumerable<GameObject> candidates = found == null
				? Engine.AllObjects().Where(g => g.transform.parent == null)
				: found.transform.Cast<Transform>().Select(t => t.gameObject);
			found = candidates.Where(g => g.activeInHierarchy && g.name == name).ElementAtOrDefault(k);
			if (found == null) return null;
		}
		return found;
	}

	public static string PathOf(Transform t) {
		string name = t.name;
		if (t.parent != null) {
			int k = t.parent.Cast<Transform>().Where(s => s.name == t.name && s.gameObject.activeInHierarchy).ToList().IndexOf(t);
			if (k > 0) name += "#" + k;
		}
		return t.parent == null ? name : PathOf(t.parent) + "/" + name;
	}

	/// <summary>What a player would see: the camera, texts, images, controls and what is aimed at.</summary>
	public static string Screen() {
		StringBuilder sb = new StringBuilder();
		Camera cam = Camera.main;
		if (cam != null) {
			Vector3 p = cam.transform.position, r = cam.transform.eulerAngles;
			sb.AppendLine("camera " + PathOf(cam.transform) + " at " + p + " looking " + r);
		}
		foreach (GameObject go in Engine.AllObjects().Where(g => g.activeInHierarchy)) {
			string path = PathOf(go.transform);
			if (go.GetComponent<Text>() is Text text && text.enabled) sb.AppendLine("text " + path + ": " + text.text);
			if (go.GetComponent<Image>() is Image image && image.enabled && image.sprite != null)
				sb.AppendLine("image " + path + ": " + image.sprite.texture.width + "x" + image.sprite.texture.height);
			if (go.GetComponent<Slider>() is Slider slider) sb.AppendLine("slider " + path + ": " + slider.value);
			if (go.GetComponent<Toggle>() is Toggle toggle) sb.AppendLine("toggle " + path + ": " + (toggle.isOn ? "on" : "off"));
			if (go.GetComponent<InputField>() is InputField field) sb.AppendLine("input " + path + ": " + field.text);
			if (go.GetComponent<Button>() != null) sb.AppendLine("button " + path);
			if (go.GetComponent<Animator>() is Animator anim && anim.triggers.Count > 0) sb.AppendLine("animator " + path + ": " + anim.triggers.Last());
		}
		foreach (string drawn in GUI.drawn) sb.AppendLine("gui " + drawn);
		if (cam != null) {
			RaycastHit hit;
			if (Physics.Raycast(cam.ScreenPointToRay(new Vector3(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2, 0)), out hit, 100f)) {
				Vector3i block = new Vector3i(hit.point - hit.normal * 0.5f);
				string kind = (Map.Instance != null ? Map.Instance.GetBlock(block).block?.GetBlockType().ToString() : null) ?? hit.collider.name;
				sb.AppendLine("aim " + kind + " at " + block);
			} else {
				sb.AppendLine("aim nothing");
			}
		}
		return sb.ToString();
	}
}
