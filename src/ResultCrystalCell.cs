/*
 * Shows one reward crystal slot. SetCrystalData stores the crystal type, princess status and new
 * flag. Start then shows the crystal sprite named after the type, and FlashAnimation spawns a
 * flash effect and a princess icon that fades in. SetClickAction wires that icon's tap and long
 * press, while Start, FlashAnimation and SetClickAction treat a null HimeStatus as an empty slot.
 */
using UnityEngine;
using System.Collections;

public class ResultCrystalCell : MonoBehaviour
{
	[SerializeField] GameObject _flashEffectPrefab = null;
	[SerializeField] UISprite _crystalSprite = null;

	GameObject _flashObject = null;

	public GameDefine.ItemVisualType VisualType { get; private set; }
	public IUserHimeStatus HimeStatus { get; private set; }
	public bool IsNew { get; private set; }

	PrincessIconController _icon = null;
	
	void Start()
	{
		if (HimeStatus == null)
		{
			_crystalSprite.enabled = false;
		}
		else
		{
			_crystalSprite.enabled = true;
			// The sprite name is built from the visual type's enum name.
			_crystalSprite.spriteName = string.Format("icon_crystal_{0}", VisualType);
		}
	}
	
	void Update()
	{
	}
	
	public IEnumerator FlashAnimation()
	{
		if (HimeStatus == null) yield break;

		_flashObject = (GameObject)Instantiate(_flashEffectPrefab);
		SoundManager.PlaySE("Gacha", GameDefine.GetSENameByCrystalType(VisualType));

		GameUtility.InitializeLocalTransform(gameObject, _flashObject);
		_flashObject.transform.localPosition = new Vector3(0, 0, -10f);

		_icon = PrincessIconController.CreateFull(gameObject, new HimeWork(HimeStatus), PrincessIconController.IconMode.LV, true);
		_icon.transform.localPosition = new Vector3(0, 0, -1f);
		_icon.SetDepth(1);
		_icon.SetPrincessImageColor(new Color(1f, 1f, 1f, 0f));
		
		// The crystal stays visible for 0.5 s under the flash before it hides.
		yield return new WaitForSeconds(0.5f);
		_crystalSprite.enabled = false;

		// The icon fades from transparent to white over 0.5 s. The coroutine then keeps waiting
		// until _flashObject is destroyed, for example by RemoveFlash.
		Holoville.HOTween.HOTween.To(_icon.Image, 0.5f,
		                             new Holoville.HOTween.TweenParms().Prop("color", Color.white));

		while (_flashObject != null) yield return 0;
	}

	/// <summary>
	/// FlashAnimation must run first, because _icon is created there.
	/// </summary>
	public void SetClickAction()
	{
		if(HimeStatus == null) return;

		_icon.ClickAction = (cell) => {
			HomeSceneManager mgr = NGUITools.FindInParents<HomeSceneManager>(gameObject);
			mgr.SwitchHimeInformation(cell.Work);
		};
		// A long press does the same thing as a tap and opens the princess information.
		_icon.LongPressAction = _icon.ClickAction;
	}
	
	public void RemoveFlash()
	{
		if (_flashObject != null)
		{
			Destroy(_flashObject.gameObject);
		}
	}

	/// <summary>
	/// Call this before Start runs, because Start reads these values only once to choose the
	/// sprite.
	/// </summary>
	public void SetCrystalData(GameDefine.ItemVisualType visual, IUserHimeStatus hime, bool isNew)
	{
		VisualType = visual;
		HimeStatus = hime;
		IsNew = isNew;
	}
}
