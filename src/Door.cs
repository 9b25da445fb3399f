/*
 * Places a door prefab that fills its own cell and a PrefabExtension cell directly above, linked
 * back through complementPos. On start the prefab is turned to its facing. A newly placed door
 * next to an unmirrored door becomes mirrored, so the pair opens in opposite directions. Touching
 * the door toggles its hinged child (child 0) a quarter turn, with the sign set by the mirrored
 * flag, and flags the chunk for saving. Destroying the door clears the upper cell first.
 */
using UnityEngine;

public class Door : Prefab
{
    /// <summary>
    /// Must match the child's actual turn, because Switch uses it to choose Open or Close. Calling
    /// Open twice in a row would turn the child half round.
    /// </summary>
    public bool open = false;
    public AudioClip doorOpen;
    public AudioClip doorClose;

    /// <summary>
    /// Set only by SetClockwiseOpening, and it flips the sign of every Pivot call.
    /// </summary>
    private bool clockwiseOpening = false;

    public bool itemInitialized = false;

    /// <summary>
    /// Ring of facings used by GetCurrentDirection. Stepping +1 moves to the next entry and -1 to
    /// the previous, wrapping at both ends.
    /// </summary>
    BlockDirection[] directions = { BlockDirection.Z_MINUS,BlockDirection.X_MINUS,BlockDirection.Z_PLUS,BlockDirection.X_PLUS };

    public override void OnStart(PrefabBlock prefabBlock, BlockDirection direction,Vector3i dimensions, bool newBlock)
    {
        base.OnStart(prefabBlock, direction,dimensions, newBlock);

        Vector3i pos = GetTransformPosition();

        BlockSet set = Map.Instance.GetBlockSet();

        SetDirection();

        // Only for a new placement: if the cell on this door's left holds a door that is not
        // mirrored, this door is mirrored. The checks run in order, so associatedObject is read
        // only once the cell is known to be a PrefabBlock. Loaded doors skip this step, so this
        // code leaves them unmirrored.
        if(newBlock == true)
        {
            BlockData possibleRightExtension = Map.Instance.GetBlock(pos + getLeftBlockDif(direction));

            if (possibleRightExtension.IsEmpty() == false && possibleRightExtension.block is PrefabBlock && possibleRightExtension.associatedObject.GetComponent<Prefab>() is Door &&
                possibleRightExtension.associatedObject.GetComponent<Door>().clockwiseOpening == false)
            {
                SetClockwiseOpening(direction);
            }
        }

        BlockData extensionPiece = new BlockData(set.GetBlock(EnumBlocks.PrefabExtension), pos + Vector3i.up);
        extensionPiece.associatedObject.GetComponent<PrefabExtension>().complementPos = pos;

        // Same save rule as the bed: a new door recomputes the map, and the upper cell's chunk is
        // checked for saving when it differs from the door's chunk.
        if (newBlock)
        {
            Map.Instance.SetBlockAndRecompute(extensionPiece, pos + Vector3i.up);

            if (Map.Instance.GetChunkPosition(pos) != Map.Instance.GetChunkPosition(pos + Vector3i.up))
            {
                ChunkSaver.CheckForSave(Map.Instance.GetChunkPosition(pos + Vector3i.up));
            }
        }
        else
        {
            Map.Instance.SetBlock(extensionPiece, pos + Vector3i.up);
        }
    }

    public override bool hasActionOnTouch()
    {
        return true;
    }

    public override void OnPrefabDestroy(bool save)
    {

        // Destroys and clears the upper cell before the base teardown.
        Vector3i pos = GetTransformPosition() + Vector3i.up;
        Map.Instance.GetBlock(pos).DestroyBlock(save, pos, false);
        Map.Instance.SetBlock(default(BlockData), pos);

        base.OnPrefabDestroy(save);
    }

    /// <summary>
    /// Z_PLUS needs no turn; X_MINUS turns 90°, Z_MINUS 180° and X_PLUS 270° about y.
    /// </summary>
    public void SetDirection()
    {
        if (direction == BlockDirection.X_MINUS)
            transform.Rotate(new Vector3(0, 90, 0));
        else if (direction == BlockDirection.Z_MINUS)
            transform.Rotate(new Vector3(0, 180, 0));
        else if (direction == BlockDirection.X_PLUS)
            transform.Rotate(new Vector3(0, 270, 0));

    }

