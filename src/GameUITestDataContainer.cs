/*
 * Keeps one on-screen overlay of running test counters: throws, damage dealt, enemies, player
 * damage and heals. Awake makes the first instance the singleton and gives it a left-pivoted
 * UILabel. Each static Set... method adds to one counter and rewrites the whole label through
 * SetLabels. The static methods use _instance directly, so they need an instance that has run
 * Awake; GameUITestController checks Instance before it reports heals.
 */
using System;
using UnityEngine;

public class GameUITestDataContainer : MonoBehaviour {
    
    private int enemys;
    private int throwCount;
    private int enemyDamages;
    private int playerDamages;
	private int cureCount;

	public UIFont _fontAtlas;

    private UILabel uiLabel;

    private static GameUITestDataContainer _instance = null;
    public static GameUITestDataContainer Instance
    {
        get
        {
            return _instance;
        }
    }

    public Color FONT_COLOR = Color.blue;
    /// <summary>
    /// Guards against running setup twice on the same component.
    /// </summary>
    private bool _awake = false;

    void Awake()
    {
        if(_awake)
        {
            return;
        }

        _awake = true;

        // A later copy destroys its own GameObject, so the first instance stays the singleton.
        if(_instance != null)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
        // The label is created at runtime with the serialized font and a 28x scale. FONT_COLOR is
        // read only here, so changing it later does not recolour the label.
        _instance.uiLabel = gameObject.AddComponent<UILabel>();
        _instance.uiLabel.bitmapFont = _fontAtlas;
        _instance.uiLabel.color = FONT_COLOR;
        _instance.uiLabel.pivot = UIWidget.Pivot.Left;
        _instance.transform.localScale = new Vector3(28, 28, 1);
        Reset();
    }

    void Update()
    {
    }

    /// <summary>
    /// Zeroes every counter and redraws the label. It is static but writes through _instance, so it
    /// needs the singleton to be set.
    /// </summary>
    public static void Reset()
    {
        _instance.enemys = 0;
        _instance.throwCount = 0;
        _instance.enemyDamages = 0;
        _instance.playerDamages = 0;
        _instance.cureCount = 0;
        _instance.SetLabels();
    }

    /// <summary>
    /// Counts are added, not replaced, e.g. calls with 10 and then 5 show "Damage: 15".
    /// </summary>
    public static void SetTotalDamage(int damage)
    {
        _instance.enemyDamages += damage;
        _instance.SetLabels();
    }

    public static void SetTotalThrow( int count )
    {
        _instance.throwCount += count;
        _instance.SetLabels();
    }

    public static void SetTotalEnemys(int enemy)
    {
        _instance.enemys += enemy;
        _instance.SetLabels();
    }

    public static void SetTotalPlayerDamage(int damage)
    {
        _instance.playerDamages += damage;
        _instance.SetLabels();
    }

    public static void SetCureCount(int count)
    {
        _instance.cureCount += count;
        _instance.SetLabels();
    }

    /// <summary>
    /// Rebuilds all five lines each time, in a fixed order: Throw, Damage, Enemys, PlayerDamage,
    /// CureCount.
    /// </summary>
    private void SetLabels()
    {
        _instance.uiLabel.text =
            "Throw: " + _instance.throwCount +
            Environment.NewLine +
            "Damage: " + _instance.enemyDamages +
            Environment.NewLine +
            "Enemys: " + _instance.enemys +
            Environment.NewLine +
            "PlayerDamage: " + _instance.playerDamages +
            Environment.NewLine +
            "CureCount: " + _instance.cureCount;
    }
}
