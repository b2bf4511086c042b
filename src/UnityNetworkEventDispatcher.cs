/*
 * Sends game events over Unity's networking client. Every DispatchEvent overload passes its
 * message code and event unchanged to networkController.myClient.Send, and drops the event
 * silently when no client exists. The overloads differ only in parameter type, and the compiler
 * picks the most specific one from the event's static type.
 */
using UnityEngine;
using UnityEngine.Networking;

public class UnityNetworkEventDispatcher : EventDispatcher
{
    private NetworkController _networkController;
    /// <summary>
    /// Resolved from the GameController-tagged object on first read and cached; while the field is
    /// null, each read repeats the lookup.
    /// </summary>
    public NetworkController networkController
    {
        get
        {
            if (this._networkController == null)
            {
                this._networkController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().networkController;
                return this._networkController;
            }
            else
            {
                return this._networkController;
            }
        }
    }
	
	void Start ()
    {
	    
	}

    public override void DispatchEvent(short code, ReadyToPlayEvent gameEvent)
    {
        // This guard repeats in every overload: nothing is sent while myClient is null, so events
        // raised before a client exists are lost.
        if (networkController.myClient != null)
        {
            networkController.myClient.Send(code, gameEvent);
        }
    }

    public override void DispatchEvent(short code, ShipMovedEvent gameEvent)
    {
        if (networkController.myClient != null)
        {
            networkController.myClient.Send(code, gameEvent);
        }
    }

    public override void DispatchEvent(short code, ShotsFiredEvent gameEvent)
    {
        if (networkController.myClient != null)
        {
            networkController.myClient.Send(code, gameEvent);
        }
    }

    public override void DispatchEvent(short code, DeployDefenderUnit gameEvent)
    {
        if (networkController.myClient != null)
        {
            networkController.myClient.Send(code, gameEvent);
        }
    }

    public override void DispatchEvent(short code, ShipHitEvent gameEvent)
    {
        if (networkController.myClient != null)
        {
            networkController.myClient.Send(code, gameEvent);
        }
    }

    public override void DispatchEvent(short code, ObjectHitEvent gameEvent)
    {
        if (networkController.myClient != null)
        {
            networkController.myClient.Send(code, gameEvent);
        }
    }

    public override void DispatchEvent(short code, SpawnBoss gameEvent)
    {
        if (networkController.myClient != null)
        {
            networkController.myClient.Send(code, gameEvent);
        }
    }

    public override void DispatchEvent(short code, PowerUpCollected gameEvent)
    {
        if (networkController.myClient != null)
        {
            networkController.myClient.Send(code, gameEvent);
        }
    }

    public override void DispatchEvent(short code, PowerupSpawned gameEvent)
    {
        if (networkController.myClient != null)
        {
            networkController.myClient.Send(code, gameEvent);
        }
    }
    
    public override void DispatchEvent(short code, FireDefenderWeapon gameEvent)
    {
        if (networkController.myClient != null)
        {
            networkController.myClient.Send(code, gameEvent);
        }
    }

    public override void DispatchEvent(short code, SpecialAbilityCommand gameEvent)
    {
        if (networkController.myClient != null)
        {
            networkController.myClient.Send(code, gameEvent);
        }
    }

    public override void DispatchEvent(short code, BossAbilityCommand gameEvent)
    {
        if (networkController.myClient != null)
        {
            networkController.myClient.Send(code, gameEvent);
        }
    }

    /// <summary>
    /// Takes any message that no more specific overload above matches.
    /// </summary>
    public override void DispatchEvent(short code, MessageBase gameEvent)
    {
        if (networkController.myClient != null)
        {
            networkController.myClient.Send(code, gameEvent);
        }
    }

}
