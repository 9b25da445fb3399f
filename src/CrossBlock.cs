/*
 * Block drawn as two crossed planes (grass tufts, plants, fungi); it stands on the block below it.
 */
public class CrossBlock : Block {
}
