/*
 * A Windows Forms user control base for rows that stores per-row coordinates, headings, a logger
 * reference, a scroll flag and a fixed column position. It offers virtual hardware and file
 * read/write hooks that do nothing here. DataReady raises RowDataReadyEvent to subscribers. Error
 * flag and message are static, so all rows share them.
 */
namespace IxdeTor
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.IO;
    using BaseGui;

    public class BaseRow : System.Windows.Forms.UserControl
    {
		protected const int ScrollBarWidth = 17;

		private System.ComponentModel.IContainer components = null;

		public BaseRow()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "BaseRow";
			this.ResumeLayout(false);
		}

		// Stuff relating to the generating 'rowDataReady' event 
		public event RowDataReady RowDataReadyEvent;
		public delegate void RowDataReady(object sender, EventArgs e);

		// X and Y coordinates associated with each row
		private double x_coord;
		public double X_coord 
		{
			get {return x_coord;}
			set {x_coord = value;}
		}
		private double y_coord;
		public double Y_coord 
		{
			get {return y_coord;}
			set {y_coord = value;}
		}

		/// <summary>
		/// The default is one single-space entry, so HeadingStrings yields one heading unless
		/// overridden.
		/// </summary>
		private string[] headings = new string[]{" "};
		public virtual string[] HeadingStrings {get {return headings;}}

		private BaseGui.DataLogger LoggerRef;
		public virtual BaseGui.DataLogger Logger {set {LoggerRef = value;}}

		private bool vScroll;
		public virtual bool BaseRowVScroll {set {vScroll = value;}}
        
		private int column1FixedAt = 0;
		public virtual int Column1FixedAt
		{
			get {return column1FixedAt;}
			set {column1FixedAt = value;}
		}

		//- DataReady - raises the RowDataReadyEvent
		public void DataReady()
		{
			// With no subscribers the event is null, and invoking it would throw a
			// NullReferenceException.
			if(RowDataReadyEvent != null)
				RowDataReadyEvent(this, new EventArgs());
		}

		/// <summary>
		/// The (object, EventArgs) signature lets this hook be attached directly as an event
		/// handler.
		/// </summary>
		public virtual void HardwareUpdate(object sender, EventArgs e) {}

		public virtual void FileUpdate(TextWriter writer) {}

		public virtual void HardwareRetrieve() {}

		public virtual void FileRetrieve(TextReader reader) {}	

		/// <summary>
		/// Static, so setting it through any row changes it for every row until reassigned.
		/// </summary>
		static bool errorFlag = false;
		public static bool ErrorFlag {set {errorFlag = value;} 
			get {return errorFlag;}}
		
		static string lastError;
		public static string LastError {set {lastError = value;} 
			get {return lastError;}}

		private bool dynamicUpdate = true;
		public bool DynamicUpdate {set {dynamicUpdate = value;} 
			get {return dynamicUpdate;}}
																					
		/// <summary>
		/// Assignments are discarded and the getter returns 0 in this base class.
		/// </summary>
		public virtual int RowNumber {set {} get {return 0;}}

	} // BaseRow
} // IxdeTor
