/*
 * Defines the numeric message ids and the MessageBase payloads that client and server exchange
 * while joining a match and while playing. Each payload's Serialize writes its fields in a fixed
 * order, and its Deserialize reads them back in that same order using the matching read call, so
 * the two methods of a class must always change together. Most gameplay payloads begin the wire
 * data with an effective time split into whole minutes and float seconds, which code reaches
 * through an effectiveTime property. The id a payload travels under is chosen at each Send and
 * RegisterHandler call, as GameLister does with MyMessageType.JoinedMatch, not by the payload
 * classes.
 */
using UnityEngine;
using UnityEngine.Networking;


/**
 *  This file contains all of the commands dtos and events dtos to be sent in the game.
 */

/**
 * MESSAGE TYPE REGISTRY
 * 
 * Allocated numbers per commands and events.
 */
public class MyMessageType
{
    /// <summary>
    /// Server-side ids run from 252 to 276. Each sits exactly 199 above the client-side id of the
    /// same name: ShipMovedClientEvent 53 pairs with ShipMovedServerEvent 252, and
    /// BuldogFireCommand 77 pairs with BuldogFireEvent 276. Every pair listed keeps this offset.
    /// </summary>
    public const short ShipMovedServerEvent = 252;
    public const short ShotsFiredServerEvent = 253; 
    public const short DeployDefenderUnitServerEvent = 254; 
    public const short ObjectHitServerEvent = 255; 
    public const short ShipHitServerEvent = 256;

    public const short SpawnBossEvent = 257; 
    public const short DefenderShotFiredEvent = 258; 
    public const short PowerUpCollectedEvent = 259;
    public const short PowerUpSpawnedEvent = 260;
    public const short SpecialAbilityEvent = 261;
    public const short BossAbilityEvent = 262;
    public const short DetonateStrongbombEvent = 263;
    public const short FighterLaunchEvent = 264;
    public const short FighterTurnEvent = 265;
    public const short SidelinerFighterSpawnEvent = 266;
    public const short MiniShootersFireEvent = 267;
    public const short LaserDamageAppliedEvent = 268;
    public const short LaserGunActivationEvent = 269;
    public const short NewTargetLockedEvent = 270;
    public const short UnitDestroyedEvent = 271;
    public const short WeaponSwitchEvent = 272;
    public const short ResignEvent = 273;
    public const short BossesListEvent = 274;
    public const short UnitListEvent = 275;
    public const short BuldogFireEvent = 276;

    /// <summary>
    /// Session ids 48 to 52 cover joining, the name request, readiness and leaving. A handler is
    /// looked up by the short id alone, so every constant in the class must stay unique; new ids
    /// must avoid 48 to 77 and 248 to 276.
    /// </summary>
    public const short JoinedMatch = 48;
    public const short RequestOtherPlayerName = 49;
    public const short ReadyToPlay = 50;
    public const short ClientReady = 51;
    public const short ClientLeaving = 52;

    /// <summary>
    /// Client-side ids 53 to 77 run without gaps, one per gameplay action. They follow the same
    /// order as the server ids 252 to 276.
    /// </summary>
    public const short ShipMovedClientEvent = 53;
    public const short ShotsFiredClientEvent = 54; 
    public const short DeployDefenderUnitClientEvent = 55;
    public const short ObjectHitClientEvent = 56;
    public const short ShipHitClientEvent = 57;

    public const short SpawnBossCommand = 58;
    public const short DefenderShotFiredCommand = 59;
    public const short PowerUpCollectedCommand = 60;
    public const short PowerUpSpawnedCommand = 61;
    public const short SpecialAbilityCommand = 62;
    public const short BossAbilityCommand = 63;
    public const short DetonateStrongbombCommand = 64;
    public const short FighterLaunchCommand = 65;
    public const short FighterTurnCommand = 66;
    public const short SidelinerFighterSpawnCommand = 67;
    public const short MiniShootersFireCommand = 68;
    public const short LaserDamageAppliedCommand = 69;
    public const short LaserGunActivationCommand = 70;
    public const short NewTargetLockedCommand = 71;
    public const short UnitDestroyedCommand = 72;
    public const short WeaponSwitchCommand = 73;
    public const short ResignCommand = 74;
    public const short BossesListCommand = 75;
    public const short UnitListCommand = 76;
    public const short BuldogFireCommand = 77;

    /// <summary>
    /// The scene-control ids 248 to 251 sit just below the server events. GameLister registers
    /// handlers for ProvideOtherPlayerName, ChangeScene and ServerClosed on the client that hosts
    /// its own match.
    /// </summary>
    public const short StartGame = 250; 
    public const short ChangeScene = 249; 
    public const short ProvideOtherPlayerName = 248;
    public const short ServerClosed = 251;
}


/**
 * This class contains the DTO for a Player's command to move its ship
 * to another location
 */
