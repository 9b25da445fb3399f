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

	public void Grow(Vector3i worldPos) {
		throw new System.NotImplementedException();
	}

	public void setTime(int time, Vector3i worldPos) {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// TreeGrowingMotor has drawn phase, placing blocks at putBlockPositions.
	/// </summary>
	public void PhaseDrawingResponse(int phase, List<Vector3i> putBlockPositions) {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Stops growing and stays in the map as it is.
	/// </summary>
	public void StopGrowth() {
		throw new System.NotImplementedException();
	}
}
