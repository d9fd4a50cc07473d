/*
 * Builds and runs the gacha top screen inside the home scene. On enable it checks that the
 * required master entries exist, then either lays out a scrollable list or switches to a tutorial
 * layout driven by a coroutine. The list holds beginner, step-up, sheet and normal entries plus
 * the fixed star and point groups, sorted by displayOrder. The purchase buttons share one path:
 * tap sound, the manager's CheckGachaCost, SetInfo storing the chosen gacha in
 * _gachaId/_gachaInfo, a confirmation window, a currency check, then GachaDo, whose success result
 * SwitchAnimation passes to a newly built GachaExecuteDisplay. SetInfo must run before
 * CheckEnoughMoney, GetNowUserPossession, IsUseStarGachaCommon or GachaDo, because they all read
 * _gachaInfo. _drag is disabled while a window is open and re-enabled by OnConfirmClose; the
 * static _previousDoneCachaID lets the screen scroll back to the last drawn gacha when it reopens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャ
/// </summary>
public class GachaDisplay2 : DisplayBase {

	// ================ Define ================

	/// <summary> 開幕ヒメ人数 </summary>
	public static int MaxPointGachaCostCount = 10;

	/// <summary> ポイントガチャ回数 </summary>
	public static int MaxPointGachaGetCount = 10;

	/// <summary> 金ガチャ回数 </summary>
	public static int MaxStarGachaCostCount = 10;

	/// <summary> 金ガチャ所得数 </summary>
	public static int MaxStarGachaGetCount = 11;

	/// <summary> 頭部領域サイズ </summary>
	public const float HEADER_AREA_SIZE = 200.0f;

	/// <summary> 足部領域サイズ </summary>
	public const float FOOTER_AREA_SIZE = 140.0f;

	// ================ 変数 ================

	/// <summary> 前回実行したガチャID </summary>
	private static int _previousDoneCachaID;

	/// <summary> GachaMoneyPlate移動オフセット </summary>
	public float HeaderHeight = 200f;
	/// <summary>
	/// Bottom margin used with HeaderHeight in InitGachaGroupPosition only. It sets the lowest
	/// layout edge at -manualHeight/2 + footerHeight, e.g. 1136 gives -568 + 150 = -418.
	/// </summary>
	public float footerHeight = 150f;
	
	/// <summary> GachaGroup[0 ~ N] 位置調整 </summary>
	public float[] groupHeightArr = { 300, 200, 100, 100 };
	
	/// <summary> ノーマルガチャ実行プレハブ </summary>
	public GachaExecuteDisplay _executeDisplayPrefab;

	/// <summary> ヒメチェンガチャ実行プレハブ </summary>
	public GachaHimeChangeAnimation _gachaHimeChangeAnimationPrefab;

	/// <summary> 前面UI </summary>
	[SerializeField]
	private GameObject _gachaUIPregroundObject2;
	
	/// <summary> 星ガチャ、宝箱UI物コモン </summary>
	[SerializeField]
	private GameObject _starPlateCommmonObject;
	
	/// <summary> 星ガチャ、宝箱UI物チュートリアル </summary>
	[SerializeField]
	private GameObject _starPlateTutorialObject;
	
	/// <summary> 星ガチャ、宝箱UI物チュートリアル </summary>
	[SerializeField]
	private GameObject _starButtonTutorialObject;
	
	/// <summary> 星ガチャ、宝箱UIのパネル(コモン) </summary>
	[SerializeField]
	private GameObject _pointPlateObject;
	
	/// <summary> 星ガチャ、宝箱UIのパネル </summary>
	[SerializeField]
	private GameObject _starPlateObject;

	/// <summary> 星ガチャのポイント表示部分 </summary>
	[SerializeField]
	private GameObject _starPointObject;

	/// <summary> 星ガチャボタン </summary>
	[SerializeField]
	private GameObject _starButtonObject;
	
	/// <summary> 星ガチャ10ボタン </summary>
	[SerializeField]
	private GameObject _starButton10Object;
	
	/// <summary> 宝箱ボタン </summary>
	[SerializeField]
	private GameObject _pointButtonObject;

	/// <summary> 宝箱10ボタン </summary>
	[SerializeField]
	private GameObject _pointButton10Object;

	/// <summary> バナー </summary>
	[SerializeField]
	private HomeTopBannerCell _bannerObject;

	/// <summary> バナー画像 </summary>
	[SerializeField]
	private UITexture _bannerTexture;

	/// <summary> メダルガチャ10回数 </summary>
	[SerializeField]
	private UILabel _pointBtnGacha10Count;

	/// <summary> メダルガチャボタンの値段 </summary>
	[SerializeField]
	private UILabel _pointGachaPoint;

	/// <summary> 星ガチャボタンのアイコン </summary>
	[SerializeField]
	private UISprite _starrGachaMoneyIcon;

	/// <summary> 星ガチャ10ボタンのアイコン </summary>
	[SerializeField]
	private UISprite _starGacha10MoneyIcon;

	/// <summary> はじめてのガチャボタンのアイコン </summary>
	[SerializeField]
	private UISprite _beginnerGachaIcon;

	/// <summary> 星ガチャの残り回数 </summary>
	[SerializeField]
	private UILabel _beginnerGachaLeftTimesLabel;
	
	/// <summary> 初めてのガチャUI </summary>
	[SerializeField]
	private GachaBtnInfo _beginnerGachaInfo;
	
	/// <summary> (仕様変更前)星ガチャUI </summary>
	[SerializeField]
	private GachaBtnInfo _orignalStarGachaInfo;
	
	/// <summary> 星ガチャUI </summary>
	[SerializeField]
	private GachaBtnInfo _starGachaInfo;

	/// <summary> 星ガチャ10UI </summary>
	[SerializeField]
	private GachaBtnInfo _starGacha10Info;

	/// <summary> メダルガチャUI </summary>
	[SerializeField]
	private GachaBtnInfo _pointGachaInfo;

	/// <summary> メダルガチャ10UI </summary>
	[SerializeField]
	private GachaBtnInfo _pointGacha10Info;
	
	// ガチャ一つづつをグループ化したオブジェクト郡
	public Transform[] groupArr;

	// 欠けピースガチャのステップアップガチャをまとめたオブジェクト
	public List<GachaStepItem> gachaStepList;

	// 欠けピースガチャのステップアップガチャをまとめたオブジェクト
	public List<GachaSheetItem> gachaSheetList;

	/// <summary>インセンティブウォール広告バナー</summary>
	[SerializeField]
	private GameObject _incentiveWallBtn;

	/// <summary>インセンティブウォール広告　文言</summary>
	[SerializeField]
	private UILabel _incentiveWallDetailLabel;

	/// <summary>アプリ広告獲得可能数表示ラベル</summary>
	[SerializeField]
	private UILabel _incentiveWallBadgeLabel;

	/// <summary>アプリ広告獲得可能数表示背景スプライト</summary>
	[SerializeField]
	private UISprite _incentiveWallBadgeSprite;

	/// <summary>CARSDKボタン</summary>
	[SerializeField]
	private GameObject _carsdkBtn;

	/// <summary> 各ガチャのスクロール位置情報 </summary>
	private List<GachaDisplayScrollInfo> gachaAreaInfoList;

	/// <summary> ホーム画面管理 </summary>
	private HomeSceneManager _manager;

	/// <summary> 実行するガチャID </summary>
	private int _gachaId;

	/// <summary> 実行するガチャ情報 </summary>
	private IGachaInfo _gachaInfo;

	/// <summary> メダルガチャ回数 </summary>
	private int pointGachaCount;

	/// <summary> はじめてのガチャ実行回数 </summary>
	private int beginnerGachaTimes;

	/// <summary> はじめてのガチャ上限回数 </summary>
	private int beginnerLimitTimes;

	/// <summary> インセンティブウォールURL </summary>
	private string _incentiveWallURL;

	/// <summary> スクロール領域の高さ </summary>
	private float scrollHeight;

	/// <summary> ドラッグパネル </summary>
	private UISimpleDraggablePanel _drag;

	/// <summary> チュートリアルカーソル </summary>
	private TutorialCursor _tutorialCursor;

	/// <summary>
	/// Fixed master ids looked up through DataManager.GetGachaInfo. IsGachainfoValid requires the
	/// point, star and star-10 entries; OnRealMoneyGachaButton uses the tutorial id during the
	/// tutorial; the beginner id feeds the remaining-draw counter and the beginner button.
	/// </summary>
	private readonly int _gacha_point_id = 1;
	private readonly int _gacha_realmoney_id = 3;
	private readonly int _gacha_realmoney_10_id = 4;
	private readonly int _gacha_tutorial_id = 5;
	private readonly int _gacha_realmoney_beginner_id = 7;

	/// <summary> チュートリアル時のガチャボタン矢印オフセット </summary>
	private Vector3 tutorialGachaBtnArrowOffset = new Vector3(250f, -20f, -200f);

	// ================ Func ================

	/// <summary>
	/// ガチャID指定用
	/// </summary>
	public int InitGachaId { get; set; }

	/// <summary>
	/// チュートリアル時以外で、Debug 用
	/// </summary>
	[ContextMenu("Set GachaID To Next (for Debug)")]
	void Debug_SetInitGachaIDToNext()
	{
		// Context-menu helper that moves InitGachaId to the next entry of gachaAreaInfoList,
		// wrapping at the end, so the next enable scrolls there. It does nothing until
		// OnEnableStart has filled the list. With 3 entries and InitGachaId matching index 2, the
		// index becomes 3 % 3 = 0. With no match, or an id of 0, it starts from index 0 and lands
		// on entry 1.
		if ( gachaAreaInfoList != null && gachaAreaInfoList.Count > 0 ) {
			var _InitGachaIndex = 0;

			if ( InitGachaId > 0 ) {
				for( var i = 0 ; i < gachaAreaInfoList.Count ; ++i ) {
					if ( InitGachaId == gachaAreaInfoList[i].gachaID ) {
						_InitGachaIndex = i;
					}
				}
			}
			++_InitGachaIndex;
			_InitGachaIndex %= gachaAreaInfoList.Count;
			InitGachaId = gachaAreaInfoList[_InitGachaIndex].gachaID;
		}
	}

	/// <summary>
	/// 創
	/// </summary>
	public override void OnStart() {
		// Registers this display with the parent HomeSceneManager under GACHA_TOP and starts
		// hidden. Every later window, header, footer and display switch goes through the _manager
		// stored here, so this must run before the other handlers.
		_manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
		_manager.RegistDisplay(HomeSceneManager.DisplayState.GACHA_TOP, this);
		SetActive(false);
	}

	/// <summary>
	/// ポストが無効な場合に出すウィンドウ表示.
	/// </summary>
	private void OpenPostInValideGachaInfoWindow()
	{
		// Shown when IsGachainfoValid fails. Its single button disables its own collider so a
		// second tap is ignored, switches back to MYPAGE_TOP with a 1-second transition, then
		// closes the window.
		ConfirmWindow window = CommonWindowBase.Create<ConfirmWindow>(_manager.gameObject);
		window.MainText = Localize.Get("gacha_invalid_info_window");
		window.MainTextAlign = ConfirmWindow.Align.CENTER;
		window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (w)=> {
			w.SetButtonColliderEnable(false);
			_manager.SwitchDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP, 1f);
			w.Close();
		});
		window.Open();
	}
	
	/// <summary>
	/// はじめてのガチャの表示切り替え関数
	/// <param name="isShow">表示フラグ</param>
	/// </summary>
	public void ShowBeginnerGachaUI( bool isShow ){
		// UI位置調整
		if(isShow ){
			// Showing the beginner group (groupArr[0]) pushes groupArr[2] down to y=-905 and the
			// star plate to -190. Hiding it pulls them up to -738 and -25, closing a gap of 167
			// and 165 units respectively.
			groupArr[0].gameObject.SetActive(true);
			groupArr[2].transform.localPosition = new Vector3(0, -905, 0);
			_starPlateObject.transform.localPosition = new Vector3(0, -190, 0);
		} else {
			groupArr[0].gameObject.SetActive(false);
			groupArr[2].transform.localPosition = new Vector3(0, -738, 0);
			_starPlateObject.transform.localPosition = new Vector3(0, -25, 0);
		}
	}

	/// <summary>
	/// 開幕
	/// </summary>
	public override void OnEnableStart() {

		// Stops the whole enable when the point, star or star-10 entry is missing, because the
		// price and currency helpers later read those entries directly.
		if(!IsGachainfoValid()){
			OpenPostInValideGachaInfoWindow();
			return;
		}
		
		// Rebuilt on every enable. Each GachaDisplayScrollInfo holds a gacha id, its block height
		// and an offset (dragPos) used to choose the initial scroll position.
		if ( gachaAreaInfoList == null ) {
			gachaAreaInfoList = new List<GachaDisplayScrollInfo>();
		}
		gachaAreaInfoList.Clear();
		
		// uiRoot.manualHeight is the virtual screen height that all the scroll math below is based
		// on.
		UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(this.gameObject);
		
		SetActive(true);

		// The full scrollable list is built only after the tutorial. During the tutorial only the
		// star plate variants are swapped, and _drag is assigned only on this post-tutorial path.
		if ( TutorialManager.IsTutorialEnd ) {
			// はじめてのガチャ残り回数取得
			DataManager.Instance.GetGachaDrawCount(_gacha_realmoney_beginner_id, ref beginnerGachaTimes, ref beginnerLimitTimes);

			// The common star plate replaces the tutorial plate once the tutorial is over.
			_starPlateCommmonObject.SetActive(true);
			_starPlateTutorialObject.SetActive(false);

			// パネル自動スクロール
			Bounds pBounds = NGUIMath.CalculateRelativeWidgetBounds(this.transform);
			// パネル
			_drag = transform.FindChild("DragPanel").GetComponent<UISimpleDraggablePanel>();
			Debug.Log("Start  >> _drag.enabled = true");
			_drag.enabled = true;
			// initPos is the panel position that puts the list's top just under the header: half
			// the virtual height minus HEADER_AREA_SIZE. For example, manualHeight 1136 gives 568
			// - 200 = 368.
			if(_drag != null){
				// 初期座標
				float initPos = uiRoot.manualHeight * 0.5f - HEADER_AREA_SIZE;

				// 欠けピースガチャリスト初期化
				if(gachaStepList != null && gachaStepList.Count > 0){
					// Step items instantiated on a previous enable are destroyed before
					// rebuilding, so reopening the screen does not stack duplicates. When the list
					// is null or empty, a fresh list is created instead.
					for(int i = 0; i < gachaStepList.Count; i++){
						Destroy(gachaStepList[i].gameObject);
					}
					gachaStepList.Clear();
				} else {
					gachaStepList = new List<GachaStepItem>();
				}

				// スーパーステップアップシートガチャリスト初期化
				if(gachaSheetList != null && gachaSheetList.Count > 0){
					// The same teardown is done for sheet items created on the previous enable.
					for(int i = 0; i < gachaSheetList.Count; i++){
						Destroy(gachaSheetList[i].gameObject);
					}
					gachaSheetList.Clear();
				} else {
					gachaSheetList = new List<GachaSheetItem>();
				}

				// 欠けピースガチャ、スーパーステップアップシートガチャ、メダルガチャ、企業ガチャのSetData
				scrollHeight = 0.0f;
				// Each step or sheet entry below instantiates one copy of these Resources prefabs.
				GameObject stepGachaPrefab = (GameObject)Resources.Load("Shared/Prefabs/GachaStepItem");
				GameObject sheetGachaPrefab = (GameObject)Resources.Load("Shared/Prefabs/GachaSheetItem");

				// DEFAULT_1 and POINT are read with [0], so each of those types must return at
				// least one entry. The other types may return empty lists.
				List<IGachaInfo> beginnerGachaInfoList =
					DataManager.Instance._GetGachaInfo (GameDefine.DailyGachaType.BEGINNER);
				List<IGachaInfo> stepUpGachaInfoList = 
					DataManager.Instance._GetGachaInfo(GameDefine.DailyGachaType.STEP_UP);
				List<IGachaInfo> normalGachaInfoList =
					DataManager.Instance._GetGachaInfo(GameDefine.DailyGachaType.NORMAL);
				IGachaInfo starGachaInfo =
					DataManager.Instance._GetGachaInfo(GameDefine.DailyGachaType.DEFAULT_1)[0];
				IGachaInfo pointGachaInfo =
					DataManager.Instance._GetGachaInfo (GameDefine.DailyGachaType.POINT) [0];

				// Merges every entry and sorts ascending by displayOrder with a subtraction
				// comparator; List.Sort is not stable, so entries with equal displayOrder may swap
				// order. The sorted order is the top-to-bottom order of the list.
				List<IGachaInfo> returnList = new List<IGachaInfo>();
				returnList.AddRange(beginnerGachaInfoList);
				returnList.AddRange (stepUpGachaInfoList);
				returnList.AddRange(normalGachaInfoList);
				returnList.Add(starGachaInfo);
				returnList.Add(pointGachaInfo);

				// 並び替え
				returnList.Sort( (a, b) => {
					return a.displayOrder - b.displayOrder;
				});

				// These counters are used only to give instantiated objects distinct names, e.g.
				// stepGacha_1 and stepGacha_2.
				int stepGachaCount = 0;
				int sheetGachaCount = 0;
				
				// ガチャリストから作成
				for(int i = 0; i < returnList.Count; i++){
					// 金ガチャ
					if (returnList [i].id == starGachaInfo.id) {
						// 金ガチャのためステップアップガチャ要素はなし
						
						// 金ガチャはマスターの位置調整が負荷がかかるため　UIPosでガチャオブジェクトの位置などを調整
						groupArr[1].transform.localPosition = new Vector3(0, -scrollHeight, 0);
						// scrollHeight is the running top-down offset: each block is placed at
						// -scrollHeight, then scrollHeight grows by that block's height.
						scrollHeight += groupHeightArr[1];
						// Star single and star 10 share one group, so both ids get the same block
						// and the same dragPos at its center. Starting from scrollHeight 0 with
						// groupHeightArr[1] = 200, scrollHeight becomes 200 and dragPos is 200 -
						// 100 = 100.
						gachaAreaInfoList.Add(new GachaDisplayScrollInfo(_gacha_realmoney_id, groupHeightArr[1], scrollHeight - groupHeightArr[1] * 0.5f));
						gachaAreaInfoList.Add(new GachaDisplayScrollInfo(_gacha_realmoney_10_id, groupHeightArr[1], scrollHeight - groupHeightArr[1] * 0.5f));
					}
					// メダルガチャ
					else if(returnList[i].id == pointGachaInfo.id)
					{
						// CARSDKがダウンロード成功しているユーザーのみバナーを表示する
						if(CanViewCarSDKBtn()){
							// 企業ガチャのためステップアップガチャ要素はなし
							groupArr[4].gameObject.SetActive(true);
							// When the CARSDK banner may be shown, its group (groupArr[4]) sits
							// directly above the point group and takes groupHeightArr[3] as its
							// height. groupArr therefore needs at least five elements.
							groupArr[4].transform.localPosition = new Vector3(0, -scrollHeight, 0);
							scrollHeight += groupHeightArr[3];

							// Fixed sprite name assigned to the banner button's UISprite.
							string carsdkImagePath = "bnr_star";
							UISprite sprite = _carsdkBtn.GetComponent<UISprite>();
							sprite.spriteName = carsdkImagePath;
						}
						else{
							// 企業ガチャのためステップアップガチャ要素はなし
							groupArr[4].gameObject.SetActive(false);
						}
					

						// The point group follows the optional CARSDK banner and is registered
						// under _gacha_point_id, with dragPos at its vertical center.
						groupArr[2].transform.localPosition = new Vector3(0, -scrollHeight, 0);
						scrollHeight += groupHeightArr[2];

						gachaAreaInfoList.Add(new GachaDisplayScrollInfo(_gacha_point_id, groupHeightArr[2], scrollHeight - groupHeightArr[2] * 0.5f));
					} else {
						// 欠けピースガチャとステップアップガチャ
						IGachaInfo gachaInfo = returnList [i];
						// Entries with a sheetCondition list become GachaSheetItem blocks; all
						// others become GachaStepItem blocks.
						if (gachaInfo.sheetCondition != null) {
							// The current sheet is the sheetCondition whose sheetId matches the
							// history's sheetId. It stays at index 0 when there is no history or
							// no match.
							int currentSheetIndex = 0;
							if (gachaInfo.sheetGachaHistory != null) {
								for (int j = 0; j < gachaInfo.sheetCondition.Count; j++) {
									if (gachaInfo.sheetCondition [j].sheetId == gachaInfo.sheetGachaHistory.sheetId)	{
										currentSheetIndex = j;
										break;
									}
								}
							}

							// sheetCondition の imageId には画像情報を含んでいないため、
							// square データから取得しています。
							var images = DataManager.GetMasterData().image;
							// If master image data is missing, or the current sheet's image id is
							// not found in it, this entry is skipped. It gets no object and no
							// scroll info, and scrollHeight does not advance.
							if (images == null) {
								// 既存の処理的に、 continue で次のガチャ情報にまわします。
								continue;
							}

							var currentSheetImage = images.Find( img => img.imageId == gachaInfo.sheetCondition[currentSheetIndex].imageId );
							if( currentSheetImage == null ) {
								continue;
							}

							// Each square's image is looked up here. The continue inside only
							// moves on to the next square, so a missing square image does not skip
							// the entry.
							var squares = gachaInfo.sheetCondition[currentSheetIndex].square;
							foreach( var square in squares ) {
								var currentSqImage = images.Find( img => img.imageId == square.imageId );
								if( currentSqImage == null ) {
									continue;
								}
							}

							sheetGachaCount += 1;
							// The instantiated item is wired to OnRealMoneyGachaCommonButton for
							// taps and parented under the drag panel. Its scale is reset to one
							// after reparenting so it keeps prefab proportions inside the panel.
							GameObject sheetGachaObject = (GameObject)Instantiate((Object)sheetGachaPrefab);
							sheetGachaObject.name = "sheetGacha_" + sheetGachaCount;

							GachaSheetItem sheetGachaItem = sheetGachaObject.GetComponent<GachaSheetItem>();
							sheetGachaItem.SetData(returnList[i], OnRealMoneyGachaCommonButton, _drag, this);
							sheetGachaObject.transform.parent = _drag.panel.transform;
							sheetGachaObject.transform.localScale = Vector3.one;
							sheetGachaObject.transform.localPosition = new Vector3(0, -scrollHeight, 0);

							scrollHeight += sheetGachaItem.areaHeight;
							// Sheet and step blocks record dragPos as the top of their block
							// (scrollHeight - areaHeight), not the center used for the fixed
							// groups. With scrollHeight 200 and areaHeight 400, scrollHeight
							// becomes 600 and dragPos is 200.
							gachaAreaInfoList.Add(new GachaDisplayScrollInfo(returnList[i].id, sheetGachaItem.areaHeight, scrollHeight - sheetGachaItem.areaHeight));

							gachaSheetList.Add(sheetGachaItem);
						} else {
							// Step items are built like sheet items, except that SetData does not
							// receive this display.
							stepGachaCount += 1;
							GameObject stepGachaObject = (GameObject)Instantiate((Object)stepGachaPrefab);
							stepGachaObject.name = "stepGacha_" + stepGachaCount;

							GachaStepItem stepGachaItem = stepGachaObject.GetComponent<GachaStepItem>();
							stepGachaItem.SetData(returnList[i], OnRealMoneyGachaCommonButton, _drag);
							stepGachaObject.transform.parent = _drag.panel.transform;
							stepGachaObject.transform.localScale = Vector3.one;
							stepGachaObject.transform.localPosition = new Vector3(0, -scrollHeight, 0);

							scrollHeight += stepGachaItem.areaHeight;
							gachaAreaInfoList.Add(new GachaDisplayScrollInfo(returnList[i].id, stepGachaItem.areaHeight, scrollHeight - stepGachaItem.areaHeight));

							gachaStepList.Add(stepGachaItem);
						}
					}
				}
				
				// 全ガチャの不一致を探しだす
				float listDif = pBounds.size.y - (uiRoot.manualHeight - HEADER_AREA_SIZE - FOOTER_AREA_SIZE);

				// インセンティブウォール表示制御
				if(SetIncentiveWallButton()){
					// The incentive wall group is appended after all gacha blocks and enlarges
					// scrollHeight only when SetIncentiveWallButton reports that it is shown.
					groupArr[3].transform.localPosition = new Vector3(0, -scrollHeight, 0);
					scrollHeight += groupHeightArr[3];
				}
				
				// スクロール可能範囲制御
				HomeSceneManager homeSceneManager = NGUITools.FindInParents<HomeSceneManager>(this.gameObject);
				// When returning from GACHA_EXECUTE after a draw, the list scrolls back to that
				// gacha. The static id is then cleared so it applies to one return only.
				if(homeSceneManager.prevState == HomeSceneManager.DisplayState.GACHA_EXECUTE && _previousDoneCachaID > 0){
					this.InitGachaId = _previousDoneCachaID;
					// アニメーション貼り付け位置リセット
					_previousDoneCachaID = 0;
				}
				// The start position defaults to the top (initPos). For a matching InitGachaId it
				// is initPos + dragPos, e.g. 368 + 100 = 468, and InitGachaId is reset to 0 so
				// later enables start at the top again.
				float dragAreaInitPos = initPos;
				if ( InitGachaId > 0 ) {
					for( int i = 0; i < gachaAreaInfoList.Count; i++ ){
						if(InitGachaId == gachaAreaInfoList[i].gachaID){
							dragAreaInitPos = initPos + gachaAreaInfoList[i].dragPos;

							Debug.Log("dragAreaInitPos= " + dragAreaInitPos + " | InitGachaId="+InitGachaId);
							InitGachaId = 0;	// 初期位置に戻す
							break;
						}
					}
				}
				// listDif compares the widget bounds measured at the start of this method with the
				// visible height (manualHeight - 200 - 140); a positive value enables scrolling.
				// The scroll range runs from initPos to initPos + (scrollHeight - visible height),
				// e.g. manualHeight 1136 gives a visible height of 796, and scrollHeight 1200
				// gives edgeEnd 368 + 404 = 772. The first assignment uses the previous edgeStart
				// and is then overwritten with dragAreaInitPos.
				if(listDif > 0){
					_drag.transform.localPosition = new Vector3(_drag.transform.localPosition.x, _drag.edgeStart, _drag.transform.localPosition.z);
					_drag.scrollEnable = true;
					
					_drag.edgeStart = initPos;
					_drag.edgeEnd = initPos + (scrollHeight - (uiRoot.manualHeight - HEADER_AREA_SIZE - FOOTER_AREA_SIZE));
					_drag.transform.localPosition = new Vector3(0, dragAreaInitPos, 0);
				} else {
					// When nothing needs to scroll, the panel is still moved to the chosen start
					// position, but dragging is turned off.
					_drag.transform.localPosition = new Vector3(0, dragAreaInitPos, 0);
					// スクロール可能範囲制御 
					_drag.scrollEnable = false;
				}				
			}
		} else {
			// Tutorial layout: only the tutorial star plate is visible and no list is built.
			_starPlateCommmonObject.SetActive(false);
			_starPlateTutorialObject.SetActive(true);
		}

		Debug.Log("uiroot.manualHeight = " + uiRoot.manualHeight);
		// The header is set identically in both modes; the modes differ only in which plates,
		// banners and buttons are shown.
		if ( TutorialManager.IsTutorialEnd ) {
			// ヘッダー表示
			_manager.GetHeaderComponent().SetTitleBar(Localize.Get("gacha_title"), HomeHeaderButton.LeftType.NONE, null, HomeHeaderButton.RightType.NONE, null);
			_manager.GetHeaderComponent().SetHeaderState(HomeHeaderGroup.HeaderState.NORMAL);

			// 星ガチャ、宝箱	
			_starPlateTutorialObject.SetActive(false);
			_gachaUIPregroundObject2.SetActive(true);
			_starPlateObject.SetActive(true);
			_pointPlateObject.SetActive(true);
			_bannerObject.gameObject.SetActive(true);
		}
		else{
			// ヘッダー表示
			_manager.GetHeaderComponent().SetTitleBar(Localize.Get("gacha_title"), HomeHeaderButton.LeftType.NONE, null, HomeHeaderButton.RightType.NONE, null);
			_manager.GetHeaderComponent().SetHeaderState(HomeHeaderGroup.HeaderState.NORMAL);
			
			// The tutorial cursor offset depends on the virtual height: above 960 it is (163, 32),
			// otherwise (180, 50). The z value is -200 in both cases and is applied as an absolute
			// depth in _execTutorial.
			if (uiRoot.manualHeight > 960f) {
				tutorialGachaBtnArrowOffset = new Vector3(163.0f, 32.0f, -200.0f);
			}
			else {
				// 小さいサイズでは調整する.
				tutorialGachaBtnArrowOffset = new Vector3(180.0f, 50.0f, -200.0f);
			}
			
			// 星ガチャ、宝箱	
			_starPlateTutorialObject.SetActive (true);
			_gachaUIPregroundObject2.SetActive(false);
			_starPlateObject.SetActive (false);
			_pointPlateObject.SetActive(false);
			_incentiveWallBtn.SetActive(false);
			_bannerObject.gameObject.SetActive(false);
		}

		// Star and point buttons are reset to enabled here. The tutorial coroutine greys some of
		// them out again afterwards.
		SetStarBtnActive (true);
		SetPointBtnActive (true);

		// During the tutorial the coroutine controls prices and buttons. Otherwise prices are
		// refreshed from current user data and UpdateGachaBtnStatus sets pointGachaCount and the
		// 10-draw point button.
		if ( !TutorialManager.IsTutorialEnd ) {
			StartCoroutine( _execTutorial() );
		}
		else{
			SetActive(true);
			
			_updateStatus(
				DataManager.GetUserBaseStatus().point,
				DataManager.GetUserStatus().realMoney,
				DataManager.GetMoonPiece());
			
			UpdateGachaBtnStatus();
		}
	}
	
	// Note: Editor上で各ガチャ底面位置調整目的の関数
	[ContextMenu("Init GachaGroup Position")]
	public void InitGachaGroupPosition () {
		// Editor tool that replaces groupHeightArr with the measured heights of groupArr and
		// spaces the groups evenly between the top and bottom edges. With manualHeight 1136,
		// HeaderHeight 200 and footerHeight 150, top is 368 and bottom is -418. With 600 units of
		// total height across 4 groups, the interval is (368 + 418 - 600) / 5 = 37.2; a negative
		// interval is clamped to 0.
		UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(this.gameObject);
		// 初期高さ位置
		float initialTopPos = uiRoot.manualHeight * 0.5f - HeaderHeight;
		// 画面ヌケ防止に追加する下部分の高さ
		float Bottom = (-uiRoot.manualHeight) * 0.5f + footerHeight;
		
		// サイズ初期化
		groupHeightArr = new float[groupArr.Length];
		
		// 各オブジェクトの領域を取得処理
		for(int i = 0; i < groupArr.Length; i++){
			Bounds objBounds = NGUIMath.CalculateRelativeWidgetBounds(groupArr[i]);
			groupHeightArr[i] = objBounds.size.y;
		}
		
		// 合計したサイズ
		float totalHeight = 0;
		for(int i = 0; i < groupHeightArr.Length; i++){
			totalHeight += groupHeightArr[i];
		}
		// オブジェクトの領域取りつくすと本当上に詰まる、なのでデザインに合わせてのオブジェクト間のサイズ取得
		float heightInterval = (initialTopPos - Bottom - totalHeight )/ (groupHeightArr.Length + 1);
		// 万が一下の部分が取れない場合
		if(heightInterval < 0) { heightInterval = 0;}
		Debug.Log ("heightInterval = " + heightInterval + "| top= " + heightInterval + " | bottom=" + Bottom);
		
		// 高さ位置設定処理
		float posMoveHeight = 0;
		for(int i = 0; i < groupHeightArr.Length; i++){
			// Each group is centered at top minus the heights above it, minus half its own height,
			// minus (i+1) intervals. For a first group 300 high: 368 - 0 - 150 - 37.2 = 180.8.
			groupArr [i].transform.localPosition = new Vector3( 0, initialTopPos - posMoveHeight - groupHeightArr [i] * 0.5f - heightInterval * (i + 1), 0);
			posMoveHeight += groupHeightArr[i];}
	}

	/// <summary>
	/// 戻るボタン
	/// </summary>
	public void OnBackButton()
	{
		// Returns to the my-page screen with a 1-second transition.
		_manager.SwitchDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP, 1f);
	}

	/// <summary>
	/// 開幕完了
	/// </summary>
	public override void OnEnableComplete() {
		// Banners are filled only after the tutorial; the BGM coroutine starts in both modes.
		if(TutorialManager.IsTutorialEnd){
			List<BannerInfo> list = DataManager.GetBannerAddressList(DataManager.Banner.GACHA);
			_bannerObject.SetBanner(list);
		}

		StartCoroutine(PlayHomeBGM());
	}

	/// <summary>
	/// HomeBGM自動再生
	/// </summary>
	private IEnumerator PlayHomeBGM() {
		// Only when the gacha BGM is playing: fades it out over 2.5 seconds, waits the same time,
		// then loads and plays the home BGM. Otherwise the current BGM is left alone.
		if (SoundManager.IsPlayBGM("bgm_gacha")) {
			SoundManager.StopBGMFadeOut(2.5f);
			yield return new WaitForSeconds(2.5f);
			
			SoundManager.SetBGMFile("home");
			SoundManager.PlayBGM(true);
		}
	}

	/// <summary>
	/// 終幕
	/// </summary>
	public override void OnDisableStart() {
		// After the tutorial the banner is disabled; during it, any tutorial cursor created by
		// _execTutorial is deleted.
		if(TutorialManager.IsTutorialEnd){
			_bannerObject.DisableBanner();
		}
		else{
			if( _tutorialCursor != null ){
				_tutorialCursor.Delete();
			}
		}
	}

	/// <summary>
	/// 終幕後
	/// </summary>
	public override void OnDisableComplete() {
		// Hides the display once the disable transition has finished.
		SetActive(false);
	}
	
	/// <summary>
	/// ステータスの更新
	/// </summary>
	public void UpdateStatus () {
		// Public entry point that refreshes the button prices from the current point, real-money
		// and moon-piece totals.
		_updateStatus(
			DataManager.GetUserBaseStatus ().point,
			DataManager.GetUserStatus ().realMoney,
			DataManager.GetMoonPiece ());
	}

	/// <summary>
	/// Writes prices and counts into the GachaBtnInfo widgets. It returns early, changing nothing,
	/// when any of the three fixed entries is missing. The number of affordable point draws comes
	/// from pointCurrent; star-or-moon pricing is decided by IsUseStarGacha and IsUseStarGacha10.
	/// </summary>
	private void _updateStatus(int pointCurrent, int starCurrent, int moonCurrent) {
		IGachaInfo gachaInfoStarOld = DataManager.GetGachaInfo (_gacha_point_id);
		if( gachaInfoStarOld == null ||
		   DataManager.GetGachaInfo(_gacha_realmoney_id) == null ||
		   DataManager.GetGachaInfo (_gacha_realmoney_10_id) == null ){
			Debug.Log("Error notFound GachaData");
			return;
		}
		
		// 値段を取得
		int pointGacha1Val = DataManager.GetGachaInfo(_gacha_point_id).onePrice;
		// Number of point draws pointCurrent can pay for, using integer division: 750 points at a
		// price of 100 gives 7.
		int pointGacha10Val = pointCurrent / pointGacha1Val;

		int starGacha1Val = DataManager.GetGachaInfo(_gacha_realmoney_id).onePrice;
		int stargGacha10Val = DataManager.GetGachaInfo(_gacha_realmoney_10_id).onePrice;

		int moonGacha1Val = DataManager.GetGachaInfo(_gacha_realmoney_id).onePriceMoonPiece;
		int moonGacha10Val = DataManager.GetGachaInfo(_gacha_realmoney_10_id).onePriceMoonPiece;
		
		// (欠けピース->宝石)切り替え
		bool isUseStarGacha = IsUseStarGacha();
		// When IsUseStarGacha/IsUseStarGacha10 is true the star price and star icon are shown,
		// otherwise the moon-piece price and moon icon.
		bool isUseStarGacha10 = IsUseStarGacha10();
		
		// はじめてのガチャ(欠けピースガチャ初回モード)
		if( DataManager.GetGachaInfo(_gacha_realmoney_beginner_id) != null ){
			int moonGachaBeginnerVal = DataManager.GetGachaInfo(_gacha_realmoney_beginner_id).onePrice;
			_beginnerGachaInfo.SetGachaInfo( 1, moonGachaBeginnerVal );
		}

		// (仕様変更前)星ガチャ(宝石メインモード)
		_orignalStarGachaInfo.SetGachaInfo( 1, starGacha1Val );
		
		// はじめてのガチャ回数更新(はじめてのガチャ残り回数)
		DataManager.Instance.GetGachaDrawCount(_gacha_realmoney_beginner_id, ref beginnerGachaTimes, ref beginnerLimitTimes);
		// Remaining beginner draws are limit minus draws done, e.g. limit 3 with 1 drawn shows
		// "2".
		_beginnerGachaLeftTimesLabel.text = "" + (beginnerLimitTimes - beginnerGachaTimes);
		
		// (仕様変更)星ガチャ
		_starGachaInfo.SetGachaInfo( 1,
		                          isUseStarGacha ? starGacha1Val : moonGacha1Val );
		// The icon switches between the two header sprites according to the currency choice above.
		_starrGachaMoneyIcon.spriteName = isUseStarGacha ? "header_icon_star" : "header_icon_moon";

		// (仕様変更)星ガチャ10
		_starGacha10Info.SetGachaInfo( MaxStarGachaGetCount,
		                            isUseStarGacha10 ? stargGacha10Val : moonGacha10Val );
		_starGacha10MoneyIcon.spriteName = isUseStarGacha10 ? "header_icon_star" : "header_icon_moon";

		// メダルガチャ
		_pointGachaInfo.SetGachaInfo( 1, pointGacha1Val );

		// 値段調整
		if(pointGacha10Val > MaxPointGachaCostCount || pointGacha10Val <= 1){
			// Affordable counts above MaxPointGachaCostCount, or of 1 or less, show
			// MaxPointGachaCostCount instead. With the default of 10: 7 stays 7 and costs 700, 25
			// becomes 10, and 1 becomes 10 with a cost of 1000.
			pointGacha10Val = MaxPointGachaCostCount;
		}
		_pointGacha10Info.SetGachaInfo( pointGacha10Val, pointGacha1Val * pointGacha10Val );
	}
	
	/// <summary>
	/// 星ガチャ詳細ボタン
	/// </summary>
	private void OnStarGachaDetail(){
		// Instance wrapper that opens the detail page for the star gacha id.
		OnStarGachaDetail(this.gameObject, _gacha_realmoney_id);
	}

	/// <summary>
	/// 星ガチャ詳細ボタン
	/// </summary>
	public static void OnStarGachaDetail(GameObject uiObj, int id) {
		// Opens a web view under the top UI root with the detail URL for the given id and a
		// localized title.
		WebViewWindow window = WebViewWindow.Create(GameUtility.GetTopUIRootObject(), 
		                                            GameDefine.GetGachaDetailURL(id), 
		                                            Localize.Get("web_view_title_gacha_detail"));
		HomeSceneManager homeSceneManager = NGUITools.FindInParents<HomeSceneManager>(uiObj);
		
		window.Open();
	}
	
	/// <summary>
	/// 全ガチャ出現一覧
	/// </summary>
	public static void OnAllGachaSheet(GameObject uiObj, int id) {
		// Same pattern as OnStarGachaDetail, but for the all-sheets listing URL.
		WebViewWindow window = WebViewWindow.Create(GameUtility.GetTopUIRootObject(), 
		                                            GameDefine.GetAllGachaSheetURL(id), 
		                                            Localize.Get("web_view_title_all_gacha_sheet"));
		HomeSceneManager homeSceneManager = NGUITools.FindInParents<HomeSceneManager>(uiObj);
		
		window.Open();
	}
	
	/// <summary>
	/// ポイント（メダル）ガチャ１回引くボタン
	/// </summary>
	private void OnGameMoneyGachaButton () {
		// If the manager's CheckGachaCost fails, scrolling is disabled and nothing else happens
		// here. Otherwise the point entry is selected and a confirm window opens, its text
		// prefixed by any hime-count warning. YES leads to OnMedalConfirmOk; NO leads to
		// OnConfirmClose, which re-enables scrolling.
		SoundManager.PlaySE("Common", "tap", false);
		// 重量チェックを通らない場合はここで終了
		if( _manager.CheckGachaCost() == false ) {
			_drag.enabled = false;
			return;
		}

		// Infoをセットする
		SetInfo (_gacha_point_id);

		// ポップアップ
		ConfirmWindowItemCount windowItemCount =
			CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
		windowItemCount.MainText =
			this.GetHimeCountOverInfo() + GameDefine.GetLocalString("gacha_medal_confirm_window", new System.Object[] { _gachaInfo.onePrice });
		windowItemCount.Count = this.GetNowUserPossession();
		windowItemCount.Item = ConfirmWindowItemCount.GetType( _gachaInfo.priceType );
		windowItemCount.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, OnConfirmClose);
		windowItemCount.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, OnMedalConfirmOk);
		windowItemCount.Open();
		_drag.enabled = false;
	}
	
	/// <summary>
	/// ポイント（メダル）ガチャ１０回引くボタン
	/// </summary>
	private void OnGameMoneyGacha10Button () {
		// The 10-draw variant charges for pointGachaCount draws as computed by
		// UpdateGachaBtnStatus, e.g. price 100 × 7 = 700 shown in the text.
		SoundManager.PlaySE("Common", "tap", false);
		// 重量チェックを通らない場合はここで終了
		if( _manager.CheckGachaCost() == false ) {
			_drag.enabled = false;
			return;
		}

		// Infoをセットする
		SetInfo (_gacha_point_id);

		// ポップアップ
		ConfirmWindowItemCount windowItemCount =
			CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
		windowItemCount.MainText =
			this.GetHimeCountOverInfo() + GameDefine.GetLocalString("gacha_medal_confirm_window", new System.Object[] { _gachaInfo.onePrice * pointGachaCount});
		windowItemCount.Count = this.GetNowUserPossession();
		windowItemCount.Item = ConfirmWindowItemCount.GetType( _gachaInfo.priceType );
		windowItemCount.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, OnConfirmClose);
		windowItemCount.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, OnMedal10ConfirmOk);
		windowItemCount.Open();
		_drag.enabled = false;
	}
	
	/// <summary>
	/// 決定後、メダルガチャを行う
	/// </summary>
	private void OnMedalConfirmOk (ConfirmWindow w) {
		// お金のチェック
		if(CheckEnoughMoney() == false) {
			// endAction is set before Close, so the failure window opens only after the confirm
			// window has finished closing.
			w.endAction = () => {
				ConfirmWindowItemCount windowItemCount = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
				windowItemCount.MainText = Localize.Get("gacha_medal_fail_window");
				windowItemCount.Count = this.GetNowUserPossession();
				windowItemCount.Item = ConfirmWindowItemCount.GetType (_gachaInfo.priceType);
				windowItemCount.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, OnConfirmClose);
				windowItemCount.Open();
			};
			w.Close();
			return;
		}
		
		// One point draw. On success with a non-null result the execute animation starts; the
		// failure callback adds nothing beyond GachaDo's own log.
		GachaDo(1, (dto) => {
			if (dto != null) {
				this.SwitchAnimation(dto, 0);
			}
		}, () => {
			// nothing.
		});
		
		w.Close();
	}
	
	/// <summary>
	/// 決定後、メダルガチャ１０回を行う
	/// </summary>
	private void OnMedal10ConfirmOk (ConfirmWindow w) {
		// お金のチェック
		if(CheckEnoughMoney(pointGachaCount) == false) {
			// Same deferred failure window as the single draw, but checked against onePrice ×
			// pointGachaCount.
			w.endAction = () => {
				ConfirmWindowItemCount windowItemCount = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
				windowItemCount.MainText = Localize.Get("gacha_medal_fail_window");
				windowItemCount.Count = this.GetNowUserPossession();
				windowItemCount.Item = ConfirmWindowItemCount.GetType (_gachaInfo.priceType);
				windowItemCount.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, OnConfirmClose);
				windowItemCount.Open();
			};
			w.Close();
			return;
		}
		
		// Draws pointGachaCount times, the same count used in the money check above.
		GachaDo(pointGachaCount, (dto) => {
			if (dto != null) {
				this.SwitchAnimation(dto, 0);
			}
		}, () => {
			// nothing.
		});
		
		w.Close();
	}

	/// <summary>
	/// はじめてのガチャ
	/// </summary>
	private void OnBeginnerGachaButton(){
		// Acts only after the tutorial. YES passes this method itself as the onClose callback, so
		// the shop path can reopen the beginner purchase.
		SoundManager.PlaySE("Common", "tap", false);
		// 重量チェックを通らない場合はここで終了
		if( _manager.CheckGachaCost() == false ) {
			_drag.enabled = false;
			return;
		}
		
		if(TutorialManager.IsTutorialEnd){
			
			// Infoをセットする
			SetInfo (_gacha_realmoney_beginner_id);
			
			ConfirmWindowItemCount windowItemCountStar = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
			windowItemCountStar.MainText = 
				GameDefine.GetLocalString("gacha_star_confirm_window", new System.Object[] { _gachaInfo.onePrice });
			windowItemCountStar.Count = this.GetNowUserPossession();
			windowItemCountStar.Item = ConfirmWindowItemCount.GetType (_gachaInfo.priceType);
			windowItemCountStar.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, OnConfirmClose);
			windowItemCountStar.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, 
			                                 (ConfirmWindow cw2) => {	OnStarBeginnerConfirmOk(cw2, OnBeginnerGachaButton); });
			windowItemCountStar.Open();
		}
	}
	
	/// <summary>
	/// Builds a warning prefix for confirm texts. It is empty while the hime count is at or below
	/// maxHimeCt; it uses the over-capacity text up to maxHimeCt + GachaMaxHimeCountPlus and the
	/// over-limit text beyond that. With max 100 and plus 10: 105 gives the warning, 111 gives the
	/// over-limit text.
	/// </summary>
	private string GetHimeCountOverInfo(){
		string info = string.Empty;
		int maxHimeCount = DataManager.GetUserBaseStatus().maxHimeCt;
		int maxHimeCount2 = DataManager.GetUserBaseStatus().maxHimeCt + DataManager.GachaMaxHimeCountPlus;
		int himeCount = DataManager.GetUserStatus().himeList.Count;
		
		if(himeCount > maxHimeCount && himeCount <= maxHimeCount2){
			info = string.Format( GameDefine.GetLocalString( "hime_limit_warnning_title_gacha" ), DataManager.GetUserStatus().himeList.Count, DataManager.GetUserBaseStatus().maxHimeCt );
		}
		else if(himeCount > maxHimeCount2){
			info = string.Format( GameDefine.GetLocalString( "hime_limit_over_title_gacha" ), DataManager.GachaMaxHimeCountPlus );
		}
		Debug.Log ("CheckGachaCost >>> maxHimeCt= " + maxHimeCount + " | maxHimeCt2 =" + maxHimeCount2 + " |himeCount= " + himeCount);
		return info;
	}
	
	/// <summary>
	/// 金ガチャ引くボタン
	/// </summary>
	private void OnRealMoneyGachaButton () {
		// After the tutorial this opens a confirm window priced in stars or moon pieces. During
		// the tutorial the tutorial entry is drawn at once, with no window and no money check. On
		// success, the tutorial state advances from TUTORIAL_GACHA to TUTORIAL_STAGE_SELECT_2
		// before the animation starts.
		SoundManager.PlaySE("Common", "tap", false);
		// 重量チェックを通らない場合はここで終了
		if( _manager.CheckGachaCost() == false ) {
			_drag.enabled = false;
			return;
		}
		
		if ( TutorialManager.IsTutorialEnd ) {
			// Infoをセットする
			SetInfo (_gacha_realmoney_id);
			
			// Gacha宝石確認用動作のウィンドウ
			ConfirmWindowItemCount windowItemCountStar = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
			// Star branch: shows the onePrice of the selected entry and the holding matching its
			// priceType. Moon branch: shows the star entry's onePriceMoonPiece and the moon-piece
			// count. Both route YES to OnStarConfirmOk with this handler as onClose.
			if(IsUseStarGacha()){
				windowItemCountStar.MainText = this.GetHimeCountOverInfo() + 
					GameDefine.GetLocalString("gacha_star_confirm_window", new System.Object[] { _gachaInfo.onePrice });
				windowItemCountStar.MainTextAlign = ConfirmWindow.Align.CENTER;
				windowItemCountStar.Count = this.GetNowUserPossession();
				windowItemCountStar.Item = ConfirmWindowItemCount.GetType (_gachaInfo.priceType);
				windowItemCountStar.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, OnConfirmClose);
				windowItemCountStar.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, 
				                                (ConfirmWindow cw2) => {	OnStarConfirmOk(cw2, OnRealMoneyGachaButton); });
			}
			else{
				windowItemCountStar.MainText = this.GetHimeCountOverInfo() + 
					GameDefine.GetLocalString("gacha_moon_confirm_window", new System.Object[] { DataManager.GetGachaInfo(_gacha_realmoney_id).onePriceMoonPiece });
				windowItemCountStar.MainTextAlign = ConfirmWindow.Align.CENTER;
				windowItemCountStar.Count = DataManager.GetMoonPiece ();
				windowItemCountStar.Item = ConfirmWindowItemCount.ItemType.MOON;
				windowItemCountStar.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, OnConfirmClose);
				windowItemCountStar.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, 
				                                (ConfirmWindow cw2) => {	OnStarConfirmOk(cw2, OnRealMoneyGachaButton); });
			}
			windowItemCountStar.Open();
			_drag.enabled = false;
		} else {
			// チュートリアル状態：処理切り分け
			SetInfo(_gacha_tutorial_id);
			
			GachaDo(1, (dto) => {
				if (!TutorialManager.IsTutorialEnd &&
				    TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_GACHA) {
					// ステート変更
					TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_2);
				}
				
				this.SwitchAnimation(dto, 0);
			}, () => {
				// nothing.
			});
		}
	}
	
	/// <summary>
	/// 金ガチャ１０回引くボタン
	/// </summary>
	private void OnRealMoneyGacha10Button () {
		// The 10-draw star button uses the star-10 entry and IsUseStarGacha10 to choose between
		// star and moon pricing. Otherwise it matches the single-draw flow.
		SoundManager.PlaySE("Common", "tap", false);
		// 重量チェックを通らない場合はここで終了
		if( _manager.CheckGachaCost() == false ) {
			_drag.enabled = false;
			return;
		}
		
		// Infoをセットする
		SetInfo (_gacha_realmoney_10_id);
		
		Debug.Log("| id =" + _gachaInfo.id + "| price="+_gachaInfo.onePrice);
		
		// Gacha宝石確認用動作のウィンドウ
		ConfirmWindowItemCount windowItemCountStar = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);

		if(IsUseStarGacha10()){
			windowItemCountStar.MainText = this.GetHimeCountOverInfo() + 
				GameDefine.GetLocalString("gacha_star_confirm_window", new System.Object[] { _gachaInfo.onePrice });
			windowItemCountStar.MainTextAlign = ConfirmWindow.Align.CENTER;
			windowItemCountStar.Count = this.GetNowUserPossession();
			windowItemCountStar.Item = ConfirmWindowItemCount.GetType (_gachaInfo.priceType);
			windowItemCountStar.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, OnConfirmClose);
			windowItemCountStar.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, 
			                                (ConfirmWindow cw2) => {	OnStar10ConfirmOk(cw2, OnRealMoneyGacha10Button); });
		}
		else{
			windowItemCountStar.MainText = this.GetHimeCountOverInfo() + 
				GameDefine.GetLocalString("gacha_moon_confirm_window", new System.Object[] { DataManager.GetGachaInfo(_gacha_realmoney_10_id).onePriceMoonPiece });
			windowItemCountStar.MainTextAlign = ConfirmWindow.Align.CENTER;
			windowItemCountStar.Count = DataManager.GetMoonPiece ();
			windowItemCountStar.Item = ConfirmWindowItemCount.ItemType.MOON;
			windowItemCountStar.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, OnConfirmClose);
			windowItemCountStar.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, 
			                                (ConfirmWindow cw2) => {	OnStar10ConfirmOk(cw2, OnRealMoneyGacha10Button); });
		}
		windowItemCountStar.Open();
		_drag.enabled = false;
	}

	/// <summary>
	/// 決定後、はじめてのガチャを行う
	/// </summary>
	private void OnStarBeginnerConfirmOk (ConfirmWindow w, System.Action onClose) {
		// お金のチェック
		if(CheckEnoughMoney() == false) {
			// Not enough currency: after the confirm window closes, a failure window offers Cancel
			// or To Shop. To Shop starts _ShopOpen once that window has closed, passing onClose so
			// the purchase can be retried.
			w.endAction = () => {
				ConfirmWindowItemCount windowItemCountStar2 = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
				windowItemCountStar2.MainText = Localize.Get("gacha_star_fail_window_confirm");
				windowItemCountStar2.Count = GetNowUserPossession();
				windowItemCountStar2.Item = ConfirmWindowItemCount.GetType (_gachaInfo.priceType);
				
				windowItemCountStar2.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CANCEL, OnConfirmClose);
				windowItemCountStar2.AddButtonData(ConfirmWindow.ButtonData.ButtonType.TO_SHOP, (ConfirmWindow toShop) => {
					toShop.endAction = () => {
						StartCoroutine(this._ShopOpen(onClose));
					};
					toShop.Close();
				});
				
				windowItemCountStar2.Open();
			};
			w.Close();
			return;
		}
		
		// The loading overlay covers the server request and is hidden in the success callback.
		ScreenManager.ShowLoading();
		GachaDo(1, (dto) => {
			if (dto != null) {
				this.SwitchAnimation(dto, 0);
			}
			
			ScreenManager.HideLoading();
		}, () => {
			// nothing.
		});
		
		w.Close();
	}
	
	/// <summary>
	/// 決定後、金ガチャを行う
	/// </summary>
	private void OnStarConfirmOk (ConfirmWindow w, System.Action onClose) {
		// お金のチェック
		if(IsUseStarGacha() && CheckEnoughMoney() == false)
		{
			// The local balance check applies only when paying in stars. IsUseStarGacha returns
			// false only when moon pieces are at least the positive moon price, so the moon path
			// is already covered.
			w.endAction = () => {
				ConfirmWindowItemCount windowItemCountStar2 = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
				windowItemCountStar2.MainText = Localize.Get("gacha_star_fail_window_confirm");
				windowItemCountStar2.Count = GetNowUserPossession();
				windowItemCountStar2.Item = ConfirmWindowItemCount.GetType (_gachaInfo.priceType);
				
				windowItemCountStar2.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CANCEL, OnConfirmClose);
				windowItemCountStar2.AddButtonData(ConfirmWindow.ButtonData.ButtonType.TO_SHOP, (ConfirmWindow toShop) => {
					toShop.endAction = () => {
						StartCoroutine(this._ShopOpen(onClose));
					};
					toShop.Close();
				});
				
				windowItemCountStar2.Open();
			};
			w.Close();
			return;
		}
		
		// One draw of the star entry selected by SetInfo.
		ScreenManager.ShowLoading();
		GachaDo(1, (dto) => {
			if (dto != null) {
				this.SwitchAnimation(dto, 0);
			}
			
			ScreenManager.HideLoading();
		}, () => {
			// nothing.
		});
		
		w.Close();
	}
	
	/// <summary>
	/// 決定後、金ガチャ１０回を行う
	/// </summary>
	private void OnStar10ConfirmOk (ConfirmWindow w, System.Action onClose) {
		// お金のチェック
		if(IsUseStarGacha10() && CheckEnoughMoney() == false)
		{
			// Same failure flow as OnStarConfirmOk, decided by IsUseStarGacha10. CheckEnoughMoney
			// uses its default num of 1 against the star-10 entry's onePrice.
			w.endAction = () => {
				ConfirmWindowItemCount windowItemCountStar2 = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
				windowItemCountStar2.MainText = Localize.Get("gacha_star_fail_window_confirm");
				windowItemCountStar2.Count = GetNowUserPossession();
				windowItemCountStar2.Item = ConfirmWindowItemCount.GetType (_gachaInfo.priceType);
				
				windowItemCountStar2.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CANCEL, OnConfirmClose);
				windowItemCountStar2.AddButtonData(ConfirmWindow.ButtonData.ButtonType.TO_SHOP, (ConfirmWindow toShop) => {
					toShop.endAction = () => {
						StartCoroutine(this._ShopOpen(onClose));
					};
					toShop.Close();
				});
				
				windowItemCountStar2.Open();
			};
			w.Close();
			return;
		}
		
		// The loading overlay is shown before the request and hidden in the success callback.
		ScreenManager.ShowLoading();
		GachaDo(1, (dto) => {
			if (dto != null) {
				this.SwitchAnimation(dto, 0);
			}
			
			ScreenManager.HideLoading();
		}, () => {
			// nothing.
		});
		
		w.Close();
	}
	
	/// <summary>
	/// ショップ購入復活処理
	/// </summary>
	private IEnumerator _ShopOpen( System.Action onClose ){
		// A dummy hit area blocks input while the shop work runs. The steps chain purchase
		// recovery, then item-list fetch, then a ShopListWindow that receives onClose. If either
		// step fails, onClose runs and input is unblocked.
		ScreenManager.SetUIDammyHitArea(true);

		// The second step is chained with ContinueWithTask and fetches the shop items after
		// recovery.
		Task _task = Task.StartNew( (task) => {
			MonoBehaviourSingleton<ShopManager>.Instance.RecoverBuyItem(() => {
				task.Success();
			}, () => {
				onClose();
				ScreenManager.SetUIDammyHitArea(false);
				task.Fail();
			});
		} ).ContinueWithTask( (task) => {
			MonoBehaviourSingleton<ShopManager>.Instance.GetItemList( (List<IShopItem> items) => {
				// アイテム復活成功
				ShopListWindow listWindow = CommonWindowBase.Create<ShopListWindow>(_manager.gameObject);
				listWindow.SetData(items, onClose);
				listWindow.Open();
				task.Success();	// 正常終了
			}, (string msg) => {
				// アイテム復活失敗
				Debug.Log(msg);
				onClose();
				ScreenManager.SetUIDammyHitArea(false);
				task.Fail();	// エラー終了
			} );
		});

		// Runs on both success and failure, so the dummy hit area is released either way.
		_task.OnComplete( (obj) => {	// 正常終了でもエラー終了でも通過
			ScreenManager.SetUIDammyHitArea(false);
			Debug.Log("_task.OnComplete  >> _drag.enabled = true");
		});

		// The coroutine yields once and ends; the shop flow continues through the callbacks
		// registered above.
		yield return 0;

	}

	/// <summary>
	/// 確認ウィンドウ終了
	/// </summary>
	private void OnConfirmClose (ConfirmWindow w) {
		// Shared NO/Cancel handler: plays the back sound, closes the window and re-enables panel
		// dragging that the button handlers disabled.
		SoundManager.PlaySE("Common", "back", false);
		w.Close();
		Debug.Log("OnConfirmClose  >> _drag.enabled = true");
		_drag.enabled = true;
	}
	
	/// <summary>
	/// ガチャアニメーション遷移
	/// </summary>
	private void SwitchAnimation (GachaResultDto result, int mode) {
		// Turns each returned hime into a HimeWork and pairs it with a crystal type chosen by its
		// rarity, keeping the server's order.
		List<GachaExecuteDisplay.GachaData> dataList = new List<GachaExecuteDisplay.GachaData>();
		
		// ヒメ設定
		Debug.Log(" === Gacha === Get GachaData dataList Count =  " + result.hime.Count);
		for (int i = 0; i < result.hime.Count; i++) {
			HimeWork hime = new HimeWork(result.hime[i]);
			GameDefine.ItemVisualType crystalType = GameDefine.GetVisualTypeByRarelity(hime.Rarelity);
			Debug.Log(" === Gacha === Get : " + hime.HimeId);
			dataList.Add (new GachaExecuteDisplay.GachaData { himeWork = hime, crystalType = crystalType } );
		}
		
		// 前回のGachaObjectを削除
		Transform before = _manager.transform.FindChild("GachaExecuteDisplay(Clone)");
		if(before != null) {
			GameObject.Destroy(before.gameObject);
		}
		
		// ガチャオブジェクト生成
		GachaExecuteDisplay gachaObject = (GachaExecuteDisplay)GameObject.Instantiate(_executeDisplayPrefab);
		// The new display is attached under the manager, given the hime list, new-hime ids, raw
		// result and current _gachaInfo, and registered as GACHA_EXECUTE before the switch.
		GameUtility.InitializeLocalTransform(_manager.gameObject, gachaObject.gameObject);
		gachaObject.SetData(dataList, result.newGetHimeIdDict, result, _gachaInfo);
		
		// ガチャオブジェクト用の管理に登録
		_manager.RegistDisplay(HomeSceneManager.DisplayState.GACHA_EXECUTE, gachaObject);
		
		// 遷移
		_manager.SwitchDisplay(HomeSceneManager.DisplayState.GACHA_EXECUTE, -1f);
	}

	/// <summary>
	/// Info設定
	/// </summary>
	private void SetInfo (int gachaId) {
		// Stores the gacha selected for the next confirm/draw steps; every later helper reads
		// _gachaInfo set here.
		_gachaId = gachaId;
		_gachaInfo = DataManager.GetGachaInfo(gachaId);
		Debug.LogWarning ("GachaInfo - ");
		Debug.Log ("id - " + gachaId + ", type:" + _gachaInfo.priceType);
	}

	/// <summary>
	/// お金を持つだけあるか
	/// </summary>
	private bool CheckEnoughMoney (int num = 1) {
		// Without a selected entry this returns false. Otherwise the holding must cover onePrice ×
		// num: 700 points at price 100 passes for num 7 and fails for num 8.
		if (_gachaInfo == null) {
			Debug.LogError("CheckEnoughMoney - Error! _gachaInfo == null");
			return false;
		}
		
		return (GetNowUserPossession() >= _gachaInfo.onePrice * num);
	}
	
	/// <summary>
	/// 処理要求のガチャのタイプに合うお金取得処理
	/// </summary>
	private int GetNowUserPossession() {
		// REAL_MONEY prices read the real-money balance; any other price type reads points.
		if ( _gachaInfo.priceType == GameDefine.ItemType.REAL_MONEY ) {
			return DataManager.GetRealMoney();
		}
		
		return DataManager.GetPoint();
	}

	/// <summary>
	/// ガチャ実行
	/// <param name="GachaCount">ガチャ回数</param>
	/// <param name="onEnd">終了時</param>
	/// <param name="onFail">失敗時</param>
	/// </summary>
	private void GachaDo (int GachaCount, System.Action<GachaResultDto> onEnd, System.Action onFail) {
		// Without a selected entry, neither callback runs.
		if (_gachaInfo == null) {
			Debug.LogError("GachaDo - Error! _gachaInfo == null");
			return;
		}

		Debug.Log("| id =" + _gachaInfo.id + "| price="+_gachaInfo.onePrice);
		
		// ガチャ実行
		UchihimeGameService.Instance.GachaDo(
			_gachaInfo,
			GachaCount,
			(dto) => {
				Debug.Log("GachaDo Success! id:" + _gachaId);
				// Recording the id lets the next OnEnableStart, after coming back from
				// GACHA_EXECUTE, scroll to this gacha.
				_previousDoneCachaID = _gachaId;
				
				if (onEnd != null) {
					onEnd(dto);
				}
			}, (SgApiErrorInfo errorInfo) => {
				Debug.LogError("GachaDo Fail! id:" + _gachaId);
				if (onFail != null) {
					onFail();
				}
			}
		);
	}

	// ================ チュートリアル用 ================

	/// <summary>
	/// チュートリアル
	/// </summary>
	private IEnumerator _execTutorial() {
		// Active
		SetActive(true);

		// ステート初期化
		_manager.GetHeaderComponent().SetHeaderState(HomeHeaderGroup.HeaderState.NORMAL);
		// Header reset for the tutorial screen.
		Debug.Log("==================ExecuteTutorial HomeHeaderGroup.HeaderState.NORMAL==============");

		// 非表示にしておく
		_starPointObject.SetActive(false);
		// The star point display, point plate and star button start hidden or greyed; later steps
		// re-enable only what the current step needs.
		_pointPlateObject.SetActive(false);
		SetStarBtnActive(false);

		// チュートリアル状態で分岐
		if ( TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_GACHA ) {
			// 値段を書き換え
			_updateStatus(
				0, 
				DataManager.GetGachaInfo(_gacha_realmoney_id).onePrice, 
				DataManager.GetMoonPiece());

			// 足部
			_manager.GetFooterComponent().SetBlack(HomeFooterTab.TabType.NONE);
			
			// 会話
			var speak = CommonTextSpeak.OpenTalk( gameObject, Localize.Get( "tutorial_gacha_b" ), CommonTextSpeak.SkipBtnLocation.Default, GameDefine.HimeVoiceType.NONE, "main" );
			// The talk window is placed in front of and below the buttons, at a fixed local
			// position.
			speak.transform.localPosition = new Vector3( 0f, -200, -75 );

			// 終了後
			speak.endAction = () =>
			{
				// カーソル表示
				Vector3 pos = GameUtility.GetNGUIGlobalPosition(_starButtonTutorialObject );
				// The cursor points at the tutorial star button, shifted by
				// tutorialGachaBtnArrowOffset chosen in OnEnableStart. z is set, not added, so the
				// cursor sits at a fixed depth.
				pos.x += tutorialGachaBtnArrowOffset.x;
				pos.y += tutorialGachaBtnArrowOffset.y;
				pos.z = tutorialGachaBtnArrowOffset.z;
				
				_tutorialCursor = TutorialCursor.Create(this.gameObject, pos, 135);
				
				// 星ボタンを表示する
				SetPointBtnActive(false);
				SetStarBtnActive(true);
			};
		}
		else if ( TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_2 ) {
			// Second tutorial step: prices are zeroed and the party is replaced on the server
			// before the talk opens, because the coroutine waits for TutorialPartyReplace.
			SetStarBtnActive(false);

			// 値段を書き換え
			_updateStatus(
				0, 
				0, 
				0);

			// 足部
			_manager.GetFooterComponent().SetBlack(HomeFooterTab.TabType.NONE);
		
			yield return StartCoroutine(
				TutorialPartyReplace() );

			// 会話
			var speak = CommonTextSpeak.OpenTalk( gameObject, Localize.Get( "tutorial_stage_select_2a" ), CommonTextSpeak.SkipBtnLocation.Default, GameDefine.HimeVoiceType.NONE, "main" );
			speak.transform.localPosition = new Vector3( 0f, -200, -75 );

			// 終了後
			speak.endAction = () =>
			{
				// クエストボタンを指定
				_manager.GetFooterComponent().SetBlack(HomeFooterTab.TabType.QUEST);
				
				// カーソル表示
				Vector3 pos = GameUtility.GetNGUIGlobalPosition(_manager.GetFooterComponent().gameObject);
				// The cursor is offset from the footer toward the quest tab just highlighted by
				// SetBlack.
				pos.x += -80;
				pos.y += 150 ;
				pos.z = -150;
				_tutorialCursor = TutorialCursor.Create(this.gameObject, pos, 135);
			};
		}
	}

	/// <summary>
	/// フォーメーションを強制的に一人に変更する
	/// </summary>
	private IEnumerator TutorialPartyReplace ()
	{
		// Builds a 4-slot deck from the orgId of the first four himes and fills empty slots with
		// 0; a single hime gives [id, 0, 0, 0].
		List<int> newDeck = new List<int> ();
		List<UserHimeStatus> himes = DataManager.GetUserStatus ().himeList;
		
		for (int i = 0; i < 4; i ++)
		{
			if (himes.Count > i) {
				newDeck.Add (himes [i].orgId);
			}
			else {
				newDeck.Add (0);
			}
		}
		
		// Polled each frame until either the success or the error callback clears it. Errors are
		// not reported, so the tutorial goes on either way.
		bool isConnecting = true;
		
		UchihimeGameService.Instance.PartyReplace (newDeck, 
		                                          () => {
			DebugManager.DrawDebugMessageBox ("PartyReplace:success", 3f);
			isConnecting = false;
		}, (SgApiErrorInfo errorInfo) => {
			isConnecting = false;
		});
		
		while (isConnecting) {
			yield return 0;
		}
	}

	/// <summary>
	/// ボタンステート取得（BGM再生ができた後処理）
	/// </summary>
	public void UpdateGachaBtnStatus() {
		// ポイント取得
		int point = DataManager.GetPoint();
		// pointGachaCount is the number of affordable point draws, clamped to
		// 0..MaxPointGachaCostCount. With a price of 100: 350 points gives 3 and enables the
		// 10-draw button. 150 points gives 1, so the label shows 10 and the button is greyed.
		int pointGachaPrice = DataManager.GetGachaInfo (_gacha_point_id).onePrice;
		
		// 値段調整
		pointGachaCount = Mathf.Clamp(point / pointGachaPrice, 0, MaxPointGachaCostCount);

		_pointGachaPoint.text = "" + point;
		// 10回ガチャメダルの枚数
		_pointBtnGacha10Count.text = "" + (pointGachaCount <= 1 ? MaxPointGachaCostCount : pointGachaCount);
		
		// ボタンの選択可不可
		if (pointGachaCount <= 1) {
			SetPointBtnGacha10Active(false);
		} else {
			SetPointBtnGacha10Active(true);
		}
	}
	
	/// <summary>
	/// ボタンが選択可グレー表示か設定
	/// <param name="uiButton">設定ボタンオブジェクト</param>
	/// <param name="isActive">グレー不可か</param>
	/// </summary>
	public void SetButtonActive(GameObject uiButton, bool isActive) {
		// Tints every active UIWidget under the button, including the button itself, white or
		// grey, and turns its colliders on or off to match, so a greyed button cannot be tapped.
		UIWidget[] widgetArr = uiButton.GetComponentsInChildren<UIWidget>();
		Collider[] colliderArr = uiButton.GetComponentsInChildren<Collider>();
		if (widgetArr != null) {
			for(int i = 0; i < widgetArr.Length; i++){
				widgetArr[i].color = isActive ? Color.white : Color.grey;
			}
		}
		if (colliderArr != null) {
			for(int i = 0; i < colliderArr.Length; i++){
				colliderArr[i].enabled = isActive;
			}
		}
	}
	
	/// <summary>
	/// 星のガチャボタンが選択可グレー表示か設定
	/// <param name="isActive">グレー不可か</param>
	/// </summary>
	private void SetStarBtnActive(bool isActive) {
		// During the tutorial the star button lives on the tutorial plate, so that object is
		// toggled instead.
		if (TutorialManager.IsTutorialEnd) {
			SetButtonActive(_starButtonObject, isActive);
		} else {
			SetButtonActive(_starButtonTutorialObject, isActive);
		}
	}

	/// <summary>
	/// メダルのガチャ1回ボタンが選択可グレー表示か設定
	/// <param name="isActive">グレー不可か</param>
	/// </summary>
	private void SetPointBtnActive(bool isActive) {
		SetButtonActive(_pointButtonObject, isActive);
	}

	/// <summary>
	/// メダルのガチャ10回ボタンが選択可グレー表示か設定
	/// <param name="isActive">グレー不可か</param>
	/// </summary>
	private void SetPointBtnGacha10Active(bool isActive) {
		SetButtonActive(_pointButton10Object, isActive);
	}

	/// <summary>
	/// 星のガチャ10回ボタンが選択可グレー表示か設定
	/// <param name="isActive">グレー不可か</param>
	/// </summary>
	private void SetStarBtnGacha10Active(bool isActive) {
		SetButtonActive(_starButton10Object, isActive);
	}
	
	/// <summary>おすすめ日メモ</summary>
	private void GoRecommandedHimePageNew(){
		// Switches to the recommendation display with a -1 transition value, as SwitchAnimation
		// does for the execute screen.
		_manager.SwitchDisplay(HomeSceneManager.DisplayState.GACHA_RECOMMAND, -1f);
	}

	/// <summary>おすすめ日メモ</summary>
	public void GoRecommandedHimePage(){
		GoRecommandedHimePage(this.gameObject, _gacha_realmoney_id);
	}

	/// <summary>おすすめ日メモ</summary>
	public static void GoRecommandedHimePage(GameObject uiObj, int id) {
		// Opens the recommended-hime page for the given id in a web view under the top UI root.
		SoundManager.PlaySE("Common", "tap", false);
		WebViewWindow window = WebViewWindow.Create(GameUtility.GetTopUIRootObject(), 
		                                            GameDefine.GetGachaHimeRecommandedURL(id), 
		                                            Localize.Get("web_view_title_gacha_hime_recommanded"));
		HomeSceneManager homeSceneManager = NGUITools.FindInParents<HomeSceneManager>(uiObj);
		
		window.Open();
	}

	/// <summary>
	/// 金ガチャが欠けピースでやるのか抽選
	/// </summary>
	private bool IsUseStarGacha(){
		// 何かしらミスっていた場合
		if( DataManager.GetGachaInfo(_gacha_realmoney_id).onePriceMoonPiece <= 0){
			// Returns true, meaning pay in stars, when the moon-piece price is not positive or the
			// player holds fewer moon pieces than it. Moon pieces are used only when they cover
			// the full price: with a price of 5, holding 4 uses stars and holding 5 uses moon
			// pieces.
			return true;
		}

		return DataManager.GetMoonPiece() < DataManager.GetGachaInfo(_gacha_realmoney_id).onePriceMoonPiece;
	}
	
	/// <summary>
	/// 金10ガチャが欠けピースでやるのか抽選
	/// </summary>
	private bool IsUseStarGacha10(){
		// 何かしらミスっていた場合
		if( DataManager.GetGachaInfo(_gacha_realmoney_10_id).onePriceMoonPiece <= 0){
			// The same rule as IsUseStarGacha, applied to the star-10 entry.
			return true;
		}
		
		return DataManager.GetMoonPiece() < DataManager.GetGachaInfo(_gacha_realmoney_10_id).onePriceMoonPiece;
	}
	
	/// <summary>
	/// 金ガチャが欠けピースでやるのか抽選
	/// </summary>
	private bool IsUseStarGachaCommon(){
		// 何かしらミスっていた場合
		if( DataManager.GetGachaInfo(_gachaInfo.id).onePriceMoonPiece <= 0){
			// The same rule applied to the currently selected entry, so SetInfo must have run
			// first.
			return true;
		}
		
		return DataManager.GetMoonPiece() < DataManager.GetGachaInfo(_gachaInfo.id).onePriceMoonPiece;
	}

	/// <summary>
	/// GachaInfoが不正値を返さないか
	/// </summary>
	private bool IsGachainfoValid () {
		// Only the point, star and star-10 entries are required here; the beginner and tutorial
		// entries are not checked.
		bool isValied = 
			DataManager.GetGachaInfo( _gacha_point_id ) != null &&
			DataManager.GetGachaInfo( _gacha_realmoney_id ) != null &&
			DataManager.GetGachaInfo(_gacha_realmoney_10_id) != null;

		return isValied;
	}

	/// <summary>
	/// 共通ガチャの処理
	/// </summary>
	private void OnRealMoneyGachaCommonButton (int gachaId) {
		// Tap handler passed to every step and sheet item, which supplies its own gacha id. The
		// retry callback re-invokes this method with the same id, so the shop flow returns to the
		// same gacha.
		SoundManager.PlaySE("Common", "tap", false);
		
		// 重量チェックを通らない場合はここで終了
		if( _manager.CheckGachaCost() == false ) {
			_drag.enabled = false;
			return;
		}
		
		// Infoをセットする
		SetInfo (gachaId);
		
		Debug.Log("| id =" + _gachaInfo.id + "| price="+_gachaInfo.onePrice);
		
		// Gacha宝石確認用動作のウィンドウ
		ConfirmWindowItemCount windowItemCountStar = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
		
		// Currency is chosen per entry with IsUseStarGachaCommon, mirroring the fixed star
		// buttons.
		if(IsUseStarGachaCommon()){
			windowItemCountStar.MainText = this.GetHimeCountOverInfo() + 
				GameDefine.GetLocalString("gacha_star_confirm_window", new System.Object[] { _gachaInfo.onePrice });
			windowItemCountStar.MainTextAlign = ConfirmWindow.Align.CENTER;
			windowItemCountStar.Count = this.GetNowUserPossession();
			windowItemCountStar.Item = ConfirmWindowItemCount.GetType (_gachaInfo.priceType);
			windowItemCountStar.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, OnConfirmClose);
			windowItemCountStar.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, 
			                                 (ConfirmWindow cw2) => {	OnStarCommonConfirmOk(cw2, () => OnRealMoneyGachaCommonButton(gachaId) ); });
		}
		else{
			windowItemCountStar.MainText = this.GetHimeCountOverInfo() + 
				GameDefine.GetLocalString("gacha_moon_confirm_window", new System.Object[] { _gachaInfo.onePriceMoonPiece });
			windowItemCountStar.MainTextAlign = ConfirmWindow.Align.CENTER;
			windowItemCountStar.Count = DataManager.GetMoonPiece ();
			windowItemCountStar.Item = ConfirmWindowItemCount.ItemType.MOON;
			windowItemCountStar.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, OnConfirmClose);
			windowItemCountStar.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, 
			                                 (ConfirmWindow cw2) => {	OnStarCommonConfirmOk(cw2, () => OnRealMoneyGachaCommonButton(gachaId) ); });
		}
		windowItemCountStar.Open();
		_drag.enabled = false;
	}
	
	/// <summary>
	/// 決定後、共通金ガチャを行う
	/// </summary>
	private void OnStarCommonConfirmOk (ConfirmWindow w, System.Action onClose) {
		// お金のチェック
		if(IsUseStarGachaCommon() && CheckEnoughMoney() == false)
		{
			// Same failure and shop-retry flow as OnStarConfirmOk, decided by the selected entry's
			// own moon price.
			w.endAction = () => {
				ConfirmWindowItemCount windowItemCountStar2 = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
				windowItemCountStar2.MainText = Localize.Get("gacha_star_fail_window_confirm");
				windowItemCountStar2.Count = GetNowUserPossession();
				windowItemCountStar2.Item = ConfirmWindowItemCount.GetType (_gachaInfo.priceType);
				
				windowItemCountStar2.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CANCEL, OnConfirmClose);
				windowItemCountStar2.AddButtonData(ConfirmWindow.ButtonData.ButtonType.TO_SHOP, (ConfirmWindow toShop) => {
					toShop.endAction = () => {
						StartCoroutine(this._ShopOpen(onClose));
					};
					toShop.Close();
				});
				
				windowItemCountStar2.Open();
			};
			w.Close();
			return;
		}
		
		// Each list item draws once per confirmation.
		ScreenManager.ShowLoading();
		GachaDo(1, (dto) => {
			if (dto != null) {
				this.SwitchAnimation(dto, 0);
			}
			
			ScreenManager.HideLoading();
		}, () => {
			// nothing.
		});
		
		w.Close();
	}

	/// <summary>
	/// CARSDKバナーボタン押下処理
	/// </summary>
	private void OnCarSDKBtn()
	{
		SoundManager.PlaySE("Common", "tap", false);
		// Plays the tap sound, then hands control to the CAR SDK screen.
		UchihimeCAR.OpenCARSDK();
	}

	/// <summary>
	/// CARSDKボタンが表示可能か
	/// </summary>
	private bool CanViewCarSDKBtn()
	{
		// Decides whether OnEnableStart shows the CARSDK group above the point gacha.
		return UchihimeCAR.CanViewCarSDK();
	}
	
	/// <summary>
	///　インセンティブウォールボタン初期化
	///　@return 画面表示     　true:バナーを表示する        false:バナーを表示しない
	/// </summary>
	private bool SetIncentiveWallButton()
	{
		// Shows the banner only when CanViewIncentiveWallBtn is true and wall data exists. It
		// fills the text with the item name, stores the page URL for OnIncentiveWallBtn, and shows
		// the badge count only for new games. A true result makes OnEnableStart reserve
		// groupHeightArr[3] for the banner.
		IncentiveWallDto dto = DataManager.Instance.GetIncentiveWallData();
		
		if(CanViewIncentiveWallBtn() && dto != null)
		{			
			_incentiveWallBtn.SetActive(true);
			_incentiveWallDetailLabel.text = string.Format(Localize.Get("incentive_wall_text"), dto.itemName);
			_incentiveWallURL = dto.collaboPageUrl;
			_incentiveWallBadgeSprite.enabled = dto.isNewGame;
			_incentiveWallBadgeLabel.enabled = dto.isNewGame;

			if(dto.isNewGame)
			{
				_incentiveWallBadgeLabel.text = dto.newGameCount.ToString();
			}
			return true;
		}
		else
		{
			_incentiveWallBtn.SetActive(false);
		}
		
		return false;
	}
	
	/// <summary>
	/// インセンティブウォールボタン
	/// </summary>
	private void OnIncentiveWallBtn()
	{
		// Opens the URL stored by SetIncentiveWallButton in a web view under this object, with the
		// title bar hidden.
		WebViewWindow window = WebViewWindow.Create(this.gameObject,
		                                            _incentiveWallURL, 
		                                            string.Empty);
		window.HideTitle();
		window.Open();
	}
	
	/// <summary>
	/// インセンティブウォールボタンが表示可能か
	/// </summary>
	private bool CanViewIncentiveWallBtn()
	{
		// Without release-check data the incentive wall stays hidden; otherwise its agp flag
		// decides.
		if (DataManager.GetReleaseCheck() != null)
		{
			return DataManager.GetReleaseCheck().agp;
		}
		return false;		
	}
}
