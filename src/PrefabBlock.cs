/*
 * Block shown by a prefab object instead of cube faces (doors, beds, lamps, furniture, growing
 * trees...): it names the prefab under Resources, its size in cells and the surface it rests on
 * (a PrefabReferencing value).
 */
public class PrefabBlock : Block {

	public string GetPrefabName() {
		throw new System.NotImplementedException();
	}

	public int GetSizeX() {
		throw new System.NotImplementedException();
	}

	public int GetSizeY() {
		throw new System.NotImplementedException();
	}

	public int GetSizeZ() {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// The PrefabReferencing value as a byte: 0 floor, 1 walls, 2 ceiling, 3 none.
	/// </summary>
	public byte GetReferencing() {
		throw new System.NotImplementedException();
	}
}
