/*
 * Drives the menu scene through the Harness by typing into fields, clicking buttons, moving
 * sliders and waiting, then checks what is shown, what lands in the data folder and the state of
 * the music sources. Each test builds its own Harness on a fresh temporary folder, so no pilot or
 * settings carry over between tests. Restart starts a new host on the same folder, so any check
 * made after it shows what was saved and then read back.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu scene's jobs: pilot, main menu, audio settings.</summary>
public class MenuTests
{
	[Fact]
	public void PilotIsCreatedSavedRestoredAndPicked()
	{
		// With no folder given, the Harness makes an empty temp folder, so there is no pilot yet
		// and the new-player window is what shows first.
		using (var h = new Harness())
		{
			Assert.True(h.Shown("Canvas/NewPlayerMenu"));
			Assert.False(h.Shown("Canvas/MainMenu"));

			// A name with "!" or an empty one leaves OK disabled, and clicking it does nothing.
			h.Do("type Canvas/NewPlayerMenu/PilotName Maverick!");
			Assert.False(h.At<Button>("Canvas/NewPlayerMenu/OK").interactable);
			h.Do("click Canvas/NewPlayerMenu/OK");
			Assert.True(h.Shown("Canvas/NewPlayerMenu"));
			h.Do("type Canvas/NewPlayerMenu/PilotName");
			Assert.False(h.At<Button>("Canvas/NewPlayerMenu/OK").interactable);

			// A pilot file left unreadable (e.g. by an older version) gives way to a new profile.
			File.WriteAllText(Path.Combine(h.dataDir, "Maveri00.psd"), "old");
			h.Do("type Canvas/NewPlayerMenu/PilotName Maverick");
			h.Do("click Canvas/NewPlayerMenu/OK");
			Assert.True(File.Exists(Path.Combine(h.dataDir, "gameSettings.gs")));
			Assert.True(File.Exists(Path.Combine(h.dataDir, "Maveri00.psd")));
			Assert.True(h.Shown("Canvas/MainMenu"));
			Assert.Equal("Maverick", h.At("Canvas/MainMenu/PilotName").GetComponentInChildren<Text>().text);

			// Restart swaps in a new host and log on the same folder, so the main menu opening
			// with this name proves the pilot was read back from disk.
			h.Restart();
			Assert.True(h.Shown("Canvas/MainMenu"));
			Assert.False(h.Shown("Canvas/NewPlayerMenu"));
			Assert.Equal("Maverick", h.At("Canvas/MainMenu/PilotName").GetComponentInChildren<Text>().text);

			// The pilot's name opens the window again: the known pilot is listed and filled in.
			h.Do("click Canvas/MainMenu/PilotName");
			Assert.Equal("Maverick", h.At<InputField>("Canvas/NewPlayerMenu/PilotName").text);
			// One pilot has been saved so far, so the list holds one entry.
			Assert.Equal(1, h.At("Canvas/NewPlayerMenu/PlayerList").transform.childCount);
			h.Do("type Canvas/NewPlayerMenu/PilotName Maverick2");
			h.Do("click Canvas/NewPlayerMenu/OK");
			// The second pilot gets the next numbered file, 01, alongside 00.
			Assert.True(File.Exists(Path.Combine(h.dataDir, "Maveri01.psd")));
			Assert.Equal("Maverick2", h.At("Canvas/MainMenu/PilotName").GetComponentInChildren<Text>().text);

			h.Do("click Canvas/MainMenu/PilotName");
			Assert.Equal(2, h.At("Canvas/NewPlayerMenu/PlayerList").transform.childCount);
			// Picking this entry fills the field with the first pilot; OK makes it current, and it
			// is still current after the restart below.
			h.Do("click Canvas/NewPlayerMenu/PlayerList/PlayerName(Clone)#1/Button");
			Assert.Equal("Maverick", h.At<InputField>("Canvas/NewPlayerMenu/PilotName").text);
			h.Do("click Canvas/NewPlayerMenu/OK");
			Assert.Equal("Maverick", h.At("Canvas/MainMenu/PilotName").GetComponentInChildren<Text>().text);
			h.Restart();
			Assert.Equal("Maverick", h.At("Canvas/MainMenu/PilotName").GetComponentInChildren<Text>().text);
		}
	}

	[Fact]
	public void MainMenuPlaysMusicWarnsWithoutPlanAndQuits()
	{
		using (var h = new Harness())
		{
			h.Do("type Canvas/NewPlayerMenu/PilotName Iceman");
			h.Do("click Canvas/NewPlayerMenu/OK");
			// The controller is found by its tag rather than through a Harness path.
			var audio = GameObject.FindGameObjectWithTag("AudioController").GetComponent<AudioController>();
			Assert.Equal("menuMusic", audio.music[audio.musicPlaying].clip.name);
			Assert.True(audio.music[audio.musicPlaying].isPlaying);
			// Silence and then a track, each before the last fade ends: the track still fades in.
			audio.SwitchMusic(AudioController.MusicType.Level1, false);
			h.Do("wait 1");
			audio.SwitchMusic(AudioController.MusicType.None, false);
			h.Do("wait 0.2");
			audio.SwitchMusic(AudioController.MusicType.Menu, false);
			h.Do("wait 3");
			Assert.True(audio.music[audio.musicPlaying].isPlaying);
			// The volume reaches the full 1 because, in a fresh folder, both the master and music
			// settings are still at their starting values.
			Assert.Equal(1f, audio.music[audio.musicPlaying].volume);
			// The music uses two sources indexed 0 and 1, so 1 - musicPlaying is the other one,
			// which must have stopped.
			Assert.False(audio.music[1 - audio.musicPlaying].isPlaying);

			h.Do("click Canvas/MainMenu/Multiplayer");
			// With no battle plan, Multiplayer lands on the planner's warning instead of the
			// multiplayer menu.
			Assert.True(h.Shown("Canvas/BattlePlanner/NoPlanWarning"));
			Assert.False(h.Shown("Canvas/MultiplayerMenu"));

			h.Do("click Canvas/BattlePlanner/Back");
			h.Do("click Canvas/MainMenu/Quit");
			// Quit only sets the host's flag, so the test process keeps running.
			Assert.True(h.host.Quit);
		}
	}

	[Fact]
	public void AudioSlidersChangeVolumesLiveSaveKeepsAndCancelRestores()
	{
		using (var h = new Harness())
		{
			h.Do("type Canvas/NewPlayerMenu/PilotName Goose");
			h.Do("click Canvas/NewPlayerMenu/OK");
			// Waiting lets the menu music finish fading in, so its volume follows the settings
			// alone.
			h.Do("wait 3");
			var audio = GameObject.FindGameObjectWithTag("AudioController").GetComponent<AudioController>();
			AudioSource music = audio.music[audio.musicPlaying];

			h.Do("click Canvas/MainMenu/Audio");
			Assert.Equal(1f, h.At<Slider>("Canvas/AudioMenu/Master").value);
			h.Do("slide Canvas/AudioMenu/Master 0.5");
			h.Do("slide Canvas/AudioMenu/Music 0.5");
			// Worked number: master 0.5 and music 0.5 give the source 0.25, the product of the
			// two.
			Assert.Equal(0.25f, music.volume, 3);
			h.Do("click Canvas/AudioMenu/Save");
			Assert.True(File.Exists(Path.Combine(h.dataDir, "audioSettings.asv")));

			h.Restart();
			h.Do("click Canvas/MainMenu/Audio");
			Assert.Equal(0.5f, h.At<Slider>("Canvas/AudioMenu/Master").value);
			h.Do("slide Canvas/AudioMenu/Master 0.2");
			h.Do("click Canvas/AudioMenu/Cancel");
			// The controller is fetched again because Restart built a new host, and the reference
			// taken earlier came from the old one.
			audio = GameObject.FindGameObjectWithTag("AudioController").GetComponent<AudioController>();
			Assert.Equal(0.5f, audio.audioSettings.masterVolume);
			// Cancel undoes the live 0.2 slide and brings back the saved 0.5 master, so the music
			// returns to 0.5 × 0.5 = 0.25.
			Assert.Equal(0.25f, audio.music[audio.musicPlaying].volume, 3);
			h.Do("click Canvas/MainMenu/Audio");
			Assert.Equal(0.5f, h.At<Slider>("Canvas/AudioMenu/Master").value);
		}
	}
}
