/*
 * Drop settings for one powerup kind, read by PowerUpCollection.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PowerUps/PowerUp Data")]
public class PowerUpData : ScriptableObject
{
    public PowerupActivationController.PowerupType powerupType;
    public float minChanceToDrop;
    public float maxChanceToDrop;
    public int maxDropCount;
}
