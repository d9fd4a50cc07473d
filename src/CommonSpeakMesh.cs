/*
 * Draws a wedge-shaped outline as a flat mesh, from a base of width _baseWidth centred on the
 * local origin up to a tip, with an inner triangle filled in a second colour. Start builds the
 * mesh once and gives it to the MeshFilter. Update follows _speakTarget's local x and y and
 * recomputes the vertices only when that point changes.
 */
using System;
using UnityEngine;

public class CommonSpeakMesh : MonoBehaviour
{
	public GameObject _speakTarget;

	private MeshFilter _meshFilter;

	private Mesh _mesh;

	private Vector3[] _vertices;

	private Vector2 _nowPosition;

	public float _lineWidth = 4f;

	public float _baseWidth = 100f;

	public Vector2 _targetPosition = new Vector2(50f, 100f);

	public Color _lineColor = Color.black;

	public Color _innerColor = Color.white;

	private void Start()
	{
		this._mesh = new Mesh();
		this.CalcVertices();
		// Triangles 0-1-2 and 2-1-3 form the left border, 2-3-4 and 4-3-5 the right border, and
		// 6-7-8 the fill; Update replaces only the positions, so CalcVertices must keep these nine
		// vertices in this order.
		int[] triangles = new int[]
		{
			0,
			1,
			2,
			2,
			1,
			3,
			2,
			3,
			4,
			4,
			3,
			5,
			6,
			7,
			8
		};
		Vector2[] tempUV = new Vector2[9];
		Color[] tempColors = new Color[9];
		// Vertices 0 to 5 form the border and take the line colour.
		for (int i = 0; i < 6; i++)
		{
			tempColors[i] = this._lineColor;
			tempUV[i] = Vector2.zero;
		}
		for (int j = 6; j < 9; j++)
		{
			tempColors[j] = this._innerColor;
			tempUV[j] = Vector2.zero;
		}
		this._mesh.vertices = this._vertices;
		this._mesh.triangles = triangles;
		this._mesh.colors = tempColors;
		this._mesh.uv = tempUV;
		this._meshFilter = base.GetComponent<MeshFilter>();
		this._meshFilter.mesh = this._mesh;
	}

	private void Update()
	{
		this._targetPosition = new Vector2(this._speakTarget.transform.localPosition.x, this._speakTarget.transform.localPosition.y);
		if (this._nowPosition != this._targetPosition)
		{
			this.CalcVertices();
			this._meshFilter.mesh.vertices = this._vertices;
			this._nowPosition = this._targetPosition;
		}
	}

	private void CalcVertices()
	{
		float edgePosX = this._baseWidth / 2f;
		// factorLeft is the length along the base that gives the left edge a perpendicular
		// thickness of _lineWidth; with base 100, width 4 and tip (0,100) the angle is
		// atan(100/50), so both factors are 4/0.894 ≈ 4.47.
		float angle = Mathf.Atan(this._targetPosition.y / (edgePosX + this._targetPosition.x));
		float factorLeft = Mathf.Abs(this._lineWidth / Mathf.Sin(angle));
		angle = Mathf.Atan(this._targetPosition.y / (edgePosX - this._targetPosition.x));
		float factorRight = Mathf.Abs(this._lineWidth / Mathf.Sin(angle));
		// In that example factor is (100 − 8.94)/100 ≈ 0.91, which puts the inner tip (vertex 3)
		// at (0, 91.06).
		float factor = (this._baseWidth - factorLeft - factorRight) / this._baseWidth;
		this._vertices = new Vector3[9];
		this._vertices[0] = new Vector3(-edgePosX, 0f, 0f);
		this._vertices[1] = new Vector3(-edgePosX + factorLeft, 0f, 0f);
		this._vertices[2] = new Vector3(this._targetPosition.x, this._targetPosition.y, 0f);
		this._vertices[3] = new Vector3(this._targetPosition.x * factor, this._targetPosition.y * factor, 0f);
		this._vertices[4] = new Vector3(edgePosX, 0f, 0f);
		this._vertices[5] = new Vector3(edgePosX - factorRight, 0f, 0f);
		Vector3 lineRotVector = this._vertices[1] - this._vertices[3];
		Vector3 lineOutVector = this._vertices[5] - this._vertices[3];
		// The fill's base corners sit one unit past vertices 1 and 5, in the direction away from
		// the inner tip, and vertex 8 reuses that tip.
		this._vertices[6] = this._vertices[1] + Vector3.Normalize(lineRotVector);
		this._vertices[7] = this._vertices[5] + Vector3.Normalize(lineOutVector);
		this._vertices[8] = this._vertices[3];
	}
}
