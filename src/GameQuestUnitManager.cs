/*
 * Sets up the quest battle scene from its serialized containers. InitContainers initialises the
 * camera, player animation, HP display, background and UI in a fixed order, then builds a pool
 * with one hit effect per selected princess. It also starts a coroutine that refreshes the
 * princess labels one frame later. The battle object controller is taken from the container during
 * initialisation, or found by child name on first use, and AllDestroy relies on it already being
 * assigned.
 */
using System.Collections;
using UnityEngine;

public class GameQuestUnitManager : MonoBehaviour
{
    [SerializeField]
    private GamePlayerContainer _PlayerContainer;
    [SerializeField]
    private GameBGContainer bgContainer;
    [SerializeField]
    private GameCameraContainer cameraContainer;
    [SerializeField]
    private GameBattleObjectContainer battleObjectContainer;
    private GameBattleObjectController battleObjectController;

    public GameBattleObjectContainer BattleObjectContainer
    {
        get
        {
            return battleObjectContainer;
        }
    }

    public GameBattleObjectController BattleObjectController
    {
        get
        {
            // The lookup by the child name "_ObjectController" only runs when InitContainers has
            // not already assigned the field.
            if (battleObjectController == null)
            {
                battleObjectController = battleObjectContainer.transform.FindChild("_ObjectController").GetComponent<GameBattleObjectController>();
            }
            return battleObjectController;
        }
    }

    public GameAbilityController AbilityController
    {
        get
        {
            return GamePlayerController.Instance.GetAbilityController();
        }
    }

    public GamePlayerContainer PlayerContainer
    {
        get
        {
            return _PlayerContainer;
        }
    }

    public GameBGContainer BgContainer
    {
        get
        {
            return bgContainer;
        }
    }

    public GameCameraContainer CameraContainer
    {
        get
        {
            return cameraContainer;
        }
    }

    public void InitContainers(GameSequenceBase sequence)
    {
        GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.GAME);
        cameraContainer.Init();
        GamePlayerController.Instance.GetAnimationController().Init();
        GameNGUIManager.GetFooterPanel().GetPlayerHP().Init();
        // HP values are read from the in-game player data, so that data must be loaded before
        // InitContainers is called.
        GameNGUIManager.SetPlayerHP(GameInGameDataManager.GetPlayerData().GetPlayerHp(), GameInGameDataManager.GetPlayerData().GetPlayerMaxHp(), false);
        GameNGUIManager.SetPlayerHPDelay(0f);
        GameNGUIManager.SetGameSequence(sequence);
        // Assigning the controller here means later calls to the property skip the child lookup.
        battleObjectController = battleObjectContainer.BattleController;
        bgContainer.Init();
        GameNGUIManager.PrincessContainerStart();
        // The serial passed is one higher when the last log is set: serial 3 with IsLastLog true
        // gives 3 - (-1) = 4, otherwise 3 - 0 = 3.
        GameInGameDataManager.ScoreRatio = GameInGameDataManager.GetTempQuestStatus().GetScoreRatio(GameInGameDataManager.GetTempQuestStatus().GetBattleSerialNo() - (GameInGameDataManager.IsLastLog() ? -1 : 0));
        string prefix = "FxHit_M_";
        foreach (ITempHimeStatus item in GameInGameDataManager.GetPlayerData().GetSelectedPrincessList())
        {
            int id = item.himeStatus.id;
            HimeInfo himeInformation = DataManager.GetHimeInformation(id);
            string value = himeInformation.rare.ToString();
            // Drops the final character of the rarity's string form, so "ABC" would become "AB",
            // before it goes into the effect name.
            string rareText = value.Substring(0, value.Length - 1);
            string attributeColorConvertString = GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(himeInformation.attributeType);
            // The name joins the prefix, the trimmed rarity text and the attribute colour string
            // with an underscore. Each name is registered with a pool size of 10, and
            // GenerateEffectPool builds them all after the loop.
            string effectName = prefix + rareText + "_" + attributeColorConvertString;
            GameCommonAnimation.AddEffectPool(effectName, GameCommonReference.FxDamagePath, 10);
        }
        GameCommonAnimation.GenerateEffectPool();
        StartCoroutine(iconInitialize());
    }

    private IEnumerator iconInitialize()
    {
        // Yields one frame so the label refresh runs after the rest of initialisation has
        // finished.
        yield return 0;
        // Skips the refresh entirely when there is no quest status or princess list.
        if (DataManager.GetQuestStatus() != null && DataManager.GetQuestStatus().hime != null)
        {
            var hime = DataManager.GetQuestStatus().hime;
            for (int i = 0; i < hime.Count; i++)
            {
                var serialNo = hime[i].serialNo;
                GameNGUIManager.RefreshIndexSTRLabel(serialNo);
            }
        }
    }

    public void AllDestroy()
    {
        // Reads the field directly, so InitContainers or the BattleObjectController property must
        // have run first.
        battleObjectController.ObjectAllDestroy();
        GameStatusController.Instance.ResetStatusBaseDictionary();
    }
}
