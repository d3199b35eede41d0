/*
 * Modal prompt titled with the product: OK stays disabled until the box holds non-blank text, and
 * clicking it stores the trimmed text in serialNumber before returning OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BaseGui
{
	/// <summary>
	/// Asks for the serial number of a device that did not report one.
	/// </summary>
	public class SerialNumberForm : Form
	{
		public string serialNumber = "";
		private TextBox serialTextBox;
		private Button okButton;

		public SerialNumberForm(SqlCeWrapper.Products productID, Form owner)
		{
			Font = owner.Font;
			InitializeComponent();
			Text = "Serial Number - " + productID.ToString();
		}

		private void InitializeComponent()
		{
			serialTextBox = new TextBox { Location = new Point(12, 32), Width = 260 };
			okButton = new Button { Text = "OK", Location = new Point(116, 64), DialogResult = DialogResult.OK, Enabled = false };
			Button cancelButton = new Button { Text = "Cancel", Location = new Point(197, 64), DialogResult = DialogResult.Cancel };
			serialTextBox.TextChanged += (s, e) => okButton.Enabled = serialTextBox.Text.Trim() != "";
			okButton.Click += (s, e) => serialNumber = serialTextBox.Text.Trim();
			Controls.Add(new Label { Text = "Enter the serial number of the connected device:", Location = new Point(12, 10), AutoSize = true });
			Controls.AddRange(new Control[] { serialTextBox, okButton, cancelButton });
			AcceptButton = okButton;
			CancelButton = cancelButton;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			ClientSize = new Size(284, 99);
		}
	}
}
