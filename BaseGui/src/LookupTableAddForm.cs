/*
 * A dialog that asks for the keys of a new lookup table row: two integers, an optional text third
 * key, and an existing row to copy values from. The caller passes the column names and the
 * existing rows as display strings. After OK, key1, key2, key3 and copyFrom hold the result. A new
 * row counts as a duplicate only if its "key1, key2[, key3]" text equals an existing entry
 * exactly.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BaseGui
{
    public class LookupTableAddForm : Form
    {
        private IContainer components = null;

        /// <summary>
        /// Each is -1 until OK is pressed; a failed TryParse also writes 0 into it.
        /// </summary>
        public int key1 = -1,
                 key2 = -1;
        public string key3 = "";
        /// <summary>
        /// Index into existingRows, or existingRows.Length when "(none)" is kept; with 3 existing
        /// rows, "(none)" gives 3.
        /// </summary>
        public int copyFrom = -1;
        private TextBox txtKey1;
        private Label lblKey1;
        private TextBox txtKey2;
        private Label lblKey2;
        private ComboBox cbxCopyFrom;
        private Label label1;
        private Button btnOk;
        private Button btnCancel;
        private string key1Column, key2Column, key3Column;
        private TextBox txtKey3;
        private Label lblKey3;

        public LookupTableAddForm(string key1Column, string key2Column, string key3Column, string[] existingRows)
        {
            InitializeComponent();

            this.key1Column = key1Column;
            this.key2Column = key2Column;
            this.key3Column = key3Column;

            lblKey1.Text = "Value for " + key1Column;
            lblKey2.Text = "Value for " + key2Column;
            if (key3Column == null)
            {
                // without a third key, hide the key3 label and text box and move the controls
                // below them up to close the gap
                lblKey3.Visible = false;
                txtKey3.Visible = false;

                // With the designer layout, diff is 90 - 64 = 26, so the combo box moves to 64,
                // the buttons move to 97, and the form becomes 26 pixels shorter.
                int diff = cbxCopyFrom.Top - txtKey3.Top;
                cbxCopyFrom.Top -= diff;
                label1.Top -= diff;

                btnOk.Top -= diff;
                btnCancel.Top -= diff;
                Height -= diff;
            }
            else
                lblKey3.Text = "Value for " + key3Column;

            cbxCopyFrom.Items.AddRange(existingRows);
            cbxCopyFrom.Items.Add("(none)");
            // "(none)" is appended last and selected by default.
            cbxCopyFrom.SelectedIndex = cbxCopyFrom.Items.Count - 1;
        }

        private void btnOk_click(object sender, EventArgs e)
        {
            if (int.TryParse(txtKey1.Text, out key1))
            {
                if (int.TryParse(txtKey2.Text, out key2))
                {
                    key3 = txtKey3.Text;
                    // For example, keys 5 and 12 with third key "abc" give "5, 12, abc"; an empty
                    // third key drops the third part.
                    string candidateRow = string.Format("{0}, {1}", key1, key2);
                    if (key3.Length != 0)
                        candidateRow += ", " + key3;
                    bool ok = true;
                    foreach(var s in cbxCopyFrom.Items)
                        if (candidateRow == s as string)
                        {
                            ok = false;
                            break;
                        }
                    if(ok)
                    { 
                        copyFrom = cbxCopyFrom.SelectedIndex;
                        DialogResult = DialogResult.OK;
                        Close();
                    }
                    else
                        MessageBox.Show("That combination already exists", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                    MessageBox.Show("Couldn't parse a number from the " + key2Column, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
                MessageBox.Show("Couldn't parse a number from the " + key1Column, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// The same button is also the form's CancelButton, so Escape reaches this handler too.
        /// </summary>
        private void btnCancel_click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.txtKey1 = new System.Windows.Forms.TextBox();
            this.lblKey1 = new System.Windows.Forms.Label();
            this.txtKey2 = new System.Windows.Forms.TextBox();
            this.lblKey2 = new System.Windows.Forms.Label();
            this.cbxCopyFrom = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtKey3 = new System.Windows.Forms.TextBox();
            this.lblKey3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtKey1
            // 
            this.txtKey1.Location = new System.Drawing.Point(116, 12);
            this.txtKey1.Name = "txtKey1";
            this.txtKey1.Size = new System.Drawing.Size(156, 20);
            this.txtKey1.TabIndex = 0;
            // 
            // lblKey1
            // 
            this.lblKey1.AutoSize = true;
            this.lblKey1.Location = new System.Drawing.Point(12, 15);
            this.lblKey1.Name = "lblKey1";
            this.lblKey1.Size = new System.Drawing.Size(31, 13);
            this.lblKey1.TabIndex = 1;
            this.lblKey1.Text = "key1";
            // 
            // txtKey2
            // 
            this.txtKey2.Location = new System.Drawing.Point(116, 38);
            this.txtKey2.Name = "txtKey2";
            this.txtKey2.Size = new System.Drawing.Size(156, 20);
            this.txtKey2.TabIndex = 1;
            // 
            // lblKey2
            // 
            this.lblKey2.AutoSize = true;
            this.lblKey2.Location = new System.Drawing.Point(12, 41);
            this.lblKey2.Name = "lblKey2";
            this.lblKey2.Size = new System.Drawing.Size(31, 13);
            this.lblKey2.TabIndex = 1;
            this.lblKey2.Text = "key2";
            // 
            // cbxCopyFrom
            // 
            this.cbxCopyFrom.FormattingEnabled = true;
            this.cbxCopyFrom.Location = new System.Drawing.Point(116, 90);
            this.cbxCopyFrom.Name = "cbxCopyFrom";
            this.cbxCopyFrom.Size = new System.Drawing.Size(156, 21);
            this.cbxCopyFrom.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 93);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Copy Values From:";
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(116, 123);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(197, 123);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_click);
            // 
            // txtKey3
            // 
            this.txtKey3.Location = new System.Drawing.Point(116, 64);
            this.txtKey3.Name = "txtKey3";
            this.txtKey3.Size = new System.Drawing.Size(156, 20);
            this.txtKey3.TabIndex = 2;
            // 
            // lblKey3
            // 
            this.lblKey3.AutoSize = true;
            this.lblKey3.Location = new System.Drawing.Point(12, 67);
            this.lblKey3.Name = "lblKey3";
            this.lblKey3.Size = new System.Drawing.Size(31, 13);
            this.lblKey3.TabIndex = 1;
            this.lblKey3.Text = "key3";
            // 
            // LookupTableAddForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(284, 158);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.cbxCopyFrom);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblKey3);
            this.Controls.Add(this.lblKey2);
            this.Controls.Add(this.lblKey1);
            this.Controls.Add(this.txtKey3);
            this.Controls.Add(this.txtKey2);
            this.Controls.Add(this.txtKey1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LookupTableAddForm";
            this.Text = "Create New LookupTable Row";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
