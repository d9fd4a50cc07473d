/*
 * Loads a single battle object by name from an AssetBundle, instantiates it under this object, and
 * rotates it from drag-style input. LoadBattleObject starts Load, which waits for LoadAssetBundle,
 * replaces the previous instance, copies this object's local rotation onto it, and sets its local
 * depth. _isLoading stops a second Load from starting, and _objectName keeps the previous name
 * until the new load has finished, so UnLoad can release the old bundle.
 */
using UnityEngine;
using System.Collections;

public class AssetsCheckBattleObjectContainer : MonoBehaviour {
	private GameObject objectGo = null;

	private GameObject assetBundleGo = null;
	/// <summary>
	/// Read only by Load to choose the depth of the new instance.
	/// </summary>
	private GameBattleObjectBase objectBase;
	private bool _isLoading = false;
	private string _objectName = string.Empty;

	public void LoadBattleObject(string objectName) {
		if(!_isLoading) {
			StartCoroutine(Load(objectName));
		}
	}

	public IEnumerator Load(string objectName) {
		_isLoading = true;

		yield return StartCoroutine(LoadAssetBundle(objectName));

		_objectName = objectName;

		if(assetBundleGo != null) {
			if(objectGo != null) {
				Destroy(objectGo);
				objectGo = null;
			}
			objectGo = GameObject.Instantiate(assetBundleGo) as GameObject;
			// The rotation is copied before the clone is parented, while its local angles are
			// still world angles.
			objectGo.transform.localEulerAngles = this.transform.localEulerAngles;
			objectGo.transform.parent = transform;
			objectGo.name  = _objectName;
			
			Vector3 localPos = objectGo.transform.localPosition;

			if(objectBase != null) {
				// Exact type match: the two boss types are placed at z = -10, and every other
				// type, including subclasses, at 0.
				if(objectBase.GetType() == typeof(GameBattleObjectBoss) ||
				   objectBase.GetType() == typeof(GameBattleObjectBossStrong)) {
					localPos.z = -10f;
				} else {
					localPos.z =   0f;
				}
			} else {
				localPos.z =   0f;
			}
			
			objectGo.transform.localPosition = localPos;

		}

		_isLoading = false;
	}

	/**
	 * load ab
	 **/
	public IEnumerator LoadAssetBundle(string loadObjectName) {

		// アセット確認
		if(!AssetDataBaseManager.Instance.IsAssetExist(loadObjectName)) {
			AssetsCheckLogger.Log("[" + loadObjectName + "]:アセットが見つかりません", AssetsCheckLogger.AssetsCheckLogType.Error);
			assetBundleGo = null;
			yield break;
		}

		// Runs while _objectName still holds the previous object, so the old bundle is released
		// before the new one loads.
		UnLoad();

		bool isLoaded = false;
		bool isSuccess = false;
		assetBundleGo = null;
		
		/*
		 * AssetBundle本体読み込み
		 */
		ResourceManager.LoadAssetBundle(
			loadObjectName,
			this,
			delegate(bool success) {
				isLoaded = true;
				isSuccess = success;
			}
		);

		while(!isLoaded) {
			yield return 0;
		}

		// If the asset is not downloaded, assetBundleGo stays null and Load keeps the existing
		// instance.
		if (!AssetDataBaseManager.Instance.IsDownloaded(loadObjectName)) {
			AssetsCheckLogger.Log(loadObjectName + " is not Exist in AssetBundle", AssetsCheckLogger.AssetsCheckLogType.Error);
			yield break;
		}

		if(isSuccess) {
			AssetBundle asset =  ResourceManager.GetAssetBundle(loadObjectName);
			if(asset != null) {
				assetBundleGo = asset.mainAsset as GameObject;
				Debug.Log(asset.mainAsset != null);
				AssetsCheckLogger.Log("[" + loadObjectName + "]:読み込み成功", AssetsCheckLogger.AssetsCheckLogType.Success);

				if(assetBundleGo != null) {
					// Materials are initialized on the bundle prefab itself, before Load clones
					// it.
					InGameUtility.InitMaterial(assetBundleGo);
				}
			}
		} else {
			AssetsCheckLogger.Log("[" + loadObjectName + "]:読み込み失敗", AssetsCheckLogger.AssetsCheckLogType.Error);
		}

		yield return 0;

	}

	private void UnLoad() {
		if(AssetDataBaseManager.Instance.IsAssetExist(_objectName)) {
			if(ResourceManager.IsAssetBundleLoaded(_objectName)) {
				ResourceManager.UnLoadAssetBundle(_objectName);
			}
		}
	}

	/// <summary>
	/// Horizontal input turns the object around Y at 0.5 degrees per unit, and vertical input turns
	/// it around X at 0.25. For example, an input of (10, 4) subtracts 5 from Y and 1 from X.
	/// </summary>
	public void RotateBattleObject(Vector2 rotate) {

		if(objectGo != null) {
			float rotateSpeedY = 0.5f;
			float rotateSpeedX = 0.25f;
			
			float angleY = rotate.x * rotateSpeedY;
			float angleX = rotate.y * rotateSpeedX;
			
			Vector3 angle = objectGo.transform.localEulerAngles;
			angle.y -= angleY;
			angle.x -= angleX;
			
			objectGo.transform.localEulerAngles = angle;
		}

	}
}
