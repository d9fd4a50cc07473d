using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// プリンセスボイスマネージャー クラス
/// </summary>
public class PrincessVoiceManager : MonoBehaviourSingleton<PrincessVoiceManager>
{
	public static int VoiceDefaultLayer = 12;

	public static float VoiceVolume = 1.5f;

	#region 公開変数
	#endregion

	#region プロパティ
	private List<int> _voiceLoadedIndex;
	public List<int> VoiceLoadedIndex { 
		get
		{ 
			if(_voiceLoadedIndex == null) _voiceLoadedIndex = new List<int>();
			return _voiceLoadedIndex; 
		} 
		set { _voiceLoadedIndex = value; } 
	}
	#endregion

	#region 公開メソッド

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()

	{
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()

	{
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		if(_voiceLoadedIndex != null) {
			_voiceLoadedIndex.Clear();
			_voiceLoadedIndex = null;
		}
	}

	/// <summary>
	/// Plaies the battle voice.
	/// </summary>
	/// <param name="himeIndex">姫ID。</param>
	/// <param name="voiceIndex">ボイス番号。内部制御は外部からの場合-1。</param>
	public static void PlayBattleVoice(int himeIndex, int voiceIndex = -1)
	{
		MonoBehaviourSingleton<PrincessVoiceManager>.Instance._playBattleVoice(himeIndex, voiceIndex);
	}

	/// <summary>
	/// Plaies the battle voice.
	/// </summary>
	/// <param name="playCurrentHime">姫の選択。</param>
	/// <param name="voiceIndex">ボイス番号。内部制御は外部からの場合-1。</param>
	public static void PlayBattleVoice(bool playCurrentHime, int voiceIndex = -1)
	{
		if(MonoBehaviourSingleton<PrincessVoiceManager>.Instance.VoiceLoadedIndex.Count <= 0)
		{
			return;
		}

		int himeIndex = 0;
		if(playCurrentHime)
		{
			himeIndex = GameNGUIManager.GetPrincessSerialNumber();
		}
		else
		{
			int listIndex = UnityEngine.Random.Range(0, MonoBehaviourSingleton<PrincessVoiceManager>.Instance.VoiceLoadedIndex.Count);
			himeIndex = MonoBehaviourSingleton<PrincessVoiceManager>.Instance.VoiceLoadedIndex[listIndex];
		}

		MonoBehaviourSingleton<PrincessVoiceManager>.Instance._playBattleVoice(himeIndex, voiceIndex);
	}

	/// <summary>
	/// Plaies the battle voice.
	/// </summary>
	/// <param name="himeIndex">姫ID。</param>
	/// <param name="voiceIndex">ボイス番号。内部制御は外部からの場合-1。</param>
	private void _playBattleVoice(int himeIndex, int voiceIndex)
	{
		int index = voiceIndex;
		// 内部からの場合
		if(voiceIndex < 0) {
			index = UnityEngine.Random.Range(0, 10000) % 3;
		}
		// 外部からの場合
		else 
		{
			index %= 3;
		}

		IHimeInfo himeinfo = GameInGameDataManager.GetPrincessInfo(himeIndex);

		// エラー処理 ありえない筈
		if(himeinfo == null) {
			return;
		}

		// 姫ID取得
		int himeId = himeinfo.id;

		switch(index) {
		// 廻
		case 0: PlayVoice(himeId, GameDefine.HimeVoiceType.BATTLE_COMMON_1, "main", true, false, false); break;
		// 救
		case 1: PlayVoice(himeId, GameDefine.HimeVoiceType.BATTLE_COMMON_2, "main", true, false, false); break;
		// 滅
		case 2: PlayVoice(himeId, GameDefine.HimeVoiceType.BATTLE_COMMON_3, "main", true, false, false); break;
		// デフォルト
		default: PlayVoice(himeId, GameDefine.HimeVoiceType.BATTLE_COMMON_1, "main", true, false, false); break;
		}
	}

	/// <summary>プリンセスの有効ボイスリストを取得</summary>
	/// <returns>有効ボイスリスト。第一要素にはタイプが、第二要素は解禁状態が返る</returns>
	private List<Pair<GameDefine.HimeVoiceType, GameDefine.VoiceUnlockStatus>> GetValiedVoice(HimeWork work ,bool Encyclopedia)
	{
		HimeInfo himeInfo = DataManager.GetHimeInformation(work.HimeId);
		return himeInfo.GetAllVoice(work.Love,Encyclopedia);
	}

	/// <summary>
	/// 姫のボイスの長さを取得する
	/// </summary>
	/// <param name="himeId">姫ID。</param>
	/// <param name="type">ボイスタイプ。</param>
	/// <param name="voiceName">指定SE名。<see cref="GameDefine.HimeVoiceType.NOVEL"/>の場合有効。シート名。</param>
	/// <returns>SEの長さ。SEが見つからない場合0</returns>
	public static float GetVoiceLength(int himeId, GameDefine.HimeVoiceType type, string voiceName = "main")
	{
		string assetName;
		if(type == GameDefine.HimeVoiceType.NOVEL)
		{
			assetName = GetNovelAssetName(himeId, voiceName);
			return SoundManager.GetSELength(assetName, "main"); // main固定
		}
		else
		{
			assetName = GetAssetName(himeId, type);
			return SoundManager.GetSELength(assetName, voiceName);
		}
	}

	/// <summary>プリンセスのボイスを再生させる</summary>
	/// <param name="voiceName">ボイス内のオブジェクト名。最終再生オブジェクト依存。基本はmain</param>
	/// <param name="duplicateEnable">複数再生を許可するか</param>
	/// <param name="forcePlay">強制再生はYESを伝える。ボイスOFFの方は意図的に再生させたい時に使う</param>
	public static void PlayVoice(int himeId, GameDefine.HimeVoiceType type, string voiceName = "main", bool duplicateEnable = false, bool forcePlay = false, bool autoUnload = false)
	{
		MonoBehaviourSingleton<PrincessVoiceManager>.Instance._PlayVoice(himeId, type, voiceName, duplicateEnable, forcePlay, autoUnload);
	}
	private void _PlayVoice(int himeId, GameDefine.HimeVoiceType type, string voiceName, bool duplicateEnable, bool forcePlay, bool autoUnload)
	{
		// ボイスのオフ
		if(DataManager.IsVoiceEnable() == false && !forcePlay)
		{
			return;
		}

		StartCoroutine(_voiceProgress(himeId, type, voiceName, duplicateEnable, autoUnload));
	}

	private IEnumerator _voiceProgress(int himeId, GameDefine.HimeVoiceType type, string voiceName, bool duplicateEnable, bool autoUnload)
	{
		// ダウンロード確認用
		bool isLoaded = false;
		string groupName = GetAssetName(himeId, type);

		// ノベルは名前によって名前が可変
		string novelVoiceName = null;
		if(type == GameDefine.HimeVoiceType.NOVEL) {
			novelVoiceName = voiceName;
			groupName += "_" + novelVoiceName;
			voiceName = "main";
		}

		// アセットがない場合は処理終了
		if(!MonoBehaviourSingleton<AssetDataBaseManager>.Instance.IsAssetExist(groupName))	{
			yield break;
		}

		// ロード確認
		SoundManager.LoadSEGroup(groupName, () => { isLoaded=true; });

		while(isLoaded == false)		{ yield return 0; }

		// 複数再生OK
		if(duplicateEnable)
		{
			SoundManager.PlaySE(groupName, voiceName, -1, VoiceVolume, false);
		}
		else
		{
			// 再生中の場合は停止
			if(SoundManager.IsPlaySE(VoiceDefaultLayer)) { SoundManager.StopSE(VoiceDefaultLayer); }

			SoundManager.PlaySE(groupName, voiceName, VoiceDefaultLayer, VoiceVolume, false);
		}

		// 自動開放
		if(autoUnload)
		{
			// ノベルは名前によって長さが可変
			if(type == GameDefine.HimeVoiceType.NOVEL) {
				float seLength = GetVoiceLength(himeId, type, novelVoiceName);
				yield return new WaitForSeconds(seLength);
				UnLoadVoice(himeId, type, novelVoiceName);
			}
			else {
				float seLength = GetVoiceLength(himeId, type, voiceName);
				yield return new WaitForSeconds(seLength);
				UnLoadVoice(himeId, type, voiceName);
			}
		}
	}

	/// <summary>
	/// Determines whether this instance is voice loaded the specified himeId type.
	/// </summary>
	/// <returns><c>true</c> if this instance is voice loaded the specified himeId type; otherwise, <c>false</c>.</returns>
	/// <param name="himeId">Hime identifier.</param>
	/// <param name="type">Type.</param>
	public static bool IsVoiceLoaded(int himeId, GameDefine.HimeVoiceType type)
	{
		string assetName = GetAssetName(himeId, type);
		return ResourceManager.IsAssetBundleLoaded(assetName);
	}

	/// <summary>
	/// Downs the load voice.
	/// </summary>
	/// <param name="himeId">Hime identifier.</param>
	/// <param name="voiceType">Voice type.</param>
	/// <param name="onSuccess">On success.</param>
	/// <param name="onFail">On fail.</param>
	public static void DownLoadVoice(int himeId, GameDefine.HimeVoiceType voiceType, Action onSuccess, Action onFail)
	{
		// Listを作成
		List<GameDefine.HimeVoiceType> type = new List<GameDefine.HimeVoiceType>();
		type.Add(voiceType);

		MonoBehaviourSingleton<PrincessVoiceManager>.Instance._DownLoadVoice(himeId, type, onSuccess, onFail);
	}

	/// <summary>
	/// Downs the load voice.
	/// </summary>
	/// <param name="himeId">Hime identifier.</param>
	/// <param name="voiceType">Voice type.</param>
	/// <param name="onSuccess">On success.</param>
	/// <param name="onFail">On fail.</param>
	public static void DownLoadVoice(int himeId, List<GameDefine.HimeVoiceType> voiceType, Action onSuccess, Action onFail)
	{
		MonoBehaviourSingleton<PrincessVoiceManager>.Instance._DownLoadVoice(himeId, voiceType, onSuccess, onFail);
	}

	private void _DownLoadVoice(int himeId, List<GameDefine.HimeVoiceType> voiceType, Action onSuccess, Action onFail)
	{
		// 指定されたボイスタイプからアセット名を解決
		List<string> nameList = new List<string>(GetAssetName(himeId, voiceType.ToArray()));

		// データがないボイスファイルを削除する
		nameList.RemoveAll((string one) => {
			return !MonoBehaviourSingleton<AssetDataBaseManager>.Instance.IsAssetExist(one);
		});

		// ダウンロードするデータがない
		if(nameList == null || 0 >= nameList.Count)
		{
			if(onSuccess != null)
			{
				onSuccess();
			}
			return;
		}

		// ダウンロード開始
		AssetDownloadObject ado = new AssetDownloadObject(nameList);
		ado.StartDownloadAssetBundle(this);

		StartCoroutine(_waitForDownload(ado, onSuccess, onFail));
	}

	/// <summary>
	/// Downs the load voice.
	/// </summary>
	/// <param name="himeId">Hime identifier.</param>
	/// <param name="voiceList">Voice list.</param>
	/// <param name="onSuccess">On success.</param>
	/// <param name="onFail">On fail.</param>
	public static void DownLoadNovelVoice(int himeId, List<string> voiceList, Action onSuccess, Action onFail)
	{
		MonoBehaviourSingleton<PrincessVoiceManager>.Instance._DownLoadNovelVoice(himeId, voiceList, onSuccess, onFail);
	}

	private void _DownLoadNovelVoice(int himeId, List<string> voiceList, Action onSuccess, Action onFail)
	{
		// 指定されたボイスタイプからアセット名を解決
		List<string> nameList = new List<string>(GetNovelAssetName(himeId, voiceList.ToArray()));

		// データがないボイスファイルを削除する
		nameList.RemoveAll((string one) => {
			return !MonoBehaviourSingleton<AssetDataBaseManager>.Instance.IsAssetExist(one);
		});

		// ダウンロードするデータがない
		if(nameList == null || 0 >= nameList.Count)
		{
			if(onSuccess != null)
			{
				onSuccess();
			}
			return;
		}

		// ダウンロード開始
		AssetDownloadObject ado = new AssetDownloadObject(nameList);
		ado.StartDownloadAssetBundle(this);

		StartCoroutine(_waitForDownload(ado, onSuccess, onFail));
	}

	/// <summary>
	/// WaitFofDownload
	/// </summary>
	/// <param name="ado">Ado.</param>
	/// <param name="onSuccess">On success.</param>
	/// <param name="onFail">On fail.</param>
	private IEnumerator _waitForDownload(AssetDownloadObject ado, Action onSuccess, Action onFail)
	{
		while(!ado.Done) { yield return 0; }

		if(ado.Success)
		{
			if(onSuccess != null)
			{
				onSuccess();
			}
		}
		else
		{
			if(onFail != null)
			{
				onFail();
			}
		}
	}

	/// <summary>
	/// Loads the voice.
	/// </summary>
	/// <param name="himeId">Hime identifier.</param>
	/// <param name="voiceType">Voice type.</param>
	public static void LoadVoice(int himeId, GameDefine.HimeVoiceType voiceType, Action onEnd = null)
	{
		List<GameDefine.HimeVoiceType> type = new List<GameDefine.HimeVoiceType>();
		type.Add(voiceType);

		MonoBehaviourSingleton<PrincessVoiceManager>.Instance._LoadVoice(himeId, type, onEnd);

	}

	/// <summary>
	/// Loads the voice.
	/// </summary>
	/// <param name="himeId">Hime identifier.</param>
	/// <param name="voiceType">Voice type.</param>
	public static void LoadVoice(int himeId, List<GameDefine.HimeVoiceType> voiceType, Action onEnd)
	{
		MonoBehaviourSingleton<PrincessVoiceManager>.Instance._LoadVoice(himeId, voiceType, onEnd);
	}

	private void _LoadVoice(int himeId, List<GameDefine.HimeVoiceType> voiceType, Action onEnd)
	{
		string[] aName = GetAssetName(himeId, voiceType.ToArray());
		StartCoroutine(_waitForLoad(aName, onEnd));
	}

	/// <summary>
	/// Loads the voice.
	/// </summary>
	/// <param name="himeId">Hime identifier.</param>
	/// <param name="voiceList">Voice list.</param>
	public static void LoadNovelVoice(int himeId, List<string> voiceList, Action onEnd)
	{
		MonoBehaviourSingleton<PrincessVoiceManager>.Instance._LoadNovelVoice(himeId, voiceList, onEnd);
	}

	private void _LoadNovelVoice(int himeId, List<string> voiceList, Action onEnd)
	{
		string[] aName = GetNovelAssetName(himeId, voiceList.ToArray());
		StartCoroutine(_waitForLoad(aName, onEnd));
	}

	private IEnumerator _waitForLoad(string[] assetList, Action onEnd)
	{
		foreach(string assetName in assetList)
		{
			// データがない場合はとばす
			if(!MonoBehaviourSingleton<AssetDataBaseManager>.Instance.IsAssetExist(assetName))
			{
				continue;
			}

			ResourceManager.LoadAssetBundle(assetName);
			while(!ResourceManager.IsAssetBundleLoaded(assetName)) { yield return 0; }
		}

		if(onEnd != null)
		{
			onEnd();
		}
	}

	/// <summary>
	/// Uns the load all voice.
	/// </summary>
	/// <param name="himeId">Hime identifier.</param>
	public static void UnLoadAllVoice(int himeId)
	{
		AssetDataBaseInfo voiceDBInfo = MonoBehaviourSingleton<AssetDataBaseManager>.Instance.DBInfo;
		Dictionary<GameDefine.HimeVoiceType, string> voiceList;
		if(voiceDBInfo != null && voiceDBInfo.voice != null && voiceDBInfo.voice.TryGetValue(himeId, out voiceList))
		{
			foreach(KeyValuePair<GameDefine.HimeVoiceType, string> v in voiceList)
			{
				SoundManager.UnLoadSEGroup(v.Value);
				if(ResourceManager.IsAssetBundleLoaded(v.Value) && ResourceManager.IsAssetBundleLoaded(v.Value))
				{
					ResourceManager.UnLoadAssetBundle(v.Value);
				}
			}
		}

		// バトルボイスのアンロード
		UnLoadVoice(himeId, new List<GameDefine.HimeVoiceType>(new GameDefine.HimeVoiceType[]{
			GameDefine.HimeVoiceType.BATTLE_COMMON_1,
			GameDefine.HimeVoiceType.BATTLE_COMMON_2,
			GameDefine.HimeVoiceType.BATTLE_COMMON_3,
            GameDefine.HimeVoiceType.BIRTH_DAY,
		}));
	}

	/// <summary>
	/// Uns the load voice.
	/// </summary>
	/// <param name="himeId">Hime identifier.</param>
	/// <param name="type">Type.</param>
	/// <param name="voiceName">指定SE名。<see cref="GameDefine.HimeVoiceType.NOVEL"/>の場合有効。シート名。</param>
	public static void UnLoadVoice(int himeId, GameDefine.HimeVoiceType type, string voiceName = "main")
	{
		List<KeyValuePair<GameDefine.HimeVoiceType, string>> unloadList = new List<KeyValuePair<GameDefine.HimeVoiceType, string>>();
		unloadList.Add(new KeyValuePair<GameDefine.HimeVoiceType, string>(type, voiceName));

		MonoBehaviourSingleton<PrincessVoiceManager>.Instance._unloadVoice(himeId, unloadList);
	}

	/// <summary>
	/// Uns the load voice.
	/// </summary>
	/// <param name="himeId">Hime identifier.</param>
	/// <param name="type">Type.</param>
	public static void UnLoadVoice(int himeId, List<GameDefine.HimeVoiceType> type)
	{
		List<KeyValuePair<GameDefine.HimeVoiceType, string>> unloadList = new List<KeyValuePair<GameDefine.HimeVoiceType, string>>();
		foreach(GameDefine.HimeVoiceType t in type)
		{
			unloadList.Add(new KeyValuePair<GameDefine.HimeVoiceType, string>(t, "main"));
		}

		MonoBehaviourSingleton<PrincessVoiceManager>.Instance._unloadVoice(himeId, unloadList);
	}

	private void _unloadVoice(int himeId, List<KeyValuePair<GameDefine.HimeVoiceType, string>> voiceList)
	{
		// 指定されたボイスタイプからアセットグループ名を解決
		foreach(var kv in voiceList)
		{
			string assetName;
			// ノベルは名前を差分しているので解決が異なる
			if(kv.Key == GameDefine.HimeVoiceType.NOVEL) {
				assetName = GetNovelAssetName(himeId, kv.Value);
			}
			else {
				assetName = GetAssetName(himeId, kv.Key);
			}

			SoundManager.UnLoadSEGroup(assetName);
		}
	}

	/// <summary>
	/// Gets the name of the asset.
	/// </summary>
	/// <returns>The asset name.</returns>
	/// <param name="voiceType">Voice type.</param>
	public static string GetAssetName(int himeId, GameDefine.HimeVoiceType type)
	{
		// バトルボイスの場合姫グループIDに丸め込む
		if(type == GameDefine.HimeVoiceType.BATTLE_COMMON_1 || 
			type == GameDefine.HimeVoiceType.BATTLE_COMMON_2 || 
            type == GameDefine.HimeVoiceType.BATTLE_COMMON_3 || 
            type == GameDefine.HimeVoiceType.BIRTH_DAY)
		{
			if(DataManager.GetHimeInformation(himeId) != null)
			{
				HimeInfo info = DataManager.GetHimeInformation(himeId);
				himeId = info.groupId;
			}
		}

		return ResourceManager.FILE_PRINCESS_CV + himeId + "_" + type;
	}

	/// <summary>
	/// Gets the name of the asset.
	/// </summary>
	/// <returns>The asset name.</returns>
	/// <param name="work">Work.</param>
	/// <param name="voiceType">Voice type.</param>
	public static string GetAssetName(HimeWork work, GameDefine.HimeVoiceType type)
	{
		return GetAssetName(work.HimeId, type);
	}

	/// <summary>
	/// Gets the name of the asset.
	/// </summary>
	/// <returns>The asset name.</returns>
	/// <param name="himeId">プリンセスID</param>
	/// <param name="type">ボイスタイプの配列</param>
	public static string[] GetAssetName(int himeId, params GameDefine.HimeVoiceType[] type)
	{
		if(type == null)
		{
			return null;
		}

		string[] assetName = new string[type.Length];
		for(int i = 0; i < type.Length; i++)
		{
			assetName[i] = GetAssetName(himeId, type[i]);
		}

		return assetName;
	}

	/// <summary>
	/// Gets the name of the asset.
	/// </summary>
	/// <returns>The asset name.</returns>
	/// <param name="work">プリンセスWork</param>
	/// <param name="type">ボイスタイプの配列</param>
	public static string[] GetAssetName(HimeWork work, params GameDefine.HimeVoiceType[] type)
	{
		return GetAssetName(work.HimeId, type);
	}

	/// <summary>
	/// Gets the name of the asset for novel voice.
	/// </summary>
	/// <returns>The asset name novel voice.</returns>
	/// <param name="himeId">プリンセスID</param>
	/// <param name="voiceName">シート名</param>
	public static string GetNovelAssetName(int himeId, string voiceName)
	{
		return ResourceManager.FILE_PRINCESS_CV + himeId + "_" + GameDefine.HimeVoiceType.NOVEL + "_" + voiceName;
	}

	/// <summary>
	/// Gets the name of the asset for novel voice.
	/// </summary>
	/// <returns>The asset name novel voice.</returns>
	/// <param name="himeId">プリンセスID</param>
	/// <param name="voiceList">シート名配列</param>
	public static string[] GetNovelAssetName(int himeId, params string[] voiceList)
	{
		if(voiceList == null)
		{
			return null;
		}

		string[] assetName = new string[voiceList.Length];
		for(int i = 0; i < voiceList.Length; i++)
		{
			assetName[i] = GetNovelAssetName(himeId, voiceList[i]);
		}

		return assetName;
	}

	/// <summary>
	/// Gets the has voice indexs.
	/// </summary>
	/// <returns>The has voice indexs.</returns>
	/// <param name="hime">Hime.</param>
	/// <param name="type">Type.</param>
	public static List<int> GetHasVoiceIndexs(List<TempHimeStatus> hime, GameDefine.HimeVoiceType type)
	{
		return MonoBehaviourSingleton<PrincessVoiceManager>.Instance._getHasVoiceIndexs(hime, type);
	}

	/// <summary>
	/// Gets the has voice indexs.
	/// </summary>
	/// <returns>The has voice indexs.</returns>
	/// <param name="hime">Hime.</param>
	/// <param name="type">Type.</param>
	private List<int> _getHasVoiceIndexs(List<TempHimeStatus> hime, GameDefine.HimeVoiceType type)
	{
		List<int> indexes = new List<int>();
		for(int i = 0; i < hime.Count; i++)
		{
			string assetName = GetAssetName(hime[i].himeStatus.id, type);
			if(MonoBehaviourSingleton<AssetDataBaseManager>.Instance.IsAssetExist(assetName))
			{
				indexes.Add(i);
			}
		}

		return indexes;
	}

	#endregion

	#region 非公開メソッド
	#endregion

	#region MonoBehaviour以外の通常Class
	#endregion
}
