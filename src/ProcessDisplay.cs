/*
 * Drives a loading overlay. UpdateByLoadingType sets the caption sprite, icon anchor and
 * background for each loading type, and ShowTipsHime shows or hides a princess picture with her
 * name while loading. The picture is built asynchronously by PrincessFullController.Create.
 * isLoadingHime marks a pending build, and isLoadCancelled lets a hide that arrives mid-build make
 * the completion callback remove the picture instead of showing it. RemoveHimeImage tears the
 * picture down on hide, on a change of princess, on a cancelled build and in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class ProcessDisplay : MonoBehaviour
{

	[SerializeField]
	private UISprite animIcon_loading;

	[SerializeField]
	private UISprite animIcon_downloading;

	[SerializeField]
	private UISprite loading_txt_icon;

	[SerializeField]
	private UISprite loading_background;

	[SerializeField]
	private GameObject hime_name_group;

	[SerializeField]
	private UILabel hime_name_lbl;

	[SerializeField]
	private UIAnchor anchor_animIcon_loading;

	private PrincessFullController _fullController = null;
	/// <summary>
	/// True from the start of a build until its completion callback runs; while set, ShowTipsHime
	/// and ShowHimeImage start no second build.
	/// </summary>
	private bool isLoadingHime = false;
	private bool isLoadCancelled = false;

	public void UpdateByLoadingType(LoadingType loadingType, bool isConectting)
	{
		loading_txt_icon.spriteName = isConectting ? "loadingSeq_txtConect" : "loadingSeq_txtLoading";

		// Battle loads pin the icon 125 units in from the top-right corner with no background,
		// while common loads and downloads centre it over the background; types not listed here
		// keep the previous layout.
		switch (loadingType)
		{
		case LoadingType.None:
			loading_background.enabled = false;
			break;
		case LoadingType.Load_Scene_Battle:
			anchor_animIcon_loading.side = UIAnchor.Side.TopRight;
			animIcon_loading.transform.parent.localPosition = new Vector3(-125, -125, 0);
			loading_background.enabled = false;
			break;
		case LoadingType.Load_Common:
			anchor_animIcon_loading.side = UIAnchor.Side.Center;
			animIcon_loading.transform.parent.localPosition = new Vector3(0, 0, 0);
			loading_background.enabled = true;
			break;
		case LoadingType.Download_Common:
			anchor_animIcon_loading.side = UIAnchor.Side.Center;
			animIcon_loading.transform.parent.localPosition = new Vector3(0, 0, 0);
			loading_background.enabled = true;
			break;
		}
	}

	public IEnumerator ShowTipsHime(bool isShow)
	{
		if (isShow)
		{
			if (isLoadingHime)
			{
				yield break;
			}

			hime_name_group.SetActive(false);
			yield return StartCoroutine(ShowHimeImage());
		}
		else
		{
			// A hide during a pending build cannot remove the picture yet, so it only flags the
			// callback to discard it.
			if (isLoadingHime)
			{
				isLoadCancelled = true;
			}
			else if (_fullController != null)
			{
				hime_name_group.SetActive(false);
				RemoveHimeImage();
			}
		}
	}

	private IEnumerator ShowHimeImage()
	{
		isLoadCancelled = false;

		// 光臨解放した姫がいないときは処理しない
		int princessId = DataManager.GetTipsHimeID();
		// A value of -1 means there is no princess to show, so nothing is displayed.
		if (princessId == -1) yield break;

		if (_fullController != null)
		{
			// The same princess is just reactivated so her image is not reloaded; a different one
			// is torn down before the new build.
			if (_fullController.Work.HimeId == princessId)
			{
				_fullController.gameObject.SetActive(true);
				hime_name_group.SetActive(true);
				yield break;
			}
			else
			{
				RemoveHimeImage();
			}
		}

		if (_fullController == null && !isLoadingHime)
		{
			isLoadingHime = true;
			HimeWork himeWork = new HimeWork(princessId, HimeWork.IdType.HIME, null);
			_fullController = PrincessFullController.Create(himeWork, gameObject, 
				() => {
					isLoadingHime = false;

					if (isLoadCancelled)
					{
						RemoveHimeImage();
					}
					else
					{
						var uiLayer = LayerMask.NameToLayer("TopUI");
						Transform[] transforms = _fullController.GetComponentsInChildren<Transform>();
						foreach (var transform in transforms)
						{
							transform.gameObject.layer = uiLayer;
						}

						_fullController.color = Color.clear;
						Holoville.HOTween.HOTween.To(_fullController, 0.15f, new Holoville.HOTween.TweenParms()
							.Prop("color", Color.white).Ease(Holoville.HOTween.EaseType.EaseInElastic));

						// For half screen height H this yields -|H - 512|: with H = 640 it is
						// min(128, -128) = -128, and with H = 400 it is min(-112, 112) = -112.
						var yPos = Mathf.Min(UIRootScreenAdjust.ScreenHalfSize.y - 512, -UIRootScreenAdjust.ScreenHalfSize.y + 512);
						_fullController.fixedPosition = new Vector3(0, yPos, -10);
						hime_name_lbl.text = himeWork.GetHimeWord(GameDefine.HimeWordType.FULL_NAME);
						hime_name_group.SetActive(true);
					}
				}
			);
			_fullController.SetDepth(3100, 0);
		}

		while (!isLoadCancelled && _fullController == null)
		{
			yield return null;
		}
	}

	public void RemoveHimeImage()
	{
		if (_fullController != null)
		{
			TempHimeStatus targetHime = null;
			ITempQuestStatus tempQuestStatus = DataManager.GetQuestStatus();
			if (tempQuestStatus != null && tempQuestStatus.hime != null)
			{
				targetHime = tempQuestStatus.hime.Find((obj) => obj.himeStatus.id == _fullController.Work.HimeId);
			}
			
			// A princess found in the current quest status keeps her full image loaded; only the
			// game object is destroyed.
			if (targetHime == null)
			{
				_fullController.UnLoadFullImage();
			}

			if (_fullController.gameObject != null)
			{
				_fullController.gameObject.SetActive(false);
				Destroy(_fullController.gameObject);
			}

			_fullController = null;
		}
	}

	private void OnDestroy()
	{
		RemoveHimeImage();
	}
}