    public override void OnTouch()
    {
        Vector3i pos = GetTransformPosition();
        // Toggles the Door component found on the map at this cell, then asks ChunkSaver to check
        // this cell's chunk.
        Map.Instance.GetBlock(pos).associatedObject.GetComponent<Door>().Switch();
        ChunkSaver.CheckForSave(Map.Instance.GetChunkPosition(GetTransformPosition()));
    }

    public void Switch()
    {
        if (open)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    public void Open()
    {
        // Sound plays only while the state is GameState.Playing; in any other state the door turns
        // silently.
        if(GameSetup.gameState == GameState.Playing)
        {
            SfxPlayer.Instance.PlaySfx(doorOpen);
        }

        if (clockwiseOpening)
        {
            Pivot(1);
        }
        else
        {
            Pivot(-1);
        }
        open = true;
    }

    public void Close()
    {
        if (GameSetup.gameState == GameState.Playing)
        {
            SfxPlayer.Instance.PlaySfx(doorClose);
        }

        if (clockwiseOpening)
        {
            Pivot(-1);
        }
        else
        {
            Pivot(1);
        }

        open = false;
    }

    /// <summary>
    /// Turns child 0 about its local y by 90° times the argument. Only 1 and -1 are passed here.
    /// </summary>
    public void Pivot(int PivotDirection)
    {
        transform.GetChild(0).Rotate(new Vector3(0, 90 * PivotDirection, 0));
    }

    public void SetClockwiseOpening(BlockDirection direction)
    {
        // Turns child 0 half round and shifts it 0.9 units along a world axis picked from the
        // facing. X_PLUS and any unlisted direction take the last branch, +z. Nothing here undoes
        // this, so a second call would turn and shift the child again.
        transform.GetChild(0).Rotate(new Vector3(0, -180, 0));

        if(direction == BlockDirection.Z_MINUS)
        {
            transform.GetChild(0).position = transform.GetChild(0).position + new Vector3(.9f, 0, 0);
        }
        else if (direction == BlockDirection.Z_PLUS)
        {
            transform.GetChild(0).position = transform.GetChild(0).position + new Vector3(-.9f, 0, 0);
        }
        else if (direction == BlockDirection.X_MINUS)
        {
            transform.GetChild(0).position = transform.GetChild(0).position + new Vector3(0, 0, -.9f);
        }
        else
        {
            transform.GetChild(0).position = transform.GetChild(0).position + new Vector3(0, 0, .9f);
        }

        clockwiseOpening = true;
    }

    public bool IsClockwiseOpening()
    {
        return clockwiseOpening;
    }

    /// <summary>
    /// Finds the index of the stored facing in directions; any unlisted facing counts as Z_MINUS.
    /// The index steps back one when mirrored and forward one otherwise. Example: Z_PLUS is index
    /// 2, giving X_PLUS, or X_MINUS when mirrored.
    /// </summary>
    BlockDirection GetCurrentDirection()
    {
        BlockDirection doorDirection = Map.Instance.GetBlock(GetTransformPosition()).GetDirection();
        int currentIndex = 0;

        if (doorDirection == BlockDirection.X_MINUS)
            currentIndex = 1;

        if (doorDirection == BlockDirection.Z_PLUS)
            currentIndex = 2;

        if (doorDirection == BlockDirection.X_PLUS)
            currentIndex = 3;

        if(clockwiseOpening == true)
        {
            currentIndex -= 1;

            if(currentIndex < 0)
                 currentIndex = 3;
        }
        else
        {
            currentIndex += 1;

            if (currentIndex > 3)
                currentIndex = 0;
        }

        return directions[currentIndex];
    }

    /// <summary>
    /// Offset of the cell on the door's left for each facing; Z_MINUS and any unlisted direction
    /// give left. getRightBlockDif returns the opposite offset for each case.
    /// </summary>
    Vector3i getLeftBlockDif(BlockDirection direction)
    {
        if (direction == BlockDirection.Z_PLUS)
            return Vector3i.right;

        if (direction == BlockDirection.X_PLUS)
            return Vector3i.back;

        if (direction == BlockDirection.X_MINUS)
            return Vector3i.forward;

        return Vector3i.left;
    }

    Vector3i getRightBlockDif(BlockDirection direction)
    {
        if (direction == BlockDirection.Z_PLUS)
            return Vector3i.left;

        if (direction == BlockDirection.X_PLUS)
            return Vector3i.forward;

        if (direction == BlockDirection.X_MINUS)
            return Vector3i.back;

        return Vector3i.right;
    }
}
