/*
 * Draws one reusable ranking row from whichever virtual cell the list area assigns to it. Marker
 * cells that carry a load action hide the row and fire that action instead of drawing. Other cells
 * either refresh the existing icon or create one, then fill in the rank, name, level and points.
 */
using System;
using TalsaRa;
using UnityEngine;

public class LeagueEventRankingRealCell : ListRealCellBase
{
	private PrincessIconController _icon;
	private HimeWork _work;
	/// <summary>
	/// Local position of the player's icon inside the row.
	/// </summary>
	private Vector3 ICON_POSITION = new Vector3(-222f, 0f, -1);
	
	private const string RELATION_SPRITE_NAME = "friend_plate_relation_";
	
	[SerializeField]
	private UILabel _rankLabel;

	[SerializeField]
	private UILabel _pointLabel;
	
	[SerializeField]
	private UILabel _nameLabel;
	
	[SerializeField]
	private UISprite _base;

	[SerializeField]
	private UISprite _rankBase;	

	[SerializeField]
	private UILabel _levelLabel;


	private void Start()
	{
	}
	
	private void LoadIcon()
	{
		UnloadIcon();
		// The click and long-press handlers are copied into the icon here. SetUp must run before
		// the first load for the icon to use them.
		_icon = PrincessIconController.CreateFull(gameObject, _work, PrincessIconController.IconMode.LV, true);
		_icon.transform.localPosition = ICON_POSITION;
		_icon.ClickAction = IconClickAction;
		_icon.LongPressAction = IconLongPressAction;
	}
	
	public Action<PrincessIconController> IconClickAction { get; private set; }
	public Action<PrincessIconController> IconLongPressAction { get; private set; }
	public void SetUp(Action<PrincessIconController> clickAction, Action<PrincessIconController> longPressAction) 
	{
		IconClickAction = clickAction;
		IconLongPressAction = longPressAction;
	}
	
	private void UnloadIcon()
	{
		if (_icon != null)
		{
			_icon.UnLoadIconImage();
		}
	}
	
	private void UpdateUserInfo(LeagueEventRankingVirtualCell cell)
	{
		if (cell.Work == null)
		{
			gameObject.SetActive(false);
			return;
		}
		
		// Ranks 1 to 3 use a medal sprite with no number text. Example: rank 2 shows
		// "ranking_top3_2".
		if(cell.Ranking <= 3)
		{
			_rankLabel.text = "";
			_rankBase.spriteName = "ranking_top3_" + cell.Ranking;
			_rankBase.width = 129;
			_rankBase.height = 71;
			_rankBase.transform.localPosition = new Vector3(-85f, 14f, 0f);
			
		}else{
			_rankLabel.text = cell.Ranking.ToString();
			_rankBase.spriteName = "friend_plate_namebase";
			_rankBase.width = 130;
			_rankBase.height = 32;
			_rankBase.transform.localPosition = new Vector3(-85f, 19f, 0f);
		}
		_rankBase.transform.localScale = new Vector3(1f, 1f, 1f);

		if(cell.IsPlayer) {
			_base.spriteName = "princess_plate_base_player";
		}else {
			_base.spriteName = "princess_plate_base";
		}
		_pointLabel.text = "" + cell.Point;
		_nameLabel.text   = "" + cell.Name;
		_levelLabel.text   = "" + cell.Level;

	}
	
	protected override void UpdateCellView(ListVirtualCellBase newCellData)
	{
		LeagueEventRankingVirtualCell cell = newCellData as LeagueEventRankingVirtualCell;


		// Marker cells from the display have a load action and no rank data, so they only trigger
		// a page load.
		if (cell.LoadNextListAction != null)
		{
			gameObject.SetActive(false);
			cell.LoadNextListAction.Invoke();
			return;
		}
		
		gameObject.SetActive(true);

		// A row that already has an icon swaps its image in place instead of creating a new icon.
		if (_icon != null)
		{
			UnloadIcon();
			_work = cell.Work;
			_icon.UpdateIcon(_work, PrincessIconController.IconMode.LV);
		}else{
			_work = cell.Work; 
			LoadIcon();
		}
		UpdateUserInfo(cell);
	}
}
