using UnityEngine;

namespace Cultivate
{
    /// <summary>
    /// One furniture category's place in a room, with a model for each of its pieces. Before the
    /// category is built the place shows its first model, outlined, for the player to tap.
    /// </summary>
    public class FurnitureModelHelper : MonoBehaviour
    {
        [SerializeField]
        private int categoryID;
        public int CategoryID
        {
            get
            {
                return categoryID;
            }
        }

        [SerializeField]
        private Transform uiPoint;
        public Transform UIPoint
        {
            get
            {
                return uiPoint;
            }
        }

        [SerializeField]
        private RoomModel roomModel;

        [SerializeField]
        private FurnitureModel[] furnitureModels;

        public void SetToDefault()
        {
            for (int i = 0, max = furnitureModels.Length; i < max; i++)
            {
                furnitureModels[i].gameObject.SetActive(i == 0);
                furnitureModels[i].GetComponent<MeshRenderer>().material = roomModel.OutlineMaterial;
            }
        }

        /// <summary>
        /// Shows the placed piece, if any, and hides the others; selected outlines it.
        /// </summary>
        public void ResetPlacedFurnitureModel(bool selected, bool visible)
        {
            int placed = DataBase.Instance.GetPlacedFurniture(categoryID);
            if (placed == -1)
            {
                SetToDefault();
                return;
            }
            for (int i = 0, max = furnitureModels.Length; i < max; i++)
            {
                furnitureModels[i].gameObject.SetActive(visible && furnitureModels[i].FurnitureID == placed);
                furnitureModels[i].GetComponent<MeshRenderer>().material = selected ? roomModel.OutlineMaterial : roomModel.NormalMaterial;
            }
        }

        public void UnSelect()
        {
            for (int i = 0, max = furnitureModels.Length; i < max; i++)
            {
                furnitureModels[i].GetComponent<MeshRenderer>().material = roomModel.NormalMaterial;
            }
        }
    }
}
