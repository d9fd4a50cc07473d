/*
 * Builds a plate row: it moves itself under a given parent, creates a CommonPlate child from a
 * prefab, places the value label at a left offset and shows an integer there.
 */
using UnityEngine;

public class CommonPlateGroup : TalsaRa.MonoBehaviourExtend {

	public const float DEFAULT_LABEL_LEFT_MARGIN = 88f;

	[SerializeField] private CommonPlate _platePrefab = null;
	[SerializeField] private UILabel _paramLabel = null;

	private CommonPlate _plate = null;


	/// <summary>
	/// The margin is simply the label's local x position; the setter keeps y and z unchanged.
	/// </summary>
	public float LabelLeftMargin {
		get {
			return _paramLabel.transform.localPosition.x;
		}
		set {
			_paramLabel.transform.localPosition = new Vector3(
				value,
				_paramLabel.transform.localPosition.y,
				_paramLabel.transform.localPosition.z
				);
		}
	}

	public void Initialize( GameObject parent, string plateName, int plateWidth, int paramValue )
	{
		MoveParentWithLocalTransform( parent );

		_plate = Instantiate( _platePrefab ) as CommonPlate;
		_plate.Initialize( this.gameObject, plateName, plateWidth );

		// Each Initialize resets the margin to the default, overwriting any earlier
		// LabelLeftMargin setting.
		_paramLabel.transform.localPosition = new Vector3(
			DEFAULT_LABEL_LEFT_MARGIN,
			_paramLabel.transform.localPosition.y,
			_paramLabel.transform.localPosition.z
			);

		UpdateParam( paramValue );
	}

	public void Initialize( GameObject parent, string plateName, int paramValue = 0 )
	{
		Initialize( parent, plateName, CommonPlate.DEFAULT_PLATE_WIDTH, paramValue );
	}

	public void UpdateParam( int paramValue )
	{
		_paramLabel.text = paramValue.ToString();
	}

}
