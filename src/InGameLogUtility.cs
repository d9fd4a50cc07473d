/*
 * Builds colored rich-text strings for in-game debug output and prints composite state dumps to
 * the Unity console. The single-message formatters wrap the text in a RichTextUtil color, and most
 * of them prefix a bracketed tag. When IsDebug is false they return an empty string instead. The
 * Print methods read live state from GameNGUIManager, GameInGameDataManager and GameCommonStatus
 * and assemble sections through the private generators. Line and BR join those sections into a
 * single Debug.Log call.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// InGame用Debug.Log機能
/// </summary>
public class InGameLogUtility
{
	/// <summary>
	/// Public static switch read at the start of every method here; false turns each formatter into
	/// an empty-string return and each Print method into a no-op.
	/// </summary>
	public static bool IsDebug = true;

	/// <summary>
	///  Regression
	/// </summary>
	/// <param name="msg">Message.</param>
	public static object Regression(object msg)
	{
		// When disabled the message is dropped entirely; the same guard opens each of the
		// formatters below.
		if (!IsDebug)
		{
			return string.Empty;
		}
		return RichTextUtil.White("【Resgression】 : " + msg);
	}

	/// <summary>
	/// State machine
	/// </summary>
	/// <returns>The status.</returns>
	/// <param name="msg">Message.</param>
	public static object Status(object msg)
	{
		if (!IsDebug)
		{
			return string.Empty;
		}
		return RichTextUtil.Magenta("【Status】 : " + msg);
	}

	/// <summary>
	/// Game main sequence
	/// </summary>
	/// <returns>The sequence.</returns>
	/// <param name="msg">Message.</param>
	public static object GameSequence(object msg)
	{
		if (!IsDebug)
		{
			return string.Empty;
		}
		return RichTextUtil.Yellow("【Sequence】 : " + msg);
	}

	/// <summary>
	/// Loging info
	/// </summary>
	/// <returns>The loging.</returns>
	/// <param name="msg">Message.</param>
	public static object Log(object msg)
	{
		if (!IsDebug)
		{
			return string.Empty;
		}
		// Unlike the other formatters, no tag is prepended; the message object is passed to
		// LightGrey as it is.
		return RichTextUtil.LightGrey(msg);
	}

	/// <summary>
	/// Impotant
	/// </summary>
	/// <returns>The impotant.</returns>
	/// <param name="msg">Message.</param>
	public static object Impotant(object msg)
	{
		if (!IsDebug)
		{
			return string.Empty;
		}

		return RichTextUtil.Red("【Impotant】 : " + msg);
	}


	/// <summary>
	/// Hime special skill
	/// </summary>
	/// <returns>The hime skill.</returns>
	/// <param name="msg">Message.</param>
	public static object HimeSkill(object msg)
	{
		if (!IsDebug)
		{
			return string.Empty;
		}

		return RichTextUtil.Blue("【Skill】 : " + msg);
	}

	/// <summary>
	/// PlayerData save
	/// </summary>
	/// <returns>The save.</returns>
	/// <param name="msg">Message.</param>
	public static object Save(object msg)
	{
		if (!IsDebug)
		{
			return string.Empty;
		}

		return RichTextUtil.Yellow("【Save】 : " + msg);
	}

	/// <summary>
	/// Result
	/// </summary>
	/// <returns>The result.</returns>
	/// <param name="msg">Message.</param>
	public static object Result(object msg)
	{
		if (!IsDebug)
		{
			return string.Empty;
		}
		return RichTextUtil.Yellow("【Result】 : " + msg);
	}

	/// <summary>
	/// Leader skill log
	/// </summary>
	/// <returns>The leader skill.</returns>
	/// <param name="msg">Message.</param>
	public static object LeaderSkill(object msg)
	{
		if (!IsDebug)
		{
			return string.Empty;
		}
		return RichTextUtil.LightCyan("【LS】 : " + msg);

	}

	/// <summary>
	/// Ability log
	/// </summary>
	/// <param name="msg">Message.</param>
	public static object Ability(object msg)
	{
		if (!IsDebug)
		{
			return string.Empty;
		}
		return RichTextUtil.LightGreen("【Ability】 : " + msg);

	}

	/// <summary>
	/// boss skill
	/// </summary>
	/// <returns>The boss skill.</returns>
	/// <param name="msg">Message.</param>
	public static object BossSkill(object msg)
	{
		if (!IsDebug)
		{
			return string.Empty;
		}
		return RichTextUtil.Purple("【BossSkill】 : " + msg);
	}


	/// <summary>
	/// Same guard and pattern as BossSkill, with its own tag and orange color.
	/// </summary>
	public static object EnemySkill(object msg)
	{
		if (!IsDebug)
		{
			return string.Empty;
		}
		return RichTextUtil.Orange("【EnemySkill】 : " + msg);
	}

	/// <summary>
	/// just for value update
	/// </summary>
	/// <param name="msg">Message.</param>
	public static object UpdateValue(object msg)
	{
		if (!IsDebug)
		{
			return string.Empty;
		}
		return RichTextUtil.Pink("【UpdateValue】 : " + msg);
	}

	/// <summary>
	/// Prints the initilize log.
	/// </summary>
	public static void PrintInitilizeStatusLog()
	{

		if (!IsDebug)
		{
			return;
		}
		// GenerateStatus supplies the summary block, then a newline, then the per-unit table from
		// EachPrincessStatus. Line wraps both under the title, giving "## Status : " followed by
		// the block on the next line, because GenerateStatus starts with a newline.
		string statusLog = Line("## Status", GenerateStatus() + BR() + EachPrincessStatus()).ToString();

		Debug.Log(RichTextUtil.Yellow("<b>###############【LOG】InitializeLog ###############</b>") + BR() + statusLog);
	}

	/// <summary>
	/// Prints the shot log.
	/// </summary>
	/// <param name="attackPattern">Attack pattern.</param>
	/// <param name="direction">Direction.</param>
	/// <param name="lsSkkillCtr">Ls skkill ctr.</param>
	/// <param name="skillCtr">Skill ctr.</param>
	/// <param name="abCtr">Ab ctr.</param>
	public static void PrintShotLog(GameCommonStatus.GameAttackPattern attackPattern,
		Vector3 direction,
		GameLeaderSkillController lsSkkillCtr,
		GameSkillController skillCtr,
		GameAbilityController abCtr)
	{
		if (!IsDebug)
		{
			return;
		}
		// Each section becomes a string up front, and Line appends its own newline. The attack
		// pattern, the direction and the status block therefore land on consecutive lines as
		// "title : value" pairs.
		string generateAttackPattern = Line("GameAttackPattern", attackPattern).ToString();
		string generateDirectionVec = Line("direction", direction).ToString();
		string generateStatusLog = Line("## Status", GenerateStatus()).ToString();
		string generateLsLog = Line("## LS", GenerateLSLog(lsSkkillCtr)).ToString();
		string generateSkillLog = Line("## Skill", GenerateSkillLog(skillCtr)).ToString();
		string generateAbLog = Line("## Ablity", GenerateAbLog(abCtr)).ToString();

		// Attack pattern, direction and status run together. LS, Skill and Ability are each
		// preceded by an extra BR, which leaves a blank line before each of them.
		Debug.Log(RichTextUtil.Yellow("<b>###############【LOG】ShotLog ###############</b>") + 
			BR() + 
			generateAttackPattern +
			generateDirectionVec + 
			generateStatusLog + 
			BR() +
			generateLsLog + 
			BR() +
			generateSkillLog +
			BR() +
			generateAbLog
		);
	}

	/// <summary>
	/// Prints the player turn log.
	/// </summary>
	/// <param name="lsSkkillCtr">Ls skkill ctr.</param>
	/// <param name="skillCtr">Skill ctr.</param>
	/// <param name="abCtr">Ab ctr.</param>
	public static void PrintPlayerTurnLog(
		GameLeaderSkillController lsSkkillCtr,
		GameSkillController skillCtr,
		GameAbilityController abCtr)
	{
		if (!IsDebug)
		{
			return;
		}
		// The per-unit table is appended after Line's trailing newline here. In
		// PrintInitilizeStatusLog it sits inside the Line value instead.
		string generateStatusLog = Line("## Status", GenerateStatus()).ToString() + EachPrincessStatus();
		string generateLsLog = Line("## LS", GenerateLSLog(lsSkkillCtr)).ToString();
		string generateSkillLog = Line("## Skill", GenerateSkillLog(skillCtr)).ToString();
		string generateAbLog = Line("## Ablity", GenerateAbLog(abCtr)).ToString();

		// A single BR separates status from LS. The LS, Skill and Ability blocks then follow one
		// another directly, each ending with the newline Line adds.
		Debug.Log(RichTextUtil.Yellow("<b>###############【LOG】PlayerTurnLog ###############</b>") +
			BR() +
			generateStatusLog +
			BR() +
			generateLsLog +
			generateSkillLog +
			generateAbLog
		);
	}



	/// <summary>
	/// 各ユニットの体力表を生成
	/// </summary>
	/// <returns>The princess status.</returns>
	private static object EachPrincessStatus()
	{
		string princessProgress = string.Empty;
		int size = GameNGUIManager.GetPrincessCount();
		int sumHp = 0;
		int sumStr = 0;
		int sumBaseHp = 0;

		// Walks unit indices from 0 to GetPrincessCount() - 1. At each index it pairs the icon's
		// HimeWork (current and base stats) with the IHimeInfo name, and sums HP, base HP and STR
		// across all units. With a count of zero only the zero totals are printed.
		for (int i = 0; i < size; i++)
		{
			GamePrincessContent content = GameNGUIManager.GetPrincessContainer().GetPrincessContent(i);
			HimeWork work = content.GetPrincessIconController().Work;
			IHimeInfo princess = GameInGameDataManager.GetPrincessInfo(i);

			// Each unit gets three lines: the bold name, "HP : hp / base" in cyan, and then STR
			// with its base plus the leader-skill attack ratio for that index.
			princessProgress +=
				RichTextUtil.White(RichTextUtil.Bold(princess.GetName()))
				+ BR() +
				RichTextUtil.Cyan(" HP : " + work.Hp + " / " + work.HpBase)
				+ BR() +
				"STR : " + work.Str +
				" / " + work.StrBase +
				" LS Ratio : " + GameInGameDataManager.GetInGameDataRatio().GetLSBonusAttackRatio(i)+
				BR();
			sumHp += work.Hp;
			sumStr += work.Str;
			sumBaseHp += work.HpBase;
		}
		// Totals follow the table; for example, two units with HP 300 and 200 give "SUM HP : 500".
		// SUM STR ends the block without a trailing newline.
		princessProgress += BR() + RichTextUtil.Cyan("SUM HP : " + sumHp) + BR();
		princessProgress += BR() + RichTextUtil.LightCyan("SUM BASE HP : " + sumBaseHp) + BR();

		princessProgress += RichTextUtil.Pink("SUM STR : " + sumStr);

		// The leading newline pushes the table onto the line after whatever title it is wrapped
		// under.
		return BR() + princessProgress;
	}

	/// <summary>
	/// Player初期状態のStatus生成
	/// </summary>
	/// <returns>ステータスを返す。</returns>
	private static object GenerateStatus()
	{
		// Serial number of the current unit, used both as the index for the combo critical count
		// and as the printed himeIndex.
		int attackPrincess = GameNGUIManager.GetPrincessSerialNumber();

		// Each Line yields "title : value\n", so the block reads one stat per line, and the HP
		// line gets one extra BR that leaves a blank line after it. Two entries share the title
		// Combo: first the combo bonus, then the critical flag and count for the current unit.
		string status =
			Line("HP/MAX/DEFAULT",
			RichTextUtil.Cyan(GameInGameDataManager.GetTempQuestStatus().hp + " / " + GameInGameDataManager.GetTempQuestStatus().maxHp + " / " + GameInGameDataManager.GetInGameDataRatio().DefaultHPUp)) + BR() +

			Line("STR", RichTextUtil.Pink(GameInGameDataManager.GetTempQuestStatus().str + "/" + GameInGameDataManager.GetTempQuestStatus().baseStr)) +
			Line("AT", GameInGameDataManager.GetTempQuestStatus().attackTime) +
			Line("Speed/baseSpeed", GameInGameDataManager.GetTempQuestStatus().speed + "/" + GameInGameDataManager.GetTempQuestStatus().baseSpeed) +
			Line("Critical", GameInGameDataManager.GetInGameDataRatio().CriticalRatio) +
			Line("CriticalTimes", GameInGameDataManager.GetInGameDataRatio().CriticalTimes) +
			Line("Combo", GameInGameDataManager.GetInGameDataRatio().AddComboBonus) +

			Line("Combo", "IsCritical : " + GameInGameDataManager.GetInGameComboManager().IsCritical +
				" : value : " + GameInGameDataManager.GetInGameComboManager().GetCriticalCountValue(attackPrincess) +
				" himeIndex : " + attackPrincess) +

			Line("RecoverUpRatio", GameInGameDataManager.GetInGameDataRatio().GetRecoverUpRatio()) +
			Line("Slip", GameCommonStatus.IsAntiSlip) +
			Line("Needle", GameCommonStatus.IsAntiNeedle) +
			Line("Needle recover", GameCommonStatus.NeedleRecover) +
			Line("IsObstacleDirChange", GameCommonStatus.IsObstacleDirChange) +
			Line("SpeedChange", GameCommonStatus.IsObstacleSpeedChange) +
			Line("ObstacleSkill", GameCommonStatus.IsObstacleSkill) +
			Line("Kinoko", GameCommonStatus.IsObstacleKinoko) +
			Line("IsBranchEater", GameCommonStatus.IsBranchEater);

		// The leading newline places the first stat below the "## Status" title line.
		return BR() + status;
	}

	/// <summary>
	/// AbilityログGenerator
	/// </summary>
	/// <returns>ログを返す。</returns>
	/// <param name="ctr">Ability Controller.</param>
	private static string GenerateAbLog(GameAbilityController ctr)
	{
		string generatedLog = string.Empty;

		var allAbilities = ctr.GetHimeAbilitiesInfo();

		// A null ability table yields "None" on its own line below the title.
		if (allAbilities == null)
		{
			return BR() + "None";
		}

		// Indexed by the current unit's serial number, so only that unit's abilities are listed,
		// one type per line.
		var currentPriAbilities = allAbilities[GameNGUIManager.GetPrincessSerialNumber()];

		foreach (HimeAbilityInfo info in currentPriAbilities)
		{
			generatedLog +=  info.type + BR();
		}


		return BR() + generatedLog;
	}

	/// <summary>
	/// SkillログGenerator
	/// </summary>
	/// <returns>ログを返す。</returns>
	/// <param name="ctr">GameSkillController.</param>
	private static string GenerateSkillLog(GameSkillController ctr)
	{
		var skillBaseList = ctr.GetSkillBaseList();

		// Unlike GenerateAbLog, this "None" has no leading newline, so it ends up on the title
		// line as "## Skill : None".
		if (skillBaseList == null)
		{
			return "None";
		}
		string generatedLog = string.Empty;
		foreach (var v in skillBaseList.Values)
		{
			var isRun = v.isRun;
			// The rest-turn value is read from the unit at the current serial number, so every
			// line in one call shows the same count.
			var turn = GameInGameDataManager.GetPlayerData().GetSelectedPrincess(GameNGUIManager.GetPrincessSerialNumber()).GetSkillDuration();

			generatedLog += v.SkillType.ToString() + ": isRun :" +
			isRun + "rest turn : " + turn + BR();
		}

		return BR() + generatedLog;
	}

	/// <summary>
	/// LSログGenerator
	/// </summary>
	/// <returns>ログを返す。</returns>
	/// <param name="ctr">LS Controller.</param>
	private static string GenerateLSLog(GameLeaderSkillController ctr)
	{
		var lsBaseList = ctr.GetLeaderSkillBaseList();
		// Same convention as the skill log: a null list gives "## LS : None" on a single line.
		if (lsBaseList == null)
		{
			return "None";
		}
		string generatedLog = string.Empty;
		// The base list holds lists; entries from all inner lists are flattened into one cyan line
		// each.
		foreach (List<GameLeaderSkillBase> lsList in lsBaseList)
		{
			foreach (GameLeaderSkillBase lsBase in lsList)
			{
				// Null entries and entries without a SkillType are reported through Debug.LogError
				// and skipped, so the remaining skills still appear.
				if (lsBase == null)
				{
					Debug.LogError("LS not exist.");
					continue;
				}

				if (lsBase.SkillType == null)
				{
					Debug.LogError("LS SkillType not exist. : ls"+lsBase);
					continue;
				}
				generatedLog +=
					RichTextUtil.Cyan(lsBase.SkillType.ToString()) + BR();
			}

		}

		return BR() + generatedLog;
	}



	/// <summary>
	/// Lineのプロパティメソッド
	/// </summary>
	/// <returns>行を返す。</returns>
	/// <param name="title">タイトル</param>
	/// <param name="value">値</param>
	private static object Line(object title, object value)
	{
		// Joins by string concatenation, so any title or value type works and null comes out
		// empty; for example, Line("AT", 3) gives "AT : 3\n".
		return title + " : " + value + "\n";
	}

	/// <summary>
	/// 改行
	/// </summary>
	/// <returns>改行文字を返す。</returns>
	private static string BR()
	{

		// Plain newline used as the separator throughout; Line ends with the same character.
		return "\n";
	}



}
