using System.Diagnostics;
using System.Windows.Forms;

namespace BaseGui
{
	/// <summary>
	/// Shows the link to a posted data download; clicking the link opens it.
	/// </summary>
	public class DataDownloadPostForm : Form
	{
		public LinkLabel linkLabel = new LinkLabel();

		public DataDownloadPostForm(BaseGuiForm parent)
		{
			Font = parent.Font;
			Text = parent.Text;
			StartPosition = FormStartPosition.CenterParent;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Padding = new Padding(20);
			linkLabel.AutoSize = true;
			linkLabel.LinkClicked += (sender, e) => Process.Start(linkLabel.Text);
			Controls.Add(linkLabel);
		}
	}
}
