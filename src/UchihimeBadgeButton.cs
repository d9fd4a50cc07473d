using UnityEngine;

/// <summary>
/// バッチつきボタン
/// </summary>
public class UchihimeBadgeButton : UchihimeButtonBase
{
    /// <summary>
    /// バッチカウント
    /// </summary>
    private int _badgeCount = 0;

    /// <summary>
    /// バッチ
    /// </summary>
    private CommonBadge _badge = null;

    /// <summary>
    /// バッチ表示可能
    /// </summary>
    private bool _showableBadge = true;

    #region SET/GET

    public bool showableBadge
    {
        get { return _showableBadge; }
        set
        {
            _showableBadge = value;
            // Setting true shows the badge even at count zero; UpdateBadgeCount applies the count
            // check again.
            GetBadge().gameObject.SetActive(value);
        }
    }

    public int badgeCount
    {
        get { return _badgeCount; }
    }

    public Vector3 badgePosition
    {
        get { return GetBadge().localPosition; }
        set { GetBadge().localPosition = value; }
    }

    #endregion SET/GET

    /// <summary>
    /// バッチ取得
    /// </summary>
    /// <returns></returns>
    private CommonBadge GetBadge()
    {
        // Created on first access, so reading or setting any badge property creates the badge.
        if (_badge == null)
        {
            _badge = CommonBadge.Create(gameObject);
        }
        return _badge;
    }

    /// <summary>
    /// バッチの深度設定
    /// </summary>
    /// <param name="value"></param>
    public void SetBadgeDepth(int value)
    {
        GetBadge().SetDepth(value);
    }

    /// <summary>
    /// カウント更新
    /// </summary>
    /// <param name="value"> 更新カウント値 </param>
    public void UpdateBadgeCount(int value)
    {
        _badgeCount = value;
        // Visible only with a positive count while showableBadge is true.
        GetBadge().gameObject.SetActive(value > 0 && showableBadge);
        GetBadge().UpdateCount(value);
    }

    /// <summary>
    /// カウントアニメーションで表示
    /// </summary>
    public void ShowEx()
    {
        GetBadge().ShowEx();
    }
}
