/*
 * Plays the evolution merge animation, then hands over to the princess info view for the evolved
 * princess. SetData must run before OnStart, which reads the evolved princess's id to request her
 * full portrait download ahead of the transition. Enabling hides the header and footer and loads
 * the Evolution sound group. Once enabling completes, the coroutine slides the icons into place,
 * flies each material into the base icon, and fades out to the info view. Input is blocked by a
 * dummy hit area for that whole run. When disabling completes, the display unregisters and
 * destroys itself, so each instance is used once.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class PartyEvolutionExecuteDisplay : DisplayBase {

	public GameObject evolBaseFxPrefab; // 進化合成後光るエフェクト
	public GameObject evolFlyFxPrefab; // 素材が光るエフェクト

	// コンポーネント
	HomeSceneManager _manager;

	// 表示基準データ
	PrincessIconController _baseIcon;
	List<PrincessIconController> _materialIconList;
	HimeWork _evolutionedHime;


	public override void OnAwake() {
		// FooterやHeaderの分いじらなくて良いように
		GetDisplayAnchor().relativeOffset = Vector2.zero;
	}

	public override void OnStart() {
		// Found in the parents here; every later hook depends on it.
		_manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);

		// 立ち絵を遷移先でダウンロードするように
		string assetPath = ResourceManager.FILE_PRINCESS_FULL + _evolutionedHime.HimeId;
		// The portrait download is requested only when it is missing, so the info view shown after
		// the fade does not wait for it.
		if (!AssetDataBaseManager.Instance.IsDownloaded(assetPath)) {
			List<string> downloadList = new List<string>();
			downloadList.Add(assetPath);
			AssetDownloadManager.Instance.RequestDownloadList(downloadList);
		}
	}

	/// <summary>
	/// Stores the caller's list object itself, so later changes to it are seen by the animation.
	/// </summary>
	public void SetData(PrincessIconController baseIcon, List<PrincessIconController> materialIconList, HimeWork evolutionedHime) {
		_baseIcon = baseIcon;
		_materialIconList = materialIconList;
		_evolutionedHime = evolutionedHime;
	}

	public override void OnEnableStart() {
		// 効果音読み込み
		SoundManager.LoadSEGroup("Evolution");

		// ヘッダーとフッターを隠す
		_manager.GetHeaderComponent().SetHeaderState(HomeHeaderGroup.HeaderState.HIDE);
		_manager.GetHeaderComponent().HideTitleButton();
		_manager.GetFooterComponent().SetFooterState(HomeFooterGroup.FooterState.HIDE);
	}

	public override void OnEnableComplete() {
		// Started only after the enable transition has finished, so the animation does not overlap
		// it.
		StartCoroutine(AnimeCoroutine());
	}

	public override void OnDisableComplete() {
		// 効果音開放
		SoundManager.UnLoadSEGroup("Evolution");
		// Unregisters the state before destroying the object, so the scene manager holds no
		// reference to the destroyed display.
		_manager.UnRegistDisplay(HomeSceneManager.DisplayState.PARTY_EVOLUTION_EXECUTE);
		GameObject.Destroy(gameObject);
	}

	private IEnumerator AnimeCoroutine() {

		// 演出中あたり判定OFF
		ScreenManager.SetUIDammyHitArea(true);

		// アイコンを画面内に移動
		var v3 = _baseIcon.transform.localPosition;
		v3.x = 0;
		// The base slides horizontally to x = 0 while each material drops 200 units, all over 0.5
		// s; the 1.0 s wait leaves 0.5 s of rest before the effects.
		HOTween.To(_baseIcon.transform, 0.5f, new TweenParms().Prop("localPosition", v3).Ease(EaseType.EaseInOutCubic));

		for (int i = 0; i < _materialIconList.Count; ++i) {
			var icon = _materialIconList[i];

			v3 = icon.transform.localPosition;
			v3.y -= 200;
			HOTween.To(icon.transform, 0.5f, new TweenParms().Prop("localPosition", v3).Ease(EaseType.EaseInOutCubic));
		}
		yield return new WaitForSeconds(1.0f);

		// シーケンスを作ってアニメーション（エフェクトが動く）
		Sequence seq = new Sequence();
	
		// 開始時SE
		seq.AppendCallback(delegate() {
			SoundManager.PlaySE("Evolution", "shine");
		});

		// 素材ごとにエフェクトを出す
		for (int i = 0; i < _materialIconList.Count; ++i) {

			// Staggers the effects 0.06 s apart; with 3 materials they spawn at 0.06, 0.12 and
			// 0.18 s after the start sound.
			seq.AppendInterval(0.06f); // エフェクトの開始を遅らせる
			
			// エフェクト生成
			seq.AppendCallback(delegate(TweenEvent p_callbackData) {
				// The material's GameObject is passed in as a callback parameter, so each callback
				// attaches its effect to its own icon instead of sharing the loop variable.
				GameObject instance = (GameObject)Instantiate(evolFlyFxPrefab);
				GameUtility.InitializeLocalTransform((GameObject)p_callbackData.parms[0], instance);
				instance.transform.localPosition = new Vector3(0, 0, -5);
			}, _materialIconList[i].gameObject);
		}
		
		seq.AppendInterval(0.1f);

		for (int i = 0; i < _materialIconList.Count; ++i) {
			
			// Declared inside the loop so each OnComplete closure hides its own transform.
			var t = _materialIconList[i].transform;

			// Materials fly one after another, 0.03 s gap plus 0.12 s flight each; for example, 3
			// materials take 0.45 s.
			seq.AppendInterval(0.03f);

			// アイコン消えながら素材からベースのほうに吸い込まれる
			seq.Append( HOTween.To(
				t,
				0.12f,
				new TweenParms()
					.OnComplete(delegate() {
						t.gameObject.SetActive(false);
					})
					.Ease(EaseType.EaseInCubic)
					.Prop("localPosition", _baseIcon.transform.localPosition)
				)
			);
		}

		seq.AppendCallback(delegate() {

			// 素材を全て消す
			foreach (PrincessIconController c in _materialIconList) {
				c.gameObject.SetActive(false);
			}

			// 吸い込まれきったらベースが光る
			SoundManager.PlaySE("Evolution", "after");
			GameObject eff = (GameObject)Instantiate(evolBaseFxPrefab);
			GameUtility.InitializeLocalTransform(_baseIcon.gameObject, eff);
			eff.transform.localPosition = new Vector3(0, 0, -5);
		});

		// Holds 1.5 s on the glowing base before the sequence counts as finished.
		seq.AppendInterval(1.5f);

		// 再生
		seq.Play();

		// 終了まで待つ
		yield return StartCoroutine(seq.WaitForCompletion());

		// フェードは画面最前面に出したいので一番親につける
		CommonFadePanel.Create(_manager.gameObject, -200.0f, 0.3f, 0.7f, delegate() {
			// ベース
			_manager.SwitchHimeInformationEvolution(_evolutionedHime, 0.8f);
		},
		delegate() {
			// 押せることになる
			ScreenManager.SetUIDammyHitArea(false);
		});
	}

}
