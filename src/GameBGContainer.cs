/*
 * Loads a stage's background field prefab, either from an asset bundle or from Resources, and
 * reads a definition that gives scroll speed, weather particle effects per intensity level and
 * background tint colours. Init must run first, because it fills tempStageStatus, _define,
 * bgScroll, stagePullInfo, the particle arrays and bg_materials, which the scroll, weather and
 * colour methods then use. PlayWeatherEffect swaps which particle set plays and tweens every
 * collected material towards that level's colour through HOTween. OnDestroy unloads the effect and
 * extra-object bundles named in the definition. GameBGDefine and GameBGEffect are the serialisable
 * shapes that the JSON definition is read into, and a built-in instance is used when the default
 * map has none.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class GameBGContainer : MonoBehaviour
{
	/// <summary>
	/// Set on the first Init call, so any later call returns without reloading the field.
	/// </summary>
	private bool _isInit = false;

	// === その他
	private GameBattleObjectOther battleObjectOther = null;

	// === ステージ引っ張り画面
	[SerializeField]
	private GameBGPullInfo stagePullInfo;

	// === アニメーション
	private GameBGScrollAnim bgScroll;

	/// <summary>
	/// Asset name of the field that was actually loaded; after a fallback it holds the default map
	/// name, and it also becomes the instance's GameObject name.
	/// </summary>
	private string mapName = string.Empty;

	// === 定義
	private TempStageStatus tempStageStatus = null;

	/// <summary>
	/// Comes from the bundle's JSON, from the built-in default in InitField, or from the
	/// parameterless constructor at the end of Init. It is null before Init runs.
	/// </summary>
	private GameBGDefine _define = null;

	// === 天候エフェクト
	ParticleSystem[] efx_low;
	ParticleSystem[] efx_middle;
	ParticleSystem[] efx_high;

	/// <summary>
	/// Starts as UNKNOWN, so the first PlayWeatherEffect call with any other level is not skipped
	/// as a repeat.
	/// </summary>
	GameDefine.EncountEffectLevel _currentEffectLevel = GameDefine.EncountEffectLevel.UNKNOWN;

	// === 色
	List<Material> bg_materials = null;

	/// <summary>
	/// BGスクロール用の情報を持っているオブジェクトを公開するための
	/// Getter
	/// </summary>
	public GameBGScrollAnim GetBGScrollAnim()
	{
		return this.bgScroll;
	}

	/// <summary>
	/// Unloads the bundle named by each effect entry only when a definition and stage status exist,
	/// animation is on and the stage's map asset name is not the default one; entries with empty
	/// names are skipped.
	/// </summary>
	void OnDestroy() {
		if (_define != null && tempStageStatus != null && tempStageStatus.animationFlg && tempStageStatus.GetMapAssetName() != "map_1000") {
			if (_define.effect_low != null) {
				foreach (var iter in _define.effect_low) {
					if (!string.IsNullOrEmpty(iter.name)) {
						ResourceManager.UnLoadAssetBundle(iter.name);
					}
				}
			}
			
			if (_define.effect_middle != null) {
				foreach (var iter in _define.effect_middle) {
					if (!string.IsNullOrEmpty(iter.name)) {
						ResourceManager.UnLoadAssetBundle(iter.name);
					}
				}
			}
			
			if (_define.effect_high != null) {
				foreach (var iter in _define.effect_high) {
					if (!string.IsNullOrEmpty(iter.name)) {
						ResourceManager.UnLoadAssetBundle(iter.name);
					}
				}
			}
		}

		// The extra-object bundle is unloaded only in the editor, and only if the asset database
		// reports that the asset exists.
		if (Application.isEditor && _define != null && !String.IsNullOrEmpty(_define.extra_object)
		    		&& MonoBehaviourSingleton<AssetDataBaseManager>.Instance.IsAssetExist(_define.extra_object)) {
			ResourceManager.UnLoadAssetBundle(_define.extra_object);
		}
	}

	/// <summary>
	/// ゲーム開始時の初期化処理
	/// </summary>
	public void Init()
	{
		if (_isInit)
		{
			return;
		}
		_isInit = true;

		// Must be set before InitField, which reads mapId, the asset name and animationFlg from
		// it.
		tempStageStatus = GameInGameDataManager.GetTempQuestStatus().stage;

		// マップ情報初期化
		InitField();

		// ステージの引っ張り情報初期化
		InitStagePullInfo();

		// Ensures _define is non-null after Init even when JSON parsing failed on a bundle map,
		// giving speed 1, no effects and white colours.
		if (_define == null) {
			_define = new GameBGDefine();
		}
	}

	/// <summary>
	/// フィールドのロードを行う
	/// </summary>
	private void InitField()
	{
		//アセットを呼び出して、生成する
		GameObject assetInstance = null;
		string mapPathName = GameCommonReference.PrefabRootPath + GameCommonReference.BackgroundPath;

		// A mapId of 0 is resolved as map 1000 instead of the stage's own map.
		if (tempStageStatus.mapId == 0) {
			mapName = tempStageStatus.GetMapAssetName(1000);
		} else {
			mapName = tempStageStatus.GetMapAssetName();
		}

		// Selects the loading path: the default map comes from Resources, with effects already
		// present as children of its prefab; other maps come from asset bundles, which also carry
		// their effects and definition.
		bool isDefault = mapName == "map_1000";

		UnityEngine.Object field = null;

		bool isAssetData = true;
		if (!isDefault) {
			// アセットバンドル化
			AssetBundle assetBundle = ResourceManager.GetAssetBundle(mapName);
			
			// The bundle's main asset is the field prefab, and a TextAsset named mapName +
			// "_define" holds its JSON. A parse error leaves _define null and logs the
			// pretty-printed JSON.
			if (assetBundle != null) {
                //asset 呼出し
                field =  assetBundle.mainAsset;

				// 定義を取得
				TextAsset defineText = (TextAsset)assetBundle.Load(mapName + "_define", typeof(TextAsset));
				if (defineText == null) {
					Debug.LogError(mapName + ": Map define not found!");
				} else {
					try {
						_define = JsonFx.Json.JsonReader.Deserialize<GameBGDefine>(defineText.text);
					} catch (Exception e) {
						_define = null;
						Debug.LogError("mapName" + mapName + "\n" + e + "\n" + JsonFormatter.FormatJson(defineText.text));
					}
				}
			}
			
			// With no bundle or no main asset, Resources is tried under the same name and the map
			// is treated as default, so effects are searched inside the prefab. Any _define
			// already read from the bundle is kept.
			if (field == null) {
				isAssetData = false;
				isDefault = true;
				field = (UnityEngine.Resources.Load(mapPathName + mapName));
			}
		}
		// Last resort is the map 1000 asset from Resources; mapName is replaced so the instance
		// name and logs match what was loaded.
		if (field == null) {
			isAssetData = false;
			isDefault = true;
			mapName = tempStageStatus.GetMapAssetName(1000);
            field = (UnityEngine.Resources.Load(mapPathName + mapName));
		}
		// The built-in definition applies only on the default path when no JSON was read: one
		// weather effect per level, speed 1, and greys of 0.95, 0.75 and 0.65 that darken the tint
		// as the level rises.
		if (_define == null && isDefault) {
			// Field の定義がなかったらデフォルトの定義を使う
			List<GameBGEffect> efxLow = new List<GameBGEffect>() {
				new GameBGEffect("efx_weather1_easy", GameBGEffect.EffectType.WEATHER),
			};
			List<GameBGEffect> efxMid = new List<GameBGEffect>() {
				new GameBGEffect("efx_weather1_normal", GameBGEffect.EffectType.WEATHER),
			};
			
			List<GameBGEffect> efxHigh = new List<GameBGEffect>() {
				new GameBGEffect("efx_weather1_hard", GameBGEffect.EffectType.WEATHER),
			};
			
			_define = new GameBGDefine(null, null, null, null, 1.0f,  efxLow, efxMid, efxHigh,
			                       new Color(0.95f, 0.95f, 0.95f, 1f),
			                       new Color(0.75f, 0.75f, 0.75f, 1f),
			                       new Color(0.65f, 0.65f, 0.65f, 1f));
		}

		// Runs before the load-failure check, so the extra object is still created when the field
		// itself fails to load.
		OtherWall();

		// On failure nothing below runs, so bgScroll, the effect arrays and bg_materials stay
		// null, and SetBGColor then does nothing.
		if (field == null) {
			// [ERROR]
			GameUITestController.SetLog("map, Asset and Resource Load Fail! ID:" + mapName, true);
			return;
		}
		//フィールドのモデルをインスタンス
		assetInstance = Instantiate(field) as GameObject;

		//Asset をInGameとしてUpdateをするために、Thread Safeな座標をしてする処理
		InGameUtility.InitMaterial(assetInstance,null);

		if (isAssetData) {
			GameUITestController.SetLog(mapName + " Load Success");
		}
		

		// Parenting under this object lets BattleAssetShow hide the field together with the
		// container.
		assetInstance.transform.parent = this.transform;
		assetInstance.name = mapName;

        //魔法陣Object格納
        bgScroll = assetInstance.GetComponent<GameBGScrollAnim>();
        // Default path: each effect name is looked up as a child of the field transform. The
        // FindChild check avoids reading particleSystem from a missing child, so missing names are
        // simply dropped.
        if (isDefault) {
			// デフォルトのエフェクトを検索
			if (GameInGameDataManager.GetTempQuestStatus() != null && GameInGameDataManager.GetTempQuestStatus().stage.animationFlg) {
				Transform trans = bgScroll.GetFieldTrans();

				if (_define != null) {
					// Low
					if (_define.effect_low != null) {
						List<ParticleSystem> listp = new List<ParticleSystem>();
						foreach (GameBGEffect eff in _define.effect_low) {
							ParticleSystem p = trans.FindChild(eff.name) == null ? null : trans.Find(eff.name).particleSystem;
							if (p != null) {
								listp.Add(p);
							}
						}
						if (listp != null) {
							efx_low = listp.ToArray();
						}
					}
					
					// Mid
					if (_define.effect_middle != null) {
						List<ParticleSystem> listp = new List<ParticleSystem>();
						foreach (GameBGEffect eff in _define.effect_middle) {
							ParticleSystem p = trans.FindChild(eff.name) == null ? null : trans.Find(eff.name).particleSystem;
							if (p != null) {
								listp.Add(p);
							}
						}
						if (listp != null) {
							efx_middle = listp.ToArray();
						}
					}
					
					// high
					if (_define.effect_high != null) {
						List<ParticleSystem> listp = new List<ParticleSystem>();
						foreach (GameBGEffect eff in _define.effect_high) {
							ParticleSystem p = trans.FindChild(eff.name) == null ? null : trans.Find(eff.name).particleSystem;
							if (p != null) {
								listp.Add(p);
							}
						}
						if (listp != null) {
							efx_high = listp.ToArray();
						}
					}
				}
			}
		} else {
			// Bundle path: each effect name is its own bundle, whose main asset is cloned at the
			// prefab's own position and rotation and parented under the field transform. A clone
			// is kept only if its root has a ParticleSystem.
			if (GameInGameDataManager.GetTempQuestStatus() != null && GameInGameDataManager.GetTempQuestStatus().stage.animationFlg && _define != null) {
				// AssetBundle からエフェクトを読み込む
				Transform parent = bgScroll.GetFieldTrans();
				if (parent != null) {
					// Low
					if (_define.effect_low != null) {
						List<ParticleSystem> listp = new List<ParticleSystem>();
						foreach (GameBGEffect eff in _define.effect_low) {
							AssetBundle assetBundle = ResourceManager.GetAssetBundle(eff.name);
							if (assetBundle != null && assetBundle.mainAsset != null) {
								GameObject gobj = assetBundle.mainAsset as GameObject;
								if (gobj != null) {
									GameObject clone = Instantiate(gobj, gobj.transform.position, gobj.transform.rotation) as GameObject;
									clone.transform.parent = parent;
									if (clone != null && clone.particleSystem != null) {
										listp.Add(clone.particleSystem);
									}
								}
							}
						}
						if (listp != null) {
							efx_low = listp.ToArray();
						}
					}
					
					// Mid
					if (_define.effect_middle != null) {
						List<ParticleSystem> listp = new List<ParticleSystem>();
						foreach (GameBGEffect eff in _define.effect_middle) {
							AssetBundle assetBundle = ResourceManager.GetAssetBundle(eff.name);
							if (assetBundle != null && assetBundle.mainAsset != null) {
								GameObject gobj = assetBundle.mainAsset as GameObject;
								if (gobj != null) {
									GameObject clone = Instantiate(gobj, gobj.transform.position, gobj.transform.rotation) as GameObject;
									clone.transform.parent = parent;
									if (clone != null && clone.particleSystem != null) {
										listp.Add(clone.particleSystem);
									}
								}
							}
						}
						if (listp != null) {
							efx_middle = listp.ToArray();
						}
					}
					
					// high
					if (_define.effect_high != null) {
						List<ParticleSystem> listp = new List<ParticleSystem>();
						foreach (GameBGEffect eff in _define.effect_high) {
							AssetBundle assetBundle = ResourceManager.GetAssetBundle(eff.name);
							if (assetBundle != null && assetBundle.mainAsset != null) {
								GameObject gobj = assetBundle.mainAsset as GameObject;
								if (gobj != null) {
									GameObject clone = Instantiate(gobj, gobj.transform.position, gobj.transform.rotation) as GameObject;
									clone.transform.parent = parent;
									if (clone != null && clone.particleSystem != null) {
										listp.Add(clone.particleSystem);
									}
								}
							}
						}
						if (listp != null) {
							efx_high = listp.ToArray();
						}
					}
				}
			}
		}
		
		if (bg_materials == null) {
			bg_materials = new List<Material>();
		}

		// Collects the materials to tint, skipping renderers without a material and particle
		// renderers so the weather effects are not recoloured.
		Renderer[] rens = assetInstance.GetComponentsInChildren<Renderer>();
		foreach (Renderer ren in rens) {
			if (ren == null) {
				continue;
			}
			if (ren.sharedMaterial == null) {
				continue;
			}
			if (ren.particleSystem != null) {
				continue;
			}
			// Only animated renderers whose clip name contains "uvScroll" are tinted, through
			// ren.material, which gives that renderer its own instance. Other animated renderers
			// are left alone.
			if (ren.animation != null) {
				// ScaleAnimation がアタッチされているものは Material へのアクセスを避ける
				// (Prefab が別になってしまう)
				AnimationClip clip = ren.animation.clip;
				if (clip != null && clip.name.Contains("uvScroll")) {
					bg_materials.Add(ren.material);
				}
			} else {
				// Shared materials are kept once by reference, so ten renderers sharing one
				// material produce a single entry and a single tween.
				if (bg_materials.Exists( (Material mat) => { return mat == ren.sharedMaterial; })) {
					continue;
				}
				bg_materials.Add(ren.sharedMaterial);
			}
		}

		// A zero-length tween to white resets any tint on the freshly collected materials.
		SetBGColor(Color.white, 0f);
	}

	/// <summary>
	/// ステージの引っ張り画面の情報を初期化する
	/// </summary>
	private void InitStagePullInfo()
	{
		// Expects a child named StagePullInfo with a GameBGPullInfo component; if the child is
		// absent, FindChild returns null and this line throws.
		stagePullInfo = transform.FindChild("StagePullInfo").GetComponent<GameBGPullInfo>();
	}

	/// <summary>
	/// A speed of 0, or a missing definition, becomes 1. For example, 0 passes 1 and 0.5 passes
	/// 0.5.
	/// </summary>
	public void InitBgScrollAnim() {
		float scrollSpeed = _define != null ? _define.scroll_speed : 1f;
		bgScroll.InitBgScrollAnim(scrollSpeed == 0f ? 1f : scrollSpeed);
	}

	/// <summary>
	/// ゲーム開始時のみスクロールを開始します。
	/// ほかのが使う場合はエラー文が出ます。
	/// InitBgScrollAnim()を実行してしまっているため
	/// </summary>
	public void StartBgScroll() {
		// Uses the same speed mapping as InitBgScrollAnim.
		float scrollSpeed = _define != null ? _define.scroll_speed : 1f;
		bgScroll.StartScroll(scrollSpeed == 0f ? 1f : scrollSpeed);
	}

	/// <summary>
	/// バトルスクロールスピードを止める
	/// </summary>
	public void StopBgScroll()
	{
		bgScroll.StopScroll();
	}

	/// <summary>
	/// サークル表示
	/// </summary>
	public void ShowCircle()
	{
		stagePullInfo.ShowObject(GameBGPullInfo.PullInfoObject.CIRCLE);
	}
	/// <summary>
	/// range表示
	/// </summary>
	public void ShowRange()
	{
		stagePullInfo.ShowObject(GameBGPullInfo.PullInfoObject.RANGE);
	}

	public void HideRange()
	{
		stagePullInfo.HideRange();
	}

	public void ChangeRangeColor()
	{
		// The range colour follows the globally current attribute type.
		stagePullInfo.ChangeRangeColor(GameCommonReference.NowAttributeType);
	}

	/// <summary>
	/// ボスに変化した時にBGの文字を消したい場合呼んでください
	/// ボスにならないボスもいるので
	/// </summary>
	public void HideBossFx() {
		this.bgScroll.HideBoss(1f);
	}

	/// <summary>
	/// Example: going from LOW to HIGH with crossFade 2 records HIGH at once, starts the high
	/// particles and tweens the colour over 2, while stopping the low set is handed to
	/// Delayed.Execute with crossFade. Repeating the current level returns immediately.
	/// </summary>
	public void PlayWeatherEffect(GameDefine.EncountEffectLevel effectLevel, float crossFade = 0f) {
		if (_currentEffectLevel == effectLevel) {
			return;
		}

		GameDefine.EncountEffectLevel effLevel = effectLevel;
		// The previous level is captured before it is overwritten, so the deferred lambda stops
		// the old set and not the new one.
		GameDefine.EncountEffectLevel past = _currentEffectLevel;
		_currentEffectLevel = effectLevel;

		Delayed.Execute(() => {
			switch (past) {
			case GameDefine.EncountEffectLevel.UNKNOWN:
			case GameDefine.EncountEffectLevel.NONE:
				break;
			case GameDefine.EncountEffectLevel.LOW:
				if (efx_low != null) {
					foreach (ParticleSystem efx in efx_low) {
						efx.Stop(true);
					}
				}
				break;
			case GameDefine.EncountEffectLevel.MIDDLE:
				if (efx_middle != null) {
					foreach (ParticleSystem efx in efx_middle) {
						efx.Stop(true);
					}
				}
				break;
			case GameDefine.EncountEffectLevel.HIGH:
				if (efx_high != null) {
					foreach (ParticleSystem efx in efx_high) {
						efx.Stop(true);
					}
				}
				break;
			}
		}, crossFade);

		switch (effLevel) {
		// StopAllWeratherEffect sets the level to NONE, so UNKNOWN is stored as NONE. Its 2-second
		// white tween replaces the crossFade tween started just before, because SetBGColor kills
		// running tweens first.
		case GameDefine.EncountEffectLevel.UNKNOWN:
		case GameDefine.EncountEffectLevel.NONE:
			SetBGColor(Color.white, crossFade);
			StopAllWeratherEffect();
			break;
		case GameDefine.EncountEffectLevel.LOW:
			// With no array for this level, no particles play and the colour is unchanged, but
			// _currentEffectLevel already holds the new level.
			if (efx_low == null) {
				break;
			}
			foreach (ParticleSystem efx in efx_low) {
				efx.enableEmission = true;
				efx.Play();
			}
			
			// _define is non-null here, because the effect arrays are only filled in branches that
			// check it.
			SetBGColor(_define.GetColorLow(), crossFade);
			break;
		case GameDefine.EncountEffectLevel.MIDDLE:
			if (efx_middle == null) {
				break;
			}
			foreach (ParticleSystem efx in efx_middle) {
				efx.enableEmission = true;
				efx.Play();
			}
			
			SetBGColor(_define.GetColorMid(), crossFade);
			break;
		case GameDefine.EncountEffectLevel.HIGH:
			if (efx_high == null) {
				break;
			}
			foreach (ParticleSystem efx in efx_high) {
				efx.enableEmission = true;
				efx.Play();
			}
			
			SetBGColor(_define.GetColorHigh(), crossFade);
			break;
		}
	}

	public void StopAllWeratherEffect() {
		// Resetting to NONE means any later PlayWeatherEffect call with a real level will run. The
		// colour always returns to white over 2 seconds.
		_currentEffectLevel = GameDefine.EncountEffectLevel.NONE;
		if (efx_low != null) {
			foreach (ParticleSystem efx in efx_low) {
				efx.Stop();
			}
		}
		
		if (efx_middle != null) {
			foreach (ParticleSystem efx in efx_middle) {
				efx.Stop();
			}
		}
		
		if (efx_high != null) {
			foreach (ParticleSystem efx in efx_high) {
				efx.Stop();
			}
		}
		
		SetBGColor(Color.white, 2f);
	}

	/// <summary>
	/// Any running tween on a material is killed first, so the new one starts from the current
	/// colour. Materials lacking a _Color property are skipped.
	/// </summary>
	public void SetBGColor(Color col, float duration) {
		if (bg_materials != null) {
			foreach (Material mat in bg_materials) {
				if (mat == null) {
					continue;
				}
				
				if (HOTween.IsTweening(mat)) {
					HOTween.Kill(mat);
				}
				
				if (mat.HasProperty("_Color")) {
					HOTween.To(mat, duration, new TweenParms().Prop("color", col));
				}
			}
		}
	}

	/// <summary>
	/// Does nothing before a definition exists. It applies the same level-to-colour mapping as
	/// PlayWeatherEffect but leaves the particles alone.
	/// </summary>
	public void SetBGColor(GameDefine.EncountEffectLevel effectLevel, float duration = 0f) {
		if (_define == null) {
			return;
		}
		
		switch (effectLevel) {
		case GameDefine.EncountEffectLevel.UNKNOWN:
		case GameDefine.EncountEffectLevel.NONE:
			SetBGColor(Color.white, duration);
			break;
		case GameDefine.EncountEffectLevel.LOW:
			SetBGColor(_define.GetColorLow(), duration);
			break;
		case GameDefine.EncountEffectLevel.MIDDLE:
			SetBGColor(_define.GetColorMid(), duration);
			break;
		case GameDefine.EncountEffectLevel.HIGH:
			SetBGColor(_define.GetColorHigh(), duration);
			break;
		}
	}

	/// <summary>
	/// バトル開始、終了時に表示のオンオフをします
	/// </summary>
	public void BattleAssetShow(bool isShow){
		// Deactivating this object also disables the field, effects and extra object parented
		// under it.
		this.gameObject.SetActive(isShow);
	}

	/// <summary>
	/// BGを下地、床とした背景オブジェクト（別名：其の他オブジェクト）
	/// </summary>
	private void OtherWall() {
		 // The extra object is looked up in Resources under the battle-object path first, then as
		 // an asset bundle. An existing instance is reused and only re-initialised.
		 if (_define == null) {
			return;
		 }
		
		if (!String.IsNullOrEmpty(_define.extra_object)) {

			GameObject prefab = (UnityEngine.Resources.Load(GameCommonReference.PrefabRootPath + GameCommonReference.BattleObjectPath + _define.extra_object)) as GameObject;
			if (prefab == null) {
				AssetBundle assetBundle = ResourceManager.GetAssetBundle(_define.extra_object);
				if (assetBundle != null) {
					prefab = assetBundle.mainAsset as GameObject;
				}
			}

			if (prefab == null) {
				return;
			}

			if (battleObjectOther == null) {
				GameObject extraObject = InGameUtility.InstantiateAddChild(gameObject, prefab, Vector3.zero, Quaternion.identity);
				battleObjectOther = extraObject.GetComponent<GameBattleObjectOther>();
			}

			if (battleObjectOther != null) {
				battleObjectOther.Init();
			}
			
		}
	}

	public void OtherShow() {
		if (battleObjectOther != null) {
			battleObjectOther.Show();
		}
	}

	public void OtherHide() {
		if (battleObjectOther != null) {
			battleObjectOther.Hide();
		}
	}
}
/// <summary>
/// Field names match the JSON keys read by JsonFx. Each level's colour is stored as three floats
/// (suffix _l, _m or _h), so alpha is not kept.
/// </summary>
[Serializable]
public class GameBGDefine {
	public string sound_battle;
	public string sound_boss;
	public string sound_rare_boss;
	public string extra_object;
	/// <summary>
	/// Bg Scroll Speed.
	/// 0 = no scroll
	/// 1 = normal
	/// </summary>
	public float scroll_speed;
	public List<GameBGEffect> effect_low;
	public List<GameBGEffect> effect_middle;
	public List<GameBGEffect> effect_high;
	// === Color ===
	public float r_l;
	public float g_l;
	public float b_l;
	
	public float r_m;
	public float g_m;
	public float b_m;
	
	public float r_h;
	public float g_h;
	public float b_h;

	
	/// <summary>
	/// Defaults give speed 1, empty effect lists and white for every level, so weather changes play
	/// no particles and tint nothing visibly.
	/// </summary>
	public GameBGDefine() {
		this.sound_battle = null;
		this.sound_boss = null;
		this.sound_rare_boss = null;
		this.extra_object = null;
		this.scroll_speed = 1;
		this.effect_low = new List<GameBGEffect>();
		this.effect_middle = new List<GameBGEffect>();
		this.effect_high = new List<GameBGEffect>();
		this.r_l = this.g_l = this.b_l = this.r_m = this.g_m = this.b_m = this.r_h = this.g_h = this.b_h = 1f;
	}

	/// <summary>
	/// The effect lists are stored by reference, and the colours are split into components by the
	/// setters.
	/// </summary>
	public GameBGDefine(string sNormal, string sBoss, string sRareBoss, string extra, float sc_speed, List<GameBGEffect> low, List<GameBGEffect> mid, List<GameBGEffect> high, Color col_l, Color col_m, Color col_h) {
		this.sound_battle = sNormal;
		this.sound_boss = sBoss;
		this.sound_rare_boss = sRareBoss;
		this.extra_object = extra;
		this.scroll_speed = sc_speed;
		this.effect_low = low;
		this.effect_middle = mid;
		this.effect_high = high;

		SetColorLow(col_l);
		SetColorMid(col_m);
		SetColorHigh(col_h);
	}

	/// <summary>
	/// Each getter rebuilds a Color from the stored floats with alpha 1.
	/// </summary>
	public Color GetColorLow() {
		return new Color(r_l, g_l, b_l);
	}
	public void SetColorLow(Color value) {
		this.r_l = value.r;
		this.g_l = value.g;
		this.b_l = value.b;
	}
	public Color GetColorMid() {
		return new Color(r_m, g_m, b_m);
	}
	public void SetColorMid(Color value) {
		this.r_m = value.r;
		this.g_m = value.g;
		this.b_m = value.b;
	}
	public Color GetColorHigh() {
		return new Color(r_h, g_h, b_h);
	}
	public void SetColorHigh(Color value) {
		this.r_h = value.r;
		this.g_h = value.g;
		this.b_h = value.b;
	}

}
[Serializable]
public class GameBGEffect {
	/// <summary>
	/// Stored as an int in type; InitField only reads name, not type.
	/// </summary>
	public enum EffectType
	{
		WEATHER,
		OBJECT
	}
	public string name;
	public int type;

	public GameBGEffect() {
		this.name = null;
		this.type = 0;
	}
	public GameBGEffect(string name, GameBGEffect.EffectType type) {
		this.name = name;
		this.type = (int)type;
	}

}
