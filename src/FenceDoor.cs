/*
 * Fence gate prefab. On start it is only turned to its facing. Touching it toggles the gate found
 * on the map at its cell, then asks ChunkSaver to check that chunk. The two leaves, children 0 and
 * 1, turn a quarter turn in opposite directions on open and back on close. The open flag must
 * track their state for Switch to pick the right step.
 */
using UnityEngine;

public class FenceDoor : Prefab
{
    public bool open = false;
    public AudioClip doorOpen;
    public AudioClip doorClose;

    public bool itemInitialized = false;

    BlockDirection[] directions = { BlockDirection.Z_MINUS, BlockDirection.X_MINUS, BlockDirection.Z_PLUS, BlockDirection.X_PLUS };

    public override void OnStart(PrefabBlock prefabBlock, BlockDirection direction, Vector3i dimensions, bool newBlock)
    {
        base.OnStart(prefabBlock, direction, dimensions, newBlock);

        SetDirection();
    }

    public override bool hasActionOnTouch()
    {
        return true;
    }

    public override void OnPrefabDestroy(bool save)
    {
        // Destroys the block in the cell above before the base teardown.
        Vector3i pos = GetTransformPosition() + Vector3i.up;
        Map.Instance.GetBlock(pos).DestroyBlock(save, pos, false);

        base.OnPrefabDestroy(save);
    }

    /// <summary>
    /// Same turns as the door: X_MINUS 90°, Z_MINUS 180°, X_PLUS 270°, and Z_PLUS none.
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
        Map.Instance.GetBlock(pos).associatedObject.GetComponent<FenceDoor>().Switch();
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
        // Sound plays only while the state is GameState.Playing.
        if (GameSetup.gameState == GameState.Playing)
        {
            SfxPlayer.Instance.PlaySfx(doorOpen);
        }
        // The leaves turn opposite ways, and Close applies the reverse turns, so an Open followed
        // by a Close leaves both where they started.
        transform.GetChild(0).Rotate( new Vector3(0, 90, 0));
        transform.GetChild(1).Rotate(new Vector3(0, -90, 0));
        open = true;
    }

    public void Close()
    {
        if (GameSetup.gameState == GameState.Playing)
        {
            SfxPlayer.Instance.PlaySfx(doorClose);
        }

        transform.GetChild(0).Rotate(new Vector3(0, -90, 0));
        transform.GetChild(1).Rotate(new Vector3(0, 90, 0));
        open = false;
    }

    /// <summary>
    /// Always steps one index forward with wrap-around. Example: X_PLUS is index 3, and 4 wraps to
    /// 0, giving Z_MINUS.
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

        currentIndex += 1;

        if (currentIndex > 3)
            currentIndex = 0;

        return directions[currentIndex];
    }
}
