/*
 * Defines the dialog in which the user picks how to export the data table: copy to the clipboard,
 * save as a CSV file, or open in Excel (checked at start), plus a check box for trend charts in
 * Excel. Enter presses OK and Esc presses Cancel. The option controls are public so
 * DataTableForm.exportBtnClick can read the choice after ShowDialog returns OK.
 */
namespace BaseGui
{
   partial class DataTableExportForm
   {
      /// <summary>
      ///  Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      ///  Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
         // InitializeComponent never assigns components, so it can still be null here, and the
         // check keeps Dispose from dereferencing it.
         if( disposing && ( components != null ) )
         {
            components.Dispose();
         }
         base.Dispose( disposing );
      }

      #region Windows Form Designer generated code

      /// <summary>
      ///  Required method for Designer support - do not modify
      ///  the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof(DataTableExportForm) );
         this.okButton = new System.Windows.Forms.Button();
         this.cancelButton = new System.Windows.Forms.Button();
         this.excelRadioButton = new System.Windows.Forms.RadioButton();
         this.saveDataRadioButton = new System.Windows.Forms.RadioButton();
         this.copyDataRadioButton = new System.Windows.Forms.RadioButton();
         this.descriptionLabel = new System.Windows.Forms.Label();
         this.graphsCheckBox = new System.Windows.Forms.CheckBox();
         this.SuspendLayout();
         // 
         // cancelButton
         // 
         this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.cancelButton.Location = new System.Drawing.Point( 116, 126 );
         this.cancelButton.Name = "cancelButton";
         this.cancelButton.Size = new System.Drawing.Size( 75, 23 );
         this.cancelButton.TabIndex = 5;
         this.cancelButton.Text = "Cancel";
         this.cancelButton.UseVisualStyleBackColor = true;
         // 
         // okButton
         // 
         this.okButton.Location = new System.Drawing.Point( 35, 126 );
         this.okButton.Name = "okButton";
         this.okButton.Size = new System.Drawing.Size( 75, 23 );
         this.okButton.TabIndex = 4;
         this.okButton.Text = "OK";
         this.okButton.UseVisualStyleBackColor = true;
         this.okButton.Click += new System.EventHandler( this.okButtonClick );
         // 
         // excelRadioButton
         // 
         this.excelRadioButton.AutoSize = true;
         this.excelRadioButton.Checked = true;
         this.excelRadioButton.Location = new System.Drawing.Point( 13, 79 );
         this.excelRadioButton.Name = "excelRadioButton";
         this.excelRadioButton.Size = new System.Drawing.Size( 120, 17 );
         this.excelRadioButton.TabIndex = 3;
         this.excelRadioButton.TabStop = true;
         this.excelRadioButton.Text = "Open in Excel";
         this.excelRadioButton.UseVisualStyleBackColor = true;
         this.excelRadioButton.CheckedChanged += new System.EventHandler( this.excelRadioButtonCheckedChanged );
         // 
         // saveDataRadioButton
         // 
         this.saveDataRadioButton.AutoSize = true;
         this.saveDataRadioButton.Location = new System.Drawing.Point( 13, 56 );
         this.saveDataRadioButton.Name = "saveDataRadioButton";
         this.saveDataRadioButton.Size = new System.Drawing.Size( 111, 17 );
         this.saveDataRadioButton.TabIndex = 2;
         this.saveDataRadioButton.Text = "Save as CSV File";
         this.saveDataRadioButton.UseVisualStyleBackColor = true;
         // 
         // copyDataRadioButton
         // 
         this.copyDataRadioButton.AutoSize = true;
         this.copyDataRadioButton.Location = new System.Drawing.Point( 13, 33 );
         this.copyDataRadioButton.Name = "copyDataRadioButton";
         this.copyDataRadioButton.Size = new System.Drawing.Size( 131, 17 );
         this.copyDataRadioButton.TabIndex = 1;
         this.copyDataRadioButton.Text = "Copy to the Clipboard";
         this.copyDataRadioButton.UseVisualStyleBackColor = true;
         // 
         // descriptionLabel
         // 
         this.descriptionLabel.AutoSize = true;
         this.descriptionLabel.Location = new System.Drawing.Point( 14, 10 );
         this.descriptionLabel.Name = "descriptionLabel";
         this.descriptionLabel.Size = new System.Drawing.Size( 192, 13 );
         this.descriptionLabel.TabIndex = 0;
         this.descriptionLabel.Text = "How do you want to view this data?";
         // 
         // graphsCheckBox
         // 
         this.graphsCheckBox.AutoSize = true;
         this.graphsCheckBox.Checked = true;
         this.graphsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
         this.graphsCheckBox.Location = new System.Drawing.Point( 35, 103 );
         this.graphsCheckBox.Name = "graphsCheckBox";
         this.graphsCheckBox.Size = new System.Drawing.Size( 176, 17 );
         this.graphsCheckBox.TabIndex = 6;
         this.graphsCheckBox.Text = "Generate Trend Charts in Excel";
         this.graphsCheckBox.UseVisualStyleBackColor = true;
         // 
         // DataTableExportForm
         // 
         this.AcceptButton = this.okButton;
         this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.CancelButton = this.cancelButton;
         this.ClientSize = new System.Drawing.Size( 226, 157 );
         this.Controls.Add( this.graphsCheckBox );
         this.Controls.Add( this.cancelButton );
         this.Controls.Add( this.okButton );
         this.Controls.Add( this.excelRadioButton );
         this.Controls.Add( this.saveDataRadioButton );
         this.Controls.Add( this.copyDataRadioButton );
         this.Controls.Add( this.descriptionLabel );
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "DataTableExportForm";
         this.Text = "Choose an export option";
         this.ResumeLayout( false );
         this.PerformLayout();

      }

      #endregion

      private System.Windows.Forms.Button cancelButton;
      private System.Windows.Forms.Button okButton;
      public System.Windows.Forms.RadioButton excelRadioButton;
      public System.Windows.Forms.RadioButton saveDataRadioButton;
      public System.Windows.Forms.RadioButton copyDataRadioButton;
      private System.Windows.Forms.Label descriptionLabel;
      public System.Windows.Forms.CheckBox graphsCheckBox;
   }
}
