/*
 * Spends coins or keys to buy either a whole furniture category or a single furniture item, each
 * looked up through Blackboard by id. Both purchase methods read the balance from GameDataInfo,
 * deduct the price and log a statistic when it is affordable, then tell the IPurchase caller the
 * outcome. A success also raises the matching event; a shortfall goes through SetNativePopup,
 * which opens a popup and raises the failure event. FurnitureCategoryPurchaseSuccess and
 * FurniturePurchaseSuccess raise the same success events with DataType.None and spend nothing. The
 * event delegates live on one shared instance, created the first time Instance is read.
 */
using System;
using UnityEngine;
using Cultivate.DataTable;

namespace Cultivate
{
    public class PurchaseHandler
    {
        /// <summary>
        /// Shared instance; it stays null until Instance is first read.
        /// </summary>
        private static PurchaseHandler _instance;
        public static PurchaseHandler Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PurchaseHandler();
                }
                return _instance;
            }
        }

        /// <summary>
        /// A missing category fails at once, with no popup and no failure event. The gameObject
        /// argument plays no part in the result.
        /// </summary>
        public void PurchaseFurnitureCategory(int categoryId, IPurchase purchase, GameObject gameObject = null)
        {
            FurnitureCategory cate = Blackboard.Instance.GetFurnitureCategory(categoryId);
            if (cate == null)
            {
                purchase.PurchaseFailed();
                return;
            }

            int price = cate.price;
            // Holds the balance as it was before any deduction, so the test further down still
            // passes after the price is taken off. Example: 100 coins, price 60 gives 40 coins
            // left, and since 100 is not below 60 the purchase succeeds.
            int amountOfProp = 0;
            DataType type = DataType.None;
            // For an unlock type other than Coin or Key, the balance stays 0 and the type stays
            // None. A price of 0 or less then succeeds with nothing spent, and any higher price
            // fails with a None popup.
            if (cate.unlockType == UnlockType.Coin)
            {
                type = DataType.Coin;
                amountOfProp = GameDataInfo.Instance.amountOfCoins;
                if (price <= amountOfProp)
                {
                    IvyCloud.Instance.Statistics(string.Empty, string.Empty, "use_coins_buy_build", 0, null);
                    GameDataInfo.Instance.amountOfCoins -= price;
                }
            }
            else if (cate.unlockType == UnlockType.Key)
            {
                type = DataType.Key;
                amountOfProp = GameDataInfo.Instance.amountOfKeys;
                if (price <= amountOfProp)
                {
                    IvyCloud.Instance.Statistics(string.Empty, string.Empty, "use_gems_buy_bulid", 0, null);
                    GameDataInfo.Instance.amountOfKeys -= price;
                }
            }
            if (amountOfProp < price)
            {
                SetNativePopup(type);
                purchase.PurchaseFailed();
            }
            else
            {
                // Build progress is recorded only for category purchases; PurchaseFurniture leaves
                // it alone.
                GameDataInfo.Instance.NewPlayerBuildProgress = categoryId;
                purchase.PurchaseSuccess();
                if (this.OnFurnitureCategoryPurchaseSuccess != null)
                {
                    OnFurnitureCategoryPurchaseSuccess(type, categoryId);
                }
            }
        }

        /// <summary>
        /// Listeners receive the currency that was spent and the category id.
        /// </summary>
        public Action<DataType, int> OnFurnitureCategoryPurchaseSuccess;

        /// <summary>
        /// Raises the success event with DataType.None, without checking or deducting a balance and
        /// without updating build progress.
        /// </summary>
        public void FurnitureCategoryPurchaseSuccess(int categoryId)
        {
            if (OnFurnitureCategoryPurchaseSuccess != null)
            {
                OnFurnitureCategoryPurchaseSuccess(DataType.None, categoryId);
            }
        }

        /// <summary>
        /// Same check, deduct and report sequence as PurchaseFurnitureCategory, for one item.
        /// categoryID is only passed on to listeners.
        /// </summary>
        public void PurchaseFurniture(int categoryID, int furnitureId, IPurchase purchase)
        {
            Furniture fur = Blackboard.Instance.GetFurniture(furnitureId);
            if (fur == null)
            {
                purchase.PurchaseFailed();
                return;
            }

            int price = fur.price;
            int amountOfProp = 0;
            DataType type = DataType.None;
            if (fur.unlockType == UnlockType.Coin)
            {
                type = DataType.Coin;
                amountOfProp = GameDataInfo.Instance.amountOfCoins;
                if (price <= amountOfProp)
                {
                    IvyCloud.Instance.Statistics(string.Empty, string.Empty, "use_coins_buy_build", 0, null);
                    GameDataInfo.Instance.amountOfCoins -= price;
                }
            }
            else if (fur.unlockType == UnlockType.Key)
            {
                type = DataType.Key;
                amountOfProp = GameDataInfo.Instance.amountOfKeys;
                if (price <= amountOfProp)
                {
                    IvyCloud.Instance.Statistics(string.Empty, string.Empty, "use_gems_buy_bulid", 0, null);
                    GameDataInfo.Instance.amountOfKeys -= price;
                }
            }

            if (amountOfProp < price)
            {
                SetNativePopup(type);
                purchase.PurchaseFailed();
            }
            else
            {
                purchase.PurchaseSuccess();
                if (this.OnFurniturePurchaseSuccess != null)
                {
                    OnFurniturePurchaseSuccess(type, categoryID, furnitureId);
                }
            }
        }

        /// <summary>
        /// Listeners receive the currency spent, the category id and the furniture id.
        /// </summary>
        public Action<DataType, int, int> OnFurniturePurchaseSuccess;
        public void FurniturePurchaseSuccess(int categoryID, int furnitureId)
        {
            if (OnFurniturePurchaseSuccess != null)
            {
                OnFurniturePurchaseSuccess(DataType.None, categoryID, furnitureId);
            }
        }

        /// <summary>
        /// Opens the not-enough popup first and then tells listeners which currency fell short,
        /// DataType.None when the unlock type was neither coin nor key.
        /// </summary>
        public void SetNativePopup(DataType datatype)
        {
            UIScreenController.Instance.PushPopup("BuildNotEnoughPopup");
            if (OnMissionCategoryPurchaseFail != null)
            {
                OnMissionCategoryPurchaseFail(datatype);
            }
        }

        public Action<DataType> OnMissionCategoryPurchaseFail;
    }
}
