/*
 * Stand-in for Unity's immediate-mode GUI: nothing is drawn. DrawTexture keeps what a frame drew,
 * and Button returns true once after the host pressed a button with that label.
 */
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static int depth;
		static readonly HashSet<string> pressed = new HashSet<string>();
		/// <summary>The buttons and textures drawn in the last frame's OnGUI, for the host's screen.</summary>
		public static readonly List<string> drawn = new List<string>();

		/// <summary>Presses the OnGUI button with this label in the next frame that draws it.</summary>
		public static void Press(string label) { pressed.Add(label); }

		internal static void BeginFrame() { drawn.Clear(); }

		public static bool Button(Rect position, string text) {
			drawn.Add("button \"" + text + "\"");
			return pressed.Remove(text);
		}
		public static void DrawTexture(Rect position, Texture image) {
			drawn.Add("texture " + (image != null ? image.name : "none") + " at " + position);
		}
	}
}
