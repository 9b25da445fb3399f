/*
 * Builds the quads of a stair block into a MeshBuilder. The block has two parts: a lower
 * half-height slab and an upper half-height step. Each part is described by six four-corner faces
 * held in static tables. The block's facing sets a number of quarter turns. Each face row is
 * turned in place by that many turns, handed to the mesh, then turned back, so the shared tables
 * are unrotated between uses. Normals and texture coordinates are those of the face the turned quad
 * now occupies, and one smoothed light colour is appended per corner. A separate overload builds
 * an unturned, white-lit mesh at the origin from the block alone.
 */
using UnityEngine;

public class StaircaseBuilder : MonoBehaviour
{
    /// <summary>
    /// faces, directions, vertices, verticesAbove and normals are parallel by row. The face
    /// builders index the vertex and normal rows by (int)face, so row k must describe the face
    /// whose enum value is k.
    /// </summary>
    public static CubeFace[] faces = { CubeFace.Top, CubeFace.Front, CubeFace.Right, CubeFace.Left, CubeFace.Back, CubeFace.Bottom };
    public static Vector3i[] directions = { Vector3i.up, Vector3i.forward, Vector3i.right, Vector3i.left, Vector3i.back, Vector3i.down };
    /// <summary>
    /// Lower slab, y from -0.5 to 0. Its top quad covers only z from 0 to 0.5, the half the step
    /// above leaves open. Every corner has x of ±0.5, which RotatePointCounterClockwise needs.
    /// </summary>
    public static Vector3[][] vertices = { new Vector3[] { new Vector3(-.5f,  0f,  .5f), new Vector3(-.5f,  0f,   0f), new Vector3( .5f,  0f,   0f), new Vector3( .5f,  0f,  .5f) },
                                    new Vector3[] { new Vector3(-.5f, -.5f,  .5f), new Vector3(-.5f,  0f,  .5f), new Vector3( .5f,  0f,  .5f), new Vector3( .5f, -.5f,  .5f) },
                                    new Vector3[] { new Vector3( .5f, -.5f,  .5f), new Vector3( .5f,  0f,  .5f), new Vector3( .5f,  0f, -.5f), new Vector3( .5f, -.5f, -.5f) },
                                    new Vector3[] { new Vector3(-.5f, -.5f, -.5f), new Vector3(-.5f,  0f, -.5f), new Vector3(-.5f,  0f,  .5f), new Vector3(-.5f, -.5f,  .5f) },
                                    new Vector3[] { new Vector3( .5f, -.5f, -.5f), new Vector3( .5f,  0f, -.5f), new Vector3(-.5f,  0f, -.5f), new Vector3(-.5f, -.5f, -.5f) },
                                    new Vector3[] { new Vector3(-.5f, -.5f, -.5f), new Vector3(-.5f, -.5f,  .5f), new Vector3( .5f, -.5f,  .5f), new Vector3( .5f, -.5f, -.5f) } };
    /// <summary>
    /// Upper step, y from 0 to 0.5, over z from -0.5 to 0. The Front row is the riser at z = 0, and
    /// the Bottom row lies at y = 0 on top of the lower slab.
    /// </summary>
    public static Vector3[][] verticesAbove = { new Vector3[] { new Vector3( .5f,  .5f, -.5f), new Vector3( .5f,  .5f,   0f), new Vector3(-.5f,  .5f,   0f), new Vector3(-.5f,  .5f, -.5f) },
                                        new Vector3[] { new Vector3(-.5f,  0f,   0f), new Vector3(-.5f,  .5f,   0f), new Vector3( .5f,  .5f,   0f), new Vector3( .5f,  0f,   0f) },
                                        new Vector3[] { new Vector3( .5f,  0f,   0f), new Vector3( .5f,  .5f,   0f), new Vector3( .5f,  .5f, -.5f), new Vector3( .5f,  0f,  -.5f) },
                                        new Vector3[] { new Vector3(-.5f,  0f,  -.5f), new Vector3(-.5f,  .5f,  -.5f), new Vector3(-.5f,  .5f,   0f), new Vector3(-.5f,  0f,   0f) },
                                        new Vector3[] { new Vector3( .5f,  0f,  -.5f), new Vector3( .5f,  .5f,  -.5f), new Vector3(-.5f,  .5f,  -.5f), new Vector3(-.5f,  0f,  -.5f) },
                                        new Vector3[] { new Vector3(-.5f,  0f,  -.5f), new Vector3(-.5f,  0f,    0f), new Vector3( .5f,  0f,    0f), new Vector3( .5f,  0f,  -.5f) } };
    /// <summary>
    /// Four identical normals per row, one for each of the four corners in the matching vertex row.
    /// </summary>
    public static Vector3[][] normals = { new Vector3[] {Vector3.up,        Vector3.up,      Vector3.up,   Vector3.up},
                                  new Vector3[] {Vector3.forward,     Vector3.forward, Vector3.forward, Vector3.forward, },
                                  new Vector3[] {Vector3.right,       Vector3.right,    Vector3.right,   Vector3.right },
                                  new Vector3[] {Vector3.left,        Vector3.left,     Vector3.left,  Vector3.left },
                                  new Vector3[] {Vector3.back,        Vector3.back,     Vector3.back,  Vector3.back },
                                  new Vector3[] {Vector3.down,        Vector3.down,     Vector3.down,  Vector3.down } };
  


