/*
 * Storage contract for worlds, chunks, player position and screenshots. Most operations return
 * IEnumerator so they run as coroutines over frames, while LoadChunk, GetPosition and
 * ChunkFileExists return at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface IMapSaver {

	IEnumerator    SaveChunk    (string name, string data);
	string[]       LoadChunk    (string name);

    IEnumerator    SaveWorld    (Vector2i offset);
	IEnumerator    LoadWorld    ();
	IEnumerator    DeleteWorld  (World world);

	string         GetPosition  ();
    IEnumerator    SavePosition ();

    bool           ChunkFileExists(Vector3i chunkPos);
    IEnumerator    GetWorlds    (List<World> list);

    IEnumerator SaveScreenShot  (World world, Texture2D texture);
}
