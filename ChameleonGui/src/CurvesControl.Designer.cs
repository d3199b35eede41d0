namespace ChameleonGui
{
    partial class CurvesControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurvesControl));
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.RestoreCurve_button = new System.Windows.Forms.Button();
            this.Manual_label = new System.Windows.Forms.Label();
            this.btnSaveCurve = new System.Windows.Forms.Button();
            this.panelManual = new System.Windows.Forms.Panel();
            this.trackBarManual = new System.Windows.Forms.TrackBar();
            this.numericUpDownManual = new System.Windows.Forms.NumericUpDown();
            this.resetCurves = new System.Windows.Forms.Button();
            this.btnRefreshCurve = new System.Windows.Forms.Button();
            this.btnDeleteCurve = new System.Windows.Forms.Button();
            this.btnNewCurve = new System.Windows.Forms.Button();
            this.lstBoxCurves = new System.Windows.Forms.ListBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.SendCurve_button = new System.Windows.Forms.Button();
            this.Dispersion_curveTableControl = new IxdeTor.CurveTableControl();
            this.curveGraphPlot = new DraveLia.GraphControl();
            this.Curves_toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox10.SuspendLayout();
            this.panelManual.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarManual)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownManual)).BeginInit();
            this.groupBox5.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox10
            // 
            this.groupBox10.Controls.Add(this.RestoreCurve_button);
            this.groupBox10.Controls.Add(this.Manual_label);
            this.groupBox10.Controls.Add(this.btnSaveCurve);
            this.groupBox10.Controls.Add(this.panelManual);
            this.groupBox10.Controls.Add(this.resetCurves);
            this.groupBox10.Controls.Add(this.btnRefreshCurve);
            this.groupBox10.Controls.Add(this.btnDeleteCurve);
            this.groupBox10.Controls.Add(this.btnNewCurve);
            this.groupBox10.Controls.Add(this.lstBoxCurves);
            this.groupBox10.Location = new System.Drawing.Point(3, 3);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new System.Drawing.Size(545, 136);
            this.groupBox10.TabIndex = 1;
            this.groupBox10.TabStop = false;
            this.groupBox10.Text = "Dispersion Curves";
            // 
            // RestoreCurve_button
            // 
            this.RestoreCurve_button.Enabled = false;
            this.RestoreCurve_button.Image = ((System.Drawing.Image)(resources.GetObject("RestoreCurve_button.Image")));
            this.RestoreCurve_button.Location = new System.Drawing.Point(80, 13);
            this.RestoreCurve_button.Name = "RestoreCurve_button";
            this.RestoreCurve_button.Size = new System.Drawing.Size(24, 23);
            this.RestoreCurve_button.TabIndex = 8;
            this.Curves_toolTip.SetToolTip(this.RestoreCurve_button, "Restore selected curve from file");
            this.RestoreCurve_button.UseVisualStyleBackColor = true;
            this.RestoreCurve_button.Click += new System.EventHandler(this.RestoreCurve_button_Click);
            // 
            // Manual_label
            // 
            this.Manual_label.AutoSize = true;
            this.Manual_label.Location = new System.Drawing.Point(185, 37);
            this.Manual_label.Name = "Manual_label";
            this.Manual_label.Size = new System.Drawing.Size(105, 13);
            this.Manual_label.TabIndex = 7;
            this.Manual_label.Text = "Manual GDD Control";
            // 
            // btnSaveCurve
            // 
            this.btnSaveCurve.Enabled = false;
            this.btnSaveCurve.Image = ((System.Drawing.Image)(resources.GetObject("btnSaveCurve.Image")));
            this.btnSaveCurve.Location = new System.Drawing.Point(105, 13);
            this.btnSaveCurve.Name = "btnSaveCurve";
            this.btnSaveCurve.Size = new System.Drawing.Size(24, 23);
            this.btnSaveCurve.TabIndex = 6;
            this.Curves_toolTip.SetToolTip(this.btnSaveCurve, "Save selected curve to file");
            this.btnSaveCurve.UseVisualStyleBackColor = true;
            this.btnSaveCurve.Click += new System.EventHandler(this.btnSaveCurve_Click);
            // 
            // panelManual
            // 
            this.panelManual.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelManual.Controls.Add(this.trackBarManual);
            this.panelManual.Controls.Add(this.numericUpDownManual);
            this.panelManual.Location = new System.Drawing.Point(188, 69);
            this.panelManual.Name = "panelManual";
            this.panelManual.Size = new System.Drawing.Size(333, 27);
            this.panelManual.TabIndex = 4;
            this.panelManual.Visible = false;
            // 
            // trackBarManual
            // 
            this.trackBarManual.AutoSize = false;
            this.trackBarManual.Location = new System.Drawing.Point(64, 3);
            this.trackBarManual.Maximum = 60000;
            this.trackBarManual.Name = "trackBarManual";
            this.trackBarManual.Size = new System.Drawing.Size(264, 18);
            this.trackBarManual.TabIndex = 1;
            this.trackBarManual.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarManual.Scroll += new System.EventHandler(this.trackBarManual_Scroll);
            this.trackBarManual.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBarManual_MouseUp);
            // 
            // numericUpDownManual
            // 
            this.numericUpDownManual.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDownManual.Location = new System.Drawing.Point(4, 2);
            this.numericUpDownManual.Maximum = new decimal(new int[] {
            60000,
            0,
            0,
            0});
            this.numericUpDownManual.Name = "numericUpDownManual";
            this.numericUpDownManual.Size = new System.Drawing.Size(54, 20);
            this.numericUpDownManual.TabIndex = 0;
            this.numericUpDownManual.MouseUp += new System.Windows.Forms.MouseEventHandler(this.numericUpDownManual_MouseUp);
            // 
            // resetCurves
            // 
            this.resetCurves.Enabled = false;
            this.resetCurves.Image = ((System.Drawing.Image)(resources.GetObject("resetCurves.Image")));
            this.resetCurves.Location = new System.Drawing.Point(130, 13);
            this.resetCurves.Name = "resetCurves";
            this.resetCurves.Size = new System.Drawing.Size(24, 23);
            this.resetCurves.TabIndex = 5;
            this.Curves_toolTip.SetToolTip(this.resetCurves, "Load factory default curves");
            this.resetCurves.UseVisualStyleBackColor = true;
            this.resetCurves.Click += new System.EventHandler(this.resetCurves_Click);
            // 
            // btnRefreshCurve
            // 
            this.btnRefreshCurve.Image = ((System.Drawing.Image)(resources.GetObject("btnRefreshCurve.Image")));
            this.btnRefreshCurve.Location = new System.Drawing.Point(55, 13);
            this.btnRefreshCurve.Name = "btnRefreshCurve";
            this.btnRefreshCurve.Size = new System.Drawing.Size(24, 23);
            this.btnRefreshCurve.TabIndex = 3;
            this.Curves_toolTip.SetToolTip(this.btnRefreshCurve, "Refresh curve list");
            this.btnRefreshCurve.UseVisualStyleBackColor = true;
            this.btnRefreshCurve.Click += new System.EventHandler(this.btnRefreshCurve_Click);
            // 
            // btnDeleteCurve
            // 
            this.btnDeleteCurve.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteCurve.Image")));
            this.btnDeleteCurve.Location = new System.Drawing.Point(30, 13);
            this.btnDeleteCurve.Name = "btnDeleteCurve";
            this.btnDeleteCurve.Size = new System.Drawing.Size(24, 23);
            this.btnDeleteCurve.TabIndex = 2;
            this.Curves_toolTip.SetToolTip(this.btnDeleteCurve, "Delete selected curve");
            this.btnDeleteCurve.UseVisualStyleBackColor = true;
            this.btnDeleteCurve.Click += new System.EventHandler(this.btnDeleteCurve_Click);
            // 
            // btnNewCurve
            // 
            this.btnNewCurve.Image = ((System.Drawing.Image)(resources.GetObject("btnNewCurve.Image")));
            this.btnNewCurve.Location = new System.Drawing.Point(5, 13);
            this.btnNewCurve.Name = "btnNewCurve";
            this.btnNewCurve.Size = new System.Drawing.Size(24, 23);
            this.btnNewCurve.TabIndex = 1;
            this.Curves_toolTip.SetToolTip(this.btnNewCurve, "Create new curve or rename existing curve");
            this.btnNewCurve.UseVisualStyleBackColor = true;
            this.btnNewCurve.Click += new System.EventHandler(this.btnNewCurve_Click);
            // 
            // lstBoxCurves
            // 
            this.lstBoxCurves.FormattingEnabled = true;
            this.lstBoxCurves.Items.AddRange(new object[] {
            "MANUAL",
            "0 ZERO",
            "1 CURVE_000001",
            "2 CURVE_000002",
            "3 CURVE_000003",
            "4 CURVE_000004",
            "5 CURVE_000005",
            "6 CURVE_000006",
            "7 CURVE_000007",
            "8 CURVE_000008",
            "9 CURVE_000009",
            "10 CURVE_000010",
            "11 CURVE_000011",
            "12 CURVE_000012",
            "13 CURVE_000013",
            "14 CURVE_000014",
            "15 CURVE_000015",
            "16 CURVE_000016",
            "17 CURVE_000017",
            "18 CURVE_000018",
            "19 CURVE_000019",
            "20 CURVE_000020",
            "21 CURVE_000021",
            "22 CURVE_000022",
            "23 CURVE_000023",
            "24 CURVE_000024",
            "25 CURVE_000025",
            "26 CURVE_000026",
            "27 CURVE_000027",
            "28 CURVE_000028",
            "29 CURVE_000029",
            "30 CURVE_000030",
            "31 CURVE_000031"});
            this.lstBoxCurves.Location = new System.Drawing.Point(6, 37);
            this.lstBoxCurves.Name = "lstBoxCurves";
            this.lstBoxCurves.Size = new System.Drawing.Size(148, 95);
            this.lstBoxCurves.TabIndex = 0;
            this.lstBoxCurves.SelectedIndexChanged += new System.EventHandler(this.lstBoxCurves_SelectedIndexChanged);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.SendCurve_button);
            this.groupBox5.Controls.Add(this.Dispersion_curveTableControl);
            this.groupBox5.Controls.Add(this.curveGraphPlot);
            this.groupBox5.Location = new System.Drawing.Point(3, 145);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(545, 288);
            this.groupBox5.TabIndex = 2;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Dispersion Curve Data Points";
            // 
            // SendCurve_button
            // 
            this.SendCurve_button.Location = new System.Drawing.Point(343, 246);
            this.SendCurve_button.Name = "SendCurve_button";
            this.SendCurve_button.Size = new System.Drawing.Size(130, 23);
            this.SendCurve_button.TabIndex = 6;
            this.SendCurve_button.Text = "Save";
            this.SendCurve_button.UseVisualStyleBackColor = true;
            this.SendCurve_button.Click += new System.EventHandler(this.SendCurve_button_click);
            // 
            // Dispersion_curveTableControl
            // 
            this.Dispersion_curveTableControl.Column1FixedAt = 25;
            this.Dispersion_curveTableControl.CurveNumber = 0;
            this.Dispersion_curveTableControl.CurvePoints = 12;
            this.Dispersion_curveTableControl.DynamicUpdate = false;
            this.Dispersion_curveTableControl.HeadingsFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.Dispersion_curveTableControl.Location = new System.Drawing.Point(10, 20);
            this.Dispersion_curveTableControl.Name = "Dispersion_curveTableControl";
            this.Dispersion_curveTableControl.RowType = default(IxdeTor.CurveTableControl.RowTypeSelections);
            this.Dispersion_curveTableControl.Size = new System.Drawing.Size(266, 262);
            this.Dispersion_curveTableControl.TabIndex = 5;
            this.Dispersion_curveTableControl.Load += new System.EventHandler(this.Dispersion_curveTableControl_Load);
            // 
            // curveGraphPlot
            // 
            this.curveGraphPlot.BlackBackground = false;
            this.curveGraphPlot.Location = new System.Drawing.Point(288, 20);
            this.curveGraphPlot.Name = "curveGraphPlot";
            this.curveGraphPlot.ShowGrid = true;
            this.curveGraphPlot.Size = new System.Drawing.Size(240, 208);
            this.curveGraphPlot.TabIndex = 3;
            this.curveGraphPlot.Load += new System.EventHandler(this.CurvesControl_Load);
            this.curveGraphPlot.Click += new System.EventHandler(this.curveGraphPlot_Click);
            // 
            // CurvesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox10);
            this.Name = "CurvesControl";
            this.Size = new System.Drawing.Size(568, 438);
            this.Load += new System.EventHandler(this.CurvesControl_Load);
            this.groupBox10.ResumeLayout(false);
            this.groupBox10.PerformLayout();
            this.panelManual.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarManual)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownManual)).EndInit();
            this.groupBox5.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.Button RestoreCurve_button;
        private System.Windows.Forms.Label Manual_label;
        private System.Windows.Forms.Button btnSaveCurve;
        private System.Windows.Forms.Panel panelManual;
        private System.Windows.Forms.TrackBar trackBarManual;
        private System.Windows.Forms.NumericUpDown numericUpDownManual;
        private System.Windows.Forms.Button resetCurves;
        private System.Windows.Forms.Button btnRefreshCurve;
        private System.Windows.Forms.Button btnDeleteCurve;
        private System.Windows.Forms.Button btnNewCurve;
        private System.Windows.Forms.ListBox lstBoxCurves;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Button SendCurve_button;
        private IxdeTor.CurveTableControl Dispersion_curveTableControl;
        private DraveLia.GraphControl curveGraphPlot;
        private System.Windows.Forms.ToolTip Curves_toolTip;
    }
}
