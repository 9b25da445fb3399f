/*
 * Sapling prefab that grows into a tree over time. GrowingTrees calls Grow on it every cycle;
 * TreeGrowingMotor draws each phase and reports back through PhaseDrawingResponse, or stops it
 * when the tree has no room. time is the phase times GrowingTrees.loopsInCycle and posInArray its
 * bucket in GrowingTrees; exports write time + posInArray and setTime splits such a value back.
 */
using System.Collections.Generic;

public class GrowingTree : Prefab {
	public int time;
	public int posInArray;
	public bool growingFinished;

	public override void OnStart(PrefabBlock prefabBlock, BlockDirection direction, Vector3i dimensions, bool newBlock) {
		base.OnStart(prefabBlock, direction, dimensions, newBlock);

		// Recien sembrado: fase 0 en el cubo del segundo actual; uno cargado llega por setTime
		if (newBlock)
			posInArray = GrowingTrees.AddToList(GetTransformPosition());
	}

	public override void OnPrefabDestroy(bool save) {
		StopGrowth();
		base.OnPrefabDestroy(save);
	}

	public void Grow(Vector3i worldPos) {
		TreeGrowingMotor motor = Map.Instance.GetComponent<TreeGrowingMotor>();
		int phase = time / GrowingTrees.loopsInCycle;

		// Si le quitaron o taparon parte del arbol de la fase actual, deja de crecer
		if (!motor.IsTrunkComplete(worldPos, phase)) {
			StopGrowth();
			return;
		}
		motor.drawCurrentPhase(worldPos, phase + 1);
	}

	public void setTime(int time, Vector3i worldPos) {
		posInArray = time % GrowingTrees.loopsInCycle;
		this.time = time - posInArray;
		GrowingTrees.AddToList(worldPos, posInArray);
	}

	/// <summary>
	/// TreeGrowingMotor has drawn phase, placing blocks at putBlockPositions.
	/// </summary>
	public void PhaseDrawingResponse(int phase, List<Vector3i> putBlockPositions) {
		// Detenido a mitad del dibujo: se queda como esta
		if (growingFinished)
			return;

		TreeGrowingMotor motor = Map.Instance.GetComponent<TreeGrowingMotor>();
		Vector3i pos = GetTransformPosition();

		if (phase > 1)
			motor.RemovePreviousPhase(pos, phase - 1, putBlockPositions);
		time = phase * GrowingTrees.loopsInCycle;
		ChunkSaver.CheckForSave(Map.Instance.GetChunkPosition(pos));

		// Ultima fase: el arbolito se vuelve tronco
		if (phase >= GrowingTrees.phasesNumber) {
			OnPrefabDestroy(true);
			motor.PutWoodBlockInsteadOfItem(pos);
		}
	}

	/// <summary>
	/// Stops growing and stays in the map as it is.
	/// </summary>
	public void StopGrowth() {
		if (growingFinished)
			return;
		growingFinished = true;
		GrowingTrees.RemoveFromList(posInArray, GetTransformPosition());
	}
}
