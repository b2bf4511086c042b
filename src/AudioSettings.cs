/*
 * Keeps four volume levels and stores them as JSON in a file under the application's persistent
 * data path. Save writes the current instance through SaveToFile, and LoadFromFile reads the same
 * file back.
 */
using UnityEngine;
using System.IO;

[System.Serializable]
public class AudioSettings
{
    public float masterVolume;
    public float soundEffectsVolume;
    public float uiVolume;
    public float musicVolume;

    public void Save()
    {
        AudioSettings.SaveToFile(this);
    }

    public static AudioSettings LoadFromFile()
    {
        try
        {
            string json = File.ReadAllText(Application.persistentDataPath + "/audioSettings.asv");
            return JsonUtility.FromJson<AudioSettings>(json);
        }
        catch (System.Exception)
        {
            // Any failure while reading or parsing, such as a missing file on first run, yields
            // every volume at 1.
            return new AudioSettings{ masterVolume = 1f, soundEffectsVolume = 1f, uiVolume = 1f, musicVolume = 1f};
        }
        
    }

    public static void SaveToFile(AudioSettings settings)
    {
        // Overwrites any earlier file; exceptions here are not caught, unlike on loading.
        File.WriteAllText(Application.persistentDataPath + "/audioSettings.asv", JsonUtility.ToJson(settings));
    }
}
