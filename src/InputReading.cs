/*
 * Reads keyboard input each frame and turns it into state changes on the MapEditor and
 * SelectionRendering components of the same GameObject. Update first closes the import and export
 * modes whenever the left toolbar focus no longer points at them. It then skips all key handling
 * while the game is paused. ReadAllInput toggles editor modes with two-second legend messages and
 * nudges the selection's position or size along the chosen axis. It also cycles focus among three
 * bars, letting number keys pick an item in the focused toolbar.
 */
using System;
using UnityEngine;

//This class is only for reading inputs
public class InputReading : MonoBehaviour {
	//references --------------

	private MapEditor mapEditor;
	private SelectionRendering selectionRendering;

	//Extern vars --------------

	public int toolBarLeftFocus = 0;
	public int toolBarRightFocus = 0;
	//0=left toolbar, 1=block prefab toolbar, 2=right toolbar
	public int focus = 0;
	public bool moveSelectionMode;

	//Unity functions -----------

	void Start () {
		// Both lookups expect the components on this GameObject; if either is missing, the first
		// use in Update throws.
		mapEditor = GetComponent<MapEditor>();
		selectionRendering = GetComponent<SelectionRendering>();
	}
	
	void Update () {

		if (toolBarLeftFocus != 3)//not in the import search mode
		{
			mapEditor.importToolSelected = false;
		}
		if (toolBarLeftFocus != 2 && mapEditor.showExportGUI)//not in the export search mode
		{
			mapEditor.showExportGUI = false;
			// InputToGame runs only in the frame the export GUI is closed, because showExportGUI
			// is cleared first.
			mapEditor.InputToGame();
		}
		if (GameSetup.gameState != GameState.Pause)//if not in the pause scene...
		{
			ReadAllInput();
		}
    }

	//Others -----------------------

