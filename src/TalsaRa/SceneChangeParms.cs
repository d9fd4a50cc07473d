/*
 * Builder-style options for one scene change: chained calls set additive loading and
 * wait-for-Complete mode, and register update and complete callbacks directly on the SceneManager
 * events.
 */
using UnityEngine;

namespace TalsaRa
{
	public class SceneChangeParms
	{
		public delegate void UpdateAction(float progress);
		public delegate void CompleteAction();

		private UpdateAction _onUpdate;
		private CompleteAction _onComplete;
		private bool 	_isAdditive;
		private bool	_isWaitComplete;
		
		public SceneChangeParms()
		{
			_isAdditive = false;
			_isWaitComplete = false;
		}
		
		public bool IsAdditive
		{
			get{ return _isAdditive; }
		}
		
		public bool IsWaitComplete
		{
			get{ return _isWaitComplete; }	
		}

		/// <summary>
		/// The subscription happens here, not when the load starts, and Clear removes only the most
		/// recently stored delegate.
		/// </summary>
		public SceneChangeParms OnUpdate(UpdateAction e)
		{
			_onUpdate = e;
			if(_onUpdate != null)
			{
				SceneManager.Instance.updateEvent += _onUpdate;
			}
			return this;
		}
		
		public SceneChangeParms OnComplete(CompleteAction e)
		{
			_onComplete = e;
			if(_onComplete != null)
			{
				SceneManager.Instance.completeEvent += _onComplete;
			}
			return this;
		}
		
		public SceneChangeParms SwitchWaitCompleteMode()
		{
			_isWaitComplete = true;
			return this;
		}
		
		public SceneChangeParms SwitchLoadAdditiveMode()
		{
			_isAdditive = true;
			return this;
		}
		
		/// <summary>
		/// Unsubscribes the stored delegates; SceneManager calls this at the end of each load.
		/// </summary>
		public void Clear()
		{
			if(_onUpdate != null)
			{
				SceneManager.Instance.updateEvent -= _onUpdate;
			}
			
			if(_onComplete != null)
			{
				SceneManager.Instance.completeEvent -= _onComplete;
			}
		}
	}
}
