/*
 * Marks chunk lighting for recomputation after a block change: the block's own chunk always, plus
 * each neighbouring chunk across any face the block touches.
 */

class LightComputerUtils
{
    public static void SetLightDirty(Vector3i pos) {
        Vector3i chunkPos = Chunk.ToChunkPosition(pos);
        Vector3i localPos = Chunk.ToLocalPosition(pos);
        SetChunkLightDirty(chunkPos);

        // A block at local 0 or 15 borders the next chunk on that axis; a corner such as (0,15,7)
        // dirties two neighbours.
        if(localPos.x == 0) SetChunkLightDirty(chunkPos - Vector3i.right);
        if(localPos.y == 0) SetChunkLightDirty(chunkPos - Vector3i.up);
        if(localPos.z == 0) SetChunkLightDirty(chunkPos - Vector3i.forward);

        if(localPos.x == 15) SetChunkLightDirty(chunkPos + Vector3i.right);
        if(localPos.y == 15) SetChunkLightDirty(chunkPos + Vector3i.up);
        if(localPos.z == 15) SetChunkLightDirty(chunkPos + Vector3i.forward);
    }

    private static void SetChunkLightDirty(Vector3i chunkPos) {
        Chunk chunk = Map.Instance.GetChunk(chunkPos);
        // Missing chunks, or chunks without a renderer, are skipped silently.
        if(chunk == null) return;

        ChunkRenderer renderer = chunk.GetChunkRenderer();
        if(renderer == null) return;
        renderer.SetLightDirty();
    }

    public static int GetLightStep(BlockData block) {
        if(block.IsEmpty())
            return 3;
        return 4;
    }
}
