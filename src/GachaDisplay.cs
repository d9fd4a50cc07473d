using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Holoville.HOTween;
using System;

public class GachaDisplay : DisplayBase
{

	public GachaExecuteDisplay _executeDisplayPrefab = null;
	public GachaHimeChangeAnimation _gachaHimeChangeAnimationPrefab = null;

	#region General UI
	[SerializeField] private GameObject _pointPlateObject = null;
	[SerializeField] private GameObject _pointStatusObject;
	[SerializeField] private GameObject _starPlateObject = null;
	[SerializeField] private GameObject _starPointObject = null;
	[SerializeField] private GameObject _starStatusObject;
	[SerializeField] private GameObject _starButtonObject;
	[SerializeField] private GameObject _gachaDetailBtn = null;
	[SerializeField] private GameObject _tutorialGachalBtnBackground;
	[SerializeField] private GameObject _commonGachalBtnBackground;
	[SerializeField] private GameObject _himeInfoAreaObject;

	[SerializeField] private HomeTopBannerCell _bannerObject;
	[SerializeField] private UITexture _bannerTexture;

	[SerializeField] private UILabel _pointOnceLabel;
	[SerializeField] private UILabel _pointCountLabel;
	[SerializeField] private UISprite _pointBtnSprite;
	[SerializeField] private UILabel _pointBtnLabel;
	[SerializeField] private UISprite _pointBtnGacha10Sprite;
	[SerializeField] private SpriteIntNumber2 _pointBtnGacha10Count;

	[SerializeField] private UILabel _starOnceLabel;
	[SerializeField] private UILabel _starCountLabel;
	[SerializeField] private UISprite _starBtnSprite;
	[SerializeField] private UILabel _starBtnLabel;

	[SerializeField] private UISprite _showHimeInfo_Element;
	[SerializeField] private UISprite _showHimeInfo_Rarity;
	[SerializeField] private UILabel _showHimeInfo_HimeType;
	[SerializeField] private UILabel _showHimeInfo_HimeName;
	[SerializeField] private UILabel _showHimeInfo_MaxSTR;
	[SerializeField] private UILabel _showHimeInfo_MasHP;
	[SerializeField] private UILabel _showHimeInfo_LeaderSkillName;
	[SerializeField] private UILabel _showHimeInfo_LeaderSkillMsg;

	[SerializeField] private Collider _changeHimeBtn;
	#endregion
	
	HomeSceneManager _manager = null;
	private int _gachaId = 0;
	private IGachaInfo _gachaInfo;
	
	private List<DailyGachaHimeInfo> _dailyGachahimeList;

	private List<GachaHimeWork> _deckHimeList;
	private List<GachaHimeWork> _deckHimeEvoList;
	
	private bool _disabling = false;
	private int pointGachaCount = 0; // pointガチャを引く回数
	private int starGachaCount = 0;
	readonly int _gacha_point_id = 1;
	readonly int _gacha_realmoney_id = 3;

	//新手UI
	private TutorialCursor _tutorialCursor;

	//ガチャ表示部分設定
	public Vector3 himeImgBaseCenterOffset = new Vector3 (-150f, -160f, 1f);
	public Vector2 himeImgShowSize = new Vector2(320, 480);
	public Vector2 himeImgClipAreaCenterPos = new Vector2(0, 85);
	public Vector2 himeImgClipAreaSize = new Vector2(640, 640);
	private Vector3 tutorialStarGachaBtnPos = new Vector3(-52, 0, 0);
	private Vector3 defaultStarGachaBtnPos = new Vector3 (119, 202, 0);

	private int currentShowHimePos = -1;
	private Vector3 tutorialGachaBtnArrowOffset = new Vector3(250f,-20f, -200f);
	public float ShowHimeTime = 5;
	public float ChangeHimeFadeTime = 0.5f;
	public float ChangeHimeLastTime = 0f;

	private GachaHimeChangeAnimation himeChangeAnim;

	//Gacha情報
	private Vector3 pointInfoPos = new Vector3(112f, -96f, -10f);
	private Vector3 starInfoPos = new Vector3(50f,-96f,-10f);

	Tweener pointInfoTw;
	Tweener starInfoTw;
	public float gachaInfoAnimTime = 0.4f;

