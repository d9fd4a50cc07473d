/*
 * Re-indents a JSON string for logging in a single left-to-right pass, tracking nesting depth and
 * whether the scan is inside a string literal. Whitespace outside strings is dropped and rebuilt
 * by NewLine, two spaces per level. For example {"a":[1,2]} becomes {, then "a": [ indented two
 * spaces, 1, and 2 on lines indented four, then ] and }.
 */
using System.Text;

/// <summary>
/// ログ表示用に JSON 文字列を字下げして整形する
/// </summary>
public static class JsonFormatter
{
	const string INDENT = "  ";

	public static string FormatJson(string json)
	{
		if (string.IsNullOrEmpty(json))
		{
			return json;
		}
		StringBuilder sb = new StringBuilder();
		int depth = 0;
		bool inString = false;
		for (int i = 0; i < json.Length; i++)
		{
			char c = json[i];
			if (inString)
			{
				sb.Append(c);
				// A backslash copies the following character as well, so an escaped quote does not
				// end the string.
				if (c == '\\' && i + 1 < json.Length)
				{
					sb.Append(json[++i]);
				}
				else if (c == '"')
				{
					inString = false;
				}
				continue;
			}
			switch (c)
			{
			case '"':
				inString = true;
				sb.Append(c);
				break;
			case '{':
			case '[':
				sb.Append(c);
				NewLine(sb, ++depth);
				break;
			case '}':
			case ']':
				// Depth is decremented before the newline so the closing bracket lines up with its
				// opener; an unbalanced closer drives depth negative, and NewLine then adds no
				// indent.
				NewLine(sb, --depth);
				sb.Append(c);
				break;
			case ',':
				sb.Append(c);
				NewLine(sb, depth);
				break;
			case ':':
				sb.Append(": ");
				break;
			case ' ':
			case '\t':
			case '\r':
			case '\n':
				break;
			default:
				sb.Append(c);
				break;
			}
		}
		return sb.ToString();
	}

	static void NewLine(StringBuilder sb, int depth)
	{
		sb.Append('\n');
		for (int i = 0; i < depth; i++)
		{
			sb.Append(INDENT);
		}
	}
}
