/*
 * Keeps shop transactions in trans, which the constructor creates and AddOne recreates if null.
 * SearchOne returns the first entry for an openId, optionally also matching the transaction's
 * base64 receipt. AddOne stores a new entry unless one with the same non-empty provisionId exists,
 * which it refreshes only when the incoming data has a receipt. RemoveOne deletes the first match
 * by provisionId, then creditId, then receiptData.
 */
using System.Collections.Generic;

/// <summary>
/// サーバーに保存しておくデータ.<br/>
/// キーはiOS:StoreKitTransaction.transactionIdentifier(購入性トランザクションＩＤ)
/// </summary>
public class PayDataDto
{
	public PayDataDto ()
	{
		trans = new List<ShopTransactionData>();
	}
	
	/// <summary>
	/// トランザクションリスト.
	/// </summary>
	/// <value>The trans.</value>
	public List<ShopTransactionData> trans {get; set;}
	
	/// <summary>
	/// トランザクション情報検索.
	/// </summary>
	/// <returns>The one.</returns>
	/// <param name="openId">Open identifier.</param>
	/// <param name="transaction">Transaction.</param>
	public ShopTransactionData SearchOne (ulong openId, StoreKitTransaction transaction = null)
	{
		if (trans == null)
		{
			return null;
		}
		// With transaction null, any entry for openId matches; Find yields null when none does.
		ShopTransactionData result = trans.Find (
			obj => obj.openId == openId && 
				   (transaction == null || transaction.base64EncodedTransactionReceipt == obj.receiptData));
		
		return result;
	}

	/// <summary>
	/// トランザクション情報追加.
	/// </summary>
	/// <param name="one">One.</param>
	public void AddOne(ShopTransactionData one)
	{
		if(trans == null)
		{
			trans = new List<ShopTransactionData>();
		}
		else
		{
			ShopTransactionData alreadyInfo = null;
			if(!string.IsNullOrEmpty (one.provisionId))
			{
				alreadyInfo = trans.Find(obj => obj.provisionId == one.provisionId);
			}

			if(alreadyInfo != null)
			{
				UnityEngine.Debug.LogWarning ("PayDataDto : AddOne - already exists.");
				if(!string.IsNullOrEmpty (one.receiptData))
				{
					alreadyInfo.Set(one);
				}
				return;
			}
		}
		// The list gets a new object built from one, not the caller's instance.
		trans.Add (new ShopTransactionData(one));
	}
	
	/// <summary>
	/// トランザクション情報削除.
	/// </summary>
	/// <returns>The one.</returns>
	/// <param name="one">One.</param>
	public void RemoveOne(ShopTransactionData one)
	{
		if(trans == null || trans.Count == 0 || one == null) return;
		
		int index = -1;
		if (one.provisionId != null)
		{
			index = trans.FindIndex(obj => obj.provisionId == one.provisionId);
		}
		
		// Each later key is tried only when earlier keys found nothing.
		if (index < 0 && !string.IsNullOrEmpty(one.creditId)) 
		{	// ペンディング時は一致削除.
			index = trans.FindIndex(obj => obj.creditId == one.creditId);
		}
		if (index < 0 && !string.IsNullOrEmpty(one.receiptData)) 
		{	// 念のため.
			index = trans.FindIndex(obj => obj.receiptData == one.receiptData);
		}
		if (index >= 0)
		{
			trans.RemoveAt(index);
		}
	}
}
