/*
 * Runs all game audio: two looping music sources that cross-fade when the track changes, and a
 * fixed ring of pooled sources for sound effects. Volumes come from audioSettings, with music at
 * masterVolume*musicVolume and effects also scaled by soundEffectsVolume. SwitchMusic fades one
 * music source out while the other rises, and records the rising one in musicPlaying; the pause,
 * resume and live-volume code act only on that source. Awake keeps one controller alive across
 * scene loads and builds the effect pool, whose slots PrepareNextSoundAndPlay reuses in turn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioController : MonoBehaviour {

    private AudioSettings _audioSettings;
    public AudioSettings audioSettings{
        get{
            // Settings are read from file the first time they are asked for, unless a value was
            // assigned before that.
            if(_audioSettings == null){
                _audioSettings = AudioSettings.LoadFromFile ();
            }
            return _audioSettings;
        }
        set{
            _audioSettings = value;
        }
    }

    public SoundBindings soundBindings;

    /// <summary>
    /// While set, Update rewrites the playing source's volume every frame, so master or music
    /// volume changes are heard at once.
    /// </summary>
    public bool liveVolumeRecompute;

    /// <summary>
    /// Holds two sources, built on first access by InitMusicObjects; an empty array is rebuilt as
    /// well.
    /// </summary>
    private AudioSource[] _music = null;

    public AudioSource[] music{
        get{
            if (_music == null || _music.Length == 0){
                InitMusicObjects ();
            }
            return _music;
        }
    }

    /// <summary>
    /// Index, 0 or 1, of the source SwitchMusic last made rise.
    /// </summary>
    public int musicPlaying = 0;

    /// <summary>
    /// Both the pause and resume coroutines test this every frame, so whichever of SilenceMusic or
    /// ResumeMusic ran last ends the other's fade loop.
    /// </summary>
    private bool musicShouldPause;

    public void SilenceMusic(){
        this.musicShouldPause = true;
        Debug.Log ("Pause music");

        StartCoroutine (this.PauseMusicRoutine ());
    }

    public void ResumeMusic(){
        this.musicShouldPause = false;

        StartCoroutine (this.ResumeMusicRoutine ());
    }

    void Update(){
        if (liveVolumeRecompute) {
            this.music [this.musicPlaying].volume = audioSettings.masterVolume * audioSettings.musicVolume;
        }
    }

    private IEnumerator PauseMusicRoutine(){
        Debug.Log ("Pause music routine");
        // Fades by unscaled time, as a paused single player game stops the clock; if ResumeMusic
        // clears the flag mid-fade, the loop ends and the track is not paused.
        while (music [this.musicPlaying].volume > 0f && musicShouldPause) {
            // Removes the full music level per second of real time, capped at the remaining volume
            // so it never goes below zero: at level 0.8, a 0.016 s frame takes off 0.0128, and a
            // fade from full lasts about one second.
            this.music [this.musicPlaying].volume -= Mathf.Min(this.music [this.musicPlaying].volume,Time.unscaledDeltaTime*audioSettings.masterVolume*audioSettings.musicVolume);
            yield return null;
        }
        // Pause, not Stop, so ResumeMusic carries on from the same point in the track.
        if (this.musicShouldPause){
            this.music [this.musicPlaying].Pause ();
        }
    }

    private IEnumerator ResumeMusicRoutine(){
        if (!this.musicShouldPause) {
            this.music [this.musicPlaying].UnPause ();
        }
        // Rises at the same real-time rate as the pause fade, capped so the volume lands exactly
        // on masterVolume*musicVolume.
        while (music [this.musicPlaying].volume < audioSettings.masterVolume*audioSettings.musicVolume && !musicShouldPause) {
            this.music [this.musicPlaying].volume += Mathf.Min(audioSettings.masterVolume*audioSettings.musicVolume - this.music [this.musicPlaying].volume, Time.unscaledDeltaTime*audioSettings.masterVolume*audioSettings.musicVolume);
            yield return null;
        }
    }

    /// <summary>
    /// Running Fade or Boost coroutine for each music source, indexed like music, so the next
    /// switch can stop it.
    /// </summary>
    private Coroutine[] musicFades = new Coroutine[2];

    public void SwitchMusic(MusicType musicType, bool immediate){

        // An immediate switch still fades, but over 0.01 s. At usual frame times a single step
        // then covers the whole level.
        var fadeTime = immediate ? 0.01f : this.soundBindings.fadeTime;

        // A fade still running from the last switch stops, so no two fades work on one source.
        foreach (var musicFade in this.musicFades) {
            if (musicFade != null) {
                StopCoroutine (musicFade);
            }
        }

        // None fades both sources out and starts nothing.
        if (musicType == MusicType.None) {
            this.musicFades [0] = StartCoroutine (Fade(0, fadeTime));
            this.musicFades [1] = StartCoroutine (Fade(1, fadeTime));
            return;
        }

        // A silent source 1 counts as free: the new clip goes there while source 0 fades.
        // Otherwise source 0 takes the new clip and source 1 fades.
        if (this.music[1].volume == 0){
            musicPlaying = 1;
            // The clip is set before Boost, because Boost calls Play on the source at once.
            this.AssignClip (musicType, 1);
            this.musicFades [0] = StartCoroutine (Fade (0, fadeTime));
            this.musicFades [1] = StartCoroutine (Boost (1, fadeTime));
        }else{
            musicPlaying = 0;
            this.AssignClip (musicType, 0);
            this.musicFades [1] = StartCoroutine (Fade (1, fadeTime));
            this.musicFades [0] = StartCoroutine (Boost (0, fadeTime));
        }
    }

    /// <summary>
    /// A type with no case, None included, leaves the current clip in place.
    /// </summary>
    private void AssignClip(MusicType musicType, int pointer){
        switch (musicType) {
            case MusicType.Boss:
                this.music [pointer].clip = soundBindings.boss;
                break;
            case MusicType.Level1:
                this.music [pointer].clip = soundBindings.level1;
                break;
            case MusicType.Level2:
                this.music [pointer].clip = soundBindings.level2;
                break;
            case MusicType.Menu:
                this.music [pointer].clip = soundBindings.menuMusic;
                break;
        }
    }

    private IEnumerator Fade(int pointer, float fadeTime){
        while (this.music [pointer].volume > 0) {
            // Each frame removes deltaTime/fadeTime of the full music level, so a fade from full
            // takes fadeTime seconds. With level 0.5, fadeTime 2 and deltaTime 0.02, one step
            // takes 0.005 off. Because this uses scaled time, it stalls while Time.timeScale is 0.
            this.music [pointer].volume = Mathf.Clamp (this.music [pointer].volume - ((Time.deltaTime / fadeTime)*audioSettings.masterVolume*audioSettings.musicVolume), 0, audioSettings.masterVolume*audioSettings.musicVolume);
            yield return null;
        }
        // Stop rewinds the source, and its zero volume is what SwitchMusic later reads as free.
        music [pointer].Stop ();
    }

    private IEnumerator Boost(int pointer, float fadeTime){
        // Rises from the source's current volume, which is 0 after a finished Fade.
        music [pointer].Play ();

        while (music [pointer].volume < audioSettings.masterVolume*audioSettings.musicVolume) {
            yield return null;
            // Steps by (deltaTime / fadeTime) of the full music level, as Fade does.
            music [pointer].volume = music [pointer].volume + ((Time.deltaTime / fadeTime)*audioSettings.masterVolume*audioSettings.musicVolume);
        }
        // The last step can overshoot, so the volume snaps to the exact level.
        music [pointer].volume = audioSettings.masterVolume * audioSettings.musicVolume;
    }

    private void InitMusicObjects(){
        // Assigns the backing field first, so the loop's reads of music see two slots and do not
        // call back into this method.
        this._music = new AudioSource[2];

        for (var i = 0; i < this.music.Length; i++) {
            // Each source sits on a child object, so it survives scene loads together with the
            // controller.
            var musicObject = new GameObject ();
            musicObject.transform.SetParent (this.gameObject.transform);
            this.music [i] = musicObject.AddComponent<AudioSource> ();
            this.music [i].loop = true;
            this.music [i].volume = audioSettings.masterVolume * audioSettings.musicVolume;
        }
    }

    private AudioSource[] genericSounds;
    /// <summary>
    /// For each pool slot, the object a looping custom sound belongs to, or null; StopSound matches
    /// emitters against these.
    /// </summary>
    private GameObject[] emitters;

    /// <summary>
    /// Read once in Awake. A value of zero or less builds no pool, and effect playback then does
    /// nothing.
    /// </summary>
    public int genericMax = 18;

    /// <summary>
    /// Next slot to reuse, cycling from 0 to genericSounds.Length-1.
    /// </summary>
    private int genericPointer = 0;

    void Awake () {

        //check if multiple audio controllers
        if (GameObject.FindGameObjectsWithTag("AudioController").Length > 1)
        {
            // With more than one tagged controller present, this one destroys itself and builds no
            // pool.
            Destroy(gameObject);
            return;
        }
        else
        {
            // Kept across scene loads so music and pooled effects carry on.
            DontDestroyOnLoad(gameObject);
        }
        
        //create sound object pool
        if(genericMax > 0){
            this.genericSounds = new AudioSource[this.genericMax];
            this.emitters = new GameObject[this.genericMax];

            for (int i = 0; i < genericMax; i++) {
                GameObject soundObject = new GameObject ();
                soundObject.transform.SetParent (gameObject.transform);
                this.genericSounds [i] = soundObject.AddComponent<AudioSource> ();
                this.genericSounds [i].loop = false;
            }
        }
    }

    public enum MusicType{None, Level1, Level2, Boss, Menu};

	//SOUND PLAYBACK

	public enum SoundType{None, PewPewGun, PewPewGunHit, AirplaneDown, GroundTurretShot};


	//For one shot non-loop sounds
	public void PlaySound(SoundType soundType, Vector3 position){

        // Each case multiplies the master volume, the clip's own volume from soundBindings and the
        // effects volume. None plays nothing.
        switch (soundType) {

            case SoundType.PewPewGunHit:
                PrepareNextSoundAndPlay (soundBindings.pewPewGunHit, position, audioSettings.masterVolume*soundBindings.pewPewGunHitVolume*audioSettings.soundEffectsVolume, null);
                break;

			case SoundType.AirplaneDown:
				PrepareNextSoundAndPlay(soundBindings.airplaneShotDownClip, position, audioSettings.masterVolume*soundBindings.airplaneShotDownVolume*audioSettings.soundEffectsVolume, null);    
				break;
			case SoundType.PewPewGun:
				PrepareNextSoundAndPlay(soundBindings.pewPewGunClip, position, audioSettings.masterVolume*soundBindings.pewPewGunVolume*audioSettings.soundEffectsVolume, null);
				break;

			case SoundType.GroundTurretShot:
				PrepareNextSoundAndPlay(soundBindings.groundTurretShot, position, audioSettings.masterVolume*soundBindings.groundTurretShotVolume*audioSettings.soundEffectsVolume, null);
                break;
                
        }
	}

    public void StopAllSounds()
    {
        for (int i = 0; i < this.genericSounds.Length; i++)
        {
            this.genericSounds[i].Stop();
            // Clears the slot's emitter so StopSound no longer matches it.
            this.emitters[i] = null;
        }
    }

    public void AdjustFXVolume(AudioSource audioSource)
    {
        // Volume for a source outside the pool, using master times effects level.
        audioSource.volume = audioSettings.masterVolume*audioSettings.soundEffectsVolume;
    }

	//pu/custom use
	public void PlayCustomSound(AudioClip clip, Vector3 position, GameObject emitter){

		// A non-null emitter makes the sound loop until StopSound gets that emitter or the slot is
		// reused.
		PrepareNextSoundAndPlay (clip, position, audioSettings.masterVolume*audioSettings.soundEffectsVolume, emitter);

	}

	//stop looping sound form specific emitter
	public void StopSound(GameObject emitter){

		// Stops only the first slot bound to the emitter and then returns.
		for (int i = 0; i < genericSounds.Length; i++) {

			if (this.emitters [i] == emitter) {
				this.genericSounds [i].Stop ();
				this.emitters [i] = null;
				return;
			}

		}
	}

	private void PrepareNextSoundAndPlay(AudioClip clip, Vector3 position, float volume, GameObject emitter){

		if (this.genericMax > 0) {
			this.genericSounds[this.genericPointer].gameObject.transform.position = position;
			// Whatever the slot was still playing is cut off: with 18 slots, the 19th call reuses
			// slot 0.
			this.genericSounds[this.genericPointer].Stop();
			this.genericSounds[this.genericPointer].clip = clip;
			this.genericSounds[this.genericPointer].volume = volume;
			if (emitter != null) {
				this.emitters [this.genericPointer] = emitter;
				this.genericSounds [this.genericPointer].loop = true;
			} else {
				this.emitters [this.genericPointer] = null;
				this.genericSounds [this.genericPointer].loop = false;
			}
			// The post-increment advances the pointer after this slot starts.
			this.genericSounds[this.genericPointer++].Play();

			// Wraps the pointer, so 17 becomes 18 and then 0.
			this.genericPointer %= this.genericSounds.Length;
		}
	}

}
