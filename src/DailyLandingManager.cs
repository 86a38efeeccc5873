/*
 * Drives the daily login reward strip. DailyLandingAwards is the JSON-serializable list of
 * rewards. One DailyLandingHelp sits on each day cell and is given a one-based day number through
 * Init, which also fetches that day's reward. Refresh then compares the cell's number with the
 * login streak from GameDataInfo to choose its backgrounds, check mark and labels. The cell whose
 * number equals the reward count is the final big box: it shows description text and no reward
 * number.
 */
using UnityEngine;
using System;


#region Reward Config
[Serializable]
public class DailyLandingAwards
{
    public Reward[] rewards;

    public string ToJson()
    {
        return JsonUtility.ToJson(this);
    }

    /// <summary>
    /// Any exception from JsonUtility makes this return false with a null result; otherwise it
    /// returns true.
    /// </summary>
    public static bool TryParse(string json, out DailyLandingAwards reward)
    {
        try
        {
            reward = JsonUtility.FromJson<DailyLandingAwards>(json);
            return true;
        }
        catch
        {
            reward = null;
            return false;
        }
    }

}
#endregion

public class DailyLandingHelp : MonoBehaviour
{
    [SerializeField]
    int dayIndex;
    [SerializeField]
    UILabel dayLbl;
    [SerializeField]
    UILabel rewardLbl;
    [SerializeField]
    UISprite checkMskSpr;
    [SerializeField]
    UISprite backgroundInactive;
    [SerializeField]
    UISprite backgroundActive;
    [SerializeField]
    UISprite backgroundGet;
    [SerializeField]
    UISprite rewardIconSpr;
    [SerializeField]
    UILabel descripe;

    RewardInfo award;

    public void Init(int dayId)
    {
        dayIndex = dayId;
        award = RewardsManager.Instance.GetDailyLandingAwardByID(dayId);

        // The final day's cell hides the reward number, because it shows a description instead.
        if (dayId != RewardsData.dailyLandingAwards.rewards.Length)
            rewardLbl.text = award.reward.number.ToString();
        else
            rewardLbl.enabled = false;
    }

    public void Refresh()
    {
        int bigDay = RewardsData.dailyLandingAwards.rewards.Length;

        bool haveGet;
        // The streak is clamped to the range 0 to bigDay, then reduced by one when haveGet is
        // true. For example, with 7 days, a streak of 3 and haveGet true, landingdays is 2. Cell 3
        // becomes the current cell with its check mark shown, cells 1 and 2 show as claimed, and
        // cells 4 to 6 show as inactive.
        int landingdays = Mathf.Clamp
            (GameDataInfo.Instance.GetDailyLandingDaysInRow(out haveGet), 0, bigDay);

        if (haveGet)
            landingdays--;

        if (dayIndex == bigDay)
        {
            dayLbl.text = "天 " + dayIndex;
            descripe.enabled = true;
            descripe.text = "我的超级礼盒 !";

            // The description switches once landingdays reaches bigDay - 1 and haveGet is true.
            if (landingdays >= bigDay - 1 && haveGet)
                descripe.text = "回来赢得超级礼盒 !";

            checkMskSpr.enabled = false;
            rewardLbl.enabled = false;
        }
        else
        {
            descripe.enabled = false;
            dayLbl.text = dayIndex.ToString();
            // Here dayIndex - 1 is compared with landingdays, so the cell for day 1 matches a
            // count of 0.
            if (dayIndex - 1 == landingdays)
            {
                checkMskSpr.enabled = haveGet;
                backgroundInactive.enabled = false;
                backgroundActive.enabled = !haveGet;
                backgroundGet.enabled = haveGet;
                rewardLbl.enabled = !haveGet;
            }
            else if (dayIndex - 1 < landingdays)
            {
                rewardLbl.enabled = false;
                checkMskSpr.enabled = true;
                backgroundInactive.enabled = false;
                backgroundActive.enabled = false;
                backgroundGet.enabled = true;
            }
            else
            {
                rewardLbl.enabled = true;
                checkMskSpr.enabled = false;
                backgroundInactive.enabled = true;
                backgroundActive.enabled = false;
                backgroundGet.enabled = false;
            }
        }

    }
}
