/*
 * Saves and restores sandbox worlds on disk, one slot directory per world. MapSaverFactory hands
 * out one shared MapSaverFiles, which reads and writes under GameSetup.CurrentWorld.storeID.
 * There, config.json holds the seed, size, map version and, after SavePosition, the player state,
 * with chunk files and preview.jpg beside it. SaveWorld or LoadWorld must run before anything else
 * reads config.json, and both report completion through TerrainGenerator.finishSaveLoadWorld.
 * Every IEnumerator method does all its work before its single yield.
 */
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class MapSaverFactory {
	private static IMapSaver mapSaver;
	/// <summary>
	/// Creates the file-backed saver on the first call and returns that same instance afterwards.
	/// </summary>
	public static IMapSaver GetMapSaver()
	{
		if (mapSaver == null) {
            mapSaver = new MapSaverFiles();
		}
		
		return mapSaver;
	}

	/// <summary>
	/// Returns the seconds, fractions included, elapsed on the local clock since a fixed reference
	/// date; only MapSaverNull's position text reads it.
	/// </summary>
	private static double GetSecondsSinceAugust1st2014() 
	{
		System.DateTime referenceDate = new System.DateTime(2014, 8, 1);
		return System.DateTime.Now.Subtract(referenceDate).TotalSeconds;
	}

    /// <summary>
    /// Every path is storeID plus a file name by plain concatenation, so storeID must already end
    /// in a separator, as the slot paths built in GetWorlds do.
    /// </summary>
    private class MapSaverFiles : IMapSaver
    {
        public IEnumerator SaveChunk(string name, string data)
        {
            try
            {
                // Replaces any existing chunk file with the whole text; an IOException is logged
                // as an error, as Unity logs one that is not caught.
                using (StreamWriter sw = new StreamWriter(GameSetup.CurrentWorld.storeID + name))
                    sw.Write(data);
            }
            catch (IOException e)
            {
                Debug.LogError("Chunk " + name + " not saved: " + e.Message);
            }

            yield return null;
        }

        /// <summary>
        /// Returns the lines without their terminators, or null when reading throws an IOException,
        /// which covers a missing file or directory.
        /// </summary>
        public string[] LoadChunk(string name)
        {
            try
            {
                List<string> lines = new List<string>();
                using (StreamReader sr = new StreamReader(GameSetup.CurrentWorld.storeID + name))
                    while (!sr.EndOfStream)
                        lines.Add(sr.ReadLine());

                return lines.ToArray();
            }
            catch (IOException)
            {
                return null;
            }
        }

        public IEnumerator SaveWorld(Vector2i offset)
        {
            if (!Directory.Exists(GameSetup.CurrentWorld.storeID))
                Directory.CreateDirectory(GameSetup.CurrentWorld.storeID);

			// A world saved here is written at map version 0, so the in-memory version is reset to
			// match.
			TerrainGenerator.Version = 0;

            // Values are stored as strings and read back with AsInt; this write replaces
            // config.json whole, dropping any position keys saved earlier.
            JSONClass JsonConfig = new JSONClass();
            JsonConfig["seed"]["x"] = offset.x.ToString();
            JsonConfig["seed"]["y"] = offset.y.ToString();
            JsonConfig["sizex"] = WorldGenerator.SizeX.ToString();
            JsonConfig["sizez"] = WorldGenerator.SizeZ.ToString();
            JsonConfig["mapversion"] = 0.ToString();

            StreamWriter writer = new StreamWriter(GameSetup.CurrentWorld.storeID + "config.json");
            writer.Write(JsonConfig.ToString());
            writer.Close();

			// A world just written at version 0 needs no transform, so it is marked complete
			// directly.
			MapVersionTransform.Complete = true;
			TerrainGenerator.finishSaveLoadWorld = true;
            yield return null;
        }

        public IEnumerator LoadWorld()
        {
            // This read is not guarded, so it throws when the slot has no config.json, as a new
            // slot has before SaveWorld runs.
            JSONNode JsonConfig;
            using (StreamReader reader = new StreamReader(GameSetup.CurrentWorld.storeID + "config.json"))
                JsonConfig = JSONNode.Parse(reader.ReadToEnd());

            TerrainGenerator.noiseOffset = new Vector2i(JsonConfig["seed"]["x"].AsInt, JsonConfig["seed"]["y"].AsInt);
            WorldGenerator.SizeX = JsonConfig["sizex"].AsInt;
            WorldGenerator.SizeZ = JsonConfig["sizez"].AsInt;
            TerrainGenerator.Version = JsonConfig["mapversion"].AsInt;

            // CheckVersion runs before finishSaveLoadWorld is raised, so by then either Complete
            // is true or a transform object exists.
            CheckVersion();
            TerrainGenerator.finishSaveLoadWorld = true;
            
			yield return null;
        }

        public IEnumerator DeleteWorld(World world)
        {
            // Deletes the slot directory recursively with its chunks, config and preview;
            // GetWorlds then reports that slot as new.
            Directory.Delete(world.storeID, true);
            yield return null;
        }

        /// <summary>
        /// Only a negative stored mapversion adds a MapVersionTransform on a new GameObject; 0 or
        /// higher counts as current.
        /// </summary>
        private static void CheckVersion()
        {
            if (TerrainGenerator.Version < 0)
            {
                GameObject go = new GameObject();
                go.AddComponent<MapVersionTransform>();
            }
            else
            {
                MapVersionTransform.Complete = true;
            }
        }

        public string GetPosition()
        {
            // StartCoroutine runs SavePosition up to its only yield at once, so config.json
            // already holds the position keys when read below; the whole config is returned.
            if (GameSetup.CurrentWorld.isNew)
            {
                Map.Instance.StartCoroutine(SavePosition());
            }
            StreamReader reader = new StreamReader(GameSetup.CurrentWorld.storeID + "config.json");
            JSONNode JsonConfig = JSONNode.Parse(reader.ReadToEnd());
            reader.Close();
            return JsonConfig.ToString();
        }

        public IEnumerator SavePosition()
        {
            // Read-modify-write: the seed, size and version keys are kept and only the
            // player-state keys are added or overwritten.
            StreamReader reader = new StreamReader(GameSetup.CurrentWorld.storeID + "config.json");
            JSONNode JsonConfig = JSONNode.Parse(reader.ReadToEnd());
            reader.Close();

            JsonConfig["position"]["x"] = CharacterInputController.Instance.charTransform.position.x.ToString();
            JsonConfig["position"]["y"] = CharacterInputController.Instance.charTransform.position.y.ToString();
            JsonConfig["position"]["z"] = CharacterInputController.Instance.charTransform.position.z.ToString();

            // The rotation is stored as four quaternion components, x, y, z and w, not as Euler
            // angles.
            JsonConfig["rotation"]["x"] = CharacterInputController.Instance.charTransform.rotation.x.ToString();
            JsonConfig["rotation"]["y"] = CharacterInputController.Instance.charTransform.rotation.y.ToString();
            JsonConfig["rotation"]["z"] = CharacterInputController.Instance.charTransform.rotation.z.ToString();
            JsonConfig["rotation"]["w"] = CharacterInputController.Instance.charTransform.rotation.w.ToString();

            JsonConfig["flying"] = CharacterInputController.Instance.motor.flying.ToString();

            JsonConfig["time"] = TOD.Horario().ToString();
            JsonConfig["alwaysday"] = TOD.Instance.alwaysDay.ToString();

			JsonConfig["growingtreecounter"] = GrowingTrees.currentLoop.ToString();

            StreamWriter writer = new StreamWriter(GameSetup.CurrentWorld.storeID + "config.json");
            writer.Write(JsonConfig.ToString());
            writer.Close();
            yield return null;
        }

        public bool ChunkFileExists(Vector3i chunkPos)
        {
            // Chunk (3, 0, -2), for example, is looked up as 3_0_-2.dat in the world directory.
            string name = chunkPos.x.ToString() + '_' + chunkPos.y.ToString() + '_' + chunkPos.z.ToString();
            if (File.Exists(GameSetup.CurrentWorld.storeID + name + ".dat"))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Appends exactly eight worlds, slots 0 to 7, to the given list without clearing it first.
        /// </summary>
        public IEnumerator GetWorlds(List<World> worlds)
        {
            if (!Directory.Exists(GameSetup.SDCardPath + GameSetup.WorldsPath))
            {
                Directory.CreateDirectory(GameSetup.SDCardPath + GameSetup.WorldsPath);
            }

            for (int i = 0; i < 8; i += 1)
            {
                string slotName = "Slot" + i;

                if (!Directory.Exists(GameSetup.SDCardPath + GameSetup.WorldsPath + slotName))
                {
                    // A slot with no directory becomes a new 0 by 0 world with no preview; its
                    // storeID ends in a slash for later path building.
                    World newWorld = new World(i, true, 0, 0, GameSetup.SDCardPath + GameSetup.WorldsPath + slotName + "/", null);
                    worlds.Add(newWorld);
                }
                else
                {
                    Vector2i worldSize = ReadWorldSize(slotName);
                    Sprite worldImage = null;
                    if (File.Exists(GameSetup.SDCardPath + GameSetup.WorldsPath + slotName + "/preview.jpg"))
                    {
                        byte[] jpgdata = File.ReadAllBytes(GameSetup.SDCardPath + GameSetup.WorldsPath + slotName + "/preview.jpg");
                        // The 2 by 2 size is a placeholder; LoadImage resizes the texture to the
                        // JPEG's own size.
                        Texture2D texture = new Texture2D(2, 2);
                        texture.LoadImage(jpgdata);
                        worldImage = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                    }
                    World newWorld = new World(i, false, worldSize.x, worldSize.y, GameSetup.SDCardPath + GameSetup.WorldsPath + slotName + "/", worldImage);
                    worlds.Add(newWorld);
                }
            }

            yield return null;
        }

        private Vector2i ReadWorldSize(string worldName)
        {
            // Falls back to WorldGenerator.worldSizes[1] when the slot has no config.json; sizez
            // goes into the y component.
            Vector2i size = WorldGenerator.worldSizes[1];
			if (File.Exists (GameSetup.SDCardPath + GameSetup.WorldsPath + worldName + "/config.json")) {
				StreamReader reader = new StreamReader (GameSetup.SDCardPath + GameSetup.WorldsPath + worldName + "/config.json");
				JSONNode JsonConfig = JSONNode.Parse (reader.ReadToEnd ());
				reader.Close ();						
				size.x = JsonConfig ["sizex"].AsInt;
				size.y = JsonConfig ["sizez"].AsInt;
			}

            return size;
        }

        public IEnumerator SaveScreenShot(World world, Texture2D texture)
        {
            // The texture is destroyed right after encoding, so callers must not use it
            // afterwards; the JPEG overwrites the preview that GetWorlds loads.
            byte[] jpgfile = texture.EncodeToJPG();
            UnityEngine.Object.Destroy(texture);
            texture = null;
            File.WriteAllBytes(world.storeID + "preview.jpg", jpgfile);

            yield return null;
        }
    }

    /// <summary>
    /// Touches no files: chunk and world calls do nothing, GetPosition returns the text last
    /// captured by SavePosition, and GetWorlds clears that text and adds no worlds.
    /// </summary>
    private class MapSaverNull : IMapSaver
    {
        private string position;

        public MapSaverNull()
        {
            position = string.Empty;
        }

        public bool ChunkFileExists(Vector3i chunkPos)
        {
            return false;
        }

        public IEnumerator DeleteWorld(World world)
        {
            yield return null;
        }

        public string GetPosition()
        {
            return position;
        }

        public IEnumerator GetWorlds(List<World> list)
        {
            position = string.Empty;
            yield return null;
        }

        public string[] LoadChunk(string name)
        {
            return null;
        }

        public IEnumerator LoadWorld()
        {
            // Raises both completion flags at once, so loading proceeds with no stored config.
            MapVersionTransform.Complete = true;
            TerrainGenerator.finishSaveLoadWorld = true;
            yield return null;
        }

        public IEnumerator SaveChunk(string name, string data)
        {
            yield return null;
        }

        public IEnumerator SavePosition()
        {
            position = GetPositionString();
            yield return null;
        }

        public IEnumerator SaveScreenShot(World world, Texture2D texture)
        {
            yield return null;
        }

        public IEnumerator SaveWorld(Vector2i offset)
        {
            MapVersionTransform.Complete = true;
            TerrainGenerator.finishSaveLoadWorld = true;
            yield return null;
        }

        /// <summary>
        /// Builds six newline-ended lines: position with rotation in w, x, y, z order, camera
        /// rotation in the same order, clock, world size, elapsed seconds and the growing-trees
        /// counter.
        /// </summary>
        private string GetPositionString()
        {
            StringBuilder sb = new StringBuilder();

            //Add position and rotation
            Vector3 pos = CharacterInputController.Instance.charTransform.position;
            Quaternion rot = CharacterInputController.Instance.charTransform.rotation;
            sb.AppendLine(pos.x.ToString() + ',' + pos.y.ToString() + ',' + pos.z.ToString() + ',' + rot.w.ToString() + ',' + rot.x.ToString() + ',' + rot.y.ToString() + ',' + rot.z.ToString());

            //Add camera rotation
            Quaternion rotCam = CharacterInputController.Instance.charCamera.transform.rotation;
            sb.AppendLine(rotCam.w.ToString() + ',' + rotCam.x.ToString() + ',' + rotCam.y.ToString() + ',' + rotCam.z.ToString());

            //clock
            sb.AppendLine(TOD.Horario().ToString());

            // Add world size
            sb.AppendLine(GameSetup.CurrentWorld.sizeX.ToString() + "," + GameSetup.CurrentWorld.sizeZ.ToString());

            // Add seconds since August 1st 2014
            sb.AppendLine(GetSecondsSinceAugust1st2014().ToString());

			// growing trees counter
			sb.AppendLine (GrowingTrees.currentLoop.ToString ());

            return sb.ToString();
        }
    }
}
