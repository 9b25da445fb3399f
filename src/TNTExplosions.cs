/*
 * Sets off TNT: a TNT block lit with the fuse explodes and removes the blocks around it.
 */
using UnityEngine;

public class TNTExplosions : MonoBehaviour {

	public void StartExplosion(Vector3i worldPos) {
		throw new System.NotImplementedException();
	}
}
