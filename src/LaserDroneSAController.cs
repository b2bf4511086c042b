/*
 * Lets the local player command the laser drone and shows the drone's current orders. Buttons and
 * mouse clicks build SpecialAbilityCommand messages and pass them to the event core's
 * SendEventToOthers. Each message gets an effective time of now plus twice the network's
 * defenderDelay. When a command is executed, SpecialAbilitySAController.UseSA calls Move, Retreat,
 * Shoot, StopShoot or Rotate here, and each forwards to the drone's LaserDroneController. Every
 * frame, Update polls for an armed click-to-move and copies the drone's command levels into the
 * status icons.
 */
using UnityEngine;
using UnityEngine.UI;

public class LaserDroneSAController : MonoBehaviour {
	
	public GameController gameController;
	
	public LaserDroneController _formationController;
	
	public SpecialAbilitySAController saController;
	
	/// <summary>
	/// These codes travel in SpecialAbilityCommand.saCode and are the cases in
	/// SpecialAbilitySAController.UseSA for LaserDrone.
	/// </summary>
	public const int saCode_Move = 0;
	public const int saCode_Retreat = 1;
	public const int saCode_Shoot = 2;
	public const int saCode_Rotate = 3;
	public const int saCode_StopShoot = 4;

	/// <summary>
	/// Set by MoveOnNextClick. CheckMove clears it only after a click produces an order, so a click
	/// that hits no collider keeps it armed for the next click.
	/// </summary>
	private bool moveOnNextClick = false;

	/// <summary>
	/// Returns the cached drone only while this window is active and the cache is set. Otherwise it
	/// searches by the "LaserDrone" tag on every call, and GetComponent on a failed search throws,
	/// which is why UseSA checks ObjectExists first.
	/// </summary>
	public LaserDroneController formationController {
		get {
			// Unity's overloaded != treats a destroyed drone as null, so this also falls through
			// to the tag lookup.
			if(gameObject.activeSelf && _formationController != null) {
				return _formationController;
			} else {
				return GameObject.FindGameObjectWithTag("LaserDrone").GetComponent<LaserDroneController>();
			}
		}
	}

	/// <summary>
	/// UseSA calls this to drop received commands once no object carries the "LaserDrone" tag.
	/// </summary>
	public bool ObjectExists() {
		return GameObject.FindGameObjectWithTag("LaserDrone") != null;
	}

	public Image currentStateMoving;
	public Image currentStatePendingMove;
	public Image currentStateShooting;
	public Image currentStatePendingShot;
	public Image currentStateRotating;
	public Image currentStatePendingRotation;

	public Image verticalShot, horizontalShot;

	/// <summary>
	/// The Request and Issue methods all read gameController.clock and networkController, so they
	/// depend on this lookup having run.
	/// </summary>
	void Start() {
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
	}
	
	/// <summary>
	/// Re-caches the drone each time the window is enabled. If no object carries the tag at that
	/// moment, the chained GetComponent throws.
	/// </summary>
	void OnEnable() {
		_formationController = GameObject.FindGameObjectWithTag("LaserDrone").GetComponent<LaserDroneController>();
	}

	void Update() {
		// A destroyed drone compares equal to null here. The open ability menu is then hidden, and
		// input and icon polling stop.
		if(_formationController == null) {
			saController.HideLast();
		} else {
			CheckMove();
			UpdateUIButtonStates();
		}
	}

