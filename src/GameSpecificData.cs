/*
 * Holds settings shared by all players, which are the last player and the known player names. It
 * stores them with BinaryFormatter in gameSettings.gs under Unity's persistent data path. Loading
 * never throws: any failure to open or read the file gives a fresh instance with an empty player
 * list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class GameSpecificData
{
    public string lastPlayer;
    public List<string> existingPlayers;

    public GameSpecificData()
    {
        existingPlayers = new List<string>();
    }

    public void Save()
    {
        SaveToFile(this);
    }

    public static GameSpecificData LoadFromFile()
    {
        BinaryFormatter bf = new BinaryFormatter();

        try
        {
            // Closed on every path: a handle left open by the failed read would block the next Save.
            using (FileStream file = File.Open(Application.persistentDataPath + "/gameSettings.gs", FileMode.OpenOrCreate))
            {
                // On a first run, OpenOrCreate makes an empty file, so Deserialize throws and the
                // catch below returns defaults.
                return (GameSpecificData)bf.Deserialize(file);
            }
        }
        catch (Exception)
        {
            return new GameSpecificData();
        }
    }

    public static void SaveToFile(GameSpecificData settings)
    {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create truncates any earlier file, so each save replaces the whole contents.
        FileStream file = File.Create(Application.persistentDataPath + "/gameSettings.gs");
        bf.Serialize(file, settings);
        file.Close();
    }
}