    /// <summary>
    /// Passing null makes the other overload read the block and its facing from the map at
    /// worldPos.
    /// </summary>
    public static void Build(Vector3i localPos, Vector3i worldPos, MeshBuilder mesh, bool onlyLight)
    {
        Build(localPos, worldPos, mesh, onlyLight, null);
    }

    /// <summary>
    /// With inputBlock null, the block and facing are read from the map and cast to StaircaseBlock,
    /// and the cast throws if that cell holds another block type. With inputBlock given, the facing
    /// is fixed to X_MINUS, which is one quarter turn.
    /// </summary>
    public static void Build(Vector3i localPos, Vector3i worldPos, MeshBuilder mesh, bool onlyLight, Block inputBlock)
    {
        StaircaseBlock cube;
        BlockDirection blockDirection;

        if (inputBlock == null)
        {
            BlockData blockData = Map.Instance.GetBlock(worldPos);
            cube = (StaircaseBlock)blockData.block;
            blockDirection = blockData.GetDirection();
        }
        else
        {
            cube = (StaircaseBlock)inputBlock;
            blockDirection = BlockDirection.X_MINUS;
        }

        // Quarter turns counter-clockwise seen from above: Z_PLUS 0, X_MINUS 1, Z_MINUS 2, X_PLUS
        // 3. Any other direction keeps 0, the same as Z_PLUS.
        int rotationTimes = 0;

        if (blockDirection == BlockDirection.Z_PLUS)
        {
            rotationTimes = 0;
        }
        else if (blockDirection == BlockDirection.X_MINUS)
        {
            rotationTimes = 1;
        }
        else if (blockDirection == BlockDirection.Z_MINUS)
        {
            rotationTimes = 2;
        }
        else if (blockDirection == BlockDirection.X_PLUS)
        {
            rotationTimes = 3;
        }

        // For each face the lower quad and then the upper quad are appended, each followed by its
        // four colours, so colours stay in step with vertices. IsFaceVisible returns true, so all
        // twelve quads are emitted. With onlyLight set, only the colours are appended, in the same
        // order as a full build.
        for (int i = 0; i < 6; i++)
        {

            CubeFace cubeFace = faces[i]; //Get the face name
            // Example: the Front row with one turn checks the neighbour on the left.
            Vector3i directionDif = RotateDirectionCounterClockwise(directions[i], rotationTimes);
            Vector3i nearPos = worldPos + directionDif;

            // The turn leaves up unchanged, so the extra case here only ever matches the Top row.
            if (IsFaceVisible(nearPos) || directionDif == Vector3.up ) //Draw the face both in the front part and the trunk (upper part)
            {
                if(!onlyLight)
                    BuildFace(cubeFace, cube, blockDirection, localPos, mesh, rotationTimes);

                BuildFaceLight(cubeFace, worldPos, mesh, rotationTimes, vertices);
            }

            // This compares the unturned direction, so the extra case matches only the Front row,
            // which is the riser of the step.
            if (IsFaceVisible(nearPos) || directions[i] == Vector3.forward) //Draw the face both in the front part and the trunk (upper part)
            {
                if (!onlyLight)
                    BuildFaceAbove(cubeFace, cube, blockDirection, localPos, mesh, rotationTimes);

                BuildFaceLight(cubeFace, worldPos, mesh, rotationTimes, verticesAbove);

            }
        }
    }

    private static bool IsFaceVisible(Vector3i nearPos)
    {
        return true;
    }

    private static bool IsFaceAboveVisible(Vector3i nearPos )
    {
        return true;
    }

