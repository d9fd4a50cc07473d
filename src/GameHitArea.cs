using UnityEngine;

/// <summary>
/// タッチ判定に関わるGameObjectにアタッチされるクラス
/// </summary>
public class GameHitArea : MonoBehaviour
{
    /// 現在のプレスの状態
    public bool IsGameTap { get; private set; }

    // Use this for initialization
    void Start()
    {
        // Touch stays off until EnableHit is called.
        DisableHit();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// タップした瞬間や離した瞬間に呼ばれる
    /// </summary>
    /// <param name="isPress"></param>
    public void OnPress(bool isPress)
    {
        // Stays true from press until release.
        IsGameTap = isPress;
    }

    /// <summary>
    /// タップ判定を有効にする。
    /// </summary>
    public void EnableHit()
    {
        // Requires a Collider on this object.
        this.collider.enabled = true;
    }

    /// <summary>
    /// タップ判定を無効にする。
    /// </summary>
    public void DisableHit()
    {
        this.collider.enabled = false;
    }
}
