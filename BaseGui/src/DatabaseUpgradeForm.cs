/*
 * Takes a database file through an optional backup, repair and engine conversion, then the
 * stepwise schema upgrades to version 25, then optional normalization and compaction. Loading the
 * form starts DoWork on a worker thread. DoWork reports each stage through UpdateTextBox, which
 * marshals onto the UI thread, and finishes with Thread_Done, which closes the form. A one-second
 * timer on the UI thread reads the shared operation and progress fields to show a percentage
 * during the compact and normalize stages. The caller sets the public option fields and
 * currentSchemaVersion beforehand and reads upgradeSucceeded afterwards.
 */
using System;
using System.ComponentModel;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace BaseGui
{
  [System.Runtime.InteropServices.ComVisible(false)]
  public class DatabaseUpgradeForm : System.Windows.Forms.Form
  {
    /// <summary>
    /// Options chosen by the caller. DoWork itself sets compactDatabase after some schema steps and
    /// clears repairDatabase after a repair.
    /// </summary>
    public bool callEngineUpgrade = false;
    public bool compactDatabase = false;
    public bool backupDatabase = true;
    public bool repairDatabase = false;

    /// <summary>
    /// doingWork blocks closing while the worker runs. upgradeSucceeded becomes true only when
    /// DoWork reaches its end, so a backup the user gives up on leaves it false.
    /// </summary>
    bool doingWork = false;
    public bool upgradeSucceeded = false;
    /// <summary>
    /// Written by NormalizeStoredValues through a ref argument and by the timer from
    /// CompactProgress; the timer reads it for display.
    /// </summary>
    int progress = 0;
    SqlCeWrapper sqlCe = null;

    // set externally
    public string fileName = "";
    /// <summary>
    /// DoWork advances this one step at a time and reads it again from the database after a repair
    /// or engine conversion.
    /// </summary>
    public int currentSchemaVersion = -1;

    /// <summary>
    /// Only Compact and Reduce change what the timer shows; the other stages just mark where DoWork
    /// has reached.
    /// </summary>
    private enum UpgradeStage { None, Backup, EngineUpgrade, Reduce, Compact, Finished };
    UpgradeStage operation = UpgradeStage.None;

    public DatabaseUpgradeForm(SqlCeWrapper sqlCe)
    {
      this.sqlCe = sqlCe;
      Initialize();
    }

    /// <summary>
    /// doingWork is set before Start, so a close request is refused as soon as the thread can run.
    /// </summary>
    private void DatabaseUpgradeForm_Load(object e, EventArgs f)
    {
      Thread thread = new Thread(DoWork);
      thread.Name = "DatabaseUpgrade";

      doingWork = true;
      thread.Start();
    }

    /// <summary>
    /// The message tells the user what to do once no more errors appear. The form has no control
    /// box, so the normal close comes from Thread_Done.
    /// </summary>
    private void DatabaseUpgradeForm_Closing(object e, CancelEventArgs f)
    {
      if (doingWork)
      {
        // You can't close this form while in the middle of 
        // compacting the database.
        f.Cancel = true;
        MessageBox.Show(this, "If there are no more error messages then you may close this program\n" +
          "and run the Solrovio program.", "Finished", MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
    }

    #region Thread
    /// <summary>
    /// Runs on the worker thread, in a fixed order: backup, repair, engine conversion, schema
    /// steps, then normalize and compact.
    /// </summary>
    private void DoWork()
    {
      int schemaStart = currentSchemaVersion;

      // A version below 25 gets the upgrade banner; at 25 or above, only a requested compaction
      // gets a banner.
      if (schemaStart < 25)
      {
        UpdateTextBox("\r\nUpgrade Database");
        UpdateTextBox("\r\nThe database must be upgraded to the current version.");
        UpdateTextBox("\r\n");
      }
      else if (compactDatabase)
      {
        UpdateTextBox("\r\nCompact Database");
        UpdateTextBox("\r\n");
      }

      if (backupDatabase)
      {
        operation = UpgradeStage.Backup;

        UpdateTextBox("\r\nBacking up database...");
        string backupFileName = "";
        bool backupSuccess = false;
        DialogResult backupRetry = DialogResult.OK;
        // Retries until the backup succeeds or the user picks Cancel. If the user cancels, the
        // form closes before anything is changed.
        while (!backupSuccess && backupRetry != DialogResult.Cancel)
        {
          backupSuccess = sqlCe.Backup(out backupFileName);
          if (backupSuccess)
          {
            UpdateTextBox("Backup completed to " + backupFileName + ".\n");
          }
          else
          {
            backupRetry = MessageBox.Show("There was an error backing up your database.\n" +
              "The operation you requested was not completed. You may retry the operation or cancel.",
              "Backup failed.", MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning);
          }
        }
        if (!backupSuccess)
        {
          doingWork = false;
          Thread_Done();
          return;
        }
      }

      // Repair and engine conversion both work on the file through SqlCeEngine. Both then
      // reconnect the wrapper and read the schema version again, because the steps below test it.
      if (repairDatabase)
      {
        UpdateTextBox("\r\nRepairing database...");

        SqlCeEngine sqlCeEngine = new SqlCeEngine("Datasource = " + fileName);
        sqlCeEngine.Repair(null, RepairOption.RecoverCorruptedRows);
        sqlCeEngine.Dispose();

        UpdateTextBox("Upgrade completed.\n");
        sqlCe.Connect();
        currentSchemaVersion = sqlCe.CheckSchemaVersion();

        // only do the repair operation once
        repairDatabase = false;
      }

      // repairDatabase is false here on every path, so the stage always moves to EngineUpgrade.
      if (!repairDatabase)
      {
        operation = UpgradeStage.EngineUpgrade;
      }

      if (callEngineUpgrade)
      {
        UpdateTextBox("\r\nConverting to SQL CE version 3.5...");

        SqlCeEngine sqlCeEngine = new SqlCeEngine("Datasource = " + fileName);
        sqlCeEngine.Upgrade();
        sqlCeEngine.Dispose();

        UpdateTextBox("Upgrade completed.\n");
        sqlCe.Connect();
        currentSchemaVersion = sqlCe.CheckSchemaVersion();
      }

      // Each block moves the version by exactly one, and the next block tests the new value, so a
      // file at version N runs every later step in turn up to 25. Example: version 5 runs steps 6
      // through 25 and sets compactDatabase on reaching 7, 10 and 14. Versions below 1 or above 24
      // skip every step.
      if (currentSchemaVersion == 1)
      {
        UpdateTextBox("\r\nUpgrading to database version 2...");
        sqlCe.UpgradeToVersion2();
        UpdateTextBox("Upgrade completed.\n");
        compactDatabase = true;
        currentSchemaVersion = 2;
      }

      if (currentSchemaVersion == 2)
      {
        UpdateTextBox("\r\nUpgrading to database version 3...");
        sqlCe.UpgradeToVersion3();
        UpdateTextBox("Upgrade completed.\n");
        currentSchemaVersion = 3;
      }

      if (currentSchemaVersion == 3)
      {
        UpdateTextBox("\r\nUpgrading to database version 4...");
        sqlCe.UpgradeToVersion4();
        UpdateTextBox("Upgrade completed.\n");
        currentSchemaVersion = 4;
      }

      if (currentSchemaVersion == 4)
      {
        UpdateTextBox("\r\nUpgrading to database version 5...");
        sqlCe.UpgradeToVersion5();
        UpdateTextBox("Upgrade completed.\n");
        currentSchemaVersion = 5;
      }

      if (currentSchemaVersion == 5)
      {
        UpdateTextBox("\r\nUpgrading to database version 6...");
        sqlCe.UpgradeToVersion6();
        UpdateTextBox("Upgrade completed.\n");
        currentSchemaVersion = 6;
      }

      if (currentSchemaVersion == 6)
      {
        UpdateTextBox("\r\nUpgrading to database version 7...");
        sqlCe.UpgradeToVersion7();
        UpdateTextBox("Upgrade completed.\n");
        compactDatabase = true;
        currentSchemaVersion = 7;
      }

      if (currentSchemaVersion == 7)
      {
        UpdateTextBox("\r\nUpgrading to database version 8...");
        sqlCe.UpgradeToVersion8();
        UpdateTextBox("Upgrade completed.\n");
        currentSchemaVersion = 8;
      }

      if (currentSchemaVersion == 8)
      {
        UpdateTextBox("\r\nUpgrading to database version 9...");
        sqlCe.UpgradeToVersion9();
        UpdateTextBox("Upgrade completed.\n");
        currentSchemaVersion = 9;
      }

      if (currentSchemaVersion == 9)
      {
        UpdateTextBox("\r\nUpgrading to database version 10...");
        sqlCe.UpgradeToVersion10();
        UpdateTextBox("Upgrade completed.\n");
        compactDatabase = true;
        currentSchemaVersion = 10;
      }

      if (currentSchemaVersion == 10)
      {
        UpdateTextBox("\r\nUpgrading to database version 11...");
        sqlCe.UpgradeToVersion11();
        UpdateTextBox("Upgrade completed.\n");
        currentSchemaVersion = 11;
      }

      if (currentSchemaVersion == 11)
      {
        UpdateTextBox("\r\nUpgrading to database version 12...");
        sqlCe.UpgradeToVersion12();
        UpdateTextBox("Upgrade completed.\n");
        currentSchemaVersion = 12;
      }

      // This step calls UpgradeToVersion122 and the next calls UpgradeToVersion13; the version
      // shown follows currentSchemaVersion, not the method names.
      if (currentSchemaVersion == 12)
      {
        UpdateTextBox("\r\nUpgrading to database version 13...");
        sqlCe.UpgradeToVersion122();
        UpdateTextBox("Upgrade completed.\n");
        currentSchemaVersion = 13;
      }

      if (currentSchemaVersion == 13)
      {
        UpdateTextBox("\r\nUpgrading to database version 14...");
        sqlCe.UpgradeToVersion13();
        UpdateTextBox("Upgrade completed.\n");
        compactDatabase = true;
        currentSchemaVersion = 14;
      }

      if (currentSchemaVersion == 14)
      {
        UpdateTextBox("\r\nUpgrading to database version 15...");
        sqlCe.UpgradeToVersion15();
        UpdateTextBox("Upgrade completed.\n");
        currentSchemaVersion = 15;
      }

      if (currentSchemaVersion == 15)
      {
        UpdateTextBox("\r\nUpgrading to database version 16...");
        sqlCe.UpgradeToVersion16();
        UpdateTextBox("Upgrade completed.\n");
        currentSchemaVersion = 16;
      }

      if (currentSchemaVersion == 16)
      {
        UpdateTextBox("\r\nUpgrading to database version 17...");
        sqlCe.UpgradeToVersion17();
        UpdateTextBox("Upgrade completed.\n");
        currentSchemaVersion = 17;
      }

      if (currentSchemaVersion == 17)
      {
        UpdateTextBox("\r\nUpgrading to database version 18...");
        sqlCe.UpgradeToVersion18();
        UpdateTextBox("Upgrade completed.\n");
        currentSchemaVersion = 18;
      }

      if (currentSchemaVersion == 18)
      {
        UpdateTextBox("\r\nUpgrading to database version 19...");
        sqlCe.UpgradeToVersion19();
        UpdateTextBox("Upgrade completed.\n");
        currentSchemaVersion = 19;
      }

      if (currentSchemaVersion == 19)
      {
        UpdateTextBox("\r\nUpgrading to database version 20...");
        sqlCe.UpgradeToVersion20();
        UpdateTextBox("Upgrade completed.\n");
        currentSchemaVersion = 20;
      }

      if (currentSchemaVersion == 20)
      {
        UpdateTextBox("\r\nUpgrading to database version 21...");
        sqlCe.UpgradeToVersion21();
        UpdateTextBox("Upgrade completed.\n");
        currentSchemaVersion = 21;
      }

      if (currentSchemaVersion == 21)
      {
        UpdateTextBox("\r\nUpgrading to database version 22...");
        sqlCe.UpgradeToVersion22();
        UpdateTextBox("Upgrade completed.\n");
        currentSchemaVersion = 22;
      }

      if (currentSchemaVersion == 22)
      {
        UpdateTextBox("\r\nUpgrading to database version 23...");
        sqlCe.UpgradeToVersion23();
        UpdateTextBox("Upgrade completed.\n");
        currentSchemaVersion = 23;
      }

      if (currentSchemaVersion == 23)
      {
        UpdateTextBox("\r\nUpgrading to database version 24...");
        sqlCe.UpgradeToVersion24();
        UpdateTextBox("Upgrade completed.\n");
        currentSchemaVersion = 24;
      }

      // The last step calls FinalizeSchemaVersion instead of a numbered method.
      if (currentSchemaVersion == 24)
      {
        UpdateTextBox("\r\nUpgrading to database version 25...");
        sqlCe.FinalizeSchemaVersion();
        UpdateTextBox("Upgrade completed.\n");
        currentSchemaVersion = 25;
      }

      // 4000L * 1024 * 1024 is 4,194,304,000 bytes. Below that size, NormalizeStoredValues runs
      // before compaction. At or above it, compaction runs first, and normalization follows only
      // if the file has dropped below the limit, so it can be skipped. At most one normalize block
      // runs, so the timer's marker text appears at most once.
      if (compactDatabase)
      {
        long fileSize = sqlCe.GetFileSize();

        bool showFixIns = fileSize > 4000L * 1024 * 1024;

        if (!showFixIns)
        {
          operation = UpgradeStage.Reduce;
          UpdateTextBox("\r\nChecking for FIX_INS...");
          sqlCe.NormalizeStoredValues(ref progress);
          UpdateTextBox(".\n");
        }

        operation = UpgradeStage.Compact;
        UpdateTextBox("\r\nDatabase compacting...");
        sqlCe.Compact();
        UpdateTextBox(".\n");
        if (showFixIns && sqlCe.GetFileSize() < 4000L * 1024 * 1024)
        {
          operation = UpgradeStage.Reduce;
          UpdateTextBox("\r\nChecking for FIX_INS...");
          sqlCe.NormalizeStoredValues(ref progress);
          UpdateTextBox(".\n");
        }
        operation = UpgradeStage.Finished;
        UpdateTextBox("Upgrade completed.\n");
      }

      upgradeSucceeded = true;

      // Cleared before Thread_Done so the Closing handler lets the close go through.
      doingWork = false;
      Thread_Done();
    }

    /// <summary>
    /// Runs on the UI thread every second. operation is copied once, so both tests see the same
    /// stage while the worker moves on. Each branch finds the first occurrence of its marker and
    /// replaces everything after it with the percentage, capped at 100%. Example: text ending in
    /// "Database compacting..." with CompactProgress returning 42 ends in "...42%", and the next
    /// tick overwrites that with the new value.
    /// </summary>
    private void UpdateTimer(object e, EventArgs f)
    {
      UpgradeStage operationCopy = operation;


      if (operationCopy == UpgradeStage.Compact)
      {
        string lookFor = "\r\nDatabase compacting...";

        int i = textBox1.Text.IndexOf(lookFor) + lookFor.Length;
        // set progress, according to database compaction
        progress = sqlCe.CompactProgress();
        if (progress < 100)
        {
          textBox1.Text = textBox1.Text.Substring(0, i) + progress.ToString() + "%";
        }
        else
        {
          textBox1.Text = textBox1.Text.Substring(0, i) + "100%";
        }
      }
      else if (operationCopy == UpgradeStage.Reduce)
      {
        // Without the leading carriage return, this marker is found in both normalize blocks'
        // text.
        string lookFor = "\nChecking for FIX_INS...";

        int i = textBox1.Text.IndexOf(lookFor) + lookFor.Length;
        if (progress < 100)
        {
          textBox1.Text = textBox1.Text.Substring(0, i) + progress.ToString() + "%";
        }
        else
        {
          textBox1.Text = textBox1.Text.Substring(0, i) + "100%";
        }
      }
    }

    private delegate void CloseFormDelegate();
    /// <summary>
    /// Marshals onto the UI thread and closes the form, doing nothing once it is disposed. Invoke
    /// blocks the worker until the close has been handled.
    /// </summary>
    private void Thread_Done()
    {
      if (IsDisposed)
        return;

      if (InvokeRequired)
      {
        Invoke(new CloseFormDelegate(Thread_Done));
        return;
      }

      Close();
    }

    private delegate void AppendTextDelegate(string text);

    /// <summary>
    /// Appends on the UI thread through Invoke, which blocks the worker until the text is added, so
    /// messages keep their order. Nothing is written once the form is disposed.
    /// </summary>
    private void UpdateTextBox(string text)
    {
      if (IsDisposed)
        return;

      if (InvokeRequired)
      {
        Invoke(new AppendTextDelegate(UpdateTextBox), new object[] { text });
        return;
      }

      textBox1.Text += text;
    }
    #endregion

    #region Windows Form Designer generated code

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatabaseUpgradeForm));
      this.components = new System.ComponentModel.Container();
      this.textBox1 = new System.Windows.Forms.TextBox();
      this.imageLabel1 = new System.Windows.Forms.PictureBox();
      // Created in the components container, so Dispose releases the timer along with the form.
      this.upgradeTimer = new System.Windows.Forms.Timer(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.imageLabel1)).BeginInit();
      this.SuspendLayout();
      // 
      // textBox1
      //
      this.textBox1.Location = new System.Drawing.Point(13, 143);

      this.textBox1.Multiline = true;
      this.textBox1.Name = "textBox1";
      this.textBox1.ReadOnly = true;
      this.textBox1.Size = new System.Drawing.Size(417, 143);
      this.textBox1.TabIndex = 2;
      // 
      // imageLabel1
      //
      this.imageLabel1.Image = global::BaseGui.Properties.Resources.solrovio_tagline_logo_black_72dpi;
      this.imageLabel1.Location = new System.Drawing.Point(12, 12);
      this.imageLabel1.Name = "imageLabel1";
      this.imageLabel1.Size = new System.Drawing.Size(418, 125);
      this.imageLabel1.SizeMode = PictureBoxSizeMode.Zoom;
      this.imageLabel1.TabIndex = 2;
      this.imageLabel1.TabStop = false;
      // 
      // Timer Updates Form
      //
      this.upgradeTimer.Enabled = true;
      // The timer ticks from construction, before DoWork starts; while operation is None the ticks
      // change nothing.
      this.upgradeTimer.Interval = 1000;
      this.upgradeTimer.Tick += new System.EventHandler(this.UpdateTimer);
      // 
      // DatabaseUpgradeForm
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.ClientSize = new System.Drawing.Size(442, 298);
      this.ControlBox = false;
      this.Controls.Add(this.imageLabel1);
      this.Controls.Add(this.textBox1);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "DatabaseUpgradeForm";
      this.Text = "Database Upgrade";
      this.Closing += new System.ComponentModel.CancelEventHandler(this.DatabaseUpgradeForm_Closing);
      this.Load += new System.EventHandler(this.DatabaseUpgradeForm_Load);
      ((System.ComponentModel.ISupportInitialize)(this.imageLabel1)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    private System.Windows.Forms.TextBox textBox1;
    private IContainer components;
    private System.Windows.Forms.PictureBox imageLabel1;
    private System.Windows.Forms.Timer upgradeTimer;
  }
}
