/*
 * Shows a purchase detail dialog with two numbers, money and grant, which SetData stores and
 * OnConfirmStart writes into labels of a loaded prefab before adding a single close button.
 */
using UnityEngine;

/// <summary>
/// ショップ購入詳細
/// </summary>
public class ConfirmWindowShopBuyDetail : ConfirmWindow
{
    private int _money;
    private UILabel _moneyLabel;
    private int _grant;
    private UILabel _grantLabel;

    /// <summary>
    /// This reads the values stored by SetData, so SetData has to run before the window starts;
    /// otherwise both labels show 0.
    /// </summary>
    protected override void OnConfirmStart()
    {
        GameObject prefab = Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowShopBuyDetail")) as GameObject;
        GameUtility.InitializeLocalTransform(_mainObject, prefab);
        prefab.GetComponent<UIAnchor>().container = windowSprite.gameObject;

        _moneyLabel = prefab.transform.Find("Money").GetComponent<UILabel>();
        _grantLabel = prefab.transform.Find("Grant").GetComponent<UILabel>();

        _moneyLabel.text = GameUtility.ConvertCommaNumberString(_money);
        _grantLabel.text = GameUtility.ConvertCommaNumberString(_grant);

        AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (cw) => cw.Close(), 0f);

        size = new Vector2(540f, 300f + 40f);
        yoffset = 0;
    }

    public void SetData(int money, int grant)
    {
        _money = money;
        _grant = grant;
    }
}
