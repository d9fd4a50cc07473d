/*
 * A sorted list of the asset names that start with one prefix, with a cursor that wraps in both
 * directions for stepping through them. It also carries the display name, an input hint and the
 * loader to call with a name.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// アセット確認ツールの種類ごとのアセット名リスト (前後に送って読み込む)
/// </summary>
public class AssetsCheckList : List<string>
{
	private int _index;

	/// <summary>種類の表示名</summary>
	public string ObjectTypeName { get; private set; }

	/// <summary>アセット名の書式 (入力欄の初期表示)</summary>
	public string ObjectNameFormat { get; private set; }

	/// <summary>アセットを読み込む</summary>
	public Action<string> Action { get; private set; }

	public AssetsCheckList(string typeName, string prefix, IEnumerable<string> allNames, Action<string> action)
	{
		ObjectTypeName = typeName;
		ObjectNameFormat = prefix + "***";
		Action = action;
		foreach (string name in allNames)
		{
			if (name.StartsWith(prefix))
			{
				Add(name);
			}
		}
		Sort();
	}

	public string GetCurrentName()
	{
		// An empty list returns an empty string instead of indexing.
		return (Count > 0) ? this[_index] : string.Empty;
	}

	public string GetNextName()
	{
		if (Count > 0)
		{
			// With 3 names, next from index 2 goes to 0, and previous from 0 goes to (0 + 3 - 1) %
			// 3 = 2.
			_index = (_index + 1) % Count;
		}
		return GetCurrentName();
	}

	public string GetPrevName()
	{
		if (Count > 0)
		{
			_index = (_index + Count - 1) % Count;
		}
		return GetCurrentName();
	}
}
