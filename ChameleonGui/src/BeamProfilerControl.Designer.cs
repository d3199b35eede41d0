namespace ChameleonGui
{
    partial class BeamProfilerControl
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.PresetWavelength_dataGrid = new System.Windows.Forms.DataGridView();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.XPositionGraph = new DraveLia.GraphControl();
            this.YPositionGraph = new DraveLia.GraphControl();
            this.XandYPositionLiveGraph = new DraveLia.GraphControl();
            this.UserMin_dataGridView = new System.Windows.Forms.DataGridView();
            this.UserMax_dataGridView = new System.Windows.Forms.DataGridView();
            this.Clipboard_button = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.UseCalibratedValues_checkBox = new System.Windows.Forms.CheckBox();
            this.Run_button = new System.Windows.Forms.Button();
            this.Results_textBox = new System.Windows.Forms.TextBox();
            this.GraphFullScreen_button = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.PresetWavelength_dataGrid)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UserMin_dataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UserMax_dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // PresetWavelength_dataGrid
            // 
            this.PresetWavelength_dataGrid.AllowUserToAddRows = false;
            this.PresetWavelength_dataGrid.AllowUserToDeleteRows = false;
            this.PresetWavelength_dataGrid.AllowUserToResizeColumns = false;
            this.PresetWavelength_dataGrid.AllowUserToResizeRows = false;
            this.PresetWavelength_dataGrid.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.PresetWavelength_dataGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.PresetWavelength_dataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.BottomRight;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.PresetWavelength_dataGrid.DefaultCellStyle = dataGridViewCellStyle1;
            this.PresetWavelength_dataGrid.Location = new System.Drawing.Point(6, 17);
            this.PresetWavelength_dataGrid.MaximumSize = new System.Drawing.Size(190, 196);
            this.PresetWavelength_dataGrid.MultiSelect = false;
            this.PresetWavelength_dataGrid.Name = "PresetWavelength_dataGrid";
            this.PresetWavelength_dataGrid.RowHeadersVisible = false;
            this.PresetWavelength_dataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.PresetWavelength_dataGrid.Size = new System.Drawing.Size(190, 196);
            this.PresetWavelength_dataGrid.TabIndex = 2;
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Location = new System.Drawing.Point(269, 3);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.XandYPositionLiveGraph);
            this.splitContainer1.Size = new System.Drawing.Size(666, 814);
            this.splitContainer1.SplitterDistance = 407;
            this.splitContainer1.TabIndex = 3;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.XPositionGraph);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.YPositionGraph);
            this.splitContainer2.Size = new System.Drawing.Size(662, 403);
            this.splitContainer2.SplitterDistance = 331;
            this.splitContainer2.TabIndex = 2;
            // 
            // XPositionGraph
            // 
            this.XPositionGraph.BlackBackground = true;
            this.XPositionGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.XPositionGraph.Location = new System.Drawing.Point(0, 0);
            this.XPositionGraph.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.XPositionGraph.Name = "XPositionGraph";
            this.XPositionGraph.ShowGrid = false;
            this.XPositionGraph.Size = new System.Drawing.Size(331, 403);
            this.XPositionGraph.TabIndex = 0;
            // 
            // YPositionGraph
            // 
            this.YPositionGraph.BlackBackground = true;
            this.YPositionGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.YPositionGraph.Location = new System.Drawing.Point(0, 0);
            this.YPositionGraph.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.YPositionGraph.Name = "YPositionGraph";
            this.YPositionGraph.ShowGrid = false;
            this.YPositionGraph.Size = new System.Drawing.Size(327, 403);
            this.YPositionGraph.TabIndex = 1;
            // 
            // XandYPositionLiveGraph
            // 
            this.XandYPositionLiveGraph.BlackBackground = true;
            this.XandYPositionLiveGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.XandYPositionLiveGraph.Location = new System.Drawing.Point(0, 0);
            this.XandYPositionLiveGraph.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.XandYPositionLiveGraph.Name = "XandYPositionLiveGraph";
            this.XandYPositionLiveGraph.ShowGrid = false;
            this.XandYPositionLiveGraph.Size = new System.Drawing.Size(662, 399);
            this.XandYPositionLiveGraph.TabIndex = 1;
            // 
            // UserMin_dataGridView
            // 
            this.UserMin_dataGridView.AllowUserToAddRows = false;
            this.UserMin_dataGridView.AllowUserToDeleteRows = false;
            this.UserMin_dataGridView.AllowUserToResizeColumns = false;
            this.UserMin_dataGridView.AllowUserToResizeRows = false;
            this.UserMin_dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.UserMin_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.BottomRight;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.UserMin_dataGridView.DefaultCellStyle = dataGridViewCellStyle2;
            this.UserMin_dataGridView.Location = new System.Drawing.Point(6, 219);
            this.UserMin_dataGridView.MaximumSize = new System.Drawing.Size(190, 196);
            this.UserMin_dataGridView.MultiSelect = false;
            this.UserMin_dataGridView.Name = "UserMin_dataGridView";
            this.UserMin_dataGridView.RowHeadersVisible = false;
            this.UserMin_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.UserMin_dataGridView.Size = new System.Drawing.Size(190, 196);
            this.UserMin_dataGridView.TabIndex = 9;
            // 
            // UserMax_dataGridView
            // 
            this.UserMax_dataGridView.AllowUserToAddRows = false;
            this.UserMax_dataGridView.AllowUserToDeleteRows = false;
            this.UserMax_dataGridView.AllowUserToResizeColumns = false;
            this.UserMax_dataGridView.AllowUserToResizeRows = false;
            this.UserMax_dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.UserMax_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.BottomRight;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.UserMax_dataGridView.DefaultCellStyle = dataGridViewCellStyle3;
            this.UserMax_dataGridView.Location = new System.Drawing.Point(6, 17);
            this.UserMax_dataGridView.MaximumSize = new System.Drawing.Size(190, 196);
            this.UserMax_dataGridView.MultiSelect = false;
            this.UserMax_dataGridView.Name = "UserMax_dataGridView";
            this.UserMax_dataGridView.RowHeadersVisible = false;
            this.UserMax_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.UserMax_dataGridView.Size = new System.Drawing.Size(190, 196);
            this.UserMax_dataGridView.TabIndex = 8;
            // 
            // Clipboard_button
            // 
            this.Clipboard_button.Enabled = false;
            this.Clipboard_button.Location = new System.Drawing.Point(7, 756);
            this.Clipboard_button.Name = "Clipboard_button";
            this.Clipboard_button.Size = new System.Drawing.Size(99, 23);
            this.Clipboard_button.TabIndex = 7;
            this.Clipboard_button.Text = "Copy to Clipboard";
            this.Clipboard_button.UseVisualStyleBackColor = true;
            this.Clipboard_button.Click += new System.EventHandler(this.Clipboard_button_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 475);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(66, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Results Text";
            // 
            // UseCalibratedValues_checkBox
            // 
            this.UseCalibratedValues_checkBox.AutoSize = true;
            this.UseCalibratedValues_checkBox.Location = new System.Drawing.Point(17, 431);
            this.UseCalibratedValues_checkBox.Name = "UseCalibratedValues_checkBox";
            this.UseCalibratedValues_checkBox.Size = new System.Drawing.Size(170, 17);
            this.UseCalibratedValues_checkBox.TabIndex = 5;
            this.UseCalibratedValues_checkBox.Text = "Use Calibrated Stepper Values";
            this.UseCalibratedValues_checkBox.UseVisualStyleBackColor = true;
            this.UseCalibratedValues_checkBox.CheckedChanged += new System.EventHandler(this.UseCalibratedValues_checkBox_CheckedChanged);
            // 
            // Run_button
            // 
            this.Run_button.Location = new System.Drawing.Point(203, 201);
            this.Run_button.Name = "Run_button";
            this.Run_button.Size = new System.Drawing.Size(60, 37);
            this.Run_button.TabIndex = 4;
            this.Run_button.Text = "Run";
            this.Run_button.UseVisualStyleBackColor = true;
            this.Run_button.Click += new System.EventHandler(this.Run_button_Click);
            // 
            // Results_textBox
            // 
            this.Results_textBox.Location = new System.Drawing.Point(6, 499);
            this.Results_textBox.Multiline = true;
            this.Results_textBox.Name = "Results_textBox";
            this.Results_textBox.Size = new System.Drawing.Size(257, 244);
            this.Results_textBox.TabIndex = 3;
            // 
            // GraphFullScreen_button
            // 
            this.GraphFullScreen_button.Location = new System.Drawing.Point(167, 792);
            this.GraphFullScreen_button.Name = "GraphFullScreen_button";
            this.GraphFullScreen_button.Size = new System.Drawing.Size(96, 23);
            this.GraphFullScreen_button.TabIndex = 10;
            this.GraphFullScreen_button.Text = "Fullscreen Graph";
            this.GraphFullScreen_button.UseVisualStyleBackColor = true;
            this.GraphFullScreen_button.Click += new System.EventHandler(this.GraphFullScreen_button_Click);
            // 
            // BeamProfilerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.GraphFullScreen_button);
            this.Controls.Add(this.Clipboard_button);
            this.Controls.Add(this.UserMin_dataGridView);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.UserMax_dataGridView);
            this.Controls.Add(this.Run_button);
            this.Controls.Add(this.Results_textBox);
            this.Controls.Add(this.PresetWavelength_dataGrid);
            this.Controls.Add(this.UseCalibratedValues_checkBox);
            this.Controls.Add(this.label1);
            this.Name = "BeamProfilerControl";
            this.Size = new System.Drawing.Size(940, 820);
            this.Load += new System.EventHandler(this.BeamProfilerControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.PresetWavelength_dataGrid)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.UserMin_dataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UserMax_dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DraveLia.GraphControl XPositionGraph;
        private DraveLia.GraphControl YPositionGraph;
        private System.Windows.Forms.DataGridView PresetWavelength_dataGrid;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button Run_button;
        private System.Windows.Forms.TextBox Results_textBox;
        private System.Windows.Forms.CheckBox UseCalibratedValues_checkBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button Clipboard_button;
        private System.Windows.Forms.DataGridView UserMin_dataGridView;
        private System.Windows.Forms.DataGridView UserMax_dataGridView;
        private DraveLia.GraphControl XandYPositionLiveGraph;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.Button GraphFullScreen_button;
    }
}
