/*
 * Turns player input into movement, flying, ladder, building and digging for the character, and
 * keeps the cursor, the light tint and the underwater overlay in step with the game state. Update
 * dispatches on GameSetup.gameState. In Playing it calls UpdateRunning, which reads the keyboard,
 * gamepad or touch pads chosen by GameSetup.Controller and writes the result into the
 * CharacterMotor fields. UpdateRunning then runs the fly-mode double tap and the build and dig
 * checks through the Builder. Instance holds the most recently awakened controller for other
 * scripts. ReadPosition restores a saved pose and state, and Relocate lifts a fallen player back
 * onto the terrain.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CharacterInputController : MonoBehaviour {

	public CharacterMotor motor;
	public Vector3 charInitPos;
	public float forwardMaxSpeed;
	public float sidestepMaxSpeed;
	public float backwardMaxSpeed;
	public Camera camara;
	public Sprite jump;
	public Sprite fly;
	public Image digIndicator;
	public RectTransform joystickPunto;
	/// <summary>
	/// joystickX and joystickY hold the knob offset in touch-pad units, drawn at joystickPunto.
	/// direccionX and direccionY hold the same offset divided by 150. All four are reset to zero
	/// every running frame.
	/// </summary>
	private float joystickX = 0f;
	private float joystickY = 0f;
	private float direccionX = 0;
	private float direccionY = 0;

	public TouchScroll joystickPad;
	public TouchScroll jumpPad;

	public Vector3 directionVector;
	private float buildingTime;
	public TouchScroll rotateTouchPad;
	public Transform cameraPivot;
	public Transform charTransform;
	public Camera charCamera;

	public Vector2 rotationSpeed;
	public bool jumpButtonPressed;
	public bool goDownButtonPressed;
	public GameObject planoBajoAgua;
	public GameObject PlayerMesh;

	public event Action Jump;
	public event Action StartFlying;
	public event Action StopFlying;

	private bool excavando;
	private bool jumpPressed;
	private bool jumpReleased;
	public bool bedAction;
	/// <summary>
	/// lastJump counts seconds since a jump release while jumpReleased is set, and with jumpPressed
	/// it detects a double tap.
	/// </summary>
	private float lastJump;
	private Builder builder;
	public Vector3i bedWorldPos;
	public float flyingLegendTime;
	public EnumWords flyingLegendText;

	public static CharacterInputController Instance;
	/// <summary>
	/// tiempoReactivar grows by the frame time in every Update, and building is only allowed once
	/// it passes 0.5 s.
	/// </summary>
	private float tiempoReactivar;
	void Awake(){
		
		// Both axes read the same saved setting with a default of 5, so by default rotationSpeed
		// is (5, 3.5).
		rotationSpeed.x = 1f*PlayerPrefs.GetFloat("rotationSpeed2",5);
		rotationSpeed.y = 0.7f*PlayerPrefs.GetFloat("rotationSpeed2", 5); 
		// Starts with mouse look off and MapEditor.locked set. camara must already be assigned,
		// because LockPlayer reads its MouseLook.
		LockPlayer (true);
		Instance = this;
		switch (GameSetup.Controller) {
			case ControllerType.PC_Keyboard_mouse:
				break;
			case ControllerType.Android_touch:
				break;
			case ControllerType.Android_VR_Joystick:
				break;
		}
		// motor and builder are taken from this GameObject, so both components must sit beside
		// this one.
		motor = GetComponent<CharacterMotor>();
		builder = GetComponent<Builder>();
		charInitPos = Vector3.zero;
		excavando = false;
	    
		// Preselects block 0 of the map's block set, which requires Map.Instance to exist before
		// this Awake.
		builder.SetSelectedBlock(Map.Instance.GetBlockSet().GetBlock(0));
	}

	void Update() {
		tiempoReactivar = tiempoReactivar + Time.deltaTime;
		switch (GameSetup.gameState) {
			case GameState.Loading: 
				UpdateLoad();
				break;
			case GameState.Playing: 
				// The cursor is hidden and locked on every Playing frame and released in Inventory
				// and Pause, so the state switch alone controls it.
				Cursor.visible = false;
				Cursor.lockState = CursorLockMode.Locked;
				if(!MapEditor.pausePlayer){
					UpdateRunning();
				}
				CalculoLuzPersonaje();
			    // Falling below y = -1 triggers Relocate in the same frame, even while
			    // MapEditor.pausePlayer is set.
			    if (transform.position.y < -1) {
			        Relocate();
                }
			    break;
			case GameState.Inventory:
				Cursor.visible = true;
				Cursor.lockState = CursorLockMode.None;
				break;
			case GameState.Pause:
				Cursor.visible = true;
				Cursor.lockState = CursorLockMode.None;
    			break;
		}
	}

	void UpdateLoad(){
		// Runs on every Loading frame and reports the map load to Analitycs once all four
		// generator flags are set, so it can report on each frame until the state changes.
		if (TerrainGenerator.noiseSaved && WorldGenerator.worldComplete && MapVersionTransform.Complete && TerrainGenerator.finishSaveLoadWorld) {
			Analitycs.CargoMapa();
		}
	}
	void UpdateRunning() {
		// Motor input and joystick values are cleared first, so a frame with no input or a
		// released pad leaves the character still.
		motor.inputMoveDirection = Vector3.zero;
		motor.inWater = IsInWater(false);
		joystickX = 0;
		joystickY = 0;
		direccionX = 0;
		direccionY = 0;
		// A bed request is consumed once. The player is moved one unit above the bed only when the
		// two blocks above it are empty, and TOD.HacerDeDia is called either way.
		if(bedAction){
			bedAction = false;
			BlockData block = Map.Instance.GetBlock(bedWorldPos + Vector3i.up);
			BlockData block2 = Map.Instance.GetBlock(bedWorldPos + Vector3i.up + Vector3i.up);
			if(block.IsEmpty() && block2.IsEmpty()){
				transform.position = bedWorldPos + new Vector3(0f, 1.0f, 0f);
			}
			TOD.HacerDeDia();
		}
		if(!MapEditor.disableBlocksBar){
			
			// GetKey is true on every frame the key is held, so the quick-inventory slot is
			// re-selected repeatedly while the key is down.
			if(Input.GetKey(KeyCode.Alpha1)){
				UIControl.Instance.ChangeFastInventorySelected(0);
			}
			if(Input.GetKey(KeyCode.Alpha2)){
				UIControl.Instance.ChangeFastInventorySelected(1);
			}
			if(Input.GetKey(KeyCode.Alpha3)){
				UIControl.Instance.ChangeFastInventorySelected(2);
			}
			if(Input.GetKey(KeyCode.Alpha4)){
				UIControl.Instance.ChangeFastInventorySelected(3);
			}
			
			
			
			
			if(Input.GetKey(KeyCode.L)){
				MapEditor.Show();
			}
		}
		// Get the input vector from kayboard or analog stick
		switch (GameSetup.Controller) {
			case ControllerType.PC_Keyboard_mouse: 
			directionVector = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
			if (directionVector != Vector3.zero) {
				// Get the length of the directon vector and then normalize it
				// Dividing by the length is cheaper than normalizing when we already have the length anyway
				float directionLength = directionVector.magnitude;
				directionVector = directionVector / directionLength;
				
				// Make sure the length is no bigger than 1
				directionLength = Mathf.Min(1.0f, directionLength);
				
				// Make the input vector more sensitive towards the extremes and less sensitive in the middle
				// This makes it easier to control slow speeds when using analog sticks
				directionLength = directionLength * directionLength;
				
				// Multiply the normalized direction vector by the modified length
				directionVector = directionVector * directionLength;
			}
			jumpButtonPressed = Input.GetButton("Jump");
			goDownButtonPressed = Input.GetButton("Duck");
				break;
			case ControllerType.Android_touch: 
			
				if (joystickPad.getPressed()) {
					ExpandNoTouchZone();
					Vector2 position = joystickPad.getPositionRedimecionada();
					float x = position.x;
					float y = position.y;
					// The touch position is clamped to 300 at the top and centred on 150. For
					// example, x = 225 gives direccionX = 0.5 and a knob offset of 75, and x = 300
					// gives 1.
					if (x > 300) {
						x = 300;
					}
					if (y > 300) {
						y = 300;
					}
					
					direccionX = (x - 150f) / 150f;
					joystickX = x-150f;
					direccionY = (y - 150f) / 150f;
					joystickY = y-150f;
				}
				else {
					RestrictNoTouchZone();
				}
			
				
				Vector2 joystickPuntoPosition = joystickPunto.anchoredPosition;
				joystickPuntoPosition.x = joystickX;
				joystickPuntoPosition.y = joystickY;
				joystickPunto.anchoredPosition = joystickPuntoPosition;
				directionVector = Vector3.zero;
				
				
				// Forward and backward use separate max speeds chosen by the sign of direccionY.
				// For example, direccionY = -0.5 with backwardMaxSpeed 2 gives z = -1.
				directionVector.z = (direccionY > 0 ? forwardMaxSpeed : backwardMaxSpeed)*direccionY;
				directionVector.x = sidestepMaxSpeed*direccionX;
				jumpButtonPressed = jumpPad.getPressed();
				goDownButtonPressed = false;
				// While flying, a press on the lower part of the jump pad (y below 75) means
				// descend instead of rise.
				if(motor.flying && jumpButtonPressed){
					if(jumpPad.getPositionRedimecionada().y < 75){
						goDownButtonPressed = true;
						jumpButtonPressed = false;
					}
				}
				break;
			case ControllerType.Android_VR_Joystick: 
				directionVector = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
				if (directionVector != Vector3.zero) {
					// Get the length of the directon vector and then normalize it
					// Dividing by the length is cheaper than normalizing when we already have the length anyway
					float directionLength = directionVector.magnitude;
					directionVector = directionVector / directionLength;
					
					// Make sure the length is no bigger than 1
					directionLength = Mathf.Min(1.0f, directionLength);
					
					// Make the input vector more sensitive towards the extremes and less sensitive in the middle
					// This makes it easier to control slow speeds when using analog sticks
					directionLength = directionLength * directionLength;
					
					// Multiply the normalized direction vector by the modified length
					directionVector = directionVector * directionLength;
				}
				jumpButtonPressed = Input.GetButton("Jump");
				goDownButtonPressed = Input.GetButton("Duck");
				break;
		}
     
		if (jumpButtonPressed && Jump != null) {
			Jump.Invoke ();
		}

		// The input is local to the character, and rotating it by transform.rotation turns it into
		// a world direction for the motor.
		motor.inputMoveDirection = transform.rotation * directionVector;
		motor.inputJump = jumpButtonPressed;
		
		// The overlay follows the camera's block, not the body's, so it appears only once the view
		// itself is inside a fluid.
		if(IsInWater(true)){
			planoBajoAgua.SetActive(true);
		}
		else {
			planoBajoAgua.SetActive(false);
		}

    	BlockData ladderBlockBelow = GetLadderCubeBelow();
    	// Flying always ignores ladders. Stepping off a ladder without jumping sets ladderPush to
    	// 5, and jumpedOffLadder is cleared on every frame spent off a ladder.
    	if (ladderBlockBelow.block != null && ladderBlockBelow.block.GetBlockType() == EnumBlocks.Ladder && !motor.flying) {
    		motor.inLadder = true;
    		motor.ladderBlockDirection = ladderBlockBelow.GetDirection();
		} else {
			if (motor.inLadder && !motor.jumpedOffLadder) {
				motor.ladderPush = 5f;
			}
    		motor.inLadder = false;
			motor.jumpedOffLadder = false;
		}

		#region FLY_MODE_CODE
		// Check for flying
		if (jumpReleased) {
			// X seconds passed since jump is relased so the users don't double press jump unintentionally when trying to start to fly
			lastJump += Time.deltaTime;
		}
		// After 0.5 s without a second tap the double-tap window closes.
		if (lastJump >= 0.5f) {
			jumpReleased = false;
			lastJump = 0.0f;
		}
    	// A press only marks jumpPressed; the toggle happens on release, and only if a previous
    	// release happened less than 0.3 s ago. For example, release, press again, then release
    	// 0.2 s after the first release, and fly mode toggles. Presses made on a ladder do not
    	// count.
    	if ((jumpButtonPressed || goDownButtonPressed) && !motor.inLadder) {
    	    jumpPressed = true;
    	} else {
			if (!motor.inWater) {
				if (jumpPressed) {
					if (jumpReleased && lastJump < 0.3f) {
						ChangeFlyMode();
					}
					jumpReleased = true;
					jumpPressed = false;
				}
			} else if (motor.flying) {
				ChangeFlyMode();
			}
		}
		#endregion
		#region BUILD_AND_DIG_CODE
		bool inputBuilding = false;
		
		switch (GameSetup.Controller) {
			case ControllerType.PC_Keyboard_mouse: 
				inputBuilding = Input.GetButtonDown("Fire2");
				break;
			case ControllerType.Android_touch: 
				inputBuilding = rotateTouchPad.getClick();
				break;
			case ControllerType.Android_VR_Joystick: 
				inputBuilding = Input.GetButtonDown("Fire2");
				break;
		}
		if(!MapEditor.enabled){
		// Building reacts to a single click or tap and is skipped while MapEditor.enabled is set.
		// It targets the screen centre for mouse and gamepad, and the tap point on touch.
		if (inputBuilding && tiempoReactivar > 0.5f) {
			Vector2 pos = new Vector2(Screen.width / 2,Screen.height / 2);
			if(GameSetup.Controller == ControllerType.Android_touch){
				pos = rotateTouchPad.getClickPosition();
			}
			builder.touchBlock (new Vector3 (pos.x, pos.y, 0f));
		}

		excavando = false;
		
		switch (GameSetup.Controller) {
			case ControllerType.PC_Keyboard_mouse: 
				excavando = Input.GetButtonDown("Fire1");
				break;
			case ControllerType.Android_touch: 
				excavando = rotateTouchPad.getExcavar();
				break;
			case ControllerType.Android_VR_Joystick: 
				excavando = Input.GetButtonDown("Fire1");
				break;
		}
		
		// While not digging, buildingTime is set to 1.0, so the first digging frame already passes
		// 0.7 and digs at once. Held input then digs again every 0.7 s. The indicator is placed at
		// the touch pad position for every controller type.
		if (excavando) {
			digIndicator.transform.position = new Vector3(rotateTouchPad.getPosition().x, rotateTouchPad.getPosition().y, 0);
			digIndicator.enabled = true;
			buildingTime += Time.deltaTime;
			if (buildingTime > 0.7f) {
				Vector2 pos = new Vector2(Screen.width / 2,Screen.height / 2);
				if(GameSetup.Controller == ControllerType.Android_touch){
					pos = rotateTouchPad.getPosition();
				}
				builder.Dig(new Vector3(pos.x,pos.y,0));
				buildingTime = 0.0f;
			}
		} else {
			buildingTime = 1.0f;
			digIndicator.enabled = false;
		}
	}
		#endregion

	}

	/// <summary>
	/// Toggles flying, swaps the jump pad sprite, raises StopFlying or StartFlying, and shows the
	/// legend for 1.6 s. With forceFly, flying is cleared first, so the toggle always ends with
	/// flying on.
	/// </summary>
	private void ChangeFlyMode(bool forceFly = false) {
		if (forceFly) {
			motor.flying = false;
		}
		if (motor.flying) {
			motor.flying = false;
			flyingLegendText = EnumWords.NotFlying;
			jumpPad.GetComponent<Image>().sprite = jump;
			if (StopFlying != null) {
				StopFlying.Invoke();
			}
		} else {
			motor.flying = true;
			jumpPad.GetComponent<Image>().sprite = fly;
			if (StartFlying != null) {
				StartFlying.Invoke();
			}
			flyingLegendText = EnumWords.Flying;
		}
		flyingLegendTime = 1.6f;
	}

	// Check if player is swimming on water
	private bool IsInWater(bool camera){
		Vector3 init;
		Vector3 end;
		Vector3 res;
		if (camera) {
			res = camara.transform.position;
			return Map.Instance.GetBlock(Mathf.RoundToInt(res.x), Mathf.RoundToInt(res.y), Mathf.RoundToInt(res.z)).IsFluid();
		}
		init = transform.position;
		end = init + Vector3.up * 2f;
		res = Vector3.Lerp(init, end, 0.2f);
		return Map.Instance.GetBlock(Mathf.RoundToInt(res.x), Mathf.RoundToInt(res.y - 1.1f), Mathf.RoundToInt(res.z)).IsFluid();
	}
	
	/// <summary>
	/// Lifts the position by 0.11 and rounds it to find the block under the feet. It returns that
	/// block only if it is a ladder and the player is within 0.15 of its centre along the ladder's
	/// facing axis; otherwise it returns a new BlockData.
	/// </summary>
	private BlockData GetLadderCubeBelow() {
		Vector3 pos = transform.position + new Vector3(0.0f, 0.11f, 0.0f);
		int x = Mathf.RoundToInt(pos.x);
		int y = Mathf.RoundToInt(pos.y);
		int z = Mathf.RoundToInt(pos.z);

		BlockData blockBelow = Map.Instance.GetBlock(x, y - 1, z);

		float diffx = x - transform.position.x;
		float diffz = z - transform.position.z;

		if (blockBelow.block != null && blockBelow.block.GetBlockType() == EnumBlocks.Ladder) {
			if (blockBelow.GetDirection() == BlockDirection.X_MINUS ||
				blockBelow.GetDirection() == BlockDirection.X_PLUS) {
				if (Mathf.Abs(diffx) > 0.15f) {
					return new BlockData();
				}
			}
			if (blockBelow.GetDirection() == BlockDirection.Z_MINUS ||
				blockBelow.GetDirection() == BlockDirection.Z_PLUS) {
				if (Mathf.Abs(diffz) > 0.15f) {
					return new BlockData();
				}
			}
			return blockBelow;
		}
		return new BlockData();
	}
	/// <summary>
	/// Returns the seconds from the fixed date built inside it to the current local time.
	/// </summary>
	public static double GetSecondsSinceAugust1st2014() {
		DateTime d1 = new DateTime(2014, 8, 1);
		TimeSpan t = DateTime.Now.Subtract(d1);
		return t.TotalSeconds;
	}

	#region Load_Position
	/// <summary>
	/// Reads saved JSON from the map saver with these keys: position, rotation as a quaternion,
	/// flying, time of day, alwaysday and the tree growth counter.
	/// </summary>
	public void ReadPosition() {
		var N = SimpleJSON.JSON.Parse(MapSaverFactory.GetMapSaver().GetPosition());
		this.transform.position = new Vector3(
			N["position"]["x"].AsFloat,
			N["position"]["y"].AsFloat,
			N["position"]["z"].AsFloat
		);
		this.transform.rotation = new Quaternion(
			N["rotation"]["x"].AsFloat,
			N["rotation"]["y"].AsFloat,
			N["rotation"]["z"].AsFloat,
			N["rotation"]["w"].AsFloat
		);
		// A saved flying state uses forceFly, so the player ends up flying whatever the current
		// mode is.
		if (N["flying"].AsBool) {
			ChangeFlyMode(true);
		}
		TOD.CambiarHorario(N["time"].AsFloat);
		TOD.Instance.alwaysDay = N["alwaysday"].AsBool;
		GrowingTrees.counter = N["growingtreecounter"].AsFloat;
	}

	#endregion

	/// <summary>
	/// Scans the player's column from y = 100 up to Map.highestBlockY and keeps the highest solid
	/// or fluid block. It places the player two units above that block at the rounded x and z. If
	/// no such block is found, 100 is used, so the player lands at y = 102.
	/// </summary>
	public void Relocate() {
		int highestBlockYBelow = 100;
		int highestBlockY = highestBlockYBelow;
	    Vector3i playerColumn = new Vector3i();
	    playerColumn.x = Mathf.RoundToInt(transform.position.x);
	    playerColumn.z = Mathf.RoundToInt(transform.position.z);
	    for (int y = highestBlockYBelow; y <= Map.highestBlockY; y++) {
	        playerColumn.y = y;
	        BlockData block = Map.Instance.GetBlock(playerColumn);
	        if (!block.IsEmpty()) {
	            if (block.IsSolid() || block.IsFluid()) {
	                highestBlockY = y;
	            }
	        }
	    }
	    Vector3 validPosition;
	    validPosition.x = playerColumn.x;
		validPosition.z = playerColumn.z;
        validPosition.y = highestBlockY + 2;
        transform.position =  validPosition;
    }

	/// <summary>
	/// While the joystick is held, its touch zone and the rotate pad's first no-touch zone grow to
	/// 337 by 450. RestrictNoTouchZone returns both to 300 by 300 on release.
	/// </summary>
	private void ExpandNoTouchZone() {
		rotateTouchPad.noTouchZone[0].width = 337;
		rotateTouchPad.noTouchZone[0].height = 450;
		joystickPad.touchZone.width = 337;
		joystickPad.touchZone.height = 450;
	}

	private void RestrictNoTouchZone() {
		rotateTouchPad.noTouchZone[0].width = 300;
		rotateTouchPad.noTouchZone[0].height = 300;
		joystickPad.touchZone.width = 300;
		joystickPad.touchZone.height = 300;
	}

	Color PlayerColor;
	public void CalculoLuzPersonaje(bool force = false) {
		// Samples the light at the block one above the rounded position, and recolours the meshes
		// only when that light changes or force is set.
		Color helmetLight = BuildUtils.GetBlockLight(new Vector3i(Convert.ToInt32(transform.position.x), Convert.ToInt32(transform.position.y) + 1, Convert.ToInt32(transform.position.z)));
		if (force || helmetLight != PlayerColor) {
			PlayerColor = helmetLight;
			MeshFilter[] meshFilters = PlayerMesh.GetComponentsInChildren<MeshFilter>();
			for (int i = 0; i < meshFilters.Length; i++) {
				Color[] colors = meshFilters[i].mesh.colors;
				// A mesh without vertex colours gets a new array sized to its vertex count, so
				// every vertex takes the tint.
				if (colors.Length == 0) {
					colors = new Color[meshFilters[i].mesh.vertexCount];
				}
				for (int j = 0; j < colors.Length; j++) {
					colors[j] = helmetLight;
				}
				meshFilters[i].mesh.colors = colors;
			}
		}
	}   

	/// <summary>
	/// Passing true turns off mouse look on both the camera and this object and sets
	/// MapEditor.locked; passing false does the reverse.
	/// </summary>
	public void LockPlayer(bool enable) {
		camara.GetComponent<MouseLook>().enabled = !enable;
		GetComponent<MouseLook>().enabled = !enable;
		MapEditor.locked = enable;

	}
}
