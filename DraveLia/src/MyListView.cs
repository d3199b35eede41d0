/*
 * A ListView whose public add, read, select, resize and remove methods can be called from any
 * thread: each checks InvokeRequired and, if the control is not disposed, re-enters itself
 * synchronously on the UI thread through Invoke, otherwise it drops the call or returns null or an
 * empty string. Rows and sub-items are addressed by index, and writing to a position past the end
 * first pads the list with empty entries. The grid can also be copied to the clipboard as
 * tab-separated text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace DraveLia
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class MyListView : DraveLia.ListViewEx
    {
        public MyListView() : base()
        {
            InitializeComponent();
            // Double buffering reduces flicker when many rows are added or recoloured in quick
            // succession.
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// Sets the text of row, creating it first if needed.
        /// </summary>
        public void AddItem(int row, string text)
        {
            if (this.InvokeRequired)
            {
                if (!this.IsDisposed)
                {
                    // The delegate's signature matches this overload, so Invoke calls it and not
                    // the ListViewItem overload.
                    AddItemDelegate del = new AddItemDelegate(this.AddItem);
                    this.Invoke(del, new object[] { row, text });
                }
            }
            else
            {
                // Pads with empty rows until index row exists; for example, with 2 items and row
                // 4, items 2, 3 and 4 are added and item 4 then gets the text.
                while (this.Items.Count <= row)
                    this.Items.Add("");
                if (this.Items.Count == row)
                    this.Items.Add(text);
                else
                    this.Items[row].Text = text;
            }
        }

        public void AddItem(ListViewItem item)
        {
            if (this.InvokeRequired)
            {
                if (!this.IsDisposed)
                {
                    AddListViewItemDelegate del = new AddListViewItemDelegate(this.AddItem);
                    this.Invoke(del, new object[] {item});
                }
            }
            else
            {
                this.Items.Add(item);
            }
        }

        public void AddItems(Array items)
        {
            if (this.InvokeRequired)
            {
                if (!this.IsDisposed)
                {
                    AddItemsDelegate del = new AddItemsDelegate(this.AddItems);
                    this.Invoke(del, new object[] { items });
                }
            }
            else
            {
                // The wait cursor is shown only while AddRange runs, which can be slow for large
                // arrays.
                this.UseWaitCursor = true;
                // The array must hold ListViewItem elements, or the cast throws.
                this.Items.AddRange((ListViewItem[])items);
                this.UseWaitCursor = false;
            }
        }

        public void AddSubItem(int row, int column, string text)
        {
            AddSubItem(row, column, text, Color.Black);
        }

        public void AddSubItem(int row, int column, string text, Color foreColor)
        {
            AddSubItem(row, column, text, foreColor, Color.Empty);
        }

        /// <summary>
        /// Sub-item 0 is the item's own text. Black is treated as "no colour", so only other
        /// colours switch the row to per-sub-item styling; so does any backColor but Empty.
        /// </summary>
        public void AddSubItem(int row, int column, string text, Color foreColor, Color backColor)
        {
            if (this.InvokeRequired)
            {
                if (!this.IsDisposed)
                {
                    AddSubItemDelegate del = new AddSubItemDelegate(this.AddSubItem);
                    this.Invoke(del, new object[] { row, column, text, foreColor, backColor });
                }
            }
            else
            {
                // Rows are padded the same way as in AddItem, so the target row always exists.
                while (this.Items.Count <= row)
                    this.Items.Add("");

                // Pads sub-items until the count equals column, so the new text lands exactly at
                // that index; for example, a row with only its own text (count 1) and column 3
                // gets empty sub-items 1 and 2, then the text at 3.
                while (this.Items[row].SubItems.Count < column)
                    this.Items[row].SubItems.Add("");

                if (this.Items[row].SubItems.Count == column)
                    this.Items[row].SubItems.Add(text);
                else
                    this.Items[row].SubItems[column].Text = text;
                if (foreColor != Color.Black)
                {
                    // Without turning off item-wide styling, the ListView would ignore the
                    // sub-item's own ForeColor.
                    this.Items[row].UseItemStyleForSubItems = false;
                    this.Items[row].SubItems[column].ForeColor = foreColor;
                }
                if (backColor != Color.Empty)
                {
                    // Set again here because the back colour may be the only non-default colour.
                    this.Items[row].UseItemStyleForSubItems = false;
                    this.Items[row].SubItems[column].BackColor = backColor;
                }
            }
        }

        /// <summary>
        /// Adds a column headed text, sized to fit its header.
        /// </summary>
        public void AddColumn(string text)
        {
            if (this.InvokeRequired)
            {
                if (!this.IsDisposed)
                    this.Invoke(new Action<string>(this.AddColumn), new object[] { text });
            }
            else
                this.Columns.Add(text, -2);
        }

        public void SetColumn(int column, string text)
        {
            if (this.InvokeRequired)
            {
                if (!this.IsDisposed)
                    this.Invoke(new Action<int, string>(this.SetColumn), new object[] { column, text });
            }
            else if (column < this.Columns.Count)
                this.Columns[column].Text = text;
        }

        /// <summary>
        /// Removes the rows only; columns are kept.
        /// </summary>
        public void ClearItems()
        {
            if (this.InvokeRequired)
            {
                if (!this.IsDisposed)
                    this.Invoke(new Action(this.ClearItems));
            }
            else
                this.Items.Clear();
        }

        /// <summary>
        /// Makes row the only selected item and scrolls to it. A row past the end is ignored.
        /// </summary>
        public void SelectItem(int row)
        {
            if (this.InvokeRequired)
            {
                if (!this.IsDisposed)
                    this.Invoke(new Action<int>(this.SelectItem), new object[] { row });
            }
            else if (row >= 0 && row < this.Items.Count)
            {
                // Clearing first matters when multi-select is on, or earlier selections would
                // stay.
                this.SelectedItems.Clear();
                this.Items[row].Selected = true;
                this.Items[row].Focused = true;
                // The base method is called directly because this code already runs on the UI
                // thread.
                base.EnsureVisible(row);
            }
        }

        /// <summary>
        /// Widens or narrows each column to the wider of its contents and its header.
        /// </summary>
        public void AutoResizeColumns()
        {
            if (this.InvokeRequired)
            {
                if (!this.IsDisposed)
                    this.Invoke(new Action(this.AutoResizeColumns));
                // Returning here keeps the resize loop from running on the wrong thread after the
                // marshalled call.
                return;
            }
            for (int i = 0; i < this.Columns.Count; i++)
            {
                // Sizes the column to its cells first and records that width, then sizes it to the
                // header and keeps the larger; for example, content 80 and header 120 keeps 120,
                // while content 150 and header 60 restores 150.
                this.AutoResizeColumn(i, ColumnHeaderAutoResizeStyle.ColumnContent);
                int contentWidth = this.Columns[i].Width;
                this.AutoResizeColumn(i, ColumnHeaderAutoResizeStyle.HeaderSize);
                if (this.Columns[i].Width < contentWidth)
                    this.Columns[i].Width = contentWidth;
            }
        }

        /// <summary>
        /// Removes the item at row; a row past the end is ignored.
        /// </summary>
        public void RemoveAt(int row)
        {
            if (this.InvokeRequired)
            {
                if (!this.IsDisposed)
                    this.Invoke(new Action<int>(this.RemoveAt), new object[] { row });
            }
            else if (row >= 0 && row < this.Items.Count)
                this.Items.RemoveAt(row);
        }

        /// <summary>
        /// Returns the row's live ListViewItem, or null if the row does not exist or the control is
        /// disposed.
        /// </summary>
        public ListViewItem GetItem(int row)
        {
            ListViewItem item;
            if (this.InvokeRequired)
            {
                if (!this.IsDisposed)
                {
                    GetItemDelegate del = new GetItemDelegate(this.GetItem);
                    // Invoke returns the marshalled call's result as object, so it is cast back.
                    item = (ListViewItem)this.Invoke(del, new object[] { row });
                }
                else
                    item = null;
            }
            else
            {
                if (this.Items.Count > row)
                    item = this.Items[row];
                else
                    item = null;
            }
            return item;
        }

        /// <summary>
        /// Returns an empty string, never null, when the row or column is missing.
        /// </summary>
        public string GetSubItem(int row, int column)
        {
            string text;
            if (this.InvokeRequired)
            {
                if (!this.IsDisposed)
                {
                    GetSubItemDelegate del = new GetSubItemDelegate(this.GetSubItem);
                    text = (string)this.Invoke(del, new object[] { row, column });
                }
                else
                    text = "";
            }
            else
            {
                // Both the row and the column are range-checked before reading.
                if (this.Items.Count > row && this.Items[row].SubItems.Count > column)
                    text = this.Items[row].SubItems[column].Text;
                else
                    text = "";
            }
            return text;
        }

        /// <summary>
        /// Hides the base method so callers on other threads get marshalling and the bounds check.
        /// </summary>
        public new void EnsureVisible(int index)
        {
            if (this.InvokeRequired)
            {
                if (!this.IsDisposed)
                {
                    EnsureVisibleDelegate del = new EnsureVisibleDelegate(this.EnsureVisible);
                    this.Invoke(del, new object[] { index });
                }
            }
            else
            {
                if (this.Items.Count > index)
                {
                    base.EnsureVisible(index);
                }
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Builds a header line of column texts, then one line per row, with each cell followed by
        /// a tab and each line ended by CRLF; for example, columns A and B with one row x, y give
        /// "A\tB\t\r\nx\ty\t\r\n". It does not marshal, so it must be called on the UI thread.
        /// </summary>
        public void CopyToClipboard()
        {
            StringBuilder sb = new StringBuilder();
            int columnCount = this.Columns.Count;
            int rowCount = this.Items.Count;
            for (int i = 0; i < columnCount; i++)
            {
                sb.Append(this.Columns[i].Text);
                sb.Append('\t');
            }
            sb.Append("\r\n");
            for (int i = 0; i < rowCount; i++)
            {
                // A row with fewer sub-items than columns yields a shorter line; extra sub-items
                // beyond the column count are not copied.
                for (int j = 0; j < columnCount && j < this.Items[i].SubItems.Count; j++)
                {
                    sb.Append(this.Items[i].SubItems[j].Text);
                    sb.Append('\t');
                }
                sb.Append("\r\n");
            }
            CopyToClipboard(sb.ToString());
        }

        /// <summary>
        /// Puts text on the clipboard (UI thread only). Empty text just clears it.
        /// </summary>
        public void CopyToClipboard(string text)
        {
            // The clipboard is cleared first, so empty or null text leaves it empty and not
            // holding the old contents.
            Clipboard.Clear();
            if (!string.IsNullOrEmpty(text))
                Clipboard.SetText(text);
        }

        #region delegates

        /// <summary>
        /// One delegate per overload, so Invoke can target the right signature; the parameterless
        /// and two-argument void methods use Action instead.
        /// </summary>
        private delegate void AddItemsDelegate(Array items);
        private delegate void AddItemDelegate(int row, string text);
        private delegate void AddListViewItemDelegate(ListViewItem item);
        private delegate void AddSubItemDelegate(int row, int column, string text, Color foreColor, Color backColor);
        private delegate ListViewItem GetItemDelegate(int row);
        private delegate string GetSubItemDelegate(int row, int column);
        private delegate void EnsureVisibleDelegate(int index);

        #endregion
    }
}
