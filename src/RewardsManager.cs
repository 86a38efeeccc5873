/*
 * Holds the daily landing reward table and hands out single entries, each wrapped in a fresh
 * RewardInfo; RewardsData's static constructor parses the table once, on first use of that class.
 */
using System;
using UnityEngine;

[Serializable]
public class Reward
{
    public int number;
}

public class RewardInfo
{
    public Reward reward;
}

/// <summary>
/// The daily landing rewards, loaded once from Resources/DailyLandingAwards.json.
/// </summary>
public static class RewardsData
{
    public static DailyLandingAwards dailyLandingAwards;

    static RewardsData()
    {
        DailyLandingAwards.TryParse(Resources.Load<TextAsset>("DailyLandingAwards").text, out dailyLandingAwards);
    }
}

public class RewardsManager
{
    private static RewardsManager _instance;
    public static RewardsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new RewardsManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Day 1 is the first reward.
    /// </summary>
    public RewardInfo GetDailyLandingAwardByID(int day)
    {
        RewardInfo info = new RewardInfo();
        // Day counts from 1, so day 3 reads index 2; day 0, or a day past the table's last entry,
        // falls outside its range.
        info.reward = RewardsData.dailyLandingAwards.rewards[day - 1];
        return info;
    }
}
