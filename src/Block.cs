/*
 * One kind of block of the block set: its type, name, inventory tab and group, what the map asks
 * of it (light it gives, transparency, solidity, anchoring to a neighbour, whether another block
 * may take its cell), its texture atlas and the preview mesh shown on inventory buttons and in the
 * hand.
 */
using UnityEngine;

public class Block {

	// Banderas de la tabla de BlockSet
	public const int ALPHA = 1, SOLID = 2, ANCHORED = 4, OCCUPIABLE = 8;

	// Lado del atlas en casillas: la casilla t esta en la columna t % ATLAS_SIZE, fila t / ATLAS_SIZE desde arriba
	public const int ATLAS_SIZE = 16;

	/// <summary>
	/// Corners of each cube face around the block centre, row k for CubeFace k, in the corner order
	/// of StaircaseBuilder.vertices (anticlockwise seen from outside); StaircaseBuilder.normals are
	/// their normals.
	/// </summary>
	public static readonly Vector3[][] faceVertices = {
		new Vector3[] { new Vector3(-.5f,  .5f,  .5f), new Vector3(-.5f,  .5f, -.5f), new Vector3( .5f,  .5f, -.5f), new Vector3( .5f,  .5f,  .5f) },
		new Vector3[] { new Vector3(-.5f, -.5f,  .5f), new Vector3(-.5f,  .5f,  .5f), new Vector3( .5f,  .5f,  .5f), new Vector3( .5f, -.5f,  .5f) },
		new Vector3[] { new Vector3( .5f, -.5f,  .5f), new Vector3( .5f,  .5f,  .5f), new Vector3( .5f,  .5f, -.5f), new Vector3( .5f, -.5f, -.5f) },
		new Vector3[] { new Vector3(-.5f, -.5f, -.5f), new Vector3(-.5f,  .5f, -.5f), new Vector3(-.5f,  .5f,  .5f), new Vector3(-.5f, -.5f,  .5f) },
		new Vector3[] { new Vector3( .5f, -.5f, -.5f), new Vector3( .5f,  .5f, -.5f), new Vector3(-.5f,  .5f, -.5f), new Vector3(-.5f, -.5f, -.5f) },
		new Vector3[] { new Vector3(-.5f, -.5f, -.5f), new Vector3(-.5f, -.5f,  .5f), new Vector3( .5f, -.5f,  .5f), new Vector3( .5f, -.5f, -.5f) } };

	private EnumBlocks type;
	private BlockPestania pestania;
	private BlockGroup group;
	private int flags;
	private byte light;
	private int tile;

	public Block(EnumBlocks type, BlockPestania pestania, BlockGroup group, int flags, byte light, int tile) {
		this.type = type;
		this.pestania = pestania;
		this.group = group;
		this.flags = flags;
		this.light = light;
		this.tile = tile;
	}

	public EnumBlocks GetBlockType() {
		return type;
	}

	public string GetName() {
		return type.ToString();
	}

	public BlockPestania GetBlockPestania() {
		return pestania;
	}

	public BlockGroup GetBlockGroup() {
		return group;
	}

	public byte GetLight() {
		return light;
	}

	public bool IsAlpha() {
		return (flags & ALPHA) != 0;
	}

	public bool IsSolid() {
		return (flags & SOLID) != 0;
	}

	/// <summary>
	/// Anchored blocks (ladders, lights, switches...) hang on the neighbour their direction names.
	/// </summary>
	public bool IsAnchored() {
		return (flags & ANCHORED) != 0;
	}

	/// <summary>
	/// Whether another block may be put in a cell holding this one (water, for example).
	/// </summary>
	public bool IsOccupiable() {
		return (flags & OCCUPIABLE) != 0;
	}

	public int GetAtlasID() {
		return IsAlpha() ? 1 : 0;
	}

	/// <summary>
	/// Texture coordinates of the block's tile for one face and facing; every face shows the same
	/// tile, its corners in the order of faceVertices.
	/// </summary>
	public Vector2[] GetFaceUV(CubeFace face, BlockDirection direction) {
		return GetTileUV(0f, 1f);
	}

	/// <summary>
	/// The tile's corners, from the height bottom to the height top of the tile (0 to 1).
	/// </summary>
	protected Vector2[] GetTileUV(float bottom, float top) {
		float size = 1f / ATLAS_SIZE;
		float u0 = (tile % ATLAS_SIZE) * size;
		float v0 = 1f - (tile / ATLAS_SIZE + 1) * size;
		float u1 = u0 + size;
		float v1 = v0 + top * size;
		v0 += bottom * size;
		return new Vector2[] { new Vector2(u1, v0), new Vector2(u1, v1), new Vector2(u0, v1), new Vector2(u0, v0) };
	}

	/// <summary>
	/// Adds one face of the cube at localPos, without colours.
	/// </summary>
	public void BuildFace(CubeFace face, BlockDirection direction, Vector3 localPos, MeshBuilder mesh) {
		mesh.AddFaceIndices(GetAtlasID());
		mesh.AddVertices(faceVertices[(int)face], localPos);
		mesh.AddNormals(StaircaseBuilder.normals[(int)face]);
		mesh.AddTexCoords(GetFaceUV(face, direction));
	}

	/// <summary>
	/// Mesh of the block alone at the origin, fully lit, for previews.
	/// </summary>
	public virtual MeshBuilder Build() {
		MeshBuilder mesh = new MeshBuilder();
		for (int i = 0; i < faceVertices.Length; i++) {
			BuildFace((CubeFace)i, BlockDirection.Z_PLUS, Vector3.zero, mesh);
			mesh.AddFaceColor(Color.white);
		}
		return mesh;
	}
}
