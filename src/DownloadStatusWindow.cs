/*
 * Shows a download progress panel with current and target counts, a progress bar, a main text and
 * a cycling dot animation. It scales in on Start and scales out on Close, then destroys itself.
 */
using UnityEngine;
using Holoville.HOTween;

public class DownloadStatusWindow : MonoBehaviour
{
	private const float CHANGE_TIME = 0.15f;

	[SerializeField]
	private UILabel _nowCountLabel;

	[SerializeField]
	private UILabel _targetCountLabel;

	[SerializeField]
	private UILabel _mainTextLabel;

	[SerializeField]
	private UILabel _commaLabel;

	[SerializeField]
	private CommonBarControll _barController;

	private string _mainText;
	private int _nowCount;
	private int _targetCount;

	private float _time;

	private int _commaSize;

	private void Start()
	{
		// Starts nearly invisible so the tween can grow it to full size with an overshooting ease.
		transform.localScale = Vector3.one * 0.001f;

		HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));

		_nowCountLabel.text = _nowCount.ToString();
		_targetCountLabel.text = _targetCount.ToString();
	}

	private void Update()
	{
		// SetMainText only stores the string; the label is written here, on the next frame.
		if (!_mainTextLabel.text.Equals(_mainText))
		{
			_mainTextLabel.text = _mainText;
		}

		if (Time.time - _time > CHANGE_TIME)
		{
			// Cycles 0, 1, 2, 3, then back to 0, so the label runs "", ".", "..", "..." every 0.15
			// seconds.
			_commaSize = (_commaSize + 1) % (3 + 1);

			string comma = string.Empty;
			for (int i = 0; i < _commaSize; i++)
			{
				comma += ".";
			}

			_commaLabel.text = comma;

			// Advancing by the fixed step rather than resetting to Time.time keeps a steady
			// rhythm; since _time starts at 0, it steps once per frame until it catches up.
			_time += CHANGE_TIME;
		}
	}

	public void Close()
	{
		HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one * 0.001f).Ease(EaseType.EaseInBack).OnComplete(() => Destroy(gameObject)));
	}

	public void SetCount(int nowCount, int targetCount)
	{
		bool isChanged = false;

		if (_nowCount != nowCount)
		{
			_nowCount = nowCount;
			_nowCountLabel.text = _nowCount.ToString();

			isChanged = true;
		}

		if (_targetCount != targetCount)
		{
			_targetCount = targetCount;
			_targetCountLabel.text = _targetCount.ToString();

			isChanged = true;
		}

		// The bar also updates when the counts match, even if unchanged, so the last value is
		// sent. Example: after Open with 5 of 10, SetCount(5, 10) changes nothing, but
		// SetCount(10, 10) sets the bar to 1.0.
		if (isChanged || nowCount == targetCount)
		{
			_barController.SetTarget((float)_nowCount / (float)_targetCount, true);
		}
	}

	public void SetMainText(string text)
	{
		_mainText = text;
	}

	public static DownloadStatusWindow Open(GameObject parent, int nowCount, int targetCount)
	{
		var gameObject = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/DownloadPanel"));
		GameUtility.InitializeLocalTransform(parent, gameObject);

		var window = gameObject.GetComponent<DownloadStatusWindow>();
		// Fields are set before Start runs, so Start shows these counts; the bar waits for the
		// first SetCount.
		window._nowCount = nowCount;
		window._targetCount = targetCount;

		return window;
	}
}
