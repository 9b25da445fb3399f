/*
 * Extra cell of a prefab that fills more than one cell (the foot of a bed, the top of a door):
 * complementPos points back at the main piece, which removing the extension removes too.
 */
public class PrefabExtension : Prefab {

	public override void OnStart(PrefabBlock prefabBlock, BlockDirection direction, Vector3i dimensions, bool newBlock) {
		base.OnStart(prefabBlock, direction, dimensions, newBlock);
		isComplement = true;
	}

	// Tocar la extension es tocar la pieza principal
	public override bool hasActionOnTouch() {
		return GetMainPiece().hasActionOnTouch();
	}

	public override void OnTouch() {
		GetMainPiece().OnTouch();
	}

	Prefab GetMainPiece() {
		return Map.Instance.GetBlock(complementPos).associatedObject.GetComponent<Prefab>();
	}
}
