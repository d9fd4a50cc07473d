// Stands in for HOTween 1's hidden runner object: its Update moves every tween on the engine's frame loop.
using UnityEngine;

namespace Holoville.HOTween
{
	internal class HOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			HOTween.Update(Time.deltaTime);
		}
	}
}
