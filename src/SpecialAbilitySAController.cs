/*
 * Switches the visible special-ability window and dispatches received ability commands.
 * ShowSaMenuFor and ShowSaMenuForBoss activate the window mapped to a unit or boss type, and they
 * track the visible windows in visibleSaMenu and visibleBossMenu. The per-unit controllers call
 * HideLast when their unit disappears. UseSA and UseBossAbility take an incoming command and find
 * the matching controller component on the mapped window. If that controller's object no longer
 * exists, the command is dropped; otherwise the saCode is mapped to the controller's method.
 * Unknown unit types and codes do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialAbilitySAController : MonoBehaviour {

	/// <summary>
	/// The placeholder window, shown when no unit menu is open. It is also the resting value of
	/// visibleSaMenu.
	/// </summary>
	public GameObject empty;
	public GameObject simpleAirplaneWindow;
	public GameObject diamondAirplaneFormationWindow;
	public GameObject heavyCruiserFormationWindow;
	public GameObject laserDroneWindow;
	public GameObject buldogWindow;
	public GameObject simpleBossWindow;
	public GameObject laserBossWindow;

	/// <summary>
	/// visibleSaMenu holds the unit window last shown, or empty. visibleBossMenu is set only by
	/// ShowSaMenuForBoss and stays null until then.
	/// </summary>
	private GameObject visibleSaMenu;
	private GameObject visibleBossMenu;

	/// <summary>
	/// visibleSaMenu is null until this runs. HideLast returns early in that case.
	/// </summary>
	void Start () {
		visibleSaMenu = empty;
	}
	
	public void ShowSaMenuFor(GameController.DeployableUnitType unitType) {
		// With the attacker's window configuration no ability windows are shown at all.
		if(GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().windowConfigurationType == GameController.WindowConfigurationType.Attacker) {
			HideLast();
			return;
		}

		// A unit type with no window yields null, and then the current window stays as it is.
		GameObject newWindow = GetControllerByType(unitType);
		if(newWindow != null) {
			visibleSaMenu.SetActive(false);
			newWindow.SetActive(true);
			visibleSaMenu = newWindow;
		}

	}

	/// <summary>
	/// The attacker configuration returns without hiding anything, unlike ShowSaMenuFor.
	/// </summary>
	public void ShowSaMenuForBoss(GameController.BossType unitType) {
		if(GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().windowConfigurationType == GameController.WindowConfigurationType.Attacker) {
			return;
		}

		GameObject newWindow = GetControllerByBossType(unitType);
		if(newWindow != null) {
			// SendMessage invokes RequestRetreat on any component of the open unit window, so that
			// unit is ordered back before the boss menu appears. DontRequireReceiver means the
			// empty window raises no error.
			if(visibleSaMenu.activeSelf) visibleSaMenu.SendMessage("RequestRetreat",SendMessageOptions.DontRequireReceiver);
			visibleSaMenu.SetActive(false);
			newWindow.SetActive(true);
			// visibleSaMenu is left pointing at the now hidden unit window, so a later HideLast
			// hides it again and resets it to empty.
			visibleBossMenu = newWindow;
		}
	}

	/// <summary>
	/// This expects ShowSaMenuForBoss to have set visibleBossMenu first.
	/// </summary>
	public void HideBossMenu() {
		visibleSaMenu = empty;
		visibleSaMenu.SetActive(true);
		visibleBossMenu.SetActive(false);
	}

	/// <summary>
	/// While a boss menu is active, windows are left untouched and only the tracking is reset to
	/// empty. Otherwise the unit window is swapped for the placeholder.
	/// </summary>
	public void HideLast() {
		if(visibleSaMenu == null) {
			return;
		}
		if(visibleBossMenu == null || !visibleBossMenu.activeSelf) {
			visibleSaMenu.SetActive(false);
			empty.SetActive(true);
		}
		visibleSaMenu = empty;
	}
	
	public GameObject  GetControllerByType(GameController.DeployableUnitType unitType) {
		switch(unitType) {
		case GameController.DeployableUnitType.SimpleAirplane:
			return simpleAirplaneWindow;
		case GameController.DeployableUnitType.DiamondFormationAirplane:
			return diamondAirplaneFormationWindow;
		case GameController.DeployableUnitType.HeavyCruiser:
			return heavyCruiserFormationWindow;
		case GameController.DeployableUnitType.LaserDrone:
			return laserDroneWindow;
		case GameController.DeployableUnitType.Buldog:
			return buldogWindow;
		}
		return null;
	}

	public GameObject GetControllerByBossType(GameController.BossType unitType) {
		switch(unitType) {
		case GameController.BossType.SimpleBoss:
			return simpleBossWindow;
		case GameController.BossType.LaserBoss:
			return laserBossWindow;
		}
		return null;
	}

	/// <summary>
	/// Received commands are dropped when the unit no longer exists. The cases use
	/// each controller's saCode constants.
	/// </summary>
	public void UseSA(SpecialAbilityCommand command, float delta) {
		// GetComponent also works on inactive window objects, so commands are applied even when
		// the unit's window is hidden.
		switch(command.unitType) {
		case GameController.DeployableUnitType.SimpleAirplane:
			SimpleAirplaneSAController simpleAirplaneSAController = simpleAirplaneWindow.GetComponent<SimpleAirplaneSAController>();
			if(!simpleAirplaneSAController.ObjectExists()) {
				return;
			}
			switch(command.saCode) {
			case SimpleAirplaneSAController.saCode_Patrol:
				simpleAirplaneSAController.Patrol();
				break;
			case SimpleAirplaneSAController.saCode_Charge:
				simpleAirplaneSAController.Charge();
				break;
			case SimpleAirplaneSAController.saCode_Retreat:
				simpleAirplaneSAController.Retreat();
				break;
			}
			break;
		case GameController.DeployableUnitType.DiamondFormationAirplane:
			DiamondAirplaneFormationSAController diamondAirplaneFormationSAController = diamondAirplaneFormationWindow.GetComponent<DiamondAirplaneFormationSAController>();
			if(!diamondAirplaneFormationSAController.ObjectExists()) {
				return;
			}
			switch(command.saCode) {
			case DiamondAirplaneFormationSAController.saCode_Move:
				diamondAirplaneFormationSAController.Move(command.position, delta);
				break;
			case DiamondAirplaneFormationSAController.saCode_Shoot:
				// Only the diamond formation's shoot command uses the seed field of the command.
				diamondAirplaneFormationSAController.Shoot(command.seed, command.position, delta);
				break;
			case DiamondAirplaneFormationSAController.saCode_Retreat:
				diamondAirplaneFormationSAController.Retreat();
				break;
			case DiamondAirplaneFormationSAController.saCode_FormationSpread:
				diamondAirplaneFormationSAController.ChangeFormation(DiamondFormationController.Formation.Spread);
				break;
			case DiamondAirplaneFormationSAController.saCode_FormationDiamond:
				diamondAirplaneFormationSAController.ChangeFormation(DiamondFormationController.Formation.Diamond);
				break;
			}
			break;
		case GameController.DeployableUnitType.HeavyCruiser:
			HeavyCruiserSAController heavyCruiserSAController = heavyCruiserFormationWindow.GetComponent<HeavyCruiserSAController>();
			if(!heavyCruiserSAController.ObjectExists()) {
				return;
			}
			switch(command.saCode) {
			case HeavyCruiserSAController.saCode_Move:
				heavyCruiserSAController.Move(command.position, delta);
				break;
			case HeavyCruiserSAController.saCode_Shoot:
				// Shoot for the heavy cruiser carries no target position.
				heavyCruiserSAController.Shoot(delta);
				break;
			case HeavyCruiserSAController.saCode_Retreat:
				heavyCruiserSAController.Retreat();
				break;
			}
			break;
		case GameController.DeployableUnitType.LaserDrone:
			LaserDroneSAController laserDroneSAController = laserDroneWindow.GetComponent<LaserDroneSAController>();
			if(!laserDroneSAController.ObjectExists()) {
				return;
			}
			switch(command.saCode) {
			case LaserDroneSAController.saCode_Move:
				laserDroneSAController.Move(command.position, delta);
				break;
			case LaserDroneSAController.saCode_Retreat:
				laserDroneSAController.Retreat();
				break;
			case LaserDroneSAController.saCode_Rotate:
				laserDroneSAController.Rotate(delta);
				break;
			case LaserDroneSAController.saCode_Shoot:
				laserDroneSAController.Shoot(delta);
				break;
			case LaserDroneSAController.saCode_StopShoot:
				laserDroneSAController.StopShoot(delta);
				break;
			}
			break;
		case GameController.DeployableUnitType.Buldog:
			BuldogSAController buldogSAController = buldogWindow.GetComponent<BuldogSAController>();
			if(!buldogSAController.ObjectExists()) {
				return;
			}
			switch(command.saCode) {
			case BuldogSAController.saCode_Move:
				buldogSAController.Move(command.position, delta);
				break;
			case BuldogSAController.saCode_Retreat:
				buldogSAController.Retreat();
				break;
			case BuldogSAController.saCode_Shield:
				buldogSAController.ActivateShield(delta);
				break;
			}
			break;
		}
	}

	public void UseBossAbility(BossAbilityCommand eventMessage, float delta) {
		// Boss commands are dropped when no object carries the "Boss" tag, before any per-type
		// check runs.
		if(GameObject.FindGameObjectWithTag("Boss") == null) return;
		switch(eventMessage.bossType) {
		case GameController.BossType.SimpleBoss:
			SimpleBossSAController simpleBossController = simpleBossWindow.GetComponent<SimpleBossSAController>();
			if(!simpleBossController.ObjectExists()) return;
			
			switch(eventMessage.saCode) {
			case SimpleBossSAController.saCode_Move:
				simpleBossController.MoveBoss(eventMessage.position, delta);
				break;
			case SimpleBossSAController.saCode_StrongBomb:
				// The bomb seed travels in the message's name field, as
				// SimpleBossSAController.IssueShootStrongBombOrder sets it.
				simpleBossController.ShootStrongBomb(eventMessage.name, eventMessage.position, delta);
				break;
			case SimpleBossSAController.saCode_SpawnStrongBomb:
				// Spawning needs two points: position is passed as the start and position2 as the
				// target.
				simpleBossController.SpawnStrongBomb(eventMessage.name, eventMessage.position, eventMessage.position2, delta);
				break;
			}
			break;
		case GameController.BossType.LaserBoss:
			LaserBossSAController laserBossController = laserBossWindow.GetComponent<LaserBossSAController>();
			if(!laserBossController.ObjectExists()) return;
			
			switch(eventMessage.saCode) {
			case LaserBossSAController.saCode_Move:
				laserBossController.MoveBoss(eventMessage.position, delta);
				break;
			case LaserBossSAController.saCode_ShootMainGun:
				laserBossController.ShootMainGun(delta);
				break;
			case LaserBossSAController.saCode_CreateProjectileM:
				// The M and S codes share CreateProjectile. They differ only in the FrontGunState
				// passed in: ShootingMultiple or ShootingOne.
				laserBossController.CreateProjectile(eventMessage.position, LaserBossController.FrontGunState.ShootingMultiple, delta);
				break;
			case LaserBossSAController.saCode_CreateProjectileS:
				laserBossController.CreateProjectile(eventMessage.position, LaserBossController.FrontGunState.ShootingOne, delta);
				break;
			case LaserBossSAController.saCode_ActivateVerticalLaser:
				laserBossController.ActivateVerticalLaser(delta);
				break;
			case LaserBossSAController.saCode_DeactivateVerticalLaser:
				laserBossController.DeactivateVerticalLaser(delta);
				break;
			case LaserBossSAController.saCode_ActivateHorizontalLaser:
				laserBossController.ActivateHorizontalLaser(delta);
				break;
			case LaserBossSAController.saCode_DeactivateHorizontalLaser:
				laserBossController.DeactivateHorizontalLaser(delta);
				break;
			case LaserBossSAController.saCode_StopShootMainGun:
				laserBossController.DeactivateMainGun();
				break;
			case LaserBossSAController.saCode_RotateUp:
				laserBossController.RotateVerticalLaserUp(delta);
				break;
			case LaserBossSAController.saCode_RotateDown:
				laserBossController.RotateVerticalLaserDown(delta);
				break;
			}
			break;
		}
	}

}
