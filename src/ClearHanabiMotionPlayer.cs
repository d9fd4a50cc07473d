/*
 * Builds a one-shot fireworks burst: Awake spawns six firework prefabs as children and gives each
 * a staggered start delay, a random size and speed, a colour and a jittered position, then keeps
 * the stopped root particle systems in a list. HanabiPlay later starts every stored system, so the
 * burst shows only once HanabiPlay is called after Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClearHanabiMotionPlayer : MonoBehaviour
{
	List<ParticleSystem> _hanabiList;

	void Awake () {
		// Each item is the root particle system of one spawned firework; HanabiPlay iterates this
		// list.
		_hanabiList = new List<ParticleSystem>();
		// パーティクルの発生にちょっと時間かかるので_startDelayTimeOffsetで発生タイミングをそろえて調整する
		float _startDelayTimeOffset = 0.7f;
		{
			int _hanabiNum = 6;
			// Spreads the six launches over about two seconds, for example i = 3 gives 3 × 2/6 =
			// 1.0 s before the offset and random jitter.
			float dealyTimeCoefficient = 2f/(float)_hanabiNum;
			// Indices still free to draw; drawn ones are removed by value so each position is used
			// at most once until all are taken.
			List<int> _positionIndex = new List<int>() { 0, 1, 2, 3, 4, 5, 6, 7,  };
			List<Vector3> _positionList = new List<Vector3>() {
				new Vector3(-224f,  51f, 0), // 1
				new Vector3(-119f, 185f, 0), // 2
				new Vector3( 206f,   3f, 0), // 3
				new Vector3( 146f, 204f, 0), // 4
				new Vector3(  38f,   5f, 0), // 5
				new Vector3(-172f, 251f, 0), // 6
				new Vector3( 206f, 261f, 0), // 7
				new Vector3(  86f, 111f, 0),
			};
			int _positionCountHelper = _positionList.Count;
			// The helper count shrinks as positions are used, while the define count keeps the
			// full size for the fallback draw.
			int _positionCountDefine = _positionCountHelper;

			List<int> _colorIndex = new List<int>() { 0, 1, 2, 3, 4, 5,  };
			List<Color32> _colorList = new List<Color32>() {
				new Color32(255, 195,   0, 255),
				new Color32(255, 255, 255, 255),
				new Color32( 30, 255,   0, 255),
				new Color32(  0, 150, 255, 255),
				new Color32(255, 113, 255, 255),
				new Color32(146,  94, 255, 255),
			};
			int _colorCountHelper = _colorList.Count;
			int _colorCountDefine = _colorCountHelper;
			GameObject _playhanabiPrefab = Resources.Load("Game/Prefabs/Fx/UI/Clear/FxHanabi") as GameObject;
			for (int i = 0; i < _hanabiNum; i++) {
				// The clone's root system is stopped and made non-looping here so it waits for
				// HanabiPlay and fires once.
				var _obj = InGameUtility.InstantiateAddChild(this.gameObject, _playhanabiPrefab);

				var _objTransform = _obj.transform;
				var _particle = _objTransform.GetComponent<ParticleSystem>();
				// The two child systems share the same delay, size, speed and colour so their
				// parts of one firework stay in sync.
				var _startB = _objTransform.FindChild("HanabiTubu").GetComponent<ParticleSystem>();
				var _startD = _objTransform.FindChild("HanabiStar").GetComponent<ParticleSystem>();

				_particle.Stop();
				_particle.loop = false;
				
				// Example: i = 0 yields 0.7 to 1.0 s, and i = 5 yields about 2.37 to 2.67 s.
				var _startDelayTime = (float)i * dealyTimeCoefficient + _startDelayTimeOffset + Random.Range(0, 0.3f);
				_startB.startDelay = _startDelayTime;
				_startD.startDelay = _startDelayTime;
				var _startScale    = Random.Range(0.55f, 1.2f);
				_startB.startSize  = _startB.startSize * _startScale;
				// Copies the already scaled size from the first child rather than scaling the
				// second child's own value.
				_startD.startSize  = _startB.startSize;

				// Speed follows size, divided by 1.3, so a scale of 1.3 keeps the original speed
				// and smaller scales slow the sparks.
				_startB.startSpeed = _startB.startSpeed * (_startScale / 1.3f);
				_startD.startSpeed = _startB.startSpeed;

				Color _startColor;
				if (0 < _colorCountHelper) {
					// Six colours for six fireworks: with these counts each colour is drawn
					// exactly once, in random order.
					int _colorId = _colorIndex[Random.Range(0, _colorCountHelper)];
					_startColor = _colorList[_colorId];
					_startB.startColor = _startColor;
					_startD.startColor = _startColor;
					_colorIndex.Remove(_colorId);
					_colorCountHelper -= 1;
				} else {
					int _colorId = Random.Range(0, _colorCountDefine);
					_startColor = _colorList[_colorId];
					_startB.startColor = _startColor;
					_startD.startColor = _startColor;
				}

				Vector3 _point;
				if (0 < _positionCountHelper) {
					// With eight positions and six fireworks, six distinct positions are picked
					// and the fallback branch is not reached.
					int _positionId = _positionIndex[Random.Range(0, _positionCountHelper)];
					_point = _positionList[_positionId];
					_positionIndex.Remove(_positionId);
					_positionCountHelper -= 1;
				} else {
					int _positionId = Random.Range(0, _positionCountDefine);
					_point = _positionList[_positionId];
				}

				// Each axis is scaled independently by 0.6 to 1.4, for example (206, 3) can land
				// anywhere from (123.6, 1.8) to (288.4, 4.2).
				var _pointRandomX = Random.Range(0.6f, 1.4f);
				var _pointRandomY = Random.Range(0.6f, 1.4f);
				_objTransform.localPosition = new Vector3(_point.x * _pointRandomX, _point.y * _pointRandomY, _point.z);

				// すべてon/offするのでリストに保持しておく
				_hanabiList.Add(_particle);
			}

		}
	}

	public void HanabiPlay ()
	{
		// 登録されている花火オブジェクトがONされる
		foreach (var parcle in this._hanabiList) {
			// Unity's Play also starts child systems by default, so the delayed children begin
			// counting down from this call.
			parcle.Play();
		}
	}
}
