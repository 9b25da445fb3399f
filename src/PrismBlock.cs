/*
 * Stair block made of another block's material: putting the same prism on top of one turns the
 * cell back into that associated full block.
 */
public class PrismBlock : StaircaseBlock {

	public EnumBlocks GetAssociatedBlock() {
		throw new System.NotImplementedException();
	}
}
