using UnityEngine;

namespace Cultivate
{
    /// <summary>
    /// One piece of furniture. Its colliders sit on direct children, on the Furniture layer, so a
    /// tap that RoomCamera raycasts reaches OnClick.
    /// </summary>
    public class FurnitureModel : MonoBehaviour, IPurchase
    {
        [SerializeField]
        private int furnitureID;
        public int FurnitureID
        {
            get
            {
                return furnitureID;
            }
        }

        [SerializeField]
        private FurnitureModelHelper helper;

        /// <summary>
        /// Buys the category when it is unlocked and not yet bought.
        /// </summary>
        public void OnClick()
        {
            int state;
            if (DataBase.Instance.HasFurnitureCatecogyUP(helper.CategoryID, out state) && state == 1)
            {
                PurchaseHandler.Instance.PurchaseFurnitureCategory(helper.CategoryID, this, gameObject);
            }
        }

        public void PurchaseSuccess()
        {
            bool completedBefore = DataBase.Instance.HasCurrentRoomCompleted();
            DataBase.Instance.PurchaseFunitureCategory(helper.CategoryID);
            DataBase.Instance.UnlockFurniture(furnitureID);
            DataBase.Instance.PlacedFurniture(helper.CategoryID, furnitureID);
            helper.ResetPlacedFurnitureModel(false, true);
            DataBase.Instance.CheckHasRoomAllFurnitureCategoryUnlock();
            if (!completedBefore && DataBase.Instance.HasCurrentRoomCompleted())
            {
                UIScreenController.Instance.PushPopup("BuildCompletedPopup");
            }
        }

        /// <summary>
        /// PurchaseHandler has already opened BuildNotEnoughPopup.
        /// </summary>
        public void PurchaseFailed()
        {
        }
    }
}
