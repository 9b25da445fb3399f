/*
 * Pairs a block type with a facing and, for prefab blocks, a scene object. Constructors pick the
 * facing and spawn that object, and the query methods answer lighting, transparency, solidity and
 * fluid questions from the block type. DestroyBlock sends removal of multi-part prefabs through
 * their complement cell, then clears the cell and flags its chunk for saving.
 */
using ThreadUnity;
using UnityEngine;

public struct BlockData
{
    public Block block;
    private BlockDirection direction;

    /// <summary>
    /// Only the prefab constructor path sets this, and it is read only when the block is a prefab
    /// or of lamp type.
    /// </summary>
    public GameObject associatedObject;

    public BlockData(Block block)
    {
        this.block = block;
        // Anchored blocks default to facing down (Y_MINUS), and all other blocks, including a null
        // block, face Z_PLUS.
        if (block != null && block.IsAnchored())
        {
            direction = BlockDirection.Y_MINUS;
        }
        else
        {
            direction = BlockDirection.Z_PLUS;
        }
		associatedObject = null;
    }

    /// <summary>
    /// Uses the enum's zero value as the facing and treats the block as newly placed.
    /// </summary>
    public BlockData(Block block, Vector3i worldPos) : this(block, worldPos, default(BlockDirection)){ }

    public BlockData(Block block, Vector3i worldPos, BlockDirection direction) : this(block, worldPos, direction, true) { }

    public BlockData(Block block, Vector3i worldPos, BlockDirection direction, bool newBlock)
    {
        this.block = block;
        this.direction = direction;
		associatedObject = null;

        if(block is PrefabBlock)
		{
			PrefabBlock prefabBlock = (PrefabBlock)block;
			Vector3i dimensions = new Vector3i(prefabBlock.GetSizeX(), prefabBlock.GetSizeY(), prefabBlock.GetSizeZ());
			string prefabName = prefabBlock.GetPrefabName();
            // A lamp facing up or down uses the ceiling variant, so direction Y_MINUS loads
            // "LampCeiling".
            if(prefabName == "Lamp")
            {
                if(direction == BlockDirection.Y_PLUS || direction == BlockDirection.Y_MINUS)
                    prefabName = "LampCeiling";
            }
            // The returned instance starts inactive under the map's item parent and receives the
            // block, facing, size and newBlock flag.
            associatedObject = ThreadsManager.ExecInMainThreadReturn(() =>
            {
                GameObject temp = GameObject.Instantiate(PrefabList.Load(prefabName), worldPos, Quaternion.identity);
    	        temp.transform.parent = Map.Instance.ParentItems.transform;
    	        temp.SetActive(false);
    	        temp.GetComponent<Prefab>().OnStart(prefabBlock, direction, dimensions, newBlock);
                return temp;
            }, false) as GameObject;
		}
    }
	
    public void DestroyBlock(bool save, Vector3i pos, bool destroyComplement = true)
    {
		// A complement cell forwards removal to its partner at complementPos, so one call clears
		// the whole prefab. Passing destroyComplement false skips this forwarding.
		if(block is PrefabBlock && associatedObject.GetComponent<Prefab>().isComplement && destroyComplement)
		{
			Map.Instance.GetBlock(associatedObject.GetComponent<Prefab>().complementPos).DestroyBlock(save, associatedObject.GetComponent<Prefab>().complementPos, true);
		}
		else
		{
			if(block is PrefabBlock)
			{
				associatedObject.GetComponent<Prefab>().OnPrefabDestroy(save);
				Map.Instance.SetBlock(default(BlockData), pos);
			}
			// Non-prefab blocks are not cleared here, and only the chunk save check runs.
			if(save)
                ChunkSaver.CheckForSave(Map.Instance.GetBlockInMap(pos).chunkPosition);
		}
    }

    public void SetDirection(BlockDirection direction)
    {
        this.direction = direction;
    }
    public BlockDirection GetDirection()
    {
        return direction;
    }

    /// <summary>
    /// Recupere la lumiere du block
    /// </summary>
    public byte GetLight()
    {
        if (block == null)
        {
            return 0;
        }
        if (block.GetBlockType() == EnumBlocks.Lamp)
        {
            // A struct's lambda cannot capture this, so the value is copied first. The lamp
            // reports its block light only while its Lamp component is on, otherwise 0.
            BlockData temp = this;

            return (byte)ThreadsManager.ExecInMainThreadReturn(()=>
            {
                return temp.associatedObject.GetComponent<Lamp>().on ? temp.block.GetLight() : (byte)0;
            }, false);
        }
        return block.GetLight();
    }

    /// <summary>
    /// Renvoi si le block est vide ou non
    /// </summary>
    public bool IsEmpty()
    {
        return block == null;
    }

    /// <summary>
    /// Renvoi si le block est vide ou transparent
    /// </summary>
    public bool IsAlpha()
    {
        return IsEmpty() || block.IsAlpha();
    }

    /// <summary>
    /// Renvoi si il ya un block avec de la transparence (même un liquide)
    /// </summary>
    public bool IsAlphaOnlyExist()
    {
        // Unlike IsAlpha, an empty cell gives false here.
        return IsEmpty() ? false : block.IsAlpha();
    }

    /// <summary>
    /// Renvoi si le block est solide
    /// </summary>
    public bool IsSolid()
    {
        return (block != null) && block.IsSolid();
    }

    /// <summary>
    /// Renvoi si le block est un liquide
    /// </summary>
    public bool IsFluid()
    {
        return block is FluidBlock;
    }
}