    /// <summary>
    /// Turns the shared row in place, hands it to the mesh, then turns it 4 - rotationTimes more
    /// times. Four quarter turns return every perimeter point to its start, and zero turns gets a
    /// full four, so the row is back in its unturned state before the next face or block reads it.
    /// </summary>
    private static void BuildFace(CubeFace face, StaircaseBlock cube, BlockDirection direction, Vector3 localPos, MeshBuilder mesh, int rotationTimes)
    {
        int index = (int)face;
        CubeFace turnedFace = RotateFacesIndexCounterClockwise(face, rotationTimes);
        mesh.AddFaceIndices(cube.GetAtlasID());
        mesh.AddVertices(RotateFaceCounterClockwise(vertices[index], rotationTimes), localPos);
        mesh.AddNormals(normals[(int)turnedFace]);

        // Normals and texture coordinates are those of the face the quad now sits on; for example,
        // Front with one turn uses Left. The last argument is false here and true in BuildFaceAbove.
        mesh.AddTexCoords(cube.GetFaceUV(turnedFace, direction, false));

        RotateFaceCounterClockwise(vertices[index], 4 - rotationTimes); //Return back to normal state
    }

    /// <summary>
    /// Same steps as BuildFace, but on the upper step's table and with the upper flag passed to
    /// GetFaceUV.
    /// </summary>
    private static void BuildFaceAbove(CubeFace face, StaircaseBlock cube, BlockDirection direction, Vector3 localPos, MeshBuilder mesh, int rotationTimes)
    {
        int index = (int)face;
        CubeFace turnedFace = RotateFacesIndexCounterClockwise(face, rotationTimes);
        mesh.AddFaceIndices(cube.GetAtlasID());
        mesh.AddVertices(RotateFaceCounterClockwise(verticesAbove[index], rotationTimes ), localPos );
        mesh.AddNormals(normals[(int)turnedFace]);

        mesh.AddTexCoords(cube.GetFaceUV(turnedFace, direction, true));

        RotateFaceCounterClockwise(verticesAbove[index], 4 - rotationTimes); //Return back to normal state
    }

    private static void BuildFaceLight(CubeFace face, Vector3i pos, MeshBuilder mesh, int rotationTimes, Vector3[][] faceVertices)
    {
        int index = (int)face;
        // rotatedVertices is the same array as faceVertices[index] (the slab's or the step's), so
        // it must be turned back after sampling.
        Vector3[] rotatedVertices = RotateFaceCounterClockwise(faceVertices[index], rotationTimes);
        CubeFace turnedFace = RotateFacesIndexCounterClockwise(face, rotationTimes);

        for (int i = 0; i < rotatedVertices.Length; i++)
        {
            // Colours are appended in corner order, one per vertex, to match the quad's four
            // vertices.
            Color vertexColor = BuildUtils.GetSmoothVertexLight(pos, rotatedVertices[i], turnedFace);
            mesh.AddColor(vertexColor);
        }

        RotateFaceCounterClockwise(faceVertices[index], 4 - rotationTimes); //Return back to normal state
    }


    /// <summary>
    /// Builds both parts of all six faces at the origin with no turning. Each quad uses atlas 0,
    /// Z_PLUS texture coordinates and full white. Casting the loop index to CubeFace relies on the
    /// same row order as the tables.
    /// </summary>
    public static MeshBuilder Build(StaircaseBlock cube)
    {
        MeshBuilder mesh = new MeshBuilder();

        for (int index = 0; index < vertices.Length; index++)
        {
            mesh.AddFaceIndices(0);
            mesh.AddVertices(vertices[index], Vector3.zero);
            mesh.AddNormals(normals[index]);
            Vector2[] coords = cube.GetFaceUV((CubeFace)index, BlockDirection.Z_PLUS, false);
            mesh.AddTexCoords(coords);
            mesh.AddFaceColor(Color.white);

            coords = cube.GetFaceUV((CubeFace)index, BlockDirection.Z_PLUS, true);

            mesh.AddFaceIndices(0);
            mesh.AddVertices(verticesAbove[index], Vector3.zero);
            mesh.AddNormals(normals[index]);
            mesh.AddTexCoords(coords);
            mesh.AddFaceColor(Color.white);
        }

        return (mesh);

    }

    /// <summary>
    /// Works in place: each row is replaced by the array RotateFaceCounterClockwise returns, which
    /// is that same row, and the outer array passed in is returned.
    /// </summary>
    private static Vector3[][] RotateShapeCounterClockwise(Vector3[][] shapeFaces, int times)
    {
        for (int i = 0; i < shapeFaces.Length; i++)
        {
            for (int j = 0; j < times; j++)
            {
                shapeFaces[i] = RotateFaceCounterClockwise(shapeFaces[i], times);
            }
        }

        return shapeFaces;
    }


    /// <summary>
    /// Mutates and returns the array it is given, so a caller passing a static table must turn it
    /// back afterwards. A times value of 0 or less leaves the array unchanged.
    /// </summary>
    private static Vector3[] RotateFaceCounterClockwise(Vector3[] facePoints, int times)
    {
        for (int i = 0; i < facePoints.Length; i++)
        {
            for (int j = 0; j < times; j++)
            {
                facePoints[i] = RotatePointCounterClockwise(facePoints[i]);
            }
        }

        return facePoints;
    }

