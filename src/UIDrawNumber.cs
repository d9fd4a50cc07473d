/*
 * Shows an integer as a row of NGUI sprites from one atlas, one child sprite per digit, where the
 * sprite for digit d is named by appending d to _numberSpriteName. Start builds the children,
 * either one (auto size) or a fixed _digit count. UpdateNumberSprite, called from Start and from
 * Update whenever the number changes or SetBeforeImage forces it, assigns names and positions.
 * Slot 0 holds the ones digit at the rightmost x, and extra images queued by SetBeforeImage sit in
 * the slots left of the digits. The color, alpha and depth setters push straight to every child,
 * and blink coroutines and HOTween sequences animate the same list.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// UIのスプライトを使って数値を表示するスクリプト
/// </summary>
[AddComponentMenu("NGUI/Extend/Draw Number")]
public class UIDrawNumber : MonoBehaviour
{
	public enum Align
	{
		Left,
		Right,
		Center,
	}

	public int _number = 0;
	public UIAtlas _atlas = null;
	public string _numberSpriteName;
	public Align _align;

	/// <summary>
	/// Sprite names drawn in the slots after the last digit slot; null means none, and the count
	/// widens the auto-sized slot total.
	/// </summary>
	private List<string> _beforeImage;
	private List<UISprite> _numberObjects;

	/// <summary>
	/// Starts at int.MinValue so the first Update comparison redraws for any other number.
	/// </summary>
	private int _prevNumber = int.MinValue;
	[SerializeField]
	private int _digit = -1;
	public int _depth = 0;

	public float _margin = 10.0f;
	public float _numberScale = 1.0f;
	private Color _color = Color.white;
	private float _alpha = 1.0f;

	/// <summary>
	/// Vertical targets for MotionNumber; MOVE_TOP is also the initial upward jump.
	/// </summary>
	private float MOVE_TOP = 15.0f;
	private float MOVE_BOTTOM = -10.0f;

	/// <summary>
	/// Set by SetBeforeImage so Update redraws even when the number is unchanged.
	/// </summary>
	private bool _needUpdate;

	/// <summary>
	/// Set in Start; from then on Digit ignores new values.
	/// </summary>
	private bool _isStart;

	public int Number { get { return _number; } set { _number = value; } }

	public Color color
	{
		get
		{
			return _color;
		}
		set
		{
			_color = value;
			if(_numberObjects != null)
			{
				foreach(var num in _numberObjects)
				{
					num.color = _color;
				}
			}
		}
	}

	public float alpha
	{
		get
		{
			return _alpha;
		}
		set
		{
			_alpha = value;
			if(_numberObjects != null)
			{
				foreach(var num in _numberObjects)
				{
					num.alpha = _alpha;
				}
			}
		}
	}

	public void NoneNumber(string imgName)
	{
		// Runs as a coroutine because the sprite list only exists after Start, so it polls once
		// per frame until it does.
		StartCoroutine("_NoneNumber", imgName);
	}

	private IEnumerator _NoneNumber(string imgName)
	{
		bool isLoop = true;
		while(isLoop)
		{
			yield return null;
			
			// Before Start has built the list, the number is zeroed and the check repeats next
			// frame.
			if (_numberObjects == null || _numberObjects.Count <= 0)
			{
				_number = 0;
			}
			else
			{
				_numberObjects[0].spriteName = imgName;
				_numberObjects[0].MakePixelPerfect();
				// With several slots, the single image is moved to x = 11 and every other slot is
				// hidden; the coroutine then ends.
				if(_numberObjects.Count>1)
				{
					Vector3 pos = _numberObjects[0].transform.localPosition;
					pos.x = 11.0f;
					_numberObjects[0].transform.localPosition = pos;
					for(int i = 1; i < _numberObjects.Count; i++)
					{
						_numberObjects[i].enabled = false;
					}
				}
				isLoop = false;
				StopCoroutine("_NoneNumber");
			}
		}
	}

	/// <summary>
	/// Calling this twice with the same name adds two slots.
	/// </summary>
	public void SetBeforeImage(string imgName)
	{
		if (_beforeImage == null)
		{
			_beforeImage = new List<string>();
		}
		_beforeImage.Add(imgName);

		_needUpdate = true;
	}

	public void CleanBeforeImage()
	{
		if (_beforeImage == null)
		{
			return;
		}

		// Matches by current sprite name, so every child showing one of the queued names is
		// removed from the list and destroyed.
		List<UISprite> boomerang = _numberObjects.FindAll(item => _beforeImage.Contains(item.spriteName));
		foreach (UISprite item in boomerang)
		{
			_numberObjects.Remove(item);
			NGUITools.Destroy(item.gameObject);
		}

		_beforeImage = null;
	}

	public int Digit
	{
		get
		{
			return _digit;
		}
		//インスタンス化後は桁数を変更することはできない
		set
		{
			if (_isStart == true)
			{
				DebugManager.DrawDebugMessageBox("DrawNumber : already started!! so can't change digit", 4.0f);
				return;
			}
			_digit = value;
		}
	}

	/// <summary>
	/// Setting Depth before Start only stores the value; AddNumberObject applies it to each new
	/// child.
	/// </summary>
	public int Depth { get { return _depth; } set { _depth = value; if (_numberObjects == null) return; foreach (var item in _numberObjects) item.depth = _depth; } }

	/// <summary>
	/// Toggling this alone does not redraw, since Update only watches the number and _needUpdate.
	/// </summary>
	public bool IsDraw { get; set; }

	//インスタンス化時
	void Awake()
	{
		IsDraw = true;
	}

	//初期化時
	void Start()
	{
		_isStart = true;

		// Without an atlas or base sprite name nothing can be drawn, so the whole GameObject is
		// destroyed.
		if (_atlas == null || string.IsNullOrEmpty(_numberSpriteName))
		{
			DebugManager.DrawDebugMessageBox("DrawNumber : not initialized", 4.0f);
			UnityEngine.Object.Destroy(gameObject);
			return;
		}

		_numberObjects = new List<UISprite>();

		if(_digit == -1)//自動桁数計算
		{
			AddNumberObject();
		}
		else
		{
			for (int d = 0; d < _digit; d++)
			{
				AddNumberObject();
			}
		}

		foreach (var item in _numberObjects)
		{
			item.color = _color;
		}

		// Draws immediately so the number appears on the first frame.
		UpdateNumberSprite();

	}

	//毎フレーム
	void Update()
	{
		if (_number != _prevNumber || _needUpdate)
		{
			UpdateNumberSprite();
			_needUpdate = false;
		}

		_prevNumber = _number;
	}

	//数値を更新
	private void UpdateNumberSprite()
	{
		string numString;
		int digit;
		int correction = _beforeImage == null ? 0 : _beforeImage.Count;

		if( _number < 0 )
		{
			Debug.LogWarning( "DrawNumber : minus number!" );
		}

		//表示桁数の取得
		if (_digit == -1)
		{
			numString = _number.ToString();
			// Example: 1234 with one queued image gives digit 5, so children are added until five
			// exist; children are never removed when the number shrinks.
			digit = numString.Length + correction;

			if (digit > _numberObjects.Count)
			{
				while (digit != _numberObjects.Count)
				{
					AddNumberObject();
				}
			}
		}
		else
		{
			// In this mode numString is used only for its length when placing extra images.
			numString = GameUtility.ConvertID2String(_number, _digit);
			digit = _digit;
		}

		// Working copy; each digit slot peels the lowest decimal digit off it.
		int number = _number;
		//桁ごとにスプライトを更新
		for (int i = 0; i < _numberObjects.Count; i++)
		{
			_numberObjects[i].color = _color;

			if (!IsDraw)
			{
				_numberObjects[i].enabled = false;
				continue;
			}

			// オプション画像
			if (_beforeImage != null && (i - numString.Length) > -1)
			{
				// Example in auto mode: 42 with one queued image gives digit 3, so slot 2 shows
				// the image and any higher slot is hidden.
				if (i >= digit)
				{
					_numberObjects[i].enabled = false;
				}
				else
				{
					_numberObjects[i].enabled = true;
					_numberObjects[i].spriteName = _beforeImage[i - numString.Length];
				}
			}
			//0の時は1桁目のみ表示
			else if( i != 0 && number == 0 )
			{
				//_digit指定時は表示桁は指定通りに(先頭桁0も表示)
				if (_digit == -1 && digit > 0)
				{
					_numberObjects[i].enabled = false;
				}
				else
				{
					_numberObjects[i].enabled = true;
					_numberObjects[i].spriteName = _numberSpriteName + 0;
				}
			}
			else
			{
				_numberObjects[i].enabled = true;
				// Example: 307 puts 7 in slot 0, 0 in slot 1 (working copy is 30, not zero) and 3
				// in slot 2.
				_numberObjects[i].spriteName = _numberSpriteName + number % 10;
				number /= 10;
			}

			//必要なxの幅を計算
			float baseAlign = 0;

			switch (_align)
			{
				case Align.Right:
					// Left leaves slots at positive x; Right shifts so the row ends at x = 0;
					// Center with four digits and margin 10 places slot 0 at 15 and slot 3 at -15.
					baseAlign = -digit * _margin;
					break;
				case Align.Center:
					baseAlign = -digit * 0.5f * _margin;
					break;
			}

			Vector3 newpos = _numberObjects[i].transform.localPosition;
			newpos.x = _margin * (digit - i - 0.5f) + baseAlign;
			_numberObjects[i].transform.localPosition = newpos;

			_numberObjects[i].MakePixelPerfect();
			// _numberScale multiplies whatever scale MakePixelPerfect left on the child.
			_numberObjects[i].transform.localScale *= _numberScale; 
		}
	}

	//数値を表示するobjを作成(更新する時はUpdateNumberSpriteを呼ぶこと)
	private void AddNumberObject()
	{
		// The child starts disabled with no sprite name; UpdateNumberSprite enables it and names
		// it.
		GameObject skin = new GameObject("digit" + _numberObjects.Count);
		skin.layer = 8;
		GameUtility.InitializeLocalTransform(gameObject, skin);

		UISprite sprScore = skin.AddComponent<UISprite>();
		sprScore.color = _color;
		sprScore.enabled = false;
		sprScore.atlas = _atlas;
		sprScore.depth = _depth;

		_numberObjects.Add(sprScore);
	}

	/// <summary>
	/// 数値のアニメーション(移動のみ)
	/// </summary>
	/// <param name="callBack">終わった時に処理(これしか受け取ってくれない)</param>
	public void MotionNumber(Action callBack)
	{
		// Each sprite jumps up by MOVE_TOP, then tweens to y = -10, to y = 5 (the sum of the two)
		// and to y = 0 over 0.45 s; the targets are absolute y values, not offsets from the start.
		float moveTop = MOVE_TOP;
		float moveBottom = MOVE_BOTTOM;

		float moveHeight = moveTop + moveBottom;

		DebugManager.DrawDebugMessageBox(_numberObjects.Count.ToString(), 5);
		foreach (UISprite n in _numberObjects)
		{
			Vector3 n_pos = n.transform.localPosition;
			n_pos.y += moveTop;
			n.transform.localPosition = n_pos;

			Sequence motionSeq = new Sequence(
				new SequenceParms()
				.OnComplete((TweenDelegate.TweenCallback)delegate
				{
					return;
				})
				);

			motionSeq.Append(HOTween.To(n.transform, 0.2f,
			new TweenParms()
			.Prop("localPosition", new Vector3(n_pos.x, moveBottom, n_pos.z))));

			motionSeq.Append(HOTween.To(n.transform, 0.15f,
			new TweenParms()
			.Prop("localPosition", new Vector3(n_pos.x, moveHeight, n_pos.z))));

			motionSeq.Append(HOTween.To(n.transform, 0.1f,
			new TweenParms()
			.Prop("localPosition", new Vector3(n_pos.x, 0, n_pos.z))));

			motionSeq.Play();
		}
	}

	/// <summary>
	/// 数値のアニメーション
	/// </summary>
	public void BlinkColor(Color changeColor)
	{
		// Returns early when the target equals the base color, since the blink would not be
		// visible.
		if (color == changeColor) return;

		StartCoroutine("Blink", changeColor);
	}

	private IEnumerator Blink(Color changeColor)
	{
		// Each cycle shows changeColor for 0.05 s and _color for 0.02 s, keeping each sprite's own
		// alpha, until the object leaves the active hierarchy.
		while (gameObject.activeInHierarchy)
		{
			yield return new WaitForSeconds(0.02f);

			foreach (UISprite s in _numberObjects)
			{
				Color tmpCol = changeColor;
				tmpCol.a = s.color.a;
				s.color = tmpCol;
			}

			yield return new WaitForSeconds(0.05f);

			foreach (UISprite s in _numberObjects)
			{
				Color tmpCol = _color;
				tmpCol.a = s.color.a;
				s.color = tmpCol;
			}
		}
	}

	public void BlinkColor( Color changeColor, float interval, float displayTime)
	{
		if (color == changeColor) return;
		
		// The string-named StartCoroutine passes one argument, so color and interval travel in an
		// object array and are unboxed in BlinkInterval.
		StartCoroutine( "BlinkInterval", new object[]{changeColor,interval});

		// Stops the blinking after displayTime seconds through Delayed.Execute.
		Delayed.Execute( ()=>{
			StopCoroutine( "BlinkInterval" );
		}, displayTime);
	}
	private IEnumerator BlinkInterval(object[] data)
	{
		Color changeColor = ( Color )data[0];
		float interval = ( float )data[1];
		while (gameObject.activeInHierarchy)
		{
			yield return new WaitForSeconds(interval);

			foreach (UISprite s in _numberObjects)
			{
				Color tmpCol = changeColor;
				tmpCol.a = s.color.a;
				s.color = tmpCol;
			}

			yield return new WaitForSeconds(interval);

			foreach (UISprite s in _numberObjects)
			{
				Color tmpCol = _color;
				tmpCol.a = s.color.a;
				s.color = tmpCol;
			}
		}
	}

	/// <summary>
	/// 有効なオブジェクトのUISpriteを取得
	/// </summary>
	/// <returns>スプライト配列</returns>
	public IList<UISprite> GetActiveNumberList()
	{
		// Sprites are returned in slot order, so the ones digit comes first.
		List<UISprite> activeList = new List<UISprite>();

		foreach (UISprite sprite in _numberObjects)
		{
			if (sprite.enabled == true)
			{
				activeList.Add(sprite);
			}
		}

		return activeList;
	}
}
