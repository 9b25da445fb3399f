/*
 * Lamp prefab: lights its surroundings while on. A lamp wired to a switch has hasSwitch set and
 * complementPos pointing at the switch's cell.
 */
public class Lamp : Prefab {
	public bool on;
	public bool hasSwitch;

	public override void OnStart(PrefabBlock prefabBlock, BlockDirection direction, Vector3i dimensions, bool newBlock) {
		base.OnStart(prefabBlock, direction, dimensions, newBlock);

		// Una lampara nueva se enciende y espera su interruptor: el jugador pasa a tener el Switch
		if (newBlock) {
			on = true;
			Map.lampWithoutSwitch = true;
			Map.lampPosition = GetTransformPosition();
			Builder.Instance.SetSelectedBlock(prefabBlock);
		}
	}

	public override void OnBuild(Vector3i worldPos, BlockDirection direction) {
		base.OnBuild(worldPos, direction);
		transform.GetChild(0).gameObject.SetActive(on);
	}

	public override void OnPrefabDestroy(bool save) {
		// Ya no hay lampara esperando interruptor
		if (Map.lampWithoutSwitch && Map.lampPosition == GetTransformPosition())
			Map.lampWithoutSwitch = false;

		base.OnPrefabDestroy(save);
	}

	/// <summary>
	/// Brings the shown light and the map's light in line with on.
	/// </summary>
	public void FixLight() {
		transform.GetChild(0).gameObject.SetActive(on);
		LightComputerUtils.SetLightDirty(GetTransformPosition());
	}
}
