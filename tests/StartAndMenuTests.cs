/*
 * The start-up scene (launch count, like and rate prompts) and the main menu's world slots, run
 * from the host's start as a player would.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test launches with the first argument false and reads the "screen" dump. Its lines name a
/// kind, a path and a text.
/// </summary>
public class StartAndMenuTests
{
	/// <summary>One launch of the program that runs until the main menu has been built.</summary>
	static string Launch(string dir) {
		Host.Start(dir, false, 0);
		Host.Execute("frames 3");
		return Host.Execute("screen");
	}

	/// <summary>
	/// There is no trailing slash, so the result can be passed to Directory calls as it is.
	/// </summary>
	static string SlotFolder(string dir, int slot) { return dir + GameSetup.WorldsPath + "Slot" + slot; }

	[Fact]
	public void FirstStartCountsTheLaunchAndShowsTheMenu() {
		Sandbox.OnMainThread(dir => {
			string screen = Launch(dir);
			// One launch already leaves the count at 2, and each further launch adds 1: four
			// launches give 5 in the like-prompt test.
			Assert.Equal(2, PlayerPrefs.GetInt("CantidadInicios"));
			Assert.Equal(1, Engine.CurrentScene);
			Assert.Contains("text Canvas/WorldSlotContainer/Slot7/Label: " + LanguageSet.GetText(EnumWords.EmptySlot), screen);
			Assert.DoesNotContain("Canvas Like", screen);
			Assert.True(Directory.Exists(dir + GameSetup.WorldsPath));
		});
	}

	[Fact]
	public void MenuListsSavedSlotsFromTheDataFolder() {
		Sandbox.OnMainThread(dir => {
			// An empty folder is enough for the slot to show as saved, with a Delete button and no
			// label.
			Directory.CreateDirectory(SlotFolder(dir, 3));
			string screen = Launch(dir);
			Assert.Contains("button Canvas/WorldSlotContainer/Slot3/Delete", screen);
			Assert.DoesNotContain("Slot3/Label", screen);
			Assert.DoesNotContain("Slot4/Delete", screen);
			Assert.Equal(8, GameObject.Find("Canvas/WorldSlotContainer").transform.childCount);
		});
	}

	[Fact]
	public void LikePromptAfterTwoStartsStoresTheStars() {
		Sandbox.OnMainThread(dir => {
			Launch(dir);
			Assert.DoesNotContain("Canvas Like", Launch(dir));
			// The third launch shows the like prompt.
			Assert.Contains("button Canvas Like(Clone)/LikeSend", Launch(dir));

			// Sending before the slider is moved keeps the prompt open and stores no stars.
			Host.Execute("click Canvas Like(Clone)/LikeSend");
			Host.Execute("frames 1");
			Assert.Contains("Canvas Like(Clone)", Host.Execute("screen"));
			Assert.False(PlayerPrefs.HasKey("StarLike"));

			Host.Execute("slider Canvas Like(Clone)/Slider 4");
			Host.Execute("click Canvas Like(Clone)/LikeSend");
			Host.Execute("frames 1");
			Assert.DoesNotContain("Canvas Like", Host.Execute("screen"));
			Assert.Equal(4, PlayerPrefs.GetInt("StarLike"));

			// With stars above three, the next start asks for a rating instead.
			string screen = Launch(dir);
			Assert.DoesNotContain("Canvas Like", screen);
			Assert.Contains("button Canvas Rate(Clone)/RateNever", screen);
			Host.Execute("click Canvas Rate(Clone)/RateNever");
			Host.Execute("frames 1");
			Assert.DoesNotContain("Canvas Rate", Host.Execute("screen"));
			Assert.True(PlayerPrefs.HasKey("RateShowed"));
			// Only the prompt's answer is written: the stars and the launch count stay.
			Assert.Equal(4, PlayerPrefs.GetInt("StarLike"));
			Assert.Equal(5, PlayerPrefs.GetInt("CantidadInicios"));
			screen = Launch(dir);
			// After RateNever, neither prompt shows on the following starts.
			Assert.DoesNotContain("Canvas Rate", screen);
			Assert.DoesNotContain("Canvas Like", Launch(dir));
		});
	}

	[Fact]
	public void DeletingASlotAsksFirst() {
		Sandbox.OnMainThread(dir => {
			Directory.CreateDirectory(SlotFolder(dir, 2));
			Launch(dir);
			Host.Execute("click Canvas/WorldSlotContainer/Slot2/Delete");
			Assert.Contains("text Canvas/DialogDelete/Message: ", Host.Execute("screen"));
			// No leaves the folder and closes the dialog; Yes deletes it and the slot shows its
			// empty label again.
			Host.Execute("click Canvas/DialogDelete/No");
			Assert.True(Directory.Exists(SlotFolder(dir, 2)));
			Assert.DoesNotContain("DialogDelete", Host.Execute("screen"));

			Host.Execute("click Canvas/WorldSlotContainer/Slot2/Delete");
			Host.Execute("click Canvas/DialogDelete/Yes");
			Assert.False(Directory.Exists(SlotFolder(dir, 2)));
			string screen = Host.Execute("screen");
			Assert.Contains("text Canvas/WorldSlotContainer/Slot2/Label", screen);
			Assert.DoesNotContain("Slot2/Delete", screen);
		});
	}

	[Fact]
	public void AdsButtonCallsThePhoneOnEveryThirdPressOnThePhoneBuild() {
		Sandbox.OnMainThread(dir => {
			Launch(dir);
			AndroidJavaClass.Calls.Clear();
			// Without AndroidStudioProyect, presses make no call.
			for (int i = 0; i < 3; i++) Host.Execute("click Canvas/MostarPublicidad");
			Assert.Empty(AndroidJavaClass.Calls);

			// The flag is static, so the finally restores it for later tests.
			GameSetup.AndroidStudioProyect = true;
			try {
				for (int i = 0; i < 5; i++) Host.Execute("click Canvas/MostarPublicidad");
			} finally {
				GameSetup.AndroidStudioProyect = false;
			}
			// Five presses give exactly one call.
			Assert.Equal(new[] { "com.game.LoadLibraries.CargarPublicidadUnity()" }, AndroidJavaClass.Calls);
		});
	}
}
