/*
 * Checks buying furniture categories and single pieces through PurchaseHandler. Buyer records
 * which callback fired, and the handler's success and shortage events are logged as strings into a
 * list. The constructor builds the scene and subscribes those handlers before a test runs. Each
 * test then compares the wallet, the logged events, the shortage popup and the analytics events.
 */
using System.Collections.Generic;
using Xunit;
using Cultivate;

public class PurchaseTests : GameTest
{
    private class Buyer : IPurchase
    {
        /// <summary>
        /// Results are appended, so two failures read "failedfailed".
        /// </summary>
        public string result = "";

        public void PurchaseSuccess()
        {
            result += "success";
        }

        public void PurchaseFailed()
        {
            result += "failed";
        }
    }

    private readonly List<string> events = new List<string>();
    private Scene scene;

    public PurchaseTests()
    {
        scene = Scene.Build();
        PurchaseHandler.Instance.OnFurnitureCategoryPurchaseSuccess += (type, id) => events.Add("category " + type + " " + id);
        PurchaseHandler.Instance.OnFurniturePurchaseSuccess += (type, category, id) => events.Add("piece " + type + " " + id);
        PurchaseHandler.Instance.OnMissionCategoryPurchaseFail += type => events.Add("short of " + type);
    }

    [Fact]
    public void BuyingWithCoinsOrKeysDeductsThePrice()
    {
        GameDataInfo.Instance.amountOfCoins = 100;
        Buyer buyer = new Buyer();
        // 100 coins pay exactly for category 1001, leaving 0. 1001 is recorded as the new-player
        // build progress.
        PurchaseHandler.Instance.PurchaseFurnitureCategory(1001, buyer);
        Assert.Equal("success", buyer.result);
        Assert.Equal(0, GameDataInfo.Instance.amountOfCoins);
        Assert.Equal(1001, GameDataInfo.Instance.NewPlayerBuildProgress);

        // Piece 100302 is paid in keys, and the key balance ends at 2.
        PurchaseHandler.Instance.PurchaseFurniture(1003, 100302, buyer);
        Assert.Equal(2, GameDataInfo.Instance.amountOfKeys);
        Assert.Equal(new[] { "category Coin 1001", "piece Key 100302" }, events);
        Assert.Equal(new[] { "use_coins_buy_build", "use_gems_buy_bulid" }, IvyCloud.Instance.events);
    }

    [Fact]
    public void TooLittleOpensTheShortagePopupAndFails()
    {
        GameDataInfo.Instance.amountOfKeys = 1;
        Buyer buyer = new Buyer();
        // With only 1 key, category 1003 is not bought: the balance is untouched and the shortage
        // popup opens.
        PurchaseHandler.Instance.PurchaseFurnitureCategory(1003, buyer);
        Assert.Equal("failed", buyer.result);
        Assert.Equal(1, GameDataInfo.Instance.amountOfKeys);
        Assert.True(scene.Screen("BuildNotEnoughPopup").gameObject.activeSelf);

        // 149 coins do not pay for 100102. The coins stay, and a Coin shortage follows the earlier
        // Key shortage.
        GameDataInfo.Instance.amountOfCoins = 149;
        PurchaseHandler.Instance.PurchaseFurniture(1001, 100102, buyer);
        Assert.Equal(149, GameDataInfo.Instance.amountOfCoins);
        Assert.Equal(new[] { "short of Key", "short of Coin" }, events);
    }

    [Fact]
    public void AnUnknownIdFailsWithoutThePopup()
    {
        Buyer buyer = new Buyer();
        // 42 is no known id. Both calls fail through the buyer, but neither raises a shortage
        // event nor opens the popup.
        PurchaseHandler.Instance.PurchaseFurnitureCategory(42, buyer);
        PurchaseHandler.Instance.PurchaseFurniture(1001, 42, buyer);
        Assert.Equal("failedfailed", buyer.result);
        Assert.False(scene.Screen("BuildNotEnoughPopup").gameObject.activeSelf);
        Assert.Empty(events);
    }
}
