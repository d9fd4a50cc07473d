/*
 * Runs the tower-quest result panel. The panel slides in and counts up the earned item count, then
 * an optional perfume bonus, then the ranking total. It then reveals how many points remain to the
 * next incentive and enables the next button. SetTowerData must be called before ShowAnimation,
 * because every step reads _tower. Each count-up is a HOTween tween that drives a public float
 * from 0 to 100, and its OnUpdate callback turns that percentage into label text while a looping
 * tick sound plays until the tween completes. The isPlayAnim flag is checked by ShowAnimation,
 * HiddenAnimation and OnGoNext, so none of them starts while an animation runs.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

using System.Collections.Generic;
using System.Linq;

public class ResultTowerGetMarbleGroup : MonoBehaviour 
{
    public RankingGetPointItem item_currentPoint;           // 今回のゲットした数
    public RankingGetPointItem item_rankPos;                // 現在ランキング
    public RankingGetPointItem item_nextNecessaryPoint;     // 次のランキング報酬まであと
    public RankingGetPointItem item_perfume;
    public UISprite perfumeBackground;
    public UISprite perfumeBackground_zero;
    public UISprite perfumeTxt_zero;
    public UISprite perfumeTxt;
    public UISprite perfumeIcon;
    public RankingGetPointItem item_TotalPoint;             // 合計得点
    public GameObject nextBtn;                              // 次へボタン
    public UISprite _nextBonusSprite;
    [SerializeField]
    private GameObject _item3Perfect = null;

    /// <summary>
    /// HiddenAnimation tweens the panel to x = -hiddenXValue, so the panel leaves to the left.
    /// ShowAnimation tweens it to x = 0 from wherever it is placed.
    /// </summary>
    public float hiddenXValue = 960f;                // 非表示する時にx座標値
    public float showRankingAnimTime = 0.5f;        // ランキング報酬ウィンドウの表示するアニメーション時間
    public float pointAnimTime = 0.5f;              // 獲得のポイントアニメーション時間
    public float perfumeAnimTime = 0.5f;              // 獲得のポイントアニメーション時間
    public float rankPosNumberAnimTime = 0.5f;      // ランキングのアニメーション時間
    public float rankPosScaleAnimTime = 0.2f;       // ランキングの順位variationアニメーション時間

    public float rankUpIconAnimTime = 0.5f;             // ランキングID略名持つアイコンのアニメーション
    public Vector3 icon_rankUp_startPos = new Vector3(170f, -15f, 0f);  // ランキングID略名持つアイコンのアニメーション
    public float icon_rankUp_endYPos = 30f;             // ランキングID略名持つアイコンのアニメーション

    public float nextNecessaryPointAnimTime = 0.5f; // 次のランキング報酬アニメーション時間
    public float nextNecessaryPointAnimStartPosX = -100f;   // 次のランキング報酬アニメーションインティアルポジション
    public float nextNecessaryPointAnimEndPosX = 0f;        // 次のランキング報酬アニメーションエンド時のポジション


    private PrincessIconController _bonusPrincessIcon;
    /// <summary>
    /// Set while ShowAnimation or HiddenAnimation runs and cleared when each finishes. Awake resets
    /// it so a fresh instance accepts input.
    /// </summary>
    private bool isPlayAnim = false;

    private TowerQuestResultStatus _tower;
    public bool isDialogShowed = false;
    /// <summary>
    /// Computed in ShowAnimation. It decides whether the next-necessary-point row fades in at the
    /// end or is deactivated.
    /// </summary>
    private bool isNextIncentiveValid = false;


    /// <summary>
    /// These floats are tween targets that HOTween finds by the name string passed to Prop, so
    /// renaming a field means updating that string too. Each runs from 0 to 100 and is read as a
    /// percentage by the matching OnUpdate method.
    /// </summary>
    public float _tweener_point_Anim_Val = 0f;  // 使い捨て。ポイントアニメーション変数値用
    public float _tweener_rank_Anim_Val = 0f;   // 使い捨て。ランキングアニメーション変数値用
    public float _tweener_perfume_Anim_Val = 0f;   // 使い捨て。パフュームアニメーション変数値用

    /// <summary>
    /// Copied from pointDetail.pointUpItemBonus when ShowAnimation starts. Zero switches the
    /// perfume row to its zero-state sprites and skips the perfume count-up.
    /// </summary>
    private int getPerfumePoint;

    private void Awake()
    {
        isPlayAnim = false;
    }


	void Start () 
    {
        
	}

    void Update()
    {
    }


    /// <summary>
    /// Lets the animation be started from the component's context menu in the editor. It still
    /// needs _tower to be set first.
    /// </summary>
    [ContextMenu("Show Animation")]
    public void ShowAnimationTest()
    {
        StartCoroutine(ShowAnimation());
    }

    /// <summary>
    /// Ignored while any animation runs. The button is hidden before the slide-out starts, so a
    /// second tap cannot start it again.
    /// </summary>
    public void OnGoNext()
    {
        if (isPlayAnim)
        {
            return;
        }

        SoundManager.PlaySE("Common", "tap", false);

        SetNextButtonActive(false);
        StartCoroutine(HiddenAnimation());
    }

    /// <summary>
    /// Stores the result that every later animation step and icon update reads.
    /// </summary>
    public void SetTowerData(TowerQuestResultStatus resultStatus, IUserBaseStatus currentStatus)
    {
        _tower = resultStatus;
    }

    /// <summary>
    /// Snaps the panel to the origin, tweens it off to the left over showRankingAnimTime and waits
    /// for the tween to finish. It then destroys the whole GameObject, so this component cannot be
    /// shown again afterwards.
    /// </summary>
    public IEnumerator HiddenAnimation()
    {
        if (isPlayAnim)
        {
            yield break;
        }

        isPlayAnim = true;

        transform.localPosition = new Vector3(0, 0, 0);
        Sequence seq = new Sequence();
        seq.Append(HOTween.To(transform, showRankingAnimTime, new TweenParms().Prop("localPosition", new PlugVector3X(-hiddenXValue, EaseType.EaseInOutQuad))));

        seq.Play();
        yield return StartCoroutine(seq.WaitForCompletion());

        isPlayAnim = false;
        Destroy(gameObject);
    }

    public IEnumerator ShowAnimation()
    {
        // Read before the isPlayAnim check, so _tower must already be set even when the call
        // returns early.
        getPerfumePoint = _tower.pointDetail.pointUpItemBonus;

        Debug.Log("getPerfumePoint ="+ getPerfumePoint);


        if (isPlayAnim)
        {
            yield break;
        }

        isPlayAnim = true;

        yield return null;
        SetNextButtonActive(false);

        UpdateNextIncentiveItemIcon();

        // ランキング報酬まであとのカウントと報酬アイコンのアニメーションを隠す
        CommonNGUIFadeInOut.SetAplha(item_nextNecessaryPoint.parent.gameObject, 0.0f);
        // Both counters start at zero. item_rankPos starts at the base total instead, so its
        // count-up runs from the old total to the new one.
        item_currentPoint.UpdateRankingGetItem(0, 0);
        item_perfume.UpdateRankingGetItem(0, 0);


        // With no perfume bonus, the normal background and text are swapped for their zero-state
        // counterparts and the icon gets a different sprite. The perfume count-up step below is
        // skipped as well.
        if(getPerfumePoint == 0)
        {
            perfumeIcon.spriteName = "off_perfume_yobi";
            perfumeBackground.enabled = false;
            perfumeTxt.enabled = false;
            perfumeBackground_zero.enabled = true;
            perfumeTxt_zero.enabled = true;
        }
        else
        {
            perfumeIcon.spriteName = "ranking_icon_perfume";
            perfumeBackground.enabled = true;
            perfumeTxt.enabled = true;
            perfumeBackground_zero.enabled = false;
            perfumeTxt_zero.enabled = false;
        }
        perfumeIcon.MakePixelPerfect();

        // 総合得点獲得を表す部分
        item_rankPos.UpdateRankingGetItem(0, _tower.GetBaseTotalTowerItemCount() );

        // ランキング報酬動くアニメーションがあるかどうか
        isNextIncentiveValid = _tower.nextIncentive != null
                              && _tower.nextIncentive.point != 0
                              && _tower.nextIncentive.point > _tower.GetTotalPoint();

        if ( isNextIncentiveValid )
        {
            // 今成績次のインセンティブに足りない部分をランキング獲得報酬になる。
            int nextNecessaryPoint = _tower.nextIncentive.point - _tower.GetTotalPoint();
            item_nextNecessaryPoint.UpdateRankingGetItem(0, nextNecessaryPoint);
        }

        // Slide-in first, then a callback starts the count-up tween. That tween is not part of the
        // sequence, so AppendInterval(pointAnimTime) keeps the sequence running for the tween's
        // length before the coroutine moves on.
        Sequence seq = new Sequence();
        seq.Append(HOTween.To(transform, showRankingAnimTime, new TweenParms().Prop("localPosition", new PlugVector3X(0f, EaseType.EaseInOutQuad))));

        _tweener_point_Anim_Val = 0;

        // 獲得ポイントアニメーション
        seq.AppendCallback(() =>
        {
            // Loops(-1) repeats the tick sound every 0.078 s indefinitely. Only the Kill in the
            // tween's OnComplete stops it.
            Sequence soundSeq1 = new Sequence(new SequenceParms().Loops(-1));
            soundSeq1.AppendCallback(() => SoundManager.PlaySE("Home", "bar", false));
            soundSeq1.AppendInterval(0.078f);

            soundSeq1.Play();

            // 獲得ポイントのアニメーション
            HOTween.To(this,
                pointAnimTime,
                new TweenParms().Prop("_tweener_point_Anim_Val", 100f)
                                .OnUpdate(OnUpdatePointTweenAnim)
                                .OnComplete(() =>
                        {
                            soundSeq1.Kill();

                            // Writes the exact final count once the tween ends, independent of the
                            // last rounded OnUpdate value.
                            item_currentPoint.lbl_point.text = "" + _tower.GetTowerItemCount();
                            item_TotalPoint.lbl_point.text = "" + _tower.GetTowerItemCount();
                        }
                ));
        });

        seq.AppendInterval(pointAnimTime);
        seq.Play();
        yield return StartCoroutine(seq.WaitForCompletion());
        seq.Kill();

        //パフューム獲得表示
        if (getPerfumePoint > 0)
        {
            seq = new Sequence();
            _tweener_perfume_Anim_Val = 0;
            seq.AppendCallback(() =>
            {
                Sequence soundSeq1 = new Sequence(new SequenceParms().Loops(-1));
                soundSeq1.AppendCallback(() => SoundManager.PlaySE("Home", "bar", false));
                soundSeq1.AppendInterval(0.078f);

                soundSeq1.Play();

                // 獲得ポイントのアニメーション
                HOTween.To(this,
                    perfumeAnimTime,
                    new TweenParms().Prop("_tweener_perfume_Anim_Val", 100f)
                                    .OnUpdate(OnUpdatePerfumeTweenAnim)
                                    .OnComplete(() =>
                    {
                        soundSeq1.Kill();

                        // Final values after the perfume tween. For example, 12 perfume plus 40
                        // items gives a total of 52.
                        item_perfume.lbl_point.text = "" + getPerfumePoint;
                        item_TotalPoint.lbl_point.text = "" + (getPerfumePoint + _tower.GetTowerItemCount());
                    }
                    ));
            });
            seq.AppendInterval(perfumeAnimTime);
            seq.Play();
            yield return StartCoroutine(seq.WaitForCompletion());
        }

        // 現在のランキングを表示する
        seq = new Sequence();
        // Reset so the rank tween starts from 0% even if an earlier run left it at 100.
        _tweener_rank_Anim_Val = 0;
        seq.AppendCallback(() =>
        {
            Sequence soundSeq2 = new Sequence(new SequenceParms().Loops(-1));
            soundSeq2.AppendCallback(() => SoundManager.PlaySE("Home", "bar", false));
            soundSeq2.AppendInterval(0.078f);

            soundSeq2.Play();

            // 順位のアニメーション
            HOTween.To(this,
                rankPosNumberAnimTime,
                new TweenParms().Prop("_tweener_rank_Anim_Val", 100f)
                                .OnUpdate(OnUpdateRankPosTweenAnim)
                                .OnComplete(() =>
                                {
                                    soundSeq2.Kill();

                                    item_rankPos.lbl_point.text = "" + _tower.GetTotalTowerItemCount();
                                }
                                ));
        });
        seq.AppendInterval(rankPosNumberAnimTime);

        // If there is a valid next incentive, the row fades in after the rank count-up. It is also
        // placed at nextNecessaryPointAnimStartPosX and slid linearly to x = 0 over
        // nextNecessaryPointAnimTime. Otherwise the row is deactivated immediately.
        if (isNextIncentiveValid)
        {
            seq.AppendCallback(() =>
            {
                CommonNGUIFadeInOut.AddFadeAnimation(item_nextNecessaryPoint.parent.gameObject, true, nextNecessaryPointAnimTime);
                // 動くアニメーション
                item_nextNecessaryPoint.parent.localPosition = new Vector3(nextNecessaryPointAnimStartPosX,
                    item_nextNecessaryPoint.parent.localPosition.y,
                    item_nextNecessaryPoint.parent.localPosition.z);
                HOTween.To(item_nextNecessaryPoint.parent,
                    nextNecessaryPointAnimTime,
                    new TweenParms().Prop("localPosition", new PlugVector3X(0f, EaseType.Linear)));
            });
            seq.AppendInterval(nextNecessaryPointAnimTime);
        }
        else
        {
            item_nextNecessaryPoint.parent.gameObject.SetActive(false);
        }

        seq.Play();
        yield return StartCoroutine(seq.WaitForCompletion());
        // The next button becomes usable only after every step has finished.
        SetNextButtonActive(true);

        isPlayAnim = false;
    }


    #region Tween Animation
    /// <summary>
    /// Scales the earned item count by the tween percentage. Example: 37 items at 40 gives 14.8,
    /// and RoundToInt shows 15. The current and total labels show the same value in this step.
    /// </summary>
    private void OnUpdatePointTweenAnim()
    {
        float towerItemCount = _tower.GetTowerItemCount();
        item_currentPoint.lbl_point.text = "" + Mathf.RoundToInt((towerItemCount * _tweener_point_Anim_Val) / 100f);
        item_TotalPoint.lbl_point.text = "" + Mathf.RoundToInt((towerItemCount * _tweener_point_Anim_Val) / 100f);
    }

    /// <summary>
    /// Adds the full item count, so the total label continues from where the point step ended
    /// rather than restarting at zero.
    /// </summary>
    private void OnUpdatePerfumeTweenAnim()
    {
        float towerItemCount = getPerfumePoint;
        item_perfume.lbl_point.text = "" + Mathf.RoundToInt((towerItemCount * _tweener_perfume_Anim_Val) / 100f);
        item_TotalPoint.lbl_point.text = "" + (Mathf.RoundToInt((towerItemCount * _tweener_perfume_Anim_Val) / 100f) + _tower.GetTowerItemCount());
    }

    /// <summary>
    /// Animates only the gain on top of the base total. Example: base 1000, total 1250 and value 40
    /// give 250 * 40 / 100 = 100, so the label shows 1100.
    /// </summary>
    private void OnUpdateRankPosTweenAnim()
    {
        var getTowerItemCount = (_tower.GetTotalTowerItemCount() - _tower.GetBaseTotalTowerItemCount());
        item_rankPos.lbl_point.text = "" + (Mathf.RoundToInt((getTowerItemCount * _tweener_rank_Anim_Val) / 100f) + _tower.GetBaseTotalTowerItemCount());
    }
    #endregion

    /*--------------------------------------------------------------
     *  ボタンのアクティブ状態を設定する関数
     *-------------------------------------------------------------*/
    private void SetNextButtonActive(bool active)
    {
        // Turns off the collider and deactivates the object, so the button can be neither seen nor
        // tapped.
        nextBtn.GetComponent<Collider>().enabled = active;
        nextBtn.SetActive(active);
    }

    /*--------------------------------------------------------------
	 *  次のインセンティブアイコンを更新する関数
	 *-------------------------------------------------------------*/
	private void UpdateNextIncentiveItemIcon()
	{
		// The icon is chosen from the first entry of nextIncentive.item only, so the list must
		// hold at least one item. Any princess icon from an earlier call is hidden first, and only
		// the HIME branch shows it again.
		if(_tower.nextIncentive != null)
		{
			_nextBonusSprite.enabled = true;
			if(_bonusPrincessIcon != null)
			{
				_bonusPrincessIcon.gameObject.SetActive(false);
			}
			
			switch(_tower.nextIncentive.item[0].type)
			{
				case GameDefine.ItemType.GAME_MONEY:
					_nextBonusSprite.spriteName = "shop_icon_kero";
					break;
				case GameDefine.ItemType.HIME:
					string bonusIconHeadHimeSpriteName = "icon_crystal_";
					// For HIME rewards, a PrincessIconController replaces the sprite. It is
					// created once at 128×128 and later reused through UpdateIcon.
					HimeWork work = new HimeWork(_tower.nextIncentive.item[0].id, HimeWork.IdType.HIME, null);
					GameDefine.ItemVisualType type = (work==null)? GameDefine.ItemVisualType.C1:GameDefine.GetVisualTypeByRarelity(work.Rarelity);
					if(work != null)
					{
						_nextBonusSprite.enabled = false;
						if(_bonusPrincessIcon == null)
				        {
				            _bonusPrincessIcon = PrincessIconController.CreateFull(_item3Perfect, work,
				                PrincessIconController.IconMode.NONE, true);
				            _bonusPrincessIcon.IconSize = new Vector2(128, 128);
				        }
				        else
				        {
				            _bonusPrincessIcon.gameObject.SetActive(true);
				            _bonusPrincessIcon.UpdateIcon(work, PrincessIconController.IconMode.NONE);
				        }
					}
					// The visual type from rarity picks the crystal sprite suffix C1 to C4. G1, R1
					// and any other type hide the next-incentive row instead.
					switch(type)
					{
						case GameDefine.ItemVisualType.C1:
							_nextBonusSprite.spriteName = bonusIconHeadHimeSpriteName+"C1";
						break;
						case GameDefine.ItemVisualType.C2:
							_nextBonusSprite.spriteName = bonusIconHeadHimeSpriteName+"C2";
						break;
						case GameDefine.ItemVisualType.C3:
							_nextBonusSprite.spriteName = bonusIconHeadHimeSpriteName+"C3";
						break;
						case GameDefine.ItemVisualType.C4:
							_nextBonusSprite.spriteName = bonusIconHeadHimeSpriteName+"C4";
						break;
						case GameDefine.ItemVisualType.G1:
						case GameDefine.ItemVisualType.R1:
						default:
							item_nextNecessaryPoint.parent.gameObject.SetActive(false);
						break;
					}
				break;
				// 聖晶石
				case GameDefine.ItemType.POINT:
					_nextBonusSprite.spriteName = "shop_icon_medal";
				break;
                //限界突破
                case GameDefine.ItemType.RANKING_POINT_UP:
                    _nextBonusSprite.spriteName = "shop_icon_perfume";
                    break;
				//ランキングボーナス
				case GameDefine.ItemType.RANK_POINT:
					// This type gets an empty sprite name.
					_nextBonusSprite.spriteName = "";
				break;
				// 貝殻
				case GameDefine.ItemType.REAL_MONEY:
					_nextBonusSprite.spriteName = "shop_icon_star";
					break;

                //月のかけら
                case GameDefine.ItemType.MOON_PIECE:
                    _nextBonusSprite.spriteName = "shop_icon_moon";
                break;
                // Item types not listed above hide the next-incentive row.
                default:
                    item_nextNecessaryPoint.parent.gameObject.SetActive(false);
                break;
			}
		}
		else
		{
            // With no next incentive, the row stays hidden for the whole animation.
            item_nextNecessaryPoint.parent.gameObject.SetActive(false);
		}
	}

    /// <summary>
    // アイテム獲得ウィンドウ表示用関数
    /// </summary>
	private IEnumerator ShowGetWindow( TowerQuestResultStatus towerResult )
	{
		if ( towerResult == null || _tower.getIncentive == null || _tower.getIncentive.Count == 0 )
		{
			yield break;
		}

		for ( int i = 0; i < _tower.getIncentive.Count; i++ )
		{
			PointIncentiveInfo info = towerResult.getIncentive[i];
			if ( info == null || info.item == null )
			{
				// Entries without data or items are skipped without opening a window.
				continue;
			}
			int point = info.point;
			foreach ( ItemData data in info.item )
			{
				// Created as a child of this GameObject.
				ConfirmWindowIconTop w = CommonWindowBase.Create<ConfirmWindowIconTop>( this.gameObject );

				// 特殊処理
				if ( data.type == GameDefine.ItemType.HIME )
				{
					w.SetHimeIcon( data.id, data.abilities );
				}
				else
				{
					w.SetItemIcon( data );
					w.SetIconPosition( new Vector3( 0f, -120f, -1f ) );
				}

				// ウィンドウを設定
				w.Title = string.Format( Localize.Get ( "result_tower_get_point_dialog_title" ) );
				// The message is filled with the incentive's point threshold and the item's name.
				w.MainText = string.Format( Localize.Get ( "result_tower_get_point_dialog_msg" ),
					point, GameDefine.GetItemName( data, false ) );

				w.MainTextAlign = ConfirmWindow.Align.CENTER;
				w.endAction = () =>
				{

				};
				w.AddButtonData( ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, ( ConfirmWindow obj2 ) =>
				{
					w.Close();
				} );
				SoundManager.PlaySE( "Home", "levelup_hime" );
				w.Open();
				// Waits a frame at a time until the window reference compares equal to null, which
				// keeps the windows strictly one after another.
				while ( w != null )
				{
					yield return null;
				}
			}
		}
	}
}
