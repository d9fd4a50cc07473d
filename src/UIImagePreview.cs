/*
 * Pans and pinch-zooms an image with touch input. OnEnable inserts a "Scale" parent above
 * imageTrans, so zoom changes that parent's localScale while panning moves imageTrans itself. Each
 * frame Update raises press, start-move, tap and finish callbacks and averages finger deltas into
 * _move. It scales by the change in distance between the first two fingers. After release the
 * scale springs back toward MIN_SCALE and MAX_SCALE and the pan decays, and every frame the
 * position is clamped to keep the scaled image edges at or beyond the screen edges. OnDisable
 * moves imageTrans back up and destroys the Scale node.
 */
using UnityEngine;

public class UIImagePreview : MonoBehaviour
{
	private const float TAP_VALID_TIME = 0.15f;	//タップ判定有効時間
	private const int TAP_RADIUS = 22;

	public Transform imageTrans;
	private Transform imageScaleTrans;
	/// <summary>
	/// Zero means no press is in progress; release resets it so a tap is judged only against a real
	/// press start.
	/// </summary>
	public float _touchDownBeginTime;

	public bool IsTapPress { get; private set; }
	private Vector2 _startPosition;

	public float SPRING_POWER = 0.7f; //戻す時のバウンドの大きさ
	public float MAX_SCALE = 4.0f;
	public float MIN_SCALE = 1.0f;
	public Vector2 imageSize = new Vector2(764, 1024);
	public bool IsOnStartMoveImageValid = true;

	public System.Action OnPressDown;
	public System.Action OnStartMoveImage;
	public System.Action OnTapImage;
	public System.Action OnFinishMoveImage;

	Vector2 _move;
	float _scale;

	void Start()
	{
		if (imageTrans == null)
		{
			Destroy(this);
			return;
		}
	}

	void OnEnable()
	{
		if (imageTrans == null)
			return;

		// The scale node is created once and reused across enables until OnDisable destroys it.
		if (imageScaleTrans == null)
		{
			GameObject parent = new GameObject("Scale");
			parent.layer = imageTrans.gameObject.layer;
			imageScaleTrans = parent.transform;
			GameUtility.InitializeLocalTransform(imageTrans.parent.gameObject, parent);

			imageTrans.parent = imageScaleTrans;
		}
		_move = Vector2.zero;
		_scale = 1.0f;
		IsTapPress = true;
		_startPosition = Vector2.zero;
	}

	void OnDisable()
	{
		if (imageTrans == null || imageScaleTrans == null)
			return;

		// If imageTrans is still under the scale node but either one is inactive in the hierarchy,
		// nothing is undone and the node is kept.
		if (imageTrans.parent == imageScaleTrans
			&& !(imageTrans.gameObject.activeInHierarchy && imageScaleTrans.gameObject.activeInHierarchy))
			return;

		if (imageTrans.parent != null && imageScaleTrans.parent != null 
			&& imageTrans.gameObject.activeInHierarchy && imageScaleTrans.gameObject.activeInHierarchy)
			imageTrans.parent = imageScaleTrans.parent;

		Destroy(imageScaleTrans.gameObject);
		imageScaleTrans = null;
	}

