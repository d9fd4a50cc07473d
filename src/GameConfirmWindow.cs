/*
 * Confirmation window that shows a princess skill. OnConfirmStart instantiates the SkillContainer
 * prefab under the main object and anchors it to the window sprite. It then fills the title, the
 * main text and four ability labels from the properties, which must be set before opening. Finally
 * it sizes the window from the rendered height of the main label.
 */
using UnityEngine;

/// <summary>
/// インゲームの確認ウィンドウ（姫スキルの名前・説明・特性）
/// </summary>
public class GameConfirmWindow : ConfirmWindow
{
	public string TitleText { get; set; }

	public string AbilityText0 { get; set; }
	public string AbilityText1 { get; set; }
	public string AbilityText2 { get; set; }
	public string AbilityText3 { get; set; }

	public void SetWindowAtlasName(string atlasName)
	{
		windowAtlasName = atlasName;
	}

	protected override void OnConfirmStart()
	{
		GameObject prefab = InGameUtility.InstantiateAddChild(_mainObject, Resources.Load("Game/Prefabs/GUI/Window/SkillContainer") as GameObject);
		// Anchoring to the window sprite keeps the content aligned with the window as it is
		// resized.
		prefab.GetComponent<UIAnchor>().container = windowSprite.gameObject;

		prefab.transform.Find("Title").GetComponent<UILabel>().text = TitleText;
		mainLabel = prefab.transform.Find("Text").GetComponent<UILabel>();
		mainLabel.text = MainText;

		// The prefab must contain children Ability0 to Ability3; a missing one makes Find return
		// null and the next line throw.
		string[] abilityTexts = { AbilityText0, AbilityText1, AbilityText2, AbilityText3 };
		for (int i = 0; i < abilityTexts.Length; i++)
		{
			UILabel abilityLabel = prefab.transform.Find("Ability" + i).GetComponent<UILabel>();
			// A null text becomes empty, so unused ability rows show blank.
			abilityLabel.text = abilityTexts[i] ?? string.Empty;
		}

		// The height grows with the main text; for example, a label 60 high gives a 540 by 350
		// window.
		size = new Vector2(540f, 290f + mainLabel.height);
		yoffset = 0f;
	}

	public virtual void OpenWindow()
	{
		Open();
	}

	public virtual void CloseWindow()
	{
		Close();
	}
}
