using UnityEngine;
using System;
using TalsaRa;


	/// <summary>
	/// ミッションのセル
	/// </summary>
	[Serializable]
	public class MissionVirtualCell : ListVirtualCellBase
	{
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="data">ミッションのデータ</param>
		/// <param name="missionType">通常ミッションorデイリーミッションorスペシャルミッション</param>
		/// <param name="index">位置</param>
		public MissionVirtualCell(MissionInfoDto data, GameDefine.MissionType missionType, int index)
		{
			// The public SetupData runs the same state setup when an existing cell is given new
			// data.
			this.SetupData(data, missionType, index);
		}

		/// <summary>
		/// ミッションタイプ
		/// </summary>
		public GameDefine.MissionType MissionType { get; private set; }

		/// <summary>
		/// ミッション情報
		/// </summary>
		public MissionInfoDto Data { get; private set; }

		/// <summary>
		/// クリアしているかどうか（ミッションの報酬は未確認）
		/// </summary>
		/// <value><c>true</c> if is cleared; otherwise, <c>false</c>.</value>
		public bool IsCleared { get; private set; }
		
		/// <summary>
		/// 報酬受け取ったか
		/// </summary>
		/// <value><c>true</c> if is got reward; otherwise, <c>false</c>.</value>
		public bool IsGotReward { get; private set; }

		/// <summary>
		/// 初期データにセットアップ
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="missionType">Mission type.</param>
		/// <param name="index">Index.</param>
		public void SetupData(MissionInfoDto data, GameDefine.MissionType missionType, int index)
		{
			this.Data = data;
			this.Index = index;
			this.MissionType = missionType;

			// Data must be assigned first and not be null, because its id selects the history
			// entry that sets both flags.
			UpdateMissionInfo(this.Data.id);

		}
		
		/// <summary>
		/// ミッションの状態を更新
		/// </summary>
		/// <param name="missionID">Mission ID.</param>
		private void UpdateMissionInfo(int missionID)
		{
			// The first history entry with a matching id decides the state; later entries with the
			// same id are not looked at.
			var history = DataManager.GetUserStatus().missionHistory.Find(obj => { return obj.id == missionID; });

			if (history == null)
			{
				//履歴が無ければ未クリア
				IsCleared = false;
				IsGotReward = false;
				return;
			}
			
			// Status is compared exactly against the enum member's name, so any other spelling or
			// case counts as not cleared.
			if (history.status.Equals(GameDefine.MissionHistoryStatusType.CLEARED.ToString()))
			{
				//ミッションクリア状態に更新
				IsCleared = true;
				IsGotReward = false;
			}
			else if (history.status.Equals(GameDefine.MissionHistoryStatusType.RECEIVED.ToString()))
			{
				//ミッションクリアかつ報酬受け取り済み
				IsCleared = true;
				IsGotReward = true;
			}
			else
			{
				// An unrecognised status is treated the same as having no history.
				IsCleared = false;
				IsGotReward = false;
			}
		}
	}
