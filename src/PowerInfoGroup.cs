/*
 * Looks up a daily info entry for a screen place and shows it in one window that this component
 * holds in _cw. Both check methods feed the same coroutine. The coroutine closes any open window,
 * clears the stamp flag for stamp entries and records the entry id in the local user data. It then
 * creates the new window and opens it after a short delay.
 */
using UnityEngine;
using System.Collections;

public class PowerInfoGroup : MonoBehaviour 
{	
	
	//表示場所
	public enum PowerInfoPlace {
		HOME 	=	0	,	//ホーム画面上にあるお知らせマーク
		QUEST	=	1	,	//クエスト選択画面上にあるお知らせマーク
		LEAGUE	=	2	,	//ランキングクエスト選択画面上にあるお知らせマーク
		PARTY	=	3	,	//パーティ編成画面上にあるお知らせマーク
		SHOP	=	4	,	//ショップ画面上にあるお知らせマーク
		GACHA	=	5	,	//ガチャ画面上にあるお知らせマーク
		FRIEND	=	6	,	//フレンド画面上にあるお知らせマーク
		ALL		=	7		//すべての場所にあるお知らせマーク
	}
	//情報のタイプ
	public enum PowerInfoType {
		NONE			=	0	,	//この情報は判定しない
		IN_APP			=	1	,	//InAppWebViewで表示する
		EXTERNAL		=	2	,	//ブラウザで表示する
		LANRORIO_STAMP		=	3	,	//アメーバONEスタンプをいただける
		OTEHR_STAMP		=	4	,	//他のスタンプGetメッセージ
	}

	private PowerInfoWindow _cw;
	/// <summary>
	/// Powerの情報を含んでいるか確認する
	/// </summary>
	public void CheckPowerInfo(PowerInfoPlace place)
	{
		DailyPowerInfoDto powerInfo = DataManager.GetDailyPowerInfo(place);
		if ( powerInfo == null) {	return;		}
		StartCoroutine (_showInfo (powerInfo));

	}

	public void CheckPowerInfoStamp(PowerInfoPlace showPlace)
	{
		DailyPowerInfoDto _dailyPowerInfo = DataManager.GetDailyPowerInfoSpecifyType (showPlace, PowerInfoType.LANRORIO_STAMP);
		if (_dailyPowerInfo == null) {
			return;
		}
		StartCoroutine (_showInfo (_dailyPowerInfo));
	}

	IEnumerator _showInfo(DailyPowerInfoDto powerInfo)
	{
		var _info = powerInfo;
		// Closing first and waiting a frame keeps at most one window in _cw.
		if (_cw != null) {
			_cw.Close ();
			yield return 0;
		}
		_StampFlagCheck(_info.type);
		DataManager.GetLocalUserData ().SetPowerInfoList (_info.id);
		_cw = CommonWindowBase.Create<PowerInfoWindow>(gameObject);
		_cw.SetPowerInfo(_info);
		yield return new WaitForSeconds (0.6f);
		_cw.Open();
	}

	private void _StampFlagCheck(string infoType)
	{
		// The entry type arrives as a string, so it is matched against the enum member's name.
		if (infoType == PowerInfoType.LANRORIO_STAMP.ToString()) {
			DataManager.ResetDailyPowerInfoStampFlag ();
		}
	}





	
}
