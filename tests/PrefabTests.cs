/*
 * Prefab blocks in play (scene 2, keyboard and mouse, on a cleared stone floor round the player):
 * doors, fence gates, fences, beds, lamps with their switch and growing trees; a saved world
 * keeping their state; and the rules they rest on (extension cells and area checks per facing,
 * the tree's trunk check).
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test first calls Play, which sets F and clears the ground round the player. It then places
/// blocks either directly with Set or as a player would with Act. Aiming at (x, -0.5, z) hits the
/// top of the floor under At(x, 0, z), so Fire2 builds in that cell. Aiming at (x, y, z - 0.5) hits
/// the near face of whatever stands in At(x, y, z).
/// </summary>
public class PrefabTests
{
	/// <summary>
	/// Play reads this transform to find F, and Act turns it to aim.
	/// </summary>
	static Transform P { get { return CharacterInputController.Instance.transform; } }
	/// <summary>The player's feet cell: stone below, air for five cells up, three cells round.</summary>
	static Vector3i F;

	/// <summary>
	/// Offsets from the feet cell: At(0, 0, 2) is two cells along +z at foot level, and At(0, -1,
	/// 2) is the floor under it.
	/// </summary>
	static Vector3i At(int x, int y, int z) { return F + new Vector3i(x, y, z); }

	static void Play(string dir) {
		Sandbox.Play(dir);
		// F is read only after these frames, once the world has placed the player.
		Host.Execute("frames 20");
		F = new Vector3i(P.position);
		// Clears a 7 × 7 column, x and z from -3 to 3: stone at y = -1 and air from 0 to 4. Each
		// Set runs zero frames, so the whole clear is redrawn by the frames at the end.
		for (int x = -3; x <= 3; x++) for (int z = -3; z <= 3; z++) for (int y = -1; y <= 4; y++)
			Set(At(x, y, z), y < 0 ? EnumBlocks.Stone : EnumBlocks.Air, BlockDirection.Z_MINUS, 0);
		// Puts the player back over F, just above its level, so it stands on the new stone.
		P.position = new Vector3(F.x, F.y + 0.4f, F.z);
		Host.Execute("frames 5");
	}

	/// <summary>Puts a block as the map's code does and runs frames for the chunk to be rebuilt.</summary>
	static void Set(Vector3i pos, EnumBlocks type, BlockDirection dir = BlockDirection.Z_MINUS, int frames = 1) {
		BlockData old = Map.Instance.GetBlock(pos);
		// A prefab in the cell is destroyed through its own DestroyBlock before the cell is
		// written, not merely overwritten in the map.
		if (!old.IsEmpty() && old.block is PrefabBlock) old.DestroyBlock(false, pos);
		// Writing air over air is skipped, so clearing an empty cell costs no recompute.
		if (type != EnumBlocks.Air || Type(pos) != EnumBlocks.Air)
			Map.Instance.SetBlockAndRecompute(type == EnumBlocks.Air ? new BlockData() : new BlockData(Map.Instance.GetBlockSet().GetBlock(type), pos, dir), pos);
		Host.Execute("frames " + frames);
	}

	/// <summary>
	/// An empty BlockData counts as Air, so callers compare with Air whether the cell is empty or
	/// holds air.
	/// </summary>
	static EnumBlocks Type(Vector3i pos) {
		BlockData bd = Map.Instance.GetBlock(pos);
		return bd.IsEmpty() ? EnumBlocks.Air : bd.block.GetBlockType();
	}

	/// <summary>
	/// Only prefab cells carry an associated object; the tests call this on those alone.
	/// </summary>
	static T Get<T>(Vector3i pos) { return Map.Instance.GetBlock(pos).associatedObject.GetComponent<T>(); }

	/// <summary>Turns the player and the crosshair to a world point and presses fire (Fire2 builds or touches, Fire1 digs).</summary>
	static void Act(string fire, float x, float y, float z, EnumBlocks? select = null) {
		// Without select, the previous choice stays, so a second Act builds the same kind again.
		if (select.HasValue) Builder.Instance.SetSelectedBlock(select.Value);
		Vector3 d = new Vector3(F.x + x, F.y + y, F.z + z) - CharacterInputController.Instance.cameraPivot.position;
		// Yaw is atan2(dx, dz) in degrees: a target straight along +z gives 0, and one along +x
		// gives 90.
		P.rotation = Quaternion.Euler(0, (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI), 0);
		// Pitch is minus the elevation angle. A target 1 below and 1 ahead of the pivot gives
		// -atan2(-1, 1) = 45, which tilts the camera down.
		float pitch = (float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180 / Math.PI);
		CharacterInputController.Instance.cameraPivot.localEulerAngles = new Vector3(pitch, 0, 0);
		Host.Execute("button " + fire + " 1");
		// Three frames let the press be read and its block change be drawn.
		Host.Execute("frames 3");
	}

	/// <summary>Turn of a door's or gate's leaf from closed, -180 to 180.</summary>
	static float Turn(Component prefab, int leaf, float closed = 0) {
		// Shifting by 180, wrapping into [0, 360) and shifting back maps the angle into [-180,
		// 180). For example, 270 with closed 0 gives 450, which wraps to 90, so the result is -90.
		return Mathf.Round(Mathf.Repeat(prefab.transform.GetChild(leaf).localEulerAngles.y - closed + 180, 360) - 180);
	}

	/// <summary>Runs GrowingTrees' clock to the tree's second and the drawing of its next phase.</summary>
	static void Grow(GrowingTree tree) {
		// Sets the counter half a step past slot posInArray - 1. Adding loopsInCycle before taking
		// the modulo keeps slot 0 from going negative: it lands on loopsInCycle - 0.5.
		GrowingTrees.counter = (tree.posInArray + GrowingTrees.loopsInCycle - 1) % GrowingTrees.loopsInCycle + 0.5f;
		Host.Execute("frames 120");
	}

	[Fact]
	public void DoorOpensAndClosesASecondOneTheOtherWayAndDiggingTheTopRemovesIt() {
		Sandbox.OnMainThread(dir => {
			Play(dir);
			// A door needs its upper cell free.
			Set(At(0, 1, 2), EnumBlocks.Stone);
			// The stone above the target cell blocks the door, so the cell stays air.
			Act("Fire2", 0, -0.5f, 2, EnumBlocks.Door);
			Assert.Equal(EnumBlocks.Air, Type(At(0, 0, 2)));
			Set(At(0, 1, 2), EnumBlocks.Air);
			// The door is still selected from the failed try.
			Act("Fire2", 0, -0.5f, 2);
			Assert.Equal(EnumBlocks.Door, Type(At(0, 0, 2)));
			Assert.Equal(EnumBlocks.PrefabExtension, Type(At(0, 1, 2)));
			Door door = Get<Door>(At(0, 0, 2));
			Act("Fire2", 0, 0, 1.5f);
			Assert.True(door.open);
			// The first door swings to -90 from closed.
			Assert.Equal(-90, Turn(door, 0));
			// The upper cell touches the door too.
			Act("Fire2", 0, 1, 1.5f);
			Assert.False(door.open);
			Assert.Equal(0, Turn(door, 0));

			// Placed directly beside the first door, on its +x side.
			Set(At(1, 0, 2), EnumBlocks.Door);
			Door second = Get<Door>(At(1, 0, 2));
			Assert.True(second.IsClockwiseOpening());
			// Its closed angle is taken as it stands, so its turn is measured from there rather
			// than from 0.
			float closed = second.transform.GetChild(0).localEulerAngles.y;
			Act("Fire2", 1, 0, 1.5f);
			Assert.True(second.open);
			// It opens the other way from the first door: +90.
			Assert.Equal(90, Turn(second, 0, closed));

			// Digging the upper extension cell clears both cells of the door.
			Act("Fire1", 0, 1, 1.5f);
			Assert.Equal(EnumBlocks.Air, Type(At(0, 0, 2)));
			Assert.Equal(EnumBlocks.Air, Type(At(0, 1, 2)));
			// Unity's object equality makes the destroyed component compare equal to null.
			Assert.True(door == null);
			// The neighbouring door is untouched.
			Assert.Equal(EnumBlocks.Door, Type(At(1, 0, 2)));
		});
	}

	[Fact]
	public void FenceGateTurnsBothLeaves() {
		Sandbox.OnMainThread(dir => {
			Play(dir);
			Act("Fire2", 0, -0.5f, 2, EnumBlocks.FenceDoor);
			FenceDoor gate = Get<FenceDoor>(At(0, 0, 2));
			Act("Fire2", 0, 0, 1.5f);
			Assert.True(gate.open);
			// The two leaves open in opposite directions, and both return to 0 when the gate
			// closes.
			Assert.Equal(90, Turn(gate, 0));
			Assert.Equal(-90, Turn(gate, 1));
			Act("Fire2", 0, 0, 1.5f);
			Assert.False(gate.open);
			Assert.Equal(0, Turn(gate, 0));
			Assert.Equal(0, Turn(gate, 1));
		});
	}

	[Fact]
	public void FenceArmsShowTowardSolidNeighbours() {
		Sandbox.OnMainThread(dir => {
			Play(dir);
			Act("Fire2", 0, -0.5f, 2, EnumBlocks.Fence);
			Fence fence = Get<Fence>(At(0, 0, 2));
			// A fence on its own shows no arm.
			Assert.False(fence.front.activeSelf || fence.back.activeSelf || fence.left.activeSelf || fence.right.activeSelf);
			Set(At(1, 0, 2), EnumBlocks.Stone);
			// The new fence stands on the player's side, at -z, while the stone is on the +x side.
			Set(At(0, 0, 1), EnumBlocks.Fence);
			// For this placement, right is the +x side and front is the -z side.
			Assert.True(fence.right.activeSelf);
			Assert.True(fence.front.activeSelf);
			Assert.False(fence.left.activeSelf || fence.back.activeSelf);
			// The new fence shows its back arm toward the first one.
			Assert.True(Get<Fence>(At(0, 0, 1)).back.activeSelf);
		});
	}

	[Fact]
	public void BedAtNightMovesThePlayerOntoItAndMakesItDay() {
		Sandbox.OnMainThread(dir => {
			Play(dir);
			Act("Fire2", 0, -0.5f, 2, EnumBlocks.Bed);
			// The bed's second cell lies one further along +z.
			Assert.Equal(EnumBlocks.PrefabExtension, Type(At(0, 0, 3)));
			// With the clock set by HacerDeDia, touching the bed leaves the player where it
			// stands; the check is to one decimal place.
			TOD.HacerDeDia();
			Act("Fire2", 0, 0, 1.5f);
			Assert.Equal(F.z, P.position.z, 1);

			TOD.CambiarHorario(0.9f);
			Act("Fire2", 0, 0, 1.5f);
			// After CambiarHorario(0.9f), touching the bed moves the player onto the bed's cell,
			// two along +z, and leaves EsDeDia true.
			Assert.Equal(F.z + 2, P.position.z, 1);
			Assert.Equal(F.x, P.position.x, 1);
			Assert.True(TOD.EsDeDia());
		});
	}

	[Fact]
	public void LampThenSwitchAndTouchingTheSwitchTurnsTheLightOffAndOn() {
		Sandbox.OnMainThread(dir => {
			Play(dir);
			// Aiming at (0, 1, 2.5) hits the near face of this stone, so the switch lands in At(0,
			// 1, 2), right above the lamp.
			Set(At(0, 1, 3), EnumBlocks.Stone);
			// This stone is the roof over the lamp.
			Set(At(0, 2, 2), EnumBlocks.Stone);
			Act("Fire2", 0, -0.5f, 2, EnumBlocks.Lamp);
			Lamp lamp = Get<Lamp>(At(0, 0, 2));
			// Placing a lamp selects a switch next, and placing the switch selects a lamp again.
			Assert.Equal(EnumBlocks.Switch, Builder.Instance.GetSelectedBlock().GetBlockType());
			Act("Fire2", 0, 1, 2.5f);
			// The lamp and the switch each hold the other's position.
			Assert.Equal(At(0, 0, 2), Get<Switch>(At(0, 1, 2)).complementPos);
			Assert.Equal(At(0, 1, 2), lamp.complementPos);
			Assert.Equal(EnumBlocks.Lamp, Builder.Instance.GetSelectedBlock().GetBlockType());
			// Under the roof only the lamp gives full light.
			Assert.Equal(ChunkSunLightComputer.MAX_LIGHT, ChunkSunLightComputer.GetLight(At(0, 0, 2)));

			// Touching the switch turns the lamp off: the light in its cell drops and its first
			// child is hidden.
			Act("Fire2", 0, 1, 1.5f);
			Assert.False(lamp.on);
			Assert.True(ChunkSunLightComputer.GetLight(At(0, 0, 2)) < ChunkSunLightComputer.MAX_LIGHT);
			Assert.False(lamp.transform.GetChild(0).gameObject.activeSelf);
			Act("Fire2", 0, 1, 1.5f);
			Assert.True(lamp.on);
			Assert.Equal(ChunkSunLightComputer.MAX_LIGHT, ChunkSunLightComputer.GetLight(At(0, 0, 2)));
		});
	}

	[Fact]
	public void TreeGrowsOnGrassPhaseByPhaseAndNotOnStone() {
		Sandbox.OnMainThread(dir => {
			Play(dir);
			// On bare stone no sapling is placed.
			Act("Fire2", 0, -0.5f, 2, EnumBlocks.GrowingTree);
			Assert.Equal(EnumBlocks.Air, Type(At(0, 0, 2)));

			Set(At(0, -1, 2), EnumBlocks.Grass);
			Act("Fire2", 0, -0.5f, 2);
			GrowingTree tree = Get<GrowingTree>(At(0, 0, 2));
			Grow(tree);
			// One phase adds loopsInCycle to the tree's time and puts leaves in the cell above it.
			Assert.Equal(GrowingTrees.loopsInCycle, tree.time);
			Assert.Equal(EnumBlocks.Leaves, Type(At(0, 1, 2)));
			Grow(tree);
			// The second phase turns that cell into trunk, adds a second trunk cell, and puts
			// leaves beside and on top.
			Assert.Equal(2 * GrowingTrees.loopsInCycle, tree.time);
			Assert.Equal(EnumBlocks.LightWood, Type(At(0, 1, 2)));
			Assert.Equal(EnumBlocks.LightWood, Type(At(0, 2, 2)));
			Assert.Equal(EnumBlocks.Leaves, Type(At(1, 2, 2)));
			Assert.Equal(EnumBlocks.Leaves, Type(At(0, 3, 2)));

			// Broken while its next phase is drawn: the layers left are not drawn, and nothing fails.
			GrowingTrees.counter = tree.posInArray;
			for (int f = 0; f < 100 && Type(At(1, 3, 2)) != EnumBlocks.Leaves; f++) Host.Execute("frames 1");
			// The sapling is removed mid-drawing. Sandbox fails the test on any logged error, so
			// no error may follow.
			Set(At(0, 0, 2), EnumBlocks.Air);
			Host.Execute("frames 60");
			Assert.Equal(EnumBlocks.Leaves, Type(At(1, 3, 2)));
			// Layers above the part already drawn stay air.
			Assert.Equal(EnumBlocks.Air, Type(At(0, 4, 2)));
		});
	}

	[Fact]
	public void TwoTreesDrawnAtOnceBothShowEveryBlock() {
		Sandbox.OnMainThread(dir => {
			Play(dir);
			TreeGrowingMotor motor = Map.Instance.GetComponent<TreeGrowingMotor>();
			// The first tree ends at some frame of the second one's drawing.
			for (int d = 0; d < 13; d++) {
				Vector3i b = new Vector3i(F.x - 26 + 4 * d, 200, F.z), a = b + new Vector3i(0, 0, 16), top = b + new Vector3i(0, 3, 0);
				Set(b, EnumBlocks.GrowingTree);
				Set(a, EnumBlocks.GrowingTree);
				motor.drawCurrentPhase(b, 2);
				// Waiting d frames makes b's drawing end at a different frame of a's drawing in
				// each round.
				Host.Execute("frames " + d);
				motor.drawCurrentPhase(a, 1);
				Host.Execute("frames 40");
				Assert.Equal(EnumBlocks.Leaves, Type(top));
				// The chunk's mesh has a vertex at the top cell's local position + 0.5, so the
				// chunk was rebuilt after the leaves were set.
				Assert.Contains((Vector3)Chunk.ToLocalPosition(top) + new Vector3(0.5f, 0.5f, 0.5f), Map.Instance.GetChunk(Chunk.ToChunkPosition(top)).GetChunkRenderer().GetComponent<MeshFilter>().sharedMesh.vertices);
			}
		});
	}

	[Fact]
	public void TreeWhoseTrunkIsBlockedStopsGrowing() {
		Sandbox.OnMainThread(dir => {
			Play(dir);
			Set(At(0, -1, 2), EnumBlocks.Grass);
			Set(At(0, 0, 2), EnumBlocks.GrowingTree);
			GrowingTree tree = Get<GrowingTree>(At(0, 0, 2));
			Grow(tree);
			// The stone fills the cell that the next phase turns into trunk.
			Set(At(0, 1, 2), EnumBlocks.Stone);
			Grow(tree);
			Assert.True(tree.growingFinished);
			Assert.Equal(GrowingTrees.loopsInCycle, tree.time);
			Assert.Equal(EnumBlocks.Air, Type(At(0, 2, 2)));
			// A finished tree is removed from its slot's list.
			Assert.DoesNotContain(At(0, 0, 2), GrowingTrees.growingTrees[tree.posInArray]);
		});
	}

	[Fact]
	public void BedIsPlacedOnlyWhereItsFootCellIsFreeForEveryFacing() {
		Sandbox.OnMainThread(dir => {
			Play(dir);
			Vector3i[] ahead = { Vector3i.forward, Vector3i.right, Vector3i.back, Vector3i.left };
			for (int i = 0; i < 4; i++) {
				Vector3i bed = F + ahead[i] + ahead[i];
				// The bed faces back toward the player, and its foot cell is found from that
				// facing.
				BlockDirection facing = Builder.GetDirection(-(Vector3)ahead[i]);
				Vector3i foot = bed + Bed.GetNextBlockDifference(facing);
				Set(foot, EnumBlocks.Stone);
				Act("Fire2", 2 * ahead[i].x, -0.5f, 2 * ahead[i].z, EnumBlocks.Bed);
				// With the foot cell blocked, no bed is placed for this facing.
				Assert.Equal(EnumBlocks.Air, Type(bed));

				Set(foot, EnumBlocks.Air);
				Act("Fire2", 2 * ahead[i].x, -0.5f, 2 * ahead[i].z);
				Assert.Equal(facing, Map.Instance.GetBlock(bed).GetDirection());
				Assert.Equal(bed, Get<PrefabExtension>(foot).complementPos);
				// Set destroys the bed through its prefab code, which clears the foot cell for the
				// next facing.
				Set(bed, EnumBlocks.Air);
			}
		});
	}

	[Fact]
	public void SavedWorldKeepsDoorLampAndTreeState() {
		Sandbox.OnMainThread(dir => {
			Play(dir);
			// The stone lets the switch go above the lamp, as in the lamp test.
			Set(At(-1, 1, 3), EnumBlocks.Stone);
			Set(At(1, -1, 2), EnumBlocks.Grass);
			Act("Fire2", 0, -0.5f, 2, EnumBlocks.Door);
			Act("Fire2", 0, 0, 1.5f);
			Act("Fire2", -1, -0.5f, 2, EnumBlocks.Lamp);
			Act("Fire2", -1, 1, 2.5f);
			// The lamp is turned off, the door is left open, and the tree has grown one phase
			// before saving.
			Act("Fire2", -1, 1, 1.5f);
			Act("Fire2", 1, -0.5f, 2, EnumBlocks.GrowingTree);
			Grow(Get<GrowingTree>(At(1, 0, 2)));
			// Pausing saves the world; it loads back from the menu.
			Host.Execute("click CanvasInterfaceControls/Pause");
			Host.Execute("click Canvas/PanelPause/MainMenu");
			Host.Execute("frames 150");
			// The slot is loaded from the same data folder, so F and the cells still match.
			Sandbox.PlaySlot0();
			Host.Execute("frames 5");
			Door door = Get<Door>(At(0, 0, 2));
			Assert.True(door.open);
			Assert.Equal(-90, Turn(door, 0));
			Assert.Equal(At(0, 0, 2), Get<PrefabExtension>(At(0, 1, 2)).complementPos);
			Lamp lamp = Get<Lamp>(At(-1, 0, 2));
			Assert.False(lamp.on);
			Assert.Equal(At(-1, 1, 2), lamp.complementPos);
			Assert.Equal(At(-1, 0, 2), Get<Switch>(At(-1, 1, 2)).complementPos);
			GrowingTree tree = Get<GrowingTree>(At(1, 0, 2));
			Assert.Equal(GrowingTrees.loopsInCycle, tree.time);
			Assert.Contains(At(1, 0, 2), GrowingTrees.growingTrees[tree.posInArray]);
		});
	}
}
