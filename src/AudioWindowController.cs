/*
 * Audio settings window that lets volume changes take effect while it is open, then either keeps
 * or discards them. OnEnable copies the controller's settings into a new object, hands that copy
 * to the controller and keeps the original. Update writes the slider values into the copy each
 * frame. Save makes the copy permanent and persists it, while Cancel puts the original back.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioWindowController : MonoBehaviour {

	private AudioController audioController;

	public Slider master;
	public Slider music;
	public Slider sound;
	public Slider ui;

	private AudioSettings currentSettings;
	/// <summary>
	/// The settings object the controller held when the window opened; Cancel restores it.
	/// </summary>
	private AudioSettings originalSetings;

    private void OnEnable()
    {
		audioController = GameObject.FindGameObjectWithTag("AudioController").GetComponent<AudioController>();

		originalSetings = audioController.audioSettings;

		currentSettings = new AudioSettings();

		currentSettings.masterVolume = audioController.audioSettings.masterVolume;
		currentSettings.soundEffectsVolume = audioController.audioSettings.soundEffectsVolume;
		currentSettings.uiVolume = audioController.audioSettings.uiVolume;
		currentSettings.musicVolume = audioController.audioSettings.musicVolume;

		master.value = currentSettings.masterVolume;
		sound.value = currentSettings.soundEffectsVolume;
		ui.value = currentSettings.uiVolume;
		music.value = currentSettings.musicVolume;

		// Turned on here and off again in both Save and Cancel. OnEnable must run before either of
		// them, since both use audioController without a null check.
		audioController.liveVolumeRecompute = true;

		// From here on the controller holds the copy, so slider edits never touch the original
		// that Cancel hands back.
		audioController.audioSettings = currentSettings;

    }

    // Update is called once per frame
    void Update () {
		currentSettings.masterVolume = master.value;
		currentSettings.soundEffectsVolume = sound.value;
		currentSettings.uiVolume = ui.value;
		currentSettings.musicVolume = music.value;
	}

	public void Save() {
		currentSettings.masterVolume = master.value;
		currentSettings.soundEffectsVolume = sound.value;
		currentSettings.uiVolume = ui.value;
		currentSettings.musicVolume = music.value;

		// After Save the controller keeps the edited copy as its settings; originalSetings is not
		// updated.
		audioController.audioSettings.masterVolume = currentSettings.masterVolume;
		audioController.audioSettings.soundEffectsVolume = currentSettings.soundEffectsVolume;
		audioController.audioSettings.uiVolume = currentSettings.uiVolume;
		audioController.audioSettings.musicVolume = currentSettings.musicVolume;

		audioController.liveVolumeRecompute = false;

		audioController.audioSettings.Save();
	}

	public void Cancel() {
		audioController.liveVolumeRecompute = false;

		audioController.audioSettings = originalSetings;

		// Only the playing music track is reset by hand, to the original master volume times the
		// original music volume; for example, 0.8 and 0.5 give 0.4. Live recompute is already off
		// by this point.
		audioController.music [audioController.musicPlaying].volume = originalSetings.masterVolume * originalSetings.musicVolume;
	}


}
