/*
 * Grows a tree above a tree block one layer at a time, following a phase diagram whose cell values
 * index the types array. drawCurrentPhase starts drawPhase, which fills each layer outward from
 * the centre and collects the positions it placed. It hands these to the GrowingTree component on
 * the tree block. RemovePreviousPhase takes such a list and clears an older phase's blocks
 * everywhere except those positions. Every write goes through PutBlock, which queues the touched
 * chunk in a static list. Once drawing ends, RecomputeChunks relights and rebuilds those chunks,
 * and SaveChunksWithNewTrees saves them and empties the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TreeGrowingMotor : MonoBehaviour 
{
    #region Variables

    /// <summary>
    /// Scratch grids for layers being drawn. Each is added and removed within one step of
    /// drawPhase. The list is static and is replaced by every instance's Start.
    /// </summary>
    public static List<bool[][]> temporaryArraysList;
    /// <summary>
    /// A diagram value of 0 places LightWood and 1 places Leaves.
    /// </summary>
    public static EnumBlocks[] types = new EnumBlocks[2] {EnumBlocks.LightWood, EnumBlocks.Leaves};

    /// <summary>
    /// Chunks changed by PutBlock that still need relighting and saving, held without duplicates
    /// and shared by all instances. savedChunksCounter is the read position of
    /// SaveChunksWithNewTrees.
    /// </summary>
    public static List<Vector3i> chunksToSaveQueue = new List<Vector3i>();
    public static int savedChunksCounter = 0;
    /// <summary>
    /// drawPhase coroutines still drawing; the queue is emptied only when none is, so a tree still
    /// growing keeps its chunks for its own RecomputeChunks.
    /// </summary>
    private static int treesDrawing = 0;

    private int counter;

    #endregion

    void Start () 
    {
        temporaryArraysList = new List<bool[][]>();
        treesDrawing = 0;
    }
    
    void Update () 
    {
        
    }

    #region Public
    /// <summary>
    /// Returns true for phase 0. Otherwise it checks the diagram.Length cells directly above
    /// worldPos: each must hold LightWood or Leaves, and no LightWood may come after a Leaves. For
    /// three layers, wood, wood, leaves passes, while wood, leaves, wood fails, and so does any
    /// empty or other block.
    /// </summary>
    public bool IsTrunkComplete(Vector3i worldPos, int phase)
    {
        GrowingTreePhase PhaseToCheck = new GrowingTreePhase(phase);
        bool wasTrunkTipFound = true;

        if (phase > 0)
        {
            for (int i = 0; i < PhaseToCheck.diagram.Length; i++)
            {
                BlockData blockAbove = Map.Instance.GetBlock(worldPos + new Vector3i(0, i + 1, 0));
                if (blockAbove.block != null)
                {
                    if (blockAbove.block.GetBlockType() == EnumBlocks.LightWood)
                    {
                        if (wasTrunkTipFound == false)
                        {
                            return false;
                        }
                    }
                    else if (blockAbove.block.GetBlockType() == EnumBlocks.Leaves)
                    {
                        wasTrunkTipFound = false;
                    }
                    else
                    {
                        return false;
                    }

                }
                else if (blockAbove.block == null)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Walks the phase's diagram at the same offsets drawPhase uses. It turns a cell to Air when it
    /// holds the type the diagram gives there and its position is not in putBlockPositions, so
    /// blocks the newer phase placed survive.
    /// </summary>
    public void RemovePreviousPhase(Vector3i worldPos, int phase, List<Vector3i> putBlockPositions)
    {
        GrowingTreePhase PhaseToCheck = new GrowingTreePhase(phase);
        int yIndex = 1;

        for (int i = 0; i < PhaseToCheck.diagram.Length; i++)
        {
            int zRows = PhaseToCheck.diagram[i].Length;
            // Rows are centred on the tree: 5 rows give z offsets from -2 to 2. Each row is
            // centred on its own length, so rows of different widths line up on the middle.
            int zMiddle = (zRows - 1) / 2;

            int zIndex = -1 * zMiddle;

            for (int j = 0; j < zRows; j++)
            {
                int xRows = PhaseToCheck.diagram[i][j].Length;
                int xMiddle = (xRows - 1) / 2;

                int xIndex = -1 * xMiddle;

                for (int k = 0; k < xRows; k++)
                {
                    Vector3i block = worldPos + new Vector3i(xIndex, yIndex, zIndex);

                    BlockData currentBlockData = Map.Instance.GetBlock(block);

                    if (!putBlockPositions.Contains(block) && 
                        currentBlockData.block != null && 
                        currentBlockData.block.GetBlockType() == types[PhaseToCheck.diagram[i][j][k]])
                    {
                        // Air always succeeds and queues the chunk, but nothing is relit until
                        // RecomputeChunks runs.
                        PutBlock(worldPos, block, EnumBlocks.Air, false);
                    }

                    xIndex +=1;
                }

                zIndex +=1;
            }

            yIndex += 1;

        }
    }

    /// <summary>
    /// Returns at once. The result reaches the GrowingTree component later, through
    /// PhaseDrawingResponse.
    /// </summary>
    public void drawCurrentPhase(Vector3i worldPos, int phase)
    {
        StartCoroutine(drawPhase(worldPos, phase));
    }

    IEnumerator drawPhase(Vector3i worldPos, int phase)
    {
        GrowingTreePhase CurrentPhase = new GrowingTreePhase(phase);

        int yIndex = 1;

        List<Vector3i> putBlockPositions = new List<Vector3i>();

        counter = 0;
        treesDrawing += 1;

        // arranca en cero para leer el diagrama en sí
        for (int i = 0; i < CurrentPhase.diagram.Length; i++)
        {

            // Read before every layer. A StopGrowth call, including one PutBlock makes when the
            // centre is blocked, therefore leaves all remaining layers undrawn, and so does a tree
            // block broken or replaced during the wait.
            BlockData treeBlock = Map.Instance.GetBlock(worldPos);
            bool growingFinished = treeBlock.block == null || treeBlock.block.GetBlockType() != EnumBlocks.GrowingTree
                || treeBlock.associatedObject.GetComponent<GrowingTree>().growingFinished;

            // Si aun sigue creciendo
            if (growingFinished == false)
            {

                // Por la mitad para que por default tenga un bloque en el medio
                int zRows = CurrentPhase.diagram[i].Length; //1 in the first, 3 in the second, etc
                int circles = (zRows - 1) / 2; // 0 in the first, 1 in the second, etc

                // Fresh scratch grid for this layer, whose rows are allocated on first touch. A
                // true cell means a block was placed there or the cell already held the wanted
                // type.
                temporaryArraysList.Add(new bool[CurrentPhase.diagram[i].Length][]);

                int currentTempArrayIndex = temporaryArraysList.Count - 1;

                // generar la primera fila			
                for (int circle = 0; circle <= circles; circle++)
                {
                    for (int index = 0; index <= circle; index++)
                    {
                        for (int zMultiplier = -1; zMultiplier <= 1; zMultiplier += 2)
                        {
                            for (int xMultiplier = -1; xMultiplier <= 1; xMultiplier += 2)
                            {
                                for (int j = 0; j < 2; j++)
                                {
                                    int zIndex, xIndex;
                                    if (j == 1)
                                    {
                                        zIndex = circle * zMultiplier;
                                        xIndex = index * xMultiplier;
                                    }
                                    else
                                    {
                                        zIndex = index * zMultiplier;
                                        xIndex = circle * xMultiplier;
                                    }

                                    Vector3i newBlockPos = worldPos + new Vector3i(xIndex, yIndex, zIndex);

                                    int zMiddle = (CurrentPhase.diagram[i].Length - 1) / 2;

                                    // Cells outside the layer's rows, or beyond a row's length,
                                    // are skipped, so narrower rows shape the layer.
                                    if ((zMiddle + zIndex >= 0) && (zMiddle + zIndex < CurrentPhase.diagram[i].Length))
                                    {
                                        if (temporaryArraysList[currentTempArrayIndex][zMiddle + zIndex] == null)
                                        {
                                            temporaryArraysList[currentTempArrayIndex][zMiddle + zIndex] = new bool[CurrentPhase.diagram[i][zMiddle + zIndex].Length];
                                        }

                                        int xMiddle = (CurrentPhase.diagram[i][zMiddle + zIndex].Length - 1) / 2;

                                        if ((xMiddle + xIndex >= 0) && (xMiddle + xIndex < CurrentPhase.diagram[i][zMiddle + zIndex].Length))
                                        {
                                            // Steps one cell toward the centre on each axis
                                            // separately, to find the inward neighbours.
                                            int zPositionToCheck = zIndex, xPositionToCheck = xIndex;

                                            if (zIndex > 0)
                                            {
                                                zPositionToCheck = zIndex - 1;
                                            }
                                            else if (zIndex < 0)
                                            {
                                                zPositionToCheck = zIndex + 1;
                                            }

                                            if (xIndex > 0)
                                            {
                                                xPositionToCheck = xIndex - 1;
                                            }
                                            else if (xIndex < 0)
                                            {
                                                xPositionToCheck = xIndex + 1;
                                            }

                                            // The inward row may have a different length, so its
                                            // own middle is used to find the same x offset in it.
                                            int xMiddleToCheck = (CurrentPhase.diagram[i][zMiddle + zPositionToCheck].Length - 1) / 2;


                                            bool doIt = false;

                                            if (temporaryArraysList[currentTempArrayIndex][zMiddle + zIndex][xMiddle + xIndex] == false)
                                            {

                                                // A cell is placed only if it is the centre or if an
                                                // inward neighbour along z or x was placed in this
                                                // layer. A blocked cell therefore also stops every
                                                // cell that can be reached only through it.
                                                if (xIndex == 0 && zIndex == 0)
                                                {
                                                    doIt = true;
                                                }
                                                else if ((temporaryArraysList[currentTempArrayIndex][zMiddle + zPositionToCheck][xMiddleToCheck + xIndex] == true) ||
                                                        (temporaryArraysList[currentTempArrayIndex][zMiddle + zIndex][xMiddle + xPositionToCheck] == true))
                                                {
                                                    doIt = true;
                                                }
                                            }

                                            if (doIt == true)
                                            {
                                                bool center = false;
                                                if (xIndex == 0 && zIndex == 0)
                                                {
                                                    center = true;
                                                }

                                                // Only the centre cell passes center=true, so only a
                                                // blocked centre can stop growth.
                                                if (PutBlock(worldPos, newBlockPos, types[CurrentPhase.diagram[i][zMiddle + zIndex][xMiddle + xIndex]], center))
                                                {
                                                    temporaryArraysList[currentTempArrayIndex][zMiddle + zIndex][xMiddle + xIndex] = true;
                                                    putBlockPositions.Add(newBlockPos);
                                                    counter += 1;

                                                }
                                                else
                                                {
                                                    temporaryArraysList[currentTempArrayIndex][zMiddle + zIndex][xMiddle + xIndex] = false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }

                yIndex += 1;

                temporaryArraysList.RemoveAt(currentTempArrayIndex);

                // Waits 0.1 seconds between growing layers.
                yield return new WaitForSeconds(.1f);
            }

        }


        BlockData currentBlock = Map.Instance.GetBlock(worldPos);

        // Reports only if the block at worldPos is still a growing tree.
        if (currentBlock.block != null && currentBlock.block.GetBlockType() == EnumBlocks.GrowingTree)
        {
            currentBlock.associatedObject.GetComponent<GrowingTree>().PhaseDrawingResponse(phase, putBlockPositions);
        }

        treesDrawing -= 1;

        // RecomputeChunks runs up to its first yield before SaveChunksWithNewTrees starts. It has
        // already copied the queue by then, so the later Clear does not shorten its loop.
        StartCoroutine(RecomputeChunks());
        StartCoroutine(SaveChunksWithNewTrees());

    }

    /// <summary>
    /// Returns true if the cell ends up holding blockTipo. Air always replaces; other types replace
    /// an empty cell or Leaves. A cell already holding that type returns true without a write. Any
    /// other block returns false, and with center set the tree at itemPos stops growing. SetBlock
    /// does not relight, so the chunk is queued once for relighting and saving.
    /// </summary>
    public bool PutBlock(Vector3i itemPos, Vector3i position, EnumBlocks blockTipo, bool center)
    {
        BlockSet bSet = Map.Instance.GetBlockSet();


        BlockData bSetData;

        if (blockTipo == EnumBlocks.Air)
        {
            bSetData = new BlockData();
        }
        else
        {
            Block cBlock = bSet.GetBlock(blockTipo);
            bSetData = new BlockData(cBlock, position);
        }

        bool essentialCondition = false;
        bool secondaryConditon = false;

        BlockData actualBlockContent = Map.Instance.GetBlock(position);
        if (blockTipo == EnumBlocks.Air)
        {
            essentialCondition = true;
        }
        else if (actualBlockContent.block == null)
        {
            essentialCondition = true;
        }
        else if (actualBlockContent.block.GetBlockType() == blockTipo)
        {
            secondaryConditon = true;
        }
        else if (actualBlockContent.block.GetBlockType() == EnumBlocks.Leaves)
        {
            essentialCondition = true;
        }
        else if (center == true)
        {
            StopGrowth(itemPos);
        }

        if (essentialCondition)
        {
            BlockInMap blockInMapData = Map.Instance.GetBlockInMap(position);
            Map.Instance.SetBlock(bSetData, position);
            if (!chunksToSaveQueue.Contains(blockInMapData.chunkPosition))
            {
                chunksToSaveQueue.Add(blockInMapData.chunkPosition);
            }
            secondaryConditon = true;
            
        }
        return secondaryConditon;

    }
    #endregion
    #region Responses
    //Solo dura un phase para no tener que borrar el objeto, solo cambiar el bloque
    public void PutWoodBlockInsteadOfItem(Vector3i worldPos)
    {
        BlockSet bSet = Map.Instance.GetBlockSet();

        BlockData bSetData;

        Block cBlock = bSet.GetBlock(EnumBlocks.LightWood);
        bSetData = new BlockData(cBlock, worldPos);

        BlockInMap blockInMapData = Map.Instance.GetBlockInMap(worldPos);
        Map.Instance.SetBlockAndRecompute(bSetData, worldPos);

        ChunkSaver.CheckForSave(blockInMapData.chunkPosition);
    }
    // deja de crecer pero sigue en el mapa
    public void StopGrowth(Vector3i itemPos)
    {


        BlockData itemBlockData = Map.Instance.GetBlock(itemPos);
        // Acts only while the block at itemPos is still a GrowingTree.
        if (itemBlockData.block.GetBlockType() == EnumBlocks.GrowingTree)
        {
            itemBlockData.associatedObject.GetComponent<GrowingTree>().StopGrowth();
        }
    }
    #endregion

    #region IEnumerators
    /// <summary>
    /// Relights and rebuilds one queued chunk per frame, passing the chunk's x and z to the
    /// sunlight calls.
    /// </summary>
    IEnumerator RecomputeChunks()
    {
        Vector3i[] arrayOfChunksToSave = chunksToSaveQueue.ToArray();
        for (int i = 0; i < arrayOfChunksToSave.Length; i++)
        {
            ChunkSunLightComputer.ComputeRays(arrayOfChunksToSave[i].x, arrayOfChunksToSave[i].z);
            ChunkSunLightComputer.Scatter(null, arrayOfChunksToSave[i].x, arrayOfChunksToSave[i].z);

            Map.Instance.GetChunk(arrayOfChunksToSave[i]).Build();

            yield return null;
        }

    }

    /// <summary>
    /// Saves one queued chunk per frame, then, unless another tree is still drawing, empties the
    /// queue and resets the counter. Chunks queued during the loop are still reached, because Count
    /// is checked again on each pass.
    /// </summary>
    IEnumerator SaveChunksWithNewTrees()
    {
        while (chunksToSaveQueue.Count > savedChunksCounter)
        {
            ChunkSaver.CheckForSave(chunksToSaveQueue[savedChunksCounter]);
            savedChunksCounter +=1;
            yield return null;

        }

        if (treesDrawing == 0)
        {
            chunksToSaveQueue.Clear();
            Debug.Log("Chunks Saved: " + savedChunksCounter + "!");
            savedChunksCounter = 0;
        }

    }
    #endregion

}
