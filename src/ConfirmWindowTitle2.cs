/*
 * Uses the same title-and-text layout as the other title window, but with its own prefab, the
 * default window background and 20 more pixels of height; the prefab is moved onto this object's
 * layer.
 */
using UnityEngine;

/// <summary>
/// 確認ウィンドウ（タイトル）
/// </summary>
public class ConfirmWindowTitle2 : ConfirmWindow
{
    private UILabel _titleLabel;
    private UILabel _textLabel;

    /// <summary>
    /// Layer設定
    /// </summary>
    public void SetLayer(int layer)
    {
        NGUITools.SetLayer(gameObject, layer);
    }

    protected override void OnConfirmStart()
    {
        GameObject prefab = Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowTitle2")) as GameObject;
        GameUtility.InitializeLocalTransform(_mainObject, prefab);
        prefab.GetComponent<UIAnchor>().container = windowSprite.gameObject;

        SetLayer(gameObject.layer);

        _titleLabel = prefab.transform.Find("Title").GetComponent<UILabel>();
        _textLabel = prefab.transform.Find("Text").GetComponent<UILabel>();

        _titleLabel.text = Title;
        _textLabel.text = MainText;

        _textLabel.pivot = UIWidget.Pivot.TopLeft;

        // Height is 250 plus the text label's height, so a 100-pixel label gives a 540 by 350
        // window.
        size = new Vector2(540f, 250f + _textLabel.height);
        yoffset = 0f; // ウイインドウYOFFSET
    }
}
