using System;
using System.Drawing;
using System.Windows.Forms;

namespace ChameleonGui
{
    /// <summary>
    /// Asks for a new dispersion curve name. OK is enabled only while the name is not empty.
    /// </summary>
    public class CurveNameForm : Form
    {
        private Label Name_label;
        private TextBox Name_textBox;
        private Button OK_button;
        private Button Cancel_button;

        public CurveNameForm()
        {
            InitializeComponent();
        }

        /// <summary>The name typed, without leading or trailing spaces.</summary>
        public string NewName
        {
            get { return Name_textBox.Text.Trim(); }
        }

        private void Name_textBox_TextChanged(object sender, EventArgs e)
        {
            // The trimmed name is checked, so all-blank text keeps OK disabled. OK starts disabled
            // because the box starts empty.
            OK_button.Enabled = NewName.Length > 0;
        }

        private void InitializeComponent()
        {
            this.Name_label = new Label();
            this.Name_textBox = new TextBox();
            this.OK_button = new Button();
            this.Cancel_button = new Button();
            this.SuspendLayout();
            // 
            // Name_label
            // 
            this.Name_label.AutoSize = true;
            this.Name_label.Location = new Point(12, 18);
            this.Name_label.Name = "Name_label";
            this.Name_label.Text = "Curve name";
            // 
            // Name_textBox
            // 
            this.Name_textBox.Location = new Point(90, 15);
            this.Name_textBox.Name = "Name_textBox";
            this.Name_textBox.Size = new Size(130, 20);
            this.Name_textBox.TabIndex = 0;
            this.Name_textBox.TextChanged += new EventHandler(this.Name_textBox_TextChanged);
            // 
            // OK_button
            // 
            this.OK_button.DialogResult = DialogResult.OK;
            this.OK_button.Enabled = false;
            this.OK_button.Location = new Point(64, 50);
            this.OK_button.Name = "OK_button";
            this.OK_button.Size = new Size(75, 23);
            this.OK_button.TabIndex = 1;
            this.OK_button.Text = "OK";
            this.OK_button.UseVisualStyleBackColor = true;
            // 
            // Cancel_button
            // 
            this.Cancel_button.DialogResult = DialogResult.Cancel;
            this.Cancel_button.Location = new Point(145, 50);
            this.Cancel_button.Name = "Cancel_button";
            this.Cancel_button.Size = new Size(75, 23);
            this.Cancel_button.TabIndex = 2;
            this.Cancel_button.Text = "Cancel";
            this.Cancel_button.UseVisualStyleBackColor = true;
            // 
            // CurveNameForm
            // 
            this.AcceptButton = this.OK_button;
            this.CancelButton = this.Cancel_button;
            this.ClientSize = new Size(234, 85);
            this.Controls.Add(this.Name_label);
            this.Controls.Add(this.Name_textBox);
            this.Controls.Add(this.OK_button);
            this.Controls.Add(this.Cancel_button);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CurveNameForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "New Curve Name";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
