/*
 * Offers buttons that run HomeSceneDefine.AutoDeckAlgorithm with one of several comparers.
 * OnConfirmStart loads the prefab, retargets every UIButtonMessage in it to this component and
 * registers OnClose for the back-cancel area through _window. Each button handler passes its
 * comparer to CloseWindowAndAutoDeck, which hands the resulting list to the callback stored by
 * SetUp and then closes the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfirmWindowAutoDeck : ConfirmWindow
{
    private System.Action<List<HimeWork>> _changeAction;

	/// <summary>
	/// 連射防止フラグ
	/// </summary>
	bool close = false;

    public enum SortType
    {
        TOTAL = 0,
        FIRE,
        WATER,
        WIND,
        LIGHT,
    }

	/// <summary>
	/// Must be assigned before the window starts, because OnConfirmStart calls SetBackCancelArea on
	/// it without a null check.
	/// </summary>
	public ConfirmWindowAutoDeck _window
	{
		get; set;
	}

    protected override void OnConfirmStart()
    {
		var obj = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowAutoDeck"));
		GameUtility.InitializeLocalTransform(_mainObject, obj);
		obj.GetComponent<UIAnchor>().container = windowSprite.gameObject;

		// Only the target is changed here; the function names each button calls come from the
		// prefab.
		foreach (UIButtonMessage button in obj.GetComponentsInChildren<UIButtonMessage>())
		{
			button.target = gameObject;
		}
		size = new Vector2(540f, 720f);
		yoffset = 0.0f;
		_window.SetBackCancelArea(gameObject, "OnClose");
    }

    public void SetUp(System.Action<List<HimeWork>> changeAction)
    {
        _changeAction = changeAction;
    }

    private void OnClose()
    {
		SoundManager.PlaySE ("Common", "back", false);
		Close();
    }

	private void OnTotal()
	{
		CloseWindowAndAutoDeck(new HomeSceneDefine.ParameterCompare());
	}

	private void OnFire()
	{
        CloseWindowAndAutoDeck(new HomeSceneDefine.ParameterCompareFire());
	}

	private void OnWater()
	{
        CloseWindowAndAutoDeck(new HomeSceneDefine.ParameterCompareWater());
	}

	private void OnWind()
	{
        CloseWindowAndAutoDeck(new HomeSceneDefine.ParameterCompareWind());
	}

	private void OnLight()
	{
        CloseWindowAndAutoDeck(new HomeSceneDefine.ParameterCompareLight());
	}

	private void OnDark()
	{
        CloseWindowAndAutoDeck(new HomeSceneDefine.ParameterCompareDark());
	}

    /// <summary>
    /// The close flag makes this return at once on later taps, so the algorithm and the callback
    /// run at most once per window even if several buttons are pressed quickly.
    /// </summary>
    private void CloseWindowAndAutoDeck( HomeSceneDefine.ParameterCompare compare )
    {
        if (close)
            return;

		SoundManager.PlaySE ("Common", "decision", false);
        List<HimeWork> result = HomeSceneDefine.AutoDeckAlgorithm(compare);
		if (_changeAction != null) 
		{
            _changeAction(result);
		}
		Close();
		close = true;
    }

}
