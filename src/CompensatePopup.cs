using UnityEngine;

/// <summary>
/// Pays the compensation that DataBase.Check found. It pays once: isFirstOpenUpdate is kept, and
/// CoverUI checks again only while it is unset.
/// </summary>
public class CompensatePopup : UIBaseScreen
{
    public static int coins;
    public static int keys;

    public override void Show()
    {
        base.Show();
        if (GameDataInfo.Instance.isFirstOpenUpdate)
        {
            return;
        }
        GameDataInfo.Instance.amountOfCoins += coins;
        GameDataInfo.Instance.amountOfKeys += keys;
        GameDataInfo.Instance.isFirstOpenUpdate = true;
        GameDataInfo.Instance.ImmediatelySave();
    }
}
