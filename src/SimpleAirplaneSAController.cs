/*
 * Offers the simple airplane formation three orders: patrol, charge and retreat. Each Request
 * method sends a SpecialAbilityCommand with its saCode and an effective time two defenderDelays
 * ahead. SpecialAbilitySAController.UseSA then calls Patrol, Charge or Retreat, and each of these
 * only sets the formation's desiredState; the formation controller acts on that state itself.
 */
using UnityEngine;

public class SimpleAirplaneSAController : MonoBehaviour {
	
	public GameController gameController;
	
	public AirplaneFormationController _formationController;
	
	public SpecialAbilitySAController saController;
	
	public const int saCode_Patrol = 0;
	public const int saCode_Retreat = 1;
	public const int saCode_Charge = 2;

	/// <summary>
	/// Uses the cached formation while this window is active, and otherwise looks it up by the
	/// "SimpleAirplaneFormation" tag. The lookup throws when no object carries that tag.
	/// </summary>
	public AirplaneFormationController formationController {
		get{
			if(gameObject.activeSelf && _formationController != null) {
				return _formationController;
			} else {
				return GameObject.FindGameObjectWithTag("SimpleAirplaneFormation").GetComponent<AirplaneFormationController>();
			}
		}
	}
	
	public bool ObjectExists() {
		return GameObject.FindGameObjectWithTag("SimpleAirplaneFormation") != null;
	}

	void Start() {
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
	}

	void OnEnable() {
		_formationController = GameObject.FindGameObjectWithTag("SimpleAirplaneFormation").GetComponent<AirplaneFormationController>();
	}

	/// <summary>
	/// There is no per-frame input here. The only check hides the menu once the cached formation
	/// has been destroyed.
	/// </summary>
	void Update () {
		if(_formationController == null) {
			saController.HideLast();
		}
	}
	
	/// <summary>
	/// These three requests differ only in saCode. None of them carries a position.
	/// </summary>
	public void RequestPatrol() {
		SpecialAbilityCommand eventMessage = new SpecialAbilityCommand();
		eventMessage.unitType = GameController.DeployableUnitType.SimpleAirplane;
		eventMessage.saCode = saCode_Patrol;
		eventMessage.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay*2);
		gameController.eventCore.SendEventToOthers(eventMessage);
	}
	
	public void RequestCharge() {
		SpecialAbilityCommand eventMessage = new SpecialAbilityCommand();
		eventMessage.unitType = GameController.DeployableUnitType.SimpleAirplane;
		eventMessage.saCode = saCode_Charge;
		eventMessage.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay*2);
		gameController.eventCore.SendEventToOthers(eventMessage);
	}
	
	public void RequestRetreat() {
		SpecialAbilityCommand eventMessage = new SpecialAbilityCommand();
		eventMessage.unitType = GameController.DeployableUnitType.SimpleAirplane;
		eventMessage.saCode = saCode_Retreat;
		eventMessage.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay*2);
		gameController.eventCore.SendEventToOthers(eventMessage);
	}
	
	/// <summary>
	/// These only record the desired state. Calling one again with the same state changes nothing
	/// here.
	/// </summary>
	public void Patrol() {
		formationController.desiredState = AirplaneFormationController.State.Patroling;
	}
	
	public void Charge() {
		formationController.desiredState = AirplaneFormationController.State.Charging;
	}
	
	public void Retreat() {
		formationController.desiredState = AirplaneFormationController.State.Retreating;
	}
}
