/*
 * Asset binding music for two levels, the boss and the menu, plus effect clips each paired with a
 * volume, and a fade time defaulting to 2 seconds.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Audio/Sound bindings")]
public class SoundBindings : ScriptableObject {
    public AudioClip level1;
    public AudioClip level2;
    public AudioClip boss;
    public AudioClip menuMusic;

    public AudioClip airplaneShotDownClip;
    public float airplaneShotDownVolume;

    public AudioClip pewPewGunClip;
    public float pewPewGunVolume;

    public AudioClip pewPewGunHit;
    public float pewPewGunHitVolume;

    public AudioClip groundTurretShot;
    public float groundTurretShotVolume;

    public float fadeTime = 2.0f;
}
