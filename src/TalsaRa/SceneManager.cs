/*
 * Drives asynchronous scene changes one at a time. A request sets the target scene and starts a
 * coroutine that loads it with activation held back and reports progress through updateEvent. The
 * coroutine then updates the previous and current scene, fires completeEvent, and can wait for
 * Complete before letting the new scene activate. The _changing flag rejects overlapping requests
 * until the coroutine finishes.
 */
using UnityEngine;
using System.Collections;

namespace TalsaRa
{
	//参照
	//http://blogs.unity3d.com/2013/09/12/seamless-asynchronous-level-loading/
	public class SceneManager : MonoBehaviourSingleton<SceneManager> {
		public event SceneChangeParms.UpdateAction updateEvent;
		public event SceneChangeParms.CompleteAction completeEvent;
	
		private ProjectScene	_prevScene;
		private ProjectScene	_currentScene;
		private ProjectScene	_targetScene;
		private bool			_changing;
		private bool			_complete;
		
		public ProjectScene CurrentScene
		{
			get{ return _currentScene; }
		}
		
		public ProjectScene PrevScene
		{
			get{ return _prevScene; }
		}
		
		protected override void OnAwake()
		{
			DontDestroyOnLoad(gameObject);
			_changing = false;
			_complete = false;

			//デフォルトの値が望ましくない場合は
			//Assetの一番初めに表示するSceneで
			//Initで変更してください
			//エディタで実行する場合は常に初期シーンから実行する
			_currentScene = (ProjectScene)System.Enum.Parse(typeof(ProjectScene),Application.loadedLevelName);
		}
		
		private void Start()
		{
			Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);

			//初期シーンの状態からスタート
			if(_currentScene != _targetScene)
			{
				RequestScene(_targetScene);
			}
			else
			{
				_targetScene = _currentScene;
			}
		}
		
		private void Update()
		{
			
		}
		
		private IEnumerator LoadNextScene(SceneChangeParms parms)
		{
			Handheld.StartActivityIndicator();
			string nextSceneName = _targetScene.ToString();

			Debug.Log("=====SceneManager : Load " +nextSceneName);
			AsyncOperation async = null;
			
			if(parms.IsAdditive)
			{
				async = Application.LoadLevelAdditiveAsync(nextSceneName);
			}
			else
			{
				async = Application.LoadLevelAsync(nextSceneName);
			}
			
			// With activation disabled, Unity stops the reported progress at 0.9, so the loop
			// treats 0.9 as done instead of waiting for 1.
			async.allowSceneActivation = false;
			//たまに1が返ってこないので
			while(true)
			{
					if(updateEvent != null)
					{
						// Rescales to 0..1: a raw progress of 0.45 is reported as 0.5, and 0.9 as
						// 1.
						float progress = async.progress / 0.9f;
						updateEvent(progress);
					}
					yield return 0;
				if(async.progress >= 0.9f)
				{
					break;
				}
			}
			
			_prevScene = _currentScene;
			_currentScene = _targetScene;
			
			Debug.Log("prev:" + _prevScene + " current:" + _currentScene);

			if(completeEvent != null)
			{
				completeEvent();
			}
			// In wait mode the new scene stays inactive until some caller invokes Complete, which
			// sets _complete; the flag is then reset for the next change.
			if(parms.IsWaitComplete)
			{	
				while(!_complete)
				{
					yield return 0;
				}
				_complete = false;
			}
			parms.Clear();
			// _changing is cleared before activation, so a new request can be accepted while this
			// scene is still activating.
			_changing = false;
			Debug.Log("=====SceneManager :  Load Complete " + nextSceneName);
			async.allowSceneActivation = true;
			Handheld.StopActivityIndicator();
		}
		
		private void _RequestScene(ProjectScene targetScenes,SceneChangeParms parms)
		{
			if(_changing)
			{
				Debug.LogError("SceneManager: changing " + _targetScene + " now, so cant change " + targetScenes);
				return;
			}
			
			// A request for the current scene only logs a warning and still reloads it.
			if(_currentScene == targetScenes)
			{
				Debug.LogWarning("SceneManager: targetScene is same current scene");
			}
			
			_changing = true;
			_targetScene = targetScenes;
			StartCoroutine(LoadNextScene(parms));
		}
		
		//ロード中か
		public static bool IsChangeScene()
		{
			return Instance._changing;
		}
		
		public static void Complete()
		{
			if(!Instance._changing)
			{
				Debug.LogError("not changing scene");
			}
			Instance._complete = true;
		}
		
		public static void RequestScene(ProjectScene targetScene)
		{
			Instance._RequestScene(targetScene,new SceneChangeParms());
		}
		
		public static void RequestScene(ProjectScene targetScene,SceneChangeParms parms)
		{
			Instance._RequestScene(targetScene,parms);
		}
	}
}
