/*
 * Splits a novel script into resource definitions and command lines. The constructor walks the
 * text line by line, strips a trailing CR and skips blank lines. Lines starting with '#' go to
 * AddResource, which appends to the ResourceContainer in definition order. Every other line is
 * kept unchanged and passed to NovelContainer. Both containers are built once in the constructor,
 * and the getters return them.
 */
using System.Collections.Generic;
using System.Globalization;

namespace NovelSystem
{
	/// <summary>
	/// ノベルスクリプト(共通アニメーション定義 + 本文)をリソース定義と命令に分ける
	/// "#image ファイル名,幅,高さ" "#anim ファイル名,秒" "#common アニメーション名,秒" はリソース定義 (種類ごとに定義順が番号)
	/// 空行以外のそれ以外の行は1行1命令 (Utility.SplitCommand)
	/// </summary>
	public class Parse
	{
		private ResourceContainer _resource = new ResourceContainer();
		private NovelContainer _novel;

		public Parse(string code)
		{
			List<string> commandList = new List<string>();
			foreach (string rawLine in code.Split('\n'))
			{
				// Only the trailing '\r' is removed, so indentation and trailing spaces stay in
				// command lines. The blank check uses a full Trim.
				string line = rawLine.TrimEnd('\r');
				if (line.Trim().Length == 0)
				{
					continue;
				}
				if (line.StartsWith("#"))
				{
					AddResource(line);
				}
				else
				{
					commandList.Add(line);
				}
			}
			_novel = new NovelContainer(commandList);
		}

		private void AddResource(string line)
		{
			// With no space, space is -1, so both the keyword and vals[0] are the whole line. For
			// example, "#image bg,64,32" gives the keyword "#image" and vals {"bg","64","32"}.
			int space = line.IndexOf(' ');
			string[] vals = line.Substring(space + 1).Split(',');
			switch (space < 0 ? line : line.Substring(0, space))
			{
			case "#image":
				// Fewer than three values, or a non-numeric width or height, makes this throw.
				_resource.AddImage(vals[0].Trim(), int.Parse(vals[1]), int.Parse(vals[2]));
				break;
			case "#anim":
				// InvariantCulture makes "0.5" parse the same way in every device locale.
				_resource.AddAnimation(vals[0].Trim(), float.Parse(vals[1], CultureInfo.InvariantCulture), false);
				break;
			case "#common":
				_resource.AddAnimation(vals[0].Trim(), float.Parse(vals[1], CultureInfo.InvariantCulture), true);
				break;
			default:
				// An unknown keyword throws, so the whole Parse constructor fails.
				throw new System.FormatException("Unknown resource : " + line);
			}
		}

		public ResourceContainer GetResourceContainer()
		{
			return _resource;
		}

		public NovelContainer GetNovelContainer()
		{
			return _novel;
		}
	}
}
