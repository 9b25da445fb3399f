/*
 * Every frame, casts a ray from the screen centre to find the block the player aims at and works
 * out the lowest corner of a selection box. It writes that corner into
 * mapEditor.selectionInitPoint and draws the box's edges with four closed LineRenderer loops. The
 * order inside Update matters. The aimed position must be refreshed first. actualSelectionSize and
 * actualSelectionPos are then reset from selectionSize and selectionPos, so the corner step can
 * rotate them. Drawing reads them last. selectionSize itself is only changed by
 * UpdateSelectionSize, by the import path, or by the minimum-of-1 clamp.
 */
using UnityEngine;

public class SelectionRendering : MonoBehaviour {

	private MapEditor mapEditor;
	private InputReading inputReading;
	private Camera sceneCamera;
	/// <summary>
	/// Recomputed in UpdateSelectionInitPoint from the character's backward vector, so this default
	/// only holds until that method first runs.
	/// </summary>
	public BlockDirection playerDirection = BlockDirection.X_MINUS;
	public Vector3 selectedBlockPos;
	public bool baseSelectionOnChunk;
	public Vector3i selectionSize = new Vector3i(1,1,1);
	public Vector3i importSelectionSize;
	/// <summary>
	/// The size as drawn: X and Z are swapped when the player faces along the X axis.
	/// </summary>
	public Vector3i actualSelectionSize;
	public Vector3i selectionPos = Vector3i.zero;
	public Vector3i actualSelectionPos = Vector3i.zero;

	// Use this for initialization
	void Start () {
		mapEditor = GetComponent<MapEditor> ();
		inputReading = GetComponent<InputReading> ();
		sceneCamera = (Camera) FindObjectOfType(typeof(Camera));
		baseSelectionOnChunk = false;
	}

	// Update is called once per frame
	void Update () {
		UpdateSelectedBlockPos ();
		// Reset every frame so the X/Z swap and the offset rotation from the previous frame never
		// build up.
		actualSelectionSize = selectionSize;
		actualSelectionPos = selectionPos;

		// Left toolbar focus 3 takes priority and uses importSelectionSize, and chunk-based
		// placement only applies outside it; chunk mode does no rotation.
		if(inputReading.toolBarLeftFocus == 3) {
			UpdateSelectionInitPoint(true);
		} else if (baseSelectionOnChunk) {
			UpdateChunkBasedSelection ();
		} else {
			UpdateSelectionInitPoint(false);
		}

		DrawSelectionLines ();
	}

	/// <summary>
	/// Updates the selectedBlock position which contains the position of the user aim.
	/// </summary>
	private void UpdateSelectedBlockPos () {

		bool reducir = true;
		if (mapEditor.externalSelectionMode) {
			reducir = false;
		}
		// The ray goes through the centre of the screen, using integer division of the screen
		// size.
		Vector3 pos = new Vector3 (Screen.width / 2, Screen.height / 2, 0);

		Ray ray = sceneCamera.ScreenPointToRay(pos);
		RaycastHit hit;
		Vector3i hitBlockPos = Vector3i.zero;
		// On a miss, hitBlockPos stays zero, so the selection falls back to the world origin.
		if (Physics.Raycast (ray, out hit, 100f)) {

			Vector3 tmp = hit.point;
			// The nudge along the ray pushes a point lying on a face just inside the struck block,
			// so rounding picks that block rather than its neighbour. For example, x = 2.5 moving
			// toward +x becomes 2.51 and rounds to 3.
			tmp += ray.direction * 0.01f;
			// Coge el punto donde el player mira y le sumas la direccion de la camara por 0.01f
			int x = Mathf.RoundToInt (tmp.x);
			int y = Mathf.RoundToInt (tmp.y);
			int z = Mathf.RoundToInt (tmp.z);
			hitBlockPos = new Vector3i (x, y, z);
			if (!reducir) {
				// In external selection mode, the face normal steps back out of the struck block
				// to the empty cell in front of the face.
				hitBlockPos += new Vector3i (hit.normal);
			}
		}

		selectedBlockPos = new Vector3 (hitBlockPos.x, hitBlockPos.y, hitBlockPos.z);
	}

