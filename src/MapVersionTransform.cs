/*
 * Upgrades every chunk file in the current world's save folder from older formats to the current
 * one, handling one file per frame and publishing progress through static fields. The coroutine
 * started from Start runs a version-0 pass first. That pass merges each chunk's pair of .txt files
 * into one .dat file of numeric lines. It then falls straight into a version-1 pass, which
 * rewrites certain lines of every .dat file in place. Awake must reset the static fields first,
 * because they outlive the object. After both passes it writes version.txt, sets Complete and
 * destroys its own GameObject one second later.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class MapVersionTransform : MonoBehaviour
{

    /// <summary>
    /// Scratch grid for one chunk in the version-0 pass, indexed by the three cell coordinates read
    /// from each line. The last index holds 0 the type name, 1 the direction name, and 2 to 5 the
    /// extra fields. It is allocated once per pass and never cleared, so the writer expects the two
    /// files of each chunk to cover all 4096 cells between them.
    /// </summary>
    string[,,,] currentChunkBlocks;
    string[] files;
    /// <summary>
    /// Counts the files handled in the current pass, converted or not, against that pass's total.
    /// Both start again from zero when the second pass begins.
    /// </summary>
    int filesCount;
    int filesProcess;
    /// <summary>
    /// Percentage of the current pass, from 0 to 100, readable by other code while the coroutine
    /// runs.
    /// </summary>
    public static int filesPercent = 0;
    public static bool Complete = false;

    void Start()
    {
        StartCoroutine(Procesar());
    }

    void Awake()
    {
        // Static fields keep their values from any earlier run, so they are reset here, before
        // Start launches the coroutine.
        filesCount = 0;
        filesProcess = 0;
        filesPercent = 0;
        Complete = false;

    }

    IEnumerator Procesar()
    {
        // Each pass is guarded by the version and raises it. A version-0 world therefore goes
        // through both passes in one run, while a version-1 world only gets the second.
        if (TerrainGenerator.Version == 0)
        {
            currentChunkBlocks = new string[16, 16, 16, 6];
            // The list also contains the _b companion files, which ConvertFile opens by itself.
            files = Directory.GetFiles(GameSetup.CurrentWorld.storeID, "*.txt");
            // The pass converts only when more than six .txt files exist; otherwise it just raises
            // the version.
            if (files.Length > 6)
            {
                filesCount = files.Length;
                filesProcess = 0;
                for (int i = 0; i < files.Length; i++)
                {

                    // Only paths that split into exactly three parts on '_' are converted. A
                    // companion ending in _b.txt has one more underscore, so it is counted for
                    // progress but not converted on its own, provided the folder path has no
                    // underscore.
                    string[] fileSplit = files[i].Split('_');
                    if (fileSplit.Length == 3)                    
                    {
                        
                        ConvertFile(files[i], 0);                        
                    }
                    filesProcess++;
                    // Integer percentage: after 3 of 7 files, 300 / 7 gives 42. filesCount cannot
                    // be zero here, because this branch needs files.
                    filesPercent = (filesProcess * 100) /filesCount;
                    yield return null;
                }
                
            }
            TerrainGenerator.Version = 1;
        }

        if (TerrainGenerator.Version == 1)
        {
            // Includes the .dat files the first pass has just written.
            files = Directory.GetFiles(GameSetup.CurrentWorld.storeID, "*.dat");
            if (files.Length > 0)
            {
                filesCount = files.Length;
                filesProcess = 0;
                for (int i = 0; i < files.Length; i++)
                {

                    string[] fileSplit = files[i].Split('_');
                    if (fileSplit.Length == 3)
                    {
                        
                        ConvertFile(files[i], 1);
                        
                    }
                    filesProcess++;
                    filesPercent = (filesProcess * 100) / filesCount;
                    yield return null;
                }

            }
            TerrainGenerator.Version = 2;
        }
        // storeID is joined to the name with no separator, so it must already end in one. This
        // file is written whichever passes ran.
        using (StreamWriter sw = new StreamWriter(GameSetup.CurrentWorld.storeID + "version.txt"))
        {
            sw.WriteLine(2);
            TerrainGenerator.Version = 2;
        }
        Complete = true;
        Destroy(this.gameObject, 1f);

    }

    /// <summary>
    /// Version 0 merges a .txt pair into a new .dat file; version 1 edits an existing .dat file
    /// line by line.
    /// </summary>
    void ConvertFile(string file, int version)
    {
        switch (version)
        {
            case 0:

                // For chunk file X.txt the companion is X_b.txt. It is read first, so that values
                // for the same cell in X.txt, read second, overwrite it.
                string fileInt = file.Substring(0, file.Length - 4) + "_b.txt";
                string fileByte = file;

                using (StreamReader sr2 = new StreamReader(fileInt))
                {
                    int i, j, k;
                    string line;
                    string[] split;
                    while ((line = sr2.ReadLine()) != null)
                    {
                        // Each line holds i, j, k, a type name, a direction name, then zero to
                        // four extras. A line with fewer than five fields throws on the index, and
                        // the exception ends the coroutine.
                        split = line.Split(',');
                        i = int.Parse(split[0]); j = int.Parse(split[1]); k = int.Parse(split[2]);
                        currentChunkBlocks[i, j, k, 0] = split[3];
                        currentChunkBlocks[i, j, k, 1] = split[4];
                        // Extras fill cells 2 to 5 by field count, and cells the line lacks are
                        // set empty. With 9 or more fields all four are filled. With 8, cells 2 to
                        // 4 are filled and 5 is empty. With 7, cells 2 and 3 are filled. With 5 or
                        // 6, all four are empty and a sixth field is dropped.
                        if (split.Length >8)
                        {
                            currentChunkBlocks[i, j, k, 2] = split[5];
                            currentChunkBlocks[i, j, k, 3] = split[6];
                            currentChunkBlocks[i, j, k, 4] = split[7];
                            currentChunkBlocks[i, j, k, 5] = split[8];
                        }
                        else
                        {                           
                            currentChunkBlocks[i, j, k, 5] = string.Empty;

                            if (split.Length > 7)
                            {
                                currentChunkBlocks[i, j, k, 2] = split[5];
                                currentChunkBlocks[i, j, k, 3] = split[6];
                                currentChunkBlocks[i, j, k, 4] = split[7];
                            }
                            else
                            {
                                currentChunkBlocks[i, j, k, 4] = string.Empty;

                                if (split.Length > 6)
                                {
                                    currentChunkBlocks[i, j, k, 2] = split[5];
                                    currentChunkBlocks[i, j, k, 3] = split[6];
                                }
                                else
                                {
                                    currentChunkBlocks[i, j, k, 2] = string.Empty;
                                    currentChunkBlocks[i, j, k, 3] = string.Empty;
                                }
                            
                            }
                            
                        }

                    }
                }

                using (StreamReader sr = new StreamReader(fileByte))
                {

                    int i, j, k;
                    string line;
                    string[] split;

                    while ((line = sr.ReadLine()) != null)
                    {
                        split = line.Split(',');
                        i = int.Parse(split[0]); j = int.Parse(split[1]); k = int.Parse(split[2]);
                        currentChunkBlocks[i, j, k, 0] = split[3];
                        currentChunkBlocks[i, j, k, 1] = split[4];
                        if (split.Length >8)
                        {
                            currentChunkBlocks[i, j, k, 2] = split[5];
                            currentChunkBlocks[i, j, k, 3] = split[6];
                            currentChunkBlocks[i, j, k, 4] = split[7];
                            currentChunkBlocks[i, j, k, 5] = split[8];
                        }
                        else
                        {                           
                            currentChunkBlocks[i, j, k, 5] = string.Empty;

                            if (split.Length > 7)
                            {
                                currentChunkBlocks[i, j, k, 2] = split[5];
                                currentChunkBlocks[i, j, k, 3] = split[6];
                                currentChunkBlocks[i, j, k, 4] = split[7];
                            }
                            else
                            {
                                currentChunkBlocks[i, j, k, 4] = string.Empty;

                                if (split.Length > 6)
                                {
                                    currentChunkBlocks[i, j, k, 2] = split[5];
                                    currentChunkBlocks[i, j, k, 3] = split[6];
                                }
                                else
                                {
                                    currentChunkBlocks[i, j, k, 2] = string.Empty;
                                    currentChunkBlocks[i, j, k, 3] = string.Empty;
                                }

                            }
                        }

                    }
                }

                // Ahora guardamos convertidos
                using (StreamWriter sw = new StreamWriter(fileByte.Substring(0, fileByte.Length - 4) + ".dat"))
                {
                    string line = string.Empty;

                    for (int i = 0; i < 16; i++)
                    {
                        for (int j = 0; j < 16; j++)
                        {
                            for (int k = 0; k < 16; k++)
                            {

                                // Block Type
                                if(currentChunkBlocks[i, j, k, 0].Equals("Joya"))
                                {
                                    // Old type names are renamed so that Enum.Parse can match
                                    // them. These Equals calls throw if neither file filled the
                                    // cell.
                                    currentChunkBlocks[i, j, k, 0] = "JoyaDorada";
                                }

                                if (currentChunkBlocks[i, j, k, 0].Equals("Joya Dorada"))
                                {
                                    currentChunkBlocks[i, j, k, 0] = "JoyaDorada";
                                }

                                if (currentChunkBlocks[i, j, k, 0].Equals("Color Azul"))
                                {
                                    currentChunkBlocks[i, j, k, 0] = "BlueClothing";
                                }
                                

                                // A type of nil, or a name Enum.Parse cannot match even ignoring
                                // case, leaves Air; a parse failure is only logged. The direction
                                // below follows the same rule, with Z_PLUS as its default.
                                EnumBlocks blockType = EnumBlocks.Air;
                                if (!currentChunkBlocks[i, j, k, 0].Equals("nil"))
                                {
                                    try
                                    {
                                        blockType = (EnumBlocks)System.Enum.Parse(typeof(EnumBlocks), currentChunkBlocks[i, j, k, 0], true);
                                    }
                                    catch (System.Exception ex)
                                    {
                                        Debug.Log(ex.Message);
                                    }
                                }

                                // Block Direction
                                BlockDirection blockDirection = BlockDirection.Z_PLUS;
                                if (!currentChunkBlocks[i, j, k, 1].Equals("nil"))
                                {
                                    try
                                    {
                                        blockDirection = (BlockDirection)System.Enum.Parse(typeof(BlockDirection), currentChunkBlocks[i, j, k, 1], true);
                                    }
                                    catch (System.Exception ex)
                                    {
                                        Debug.Log(ex.Message);
                                    }
                                }

                                // Each line starts with the numeric values of the two enums. Only
                                // the types handled below get extra fields appended.
                                line = ((int)blockType) + "," + ((int)blockDirection);


                                switch (blockType)
                                {
                                    case EnumBlocks.Door:

                                        // Door extras must be true or false text and are written
                                        // as 1 or 0; other text makes bool.Parse throw. Empty
                                        // cells are left out, so the field count varies.
                                        if (!currentChunkBlocks[i, j, k, 2].Equals(string.Empty))
                                        {
                                            line += "," + (bool.Parse(currentChunkBlocks[i, j, k, 2]) ? "1" : "0");

                                        }

                                        if (!currentChunkBlocks[i, j, k, 3].Equals(string.Empty))
                                        {
                                            line += "," + (bool.Parse(currentChunkBlocks[i, j, k, 3]) ? "1" : "0");

                                        }

                                        break;

                                    case EnumBlocks.Switch:

                                        if (!currentChunkBlocks[i, j, k, 2].Equals(string.Empty))
                                        {
                                            line += "," + currentChunkBlocks[i, j, k, 2];
                                        }

                                        if (!currentChunkBlocks[i, j, k, 3].Equals(string.Empty))
                                        {
                                            line += "," + currentChunkBlocks[i, j, k, 3];

                                        }

                                        if (!currentChunkBlocks[i, j, k, 4].Equals(string.Empty))
                                        {
                                            line += "," + currentChunkBlocks[i, j, k, 4];

                                        }

                                        break;

                                    case EnumBlocks.Lamp:

                                        // Lamp writes cell 5 first as 1 or 0, then cells 2 to 4 as
                                        // text. For example, cells 2 to 5 holding a, b, c, True
                                        // give type,direction,1,a,b,c.
                                        if (!currentChunkBlocks[i, j, k, 5].Equals(string.Empty))
                                        {
                                            line += "," + (bool.Parse(currentChunkBlocks[i, j, k, 5]) ? "1" : "0");

                                        }

                                        if (!currentChunkBlocks[i, j, k, 2].Equals(string.Empty))
                                        {
                                            line += "," + currentChunkBlocks[i, j, k, 2];

                                        }

                                        if (!currentChunkBlocks[i, j, k, 3].Equals(string.Empty))
                                        {
                                            line += "," + currentChunkBlocks[i, j, k, 3];

                                        }

                                        if (!currentChunkBlocks[i, j, k, 4].Equals(string.Empty))
                                        {
                                            line += "," + currentChunkBlocks[i, j, k, 4];

                                        }

                                        break;

                                    case EnumBlocks.GrowingTree:

                                        if (!currentChunkBlocks[i, j, k, 5].Equals(string.Empty))
                                        {
                                            line += "," + currentChunkBlocks[i, j, k, 2];
                                        }

                                        break;

                                }

                                // Saltos de página
                                sw.WriteLine(line);
                            }
                        }
                    }

                }

                break;

            case 1:


                // Splits on any newline style, and the lines are joined back with \r\n below, so a
                // file with \n endings is written back with \r\n.
                string text = System.IO.File.ReadAllText(file);
                string[] lines = text.Split(new string[] { "\r\n", "\r", "\n" }, System.StringSplitOptions.None);

                for (int i= 0; i < lines.Length; i++)
                {
                    string[] linea = lines[i].Split(',');

                    if (linea.Length > 0)
                    {
                        // Only the first field is tested; a matching line is replaced as a whole
                        // by -1,0.
                        if (linea[0] == "50")
                        {
                            lines[i] = "-1,0";   
                        }
                        
                        if (linea[0] == "48")
                        {
                            if (linea.Length == 2)
                            {
                                lines[i] = "-1,0";
                            }
                            else
                            {
                                // The guard keeps the look-back inside the array. Because lines
                                // are rewritten in order, the look-back sees earlier replacements.
                                // Three 48 lines spaced 16 apart end as kept, -1,0, kept, since
                                // the third looks back at a line already turned into -1,0.
                                if (i > 15)
                                {
                                    if (lines[i - 16].Split(',')[0] == "48")
                                    {
                                        lines[i] = "-1,0";
                                    }
                                }
                            }
                        }
                    }
                }

                // Overwrites the same file. A trailing newline in the original survives as an
                // empty last element.
                System.IO.File.WriteAllText(file, string.Join("\r\n", lines));

                     break;
        }

        
    }

}
