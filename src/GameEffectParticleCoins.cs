/*
 * After a coin particle effect, spawns a star effect one unit above it and, when there is no wait
 * time, sends one coin chase effect per live particle toward the header's money label.
 */
using UnityEngine;

public class GameEffectParticleCoins : GameEffectParticleObject
{
    private ParticleSystem.Particle[] _particles;
    
    public override void OnFinished()
	{
	    if (transform == null) {
	        return;
	    }
		var pos = transform.position;
		pos.y ++;
		GameCommonAnimation.GetEffectPool("FxShinyStars",GameCommonReference.FxRewardPath).PlayEffect(pos);

		// With a positive waitTime, only the stars play and no coins fly.
		if(waitTime > 0){
			return;
		}

		var destPos = GameNGUIManager.GetHeaderPanel().GetMoneyLabel().transform.localPosition;
		// The label's local Y is offset by its header panel's local Y; for example, a label at y
		// 10 in a panel at y 300 targets y 310.
		destPos.y += GameNGUIManager.GetHeaderPanel().transform.localPosition.y;

		var count = particle.particleCount;
        // Only the array's length is read, so the number of coins equals the particle count at
        // this moment.
        _particles = new ParticleSystem.Particle[count];
        Delayed.Execute(() =>
        {
            if (_particles != null) {
                for (var i = 0; i < _particles.Length; i++)
                {
                    GameNGUIManager.CreateChaceEffect(GameEffectSpawner.SpawnType.Coin, pos, destPos, 0.45f, 0f);
                }
            }

        }, 0.34f);
	}

}
