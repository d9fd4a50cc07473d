using UnityEngine;

/// <summary>
/// スキル耐性（敵のPrefabに付ける）の基底
/// </summary>
public class SkillResistBase : MonoBehaviour
{
}
