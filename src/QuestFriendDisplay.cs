/*
 * Builds and sorts the quest screen's list of friend and guest cells that can be chosen. SetFriend
 * loads guest and follow data through getFriends, using the cache first and the server otherwise,
 * then clears the drag area. SetFriendRandom and SetGuestRandom each draw a weighted random subset
 * up to a maximum and add one FriendInfoCell per pick. The chosen sort lives in the static
 * _sortType; SetSort installs a matching comparer on the CommonDragArea, refreshes cell icons and
 * starts the drag area's sort coroutine. OnQuestStart must run before the other hooks, because it
 * creates the drag area that they all use.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class QuestFriendDisplay : QuestDisplayBase
{
	/// <summary>
	/// Sort keys the list can use. OnSort cycles only through LV, HP, STR and ATTR, so FRIEND,
	/// USERLV and PLAYTIME are reached only through SetSort, SetSortType or the saved sort state.
	/// </summary>
	public enum SortType
	{
		NONE = 0,
		DEFAULT,
		LV,
		HP,
		STR,
		ATTR,
		FRIEND,
		USERLV,
		PLAYTIME,
	}
	
	/// <summary>
	/// Holds a lower and an upper percentage multiplier for each follow-type bucket, indexed as in
	/// SetFriendRandom: 0 mutual follow, 1 follow, 2 follower, 3 anything else. They jitter that
	/// bucket's share of the friend list; for example, row 0 scales a share by a random factor
	/// between 0.95 and 1.20.
	/// </summary>
	int[,] Adjust_Rate_FollowType = new int[,]{{95, 120}, {90, 115}, {75, 110}, {70, 105}};
	
	/// <summary>
	/// Pairs a random rank number with a guest so the random selectors can sort candidates by that
	/// number, highest first.
	/// </summary>
	public class SerialFriendInfo
	{
		public int serialNo;
		public GuestHimeStatus hime;
		
		public SerialFriendInfo(int serialNo, GuestHimeStatus hime)
		{
			this.serialNo = serialNo;
			this.hime = hime;
		}
	}
	
	private CommonDragArea _dragArea;
	private HomeSceneManager.DisplayState _backDisplayState = HomeSceneManager.DisplayState.EMPTY;
	/// <summary>
	/// Static, so the chosen sort survives between instances and between visits to this screen.
	/// SetSortType only stores it, while SetSort also applies it.
	/// </summary>
	protected static SortType _sortType = SortType.DEFAULT;
	
	public void SetSortType(SortType st){
		_sortType = st;
	}
	
	/// <summary>
	/// ソートタイプをヘッダーの右側ボタンの種類に変換します。
	/// </summary>
	/// <returns>The sort type to header right type.</returns>
	/// <param name="friendListSortType">Friend list sort type.</param>
	public HomeHeaderButton.RightType ConvertSortTypeToHeaderRightType(SortType friendListSortType){
		HomeHeaderButton.RightType convertSortType = HomeHeaderButton.RightType.NONE;
		
		switch(friendListSortType){
		//デフォルト
		case SortType.DEFAULT:
			convertSortType = HomeHeaderButton.RightType.SORT_NO;
			break;
		//LV順
		case SortType.LV:
			convertSortType = HomeHeaderButton.RightType.SORT_LV;
			break;
		//攻撃力順
		case SortType.STR:
			convertSortType = HomeHeaderButton.RightType.SORT_STR;
			break;
		//HP順
		case SortType.HP:
			convertSortType = HomeHeaderButton.RightType.SORT_HP;
			break;
		//属性順
		case SortType.ATTR:
			convertSortType = HomeHeaderButton.RightType.SORT_ATR;
			break;
			
		}
		
		return convertSortType;
	}
	
	/// <summary>
	/// ソートを全走査する.
	/// </summary>
	public void OnSort()
	{
		// Advances through the fixed cycle DEFAULT, LV, HP, STR, ATTR and back to LV; DEFAULT is
		// only an entry point and is never returned to. For FRIEND, USERLV, PLAYTIME or NONE no
		// case matches and nothing happens.
		switch (_sortType)
		{
		case SortType.DEFAULT:
			SetSort(SortType.LV);
			
			break;
		case SortType.LV:
			SetSort(SortType.HP);
			
			break;
		case SortType.HP:
			SetSort(SortType.STR);
			
			break;
		case SortType.STR:
			SetSort(SortType.ATTR);
			
			break;
		case SortType.ATTR:
			SetSort(SortType.LV);
			
			break;
		}
	}
	
	/// <summary>
	/// Stores the type, installs the matching comparer and icon mode via _SetSort, then starts the
	/// drag area's sort coroutine. _dragArea must already exist, so OnQuestStart has to have run
	/// first.
	/// </summary>
	public void SetSort(SortType st)
	{
		_sortType = st;
		
		_SetSort();
		
		StartCoroutine(_dragArea.StartSort());
	}
	
	/// <summary>
	/// Replaces _dragArea.Sort with a comparer for the current type. Each comparer puts active
	/// cells before inactive ones and sorts active cells in descending order of the key, computed
	/// as y minus x. Ties break on HimeId, then OriginalId, both descending, and two inactive cells
	/// compare equal.
	/// </summary>
	private void _SetSort()
	{
		DebugManager.DrawDebugMessageBox("ChangeSort : " + _sortType, 3f);
		
		switch (_sortType)
		{
			//デフォルト
		case SortType.DEFAULT:
			
			// DEFAULT installs nothing, so the comparer set last stays in effect, for example the
			// login-date comparer from SetFriend.
			break;
			//レベル順
		case SortType.LV:
			_dragArea.Sort = (x, y) =>
			{
				FriendInfoCell cell_x = (FriendInfoCell)x;
				FriendInfoCell cell_y = (FriendInfoCell)y;
				
				// Example: x active with Lv 30 and y active with Lv 45 gives 45 - 30 = 15 > 0, so
				// y is placed before x. If only y is active the result is 1, and y still comes
				// first.
				if (cell_y.gameObject.activeInHierarchy || cell_x.gameObject.activeInHierarchy) {
					if ((cell_x.gameObject.activeInHierarchy) && (cell_y.gameObject.activeInHierarchy)) {
						int num = 0;
						if(cell_y.Work.Lv != cell_x.Work.Lv){
							num = cell_y.Work.Lv - cell_x.Work.Lv;
						}
						else if (cell_y.Work.HimeId != cell_x.Work.HimeId) {
							num = cell_y.Work.HimeId - cell_x.Work.HimeId;
						}
						else {
							num = cell_y.Work.OriginalId - cell_x.Work.OriginalId;
						}
						
						return num;
					}
					else if (cell_y.gameObject.activeInHierarchy) {
						return 1;
					}
					else if (cell_x.gameObject.activeInHierarchy) {
						return -1;
					}
				}
				return 0;
			};
			break;
		case SortType.STR:
			_dragArea.Sort = (x, y) =>
			{
				FriendInfoCell cell_x = (FriendInfoCell)x;
				FriendInfoCell cell_y = (FriendInfoCell)y;
				
				if (cell_y.gameObject.activeInHierarchy || cell_x.gameObject.activeInHierarchy) {
					if (cell_x.gameObject.activeInHierarchy && cell_y.gameObject.activeInHierarchy) {
						int num = 0;
						if(cell_y.Work.Str != cell_x.Work.Str){
							num = cell_y.Work.Str - cell_x.Work.Str;
						}
						else if (cell_y.Work.HimeId != cell_x.Work.HimeId) {
							num = cell_y.Work.HimeId - cell_x.Work.HimeId;
						}
						else {
							num = cell_y.Work.OriginalId - cell_x.Work.OriginalId;
						}
						
						return num;
					}
					else if (cell_y.gameObject.activeInHierarchy) {
						return 1;
					}
					else if (cell_x.gameObject.activeInHierarchy) {
						return -1;
					}
				}
				return 0;
			};
			break;
		case SortType.HP:
			_dragArea.Sort = (x, y) =>
			{
				FriendInfoCell cell_x = (FriendInfoCell)x;
				FriendInfoCell cell_y = (FriendInfoCell)y;
				
				if (cell_y.gameObject.activeInHierarchy || cell_x.gameObject.activeInHierarchy) {
					if (cell_x.gameObject.activeInHierarchy && cell_y.gameObject.activeInHierarchy) {
						int num = 0;
						if(cell_y.Work.Hp != cell_x.Work.Hp){
							num = cell_y.Work.Hp - cell_x.Work.Hp;
						}
						else if (cell_y.Work.HimeId != cell_x.Work.HimeId) {
							num = cell_y.Work.HimeId - cell_x.Work.HimeId;
						}
						else {
							num = cell_y.Work.OriginalId - cell_x.Work.OriginalId;
						}
						
						return num;
					}
					else if (cell_y.gameObject.activeInHierarchy) {
						return 1;
					}
					else if (cell_x.gameObject.activeInHierarchy) {
						return -1;
					}
				}
				return 0;
			};
			break;
		case SortType.ATTR:
			_dragArea.Sort = (x, y) =>
			{
				FriendInfoCell cell_x = (FriendInfoCell)x;
				FriendInfoCell cell_y = (FriendInfoCell)y;
				
				if (cell_y.gameObject.activeInHierarchy || cell_x.gameObject.activeInHierarchy) {
					if (cell_x.gameObject.activeInHierarchy && cell_y.gameObject.activeInHierarchy) {
						int num = 0;
						// Attribute is compared by its integer enum value, larger first; equal
						// attributes fall back to level, then the ids.
						if(cell_y.Work.Attribute != cell_x.Work.Attribute){
							num = (int)cell_y.Work.Attribute - (int)cell_x.Work.Attribute; 
						}
						else if(cell_y.Work.Lv != cell_x.Work.Lv){
							num = cell_y.Work.Lv - cell_x.Work.Lv;
						}
						else if (cell_y.Work.HimeId != cell_x.Work.HimeId) {
							num = cell_y.Work.HimeId - cell_x.Work.HimeId;
						}
						else {
							num = cell_y.Work.OriginalId - cell_x.Work.OriginalId;
						}
						
						return num;
					}
					else if (cell_y.gameObject.activeInHierarchy) {
						return 1;
					}
					else if (cell_x.gameObject.activeInHierarchy) {
						return -1;
					}
				}
				return 0;
			};
			break;
			//friend
		case SortType.FRIEND:
			_dragArea.Sort = (x, y) =>
			{
				FriendInfoCell cell_x = (FriendInfoCell)x;
				FriendInfoCell cell_y = (FriendInfoCell)y;
				
				if (cell_y.gameObject.activeInHierarchy || cell_x.gameObject.activeInHierarchy) {
					if (cell_x.gameObject.activeInHierarchy && cell_y.gameObject.activeInHierarchy) {
						int num = 0;
						// Follow state is compared by its integer enum value, larger first, then
						// attribute, level and the ids.
						if(cell_y.Status.followState != cell_x.Status.followState){
							num = (int)cell_y.Status.followState - (int)cell_x.Status.followState;
						}
						else if(cell_y.Work.Attribute != cell_x.Work.Attribute){
							num = (int)cell_y.Work.Attribute - (int)cell_x.Work.Attribute; 
						}
						else if(cell_y.Work.Lv != cell_x.Work.Lv){
							num = cell_y.Work.Lv - cell_x.Work.Lv;
						}
						else if (cell_y.Work.HimeId != cell_x.Work.HimeId) {
							num = cell_y.Work.HimeId - cell_x.Work.HimeId;
						}
						else {
							num = cell_y.Work.OriginalId - cell_x.Work.OriginalId;
						}
						
						return num;
					}
					else if (cell_y.gameObject.activeInHierarchy) {
						return 1;
					}
					else if (cell_x.gameObject.activeInHierarchy) {
						return -1;
					}
				}
				return 0;
			};
			break;
			//userLv
		case SortType.USERLV:
			_dragArea.Sort = (x, y) =>
			{
				FriendInfoCell cell_x = (FriendInfoCell)x;
				FriendInfoCell cell_y = (FriendInfoCell)y;
				
				if (cell_y.gameObject.activeInHierarchy || cell_x.gameObject.activeInHierarchy) {
					if (cell_x.gameObject.activeInHierarchy && cell_y.gameObject.activeInHierarchy) {
						int num = 0;
						// The key is the player's level from Status rather than the character's
						// Work data.
						if(cell_y.Status.userLevel != cell_x.Status.userLevel){
							num = cell_y.Status.userLevel - cell_x.Status.userLevel;
						}
						else if (cell_y.Work.HimeId != cell_x.Work.HimeId) {
							num = cell_y.Work.HimeId - cell_x.Work.HimeId;
						}
						else {
							num = cell_y.Work.OriginalId - cell_x.Work.OriginalId;
						}
						
						return num;
					}
					else if (cell_y.gameObject.activeInHierarchy) {
						return 1;
					}
					else if (cell_x.gameObject.activeInHierarchy) {
						return -1;
					}
				}
				return 0;
			};
			break;
			//playTIME
		case SortType.PLAYTIME:
			_dragArea.Sort = (x, y) =>
			{
				FriendInfoCell cell_x = (FriendInfoCell)x;
				FriendInfoCell cell_y = (FriendInfoCell)y;
				
				if (cell_y.gameObject.activeInHierarchy || cell_x.gameObject.activeInHierarchy) {
					if (cell_x.gameObject.activeInHierarchy && cell_y.gameObject.activeInHierarchy) {
						int num = 0;
						// The difference of the GetTime values is cast to int, so a larger GetTime
						// sorts first.
						if(cell_y.Work.GetTime != cell_x.Work.GetTime){
							num = (int)(cell_y.Work.GetTime - cell_x.Work.GetTime); 
						}
						else if (cell_y.Work.HimeId != cell_x.Work.HimeId) {
							num = cell_y.Work.HimeId - cell_x.Work.HimeId;
						}
						else {
							num = cell_y.Work.OriginalId - cell_x.Work.OriginalId;
						}
						
						return num;
					}
					else if (cell_y.gameObject.activeInHierarchy) {
						return 1;
					}
					else if (cell_x.gameObject.activeInHierarchy) {
						return -1;
					}
				}
				return 0;
			};
			break;
		}
		
		// Refreshes the icons of the existing cells, then resets the header's right button to the
		// generic SORT button whatever the type.
		UpdateCellsSortInfo(_sortType);
		
		questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleRightButton(HomeHeaderButton.RightType.SORT);
	}
	
	protected override void OnQuestStart()
	{
		// Creates the drag area that every other hook and sort method dereferences; rows are laid
		// out 150 units tall.
		_dragArea = CommonDragArea.Create(gameObject);
		_dragArea.CellHeight = 150f;
	}
	
	public override void OnUpdate()
	{
	}
	
	/// <summary>
	/// Reloads the icons that OnDisableComplete unloaded. During the tutorial only the tutorial
	/// view is shown, and the header buttons, sort window and saved sort are skipped.
	/// </summary>
	public override void OnEnableStart()
	{
		if (_dragArea != null) {
			foreach (FriendInfoCell cell in _dragArea.GetCellList()) {
				cell.LoadIcon();
			}
		}
		
		if (!TutorialManager.IsTutorialEnd) {
			ExecuteTutorial();
			
			return;
		}

		SetActive(true);
		questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(Localize.Get("quest_friend_title"), HomeHeaderButton.LeftType.BACK, new Action(OnBackButton), HomeHeaderButton.RightType.SORT, new Action(ShowSortWindow));

		// Restores the sort saved in local user data. NONE means nothing was saved, and the
		// current comparer is left as it is.
		if (GetLastSortData() != SortType.NONE) {
			SetSort(GetLastSortData());
		}
	}
	
	/// <summary>
	/// ソートタイプ選択ウィンドウを表示する
	/// </summary>
	public void ShowSortWindow()
	{
		// ソートウィンドウを表示
		SortWindow sortWindow = SortWindow.CreateSortWindow(gameObject, SortWindowObject.WindowType.QUEST);
		sortWindow.Open();
	}
	
	private SortType GetLastSortData()
	{
		return DataManager.GetLocalUserData().GetFriendSortState();
	}
	
	public override void OnEnableComplete()
	{
		// The scrollbar is shown once the enable transition completes and hidden when disabling
		// begins, in OnDisableStart.
		if (_dragArea.DragPanel.scrollBar != null)
		{
			_dragArea.DragPanel.scrollBar.SetShow();
		}
	}
	
	public override void OnDisableStart()
	{
		if (_dragArea.DragPanel.scrollBar != null)
		{
			_dragArea.DragPanel.scrollBar.SetHide();
		}
	}

	public override void OnDisableComplete()
	{
		// Icons are unloaded on hide and reloaded by OnEnableStart, while the cells themselves
		// stay in the drag area.
		SetActive(false);
		
		if (_dragArea != null) {
			foreach (FriendInfoCell cell in _dragArea.GetCellList()) {
				cell.UnloadIcon();
			}
		}
	}
	
	public void OnBackButton()
	{
		// EMPTY is the default and means no return screen was set. The quest's IsLeague flag then
		// picks the league top or the stage screen.
		if (BackDisplayState == HomeSceneManager.DisplayState.EMPTY) {
			if (!questManager.AreaStatus.Quest.IsLeague) {
				questManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.QUEST_STAGE, 1);
			}
			else {
				questManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.QUEST_LEAGUE_TOP, 1);
			}
		}
		else {
			questManager.GetHomeSceneManager().SwitchDisplay(BackDisplayState, 1);
		}
	}

	public HomeSceneManager.DisplayState BackDisplayState {
		get {
			return _backDisplayState;
		}
		set {
			_backDisplayState = value;
		}
	}
	
	/// <summary>
	/// 追加済みのフレンド一覧から、
	/// 最大人数maxまでランダムに追加する。
	/// </summary>
	/// <param name="listHime">List hime.</param>
	/// <param name="max">Max.</param>
	private void SetFriendRandom(List<GuestHimeStatus> listHime, int max)
	{
		// Picks up to max followed friends using weighted randomness, and never adds friends whose
		// GetAliveTime() is 0 or less. If max exceeds the list size, every live friend is added.
		// Otherwise each friend gets a random rank and quotas per follow bucket are drawn from the
		// bucket sizes. The highest-ranked friends are then taken bucket by bucket, and leftovers
		// fill any remaining slots.
		if (listHime == null || listHime.Count == 0) {
			return;
		}
		
		// The test is strictly greater, so when max equals the count the weighted path still runs.
		// serialList can hold no more entries than the list, though, so the serialList.Count <=
		// max branch then adds every live friend.
		if (max > listHime.Count) {
			foreach(var hime in listHime) {
				if (hime.GetAliveTime() <= 0) {
					continue;
				}
				var cell = CreateFriendCell(hime, questManager.OnFriendCell, questManager.OnIconLongPressFriend);
				_dragArea.CellAdd(cell);
			}
		}
		else {
			const int adjust = 10;
			//adjustRateには友達別の挿入率を補正する値が格納されている。配列のサイズと並びはgetFollowTypeと合わせる必要がある。(友達の関係の追加などの等)
			int[] adjustRate = new int[]{20, 40, 30, 50};
			
			var serialList = new List<SerialFriendInfo>();
			foreach(var hime in listHime) {
				if (hime.GetAliveTime() <= 0) {
					continue;
				}
				// Friends with no points draw a rank from 0 to 9. Friends with points draw from 0
				// up to one less than the rate chosen by their followState's integer value, capped
				// at the last entry. Example: value 1 gives Range(0, 40), so 0 to 39.
				int rate = adjust;
				if (hime.point > 0){
					//補正状態へのインデックス
					int getIndex = (int)hime.followState;
					//インデックスがとれなった場合は最大値を入れておく
					if (getIndex >= adjustRate.Length){
						getIndex = adjustRate.Length - 1;
					}
					//補正値の取得
					rate = adjustRate[getIndex];
				}
				serialList.Add(new SerialFriendInfo(UnityEngine.Random.Range(0, rate), hime));
			}
			
			
			// Only live friends are ranked, so when they number max or fewer all are added in list
			// order and the quota pass is skipped.
			if (serialList.Count <= max){
				foreach(var hime in serialList) {
					var h = hime.hime;
					
					var cell = CreateFriendCell(h, questManager.OnFriendCell, questManager.OnIconLongPressFriend);
					_dragArea.CellAdd(cell);
				}
				
				return;
			}
			
			//+++++++++++++++++++++++++++++++++++++
			// 平均化計算
			//+++++++++++++++++++++++++++++++++++++
			
			//番号順に順位付け(大きい方から取出す)
			serialList.Sort(( sf1,  sf2) =>
			{
				// Sorts by serial number in descending order; subtraction cannot overflow here
				// because the numbers stay below 50.
				return sf2.serialNo - sf1.serialNo;
			});
			
			//人数比を算出
			int followTypeNum = 4;
			//人数を算出する配列を確保
			int[] friendFollowTypeNum = new int[followTypeNum];
			float[] friendFollowRate = new float[followTypeNum];
			List<int> friendFollowTypeRandomNum = new List<int>();
			
			List<int> friendFollowTypeRemainderRate = new List<int>();
				
			//友達の数を計算
			foreach(var hime in listHime) {
				// Buckets are 0 for mutual follow with points, 1 for follow with points, 2 for
				// follower with points and 3 for anyone without points or in another state. This
				// count covers the whole input list, including friends with no alive time.
				int getFollowType = 0;
				if (hime.followState == GameDefine.FollowHimeState.FOLLOW_MUTUAL && hime.point > 0){
					getFollowType = 0;
				}
				else if (hime.followState == GameDefine.FollowHimeState.FOLLOW && hime.point > 0){
					getFollowType = 1;
				}
				else if (hime.followState == GameDefine.FollowHimeState.FOLLOWER && hime.point > 0){
					getFollowType = 2;
				}
				else {
					getFollowType = 3;
				}
				friendFollowTypeNum[getFollowType]++;
			}
			
			float baseRank=0;
			// Walks the buckets from last to first with a running total, so each rate is the
			// bucket's share of itself plus the buckets after it. Example with counts {2, 3, 5,
			// 10}: rate[3] = 10/10 = 1, rate[2] = 5/15 ≈ 0.33, rate[1] = 3/18 ≈ 0.17 and rate[0] =
			// 2/20 = 0.1.
			for(int i = followTypeNum - 1; i >= 0; i--){
				
				baseRank = baseRank + friendFollowTypeNum[i];
				
				if (baseRank == 0){
					friendFollowRate[i] = 0;
				}
				else{
					friendFollowRate[i] = (float)friendFollowTypeNum[i] / (float)baseRank;
				}
			}

			int baseNum = 100;
			// Splits 100 percent across the buckets. Each of the first three takes a random
			// fraction of what is still left, scaled by its rate and its Adjust_Rate_FollowType
			// row, and the last bucket takes the rest. Example with the rates above: bucket 0
			// draws between 9.5 and 12, say 10, leaving 90. Bucket 1 draws between 15 and about
			// 19.2, say 18, and 0.9 × 18 gives 16, leaving 74. Bucket 2 draws between 25 and about
			// 36.7, say 30, giving 22 and leaving 52 for bucket 3.
			for (int i = 0; i < followTypeNum; i++){
				int setRandumNum = 0;
				if (i != followTypeNum - 1){
					if (baseNum > 0){
						//乱数に想定割合を乗算する
						int num1 = Adjust_Rate_FollowType[i, 0];
						int num2 = Adjust_Rate_FollowType[i, 1];
						
						setRandumNum = (int)(( (float)baseNum / 100)  * UnityEngine.Random.Range ( num1 * friendFollowRate[i] , num2 * friendFollowRate[i]));
						baseNum -= setRandumNum;
					}
					else {
						// Once the remaining percentage is used up, the later buckets get 0.
						setRandumNum = baseNum > 0 ? baseNum : 0;
					}
				}
				else{
					setRandumNum = baseNum > 0 ? baseNum : 0;
				}
				friendFollowTypeRandomNum.Add(setRandumNum);
			}
			
			// Turns the percentages into seat counts out of max. The first three buckets are
			// rounded, and the last bucket gets whatever seats remain, never below 0. Example with
			// max 10 and shares 10, 16, 22, 52: the seats are 1, 2, 2 and then 10 - 5 = 5.
			int baseRateNum = max;
			
			for (int i = 0; i < followTypeNum; i++){
				int setRemainderNum = 0;
				if (i != followTypeNum - 1){
					setRemainderNum = baseRateNum > 0 ? Mathf.RoundToInt((float)max * friendFollowTypeRandomNum[i] / 100) : 0;
					baseRateNum -= setRemainderNum;
				}
				else{
					setRemainderNum = baseRateNum > 0 ? baseRateNum : 0;
				}
				friendFollowTypeRemainderRate.Add(setRemainderNum);
			}
			
			// Keyed by openId so the second pass can tell who is already picked; Dictionary.Add
			// throws if two friends share an openId.
			Dictionary<ulong, SerialFriendInfo> serialListWork = new Dictionary<ulong, SerialFriendInfo>();
			
			int baseFollowNum = max;
			
			int[] baseFollowTypeNum = new int[4];
			// First pass, in rank order: a friend is taken only while their bucket is under its
			// quota and seats remain.
			foreach(var serial in serialList){
				var set = serial.hime;
				
				int getFollowType = 0;
				if (set.followState == GameDefine.FollowHimeState.FOLLOW_MUTUAL && set.point > 0){
					getFollowType = 0;
				}
				else if (set.followState == GameDefine.FollowHimeState.FOLLOW && set.point > 0){
					getFollowType = 1;
				}
				else if (set.followState == GameDefine.FollowHimeState.FOLLOWER && set.point > 0){
					getFollowType = 2;
				}
				else {
					getFollowType = 3;
				}
				
				
				if (baseFollowTypeNum[getFollowType] < friendFollowTypeRemainderRate[getFollowType] && baseFollowNum > 0){
					
					serialListWork.Add(set.openId, serial);
					//TypeCountUp
					baseFollowTypeNum[getFollowType]++;
					baseFollowNum--;
					if (baseFollowNum == 0){
						break;
					}
					
				}
			}
			
			// Second pass fills the seats left by buckets that had fewer friends than their quota,
			// again highest rank first, skipping anyone already taken.
			foreach(var serial in serialList){
				var set = serial.hime;
				
				if (!serialListWork.ContainsKey(set.openId)){
					if (baseFollowNum > 0){
						serialListWork.Add(set.openId, serial);
						baseFollowNum--;
						if (baseFollowNum == 0){
							break;
						}
					}
				}
			}
			
			// Dictionary enumeration order is not guaranteed, so the picks are sorted by rank
			// again before the cells are created.
			List<SerialFriendInfo> serialListReverse = new List<SerialFriendInfo>(serialListWork.Values);
			
			serialListReverse.Sort(( sf1,  sf2) =>
			{
				return sf2.serialNo - sf1.serialNo;
			});
			
			foreach(var serial in serialListReverse){
				var h = serial.hime;

				var cell = CreateFriendCell(h, questManager.OnFriendCell, questManager.OnIconLongPressFriend);
				_dragArea.CellAdd(cell);
			}
		}
	}
	
	/// <summary>
	/// 追加済みのゲスト一覧から、
	/// 最大人数maxまでランダムに追加する。
	/// </summary>
	/// <param name="guestHimeList">Guest hime list.</param>
	/// <param name="max">Max.</param>
	private void SetGuestRandom(List<GuestHimeStatus> guestHimeList, int max)
	{
		// Picks up to max guests. At most one guest whose user level is at least the player's
		// level plus 10 is placed first. After that, recently active guests outrank inactive ones,
		// and distinct characters are preferred before repeats are allowed.
		if (guestHimeList == null || guestHimeList.Count <= 0) {
			return;
		}
		
		// Guests are not filtered by alive time here, and a max equal to the count adds everyone.
		if (max >= guestHimeList.Count) {
			foreach(var hime in guestHimeList) {
				var cell = CreateFriendCell(hime, questManager.OnFriendCell, questManager.OnIconLongPressFriend);
				_dragArea.CellAdd(cell);
			}
		}
		else {
			List<SerialFriendInfo> serialList = new List<SerialFriendInfo>();
			var strongGuest = new List<GuestHimeStatus>();
			var normalGuest = new List<GuestHimeStatus>();
			
			//overGuest出現状況
			 List<ulong> overGuestLv = CacheManager.Instance.Get(CacheManager.CacheKey.OVERGUESTLV) as List<ulong>;
			// A missing cache entry counts as zero occurrences.
			int overGuestLvCnt = overGuestLv != null ? overGuestLv.Count : 0;
			
			//優遇
			int himestrong = DataManager.GetUserStatus().baseStatus.level + 10;
			foreach(var hime in guestHimeList) {
				// Strong guests are left out entirely once the cached list holds more than 5
				// entries; they do not fall back into the normal pool.
				if (hime.userLevel >= himestrong){
					if (overGuestLvCnt <= 5)
					{
						strongGuest.Add(hime);
					}
				}
				else{
					normalGuest.Add(hime);
				}
			}
			
			if (strongGuest.Count > 0) {
				int rand = 0;
				var findShow = strongGuest.FindAll(obj =>
				{
					return obj.point > 0;
				});
				
				if (findShow.Count > 0) {
					rand = UnityEngine.Random.Range(0, findShow.Count);
					// Rank 999 is above any normal guest's maximum of 499, so the chosen strong
					// guest always sorts first. Guests with points are preferred; if none have
					// points, any strong guest is drawn.
					serialList.Add(new SerialFriendInfo(999, findShow[rand]));
				}
				else {
					rand = UnityEngine.Random.Range(0, strongGuest.Count);
					serialList.Add(new SerialFriendInfo(999, strongGuest[rand]));
				}
			}
			


			//n経過の抽選
            ulong getTime = CalcComponent.ChangeUnixTime(CalcComponent.ChangeDateTimeJST(DataManager.GetNowUnixTime()));
            // The cut-off is 14 days before now, in milliseconds, so getTime and lastLoginDate are
            // treated as millisecond Unix times.
            ulong getDayTime = getTime - (ulong)(new TimeSpan(14, 0, 0, 0)).TotalMilliseconds;
			SerialFriendInfo serialInfo = null;
			
			foreach (var hime in normalGuest){
				serialInfo = new SerialFriendInfo(0, hime);
				
                // Recent guests with points rank 300 to 499, and recent guests without points rank
                // 0 to 299. The rest get a negative rank from int.MinValue to -2, so they are
                // picked only after every recent guest.
                if (hime.lastLoginDate > getDayTime){
					//n日以内なら手持ちのガチャpを参照
					if (hime.point > 0){
						serialInfo.serialNo = UnityEngine.Random.Range(300, 500);
					}
					else{
						serialInfo.serialNo = UnityEngine.Random.Range(0, 300);
					}
				}
				//その他の場合は抽選外
				else{
					serialInfo.serialNo = UnityEngine.Random.Range(int.MinValue, -1);
				}
				serialList.Add(serialInfo);
			}
			
			//番号順に順位付け(大きい方から取出す)
			serialList.Sort(( sf1,  sf2) =>
			{
				// Uses CompareTo instead of subtraction because ranks reach down near
				// int.MinValue, where a difference would overflow.
				return sf2.serialNo.CompareTo(sf1.serialNo);
			});
			
			//人気(serialNo)の高い順に、追加する
			//順位を取り込む
			List<int> selectRank = new List<int>();
			
			List<int> selectHimeId = new List<int>();
			
			//同じ姫が重複しないようにチェック
			for (int i = 0; i < serialList.Count; i++) {
				// First pass keeps the highest-ranked guest for each character id (status.id),
				// skips later guests with the same character and stops at max.
				if (selectHimeId.Exists(id =>
				{
					return id == serialList[i].hime.status.id;
				}))
				{
					continue;
				}
				selectHimeId.Add(serialList[i].hime.status.id);
				
				selectRank.Add(i);
				
				if (max <= selectRank.Count) {
					break;
				}
			}
			
			//選ばれた数がmaxに満たない場合は再走査する
			if (max > selectRank.Count)
			{
				// Runs only when there were too few distinct characters, adding the skipped
				// duplicates in rank order until max is reached or the list runs out.
				for (int i = 0; i < serialList.Count; i++)
				{
					//選択済みなら飛ばす
					if (selectRank.Exists(index =>
					{
						return index == i;
					}))
					{
						continue;
					}
					selectRank.Add(i);
					
					if (max <= selectRank.Count)
					{
						break;
					}
				}
			}
			
			//構築
			for (int i = 0; i < selectRank.Count; i++)
			{
				// Cells are created in selection order: rank order for the first-pass picks,
				// followed by any second-pass picks.
				var cell = CreateFriendCell(serialList[selectRank[i]].hime, questManager.OnFriendCell, questManager.OnIconLongPressFriend);
				_dragArea.CellAdd(cell);
			}
		}
	}

	/// <summary>
	/// Coroutine that rebuilds the list, yielding one frame at a time until either getFriends
	/// callback has run. When the data comes from the cache, the callback runs synchronously and
	/// the loop ends at once.
	/// </summary>
	public IEnumerator SetFriend()
	{
		bool isGet = false;
		
		getFriends(
			(himeList) => {
				SetActive(true);
				
			_dragArea.ListClear();

			// Friends are added before guests. GetFollowsList returns null for an empty cache,
			// which SetFriendRandom treats as nothing to add.
			SetFriendRandom(GetFollowsList(), GameDefine.QUEST_FRIEND_LIST_MAX);
			
			SetGuestRandom(himeList.guests, GameDefine.QUEST_GUEST_LIST_MAX);
				
			_dragArea.SetDefaultDragPanel();
				
			// The initial order is ascending last login date, independent of _sortType.
			_dragArea.Sort = (x, y) =>
			{
				FriendInfoCell cell_x = (FriendInfoCell)x;
				FriendInfoCell cell_y = (FriendInfoCell)y;

				return cell_x.Status.lastLoginDate.CompareTo(cell_y.Status.lastLoginDate);
			};
			
			StartCoroutine(_dragArea.StartSort());
			
			_dragArea.SetInitialize();
			
			isGet = true;
		},
			(errorInfo) => {
			// On error the list is left empty, but the drag area is still initialised and the wait
			// still ends.
			SetActive(true);
				
			_dragArea.ListClear();
				
			_dragArea.SetDefaultDragPanel();
				
			_dragArea.SetInitialize();

			isGet = true;
		});

		while(!isGet)
		{
			yield return 0;
		}
	}
	
	private FriendInfoCell CreateFriendCell(IGuestHimeStatus status, Action<CommonCellBase> c, Action<PrincessIconController> longIconPress)
	{
		// Instantiates the quest manager's cell prefab, which must carry a FriendInfoCell
		// component, and wires the tap and long-press callbacks through SetUp.
		var g = (GameObject)Instantiate(questManager.friendCellPrefab);
		var cell = g.GetComponent<FriendInfoCell>();

		cell.SetUp(status, c, longIconPress);

		return cell;
	}
	
	/// <summary>
	/// フレンドを取得する。
	/// </summary>
	/// <param name="onSuccess">On success.</param>
	/// <param name="onError">On error.</param>
	private void getFriends(Action<GuestHimeListDto> onSuccess, Action<SgApiErrorInfo> onError)
	{
		// Fetches guests from the server when the cache is empty or holds fewer than
		// QUEST_GUEST_LIST_MAX guests. Otherwise, once the tutorial is over, it fetches follows
		// when none are cached and passes the cached guest list on success. In every other case it
		// calls onSuccess synchronously with the cached data.
		var friends = (GuestHimeListDto)CacheManager.Instance.Get(CacheManager.CacheKey.GUEST);

		var follows = TutorialManager.IsTutorialEnd
			? (FriendsStatus)CacheManager.Instance.Get(CacheManager.CacheKey.FRIENDS)
				: null;

		if (friends == null || friends.guests == null || friends.guests.Count < GameDefine.QUEST_GUEST_LIST_MAX) {
			DebugManager.DrawDebugMessageBox("connecting server.....", 1f);
			UchihimeGameService.Instance.GetGuestHimeList(
				dto => 
				{
					onSuccess(dto);
				},
				errorInfo => 
				{
					onError(errorInfo);
						});
		}
		else if (TutorialManager.IsTutorialEnd && follows == null) {
			UchihimeGameService.Instance.GetFollows(
				dto =>
				{
					follows = dto;
					onSuccess(friends);
				},
				errorInfo => 
				{
					onError(errorInfo);
				});
		}
		else {
			onSuccess(friends);
		}
	}

	/// <summary>
	/// 追加済みのフレンド一覧を取得します
	/// </summary>
	/// <returns>The follows list.</returns>
	private List<GuestHimeStatus> GetFollowsList()
	{
		// Returns null rather than an empty list when the cache holds no friends.
		var friends = (FriendsStatus)CacheManager.Instance.Get(CacheManager.CacheKey.FRIENDS);
		if (friends == null || friends.friends.Count == 0) {
			return null;
		}
		
		return friends.friends;
	}
	
	/// <summary>
	/// クエスト上の友達チュートリアルを表示します。
	/// </summary>
	private void ExecuteTutorial()
	{
		//画面を表示させる
		SetActive(true);
		//ヘッダを表示させない
		questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(Localize.Get("quest_friend_title"), HomeHeaderButton.LeftType.NONE, null, HomeHeaderButton.RightType.NONE, null);
		//フッターを隠す
		questManager.GetHomeSceneManager().GetFooterComponent().SetBlack(HomeFooterTab.TabType.NONE);

		// Both tutorial steps show the same line at the same position with an empty end action.
		// Other tutorial states show only the bare screen, with the header buttons removed and the
		// footer blacked out.
		if (TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_1)
		{
			CommonTextSpeak comTextSpeak = CommonTextSpeak.OpenTalk(gameObject, Localize.Get("tutorial_stage_select_1c"), CommonTextSpeak.SkipBtnLocation.Default, GameDefine.HimeVoiceType.NONE , "main");
			
			comTextSpeak.transform.localPosition = new Vector3(0f, -200f, -75f);
			
			comTextSpeak.endAction = () =>
			{
			};			
		}
		else if (TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_2)
		{
			CommonTextSpeak comTextSpeak = CommonTextSpeak.OpenTalk(gameObject, Localize.Get("tutorial_stage_select_1c"), CommonTextSpeak.SkipBtnLocation.Default, GameDefine.HimeVoiceType.NONE , "main");
			
			comTextSpeak.transform.localPosition = new Vector3(0f, -200f, -75f);
			
			comTextSpeak.endAction = () =>
			{
			};
		}
	}

	/// <summary>
	/// ソート変更時に女の子情報の更新を行います
	/// </summary>
	/// <param name="sortType">Sort type.</param>
	private void UpdateCellsSortInfo(SortType sortType)
	{
		// Converts the static _sortType, not the parameter, for every cell; sorts that map to NONE
		// leave the icons unchanged.
		if (_dragArea != null) {
			foreach (FriendInfoCell cell in _dragArea.GetCellList()) {
				var convertIconMode = ConvertSortTypeToIconMode(_sortType);
				if (convertIconMode != PrincessIconController.IconMode.NONE) {
					cell.UpdateHimeIconBySort(cell.Work, convertIconMode);
				}
			}
		}
	}

	/// <summary>
	/// ソートタイプを女の子アイコンのモードに変換します。
	/// </summary>
	/// <returns>The convert mode.</returns>
	/// <param name="himeListSortType">Hime list sort type.</param>
	public PrincessIconController.IconMode ConvertSortTypeToIconMode(SortType himeListSortType){
		var convertIconMode = PrincessIconController.IconMode.NONE;
		
		switch(himeListSortType){
		// ATTR shows level on the icons, like LV, and the sorts with no matching stat show no
		// special mode.
		case SortType.NONE:
		case SortType.DEFAULT:
		case SortType.FRIEND:
		case SortType.USERLV:
		case SortType.PLAYTIME:
			convertIconMode = PrincessIconController.IconMode.NONE;
			break;
		case SortType.LV:
			convertIconMode = PrincessIconController.IconMode.LV;
			break;
		case SortType.STR:
			convertIconMode = PrincessIconController.IconMode.STR;
			break;
		case SortType.HP:
			convertIconMode = PrincessIconController.IconMode.HP;
			break;
		case SortType.ATTR:
			convertIconMode = PrincessIconController.IconMode.LV;
			break;
		}
		return convertIconMode;
	}
	
	private void DebugGuestList(List<GuestHimeStatus> guest, List<GuestHimeStatus> selectGuest , List<int> himeId, int strongLevel)
	{
	}
}
