/*
 * Base stats asset for defender units: durability, collision damage, button sprite, droppable
 * power-ups, destruction effect and timings, score and sound.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Defence Deploy Data/Generic unit")]
public class DefenceScriptableObject : ScriptableObject
{
    public float hp;
    public float armor;
    public float collistionDamage;
    public Sprite buttonSprite;
    public PowerUpCollection dropablePowerups;
    public GameObject onDestroyExplosionPrefab;
    public GameController.DeployableUnitType unitType;
    public float explosionScale = 0.5f;
    public float explosionDuration;
    public float vanishDuration;
    public int score;
    public AudioController.SoundType onDestroySound;
}
