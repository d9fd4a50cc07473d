/*
 * Fills one visible mission row from the virtual cell handed in by the list base class. The row
 * stores that cell, converts the mission's condition string to a condition type, and uses the
 * cleared and reward-received flags to show or hide the type mark, the cleared mark, the reward
 * prompt and the grey tint. A current/max progress counter is laid out right to left from the max
 * label, and the current value is read from the mission history. The first reward item appears
 * either as a sprite icon or as a princess icon spawned under a parent whose old children are
 * destroyed on each refresh.
 */
using UnityEngine;
using System;
using TalsaRa;
using Holoville.HOTween;


	/// <summary>
	/// ミッションのセル表示
	/// </summary>
	public class MissionRealCell : ListRealCellBase
	{
		#region -------- SerializeField -------------------------------------------------------

		[SerializeField]
		private UISprite backgroundSprite; //背景
		[SerializeField]
		private UISprite typeSprite; //通常ミッションなど
		[SerializeField]
		private UISprite newSprite; //未読
		[SerializeField]
		private UISprite clearedSprite; //クリア済報酬取得済み
		[SerializeField]
		private UISprite rewardSprite; //報酬受け取れる
		[SerializeField]
		private UILabel rewardInfoLabel; //報酬受け取れるがテキスト
		[SerializeField]
		private UILabel msgLabel; //タイトル
		[SerializeField]
		private UISprite conditionTypeMarkSprite; //アイコン
		[SerializeField]
		private GameObject stepContainer; //ステップ用のコンテナ
		[SerializeField]
		private UILabel curretnStepLabel; //現在のステップ数
		[SerializeField]
		private UILabel maxStepLabel; //最終到達点
		[SerializeField]
		private UISprite stepBackgroundSprite; //現在ステップの背景
		[SerializeField]
		private UISprite itemIconSprite; //アイテムアイコン
		[SerializeField]
		private GameObject itemCountContainer; //アイテム数表示コンテナ
		[SerializeField]
		private UILabel itemCountLabel; //アイテム数
        [SerializeField]
        private UISprite itemCountBackgroundSprite;
        [SerializeField]
        private GameObject princessIconParent;
        private PrincessIconController princessIcon;
        [SerializeField]
        private UISprite rewardedMaskSprite; //報酬済みのマスクスプライト

		/// <summary>
		/// Created on the first refresh and reused on every later one, so a recycled row keeps a
		/// single looping fade instead of stacking new tweens; it is killed in OnDestroy.
		/// </summary>
		private Tweener rewardInfoLabelTween; //受け取れる報酬テキスト　Tween

		#endregion

		/// <summary>
		/// The virtual cell last bound by UpdateCellView. The accessors below read through it, so
		/// they need a prior refresh.
		/// </summary>
		private MissionVirtualCell _cell;

		public bool IsCleared()
		{
			return _cell.IsCleared;
		}
		
		public bool IsGotReward()
		{
			return _cell.IsGotReward;
		}
		
		public MissionInfoDto Data()
		{
			return _cell.Data;
		}

		public GameDefine.MissionType MissionType()
		{
			return _cell.MissionType;
		}

		/// <summary>
		/// Rebinds this recycled row to new data. A cell with null Data hides the whole row and
		/// returns before any widget is touched. Otherwise the row is activated partway through,
		/// once the title and tints are set.
		/// </summary>
		protected override void UpdateCellView(ListVirtualCellBase newCellData)
		{
			var cell = newCellData as MissionVirtualCell;
			this._cell = cell;

			if (_cell.Data == null)
			{
				this.gameObject.SetActive(false);
				return;
			}

			_cell.SetupData(_cell.Data, _cell.MissionType, _cell.Index);

			var missionInfo = _cell.Data;

			// The condition arrives as a string and is converted once here; both the panel colour
			// and the step counter branch on this value.
			GameDefine.MissionConditionType conditionType = GameDefine.MissionConditionTypeWithString(missionInfo.missionConditionType);

			//背景スプライトを条件によって変える
			backgroundSprite.spriteName = this.GetConditionTypeBackgroundSpriteName(conditionType);

			//タイプを指定してあげる
			switch (_cell.MissionType)
			{
			case GameDefine.MissionType.NORMAL:
				typeSprite.enabled = false;
				break;
			case GameDefine.MissionType.DAILY:
				typeSprite.enabled = true;
				typeSprite.spriteName = "mission_day_mark";
				typeSprite.MakePixelPerfect();
				break;
			case GameDefine.MissionType.SPECIAL:
				typeSprite.enabled = true;
				typeSprite.spriteName = "mission_sp_mark";
				typeSprite.MakePixelPerfect();
				break;
			default:
				typeSprite.enabled = false;
				break;
			}

			//クリア済みで報酬受け取り済みの場合はタイプにグレーをかける
			typeSprite.color = (IsCleared() && IsGotReward()) ? Color.grey : Color.white;

			//クリアずみで報酬受け取り済みの場合はクリア済みスプライトを表示する
			clearedSprite.gameObject.SetActive (IsCleared () && IsGotReward ());

			//報酬を受け取れる場合は表示する
			rewardSprite.enabled = (IsCleared() && !IsGotReward()) ? true : false;
			// The prompt sprite and text appear only in the cleared-but-unclaimed state; the other
			// three flag combinations hide them.
			rewardInfoLabel.enabled = (IsCleared () && !IsGotReward ()) ? true : false;

			if (rewardInfoLabelTween == null) {
				// Fades alpha toward 0.1 over 0.75 s and back, looping forever (-1) in yoyo mode.
				// It is created whether or not the label is currently enabled.
				rewardInfoLabelTween = HOTween.To (rewardInfoLabel, 0.75f, new TweenParms ().Prop ("alpha", 0.1f).Loops (-1, LoopType.Yoyo).Ease (EaseType.EaseInQuad));
			}

			//ミッションのタイトル
			msgLabel.text = _cell.Data.title;

			//ミッション達成済み＆報酬受取済みならグレーにしてあげる
			msgLabel.effectColor = (IsCleared() && IsGotReward()) ? Color.grey : Color.white;

			this.gameObject.SetActive (true);

			//新着かどうか
			UpdateNewIcon();

			//アイコン
			conditionTypeMarkSprite.spriteName = missionInfo.ConditionTypeMarkSpriteName;

			// The step counter is only for uncleared missions; cleared ones hide it in the else
			// branch.
			if (!IsCleared())
			{
				stepContainer.SetActive(true);

				//ミッションの条件によって表示するか決める
				switch (conditionType)
				{
				// These condition types hide the counter whatever their target value is.
				case GameDefine.MissionConditionType.QUEST_CLEAR:
				case GameDefine.MissionConditionType.VERSION_UP:
				case GameDefine.MissionConditionType.PRINCE_LV:
				case GameDefine.MissionConditionType.CROWN:
				case GameDefine.MissionConditionType.COMBO:
					stepContainer.SetActive(false);
					break;
				default:
					// A target value of zero or less leaves nothing to count, so the container is
					// hidden.
					if (missionInfo.value > 0)
					{
						stepContainer.SetActive(true);

						//ミッションの現在ステップ
						var history = DataManager.GetMissionHistory().Find(obj => { return obj.id == missionInfo.id; });
						curretnStepLabel.text = history != null ? history.stateValue.ToString() : "0";

						//最終到達地点
						maxStepLabel.text = missionInfo.value.ToString();
						
						//スラッシュの位置を変えてあげる
						var slash = stepContainer.transform.FindChild("Slash").gameObject;
						// Layout runs right to left from the max label. Example: max label at
						// x=100 with width 30 puts the slash at 65, and the current label then
						// goes 5 further left at 60.
						var slashX = maxStepLabel.transform.localPosition.x - maxStepLabel.width - 5;
						slash.transform.localPosition = new Vector3(slashX, slash.transform.localPosition.y);
						
						//現在ステップの位置を変えてあげる
						curretnStepLabel.transform.localPosition = new Vector3(slash.transform.localPosition.x-5, curretnStepLabel.transform.localPosition.y);

						
						//ステップ部分の幅を変える
						stepBackgroundSprite.width = (int)(curretnStepLabel.width + Mathf.Abs(curretnStepLabel.transform.localPosition.x) + 4);
					}
					else
					{
						stepContainer.SetActive(false);
					}
					break;
				}
			}
			else
			{
				stepContainer.SetActive(false);
			}

			//アイテムオブジェクトに設定

            foreach (Transform child in this.princessIconParent.transform) {
                 GameObject.Destroy(child.gameObject);
            }
			if (missionInfo.itemData != null && missionInfo.itemData.Count > 0)
			{
				// Only the first reward item is displayed; any further entries in the list are not
				// shown by this row.
				var itemData = missionInfo.itemData[0];

				//姫の場合はアイコンを生成
				if (itemData.type != GameDefine.ItemType.HIME)
				{
					itemIconSprite.spriteName = itemData.IconSpriteName;
					itemIconSprite.enabled = true;
                    this.princessIconParent.SetActive (false);
				}
				else
				{
					// A princess reward gets a full icon built under the parent at 64x64 and depth
					// 20, with its collider disabled so the icon itself does not receive taps.
					itemIconSprite.enabled = false;
                    this.princessIconParent.SetActive(true);
                    this.princessIcon = PrincessIconController.CreateFull(this.princessIconParent, new HimeWork(itemData.id, HimeWork.IdType.HIME, null), PrincessIconController.IconMode.LV, true);
                    this.princessIcon.IconSize = new Vector2(64, 64);
                    this.princessIcon.GetComponent<BoxCollider>().enabled = false;
                    this.princessIcon.SetDepth(20);
				}

				// A count is shown only when it is positive. The count background is the label
				// width plus 19, so a label 30 wide gives a background 49 wide.
				if (itemData.num > 0)
				{
					itemCountLabel.text = itemData.num.ToString();
					itemCountBackgroundSprite.width = itemCountLabel.width + 19;
					itemCountContainer.gameObject.SetActive(true);
				}
				else
				{
					itemCountContainer.gameObject.SetActive(false);
				}
			}
			else
			{
				itemIconSprite.enabled = false;
				this.princessIconParent.SetActive(false);
				itemCountContainer.gameObject.SetActive(false);
			}
            // The mask is shown only when the mission is both cleared and claimed, the same
            // condition as the grey tint and the cleared sprite above.
            this.rewardedMaskSprite.gameObject.SetActive(IsGotReward() && IsCleared() ? true : false);
        }

        private void OnDestroy()
        {
			if (rewardInfoLabelTween != null) {
				rewardInfoLabelTween.Kill ();
			}
        }

        /// <summary>
        /// Hides NEW when the local user data records this mission id as read, or when the mission
        /// is cleared. With no local user data the mission counts as unread unless cleared. Data()
        /// needs a bound cell.
        /// </summary>
        public void UpdateNewIcon()
        {
            //未読の場合は「NEW」を表示
            if ((DataManager.GetLocalUserData() != null && DataManager.GetLocalUserData().IsReadMissionId(this.Data().id)) || this.IsCleared())
            {
                this.newSprite.enabled = false;
            }
            else
            {
                this.newSprite.enabled = true;
            }
        }

        /// <summary>
        /// Stores the tap handler on the base class, separately from data binding.
        /// </summary>
        public void SetUp(Action<ListRealCellBase> clickAction)
        {
            this.ClickAction = clickAction;
        }

        /// <summary>
        /// Maps a condition type to a panel sprite name. PERFECT, COMBO, RARE_BOSS, QUEST_CLEAR and
        /// any unlisted type all get the gold panel.
        /// </summary>
        private string GetConditionTypeBackgroundSpriteName(GameDefine.MissionConditionType type)
        {
            switch (type)
            {
                //金パネル
                case GameDefine.MissionConditionType.PERFECT:
                case GameDefine.MissionConditionType.COMBO:
                case GameDefine.MissionConditionType.RARE_BOSS:
                case GameDefine.MissionConditionType.QUEST_CLEAR:
                    return "mission_panel_gold";
                //青パネル
                case GameDefine.MissionConditionType.PRINCESS_LEVELUP:
                case GameDefine.MissionConditionType.PRINCESS_EVOLUTION_N2:
                case GameDefine.MissionConditionType.PRINCESS_EVOLUTION_N3:
                case GameDefine.MissionConditionType.PRINCESS_EVOLUTION_R2:
                case GameDefine.MissionConditionType.PRINCESS_EVOLUTION_R3:
                case GameDefine.MissionConditionType.PRINCESS_EVOLUTION_HR2:
                case GameDefine.MissionConditionType.PRINCESS_EVOLUTION_HR3:
                case GameDefine.MissionConditionType.PRINCESS_EVOLUTION_SR2:
                case GameDefine.MissionConditionType.PRINCESS_EVOLUTION_SR3:
                case GameDefine.MissionConditionType.PICTORIAL_BOOK:
                    return "mission_panel_blue";
                //緑パネル
                case GameDefine.MissionConditionType.TOTAL_LOGIN:
                case GameDefine.MissionConditionType.CONTINUE_LOGIN:
                case GameDefine.MissionConditionType.VERSION_UP:
                case GameDefine.MissionConditionType.PRINCE_LV:
                    return "mission_panel_green";
                //紫パネル
                case GameDefine.MissionConditionType.SCORE:
                    return "mission_panel_purple";
                //赤パネル
                case GameDefine.MissionConditionType.CROWN:
                    return "mission_panel_red";
                //default
                default:
                    return "mission_panel_gold";
            }
        }
    }
