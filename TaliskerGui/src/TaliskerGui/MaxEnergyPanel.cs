/*
 * Hosts a curve table of max-energy rows with four buttons that move its contents between the
 * laser hardware, the screen and text files. On load the panel subscribes to the table's DataReady
 * event and runs a refresh. The refresh disables Open, Save As and Upload, hands the table the
 * logger, rebuilds it and requests a hardware read. The DataReady handler then re-enables those
 * buttons. Save As writes a column heading line and lets the table write its rows after it, while
 * Open lets the table read rows from the chosen file.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using BaseGui;

namespace TaliskerGui
{
	public class MaxEnergyPanel : UserControl
	{
		/// <summary>
		/// Passed to the table as its reference on every refresh, including the one run on load, so
		/// the owner must assign it before the panel loads.
		/// </summary>
		public DataLogger logger;

        /// <summary>
        /// Write-only; the value becomes the table's point count, which starts at 16 from the
        /// designer setup.
        /// </summary>
        public int FrequencyInterval
        {
            set
            {
                MaxEnergyTable.CurvePoints = value;
            }
        }

        public MaxEnergyPanel()
		{
			InitializeComponent();
		}

        private void MaxEnergyPanel_Load(object sender, EventArgs e)
        {
            // Subscribing before the first refresh means the DataReady raised by that read reaches
            // the handler that re-enables the buttons.
            MaxEnergyTable.DataReady += new IxdeTor.CurveTableControl.DataReadyEvent(MaxEnergyTable_DataReady);
            RefreshMaxEnergyTable_button_Click(this, new EventArgs());
        }

        private void MaxEnergyTable_DataReady(object sender, EventArgs e)
        {
            Open_button.Enabled = true;
            SaveAs_button.Enabled = true;
            Upload_button.Enabled = true;         
        }

		private void RefreshMaxEnergyTable_button_Click(object sender, EventArgs e)
		{
            // The three buttons stay disabled until DataReady fires, so no file or upload action
            // runs on a table that is still being filled.
            Open_button.Enabled = false;
            SaveAs_button.Enabled = false;
            Upload_button.Enabled = false;

            MaxEnergyTable.reference = logger;
            MaxEnergyTable.RegenerateTable();
            MaxEnergyTable.ForceHardwareRetrieve();
		}

		private void UploadMaxEnergyTable_button_Click(object sender, EventArgs e)
		{
            // Sends the table's current contents to the hardware; nothing here waits for or checks
            // the result.
            MaxEnergyTable.ForceHardwareUpdate();
		}

		private void SaveAsMaxEnergyTable_button_Click(object sender, EventArgs e)
		{
			ArrayList al = new ArrayList();

            DialogResult dr = MaxEnergy_saveFileDialog.ShowDialog();
            // Cancelling the dialog returns before any file is created or opened.
            if (dr != DialogResult.OK)
            {
                return;
            }

            string outfile = MaxEnergy_saveFileDialog.FileName;            
            var streamWriter = new StreamWriter(outfile);
            TextWriter tw = streamWriter;
            
            // Write a basic header.
            al.Clear();
            foreach (string s in al)
            {
                tw.WriteLine(s);
            }
            tw.WriteLine("\r");

            // Insert the column headers
            tw.WriteLine("Row  Range (KHz)  Td    Tg    Stepper  FAP Amps");

            // Let the table drop its contents into the stream
            MaxEnergyTable.ForceFileUpdate(tw);

            // Close it.
            streamWriter.Close();
        }

        private void Open_button_Click(object sender, EventArgs e)
        {
            ArrayList al = new ArrayList();

            DialogResult dr = MaxEnergy_openFileDialog.ShowDialog();
            // Cancelling returns before the table is touched, so its current rows stay as they
            // are.
            if (dr != DialogResult.OK)
            {
                return;
            }

            string infile = MaxEnergy_openFileDialog.FileName;
            var streamReader = new StreamReader(infile);
            TextReader tr = streamReader;

            al.Clear();
            while (!streamReader.EndOfStream)
            {
                string str = tr.ReadLine();
                al.Add(str);
            }

            streamReader.BaseStream.Position = 0;

            // Let the table grab the stream
            MaxEnergyTable.ForceFileRetrieve(tr);

            // Close it.
            streamReader.Close();
        }

		#region Component Designer generated code

		/// <summary>
		/// The designer container, which owns the tooltip, is disposed only when called with
		/// disposing true, not from a finalizer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
		}

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// Construct the UI-components for the Max Energy tab.
        /// </summary> 
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.Refresh_button = new System.Windows.Forms.Button();
            this.Upload_button = new System.Windows.Forms.Button();
            this.SaveAs_button = new System.Windows.Forms.Button();
            this.Open_button = new System.Windows.Forms.Button();
            this.MaxEnergy_saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.MaxEnergy_openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.MaxEnergyTable = new IxdeTor.CurveTableControl();
            this.SuspendLayout();
            // 
            // Refresh_button
            // 
            this.Refresh_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Refresh_button.Location = new System.Drawing.Point(20, 307);
            this.Refresh_button.Name = "Refresh_button";
            this.Refresh_button.Size = new System.Drawing.Size(60, 23);
            this.Refresh_button.TabIndex = 1;
            this.Refresh_button.Text = "Refresh";
            this.toolTip1.SetToolTip(this.Refresh_button, "Refresh the Table from the information stored on the Laser");
            this.Refresh_button.UseVisualStyleBackColor = true;
            this.Refresh_button.Click += new System.EventHandler(this.RefreshMaxEnergyTable_button_Click);
            // 
            // Upload_button
            // 
            this.Upload_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Upload_button.Enabled = false;
            this.Upload_button.Location = new System.Drawing.Point(105, 307);
            this.Upload_button.Name = "Upload_button";
            this.Upload_button.Size = new System.Drawing.Size(60, 23);
            this.Upload_button.TabIndex = 2;
            this.Upload_button.Text = "Upload";
            this.toolTip1.SetToolTip(this.Upload_button, "Send the contents of the Table to the Laser");
            this.Upload_button.UseVisualStyleBackColor = true;
            this.Upload_button.Click += new System.EventHandler(this.UploadMaxEnergyTable_button_Click);
            // 
            // SaveAs_button
            // 
            this.SaveAs_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SaveAs_button.Enabled = false;
            this.SaveAs_button.Location = new System.Drawing.Point(190, 307);
            this.SaveAs_button.Name = "SaveAs_button";
            this.SaveAs_button.Size = new System.Drawing.Size(60, 23);
            this.SaveAs_button.TabIndex = 3;
            this.SaveAs_button.Text = "Save As";
            this.toolTip1.SetToolTip(this.SaveAs_button, "Save the contents of the Table to a file of your choice");
            this.SaveAs_button.UseVisualStyleBackColor = true;
            this.SaveAs_button.Click += new System.EventHandler(this.SaveAsMaxEnergyTable_button_Click);
            // 
            // Open_button
            // 
            this.Open_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Open_button.Enabled = false;
            this.Open_button.Location = new System.Drawing.Point(275, 307);
            this.Open_button.Name = "Open_button";
            this.Open_button.Size = new System.Drawing.Size(60, 23);
            this.Open_button.TabIndex = 4;
            this.Open_button.Text = "Open";
            this.toolTip1.SetToolTip(this.Open_button, "Refresh the Table with the contents of a file of your choice");
            this.Open_button.UseVisualStyleBackColor = true;
            this.Open_button.Click += new System.EventHandler(this.Open_button_Click);
            // 
            // MaxEnergy_openFileDialog
            // 
            this.MaxEnergy_openFileDialog.FileName = "openFileDialog1";
            // 
            // MaxEnergyTable
            // 
            this.MaxEnergyTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.MaxEnergyTable.Column1FixedAt = 0;
            this.MaxEnergyTable.CurveNumber = 0;
            this.MaxEnergyTable.CurvePoints = 16;
            this.MaxEnergyTable.DynamicUpdate = true;
            this.MaxEnergyTable.HeadingsFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.MaxEnergyTable.Location = new System.Drawing.Point(3, 15);
            this.MaxEnergyTable.Name = "MaxEnergyTable";
            this.MaxEnergyTable.RowType = IxdeTor.CurveTableControl.RowTypeSelections.MaxEnergy;
            this.MaxEnergyTable.Size = new System.Drawing.Size(359, 273);
            this.MaxEnergyTable.TabIndex = 0;
            // 
            // MaxEnergyPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Open_button);
            this.Controls.Add(this.SaveAs_button);
            this.Controls.Add(this.Upload_button);
            this.Controls.Add(this.Refresh_button);
            this.Controls.Add(this.MaxEnergyTable);
            this.Name = "MaxEnergyPanel";
            this.Size = new System.Drawing.Size(365, 340);
            this.Load += new System.EventHandler(this.MaxEnergyPanel_Load);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Configured in InitializeComponent as a MaxEnergy-row table with 16 points and dynamic
        /// update on.
        /// </summary>
        private IxdeTor.CurveTableControl MaxEnergyTable;
        private System.Windows.Forms.Button Refresh_button;
        private System.Windows.Forms.Button Upload_button;
        private System.Windows.Forms.Button SaveAs_button;
        private System.Windows.Forms.Button Open_button;
        private System.Windows.Forms.SaveFileDialog MaxEnergy_saveFileDialog;
        private System.Windows.Forms.OpenFileDialog MaxEnergy_openFileDialog;
        private System.Windows.Forms.ToolTip toolTip1;
        #endregion
    }
}