public class ShipMovedClientEvent : MessageBase
{
    /// <summary>
    /// Effective time is split in two: 2 minutes 5.5 seconds is minutesEffective 2 and
    /// secondsEffective 5.5f. The minutes go out packed and the seconds as a 4-byte float.
    /// </summary>
    public int minutesEffective;
    public float secondsEffective;
    public int planeX; // X value to send to the server as 2 floats would cost 24 bytes
    public int planeZ; // but this costs only 8 bytes

    public ShipMovedClientEvent()
    {
    }

    /// <summary>
    /// The getter builds a new Timestamp from the two fields on every read, so changing the
    /// returned object leaves the message unchanged; write it back through the setter instead.
    /// Assigning null stores 0 minutes and 0 seconds rather than throwing.
    /// </summary>
    public Timestamp effectiveTime
    {
        get { return new Timestamp {minutes = minutesEffective, seconds = secondsEffective}; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    /// <summary>
    /// The wire layout is packed minutes, float seconds, packed planeX, packed planeZ. A negative
    /// coordinate such as -3 is cast to the uint 4294967293, which takes the longest packed form,
    /// and the int cast in Deserialize turns it back into -3.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint) minutesEffective);
        writer.Write(secondsEffective);
        writer.WritePackedUInt32((uint) planeX);
        writer.WritePackedUInt32((uint) planeZ);
    }

    /// <summary>
    /// Reads in exactly the order Serialize wrote. Reordering either side shifts every later field
    /// and corrupts the message.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        planeX = (int)reader.ReadPackedUInt32();
        planeZ = (int)reader.ReadPackedUInt32();
    }
}

/// <summary>
/// Client report of a shot: the effective time plus a shootingMode int, and nothing else.
/// </summary>
public class ShotsFiredClientEvent : MessageBase
{
    public int minutesEffective;
    public float secondsEffective;
    /// <summary>
    /// Written packed, so a small non-negative mode such as 1 or 2 takes a single byte.
    /// </summary>
    public int shootingMode;

    public ShotsFiredClientEvent()
    {
    }
    
    /// <summary>
    /// Same conversion as ShipMovedClientEvent.effectiveTime: null becomes zero minutes and zero
    /// seconds, and each read returns a fresh Timestamp.
    /// </summary>
    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.WritePackedUInt32((uint)shootingMode);
    }

    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        shootingMode = (int)reader.ReadPackedUInt32();
    }
}

/// <summary>
/// Shot message that carries the weapon, the ship position and a seed string instead of the
/// shootingMode int used by ShotsFiredClientEvent.
/// </summary>
public class ShotsFiredEvent : MessageBase
{
    public int minutesEffective;
    public float secondsEffective;

    /// <summary>
    /// The enum travels as its int value, so inserting members ahead of existing ones changes the
    /// numbers both ends decode.
    /// </summary>
    public ShipControls.WeaponType weaponType;

    public Vector3 shipPosition;
    public string shotSeed;   

    public ShotsFiredEvent()
    {
    }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    /// <summary>
    /// weaponType goes out as a fixed 4-byte int through Write(int), not packed, and shipPosition
    /// as three 4-byte floats. Deserialize must keep using ReadInt32 and ReadVector3 to stay
    /// aligned.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.Write((int)weaponType);
        writer.Write(shipPosition);
        writer.Write(shotSeed);
    }

    /// <summary>
    /// Casting the read int back to ShipControls.WeaponType never fails, even for a number that
    /// matches no member, so receivers see whatever value arrived.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        weaponType = (ShipControls.WeaponType)reader.ReadInt32();
        shipPosition = reader.ReadVector3();
        shotSeed = reader.ReadString();
    }
}

/// <summary>
/// Fields and wire layout match DeployDefenderUnitEvent one for one, so bytes written by either
/// class read correctly into the other.
/// </summary>
public class DeployDefenderUnitClientEvent : MessageBase
{
    public int minutesEffective;
    public float secondsEffective;
    public string unitName;
    /// <summary>
    /// Sent as a 4-byte int of the enum value, after unitName.
    /// </summary>
    public GameController.DeployableUnitType unitType;
    public Vector3 worldRelativePosition;

    public DeployDefenderUnitClientEvent()
    {
    }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    /// <summary>
    /// Order: packed minutes, float seconds, the unitName string, unitType as a 4-byte int, then
    /// the 12-byte position vector.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.Write(unitName);
        writer.Write((int)unitType);
        writer.Write(worldRelativePosition);
    }

    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        unitName = reader.ReadString();
        unitType = (GameController.DeployableUnitType)reader.ReadInt32();
        worldRelativePosition = reader.ReadVector3();
    }
}

