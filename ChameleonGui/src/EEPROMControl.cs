/*
 * Provides a Windows Forms panel that reads a laser's stored settings over a serial link into
 * three editable tables: main parameters, per-point tuning calibration, and precompensator
 * calibration. The user can edit, copy and paste cells, write changed values back, save everything
 * to a tab-separated text file, or load it from such a file or from a built-in default resource.
 * Each refresh queries the laser, rebuilds the tables, then clones every row into hidden list
 * views that act as a baseline. Edited cells are compared with that baseline, and differing
 * numeric cells are painted red, which is the mark the calibration writer uses to choose what to
 * send. Main-table rows carry their Parameter object in Tag, and that object does the serial
 * exchange through the static logger's serial interface. The static log must be set before the
 * control loads.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.Resources;
using CommsLibrary;

using BaseGui;
using DraveLia;


namespace ChameleonGui
{
	/// <summary>
	/// Chameleon EPROM Control.
	/// </summary>
	public class EEPROMControl : System.Windows.Forms.UserControl
	{
		// ===============================Static Data===============================
		public static DataLogger log = null;
        public static string regKey = "HKEY_CURRENT_USER\\Software\\Solrovio\\SytaZo";

		#region P/Invoke stuff

        /// <summary>
        /// QueryOnly parameters are only read, so their value cells are neither editable nor sent.
        /// QueryCommand parameters also carry a command prefix that is used to write a value.
        /// </summary>
        public enum AccessType
        {
            QueryOnly = 0,
            QueryCommand
        }

        /// <summary>
        /// Chooses how Parameter.SaveToMachine formats the scaled value: Integer truncates to a
        /// whole number and FloatingPoint sends two decimal places.
        /// </summary>
        public enum NumberType
        {
            Integer = 0,
            FloatingPoint
        }

        /// <summary>
        /// Records which table was last right-clicked, so the shared context menu's Copy, Paste,
        /// Send To Laser and Refresh actions know which table and which copy buffer to use.
        /// </summary>
        private enum ParamType
        {
            None = 0,
            MainParam,
            CalibParam,
            PreCompParam
        }

        /// <summary>
        /// Bit flags, so one parameter can name several models. All is the OR of the three single
        /// models, 0x01 | 0x02 | 0x04 = 0x07. A parameter is shown when its mask and the current
        /// model share at least one bit.
        /// </summary>
        [Flags()]
        public enum SubModelID
        {
            None = 0x00,
            Ultra = 0x01,
            Vision = 0x02,
            VisionS = 0x04,
            All = 0x07
        }

        /// <summary>
        /// Style bits tested against the list view's native window style word to tell whether a
        /// scroll bar is showing; GWL_STYLE is the index that makes GetWindowLong return that style
        /// word.
        /// </summary>
        private const int WS_HSCROLL = 0x00100000;
        private const int WS_VSCROLL = 0x00200000;
        private const int GWL_STYLE = (-16);

        /// <summary>
        /// Win32 call that returns a value stored for a window, here its style word; the scroll bar
        /// visibility helpers near the end of the class call it.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Auto)]
        private static extern int GetWindowLong(IntPtr hwnd, int nIndex);

		#endregion

		// ==============================Constructors==============================
		/// <summary>
		/// Constructor
		/// </summary>
		public EEPROMControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // set Software version to 1
            ChameleonSWControl.Text = "1.00";
            // The parameter table must be filled before the control loads, because Load triggers a
            // refresh that walks every EEPROMSetting entry.
            CreateParameters();

            ((ListViewEx)CalibrationParamView).SubItemClicked += new SubItemEventHandler(CalibrationParamView_SubItemClicked);
            ((ListViewEx)CalibrationParamView).SubItemEndEditing += new SubItemEndEditingEventHandler(CalibrationParamView_SubItemEndEditing);
            ((ListViewEx)PreCompView).SubItemClicked += new SubItemEventHandler(PreCompView_SubItemClicked);
            ((ListViewEx)PreCompView).SubItemEndEditing += new SubItemEndEditingEventHandler(PreCompView_SubItemEndEditing);
            ((ListViewEx)MainParamView).SubItemClicked += new SubItemEventHandler(MainParamView_SubItemClicked);
            ((ListViewEx)MainParamView).SubItemEndEditing += new SubItemEndEditingEventHandler(MainParamView_SubItemEndEditing);
		}

        // ==========================Event definitions=============================

        #region EEPROMControl Event handlers

        private void EEPROMControl_Load(object sender, System.EventArgs e)
        {
            // Skips serial access in the designer, where the static log and its serial link are
            // not available.
            if (!this.DesignMode)
            {
                // Caches the serial interface used for the connection check and the
                // wavelength-limit queries. The static log must be assigned before the control is
                // loaded, or this line throws a null reference exception.
                serialInt = log.iSerial;
                // Fills all three tables and takes the baseline snapshots on first display, by
                // running the same path as the Refresh button.
                Refresh_button_Click(this, new System.EventArgs());
            }
        }

        #endregion

        #region IDisposable method

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the tool tip and the context menu created by the designer code, so
            // disposing it releases them too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            ((ListViewEx)CalibrationParamView).SubItemClicked -= new SubItemEventHandler(CalibrationParamView_SubItemClicked);
            ((ListViewEx)CalibrationParamView).SubItemEndEditing -= new SubItemEndEditingEventHandler(CalibrationParamView_SubItemEndEditing);
            ((ListViewEx)PreCompView).SubItemClicked -= new SubItemEventHandler(PreCompView_SubItemClicked);
            ((ListViewEx)PreCompView).SubItemEndEditing -= new SubItemEndEditingEventHandler(PreCompView_SubItemEndEditing);
            ((ListViewEx)MainParamView).SubItemClicked -= new SubItemEventHandler(MainParamView_SubItemClicked);
            ((ListViewEx)MainParamView).SubItemEndEditing -= new SubItemEndEditingEventHandler(MainParamView_SubItemEndEditing);

            base.Dispose(disposing);
        }

        #endregion

        // ===========================Creation of parameters=======================
        #region Creation
        
        private Parameter[] EEPROMSetting = new Parameter[42];
        /// <summary>
        /// Copy buffers for the context menu. The main buffer holds one value cell, the calibration
        /// buffer holds the ten editable columns 2 to 11, and the precomp buffer holds value
        /// columns 1 to 5.
        /// </summary>
        private string[] lastClickedMainParam = new string[1];
        private string[] lastClickedCalibParam = new string[10];
        private string[] lastClickedPreCompParam = new string[5];
        /// <summary>
        /// Refresh sets these three flags false at its start and true as each table is rebuilt; it
        /// re-enables the buttons only when all three end up true, which happens only when the
        /// laser is connected.
        /// </summary>
        private bool EPROMParamsOK = true;
        private bool EEPROMTableOK = true;
        private bool VisionTableOK = true;
        private Control ChameleonSWControl = new Control();
        /// <summary>
        /// Receives this assembly's major.minor version text on each connected refresh.
        /// </summary>
        private Control ThisSoftwareVersion = new Control();
        private Control BlankLine = new Control();
        private Control EnableGainSwitchL = new Control();
        private Control EnableGainSwitchH = new Control();
        private Control GainSwitchLThresh = new Control();
        private Control GainSwitchHThresh = new Control();
        /// <summary>
        /// Hidden copies of the three tables as last read from the laser, filled by
        /// SynchronizeWithLaser. Highlight checks index them with the visible row index, so they
        /// must match the visible tables row for row.
        /// </summary>
        private ListView currentMachineMainParms = new ListView();
        private ListView currentMachineCalibParms = new ListView();
        private ListView currentMachinePreCompParms = new ListView();

        /// <summary>
        /// Fills all 42 slots, and the array order becomes the row order of the main table and of
        /// saved files. The arguments are: query, command prefix, label, scale factor, minimum
        /// software version for saving, model mask, number format and access.
        /// </summary>
        private void CreateParameters()
        {
            // Query-only entries pass an empty command; the Parameter constructor also blanks the
            // command for any QueryOnly access, whatever string is passed.
            EEPROMSetting[0] = new Parameter("?SN", "", "Chameleon Serial Number", 1, 1.00, SubModelID.All, NumberType.Integer, AccessType.QueryOnly);
            EEPROMSetting[1] = new Parameter("?SV", "", "Chameleon software version", 1, 1.00, SubModelID.All, NumberType.FloatingPoint, AccessType.QueryOnly);
            EEPROMSetting[2] = new Parameter("?WMIN", "WMIN=", "Min cal wavelength", 1, 1.00, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[3] = new Parameter("?WMAX", "WMAX=", "Max cal wavelength", 1, 1.00, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            // A factor of 100 makes RetrieveFromMachine show the reply times 100 and makes
            // SaveToMachine divide by 100. So a reply of 0.75 is shown as 75, and sending 75 gives
            // the command PP=0.75.
            EEPROMSetting[4] = new Parameter("?PP", "PP=", "Pump level", 100, 1.00, SubModelID.All, NumberType.FloatingPoint, AccessType.QueryCommand);
            EEPROMSetting[5] = new Parameter("?PRTH", "PRTH=", "Lasing threshold", 100, 1.00, SubModelID.All, NumberType.FloatingPoint, AccessType.QueryCommand);
            EEPROMSetting[6] = new Parameter("?SRTH", "SRTH=", "Starter threshold", 100, 1.00, SubModelID.All, NumberType.FloatingPoint, AccessType.QueryCommand);
            EEPROMSetting[7] = new Parameter("?RFTH", "RFTH=", "RF threshold", 100, 1.00, SubModelID.All, NumberType.FloatingPoint, AccessType.QueryCommand);
            EEPROMSetting[8] = new Parameter("?NCAL", "NCAL=", "Tuning points", 1, 1.00, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[9] = new Parameter("?TMIN", "TMIN=", "Tuning min", 1, 1.00, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[10] = new Parameter("?TMAX", "TMAX=", "Tuning max", 1, 1.00, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[11] = new Parameter("?ALIGNW", "ALIGNW=", "Alignment wavelength", 1, 1.00, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[12] = new Parameter("?ALIGNP", "ALIGNP=", "Alignment power", 1, 1.00, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            // The fifth argument only matters when saving to file: if the reported software
            // version is lower, for example 7.5 against 7.730, this row is left out of the saved
            // file.
            EEPROMSetting[13] = new Parameter("?REQW", "REQW=", "Recovery wavelength", 1, 7.730, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            // Two-part entries read and write a colon-separated pair. They appear as two table
            // rows, one per label, both tagged with this same object.
            EEPROMSetting[14] = new TwoPartParameter("?HCAL1", "HCAL1=", "Humidity count 1", "Humidity cal 1", 1, 1.00, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[15] = new TwoPartParameter("?HCAL2", "HCAL2=", "Humidity count 2", "Humidity cal 2", 1, 1.00, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[16] = new Parameter("?SPDO", "SPDO=", "Slow PD offset", 1, 1.00, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[17] = new Parameter("?FPDO", "FPDO=", "Fast PD offset", 1, 1.00, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[18] = new Parameter("?SLITO", "SLITO=", "Slit offset", 1, 7.650, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[19] = new Parameter("?PZTXPM", "", "Pump Map X", 1, 1.00, SubModelID.All, NumberType.FloatingPoint, AccessType.QueryOnly);
            EEPROMSetting[20] = new Parameter("?PZTYPM", "", "Pump Map Y", 1, 1.00, SubModelID.All, NumberType.FloatingPoint, AccessType.QueryOnly);
            EEPROMSetting[21] = new Parameter("?PZTXCM", "", "Cavity Map X", 1, 1.00, SubModelID.All, NumberType.FloatingPoint, AccessType.QueryOnly);
            EEPROMSetting[22] = new Parameter("?PZTYCM", "", "Cavity Map Y", 1, 1.00, SubModelID.All, NumberType.FloatingPoint, AccessType.QueryOnly);
            EEPROMSetting[23] = new Parameter("?TUNESP", "TUNESP=", "Tuning Speed", 1, 7.730, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[24] = new Parameter("?PZTXPR", "PZTXPR=", "Pump Radius X", 1, 7.730, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[25] = new Parameter("?PZTYPR", "PZTYPR=", "Pump Radius Y", 1, 7.730, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[26] = new Parameter("?PZTXCR", "PZTXCR=", "Cavity Radius X", 1, 7.730, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[27] = new Parameter("?PZTYCR", "PZTYCR=", "Cavity Radius Y", 1, 7.730, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[28] = new Parameter("?PZTPG", "PZTPG=", "Pump Gain", 1, 7.730, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[29] = new Parameter("?PZTCG", "PZTCG=", "Cavity Gain", 1, 7.730, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[30] = new Parameter("?EGSL", "EGSL=", "Enable Gain Switch Low", 1, 7.900, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[31] = new Parameter("?EGSH", "EGSH=", "Enable Gain Switch High", 1, 7.900, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[32] = new Parameter("?GSL", "GSL=", "Gain Switch Low Threshold", 1, 7.900, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[33] = new Parameter("?GSH", "GSH=", "Gain Switch High Threshold", 1, 7.900, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[34] = new Parameter("?DITHWH", "DITHWH=", "Dither Wavelength", 1, 8.496, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[35] = new Parameter("?DITHS", "DITHS=", "Dither Scaling", 1, 8.496, SubModelID.All, NumberType.FloatingPoint, AccessType.QueryCommand);
            EEPROMSetting[36] = new Parameter("?MLSS", "MLSS=", "ModeLock search time", 1, 8.496, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[37] = new Parameter("?MLSD", "MLSD=", "ModeLock delay time", 1, 8.496, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            // The mask Vision | VisionS is 0x06, which shares no bit with Ultra (0x01), so this
            // row is left out of the table for an Ultra laser.
            EEPROMSetting[38] = new Parameter("?PCOFFS", "PCOFFS=", "Precomp offset", 1, 8.420, SubModelID.Vision | SubModelID.VisionS, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[39] = new Parameter("?PASF", "PASF=", "Pump reduction factor", 1, 8.595, SubModelID.All, NumberType.FloatingPoint, AccessType.QueryCommand);
            EEPROMSetting[40] = new Parameter("?PALEN", "PALEN=", "Pump reduction enable", 1, 8.595, SubModelID.All, NumberType.Integer, AccessType.QueryCommand);
            EEPROMSetting[41] = new Parameter("?CV", "", "Chameleon ID", 1, 8.595, SubModelID.All, NumberType.Integer, AccessType.QueryOnly);

        }
        
        /// <summary>
        /// Rebuilds the main table from scratch and queries the laser once per shown parameter, so
        /// it needs a live connection and takes one round trip per row. Layout is suspended so that
        /// the many row changes repaint once at the end.
        /// </summary>
        private void ReGenerateMainParamView()
        {
            MainParamView.SuspendLayout();
            // Clear removes the columns as well as the rows, so the headers are added again on
            // every rebuild.
            MainParamView.Clear();
            MainParamView.Columns.Add("Parameter");
            MainParamView.Columns[0].Width = 340;
            MainParamView.Columns.Add("Value");
            for (int i = 0; i < MainParamView.Columns.Count; i++)
            {
                MainParamView.Columns[i].TextAlign = HorizontalAlignment.Center;
            }

            for (int j = 0; j < EEPROMSetting.Length; j++)
            {
                // Keeps only parameters whose model mask shares a bit with the current model.
                if ((EEPROMSetting[j].subModel & chameleonSubModel) != 0)
                {
                    MainParamView.Items.Add(EEPROMSetting[j].fileString);
                    // Reading from the laser also updates the Parameter's own text field. Later
                    // code, such as the tuning-points lookup in Refresh, reads that field through
                    // Tag.
                    EEPROMSetting[j].RetrieveFromMachine();
                    // Non-numeric replies are blanked. The software version query is exempt, so
                    // its reply is kept as text even when it does not parse as a number.
                    if (!IsNumeric(EEPROMSetting[j].text) && EEPROMSetting[j].query != "?SV")
                        EEPROMSetting[j].text = "";
                    // The Tag link lets editing, upload and the context menu reach the Parameter
                    // behind a row.
                    MainParamView.Items[MainParamView.Items.Count - 1].Tag = EEPROMSetting[j];
                    
                    MainParamView.Items[MainParamView.Items.Count - 1].SubItems.Add(EEPROMSetting[j].text);
                    // Per-cell colours only take effect when the row style is not applied to
                    // sub-items. The label cell is greyed, and the value cell of a query-only row
                    // is greyed as well.
                    MainParamView.Items[MainParamView.Items.Count - 1].UseItemStyleForSubItems = false;
                    MainParamView.Items[MainParamView.Items.Count - 1].SubItems[0].BackColor = SystemColors.InactiveBorder;

                    if (EEPROMSetting[j].access == AccessType.QueryOnly)
                        MainParamView.Items[MainParamView.Items.Count - 1].SubItems[1].BackColor = SystemColors.InactiveBorder;

                    // Adds the second row of a two-part parameter, bound to the same object. Later
                    // code tells the two rows apart by comparing the row text with fileString.
                    if (EEPROMSetting[j] is TwoPartParameter)
                    {
                        MainParamView.Items.Add(((TwoPartParameter)EEPROMSetting[j]).fileString2);
                        MainParamView.Items[MainParamView.Items.Count - 1].Tag = (TwoPartParameter)EEPROMSetting[j];
                        MainParamView.Items[MainParamView.Items.Count - 1].SubItems.Add(((TwoPartParameter)EEPROMSetting[j]).text2);
                        MainParamView.Items[MainParamView.Items.Count - 1].UseItemStyleForSubItems = false;
                        MainParamView.Items[MainParamView.Items.Count - 1].SubItems[0].BackColor = SystemColors.InactiveBorder;
                    }
                }
            }
            
            // Columns are re-spaced after the rows are in, because the rows may have brought up a
            // vertical scroll bar.
            MainParamView_SpaceColumns();
            MainParamView.ResumeLayout(true);
        }

        #endregion

        #region MainParamView event handlers

        // ===================MainParamView event handlers==============================
        private void MainParamView_SubItemClicked(object sender, SubItemEventArgs e)
        {
            // Deliberately not going to alow laser status to be changed as this has adverse consequences throughout the system.
            if (e.SubItem != 0 && ((Parameter)e.Item.Tag).access == AccessType.QueryCommand)
            {
                // Only the value cell of a writable parameter opens the text editor; label cells
                // and query-only rows stay fixed.
                MainParamView.StartEditing(EPROMFieldEditor, e.Item, e.SubItem);
            }
        }

        /// <summary>
        /// Compares the edited cell with the baseline row at the same index, then marks or reverts
        /// it. For a two-part row it also stores the text into text or text2, because
        /// TwoPartParameter.SaveToMachine sends those fields rather than the cell text it is given.
        /// </summary>
        private void MainParamView_SubItemEndEditing(object sender, SubItemEndEditingEventArgs e)
        {
            MainParamView_HighlightChangedCell(e.Item, e.SubItem, currentMachineMainParms.Items[e.Item.Index].SubItems[e.SubItem].Text);
            if (e.Item.Tag is TwoPartParameter)
            {
                if (((TwoPartParameter)e.Item.Tag).fileString == e.Item.Text)
                    ((TwoPartParameter)e.Item.Tag).text = e.Item.SubItems[e.SubItem].Text;
                else
                    ((TwoPartParameter)e.Item.Tag).text2 = e.Item.SubItems[e.SubItem].Text;
            }
        }

        /// <summary>
        /// A changed numeric value is painted red, which marks it for upload. A changed non-numeric
        /// value is put back to the baseline text and painted black, and an unchanged value is
        /// black. For example, with baseline 1200, an edit to 1250 turns red and an edit to abc
        /// reverts to 1200.
        /// </summary>
        private void MainParamView_HighlightChangedCell(ListViewItem item, int subItem, string oldString)
        {
            MainParamView.Items[item.Index].UseItemStyleForSubItems = false;
            if (MainParamView.Items[item.Index].SubItems[subItem].Text != oldString)
            {
                if (IsNumeric(MainParamView.Items[item.Index].SubItems[subItem].Text) == true)
                {
                    MainParamView.Items[item.Index].SubItems[subItem].ForeColor = Color.Red;
                }
                else
                {
                    MainParamView.Items[item.Index].SubItems[subItem].Text = oldString;
                    MainParamView.Items[item.Index].SubItems[subItem].ForeColor = Color.Black;
                }
            }
            else
                MainParamView.Items[item.Index].SubItems[subItem].ForeColor = Color.Black;
        }

        /// <summary>
        /// The label column is fixed at 340 pixels, and the remaining width is split evenly among
        /// the other columns, less the vertical scroll bar width when one shows. With a width of
        /// 889 and one value column, the value column gets 549, or 532 with a 17-pixel scroll bar.
        /// </summary>
        private void MainParamView_SpaceColumns()
        {
            if (MainParamView.Columns.Count > 0)
            {
                MainParamView.Columns[0].Width = 340;
                for (int i = 1; i < MainParamView.Columns.Count; i++)
                {
                    if (IsVerticalScrollBarVisible(MainParamView))
                        MainParamView.Columns[i].Width = (MainParamView.Width - SystemInformation.VerticalScrollBarWidth - MainParamView.Columns[0].Width) / (MainParamView.Columns.Count - 1);
                    else
                        MainParamView.Columns[i].Width = (MainParamView.Width - MainParamView.Columns[0].Width) / (MainParamView.Columns.Count - 1);
                }
                // If the columns still overflow into a horizontal scroll bar, the label column is
                // trimmed by five pixels.
                if (IsHorizontalScrollBarVisible(MainParamView))
                    MainParamView.Columns[0].Width = 335;
            }
        }

        #endregion

        #region CalibrationParamView event handlers

        // ================CalibrationParamView event handlers=========================

        private void ReGenerateCalibrationParamView(int points)
        {
            // Set when the wavelength-limit query throws. The table then keeps only its headers
            // and no points are queried.
            bool MachineNotConnected = false;
            string s;
            float f;
            string[] slitstr;
            int MinWavelength = 0;
            int MaxWavelength = 0;

            CalibrationParamView.SuspendLayout();
            CalibrationParamView.Clear();
            // Thirteen columns: point number, computed wavelength, ten values read from the laser,
            // and a computed sensitivity column at index 12. The writer, reader, copy and paste
            // code all address cells by these indexes.
            CalibrationParamView.Columns.Add("Pt");
            CalibrationParamView.Columns[0].Width = 40;
            CalibrationParamView.Columns.Add("Wavelength");
            CalibrationParamView.Columns.Add("Stepper");
            CalibrationParamView.Columns.Add("Slit");
            CalibrationParamView.Columns.Add("QS");
            CalibrationParamView.Columns.Add("CW");
            CalibrationParamView.Columns.Add("Power(mW)");
            CalibrationParamView.Columns.Add("SlowPD Low");
            CalibrationParamView.Columns.Add("SlowPD High");
            CalibrationParamView.Columns.Add("FastPD Low");
            CalibrationParamView.Columns.Add("FastPD High");
            CalibrationParamView.Columns.Add("Start");
            CalibrationParamView.Columns.Add("Slow mV/mW");
            for (int i = 0; i < CalibrationParamView.Columns.Count; i++)
            {
                CalibrationParamView.Columns[i].TextAlign = HorizontalAlignment.Center;
            }
            try
            {
                // Reads the wavelength range used to label each point; a reply that does not parse
                // leaves 0.
                serialInt.GetParam("?WMIN", out s);
                Int32.TryParse(s, out MinWavelength);
                serialInt.GetParam("?WMAX", out s);
                Int32.TryParse(s, out MaxWavelength);
            }
            catch 
            { 
                MachineNotConnected = true; 
            }

            if (!MachineNotConnected)
            {
                // One row per point. The laser numbers calibration points from 1, so each query
                // uses i + 1.
                for (int i = 0; i < points; i++)
                {
                    CalibrationParamView.Items.Add((i + 1).ToString());
                    // Wavelengths are spaced evenly using integer arithmetic that multiplies
                    // before it divides. With range 680 to 1080 and 5 points, the points get 680,
                    // 780, 880, 980 and 1080. Math.Max keeps a single point from dividing by zero.
                    CalibrationParamView.Items[i].SubItems.Add((MinWavelength + i * (MaxWavelength - MinWavelength) / Math.Max(points - 1, 1)).ToString());

                    log.iSerial.GetParam("?STPRPOS:" + (i + 1).ToString(), out s);
                    if (IsNumeric(s))
                        CalibrationParamView.Items[i].SubItems.Add(s);
                    else
                        CalibrationParamView.Items[i].SubItems.Add("");

                    log.iSerial.GetParam("?SLITPOS:" + (i + 1).ToString(), out s);
                    if (IsNumeric(s))
                        CalibrationParamView.Items[i].SubItems.Add(s);
                    else
                        CalibrationParamView.Items[i].SubItems.Add("");

                    // QS and CW power readings are divided by 1000 and shown with two decimals, so
                    // 1500 becomes 1.50; the writer multiplies by 1000 again. A NaN reading leaves
                    // the cell blank.
                    log.iSerial.GetParam("?QSP:" + (i + 1).ToString(), out f);
                    if (!float.IsNaN(f))
                        CalibrationParamView.Items[i].SubItems.Add((f/1000).ToString("F2"));
                    else
                        CalibrationParamView.Items[i].SubItems.Add("");

                    log.iSerial.GetParam("?CWP:" + (i + 1).ToString(), out f);
                    if (!float.IsNaN(f))
                        CalibrationParamView.Items[i].SubItems.Add((f/1000).ToString("F2"));
                    else
                        CalibrationParamView.Items[i].SubItems.Add("");

                    log.iSerial.GetParam("?UF:" + (i + 1).ToString(), out s);
                    if (IsNumeric(s))
                        CalibrationParamView.Items[i].SubItems.Add(s);
                    else
                        CalibrationParamView.Items[i].SubItems.Add("");

                    // Photodiode entries come back as a low,high pair split on the comma, and each
                    // numeric half fills its own column.
                    log.iSerial.GetParam("?SPD:" + (i + 1).ToString(), out s);
                    slitstr = s.Split(',');
                    if (slitstr.Length > 1)
                    {
                        if (IsNumeric(slitstr[0]))
                            CalibrationParamView.Items[i].SubItems.Add(slitstr[0]);
                        if (IsNumeric(slitstr[1]))
                            CalibrationParamView.Items[i].SubItems.Add(slitstr[1]);
                    }
                    else
                    {
                        // This else was entered because of backward compatibility (buggy) EEPROMs on machine where the 
                        // the SPD parameter was only actually reading a single value and pushing it into the low SPD value.
                        if (IsNumeric(slitstr[0]))
                        {
                            // A single legacy value is shifted left eight bits and shown in both
                            // the low and the high column, so a reply of 12 shows as 3072 twice.
                            int value = 0;
                            try
                            {
                                Int32.TryParse(slitstr[0], out value);
                            }
                            catch
                            {
                                CalibrationParamView.Items[i].SubItems.Add("");
                                CalibrationParamView.Items[i].SubItems.Add("");
                            }
                            value = value << 8;
                            CalibrationParamView.Items[i].SubItems.Add(value.ToString());
                            CalibrationParamView.Items[i].SubItems.Add(value.ToString());
                        }
                        else
                        {
                            CalibrationParamView.Items[i].SubItems.Add("");
                            CalibrationParamView.Items[i].SubItems.Add("");
                        }
                    }

                    // The fast photodiode entry follows the same pair and single-value rules as
                    // the slow one, filling columns 9 and 10.
                    log.iSerial.GetParam("?FPD:" + (i + 1).ToString(), out s);
                    slitstr = s.Split(',');
                    if (slitstr.Length > 1)
                    {
                        if (IsNumeric(slitstr[0]))
                            CalibrationParamView.Items[i].SubItems.Add(slitstr[0]);
                        if (IsNumeric(slitstr[1]))
                            CalibrationParamView.Items[i].SubItems.Add(slitstr[1]);
                    }
                    else
                    {
                        if (IsNumeric(slitstr[0]))
                        {
                            int value = 0;
                            try
                            {
                                Int32.TryParse(slitstr[0], out value);
                            }
                            catch
                            {
                                CalibrationParamView.Items[i].SubItems.Add("");
                                CalibrationParamView.Items[i].SubItems.Add("");
                            }
                            value = value << 8;
                            CalibrationParamView.Items[i].SubItems.Add(value.ToString());
                            CalibrationParamView.Items[i].SubItems.Add(value.ToString());
                        }
                        else
                        {
                            CalibrationParamView.Items[i].SubItems.Add("");
                            CalibrationParamView.Items[i].SubItems.Add("");
                        }
                    }

                    // The start flag is shown as No for a reply of 0 and Yes for any other numeric
                    // reply, the same two words the combo box editor offers.
                    log.iSerial.GetParam("?SP:" + (i + 1).ToString(), out s);
                    if (IsNumeric(s))
                        CalibrationParamView.Items[i].SubItems.Add(s == "0" ? "No" : "Yes");
                    else
                        CalibrationParamView.Items[i].SubItems.Add("");

                    // The computed column is column 7 times 3300, divided by 256 times column 6.
                    // So 25600 and 100 give 25600 * 3300 / 25600 = 3300.00. A zero or unparsed
                    // column 6 leaves the cell blank instead of dividing by zero.
                    int highv = 0, lowv = 0;
                    try
                    {
                        Int32.TryParse(CalibrationParamView.Items[i].SubItems[7].Text, out highv);
                        Int32.TryParse(CalibrationParamView.Items[i].SubItems[6].Text, out lowv);
                    }
                    catch { }
                    if (lowv != 0)
                        CalibrationParamView.Items[i].SubItems.Add(((double)highv*3300/(256*lowv)).ToString("F2"));
                    else
                        CalibrationParamView.Items[i].SubItems.Add("");

                    // Grey marks the columns that cannot be edited: point, wavelength and the
                    // computed value.
                    CalibrationParamView.Items[i].UseItemStyleForSubItems = false;
                    CalibrationParamView.Items[i].SubItems[0].BackColor = SystemColors.InactiveBorder;
                    CalibrationParamView.Items[i].SubItems[1].BackColor = SystemColors.InactiveBorder;
                    CalibrationParamView.Items[i].SubItems[12].BackColor = SystemColors.InactiveBorder;
                }
            }
            CalibrationParamView_SpaceColumns();
            CalibrationParamView.ResumeLayout(true);
        }


        /// <summary>
        /// Rebuilds the calibration table from tab-separated file lines instead of from the laser.
        /// An empty list leaves the current table untouched.
        /// </summary>
        private void ReGenerateCalibrationParamView(ArrayList importedData)
        {
            if (importedData.Count > 0)
            {
                // Starts as a one-element array so that the field-count test below always has an
                // array to check.
                string[] importedParameter = new string[] { string.Empty };

                int minWavelength = 0;
                int maxWavelength = 0;
                int count = 0;
                string minstr, maxstr;
                int highv = 0, lowv = 0;

                CalibrationParamView.SuspendLayout();
                CalibrationParamView.Clear();
                CalibrationParamView.Columns.Add("Pt");
                CalibrationParamView.Columns[0].Width = 40;
                CalibrationParamView.Columns.Add("nm");
                CalibrationParamView.Columns.Add("Stepper");
                CalibrationParamView.Columns.Add("Slit");
                CalibrationParamView.Columns.Add("QS(W)");
                CalibrationParamView.Columns.Add("CW(W)");
                CalibrationParamView.Columns.Add("Power(mW)");
                CalibrationParamView.Columns.Add("SlowPD Low");
                CalibrationParamView.Columns.Add("SlowPD High");
                CalibrationParamView.Columns.Add("FastPD Low");
                CalibrationParamView.Columns.Add("FastPD High");
                CalibrationParamView.Columns.Add("Start");
                CalibrationParamView.Columns.Add("Slow mV/mW");

                for (int j = 0; j < CalibrationParamView.Columns.Count; j++)
                {
                    CalibrationParamView.Columns[j].TextAlign = HorizontalAlignment.Center;
                }

                try
                {
                    minstr = string.Empty;
                    maxstr = string.Empty;
                    
                    // The wavelength range comes from the main table's cells. During an import
                    // these may already hold the values just loaded from the same file.
                    foreach (ListViewItem item in MainParamView.Items)
                    {
                        if (item.SubItems[0].Text == "Min cal wavelength")
                            minstr = item.SubItems[1].Text;
                        if (item.SubItems[0].Text == "Max cal wavelength")
                            maxstr = item.SubItems[1].Text;
                    }

                    Int32.TryParse(minstr, out minWavelength);
                    Int32.TryParse(maxstr, out maxWavelength);
                }
                catch { }
             
                foreach (string str in importedData)
                {
                    try
                    {
                        importedParameter = str.Split('\t');
                    }
                    catch { }
                    // Lines with fewer than 12 tab-separated fields add no row; this includes the
                    // blank padding lines the import supplies past the end of the file.
                    if (importedParameter.Length >= 12)
                    {
                        CalibrationParamView.Items.Add(importedParameter[0].ToString());
                        count = CalibrationParamView.Items.Count - 1;
                        // The file's own wavelength field is ignored and recomputed here. The
                        // divisor counts every line passed in, including skipped ones.
                        CalibrationParamView.Items[count].SubItems.Add((minWavelength + count * (maxWavelength - minWavelength) / Math.Max(importedData.Count - 1, 1)).ToString());

                        // Fields from index 2 on fill columns 2 to 11. Each one is compared with
                        // the baseline row at the same position while the baseline has that many
                        // rows, so values that differ from the laser are painted red.
                        for (int j = 2; j < importedParameter.Length; j++)
                        {
                            CalibrationParamView.Items[count].SubItems.Add(importedParameter[j].ToString());
                            if (importedData.IndexOf(str) < currentMachineCalibParms.Items.Count)
                                CalibrationParamView_HighlightChangedCell(CalibrationParamView.Items[count], j, currentMachineCalibParms.Items[count].SubItems[j].Text);
                        }
                    }
                    // A line too short to add a row is skipped.
                    if (importedParameter.Length < 12)
                        continue;
                    // The computed column is appended after the imported fields, using the same
                    // formula as the read from the laser.
                    highv = 0; lowv = 0;
                    try
                    {
                        Int32.TryParse(CalibrationParamView.Items[CalibrationParamView.Items.Count - 1].SubItems[7].Text, out highv);
                        Int32.TryParse(CalibrationParamView.Items[CalibrationParamView.Items.Count - 1].SubItems[6].Text, out lowv);
                    }
                    catch { }
                    if (lowv != 0)
                        CalibrationParamView.Items[CalibrationParamView.Items.Count - 1].SubItems.Add(((double)highv * 3300 / (256 * lowv)).ToString("F2"));
                    else
                        CalibrationParamView.Items[CalibrationParamView.Items.Count - 1].SubItems.Add("");

                    CalibrationParamView.Items[count].UseItemStyleForSubItems = false;
                    CalibrationParamView.Items[count].SubItems[0].BackColor = SystemColors.InactiveBorder;
                    CalibrationParamView.Items[count].SubItems[1].BackColor = SystemColors.InactiveBorder;
                    CalibrationParamView.Items[count].SubItems[12].BackColor = SystemColors.InactiveBorder;
                }
                CalibrationParamView_SpaceColumns();
                CalibrationParamView.ResumeLayout(true);
            }
        }

        private void CalibrationParamView_SubItemClicked(object sender, SubItemEventArgs e)
        {
            // Columns 0, 1 and 12 are derived and cannot be edited. The start column 11 opens the
            // Yes/No combo box, and every other column opens the text box.
            if (e.SubItem != 0 && e.SubItem != 1 && e.SubItem != 12 && e.SubItem != 11) 
            { 
                CalibrationParamView.StartEditing(EPROMFieldEditor, e.Item, e.SubItem);
            }
            if (e.SubItem == 11)
            {
                CalibrationParamView.StartEditing(EPROMComboBoxEditor, e.Item, e.SubItem);
            }
        }

        private void CalibrationParamView_SubItemEndEditing(object sender, SubItemEndEditingEventArgs e)
        {
            // The baseline row at the same index supplies the text to compare with, so the
            // baseline must have been taken since the table was last rebuilt.
            CalibrationParamView_HighlightChangedCell(e.Item, e.SubItem, currentMachineCalibParms.Items[e.Item.Index].SubItems[e.SubItem].Text);
        }

        /// <summary>
        /// Works like the main table's check, except that the start column skips the numeric test
        /// because it holds Yes or No.
        /// </summary>
        private void CalibrationParamView_HighlightChangedCell(ListViewItem item, int subItem, string oldString)
        {
            CalibrationParamView.Items[item.Index].UseItemStyleForSubItems = false;
            if (CalibrationParamView.Items[item.Index].SubItems[subItem].Text != oldString)
            {
                if (subItem == 11)
                {
                    CalibrationParamView.Items[item.Index].SubItems[subItem].ForeColor = Color.Red;
                }
                else if (IsNumeric(CalibrationParamView.Items[item.Index].SubItems[subItem].Text) == true)
                {
                    CalibrationParamView.Items[item.Index].SubItems[subItem].ForeColor = Color.Red;
                }
                else
                {
                    CalibrationParamView.Items[item.Index].SubItems[subItem].Text = oldString;
                    CalibrationParamView.Items[item.Index].SubItems[subItem].ForeColor = Color.Black;
                }
            }
            else
                CalibrationParamView.Items[item.Index].SubItems[subItem].ForeColor = Color.Black;
        }

        /// <summary>
        /// Uses the same layout rule as the main table with a 40-pixel point column. With a width
        /// of 889 and 12 other columns, each gets (889 - 40) / 12 = 70 by integer division.
        /// </summary>
        private void CalibrationParamView_SpaceColumns()
        {
            if (CalibrationParamView.Columns.Count > 0)
            {
                CalibrationParamView.Columns[0].Width = 40;
                for (int i = 1; i < CalibrationParamView.Columns.Count; i++)
                {
                    if (IsVerticalScrollBarVisible(CalibrationParamView))
                        CalibrationParamView.Columns[i].Width = (CalibrationParamView.Width - SystemInformation.VerticalScrollBarWidth - CalibrationParamView.Columns[0].Width) / (CalibrationParamView.Columns.Count - 1);
                    else
                        CalibrationParamView.Columns[i].Width = (CalibrationParamView.Width - CalibrationParamView.Columns[0].Width) / (CalibrationParamView.Columns.Count - 1);
                }
                if (IsHorizontalScrollBarVisible(CalibrationParamView))
                    CalibrationParamView.Columns[0].Width = 35;
            }
        }

        /// <summary>
        /// Runs the per-row writer for the first points rows. Only red cells are sent, so rows with
        /// no edits send nothing.
        /// </summary>
        private void WriteCalibrationParamViewToMachine(int points)
        {
            Cursor.Current = Cursors.WaitCursor;
            for (int i = 0; i < points; i++)
            {
                WriteCalibrationParamToMachine(i);
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Sends only the cells painted red. Each command is the entry name, the 1-based point
        /// number, an equals sign and the value.
        /// </summary>
        private void WriteCalibrationParamToMachine(int item)
        {
            if (CalibrationParamView.Items[item].SubItems[2].ForeColor == Color.Red)
                log.iSerial.SendCommand("STPRPOS:" + (item + 1).ToString() + "=" + CalibrationParamView.Items[item].SubItems[2].Text);
            if (CalibrationParamView.Items[item].SubItems[3].ForeColor == Color.Red)
                log.iSerial.SendCommand("SLITPOS:" + (item + 1).ToString() + "=" + CalibrationParamView.Items[item].SubItems[3].Text);
            
            // QS and CW cells are in display units and are multiplied by 1000 before sending, so
            // 2.25 is sent as 2250. A cell that does not parse sends 0.
            if (CalibrationParamView.Items[item].SubItems[4].ForeColor == Color.Red)
            {
                string str = string.Empty;
                try
                {
                    float s;
                    float v;
                    float.TryParse(CalibrationParamView.Items[item].SubItems[4].Text, out s);
                    v = s * 1000;
                    str = v.ToString();
                }
                catch { }
                log.iSerial.SendCommand("QSP:" + (item + 1).ToString() + "=" + str);
            }

            if (CalibrationParamView.Items[item].SubItems[5].ForeColor == Color.Red)
            {
                string str = string.Empty;
                try
                {
                    float s;
                    float.TryParse(CalibrationParamView.Items[item].SubItems[5].Text, out s);
                    str = (s * 1000).ToString();
                }
                catch { }
                log.iSerial.SendCommand("CWP:" + (item + 1).ToString() + "=" + str);
            }
            
            if (CalibrationParamView.Items[item].SubItems[6].ForeColor == Color.Red)
                log.iSerial.SendCommand("UF:" + (item + 1).ToString() + "=" + CalibrationParamView.Items[item].SubItems[6].Text);
            System.Threading.Thread.Sleep(200);
            // From software version 7.91 on, the photodiode entries take a low,high pair, and a
            // change in either half sends both. Older versions are sent only the low value.
            if (ChameleonSWVersion >= 7.91f)
            {
                if (CalibrationParamView.Items[item].SubItems[7].ForeColor == Color.Red || CalibrationParamView.Items[item].SubItems[8].ForeColor == Color.Red)
                    log.iSerial.SendCommand("SPD:" + (item + 1).ToString() + "=" + CalibrationParamView.Items[item].SubItems[7].Text + "," + CalibrationParamView.Items[item].SubItems[8].Text);
                if (CalibrationParamView.Items[item].SubItems[9].ForeColor == Color.Red || CalibrationParamView.Items[item].SubItems[10].ForeColor == Color.Red)
                    log.iSerial.SendCommand("FPD:" + (item + 1).ToString() + "=" + CalibrationParamView.Items[item].SubItems[9].Text + "," + CalibrationParamView.Items[item].SubItems[10].Text);
            }
            else
            {
                if (CalibrationParamView.Items[item].SubItems[7].ForeColor == Color.Red)
                    log.iSerial.SendCommand("SPD:" + (item + 1).ToString() + "=" + CalibrationParamView.Items[item].SubItems[7].Text);
                if (CalibrationParamView.Items[item].SubItems[9].ForeColor == Color.Red)
                    log.iSerial.SendCommand("FPD:" + (item + 1).ToString() + "=" + CalibrationParamView.Items[item].SubItems[9].Text);
            }

            // Any start text other than No is sent as 1.
            if (CalibrationParamView.Items[item].SubItems[11].ForeColor == Color.Red)
                log.iSerial.SendCommand("SP:" + (item + 1).ToString() + "=" + (CalibrationParamView.Items[item].SubItems[11].Text == "No" ? "0" : "1"));
            
        }

        /// <summary>
        /// Re-reads one calibration row from the laser into the existing cells and paints them
        /// black, which clears their changed marks. The row must already have all thirteen cells.
        /// </summary>
        private void ReadCalibrationParamFromMachine(int item)
        {
            string str;
            log.iSerial.GetParam("?STPRPOS:" + (item + 1).ToString(), out str);
            if (IsNumeric(str))
                CalibrationParamView.Items[item].SubItems[2].Text = str;
            else
                CalibrationParamView.Items[item].SubItems[2].Text = "";
            CalibrationParamView.Items[item].SubItems[2].ForeColor = Color.Black;

            log.iSerial.GetParam("?SLITPOS:" + (item + 1).ToString(), out str);
            if (IsNumeric(str))
                CalibrationParamView.Items[item].SubItems[3].Text = str;
            else
                CalibrationParamView.Items[item].SubItems[3].Text = "";
            CalibrationParamView.Items[item].SubItems[3].ForeColor = Color.Black;

            float f;
            log.iSerial.GetParam("?QSP:" + (item + 1).ToString(), out f);
            if (!float.IsNaN(f))
                CalibrationParamView.Items[item].SubItems[4].Text = (f/1000).ToString("F2");
            else
                CalibrationParamView.Items[item].SubItems[4].Text = "";
            CalibrationParamView.Items[item].SubItems[4].ForeColor = Color.Black;

            log.iSerial.GetParam("?CWP:" + (item + 1).ToString(), out f);
            if (!float.IsNaN(f))
                CalibrationParamView.Items[item].SubItems[5].Text = (f/1000).ToString("F2");
            else
                CalibrationParamView.Items[item].SubItems[5].Text = "";
            CalibrationParamView.Items[item].SubItems[5].ForeColor = Color.Black;

            log.iSerial.GetParam("?UF:" + (item + 1).ToString(), out str);
            if (IsNumeric(str))
                CalibrationParamView.Items[item].SubItems[6].Text = str;
            else
                CalibrationParamView.Items[item].SubItems[6].Text = "";
            CalibrationParamView.Items[item].SubItems[6].ForeColor = Color.Black;

            // A pair reply fills columns 7 and 8 from its two halves, and a single reply is
            // expanded as in the table rebuild.
            log.iSerial.GetParam("?SPD:" + (item + 1).ToString(), out str);
            string[] slitstr = str.Split(',');
            if (slitstr.Length > 1)
            {
                if (IsNumeric(slitstr[1]))
                {
                    CalibrationParamView.Items[item].SubItems[7].Text = slitstr[0];
                    CalibrationParamView.Items[item].SubItems[7].ForeColor = Color.Black;
                }
                if (IsNumeric(slitstr[0]))
                {
                    CalibrationParamView.Items[item].SubItems[8].Text = slitstr[1];
                    CalibrationParamView.Items[item].SubItems[8].ForeColor = Color.Black;
                }
            }
            else
            {
                // This else was entered because of backward compatibility (bad) EEPROMs on machine where the 
                // the SPD parameter was only actually reading a single value and pushing it into the Low SPD value.
                if (IsNumeric(slitstr[0]))
                {
                    int value = 0;
                    try
                    {
                        Int32.TryParse(slitstr[0], out value);
                    }
                    catch
                    {
                        CalibrationParamView.Items[item].SubItems[7].Text = "";
                        CalibrationParamView.Items[item].SubItems[8].Text = "";
                    }
                    // The single legacy value is shifted left eight bits and shown in both
                    // photodiode columns, as in the rebuild.
                    value = value << 8;
                    CalibrationParamView.Items[item].SubItems[7].Text = value.ToString();
                    CalibrationParamView.Items[item].SubItems[7].ForeColor = Color.Black;
                    CalibrationParamView.Items[item].SubItems[8].Text = value.ToString();
                    CalibrationParamView.Items[item].SubItems[8].ForeColor = Color.Black;
                }
                else
                {
                    CalibrationParamView.Items[item].SubItems[7].Text = "";
                    CalibrationParamView.Items[item].SubItems[8].Text = "";
                }
            }

            log.iSerial.GetParam("?FPD:" + (item + 1).ToString(), out str);
            slitstr = str.Split(',');
            if (slitstr.Length > 1)
            {
                if (IsNumeric(slitstr[1]))
                {
                    CalibrationParamView.Items[item].SubItems[9].Text = slitstr[0];
                    CalibrationParamView.Items[item].SubItems[9].ForeColor = Color.Black;
                }
                if (IsNumeric(slitstr[0]))
                {
                    CalibrationParamView.Items[item].SubItems[10].Text = slitstr[1];
                    CalibrationParamView.Items[item].SubItems[10].ForeColor = Color.Black;
                }
            }
            else
            {
                // This else was entered because of backward compatibility fixes on code where the EEPROM did not need a 
                // FPGA recalibration.
                if (IsNumeric(slitstr[0]))
                {
                    int value = 0;
                    try
                    {
                        Int32.TryParse(slitstr[0], out value);
                    }
                    catch
                    {
                        CalibrationParamView.Items[item].SubItems[9].Text = "";
                        CalibrationParamView.Items[item].SubItems[10].Text = "";
                    }
                    value = value << 8;
                    CalibrationParamView.Items[item].SubItems[9].Text = value.ToString();
                    CalibrationParamView.Items[item].SubItems[9].ForeColor = Color.Black;
                    CalibrationParamView.Items[item].SubItems[10].Text = value.ToString();
                    CalibrationParamView.Items[item].SubItems[10].ForeColor = Color.Black;
                }
                else
                {
                    CalibrationParamView.Items[item].SubItems[9].Text = "";
                    CalibrationParamView.Items[item].SubItems[10].Text = "";
                }
            }

            // A non-numeric start reply blanks the cell but leaves its colour as it was.
            log.iSerial.GetParam("?SP:" + (item + 1).ToString(), out str);
            if (IsNumeric(str))
            {
                CalibrationParamView.Items[item].SubItems[11].Text = str == "0" ? "No" : "Yes";
                CalibrationParamView.Items[item].SubItems[11].ForeColor = Color.Black;
            }
            else
                CalibrationParamView.Items[item].SubItems[11].Text = "";

            // Recomputes the sensitivity column from the freshly read values, using the same
            // formula as the rebuild.
            int highv = 0, lowv = 0;
            try
            {
                Int32.TryParse(CalibrationParamView.Items[item].SubItems[7].Text, out highv);
                Int32.TryParse(CalibrationParamView.Items[item].SubItems[6].Text, out lowv);
            }
            catch { }
            if (lowv != 0)
            {
                CalibrationParamView.Items[item].SubItems[12].Text = ((double)highv * 3300 / (256 * lowv)).ToString("F2");
                CalibrationParamView.Items[item].SubItems[12].ForeColor = Color.Black;
            }
            else
                CalibrationParamView.Items[item].SubItems[12].Text = "";

            CalibrationParamView.Items[item].UseItemStyleForSubItems = false;
            CalibrationParamView.Items[item].SubItems[0].BackColor = SystemColors.InactiveBorder;
            CalibrationParamView.Items[item].SubItems[1].BackColor = SystemColors.InactiveBorder;
            CalibrationParamView.Items[item].SubItems[12].BackColor = SystemColors.InactiveBorder;
        }

        #endregion

        #region PreCompView event handlers

        // ================PreCompView event handlers=========================
        private void ReGeneratePreCompView(int points)
        {
            // Rebuilds the precompensator table from the laser, one row per point. Unlike the
            // calibration queries, these index points from 0, while the Pt column still shows i +
            // 1.
            PreCompView.SuspendLayout();
            PreCompView.Clear();
            PreCompView.Columns.Add("Pt");
            PreCompView.Columns[0].Width = 40;
            PreCompView.Columns.Add("Wavelength");
            PreCompView.Columns.Add("GDDHi");
            PreCompView.Columns.Add("GDDLo");
            PreCompView.Columns.Add("StepHi");
            PreCompView.Columns.Add("StepLo");

            string s;
            for (int i = 0; i < PreCompView.Columns.Count; i++)
            {
                PreCompView.Columns[i].TextAlign = HorizontalAlignment.Center;
            }

            for (int i = 0; i < points; i++)
            {
                PreCompView.Items.Add((i + 1).ToString());

                log.iSerial.GetParam("?COMPWCAL:" + i.ToString(), out s);
                if (IsNumeric(s))
                    PreCompView.Items[i].SubItems.Add(s);
                else
                    PreCompView.Items[i].SubItems.Add("");

                log.iSerial.GetParam("?COMPGCALH:" + i.ToString(), out s);
                if (IsNumeric(s))
                    PreCompView.Items[i].SubItems.Add(s);
                else
                    PreCompView.Items[i].SubItems.Add("");

                log.iSerial.GetParam("?COMPGCALL:" + i.ToString(), out s);
                if (IsNumeric(s))
                    PreCompView.Items[i].SubItems.Add(s);
                else
                    PreCompView.Items[i].SubItems.Add("");

                log.iSerial.GetParam("?COMPSCALH:" + i.ToString(), out s);
                if (IsNumeric(s))
                    PreCompView.Items[i].SubItems.Add(s);
                else
                    PreCompView.Items[i].SubItems.Add("");

                log.iSerial.GetParam("?COMPSCALL:" + i.ToString(), out s);
                if (IsNumeric(s))
                    PreCompView.Items[i].SubItems.Add(s);
                else
                    PreCompView.Items[i].SubItems.Add("");

                // Only the point column is greyed, because every other precomp column is editable.
                PreCompView.Items[i].UseItemStyleForSubItems = false;
                PreCompView.Items[i].SubItems[0].BackColor = SystemColors.InactiveBorder;
            }
            PreCompView_SpaceColumns();
            PreCompView.ResumeLayout(true);
        }

        /// <summary>
        /// Rebuilds the precomp table from file lines. Unlike the calibration import, every line
        /// adds a row, and a line with fewer than six fields gets five blank cells.
        /// </summary>
        private void ReGeneratePreCompView(ArrayList importedData)
        {
            if (importedData.Count > 0)
            {
                string[] importedParameter = new string[] { string.Empty };
                PreCompView.SuspendLayout();
                PreCompView.Clear();
                PreCompView.Columns.Add("Pt");
                PreCompView.Columns[0].Width = 40;
                PreCompView.Columns.Add("nm");
                PreCompView.Columns.Add("GDDHi");
                PreCompView.Columns.Add("GDDLo");
                PreCompView.Columns.Add("StepHi");
                PreCompView.Columns.Add("StepLo");

                for (int j = 0; j < PreCompView.Columns.Count; j++)
                {
                    PreCompView.Columns[j].TextAlign = HorizontalAlignment.Center;
                }
                int i = 0;
                
                foreach (string str in importedData)
                {
                    try
                    {
                        importedParameter = str.Split('\t');
                    }
                    catch { }
                    // The first field labels the row. An empty one, as in a padding line, is
                    // replaced by the zero-based row counter.
                    if (importedParameter[0] != "")
                    {
                        PreCompView.Items.Add(importedParameter[0].ToString());
                    }
                    else
                    {
                        PreCompView.Items.Add(i.ToString());
                    }
                    if (importedParameter.Length >= 6)
                    {
                        // Every field after the first fills the next column and is compared with
                        // the baseline row at the same position while that row exists.
                        for (int j = 1; j < importedParameter.Length; j++)
                        {
                            PreCompView.Items[i].SubItems.Add(importedParameter[j].ToString());
                            if (importedData.IndexOf(str) < currentMachinePreCompParms.Items.Count)
                                PreCompView_HighlightChangedCell(PreCompView.Items[i], j, currentMachinePreCompParms.Items[i].SubItems[j].Text);
                        }
                    }
                    else
                    {
                        for (int j = 1; j < 6; j++)
                        {
                            PreCompView.Items[i].SubItems.Add("");
                        }
                    }
                    PreCompView.Items[i].UseItemStyleForSubItems = false;
                    PreCompView.Items[i].SubItems[0].BackColor = SystemColors.InactiveBorder;
                    i++;
                }
                PreCompView_SpaceColumns();
                PreCompView.ResumeLayout(true);
            }
        }

        private void PreCompView_SubItemClicked(object sender, SubItemEventArgs e)
        {
            // Every column except the point number is editable as text.
            if (e.SubItem != 0)
            {
                PreCompView.StartEditing(EPROMFieldEditor, e.Item, e.SubItem);
            }
        }

        private void PreCompView_SubItemEndEditing(object sender, SubItemEndEditingEventArgs e)
        {
            // Compares with the baseline precomp row at the same index; for an Ultra laser that
            // baseline stays empty because the section is hidden.
            PreCompView_HighlightChangedCell(e.Item, e.SubItem, currentMachinePreCompParms.Items[e.Item.Index].SubItems[e.SubItem].Text);
        }

            
        /// <summary>
        /// Same rule as the main table: a changed number turns red, and changed text that is not a
        /// number reverts to the baseline.
        /// </summary>
        private void PreCompView_HighlightChangedCell(ListViewItem item, int subItem, string oldString)
        {
            PreCompView.Items[item.Index].UseItemStyleForSubItems = false;
            if (PreCompView.Items[item.Index].SubItems[subItem].Text != oldString)
            {
                if (IsNumeric(PreCompView.Items[item.Index].SubItems[subItem].Text))
                {
                    PreCompView.Items[item.Index].SubItems[subItem].ForeColor = Color.Red;
                }
                else
                {
                    PreCompView.Items[item.Index].SubItems[subItem].Text = oldString;
                    PreCompView.Items[item.Index].SubItems[subItem].ForeColor = Color.Black;
                }
            }
            else
                PreCompView.Items[item.Index].SubItems[subItem].ForeColor = Color.Black;
        }

        /// <summary>
        /// Same layout rule with a 40-pixel point column. With width 889 and five other columns,
        /// each gets (889 - 40) / 5 = 169.
        /// </summary>
        private void PreCompView_SpaceColumns()
        {
            if (PreCompView.Columns.Count > 0)
            {
                PreCompView.Columns[0].Width = 40;
                for (int i = 1; i < PreCompView.Columns.Count; i++)
                {
                    if (IsVerticalScrollBarVisible(PreCompView))
                        PreCompView.Columns[i].Width = (PreCompView.Width - SystemInformation.VerticalScrollBarWidth - PreCompView.Columns[0].Width) / (PreCompView.Columns.Count - 1);
                    else
                        PreCompView.Columns[i].Width = (PreCompView.Width - PreCompView.Columns[0].Width) / (PreCompView.Columns.Count - 1);
                }
                if (IsHorizontalScrollBarVisible(PreCompView))
                    PreCompView.Columns[0].Width = 35;
            }
        }

        /// <summary>
        /// Writes every row in full; unlike the calibration writer, there is no check for red
        /// cells.
        /// </summary>
        private void WritePreCompViewToMachine(int points)
        {
            for (int i = 0; i < points; i++)
            {
                WritePreCompToMachine(i);
            }
        }

        /// <summary>
        /// Sends all five values with the zero-based row index, the same indexing used when reading
        /// these entries.
        /// </summary>
        private void WritePreCompToMachine(int item)
        {
            log.iSerial.SendCommand("COMPWCAL:" + item.ToString() + "=" + PreCompView.Items[item].SubItems[1].Text);
            log.iSerial.SendCommand("COMPGCALH:" + item.ToString() + "=" + PreCompView.Items[item].SubItems[2].Text);
            log.iSerial.SendCommand("COMPGCALL:" + item.ToString() + "=" + PreCompView.Items[item].SubItems[3].Text);
            log.iSerial.SendCommand("COMPSCALH:" + item.ToString() + "=" + PreCompView.Items[item].SubItems[4].Text);
            log.iSerial.SendCommand("COMPSCALL:" + item.ToString() + "=" + PreCompView.Items[item].SubItems[5].Text);
        }

        /// <summary>
        /// Re-reads one precomp row from the laser and paints its cells black, clearing their
        /// changed marks.
        /// </summary>
        private void ReadPreCompParamFromMachine(int item)
        {
            string str;
            log.iSerial.GetParam("?COMPWCAL:" + item.ToString(), out str);
            if (IsNumeric(str))
                PreCompView.Items[item].SubItems[1].Text = str;
            else
                PreCompView.Items[item].SubItems[1].Text = "";
            PreCompView.Items[item].SubItems[1].ForeColor = Color.Black;

            log.iSerial.GetParam("?COMPGCALH:" + item.ToString(), out str);
            if (IsNumeric(str))
                PreCompView.Items[item].SubItems[2].Text = str;
            else
                PreCompView.Items[item].SubItems[2].Text = "";
            PreCompView.Items[item].SubItems[2].ForeColor = Color.Black;

            log.iSerial.GetParam("?COMPGCALL:" + item.ToString(), out str);
            if (IsNumeric(str))
                PreCompView.Items[item].SubItems[3].Text = str;
            else
                PreCompView.Items[item].SubItems[3].Text = "";
            PreCompView.Items[item].SubItems[3].ForeColor = Color.Black;

            log.iSerial.GetParam("?COMPSCALH:" + item.ToString(), out str);
            if (IsNumeric(str))
                PreCompView.Items[item].SubItems[4].Text = str;
            else
                PreCompView.Items[item].SubItems[4].Text = "";
            PreCompView.Items[item].SubItems[4].ForeColor = Color.Black;

            log.iSerial.GetParam("?COMPSCALL:" + item.ToString(), out str);
            if (IsNumeric(str))
                PreCompView.Items[item].SubItems[5].Text = str;
            else
                PreCompView.Items[item].SubItems[5].Text = "";
            PreCompView.Items[item].SubItems[5].ForeColor = Color.Black;

            PreCompView.Items[item].UseItemStyleForSubItems = false;
            PreCompView.Items[item].SubItems[0].BackColor = SystemColors.InactiveBorder;
        }

        #endregion

        #region Button event handlers

        /// <summary>
        /// Main reload. It disables the buttons, hides the precomp section for Ultra, and when
        /// connected rebuilds the main table, then the precomp table, then the calibration table.
        /// Calibration comes last because its row count is read from the main table. It ends by
        /// taking the baseline, which runs even when the laser is not connected.
        /// </summary>
        private void Refresh_button_Click(object sender, System.EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            EPROMParamsOK = false;
            EEPROMTableOK = false;
            VisionTableOK = false;
            BaseButtonsAreEnabled(false);

            // Ultra lasers have no precompensator table, and the group's visibility later decides
            // whether saving, resizing and the baseline touch that table.
            if (chameleonSubModel == SubModelID.Ultra)
                PrecompCalibration_groupBox.Visible = false;
            else
                PrecompCalibration_groupBox.Visible = true;

            if (serialInt.connected && !this.DesignMode)
            {
                ReGenerateMainParamView();
                EPROMParamsOK = true;

                if (PrecompCalibration_groupBox.Visible)
                {
                    // Software version 8.45 or later holds 30 precomp points and older versions
                    // hold 10. The size is remembered so the file import reads the same number of
                    // lines.
                    if (ChameleonSWVersion >= 8.45f)
                    {
                        PreCompTableSize = 30;
                        ReGeneratePreCompView(30);
                    }
                    else
                    {
                        PreCompTableSize = 10;
                        ReGeneratePreCompView(10);
                    }
                }
                VisionTableOK = true;

                // The calibration row count comes from the Tuning points parameter just read. A
                // blank or non-numeric value gives a table with headers and no rows.
                string strCalPoints = string.Empty;
                foreach (ListViewItem item in MainParamView.Items)
                {
                    if (item.SubItems[0].Text == "Tuning points")
                        strCalPoints = ((Parameter)item.Tag).text;
                }
                if (IsNumeric(strCalPoints))
                    ReGenerateCalibrationParamView(Convert.ToInt32(strCalPoints));
                else
                    ReGenerateCalibrationParamView(0);
                EEPROMTableOK = true;

                Version ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                ThisSoftwareVersion.Text = ver.Major.ToString() + "." + ver.Minor.ToString();
            }

            // With no connection the flags stay false, so the buttons remain disabled until
            // another path enables them.
            BaseButtonsAreEnabled(EPROMParamsOK && EEPROMTableOK && VisionTableOK);
            Cursor.Current = Cursors.Default;

            // Takes the baseline after the rebuild, so later edits and imports are compared with
            // what the laser holds.
            SynchronizeWithLaser();
        }

        private void Upload_button_Click(object sender, System.EventArgs e)
        {
            // After confirmation, writes every writable main parameter with its cell text, then
            // the red calibration cells, then all precomp rows. It then refreshes so the tables
            // and baseline show what the laser now reports.
            if ((MessageBox.Show("This action will overwrite the settings on the laser with the contents of the displayed fields. " +
                "\r\nAre you sure you want to copy these settings to the laser ?",
                "Overwrite EEPROM Settings", MessageBoxButtons.YesNo, MessageBoxIcon.Warning)) == DialogResult.Yes)
            {
                BaseButtonsAreEnabled(false);

                foreach (ListViewItem item in MainParamView.Items)
                {
                    // Query-only rows are skipped, but every value cell is reset to black. Both
                    // rows of a two-part parameter reach SaveToMachine, and each sends the same
                    // stored pair.
                    if (((Parameter)item.Tag).access == AccessType.QueryCommand)
                    {
                        ((Parameter)item.Tag).SaveToMachine(item.SubItems[1].Text);
                    }
                    item.SubItems[1].ForeColor = Color.Black;
                }

                WriteCalibrationParamViewToMachine(CalibrationParamView.Items.Count);
                WritePreCompViewToMachine(PreCompView.Items.Count);
                Refresh_button_Click(this, new System.EventArgs());

                BaseButtonsAreEnabled(true);
            }
        }

        /// <summary>
        /// Writes a tab-separated text file in this order: a title line, version lines, one
        /// label-and-value line per main row, then the calibration table and the precomp table.
        /// Each table sits under a fixed header line that the import searches for.
        /// </summary>
        private void SaveAs_button_Click(object sender, System.EventArgs e)
        {
            EEPROM_saveFileDialog.Filter = "Text files (*.txt)|*.txt";
            DialogResult result = EEPROM_saveFileDialog.ShowDialog();
            if (result != DialogResult.OK)
                return;

            string file = EEPROM_saveFileDialog.FileName;
            StreamWriter outFile = new StreamWriter(file);
            TextWriter writer = outFile;
            ArrayList stringArray = new ArrayList();
            stringArray.Clear();
            // The first main row is the serial number, because that entry is for all models and
            // comes first in the parameter table. The title line must start with the text the
            // import checks for.
            stringArray.Add("Eprom data from Chameleon " + ((Parameter)MainParamView.Items[0].Tag).text + " saved on " + System.DateTime.Now.ToString());
            stringArray.Add("Chameleon software version\t" + log.softwareVersionString);
            System.Reflection.Assembly Asm = System.Reflection.Assembly.GetEntryAssembly();
            System.Reflection.AssemblyName AsmName = Asm.GetName();
            stringArray.Add("ChameleonPC version\t" + AsmName.Version + "\r\n");
            
            foreach (ListViewItem item in MainParamView.Items)
            {
                // Rows whose parameter needs a newer software version are left out. The serial
                // number and software version rows are not written as parameter lines, since the
                // title and version lines already carry them.
                if (ChameleonSWVersion >= ((Parameter)item.Tag).SWVer &&
                    ((Parameter)item.Tag).fileString != "Chameleon Serial Number" && 
                    ((Parameter)item.Tag).fileString != "Chameleon software version")
                {
                    stringArray.Add(item.Text + "\t" + item.SubItems[1].Text);
                }
            }

            // Finds the Humidity count 1 line. The four humidity lines from there, in table order
            // count 1, cal 1, count 2, cal 2, are rewritten in the order cal 1, cal 2, count 1,
            // count 2.
            int HumidCount1 = -1;
            for (int i = 0; i < stringArray.Count; i++)
            {
                if (((string)stringArray[i]).Contains("Humidity count 1"))
                    HumidCount1 = i;
            }
            if (HumidCount1 != -1)
            {
                // GetRange needs four lines from that index, so all four humidity rows must have
                // passed the version filter and stayed adjacent.
                ArrayList humidityRows = new ArrayList(stringArray.GetRange(HumidCount1, 4));
                string [] reorderedHumidityRows = new string[4] { (string)humidityRows[1], (string)humidityRows[3], (string)humidityRows[0], (string)humidityRows[2] };
                stringArray.RemoveRange(HumidCount1, 4);
                stringArray.InsertRange(HumidCount1, reorderedHumidityRows);
            }

            foreach (string str in stringArray)
            {
                writer.WriteLine(str);
            }
            writer.WriteLine("\r");
            // This header must match, character for character, the string UpdateTablesFromFileData
            // searches for. The computed column 12 is not written.
            writer.WriteLine("Point\tWavelength\tStepper\tSlit\tQS (W)\tCW (W)\tPower (mW)\tSlow PD Low\tSlow PD High\tFast PD Low\tFast PD High\tStart");
            foreach (ListViewItem item in CalibrationParamView.Items)
            {
                writer.WriteLine(item.SubItems[0].Text + "\t" + item.SubItems[1].Text + "\t" + item.SubItems[2].Text + "\t" + item.SubItems[3].Text + "\t" +
                    item.SubItems[4].Text + "\t" + item.SubItems[5].Text + "\t" + item.SubItems[6].Text + "\t" + item.SubItems[7].Text + "\t" +
                    item.SubItems[8].Text + "\t" + item.SubItems[9].Text + "\t" + item.SubItems[10].Text + "\t" + item.SubItems[11].Text); 
            }

            // Also matched exactly on import. The precomp header is always written, but its rows
            // only when the section is visible, and each row ends with a tab that the import
            // strips.
            writer.WriteLine("\r\n\r\nPoint\tWavelength\tGDDHi\tGDDLo\tStepHi\tStepLo\t");
            if (PrecompCalibration_groupBox.Visible)
            {
                foreach (ListViewItem item in PreCompView.Items)
                {
                    writer.WriteLine(item.SubItems[0].Text + "\t" + item.SubItems[1].Text + "\t" + item.SubItems[2].Text + "\t" + item.SubItems[3].Text + "\t" +
                        item.SubItems[4].Text + "\t" + item.SubItems[5].Text + "\t");
                }
            }
            outFile.Close();
        }

        /// <summary>
        /// Reads every line of the chosen file and passes them to the same import used by Factory
        /// Defaults. Nothing reaches the laser until Send To Laser is used.
        /// </summary>
        private void Open_button_Click(object sender, System.EventArgs e)
        {
            ArrayList stringArray = new ArrayList();
            DialogResult result = EEPROM_openFileDialog.ShowDialog();
            if (result != DialogResult.OK)
                return;

            string file = EEPROM_openFileDialog.FileName;
            StreamReader inFile = new StreamReader(file);
            stringArray.Clear();
            while (inFile.EndOfStream == false)
            {
                stringArray.Add(inFile.ReadLine());
            }
            inFile.Close();
            
            UpdateTablesFromFileData(stringArray);
        }

        /// <summary>
        /// Loads the default settings text stored as a resource for the current model and imports
        /// it like a saved file. For a model outside the three cases the text stays empty, and the
        /// import reports an unrecognised format.
        /// </summary>
        private void FactoryDefaultbutton_Click(object sender, System.EventArgs e)
        {
            string fileData = string.Empty;
            string[] eepromData;
            ArrayList stringArray = new ArrayList();
            stringArray.Clear();
            switch (chameleonSubModel)
            {
                case SubModelID.Ultra:
                    fileData = ChameleonGui.Properties.Resources.DefaultUltraEPROM;
                    break;
                case SubModelID.Vision:
                    fileData = ChameleonGui.Properties.Resources.DefaultVisionEPROM;
                    break;
                case SubModelID.VisionS:
                    fileData = ChameleonGui.Properties.Resources.DefaultVisionSEPROM;
                    break;
            }

            // Splits on CRLF to get one entry per line, the same form Open builds with ReadLine.
            eepromData = fileData.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            foreach (string str in eepromData)
            {
                stringArray.Add(str);
            }

            UpdateTablesFromFileData(stringArray);
        }

        #endregion

        #region ContextMenu Event handlers

        /// <summary>
        /// On a right click over the label cell of a writable row, shows the shared context menu.
        /// Paste (menu item 1) is enabled only when the previous right click was also on this table
        /// and something was copied; coming from another table clears the copy flag.
        /// </summary>
        private void MainParamView_MouseUp(object sender, MouseEventArgs e)
        {
            int subItem = 0;
            if (e.Button == MouseButtons.Right)
			{
                // rightClickedItem is shared with the menu handlers, which act on it after the
                // menu item is chosen.
                rightClickedItem = MainParamView.GetItemAt(e.X, e.Y);
                subItem = MainParamView.GetSubItemAt(e.X, e.Y, ref rightClickedItem);
                if (subItem == 0 && ((Parameter)rightClickedItem.Tag).access == AccessType.QueryCommand)
                {
                    switch (lastClickedItemType)
                    {
                        case ParamType.None:
                            EPROMContextMenuStrip.Items[1].Enabled = false;
                            break;
                        case ParamType.MainParam:
                            if (copyFlag)
                                EPROMContextMenuStrip.Items[1].Enabled = true;
                            break;
                        case ParamType.CalibParam:
                            EPROMContextMenuStrip.Items[1].Enabled = false;
                            break;
                        case ParamType.PreCompParam:
                            EPROMContextMenuStrip.Items[1].Enabled = false;
                            break;
                    }

                    EPROMContextMenuStrip.Show(new Point(Control.MousePosition.X, Control.MousePosition.Y));
                    if (lastClickedItemType != ParamType.MainParam)
                        copyFlag = false;
                    lastClickedItemType = ParamType.MainParam;
                }
			}
        }

        /// <summary>
        /// Right clicks on the point, wavelength or computed column open the same menu for a
        /// calibration row, using the same Paste rule.
        /// </summary>
        private void CalibrationParamView_MouseUp(object sender, MouseEventArgs e)
        {
            int subItem = 0;
            if (e.Button == MouseButtons.Right)
			{
                rightClickedItem = CalibrationParamView.GetItemAt(e.X, e.Y);
                subItem = CalibrationParamView.GetSubItemAt(e.X, e.Y, ref rightClickedItem);
                if (subItem == 0 || subItem == 1 || subItem == 12)
                {
                    switch (lastClickedItemType)
                    {
                        case ParamType.None:
                            EPROMContextMenuStrip.Items[1].Enabled = false;
                            break;
                        case ParamType.MainParam:
                            EPROMContextMenuStrip.Items[1].Enabled = false;
                            break;
                        case ParamType.CalibParam:
                            if (copyFlag)
                                EPROMContextMenuStrip.Items[1].Enabled = true;
                            break;
                        case ParamType.PreCompParam:
                            EPROMContextMenuStrip.Items[1].Enabled = false;
                            break;
                    }

                    EPROMContextMenuStrip.Show(new Point(Control.MousePosition.X, Control.MousePosition.Y));
                    if (lastClickedItemType != ParamType.CalibParam)
                        copyFlag = false;
                    lastClickedItemType = ParamType.CalibParam;
                }
            }
        }

        /// <summary>
        /// Right clicks on the point column open the menu for a precomp row, using the same Paste
        /// rule.
        /// </summary>
        private void PreCompView_MouseUp(object sender, MouseEventArgs e)
        {
            int subItem = 0;
            if (e.Button == MouseButtons.Right)
			{
                rightClickedItem = PreCompView.GetItemAt(e.X, e.Y);
                subItem = PreCompView.GetSubItemAt(e.X, e.Y, ref rightClickedItem);
                if (subItem == 0)
                {
                    switch (lastClickedItemType)
                    {
                        case ParamType.None:
                            EPROMContextMenuStrip.Items[1].Enabled = false;
                            break;
                        case ParamType.MainParam:
                            EPROMContextMenuStrip.Items[1].Enabled = false;
                            break;
                        case ParamType.CalibParam:
                            EPROMContextMenuStrip.Items[1].Enabled = false;
                            break;
                        case ParamType.PreCompParam:
                            if (copyFlag)
                                EPROMContextMenuStrip.Items[1].Enabled = true;
                            break;
                    }
                    
                    EPROMContextMenuStrip.Show(new Point(Control.MousePosition.X, Control.MousePosition.Y));
                    if (lastClickedItemType != ParamType.PreCompParam)
                        copyFlag = false;
                    lastClickedItemType = ParamType.PreCompParam;
                }
			}
        }

        /// <summary>
        /// Copies the right-clicked row's value cells into the buffer for the last clicked table:
        /// the value column for main rows, columns 2 to 11 for calibration rows, and columns 1 to 5
        /// for precomp rows.
        /// </summary>
        private void copyToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            switch (lastClickedItemType)
            {
                case ParamType.MainParam:
                    for (int i = 1; i < rightClickedItem.SubItems.Count; i++)
                        lastClickedMainParam[i - 1] = rightClickedItem.SubItems[i].Text;
                    copyFlag = true;
                    break;
                    
                case ParamType.CalibParam:
                    for (int i = 2; i < rightClickedItem.SubItems.Count - 1; i++)
                        lastClickedCalibParam[i - 2] = rightClickedItem.SubItems[i].Text;
                    copyFlag = true;
                    break;

                case ParamType.PreCompParam:
                    for (int i = 1; i < rightClickedItem.SubItems.Count; i++)
                        lastClickedPreCompParam[i - 1] = rightClickedItem.SubItems[i].Text;
                    copyFlag = true;
                    break;
            }
        }

        /// <summary>
        /// Writes the buffer into the right-clicked row and checks each cell against the baseline
        /// row at the same index. Pasted values that differ from the laser turn red, and pasted
        /// non-numeric values revert.
        /// </summary>
        private void pasteToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            switch (lastClickedItemType)
            {
                case ParamType.MainParam:
                    for (int i = 1; i < rightClickedItem.SubItems.Count; i++)
                    {
                        rightClickedItem.SubItems[i].Text = lastClickedMainParam[i - 1];
                        MainParamView_HighlightChangedCell(rightClickedItem, i, currentMachineMainParms.Items[rightClickedItem.Index].SubItems[i].Text);
                    }
                    break;

                case ParamType.CalibParam:
                    for (int i = 2; i < rightClickedItem.SubItems.Count - 1; i++)
                    {
                        rightClickedItem.SubItems[i].Text = lastClickedCalibParam[i - 2];
                        CalibrationParamView_HighlightChangedCell(rightClickedItem, i, currentMachineCalibParms.Items[rightClickedItem.Index].SubItems[i].Text);
                    }
                    break;

                case ParamType.PreCompParam:
                    for (int i = 1; i < rightClickedItem.SubItems.Count; i++)
                    {
                        rightClickedItem.SubItems[i].Text = lastClickedPreCompParam[i - 1];
                        PreCompView_HighlightChangedCell(rightClickedItem, i, currentMachinePreCompParms.Items[rightClickedItem.Index].SubItems[i].Text);
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes one row to the laser, waits 50 ms, reads it back into the row, and copies the
        /// result into the baseline so the row no longer counts as changed.
        /// </summary>
        private void sendToLaserToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            switch (lastClickedItemType)
            {
                case ParamType.MainParam:
                    if (((Parameter)rightClickedItem.Tag).access == AccessType.QueryCommand)
                    {
                        ((Parameter)rightClickedItem.Tag).SaveToMachine(rightClickedItem.SubItems[1].Text);
                        System.Threading.Thread.Sleep(50);
                        ((Parameter)rightClickedItem.Tag).RetrieveFromMachine();
                        if (!IsNumeric(((Parameter)rightClickedItem.Tag).text))
                        {
                            ((Parameter)rightClickedItem.Tag).text = "";
                        }
                        // For a two-part row, shows text or text2 depending on which of the two
                        // labels the row carries.
                        if (rightClickedItem.Tag is TwoPartParameter)
                        {
                            if (((TwoPartParameter)rightClickedItem.Tag).fileString == rightClickedItem.Text)
                                rightClickedItem.SubItems[1].Text = ((Parameter)rightClickedItem.Tag).text;
                            else
                                rightClickedItem.SubItems[1].Text = ((TwoPartParameter)rightClickedItem.Tag).text2;
                        }
                        else
                            rightClickedItem.SubItems[1].Text = ((Parameter)rightClickedItem.Tag).text;
                    }
                    rightClickedItem.SubItems[1].ForeColor = Color.Black;

                    // A new tuning-point count rebuilds the calibration table from the laser with
                    // the new number of rows.
                    if (rightClickedItem.SubItems[0].Text == "Tuning points")
                    {
                        BaseButtonsAreEnabled(false);
                        if (IsNumeric(((Parameter)rightClickedItem.Tag).text))
                            ReGenerateCalibrationParamView(Convert.ToInt32(((Parameter)rightClickedItem.Tag).text));
                        else
                            ReGenerateCalibrationParamView(0);
                        BaseButtonsAreEnabled(true);
                    }

                    // Baseline rows are matched by label text rather than by index.
                    foreach (ListViewItem item in currentMachineMainParms.Items)
                    {
                        if (item.Text == rightClickedItem.Text)
                        {
                            item.SubItems[1].Text = rightClickedItem.SubItems[1].Text;
                        }
                    }
                    break;

                case ParamType.CalibParam:
                    // The calibration writer sends only the red cells of this row before it is
                    // read back.
                    WriteCalibrationParamToMachine(rightClickedItem.Index);
                    System.Threading.Thread.Sleep(50);
                    ReadCalibrationParamFromMachine(rightClickedItem.Index);
                    // Baseline calibration rows are matched by their point number text, and
                    // columns from 2 on are copied.
                    foreach (ListViewItem item in currentMachineCalibParms.Items)
                    {
                        if (item.Text == rightClickedItem.Text)
                        {
                            for (int i = 2; i < rightClickedItem.SubItems.Count; i++)
                            {
                                item.SubItems[i].Text = rightClickedItem.SubItems[i].Text;
                            }
                            // Recomputes the sensitivity column of the visible row from the values
                            // just read back.
                            int highv = 0, lowv = 0;
                            try
                            {
                                Int32.TryParse(rightClickedItem.SubItems[7].Text, out highv);
                                Int32.TryParse(rightClickedItem.SubItems[6].Text, out lowv);
                            }
                            catch { }
                            if (lowv != 0)
                                rightClickedItem.SubItems[12].Text = ((double)highv * 3300 / (256 * lowv)).ToString("F2");
                            else
                                rightClickedItem.SubItems[12].Text = "";
                        }
                    }
                    break;

                case ParamType.PreCompParam:
                    // All five precomp values are sent, whether or not they were changed.
                    WritePreCompToMachine(rightClickedItem.Index);
                    System.Threading.Thread.Sleep(50);
                    ReadPreCompParamFromMachine(rightClickedItem.Index);
                    foreach (ListViewItem item in currentMachinePreCompParms.Items)
                    {
                        if (item.Text == rightClickedItem.Text)
                        {
                            for (int i = 1; i < rightClickedItem.SubItems.Count; i++)
                            {
                                item.SubItems[i].Text = rightClickedItem.SubItems[i].Text;
                            }
                        }
                    }
                    break;
            }

        }

        private void refreshToolStripMenuItem_Click(object sender, System.EventArgs e)
        {  
            // Re-reads only the right-clicked row from the laser and leaves the baseline as it is;
            // a main row's value is shown in black.
            switch (lastClickedItemType)
            {
                case ParamType.MainParam:
                    if (((Parameter)rightClickedItem.Tag).access == AccessType.QueryCommand)
                    {
                        ((Parameter)rightClickedItem.Tag).RetrieveFromMachine();
                        if (!IsNumeric(((Parameter)rightClickedItem.Tag).text))
                        {
                            ((Parameter)rightClickedItem.Tag).text = "";
                        }
                        if (rightClickedItem.Tag is TwoPartParameter)
                        {
                            if (((TwoPartParameter)rightClickedItem.Tag).fileString == rightClickedItem.Text)
                                rightClickedItem.SubItems[1].Text = ((Parameter)rightClickedItem.Tag).text;
                            else
                                rightClickedItem.SubItems[1].Text = ((TwoPartParameter)rightClickedItem.Tag).text2;
                        }
                        else
                            rightClickedItem.SubItems[1].Text = ((Parameter)rightClickedItem.Tag).text;
                    }
                    rightClickedItem.SubItems[1].ForeColor = Color.Black;
                    break;

                case ParamType.CalibParam:
                    ReadCalibrationParamFromMachine(rightClickedItem.Index);
                    break;

                case ParamType.PreCompParam:
                    ReadPreCompParamFromMachine(rightClickedItem.Index);
                    break;
            }
        }

        #endregion

        //=========================Screen Update watchdog============================
        #region Screen Update and related

        private delegate void ScreenUpdateDelegate();
        /// <summary>
        /// Holds the delegate used to re-run RefreshScreen on the UI thread.
        /// </summary>
        private ScreenUpdateDelegate ScreenUpdate;

        /// <summary>
        /// Can be called from any thread. Off the UI thread it re-invokes itself through Invoke,
        /// which blocks the caller until the UI thread has run the full refresh.
        /// </summary>
        public void RefreshScreen()
        {
            if (this.InvokeRequired)
            {
                //	Since we are on a separate thread we cannot update the display
                //	so we delegate the job...
                ScreenUpdate = new ScreenUpdateDelegate(RefreshScreen);
                this.Invoke(ScreenUpdate);
                return;
            }
            Refresh_button_Click(this, new System.EventArgs());
        }

        /// <summary>
        /// Accepts anything that double.TryParse takes with NumberStyles.Any in the current
        /// culture, including thousands separators, exponents and parentheses. Null or empty text
        /// is not numeric.
        /// </summary>
        private bool IsNumeric(string str)
        {
            double dbl;
            return double.TryParse(str, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out dbl);
        }

        /// <summary>
        /// When called with this control as sender, or after the flag has been set true elsewhere,
        /// re-enables the buttons and clears the flag.
        /// </summary>
        private void Tables_DataReady(object sender, System.EventArgs e)
        {
            if (sender == this) // if sender was me
                EPROMParamsOK = true;

            if (EPROMParamsOK)
            {
                EPROMParamsOK = false;
                BaseButtonsAreEnabled(true);
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Toggles all five bottom buttons together and sets the wait cursor while they are
        /// disabled.
        /// </summary>
        private void BaseButtonsAreEnabled(bool OnOff)
        {
            if (OnOff)
            {
                Refresh_button.Enabled = true;
                Upload_button.Enabled = true;
                SaveAs_button.Enabled = true;
                Open_button.Enabled = true;
                FactoryDefaultbutton.Enabled = true;
                Cursor.Current = Cursors.Default;
            }
            else
            {
                Cursor.Current = Cursors.WaitCursor;
                Refresh_button.Enabled = false;
                Upload_button.Enabled = false;
                SaveAs_button.Enabled = false;
                Open_button.Enabled = false;
                FactoryDefaultbutton.Enabled = false;
            }
        }

        /// <summary>
        /// Replaces the baseline with clones of every visible row; the precomp baseline stays empty
        /// when that section is hidden. It must run after each rebuild from the laser, because
        /// highlight checks index the baseline with the visible row index.
        /// </summary>
        private void SynchronizeWithLaser()
        {                
            currentMachineMainParms.Clear();
            currentMachineCalibParms.Clear();
            currentMachinePreCompParms.Clear();

            for (int i = 0; i < MainParamView.Items.Count; i++)
            {
                ListViewItem matchParm = new ListViewItem();
                matchParm = (ListViewItem)MainParamView.Items[i].Clone();
                currentMachineMainParms.Items.Add(matchParm);
            }

            for (int i = 0; i < CalibrationParamView.Items.Count; i++)
            {
                ListViewItem matchParm = new ListViewItem();
                matchParm = (ListViewItem)CalibrationParamView.Items[i].Clone();
                currentMachineCalibParms.Items.Add(matchParm);
            }

            if (PrecompCalibration_groupBox.Visible)
            {
                for (int i = 0; i < PreCompView.Items.Count; i++)
                {
                    ListViewItem matchParm = new ListViewItem();
                    matchParm = (ListViewItem)PreCompView.Items[i].Clone();
                    currentMachinePreCompParms.Items.Add(matchParm);
                }
            }
        }

        /// <summary>
        /// Imports saved or default settings text into the tables without sending it. Writable main
        /// parameters are matched by label, then the calibration and precomp blocks are found by
        /// their exact header lines.
        /// </summary>
        private void UpdateTablesFromFileData(ArrayList FileParms)
        {
            // A usable text must begin with the title line that Save To File writes.
            if (FileParms.Count == 0 || !((string)FileParms[0]).Contains("Eprom data from Chameleon"))
            {
                MessageBox.Show("The EEPROM file is in an unrecognised format. Please choose another file.");
                return;
            }

            ArrayList subSection = new ArrayList();
            string mainStr = string.Empty;
            string calibStr = string.Empty;
            
            foreach (ListViewItem item in MainParamView.Items)
            {
                foreach (string step in FileParms)
                {
                    // A line matches when it contains the row's label anywhere, so when several
                    // lines match, the last one wins. The value is the second tab-separated field.
                    if (step.Contains(item.Text) && ((Parameter)item.Tag).access == AccessType.QueryCommand)
                    {
                        string[] parameter = step.Split('\t');
                        item.SubItems[1].Text = parameter[1];
                        // The baseline value is taken by the row's position, the same way the edit
                        // handlers do it.
                        MainParamView_HighlightChangedCell(item, 1, currentMachineMainParms.Items[MainParamView.Items.IndexOf(item)].SubItems[1].Text);
                        if (item.Tag is TwoPartParameter)
                        {
                            if (((TwoPartParameter)item.Tag).fileString == item.Text)
                                ((TwoPartParameter)item.Tag).text = item.SubItems[1].Text;
                            else
                                ((TwoPartParameter)item.Tag).text2 = item.SubItems[1].Text;
                        }
                        // Remembers two counts: the tuning-point count from the file, which sets
                        // how many calibration lines are read, and the laser's current count from
                        // the baseline.
                        if (((Parameter)item.Tag).fileString == "Tuning points")
                        {
                            calibStr = currentMachineMainParms.Items[MainParamView.Items.IndexOf(item)].SubItems[1].Text; 
                            mainStr = parameter[1];
                        }
                    }
                }
            }

            int pts = 0;
            try
            {
                // If the file gave no tuning-point count, pts stays 0 and the calibration import
                // receives an empty list, leaving the table unchanged.
                Int32.TryParse(mainStr, out pts);
            }
            catch
            {
                pts = Convert.ToInt32(calibStr);
            }

            // IndexOf returns -1 when the header is absent, so a start of 0 means not found. In
            // that case the list is padded with blank lines, which the calibration import skips.
            int calTabStart = FileParms.IndexOf("Point\tWavelength\tStepper\tSlit\tQS (W)\tCW (W)\tPower (mW)\tSlow PD Low\tSlow PD High\tFast PD Low\tFast PD High\tStart") + 1;
            subSection.Clear();
            for (int i = calTabStart; i < calTabStart + pts; i++)
            {
                if (calTabStart != 0 && i < FileParms.Count)
                    subSection.Add(FileParms[i]);
                else
                    subSection.Add("");
            }

            ReGenerateCalibrationParamView(subSection);

            int preCompTabStart = FileParms.IndexOf("Point\tWavelength\tGDDHi\tGDDLo\tStepHi\tStepLo\t") + 1;
            subSection.Clear();

            // Reads as many lines as the size set by the last connected refresh, 10 or 30; before
            // any such refresh the size is 0 and no lines are read.
            for (int k = preCompTabStart; k < preCompTabStart + PreCompTableSize; k++)
            {
                if (preCompTabStart != 0 && k < FileParms.Count)
                {
                    // Removes the last character of each line, which in a saved file is the
                    // trailing tab, so the split yields the six fields the precomp import expects.
                    FileParms[k] = ((string)FileParms[k]).Remove(((string)FileParms[k]).Length - 1, 1);

                    subSection.Add(FileParms[k]);
                }
                else
                    subSection.Add("");
            }
            ReGeneratePreCompView(subSection);
        }

        #endregion

        #region GUI Calls

        /// <summary>
        /// Re-spaces the columns whenever the panel size changes, and skips the precomp table while
        /// it is hidden.
        /// </summary>
        private void EEPROMControl_Resize(object sender, EventArgs e)
        {
            MainParamView_SpaceColumns();
            CalibrationParamView_SpaceColumns();
            if (PrecompCalibration_groupBox.Visible)
            {
                PreCompView_SpaceColumns();
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.PrecompCalibration_groupBox = new System.Windows.Forms.GroupBox();
            this.Open_button = new System.Windows.Forms.Button();
            this.SaveAs_button = new System.Windows.Forms.Button();
            this.Upload_button = new System.Windows.Forms.Button();
            this.Refresh_button = new System.Windows.Forms.Button();
            this.EEPROM_openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.EEPROM_saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.BaseButton_toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.FactoryDefaultbutton = new System.Windows.Forms.Button();
            this.EPROMFieldEditor = new System.Windows.Forms.TextBox();
            this.CalibrationGroupBox = new System.Windows.Forms.GroupBox();
            this.MainParamsgroupBox = new System.Windows.Forms.GroupBox();
            this.EPROMComboBoxEditor = new System.Windows.Forms.ComboBox();
            this.EPROMContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendToLaserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MainParamView = new DraveLia.MyListView();
            this.CalibrationParamView = new DraveLia.MyListView();
            this.PreCompView = new DraveLia.MyListView();
            this.PrecompCalibration_groupBox.SuspendLayout();
            this.CalibrationGroupBox.SuspendLayout();
            this.MainParamsgroupBox.SuspendLayout();
            this.EPROMContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // PrecompCalibration_groupBox
            // 
            this.PrecompCalibration_groupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.PrecompCalibration_groupBox.Controls.Add(this.PreCompView);
            this.PrecompCalibration_groupBox.Location = new System.Drawing.Point(17, 520);
            this.PrecompCalibration_groupBox.MaximumSize = new System.Drawing.Size(1200, 230);
            this.PrecompCalibration_groupBox.Name = "PrecompCalibration_groupBox";
            this.PrecompCalibration_groupBox.Size = new System.Drawing.Size(895, 230);
            this.PrecompCalibration_groupBox.TabIndex = 271;
            this.PrecompCalibration_groupBox.TabStop = false;
            this.PrecompCalibration_groupBox.Text = "PreCompensator Calibration";
            // 
            // Open_button
            // 
            this.Open_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Open_button.Location = new System.Drawing.Point(607, 769);
            this.Open_button.Name = "Open_button";
            this.Open_button.Size = new System.Drawing.Size(100, 23);
            this.Open_button.TabIndex = 275;
            this.Open_button.Text = "Open File";
            this.BaseButton_toolTip.SetToolTip(this.Open_button, "Get the screen contents from a file");
            this.Open_button.UseVisualStyleBackColor = false;
            this.Open_button.Click += new System.EventHandler(this.Open_button_Click);
            // 
            // SaveAs_button
            // 
            this.SaveAs_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SaveAs_button.Location = new System.Drawing.Point(417, 769);
            this.SaveAs_button.Name = "SaveAs_button";
            this.SaveAs_button.Size = new System.Drawing.Size(100, 23);
            this.SaveAs_button.TabIndex = 274;
            this.SaveAs_button.Text = "Save To File";
            this.BaseButton_toolTip.SetToolTip(this.SaveAs_button, "Save the screen contents to a file");
            this.SaveAs_button.UseVisualStyleBackColor = false;
            this.SaveAs_button.Click += new System.EventHandler(this.SaveAs_button_Click);
            // 
            // Upload_button
            // 
            this.Upload_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Upload_button.Location = new System.Drawing.Point(227, 769);
            this.Upload_button.Name = "Upload_button";
            this.Upload_button.Size = new System.Drawing.Size(100, 23);
            this.Upload_button.TabIndex = 273;
            this.Upload_button.Text = "Send To Laser";
            this.BaseButton_toolTip.SetToolTip(this.Upload_button, "Upload the screen contents to the laser");
            this.Upload_button.UseVisualStyleBackColor = false;
            this.Upload_button.Click += new System.EventHandler(this.Upload_button_Click);
            // 
            // Refresh_button
            // 
            this.Refresh_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Refresh_button.Location = new System.Drawing.Point(37, 769);
            this.Refresh_button.Name = "Refresh_button";
            this.Refresh_button.Size = new System.Drawing.Size(100, 23);
            this.Refresh_button.TabIndex = 272;
            this.Refresh_button.Text = "Refresh";
            this.BaseButton_toolTip.SetToolTip(this.Refresh_button, "Refresh the screen with data from laser");
            this.Refresh_button.UseVisualStyleBackColor = false;
            this.Refresh_button.Click += new System.EventHandler(this.Refresh_button_Click);
            // 
            // EEPROM_openFileDialog
            // 
            this.EEPROM_openFileDialog.FileName = "openFileDialog1";
            // 
            // FactoryDefaultbutton
            // 
            this.FactoryDefaultbutton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.FactoryDefaultbutton.Location = new System.Drawing.Point(794, 769);
            this.FactoryDefaultbutton.Name = "FactoryDefaultbutton";
            this.FactoryDefaultbutton.Size = new System.Drawing.Size(100, 23);
            this.FactoryDefaultbutton.TabIndex = 285;
            this.FactoryDefaultbutton.Text = "Factory Defaults";
            this.BaseButton_toolTip.SetToolTip(this.FactoryDefaultbutton, "Get the screen contents from Factory Default settings ");
            this.FactoryDefaultbutton.UseVisualStyleBackColor = false;
            this.FactoryDefaultbutton.Click += new System.EventHandler(this.FactoryDefaultbutton_Click);
            // 
            // EPROMFieldEditor
            // 
            this.EPROMFieldEditor.Location = new System.Drawing.Point(568, 288);
            this.EPROMFieldEditor.Name = "EPROMFieldEditor";
            this.EPROMFieldEditor.Size = new System.Drawing.Size(100, 20);
            this.EPROMFieldEditor.TabIndex = 282;
            this.EPROMFieldEditor.Visible = false;
            // 
            // CalibrationGroupBox
            // 
            this.CalibrationGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.CalibrationGroupBox.Controls.Add(this.CalibrationParamView);
            this.CalibrationGroupBox.Location = new System.Drawing.Point(17, 270);
            this.CalibrationGroupBox.MaximumSize = new System.Drawing.Size(1200, 230);
            this.CalibrationGroupBox.Name = "CalibrationGroupBox";
            this.CalibrationGroupBox.Size = new System.Drawing.Size(895, 230);
            this.CalibrationGroupBox.TabIndex = 284;
            this.CalibrationGroupBox.TabStop = false;
            this.CalibrationGroupBox.Text = "Calibration";
            // 
            // MainParamsgroupBox
            // 
            this.MainParamsgroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.MainParamsgroupBox.Controls.Add(this.MainParamView);
            this.MainParamsgroupBox.Location = new System.Drawing.Point(17, 20);
            this.MainParamsgroupBox.MaximumSize = new System.Drawing.Size(1200, 230);
            this.MainParamsgroupBox.Name = "MainParamsgroupBox";
            this.MainParamsgroupBox.Size = new System.Drawing.Size(895, 230);
            this.MainParamsgroupBox.TabIndex = 287;
            this.MainParamsgroupBox.TabStop = false;
            this.MainParamsgroupBox.Text = "Laser Parameters";
            // 
            // EPROMComboBoxEditor
            // 
            this.EPROMComboBoxEditor.FormattingEnabled = true;
            this.EPROMComboBoxEditor.Items.AddRange(new object[] {
            "Yes",
            "No"});
            this.EPROMComboBoxEditor.Location = new System.Drawing.Point(517, 256);
            this.EPROMComboBoxEditor.Name = "EPROMComboBoxEditor";
            this.EPROMComboBoxEditor.Size = new System.Drawing.Size(55, 21);
            this.EPROMComboBoxEditor.TabIndex = 288;
            this.EPROMComboBoxEditor.Visible = false;
            // 
            // EPROMContextMenuStrip
            // 
            this.EPROMContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.sendToLaserToolStripMenuItem,
            this.refreshToolStripMenuItem});
            this.EPROMContextMenuStrip.Name = "EPROMContextMenuStrip";
            this.EPROMContextMenuStrip.Size = new System.Drawing.Size(154, 92);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.pasteToolStripMenuItem.Text = "Paste";
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // sendToLaserToolStripMenuItem
            // 
            this.sendToLaserToolStripMenuItem.Name = "sendToLaserToolStripMenuItem";
            this.sendToLaserToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.sendToLaserToolStripMenuItem.Text = "Send To Laser";
            this.sendToLaserToolStripMenuItem.Click += new System.EventHandler(this.sendToLaserToolStripMenuItem_Click);
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            this.refreshToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.refreshToolStripMenuItem.Text = "Refresh";
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // MainParamView
            // 
            this.MainParamView.AllowColumnReorder = true;
            this.MainParamView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainParamView.DoubleClickActivation = false;
            this.MainParamView.FullRowSelect = true;
            this.MainParamView.GridLines = true;
            this.MainParamView.Location = new System.Drawing.Point(3, 16);
            this.MainParamView.MultiSelect = false;
            this.MainParamView.Name = "MainParamView";
            this.MainParamView.Size = new System.Drawing.Size(889, 211);
            this.MainParamView.TabIndex = 286;
            this.MainParamView.UseCompatibleStateImageBehavior = false;
            this.MainParamView.View = System.Windows.Forms.View.Details;
            this.MainParamView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MainParamView_MouseUp);
            // 
            // CalibrationParamView
            // 
            this.CalibrationParamView.AllowColumnReorder = true;
            this.CalibrationParamView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CalibrationParamView.DoubleClickActivation = false;
            this.CalibrationParamView.FullRowSelect = true;
            this.CalibrationParamView.GridLines = true;
            this.CalibrationParamView.Location = new System.Drawing.Point(3, 16);
            this.CalibrationParamView.MultiSelect = false;
            this.CalibrationParamView.Name = "CalibrationParamView";
            this.CalibrationParamView.Size = new System.Drawing.Size(889, 211);
            this.CalibrationParamView.TabIndex = 283;
            this.CalibrationParamView.UseCompatibleStateImageBehavior = false;
            this.CalibrationParamView.View = System.Windows.Forms.View.Details;
            this.CalibrationParamView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CalibrationParamView_MouseUp);
            // 
            // PreCompView
            // 
            this.PreCompView.AllowColumnReorder = true;
            this.PreCompView.AutoArrange = false;
            this.PreCompView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PreCompView.DoubleClickActivation = false;
            this.PreCompView.FullRowSelect = true;
            this.PreCompView.GridLines = true;
            this.PreCompView.Location = new System.Drawing.Point(3, 16);
            this.PreCompView.MultiSelect = false;
            this.PreCompView.Name = "PreCompView";
            this.PreCompView.Size = new System.Drawing.Size(889, 211);
            this.PreCompView.TabIndex = 0;
            this.PreCompView.UseCompatibleStateImageBehavior = false;
            this.PreCompView.View = System.Windows.Forms.View.Details;
            this.PreCompView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PreCompView_MouseUp);
            // 
            // EEPROMControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.Controls.Add(this.EPROMComboBoxEditor);
            this.Controls.Add(this.MainParamsgroupBox);
            this.Controls.Add(this.FactoryDefaultbutton);
            this.Controls.Add(this.CalibrationGroupBox);
            this.Controls.Add(this.EPROMFieldEditor);
            this.Controls.Add(this.Open_button);
            this.Controls.Add(this.SaveAs_button);
            this.Controls.Add(this.Upload_button);
            this.Controls.Add(this.Refresh_button);
            this.Controls.Add(this.PrecompCalibration_groupBox);
            this.Name = "EEPROMControl";
            this.Size = new System.Drawing.Size(933, 804);
            this.Load += new System.EventHandler(this.EEPROMControl_Load);
            this.Resize += new System.EventHandler(this.EEPROMControl_Resize);
            this.PrecompCalibration_groupBox.ResumeLayout(false);
            this.CalibrationGroupBox.ResumeLayout(false);
            this.MainParamsgroupBox.ResumeLayout(false);
            this.EPROMContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        //===============================fields=================================
        #region Fields
        private IContainer components = null;

        /// <summary>
        /// Serial interface cached at load, used for the connection check in Refresh and the
        /// wavelength-limit queries.
        /// </summary>
        private ISerial serialInt;
        /// <summary>
        /// Row under the last right click; the context menu handlers read and write it.
        /// </summary>
        private ListViewItem rightClickedItem;
        /// <summary>
        /// True once Copy has filled a buffer; cleared when the user right-clicks a different
        /// table.
        /// </summary>
        private bool copyFlag;
        /// <summary>
        /// Number of precomp rows, 10 or 30, set on a connected refresh and used to size the file
        /// import.
        /// </summary>
        private int PreCompTableSize;

        private GroupBox PrecompCalibration_groupBox;
        private Button Open_button;
        private Button SaveAs_button;
        private Button Upload_button;
        private Button Refresh_button;
        private OpenFileDialog EEPROM_openFileDialog;
        private SaveFileDialog EEPROM_saveFileDialog;
        private ToolTip BaseButton_toolTip;
        private MyListView PreCompView;
        private TextBox EPROMFieldEditor;
        private MyListView CalibrationParamView;
        private GroupBox CalibrationGroupBox;
        private Button FactoryDefaultbutton;
        private MyListView MainParamView;
        private GroupBox MainParamsgroupBox;
        private ComboBox EPROMComboBoxEditor;
        private ContextMenuStrip EPROMContextMenuStrip;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem pasteToolStripMenuItem;
        private ToolStripMenuItem sendToLaserToolStripMenuItem;
        private ToolStripMenuItem refreshToolStripMenuItem;
        
        #endregion

        #region User_defined

        #region Software version

        /// <summary>
        /// Software version compared with 7.91 for the photodiode write format, with 8.45 for the
        /// precomp table size, and with each parameter's SWVer when saving.
        /// </summary>
        public float ChameleonSWVersion;
        /// <summary>
        /// Integer view of the model: 0 is Ultra, 1 is Vision and 2 is VisionS. Setting any other
        /// number leaves the model unchanged, and reading a mask that is not one of the three
        /// returns 0.
        /// </summary>
        public int ChameleonSubModel
        {
            get
            {
                switch ((int)chameleonSubModel)
                {
                    case (int)SubModelID.Ultra:
                        return 0;
                    case (int)SubModelID.Vision:
                        return 1;
                    case (int)SubModelID.VisionS:
                        return 2;
                    default:
                        return 0;
                }
            }
            set
            {
                switch (value)
                {
                    case 0:
                        chameleonSubModel = SubModelID.Ultra;
                        break;
                    case 1:
                        chameleonSubModel = SubModelID.Vision;
                        break;
                    case 2:
                        chameleonSubModel = SubModelID.VisionS;
                        break;
                    default:
                        break;
                }
            }
        }
        public bool SlitFitted = false;
        public bool PreCompFitted = false;

        #endregion

        #region enumerators

        /// <summary>
        /// Starts as None, so the first right click of any table leaves Paste disabled.
        /// </summary>
        private EEPROMControl.ParamType lastClickedItemType = EEPROMControl.ParamType.None;
        /// <summary>
        /// Defaults to Ultra, so until a model is set the precomp section is hidden and rows for
        /// Vision models only are filtered out.
        /// </summary>
        private EEPROMControl.SubModelID chameleonSubModel = EEPROMControl.SubModelID.Ultra;

        #endregion

        #region Helper Subroutines

        /// <summary>
        /// Returns false before the native window exists, because reading Handle would create it;
        /// otherwise it tests the WS_VSCROLL bit of the style word.
        /// </summary>
        internal static bool IsVerticalScrollBarVisible(System.Windows.Forms.Control ctrl)
        {
            if (!ctrl.IsHandleCreated)
                return false;

            // Use the "Get" version of the method to retrieve the window style.
            return ((EEPROMControl.GetWindowLong(ctrl.Handle, EEPROMControl.GWL_STYLE) & EEPROMControl.WS_VSCROLL) != 0);
        }

        /// <summary>
        /// Same test for the horizontal scroll bar, using the WS_HSCROLL bit.
        /// </summary>
        internal static bool IsHorizontalScrollBarVisible(System.Windows.Forms.Control ctrl)
        {
            if (!ctrl.IsHandleCreated)
                return false;

            // Use the "Get" version of the method to retrieve the window style.
            return ((GetWindowLong(ctrl.Handle, GWL_STYLE) & WS_HSCROLL) != 0);
        }

        #endregion

        #region class Parameters

        /// <summary>
        /// One laser setting. It holds the query and command strings, display label, scale factor,
        /// minimum software version for saving, model mask, number format and access, plus the last
        /// value read, stored as text.
        /// </summary>
        public class Parameter
        {
            /// <summary>
            /// The command is kept only for QueryCommand access, so a query-only parameter has an
            /// empty command.
            /// </summary>
            public Parameter(string Querystring, string Commandstring, string filestr, int pfactor, double sw, SubModelID submodel,
                NumberType _type, AccessType _access)
            {
                this.query = Querystring;
                this.access = _access;
                if (_access == AccessType.QueryCommand)
                    this.command = Commandstring;
                else
                    this.command = string.Empty;
                this.fileString = filestr;
                this.factor = pfactor;
                this.SWVer = sw;
                this.subModel = submodel;
                this.type = _type;
            }
            /// <summary>
            /// This constructor and the next leave type and access at their zero defaults, Integer
            /// and QueryOnly.
            /// </summary>
            public Parameter(string Querystring, string filestr, int pfactor, double sw, SubModelID submodel)
            {
                this.query = Querystring;
                this.command = null;
                this.fileString = filestr;
                this.factor = pfactor;
                this.SWVer = sw;
                this.subModel = submodel;
            }
            public Parameter(string filestr, int pfactor, double sw, SubModelID submodel)
            {
                this.query = null;
                this.command = null;
                this.fileString = filestr;
                this.factor = pfactor;
                this.SWVer = sw;
                this.subModel = submodel;
            }

            /// <summary>
            /// Query string sent to read the value from the laser.
            /// </summary>
            public string query;
            public string text;
            /// <summary>
            /// Prefix to which SaveToMachine appends the formatted value to write the setting.
            /// </summary>
            public string command;
            public string fileString;
            /// <summary>
            /// Scale between the shown value and the laser's value; above 1 it switches
            /// RetrieveFromMachine to the times-100 display.
            /// </summary>
            public int factor;
            /// <summary>
            /// Minimum software version for this row to be written by Save To File.
            /// </summary>
            public double SWVer;
            public SubModelID subModel;
            public NumberType type;
            public AccessType access;

            /// <summary>
            /// Parses the given text (0 if it does not parse), divides it by factor and sends the
            /// command plus the result. Integer truncates, so 12.9 with factor 1 sends 12.
            /// FloatingPoint uses two decimals, so 75 with factor 100 sends 0.75.
            /// </summary>
            public virtual void SaveToMachine(string valueToSend)
            {
                double value = 0.0;

                try
                {
                    double.TryParse(valueToSend, out value);
                }
                catch { };
                switch (type)
                {
                    case NumberType.Integer:
                        EEPROMControl.log.iSerial.SendCommand(this.command + ((int)(value / this.factor)).ToString("D"));
                        break;
                    case NumberType.FloatingPoint:
                        EEPROMControl.log.iSerial.SendCommand(this.command + (value / this.factor).ToString("F2"));
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// Queries the laser and stores the reply as text. With a factor above 1, the reply is
            /// parsed with invariant culture, multiplied by 100 and truncated, so 0.756 shows as
            /// 75; a reply that does not parse gives 0.
            /// </summary>
            public virtual void RetrieveFromMachine()
            {
                string valueRead;
                EEPROMControl.log.iSerial.GetParam(this.query, out valueRead);
                decimal temp;
                decimal.TryParse(valueRead, System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out temp);
                if (this.factor > 1)
                    this.text = ((int)(temp * 100)).ToString();
                else
                    this.text = valueRead;
            }

            public virtual void SaveToFile(ArrayList list)
            {
                string str = this.fileString + "\t" + this.text;
                if (this.fileString == "Eprom data from Chameleon")
                    this.text += " saved on " + System.DateTime.Now.ToString();
                list.Add(text);
            }
        }

        /// <summary>
        /// A setting whose reply and command carry two values separated by a colon, each shown on
        /// its own table row with its own label.
        /// </summary>
        public class TwoPartParameter : EEPROMControl.Parameter
        {
            public string text2;
            public string fileString2;

            public TwoPartParameter(string Querystring, string Commandstring, string filestr1, string filestr2, int pfactor, double sw, SubModelID submodel,
                NumberType _type, AccessType access) : base(Querystring, Commandstring, filestr1, pfactor, sw, submodel, _type, access)
            {
                // Sets the fields the base constructor already set. The command is kept here
                // whatever the access type.
                this.query = Querystring;
                this.command = Commandstring;
                this.fileString = filestr1;
                this.fileString2 = filestr2;
                this.SWVer = sw;
                this.subModel = submodel;
            }
            /// <summary>
            /// Ignores its argument and sends the stored text and text2 as command plus high:low,
            /// each divided by factor. For example, text 512 and text2 40 give HCAL1=512:40. A
            /// value that does not parse sends 0.
            /// </summary>
            public override void SaveToMachine(string valueToSend)
            {
                double high = 0.0;
                double low = 0.0;

                try
                {
                    double.TryParse(this.text, out high);
                    double.TryParse(this.text2, out low);
                }
                catch { };
                switch (type)
                {
                    case NumberType.Integer:
                        EEPROMControl.log.iSerial.SendCommand(command + ((int)(high / this.factor)).ToString("D") + ":" + ((int)(low / this.factor)).ToString("D"));
                        break;
                    case NumberType.FloatingPoint:
                        EEPROMControl.log.iSerial.SendCommand(command + ((int)(high / this.factor)).ToString("F2") + ":" + ((int)(low / this.factor)).ToString("F2"));
                        break;
                    default:
                        break;
                }
            }
            /// <summary>
            /// Splits the reply on the colon into text and text2. With no colon, only text is
            /// updated and text2 keeps its previous value.
            /// </summary>
            public override void RetrieveFromMachine()
            {
                string valueRead;
                EEPROMControl.log.iSerial.GetParam(this.query, out valueRead);
                string[] tempStr = valueRead.Split(':');
                if (tempStr[0] != null)
                    this.text = tempStr[0].ToString();
                if (tempStr.Length > 1 && tempStr[1] != null)
                    this.text2 = tempStr[1].ToString();
            }

            /// <summary>
            /// After the base entry, adds a second line with the second label and value.
            /// </summary>
            public override void SaveToFile(ArrayList list)
            {
                base.SaveToFile(list);
                string str = this.fileString2 + "\t" + this.text2;
                list.Add(str);
            }
        }
        #endregion

        #endregion
    }  // =====end===== Chameleon EPROM Control ==================
}
