/*
 * Plays the gacha result presentation. A room intro runs first, then crystal sprites drop, break
 * with flash effects and turn into princess icons, followed by any bonus princesses and a bonus
 * sheet roulette. SetData must run before OnStart, which sets up sound, queues downloads for
 * missing princess images, works out the highest rarity and creates the GachaRoom. OnAllButton
 * then runs the whole sequence as one coroutine, swapping each batch into _dataList and showing it
 * with CrystalAndHimeListAnimeCoroutine. The flags clickedNextBtn, showBackButton and
 * isReturnToGachaTop link those coroutines to the button handlers and to OnDisableComplete, which
 * destroys the display once the player returns to the gacha top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class GachaExecuteDisplay : DisplayBase
{
    /// <summary>
    /// One slot per bonus sheet square, matched to the sheet's square list by position. Every
    /// slot's parent must have a "FocusFrame" child, because the roulette code looks it up by that
    /// name.
    /// </summary>
    [SerializeField]
    private List<SheetIconItem> sheetIconItems;
    
    [SerializeField]
    private Texture2D _bgBack_gold;
    [SerializeField]
    private Texture2D _bgBack_normal;
    [SerializeField]
    private Texture2D _bgFront_gold;
    [SerializeField]
    private Texture2D _bgFront_normal;

    [SerializeField]
    private Texture2D _crystal_blue;
    [SerializeField]
    private Texture2D _crystal_gold;
    [SerializeField]
    private Texture2D _crystal_rainbow;

    // 単発ガチャのフラッシュ用プレハブ
    public GameObject gachaFlashPrefab;  
    // クリスタル画像(単発時に使用)
    public UISprite crystalSprite;

    // 生成するクリスタル画像のプレハブ
    public UISprite crystalSpriteToInstantiate;


    private HomeSceneManager _manager;
    /// <summary>
    /// Grid centre and step between crystals on a page. The y step is negative, so later lines of
    /// the grid sit lower on screen.
    /// </summary>
    public Vector3 objStartCenterPos = new Vector3(0.0f, 0.0f, 0.0f);
    public Vector3 objInterval = new Vector3(180.0f, -180.0f, 0.0f);
    /// <summary>
    /// columnCount times maxRow is the number of results on one page, which is 9 with the defaults.
    /// A larger batch spills onto further pages.
    /// </summary>
    public int columnCount = 3;
    public int maxRow = 3;
    /// <summary>
    /// Also used, plus 0.1 seconds, as the pause after the last crystal of a page starts dropping,
    /// so that every drop has landed before the reveals begin.
    /// </summary>
    public float crystalDropTime = 0.3f;        // クリスタルが落ちる時間
    /// <summary>
    /// The coroutine waits this long between starting one crystal's drop and the next, so drops
    /// overlap rather than run one after another.
    /// </summary>
    public float crystalDropIntervalTime = 0.15f; // クリスタルの落ちるインターバル時間
    public float dropSoundEffectDelayTime = 0.1f; // 落下時の効果音まちさらに̗
    public float crystalEffectTime = 0.5f;     // クリスタルが割れるエフェクトを表示する時間
    public float showHimeIconTime = 0.1f;      // クリスタルが消えてからプリンセスが表示する時間
    public float showIconRotateTime = 0.8f;    // プリンセス表示後に揺らす時間
    public int DebugShowCrystalNumber = 10;   // 10連ガチャの際の表示するクリスタル数 デバック用


    /// <summary>
    /// One result to show. crystalType picks the crystal sprite through the name "icon_crystal_" +
    /// crystalType, and himeWork is the princess revealed when that crystal breaks.
    /// </summary>
    public class GachaData
    {
        public GameDefine.ItemVisualType crystalType;
        public HimeWork himeWork;
    }

    /// <summary>
    /// The batch currently on screen. OnAllButton replaces it with the bonus princess list and then
    /// with the sheet princess list, so each call to CrystalAndHimeListAnimeCoroutine shows
    /// whatever is here at that moment.
    /// </summary>
    private List<GachaData> _dataList;
    private IGachaInfo _gachaInfo;
    /// <summary>
    /// Keyed by princess id. A result counts as newly obtained only when its id is present and the
    /// stored value equals its OriginalId.
    /// </summary>
    private Dictionary<int, int> _newGetHimeIdDict;
    private GachaResultDto _gachaResult;

    /// <summary>
    /// isPlayingAnimation is true only while a multi-result batch is animating. isAnimationFinished
    /// becomes true after the first multi-result batch, and from then on it blocks both OnAllButton
    /// and OnStart's download request.
    /// </summary>
    private bool isPlayingAnimation = false;
    private bool isAnimationFinished = false;
    /// <summary>
    /// When true, OnDisableComplete unregisters and destroys this display instead of keeping it for
    /// reuse.
    /// </summary>
    private bool isReturnToGachaTop = false;

    public GameObject backBtn = null;
    public GameObject nextBtn = null;
    public UISprite newHimeMarkSprite = null;


    /// <summary>
    /// Reverses the slot order inside a page, so the first result lands in the last slot.
    /// </summary>
    private bool isReverseDrop = false;

    // デバッグ用　アニメーション無効

    public bool DebugOnlyShowDropAnim = false;
    public bool DebugAllowFreeCount = false;

    // ガチャを引くと出現するクリスタルの画像リスト
    private List<UISprite> newMarks = new List<UISprite>();
    /// <summary>
    /// Both lists are indexed by the result's overall position in _dataList and are rebuilt at the
    /// start of each multi-result batch. CreateHimeIcon reads crystalSpriteList[index], so each
    /// crystal must be added before its icon is created.
    /// </summary>
    private List<UISprite> crystalSpriteList = null;
    private List<PrincessIconController> gachaIconList = null;

    public GameObject goNextPageBtn;
    public GameObject goPrePageBtn;
    /// <summary>
    /// Index into pages of the page now centred. A page slide changes it only when the slide
    /// finishes.
    /// </summary>
    private int currentPage = 0;
    private List<GameObject> pages;
    /// <summary>
    /// True when the batch being shown is the last one. It decides whether the back button or the
    /// next button appears, and where the single-result info screen returns to.
    /// </summary>
    bool showBackButton = false;

    /// <summary>
    /// Set in OnStart from the main results and read by GetSurfix.
    /// </summary>
    private GachaDefine.RarelityValue _highestRarelity;
    /// <summary>
    /// Written at the end of BonusSheetAnimeCoroutine with the princesses from the squares won on
    /// this sheet. OnAllButton reads it straight after that coroutine returns.
    /// </summary>
    private List<UserHimeStatus> _bonusHimeOfSheetGacha;
    [SerializeField]
    private GachaRoom _gachaRoomPrefab;
    private GachaRoom _gachaRoom;
    /// <summary>
    /// Set by OnNextButton, and by the single-result path on its own. OnAllButton polls it between
    /// batches and clears it again each time.
    /// </summary>
    private bool clickedNextBtn = false;
    /// <summary>
    /// Guards OnAllButton against being started again while its sequence is still running.
    /// </summary>
    private bool isStartingGacha = false;
    /// <summary>
    /// Blocks a second page slide until the current one finishes.
    /// </summary>
    private bool isChangingPage = false;
    /// <summary>
    /// Loop condition for BonusSheetSquareFlashing. The frames keep toggling for as long as it
    /// stays true.
    /// </summary>
    private bool squareFlashingFlag = true;

    /// <summary>
    /// Loads the Game and Enhance sound groups and the gacha BGM. It also checks for missing images
    /// and builds the intro room.
    /// </summary>
    public override void OnStart()
    {
        SoundManager.LoadSEGroup("Game");
        SoundManager.LoadSEGroup("Enhance");
        SoundManager.LoadBGMFile("bgm_gacha");
        // The gacha BGM is restarted only if some other track is playing or nothing is playing, so
        // re-entering the display does not restart a track that is already running.
        if (SoundManager.IsPlayBGM())
        {
            if (!SoundManager.IsPlayBGM("bgm_gacha"))
            {
                SoundManager.StopBGM();
                SoundManager.SetBGMFile("bgm_gacha");
                SoundManager.PlayBGM(true);
            }
        }
        else
        {
            SoundManager.SetBGMFile("bgm_gacha");
            SoundManager.PlayBGM(true);
        }

        // The sheet stays hidden until BonusSheetAnimeCoroutine turns it on.
        gameObject.transform.FindChild("SheetGroup").gameObject.SetActive(false);



        // Runs only before any multi-result batch has played, so re-enabling the display after the
        // results does not repeat this setup.
        if (!isPlayingAnimation && !isAnimationFinished)
        {
            _manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);

            // Parks the single-result crystal 700 units above centre, which is where its drop
            // starts.
            crystalSprite.transform.localPosition = new Vector3(0.0f, 700.0f, 0.0f);

            // _dataList is set only by SetData. Without it, no download is requested here.
            if (_dataList != null)
            {
                // ダウンロードチェックをする
                List<string> requestImageList = new List<string>();

                // Both the full image and the icon are checked for every result. All missing files
                // go out in one RequestDownloadList call.
                foreach (GachaData data in _dataList)
                {
                    string fullCharacterName = ResourceManager.FILE_PRINCESS_FULL + data.himeWork.HimeId;
                    if (MonoBehaviourSingleton<AssetDataBaseManager>.Instance.IsDownloaded(fullCharacterName) == false)
                    {
                        requestImageList.Add(fullCharacterName);
                    }

                    string iconCharacterName = ResourceManager.FILE_PRINCESS_ICON + data.himeWork.HimeId;
                    if (MonoBehaviourSingleton<AssetDataBaseManager>.Instance.IsDownloaded(iconCharacterName) == false)
                    {
                        requestImageList.Add(iconCharacterName);
                    }
                }
                AssetDownloadManager.Instance.RequestDownloadList(requestImageList);
            }

        }
        // Computed from the main results only. Bonus batches shown later do not change it.
        _highestRarelity = GetHighestRarelity();

        // Each OnStart creates a new GachaRoom child and passes it the rarity and results to show
        // in its intro.
        _gachaRoom = InGameUtility.InstantiateAddChild(gameObject, _gachaRoomPrefab.gameObject).GetComponent<GachaRoom>();
        _gachaRoom.Initialize(_gachaInfo, _highestRarelity, _dataList);
        _gachaRoom.gameObject.SetActive(true);
    }

    public void SetNewHimeInfo(List<int> dataList)
    {
    }

    /// <summary>
    /// Only stores the references. It must be called before OnStart, because OnStart reads
    /// _dataList and _gachaInfo.
    /// </summary>
    public void SetData(List<GachaData> dataList, Dictionary<int, int> newGetHimeIdDict, GachaResultDto gachaResult, IGachaInfo gachaInfo)
    {
        _dataList = dataList;
        _newGetHimeIdDict = newGetHimeIdDict;
        _gachaResult = gachaResult;
        _gachaInfo = gachaInfo;
    }

    /// <summary>
    /// Hides the header and footer for the result screen. It relies on _manager, which OnStart
    /// looks up, so OnStart must come first.
    /// </summary>
    public override void OnEnableStart()
    {
        _manager.GetHeaderComponent().SetTitleBar(string.Empty, HomeHeaderButton.LeftType.NONE,
                                                  null, HomeHeaderButton.RightType.NONE, null);
        _manager.GetHeaderComponent().SetHeaderState(HomeHeaderGroup.HeaderState.HIDE);

        _manager.GetFooterComponent().SetFooterState(HomeFooterGroup.FooterState.HIDE);
    }

    /// <summary>
    /// Releases the icon images and hides the new marks of the batch just shown. The icon objects
    /// and their page objects stay in the scene.
    /// </summary>
    private void ClearHimeIcons()
    {
        if (gachaIconList != null)
        {
            foreach (PrincessIconController obj in gachaIconList)
            {
                if (obj != null)
                {
                    obj.UnLoadIconImage();
                }
            }
        }

        if (newMarks != null)
        {
            foreach (UISprite obj in newMarks)
            {
                if (obj != null && obj.gameObject != null)
                {
                    obj.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Runs the full result sequence: the room intro, the main batch, then bonus princesses, then
    /// up to two bonus sheets. Each batch after the first waits for the Next press unless it is the
    /// last one. The whole body is skipped if a sequence is already running or a multi-result batch
    /// has already finished.
    /// </summary>
    private IEnumerator OnAllButton()
    {
        if (!isStartingGacha && !isPlayingAnimation && !isAnimationFinished)
        {
            isStartingGacha = true;
            // The room's intro coroutine must finish before the room is hidden and the crystals
            // appear.
            yield return StartCoroutine(_gachaRoom.StartGachaCoroutine());
            _gachaRoom.gameObject.SetActive(false);
            // まず買ってきた姫求人情報をやる
            bool hasBonusHime = _gachaResult.bonusHime != null && _gachaResult.bonusHime.Count != 0;
            // A null list and an empty list are both treated as nothing to show.
            bool hasSheetGacha = _gachaResult.sheetGacha != null && _gachaResult.sheetGacha.Count != 0;

            Debug.Log("<color=yellow>_gachaResult.sheetGacha" + _gachaResult.sheetGacha + "</color>");
            if (_gachaResult.sheetGacha != null)
            {
                Debug.Log("<color=yellow>_gachaResult.sheetGacha.Count" + _gachaResult.sheetGacha.Count + "</color>");
            }

            // The back button belongs only to the last batch. The main batch is last only when no
            // bonus princesses and no sheet results follow it.
            showBackButton = false;

            if (!hasBonusHime && !hasSheetGacha)
            {
                showBackButton = true;
            }

            yield return StartCoroutine(CrystalAndHimeListAnimeCoroutine());
            
            // Waits for Next. A single-result batch sets clickedNextBtn itself when it ends, so
            // this wait passes at once in that case.
            if (!showBackButton)
            {
                while (!clickedNextBtn)
                {
                    yield return 0;
                }
                clickedNextBtn = false;
                ClearHimeIcons();
            }

            // Each bonus UserHimeStatus becomes a GachaData whose crystal type comes from the
            // princess's rarity. The list then replaces _dataList for the next animation.
            if (hasBonusHime)
            {
                List<GachaData> bonusGachaList = new List<GachaData>();
                List<UserHimeStatus> bonusHimes = _gachaResult.bonusHime;
                foreach (UserHimeStatus bonusHime in bonusHimes)
                {
                    GachaData gachaData = new GachaData();
                    gachaData.himeWork = new HimeWork(bonusHime);
                    gachaData.crystalType = GameDefine.GetVisualTypeByRarelity(gachaData.himeWork.Rarelity);
                    bonusGachaList.Add(gachaData);
                }
                _dataList = bonusGachaList;

                // うしろに沢山HIME出る
                showBackButton = false;
                if (!hasSheetGacha) {
                    showBackButton = true;
                }
                yield return StartCoroutine(CrystalAndHimeListAnimeCoroutine());

                if (!showBackButton) {
                    while (!clickedNextBtn)
                    {
                        yield return 0;
                    }
                    clickedNextBtn = false;
                    ClearHimeIcons();
                }
            }

            // Sheet results are shown per sheet. A pull that finished one sheet and moved to the
            // next has results with two different sheet ids.
            if (hasSheetGacha)
            {
                
                // Only the first and last entries are compared. For example, sheet ids 3, 3, 4
                // give true, so the loop below runs for both sheets.
                bool gotResultOf2Sheets = false;
                if ( _gachaResult.sheetGacha.Count > 1)
                {
                    int sheetIdOfFirstData = _gachaResult.sheetGacha[0].sheetId;
                    int sheetIdOfLastData = _gachaResult.sheetGacha[_gachaResult.sheetGacha.Count - 1].sheetId;
                    if (sheetIdOfFirstData != sheetIdOfLastData)
                    {
                        gotResultOf2Sheets = true;
                    }
                }

                // At most two sheets are shown. The loop breaks after the first one unless
                // gotResultOf2Sheets is true.
                for (int i = 0; i < 2; i++)
                {
                    bool hasBonusHimeOfSheet = false;
                    // The index comes from the history's sheetId. The history is updated after the
                    // first pass, so the second pass picks up the next sheet.
                    int currentSheetIndex = GetCurrentSheetIndex();
                    DailyGachaSheetCondition sheetCondition = _gachaInfo.sheetCondition[currentSheetIndex];

                    List<GachaSheetResultDto> curSheetGachaResults = _gachaResult.sheetGacha.FindAll(delegate (GachaSheetResultDto sheetGacha) { return sheetGacha.sheetId == sheetCondition.sheetId; });
                    List<GachaSheetResultDto> princessSheets = curSheetGachaResults.FindAll(delegate (GachaSheetResultDto g) {
                        return g.princess != null && g.princess.Count != 0;
                    });
                    if (princessSheets != null && princessSheets.Count != 0)
                    {
                        hasBonusHimeOfSheet = true;
                    }

                    // Runs the roulette for the current sheet and fills _bonusHimeOfSheetGacha
                    // with the princesses won on it.
                    yield return StartCoroutine(BonusSheetAnimeCoroutine(hasBonusHimeOfSheet));

                    // Copies the new sheet id into the shared info, and the square ids only when
                    // the info already has a square list. Both GetCurrentSheetIndex and any later
                    // display of the sheet read this history.
                    if (_gachaInfo.sheetGachaHistory != null)
                    {
                        _gachaInfo.sheetGachaHistory.sheetId = _gachaResult.sheetGachaHistory.sheetId;
                        if (_gachaInfo.sheetGachaHistory.squareId != null)
                        {
                            _gachaInfo.sheetGachaHistory.squareId = _gachaResult.sheetGachaHistory.squareId;
                        }
                    }
                    
                    // Squares that award princesses lead to another crystal batch made from
                    // _bonusHimeOfSheetGacha.
                    if (hasBonusHimeOfSheet)
                    {
                        List<GachaData> bonusGachaList = new List<GachaData>();
                        foreach (UserHimeStatus bonusHime in _bonusHimeOfSheetGacha)
                        {
                            GachaData gachaData = new GachaData();
                            gachaData.himeWork = new HimeWork(bonusHime);
                            gachaData.crystalType = GameDefine.GetVisualTypeByRarelity(gachaData.himeWork.Rarelity);
                            bonusGachaList.Add(gachaData);
                        }

                        _dataList = bonusGachaList;

                        // うしろに沢山HIME出る
                        showBackButton = true;

                        // On the first of two sheets the batch is not the last one, so Next
                        // appears instead of Back.
                        if (i == 0 && gotResultOf2Sheets)
                        {
                            showBackButton = false;
                        }
                        
                        yield return StartCoroutine(CrystalAndHimeListAnimeCoroutine());

                        if (!showBackButton)
                        {
                            while (!clickedNextBtn)
                            {
                                yield return 0;
                            }
                            clickedNextBtn = false;
                            ClearHimeIcons();
                        }
                    }
                    else
                    {
                        // With no princesses on this sheet, the back button is shown directly and
                        // the loop ends, unless this is the first of two sheets.
                        if ( i != 0 || !gotResultOf2Sheets)
                        {
                            backBtn.SetActive(true);
                            break;
                        }
                    }

                    // With results from only one sheet, a second pass would show the same sheet
                    // again.
                    if (!gotResultOf2Sheets)
                    {
                        break;
                    }
                }
            }
            // Cleared only once the whole sequence has run.
            isStartingGacha = false;
        }
    }

    /// <summary>
    /// Blinks the focus frame of every won square every 0.2 seconds while squareFlashingFlag holds.
    /// When the loop ends, all of those frames are left on.
    /// </summary>
    private IEnumerator BonusSheetSquareFlashing(List<GachaSheetResultDto> sheetGachaResults, Dictionary<int, int> squareIdToSheetIconItemsIndexDic)
    {
        bool active = true;
        while (squareFlashingFlag)
        {
            foreach (GachaSheetResultDto sheetGachaResult in sheetGachaResults)
            {
                int hitSquareIndex = squareIdToSheetIconItemsIndexDic[sheetGachaResult.squareId];
                GameObject focusFrame = sheetIconItems[hitSquareIndex].parent.transform.FindChild("FocusFrame").gameObject;
                focusFrame.gameObject.SetActive(active);
            }
            active = !active;
            yield return new WaitForSeconds(0.2f);
        }

        foreach (GachaSheetResultDto sheetGachaResult in sheetGachaResults)
        {
            int hitSquareIndex = squareIdToSheetIconItemsIndexDic[sheetGachaResult.squareId];
            GameObject focusFrame = sheetIconItems[hitSquareIndex].parent.transform.FindChild("FocusFrame").gameObject;
            focusFrame.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns the position in sheetCondition of the sheet named in the history. It returns 0 when
    /// there is no history or no sheet id matches.
    /// </summary>
    private int GetCurrentSheetIndex()
    {
        int currentSheetIndex = 0;
        if (_gachaInfo.sheetGachaHistory != null)
        { // 履歴がある
            for (int i = 0; i < _gachaInfo.sheetCondition.Count; i++)
            {
                if (_gachaInfo.sheetCondition[i].sheetId == _gachaInfo.sheetGachaHistory.sheetId)
                {
                    currentSheetIndex = i;
                    break;
                }
            }
        }
        return currentSheetIndex;
    }

    /// <summary>
    /// Shows the current bonus sheet with previously obtained squares marked, and runs a shuffling
    /// highlight over the closed squares before lighting the squares actually won. It then flashes
    /// and pulses the winners and records their princesses.
    /// </summary>
    private IEnumerator BonusSheetAnimeCoroutine(bool hasBonusHimeOfSheet)
    {
        // The sheet number shown is the index plus one, so index 0 is shown as sheet 1.
        int currentSheetIndex = GetCurrentSheetIndex();
        int currentSheetIndex2 = currentSheetIndex + 1;
        Transform bonusSheetLabelTrans = gameObject.transform.FindChild("SheetGroup").FindChild("BonusSheetLabel");

        // Each digit goes into its own sprite named txtBonusSheetNo0, txtBonusSheetNo1 and so on,
        // in order from the left. For example, index 11 gives "12": slot 0 shows 1, slot 1 shows
        // 2, and slot 2 is hidden below. Up to three digits are supported.
        string currentSheetIndex2Str = string.Empty + currentSheetIndex2;
        for (int charIndex = 0; charIndex < currentSheetIndex2Str.Length; charIndex++)
        { // ３文字で足らない時は左詰してまとめて表示
            string chStr = currentSheetIndex2Str.Substring(charIndex, 1);
            GameObject textObj = bonusSheetLabelTrans.FindChild("txtBonusSheetNo" + charIndex).gameObject;
            textObj.SetActive(false);
            textObj.GetComponent<UISprite>().spriteName = "gacha_10btn_number" + chStr;
            textObj.SetActive(true); // 表示に切り替わる際に新たにアトラス登録指せるために
        }

        // Any unused digit slots out of the three are hidden.
        if (currentSheetIndex2Str.Length < 3)
        { // 足りない枠を消す
            for (int idx = currentSheetIndex2Str.Length; idx < 3; idx++)
            {
                GameObject textObj = bonusSheetLabelTrans.FindChild("txtBonusSheetNo" + idx).gameObject;
                textObj.SetActive(false);
            }
        }


        // The same index is used by OnAllButton, so the roulette and the princess lookup refer to
        // the same sheet.
        DailyGachaSheetCondition sheetCondition = _gachaInfo.sheetCondition[currentSheetIndex];
        List<DailyGachaSheetSquareInfo> squareList = sheetCondition.square;

        // 今回もらった結果から表示対象マスの情報
        List<GachaSheetResultDto> sheetGachaResults = _gachaResult.sheetGacha.FindAll(delegate (GachaSheetResultDto sheetGacha) { return sheetGacha.sheetId == sheetCondition.sheetId; });


        // Slot indices not obtained before this pull. These are the roulette candidates, and they
        // include the squares won in this pull.
        List<int> nowCloseFlipIndex = new List<int>();

        // The colour of a fresh UITexture, used to reset each slot's tint so that grey from an
        // earlier showing does not remain.
        var nowColor = new UITexture().color;

        // Ends as the last slot flagged as jackpot, or 0 if no square is flagged. hasGotJackpot
        // records whether that square was already obtained before this pull.
        int jackpotIndex = 0;
        bool hasGotJackpot = false;

        // Slots beyond the sheet's square count are hidden. The others get their image, a reset
        // tint and their obtained state.
        for ( int i = 0; i < sheetIconItems.Count; i++)
        {

            if (i < squareList.Count)
            {
                
                sheetIconItems[i].parent.transform.FindChild("FocusFrame").gameObject.SetActive(false);

                sheetIconItems[i].parent.gameObject.SetActive(true);
                DailyGachaSheetSquareInfo square = squareList[i];

                int iconId = square.imageId;
                Texture2D tex2D = ImageResourceManager.Instance.LoadImage(iconId);

                sheetIconItems[i].texture.mainTexture = tex2D;
                sheetIconItems[i].texture.MakePixelPerfect();
                sheetIconItems[i].texture.enabled = true;
                sheetIconItems[i].texture.color = nowColor;

                bool canGetIcon = false;

                // A square counts as obtained earlier when its id is in the history but not among
                // this pull's results. Squares won in this pull stay closed, so the roulette can
                // land on them.
                if ( _gachaInfo.sheetGachaHistory != null )
                {
                    if (_gachaInfo.sheetGachaHistory.squareId != null)
                    {
                        foreach (var id in _gachaInfo.sheetGachaHistory.squareId)
                        {
                            if (id == square.squareId && sheetGachaResults.Find(delegate (GachaSheetResultDto res) { return res.squareId == id; }) == null)
                            {
                                canGetIcon = true;
                                break;
                            }
                        }
                    }
                }

                if (square.jackpotFlag)
                {
                    jackpotIndex = i;
                }

                sheetIconItems[i].nextSheet.SetActive(false);
                sheetIconItems[i].getIcon.enabled = canGetIcon;
                if (canGetIcon)
                {
                    if (square.jackpotFlag)
                    {
                        hasGotJackpot = true;
                    }
                    // An already obtained jackpot on a sheet whose condition type is not STOP
                    // shows the next-sheet marker in place of its image and check mark.
                    if (square.jackpotFlag && _gachaInfo.gachaSheetConditionType != GameDefine.DailyGachaSheetConditionType.STOP)
                    {
                        // 次のシートへ移行
                        sheetIconItems[i].getIcon.enabled = false;
                        sheetIconItems[i].texture.enabled = false;
                        sheetIconItems[i].nextSheet.SetActive(true);
                    }
                    else
                    {
                        // 取得対象かつジャックポット外れ
                        sheetIconItems[i].texture.color = Color.grey;
                    }
                }
                else
                {
                    // Closed slots are the only ones the roulette highlight can visit.
                    nowCloseFlipIndex.Add(i);
                }
            }
            else
            {
                sheetIconItems[i].parent.gameObject.SetActive(false);
            }
        }

        GameObject sheetGroup = gameObject.transform.FindChild("SheetGroup").gameObject;
        sheetGroup.SetActive(true);


        // Maps each square id to its slot position, in the same order as the slot loop above. A
        // duplicate square id would make Dictionary.Add throw.
        Dictionary<int, int> squareIdToSheetIconItemsIndexDic = new Dictionary<int, int>();
        int indexInSquareList = 0;
        foreach (DailyGachaSheetSquareInfo square in sheetCondition.square)
        {
            squareIdToSheetIconItemsIndexDic.Add(square.squareId, indexInSquareList);
            indexInSquareList++;
        }

        // 入手確定したら演出開始
        float[] durationArr = new float[] { 0.3F, 0.3F, 0.3F, 0.15F, 0.15F, 0.15F, 0.15F, 0.15F, 0.15F, 0.2f, 0.3F, 0.4F, 0.4F, 0.5F };

        // The last step of the shuffle, which here is index 13 of 14. It is the only step where
        // the jackpot square can be forced into the highlight.
        int hitOpenIndex = durationArr.Length - 1;


        // パネル開く表示
        List<int> nowCloseFlipIndexCopy = new List<int>(nowCloseFlipIndex);

        // The slot this result position highlighted in the previous step. The draw below avoids it
        // so that a highlight never stays on the same slot twice in a row.
        int pretm = 0;
        
  

        List<int> prehitSquareIndexs = new List<int>();
        List<int> hitSquareIndexs = new List<int>();



        // The shuffle is skipped when the number of closed slots equals the number of results. For
        // example, with 2 closed slots and 2 wins, both slots are simply lit.
        if (nowCloseFlipIndex.Count != sheetGachaResults.Count)
        {


            // Each step highlights one random closed slot per result and then waits
            // durationArr[step]. The waits start at 0.3 seconds, speed up to 0.15 and slow to 0.5
            // at the end.
            for (int durateInde = 0; durateInde < durationArr.Length; durateInde++)
            {

                hitSquareIndexs = new List<int>();

                for (int i = 0; i < sheetGachaResults.Count; i++ )
                {
                    // Steps after the first take pretm from the same result position in the
                    // previous step. For result positions that had no entry there, it keeps its
                    // last value.
                    if (prehitSquareIndexs.Count > i)
                    {
                        // 前の対象で回避
                        pretm = prehitSquareIndexs[i];
                    }

                    int hitSquareIndex = 0;
                    int nowtime = 0;
                    bool firstCheck = true;
                    // Keeps drawing until the slot is new within this step and differs from pretm.
                    // firstCheck forces at least one draw. After 1000 tries the last draw is kept,
                    // for example when the only closed slot equals pretm.
                    while (pretm == hitSquareIndex || firstCheck)
                    {
                        if (nowtime > 1000)
                        {
                            //error
                            break;
                        }

                        int randomIndex = UnityEngine.Random.Range(0, nowCloseFlipIndexCopy.Count);
                        hitSquareIndex = nowCloseFlipIndexCopy[randomIndex];

                        if (!hitSquareIndexs.Contains(hitSquareIndex))
                        {
                            firstCheck = false;
                        }
                        nowtime++;
                    }

                    // On the final step, if the jackpot has not been obtained and was neither the
                    // previous nor an already chosen highlight, a coin flip can move this
                    // highlight onto the jackpot. This changes only the highlight; the squares
                    // actually won are lit afterwards from the results.
                    if (durateInde == hitOpenIndex && !hasGotJackpot && pretm != jackpotIndex && !hitSquareIndexs.Contains(jackpotIndex))
                    {
                        // 前と一緒にならないように
                        if (UnityEngine.Random.Range(0, 2) == 0)
                        {
                            // ジャックポットがでなくて２回目チャンスがきてそれでも掴めなかったとき高確率でジャックポットでます
                            hitSquareIndex = jackpotIndex;
                        }
                    }


                    hitSquareIndexs.Add(hitSquareIndex);

                    // フラッシング開始
                    sheetIconItems[hitSquareIndex].parent.transform.FindChild("FocusFrame").gameObject.SetActive(true);


                }

                // Turns off frames from the previous step that were not picked again. Frames
                // picked again stay on without flicker.
                foreach ( int pretmp in prehitSquareIndexs )
                {
                    if ( !hitSquareIndexs.Contains(pretmp) )
                    {
                        sheetIconItems[pretmp].parent.transform.FindChild("FocusFrame").gameObject.SetActive(false);
                    }
                }

                // This step's picks become the previous picks for the next step's repeat check.
                prehitSquareIndexs = hitSquareIndexs;
                SoundManager.PlaySE("Common", "tap");
                yield return new WaitForSeconds(durationArr[durateInde]);
            }

            foreach (int prehitSquareIndex in prehitSquareIndexs)
            { // 残った演出オブジェクトを非表示に
                if (hitSquareIndexs.Contains(prehitSquareIndex))
                {
                    sheetIconItems[prehitSquareIndex].parent.transform.FindChild("FocusFrame").gameObject.SetActive(false);
                }
            }

            // 結果出力
            foreach (GachaSheetResultDto sheetGachaResult in sheetGachaResults)
            {
                // The shuffle ends on the squares actually won, taken from the results and not
                // from the random picks.
                int hitSquareIndex = squareIdToSheetIconItemsIndexDic[sheetGachaResult.squareId];
                Transform sheetObj = sheetIconItems[hitSquareIndex].parent;
                sheetObj.transform.FindChild("FocusFrame").gameObject.SetActive(true);
            }
            SoundManager.PlaySE("Common", "tap");
        }

        // Short pause on the result, then four toggles 0.1 seconds apart: off, on, off, on. The
        // won frames end up lit.
        yield return new WaitForSeconds(0.7F);

        bool focusOn = false;

        for ( int cnt=0; cnt < 4; cnt++ )
        {
            foreach (GachaSheetResultDto sheetGachaResult in sheetGachaResults)
            {
                int hitSquareIndex = squareIdToSheetIconItemsIndexDic[sheetGachaResult.squareId];
                GameObject focusFrame = sheetIconItems[hitSquareIndex].parent.transform.FindChild("FocusFrame").gameObject;
                focusFrame.gameObject.SetActive(focusOn);
            }
            focusOn = !focusOn;
            yield return new WaitForSeconds(0.1F);
        }

        SoundManager.PlaySE("Enhance", "after");

        // One flash effect is spawned at the world position of each won square.
        foreach (GachaSheetResultDto sheetGachaResult in sheetGachaResults)
        {
            int hitSquareIndex = squareIdToSheetIconItemsIndexDic[sheetGachaResult.squareId];
            
            GameObject ef = (GameObject)GameObject.Instantiate(gachaFlashPrefab);
            ef.transform.position = sheetIconItems[hitSquareIndex].parent.transform.position;
        }

        yield return new WaitForSeconds(1F);


        // Slot 0's scale is taken as the base for every pulse, so all slots are expected to share
        // one scale.
        Vector3 original = sheetIconItems[0].parent.localScale;


        // Three pulses: each won square grows to 1.05 times its size over 0.5 seconds, then
        // returns over 0.5 seconds.
        for (int loopCnt = 0; loopCnt < 3 ; loopCnt++)
        {
            foreach (GachaSheetResultDto sheetGachaResult in sheetGachaResults)
            {
                int hitSquareIndex = squareIdToSheetIconItemsIndexDic[sheetGachaResult.squareId];
                Transform sheetObj = sheetIconItems[hitSquareIndex].parent;
                sheetObj.transform.FindChild("FocusFrame").gameObject.SetActive(true);
                HOTween.To(sheetObj.transform, 0.5f, new TweenParms().Prop("localScale", original * 1.05F).Ease(EaseType.EaseOutCubic));
            }
            squareFlashingFlag = true;
            yield return new WaitForSeconds(0.5F);

            // 元に戻す
            foreach (GachaSheetResultDto sheetGachaResult in sheetGachaResults)
            {
                int hitSquareIndex = squareIdToSheetIconItemsIndexDic[sheetGachaResult.squareId];
                Transform sheetObj = sheetIconItems[hitSquareIndex].parent;
                HOTween.To(sheetObj.transform, 0.5f, new TweenParms().Prop("localScale", original).Ease(EaseType.EaseOutCubic));
            }
            yield return new WaitForSeconds(0.5F);
        }

        // 当たった姫を格納
        _bonusHimeOfSheetGacha = new List<UserHimeStatus>();
        // Won squares without princesses add nothing, so the list can end up empty even when sheet
        // results exist.
        foreach (GachaSheetResultDto sheetGachaResult in sheetGachaResults)
        {
            if (sheetGachaResult.princess != null)
            {
                _bonusHimeOfSheetGacha.AddRange(sheetGachaResult.princess);
            }
        }

        // The sheet is hidden only when a princess batch follows. Otherwise it stays on screen
        // behind the back button.
        if(hasBonusHimeOfSheet)
        {
            sheetGroup.SetActive(false);
        }
    }


    /// <summary>
    /// Draws a number from 1 to 100 and picks a colour from cumulative percentages chosen by
    /// _highestRarelity. With SR, for example, nToSrRatioOnSRGot 50 and hrOrSrRatioOnSRGot 30 give
    /// 1 to 50 blue, 51 to 80 gold and 81 to 100 rainbow. With HR the result is blue up to
    /// nToSrRatioOnHRGot and gold above it. Any other rarity is always blue.
    /// </summary>
    private string GetSurfix(int nToSrRatioOnHRGot, int hrOrSrRatioOnHRGot, int nToSrRatioOnSRGot, int hrOrSrRatioOnSRGot)
    {
        string retVal = null;
        int random = UnityEngine.Random.Range(1, 101);

        if (_highestRarelity == GachaDefine.RarelityValue.SR)
        {
            if (random <= nToSrRatioOnSRGot)
            {
                retVal = "blue";

            }
            else if (random > nToSrRatioOnSRGot && random <= hrOrSrRatioOnSRGot + nToSrRatioOnSRGot)
            {
                retVal = "gold";
            }
            else
            {
                retVal = "rainbow";
            }
        }
        else if (_highestRarelity == GachaDefine.RarelityValue.HR)
        {
            if (random <= nToSrRatioOnHRGot)
            {
                retVal = "blue";

            }
            else
            {
                retVal = "gold";
            }
        }
        else
        {
            retVal = "blue";
        }

        return retVal;
    }

    public override void OnEnableComplete()
    {
    }

    /// <summary>
    /// Destroys the display only when it is being left for the gacha top. The Game sound group is
    /// unloaded on every disable.
    /// </summary>
    public override void OnDisableComplete()
    {
        if (isReturnToGachaTop)
        {
            _manager.UnRegistDisplay(HomeSceneManager.DisplayState.GACHA_EXECUTE);
            Destroy(gameObject);
        }

        SoundManager.UnLoadSEGroup("Game");
    }

    /// <summary>
    /// Any SR1 to SR3 result gives SR, even if HR results are also present. Otherwise any HR1 to
    /// HR3 gives HR, and an empty list or other rarities give OTHER.
    /// </summary>
    private GachaDefine.RarelityValue GetHighestRarelity()
    {
        // ガチャ結果から
        bool hasSROrLater = false;
        bool hasHROrLater = false;

        foreach (var data in _dataList)
        {
            GameDefine.RarelityType rarelityType = data.himeWork.Rarelity;

            if (rarelityType == GameDefine.RarelityType.SR1 || rarelityType == GameDefine.RarelityType.SR2 || rarelityType == GameDefine.RarelityType.SR3)
            {
                hasSROrLater = true;
            }
            else if (rarelityType == GameDefine.RarelityType.HR1 || rarelityType == GameDefine.RarelityType.HR2 || rarelityType == GameDefine.RarelityType.HR3)
            {
                hasHROrLater = true;
            }
        }

        if (hasSROrLater)
        {
            return GachaDefine.RarelityValue.SR;
        }
        else if (hasHROrLater)
        {
            return GachaDefine.RarelityValue.HR;
        }
        else
        {
            return GachaDefine.RarelityValue.OTHER;
        }
    }
    



    // クリスタルの出現アニメーションと それに付随する姫アイコンの表示、新規取得マークの表示、が担当
    private IEnumerator CrystalAndHimeListAnimeCoroutine()
    {
        // The dummy hit area blocks input while the animation runs. It is lifted at the end and
        // also by the fade callbacks.
        ScreenManager.SetUIDammyHitArea(true);

        // More than one result uses the paged grid. Exactly one result uses the large single
        // crystal and goes straight to the princess info screen.
        if (_dataList.Count > 1)
        {
            // 複数枠のガチャを行った場合
            List<GameObject> effectObjs = new List<GameObject>();

            // Delayed.Execute below needs this component on the object, so it is added the first
            // time only.
            if (gameObject.GetComponent<Delayed>() == null)
            {
                gameObject.AddComponent<Delayed>();
            }

            isPlayingAnimation = true;

            crystalSpriteList = new List<UISprite>();
            gachaIconList = new List<PrincessIconController>();
            PrincessIconController[] gachaIconArr = new PrincessIconController[_dataList.Count];

            // The number of pages is rounded up. For example, 10 results with 9 per page give 2
            // pages.
            int oneRowLineMaxCount = columnCount * maxRow;
            int rowCount = Mathf.CeilToInt(1.0f * _dataList.Count / oneRowLineMaxCount);

            pages = new List<GameObject>();
            for (int p = 0; p < rowCount; p++)
            {
                GameObject page = new GameObject();
                page.name = "page_" + p;
                page.transform.parent = gameObject.transform;
                page.transform.localScale = Vector3.one;
                page.transform.localEulerAngles = Vector3.zero;
                page.transform.localPosition = Vector3.zero;
                pages.Add(page);

                // Every page but the last is full. The last page gets the remainder, or a full
                // page when the count divides evenly: 10 results give 9 and 1, 18 give 9 and 9.
                int pageDataCount = (p == rowCount - 1) ? ((_dataList.Count % oneRowLineMaxCount == 0) ? oneRowLineMaxCount : (_dataList.Count % oneRowLineMaxCount)) : oneRowLineMaxCount;
                Debug.Log("pageDataCount= " + pageDataCount + " || p" + p);

                // rowC is the number of rows rounded up. lastColC is how many items sit in the
                // final row; a full final row counts as columnCount.
                int rowC = (pageDataCount + columnCount - 1) / columnCount;  // 行の数
                int lastColC = pageDataCount % columnCount;
                if (lastColC == 0)
                {
                    lastColC = columnCount;
                }
                Debug.Log("rowCount =" + rowC + " || lastcolumnCount = " + lastColC);

                for (int t = 0; t < pageDataCount; t++)
                {
                    int index = p * oneRowLineMaxCount + t;

                    if (index >= _dataList.Count)
                    {
                        // リセマラ時に見えないクリスタルを出さない
                        break;
                    }

                    // 配置開始位置(画面中央)
                    
                    int rowIndex = isReverseDrop ? (pageDataCount - 1) - t : t;

                    // Column and line positions come from the slot order, which isReverseDrop can
                    // flip.
                    int columnIndex = (rowIndex % columnCount);

                    int lineIndex = (rowIndex / columnCount);

                    Vector3 pos = Vector3.zero;
                    // The final row is shifted right by half the missing columns so it is centred.
                    // For example, with 3 columns, a step of 180 and one item, x = 0 - 180 + 180 =
                    // 0.
                    if (lineIndex == rowC - 1)
                    {
                        // 最終行の中央値を置く場
                        pos = objStartCenterPos + new Vector3(objInterval.x * columnIndex, objInterval.y * lineIndex, 0.0f)
                            - new Vector3(objInterval.x * 0.5f * (columnCount - 1), objInterval.y * 0.5f * (rowC - 1), 0.0f)
                            + new Vector3(objInterval.x * 0.5f * (columnCount - lastColC), 0.0f, 0.0f);
                    }
                    else
                    {
                        pos = objStartCenterPos + new Vector3(objInterval.x * columnIndex, objInterval.y * lineIndex, 0.0f)
                            - new Vector3(objInterval.x * 0.5f * (columnCount - 1), objInterval.y * 0.5f * (rowC - 1), 0.0f);
                    }

                    // Each crystal is a copy placed under its page, so it slides with the page. It
                    // starts at y 700 and drops to its slot.
                    UISprite effectObj = (UISprite)GameObject.Instantiate(crystalSpriteToInstantiate);
                    GameUtility.InitializeLocalTransform(page, effectObj.gameObject);
                    effectObj.gameObject.SetActive(true);
                    effectObj.gameObject.name = "crystalEffect" + index;

                    crystalSpriteList.Add(effectObj);

                    effectObj.transform.localPosition = new Vector3(pos.x, 700.0f, 0.0f);
                    effectObj.spriteName = "icon_crystal_" + _dataList[index].crystalType;
                    HOTween.To(effectObj.transform, crystalDropTime, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseOutBack).OnComplete(delegate () { return; }));

                    // 一定時間ずらすためにディレイをかける
                    Delayed.Execute(delegate () {
                        // The closure reads the loop variable t when it runs. With the defaults,
                        // the 0.1 second delay ends before the 0.15 second wait below lets t move
                        // on, so the sound still matches this crystal.
                        SoundManager.PlaySE("Game", "combo_" + t, true);
                    },
                    dropSoundEffectDelayTime);

                    yield return new WaitForSeconds(crystalDropIntervalTime);

                    // Created after the crystal because CreateHimeIcon takes its position from
                    // crystalSpriteList[index]. The icon stays hidden until ShowHimeIcon.
                    PrincessIconController himeIcon = CreateHimeIcon(index);
                    himeIcon.gameObject.name = "icon" + index;
                    himeIcon.gameObject.SetActive(false);
                    himeIcon.transform.parent = page.transform;
                    gachaIconArr[index] = himeIcon;
                    gachaIconList.Add(himeIcon);
                }

                yield return new WaitForSeconds(crystalDropTime + 0.1f);

                // Reveals the crystals in order: each one flashes, hides, may show a new mark and
                // the info screen, then its icon appears and spins.
                for (int i = 0; i < pageDataCount; i++)
                {
                    int index = p * oneRowLineMaxCount + i;
                    if (index >= _dataList.Count)
                    {
                        // リセマラ時に見えないクリスタルを出さない
                        break;
                    }

                    // クリスタルの表示
                    GameObject effectObj = ShowGetCrystalEffectAnimation(_dataList[index].crystalType, crystalSpriteList[index].transform.localPosition + new Vector3(0.0f, 0.0f, -5.0f));

                    // The crystal stays visible for crystalEffectTime seconds under the flash
                    // before it is hidden.
                    yield return new WaitForSeconds(crystalEffectTime);

                    crystalSpriteList[index].enabled = false;

                    effectObjs.Add(effectObj);
                    bool check = false;


                    // A result is new only if its princess id is present and maps to this result's
                    // OriginalId.
                    if (_newGetHimeIdDict.ContainsKey(_dataList[index].himeWork.HimeId) && _newGetHimeIdDict[_dataList[index].himeWork.HimeId] == _dataList[index].himeWork.OriginalId)
                    {
                        check = true;
                    }
                    // 新規取得マークの付与　フラグを貰う
                    if (check)
                    {
                        // The new mark is parented to the icon, 64 units below its centre, so it
                        // moves with the icon and its page.
                        UISprite newMarkObj = (UISprite)GameObject.Instantiate(newHimeMarkSprite);
                        newMarkObj.depth = 10;
                        GameUtility.InitializeLocalTransform(gachaIconList[index].gameObject, newMarkObj.gameObject);
                        newMarkObj.transform.localPosition = new Vector3(0.0f, -64.0f, 0.0f);
                        newMarkObj.gameObject.SetActive(true);
                        newMarks.Add(newMarkObj);

                        // Fades to the princess info screen, which returns to this display
                        // afterwards. The second callback lifts the input block and destroys this
                        // crystal's flash.
                        CommonFadePanel.Create(_manager.gameObject, -200.0f, 0.3f, 0.7f,
                            delegate ()
                            {
                                // index is declared inside the loop body, so each callback reads
                                // the result it was created for.
                                HimeInformationData himeData = new HimeInformationData(_dataList[index].himeWork, HomeSceneManager.DisplayState.GACHA_EXECUTE, false);
                                himeData.shareDisplay = (_gachaInfo.priceType == GameDefine.ItemType.POINT) ? GameDefine.ShareDisplay.POINT_GACHA_EXECUTE : GameDefine.ShareDisplay.MONEY_GACHA_EXECUTE;
                                himeData.firstAnimationWaitTime = 1.0f;

                                _manager.SwitchHimeInformationGet(himeData);
                            },
                        delegate ()
                        {
                            ScreenManager.SetUIDammyHitArea(false);

                            effectObj.SetActive(false);
                            UnityEngine.Object.Destroy(effectObj);
                        });

                        // Reveals pause until the player leaves the info screen; the manager's
                        // state is polled once per frame.
                        yield return new WaitForSeconds(1.0f);

                        while (true)
                        {
                            if (_manager.currentState != HomeSceneManager.DisplayState.HIME_INFO)
                            {
                                break;
                            }
                            else
                            {
                                yield return null;
                            }
                        }
                    }

                    yield return new WaitForSeconds(0.1f);

                    yield return StartCoroutine(ShowHimeIcon(index));
                    yield return new WaitForSeconds(showHimeIconTime);
                }

                // Every page except the last slides 640 units left before the next page is built
                // at the centre.
                if (p != rowCount - 1)
                {
                    HOTween.To(page.transform, 0.4f, new TweenParms().Prop("localPosition",
                                      new Vector3(-640, 0.0f, 0.0f)).Ease(EaseType.EaseInOutSine)
                                      .OnComplete(delegate () { return; }));

                    yield return new WaitForSeconds(0.5f);
                }
            }
            
            // The last page ends up centred, so only the previous-page button can be useful, and
            // only when there are several pages.
            goNextPageBtn.SetActive(false);
            goPrePageBtn.SetActive(rowCount > 1);
            currentPage = rowCount - 1;

            isAnimationFinished = true;
            ShowBackOrNextButton();
            ActiveGach10IconsLongAction();
            isPlayingAnimation = false;
            Delayed.Execute(delegate () {
                // メモリを食い過ぎるのでエフェクトは3秒後に削除する
                foreach (GameObject obj in effectObjs)
                {
                    if (obj != null)
                    {
                        obj.SetActive(false);
                        Destroy(obj);
                    }
                }
                // The predicate always returns true, so the list is emptied after its objects are
                // destroyed.
                effectObjs.RemoveAll(delegate (GameObject c) { return true; });
            },
                3.0f);
        }
        else
        {
            

            // 単発を行った場合
            backBtn.SetActive(false);

            GameObject effectObj = null;
            // The sprite name uses the same "icon_crystal_" prefix as the grid crystals.
            crystalSprite.spriteName = "icon_crystal_" + _dataList[0].crystalType;
            crystalSprite.transform.localPosition = new Vector3(0.0f, 700.0f, 0.0f);
            crystalSprite.enabled = true;
            // The crystal drops from y 700 past centre to -100 in 0.1 seconds and settles back to
            // 0 in 0.3 seconds. Then the sound and flash start, and the sequence holds for 0.5
            // seconds.
            Sequence seq = new Sequence(new SequenceParms().OnComplete(delegate () { return; }));
            seq.Append(HOTween.To(crystalSprite.transform, 0.1f, new TweenParms().Prop("localPosition", 
                                      new Vector3(0.0f, -100.0f, 0.0f)).Ease(EaseType.EaseOutCirc)));
            seq.Append(HOTween.To(crystalSprite.transform, 0.3f, new TweenParms().Prop("localPosition", 
                                      new Vector3(0.0f, 0.0f, 0.0f)).Ease(EaseType.EaseOutBack)));
            seq.AppendCallback(delegate ()
            {
                SoundManager.PlaySE("Gacha", GameDefine.GetSENameByCrystalType(_dataList[0].crystalType));

                effectObj = (GameObject)GameObject.Instantiate(gachaFlashPrefab);
                GameUtility.InitializeLocalTransform(gameObject, effectObj);
                effectObj.transform.localPosition = new Vector3(0.0f, 0.0f, -50.0f);
            });
            seq.AppendInterval(0.5f);

            seq.Play();
            // Waits for the whole sequence, hold included, before hiding the crystal.
            yield return StartCoroutine(seq.WaitForCompletion());

            crystalSprite.enabled = false;
            // The flash is only hidden here, not destroyed.
            effectObj.SetActive(false);

            CommonFadePanel.Create(_manager.gameObject, -200.0f, 0.3f, 0.7f,
                delegate ()
                {
                    // When this is the last batch, the info screen leads back to the gacha top,
                    // and isReturnToGachaTop makes the disable destroy this display. Otherwise it
                    // returns here so the remaining batches can play.
                    HimeInformationData himeData = new HimeInformationData(_dataList[0].himeWork, HomeSceneManager.DisplayState.GACHA_TOP, false);
                    himeData.shareDisplay = (_gachaInfo.priceType == GameDefine.ItemType.POINT) ? GameDefine.ShareDisplay.POINT_GACHA_EXECUTE : GameDefine.ShareDisplay.MONEY_GACHA_EXECUTE;
                    himeData.firstAnimationWaitTime = 0.8f;

                    if (showBackButton)
                    {
                        _manager.SwitchHimeInformationGet(himeData);
                        isReturnToGachaTop = true;
                    }
                    else
                    {
                        himeData.backDisplay = HomeSceneManager.DisplayState.GACHA_EXECUTE;
                        _manager.SwitchHimeInformationGet(himeData);
                    }

                },
                delegate () { ScreenManager.SetUIDammyHitArea(false); });

            // Waits until the player leaves the info screen, polling the manager's state each
            // frame.
            yield return new WaitForSeconds(1.0f);

            while (true)
            {
                if (_manager.currentState != HomeSceneManager.DisplayState.HIME_INFO)
                {
                    break;
                }
                else
                {
                    yield return null;
                }
            }

            // Stands in for the Next press, because no next button is shown for a single result.
            clickedNextBtn = true;
        }

        ScreenManager.SetUIDammyHitArea(false);
    }



    /// <summary>
    /// The last batch shows Back; any batch with more to follow shows Next.
    /// </summary>
    private void ShowBackOrNextButton()
    {
        if (showBackButton)
        {
            backBtn.SetActive(true);
            nextBtn.SetActive(false);
        }
        else
        {
            backBtn.SetActive(false);
            nextBtn.SetActive(true);
        }
    }

    /// <summary>
    /// Long press is turned on only after the whole batch has been revealed. CreateHimeIcon clears
    /// it, so icons cannot be long-pressed mid-animation.
    /// </summary>
    private void ActiveGach10IconsLongAction()
    {
        for (int i = 0; i < gachaIconList.Count; ++i)
        {
            gachaIconList[i].LongPressAction = OnPrincessIconLong;
        }
    }

    /// <summary>
    /// Places the icon on its crystal, waits one frame, then spins it around Y. iTween's RotateBy
    /// reads the amount as full turns, so the icon makes six turns, and the coroutine waits the
    /// same time.
    /// </summary>
    private IEnumerator ShowHimeIcon(int index)
    {
        PrincessIconController icon = gachaIconList[index];
        icon.gameObject.SetActive(true);
        icon.transform.localPosition = crystalSpriteList[index].transform.localPosition;

        yield return null;

        if (showIconRotateTime > 0.0f)
        {
            iTween.RotateBy(icon.gameObject, iTween.Hash("amount", new Vector3(0f, 6f, 0f), "easetype", "easeInOutExpo", "time", showIconRotateTime, "isLocal", false));
            yield return new WaitForSeconds(showIconRotateTime);
        }
    }

    /// <summary>
    /// Plays the sound for the crystal type and spawns a flash 50 units in front of the given
    /// position, under this display. The caller must hide or destroy the returned object.
    /// </summary>
    private GameObject ShowGetCrystalEffectAnimation(GameDefine.ItemVisualType crystalType, Vector3 position)
    {
        SoundManager.PlaySE("Gacha", GameDefine.GetSENameByCrystalType(crystalType));

        var effectObj = (GameObject)GameObject.Instantiate(gachaFlashPrefab);

        GameUtility.InitializeLocalTransform(gameObject, effectObj);
        effectObj.transform.localPosition = position + new Vector3(0.0f, 0.0f, -50.0f);

        return effectObj;
    }

    /// <summary>
    /// Releases OnAllButton's wait between batches and hides the button so the press cannot repeat.
    /// </summary>
    private void OnNextButton()
    {
        clickedNextBtn = true;
        nextBtn.SetActive(false);
    }

    /// <summary>
    /// Restores the header and footer, fades, then switches to the gacha top. Setting the flag
    /// first makes the disable that follows destroy this display.
    /// </summary>
    private void OnReturnGachaTop()
    {
        isReturnToGachaTop = true;
        _manager.GetHeaderComponent().SetHeaderState(HomeHeaderGroup.HeaderState.NORMAL);
        _manager.GetFooterComponent().SetFooterState(HomeFooterGroup.FooterState.TAB);

        CommonFadePanel.Create(_manager.gameObject, -200.0f, 0.3f, 0.7f,
            delegate (){
                _manager.SwitchDisplay(HomeSceneManager.DisplayState.GACHA_TOP, 0.8f);
            },
            delegate ()
            {
                ScreenManager.SetUIDammyHitArea(false);
            });
    }

    /// <summary>
    /// Icons are created with click and long press cleared. ActiveGach10IconsLongAction turns long
    /// press back on once the batch is done.
    /// </summary>
    public PrincessIconController CreateHimeIcon(int index)
    {
        var icon = PrincessIconController.CreateFull(gameObject, _dataList[index].himeWork, PrincessIconController.IconMode.NONE, true);
        icon.transform.localPosition = crystalSpriteList[index].transform.localPosition;
        icon.ClickAction = null;
        icon.LongPressAction = null;
        return icon;
    }

    /// <summary>
    /// Opens the info screen for the pressed icon's princess, returning here afterwards. Icons
    /// without a Work do nothing.
    /// </summary>
    protected void OnPrincessIconLong(PrincessIconController icon)
    {
        if (icon.Work != null)
        {
            SoundManager.PlaySE("Common", "tap");

            HimeInformationData himeData = new HimeInformationData(icon.Work, HomeSceneManager.DisplayState.GACHA_EXECUTE, false);
            himeData.shareDisplay = (_gachaInfo.priceType == GameDefine.ItemType.POINT) ? GameDefine.ShareDisplay.POINT_GACHA_EXECUTE : GameDefine.ShareDisplay.MONEY_GACHA_EXECUTE;
            _manager.SwitchHimeInformation(himeData);
        }
    }

    /// <summary>
    /// Does nothing on the last page or during a slide. The next page is placed 640 units right,
    /// and both pages slide together. currentPage changes only when the incoming slide completes.
    /// </summary>
    private void OnNextPage()
    {
        if (currentPage == pages.Count - 1)
        {
            return;
        }

        if (isChangingPage)
        {
            return;
        }
        isChangingPage = true;

        GameObject currPageObj = pages[currentPage];
        GameObject nextPageObj = pages[currentPage + 1];
        nextPageObj.transform.localPosition = new Vector3(640, 0.0f, 0.0f);

        HOTween.To(currPageObj.transform, 0.4f, new TweenParms().Prop("localPosition",
                          new Vector3(-640, 0.0f, 0.0f)).Ease(EaseType.EaseInOutSine)
                          .OnComplete(delegate () { return; }));

        HOTween.To(nextPageObj.transform, 0.4f, new TweenParms().Prop("localPosition",
                          new Vector3(0.0f, 0.0f, 0.0f)).Ease(EaseType.EaseInOutSine)
                          .OnComplete(delegate ()
                          {
                              currentPage++;
                              UpdatePageBtn();
                              isChangingPage = false;
                          }));
    }

    /// <summary>
    /// Mirror of OnNextPage. The outgoing page slides right and is then parked 640 units left, the
    /// same place the forward slide leaves pages.
    /// </summary>
    private void OnPrePage()
    {
        if (currentPage == 0)
        {
            return;
        }
        if (isChangingPage)
        {
            return;
        }
        isChangingPage = true;

        GameObject currPageObj = pages[currentPage];
        GameObject prePageObj = pages[currentPage - 1];
        prePageObj.transform.localPosition = new Vector3(-640, 0.0f, 0.0f);

        HOTween.To(currPageObj.transform, 0.4f, new TweenParms().Prop("localPosition",
                   new Vector3(640, 0.0f, 0.0f)).Ease(EaseType.EaseInOutSine).OnComplete(delegate ()
                   {
                       currPageObj.transform.localPosition = new Vector3(-640, 0.0f, 0);
                   }));

        HOTween.To(prePageObj.transform, 0.4f, new TweenParms().Prop("localPosition",
                          new Vector3(0.0f, 0.0f, 0.0f)).Ease(EaseType.EaseInOutSine)
                          .OnComplete(delegate ()
                          {
                              currentPage--;
                              UpdatePageBtn();
                              isChangingPage = false;
                          }));
    }

    /// <summary>
    /// With several pages, the previous button shows except on the first page, and the next button
    /// shows except on the last.
    /// </summary>
    private void UpdatePageBtn()
    {
        if (pages == null || pages.Count <= 1)
        {
            goPrePageBtn.SetActive(false);
            goPrePageBtn.SetActive(false);
        }
        else
        {
            if (currentPage == 0)
            {
                goPrePageBtn.SetActive(false);
            }
            else
            {
                goPrePageBtn.SetActive(true);
            }

            if (currentPage == pages.Count - 1)
            {
                goNextPageBtn.SetActive(false);
            }
            else
            {
                goNextPageBtn.SetActive(true);
            }
        }
    }
}
