/*
 * Orders ObjectListView rows by the Counted flag of their PokerMachineOLVContainer alone.
 * Ascending puts counted rows first, and descending puts uncounted rows first. Rows with the same
 * flag compare equal, so their order within each group is whatever the sort leaves.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using BrightIdeasSoftware;
using DataEngine;

/// <summary>
/// A comparer that sorts machine rows by whether they have been counted; in ascending order counted rows come first
/// </summary>
internal sealed class CountedSortComparer : IComparer
{
	#region Constructors
	public CountedSortComparer(SortOrder order)
	{
		sortOrder = order;
	}
	#endregion
	#region Imports
	#endregion

	#region public functions
	public int Compare(object x, object y)
	{

		OLVListItem itemX = x as OLVListItem;
		OLVListItem itemY = y as OLVListItem;

		// If an item is not an OLVListItem, or its row object is another type, the as casts give
		// null and the Counted access throws.
		PokerMachineOLVContainer rowX = itemX.RowObject as PokerMachineOLVContainer;
		PokerMachineOLVContainer rowY = itemY.RowObject as PokerMachineOLVContainer;



		// Two rows with the same Counted flag return 0 before the order is checked.
		if (rowX.Counted && rowY.Counted)
			return 0;
		if (!rowX.Counted && !rowY.Counted)
			return 0;
		if (sortOrder == SortOrder.Ascending)
		{

			if (rowX.Counted)
				return -1;
			else if (rowY.Counted)
				return 1;
		}
		else
		{
			if (rowX.Counted)
				return 1;
			else if (rowY.Counted)
				return -1;
		}
		return 0;
	}
	#endregion
	#region Private Functions
	#endregion
	#region Variables
	private SortOrder sortOrder;
	#endregion

}