	/// <summary>
	/// Maps the right toolbar index to a box size. Any index not listed leaves the current size
	/// unchanged.
	/// </summary>
	public void UpdateSelectionSize() {
		switch (inputReading.toolBarRightFocus) {
		case 0 :
			selectionSize = new Vector3i (1, 1, 1);
			break;
		case 2 :
			selectionSize = new Vector3i (16, 1, 1);
			break;
		case 3 :
			selectionSize = new Vector3i (1, 1, 16);
			break;
		case 1 :
			selectionSize = new Vector3i (1, 16, 1);
			break;
		case 4 :
			selectionSize = new Vector3i (16, 1, 16);
			break;
		case 5 :
			selectionSize = new Vector3i (16, 16, 1);
			break;
		case 6 :
			selectionSize = new Vector3i (1, 16, 16);
			break;
		case 7 :
			selectionSize = new Vector3i (16, 16, 16);
			break;
		}
	}

	private void UpdateChunkBasedSelection () {
		// Blocks span ±0.5 around integer centres, so subtracting 0.5 gives the block's lowest
		// corner.
		float x = selectedBlockPos.x - 0.5f;
		float y = selectedBlockPos.y - 0.5f;
		float z = selectedBlockPos.z - 0.5f;
		// The casts only drop a fractional part that is already zero, because selectedBlockPos is
		// built from integers.
		BlockInMap block = Map.Instance.GetBlockInMap (new Vector3i ((int) selectedBlockPos.x, (int) selectedBlockPos.y, (int) selectedBlockPos.z));

		if (inputReading.toolBarRightFocus == 2) {
			// The axes named by the toolbar index are snapped to the chunk's lowest edge:
			// chunkPosition.x = 2 gives 2 * 16 - 0.5 = 31.5. All other axes stay on the aimed
			// block, and index 0 snaps nothing.
			x = block.chunkPosition.x * Chunk.SIZE - 0.5f;
		}
		if (inputReading.toolBarRightFocus == 3) {
			z = block.chunkPosition.z * Chunk.SIZE - 0.5f;
		}
		if(inputReading.toolBarRightFocus == 1) {
			y = block.chunkPosition.y * Chunk.SIZE - 0.5f;
		}
		if (inputReading.toolBarRightFocus == 4 ) {
			x = block.chunkPosition.x * Chunk.SIZE - 0.5f;
			z = block.chunkPosition.z * Chunk.SIZE - 0.5f;
		}
		if(inputReading.toolBarRightFocus == 5) {
			x = block.chunkPosition.x * Chunk.SIZE - 0.5f;
			y = block.chunkPosition.y * Chunk.SIZE - 0.5f;
		}
		if(inputReading.toolBarRightFocus == 6) {
			z = block.chunkPosition.z * Chunk.SIZE - 0.5f;
			y = block.chunkPosition.y * Chunk.SIZE - 0.5f;
		}
		if(inputReading.toolBarRightFocus == 7) {
			x = block.chunkPosition.x * Chunk.SIZE - 0.5f;
			y = block.chunkPosition.y * Chunk.SIZE - 0.5f;
			z = block.chunkPosition.z * Chunk.SIZE - 0.5f;
		}

		mapEditor.selectionInitPoint = new Vector3 (x, y, z);
	}

	private void UpdateSelectionInitPoint (bool import) {
		if (import) {
			selectionSize = importSelectionSize;
		}
		// X and Z are forced to at least 1 so the box keeps a footprint; Y is left as is.
		if (selectionSize.x < 1) {
			selectionSize.x = 1;
		}
		if (selectionSize.z < 1) {
			selectionSize.z = 1;
		}
		float y = selectedBlockPos.y - 0.5f;
		float x = 0;
		float z = 0;
		// For example, a width of 16 gives 8 and a width of 1 gives 0. This half-width centres the
		// box sideways on the aimed block.
		int halfsizex = Mathf.FloorToInt(selectionSize.x / 2);
		playerDirection = Builder.GetDirection (-mapEditor.characterInputController.transform.forward);

		// The box starts at the aimed block and extends toward +z. For aim (10, 5, 4) and size
		// (16, 1, 1), the corner is x = 9.5 - 8 = 1.5 and z = 3.5.
		if(playerDirection == BlockDirection.Z_MINUS) {
			z = selectedBlockPos.z - 0.5f;
			x = selectedBlockPos.x - 0.5f - halfsizex;
			actualSelectionPos.z = selectionPos.z;
			actualSelectionPos.x = selectionPos.x;
		} else if (playerDirection == BlockDirection.Z_PLUS) {
			z = selectedBlockPos.z + 0.5f - selectionSize.z;
			x = selectedBlockPos.x + 0.5f  - selectionSize.x + halfsizex;
			actualSelectionPos.z = -selectionPos.z;
			actualSelectionPos.x = -selectionPos.x;
		} else if (playerDirection == BlockDirection.X_MINUS) {
			z = selectedBlockPos.z + 0.5f - selectionSize.x + halfsizex;
			x = selectedBlockPos.x - 0.5f;
			actualSelectionPos.x = selectionPos.z;
			actualSelectionPos.z = -selectionPos.x;
		} else if (playerDirection == BlockDirection.X_PLUS) {
			z = selectedBlockPos.z - 0.5f - halfsizex;
			x = selectedBlockPos.x + 0.5f - selectionSize.z;
			actualSelectionPos.x = -selectionPos.z;
			actualSelectionPos.z = selectionPos.x;
		}

		// Swaps the drawn footprint to match the quarter turn applied in the X branches above.
		if (playerDirection == BlockDirection.X_MINUS || playerDirection == BlockDirection.X_PLUS) {
			actualSelectionSize.x = selectionSize.z;
			actualSelectionSize.z = selectionSize.x;
		}

		// The offset is added after rotation, so it moves the box relative to the player's facing.
		mapEditor.selectionInitPoint = new Vector3 (x, y, z) + (Vector3) actualSelectionPos;
	}

