/*
 * Keeps a networked match in step by running game events at the time they carry rather than when
 * they arrive. Incoming events enter through an EnqueueEventForLater overload, which wraps each
 * one in a PostponedEvent with a type code. AddOrExecuteEvent either runs that event at once or
 * stores it in postponedEvents, and Update drains the stored ones each frame.
 * ProcessPostponedEvent switches on the code, looks up the scene objects the event names and
 * passes them the time elapsed since the trigger. SendEventToOthers overloads hand outgoing events
 * to the dispatcher, and several also queue the event locally so both sides play it through the
 * same path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EventCore : MonoBehaviour {

	/// <summary>
	/// Pairs an event with the time it should take effect and the code ProcessPostponedEvent
	/// switches on. actualEvent is cast back to the type that code implies, so a code and an object
	/// type that do not match make the cast throw.
	/// </summary>
	public class PostponedEvent {
		public Timestamp triggerAt; 
		public short eventType; 
		public object actualEvent;
	};

	/// <summary>
	/// Local codes for events that are queued under a code other than the one they are sent with.
	/// They start at 255 so they can be kept apart from the client-side MyMessageType ids (48 to 77)
	/// used for the rest; a new code must not clash with any of those.
	/// </summary>
	private const short LOCAL_OBJECT_HIT = 255;
	private const short LOCAL_SHIP_HIT = 256;
	private const short LOCAL_SPAWN_BOSS = 257;
	private const short LOCAL_FIRE_DEFENDER_WEAPON = 258;
	private const short LOCAL_POWER_UP_COLLECTED = 259;
	private const short LOCAL_POWERUP_SPAWNED = 260;
	
	/// <summary>
	/// Receives every outgoing event: the SendEventToOthers overloads and the ClientReady message
	/// sent after a scene load.
	/// </summary>
	public EventDispatcher dispatcher;
	public ShipControls shipControls;
	/// <summary>
	/// Time source for Update's due check and the clock reset at game start, while
	/// AddOrExecuteEvent and ProcessPostponedEvent read gameController.clock instead.
	/// </summary>
	public GameClock clock;
	/// <summary>
	/// Overwritten in Start from the object tagged GameController, so any inspector value is
	/// replaced.
	/// </summary>
	public GameController gameController = null;
	public SpecialAbilitySAController saController = null;
	/// <summary>
	/// Found in Start on the object tagged AttackerShip; NewTargetLockedCommand uses it to change
	/// the lock.
	/// </summary>
	private BeamController beamController = null;

	/// <summary>
	/// Events whose time has not come yet, kept in arrival order rather than time order. The list
	/// is created in Start, filled by AddOrExecuteEvent, drained by Update and emptied when a new
	/// game starts.
	/// </summary>
	public List<PostponedEvent> postponedEvents = null;

	/// <summary>
	/// Cache for FighterLaunchCommand: the last launcher name looked up and what GameObject.Find
	/// returned for it. A run of launches from one launcher searches the scene only once, because
	/// the lookup is repeated only when the name changes.
	/// </summary>
	private string fighterLaunchCommandLauncherName = string.Empty;
	private GameObject fighterLaunchCommandLauncherObject = null;
	/// <summary>
	/// Same name-keyed cache, used by SidelinerFighterSpawnCommand.
	/// </summary>
	private string sidelinerFighterGroupName = string.Empty;
	private GameObject sidelinerFighterGroup = null;

	/// <summary>
	/// Shown while the other player is disconnected and hidden again on reconnect.
	/// </summary>
	public GameObject playerDisconnectedMenu = null;

	/// <summary>
	/// Copied into shipControls.defenderDelay each time ForwardEvent starts a game.
	/// </summary>
	public float defenderDelay = 3f;

	/// <summary>
	/// Routes every queued event except ship moves. A non-negative distance from now to triggerAt
	/// runs the event at once, so on-time or late events never wait a frame. Anything else waits in
	/// postponedEvents until Update finds it due.
	/// </summary>
	private void AddOrExecuteEvent(PostponedEvent gameEvent)
	{
		if (gameController.clock.GetNow().Distance(gameEvent.triggerAt) >= 0)
		{// If now is greater than trigger - play it right away
			ProcessPostponedEvent(gameEvent);

		}
		else
		{//Otherwise postpone it
			postponedEvents.Add(gameEvent);
		}
	}

	/* Use this for initialization */
	void Start () {
		// Events can be queued only after Start has run, since this is where the list comes into
		// being.
		postponedEvents = new List<PostponedEvent>();

		// The scene must hold objects tagged GameController and AttackerShip; if either is
		// missing, GetComponent is called on null and Start throws.
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		beamController = GameObject.FindGameObjectWithTag ("AttackerShip").GetComponent<BeamController>();
	}

	void OnEnable()
	{
		//Tell our 'OnLevelFinishedLoading' function to start listening for a scene change as soon as this script is enabled.
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	void OnDisable()
	{
		//Tell our 'OnLevelFinishedLoading' function to stop listening for a scene change as soon as this script is disabled.
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

	/// <summary>
	/// Announces readiness to the other side after every scene load, except in single player. Each
	/// load sends a fresh guid, leaves the role open as Whatever and carries the saved battle plan.
	/// </summary>
	void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
	{
		if (gameController.singlePlayer) {
			return;
		}
		string guid = Guid.NewGuid().ToString();
		ReadyToPlayEvent startEvent = new ReadyToPlayEvent();
		startEvent.roleType = ReadyToPlayEvent.Role.Whatever;
		startEvent.guid = guid;
		PopulateBattlePlan(startEvent);
		dispatcher.DispatchEvent(MyMessageType.ClientReady, startEvent);
	}

	/// <summary>
	/// Flattens the battle plan saved in InterSceneDataTransfer into int arrays for the ready
	/// message. bosses keeps the plan's order. defenders, one list per boss group, becomes two
	/// parallel arrays in which unitBoss[i] is the group index of units[i]. For example, defenders
	/// [[2, 5], [7]] gives units [2, 5, 7] and unitBoss [0, 0, 1]; an empty group adds nothing to
	/// either array.
	/// </summary>
	public void PopulateBattlePlan(ReadyToPlayEvent startEvent)
	{
		//At this point, the attack/defense should already by saved
		InterSceneDataTransfer dt = GameObject.FindGameObjectWithTag("InterSceneDataTransfer").GetComponent<InterSceneDataTransfer>();

		//Serialize the bosses.
		int index = 0;
		startEvent.bosses = new int[dt.battlePlan.bosses.Count];
		foreach(GameController.BossType b in dt.battlePlan.bosses)
		{
			startEvent.bosses[index++] = (int)b;
		}

		//Then the just deployables event...
		List<int> units = new List<int>();
		List<int> unitsImpactOn = new List<int>();
		for(int bossGroup=0;bossGroup<dt.battlePlan.defenders.Count; ++bossGroup)
		{
			foreach(GameController.DeployableUnitType t in dt.battlePlan.defenders[bossGroup])
			{
				units.Add ((int)t);
				unitsImpactOn.Add (bossGroup);
			}
		}

		startEvent.units = units.ToArray();
		startEvent.unitBoss = unitsImpactOn.ToArray ();
	}

	// Update is called once per frame
	void Update () {
		// Now is read once per frame, so every due check in this pass compares against the same
		// time.
		Timestamp now = clock.GetNow();
		// count tracks the expected size after each removal. A logged mismatch means that
		// processing an event changed the list in some other way. The loop itself reads the live
		// Count, so entries appended meanwhile are still checked in this pass.
		int count = postponedEvents.Count;
		for(int index=0;index<postponedEvents.Count;++index)
		{
			if (count != postponedEvents.Count)
				Debug.Log ("Count changed!");
			PostponedEvent gameEvent = postponedEvents[index];
			//Compare to do the processing faster.
			if(gameEvent.triggerAt.CompareTo(now) < 0)
			{
				// Only events strictly earlier than now are due here, while AddOrExecuteEvent also
				// runs on-time ones. Removal comes after processing, so if a handler throws, its
				// entry stays in the list and is tried again next frame.
				ProcessPostponedEvent(gameEvent);
				postponedEvents.RemoveAt(index);
				--count;
				// Stepping back keeps the index on the element that slid into the freed slot. With
				// [A, B] and A due, index goes from 0 to -1 and back to 0, so B is checked next.
				--index;
			}
		}
	}

	public void ProcessPostponedEvent(PostponedEvent postponedEvent)
	{
		// delta is the distance from now to triggerAt and is handed to handlers along with the
		// event. Several cases below compute the same value inline instead of using delta.
		float delta = gameController.clock.GetNow().Distance(postponedEvent.triggerAt);
		switch(postponedEvent.eventType)
		{
		// The object named in the event is looked up and handed to the ship's own
		// CollisionHandler, so the hit is resolved on this side; if the object is already gone,
		// only a log line results.
		case LOCAL_SHIP_HIT:
			ShipHitEvent shipHitEvent = (ShipHitEvent)postponedEvent.actualEvent;
			GameObject collisionObject = GameObject.Find(shipHitEvent.objectName);
			if(collisionObject != null)
			{
				((shipControls)).transform.gameObject.GetComponent<CollisionHandler>().HandleCollision(collisionObject);
			}
			else
			{
				Debug.Log("Fail to get object that hit the ship - " + shipHitEvent.objectName);
			}
			break;
		// Deploys through gameController with the sender's unit type, position, seed and extra
		// parameters, plus delta.
		case MyMessageType.DeployDefenderUnitClientEvent:
			DeployDefenderUnit defenderEvent = (DeployDefenderUnit)postponedEvent.actualEvent;
			Debug.Log("Deploy " + defenderEvent.unitType + " unit with seed:" + defenderEvent.groupSeed);
			gameController.DeployDefenderUnit(defenderEvent.unitType, defenderEvent.unitPosition, defenderEvent.groupSeed, true, delta, defenderEvent.extraParams);
			break;
		// Fires the main gun once from the sent ship position with the sent seed, so both sides
		// use the same seed.
		case MyMessageType.ShotsFiredClientEvent:
			ShotsFiredEvent shotsFiredEvent = (ShotsFiredEvent)postponedEvent.actualEvent;
			shipControls.FireMainGunOnce(shotsFiredEvent.shipPosition, shotsFiredEvent.shotSeed, delta);
			break;
		// Both the named object and its hitter must still exist; if either is missing, processing
		// ends with a log. RequireReceiver makes Unity report an error if nothing on
		// collisionObject handles HandleCollision.
		case LOCAL_OBJECT_HIT:
			ObjectHitEvent objectHitEvent = (ObjectHitEvent)postponedEvent.actualEvent;
			collisionObject = GameObject.Find(objectHitEvent.objectName);
			if(collisionObject == null)
			{
				Debug.Log("Fail to get attacker projectile - " + objectHitEvent.objectName);
				return;
			}
			GameObject hitBy = GameObject.Find(objectHitEvent.hitByName);
			if(hitBy == null)
			{
				Debug.Log("Fail to get attacker target - " + objectHitEvent.hitByName);
				return;
			}
			collisionObject.SendMessage("HandleCollision", hitBy, SendMessageOptions.RequireReceiver);
			break;
		// The boss is spawned first and then found by its Boss tag to receive the sent local
		// position. FindGameObjectWithTag returns a single tagged object, so the new boss needs to
		// be the only one with that tag.
		case LOCAL_SPAWN_BOSS:
			SpawnBoss spawnBossEvent = (SpawnBoss)postponedEvent.actualEvent;
			gameController.SpawnBoss(spawnBossEvent.bossType);
			GameObject bossObject = GameObject.FindGameObjectWithTag("Boss");
			bossObject.transform.localPosition = spawnBossEvent.worldRelativePosition;
			break;
		case LOCAL_POWER_UP_COLLECTED:
			PowerUpCollected powerUpCollectedEvent = (PowerUpCollected)postponedEvent.actualEvent;
			GameObject powerupGameObject = GameObject.Find(powerUpCollectedEvent.powerupGameobjectName);
			// The powerup may already be gone on this side.
			if (powerupGameObject == null)
				break;
			PowerupActivationController pac = powerupGameObject.GetComponent<PowerupActivationController>();
			pac.PowerupCollected();
			break;
		// Splits each signed speed into a magnitude and a direction: a speedx of -2.5 becomes
		// speedX 2.5 and dirX -1. A speed of zero gives a direction of 1, because Mathf.Sign
		// returns 1 for zero.
		case LOCAL_POWERUP_SPAWNED:
			PowerupSpawned powerupSpawnedEvent = (PowerupSpawned)postponedEvent.actualEvent;
			PowerupMovementController pmc = gameController.GetComponent<PowerupSpawner>().SpawnPowerup(powerupSpawnedEvent.name, powerupSpawnedEvent.position, powerupSpawnedEvent.powerupType);
			pmc.speedX = Mathf.Abs(powerupSpawnedEvent.speedx);
			pmc.speedY = Mathf.Abs(powerupSpawnedEvent.speedy);
			pmc.dirX = (int)Mathf.Sign(powerupSpawnedEvent.speedx);
			pmc.dirY = (int)Mathf.Sign(powerupSpawnedEvent.speedy);
			break;
		// Shoot receives a BulletSpawnData built from the sent seed and the elapsed time.
		// DontRequireReceiver lets a found object without Shoot pass silently.
		case LOCAL_FIRE_DEFENDER_WEAPON:
			FireDefenderWeapon fireDefenderWeapon = (FireDefenderWeapon)postponedEvent.actualEvent;
			GameObject go = GameObject.Find(fireDefenderWeapon.unitName);
			// The unit may already be gone on this side (destroyed before its relayed shot is due).
			if (go != null)
				go.SendMessage("Shoot", new BulletSpawnData(fireDefenderWeapon.bulletSeed, gameController.clock.GetNow().Distance(postponedEvent.triggerAt)), SendMessageOptions.DontRequireReceiver) ;
			break;
		// Both ability kinds go through saController with the elapsed time. The sender reaches
		// these cases too, because its SendEventToOthers queues the command locally.
		case MyMessageType.SpecialAbilityCommand:
			SpecialAbilityCommand specialAbilityCommand = (SpecialAbilityCommand)postponedEvent.actualEvent;
			saController.UseSA (specialAbilityCommand, gameController.clock.GetNow().Distance(postponedEvent.triggerAt));
			break;
		case MyMessageType.BossAbilityCommand:
			BossAbilityCommand bossAbilityCommand = (BossAbilityCommand)postponedEvent.actualEvent;
			saController.UseBossAbility (bossAbilityCommand, gameController.clock.GetNow().Distance(postponedEvent.triggerAt));
			break;
		// Detonate gets the sent position and the bomb's own name; a bomb that is already gone is
		// skipped without a log.
		case MyMessageType.DetonateStrongbombCommand:
			DetonateStrongBomb detonateBombEvent = (DetonateStrongBomb)postponedEvent.actualEvent;
			GameObject sb = GameObject.Find(detonateBombEvent.sbName);
			if (sb != null) {
				sb.GetComponent<StrongbombController>().Detonate(detonateBombEvent.position, detonateBombEvent.sbName);
			}
			break;
		// The launcher comes from the name cache. SpawnFighter gets the sent position, rotation
		// and unit name.
		case MyMessageType.FighterLaunchCommand:
			FighterLaunched fighterLaunchedEvent = (FighterLaunched)postponedEvent.actualEvent;
			if(fighterLaunchCommandLauncherName != fighterLaunchedEvent.launcherName)
			{
				fighterLaunchCommandLauncherObject = GameObject.Find(fighterLaunchedEvent.launcherName);
				fighterLaunchCommandLauncherName = fighterLaunchedEvent.launcherName;
			}
			if (fighterLaunchCommandLauncherObject != null)
			{
				fighterLaunchCommandLauncherObject.GetComponent<AircraftLauncherController>().SpawnFighter(fighterLaunchedEvent.position, fighterLaunchedEvent.rotation, fighterLaunchedEvent.unitName);
			}
			else
			{
				Debug.Log("Could not find fighter launcher with name:" + fighterLaunchedEvent.launcherName);
			}
			break;
		// Turn runs with the elapsed time first, and only then is the fighter placed at the
		// position carried in the message.
		case MyMessageType.FighterTurnCommand:
			FighterTurn fighterTurn = (FighterTurn)postponedEvent.actualEvent;
			GameObject fighterObject = GameObject.Find(fighterTurn.unitName);
			if(fighterObject != null)
			{
				FighterController fc = fighterObject.GetComponent<FighterController>();
				fc.Turn(fighterTurn.direction, fighterTurn.angle, gameController.clock.GetNow().Distance(postponedEvent.triggerAt));
				fighterObject.transform.position = fighterTurn.position;
			}
			break;
		// Uses the same cache pattern as the launcher case; DoSpawnPlane gets the depth, the side
		// and the elapsed time.
		case MyMessageType.SidelinerFighterSpawnCommand:
			SpawnSidelinerFighter sidelinerFighter = (SpawnSidelinerFighter)postponedEvent.actualEvent;
			if(sidelinerFighterGroupName != sidelinerFighter.launcherName)
			{
				sidelinerFighterGroup = GameObject.Find(sidelinerFighter.launcherName);
				sidelinerFighterGroupName = sidelinerFighter.launcherName;
			}
			if (sidelinerFighterGroup != null)
			{
				sidelinerFighterGroup.GetComponent<SidelinerController>().DoSpawnPlane(sidelinerFighter.zPosition, sidelinerFighter.spawnOnLeft, gameController.clock.GetNow().Distance(postponedEvent.triggerAt));
			}
			else
			{
				Debug.Log("Could not find sideliner fighter launcher with name:" + sidelinerFighter.launcherName);
			}
			break;
		case MyMessageType.MiniShootersFireCommand:
			MiniShootersFireCommand miniShootersFireCommand = (MiniShootersFireCommand)postponedEvent.actualEvent;
			GameObject miniShooter = GameObject.Find(miniShootersFireCommand.launcherName);
			if (miniShooter != null)
			{
				miniShooter.GetComponent<MiniShooterController>().Shoot(miniShootersFireCommand.position, miniShootersFireCommand.seed);
			}
			else
			{
				Debug.Log("Could not find mini shooter fighter with name:" + miniShootersFireCommand.launcherName);
			}
			break;
		// The Buldog is found by its tag, not by launcherName, which appears only in the log line.
		// SpawnBullet gets delta along with the sent seed, rotation and position.
		case MyMessageType.BuldogFireCommand:
			BuldogFireCommand buldogFireCommand = (BuldogFireCommand)postponedEvent.actualEvent;
			GameObject buldog = GameObject.FindGameObjectWithTag("Buldog");
			if (buldog != null)
			{
				buldog.GetComponent<BuldogController>().SpawnBullet(delta, buldogFireCommand.seed, buldogFireCommand.rotation, buldogFireCommand.position);
			}
			else
			{
				Debug.Log("Could not find buldog:" + buldogFireCommand.launcherName);
			}
			break;
		// Applies the damage value carried in the message to the named object's VulnerableObject.
		case MyMessageType.LaserDamageAppliedCommand:
			LaserDamageApplied laserDamageApplied = (LaserDamageApplied)postponedEvent.actualEvent;
			GameObject target = GameObject.Find(laserDamageApplied.objectName);
			if (target != null)
			{
				target.GetComponent<VulnerableObject>().TakeDamage(laserDamageApplied.damage);
			}
			else
			{
				Debug.Log("Could not find " + laserDamageApplied.objectName + " to apply laser damage");
			}
			break;
		// activeValue true starts main fire and false stops it, both with the elapsed time.
		// Whichever weapon currentWeaponry holds at that moment receives the call.
		case MyMessageType.LaserGunActivationCommand:
			LaserGunActivation laserGunActivation = (LaserGunActivation)postponedEvent.actualEvent;
			if (laserGunActivation.activeValue)
				shipControls.currentWeaponry.ShootMain(Vector3.zero, string.Empty, true, gameController.clock.GetNow().Distance(postponedEvent.triggerAt));
			else
				shipControls.currentWeaponry.StopShootMain(Vector3.zero, true, gameController.clock.GetNow().Distance(postponedEvent.triggerAt));
			break;
		// An empty name clears the lock by passing null. A name that can no longer be found also
		// passes null, after a log line.
		case MyMessageType.NewTargetLockedCommand:
			NewTargetLocked newTargetLocked = (NewTargetLocked)postponedEvent.actualEvent;
			GameObject locked;
			if (newTargetLocked.targetName == string.Empty)
				locked = null;
			else
			{
				locked = GameObject.Find (newTargetLocked.targetName);
				if (locked == null)
					Debug.Log ("Target " + newTargetLocked.targetName + " already dided on defender side");
			}
			beamController.LockTargetOnObject (locked, gameController.clock.GetNow().Distance(postponedEvent.triggerAt));
			break;
		// Runs ObjectDestroyed on the named unit's VulnerableObject; a unit missing here is only
		// logged.
		case MyMessageType.UnitDestroyedCommand:
			UnitDestroyed unitDestroyed = (UnitDestroyed)postponedEvent.actualEvent;
			GameObject destroyedUnit = GameObject.Find(unitDestroyed.objectName);
			if (destroyedUnit != null)
			{
				destroyedUnit.GetComponent<VulnerableObject>().ObjectDestroyed();
			}
			else
			{
				Debug.Log ("Destroyed unit not found!");
			}
			break;
		// Each branch turns the old weapon off before swapping it out and then turns the new one
		// on. A value that matches none of the three constants leaves the weapon as it is.
		case MyMessageType.WeaponSwitchCommand:
			SwitchWeapon switchWeapon = (SwitchWeapon)postponedEvent.actualEvent;
			if (switchWeapon.weapon == SwitchWeapon.GUNS) {
				shipControls.currentWeaponry.SwitchWeaponOff ();
				shipControls.currentWeaponry = shipControls.guns;
				shipControls.currentWeaponry.SwitchWeaponOn ();
			} else if (switchWeapon.weapon == SwitchWeapon.LASER) {
				shipControls.currentWeaponry.SwitchWeaponOff ();
				shipControls.currentWeaponry = shipControls.laserGun;
				shipControls.currentWeaponry.SwitchWeaponOn ();

			} else if (switchWeapon.weapon == SwitchWeapon.BEAM) {
				shipControls.currentWeaponry.SwitchWeaponOff ();
				shipControls.currentWeaponry = shipControls.selfTargetingBeam;
				shipControls.currentWeaponry.SwitchWeaponOn ();
			}
			break;
		// The boss and unit lists are stamped with the current time when queued, and both are
		// applied through gameController.
		case MyMessageType.BossesListCommand:
			Debug.Log("And applying info");
			BossesList bossesList = (BossesList)postponedEvent.actualEvent;
			gameController.worldMover.SelectBosses(bossesList);
			break;
		case MyMessageType.UnitListCommand:
			UnitsAvailable unitsAvailable = (UnitsAvailable)postponedEvent.actualEvent;
			gameController.UpdateDeployables(unitsAvailable);
			break;
		// Any code without a case is logged with MsgType.Highest subtracted and otherwise ignored.
		default://10+47 is start
			Debug.Log("Ignoring - myCode -> " + (postponedEvent.eventType-MsgType.Highest));
			break;
		}
	}

	/*
	 * This is how we actually enqueue events, ie, at what trigger time we want them to be played.
	 */
	public void EnemyResigned(Resign resignMessage)
	{
		// A forfeit marks the network controller's final round before the quit actions run, so the
		// flag is already set when they run; they receive false and the forfeit flag.
		Debug.Log ("Enemy resigned");
		if (resignMessage.forfeitMatch) {
			gameController.networkController.finalRound = true;
		}
		gameController.PerformGameQuitActions(false, resignMessage.forfeitMatch);
	}

	/// <summary>
	/// Each overload below follows one pattern: wrap the event, use its effectiveTime as the
	/// trigger and tag it with the code ProcessPostponedEvent expects. Hits, boss spawns, power-ups
	/// and defender shots use the LOCAL_ codes; the rest reuse their network message code.
	/// </summary>
	public void EnqueueEventForLater(ShipHitEvent gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = LOCAL_SHIP_HIT;
		AddOrExecuteEvent(postponedEvent);
	}

	public void EnqueueEventForLater(ObjectHitEvent gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = LOCAL_OBJECT_HIT;
		AddOrExecuteEvent(postponedEvent);
	}

	public void EnqueueEventForLater(SpawnBoss gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = LOCAL_SPAWN_BOSS; 
		AddOrExecuteEvent(postponedEvent);
	}

	public void EnqueueEventForLater(PowerUpCollected gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = LOCAL_POWER_UP_COLLECTED;
		AddOrExecuteEvent(postponedEvent);

	}

	public void EnqueueEventForLater(PowerupSpawned gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = LOCAL_POWERUP_SPAWNED;
		AddOrExecuteEvent(postponedEvent);
	}

	public void EnqueueEventForLater(FireDefenderWeapon gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = LOCAL_FIRE_DEFENDER_WEAPON;
		AddOrExecuteEvent(postponedEvent);
	}

	public void EnqueueEventForLater(SpecialAbilityCommand gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = MyMessageType.SpecialAbilityCommand;
		AddOrExecuteEvent(postponedEvent);
	}

	public void EnqueueEventForLater(BossAbilityCommand gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = MyMessageType.BossAbilityCommand;
		AddOrExecuteEvent(postponedEvent);
	}

	public void EnqueueEventForLater(ShipMovedEvent shipMovedEvent)
	{
		// Ship movement skips postponedEvents and goes straight to shipControls.AddEvent.
		shipControls.AddEvent(shipMovedEvent);
	}

	public void EnqueueEventForLater(DetonateStrongBomb gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = MyMessageType.DetonateStrongbombCommand;
		AddOrExecuteEvent(postponedEvent);
	}

	public void EnqueueEventForLater(FighterLaunched gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = MyMessageType.FighterLaunchCommand;
		AddOrExecuteEvent(postponedEvent);
	}

	public void EnqueueEventForLater(FighterTurn gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = MyMessageType.FighterTurnCommand;
		AddOrExecuteEvent(postponedEvent);
	}

	public void EnqueueEventForLater(SpawnSidelinerFighter gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = MyMessageType.SidelinerFighterSpawnCommand;
		AddOrExecuteEvent(postponedEvent);
	}

	public void EnqueueEventForLater(MiniShootersFireCommand gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = MyMessageType.MiniShootersFireCommand;
		AddOrExecuteEvent(postponedEvent);
	}

	public void EnqueueEventForLater(BuldogFireCommand gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = MyMessageType.BuldogFireCommand;
		AddOrExecuteEvent(postponedEvent);
	}

	public void EnqueueEventForLater(LaserDamageApplied gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = MyMessageType.LaserDamageAppliedCommand;
		AddOrExecuteEvent(postponedEvent);
	}

	public void EnqueueEventForLater(LaserGunActivation gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = MyMessageType.LaserGunActivationCommand;
		AddOrExecuteEvent(postponedEvent);
	}

	public void EnqueueEventForLater(NewTargetLocked gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = MyMessageType.NewTargetLockedCommand;
		AddOrExecuteEvent(postponedEvent);
	}

	public void EnqueueEventForLater(UnitDestroyed gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = MyMessageType.UnitDestroyedCommand;
		AddOrExecuteEvent(postponedEvent);
	}



	public void EnqueueEventForLater(ShotsFiredEvent gameEvent)
	{

		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = MyMessageType.ShotsFiredClientEvent;
		AddOrExecuteEvent(postponedEvent);
	}

	public void EnqueueEventForLater(DeployDefenderUnit gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = MyMessageType.DeployDefenderUnitClientEvent;
		AddOrExecuteEvent(postponedEvent);
	}

	public void EnqueueEventForLater(SwitchWeapon gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = gameEvent.effectiveTime;
		postponedEvent.eventType = MyMessageType.WeaponSwitchCommand;
		AddOrExecuteEvent(postponedEvent);
	}

	public void EnqueueEventForLater(BossesList gameEvent)
	{
		Debug.Log("Now into enqueue for later BossesList : " + gameEvent.bosses.Length);
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		// This event and the units list carry no effectiveTime here; both are stamped with clock's
		// current time instead.
		postponedEvent.triggerAt = clock.GetNow();
		postponedEvent.eventType = MyMessageType.BossesListCommand;
		AddOrExecuteEvent(postponedEvent);
	}

	public void EnqueueEventForLater(UnitsAvailable gameEvent)
	{
		PostponedEvent postponedEvent = new PostponedEvent();
		postponedEvent.actualEvent = gameEvent;
		postponedEvent.triggerAt = clock.GetNow();
		postponedEvent.eventType = MyMessageType.UnitListCommand;
		AddOrExecuteEvent(postponedEvent);
	}




	/// <summary>
	/// Starts a round when the game-started message arrives. Score slot 1 is reset in the final
	/// round and slot 0 otherwise. The role picks the window layout, the music and whether the
	/// player steers the ship. The clock is reset to the sent start time only after the old queue
	/// is cleared, and gameRunning is set last.
	/// </summary>
	public void ForwardEvent(GameStartedEvent gameStartedEvent)
	{
		if(gameController.networkController.finalRound)
		{
			gameController.gameScore[1] = new GameController.GameScore();
		}
		else
		{
			gameController.gameScore[0] = new GameController.GameScore();
		}

		if(gameStartedEvent.roleType == GameStartedEvent.Role.Attacker)
		{
			gameController.UpdateWindowConfiguration(GameController.WindowConfigurationType.Attacker);
			gameController.audioController.SwitchMusic(AudioController.MusicType.Level1, true);
			shipControls.shipControlledByPlayer = true;
		}
		else
		{
			gameController.UpdateWindowConfiguration(GameController.WindowConfigurationType.Defender);
			gameController.audioController.SwitchMusic(AudioController.MusicType.Level2, true);
			shipControls.shipControlledByPlayer = false;
		}
		gameController.GetComponent<EndGameSequence>().FaderTransparent();
		// Events still waiting from the last round belong to the old clock: they are dropped.
		postponedEvents.Clear();
		clock.Reset(gameStartedEvent.startMinutes, gameStartedEvent.startSeconds);
		shipControls.defenderDelay = defenderDelay;
		gameController.endGameReportController.gameObject.SetActive(false);
		gameController.gameRunning = true;
	}

	/*
	 * Here we actually send events to other players, so they can process these gameEvents.
	 */
	public void SendEventToOthers(ShipMovedEvent eventToSend)
	{
		// The overloads below pass the event to the dispatcher with its network code. Some of them
		// also queue the event locally.
		dispatcher.DispatchEvent(MyMessageType.ShipMovedClientEvent, eventToSend);
	}

	public void SendEventToOthers(ShotsFiredEvent eventToSend)
	{
		dispatcher.DispatchEvent(MyMessageType.ShotsFiredClientEvent, eventToSend);
	}
	
	public void SendEventToOthers(DeployDefenderUnit eventToSend)
	{
		dispatcher.DispatchEvent(MyMessageType.DeployDefenderUnitClientEvent, eventToSend);
	}

	public void SendEventToOthers(ObjectHitEvent objectHitEvent)
	{
		dispatcher.DispatchEvent(MyMessageType.ObjectHitClientEvent, objectHitEvent);
	}

	public void SendEventToOthers(ShipHitEvent shipHitEvent)
	{
		dispatcher.DispatchEvent(MyMessageType.ShipHitClientEvent, shipHitEvent);
	}

	public void SendEventToOthers(SpawnBoss spawnBossEvent)
	{
		dispatcher.DispatchEvent(MyMessageType.SpawnBossCommand, spawnBossEvent);
	}

	public void SendEventToOthers(PowerUpCollected gameEvent)
	{
		dispatcher.DispatchEvent(MyMessageType.PowerUpCollectedCommand, gameEvent);
	}

	public void SendEventToOthers(PowerupSpawned gameEvent)
	{
		dispatcher.DispatchEvent(MyMessageType.PowerUpSpawnedCommand, gameEvent);
	}

	public void SendEventToOthers(FireDefenderWeapon gameEvent)
	{
		dispatcher.DispatchEvent(MyMessageType.DefenderShotFiredCommand, gameEvent);
	}

	public void SendEventToOthers(SpecialAbilityCommand gameEvent)
	{
		// Queued locally before sending, so the sender's own ability runs through the same timed
		// path as the receiver's.
		EnqueueEventForLater (gameEvent);
		dispatcher.DispatchEvent(MyMessageType.SpecialAbilityCommand, gameEvent);
	}

	public void SendEventToOthers(BossAbilityCommand gameEvent)
	{
		EnqueueEventForLater (gameEvent);
		dispatcher.DispatchEvent(MyMessageType.BossAbilityCommand, gameEvent);
	}

	public void SendEventToOthers(DetonateStrongBomb gameEvent)
	{
		// Here the message goes out before the event is queued locally. Since AddOrExecuteEvent
		// may run an event at once, this order decides whether the detonation happens before or
		// after the send.
		dispatcher.DispatchEvent(MyMessageType.DetonateStrongbombCommand, gameEvent);
		EnqueueEventForLater(gameEvent);
	}

	public void SendEventToOthers(FighterLaunched gameEvent)
	{
		EnqueueEventForLater(gameEvent);
		dispatcher.DispatchEvent(MyMessageType.FighterLaunchCommand, gameEvent);
	}

	public void SendEventToOthers(FighterTurn gameEvent)
	{
		EnqueueEventForLater(gameEvent);
		dispatcher.DispatchEvent(MyMessageType.FighterTurnCommand, gameEvent);
	}

	public void SendEventToOthers(SpawnSidelinerFighter gameEvent)
	{
		// Dispatches first and then queues locally, the same order as the strongbomb case.
		dispatcher.DispatchEvent(MyMessageType.SidelinerFighterSpawnCommand, gameEvent);
		EnqueueEventForLater(gameEvent);
	}

	public void SendEventToOthers(MiniShootersFireCommand gameEvent)
	{
		EnqueueEventForLater(gameEvent);
		dispatcher.DispatchEvent(MyMessageType.MiniShootersFireCommand, gameEvent);
	}

	public void SendEventToOthers(BuldogFireCommand gameEvent)
	{
		EnqueueEventForLater(gameEvent);
		dispatcher.DispatchEvent(MyMessageType.BuldogFireCommand, gameEvent);
	}

	public void SendEventToOthers(LaserDamageApplied gameEvent)
	{
		dispatcher.DispatchEvent(MyMessageType.LaserDamageAppliedCommand, gameEvent);
	}

	public void SendEventToOthers(LaserGunActivation gameEvent)
	{
		dispatcher.DispatchEvent(MyMessageType.LaserGunActivationCommand, gameEvent);
	}

	public void SendEventToOthers(NewTargetLocked gameEvent)
	{
		dispatcher.DispatchEvent(MyMessageType.NewTargetLockedCommand, gameEvent);
	}

	public void SendEventToOthers(UnitDestroyed gameEvent)
	{
		dispatcher.DispatchEvent(MyMessageType.UnitDestroyedCommand, gameEvent);
	}

	public void SendEventToOthers(SwitchWeapon gameEvent)
	{
		dispatcher.DispatchEvent(MyMessageType.WeaponSwitchCommand, gameEvent);
	}

	public void SendEventToOthers(Resign gameEvent)
	{
		// Sent only, with no local copy queued.
		dispatcher.DispatchEvent(MyMessageType.ResignCommand, gameEvent);
	}
	    
	public void SendEventToOthers(UnitsAvailable gameEvent)
	{
	    dispatcher.DispatchEvent(MyMessageType.UnitListCommand, gameEvent);
	}

	public void OtherPlayerDisconnected()
	{
		// Pauses play and shows the menu only while a game is running, so a disconnect after the
		// game has ended changes nothing.
		if(gameController.gameRunning)
		{
			gameController.gameRunning = false;
			playerDisconnectedMenu.SetActive(true);
		}
	}

	public void PlayerReconnected()
	{
		// Resumes and hides the menu unconditionally, even if no game was running when the
		// disconnect came.
		gameController.gameRunning = true;
		playerDisconnectedMenu.SetActive(false);
	}
}
