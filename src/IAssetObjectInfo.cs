/// <summary>
/// アセット情報のインターフェース
/// </summary>
public interface IAssetObjectInfo
{
    /// <summary>
    /// Every member is get-only, so code holding this interface can read asset records but cannot
    /// change them.
    /// </summary>
    string path { get; }
    int ver { get; }
    string name { get; }
    int start { get; }
    int length { get; }
    string checksum { get; }
    int need { get; }
    ulong activeAfter { get; }
}
