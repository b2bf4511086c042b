/*
 * Defines the outgoing side of event delivery: one virtual DispatchEvent overload per event type,
 * each taking a network code and the event. Every body here only logs, so nothing is sent unless a
 * subclass overrides the overloads in use.
 */
using UnityEngine;
using UnityEngine.Networking;

/*
 * Base class that will send events to other players.
 */ 
public class EventDispatcher : MonoBehaviour 
{
	/// <summary>
	/// EventCore calls these through its dispatcher field, so the overload is chosen at compile
	/// time from the argument's declared type, and a subclass override then runs.
	/// </summary>
	public virtual void DispatchEvent(short code, ReadyToPlayEvent gameEvent)
	{
		UnityEngine.Debug.Log("Abstract implementation sending gameEvent:" + gameEvent);
	}

	public virtual void DispatchEvent(short code, ShotsFiredEvent gameEvent)
	{
		UnityEngine.Debug.Log("Abstract implementation sending gameEvent:" + gameEvent);
	}

	public virtual void DispatchEvent(short code, ShipMovedEvent gameEvent)
	{
		UnityEngine.Debug.Log("Abstract implementation sending gameEvent:" + gameEvent);
	}

	public virtual void DispatchEvent(short code, DeployDefenderUnit gameEvent)
	{
		UnityEngine.Debug.Log("Abstract implementation sending gameEvent:" + gameEvent);
	}

	public virtual void DispatchEvent(short code, ShipHitEvent gameEvent)
	{
		UnityEngine.Debug.Log("Abstract implementation sending gameEvent:" + gameEvent);
	}

	public virtual void DispatchEvent(short code, ObjectHitEvent gameEvent)
	{
		UnityEngine.Debug.Log("Abstract implementation sending gameEvent:" + gameEvent);
	}

	public virtual void DispatchEvent(short code, SpawnBoss gameEvent)
	{
		UnityEngine.Debug.Log("Abstract implementation sending gameEvent:" + gameEvent);
	}

	public virtual void DispatchEvent(short code, PowerUpCollected gameEvent)
	{
		UnityEngine.Debug.Log("Abstract implementation sending gameEvent:" + gameEvent);
	}

	public virtual void DispatchEvent(short code, PowerupSpawned gameEvent)
	{
		UnityEngine.Debug.Log("Abstract implementation sending gameEvent:" + gameEvent);
	}

	public virtual void DispatchEvent(short code, FireDefenderWeapon gameEvent)
	{
		UnityEngine.Debug.Log("Abstract implementation sending gameEvent:" + gameEvent);
	}

	public virtual void DispatchEvent(short code, SpecialAbilityCommand gameEvent)
	{
		UnityEngine.Debug.Log("Abstract implementation sending gameEvent:" + gameEvent);
	}

	public virtual void DispatchEvent(short code, BossAbilityCommand gameEvent)
	{
		UnityEngine.Debug.Log("Abstract implementation sending gameEvent:" + gameEvent);
	}

	/// <summary>
	/// Event types without an overload of their own bind here if they convert to MessageBase. A
	/// subclass that overrides only the specific overloads therefore never sends them.
	/// </summary>
	public virtual void DispatchEvent(short code, MessageBase gameEvent)
	{
		UnityEngine.Debug.Log("Abstract implementation sending gameEvent:" + gameEvent);
	}
}