/// <summary>
/// Same five fields in the same order as DeployDefenderUnitClientEvent. Changing one class's layout
/// without the other breaks that symmetry.
/// </summary>
public class DeployDefenderUnitEvent : MessageBase
{
    public int minutesEffective;
    public float secondsEffective; 
    public string unitName;
    public GameController.DeployableUnitType unitType;
    public Vector3 worldRelativePosition;

    public DeployDefenderUnitEvent()
    {
    }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    /// <summary>
    /// Mirrors DeployDefenderUnitClientEvent.Serialize call for call.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.Write(unitName);
        writer.Write((int)unitType);
        writer.Write(worldRelativePosition);
    }

    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        unitName = reader.ReadString();
        unitType = (GameController.DeployableUnitType)reader.ReadInt32();
        worldRelativePosition = reader.ReadVector3();
    }
}

public class ObjectHitClientEvent : MessageBase
{
    public int minutesEffective;
    public float secondsEffective;
    /// <summary>
    /// Identifies the hit object by its name, written as a string right after the time.
    /// </summary>
    public string objectName;
    public Vector3 hitPosition;
    public Vector3 hitVelocity;

    // Specific to arrows and laser
    public string shotSeed;

    public ObjectHitClientEvent()
    {
    }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    /// <summary>
    /// hitPosition and hitVelocity take 12 bytes each. shotSeed is written last, so it is also the
    /// last field Deserialize reads.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.Write(objectName);
        writer.Write(hitPosition);
        writer.Write(hitVelocity);
        writer.Write(shotSeed);
    }

    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        objectName = reader.ReadString();
        hitPosition = reader.ReadVector3();
        hitVelocity = reader.ReadVector3();
        shotSeed = reader.ReadString();
    }
}


/// <summary>
/// Client report that a ship took damage. The ship is named by string, and the position and damage
/// come after it.
/// </summary>
public class ShipHitClientEvent : MessageBase
{
    public int minutesEffective;
    public float secondsEffective;
    public string shipName; // Which ship was hit

    public Vector3 position; // defended ship position
    public float damages; // amount of damage caused in 20mn timescale

    public ShipHitClientEvent()
    {
    }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    /// <summary>
    /// damages is a 4-byte float read back with ReadSingle, after the ship name and the position
    /// vector.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.Write(shipName);
        writer.Write(position);
        writer.Write(damages);
    }

    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        shipName = reader.ReadString();
        position = reader.ReadVector3();
        damages = reader.ReadSingle();
    }
}

/// <summary>
/// Command passed from client to server to spawn a boss.
/// </summary>
public class SpawnBoss : MessageBase
{
    /// <summary>
    /// bossParams has variable length. What each entry means is up to the code that fills it for a
    /// given bossType.
    /// </summary>
    public int minutesEffective;
    public float secondsEffective;
    /// <summary>
    /// Written as a 4-byte int and cast back to GameController.BossType on read; an int with no
    /// matching member still casts without error.
    /// </summary>
    public GameController.BossType bossType;
    public Vector3 worldRelativePosition;
    public float[] bossParams;

    public SpawnBoss()
    {
    }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }            
        }
    }

    /// <summary>
    /// Writes the count of boss parameters as 2 bytes, then each float at 4 bytes. For bossParams
    /// {1.5f, 2f} that is count 2 followed by 8 bytes.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.Write((int)bossType);
        writer.Write(worldRelativePosition);
        // A null array is written the same way as an empty one, as a lone count of 0.
        if (bossParams == null)
        {
            writer.Write((ushort)0);
        }
        else
        {
            // The length is cast to ushort, so arrays must hold at most 65535 entries for the
            // count to match the floats that follow.
            writer.Write((ushort)bossParams.Length);
            foreach (float bossParam in bossParams)
            {
                writer.Write(bossParam);
            }
        }
    }

    /// <summary>
    /// Always allocates an array, so a sender's null comes back as float[0], never null. Receivers
    /// can loop over bossParams without a null check.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        bossType = (GameController.BossType)reader.ReadInt32();
        worldRelativePosition = reader.ReadVector3();
        ushort paramCount = reader.ReadUInt16();
        bossParams = new float[paramCount];
        for (int i = 0; i < paramCount; i++)
        {
            bossParams[i] = reader.ReadSingle();
        }
    }
}



/// <summary>
/// Event from the server that a boss has spawned.
/// </summary>
public class SpawnBossEvent : MessageBase
{
    /// <summary>
    /// Same fields and byte layout as SpawnBoss, so the same count-prefixed parameter rules apply:
    /// null is sent as count 0 and comes back as an empty array.
    /// </summary>
    public int minutesEffective;
    public float secondsEffective;
    public GameController.BossType bossType;
    public Vector3 worldRelativePosition; // Position of the target within the plane
    public float[] bossParams;

