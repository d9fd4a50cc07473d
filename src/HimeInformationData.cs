/*
 * Carries the settings for opening the hime information display: the hime, the display to return
 * to, view type, header and footer states and other view options. The constructor fills in
 * defaults. SetEnhanceData attaches the before-enhance hime and its per-level status list, and
 * checks that the list length matches the levels gained.
 */
using System.Collections.Generic;
using UnityEngine;
using GameMessage;

/// <summary>
/// 姫情報表示データ.
/// </summary>
public class HimeInformationData
{
	/// <summary>姫データ.</summary>
	public HimeWork himeWork { get; set; }
	/// <summary>戻り表示.</summary>
	public HomeSceneManager.DisplayState backDisplay { get; set; }
	/// <summary>姫情報表示種別.</summary>
	public HomeHimeInformationDisplay.ViewType infoViewType { get; set; }
	/// <summary>初回アニメーションまでの待機時間.</summary>
	public float firstAnimationWaitTime { get; set; }
	/// <summary>姫イラスト表示倍率.</summary>
	public float ratio { get; set; }
	/// <summary>ヘッダー表示状態.</summary>
	public HomeHeaderGroup.HeaderState headerState { get; set; }
	/// <summary>フッター表示状態.</summary>
	public HomeFooterGroup.FooterState footerState { get; set; }
	/// <summary>強化元の姫データ.</summary>
	public HimeWork enhancePrevHime { get; private set; }
	/// <summary>強化情報.</summary>
	public List<HimeLevelUpStatus> enhanceStatus { get; private set; }
	/// <summary>図鑑表示かどうか</summary>
	public bool isEncyclopedia { get; private set; }
	/// <summary>シェア用表示</summary>
	public GameDefine.ShareDisplay shareDisplay { get; set; }

	/// <summary>コンストラクタ.</summary>
	public HimeInformationData(HimeWork mainWork, HomeSceneManager.DisplayState backDisplay, bool Encyclopedia = false)
	{
		this.himeWork = mainWork;
		this.backDisplay = backDisplay;

		// Defaults: normal view, no animation delay, header and footer NONE, ratio 100. Callers
		// override these through the public setters.
		infoViewType = HomeHimeInformationDisplay.ViewType.NORMAL;
		firstAnimationWaitTime = 0f;
		headerState = HomeHeaderGroup.HeaderState.NONE;
		footerState = HomeFooterGroup.FooterState.NONE;
		ratio = 100f;

		// Only settable here, because the setter is private.
		isEncyclopedia = Encyclopedia;
	}

	/// <summary>
	/// 強化情報for姫強化
	/// </summary>
	public void SetEnhanceData( HimeWork prevHime, List<HimeLevelUpStatus> levelupStatus )
	{
		enhancePrevHime = prevHime;
		enhanceStatus = levelupStatus;
		// Expects one status entry per level gained; going from Lv 7 to Lv 10 needs 3 entries. A
		// mismatch only logs an error, and the data is kept as given.
		if( enhanceStatus != null && enhanceStatus.Count != himeWork.Lv - enhancePrevHime.Lv )
		{
			Debug.LogError( "levelupStatus size is not levelup count!!" );
		}
	}
}
