/*
 * Draws a 2px blue rounded outline around the selected row of an ObjectListView, as both a
 * decoration and an overlay. Draw finds the row from the list's own selection each time and does
 * not use the stored ListItem. SubItem always returns null and ignores what is assigned to it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BrightIdeasSoftware;
using DataEngine;

public sealed class SelectionOverlay : IDecoration, IOverlay
{
	#region Constructors
	#endregion
	#region Imports
	public SelectionOverlay()
	{
	}
	#endregion

	#region public functions
	#endregion
	#region Private Functions
	public OLVListItem ListItem
	{
		get
		{
			return listItem;
		}
		set
		{
			listItem = value;
		}
	}

	public OLVListSubItem SubItem
	{
		get
		{
			return null;
		}
		set
		{
		}
	}
	/// <summary>
	/// Draws a rounded outline around the single selected row of the list
	/// </summary>
	public void Draw(ObjectListView olv, Graphics g, Rectangle r)
	{
		// No outline is drawn when no row or several rows are selected.
		if (olv.SelectedIndices.Count != 1)
		{
			return;
		}
		int index = olv.SelectedIndices[0];
		var item = olv.GetItem(index);

		Rectangle rect = item.Bounds;

		// Adds one pixel above and one below, 2px taller in all, so the outline clears the row's
		// own edges.
		rect.Inflate(0, 1);

		using (var path = this.GetRoundedRect(rect, 10.0f))
		using (var pen = new Pen(Color.Blue, 2.0f))
		{
			g.DrawPath(pen, path);
		}
	}

	//Returns rounded rect instead of regular right angle rect
	private GraphicsPath GetRoundedRect(RectangleF rect, float diameter)
	{
		GraphicsPath path = new GraphicsPath();

		// Four 90-degree arcs go clockwise from the top-left corner, each with a 10px diameter, so
		// a 5px radius. CloseFigure and the arc joins supply the straight sides.
		RectangleF arc = new RectangleF(rect.X, rect.Y, diameter, diameter);
		path.AddArc(arc, 180, 90);

		arc.X = rect.Right - diameter;
		path.AddArc(arc, 270, 90);

		arc.Y = rect.Bottom - diameter;
		path.AddArc(arc, 0, 90);

		arc.X = rect.Left;
		path.AddArc(arc, 90, 90);

		path.CloseFigure();

		return path;
	}
	#endregion
	#region Variables
	private OLVListItem listItem;
	#endregion
}
