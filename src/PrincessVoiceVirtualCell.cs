/*
 * Data for one voice list entry: the princess, the voice type and the unlock status. All three are
 * set once in the constructor and read by PrincessVoiceRealCell to choose the label and decide
 * whether a tap plays.
 */
using TalsaRa;

/// <summary>
/// 姫ボイスリストの仮想セル
/// </summary>
public class PrincessVoiceVirtualCell : ListVirtualCellBase
{
	public PrincessVoiceVirtualCell(HimeWork work, GameDefine.HimeVoiceType voiceType, GameDefine.VoiceUnlockStatus unlockStatus, int loveIndex)
	{
		Work = work;
		VoiceType = voiceType;
		UnlockStatus = unlockStatus;
	}

	public HimeWork Work { get; private set; }
	public GameDefine.HimeVoiceType VoiceType { get; private set; }
	public GameDefine.VoiceUnlockStatus UnlockStatus { get; private set; }
}
