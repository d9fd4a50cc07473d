/*
 * A serializable snapshot of a transform's local position, Euler rotation and scale. Set copies a
 * transform into the fields, and Get writes them back onto a transform.
 */
using UnityEngine;

[System.Serializable]
public class TransformDataSet
{
	public float px;
	public float py;
	public float pz;
	public float rx;
	public float ry;
	public float rz;
	public float sx;
	public float sy;
	public float sz;

	public TransformDataSet ()
	{
		
	}

	public void Get( Transform t )
	{
		t.localPosition = new Vector3( px, py, pz );
		// The rotation is kept as Euler angles taken from localEulerAngles, so round trips go
		// through Euler.
		t.localRotation = Quaternion.Euler( new Vector3( rx, ry, rz ) );
		t.localScale = new Vector3( sx, sy, sz );
	}

	public void Set( Transform t )
	{
		px = t.localPosition.x;
		py = t.localPosition.y;
		pz = t.localPosition.z;
		rx = t.localEulerAngles.x;
		ry = t.localEulerAngles.y;
		rz = t.localEulerAngles.z;
		sx = t.localScale.x;
		sy = t.localScale.y;
		sz = t.localScale.z;
	}
}
