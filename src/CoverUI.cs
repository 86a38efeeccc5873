/*
 * Drives the title screen shown before play. Show starts an icon ad, runs two once-per-day checks
 * keyed by stored date strings, and starts a coroutine. After half a second the coroutine checks
 * how long the player was away, using server time or a local UTC fallback. It may open
 * ReturnRewardPopup and then CompensatePopup, queuing the second behind the first. Only after that
 * does it set canChange, which OnClick needs before it moves on to FrontUI or StoryPanel. Gaining
 * and losing focus show and hide the same ad.
 */
using UnityEngine;
using System.Collections;
using Cultivate;
using System.Collections.Generic;
using System;

public class CoverUI : UIBaseScreen
{
    /// <summary>
    /// Stays false until WaitToChangeScreen reaches its end, so a click on the screen before the
    /// return and compensation checks have run is ignored.
    /// </summary>
    bool canChange = false;
    /// <summary>
    /// Set to true together with canChange once the startup coroutine completes.
    /// </summary>
    bool hasShowed = false;
    /// <summary>
    /// Set when CheckReturnTime opens the return reward popup, so compensation queues behind it.
    /// </summary>
    bool hasPopupShowed = false;

    public override void Show()
    {
        base.Show();
        AdStrategy.Instance.ShowDeliciousIconAd();

        // Each call to Show starts a fresh run of the coroutine.
        StartCoroutine(WaitToChangeScreen());

        SendUMEventMessage();
        CheckFreeVideoGetCoin();

        // If this child path is missing, the label is left unchanged; if it is found, its text is
        // overwritten with a fixed string.
        var textRoot = this.transform.Find("Animator/play/play/Label");
        if (textRoot != null)
        {
            UILabel textLabel = textRoot.gameObject.GetComponent<UILabel>();
            textLabel.text = "开始";
        }
    }

    public override void Hide()
    {
        AdStrategy.Instance.CloseDeliciousIconAd();

        base.Hide();
    }

    void CheckFreeVideoGetCoin()
    {
        // The stored day string is compared with today's; only the first Show on a new local day
        // resets the free-video allowance to 8 and records the day.
        if(DateTime.Today.ToString().Equals(PlayerPrefsDict.GetString("FreeVideoGetCoinDay")) == false)
        {
            GameDataInfo.Instance.DayFreeVideoGetCoinAmount = 8; 
            PlayerPrefsDict.SetString("FreeVideoGetCoinDay", DateTime.Today.ToString());
        } 
    }

    void SendUMEventMessage()
    {
        // The day is recorded before any event is sent, so at most one event goes out per day. A
        // count of 0 sends nothing, 1 to 5 each send their own event, and 6 or more share one
        // event.
        if(DateTime.Today.ToString().Equals(PlayerPrefsDict.GetString("SendClickFreeAmountDay")) == false)
        {
            PlayerPrefsDict.SetString("SendClickFreeAmountDay", DateTime.Today.ToString()); 
            if(GameDataInfo.Instance.AmountOfClickDayFreeCoins == 1)
            {
                IvyCloud.Instance.Statistics("", "", "get_online_reward_1time");
            }
            if(GameDataInfo.Instance.AmountOfClickDayFreeCoins == 2)
            {
                IvyCloud.Instance.Statistics("", "", "get_online_reward_2time");
            }
            if(GameDataInfo.Instance.AmountOfClickDayFreeCoins == 3)
            {
                IvyCloud.Instance.Statistics("", "", "get_online_reward_3time");
            }
            if(GameDataInfo.Instance.AmountOfClickDayFreeCoins == 4)
            {
                IvyCloud.Instance.Statistics("", "", "get_online_reward_4time");
            }
            if(GameDataInfo.Instance.AmountOfClickDayFreeCoins == 5)
            {
                IvyCloud.Instance.Statistics("", "", "get_online_reward_5time");
            }
            if(GameDataInfo.Instance.AmountOfClickDayFreeCoins > 5)
            {
                IvyCloud.Instance.Statistics("", "", "get_online_reward_5time_");
            }
        } 
    }

