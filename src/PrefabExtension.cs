/*
 * Extra cell of a prefab that fills more than one cell (the foot of a bed, the top of a door):
 * complementPos points back at the main piece, which removing the extension removes too.
 */
public class PrefabExtension : Prefab {
}
