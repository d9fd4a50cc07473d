/*
 * Spawns the player from a prefab loaded from Resources, names and tags it "Player", parents it
 * and hands it the in-game player data; shooting plays the "fly" animation before running the base
 * shot.
 */
using UnityEngine;

public class GamePlayer : GamePlayerBase
{
	[SerializeField] private GameObject _kaeru;
	[SerializeField] private GamePlayerWeapon _weapon;
	
	public GamePlayerWeapon weapon {
		get {
			return _weapon;
		}
	}
	
	public GameObject kaeru {
		get {
			return _kaeru;
		}
	}

	public static GamePlayer Create(GameObject parent)
	{
		
		GameObject _object = Instantiate( Resources.Load( "Game/Prefabs/Player/Player" ) ) as GameObject;
		GamePlayer _player = _object.GetComponent<GamePlayer>();
		_object.name = "Player";
		_object.tag  = "Player";

		// The object is parented before Init, so Init runs with it already under parent.
		_player.MoveParentWithLocalTransform( parent );
		_player.Init( GameInGameDataManager.GetPlayerData() );
		return _player;
	}

	public override void Shot( Vector3 direction, GameObject receiver )
	{
		animController.AnimationPlay( "fly" );
		base.Shot( direction, receiver );
	}
}