    public SpawnBossEvent()
    {
    }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.Write((int)bossType);
        writer.Write(worldRelativePosition);
        if (bossParams == null)
        {
            writer.Write((ushort)0);
        }
        else
        {
            writer.Write((ushort)bossParams.Length);
            foreach (float bossParam in bossParams)
            {
                writer.Write(bossParam);
            }
        }
    }

    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        bossType = (GameController.BossType)reader.ReadInt32();
        worldRelativePosition = reader.ReadVector3();
        ushort paramCount = reader.ReadUInt16();
        bossParams = new float[paramCount];
        for (int i = 0; i < paramCount; i++)
        {
            bossParams[i] = reader.ReadSingle();
        }
    }
}

/// <summary>
/// Carries exactly four positions and four rotations on the wire, regardless of the array lengths
/// the sender set.
/// </summary>
public class DefenderShotFiredCommand : MessageBase
{
    public int minutesEffective;
    public float secondsEffective;
    public Vector3[] positions;
    public Vector3[] rotations;

    public DefenderShotFiredCommand()
    {
    }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    /// <summary>
    /// Reads indexes 0 to 3 of both arrays with no length check. Each array must hold at least four
    /// Vector3 values, entries past index 3 are dropped, and a null or shorter array makes
    /// Serialize throw. After the time, the payload is 8 vectors of 12 bytes each, 96 bytes in all.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.Write(positions[0]);
        writer.Write(positions[1]);
        writer.Write(positions[2]);
        writer.Write(positions[3]);
        writer.Write(rotations[0]);
        writer.Write(rotations[1]);
        writer.Write(rotations[2]);
        writer.Write(rotations[3]);
    }

    /// <summary>
    /// Array initializers evaluate left to right, so the four ReadVector3 calls consume the vectors
    /// in the order Serialize wrote them. The resulting arrays always have length 4.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        positions = new Vector3[]
            {
                reader.ReadVector3(),
                reader.ReadVector3(),
                reader.ReadVector3(),
                reader.ReadVector3(),
            };
        rotations = new Vector3[]
            {
                reader.ReadVector3(),
                reader.ReadVector3(),
                reader.ReadVector3(),
                reader.ReadVector3(),
            };
    }
}

/// <summary>
/// Same layout as DefenderShotFiredCommand, with the second array named angles instead of
/// rotations. The four-entry rule holds here too.
/// </summary>
public class DefenderShotFiredEvent : MessageBase
{
    public int minutesEffective;
    public float secondsEffective;
    public Vector3[] positions;
    public Vector3[] angles;

    public DefenderShotFiredEvent()
    {
    }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    /// <summary>
    /// Like the command, this requires both arrays to hold at least four entries before Serialize
    /// is called.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.Write(positions[0]);
        writer.Write(positions[1]);
        writer.Write(positions[2]);
        writer.Write(positions[3]);
        writer.Write(angles[0]);
        writer.Write(angles[1]);
        writer.Write(angles[2]);
        writer.Write(angles[3]);
    }

    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        positions = new Vector3[] 
        {
            reader.ReadVector3(),
            reader.ReadVector3(),
            reader.ReadVector3(),
            reader.ReadVector3(),
        };
        angles = new Vector3[]
        {
            reader.ReadVector3(),
            reader.ReadVector3(),
            reader.ReadVector3(),
            reader.ReadVector3(),
        };
    }
}


/// <summary>
/// Declares no fields and does not override Serialize, so only the message id gives it meaning.
/// </summary>
public class ClientLeaving : MessageBase
{
    public ClientLeaving()
    {

    }
}


/// <summary>
/// The payload is a single string, comments. No scene index or name travels with it.
/// </summary>
public class ChangeScene : MessageBase
{
    public string comments;

    public ChangeScene()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(comments);
    }

    public override void Deserialize(NetworkReader reader)
    {
        comments = reader.ReadString();
    }

}


public class GameStartedEvent : MessageBase
{
    /// <summary>
    /// Sent as the member's int value, so Attacker is 0 and Spectator is 3. Reordering or inserting
    /// members changes what both sides decode.
    /// </summary>
    public enum Role
    {
        Attacker,
        Defender,
        Whatever,
        Spectator,
    }

    public Role roleType;
    public int playerId;
    /// <summary>
    /// A string written between the packed playerId and the start time.
    /// </summary>
    public string guid;

    /// <summary>
    /// The start time uses the same minutes-plus-seconds split as the effectiveTime properties, but
    /// here it is written last, after role, playerId and guid.
    /// </summary>
    public int startMinutes;
    public float startSeconds;

    public GameStartedEvent()
    {
    }

    /// <summary>
    /// Used for log text; playerId and the start time are left out of it.
    /// </summary>
    override public string ToString()
    {
        return "GameStarted role : " + roleType + " guid=" + guid;
    }

