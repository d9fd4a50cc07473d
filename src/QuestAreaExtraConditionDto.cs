using System;
using System.Collections.Generic;

/// <summary>
/// Display condition for one area; which of the grouped fields below apply depends on type.
/// </summary>
public class QuestAreaExtraConditionDto
{
	// 表示条件
	public String               type;
	// エリアID
	public Int32                areaId;

	// ▼▼▼期間イベント▼▼▼
	// ※startﾕﾘｱ,endﾕﾘｱは、期間イベントの開催期間だけを表示する
	// 開始時間
	public Int32                start;
	// 終了時間
	public Int32                end;

	// ▼▼▼イベントスペシャル(特定属性のヒメはｸｴ挑戦可能)▼▼▼
	// 対象の属性
	public List<String>         attributeType;

	// ▼▼▼プリンセスイベント(特定ヒメはｸｴ挑戦可能)▼▼▼
	// 対象のプリンセスid
	public List<Int32>          princessIds;
	
	// イベントを開催しているのか
	public Boolean              beltDisplayFlag;
}