	/// <summary>
	/// Retreat needs no position. With defenderDelay 0.25, for example, the command takes effect
	/// 0.5 seconds after now.
	/// </summary>
	public void RequestRetreat() {
		SpecialAbilityCommand eventMessage = new SpecialAbilityCommand();
		eventMessage.unitType = GameController.DeployableUnitType.LaserDrone;
		eventMessage.saCode = saCode_Retreat;
		eventMessage.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay*2);
		gameController.eventCore.SendEventToOthers(eventMessage);
	}

	public void Retreat() {
		formationController.Retreat();
	}

	public void MoveOnNextClick() {
		moveOnNextClick = true;
	}

	public void CheckMove() {
		// Only the left button fires a move, and only while the move is armed.
		if(Input.GetMouseButtonDown(0) && moveOnNextClick) {
			if(IssueMoveOrder()) {
				moveOnNextClick = false;
			}
		}
	}

	/// <summary>
	/// Keyboard path: sends a move toward the cursor without checking or clearing moveOnNextClick.
	/// </summary>
	public void KeyMove() {
		IssueMoveOrder();
	}

	/// <summary>
	/// Casts a ray from the main camera through the cursor, up to 2048 units. The hit's x is
	/// clamped to objectProps minx..maxx and its z to miny..maxy, and the drone keeps its current
	/// height. For example, a hit at (500, 3, -20) with bounds 0..400 and 0..300 becomes (400,
	/// droneY, 0). Returns false when nothing is hit.
	/// </summary>
	public bool IssueMoveOrder() {
		RaycastHit hit;
		Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out hit, 2048f)) {
			Vector3 to = new Vector3(Mathf.Clamp(hit.point.x, formationController.objectProps.minx, formationController.objectProps.maxx), formationController.gameObject.transform.position.y, Mathf.Clamp(hit.point.z, formationController.objectProps.miny, formationController.objectProps.maxy));
			
			SpecialAbilityCommand eventMessage = new SpecialAbilityCommand();
			eventMessage.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay*2);
			eventMessage.unitType = GameController.DeployableUnitType.LaserDrone;
			eventMessage.position = to;
			eventMessage.saCode = saCode_Move;
			gameController.eventCore.SendEventToOthers(eventMessage);
			return true;
		}
		return false;
	}

	public void Move(Vector3 to, float delta) {
		formationController.MoveTo(to, delta);
	}

	/// <summary>
	/// Works as a toggle. A Shooting command level above zero, whether pending or active, sends
	/// StopShoot; otherwise Shoot is sent. The drone's current position goes along with the
	/// command.
	/// </summary>
	public void IssueShootOrder() {
		SpecialAbilityCommand eventMessage = new SpecialAbilityCommand();
		eventMessage.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay*2);
		eventMessage.unitType = GameController.DeployableUnitType.LaserDrone;
		eventMessage.position = formationController.gameObject.transform.position;
		if(formationController.GetCommandLevel(LaserDroneController.State.Shooting) > 0) {
			eventMessage.saCode = saCode_StopShoot;
		} else {
			eventMessage.saCode = saCode_Shoot;
		}
		gameController.eventCore.SendEventToOthers(eventMessage);
	}

	public void Shoot(float delta) {
		formationController.StartShooting(delta);
	}

	/// <summary>
	/// delta is accepted to match the other handlers, but it is not passed on.
	/// </summary>
	public void StopShoot(float delta) {
		formationController.StopShooting();
	}

	void UpdateUIButtonStates() {
		// The two shot images swap only when the one to hide is currently active. If both start
		// hidden, neither ever appears.
		if(formationController.rotation == LaserDroneController.Rotation.Horizontal) {
			if(horizontalShot.gameObject.activeSelf) {
				verticalShot.gameObject.SetActive(true);
				horizontalShot.gameObject.SetActive(false);
			}
		} else {
			if(verticalShot.gameObject.activeSelf) {
				horizontalShot.gameObject.SetActive(true);
				verticalShot.gameObject.SetActive(false);
			}
		}
	
		// For each order, level 2 shows the active icon, level 1 shows the pending icon, and level
		// 0 shows neither. Any other value leaves the icons unchanged. SetActive is called only
		// when the state actually differs.
		if(!formationController.isRetreating) {
			switch(formationController.GetCommandLevel(LaserDroneController.State.Moving)) {
			case 2:
				if(!currentStateMoving.gameObject.activeSelf) {
					currentStateMoving.gameObject.SetActive(true);
				}
				if(currentStatePendingMove.gameObject.activeSelf) {
					currentStatePendingMove.gameObject.SetActive(false);
				}
				break;
			case 1:
				if(currentStateMoving.gameObject.activeSelf) {
					currentStateMoving.gameObject.SetActive(false);
				}
				if(!currentStatePendingMove.gameObject.activeSelf) {
					currentStatePendingMove.gameObject.SetActive(true);
				}
				break;
			case 0:
				if(currentStateMoving.gameObject.activeSelf) {
					currentStateMoving.gameObject.SetActive(false);
				}
				if(currentStatePendingMove.gameObject.activeSelf) {
					currentStatePendingMove.gameObject.SetActive(false);
				}
				break;
			}
			
			switch(formationController.GetCommandLevel(LaserDroneController.State.Shooting)) {
			case 2:
				if(!currentStateShooting.gameObject.activeSelf) {
					currentStateShooting.gameObject.SetActive(true);
				}
				if(currentStatePendingShot.gameObject.activeSelf) {
					currentStatePendingShot.gameObject.SetActive(false);
				}
				break;
			case 1:
				if(currentStateShooting.gameObject.activeSelf) {
					currentStateShooting.gameObject.SetActive(false);
				}
				if(!currentStatePendingShot.gameObject.activeSelf) {
					currentStatePendingShot.gameObject.SetActive(true);
				}
				break;
			case 0:
				if(currentStateShooting.gameObject.activeSelf) {
					currentStateShooting.gameObject.SetActive(false);
				}
				if(currentStatePendingShot.gameObject.activeSelf) {
					currentStatePendingShot.gameObject.SetActive(false);
				}
				break;
			}
			
			switch(formationController.GetCommandLevel(LaserDroneController.State.Rotating)) {
			case 2:
				if(!currentStateRotating.gameObject.activeSelf) {
					currentStateRotating.gameObject.SetActive(true);
				}
				if(currentStatePendingRotation.gameObject.activeSelf) {
					currentStatePendingRotation.gameObject.SetActive(false);
				}
				break;
			case 1:
				if(currentStateRotating.gameObject.activeSelf) {
					currentStateRotating.gameObject.SetActive(false);
				}
				if(!currentStatePendingRotation.gameObject.activeSelf) {
					currentStatePendingRotation.gameObject.SetActive(true);
				}
				break;
			case 0:
				if(currentStateRotating.gameObject.activeSelf) {
					currentStateRotating.gameObject.SetActive(false);
				}
				if(currentStatePendingRotation.gameObject.activeSelf) {
					currentStatePendingRotation.gameObject.SetActive(false);
				}
				break;
			}
		} else {
			currentStateMoving.gameObject.SetActive(false);
			currentStatePendingMove.gameObject.SetActive(false);
			currentStateShooting.gameObject.SetActive(false);
			currentStatePendingShot.gameObject.SetActive(false);
			currentStateRotating.gameObject.SetActive(false);
			currentStatePendingRotation.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Rotate carries no position. The drone's LaserDroneController decides the new orientation
	/// when the command runs.
	/// </summary>
	public void RequestRotate() {
		SpecialAbilityCommand eventMessage = new SpecialAbilityCommand();
		eventMessage.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay*2);
		eventMessage.unitType = GameController.DeployableUnitType.LaserDrone;
		eventMessage.saCode = saCode_Rotate;
		gameController.eventCore.SendEventToOthers(eventMessage);
	}
	
	public void Rotate(float delta) {
		formationController.Rotate(delta);
	}
}
