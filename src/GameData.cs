/*
 * In-memory database of battle objects, quest areas of four kinds and princesses, each held in a
 * dictionary keyed by int id, plus a princess album list. The constructor creates the battle
 * object, normal quest and princess stores. The ranking, tower and league tables stay null until
 * their own Initialize call. Push methods overwrite on a duplicate id. Lookups go through Find and
 * return null for a missing table or id. The collection getters return null for tables not yet
 * created.
 */
using System.Collections.Generic;

/// <summary>
/// マスターデータとデイリーデータから作るゲームデータベース（ID で引く）
/// </summary>
public class GameData
{
	/// <summary>戦闘オブジェクト（敵・障害物など）</summary>
	Dictionary<int, BattleObjectInfo> _roomObjInfos;
	/// <summary>通常クエストエリア</summary>
	Dictionary<int, QuestAreaInfo> _questInfos;
	/// <summary>ランキングクエストエリア</summary>
	Dictionary<int, QuestAreaInfo> _rankingQuestInfos;
	/// <summary>タワークエストエリア</summary>
	Dictionary<int, QuestAreaInfo> _towerQuestInfos;
	/// <summary>リーグイベントクエストエリア</summary>
	Dictionary<int, QuestAreaInfo> _leagueEventQuestInfos;
	/// <summary>姫</summary>
	Dictionary<int, HimeInfo> _himeInfos;

	/// <summary>姫図鑑</summary>
	public List<AlbumHimeOneData> himeAlbum { get; private set; }

	/// <param name="capacity">各データベースの初期容量</param>
	public GameData(int capacity)
	{
		// All three constructor-made stores get the same initial capacity.
		QuestDataBaseInitialize(capacity, capacity);
		HimeDataBaseInitialize(capacity);
	}

	#region クエスト
	/// <summary>
	/// 戦闘オブジェクトと通常クエストのデータベースを作り直す
	/// </summary>
	public void QuestDataBaseInitialize(int roomObjCount, int questCount)
	{
		// Re-initializing replaces the dictionaries, dropping everything pushed before.
		_roomObjInfos = new Dictionary<int, BattleObjectInfo>(roomObjCount);
		_questInfos = new Dictionary<int, QuestAreaInfo>(questCount);
	}

	public void RankingQuestDataBaseInitialize(int count)
	{
		_rankingQuestInfos = new Dictionary<int, QuestAreaInfo>(count);
	}

	public void TowerQuestDataBaseInitialize(int count)
	{
		_towerQuestInfos = new Dictionary<int, QuestAreaInfo>(count);
	}

	public void LeagueEventQuestDataBaseInitialize(int count)
	{
		_leagueEventQuestInfos = new Dictionary<int, QuestAreaInfo>(count);
	}

	public void PushRoomObjInfo(BattleObjectInfo info)
	{
		// The indexer setter overwrites an existing id instead of throwing, so the last push for
		// an id wins.
		_roomObjInfos[info.id] = info;
	}

	public void PushQuestInfo(QuestAreaInfo info)
	{
		_questInfos[info.id] = info;
	}

	public void PushRankingQuestInfo(QuestAreaInfo info)
	{
		_rankingQuestInfos[info.id] = info;
	}

	public void PushTowerQuestInfo(QuestAreaInfo info)
	{
		_towerQuestInfos[info.id] = info;
	}

	public void PushLeagueEventQuestAreaInfo(QuestAreaInfo info)
	{
		_leagueEventQuestInfos[info.id] = info;
	}

	public BattleObjectInfo GetRoomObjectInformation(int id)
	{
		return Find(_roomObjInfos, id);
	}

	/// <summary>
	/// エリア (通常・ランキング・タワー・リーグイベントのどれか。ID は重ならない)
	/// </summary>
	public QuestAreaInfo GetQuestInformation(int id)
	{
		// Tables are searched in this order and the first hit wins; a table that is null or lacks
		// the id is skipped through the null-coalescing chain.
		return Find(_questInfos, id) ?? Find(_rankingQuestInfos, id) ?? Find(_towerQuestInfos, id) ?? Find(_leagueEventQuestInfos, id);
	}

	public ICollection<QuestAreaInfo> GetQuestInformations()
	{
		// Values is a live view, so later pushes show up in a collection returned earlier.
		return (_questInfos == null) ? null : _questInfos.Values;
	}

	public ICollection<QuestAreaInfo> GetRankingQuestInformations()
	{
		return (_rankingQuestInfos == null) ? null : _rankingQuestInfos.Values;
	}

	public ICollection<QuestAreaInfo> GetTowerQuestInformations()
	{
		return (_towerQuestInfos == null) ? null : _towerQuestInfos.Values;
	}

	public ICollection<QuestAreaInfo> GetLeagueEventQuestInformations()
	{
		return (_leagueEventQuestInfos == null) ? null : _leagueEventQuestInfos.Values;
	}

	/// <summary>
	/// 指定エリアのクリアで開く通常クエストエリア
	/// </summary>
	public List<QuestAreaInfo> GetNextCommonQuestAreaInfo(int areaId)
	{
		List<QuestAreaInfo> list = new List<QuestAreaInfo>();
		// _questInfos is created by the constructor and by QuestDataBaseInitialize, so it is not
		// null here.
		foreach (QuestAreaInfo info in _questInfos.Values)
		{
			// Picks locked normal areas whose conditions value equals the given area id; an area
			// with no match yields an empty list, not null.
			if (info.questType == GameDefine.QuestType.NORMAL
				&& info.questBaseState == GameDefine.QuestBaseState.LOCK
				&& info.conditions == areaId)
			{
				list.Add(info);
			}
		}
		return list;
	}
	#endregion

	#region 姫
	/// <summary>
	/// 姫と姫図鑑のデータベースを作り直す
	/// </summary>
	public void HimeDataBaseInitialize(int count)
	{
		_himeInfos = new Dictionary<int, HimeInfo>(count);
		// The album is recreated together with the princess table, so both start empty.
		himeAlbum = new List<AlbumHimeOneData>(count);
	}

	public void PushHimeInfo(HimeInfo info)
	{
		_himeInfos[info.id] = info;
	}

	public HimeInfo GetHimeInformation(int id)
	{
		return Find(_himeInfos, id);
	}

	public void AddHimeAlbum(AlbumHimeOneData data)
	{
		// Adds without checking for an existing id; ChangeHimeAlbum is the path that avoids
		// duplicates.
		himeAlbum.Add(data);
	}

	/// <summary>
	/// 姫図鑑の状態を変更（無ければ追加）
	/// </summary>
	public void ChangeHimeAlbum(IAlbumHimeOneData data)
	{
		// Linear search that takes the first entry with a matching id.
		AlbumHimeOneData one = himeAlbum.Find((AlbumHimeOneData obj) => { return obj.id == data.id; });
		if (one == null)
		{
			himeAlbum.Add(new AlbumHimeOneData(data));
			return;
		}
		// Only type is copied onto an existing entry; its other fields are kept.
		one.type = data.type;
	}
	#endregion

	static T Find<T>(Dictionary<int, T> dictionary, int id) where T : class
	{
		T value;
		// The class constraint lets a miss return null, which is what allows GetQuestInformation
		// to chain its tables with ??.
		return (dictionary != null && dictionary.TryGetValue(id, out value)) ? value : null;
	}
}