    /// <summary>
    /// roleType is a fixed 4-byte int, while playerId and startMinutes are packed. A negative
    /// playerId still round-trips through the uint and int casts.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.Write((int)roleType);
        writer.WritePackedUInt32((uint)playerId);
        writer.Write(guid);
        writer.WritePackedUInt32((uint)startMinutes);
        writer.Write(startSeconds);
    }

    public override void Deserialize(NetworkReader reader)
    {
        roleType = (Role)reader.ReadInt32();
        playerId = (int)reader.ReadPackedUInt32();
        guid = reader.ReadString();
        startMinutes = (int)reader.ReadPackedUInt32();
        startSeconds = reader.ReadSingle();
    }
}


/// <summary>
/// Server message giving a client the name of the other player.
/// </summary>
public class ProvideOtherPlayerName : MessageBase
{
    /// <summary>
    /// The whole payload is this one string.
    /// </summary>
    public string otherPlayerName;

    public ProvideOtherPlayerName()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(otherPlayerName);
    }

    public override void Deserialize(NetworkReader reader)
    {
        otherPlayerName = reader.ReadString();
    }
}

public class SpecialAbilityCommand : MessageBase
{
    /// <summary>
    /// The time fields come first on the wire, then unitName and unitType, then the packed ability
    /// code, the position and the seed.
    /// </summary>
    public int minutesEffective;
    public float secondsEffective;
    public string unitName;
    public GameController.DeployableUnitType unitType;
    
    // Special ability code 
    public int saCode; // Give an available code on which abilities the unit has. 
                       // for instance a soldier unit can be an armored unit or a marksman
                       // could use an integer as key of the ability to enable.

    public Vector3 position; // position where the unit shoots on the other unit

    public int seed; // Allow the attacked units to compute random behaviour using this seed
                     // to be synchronously computed

    public SpecialAbilityCommand()
    {
    }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    /// <summary>
    /// saCode and seed are packed. A seed drawn as -1 goes out as 4294967295 in the longest packed
    /// form and comes back as -1 through the int cast, so every int seed survives the trip.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.Write(unitName);
        writer.Write((int)unitType);

        // Special ability code 
        writer.WritePackedUInt32((uint)saCode);

        writer.Write(position);

        writer.WritePackedUInt32((uint)seed);
    }

    /// <summary>
    /// Reads in the same order as Serialize. The position vector sits between the two packed ints,
    /// so moving it on one side only misaligns both of them.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        unitName = reader.ReadString();
        unitType = (GameController.DeployableUnitType)reader.ReadInt32();
        saCode = (int)reader.ReadPackedUInt32();

        position = reader.ReadVector3();

        seed = (int)reader.ReadPackedUInt32();
    }
}

/// <summary>
/// Field for field and byte for byte the same as SpecialAbilityCommand, so either class can read
/// the other's bytes.
/// </summary>
public class SpecialAbilityEvent : MessageBase
{
    
    public int minutesEffective;
    public float secondsEffective;
    public string unitName;
    public GameController.DeployableUnitType unitType;
    
    // Special ability code 
    public int saCode; // Give an available code on which abilities the unit has. 
                        // for instance a soldier unit can be an armored unit or a marksman
                        // could use an integer as key of the ability to enable.

    public Vector3 position; // position where the unit shoots on the other unit

    public int seed; // Allow the attacked units to compute random behaviour using this seed
                     // to be synchronously computed

    public SpecialAbilityEvent()
    {
    }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    /// <summary>
    /// Identical sequence to SpecialAbilityCommand.Serialize.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.Write(unitName);
        writer.Write((int)unitType);

        // Special ability code 
        writer.WritePackedUInt32((uint)saCode);

        writer.Write(position);

        writer.WritePackedUInt32((uint)seed);
    }

    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        unitName = reader.ReadString();
        unitType = (GameController.DeployableUnitType)reader.ReadInt32();
        saCode = (int) reader.ReadPackedUInt32();

        position = reader.ReadVector3();

        seed = (int)reader.ReadPackedUInt32();
    }
}


/// <summary>
/// Server Event sent to all the connected clients
/// that a battleship has been destroyed;
/// </summary>
public class UnitDestroyed : MessageBase
{
    /// <summary>
    /// The effective time plus the destroyed object's name; the name is the only key a receiver
    /// gets to find the object.
    /// </summary>
    public int minutesEffective;
    public float secondsEffective;
    public string objectName;

    public UnitDestroyed()
    {
    }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    /// <summary>
    /// Packed minutes, float seconds, then the name string.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.Write(objectName);
    }

    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        objectName = reader.ReadString();
    }
}


public class UnitsAvailable : MessageBase
{
    /// <summary>
    /// A list of ints sent after a 2-byte count, each entry packed.
    /// </summary>
    public int[] units;

    public UnitsAvailable()
    { }

