/*
 * The map editor, instantiated by MapEditor.Show: the editor's scripts on one object, the
 * selection box (four closed loops of five points) and its status bar and export name field.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void RegisterMapEditorAsset() {
		Resources.Register("MapEditor", () => {
			GameObject go = Obj("MapEditor", (Transform)null, typeof(MapEditor), typeof(InputReading), typeof(SelectionRendering));
			MapEditor editor = go.GetComponent<MapEditor>();
			GameObject selection = Obj("Selection", go);
			for (int i = 1; i <= 4; i++) {
				LineRenderer line = Obj("Square" + i, selection, typeof(LineRenderer)).GetComponent<LineRenderer>();
				line.points = new Vector3[5];
			}
			GameObject canvas = Obj("Canvas", go, typeof(RectTransform));
			editor.statusBarText = Obj("StatusBar", canvas, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
			editor.exportFileNameInput = Obj("ExportFileName", canvas, typeof(RectTransform), typeof(InputField)).GetComponent<InputField>();
			editor.toolBarLeftItemsNumber = 5;
			editor.showToolBarLeft = true;
			editor.showToolBarRight = true;
			return go;
		});
	}
}
