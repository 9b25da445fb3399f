/*
 * Stair-shaped block, built by StaircaseBuilder from a lower slab and an upper step; the texture
 * coordinates of each face depend on the part.
 */
using UnityEngine;

public class StaircaseBlock : Block {

	public StaircaseBlock(EnumBlocks type, BlockPestania pestania, BlockGroup group, int flags, byte light, int tile)
		: base(type, pestania, group, flags, light, tile) {
	}

	/// <summary>
	/// Texture coordinates for one face of the lower slab, or of the upper step when upper is set:
	/// the lower or upper half of the block's tile.
	/// </summary>
	public Vector2[] GetFaceUV(CubeFace face, BlockDirection direction, bool upper) {
		return upper ? GetTileUV(.5f, 1f) : GetTileUV(0f, .5f);
	}

	public override MeshBuilder Build() {
		return StaircaseBuilder.Build(this);
	}
}
