using UnityEngine;

/// <summary>
/// ローカライズ管理クラス
///  基本的にはCoLocalizeUtilを使用して翻訳してください.
///  旧バージョンのtk2dフォント用のためv3のNGUIのLabelは日本語非対応
/// </summary>
[AddComponentMenu("Uchihime/Localize Manager")]
public class Localize : MonoBehaviourSingleton<Localize>
{
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void	SingletonAwake()
	{
		// The language is set once when the singleton wakes and used by every later Get.
		Localization.language = GameDefine.GetLanguage().ToString();
	}

	/// <summary>
	/// ローカライズ文字を取得する
	/// </summary>
	private string _Get(string key)
	{
		return Localization.Get(key);
	}

	/// <summary>
	/// ローカライズ文字を取得する
	/// </summary>
	public static string Get(string key, params object[] args)
	{
		// The localized text goes through string.Format, so literal braces must be doubled; the
		// overload without args keeps them as written.
		return string.Format(Instance._Get(key), args);
	}

	/// <summary>
	/// ローカライズ文字を取得する
	/// </summary>
	public static string Get(string key)
	{
		return Instance._Get(key);
	}
}
