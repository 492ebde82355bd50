// Stand-in for ObjectListView 2.x (BrightIdeasSoftware; not in the package source here): the event
// arguments, the style holders, the decoration interfaces and the drag-and-drop pieces that the program
// uses. The style classes only hold their values.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>
    /// Sorts the list for a column; it usually sets the list's ListViewItemSorter.
    /// </summary>
    public delegate void SortDelegate(OLVColumn column, SortOrder sortOrder);

    public class CellEditEventArgs : EventArgs
    {
        public CellEditEventArgs(object rowObject, OLVColumn column, object value)
        {
            RowObject = rowObject;
            Column = column;
            Value = value;
            NewValue = value;
        }

        public object RowObject { get; private set; }

        public OLVColumn Column { get; private set; }

        /// <summary>
        /// The value before the edit.
        /// </summary>
        public object Value { get; private set; }

        /// <summary>
        /// The edited value, converted to the type of the column's aspect.
        /// </summary>
        public object NewValue { get; set; }

        public bool Cancel { get; set; }
    }

    public class CellClickEventArgs : EventArgs
    {
    }

    public class FormatCellEventArgs : EventArgs
    {
        public OLVListItem Item { get; internal set; }

        public OLVListSubItem SubItem { get; internal set; }

        public OLVColumn Column { get; internal set; }

        public int ColumnIndex { get; internal set; }

        public object RowObject { get; internal set; }
    }

    public class BeforeSortingEventArgs : EventArgs
    {
        public BeforeSortingEventArgs(OLVColumn column, SortOrder order)
        {
            ColumnToSort = column;
            SortOrder = order;
        }

        public OLVColumn ColumnToSort { get; private set; }

        public SortOrder SortOrder { get; private set; }

        /// <summary>
        /// Set by a handler that has sorted the list itself (or wants no sort).
        /// </summary>
        public bool Handled { get; set; }
    }

    public class AfterSortingEventArgs : EventArgs
    {
    }

    public class OlvDropEventArgs : EventArgs
    {
        public OlvDropEventArgs(object dataObject)
        {
            DataObject = dataObject;
        }

        /// <summary>
        /// The dragged data: an OLVDataObject when the rows came from an ObjectListView.
        /// </summary>
        public object DataObject { get; private set; }
    }

    /// <summary>
    /// The data of a row drag: the source list and its dragged model objects.
    /// </summary>
    public class OLVDataObject : DataObject
    {
        public OLVDataObject(ObjectListView listView, IList modelObjects)
        {
            ListView = listView;
            ModelObjects = modelObjects;
        }

        internal ObjectListView ListView { get; private set; }

        public IList ModelObjects { get; private set; }
    }

    /// <summary>
    /// Lets the selected rows be dragged out of the list.
    /// </summary>
    public class SimpleDragSource
    {
    }

    /// <summary>
    /// Lets dragged rows be dropped between rows to move them there.
    /// </summary>
    public class RearrangingDropSink
    {
        public RearrangingDropSink(bool acceptDropsFromOtherLists)
        {
            AcceptExternal = acceptDropsFromOtherLists;
        }

        /// <summary>
        /// Rows dragged from another ObjectListView are moved into this one.
        /// </summary>
        internal bool AcceptExternal { get; private set; }
    }

    public interface IOverlay
    {
        void Draw(ObjectListView olv, Graphics g, Rectangle r);
    }

    public interface IDecoration : IOverlay
    {
        OLVListItem ListItem { get; set; }

        OLVListSubItem SubItem { get; set; }
    }

    public class HeaderStateStyle
    {
        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }

        public Color FrameColor { get; set; }

        public float FrameWidth { get; set; }
    }

    public class HeaderFormatStyle
    {
        public HeaderStateStyle Hot { get; set; }

        public HeaderStateStyle Normal { get; set; }

        public HeaderStateStyle Pressed { get; set; }
    }

    public class HotItemStyle
    {
        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }
    }
}
