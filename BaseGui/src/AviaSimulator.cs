using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CommsLibrary;

namespace BaseGui
{
	/// <summary>
	/// The built-in simulated laser (also called ZenredorSimulator), used for the simulator and the
	/// power-meter-only modes. It answers like a laser: a command "NAME=value", "NAME:value" or
	/// "NAME value" sets a parameter and is answered with "", and a query "?NAME", "NAME?" or "NAME"
	/// is answered with the value set (an unknown query fails). The window lists the parameters
	/// and chooses the simulated product.
	/// </summary>
	public class AviaSimulator : Form, ISerial
	{
		public delegate void SimulatorProductChangeDelegate();
		public event SimulatorProductChangeDelegate SimulatorProductChange;

		public SqlCeWrapper.Products product = SqlCeWrapper.Products.PowerMeterOnly;
		/// <summary>
		/// Keys ignore case, so "CUR=2" followed by "?cur" returns "2".
		/// </summary>
		private Dictionary<string, string> parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private bool open;
		/// <summary>
		/// GetMutex and ReleaseMutex must run on the same thread, because a Mutex belongs to the
		/// thread that acquired it.
		/// </summary>
		private Mutex mutex = new Mutex();
		private ComboBox productComboBox;
		private ListView parameterListView;
		private bool closeForm;

		public AviaSimulator()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			productComboBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
			foreach (SqlCeWrapper.Products p in Enum.GetValues(typeof(SqlCeWrapper.Products)))
				productComboBox.Items.Add(p);
			productComboBox.SelectedItem = product;
			productComboBox.SelectedIndexChanged += ProductComboBox_SelectedIndexChanged;
			parameterListView = new ListView { View = View.Details, Dock = DockStyle.Fill, FullRowSelect = true };
			parameterListView.Columns.Add("Parameter", 150);
			parameterListView.Columns.Add("Value", 150);
			Controls.Add(parameterListView);
			Controls.Add(productComboBox);
			Text = "Simulator";
			ClientSize = new Size(320, 300);
			FormClosing += (s, e) =>
			{
				// The window only hides, unless the program is closing it.
				if (!closeForm && e.CloseReason == CloseReason.UserClosing)
				{
					e.Cancel = true;
					Hide();
				}
			};
		}

		private void ProductComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			product = (SqlCeWrapper.Products)productComboBox.SelectedItem;
			SimulatorProductChangeDelegate handler = SimulatorProductChange;
			if (handler != null)
				handler();
		}

		private void ShowParameters()
		{
			// Parameters can be set before the window has a handle or after it is disposed.
			// BeginInvoke would throw in either case.
			if (IsDisposed || !IsHandleCreated)
				return;
			if (InvokeRequired)
			{
				// BeginInvoke, not Invoke, so Transaction returns without waiting for the UI
				// thread to redraw.
				BeginInvoke(new MethodInvoker(ShowParameters));
				return;
			}
			parameterListView.Items.Clear();
			// Transactions write from other threads. Without the lock, a write during this loop
			// would break the enumeration.
			lock (parameters)
				foreach (KeyValuePair<string, string> p in parameters)
					parameterListView.Items.Add(new ListViewItem(new string[] { p.Key, p.Value }));
		}

		// The simulator answers as soon as it is open; starting and stopping need no work.
		public void Start() { }
		public void Stop() { }

		public void CloseForm()
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(CloseForm));
				return;
			}
			// Set before closing so the FormClosing handler lets the window close instead of
			// hiding it.
			closeForm = true;
			base.Close();
		}

		#region ISerial

		public string promptText { get { return "Simulator>"; } }
		public bool connected { get { return open; } }
		public bool IsOpen { get { return open; } }
		public string PortName { get; set; } = "simulator";
		public string IPAddress { get; set; } = "";
		public int BaudRate { get; set; } = 19200;
		public DateTime lastReply { get; set; }
		public DateTime lastQuery { get; set; }
		public int ReadTimeout { get; set; } = 1000;
		public int MutexTimeout { get; set; } = 5000;
		public int DefaultMutexTimeout { get; set; } = 5000;

		public void Open() { open = true; }
		/// <summary>
		/// This hides Form.Close. Through ISerial it only marks the link closed, and CloseForm
		/// closes the window.
		/// </summary>
		public new void Close() { open = false; }

		public bool SendCommand(string command)
		{
			string reply;
			return Transaction(command, out reply) && reply == "";
		}

		public bool Transaction(string command, out string reply)
		{
			lastQuery = DateTime.Now;
			reply = "";
			command = command.Trim();
			bool ok = true;
			// An empty command or "NoSimulation" succeeds with "" and leaves the parameters
			// unchanged.
			if (command == "" || command == "NoSimulation")
				reply = "";
			else
			{
				int i = command.IndexOfAny(new char[] { '=', ':', ' ' });
				// i > 0 rejects a leading separator. "CUR=2.5" stores CUR as 2.5, while "?CUR",
				// "CUR?" and "CUR" fall through to the query.
				if (i > 0 && !command.StartsWith("?") && !command.Substring(0, i).EndsWith("?"))
				{
					lock (parameters)
						parameters[command.Substring(0, i).Trim()] = command.Substring(i + 1).Trim();
					ShowParameters();
				}
				else
				{
					// Trimming '?' from both ends makes "?CUR" and "CUR?" look up the same key.
					string name = command.Trim('?');
					lock (parameters)
						ok = parameters.TryGetValue(name, out reply);
					// TryGetValue leaves null on a miss, and callers compare the reply with "".
					reply = reply ?? "";
				}
			}
			if (ok)
				lastReply = DateTime.Now;
			return ok;
		}

		public bool Transaction(string command, Stream stream, out string reply)
		{
			return Transaction(command, out reply);
		}

		public bool GetParam(string query, out string param)
		{
			// An empty value counts as failure, so a parameter set to "" cannot be read back
			// successfully.
			return Transaction(query, out param) && param != "";
		}

		public bool GetParam(string query, out int param)
		{
			string s;
			param = 0;
			// The invariant culture makes "2.5" parse the same under any system locale.
			return GetParam(query, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out param);
		}

		public bool GetParam(string query, out float param)
		{
			string s;
			param = 0;
			return GetParam(query, out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out param);
		}

		public bool SetParam(string cmd, float param, string format, out string reply)
		{
			return Transaction(cmd + "=" + SerialParam.Format(param, format), out reply) && reply == "";
		}

		public void WriteLine(string text) { string reply; Transaction(text, out reply); }
		public string ReadLine() { return ""; }
		public int ReadByte() { return -1; }
		public void WriteByte(char ch) { }
		public int Read(byte[] buffer, int offset, int size) { return 0; }
		public bool GetMutex() { return mutex.WaitOne(MutexTimeout); }
		public void ReleaseMutex() { mutex.ReleaseMutex(); }

		#endregion
	}
}
