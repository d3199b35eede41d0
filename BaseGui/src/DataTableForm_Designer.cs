/*
 * Builds the form's child controls in InitializeComponent and wires the buttons, the table's
 * selection change, the live toggle and FormClosing to handlers in the other half of the class.
 * Dispose then detaches the connection and global time-selection handlers, which are held by
 * objects that outlive the form.
 */
namespace BaseGui
{
   partial class DataTableForm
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
         if( disposing && ( components != null ) )
         {
            components.Dispose();
         }
         // Removing ConnectionHandler by method group works even though another delegate instance
         // was added, because delegates compare by target and method.
         if( disposing && baseGuiForm != null )
         {
            // The main window's logger and the global notification outlive this form.
            baseGuiForm.dataLogger.connectionEvent -= ConnectionHandler;
            BaseGuiForm.GlobalNotification -= timeSelectedDelegate;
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
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof(DataTableForm) );
         this.scaleBtn = new System.Windows.Forms.Button();
         this.zoomBtn = new System.Windows.Forms.Button();
         this.dataTablePanel1 = new BaseGui.DataTableControl();
         this.searchLabel = new System.Windows.Forms.Label();
         this.exportBtn = new System.Windows.Forms.Button();
         this.realtimeCheckBox = new System.Windows.Forms.CheckBox();
         this.zoomOutBtn = new System.Windows.Forms.Button();
         this.rightBtn = new System.Windows.Forms.Button();
         this.leftBtn = new System.Windows.Forms.Button();
         this.toolTip = new System.Windows.Forms.ToolTip( this.components );
         this.SuspendLayout();
         // 
         // scaleBtn
         // 
         this.scaleBtn.Image = ( (System.Drawing.Image)( resources.GetObject( "scaleBtn.Image" ) ) );
         this.scaleBtn.Location = new System.Drawing.Point( 45, 3 );
         this.scaleBtn.Name = "scaleBtn";
         this.scaleBtn.Size = new System.Drawing.Size( 30, 30 );
         this.scaleBtn.TabIndex = 3;
         this.scaleBtn.UseVisualStyleBackColor = true;
         this.scaleBtn.Click += new System.EventHandler( this.scaleBtnClick );
         // 
         // zoomBtn
         // 
         this.zoomBtn.Image = ( (System.Drawing.Image)( resources.GetObject( "zoomBtn.Image" ) ) );
         this.zoomBtn.Location = new System.Drawing.Point( 12, 3 );
         this.zoomBtn.Name = "zoomBtn";
         this.zoomBtn.Size = new System.Drawing.Size( 30, 30 );
         this.zoomBtn.TabIndex = 2;
         this.zoomBtn.UseVisualStyleBackColor = true;
         this.zoomBtn.Click += new System.EventHandler( this.zoomBtnClick );
         // 
         // dataTablePanel1
         // 
         this.dataTablePanel1.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                     | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right ) ) );
         this.dataTablePanel1.FullRowSelect = true;
         this.dataTablePanel1.GridLines = true;
         this.dataTablePanel1.HideSelection = false;
         this.dataTablePanel1.Location = new System.Drawing.Point( 0, 39 );
         this.dataTablePanel1.Name = "dataTablePanel1";
         this.dataTablePanel1.Size = new System.Drawing.Size( 292, 227 );
         this.dataTablePanel1.TabIndex = 0;
         this.dataTablePanel1.UseCompatibleStateImageBehavior = false;
         this.dataTablePanel1.View = System.Windows.Forms.View.Details;
         this.dataTablePanel1.SelectedIndexChanged += new System.EventHandler( this.dataTablePanel1_SelectedIndexChanged );
         // 
         // searchLabel
         // 
         this.searchLabel.AutoSize = true;
         this.searchLabel.Location = new System.Drawing.Point( 255, 12 );
         this.searchLabel.Name = "searchLabel";
         this.searchLabel.Size = new System.Drawing.Size( 37, 13 );
         this.searchLabel.TabIndex = 4;
         this.searchLabel.Text = "Searching";
         // 
         // exportBtn
         // 
         this.exportBtn.Image = global::BaseGui.Properties.Resources.Excel;
         this.exportBtn.Location = new System.Drawing.Point( 78, 3 );
         this.exportBtn.Name = "exportBtn";
         this.exportBtn.Size = new System.Drawing.Size( 30, 30 );
         this.exportBtn.TabIndex = 5;
         this.toolTip.SetToolTip( this.exportBtn, "Export table" );
         this.exportBtn.UseVisualStyleBackColor = true;
         this.exportBtn.Click += new System.EventHandler( this.exportBtnClick );
         // 
         // realtimeCheckBox
         // 
         this.realtimeCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
         this.realtimeCheckBox.Image = global::BaseGui.Properties.Resources.GreenArrow;
         this.realtimeCheckBox.Location = new System.Drawing.Point( 210, 3 );
         this.realtimeCheckBox.Name = "realtimeCheckBox";
         this.realtimeCheckBox.Size = new System.Drawing.Size( 30, 30 );
         this.realtimeCheckBox.TabIndex = 11;
         this.toolTip.SetToolTip( this.realtimeCheckBox, "realtime data viewer" );
         this.realtimeCheckBox.UseVisualStyleBackColor = true;
         this.realtimeCheckBox.CheckedChanged += new System.EventHandler( this.realtimeCheckBoxCheckedChanged );
         // 
         // zoomOutBtn
         // 
         this.zoomOutBtn.Image = global::BaseGui.Properties.Resources.Zoom;
         this.zoomOutBtn.Location = new System.Drawing.Point( 177, 3 );
         this.zoomOutBtn.Name = "zoomOutBtn";
         this.zoomOutBtn.Size = new System.Drawing.Size( 30, 30 );
         this.zoomOutBtn.TabIndex = 10;
         this.toolTip.SetToolTip( this.zoomOutBtn, "zoom out" );
         this.zoomOutBtn.UseVisualStyleBackColor = true;
         this.zoomOutBtn.Click += new System.EventHandler( this.zoomOutBtnClick );
         // 
         // rightBtn
         // 
         this.rightBtn.Image = global::BaseGui.Properties.Resources.right;
         this.rightBtn.Location = new System.Drawing.Point( 144, 3 );
         this.rightBtn.Name = "rightBtn";
         this.rightBtn.Size = new System.Drawing.Size( 30, 30 );
         this.rightBtn.TabIndex = 9;
         this.toolTip.SetToolTip( this.rightBtn, "forward" );
         this.rightBtn.UseVisualStyleBackColor = true;
         this.rightBtn.Click += new System.EventHandler( this.rightBtnClick );
         // 
         // leftBtn
         // 
         this.leftBtn.Image = global::BaseGui.Properties.Resources.Left;
         this.leftBtn.Location = new System.Drawing.Point( 111, 3 );
         this.leftBtn.Name = "leftBtn";
         this.leftBtn.Size = new System.Drawing.Size( 30, 30 );
         this.leftBtn.TabIndex = 8;
         this.toolTip.SetToolTip( this.leftBtn, "back" );
         this.leftBtn.UseVisualStyleBackColor = true;
         this.leftBtn.Click += new System.EventHandler( this.leftBtnClick );
         // 
         // DataTableForm
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size( 292, 266 );
         this.Controls.Add( this.realtimeCheckBox );
         this.Controls.Add( this.zoomOutBtn );
         this.Controls.Add( this.rightBtn );
         this.Controls.Add( this.leftBtn );
         this.Controls.Add( this.exportBtn );
         this.Controls.Add( this.searchLabel );
         this.Controls.Add( this.scaleBtn );
         this.Controls.Add( this.zoomBtn );
         this.Controls.Add( this.dataTablePanel1 );
         this.DoubleBuffered = true;
         this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
         this.Name = "DataTableForm";
         this.Text = "Data";
         this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.dataTableClosing );
         this.ResumeLayout( false );
         this.PerformLayout();

      }

      #endregion

      /// <summary>
      /// This control holds the rows, the timeStamps list kept parallel to them, and the background
      /// loading state that this form checks through isLoading.
      /// </summary>
      private DataTableControl dataTablePanel1;
      private System.Windows.Forms.Button scaleBtn;
      private System.Windows.Forms.Button zoomBtn;
      private System.Windows.Forms.Label searchLabel;
      private System.Windows.Forms.Button exportBtn;
      /// <summary>
      /// A checkbox drawn as a button. It is used as a toggle that mirrors
      /// baseGuiForm.heartbeatEnabled; its image is swapped between the green and red arrows in
      /// code.
      /// </summary>
      private System.Windows.Forms.CheckBox realtimeCheckBox;
      /// <summary>
      /// rightBtn stays disabled while live mode is on, and its Enabled state is reset on every
      /// new-data notification.
      /// </summary>
      private System.Windows.Forms.Button zoomOutBtn;
      private System.Windows.Forms.Button rightBtn;
      private System.Windows.Forms.Button leftBtn;
      private System.Windows.Forms.ToolTip toolTip;
   }
}
