/*
 * Light switch prefab. A switch wired to a lamp has hasLamp set and complementPos pointing at the
 * lamp's cell.
 */
public class Switch : Prefab {
	public bool hasLamp;

	public override void OnStart(PrefabBlock prefabBlock, BlockDirection direction, Vector3i dimensions, bool newBlock) {
		base.OnStart(prefabBlock, direction, dimensions, newBlock);

		// El interruptor nuevo se une a la lampara que lo esperaba, y el jugador vuelve a tener la lampara
		if (newBlock && Map.lampWithoutSwitch) {
			Lamp lamp = Map.Instance.GetBlock(Map.lampPosition).associatedObject.GetComponent<Lamp>();
			lamp.hasSwitch = true;
			lamp.complementPos = GetTransformPosition();
			hasLamp = true;
			complementPos = Map.lampPosition;
			Map.lampWithoutSwitch = false;
			Builder.Instance.SetSelectedBlock(EnumBlocks.Lamp);
		}
	}

	public override bool hasActionOnTouch() {
		return true;
	}

	/// <summary>
	/// Turns the wired lamp on or off.
	/// </summary>
	public override void OnTouch() {
		if (!hasLamp)
			return;
		BlockData lampBlock = Map.Instance.GetBlock(complementPos);
		if (lampBlock.block == null || lampBlock.block.GetBlockType() != EnumBlocks.Lamp)
			return;

		Lamp lamp = lampBlock.associatedObject.GetComponent<Lamp>();
		lamp.on = !lamp.on;
		lamp.FixLight();
		ChunkSaver.CheckForSave(Map.Instance.GetChunkPosition(complementPos));
	}
}
