/// <summary>
/// ユーザー新着情報のインターフェース
/// </summary>
public interface IUserNewInfoData
{
    GameDefine.NewInfoType type { get; }

    string mesg { get; }

    /// <summary>
    /// date is an int, unlike the ulong times used elsewhere.
    /// </summary>
    int date { get; }

    bool draw { get; }

    int order { get; }

    /// <summary>
    /// 描画済セットのファンクション.
    /// </summary>
    void EndDraw();
}
