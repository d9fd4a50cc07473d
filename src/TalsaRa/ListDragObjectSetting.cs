/*
 * Passes the input delta, held state, first-press flag and position to the drag list by reading
 * InputManager's static values on each access.
 */
using UnityEngine;

namespace TalsaRa
{
	public class ListDragObjectSetting : ListDragObjectSettingBase
	{
		public override	UnityEngine.Vector2	inputDelta			{ get { return InputManager.delta; } }
		public override	bool				inputDown			{ get { return InputManager.isDown; } }
		public override	bool				inputFirstDown		{ get { return InputManager.isFirstDown; } }
		public override	Vector2				inputPosition		{ get { return InputManager.position; } }
	}
}
