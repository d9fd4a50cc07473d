/*
 * Scrolls a small pool of real cell objects along one axis and reuses them to show a longer
 * virtual list. Cells are kept as a linked list of lines of up to MaxPerLine cells each. AddCell
 * fills those lines, and Initialize assigns virtual indices from a row chosen by a scroll rate and
 * lays the cells out. UpdateList turns input from the settings object into a scroll offset with
 * edge resistance, inertia and spring-back, then calls UpdateContents, which moves a line from one
 * end to the other when the opposite end comes fully into view. SetDragArea must be called before
 * any layout or scrolling method, since they all read the drag area.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace TalsaRa
{
public class ListDragObject : MonoBehaviourExtend
{
    public enum ScrollDirection
    {
        HORIZONTAL,
        VERTICAL,
    }

	/// <summary>
	/// Lines of real cells in display order; UpdateContents moves existing nodes between the two
	/// ends instead of creating new ones.
	/// </summary>
	protected LinkedList<List<ListRealCellBase>> _cellContents;

	private ListDragArea _dragArea;

	/// <summary>
	/// edgeStart and edgeEnd bound this object's local position on the scroll axis; dragging is
	/// allowed only while edgeStart &lt;= edgeEnd (CheckEnableDrag).
	/// </summary>
	public float edgeStart;
	public float edgeEnd;

	private bool _dragEnable;
	/// <summary>
	/// Kept between updates so that after release it keeps moving the list and decays, which gives
	/// inertia.
	/// </summary>
	private float _scrollOffset;

	private float _margin1;
	private int _count1;
	private int _count2;

	/// <summary>
	/// Spring started when a release would carry the list past an edge; a new drag step or
	/// Initialize disables it.
	/// </summary>
	private SpringPosition _scrollSpring;

	public bool scrollEnable
	{
		get;
		set;
	}
	public bool IsScrollMove
	{
		get;
        private set;
	}
    /// <summary>
    /// Set on the first down frame, and cleared by a long enough press that moves far enough, by
    /// scrolling above the threshold, or by a press that starts outside the hit area.
    /// </summary>
    public bool IsClickEnable
    {
        get;
        private set;
    }

	public int activeCellCount
	{
		get;
		private set;
	}

	private ListDragObjectSettingBase _settings;

	private Vector2 _inputFirstPosition;

	//==============================================================================

    void Awake()
    {
        if (_cellContents == null)
		{
			_cellContents = new LinkedList<List<ListRealCellBase>>();
		}

		scrollEnable = false;
		IsScrollMove = false;
        IsClickEnable = false;
		_dragEnable = false;
        // Scrolling stays off until Initialize, so until then UpdateList only calls
        // UpdateContents.
        _settings = new ListDragObjectSetting();
    }
	void Start()
	{
	}
	public void SetDragArea(ListDragArea dragArea)
	{
		_dragArea = dragArea;
	}
    public LinkedList<List<ListRealCellBase>> GetCellContents()
    {
        return _cellContents;
    }

	/// <summary>
	/// Places each line at slot lineCount, counting from index, with its cells centred: w starts at
	/// -(MaxPerLine-1)/2, so MaxPerLine 3 gives offsets -1, 0 and 1 cell widths. Vertical lists
	/// step rows down by CellHeight, and horizontal lists step columns right by CellWidth; z is
	/// kept.
	/// </summary>
	public void UpdateCellPosition(int index)
	{
		int lineCount = index;
		foreach (var line in _cellContents)
		{
			float w = _dragArea.MaxPerLine * -0.5f + 0.5f;
			foreach (var cell in line)
			{
				Transform tr = cell.transform;
				float z = tr.localPosition.z;
					
				if (_dragArea.ScrollDirection == ScrollDirection.VERTICAL)
				{
					tr.localPosition = new Vector3(_dragArea.CellWidth * w, -_dragArea.CellHeight * lineCount, z);
				}
				else
				{
					tr.localPosition = new Vector3(_dragArea.CellWidth * lineCount, -_dragArea.CellHeight * w, z);
				}
				w++;
			}
			lineCount++;
		}
	}
	public void UpdateList()
	{
        if (_cellContents == null || _cellContents.Count == 0)
		{
			return;
		}
		// スクロール可能な状態か
		if (scrollEnable)
		{
			// 座標(DragObject)の更新
			float pos = (_dragArea.ScrollDirection == ScrollDirection.VERTICAL)? transform.localPosition.y : transform.localPosition.x;

            // 入力位置取得
			if (_settings.inputDown)
			{
				// On the first down frame, decide whether this press drags at all (only if it
				// starts in the hit area), and keep its start point for the click distance test.
				if (_settings.inputFirstDown)
				{
                    if (_dragArea.CheckPointInHitArea(_settings.inputPosition))
					{
						_dragEnable = true;
                        _inputFirstPosition = _settings.inputPosition;
					}
					else
					{
						_dragEnable = false;
					}
                    IsClickEnable = true;
				}

                if (_dragEnable)
				{
					Vector2 mInput = _settings.inputPosition;

                    float sqrDistance = (mInput - _inputFirstPosition).sqrMagnitude;
                    int scaleRate = 1;
                    // On screens taller than 960 pixels the click threshold is five times larger;
                    // the squared distance is compared with clickDistance times that rate, and the
                    // click is only cancelled once InputManager.pressTime exceeds 1.
                    scaleRate = ((float)Screen.height / 960f > 1f)? 5 : 1;
                    if (IsClickEnable && sqrDistance > _settings.clickDistance * scaleRate && InputManager.pressTime > 1.0f)
                    {
                        IsClickEnable = false;
                    }

					_scrollOffset = (_dragArea.ScrollDirection == ScrollDirection.VERTICAL)? _settings.inputDelta.y: _settings.inputDelta.x;
					IsScrollMove = true;
					// Past either edge the drag delta is scaled by edgeOffsetScale, so the list
					// resists being pulled further out.
					if ((pos < edgeStart || pos > edgeEnd))
					{
						_scrollOffset *= _settings.edgeOffsetScale;
					}
						
					if (_scrollSpring != null)
					{
						_scrollSpring.enabled = false;
					}
					
					// Input outside DragRect moves nothing in this update.
					if (!CheckInOfDragArea(mInput))
					{
						_scrollOffset = 0f;
					}
				}
				else
				{
					_scrollOffset = 0f;
                    IsClickEnable = false;
				}
			}
			else
			{
				IsScrollMove = false;
                if (CheckEnableDrag())
				{
					// After release, if the coasting offset would cross an edge, a spring pulls
					// the object back to that edge and the offset is halved; otherwise the offset
					// shrinks by dampenScale on each update.
					if (pos + _scrollOffset < edgeStart)
					{
						_scrollSpring = SpringPosition.Begin(gameObject, (_dragArea.ScrollDirection == ScrollDirection.VERTICAL)? new Vector3(0f, edgeStart, 0f): new Vector3(edgeStart, 0f, 0f), _settings.springPower);
						_scrollOffset *= 0.5f;
					}
					else if (pos + _scrollOffset > edgeEnd)
					{
						_scrollSpring = SpringPosition.Begin(gameObject, (_dragArea.ScrollDirection == ScrollDirection.VERTICAL)? new Vector3(0f, edgeEnd, 0f): new Vector3(edgeEnd, 0f, 0f), _settings.springPower);
						_scrollOffset *= 0.5f;
					}
					else
					{
						_scrollOffset *= _settings.dampenScale;
					}
				}
			}
			
			if (!CheckEnableDrag())
			{
				_scrollOffset = 0f;
			}
			else
			{
                int scaleRate = 1;
                scaleRate = ((float)Screen.height / 960f > 1f)? 5 : 1;
                // Offsets under 1 unit (5 on screens taller than 960) stop the motion; larger ones
                // mean the list is moving, so no click is reported.
                if (Mathf.Abs(_scrollOffset) < 1f * scaleRate)
				{
					_scrollOffset = 0f;
				}
				else
				{
					IsClickEnable = false;
				}
			}			
			
			// 座標の変更を適用
			pos += _scrollOffset;
			// Only the scroll axis coordinate is replaced; the other axis and z stay as they were.
			Vector3 delta = transform.localPosition;
			if (_dragArea.ScrollDirection == ScrollDirection.VERTICAL)
			{
				delta.y = pos;
			}
			else
			{
				delta.x = pos;
			}
			transform.localPosition = delta;
			// ここまで
		}
		UpdateContents();
	}
	/// <summary>
	/// scrollRate maps linearly onto edgeStart..edgeEnd: edges 0 and 400 with rate 0.25 give 100.
	/// </summary>
	public void SetDragObjectPosition(float scrollRate)
	{
		if (CheckEnableDrag())
		{
			if (_dragArea.ScrollDirection == ScrollDirection.VERTICAL)
			{
				SetLocalPositionY(edgeStart + (edgeEnd - edgeStart) * scrollRate);
			}
			else
			{
				Vector3 lp = transform.localPosition;
				lp.x = edgeStart + (edgeEnd - edgeStart) * scrollRate;
				transform.localPosition = lp;
			}
		}
	}

	public float GetDragObjectPosition()
	{
        if (CheckEnableDrag())
		{
			float pos = (_dragArea.ScrollDirection == ScrollDirection.VERTICAL)? transform.localPosition.y : transform.localPosition.x;
			// Inverse of SetDragObjectPosition: position 100 between edges 0 and 400 gives 0.25.
			return (pos - edgeStart) / (edgeEnd - edgeStart);
		}
		else
		{
			return 0f;
		}
	}

	public bool CheckEnableDrag()
	{
		return (edgeStart - edgeEnd) <= 0f;
	}

	public void Initialize(float scrollRate)
	{
		foreach(var item in _cellContents)
		{
			// Every line must hold exactly MaxPerLine cells, because index assignment and
			// UpdateContents pair cells column by column.
			if (item.Count != _dragArea.MaxPerLine)
			{
				Debug.LogError("DragObject: RealCellSize invalid size (equal MaxPerLine)");
                return;
			}
        }

        if (_scrollSpring != null)
        {
            _scrollSpring.enabled = false;
        }

		int index = 0;

        // Rounds the virtual row count up: 10 cells with MaxPerLine 3 give 3 + 1 = 4 rows. With
        // onePageRowCount 2, belowHeight is 2, and scrollRate 0.5 gives startRow 1, so the first
        // real cell gets virtual index 3.
        var height = _dragArea.GetVirtualCellCount() / _dragArea.MaxPerLine + ((_dragArea.GetVirtualCellCount() % _dragArea.MaxPerLine != 0) ? 1 : 0);
        var belowHeight = height - _dragArea.onePageRowCount;
        if (belowHeight < 0) { belowHeight = 0; }
        var startRow = Mathf.Clamp( Mathf.RoundToInt( belowHeight * scrollRate), 0, belowHeight);
		
		index = startRow * _dragArea.MaxPerLine;

		foreach (var line in _cellContents)
		{
			foreach (var cell in line)
			{
				// Cells past the last virtual item get -1, which UpdateContents treats as empty.
				if (index > _dragArea.GetVirtualCellCount() - 1)
				{
					cell.VirtualIndex = -1;
				}
				else
				{
					cell.VirtualIndex = index;
					index++;
				}
			}
		}

        // The object returns to edgeStart while the cells are laid out from startRow, so the
        // scroll position is carried by the cell layout.
        if (_dragArea.ScrollDirection == ScrollDirection.VERTICAL)
        {
            transform.localPosition = new Vector3( 0f, edgeStart, 0f );
        }
        else
        {
            transform.localPosition = new Vector3( edgeStart, 0f, 0f );
        }
		
		scrollEnable = true;

		UpdateCellPosition(startRow);
	}

	public void ForceUpdateRealCell()
	{
		foreach(List<ListRealCellBase> line in _cellContents)
		{
			foreach(ListRealCellBase cell in line)
			{
				cell.ForceUpdateCell();
			}
		}
	}

	public void UpdateContents()
	{
		bool isCellTop = false;
		bool isCellEnd = false;

		float pos = (_dragArea.ScrollDirection == ScrollDirection.HORIZONTAL)? transform.localPosition.x : transform.localPosition.y;
		float adjast = (_dragArea.ScrollDirection == ScrollDirection.HORIZONTAL)? _dragArea.CellWidth * 0.5f : _dragArea.CellHeight * 0.5f;

		// No recycling happens within half a cell of either edge, so lines are not moved while the
		// list sits at or past its ends.
		if (pos < edgeStart + adjast || pos > edgeEnd - adjast)
		{
			return;
		}

		// 先頭行が見えているか
		foreach (ListRealCellBase cell in _cellContents.First.Value)
		{
			if (CheckInOfView(cell))
			{
				isCellTop = true;
				break;
			}
		}

		// 末尾行が見えているか
		foreach (ListRealCellBase cell in _cellContents.Last.Value)
		{
			if (CheckInOfView(cell))
			{
				isCellEnd = true;
				break;
			}
		}
		// ここまで

		if (isCellTop)
		{
			// When the first line is fully visible, the last line moves to the front: each cell
			// takes the index one line before its counterpart and is placed next to it. Cells
			// whose index would be negative keep their old index and position. At most one line
			// moves per call.
			LinkedListNode<List<ListRealCellBase>> lastContent = _cellContents.Last;
			List<ListRealCellBase> firstContent = _cellContents.First.Value;
			for (int i=0; i<lastContent.Value.Count; i++)
			{
				int index = firstContent[i].VirtualIndex - _dragArea.MaxPerLine;
				// 仮想IDなし
				if (index < 0)
				{
					continue;
				}
				// 座標設定
				Vector3 pos2 = firstContent[i].transform.localPosition;
				if (_dragArea.ScrollDirection == ScrollDirection.HORIZONTAL)
				{
					pos2.x -= lastContent.Value[i].CellSize.x * 0.5f + firstContent[i].CellSize.x * 0.5f;
				}
				else
				{
					pos2.y += lastContent.Value[i].CellSize.y * 0.5f + firstContent[i].CellSize.y * 0.5f;
				}
				lastContent.Value[i].transform.localPosition = pos2;
				// 仮想ID付与
				lastContent.Value[i].VirtualIndex = index;
				// ここまで
			}
			_cellContents.RemoveLast();
			_cellContents.AddFirst(lastContent);
		}
		else if (isCellEnd)
		{
			LinkedListNode<List<ListRealCellBase>> firstConetnt = _cellContents.First;
			List<ListRealCellBase> lastConetnt = _cellContents.Last.Value;
			for (int i=0; i<firstConetnt.Value.Count; i++)
			{
				// Mirror case: the first line moves behind the last and indices advance by
				// MaxPerLine; a cell is skipped if its counterpart is empty or the new index
				// passes the virtual count.
				int index = lastConetnt[i].VirtualIndex + _dragArea.MaxPerLine;
				// 空行
				if (lastConetnt[i].VirtualIndex < 0 ||
				    index > _dragArea.GetVirtualCellCount()- 1)
				{
					continue;
				}
				// 座標設定
				Vector3 pos2 = lastConetnt[i].transform.localPosition;
				if (_dragArea.ScrollDirection == ScrollDirection.HORIZONTAL)
				{
					pos2.x += firstConetnt.Value[i].CellSize.x * 0.5f + lastConetnt[i].CellSize.x * 0.5f;
				}
				else
				{
					pos2.y -= firstConetnt.Value[i].CellSize.y * 0.5f + lastConetnt[i].CellSize.y * 0.5f;
				}
				firstConetnt.Value[i].transform.localPosition = pos2;
				// 仮想ID付与
				firstConetnt.Value[i].VirtualIndex = index;
				// ここまで
			}
			_cellContents.RemoveFirst();
			_cellContents.AddLast(firstConetnt);
		}
	}

	// 表示範囲内に存在するか
	public bool CheckInOfView(ListRealCellBase cell)
	{
		// A cell counts as visible only when both corners (centre plus and minus half CellSize,
		// offset by this object's position) lie inside ViewRect.
		Vector2 pos = transform.localPosition + cell.transform.localPosition;
		Vector2 size = cell.CellSize;

		return (_dragArea.ViewRect.Contains(pos + size * 0.5f) && _dragArea.ViewRect.Contains(pos + size * -0.5f));
    }

    private bool CheckInOfDragArea(Vector2 pos)
    {
        return _dragArea.DragRect.Contains(pos);
    }

	public void AddCell(ListRealCellBase cell)
	{
		AddChildWithLocalTransform(cell.gameObject);
		
		cell.Initialize(_dragArea);

		// Fills the last line up to MaxPerLine before starting a new one: MaxPerLine 2 and five
		// cells give lines of 2, 2 and 1.
		if (_cellContents.Count > 0 && _cellContents.Last.Value.Count < _dragArea.MaxPerLine)
		{
			_cellContents.Last.Value.Add(cell);
		}
		else
		{
			List<ListRealCellBase> v = new List<ListRealCellBase>();
			v.Add(cell);
			_cellContents.AddLast(v);
		}
	}
    public void ListClear()
    {
        ListClear(true);
    }
    /// <summary>
    /// With isDestroy false the cell objects stay alive and only the lists are emptied.
    /// </summary>
    public void ListClear(bool isDestroy)
    {
        if (_cellContents == null) return;

        foreach(var line in _cellContents)
        {
            if (isDestroy)
            {
                foreach(var cell in line)
                {
                    Destroy(cell.gameObject);
                }
            }
            line.Clear();
        }
        _cellContents.Clear();
    }

    public bool IsClickCurrentFrame()
    {
        return IsClickEnable;
    }
}
}
