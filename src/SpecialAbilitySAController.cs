using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Switches the per-unit ability windows and sends received commands to the matching unit.
/// </summary>
public class SpecialAbilitySAController : MonoBehaviour {

	public GameObject empty;
	public GameObject simpleAirplaneWindow;
	public GameObject diamondAirplaneFormationWindow;
	public GameObject heavyCruiserFormationWindow;
	public GameObject laserDroneWindow;
	public GameObject buldogWindow;
	public GameObject simpleBossWindow;
	public GameObject laserBossWindow;

	private GameObject visibleSaMenu;
	private GameObject visibleBossMenu;

	void Start () {
		visibleSaMenu = empty;
	}
	
	public void ShowSaMenuFor(GameController.DeployableUnitType unitType) {
		// With window configuration 0 no ability windows are shown at all.
		if(GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().windowConfigurationType == 0) {
			HideLast();
			return;
		}

		GameObject newWindow = GetControllerByType(unitType);
		if(newWindow != null) {
			visibleSaMenu.SetActive(false);
			newWindow.SetActive(true);
			visibleSaMenu = newWindow;
		}

	}

	public void ShowSaMenuForBoss(GameController.BossType unitType) {
		if(GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().windowConfigurationType == 0) {
			return;
		}

		GameObject newWindow = GetControllerByBossType(unitType);
		if(newWindow != null) {
			// Before the boss window opens, the open unit window is asked to send its retreat
			// request; windows without one are ignored.
			if(visibleSaMenu.activeSelf) visibleSaMenu.SendMessage("RequestRetreat",SendMessageOptions.DontRequireReceiver);
			visibleSaMenu.SetActive(false);
			newWindow.SetActive(true);
			visibleBossMenu = newWindow;
		}
	}

	/// <summary>
	/// Assumes a boss menu has been shown before; otherwise visibleBossMenu is null.
	/// </summary>
	public void HideBossMenu() {
		visibleSaMenu = empty;
		visibleSaMenu.SetActive(true);
		visibleBossMenu.SetActive(false);
	}

	public void HideLast() {
		if(visibleSaMenu == null) {
			return;
		}
		// Leaves the boss menu alone and only swaps out the unit window when no boss menu is open.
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
	/// Received commands are dropped when the unit no longer exists. The numeric cases must match
	/// each controller's saCode constants.
	/// </summary>
	public void UseSA(SpecialAbilityCommand command, float delta) {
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
			case 0:
				diamondAirplaneFormationSAController.Move(command.position, delta);
				break;
			case 2:
				diamondAirplaneFormationSAController.Shoot(command.seed, command.position, delta);
				break;
			case 1:
				diamondAirplaneFormationSAController.Retreat();
				break;
			case 4:
				diamondAirplaneFormationSAController.ChangeFormation(DiamondFormationController.Formation.Spread);
				break;
			case 3:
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
			case 0:
				heavyCruiserSAController.Move(command.position, delta);
				break;
			case 2:
				heavyCruiserSAController.Shoot(delta);
				break;
			case 1:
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
			case 0:
				laserDroneSAController.Move(command.position, delta);
				break;
			case 1:
				laserDroneSAController.Retreat();
				break;
			case 3:
				laserDroneSAController.Rotate(delta);
				break;
			case 2:
				laserDroneSAController.Shoot(delta);
				break;
			case 4:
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
			case 0:
				buldogSAController.Move(command.position, delta);
				break;
			case 1:
				buldogSAController.Retreat();
				break;
			case 2:
				buldogSAController.ActivateShield(delta);
				break;
			}
			break;
		}
	}

	public void UseBossAbility(BossAbilityCommand eventMessage, float delta) {
		// Ignores every boss command once no boss is tagged in the scene.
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
				simpleBossController.ShootStrongBomb(eventMessage.name, eventMessage.position, delta);
				break;
			case SimpleBossSAController.saCode_SpawnStrongBomb:
				simpleBossController.SpawnStrongBomb(eventMessage.name, eventMessage.position, eventMessage.position2, delta);
				break;
			}
			break;
		case GameController.BossType.LaserBoss:
			LaserBossSAController laserBossController = laserBossWindow.GetComponent<LaserBossSAController>();
			if(!laserBossController.ObjectExists()) return;
			
			switch(eventMessage.saCode) {
			case 0:
				laserBossController.MoveBoss(eventMessage.position, delta);
				break;
			case 1:
				laserBossController.ShootMainGun(delta);
				break;
			case 2:
				laserBossController.CreateProjectile(eventMessage.position, LaserBossController.FrontGunState.ShootingMultiple, delta);
				break;
			case 3:
				laserBossController.CreateProjectile(eventMessage.position, LaserBossController.FrontGunState.ShootingOne, delta);
				break;
			case 4:
				laserBossController.ActivateVerticalLaser(delta);
				break;
			case 5:
				laserBossController.DeactivateVerticalLaser(delta);
				break;
			case 6:
				laserBossController.ActivateHorizontalLaser(delta);
				break;
			case 7:
				laserBossController.DeactivateHorizontalLaser(delta);
				break;
			case 10:
				laserBossController.DeactivateMainGun();
				break;
			case 11:
				laserBossController.RotateVerticalLaserUp(delta);
				break;
			case 12:
				laserBossController.RotateVerticalLaserDown(delta);
				break;
			}
			break;
		}
	}

}
