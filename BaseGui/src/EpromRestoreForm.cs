/*
 * Compares the current EEPROM snapshot, the first node of the parent's epromDataLinkedList, with a
 * chosen backup snapshot, and writes the ticked backup values back to the device. Load adds the
 * list columns and subscribes OnNewData to the data logger, and closing unsubscribes it. A
 * disabled timestamp combo box also acts as a "waiting for device data" flag: OnNewData rebuilds
 * the timestamp list only in that state, then DisplayChanges fills the rows. restoreButtonClicked
 * sends one command per ticked row, goes back to the waiting state and calls the parent's
 * getEepromButtonClicked, so the next data event refreshes the view.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommsLibrary;

namespace BaseGui {
  [System.Runtime.InteropServices.ComVisible(false)] 
  public partial class EpromRestoreForm : Form {
    private EpromToolForm epromToolForm;
    /// <summary>
    /// Timestamps in the same order as the combo box items, so SelectedIndex indexes both lists.
    /// </summary>
    private List<DateTime> timeStampList = new List<DateTime>();
    /// <summary>
    /// EEPROM location index for each list row, by row position; restoreButtonClicked relies on row
    /// i matching entry i.
    /// </summary>
    private List<int> changedEeList = new List<int>();
    private List<byte> logValueList = new List<byte>();
    /// <summary>
    /// Kept so the same delegate instance can be removed from newDataEvent when the form closes.
    /// </summary>
    private DataLogger.NewDataDelegate newDataDelegate;

    public EpromRestoreForm(EpromToolForm epromToolForm) {
      Font = epromToolForm.Font;
      InitializeComponent();
      this.epromToolForm = epromToolForm;
      // Both controls start disabled, which marks the form as waiting for data; OnNewData enables
      // them on the first data event it handles.
      timeStampComboBox.Enabled = false;
      restoreButton.Enabled = false;
      Icon = epromToolForm.Icon;
    }

    private void EpromRestoreForm_Load(object sender, EventArgs e) {
      Text = @"Restore EEPROM Data - Connected to device";
      UseWaitCursor = true;
      // Column order decides the subitem positions: developers get Index as column 1, which moves
      // Backup from subitem 3 to 4, and restoreButtonClicked mirrors this.
      changedParametersListView.Columns.Add("Changes to current EEPROM");
      if (epromToolForm.baseGuiForm.dataLogger.accessLevel >= AccessLevel.Developer) 
        changedParametersListView.Columns.Add("Index");
      changedParametersListView.Columns.Add("Description");
      changedParametersListView.Columns.Add("Current");
      changedParametersListView.Columns.Add("Backup");

      // Set up a callback to be notified on new data arrived
      newDataDelegate = new DataLogger.NewDataDelegate(OnNewData);
      epromToolForm.baseGuiForm.dataLogger.newDataEvent += newDataDelegate;
    }

    /// <summary>
    /// Executed when the form is closing
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void frm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e) {
      // Remove the event handler we installed
      epromToolForm.baseGuiForm.dataLogger.newDataEvent -= newDataDelegate;
    }

    public void OnNewData(LogDataList paramsList) {
      // If we are being disposed, ignore this
      if (IsDisposed) return;

      // If new data arrives within our form, we need to use Invoke to change the controls
      // If the InvokeRequired property is true, then we're on a different thread
      if (this.InvokeRequired) {
        // Call our same method, but within the context of our thread
        DataLogger.NewDataDelegate method = new DataLogger.NewDataDelegate(OnNewData);
        // Invoke runs this method again on the UI thread and blocks the calling thread until it
        // finishes.
        Invoke(method, new object[] { paramsList });
        return;
      }

      // Data is ignored while the parent tool's group box is disabled.
      if (!epromToolForm.epromToolFormGroupBox.Enabled)
        return;

      // Only do this while the pull down is disabled (waiting for data from the device)
      if (!timeStampComboBox.Enabled)
      {
        // The selected timestamp is read before Items.Clear resets the selection; 1900-01-01
        // stands for no earlier selection.
        DateTime lastDate = new DateTime(1900, 01, 01);
        if (timeStampComboBox.SelectedIndex != -1)
          lastDate = timeStampList[timeStampComboBox.SelectedIndex];

        timeStampComboBox.Enabled = true;
        restoreButton.Enabled = true;
        UseWaitCursor = false;

        timeStampComboBox.Items.Clear();
        timeStampList.Clear();
        foreach (EpromToolForm.EpromData epromData in epromToolForm.epromDataLinkedList)
        {
          // The item text and the timeStampList entry are added together, which keeps the two
          // lists aligned.
          timeStampComboBox.Items.Add(epromData.timeStamp.ToShortDateString() + @"  " + epromData.timeStamp.ToShortTimeString());
          timeStampList.Add(epromData.timeStamp);
          // Did the selected index lose it's place ?
          if (epromData.timeStamp == lastDate)
            timeStampComboBox.SelectedIndex = timeStampComboBox.Items.Count - 1;
        }

        // If there is a backup and none is currently selected, select one
        if (timeStampComboBox.Items.Count > 1 && timeStampComboBox.SelectedIndex == -1)
          timeStampComboBox.SelectedIndex = 1;

        // Index 0 is the current snapshot, so index 1 above is the first backup. Setting
        // SelectedIndex already runs DisplayChanges through the event. This call also covers the
        // case where no event fired, such as a single entry leaving nothing selected.
        DisplayChanges();

        Text = @"Restore EEPROM Data - Ready";
      }
    }

    private void timeStampComboBox_SelectedIndexChanged(object sender, EventArgs e) {
      DisplayChanges();
    }

    /// <summary>
    /// Rebuilds all rows from scratch. For each of the eeDataCount locations whose backup value
    /// differs from the current one, it adds a row (subject to visibility and access level) and
    /// records the location in changedEeList. No rows appear when nothing is selected, the
    /// timestamp is not found, or the current snapshot itself is selected.
    /// </summary>
    private void DisplayChanges()
    {
      changedParametersListView.Items.Clear();
      changedEeList.Clear();
      logValueList.Clear();

      if (timeStampComboBox.SelectedIndex >= 0)
      {
        DateTime selectedDate = timeStampList[timeStampComboBox.SelectedIndex];

        LinkedListNode<EpromToolForm.EpromData> checkNode = epromToolForm.epromDataLinkedList.First;
        // Linear search for the node whose timestamp matches the selection.
        while (checkNode != null && checkNode.Value.timeStamp != selectedDate)
          checkNode = checkNode.Next;

        // Make sure we didn't get to the end of the list w/out finding a match or to First, which is current 
        if (checkNode != null && checkNode != epromToolForm.epromDataLinkedList.First)
        {
          // Counts the rows added so far, which is also the index of the row being filled.
          int listViewIndex = 0;
          for (int logIndex = 0; logIndex < epromToolForm.eeDataCount; logIndex++)
          {
            if (checkNode.Value.locations[logIndex] != epromToolForm.epromDataLinkedList.First.Value.locations[logIndex])
            {
              // Only do it if the data is visible or the user is a developer
              if (epromToolForm.columnVisibility[logIndex] == (byte)0 || epromToolForm.baseGuiForm.dataLogger.accessLevel >= AccessLevel.Developer)
              {
                // Flag diagnostic columns for the developer only
                if (epromToolForm.baseGuiForm.dataLogger.accessLevel >= AccessLevel.Developer)
                {
                  // restoreButtonClicked finds diagnostic rows by matching this marker text
                  // exactly, so both strings must stay identical.
                  if (epromToolForm.columnVisibility[logIndex] == SqlCeWrapper.EntryKind.Diagnostic)
                    changedParametersListView.Items.Add("Warning: Diagnostic Column");
                  else
                    changedParametersListView.Items.Add("");
                }
                else
                  changedParametersListView.Items.Add("");

                // Developer gets to see the index, the rest don't
                if (epromToolForm.baseGuiForm.dataLogger.accessLevel >= AccessLevel.Developer)
                  changedParametersListView.Items[listViewIndex].SubItems.Add(logIndex.ToString());
                changedParametersListView.Items[listViewIndex].SubItems.Add(epromToolForm.columnInfos[logIndex]);
                // Current comes from the first node and Backup from the selected node; Backup is
                // the value a restore writes.
                changedParametersListView.Items[listViewIndex].SubItems.Add(epromToolForm.epromDataLinkedList.First.Value.locations[logIndex]);
                changedParametersListView.Items[listViewIndex].SubItems.Add(checkNode.Value.locations[logIndex]);

                // Recorded only when a row is added, which keeps changedEeList aligned with the
                // rows.
                changedEeList.Add(logIndex);
                listViewIndex++;
              }
            }
          }
          // Column 0 fits its header. For developers, column 1 is Index and column 2 is
          // Description; otherwise column 1 is Description.
          if (listViewIndex > 0)
          {
            changedParametersListView.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
            if (epromToolForm.baseGuiForm.dataLogger.accessLevel >= AccessLevel.Developer)
            {
              changedParametersListView.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
              // Sometimes it vanishes because it's zero
              if (changedParametersListView.Columns[1].Width < 25)
                changedParametersListView.Columns[1].Width = 25;
              changedParametersListView.Columns[2].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
            else
              changedParametersListView.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
          }
        }
      }
    }

    private void clearAllCheckBoxCheckedChanged(object sender, EventArgs e)
    {
      // Sets every row's check to match the Select All box.
      foreach (ListViewItem p in changedParametersListView.Items)
        p.Checked = clearAllCheckBox.Checked;
    }

    /// <summary>
    /// Counts the ticked rows and the ticked diagnostic rows, asks the user to confirm, then sends
    /// one write command per ticked row using that row's Backup text.
    /// </summary>
    private void restoreButtonClicked(object sender, EventArgs e) {
      bool keepGoing = true;
      // Count number checked and diagnostic ones
      int numParamsChanged = 0;
      int paramsSize = 0;
      foreach (ListViewItem p in changedParametersListView.Items)
        if (p.Checked) {
          numParamsChanged++;
          // Diagnostic rows are recognised only by their marker text, and paramsSize counts them.
          if (p.Text == "Warning: Diagnostic Column")
            paramsSize++;
        }

      // Warn user if diagnostic column
      if (paramsSize > 0) {
        // Choosing OK unticks the diagnostic rows and removes them from the count, so only the
        // other rows go on; Cancel stops everything. Example: 5 rows ticked, 2 of them diagnostic,
        // then OK leaves 3 rows to restore.
        if (MessageBox.Show(this, @"You are attempting to restore " + paramsSize + 
                            @" Diagnostic Column item(s), this is normally not recommended.  Continue ?", @"Are you sure ?",
                             MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK) {
          // Uncheck all the diagnostic column rows
          foreach (ListViewItem p in changedParametersListView.Items)
            if (p.Checked && p.Text == "Warning: Diagnostic Column") {
              p.Checked = false;
              numParamsChanged--;
              paramsSize--;
            }
        } else
          keepGoing = false;
      }

      if (keepGoing) {
        if (numParamsChanged > 0) {
          if (MessageBox.Show(this, @"You are attempting to restore " + numParamsChanged +
                                    @" item(s) to EEPROM, Continue ?", @"Are you sure ?",
                                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK) {
            ISerial port = epromToolForm.baseGuiForm.dataLogger.iSerial;
            string command = "rs ";

            // These products take the "ce " prefix; all others use "rs ".
            if (epromToolForm.baseGuiForm.dataLogger.productID == SqlCeWrapper.Products.Avia266     ||
                epromToolForm.baseGuiForm.dataLogger.productID == SqlCeWrapper.Products.Avia355_10  ||
                epromToolForm.baseGuiForm.dataLogger.productID == SqlCeWrapper.Products.Avia355_14  ||
                epromToolForm.baseGuiForm.dataLogger.productID == SqlCeWrapper.Products.Avia355_5   ||
                epromToolForm.baseGuiForm.dataLogger.productID == SqlCeWrapper.Products.Avia355_7   ||
                epromToolForm.baseGuiForm.dataLogger.productID == SqlCeWrapper.Products.Avia355_X   ||
                epromToolForm.baseGuiForm.dataLogger.productID == SqlCeWrapper.Products.Avia532     ||
                epromToolForm.baseGuiForm.dataLogger.productID == SqlCeWrapper.Products.Mopa266     ||
                epromToolForm.baseGuiForm.dataLogger.productID == SqlCeWrapper.Products.Mopa355     ||
                epromToolForm.baseGuiForm.dataLogger.productID == SqlCeWrapper.Products.Mopa532)
              command = "ce ";

            // Devel returns 4, others 3
            int textIndex = 0;
            int listMax = changedParametersListView.Items.Count;
            // Figure out which column holds the value to restore
            int textValueIndex;
            // Backup sits at subitem 4 for developers and at 3 otherwise, matching the columns
            // added in Load.
            if (epromToolForm.baseGuiForm.dataLogger.accessLevel >= AccessLevel.Developer)
              textValueIndex = 4;
            else
              textValueIndex = 3;

            while (textIndex < listMax) {
              // If this has been checked, do it
              if (changedParametersListView.Items[textIndex].Checked) {
                string param = changedParametersListView.Items[textIndex].SubItems[textValueIndex].Text;
                // A positive width from maxCols makes the value fixed-length. With width 4, "12"
                // becomes "12" plus two spaces, and "123456" becomes "1234". A width of zero or
                // less sends the value unchanged.
                int maxLength = epromToolForm.maxCols[changedEeList[textIndex]];
                if (maxLength > 0) {
                  // Truncate if too long, pad if too short
                  if (param.Length > maxLength)
                    param = param.Substring(0, maxLength);
                  else
                    while (param.Length < maxLength)
                      param += " ";
                }

                // Example: location 17 with value "12" and width 4 gives "rs 17 12" followed by
                // two trailing spaces.
                string convertedString = command + changedEeList[textIndex] + @" " + param;
                // A failed send stops the remaining rows, but the form still enters the waiting
                // state and calls the parent's getEepromButtonClicked below.
                keepGoing = port.SendCommand(convertedString);
                if (!keepGoing) 
                  break;
              }
              textIndex++;
            }
            // Disabling the combo box re-arms OnNewData, so data arriving after the parent's
            // getEepromButtonClicked call rebuilds the timestamps and the changes.
            timeStampComboBox.Enabled = restoreButton.Enabled = false;
            UseWaitCursor = true;
            Text = @"Restore EEPROM Data - Sent, waiting for reply from device";

            // Update new data immediately
            epromToolForm.getEepromButtonClicked(null, null);
          }
        } else {
          MessageBox.Show(this, @"You haven't made any changes to EEPROM, nothing changed.", @"Are you sure ?",
                                 MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }
  }
}
