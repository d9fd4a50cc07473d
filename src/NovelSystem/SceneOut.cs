/*
 * Base for color fade commands: Parse reads start or end, a depth keyword and a duration. Execute
 * passes them, with the subclass's color, to the executer's SceneOut and ends in the same frame.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

namespace NovelSystem
{
	public abstract class SceneOut : CommandBase
	{
		private Vector3 _position;
		private float _time = 2.0f;
		protected bool _enabled = true;

		protected SceneOut()
		{
		}

		public override void Parse(string val)
		{
			string[] vals = SplitCommand(val, 3);
			_enabled = ParseStartOption(vals[0]);
			_position = ParseDepthOption(vals[1]);
			// On a parse failure TryParse sets _time to 0, replacing the 2.0 default;
			// "end,all,1.5" gives end, z -350 and 1.5 seconds.
			float.TryParse(vals[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _time);
		}

		public override IEnumerator Execute(MainSystem system)
		{
			var exec = system.GetNovelExecuter();
			exec.SceneOut(_time, _position, _enabled, DoGetColor());
			yield break;
		}

		private bool ParseStartOption(string param)
		{
			switch (param)
			{
				case "start":
					return true;
				case "end":
					return false;

				// Unknown values are logged and treated as "start".
				default:
					Debug.LogError("WhiteOutCommand: invalid start option");
					return true;
			}
		}

		private Vector3 ParseDepthOption(string param)
		{
			switch (param)
			{
				case "all":
					return new Vector3(0, 0, -350);
                case "scene":
					return new Vector3(0, 0, -200);
				case "himeback":
					return new Vector3(0, 0, -50);
				// Unknown values are logged and fall back to the "scene" depth.
				default:
					Debug.LogError("WhiteOutCommand: invalid depth option");
					return new Vector3(0, 0, -200);
			}
		}

		protected abstract Color DoGetColor();
	}
}
