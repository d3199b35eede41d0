/*
 * Manages the laser's dispersion curves over the serial link held by `logger.iSerial`: it lists
 * the named curve slots, switches the active curve, and deletes, renames, saves, restores or
 * factory-resets curves. The list box always carries MANUAL at index 0, so curve n appears at
 * index n + 1; most handlers turn a list index into a curve number by subtracting one.
 * `CurrentCurve`, `lstBoxSelection` and `prevLstBoxSelection` are shared by the selection, naming
 * and delete handlers. `refreshCurveList` rebuilds the list and state from the laser. Table edits
 * reach the graph through `PlotableDataChangeEvent` and `FillCurveTabGraphPoints`.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using IxdeTor;
using DraveLia;

namespace ChameleonGui
{
    public partial class CurvesControl : UserControl
    {
        public CurvesControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Curve slots 0 to 31 on the laser; with MANUAL at index 0 the list box holds 33 entries.
        /// </summary>
        private const byte numberOfCurves = 32;
        /// <summary>
        /// Rows per curve; the delete handler resets exactly this many table rows.
        /// </summary>
        private const byte numberOfCurvePoints = 12;

        /// <summary>
        /// Must be assigned before the control loads, or the curve list is never fetched; nearly
        /// every handler dereferences `logger.iSerial` without a null check.
        /// </summary>
        public BaseGui.DataLogger logger;

        /// <summary>
        /// Write-only: true enables the factory-reset, save-to-file and restore-from-file buttons,
        /// false disables them. New, delete and refresh stay enabled either way.
        /// </summary>
        public bool CurvesControlInServiceMode
        {
            set
            {
                if (value == true)
                {                    
                    resetCurves.Enabled = true;
                    btnSaveCurve.Enabled = true;
                    RestoreCurve_button.Enabled = true;
                }
                else
                {                   
                    resetCurves.Enabled = false;
                    btnSaveCurve.Enabled = false;
                    RestoreCurve_button.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Wires the table to the logger and labels the graph's x axis before reading curves. It
        /// then subscribes the graph redraw to table changes.
        /// </summary>
        private void CurvesControl_Load(object sender, EventArgs e)
        {
            Dispersion_curveTableControl.reference = logger;
            curveGraphPlot.xLabel = "Wavelength (nm)";
            curveGraphPlot.xLabelFormat = "g4";

            // Generate new curve list
            if (!DesignMode && logger != null)
            {
                refreshCurveList(); // Logger is not intialized in design mode
            }


            this.Dispersion_curveTableControl.PlotableDataChangeEvent += new CurveTableControl.PlotableDataChange(
                Dispersion_curveTableControl_PlotableDataChangeEvent);

        }

        /// <summary>
        /// Rebuilds the list from the laser, then selects the laser's active curve and loads that
        /// curve's rows into the table.
        /// </summary>
        private void refreshCurveList()
        {
            lstBoxCurves.Items.Clear();
            lstBoxCurves.Items.Insert(0, "MANUAL");

            string CurveName;
            int No;
            string named;

            for (byte curveNo = 0; curveNo < numberOfCurves; curveNo++)
            {
                // An empty name triggers one retry: the slot is made active so the laser fills in
                // its name, and after a one-second pause it is queried again.
                logger.iSerial.GetParam("?CURVEN:" + curveNo, out CurveName);
                if (CurveName == "")
                {
                    logger.iSerial.SendCommand("GDDCURVE=" + curveNo); //Make sure the laser fills in the curve name
                    System.Threading.Thread.Sleep(1000);
                    logger.iSerial.GetParam("?CURVEN:" + curveNo, out CurveName);
                    // The corrupt-data warning appears only if the name is still empty and the
                    // link reports it is connected.
                    if (CurveName == "" && logger.iSerial.connected == true)
                        MessageBox.Show("Curve " + curveNo + " appears to have corrupt data. This could potentially result in the loss of all Dispersion Curve data.\rPlease power cycle your Laser and re-check the Dispersion Curves");
                }

                // Curve 5 named CURVE_000005 becomes "5 CURVE_000005" at index 6.
                lstBoxCurves.Items.Insert(curveNo + 1, curveNo + " " + CurveName);
            }


            // Nothing below runs if the active-curve query fails, leaving no entry selected.
            if (logger.iSerial.GetParam("?GDDCURVE", out No))
            {
                logger.iSerial.GetParam("?GDDCURVEN", out named);
                // A BLANK active curve selects the MANUAL entry instead of its own slot; otherwise
                // curve 3 selects index 4.
                if (named == "BLANK")
                    lstBoxCurves.SetSelected(0, true);
                else
                    lstBoxCurves.SetSelected(No + 1, true);

                CurrentCurve = No;
                // The laser reports -1 for manual GDD mode. The manual slider panel replaces the
                // curve table and graph, and the spin box's current value is sent as the GDD.
                if (CurrentCurve == -1)
                {
                    Manual_label.Visible = true;
                    panelManual.Visible = true;
                    logger.iSerial.SendCommand("GDD=" + numericUpDownManual.Value);
                    groupBox5.Visible = false;
                    SendCurve_button.Visible = false;
                    curveGraphPlot.Visible = false;
                }
                // Setting the selection raises SelectedIndexChanged before this line runs, so that
                // handler still compares against the previous `lstBoxSelection`. For -1 this
                // becomes 0, the MANUAL index.
                lstBoxSelection = CurrentCurve + 1;
                Dispersion_curveTableControl.CurveNumber = CurrentCurve;
                Dispersion_curveTableControl.ForceHardwareRetrieve();
                CurveNameChecker();
            }
        }

        int prevLstBoxSelection { get; set; }	// The selection before a list box item was selected (not performed as a part of) 
        int lstBoxSelection {get; set;}			// The selection containing the currently displayed data
        int CurrentCurve { get; set; }			// The currently loaded curve on the laser


        private void btnRefreshCurve_Click(object sender, EventArgs e)
        {
            refreshCurveList();
        }
        /// <summary>
        /// Picking the entry already shown does nothing. MANUAL switches the laser to manual GDD.
        /// Any other entry makes that curve active and loads its rows.
        /// </summary>
        private void lstBoxCurves_SelectedIndexChanged(object sender, EventArgs e)
        {
            // On the early-return path this keeps the current index. Past the guard it is
            // overwritten with the previously shown entry, which a cancelled name dialog restores.
            prevLstBoxSelection = lstBoxCurves.SelectedIndex;

            if (lstBoxCurves.SelectedItem == null || lstBoxCurves.SelectedIndex == lstBoxSelection)
                return; // Do not reselect whats ever been chosen 

            prevLstBoxSelection = lstBoxSelection;
            lstBoxSelection = lstBoxCurves.SelectedIndex;
            curveGraphPlot.Visible = false;

            if ((string)lstBoxCurves.SelectedItem == "MANUAL")
            {
                Manual_label.Visible = true;
                panelManual.Visible = true;
                groupBox5.Visible = false;
                logger.iSerial.SendCommand("GDDCURVE=MANUAL");
                float value;
                logger.iSerial.GetParam("?GDDMAX", out value);
                // Maximum and Minimum are set before Value so the laser's current GDD lies inside
                // the new range when it is assigned.
                trackBarManual.Maximum = (int)value;
                numericUpDownManual.Maximum = (int)value;
                logger.iSerial.GetParam("?GDDMIN", out value);
                trackBarManual.Minimum = (int)value;
                numericUpDownManual.Minimum = (int)value;
                logger.iSerial.GetParam("?GDD", out value);
                numericUpDownManual.Value = (decimal)value;
                trackBarManual.Value = (int)value;
                return;
            }
            Manual_label.Visible = false;
            panelManual.Visible = false;
            SendCurve_button.Visible = true;
            groupBox5.Visible = true;

            CurrentCurve = lstBoxSelection - 1;     			//uP CURVE numbers are one less than the list box entries
            int selection = lstBoxSelection;
            // For a BLANK entry this opens the name dialog. A cancel re-enters this handler
            // through `SelectedIndex`, which changes `lstBoxSelection`.
            CurveNameChecker();
            // A cancelled name dialog has already selected and sent the entry shown before.
            if (lstBoxSelection != selection)
                return;

            // Runs only for a curve that keeps its selection.
            logger.iSerial.SendCommand("GDDCURVE=" + CurrentCurve);		// Change the curve numbers on the laser		
            Dispersion_curveTableControl.CurveNumber = CurrentCurve;		//Update the display on the GUI to the newly selection curve
            Dispersion_curveTableControl.ForceHardwareRetrieve();
        }

        /// <summary>
        /// ZERO and BLANK curves lock the table and send button. A BLANK curve also prompts for a
        /// name at once. Throws if nothing is selected.
        /// </summary>
        private void CurveNameChecker()
        {
            if (lstBoxCurves.SelectedItem.ToString().EndsWith("BLANK") || lstBoxCurves.SelectedItem.ToString().EndsWith("ZERO"))
            {
                Dispersion_curveTableControl.Enabled = false;
                SendCurve_button.Enabled = false;

                if (lstBoxCurves.SelectedItem.ToString().EndsWith("BLANK"))
                {
                    btnNewCurve_Click(this, new EventArgs());
                }
             }
             else
             {
                 Dispersion_curveTableControl.Enabled = true;
                 SendCurve_button.Enabled = true;
             }
         }

        /// <summary>
        /// ZERO and MANUAL cannot be deleted. After confirmation the laser deletes `CurrentCurve`
        /// and the table is cleared locally rather than re-read. The entry is then marked BLANK.
        /// </summary>
        private void btnDeleteCurve_Click(object sender, EventArgs e)
        {
            if (!lstBoxCurves.SelectedItem.ToString().EndsWith("ZERO") && !lstBoxCurves.SelectedItem.ToString().EndsWith("MANUAL"))
            {
                if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show("Confirm Deletion of Curve : " + lstBoxCurves.SelectedItem.ToString(),
                    "Confirm Curve Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                {
                    logger.iSerial.SendCommand("DELCURVE=" + CurrentCurve);
                    byte i;

                    // Each row's wavelength range is reset to 0–1080, with wavelength and GDD set
                    // to 0.
                    for (i = 0; i < numberOfCurvePoints; i++)
                    {
                        ((CurveRow)Dispersion_curveTableControl.row[i]).Wavelength_Max = 1080;
                        ((CurveRow)Dispersion_curveTableControl.row[i]).Wavelength_Min = 0;
                        ((CurveRow)Dispersion_curveTableControl.row[i]).Wavelength = (System.Decimal) 0.0;
                        ((CurveRow)Dispersion_curveTableControl.row[i]).GDD = (System.Decimal)0.0;
                    }
                    // The entry at index 6 becomes "5 BLANK", so `CurveNameChecker` will later
                    // treat it as unnamed.
                    lstBoxCurves.Items[lstBoxCurves.Items.IndexOf(lstBoxCurves.SelectedItem)] = (lstBoxCurves.Items.IndexOf(lstBoxCurves.SelectedItem) - 1).ToString() + " BLANK";
                    Dispersion_curveTableControl.Enabled = false;
                    curveGraphPlot.ClearPoints();
                    curveGraphPlot.Invalidate();
                    SendCurve_button.Visible = false;

                }
            }
        }

        /// <summary>
        /// Names a BLANK slot or renames a curve; ZERO and MANUAL are refused.
        /// </summary>
        private void btnNewCurve_Click(object sender, EventArgs e)
        {
            if (!lstBoxCurves.SelectedItem.ToString().EndsWith("ZERO") && !lstBoxCurves.SelectedItem.ToString().EndsWith("MANUAL"))
            {
                CurveNameForm newCurveForm = new CurveNameForm(); // Display the NaemSelection form
                if (newCurveForm.ShowDialog(this) == DialogResult.OK)
                {
                    // Change the curve name in the list of curves
                    int index = lstBoxCurves.Items.IndexOf(lstBoxCurves.SelectedItem);
                    // At index 4 with name "FOO" the entry becomes "3 FOO".
                    lstBoxCurves.Items[index] = (index - 1).ToString() + " " + newCurveForm.NewName;
                    // Change the name of the newly created curve on the laser
                    if (!lstBoxCurves.SelectedItem.ToString().EndsWith("BLANK"))
                    {
                        // The BLANK test sees the new text, so this runs unless the new name
                        // itself ends in BLANK. The laser is told the name, made to activate the
                        // curve, and the whole list is rebuilt.
                        logger.iSerial.SendCommand("SETCURVEN:" + CurrentCurve + "=" + newCurveForm.NewName);
                        System.Threading.Thread.Sleep(1000);
                        logger.iSerial.SendCommand("GDDCURVE=" + CurrentCurve);
                        refreshCurveList();
                        Dispersion_curveTableControl.Enabled = true;
                        SendCurve_button.Visible = true;
                        SendCurve_button.Enabled = true;
                        return;
                    }
                }
                else if (lstBoxCurves.SelectedItem.ToString().EndsWith("BLANK"))
                {
                    // A cancelled name dialog for a BLANK curve returns the list to the entry shown
                    // before, so a BLANK curve is never left selected without a name. A cancelled
                    // rename leaves the selection alone.
                    lstBoxCurves.SelectedIndex = prevLstBoxSelection;
                }
            }
        }

        /// <summary>
        /// Overwrites the selected slot from a text file whose first line is the curve name, as
        /// written by the save handler. The laser is then switched back to `CurrentCurve`.
        /// </summary>
        private void RestoreCurve_button_Click(object sender, EventArgs e)
        {
            string Line = "";

            if (!lstBoxCurves.SelectedItem.ToString().EndsWith("ZERO") && !lstBoxCurves.SelectedItem.ToString().EndsWith("MANUAL"))
            {
                // Confirm the change has been selected on purpose
                DialogResult dialogResult = MessageBox.Show("The contents of Curve " + (lstBoxCurves.SelectedIndex - 1) + " will be overwritten on the laser.\r\nDo you want to continue ?", "Overwrite curve warning",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (dialogResult == DialogResult.No)
                    return;


                OpenFileDialog ofd = new OpenFileDialog();
                DialogResult dlgresult = ofd.ShowDialog();
                if (dlgresult != DialogResult.OK) return;
                string fileName = ofd.FileName;

                //Read the curve from the file
                StreamReader InputStream = new StreamReader(fileName);
                TextReader Input = InputStream;

                // Reset file position
                InputStream.BaseStream.Position = 0;

                // Get the curve name from the file
                if (!InputStream.EndOfStream) Line = Input.ReadLine();
                // Upper-cased so the reserved-name check below ignores case.
                Line = Line.ToUpper();

                // Process only if correct curve name is present (also prevents MANUAL curve reset)
                if (Line != "BLANK" && Line != "ZERO" && Line != "MANUAL")
                {
                    //Update the uP can with the curve name
                    logger.iSerial.SendCommand("SETCURVEN:" + (lstBoxCurves.SelectedIndex - 1) + "=" + Line);
                    System.Threading.Thread.Sleep(1000);
                    logger.iSerial.SendCommand("GDDCURVE=" + (lstBoxCurves.SelectedIndex - 1));
                    // The same reader, already past the name line, is passed on, so the table
                    // reads the rest of the file.
                    Dispersion_curveTableControl.ForceFileRetrieve(Input);
                    Dispersion_curveTableControl.ForceHardwareUpdate();
                    System.Threading.Thread.Sleep(1000);
                }

                //Switch back the curve to the earlier setting
                logger.iSerial.SendCommand("GDDCURVE=" + CurrentCurve);

                //Update the earlier listbox setting
                refreshCurveList();
                // Runs after the laser is switched back and the list rebuilt, whether or not a
                // curve was loaded.
                InputStream.Close();
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Writes the name line, a tab-separated heading line, then the table's rows. MANUAL is
        /// skipped.
        /// </summary>
        private void btnSaveCurve_Click(object sender, EventArgs e)
        {
            int selection = lstBoxCurves.SelectedIndex;

            if (!lstBoxCurves.SelectedItem.ToString().EndsWith("MANUAL"))
            {
                //Save the curve to a file

                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "Text file (.txt)|*.txt";
                DialogResult dlgresult = saveFileDialog.ShowDialog();
                if (dlgresult != DialogResult.OK) return;
                string saveFileName = saveFileDialog.FileName;

                StreamWriter savefilestream = new StreamWriter(saveFileName);
                TextWriter Output = savefilestream;

                //Save the Curve Name
                string Name = lstBoxCurves.Items[lstBoxCurves.SelectedIndex].ToString();
                // A ZERO curve is saved as NAME0, which the restore handler does not reject.
                // Otherwise the slot number is stripped: "3 MYCURVE" gives "MYCURVE".
                if (lstBoxCurves.SelectedItem.ToString().EndsWith("ZERO"))
                {
                    Name = "NAME0";
                }
                else
                {
                    Name = Name.Substring(Name.IndexOf(" ") + 1);
                }
                Output.WriteLine(Name);

                //Save other Heading Fields seperated by tabs
                Output.WriteLine("Point" + "\t" + "Wavelength" + "\t" + "GDD" + "\t");

                //Save the Curve Data
                Dispersion_curveTableControl.ForceFileUpdate(Output);

                savefilestream.Close();
            }
        }

        /// <summary>
        /// After confirmation RESETCURVES is sent, and the UI thread sleeps 120 000 ms (two
        /// minutes) before asking for a power cycle.
        /// </summary>
        private void resetCurves_Click(object sender, EventArgs e)
        {
            // Confirm the laser is in service mode 
            DialogResult df = MessageBox.Show("Reloading factory defaults may take several minutes after which\rthe machine needs to be power cycled.\rDo you wish to continue?", "Reloading Factory Defaults",
                                MessageBoxButtons.YesNo);
            if (df == DialogResult.No) return;
            Cursor.Current = Cursors.WaitCursor;
            logger.iSerial.SendCommand("RESETCURVES");
            System.Threading.Thread.Sleep(120000);
            MessageBox.Show("Power cycle the Laser for the Factory settings to become effective.");
        }

        /// <summary>
        /// Plots the table's points, or hides the graph when none remain.
        /// </summary>
        private void FillCurveTabGraphPoints(double[] graphPointsx, double[] graphPointsy, String curveName)
        {
            // Trailing points with x = 0 count as unused: x = {700, 800, 900, 0, …} of length 12
            // plots 3 points. `graphPointsy` must be at least that long.
            int length = graphPointsx.Length;
            while ((length > 0) && (graphPointsx[length - 1] == 0)) length--;
            curveGraphPlot.ClearPoints();
            if (length != 0)
            {

                // Make the curve graph plot visible if it was not visible
                if (curveGraphPlot.Visible == false)
                {
                    curveGraphPlot.Visible = true;//Make visible 
                }
                List<double> xPoints_graphlist = new List<double>();
                List<double> yPoints_graphlist = new List<double>();

                for (int i = 0; i < length; i++)
                {
                    xPoints_graphlist.Add((Double)graphPointsx[i]);
                    yPoints_graphlist.Add((Double)graphPointsy[i]);
                }

                //Display the GDD Curve (using bSpline)
                curveGraphPlot.AddPoints(xPoints_graphlist, yPoints_graphlist, GraphControl.LineStyle.spline, Color.Blue, "Curve Points");
                // The x range comes from `TMin`/`TMax`; the y range is fixed at 0–60000.
                curveGraphPlot.SetArea(tMin, tMax, 0, 60000);
                curveGraphPlot.title = curveName;
                curveGraphPlot.Invalidate();
            }
            else
            {
                curveGraphPlot.Visible = false;
            }
        }
        /// <summary>
        /// Copies of the limits last passed to the table, used as the graph's x range.
        /// </summary>
        int tMax, tMin;
        public int TMax { set { Dispersion_curveTableControl.TMax = tMax = value; } }
        public int TMin { set { Dispersion_curveTableControl.TMin = tMin = value; } }
        /// <summary>
        /// Sets the same bound on the slider and spin box so their values can be copied into each
        /// other.
        /// </summary>
        public int GDDMax
        {
            set
            {
                numericUpDownManual.Maximum = trackBarManual.Maximum = value;
            }
        }
        public int GDDMin
        {
            set
            {
                numericUpDownManual.Minimum = trackBarManual.Minimum = value;
            }
        }

        /// <summary>
        /// Opens a separate, non-modal graph window with the table's current axes and the selected
        /// entry's text as title.
        /// </summary>
        private void curveGraphPlot_Click(object sender, EventArgs e)
        {
            CurveGraphForm graphForm = new CurveGraphForm();
            graphForm.FillGraphPoints(Dispersion_curveTableControl.x_axis, Dispersion_curveTableControl.y_axis
                , (string)lstBoxCurves.SelectedItem);
            graphForm.Show();
        }
        

        /// <summary>
        /// Dragging only updates the spin box. GDD goes to the laser on mouse release.
        /// </summary>
        private void trackBarManual_Scroll(object sender, EventArgs e)
        {
           numericUpDownManual.Value=trackBarManual.Value;

        }

        private void trackBarManual_MouseUp(object sender, MouseEventArgs e)
        {
            logger.iSerial.SendCommand("GDD=" + numericUpDownManual.Value);
        }

        /// <summary>
        /// GDD is sent only on mouse release over the spin box, not on keyboard edits.
        /// </summary>
        private void numericUpDownManual_MouseUp(object sender, MouseEventArgs e)
        {
           trackBarManual.Value = (int)numericUpDownManual.Value;
            logger.iSerial.SendCommand("GDD=" + numericUpDownManual.Value);
        }

        /// <summary>
        /// `ReOrderRows(1)` returning false is reported as duplicate wavelengths, and nothing is
        /// sent. Otherwise the table writes its rows to the laser.
        /// </summary>
        private void SendCurve_button_click(object sender, EventArgs e)
        {
            if (Dispersion_curveTableControl.ReOrderRows(1))
            {
                Dispersion_curveTableControl.ForceHardwareUpdate();
            }
            else
            {
                MessageBox.Show("There are duplicate wavelength values in the curve table. \rThese settings cannot be transmitted to the laser.");
                return;
            }
        }


        /// <summary>
        /// Redraws the graph whenever the table reports plottable data changed.
        /// </summary>
        void Dispersion_curveTableControl_PlotableDataChangeEvent(object sender, EventArgs e)
        {
            FillCurveTabGraphPoints(Dispersion_curveTableControl.x_axis, Dispersion_curveTableControl.y_axis, (string)lstBoxCurves.SelectedItem);
        }

        private void Dispersion_curveTableControl_Load(object sender, EventArgs e)
        {
            Dispersion_curveTableControl.RegenerateTable();
        }
    }
}
