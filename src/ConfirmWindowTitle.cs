/*
 * Shows a title and main text in a left-aligned layout. It loads its own prefab, switches the
 * window background name and moves the prefab's objects onto this object's layer.
 */
using UnityEngine;

/// <summary>
/// 確認ウィンドウ（タイトル）
/// </summary>
public class ConfirmWindowTitle : ConfirmWindow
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
        GameObject prefab = Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowTitle")) as GameObject;
        GameUtility.InitializeLocalTransform(_mainObject, prefab);
        prefab.GetComponent<UIAnchor>().container = windowSprite.gameObject;
        windowAtlasName = "common_option_bg";
        // Applies this window's layer to all of its children, including the freshly instantiated
        // prefab.
        SetLayer(gameObject.layer);

        _titleLabel = prefab.transform.Find("Title").GetComponent<UILabel>();
        _textLabel = prefab.transform.Find("Text").GetComponent<UILabel>();

        _titleLabel.text = Title;
        _textLabel.text = MainText;
		
		_textLabel.pivot = UIWidget.Pivot.TopLeft;	// 左寄せにします

        // Height grows with the text label, so a 100-pixel label gives a 540 by 330 window.
        size = new Vector2(540f, 230f + _textLabel.height);
        yoffset = 0f; // ウイインドウYOFFSET
    }
}
