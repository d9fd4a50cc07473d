/*
 * Fills the six profile labels from the hime's word entries for description, birthday, age, hobby,
 * likes and weaknesses.
 */
using UnityEngine;

/// <summary>
/// HomeHimeInformationDescription
/// プロフィール部分
/// </summary>
public class HomeHimeInformationDescription : MonoBehaviour
{
	[SerializeField]
	private UILabel _descriptionLabel;
	[SerializeField]
	private UILabel _birthdayLabel;
	[SerializeField]
	private UILabel _ageLabel;
	[SerializeField]
	private UILabel _hobbyLabel;
	[SerializeField]
	private UILabel _likeLabel;
	[SerializeField]
	private UILabel _weakLabel;

	/// <summary>
	/// データの更新
	/// </summary>
	public void UpdateParamter(HimeWork work)
	{
		// GetHimeWord gives an empty string when the master record or the entry is missing, so
		// such labels are cleared rather than left unchanged.
		_descriptionLabel.text = work.GetHimeWord(GameDefine.HimeWordType.DESCRIPTION);
		_birthdayLabel.text = work.GetHimeWord(GameDefine.HimeWordType.BIRTHDAY);
		_ageLabel.text = work.GetHimeWord(GameDefine.HimeWordType.AGE);
		_hobbyLabel.text = work.GetHimeWord(GameDefine.HimeWordType.HOBBY);
		_likeLabel.text = work.GetHimeWord(GameDefine.HimeWordType.LIKE);
		_weakLabel.text = work.GetHimeWord(GameDefine.HimeWordType.WEAK);
	}
}
