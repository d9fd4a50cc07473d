using UnityEngine;

public class GamePlayerAnna : TalsaRa.MonoBehaviourExtend {

	public static GamePlayerAnna Create(GameObject parent)
	{
		
		// Loads the Anna prefab and reparents it keeping its local transform; no further setup is
		// done here.
		GameObject _object = Instantiate( Resources.Load( "Game/Prefabs/Player/Anna" ) ) as GameObject;
		GamePlayerAnna _player = _object.GetComponent<GamePlayerAnna>();
		
		_player.MoveParentWithLocalTransform( parent );
		return _player;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
