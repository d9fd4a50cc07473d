/*
 * Keeps the device's asset database: the server's asset list keyed by asset name with a download
 * flag per asset, plus a princess-voice index derived from those names. LoadData reads the saved
 * copy or starts empty. SetAssetNew merges an asset/new response and saves at once, while
 * SetDownloaded only flags the change for a later SaveData. An asset counts as downloaded only
 * when its flag is set and its file exists, and the static helpers list assets whose need level
 * reaches a threshold but are not yet downloaded.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 端末のアセットデータベース (サーバーのアセット一覧とダウンロード状態)
/// </summary>
public class AssetDataBaseManager : MonoBehaviourSingleton<AssetDataBaseManager>
{
	/// <summary>必須アセット</summary>
	private const int NEED = 1;
	/// <summary>初回 (チュートリアル前) から必要なアセット</summary>
	private const int NEED_FIRST = 2;

	private AssetDataBaseInfo _dbInfo;
	/// <summary>
	/// Set by every modification and cleared after loading or saving, so SaveData skips writing
	/// when nothing has changed.
	/// </summary>
	private bool _changed;

	/// <summary>
	/// データベース
	/// </summary>
	public AssetDataBaseInfo DBInfo
	{
		get
		{
			return _dbInfo;
		}
	}

	public AssetDataBaseInfo GetInfo()
	{
		return _dbInfo;
	}

	/// <summary>
	/// 初期化 (保存済みのデータベースを読む)
	/// </summary>
	public void Setup()
	{
		LoadData();
	}

	public void LoadData()
	{
		AssetDataBaseDto dto = SaveDataManager.Instance.AssetDBLoad();
		// Falling back to an empty database keeps later lookups on obj from ever seeing null.
		_dbInfo = (dto != null && dto.dbInfo != null) ? dto.dbInfo : new AssetDataBaseInfo() { obj = new Dictionary<string, AssetObjectInfo>() };
		UpdateVoice();
		_changed = false;
	}

	public void SetChanged()
	{
		_changed = true;
	}

	/// <summary>
	/// 変更があれば保存する
	/// </summary>
	public void SaveData()
	{
		if (!_changed)
		{
			return;
		}
		SaveDataManager.Instance.AssetDBSave(new AssetDataBaseDto() { dbInfo = _dbInfo });
		_changed = false;
	}

	/// <summary>
	/// asset/new の結果を反映する
	/// </summary>
	/// <param name="isAddDiff">true なら差分の追加のみ、false なら一覧にないアセットを消す</param>
	public void SetAssetNew(AssetNewDto dto, bool isAddDiff)
	{
		if (dto == null || dto.assets == null)
		{
			return;
		}
		var names = new HashSet<string>();
		// The response is keyed by path but the database by asset name. Known names are updated
		// through CheckAndSet with the path, and new names are added.
		foreach (var pair in dto.assets)
		{
			AssetObjectInfo info;
			if (_dbInfo.obj.TryGetValue(pair.Value.name, out info))
			{
				info.CheckAndSet(pair.Key, 0, pair.Value);
			}
			else
			{
				_dbInfo.obj[pair.Value.name] = new AssetObjectInfo(pair.Key, 0, pair.Value);
			}
			names.Add(pair.Value.name);
		}
		if (!isAddDiff)
		{
			// A full sync removes names missing from the response together with their cached
			// files; A,B,C with a response of A,B drops C. The keys are copied first because a
			// Dictionary cannot be changed while it is being enumerated.
			foreach (string name in new List<string>(_dbInfo.obj.Keys))
			{
				if (!names.Contains(name))
				{
					_dbInfo.obj.Remove(name);
					AssetBundleUtil.DeleteAssetBundle(name);
				}
			}
		}
		_dbInfo.ver = dto.ver;
		UpdateVoice();
		SetChanged();
		SaveData();
	}

	public AssetObjectInfo GetAssetInfo(string name)
	{
		AssetObjectInfo info;
		// Returns null for a null name or before any database has been loaded.
		return (_dbInfo != null && name != null && _dbInfo.obj.TryGetValue(name, out info)) ? info : null;
	}

	public bool IsAssetExist(string name)
	{
		return GetAssetInfo(name) != null;
	}

	/// <summary>
	/// 最新版がダウンロード済みか
	/// </summary>
	public bool IsDownloaded(string name)
	{
		AssetObjectInfo info = GetAssetInfo(name);
		// A set flag with a missing cache file still counts as not downloaded.
		return info != null && info.load && File.Exists(AssetBundleUtil.GetFilePath(name));
	}

	/// <summary>
	/// ダウンロードした
	/// </summary>
	public void SetDownloaded(string name)
	{
		// The name must already be in the database, since GetAssetInfo returns null otherwise.
		GetAssetInfo(name).SetLoad(true);
		SetChanged();
	}

	/// <summary>
	/// 未ダウンロードの必須アセット
	/// </summary>
	public static List<string> GetNeedAssetNameList()
	{
		return Instance.GetNotDownloaded(NEED);
	}

	/// <summary>
	/// 未ダウンロードの初回用アセット
	/// </summary>
	public static List<string> GetFirstAssetDownloadNameList()
	{
		return Instance.GetNotDownloaded(NEED_FIRST);
	}

	/// <summary>
	/// 更新が必要な必須アセットがあるか
	/// </summary>
	public static bool UpdateNeedAssetNameList()
	{
		return GetNeedAssetNameList().Count > 0;
	}

	private List<string> GetNotDownloaded(int need)
	{
		var list = new List<string>();
		foreach (AssetObjectInfo info in _dbInfo.obj.Values)
		{
			// need works as a level: NEED (1) collects assets with need 1 or higher, NEED_FIRST
			// (2) only need 2 or higher.
			if (info.need >= need && !IsDownloaded(info.name))
			{
				list.Add(info.name);
			}
		}
		return list;
	}

	/// <summary>
	/// 姫ボイスの一覧 (pri_cv_[姫ID]_[ボイス種別]) を作る
	/// </summary>
	private void UpdateVoice()
	{
		// The index is rebuilt from scratch on each load or merge, so voices for removed assets
		// disappear.
		_dbInfo.voice = new Dictionary<int, Dictionary<GameDefine.HimeVoiceType, string>>();
		foreach (string name in _dbInfo.obj.Keys)
		{
			if (!name.StartsWith(ResourceManager.FILE_PRINCESS_CV))
			{
				continue;
			}
			// The text after the prefix is split at its first '_': the part before it must parse
			// as the princess id and the part after it as a HimeVoiceType. Names failing either
			// parse are skipped.
			string rest = name.Substring(ResourceManager.FILE_PRINCESS_CV.Length);
			int sep = rest.IndexOf('_');
			int himeId;
			GameDefine.HimeVoiceType type;
			if (sep < 0 || !int.TryParse(rest.Substring(0, sep), out himeId) || !Enum.TryParse(rest.Substring(sep + 1), out type))
			{
				continue;
			}
			if (!_dbInfo.voice.ContainsKey(himeId))
			{
				_dbInfo.voice[himeId] = new Dictionary<GameDefine.HimeVoiceType, string>();
			}
			_dbInfo.voice[himeId][type] = name;
		}
	}
}
