/*
 * Lays out a list of widgets in a row or column with gaps, then shifts the whole group to match a
 * chosen pivot. Each widget is placed after the running size, and the size grows by its gaps plus
 * its scaled width and height. A second pass adds the pivot offset to every widget, and null
 * entries are skipped in both passes. The layout runs from the inspector context menu, or every
 * frame when awlwaysUpdate is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainerOld : MonoBehaviour
{
	public Vector2 widgetsSize;
	[SerializeField]
	private List<ContainerWidget> containerWidgets;
	
	[SerializeField]
	private ContainerPivot pivot;
	[SerializeField]
	private bool awlwaysUpdate;
	
	[SerializeField]
	private bool forceSamePos;
	
	private void Update()
	{
		if(awlwaysUpdate)
			UpdateUIContainer();
	}
	
	[ContextMenu("Update widgets position")]
	public void UpdateUIContainer()
	{
		widgetsSize = Vector2.zero;
		bool toRight = false;
		// Left, Right and CenterX lay widgets out horizontally; Top, CenterY and Bottom lay them
		// out vertically, going downward.
		if(pivot == ContainerPivot.Left || pivot == ContainerPivot.Right || pivot == ContainerPivot.CenterX)
			toRight = true;
		for(int i = 0; i < containerWidgets.Count; i++)
		{
			ContainerWidget cWidget = containerWidgets[i];
			if(cWidget != null)
			{
				Transform cTransform = cWidget.widget.transform;
				if(toRight)
				{
					cWidget.widget.pivot = UIWidget.Pivot.Left;
					// With forceSamePos the other axis is set to 0; otherwise it keeps its current
					// value.
					cTransform.localPosition = new Vector3(widgetsSize.x+cWidget.preInterval, forceSamePos ? 0 : cTransform.localPosition.y, cTransform.localPosition.z);
				}
				else
				{
					cWidget.widget.pivot = UIWidget.Pivot.Top;
					cTransform.localPosition = new Vector3(forceSamePos ? 0 : cTransform.localPosition.x, -widgetsSize.y-cWidget.preInterval, cTransform.localPosition.z);
				}
				// Both axes grow for every widget, whichever direction is used. For example, two
				// widgets 100 wide at scale 1 with gaps of 10 before and 5 after: the first sits
				// at x 10, the second at x 125, and the total width is 230.
				widgetsSize = widgetsSize+ new Vector2(cWidget.preInterval+(float)cWidget.widget.width*cTransform.localScale.x + cWidget.nextInterval, cWidget.preInterval+(float)cWidget.widget.height*cTransform.localScale.y + cWidget.nextInterval);
			}
		}
		
		// CenterX moves left by half the width and Right by the full width; CenterY and the final
		// branch, Bottom, move up by half or all of the height. In the example above, CenterX puts
		// the widgets at -105 and 10.
		Vector3 moveToPivot = Vector3.zero;
		if(pivot == ContainerPivot.Left)
			moveToPivot = Vector3.zero;
		else if(pivot == ContainerPivot.Top)
			moveToPivot = Vector3.zero;
		else if(pivot == ContainerPivot.CenterX)
			moveToPivot = new Vector3(-widgetsSize.x*0.5f, 0, 0);
		else if(pivot == ContainerPivot.CenterY)
			moveToPivot = new Vector3(0, widgetsSize.y*0.5f, 0);
		else if(pivot == ContainerPivot.Right)
			moveToPivot = new Vector3(-widgetsSize.x, 0, 0);
		else 
			moveToPivot = new Vector3(0, widgetsSize.y, 0);
		
		for(int i = 0; i < containerWidgets.Count; i++)
		{
			ContainerWidget cWidget = containerWidgets[i];
			if(cWidget != null)
			{
				cWidget.widget.transform.localPosition += moveToPivot;
			}
		}
	}
	
	public enum ContainerPivot
	{
		Left,
		CenterX,
		Right,
		Top,
		CenterY,
		Bottom
	}
}

[Serializable]
public class ContainerWidget
{
	/// <summary>
	/// This gap comes before the widget and nextInterval comes after it; both count toward the
	/// container size.
	/// </summary>
	public float preInterval;
	public float nextInterval;
	public UIWidget widget;
}
