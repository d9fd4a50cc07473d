// Stand-in for Unity 4's UnityEngine (immediate-mode GUI, GUIText, GUITexture): written from how src/ calls it. Nothing is drawn.
namespace UnityEngine
{
	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { fontSize = other.fontSize; richText = other.richText; wordWrap = other.wordWrap; alignment = other.alignment; }
		public int fontSize { get; set; }
		public bool richText { get; set; }
		public bool wordWrap { get; set; }
		public TextAnchor alignment { get; set; }
		public FontStyle fontStyle { get; set; }
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
		public static bool Button(Rect position, string text) => false;
		public static bool Button(Rect position, string text, GUIStyle style) => false;
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class GUILayout
	{
		public static void Label(string text, params object[] options) { }
		public static bool Button(string text, params object[] options) => false;
		public static void Space(float pixels) { }
		public static void BeginHorizontal(params object[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params object[] options) { }
		public static void EndVertical() { }
	}

	public class GUIElement : Behaviour { }

	public class GUIText : GUIElement
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
		public Font font { get; set; }
		public Material material { get; set; }
	}

	public class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = Color.gray;
		public Rect pixelInset { get; set; }
	}
}
