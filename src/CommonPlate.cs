/*
 * Sets up a title plate by reparenting it under a given object, setting its label and splitting
 * the plate width between the left and right background widgets.
 */
using UnityEngine;

public class CommonPlate : TalsaRa.MonoBehaviourExtend {

	public const int DEFAULT_PLATE_WIDTH = 88;

	[SerializeField] private UILabel _label;
	[SerializeField] private UIWidget _leftBg;
	[SerializeField] private UIWidget _rightBg;

	public void Initialize( GameObject parent, string title, int plateWidth )
	{
		MoveParentWithLocalTransform( parent );

		_label.text = title;

		// Integer halving, so an odd width such as 89 gives two halves of 44 and a total of 88.
		int harfWidth = plateWidth / 2;
		_leftBg.width = harfWidth;
		_rightBg.width = harfWidth;
	}

	public void Initialize( GameObject parent, string title )
	{
		Initialize( parent, title, DEFAULT_PLATE_WIDTH );
	}

}
