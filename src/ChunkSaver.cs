/*
 * Keeps edits pending for one chunk at a time: CheckForSave records each edited chunk and, when an
 * edit moves to another chunk, saves the previous one first; SaveLast and SaveAll flush the
 * pending chunk.
 */
using UnityEngine;

public class ChunkSaver : MonoBehaviour {
    public static Vector3i lastModifiedChunkPos;
    public static float messageTime = 1;
    public static bool modifications;
	public static Vector3[] savedChunks;
	public static int indexCounter;

    void Awake() {
        modifications = false;
    }

    public static void CheckForSave(Vector3i chunkPos) {
        if (modifications && chunkPos != lastModifiedChunkPos)  {
            SaveLast();
			indexCounter++;
		}
        // Set even right after a save, because this new edit is now the pending one.
        modifications = true;
        lastModifiedChunkPos = chunkPos;
    }

    public static void SaveLast() {
        if (modifications) {
            Map.Instance.GetChunk(lastModifiedChunkPos).Save();
            modifications = false;
        }
    }

    public static void SaveAll() {
        SaveLast();
	}

}
