/*
 * Draws a scroll bar from a front sprite and a back sprite. Callers set posRate and scaleRate; a
 * changed value marks the bar dirty, and the next Update resizes and moves the front bar once.
 * When the front bar fills the whole length (nothing to scroll), Update keeps the panel alpha at
 * 0. SetShow and SetHide fade the alpha with HOTween only when scrolling is possible.
 */
using UnityEngine;

namespace TalsaRa
{
public class ListScrollBar : MonoBehaviour
{
	public UISprite scrollBarFront;
	public UISprite scrollBarBack;

	public int scrollBaseLength;

	public float scrollBasePos;

	private bool _changed;

	private float _posRate;
	public float posRate
	{
		get { return _posRate; }
		set 
		{
			// Only a different value marks the bar for redraw; setting the same value again does
			// nothing.
			if (!_posRate.Equals(value))
			{
				_changed = true;
			}
			_posRate = value;
		}
	}
	private float _scaleRate;
	public float scaleRate
	{
		get { return _scaleRate; }
		set
		{
			if (!_scaleRate.Equals(value))
			{
				_changed = true;
			}
			_scaleRate = value;
		}
	}

    private UIPanel _panel;
    private UIAnchor _anchor;
    public UIAnchor Anchor
    {
        get
        {
            // The lookup runs on every access, and a UIAnchor is added if none exists.
            _anchor = GetComponent<UIAnchor>();
            if (_anchor == null)
            {
                _anchor = gameObject.AddComponent<UIAnchor>();
            }
            return _anchor;
        }
    }

    void	Awake()
    {
        _panel = GetComponent<UIPanel>();
    }

	void 	Update ()
    {
		// アサインチェック
        if (scrollBarFront == null || scrollBarBack == null || float.IsNaN(posRate))
        {
            // Returning early here skips the reset of _changed, so a pending redraw still happens
            // once the values are valid.
            return;
        }

		if ( _changed )
		{
			int height = scrollBarFront.height;
			Vector3 pos = scrollBarFront.transform.localPosition;

			// バーの座標制御
			height = (int)( scrollBaseLength*Mathf.Clamp( scaleRate, 0.01f, 1.0f ) );
			pos.y = scrollBasePos - (scrollBaseLength-height)*posRate;
			scrollBarFront.height = height;
			scrollBarFront.transform.localPosition = pos;

			height = scrollBaseLength;
			scrollBarBack.height = scrollBaseLength;
		}

		// This uses the height just set, so whenever everything fits, the panel alpha is forced to
		// 0 every frame.
		if (!IsDrag())
		{
			_panel.alpha = 0.0f;
		}

		_changed = false;
	}

	public void SetHide()
	{
		if (IsDrag())
		{
			// When scrolling is not possible, nothing is tweened, and Update keeps the panel
			// hidden.
			Holoville.HOTween.HOTween.To(_panel, 0.3f, new Holoville.HOTween.TweenParms().Prop("alpha", 0.0f));
		}
	}

	public void SetHide(float duration, float delay)
	{
		if (IsDrag())
		{
			Holoville.HOTween.HOTween.To(_panel, duration, new Holoville.HOTween.TweenParms().Prop("alpha", 0.0f).Delay(delay));
		}
	}

    public void SetShow()
	{
		if (IsDrag())
		{
			Holoville.HOTween.HOTween.To(_panel, 0.3f, new Holoville.HOTween.TweenParms().Prop("alpha", 1.0f));
		}
	}

	public void SetShow(float duration, float delay)
	{
		if (IsDrag())
		{
			Holoville.HOTween.HOTween.To(_panel, duration, new Holoville.HOTween.TweenParms().Prop("alpha", 1.0f).Delay(delay));
		}
	}


    private bool IsDrag()
    {
        // A front bar as long as the track means the content fits; a length of 0 means the bar has
        // not been set up.
        if (scrollBaseLength == scrollBarFront.height || scrollBaseLength == 0)
        {
            return false;
        }
        return true;
    }

	void	OnEnable()
	{
		if (scrollBarFront != null)
		{
			scrollBarFront.enabled = true;
		}
		if (scrollBarBack != null)
		{
			scrollBarBack.enabled = true;
		}
    }
    void OnDisable()
    {
		if (scrollBarFront != null)
		{
			scrollBarFront.enabled = false;
		}
		if (scrollBarBack != null)
		{
			scrollBarBack.enabled = false;
		}
	}
}
}
