using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace BaseGui
{
	/// <summary>
	/// The Script screen opened by the main window's Script button: edits, loads, saves and runs a
	/// script with the ScriptRunner engine (ScriptForm.cs) on the logger's link.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ScriptForm : GuiChildForm
	{
		private ScriptRunner runner;
		// Runs the "USB\t"/"SERIAL\t" command steps; it has no stream of its own.
		private DataLoggerCommandPrompt commandPrompt;
		private ListView stepListView = new ListView();
		private Label statusLabel = new Label();
		private Label loopLabel = new Label();
		private RadioButton onceRadioButton = new RadioButton();
		private RadioButton countRadioButton = new RadioButton();
		private RadioButton foreverRadioButton = new RadioButton();
		private NumericUpDown countUpDown = new NumericUpDown();
		private Button runButton, runFromButton, stopButton;
		private Panel editPanel = new Panel();
		private ToolStrip toolStrip = new ToolStrip();

		public ScriptForm(BaseGuiForm baseGuiForm)
			: base(baseGuiForm)
		{
			commandPrompt = new DataLoggerCommandPrompt(baseGuiForm.dataLogger, baseGuiForm);
			// commandPrompt must exist before NewRunner, and runner before UpdateTitle, which
			// reads it.
			runner = NewRunner();
			InitializeComponent();
			UpdateTitle();
		}

		/// <summary>
		/// Full path of the open script ("" for a new one); the layout file stores it to reopen.
		/// </summary>
		public string FileName
		{
			get { return runner.filePath; }
		}

		public bool ScriptRunning
		{
			get { return runner.isExecuting; }
		}

		public void Stop()
		{
			runner.Stop();
		}

		public void OpenScript(string fileName)
		{
			try
			{
				runner.LoadScript(fileName);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Open Script", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// Runs even when loading fails, so the list shows whatever script the runner holds.
			ShowScript();
		}

		private ScriptRunner NewRunner()
		{
			return new ScriptRunner(baseGuiForm.dataLogger.iSerial, commandPrompt, OnStatus, OnLoopCount);
		}

		private void InitializeComponent()
		{
			Text = "Script";
			ClientSize = new Size(560, 420);

			toolStrip.Items.Add("New", null, delegate { if (ConfirmDiscard()) { runner = NewRunner(); ShowScript(); } });
			toolStrip.Items.Add("Open...", null, openButton_Click);
			toolStrip.Items.Add("Save", null, delegate { Save(false); });
			toolStrip.Items.Add("Save As...", null, delegate { Save(true); });
			toolStrip.Items.Add(new ToolStripSeparator());
			toolStrip.Items.Add("Log Folder...", null, logFolderButton_Click);

			stepListView.View = View.Details;
			stepListView.FullRowSelect = true;
			stepListView.HideSelection = false;
			stepListView.MultiSelect = false;
			stepListView.Columns.Add("Step", 260);
			stepListView.Columns.Add("Result", 170);
			stepListView.Dock = DockStyle.Fill;
			stepListView.DoubleClick += delegate { EditStep(); };

			editPanel.Dock = DockStyle.Right;
			editPanel.Width = 120;
			int y = 6;
			foreach (Button b in new Button[] {
				NewButton("Add Command", delegate { AddStep(new CommandNode(baseGuiForm.dataLogger.iSerial, commandPrompt)); }),
				NewButton("Add Delay", delegate { AddStep(new DelayNode()); }),
				NewButton("Add Comment", delegate { AddStep(new MessageScriptNode()); }),
				NewButton("Add Optimize", delegate { AddStep(new OptimizeServoScriptNode(baseGuiForm.dataLogger.iSerial)); }),
				NewButton("Edit", delegate { EditStep(); }),
				NewButton("Remove", delegate { if (SelectedStep >= 0) { runner.RemoveNode(SelectedStep); ShowScript(); } }),
				NewButton("Move Up", delegate { MoveStep(-1); }),
				NewButton("Move Down", delegate { MoveStep(1); }) })
			{
				b.SetBounds(6, y, 108, 24);
				editPanel.Controls.Add(b);
				y += 28;
			}

			Panel runPanel = new Panel();
			runPanel.Dock = DockStyle.Bottom;
			runPanel.Height = 86;
			onceRadioButton.Text = "Run once";
			onceRadioButton.Checked = true;
			onceRadioButton.SetBounds(6, 4, 90, 20);
			countRadioButton.Text = "Repeat";
			countRadioButton.SetBounds(100, 4, 70, 20);
			countUpDown.Minimum = 1;
			countUpDown.Maximum = 1000000;
			countUpDown.SetBounds(172, 4, 70, 20);
			foreverRadioButton.Text = "Repeat forever";
			foreverRadioButton.SetBounds(256, 4, 120, 20);
			runButton = NewButton("Run", delegate { Run(0); });
			runButton.SetBounds(6, 30, 90, 24);
			runFromButton = NewButton("Run from step", delegate { Run(Math.Max(0, SelectedStep)); });
			runFromButton.SetBounds(100, 30, 110, 24);
			stopButton = NewButton("Stop", delegate { Stop(); });
			stopButton.SetBounds(214, 30, 90, 24);
			stopButton.Enabled = false;
			statusLabel.SetBounds(6, 62, 360, 18);
			statusLabel.Text = "Ready";
			loopLabel.SetBounds(370, 62, 180, 18);
			runPanel.Controls.AddRange(new Control[] { onceRadioButton, countRadioButton, countUpDown, foreverRadioButton,
				runButton, runFromButton, stopButton, statusLabel, loopLabel });

			Controls.Add(stepListView);
			Controls.Add(editPanel);
			Controls.Add(runPanel);
			Controls.Add(toolStrip);
			FormClosing += ScriptForm_FormClosing;
		}

		private Button NewButton(string text, EventHandler click)
		{
			Button button = new Button();
			button.Text = text;
			button.Click += click;
			return button;
		}

		private int SelectedStep
		{
			// -1 when nothing is selected; every caller checks for it or clamps it to 0.
			get { return stepListView.SelectedIndices.Count > 0 ? stepListView.SelectedIndices[0] : -1; }
		}

		private void ShowScript()
		{
			runner.PopulateListView(stepListView);
			onceRadioButton.Checked = !runner.repeatCounted && !runner.repeatForever;
			countRadioButton.Checked = runner.repeatCounted;
			foreverRadioButton.Checked = runner.repeatForever;
			if (runner.repeatCounted)
				countUpDown.Value = Math.Max(countUpDown.Minimum, Math.Min(countUpDown.Maximum, runner.repeatCount));
			UpdateTitle();
		}

		private void UpdateTitle()
		{
			Text = "Script" + (runner.filePath != "" ? " - " + Path.GetFileName(runner.filePath) : "") + (runner.isDirty ? " *" : "");
		}

		private void AddStep(ScriptNode node)
		{
			if (node.Edit(this))
			{
				runner.AddNode(node);
				ShowScript();
				stepListView.Items[stepListView.Items.Count - 1].Selected = true;
			}
		}

		private void EditStep()
		{
			int step = SelectedStep;
			if (step >= 0 && runner.EditNode(step, this))
			{
				ShowScript();
				stepListView.Items[step].Selected = true;
			}
		}

		private void MoveStep(int direction)
		{
			int step = SelectedStep;
			// Ignores the top step moving up and the last step moving down.
			if (step < 0 || step + direction < 0 || step + direction >= stepListView.Items.Count)
				return;
			if (direction < 0)
				runner.MoveNodeUp(step);
			else
				runner.MoveNodeDown(step);
			ShowScript();
			// The selection follows the moved step.
			stepListView.Items[step + direction].Selected = true;
		}

		private void Run(int startStep)
		{
			if (runner.isExecuting)
				return;
			// The repeat settings are taken from the controls before the run starts.
			ApplyRepeat();
			runner.PopulateListView(stepListView);
			SetRunning(true);
			runner.StartFrom(startStep);
		}

		private void ApplyRepeat()
		{
			// Marks the script changed only when a setting differs; the count matters only in
			// Repeat mode.
			if (runner.repeatCounted != countRadioButton.Checked || runner.repeatForever != foreverRadioButton.Checked
				|| (countRadioButton.Checked && runner.repeatCount != (int)countUpDown.Value))
				runner.isDirty = true;
			runner.repeatCounted = countRadioButton.Checked;
			runner.repeatForever = foreverRadioButton.Checked;
			runner.repeatCount = (int)countUpDown.Value;
		}

		private void SetRunning(bool running)
		{
			// Steps and the file can't be changed while the script thread runs.
			editPanel.Enabled = !running;
			toolStrip.Enabled = !running;
			runButton.Enabled = !running;
			runFromButton.Enabled = !running;
			stopButton.Enabled = running;
		}

		/// <summary>
		/// Called on the script thread; shown on the UI thread.
		/// </summary>
		private void OnStatus(string status, int step, string result)
		{
			// Status can arrive after the form is closed; it is then dropped.
			if (IsDisposed)
				return;
			if (InvokeRequired)
			{
				// BeginInvoke, so the script thread never waits for the UI.
				BeginInvoke(new ScriptStatusDelegate(OnStatus), status, step, result);
				return;
			}
			if (status != "")
				statusLabel.Text = status;
			// A step outside the list changes no row.
			if (step >= 0 && step < stepListView.Items.Count)
			{
				ListViewItem item = stepListView.Items[step];
				item.Selected = true;
				item.EnsureVisible();
				item.SubItems[1].Text = result;
			}
			else if (step < 0 && status == "" && result == "")
			{
				// a new iteration starts: clear the previous results
				foreach (ListViewItem item in stepListView.Items)
					item.SubItems[1].Text = "";
			}
			// A negative step with a status from a runner that is no longer executing ends the run
			// and re-enables editing.
			if (!runner.isExecuting && step < 0 && status != "")
				SetRunning(false);
		}

		private void OnLoopCount(string text)
		{
			if (IsDisposed)
				return;
			if (InvokeRequired)
			{
				BeginInvoke(new ScriptLoopCountDelegate(OnLoopCount), text);
				return;
			}
			loopLabel.Text = text;
		}

		private void openButton_Click(object sender, EventArgs e)
		{
			if (!ConfirmDiscard())
				return;
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "Script files (*.txt)|*.txt|All files (*.*)|*.*";
			if (dialog.ShowDialog(this) == DialogResult.OK)
				OpenScript(dialog.FileName);
		}

		private bool Save(bool saveAs)
		{
			// The runner takes the repeat settings before it is saved.
			ApplyRepeat();
			string path = runner.filePath;
			if (saveAs || path == "")
			{
				SaveFileDialog dialog = new SaveFileDialog();
				dialog.Filter = "Script files (*.txt)|*.txt|All files (*.*)|*.*";
				if (path != "")
					dialog.FileName = path;
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return false;
				path = dialog.FileName;
			}
			try
			{
				runner.SaveScript(path);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Save Script", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			UpdateTitle();
			return true;
		}

		private void logFolderButton_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			dialog.Description = "Folder for the script's log files";
			dialog.SelectedPath = runner.logDirectory;
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				runner.logDirectory = dialog.SelectedPath;
				// The log folder belongs to the script, so changing it marks the script unsaved.
				runner.isDirty = true;
				UpdateTitle();
			}
		}

		/// <summary>
		/// Asks to save unsaved changes; false if the user cancels.
		/// </summary>
		private bool ConfirmDiscard()
		{
			if (!runner.isDirty)
				return true;
			switch (MessageBox.Show(this, "Save changes to the script?", "Script", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
			{
				case DialogResult.Yes:
					// A cancelled or failed save keeps the script open.
					return Save(false);
				case DialogResult.No:
					return true;
				default:
					return false;
			}
		}

		private void ScriptForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Only a close by the user asks to save; the script is stopped on every close that
			// goes ahead.
			if (e.CloseReason == CloseReason.UserClosing && !ConfirmDiscard())
			{
				e.Cancel = true;
				return;
			}
			runner.Stop();
		}
	}
}
