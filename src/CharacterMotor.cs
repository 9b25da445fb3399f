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

	const float walkSpeed = 4.5f;
	const float gravity = 20f;
	const float jumpSpeed = 7f; // salta algo mas de un bloque
	const float flySpeed = 5f;
	const float swimSpeed = 2.5f;
	const float sinkSpeed = 1f;
	const float climbSpeed = 3f;
	const float ladderPushFade = 10f;

	private CharacterController controller;
	private float verticalSpeed;
	private bool climbingUp;

	void Awake() {
		controller = GetComponent<CharacterController>();
	}

	void Update() {
		if (GameSetup.gameState != GameState.Playing || MapEditor.pausePlayer) {
			return;
		}
		float dt = Time.deltaTime;
		Vector3 ladderDir = LadderDirection();
		Vector3 move = inputMoveDirection * walkSpeed;

		if (flying) {
			verticalSpeed = 0;
			if (inputJump) {
				verticalSpeed = flySpeed;
			} else if (CharacterInputController.Instance.goDownButtonPressed) {
				verticalSpeed = -flySpeed;
			}
		} else if (inLadder && !jumpedOffLadder) {
			if (inputJump) {
				// saltar de la escalera: vuelve la gravedad hasta dejarla
				jumpedOffLadder = true;
				verticalSpeed = jumpSpeed;
			} else {
				// avanzar hacia la pared de la escalera sube, alejarse baja
				verticalSpeed = Vector3.Dot(inputMoveDirection, ladderDir) * climbSpeed;
				// bajando, no se aleja de la pared hasta tocar el suelo
				if (verticalSpeed < 0 && !controller.isGrounded) {
					move -= ladderDir * Vector3.Dot(move, ladderDir);
				}
			}
			climbingUp = verticalSpeed > 0;
		} else if (inWater) {
			move *= 0.5f;
			verticalSpeed = inputJump ? swimSpeed : -sinkSpeed;
		} else {
			if (controller.isGrounded && inputJump) {
				verticalSpeed = jumpSpeed;
			}
			verticalSpeed -= gravity * dt;
		}

		// al dejar la escalera subiendo, el empujon lleva sobre el bloque de arriba
		if (ladderPush > 0) {
			if (climbingUp) {
				move += (ladderDir + Vector3.up) * ladderPush;
			}
			ladderPush = Mathf.Max(0, ladderPush - ladderPushFade * dt);
		}

		move.y += verticalSpeed;
		float y = transform.position.y;
		controller.Move(move * dt);
		if (controller.isGrounded && verticalSpeed < 0) {
			verticalSpeed = 0;
		}
		// golpe contra el techo
		if (verticalSpeed > 0 && transform.position.y - y < move.y * dt * 0.5f) {
			verticalSpeed = 0;
		}
	}

	private Vector3 LadderDirection() {
		switch (ladderBlockDirection) {
			case BlockDirection.X_PLUS: return Vector3.right;
			case BlockDirection.X_MINUS: return Vector3.left;
			case BlockDirection.Z_MINUS: return Vector3.back;
			default: return Vector3.forward;
		}
	}
}
