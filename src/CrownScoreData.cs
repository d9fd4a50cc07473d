/*
 * Plain holder for the per-battle score breakdown that ResultCrownScoreGroup.SetScoreData copies
 * into its fields.
 */
using UnityEngine;

public class CrownScoreData
{
	public int nomalStageCount { get; set;}
	public int nomalstageScore { get; set;}
	public int bossStageScore { get; set;}
	public int rareBossStageScore { get; set;}
}
