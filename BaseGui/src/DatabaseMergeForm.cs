/*
 * Copies measurement data from a second database file into the open destination database, for the
 * system whose product and serial match the destination system. Showing the form opens the source
 * file and starts RunMerge on a worker thread. RunMerge walks the product's parameters, priority
 * names first, and UpdatePointTree writes the source rows the destination lacks while filling one
 * list view row per parameter. The scanning, keepScanning and closing flags are shared between
 * that thread and the UI: Cancel or a close request clears keepScanning, every read loop stops at
 * its next row, and Thread_Done reports the outcome on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlServerCe;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using CommsLibrary;
using DraveLia;

namespace BaseGui
{
  public class DatabaseMergeForm : Form
  {
    /// <summary>
    /// Set by the caller before the form is shown; RunMerge reads product and serial for this
    /// system, and every write goes to this connection.
    /// </summary>
    public SqlCeWrapper destinationSqlCe = null;
    public int destinationSystemID = -1;
    
    /// <summary>
    /// Optional. When set, it gets a new-data event after the priority pass and again in
    /// Thread_Done. A null priorityList skips the priority pass.
    /// </summary>
    public DataLogger dataLogger = null;
    public List<string> priorityList = null;

    /// <summary>
    /// scanning stays true from Shown until RunMerge ends. keepScanning is the cancel flag that
    /// every loop checks. closing records a close request made during the merge, so Thread_Done
    /// closes the form afterwards. pointCount is the total of written points across all parameters,
    /// shown in the final message.
    /// </summary>
    bool scanning = false;
    bool keepScanning = false;
    bool closing = false;
    int pointCount = 0;

    /// <summary>
    /// Stays -1 when the source has no system with the destination's product and serial.
    /// </summary>
    int sourceSystemID = -1;
    public string mergeFileName = "";
    SqlCeWrapper sourceSqlCe = null;
    SqlCeWrapper.Products destinationProduct;
    
    public DatabaseMergeForm(Font font)
    {
      Font = font;
      Initialize();
    }

    /// <summary>
    /// If the source cannot be opened, the form closes and no thread starts. Both flags are set
    /// before Start, so the close handler treats the merge as running from its first row.
    /// </summary>
    private void DatabaseMergeForm_Shown(object e, EventArgs f)
    {
      sourceSqlCe = new SqlCeWrapper();
      sourceSqlCe.backupWhenUpgrading = false;
      if (!sourceSqlCe.Open(mergeFileName, this, false))
      {
        Close();
        return;
      }

      Thread thread = new Thread(RunMerge);
      thread.Name = "DatabaseMergeThread";
      keepScanning = true;
      scanning = true;
      btnCancelClose.Text = "Cancel";
      thread.Start();
    }

    /// <summary>
    /// While the merge runs, the button only requests a stop and stays disabled until Thread_Done
    /// turns it back into an enabled Close button.
    /// </summary>
    private void btnCancelClose_Click(object e, EventArgs f)
    {
      if (scanning)
      {
        keepScanning = false;
        btnCancelClose.Enabled = false;
      }
      else
      {
        Close();
      }
    }
    
    /// <summary>
    /// Closing is refused while the merge thread runs. closing is set only on the first stop
    /// request, so a close after an earlier Cancel just waits and leaves the form open.
    /// </summary>
    private void DatabaseMergeForm_FormClosing(object e, FormClosingEventArgs f)
    {
      if (scanning)
      {
        if (keepScanning)
        {
          closing = true;
        }
        keepScanning = false;
        btnCancelClose.Enabled = false;
        f.Cancel = true;
      }
    }

    /// <summary>
    /// Called from the worker at the end of RunMerge. Invoke re-enters it on the UI thread and
    /// blocks the worker until the message box is dismissed. If keepScanning is still true, nothing
    /// stopped the run, so the complete message is shown rather than the cancelled one.
    /// </summary>
    private void Thread_Done()
    {
      if (IsDisposed)
        return;

      if (InvokeRequired)
      {
        Invoke(new UpdateDelegate(Thread_Done));
        return;
      }

      if (dataLogger != null)
      {
        dataLogger.SetNewDataEvent(NewData.Type.OldDataAllParams);
        dataLogger.xmlPort.closeProcedure = false;
      }

      if (keepScanning)
      {
        MessageBox.Show(this, "The scan is complete.\nThe database has been updated with the new data.\n" +
          pointCount.ToString() + " points were updated.", "Scan Complete", MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      else
      {
        MessageBox.Show(this, "The scan was cancelled.\nThe database has been partially updated with the data read.\n" +
          pointCount.ToString() + " points were updated.", "Scan Complete", MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }

      if (scanning)
      {
        return;
      }
      btnCancelClose.Text = "Close";
      btnCancelClose.Enabled = true;

      // Carries out a close that FormClosing refused during the merge, now that scanning is false.
      if (closing)
      {
        Close();
      }

    }

    /// <summary>
    /// Runs on the worker thread. Three passes share the row index i, so list rows stay in order
    /// across them: the destination product's priority names, then its other parameters, then
    /// parameters stored under PRODUCT 0. The source is closed and scanning cleared whether or not
    /// the run was cancelled.
    /// </summary>
    internal void RunMerge()
    {
      int i = 0;
      pointCount = 0;

      // The source system is found by product and serial rather than by ID. The first matching row
      // wins.
      destinationSqlCe.GetProductAndSerial(destinationSystemID, out destinationProduct, out string destinationSerial);

      SqlCeCommand cmd = new SqlCeCommand();

      string productSql = "select SYSTEM, SERIAL from tblSystem where PRODUCT = @Product and SERIAL = @I";

      cmd.CommandText = productSql;
      cmd.Parameters.Clear();
      cmd.Parameters.Add("@Product", (int)destinationProduct);
      cmd.Parameters.Add("@I", destinationSerial);

      SqlCeResultSet resultSet;

      resultSet = sourceSqlCe.ExecuteReader(cmd);
      sourceSystemID = -1;
      // With no match, sourceSystemID stays -1 and is still passed to ReadData for every point.
      if (resultSet.Read())
      {
        sourceSystemID = resultSet.GetInt32(0);
      }
      resultSet.Close();
      resultSet.Dispose();

      if (priorityList != null)
      {
        cmd.CommandText = "select ID, NAME from tblParamIDs where PRODUCT = @Product";
        cmd.Parameters.Clear();
        cmd.Parameters.Add("@Product", (int)destinationProduct);
        resultSet = sourceSqlCe.ExecuteReader(cmd);
        while (keepScanning && resultSet.Read())
        {
          int paramID = resultSet.GetInt32(0);
          string pointName = resultSet.GetString(1);

          if (priorityList.Contains(pointName))
          {
            UpdatePointTree(pointName, paramID, i);
            i++;
          }
        }
        resultSet.Close();
        resultSet.Dispose();
        dataLogger?.SetNewDataEvent(NewData.Type.OldDataAllParams);
      }


      cmd.CommandText = "select ID, NAME from tblParamIDs where PRODUCT = @Product";
      cmd.Parameters.Clear();
      cmd.Parameters.Add("@Product", (int)destinationProduct);

      resultSet = sourceSqlCe.ExecuteReader(cmd);
      while (keepScanning && resultSet.Read())
      {
        int paramID = resultSet.GetInt32(0);
        string pointName = resultSet.GetString(1);
        // Priority names were handled in the first pass and are skipped here; with no list, every
        // parameter of the product is merged.
        if (priorityList == null || !priorityList.Contains(pointName))
        {
          UpdatePointTree(pointName, paramID, i);
          i++;
        }
      }
      resultSet.Close();
      resultSet.Dispose();

      cmd.CommandText = "select ID, NAME from tblParamIDs where PRODUCT = @Product";
      cmd.Parameters.Clear();
      // This pass binds @Product as BigInt with value 0, selecting the rows stored under PRODUCT
      // 0.
      cmd.Parameters.Add("@Product", SqlDbType.BigInt);
      cmd.Parameters[0].Value = 0;

      resultSet = sourceSqlCe.ExecuteReader(cmd);
      while (keepScanning && resultSet.Read())
      {
        int paramID = resultSet.GetInt32(0);
        string pointName = resultSet.GetString(1);
        UpdatePointTree(pointName, paramID, i);
        i++;
      }
      resultSet.Close();
      resultSet.Dispose();

      cmd.Dispose();
      
      sourceSqlCe.Close();
      // Cleared before Thread_Done so it re-enables the button and honours a pending close.
      scanning = false;

      Thread_Done();
    }

    /// <summary>
    /// Merges one parameter, writing only the source rows whose time is absent from the
    /// destination. The local pointCount counts rows for this parameter's list row, while
    /// this.pointCount keeps the grand total. Year 1900 marks "no time yet" for the sync time and
    /// for the first and last data times.
    /// </summary>
    private void UpdatePointTree(string pointName, int oldParamId, int i)
    {
      int pointCount = 0;
      DateTime firstDataTime = new DateTime(1900, 1, 1);
      DateTime lastDataTime = new DateTime(1900, 1, 1);
      DateTime updateTime;

      // The destination ID is looked up by name, first under the product and then under
      // Products.Null. If both return -1, the point is still listed but no data is read.
      int destinationParamID = destinationSqlCe.GetParamID(destinationProduct, pointName);
      if (destinationParamID == -1)
      {
        destinationParamID = destinationSqlCe.GetParamID(SqlCeWrapper.Products.Null, pointName);
      }
      destinationSqlCe.GetLaserSyncTime(destinationSystemID, destinationParamID, out updateTime);
      pointListView.AddItem(i, pointName);
      pointListView.EnsureVisible(i);
      if (destinationParamID != -1)
      {
        SqlCeResultSet oldResult, newResult;
        // With a stored sync time, both reads use the sorted query with @DATETIME bound to it;
        // without one, the full history is read.
        if (updateTime.Year != 1900)
        {
          List<SqlCeParameter> dataTimeList = new List<SqlCeParameter>();
          dataTimeList.Add(new SqlCeParameter("@DATETIME", updateTime));
          oldResult = sourceSqlCe.ReadData(sourceSystemID, oldParamId, "ProcessedWithStringSorted", dataTimeList);
        }
        else
        {
          oldResult = sourceSqlCe.ReadData(sourceSystemID, oldParamId, "ProcessedWithString", null);
        }
        if (updateTime.Year != 1900)
        {
          List<SqlCeParameter> dataTimeList = new List<SqlCeParameter>();
          dataTimeList.Add(new SqlCeParameter("@DATETIME", updateTime));
          newResult = destinationSqlCe.ReadData(destinationSystemID, destinationParamID, "ProcessedWithStringSorted", dataTimeList);
        }
        else
        {
          newResult = destinationSqlCe.ReadData(destinationSystemID, destinationParamID, "ProcessedWithString", null);
        }

        DateTime lastUpdatedPointDateTime = new DateTime(1900, 1, 1);

        // Two-cursor walk: the destination cursor advances until its time reaches or passes the
        // source time, and a row is written only when the two times differ. Matches are found only
        // if both sets come back in ascending time order. Example: destination 10:00 and 10:05
        // against source 10:00, 10:02 and 10:05 writes only 10:02.
        while (keepScanning && oldResult.Read())
        {
          DateTime dateTime = oldResult.GetDateTime(0);
          // updateTime ends as the latest source time seen, which becomes the new sync time.
          if (dateTime > updateTime)
          {
            updateTime = dateTime;
          }
          while (lastUpdatedPointDateTime < dateTime && newResult.Read())
          {
            lastUpdatedPointDateTime = newResult.GetDateTime(0);
          }

          if (lastUpdatedPointDateTime != dateTime)
          {
            // Read the column 1 to find out if it is a null value or a float value
            if (!oldResult.IsDBNull(1))
            {
              float data = oldResult.GetFloat(1);
              destinationSqlCe.WriteData(destinationSystemID, destinationParamID, dateTime, data);
              this.pointCount++;
              pointCount++;
            }
            else if (!oldResult.IsDBNull(2))
            {
              // Column 2 holds an integer that sourceSqlCe.GetString turns into the text that is
              // written.
              string data = sourceSqlCe.GetString(oldResult.GetInt32(2));
              destinationSqlCe.WriteData(destinationSystemID, destinationParamID, dateTime, data);
              this.pointCount++;
              pointCount++;
            }

            // First and last times are tracked for every row missing from the destination,
            // including rows where both value columns are null and nothing is written.
            if (firstDataTime.Year == 1900)
            {
              firstDataTime = dateTime;
              pointListView.AddSubItem(i, 2, firstDataTime.ToString());
            }
            if (dateTime > lastDataTime)
            {
              lastDataTime = dateTime;
            }

            // Refreshes the Count and To columns every 1000 written rows; the test also passes
            // while the count is still 0.
            if (pointCount % 1000 == 0)
            {
              pointListView.AddSubItem(i, 1, pointCount.ToString());
              pointListView.AddSubItem(i, 3, lastDataTime.ToString());
            }
          }
        }
        oldResult.Close();
        oldResult.Dispose();
        newResult.Close();
        newResult.Dispose();
      }

      // The sync time is saved only for an uncancelled run, so a cancelled parameter is read again
      // from its previous sync time on the next merge.
      if (keepScanning)
      {
        destinationSqlCe.SetLaserSyncTime(destinationSystemID, destinationParamID, updateTime);
      }

      pointListView.AddSubItem(i, 1, pointCount.ToString());
      if (pointCount > 0)
      {
        pointListView.AddSubItem(i, 3, lastDataTime.ToString());
      }
    }

    private delegate void UpdateDelegate();
    #region Windows Form Designer generated code

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    void Initialize()
    {
      pointListView = new MyListView();
      pointNameColumnHeader = new ColumnHeader();
      pointCountColumnHeader = new ColumnHeader();
      fromColumnHeader = new ColumnHeader();
      toColumnHeader = new ColumnHeader();
      btnCancelClose = new Button();

      this.SuspendLayout();

      this.pointListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

      this.pointListView.Columns.AddRange(new ColumnHeader[] { pointNameColumnHeader,
      pointCountColumnHeader, fromColumnHeader, toColumnHeader });
      this.pointListView.FullRowSelect = true;
      this.pointListView.GridLines = true;
      this.pointListView.Location = new Point(13, 13);
      this.pointListView.Name = "pointListView";
      this.pointListView.Size = new Size(267, 97);
      this.pointListView.TabIndex = 0;
      this.pointListView.UseCompatibleStateImageBehavior = false;
      this.pointListView.View = View.Details;

      // 
      // pointNameColumnHeader
      //
      this.pointNameColumnHeader.Text = "Point Name";
      // 
      // pointCountColumnHeader
      //
      this.pointCountColumnHeader.Text = "Count";
      // 
      // fromColumnHeader
      //
      this.fromColumnHeader.Text = "From";
      // 
      // toColumnHeader
      //
      this.toColumnHeader.Text = "To";
      // 
      // btnCancelClose
      // 
      this.btnCancelClose.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      // As both the CancelButton and a DialogResult.Cancel button, it answers Escape. In a modal
      // form its click also starts a close, which FormClosing refuses while scanning.
      this.btnCancelClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancelClose.Location = new System.Drawing.Point(205, 116);
      this.btnCancelClose.Name = "btnCancelClose";
      this.btnCancelClose.Size = new System.Drawing.Size(75, 23);
      this.btnCancelClose.TabIndex = 1;
      this.btnCancelClose.Text = "Close";
      this.btnCancelClose.UseVisualStyleBackColor = true;
      this.btnCancelClose.Click += new System.EventHandler(this.btnCancelClose_Click);
      // 
      // DatabaseMergeForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancelClose;
      this.ClientSize = new System.Drawing.Size(292, 147);
      this.Controls.Add(this.btnCancelClose);
      this.Controls.Add(this.pointListView);
      this.MinimumSize = new System.Drawing.Size(300, 181);
      this.Name = "DatabaseMergeForm";
      this.Text = "Database Merge";
      this.Shown += new System.EventHandler(this.DatabaseMergeForm_Shown);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DatabaseMergeForm_FormClosing);
      this.ResumeLayout(false);

    }

    #endregion
    private IContainer components;
    private MyListView pointListView;
    private Button btnCancelClose;
    private ColumnHeader pointNameColumnHeader;
    private ColumnHeader pointCountColumnHeader;
    private ColumnHeader fromColumnHeader;
    private ColumnHeader toColumnHeader;
  }

}
