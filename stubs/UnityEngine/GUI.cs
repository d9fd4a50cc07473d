// Stand-in for Unity 4's UnityEngine (GUIStyle, GUIText): written from how src/ calls it. Nothing is drawn.
namespace UnityEngine
{
	public class GUIStyle
	{
		public int fontSize { get; set; }
		public bool richText { get; set; }
		public bool wordWrap { get; set; }
	}

	public class GUIElement : Behaviour { }

	public class GUIText : GUIElement
	{
		public string text { get; set; } = "";
	}
}
