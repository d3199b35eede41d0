using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace BaseGui
{
	/// <summary>
	/// Reads the device's EEPROM. The data logger reads the EEPROM entries (parameters of type
	/// Eprom) when asked to; each completed read is kept here as a dated copy, newest first, so an
	/// earlier copy can be restored (EpromRestoreForm) or exported (EpromExportForm).
	/// </summary>
	public class EpromToolForm : GuiChildForm
	{
		public class EpromData
		{
			public DateTime timeStamp;
			public string[] locations;
		}

		public GroupBox epromToolFormGroupBox;
		public LinkedList<EpromData> epromDataLinkedList = new LinkedList<EpromData>();
		public int eeDataCount;
		public string[] columnInfos = new string[0];
		internal SqlCeWrapper.EntryKind[] columnVisibility = new SqlCeWrapper.EntryKind[0];
		public int[] maxCols = new int[0];

		private ListView listView;
		private DateTime readRequested = DateTime.MaxValue;

		public EpromToolForm(BaseGuiForm baseGuiForm) : base(baseGuiForm)
		{
			InitializeComponent();
			baseGuiForm.dataLogger.newDataEvent += OnNewData;
			FormClosed += (s, e) =>
			{
				baseGuiForm.dataLogger.newDataEvent -= OnNewData;
				baseGuiForm.epromToolButton.Enabled = baseGuiForm.dataLogger.iSerial.connected;
			};
			Load += (s, e) => getEepromButtonClicked(null, null);
		}

		private void InitializeComponent()
		{
			epromToolFormGroupBox = new GroupBox { Text = "EEPROM", Dock = DockStyle.Fill };
			listView = new ListView { View = View.Details, FullRowSelect = true, Dock = DockStyle.Fill };
			listView.Columns.Add("Index", 50);
			listView.Columns.Add("Description", 250);
			listView.Columns.Add("Value", 150);
			epromToolFormGroupBox.Controls.Add(listView);
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
			Button readButton = new Button { Text = "Read", AutoSize = true };
			Button exportButton = new Button { Text = "Export...", AutoSize = true };
			Button restoreButton = new Button { Text = "Restore...", AutoSize = true };
			readButton.Click += getEepromButtonClicked;
			exportButton.Click += ExportButton_Click;
			restoreButton.Click += (s, e) => new EpromRestoreForm(this) { MdiParent = MdiParent }.Show();
			buttons.Controls.AddRange(new Control[] { readButton, exportButton, restoreButton });
			Controls.Add(epromToolFormGroupBox);
			Controls.Add(buttons);
			ClientSize = new Size(500, 420);
			Text = "EEPROM Tool";
		}

		/// <summary>
		/// Asks the data logger to read the EEPROM now; the result arrives with the next data.
		/// </summary>
		public void getEepromButtonClicked(object sender, EventArgs e)
		{
			readRequested = DateTime.Now;
			baseGuiForm.dataLogger.forceReadEprom = true;
			epromToolFormGroupBox.Enabled = false;
			Text = "EEPROM Tool - reading";
		}

		/// <summary>
		/// The work of the tool without its window: read the EEPROM, which the data logger also
		/// stores in the database.
		/// </summary>
		public void backGroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			getEepromButtonClicked(sender, e);
		}

		private void OnNewData(LogDataList paramsList)
		{
			// Run hidden (backGroundWorker_DoWork) the form has no window: only the read matters.
			if (IsDisposed || !IsHandleCreated)
				return;
			if (InvokeRequired)
			{
				BeginInvoke(new DataLogger.NewDataDelegate(OnNewData), paramsList);
				return;
			}
			if (readRequested == DateTime.MaxValue)
				return;

			List<LogData> entries = new List<LogData>();
			foreach (LogData d in baseGuiForm.dataLogger.paramsList)
			{
				if (d.paramType != SqlCeWrapper.ParamType.Eprom)
					continue;
				// The read is complete once every entry has a value from after the request.
				if (d.timeStamp < readRequested)
					return;
				entries.Add(d);
			}
			if (entries.Count == 0)
				return;
			readRequested = DateTime.MaxValue;

			eeDataCount = entries.Count;
			columnInfos = new string[eeDataCount];
			columnVisibility = new SqlCeWrapper.EntryKind[eeDataCount];
			maxCols = new int[eeDataCount];
			EpromData data = new EpromData { timeStamp = DateTime.Now, locations = new string[eeDataCount] };
			listView.Items.Clear();
			for (int i = 0; i < eeDataCount; i++)
			{
				LogData d = entries[i];
				columnInfos[i] = d.description;
				columnVisibility[i] = d.DataState;
				maxCols[i] = d.width;
				data.locations[i] = d.text ?? (d.dataValid ? d.data.ToString() : "");
				listView.Items.Add(new ListViewItem(new string[] { i.ToString(), d.description, data.locations[i] }));
			}
			epromDataLinkedList.AddFirst(data);
			epromToolFormGroupBox.Enabled = true;
			Text = "EEPROM Tool - read " + data.timeStamp.ToShortTimeString();
		}

		/// <summary>
		/// Writes the latest copy, or all copies, as CSV: one row per copy, one column per entry.
		/// </summary>
		private void ExportButton_Click(object sender, EventArgs e)
		{
			if (epromDataLinkedList.Count == 0 || new EpromExportForm(this).ShowDialog(this) != DialogResult.OK)
				return;
			SaveFileDialog dlg = new SaveFileDialog { Filter = "CSV files (*.csv)|*.csv", FileName = "EEPROM " + baseGuiForm.dataLogger.serialNumber + ".csv" };
			if (dlg.ShowDialog(this) != DialogResult.OK)
				return;
			StringBuilder sb = new StringBuilder("Time");
			foreach (string info in columnInfos)
				sb.Append(",\"").Append((info ?? "").Replace("\"", "\"\"")).Append('"');
			sb.AppendLine();
			foreach (EpromData data in epromDataLinkedList)
			{
				sb.Append(data.timeStamp.ToString("yyyy-MM-dd HH:mm:ss"));
				foreach (string value in data.locations)
					sb.Append(",\"").Append(value.Replace("\"", "\"\"")).Append('"');
				sb.AppendLine();
			}
			File.WriteAllText(dlg.FileName, sb.ToString());
		}
	}
}
