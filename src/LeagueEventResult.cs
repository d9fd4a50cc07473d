/*
 * Shows a league event result panel and animates it. Start reads the league result from
 * DataManager, fills the point and rank labels, and hides the object. PlayTransitAnimation, run
 * later as a coroutine, slides the panel in and counts the points up. It then opens one dialog per
 * incentive item and finally slides in the ranking-reward area. SetRankingRewards fills that area
 * by choosing a layout from the result's RewardState, and both point counting and later methods
 * depend on the _eventResultData that Start stores.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Linq;
using System.Collections.Generic;

public class LeagueEventResult : MonoBehaviour
{
    /// <summary>
    /// Instantiates the prefab at this Resources path and returns its LeagueEventResult component;
    /// the `as` cast gives null if the loaded asset is not a GameObject.
    /// </summary>
    public static LeagueEventResult Create()
    {
        GameObject eventResultObject = Instantiate(Resources.Load("Shared/Prefabs/League/LeagueEventResult")) as GameObject;
        return eventResultObject.GetComponent<LeagueEventResult>();
    }

    [SerializeField]
    private UILabel _titleLabel;

    [SerializeField]
    private GameObject _pointGameObject;

    [SerializeField]
    private GameObject _bonusPointGameObject;

    [SerializeField]
    private UILabel _pointLabel;

    [SerializeField]
    private UILabel _bonusPointLabel;

    [SerializeField]
    private UILabel _totalPointLabel;

    [SerializeField]
    private GameObject _rankingRootGameObject;

    [SerializeField]
    private UILabel _rankLabel;

    [SerializeField]
    private GameObject _rewardArrowGameObject;

    [SerializeField]
    private GameObject _keepRewardRootGameObject;

    [SerializeField]
    private GameObject _keepRewardMainItemGameObject;

    [SerializeField]
    private UISprite _keepRewardMainItemSprite;

    [SerializeField]
    private UILabel _keepRewardMainItemAmountLabel;

    [SerializeField]
    private UILabel _keepRewardMainItemNameLabel;

    [SerializeField]
    private GameObject _keepRewardSubItemsRootGameObject;

    [SerializeField]
    private UILabel _keepRewardRankLabel;

    [SerializeField]
    private UILabel _keepRewardCommentLabel1;

    [SerializeField]
    private UILabel _keepRewardCommentLabel2;

    [SerializeField]
    private UILabel _keepRewardGetLabel;

    [SerializeField]
    private GameObject _nextRewardRootGameObject;

    [SerializeField]
    private GameObject _nextRewardMainItemGameObject;

    [SerializeField]
    private UISprite _nextRewardMainItemSprite;

    [SerializeField]
    private UILabel _nextRewardMainItemAmountLabel;

    [SerializeField]
    private UILabel _nextRewardMainItemNameLabel;

    [SerializeField]
    private UILabel _nextRewardPlusLabel;

    [SerializeField]
    private GameObject _nextRewardSubItemsRootGameObject;

    [SerializeField]
    private UILabel _nextRewardRankLabel;

    [SerializeField]
    private UILabel _nextRewardCommentLabel1;

    [SerializeField]
    private UILabel _nextRewardCommentLabel2;

    [SerializeField]
    private UILabel _nextRewardGetLabel;

    /// <summary>
    /// Set once in Start and read by every later method, so PlayTransitAnimation and the reward
    /// setters depend on Start having run first.
    /// </summary>
    private LeagueEventResultDto _eventResultData;

    /// <summary>
    /// Applied in SetNextReward to dim the next-reward widgets and its plus label.
    /// </summary>
    private Color LIGHT_GRAY = new Color(0.7f, 0.7f, 0.7f);

    // Use this for initialization
    void Start()
    {
        _eventResultData = DataManager.Instance.LeagueResult.eventResult;
        _titleLabel.text = DataManager.GetQuestStageName();
        _pointLabel.text = _eventResultData.leagueEventPoint.ToString();
        _bonusPointLabel.text = _eventResultData.pointUpItemBonus.ToString();
        _totalPointLabel.text = _eventResultData.totalLeagueEventPoint.ToString();

        RankingHimeStatus status = _eventResultData.GetRank(DataManager.GetOpenId());
        // A player with no ranking entry for their open id gets "--" instead of a number.
        _rankLabel.text = status != null ? status.rank.ToString() : "--";

        // Keeps the panel hidden until PlayTransitAnimation reactivates it.
        gameObject.SetActive(false);
    }

    public System.Collections.IEnumerator PlayTransitAnimation()
    {
        // Final values are copied out so they can serve as tween targets and as the sign checks
        // for the "+" prefix.
        int point = _eventResultData.leagueEventPoint;
        int bonusPoint = _eventResultData.pointUpItemBonus;
        int totalPoint = _eventResultData.totalLeagueEventPoint;

        // 集会ポイントの隠し演出
        List<GameObject> pointGameObjects = new List<GameObject>()
        {
            _pointGameObject, _bonusPointGameObject
        };
        foreach (GameObject pointGameObject in pointGameObjects)
        {
            // Each point row is pushed 200 units right and made fully transparent; the relative
            // -200 tween and alpha-to-1 tween in the later loop bring it back, leaving no net
            // offset.
            pointGameObject.transform.localPosition += new Vector3(200,0,0);
            foreach (UIWidget widget in pointGameObject.GetComponentsInChildren<UIWidget>(true)) widget.alpha = 0f;
        }

        // The count starts from the total before this result. Example: total 1500, point 300,
        // bonus 100 gives a start of 1100, while point and bonus start at their default 0. If the
        // total is smaller than point plus bonus, the start is clamped to 0.
        NumberAnimationProperties properties = new NumberAnimationProperties() { totalPoint = totalPoint - (point + bonusPoint) };
        if (properties.totalPoint < 0)
        {
            properties.totalPoint = 0;
        }
        // Overwrites the final values that Start wrote, so the labels show the starting numbers
        // before counting.
        _pointLabel.text = properties.point.ToString();
        _bonusPointLabel.text = properties.bonusPoint.ToString();
        _totalPointLabel.text = properties.totalPoint.ToString();

        // ランキング報酬の隠し演出
        _rankingRootGameObject.transform.localPosition += new Vector3(650, 0, 0);
        // The whole panel is also moved 650 right, on top of the ranking root's own 650 shift. The
        // relative -650 tween below undoes only the panel's shift, so the ranking area stays
        // hidden until its own tween near the end.
        transform.localPosition += new Vector3(650, 0, 0);

        // Must be active before the StartCoroutine calls below, since Unity does not run
        // coroutines on an inactive object.
        gameObject.SetActive(true);

        // Reward blocks are filled while still off screen, so the layout is final before they
        // slide in.
        SetRankingRewards();

        // The `true` argument makes the target relative, so this moves the panel back by 650 over
        // 0.2 seconds and waits for it.
        yield return StartCoroutine(HOTween.To(transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(-650, 0, 0), true).Ease(EaseType.EaseInOutQuad)).WaitForCompletion());

        // 集会ポイントのアニメーション
        foreach (GameObject pointGameObject in pointGameObjects)
        {
            HOTween.To(pointGameObject.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(-200, 0, 0), true).Ease(EaseType.EaseInOutQuad));
            foreach (UIWidget widget in pointGameObject.GetComponentsInChildren<UIWidget>(true)) HOTween.To(widget, 0.5f, new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseInOutQuad));
            // The second row starts 0.2 seconds after the first; the row tweens themselves are not
            // awaited and overlap.
            yield return new WaitForSeconds(0.2f);
        }

        yield return new WaitForSeconds(0.5f);

        Sequence seSequence = null;

        // A looping sound plays every 0.1 seconds while any count runs. Loops(-1) repeats it
        // endlessly, so it stops only through the Kill below.
        if (point != 0 || bonusPoint != 0)
        {
            seSequence = new Sequence(new SequenceParms().Loops(-1));
            seSequence.AppendCallback(() => {
                SoundManager.PlaySE("Home", "bar");
            });
            seSequence.AppendInterval(0.1f);
            seSequence.Play();
        }
        if (point != 0)
        {
            // HOTween animates the named field of properties, and OnUpdate copies it into the
            // label. A "+" is prefixed only when the final value is positive.
            HOTween.To(properties, 1f, new TweenParms().
            Prop("point", point).
                OnUpdate(() => { _pointLabel.text = string.Format(point > 0 ? "+{0}" : "{0}", properties.point); }));
        }
        if (bonusPoint != 0)
        {
            // Not awaited, like the point tween; both last 1 second, the same as the awaited total
            // tween, so they normally end together.
            HOTween.To(properties, 1f, new TweenParms().
            Prop("bonusPoint", bonusPoint).
                OnUpdate(() => { _bonusPointLabel.text = string.Format(bonusPoint > 0 ? "+{0}" : "{0}", properties.bonusPoint); }));
        }
        // With a total of 0 nothing is awaited here, so the sound loop is killed at once while any
        // point tweens keep running.
        if (totalPoint != 0)
        {
            yield return StartCoroutine(HOTween.To(properties, 1f, new TweenParms().
            Prop("totalPoint", totalPoint).
            OnUpdate(() => { _totalPointLabel.text = properties.totalPoint.ToString(); 
                })).WaitForCompletion());
        }

        if (seSequence != null)
        {
            // Stops the sound loop once the awaited count finishes.
            seSequence.Kill();
        }

        yield return new WaitForSeconds(0.3f);

        // Incentive dialogs are shown one after another before the ranking area slides in.
        yield return StartCoroutine(ShowGetWindow());

        // The relative -650 cancels the ranking root's extra shift; the 0.5-second wait that
        // follows outlasts this 0.3-second tween.
        HOTween.To(_rankingRootGameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-650, 0, 0), true).Ease(EaseType.EaseInOutQuad));

        yield return new WaitForSeconds(0.5f);
    }

    // ランキング報酬の表示
    private void SetRankingRewards() {
        // UNKNOWN hides the keep block, next block and arrow. Any value without a case leaves them
        // as the prefab set them.
        switch (_eventResultData.RewardState) {
        case LeagueEventResultDto.ERewardState.LOWER:
            SetRewardForLower ();
            break;

        case LeagueEventResultDto.ERewardState.BETWEEN:
            SetRewardForBetween ();
            break;

        case LeagueEventResultDto.ERewardState.HIGHER:
            SetRewardForHigher ();
            break;

        case LeagueEventResultDto.ERewardState.UNKNOWN:
            _keepRewardRootGameObject.SetActive (false);
            _nextRewardRootGameObject.SetActive (false);
            _rewardArrowGameObject.SetActive (false);
            break;
        }
    }

    // まだ報酬受け取りが下位にランキングしているとき
    private void SetRewardForLower ()
    {
        // Only the next reward is shown. Its block is raised 130 units to take the empty keep
        // slot, its first comment label is disabled, and the arrow is hidden.
        LeagueEventResultRankingRewardDto nextRewardData = _eventResultData.rewardNext;
        SetNextReward (nextRewardData);
        _nextRewardRootGameObject.transform.localPosition += new Vector3(0, 130, 0);
        _nextRewardCommentLabel1.enabled = false;
        _nextRewardCommentLabel2.text = Localization.Get ("league_event_result_ranking_comment_above");

        _keepRewardRootGameObject.SetActive (false);
        _rewardArrowGameObject.SetActive (false);
    }

    // 報酬受け取り上位にランキングしているとき
    private void SetRewardForHigher ()
    {
        // Only the kept reward is shown, so the next block and the arrow are hidden.
        LeagueEventResultRankingRewardDto keepRewardData = _eventResultData.rewardKeep;
        SetKeepReward (keepRewardData);
        _keepRewardCommentLabel1.text = Localization.Get ("league_event_result_ranking_comment_keep");
        _keepRewardCommentLabel2.text = Localization.Get ("league_event_result_ranking_comment_above_keep");

        _nextRewardRootGameObject.SetActive (false);
        _rewardArrowGameObject.SetActive (false);
    }

    // 報酬受け取りと次の報酬がランキングしているとき
    private void SetRewardForBetween ()
    {
        // Both blocks are filled and the arrow is left as the prefab set it.
        LeagueEventResultRankingRewardDto keepRewardData = _eventResultData.rewardKeep;
        SetKeepReward (keepRewardData);
        _keepRewardCommentLabel1.text = Localization.Get ("league_event_result_ranking_comment_keep");
        _keepRewardCommentLabel2.text = Localization.Get ("league_event_result_ranking_comment_above_keep");

        LeagueEventResultRankingRewardDto nextRewardData = _eventResultData.rewardNext;
        SetNextReward (nextRewardData);
        _nextRewardCommentLabel1.text = Localization.Get ("league_event_result_ranking_comment_next");
        _nextRewardCommentLabel2.text = Localization.Get ("league_event_result_ranking_comment_above");
    }

    // 受け取り済みランキング報酬の表示
    private void SetKeepReward (LeagueEventResultRankingRewardDto rankingRewardData)
    {
        // メイン
        ItemData mainItem = rankingRewardData.items [0];
        // The first item is the main reward, so the items list needs at least one entry. A HIME
        // item gets an 80×80 princess icon under the main item object, with its collider disabled
        // and the plain sprite hidden. Other items use the sprite and their item name.
        if (mainItem.type != GameDefine.ItemType.HIME) {
            _keepRewardMainItemSprite.spriteName = GameDefine.GetItemDataSpriteName (mainItem);
            _keepRewardMainItemNameLabel.text = GameDefine.GetItemName (mainItem);
        } else {
            HimeWork himeWork = new HimeWork (mainItem.id, HimeWork.IdType.HIME, mainItem.abilities);
            PrincessIconController iconController = PrincessIconController.CreateFull (_keepRewardMainItemGameObject, himeWork, PrincessIconController.IconMode.ABILITY, true);
            iconController.IconSize = new Vector2 (80, 80);
            iconController.GetComponent<BoxCollider>().enabled = false;
            iconController.SetDepth (5);
            _keepRewardMainItemNameLabel.text = GameDefine.GetItemName (mainItem, true);
            _keepRewardMainItemSprite.gameObject.SetActive (false);
        }

        // The amount comes from the main item's num, whichever icon kind is shown.
        _keepRewardMainItemAmountLabel.text = mainItem.num.ToString ();

        // サブ
        if (rankingRewardData.items.Count > 1)
        {
            // Sub items are the entries from index 1 onward; at most four are drawn. Example: 6
            // items give 5 sub items, and only the first 4 fill the slots.
            List<ItemData> subItems = rankingRewardData.items.GetRange (1, rankingRewardData.items.Count - 1);

            foreach (var item in subItems.Select ((v, i) => new { Index = i, Value = v }))
            {
                if (item.Index >= 4)
                {
                    break;
                }

                // Sub item n goes into the child path "Item_n/Icon"; Find returns null if the slot
                // is absent, and GetComponent would then throw.
                UISprite subItemSprite = _keepRewardSubItemsRootGameObject.transform.Find ("Item_" + (item.Index + 1) + "/Icon").GetComponent<UISprite> ();
                ItemData itemData = item.Value;

                if (itemData.type != GameDefine.ItemType.HIME) {
                    subItemSprite.spriteName = GameDefine.GetItemDataSpriteName (itemData);
                } else {
                    HimeWork himeWork = new HimeWork (itemData.id, HimeWork.IdType.HIME, itemData.abilities);
                    // The princess icon is parented to the slot, not the Icon sprite, because that
                    // sprite is hidden just below.
                    PrincessIconController iconController = PrincessIconController.CreateFull (subItemSprite.transform.parent.gameObject, himeWork, PrincessIconController.IconMode.ABILITY, true);
                    iconController.IconSize = new Vector2 (60, 60);
                    iconController.GetComponent<BoxCollider>().enabled = false;
                    iconController.SetDepth (5);
                    subItemSprite.gameObject.SetActive (false);
                }
            }
        }

        _keepRewardRankLabel.text = rankingRewardData.rank.ToString ();

        // The count shown is every sub item, including any beyond the four drawn. Example: 6 items
        // show 5. A single item uses the count-free text instead.
        if (rankingRewardData.items.Count >= 2) {
            _keepRewardGetLabel.text = string.Format( Localization.Get ("league_event_result_ranking_comment_get"), rankingRewardData.items.Count-1);
        } else {
            _keepRewardGetLabel.text = Localization.Get ("league_event_result_ranking_comment_get_2");
        }
    }

    // 次回のランキング報酬の表示
    private void SetNextReward (LeagueEventResultRankingRewardDto rankingRewardData)
    {
        // メイン
        ItemData mainItem = rankingRewardData.items [0];
        if (mainItem.type != GameDefine.ItemType.HIME) {
            _nextRewardMainItemSprite.spriteName = GameDefine.GetItemDataSpriteName (mainItem);
            _nextRewardMainItemNameLabel.text = GameDefine.GetItemName (mainItem);
        } else {
            HimeWork himeWork = new HimeWork (mainItem.id, HimeWork.IdType.HIME, mainItem.abilities);
            PrincessIconController iconController = PrincessIconController.CreateFull (_nextRewardMainItemGameObject, himeWork, PrincessIconController.IconMode.ABILITY, true);
            // Mirrors SetKeepReward but with smaller icons, 70 for the main item and 50 for sub
            // items.
            iconController.IconSize = new Vector2 (70, 70);
            iconController.GetComponent<BoxCollider>().enabled = false;
            iconController.SetDepth (5);
            _nextRewardMainItemNameLabel.text = GameDefine.GetItemName (mainItem, true);
            _nextRewardMainItemSprite.gameObject.SetActive (false);
        }

        _nextRewardMainItemAmountLabel.text = mainItem.num.ToString ();

        // サブ
        if (rankingRewardData.items.Count > 1)
        {
            List<ItemData> subItems = rankingRewardData.items.GetRange (1, rankingRewardData.items.Count - 1);

            foreach (var item in subItems.Select ((v, i) => new { Index = i, Value = v }))
            {
                if (item.Index >= 4)
                {
                    break;
                }

                UISprite subItemSprite = _nextRewardSubItemsRootGameObject.transform.Find ("Item_" + (item.Index + 1) + "/Icon").GetComponent<UISprite> ();
                ItemData itemData = item.Value;

                if (itemData.type != GameDefine.ItemType.HIME) {
                    subItemSprite.spriteName = GameDefine.GetItemDataSpriteName (itemData);
                } else {
                    HimeWork himeWork = new HimeWork (itemData.id, HimeWork.IdType.HIME, itemData.abilities);
                    PrincessIconController iconController = PrincessIconController.CreateFull (subItemSprite.transform.parent.gameObject, himeWork, PrincessIconController.IconMode.ABILITY, true);
                    iconController.IconSize = new Vector2 (50, 50);
                    iconController.GetComponent<BoxCollider>().enabled = false;
                    iconController.SetDepth (5);
                    subItemSprite.gameObject.SetActive (false);
                }
            }
        }

        _nextRewardRankLabel.text = rankingRewardData.rank.ToString ();

        if (rankingRewardData.items.Count >= 2) {
            // Uses the same count rule as the keep block, items minus the main one.
            _nextRewardGetLabel.text = string.Format( Localization.Get ("league_event_result_ranking_comment_get"), rankingRewardData.items.Count-1);
        } else {
            _nextRewardGetLabel.text = Localization.Get ("league_event_result_ranking_comment_get_2");
        }

        // 再適用
        foreach (UIWidget widget in _nextRewardMainItemGameObject.GetComponentsInChildren<UIWidget>(true)) widget.color = LIGHT_GRAY;
        // These tints run after icon creation, so any princess icons just added under these roots
        // are dimmed too.
        foreach (UIWidget widget in _nextRewardSubItemsRootGameObject.GetComponentsInChildren<UIWidget>(true)) widget.color = LIGHT_GRAY;
        _nextRewardPlusLabel.color = LIGHT_GRAY;
    }

    private System.Collections.IEnumerator ShowGetWindow ()
    {
        // A null incentive list shows no dialogs.
        var incentives = _eventResultData.incentives;

        if (incentives == null)
        {
            yield break;
        }

        ConfirmWindowIconTop window;

        foreach (var info in incentives)
        {
            foreach (var item in info.item)
            {
                // One dialog per item of each incentive, opened in order. The same window variable
                // is reused, and the close callback refers to whichever window is current.
                window = CommonWindowBase.Create<ConfirmWindowIconTop> (gameObject);

                if (item.type == GameDefine.ItemType.HIME)
                {
                    window.SetHimeIcon (item.id, item.abilities);
                }
                else
                {
                    window.SetItemIcon (item);
                    // Only non-HIME item icons are shifted 120 units down.
                    window.SetIconPosition (new Vector3 (0, -120, 0));
                }

                window.Title = string.Format (Localization.Get ("league_event_result_get_point_dialog_title"));
                // The message receives the incentive's point value and the item's name.
                window.MainText = string.Format (Localization.Get ("league_event_result_get_point_dialog_message"), info.point, GameDefine.GetItemName (item, false));
                window.MainTextAlign = ConfirmWindow.Align.CENTER;
                window.AddButtonData (ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (ConfirmWindow obj) =>
                {
                    // The callback closes the window held by the shared variable. This stays
                    // correct because the loop below waits for each dialog to vanish before
                    // assigning the next.
                    window.Close ();
                });
                window.endAction = () => { };

                SoundManager.PlaySE("Home", "levelup_hime");
                window.Open ();

                // Waits frame by frame until the window compares equal to null, which for a Unity
                // object happens once it is destroyed. The next dialog opens only after that.
                while (window != null)
                {
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// Mutable holder whose public fields HOTween animates by name. They start at 0 except for
    /// totalPoint, which is set to the starting total before counting.
    /// </summary>
    private class NumberAnimationProperties
    {
        public int point;
        public int bonusPoint;
        public int totalPoint;
    }
}
