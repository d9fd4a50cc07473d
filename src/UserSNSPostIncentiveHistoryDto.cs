/*
 * Result of an SNS share: the share history, the items gained and the action cost afterwards.
 */
using System.Collections.Generic;

public class UserSNSPostIncentiveHistoryDto
{
    // シェア履歴
    public List<UserSNSPostIncentiveHistory>    shareHistory;
    // シェアによって入手したアイテム
    public List<ItemData>                       shareItem;
    // シェアによって増えたActionCost
    public UserCostStatus                       cost;
}
