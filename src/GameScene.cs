/*
 * Drives entry into a quest battle. The static InitProgress coroutine loads the stage's map bundle
 * and its background definition, then any listed effect bundles, the three battle BGM sets and the
 * princess bundles. It stores the chosen ids in static fields and sets IsInit when it is done. The
 * instance's Start applies the area's extra conditions and starts waitForInit, which waits for
 * IsInit, the tips screen and league loading before FirstGenerate validates the quest data and
 * picks a sequence. OnDestroy later unloads bundles named in those static fields and the princess
 * voices.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class GameScene : MonoBehaviourSingleton<GameScene>
{
    /// <summary>
    /// Set to true by InitProgress once loading finishes, and cleared again by waitForInit after
    /// the first generation, so each new entry has to wait for a fresh load.
    /// </summary>
    public static bool IsInit { get; private set; }
    /// <summary>
    /// These ids are static so that the static InitProgress can choose them and the instance's
    /// OnDestroy can unload the matching bundles.
    /// </summary>
    public static string map_id;
    public static string bgm_id;
    public static string bgm_boss_id;
    public static string bgm_rare_boss_id;
    /// <summary>
    /// Only read here by UnLoadVoice; each entry is passed to PrincessVoiceManager.UnLoadAllVoice.
    /// </summary>
    public static System.Collections.Generic.List<int> pri_ids;
    [SerializeField]
    private GameUITestController _testPanel;

    private void Awake()
    {
    }

    private void Start()
    {
        Application.targetFrameRate = 60;
        base.gameObject.AddComponent<Delayed>();
        // Loads the "Game" SE group; the title-return path in CheckInValidQuestData unloads it
        // again along with the clear and game-over groups.
        SoundManager.LoadSEGroup("Game", null);
        GameCommonStatus.Instance.FlagInit();
        GameCommonStatus.ModeState = GameCommonStatus.GameModeState.NORMAL;
        // Each condition is checked against both types, so an area list can disable skills,
        // continues or both.
        if ((DataManager.GetQuestAreaExtraCondtionList() != null) && (DataManager.GetQuestAreaExtraCondtionList().Count > 0))
        {
            foreach (QuestAreaExtraConditionDto dto in DataManager.GetQuestAreaExtraCondtionList())
            {
                Debug.LogWarning("Area Type " + dto.areaId);
                if (GameDefine.QuestAreaExtraConditionTypeWithString(dto.type) == GameDefine.QuestAreaExtraConditionType.NO_SKILL)
                {
                    Debug.LogWarning("NO_SKILL  " + dto.type);
                    GameCommonStatus.SetHimeSkillDisable(true);
                }
                if (GameDefine.QuestAreaExtraConditionTypeWithString(dto.type) == GameDefine.QuestAreaExtraConditionType.NO_CONTINUE)
                {
                    Debug.LogWarning("NO_CONTINUE  " + dto.type);
                    GameCommonStatus.SetContinueDisable(true);
                }
            }
        }
        // Generation is deferred to a coroutine because InitProgress may still be loading when the
        // scene starts.
        base.StartCoroutine(this.waitForInit());
    }

    private void OnDestroy()
    {
        // Only bundles that are still loaded are released; the ids were set by InitProgress, and
        // the map and BGM defaults are released the same way if a bundle by that name is loaded.
        if (!string.IsNullOrEmpty(map_id) && ResourceManager.IsAssetBundleLoaded(map_id))
        {
            ResourceManager.UnLoadAssetBundle(map_id);
        }
        if (!string.IsNullOrEmpty(bgm_id) && ResourceManager.IsAssetBundleLoaded(bgm_id))
        {
            ResourceManager.UnLoadAssetBundle(bgm_id);
        }
        if (!string.IsNullOrEmpty(bgm_boss_id) && ResourceManager.IsAssetBundleLoaded(bgm_boss_id))
        {
            ResourceManager.UnLoadAssetBundle(bgm_boss_id);
        }
        this.UnLoadVoice();
    }

    private IEnumerator waitForInit()
    {
        // Both the tips screen and InitProgress must have finished; either one alone keeps the
        // loop yielding each frame.
        while (!ScreenManager.TipsEnd || !IsInit)
        {
            yield return null;
        }
        while (LeagueLoading.Wait)
        {
            yield return null;
        }
        this.FirstGenerate();
        // Cleared after generating so the flag reads false until the next InitProgress completes.
        IsInit = false;
    }

    public static IEnumerator InitProgress()
    {
        GameBGDefine define = null;
        // Defaults are assigned first so every id has a value even when no definition is loaded.
        map_id = "map_1000";
        bgm_id = "battle_normal";
        bgm_boss_id = "battle_boss";
        bgm_rare_boss_id = "battle_boss";
        map_id = ResourceManager.FILE_MAP + GameInGameDataManager.GetTempQuestStatus().stage.mapId;
        // The default map needs no bundle, so define stays null and every later define-based
        // branch falls back to defaults.
        bool isDefault = map_id == "map_1000";
        if (isDefault || string.IsNullOrEmpty(map_id))
        {
            map_id = "map_1000";
        }
        else
        {
            bool isLoad = false;
            ResourceManager.LoadAssetBundle(map_id);
            // Polls once per frame with no timeout until the bundle reports loaded.
            while (!isLoad)
            {
                isLoad = ResourceManager.IsAssetBundleLoaded(map_id);
                yield return 0;
            }
            AssetBundle asset = ResourceManager.GetAssetBundle(map_id);
            // The background definition is a text asset named after the map id with "_define"
            // appended, read as JSON into GameBGDefine.
            TextAsset textAsset = (asset == null) ? null : ((TextAsset) asset.Load(map_id + "_define", typeof(TextAsset)));
            if ((textAsset != null) && (textAsset.text.Length > 0))
            {
                define = JsonFx.Json.JsonReader.Deserialize<GameBGDefine>(textAsset.text);
            }
        }
        Debug.LogWarning("============== Load Map Comp ==============");
        ITempQuestStatus tempQuestStatus = GameInGameDataManager.GetTempQuestStatus();
        // Effect bundles are only loaded when the stage has animation enabled and a definition was
        // found.
        if (((tempQuestStatus != null) && tempQuestStatus.stage.animationFlg) && (define != null))
        {
            if (define.effect_low != null)
            {
                // Low, middle and high effect lists are loaded one bundle at a time; names missing
                // from the asset database are skipped rather than requested.
                foreach (GameBGEffect effect in define.effect_low)
                {
                    if (!MonoBehaviourSingleton<AssetDataBaseManager>.Instance.IsAssetExist(effect.name))
                    {
                        continue;
                    }
                    ResourceManager.LoadAssetBundle(effect.name);
                    bool isLoad = false;
                    while (!isLoad)
                    {
                        isLoad = ResourceManager.IsAssetBundleLoaded(effect.name);
                        yield return 0;
                    }
                }
            }
            if (define.effect_middle != null)
            {
                foreach (GameBGEffect effect in define.effect_middle)
                {
                    if (!MonoBehaviourSingleton<AssetDataBaseManager>.Instance.IsAssetExist(effect.name))
                    {
                        continue;
                    }
                    ResourceManager.LoadAssetBundle(effect.name);
                    bool isLoad = false;
                    while (!isLoad)
                    {
                        isLoad = ResourceManager.IsAssetBundleLoaded(effect.name);
                        yield return 0;
                    }
                }
            }
            if (define.effect_high != null)
            {
                foreach (GameBGEffect effect in define.effect_high)
                {
                    if (!MonoBehaviourSingleton<AssetDataBaseManager>.Instance.IsAssetExist(effect.name))
                    {
                        continue;
                    }
                    ResourceManager.LoadAssetBundle(effect.name);
                    bool isLoad = false;
                    while (!isLoad)
                    {
                        isLoad = ResourceManager.IsAssetBundleLoaded(effect.name);
                        yield return 0;
                    }
                }
            }
            // The extra object bundle is optional and is loaded only when named and present in the
            // asset database.
            if (!string.IsNullOrEmpty(define.extra_object) && MonoBehaviourSingleton<AssetDataBaseManager>.Instance.IsAssetExist(define.extra_object))
            {
                ResourceManager.LoadAssetBundle(define.extra_object);
                bool isLoad = false;
                while (!isLoad)
                {
                    isLoad = ResourceManager.IsAssetBundleLoaded(define.extra_object);
                    yield return 0;
                }
            }
            Debug.LogWarning("============== Effect Load Comp ==============");
        }
        // The normal BGM id comes from the definition, or "battle_normal" without one. A
        // non-default id with no local file loads its bundle, and a bundle that is still null
        // resets the id to the default. A non-default id not yet known to SoundManager then has
        // its define loaded from a text asset of the same name, decoded from UTF-8 JSON and
        // registered with AddDefine. A missing or undecodable define also resets the id to
        // "battle_normal".
        bgm_id = (define == null) ? "battle_normal" : define.sound_battle;
        isDefault = ((bgm_id == "battle_normal") || string.IsNullOrEmpty(bgm_id)) ? true : false;
        if (isDefault)
        {
            bgm_id = "battle_normal";
        }
        else if (!SoundManager.ExistLocalBGMFile(bgm_id))
        {
            bool isLoad = false;
            ResourceManager.LoadAssetBundle(bgm_id);
            while (!isLoad)
            {
                isLoad = ResourceManager.IsAssetBundleLoaded(bgm_id);
                yield return 0;
            }
            if (ResourceManager.GetAssetBundle(bgm_id) == null)
            {
                isDefault = true;
                bgm_id = "battle_normal";
            }
        }
        // isDefault is true for the default id and after a failed bundle load, so this only runs
        // for a custom id that SoundManager does not know yet.
        if (!(isDefault || SoundManager.ExistsBGM(bgm_id)))
        {
            AssetBundle asset = null;
            TextAsset textAsset = null;
            asset = ResourceManager.GetAssetBundle(bgm_id);
            // When a local BGM file exists, no bundle was loaded above; if GetAssetBundle then
            // returns null, the id is kept without registering a define.
            if (asset != null)
            {
                textAsset = (TextAsset) asset.Load(bgm_id, typeof(TextAsset));
                if (textAsset == null)
                {
                    Debug.LogError(bgm_id + "Sound define not found!");
                    isDefault = true;
                    bgm_id = "battle_normal";
                }
                else
                {
                    string json = Encoding.UTF8.GetString(textAsset.bytes);
                    SoundDefine soundDefine = HTTP.JsonSerializer.Decode<SoundDefine>(json);
                    if (soundDefine == null)
                    {
                        Debug.LogError(bgm_id + "Sound Define cant Decode from textAsset!!");
                        isDefault = true;
                        bgm_id = "battle_normal";
                    }
                    else
                    {
                        SoundManager.AddDefine(soundDefine);
                    }
                }
            }
        }
        // Boss BGM follows the same steps with "battle_boss" as the default. A null bundle here
        // sets the id to "battle_normal", while a missing or undecodable define sets it to
        // "battle_boss".
        bgm_boss_id = (define == null) ? "battle_boss" : define.sound_boss;
        isDefault = ((bgm_boss_id == "battle_boss") || string.IsNullOrEmpty(bgm_boss_id)) ? true : false;
        if (isDefault)
        {
            bgm_boss_id = "battle_boss";
        }
        else if (!SoundManager.ExistLocalBGMFile(bgm_boss_id))
        {
            bool isLoad = false;
            ResourceManager.LoadAssetBundle(bgm_boss_id);
            while (!isLoad)
            {
                isLoad = ResourceManager.IsAssetBundleLoaded(bgm_boss_id);
                yield return 0;
            }
            if (ResourceManager.GetAssetBundle(bgm_boss_id) == null)
            {
                isDefault = true;
                bgm_boss_id = "battle_normal";
            }
        }
        if (!(isDefault || SoundManager.ExistsBGM(bgm_boss_id)))
        {
            AssetBundle asset = null;
            TextAsset textAsset = null;
            asset = ResourceManager.GetAssetBundle(bgm_boss_id);
            if (asset != null)
            {
                textAsset = (TextAsset) asset.Load(bgm_boss_id, typeof(TextAsset));
                if (textAsset == null)
                {
                    Debug.LogError(bgm_boss_id + "Sound define not found!");
                    isDefault = true;
                    bgm_boss_id = "battle_boss";
                }
                else
                {
                    string json = Encoding.UTF8.GetString(textAsset.bytes);
                    SoundDefine soundDefine = HTTP.JsonSerializer.Decode<SoundDefine>(json);
                    if (soundDefine == null)
                    {
                        Debug.LogError(bgm_boss_id + "Sound Define cant Decode from textAsset!!");
                        isDefault = true;
                        bgm_boss_id = "battle_boss";
                    }
                    else
                    {
                        SoundManager.AddDefine(soundDefine);
                    }
                }
            }
        }
        // Rare boss BGM repeats the boss steps with its own definition field, using the same
        // fallback ids.
        bgm_rare_boss_id = (define == null) ? "battle_boss" : define.sound_rare_boss;
        isDefault = ((bgm_rare_boss_id == "battle_boss") || string.IsNullOrEmpty(bgm_rare_boss_id)) ? true : false;
        if (isDefault)
        {
            bgm_rare_boss_id = "battle_boss";
        }
        else if (!SoundManager.ExistLocalBGMFile(bgm_rare_boss_id))
        {
            bool isLoad = false;
            ResourceManager.LoadAssetBundle(bgm_rare_boss_id);
            while (!isLoad)
            {
                isLoad = ResourceManager.IsAssetBundleLoaded(bgm_rare_boss_id);
                yield return 0;
            }
            if (ResourceManager.GetAssetBundle(bgm_rare_boss_id) == null)
            {
                isDefault = true;
                bgm_rare_boss_id = "battle_normal";
            }
        }
        if (!(isDefault || SoundManager.ExistsBGM(bgm_rare_boss_id)))
        {
            AssetBundle asset = null;
            TextAsset textAsset = null;
            asset = ResourceManager.GetAssetBundle(bgm_rare_boss_id);
            if (asset != null)
            {
                textAsset = (TextAsset) asset.Load(bgm_rare_boss_id, typeof(TextAsset));
                if (textAsset == null)
                {
                    Debug.LogError(bgm_rare_boss_id + "Sound define not found!");
                    isDefault = true;
                    bgm_rare_boss_id = "battle_boss";
                }
                else
                {
                    string json = Encoding.UTF8.GetString(textAsset.bytes);
                    SoundDefine soundDefine = HTTP.JsonSerializer.Decode<SoundDefine>(json);
                    if (soundDefine == null)
                    {
                        Debug.LogError(bgm_rare_boss_id + "Sound Define cant Decode from textAsset!!");
                        isDefault = true;
                        bgm_rare_boss_id = "battle_boss";
                    }
                    else
                    {
                        SoundManager.AddDefine(soundDefine);
                    }
                }
            }
        }
        Debug.LogWarning("============== Load BGM Comp ==============");
        // Princess bundles that are not yet downloaded are loaded one at a time before
        // initialisation is marked done.
        if (GameInGameDataManager.GetTempQuestStatus().hime != null)
        {
            foreach (TempHimeStatus status in GameInGameDataManager.GetTempQuestStatus().hime)
            {
                string priName = ResourceManager.FILE_PRINCESS_FULL + status.himeStatus.id;
                if (!MonoBehaviourSingleton<AssetDataBaseManager>.Instance.IsDownloaded(priName))
                {
                    Debug.Log("DownLoad: " + MonoBehaviourSingleton<AssetDataBaseManager>.Instance.IsDownloaded(priName));
                    ResourceManager.LoadAssetBundle(priName);
                    bool isLoad = false;
                    while (!isLoad)
                    {
                        isLoad = ResourceManager.IsAssetBundleLoaded(priName);
                        yield return 0;
                    }
                }
            }
        }
        // Keeps the tips screen up for the remaining wait time before IsInit releases waitForInit.
        float wait = ScreenManager.GetTipsWaitTime();
        if (wait > 0f)
        {
            yield return new WaitForSeconds(wait);
        }
        IsInit = true;
        // The 0.3 second pause comes after IsInit is set and before TipsNextEnable, so generation
        // can begin before the tips screen is allowed to advance.
        yield return new WaitForSeconds(0.3f);
        ScreenManager.TipsNextEnable = true;
    }

    private void FirstGenerate()
    {
        var quests = GameInGameDataManager.GetTempQuestStatus().stage.battle;
        // Invalid data shows the error window and returns without setting any sequence state.
        if (CheckInValidQuestData(quests))
        {
            Debug.LogError("Invalid Quest Data goto TitleScene");
            return;
        }
        // A saved sequence state other than INITIALIZE marks this run as a continue.
        GameCommonStatus.IsContinue = GameInGameDataManager.GetTempQuestStatus().sequenceState != GameCommonStatus.GameSequenceState.INITIALIZE;
        Debug.Log(InGameLogUtility.GameSequence("GameCommonStatus.IsContinue : " + GameCommonStatus.IsContinue));
        // Quest data is initialised before the continue check, which reads the last battle from
        // the same quest status.
        GameInGameDataManager.Instance.InitQuestData();
        // A continue saved at RESULT has its sequence chosen inside CheckContinueResultSequence,
        // so FilteringSequence is skipped. Both paths then enter INITIALIZE with no delay.
        if (CheckContinueResultSequence())
        {
            GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.INITIALIZE, 0f);
        }
        else
        {
            FilteringSequence();
            GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.INITIALIZE, 0f);
        }
    }

    /// <summary>
    /// Adds a new sequence component each call: a normal sequence filtered by the current battle
    /// type once the tutorial is finished, otherwise a tutorial sequence with no battle type.
    /// </summary>
    public void FilteringSequence()
    {
        if (TutorialManager.IsTutorialEnd)
        {
            GameCommonStatus.Instance.Sequence = GameCommonStatus.Instance.gameObject.AddComponent<GameSequenceNormal>();
            GameDefine.BattleType battleType = GameInGameDataManager.GetBattleType();
            GameCommonStatus.FilteringSequence(battleType);
        }
        else
        {
            Debug.Log("TutorialManager: " + TutorialManager.GetTutorialState());
            GameCommonStatus.Instance.Sequence = GameCommonStatus.Instance.gameObject.AddComponent<GameSequenceTutorial>();
            GameCommonStatus.FilteringSequence();
        }
    }

    /// <summary>
    /// Returns true only for a continue whose saved state is RESULT. It also sets the mode to NONE
    /// and filters by the last battle's type, so that path never adds a sequence component.
    /// </summary>
    private bool CheckContinueResultSequence()
    {
        if (!GameCommonStatus.IsContinue)
        {
            return false;
        }
        // ContinueSequence is stored for any continue, even when the result is false.
        GameCommonStatus.ContinueSequence = GameInGameDataManager.GetTempQuestStatus().sequenceState;
        Debug.Log(InGameLogUtility.GameSequence("ContinueSequence : " + GameCommonStatus.ContinueSequence));
        if (GameCommonStatus.ContinueSequence == GameCommonStatus.GameSequenceState.RESULT)
        {
            GameCommonStatus.ModeState = GameCommonStatus.GameModeState.NONE;
            GameDefine.BattleType battleType = GameInGameDataManager.GetTempQuestStatus().GetLastBattle().battleType;
            Debug.Log(InGameLogUtility.UpdateValue("battleType : " + battleType));
            GameCommonStatus.FilteringSequence(battleType);
            return true;
        }
        return false;
    }

    private bool CheckInValidQuestData(System.Collections.Generic.List<TempBattleStatus> battles)
    {
        // A null or empty battle list removes the saved continue data and shows a confirm window.
        // Its button returns to the title scene, where loading is hidden and the BGM files and the
        // three game SE groups are unloaded.
        if ((battles == null) || (battles.Count <= 0))
        {
            DataManager.RemoveContinueData();
            var confirm = CommonWindowBase.Create<ConfirmWindow>(GameUtility.GetTopUIRootObject());
            // The window's layer is set to 15 before it opens.
            confirm.gameObject.layer = 15;
            confirm.MainText = Localize.Get("quest_data_error");
            confirm.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (obj) =>
            {
                GameManager.ChangeScene(GameManager.Scenes.Title, () =>
                {
                    ScreenManager.HideLoading();
                    SoundManager.UnLoadAllBGMFile();
                    SoundManager.UnLoadSEGroup(new string[] { "Game", "GameClear", "GameOver" });
                }, true, false, new GameManager.WaitFunction[0]);
                // The window is closed right after the scene change is requested; the unloading
                // runs in the scene-change callback.
                obj.Close();
            }, 0f);
            confirm.Open();
            return true;
        }
        return false;
    }

    public void UnLoadVoice()
    {
        if (pri_ids != null)
        {
            foreach (int num in pri_ids)
            {
                PrincessVoiceManager.UnLoadAllVoice(num);
            }
        }
        // The loaded-voice index is cleared even when pri_ids is null.
        MonoBehaviourSingleton<PrincessVoiceManager>.Instance.VoiceLoadedIndex = null;
    }

    public void SetActiveTestPanel(bool value)
    {
        // Shows or hides the test panel object that is assigned in the inspector.
        _testPanel.gameObject.SetActive(value);
    }
}
