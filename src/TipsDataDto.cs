/*
 * A tips history as a list; each entry holds a type, a numeric id, a priority, a title and body
 * text.
 */
using System;
using System.Collections.Generic;

public class TipsDataDto
{
    // お役立ち情報履歴
    public List<TipsOneInfo> tips { get; set; }
}
public class TipsOneInfo
{
    // お役立ち情報 種別（スペシャリスト、コール、トーク、小言）
    public String type { get; set; }
    // お役立ち情報ID
    public Int32 id { get; set; }
    // 優先度
    public Int32 priority { get; set; }
    // タイトル（"タップして", "コールコール"）
    public String title { get; set; }
    // テキスト
    public String text { get; set; }
}
