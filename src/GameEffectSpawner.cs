/*
 * Spawns reward sprites for coins, tower items, score items and prince tickets as children and
 * gives each one a curved path to a target. Create converts the start point from world to NGUI
 * screen space and picks a random sideways offset for two curve control points. It then
 * instantiates prefabObject, sets the sprite for the spawn type and calls the effect's own Create.
 * Spawned effects are kept in _effectContainer: RemoveNull prunes destroyed entries, OnDestroy
 * destroys the rest, and CoordinateImages trims surplus children down to maxCount.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ばらまき演出の生成クラス
/// </summary>
public class GameEffectSpawner : MonoBehaviour
{
    /// <summary>
    /// 発生するObjectの振れ幅
    /// </summary>
    static readonly float RANDOM_VALUE = 520.0f;
    /// <summary>
    /// 最小距離
    /// </summary>
    static readonly float RANDOM_MIN_RANGE = 0.20f;


    /// <summary>
    /// 演出で呼び出すカメラ
    /// </summary>
    public Camera targetCamera;
    /// <summary>
    /// 発生させる枚数
    /// </summary>
    public int maxCount = 3;

    /// <summary>
    /// 生成を予定しているプレハブ
    /// </summary>
    public GameObject prefabObject;


    /// <summary>
    /// 生成されているオブジェクトリスト
    /// </summary>
    private List<GameEffectUIObject> _effectContainer;
    /// <summary>
    /// 現在進行中のインデックス（コイン、塔アイテム、コイン、塔アイテム・・・となって行くように制御する）
    /// </summary>
    private int currentIdx = 0;

    /// <summary>
    /// Selects the sprite that Create assigns; PrinceTicket and any unlisted value use the coin
    /// sprite.
    /// </summary>
    public enum SpawnType{
        Coin,
        TowerItem,
        Score,
        PrinceTicket,
    }

    void Awake()
    {

    }

    //#############################################
    // Use this for initialization
    void Start()
    {
        // The list exists only after Start, which is why RemoveNull and OnDestroy check for null.
        _effectContainer = new List<GameEffectUIObject>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    //#############################################
    /// <summary>
    /// リストから無効なものを除外
    /// </summary>
    public void RemoveNull()
    {
        if (_effectContainer == null)
        {
            return;
        }
        _effectContainer.RemoveAll(obj => obj == null);
    }

    /// <summary>
    /// 生成されているImage数をmaxCountにしておく。問題があるように見えるけど、このスクリプトを使用する箇所だとそもそも問題にならない。
    /// というか、50ぐらいマックスで出るのでそもそも容量的に持たない。
    /// </summary>
    public void CoordinateImages()
    {
        // Children are counted in transform order, so the first maxCount survive and every later
        // one is destroyed; with maxCount 3 and five children, the fourth and fifth go.
        int num = 0;
        foreach(Transform trans in this.transform)
        {
            num++;
            if (num > maxCount)
            {
                Destroy(trans.gameObject);
            }
        }
        RemoveNull();
    }

    //#############################################
    /// <summary>
    /// エフェクト生成
    /// </summary>
    public GameEffectUIObject Create(SpawnType type, Vector3 pos, Vector3 end, float duration, float delay)
    {
        RemoveNull();

        // Only pos is converted here; end is used as given.
        pos = GameUtility.ConvertWorldToNGUIScreen(targetCamera, pos, true);

        Vector3 control1, control2, normal;

        Vector3 dir = end - pos;
        // normal is dir turned 90 degrees in the x-y plane and normalized, the direction in which
        // the path bows.
        normal = new Vector3(-dir.y, dir.x).normalized;
        // val starts in [-0.5, 0.5), and anything beyond ±0.2 except exactly -0.5 is clamped to
        // ±0.2, so the bow is at most 0.2 * 520 = 104 units; 0.37 becomes 0.2, while 0.1 gives 52.
        float val = UnityEngine.Random.value - 0.5f;
        if (val < -RANDOM_MIN_RANGE && val > -0.5f)
        {
            val = -RANDOM_MIN_RANGE;
        }
        if (val > RANDOM_MIN_RANGE && val < 0.5f)
        {
            val = RANDOM_MIN_RANGE;
        }
        // Both control points get the same sideways offset, so the path bows to one side only.
        control1 = pos + normal * val * RANDOM_VALUE;
        control2 = (end - pos) / 2.0f + normal * val * RANDOM_VALUE;
        GameObject obj = InGameUtility.InstantiateAddChild(this.gameObject, prefabObject);
        obj.name = prefabObject.name;

        obj.transform.localPosition = pos;
        obj.transform.localRotation = prefabObject.transform.localRotation;
        obj.transform.localScale = prefabObject.transform.localScale;

        UISprite sprite = obj.GetComponent<UISprite>();

        if (sprite != null)
        {
            sprite.enabled = true; // プレハブはfalseでメモリ確保しているため
            switch (type)
            {
                case SpawnType.Coin:
                case SpawnType.PrinceTicket: // プリンチケはコインの見た目を流用
                    sprite.spriteName = "reward_coinMover";
                    break;
                case SpawnType.TowerItem:
                    sprite.spriteName = "reward_toweitemMover";
                    break;
                case SpawnType.Score:
                    sprite.spriteName = "reward_scoreitemMover";
                    break;
                default:
                    sprite.spriteName = "reward_coinMover";
                    break;
            }
        }

        // The prefab must carry a GameEffectUIObject; it is added to the list before its own
        // Create starts it moving.
        GameEffectUIObject effect = obj.GetComponent<GameEffectUIObject>();
        _effectContainer.Add(effect);


        effect.Create(pos, control1, control2, end, duration, delay);

        return effect;
    }

    private void OnDestroy()
    {
        if (_effectContainer == null)
        {
            return;
        }
        // Destroys every effect still alive along with this spawner, then empties the list.
        foreach (GameEffectUIObject obj in _effectContainer)
        {
            if (obj != null)
            {
                Destroy(obj.gameObject);
            }
        }
        _effectContainer.Remove(null);
        _effectContainer.Clear();
    }
}