	void Update()
	{
		if( Input.multiTouchEnabled )
		{
			if( Input.touches != null && Input.touches.Length > 0 )
			{
				if( Input.touches[ 0 ].phase == TouchPhase.Began )
				{
					IsTapPress = true;
					_startPosition = Input.touches[0].position;
					_touchDownBeginTime = Time.time; //押下開始

					Debug.Log("Begun" + _startPosition + " pos:" + imageTrans.localPosition);

					if (OnPressDown != null)
						OnPressDown();
				}
				else if( IsTapPress && Vector3.Distance( _startPosition, Input.touches[ 0 ].position ) > TAP_RADIUS )
				{
					IsTapPress = false;
				}

				//TAP_VALID_TIMEの時間以上押下している場合は押下状態であると判定(初回のみ)
				if( ( Time.time - _touchDownBeginTime ) > TAP_VALID_TIME && IsOnStartMoveImageValid)
				{
					if (OnStartMoveImage != null)
						OnStartMoveImage();

					IsOnStartMoveImageValid = false;
				}

				_move = Vector2.zero;

				// Averaging means two fingers moving the same way pan, while opposite motions
				// cancel out.
				for( int i = 0; i < Input.touches.Length; i++ )
				{
					Touch touch = Input.touches[ i ];
					_move += UIRootScreenAdjust.ConvertScreenToBase( touch.deltaPosition ) / Input.touches.Length;
				}

				//2本指の時はスケール
				if( Input.touches.Length >= 2 )
				{
					float old = Vector2.Distance( Input.touches[ 0 ].position - Input.touches[ 0 ].deltaPosition,
												  Input.touches[ 1 ].position - Input.touches[ 1 ].deltaPosition );
					float now = Vector2.Distance( Input.touches[ 0 ].position,
												  Input.touches[ 1 ].position );
					// Example: fingers going from 100 to 150 pixels apart multiply the scale by
					// 1.5; while touching, the scale is floored at 1 but only capped later by the
					// release spring.
					_scale *= now / old;

					if( _scale < 1.0f )
					{
						_scale = 1.0f;
					}
				}
			}
			else
			{
				// A release counts as a tap only if the finger stayed within the radius and lifted
				// within 0.15 s.
				if( IsTapPress && _touchDownBeginTime > 0.0f && ( Time.time - _touchDownBeginTime ) <= TAP_VALID_TIME )
				{
					//画像がタップされた
					if (OnTapImage != null)
						OnTapImage();
				}

				// 押下終わり、移動していた
				if (!IsOnStartMoveImageValid && OnFinishMoveImage != null)
				{
					OnFinishMoveImage();
				}

				//押下終了
				if( _scale > MAX_SCALE )
				{
					// Example: scale 5 with MAX_SCALE 4 and SPRING_POWER 0.7 becomes 4.3,
					// approaching the limit over later frames.
					_scale -= ( _scale - MAX_SCALE ) * SPRING_POWER;
				}
				else if( _scale < MIN_SCALE )
				{
					_scale += ( MIN_SCALE - _scale ) * SPRING_POWER;
				}

				if( _move.magnitude > 1.0f )
				{
					// Combined with the divide by _scale below, the pan keeps 70% of itself per
					// frame until its length is 1 or less.
					_move *= SPRING_POWER * _scale;
				}
				else
				{
					_move = Vector2.zero;
				}

				//変数のリセット処理
				_touchDownBeginTime = 0.0f;
				IsOnStartMoveImageValid = true;
			}
		}

		// imageTrans sits inside the scaled node, so screen movement is divided by the scale to
		// get local movement.
		_move /= _scale;
		Vector2 movablePixel = imageSize * _scale * 0.5f;

		Vector3 position = imageTrans.localPosition + new Vector3( _move.x, _move.y, 0.0f );
		//X移動制限
		if( ( position.x * _scale - movablePixel.x ) > -UIRootScreenAdjust.ScreenHalfSize.x )
		{
			position.x = ( -UIRootScreenAdjust.ScreenHalfSize.x + movablePixel.x ) / _scale;
		}
		else if( ( position.x * _scale + movablePixel.x ) < UIRootScreenAdjust.ScreenHalfSize.x )
		{
			position.x = ( UIRootScreenAdjust.ScreenHalfSize.x - movablePixel.x ) / _scale;
		}

		//Y移動制限
		if( ( position.y * _scale - movablePixel.y ) > -UIRootScreenAdjust.ScreenHalfSize.y )
		{
			position.y = ( -UIRootScreenAdjust.ScreenHalfSize.y + movablePixel.y ) / _scale;
		}
		else if( ( position.y * _scale + movablePixel.y ) < UIRootScreenAdjust.ScreenHalfSize.y )
		{
			position.y = Mathf.Min (( UIRootScreenAdjust.ScreenHalfSize.y - movablePixel.y ) / _scale, (-UIRootScreenAdjust.ScreenHalfSize.y + movablePixel.y) / _scale);
		}

		imageTrans.localPosition = position;
		imageScaleTrans.localScale = new Vector3( _scale, _scale, 1.0f );
	}
}
