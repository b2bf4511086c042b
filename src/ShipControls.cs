/*
 * Controls one ship in either of two modes. When shipControlledByPlayer is set, Update reads input
 * to move the ship inside a clamped area, switch and fire weapons, and send ShipMovedEvent,
 * SwitchWeapon and ShotsFiredEvent events to the other peers. Otherwise, AddEvent queues incoming
 * ShipMovedEvents, and each frame Update takes at most one due event and sets a source and a
 * target, which InterpolateMovement blends between over defenderDelay seconds. Start takes the
 * three weapons from components on the same object and selects the guns. Reset restores the guns
 * as the weapon and the ship's start pose.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipControls : MonoBehaviour
{
    public enum WeaponType
    {
        PewPewGun,
        LaserGun,
        SelfTargetingBeam
    }

    public float powerupChanceMultiplier = 0.25f;
    public bool _shipControlledByPlayer;
    public bool shipControlledByPlayer
    {
        get{return _shipControlledByPlayer;}
        set
        {
            _shipControlledByPlayer = value;
        }
    }

    /// <summary>
    /// Bounds for x and for z: miny and maxy clamp the z axis, not y.
    /// </summary>
    public float minx;
    public float maxx;
    public float miny;
    public float maxy;

    /// <summary>
    /// Holds one of the three weapon fields below; switching turns the old weapon off before
    /// turning the new one on.
    /// </summary>
    public ShootingInterface currentWeaponry;
    public ShootingInterface guns;
    public ShootingInterface laserGun;
    public ShootingInterface selfTargetingBeam;

    public Dictionary<PowerupActivationController.PowerupType, float> powerupStates = new Dictionary<PowerupActivationController.PowerupType, float>();

    public Vector3 lastSentPosition = new Vector3(-1000,-1000,-1000); //Set it to a unreachable position to force the ship to send its first packet
    public float minDistanceToSend = .2f;

    public Timestamp lastSendTime;
    public float minTimeToSend = .25f;

    private GameClock clock;
    private EventCore eventCore;
    private GameController gameController;

    /// <summary>
    /// Filled by AddEvent only while the ship is not player-controlled.
    /// </summary>
    public List<ShipMovedEvent> queuedEvents = new List<ShipMovedEvent>();
    public float defenderDelay;
    /// <summary>
    /// Builds shot seeds and advances only when a shot is reported fired, so each fired shot gets a
    /// distinct seed.
    /// </summary>
    public int intSequence = 0;

    private Vector3 initialPosition;
    private Quaternion initialRotation;

    void Start () 
    {
        guns = GetComponent<PewPewGun>();
        laserGun = GetComponent<LaserGun>();
        selfTargetingBeam = GetComponent<BeamController>();

        if (currentWeaponry != null)
        {
            currentWeaponry.SwitchWeaponOff();
        }
        currentWeaponry = guns;
        currentWeaponry.SwitchWeaponOn();

        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        clock = gameController.GetComponent<GameClock>();

        eventCore = GameObject.FindGameObjectWithTag("EventCore").GetComponent<EventCore>();

        lastSendTime = clock.GetNow();

        // Saved after the first frame's setup so that Reset can return the ship to where it
        // started.
        initialPosition = transform.position;
        initialRotation = transform.rotation;
    }

    public void Reset()
    {
        guns.Reset();
        laserGun.Reset();
        selfTargetingBeam.Reset();

        if (currentWeaponry != null)
        {
            currentWeaponry.SwitchWeaponOff();
        }
        powerupStates.Clear();
        currentWeaponry = guns;
        currentWeaponry.SwitchWeaponOn();
        transform.position = initialPosition;
        transform.rotation = initialRotation;
        GetComponent<CollisionHandler>().Reset();
        // Clearing sourceTime stops any remote interpolation in progress.
        sourceTime = null;
        targetTime = null;
    }

    void Update () 
    {
        if (!gameController.gameRunning)
        {
            return;
        }
        
        if (Input.GetKeyDown(KeyCode.M))
        {
            // Toggles slow motion between full speed and 5% speed.
            if (Time.timeScale == 1)
            {
                Time.timeScale = 0.05f;
            }else{
                Time.timeScale = 1f;
            }
        }

        if (Input.GetKeyDown(KeyCode.LeftAlt) || Input.GetKeyDown(KeyCode.RightAlt))
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
        else if (Input.GetKeyUp(KeyCode.LeftAlt) || Input.GetKeyUp(KeyCode.RightAlt))
        {
            // Releasing Alt hands the cursor back to the current window configuration.
            gameController.UpdateWindowConfiguration(gameController.windowConfigurationType);
        }


        if (shipControlledByPlayer)
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                if (currentWeaponry != guns)
                {
                    // Each switch is announced before it is applied locally, and only if the
                    // chosen weapon is not already the current one.
                    var e = new SwitchWeapon();
                    e.effectiveTime = clock.GetNow();
                    e.weapon = SwitchWeapon.GUNS;
                    gameController.eventCore.SendEventToOthers(e);

                    currentWeaponry.SwitchWeaponOff();
                    currentWeaponry = guns;
                    currentWeaponry.SwitchWeaponOn();
                }
            }else if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                if (currentWeaponry != laserGun)
                {
                    var e = new SwitchWeapon();
                    e.effectiveTime = clock.GetNow();
                    e.weapon = SwitchWeapon.LASER;
                    gameController.eventCore.SendEventToOthers(e);

                    currentWeaponry.SwitchWeaponOff();
                    currentWeaponry = laserGun;
                    currentWeaponry.SwitchWeaponOn();
                }
            }else if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                if (currentWeaponry != selfTargetingBeam)
                {
                    var e = new SwitchWeapon();
                    e.effectiveTime = clock.GetNow();
                    e.weapon = SwitchWeapon.BEAM;
                    gameController.eventCore.SendEventToOthers(e);

                    currentWeaponry.SwitchWeaponOff();
                    currentWeaponry = selfTargetingBeam;
                    currentWeaponry.SwitchWeaponOn();
                }
            }

            // Axis values are scaled by the real frame time to one unit a frame at 60 frames a
            // second, so speed does not depend on frame rate; slow motion leaves it as it is.
            if (Input.GetAxis("ShipHorizontal") != 0)
			{
				transform.position += new Vector3(Input.GetAxis("ShipHorizontal"),0,0) * 60 * Time.unscaledDeltaTime;
			}

			if (Input.GetAxis("ShipVertical") != 0)
			{
				transform.position += new Vector3(0,0,Input.GetAxis("ShipVertical")) * 60 * Time.unscaledDeltaTime;
			}

            // Clamping after both moves keeps the ship inside the bounds even when the axis input
            // would push it out.
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, minx, maxx), transform.position.y, Mathf.Clamp(transform.position.z, miny, maxy));

            if (MustSendUpdate())
            {
                lastSentPosition = transform.position;
                clock.UpdateWithNow(lastSendTime);
                var gameEvent = new ShipMovedEvent();
                gameEvent.Stamp(lastSendTime, lastSendTime);
                gameEvent.position = lastSentPosition;
                eventCore.SendEventToOthers(gameEvent);
            }


            // Shipp shooting
            if (Input.GetButton("Fire1"))
            {
                var seed = "A-" + intSequence + "-";
                // Called every held frame; whether a shot actually fires, and so whether an event
                // is sent, is decided by the weapon's return value.
                var fired = currentWeaponry.ShootMain(transform.position, seed, false, 0);
                if (fired)
                {
                    var shotsEvent = new ShotsFiredEvent();
                    shotsEvent.effectiveTime = clock.GetNow();
                    shotsEvent.shipPosition = transform.position;
                    shotsEvent.shotSeed = seed;
                    shotsEvent.weaponType = currentWeaponry.GetWeaponType();
                    eventCore.SendEventToOthers(shotsEvent);
                    intSequence++;
                }
            }
            if (Input.GetButtonUp("Fire1"))
            {
                // Releasing the button stops the weapon; this matters for the laser, whose beam
                // stays powered until this call.
                currentWeaponry.StopShootMain(transform.position, false, 0);
            }
            if (Input.GetButton("Fire2"))
            {
                var secondarySeed = "A-" + intSequence + "-";
                if (currentWeaponry.ShootSecondary(transform.position, secondarySeed, false, 0))
                {
                    intSequence++;
                }
            }

        }else{
            ShipMovedEvent evt;
            Timestamp now = clock.GetNow();
            // Only the first event whose time less defenderDelay has passed is taken each frame;
            // later events wait for following frames.
            for(int i = 0; i < queuedEvents.Count; i++)
            {
                evt = queuedEvents[i];
                // The event's effectiveTime is compared with the current clock time against
                // defenderDelay.
                if (evt.effectiveTime.Distance(now) < defenderDelay)
                {
                    sourcePosition = transform.position;
                    sourceTime = evt.effectiveTime.Clone();
                    // The source starts defenderDelay before the event's time, so the blend
                    // reaches the target position at the event's own time.
                    sourceTime.seconds -= defenderDelay;
                    targetPosition = evt.position;
                    targetTime = evt.effectiveTime.Clone();
                    queuedEvents.RemoveAt(i);
                    // The decrement is followed at once by break, so the loop ends after one event
                    // is taken.
                    i--;
                    break;
                }
            }
            InterpolateMovement();
        }
    }

    public void FireMainGunOnce(Vector3 position, string seed, float delta)
    {
        guns.ShootMain(position, seed, true, delta);
    }

    public Vector3 targetPosition;

    public Vector3 sourcePosition;
    [System.NonSerialized]
    public Timestamp sourceTime;
    public Timestamp targetTime;

    public void InterpolateMovement()
    {
        // Null after Reset, before the first event, and once the target time has passed, so the
        // ship then stays where it was last placed.
        if (sourceTime == null)
        {
            return;
        }
        var now = clock.GetNow();
        var seconds = now.Distance(sourceTime);

        // Mathf.Lerp clamps the fraction to 0..1, so the position never overshoots the target even
        // when frames run late.
        transform.position = new Vector3(
            Mathf.Lerp(sourcePosition.x, targetPosition.x, seconds / defenderDelay),
            Mathf.Lerp(sourcePosition.y, targetPosition.y, seconds / defenderDelay),
            Mathf.Lerp(sourcePosition.z, targetPosition.z, seconds / defenderDelay));

        if (now.CompareTo(targetTime) > 0)
        {
            sourceTime = null;
        }
    }

    public void AddEvent(ShipMovedEvent gameEvent)
    {
        if (shipControlledByPlayer)
        {
            // A player-controlled ship is driven by local input, so incoming movement events are
            // dropped.
            return;
        }
        queuedEvents.Add(gameEvent);
    }

    private bool MustSendUpdate()
    {
        // Sends after a move larger than minDistanceToSend once minTimeToSend has passed, or after
        // any move at all once twice that time has passed. Example with the defaults: a 0.1-unit
        // move is held back at 0.3 s but sent after 0.5 s.
        return ((Vector3.Distance(transform.position, lastSentPosition) > minDistanceToSend ) 
                    && (Mathf.Abs(clock.timestamp.Distance(lastSendTime)) > minTimeToSend))
                        || (transform.position != lastSentPosition && (Mathf.Abs(clock.timestamp.Distance(lastSendTime)) > minTimeToSend*2));
    }
}
