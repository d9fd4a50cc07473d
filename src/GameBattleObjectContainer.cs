/*
 * Builds the current battle's objects as children of this component's GameObject, using the
 * placements in the temp battle status held by GameInGameDataManager. For each placement, the
 * prefab is looked up by asset name in Resources, then in a loaded AssetBundle, and finally as a
 * per-type default prefab from Resources; when the default is used, the placement's ID is
 * rewritten to match it. GenerateGameObject instantiates the prefab and adds a shadow chosen by
 * prefab name. Generate then finds or adds a GameBattleObjectBase, initializes it with the
 * placement data and registers it in the battle controller's object list. Boss battles also build
 * a separate boss at a fixed position, while other battles destroy any existing boss;
 * UnloadUsedAsset and OnDestroy release asset bundles.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class GameBattleObjectContainer : MonoBehaviour
{
    /// <summary>
    /// These are prefab names under the Resources battle object path, used as fallbacks.
    /// IsDefaultObject recognises all seven, and those names skip the bundle lookup.
    /// </summary>
    private const string DEFAULT_MONSTER_ID = "mon_3000";
    private const string DEFAULT_BOSS_ID = "mon_3630";
    private const string DEFAULT_OBS_ID = "obj_obs_2100";
    private const string DEFAULT_REC_ID = "obj_rec_2200";
    private const string DEFAULT_TREASURE_ID = "obj_box_2000";
    private const string DEFAULT_WALL_ID = "obj_obs_2199"; //!< nearwall
    private const string DEFAULT_WALL_ID_2 = "obj_obs_2198"; //!< farwall

    /// <summary>
    /// Static, so every instance shares it. OnDestroy unloads each bundle named in load_list and
    /// then nulls both lists.
    /// </summary>
    private static List<string> load_list = null;
    private static List<string> download_list;
    private static bool testAssetFlag = false;
    private static Dictionary<string, int> bdo;

    /// <summary>
    /// Resolved again on every access, so it always points at the controller currently held by the
    /// quest unit manager. Generate, GenerateBoss and ResetBoss all write through it.
    /// </summary>
    public GameBattleObjectController BattleController
    {
        get
        {
            return GameCommonReference.QuestUnitManager.BattleObjectController;
        }
    }

    public static bool IsLoaded
    {
        get;
        private set;
    }

    /// <summary>
    /// The path is concatenated directly with asset names, so it must already end with whatever
    /// separator the Resources path needs.
    /// </summary>
    public void GenerateBattleObjects(string path)
    {
        InitGenerate(path);
    }

    public GameBattleObjectBase GenerateBattleObject(TempBattlePlaceStatus placeObject)
    {
        string path = GameCommonReference.PrefabRootPath + GameCommonReference.BattleObjectPath;

        // The placement is appended to the current battle's list before anything loads. It
        // therefore stays recorded even when no prefab is found and null is returned.
        List<TempBattlePlaceStatus> status = GameInGameDataManager.GetTempBattleStatus().battlePlace;
        if (status != null)
        {
            status.Add(placeObject);
        }
        GameBattleObjectBase res = InitGenerateSingle(placeObject, path);

        return res;
    }

    /// <summary>
    /// StartCoroutine only works while this component's GameObject is active.
    /// </summary>
    public void LoadBattleObjects()
    {
        StartCoroutine(Load());
    }

    public bool IsDefaultObject(string designID)
    {
        if (designID == DEFAULT_MONSTER_ID || 
            designID == DEFAULT_BOSS_ID || 
            designID == DEFAULT_OBS_ID ||
            designID == DEFAULT_REC_ID ||
            designID == DEFAULT_TREASURE_ID ||
            designID == DEFAULT_WALL_ID ||
            designID == DEFAULT_WALL_ID_2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Loads the prefab synchronously just to test whether it exists. The cast means an asset at
    /// that path that is not a GameObject makes this throw rather than return false.
    /// </summary>
    public static bool IsResourceAsset(string designID)
    {
        string path = GameCommonReference.PrefabRootPath + GameCommonReference.BattleObjectPath + designID;
        GameObject asset =(GameObject)Resources.Load(path);
        return asset != null;
    }

    /// <summary>
    /// Unloads bundles that the battles up to and including the current serial number used and that
    /// no later battle needs. A serial number of 0 returns at once.
    /// </summary>
    public void UnloadUsedAsset()
    {
        int currentIndex = GameInGameDataManager.GetTempQuestStatus().log.battleSerialNo;

        if (currentIndex == 0)
        {
            return;
        }

        List<TempBattleStatus> battles = new List<TempBattleStatus>(GameInGameDataManager.GetTempQuestStatus().GetMergedBattleList());

        List<int> unusedBattleIDs = new List<int>();

        List<int> unusedObjectIDs = new List<int>();

        for (int i = 0; i < battles.Count; i++)
        {
            TempBattleStatus battleStatus = battles[i];

            // Example: currentIndex 1, with battles A{5,7}, B{7} and C{7,9}. The first list
            // becomes 5,7,7 and the later list becomes 7,9, so only ID 5's bundle is unloaded. An
            // ID that appears in several finished battles is unloaded once per appearance.
            if (currentIndex >= i)
            {
                List<int> battleObjectIDs = battleStatus.GetObjectIds();
                unusedBattleIDs.AddRange(battleObjectIDs);
            }
            else
            {
                unusedObjectIDs.AddRange(battleStatus.GetObjectIds());
            }
        }

        foreach (int ID in unusedBattleIDs)
        {
            if (!unusedObjectIDs.Contains(ID))
            {
                string containerName = GameInGameDataManager.GetAssetName(ID);
                ResourceManager.UnLoadAssetBundle(containerName);
                Debug.LogError( containerName );
            }
        }
    }

    /// <summary>
    /// Each name in load_list is unloaded before the list is dropped. The later battle's lists
    /// start empty.
    /// </summary>
    private void OnDestroy()
    {
        if (load_list != null)
        {
            foreach (string value in load_list)
            {
                ResourceManager.UnLoadAssetBundle(value);
            }
        }
        if (load_list != null)
        {
            load_list = null;
        }
        if (download_list != null)
        {
            download_list = null;
        }
    }

    /// <summary>
    /// Resolves one placement the same way one iteration of InitGenerate does, but without the
    /// separate boss handling. A BOSS placement falls back to the default monster. Returns null
    /// when even the fallback prefab cannot be loaded.
    /// </summary>
    private GameBattleObjectBase InitGenerateSingle(TempBattlePlaceStatus place, string path)
    {
        int id = place.id;
        string belongContainer = GameInGameDataManager.GetAssetName(id);
        string suffix = path + belongContainer;
        Vector3 loadPosition = new Vector3(place.x, 0, place.z);

        AssetBundle container = null;
        
        GameObject targetObj = null;

        // Default names skip this first attempt. They are loaded from Resources at the fallback
        // step below.
        if (!IsDefaultObject(belongContainer))
        {
            targetObj = (GameObject)Resources.Load(suffix);
            if (targetObj == null)
            {
                container = ResourceManager.GetAssetBundle(belongContainer);
                if (container != null)
                {
                    targetObj = (GameObject)container.mainAsset;
                }
            }
        }

        if( targetObj == null )
        {
            // A name that is already a default is retried unchanged. So is a type not listed in
            // the switch, which keeps its original name for a second Resources attempt.
            if (!IsDefaultObject(belongContainer))
            {
                // SetID changes the placement object itself, so the stored placement then carries
                // the default's ID for the prefab actually built.
                switch (place.type)
                {
                case GameDefine.BattleObjType.MONSTER:
                    belongContainer = DEFAULT_MONSTER_ID;
                    place.SetID(3000);
                    break;
                case GameDefine.BattleObjType.OBSTACLE:
                    belongContainer = DEFAULT_OBS_ID;
                    place.SetID(2100);
                    break;
                case GameDefine.BattleObjType.RECOVER:
                    belongContainer = DEFAULT_REC_ID;
                    place.SetID(2200);
                    break;
                case GameDefine.BattleObjType.TREASURE:
                    belongContainer = DEFAULT_TREASURE_ID;
                    place.SetID(2000);
                    break;
                case GameDefine.BattleObjType.BOSS:
                    belongContainer = DEFAULT_MONSTER_ID;
                    place.SetID(3000);
                    break;
                }
            }

            suffix = path + belongContainer;
            targetObj = (GameObject)Resources.Load(suffix);
        }

        if( targetObj == null )
        {
            return null;
        }

        // The data keeps a reference to the placement, including any ID just rewritten.
        GameBattleObjectData data = new GameBattleObjectData(place.type, place);

        return Generate(GenerateGameObject(targetObj, loadPosition, 0, false), data);
    }

    /// <summary>
    /// bossIgnore is true for BOSS and RARE_BOSS battles and, despite its name, means the separate
    /// boss record will be built after the placements.
    /// </summary>
    private void InitGenerate(string path)
    {
        bool bossIgnore = GameInGameDataManager.GetTempBattleStatus().battleType == GameDefine.BattleType.BOSS
            || GameInGameDataManager.GetTempBattleStatus().battleType == GameDefine.BattleType.RARE_BOSS;

        int id = 0;
        string belongContainer = "";

        List<TempBattlePlaceStatus> status = GameInGameDataManager.GetTempBattleStatus().battlePlace;

        // Unlike GenerateBattleObject, there is no null check, so the placement list must exist.
        // The count is read once before the loop.
        for (int i = 0, count = status.Count; i < count; i++)
        {
            id = status[i].id;

            belongContainer = GameInGameDataManager.GetAssetName(id);

            string suffix = path + belongContainer;
            Vector3 loadPosition = new Vector3(status[i].x, 0, status[i].z);

            AssetBundle container = null;

            GameObject go = null;
            if (!IsDefaultObject(belongContainer))
            {
                go = (GameObject)Resources.Load(suffix);
                if (go == null)
                {
                    container = ResourceManager.GetAssetBundle(belongContainer);
                    if (container != null)
                    {
                        go = (GameObject)container.mainAsset;
                    }
                }
            }
            if (go == null)
            {
                if (!IsDefaultObject(belongContainer))
                {
                    switch (status[i].type)
                    {
                    case GameDefine.BattleObjType.MONSTER:
                        belongContainer = DEFAULT_MONSTER_ID;
                        status[i].SetID(3000);
                        break;
                    case GameDefine.BattleObjType.OBSTACLE:
                        belongContainer = DEFAULT_OBS_ID;
                        status[i].SetID(2100);
                        break;
                    case GameDefine.BattleObjType.RECOVER:
                        belongContainer = DEFAULT_REC_ID;
                        status[i].SetID(2200);
                        break;
                    case GameDefine.BattleObjType.TREASURE:
                        belongContainer = DEFAULT_TREASURE_ID;
                        status[i].SetID(2000);
                        break;
                    case GameDefine.BattleObjType.BOSS:
                        belongContainer = DEFAULT_MONSTER_ID;
                        status[i].SetID(3000);
                        // A BOSS placement that falls back to the default monster clears
                        // bossIgnore. The separate boss is then not built, and ResetBoss runs
                        // instead.
                        bossIgnore = false;
                        break;
                    }
                }
                suffix = path + belongContainer;
                go = (GameObject)Resources.Load(suffix);
            }
            if (go == null)
            {
                // An unresolvable placement is skipped, and the remaining placements are still
                // built.
                continue;
            }
            GameBattleObjectData data = new GameBattleObjectData(status[i].type, status[i]);

            Generate(GenerateGameObject(go, loadPosition, i), data);
        }

        // The boss lookup runs in a different order from the placements: bundle first, then
        // Resources, then DEFAULT_BOSS_ID. It is placed at the fixed local position (0,0,29).
        if (bossIgnore)
        {
            int boss_id = GameInGameDataManager.GetTempBattleStatus().boss.id;
            string container_name = GameInGameDataManager.GetAssetName(boss_id);
            string suffix = path + container_name;

            Debug.Log("Target Boss ID = " + container_name);

            Vector3 pos = new Vector3(0, 0, 29 );

            GameObject go = null;
            AssetBundle ambBoss = null;
            if (!IsDefaultObject(container_name))
            {
                ambBoss = ResourceManager.GetAssetBundle(container_name);
                if (ambBoss != null)
                {
                    go = (GameObject)ambBoss.mainAsset;
                }
            }
            if (go == null)
            {
                Debug.LogWarning(" --Try Resource Load Boss : " + suffix);
                go = (GameObject)Resources.Load(suffix);
            }
            
            if(go == null )
            {
                Debug.LogError("Boss Asset Load Fail!! Generate Default Boss");
                // The boss record's ID is changed to the default boss's number so it matches the
                // prefab loaded next.
                container_name = DEFAULT_BOSS_ID;
                suffix = path + container_name;
                GameInGameDataManager.GetTempBattleStatus().boss.SetID(3630);
                go = (GameObject)Resources.Load(suffix);
            }

            if (go != null)
            {
                GameBattleObjectData data = new GameBattleObjectData(GameInGameDataManager.GetTempBattleStatus().boss.type, GameInGameDataManager.GetTempBattleStatus().boss);
                GenerateBoss(GenerateGameObject(go, pos, 0, true), data);
            }
        }
        else
        {
            // Reached in non-boss battles or after a boss placement fell back. Any boss left over
            // from earlier is destroyed.
            ResetBoss();
        }
    }

    /// <summary>
    /// The object is instantiated as a child of this GameObject. Its local position is set again,
    /// and the prefab's local rotation is copied over the identity rotation used at creation.
    /// </summary>
    private GameObject GenerateGameObject(GameObject prefab, Vector3 pos, int index, bool bossFlag = false)
    {
        GameObject obj = InGameUtility.InstantiateAddChild(gameObject, prefab, pos, Quaternion.identity);
        obj.transform.localPosition = pos;
        obj.transform.localRotation = prefab.transform.localRotation;
        InGameUtility.InitTextureScale(obj);

        // Copying the prefab name drops Unity's "(Clone)" suffix.
        obj.name = prefab.name;
        if (bossFlag)
        {
            // Bosses return here without a shadow.
            return obj;
        }

        GameInGameObjectShadow shadow = null;
        
        // The shadow size is picked by prefab name, with SMALL for any unlisted name. Both wall
        // prefabs get no shadow.
        switch(prefab.name )
        {
        default:
            shadow = obj.AddComponent<GameInGameObjectShadow>();
            shadow.Generate(GameInGameObjectShadow.ShadowType.SMALL, Vector3.zero);
            break;
        case "obj_obs_2102":
        case "obj_obs_2103":
        case "obj_obs_2104":
        case "obj_obs_2105":
        case "obj_obs_2106":
        case "obj_obs_2107":
        case "obj_obs_2121":
        case "obj_obs_2123":
        case "obj_obs_2124":
        case "obj_obs_2125":
        case "obj_obs_2130":
        case "obj_obs_2131":
            shadow = obj.AddComponent<GameInGameObjectShadow>();
            shadow.Generate(GameInGameObjectShadow.ShadowType.OBSTACLE_LONG, Vector3.zero);
            break;
        
        case DEFAULT_WALL_ID_2:
        case DEFAULT_WALL_ID:
            break;
        case "mon_3040":
        case "mon_3041":
        case "mon_3042":
        case "mon_3043":
        case "mon_3044":
        case "mon_3050":
        case "mon_3051":
        case "mon_3052":
        case "mon_3053":
        case "mon_3054":
            shadow = obj.AddComponent<GameInGameObjectShadow>();
            shadow.Generate(GameInGameObjectShadow.ShadowType.LARGE, Vector3.zero);
            break;
        case "mon_3010":
        case "mon_3011":
        case "mon_3012":
        case "mon_3013":
        case "mon_3014":
            shadow = obj.AddComponent<GameInGameObjectShadow>();
            shadow.Generate(GameInGameObjectShadow.ShadowType.MIDDLE, Vector3.zero);
            break;
        }
        return obj;
    }

    /// <summary>
    /// Uses the prefab's own GameBattleObjectBase when it has one. Otherwise a component is added
    /// according to the placement type, and only the four types listed get one.
    /// </summary>
    private GameBattleObjectBase Generate(GameObject go, GameBattleObjectData data)
    {
        GameBattleObjectBase battleObject = null;

        battleObject = go.GetComponent<GameBattleObjectBase>();

        if( battleObject == null )
        {
            Debug.LogError("BattleObject is not GetComponent!!!");

            switch (data.BattlePlaceStatus.type)
            {
                case GameDefine.BattleObjType.MONSTER:
                    battleObject = go.AddComponent<GameBattleObjectEnemy>();
                    break;
                case GameDefine.BattleObjType.OBSTACLE:
                    battleObject = go.AddComponent<GameBattleObjectObstacle>();
                    break;
                case GameDefine.BattleObjType.RECOVER:
                    battleObject = go.AddComponent<GameBattleObjectRecover>();
                    break;
                case GameDefine.BattleObjType.TREASURE:
                    battleObject = go.AddComponent<GameBattleObjectItem>();
                    break;
            }
        }

        // Every battle object except obstacles, treasure items and recover objects gets a skill
        // controller.
        if (!(battleObject is GameBattleObjectObstacle) && !(battleObject is GameBattleObjectItem) && !(battleObject is GameBattleObjectRecover))
        {
            go.AddComponent<GameEnemySkillController>();
        }

        battleObject.Generate(data);
        // Registration in BattleObjects happens only after Generate(data) has initialized the
        // object.
        BattleController.BattleObjects.Add(battleObject);
        return battleObject;
    }

    /// <summary>
    /// The reference is cleared even when no boss existed.
    /// </summary>
    private void ResetBoss()
    {
        if (BattleController.BossObject != null)
        {
            BattleController.BossObject.DestroyBattleObject();
        }
        BattleController.BossObject = null;
    }

    /// <summary>
    /// The boss is stored in BossObject rather than added to BattleObjects. It always gets a skill
    /// controller, even when the prefab already has one.
    /// </summary>
    private void GenerateBoss(GameObject go, GameBattleObjectData data)
    {

        BattleController.BossObject = go.GetComponent<GameBattleObjectBoss>();

        if (BattleController.BossObject == null)
        {
            Debug.LogError("BossObject is not GetComponent!!!");
            BattleController.BossObject = go.AddComponent<GameBattleObjectBoss>();
        }

        go.AddComponent<GameEnemySkillController>();

        BattleController.BossObject.Generate(data);
    }
}
