using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BaseGui
{
    partial class DataImportForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataImportForm));
            this.label_filesCompleted = new Label();
            this.label_filesOpened = new Label();
            this.label_filesCompleted_val = new Label();
            this.label_filesOpened_val = new Label();
            this.progressBar_filesCompleted = new ProgressBar();
            this.button_export = new Button();
            this.label_numOpened_val = new Label();
            this.label_numContained_val = new Label();
            this.label_sizeOpened_val = new Label();
            this.label_sizeContained_val = new Label();
            this.button_exportAll = new Button();
            this.checkBox_append = new CheckBox();
            this.button_removeExp = new Button();
            this.label_candidates = new Label();
            this.label_exported = new Label();
            this.label_imported = new Label();
            this.button_imported = new Button();
            this.button_importAll = new Button();
            this.button_import = new Button();
            this.textBox_filter = new TextBox();
            this.label_filter = new Label();
            this.button_removeAll = new Button();
            this.button_openList = new Button();
            this.label_numZipped = new Label();
            this.label_sizeZipped = new Label();
            this.label_numZipped_val = new Label();
            this.label_sizeZipped_val = new Label();
            this.spinnerControl = new DraveLia.SpinnerControl();
            this.listView_imported = new DraveLia.MyListView();
            this.columnHeader_param2 = new ColumnHeader();
            this.columnHeader_description2 = new ColumnHeader();
            this.listView_excluded = new DraveLia.MyListView();
            this.columnHeader_param_ex = new ColumnHeader();
            this.columnHeader_description_ex = new ColumnHeader();
            this.listView_exports = new DraveLia.MyListView();
            this.columnHeader_param = new ColumnHeader();
            this.columnHeader_description = new ColumnHeader();
            this.checkBox_timeFilter = new CheckBox();
            this.dateTimePicker_startTime = new DateTimePicker();
            this.dateTimePicker_endTime = new DateTimePicker();
            this.label_startTime = new Label();
            this.label_endTime = new Label();
            this.button_browse = new Button();
            this.checkBox_importOld = new CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.spinnerControl)).BeginInit();
            this.SuspendLayout();
            // 
            // label_filesCompleted
            // 
            this.label_filesCompleted.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.label_filesCompleted.AutoSize = true;
            this.label_filesCompleted.Location = new System.Drawing.Point(110, 223);
            this.label_filesCompleted.Name = "label_filesCompleted";
            this.label_filesCompleted.Size = new System.Drawing.Size(13, 13);
            this.label_filesCompleted.TabIndex = 4;
            this.label_filesCompleted.Text = "0";
            // 
            // label_filesOpened
            // 
            this.label_filesOpened.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.label_filesOpened.AutoSize = true;
            this.label_filesOpened.Location = new System.Drawing.Point(110, 283);
            this.label_filesOpened.Name = "label_filesOpened";
            this.label_filesOpened.Size = new System.Drawing.Size(13, 13);
            this.label_filesOpened.TabIndex = 4;
            this.label_filesOpened.Text = "0";
            // 
            // label_filesCompleted_val
            // 
            this.label_filesCompleted_val.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.label_filesCompleted_val.AutoSize = true;
            this.label_filesCompleted_val.Location = new System.Drawing.Point(12, 223);
            this.label_filesCompleted_val.Name = "label_filesCompleted_val";
            this.label_filesCompleted_val.Size = new System.Drawing.Size(58, 13);
            this.label_filesCompleted_val.TabIndex = 4;
            this.label_filesCompleted_val.Text = "Files done:";
            // 
            // label_filesOpened_val
            // 
            this.label_filesOpened_val.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.label_filesOpened_val.AutoSize = true;
            this.label_filesOpened_val.Location = new System.Drawing.Point(12, 283);
            this.label_filesOpened_val.Name = "label_filesOpened_val";
            this.label_filesOpened_val.Size = new System.Drawing.Size(78, 13);
            this.label_filesOpened_val.TabIndex = 4;
            this.label_filesOpened_val.Text = "Files unzipped:";
            // 
            // progressBar_filesCompleted
            // 
            this.progressBar_filesCompleted.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.progressBar_filesCompleted.Location = new System.Drawing.Point(406, 273);
            this.progressBar_filesCompleted.Name = "progressBar_filesCompleted";
            this.progressBar_filesCompleted.Size = new System.Drawing.Size(170, 23);
            this.progressBar_filesCompleted.TabIndex = 5;
            // 
            // button_export
            // 
            this.button_export.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.button_export.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_export.Location = new System.Drawing.Point(494, 312);
            this.button_export.Name = "button_export";
            this.button_export.Size = new System.Drawing.Size(82, 23);
            this.button_export.TabIndex = 6;
            this.button_export.Text = "Close";
            this.button_export.UseVisualStyleBackColor = true;
            this.button_export.Click += new EventHandler(this.button_cancel_Click);
            // 
            // label_numOpened_val
            // 
            this.label_numOpened_val.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.label_numOpened_val.AutoSize = true;
            this.label_numOpened_val.Location = new System.Drawing.Point(110, 303);
            this.label_numOpened_val.Name = "label_numOpened_val";
            this.label_numOpened_val.Size = new System.Drawing.Size(13, 13);
            this.label_numOpened_val.TabIndex = 4;
            this.label_numOpened_val.Text = "0";
            // 
            // label_numContained_val
            // 
            this.label_numContained_val.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.label_numContained_val.AutoSize = true;
            this.label_numContained_val.Location = new System.Drawing.Point(12, 303);
            this.label_numContained_val.Name = "label_numContained_val";
            this.label_numContained_val.Size = new System.Drawing.Size(74, 13);
            this.label_numContained_val.TabIndex = 4;
            this.label_numContained_val.Text = "Waiting/busy:";
            // 
            // label_sizeOpened_val
            // 
            this.label_sizeOpened_val.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.label_sizeOpened_val.AutoSize = true;
            this.label_sizeOpened_val.Location = new System.Drawing.Point(110, 323);
            this.label_sizeOpened_val.Name = "label_sizeOpened_val";
            this.label_sizeOpened_val.Size = new System.Drawing.Size(13, 13);
            this.label_sizeOpened_val.TabIndex = 4;
            this.label_sizeOpened_val.Text = "0";
            // 
            // label_sizeContained_val
            // 
            this.label_sizeContained_val.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.label_sizeContained_val.AutoSize = true;
            this.label_sizeContained_val.Location = new System.Drawing.Point(12, 323);
            this.label_sizeContained_val.Name = "label_sizeContained_val";
            this.label_sizeContained_val.Size = new System.Drawing.Size(87, 13);
            this.label_sizeContained_val.TabIndex = 4;
            this.label_sizeContained_val.Text = "Files remaining:";
            // 
            // button_exportAll
            // 
            this.button_exportAll.Location = new System.Drawing.Point(188, 54);
            this.button_exportAll.Name = "button_exportAll";
            this.button_exportAll.Size = new System.Drawing.Size(36, 23);
            this.button_exportAll.TabIndex = 8;
            this.button_exportAll.Text = ">>";
            this.button_exportAll.UseVisualStyleBackColor = true;
            this.button_exportAll.Click += new EventHandler(this.button_exportAll_Click);
            // 
            // checkBox_append
            // 
            this.checkBox_append.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.checkBox_append.AutoSize = true;
            this.checkBox_append.Location = new System.Drawing.Point(230, 277);
            this.checkBox_append.Name = "checkBox_append";
            this.checkBox_append.Size = new System.Drawing.Size(156, 17);
            this.checkBox_append.TabIndex = 9;
            this.checkBox_append.Text = "Overwrite/expand list file";
            this.checkBox_append.UseVisualStyleBackColor = true;
            this.checkBox_append.CheckedChanged += new EventHandler(this.checkBox_append_CheckedChanged);
            // 
            // button_removeExp
            // 
            this.button_removeExp.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.button_removeExp.Location = new System.Drawing.Point(406, 312);
            this.button_removeExp.Name = "button_removeExp";
            this.button_removeExp.Size = new System.Drawing.Size(82, 23);
            this.button_removeExp.TabIndex = 6;
            this.button_removeExp.Text = "Export";
            this.button_removeExp.UseVisualStyleBackColor = true;
            this.button_removeExp.Click += new EventHandler(this.button_export_Click);
            // 
            // label_candidates
            // 
            this.label_candidates.AutoSize = true;
            this.label_candidates.Location = new System.Drawing.Point(12, 35);
            this.label_candidates.Name = "label_candidates";
            this.label_candidates.Size = new System.Drawing.Size(99, 13);
            this.label_candidates.TabIndex = 4;
            this.label_candidates.Text = "Candidates for export/import:";
            // 
            // label_exported
            // 
            this.label_exported.AutoSize = true;
            this.label_exported.Location = new System.Drawing.Point(227, 35);
            this.label_exported.Name = "label_exported";
            this.label_exported.Size = new System.Drawing.Size(65, 13);
            this.label_exported.TabIndex = 4;
            this.label_exported.Text = "Exported:";
            // 
            // label_imported
            // 
            this.label_imported.AutoSize = true;
            this.label_imported.Location = new System.Drawing.Point(406, 35);
            this.label_imported.Name = "label_imported";
            this.label_imported.Size = new System.Drawing.Size(77, 13);
            this.label_imported.TabIndex = 4;
            this.label_imported.Text = "Imported:";
            // 
            // button_imported
            // 
            this.button_imported.Location = new System.Drawing.Point(188, 83);
            this.button_imported.Name = "button_imported";
            this.button_imported.Size = new System.Drawing.Size(36, 23);
            this.button_imported.TabIndex = 8;
            this.button_imported.Text = ">";
            this.button_imported.UseVisualStyleBackColor = true;
            this.button_imported.Click += new EventHandler(this.button_exportSelected_Click);
            // 
            // button_importAll
            // 
            this.button_importAll.Location = new System.Drawing.Point(188, 112);
            this.button_importAll.Name = "button_importAll";
            this.button_importAll.Size = new System.Drawing.Size(36, 23);
            this.button_importAll.TabIndex = 8;
            this.button_importAll.Text = "<<";
            this.button_importAll.UseVisualStyleBackColor = true;
            this.button_importAll.Click += new EventHandler(this.button_excludeAll_Click);
            // 
            // button_import
            // 
            this.button_import.Location = new System.Drawing.Point(188, 141);
            this.button_import.Name = "button_import";
            this.button_import.Size = new System.Drawing.Size(36, 23);
            this.button_import.TabIndex = 8;
            this.button_import.Text = "<";
            this.button_import.UseVisualStyleBackColor = true;
            this.button_import.Click += new EventHandler(this.button_excludeSelected_Click);
            // 
            // textBox_filter
            // 
            this.textBox_filter.Location = new System.Drawing.Point(230, 12);
            this.textBox_filter.Name = "textBox_filter";
            this.textBox_filter.Size = new System.Drawing.Size(170, 20);
            this.textBox_filter.TabIndex = 11;
            this.textBox_filter.TextChanged += new EventHandler(this.filter_TextChanged);
            // 
            // label_filter
            // 
            this.label_filter.AutoSize = true;
            this.label_filter.Location = new System.Drawing.Point(183, 15);
            this.label_filter.Name = "label_filter";
            this.label_filter.Size = new System.Drawing.Size(41, 13);
            this.label_filter.TabIndex = 10;
            this.label_filter.Text = "Filter:";
            // 
            // button_removeAll
            // 
            this.button_removeAll.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.button_removeAll.Location = new System.Drawing.Point(230, 312);
            this.button_removeAll.Name = "button_removeAll";
            this.button_removeAll.Size = new System.Drawing.Size(82, 23);
            this.button_removeAll.TabIndex = 6;
            this.button_removeAll.Text = "Open list...";
            this.button_removeAll.UseVisualStyleBackColor = true;
            this.button_removeAll.Click += new EventHandler(this.button_open_Click);
            // 
            // button_openList
            // 
            this.button_openList.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.button_openList.Location = new System.Drawing.Point(142, 312);
            this.button_openList.Name = "button_openList";
            this.button_openList.Size = new System.Drawing.Size(82, 23);
            this.button_openList.TabIndex = 6;
            this.button_openList.Text = "Save list...";
            this.button_openList.UseVisualStyleBackColor = true;
            this.button_openList.Click += new EventHandler(this.button_save_Click);
            // 
            // label_numZipped
            // 
            this.label_numZipped.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.label_numZipped.AutoSize = true;
            this.label_numZipped.Location = new System.Drawing.Point(12, 243);
            this.label_numZipped.Name = "label_numZipped";
            this.label_numZipped.Size = new System.Drawing.Size(56, 13);
            this.label_numZipped.TabIndex = 4;
            this.label_numZipped.Text = "File count:";
            // 
            // label_sizeZipped
            // 
            this.label_sizeZipped.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.label_sizeZipped.AutoSize = true;
            this.label_sizeZipped.Location = new System.Drawing.Point(110, 243);
            this.label_sizeZipped.Name = "label_sizeZipped";
            this.label_sizeZipped.Size = new System.Drawing.Size(13, 13);
            this.label_sizeZipped.TabIndex = 4;
            this.label_sizeZipped.Text = "0";
            // 
            // label_numZipped_val
            // 
            this.label_numZipped_val.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.label_numZipped_val.AutoSize = true;
            this.label_numZipped_val.Location = new System.Drawing.Point(110, 263);
            this.label_numZipped_val.Name = "label_numZipped_val";
            this.label_numZipped_val.Size = new System.Drawing.Size(13, 13);
            this.label_numZipped_val.TabIndex = 4;
            this.label_numZipped_val.Text = "0";
            // 
            // label_sizeZipped_val
            // 
            this.label_sizeZipped_val.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.label_sizeZipped_val.AutoSize = true;
            this.label_sizeZipped_val.Location = new System.Drawing.Point(12, 263);
            this.label_sizeZipped_val.Name = "label_sizeZipped_val";
            this.label_sizeZipped_val.Size = new System.Drawing.Size(62, 13);
            this.label_sizeZipped_val.TabIndex = 4;
            this.label_sizeZipped_val.Text = "File bytes:";
            // 
            // spinnerControl
            //
            this.spinnerControl.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            ((System.Windows.Forms.PictureBox)(this.spinnerControl)).Image = ((System.Drawing.Image)(resources.GetObject("spinnerControl.Image")));
            this.spinnerControl.Location = new System.Drawing.Point(544, 12);
            this.spinnerControl.Name = "spinnerControl";
            this.spinnerControl.Size = new System.Drawing.Size(32, 32);
            ((System.Windows.Forms.PictureBox)(this.spinnerControl)).TabIndex = 12;
            ((System.Windows.Forms.PictureBox)(this.spinnerControl)).TabStop = false;
            // 
            // listView_imported
            // 
            this.listView_imported.AllowColumnReorder = true;
            this.listView_imported.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)));
            this.listView_imported.Columns.AddRange(new ColumnHeader[] { this.columnHeader_param2, this.columnHeader_description2});
            this.listView_imported.DoubleClickActivation = false;
            this.listView_imported.FullRowSelect = true;
            this.listView_imported.HideSelection = false;
            this.listView_imported.Location = new System.Drawing.Point(406, 54);
            this.listView_imported.Name = "listView_imported";
            this.listView_imported.Size = new System.Drawing.Size(170, 161);
            this.listView_imported.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listView_imported.TabIndex = 7;
            this.listView_imported.UseCompatibleStateImageBehavior = false;
            this.listView_imported.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader_param2
            // 
            this.columnHeader_param2.Text = "param";
            // 
            // columnHeader_description2
            //
            this.columnHeader_description2.Text = "description";
            // 
            // listView_excluded
            // 
            this.listView_excluded.AllowColumnReorder = true;
            this.listView_excluded.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)));
            this.listView_excluded.Columns.AddRange(new ColumnHeader[] { this.columnHeader_param_ex, this.columnHeader_description_ex});
            this.listView_excluded.DoubleClickActivation = false;
            this.listView_excluded.FullRowSelect = true;
            this.listView_excluded.HideSelection = false;
            this.listView_excluded.Location = new System.Drawing.Point(12, 54);
            this.listView_excluded.Name = "listView_excluded";
            this.listView_excluded.Size = new System.Drawing.Size(170, 161);
            this.listView_excluded.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listView_excluded.TabIndex = 7;
            this.listView_excluded.UseCompatibleStateImageBehavior = false;
            this.listView_excluded.View = System.Windows.Forms.View.Details;
            this.listView_excluded.MouseDoubleClick += new MouseEventHandler(this.listView_excluded_MouseDoubleClick);
            // 
            // columnHeader_param_ex
            // 
            this.columnHeader_param_ex.Text = "param";
            // 
            // columnHeader_description_ex
            //
            this.columnHeader_description_ex.Text = "description";
            // 
            // listView_exports
            // 
            this.listView_exports.AllowColumnReorder = true;
            this.listView_exports.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)));
            this.listView_exports.Columns.AddRange(new ColumnHeader[] { this.columnHeader_param, this.columnHeader_description});
            this.listView_exports.DoubleClickActivation = false;
            this.listView_exports.FullRowSelect = true;
            this.listView_exports.HideSelection = false;
            this.listView_exports.Location = new System.Drawing.Point(230, 54);
            this.listView_exports.Name = "listView_exports";
            this.listView_exports.Size = new System.Drawing.Size(170, 161);
            this.listView_exports.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listView_exports.TabIndex = 7;
            this.listView_exports.UseCompatibleStateImageBehavior = false;
            this.listView_exports.View = System.Windows.Forms.View.Details;
            this.listView_exports.MouseDoubleClick += new MouseEventHandler(this.listView_exports_MouseDoubleClick);
            // 
            // columnHeader_param
            // 
            this.columnHeader_param.Text = "param";
            // 
            // columnHeader_description
            //
            this.columnHeader_description.Text = "description";
            // 
            // checkBox_timeFilter
            // 
            this.checkBox_timeFilter.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.checkBox_timeFilter.AutoSize = true;
            this.checkBox_timeFilter.Enabled = false;
            this.checkBox_timeFilter.Location = new System.Drawing.Point(230, 222);
            this.checkBox_timeFilter.Name = "checkBox_timeFilter";
            this.checkBox_timeFilter.Size = new System.Drawing.Size(151, 17);
            this.checkBox_timeFilter.TabIndex = 13;
            this.checkBox_timeFilter.Text = "Only include data from...";
            this.checkBox_timeFilter.UseVisualStyleBackColor = true;
            this.checkBox_timeFilter.CheckedChanged += new EventHandler(this.checkBox_timeFilter_CheckedChanged);
            // 
            // dateTimePicker_startTime
            //
            this.dateTimePicker_startTime.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.dateTimePicker_startTime.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dateTimePicker_startTime.Enabled = false;
            this.dateTimePicker_startTime.Format = DateTimePickerFormat.Custom;
            this.dateTimePicker_startTime.Location = new System.Drawing.Point(439, 221);
            this.dateTimePicker_startTime.Name = "dateTimePicker_startTime";
            this.dateTimePicker_startTime.Size = new System.Drawing.Size(137, 20);
            this.dateTimePicker_startTime.TabIndex = 14;
            // 
            // dateTimePicker_endTime
            //
            this.dateTimePicker_endTime.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.dateTimePicker_endTime.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dateTimePicker_endTime.Enabled = false;
            this.dateTimePicker_endTime.Format = DateTimePickerFormat.Custom;
            this.dateTimePicker_endTime.Location = new System.Drawing.Point(439, 247);
            this.dateTimePicker_endTime.Name = "dateTimePicker_endTime";
            this.dateTimePicker_endTime.Size = new System.Drawing.Size(137, 20);
            this.dateTimePicker_endTime.TabIndex = 15;
            // 
            // label_startTime
            // 
            this.label_startTime.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.label_startTime.AutoSize = true;
            this.label_startTime.Enabled = false;
            this.label_startTime.Location = new System.Drawing.Point(403, 223);
            this.label_startTime.Name = "label_startTime";
            this.label_startTime.Size = new System.Drawing.Size(30, 13);
            this.label_startTime.TabIndex = 4;
            this.label_startTime.Text = "Since:";
            // 
            // label_endTime
            // 
            this.label_endTime.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.label_endTime.AutoSize = true;
            this.label_endTime.Enabled = false;
            this.label_endTime.Location = new System.Drawing.Point(403, 250);
            this.label_endTime.Name = "label_endTime";
            this.label_endTime.Size = new System.Drawing.Size(20, 13);
            this.label_endTime.TabIndex = 4;
            this.label_endTime.Text = "Until:";
            // 
            // button_browse
            //
            this.button_browse.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.button_browse.Location = new System.Drawing.Point(318, 312);
            this.button_browse.Name = "button_browse";
            this.button_browse.Size = new System.Drawing.Size(82, 23);
            this.button_browse.TabIndex = 6;
            this.button_browse.Text = "Set Password...";
            this.button_browse.UseVisualStyleBackColor = true;
            this.button_browse.Click += new EventHandler(this.button_passwd_Click);
            // 
            // checkBox_importOld
            //
            this.checkBox_importOld.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.checkBox_importOld.AutoSize = true;
            this.checkBox_importOld.Location = new System.Drawing.Point(230, 249);
            this.checkBox_importOld.Name = "checkBox_importOld";
            this.checkBox_importOld.Size = new System.Drawing.Size(135, 17);
            this.checkBox_importOld.TabIndex = 9;
            this.checkBox_importOld.Text = "Import older .base path";
            this.checkBox_importOld.UseVisualStyleBackColor = true;
            this.checkBox_importOld.CheckedChanged += new EventHandler(this.checkBox_importOld_CheckedChanged);
            // 
            // DataImportForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.button_export;
            this.ClientSize = new System.Drawing.Size(585, 347);
            this.Controls.Add(this.dateTimePicker_endTime);
            this.Controls.Add(this.dateTimePicker_startTime);
            this.Controls.Add(this.checkBox_timeFilter);
            this.Controls.Add(this.spinnerControl);
            this.Controls.Add(this.textBox_filter);
            this.Controls.Add(this.label_filter);
            this.Controls.Add(this.checkBox_importOld);
            this.Controls.Add(this.checkBox_append);
            this.Controls.Add(this.button_import);
            this.Controls.Add(this.button_importAll);
            this.Controls.Add(this.button_imported);
            this.Controls.Add(this.button_exportAll);
            this.Controls.Add(this.listView_imported);
            this.Controls.Add(this.listView_excluded);
            this.Controls.Add(this.listView_exports);
            this.Controls.Add(this.button_browse);
            this.Controls.Add(this.button_openList);
            this.Controls.Add(this.button_removeAll);
            this.Controls.Add(this.button_removeExp);
            this.Controls.Add(this.button_export);
            this.Controls.Add(this.progressBar_filesCompleted);
            this.Controls.Add(this.label_sizeContained_val);
            this.Controls.Add(this.label_numContained_val);
            this.Controls.Add(this.label_filesOpened_val);
            this.Controls.Add(this.label_sizeOpened_val);
            this.Controls.Add(this.label_numOpened_val);
            this.Controls.Add(this.label_filesOpened);
            this.Controls.Add(this.label_imported);
            this.Controls.Add(this.label_exported);
            this.Controls.Add(this.label_candidates);
            this.Controls.Add(this.label_sizeZipped_val);
            this.Controls.Add(this.label_numZipped);
            this.Controls.Add(this.label_numZipped_val);
            this.Controls.Add(this.label_endTime);
            this.Controls.Add(this.label_startTime);
            this.Controls.Add(this.label_filesCompleted_val);
            this.Controls.Add(this.label_sizeZipped);
            this.Controls.Add(this.label_filesCompleted);
            MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(601, 385);
            this.Name = "DataImportForm";
            this.Text = "Export and Import";
            this.FormClosing += new FormClosingEventHandler(this.DataImportForm_FormClosing);
            this.Shown += new EventHandler(this.DataImportForm_Shown);
            this.Resize += new EventHandler(this.DataImportForm_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.spinnerControl)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Label label_filesCompleted;
        private Label label_filesCompleted_val;
        private Label label_filesOpened;
        private Label label_filesOpened_val;
        private ProgressBar progressBar_filesCompleted;
        private Button button_export;
        private Label label_numOpened_val;
        private Label label_numContained_val;
        private Label label_sizeOpened_val;
        private Label label_sizeContained_val;
        private Button button_exportAll;
        private DraveLia.MyListView listView_exports;
        private ColumnHeader columnHeader_param;
        private ColumnHeader columnHeader_description;
        private DraveLia.MyListView listView_imported;
        private ColumnHeader columnHeader_param2;
        private ColumnHeader columnHeader_description2;
        private CheckBox checkBox_append;
        private Button button_removeExp;
        private Label label_candidates;
        private Label label_exported;
        private Label label_imported;
        private Button button_imported;
        private Button button_importAll;
        private Button button_import;
        private TextBox textBox_filter;
        private Label label_filter;
        private Button button_removeAll;
        private Button button_openList;
        private Label label_numZipped;
        private Label label_sizeZipped;
        private Label label_numZipped_val;
        private Label label_sizeZipped_val;
        private DraveLia.SpinnerControl spinnerControl;
        private DraveLia.MyListView listView_excluded;
        private ColumnHeader columnHeader_param_ex;
        private ColumnHeader columnHeader_description_ex;
        private CheckBox checkBox_timeFilter;
        private DateTimePicker dateTimePicker_startTime;
        private DateTimePicker dateTimePicker_endTime;
        private Label label_startTime;
        private Label label_endTime;
        private Button button_browse;
        private CheckBox checkBox_importOld;
    }
}