    IEnumerator WaitToChangeScreen()
    {
        yield return new WaitForSeconds(0.5f);

        // Cleared so that a return popup from an earlier Show does not make this run queue the
        // compensation popup.
        hasPopupShowed = false;

        if (ServeTimeUpdate.Instance.ServerTimeValid())
        {
            HandleServerTime();
        }
        else
        {
            // Fallback without server time. If now is more than a minute past LastPlayTime,
            // LastPlayTime moves to 23:59 of today (UTC), which is under a day ahead. The next
            // check can then only fire if LastPlayTime was already over a day in the future. For
            // example, if it is 30 hours ahead, TotalDays is -1.25, which sets ChangeLocalTime.
            var localTime = DateTime.UtcNow;
            if ((localTime - GameDataInfo.Instance.LastPlayTime).TotalMinutes > 1)
            {
                var dayToSave = new DateTime(localTime.Year, localTime.Month,
                    localTime.Day, 23, 59, 0);
                GameDataInfo.Instance.LastPlayTime = dayToSave;
            }
            if ((localTime - GameDataInfo.Instance.LastPlayTime).TotalDays < -1)
            {
                GameDataInfo.Instance.ChangeLocalTime = true;
            }
        }


        // Data carried over from an earlier install is raised to version 4 if it is lower.
        if (GameDataInfo.Instance.UpdateFromLastApp && GameDataInfo.Instance.Version < 4)
            GameDataInfo.Instance.Version = 4;


        if (!GameDataInfo.Instance.isFirstOpenUpdate)
        {
            // 更新上一版本数据时不执行补偿
            int curCacheLevel = 0, curCacheKeys = 0;
            // When either cached value is non-zero, the zero one falls back to a default. For
            // example, level 0 and keys 5 give 1000 coins and 5 keys.
            DataBase.Instance.Check(out curCacheLevel, out curCacheKeys);
            if (curCacheLevel != 0 || curCacheKeys != 0)
            {
                CompensatePopup.coins = curCacheLevel != 0 ? curCacheLevel : 1000;
                CompensatePopup.keys = curCacheKeys != 0 ? curCacheKeys : 10;

                // If the return reward popup was opened in this run, compensation waits in the
                // queue behind it instead of being pushed on top.
                if (hasPopupShowed)
                    UIScreenController.Instance.QueuePopup("CompensatePopup");
                else
                    UIScreenController.Instance.PushPopup("CompensatePopup");
            }
        }

        
        // Waits one more frame before the screen accepts clicks.
        yield return null;

        hasShowed = true;
        canChange = true;
    }

    /// <summary>
    /// Because LastPlayTime is stored as 23:59 of the last day played, three days means opening on
    /// the fourth calendar day after it. For example, 00:01 that day gives a gap of 3.0007 days, so
    /// the popup opens. A set ChangeLocalTime flag suppresses the reward once. Whatever the result,
    /// the flag is then cleared and LastPlayTime moves to 23:59 of the current day.
    /// </summary>
    void CheckReturnTime(DateTime now)
    {
        DateTime dayToCache = new DateTime(now.Year, now.Month,
            now.Day, 23, 59, 0);

        if ((now - GameDataInfo.Instance.LastPlayTime).TotalDays >= 3 && 
            !GameDataInfo.Instance.ChangeLocalTime)
        {
            UIScreenController.Instance.PushPopup("ReturnRewardPopup");
            hasPopupShowed = true;
        }
        GameDataInfo.Instance.ChangeLocalTime = false;
        GameDataInfo.Instance.LastPlayTime = dayToCache;
    }

    void HandleServerTime()
    {
        var nowTime = ServeTimeUpdate.Instance.GetServiceDateTime();
        CheckReturnTime(nowTime);
    }

    /// <summary>
    /// Does nothing until canChange is set. A remote config value of 1 marks the dialogue completed
    /// in the game data, so every later click also skips the story. Dialogue data is loaded only
    /// when the story screen is about to be shown.
    /// </summary>
    public void OnClick()
    {
        if(canChange)
        {
            //查询firebase是否决定跳过对话
            int result = RiseSdk.Instance.GetRemoteConfigInt("first_start_stage_config");
            if(result == 1)
            {
                GameDataInfo.Instance.dialogueCompleted = true;
            }

            if(!GameDataInfo.Instance.dialogueCompleted)
                Dialogue.DialogueDatas.Instance.Load();

            if(GameDataInfo.Instance.dialogueCompleted)
                UIScreenController.Instance.PushScreen("FrontUI");
            else
                UIScreenController.Instance.PushScreen("StoryPanel");

            AdStrategy.Instance.SetStartTime();
        }      
    }

    public override void GainFocus()
    {
        AdStrategy.Instance.ShowDeliciousIconAd();
    }

    public override void LooseFocus()
    {
        AdStrategy.Instance.CloseDeliciousIconAd();
    }
}
