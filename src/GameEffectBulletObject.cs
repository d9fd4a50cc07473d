/*
 * A bullet-style effect that faces the player, pops to scaleRate, waits, flies toward the player
 * and shrinks, all in one HOTween Sequence. Its OnComplete calls OnStop, which clears IsPlaying
 * and hides the object.
 */
using UnityEngine;
using Holoville.HOTween;

public class GameEffectBulletObject : GameEffectObjectBase
{	
	public override void OnInitialize(){
		angleX = 90;
		GetPlayerTF();
	}
	
	public override void OnStop(){
		IsPlaying = false;
		gameObject.SetActive(false);
	}

	public override void OnPlay(){
		// LookAt aims at the player, then only the X rotation is forced to angleX, which
		// OnInitialize sets to 90.
		transform.LookAt(GetPlayerTF());
		var euler = transform.localEulerAngles;
		euler.x = angleX;
		transform.localEulerAngles = euler;

		var seq = new Sequence (new SequenceParms()
		.OnStart(()=>{
			gameObject.SetActive(true);
			IsPlaying = true;
		})
		.OnComplete(OnStop));


		seq.Append(HOTween.To(
			target: transform,
			time: duration,
			parms: new TweenParms().Prop("localScale",Vector3.one * scaleRate).Ease(EaseType.EaseInOutBounce)
		));

		//2015|11|26 連射時の謎の停止が出た時の処置
		seq.AppendInterval(duration);

		seq.Append(HOTween.To(
			target: transform,
			time: duration,
			parms: new TweenParms().Prop("localPosition",GetPlayerTF().position).Ease(EaseType.EaseInCubic)
		));

		// The steps run one after another, so the total is 3.5 × duration; for example, a duration
		// of 0.4 gives 0.4 + 0.4 + 0.4 + 0.2 = 1.4 seconds.
		seq.Append(HOTween.To(
			target: transform,
			time: duration * 0.5f,
			parms: new TweenParms().Prop("localScale",Vector3.one * 0.001f)
		));

		seq.Play();
	}
	
	public override void OnFinished(){
	}
}
