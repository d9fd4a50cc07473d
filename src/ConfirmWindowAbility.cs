/*
 * Shows one entry of a HimeWork's ability list in a confirm window. InitData stores the work, the
 * list index and the vertical offset, and has to run first: the callers in this document call it
 * before Open, because OnConfirmStart reads those fields. OnConfirmStart then loads the prefab,
 * fills the name, text, cost, icon and group labels from that entry, and passes the stored size
 * and offset to the base window.
 */
using UnityEngine;

// アビリティ表示用
public class ConfirmWindowAbility : ConfirmWindow {
    private UILabel mTitleLabel;
    private UILabel mTextLabel;
    private UILabel mCostLabel;
    private UISprite mAbilityIcon;
    /// <summary>
    /// Index into mHimeWork.AbilityInfoList; it is used without a bounds check, so it must be below
    /// the list's count when OnConfirmStart runs.
    /// </summary>
    private int _abilityIndex;
    private HimeWork mHimeWork;
    private UILabel _abilityGroupLabel;
    private UISprite titleBG;
    public Vector2 _vector2Size;
    public float _offsetY;
    protected override void OnConfirmStart() {
		var obj = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowAbility"));
		GameUtility.InitializeLocalTransform(_mainObject, obj);
        // Anchoring the prefab to the base window's sprite makes the prefab lay itself out against
        // that window.
        obj.GetComponent<UIAnchor>().container = windowSprite.gameObject;

        mTitleLabel = obj.transform.Find("AbilityName").GetComponent<UILabel>();
        mTextLabel = obj.transform.Find("AbilityText").GetComponent<UILabel>();
        mCostLabel = obj.transform.Find("AbilityCost").GetComponent<UILabel>();
        mAbilityIcon = obj.transform.Find("AbilityIcon").GetComponent<UISprite>();
        _abilityGroupLabel = obj.transform.Find("AbilityGroup").GetComponent<UILabel>();

        // Without a work or list, the labels keep their prefab text, and only the pivot, size and
        // offset below are applied.
        if (mHimeWork != null && mHimeWork.AbilityInfoList != null) {
            HimeAbilityInfo hai = mHimeWork.AbilityInfoList[_abilityIndex];
            if (hai != null) {
                var type = GameDefine.GetAbilityType(hai);

                if (string.IsNullOrEmpty(hai.name)) {
                    mTitleLabel.text = string.Empty;
                } else {
                    mTitleLabel.text = hai.name;
                }

                if (string.IsNullOrEmpty(hai.mesg)) {
                    mTextLabel.text = string.Empty;
                } else {
                    mTextLabel.text = hai.mesg;
                }
                // With an effect type, the group text is appended to whatever text the label
                // already has in the prefab. Without one, the background and title are moved to
                // fixed positions and the group label is hidden.
                if (hai.skillEffectType != null) {
                    // 効果アップの文字
                    _abilityGroupLabel.text += GameDefine.GetAbilityGroupText(hai.skillEffectType);
                } else { 

                    // イベント専用アビリティだった場合
                    titleBG = obj.transform.Find("AbilityBackground").GetComponent<UISprite>();
                    titleBG.transform.localPosition = new Vector3( 0.0f, 283.0f, 0.0f);
                    titleBG.height = 50;

                    mTitleLabel.transform.localPosition = new Vector3(-139, 283.0f, 0.0f);
                    _abilityGroupLabel.enabled = false;
                }
                mAbilityIcon.spriteName = GameDefine.GetAbilitySprite(type);
                mCostLabel.text = hai.skillCost.ToString();
            }
        }
        mTextLabel.pivot = UIWidget.Pivot.TopLeft;
        // size and yoffset belong to the base window. With InitData's values the window is 540 by
        // 420, but _vector2Size is public and can be changed before the start.
        size = _vector2Size;
        yoffset = _offsetY;
    }
    public void InitData(HimeWork himeWork, int abilityIndex, float offsetY) {       
        mHimeWork = himeWork;
        _abilityIndex = abilityIndex;
        // The size is fixed here, so callers only choose the vertical offset.
        _vector2Size = new Vector2(540f, 420f);
        _offsetY = offsetY;
    }
}
