/*
 * A particle effect whose OnFinished deliberately does nothing at all.
 */
using UnityEngine;

public class GameEffectParticleFinishedStop : GameEffectParticleObject
{
	public override void OnFinished()
	{
	}
}
