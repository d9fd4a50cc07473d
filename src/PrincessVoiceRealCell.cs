/*
 * A list cell for one princess voice. It shows the localized voice name, or "???" with a lock mark
 * while the voice is locked, and plays the voice on tap. The click handler reads the virtual cell
 * the cell was last bound to, so a recycled cell plays the entry it currently shows.
 */
using UnityEngine;
using TalsaRa;

/// <summary>
/// 姫ボイスリストのセル (タップでボイス再生)
/// </summary>
public class PrincessVoiceRealCell : ListRealCellBase
{
	[SerializeField]
	private UILabel _voiceNameLabel; //ボイス名
	[SerializeField]
	private UISprite _lockSprite; //未開放表示

	private PrincessVoiceVirtualCell _virtualCell;

	protected override void UpdateCellView(ListVirtualCellBase newCellData)
	{
		_virtualCell = newCellData as PrincessVoiceVirtualCell;
		ClickAction = OnClickCell;
		bool isLock = _virtualCell.UnlockStatus == GameDefine.VoiceUnlockStatus.LOCK;
		// The localization key is "hime_voice_" plus the voice type's enum name in lower case.
		_voiceNameLabel.text = isLock ? "???" : Localize.Get("hime_voice_" + _virtualCell.VoiceType.ToString().ToLower());
		_lockSprite.enabled = isLock;
	}

	private void OnClickCell(ListRealCellBase cell)
	{
		// Locked entries do nothing on tap, not even the tap sound.
		if (_virtualCell.UnlockStatus == GameDefine.VoiceUnlockStatus.LOCK)
		{
			return;
		}
		SoundManager.PlaySE("Common", "tap");
		// ボイスOFFでも聞けるように強制再生
		PrincessVoiceManager.PlayVoice(_virtualCell.Work.HimeId, _virtualCell.VoiceType, "main", false, true);
	}
}