    /// <summary>
    /// A null array writes count 0. For units {3, 7} this writes count 2 and then two one-byte
    /// packed values. The ushort cast limits the array to 65535 entries.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        if (units == null)
        {
            writer.Write((ushort)0);
        }
        else
        {
            writer.Write((ushort)units.Length);
            foreach (int unit in units)
            {
                writer.WritePackedUInt32((uint)unit);
            }
        }
    }

    /// <summary>
    /// Always returns an array, empty for count 0. A negative unit number round-trips through the
    /// uint and int casts.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        ushort unitCount = reader.ReadUInt16();
        units = new int[unitCount];
        for (int i = 0; i < unitCount; i++)
        {
            units[i] = (int)reader.ReadPackedUInt32();
        }
    }
}



/// <summary>
/// Event received from the server for a player under attack telling
/// that a deflector is being correctly applied to the unit he is controling.
/// </summary>
public class LaserDamageApplied : MessageBase
{
    /// <summary>
    /// The effective time, the target's name, and a float damage value.
    /// </summary>
    public int minutesEffective;
    public float secondsEffective;
    public string objectName;
    public float damage; // Units must be classes and shields must also have some damage level linked
    // to discriminate the impact.

    public LaserDamageApplied()
    {
    }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    /// <summary>
    /// damage is a 4-byte float written after the object name.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.Write(objectName);
        writer.Write(damage);
    }

    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        objectName = reader.ReadString();
        damage = reader.ReadSingle();
    }
}


public class LaserGunActivation : MessageBase
{
    public int minutesEffective;
    public float secondsEffective;
    /// <summary>
    /// A single on or off flag following the effective time.
    /// </summary>
    public bool activeValue;

    public LaserGunActivation()
    {
    }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        // Write(bool) puts one byte on the wire, read back with ReadBoolean.
        writer.Write(activeValue);
    }

    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        activeValue = reader.ReadBoolean();
    }
}


/// <summary>
/// Has effective-time fields, but its Serialize writes nothing.
/// </summary>
public class PowerUpCollectedCommand : MessageBase
{
    public int minutesEffective;
    public float secondsEffective;

    public PowerUpCollectedCommand()
    {
    }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    /// <summary>
    /// Serialize and Deserialize are empty overrides. The time fields never go on the wire, so a
    /// receiver sees minutesEffective 0 and secondsEffective 0 whatever the sender set, and only
    /// the message id arrives.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
    }

    public override void Deserialize(NetworkReader reader)
    {
    }
}

/// <summary>
/// Same empty wire layout as PowerUpCollectedCommand, including fields that are never sent.
/// </summary>
public class PowerUpCollectedEvent : MessageBase
{
    public int minutesEffective;
    public float secondsEffective;

    public PowerUpCollectedEvent()
    {
    }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    /// <summary>
    /// Nothing is written, so setting effectiveTime on this event changes nothing that a receiver
    /// sees.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
    }

    public override void Deserialize(NetworkReader reader)
    {
    }
}


/// <summary>
/// Declares no fields and no Serialize override, so the message id alone carries it.
/// </summary>
public class PowerUpSpawnedCommand : MessageBase
{
    public PowerUpSpawnedCommand()
    {
    }
}

public class BossAbilityEvent : MessageBase
{
    /// <summary>
    /// Sent packed ahead of targetName, with no effective time in this message.
    /// </summary>
    public int bossAbilityCode;

    /// <summary>
    /// This structure has been modified as well since the targetname element 
    /// identified an object in the scene by name; not by name id anymore
    /// since no real reason can be identified to keep this.
    /// </summary>
    public string targetName;

    public BossAbilityEvent()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)bossAbilityCode);
        writer.Write(targetName);
    }

    /// <summary>
    /// Reads the code before the name, matching Serialize.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        bossAbilityCode = (int)reader.ReadPackedUInt32();
        targetName = reader.ReadString();
    }
}


/// <summary>
/// Strong bombs can be detonated a first time and a second fatal time
/// this needs command and events within the game.
/// In this version of the game the bombdetonation is just passing a message
/// as the game is not taking control of the behaviour of the yellow cube on the scene
/// this might need to change in later versions therefore this structure is created
/// for no reason whatsoever now.
/// </summary>
public class DetonateStrongbombCommand : MessageBase
{
    public DetonateStrongbombCommand()
    {
    }

    /// <summary>
    /// Writes nothing; the id the message is sent under is the entire payload.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
    }

    public override void Deserialize(NetworkReader reader)
    {
    }
}

/// <summary>
/// Empty payload like DetonateStrongbombCommand; sender and receiver exchange only the message id.
/// </summary>
public class DetonateStrongbombEvent : MessageBase
{
    public DetonateStrongbombEvent()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
    }

    public override void Deserialize(NetworkReader reader)
    {
    }
}


