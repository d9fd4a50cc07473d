using System;

/// <summary>
/// Response from linking an account: the linked name and a first-stamp flag.
/// </summary>
public class UserConnectDto
{
    // 連携アカウントの名前
    public string name { get; set; }

    // スタンプカードを初めて獲得した (true:獲得 false:新規獲得なし)
    public Boolean stampGetFlg { get; set; }

}
