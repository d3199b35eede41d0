/*
 * Shows logged data rows for a time window whose start (LaserTime) and end (lastDataTime) live on
 * the shared baseGuiForm. The form subscribes to the data logger's new-data and connection events
 * and to the static GlobalNotification, and Invokes any callback that arrives off the UI thread.
 * In real-time mode (heartbeatEnabled) each incoming sample is appended as a row. A null sample, a
 * newly opened connection or a navigation button instead leads to UpdateForm, which starts a
 * background reload in the table control; OnThreadDone then clears the status text and finishes
 * any close that was deferred. Row selection is kept in step with other views through
 * NotifyStatusChanged and TimeSelectedHandler, with two flags that stop each side echoing the
 * other.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;

namespace BaseGui
{
   [ComVisible( false )]
   public partial class DataTableForm : GuiChildForm
   {
      /// <summary>
      /// Kept in a field so dataTableClosing can remove this handler from newDataEvent.
      /// </summary>
      private DataLogger.NewDataDelegate newDataDelegate;
      private BaseGuiForm.DataChangedHandler timeSelectedDelegate;
      private DataTableControl.ThreadDoneDelegate threadDoneDelegate;

      /// <summary>
      /// Set when a close is cancelled because a load is running; OnThreadDone checks it and closes
      /// the form once the load ends.
      /// </summary>
      private bool closing = false;
      /// <summary>
      /// True only while this form broadcasts its own row selection, so that a notification coming
      /// back to TimeSelectedHandler during that call is ignored.
      /// </summary>
      private bool scrolling = false;
      /// <summary>
      /// True while a selection from elsewhere is being applied, so the resulting
      /// SelectedIndexChanged events are not broadcast again.
      /// </summary>
      private bool timeSelectFromTrend = false;

      public DataTableForm( BaseGuiForm baseGuiForm )
         : base( baseGuiForm )
      {
         InitializeComponent();
         dataTablePanel1.baseGuiForm = baseGuiForm;
         ShowSearching( "" );
         UpdateFormTitle();
         realtimeCheckBox.Checked = baseGuiForm.heartbeatEnabled;

         rightBtn.Enabled = !baseGuiForm.heartbeatEnabled;

         if( realtimeCheckBox.Checked )
         {
            realtimeCheckBox.Image = Properties.Resources.GreenArrow;
         }
         else
         {
            realtimeCheckBox.Image = Properties.Resources.RedArrow;
         }

         // Register for callbacks about new data
         OnNewData( null );
         newDataDelegate = new DataLogger.NewDataDelegate( OnNewData );
         baseGuiForm.dataLogger.newDataEvent += newDataDelegate;
         baseGuiForm.dataLogger.connectionEvent += new DataLogger.ConnectionDelegate( ConnectionHandler );

         // Register with the GuiForm to receive callbacks when other parts of the GUI
         // Want to be highlighting specific timestamps/data
         timeSelectedDelegate = new BaseGuiForm.DataChangedHandler( TimeSelectedHandler );
         BaseGuiForm.GlobalNotification += timeSelectedDelegate;

         // Register with table to be able to receive table update notifications.
         threadDoneDelegate = new DataTableControl.ThreadDoneDelegate( OnThreadDone );
         dataTablePanel1.threadDoneEvent += threadDoneDelegate;
      }

      private void UpdateFormTitle()
      {
         if( baseGuiForm.dataLogger.serialNumber.Contains( "Hardware" ) )
         {
            this.Text = "Live Data";
         }
         else
         {
            this.Text = "Live Data for " + baseGuiForm.dataLogger.serialNumber;
         }
      }

      /// <summary>
      /// Takes either a live sample, which is appended as a row, or null, which means the window or
      /// parameters may have changed and triggers a reload; afterwards it re-syncs the real-time
      /// check box with heartbeatEnabled.
      /// </summary>
      public void OnNewData( LogDataList paramsList )
      {
         // Events can still arrive after the form is gone, so disposed controls must not be
         // touched.
         if( IsDisposed ) return;

         if( InvokeRequired )
         {
            DataLogger.NewDataDelegate del = new DataLogger.NewDataDelegate( OnNewData );
            Invoke( del, new object[] { paramsList } );
            return;
         }

         // Assume anything that comes through here is new data
         if( paramsList != null )
         {
            // While a background load is running, a live sample is dropped rather than mixed into
            // the rows being loaded.
            if( !dataTablePanel1.isLoading )
            {
               UpdateWithNewData( paramsList );
            }
         }
         else // no data, possibly changed the viewable parameters
         {
            UpdateForm();
         }

         realtimeCheckBox.Checked = baseGuiForm.heartbeatEnabled;
         rightBtn.Enabled = !baseGuiForm.heartbeatEnabled;
         if( realtimeCheckBox.Checked )
         {
            realtimeCheckBox.Image = Properties.Resources.GreenArrow;
         }
         else
         {
            realtimeCheckBox.Image = Properties.Resources.RedArrow;
         }
      }

      /// <summary>
      /// Copies the current system and time window into the table control first, so that both an
      /// immediate read and a pending one use current values.
      /// </summary>
      private void UpdateForm()
      {
         dataTablePanel1.systemID = baseGuiForm.dataLogger.systemID;
         dataTablePanel1.viewDataFrom = baseGuiForm.LaserTime;
         dataTablePanel1.viewDataTo = baseGuiForm.lastDataTime;
         dataTablePanel1.viewNewData = baseGuiForm.heartbeatEnabled;
         if( !dataTablePanel1.isLoading )
         {
            // No product or a systemID of -1 means no logger is connected, so there is nothing to
            // query.
            if( baseGuiForm.dataLogger.productID == SqlCeWrapper.Products.Null || baseGuiForm.dataLogger.systemID == -1 )
            {
               return; // nothing to show
            }
            // Columns are built only once; ConnectionHandler clears them when a new connection
            // opens so the new system's parameters get fresh columns.
            if( dataTablePanel1.Columns.Count == 0 )
            {
               dataTablePanel1.BuildColumns( baseGuiForm.dataLogger.paramsList );
            }
            ShowSearching( "Searching..." ); // If new data comes it, it will get overwritten
            dataTablePanel1.ReadFromDatabase();
         }
         else
         {
            // A read is already running, so the control is flagged to reload rather than starting
            // a second read.
            dataTablePanel1.reloadPending = true;
         }
      }

      // After the background thread has finished updating the data table,
      // clear the status text and close the form if a close was requested.
      private void OnThreadDone()
      {
         string text = "";
         ShowSearching( text );
         // Both calls above marshal to the UI thread themselves, so this works from whichever
         // thread raises threadDoneEvent.
         if( closing )
         {
            CloseIfNotClosed();
         }
      }

      private void ConnectionHandler( bool opening, string serialNumber, int systemID )
      {
         if( IsDisposed )
         {
            return;
         }

         if( InvokeRequired )
         {
            DataLogger.ConnectionDelegate del = new DataLogger.ConnectionDelegate( ConnectionHandler );
            Invoke( del, new object[] { opening, serialNumber, systemID } );
            return;
         }

         // On open, the old system's rows and columns are discarded before reloading. On close,
         // only dataReady is cleared, the same flag dataTableClosing clears to stop a running
         // load.
         if( opening )
         {
            dataTablePanel1.ClearItems();
            dataTablePanel1.Columns.Clear();
            UpdateForm();
         }
         else
         {
            dataTablePanel1.dataReady = false;
            // nothing to do until connection is opened
         }
      }

      /// <summary>
      /// Matches ShowSearching's signature so the method can re-invoke itself on the UI thread.
      /// </summary>
      private delegate void StatusTextDelegate( string text );
      private void ShowSearching( string text )
      {
         if( IsDisposed )
         {
            return;
         }

         if( this.InvokeRequired )
         {
            StatusTextDelegate del = new StatusTextDelegate( ShowSearching );
            Invoke( del, new object[] { text } );
            return;
         }

         searchLabel.Text = text;
      }

      private void CloseIfNotClosed()
      {
         if( IsDisposed )
         {
            return;
         }

         if( InvokeRequired )
         {
            GuiChildForm.CloseDelegate del = new GuiChildForm.CloseDelegate( CloseIfNotClosed );
            Invoke( del );
            return;
         }
         // Close raises FormClosing again and runs dataTableClosing; if isLoading is still true,
         // the close is cancelled once more.
         dataTablePanel1.ClearItems();
         Close();
      }

      /// <summary>
      /// Appends one row per sample, and only in real-time mode, because otherwise the table shows
      /// a fixed window loaded from the database. Cell 0 is the local timestamp, and timeStamps
      /// gets a matching entry so that row index n always maps to timeStamps[n] for selection and
      /// navigation.
      /// </summary>
      private void UpdateWithNewData( LogDataList paramsList )
      {
         if( baseGuiForm.heartbeatEnabled )
         {
            if( dataTablePanel1.Columns.Count == 0 )
            {
               dataTablePanel1.BuildColumns( paramsList );
            }
            DateTime timeStamp = paramsList.timeStamp.ToLocalTime();
            ListViewItem lvi = dataTablePanel1.Items.Add( timeStamp.ToString() );
            dataTablePanel1.timeStamps.Add( timeStamp );

            // Sub-item 0 holds the timestamp, so parameter cells start at index 1; i only advances
            // for Normal parameters, which are the only ones given cells.
            int i = 1;
            for( LinkedListNode<LogData> logData = paramsList.First; logData != null; logData = logData.Next )
            {
               if( logData.Value.paramType != SqlCeWrapper.ParamType.Normal )
               {
                  continue;
               }
               if( logData.Value.dataValid )
               {
                  string data = logData.Value.data.ToString();

                  // Removes double spaces two characters at a time, so a run of spaces of odd
                  // length leaves one: "1.5   V" (three spaces) becomes "1.5 V", but "1.5  V"
                  // (two) becomes "1.5V".
                  while( ( data.Contains( "  " ) ) )
                  {
                     data = data.Remove( data.IndexOf( "  " ), 2 );
                  }

                  lvi.SubItems.Add( data );
               }
               else
               {
                  // A null text still gets an empty cell, so later values stay under the right
                  // columns.
                  string text = "";
                  if( logData.Value.text != null )
                  {
                     text = logData.Value.text;
                  }
                  while( ( text.Contains( "  " ) ) )
                  {
                     text = text.Remove( text.IndexOf( "  " ), 2 );
                  }
                  lvi.SubItems.Add( text );
               }

               // A value whose own timestamp equals the sample's was updated in this sample and is
               // drawn blue; UseItemStyleForSubItems must be false or the list view ignores
               // per-cell colours.
               if( logData.Value.timeStamp == paramsList.timeStamp )
               {
                  lvi.UseItemStyleForSubItems = false;
                  lvi.SubItems[i].ForeColor = Color.Blue;
               }
               ++i;
            }
         }
      }

      /// <summary>
      /// Unsubscribes from new data first so no rows are appended while the form closes. If a load
      /// is running, the close is cancelled and OnThreadDone completes it later.
      /// </summary>
      void dataTableClosing( object sender, FormClosingEventArgs e )
      {
         DataLogger.NewDataDelegate del = newDataDelegate;
         // Unregister from connection
         baseGuiForm.dataLogger.newDataEvent -= del;

         // Tell the background thread to stop, and close once it has finished
         if( dataTablePanel1.isLoading )
         {
            dataTablePanel1.dataReady = false;
            closing = true;
            e.Cancel = true;
         }
      }

      /// <summary>
      /// Backwards button, which moves the start of the viewing window back by half its width
      /// </summary>
      private void leftBtnClick( object sender, EventArgs e )
      {
         // In real-time mode the window end is the newest row's timestamp, or lastDataTime when
         // there are no rows. Example: start 10:00 and end 12:00 give a 2 h span, so the start
         // moves to 09:00 and the end stays.
         System.TimeSpan span;
         if( baseGuiForm.heartbeatEnabled )
         {
            int count = dataTablePanel1.timeStamps.Count;
            if( count > 0 )
            {
               span = dataTablePanel1.timeStamps[dataTablePanel1.timeStamps.Count - 1] - baseGuiForm.LaserTime;
            }
            else
            {
               span = baseGuiForm.lastDataTime - baseGuiForm.LaserTime;
            }
         }
         else
         {
            span = baseGuiForm.lastDataTime - baseGuiForm.LaserTime;
         }
         baseGuiForm.LaserTime = baseGuiForm.LaserTime.AddTicks( -span.Ticks / 2 );
         // Asks the logger to raise a new-data event of type OldDataAllParams so that views reload
         // the changed window.
         baseGuiForm.dataLogger.SetNewDataEvent( NewData.Type.OldDataAllParams );
      }

      /// <summary>
      /// Forwards button, moves the end of the viewing window forward by half its width
      /// </summary>
      private void rightBtnClick( object sender, EventArgs e )
      {
         // Uses the same span rule as leftBtnClick but moves only the end: a 10:00 to 12:00 window
         // becomes 10:00 to 13:00. The button is disabled in real-time mode.
         System.TimeSpan span;
         if( baseGuiForm.heartbeatEnabled )
         {
            int count = dataTablePanel1.timeStamps.Count;
            if( count > 0 )
            {
               span = dataTablePanel1.timeStamps[dataTablePanel1.timeStamps.Count - 1] - baseGuiForm.LaserTime;
            }
            else
            {
               span = baseGuiForm.lastDataTime - baseGuiForm.LaserTime;
            }
         }
         else
         {
            span = baseGuiForm.lastDataTime - baseGuiForm.LaserTime;
         }
         baseGuiForm.lastDataTime = baseGuiForm.lastDataTime.AddTicks( span.Ticks / 2 );
         baseGuiForm.dataLogger.SetNewDataEvent( NewData.Type.OldDataAllParams );
      }

      /// <summary>
      /// Zoom Out button, widens the viewing window by half its width on each side
      /// </summary>
      private void zoomOutBtnClick( object sender, EventArgs e )
      {
         // Moves both edges by half the span: a 10:00 to 12:00 window becomes 09:00 to 13:00,
         // doubling its width.
         System.TimeSpan span;
         if( baseGuiForm.heartbeatEnabled )
         {
            int count = dataTablePanel1.timeStamps.Count;
            if( count > 0 )
            {
               span = dataTablePanel1.timeStamps[dataTablePanel1.timeStamps.Count - 1] - baseGuiForm.LaserTime;
            }
            else
            {
               span = baseGuiForm.lastDataTime - baseGuiForm.LaserTime;
            }
         }
         else
         {
            span = baseGuiForm.lastDataTime - baseGuiForm.LaserTime;
         }

         DateTime newTime;
         newTime = baseGuiForm.LaserTime;
         baseGuiForm.LaserTime = newTime.AddTicks( -span.Ticks / 2 );
         newTime = baseGuiForm.lastDataTime;
         baseGuiForm.lastDataTime = newTime.AddTicks( span.Ticks / 2 );
         baseGuiForm.dataLogger.SetNewDataEvent( NewData.Type.OldDataAllParams );
      }

      /// <summary>
      /// Opens the scale form
      /// </summary>
      private void zoomBtnClick( object sender, EventArgs e )
      {
         ScaleForm graph = new ScaleForm( null, baseGuiForm );
         graph.Show();
      }

      /// <summary>
      /// Moves the start of the viewing window to the current time
      /// </summary>
      private void scaleBtnClick( object sender, EventArgs e )
      {
         // The window start is set to the current time, so only data from now on falls in it.
         baseGuiForm.LaserTime = DateTime.Now;
         baseGuiForm.dataLogger.SetNewDataEvent( NewData.Type.OldDataAllParams );
      }

      /// <summary>
      /// Broadcasts the timestamp of the first selected row, found through the timeStamps list that
      /// runs parallel to the rows, unless the change came from TimeSelectedHandler.
      /// </summary>
      private void dataTablePanel1_SelectedIndexChanged( object sender, EventArgs e )
      {
         if( !this.timeSelectFromTrend )
         {
            if( this.dataTablePanel1.SelectedIndices.Count > 0 )
            {
               this.scrolling = true;
               baseGuiForm.NotifyStatusChanged( true, dataTablePanel1.timeStamps[this.dataTablePanel1.SelectedIndices[0]] );
               this.scrolling = false;
            }
         }
      }

      /// <summary>
      /// Applies a time chosen elsewhere: it clears the selection, and if selected is true it
      /// selects and scrolls to the nearest row. A negative index means no row matches, so nothing
      /// stays selected.
      /// </summary>
      private void TimeSelectedHandler( bool selected, DateTime time )
      {
         if( !this.scrolling ) // don't generate events for scroll updates
         {
            this.timeSelectFromTrend = true;
            dataTablePanel1.SelectedIndices.Clear();

            if( selected )
            {
               int index = dataTablePanel1.FindNearestIndex( time );
               // If the time has a row, jump to it on the data table
               if( index >= 0 )
               {
                  this.dataTablePanel1.SelectedIndices.Add( index );
                  this.dataTablePanel1.EnsureVisible( index );
               }
               else // clear current selection
               {
                  dataTablePanel1.SelectedIndices.Clear();
               }
            }
            this.timeSelectFromTrend = false;
         }
      }

      /// <summary>
      /// Export data window opens with options for exporting data files
      /// </summary>
      void exportBtnClick( object sender, EventArgs e )
      {
         // Export is refused while a load is running because the rows are still being replaced.
         if( !dataTablePanel1.isLoading )
         {
            DataTableExportForm expDlg = new DataTableExportForm( this.Font );
            expDlg.Icon = this.Icon;
            // The options are checked in order, and Excel is the default choice; the wait cursor
            // stays on only for the export itself.
            if( expDlg.ShowDialog( this ) == DialogResult.OK )
            {
               this.UseWaitCursor = true;

               if( expDlg.copyDataRadioButton.Checked ) // copy to clipboard as string
               {
                  dataTablePanel1.CopyAsText( System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat );
               }
               else if( expDlg.saveDataRadioButton.Checked ) // save as CSV
               {
                  dataTablePanel1.ExportToFile();
               }
               else if( expDlg.excelRadioButton.Checked )  // open in Excel
               {
                  dataTablePanel1.ExportToExcel( expDlg.graphsCheckBox.Checked );
               }
               this.UseWaitCursor = false;
            }
         }
         else
         {
            MessageBox.Show( "Data table must finish loading before you can export.", "Busy", MessageBoxButtons.OK, MessageBoxIcon.Information );
         }
      }

      /// <summary>
      /// Turning real-time off pins the window end at the current time so the table keeps a fixed
      /// window. The forward button is enabled only outside real-time mode, where the window end
      /// does not follow incoming data.
      /// </summary>
      private void realtimeCheckBoxCheckedChanged( object sender, EventArgs e )
      {
         if( baseGuiForm.heartbeatEnabled && !realtimeCheckBox.Checked )
         {
            baseGuiForm.lastDataTime = DateTime.Now;
         }
         baseGuiForm.heartbeatEnabled = realtimeCheckBox.Checked;
         rightBtn.Enabled = !baseGuiForm.heartbeatEnabled;

         if( realtimeCheckBox.Checked )
         {
            realtimeCheckBox.Image = Properties.Resources.GreenArrow;
         }
         else
         {
            realtimeCheckBox.Image = Properties.Resources.RedArrow;
         }
      }

   }
}
