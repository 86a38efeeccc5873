namespace Cultivate.DataTable
{
    /// <summary>
    /// How a category or a piece is paid for. Free is neither coins nor keys: PurchaseHandler
    /// deducts nothing for it.
    /// </summary>
    public enum UnlockType
    {
        Coin,
        Key,
        Free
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
