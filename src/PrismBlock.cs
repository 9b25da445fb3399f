/*
 * Stair block made of another block's material: putting the same prism on top of one turns the
 * cell back into that associated full block.
 */
public class PrismBlock : StaircaseBlock {

	private EnumBlocks associatedBlock;

	public PrismBlock(EnumBlocks type, BlockPestania pestania, BlockGroup group, int flags, byte light, int tile, EnumBlocks associatedBlock)
		: base(type, pestania, group, flags, light, tile) {
		this.associatedBlock = associatedBlock;
	}

	public EnumBlocks GetAssociatedBlock() {
		return associatedBlock;
	}
}
