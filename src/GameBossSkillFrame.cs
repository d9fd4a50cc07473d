/*
 * Finds four child widgets of a boss skill frame by name in Awake and gives other code get and set
 * access to the body, title and actuate labels and to the title line sprite. Awake also gives the
 * title and actuate labels fixed colors.
 */
using UnityEngine;

public class GameBossSkillFrame : MonoBehaviour {

	UILabel bodyText;
	UILabel titleText;
	UILabel actuateText;
	UISprite titleLineBg;

	public UILabel GetBodyText()
	{
		return bodyText;
	}

	public void SetBodyText( string txt )
	{
		bodyText.text = txt;
	}

	public UILabel GetTitleText()
	{
		return titleText;
	}

	public void SetTitleText( string txt )
	{
		titleText.text = txt;
	}

	public UILabel GetActuateText()
	{
		return actuateText;
	}

	public void SetActuateText( string txt )
	{
		actuateText.text = txt;
	}

	public UISprite GetTitleLineBgText()
	{
		return titleLineBg;
	}

	public void SetTitleLineBgText( UISprite lineBG )
	{
		titleLineBg = lineBG;
	}

	void Awake()
	{
		// Awake must run before any setter is used, because every field stays null until these
		// lookups run; if a child with one of these names is missing, FindChild returns null and
		// this line throws.
		bodyText = transform.FindChild ("BodyText").GetComponent<UILabel> ();
		titleText = transform.FindChild ("TitleText").GetComponent<UILabel> ();
		actuateText = transform.FindChild ("ActuateText").GetComponent<UILabel> ();
		titleLineBg = transform.FindChild ("TitleLineBg").GetComponent<UISprite> ();

		titleText.color = new Color32( 0xff, 0xC5, 0x00, 0xff );
		actuateText.color = new Color32( 0xff, 0x40, 0x1c, 0xff );
	}
}