    public override void OnStart()
    {
        _manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
        _manager.RegistDisplay(HomeSceneManager.DisplayState.GACHA_TOP, this);
		currentShowHimePos = -1;
		SetActive(false);
    }

	public override void OnEnableStart()
	{

		_deckHimeList = new List<GachaHimeWork>();
		_deckHimeEvoList = new List<GachaHimeWork>();
		
		_dailyGachahimeList = DataManager.GetGachaHimeList();


		//===============見栄えを調整==============

		UIRoot uiRoot =NGUITools.FindInParents<UIRoot>(gameObject);
		Debug.Log("uiroot.manualHeight = "+uiRoot.manualHeight);


	

		if (TutorialManager.IsTutorialEnd) {


						
			if(uiRoot.manualHeight > 960){
				_himeInfoAreaObject.transform.localPosition = new Vector3(0,-1024f,0);
			
				himeImgBaseCenterOffset = new Vector2 (-120f, 180f);

				himeImgClipAreaCenterPos = new Vector2(0, 118);
				himeImgClipAreaSize = new Vector2(640, 640);
				_manager.GetHeaderComponent().SetTitleBar(Localize.Get("gacha_title"));
			}else{
				_himeInfoAreaObject.transform.localPosition = new Vector3(0,-970f,0);
				himeImgBaseCenterOffset = new Vector2 (-120f, 120f);
				himeImgClipAreaCenterPos = new Vector2(0, 83);
				himeImgClipAreaSize = new Vector2(640, 640);
				_manager.GetHeaderComponent().SetTitleBar(Localize.Get("gacha_title"), HomeHeaderButton.LeftType.BACK, OnBackButton);
			}

			_manager.GetHeaderComponent().SetHeaderState(HomeHeaderGroup.HeaderState.NORMAL);
			
			
			
			
			_tutorialGachalBtnBackground.SetActive(false);
			_commonGachalBtnBackground.SetActive(true);
			

			_starButtonObject.transform.localScale = new Vector3(1f,1f,1f);
		}else{
			
			_manager.GetHeaderComponent().SetTitleBar(Localize.Get("gacha_title"));
			
			
			_manager.GetHeaderComponent().SetHeaderState(HomeHeaderGroup.HeaderState.NORMAL);
			
			if(_starPlateObject != null){
				_starPlateObject.transform.localPosition = tutorialStarGachaBtnPos;
			}
			if(uiRoot.manualHeight > 960){
				tutorialGachaBtnArrowOffset = new Vector3(163f,32f, -200f);
			}else{
				tutorialGachaBtnArrowOffset = new Vector3(180f,50f, -200f);
			}

			_tutorialGachalBtnBackground.SetActive(true);
			_commonGachalBtnBackground.SetActive(false);
			_starButtonObject.transform.localScale = new Vector3(1.4f,1.4f,1f);
			
		}


		//========================================
		SetStarBtnActive(true);
		SetPointBtnActive(true);

		_gachaDetailBtn.SetActive(true);

		if (TutorialManager.IsTutorialEnd){
			SetActive(true);
			_updateStatus(DataManager.GetUserBaseStatus().point, DataManager.GetUserStatus().realMoney);
			
			_deckHimeList.Clear();
			_deckHimeEvoList.Clear();

			UpdateGachaBtnStatus();

		}else{
			StartCoroutine(ExecuteTutorial());
			return;
		}

		_disabling = false;
		
		
	}

	

