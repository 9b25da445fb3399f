/*
 * Playing a new world (scene 2) with keyboard and mouse and with touch, on a cleared floor round
 * the player: walking, flying, building, digging, TNT, quick slots, falling, water, ladders and
 * look sensitivity; and the rules they rest on.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayingTests
{
	static Transform P { get { return CharacterInputController.Instance.transform; } }
	static CharacterMotor Motor { get { return CharacterInputController.Instance.motor; } }
	static Transform Cam { get { return CharacterInputController.Instance.cameraPivot; } }
	/// <summary>The player's feet cell on the floor: stone below it, air five cells up, 3 × 9 cells wide.</summary>
	static Vector3i F;

	static Vector3i At(int x, int y, int z) { return F + new Vector3i(x, y, z); }

	static void Play(string dir, bool pc) {
		Sandbox.PlaySaved(dir, 2, pc);
		Host.Execute("frames 100");
		F = new Vector3i(P.position);
		for (int x = -1; x <= 1; x++) for (int z = -2; z <= 6; z++) for (int y = -1; y <= 4; y++)
			Set(At(x, y, z), y < 0 ? EnumBlocks.Stone : EnumBlocks.Air);
		P.position = new Vector3(F.x, F.y + 0.5f, F.z);
		P.rotation = Quaternion.identity;
		Host.Execute("frames 10");
	}

	static void Set(Vector3i pos, EnumBlocks type, BlockDirection dir = BlockDirection.Z_PLUS) {
		if (Type(pos) != type || dir != BlockDirection.Z_PLUS)
			Map.Instance.SetBlockAndRecompute(type == EnumBlocks.Air ? new BlockData() : new BlockData(Map.Instance.GetBlockSet().GetBlock(type), pos, dir), pos);
	}

	static void Select(EnumBlocks type) { Builder.Instance.SetSelectedBlock(type); }

	static EnumBlocks Type(Vector3i pos) {
		BlockData bd = Map.Instance.GetBlock(pos);
		return bd.IsEmpty() ? EnumBlocks.Air : bd.block.GetBlockType();
	}

	/// <summary>Points the crosshair down by pitch degrees and acts with Fire1 (dig) or Fire2 (build).</summary>
	static void Aim(float pitch, string fire = null) {
		// The blocks set just now are in the colliders after a frame.
		Host.Execute("frames 1");
		Cam.localEulerAngles = new Vector3(pitch, 0, 0);
		if (fire != null) Host.Execute("button " + fire + " 1");
		Host.Execute("frames 3");
	}

	static void Jump(bool pc, int frames, bool down = false) {
		if (pc) Host.Execute((down ? "button Duck " : "button Jump ") + frames);
		else Host.Execute(down ? "touch 1 1200 40" : "touch 1 1200 110");
		Host.Execute("frames " + frames);
		if (!pc) Host.Execute("release 1");
		Host.Execute("frames 4");
	}

	[Theory, InlineData(true), InlineData(false)]
	public void WalkingGoesOverTheGroundAndStopsAtAWall(bool pc) {
		Sandbox.OnMainThread(dir => {
			Play(dir, pc);
			Set(At(0, 0, 4), EnumBlocks.Stone);
			Set(At(0, 1, 4), EnumBlocks.Stone);
			// The joystick's centre is at 150, 150: straight up is forward.
			Host.Execute(pc ? "axis Vertical 1" : "touch 0 150 290");
			Host.Execute("frames 100");
			Assert.InRange(P.position.z, F.z + 3f, F.z + 3.5f);
			Assert.InRange(P.position.y, F.y + 0.35f, F.y + 0.45f);
			// The finger on the joystick never turned the view.
			Assert.Equal(0, P.eulerAngles.y, 2);
		});
	}

	[Theory, InlineData(true), InlineData(false)]
	public void DoubleJumpStartsFlyingAndAnotherStopsIt(bool pc) {
		Sandbox.OnMainThread(dir => {
			Play(dir, pc);
			Jump(pc, 2);
			Assert.False(Motor.flying);
			Host.Execute("frames 40");
			Jump(pc, 2);
			Jump(pc, 2);
			Assert.True(Motor.flying);
			Host.Execute("frames 40");
			float y = P.position.y;
			Jump(pc, 20);
			Assert.InRange(P.position.y, y + 1.5f, y + 3f);
			Host.Execute("frames 40");
			Jump(pc, 10, true);
			Assert.InRange(P.position.y, y + 0.5f, y + 2.5f);
			Host.Execute("frames 40");
			Jump(pc, 2);
			Jump(pc, 2);
			Assert.False(Motor.flying);
			Host.Execute("frames 60");
			Assert.InRange(P.position.y, F.y + 0.35f, F.y + 0.45f);
		});
	}

	[Fact]
	public void KeysOneToFourPickTheQuickSlotAndTheHand() {
		Sandbox.OnMainThread(dir => {
			Play(dir, true);
			UIControl ui = Object.FindObjectOfType<UIControl>();
			Mesh hand = ui.HandObject.GetComponent<MeshFilter>().sharedMesh;
			Host.Execute("key Alpha3");
			Host.Execute("frames 2");
			Assert.Same(ui.fastInventory[2].block, Builder.Instance.GetSelectedBlock());
			Assert.Contains("animator Canvas/PanelFastInventory/Slot2: Pressed", Host.Execute("screen"));
			Assert.NotSame(hand, ui.HandObject.GetComponent<MeshFilter>().sharedMesh);
		});
	}

	[Fact]
	public void SensitivitySliderChangesHowFarTheMouseTurns() {
		Sandbox.OnMainThread(dir => {
			Play(dir, true);
			Host.Execute("axis Mouse X 1");
			Host.Execute("frames 1");
			Host.Execute("axis Mouse X 0");
			Assert.Equal(5, P.eulerAngles.y, 2);
			Host.Execute("key Escape");
			Host.Execute("frames 2");
			Host.Execute("slider Canvas/PanelPause/Sensitivity 10");
			Host.Execute("click Canvas/PanelPause/Resume");
			Host.Execute("axis Mouse X 1");
			Host.Execute("axis Mouse Y -1");
			Host.Execute("frames 1");
			Host.Execute("axis Mouse X 0");
			Assert.Equal(15, P.eulerAngles.y, 2);
			Assert.Equal(7, Cam.localEulerAngles.x, 2);
			// The camera's pitch stops at straight down.
			Host.Execute("frames 20");
			Assert.Equal(90, Cam.localEulerAngles.x, 1);
			Assert.Equal(10, PlayerPrefs.GetFloat("rotationSpeed2"));
		});
	}

	[Fact]
	public void FallingBelowTheWorldRelocatesOnTheGround() {
		Sandbox.OnMainThread(dir => {
			Play(dir, true);
			P.position = new Vector3(F.x, -3, F.z);
			Host.Execute("frames 400");
			Assert.InRange(P.position.y, F.y + 0.35f, F.y + 0.45f);
		});
	}

	[Fact]
	public void StandingInWaterShowsTheWaterPlaneAndSinksSlowly() {
		Sandbox.OnMainThread(dir => {
			Play(dir, true);
			GameObject plane = CharacterInputController.Instance.planoBajoAgua;
			for (int y = 0; y < 4; y++) Set(At(0, y, 0), EnumBlocks.Water);
			P.position = new Vector3(F.x, F.y + 2.4f, F.z);
			Host.Execute("frames 10");
			Assert.True(plane.activeSelf);
			Assert.InRange(P.position.y, F.y + 2f, F.y + 2.4f);
			Jump(true, 20);
			Assert.InRange(P.position.y, F.y + 2.4f, F.y + 4f);
			for (int y = 0; y < 4; y++) Set(At(0, y, 0), EnumBlocks.Air);
			Host.Execute("frames 60");
			Assert.False(plane.activeSelf);
		});
	}

	[Fact]
	public void FromAPoolOneBlockDeepThePlayerSwimsUpAndWalksOutOntoTheBank() {
		Sandbox.OnMainThread(dir => {
			Play(dir, true);
			for (int x = -1; x <= 1; x++) for (int z = 1; z <= 2; z++) {
				Set(At(x, -2, z), EnumBlocks.Stone);
				Set(At(x, -1, z), EnumBlocks.Water);
			}
			Set(At(0, 0, 5), EnumBlocks.Stone);
			Set(At(0, 1, 5), EnumBlocks.Stone);
			P.position = new Vector3(F.x, F.y - 0.6f, F.z + 1.5f);
			Host.Execute("frames 20");
			Host.Execute("axis Vertical 1");
			Host.Execute("button Jump 60");
			Host.Execute("frames 100");
			Host.Execute("axis Vertical 0");
			Host.Execute("frames 20");
			Assert.InRange(P.position.z, F.z + 3f, F.z + 4.5f);
			Assert.InRange(P.position.y, F.y + 0.35f, F.y + 0.45f);
		});
	}

	[Fact]
	public void PlacingFollowsBuildersRules() {
		Sandbox.OnMainThread(dir => {
			Play(dir, true);
			// Not inside the player.
			Select(EnumBlocks.Stone);
			Aim(90, "Fire2");
			Assert.Equal(EnumBlocks.Air, Type(At(0, 0, 0)));
			// Water takes a block in its place.
			Set(At(0, 0, 1), EnumBlocks.Water);
			Aim(60, "Fire2");
			Assert.Equal(EnumBlocks.Stone, Type(At(0, 0, 1)));
			// A ladder goes on a wall's face, not on the floor.
			Set(At(0, 0, 1), EnumBlocks.Air);
			Set(At(0, 0, 2), EnumBlocks.Stone);
			Select(EnumBlocks.Ladder);
			Aim(60, "Fire2");
			Assert.Equal(EnumBlocks.Air, Type(At(0, 0, 1)));
			Aim(35, "Fire2");
			Assert.Equal(EnumBlocks.Ladder, Type(At(0, 0, 1)));
			Assert.Equal(BlockDirection.Z_PLUS, Map.Instance.GetBlock(At(0, 0, 1)).GetDirection());
			// With no block selected nothing is put, and nothing fails.
			Set(At(0, 0, 1), EnumBlocks.Air);
			Builder.Instance.selectedBlock = null;
			Aim(60, "Fire2");
			Assert.Equal(EnumBlocks.Air, Type(At(0, 0, 1)));
		});
	}

	[Fact]
	public void AnchorageAndItemConditionsPickTheFaces() {
		Sandbox.OnMainThread(dir => {
			Play(dir, true);
			Set(At(0, 0, 2), EnumBlocks.Stone);
			Set(At(0, 3, 1), EnumBlocks.Stone);
			Block ladder = Map.Instance.GetBlockSet().GetBlock(EnumBlocks.Ladder), stone = Map.Instance.GetBlockSet().GetBlock(EnumBlocks.Stone);
			Vector3 centre = new Vector3(640, 400, 0);
			// Items point at the block that holds them; blocks at the side they are put on.
			Aim(35);
			Assert.Equal(BlockDirection.Z_PLUS, Builder.Instance.GetAnchorage(centre, ladder));
			Assert.Equal(BlockDirection.Z_MINUS, Builder.Instance.GetAnchorage(centre, stone));
			Aim(60);
			Assert.Equal(BlockDirection.Y_MINUS, Builder.Instance.GetAnchorage(centre, ladder));
			Assert.Equal(BlockDirection.Y_PLUS, Builder.Instance.GetAnchorage(centre, stone));
			// Stairs do not hang under blocks.
			Select(EnumBlocks.StonePrism);
			Aim(-60, "Fire2");
			Assert.Equal(EnumBlocks.Air, Type(At(0, 2, 1)));
			Select(EnumBlocks.Stone);
			Aim(-60, "Fire2");
			Assert.Equal(EnumBlocks.Stone, Type(At(0, 2, 1)));
		});
	}

	[Theory, InlineData(true), InlineData(false)]
	public void DiggingRemovesTheBlockAndItsItemsAndWaterBesideFlowsIn(bool pc) {
		Sandbox.OnMainThread(dir => {
			Play(dir, pc);
			Set(At(0, 1, 2), EnumBlocks.Stone);
			Set(At(0, 2, 2), EnumBlocks.Plant1, BlockDirection.Y_MINUS);
			Set(At(0, 1, 3), EnumBlocks.Water);
			Aim(0);
			Host.Execute(pc ? "button Fire1 1" : "touch 2 640 400");
			Host.Execute("frames 20");
			Host.Execute("release 2");
			Host.Execute("frames 2");
			Assert.Equal(EnumBlocks.Water, Type(At(0, 1, 2)));
			Assert.Equal(EnumBlocks.Air, Type(At(0, 2, 2)));
			// Water flows in from the sides and from above, not from below.
			Assert.False(Builder.Instance.IsWaterAround(Map.Instance.GetBlockInMap(At(0, 2, 2))));
			Assert.True(Builder.Instance.IsWaterAround(Map.Instance.GetBlockInMap(At(0, 1, 1))));
			Assert.True(Builder.Instance.IsWaterAround(Map.Instance.GetBlockInMap(At(0, 0, 2))));
		});
	}

	[Fact]
	public void FuseOnTNTExplodesItAndTheTNTItReaches() {
		Sandbox.OnMainThread(dir => {
			Play(dir, true);
			Set(At(0, 1, 2), EnumBlocks.TNT);
			Set(At(0, 1, 5), EnumBlocks.TNT);
			Set(At(0, 1, 8), EnumBlocks.Stone);
			Set(At(0, 0, 2), EnumBlocks.Notpass);
			Select(EnumBlocks.Fuse);
			Aim(0, "Fire2");
			Assert.Equal(EnumBlocks.Air, Type(At(0, 1, 2)));
			Assert.Equal(EnumBlocks.Air, Type(At(0, -1, 3)));
			Assert.Equal(EnumBlocks.Air, Type(At(0, 1, 8)));
			Assert.Equal(EnumBlocks.Notpass, Type(At(0, 0, 2)));
			// The chunk is saved without the floor that was there.
			Vector3i c = Chunk.ToChunkPosition(At(0, -1, 3)), l = Chunk.ToLocalPosition(At(0, -1, 3));
			string[] lines = File.ReadAllLines(dir + GameSetup.WorldsPath + "Slot0/" + Chunk.FileName(c));
			Assert.Equal("-1,0", lines[l.x * 256 + l.y * 16 + l.z]);
		});
	}

	[Fact]
	public void ALadderIsClimbedOntoTheWall() {
		Sandbox.OnMainThread(dir => {
			Play(dir, true);
			for (int y = 0; y < 3; y++) {
				Set(At(0, y, 0), EnumBlocks.Ladder, BlockDirection.Z_PLUS);
				for (int z = 1; z < 4; z++) Set(At(0, y, z), EnumBlocks.Stone);
			}
			// Up the ladder and over its top onto the wall.
			Host.Execute("axis Vertical 1");
			Host.Execute("frames 70");
			Host.Execute("axis Vertical 0");
			Host.Execute("frames 40");
			Assert.InRange(P.position.y, F.y + 3.35f, F.y + 3.45f);
			// On the wall: its far edge is at 3.5, and the controller (radius 0.4) stands on it up to 3.9.
			Assert.InRange(P.position.z, F.z + 1f, F.z + 3.9f);
		});
	}

	[Fact]
	public void DownALadderFromTheTopOfAShaftAndHeldThereWhenLetGo() {
		Sandbox.OnMainThread(dir => {
			Play(dir, true);
			// A shaft three deep at z 1, ladders on its far wall, which rises two blocks over the floor.
			for (int y = -4; y < 2; y++) for (int x = -1; x <= 1; x++) for (int z = 0; z <= 2; z++)
				if (y < 0 || (x == 0 && z == 2)) Set(At(x, y, z), x == 0 && z == 1 && y > -4 ? EnumBlocks.Ladder : EnumBlocks.Stone);
			Host.Execute("axis Vertical 1");
			Host.Execute("frames 40");
			Assert.InRange(P.position.y, F.y - 0.6f, F.y + 0.6f);
			Host.Execute("axis Vertical -1");
			Host.Execute("frames 30");
			Host.Execute("axis Vertical 0");
			Host.Execute("frames 10");
			float y0 = P.position.y;
			Assert.InRange(y0, F.y - 2.6f, F.y - 0.6f);
			Assert.InRange(P.position.z, F.z + 0.9f, F.z + 1.15f);
			Host.Execute("frames 40");
			Assert.Equal(y0, P.position.y, 2);
		});
	}

	[Fact]
	public void TouchPadsAnswerOnlyInTheirZones() {
		Sandbox.OnMainThread(dir => {
			Play(dir, false);
			// A drag on the look pad turns the view: 100 pixels give 10 times the speed.
			Host.Execute("touch 2 640 400");
			Host.Execute("frames 1");
			Host.Execute("touch 2 740 400");
			Host.Execute("frames 1");
			Host.Execute("release 2");
			Host.Execute("frames 1");
			Assert.Equal(50, P.eulerAngles.y, 2);
			// A short tap builds where it points.
			P.rotation = Quaternion.identity;
			Aim(60);
			Host.Execute("touch 2 640 400");
			Host.Execute("frames 1");
			Host.Execute("release 2");
			Host.Execute("frames 2");
			Assert.NotEqual(EnumBlocks.Air, Type(At(0, 0, 1)));
			// While the joystick is held its zone grows, and the look pad leaves it to the joystick.
			Host.Execute("touch 0 150 150");
			Host.Execute("frames 2");
			Host.Execute("touch 2 320 100");
			Host.Execute("frames 1");
			Host.Execute("touch 2 420 100");
			Host.Execute("frames 1");
			Assert.Equal(0, P.eulerAngles.y, 2);
			Assert.False(Object.FindObjectsOfType<TouchScroll>().Single(t => t.name == "RotateTouchPad").getPressed());
			// The joystick pushed fully right gives the sidestep top speed.
			Host.Execute("touch 0 300 150");
			Host.Execute("frames 2");
			Assert.Equal(0.8f, Motor.inputMoveDirection.x, 3);
		});
	}
}
