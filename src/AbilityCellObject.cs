/*
 * Plain data for one ability cell: the ability and its HimeWork entries.
 */
using UnityEngine;

public class AbilityCellObject
{
	public System.Collections.Generic.List<HimeWork> himeWorkList;
	public HimeAbilityInfo abilityInfo;
}
