using System;
using System.Collections.Generic;

/// <summary>
/// Invite status; start and end are UInt64 like other date fields here, while the counts are Int32.
/// </summary>
public class UserInviteFriendDto
{
	// 招待ボーナスID
	public Int32				inviteId;
	// 招待Ｌｖ上限
	public Int32				lvLimit;
	// 招待送信件数
	public Int32				inviteCount;
	// 招待コード入力上限回数
	public Int32				inpuLimitCount;
	// 有効招待件数
	public Int32				inviteFriendCount;
	// 招待上限件数
	public Int32				inviteLimitCount;
	// 報酬受取開始日時
	public UInt64				start;
	// 報酬受取終了日時
	public UInt64				end;
	// 報酬情報
	public List<PostItemInfo>	post;
}
