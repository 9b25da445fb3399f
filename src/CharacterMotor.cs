/*
 * Moves the player's character from the input CharacterInputController gives it each frame:
 * walking, jumping, flying, swimming and climbing ladders.
 */
using UnityEngine;

public class CharacterMotor : MonoBehaviour {
	/// <summary>
	/// Wanted move direction in world space, length up to 1.
	/// </summary>
	public Vector3 inputMoveDirection;
	public bool inputJump;

	public bool flying;
	public bool inWater;

	public bool inLadder;
	public bool jumpedOffLadder;
	public BlockDirection ladderBlockDirection;
	/// <summary>
	/// Push given when leaving a ladder without jumping off it.
	/// </summary>
	public float ladderPush;
}
