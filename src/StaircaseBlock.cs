/*
 * Stair-shaped block, built by StaircaseBuilder from a lower slab and an upper step; the texture
 * coordinates of each face depend on the part.
 */
using UnityEngine;

public class StaircaseBlock : Block {

	/// <summary>
	/// Texture coordinates for one face of the lower slab, or of the upper step when upper is set.
	/// </summary>
	public Vector2[] GetFaceUV(CubeFace face, BlockDirection direction, bool upper) {
		throw new System.NotImplementedException();
	}
}
