/*
 * Turns script lines into command types. SplitCommand gives a line without a leading '@' the type
 * TEXT, with the whole line as its value. Otherwise the word after '@' is looked up
 * case-insensitively in CLASS_NAMES, and the rest of the line becomes the value. The same table
 * gives the class name for a type. ParseColorCode converts hex color codes into Unity Colors.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NovelSystem
{
	/// <summary>
	/// ノベルスクリプトの命令の解釈
	/// 1行が1命令: "@命令名 値" (命令名はコマンドのクラス名、大文字小文字は問わない)、@で始まらない行はテキスト
	/// </summary>
	public static class Utility
	{
		/// <summary>
		/// Both lookup directions use this one table. A type missing here has no class name, and
		/// its name parses as UNDEFINED.
		/// </summary>
		private static readonly Dictionary<CommandType, string> CLASS_NAMES = new Dictionary<CommandType, string>
		{
			{ CommandType.WINDOW_OPEN, "WindowOpen" },
			{ CommandType.WINDOW_CLOSE, "WindowClose" },
			{ CommandType.SPRITE, "Sprite" },
			{ CommandType.SPRITE_ANIM, "SpriteAnimation" },
			{ CommandType.SPRITE_ANIMS, "SpriteAnimations" },
			{ CommandType.CRYSTAL, "CrystalAnimation" },
			{ CommandType.WHITE_OUT, "WhiteOut" },
			{ CommandType.BLACK_OUT, "BlackOut" },
			{ CommandType.SPRITE_COLOR, "SpriteColor" },
			{ CommandType.WAIT, "Wait" },
			{ CommandType.BACKGROUND, "Bg" },
			{ CommandType.CLICK, "Click" },
			{ CommandType.CLICK_NEWLINE, "ClickNext" },
			{ CommandType.BR, "Br" },
			{ CommandType.COLOR, "TextColor" },
			{ CommandType.TEXT_SIZE, "TextSize" },
			{ CommandType.SELECT, "Select" },
			{ CommandType.GOTO, "Goto" },
			{ CommandType.LABEL, "Label" },
			{ CommandType.NAME, "Name" },
			{ CommandType.TEXT, "Text" },
			{ CommandType.REACTION, "Reaction" },
			{ CommandType.HIME_IMAGE, "HimeImg" },
			{ CommandType.HIME_VOICE, "HimeVoice" },
			{ CommandType.BGM, "Bgm" },
			{ CommandType.VOICE, "Voice" },
			{ CommandType.LOAD, "Load" },
			{ CommandType.END, "End" },
		};

		/// <summary>
		/// 1行を命令と値に分ける
		/// </summary>
		public static KeyValuePair<CommandType, string> SplitCommand(string commandText)
		{
			if (!commandText.StartsWith("@"))
			{
				// Text lines are not trimmed, so their leading spaces stay in the shown text.
				return new KeyValuePair<CommandType, string>(CommandType.TEXT, commandText);
			}
			int space = commandText.IndexOf(' ');
			// Only the first space splits. "@Name a b" gives the name "Name" and the value "a b";
			// "@End" gives "End" and an empty value.
			string name = space < 0 ? commandText.Substring(1) : commandText.Substring(1, space - 1);
			string val = space < 0 ? string.Empty : commandText.Substring(space + 1).Trim();
			return new KeyValuePair<CommandType, string>(GetCommandType(name), val);
		}

		/// <summary>
		/// クラス名(大文字小文字は問わない)から命令を引く
		/// </summary>
		public static CommandType GetCommandType(string className)
		{
			// Scans every entry in turn. The first case-insensitive match wins, and a name with no
			// match gives UNDEFINED.
			foreach (KeyValuePair<CommandType, string> pair in CLASS_NAMES)
			{
				if (string.Compare(pair.Value, className, true) == 0)
				{
					return pair.Key;
				}
			}
			return CommandType.UNDEFINED;
		}

		/// <summary>
		/// 命令を実行するクラス名
		/// </summary>
		public static string GetCommandClassName(CommandType type)
		{
			string name;
			// Returns null for UNDEFINED or for any type not in the table.
			return CLASS_NAMES.TryGetValue(type, out name) ? name : null;
		}

		/// <summary>
		/// "#RRGGBB" または "RRGGBBAA" の色
		/// </summary>
		public static Color ParseColorCode(string code)
		{
			string hex = code.TrimStart('#');
			// '#' is optional. Text that is not hex throws a FormatException.
			uint value = System.Convert.ToUInt32(hex, 16);
			if (hex.Length == 6)
			{
				// Six digits get an opaque alpha appended. "#FF8000" becomes 0xFF8000FF, which
				// gives r=1, g≈0.502, b=0, a=1.
				value = (value << 8) | 0xFF;
			}
			return new Color((value >> 24) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
		}
	}
}
