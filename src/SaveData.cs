/*
 * Defines the serializable save state: options, each character's skin choice, crystals, stage
 * records, unlocks, redeemed codes and progress. The constructor gives each of four characters
 * skin index 0, unlocks two of them and creates empty lists.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class OptionData
{
    /// <summary>
    /// The constructor does not create OptionData, so it stays null until it is assigned.
    /// </summary>
    public Dictionary<string, float> audioVolume;
    public ControlType controlType;
}

[Serializable]
public class StageRecord
{
    public List<int> hiScore = new List<int>();
    public List<int> maxCombo = new List<int>();
}

[Serializable]
public class SaveData
{
    public OptionData optionData;
    /// <summary>
    /// Maps a character name to an index into that character's skin objects, as PlayerController
    /// reads it.
    /// </summary>
    public Dictionary<string, int> charSkins;
    public int crystal;
    public List<StageRecord> stageRecords = new List<StageRecord>();
    public List<string> unlockedCharacters;
    public List<string> unlockedSkins;
    public List<string> redeemedCodes;
    public int clearedStage;
    public int lastMap;
    public Difficulty selectedDifficulty;
    public List<string> doneConversation;

    [HideInInspector]
    public string lastVersion;

    public SaveData()
    {
        charSkins = new Dictionary<string, int>()
        {
            { "necta", 0 },
            { "mikan" , 0 },
            { "mao", 0 },
            { "ghina", 0 }
        };
        unlockedCharacters = new List<string>() { "necta", "mikan" };
        unlockedSkins = new List<string>();
        redeemedCodes = new List<string>();
        doneConversation = new List<string>();
    }
}
