using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace BaseGui
{
	/// <summary>
	/// "Export Data to Excel": writes the chosen parameters' latest values as a CSV file (which
	/// Excel opens) or copies them to the clipboard as tab-separated text (which pastes into Excel).
	/// </summary>
	public class ExportForm : GuiChildForm
	{
		private CheckedListBox paramsListBox;
		/// <summary>
		/// Parallel to the list box items: a checked index i means shown[i], which differs from the
		/// paramsList index once any parameter is skipped.
		/// </summary>
		private List<LogData> shown = new List<LogData>();

		public ExportForm(BaseGuiForm baseGuiForm) : base(baseGuiForm)
		{
			InitializeComponent();
			foreach (LogData logData in baseGuiForm.dataLogger.paramsList)
			{
				// Parameters above the logger's access level are neither listed nor exported.
				if (logData.accessLevel > baseGuiForm.dataLogger.accessLevel)
					continue;
				shown.Add(logData);
				// Starts checked when the parameter is logged.
				paramsListBox.Items.Add(logData.param + "  " + logData.description, logData.log);
			}
		}

		private void InitializeComponent()
		{
			paramsListBox = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
			Button saveButton = new Button { Text = "Save CSV...", AutoSize = true };
			Button copyButton = new Button { Text = "Copy", AutoSize = true };
			Button allButton = new Button { Text = "All", AutoSize = true };
			saveButton.Click += SaveButton_Click;
			copyButton.Click += (s, e) => CopyToClipboard(Table("\t"));
			allButton.Click += (s, e) => { for (int i = 0; i < paramsListBox.Items.Count; i++) paramsListBox.SetItemChecked(i, true); };
			buttons.Controls.AddRange(new Control[] { saveButton, copyButton, allButton });
			Controls.Add(paramsListBox);
			Controls.Add(buttons);
			Text = "Export Data";
			ClientSize = new Size(420, 360);
		}

		/// <summary>
		/// One heading row, then one row per checked parameter: name, description, value, time.
		/// </summary>
		private string Table(string separator)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(string.Join(separator, "Parameter", "Description", "Value", "Time"));
			foreach (int i in paramsListBox.CheckedIndices)
			{
				LogData d = shown[i];
				// Text wins over a number, and an invalid number gives an empty cell. The
				// invariant culture writes 1.5, never 1,5.
				string value = d.text ?? (d.dataValid ? d.data.ToString(CultureInfo.InvariantCulture) : "");
				// Zero ticks means no reading yet, so the cell stays empty.
				string time = d.timeStamp.Ticks == 0 ? "" : d.timeStamp.ToString("yyyy-MM-dd HH:mm:ss");
				sb.AppendLine(string.Join(separator, Cell(d.param, separator), Cell(d.description, separator), Cell(value, separator), time));
			}
			return sb.ToString();
		}

		private static string Cell(string s, string separator)
		{
			s = s ?? "";
			// CSV quoting: the value a"b,c is written as "a""b,c".
			if (separator == "," && (s.Contains(",") || s.Contains("\"") || s.Contains("\n")))
				return "\"" + s.Replace("\"", "\"\"") + "\"";
			return separator == "\t" ? s.Replace('\t', ' ') : s;
		}

		private void SaveButton_Click(object sender, EventArgs e)
		{
			SaveFileDialog dlg = new SaveFileDialog { Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*", FileName = baseGuiForm.dataLogger.serialNumber + ".csv" };
			if (dlg.ShowDialog(this) != DialogResult.OK)
				return;
			try
			{
				File.WriteAllText(dlg.FileName, Table(","), Encoding.UTF8);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Export", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
