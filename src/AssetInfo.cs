/*
 * Holds metadata for downloadable assets and battle objects. AssetObjectInfo is filled from
 * another IAssetObjectInfo or from an AssetObjectDto plus a path and activation time. CheckAndSet
 * then refreshes it from a newer DTO and clears the load flag only when the version or checksum
 * changes. BattleObjectInfo turns an object type and id into an asset file name, and EnemyInfo
 * fixes the type to MONSTER.
 */
using System;
using UnityEngine;
using JsonFx.Json;
using UH;
using Debug = UnityEngine.Debug;

/// <summary>
/// Asset管理クラス
/// </summary>
public class AssetObjectInfo : IAssetObjectInfo
{
    public AssetObjectInfo()
    {
    }

    public AssetObjectInfo(IAssetObjectInfo copyClass)
    {
        // A null source only logs a warning and leaves every property at its default, so ver stays
        // 0 and the result fails IsValid.
        if (copyClass == null)
        {
            Debug.LogWarning("AssetObjectInfo copyClass Nothing!");
            return;
        }
        path = copyClass.path;
        ver = copyClass.ver;
        name = copyClass.name;
        start = copyClass.start;
        length = copyClass.length;
        checksum = copyClass.checksum;
        need = copyClass.need;
        activeAfter = copyClass.activeAfter;
        // The load flag is never carried over from the source, so a copy always starts as not
        // loaded.
        load = false;
    }

    public AssetObjectInfo(string path, ulong activeAfter, AssetObjectDto dto)
    {
        this.path = path;
        ver = dto.ver;
        name = dto.name;
        start = dto.start;
        length = dto.length;
        checksum = dto.checksum;
        need = dto.need;
        this.activeAfter = activeAfter;
        load = false;
    }

    public string path { get; set; }

    public int ver { get; set; }

    public string name { get; set; }

    public int start { get; set; }

    public int length { get; set; }

    public string checksum { get; set; }

    public int need { get; set; }

    public ulong activeAfter { get; set; }


    public bool load { get; set; }


    /// <summary>
    ///     有効性を調べる
    /// </summary>
    /// <returns></returns>
    public bool IsValid()
    {
        // The checksum != null test also guards the checksum.Equals call in CheckAndSet, which
        // only runs after this check passes.
        return ver > 0 && length > 0 && checksum != null;
    }

    /// <summary>
    ///     アップデートが必要かどうかを調べる
    ///     pathが登録されてなかったらアップデートが必要
    /// </summary>
    /// <returns></returns>
    public bool NeedUpdate()
    {
        // True only when path is null or empty and the value from DataManager.GetNowUnixTime is
        // past activeAfter; any non-empty path always gives false.
        return string.IsNullOrEmpty(path) &&
               DataManager.GetNowUnixTime() > activeAfter; //アセット取得からActive時間を超えた場合true
    }

    /// <summary>
    ///     セットしてバージョンが異なれば、上書きする
    /// </summary>
    /// <param name="path"></param>
    /// <param name="activeAfter"></param>
    /// <param name="newDto"></param>
    public void CheckAndSet(string path, ulong activeAfter, AssetObjectDto newDto)
    {
        this.path = path;
        start = newDto.start;
        length = newDto.length;
        need = newDto.need;
        this.activeAfter = activeAfter;
        // The position fields above are always overwritten. Version, checksum and load survive
        // only when the entry is already valid and both ver and checksum match. Example: ver 3,
        // checksum "a" and load true, given a DTO with ver 4, end as ver 4, the DTO checksum and
        // load false.
        if (IsValid() && ver == newDto.ver && checksum.Equals(newDto.checksum)) return;
        ver = newDto.ver;
        checksum = newDto.checksum;
        load = false;
    }

    public void SetLoad(bool load)
    {
        this.load = load;
    }
}

/// <summary>
/// 戦闘オブジェクト情報
/// </summary>
public class BattleObjectInfo : IBattleObjectInfo
{
    public BattleObjectInfo()
    {
    }

    public BattleObjectInfo(GameDefine.BattleObjType battleObjType, int id, string name)
    {
        this.battleObjType = battleObjType;
        this.id = id;
        this.name = name;
    }

    /// <summary>
    /// Serialized under the JSON key objType rather than the property name.
    /// </summary>
    [JsonName("objType")]
    public GameDefine.BattleObjType battleObjType { get; set; }

    public int id { get; set; }

    public string name { get; set; }

    /// <summary>
    ///     アセット名を取得
    /// </summary>
    /// <returns></returns>
    public string GetAssetName()
    {
        // Appends the id to a per-type prefix from ResourceManager, so MONSTER with id 12 gives
        // FILE_MONSTER followed by "12". Types not listed return null.
        switch (battleObjType)
        {
            case GameDefine.BattleObjType.MONSTER:
                return ResourceManager.FILE_MONSTER + id;
            case GameDefine.BattleObjType.OBSTACLE:
                return ResourceManager.FILE_OBSTACLE + id;
            case GameDefine.BattleObjType.TREASURE:
                return ResourceManager.FILE_TREASURE + id;
            case GameDefine.BattleObjType.RECOVER:
                return ResourceManager.FILE_RECOVER + id;
            default:
                return null;
        }
    }
}

public class EnemyInfo : BattleObjectInfo
{
    public EnemyInfo(int id, string name) : base(GameDefine.BattleObjType.MONSTER, id, name)
    {
    }
}
