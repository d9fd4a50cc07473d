/*
 * Stages the gacha room before the crystal falls. Initialize picks the point or paid room from the
 * price type, keeps the top rarity and hides the light. StartGachaCoroutine then reads that rarity
 * to choose the sound and light colour, so Initialize must run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// ガチャの部屋の演出 (クリスタルが落ちる前。一番高いレア度で光の色と音が変わる)
/// </summary>
public class GachaRoom : MonoBehaviour
{
	// ポイントガチャの部屋
	[SerializeField]
	private GameObject _pointRoom;
	// 課金ガチャの部屋
	[SerializeField]
	private GameObject _moneyRoom;
	// 部屋に差す光
	[SerializeField]
	private UISprite _lightSprite;

	private GachaDefine.RarelityValue _rarelity;

	public void Initialize(IGachaInfo info, GachaDefine.RarelityValue rarelity, List<GachaExecuteDisplay.GachaData> dataList)
	{
		_rarelity = rarelity;
		bool isPoint = info.priceType == GameDefine.ItemType.POINT;
		_pointRoom.SetActive(isPoint);
		_moneyRoom.SetActive(!isPoint);
		_lightSprite.alpha = 0f;
	}

	/// <summary>
	/// 部屋の演出を再生し、終わるまで待つ
	/// </summary>
	public IEnumerator StartGachaCoroutine()
	{
		string seName = "rare";
		Color lightColor = Color.white;
		// SR and HR get their own sound and tint; every other rarity keeps the white light and the
		// "rare" sound.
		if (_rarelity == GachaDefine.RarelityValue.SR)
		{
			seName = "srare";
			lightColor = new Color(1f, 0.5f, 1f);
		}
		else if (_rarelity == GachaDefine.RarelityValue.HR)
		{
			seName = "hrare";
			lightColor = new Color(1f, 0.85f, 0.2f);
		}
		SoundManager.PlaySE("Gacha", seName, false);
		_lightSprite.color = new Color(lightColor.r, lightColor.g, lightColor.b, 0f);
		Tweener tw = HOTween.To(_lightSprite, 1f, new TweenParms().Prop("alpha", 1f));
		// The one-second fade plus the half-second hold makes callers wait about 1.5 s in all.
		yield return StartCoroutine(tw.WaitForCompletion());
		yield return new WaitForSeconds(0.5f);
	}
}
