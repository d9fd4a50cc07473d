/*
 * Shows its own GameObject when the debug menu opens and hides it when it closes.
 */
using UnityEngine;

/// <summary>
/// デバッグメニューの検索欄（メニューの開閉に合わせて出し入れする）
/// </summary>
public class GameUITestSearcher : MonoBehaviour
{
    public void OnOpen()
    {
        gameObject.SetActive(true);
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }
}
