/*
 * The texts in the system's language and the in-game interface as a player uses it: the menu's
 * fade, the inventory and the quick slots, pause and its settings, the help and the time of day.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class InterfaceTests
{
	static string Screen() { return Host.Execute("screen"); }

	static void Near(float expected, float actual) { Assert.InRange(actual, expected - 0.01f, expected + 0.01f); }

	static void Near(Color expected, Color actual) {
		Near(expected.r, actual.r);
		Near(expected.g, actual.g);
		Near(expected.b, actual.b);
	}

	[Fact]
	public void MenuTextsFollowTheSystemLanguage() {
		string lang = Environment.GetEnvironmentVariable("LANG");
		try {
			foreach (string[] c in new[] { new[] { "en_US.UTF-8", "Empty slot", "Quit" }, new[] { "es_ES.UTF-8", "Hueco vacío", "Salir" } }) {
				Environment.SetEnvironmentVariable("LANG", c[0]);
				Sandbox.OnMainThread(dir => {
					Host.Start(dir, false, 0);
					Host.Execute("frames 3");
					string screen = Screen();
					Assert.Contains("text Canvas/WorldSlotContainer/Slot0/Label: " + c[1], screen);
					Assert.Contains("text Canvas/Quit/Text: " + c[2], screen);
				});
			}
		} finally {
			Environment.SetEnvironmentVariable("LANG", lang);
			LanguageSet.SetLanguaje(Application.systemLanguage);
		}
	}

	[Fact]
	public void MenuFadesInAndLoadsTheSlotOnlyWhenItsFadeOutEnds() {
		Sandbox.OnMainThread(dir => {
			Host.Start(dir, false, 0);
			Host.Execute("frames 140");
			Assert.NotNull(GameObject.Find("Main Camera/Fade"));
			Host.Execute("frames 20");
			Assert.Null(GameObject.Find("Main Camera/Fade"));

			// A one second fade to black, then the new world of slot 0 is loaded.
			Host.Execute("click Canvas/WorldSlotContainer/Slot0");
			Host.Execute("frames 45");
			Assert.Contains("animator Canvas: Loading", Screen());
			Assert.NotNull(GameObject.Find("Main Camera/Fade"));
			Assert.Equal(1, Engine.CurrentScene);
			Host.Execute("frames 10");
			Assert.Equal(2, Engine.CurrentScene);
			Assert.Equal(GameState.Loading, GameSetup.gameState);
			Assert.True(GameSetup.CurrentWorld.isNew);
			Assert.Equal(10, GameSetup.CurrentWorld.sizeX);
			Assert.Equal(10, GameSetup.CurrentWorld.sizeZ);
			Assert.EndsWith("Slot0/", GameSetup.CurrentWorld.storeID);
		});
	}

	[Fact]
	public void InventoryPutsTheClickedBlockInTheCurrentQuickSlotAndUnlocksTabs() {
		Sandbox.OnMainThread(dir => {
			Sandbox.Play(dir);
			UIControl ui = UIControl.Instance;
			MeshFilter hand = ui.HandObject.GetComponent<MeshFilter>();
			Host.Execute("click Canvas/PanelFastInventory/Slot2");
			Block slot0 = ui.fastInventory[0].block;

			// Open and closed by the Inventory button and input; time stands still while open.
			Host.Execute("click Canvas/PanelFastInventory/Inventory");
			float time = TOD.Horario();
			Host.Execute("frames 20");
			Assert.Equal(GameState.Inventory, GameSetup.gameState);
			Assert.Equal(0, Time.timeScale);
			Assert.Equal(time, TOD.Horario());
			Assert.Contains("animator Canvas: ShowInventory", Screen());
			Assert.Null(GameObject.Find("CanvasInterfaceControls"));

			Host.Execute("click Canvas/PanelInventory/PanelInventoryBlocks1/BlockButton(Clone)#3");
			Block bricks = Map.Instance.GetBlockSet().GetBlock(EnumBlocks.Bricks);
			Assert.Same(bricks, ui.fastInventory[2].block);
			Assert.Same(slot0, ui.fastInventory[0].block);
			Assert.Same(bricks, Builder.Instance.GetSelectedBlock());
			Assert.Equal(bricks.Build().ToMesh(null).uv, hand.sharedMesh.uv);

			Host.Execute("button Inventory");
			Host.Execute("frames 2");
			Assert.Equal(GameState.Playing, GameSetup.gameState);
			Assert.Equal(1, Time.timeScale);
			Assert.Contains("animator Canvas: HideInventory", Screen());

			// The objects' tab is locked until the (debug build's) reward unlocks it.
			Host.Execute("click CanvasInterfaceControls/Inventory");
			Host.Execute("click Canvas/PanelInventory/Tabs/TabObjects");
			Host.Execute("click Canvas/PanelInventory/PanelInventoryObjects/Lock/Unlock");
			Host.Execute("frames 1");
			Assert.Null(GameObject.Find("Canvas/PanelInventory/PanelInventoryObjects/Lock"));
			Host.Execute("click Canvas/PanelInventory/Tabs/TabFurniture");
			Assert.NotNull(GameObject.Find("Canvas/PanelInventory/PanelInventoryFurniture/Lock"));
			Host.Execute("click Canvas/PanelInventory/Tabs/TabObjects");
			Host.Execute("click Canvas/PanelInventory/PanelInventoryObjects/BlockButton(Clone)#7");
			Host.Execute("frames 1");
			Assert.Equal(EnumBlocks.Door, ui.GetBlockActive());
			Assert.StartsWith("ManoDoor", ui.HandObject.transform.GetChild(0).name);
			Host.Execute("click Canvas/PanelFastInventory/Inventory");
			Assert.Equal(GameState.Playing, GameSetup.gameState);

			// Only the four quick slots can be chosen.
			ui.ChangeFastInventorySelected(4);
			Assert.Same(ui.fastInventory[3].block, Builder.Instance.GetSelectedBlock());
			ui.ChangeFastInventorySelected(-1);
			Assert.Equal(slot0.GetBlockType(), ui.GetBlockActive());
			Assert.Same(slot0, Builder.Instance.GetSelectedBlock());
		});
	}

	[Fact]
	public void PauseSettingsAndHelpHoldOverToTheNextStart() {
		string data = null;
		Sandbox.OnMainThread(dir => {
			data = dir;
			Sandbox.Play(dir);
			GameObject tutorial = UIControl.Instance.TutorialCanvas;
			Assert.True(tutorial.activeSelf);
			Host.Execute("click TutorialCanvas/Skip");

			Host.Execute("click CanvasInterfaceControls/Pause");
			float time = TOD.Horario();
			Host.Execute("frames 20");
			Assert.Equal(GameState.Pause, GameSetup.gameState);
			Assert.Equal(time, TOD.Horario());
			Assert.Null(GameObject.Find("Canvas/PanelFastInventory"));
			Host.Execute("slider Canvas/PanelPause/Sensitivity 8");
			Host.Execute("click Canvas/PanelPause/Resume");
			Host.Execute("frames 20");
			Assert.Equal(GameState.Playing, GameSetup.gameState);
			Assert.True(TOD.Horario() > time);
			Assert.NotNull(GameObject.Find("Canvas/PanelFastInventory"));

			// Help from the pause opens the tutorial and goes back to play.
			Host.Execute("click CanvasInterfaceControls/Pause");
			Host.Execute("toggle Canvas/PanelPause/AlwaysDay on");
			Host.Execute("click Canvas/PanelPause/Help");
			Assert.True(tutorial.activeSelf);
			Assert.Equal(GameState.Playing, GameSetup.gameState);
			Assert.Equal(1, Time.timeScale);
			Host.Execute("frames 5");
			Assert.Equal(0.5f, TOD.Horario());
			Host.Execute("click CanvasInterfaceControls/Pause");
			Assert.Contains("\"alwaysday\":\"True\"", File.ReadAllText(dir + GameSetup.WorldsPath + "Slot0/config.json"));
		});
		// The next start: no help by itself, the same sensitivity and always day.
		Sandbox.OnMainThread(dir => {
			Sandbox.Play(data);
			Assert.False(UIControl.Instance.TutorialCanvas.activeSelf);
			Assert.Equal(new Vector2(8, 5.6f), CharacterInputController.Instance.rotationSpeed);
			Host.Execute("frames 5");
			Assert.Equal(0.5f, TOD.Horario());
			Host.Execute("click CanvasInterfaceControls/Pause");
			string screen = Screen();
			Assert.Contains("slider Canvas/PanelPause/Sensitivity: 8", screen);
			Assert.Contains("toggle Canvas/PanelPause/AlwaysDay: on", screen);
		});
	}

	/// <summary>The angle in degrees between two rotations.</summary>
	static float Turn(Quaternion a, Quaternion b) {
		return 2 * (float)(Math.Acos(Math.Min(1, Math.Abs(Quaternion.Dot(a, b)))) * 180 / Math.PI);
	}

	[Fact]
	public void DayPassesWithTheSunAndTheAmbientLightByTheHour() {
		Sandbox.OnMainThread(dir => {
			Sandbox.Play(dir);
			TOD tod = TOD.Instance;
			Transform sun = tod.sun.transform;
			TOD.CambiarHorario(0.1f);
			Host.Execute("frames 1");
			Quaternion before = sun.localRotation;
			// A day is 600 seconds: 150 frames of 0.02 s are half a percent of it.
			Host.Execute("frames 150");
			Near(0.105f, TOD.Horario());
			Assert.InRange(Turn(before, sun.localRotation), 1.75f, 1.85f);

			// Hours from midnight, the light mirrored about noon, and night away from it.
			float[] times = { 0.05f, 0.125f, 0.75f, 0.95f, 0.5f };
			Color[] light = { tod.NightAmbientLight, Color.Lerp(tod.NightAmbientLight, tod.DuskAmbientLight, 0.5f), tod.MorningAmbientLight, tod.NightAmbientLight, tod.MiddayAmbientLight };
			bool[] day = { false, false, true, false, true };
			for (int i = 0; i < times.Length; i++) {
				TOD.CambiarHorario(times[i] - 0.00005f);
				Host.Execute("frames 1");
				Near(times[i] * 24, tod.Hour);
				Near(light[i], RenderSettings.ambientLight);
				Assert.Equal(day[i], TOD.EsDeDia());
			}
			// A quarter of a day turns the sun a quarter turn; past the end of the day it begins again.
			Quaternion noon = sun.localRotation;
			TOD.CambiarHorario(0.25f);
			Host.Execute("frames 1");
			Assert.InRange(Turn(noon, sun.localRotation), 89.9f, 90.1f);
			TOD.CambiarHorario(0.99999f);
			Host.Execute("frames 1");
			Assert.InRange(TOD.Horario(), 0f, 0.001f);
		});
	}
}
