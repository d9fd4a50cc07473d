/*
 * A reusable view cell inside a ListDragArea. The area sets VirtualIndex: -1 hides the cell, and
 * any other index shows it and redraws it through UpdateCellView when the index changes. OnPress
 * records the press start; Update raises LongPressAction after 0.4 s if the pointer stayed near
 * the start, and OnClick raises ClickAction only if no long press or movement cancelled the press
 * and the area allows the click. Initialize must run first, because CellSize and the index setter
 * use the area.
 */
using UnityEngine;
using System;

namespace TalsaRa
{
public class ListRealCellBase : MonoBehaviourExtend
{
	public const float LONG_PRESS_TIME = 0.4f;
	public const float LONG_PRESS_DELTA_LENGTH = 5f;

	private Vector2 _cellSize;
	private int _virtualIndex;
	protected ListDragArea _dragArea;

	private bool _isClickOk;
	private bool _isLongPress;
	private float _pressStartTime;
	private Vector3 _pressStartPos = Vector3.zero;

	public virtual Vector2 CellSize
	{
		get { return new Vector2(_dragArea.CellWidth, _dragArea.CellHeight); }
	}

	public int VirtualIndex
	{
		get { return _virtualIndex; }
		set
		{
			if (value != -1)
			{
				gameObject.SetActive(true);
				if (_virtualIndex != value)
				{
					// Setting the same index again does not redraw; ForceUpdateCell redraws when
					// the data at that index changes.
					UpdateCellView(_dragArea.GetVirtualCell(value));
				}
			}
			else
			{
				gameObject.SetActive(false);
			}
			_virtualIndex = value;
		}
	}

	public Action<ListRealCellBase> ClickAction
	{
		get;
		set;
	}
	public Action<ListRealCellBase> LongPressAction
	{
		get;
		set;
	}

	//==============================================================================

	protected virtual void UpdateCellView(ListVirtualCellBase newCellData)
	{
		Debug.Log("Update Cell View");
	}

	public void ForceUpdateCell()
	{
		if (_virtualIndex < 0)
		{
			return;
		}
		UpdateCellView(_dragArea.GetVirtualCell(_virtualIndex));
	}

	public void Initialize(ListDragArea dragArea)
	{
		_dragArea = dragArea;
		// -1 marks "no data", so the first real index always differs and causes a redraw.
		_virtualIndex = -1;
		gameObject.SetActive(false);
	}

	void OnClick()
	{
		if (_isClickOk)
		{
			// The drag area can refuse the click, for example at the end of a drag.
			if (_dragArea != null && !_dragArea.IsClick())
			{
				return;
			}
			Debug.Log("ClickCell:" + _virtualIndex);
			if (ClickAction != null)
			{
				ClickAction(this);
			}
		}
		// Reset after every click, so each click needs a new press.
		_isClickOk = false;
	}

	public void OnPress(bool isPress)
	{
		if (isPress)
		{
			_isClickOk = true;
			_isLongPress = true;
			_pressStartPos = Input.mousePosition;
			_pressStartTime = Time.time;
		}
		else
		{
			_isLongPress = false;
			_pressStartTime = -1f;
		}
	}

	void Update()
	{
		if (_isLongPress)
		{
			int scaleRate = 1;
			// The movement limit is 5 on screens up to 960 high and 25 above that; for example, a
			// height of 1920 gives a ratio of 2, so the limit is 25.
			scaleRate = ((float)Screen.height / 960f > 1f)? 5 : 1;
			if (_isClickOk && Vector3.Distance(_pressStartPos, Input.mousePosition) < LONG_PRESS_DELTA_LENGTH * scaleRate)
			{
				if (Time.time - _pressStartTime > LONG_PRESS_TIME)
				{
					if (LongPressAction != null)
					{
						LongPressAction(this);
					}
					_isClickOk = false;
					_isLongPress = false;
				}
			}
			else
			{
				// Moving past the limit cancels both the click and the long press for this press,
				// because the long-press branch also needs _isClickOk.
				_isClickOk = false;
			}
		}
	}

	protected ListVirtualCellBase GetVirtualCell()
	{
		if (_dragArea != null)
		{
			return _dragArea.GetVirtualCell(VirtualIndex);
		}
		return null;
	}

	protected void SetCellArea(Vector3 center, Vector3 size)
	{
		BoxCollider box = (BoxCollider)collider;
		if (box == null)
		{
			// Uses the existing BoxCollider as the cell's hit area, or adds one if none is found.
			box = gameObject.AddComponent<BoxCollider>();
		}
		box.isTrigger = true;
		box.center = center;
		box.size = size;
	}
}
}
