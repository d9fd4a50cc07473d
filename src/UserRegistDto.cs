/*
 * Registration reply with a user id, a game token, the user status and an event key.
 */
using System;

public class UserRegistDto
{
    // ユーザID
    public UInt64 userId { get; set; }
    // ゲームトークン
    public String gameToken { get; set; }
    // ユーザ情報
    public UserStatus userStatus { get; set; }
    // イベント用UUKey
    public String uukey { get; set; }
}
