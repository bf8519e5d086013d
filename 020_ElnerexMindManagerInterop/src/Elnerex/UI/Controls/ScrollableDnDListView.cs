using System.Drawing;
using System.Windows.Forms;

namespace Elnerex.UI.Controls
{
    /// <summary>
    /// List view whose items the user reorders by dragging: a line shows where the item will land,
    /// and the list scrolls while the pointer is near its top or bottom edge.
    /// </summary>
    public class ScrollableDnDListView : ListView
    {
        private const int c_scrollZone = 12;

        public Color InsertionLineColor
        {
            get => InsertionMark.Color;
            set => InsertionMark.Color = value;
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            if (e.Item is ListViewItem item && item.ListView == this)
                DoDragDrop(item, DragDropEffects.Move);
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            drgevent.Effect = DraggedItem(drgevent) != null ? DragDropEffects.Move : DragDropEffects.None;
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            if (DraggedItem(drgevent) == null)
            {
                drgevent.Effect = DragDropEffects.None;
                return;
            }
            drgevent.Effect = DragDropEffects.Move;
            Point point = PointToClient(new Point(drgevent.X, drgevent.Y));
            ScrollNear(point);
            int index = InsertionIndex(point, out bool after);
            InsertionMark.Index = index;
            InsertionMark.AppearsAfterItem = after;
        }

        protected override void OnDragLeave(System.EventArgs e)
        {
            base.OnDragLeave(e);
            InsertionMark.Index = -1;
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            ListViewItem item = DraggedItem(drgevent);
            InsertionMark.Index = -1;
            if (item == null)
                return;
            int target = InsertionIndex(PointToClient(new Point(drgevent.X, drgevent.Y)), out bool after);
            if (target < 0)
                return;
            if (after)
                target++;
            if (item.Index < target)
                target--;
            if (target == item.Index)
                return;
            BeginUpdate();
            Items.Remove(item);
            Items.Insert(target, item);
            item.Selected = true;
            item.Focused = true;
            EndUpdate();
            item.EnsureVisible();
        }

        private ListViewItem DraggedItem(DragEventArgs e)
        {
            var item = e.Data.GetData(typeof(ListViewItem)) as ListViewItem;
            return item?.ListView == this ? item : null;
        }

        /// <summary>The item nearest the point and whether the point is in its lower half.</summary>
        private int InsertionIndex(Point point, out bool after)
        {
            after = false;
            if (Items.Count == 0)
                return -1;
            ListViewItem over = GetItemAt(ClientRectangle.Left + 4, point.Y);
            if (over == null)
            {
                after = true;
                ListViewItem first = Items[0];
                if (point.Y < first.Bounds.Top)
                {
                    after = false;
                    return 0;
                }
                return Items.Count - 1;
            }
            Rectangle bounds = over.Bounds;
            after = point.Y > bounds.Top + bounds.Height / 2;
            return over.Index;
        }

        private void ScrollNear(Point point)
        {
            ListViewItem over = GetItemAt(ClientRectangle.Left + 4, point.Y);
            if (over == null)
                return;
            if (point.Y < c_scrollZone && over.Index > 0)
                Items[over.Index - 1].EnsureVisible();
            else if (point.Y > ClientSize.Height - c_scrollZone && over.Index < Items.Count - 1)
                Items[over.Index + 1].EnsureVisible();
        }
    }
}
