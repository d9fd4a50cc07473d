/// <summary>
/// Wraps a value in Unity rich-text color or bold tags by string concatenation; for example,
/// Yellow(5) gives "&lt;color=yellow&gt;5&lt;/color&gt;".
/// </summary>
public class RichTextUtil {
	/// <summary>
	/// Most helpers return object, so callers that need a string must cast or call ToString, and a
	/// null msg leaves empty content between the tags.
	/// </summary>
	public static object Yellow(object msg) {
		return "<color=yellow>" + msg + "</color>";
	}

	public static object Orange(object msg) {
		return "<color=#ff6c4a>" + msg + "</color>";
	}

	public static object Cyan(object msg) {
		return "<color=cyan>" + msg + "</color>";
	}

	/// <summary>
	/// LightCyan and Pink take only string arguments, unlike the helpers that take object.
	/// </summary>
	public static object LightCyan(string msg) {
		return "<color=#4bced3>" + msg + "</color>";
	}

	public static object Blue(object msg) {
		return "<color=#4ea5ff>" + msg + "</color>";
	}

	public static object Purple(object msg) {
		return "<color=#cb4eff>" + msg + "</color>";
	}

	public static object Green(object msg) {
		return "<color=green>" + msg + "</color>";
	}

	public static object Red(object msg) {
		return "<color=red>" + msg + "</color>";
	}

	public static object Pink(string msg) {
		return "<color=#ee8db1>" + msg + "</color>";
	}

	public static object Magenta(object msg) {
		return "<color=magenta>" + msg + "</color>";
	}

	/// <summary>
	/// LightGreen and Bold return string, so they can be used directly as text.
	/// </summary>
	public static string LightGreen(object msg) {
		return "<color=#8eda86>" + msg + "</color>";
	}

	public static object Grey(object msg) {
		return "<color=#898989>" + msg + "</color>";
	}

	public static object LightGrey(object msg) {
		return "<color=#aaaaaa>" + msg + "</color>";
	}

	public static object White(object msg) {
		return "<color=#ffffff>" + msg + "</color>";
	}

	public static string Bold(object msg) {
		return "<b>" + msg + "</b>";
	}
}
