using System;
using UnityEngine;
using Cultivate;

/// <summary>
/// The player's own data: balances, flags, time stamps and streaks. ImmediatelySave keeps it and
/// DataBase's progress in PlayerPrefs; Instance loads what was kept.
/// </summary>
[Serializable]
public class GameDataInfo
{
    private static GameDataInfo _instance;
    public static GameDataInfo Instance
    {
        get
        {
            if (_instance == null)
            {
                string saved = PlayerPrefsDict.GetString("GameDataInfo");
                _instance = saved == "" ? new GameDataInfo() : JsonUtility.FromJson<GameDataInfo>(saved);
            }
            return _instance;
        }
    }

    public int amountOfCoins = 1000;
    public int amountOfKeys = 5;
    public int currentCharacter;
    public bool isFirstOpenUpdate;
    public bool dialogueCompleted;
    public int DayFreeVideoGetCoinAmount;
    public int AmountOfClickDayFreeCoins;
    public bool ChangeLocalTime;
    public bool UpdateFromLastApp;
    public int Version;
    public int NewPlayerBuildProgress;
    public int[] collectedCharacterPrice = new int[5];
    public int dailyLandingDays;
    public string dailyLandingLastDay = "";
    public long lastPlayTime = DateTime.UtcNow.Ticks;

    public DateTime LastPlayTime
    {
        get
        {
            return new DateTime(lastPlayTime);
        }
        set
        {
            lastPlayTime = value.Ticks;
        }
    }

    public void ImmediatelySave()
    {
        // Both values are set before the one write, so a save never keeps half of the pair.
        PlayerPrefs.SetString("GameDataInfo", JsonUtility.ToJson(this));
        PlayerPrefs.SetString("DataBase", DataBase.Instance.Save());
        PlayerPrefs.Save();
    }

    public bool IsCharacterTypeUnlock(Characters.CharacterType type)
    {
        var data = Characters.characterData[type];
        return data.unlockType == Characters.UnlockType.free || collectedCharacterPrice[(int)type] >= data.Price;
    }

    /// <summary>
    /// Adds to what was collected toward the character's price, stopping at int.MaxValue.
    /// </summary>
    public void CollectCharacterPrice(Characters.CharacterType type, int amount)
    {
        collectedCharacterPrice[(int)type] = (int)Math.Min((long)collectedCharacterPrice[(int)type] + amount, int.MaxValue);
    }

    public void ResetCollectedCharacterPrice(Characters.CharacterType type)
    {
        collectedCharacterPrice[(int)type] = 0;
    }

    /// <summary>
    /// Days claimed in a row. haveGet is set when today's reward is claimed; a streak whose last
    /// claim is older than yesterday is broken and counts 0.
    /// </summary>
    public int GetDailyLandingDaysInRow(out bool haveGet)
    {
        haveGet = dailyLandingLastDay == DateTime.Today.ToString("yyyy-MM-dd");
        if (haveGet || dailyLandingLastDay == DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"))
        {
            return dailyLandingDays;
        }
        return 0;
    }
}
