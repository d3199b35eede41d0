using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace BaseGui
{
	/// <summary>
	/// Small dialog asking for one line of text (or a number) under a caption.
	/// </summary>
	public class TextForm : Form
	{
		public Label textBoxLabel = new Label();
		/// <summary>The text entered; set before ShowDialog to fill the box.</summary>
		public string editText = "";
		/// <summary>OK only accepts a whole number.</summary>
		public bool requireNumber = false;
		/// <summary>OK only accepts a number; it is returned in floatNumber.</summary>
		public bool requireFloat = false;
		public double floatNumber = 0;
		/// <summary>Hide the typed characters.</summary>
		public bool passwordDisplay = false;

		private TextBox textBox = new TextBox();

		public TextForm(Font font)
		{
			Font = font;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(360, 100);

			textBoxLabel.AutoSize = true;
			textBoxLabel.Location = new Point(10, 10);
			textBox.SetBounds(10, 32, 340, 20);
			textBox.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;

			Button okButton = new Button();
			okButton.Text = "OK";
			okButton.SetBounds(194, 66, 75, 23);
			okButton.Click += okButton_Click;
			Button cancelButton = new Button();
			cancelButton.Text = "Cancel";
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.SetBounds(275, 66, 75, 23);

			Controls.AddRange(new Control[] { textBoxLabel, textBox, okButton, cancelButton });
			AcceptButton = okButton;
			CancelButton = cancelButton;
		}

		protected override void OnLoad(EventArgs e)
		{
			textBox.UseSystemPasswordChar = passwordDisplay;
			textBox.Text = requireFloat ? floatNumber.ToString() : editText;
			base.OnLoad(e);
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			string text = textBox.Text.Trim();
			if (requireFloat)
			{
				if (!double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out floatNumber))
				{
					MessageBox.Show(this, "Please enter a number.", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			else if (requireNumber)
			{
				int number;
				if (!int.TryParse(text, out number))
				{
					MessageBox.Show(this, "Please enter a whole number.", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			editText = requireFloat || requireNumber ? text : textBox.Text;
			DialogResult = DialogResult.OK;
		}
	}
}
