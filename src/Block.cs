/*
 * One kind of block of the block set: its type, name, inventory tab and group, what the map asks
 * of it (light it gives, transparency, solidity, anchoring to a neighbour, whether another block
 * may take its cell), its texture atlas and the preview mesh shown on inventory buttons and in the
 * hand.
 */
public class Block {

	public EnumBlocks GetBlockType() {
		throw new System.NotImplementedException();
	}

	public string GetName() {
		throw new System.NotImplementedException();
	}

	public BlockPestania GetBlockPestania() {
		throw new System.NotImplementedException();
	}

	public BlockGroup GetBlockGroup() {
		throw new System.NotImplementedException();
	}

	public byte GetLight() {
		throw new System.NotImplementedException();
	}

	public bool IsAlpha() {
		throw new System.NotImplementedException();
	}

	public bool IsSolid() {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Anchored blocks (ladders, lights, switches...) hang on the neighbour their direction names.
	/// </summary>
	public bool IsAnchored() {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Whether another block may be put in a cell holding this one (water, for example).
	/// </summary>
	public bool IsOccupiable() {
		throw new System.NotImplementedException();
	}

	public int GetAtlasID() {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Mesh of the block alone at the origin, fully lit, for previews.
	/// </summary>
	public MeshBuilder Build() {
		throw new System.NotImplementedException();
	}
}
