/*
 * Checks the seven daily-landing day tiles, the parsing of the awards config and the label lookup.
 * MakeTile puts a DailyLandingHelp on its own object, gives it one widget per named part through
 * Scene.Set, then calls Init with the day. Tiles first stores the streak length and the last claim
 * date in GameDataInfo, then builds and refreshes all seven tiles. Look turns the first six tiles
 * into one letter each, so a whole row's state can be compared as one string.
 */
using System;
using UnityEngine;
using Xunit;

public class DailyLandingTests : GameTest
{
    private class Tile
    {
        public DailyLandingHelp help;
        public UILabel day, reward, text;
        public UISprite check, inactive, active, got;
    }

    private static T Part<T>(DailyLandingHelp help, string field) where T : UIWidget, new()
    {
        T part = new GameObject(field).AddComponent<T>();
        Scene.Set(help, field, part);
        return part;
    }

    private static Tile MakeTile(int day)
    {
        Tile t = new Tile();
        t.help = new GameObject("Day" + day).AddComponent<DailyLandingHelp>();
        t.day = Part<UILabel>(t.help, "dayLbl");
        t.reward = Part<UILabel>(t.help, "rewardLbl");
        t.text = Part<UILabel>(t.help, "descripe");
        t.check = Part<UISprite>(t.help, "checkMskSpr");
        t.inactive = Part<UISprite>(t.help, "backgroundInactive");
        t.active = Part<UISprite>(t.help, "backgroundActive");
        t.got = Part<UISprite>(t.help, "backgroundGet");
        Part<UISprite>(t.help, "rewardIconSpr");
        t.help.Init(day);
        return t;
    }

    private static Tile[] Tiles(int days, int lastDayAgo)
    {
        GameDataInfo.Instance.dailyLandingDays = days;
        // lastDayAgo counts back from today, so 0 means the last claim was today and 1 means
        // yesterday.
        GameDataInfo.Instance.dailyLandingLastDay = DateTime.Today.AddDays(-lastDayAgo).ToString("yyyy-MM-dd");
        Tile[] tiles = new Tile[7];
        for (int i = 0; i < 7; i++)
        {
            tiles[i] = MakeTile(i + 1);
            tiles[i].help.Refresh();
        }
        return tiles;
    }

    /// <summary>c collected or checked today, a today to claim, i later.</summary>
    private static string Look(Tile[] tiles)
    {
        string look = "";
        for (int i = 0; i < 6; i++)
        {
            Tile t = tiles[i];
            // The tests run in order: an enabled active background wins over everything else, and
            // c needs the reward label off with both the check and got sprites on; any other mix
            // gives ?.
            look += t.active.enabled ? "a" : t.inactive.enabled ? "i" : t.reward.enabled ? "?" : t.check.enabled && t.got.enabled ? "c" : "?";
        }
        return look;
    }

    [Fact]
    public void TilesShowTheRewardAndTheStreak()
    {
        Tile first = MakeTile(1);
        Assert.Equal("100", first.reward.text);
        Assert.False(MakeTile(7).reward.enabled);

        // With three days done, a claim made today leaves nothing to claim, a claim made yesterday
        // makes day 4 the one to claim, and a two-day gap starts again at day 1.
        Assert.Equal("ccciii", Look(Tiles(3, 0)));
        Assert.Equal("cccaii", Look(Tiles(3, 1)));
        Assert.Equal("aiiiii", Look(Tiles(3, 2)));
    }

    [Fact]
    public void TheBigDayTileHasItsOwnTexts()
    {
        Tile bigDay = Tiles(2, 0)[6];
        Assert.Equal("天 7", bigDay.day.text);
        Assert.Equal("我的超级礼盒 !", bigDay.text.text);
        Assert.False(bigDay.check.enabled);
        Assert.Equal("回来赢得超级礼盒 !", Tiles(7, 0)[6].text.text);
    }

    [Fact]
    public void AwardsConfigRoundTripsAndRejectsMalformedJson()
    {
        DailyLandingAwards awards;
        Assert.True(DailyLandingAwards.TryParse(RewardsData.dailyLandingAwards.ToJson(), out awards));
        Assert.Equal(1000, awards.rewards[6].number);
        Assert.False(DailyLandingAwards.TryParse("{\"rewards\":[", out awards));
        Assert.Null(awards);
    }

    [Fact]
    public void LabelsAreFoundWhateverTheirCase()
    {
        Assert.Equal("沙发", Lbls.Instance.getDisplayByName("Sofa"));
        Assert.Equal("Sofa bed", Lbls.Instance.getDisplayByName("Sofa bed"));
        Assert.False(Lbls.IsAndEnCh("沙发"));
        Assert.False(Lbls.IsAndEnCh("12:30"));
        Assert.True(Lbls.IsAndEnCh("42"));
        Assert.True(Lbls.IsAndEnCh("SOFA"));
    }
}
