/*
 * Wraps one public shareHistory list, null until assigned.
 */
using System.Collections.Generic;

/// <summary>
/// シェア履歴の一覧
/// </summary>
public class UserSNSPostIncentiveHistoryList
{
	public List<UserSNSPostIncentiveHistory> shareHistory;
}
