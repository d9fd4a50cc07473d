/*
 * A particle effect that turns toward the player and flies its local position to the player's
 * position over 0.5 seconds.
 */
using UnityEngine;

using Holoville.HOTween;

public class GameEffectParticleObjectMove : GameEffectParticleObject
{
	public override void OnInitialize(){
		base.OnInitialize();
		angleX = 90;
		GetPlayerTF();
	}

	public override void OnStop(){
		base.OnStop();
	}

	public override void OnPlay(){
		gameObject.SetActive(true);
		
		transform.LookAt(GetPlayerTF());
		var euler = transform.localEulerAngles;
		euler.x = angleX;
		transform.localEulerAngles = euler;

		// The base Update also ends the effect if the particles stop first.
		particle.Play();
		IsPlaying = true;

		// When the sequence completes, OnStop runs and deactivates the object.
		var seq = new Sequence (new SequenceParms().OnComplete(OnStop));

		seq.Append(HOTween.To(
		    target: transform,
		    time: 0.5f,
		    parms: new TweenParms().Prop("localPosition",GetPlayerTF().position).Ease(EaseType.EaseInCubic)
		));

		seq.Play();
	}

	public override void OnFinished(){
	}
}
