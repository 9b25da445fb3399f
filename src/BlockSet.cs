/*
 * The game's catalogue of blocks, looked up by EnumBlocks value; the map and the block screenshot
 * tool each reference one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Both the block table and its index are static, so every BlockSet component in the scene reads
/// the same Block objects; the instance methods below only look them up and never change them.
/// </summary>
public class BlockSet : MonoBehaviour {

	/// <summary>
	/// Short names for the block flags, combined with | in the table below: Leaves and Glass get A
	/// | S, and LongGrass gets A | N | O.
	/// </summary>
	const int A = Block.ALPHA, S = Block.SOLID, N = Block.ANCHORED, O = Block.OCCUPIABLE;
	/// <summary>
	/// Short names for the BlockPestania tabs. HIDDEN is BlockPestania.None and is given only to
	/// PrefabExtension and Notpass, the last two entries of the table.
	/// </summary>
	const BlockPestania B1 = BlockPestania.Blocks1, B2 = BlockPestania.Block2, OB = BlockPestania.Object,
		FU = BlockPestania.Furniture, PL = BlockPestania.Plants, HIDDEN = BlockPestania.None;
	/// <summary>
	/// Short names for the block groups. FERTIL is given to Dirt, Grass, WetDirt and WetGrass, WOOD
	/// to the two woods, LEAVES to the four leaves, DOORS to the five doors and FENCEDOORS to the
	/// two fence doors; every other block gets NONE.
	/// </summary>
	const BlockGroup NONE = BlockGroup.None, WOOD = BlockGroup.Wood, LEAVES = BlockGroup.Leaves,
		DOORS = BlockGroup.Doors, FENCEDOORS = BlockGroup.FenceDoors, FERTIL = BlockGroup.Fertil;
	/// <summary>
	/// Short names for how a prefab block is placed. The five paintings use WALLS; Lamp, Switch and
	/// PrefabExtension use FREE; the other prefab blocks use FLOOR.
	/// </summary>
	const PrefabReferencing FLOOR = PrefabReferencing.Floor, WALLS = PrefabReferencing.Walls, FREE = PrefabReferencing.None;
	// Luz que dan los bloques que alumbran
	const byte LIGHT = ChunkSunLightComputer.MAX_LIGHT;

	/// <summary>
	/// Every block but Air, made once and shared by every BlockSet; the first four fill the quick
	/// slots. Columns: kind, tab, group, flags, light, atlas tile (then prefab name, size in cells
	/// and referencing, or the associated block).
	/// </summary>
	private static readonly Block[] blocks = {
		new Block(EnumBlocks.Dirt,                   B1, FERTIL,     S,     0,     0),
		new Block(EnumBlocks.Grass,                  B1, FERTIL,     S,     0,     1),
		new Block(EnumBlocks.Stone,                  B1, NONE,       S,     0,     2),
		new Block(EnumBlocks.Bricks,                 B1, NONE,       S,     0,     3),
		new Block(EnumBlocks.Sand,                   B1, NONE,       S,     0,     4),
		new Block(EnumBlocks.Snow,                   B1, NONE,       S,     0,     5),
		new Block(EnumBlocks.HardStone,              B1, NONE,       S,     0,     6),
		new Block(EnumBlocks.BlackStone,             B1, NONE,       S,     0,     7),
		new Block(EnumBlocks.HardWood,               B1, WOOD,       S,     0,     8),
		new Block(EnumBlocks.LightWood,              B1, WOOD,       S,     0,     9),
		new Block(EnumBlocks.Leaves,                 B1, LEAVES,     A | S, 0,     10),
		new Block(EnumBlocks.Glass,                  B1, NONE,       A | S, 0,     11),
		new Block(EnumBlocks.Cement,                 B1, NONE,       S,     0,     12),
		new FluidBlock(EnumBlocks.Water,             B1, NONE,       A | O, 0,     13),
		new Block(EnumBlocks.WetDirt,                B2, FERTIL,     S,     0,     14),
		new Block(EnumBlocks.WetGrass,               B2, FERTIL,     S,     0,     15),
		new Block(EnumBlocks.PureSnow,               B2, NONE,       S,     0,     16),
		new Block(EnumBlocks.DarkLeaves,             B2, LEAVES,     A | S, 0,     17),
		new Block(EnumBlocks.TransparentLeaves,      B2, LEAVES,     A | S, 0,     18),
		new Block(EnumBlocks.DarkTransparentLeaves,  B2, LEAVES,     A | S, 0,     19),
		new Block(EnumBlocks.RedStone,               B2, NONE,       S,     0,     20),
		new Block(EnumBlocks.WoodBox,                B2, NONE,       S,     0,     21),
		new Block(EnumBlocks.MineralCoal,            B2, NONE,       S,     0,     22),
		new Block(EnumBlocks.IceBlock,               B2, NONE,       A | S, 0,     23),
		new Block(EnumBlocks.LightGreenClothing,     B2, NONE,       S,     0,     24),
		new Block(EnumBlocks.YellowClothing,         B2, NONE,       S,     0,     25),
		new Block(EnumBlocks.LightBlueClothing,      B2, NONE,       S,     0,     26),
		new Block(EnumBlocks.OrangeClothing,         B2, NONE,       S,     0,     27),
		new PrismBlock(EnumBlocks.StonePrism,        B2, NONE,       A | S, 0,     2, EnumBlocks.Stone),
		new Block(EnumBlocks.TNT,                    OB, NONE,       S,     0,     28),
		new Block(EnumBlocks.Fuse,                   OB, NONE,       A,     0,     29),
		new Block(EnumBlocks.FireplaceOff,           OB, NONE,       S,     0,     30),
		new Block(EnumBlocks.Ladder,                 OB, NONE,       A | N, 0,     31),
		new Block(EnumBlocks.Light,                  OB, NONE,       A | N, LIGHT, 32),
		new PrefabBlock(EnumBlocks.Lamp,             OB, NONE,       A | N, LIGHT, 33, "Lamp", 1, 1, 1, FREE),
		new PrefabBlock(EnumBlocks.Switch,           OB, NONE,       A | N, 0,     34, "Switch", 1, 1, 1, FREE),
		new PrefabBlock(EnumBlocks.Door,             OB, DOORS,      A,     0,     35, "Door", 1, 2, 1, FLOOR),
		new PrefabBlock(EnumBlocks.Door2,            OB, DOORS,      A,     0,     36, "Door2", 1, 2, 1, FLOOR),
		new PrefabBlock(EnumBlocks.Door3,            OB, DOORS,      A,     0,     37, "Door3", 1, 2, 1, FLOOR),
		new PrefabBlock(EnumBlocks.Door4,            OB, DOORS,      A,     0,     38, "Door4", 1, 2, 1, FLOOR),
		new PrefabBlock(EnumBlocks.DoorB,            OB, DOORS,      A,     0,     39, "DoorB", 1, 2, 1, FLOOR),
		new PrefabBlock(EnumBlocks.Fence,            OB, NONE,       A | S, 0,     40, "Fence", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.FenceB,           OB, NONE,       A | S, 0,     41, "FenceB", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.FenceDoor,        OB, FENCEDOORS, A | S, 0,     42, "FenceDoor", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.FenceDoorB,       OB, FENCEDOORS, A | S, 0,     43, "FenceDoorB", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.Bed,              FU, NONE,       A,     0,     44, "Bed", 1, 1, 2, FLOOR),
		new PrefabBlock(EnumBlocks.BedB,             FU, NONE,       A,     0,     45, "BedB", 1, 1, 2, FLOOR),
		new PrefabBlock(EnumBlocks.Chair,            FU, NONE,       A,     0,     46, "Chair", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.Chair2,           FU, NONE,       A,     0,     47, "Chair2", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.ChairB,           FU, NONE,       A,     0,     48, "ChairB", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.Table,            FU, NONE,       A,     0,     49, "Table", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.TableB,           FU, NONE,       A,     0,     50, "TableB", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.ArmChair,         FU, NONE,       A,     0,     51, "ArmChair", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.ArmChair2,        FU, NONE,       A,     0,     52, "ArmChair2", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.ArmChairB,        FU, NONE,       A,     0,     53, "ArmChairB", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.Sofa,             FU, NONE,       A,     0,     54, "Sofa", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.Sofa2,            FU, NONE,       A,     0,     55, "Sofa2", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.SofaB,            FU, NONE,       A,     0,     56, "SofaB", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.Stove,            FU, NONE,       A,     0,     57, "Stove", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.CoffeeTable,      FU, NONE,       A,     0,     58, "CoffeeTable", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.CoffeeTableB,     FU, NONE,       A,     0,     59, "CoffeeTableB", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.Refrigerator,     FU, NONE,       A,     0,     60, "Refrigerator", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.Counter,          FU, NONE,       A,     0,     61, "Counter", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.CounterB,         FU, NONE,       A,     0,     62, "CounterB", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.CupBoard,         FU, NONE,       A,     0,     63, "CupBoard", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.CupBoardB,        FU, NONE,       A,     0,     64, "CupBoardB", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.Painting,         FU, NONE,       A,     0,     65, "Painting", 1, 1, 1, WALLS),
		new PrefabBlock(EnumBlocks.PaintingB,        FU, NONE,       A,     0,     66, "PaintingB", 1, 1, 1, WALLS),
		new PrefabBlock(EnumBlocks.PaintingLarge,    FU, NONE,       A,     0,     67, "PaintingLarge", 1, 1, 1, WALLS),
		new PrefabBlock(EnumBlocks.PaintingLargeB,   FU, NONE,       A,     0,     68, "PaintingLargeB", 1, 1, 1, WALLS),
		new PrefabBlock(EnumBlocks.PaintingSmall,    FU, NONE,       A,     0,     69, "PaintingSmall", 1, 1, 1, WALLS),
		new PrefabBlock(EnumBlocks.Plant,            FU, NONE,       A,     0,     70, "Plant", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.PlantB,           FU, NONE,       A,     0,     71, "PlantB", 1, 1, 1, FLOOR),
		new CrossBlock(EnumBlocks.LongGrass,         PL, NONE,       A | N | O, 0, 72),
		new CrossBlock(EnumBlocks.Plant1,            PL, NONE,       A | N, 0,     73),
		new CrossBlock(EnumBlocks.Plant2,            PL, NONE,       A | N, 0,     74),
		new CrossBlock(EnumBlocks.YoungWheat,        PL, NONE,       A | N, 0,     75),
		new CrossBlock(EnumBlocks.Wheat,             PL, NONE,       A | N, 0,     76),
		new CrossBlock(EnumBlocks.Fungus,            PL, NONE,       A | N, 0,     77),
		new CrossBlock(EnumBlocks.ShortFungus,       PL, NONE,       A | N, 0,     78),
		new CrossBlock(EnumBlocks.Mineral1,          PL, NONE,       A | N, 0,     79),
		new CrossBlock(EnumBlocks.Mineral2,          PL, NONE,       A | N, 0,     80),
		new CrossBlock(EnumBlocks.Mineral3,          PL, NONE,       A | N, 0,     81),
		new CrossBlock(EnumBlocks.Mineral4,          PL, NONE,       A | N, 0,     82),
		new Block(EnumBlocks.Cactus,                 PL, NONE,       S,     0,     83),
		new PrefabBlock(EnumBlocks.GrowingTree,      PL, NONE,       A,     0,     84, "GrowingTree", 1, 1, 1, FLOOR),
		new PrefabBlock(EnumBlocks.PrefabExtension,  HIDDEN, NONE,   A,     0,     85, "PrefabExtension", 1, 1, 1, FREE),
		new Block(EnumBlocks.Notpass,                HIDDEN, NONE,   A | S, 0,     86),
	};

	/// <summary>
	/// Lookup from a kind to its Block, filled once by the static constructor. Air is not in the
	/// table, so it has no entry here.
	/// </summary>
	private static readonly Dictionary<EnumBlocks, Block> blocksByType = new Dictionary<EnumBlocks, Block>();

	/// <summary>
	/// Runs once, before BlockSet is first used. C# runs the static field initializers first, so
	/// the blocks array is already filled when the loop reads it.
	/// </summary>
	static BlockSet() {
		foreach (Block block in blocks) {
			// Dictionary.Add throws on a key it already holds, so each EnumBlocks value may appear
			// only once in the table; a second entry would make the type fail to initialize. The
			// key is each block's own type, not its place in the array, so reordering the table
			// changes the quick slots and the order GetBlocks returns, but not the lookups.
			blocksByType.Add(block.GetBlockType(), block);
		}
	}

	/// <summary>
	/// The block of that kind; null for Air (an empty cell) and for numbers naming no block.
	/// </summary>
	public Block GetBlock(EnumBlocks type) {
		// Chunk.Load relies on the null result here: it skips any cell whose saved number gives no
		// block.
		Block block;
		// The result of TryGetValue is ignored on purpose. When the key is missing, the out value
		// is left as default(Block), which is null. So Air, or a number cast to EnumBlocks that
		// names no entry, returns null instead of throwing.
		blocksByType.TryGetValue(type, out block);
		return block;
	}

	/// <summary>
	/// Returns the static array itself, not a copy. Any change made to an element through this
	/// result is seen by every BlockSet.
	/// </summary>
	public Block[] GetBlocks() {
		return blocks;
	}

	/// <summary>
	/// The number of entries in the table. Air has no entry, so it is not counted.
	/// </summary>
	public int GetBlockCount() {
		return blocks.Length;
	}
}
