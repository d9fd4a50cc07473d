/*
 * A particle effect that polls its ParticleSystem while playing and deactivates itself once
 * emission ends. OnInitialize must run before OnPlay or OnStop, since it caches the component they
 * use.
 */
using UnityEngine;

public class GameEffectParticleObject : GameEffectObjectBase
{
    protected ParticleSystem particle;
	
	/// <summary>
	/// Polling happens only while IsPlaying is true, so a stopped effect costs nothing per frame.
	/// </summary>
	protected override void OnUpdate(){	
        if (IsPlaying) {
            CheckPlaying();
        }
    }
	
	public override void OnInitialize(){
        particle = GetComponent<ParticleSystem>();
		particle.Stop();
	}
	
	public override void OnStop(){
        particle.Stop();
        IsPlaying = false;
		gameObject.SetActive(false);
	}

	public override void OnPlay(){
		gameObject.SetActive(true);
        // The scale is reset because finishing animations may have shrunk a pooled instance.
        transform.localScale = Vector3.one;
		IsPlaying = true;
		particle.Play();
	}

	void CheckPlaying(){
		if(!particle.isPlaying){
			IsPlaying = false;
			OnStop();
		}
	}

	public override void OnFinished(){
	}
}
