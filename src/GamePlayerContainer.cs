/*
 * Keeps the player-side objects for the move turn and creates them lazily: the player body, its
 * shadow, and the catapult-attached object anna. Clones and slashes are instantiated as children
 * from prefabs, given the container's rotation and a near-zero scale, and initialised with the
 * player data read in Awake. Spawning before Awake would therefore pass unset player data.
 */
using UnityEngine;
using Holoville.HOTween;

//-----------------------------------------------------------------------
// GameMoveTurn中のplayerのコンテイナー
//-----------------------------------------------------------------------

public class GamePlayerContainer : MonoBehaviour
{
	/// <summary>
	/// Assigned in the Inspector; anna and GetPlayerCatapult rely on it.
	/// </summary>
	[SerializeField] private GamePlayerCatapult catapult;
	[SerializeField] private GameObject playerSlashPrefab;

	private GamePlayerBase _player;
    private GamePlayerAnna _anna;
    private GamePlayerData playerData;
	private GameInGameObjectShadow _shadow;
	
	public GameInGameObjectShadow shadow
	{
		get
		{
			// Lazily generated, so reading shadow also creates the player through GetGamePlayer if
			// needed.
			if (_shadow == null) InitShadow();
			return _shadow;
		}
	}

	void InitShadow()
	{
		if (_shadow != null) return;
		
		// The shadow component lives on the player's GameObject, not on this container.
		_shadow = GetGamePlayer().gameObject.AddComponent<GameInGameObjectShadow>();
		_shadow.Generate(GameInGameObjectShadow.ShadowType.SMALL, Vector3.zero);
	}

    public GamePlayerAnna anna
    {
        get
        {
            if (_anna == null)
            {
                // Created on the catapult's GameObject the first time anna is read, then reused.
                _anna = GamePlayerAnna.Create(catapult.gameObject);
            }
            return _anna;
        }
    }
    //-------------------------------------------------------------------
	void Awake()
	{
		playerData = GameInGameDataManager.GetPlayerData();
		
		// Calling InitShadow here also creates the player via GetGamePlayer, so both exist right
		// after Awake.
		InitShadow();
    }

    //-------------------------------------------------------------------
    // 内分身
    //-------------------------------------------------------------------
    public GamePlayerBranch GenerateClone(int index,GameObject playerBranchPrefab)
	{
		GamePlayerBranch clone = InGameUtility.InstantiateAddChild(this.gameObject, playerBranchPrefab).GetComponent<GamePlayerBranch>();
		clone.transform.rotation = this.transform.rotation;
		// Spawned at 0.001 scale, so the clone is practically invisible until something rescales
		// it.
		clone.transform.localScale = Vector3.one * 0.001f;
		// The index keeps sibling clone names distinct; duplicate indexes give duplicate names.
		clone.name = "clonePlayer_" + index;
		clone.Init(playerData);    
        
		return clone;
	}

    //-------------------------------------------------------------------
    // 斬撃
    //-------------------------------------------------------------------
	public GamePlayerSlash GenerateSlash(int index)
	{
		GamePlayerSlash slash = InGameUtility.InstantiateAddChild(this.gameObject, playerSlashPrefab).GetComponent<GamePlayerSlash>();
		slash.transform.rotation = this.transform.rotation;
		// Same near-zero starting scale as clones; index likewise only affects the name.
		slash.transform.localScale = Vector3.one * 0.001f;
		slash.name = "slashPlayer_" + index;
		slash.Init(playerData);
		
		return slash;
	}

    //-------------------------------------------------------------------
    // プレイヤーの実体（横向き）
    //-------------------------------------------------------------------
    [System.Obsolete("delete soon")]
    public GamePlayerController GetPlayerController()
    {
        return TalsaRa.MonoBehaviourExtendSingleton<GamePlayerController>.Instance;
    }

    public GamePlayerBase GetGamePlayer()
    {
        if (_player == null)
        {
            // Created on this container's GameObject on first request and cached afterwards.
            _player = GamePlayer.Create(gameObject);
        }

        return _player;
    }

    //-------------------------------------------------------------------
    // カタパルト
    //-------------------------------------------------------------------
    public GamePlayerCatapult GetPlayerCatapult()
    {
        return catapult;
    }


}
