/*
 * Drives three displacement values on the widget's material: a looping breath tween, a looping
 * wind tween with random timing and strength, and a damped sine wave started by a click. HOTween
 * animates breathValue and windValue by property name, so renaming either property silently breaks
 * its tween. Update packs breath, wind and wave, each scaled, into the shader vector
 * _DisplaceDelta every frame, so the widget's material must already exist when Start runs.
 */
using UnityEngine;

using Holoville.HOTween;

public class PrincessDisplacement : MonoBehaviour
{
	public float breathValue { get; set; }
	public float windValue { get; set; }
	public float _waveTime = 2f;
	public float _gamma = 1.8f;
	public float _scale = 13f;

	public float displaceDeltaScale = 0.04f;
	public float breathScale = 0.01f;
	public float windScale = 0.01f;

	private float _startTime;
	private float _wave;
	private bool _isWave;

	private UIWidget _imageWidget;
	private Material _waveMaterial;
	private Sequence _breathSequence;
	private Sequence _windSequence;

	/// <summary>
	/// 破棄
	/// </summary>
	void OnDestroy()
	{
		// Killing both sequences stops their OnComplete callbacks from building new sequences on a
		// destroyed object.
		if(_breathSequence != null)
		{
			_breathSequence.Kill();
		}
		if(_windSequence != null)
		{
			_windSequence.Kill();
		}
	}

	// Use this for initialization
	void Start()
	{
		_imageWidget = GetComponent<UIWidget>();
		_waveMaterial = _imageWidget.material;
		_imageWidget.material = _waveMaterial;

		CreateBreathSeq();
		CreateWindSeq();
	}

	private void CreateBreathSeq()
	{
		// OnComplete rebuilds the sequence, so breathing loops forever: 2 s up to 1, a 0.6 s
		// pause, then 2 s back to 0, or 4.6 s per cycle.
		_breathSequence = new Sequence(new SequenceParms().OnComplete(() => { CreateBreathSeq(); }));
		_breathSequence.Append(HOTween.To(this, 2f, new TweenParms().Ease(EaseType.EaseInOutSine).Prop("breathValue", 1f)));
		_breathSequence.AppendInterval(0.6f);
		_breathSequence.Append(HOTween.To(this, 2f, new TweenParms().Ease(EaseType.EaseInOutSine).Prop("breathValue", 0f)));
		_breathSequence.Play();
	}

	private void CreateWindSeq()
	{
		_windSequence = new Sequence(new SequenceParms().OnComplete(() => { CreateWindSeq(); }));
		// Each cycle draws new durations and targets, so wind swings to a random value in 0.5..1
		// and then to one in -1..-0.5.
		_windSequence.Append(HOTween.To(this, Random.Range(1.5f, 2.5f), new TweenParms().Prop("windValue", Random.Range(0.5f, 1f)).Ease(EaseType.EaseInOutSine)));
		_windSequence.Append(HOTween.To(this, Random.Range(1.5f, 2.5f), new TweenParms().Prop("windValue", Random.Range(-1f, -0.5f)).Ease(EaseType.EaseInOutSine)));
		_windSequence.Play();
	
	}

	void Update()
	{
		// After 2 s the wave stops updating, but _wave is not reset and keeps its last computed
		// value.
		if(Time.time - _startTime > 2f)
		{
			_isWave = false;
		}
	
		if(_isWave)
		{
			float t = Time.time - _startTime;
			// Damped sine, for example t = 0.5 gives exp(-0.9) × sin(6.5) ≈ 0.407 × 0.215 ≈ 0.087,
			// which becomes about 0.0035 after displaceDeltaScale.
			_wave = Mathf.Exp(-_gamma * t) * Mathf.Sin(t * _scale);
		}
	
		// ディスプレイスメントの調整
		// プリンセスのディスプレイスメント調整
		_waveMaterial.SetVector("_DisplaceDelta", new Vector4(breathValue * breathScale, windValue * windScale, 0f, _wave * displaceDeltaScale));
	}

	void OnClick()
	{
		Wave();
	}

	public void Wave()
	{
		_startTime = Time.time;
		_isWave = true;
	}

	//テクスチャを差し替えるとき用
	public void SwapImage(Texture2D tex, Texture2D displaceTex)
	{
		_waveMaterial.mainTexture = tex;
		_waveMaterial.SetTexture("_DisplaceTex", displaceTex);
	}
}