    /// <summary>
    /// Quarter turn about the cell's vertical axis, mapping (x, z) to (-z, x) with y untouched. The
    /// point is shifted into 0..1 and walked along the square's edges, so the mapping holds only
    /// for points on the footprint's perimeter. An inside point such as (0, 0) lands on the edge at
    /// (-0.5, 0). Example: (0.5, 0) gives oldX 1 and oldZ 0.5. That is the upper triangle with oldX
    /// not below 1, so newX is 0.5 and newZ is 1, giving (0, 0.5).
    /// </summary>
    private static Vector3 RotatePointCounterClockwise(Vector3 point)
    {
        float oldX = point.x + .5f;
        float oldZ = point.z + .5f;

        float newX;
        float newZ;

        // oldZ == 0 sends the shifted corner (0, 0) into this branch, where it becomes (1, 0),
        // i.e. (-0.5, -0.5) becomes (0.5, -0.5).
        if (oldZ == 0 || oldZ < oldX) //Upper triangle
        {
            if (oldX < 1)
            {
                newZ = oldX;
                newX = 1;
            }
            else
            {
                newX = 1 - oldZ;
                newZ = 1;
            }
        }
        else //Lower Triangle
        {
            if (oldX > 0)
            {
                newZ = oldX;
                newX = 0;
            }
            else
            {
                newX = 1 - oldZ;
                newZ = 0;
            }
        }

        point.x = newX - .5f;
        point.z = newZ - .5f;

        return point;
    }

    /// <summary>
    /// The same turn as RotatePointCounterClockwise, applied to a direction: forward, left, back,
    /// right, then forward again, one step per recursive call. Up, down and any other vector come
    /// back unchanged.
    /// </summary>
    public static Vector3i RotateDirectionCounterClockwise(Vector3i direction, int times)
    {
        if (direction != Vector3i.up && direction != Vector3i.down)
        {
            if (times > 0)
            {
                if (direction == Vector3i.forward)
                {
                    direction = Vector3i.left;
                }
                else if (direction == Vector3i.left)
                {
                    direction = Vector3i.back;
                }
                else if (direction == Vector3i.back)
                {
                    direction = Vector3i.right;
                }
                else if (direction == Vector3i.right)
                {
                    direction = Vector3i.forward;
                }

                if (times > 1)
                    return RotateDirectionCounterClockwise(direction, times - 1);
            }
        }

        return direction;
    }

    /// <summary>
    /// The same cycle on face names: Front, Left, Back, Right, then Front again; Top and Bottom
    /// stay. Example: Right with two turns gives Front, then Left.
    /// </summary>
    public static CubeFace RotateFacesIndexCounterClockwise(CubeFace face, int times)
    {
        if (face != CubeFace.Top && face != CubeFace.Bottom)
        {
            if (times > 0)
            {
                if (face == CubeFace.Front)
                {
                    face = CubeFace.Left;
                }
                else if (face == CubeFace.Left)
                {
                    face = CubeFace.Back;
                }
                else if (face == CubeFace.Back)
                {
                    face = CubeFace.Right;
                }
                else if (face == CubeFace.Right)
                {
                    face = CubeFace.Front;
                }

                if (times > 1)
                    return RotateFacesIndexCounterClockwise(face, times - 1);
            }
        }

        return face;
    }

    /// <summary>
    /// Works in place on the passed array and touches only indices 0 to 3, so it needs at least
    /// four elements. A times value of 0 or less returns it unchanged.
    /// </summary>
    public static CubeFace[] RotateFacesArray(CubeFace[] facesArray, int times)
    {
        CubeFace[] array = facesArray;

        if (times > 0)
        {
            CubeFace prevElement = array[3];

            for (int i = 0; i < 3; i++)
            {
                array[3 - i] = array[2 - i];
            }

            array[0] = prevElement;

            if (times > 1)
                return RotateFacesArray(array, times - 1);
        }

        return array;
    }

    /// <summary>
    /// Same in-place steps as RotateFacesArray, applied to a direction array.
    /// </summary>
    public static Vector3i[] RotateDirectionsArray(Vector3i[] directionsArray , int times)
    {
        Vector3i[] array = directionsArray;

        if (times > 0)
        {
            Vector3i prevElement = array[3];

            for (int i = 0; i < 3; i++)
            {
                array[3 - i] = array[2 - i];
            }

            array[0] = prevElement;

            if (times > 1)
                return RotateDirectionsArray(array, times - 1);
        }

        return array;
    }
}
