/*
 * Draws one row of a friend score ranking from a FriendScoreVirtualCell as a reusable real cell of
 * a TalsaRa list. SetUp stores the icon click and long-press callbacks. The first UpdateCellView
 * creates the icon with them, and later calls reuse that icon by unloading its image and calling
 * UpdateIcon with the new work. LoadIcon copies the callbacks only when the icon is created, so
 * SetUp has to come before the first bind.
 */
using UnityEngine;

public class FriendScoreRealCell : TalsaRa.ListRealCellBase
{
	private const string RELATION_SPRITE_NAME = "friend_plate_relation_";
	private PrincessIconController _icon;
	private HimeWork _work;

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
	private UILabel _userLv;

	private Vector3 ICON_POSITION = new Vector3( -222f, 0f, -1f );

	public System.Action<PrincessIconController> IconClickAction { get; private set; }
	public System.Action<PrincessIconController> IconLongPressAction { get; private set; }

	void Start () {
			
	}

	private void LoadIcon()
	{
		UnloadIcon();
		_icon = PrincessIconController.CreateFull(gameObject, _work, PrincessIconController.IconMode.LV);
		_icon.transform.localPosition = ICON_POSITION;
		_icon.ClickAction = IconClickAction;
		_icon.LongPressAction = IconLongPressAction;
	}

	public void SetUp( System.Action<PrincessIconController> clickAction, System.Action<PrincessIconController> longPressAction ){
		IconClickAction = clickAction;
		IconLongPressAction = longPressAction;
	}

	private void UnloadIcon()
	{
		if (_icon != null) {
			_icon.UnLoadIconImage();
		}
	}

	private void UpdateUserInfo(FriendScoreVirtualCell cell){
		// A row with no Work is hidden; UpdateCellView re-activates the GameObject on the next
		// bind.
		if (cell.Work == null){
			gameObject.SetActive(false);
			return;
		}

		//3位まで特設背景
		if (cell.Ranking <= 3){
			_rankLabel.text = string.Empty;
			_rankBase.spriteName = "ranking_top3_" + cell.Ranking;
			_rankBase.transform.localPosition = new Vector3( -85f, 14f );
			_rankBase.type = UIBasicSprite.Type.Simple;
			_rankBase.MakePixelPerfect();
		} else {
			_rankLabel.text = cell.Ranking.ToString();
			_rankBase.spriteName = "friend_plate_namebase";
			_rankBase.transform.localPosition = new Vector3( -85f, 19f );
			_rankBase.type = UIBasicSprite.Type.Sliced;
			_rankBase.width = 130;
			_rankBase.height = 32;
		}

		//自分はちょっと強調
		if (cell.IsPlayer){
			_base.spriteName = "princess_plate_base_player";
		} else {
			_base.spriteName = "princess_plate_base";
		}

		_pointLabel.text = "" + cell.Point;
		_nameLabel.text = "" + cell.Name;
		_userLv.text = "" + cell.Lv;
		
		return;
	}

	protected override void UpdateCellView( TalsaRa.ListVirtualCellBase newCellData ){
		FriendScoreVirtualCell cell = newCellData as FriendScoreVirtualCell;

		//新規
		gameObject.SetActive(true);
		// The icon is created once for each real cell and then reused for each new data entry.
		if (_icon != null) {
			UnloadIcon();
			_work = cell.Work;
			_icon.UpdateIcon(_work, PrincessIconController.IconMode.LV);
			UpdateUserInfo(cell);
		} else {
			_work = cell.Work;
			LoadIcon();
			UpdateUserInfo(cell);
		}
	}
}