/// <summary>
/// Game event sent to all connected clients telling a fighter unit has been 
/// launched from a carrier unit.
/// There is no command associated since a fighter can only be launched
/// proportionally to the time that passed.
/// </summary>
public class FighterLaunchEvent : MessageBase
{

    public int minutesEffective;
    public float secondsEffective;

    /// <summary>
    /// originComesFromLeft and combatZone1IsAbove go on the wire after the effective time, one
    /// byte each, in this order.
    /// </summary>
    public bool originComesFromLeft;
    public bool combatZone1IsAbove;

    public FighterLaunchEvent()
    {

    }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }


    /// <summary>
    /// Packed minutes, float seconds, then two one-byte bools.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.Write(originComesFromLeft);
        writer.Write(combatZone1IsAbove);
    }

    /// <summary>
    /// Both reads return bool, so swapping the two lines would go unnoticed at runtime while
    /// flipping the meaning of each flag. Keep them in the same order as Serialize.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        originComesFromLeft = reader.ReadBoolean();
        combatZone1IsAbove = reader.ReadBoolean();
    }
}




/// <summary>
/// Game event sent to all connected clients
/// that a fighter is now being retargeted.
/// </summary>
public class FighterTurnEvent : MessageBase
{
    public int minutesEffective;
    public float secondsEffective;

    /// <summary>
    /// This field order puts combatZone1IsAbove before comesFromLeft on the wire.
    /// </summary>
    public bool combatZone1IsAbove;
    public bool comesFromLeft;
    public float xtrajpos;
    public float ytrajpos;
    public float ztrajpos;

    public FighterTurnEvent()
    { }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }


    /// <summary>
    /// Layout: time, combatZone1IsAbove, comesFromLeft, then three 4-byte floats for x, y and z.
    /// The two bools are in the opposite order from SidelinerFighterSpawnEvent, where comesFromLeft
    /// goes first.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);

        writer.Write(combatZone1IsAbove);

        // Re-randomize fighters flying back and forth
        writer.Write(comesFromLeft);
        writer.Write(xtrajpos);
        writer.Write(ytrajpos);
        writer.Write(ztrajpos);
    }

    /// <summary>
    /// Mirrors Serialize, with each bool and float read in the order written.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();

        combatZone1IsAbove = reader.ReadBoolean();

        comesFromLeft = reader.ReadBoolean();

        xtrajpos = reader.ReadSingle();
        ytrajpos = reader.ReadSingle();
        ztrajpos = reader.ReadSingle();
    }
}



/// <summary>
/// Sent to client when a sideliner fighter has been spawned from the main fighter carrier;
/// to all connected clients
/// </summary>
public class SidelinerFighterSpawnEvent : MessageBase
{
    public int minutesEffective;
    public float secondsEffective;

    // IA Fighter Identifier
    public int id;
    // Trajectory of the fighter IA (this is mainly going to change when the fighter carrier will hold 
    // different class type of fighter units.
    public bool comesFromLeft; 
    public bool combatZone1IsAbove;

    // Fighter position relative to fighter carrier
    public float xtrajpos;
    public float ytrajpos;
    public float ztrajpos;

    // Targetting screen spot of primary and secondary        
    public float xcoord1;
    public float ycoord1;

    public float xcoord2;
    public float ycoord2;

    /// <summary>
    /// Two plain ints, written unpacked like id.
    /// </summary>
    public int shootmode;
    public int targetmode;

    public SidelinerFighterSpawnEvent()
    { }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    /// <summary>
    /// id, shootmode and targetmode use Write(int), a fixed 4 bytes each, unlike the packed ints in
    /// most other messages here; Deserialize reads them with ReadInt32 to match. After the time,
    /// the payload is 4 + 1 + 1 + 7 × 4 + 4 + 4 = 42 bytes.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);

        // various fighter targetting data
        writer.Write(id);
        writer.Write(comesFromLeft);
        writer.Write(combatZone1IsAbove);
        writer.Write(xtrajpos);
        writer.Write(ytrajpos);
        writer.Write(ztrajpos);
        writer.Write(xcoord1);
        writer.Write(ycoord1);
        writer.Write(xcoord2);
        writer.Write(ycoord2);
        writer.Write(shootmode);
        writer.Write(targetmode);
    }

    /// <summary>
    /// Any change to the Write calls in Serialize needs the same change here, in the same position,
    /// or every later coordinate is read from the wrong bytes.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();

        // various fighter targetting data
        id = reader.ReadInt32();
        comesFromLeft = reader.ReadBoolean();
        combatZone1IsAbove = reader.ReadBoolean();
        xtrajpos = reader.ReadSingle();
        ytrajpos = reader.ReadSingle();
        ztrajpos = reader.ReadSingle();
        xcoord1 = reader.ReadSingle();
        ycoord1 = reader.ReadSingle();
        xcoord2 = reader.ReadSingle();
        ycoord2 = reader.ReadSingle();
        shootmode = reader.ReadInt32();
        targetmode = reader.ReadInt32();
    }
}

