/*
 * Lets the user edit the date range, the grid of graphs (columns and rows), the axis limits, a
 * plot-interval filter and the parameter lists of one selected graph, then writes these settings
 * to a TimeGraphForm and to the main BaseGuiForm. The constructor loads the current state, and the
 * column and graph selectors choose a graph; graphUpDown_ValueChanged then copies that graph's
 * limits and series into the controls. Each user edit enables the Apply button, which also works
 * as the pending-change flag. applyButton_Click validates, writes everything back, asks the data
 * logger to reload, then copies the limits the graph recalculated back into the up-downs. The
 * counter updateDepth stops the count handlers from re-entering, and the shown flag keeps count
 * changes from being applied before the dialog is on screen. When no graph form is given, the
 * layout, axis and parameter controls are disabled and only the date range and live setting are
 * written back.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.Threading;
using DraveLia;
using static BaseGui.SqlCeWrapper;
// using TextFileWrapper;  (no such namespace in the project; nothing here uses it)

namespace BaseGui
{
  /// <summary>
  /// The form is not exposed to COM.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(false)]
  public class ScaleForm : System.Windows.Forms.Form
  {
    /// <summary>
    /// The graph form being edited; it may be null, and every use that can run in that case checks
    /// for null first.
    /// </summary>
    private TimeGraphForm graphForm;
    /// <summary>
    /// The main form, which supplies and receives the date range, the live setting, the time
    /// display preference and the data logger.
    /// </summary>
    private BaseGuiForm guiForm;
    /// <summary>
    /// columnIndex and graphIndex are the zero-based position of the selected graph, set by the
    /// selector handlers and used by applyButton_Click; updateDepth is non-zero while a count
    /// handler is running.
    /// </summary>
    int graphIndex, columnIndex, updateDepth;

    /// <summary>
    /// These positions stay at -1 until ScaleForm_Shown records them, and ScaleForm_Resize does
    /// nothing while addPrimaryTop is still -1.
    /// </summary>
    int primaryGroupTop = -1, primaryGroupLeft = -1, secondaryGroupTop = -1, secondaryGroupLeft = -1, addPrimaryTop = -1;
    int removePrimaryTop = -1, addSecondaryTop = -1, removeSecondaryTop = -1, addPrimaryLeft = -1, removePrimaryLeft = -1;
    int addSecondaryLeft = -1, removeSecondaryLeft = -1;
    /// <summary>
    /// The sizes recorded when the layout is captured; the constructor marks them as not yet
    /// captured by setting each width to -1.
    /// </summary>
    Size initialFormSize, initialAvailableSize, initialPrimarySize, initialSecondarySize;
    /// <summary>
    /// paramsChanged is set by any edit to the parameter lists and cleared once applyButton_Click
    /// has rebuilt the graph's series; shown gates the automatic apply that follows a change of
    /// column or graph count.
    /// </summary>
    bool paramsChanged, shown;
    /// <summary>
    /// The lowercased search pattern for the available list; null means every allowed parameter is
    /// listed.
    /// </summary>
    Regex searchRegex;

    System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox dateRangeGroupBox;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button applyButton;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.CheckBox liveCheckBox;
    private System.Windows.Forms.Label toLabel;
    private System.Windows.Forms.Label fromLabel;
    private System.Windows.Forms.DateTimePicker toDateTimePicker, fromDateTimePicker;
    private System.Windows.Forms.GroupBox layoutGroupBox;
    private System.Windows.Forms.Label columnLabel, graphsLabel;
    private MyNumericUpDown columnUpDown, graphsUpDown;
    private System.Windows.Forms.GroupBox primaryAxisGroupBox;
    private System.Windows.Forms.CheckBox primaryAutoScaleCheckBox;
    private System.Windows.Forms.Label primaryMinLabel, primaryMaxLabel;
    private MyNumericUpDown primaryMinUpDown, primaryMaxUpDown;
    private System.Windows.Forms.GroupBox secondaryAxisGroupBox;
    private System.Windows.Forms.CheckBox secondaryAutoScaleCheckBox;
    private System.Windows.Forms.Label secondaryMinLabel, secondaryMaxLabel;
    private MyNumericUpDown secondaryMinUpDown, secondaryMaxUpDown;
    private System.Windows.Forms.Button addPrimaryButton, removePrimaryButton;
    private System.Windows.Forms.GroupBox primaryGroupBox;
    private MyListView primaryListView;
    private System.Windows.Forms.GroupBox secondaryGroupBox;
    private MyListView secondaryListView;
    private System.Windows.Forms.GroupBox availableGroupBox;
    private System.Windows.Forms.ListView availableListView;
    private System.Windows.Forms.Button removeSecondaryButton;
    private System.Windows.Forms.Button addSecondaryButton;
    private System.Windows.Forms.Label searchLabel;
    public System.Windows.Forms.TextBox searchTextBox;
    private System.Windows.Forms.Label columnsLabel;
    private MyNumericUpDown columnsUpDown;
    private System.Windows.Forms.Label graphLabel;
    private MyNumericUpDown graphUpDown;
    private System.Windows.Forms.Button fullRangeButton;
    private System.Windows.Forms.GroupBox filterGroupBox;
    private System.Windows.Forms.Label filterMinLabel, filterMaxLabel;
    private MyNumericUpDown filterMinUpDown, filterMaxUpDown;
    private System.Windows.Forms.CheckBox filterCheckBox;
    private System.Windows.Forms.ComboBox filterParamComboBox;
    private System.Windows.Forms.Label filterParamLabel;
    private System.Windows.Forms.ComboBox lineStyleComboBox;

    /// <summary>
    /// timeGraphForm may be null, and then only the date range and live controls stay usable.
    /// </summary>
    public ScaleForm(TimeGraphForm timeGraphForm, BaseGuiForm solrovioGuiForm)
    {
      // The font is set before InitializeComponent so that font-based auto scaling sizes the
      // controls for it.
      Font = solrovioGuiForm.Font;

      InitializeComponent();

      graphForm = timeGraphForm;
      guiForm = solrovioGuiForm;

      initialFormSize.Width = -1;
      initialAvailableSize.Width = -1;
      initialPrimarySize.Width = -1;
      initialSecondarySize.Width = -1;

      // The range the main form is showing now is the starting point for both pickers.
      DateTime earliest = solrovioGuiForm.ViewDataFrom;
      DateTime latest = solrovioGuiForm.ViewDataTo;

      liveCheckBox.Checked = solrovioGuiForm.heartbeatEnabled;
      toDateTimePicker.Enabled = !solrovioGuiForm.heartbeatEnabled;

      if (solrovioGuiForm.heartbeatEnabled)
      {
        // In live mode the end of the range is the current time, not the stored end.
        latest = DateTime.Now;
      }
      else
      {
        latest = solrovioGuiForm.ViewDataTo;
      }

      // When this preference is set the pickers hold UTC times. The apply path turns them back
      // into local time before handing them to the main form.
      if (solrovioGuiForm.alwaysOnTopPreference)
      {
        earliest = earliest.ToUniversalTime();
        latest = latest.ToUniversalTime();
      }

      // The pickers show whole minutes only, so the start is rounded down and the end rounded up.
      // For example, 10:15:42 gives a start of 10:15:00 and an end of 10:16:00. An end already on
      // the minute still moves on a full minute, so 10:15:00 becomes 10:16:00.
      earliest = earliest.AddSeconds(-earliest.Second);
      latest = latest.AddSeconds(60 - latest.Second);

      // The pickers hold whatever the rounding above produced, in local time or UTC depending on
      // the preference.
      fromDateTimePicker.Value = earliest;
      toDateTimePicker.Value = latest;

      // The assignments above fire the pickers' and the live check box's change handlers, which
      // enable Apply, so it is cleared to open the dialog with nothing pending.
      applyButton.Enabled = false;

      if (timeGraphForm != null)
      {
        // This is called directly so that the layout positions are captured before any resize.
        // Until they are captured, the resize handler does nothing. shown is cleared again, so the
        // count assignments below do not go through the apply path until the dialog is shown.
        ScaleForm_Shown(null, null);
        shown = false;

        // Setting this count runs columnsUpDown_ValueChanged if the value changes; the new count
        // equals the current number of columns, so it asks nothing, and shown is false, so it does
        // not apply.
        columnsUpDown.Value = timeGraphForm.timeGraphControl.Count;
        // The row count shown is that of the first column, which matches the column selector's
        // starting value of 1.
        graphsUpDown.Value = timeGraphForm.timeGraphControl[0].Count;

        // The selectors can only reach columns and graphs that exist now.
        columnUpDown.Maximum = columnsUpDown.Value;
        graphUpDown.Maximum = graphsUpDown.Value;

        // The stored float limits are cast to decimal and assigned directly, so they must be
        // finite and inside the up-downs' ranges or the cast or the assignment throws.
        filterMaxUpDown.Value = (decimal)timeGraphForm.rangeFilterMax;
        filterMinUpDown.Value = (decimal)timeGraphForm.rangeFilterMin;
        // Setting Checked only fires its handler when the value changes, so the enabled states are
        // also set explicitly for the case where the filter stays off.
        filterCheckBox.Checked = timeGraphForm.rangeFilterEnabled;
        filterMaxUpDown.Enabled = timeGraphForm.rangeFilterEnabled;
        filterMinUpDown.Enabled = timeGraphForm.rangeFilterEnabled;
        filterParamComboBox.Enabled = timeGraphForm.rangeFilterEnabled;

        // The filter combo offers only parameters at or below the logger's current access level,
        // in the order of paramsList.
        if (solrovioGuiForm.dataLogger.paramsList != null)
        {
          for (LinkedListNode<LogData> logNode = solrovioGuiForm.dataLogger.paramsList.First;
            logNode != null; logNode = logNode.Next)
          {
            if (logNode.Value.accessLevel <= solrovioGuiForm.dataLogger.accessLevel)
            {
              filterParamComboBox.Items.Add(logNode.Value.param);
            }
          }

          // The combo box is not a drop-down list, so the stored name is shown even if it is not
          // among the items.
          filterParamComboBox.Text = timeGraphForm.selectedParamName;
        }

        // The filter assignments above fire handlers that enable Apply again, so it is cleared
        // once more.
        applyButton.Enabled = false;

        // The column order is fixed: sub-item 2 holds the colour and sub-item 3 the line style,
        // and the add, remove, edit and apply code all index those positions.
        availableListView.Columns.Add("PARAMETER");
        availableListView.Columns.Add("DESCRIPTION");
        primaryListView.Columns.Add("PARAMETER");
        primaryListView.Columns.Add("DESCRIPTION");
        primaryListView.Columns.Add("COLOUR");
        primaryListView.Columns.Add("LINE STYLE");
        secondaryListView.Columns.Add("PARAMETER");
        secondaryListView.Columns.Add("DESCRIPTION");
        secondaryListView.Columns.Add("COLOUR");
        secondaryListView.Columns.Add("LINE STYLE");

        // Only the parameter and description columns are sized to their headers; the colour and
        // style columns keep their default width.
        availableListView.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
        availableListView.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
        primaryListView.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
        primaryListView.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
        secondaryListView.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
        secondaryListView.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
      }
      else
      {
        // Without a graph form there is no graph to edit, so every layout, axis and parameter
        // control is disabled.
        columnsUpDown.Enabled = false;
        graphsUpDown.Enabled = false;
        columnUpDown.Enabled = false;
        graphUpDown.Enabled = false;
        primaryAutoScaleCheckBox.Enabled = false;
        secondaryAutoScaleCheckBox.Enabled = false;
        availableListView.Enabled = false;
        primaryListView.Enabled = false;
        secondaryListView.Enabled = false;
        removePrimaryButton.Enabled = false;
        removeSecondaryButton.Enabled = false;
        addPrimaryButton.Enabled = false;
        addSecondaryButton.Enabled = false;
        primaryMaxUpDown.Enabled = false;
        primaryMinUpDown.Enabled = false;
        secondaryMaxUpDown.Enabled = false;
        secondaryMinUpDown.Enabled = false;
      }
    }

    /// <summary>
    /// Records the sizes and positions that ScaleForm_Resize offsets from. It runs once from the
    /// constructor and again on the Shown event, so the stored layout is the one the form has when
    /// it first appears. Setting shown lets later count changes apply at once.
    /// </summary>
    private void ScaleForm_Shown(object sender, EventArgs e)
    {
      initialFormSize = Size;
      initialAvailableSize = availableGroupBox.Size;
      initialPrimarySize = primaryGroupBox.Size;
      initialSecondarySize = secondaryGroupBox.Size;

      primaryGroupTop = primaryGroupBox.Top;
      primaryGroupLeft = primaryGroupBox.Left;
      secondaryGroupTop = secondaryGroupBox.Top;
      secondaryGroupLeft = secondaryGroupBox.Left;
      addPrimaryTop = addPrimaryButton.Top;
      removePrimaryTop = removePrimaryButton.Top;
      addSecondaryTop = addSecondaryButton.Top;
      removeSecondaryTop = removeSecondaryButton.Top;
      addPrimaryLeft = addPrimaryButton.Left;
      removePrimaryLeft = removePrimaryButton.Left;
      addSecondaryLeft = addSecondaryButton.Left;
      removeSecondaryLeft = removeSecondaryButton.Left;

      shown = true;
    }

    private void ScaleForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
    {
      // The highlight is cleared so the outline does not stay on after the dialog closes.
      HighlightSelectedGraph(false);
    }

    /// <summary>
    /// Unchecking live mode re-enables the end picker through liveCheckBox_CheckedChanged, so the
    /// full range can be used as a fixed range.
    /// </summary>
    private void fullRangeButton_Click(object sender, EventArgs e)
    {
      liveCheckBox.Checked = false;

      // The earliest and most recent stored records for the logger's product and system set the
      // two ends of the range.
      DateTime earliest = guiForm.dataLogger.sqlCe.EarliestData(
        guiForm.dataLogger.productID, guiForm.dataLogger.systemID);
      DateTime latest = guiForm.dataLogger.sqlCe.MostRecentData(guiForm.dataLogger.productID,
        guiForm.dataLogger.systemID);

      // Without the preference the times are converted with ToLocalTime; with it they are shown as
      // returned, which fits the constructor showing UTC in that case.
      if (!guiForm.alwaysOnTopPreference)
      {
        fromDateTimePicker.Value = earliest.ToLocalTime();
        toDateTimePicker.Value = latest.ToLocalTime();
      }
      else
      {
        fromDateTimePicker.Value = earliest;
        toDateTimePicker.Value = latest;
      }
    }

    /// <summary>
    /// Builds the filter from the search text and rebuilds the lists. For example, typing "temp"
    /// keeps every parameter whose name or description contains "temp" in any case.
    /// </summary>
    private void searchTextBox_TextChanged(object sender, EventArgs e)
    {
      if (searchTextBox.Text != "")
      {
        try
        {
          // An invalid pattern throws ArgumentException while the user is still typing. In that
          // case a fallback pattern is used that matches any text containing a character that is
          // not a letter or digit.
          searchRegex = new Regex(searchTextBox.Text.ToLower());
        }
        catch (ArgumentException)
        {
          searchRegex = new Regex("[^a-zA-Z0-9]");
        }
      }
      else
      {
        searchRegex = null;
      }

      // These calls rebuild the available list with the new filter.
      columnUpDown_ValueChanged(sender, e);
      graphUpDown_ValueChanged(sender, e);
    }

    /// <summary>
    /// Changes the number of columns. A smaller count asks before removing; a larger count selects
    /// the new last column; then, once the dialog is shown, the change is applied to the graph form
    /// at once.
    /// </summary>
    private void columnsUpDown_ValueChanged(object sender, EventArgs e)
    {
      // This guard stops re-entry. Setting the value back on cancel, or changing the related
      // up-downs, fires this handler again.
      if (updateDepth == 0)
      {
        updateDepth++;

        bool proceed = true;

        // Columns are always removed from the end, so only the last column's parameters are listed
        // for confirmation.
        if (columnsUpDown.Value < graphForm.timeGraphControl.Count)
        {
          string strSeries = "";
          // For example, reducing from three columns to two lists every series of every graph in
          // the third column, joined with commas.
          foreach (TimeGraphControl t in graphForm.timeGraphControl[graphForm.timeGraphControl.Count - 1])
          {
            foreach (TimeGraphControl.Series s in t.seriesList)
            {
              if (strSeries.Length > 0)
              {
                strSeries = strSeries + ", ";
              }
              strSeries = strSeries + s.description;
            }
          }

          if (strSeries.Length > 0)
          {
            // The wording depends on how many graphs the last column holds, not on how many series
            // are listed.
            if (graphForm.timeGraphControl[graphForm.timeGraphControl.Count - 1].Count > 1)
            {
              strSeries = "The parameters " + strSeries;
            }
            else
            {
              strSeries = "The parameter " + strSeries;
            }

            strSeries = strSeries + "\nwill be removed - Are you sure?";

            if (MessageBox.Show(this, strSeries, "Question",
              MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
            {
              proceed = false;
            }
          }
        }

        if (proceed)
        {
          if (columnsUpDown.Value > graphForm.timeGraphControl.Count)
          {
            // A new column starts with a single graph, and the selection moves to it.
            graphUpDown.Value = 1;
            // Because updateDepth is already raised, the graphsUpDown assignment below does not
            // run its own handler.
            graphUpDown.Maximum = 1;
            graphsUpDown.Value = 1;
            // Maximum is raised before Value, because a Value above Maximum throws.
            columnUpDown.Maximum = columnsUpDown.Value;
            // This assignment runs columnUpDown_ValueChanged, which goes on to
            // graphUpDown_ValueChanged, and that creates the new column before its graph is read.
            columnUpDown.Value = columnsUpDown.Value;
          }
          else if (columnUpDown.Value > columnsUpDown.Value)
          {
            columnUpDown.Value = columnsUpDown.Value;
            columnUpDown.Maximum = columnsUpDown.Value;
          }

          if (shown)
          {
            // applyButton_Click adds or removes whole columns until the count matches
            // columnsUpDown.
            applyButton_Click(null, null);
          }

          HighlightSelectedGraph(true);
        }
        else
        {
          // The count goes back to the current number of columns. The depth guard makes sure this
          // does not ask again.
          columnsUpDown.Value = graphForm.timeGraphControl.Count;
        }

        updateDepth--;
      }
    }

    /// <summary>
    /// Changes the number of graphs in the selected column, asking first when a graph that holds
    /// series would be removed, then applying at once when the dialog is shown.
    /// </summary>
    private void graphsUpDown_ValueChanged(object sender, EventArgs e)
    {
      if (updateDepth == 0)
      {
        updateDepth++;

        bool proceed = true;
        // The graph count refers to the selected column, and graphs are removed from the end of
        // it.
        int z = (int)columnUpDown.Value - 1;
        // m is the number of series in the last graph of the selected column. For example, going
        // from three graphs to two asks only when the third graph has at least one series.
        int m = graphForm.timeGraphControl[z][graphForm.timeGraphControl[z].Count - 1].seriesList.Count;

        // Confirmation is asked for only when the last graph has at least one series.
        if (graphsUpDown.Value < graphForm.timeGraphControl[z].Count && m > 0)
        {
          string strSeries = "";
          foreach (TimeGraphControl.Series s in graphForm.timeGraphControl[z][graphForm.timeGraphControl[z].Count - 1].seriesList)
          {
            if (strSeries.Length > 0)
            {
              strSeries = strSeries + "; ";
            }
            strSeries = strSeries + s.description;
          }

          strSeries = "The graph with parameters\n" + strSeries + "\nwill be removed - Are you sure?";

          if (MessageBox.Show(this, strSeries, "Parameter lost",
            MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
          {
            proceed = false;
          }
        }

        if (proceed)
        {
          if (graphsUpDown.Value > graphForm.timeGraphControl[z].Count)
          {
            // As in the column handler, Maximum goes up before Value so the assignment stays in
            // range.
            graphUpDown.Maximum = graphsUpDown.Value;
            graphUpDown.Value = graphsUpDown.Value;
          }
          else if (graphUpDown.Value > graphsUpDown.Value)
          {
            graphUpDown.Value = graphsUpDown.Value;
            graphUpDown.Maximum = graphsUpDown.Value;
          }

          if (shown)
          {
            applyButton_Click(null, null);
          }

          HighlightSelectedGraph(true);
        }
        else
        {
          // On cancel the count goes back to the current number of graphs in the column; the depth
          // guard keeps this from asking again.
          graphsUpDown.Value = graphForm.timeGraphControl[z].Count;
        }

        updateDepth--;
      }
    }

    /// <summary>
    /// Selects a column and keeps the graph selector and the row count in step with that column
    /// before the selected graph is loaded.
    /// </summary>
    private void columnUpDown_ValueChanged(object sender, EventArgs e)
    {
      // The up-down counts from 1, but the lists index from 0.
      columnIndex = (int)columnUpDown.Value - 1;

      // A column that does not exist yet is skipped here; graphUpDown_ValueChanged creates it.
      if (graphForm != null && columnIndex < graphForm.timeGraphControl.Count)
      {
        // The graph selection is lowered to the column's last graph before Maximum is set to that
        // count.
        if (graphUpDown.Value > graphForm.timeGraphControl[columnIndex].Count)
        {
          graphUpDown.Value = graphForm.timeGraphControl[columnIndex].Count;
        }

        graphUpDown.Maximum = graphForm.timeGraphControl[columnIndex].Count;
        // The row count follows the selected column, so columns with different numbers of graphs
        // each show their own count.
        graphsUpDown.Value = graphForm.timeGraphControl[columnIndex].Count;
      }

      // Always loads the selected graph into the controls, even when the column is new.
      graphUpDown_ValueChanged(sender, e);
    }

    /// <summary>
    /// Loads the selected graph's scaling, limits and series into the controls and rebuilds all
    /// three parameter lists.
    /// </summary>
    private void graphUpDown_ValueChanged(object sender, EventArgs e)
    {
      // Pending edits belong to the graph that was selected before, so they are applied before the
      // index changes.
      if (applyButton.Enabled)
      {
        applyButton_Click(null, null);
      }

      graphIndex = (int)graphUpDown.Value - 1;

      if (graphForm != null)
      {
        // The selected column and graph may not exist yet when the counts were just raised. They
        // are created here so the indexing below cannot go out of range.
        while ((decimal)graphForm.timeGraphControl.Count < columnsUpDown.Value)
        {
          graphForm.AddGraph(graphForm.timeGraphControl.Count);
        }

        while (graphForm.timeGraphControl[columnIndex].Count <= graphIndex)
        {
          graphForm.AddGraph(columnIndex);
        }

        // From here on the controls are filled from this graph; every assignment that fires a
        // change handler enables Apply, which is cleared at the end.
        TimeGraphControl timeGraph = graphForm.timeGraphControl[columnIndex][graphIndex];
        primaryAutoScaleCheckBox.Checked = timeGraph.yPrimaryAutoScale;
        secondaryAutoScaleCheckBox.Checked = timeGraph.ySecondaryAutoScale;
        // The secondary auto scale box is usable only while the graph shows secondary tick labels.
        secondaryAutoScaleCheckBox.Enabled = timeGraph.ySecondaryTickLabels;

        HighlightSelectedGraph(true);

        // If the graph's limit lies outside the control's range and can be doubled as a decimal, the
        // range is widened to twice the limit, so the value can be shown with room to spare. For
        // example, a limit of 300000
        // gives a Maximum of 600000. When the value is zero or below, the bound is halved instead
        // of doubled.
        if (FitsDecimal(timeGraph.yPrimaryMax) && timeGraph.yPrimaryMax > (float)primaryMaxUpDown.Maximum)
        {
          primaryMaxUpDown.Maximum = (decimal)timeGraph.yPrimaryMax;
          if (primaryMaxUpDown.Maximum > 0)
          {
            primaryMaxUpDown.Maximum *= 2;
          }
          else
          {
            primaryMaxUpDown.Maximum /= 2;
          }
        }
        if (FitsDecimal(timeGraph.yPrimaryMin) && timeGraph.yPrimaryMax < (float)primaryMaxUpDown.Minimum)
        {
          primaryMaxUpDown.Minimum = (decimal)timeGraph.yPrimaryMin;
          if (primaryMaxUpDown.Minimum < 0)
          {
            primaryMaxUpDown.Minimum *= 2;
          }
          else
          {
            primaryMaxUpDown.Minimum /= 2;
          }
        }
        if (FitsDecimal(timeGraph.ySecondaryMax) && timeGraph.ySecondaryMax > (float)secondaryMaxUpDown.Maximum)
        {
          secondaryMaxUpDown.Maximum = (decimal)timeGraph.ySecondaryMax;
          if (secondaryMaxUpDown.Maximum > 0)
          {
            secondaryMaxUpDown.Maximum *= 2;
          }
          else
          {
            secondaryMaxUpDown.Maximum /= 2;
          }
        }
        if (FitsDecimal(timeGraph.ySecondaryMin) && timeGraph.ySecondaryMax < (float)secondaryMaxUpDown.Minimum)
        {
          secondaryMaxUpDown.Minimum = (decimal)timeGraph.ySecondaryMin;
          if (secondaryMaxUpDown.Minimum < 0)
          {
            secondaryMaxUpDown.Minimum *= 2;
          }
          else
          {
            secondaryMaxUpDown.Minimum /= 2;
          }
        }
        if (FitsDecimal(timeGraph.yPrimaryMin) && timeGraph.yPrimaryMin > (float)primaryMinUpDown.Maximum)
        {
          primaryMinUpDown.Maximum = (decimal)timeGraph.yPrimaryMin;
          if (primaryMinUpDown.Maximum > 0)
          {
            primaryMinUpDown.Maximum *= 2;
          }
          else
          {
            primaryMinUpDown.Maximum /= 2;
          }
        }
        // For example, a minimum of -300000 below the control's Minimum sets the Minimum to
        // -600000.
        if (FitsDecimal(timeGraph.yPrimaryMin) && timeGraph.yPrimaryMin < (float)primaryMinUpDown.Minimum)
        {
          primaryMinUpDown.Minimum = (decimal)timeGraph.yPrimaryMin;
          if (primaryMinUpDown.Minimum < 0)
          {
            primaryMinUpDown.Minimum *= 2;
          }
          else
          {
            primaryMinUpDown.Minimum /= 2;
          }
        }
        if (FitsDecimal(timeGraph.ySecondaryMin) && timeGraph.ySecondaryMin > (float)secondaryMinUpDown.Maximum)
        {
          secondaryMinUpDown.Maximum = (decimal)timeGraph.ySecondaryMin;
          if (secondaryMinUpDown.Maximum > 0)
          {
            secondaryMinUpDown.Maximum *= 2;
          }
          else
          {
            secondaryMinUpDown.Maximum /= 2;
          }
        }
        if (FitsDecimal(timeGraph.ySecondaryMin) && timeGraph.ySecondaryMin < (float)secondaryMinUpDown.Minimum)
        {
          secondaryMinUpDown.Minimum = (decimal)timeGraph.ySecondaryMin;
          if (secondaryMinUpDown.Minimum < 0)
          {
            secondaryMinUpDown.Minimum *= 2;
          }
          else
          {
            secondaryMinUpDown.Minimum /= 2;
          }
        }

        // Limits that do not fit a decimal (infinite, NaN or very large) are skipped because the
        // cast would throw OverflowException. Values outside the control's range are skipped because assigning them
        // to Value would throw.
        if (FitsDecimal(timeGraph.yPrimaryMax) && timeGraph.yPrimaryMax != float.PositiveInfinity &&
          timeGraph.yPrimaryMax != float.NegativeInfinity &&
          (decimal)timeGraph.yPrimaryMax >= primaryMaxUpDown.Minimum &&
          (decimal)timeGraph.yPrimaryMax <= primaryMaxUpDown.Maximum)
        {
          // DecimalPlaces is set after Value, so the graph's setting replaces any change
          // primaryMaxUpDown_ValueChanged made while Value was set.
          primaryMaxUpDown.Value = (decimal)timeGraph.yPrimaryMax;
          primaryMaxUpDown.DecimalPlaces = timeGraph.yPrimaryDecimalPlaces;
        }
        if (FitsDecimal(timeGraph.yPrimaryMin) && timeGraph.yPrimaryMin != float.PositiveInfinity &&
          timeGraph.yPrimaryMin != float.NegativeInfinity &&
          (decimal)timeGraph.yPrimaryMin >= primaryMinUpDown.Minimum &&
          (decimal)timeGraph.yPrimaryMin <= primaryMinUpDown.Maximum)
        {
          primaryMinUpDown.Value = (decimal)timeGraph.yPrimaryMin;
          primaryMinUpDown.DecimalPlaces = timeGraph.yPrimaryDecimalPlaces;
        }

        if (FitsDecimal(timeGraph.ySecondaryMax) && timeGraph.ySecondaryMax != float.PositiveInfinity &&
          timeGraph.ySecondaryMax != float.NegativeInfinity &&
          (decimal)timeGraph.ySecondaryMax >= secondaryMaxUpDown.Minimum &&
          (decimal)timeGraph.ySecondaryMax <= secondaryMaxUpDown.Maximum)
        {
          secondaryMaxUpDown.Value = (decimal)timeGraph.ySecondaryMax;
          secondaryMaxUpDown.DecimalPlaces = timeGraph.ySecondaryDecimalPlaces;
        }
        if (FitsDecimal(timeGraph.ySecondaryMin) && timeGraph.ySecondaryMin != float.PositiveInfinity &&
          timeGraph.ySecondaryMin != float.NegativeInfinity &&
          (decimal)timeGraph.ySecondaryMin >= secondaryMinUpDown.Minimum &&
          (decimal)timeGraph.ySecondaryMin <= secondaryMinUpDown.Maximum)
        {
          secondaryMinUpDown.Value = (decimal)timeGraph.ySecondaryMin;
          secondaryMinUpDown.DecimalPlaces = timeGraph.ySecondaryDecimalPlaces;
        }

        // Manual limits can be edited only while auto scale is off on that axis.
        primaryMaxUpDown.Enabled = !timeGraph.yPrimaryAutoScale;
        primaryMinUpDown.Enabled = !timeGraph.yPrimaryAutoScale;
        secondaryMaxUpDown.Enabled = !timeGraph.ySecondaryAutoScale;
        secondaryMinUpDown.Enabled = !timeGraph.ySecondaryAutoScale;

        // Only the available list is held from redrawing while all three lists are cleared and
        // refilled in paramsList order.
        availableListView.BeginUpdate();
        availableListView.Items.Clear();
        primaryListView.Items.Clear();
        secondaryListView.Items.Clear();

        if (guiForm.dataLogger.paramsList != null)
        {
          for (LinkedListNode<LogData> logNode = guiForm.dataLogger.paramsList.First;
            logNode != null; logNode = logNode.Next)
          {
            // Parameters already on the graph go to the primary or secondary list by their series
            // axis; all others are candidates for the available list.
            if (graphForm.paramIDs[columnIndex][graphIndex].Contains(logNode.Value.ParamID))
            {
              // This looks for the position of the parameter in the graph's ID list. The colour
              // and line style at that same position in seriesList are then used, so the two lists
              // must stay in the same order.
              int k = 0;
              for (; graphForm.paramIDs[columnIndex][graphIndex][k] != logNode.Value.ParamID &&
                k < graphForm.paramIDs[columnIndex][graphIndex].Count; k++)
              {
              }

              if (k < graphForm.paramIDs[columnIndex][graphIndex].Count)
              {
                ListViewItem newListViewItem = new ListViewItem(logNode.Value.param);
                newListViewItem.SubItems.Add(logNode.Value.description);
                // The colour cell has no text and shows its colour as a background, which only
                // appears once UseItemStyleForSubItems is false.
                newListViewItem.SubItems.Add("");
                newListViewItem.UseItemStyleForSubItems = false;
                newListViewItem.SubItems[2].BackColor = timeGraph.seriesList[k].color;
                switch (timeGraph.seriesList[k].lineStyle)
                {
                  case TimeGraphControl.LineStyle.Block:
                    newListViewItem.SubItems.Add("BLOCK");
                    break;

                  case TimeGraphControl.LineStyle.Solid:
                    newListViewItem.SubItems.Add("SOLID");
                    break;

                  case TimeGraphControl.LineStyle.Dashed:
                    newListViewItem.SubItems.Add("DASHED");
                    break;

                  case TimeGraphControl.LineStyle.Dotted:
                    newListViewItem.SubItems.Add("DOTTED");
                    break;
                }

                // Any axis other than Primary puts the item in the secondary list.
                if (timeGraph.seriesList[k].axis == TimeGraphControl.Axis.Primary)
                {
                  primaryListView.Items.Add(newListViewItem);
                }
                else
                {
                  secondaryListView.Items.Add(newListViewItem);
                }
              }
            }
            else
            {
              // EPROM parameters are also offered at debug access level, even when their own
              // access level is higher.
              if (logNode.Value.accessLevel <= guiForm.dataLogger.accessLevel ||
                ((logNode.Value.paramType == ParamType.Eprom) &&
                (guiForm.dataLogger.accessLevel >= AccessLevel.Debug)))
              {
                // The pattern was lowercased when it was built, and the names are lowercased here,
                // so the search ignores case. A null regex means there is no filter.
                if (searchRegex == null || (logNode.Value.param != null && searchRegex.IsMatch(logNode.Value.param.ToLower())) ||
                  (logNode.Value.description != null && searchRegex.IsMatch(logNode.Value.description.ToLower())))
                {
                  ListViewItem newListViewItem = new ListViewItem(logNode.Value.param);
                  newListViewItem.SubItems.Add(logNode.Value.description);
                  availableListView.Items.Add(newListViewItem);
                }
              }
            }
          }
        }

        // Ends the update begun before the lists were cleared.
        availableListView.EndUpdate();
      }

      // The loads above are not user edits, so no pending change is left after a graph is
      // selected.
      applyButton.Enabled = false;
    }

    /// <summary>
    /// Outlines the graph chosen by the two selectors and removes the outline from every other
    /// graph; passing false removes every outline. For example, with two columns of one graph and
    /// column 2 selected, only graph [1][0] is outlined. A graph is invalidated only when its flag
    /// actually changes, which avoids needless repaints.
    /// </summary>
    private void HighlightSelectedGraph(bool live)
    {
      if (graphForm == null)
      {
        return;
      }

      bool a = columnsUpDown.Value > 1;
      bool b = graphsUpDown.Value > 1;

      int y = (int)columnUpDown.Value - 1;
      int z = (int)graphUpDown.Value - 1;

      for (int i = 0; i < graphForm.timeGraphControl.Count; i++)
      {
        for (int j = 0; j < graphForm.timeGraphControl[i].Count; j++)
        {
          // The outline is shown only while the dialog is live and there is more than one graph.
          // With a single graph there is nothing to pick out.
          bool d = live && (a || b) && i == y && j == z;

          if (graphForm.timeGraphControl[i][j].highlightOutline != d)
          {
            graphForm.timeGraphControl[i][j].highlightOutline = d;
            graphForm.timeGraphControl[i][j].Invalidate();
          }
        }
      }
    }

    /// <summary>
    /// The limit is half of decimal.MaxValue so the doubling in graphUpDown_ValueChanged cannot
    /// overflow; for example, 1e20 passes and 1e30 does not.
    /// </summary>
    private static bool FitsDecimal(float v)
    {
      // True when the value and its double both fit a decimal; false for infinity and NaN.
      return Math.Abs((double)v) < (double)decimal.MaxValue / 2;
    }

    /// <summary>
    /// Each edit handler from here on enables Apply, which graphUpDown_ValueChanged and
    /// okButton_Click read as the sign of pending changes.
    /// </summary>
    private void fromDateTimePicker_ValueChanged(object sender, EventArgs e)
    {
      applyButton.Enabled = true;
    }

    private void toDateTimePicker_ValueChanged(object sender, EventArgs e)
    {
      applyButton.Enabled = true;
    }

    /// <summary>
    /// Under auto scale the manual limits are disabled, and ValidateInput skips their range check.
    /// </summary>
    private void primaryAutoScaleCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      primaryMaxUpDown.Enabled = !primaryAutoScaleCheckBox.Checked;
      primaryMinUpDown.Enabled = !primaryAutoScaleCheckBox.Checked;
      applyButton.Enabled = true;
    }

    private void secondaryAutoScaleCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      secondaryMaxUpDown.Enabled = !secondaryAutoScaleCheckBox.Checked;
      secondaryMinUpDown.Enabled = !secondaryAutoScaleCheckBox.Checked;
      applyButton.Enabled = true;
    }

    /// <summary>
    /// While live is checked the end picker is disabled and ValidateInput does not check the date
    /// order.
    /// </summary>
    private void liveCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      toDateTimePicker.Enabled = !liveCheckBox.Checked;
      applyButton.Enabled = true;
    }

    /// <summary>
    /// The filter limits and parameter are only editable while the filter is enabled.
    /// </summary>
    private void filterCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      filterMaxUpDown.Enabled = filterCheckBox.Checked;
      filterMinUpDown.Enabled = filterCheckBox.Checked;
      filterParamComboBox.Enabled = filterCheckBox.Checked;
      applyButton.Enabled = true;
    }

    /// <summary>
    /// Typing marks a change before the up-down commits its text, so Apply is available straight
    /// away.
    /// </summary>
    private void primaryMaxUpDown_KeyPress(object sender, KeyPressEventArgs e)
    {
      applyButton.Enabled = true;
    }

    /// <summary>
    /// Normalises the decimal separator in the text and widens DecimalPlaces so a value typed with
    /// more digits is not shown cut short.
    /// </summary>
    private void primaryMaxUpDown_ValueChanged(object sender, EventArgs e)
    {
      // A decimal point typed in the other culture's style is swapped for the current separator.
      // This is done only when the current separator is missing from the text.
      if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
      {
        bool a = primaryMaxUpDown.Text.Contains(".");
        bool b = primaryMaxUpDown.Text.Contains(",");

        if (a && !b)
        {
          // For example, with a comma culture the text "1.5" becomes "1,5"; a text already holding
          // a comma is left alone.
          primaryMaxUpDown.Text = primaryMaxUpDown.Text.Replace('.', ',');
        }
      }
      else if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".")
      {
        bool a = primaryMaxUpDown.Text.Contains(",");
        bool b = primaryMaxUpDown.Text.Contains(".");

        if (a && !b)
        {
          primaryMaxUpDown.Text = primaryMaxUpDown.Text.Replace(',', '.');
        }
      }

      // The count of digits in the value that the text does not show is added to the decimal
      // places, but only while the total stays below 10. For example, a value of 1.2345 shown as
      // "1.23" gives 6 - 4 = 2, so two decimal places are added, making 4.
      int n = primaryMaxUpDown.Value.ToString(CultureInfo.InvariantCulture).TrimEnd('0').Length - primaryMaxUpDown.Text.Length;

      if (n > 0)
      {
        if (primaryMaxUpDown.DecimalPlaces + n < 10)
        {
          primaryMaxUpDown.DecimalPlaces += n;
        }
      }

      applyButton.Enabled = true;
    }

    private void primaryMinUpDown_KeyPress(object sender, KeyPressEventArgs e)
    {
      applyButton.Enabled = true;
    }

    /// <summary>
    /// Same steps as primaryMaxUpDown_ValueChanged, for the primary minimum.
    /// </summary>
    private void primaryMinUpDown_ValueChanged(object sender, EventArgs e)
    {
      if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
      {
        bool a = primaryMinUpDown.Text.Contains(".");
        bool b = primaryMinUpDown.Text.Contains(",");

        if (a && !b)
        {
          primaryMinUpDown.Text = primaryMinUpDown.Text.Replace('.', ',');
        }
      }
      else if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".")
      {
        bool a = primaryMinUpDown.Text.Contains(",");
        bool b = primaryMinUpDown.Text.Contains(".");

        if (a && !b)
        {
          primaryMinUpDown.Text = primaryMinUpDown.Text.Replace(',', '.');
        }
      }

      int n = primaryMinUpDown.Value.ToString(CultureInfo.InvariantCulture).TrimEnd('0').Length - primaryMinUpDown.Text.Length;

      if (n > 0)
      {
        if (primaryMinUpDown.DecimalPlaces + n < 10)
        {
          primaryMinUpDown.DecimalPlaces += n;
        }
      }

      applyButton.Enabled = true;
    }

    private void secondaryMaxUpDown_KeyPress(object sender, KeyPressEventArgs e)
    {
      applyButton.Enabled = true;
    }

    /// <summary>
    /// Same steps as primaryMaxUpDown_ValueChanged, for the secondary maximum.
    /// </summary>
    private void secondaryMaxUpDown_ValueChanged(object sender, EventArgs e)
    {
      if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
      {
        bool a = secondaryMaxUpDown.Text.Contains(".");
        bool b = secondaryMaxUpDown.Text.Contains(",");

        if (a && !b)
        {
          secondaryMaxUpDown.Text = secondaryMaxUpDown.Text.Replace('.', ',');
        }
      }
      else if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".")
      {
        bool a = secondaryMaxUpDown.Text.Contains(",");
        bool b = secondaryMaxUpDown.Text.Contains(".");

        if (a && !b)
        {
          secondaryMaxUpDown.Text = secondaryMaxUpDown.Text.Replace(',', '.');
        }
      }

      int n = secondaryMaxUpDown.Value.ToString(CultureInfo.InvariantCulture).TrimEnd('0').Length - secondaryMaxUpDown.Text.Length;

      if (n > 0)
      {
        if (secondaryMaxUpDown.DecimalPlaces + n < 10)
        {
          secondaryMaxUpDown.DecimalPlaces += n;
        }
      }

      applyButton.Enabled = true;
    }

    private void secondaryMinUpDown_KeyPress(object sender, KeyPressEventArgs e)
    {
      applyButton.Enabled = true;
    }

    /// <summary>
    /// Same steps as primaryMaxUpDown_ValueChanged, for the secondary minimum.
    /// </summary>
    private void secondaryMinUpDown_ValueChanged(object sender, EventArgs e)
    {
      if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
      {
        bool a = secondaryMinUpDown.Text.Contains(".");
        bool b = secondaryMinUpDown.Text.Contains(",");

        if (a && !b)
        {
          secondaryMinUpDown.Text = secondaryMinUpDown.Text.Replace('.', ',');
        }
      }
      else if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".")
      {
        bool a = secondaryMinUpDown.Text.Contains(",");
        bool b = secondaryMinUpDown.Text.Contains(".");

        if (a && !b)
        {
          secondaryMinUpDown.Text = secondaryMinUpDown.Text.Replace(',', '.');
        }
      }

      int n = secondaryMinUpDown.Value.ToString(CultureInfo.InvariantCulture).TrimEnd('0').Length - secondaryMinUpDown.Text.Length;

      if (n > 0)
      {
        if (secondaryMinUpDown.DecimalPlaces + n < 10)
        {
          secondaryMinUpDown.DecimalPlaces += n;
        }
      }

      applyButton.Enabled = true;
    }

    /// <summary>
    /// Moves the selected parameters back to the available list and marks the series for rebuilding
    /// on the next apply.
    /// </summary>
    private void removePrimaryButton_Click(object sender, EventArgs e)
    {
      foreach (ListViewItem item in primaryListView.SelectedItems)
      {
        primaryListView.Items.Remove(item);
        // Sub-item 3 is removed before sub-item 2 so the index of the colour column does not
        // shift. This leaves the two columns the available list uses.
        item.SubItems.RemoveAt(3);
        item.SubItems.RemoveAt(2);
        availableListView.Items.Add(item);
        paramsChanged = true;
        applyButton.Enabled = true;
      }
    }

    /// <summary>
    /// Moves the selected available parameters onto the primary axis with a new colour and a blank
    /// line style.
    /// </summary>
    private void addPrimaryButton_Click(object sender, EventArgs e)
    {
      foreach (ListViewItem item in availableListView.SelectedItems)
      {
        availableListView.Items.Remove(item);
        // The colour and line style columns are added. A blank line style is treated as BLOCK when
        // applying.
        item.SubItems.Add("");
        item.SubItems.Add("");
        item.UseItemStyleForSubItems = false;
        // The colour is chosen before the item is added, so in a multiple selection each item gets
        // the next colour in turn.
        item.SubItems[2].BackColor = AddParamColor();
        primaryListView.Items.Add(item);
        paramsChanged = true;
        applyButton.Enabled = true;
      }
    }

    /// <summary>
    /// Same as removePrimaryButton_Click, for the secondary list.
    /// </summary>
    private void removeSecondaryButton_Click(object sender, EventArgs e)
    {
      foreach (ListViewItem item in secondaryListView.SelectedItems)
      {
        secondaryListView.Items.Remove(item);
        item.SubItems.RemoveAt(3);
        item.SubItems.RemoveAt(2);
        availableListView.Items.Add(item);
        paramsChanged = true;
        applyButton.Enabled = true;
      }
    }

    /// <summary>
    /// Same as addPrimaryButton_Click, for the secondary list.
    /// </summary>
    private void addSecondaryButton_Click(object sender, EventArgs e)
    {
      foreach (ListViewItem item in availableListView.SelectedItems)
      {
        availableListView.Items.Remove(item);
        item.SubItems.Add("");
        item.SubItems.Add("");
        item.UseItemStyleForSubItems = false;
        item.SubItems[2].BackColor = AddParamColor();
        secondaryListView.Items.Add(item);
        paramsChanged = true;
        applyButton.Enabled = true;
      }
    }

    /// <summary>
    /// For example, with two parameters on the primary axis and one on the secondary, the count is
    /// 3 and the colour is pink.
    /// </summary>
    private Color AddParamColor()
    {
      // The colour is picked by how many parameters are already on both axes. Seven colours are
      // used, and from the eighth parameter on the colour is always red.
      int z = primaryListView.Items.Count + secondaryListView.Items.Count;

      switch (z)
      {
        case 0:
          return Color.Red;

        case 1:
          return Color.Green;

        case 2:
          return Color.Blue;

        case 3:
          return Color.Pink;

        case 4:
          return Color.Orange;

        case 5:
          return Color.Navy;

        case 6:
          return Color.Goldenrod;

        default:
          return Color.Red;
      }
    }

    private void availableListView_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      // Double-clicking an available parameter always adds it to the primary axis.
      addPrimaryButton_Click(null, null);
    }

    /// <summary>
    /// With exactly one parameter selected, a double-click opens a colour dialog starting at its
    /// current colour; a change is marked only when the chosen colour differs.
    /// </summary>
    private void primaryListView_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      if (primaryListView.SelectedItems.Count == 1)
      {
        ColorDialog colorDlg = new ColorDialog();

        colorDlg.Color = primaryListView.SelectedItems[0].SubItems[2].BackColor;

        if (colorDlg.ShowDialog(this) == DialogResult.OK)
        {
          if (primaryListView.SelectedItems[0].SubItems[2].BackColor != colorDlg.Color)
          {
            primaryListView.SelectedItems[0].SubItems[2].BackColor = colorDlg.Color;
            applyButton.Enabled = true;
            paramsChanged = true;
          }
        }
      }
    }

    /// <summary>
    /// Same as primaryListView_MouseDoubleClick, for the secondary list.
    /// </summary>
    private void secondaryListView_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      if (secondaryListView.SelectedItems.Count == 1)
      {
        ColorDialog colorDlg = new ColorDialog();

        colorDlg.Color = secondaryListView.SelectedItems[0].SubItems[2].BackColor;

        if (colorDlg.ShowDialog(this) == DialogResult.OK)
        {
          if (secondaryListView.SelectedItems[0].SubItems[2].BackColor != colorDlg.Color)
          {
            secondaryListView.SelectedItems[0].SubItems[2].BackColor = colorDlg.Color;
            applyButton.Enabled = true;
            paramsChanged = true;
          }
        }
      }
    }

    /// <summary>
    /// Checks the axis, date and filter ranges and then widens very narrow manual axis ranges;
    /// returns false after showing a message for the first failing check.
    /// </summary>
    private bool ValidateInput()
    {
      bool d = true;

      // Only the first failing check is reported. The filter range may have equal ends, but axis
      // and date ranges may not.
      if (graphForm != null && primaryAutoScaleCheckBox.Checked == false && primaryMinUpDown.Value >= primaryMaxUpDown.Value)
      {
        d = false;
        MessageBox.Show(this, "Primary axis maximum must greater than the minimum",
          "User input error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
      else if (graphForm != null && secondaryAutoScaleCheckBox.Checked == false && secondaryMinUpDown.Value >= secondaryMaxUpDown.Value)
      {
        d = false;
        MessageBox.Show(this, "Secondary axis maximum must greater than the minimum",
          "User input error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
      else if (liveCheckBox.Checked == false && fromDateTimePicker.Value >= toDateTimePicker.Value)
      {
        d = false;
        MessageBox.Show(this, "Date range end must greater than the start",
          "User input error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
      else if (filterCheckBox.Checked == true && filterMinUpDown.Value > filterMaxUpDown.Value)
      {
        d = false;
        MessageBox.Show(this, "Plot interval minimum must be less than the maximum",
          "User input error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }

      // Equal or reversed limits were rejected above, so the widening only ever sees ranges where
      // the maximum is above the minimum by less than 0.00001.
      if (d)
      {
        // A manual range narrower than 0.00001 is widened outward to the next 5-decimal step. For
        // example, a minimum of 1.000003 and a maximum of 1.000007 become 1.00000 and 1.00001.
        if ((primaryAutoScaleCheckBox.Checked == false) && (primaryMaxUpDown.Value - primaryMinUpDown.Value < (decimal)0.00001))
        {
          // Setting these values fires their ValueChanged handlers, which enable Apply;
          // okButton_Click checks Apply after validating, so a widened range is still applied.
          primaryMaxUpDown.Value = Math.Ceiling(primaryMaxUpDown.Value * 100000) / 100000;
          primaryMinUpDown.Value = Math.Floor(primaryMinUpDown.Value * 100000) / 100000;
        }
        if ((secondaryAutoScaleCheckBox.Checked == false) && (secondaryMaxUpDown.Value - secondaryMinUpDown.Value < (decimal)0.00001))
        {
          secondaryMaxUpDown.Value = Math.Ceiling(secondaryMaxUpDown.Value * 100000) / 100000;
          secondaryMinUpDown.Value = Math.Floor(secondaryMinUpDown.Value * 100000) / 100000;
        }
      }

      return (d);
    }

    private void okButton_Click(object sender, EventArgs e)
    {
      // Taking focus makes an up-down commit any text still being typed before its value is read.
      Focus();

      // On invalid input the message has been shown and the dialog stays open.
      if (ValidateInput())
      {
        // Apply runs only when there are pending changes, and it validates again itself.
        if (applyButton.Enabled)
        {
          applyButton_Click(sender, e);
        }

        // Closing raises FormClosing, which removes the graph outline.
        Close();
      }
    }

    /// <summary>
    /// Validates, writes the date range and live setting to the main form and, with a graph form,
    /// the filter, layout, limits and series, then reloads the data and shows the recalculated
    /// limits.
    /// </summary>
    private void applyButton_Click(object sender, EventArgs e)
    {
      bool b = ValidateInput();

      if (b)
      {
        bool c = guiForm.alwaysOnTopPreference;

        if (c)
        {
          // Under this preference the pickers hold UTC, as set in the constructor, so the values
          // are turned back into local time for the main form.
          guiForm.LaserTime = fromDateTimePicker.Value.ToLocalTime();
          guiForm.lastDataTime = toDateTimePicker.Value.ToLocalTime();
        }
        else
        {
          guiForm.LaserTime = fromDateTimePicker.Value;
          guiForm.lastDataTime = toDateTimePicker.Value;
        }

        guiForm.heartbeatEnabled = liveCheckBox.Checked;

        if (graphForm != null)
        {
          // The filter settings are written every time, whether or not the filter is enabled.
          graphForm.rangeFilterMax = (float)filterMaxUpDown.Value;
          graphForm.rangeFilterMin = (float)filterMinUpDown.Value;
          graphForm.rangeFilterEnabled = filterCheckBox.Checked;
          graphForm.selectedParamName = filterParamComboBox.Text;
          // The filter parameter is looked up by its name as shown in the combo box.
          graphForm.selectedParamId = guiForm.dataLogger.sqlCe.GetParamID(guiForm.dataLogger.productID, filterParamComboBox.Text);

          // Columns and graphs are added first and removed last. This way columnIndex still points
          // to an existing column while its graph count is adjusted.
          while ((decimal)graphForm.timeGraphControl.Count < columnsUpDown.Value)
          {
            graphForm.AddGraph(graphForm.timeGraphControl.Count);
          }

          while ((decimal)graphForm.timeGraphControl[columnIndex].Count < graphsUpDown.Value)
          {
            graphForm.AddGraph(columnIndex);
          }

          while ((decimal)graphForm.timeGraphControl[columnIndex].Count > graphsUpDown.Value)
          {
            graphForm.RemoveGraph(columnIndex);
          }

          while ((decimal)graphForm.timeGraphControl.Count > columnsUpDown.Value)
          {
            graphForm.RemoveColumn();
          }

          // The selector maximums follow the counts now that the graph form matches them.
          graphUpDown.Maximum = graphsUpDown.Value;
          columnUpDown.Maximum = columnsUpDown.Value;

          // The manual limits are written even when auto scale is on; CalculateTicks below may
          // replace them.
          graphForm.timeGraphControl[columnIndex][graphIndex].yPrimaryAutoScale = primaryAutoScaleCheckBox.Checked;
          graphForm.timeGraphControl[columnIndex][graphIndex].ySecondaryAutoScale = secondaryAutoScaleCheckBox.Checked;
          graphForm.timeGraphControl[columnIndex][graphIndex].yPrimaryMin = (float)primaryMinUpDown.Value;
          graphForm.timeGraphControl[columnIndex][graphIndex].yPrimaryMax = (float)primaryMaxUpDown.Value;
          graphForm.timeGraphControl[columnIndex][graphIndex].ySecondaryMin = (float)secondaryMinUpDown.Value;
          graphForm.timeGraphControl[columnIndex][graphIndex].ySecondaryMax = (float)secondaryMaxUpDown.Value;

          // The graph's parameters are rebuilt only after the lists were edited. Otherwise the
          // existing series are left as they are.
          if (paramsChanged)
          {
            // The graph's series are cleared and re-added, primary first, then secondary, each in
            // its list's sorted order.
            graphForm.ClearParams(columnIndex, graphIndex);

            foreach (ListViewItem item in primaryListView.Items)
            {
              // Any text other than SOLID, DASHED or DOTTED, including a blank, gives BLOCK.
              TimeGraphControl.LineStyle l = TimeGraphControl.LineStyle.Block;

              if (item.SubItems[3].Text == "SOLID")
              {
                l = TimeGraphControl.LineStyle.Solid;
              }
              else if (item.SubItems[3].Text == "DASHED")
              {
                l = TimeGraphControl.LineStyle.Dashed;
              }
              else if (item.SubItems[3].Text == "DOTTED")
              {
                l = TimeGraphControl.LineStyle.Dotted;
              }

              graphForm.AddParam(columnIndex, graphIndex, item.Text, item.SubItems[2].BackColor,
                l, TimeGraphControl.Axis.Primary);
            }

            foreach (ListViewItem item in secondaryListView.Items)
            {
              TimeGraphControl.LineStyle l = TimeGraphControl.LineStyle.Block;

              if (item.SubItems[3].Text == "SOLID")
              {
                l = TimeGraphControl.LineStyle.Solid;
              }
              else if (item.SubItems[3].Text == "DASHED")
              {
                l = TimeGraphControl.LineStyle.Dashed;
              }
              else if (item.SubItems[3].Text == "DOTTED")
              {
                l = TimeGraphControl.LineStyle.Dotted;
              }

              graphForm.AddParam(columnIndex, graphIndex, item.Text, item.SubItems[2].BackColor,
                l, TimeGraphControl.Axis.Secondary);
            }

            // The series now match the lists, so later applies leave them alone until the lists
            // are edited again.
            paramsChanged = false;
          }
        }

        // The data is reloaded for all parameters so the new range and layout are plotted.
        guiForm.dataLogger.SetNewDataEvent(NewData.Type.OldDataAllParams);

        if (graphForm != null)
        {
          decimal j;

          // The ticks are recalculated first. Auto scaling can change the limits, and the results
          // are then shown back in the up-downs.
          graphForm.timeGraphControl[columnIndex][graphIndex].CalculateTicks();

          // A recalculated limit that does not fit a decimal, or lies outside an up-down's range,
          // leaves that up-down showing its old value.
          if (FitsDecimal(graphForm.timeGraphControl[columnIndex][graphIndex].yPrimaryMax))
          {
            j = (decimal)graphForm.timeGraphControl[columnIndex][graphIndex].yPrimaryMax;

            if (j >= primaryMaxUpDown.Minimum && j <= primaryMaxUpDown.Maximum)
            {
              primaryMaxUpDown.Value = j;
              primaryMaxUpDown.DecimalPlaces = graphForm.timeGraphControl[columnIndex][graphIndex].yPrimaryDecimalPlaces;
            }
          }

          if (FitsDecimal(graphForm.timeGraphControl[columnIndex][graphIndex].yPrimaryMin))
          {
            j = (decimal)graphForm.timeGraphControl[columnIndex][graphIndex].yPrimaryMin;

            if (j >= primaryMinUpDown.Minimum && j <= primaryMinUpDown.Maximum)
            {
              primaryMinUpDown.Value = j;
              primaryMinUpDown.DecimalPlaces = graphForm.timeGraphControl[columnIndex][graphIndex].yPrimaryDecimalPlaces;
            }
          }

          if (FitsDecimal(graphForm.timeGraphControl[columnIndex][graphIndex].ySecondaryMax))
          {
            j = (decimal)graphForm.timeGraphControl[columnIndex][graphIndex].ySecondaryMax;

            if (j >= secondaryMaxUpDown.Minimum && j <= secondaryMaxUpDown.Maximum)
            {
              secondaryMaxUpDown.Value = j;
              secondaryMaxUpDown.DecimalPlaces = graphForm.timeGraphControl[columnIndex][graphIndex].ySecondaryDecimalPlaces;
            }
          }

          if (FitsDecimal(graphForm.timeGraphControl[columnIndex][graphIndex].ySecondaryMin))
          {
            j = (decimal)graphForm.timeGraphControl[columnIndex][graphIndex].ySecondaryMin;

            if (j >= secondaryMinUpDown.Minimum && j <= secondaryMinUpDown.Maximum)
            {
              secondaryMinUpDown.Value = j;
              secondaryMinUpDown.DecimalPlaces = graphForm.timeGraphControl[columnIndex][graphIndex].ySecondaryDecimalPlaces;
            }
          }
        }

        // Showing the recalculated limits fires change handlers that enable Apply, so it is
        // cleared after the read-back.
        applyButton.Enabled = false;

        if (graphForm != null)
        {
          // The graphs are laid out again so added or removed columns and graphs take their
          // places.
          graphForm.LayoutGraphs(null, null);
        }
      }
    }

    /// <summary>
    /// Closes without applying pending edits; count changes made while the dialog was shown have
    /// already been applied.
    /// </summary>
    private void cancelButton_Click(object sender, EventArgs e)
    {
      Close();
    }

    /// <summary>
    /// For example, a form 100 pixels wider and 80 taller makes the available list 50 wider and 80
    /// taller, each axis list 50 wider and 40 taller, moves the secondary list down 40, the primary
    /// buttons down 20 and the secondary buttons down 60. Integer division drops odd pixels, so a
    /// width change of 101 moves things by 50.
    /// </summary>
    private void ScaleForm_Resize(object sender, EventArgs e)
    {
      // The value -1 means the layout has not been captured yet.
      if (addPrimaryTop != -1)
      {
        Size s = Size;
        // Extra width is split between the available list and the axis lists. Extra height is
        // split between the two axis lists, and each button pair follows the middle of its list.
        int m = s.Width - initialFormSize.Width;
        s = Size;
        int n = s.Height - initialFormSize.Height;

        availableGroupBox.Width = initialAvailableSize.Width + m / 2;
        availableGroupBox.Height = initialAvailableSize.Height + n;
        primaryGroupBox.Left = primaryGroupLeft + m / 2;
        primaryGroupBox.Width = initialPrimarySize.Width + m / 2;
        primaryGroupBox.Height = initialPrimarySize.Height + n / 2;
        secondaryGroupBox.Top = secondaryGroupTop + n / 2;
        secondaryGroupBox.Left = secondaryGroupLeft + m / 2;
        secondaryGroupBox.Width = initialSecondarySize.Width + m / 2;
        secondaryGroupBox.Height = initialSecondarySize.Height + n / 2;
        addPrimaryButton.Top = addPrimaryTop + n / 4;
        removePrimaryButton.Top = removePrimaryTop + n / 4;
        addSecondaryButton.Top = addSecondaryTop + 3 * n / 4;
        removeSecondaryButton.Top = removeSecondaryTop + 3 * n / 4;
        addPrimaryButton.Left = removePrimaryLeft + m / 2;
        removePrimaryButton.Left = removePrimaryLeft + m / 2;
        addSecondaryButton.Left = addSecondaryLeft + m / 2;
        removeSecondaryButton.Left = removeSecondaryLeft + m / 2;
      }
    }

    /// <summary>
    /// The filter limits mark a pending change like the other inputs.
    /// </summary>
    private void filterMaxUpDown_ValueChanged(object sender, EventArgs e)
    {
      applyButton.Enabled = true;
    }

    private void filterMinUpDown_ValueChanged(object sender, EventArgs e)
    {
      applyButton.Enabled = true;
    }

    /// <summary>
    /// Starts an in-place edit of the line style cell in either parameter list; clicks on other
    /// columns, or from another sender, are ignored.
    /// </summary>
    private void paramListView_SubItemClicked(object Sender, SubItemEventArgs e)
    {
      MyListView myListView;
      int c = e.SubItem;

      // Only column 3, the line style, can be edited in place. Colours are changed by
      // double-click.
      if (c != 3)
      {
        return;
      }

      if (Sender == primaryListView)
      {
        myListView = primaryListView;
      }
      else if (Sender == secondaryListView)
      {
        myListView = secondaryListView;
      }
      else
      {
        return;
      }

      // The hidden lineStyleComboBox, holding the four style names, is passed to the list as the
      // editor for the cell.
      myListView.StartEditing(lineStyleComboBox, e.Item, e.SubItem);
    }

    /// <summary>
    /// A finished, not cancelled, edit copies the chosen style into the cell; only a real change
    /// marks the series for rebuilding and enables Apply.
    /// </summary>
    private void paramListView_SubItemEndEditing(object Sender, SubItemEndEditingEventArgs e)
    {
      if (!e.Cancel)
      {
        if (e.Item.SubItems[3].Text != lineStyleComboBox.Text)
        {
          e.Item.SubItems[3].Text = lineStyleComboBox.Text;
          paramsChanged = true;
          applyButton.Enabled = true;
        }
      }
    }

    /// <summary>
    /// Releases the component container, when there is one, before the base form is disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and places every control, sets the up-down ranges, decimal places and starting
    /// values, and attaches all the event handlers above. Layout is suspended while child controls
    /// are added and resumed at the end. The line style combo box starts hidden and is only shown
    /// for cell editing, and the form's minimum size keeps it from shrinking below its designed
    /// layout.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScaleForm));
      dateRangeGroupBox = new System.Windows.Forms.GroupBox();
      fullRangeButton = new System.Windows.Forms.Button();
      liveCheckBox = new System.Windows.Forms.CheckBox();
      toLabel = new System.Windows.Forms.Label();
      fromLabel = new System.Windows.Forms.Label();
      toDateTimePicker = new System.Windows.Forms.DateTimePicker();
      fromDateTimePicker = new System.Windows.Forms.DateTimePicker();
      okButton = new System.Windows.Forms.Button();
      applyButton = new System.Windows.Forms.Button();
      cancelButton = new System.Windows.Forms.Button();
      layoutGroupBox = new System.Windows.Forms.GroupBox();
      graphLabel = new System.Windows.Forms.Label();
      columnLabel = new System.Windows.Forms.Label();
      columnsLabel = new System.Windows.Forms.Label();
      graphsLabel = new System.Windows.Forms.Label();
      graphUpDown = new MyNumericUpDown();
      columnUpDown = new MyNumericUpDown();
      columnsUpDown = new MyNumericUpDown();
      graphsUpDown = new MyNumericUpDown();
      primaryAxisGroupBox = new System.Windows.Forms.GroupBox();
      primaryAutoScaleCheckBox = new System.Windows.Forms.CheckBox();
      primaryMinLabel = new System.Windows.Forms.Label();
      primaryMaxLabel = new System.Windows.Forms.Label();
      primaryMinUpDown = new MyNumericUpDown();
      primaryMaxUpDown = new MyNumericUpDown();
      secondaryAxisGroupBox = new System.Windows.Forms.GroupBox();
      secondaryAutoScaleCheckBox = new System.Windows.Forms.CheckBox();
      secondaryMinLabel = new System.Windows.Forms.Label();
      secondaryMaxLabel = new System.Windows.Forms.Label();
      secondaryMinUpDown = new MyNumericUpDown();
      secondaryMaxUpDown = new MyNumericUpDown();
      addPrimaryButton = new System.Windows.Forms.Button();
      removePrimaryButton = new System.Windows.Forms.Button();
      primaryGroupBox = new System.Windows.Forms.GroupBox();
      primaryListView = new MyListView();
      secondaryGroupBox = new System.Windows.Forms.GroupBox();
      secondaryListView = new MyListView();
      availableGroupBox = new System.Windows.Forms.GroupBox();
      searchLabel = new System.Windows.Forms.Label();
      searchTextBox = new System.Windows.Forms.TextBox();
      availableListView = new System.Windows.Forms.ListView();
      removeSecondaryButton = new System.Windows.Forms.Button();
      addSecondaryButton = new System.Windows.Forms.Button();
      filterGroupBox = new System.Windows.Forms.GroupBox();
      filterParamComboBox = new System.Windows.Forms.ComboBox();
      filterParamLabel = new System.Windows.Forms.Label();
      filterMinLabel = new System.Windows.Forms.Label();
      filterMaxLabel = new System.Windows.Forms.Label();
      filterMinUpDown = new MyNumericUpDown();
      filterMaxUpDown = new MyNumericUpDown();
      filterCheckBox = new System.Windows.Forms.CheckBox();
      lineStyleComboBox = new System.Windows.Forms.ComboBox();
      dateRangeGroupBox.SuspendLayout();
      layoutGroupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)graphUpDown).BeginInit();
      ((System.ComponentModel.ISupportInitialize)columnUpDown).BeginInit();
      ((System.ComponentModel.ISupportInitialize)columnsUpDown).BeginInit();
      ((System.ComponentModel.ISupportInitialize)graphsUpDown).BeginInit();
      primaryAxisGroupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)primaryMinUpDown).BeginInit();
      ((System.ComponentModel.ISupportInitialize)primaryMaxUpDown).BeginInit();
      secondaryAxisGroupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)secondaryMinUpDown).BeginInit();
      ((System.ComponentModel.ISupportInitialize)secondaryMaxUpDown).BeginInit();
      primaryGroupBox.SuspendLayout();
      secondaryGroupBox.SuspendLayout();
      availableGroupBox.SuspendLayout();
      filterGroupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)filterMinUpDown).BeginInit();
      ((System.ComponentModel.ISupportInitialize)filterMaxUpDown).BeginInit();
      SuspendLayout();
      //
      // dateRangeGroupBox
      //
      dateRangeGroupBox.Controls.Add(fullRangeButton);
      dateRangeGroupBox.Controls.Add(liveCheckBox);
      dateRangeGroupBox.Controls.Add(toLabel);
      dateRangeGroupBox.Controls.Add(fromLabel);
      dateRangeGroupBox.Controls.Add(toDateTimePicker);
      dateRangeGroupBox.Controls.Add(fromDateTimePicker);
      dateRangeGroupBox.Location = new System.Drawing.Point(12, 12);
      dateRangeGroupBox.Name = "dateRangeGroupBox";
      dateRangeGroupBox.Size = new System.Drawing.Size(237, 96);
      dateRangeGroupBox.TabIndex = 0;
      dateRangeGroupBox.TabStop = false;
      dateRangeGroupBox.Text = "Date range";
      //
      // fullRangeButton
      //
      fullRangeButton.Location = new System.Drawing.Point(122, 15);
      fullRangeButton.Name = "fullRangeButton";
      fullRangeButton.Size = new System.Drawing.Size(75, 23);
      fullRangeButton.TabIndex = 1;
      fullRangeButton.Text = "All data";
      fullRangeButton.UseVisualStyleBackColor = true;
      fullRangeButton.Click += new System.EventHandler(fullRangeButton_Click);
      //
      // liveCheckBox
      //
      liveCheckBox.AutoSize = true;
      liveCheckBox.Location = new System.Drawing.Point(6, 19);
      liveCheckBox.Name = "liveCheckBox";
      liveCheckBox.Size = new System.Drawing.Size(105, 17);
      liveCheckBox.TabIndex = 0;
      liveCheckBox.Text = "Live data";
      liveCheckBox.UseVisualStyleBackColor = true;
      liveCheckBox.CheckedChanged += new System.EventHandler(liveCheckBox_CheckedChanged);
      //
      // toLabel
      //
      toLabel.AutoSize = true;
      toLabel.Location = new System.Drawing.Point(6, 73);
      toLabel.Name = "toLabel";
      toLabel.Size = new System.Drawing.Size(70, 13);
      toLabel.TabIndex = 3;
      toLabel.Text = "To date/time";
      //
      // fromLabel
      //
      fromLabel.AutoSize = true;
      fromLabel.Location = new System.Drawing.Point(6, 46);
      fromLabel.Name = "fromLabel";
      fromLabel.Size = new System.Drawing.Size(81, 13);
      fromLabel.TabIndex = 0;
      fromLabel.Text = "From date/time";
      //
      // toDateTimePicker
      //
      toDateTimePicker.CustomFormat = "dd/MM/yyyy HH:mm";
      toDateTimePicker.Enabled = false;
      toDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      toDateTimePicker.Location = new System.Drawing.Point(110, 68);
      toDateTimePicker.Name = "toDateTimePicker";
      toDateTimePicker.Size = new System.Drawing.Size(120, 20);
      toDateTimePicker.TabIndex = 3;
      toDateTimePicker.ValueChanged += new System.EventHandler(toDateTimePicker_ValueChanged);
      //
      // fromDateTimePicker
      //
      fromDateTimePicker.CustomFormat = "dd/MM/yyyy HH:mm";
      fromDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      fromDateTimePicker.Location = new System.Drawing.Point(110, 42);
      fromDateTimePicker.Name = "fromDateTimePicker";
      fromDateTimePicker.Size = new System.Drawing.Size(120, 20);
      fromDateTimePicker.TabIndex = 2;
      fromDateTimePicker.ValueChanged += new System.EventHandler(fromDateTimePicker_ValueChanged);
      //
      // okButton
      //
      okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
      okButton.Location = new System.Drawing.Point(134, 505);
      okButton.Name = "okButton";
      okButton.Size = new System.Drawing.Size(75, 23);
      okButton.TabIndex = 11;
      okButton.Text = "OK";
      okButton.UseVisualStyleBackColor = true;
      okButton.Click += new System.EventHandler(okButton_Click);
      //
      // applyButton
      //
      applyButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
      applyButton.Enabled = false;
      applyButton.Location = new System.Drawing.Point(215, 505);
      applyButton.Name = "applyButton";
      applyButton.Size = new System.Drawing.Size(75, 23);
      applyButton.TabIndex = 12;
      applyButton.Text = "Apply";
      applyButton.UseVisualStyleBackColor = true;
      applyButton.Click += new System.EventHandler(applyButton_Click);
      //
      // cancelButton
      //
      cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
      cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      cancelButton.Location = new System.Drawing.Point(296, 505);
      cancelButton.Name = "cancelButton";
      cancelButton.Size = new System.Drawing.Size(75, 23);
      cancelButton.TabIndex = 13;
      cancelButton.Text = "Cancel";
      cancelButton.UseVisualStyleBackColor = true;
      cancelButton.Click += new System.EventHandler(cancelButton_Click);
      //
      // layoutGroupBox
      //
      layoutGroupBox.Controls.Add(graphLabel);
      layoutGroupBox.Controls.Add(columnLabel);
      layoutGroupBox.Controls.Add(columnsLabel);
      layoutGroupBox.Controls.Add(graphsLabel);
      layoutGroupBox.Controls.Add(graphUpDown);
      layoutGroupBox.Controls.Add(columnUpDown);
      layoutGroupBox.Controls.Add(columnsUpDown);
      layoutGroupBox.Controls.Add(graphsUpDown);
      layoutGroupBox.Location = new System.Drawing.Point(12, 114);
      layoutGroupBox.Name = "layoutGroupBox";
      layoutGroupBox.Size = new System.Drawing.Size(237, 154);
      layoutGroupBox.TabIndex = 1;
      layoutGroupBox.TabStop = false;
      layoutGroupBox.Text = "Layout";
      //
      // graphLabel
      //
      graphLabel.AutoSize = true;
      graphLabel.Location = new System.Drawing.Point(9, 96);
      graphLabel.Name = "graphLabel";
      graphLabel.Size = new System.Drawing.Size(69, 13);
      graphLabel.TabIndex = 2;
      graphLabel.Text = "Graph";
      //
      // columnLabel
      //
      columnLabel.AutoSize = true;
      columnLabel.Location = new System.Drawing.Point(9, 70);
      columnLabel.Name = "columnLabel";
      columnLabel.Size = new System.Drawing.Size(86, 13);
      columnLabel.TabIndex = 2;
      columnLabel.Text = "Column";
      //
      // columnsLabel
      //
      columnsLabel.AutoSize = true;
      columnsLabel.Location = new System.Drawing.Point(9, 18);
      columnsLabel.Name = "columnsLabel";
      columnsLabel.Size = new System.Drawing.Size(47, 13);
      columnsLabel.TabIndex = 0;
      columnsLabel.Text = "Columns";
      //
      // graphsLabel
      //
      graphsLabel.AutoSize = true;
      graphsLabel.Location = new System.Drawing.Point(9, 44);
      graphsLabel.Name = "graphsLabel";
      graphsLabel.Size = new System.Drawing.Size(34, 13);
      graphsLabel.TabIndex = 0;
      graphsLabel.Text = "Rows";
      //
      // graphUpDown
      //
      graphUpDown.Location = new System.Drawing.Point(110, 94);
      graphUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      graphUpDown.Name = "graphUpDown";
      graphUpDown.Size = new System.Drawing.Size(102, 20);
      graphUpDown.TabIndex = 3;
      graphUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
      graphUpDown.ValueChanged += new System.EventHandler(graphUpDown_ValueChanged);
      //
      // columnUpDown
      //
      columnUpDown.Location = new System.Drawing.Point(110, 68);
      columnUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      columnUpDown.Name = "columnUpDown";
      columnUpDown.Size = new System.Drawing.Size(102, 20);
      columnUpDown.TabIndex = 3;
      columnUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
      columnUpDown.ValueChanged += new System.EventHandler(columnUpDown_ValueChanged);
      //
      // columnsUpDown
      //
      columnsUpDown.Location = new System.Drawing.Point(110, 16);
      columnsUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      columnsUpDown.Name = "columnsUpDown";
      columnsUpDown.Size = new System.Drawing.Size(102, 20);
      columnsUpDown.TabIndex = 1;
      columnsUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
      columnsUpDown.ValueChanged += new System.EventHandler(columnsUpDown_ValueChanged);
      //
      // graphsUpDown
      //
      graphsUpDown.Location = new System.Drawing.Point(110, 42);
      graphsUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      graphsUpDown.Name = "graphsUpDown";
      graphsUpDown.Size = new System.Drawing.Size(102, 20);
      graphsUpDown.TabIndex = 1;
      graphsUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
      graphsUpDown.ValueChanged += new System.EventHandler(graphsUpDown_ValueChanged);
      //
      // primaryAxisGroupBox
      //
      primaryAxisGroupBox.Controls.Add(primaryAutoScaleCheckBox);
      primaryAxisGroupBox.Controls.Add(primaryMinLabel);
      primaryAxisGroupBox.Controls.Add(primaryMaxLabel);
      primaryAxisGroupBox.Controls.Add(primaryMinUpDown);
      primaryAxisGroupBox.Controls.Add(primaryMaxUpDown);
      primaryAxisGroupBox.Location = new System.Drawing.Point(255, 12);
      primaryAxisGroupBox.Name = "primaryAxisGroupBox";
      primaryAxisGroupBox.Size = new System.Drawing.Size(237, 72);
      primaryAxisGroupBox.TabIndex = 2;
      primaryAxisGroupBox.TabStop = false;
      primaryAxisGroupBox.Text = "Primary axis";
      //
      // primaryAutoScaleCheckBox
      //
      primaryAutoScaleCheckBox.AutoSize = true;
      primaryAutoScaleCheckBox.Location = new System.Drawing.Point(154, 20);
      primaryAutoScaleCheckBox.Name = "primaryAutoScaleCheckBox";
      primaryAutoScaleCheckBox.Size = new System.Drawing.Size(76, 17);
      primaryAutoScaleCheckBox.TabIndex = 0;
      primaryAutoScaleCheckBox.Text = "Auto scale";
      primaryAutoScaleCheckBox.UseVisualStyleBackColor = true;
      primaryAutoScaleCheckBox.CheckedChanged += new System.EventHandler(primaryAutoScaleCheckBox_CheckedChanged);
      //
      // primaryMinLabel
      //
      primaryMinLabel.AutoSize = true;
      primaryMinLabel.Location = new System.Drawing.Point(9, 47);
      primaryMinLabel.Name = "primaryMinLabel";
      primaryMinLabel.Size = new System.Drawing.Size(24, 13);
      primaryMinLabel.TabIndex = 3;
      primaryMinLabel.Text = "Min";
      //
      // primaryMaxLabel
      //
      primaryMaxLabel.AutoSize = true;
      primaryMaxLabel.Location = new System.Drawing.Point(9, 21);
      primaryMaxLabel.Name = "primaryMaxLabel";
      primaryMaxLabel.Size = new System.Drawing.Size(27, 13);
      primaryMaxLabel.TabIndex = 1;
      primaryMaxLabel.Text = "Max";
      //
      // primaryMinUpDown
      //
      primaryMinUpDown.DecimalPlaces = 2;
      primaryMinUpDown.Location = new System.Drawing.Point(52, 45);
      primaryMinUpDown.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
      primaryMinUpDown.Minimum = new decimal(new int[] { 100000, 0, 0, int.MinValue });
      primaryMinUpDown.Name = "primaryMinUpDown";
      primaryMinUpDown.Size = new System.Drawing.Size(96, 20);
      primaryMinUpDown.TabIndex = 4;
      primaryMinUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
      primaryMinUpDown.ValueChanged += new System.EventHandler(primaryMinUpDown_ValueChanged);
      primaryMinUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(primaryMinUpDown_KeyPress);
      //
      // primaryMaxUpDown
      //
      primaryMaxUpDown.DecimalPlaces = 2;
      primaryMaxUpDown.Location = new System.Drawing.Point(52, 19);
      primaryMaxUpDown.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
      primaryMaxUpDown.Minimum = new decimal(new int[] { 100000, 0, 0, int.MinValue });
      primaryMaxUpDown.Name = "primaryMaxUpDown";
      primaryMaxUpDown.Size = new System.Drawing.Size(96, 20);
      primaryMaxUpDown.TabIndex = 2;
      primaryMaxUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
      primaryMaxUpDown.ValueChanged += new System.EventHandler(primaryMaxUpDown_ValueChanged);
      primaryMaxUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(primaryMaxUpDown_KeyPress);
      //
      // secondaryAxisGroupBox
      //
      secondaryAxisGroupBox.Controls.Add(secondaryAutoScaleCheckBox);
      secondaryAxisGroupBox.Controls.Add(secondaryMinLabel);
      secondaryAxisGroupBox.Controls.Add(secondaryMaxLabel);
      secondaryAxisGroupBox.Controls.Add(secondaryMinUpDown);
      secondaryAxisGroupBox.Controls.Add(secondaryMaxUpDown);
      secondaryAxisGroupBox.Location = new System.Drawing.Point(255, 90);
      secondaryAxisGroupBox.Name = "secondaryAxisGroupBox";
      secondaryAxisGroupBox.Size = new System.Drawing.Size(237, 72);
      secondaryAxisGroupBox.TabIndex = 3;
      secondaryAxisGroupBox.TabStop = false;
      secondaryAxisGroupBox.Text = "Secondary axis";
      //
      // secondaryAutoScaleCheckBox
      //
      secondaryAutoScaleCheckBox.AutoSize = true;
      secondaryAutoScaleCheckBox.Location = new System.Drawing.Point(154, 20);
      secondaryAutoScaleCheckBox.Name = "secondaryAutoScaleCheckBox";
      secondaryAutoScaleCheckBox.Size = new System.Drawing.Size(76, 17);
      secondaryAutoScaleCheckBox.TabIndex = 0;
      secondaryAutoScaleCheckBox.Text = "Auto scale";
      secondaryAutoScaleCheckBox.UseVisualStyleBackColor = true;
      secondaryAutoScaleCheckBox.CheckedChanged += new System.EventHandler(secondaryAutoScaleCheckBox_CheckedChanged);
      //
      // secondaryMinLabel
      //
      secondaryMinLabel.AutoSize = true;
      secondaryMinLabel.Location = new System.Drawing.Point(9, 47);
      secondaryMinLabel.Name = "secondaryMinLabel";
      secondaryMinLabel.Size = new System.Drawing.Size(24, 13);
      secondaryMinLabel.TabIndex = 3;
      secondaryMinLabel.Text = "Min";
      //
      // secondaryMaxLabel
      //
      secondaryMaxLabel.AutoSize = true;
      secondaryMaxLabel.Location = new System.Drawing.Point(9, 21);
      secondaryMaxLabel.Name = "secondaryMaxLabel";
      secondaryMaxLabel.Size = new System.Drawing.Size(27, 13);
      secondaryMaxLabel.TabIndex = 1;
      secondaryMaxLabel.Text = "Max";
      //
      // secondaryMinUpDown
      //
      secondaryMinUpDown.DecimalPlaces = 2;
      secondaryMinUpDown.Location = new System.Drawing.Point(52, 45);
      secondaryMinUpDown.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
      secondaryMinUpDown.Minimum = new decimal(new int[] { 100000, 0, 0, int.MinValue });
      secondaryMinUpDown.Name = "secondaryMinUpDown";
      secondaryMinUpDown.Size = new System.Drawing.Size(96, 20);
      secondaryMinUpDown.TabIndex = 4;
      secondaryMinUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
      secondaryMinUpDown.ValueChanged += new System.EventHandler(secondaryMinUpDown_ValueChanged);
      secondaryMinUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(secondaryMinUpDown_KeyPress);
      //
      // secondaryMaxUpDown
      //
      secondaryMaxUpDown.DecimalPlaces = 2;
      secondaryMaxUpDown.Location = new System.Drawing.Point(52, 19);
      secondaryMaxUpDown.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
      secondaryMaxUpDown.Minimum = new decimal(new int[] { 100000, 0, 0, int.MinValue });
      secondaryMaxUpDown.Name = "secondaryMaxUpDown";
      secondaryMaxUpDown.Size = new System.Drawing.Size(96, 20);
      secondaryMaxUpDown.TabIndex = 2;
      secondaryMaxUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
      secondaryMaxUpDown.ValueChanged += new System.EventHandler(secondaryMaxUpDown_ValueChanged);
      secondaryMaxUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(secondaryMaxUpDown_KeyPress);
      //
      // addPrimaryButton
      //
      addPrimaryButton.Location = new System.Drawing.Point(219, 313);
      addPrimaryButton.Name = "addPrimaryButton";
      addPrimaryButton.Size = new System.Drawing.Size(30, 23);
      addPrimaryButton.TabIndex = 7;
      addPrimaryButton.Text = ">";
      addPrimaryButton.UseVisualStyleBackColor = true;
      addPrimaryButton.Click += new System.EventHandler(addPrimaryButton_Click);
      //
      // removePrimaryButton
      //
      removePrimaryButton.Location = new System.Drawing.Point(219, 342);
      removePrimaryButton.Name = "removePrimaryButton";
      removePrimaryButton.Size = new System.Drawing.Size(30, 23);
      removePrimaryButton.TabIndex = 8;
      removePrimaryButton.Text = "<";
      removePrimaryButton.UseVisualStyleBackColor = true;
      removePrimaryButton.Click += new System.EventHandler(removePrimaryButton_Click);
      //
      // primaryGroupBox
      //
      primaryGroupBox.Controls.Add(primaryListView);
      primaryGroupBox.Location = new System.Drawing.Point(255, 274);
      primaryGroupBox.Name = "primaryGroupBox";
      primaryGroupBox.Size = new System.Drawing.Size(237, 110);
      primaryGroupBox.TabIndex = 5;
      primaryGroupBox.TabStop = false;
      primaryGroupBox.Text = "Primary axis parameters";
      //
      // primaryListView
      //
      primaryListView.AllowColumnReorder = true;
      primaryListView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
        | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      primaryListView.DoubleClickActivation = false;
      primaryListView.FullRowSelect = true;
      primaryListView.GridLines = true;
      primaryListView.Location = new System.Drawing.Point(6, 19);
      primaryListView.Name = "primaryListView";
      primaryListView.Size = new System.Drawing.Size(224, 85);
      primaryListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
      primaryListView.TabIndex = 0;
      primaryListView.UseCompatibleStateImageBehavior = false;
      primaryListView.View = System.Windows.Forms.View.Details;
      primaryListView.SubItemClicked += new SubItemEventHandler(paramListView_SubItemClicked);
      primaryListView.SubItemEndEditing += new SubItemEndEditingEventHandler(paramListView_SubItemEndEditing);
      primaryListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(primaryListView_MouseDoubleClick);
      //
      // secondaryGroupBox
      //
      secondaryGroupBox.Controls.Add(secondaryListView);
      secondaryGroupBox.Location = new System.Drawing.Point(255, 390);
      secondaryGroupBox.Name = "secondaryGroupBox";
      secondaryGroupBox.Size = new System.Drawing.Size(237, 110);
      secondaryGroupBox.TabIndex = 6;
      secondaryGroupBox.TabStop = false;
      secondaryGroupBox.Text = "Secondary axis parameters";
      //
      // secondaryListView
      //
      secondaryListView.AllowColumnReorder = true;
      secondaryListView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
        | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      secondaryListView.DoubleClickActivation = false;
      secondaryListView.FullRowSelect = true;
      secondaryListView.GridLines = true;
      secondaryListView.Location = new System.Drawing.Point(6, 19);
      secondaryListView.Name = "secondaryListView";
      secondaryListView.Size = new System.Drawing.Size(225, 85);
      secondaryListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
      secondaryListView.TabIndex = 0;
      secondaryListView.UseCompatibleStateImageBehavior = false;
      secondaryListView.View = System.Windows.Forms.View.Details;
      secondaryListView.SubItemClicked += new SubItemEventHandler(paramListView_SubItemClicked);
      secondaryListView.SubItemEndEditing += new SubItemEndEditingEventHandler(paramListView_SubItemEndEditing);
      secondaryListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(secondaryListView_MouseDoubleClick);
      //
      // availableGroupBox
      //
      availableGroupBox.Controls.Add(searchLabel);
      availableGroupBox.Controls.Add(searchTextBox);
      availableGroupBox.Controls.Add(availableListView);
      availableGroupBox.Location = new System.Drawing.Point(12, 274);
      availableGroupBox.Name = "availableGroupBox";
      availableGroupBox.Size = new System.Drawing.Size(201, 226);
      availableGroupBox.TabIndex = 4;
      availableGroupBox.TabStop = false;
      availableGroupBox.Text = "Available parameters";
      //
      // searchLabel
      //
      searchLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      searchLabel.AutoSize = true;
      searchLabel.Location = new System.Drawing.Point(63, 22);
      searchLabel.Name = "searchLabel";
      searchLabel.Size = new System.Drawing.Size(41, 13);
      searchLabel.TabIndex = 2;
      searchLabel.Text = "Search";
      //
      // searchTextBox
      //
      searchTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      searchTextBox.Location = new System.Drawing.Point(110, 19);
      searchTextBox.Name = "searchTextBox";
      searchTextBox.Size = new System.Drawing.Size(85, 20);
      searchTextBox.TabIndex = 1;
      searchTextBox.TextChanged += new System.EventHandler(searchTextBox_TextChanged);
      //
      // availableListView
      //
      availableListView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
        | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      availableListView.FullRowSelect = true;
      availableListView.GridLines = true;
      availableListView.Location = new System.Drawing.Point(6, 45);
      availableListView.Name = "availableListView";
      availableListView.Size = new System.Drawing.Size(189, 175);
      availableListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
      availableListView.TabIndex = 0;
      availableListView.UseCompatibleStateImageBehavior = false;
      availableListView.View = System.Windows.Forms.View.Details;
      availableListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(availableListView_MouseDoubleClick);
      //
      // removeSecondaryButton
      //
      removeSecondaryButton.Location = new System.Drawing.Point(219, 458);
      removeSecondaryButton.Name = "removeSecondaryButton";
      removeSecondaryButton.Size = new System.Drawing.Size(30, 23);
      removeSecondaryButton.TabIndex = 10;
      removeSecondaryButton.Text = "<";
      removeSecondaryButton.UseVisualStyleBackColor = true;
      removeSecondaryButton.Click += new System.EventHandler(removeSecondaryButton_Click);
      //
      // addSecondaryButton
      //
      addSecondaryButton.Location = new System.Drawing.Point(219, 429);
      addSecondaryButton.Name = "addSecondaryButton";
      addSecondaryButton.Size = new System.Drawing.Size(30, 23);
      addSecondaryButton.TabIndex = 9;
      addSecondaryButton.Text = ">";
      addSecondaryButton.UseVisualStyleBackColor = true;
      addSecondaryButton.Click += new System.EventHandler(addSecondaryButton_Click);
      //
      // filterGroupBox
      //
      filterGroupBox.Controls.Add(filterParamComboBox);
      filterGroupBox.Controls.Add(filterParamLabel);
      filterGroupBox.Controls.Add(filterMinLabel);
      filterGroupBox.Controls.Add(filterMaxLabel);
      filterGroupBox.Controls.Add(filterMinUpDown);
      filterGroupBox.Controls.Add(filterMaxUpDown);
      filterGroupBox.Controls.Add(filterCheckBox);
      filterGroupBox.Location = new System.Drawing.Point(255, 168);
      filterGroupBox.Name = "filterGroupBox";
      filterGroupBox.Size = new System.Drawing.Size(237, 100);
      filterGroupBox.TabIndex = 14;
      filterGroupBox.TabStop = false;
      filterGroupBox.Text = "Plot interval";
      //
      // filterParamComboBox
      //
      filterParamComboBox.FormattingEnabled = true;
      filterParamComboBox.Location = new System.Drawing.Point(52, 71);
      filterParamComboBox.Name = "filterParamComboBox";
      filterParamComboBox.Size = new System.Drawing.Size(96, 21);
      filterParamComboBox.TabIndex = 9;
      //
      // filterParamLabel
      //
      filterParamLabel.AutoSize = true;
      filterParamLabel.Location = new System.Drawing.Point(9, 74);
      filterParamLabel.Name = "filterParamLabel";
      filterParamLabel.Size = new System.Drawing.Size(37, 13);
      filterParamLabel.TabIndex = 7;
      filterParamLabel.Text = "Param";
      //
      // filterMinLabel
      //
      filterMinLabel.AutoSize = true;
      filterMinLabel.Location = new System.Drawing.Point(9, 47);
      filterMinLabel.Name = "filterMinLabel";
      filterMinLabel.Size = new System.Drawing.Size(24, 13);
      filterMinLabel.TabIndex = 7;
      filterMinLabel.Text = "Min";
      //
      // filterMaxLabel
      //
      filterMaxLabel.AutoSize = true;
      filterMaxLabel.Location = new System.Drawing.Point(9, 21);
      filterMaxLabel.Name = "filterMaxLabel";
      filterMaxLabel.Size = new System.Drawing.Size(27, 13);
      filterMaxLabel.TabIndex = 5;
      filterMaxLabel.Text = "Max";
      //
      // filterMinUpDown
      //
      filterMinUpDown.DecimalPlaces = 2;
      filterMinUpDown.Location = new System.Drawing.Point(52, 45);
      filterMinUpDown.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
      filterMinUpDown.Minimum = new decimal(new int[] { 100000, 0, 0, int.MinValue });
      filterMinUpDown.Name = "filterMinUpDown";
      filterMinUpDown.Size = new System.Drawing.Size(96, 20);
      filterMinUpDown.TabIndex = 8;
      filterMinUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
      filterMinUpDown.ValueChanged += new System.EventHandler(filterMinUpDown_ValueChanged);
      //
      // filterMaxUpDown
      //
      filterMaxUpDown.DecimalPlaces = 2;
      filterMaxUpDown.Location = new System.Drawing.Point(52, 19);
      filterMaxUpDown.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
      filterMaxUpDown.Minimum = new decimal(new int[] { 100000, 0, 0, int.MinValue });
      filterMaxUpDown.Name = "filterMaxUpDown";
      filterMaxUpDown.Size = new System.Drawing.Size(96, 20);
      filterMaxUpDown.TabIndex = 6;
      filterMaxUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
      filterMaxUpDown.ValueChanged += new System.EventHandler(filterMaxUpDown_ValueChanged);
      //
      // filterCheckBox
      //
      filterCheckBox.AutoSize = true;
      filterCheckBox.Location = new System.Drawing.Point(154, 20);
      filterCheckBox.Name = "filterCheckBox";
      filterCheckBox.Size = new System.Drawing.Size(67, 17);
      filterCheckBox.TabIndex = 1;
      filterCheckBox.Text = "Enabled";
      filterCheckBox.UseVisualStyleBackColor = true;
      filterCheckBox.CheckedChanged += new System.EventHandler(filterCheckBox_CheckedChanged);
      //
      // lineStyleComboBox
      //
      lineStyleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      lineStyleComboBox.FormattingEnabled = true;
      lineStyleComboBox.Items.AddRange(new object[] { "SOLID", "DASHED", "DOTTED", "BLOCK" });
      lineStyleComboBox.Location = new System.Drawing.Point(377, 507);
      lineStyleComboBox.Name = "lineStyleComboBox";
      lineStyleComboBox.Size = new System.Drawing.Size(115, 21);
      lineStyleComboBox.TabIndex = 16;
      lineStyleComboBox.Visible = false;
      //
      // ScaleForm
      //
      AcceptButton = okButton;
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      CancelButton = cancelButton;
      ClientSize = new System.Drawing.Size(504, 532);
      Controls.Add(lineStyleComboBox);
      Controls.Add(filterGroupBox);
      Controls.Add(addSecondaryButton);
      Controls.Add(removeSecondaryButton);
      Controls.Add(addPrimaryButton);
      Controls.Add(removePrimaryButton);
      Controls.Add(availableGroupBox);
      Controls.Add(primaryGroupBox);
      Controls.Add(secondaryGroupBox);
      Controls.Add(secondaryAxisGroupBox);
      Controls.Add(primaryAxisGroupBox);
      Controls.Add(layoutGroupBox);
      Controls.Add(cancelButton);
      Controls.Add(applyButton);
      Controls.Add(okButton);
      Controls.Add(dateRangeGroupBox);
      Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
      MinimumSize = new System.Drawing.Size(520, 519);
      Name = "ScaleForm";
      Text = "Scale";
      FormClosing += new System.Windows.Forms.FormClosingEventHandler(ScaleForm_FormClosing);
      Shown += new System.EventHandler(ScaleForm_Shown);
      Resize += new System.EventHandler(ScaleForm_Resize);
      dateRangeGroupBox.ResumeLayout(false);
      dateRangeGroupBox.PerformLayout();
      layoutGroupBox.ResumeLayout(false);
      layoutGroupBox.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)graphUpDown).EndInit();
      ((System.ComponentModel.ISupportInitialize)columnUpDown).EndInit();
      ((System.ComponentModel.ISupportInitialize)columnsUpDown).EndInit();
      ((System.ComponentModel.ISupportInitialize)graphsUpDown).EndInit();
      primaryAxisGroupBox.ResumeLayout(false);
      primaryAxisGroupBox.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)primaryMinUpDown).EndInit();
      ((System.ComponentModel.ISupportInitialize)primaryMaxUpDown).EndInit();
      secondaryAxisGroupBox.ResumeLayout(false);
      secondaryAxisGroupBox.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)secondaryMinUpDown).EndInit();
      ((System.ComponentModel.ISupportInitialize)secondaryMaxUpDown).EndInit();
      primaryGroupBox.ResumeLayout(false);
      secondaryGroupBox.ResumeLayout(false);
      availableGroupBox.ResumeLayout(false);
      availableGroupBox.PerformLayout();
      filterGroupBox.ResumeLayout(false);
      filterGroupBox.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)filterMinUpDown).EndInit();
      ((System.ComponentModel.ISupportInitialize)filterMaxUpDown).EndInit();
      ResumeLayout(false);
    }
  }
}
