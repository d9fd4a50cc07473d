/*
 * Draws the four ability slots of a princess's status panel and shows the slots' cost total.
 * InitAbilities sets each slot's icon, keyhole and click handler from a HimeWork and fills the two
 * cost labels. When the data carries a pre-enhancement snapshot, only abilities that existed
 * before the enhancement are shown at once. ShowAbilityAwake then reveals the new ones one by one
 * with sound and a scale effect, and ShowUnlockEffect flashes a keyhole away. Clicks reach
 * handlers by name through the UIButtonMessage on each keyhole object; those handlers open info
 * windows under the HomeSceneManager found in Start and read the works stored by InitAbilities.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// HomeHimeInformationStatusAbility
/// 能力部分
/// </summary>
public class HomeHimeInformationStatusAbility : MonoBehaviour {

	// 能力のアイコン
	[SerializeField]
	private UISprite[] _abililitySprites;
	// 能力スロットの穴
	[SerializeField]
	private UISprite[] _abililityKeyholeSprites;

	// 能力スロットの穴フラッシュ
	[SerializeField]
	private UISprite[] _abililityKeyholeFlashSprites;

	// コスト
	[SerializeField]
	private UILabel _costLabel;

	// 最大コスト
	[SerializeField]
	private UILabel _maxCostLabel;

	// 親
	private HomeSceneManager _manager;

	/// <summary>
	/// 表示しているデータ
	/// </summary>
	public HimeInformationData Data{
		get;
		private set;
	}

	/// <summary>
	/// 表示したときのワーク
	/// </summary>

	private HimeWork _work;
	/// <summary>
	/// _work supplies the slots, costs and click lookups; _afterHimeWork is the post-enhancement
	/// work taken from the data, read only by OnShowAblityWindowNew, and it is null when
	/// InitAbilities got no data.
	/// </summary>
	private HimeWork _afterHimeWork;


	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start() {
		// The window-opening handlers use _manager.gameObject, so they need Start to have run and
		// a HomeSceneManager above this object.
		_manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update() {
	}


	/// <summary>
	/// 基礎能力の初期化
	/// </summary>
	public void InitAbilities(HimeWork w, HimeInformationData data)
    {

        _work = w;
        _afterHimeWork = data != null ? data.himeWork : null;
        // AbilityList comes from w, not from data, so the plain slot fill and the cost sum below
        // both use the work passed in.
        System.Collections.Generic.List<HimeAbilityInfo> AbilityList = _work.AbilityInfoList;
        if (data == null || data.enhancePrevHime == null)
        {
            // Each slot is first reset to a visible, clickable keyhole with its flash and icon
            // hidden. The branches then pick one state in this order: filled, open but empty,
            // love-locked fourth slot, or plain keyhole.
            for (int j = 0; j < 4; j++)
            {
                _abililityKeyholeFlashSprites[j].enabled = false;
                _abililityKeyholeSprites[j].enabled = true;
                _abililityKeyholeSprites[j].collider.enabled = true;
                _abililitySprites[j].enabled = false;
                _abililitySprites[j].collider.enabled = false;
                //穴に入る能力があるかどうか
                if (AbilityList != null && AbilityList.Count > j)
                {
                    //穴に入っている
                    HimeAbilityInfo abilityInfo = AbilityList[j];
                    GameDefine.AbilityType abilityType = GameDefine.AbilityTypeWithString(abilityInfo.type);
                    _abililitySprites[j].enabled = true;
                    _abililitySprites[j].spriteName = GameDefine.GetAbilitySprite(abilityType);
                    _abililityKeyholeSprites[j].enabled = false;
                    // The keyhole's sprite is hidden but its collider stays enabled, so clicks
                    // still reach this UIButtonMessage; OnShowAblityWindow finds the slot by
                    // matching the sender against the keyhole array.
                    _abililityKeyholeSprites[j].gameObject.GetComponent<UIButtonMessage>().functionName = "OnShowAblityWindow";
                }
                else if (_work.AbilitySlotCost > j)
                {
                    //穴はあく
                    _abililitySprites[j].enabled = true;
                    _abililitySprites[j].spriteName = "ability-blank";
                    _abililityKeyholeSprites[j].enabled = false;
                    _abililityKeyholeSprites[j].gameObject.GetComponent<UIButtonMessage>().functionName = "";
                }
                else if (j == 3 && _work.Love < GameDefine.BORDER_LOVE_KEYOPEN)
                {
                    //4つめの穴はあかない
                    _abililityKeyholeSprites[j].spriteName = "icon_livelock";
                    _abililityKeyholeSprites[j].gameObject.GetComponent<UIButtonMessage>().functionName = "OnClickKeyholeLove";
                }
                else
                {
                    //穴があく(能力はない)
                    _abililityKeyholeSprites[j].spriteName = "icon-keyhole";
                    _abililityKeyholeSprites[j].gameObject.GetComponent<UIButtonMessage>().functionName = "OnClickKeyhole";
                }
            }
        }
        else
        {
            // After an enhancement, a slot shows its icon now only if the same ability id is in
            // enhancePrevHime; newly gained abilities stay hidden here so that ShowAbilityAwake
            // can reveal them.
            for (int j = 0; j < 4; j++)
            {
                _abililityKeyholeFlashSprites[j].enabled = false;
                _abililityKeyholeSprites[j].enabled = true;
                _abililityKeyholeSprites[j].collider.enabled = true;
                _abililitySprites[j].enabled = false;
                _abililitySprites[j].collider.enabled = false;
                HimeAbilityInfo newAbility = null;
                HimeAbilityInfo isOldAbility = null;
                // The new ability list comes from data.himeWork, while AbilitySlotCost and Love
                // below are still read from _work.
                if (data.himeWork.AbilityInfoList.Count > j)
                {
                    newAbility = data.himeWork.AbilityInfoList[j];
                    isOldAbility = data.enhancePrevHime.AbilityInfoList.Find(obj => obj.id == newAbility.id);
                }

                if (isOldAbility != null)
                {
                    //穴に入っている
                    GameDefine.AbilityType abilityType = GameDefine.AbilityTypeWithString(newAbility.type);
                    _abililitySprites[j].enabled = true;
                    _abililitySprites[j].spriteName = GameDefine.GetAbilitySprite(abilityType);
                    _abililityKeyholeSprites[j].enabled = false;
                    _abililityKeyholeSprites[j].gameObject.GetComponent<UIButtonMessage>().functionName = "OnShowAblityWindow";
                }
                else if (_work.AbilitySlotCost > j)
                {
                    //穴はあく
                    _abililityKeyholeSprites[j].enabled = false;
                    _abililityKeyholeSprites[j].gameObject.GetComponent<UIButtonMessage>().functionName = "";
                }
                else if (j == 3 && _work.Love < GameDefine.BORDER_LOVE_KEYOPEN)
                {
                    //4つめの穴はあかない
                    _abililityKeyholeSprites[j].spriteName = "icon_livelock";
                    _abililityKeyholeSprites[j].gameObject.GetComponent<UIButtonMessage>().functionName = "OnClickKeyholeLove";
                }
                else
                {
                    //穴があく(能力はない)
                    _abililityKeyholeSprites[j].spriteName = "icon-keyhole";
                    _abililityKeyholeSprites[j].gameObject.GetComponent<UIButtonMessage>().functionName = "OnClickKeyhole";
                }
            }
        }
        // Adds up skillCost over the non-null entries of AbilityList; for example, abilities
        // costing 3 and 5 show 8 against AbilityCostMax.
        int sumCost = 0;
        if (AbilityList != null)
        {
            foreach (HimeAbilityInfo abilityInfo in AbilityList)
            {
                if (abilityInfo != null)
                    sumCost += abilityInfo.skillCost;
            }
        }
        _costLabel.text = sumCost.ToString();
        _maxCostLabel.text = _work.AbilityCostMax.ToString();
    }

	/// <summary>
	/// コストラベルの取得
	/// </summary>
	public UILabel GetCostLabel(){
		return _costLabel;
	}
	
	/// <summary>
	/// 最大コストラベルの取得
	/// </summary>
	public UILabel GetMaxCostLabel(){
		return _maxCostLabel;
	}

    /// <summary>
    /// flashTime and fadeTime are in seconds; ShowUnlockEffect uses them for the flash tweens, and
    /// ShowAbilityAwake uses their sum as the pause after each reveal.
    /// </summary>
    public float flashTime = 1f;
    public float fadeTime = 0.2f;
    public float scaleRate = 1.2f;

    /// <summary>
    /// 開閉時の演出
    /// </summary>
    public IEnumerator ShowUnlockEffect(int unlockNumber)
    {
        // Handles one slot: a sound, a 0.6 second pause, then the flash tweens.
        SoundManager.PlaySE("Home", "open_area", false);
        //なにか演出
        yield return new WaitForSeconds(0.6f);
        

        UISprite _flashSprite = _abililityKeyholeFlashSprites[unlockNumber];
        UISprite _keyholeSprite = _abililityKeyholeSprites[unlockNumber];
        // The flash starts transparent at scale 1.2 so that it fades in over the keyhole, which is
        // still visible.
        _flashSprite.alpha = 0;
        _flashSprite.enabled = true;
        _flashSprite.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        _keyholeSprite.enabled = true;

        // The sequence fades the flash in over flashTime. It then hides the keyhole and clears its
        // click message so the slot no longer opens a window, and finally starts separate fadeTime
        // tweens that fade the flash out and shrink it to zero.
        Sequence _seq = new Sequence();
        _seq.Append(HOTween.To(_flashSprite, flashTime, new TweenParms().Prop("alpha", 1)));
        _seq.AppendCallback(() => { _keyholeSprite.enabled = false; _keyholeSprite.GetComponent<UIButtonMessage>().functionName = ""; });
        _seq.AppendCallback(() => { HOTween.To(_flashSprite, fadeTime, new TweenParms().Prop("alpha", 0).Ease(EaseType.Linear)); HOTween.To(_flashSprite.transform, fadeTime, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.Linear)); });

        _seq.Play();

        // The tweens are not awaited directly; waiting flashTime + fadeTime (1.2 s by default)
        // lets a caller that yields on this coroutine resume after they end.
        yield return new WaitForSeconds(flashTime + fadeTime);
    }

    /// <summary>
    /// Expects both _Data.himeWork and _Data.enhancePrevHime to have ability lists, the same data
    /// the post-enhancement branch of InitAbilities uses.
    /// </summary>
    public IEnumerator ShowAbilityAwake(HimeInformationData _Data)
    {
        // The first pass shows at once every ability whose id existed before the enhancement.
        int count = 0;
        while (_Data.himeWork.AbilityInfoList.Count > count)
        {
            var newAbility = _Data.himeWork.AbilityInfoList[count];
            var isOldAbility = _Data.enhancePrevHime.AbilityInfoList.Find(obj => obj.id == newAbility.id);

            if (isOldAbility != null)
            {
                //穴に入っている
                GameDefine.AbilityType abilityType = GameDefine.AbilityTypeWithString(newAbility.type);
                _abililitySprites[count].enabled = true;
                _abililitySprites[count].spriteName = GameDefine.GetAbilitySprite(abilityType);
            }
            ++count;
        }

        // The second pass reveals new abilities in list order and routes each one's keyhole click
        // to OnShowAblityWindowNew so the window reads _afterHimeWork. Each reveal takes 0.6 s
        // plus flashTime + fadeTime, so two new abilities take 3.6 s with the defaults, plus 0.3 s
        // at the end.
        count = 0;
        while (_Data.himeWork.AbilityInfoList.Count > count)
        {
            var newAbility = _Data.himeWork.AbilityInfoList[count];
            var isOldAbility = _Data.enhancePrevHime.AbilityInfoList.Find(obj => obj.id == newAbility.id);

            if (isOldAbility == null)
            {
                GameDefine.AbilityType abilityType = GameDefine.AbilityTypeWithString(newAbility.type);
                _abililitySprites[count].spriteName = GameDefine.GetAbilitySprite(abilityType);
                _abililityKeyholeSprites[count].gameObject.GetComponent<UIButtonMessage>().functionName = "OnShowAblityWindowNew";

                SoundManager.PlaySE("Home", "open_area", false);

                //なにか演出
                yield return new WaitForSeconds(0.6f);
                //な～んだ有効化するやつ
                _abililitySprites[count].enabled = true;
                _abililitySprites[count].gameObject.AddComponent<EffectScaleImpact>();

                yield return new WaitForSeconds(flashTime + fadeTime);
            }
            ++count;
        }

        yield return new WaitForSeconds(0.3f);
    }


	/// <summary>
	/// 穴をクリック
	/// </summary>
	public void OnClickKeyhole () {
		HomeHimeInformationStatusAbility.ShowWindowWithKeyhole(_manager.gameObject);
	}

	/// <summary>
	/// ラブ不足でクリック
	/// </summary>
	public void OnClickKeyholeLove () {
		HomeHimeInformationStatusAbility.ShowWidnowWithKeyholeLove(_manager.gameObject);
	}

	/// <summary>
	/// 能力ウィンドウを表示
	/// </summary>
	public void OnShowAblityWindow (GameObject obj) {
		// UIButtonMessage passes the clicked object, so the slot is found by reference among the
		// keyhole objects; any other sender is ignored.
		int clickIdx = -1;
		for (int i = 0; i < _abililityKeyholeSprites.Length; i++) {
			if (obj == _abililityKeyholeSprites[i].gameObject) {
				clickIdx = i;
				break;
			}
		}

		if (clickIdx == -1) {
			return;
		}

		// The index is checked against _work, so a slot without an ability in the displayed work
		// opens nothing.
		if (_work.AbilityInfoList.Count > clickIdx) {
			OnShowAbilityWithHimeWork(_work, clickIdx);
		}
	}

    public void OnShowAblityWindowNew(GameObject obj)
    {
        int clickIdx = -1;
        for (int i = 0; i < _abililityKeyholeSprites.Length; i++)
        {
            if (obj == _abililityKeyholeSprites[i].gameObject)
            {
                clickIdx = i;
                break;
            }
        }

        if (clickIdx == -1)
        {
            return;
        }

        // Reads the post-enhancement work so that abilities not yet in _work can still be shown;
        // it does nothing if InitAbilities got no data.
        if (_afterHimeWork != null && _afterHimeWork.AbilityInfoList.Count > clickIdx)
        {
            OnShowAbilityWithHimeWork(_afterHimeWork, clickIdx);
        }
    }

	/// <summary>
	/// ある能力のウィンドウを開く
	/// </summary>
	public void OnShowAbilityWithHimeWork (HimeWork himeWork, int index) {
		// The window is created under the scene manager and closes itself from its one green close
		// button.
		ConfirmWindowAbility cw = CommonWindowBase.Create<ConfirmWindowAbility>(_manager.gameObject);
		
		cw.InitData(himeWork, index, -180f);
		cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate(ConfirmWindow compOk){
			cw.Close();
        }, 0);
		cw.Open();
	}

	/// <summary>
	/// 穴のウィンドウを表示
	/// </summary>
	public static void ShowWindowWithKeyhole (GameObject gameObject) {
		// The localized slot-open caption is passed as an argument into the keyhole message.
		string partyWindowCaption = string.Empty;
		partyWindowCaption = GameDefine.GetLocalString("party_window_ability_slot_open_hime");

		ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>(gameObject);
		cw.MainText = GameDefine.GetLocalString("ability_info_keyhole", partyWindowCaption);
		cw.MainTextAlign = ConfirmWindow.Align.CENTER;
		// Button colliders are turned off before Close, so the button cannot fire again while the
		// window closes.
		cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_RED, delegate(ConfirmWindow w){
			w.SetButtonColliderEnable(false);
			w.Close();
        }, 0);
		cw.Open();
	}

	/// <summary>
	/// 穴のウィンドウを表示(ラブ)
	/// </summary>
	public static void ShowWidnowWithKeyholeLove (GameObject gameObject) {
		ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>(gameObject);
		// The love threshold is passed into the message as text.
		cw.MainText = GameDefine.GetLocalString("ability_info_keyhole_love", GameDefine.BORDER_LOVE_KEYOPEN.ToString());
		cw.MainTextAlign = ConfirmWindow.Align.CENTER;
		cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_RED, delegate(ConfirmWindow w){
			w.SetButtonColliderEnable(false);
			w.Close();
        }, 0);
		cw.Open();
	}
}
