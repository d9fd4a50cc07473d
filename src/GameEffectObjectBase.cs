/*
 * Base for pooled game effects, forwarding Unity's Awake, Start and Update to overridable hooks.
 * Callers configure an effect through the setters and then drive it through OnInitialize, OnPlay,
 * OnStop and OnFinished. IsPlaying can be read publicly but set only by subclasses.
 */
using System;
using UnityEngine;

public abstract class GameEffectObjectBase : MonoBehaviour
{
	protected Action callBack;
	/// <summary>
	/// Stays 0 until SetDuration is called, and subclasses use it directly as a tween time.
	/// </summary>
	protected float duration;
    protected float angleX;
	protected float waitTime;
    /// <summary>
    /// Defaults to 1 so that the effect keeps its normal size when SetScaleRate is never called.
    /// </summary>
    protected float scaleRate = 1;

    private void Awake() {
        OnAwake();
    }

    private void Start() {
        OnStart();
    }

    protected virtual void OnAwake() { }
    protected virtual void OnStart() { }

    private void Update() {
        OnUpdate();
    }
    protected virtual void OnUpdate() { }

    protected Transform GetPlayerTF() {
        return GameCommonReference.PlayerTransform;
    }

    public bool IsPlaying
    {
        get;
        protected set;
    }

	public abstract void OnInitialize();

	public abstract void OnStop();

	public abstract void OnPlay();

	public abstract void OnFinished();
	
	public void SetCallBackAction(Action action){
		callBack = action;
	}

	public void SetDuration(float du){
		duration = du;
	}

    public void SetScaleRate(float rate) {
        scaleRate = rate;
    }
	
	public void SetWaitTime(float wait){
		waitTime = wait;
	}

}
