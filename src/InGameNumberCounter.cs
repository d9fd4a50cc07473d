/*
 * Builds a row of number displays under this object and shows each one only while its value is
 * nonzero. Generate must run first, because SetDrawNumber, ResetDrawNumber and Hide all use the
 * list it creates.
 */
using System.Collections.Generic;
using UnityEngine;

public class InGameNumberCounter : MonoBehaviour
{

	public UIAtlas atlas;
	public string numberSpriteName;
	public UIDrawNumber.Align align;
	public int depth;
	public float margin = 10;
	public float numberScale = 1.0f;

	private const float WIDTH_SIZE = 122f;

	List<UIDrawNumber> drawNumbers;
	int count;
	/// <summary>
	/// Counts calls per index, so a delayed hide runs only if no later call for that index came in.
	/// </summary>
	Dictionary<int, int> setVersions = new Dictionary<int, int>();

	public void Generate(int cnt)
	{
		count = cnt;
		drawNumbers = new List<UIDrawNumber>();
		for (int i = 0; i < count; i++)
		{
			GameObject obj = new GameObject ("Counter_" + i);
			InGameUtility.AddChild (obj, gameObject);

			Vector3 pos = obj.transform.localPosition;
			// Places displays a fixed 122 units apart, so index 2 sits at x = 244.
			pos.x = WIDTH_SIZE * i;
			obj.transform.localPosition = pos;

			UIDrawNumber drawNumber = obj.AddComponent<UIDrawNumber> ();
			drawNumber._atlas = atlas;
			drawNumber._margin = margin;
			drawNumber._numberSpriteName = numberSpriteName;
			drawNumber._numberScale = numberScale;
			drawNumber._align = align;
			drawNumber._depth = depth;
			drawNumbers.Add (drawNumber);
		}
		// Every display starts hidden until it is given a nonzero value.
		Hide ();
	}

	public void SetDrawNumber(int numValue, int index, bool isZeroDisplay = true)
	{
		drawNumbers [index].Number = numValue;
		int version;
		setVersions.TryGetValue (index, out version);
		version++;
		setVersions [index] = version;

		if (numValue == 0) {
			if (isZeroDisplay) {
				// With isZeroDisplay set, a zero stays visible for 0.15 seconds, then hides unless
				// a newer value was set for this index.
				Delayed.Execute(() => {
					if (setVersions [index] == version) {
						drawNumbers [index].gameObject.SetActive (false);
					}
				}, 0.15f);

			} else {
				drawNumbers [index].gameObject.SetActive (false);
			}
			return;
		} else {
			drawNumbers [index].gameObject.SetActive (true);
		}
		drawNumbers [index].Number = numValue;
	}

	public void ResetDrawNumber()
	{
		for (int i = 0; i < count; i++) {
			SetDrawNumber (0, i);
		}
	}

	private void Hide ()
	{
		foreach (UIDrawNumber obj in drawNumbers) {
			obj.gameObject.SetActive (false);
		}
	}
}
