/*
 * Block shown by a prefab object instead of cube faces (doors, beds, lamps, furniture, growing
 * trees...): it names the prefab under Resources, its size in cells and the surface it rests on
 * (a PrefabReferencing value).
 */
public class PrefabBlock : Block {

	private string prefabName;
	private int sizeX, sizeY, sizeZ;
	private PrefabReferencing referencing;

	public PrefabBlock(EnumBlocks type, BlockPestania pestania, BlockGroup group, int flags, byte light, int tile,
		string prefabName, int sizeX, int sizeY, int sizeZ, PrefabReferencing referencing)
		: base(type, pestania, group, flags, light, tile) {
		this.prefabName = prefabName;
		this.sizeX = sizeX;
		this.sizeY = sizeY;
		this.sizeZ = sizeZ;
		this.referencing = referencing;
	}

	public string GetPrefabName() {
		return prefabName;
	}

	public int GetSizeX() {
		return sizeX;
	}

	public int GetSizeY() {
		return sizeY;
	}

	public int GetSizeZ() {
		return sizeZ;
	}

	/// <summary>
	/// The PrefabReferencing value as a byte: 0 floor, 1 walls, 2 ceiling, 3 none.
	/// </summary>
	public byte GetReferencing() {
		return (byte)referencing;
	}
}