public class MiniShootersFireEvent : MessageBase
{
    public int minutesEffective;
    public float secondsEffective;

    /// <summary>
    /// bombCount is packed and xorigin is a 4-byte float; a bombCount of 5 takes one byte.
    /// </summary>
    public int bombCount;
    public float xorigin;

    public MiniShootersFireEvent()
    { }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);

        writer.WritePackedUInt32((uint)bombCount);
        writer.Write(xorigin);
    }

    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();

        bombCount = (int)reader.ReadPackedUInt32();
        xorigin = reader.ReadSingle();
    }
}


/// <summary>
/// Empty payload; the id alone makes up the message.
/// </summary>
public class NewTargetLockedCommand : MessageBase
{
    public NewTargetLockedCommand()
    { }

    public override void Serialize(NetworkWriter writer)
    {
    }

    public override void Deserialize(NetworkReader reader)
    {
    }
}


public class PingNetwork : MessageBase
{
    public int minutesEffective;
    public float secondsEffective;
    /// <summary>
    /// Sent packed right after the time, so its size on the wire grows with the value.
    /// </summary>
    public int positionInPayload;

    public PingNetwork()
    { }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    /// <summary>
    /// Packed minutes, float seconds, then packed positionInPayload.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.WritePackedUInt32((uint)positionInPayload);
    }

    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        positionInPayload = (int)reader.ReadPackedUInt32();
    }
}


/// <summary>
/// Command sent to the server by a client to resign the game
/// </summary>
public class ResignCommand : MessageBase
{
    /// <summary>
    /// A single packed int with no effective time; a negative value still round-trips through the
    /// casts.
    /// </summary>
    public int attackerDefender;

    public ResignCommand()
    { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)attackerDefender);
    }

    public override void Deserialize(NetworkReader reader)
    {
        attackerDefender = (int) reader.ReadPackedUInt32();
    }
}


/// <summary>
/// Client to server event, to request the list of bosses to use
/// because client behaviour must change when being in training mode or live mode.
/// </summary>
public class BossesListCommand : MessageBase
{

    /// <summary>
    /// Carries no data, so only the message id goes out.
    /// </summary>
    public BossesListCommand()
    { }

    public override void Serialize(NetworkWriter writer)
    {
    }

    public override void Deserialize(NetworkReader reader)
    {
    }
}

/// <summary>
/// Client to server event, to request the list of bosses to use
/// because client behaviour must change when being in training mode or live mode
/// and client units must know about the units available in any case.
/// </summary>
public class UnitListCommand : MessageBase
{
    /// <summary>
    /// Like BossesListCommand, an empty request whose Serialize and Deserialize do nothing.
    /// </summary>
    public UnitListCommand()
    { }

    public override void Serialize(NetworkWriter writer)
    {
    }

    public override void Deserialize(NetworkReader reader)
    {
    }
}

/// <summary>
/// Event received by any client when a buldog has fired on a battleship.
/// </summary>
public class BuldogFireEvent : MessageBase
{
    public int minutesEffective;
    public float secondsEffective;

    /// <summary>
    /// Follows the packed minutes and float seconds as a 12-byte vector.
    /// </summary>
    public Vector3 position; // Contains the remote ship position for the appraisal of the shooting

    public BuldogFireEvent()
    {
    }

    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.Write(position);
    }

    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        position = reader.ReadVector3();
    }
}

/// <summary>
/// Command from the client to the server when a weapon has been selected.
/// 
/// Single byte weapon is one of 
/// GUNS (1) for the client choosing guns
/// LASER (2) for the client selecting laser
/// BEAM (3) for the client choosing the anti-missile beam weapon.
/// </summary>
public class SwitchWeapon : MessageBase
{
    /// <summary>
    /// The codes are static fields rather than const, so a switch statement cannot use them as case
    /// labels; compare with if and == instead.
    /// </summary>
    public static byte GUNS = 1;
    public static byte LASER = 2;
    public static byte BEAM = 3;

    public int minutesEffective;
    public float secondsEffective;

    /// <summary>
    /// Holds one of the codes above. It is declared as a byte but sent packed.
    /// </summary>
    public byte weapon;

    public SwitchWeapon()
    { }


    public Timestamp effectiveTime
    {
        get { return new Timestamp { minutes = minutesEffective, seconds = secondsEffective }; }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    /// <summary>
    /// weapon widens from byte to uint for the packed write, so codes 1 to 3 take one byte.
    /// Deserialize narrows back with a byte cast, which keeps only the low 8 bits of any larger
    /// value it reads.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.WritePackedUInt32(weapon);
    }

    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        weapon = (byte) reader.ReadPackedUInt32();
    }
}
