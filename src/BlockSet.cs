/*
 * The game's catalogue of blocks, looked up by EnumBlocks value; the map and the block screenshot
 * tool each reference one.
 */
using UnityEngine;

public class BlockSet : MonoBehaviour {

	public Block GetBlock(EnumBlocks type) {
		throw new System.NotImplementedException();
	}

	public Block[] GetBlocks() {
		throw new System.NotImplementedException();
	}

	public int GetBlockCount() {
		throw new System.NotImplementedException();
	}
}
