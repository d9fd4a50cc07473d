/*
 * Debug buttons recreate a LeagueResultDisplay under this object from a deactivated prefab. They
 * then either complete its enable sequence or send it the rank-up animation message.
 */
using UnityEngine;

namespace Sandbox
{
	public class LeaguePromotionTestManager : MonoBehaviour
	{
		[SerializeField] LeagueResultDisplay _displayPrefab;

		LeagueResultDisplay _display;
		
		void Start()
		{
			DebugManager.AddEventButton("hide"									, gameObject, "hide");
			DebugManager.AddEventButton("start0"								, gameObject, "_Init");
			DebugManager.AddEventButton("start2"								, gameObject, "Promotion");

			_displayPrefab.gameObject.SetActive( false );
			
			SoundManager.LoadSEGroup("Gacha");
			SoundManager.LoadSEGroup("Home");
		}

		
		void hide()
		{
			ScreenManager.HideLoading();
		}
		
		void _Init()
		{
			Init();

			_display.OnEnableComplete();
		}
		
		void Init()
		{
			// Destroying the previous copy keeps a single display under this object.
			if( _display != null ) Destroy( _display.gameObject );
			_display = Instantiate( _displayPrefab ) as LeagueResultDisplay;
			_display.transform.parent = this.transform;
			// OnEnableStart runs while the copy is still inactive, before SetActive makes it
			// visible.
			_display.OnEnableStart();
			// Copies of the deactivated prefab start inactive, so each one is switched on here.
			_display.gameObject.SetActive(true);
			_display.transform.localScale = Vector3.one;
		}

		void Promotion()
		{
			Init();
			_display.SendMessage("PlayTransitToRankUpAnimation");
		}
	}	
}
