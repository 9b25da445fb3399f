/*
 * Liquid block (water): BlockData.IsFluid tells it apart from the others.
 */
public class FluidBlock : Block {

	public FluidBlock(EnumBlocks type, BlockPestania pestania, BlockGroup group, int flags, byte light, int tile)
		: base(type, pestania, group, flags, light, tile) {
	}
}
