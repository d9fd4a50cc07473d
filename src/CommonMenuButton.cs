/*
 * Base menu button. Awake clones the background prefab under this object and makes sure it has a
 * trigger BoxCollider. Initialize then colours and sizes that background and narrows the title to
 * fit. Subclasses share _bg and _title.
 */
using UnityEngine;

public class CommonMenuButton : TalsaRa.MonoBehaviourExtend
{
	[SerializeField]
	private CommonMenuButtonBackground _bgPrefab;
	protected CommonMenuButtonBackground _bg;

	[SerializeField]
	protected UILabel _title;

	public UIAnchor anchor
	{
		get
		{
			// The anchor is added only on first access, with runOnlyOnce turned off so it is not
			// limited to a single run.
			if (_anchor == null)
			{
				_anchor = gameObject.AddComponent<UIAnchor>();
				_anchor.runOnlyOnce = false;
			}
			return _anchor;
		}
	}private UIAnchor _anchor;
	public int fontSize
	{
		get { return _title.fontSize; }
		set { _title.fontSize = value; }
	}

	public Vector3 labelPosition
	{
		get { return _title.transform.localPosition; }
		set { _title.transform.localPosition = value;}
	}

	private void Awake()
	{
		_bg = Instantiate(_bgPrefab) as CommonMenuButtonBackground;
		_bg.MoveParentWithLocalTransform(gameObject);

		var box = GetComponent<BoxCollider>();
		if (box == null) 
		{
			box = gameObject.AddComponent<BoxCollider>();
		}

		box.isTrigger = true;
	}

	/// <summary>
	/// Uses the _bg created in Awake, so call it only after Awake has run.
	/// </summary>
	public virtual void Initialize(ColorType c, int w, int h)
	{
		_bg.SetColor(c);
		_bg.buttonWidth = w;
		_bg.buttonHeight = h;

		// Keeps a 14-unit margin, so w = 200 gives a 186-wide title.
		_title.width = w - 14;
		NGUITools.UpdateWidgetCollider(gameObject);
	}

	public void SetTitle(string title)
	{
		_title.text = title;
	}

	public enum ColorType
	{
		GREEN,
		BLUE,
		RED,
	}
}
