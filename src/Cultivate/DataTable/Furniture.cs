namespace Cultivate.DataTable
{
    /// <summary>
    /// How a category or a piece is paid for. Other is neither coins nor keys, so PurchaseHandler
    /// deducts nothing for it.
    /// </summary>
    public enum UnlockType
    {
        Coin,
        Key,
        Other
    }

    [System.Serializable]
    public class Furniture
    {
        public int id;
        public int category;
        public int price;
        public UnlockType unlockType;
    }
}
