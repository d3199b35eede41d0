using System;
using System.Drawing;
using System.Windows.Forms;

namespace BaseGui
{
	/// <summary>
	/// Asks for an alternate account name and password (LdapAccess).
	/// </summary>
	public class UserAuthorizationForm : Form
	{
		public string id = "";
		public string pw = "";
		private TextBox idTextBox;
		private TextBox pwTextBox;

		public UserAuthorizationForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			idTextBox = new TextBox { Location = new Point(90, 12), Width = 180 };
			pwTextBox = new TextBox { Location = new Point(90, 40), Width = 180, UseSystemPasswordChar = true };
			Button okButton = new Button { Text = "OK", Location = new Point(114, 72), DialogResult = DialogResult.OK };
			Button cancelButton = new Button { Text = "Cancel", Location = new Point(195, 72), DialogResult = DialogResult.Cancel };
			okButton.Click += OkButton_Click;
			Controls.Add(new Label { Text = "User name:", Location = new Point(12, 15), AutoSize = true });
			Controls.Add(new Label { Text = "Password:", Location = new Point(12, 43), AutoSize = true });
			Controls.AddRange(new Control[] { idTextBox, pwTextBox, okButton, cancelButton });
			AcceptButton = okButton;
			CancelButton = cancelButton;
			Text = "User Authorization";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(284, 107);
		}

		/// <summary>
		/// The fields are copied only on OK. After Cancel, id and pw keep their earlier values,
		/// which are empty unless set before.
		/// </summary>
		private void OkButton_Click(object sender, EventArgs e)
		{
			id = idTextBox.Text;
			pw = pwTextBox.Text;
		}
	}
}
