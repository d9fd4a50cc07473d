/*
 * Crystal particle effect whose finish either shrinks it after waitTime or spins it, flies it to a
 * fixed point and shrinks it, then invokes the callback. OnStart must have run first, because it
 * sets endPos and caches the first child that the finishing animation spins.
 */
using UnityEngine;
using Holoville.HOTween;
public class GameEffectParticleCrystals : GameEffectParticleObject
{
    private Vector3 endPos;
    private Transform childCrystal;
    
    protected override void OnStart () {
		endPos = new Vector3(0.25f,12f,0);
        // Requires at least one child transform.
        childCrystal = transform.GetChild(0);
        transform.localEulerAngles = new Vector3(22f, 0, 0);

	}

	public override void OnStop(){
        particle.Stop();
        IsPlaying = false;
		gameObject.SetActive (false);
	}

	public override void OnFinished(){
        // In this branch the particles keep running, and callBack is never invoked.
        if (waitTime > 0){
            //アイテム処理版
            float time = 0.3f; 
			HOTween.To(
				target: transform,
				time: time,
				parms: new TweenParms().Prop("localScale",Vector3.one * 0.01f).Ease(EaseType.EaseInOutExpo).Delay(waitTime)
			);
			return;
		}
        particle.Stop();
        Sequence seq = new Sequence();
        // The third Prop argument makes the rotation relative, turning the object a further -330
        // degrees on Z over 0.25 seconds.
        seq.Append(HOTween.To(
            target: transform,
            time: 0.25f,
            parms: new TweenParms().Prop("localEulerAngles", new Vector3(0, 0, -330), true)
        ));
        seq.Append(HOTween.To(
            target: transform,
            time: 0.5f,
            parms: new TweenParms().Prop("localPosition",endPos).OnStart(()=>{
                // These run as the move begins: the child spins -30 degrees relative over 0.6
                // seconds, and the shrink takes 0.2 + 0.3 = 0.5 seconds, ending together with the
                // 0.5 second move.
                HOTween.To(childCrystal, 0.6f, new TweenParms().Prop("localEulerAngles", new Vector3(0f, 0f, -30f), true));
                HOTween.To(
                target: transform,
                time: 0.3f,
                parms: new TweenParms().Prop("localScale",Vector3.one*0.001f).Delay(0.2f).Ease(EaseType.EaseInCirc)
                );						
            }).OnComplete(() => {
                // The callback fires when the move ends, 0.75 seconds after the sequence starts.
                if (callBack != null)
                {
                    callBack();
                }
            }).Ease(EaseType.EaseInBack)
            )
        );
        seq.Play();
	}

}
