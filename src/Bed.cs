/*
 * Places a bed prefab that fills two cells: its own cell and a PrefabExtension cell beside it,
 * chosen from the facing. On start the model is turned to its facing and the extension is written
 * to the map. The extension stores the bed's cell in complementPos, so the two stay linked.
 * Destroying the bed removes the extension at the same offset. Touching the bed while
 * TOD.EsDeDia() is false hands its position to the character controller.
 */
using UnityEngine;

public class Bed : Prefab
{
    public override void OnStart(PrefabBlock prefabBlock, BlockDirection direction, Vector3i dimensions, bool newBlock)
    {
        base.OnStart(prefabBlock, direction, dimensions, newBlock);

        // SetDirection reads the direction field, not the parameter passed here.
        SetDirection();

        Vector3i pos = GetTransformPosition();

        BlockSet set = Map.Instance.GetBlockSet();
        Vector3i extensionDif = GetNextBlockDifference(direction);
        Vector3i extensionPos = pos + extensionDif;

        BlockData extensionPiece = new BlockData(set.GetBlock(EnumBlocks.PrefabExtension), extensionPos);
        extensionPiece.associatedObject.GetComponent<PrefabExtension>().complementPos = pos;

        // A new bed recomputes the map around the extension. If the extension falls in a different
        // chunk from the bed, that chunk is also checked for saving.
        if (newBlock)
        {
            Map.Instance.SetBlockAndRecompute(extensionPiece, pos + extensionDif);

            if (Map.Instance.GetChunkPosition(pos) != Map.Instance.GetChunkPosition(pos + extensionDif))
            {
                ChunkSaver.CheckForSave(Map.Instance.GetChunkPosition(pos + extensionDif));
            }
        }
        else
        {
            // When loading, the cell is only set, with no recompute or save check.
            Map.Instance.SetBlock(extensionPiece, pos + extensionDif);
        }



    }



    public override void OnPrefabDestroy(bool save)
    {
        // Must use the same offset as OnStart to find the extension. That cell is destroyed, then
        // cleared to an empty BlockData before the base teardown.
        Vector3i pos = GetTransformPosition() + GetNextBlockDifference(direction);
        Map.Instance.GetBlock(pos).DestroyBlock(save, pos, false);
        Map.Instance.SetBlock(default(BlockData), pos);

        base.OnPrefabDestroy(save);
    }

    /// <summary>
    /// Z_PLUS needs no turn; X_PLUS turns 90°, Z_MINUS 180° and X_MINUS 270° about y.
    /// </summary>
    public void SetDirection()
    {
        if (direction == BlockDirection.X_PLUS)
            transform.Rotate(new Vector3(0, 90, 0));
        else if (direction == BlockDirection.Z_MINUS)
            transform.Rotate(new Vector3(0, 180, 0));
        else if (direction == BlockDirection.X_MINUS)
            transform.Rotate(new Vector3(0, 270, 0));

    }

    public override bool hasActionOnTouch()
    {
        return true;
    }

    public override void OnTouch()
    {
        if (!TOD.EsDeDia())
        {
            CharacterInputController.Instance.bedWorldPos = GetTransformPosition();
            CharacterInputController.Instance.bedAction = true;
        }

    }

    /// <summary>
    /// The extension goes on the side opposite the facing; for example, Z_PLUS puts it one cell
    /// back. Any other direction gives zero.
    /// </summary>
    public static Vector3i GetNextBlockDifference(BlockDirection direction)
    {

        Vector3i nextBlockDif = Vector3i.zero;

        if (direction == BlockDirection.X_MINUS)
            nextBlockDif = Vector3i.right;

        if (direction == BlockDirection.Z_PLUS)
            nextBlockDif = Vector3i.back;

        if (direction == BlockDirection.X_PLUS)
            nextBlockDif = Vector3i.left;

        if (direction == BlockDirection.Z_MINUS)
            nextBlockDif = Vector3i.forward;

        return nextBlockDif;
    }
}
