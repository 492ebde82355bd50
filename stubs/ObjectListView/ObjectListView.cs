// Stand-in for ObjectListView 2.x (BrightIdeasSoftware; not in the package source here): a ListView in
// Details view that shows a list of model objects. Each row is an OLVListItem whose cells are read from
// the row object through the visible columns' AspectName. It covers what the program uses: adding and
// removing objects, selection by object, visible columns, FormatCell, refresh on PropertyChanged, cell
// editing with a TextBox, sorting on a header click, decorations and rearranging rows by drag and drop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class ObjectListView : ListView, ISupportInitialize
    {
        public enum CellEditActivateMode
        {
            None,
            SingleClick,
            DoubleClick
        }

        public ObjectListView()
        {
            View = View.Details;
            AllColumns = new List<OLVColumn>();
            // Mono's ListView paints its rows in an inner control that covers the list, so the
            // decorations are drawn from that control's Paint; on Windows from WM_PAINT (WndProc).
            FieldInfo field = typeof(ListView).GetField("item_control", BindingFlags.NonPublic | BindingFlags.Instance);
            rowsControl = field == null ? null : field.GetValue(this) as Control;
            if (rowsControl != null)
            {
                rowsControl.Paint += (sender, e) => DrawDecorations(e.Graphics);
            }
        }

        public event EventHandler<AfterSortingEventArgs> AfterSorting;

        public event EventHandler<BeforeSortingEventArgs> BeforeSorting;

        public event EventHandler<CellClickEventArgs> CellClick;

        public event EventHandler<CellEditEventArgs> CellEditStarting;

        public event EventHandler<CellEditEventArgs> CellEditFinishing;

        public event EventHandler<FormatCellEventArgs> FormatCell;

        public event EventHandler<OlvDropEventArgs> Dropped;

        /// <summary>
        /// Raised once after the selected rows change (after the current message when the user
        /// changes the selection, at once when a property or method of this class does).
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Every column, shown or not; RebuildColumns shows the ones whose IsVisible is true.
        /// </summary>
        public List<OLVColumn> AllColumns { get; private set; }

        /// <summary>
        /// The model objects in the order they were given (a sort reorders only the rows).
        /// </summary>
        public IEnumerable Objects
        {
            get
            {
                return objects;
            }
            set
            {
                SetSubscribed(objects, false);
                objects = new List<object>();
                if (value != null)
                {
                    foreach (object row in value)
                    {
                        objects.Add(row);
                    }
                }
                SetSubscribed(objects, UseNotifyPropertyChanged);
                BuildList();
            }
        }

        /// <summary>
        /// The row object of the one selected row; null when none or several rows are selected.
        /// </summary>
        public object SelectedObject
        {
            get
            {
                if (SelectedIndices.Count != 1)
                {
                    return null;
                }
                return GetItem(SelectedIndices[0]).RowObject;
            }
            set
            {
                OLVListItem item = FindItem(value);
                SelectedIndex = item == null ? -1 : item.Index;
            }
        }

        public IList SelectedObjects
        {
            get
            {
                ArrayList list = new ArrayList();
                foreach (int index in SelectedIndices)
                {
                    list.Add(GetItem(index).RowObject);
                }
                return list;
            }
        }

        /// <summary>
        /// The index of the one selected row, or -1. Setting selects only that row (-1 selects none).
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return SelectedIndices.Count == 1 ? SelectedIndices[0] : -1;
            }
            set
            {
                ChangeSelection(() =>
                {
                    SelectedIndices.Clear();
                    if (value >= 0 && value < Items.Count)
                    {
                        Items[value].Selected = true;
                        Items[value].Focused = true;
                        if (IsHandleCreated)
                        {
                            EnsureVisible(value);
                        }
                    }
                });
            }
        }

        public int TopItemIndex
        {
            get
            {
                return TopItem == null ? -1 : TopItem.Index;
            }
            set
            {
                if (value >= 0 && value < Items.Count)
                {
                    TopItem = Items[value];
                }
            }
        }

        public CellEditActivateMode CellEditActivation { get; set; }

        /// <summary>
        /// Called on a sort instead of the sort by aspect value.
        /// </summary>
        public SortDelegate CustomSorter { get; set; }

        public SimpleDragSource DragSource { get; set; }

        public RearrangingDropSink DropSink
        {
            get
            {
                return dropSink;
            }
            set
            {
                dropSink = value;
                if (value != null)
                {
                    AllowDrop = true;
                }
            }
        }

        /// <summary>
        /// The order of the last sort. None stops the rows being sorted again when objects change.
        /// </summary>
        public new SortOrder Sorting { get; set; }

        public HeaderFormatStyle HeaderFormatStyle { get; set; }

        public HotItemStyle HotItemStyle { get; set; }

        public bool CellEditUseWholeCell { get; set; }

        /// <summary>
        /// Odd rows get AlternateRowBackColor.
        /// </summary>
        public bool UseAlternatingBackColors { get; set; }

        public Color AlternateRowBackColor { get; set; }

        /// <summary>
        /// Raise FormatCell for every cell when a row is filled.
        /// </summary>
        public bool UseCellFormatEvents { get; set; }

        public bool UseCustomSelectionColors { get; set; }

        public bool UseTranslucentSelection { get; set; }

        public Color HighlightBackgroundColor { get; set; }

        public Color HighlightForegroundColor { get; set; }

        /// <summary>
        /// Refresh a row when its object raises INotifyPropertyChanged.PropertyChanged.
        /// </summary>
        public bool UseNotifyPropertyChanged
        {
            get
            {
                return useNotifyPropertyChanged;
            }
            set
            {
                SetSubscribed(objects, false);
                useNotifyPropertyChanged = value;
                SetSubscribed(objects, value);
            }
        }

        /// <summary>
        /// Kept and drawn over the list after it paints.
        /// </summary>
        public void AddDecoration(IDecoration decoration)
        {
            decorations.Add(decoration);
            Invalidate();
        }

        public void AddObject(object modelObject)
        {
            AddObjects(new object[] { modelObject });
        }

        public void AddObjects(ICollection modelObjects)
        {
            InsertObjects(objects.Count, modelObjects);
        }

        /// <summary>
        /// Inserts into the model list at the index (clamped to 0..count) and rebuilds the rows.
        /// </summary>
        public void InsertObjects(int index, ICollection modelObjects)
        {
            index = Math.Max(0, Math.Min(index, objects.Count));
            List<object> added = new List<object>();
            foreach (object row in modelObjects)
            {
                added.Add(row);
            }
            objects.InsertRange(index, added);
            SetSubscribed(added, UseNotifyPropertyChanged);
            BuildList();
        }

        public void RemoveObject(object modelObject)
        {
            RemoveObjects(new object[] { modelObject });
        }

        public void RemoveObjects(ICollection modelObjects)
        {
            List<object> removed = new List<object>();
            foreach (object row in modelObjects)
            {
                removed.Add(row);
            }
            foreach (object row in removed)
            {
                objects.Remove(row);
            }
            SetSubscribed(removed, false);
            ChangeSelection(() =>
            {
                BeginUpdate();
                for (int i = Items.Count - 1; i >= 0; i--)
                {
                    if (removed.Contains(GetItem(i).RowObject))
                    {
                        Items.RemoveAt(i);
                    }
                }
                FillAllItems();
                EndUpdate();
            });
        }

        public void ClearObjects()
        {
            SetSubscribed(objects, false);
            objects.Clear();
            ChangeSelection(() => Items.Clear());
        }

        public void DeselectAll()
        {
            ChangeSelection(() => SelectedIndices.Clear());
        }

        /// <summary>
        /// Shows the columns of AllColumns whose IsVisible is true, in that order, and rebuilds the rows.
        /// A column that is shown but missing from AllColumns is added to it first.
        /// </summary>
        public void RebuildColumns()
        {
            FinishCellEdit();
            foreach (ColumnHeader header in Columns)
            {
                OLVColumn shown = header as OLVColumn;
                if (shown != null && !AllColumns.Contains(shown))
                {
                    AllColumns.Add(shown);
                }
            }
            BeginUpdate();
            Columns.Clear();
            foreach (OLVColumn column in AllColumns)
            {
                if (column.IsVisible)
                {
                    Columns.Add(column);
                }
            }
            EndUpdate();
            BuildList();
        }

        public OLVListItem GetItem(int index)
        {
            return (OLVListItem)Items[index];
        }

        public int GetItemCount()
        {
            return Items.Count;
        }

        /// <summary>
        /// Raises BeforeSorting; unless a handler set Handled, calls CustomSorter or sorts the rows by
        /// the column's aspect value; then raises AfterSorting.
        /// </summary>
        public void Sort(OLVColumn columnToSort, SortOrder order)
        {
            lastSortColumn = columnToSort;
            Sorting = order;
            BeforeSortingEventArgs args = new BeforeSortingEventArgs(columnToSort, order);
            BeforeSorting?.Invoke(this, args);
            if (!args.Handled)
            {
                BeginUpdate();
                if (CustomSorter != null)
                {
                    CustomSorter(columnToSort, order);
                }
                else
                {
                    ListViewItemSorter = new ColumnComparer(columnToSort, order);
                }
                FillAllItems();
                EndUpdate();
            }
            AfterSorting?.Invoke(this, new AfterSortingEventArgs());
        }

        /// <summary>
        /// Starts editing a cell with a TextBox over it, if the list allows editing, the column is
        /// editable, its aspect can be written and no CellEditStarting handler cancels.
        /// </summary>
        public void EditSubItem(OLVListItem item, int subItemIndex)
        {
            FinishCellEdit();
            if (item == null || CellEditActivation == CellEditActivateMode.None || subItemIndex < 0 || subItemIndex >= Columns.Count)
            {
                return;
            }
            OLVColumn column = Columns[subItemIndex] as OLVColumn;
            if (column == null || !column.IsEditable || column.GetWritableType(item.RowObject) == null)
            {
                return;
            }
            CellEditEventArgs args = new CellEditEventArgs(item.RowObject, column, column.GetValue(item.RowObject));
            CellEditStarting?.Invoke(this, args);
            if (args.Cancel)
            {
                return;
            }
            editArgs = args;
            editor = new TextBox();
            editor.Bounds = item.SubItems[subItemIndex].Bounds;
            editor.Text = Convert.ToString(args.Value);
            editor.KeyDown += Editor_KeyDown;
            editor.LostFocus += (sender, e) => FinishCellEdit();
            Controls.Add(editor);
            editor.BringToFront();
            editor.Focus();
            editor.SelectAll();
        }

        /// <summary>
        /// Ends the running edit: raises CellEditFinishing with the text converted to the aspect's type
        /// and, unless cancelled, writes it to the row object and refreshes the row. Text that does not
        /// convert cancels the edit, with NewValue left at the old value.
        /// </summary>
        public void FinishCellEdit()
        {
            if (editor == null)
            {
                return;
            }
            object newValue;
            bool converted = OLVColumn.TryConvert(editor.Text, editArgs.Column.GetWritableType(editArgs.RowObject), out newValue);
            EndCellEdit(converted, newValue);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (selectionBatch > 0)
            {
                return;
            }
            if (!IsHandleCreated)
            {
                OnSelectionChanged();
                return;
            }
            if (!selectionPending)
            {
                selectionPending = true;
                BeginInvoke(new Action(() =>
                {
                    selectionPending = false;
                    OnSelectionChanged();
                }));
            }
        }

        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            base.OnColumnClick(e);
            OLVColumn column = Columns[e.Column] as OLVColumn;
            if (column == null || !column.Sortable)
            {
                return;
            }
            SortOrder order = column == lastSortColumn && Sorting == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            Sort(column, order);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            CellClick?.Invoke(this, new CellClickEventArgs());
            if (CellEditActivation == CellEditActivateMode.SingleClick)
            {
                EditCellAt(e.Location);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (CellEditActivation == CellEditActivateMode.DoubleClick)
            {
                EditCellAt(e.Location);
            }
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            if (DragSource != null && SelectedIndices.Count > 0)
            {
                DoDragDrop(new OLVDataObject(this, SelectedObjects), DragDropEffects.Move);
            }
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            e.Effect = GetDropData(e) != null ? DragDropEffects.Move : DragDropEffects.None;
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            e.Effect = GetDropData(e) != null ? DragDropEffects.Move : DragDropEffects.None;
        }

        /// <summary>
        /// Moves the dragged objects to the drop position: above the row under the mouse, or below it
        /// when the mouse is on its lower half. The rows then stay in that order (Sorting = None).
        /// </summary>
        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            OLVDataObject data = GetDropData(e);
            if (data == null)
            {
                return;
            }
            Point point = PointToClient(new Point(e.X, e.Y));
            int index = Items.Count;
            foreach (ListViewItem item in Items)
            {
                Rectangle bounds = item.Bounds;
                if (point.Y < bounds.Bottom)
                {
                    index = point.Y < bounds.Top + bounds.Height / 2 ? item.Index : item.Index + 1;
                    break;
                }
            }
            MoveObjects(index, data);
            Dropped?.Invoke(this, new OlvDropEventArgs(data));
        }

        /// <summary>
        /// Stops listening to the row objects, which may outlive the list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SetSubscribed(objects, false);
            }
            base.Dispose(disposing);
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            const int WM_PAINT = 0x000F;
            if (m.Msg == WM_PAINT && rowsControl == null && decorations.Count > 0)
            {
                using (Graphics g = CreateGraphics())
                {
                    DrawDecorations(g);
                }
            }
        }

        private void DrawDecorations(Graphics g)
        {
            foreach (IDecoration decoration in decorations)
            {
                decoration.Draw(this, g, ClientRectangle);
            }
        }

        private void OnSelectionChanged()
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs a change of rows or selection, raising SelectionChanged once if the selected objects
        /// differ afterwards.
        /// </summary>
        private void ChangeSelection(Action change)
        {
            IList before = SelectedObjects;
            selectionBatch++;
            try
            {
                change();
            }
            finally
            {
                selectionBatch--;
            }
            IList after = SelectedObjects;
            bool same = before.Count == after.Count;
            for (int i = 0; same && i < before.Count; i++)
            {
                same = ReferenceEquals(before[i], after[i]);
            }
            if (!same)
            {
                OnSelectionChanged();
            }
        }

        /// <summary>
        /// Makes one row per model object, sorts them again if a sort is in force, and keeps the
        /// selected objects selected.
        /// </summary>
        private void BuildList()
        {
            FinishCellEdit();
            ChangeSelection(() =>
            {
                IList selected = SelectedObjects;
                BeginUpdate();
                ListViewItemSorter = null;
                Items.Clear();
                List<ListViewItem> items = new List<ListViewItem>();
                foreach (object row in objects)
                {
                    items.Add(new OLVListItem(row));
                }
                Items.AddRange(items.ToArray());
                FillAllItems();
                if (lastSortColumn != null && Sorting != SortOrder.None && Items.Count > 0 && Columns.Contains(lastSortColumn))
                {
                    Sort(lastSortColumn, Sorting);
                }
                foreach (object row in selected)
                {
                    OLVListItem item = FindItem(row);
                    if (item != null)
                    {
                        item.Selected = true;
                    }
                }
                EndUpdate();
            });
        }

        private void FillAllItems()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                FillItem(GetItem(i), i);
            }
        }

        /// <summary>
        /// Builds the cells of a row from its object: text, alternate back colour, the first column's
        /// image, then FormatCell for each cell.
        /// </summary>
        private void FillItem(OLVListItem item, int index)
        {
            object row = item.RowObject;
            bool alternate = UseAlternatingBackColors && index % 2 == 1 && !AlternateRowBackColor.IsEmpty;
            item.UseItemStyleForSubItems = false;
            List<OLVListSubItem> cells = new List<OLVListSubItem>();
            for (int i = 0; i < Columns.Count; i++)
            {
                OLVColumn column = Columns[i] as OLVColumn;
                OLVListSubItem cell = new OLVListSubItem();
                cell.Text = column == null ? string.Empty : column.GetStringValue(row);
                if (alternate)
                {
                    cell.BackColor = AlternateRowBackColor;
                }
                cells.Add(cell);
            }
            // Clear leaves (or at once re-creates) the item's own first cell, so that one is replaced.
            item.SubItems.Clear();
            for (int i = 0; i < cells.Count; i++)
            {
                if (i == 0 && item.SubItems.Count == 1)
                {
                    item.SubItems[0] = cells[0];
                }
                else
                {
                    item.SubItems.Add(cells[i]);
                }
            }
            OLVColumn first = Columns.Count > 0 ? Columns[0] as OLVColumn : null;
            object image = first == null ? null : first.GetImage(row);
            if (image is int)
            {
                item.ImageIndex = (int)image;
            }
            else
            {
                item.ImageKey = image == null ? string.Empty : image.ToString();
            }
            if (!UseCellFormatEvents || FormatCell == null)
            {
                return;
            }
            for (int i = 0; i < cells.Count; i++)
            {
                FormatCellEventArgs args = new FormatCellEventArgs();
                args.Item = item;
                args.SubItem = cells[i];
                args.Column = Columns[i] as OLVColumn;
                args.ColumnIndex = i;
                args.RowObject = row;
                FormatCell(this, args);
            }
        }

        private OLVListItem FindItem(object row)
        {
            if (row == null)
            {
                return null;
            }
            foreach (OLVListItem item in Items)
            {
                if (ReferenceEquals(item.RowObject, row))
                {
                    return item;
                }
            }
            return null;
        }

        private void RefreshObject(object row)
        {
            foreach (OLVListItem item in Items)
            {
                if (ReferenceEquals(item.RowObject, row))
                {
                    FillItem(item, item.Index);
                }
            }
        }

        private void SetSubscribed(IEnumerable rows, bool subscribe)
        {
            if (!subscribe && !useNotifyPropertyChanged)
            {
                return;
            }
            foreach (object row in rows)
            {
                INotifyPropertyChanged notifier = row as INotifyPropertyChanged;
                if (notifier == null)
                {
                    continue;
                }
                notifier.PropertyChanged -= Row_PropertyChanged;
                if (subscribe)
                {
                    notifier.PropertyChanged += Row_PropertyChanged;
                }
            }
        }

        private void Row_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => RefreshObject(sender)));
                return;
            }
            RefreshObject(sender);
        }

        private void EditCellAt(Point location)
        {
            ListViewHitTestInfo hit = HitTest(location);
            OLVListItem item = hit.Item as OLVListItem;
            if (item != null && hit.SubItem != null)
            {
                EditSubItem(item, item.SubItems.IndexOf(hit.SubItem));
            }
        }

        private void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                FinishCellEdit();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                EndCellEdit(false, null);
            }
        }

        /// <summary>
        /// Closes the editor and raises CellEditFinishing; a cancelled edit keeps the old value as
        /// NewValue and writes nothing.
        /// </summary>
        private void EndCellEdit(bool accepted, object newValue)
        {
            TextBox box = editor;
            CellEditEventArgs args = editArgs;
            editor = null;
            editArgs = null;
            args.Cancel = !accepted;
            if (accepted)
            {
                args.NewValue = newValue;
            }
            CellEditFinishing?.Invoke(this, args);
            Controls.Remove(box);
            box.Dispose();
            if (!args.Cancel)
            {
                args.Column.PutValue(args.RowObject, args.NewValue);
                RefreshObject(args.RowObject);
            }
            if (IsHandleCreated)
            {
                Focus();
            }
        }

        private OLVDataObject GetDropData(DragEventArgs e)
        {
            if (DropSink == null)
            {
                return null;
            }
            OLVDataObject data = e.Data as OLVDataObject;
            if (data == null && e.Data != null)
            {
                data = e.Data.GetData(typeof(OLVDataObject)) as OLVDataObject;
            }
            if (data == null || (data.ListView != this && !DropSink.AcceptExternal))
            {
                return null;
            }
            return data;
        }

        /// <summary>
        /// Puts the dragged objects at the row index, in the order the rows are shown now; objects from
        /// another list are taken out of it.
        /// </summary>
        private void MoveObjects(int index, OLVDataObject data)
        {
            List<object> order = new List<object>();
            foreach (OLVListItem item in Items)
            {
                order.Add(item.RowObject);
            }
            int target = index;
            for (int i = 0; i < index && i < order.Count; i++)
            {
                if (data.ModelObjects.Contains(order[i]))
                {
                    target--;
                }
            }
            if (data.ListView != this)
            {
                data.ListView.RemoveObjects(data.ModelObjects);
                SetSubscribed(data.ModelObjects, UseNotifyPropertyChanged);
            }
            foreach (object row in data.ModelObjects)
            {
                order.Remove(row);
            }
            order.InsertRange(Math.Max(0, Math.Min(target, order.Count)), data.ModelObjects.Cast<object>());
            objects = order;
            Sorting = SortOrder.None;
            lastSortColumn = null;
            ChangeSelection(() =>
            {
                BuildList();
                SelectedIndices.Clear();
                foreach (object row in data.ModelObjects)
                {
                    FindItem(row).Selected = true;
                }
            });
        }

        /// <summary>
        /// Orders rows by the column's aspect value (IComparable; null first).
        /// </summary>
        private sealed class ColumnComparer : IComparer
        {
            public ColumnComparer(OLVColumn column, SortOrder order)
            {
                this.column = column;
                this.order = order;
            }

            public int Compare(object x, object y)
            {
                object a = column.GetValue(((OLVListItem)x).RowObject);
                object b = column.GetValue(((OLVListItem)y).RowObject);
                int result;
                if (a == null || b == null)
                {
                    result = (a == null ? 0 : 1) - (b == null ? 0 : 1);
                }
                else if (a is IComparable && a.GetType() == b.GetType())
                {
                    result = ((IComparable)a).CompareTo(b);
                }
                else
                {
                    result = string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
                }
                return order == SortOrder.Descending ? -result : result;
            }

            private readonly OLVColumn column;
            private readonly SortOrder order;
        }

        private List<object> objects = new List<object>();
        private readonly List<IDecoration> decorations = new List<IDecoration>();
        private RearrangingDropSink dropSink;
        private bool useNotifyPropertyChanged;
        private OLVColumn lastSortColumn;
        private int selectionBatch;
        private bool selectionPending;
        private TextBox editor;
        private CellEditEventArgs editArgs;
        private readonly Control rowsControl;
    }
}