	/// <summary>
	/// Draw the 4 rectangular lines of the selected area.
	/// </summary>
	private void DrawSelectionLines () {
		// Each loop has five points, with the last repeating the first to close the rectangle.
		// Each LineRenderer must therefore accept indices 0 to 4.
		Vector3[] positions = new Vector3[5];
		Vector3[] posdaw1 = new Vector3[5];
		Vector3[] posdaw2 = new Vector3[5];
		Vector3[] posdaw3 = new Vector3[5];
		
		// The bottom face lies in the XZ plane at the corner's height.
		posdaw1[0] = mapEditor.selectionInitPoint;
		posdaw1[1] = new Vector3 (posdaw1[0].x, posdaw1[0].y, posdaw1[0].z + actualSelectionSize.z);
		posdaw1[2] = new Vector3 (posdaw1[1].x + actualSelectionSize.x, posdaw1[1].y, posdaw1[1].z);
		posdaw1[3] = new Vector3 (posdaw1[2].x, posdaw1[2].y, posdaw1[2].z - actualSelectionSize.z);
		posdaw1[4] = posdaw1[0];
		
		for (int i=0; i<positions.Length; i++) {
			// The top face is the bottom face raised by the box height. Bottom, top, front and
			// back loops together cover all twelve edges.
			positions[i] = posdaw1[i] + Vector3.up * actualSelectionSize.y;
		}
		
		// The front face lies in the XY plane at the corner's z. posdaw2 is the same face shifted
		// back by the depth.
		posdaw3 [0] = mapEditor.selectionInitPoint;
		posdaw3 [1] = new Vector3 (posdaw3[0].x + actualSelectionSize.x, posdaw3[0].y, posdaw3[0].z);
		posdaw3[2] = new Vector3 (posdaw3[1].x, posdaw3[1].y + actualSelectionSize.y, posdaw3[1].z);
		posdaw3[3] = new Vector3 (posdaw3[2].x - actualSelectionSize.x, posdaw3[2].y, posdaw3[2].z);
		posdaw3[4] = posdaw3[0];
		
		for (int i=0; i<posdaw2.Length; i++) {
			posdaw2[i] = posdaw3[i] + Vector3.forward * actualSelectionSize.z;
		}
		
		// Requires a child named Selection with children Square1 to Square4, each holding a
		// LineRenderer. A missing child throws when .gameObject is read.
		GameObject gameObj = transform.Find("Selection").gameObject;

		// Square 1
		GameObject aux = gameObj.transform.Find ("Square1").gameObject;
		LineRenderer lRender = aux.GetComponentInChildren<LineRenderer>();
		for( int i=0; i<positions.Length; i++) {
			lRender.SetPosition( i, positions[i]);
		}
		
		// Square 2
		aux = gameObj.transform.Find ("Square2").gameObject;
		lRender = aux.GetComponentInChildren<LineRenderer>();
		for( int i=0; i<posdaw1.Length; i++) {
			lRender.SetPosition( i, posdaw1[i]);
		}
		
		// Square 3
		aux = gameObj.transform.Find ("Square3").gameObject;
		lRender = aux.GetComponentInChildren<LineRenderer>();
		// All four arrays have length 5, so the posdaw1.Length bound matches posdaw2.
		for( int i=0; i<posdaw1.Length; i++) {
			lRender.SetPosition( i, posdaw2[i]);
		}
		
		// Square 4
		aux = gameObj.transform.Find ("Square4").gameObject;
		lRender = aux.GetComponentInChildren<LineRenderer>();
		for( int i=0; i<posdaw1.Length; i++) {
			lRender.SetPosition( i, posdaw3[i]);
		}
	}
}
