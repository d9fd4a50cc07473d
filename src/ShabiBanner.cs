/*
 * Shows one banner image for a screen area. ShowBanner hides the panel and collider, then asks
 * ShabiManagerWrapper for ad data using the area's code. Its callback stores the model and starts
 * LoadBanner, which downloads the first ad's image. Only after that download succeeds are the
 * collider and panel switched back on. OnClickBanner opens the first ad's link once a model is
 * stored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// しゃびBanner クラス
/// </summary>
public class ShabiBanner : MonoBehaviour
{
	public enum AreaType
	{
		Title = 0, // タイトル
		Menu = 1,  // メニュー
		Post = 2,  // ポストカード
	}


	#region 公開変数
	#endregion

	#region プロパティ
	#endregion

	#region 非公開変数
	#endregion

	#region 公開メソッド

	/// <summary>
	/// しゃびBannerを表示する
	/// </summary>
	public void ShowBanner(AreaType areaType)
	{
		// 一旦非表示にする。
		gameObject.GetComponent<UIPanel>().enabled = false;
		collider.enabled = false;
		if(_shabiBannerTexture.mainTexture != null)
		{
			_shabiBannerTexture.mainTexture = null;
		}

		string areaCode = GetAreaCode(areaType);
		ShabiManagerWrapper.Instance.GetAd(areaCode, 
                                           delegate(Shabi.ShabiGetAd getAdModel) 
		{
			_getAdModel = getAdModel;
			// The callback can arrive after this object is destroyed; Unity's null check then
			// skips the coroutine, although the model is still stored.
			if (this != null)
			{
				StartCoroutine(LoadBanner());
			}
		},
		null);
	}

	/// <summary>
	/// SHaBi広告の画像をUITexutreに入れて表示
	/// </summary>
	/// <returns>The banner.</returns>
	protected IEnumerator LoadBanner()
	{
		if(_getAdModel == null || _getAdModel.ads == null)
		{
			yield break;
		}

		// 表示用広告は1つだけ
		Shabi.ShabiGetAd.Ads ad = _getAdModel.ads[0];
		using (WWW www = new WWW(ad.image))
		{
			yield return www;
			// On a download error the banner stays hidden and cannot be clicked.
			if (!string.IsNullOrEmpty(www.error))
			{
				yield break;
			}
			_shabiBannerTexture.mainTexture = www.texture;
			collider.enabled = true;
			// ダウンロード完了後に表示する
			gameObject.GetComponent<UIPanel>().enabled = true;
		}
	}

	/// <summary>
	/// Banner内のボタンを押されたとき(NGUI通常のコールバック)
	/// </summary>
	public void OnClickBanner()
	{
		// Clicks that come before the ad callback are ignored.
		if(_getAdModel != null)
		{
			SoundManager.PlaySE("Common", "tap", false);
			// 表示用広告は1つだけ
			Shabi.ShabiGetAd.Ads ad = _getAdModel.ads[0];
			Application.OpenURL(ad.linkUrl);
		}
	}

	/// <summary>
	/// SHaBi側から提示された文字列を取得
	/// </summary>
	/// <returns>The area code.</returns>
	/// <param name="areaType">Area type.</param>
	protected string GetAreaCode(AreaType areaType)
	{
		switch(areaType)
		{
		case AreaType.Title:
			return "uchihime-top-banner-native-1";
		// Menu and Post share one code, and any unlisted value falls back to the Title code.
		case AreaType.Menu:
		case AreaType.Post:
			return "uchihime-menu-banner-native-1";
		default:
			return "uchihime-top-banner-native-1";
		}
	}

	#endregion

	#region 非公開メソッド

	#region SerializeField
	[SerializeField] protected UITexture _shabiBannerTexture;
	#endregion

	#endregion

	#region MonoBehaviour以外の通常Class

	// モデル

	protected Shabi.ShabiGetAd _getAdModel;
	#endregion
}
