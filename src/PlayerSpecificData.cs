/*
 * A player's profile (name, key shortcuts, battle plans, network alias), stored with
 * BinaryFormatter in a .psd file under the persistent data path. The file name is the first six
 * characters of the name plus a two-digit slot. Names that share a prefix are told apart by the
 * stored playerName and take later slots. counter keeps the slot found on load, and Save writes
 * back to that slot. Battle plan edits and removals save at once.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class PlayerSpecificData
{
    public string playerName;
    public int counter;
    public Dictionary<String, KeyCode> shortcuts;
    public List<BattlePlan> battlePlans;
    public string networkAlias;


    public PlayerSpecificData()
    {
        
    }

    public static PlayerSpecificData LoadFromFile(String playerName)
    {
        BinaryFormatter bf = new BinaryFormatter();
        // Slots are tried in order. A missing or unreadable slot gives a fresh profile bound to
        // that slot. A readable file belonging to another name moves on to the next slot. If all
        // 100 slots hold other players, the result is null.
        for (int i = 0; i < 100; i++)
        {
            if (File.Exists(Application.persistentDataPath + "/" + ShortenedPlayerName(playerName, i) + ".psd"))
            {
                try
                {
                    PlayerSpecificData data;
                    // Closed on every path: a handle left open by a failed read would block the next Save.
                    using (FileStream file = File.Open(Application.persistentDataPath + "/" + ShortenedPlayerName(playerName, i) + ".psd", FileMode.OpenOrCreate))
                    {
                        data = (PlayerSpecificData)bf.Deserialize(file);
                    }
                    if(data.playerName == playerName)
                    {
                        data.counter = i;
                        // A stored profile may come back with these fields null, so they are
                        // replaced to keep the plan methods below from failing.
                        if(data.shortcuts == null)
                        {
                            data.shortcuts = new Dictionary<String, KeyCode>();
                        }
                        if(data.battlePlans == null)
                        {
                            data.battlePlans = new List<BattlePlan>();
                        }
                        return data;
                    }
                } catch (Exception)
                {
                    return new PlayerSpecificData() { playerName = playerName, counter = i, shortcuts = new Dictionary<String, KeyCode>(), battlePlans = new List<BattlePlan>() };
                }
            }
            else
            {
                return new PlayerSpecificData() { playerName = playerName, counter = i, shortcuts = new Dictionary<String, KeyCode>(), battlePlans = new List<BattlePlan>() };
            }
        }
        return null;
    }

    public void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/" + ShortenedPlayerName(playerName, counter) + ".psd");
        bf.Serialize(file, this);
        file.Close();
    }

    private void OnApplicationQuit()
    {
        Debug.Log("Saving...");
        Save();
    }

    private static string ShortenedPlayerName(String playerName, int counter)
    {
        // For example, "Alexander" in slot 3 gives "Alexan03", and "Bo" in slot 0 gives "Bo00".
        return playerName.Substring(0, Mathf.Min(6, playerName.Length)) + counter.ToString("00");
    }

    /// <summary>
    /// When nothing matches, returns a new plan with that name that is not added to the list until
    /// SaveBattlePlan.
    /// </summary>
    public BattlePlan GetBattlePlanByName(String desiredName)
    {
        foreach (var plan in battlePlans)
        {
            if (plan.name == desiredName)
            {
                return plan;
            }
        }
        return new BattlePlan() { name = desiredName };
    }

    /// <summary>
    /// The first stored plan that has the old name or is the same object wins. With no match,
    /// activePlan is appended. A different matching object takes activePlan's name, bosses and
    /// defenders.
    /// </summary>
    public void SaveBattlePlan(BattlePlan activePlan, string oldName)
    {
        BattlePlan planToUpdate = null;
        foreach (var plan in battlePlans)
        {
            if (plan.name == oldName || activePlan == plan)
            {
                planToUpdate = plan;
                break;
            }
        }
        if(planToUpdate == null)
        {
            //Add new plan if it did not exist before
            battlePlans.Add(activePlan);
        }
        else if(planToUpdate != activePlan)
        {
            //Copy the active plan into the stored plan if they are different objects
            planToUpdate.name = activePlan.name;
            planToUpdate.bosses = activePlan.bosses;
            planToUpdate.defenders = activePlan.defenders;
        }
        Save();
    }

    public void RemovePlanByName(String name)
    {
        foreach(var plan in battlePlans)
        {
            if(plan.name == name)
            {
                // The break is needed because changing the list during foreach would throw on the
                // next step. Only the first plan with that name is removed.
                battlePlans.Remove(plan);
                break;
            }
        }
        Save();
    }
}
