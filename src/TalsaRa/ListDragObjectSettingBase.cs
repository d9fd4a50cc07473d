/*
 * Holds drag tuning values, while subclasses supply the input readings: movement delta, held and
 * just-pressed state, and pointer position.
 */
using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// リストドラッグの入力と挙動の設定
	/// </summary>
	public abstract class ListDragObjectSettingBase
	{
		/// <summary>この距離(二乗)より動いたらクリックにしない</summary>
		public int		clickDistance	= 5;
		/// <summary>指を離した後のスクロールの減衰</summary>
		public float	dampenScale		= 0.9f;
		/// <summary>端を越えたときの移動量の倍率</summary>
		public float	edgeOffsetScale	= 0.5f;
		/// <summary>端へ戻るばねの強さ</summary>
		public float	springPower		= 10.0f;

		public abstract Vector2	inputDelta		{ get; }
		public abstract bool	inputDown		{ get; }
		public abstract bool	inputFirstDown	{ get; }
		public abstract Vector2	inputPosition	{ get; }
	}
}
