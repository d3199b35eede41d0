/*
 * Shows a grid of device parameters with one value column per stored snapshot, and lets the user
 * compare, load, export, add, delete, restore and download snapshots. ReadSettings disables the
 * buttons and starts a worker thread running DoSnapshotTask, which copies the grid rows, fills
 * them from the device over the serial channel or HTTP, and puts them back before
 * SnapshotTaskCompleted re-enables the buttons on the UI thread. The loaders share three maps:
 * parameter name to row, row to baseline value, and column to row to float value. A cell that
 * differs from its row's baseline is painted white on red. The filter box narrows the cached full
 * row set by a regex over the lowercased name and description.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.IO;

using Microsoft.Win32;
using DraveLia;
using Excel = Microsoft.Office.Interop.Excel;

namespace BaseGui {

	/// <summary>
	/// Child form whose list view starts with three columns (name, description, current value at
	/// column 2); every later column holds one snapshot, and all loaders address cells as list
	/// column numbers.
	/// </summary>
	public class SnapshotForm : GuiChildForm {
		/// <summary>
		/// True while the worker thread runs; ReadSettings drops new requests and FormClosing hides
		/// instead of closing while it is set.
		/// </summary>
		private bool  reading = false;
		/// <summary>
		/// Set by the add button so SnapshotTaskCompleted posts the new snapshot through
		/// PostSnapshotToBlog once the reload that fetches it has finished.
		/// </summary>
		internal bool SavePending = false;
		/// <summary>
		/// Set when the user closes during a read; SnapshotTaskCompleted then performs the real
		/// Close.
		/// </summary>
		internal bool closeRequested = false;
		/// <summary>
		/// When true, each ReadSettings targets only the snapshot named by GetDefaultSnapshot
		/// instead of a full reload.
		/// </summary>
		private bool mostRecentOnly = false;
		/// <summary>
		/// Compiled from the lowercased filter text; null means no filter is applied.
		/// </summary>
		internal Regex filterRegex;
		/// <summary>
		/// Tells HideShowRowsLocallyAndRemotely to put snapshotFindPattern back into the filter box
		/// after a caller showed all rows.
		/// </summary>
		private bool settingsFilterPopulated = false;
		/// <summary>
		/// Cleared when the user closes during a read, which makes PopulateSnapshotSerial skip
		/// every remaining record.
		/// </summary>
		private bool  goodData = true;
		/// <summary>
		/// When false, the form opens without reading from the device.
		/// </summary>
		internal bool AutoLoad = true;
		/// <summary>
		/// Name of a single snapshot to fetch on the next read; empty means a full reload.
		/// DoSnapshotTask clears it when done.
		/// </summary>
		private string lastSnapshot = "";
		/// <summary>
		/// Parameter name to row key; row keys are dense positions 0..n-1 in the dictionaries of
		/// ListViewItems built by the loaders.
		/// </summary>
		private Dictionary<string, int> settingsItemKeyIndex = new Dictionary<string, int>();
		/// <summary>
		/// Row to the value first read for that row, the baseline for red highlighting; rows first
		/// created by a snapshot column get an empty string.
		/// </summary>
		private Dictionary<int, string> settingsItemIndexValue = new Dictionary<int, string>();
		/// <summary>
		/// Snapshot column name to the local file it came from, so the restore dialog can offer
		/// that file.
		/// </summary>
		private Dictionary<string, string> excelKeyValue = new Dictionary<string, string>();
		/// <summary>
		/// List column to (row to float) for cells that hold floating-point values;
		/// HighlightExcelValues rewrites those cells from here after every culture switch.
		/// </summary>
		private Dictionary<int, Dictionary<int, float>> settingsItemIndexFloatValue = new Dictionary<int,Dictionary<int,float>>();
		/// <summary>
		/// Help text looked up per name prefix during one read; an empty string records that a
		/// prefix has no text, so it is not looked up again.
		/// </summary>
		private Dictionary<string, string> javaScriptResourcesKeyValue = new Dictionary<string, string>();

		// These dictionary fields represent caches of LVIs that have possibly been modified by a filter search
		protected Dictionary<string, ListViewItem> settingsItemDict_listitem = new Dictionary<string, ListViewItem>();
		/// <summary>
		/// Subset of settingsItemDict_listitem matching filterRegex, rebuilt on each filter change.
		/// </summary>
		protected Dictionary<string, ListViewItem> modifiedSettingsItemDict_listitem = new Dictionary<string, ListViewItem>();

		private string snapshotFindPattern = "";												// filter text to restore after a reload

		/// <summary>
		/// Delegate types used to rerun the matching methods on the UI thread through Invoke or
		/// BeginInvoke.
		/// </summary>
		private delegate void ReadSettingsHandler();
		private delegate Dictionary<int, ListViewItem> FetchItemsHandler();
		private delegate void RefreshHandler();
		private delegate void ProgressHandler(int value);

		public SnapshotForm(BaseGuiForm baseGuiForm, bool mostRecentOnly = false) : base(baseGuiForm) {
			InitializeComponent();
			this.mostRecentOnly = mostRecentOnly;
			
			// A missing or non-integer registry value reads as 0, and only 1 checks the box.
			// Because the CheckedChanged handler is already attached by InitializeComponent,
			// checking the box here also runs it, which writes the value back and calls
			// ReadSettings.
			autoRefreshCheckBox.Checked = (Registry.GetValue(StringLookup.dgf(159517), "AutoRefreshSnapshot", 0) as int? ?? 0) == 1;
		}

		private void SnapshotForm_Load(object sender, EventArgs e) {
			// Skips all device access when the form is hosted by the designer.
			if (this.DesignMode) return;

			// With AutoLoad off no read runs, so the spinner is hidden at once.
			if (AutoLoad) ReadSettings(); else spinnerPictureBox.Visible = false;

			// The download button is created hidden and only shown here, after the form loads.
			snapshotDownloadButton.Visible = true;
		}

		public bool Reading() {
			return reading;
		}

		public void ReadSettings() {
			if (this.IsDisposed) return;
			// Callable from any thread; it reruns itself on the UI thread because everything below
			// touches controls.
			if (InvokeRequired) { Invoke(new ReadSettingsHandler(ReadSettings)); return; }

			// A read already in progress wins and this call is dropped, so the shared maps are
			// never filled by two threads at once.
			if (reading) return;

			SetProgressBarValue(0);
			spinnerPictureBox.Visible = true;

			if (mostRecentOnly) lastSnapshot = GetDefaultSnapshot();
			// An empty name means a full reload: rows, maps and every snapshot column after the
			// first three are wiped. A non-empty name keeps the grid so one column can be
			// appended.
			if (lastSnapshot == "") {
				settingsListView.Items.Clear();
				settingsItemKeyIndex.Clear();
				settingsItemIndexValue.Clear();
				settingsItemIndexFloatValue.Clear();
				while (settingsListView.Columns.Count > 3) settingsListView.Columns.RemoveAt(3);
			}

			// The buttons stay off until SnapshotTaskCompleted and UpdateButtonsEnabled turn them
			// back on.
			okButton.Enabled = false;
			exportButton.Enabled = false;
			loadButton.Enabled = false;
			addButton.Enabled = false;
			snapshotDeleteButton.Enabled = false;
			restoreButton.Enabled = false;
			snapshotDownloadButton.Enabled = false;

			Thread snapshotThread = new Thread(new ThreadStart(DoSnapshotTask));
			// The flag is set before Start, so a second ReadSettings arriving while the thread
			// spins up is already refused.
			reading = true;
			snapshotThread.Start();
		}

		/// <summary>
		/// Copies every list row into new ListViewItems keyed by position, with text and, for rows
		/// using per-cell style, each cell's colours, so loaders can edit off-screen and hand the
		/// rows back through AddItems. From a worker thread it blocks on Invoke and returns the UI
		/// thread's result; on a disposed form it returns null.
		/// </summary>
		private Dictionary<int, ListViewItem> TakePhysicalSnapshot() {
			if (this.IsDisposed) return null;
			if (InvokeRequired) { FetchItemsHandler d = new FetchItemsHandler(TakePhysicalSnapshot); return (Dictionary<int, ListViewItem>)Invoke(d); }

			Dictionary<int, ListViewItem> physicalSnapshot = new Dictionary<int, ListViewItem>();

			var lvic = settingsListView.Items.Count;
			for (int i = 0; i < lvic; ++i) {
				physicalSnapshot.Add(i, new ListViewItem(settingsListView.Items[i].Text));
				physicalSnapshot[i].UseItemStyleForSubItems = settingsListView.Items[i].UseItemStyleForSubItems;
				var lvisc = settingsListView.Items[i].SubItems.Count;
				// Sub-item 0 is the item text already passed to the constructor, so copying starts
				// at 1.
				for (int j = 1; j < lvisc; ++j) {
					physicalSnapshot[i].SubItems.Add(settingsListView.Items[i].SubItems[j].Text);
					if (!physicalSnapshot[i].UseItemStyleForSubItems) {
						physicalSnapshot[i].SubItems[j].ForeColor = settingsListView.Items[i].SubItems[j].ForeColor;
						physicalSnapshot[i].SubItems[j].BackColor = settingsListView.Items[i].SubItems[j].BackColor;
					}
				}
			}
			return physicalSnapshot;
		}

		private void DoSnapshotTask() {
			Dictionary<int, ListViewItem> physicalSnapshot = new Dictionary<int, ListViewItem>();
			javaScriptResourcesKeyValue.Clear();

			// Case one, a named snapshot with an existing grid: one column is appended and the
			// index passed on is Columns.Count - 3, which PopulateSnapshot turns into list column
			// 2 + index, the new last column. With three base columns, AddColumn makes the count
			// 4, index 1, and the values land in column 3.
			if (lastSnapshot.Length != 0 && settingsListView.Items.Count > 0) {
				SetProgressBarMaximum(1);
				SetProgressBarValue(0);

				settingsListView.AddColumn(lastSnapshot);
				physicalSnapshot = TakePhysicalSnapshot();

				PopulateSnapshot(lastSnapshot, settingsListView.Columns.Count - 3, physicalSnapshot);

				// The visible rows are removed here and the edited copy is put back at the end of
				// the method.
				settingsListView.ClearItems();
				SetProgressBarValue(1);
			} else if (lastSnapshot != "" && settingsListView.Items.Count == 0) {
				settingsListView.SetColumn(2, lastSnapshot.Substring(0, lastSnapshot.Length - 4));
				PopulateSnapshot(lastSnapshot, 0, physicalSnapshot);
			} else {
				// Case three, full reload: the device returns the list of stored entries, each
				// holding tab-separated fields whose second field is a snapshot name.
				string parameters;
				if (baseGuiForm.dataLogger.iSerial.GetParam(StringLookup.dgf(157862), out parameters)) {
					string[] eepComponents = parameters.Split(new string[] { StringLookup.dgf(157865) }, StringSplitOptions.RemoveEmptyEntries);
					SetProgressBarMaximum(eepComponents.GetLength(0));
					SetProgressBarValue(1);

					// Index 0 fills columns 0 to 2 and builds the row maps and baselines that
					// every later column relies on.
					PopulateSnapshot("EEPARAMS", 0, physicalSnapshot);

					// With auto refresh on, logged values not already listed are merged into the
					// rows by name.
					if (autoRefreshCheckBox.Checked) AutoPopulateSnapshot(0, ref physicalSnapshot);
					SetProgressBarValue(2);

					int k = 1;

					// get the snapshot items first
					foreach (string i in eepComponents) {
						string[] j = i.Split(new char[] { '\t' });
						// Entries for the current values and for bookkeeping are not snapshot
						// columns and are skipped in both passes.
						if (j.Length >= 2 && j[1] != "EEPARAMS" && j[1] != "SnapshotName" && j[1] != "SnapshotList" && j[1] != "SnapshotTimestamp") {
							// Headers drop the last four characters of the name; all headers are
							// added before any values so column positions are known.
							settingsListView.AddColumn(j[1].Substring(0, j[1].Length - 4));
							k++;
						}
					}

					SetProgressBarValue(3);

					// k restarts so the first snapshot goes to list column 2 + 1 = 3, matching the
					// header order just added.
					k = 1;

					// now populate everything
					foreach (string i in eepComponents) {
						string[] j = i.Split(new char[] { '\t' });
						if (j.Length >= 2 && j[1] != "EEPARAMS" && j[1] != "SnapshotName" && j[1] != "SnapshotList" && j[1] != "SnapshotTimestamp") {
							PopulateSnapshot(j[1], k, physicalSnapshot);
							k++;

							SetProgressBarValue(2 + k);
						}
					}
				}
			}

			// Row keys run from 0 with no gaps, so they index the array directly and keep row
			// order.
			ListViewItem[] i1 = new ListViewItem[physicalSnapshot.Count];
			foreach (KeyValuePair<int, ListViewItem> lvi in physicalSnapshot) {
				i1[lvi.Key] = lvi.Value;
			}

			settingsListView.AddItems(i1);
			settingsListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);

			physicalSnapshot.Clear();

			RefreshHandler completed = new RefreshHandler(SnapshotTaskCompleted);
			// Cleared before the completion handler runs, because its Close would otherwise be
			// cancelled by FormClosing while reading is still true.
			reading = false;
			// The delegate runs synchronously on this thread; SnapshotTaskCompleted then marshals
			// itself onto the UI thread and blocks until done.
			completed.Invoke();

			// Cleared only after completion, since PostSnapshotToBlog inside the completion
			// handler still reads it.
			lastSnapshot = "";
		}

		private void PopulateSnapshot(string paramName, int index, Dictionary<int, ListViewItem> currentSnapshot) {
			// Column 0 always comes over the serial channel; snapshot columns go through
			// PopulateSnapshotRS only when the embedded connection flag is set.
			if (index != 0 && baseGuiForm.dataLogger.embeddedConnected) PopulateSnapshotRS(paramName, index, currentSnapshot);
			else PopulateSnapshotSerial(paramName, index, currentSnapshot);
		}

		private void PopulateSnapshotRS(string paramName, int index, Dictionary<int, ListViewItem> currentSnapshot) {
			// The suffix check ignores case, so it is added once at most.
			if (!paramName.ToLower().EndsWith(".dat")) paramName = paramName + ".dat";

			// The HTTP download is tried only in the two EP connection modes and for a non-local
			// address; otherwise, or if the download fails, the serial read below is used.
			if (baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.EthernetEP || baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.UsbEP) {
				byte[] webResponse;
				if (!baseGuiForm.IsLocalAddress(baseGuiForm.dataLogger.IPAddress) && Http.Get(baseGuiForm.dataLogger.iSerial.IPAddress + "/Settings/" + paramName, out webResponse, true)) {
					using (MemoryStream ms = new MemoryStream(webResponse)) {
						// The binary parser takes a list column directly, hence index + 2.
						PopulateSnapshot(ms, index + 2, currentSnapshot);
					}
					return;
				}
			}

			PopulateSnapshotSerial(paramName, index, currentSnapshot);
		}

		/// <summary>
		/// Reads one parameter set over the serial channel as ';'-separated records of
		/// tab-separated fields and merges it into list column 2 + index. For index 0 a record has
		/// three fields (name, description, value) and p = 2; snapshot reads append an extra suffix
		/// to the command and expect two fields (name, value), so p = 1.
		/// </summary>
		private void PopulateSnapshotSerial(string paramName, int index, Dictionary<int, ListViewItem> currentSnapshot) {
			int p = 2;
			string functionName = "READ" + paramName;
			if (index > 0) {
				functionName += StringLookup.dgf(157944);
				p = 1;
			}
			functionName += StringLookup.dgf(157888);

			// Returns without reading if the channel mutex cannot be taken.
			if (!baseGuiForm.dataLogger.iSerial.GetMutex()) return;
			int oldMutexTimeout, oldHeartbeat;
			// The mutex timeout is raised to 30000 for this long read; it is restored and the
			// mutex released at the end whether or not the read returned data.
			baseGuiForm.dataLogger.ExtendMutexTimout(30000, out oldMutexTimeout, out oldHeartbeat);

			string webResponse;
			if (baseGuiForm.dataLogger.iSerial.GetParam(functionName, out webResponse)) {
				// If the device answers the command with an error, it is resent without the
				// trailing suffix.
				if (webResponse.Contains("!ERROR")) {
					functionName = functionName.Replace(StringLookup.dgf(157888), "");
					baseGuiForm.dataLogger.iSerial.GetParam(functionName, out webResponse);
				}

				var currentPosition = 2 + index;
				// Floats from this read are kept under the list column, created once per column.
				if (!settingsItemIndexFloatValue.ContainsKey(currentPosition)) settingsItemIndexFloatValue.Add(currentPosition, new Dictionary<int, float>());

				string[] eepLines = webResponse.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

				int i = 0;

				foreach (string j in eepLines) {
					string[] k = j.Split(new char[] { '\t' });
					// Records with the wrong field count are skipped, and a cleared goodData skips
					// all of them.
					if (goodData && k.GetLength(0) == p + 1) {
						float singleData = float.NaN;
						bool singleFlag = false;

						if (k[0] == "SnapshotTimestamp") {
							Int64 u1;
							// Timestamp values are hex milliseconds counted from DateTime's
							// year-one origin: hex 3E8 is 1000 ms, 10,000,000 ticks, one second
							// past the origin, then shown in local time. An out-of-range count
							// shows a fixed placeholder instead.
							if (Int64.TryParse(k[p], System.Globalization.NumberStyles.HexNumber, null, out u1)) {
								try {
									DateTime dt = new DateTime(u1 * TimeSpan.TicksPerMillisecond, DateTimeKind.Utc);
									dt = dt.ToLocalTime();
									k[p] = dt.ToString(StringLookup.dgf(157757));
								} catch (ArgumentOutOfRangeException) {
									k[p] = "1/1/0000 00:00:00.000";
								}
							}
						} else {
							Int32 u2;
							// A value starting with '*' is hex text of a float's bytes in
							// little-endian order: on a little-endian host "*0000803F" parses to
							// 0x0000803F, GetBytes gives 3F 80 00 00, reversed 00 00 80 3F, which
							// ToSingle reads as 1.0.
							if (k[p].StartsWith("*") && Int32.TryParse(k[p].Substring(1), System.Globalization.NumberStyles.HexNumber, null, out u2)) {
								byte[] bytes = BitConverter.GetBytes(u2);
								singleData = BitConverter.ToSingle(new byte[] { bytes[3], bytes[2], bytes[1], bytes[0] }, 0);
								singleFlag = true;
								k[p] = singleData.ToString();
							}
						}

						// Index 0 creates rows in device order and records each name's value as
						// the baseline; a repeated name would throw from the Add calls.
						if (index == 0) {
							currentSnapshot.Add(i, new ListViewItem(k[0]));
							currentSnapshot[i].SubItems.Add(k[1]);
							currentSnapshot[i].SubItems.Add(k[2]);
							settingsItemKeyIndex.Add(k[0], i);
							settingsItemIndexValue.Add(i, k[2]);

							if (singleFlag) settingsItemIndexFloatValue[currentPosition].Add(i, singleData);

							++i;
						} else if (!settingsItemKeyIndex.ContainsKey(k[0])) {
							// A name first seen in a snapshot column gets a new row at the end
							// with an empty baseline.
							i = currentSnapshot.Count;

							currentSnapshot.Add(i, new ListViewItem(k[0]));

							if (p != 1) currentSnapshot[i].SubItems.Add(k[1]);
							settingsItemKeyIndex.Add(k[0], i);
							settingsItemIndexValue.Add(i, "");
							// Padding puts the value at cell 2 + index: for index 2 on a row
							// holding only its name, cells 1 to 3 are blanked and the value lands
							// at 4.
							for (int l = currentSnapshot[i].SubItems.Count; l < 2 + index; ++l) currentSnapshot[i].SubItems.Add("");

							currentSnapshot[i].SubItems.Add(k[p]);

							if (singleFlag) settingsItemIndexFloatValue[currentPosition].Add(i, singleData);
						} else {
							// Known name: pad to the column, then add the value, plain when it
							// matches the baseline or sits in row 0, white on red otherwise.
							i = settingsItemKeyIndex[k[0]];

							for (int l = currentSnapshot[i].SubItems.Count; l < 2 + index; ++l) currentSnapshot[i].SubItems.Add("");

							if (settingsItemIndexValue.ContainsKey(i)) {
								if (settingsItemIndexValue[i] == k[p] || i == 0) {
									currentSnapshot[i].SubItems.Add(k[p]);		// okay to add values to the read-only column (index 0)
								} else {
									currentSnapshot[i].SubItems.Add(k[p]);
									currentSnapshot[i].UseItemStyleForSubItems = false;
									currentSnapshot[i].SubItems[2 + index].ForeColor = Color.White;
									currentSnapshot[i].SubItems[2 + index].BackColor = Color.Red;
								}
							} else {
								currentSnapshot[i].SubItems.Add(k[p]);
								currentSnapshot[i].UseItemStyleForSubItems = false;
								currentSnapshot[i].SubItems[2 + index].ForeColor = Color.White;
								currentSnapshot[i].SubItems[2 + index].BackColor = Color.Red;
							}

							if (singleFlag) settingsItemIndexFloatValue[currentPosition].Add(i, singleData);
						}
					}
				}
			}

			baseGuiForm.dataLogger.RestoreMutexTimeout(oldMutexTimeout, oldHeartbeat);
			baseGuiForm.dataLogger.iSerial.ReleaseMutex();
		}

		/// <summary>
		/// Adds logged parameters that are not yet rows, then merges them with the existing rows in
		/// one pass, comparing names, and renumbers every row-keyed map to match. Row 0 always
		/// stays first. For rows [R0, B, D] and logged [C], the result is R0, B, C, D; D moves from
		/// row 2 to row 3 and its float entries move with it.
		/// </summary>
		private void AutoPopulateSnapshot(int index, ref Dictionary<int, ListViewItem> currentSnapshot) {
			Dictionary<int, ListViewItem> dictTemp = new Dictionary<int, ListViewItem>();
			Dictionary<int, string> settingsItemIndexValueTemp = new Dictionary<int, string>();
			Dictionary<int, float> dictFloatTemp = new Dictionary<int, float>();

			// Walks the data logger's linked list of logged parameters from the first node.
			LinkedListNode<LogData> autoDataNode = baseGuiForm.dataLogger.paramsList.First;
			var dictTempCount = 0;

			while (autoDataNode != null) {
				if (!settingsItemKeyIndex.ContainsKey(autoDataNode.Value.param)) {
					// name
					dictTemp.Add(dictTempCount, new ListViewItem(autoDataNode.Value.param));

					// description
					dictTemp[dictTempCount].SubItems.Add(autoDataNode.Value.description);

					// values
					if (autoDataNode.Value.dataValid) {
						dictFloatTemp.Add(dictTempCount, autoDataNode.Value.data);
						settingsItemIndexValueTemp.Add(dictTempCount, autoDataNode.Value.data.ToString());
						dictTemp[dictTempCount].SubItems.Add(autoDataNode.Value.data.ToString());
					} else {
						settingsItemIndexValueTemp.Add(dictTempCount, autoDataNode.Value.text);
						dictTemp[dictTempCount].SubItems.Add(autoDataNode.Value.text);
					}

					++dictTempCount;
				}

				autoDataNode = autoDataNode.Next;
			}

			// alphabetize sort and replace contents of function parameters
			Dictionary<int, ListViewItem> dictTemp2 = new Dictionary<int, ListViewItem>();
			Dictionary<string, int> settingsItemKeyIndexTemp2 = new Dictionary<string, int>();
			Dictionary<int, string> settingsItemIndexValueTemp2 = new Dictionary<int, string>();
			Dictionary<int, Dictionary<int, float>> dictFloatTemp2 = new Dictionary<int, Dictionary<int, float>>();

			// initialize column
			foreach (int hasKey in settingsItemIndexFloatValue.Keys) dictFloatTemp2.Add(hasKey, new Dictionary<int, float>());

			int i1 = 0, j1 = 0, l1 = 0;
			while (i1 < currentSnapshot.Count && j1 < dictTemp.Count) {

				// String.CompareTo is a culture-aware comparison; whichever name sorts lower is
				// placed next.
				if (i1 == 0 || currentSnapshot[i1].Text.CompareTo(dictTemp[j1].Text) < 0) {
					dictTemp2.Add(l1, currentSnapshot[i1]);
					settingsItemKeyIndexTemp2.Add(currentSnapshot[i1].Text, l1);
					settingsItemIndexValueTemp2.Add(l1, settingsItemIndexValue[i1]);

					// 2013-07-26 shift the data floats into place
					foreach (int hasKey in settingsItemIndexFloatValue.Keys) if (settingsItemIndexFloatValue[hasKey].ContainsKey(i1)) dictFloatTemp2[hasKey].Add(l1, settingsItemIndexFloatValue[hasKey][i1]); 
					++i1;
				} else {
					dictTemp2.Add(l1, dictTemp[j1]);
					settingsItemKeyIndexTemp2.Add(dictTemp[j1].Text, l1);
					settingsItemIndexValueTemp2.Add(l1, settingsItemIndexValueTemp[j1]);

					// Logged floats go into column 2 + index, the current-values column when index
					// is 0.
					if (dictFloatTemp.ContainsKey(j1)) dictFloatTemp2[2 + index].Add(l1, dictFloatTemp[j1]);
					++j1;
				}

				++l1;
			}

			// Once one list is exhausted, the rest of the other is appended in its own order.
			while (i1 < currentSnapshot.Count) {
				dictTemp2.Add(l1, currentSnapshot[i1]);
				settingsItemKeyIndexTemp2.Add(currentSnapshot[i1].Text, l1);
				settingsItemIndexValueTemp2.Add(l1, settingsItemIndexValue[i1]);

				foreach (int hasKey in settingsItemIndexFloatValue.Keys) if (settingsItemIndexFloatValue[hasKey].ContainsKey(i1)) dictFloatTemp2[hasKey].Add(l1, settingsItemIndexFloatValue[hasKey][i1]);
				++i1;
				++l1;
			}

			while (j1 < dictTemp.Count) {
				dictTemp2.Add(l1, dictTemp[j1]);
				settingsItemKeyIndexTemp2.Add(dictTemp[j1].Text, l1);
				settingsItemIndexValueTemp2.Add(l1, settingsItemIndexValueTemp[j1]);

				if (dictFloatTemp.ContainsKey(j1)) dictFloatTemp2[2 + index].Add(l1, dictFloatTemp[j1]);
				++j1;
				++l1;
			}

			// The rows are passed by ref so the caller's variable now points at the merged rows,
			// and the three shared maps are replaced as a whole.
			currentSnapshot = dictTemp2;
			settingsItemKeyIndex = settingsItemKeyIndexTemp2;
			settingsItemIndexValue = settingsItemIndexValueTemp2;
			settingsItemIndexFloatValue = dictFloatTemp2;
		}

		/// <summary>
		/// Parses a binary snapshot stream into list column index. Layout: 16-bit start token,
		/// 32-bit Unix seconds, 16-bit key count, then per key a byte-length name, a type byte and
		/// a value: 1 string with byte length, 2 Int32, 4 Int64, 6 UInt32, 3 Single, all
		/// little-endian as BinaryReader reads them. Parsing fills four parallel lists, then the
		/// values are applied to rows.
		/// </summary>
		private void PopulateSnapshot(Stream responseStream, int index, Dictionary<int, ListViewItem> currentSnapshot) {
			try {
				bool goodStream = true;
				BinaryReader br = new BinaryReader(responseStream);

				List<string> keyNames = new List<string>();
				List<string> keyValues = new List<string>();
				List<bool> keyFlags = new List<bool>();
				List<float> keyVals = new List<float>();

				if (!settingsItemIndexFloatValue.ContainsKey(index)) settingsItemIndexFloatValue.Add(index, new Dictionary<int, float>());

				ushort startToken = br.ReadUInt16();
				// A wrong token marks the data bad, which stops the key loop; the message box is
				// shown only on the UI thread.
				if (startToken != 0x0006) {
					goodStream = false;
					if (!InvokeRequired) MessageBox.Show(this, "ERROR: Bad format for EEPROM data file (" + startToken.ToString() + "), not a BaseGUI EEPROM data snapshot file", "BaseGUI", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}

				// Converts Unix Epoch time to Local zoned DateTime
				UInt32 unixEpochTime = br.ReadUInt32();
				DateTime _epochTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				DateTime dt = _epochTime.AddSeconds(unixEpochTime);
				dt = dt.ToLocalTime();

				// The timestamp takes slot 0 of the parallel lists, so after the key loop they
				// hold keyNum + 1 entries, which is why the apply loop runs to k <= keyNum.
				keyNames.Add("SnapshotTimestamp");
				keyValues.Add(dt.ToString(StringLookup.dgf(135228)));
				keyFlags.Add(false);
				keyVals.Add(float.NaN);

				ushort keyNum = br.ReadUInt16();	// includes the above keys

				// A key count of 0, or of 5000 and above, marks the data bad.
				goodStream &= keyNum > 0 && keyNum < 5000;

				for (ushort k = 0; goodStream && k < keyNum; ++k) {
					byte nameLength = br.ReadByte();
					char[] name = br.ReadChars(nameLength);
					keyNames.Add(new string(name));

					byte valueType = br.ReadByte();
					switch (valueType) {
						case 0x01:
							byte stringLength = br.ReadByte();
							char[] str = br.ReadChars(stringLength);
							keyValues.Add(new string(str));
							keyFlags.Add(false);
							keyVals.Add(float.NaN);
							break;
						case 0x02:
							Int32 intVal = br.ReadInt32();
							keyValues.Add(intVal.ToString());
							keyFlags.Add(false);
							keyVals.Add(float.NaN);
							break;
						case 0x04:
							Int64 longVal = br.ReadInt64();
							keyValues.Add(longVal.ToString());
							keyFlags.Add(false);
							keyVals.Add(float.NaN);
							break;
						case 0x06:
							UInt32 uintVal = br.ReadUInt32();
							keyValues.Add(uintVal.ToString());
							keyFlags.Add(false);
							keyVals.Add(float.NaN);
							break;
						case 0x03:
							float sngVal = br.ReadSingle();
							keyValues.Add(sngVal.ToString());
							keyFlags.Add(true);
							keyVals.Add(sngVal);
							break;
						default:
							// An unknown type byte stops parsing because the length of its value
							// is unknown.
							goodStream = false;
							break;
					}
				}

				br.Close();
				responseStream.Close();
				responseStream.Dispose();

				if (goodStream) {
					for (ushort k = 0; k <= keyNum; ++k) {
						var currentValueDictionaryIndex = -1;					// 2013-10-23 the EEPROM snapshot dictionary index
						var shortKeyName = keyNames[k];							// value-name pair only
						// Names already in the grid go to their row. Other names are looked up as
						// help text by the part before the first ':'; a row is added only when
						// that text is non-empty, and it becomes the description. Otherwise the
						// value is dropped.
						if (settingsItemKeyIndex.ContainsKey(shortKeyName)) {
							currentValueDictionaryIndex = settingsItemKeyIndex[shortKeyName];
						} else {
							var tempArray = shortKeyName.Split(new char[] { ':' });

							if (!javaScriptResourcesKeyValue.ContainsKey(tempArray[0])) {
								string tempString;
								if (baseGuiForm.dataLogger.GetHelp("R098:" + tempArray[0], out tempString)) {
									javaScriptResourcesKeyValue.Add(tempArray[0], tempString);
								} else {
									javaScriptResourcesKeyValue.Add(tempArray[0], "");
								}
							}

							if (javaScriptResourcesKeyValue[tempArray[0]] != "") {
								currentValueDictionaryIndex = currentSnapshot.Count;
								currentSnapshot.Add(currentValueDictionaryIndex, new ListViewItem(shortKeyName));
								currentSnapshot[currentValueDictionaryIndex].SubItems.Add(javaScriptResourcesKeyValue[tempArray[0]]);

								settingsItemKeyIndex.Add(shortKeyName, currentValueDictionaryIndex);
								settingsItemIndexValue.Add(currentValueDictionaryIndex, "");
							} else {
								currentValueDictionaryIndex = -1;
							}

						}

						if (currentValueDictionaryIndex != -1) {						// 2013-10-23 got a valid LVI index
							if (!settingsItemIndexValue.ContainsKey(currentValueDictionaryIndex)) {
								settingsItemIndexValue.Add(currentValueDictionaryIndex, "");
							}

							var csvString = keyValues[k];
							// The row is padded so cell index exists, then that cell is
							// overwritten.
							for (int j = currentSnapshot[currentValueDictionaryIndex].SubItems.Count; j <= index; ++j) currentSnapshot[currentValueDictionaryIndex].SubItems.Add("");
							currentSnapshot[currentValueDictionaryIndex].SubItems[index].Text = csvString;

							// Highlighted when the text differs from the baseline, except in row
							// 0.
							if (settingsItemIndexValue[currentValueDictionaryIndex] != csvString && currentValueDictionaryIndex != 0) {
								currentSnapshot[currentValueDictionaryIndex].UseItemStyleForSubItems = false;
								currentSnapshot[currentValueDictionaryIndex].SubItems[index].ForeColor = Color.White;
								currentSnapshot[currentValueDictionaryIndex].SubItems[index].BackColor = Color.Red;
							}

							if (keyFlags[k]) settingsItemIndexFloatValue[index].Add(currentValueDictionaryIndex, keyVals[k]);
						}
					}
				} else {
					if (!InvokeRequired) MessageBox.Show(this, "ERROR: Bad format for EEPROM data file", "BaseGUI", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			} catch (IOException e) {
				MessageBox.Show(this, "ERROR: IO exception - " + e.Message, "BaseGUI", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void okButton_Click(object sender, EventArgs e) {
			// Runs a reload; it is a full one unless a snapshot name is pending or mostRecentOnly
			// is set.
			ReadSettings();
		}

		private void cancelButton_Click(object sender, EventArgs e) {
			Close();
		}

		private void SnapshotForm_FormClosing(object sender, FormClosingEventArgs e) {

			// While reading, closing only hides the form and flags the worker: goodData stops the
			// serial parser and closeRequested makes the completion handler close the form.
			if (reading) {
				goodData = false;
				closeRequested = true;
				Hide();
				e.Cancel = true;
			}
		}

		private void text_TextChanged(object sender, EventArgs e) {
			CheckForFilterString();
		}

		private void exportButton_Click(object sender, EventArgs e) {
			// With a filter active, all rows are shown first so the export covers the whole grid;
			// HideShowRowsLocallyAndRemotely at the end reapplies the filter.
			if (filterTextBox.Text != "") {
				snapshotFindPattern = filterTextBox.Text;
				settingsFilterPopulated = true;
				ShowSnapshotString();
			}

			SnapshotExportForm snapshotExportForm = new SnapshotExportForm(this.Font);
			snapshotExportForm.Text = StringLookup.dgf(158451);
			// One choice per value column from 2 on; column 2 is named "Default", and each label
			// is row 0's cell in that column followed by the header.
			for (int i = 2; i < settingsListView.Items[0].SubItems.Count; ++i) {
				if (i == 2) {
					snapshotExportForm.snapshotNames.Add("Default");
				} else {
					snapshotExportForm.snapshotNames.Add(settingsListView.Columns[i].Text);
				}

				snapshotExportForm.snapshotComboBox.Items.Add(settingsListView.Items[0].SubItems[i].Text + "     " + settingsListView.Columns[i].Text);
			}

			snapshotExportForm.snapshotComboBox.SelectedIndex = 0;
			// Binary export downloads the file from the device over HTTP, so it is offered only in
			// the two EP connection modes.
			snapshotExportForm.binaryRadioButton.Enabled = baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.EthernetEP || baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.UsbEP;

			if (snapshotExportForm.ShowDialog(this) == DialogResult.OK) {
				if (snapshotExportForm.excelRadioButton.Checked) {
					ExportExcel(null);
				} else if (snapshotExportForm.copyDataRadioButton.Checked) {
					CopyToClipboard();
				} else if (snapshotExportForm.textRadioButton.Checked) {
					ExportText();
				} else if (snapshotExportForm.binaryRadioButton.Checked) {
					ExportBinary(snapshotExportForm.snapshotNames[snapshotExportForm.snapshotComboBox.SelectedIndex], snapshotExportForm.snapshotComboBox.SelectedIndex);
				}
			}

			HideShowRowsLocallyAndRemotely();
		}

		/// <summary>
		/// Creates a workbook and pastes ToString's tab-separated text through the clipboard into
		/// cell A1. With a null file name Excel is left open and visible; otherwise the workbook is
		/// saved in Open XML format and Excel quits. Returns true only when the workbook was built.
		/// </summary>
		private bool ExportExcel(string fileName) {
			bool retVal = false;

			System.Globalization.CultureInfo curCulture = null;
			// For any culture other than en-US the thread culture is switched for the export and
			// float cells are rewritten in en-US number format before their text is copied; the
			// original culture and cell text are restored at the end.
			if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "en-US") {
				curCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
				HighlightExcelValues();
			}

			Excel.Application excelApplication = null;

			try {
				excelApplication = new Excel.ApplicationClass();
			} catch (Exception) {
				MessageBox.Show(this, "Microsoft Excel does not appear to be installed on this system.", "Snapshot", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}

			if (excelApplication != null) {
				excelApplication.Visible = false;
				try {
					Excel.Workbook excelWorkbook = excelApplication.Workbooks.Add(Excel.XlWBATemplate.xlWBATWorksheet);
					Excel.Worksheet excelWorksheet = (Excel.Worksheet)excelWorkbook.Worksheets[1];
					excelWorksheet.Name = "Exported Snapshot";

					string csvClipString = ToString();
					// The clipboard's previous contents are replaced and then cleared after the
					// paste.
					Clipboard.Clear();
					Clipboard.SetText(csvClipString);
					excelWorksheet.Paste(excelWorksheet.Cells[1, 1], false);
					Clipboard.Clear();

					excelWorksheet.Columns.AutoFit();
					if (fileName == null) {
						excelApplication.Visible = true;
					} else {
						excelWorkbook.SaveAs(fileName, Excel.XlFileFormat.xlOpenXMLWorkbook, null, null, false, false, Excel.XlSaveAsAccessMode.xlNoChange, Excel.XlSaveConflictResolution.xlLocalSessionChanges, false, null, null, false);
						excelWorkbook.Close(false, null, null);
						excelApplication.Quit();
					}

					retVal = true;

				} catch (System.Runtime.InteropServices.COMException e) {
					// COM errors mentioning DISPID get a hint about COM registration; others show
					// the raw message.
					if (e.Message.Contains("DISPID")) {
						MessageBox.Show(this, "Excel worksheet error.  Check to make sure COM registration is valid.  You may need to re-install Excel.", "Snapshot", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					} else {
						MessageBox.Show(this, "Unknown Excel error:\n\n" + e.Message, "Snapshot", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			}

			if (curCulture != null) {
				System.Threading.Thread.CurrentThread.CurrentCulture = curCulture;
				HighlightExcelValues();
			}

			return retVal;
		}

		/// <summary>
		/// Rewrites every cell recorded in settingsItemIndexFloatValue with float.ToString under
		/// the current thread culture, using the keys as list column and row numbers, so shown
		/// floats follow whichever culture is active.
		/// </summary>
		private void HighlightExcelValues() {
			foreach (KeyValuePair<int, Dictionary<int, float>> excelColumn in settingsItemIndexFloatValue) {

				foreach (KeyValuePair<int, float> excelItem in excelColumn.Value) {
					settingsListView.Items[excelItem.Key].SubItems[excelColumn.Key].Text = excelItem.Value.ToString();
				}
			}
		}

		private void CopyToClipboard() {
			Clipboard.Clear();
			Clipboard.SetText(ToString());
		}

		/// <summary>
		/// Writes ToString's text to a chosen file. Open, write and close each report their own
		/// IOException; a failed open returns before anything is written.
		/// </summary>
		private void ExportText() {
			SaveFileDialog fDlg = new SaveFileDialog();
			fDlg.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
			fDlg.FilterIndex = 1;
			fDlg.RestoreDirectory = true;
			if (fDlg.ShowDialog() == DialogResult.OK) {
				StreamWriter writer = null;

				try {
					writer = new StreamWriter(fDlg.FileName);
				} catch (IOException e) {
					MessageBox.Show(this, "Could not write to the selected file:\n\n" + e.Message, StringLookup.dgf(136334), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				try {
					writer.Write(ToString());
				} catch (IOException e) {
					MessageBox.Show(this, "Could not write to the selected file:\n\n" + e.Message, StringLookup.dgf(136334), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
				try {
					writer.Close();
					writer.Dispose();
				} catch (IOException e) {
					MessageBox.Show(this, "Could not close stream:\n\n" + e.Message, StringLookup.dgf(136334), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		/// <summary>
		/// Copies the snapshot's .dat file from the device straight to the chosen path over HTTP;
		/// the grid is not involved.
		/// </summary>
		private void ExportBinary(string snapshotName, int index) {
			SaveFileDialog fDlg = new SaveFileDialog();
			fDlg.Filter = "Binary files (*.dat)|*.dat|All files (*.*)|*.*";
			fDlg.FilterIndex = 1;
			fDlg.RestoreDirectory = true;
			fDlg.FileName = snapshotName;
			if (fDlg.ShowDialog() == DialogResult.OK) {
				try {
					if (!Http.Get(baseGuiForm.dataLogger.iSerial.IPAddress + "/Settings/" + snapshotName + ".dat", fDlg.FileName, true)) {
						MessageBox.Show(this, "Failed to pull remote file!", "Snapshot", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				} catch (System.IO.IOException e) {
					MessageBox.Show(this, "Could not open file for reading: " + e.Message, "Snapshot", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		/// <summary>
		/// Builds the tab-separated export text: four header lines (product, serial number, version
		/// the device reports, source label with line breaks turned into " on "), a blank line, a
		/// row of all column titles, then one line per row in the list. Every field, including the
		/// last, is followed by a tab. Only rows currently shown are written, which is why callers
		/// clear the filter first.
		/// </summary>
		public override string ToString() {
			StringBuilder csvText = new StringBuilder();

			string currentProduct = baseGuiForm.dataLogger.productDescription;
			string currentSerialNo = baseGuiForm.dataLogger.serialNumber;
			string currentFirmware;
			// Queries the device on each call, so building the text needs the channel.
			baseGuiForm.dataLogger.iSerial.GetParam("EditorVersion", out currentFirmware);
			string cleanLabel = baseGuiForm.versionLabel.Text.Replace("\n", " on ");

			// header
			csvText.Append("Product\t" + currentProduct + "\n");
			csvText.Append("Serial No\t" + currentSerialNo + "\n");
			csvText.Append("Firmware\t" + currentFirmware + "\n");
			csvText.Append("Source\t" + cleanLabel + "\n\n");

			foreach (ColumnHeader ch in settingsListView.Columns) {
				csvText.Append(ch.Text);
				csvText.Append('\t');
			}
			csvText.Append('\n');

			int j, k;
			int rowLimit = settingsListView.Items.Count;
			for (int i = 0; i < rowLimit; ++i) {
				csvText.Append(settingsListView.Items[i].Text);
				csvText.Append('\t');
				for (k = settingsListView.Items[i].SubItems.Count, j = 1; j < k; ++j) {
					csvText.Append(settingsListView.Items[i].SubItems[j].Text);
					csvText.Append('\t');
				}
				csvText.Append('\n');
			}

			return csvText.ToString();
		}

		private void loadButton_Click(object sender, EventArgs e) {
			OpenFileDialog fDlg = new OpenFileDialog();
			// The file type is chosen from the name's extension below: two extensions go to the
			// spreadsheet reader, one to the text reader, and anything else is read as binary.
			fDlg.Filter = StringLookup.dgf(136487);
			fDlg.FilterIndex = 0;
			if (fDlg.ShowDialog(this) == DialogResult.OK) {
				if (filterTextBox.Text != "") {
					snapshotFindPattern = filterTextBox.Text;
					settingsFilterPopulated = true;
					ShowSnapshotString();
				}

				// The file is remembered under its base name, replacing an earlier file of the
				// same name, so Restore can offer it.
				string snapshotName = Path.GetFileNameWithoutExtension(fDlg.FileName);
				if (excelKeyValue.ContainsKey(snapshotName)) {
					excelKeyValue[snapshotName] = fDlg.FileName;
				} else {
					excelKeyValue.Add(snapshotName, fDlg.FileName);
				}

				if (fDlg.FileName.ToLower().EndsWith(StringLookup.dgf(136567)) || fDlg.FileName.ToLower().EndsWith(StringLookup.dgf(136572))) {
					ExcelPopulateFile(fDlg.FileName);
				} else if (fDlg.FileName.ToLower().EndsWith(StringLookup.dgf(136570))) {
					TextPopulateFile(fDlg.FileName);
				} else {
					PopulateSnapshotDatFile(fDlg.FileName, null);
				}

				// Rebuilds the row cache from the new grid and reapplies the saved filter.
				HideShowRowsLocallyAndRemotely();
				UpdateButtonsEnabled();
				snapshotDownloadButton.Enabled = true;
			}
		}

		private void addButton_Click(object sender, EventArgs e) {
			List<string> snapshotNames = new List<string>();

			// Existing snapshot names are the headers from column 3 on.
			var kr = settingsListView.Columns.Count;
			for (int i = 3; i < kr; ++i) snapshotNames.Add(settingsListView.Columns[i].Text);

			SnapshotAddForm snapshotAddForm = new SnapshotAddForm(baseGuiForm, snapshotNames);
			snapshotAddForm.Icon = this.Icon;
			snapshotAddForm.StartPosition = FormStartPosition.Manual;
			snapshotAddForm.Location = new Point(this.Left + 20, this.Top + 20);
			if (snapshotAddForm.ShowDialog(this) == DialogResult.OK) {
				// The chosen name becomes lastSnapshot, so the reload appends just that column,
				// and SavePending makes the completion handler post it.
				lastSnapshot = snapshotAddForm.snapshotTextBox.Text;
				SavePending = true;

				if (filterTextBox.Text != "") {
					snapshotFindPattern = filterTextBox.Text;
					settingsFilterPopulated = true;
					ShowSnapshotString();
				}

				ReadSettings();
			}
		}

		private void SetProgressBarValue(int value) {
			if (this.IsDisposed) return;
			// Posted without waiting so the worker never blocks on the UI thread.
			if (InvokeRequired) { ProgressHandler d = new ProgressHandler(SetProgressBarValue); this.BeginInvoke(d, new object[] { value }); return; }

			// The maximum grows to fit, since a value above Maximum would make the ProgressBar
			// throw.
			if (progressBar.Maximum < value) progressBar.Maximum = value;
			progressBar.Value = value;
		}
		
		private void SetProgressBarMaximum(int maximum) {
			if (this.IsDisposed) return;
			if (InvokeRequired) { ProgressHandler d = new ProgressHandler(SetProgressBarMaximum); this.BeginInvoke(d, new object[] { maximum }); return; }

			// The value is zeroed first so it never exceeds a smaller new maximum.
			progressBar.Value = 0;
			progressBar.Maximum = maximum;
		}

		private void snapshotDeleteButton_Click(object sender, EventArgs e) {
			SnapshotDeleteForm snapshotDeleteForm = new SnapshotDeleteForm(baseGuiForm);
			snapshotDeleteForm.Icon = this.Icon;
			snapshotDeleteForm.StartPosition = FormStartPosition.Manual;
			snapshotDeleteForm.Location = new Point(this.Left + 20, this.Top + 20);
			// Only snapshot columns (3 on) are offered for deletion; on OK the grid is reloaded.
			for (int i = 3; i < settingsListView.Columns.Count; ++i) snapshotDeleteForm.snapshotListBox.Items.Add(settingsListView.Columns[i].Text);
			if (snapshotDeleteForm.ShowDialog(this) == DialogResult.OK) ReadSettings();
		}

		private void restoreButton_Click(object sender, EventArgs e) {
			if (filterTextBox.Text != "") {
				snapshotFindPattern = filterTextBox.Text;
				settingsFilterPopulated = true;
				ShowSnapshotString();
			}

			int defaultSnapshotIndex = -1;
			SnapshotRestoreForm snapshotRestoreForm = new SnapshotRestoreForm(baseGuiForm, settingsListView);
			snapshotRestoreForm.Icon = this.Icon;
			snapshotRestoreForm.StartPosition = FormStartPosition.Manual;
			snapshotRestoreForm.Location = new Point(this.Left + 20, this.Top + 20);
			// Each snapshot column from 3 on becomes a choice, tied to its local file when one was
			// loaded; the position of a column headed "Default" is remembered.
			for (int i = 3; i < settingsListView.Items[0].SubItems.Count; ++i) {
				string snapshotName = settingsListView.Columns[i].Text;
				if (excelKeyValue.ContainsKey(snapshotName)) {
					snapshotRestoreForm.snapshots.Add(new SnapshotRestoreForm.Snapshot(snapshotName, excelKeyValue[snapshotName]));
				} else {
					snapshotRestoreForm.snapshots.Add(new SnapshotRestoreForm.Snapshot(snapshotName));
				}

				snapshotRestoreForm.snapshotComboBox.Items.Add(settingsListView.Items[0].SubItems[i].Text + "     " + settingsListView.Columns[i].Text);
				if (settingsListView.Columns[i].Text == "Default") defaultSnapshotIndex = snapshotRestoreForm.snapshotComboBox.Items.Count - 1;
			}

			System.Globalization.CultureInfo oldculture = null;
			// Float cells are rewritten in en-US format and the form repainted so the dialog reads
			// them in that format; every exit path below restores the culture.
			if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "en-US") {
				oldculture = System.Threading.Thread.CurrentThread.CurrentCulture;
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
				HighlightExcelValues();
				this.Update();
			}

			if (snapshotRestoreForm.snapshotComboBox.Items.Count > 0) {
				// A Default at position 0 is selected by the else branch anyway, so only later
				// positions need the explicit choice.
				if (defaultSnapshotIndex > 0) {
					snapshotRestoreForm.snapshotComboBox.SelectedIndex = defaultSnapshotIndex;
				} else {
					snapshotRestoreForm.snapshotComboBox.SelectedIndex = 0;
				}
			}

			// if current access level is not sufficient to write parameters disable the restore panel and exit this form upon successful write
			if (baseGuiForm.dataLogger.accessLevel < AccessLevel.DataEntry) {
				// Below the data-entry level only the Default snapshot may be restored, with the
				// choice locked, and this form closes after the dialog whatever its result.
				if (defaultSnapshotIndex != -1) {
					snapshotRestoreForm.snapshotComboBox.SelectedIndex = defaultSnapshotIndex;
					snapshotRestoreForm.snapshotComboBox.Enabled = false;
					snapshotRestoreForm.ShowDialog(this);
					if (oldculture != null) System.Threading.Thread.CurrentThread.CurrentCulture = oldculture;
					Close();
					return;
				}

				// Without a Default column nothing can be restored at this level, so the culture
				// is restored and the user told.
				if (oldculture != null) {
					System.Threading.Thread.CurrentThread.CurrentCulture = oldculture;
					HighlightExcelValues();
				}

				MessageBox.Show(this, "Materials were not available to populate a snapshot restore panel", "Snapshot", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			// On OK the culture is restored and the grid reloaded, so the cells are rebuilt
			// without HighlightExcelValues.
			if (snapshotRestoreForm.ShowDialog(this) == DialogResult.OK) {
				if (oldculture != null) System.Threading.Thread.CurrentThread.CurrentCulture = oldculture;
				ReadSettings();
				return;
			}

			if (oldculture != null) {
				System.Threading.Thread.CurrentThread.CurrentCulture = oldculture;
				HighlightExcelValues();
			}

			HideShowRowsLocallyAndRemotely();
		}

		private void snapshotDownloadButton_Click(object sender, EventArgs e) {
			if (filterTextBox.Text != "") {
				snapshotFindPattern = filterTextBox.Text;
				settingsFilterPopulated = true;
				ShowSnapshotString();
			}

			SnapshotCloudForm scf = new SnapshotCloudForm(baseGuiForm);
			if (scf.ShowDialog(this) == DialogResult.OK) {
				int snapshotIndex = 2;
				// Finds the first column from 2 whose header mentions neither SnapshotTimestamp
				// nor SnapshotName, normally column 2 itself.
				for (; snapshotIndex < settingsListView.Columns.Count; ++snapshotIndex) {
					if (settingsListView.Columns[snapshotIndex].Text.Contains("SnapshotTimestamp") || settingsListView.Columns[snapshotIndex].Text.Contains("SnapshotName")) {
						continue;
					} else {
						break;
					}
				}

				// A table returned by the web service becomes a new "Updates" column at that
				// position; every row gets a blank cell there, shifting later cells right, and row
				// 0 gets the picker's date.
				if (scf.webServiceResponse != null) {
					settingsListView.Columns.Insert(snapshotIndex, "Updates");
					foreach (ListViewItem lvi in settingsListView.Items) lvi.SubItems.Insert(snapshotIndex, new ListViewItem.ListViewSubItem(lvi, ""));
					settingsListView.AddSubItem(0, snapshotIndex, scf.dateTimePicker.Value.ToString(StringLookup.dgf(135468)));
					for (int i = 0; i < scf.webServiceResponse.rows; ++i) {
						// Each table row holds a parameter name in field 0 and its value in field
						// 1; names not in the grid are ignored.
						string j = scf.webServiceResponse.data[i, 0];
						if (settingsItemKeyIndex.ContainsKey(j)) {
							var thisIndex = settingsItemKeyIndex[j];

							if (!settingsItemIndexValue.ContainsKey(thisIndex)) settingsItemIndexValue.Add(thisIndex, "");

							string valueString = scf.webServiceResponse.data[i, 1];
							// Trailing zeros and then a trailing point are trimmed so decimal text
							// can match the baseline: "12.500" becomes "12.5" and "3.000" becomes
							// "3".
							if (valueString.Contains(".")) {
								valueString = valueString.TrimEnd(new char[] { '0' });
								valueString = valueString.TrimEnd(new char[] { '.' });
							}

							// 2013-07-25 okay to edit the first column
							if ((settingsItemIndexValue[thisIndex] == valueString) || thisIndex == 0) {
								settingsListView.AddSubItem(thisIndex, snapshotIndex, valueString);
							} else {
								settingsListView.AddSubItem(thisIndex, snapshotIndex, valueString, Color.White, Color.Red);
							}

							settingsListView.AddSubItem(thisIndex, snapshotIndex, valueString);
						}
					}
					settingsListView.AutoResizeColumn(snapshotIndex, ColumnHeaderAutoResizeStyle.ColumnContent);
					UpdateButtonsEnabled();
				} else if (scf.downloadedSnapshotName != null) {
					var csFileName = scf.downloadedSnapshotName + StringLookup.dgf(135482);

					if (scf.downloadedFileName.ToLower().EndsWith(StringLookup.dgf(135427))) {
						if (excelKeyValue.ContainsKey(csFileName)) {
							excelKeyValue[csFileName] = scf.downloadedFileName;
						} else {
							excelKeyValue.Add(csFileName, scf.downloadedFileName);
						}

						PopulateSnapshotDatFile(scf.downloadedFileName, csFileName);
					} else {
						ExcelPopulateDatFile(scf.downloadedFileName, csFileName, snapshotIndex);

						try {
							System.IO.File.Delete(scf.downloadedFileName);
						} catch (IOException) {
							// do nothing
						}
					}

					UpdateButtonsEnabled();
				}
			}

			HideShowRowsLocallyAndRemotely();
		}

		/// <summary>
		/// Exports the grid to a spreadsheet in a folder under the application path, then posts it
		/// through BlogForm together with the snapshot's .dat file when that can be fetched from
		/// the device over HTTP. Both files are deleted after a successful post.
		/// </summary>
		internal void PostSnapshotToBlog() {
			string snapshotFolder = baseGuiForm.path + StringLookup.dgf(158104);
			string excelFileName = snapshotFolder + StringLookup.dgf(158182);

			if (!Directory.Exists(snapshotFolder)) Directory.CreateDirectory(snapshotFolder);
			// An old export is removed first so ExportExcel writes a fresh file.
			if (File.Exists(excelFileName)) File.Delete(excelFileName);

			// Nothing is posted if the spreadsheet could not be produced.
			if (!ExportExcel(excelFileName)) return;
			// Without a pending name, the first non-default snapshot the device lists is used.
			if (lastSnapshot == "") lastSnapshot = GetDefaultSnapshot();

			try {
				BlogForm blogForm = new BlogForm(baseGuiForm);
				// The blog form is shown minimized and hidden at once; it is used only to assemble
				// and send the post.
				blogForm.WindowState = FormWindowState.Minimized;
				blogForm.Show();
				blogForm.Hide();
				blogForm.subjectTextBox.Text = StringLookup.dgf(158197) + lastSnapshot;
				blogForm.AddAttachment(excelFileName);

				string datFileName = "";
				// The suffix is appended once, so the name can be used as the remote file name.
				if (!lastSnapshot.EndsWith(StringLookup.dgf(158158))) lastSnapshot += StringLookup.dgf(158158);

				if (baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.EthernetEP || baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.UsbEP) {
					byte[] webResponse;
					if (!baseGuiForm.IsLocalAddress(baseGuiForm.dataLogger.IPAddress) && Http.Get(baseGuiForm.dataLogger.iSerial.IPAddress + StringLookup.dgf(158155) + lastSnapshot, out webResponse, true)) {
						using (MemoryStream ms = new MemoryStream(webResponse)) {
							datFileName = snapshotFolder + StringLookup.dgf(158174) + lastSnapshot;
							FileStream fs = new FileStream(datFileName, FileMode.Create, FileAccess.Write);
							byte[] buffer = new byte[8192];
							int bytesRead;
							// Copies the downloaded bytes to disk in 8192-byte chunks.
							while ((bytesRead = ms.Read(buffer, 0, buffer.Length)) > 0) {
								fs.Write(buffer, 0, bytesRead);
							}
							fs.Close();
							fs.Dispose();
						}
						blogForm.AddAttachment(datFileName);
					}
				}

				if (blogForm.Post(false, true, true)) {
					if (File.Exists(excelFileName)) File.Delete(excelFileName);
					if (datFileName != "" && File.Exists(datFileName)) File.Delete(datFileName);
				}

				blogForm.Close();
			} catch (TxControlException) {
			} catch (FileNotFoundException) {
				MessageBox.Show(this, StringLookup.dgf(158168), StringLookup.dgf(158072), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// Asks the device for its snapshot list, splits it on '[', and returns the second tab
		/// field of the first entry that mentions none of Default, SnapshotList, SnapshotTimestamp
		/// or SnapshotName. For "[0\tDefault[1\tFoo.dat" it returns "Foo.dat"; it returns empty
		/// when no entry qualifies or that entry does not have exactly two fields.
		/// </summary>
		private string GetDefaultSnapshot() {
			var retval = "";

			string snapshotList;
			if (baseGuiForm.dataLogger.iSerial.GetParam(StringLookup.dgf(158018), out snapshotList)) {
				string[] commaValues = snapshotList.Split(new string[] { "[" }, StringSplitOptions.RemoveEmptyEntries);

				int index = 0;
				for (; index < commaValues.Length; index++) {
					if (commaValues[index].Contains("Default") || commaValues[index].Contains("SnapshotList") || commaValues[index].Contains("SnapshotTimestamp") || commaValues[index].Contains("SnapshotName")) continue;
					else break;
				}
				if (index < commaValues.Length) {
					string[] tempStrings = commaValues[index].Split(new char[] { '\t' });

					if (tempStrings.Length == 2) retval = tempStrings[1];
				}
			}

			return retval;
		}

		private void ExcelPopulateFile(string fileName) {
			// A file loaded from disk goes in as a new last column named after the file.
			int index = settingsListView.Columns.Count;
			string columnName = Path.GetFileNameWithoutExtension(fileName);
			ExcelPopulateDatFile(fileName, columnName, index);
		}

		/// <summary>
		/// Loads a spreadsheet export into list column index. A1 must read "Product" and A2 "Serial
		/// No"; rows start at 5, or 7 when rows 3 and 4 hold the two flag-sum labels, and each row
		/// gives a name in column A and a value in column C until an empty name.
		/// </summary>
		private void ExcelPopulateDatFile(string fileName, string columnName, int index) {
			System.Globalization.CultureInfo curCulture = null;
			// Switched to en-US while reading cell text, then restored with the float cells
			// rewritten at the end.
			if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "en-US") {
				curCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
			}

			if (!settingsItemIndexFloatValue.ContainsKey(index)) { settingsItemIndexFloatValue.Add(index, new Dictionary<int, float>()); }
			progressBar.Value = 0;
			progressBar.Maximum = settingsListView.Items.Count;

			Excel.Application excelApplication = null;

			try { excelApplication = new Excel.ApplicationClass(); } catch (Exception) { MessageBox.Show(this, "Microsoft Excel does not appear to be installed on this system.", "Snapshot", MessageBoxButtons.OK, MessageBoxIcon.Hand); }

			if (excelApplication != null) {
				excelApplication.Visible = false;

				try {
					Excel.Worksheet excelWorksheet = (Excel.Worksheet)excelApplication.Workbooks.Open(fileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing).ActiveSheet;

					if (((string)((Excel.Range)excelWorksheet.Cells[1, 1]).Text == "Product") && ((string)((Excel.Range)excelWorksheet.Cells[2, 1]).Text == "Serial No")) {
						settingsListView.Columns.Insert(index, columnName);

						Dictionary<int, ListViewItem> dictTemp = TakePhysicalSnapshot();
						Dictionary<int, Dictionary<int, float>> dictFloatTemp = new Dictionary<int, Dictionary<int, float>>();

						// Rows with at least index cells get a blank cell inserted there, shifting
						// later cells right; shorter rows are padded until cell index exists.
						for (int k = 0; k < dictTemp.Count; ++k) {
							if (dictTemp[k].SubItems.Count >= index) {
								dictTemp[k].SubItems.Insert(index, new ListViewItem.ListViewSubItem());
							} else {
								for (; dictTemp[k].SubItems.Count <= index; ) dictTemp[k].SubItems.Add(new ListViewItem.ListViewSubItem());
							}
						}

						// Float columns at or after index move right by one: with columns {2, 3,
						// 4} and index 3 they become {2, 4, 5}, plus a new empty 3.
						foreach (KeyValuePair<int, Dictionary<int, float>> excelColumn in settingsItemIndexFloatValue) {
							if (excelColumn.Key < index) {
								dictFloatTemp.Add(excelColumn.Key, excelColumn.Value);
							} else {
								dictFloatTemp.Add(excelColumn.Key + 1, excelColumn.Value);
							}
						}

						dictFloatTemp.Add(index, new Dictionary<int, float>());
						settingsItemIndexFloatValue = dictFloatTemp;

						int excelRow = 5;										// current row in the excel spreadsheet.  It is assumed that the structure is constant and correct.
						if (((string)((Excel.Range)excelWorksheet.Cells[3, 1]).Text == "SUM of EPTR changed flags") && ((string)((Excel.Range)excelWorksheet.Cells[4, 1]).Text == "SUM of ALL EEPROM value flags")) excelRow += 2;

						string tempRead = (string)((Excel.Range)excelWorksheet.Cells[excelRow, 1]).Text;
						while (tempRead != "") {
							int mapIndex;
							if (settingsItemKeyIndex.ContainsKey(tempRead)) {
								mapIndex = settingsItemKeyIndex[tempRead];
							} else {																	// This EEPROM value in the spreadsheet is not in the current screen's set
								// A name missing from the grid gets a new row at the end with an
								// empty baseline.
								mapIndex = dictTemp.Count;
								dictTemp.Add(mapIndex, new ListViewItem(tempRead));
								while (dictTemp[mapIndex].SubItems.Count <= index) dictTemp[mapIndex].SubItems.Add(new ListViewItem.ListViewSubItem());

								settingsItemKeyIndex.Add(tempRead, mapIndex);
								settingsItemIndexValue.Add(mapIndex, "");
							}

							string outputString;
							if (tempRead == "SnapshotTimestamp") {
								// The timestamp cell holds an OLE Automation date number,
								// converted with FromOADate.
								outputString = DateTime.FromOADate((double)((Excel.Range)excelWorksheet.Cells[excelRow, 3]).Value2).ToString(StringLookup.dgf(136902));
							} else {
								var tempNumber = ((Excel.Range)excelWorksheet.Cells[excelRow, 3]).Value2;
								double doubleVal = Double.NaN;
								if (tempNumber != null && tempNumber.GetType() == doubleVal.GetType()) {
									doubleVal = (double)tempNumber;
									// Whole numbers within Int64 range print as integers (42.0
									// gives "42") and are not stored as floats; other doubles
									// print as they are and are stored as floats.
									if (Math.Round(doubleVal, 0) == doubleVal && doubleVal < Int64.MaxValue && doubleVal > Int64.MinValue) {
										outputString = ((Int64)doubleVal).ToString();
									} else {
										outputString = doubleVal.ToString();
										settingsItemIndexFloatValue[index].Add(mapIndex, (float)doubleVal);
									}
								} else {
									// Cells that do not hold a double use their displayed text.
									outputString = (string)((Excel.Range)excelWorksheet.Cells[excelRow, 3]).Text;
								}
							}

							dictTemp[mapIndex].SubItems[index].Text = outputString;

							// A differing cell outside row 0 is highlighted unless both column 2
							// and this column hold equal floats for the row.
							if (settingsItemIndexValue[mapIndex] != outputString && mapIndex != 0) {						// 2013-07-26 do not check Default parameter
								// 2013-07-27 values that match as floats are not highlighted
								if ((!settingsItemIndexFloatValue[2].ContainsKey(mapIndex)) || !settingsItemIndexFloatValue[index].ContainsKey(mapIndex) || settingsItemIndexFloatValue[2][mapIndex] != settingsItemIndexFloatValue[index][mapIndex]) {
									dictTemp[mapIndex].UseItemStyleForSubItems = false;
									dictTemp[mapIndex].SubItems[index].ForeColor = Color.White;
									dictTemp[mapIndex].SubItems[index].BackColor = Color.Red;
								}
							}

							++excelRow;
							tempRead = (string)((Excel.Range)excelWorksheet.Cells[excelRow, 1]).Text;
							// Progress advances by 20 on every 20th row, staying below the
							// maximum.
							if (excelRow % 20 == 0 && progressBar.Value + 20 < progressBar.Maximum) progressBar.Value += 20;
						}

						ListViewItem[] i1 = new ListViewItem[dictTemp.Count];
						foreach (KeyValuePair<int, ListViewItem> lvi in dictTemp) {
							i1[lvi.Key] = lvi.Value;
						}

						// The edited rows replace the list contents, keeping row order by key.
						settingsListView.Items.Clear();
						settingsListView.AddItems(i1);
						settingsListView.AutoResizeColumn(index, ColumnHeaderAutoResizeStyle.ColumnContent);
					} else {
						MessageBox.Show(this, "Downloaded file does not appear to have a valid snapshot format.", "Snapshot", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					excelApplication.ActiveWorkbook.Close(Type.Missing, Type.Missing, Type.Missing);
					excelApplication.Quit();
					progressBar.Value = progressBar.Maximum;
				} catch (System.Runtime.InteropServices.COMException e) {
					if (e.Message.Contains("DISPID")) {
						MessageBox.Show(this, "Excel worksheet error.  Check to make sure COM registration is valid.  You may need to re-install Excel.", "Snapshot", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					} else {
						MessageBox.Show(this, "Unknown Excel error:\n\n" + e.Message, "Snapshot", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			}

			if (curCulture != null) {
				System.Threading.Thread.CurrentThread.CurrentCulture = curCulture;
				HighlightExcelValues();
			}
		}

		private void TextPopulateFile(string fileName) {
			StreamReader reader = null;
			// Read before AddColumn, so it is the position of the column about to be added.
			int index = settingsListView.Columns.Count;

			try {
				reader = new StreamReader(fileName);
				List<string[]> textLines = new List<string[]>();

				string line = reader.ReadLine();
				while (line != null) {
					textLines.Add(line.Split(new char[] { '\t' }));
					line = reader.ReadLine();
				}

				int firstRow = 4;
				if (textLines.Count > 4 && textLines[2][0] == StringLookup.dgf(137020) && textLines[3][0] == StringLookup.dgf(136965)) firstRow += 2;

				if (textLines.Count > 4 && textLines[0][0] == StringLookup.dgf(136961) && textLines[1][0] == StringLookup.dgf(136969) && textLines[firstRow - 2][0] == "" && textLines[firstRow - 1][0] == StringLookup.dgf(136976)) {
					settingsListView.AddColumn(Path.GetFileNameWithoutExtension(fileName));

					Dictionary<int, ListViewItem> dictTemp = TakePhysicalSnapshot();
					if (!settingsItemIndexFloatValue.ContainsKey(index)) settingsItemIndexFloatValue.Add(index, new Dictionary<int, float>());

					// Rows with at least index cells get a blank inserted there; shorter rows are
					// padded until cell index exists.
					for (int k = 0; k < dictTemp.Count; ++k) {
						if (dictTemp[k].SubItems.Count >= index) {
							dictTemp[k].SubItems.Insert(index, new ListViewItem.ListViewSubItem());
						} else {
							for (; dictTemp[k].SubItems.Count <= index; ) dictTemp[k].SubItems.Add(new ListViewItem.ListViewSubItem());
						}
					}

					for (int row = firstRow; row < textLines.Count; ++row) {
						if (textLines[row].GetLength(0) >= 3) {
							int mapIndex;
							string keyName = textLines[row][0];
							string valueString = textLines[row][2];

							if (settingsItemKeyIndex.ContainsKey(keyName)) {
								mapIndex = settingsItemKeyIndex[keyName];
								// For a known row, the value is stored as a float only when an
								// earlier column from 2 on already holds a float for that row and
								// the text parses under the current culture.
								for (int column = 2; column < settingsItemIndexFloatValue.Count; ++column) {
									if (settingsItemIndexFloatValue[column].ContainsKey(mapIndex)) {
										float floatValue;
										if (float.TryParse(valueString, out floatValue)) settingsItemIndexFloatValue[index].Add(mapIndex, floatValue);
										break;
									}
								}
							} else {
								mapIndex = dictTemp.Count;
								dictTemp.Add(mapIndex, new ListViewItem(keyName));
								while (dictTemp[mapIndex].SubItems.Count <= index) dictTemp[mapIndex].SubItems.Add(new ListViewItem.ListViewSubItem());

								settingsItemKeyIndex.Add(keyName, mapIndex);
								settingsItemIndexValue.Add(mapIndex, "");

								float floatValue;
								// For a new row, a parsed value is stored as a float only when it
								// has a fractional part: "2.5" is stored, "3" is not.
								if (float.TryParse(valueString, out floatValue) && Math.Round((double)floatValue, 0) != floatValue) settingsItemIndexFloatValue[index].Add(mapIndex, floatValue);
							}

							dictTemp[mapIndex].SubItems[index].Text = valueString;

							// A differing cell outside row 0 is painted white on red.
							if (settingsItemIndexValue[mapIndex] != valueString && mapIndex != 0) {
								dictTemp[mapIndex].UseItemStyleForSubItems = false;
								dictTemp[mapIndex].SubItems[index].ForeColor = Color.White;
								dictTemp[mapIndex].SubItems[index].BackColor = Color.Red;
							}
						}
					}

					ListViewItem[] i1 = new ListViewItem[dictTemp.Count];
					foreach (KeyValuePair<int, ListViewItem> lvi in dictTemp) {
						i1[lvi.Key] = lvi.Value;
					}

					settingsListView.Items.Clear();
					settingsListView.AddItems(i1);
					settingsListView.AutoResizeColumn(index, ColumnHeaderAutoResizeStyle.ColumnContent);
				} else {
					MessageBox.Show(this, StringLookup.dgf(136989), StringLookup.dgf(137065), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}

				reader.Close();
				reader.Dispose();
			} catch (IOException e) {
				MessageBox.Show(this, StringLookup.dgf(137081) + e.Message, StringLookup.dgf(135358), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Opens a binary snapshot file and inserts its column at the first position from 2 whose
		/// header mentions neither SnapshotTimestamp nor SnapshotName, normally 2, so later value
		/// columns shift right. The column is named after the file unless f is given; float columns
		/// at or after it shift too, and every row gets a blank cell there before
		/// PopulateSnapshot(Stream) fills it and closes the file.
		/// </summary>
		private void PopulateSnapshotDatFile(string fileName, string f = null) {
			Stream ms = new FileStream(fileName, FileMode.Open);
			int iterateThrough = 2;
			for (; iterateThrough < settingsListView.Columns.Count; ++iterateThrough) {
				if (
						settingsListView.Columns[iterateThrough].Text.Contains("SnapshotTimestamp")
					||
						settingsListView.Columns[iterateThrough].Text.Contains("SnapshotName")
				) {
						continue;
				} else {
						break;
				}
			}

			if (f == null) f = Path.GetFileNameWithoutExtension(fileName);
			settingsListView.Columns.Insert(iterateThrough, f);
			Dictionary<int, Dictionary<int, float>> dictFloatTemp = new Dictionary<int, Dictionary<int, float>>();

			foreach (KeyValuePair<int, Dictionary<int, float>> excelColumn in settingsItemIndexFloatValue) {
				if (excelColumn.Key < iterateThrough) {
					dictFloatTemp.Add(excelColumn.Key, excelColumn.Value);
				} else {
					dictFloatTemp.Add(excelColumn.Key + 1, excelColumn.Value);
				}
			}

			dictFloatTemp.Add(iterateThrough, new Dictionary<int, float>());
			settingsItemIndexFloatValue = dictFloatTemp;

			Dictionary<int, ListViewItem> dictTemp = TakePhysicalSnapshot();
			for (int k = 0; k < dictTemp.Count; ++k) {
					if (dictTemp[k].SubItems.Count >= iterateThrough) {
						dictTemp[k].SubItems.Insert(iterateThrough, new ListViewItem.ListViewSubItem());
					} else {
						for (; dictTemp[k].SubItems.Count <= iterateThrough; ) dictTemp[k].SubItems.Add(new ListViewItem.ListViewSubItem());
					}
			}

			PopulateSnapshot(ms, iterateThrough, dictTemp);

			ListViewItem[] i = new ListViewItem[dictTemp.Count];
			foreach (KeyValuePair<int, ListViewItem> lvi in dictTemp) {
				i[lvi.Key] = lvi.Value;
			}

			settingsListView.Items.Clear();
			settingsListView.AddItems(i);
			settingsListView.AutoResizeColumn(iterateThrough, ColumnHeaderAutoResizeStyle.ColumnContent);
		}

		private void CheckForFilterString() {
			// Nothing can be filtered until HideShowRowsLocallyAndRemotely has cached the rows.
			if (settingsItemDict_listitem.Count == 0) return;

			if (filterTextBox.Text != "") {
				try {
					// The lowercased text is used as a regex; an invalid pattern falls back to one
					// matching a backslash or an asterisk.
					filterRegex = new Regex(filterTextBox.Text.ToLower());
				} catch (ArgumentException) {
					filterRegex = new Regex(@"\\|\*");
				}
			} else {
				filterRegex = null;
			}

			UpdateDefaultSnapshotString();
		}

		private void UpdateDefaultSnapshotString() {
			modifiedSettingsItemDict_listitem.Clear();

			if (filterRegex == null) {
				ShowSnapshotString();
				return;
			}

			foreach (KeyValuePair<string, ListViewItem> dhit in settingsItemDict_listitem) {
				bool isKeyMatch = filterRegex.IsMatch(dhit.Key.ToLower());
				// A row is kept when its name or its description (cell 1) matches.
				if (isKeyMatch || filterRegex.IsMatch(dhit.Value.SubItems[1].Text.ToLower())) modifiedSettingsItemDict_listitem.Add(dhit.Key, dhit.Value);
			}

			ShowModifiedSnapshotString();
		}

		private void ShowModifiedSnapshotString() {
			// The list is rebuilt from the cached rows, so hidden rows return when the filter is
			// cleared.
			settingsListView.Items.Clear();
			foreach (KeyValuePair<string, ListViewItem> dhit in modifiedSettingsItemDict_listitem) {
				settingsListView.AddItem(dhit.Value);
			}
		}

		private void ShowSnapshotString() {
			settingsListView.Items.Clear();
			foreach (KeyValuePair<string, ListViewItem> dhit in settingsItemDict_listitem) {
				settingsListView.AddItem(dhit.Value);
			}
		}

		/// <summary>
		/// Caches every row now in the list by its name, so it must run while all rows are shown
		/// and each name must be unique. It then restores the saved filter text and reapplies a
		/// non-empty filter.
		/// </summary>
		private void HideShowRowsLocallyAndRemotely() {
			settingsItemDict_listitem.Clear();
			foreach (ListViewItem lvi in settingsListView.Items) settingsItemDict_listitem.Add(lvi.Text, lvi);

			if (settingsFilterPopulated) {
				// Setting the text raises TextChanged, which filters when the text changed; the
				// explicit call below covers an unchanged text.
				filterTextBox.Text = snapshotFindPattern;
				settingsFilterPopulated = false;
			}

			if (filterTextBox.Text != "") CheckForFilterString();
		}

		/// <summary>
		/// Runs on the UI thread after each read. Administrators get Add, and Delete when snapshot
		/// columns exist; the row cache and filter are rebuilt, a pending add is posted, and a
		/// close requested during the read happens now.
		/// </summary>
		private void SnapshotTaskCompleted() {
			if (this.IsDisposed) return;
			if (InvokeRequired) { RefreshHandler d = new RefreshHandler(SnapshotTaskCompleted); this.Invoke(d); return; }

			if (baseGuiForm.dataLogger.accessLevel >= AccessLevel.Administrator) {
				addButton.Enabled = true;
				snapshotDeleteButton.Enabled = settingsListView.Columns.Count > 3;
			}

			HideShowRowsLocallyAndRemotely();
			UpdateButtonsEnabled();

			if (SavePending) PostSnapshotToBlog();
			SavePending = false;

			spinnerPictureBox.Visible = false;
			if (closeRequested) {
				Close();
				return;
			}

			// Fewer than three columns means the grid could not be built, so the user is told and
			// the form closes.
			if (settingsListView.Columns.Count < 3) {
				MessageBox.Show(this, "Error populating the snapshot list, try disconnecting the device and reselecting it", "BaseGUI", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				Close();
			}
		}

		private void UpdateButtonsEnabled() {
			okButton.Enabled = true;
			// Export needs the base value column; Restore needs at least one snapshot column.
			exportButton.Enabled = settingsListView.Columns.Count >= 3;
			loadButton.Enabled = true;
			restoreButton.Enabled = settingsListView.Columns.Count > 3;
			snapshotDownloadButton.Enabled = true;
		}

		private void autoRefreshCheckBox_CheckedChanged(object sender, EventArgs e) {
			bool b = autoRefreshCheckBox.Checked;
			int registryData;

			// Stores the choice as 1 or 0 for the constructor's next read, then reloads so logged
			// values are merged in or left out.
			if (b) registryData = 1; else registryData = 0;
			Registry.SetValue(StringLookup.dgf(158378), "AutoRefreshSnapshot", registryData);
			ReadSettings();
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private IContainer components;
		/// <summary>
		/// The list view's AddColumn, SetColumn, AddItems, AddSubItem and ClearItems helpers used
		/// above come from MyListView.
		/// </summary>
		private MyListView settingsListView;
		private ColumnHeader parameterColumnHeader;
		private ColumnHeader descriptionColumnHeader;
		private ColumnHeader valueColumnHeader;
		private Button okButton;
		private Button cancelButton;
		private Button exportButton;
		private Button loadButton;
		private Button addButton;
		private Label progressLabel;
		private ProgressBar progressBar;
		private Button snapshotDeleteButton;
		private Button restoreButton;
		private ToolTip toolTip;
		private SpinnerControl spinnerPictureBox;
		private Button snapshotDownloadButton;
		private TextBox filterTextBox;
		private Label filterLabel;
		private CheckBox autoRefreshCheckBox;

		/// <summary>
		/// Builds the controls and wires the click, text, checkbox, Load and FormClosing handlers;
		/// the grid starts with the three base columns and the download button starts hidden until
		/// Load shows it.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SnapshotForm));
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.exportButton = new System.Windows.Forms.Button();
			this.loadButton = new System.Windows.Forms.Button();
			this.addButton = new System.Windows.Forms.Button();
			this.progressLabel = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.snapshotDeleteButton = new System.Windows.Forms.Button();
			this.restoreButton = new System.Windows.Forms.Button();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.snapshotDownloadButton = new System.Windows.Forms.Button();
			this.filterTextBox = new System.Windows.Forms.TextBox();
			this.filterLabel = new System.Windows.Forms.Label();
			this.spinnerPictureBox = new DraveLia.SpinnerControl();
			this.settingsListView = new DraveLia.MyListView();
			this.parameterColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.descriptionColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.valueColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.autoRefreshCheckBox = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.spinnerPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.Location = new System.Drawing.Point(515, 265);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 1;
			this.okButton.Text = StringLookup.dgf(135449);
			this.toolTip.SetToolTip(this.okButton, StringLookup.dgf(135521));
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(596, 265);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = StringLookup.dgf(135513);
			this.toolTip.SetToolTip(this.cancelButton, StringLookup.dgf(135847));
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// exportButton
			// 
			this.exportButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.exportButton.Location = new System.Drawing.Point(12, 265);
			this.exportButton.Name = "exportButton";
			this.exportButton.Size = new System.Drawing.Size(75, 23);
			this.exportButton.TabIndex = 1;
			this.exportButton.Text = StringLookup.dgf(135812);
			this.toolTip.SetToolTip(this.exportButton, StringLookup.dgf(135811));
			this.exportButton.UseVisualStyleBackColor = true;
			this.exportButton.Click += new System.EventHandler(this.exportButton_Click);
			// 
			// loadButton
			// 
			this.loadButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.loadButton.Location = new System.Drawing.Point(93, 265);
			this.loadButton.Name = "loadButton";
			this.loadButton.Size = new System.Drawing.Size(75, 23);
			this.loadButton.TabIndex = 1;
			this.loadButton.Text = StringLookup.dgf(135877);
			this.toolTip.SetToolTip(this.loadButton, StringLookup.dgf(135884));
			this.loadButton.UseVisualStyleBackColor = true;
			this.loadButton.Click += new System.EventHandler(this.loadButton_Click);
			// 
			// addButton
			// 
			this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.addButton.Location = new System.Drawing.Point(174, 265);
			this.addButton.Name = "addButton";
			this.addButton.Size = new System.Drawing.Size(75, 23);
			this.addButton.TabIndex = 1;
			this.addButton.Text = StringLookup.dgf(135708);
			this.toolTip.SetToolTip(this.addButton, StringLookup.dgf(135707));
			this.addButton.UseVisualStyleBackColor = true;
			this.addButton.Click += new System.EventHandler(this.addButton_Click);
			// 
			// progressLabel
			// 
			this.progressLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.progressLabel.AutoSize = true;
			this.progressLabel.Location = new System.Drawing.Point(12, 239);
			this.progressLabel.Name = "progressLabel";
			this.progressLabel.Size = new System.Drawing.Size(48, 13);
			this.progressLabel.TabIndex = 10;
			this.progressLabel.Text = StringLookup.dgf(136103);
			// 
			// progressBar
			// 
			this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar.Location = new System.Drawing.Point(66, 232);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(567, 23);
			this.progressBar.TabIndex = 9;
			// 
			// snapshotDeleteButton
			// 
			this.snapshotDeleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.snapshotDeleteButton.Location = new System.Drawing.Point(255, 265);
			this.snapshotDeleteButton.Name = "snapshotDeleteButton";
			this.snapshotDeleteButton.Size = new System.Drawing.Size(75, 23);
			this.snapshotDeleteButton.TabIndex = 1;
			this.snapshotDeleteButton.Text = StringLookup.dgf(136065);
			this.toolTip.SetToolTip(this.snapshotDeleteButton, StringLookup.dgf(136072));
			this.snapshotDeleteButton.UseVisualStyleBackColor = true;
			this.snapshotDeleteButton.Click += new System.EventHandler(this.snapshotDeleteButton_Click);
			// 
			// restoreButton
			// 
			this.restoreButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.restoreButton.Location = new System.Drawing.Point(336, 265);
			this.restoreButton.Name = "restoreButton";
			this.restoreButton.Size = new System.Drawing.Size(75, 23);
			this.restoreButton.TabIndex = 1;
			this.restoreButton.Text = StringLookup.dgf(136136);
			this.toolTip.SetToolTip(this.restoreButton, StringLookup.dgf(136144));
			this.restoreButton.UseVisualStyleBackColor = true;
			this.restoreButton.Click += new System.EventHandler(this.restoreButton_Click);
			// 
			// snapshotDownloadButton
			// 
			this.snapshotDownloadButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.snapshotDownloadButton.Location = new System.Drawing.Point(417, 265);
			this.snapshotDownloadButton.Name = "snapshotDownloadButton";
			this.snapshotDownloadButton.Size = new System.Drawing.Size(75, 23);
			this.snapshotDownloadButton.TabIndex = 12;
			this.snapshotDownloadButton.Text = StringLookup.dgf(135955);
			this.toolTip.SetToolTip(this.snapshotDownloadButton, StringLookup.dgf(136144));
			this.snapshotDownloadButton.UseVisualStyleBackColor = true;
			this.snapshotDownloadButton.Visible = false;
			this.snapshotDownloadButton.Click += new System.EventHandler(this.snapshotDownloadButton_Click);
			// 
			// filterTextBox
			// 
			this.filterTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.filterTextBox.Location = new System.Drawing.Point(569, 13);
			this.filterTextBox.Name = "filterTextBox";
			this.filterTextBox.Size = new System.Drawing.Size(102, 20);
			this.filterTextBox.TabIndex = 13;
			this.filterTextBox.TextChanged += new System.EventHandler(this.text_TextChanged);
			// 
			// filterLabel
			// 
			this.filterLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.filterLabel.AutoSize = true;
			this.filterLabel.Location = new System.Drawing.Point(512, 16);
			this.filterLabel.Name = "filterLabel";
			this.filterLabel.Size = new System.Drawing.Size(41, 13);
			this.filterLabel.TabIndex = 14;
			this.filterLabel.Text = StringLookup.dgf(136062);
			// 
			// spinnerPictureBox
			// 
			this.spinnerPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.spinnerPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("spinnerPictureBox.Image")));
			this.spinnerPictureBox.Location = new System.Drawing.Point(639, 227);
			this.spinnerPictureBox.Name = "spinnerPictureBox";
			this.spinnerPictureBox.Size = new System.Drawing.Size(32, 32);
			this.spinnerPictureBox.TabIndex = 11;
			this.spinnerPictureBox.TabStop = false;
			// 
			// settingsListView
			// 
			this.settingsListView.AllowColumnReorder = true;
			this.settingsListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.settingsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.parameterColumnHeader,
				this.descriptionColumnHeader,
				this.valueColumnHeader});
			this.settingsListView.DoubleClickActivation = false;
			this.settingsListView.FullRowSelect = true;
			this.settingsListView.GridLines = true;
			this.settingsListView.HideSelection = false;
			this.settingsListView.Location = new System.Drawing.Point(12, 38);
			this.settingsListView.Name = "settingsListView";
			this.settingsListView.Size = new System.Drawing.Size(659, 183);
			this.settingsListView.TabIndex = 0;
			this.settingsListView.UseCompatibleStateImageBehavior = false;
			this.settingsListView.View = System.Windows.Forms.View.Details;
			// 
			// parameterColumnHeader
			// 
			this.parameterColumnHeader.Text = StringLookup.dgf(138418);
			// 
			// descriptionColumnHeader
			// 
			this.descriptionColumnHeader.Text = StringLookup.dgf(138431);
			// 
			// valueColumnHeader
			// 
			this.valueColumnHeader.Text = StringLookup.dgf(138371);
			// 
			// autoRefreshCheckBox
			// 
			this.autoRefreshCheckBox.AutoSize = true;
			this.autoRefreshCheckBox.Location = new System.Drawing.Point(12, 15);
			this.autoRefreshCheckBox.Name = "autoRefreshCheckBox";
			this.autoRefreshCheckBox.Size = new System.Drawing.Size(254, 17);
			this.autoRefreshCheckBox.TabIndex = 15;
			this.autoRefreshCheckBox.Text = StringLookup.dgf(138465);
			this.autoRefreshCheckBox.UseVisualStyleBackColor = true;
			this.autoRefreshCheckBox.CheckedChanged += new System.EventHandler(this.autoRefreshCheckBox_CheckedChanged);
			// 
			// SnapshotForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(683, 300);
			this.Controls.Add(this.autoRefreshCheckBox);
			this.Controls.Add(this.filterLabel);
			this.Controls.Add(this.filterTextBox);
			this.Controls.Add(this.snapshotDownloadButton);
			this.Controls.Add(this.spinnerPictureBox);
			this.Controls.Add(this.progressLabel);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.snapshotDeleteButton);
			this.Controls.Add(this.restoreButton);
			this.Controls.Add(this.addButton);
			this.Controls.Add(this.loadButton);
			this.Controls.Add(this.exportButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.settingsListView);
			this.MinimumSize = new System.Drawing.Size(699, 300);
			this.Name = "SnapshotForm";
			this.Text = StringLookup.dgf(138278);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SnapshotForm_FormClosing);
			this.Load += new System.EventHandler(this.SnapshotForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.spinnerPictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
