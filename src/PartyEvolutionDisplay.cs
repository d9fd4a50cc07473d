/*
 * Builds and drives the evolution screen for the first hime in the home list selection.
 * OnEnableStart lays out the base icon, one icon per evolution target (or a single rainbow icon
 * for non-normal evolution types) and a pulsing selection marker, then UpdateEvoInfo fills the
 * material slots for the target at _currentEvoIndex, decides whether evolution is possible and
 * shows the price. Clicking a target changes _currentEvoIndex and reruns UpdateEvoInfo, which
 * reuses material icons where it can. The confirm handler checks level, money and materials;
 * RequestEvolution then calls the game service, and on success EvolutionAnim copies the icons into
 * an execute display and switches to it. OnDisableComplete kills the tweens and destroys the icons
 * created here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;


/// <summary>
/// パーティ表示: 進化画面
/// </summary>
public class PartyEvolutionDisplay : PartyDisplayBase {

    /// <summary>
    /// Size given to the base icon; the Vector2 is widened to a Vector3 with z 0.
    /// </summary>
    private static readonly Vector3 BASE_ICON_SIZE = new Vector2(110, 110);

    /// <summary>
    /// Size of each evolution target icon, slightly larger than the base and material icons.
    /// </summary>
    private static readonly Vector2 TARGET_ICON_SIZE = new Vector2(128, 128);

    /// <summary>
    /// Size of the material icons here and of their copies in the execute display.
    /// </summary>
    private static readonly Vector2 SELECTED_ICON_SIZE = new Vector2(110, 110);

    /// <summary>
    /// Resting scale of the selection marker; its pulse tween shrinks it to 95% (142.5) and springs
    /// back to this value.
    /// </summary>
    private static readonly Vector3 SELECT_SPTITE_SCALE = new Vector3(150f, 150f, 1f);

    /// <summary>
    /// Prefab instantiated by EvolutionAnim for the sequence that follows a successful request.
    /// </summary>
    [SerializeField]
    private PartyEvolutionExecuteDisplay _executePrefab;

    /// <summary>
    /// Parent for the price panel created in OnPartyStart.
    /// </summary>
    [SerializeField]
    private GameObject _confirmContainer;

    [SerializeField]
    private UISprite _confirmButton;

    /// <summary>
    /// Arrow glow sprite, animated by _yajirusiLightSequence while evolution is possible and hidden
    /// otherwise.
    /// </summary>
    [SerializeField]
    private UISprite _yajirusiLight;

    /// <summary>
    /// Placed per evolution count from HomeSceneDefine.BASE_CARSOR_POSITION in OnEnableStart.
    /// </summary>
    [SerializeField]
    private UISprite _carsor;

    /// <summary>
    /// Placed per evolution count from HomeSceneDefine.BASE_SPRITE_POSITION in OnEnableStart.
    /// </summary>
    [SerializeField]
    private UISprite _baseSprite;

    /// <summary>
    /// Selection marker, drawn one unit in front of the chosen target icon.
    /// </summary>
    [SerializeField]
    private UISprite _select;

    /// <summary>
    /// Looping arrow glow tween; killed and rebuilt on each UpdateEvoInfo call and killed on
    /// disable.
    /// </summary>
    private Sequence _yajirusiLightSequence;

    private PrincessIconController _baseIcon;

    /// <summary>
    /// Target icons in evolution-info order, so _currentEvoIndex indexes both this list and
    /// GetEvolutionInfo.
    /// </summary>
    private List<PrincessIconController> _targetIcon;

    /// <summary>
    /// Material slot icons, flattened across all material entries in order; UpdateEvoInfo trims,
    /// reuses or appends to match the required count, and EvolutionAnim sets it to null so the next
    /// call recreates it.
    /// </summary>
    private List<PrincessIconController> _materialIcon;

    /// <summary>
    /// Price computed by UpdateEvoInfo and compared with the user's gameMoney in OnConfirmButton.
    /// </summary>
    private int _gameMoney;

    /// <summary>
    /// True only when every material slot has a non-favorite copy and the base is at max level;
    /// read by OnConfirmButton.
    /// </summary>
    private bool _isEvolution;

    private int _currentEvoIndex;

    private Transform baseTrans;

    /// <summary>
    /// Looping pulse tween of the selection marker; when it already exists it is rewound instead of
    /// rebuilt.
    /// </summary>
    private Sequence _seq;

    private PartyPrice _price;
    public float _off = 0f;

    /// <summary>
    /// 開始処理
    /// </summary>
    protected override void OnPartyStart() {
        // Creates the price panel once at start; UpdateEvoInfo fills in the amount later.
        this._price = PartyPrice.Create(_confirmContainer, Localization.Get("evolution_confirm_title"), Vector3.zero);
    }

    /// <summary>
    /// 有効処理開始
    /// </summary>
    public override void OnEnableStart() {
        var homeManager = partyManager.GetHomeSceneManager();
        this.SetActive(true);

        // ヘッダー設定
        homeManager.GetHeaderComponent().SetTitleBar(
                        Localize.Get("party_evolution_title"),
                        HomeHeaderButton.LeftType.BACK,
                        () => {
                            // Back returns to the evolution base selection display.
                            partyManager.GetHomeSceneManager().SwitchDisplay(
                                    HomeSceneManager.DisplayState.PARTY_EVOLUTION_BASE);
                        });
        // When CheckCurrentHimeInfo returns true, only the header is set. OnDisableComplete makes
        // the same check, so nothing is torn down in that case either.
        if (this.CheckCurrentHimeInfo()) {
            return;
        }
        // All base and target icons are parented under the child named Base.
        this.baseTrans = this.transform.Find("Base");

        // 現在表示中のインデックスを初期化
        this._currentEvoIndex = 0;

        // ベース
        var himeInfo = homeManager.GetHimeListObject().Selected[0];

        // The base is the first selected hime from the home list; its evolution count chooses the
        // layout row below.
        this._baseIcon = PrincessIconController.CreateFull(baseTrans.gameObject, himeInfo, PrincessIconController.IconMode.NONE);

        this._baseIcon.IconSize = BASE_ICON_SIZE;

        // A click and a long press on the base both go to the long-press handler.
        this._baseIcon.ClickAction = OnPrincessIconLong;

        this._baseIcon.LongPressAction = this.OnPrincessIconLong;

        // Layout tables are indexed by evolution count minus one, so a hime with one evolution
        // uses row 0; a count of at least one is required.
        this._baseIcon.transform.localPosition = HomeSceneDefine.BASE_ICON_POSITION[himeInfo.GetEvolutionCnt() - 1];
        this._baseSprite.transform.localPosition = HomeSceneDefine.BASE_SPRITE_POSITION[himeInfo.GetEvolutionCnt() - 1];
        this._carsor.transform.localPosition = HomeSceneDefine.BASE_CARSOR_POSITION[himeInfo.GetEvolutionCnt() - 1];

        // Kept hidden unless a normal evolution with more than one target is laid out.
        this._select.enabled = false;

        // ターゲット
        this._targetIcon = new List<PrincessIconController>();
        var baseMaster = DataManager.GetHimeInformation(himeInfo.HimeId);

        // Normal types show each evolution target as a separate selectable icon; any other type
        // shows one rainbow icon.
        bool isNormalEvolution = GameDefine.EvolutionTypeWithString(baseMaster.evolutionType) == GameDefine.EvolutionType.NORMAL;
        if (isNormalEvolution) {
            // そのまま通常進化
            var cnt = himeInfo.GetEvolutionCnt();

            for (int i = 0; i < cnt; i++) {

                var evoInfo = himeInfo.GetEvolutionInfo(i);

                PrincessIconController icon;

                // Computed per target, so an unreachable target is created in EVO mode and grayed.
                bool canEvolution = this.ChkEvoEnable(i);
                {
                    var work = new HimeWork(evoInfo.Id, HimeWork.IdType.HIME, null);
                    icon = PrincessIconController.CreateFull(baseTrans.gameObject, work, canEvolution ? PrincessIconController.IconMode.NONE : PrincessIconController.IconMode.EVO);
                }
                icon.transform.localPosition = HomeSceneDefine.TARGET_ICON_POSITION[himeInfo.GetEvolutionCnt() - 1][i];
                icon.IconSize = TARGET_ICON_SIZE;
                // Only the first three targets get a click handler.
                if (i == 0)
                    icon.ClickAction = this.evoTargetClick_1;
                else if (i == 1)
                    icon.ClickAction = this.evoTargetClick_2;
                else if (i == 2)
                    icon.ClickAction = this.evoTargetClick_3;

                // Only the target at the current index (0 on enable) gets the marker. With a
                // single target the marker is positioned but stays hidden.
                if (this._currentEvoIndex == i) {
                    if (cnt > 1) {
                        this._select.enabled = true;
                    }
                    this._select.transform.localScale = SELECT_SPTITE_SCALE;
                    this._select.transform.localPosition = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y, icon.transform.localPosition.z - 1.0f);
                    // The pulse loops forever: a 1.3 s pause, a 0.075 s shrink to 142.5 and a 0.12
                    // s elastic return to 150, about 1.5 s per cycle.
                    if (this._seq != null) {
                        this._seq.position = 0;
                    } else {
                        this._seq = new Sequence();
                        this._seq.AppendInterval(1.3f);
                        this._seq.Append(HOTween.To(this._select.transform, 0.075f, new TweenParms().Prop("localScale", SELECT_SPTITE_SCALE * 0.95f).Ease(EaseType.EaseInOutCubic)));
                        this._seq.Append(HOTween.To(this._select.transform, 0.12f, new TweenParms().Prop("localScale", SELECT_SPTITE_SCALE).Ease(EaseType.EaseOutElastic)));
                        this._seq.loops = -1;
                        this._seq.Play();
                    }
                }
                if (canEvolution == false) {
                    icon.IsBlank = false;
                    icon.SetPrincessImageColor(Color.gray);
                }
                this._targetIcon.Add(icon);
            }
        } else {
            // ランダム進化
            this._select.enabled = false;

            // Only the first evolution info is shown for this type.
            var evoInfo = himeInfo.GetEvolutionInfo(0);

            PrincessIconController icon;

            bool canEvolution = this.ChkEvoEnable(0);
            {
                var work = new HimeWork(evoInfo.Id, HimeWork.IdType.HIME, null);
                icon = PrincessIconController.CreateFull(baseTrans.gameObject, work, canEvolution ? PrincessIconController.IconMode.NONE : PrincessIconController.IconMode.EVO);
                // The rainbow texture is applied once the icon's image has loaded.
                icon.LoadedAction =
                    (item) => {
                        item.SetRainbowTextuer();
                        return;
                    };
            }
            // Uses the single-target position regardless of the base's evolution count.
            icon.transform.localPosition = HomeSceneDefine.TARGET_ICON_POSITION[0][0];
            icon.IconSize = TARGET_ICON_SIZE;
            icon.ClickAction = this.evoRandomClick;

            // The marker is positioned and pulses, but it stays hidden because _select was
            // disabled above.
            this._select.transform.localScale = SELECT_SPTITE_SCALE;
            this._select.transform.localPosition = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y, icon.transform.localPosition.z - 1.0f);
            if (this._seq != null) {
                this._seq.position = 0;
            } else {
                this._seq = new Sequence();
                this._seq.AppendInterval(1.3f);
                this._seq.Append(HOTween.To(this._select.transform, 0.075f, new TweenParms().Prop("localScale", SELECT_SPTITE_SCALE * 0.95f).Ease(EaseType.EaseInOutCubic)));
                this._seq.Append(HOTween.To(this._select.transform, 0.12f, new TweenParms().Prop("localScale", SELECT_SPTITE_SCALE).Ease(EaseType.EaseOutElastic)));
                this._seq.loops = -1;
                this._seq.Play();
            }
            if (canEvolution == false) {
                icon.IsBlank = false;
                icon.SetPrincessImageColor(Color.gray);
            }
            this._targetIcon.Add(icon);

            this._currentEvoIndex = 0;
        }

        // 素材
        this.UpdateEvoInfo();
    }

    /// <summary>
    /// 無効処理完了
    /// </summary>
    public override void OnDisableComplete() {
        // Skips teardown under the same condition that made OnEnableStart return early.
        if (CheckCurrentHimeInfo())
            return;
        if (this._yajirusiLightSequence != null) {
            this._yajirusiLightSequence.Kill();
            this._yajirusiLightSequence = null;
        }

        if (this._baseIcon != null) {
            UnityEngine.Object.Destroy(this._baseIcon.gameObject);
        }

        if (this._targetIcon != null) {
            foreach (var item in this._targetIcon) {
                UnityEngine.Object.Destroy(item.gameObject);
            }
            this._targetIcon.Clear();
            this._targetIcon = null;
        }

        if (this._materialIcon != null) {
            foreach (var item in this._materialIcon) {
                UnityEngine.Object.Destroy(item.gameObject);
            }
            this._materialIcon.Clear();
            this._materialIcon = null;
        }

        // Killing and nulling the pulse makes the next enable build a fresh one.
        if (this._seq != null) {
            this._seq.Kill();
            this._seq = null;
        }

        this.SetActive(false);
    }

    /// <summary>
    /// Home画面制御オブジェクトを返す
    /// </summary>
    private HomeSceneManager GetHomeManager() {
        return partyManager.GetHomeSceneManager();
    }

    /// <summary>
    /// エボリューション情報を表示
    /// </summary>
    private void UpdateEvoInfo() {
        // Recomputes everything that depends on _currentEvoIndex: material slots, whether
        // evolution is possible, the arrow animation, the target tint and the price. It runs on
        // enable and on each target click.
        var homeManager = partyManager.GetHomeSceneManager();

        var himeInfo = homeManager.GetHimeListObject().Selected[0];

        var evoInfo = himeInfo.GetEvolutionInfo(this._currentEvoIndex);
        // 素材情報を表示
        var selected = this.transform.Find("Selected");
        // Material icons are parented under the child named Selected.
        if (this._materialIcon == null) {
            this._materialIcon = new List<PrincessIconController>();
        }

        // 選択できるお姫様
        var list = new List<IUserHimeStatus>();
        // Assumed possible until a slot lacks a usable copy or the level check fails.
        this._isEvolution = true;
        foreach (IUserHimeStatus himeStatus in DataManager.GetUserStatus().himeList) {
            // Candidates are owned himes that are in no party (GetPartyHimeCheckAll below zero)
            // and are not the base itself. Favorites stay in the list so they can be counted.
            if (DataManager.GetUserStatus().GetPartyHimeCheckAll(himeStatus.orgId) < 0 && himeStatus.orgId != himeInfo.OriginalId) {
                list.Add(himeStatus);
            }
        }

        List<HimeWork> friendHimes = new List<HimeWork>();
        foreach (IUserHimeStatus himeStatus in list) {
            var work = new HimeWork(himeStatus);
            // A second party check on the work object also drops party members.
            if ((work.IsParty() == true)) continue;

            friendHimes.Add(work);
        }
        // 必要な数
        int needCount = 0;
        // Total number of slots needed; for example, entries with num 2 and num 1 give 3.
        foreach (HimeEvolutionMaterialInfo materialInfo in evoInfo.Material) {
            needCount += materialInfo.num;
        }
        // Icons beyond the needed count are destroyed; with 5 existing and 3 needed, indexes 3 and
        // 4 go. Nulling them first and then calling RemoveAll keeps indexes from shifting during
        // the loop.
        for (int i = 0; i < this._materialIcon.Count; i++) {
            if (i > needCount - 1) {
                var removeMat = this._materialIcon[i];
                GameObject.Destroy(removeMat.gameObject);
                this._materialIcon[i] = null;
            }
        }
        this._materialIcon.RemoveAll(matIcon => matIcon == null);
        // Reset so it serves as the running slot index across all material entries.
        needCount = 0;

        // 必要姫数だけ回して検索
        foreach (HimeEvolutionMaterialInfo materialInfo in evoInfo.Material) {
            // 対象から外す
            List<HimeWork> isntFavorite = friendHimes.FindAll(
                (HimeWork w) => { return w.HimeId == materialInfo.himeId && w.IsFavorite == false; });

            // 対象の姫一覧
            List<HimeWork> matchIcons = friendHimes.FindAll(
                (HimeWork w) => { return w.HimeId == materialInfo.himeId; });

            // お気に入りの姫一覧
            List<HimeWork> favIcons = friendHimes.FindAll(
                (HimeWork w) => { bool t = true; return w.HimeId == materialInfo.himeId && w.IsFavorite == t; });

            // Set when a new icon was created for the slot, so that icon is appended to
            // _materialIcon; reused icons are already in the list.
            bool reusable;
            for (int i = 0; i < materialInfo.num; i++) {
                PrincessIconController setIcon = null;
                reusable = false;
                // Slot i of this entry takes the i-th non-favorite copy, so favorites are never
                // placed as material.
                if (isntFavorite.Count > i) {
                    // Reuses the existing icon at this running slot index when the list is long
                    // enough.
                    if (this._materialIcon.Count > needCount) {
                        // 使いまわせる
                        setIcon = this._materialIcon[needCount];
                        setIcon.UpdateIcon(isntFavorite[i], PrincessIconController.IconMode.NONE);
                    } else {
                        reusable = true;
                        // 使いまわせない
                        setIcon = PrincessIconController.CreateFull(selected.gameObject, isntFavorite[i], PrincessIconController.IconMode.NONE);
                    }
                    setIcon.IconSize = SELECTED_ICON_SIZE;

                    setIcon.LongPressAction = this.OnPrincessIconLong;

                    setIcon.SetPrincessImageColor(Color.white);
                } else {
                    // Any slot without a non-favorite copy blocks evolution.
                    this._isEvolution = false;
                    var one = DataManager.GetUserStatus().achievement.hime.Find(
                        (AlbumHimeOneData obj) => { return obj.id == materialInfo.himeId; });
                    // The album entry decides how a missing slot looks. A species with a non-NONE
                    // album type gets a gray species icon with long press. An unknown one gets a
                    // gray icon with no long-press action set, and a newly created one uses EVO
                    // mode.
                    if (one != null && one.type != GameDefine.HimeAlbumType.NONE) {
                        // 所有しているけど足りない
                        if (this._materialIcon.Count > needCount) {
                            // 使いまわせる
                            setIcon = this._materialIcon[needCount];
                            setIcon.UpdateIcon(new HimeWork(materialInfo.himeId, HimeWork.IdType.HIME, null), PrincessIconController.IconMode.NONE);
                        } else {
                            reusable = true;
                            // 使いまわせない
                            setIcon = PrincessIconController.CreateFull(selected.gameObject, new HimeWork(materialInfo.himeId, HimeWork.IdType.HIME, null), PrincessIconController.IconMode.NONE);
                        }
                        setIcon.IconSize = SELECTED_ICON_SIZE;

                        setIcon.LongPressAction = this.OnPrincessIconLong;

                        setIcon.SetPrincessImageColor(Color.gray);
                    } else {
                        // 所持していない
                        if (this._materialIcon.Count > needCount) {
                            // 使いまわせる
                            setIcon = this._materialIcon[needCount];
                            setIcon.UpdateIcon(new HimeWork(materialInfo.himeId, HimeWork.IdType.HIME, null), PrincessIconController.IconMode.NONE);
                        } else {
                            reusable = true;
                            // 使いまわせない
                            setIcon = PrincessIconController.CreateFull(selected.gameObject, new HimeWork(materialInfo.himeId, HimeWork.IdType.HIME, null), PrincessIconController.IconMode.EVO);
                        }
                        setIcon.IconSize = SELECTED_ICON_SIZE;

                        setIcon.SetPrincessImageColor(Color.gray);
                    }
                }
                // Counts shown on every slot cover all candidate copies of the species and how
                // many of them are favorites.
                setIcon.IsBlank = false;
                setIcon.MaterialCount = matchIcons.Count;
                setIcon.MaterialFavoriteCount = favIcons.Count;
                setIcon.ClickAction = this.OnMaterialPrincessClick;
                if (reusable) this._materialIcon.Add(setIcon);
                needCount++;
            }
            // Repositions every slot placed so far using the row for the current total, so the
            // layout matches the count after each entry; with 3 slots, row 2 supplies positions 0
            // to 2.
            for (int i = 0; i < needCount; i++) {
                _materialIcon[i].transform.localPosition = HomeSceneDefine.MATERIAL_ICON_POSITION[needCount - 1][i];
            }

        }

        if (!himeInfo.IsLevelMax()) {
            // レベルマックスでなければ進化不可
            this._isEvolution = false;
        }

        // 進化矢印の表示
        if (this._yajirusiLightSequence != null) {
            // Any previous arrow tween is killed so that only one runs.
            this._yajirusiLightSequence.Kill();
            this._yajirusiLightSequence = null;
        }

        if (this._isEvolution) {
            // 進化可能
            int cnt = himeInfo.GetEvolutionCnt();
            this._yajirusiLight.enabled = true;
            // Loops forever over four steps of 0.5 s each (fade in, then fade out), 2 s per cycle.
            this._yajirusiLightSequence = new Sequence(new SequenceParms().Loops(-1));

            _yajirusiLightSequence.AppendCallback(delegate {
                _yajirusiLight.alpha = 0;
                // Each step moves the glow right and enlarges it. The x origin shifts by 65 per
                // evolution count: a count of 1 puts the first step at -42.5, and a count of 2
                // puts it at -107.5.
                _yajirusiLight.transform.localPosition = new Vector3(-75.0f - 65.0f * (cnt - 1.5f), -48.0f, 0.0f);
                _yajirusiLight.width = 21;
                _yajirusiLight.height = 45;
            });
            _yajirusiLightSequence.Append(HOTween.To(_yajirusiLight, 0.25f, new TweenParms().Prop("alpha", 1).Ease(EaseType.Linear)));
            _yajirusiLightSequence.Append(HOTween.To(_yajirusiLight, 0.25f, new TweenParms().Prop("alpha", 0).Ease(EaseType.Linear)));
            _yajirusiLightSequence.AppendCallback(delegate {
                _yajirusiLight.transform.localPosition = new Vector3(-53.0f - 65.0f * (cnt - 1.5f), -48.0f, 0.0f);
                _yajirusiLight.width = 24;
                _yajirusiLight.height = 56;
            });
            _yajirusiLightSequence.Append(HOTween.To(_yajirusiLight, 0.25f, new TweenParms().Prop("alpha", 1).Ease(EaseType.Linear)));
            _yajirusiLightSequence.Append(HOTween.To(_yajirusiLight, 0.25f, new TweenParms().Prop("alpha", 0).Ease(EaseType.Linear)));
            _yajirusiLightSequence.AppendCallback(delegate {
                _yajirusiLight.transform.localPosition = new Vector3(-30.5f - 65.0f * (cnt - 1.5f), -48.0f, 0.0f);
                _yajirusiLight.width = 28;
                _yajirusiLight.height = 69;
            });
            _yajirusiLightSequence.Append(HOTween.To(_yajirusiLight, 0.25f, new TweenParms().Prop("alpha", 1).Ease(EaseType.Linear)));
            _yajirusiLightSequence.Append(HOTween.To(_yajirusiLight, 0.25f, new TweenParms().Prop("alpha", 0).Ease(EaseType.Linear)));
            _yajirusiLightSequence.AppendCallback(delegate {
                _yajirusiLight.transform.localPosition = new Vector3(-4.0f - 65.0f * (cnt - 1.5f), -48.0f, 0.0f);
                _yajirusiLight.width = 34;
                _yajirusiLight.height = 77;
            });
            _yajirusiLightSequence.Append(HOTween.To(_yajirusiLight, 0.25f, new TweenParms().Prop("alpha", 1).Ease(EaseType.Linear)));
            _yajirusiLightSequence.Append(HOTween.To(_yajirusiLight, 0.25f, new TweenParms().Prop("alpha", 0).Ease(EaseType.Linear)));

            _yajirusiLightSequence.Play();

            // The chosen target is shown in full color when evolution is possible and gray
            // otherwise, overriding the tint from OnEnableStart.
            this._targetIcon[this._currentEvoIndex].IsBlank = false;
            this._targetIcon[this._currentEvoIndex].SetPrincessImageColor(Color.white);
        } else {
            this._yajirusiLight.enabled = false;

            this._targetIcon[this._currentEvoIndex].IsBlank = false;
            this._targetIcon[this._currentEvoIndex].SetPrincessImageColor(Color.gray);
        }

        // お金を表示 & 消費金の割り出し
        int oneGame = himeInfo.EvolutionPrice;
        // The price is the per-material price times the final slot count; for example, 500 with 3
        // slots gives 1500.
        _price.UpdatePrice(oneGame * needCount);
        this._gameMoney = oneGame * needCount;
    }

    /// <summary>
    /// 選択されていない進化対象が進化可能か調べる
    /// </summary>
    /// <returns>進化可能か？</returns>
    private bool ChkEvoEnable(int evoIndex) {
        // Decides the grayed look of a target in OnEnableStart. Unlike UpdateEvoInfo, it drops
        // favorites from the candidates up front and only counts copies, so it returns true when
        // each material entry has at least num matching copies.
        var homeManager = partyManager.GetHomeSceneManager();

        var himeInfo = homeManager.GetHimeListObject().Selected[0];
        // レベルMaxでない場合はfalse
        if (!himeInfo.IsLevelMax()) {
            // レベルマックスでなければ進化不可
            return false;
        }

        var evoinfo = himeInfo.GetEvolutionInfo(evoIndex);
        // 選択できるお姫様
        var list = new List<IUserHimeStatus>();
        foreach (IUserHimeStatus himeStatus in DataManager.GetUserStatus().himeList) {
            // Favorites are excluded here, in line with UpdateEvoInfo never placing them in a
            // slot.
            if (DataManager.GetUserStatus().GetPartyHimeCheckAll(himeStatus.orgId) < 0 && !himeStatus.fav && himeStatus.orgId != himeInfo.OriginalId) {
                list.Add(himeStatus);
            }
        }

        List<HimeWork> friendHimes = new List<HimeWork>();
        foreach (IUserHimeStatus himeStatus in list) {
            var work = new HimeWork(himeStatus);
            if ((work.IsParty() == true)) continue;

            friendHimes.Add(work);
        }

        // 足りなかったら即false
        foreach (HimeEvolutionMaterialInfo materialInfo in evoinfo.Material) {
            // 対象の姫一覧
            List<HimeWork> matchIcons = friendHimes.FindAll(
                (HimeWork w) => { return w.HimeId == materialInfo.himeId; });

            // Equivalent to requiring matchIcons.Count >= num; for example, num 2 with one copy
            // fails at i 1. An entry with num 0 always passes.
            for (int i = 0; i < materialInfo.num; ++i) {
                if (matchIcons.Count > i) {
                    continue;
                } else {
                    return false;
                }
            }
        }

        // Also reached when the evolution info has no material entries.
        return true;
    }

    /// <summary>
    /// 進化確定ボタン
    /// </summary>
    private void OnConfirmButton() {
        // Checks run in a fixed priority. The base level comes first. Missing materials and
        // missing money come next, together or alone, and each shows an error window with a tap
        // sound. Then any SR-or-higher material asks for confirmation. Otherwise the request
        // starts at once.
        bool hasMultiple = false;
        bool hasNotEnoughCandy = false;
        bool rarityWarning = false;
        // Missing materials are taken from the _isEvolution result of the last UpdateEvoInfo call.
        if (!this._isEvolution) {
            hasMultiple = true;
        }
        foreach (var item in this._materialIcon) {
            // Slots without a work are skipped; any material at SR or above triggers the warning.
            if (item.Work != null && item.Work.Rarelity >= Rarelity.SR) {
                rarityWarning = true;
            }
        }
        // Compares the price saved by UpdateEvoInfo with the user's current money.
        if (this._gameMoney > DataManager.GetUserBaseStatus().gameMoney) {
            hasNotEnoughCandy = true;
        }
        // Checked on the base icon's work before every other case, so an under-level base never
        // reaches the money or material messages.
        if (!this._baseIcon.Work.IsLevelMax()) {
            //レベルが足りていない場合
            this.CreateSimpleConfirmWindowAndOpen(Localize.Get("party_window_need_base_level"));

            SoundManager.PlaySE("Common", "tap");
            return;
        }
        if (hasNotEnoughCandy && hasMultiple) {
            // すべてエラーの場合
            this.CreateSimpleConfirmWindowAndOpen(Localize.Get("party_window_need_hime_kero_error"));

            SoundManager.PlaySE("Common", "tap");
        } else if (hasNotEnoughCandy) {
            // けーろー足りてなかったとき
            this.CreateSimpleConfirmWindowAndOpen(Localize.Get("party_window_need_kero_error"));

            SoundManager.PlaySE("Common", "tap");
        } else if (hasMultiple) {
            // 素材が足りてなかったとき
            this.CreateSimpleConfirmWindowAndOpen(Localize.Get("party_window_need_hime_error"));

            SoundManager.PlaySE("Common", "tap");
        } else if (rarityWarning) {
            //レアリティの確認
            var cw = CommonWindowBase.Create<ConfirmWindow>(partyManager.GetHomeSceneManager().gameObject);

            cw.MainText = Localize.Get("party_window_rare_warning") + Localize.Get("party_window_continue_conf");
            cw.MainTextAlign = ConfirmWindow.Align.CENTER;
            cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, (cancel) => { cancel.Close(); }, 0.0f);
            cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES,
                             (ok) => {
                                 ok.Close();
                                 // The request starts only after the dialog is closed with YES; NO
                                 // just closes it.
                                 StartCoroutine(this.RequestEvolution());
                             }, 0.0f);
            cw.Open();

            SoundManager.PlaySE("Common", "decision");
        } else {
            SoundManager.PlaySE("Common", "decision");

            //進化に必要なものがそろっているとき
            StartCoroutine(this.RequestEvolution());
        }
    }

    /// <summary>
    /// 進化リクエストを送る
    /// </summary>
    /// <returns>コルーチン</returns>
    private IEnumerator RequestEvolution() {
        // Waits one frame before collecting the ids.
        yield return 0;
        List<int> mtrlOrgIds = new List<int>();

        // Sends the original ids of the material works; slots with no work are left out.
        foreach (var icon in this._materialIcon) {
            if (icon.Work == null) continue;

            mtrlOrgIds.Add(icon.Work.OriginalId);
        }

        // The target evolution id comes from the base's evolution info at _currentEvoIndex, the
        // same entry UpdateEvoInfo displayed.
        UchihimeGameService.Instance.HimeEvolution(this._baseIcon.Work.OriginalId, mtrlOrgIds, this._baseIcon.Work.GetEvolutionInfo(this._currentEvoIndex).id,
                    () => {
                        DebugManager.DrawDebugMessageBox("HimeEvolution:success", 3);
                        // On success the animation coroutine starts.
                        StartCoroutine(this.EvolutionAnim());
                    },

                    //失敗したとき
                    (SgApiErrorInfo errorInfo) => {
                    });
    }

    /// <summary>
    /// 進化アニメーション
    /// </summary>
    /// <returns>コルーチン</returns>
    private IEnumerator EvolutionAnim() {
        // Copies the base and material icons into a fresh execute display and waits for their
        // images. It then destroys the originals here and, behind a loading overlay, switches the
        // home scene to that display.
        var homeManager = partyManager.GetHomeSceneManager();

        ScreenManager.ShowLoading();

        // 演出用のオブジェクトを作成
        PartyEvolutionExecuteDisplay executeDisplay = (PartyEvolutionExecuteDisplay)GameObject.Instantiate(this._executePrefab);
        GameUtility.InitializeLocalTransform(this.partyManager.gameObject, executeDisplay.gameObject);

        PrincessIconController baseIcon = PrincessIconController.CreateFull(executeDisplay.gameObject, this._baseIcon.Work, PrincessIconController.IconMode.NONE);
        // Adds the parent's offset so the copy, placed directly under the execute display, appears
        // where the original was; z -5 keeps it in front.
        Vector3 vec3 = this._baseIcon.transform.localPosition + this._baseIcon.transform.parent.localPosition;
        vec3.z = -5.0f;
        baseIcon.transform.localPosition = vec3;

        var matIconList = new List<PrincessIconController>();
        for (var i = 0; i < this._materialIcon.Count; i++) {
            var icon = this._materialIcon[i];

            if (icon.Work == null)
                continue;

            var newIcon = PrincessIconController.CreateFull(executeDisplay.gameObject, icon.Work, PrincessIconController.IconMode.NONE);
            newIcon.IconSize = SELECTED_ICON_SIZE;
            vec3 = icon.transform.localPosition + icon.transform.parent.localPosition;
            vec3.z = -5.0f;
            newIcon.transform.localPosition = vec3;
            matIconList.Add(newIcon);
        }
        // The result hime is looked up by the base's original id.
        HimeWork toHime = new HimeWork(this._baseIcon.Work.OriginalId, HimeWork.IdType.ORIGINAL, null);
        executeDisplay.SetData(baseIcon, matIconList, toHime);

        // アイコン画像の読み込み待機
        for (int i = 0; i < matIconList.Count; i++) {
            // Waits frame by frame until each material copy's image has loaded; the base copy is
            // not waited on.
            while (!matIconList[i].IsLoaded) {
                yield return 0;
            }
        }

        yield return new WaitForSeconds(0.1f);
        // Originals are removed only after the copies exist. Nulling _materialIcon makes the next
        // UpdateEvoInfo call build new icons.
        GameObject.Destroy(this._baseIcon.gameObject);
        for (var i = 0; i < this._materialIcon.Count; i++) {
            var icon = this._materialIcon[i];

            GameObject.Destroy(icon.gameObject);
        }
        this._materialIcon.Clear();
        this._materialIcon = null;

        ScreenManager.HideLoading();

        // Registers the new instance so the switch below can show it.
        homeManager.RegistDisplay(HomeSceneManager.DisplayState.PARTY_EVOLUTION_EXECUTE, executeDisplay);

        // 表示切替
        homeManager.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_EVOLUTION_EXECUTE, -0.5f);

        yield return 0;
    }

    /// <summary>
    /// 進化ターゲットランダムボタンクリック
    /// </summary>
    /// <param name="icon">アイコン</param>
    private void evoRandomClick( PrincessIconController icon )
    {
    }

    /// <summary>
    /// 進化ターゲット１番目クリック
    /// </summary>
    /// <param name="icon">アイコン</param>
    private void evoTargetClick_1(PrincessIconController icon) {
        // Ignores null icons and clicks on the already selected target. Otherwise it plays a tap,
        // rebuilds the materials for target 0 and moves the marker onto the icon, showing it only
        // when there is more than one target.
        if (icon != null && this._currentEvoIndex != 0) {
            SoundManager.PlaySE("Common", "tap");

            this._currentEvoIndex = 0;
            this.UpdateEvoInfo();
            var himeinfo = GetHomeManager().GetHimeListObject().Selected[0];
            if (himeinfo != null && himeinfo.GetEvolutionCnt() > 1) {
                this._select.enabled = true;
                this._select.transform.localPosition = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y, icon.transform.localPosition.z - 1.0f);
            }
        }
    }

    /// <summary>
    /// 進化ターゲット２番目クリック
    /// </summary>
    /// <param name="icon">アイコン</param>
    private void evoTargetClick_2(PrincessIconController icon) {
        // Same as the first-target handler, but for index 1.
        if (icon != null && this._currentEvoIndex != 1) {
            SoundManager.PlaySE("Common", "tap");

            this._currentEvoIndex = 1;
            this.UpdateEvoInfo();
            var himeinfo = GetHomeManager().GetHimeListObject().Selected[0];
            if (himeinfo != null && himeinfo.GetEvolutionCnt() > 1) {
                this._select.enabled = true;
                this._select.transform.localPosition = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y, icon.transform.localPosition.z - 1.0f);
            }
        }
    }

    /// <summary>
    /// 進化ターゲット３番目クリック
    /// </summary>
    /// <param name="icon">アイコン</param>
    private void evoTargetClick_3(PrincessIconController icon) {
        // Same again for index 2, the last target that gets a handler.
        if (icon != null && this._currentEvoIndex != 2) {
            SoundManager.PlaySE("Common", "tap");

            this._currentEvoIndex = 2;
            this.UpdateEvoInfo();
            var himeinfo = GetHomeManager().GetHimeListObject().Selected[0];
            if (himeinfo != null && himeinfo.GetEvolutionCnt() > 1) {
                this._select.enabled = true;
                this._select.transform.localPosition = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y, icon.transform.localPosition.z - 1.0f);
            }
        }
    }
}
