/*
 * Pairs a battle object with its order and interval time.
 */
using UnityEngine;

struct SequenceProcessData
{
	public GameBattleObjectBase Obj;
	public int Order;
	public float IntervalTime;
}
