/*
 * Mirrors the attacker ship's state onto HUD widgets every frame: the shield fraction, the score,
 * and for each of three weapons its power and spread levels, its heat and an overheat warning.
 * Start finds the ship's ShipControls and CollisionHandler by the "AttackerShip" tag.
 * gameController is not looked up there, so it must already be set. Icon and overheat colours are
 * written only on frames where the state differs from the previous frame, which weaponActive and
 * the three ...WasOverheated flags remember.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttackerMonitor : MonoBehaviour {
	public Slider shieldValue;
	public Text weaponPowerValue;
	public Text weaponSpreadValue;
	public Text scoreValue;

	public ShipControls ship;
	public CollisionHandler shipCollisionHandler;
	public GameController gameController;

	/// <summary>
	/// Code of the weapon whose icon was lit in the previous frame, or 0 when none was. Each weapon
	/// block compares against it, and it is overwritten only at the end of Update.
	/// </summary>
	private byte weaponActive;

	private const byte PEW_PEW_GUN = 1;
	private const byte LASER_GUN = 2;
	private const byte SELF_TARGETING_BEAM = 3;

	[Header("PewPew gun")]
	public Text ppgShortcut;
	public Image ppgIcon;
	public Image ppgOverheat;
	public Slider ppgPowerSlider;
	public Slider ppgSpreadSlider;
	public Slider ppgHeatSlider;
	public Text ppgPower;
	public Text ppgSpread;
	private bool ppgWasOverheated = false;

	[Header("PewPew gun")]
	public Text laserShortcut;
	public Image laserIcon;
	public Image laserOverheat;
	public Slider laserPowerSlider;
	public Slider laserSpreadSlider;
	public Slider laserHeatSlider;
	public Text laserPower;
	public Text laserSpread;
	private bool laserWasOverheated = false;

	[Header("PewPew gun")]
	public Text beamShortcut;
	public Image beamIcon;
	public Image beamOverheat;
	public Slider beamPowerSlider;
	public Slider beamSpreadSlider;
	public Slider beamHeatSlider;
	public Text beamPower;
	public Text beamSpread;
	private bool beamWasOverheated = false;

	// Use this for initialization
	void Start () {
		// Both components come from the first object found with the tag. Update uses them without
		// null checks, so the tagged ship must exist when Start runs.
		ship = GameObject.FindGameObjectWithTag("AttackerShip").GetComponent<ShipControls>();
		shipCollisionHandler = GameObject.FindGameObjectWithTag("AttackerShip").GetComponent<CollisionHandler>();
	}
	
	// Update is called once per frame
	void Update () {
		shieldValue.value = shipCollisionHandler.shield / shipCollisionHandler.maxShield;
		scoreValue.text = gameController.attackerScore.score.ToString();


		// Stays 0 if currentWeaponry matches none of the three weapons, so on the next frame every
		// icon counts as previously inactive.
		byte currentWeapon = 0;


		#region laser gun

		// Selection is detected by comparing currentWeaponry with each weapon object. Becoming
		// active sets the icon to full opacity, and becoming inactive halves its alpha. For
		// example, switching from the pew pew gun to the laser brightens the laser icon here, and
		// the later pew pew block dims its own, because weaponActive still holds last frame's
		// value.
		if (ship.currentWeaponry == ship.laserGun) {
			currentWeapon = LASER_GUN;
			if (weaponActive != LASER_GUN) laserIcon.color = new Color(1f, 1f, 1f, 1f);
		} else if (weaponActive == LASER_GUN) {
			laserIcon.color = new Color(1f, 1f, 1f, 0.5f);
		}

		// Sliders and level texts are refreshed every frame, whichever weapon is selected.
		laserPowerSlider.value = ship.laserGun.GetWeaponUpgradeFactor();
		laserSpreadSlider.value = ship.laserGun.GetWeaponSpreadFactor();
		laserPower.text = ship.laserGun.GetWeaponUpgradeLevel().ToString();
		laserSpread.text = ship.laserGun.GetWeaponSpreadLevel().ToString();
		laserHeatSlider.value = ship.laserGun.GetHeatFactor();
		

		// A two-state latch: the overheat image turns red on the frame the weapon becomes
		// overheated and white on the frame it stops, so the colour is not reassigned every frame.
		if (laserWasOverheated) {
			if (!ship.laserGun.IsOverheated()) {
				laserOverheat.color = new Color(1f, 1f, 1f, 1f);
				laserWasOverheated = false;
			}
		} else {
			if (ship.laserGun.IsOverheated()) {
				laserOverheat.color = new Color(1f, 0f, 0f, 1f);
				laserWasOverheated = true;
			}
		}
		#endregion


		#region PewPew gun

		// Same transition logic as the laser block, applied to the weapon held in ship.guns.
		if (ship.currentWeaponry == ship.guns) {
			currentWeapon = PEW_PEW_GUN;
			if (weaponActive != PEW_PEW_GUN) ppgIcon.color = new Color(1f, 1f, 1f, 1f);
		} else if (weaponActive == PEW_PEW_GUN) {
			ppgIcon.color = new Color(1f, 1f, 1f, 0.5f);
		}

		ppgPowerSlider.value = ship.guns.GetWeaponUpgradeFactor();
		ppgSpreadSlider.value = ship.guns.GetWeaponSpreadFactor();
		ppgPower.text = ship.guns.GetWeaponUpgradeLevel().ToString();
		ppgSpread.text = ship.guns.GetWeaponSpreadLevel().ToString();
		ppgHeatSlider.value = ship.guns.GetHeatFactor();

		if (ppgWasOverheated) {
			if (!ship.guns.IsOverheated()) {
				ppgOverheat.color = new Color(1f, 1f, 1f, 1f);
				ppgWasOverheated = false;
			}
		} else {
			if (ship.guns.IsOverheated()) {
				ppgOverheat.color = new Color(1f, 0f, 0f, 1f);
				ppgWasOverheated = true;
			}
		}
		#endregion


		#region Beam

		// Same transition logic again, for the self-targeting beam.
		if (ship.currentWeaponry == ship.selfTargetingBeam) {
			currentWeapon = SELF_TARGETING_BEAM;
			if (weaponActive != SELF_TARGETING_BEAM) beamIcon.color = new Color(1f, 1f, 1f, 1f);
		} else if (weaponActive == SELF_TARGETING_BEAM) {
			beamIcon.color = new Color(1f, 1f, 1f, 0.5f);
		}

		beamPowerSlider.value = ship.selfTargetingBeam.GetWeaponUpgradeFactor();
		beamSpreadSlider.value = ship.selfTargetingBeam.GetWeaponSpreadFactor();
		beamPower.text = ship.selfTargetingBeam.GetWeaponUpgradeLevel().ToString();
		beamSpread.text = ship.selfTargetingBeam.GetWeaponSpreadLevel().ToString();
		beamHeatSlider.value = ship.selfTargetingBeam.GetHeatFactor();

		if (beamWasOverheated) {
			if (!ship.selfTargetingBeam.IsOverheated()) {
				beamOverheat.color = new Color(1f, 1f, 1f, 1f);
				beamWasOverheated = false;
			}
		} else {
			if (ship.selfTargetingBeam.IsOverheated()) {
				beamOverheat.color = new Color(1f, 0f, 0f, 1f);
				beamWasOverheated = true;
			}
		}

		#endregion

		// Written last so that all three blocks above compared against the previous frame's
		// weapon.
		weaponActive = currentWeapon;
	}
}
