/*
 * Button wrapper that sets the label text and switches between a white, clickable look and a grey
 * look whose collider is off.
 */
using UnityEngine;

public class CommonSystemButton : TalsaRa.MonoBehaviourExtend {

	[SerializeField] private UILabel _label;
	[SerializeField] private UISprite _bg;
	[SerializeField] private BoxCollider _collider;

	public void SetText( string text )
	{
		_label.text = text;
	}

	public void ButtonEnable()
	{
		_label.color = Color.white;
		_bg.color = Color.white;
		_collider.enabled = true;
	}

	public void ButtonDisable()
	{
		// Grey tint for both label and background; turning the collider off is what actually
		// blocks input.
		_label.color = new Color( 0.5f, 0.5f, 0.5f, 1f );
		_bg.color = new Color( 0.5f, 0.5f, 0.5f, 1f );
		_collider.enabled = false;
	}
}
