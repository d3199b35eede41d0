// Stand-in for TX Text Control .NET for Windows Forms (TXTextControl.Windows.Forms.dll), a
// commercial word-processing control that cannot be had here. Only the members this project calls.
// TextControl is a plain RichTextBox:
// - Text and Save(..., StreamType.RichTextFormat, ...) are the RichTextBox's own text and RTF.
// - Images.Add() asks for a picture file and pastes the picture into the text; Images.Count counts
//   the pictures added, Images.Clear() forgets them.
// - Tables.Add(rows, columns, id) inserts a tab-separated text grid at the caret and keeps its
//   cells, so GetItem(id).Cells.GetItem(row, column).Text can be set (rows and columns count from
//   1); setting a cell rewrites that table's lines in the text. Tables.Add() inserts a 2 x 2 table.
// - ButtonBar is an empty tool strip; ViewMode is only kept.
// SaveSettings (image save mode and path) are accepted but pictures stay embedded in the RTF.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace TXTextControl
{
    public enum ViewMode { Normal }

    public enum StreamType { RichTextFormat }

    public enum ImageSaveMode { SaveAsFileReference }

    public class SaveSettings
    {
        public ImageSaveMode ImageSaveMode { get; set; }
        public string ImageSavePath { get; set; }
    }

    public class ButtonBar : ToolStrip
    {
    }

    public class TextControl : RichTextBox
    {
        public ButtonBar ButtonBar { get; set; }
        public ViewMode ViewMode { get; set; }
        public TableCollection Tables { get; private set; }
        public ImageCollection Images { get; private set; }

        public TextControl()
        {
            Tables = new TableCollection(this);
            Images = new ImageCollection(this);
        }

        public void Save(string path, StreamType streamType, SaveSettings saveSettings)
        {
            SaveFile(path, RichTextBoxStreamType.RichText);
        }
    }

    public class ImageCollection
    {
        readonly TextControl owner;
        int count;

        internal ImageCollection(TextControl owner) { this.owner = owner; }

        public int Count { get { return count; } }

        /// <summary>Asks for a picture file and pastes it at the caret.</summary>
        public bool Add()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Images|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff|All files|*.*";
                if (dialog.ShowDialog(owner) != DialogResult.OK)
                    return false;
                IDataObject saved = Clipboard.GetDataObject();
                using (Image image = Image.FromFile(dialog.FileName))
                {
                    Clipboard.SetImage(image);
                    owner.Paste();
                }
                if (saved != null)
                    Clipboard.SetDataObject(saved);
                count++;
                return true;
            }
        }

        public void Clear() { count = 0; }
    }

    public class TableCollection
    {
        readonly TextControl owner;
        readonly Dictionary<int, Table> tables = new Dictionary<int, Table>();

        internal TableCollection(TextControl owner) { this.owner = owner; }

        /// <summary>Inserts a 2 x 2 table at the caret.</summary>
        public bool Add()
        {
            int id = 1;
            while (tables.ContainsKey(id))
                id++;
            return Add(2, 2, id);
        }

        /// <summary>Inserts a table at the caret; false if the sizes are not positive.</summary>
        public bool Add(int rows, int columns, int id)
        {
            if (rows < 1 || columns < 1)
                return false;
            Table table = new Table(owner, rows, columns);
            string blank = table.Render();
            table.marker = owner.SelectionStart;
            owner.SelectedText = blank;
            table.length = blank.Length;
            tables[id] = table;
            return true;
        }

        /// <summary>The table last added with this id, or null.</summary>
        public Table GetItem(int id)
        {
            Table table;
            return tables.TryGetValue(id, out table) ? table : null;
        }

        public void Clear() { tables.Clear(); }
    }

    public class Table
    {
        readonly TextControl owner;
        readonly string[,] text;
        internal int marker = -1;
        internal int length;

        public TableCellCollection Cells { get; private set; }
        public TableRowCollection Rows { get; private set; }

        internal Table(TextControl owner, int rows, int columns)
        {
            this.owner = owner;
            text = new string[rows, columns];
            Cells = new TableCellCollection(this);
            Rows = new TableRowCollection(rows);
        }

        internal string Cell(int row, int column) { return text[row - 1, column - 1] ?? ""; }

        internal void SetCell(int row, int column, string value)
        {
            text[row - 1, column - 1] = value;
            string rendered = Render();
            // Rewrites the table's lines in place while the text still holds them.
            if (marker >= 0 && marker + length <= owner.TextLength)
            {
                owner.Select(marker, length);
                owner.SelectedText = rendered;
                length = rendered.Length;
            }
        }

        internal string Render()
        {
            StringBuilder sb = new StringBuilder();
            for (int r = 0; r < text.GetLength(0); r++)
            {
                for (int c = 0; c < text.GetLength(1); c++)
                {
                    if (c > 0) sb.Append('\t');
                    sb.Append(text[r, c]);
                }
                sb.Append('\n');
            }
            return sb.ToString();
        }
    }

    public class TableCellCollection
    {
        readonly Table table;
        internal TableCellCollection(Table table) { this.table = table; }

        /// <summary>The cell at a row and column, both counted from 1.</summary>
        public TableCell GetItem(int row, int column) { return new TableCell(table, row, column); }
    }

    public class TableCell
    {
        readonly Table table;
        readonly int row, column;

        internal TableCell(Table table, int row, int column)
        {
            table.Cell(row, column); // throws for a cell outside the table
            this.table = table;
            this.row = row;
            this.column = column;
        }

        public string Text
        {
            get { return table.Cell(row, column); }
            set { table.SetCell(row, column, value); }
        }
    }

    public class TableRowCollection
    {
        readonly TableRow[] rows;

        internal TableRowCollection(int count)
        {
            rows = new TableRow[count];
            for (int i = 0; i < count; i++)
                rows[i] = new TableRow();
        }

        /// <summary>The row with this number, counted from 1.</summary>
        public TableRow GetItem(int row) { return rows[row - 1]; }
    }

    public class TableRow
    {
        public bool IsHeader { get; set; }
    }
}
