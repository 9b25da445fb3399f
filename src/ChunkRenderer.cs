/*
 * Shows one chunk in the scene (its mesh and collider) and rebuilds it when the chunk's light has
 * been marked dirty.
 */
using UnityEngine;

public class ChunkRenderer : MonoBehaviour {

	public void SetLightDirty() {
		throw new System.NotImplementedException();
	}
}
