using System;
using System.Drawing;
using System.Windows.Forms;

namespace DraveLia
{
    /// <summary>
    /// List view in details mode whose sub-items can be edited in place: a click (or a double
    /// click, with DoubleClickActivation) raises SubItemClicked, the handler calls StartEditing with
    /// an editor control, and leaving the editor or pressing Enter raises SubItemEndEditing
    /// (Escape cancels) and writes the editor's text into the sub-item unless the handler cancels.
    /// </summary>
    public class ListViewEx : ListView
    {
        private Control editor;
        private ListViewItem editItem;
        private int editSubItem;

        public bool DoubleClickActivation { get; set; }

        public event SubItemEventHandler SubItemClicked;
        public event SubItemEndEditingEventHandler SubItemEndEditing;

        public ListViewEx()
        {
            FullRowSelect = true;
            View = View.Details;
        }

        /// <summary>
        /// The index of the sub-item (column) under x, y and its item, or -1 when there is none.
        /// </summary>
        public int GetSubItemAt(int x, int y, ref ListViewItem item)
        {
            item = GetItemAt(x, y);
            if (item == null)
                return -1;
            int left = item.GetBounds(ItemBoundsPortion.Entire).Left;
            for (int i = 0; i < Columns.Count; i++)
            {
                left += Columns[i].Width;
                if (x < left)
                    return i;
            }
            return -1;
        }

        private void OnSubItemClick(MouseEventArgs e)
        {
            ListViewItem item = null;
            int subItem = GetSubItemAt(e.X, e.Y, ref item);
            if (subItem >= 0 && SubItemClicked != null)
                SubItemClicked(this, new SubItemEventArgs(item, subItem));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!DoubleClickActivation)
                OnSubItemClick(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (DoubleClickActivation)
                OnSubItemClick(e);
        }

        /// <summary>Bounds of a sub-item in client coordinates.</summary>
        private Rectangle GetSubItemBounds(ListViewItem item, int subItem)
        {
            Rectangle bounds = item.GetBounds(ItemBoundsPortion.Entire);
            int left = bounds.Left;
            for (int i = 0; i < subItem && i < Columns.Count; i++)
                left += Columns[i].Width;
            int width = subItem < Columns.Count ? Columns[subItem].Width : bounds.Width;
            return new Rectangle(left, bounds.Top, width, bounds.Height);
        }

        /// <summary>Shows editor over the sub-item, filled with its text, and gives it the focus.</summary>
        public void StartEditing(Control editor, ListViewItem item, int subItem)
        {
            EndEditing(true);
            EnsureVisible(item.Index);
            this.editor = editor;
            editItem = item;
            editSubItem = subItem;
            if (editor.Parent != this)
                editor.Parent = this;
            editor.Bounds = GetSubItemBounds(item, subItem);
            editor.Text = subItem < item.SubItems.Count ? item.SubItems[subItem].Text : "";
            editor.Leave += Editor_Leave;
            editor.KeyDown += Editor_KeyDown;
            editor.Visible = true;
            editor.BringToFront();
            editor.Focus();
        }

        private void Editor_Leave(object sender, EventArgs e)
        {
            EndEditing(true);
        }

        private void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                EndEditing(true);
            else if (e.KeyCode == Keys.Escape)
                EndEditing(false);
        }

        /// <summary>Ends the edit under way, if any; accept writes the editor's text to the sub-item.</summary>
        public void EndEditing(bool accept)
        {
            if (editor == null)
                return;
            Control done = editor;
            editor = null;
            done.Leave -= Editor_Leave;
            done.KeyDown -= Editor_KeyDown;
            SubItemEndEditingEventArgs e = new SubItemEndEditingEventArgs(editItem, editSubItem, done.Text, !accept);
            if (SubItemEndEditing != null)
                SubItemEndEditing(this, e);
            if (!e.Cancel)
            {
                while (editItem.SubItems.Count <= editSubItem)
                    editItem.SubItems.Add("");
                editItem.SubItems[editSubItem].Text = e.DisplayText;
            }
            done.Visible = false;
        }
    }
}
