/*
 * Supplies white to the scene transition, transparent on "start" and opaque on "end".
 */
using UnityEngine;

namespace NovelSystem
{
	public class WhiteOut : SceneOut
	{
		protected override Color DoGetColor()
		{
			Color col = Color.white;
			col.a = _enabled ? 0 : 1;
			return col;
		}
	}
}
