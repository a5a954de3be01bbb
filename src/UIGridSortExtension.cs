using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The project's own UIGrid.Reposition(items, order): lays items out in the order the sorted nodes give.
/// </summary>
public static class UIGridSortExtension
{
	public static void Reposition(this UIGrid grid, List<Transform> items, List<SortNode> order)
	{
		for (int i = 0; i < order.Count; i++)
		{
			grid.PlaceAt(items[order[i].index], i);
		}
	}
}
