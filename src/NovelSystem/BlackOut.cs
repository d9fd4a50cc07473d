/*
 * Supplies black to the scene transition, transparent on "start" and opaque on "end".
 */
using UnityEngine;

namespace NovelSystem
{
	public class BlackOut : SceneOut
	{
		protected override Color DoGetColor()
		{
			Color col = Color.black;
			col.a = _enabled ? 0 : 1;
			return col;
		}
	}
}
