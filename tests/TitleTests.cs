/*
 * Covers the title flow: the cover screen's first frames, how the icon ad follows popups and
 * screens, the route from a cover tap into the dialogue or the front screen, daily allowances and
 * time checks, compensation paid once, and popup queuing. StartGame builds the scene and runs one
 * frame. Most tests then wait 16 frames before tapping or checking popups, because the cover
 * ignores a tap made before that.
 */
using System;
using UnityEngine;
using Xunit;
using Cultivate;

public class TitleTests : GameTest
{
    private Scene StartGame()
    {
        Scene scene = Scene.Build();
        Scene.Frames(1);
        return scene;
    }

    private static bool Shown(Scene scene, string name)
    {
        return scene.Screen(name).gameObject.activeSelf;
    }

    [Fact]
    public void TitleScreenShowsTheAdResetsTheDayAndAcceptsTapsAfterWaiting()
    {
        // With three free-coin clicks stored, the start logs the online-reward event once and sets
        // the daily video allowance to 8.
        GameDataInfo.Instance.AmountOfClickDayFreeCoins = 3;
        Scene scene = StartGame();
        Assert.True(Shown(scene, "CoverUI"));
        Assert.Equal("开始", scene.cover.transform.Find("Animator/play/play/Label").GetComponent<UILabel>().text);
        Assert.True(AdStrategy.Instance.iconAdShowing);
        Assert.Equal(8, GameDataInfo.Instance.DayFreeVideoGetCoinAmount);
        Assert.Equal(new[] { "get_online_reward_3time" }, IvyCloud.Instance.events);

        // The first tap comes too early and is ignored. After 16 frames the second opens the
        // story.
        scene.cover.OnClick();
        Assert.True(Shown(scene, "CoverUI"));
        Scene.Frames(16);
        Assert.False(Shown(scene, "ReturnRewardPopup"));
        Assert.False(Shown(scene, "CompensatePopup"));
        scene.cover.OnClick();
        Assert.True(Shown(scene, "StoryPanel"));
        Assert.Equal("欢迎回家！", Dialogue.DialogueDatas.Instance.lines[0]);
        Assert.NotEqual(default(DateTime), AdStrategy.Instance.startTime);

        // The same day, the allowance and the event are not given again.
        GameDataInfo.Instance.DayFreeVideoGetCoinAmount = 2;
        UIScreenController.Instance.PushScreen("CoverUI");
        Assert.Equal(2, GameDataInfo.Instance.DayFreeVideoGetCoinAmount);
        Assert.Single(IvyCloud.Instance.events);
    }

    [Fact]
    public void TheIconAdFollowsFocusAndHiding()
    {
        Scene scene = StartGame();
        // A popup takes focus and hides the icon ad, and closing it shows the ad again.
        UIScreenController.Instance.PushPopup("BuildNotEnoughPopup");
        Assert.False(AdStrategy.Instance.iconAdShowing);
        UIScreenController.Instance.ClosePopup(null);
        Assert.True(AdStrategy.Instance.iconAdShowing);
        UIScreenController.Instance.PushScreen("FrontUI");
        Assert.False(AdStrategy.Instance.iconAdShowing);
        Assert.False(Shown(scene, "CoverUI"));
    }

    [Fact]
    public void RemoteConfigOrAFinishedDialogueGoesToTheFrontScreen()
    {
        // With this remote value the cover tap skips the dialogue, marks it done and leaves its
        // lines null.
        RiseSdk.Instance.remoteConfig["first_start_stage_config"] = 1;
        Scene scene = StartGame();
        Scene.Frames(16);
        scene.cover.OnClick();
        Assert.True(Shown(scene, "FrontUI"));
        Assert.True(GameDataInfo.Instance.dialogueCompleted);
        Assert.Null(Dialogue.DialogueDatas.Instance.lines);
    }

    [Fact]
    public void APlayerAwayThreeDaysGetsTheReturnReward()
    {
        // Four days away is more than the three-day threshold, so the return reward opens and
        // LastPlayTime moves to 23:59 today.
        GameDataInfo.Instance.LastPlayTime = DateTime.UtcNow.AddDays(-4);
        Scene scene = StartGame();
        Scene.Frames(16);
        Assert.True(Shown(scene, "ReturnRewardPopup"));
        DateTime today = DateTime.UtcNow;
        Assert.Equal(new DateTime(today.Year, today.Month, today.Day, 23, 59, 0), GameDataInfo.Instance.LastPlayTime);
    }

    [Fact]
    public void WithTheTimeServerOfflineTheLocalClockIsUsed()
    {
        // With the time server offline the reward popup stays closed, yet LastPlayTime still moves
        // to 23 hours today and no clock change is flagged.
        ServeTimeUpdate.Instance.offline = true;
        GameDataInfo.Instance.LastPlayTime = DateTime.UtcNow.AddDays(-4);
        Scene scene = StartGame();
        Scene.Frames(16);
        Assert.False(Shown(scene, "ReturnRewardPopup"));
        Assert.Equal(23, GameDataInfo.Instance.LastPlayTime.Hour);
        Assert.False(GameDataInfo.Instance.ChangeLocalTime);

        // A last play time ahead of the clock means the clock was turned back.
        GameDataInfo.Instance.LastPlayTime = DateTime.UtcNow.AddDays(2);
        UIScreenController.Instance.PushScreen("CoverUI");
        Scene.Frames(16);
        Assert.True(GameDataInfo.Instance.ChangeLocalTime);
    }

    [Fact]
    public void CompensationIsShownAndPaidOnce()
    {
        Scene scene = Scene.Build();
        // Unlocking room 1 and paying 500 for Kitty leads to compensation. After 17 frames the
        // balances read 1500 coins and 15 keys.
        DataBase.Instance.UnlockRoom(1);
        GameDataInfo.Instance.CollectCharacterPrice(Characters.CharacterType.Kitty, 500);
        Scene.Frames(17);
        Assert.True(Shown(scene, "CompensatePopup"));
        Assert.Equal(1500, GameDataInfo.Instance.amountOfCoins);
        Assert.Equal(15, GameDataInfo.Instance.amountOfKeys);

        // Showing the popup marks it seen. After a restart it neither shows nor pays again.
        scene.Screen("CompensatePopup").Show();
        Restart();
        Scene next = Scene.Build();
        Scene.Frames(17);
        Assert.False(Shown(next, "CompensatePopup"));
        Assert.Equal(1500, GameDataInfo.Instance.amountOfCoins);
    }

    [Fact]
    public void PopupsQueueAndGiveFocusBack()
    {
        Scene scene = StartGame();
        // The first queued popup shows at once, and the second waits for it to close. The close
        // callback runs, and focus passes to the waiting popup, so the icon ad returns only after
        // both are closed.
        UIScreenController.Instance.QueuePopup("BuildSharePopup");
        Assert.True(Shown(scene, "BuildSharePopup"));
        UIScreenController.Instance.QueuePopup("BuildNotEnoughPopup");
        Assert.False(Shown(scene, "BuildNotEnoughPopup"));
        bool closed = false;
        UIScreenController.Instance.ClosePopup(() => closed = true);
        Assert.True(closed);
        Assert.False(Shown(scene, "BuildSharePopup"));
        Assert.True(Shown(scene, "BuildNotEnoughPopup"));
        Assert.False(AdStrategy.Instance.iconAdShowing);
        UIScreenController.Instance.ClosePopup(null);
        Assert.True(AdStrategy.Instance.iconAdShowing);
        Assert.Equal("CoverUI", scene.ActiveScreens());
    }
}
