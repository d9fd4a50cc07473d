using System.Collections.Generic;

public class PointIncentiveInfo : IPointIncentiveInfo
{	
	public PointIncentiveInfo ()
	{
	}

	//initialize copy class.
	public PointIncentiveInfo (IPointIncentiveInfo copyClass)
	{
		// Copies through Set; a null source only logs a warning, leaving item null and point zero.
		this.Set(copyClass);
	}
	
	#region IPointIncentiveInfo implementation
	
	/// <summary>
	/// Gets or sets the item.
	/// </summary>
	/// <value>The item.</value>
	public List<ItemData> item { get; set; }

	/// <summary>
	/// Gets or sets the point.
	/// </summary>
	/// <value>The point.</value>
	public int point { get; set; }

	/// <summary>
	/// Set the specified copyClass.
	/// </summary>
	/// <param name="copyClass">Copy class.</param>
	public void Set(IPointIncentiveInfo copyClass)
	{
		if(copyClass == null) 
		{
			UnityEngine.Debug.LogWarning ("PointIncentiveInfo copyClass Nothing!");
			return;
		}
		this.point = copyClass.point;
		// A new list is built even when the source has no items, so after a non-null Set item is
		// never null and the list is not shared.
		this.item = new List<ItemData>();
		if(copyClass.item != null && copyClass.item.Count > 0)
		{
			foreach( ItemData itemData in copyClass.item)
			{
				this.item.Add(new ItemData (itemData));
			}
		}
	}
			
	#endregion
}
