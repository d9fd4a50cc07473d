/*
 * A serializable record of a list's item count and scroll rate, which SetLisPosInfo sets together.
 */
using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// リストを閉じたときの件数とスクロール位置
	/// </summary>
	[System.Serializable]
	public class ListDragPosInfo
	{
		public int		listCount;
		public float	lastScrollRate;

		public void SetLisPosInfo(int count, float rate)
		{
			listCount = count;
			lastScrollRate = rate;
		}
	}
}
