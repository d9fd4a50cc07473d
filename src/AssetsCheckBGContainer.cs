/*
 * Loads a map by name for asset checking, instantiates it under this object, and controls its
 * three tiers of particle effects and the colour of its materials. LoadField starts Load, which
 * waits for LoadAssetBundle to choose either the named AssetBundle with its JSON define or the
 * default map prefab. Load then replaces the current map instance, starts the scroll, collects
 * effects with LoadWeatherEffect, stops them, and gathers tintable materials with LoadMaterials.
 * _define and _isDefault are set during loading and decide later how effects are found. The low,
 * middle and high Play, Stop and On methods start or stop one tier each, keep a per-tier flag, and
 * tween material colours through SetBGColor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class AssetsCheckBGContainer : MonoBehaviour {
	public GameObject mapGo;
	/// <summary>
	/// Prefab that Load instantiates, set by LoadAssetBundle. It stays null when the asset is
	/// missing from the bundle or fails to load, and then Load keeps the current map.
	/// </summary>
	private GameObject assetBundleGo = null;
	/// <summary>
	/// Per-map settings: scroll speed, the effect name list for each tier, and the colour for each
	/// tier. It is null when the bundle has no "&lt;map&gt;_define" text asset or the JSON does not
	/// deserialize.
	/// </summary>
	private GameBGDefine _define = null;
	private GameBGScrollAnim bgScroll = null;
	/// <summary>
	/// Each tier array stays null until LoadWeatherEffect finds a list for that tier. The Play and
	/// Stop methods treat null as "map not loaded".
	/// </summary>
	private ParticleSystem[] efx_low = null;
	private ParticleSystem[] efx_middle = null;
	private ParticleSystem[] efx_high = null;
	/// <summary>
	/// These flags are changed only by the Play and Stop methods. StopAllEffect stops particles but
	/// leaves the flags as they are.
	/// </summary>
	private bool _isPlayingLow = false;
	private bool _isPlayingMiddle = false;
	private bool _isPlayingHigh = false;
	/// <summary>
	/// Name of the last loaded map. UnLoadAll reads it to release the previous bundle, so Load
	/// assigns it only after LoadAssetBundle has finished.
	/// </summary>
	private string _mapName = string.Empty;
	private List<Material> bg_materials = null;
	/// <summary>
	/// Stops LoadField from starting a second Load while one is running. Load clears it at its end.
	/// </summary>
	private bool _isLoading = false;
	private bool _isDefault = false; // DefaultマップかAssetBundleひとかで処理が変わるので分かり易く変数作る

	public void LoadField(string mapname) {
		if (!_isLoading) {
			StartCoroutine(Load(mapname));
		}
	}
	public IEnumerator Load(string mapname) {
		_isLoading = true;

		yield return StartCoroutine(LoadAssetBundle(mapname));

		// Set here, after loading, so that UnLoadAll inside LoadAssetBundle still sees the
		// previous map name.
		_mapName = mapname;

		// When loading produced no prefab, the method skips this block and the existing mapGo
		// stays in the scene.
		if(assetBundleGo != null) {
			if(mapGo != null) {
				Destroy(mapGo);
				mapGo = null;
			}
			mapGo = GameObject.Instantiate(assetBundleGo) as GameObject;
			mapGo.transform.parent = transform;
			mapGo.name  = _mapName;

			if(mapGo != null) {
				// BG Settings
				bgScroll = mapGo.GetComponent<GameBGScrollAnim>();
				// The single-frame yields spread the setup work over several frames.
				yield return 0;
				// Scroll speed falls back to 1 when there is no define or the speed is 0. For
				// example, no define gives 1, 0 gives 1, and 2.5 stays 2.5.
				float sp = _define != null ? _define.scroll_speed : 1f;
				bgScroll.InitBgScrollAnim(sp == 0f ? 1f : sp);
				yield return 0;
				// LoadWeatherEffect needs bgScroll, so it runs after the scroll is set up.
				// StopAllEffect follows it so the effects just found start out stopped.
				LoadWeatherEffect();
				StopAllEffect();
				yield return 0;
				LoadMaterials();
			}
		}
		_isLoading = false;
	}

	/**
	 * load ab
	 **/
	public IEnumerator LoadAssetBundle(string loadMapName) {
		// The loader callback sets these captured locals. The loop below polls them once per frame
		// until the callback has fired.
		bool isLoaded = false;
		bool isSuccess = false;
		// アセット確認
		if(!AssetDataBaseManager.Instance.IsAssetExist(loadMapName)) {
			AssetsCheckLogger.Log("[" + loadMapName + "]:アセットが見つかりません", AssetsCheckLogger.AssetsCheckLogType.Error);
			//マップがAssetBundleになければ、defaultマップを読み込む
			assetBundleGo = null;
			ResourceManager.LoadDefaultMap(
				delegate(bool success) {
					isLoaded = true;
					isSuccess = success;
				}
			);
			while(!isLoaded) {
				yield return 0;
			}
			yield return 0;
			assetBundleGo = ResourceManager.defaultMapPrefab;
			_isDefault = true;
			// The default map uses a freshly constructed define, and its effect lists name child
			// objects of the map.
			_define = new GameBGDefine();
			if (_define == null) {
				AssetsCheckLogger.Log("GameBGDefine component not find!", AssetsCheckLogger.AssetsCheckLogType.Error);
			}
			AssetsCheckLogger.Log("[" + loadMapName + "]:デフォルトアセットを読み込みます", AssetsCheckLogger.AssetsCheckLogType.Normal);
			// This branch returns before UnLoadAll runs, so any previously loaded map and effect
			// bundles are left as they are.
			yield break;
		}
		_isDefault = false;

		// Must run before _define is replaced, because UnLoadAll releases the effect bundles named
		// in the previous define.
		UnLoadAll();
		isLoaded = false;
		isSuccess = false;
		assetBundleGo = null;

		/*
		 * AssetBundle本体読み込み
		 */
		ResourceManager.LoadAssetBundle(
			loadMapName,
			this,
			delegate(bool success) {
				isLoaded = true;
				isSuccess = success;
			}
		);
		while(!isLoaded) {
			yield return 0;
		}

		// Checked after the callback has fired. If the asset is not downloaded, assetBundleGo
		// stays null and Load keeps the current map.
		if (!AssetDataBaseManager.Instance.IsDownloaded(loadMapName)) {
			AssetsCheckLogger.Log(loadMapName + " is not Exist in AssetBundle", AssetsCheckLogger.AssetsCheckLogType.Error);
			yield break;
		}

		if(isSuccess) {
			AssetBundle asset =  ResourceManager.GetAssetBundle(loadMapName);
			if(asset != null) {
				assetBundleGo = asset.mainAsset as GameObject;
				// The define is a text asset named after the map, for example "forest" gives
				// "forest_define", parsed as JSON with JsonFx.
				TextAsset defineText = (TextAsset)asset.Load(loadMapName + "_define", typeof(TextAsset));
				_define = defineText == null ? null : JsonFx.Json.JsonReader.Deserialize<GameBGDefine>(defineText.text);
				if (_define == null) {
					AssetsCheckLogger.Log("GameBGDefine component not find!", AssetsCheckLogger.AssetsCheckLogType.Error);
				}
				AssetsCheckLogger.Log("[" + loadMapName + "]:読み込み成功", AssetsCheckLogger.AssetsCheckLogType.Success);
			}
		} else {
			AssetsCheckLogger.Log("[" + loadMapName + "]:読み込み失敗", AssetsCheckLogger.AssetsCheckLogType.Error);
		}


		yield return 0;

	}


	/// <summary>
	/// マップ内に置いたパーティクルをspriteにあてて表示する処理
	/// </summary>
	private void LoadWeatherEffect() {
		// 子供のtransform使うので一回mapのGameobjectからtransform取る
		Transform tr = bgScroll.GetFieldTrans();
		efx_low = null;
		efx_middle = null;
		efx_high = null;
		// Effects are only collected when a define exists. Otherwise all three tiers stay null,
		// and later Play and Stop calls log a warning.
		if (_define == null) {
			return;
		}
		if (_isDefault) {
			if (_define.effect_low != null) {
				List<ParticleSystem> p = new List<ParticleSystem>();
				foreach (GameBGEffect d in _define.effect_low) {
					// An entry is kept only if a direct child with that exact name exists and has
					// a ParticleSystem.
					ParticleSystem obj = tr.FindChild(d.name) == null ? null : tr.Find(d.name).particleSystem;
					if (obj != null) {
						p.Add(obj);
					}
				}
				if (p != null) {
					efx_low = p.ToArray();
				}
			}
			if (_define.effect_middle != null) {
				List<ParticleSystem> p = new List<ParticleSystem>();
				foreach (GameBGEffect d in _define.effect_middle) {
					ParticleSystem obj = tr.FindChild(d.name) == null ? null : tr.Find(d.name).particleSystem;
					if (obj != null) {
						p.Add(obj);
					}
				}
				if (p != null) {
					efx_middle = p.ToArray();
				}
			}
			if (_define.effect_high != null) {
				List<ParticleSystem> p = new List<ParticleSystem>();
				foreach (GameBGEffect d in _define.effect_high) {
					ParticleSystem obj = tr.FindChild(d.name) == null ? null : tr.Find(d.name).particleSystem;
					if (obj != null) {
						p.Add(obj);
					}
				}
				if (p != null) {
					efx_high = p.ToArray();
				}
			}
		}
		else { 
			if (_define.effect_low != null) {
				List<ParticleSystem> p = new List<ParticleSystem>();
				foreach (GameBGEffect d in _define.effect_low) {
					// Looks up an effect bundle by the effect's name. This method does not load
					// bundles, so an entry whose bundle is not already loaded is skipped.
					AssetBundle e = ResourceManager.GetAssetBundle(d.name);
					if (e != null && e.mainAsset != null) { // アセット確認
						GameObject obj = e.mainAsset as GameObject;
						if (obj != null) { // アセット個別確認
							// The clone takes the prefab's own position and rotation before it is
							// parented. Setting transform.parent keeps the world pose.
							GameObject g = GameObject.Instantiate(obj, obj.transform.position, obj.transform.rotation) as GameObject;
							g.transform.parent = tr;
							if (g != null && g.particleSystem != null) {
								p.Add(g.particleSystem);
							}
						}
					}
				}
				if (p != null) {
					efx_low = p.ToArray();
				}
			}
			if (_define.effect_middle != null) {
				List<ParticleSystem> p = new List<ParticleSystem>();
				foreach (GameBGEffect d in _define.effect_middle) {
					AssetBundle e = ResourceManager.GetAssetBundle(d.name);
					if (e != null && e.mainAsset != null) {
						GameObject obj = e.mainAsset as GameObject;
						if (obj != null) {
							GameObject g = GameObject.Instantiate(obj, obj.transform.position, obj.transform.rotation) as GameObject;
							g.transform.parent = tr;
							if (g != null && g.particleSystem != null) {
								p.Add(g.particleSystem);
							}
						}
					}
				}
				if (p != null) {
					efx_middle = p.ToArray();
				}
			}
			if (_define.effect_high != null) {
				List<ParticleSystem> p = new List<ParticleSystem>();
				foreach (GameBGEffect d in _define.effect_high) {
					AssetBundle e = ResourceManager.GetAssetBundle(d.name);
					if (e != null && e.mainAsset != null) {
						GameObject obj = e.mainAsset as GameObject;
						if (obj != null) {
							GameObject g = GameObject.Instantiate(obj, obj.transform.position, obj.transform.rotation) as GameObject;
							g.transform.parent = tr;
							if (g != null && g.particleSystem != null) {
								p.Add(g.particleSystem);
							}
						}
					}
				}
				if (p != null) {
					efx_high = p.ToArray();
				}
			}
		}
	}
	//横スクロールマップの範囲内でuvスクロールしているマテリアルを取る
	private void LoadMaterials() {
		bg_materials = new List<Material>();
		Renderer[] r = mapGo.GetComponentsInChildren<Renderer>();
		foreach (Renderer ren in r) {
			if (ren == null || ren.sharedMaterial == null || ren.particleSystem != null) { continue; } // particle 除外
			if (ren.animation != null) { 
				AnimationClip animationClip = ren.animation.clip;
				if (animationClip != null && animationClip.name.Contains("uvScroll")) { // Animation部分取る
					bg_materials.Add(ren.material);
				}
			}
			else if (!bg_materials.Exists((Material mat) => { return mat == ren.sharedMaterial; })) { // 重複したマテリアルは除外
				bg_materials.Add(ren.sharedMaterial);
			}
		}
		//夜空とかかぶっている場合に、リストで時間管理するとバグる可能性があったので色を変化し終わった最後に取る
		SetBGColor(Color.white, 0f);
	}

	//マップの色を変更
	public void SetBGColor(Color col, float duration) {
		if (bg_materials != null) {
			foreach (Material mat in bg_materials) {
				if (mat == null) { continue; }
				if (Holoville.HOTween.HOTween.IsTweening(mat)) {
					Holoville.HOTween.HOTween.Kill(mat);
				}
				if (mat.HasProperty("_Color")) {
					TweenParms parms = new TweenParms().Prop("color", col);
					Holoville.HOTween.HOTween.To(mat, duration, parms);
				}
			}
		}
	}

	//Debug
	public bool OnHighEffect() {
		if (!_isPlayingHigh) {
			PlayHighEffect();
		} else {
			StopHighEffect();
		}
		return _isPlayingHigh;
	}

	public bool OnMiddleEffect() {
		if (!_isPlayingMiddle) {
			PlayMiddleEffect();
		} else {
			StopMiddleEffect();
		}
		return _isPlayingMiddle;
	}

	public bool OnLowEffect() {
		if (!_isPlayingLow) {
			PlayLowEffect();
		} else {
			StopLowEffect();
		}
		return _isPlayingLow;
	}

	/// <summary>
	/// Only starts the effects when the tier is not already playing. It enables emission, plays
	/// each system, and tweens the materials to the define's high colour over 1 second. A non-null
	/// array implies _define was non-null when LoadWeatherEffect ran.
	/// </summary>
	public void PlayHighEffect() {
		if (efx_high == null) {
			AssetsCheckLogger.Log("マップが読み込まれていません", AssetsCheckLogger.AssetsCheckLogType.Warning);
			return;
		}

		if (!_isPlayingHigh) {
			foreach(ParticleSystem effect in efx_high) {
				effect.enableEmission = true; 
				effect.Play();
				AssetsCheckLogger.Log("[" + effect.name + "]:再生", AssetsCheckLogger.AssetsCheckLogType.Success);
			}
			SetBGColor(_define.GetColorHigh(), 1.0f);
		}
		else {
			AssetsCheckLogger.Log("already play hard effect", AssetsCheckLogger.AssetsCheckLogType.Warning);
		}
		// The flag is set whether this call started the effects or found them already running.
		_isPlayingHigh = true;
	}
	/// <summary>
	/// Stops each system together with its children and tweens the colours back to white over 2
	/// seconds. It does this even when the tier was not playing.
	/// </summary>
	public void StopHighEffect() {
		if (efx_high == null) {
			AssetsCheckLogger.Log("マップが読み込まれていません", AssetsCheckLogger.AssetsCheckLogType.Warning);
			return;
		}
		foreach(ParticleSystem effect in efx_high) {
			effect.Stop(true);
			AssetsCheckLogger.Log("[" + effect.name + "]:停止", AssetsCheckLogger.AssetsCheckLogType.Success);
		}
		SetBGColor(Color.white, 2.0f);
		_isPlayingHigh = false;
	}
	/// <summary>
	/// Same flow as PlayHighEffect, using the middle tier and the define's middle colour.
	/// </summary>
	public void PlayMiddleEffect() {
		if (efx_middle == null) {
			AssetsCheckLogger.Log("マップが読み込まれていません", AssetsCheckLogger.AssetsCheckLogType.Warning);
			return;
		}
		if (!_isPlayingMiddle) {
			foreach(ParticleSystem effect in efx_middle) {
				effect.enableEmission = true; 
				effect.Play();
				AssetsCheckLogger.Log("[" + effect.name + "]:再生", AssetsCheckLogger.AssetsCheckLogType.Success);
			}
			SetBGColor(_define.GetColorMid(), 1.0f);
		} else {
			AssetsCheckLogger.Log("already play normal effect", AssetsCheckLogger.AssetsCheckLogType.Warning);
		}
		_isPlayingMiddle = true;
	}

	public void StopMiddleEffect() {
		if (efx_middle == null) {
			AssetsCheckLogger.Log("マップが読み込まれていません", AssetsCheckLogger.AssetsCheckLogType.Warning);
			return;
		}

		foreach(ParticleSystem effect in efx_middle) {
			effect.Stop(true);
			AssetsCheckLogger.Log("[" + effect.name + "]:停止", AssetsCheckLogger.AssetsCheckLogType.Success);
		}
		SetBGColor(Color.white, 2.0f);
		_isPlayingMiddle = false;
	}

	/// <summary>
	/// Same flow as PlayHighEffect, using the low tier and the define's low colour.
	/// </summary>
	public void PlayLowEffect() {
		if (efx_low == null) {
			AssetsCheckLogger.Log("マップが読み込まれていません", AssetsCheckLogger.AssetsCheckLogType.Warning);
			return;
		}
		if (!_isPlayingLow) {
			foreach (ParticleSystem effect in efx_low) { // particle system ver1.0.1以降
				effect.enableEmission = true; 
				effect.Play();
				AssetsCheckLogger.Log("[" + effect.name + "]:再生", AssetsCheckLogger.AssetsCheckLogType.Success);
			}
			SetBGColor(_define.GetColorLow(), 1.0f);
		} else {
			AssetsCheckLogger.Log(string.Empty, AssetsCheckLogger.AssetsCheckLogType.Warning);
		}
		_isPlayingLow = true;
	}

	public void StopLowEffect() {
		if (efx_low == null) {
			AssetsCheckLogger.Log("マップが読み込まれていません", AssetsCheckLogger.AssetsCheckLogType.Warning);
			return;
		}
		foreach(ParticleSystem effect in efx_low) {
			effect.Stop(true);
			AssetsCheckLogger.Log("[" + effect.name + "]:停止", AssetsCheckLogger.AssetsCheckLogType.Success);
		}
		SetBGColor(Color.white, 2.0f);
		_isPlayingLow = false;
	}
	/**
	 * 全てのエフェクトを止める
	 **/
	private void StopAllEffect() {
		//低速エフェクト停止
		if(efx_high != null) {
			foreach(ParticleSystem effect in efx_high) {
				effect.Stop(true);
			}
		}
		//通常エフェクト停止
		if(efx_middle != null) {
			foreach(ParticleSystem effect in efx_middle) {
				effect.Stop(true);
			}
		}
		//最高速エフェクト停止
		if(efx_low != null) {
			foreach(ParticleSystem effect in efx_low) {
				effect.Stop(true);
			}
		}
	}

	/// <summary>
	/// Releases the previous map bundle if its name is known and it is still loaded. It then stops
	/// the effects and unloads every non-empty effect bundle name listed in the current define.
	/// </summary>
	private void UnLoadAll() {
		if(AssetDataBaseManager.Instance.IsAssetExist(_mapName)) {
			if(ResourceManager.IsAssetBundleLoaded(_mapName)) {
				ResourceManager.UnLoadAssetBundle(_mapName);
			}
		}

		StopAllEffect();

		if(_define != null && _define.effect_low != null) {
			foreach(GameBGEffect data in _define.effect_low) {
				if(string.IsNullOrEmpty(data.name)) { continue; }
				ResourceManager.UnLoadAssetBundle(data.name);
			}
		}

		if(_define != null && _define.effect_middle != null) {
			foreach(GameBGEffect data in _define.effect_middle) {
				if(string.IsNullOrEmpty(data.name)) { continue; }
				ResourceManager.UnLoadAssetBundle(data.name);
			}
		}

		if(_define != null && _define.effect_high != null) {
			foreach(GameBGEffect data in _define.effect_high) {
				if(string.IsNullOrEmpty(data.name)) { continue; }
				ResourceManager.UnLoadAssetBundle(data.name);
			}
		}

	}
}
