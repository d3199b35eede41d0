/*
 * A Windows Forms window for a power meter that builds on BaseGuiForm. On load it sets up three
 * graphs and subscribes to the data logger's connection and new-data events. Each event is re-sent
 * onto the UI thread. Each data batch then updates a reading label, two time graphs, a cross plot
 * of paired values and the connection LED. On connect, and on every batch when the product is
 * power-meter-only, a modal settings dialog may open. That dialog can disconnect the logger. The
 * event handlers are unhooked when a close goes ahead.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using DraveLia;

using static BaseGui.SqlCeWrapper;

namespace BaseGui
{
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class PowerMeterGuiForm : BaseGuiForm
	{
		/// <summary>
		/// Both delegates are kept in fields so that Closing can remove the same instances it added
		/// in Load. They are set to null once removed.
		/// </summary>
		private DataLogger.ConnectionDelegate connectionEventHandler;
		private DataLogger.NewDataDelegate newDataDelegate;

		private System.ComponentModel.IContainer components;

		protected System.Windows.Forms.GroupBox groupBox1;

		protected System.Windows.Forms.TabControl tabControl;

		protected System.Windows.Forms.TabPage tabPage1;

		protected System.Windows.Forms.TabPage tabPage4;

		protected System.Windows.Forms.GroupBox groupBox17;

        protected TabPage tabPage7;

        protected Label label27;
        protected Label label2;
		protected Label readPowerText;

		private GroupBox externalInputBox;
		private TimeGraphControl externalInputGraph;

        /// <summary>
        /// Upper limit on points per series for the trimmed graphs: 200 * 1000 = 200,000.
        /// </summary>
        private int maxPoints = 200*1000;
        /// <summary>
        /// Stays true until the end of the first OnNewData pass, and while true the record skip
        /// filter in the loop is bypassed. Only OnNewData changes it, and nothing in this class
        /// sets it back to true.
        /// </summary>
        private bool connectionIsNew = true;
        private TabPage tabPage8;
        private TabPage tabPage9;
        private GroupBox groupBox2;
        private TimeGraphControl driftGraph;
        private TimeGraphControl opmGraph;
        private GroupBox groupBox3;
        private GraphControl aVArmsGraph;

        /// <summary>
        /// Chains to the parent-form constructor with null, so the base gets no parent form.
        /// MdiParent is set only after InitializeComponent has run.
        /// </summary>
        public PowerMeterGuiForm( Form mdiParent ) : this( null ) 
        {
            this.MdiParent = mdiParent; 
        }

		/// <summary>
		/// Chains to the same constructor with a null parent form.
		/// </summary>
		public PowerMeterGuiForm() : this( null ) 
		{
		}

        /// <summary>
        /// The base constructor runs first, then InitializeComponent creates this form's own
        /// controls and adjusts the inherited ones.
        /// </summary>
        public PowerMeterGuiForm( BaseGuiForm parentGuiForm ) : base( parentGuiForm ) 
        {
			InitializeComponent();

		}

        /// <summary>
        /// The series are added before the logger events are hooked, because OnNewData indexes
        /// seriesList[0] and [1] directly. An event arriving before setup would index an empty
        /// list.
        /// </summary>
        private void PowerMeterGuiForm_Load( object sender, EventArgs e )
        {
			externalInputGraph.title = StringLookup.GetString(133913);
			externalInputGraph.xLabel = "";
			externalInputGraph.yLabel = StringLookup.GetString(133913);
			TimeGraphControl.Series series = new TimeGraphControl.Series();
			series.description = StringLookup.GetString(133915);
			externalInputGraph.seriesList.Add(series);

			driftGraph.title = StringLookup.GetString(133913);
			driftGraph.xLabel = "";
			driftGraph.yLabel = StringLookup.GetString(133913);
			series = new TimeGraphControl.Series();
			series.description = StringLookup.GetString(133993);
			driftGraph.seriesList.Add( series );
			// The drift graph's second series is index 1, which the "SYS_P2" branch of OnNewData
			// fills.
			series = new TimeGraphControl.Series( Color.Blue );
			series.description = StringLookup.GetString(133995);
			driftGraph.seriesList.Add( series );

			aVArmsGraph.title = "";
			aVArmsGraph.xLabel = "";
			aVArmsGraph.yLabel = "";
			GraphControl.Series gSeries = new GraphControl.Series();
			gSeries.description = StringLookup.GetString(134005);
			this.aVArmsGraph.seriesList.Add(gSeries);

			// The subscriptions happen here and not in the constructor, so a form that never loads
			// never receives logger events.
			this.newDataDelegate = new DataLogger.NewDataDelegate( this.OnNewData );
			this.dataLogger.newDataEvent += this.newDataDelegate;

			this.connectionEventHandler = new DataLogger.ConnectionDelegate( dataLogger_connectionEvent );
			this.dataLogger.connectionEvent += this.connectionEventHandler;
        }
		/// <summary>
		/// Declared with new, not override, so a call made through a BaseGuiForm reference runs the
		/// base version and not this one.
		/// </summary>
		protected new void ClearForm()
		{
			// The designer may call this without a logger present, so nothing is cleared in design
			// mode.
			if ( this.DesignMode ) return;
			base.ClearForm();
			// Clears the time stamp label that OnNewData fills for each valid reading.
			this.externalPowerText.Text = "";

		}
		/// <summary>
		/// Unhooks the logger events only when the close is not cancelled. Otherwise the logger
		/// would keep calling into a closed form.
		/// </summary>
		private void PowerMeterGuiForm_Closing( object sender, System.Windows.Forms.FormClosingEventArgs e )
		{
			if ( !e.Cancel )
			{
				if ( this.connectionEventHandler != null ) this.dataLogger.connectionEvent -= this.connectionEventHandler;
				this.connectionEventHandler = null;
				if ( this.newDataDelegate != null ) this.dataLogger.newDataEvent -= this.newDataDelegate;
				this.newDataDelegate = null;
			}
		}

		/// <summary>
		/// Runs on the UI thread. It opens the settings dialog on connect, but only for the
		/// power-meter-only product.
		/// </summary>
		private void dataLogger_connectionEvent( bool connected, string fileName, int threadID )
		{
			if ( this.IsDisposed ) return;
			if ( this.InvokeRequired )
			{
				DataLogger.ConnectionDelegate d = new DataLogger.ConnectionDelegate( this.dataLogger_connectionEvent );
				// Invoke is synchronous, so the logger thread waits here until the handler
				// finishes, including any modal settings dialog it opens.
				this.Invoke( d, new object[] { connected, fileName, threadID } );
				return;
			}
			// A disconnect event does nothing here, and so does a connect for any other product.
			if ( connected && dataLogger.productID == Products.PowerMeterOnly ) openPowerMeterDialog();
		}

		/// <summary>
		/// Handles one batch from the data logger on the UI thread. It updates the reading, the
		/// time graphs and the LED, then the cross plot when both drift and upstream values arrived
		/// in the same batch.
		/// </summary>
		public void OnNewData( LogDataList paramsList )
		{
			// The logger can still raise this event after the form is disposed, so it returns
			// before touching any control.
			if ( this.IsDisposed ) return;
			// The logger raises the event on its own thread. The call is re-sent through Invoke so
			// that every control update below runs on the UI thread.
			if ( this.InvokeRequired )
			{
				DataLogger.NewDataDelegate d = new DataLogger.NewDataDelegate( this.OnNewData );
				this.Invoke( d, new object[] { paramsList } );
				return;
			}

			if ( paramsList == null ) return;
			// This counter stays raised for the whole pass. An early return after this point would
			// leave it raised.
			this.onNewDataRunning++;

			LinkedListNode<LogData> ln = paramsList.First;
			// Per-batch flags, reset on each call. The graphs, by contrast, keep their points
			// across batches.
			bool readPower = false, gotDataDrift = false, gotDataOPM = false;
			float dataDrift = 0, dataOPM = 0;
			// This runs for every batch, so a lost connection reopens the settings dialog.
			// openPowerMeterDialog returns at once while the meter is connected.
			if ( dataLogger.productID == Products.PowerMeterOnly ) openPowerMeterDialog();

			for ( ; ln != null; ln = ln.Next )
			{
				// Skips a record when the logger is connected and this is not the first batch, and
				// it is either older than the batch time stamp without the lookup prefix, or an
				// assumed value. Offline replays and the first batch after a connection draw every
				// record. Because && binds tighter than ||, assumedValue stands on its own inside
				// the parentheses.
				if ( ( ln.Value.timeStamp < paramsList.timeStamp &&
						   !ln.Value.param.StartsWith( StringLookup.GetString(134012) ) || 
						   ln.Value.assumedValue ) &&
						   dataLogger.connectionMode != DataLogger.ConnectionModes.Offline && !connectionIsNew )
					continue;
				if ( ln.Value.param == StringLookup.GetString(134008) )
				{
					if ( ln.Value.dataValid )
					{
						// have received read power
						this.readPowerText.Text = ln.Value.data.ToString(StringLookup.GetString(133957)) + StringLookup.GetString(133952);
						
						// The same local time is used for the label and the graph point, so both
						// show the record's own time stamp and not the time of arrival.
						this.externalPowerText.Text = ln.Value.timeStamp.ToLocalTime().ToString();
						this.externalInputGraph.seriesList[0].Add( ln.Value.timeStamp.ToLocalTime(), ln.Value.data );
						// Above 500 points the connecting line is turned off, so only the points
						// are drawn. The series drops back to a line when the count falls again.
						if ( this.externalInputGraph.seriesList[0].data.Count > 500 )
						   this.externalInputGraph.seriesList[0].lineStyle = TimeGraphControl.LineStyle.Off;
						else
						   this.externalInputGraph.seriesList[0].lineStyle = TimeGraphControl.LineStyle.Line;
						// Only one point is dropped per new point, which caps the series at
						// maxPoints + 1 (200,001).
						if ( this.externalInputGraph.seriesList[0].data.Count > maxPoints ) this.externalInputGraph.seriesList[0].data.RemoveAt( 0 );
						// Invalidate only marks the graph for repaint. The drawing happens after
						// this handler returns, so a batch with many points is painted once.
						this.externalInputGraph.SetArea();
						this.externalInputGraph.Invalidate();

						// Set on every valid reading. A batch with no valid reading sets it back
						// to red after the loop.
						this.connectionLed.State = Led.LedState.FlashingGreen;
						if ( dataLogger.powerMeter != null )
						{
							this.connectionText1.Text = dataLogger.powerMeter.id;
							this.connectionText2.Text = dataLogger.powerMeter.head;
						}
						else
						{
							this.connectionText1.Text = StringLookup.GetString(133955);
							this.connectionText2.Text = StringLookup.GetString(133955);
						}
						// One valid reading anywhere in the batch is enough to skip the red
						// "nothing read" state below.
						readPower = true;
					}
				}
				else if ( ln.Value.param == StringLookup.GetString(133967) )
				{
					if ( ln.Value.dataValid )
					{
						this.driftGraph.seriesList[0].Add( ln.Value.timeStamp.ToLocalTime(), ln.Value.data );
						if ( this.driftGraph.seriesList[0].data.Count > 500 )
						   this.driftGraph.seriesList[0].lineStyle = TimeGraphControl.LineStyle.Off;
						else
						   this.driftGraph.seriesList[0].lineStyle = TimeGraphControl.LineStyle.Line;
						if ( this.driftGraph.seriesList[0].data.Count > maxPoints ) this.driftGraph.seriesList[0].data.RemoveAt( 0 );
						this.driftGraph.SetArea();
						this.driftGraph.Invalidate();

						// Only the last valid value in the batch is kept for the cross plot. For
						// example, drift records of 1.0 then 1.2 leave dataDrift at 1.2.
						dataDrift = ln.Value.data;
						gotDataDrift = true;
					}
				}
				else if ( ln.Value.param == "SYS_P2" )
				{
					if ( ln.Value.dataValid )
					{
						// This second drift series has no RemoveAt cap, unlike the two series
						// above.
						this.driftGraph.seriesList[1].Add( ln.Value.timeStamp.ToLocalTime(), ln.Value.data );
						if ( this.driftGraph.seriesList[1].data.Count > 500 )
						   this.driftGraph.seriesList[1].lineStyle = TimeGraphControl.LineStyle.Off;
						else
						   this.driftGraph.seriesList[1].lineStyle = TimeGraphControl.LineStyle.Line;
						this.driftGraph.SetArea();
						this.driftGraph.Invalidate();

						// Like dataDrift, only the last valid "SYS_P2" value of the batch is
						// paired.
						dataOPM = ln.Value.data;
						gotDataOPM = true;
					}
				}
			}
			// If no valid reading arrived in this batch, the text and LED show that nothing was
			// read, even though the graphs keep their old points.
			if ( !readPower )
			{
				this.readPowerText.Text = StringLookup.GetString(133955);
				this.connectionLed.State = Led.LedState.Red;
				this.connectionText1.Text = StringLookup.GetString(133969);
				this.connectionText2.Text = "";
			}
			// Pairs the last drift and upstream values of this batch as one x,y point. x and y are
			// trimmed together so their indices stay aligned.
			if ( gotDataDrift && gotDataOPM )
			{
				this.aVArmsGraph.seriesList[0].x.Add( dataDrift );
				this.aVArmsGraph.seriesList[0].y.Add( dataOPM );
				if ( this.aVArmsGraph.seriesList[0].x.Count > 500 )
				   this.aVArmsGraph.seriesList[0].lineStyle = GraphControl.LineStyle.Off;
				else
				   this.aVArmsGraph.seriesList[0].lineStyle = GraphControl.LineStyle.Line;
				if ( this.aVArmsGraph.seriesList[0].x.Count > maxPoints )
				{
					this.aVArmsGraph.seriesList[0].x.RemoveAt( 0 );
					this.aVArmsGraph.seriesList[0].y.RemoveAt( 0 );
				}
				this.aVArmsGraph.SetArea();
				this.aVArmsGraph.Invalidate();
			}
			// ClearForm runs after the batch has already been drawn, so a reconnect wipes the
			// values from this batch.
			if ( dataLogger.reconnect ) ClearForm();
			// Cleared only after the first batch, so that whole batch bypasses the skip filter.
			this.connectionIsNew = false;
			// Runs after ClearForm, so the counter stays raised while a reconnect clears the form.
			onNewDataRunning--;
		}

		/// <summary>
		/// Shows the connection tab of the settings dialog unless a power meter is in use and
		/// connected. If it is still missing or disconnected when the dialog closes, the logger is
		/// disconnected.
		/// </summary>
		private void openPowerMeterDialog()
		{
			// Only used for the null test. The later checks read dataLogger.powerMeter again.
			PowerMeter pm = dataLogger.powerMeter;
			if ( pm != null )
			{
				if ( dataLogger.usePowerMeter )
				{
					// Returns early only when all three hold: a meter object exists, it is in use,
					// and it is connected. A meter that exists but is not in use still falls
					// through and opens the dialog.
					if ( dataLogger.powerMeter.connected )
					{
						// we're doing great, data logger has power meter connected
						return;
					}
				}
			}

			// Keeps a second settings dialog from opening while one is already shown.
			if ( settingsFormShown ) return;

			// open the settings dialog with connection screen
			SettingsForm form = new SettingsForm( this );
			// The dialog takes this form's icon and is owned by it through ShowDialog(this).
			form.Icon = this.Icon;
			// Index 3 of the settings tab control is the page this form expects to open on.
			form.tabControl.SelectedIndex = 3;
			// ShowDialog blocks here, so the checks below see the state the user left in the
			// dialog.
			form.ShowDialog( this );

			// The dialog can replace or clear the logger's meter, so the state is read again after
			// it closes.
			if ( dataLogger.powerMeter == null )
			{
				// user clicked cancel, make sure we're disconnected
				dataLogger.Disconnect();
				return;
			}
			// When a meter exists but usePowerMeter is false after the dialog, neither branch
			// disconnects and the logger stays as it is.
			if ( dataLogger.usePowerMeter )
			{
				if ( !dataLogger.powerMeter.connected )
				{
					// user clicked cancel, make sure we're disconnected
					dataLogger.Disconnect();
					return;
				}
			}
		}

		/// <summary>
		/// Chooses what to open by comparing the selected tab's caption with looked-up strings. So
		/// the choice follows the tab text and not the tab index.
		/// </summary>
		private void graphButton_Click(object sender, EventArgs e)
		{
			// if the selected tab is a graph tab, select that param in the form.
			if ( tabControl.SelectedTab.Text == StringLookup.GetString(144551) )
			{

				TimeGraphForm tgf = CreateTimeGraphForm();
				// Preselects the first parameter only when the list is not empty, because
				// SelectedIndex = 0 would throw on an empty list.
				if ( tgf.paramComboBox.Items.Count > 0 ) tgf.paramComboBox.SelectedIndex = 0;
			}
			else if ( tabControl.SelectedTab.Text == StringLookup.GetString(144556) )
			{
				// On that tab a parameter must be selected first. Otherwise a message box is shown
				// and no graph form is created.
				if ( detailsListView.SelectedItems.Count > 0 )
				{
					TimeGraphForm tgf = CreateTimeGraphForm();
					// The first column of the first selected row is taken as the parameter name.
					tgf.SelectParam( detailsListView.SelectedItems[0].SubItems[0].Text );
				}
                else
                {
                    MessageBox.Show( this, StringLookup.GetString(144564), StringLookup.GetString(144610), MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
                }
				return;
			}
			else CreateTimeGraphForm();
		}

		/// <summary>
		/// InitializeComponent in this class never assigns components, so the null check is what
		/// keeps this from throwing before the base dispose runs.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null) components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
        /// <summary>
        /// Creates this form's own tabs, group boxes, labels and graphs, and only repositions or
        /// hides controls the base form already owns. Layout is suspended around the changes and
        /// resumed at the end. It also wires the Load, FormClosing and graph button Click handlers,
        /// so those handlers run only after this method has been called.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PowerMeterGuiForm));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.externalInputBox = new System.Windows.Forms.GroupBox();
			this.externalInputGraph = new DraveLia.TimeGraphControl();
			this.groupBox17 = new System.Windows.Forms.GroupBox();
			this.readPowerText = new System.Windows.Forms.Label();
			this.tabPage8 = new System.Windows.Forms.TabPage();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.driftGraph = new DraveLia.TimeGraphControl();
			this.tabPage9 = new System.Windows.Forms.TabPage();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.aVArmsGraph = new DraveLia.GraphControl();
			this.tabPage4 = new System.Windows.Forms.TabPage();
			this.tabPage7 = new System.Windows.Forms.TabPage();
			this.label27 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.opmGraph = new DraveLia.TimeGraphControl();


			((System.ComponentModel.ISupportInitialize)(this.connectionLed)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.keySwitchLed)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.shutterLed)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.faultsLed)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.aboutTabPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.heartBeatPictureBox)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.externalInputBox.SuspendLayout();
			this.groupBox17.SuspendLayout();
			this.tabPage8.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.tabPage9.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.tabPage4.SuspendLayout();
			this.tabPage7.SuspendLayout();
			this.SuspendLayout();
			// 
			// graphButton
			// 
			this.graphButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
			this.graphButton.Location = new System.Drawing.Point(20, 472);
			this.graphButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.graphButton.Click += new System.EventHandler(this.graphButton_Click);
			// 
			// connectionButton
			// 
			this.connectionButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.connectionButton.Location = new System.Drawing.Point(272, 14);
			this.connectionButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			// 
			// connectionText2
			// 
			this.connectionText2.Location = new System.Drawing.Point(42, 36);
			this.connectionText2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.connectionText2.Size = new System.Drawing.Size(0, 13);
			this.connectionText2.Text = "";
			// 
			// connectionText1
			// 
			this.connectionText1.Location = new System.Drawing.Point(42, 19);
			this.connectionText1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.connectionText1.Size = new System.Drawing.Size(206, 13);
			this.connectionText1.Text = StringLookup.GetString(144629);
			// 
			// connectionLed
			// 
			this.connectionLed.Image = ((System.Drawing.Image)(resources.GetObject("connectionLed.Image")));
			this.connectionLed.Location = new System.Drawing.Point(6, 19);
			this.connectionLed.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.connectionLed.State = DraveLia.Led.LedState.Red;
			// 
			// keySwitchLed
			// 
			this.keySwitchLed.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			// 
			// shutterLed
			// 
			this.shutterLed.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			// 
			// faultsText
			// 
			this.faultsText.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.faultsText.Size = new System.Drawing.Size(302, 62);
			// 
			// faultsLed
			// 
			this.faultsLed.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			// 
			// tileFormsButton
			// 
			this.tileFormsButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
			this.tileFormsButton.Location = new System.Drawing.Point(332, 424);
			this.tileFormsButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.tileFormsButton.Visible = false;
			// 
			// settingsButton
			// 
			this.settingsButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
			this.settingsButton.Location = new System.Drawing.Point(125, 472);
			this.settingsButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			// 
			// scriptButton
			// 
			this.scriptButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
			this.scriptButton.Location = new System.Drawing.Point(228, 424);
			this.scriptButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.scriptButton.Visible = false;
			// 
			// excelExportButton
			// 
			this.excelExportButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
			this.excelExportButton.Location = new System.Drawing.Point(72, 472);
			this.excelExportButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);								
			// 
			// commandPromptButton
			// 
			this.commandPromptButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
			this.commandPromptButton.Location = new System.Drawing.Point(72, 424);
			this.commandPromptButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.commandPromptButton.Visible = false;
			// 
			// detailsListView
			// 
			this.detailsListView.Anchor = ( ( ( (System.Windows.Forms.AnchorStyles) ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
					| System.Windows.Forms.AnchorStyles.Left ) ) )
					| System.Windows.Forms.AnchorStyles.Right ) );
			this.detailsListView.Location = new System.Drawing.Point(3, 3);
			this.detailsListView.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.detailsListView.Size = new System.Drawing.Size(362, 422);
			// 
			// terminalTextBox
			// 
			this.terminalTextBox.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.terminalTextBox.Size = new System.Drawing.Size(362, 70);
			// 
			// epromToolButton
			// 
			this.epromToolButton.Visible = false;
			// 
			// versionLabel
			// 
			this.versionLabel.Location = new System.Drawing.Point(87, 72);
			this.versionLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			// 
			// emailAuthorButton
			// 
			this.emailAuthorButton.Location = new System.Drawing.Point(89, 233);
			this.emailAuthorButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			// 
			// webPageButton
			// 
			this.webPageButton.Location = new System.Drawing.Point(89, 177);
			this.webPageButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.webPageButton.Text = StringLookup.GetString(144436);
			this.webPageButton.Visible = false;
			// 
			// laserManualButton
			// 
			this.laserManualButton.Location = new System.Drawing.Point(89, 345);
			this.laserManualButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.laserManualButton.Visible = false;
			// 
			// aboutTabPictureBox
			// 
			this.aboutTabPictureBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
					| System.Windows.Forms.AnchorStyles.Left )
					| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.aboutTabPictureBox.Location = new System.Drawing.Point(4, 299);
			this.aboutTabPictureBox.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.aboutTabPictureBox.Size = new System.Drawing.Size(360, 125);
			this.aboutTabPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// externalPowerText
			// 
			this.externalPowerText.Location = new System.Drawing.Point(3, 27);
			this.externalPowerText.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			// 
			// copyrightLabel
			// 
			this.copyrightLabel.Location = new System.Drawing.Point(41, 155);
			this.copyrightLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			// 
			// lockoutButton
			// 
			this.lockoutButton.Visible = false;
			// 
			// detailsSearchTextBox
			// 
			this.detailsSearchTextBox.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			// 
			// newGuiButton
			// 
			this.newGuiButton.Visible = false;
			// 
			// softwareUpgradeButton
			// 
			this.softwareUpgradeButton.Visible = false;
			// 
			// laserDatasheetButton
			// 
			this.laserDatasheetButton.Location = new System.Drawing.Point(194, 501);
			this.laserDatasheetButton.Visible = false;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
					| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.groupBox1.Controls.Add(this.connectionButton);
			this.groupBox1.Controls.Add(this.connectionText1);
			this.groupBox1.Controls.Add(this.connectionText2);
			this.groupBox1.Controls.Add(this.connectionLed);
			this.groupBox1.Location = new System.Drawing.Point(6, 6);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(354, 56);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Connection";
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
					| System.Windows.Forms.AnchorStyles.Left )
					| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.tabControl.Controls.Add(this.tabPage1);
			this.tabControl.Controls.Add(this.tabPage8);
			this.tabControl.Controls.Add(this.tabPage9);
			this.tabControl.Controls.Add(this.tabPage4);
			this.tabControl.Controls.Add(this.tabPage7);
			this.tabControl.Location = new System.Drawing.Point(12, 12);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(376, 454);
			this.tabControl.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.externalInputBox);
			this.tabPage1.Controls.Add(this.groupBox17);
			this.tabPage1.Controls.Add(this.groupBox1);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = StringLookup.GetString(144503);
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(368, 428);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = StringLookup.GetString(144504);
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// externalInputBox
			// 
			this.externalInputBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
					| System.Windows.Forms.AnchorStyles.Left )
					| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.externalInputBox.Controls.Add(this.externalInputGraph);
			this.externalInputBox.Location = new System.Drawing.Point(6, 69);
			this.externalInputBox.Name = StringLookup.GetString(144453);
			this.externalInputBox.Size = new System.Drawing.Size(354, 288);
			this.externalInputBox.TabIndex = 8;
			this.externalInputBox.TabStop = false;
			this.externalInputBox.Text = StringLookup.GetString(144463);
			// 
			// externalInputGraph
			// 
			this.externalInputGraph.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
					| System.Windows.Forms.AnchorStyles.Left )
					| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.externalInputGraph.BlackBackground = false;
			this.externalInputGraph.Location = new System.Drawing.Point(6, 19);
			this.externalInputGraph.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.externalInputGraph.Name = StringLookup.GetString(144467);
			this.externalInputGraph.ShowGrid = true;
			this.externalInputGraph.Size = new System.Drawing.Size(342, 263);
			this.externalInputGraph.TabIndex = 0;
			// 
			// groupBox17
			// 
			this.groupBox17.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )
					| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.groupBox17.Controls.Add(this.readPowerText);
			this.groupBox17.Controls.Add(this.externalPowerText);
			this.groupBox17.Location = new System.Drawing.Point(6, 363);
			this.groupBox17.Name = "groupBox17";
			this.groupBox17.Size = new System.Drawing.Size(354, 58);
			this.groupBox17.TabIndex = 7;
			this.groupBox17.TabStop = false;
			this.groupBox17.Text = "Readings";
			this.groupBox17.Controls.SetChildIndex(this.externalPowerText, 0);
			this.groupBox17.Controls.SetChildIndex(this.readPowerText, 0);
			// 
			// readPowerText
			// 
			this.readPowerText.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.readPowerText.Font = new System.Drawing.Font( "Microsoft Sans Serif", 21.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.readPowerText.Location = new System.Drawing.Point(194, 16);
			this.readPowerText.Name = "readPowerText";
			this.readPowerText.Size = new System.Drawing.Size(154, 33);
			this.readPowerText.TabIndex = 0;
			this.readPowerText.Text = StringLookup.GetString(144878);
			this.readPowerText.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// tabPage9
			// 
			this.tabPage9.Controls.Add(this.groupBox3);
			this.tabPage9.Location = new System.Drawing.Point(4, 22);
			this.tabPage9.Name = "tabPage9";
			this.tabPage9.Size = new System.Drawing.Size(368, 428);
			this.tabPage9.TabIndex = 8;
			this.tabPage9.Text = StringLookup.GetString(144644);
			this.tabPage9.UseVisualStyleBackColor = true;
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
					| System.Windows.Forms.AnchorStyles.Left )
					| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.groupBox3.Controls.Add(this.aVArmsGraph);
			this.groupBox3.Location = new System.Drawing.Point(6, 6);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(354, 419);
			this.groupBox3.TabIndex = 0;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = StringLookup.GetString(144661);
			// 
			// aVArmsGraph
			// 
			this.aVArmsGraph.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
					| System.Windows.Forms.AnchorStyles.Left )
					| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.aVArmsGraph.BlackBackground = false;
			this.aVArmsGraph.Location = new System.Drawing.Point(6, 19);
			this.aVArmsGraph.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.aVArmsGraph.Name = "aVArmsGraph";
			this.aVArmsGraph.ShowGrid = true;
			this.aVArmsGraph.Size = new System.Drawing.Size(342, 394);
			this.aVArmsGraph.TabIndex = 0;
			// 
			// tabPage8
			// 
			this.tabPage8.Controls.Add(this.groupBox2);
			this.tabPage8.Location = new System.Drawing.Point(4, 22);
			this.tabPage8.Name = "tabPage8";
			this.tabPage8.Size = new System.Drawing.Size(368, 428);
			this.tabPage8.TabIndex = 7;
			this.tabPage8.Text = StringLookup.GetString(144888);
			this.tabPage8.UseVisualStyleBackColor = true;
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
					| System.Windows.Forms.AnchorStyles.Left )
					| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.groupBox2.Controls.Add(this.driftGraph);
			this.groupBox2.Location = new System.Drawing.Point(6, 6);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(354, 419);
			this.groupBox2.TabIndex = 0;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = StringLookup.GetString(144843);
			// 
			// driftGraph
			// 
			this.driftGraph.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
					| System.Windows.Forms.AnchorStyles.Left )
					| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.driftGraph.BlackBackground = false;
			this.driftGraph.Location = new System.Drawing.Point(6, 19);
			this.driftGraph.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.driftGraph.Name = "driftGraph";
			this.driftGraph.ShowGrid = true;
			this.driftGraph.Size = new System.Drawing.Size(342, 394);
			this.driftGraph.TabIndex = 0;
			// 
			// tabPage4
			// 
			this.tabPage4.Controls.Add(this.detailsListView);
			this.tabPage4.Location = new System.Drawing.Point(4, 22);
			this.tabPage4.Name = "tabPage4";
			this.tabPage4.Size = new System.Drawing.Size(368, 428);
			this.tabPage4.TabIndex = 3;
			this.tabPage4.Text = "Details";
			this.tabPage4.UseVisualStyleBackColor = true;
			// 
			// tabPage7
			// 
			this.tabPage7.Controls.Add(this.label27);
			this.tabPage7.Controls.Add(this.label2);
			this.tabPage7.Controls.Add(this.versionLabel);
			this.tabPage7.Controls.Add(this.emailAuthorButton);
			this.tabPage7.Controls.Add(this.webPageButton);
			this.tabPage7.Controls.Add(this.laserManualButton);
			this.tabPage7.Controls.Add(this.aboutTabPictureBox);
			this.tabPage7.Controls.Add(this.copyrightLabel);
			this.tabPage7.Location = new System.Drawing.Point(4, 22);
			this.tabPage7.Name = "tabPage7";
			this.tabPage7.Size = new System.Drawing.Size(368, 428);
			this.tabPage7.TabIndex = 6;
			this.tabPage7.Text = "About";
			this.tabPage7.UseVisualStyleBackColor = true;
			this.tabPage7.Controls.SetChildIndex(this.copyrightLabel, 0);
			this.tabPage7.Controls.SetChildIndex(this.aboutTabPictureBox, 0);
			this.tabPage7.Controls.SetChildIndex(this.laserManualButton, 0);
			this.tabPage7.Controls.SetChildIndex(this.webPageButton, 0);
			this.tabPage7.Controls.SetChildIndex(this.emailAuthorButton, 0);
			this.tabPage7.Controls.SetChildIndex(this.versionLabel, 0);
			this.tabPage7.Controls.SetChildIndex(this.label2, 0);
			this.tabPage7.Controls.SetChildIndex(this.label27, 0);
			// 
			// label27
			// 
			this.label27.AutoSize = true;
			this.label27.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.label27.Location = new System.Drawing.Point(84, 88);
			this.label27.Name = "label27";
			this.label27.Size = new System.Drawing.Size(201, 16);
			this.label27.TabIndex = 2;
			this.label27.Text = StringLookup.GetString(144732);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font( "Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.label2.Location = new System.Drawing.Point(84, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(168, 24);
			this.label2.TabIndex = 0;
			this.label2.Text = StringLookup.GetString(145086);
			// 
			// opmGraph
			// 
			this.opmGraph.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
					| System.Windows.Forms.AnchorStyles.Left )
					| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.opmGraph.BlackBackground = false;
			this.opmGraph.Location = new System.Drawing.Point(6, 19);
			this.opmGraph.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.opmGraph.Name = "opmGraph";
			this.opmGraph.ShowGrid = true;
			this.opmGraph.Size = new System.Drawing.Size(342, 263);
			this.opmGraph.TabIndex = 0;
			// 
			// PowerMeterGuiForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(398, 514);
			this.Controls.Add(this.tabControl);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.MinimumSize = new System.Drawing.Size(405, 547);
			this.Name = "PowerMeterGuiForm";
			this.Text = StringLookup.GetString(145086);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PowerMeterGuiForm_Closing);
			this.Load += new System.EventHandler(this.PowerMeterGuiForm_Load);
			this.Controls.SetChildIndex(this.newGuiButton, 0);
			this.Controls.SetChildIndex(this.softwareUpgradeButton, 0);
			this.Controls.SetChildIndex(this.wrikeButton, 0);
			this.Controls.SetChildIndex(this.heartBeatPictureBox, 0);
			this.Controls.SetChildIndex(this.laserDatasheetButton, 0);
			this.Controls.SetChildIndex(this.blogButton, 0);
			this.Controls.SetChildIndex(this.lockoutButton, 0);
			this.Controls.SetChildIndex(this.detailsSearchTextBox, 0);
			this.Controls.SetChildIndex(this.shutterLed, 0);
			this.Controls.SetChildIndex(this.shutterText, 0);
			this.Controls.SetChildIndex(this.shutterButton, 0);
			this.Controls.SetChildIndex(this.faultsLed, 0);
			this.Controls.SetChildIndex(this.faultsText, 0);
			this.Controls.SetChildIndex(this.terminalTextBox, 0);
			this.Controls.SetChildIndex(this.epromToolButton, 0);
			this.Controls.SetChildIndex(this.keySwitchLed, 0);
			this.Controls.SetChildIndex(this.keySwitchText, 0);
			this.Controls.SetChildIndex(this.graphButton, 0);
			this.Controls.SetChildIndex(this.commandPromptButton, 0);
			this.Controls.SetChildIndex(this.excelExportButton, 0);
			this.Controls.SetChildIndex(this.scriptButton, 0);
			this.Controls.SetChildIndex(this.settingsButton, 0);
			this.Controls.SetChildIndex(this.tileFormsButton, 0);
			this.Controls.SetChildIndex(this.tabControl, 0);
			((System.ComponentModel.ISupportInitialize)(this.connectionLed)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.keySwitchLed)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.shutterLed)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.faultsLed)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.aboutTabPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.heartBeatPictureBox)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.tabControl.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.externalInputBox.ResumeLayout(false);
			this.groupBox17.ResumeLayout(false);
			this.groupBox17.PerformLayout();
			this.tabPage8.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.tabPage9.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.tabPage4.ResumeLayout(false);
			this.tabPage7.ResumeLayout(false);
			this.tabPage7.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion

    }
}