	public void OnBackButton()
	{
		
		_manager.SwitchDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP, 1f);
	}

	public override void OnEnableComplete()
    {
		if(TutorialManager.IsTutorialEnd){

			_starPlateObject.transform.localPosition = defaultStarGachaBtnPos;
			_changeHimeBtn.enabled = true;
			
			List<BannerInfo> infoList = DataManager.GetBannerAddressList(DataManager.Banner.GACHA);
			_bannerObject.SetBanner(infoList);
			
			
			currentShowHimePos = -1;
			UpdateShowHimeInfo (0,0);
			StartCoroutine(ChangeShowHime(0, true)); // 錯開Enable動畫


		}else{
			_starPlateObject.transform.localPosition = tutorialStarGachaBtnPos;
			_changeHimeBtn.enabled = false;

		}
	}
	private string GetMainTextByDevice(string name)
	{

#if UNITY_IOS && !UNITY_EDITOR
		return name + "_ios";
#else
		return name + "_android";
#endif

	}

	private void UpdateShowHimeInfo(int index, int currentHimeIndex){

		DailyGachaHimeEvolutionInfo dailyGachaHimeEvoInfo = _dailyGachahimeList[index].evolutions[currentHimeIndex];
		
		UpdateShowHimeInfo(dailyGachaHimeEvoInfo);
		
		}
	private void UpdateShowHimeInfo(DailyGachaHimeEvolutionInfo dailyGachaHimeEvoInfo){
		
		
		Debug.Log("UpdateShowHimeInfo = "+dailyGachaHimeEvoInfo.id);
		
		_showHimeInfo_MaxSTR.text = ""+dailyGachaHimeEvoInfo.maxStr;
		_showHimeInfo_MasHP.text = ""+dailyGachaHimeEvoInfo.maxHp;
		
		HimeWork hime = new HimeWork(dailyGachaHimeEvoInfo.id, HimeWork.IdType.HIME, null);
		
		
		_showHimeInfo_HimeType.text = hime.GetHimeWord(GameDefine.HimeWordType.DEGREE);
		_showHimeInfo_HimeName.text = hime.GetHimeWord(GameDefine.HimeWordType.FULL_NAME);

		_showHimeInfo_LeaderSkillName.text = hime.BaseInfo.leaderSkill != null ? hime.BaseInfo.leaderSkill.name : HimeLeaderSkillInfo.LeaderSkillNoneName();
		_showHimeInfo_LeaderSkillMsg.text = hime.BaseInfo.leaderSkill != null ? hime.BaseInfo.leaderSkill.mesg : HimeLeaderSkillInfo.LeaderSkillNoneMesg();
		
		switch(hime.BaseInfo.attributeType){
		case GameDefine.AttributeType.NONE:
			_showHimeInfo_Element.enabled = false;
			break;
		case GameDefine.AttributeType.FIRE:
			_showHimeInfo_Element.spriteName = "common_element_FIRE";
			_showHimeInfo_Element.enabled = true;
			break;
		case GameDefine.AttributeType.WATER:
			_showHimeInfo_Element.spriteName = "common_element_WATER";
			_showHimeInfo_Element.enabled = true;
			break;
		case GameDefine.AttributeType.WIND:
			_showHimeInfo_Element.spriteName = "common_element_WIND";
			_showHimeInfo_Element.enabled = true;
			break;
		case GameDefine.AttributeType.LIGHT:
			_showHimeInfo_Element.spriteName = "common_element_LIGHT";
			_showHimeInfo_Element.enabled = true;
			break;
		case GameDefine.AttributeType.DARK:
			_showHimeInfo_Element.spriteName = "common_element_DARK";
			_showHimeInfo_Element.enabled = true;
			break;
		}
		


		_showHimeInfo_Rarity.spriteName = string.Empty ;
		switch(hime.BaseInfo.rare){
		case GameDefine.RarelityType.N1:
			_showHimeInfo_Rarity.spriteName = "common_txt_rare_n0";
			break;
		case GameDefine.RarelityType.N2:
			_showHimeInfo_Rarity.spriteName = "common_txt_rare_n1";
			break;
		case GameDefine.RarelityType.N3:
			_showHimeInfo_Rarity.spriteName = "common_txt_rare_n2";
			break;
		case GameDefine.RarelityType.R1:
			_showHimeInfo_Rarity.spriteName = "common_txt_rare_r0";
			break;
		case GameDefine.RarelityType.R2:
			_showHimeInfo_Rarity.spriteName = "common_txt_rare_r1";
			break;
		case GameDefine.RarelityType.R3:
			_showHimeInfo_Rarity.spriteName = "common_txt_rare_r2";
			break;
		case GameDefine.RarelityType.HR1:
			_showHimeInfo_Rarity.spriteName = "common_txt_rare_hr0";
			break;
		case GameDefine.RarelityType.HR2:
			_showHimeInfo_Rarity.spriteName = "common_txt_rare_hr1";
			break;
		case GameDefine.RarelityType.HR3:
			_showHimeInfo_Rarity.spriteName = "common_txt_rare_hr2";
			break;
		case GameDefine.RarelityType.SR1:
				_showHimeInfo_Rarity.spriteName = "common_txt_rare_sr0";
				break;
		case GameDefine.RarelityType.SR2:
				_showHimeInfo_Rarity.spriteName = "common_txt_rare_sr1";
				break;
		case GameDefine.RarelityType.SR3:
				_showHimeInfo_Rarity.spriteName = "common_txt_rare_sr2";
				break;
		}
	}

	public override void OnDisableStart()
	{
		_disabling = true;

		if(TutorialManager.IsTutorialEnd){
			_bannerObject.DisableBanner();
		}else if(_tutorialCursor != null){
			_tutorialCursor.Delete();
		}
	}

	public override void OnDisableComplete()
	{
		
		if (himeChangeAnim != null) {
			Destroy (himeChangeAnim.gameObject);
		}

		DestroyGachaInfosPanelAnim();
		
		
		SetActive(false);
	}

	public void UpdateStatus()
	{
		_updateStatus(DataManager.GetUserBaseStatus().point , DataManager.GetUserStatus().realMoney );
	}
	private void _updateStatus(int pointCurrent, int starCurrent)
	{
		int medalOnce = DataManager.GetGachaInfo(_gacha_point_id).onePrice;
		_pointOnceLabel.text = medalOnce.ToString();
		_pointCountLabel.text = (pointCurrent / medalOnce).ToString();

		int starOnce = DataManager.GetGachaInfo(_gacha_realmoney_id).onePrice;
		int starCount = starCurrent / starOnce;
		
		_starOnceLabel.text = starOnce.ToString();
		_starCountLabel.text = starCount.ToString();
	}

	void OnStarGachaDetail()
	{
		string lUrl = GameDefine.GACHA_DETAIL_URL;
		string lTitle = Localize.Get("web_view_title_gacha_detail");
		WebViewWindow lWindow = WebViewWindow.Create(GameUtility.GetTopUIRootObject(), lUrl, lTitle);
		lWindow.Open();
	}
	//PointガチャをＯＫボタン
	void OnGameMoneyGachaButton()
	{
		SoundManager.PlaySE("Common", "tap", false);
		if (!_manager.CheckGachaCost())
		{
			return;
		}
		
		SetInfo(_gacha_point_id);
		
		ConfirmWindowItemCount w = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
		w.MainText = GameDefine.GetLocalString("gacha_medal_confirm_window", new object[] {_gachaInfo.onePrice});
		w.Count = GetNowUserPossession();
		w.Item = ConfirmWindowItemCount.GetType(_gachaInfo.priceType);
		w.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, OnConfirmClose);
		w.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, OnMedalConfirmOk);
		w.Open();
	}
	//１０回済みガチャする
	void OnGameMoneyGacha10Button()
	{
		SoundManager.PlaySE("Common", "tap", false);
		if (!_manager.CheckGachaCost())
		{
			return;
		}
		SetInfo(1);
		ConfirmWindowItemCount w = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
		w.MainText = GameDefine.GetLocalString("gacha_medal_confirm_window", new object[] { _gachaInfo.onePrice * pointGachaCount});
		w.Count = GetNowUserPossession();
		w.Item = ConfirmWindowItemCount.GetType(_gachaInfo.priceType);
		w.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, OnConfirmClose);
		w.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, OnMedal10ConfirmOk);
		w.Open();
	}
	void OnMedalConfirmOk(ConfirmWindow w)
	{
		if (!CheckEnoughMoney())
		{
			w.endAction = () => {
				ConfirmWindowItemCount w2 = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
				w2.MainText = Localize.Get("gacha_medal_fail_window");
				w2.Count = GetNowUserPossession();
				w2.Item = ConfirmWindowItemCount.GetType(_gachaInfo.priceType);
				w2.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, OnConfirmClose);
				w2.Open();
			};
			w.Close();
			return;
		}
		
		GachaDo(1, (GachaResultDto dto) =>
		{
			if (dto != null){
				SwitchAnimation(dto, 0);
			}
		} , () => {
		});
		w.Close();
	}
	void OnMedal10ConfirmOk(ConfirmWindow w)
	{
		if (!CheckEnoughMoney(pointGachaCount))
		{
			w.endAction = () => {
				ConfirmWindowItemCount w2 = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
				w2.MainText = Localize.Get("gacha_medal_fail_window");
				w2.Count = GetNowUserPossession();
				w2.Item = ConfirmWindowItemCount.GetType(_gachaInfo.priceType);
				w2.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, OnConfirmClose);
				w2.Open();
			};
			w.Close();
			return;
		}

		GachaDo(pointGachaCount, (GachaResultDto dto) =>
		        {
			if (dto != null){
				SwitchAnimation(dto, 0);
			}
		} , () => {
		});
		w.Close();
	}

	//star-gacha 
	void OnRealMoneyGachaButton()
	{
		SoundManager.PlaySE("Common", "tap", false);
		if(!_manager.CheckGachaCost()){
			return;
		}

		if(TutorialManager.IsTutorialEnd){
			SetInfo(_gacha_realmoney_id);
			
			ConfirmWindowItemCount w = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
			w.MainText = GameDefine.GetLocalString(GetMainTextByDevice("gacha_star_confirm_window"), new object[] {_gachaInfo.onePrice});
			w.Count = GetNowUserPossession();
			w.Item = ConfirmWindowItemCount.GetType(_gachaInfo.priceType);
			w.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, OnConfirmClose);
			w.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, (ConfirmWindow cw2) => {
				OnStarConfirmOk(cw2,OnRealMoneyGachaButton);
			});

			
			w.Open();	
		}else{
			//star無料ガチャ
			SetInfo(5);
			GachaDo(1, (GachaResultDto dto) =>
			{
				//free star gacha done -> go to home with quest
				if (!TutorialManager.IsTutorialEnd && TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_GACHA)
					{
						TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_2);
					}



					SwitchAnimation(dto, 0);
	
			} , () => {
			});
				
		}

		
	}
	//１０回済みガチャする
	void OnRealMoneyGacha10Button()
	{
		SoundManager.PlaySE("Common", "tap", false);
		if(!_manager.CheckGachaCost()){
			return;
		}

		SetInfo(4); //固定

		ConfirmWindowItemCount w = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
		w.MainText = GameDefine.GetLocalString(GetMainTextByDevice("gacha_star_confirm_window"), new object[] {_gachaInfo.onePrice});
		w.Count = GetNowUserPossession();
		w.Item = ConfirmWindowItemCount.GetType(_gachaInfo.priceType);
		w.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, OnConfirmClose);
		w.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, (ConfirmWindow cw2) => {
			OnStarConfirmOk(cw2,OnRealMoneyGacha10Button);
		});
		w.Open();
	}
	void OnStarConfirmOk(ConfirmWindow w,System.Action onClose)
	{
		if (!CheckEnoughMoney()) // １回あるべき
		{
			w.endAction = () => {
				ConfirmWindowItemCount w2 = CommonWindowBase.Create<ConfirmWindowItemCount>(_manager.gameObject);
				w2.MainText = Localize.Get(GetMainTextByDevice("gacha_star_fail_window_confirm"));
				w2.Count = GetNowUserPossession();
				w2.Item = ConfirmWindowItemCount.GetType(_gachaInfo.priceType);
				w2.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CANCEL, OnConfirmClose);
				w2.AddButtonData(ConfirmWindow.ButtonData.ButtonType.TO_SHOP, (ConfirmWindow toShop) => {
					toShop.endAction = () => {
						StartCoroutine(_ShopOpen(onClose));
						
					};
					toShop.Close();
				}); 
				w2.Open();
			};
			w.Close();
			return;
		}

		ScreenManager.ShowLoading ();

		GachaDo(1, (GachaResultDto dto) =>
		{
			if (dto != null){
				SwitchAnimation(dto, 0);
			}
			ScreenManager.HideLoading ();
		} , () => {
			ScreenManager.HideLoading ();
		});
		w.Close();
	}

	private IEnumerator _ShopOpen(System.Action onClose)
	{

		// ダミーUIを処理
		ScreenManager.SetUIDammyHitArea(true);

		Task _task = Task.StartNew(task => { }).ContinueWithTask(task => { });
		_task.OnComplete(obj =>
		                 {
			// ダミーUIを処理
			ScreenManager.SetUIDammyHitArea(false);
		});
		yield return 0;
	}


	
	
	
	
	void OnConfirmClose(ConfirmWindow w)
	{
		SoundManager.PlaySE("Common", "back", false);
		w.Close();
	}
	//--------gacha部分---------

	
	
	private void OnShowNextHime(){
		StartCoroutine(ChangeShowHime(currentShowHimePos + 1, true));
	}
	
	private void OnShowPreviousHime(){
	
		StartCoroutine(ChangeShowHime(currentShowHimePos > 0 ? currentShowHimePos -1 : _dailyGachahimeList.Count -1, false));
	}

	private void SwitchAnimation(GachaResultDto result, int mode)
	{
		List<GachaExecuteDisplay.GachaData> datas = new List<GachaExecuteDisplay.GachaData>();
		for (int i = 0; i < result.hime.Count; i++)
		{
			HimeWork hime = new HimeWork(result.hime[i]);
			
			GameDefine.ItemVisualType type = GameDefine.GetVisualTypeByRarelity(hime.Rarelity);
			datas.Add(new GachaExecuteDisplay.GachaData(){ himeWork = hime, crystalType = type});
		}

		GachaExecuteDisplay executeDisplay = (GachaExecuteDisplay)Instantiate(_executeDisplayPrefab);
		GameUtility.InitializeLocalTransform(_manager.gameObject, executeDisplay.gameObject);
		executeDisplay.SetData(datas, result.newGetHimeIdDict, result, _gachaInfo);
		_manager.RegistDisplay(HomeSceneManager.DisplayState.GACHA_EXECUTE, executeDisplay);
		_manager.SwitchDisplay(HomeSceneManager.DisplayState.GACHA_EXECUTE);
	}



	private void SetInfo(int gachaId)
	{
		_gachaId = gachaId;
		_gachaInfo = DataManager.GetGachaInfo(gachaId);

		Debug.LogWarning("GachaInfo - ");
		Debug.Log("id - " + gachaId + ", type:"+ _gachaInfo.priceType);
	}

	private bool CheckEnoughMoney(int num = 1)
	{
		if (_gachaInfo == null)
		{
			Debug.LogError("CheckEnoughMoney - Error! _gachaInfo == null");
			return false;
		}

		return (GetNowUserPossession() >= _gachaInfo.onePrice * num);
	}

	private int GetNowUserPossession()
	{
		if (_gachaInfo.priceType == GameDefine.ItemType.REAL_MONEY)
		{
			return DataManager.GetRealMoney();
		}

		return DataManager.GetPoint();
	}

	private void GachaDo(int GachaCount, Action<GachaResultDto> onEnd, Action onFail)
	{
		if (_gachaInfo == null)
		{
			Debug.LogError("GachaDo - Error! _gachaInfo == null");
			return;
		}

		UchihimeGameService.Instance.GachaDo(_gachaInfo, GachaCount, (GachaResultDto dto) => {
			Debug.Log("GachaDo Success! id:" + _gachaId);
			if (onEnd != null)
			{
				onEnd(dto);
			}
		} , (SgApiErrorInfo errorInfo) => {
			Debug.LogError("GachaDo Fail! id:" + _gachaId);
			if (onFail != null)
			{
				onFail();
			}
		}
		);
	}

	

	//Tutorial做る
	private IEnumerator ExecuteTutorial()
	{
		SetActive(true);
		_manager.GetHeaderComponent().SetHeaderState(HomeHeaderGroup.HeaderState.NORMAL);
		Debug.Log("==================ExecuteTutorial HomeHeaderGroup.HeaderState.NORMAL==============");
		_gachaDetailBtn.SetActive(false);


		_starPointObject.SetActive(false);
		_pointPlateObject.SetActive(false);
		_starStatusObject.SetActive(false);
		SetStarBtnActive(false);
		
		_himeInfoAreaObject.SetActive(false);
		
		if (TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_GACHA) {
			
			_updateStatus (0, DataManager.GetGachaInfo(_gacha_realmoney_id).onePrice);
			_manager.GetFooterComponent ().SetBlack (HomeFooterTab.TabType.NONE);

			CommonTextSpeak speak = CommonTextSpeak.OpenTalk (gameObject, Localize.Get (GetMainTextByDevice("tutorial_gacha_b")), CommonTextSpeak.SkipBtnLocation.Default, GameDefine.HimeVoiceType.NONE, "main");
			speak.transform.localPosition = new Vector3 (0f, -200f, -75f);
			speak.endAction = () => {

				//カーソル表示する
				
				Vector3 pos = GameUtility.GetNGUIGlobalPosition(_starBtnSprite.gameObject);
				pos.x += tutorialGachaBtnArrowOffset.x;
				pos.y += tutorialGachaBtnArrowOffset.y;
				pos.z = tutorialGachaBtnArrowOffset.z;
				_tutorialCursor = TutorialCursor.Create(gameObject, pos, 135f);

				SetPointBtnActive(false);
				SetStarBtnActive(true);

			};

		} else if (TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_2) {	//フリーガチャ後

			SetStarBtnActive(false);
			_updateStatus (0, 0);
			_manager.GetFooterComponent ().SetBlack (HomeFooterTab.TabType.NONE);

			yield return StartCoroutine (TutorialPartyReplace ());

			CommonTextSpeak speak = CommonTextSpeak.OpenTalk (gameObject, Localize.Get ("tutorial_stage_select_2a"), CommonTextSpeak.SkipBtnLocation.Default, GameDefine.HimeVoiceType.NONE, "main");
			speak.transform.localPosition = new Vector3 (0f, -200f, -75f);
			speak.endAction = () => {
			
				_manager.GetFooterComponent ().SetBlack (HomeFooterTab.TabType.QUEST);

				Vector3 pos = GameUtility.GetNGUIGlobalPosition(_manager.GetFooterComponent ().gameObject );
				pos.x += -80f;
				pos.y += 150f;
				pos.z = -150f;
				_tutorialCursor = TutorialCursor.Create(gameObject, pos, 135f);
			};
		}

		yield break;
	}

	private IEnumerator TutorialPartyReplace()
	{
		
		List<int> newDeck = new List<int>();
		List<UserHimeStatus> himes = DataManager.GetUserStatus().himeList;
		
		for (int i = 0; i < 4; i++)
		{
			if (himes.Count > i)
			{
				newDeck.Add(himes[i].orgId);
			}
			else
			{
				newDeck.Add(0);
			}
		}
		
		bool isConnecting = true;
		UchihimeGameService.Instance.PartyReplace(newDeck, () => { 
			DebugManager.DrawDebugMessageBox("PartyReplace:success", 3f);
			isConnecting = false; 
		} ,  (SgApiErrorInfo errorInfo) => { 
			isConnecting = false; 
		} );
		
		while (isConnecting)
		{
			yield return 0;
		}
	}



	private IEnumerator ChangeShowHime(int showHimeIndex, bool isGoLeft){

		Debug.Log ("ChangeShowHime Click" + showHimeIndex);
		
		if (_disabling) {
			yield break;
		}
		_disabling = true;
		currentShowHimePos =showHimeIndex >= 0 ? showHimeIndex : -showHimeIndex + _dailyGachahimeList.Count;
		currentShowHimePos = currentShowHimePos % _dailyGachahimeList.Count;

		if (himeChangeAnim != null) {
			yield return StartCoroutine(himeChangeAnim.HiddenHimeAnimation(isGoLeft));
			himeChangeAnim = null;
		}
		

		DailyGachaHimeInfo dailyGachaHimeInfo = _dailyGachahimeList [currentShowHimePos];

		himeChangeAnim = (GachaHimeChangeAnimation)Instantiate(_gachaHimeChangeAnimationPrefab);
		himeChangeAnim.transform.parent = transform;
		himeChangeAnim.transform.localEulerAngles = Vector3.zero;
		himeChangeAnim.transform.localScale = Vector3.one;
		himeChangeAnim.transform.localPosition = Vector3.zero;

		
		himeChangeAnim.InitChangeHimeAnimation(gameObject, dailyGachaHimeInfo, ShowHimeTime, ChangeHimeFadeTime, himeImgBaseCenterOffset, himeImgShowSize, UpdateShowHimeInfo);
		himeChangeAnim.clipPanel.clipRange = new Vector4(himeImgClipAreaCenterPos.x, himeImgClipAreaCenterPos.y,himeImgClipAreaSize.x, himeImgClipAreaSize.y);
		yield return StartCoroutine(himeChangeAnim.StartFirstHimeAnimation(null, isGoLeft));
		Debug.Log("StartFirstHimeAnimation "+ Time.time);
		_disabling = false;
	}

	public void OnChangeHimeBetweenEvoAndNormal(){
		Debug.Log("OnChangeHimeBetweenEvoAndNormal "+Time.time);
		if(himeChangeAnim != null ){
			himeChangeAnim.ChangHimeImmediately();
		}
	}

	public void UpdateGachaBtnStatus(){
		int currentPoint = DataManager.GetPoint();
		int currentStar = DataManager.GetRealMoney();

		int onceMedal = DataManager.GetGachaInfo(_gacha_point_id).onePrice;
		int onceStar = DataManager.GetGachaInfo(_gacha_realmoney_id).onePrice;
		
		_pointCountLabel.text = ""+currentPoint/onceMedal;
		_starCountLabel.text = ""+currentStar/onceStar;
		
		pointGachaCount = Mathf.Clamp(currentPoint/onceMedal, 0, 10);
		starGachaCount = currentStar / onceStar;
		_pointBtnGacha10Count.UpdateNumber( pointGachaCount <= 1 ? 10 : pointGachaCount);

		if(pointGachaCount <= 1){
			SetPointBtnGacha10Active(false);
		}else{
			SetPointBtnGacha10Active(true);
		}


		// star,pointガチャアニメーション
		if (TutorialManager.IsTutorialEnd) {
			UpdateGachaInfosPanelAnimation();

		} else {
			DestroyGachaInfosPanelAnim();
		}



	}

	#region gachA info 
	private void DestroyGachaInfosPanelAnim(){
		if (pointInfoTw != null) {
			pointInfoTw.Kill ();
			pointInfoTw = null;
		}
		if (starInfoTw != null) {
			starInfoTw.Kill ();
			starInfoTw = null;
		}
		
	}
	private void UpdateGachaInfosPanelAnimation(){
		// point 
		if (pointInfoTw == null) {
			
			_pointStatusObject.transform.localPosition = pointInfoPos;
			pointInfoTw = HOTween.To (_pointStatusObject.transform, gachaInfoAnimTime, new TweenParms ().Prop ("localPosition", new Vector3 (0f, -10f, 0f), true).Ease (EaseType.Linear).Loops (-1, LoopType.YoyoInverse));
		}
		if (pointGachaCount > 0) {
			pointInfoTw.Play ();
		
		} else {
			pointInfoTw.Pause ();
		}
		//star 
		if (starInfoTw == null) {
			
			_starStatusObject.transform.localPosition = starInfoPos;
			starInfoTw = HOTween.To (_starStatusObject.transform, gachaInfoAnimTime, new TweenParms ().Prop ("localPosition", new Vector3 (0f, -10f, 0f), true).Ease (EaseType.Linear).Loops (-1, LoopType.YoyoInverse));
		}
		if (starGachaCount > 0) {
			starInfoTw.Play ();
		} else {
			starInfoTw.Pause ();
		}
	}
	#endregion

	private void SetStarBtnActive(bool isActive) {
		if (isActive) {
			_starBtnSprite.color = Color.white;
			_starBtnSprite.collider.enabled = true;
			_starBtnLabel.color = Color.white;
		} else {
			_starBtnSprite.color = Color.gray;
			_starBtnSprite.collider.enabled = false;
			_starBtnLabel.color = Color.gray;
		}
	}

	private void SetPointBtnActive(bool isActive) {
		if (isActive) {
			_pointBtnSprite.color = Color.white;
			_pointBtnSprite.collider.enabled = true;
			_pointBtnLabel.color = Color.white;
		} else {
			_pointBtnSprite.color = Color.gray;
			_pointBtnSprite.collider.enabled = false;
			_pointBtnLabel.color = Color.gray;
		}
	}

	private void SetPointBtnGacha10Active(bool isActive) {
		if (isActive) {
			_pointBtnGacha10Sprite.collider.enabled = true;
			_pointBtnGacha10Sprite.color = Color.white;
			_pointBtnGacha10Count.SetColor(Color.white);
		} else {
			_pointBtnGacha10Sprite.collider.enabled = false;
			_pointBtnGacha10Sprite.color = Color.gray;
			_pointBtnGacha10Count.SetColor(Color.gray);
		}
	}
}
