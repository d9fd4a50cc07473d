/// <summary>
/// プレミアムポイントを買った時のデータ情報
/// </summary>
public interface IUserPaymentData
{

    /// <summary>
    /// Sateの状態.TransactionStateと一緒.一つ増やした UnVerification
    /// </summary>
    GameDefine.PaymentState state { get; }

    /// <summary>
    /// productId.
    /// </summary>
    string productId { get; }

    /// <summary>
    /// creditId.
    /// </summary>
    string creditId { get; }

    /// <summary>
    /// provisionId.
    /// </summary>
    string provisionId { get; }

    /// <summary>
    /// receiptData.
    /// </summary>
    string receiptData { get; }
}
