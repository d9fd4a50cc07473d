/*
 * Holds an asset database snapshot: a version number, object info keyed by string, and voice
 * strings keyed by int and then by voice type, read-only through the interface.
 */
using System.Collections.Generic;

public class AssetDataBaseInfo : IAssetDataBaseInfo
{
    public AssetDataBaseInfo()
    {
    }

    public ulong ver { get; set; }
    public Dictionary<string, AssetObjectInfo> obj { get; set; }
    public Dictionary<int, Dictionary<GameDefine.HimeVoiceType, string>> voice { get; set; }
}

public interface IAssetDataBaseInfo
{
    ulong ver { get; }
    Dictionary<string, AssetObjectInfo> obj { get; }
    Dictionary<int, Dictionary<GameDefine.HimeVoiceType, string>> voice { get; }
}
