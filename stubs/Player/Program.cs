// The host program standing in for Unity's player: starts the server stand-in, loads the first scene, runs frames and reads commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		const string Usage = "commands: frames N | wait SECONDS | tap PATH | drag PATH DX DY | send PATH METHOD [ARG] | input PATH TEXT | key NAME | tree [PATH] | scene [NAME] | quit";

		/// <summary>Player [SCENE] [--script FILE]: SCENE defaults to the boot scene CommonScene; commands come from FILE, else stdin.</summary>
		static int Main(string[] args)
		{
			string scene = "CommonScene", script = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--script" && i + 1 < args.Length) script = args[++i];
				else scene = args[i];
			}
			IDisposable server = null;
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UCHIHIME_SERVER")))
			{
				// the game's hosts are mapped to the server stand-in, started here unless UCHIHIME_SERVER names one
				// a fresh server knows no device yet: unless UCHIHIME_DATA names one, the save folder is fresh too
				var started = global::GameServer.GameServer.Start();
				Environment.SetEnvironmentVariable("UCHIHIME_SERVER", started.Url);
				if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UCHIHIME_DATA")))
					Environment.SetEnvironmentVariable("UCHIHIME_DATA", Path.Combine(Path.GetTempPath(), "uchihime-" + Guid.NewGuid().ToString("N")));
				server = started;
			}
			Console.Error.WriteLine("Player: server " + Environment.GetEnvironmentVariable("UCHIHIME_SERVER") + "; " + Usage);

			AndroidPlugins.JavaPlugins.RegisterAll();
			EngineHost.SceneLoader = SceneTable.Load;
			EngineHost.PrefabFiller = SceneTable.FillPrefab;
			Application.LoadLevel(scene);
			EngineHost.Frame();

			TextReader input = script == null ? Console.In : File.OpenText(script);
			string line;
			while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				if (script != null) Console.WriteLine("> " + line);
				if (!Execute(line)) break;
			}
			server?.Dispose();
			return 0;
		}

		/// <summary>One command line as the user types it (the tests drive the game the same way); false on quit.</summary>
		public static bool Execute(string line)
		{
			try
			{
				return Run(Words(line));
			}
			catch (FormatException e)
			{
				Console.WriteLine(e.Message + " " + Usage);
				return true;
			}
		}

		static bool Run(List<string> w)
		{
			GameObject go = null;
			if (w.Count > 1 && (w[0] == "tap" || w[0] == "drag" || w[0] == "send" || w[0] == "input") && (go = Find(w[1])) == null)
			{
				Console.WriteLine("no active object " + w[1]);
				return true;
			}
			switch (w[0])
			{
				case "frames" when w.Count == 2:
					EngineHost.RunFrames(int.Parse(w[1]));
					break;
				case "wait" when w.Count == 2:
					EngineHost.RunSeconds(float.Parse(w[1], CultureInfo.InvariantCulture));
					break;
				case "tap" when w.Count == 2:
					// what NGUI sends on a touch of that object
					UICamera.Notify(go, "OnPress", true);
					UICamera.Notify(go, "OnPress", false);
					UICamera.Notify(go, "OnClick", null);
					break;
				case "drag" when w.Count == 4:
					// a finger on the screen: press where the object is seen (main camera), move DX DY pixels over five frames, release
					Vector3 from = Camera.main.WorldToScreenPoint(go.transform.position);
					Vector3 to = from + new Vector3(float.Parse(w[2], CultureInfo.InvariantCulture), float.Parse(w[3], CultureInfo.InvariantCulture), 0f);
					for (int i = 0; i <= 5; i++)
					{
						Input.SetMouse(Vector3.Lerp(from, to, i / 5f), true);
						EngineHost.Frame();
					}
					Input.SetMouse(to, false);
					EngineHost.Frame();
					break;
				case "send" when w.Count == 3:
					go.SendMessage(w[2]);
					break;
				case "send" when w.Count == 4:
					go.SendMessage(w[2], Arg(w[3]));
					break;
				case "input" when w.Count >= 3:
					UIInput field = go.GetComponent<UIInput>();
					if (field == null)
					{
						Console.WriteLine("no UIInput on " + w[1]);
						break;
					}
					field.value = string.Join(" ", w.GetRange(2, w.Count - 2));
					field.Submit();
					break;
				case "key" when w.Count == 2:
					// a key press as Unity reports it: down during one frame, up during the next
					if (!Enum.TryParse(w[1], out KeyCode key)) Console.WriteLine("no key " + w[1]);
					else
					{
						Input.PressKey(key);
						EngineHost.RunFrames(2);
					}
					break;
				case "tree" when w.Count <= 2:
					if (w.Count == 2 && (go = Find(w[1])) == null) Console.WriteLine("no active object " + w[1]);
					else foreach (var (o, depth) in w.Count == 1 ? Roots().SelectMany(r => Active(r, 0)) : Active(go, 0)) Print(o, depth);
					break;
				case "scene" when w.Count == 1:
					Console.WriteLine(Application.loadedLevelName);
					break;
				case "scene" when w.Count == 2:
					// what the debug menu (DebugSelect) or the editor does to open a scene over the running managers
					Application.LoadLevel(w[1]);
					EngineHost.Frame();
					break;
				case "quit" when w.Count == 1:
					// what the app gets when the player closes it
					EngineHost.ApplicationPause(true);
					EngineHost.ApplicationQuit();
					return false;
				default:
					Console.WriteLine(Usage);
					break;
			}
			return true;
		}

		/// <summary>A line of the screen: the object with its components, label text and sprite name; an object with a collider outside the UI, its point on the screen (main camera, drag's pixels).</summary>
		static void Print(GameObject go, int depth)
		{
			var sb = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
			if (go.tag != "Untagged") sb.Append(" #").Append(go.tag);
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c is Transform) continue;
				sb.Append("  ").Append(c.GetType().Name);
				if (c is Behaviour b && !b.enabled) sb.Append("(off)");
				if (c is UILabel label) sb.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
				if (c is UISprite sprite) sb.Append(" [").Append(sprite.spriteName).Append(']');
			}
			if (go.GetComponents<Collider>().Length > 0 && go.GetComponentInParent<UIRoot>() == null && Camera.main != null)
			{
				Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
				sb.Append(" @").Append(Mathf.RoundToInt(p.x)).Append(',').Append(Mathf.RoundToInt(p.y));
			}
			Console.WriteLine(sb);
		}

		static IEnumerable<GameObject> Roots() => UnityEngine.Object.FindObjectsOfType<GameObject>().Where(go => go.transform.parent == null);

		/// <summary>The object and its active descendants, in the screen's order.</summary>
		static IEnumerable<(GameObject, int)> Active(GameObject go, int depth)
		{
			if (!go.activeInHierarchy) yield break;
			yield return (go, depth);
			for (int i = 0; i < go.transform.childCount; i++)
				foreach (var child in Active(go.transform.GetChild(i).gameObject, depth + 1)) yield return child;
		}

		/// <summary>The active object at PATH as GameObject.Find takes it; "PATH[N]" picks the N-th one (from 0) in the screen's order.</summary>
		public static GameObject Find(string path)
		{
			int n = 0, open = path.LastIndexOf('[');
			if (path.EndsWith("]") && open > 0 && int.TryParse(path.Substring(open + 1, path.Length - open - 2), out n)) path = path.Substring(0, open);
			string[] segs = path.Trim('/').Split('/');
			return Roots().SelectMany(r => Active(r, 0)).Select(x => x.Item1).Where(go =>
			{
				Transform t = go.transform;
				for (int i = segs.Length - 1; i >= 0; i--, t = t.parent)
					if (t == null || t.name != segs[i]) return false;
				return !path.StartsWith("/") || t == null;
			}).ElementAtOrDefault(n);
		}

		/// <summary>send's argument: a number (an int, or a float such as 0.4), true/false, an active object's path, else the text.</summary>
		static object Arg(string s)
		{
			if (int.TryParse(s, out int i)) return i;
			if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
			if (bool.TryParse(s, out bool b)) return b;
			return (object)Find(s) ?? s;
		}

		/// <summary>The words of a command line; "double quotes" keep a path or a text with spaces together.</summary>
		static List<string> Words(string line)
		{
			var words = new List<string>();
			for (int i = 0; i < line.Length; i++)
			{
				if (line[i] == ' ') continue;
				int end = line[i] == '"' ? line.IndexOf('"', i + 1) : line.IndexOf(' ', i);
				if (end < 0) end = line.Length;
				words.Add(line[i] == '"' ? line.Substring(i + 1, end - i - 1) : line.Substring(i, end - i));
				i = end;
			}
			return words;
		}
	}
}
