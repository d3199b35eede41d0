/*
 * A modal dialog that collects four text entries for a data run. It builds one labelled text box
 * per caption, and the read-only properties return each box's text after the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ChameleonGui
{
    /// <summary>
    /// Asks for the serial numbers and the test engineer written at the head of a data run file.
    /// </summary>
    public class DataRunUserForm : Form
    {
        /// <summary>
        /// Slots follow the captions array: 0 laser, 1 chiller, 2 MRU, 3 test engineer.
        /// </summary>
        private TextBox[] textBoxes = new TextBox[4];
        private Button OK_button;

        public DataRunUserForm()
        {
            InitializeComponent();
        }

        public string ChameleonSerialNumber
        {
            get { return textBoxes[0].Text; }
        }

        public string ChillerSerialNumber
        {
            get { return textBoxes[1].Text; }
        }

        public string MRUSerialNumber
        {
            get { return textBoxes[2].Text; }
        }

        public string Operator
        {
            get { return textBoxes[3].Text; }
        }

        private void InitializeComponent()
        {
            string[] captions = { "Laser serial number", "Chiller serial number", "MRU serial number", "Test engineer" };
            this.SuspendLayout();
            for (int i = 0; i < captions.Length; i++)
            {
                Label label = new Label();
                label.AutoSize = true;
                label.Location = new Point(12, 18 + 28 * i);
                label.Name = "label" + i;
                label.Text = captions[i];
                this.textBoxes[i] = new TextBox();
                this.textBoxes[i].Location = new Point(140, 15 + 28 * i);
                this.textBoxes[i].Name = "textBox" + i;
                this.textBoxes[i].Size = new Size(150, 20);
                this.textBoxes[i].TabIndex = i;
                this.Controls.Add(label);
                this.Controls.Add(this.textBoxes[i]);
            }
            // 
            // OK_button
            // 
            this.OK_button = new Button();
            this.OK_button.DialogResult = DialogResult.OK;
            this.OK_button.Location = new Point(215, 130);
            this.OK_button.Name = "OK_button";
            this.OK_button.Size = new Size(75, 23);
            this.OK_button.TabIndex = captions.Length;
            this.OK_button.Text = "OK";
            this.OK_button.UseVisualStyleBackColor = true;
            this.Controls.Add(this.OK_button);
            // 
            // DataRunUserForm
            // 
            this.AcceptButton = this.OK_button;
            this.ClientSize = new Size(304, 165);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataRunUserForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Data Run";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
