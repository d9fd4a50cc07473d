using UnityEngine;

/// <summary>
/// アプリ共通の入力欄 (文字数上限つきのUIInput)
/// </summary>
public class AndInput : UIInput
{
}
