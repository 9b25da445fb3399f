/*
 * Liquid block (water): BlockData.IsFluid tells it apart from the others.
 */
public class FluidBlock : Block {
}
