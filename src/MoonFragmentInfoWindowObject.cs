/*
 * Fills the moon fragment info labels from a MoonPiecePointDto; its close handler closes the
 * parent window.
 */
using UnityEngine;
using Holoville.HOTween;

public class MoonFragmentInfoWindowObject : MonoBehaviour
{
	[SerializeField] private UILabel _label_disappearCountNextMonth;
	[SerializeField] private UILabel _label_userHoldCount;
	[SerializeField] private UISprite _sprite_alert;
	
	private MoonFragmentInfoWindow _moonFragmentInfo;

	/// <summary>
	/// The disappear count goes into a localized format string. The held count uses N0 grouping,
	/// for example 12345 as "12,345" in cultures that group with commas.
	/// </summary>
	public void SetData( MoonPiecePointDto moonDto)
	{
		int disappearCount = moonDto.disappear;
		int holdCount = moonDto.possession;
		_label_disappearCountNextMonth.text = string.Format( Localize.Get("moon_fragment_will_disappear_count"), disappearCount );
		_label_userHoldCount.text = string.Format( "{0:N0}", holdCount);
		UpdateDissapearLabelGroupPos();
	}
	[ContextMenu(" Update DissapearLabelGroup Pos ")]
	void UpdateDissapearLabelGroupPos()
	{
	}

	void Start()
	{
		// Found in Start, so OnClose needs Start to have run first.
		_moonFragmentInfo = NGUITools.FindInParents<MoonFragmentInfoWindow>(this.gameObject);
	}
	
	/// <summary>
	/// Turns on the parent's front hit area before starting the close.
	/// </summary>
	void OnClose()
	{
		SoundManager.PlaySE("Common", "back");
		_moonFragmentInfo.SetFrontDammyHitArea(true);
		_moonFragmentInfo.Close();
	}
}