	private void ReadAllInput()
	{

		//Cycle modes stuff

		#region Change cycle selection mode

		if (Input.GetKeyDown(KeyCode.T))
		{

			mapEditor.externalSelectionMode = !mapEditor.externalSelectionMode;

			if(mapEditor.externalSelectionMode)
			{
				mapEditor.legendText = "Modo de seleccion: Externa";
			}else
			{
				mapEditor.legendText = "Modo de seleccion: Interna";
			}
			mapEditor.legendTime = 2f;
		}
		#endregion

		#region Hide  toolbar

		if (Input.GetKeyDown(KeyCode.Q))
		{
			mapEditor.showToolBarLeft = !mapEditor.showToolBarLeft;
			if (mapEditor.showToolBarLeft)
			{
				focus = 0;
			}
		}
		#endregion

		#region Change place mode

		else if(Input.GetKeyDown(KeyCode.R))
		{
			mapEditor.replaceMode++;
			// replaceMode cycles through 0 to 3: one press at 3 wraps it to 0.
			if(mapEditor.replaceMode > 3)
			{
				mapEditor.replaceMode = 0;
			}
		}
		#endregion

		#region Change Focus

		else if (Input.GetKeyDown(KeyCode.Tab))
		{
			// focus may reach 3 here; it is wrapped, and moved past hidden toolbars, further down
			// in the same frame.
			focus++;
		}
		#endregion

		#region Change between move and size selected

		if (Input.GetKeyDown(KeyCode.M))
		{
			moveSelectionMode = !moveSelectionMode;

			if(moveSelectionMode)
			{
				mapEditor.legendText = "Modo mover selección";
			}else
			{
				mapEditor.legendText = "Modo tamaño selección";
			}
			mapEditor.legendTime = 2f;

		}
		#endregion

		#region Change current selected coordenate

		if (Input.GetKeyDown(KeyCode.X))
		{
			mapEditor.currentCoordenate = 0;
			mapEditor.legendText = "X selected";
			mapEditor.legendTime = 2f;
		}
		if (Input.GetKeyDown(KeyCode.Y))
		{
			mapEditor.currentCoordenate = 1;
			mapEditor.legendText = "Y selected";
			mapEditor.legendTime = 2f;
		}
		if (Input.GetKeyDown(KeyCode.Z))
		{
			mapEditor.currentCoordenate = 2;
			mapEditor.legendText = "Z selected";
			mapEditor.legendTime = 2f;
		}
		#endregion

		#region Move selection position

		if (Input.GetKeyDown(KeyCode.I))
		{

			Vector3i vectorChange = Vector3i.zero;

			// Any currentCoordenate outside 0 to 2 leaves vectorChange at zero, so the selection
			// stays the same but its data is still shown.
			switch (mapEditor.currentCoordenate)
			{
				case 0:
					vectorChange.x = -1;
					break;
				case 1:
					vectorChange.y = -1;
					break;
				case 2:
					vectorChange.z = -1;
					break;
			}

			if (moveSelectionMode)
			{
				selectionRendering.selectionPos += vectorChange;
			}
			else
			{
				selectionRendering.selectionSize += vectorChange;
			}

			mapEditor.showSelectionData();
		}

		if (Input.GetKeyDown(KeyCode.O))
		{
			Vector3i vectorChange = Vector3i.zero;

			switch (mapEditor.currentCoordenate)
			{
				case 0:
					vectorChange.x = 1;
					break;
				case 1:
					vectorChange.y = 1;
					break;
				case 2:
					vectorChange.z = 1;
					break;
			}

			if (moveSelectionMode)
			{
				selectionRendering.selectionPos += vectorChange;
			}
			else
			{
				selectionRendering.selectionSize += vectorChange;
			}

			mapEditor.showSelectionData();

		}
		#endregion

		#region Only for quit this

		if (Input.GetKeyDown(KeyCode.Minus))
		{
			UnityEngine.Object.Destroy(mapEditor.gameObject);
			MapEditor.enabled = false;
		}
		#endregion

		#region Modo cubo chunck

		if (Input.GetKeyDown(KeyCode.C))
		{
			selectionRendering.baseSelectionOnChunk = !selectionRendering.baseSelectionOnChunk;
			if (selectionRendering.baseSelectionOnChunk)
			{
				mapEditor.legendText = "Modo chunk";
			}else
			{
				mapEditor.legendText = "Modo no chunk";
			}
			mapEditor.legendTime = 2f;
		}
		#endregion

		#region Special tools

		#region import tool
		
		// SelectImportTool is called on every frame in which importToolSelected is false; Update
		// clears that flag whenever the left focus leaves 3.
		if (toolBarLeftFocus == 3)
		{
			if(!mapEditor.importToolSelected)
			{
				mapEditor.SelectImportTool();
			}
			if(Input.GetKeyDown(KeyCode.V))
			{
				mapEditor.NextImportFile(1);
			}
			if (Input.GetKeyDown(KeyCode.F))
			{
				mapEditor.NextImportFile(5);
			}
		}
		
		#endregion
		#endregion

		#region previews stuff

		if (Input.GetKeyDown(KeyCode.H))
		{
			mapEditor.showHelp = !mapEditor.showHelp;
		}
		#endregion

		#region Change selected items

		// Worked example: with the right toolbar hidden, focus 2 becomes 3 and wraps to 0. If the
		// left toolbar is hidden too, focus moves on to 1 only in the next frame.
		if (focus == 0 && !mapEditor.showToolBarLeft)
		{
			focus++;
		}
		if (focus > 2)
		{
			focus = 0;
		}
		if (focus == 2 && !mapEditor.showToolBarRight)
		{
			focus++;
		}
		if (focus > 2)
		{
			focus = 0;
		}

		// Only focus 1, the blocks bar, leaves the static blocks bar enabled.
		if (focus != 1)
		{
			MapEditor.disableBlocksBar = true;
		}
		else
		{
			MapEditor.disableBlocksBar = false;
		}

		if (focus == 0)//Left toolbar
		{
			// GetKey fires on every frame a key is held; when several digits are held, the highest
			// wins because later checks overwrite.
			if (Input.GetKey(KeyCode.Alpha1))
			{
				toolBarLeftFocus = 0;
			}
			if (Input.GetKey(KeyCode.Alpha2))
			{
				toolBarLeftFocus = 1;
			}
			if (Input.GetKey(KeyCode.Alpha3))
			{
				toolBarLeftFocus = 2;
			}
			if (Input.GetKey(KeyCode.Alpha4))
			{
				toolBarLeftFocus = 3;
			}
			if (Input.GetKey(KeyCode.Alpha5))
			{
				toolBarLeftFocus = 4;
			}

			// Clamps to the last item, e.g. with 4 items Alpha5 (index 4) ends as 3.
			if (toolBarLeftFocus >= mapEditor.toolBarLeftItemsNumber)
			{
				toolBarLeftFocus = mapEditor.toolBarLeftItemsNumber - 1;
			}
		}
		
		if (focus == 2)//Right toolbar
		{
			int oldSelected = toolBarRightFocus;

			if (Input.GetKey(KeyCode.Alpha1))
			{
				toolBarRightFocus = 0;
			}
			if (Input.GetKey(KeyCode.Alpha2))
			{
				toolBarRightFocus = 1;
			}
			if (Input.GetKey(KeyCode.Alpha3))
			{
				toolBarRightFocus = 2;
			}
			if (Input.GetKey(KeyCode.Alpha4))
			{
				toolBarRightFocus = 3;
			}
			if (Input.GetKey(KeyCode.Alpha5))
			{
				toolBarRightFocus = 4;
			}
			if (Input.GetKey(KeyCode.Alpha6))
			{
				toolBarRightFocus = 5;
			}
			if (Input.GetKey(KeyCode.Alpha7))
			{
				toolBarRightFocus = 6;
			}
			if (Input.GetKey(KeyCode.Alpha8))
			{
				toolBarRightFocus = 7;
			}
			if (Input.GetKey(KeyCode.Alpha9))
			{
				toolBarRightFocus = 8;
			}

			// The selection size is refreshed only when the right-toolbar choice changed in this
			// frame.
			if (oldSelected != toolBarRightFocus)
			{
				selectionRendering.UpdateSelectionSize();
			}

			// Clamps to the last ToolBarRightTools entry, e.g. with 6 entries Alpha9 (index 8)
			// ends as 5.
			if(toolBarRightFocus >= Enum.GetNames(typeof(MapEditor.ToolBarRightTools)).Length)
			{
				toolBarRightFocus = Enum.GetNames(typeof(MapEditor.ToolBarRightTools)).Length - 1;
			}
		}
		#endregion
    }
}
