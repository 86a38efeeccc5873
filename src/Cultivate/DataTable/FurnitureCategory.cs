using Cultivate.DataTable;

namespace Cultivate
{
    [System.Serializable]
    public class FurnitureCategory
    {
        public int id;
        public string name;
        public int price;
        public UnlockType unlockType;
        public int[] nextCategories;
        public int[] parentCategories;
        public int[] defaultFurnitures;

        /// <summary>
        /// Worked out by Blackboard when it loads, not read from the table.
        /// </summary>
        public class Dynamic
        {
            public int BelongToRoom;
        }

        [System.NonSerialized]
        public Dynamic dynamic;
    }

    public enum DataType
    {
        None,
        Coin,
        Key
    }
}
