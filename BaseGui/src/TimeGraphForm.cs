/*
 * Shows logged parameter values as time graphs arranged in columns and rows of TimeGraphControl,
 * with an optional statistics list beside them. paramIDs has the same shape as timeGraphControl,
 * so paramIDs[column][graph][series] is the parameter ID behind seriesList[series] of that graph.
 * Live events reach OnNewData on the GUI thread and add points directly. Navigation handlers
 * instead ask the logger for an OldDataAllParams event, and OnNewData answers old-data events by
 * trimming the data or by calling ReadFromDatabase, which starts DBthread to rebuild each series
 * from the SQL CE store through ReadIntDb. The worker and the GUI thread coordinate through the
 * dbThreadRunning, doDbThread, restartDbThread and doClose flags, and series data is read and
 * changed under each graph's mutex.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DraveLia;
using static BaseGui.SqlCeWrapper;

namespace BaseGui
{
    /// <summary>
    /// Each TimeGraphControl in timeGraphControl belongs to this form and sits in
    /// graphSplitContainer.Panel2. The grid only changes through AddGraph, RemoveGraph and
    /// RemoveColumn, which keep paramIDs the same shape as timeGraphControl.
    /// </summary>
    [ComVisible(false)]
    public class TimeGraphForm : GuiChildForm
    {
        #region Member variables...

        /// <summary>
        /// Point-count threshold per series. PrunePoints thins any series holding more points than
        /// this, and ResizeText sets dataCounterExceeded when a series holds at least this many,
        /// which CheckDbSize turns into a status message. Example: a series of 65001 points is
        /// thinned, while one of exactly 65000 is left alone but still flagged.
        /// </summary>
        private int dataCounterCheck = 65000;

        /// <summary>
        /// The form-wide subscriptions are kept in fields so that OnClosing can remove the same
        /// delegate instances from the logger, from the static accessLevelChangeEvent and from
        /// BaseGuiForm.GlobalNotification.
        /// </summary>
        private DataLogger.NewDataDelegate newDataDelegate = null;
        private DataLogger.ConnectionDelegate connectionDelegate = null;
        private DataLogger.AccessLevelChangeDelegate accessLevelChangeDelegate = null;
        /// <summary>
        /// AddGraph creates new delegates for each graph it adds and overwrites these three fields,
        /// so they only hold the delegates of the most recently added graph, while each graph keeps
        /// its own subscription.
        /// </summary>
        private TimeGraphControl.MouseMoveDelegate mouseMoveEvent = null;
        private TimeGraphControl.MouseCursorDelegate mouseCursorEvent = null;
        private TimeGraphControl.ZoomDelegate zoomEvent = null;
        private BaseGuiForm.DataChangedHandler dataChangedHandler = null;
        /// <summary>
        /// The graph that most recently reported a cursor through TimeGraph_MouseCursor. With
        /// several graphs, TimeGraph_MouseMove only updates the readout from a graph showing a
        /// cursor when it is this one.
        /// </summary>
        private TimeGraphControl cursorGraphControl = null;
        /// <summary>
        /// Set from the moment ReadFromDatabase starts DBthread until DBthread ends, or, when
        /// closing, until just before the worker posts Close. While it is set, ReadFromDatabase
        /// only raises restartDbThread, OnNewData skips live plotting, and OnClosing cancels the
        /// close.
        /// </summary>
        private bool dbThreadRunning = false;
        /// <summary>
        /// Cleared by a lost connection in OnConnection or by OnClosing, which makes DBthread,
        /// ReadIntDb and GetLatestData stop their loops early; ReadFromDatabase sets it again
        /// before each new thread.
        /// </summary>
        private bool doDbThread = true;
        /// <summary>
        /// Set by OnClosing when a close is cancelled because DBthread is running; DBthread then
        /// ends its loop and posts Close to the GUI thread.
        /// </summary>
        private bool doClose = false;
        /// <summary>
        /// Set when ReadFromDatabase is called while DBthread runs. The worker's loops check it and
        /// start the reading pass over, and ReloadAllSeries and GetLatestData skip their work while
        /// it is set.
        /// </summary>
        private bool restartDbThread = false;
        private bool displayStatistics = false;
        private bool dataCounterExceeded = false;
        /// <summary>
        /// True only while TimeGraph_MouseCursor calls NotifyStatusChanged, so OnSetCursor does not
        /// re-highlight a data point for a cursor change that this form started.
        /// </summary>
        private bool settingCursors = false;
        /// <summary>
        /// Nesting counter for combo box changes made by code. OnParamComboBoxSelectedIndexChanged
        /// only applies a selection when this is zero, so selections made by SelectParamComboBox or
        /// during OnNewData do not replace the plotted parameters.
        /// </summary>
        private int paramSelectedIndexChangedLevel = 0;
        public List<List<List<int>>> paramIDs = null;   //parameter IDs used to populate the graphs (first index = column, second index = row, third index = series number).
        /// <summary>
        /// Graph grid indexed [column][row]; every column list is matched by a list of the same
        /// length in paramIDs.
        /// </summary>
        public List<List<DraveLia.TimeGraphControl>> timeGraphControl = new List<List<DraveLia.TimeGraphControl>>();
        /// <summary>
        /// Range filter state. When it is enabled, data points are kept only if PassesYLimit finds
        /// the liveGraph value at their time to be within rangeFilterMin to rangeFilterMax.
        /// </summary>
        internal bool rangeFilterEnabled = false;
        internal string selectedParamName = "";
        /// <summary>
        /// Looked up for selectedParamName and the product in the constructor; DBthread reads this
        /// ID into liveGraph whenever selectedParamName is not empty.
        /// </summary>
        internal int selectedParamId = -1;
        internal float rangeFilterMin;
        internal float rangeFilterMax;
        /// <summary>
        /// Graph that is never placed on the form and holds one series for selectedParamName. It is
        /// the reference series for PassesYLimit and is filled both by DBthread and, while
        /// heartbeatEnabled is set, by OnNewData.
        /// </summary>
        internal TimeGraphControl liveGraph = new TimeGraphControl();
        /// <summary>
        /// Stack of views saved by TimeGraph_Zoom before each zoom; OnZoomOutClick pops entries
        /// from the end.
        /// </summary>
        private List<SavedView> zoomAreas = new List<SavedView>();
        #endregion

        #region Designer variables...

        private IContainer components = null;
        public ComboBox paramComboBox;
        private Button configureButton;
        private Button laserTimeButton;
        private ToolTip toolTip;
        private Button exportButton;
        /// <summary>
        /// A read-only TextBox; TimeGraph_MouseMove writes the cursor time and value into it, and
        /// widens it for very large values.
        /// </summary>
        private TextBox paramsComboBox;
        private CheckBox cbStatsCollapse;
        private ColumnHeader nameColumnHeader;
        private ColumnHeader valueColumnHeader;
        private Button leftButton;
        private Button backwardButton;
        private CheckBox synchronizeCursorsCheckBox;
        private Button zoomOutButton;
        /// <summary>
        /// Statistics table. Column 0 holds the row names added by the constructor, and
        /// CalculateStatistics keeps one further column for each plotted series.
        /// </summary>
        private MyListView listView;
        private Label dataCounterStatusLabel;
        private SpinnerControl statusSpinner;
        /// <summary>
        /// Panel1 holds the statistics list and Panel2 the graphs; LayoutGraphs sizes the graphs
        /// from Panel2's size.
        /// </summary>
        internal SplitContainer graphSplitContainer;
        #endregion

        #region Constructor/destructor and init code...

        /// <summary>
        /// Initializes a new instance of the TimeGraphForm class.
        /// </summary>
        /// <param name="baseGuiForm">The BaseGuiForm that this form is child to.</param>
        public TimeGraphForm(BaseGuiForm baseGuiForm)
            : base(baseGuiForm)
        {
            // The controls must exist before anything below touches paramComboBox, listView or
            // graphSplitContainer.
            InitializeComponent();

            selectedParamId = baseGuiForm.dataLogger.sqlCe.GetParamID(baseGuiForm.dataLogger.productID, selectedParamName);
            // liveGraph gets exactly one series here, which PassesYLimit and OnNewData index as
            // seriesList[0].
            liveGraph.SetPoints(new List<DateTime>(), new List<float>(), TimeGraphControl.LineStyle.solid, Color.Red, selectedParamName);
            Title();

			// Must be created before AddGraph, which appends to paramIDs in step with
			// timeGraphControl.
			paramIDs = new List<List<List<int>>>();

			// Insert list of parameters.
            FillParamComboBox(baseGuiForm.dataLogger.paramsList);
            // Starts with one graph in column 0, so timeGraphControl[0][0], which many methods use
            // as the reference graph, exists from here on.
            AddGraph();

            // Create delegates...
            newDataDelegate = new DataLogger.NewDataDelegate(OnNewData);
            // Subscribed only after the first graph exists, because the handlers index
            // timeGraphControl[0][0].
            baseGuiForm.dataLogger.newDataEvent += newDataDelegate;
            connectionDelegate = new DataLogger.ConnectionDelegate(OnConnection);
            baseGuiForm.dataLogger.connectionEvent += connectionDelegate;
            accessLevelChangeDelegate = new DataLogger.AccessLevelChangeDelegate(OnAccessLevelChange);
            DataLogger.accessLevelChangeEvent += accessLevelChangeDelegate;
            dataChangedHandler = new BaseGuiForm.DataChangedHandler(OnSetCursor);
            BaseGuiForm.GlobalNotification += dataChangedHandler;

			// Configure statistic display...
			listView.Items.Add(StringLookup.dgf(134510));
			listView.Items.Add(StringLookup.dgf(134504));
			listView.Items.Add(StringLookup.dgf(134517));
			listView.Items.Add(StringLookup.dgf(134513));
			listView.Items.Add(StringLookup.dgf(134525));
			listView.Items.Add(StringLookup.dgf(134523));
			listView.Items.Add(StringLookup.dgf(134467));
			listView.Items.Add(StringLookup.dgf(134478));
			listView.Items.Add(StringLookup.dgf(134475));
			listView.Items.Add(StringLookup.dgf(134481));
			listView.Items.Add(StringLookup.dgf(134495));
			listView.Items.Add(StringLookup.dgf(134491));
			listView.Items.Add(StringLookup.dgf(134817));
			listView.Items.Add(StringLookup.dgf(134829));
			// Each row gets an empty cell for the designer's second column, so the list starts
			// with column 0 plus one series column.
			for (int i = 0; i < listView.Items.Count; i++)
			    listView.Items[i].SubItems.Add("");
			listView.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
			// Assigning through the property runs its setter, which collapses Panel1 while
			// statistics are off and lays out the graphs.
			DisplayStatistics = displayStatistics;

			// Live data.
			synchronizeCursorsCheckBox.Checked = baseGuiForm.heartbeatEnabled;
			backwardButton.Enabled = !baseGuiForm.heartbeatEnabled;
			if (synchronizeCursorsCheckBox.Checked)
				synchronizeCursorsCheckBox.Image = global::BaseGui.Properties.Resources.GreenArrow;
			else
				synchronizeCursorsCheckBox.Image = global::BaseGui.Properties.Resources.RedArrow;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region Functions exposed as properties or public functions...
        /// <summary>
        /// Adds another graph control to the form.
        /// </summary>
        public void AddGraph()
        {
            // Adds a new bottom row to column 0.
            AddGraph(0);
        }
        /// <summary>
        /// Adds another graph control to the form.
        /// </summary>
        public void AddGraph(int column)
        {
            // Columns are created on demand: asking for column 2 when only column 0 exists adds
            // empty lists for columns 1 and 2 in both timeGraphControl and paramIDs.
            TimeGraphControl timeGraph = new TimeGraphControl();
            while (timeGraphControl.Count <= column)
            {
                timeGraphControl.Add(new List<TimeGraphControl>());
                paramIDs.Add(new List<List<int>>());
            }
            timeGraph.OnXLabelFormatChange += new TimeGraphControl.OnXLabelFormatChangeDelegate(TimeGraph_OnXLabelFormatChange);
            // i is the row index the new graph gets, which is the column's count before the graph
            // is added.
            int i = timeGraphControl[column].Count;
            timeGraphControl[column].Add(timeGraph);
            timeGraphControl[column][i].enableZooming = true;
            timeGraphControl[column][i].title = StringLookup.dgf(134826);
			// The graph is placed in Panel2 but positioned only by LayoutGraphs; the matching
			// empty ID list keeps paramIDs[column][i] aligned with the new graph.
			graphSplitContainer.Panel2.Controls.Add(timeGraphControl[column][i]);
			paramIDs[column].Add(new List<int>());
			LayoutGraphs(null, null);
            mouseMoveEvent = new TimeGraphControl.MouseMoveDelegate(TimeGraph_MouseMove);
			timeGraph.mouseMoveEvent += mouseMoveEvent;
            mouseCursorEvent = new TimeGraphControl.MouseCursorDelegate(TimeGraph_MouseCursor);
            timeGraph.mouseCursorEvent += mouseCursorEvent;
            zoomEvent = new TimeGraphControl.ZoomDelegate(TimeGraph_Zoom);
            timeGraph.zoomEvent += zoomEvent;

            // If there is more than one graph then show the legends.
            if (timeGraphControl.Count > 1 || timeGraphControl[column].Count > 1)
            {
                // Legends are turned on for the first graph of this column and for the new graph;
                // other graphs keep their current setting until RemoveGraph recomputes legends for
                // the whole grid.
                timeGraphControl[column][0].showLegend = true;
                timeGraph.showLegend = true;
            }
        }
        /// <summary>
        /// The layout is only redone when there is more than one graph, because LayoutGraphs'
        /// bottom-row height adjustment (bottom xPrimaryHeight minus top xPrimaryHeight) is zero
        /// for a single graph.
        /// </summary>
        private void TimeGraph_OnXLabelFormatChange()
        {
            if (timeGraphControl.Count > 1 || timeGraphControl[0].Count > 1)
                LayoutGraphs(null, null);
        }
        /// <summary>
        /// Removes the last graph control added.
        /// </summary>
        public void RemoveGraph()
        {
            // Removes the bottom graph of the last column; with no columns the index is -1 and the
            // call throws.
            RemoveGraph(timeGraphControl.Count - 1);
        }
        public void RemoveGraph(int column)
        {
			// Removes the bottom row of the given column. The column list itself stays even when
			// it becomes empty, and RemoveColumn relies on that.
			int i = timeGraphControl[column].Count - 1;
            graphSplitContainer.Panel2.Controls.Remove(timeGraphControl[column][i]);
			timeGraphControl[column].RemoveAt(i);
			paramIDs[column].RemoveAt(i);
			if (timeGraphControl[column].Count > 0)
				timeGraphControl[column][timeGraphControl[column].Count - 1].xPrimaryHeight = 0;
			LayoutGraphs(null, null);

            // Legends are recomputed over the whole grid: they are on when more than one graph
            // remains anywhere, and off when only one is left.
            int totalGraphs = 0;
            foreach(List<TimeGraphControl> tgcList in timeGraphControl)
            {
                totalGraphs += tgcList.Count;
            }

            foreach(List<TimeGraphControl> tgcList in timeGraphControl)
            {
                foreach(TimeGraphControl tgc in tgcList)
                {
                    tgc.showLegend = (totalGraphs > 1);
                }
            }
        }

        /// <summary>
        /// Empties the last column through RemoveGraph(), which always targets the last column, and
        /// then drops that column's lists from both structures so they keep the same length. Needs
        /// at least one column.
        /// </summary>
        public void RemoveColumn()
        {
            while (timeGraphControl[timeGraphControl.Count - 1].Count > 0)
            {
                RemoveGraph();
            }
            timeGraphControl.RemoveAt((timeGraphControl.Count - 1));
            paramIDs.RemoveAt((paramIDs.Count - 1));
        }
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            SetLeftMarginWidths();
        }
        #endregion

        #region Event handlers...
        /// <summary>
        /// Lays out the grid in Panel2. Each column takes an equal share of the width, and rows
        /// stack from the top with equal heights, except that the bottom row also gets the
        /// difference between its xPrimaryHeight and the top graph's. Example: Panel2 300 high with
        /// three rows, a bottom xPrimaryHeight of 20 and a top one of 0 gives an adjustment of 20,
        /// so rows are 280/3 = 93 high and the bottom row 113. It has an event signature because
        /// Resize is wired to it.
        /// </summary>
        internal void LayoutGraphs(object sender, EventArgs e)
        {
            int graphWidthMultiplier;
            int m = timeGraphControl.Count;
            for (int column = 0; column < m; column++)
            {
                int heightAdjustment = 0;
                if (timeGraphControl[column].Count > 0)
                    heightAdjustment = timeGraphControl[column][timeGraphControl[column].Count - 1].xPrimaryHeight - timeGraphControl[column][0].xPrimaryHeight;
                // graphWidthMultiplier is the row index within the column here.
                for (graphWidthMultiplier = 0; graphWidthMultiplier < timeGraphControl[column].Count; graphWidthMultiplier++)
                {
                    // Rows are chained: each Top is the Top plus Height of the row above, so the
                    // Heights set earlier in this same pass feed the next row's position.
                    if (graphWidthMultiplier == 0)
                        timeGraphControl[column][graphWidthMultiplier].Top = 0;
                    else
                        timeGraphControl[column][graphWidthMultiplier].Top = timeGraphControl[column][graphWidthMultiplier - 1].Top + timeGraphControl[column][graphWidthMultiplier - 1].Height;
                    if (timeGraphControl[column].Count > 1 && graphWidthMultiplier == (timeGraphControl[column].Count - 1))    //give a little more space to the bottom graph so it doesn't crawl down below the form.
                        timeGraphControl[column][graphWidthMultiplier].Height = ((graphSplitContainer.Panel2.Height - heightAdjustment) / timeGraphControl[column].Count) + heightAdjustment;
                    else
                        timeGraphControl[column][graphWidthMultiplier].Height = (graphSplitContainer.Panel2.Height - heightAdjustment) / timeGraphControl[column].Count;
                    // Columns are chained on the first graph of the previous column, whose Left
                    // and Width were set earlier in this pass. Widths use integer division, so a
                    // 301-pixel panel with two columns gives 150 each.
                    if (column == 0)
                        timeGraphControl[column][graphWidthMultiplier].Left = 0;
                    else
                        timeGraphControl[column][graphWidthMultiplier].Left = timeGraphControl[column - 1][0].Left + timeGraphControl[column - 1][0].Width;
                    timeGraphControl[column][graphWidthMultiplier].Width = graphSplitContainer.Panel2.Width / m;
                }
            }
        }

        /// <summary>
        /// The layout is redone both while the splitter moves and after it has moved, because
        /// Panel2's size changes with it.
        /// </summary>
        private void splitContainer_SplitterMoving(object sender, SplitterCancelEventArgs e)
        {
            LayoutGraphs(null, null);
        }
        private void splitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            LayoutGraphs(null, null);
        }
        #endregion

        private void cbStatsCollapse_CheckedChanged(object sender, EventArgs e)
        {
            DisplayStatistics = cbStatsCollapse.Checked;
        }

        /// <summary>
        /// Setting the property shows or hides Panel1; switching statistics on recalculates first,
        /// so the list is filled before it appears.
        /// </summary>
        public bool DisplayStatistics
        {
            get
            {
                return displayStatistics;
            }
            set
            {
                this.displayStatistics = value;
                if (displayStatistics)
                {
                    CalculateStatistics();
                    graphSplitContainer.Panel1Collapsed = false;
                }
                else
                    graphSplitContainer.Panel1Collapsed = true;
                LayoutGraphs(null, null);
            }
        }
        /// <summary>
        /// Rebuilds the statistics list for every series in grid order (column by column, top to
        /// bottom, series by series), with series number n shown in list column n. The first pass
        /// only fixes the columns, adding or renaming headers from series descriptions and dropping
        /// surplus ones; the second pass fills the values. Returns at once when statistics are
        /// hidden.
        /// </summary>
        private void CalculateStatistics()
        {
            if (!displayStatistics)
				return;
			int seriesIndex = 0;
			foreach (List<TimeGraphControl> row in timeGraphControl)
			{
				foreach (TimeGraphControl graph in row)
				{
					lock (graph.mutex)
					{
						foreach (TimeGraphControl.Series series in graph.seriesList)
						{
							seriesIndex++;
							// A new column also gets an empty cell in every row, so
							// SubItems[seriesIndex] exists in the second pass.
							if (listView.Columns.Count < seriesIndex + 1)
							{
								listView.Columns.Add(series.description);
								foreach (ListViewItem item in listView.Items)
									item.SubItems.Add("");
							}
							else if (listView.Columns[seriesIndex].Text != series.description)
								listView.Columns[seriesIndex].Text = series.description;
						}
					}
				}
			}
			// Example: three series leave columns 0 to 3, so a fifth or later column left over
			// from an earlier layout is removed.
			while (listView.Columns.Count > seriesIndex + 1)
				listView.Columns.RemoveAt(listView.Columns.Count - 1);
			seriesIndex = 0;
			foreach (List<TimeGraphControl> row in timeGraphControl)
			{
				foreach (TimeGraphControl graph in row)
				{
					lock (graph.mutex)
					{
						foreach (TimeGraphControl.Series series in graph.seriesList)
						{
							seriesIndex++;
							if (listView.Items.Count > 0)
							{
								// Count, to the left of the zoom area.
								int count = series.data.Count;
								// At most one point is excluded at each end: the first point when
								// it lies before the graph's xMin (offSet then moves the start by
								// one), and the last point when it lies after xMax. Example: ten
								// points with the first before xMin and the last after xMax give
								// count 8 over indices 1 to 8.
								int offSet = 0;
								if (count > 0 && series.data[0].x < graph.xMin)
								{
									count--;
									offSet++;
								}
								if (count > 0 && series.data[count - 1 + offSet].x > graph.xMax)
									count--;
								// The Samples row is written even when the count is zero, while
								// the other rows are cleared in that case.
								listView.Items[(int)StatisticRow.Samples].SubItems[seriesIndex].Text = count.ToString();

								if (count > 0)
								{
									List<TimeGraphControl.Data> dataList = series.data;
									float sum = 0;
									float sd = 0;
									float min = dataList[offSet].y;
									float max = dataList[offSet].y;
									for (int i = offSet; i < count + offSet; i++)
									{
										sum += dataList[i].y;
										if (dataList[i].y < min)
											min = dataList[i].y;
										if (dataList[i].y > max)
											max = dataList[i].y;
									}
									// sum now holds the mean. Example: values 9, 10 and 11 give a
									// mean of 10, a range of 2 and a range percent of 100 * 2 / 10
									// = 20.
									sum /= count;
									float dif = max - min;
									float difPercent = 100 * dif / sum;
									// Population standard deviation, dividing by count rather than
									// count - 1. For 9, 10 and 11 the squared deviations 1, 0 and
									// 1 average to 0.667, so sd is 0.816 and sdPercent 8.16. A
									// mean of zero makes the percentages infinite or NaN, as float
									// division gives.
									for (int i = offSet; i < count + offSet; i++)
										sd += (dataList[i].y - sum) * (dataList[i].y - sum);
									sd /= count;
									sd = (float)Math.Sqrt(sd);
									float sdPercent = 100 * sd / sum;
									listView.Items[(int)StatisticRow.Mean].SubItems[seriesIndex].Text = sum.ToString(StringLookup.dgf(134836));
									listView.Items[(int)StatisticRow.Maximum].SubItems[seriesIndex].Text = max.ToString(StringLookup.dgf(134836));
									listView.Items[(int)StatisticRow.Minimum].SubItems[seriesIndex].Text = min.ToString(StringLookup.dgf(134836));
									listView.Items[(int)StatisticRow.Range].SubItems[seriesIndex].Text = dif.ToString(StringLookup.dgf(134836));
									listView.Items[(int)StatisticRow.RangePercent].SubItems[seriesIndex].Text = difPercent.ToString(StringLookup.dgf(134839)) + StringLookup.dgf(134834);

                                    listView.Items[(int)StatisticRow.StandardDeviation].SubItems[seriesIndex].Text = sd.ToString(StringLookup.dgf(134836));
                                    listView.Items[(int)StatisticRow.StdDevPercent].SubItems[seriesIndex].Text = sdPercent.ToString(StringLookup.dgf(134839)) + StringLookup.dgf(134834);
                                    // The two- and three-sigma rows are plain multiples of
                                    // sdPercent.
                                    listView.Items[(int)StatisticRow.TwoStdDevPercent].SubItems[seriesIndex].Text = (2d * sdPercent).ToString(StringLookup.dgf(134839)) + StringLookup.dgf(134834);
                                    listView.Items[(int)StatisticRow.ThreeStdDevPercent].SubItems[seriesIndex].Text = (3d * sdPercent).ToString(StringLookup.dgf(134839)) + StringLookup.dgf(134834);
									listView.Items[(int)StatisticRow.SerialNumber].SubItems[seriesIndex].Text = baseGuiForm.dataLogger.serialNumber;
									// The first and last timestamps are those of the counted
									// window, shifted by offSet.
									listView.Items[(int)StatisticRow.FirstTimestamp].SubItems[seriesIndex].Text = series.data[offSet].x.ToString();
									listView.Items[(int)StatisticRow.LastTimestamp].SubItems[seriesIndex].Text = series.data[count - 1 + offSet].x.ToString();
									// Duration spans the whole series from its very first to its
									// very last point, including any points left out of the count,
									// and is truncated to whole seconds.
									TimeSpan timeSpan = series.data[series.data.Count - 1].x - series.data[0].x;
									listView.Items[(int)StatisticRow.Duration].SubItems[seriesIndex].Text = ((int)timeSpan.TotalSeconds).ToString();
								}
								else
								{
									// Starts at 1 so the Samples row keeps its zero.
									for (int i = 1; i < listView.Items.Count; i++)
										listView.Items[i].SubItems[seriesIndex].Text = "";
								}
							}
						}
					}
				}
			}
        }

        #region Methods...

        /// <summary>
        /// Populates the parameter list.
        /// </summary>
        /// <param name="list">Set of parameters to populate from.</param>
        private void FillParamComboBox(LinkedList<LogData> list)
        {
            // Also reached from DBthread, so it hands itself to the GUI thread with Invoke before
            // touching the combo box.
            if (IsDisposed)
                return;

            if (list == null)
                return;

            if (InvokeRequired)
            {
                LoadParamsDelegate fpcbd = new LoadParamsDelegate(FillParamComboBox);
                Invoke(fpcbd, new object[] { list });
                return;
            }
            // Only parameters whose access level is at or below the logger's current level are
            // listed, each shown as param, separator and description. Items are appended, so
            // callers clear the box first when refilling, as OnAccessLevelChange does. The combo
            // box is Sorted, so its order is not the list's.
            LinkedListNode<LogData> pLLNode = list.First;
            while (pLLNode != null)
            {
                if (pLLNode.Value.accessLevel <= baseGuiForm.dataLogger.accessLevel)
                {
                    paramComboBox.Items.Add(pLLNode.Value.param + StringLookup.dgf(134844) + pLLNode.Value.description);
                }
                pLLNode = pLLNode.Next;
            }
        }
        /// <summary>
        /// Called when there is a connection event.
        /// </summary>
        /// <param name="connected">True if opening connection.</param>
        /// <param name="error">Error text.</param>
        /// <param name="errorCode">Error code.</param>
        private void OnConnection(bool connected, string error, int errorCode)
        {
            // On connect, reloads the plotted series only when no DBthread is running and
            // doDbThread is still set. A disconnect clears doDbThread, which stops a running
            // DBthread and also blocks this reload until ReadFromDatabase sets the flag again.
            if (IsDisposed)
                return;

            if (InvokeRequired)
            {
                DataLogger.ConnectionDelegate connection = new DataLogger.ConnectionDelegate(OnConnection);
                Invoke(connection, new object[] { connected, error, errorCode });
                return;
            }

            if (connected)
            {
                if (!dbThreadRunning && doDbThread)
                    ReloadAllSeries();
            }
            else
                doDbThread = false;
        }
        /// <summary>
        /// Called when access level change event occurs.
        /// </summary>
        private void OnAccessLevelChange()
        {
            // Rebuilds the parameter list for the new access level and reselects the first plotted
            // series of the first graph, if there is one; a parameter that is no longer listed
            // stays unselected because SelectParamComboBox finds no match.
            if (IsDisposed)
                return;

            if (InvokeRequired)
            {
                DataLogger.AccessLevelChangeDelegate accessLevelChange = new DataLogger.AccessLevelChangeDelegate(OnAccessLevelChange);
                Invoke(accessLevelChange);
                return;
            }
            paramComboBox.Items.Clear();
            FillParamComboBox(baseGuiForm.dataLogger.paramsList);
            if (timeGraphControl[0][0].seriesList.Count > 0)
                SelectParamComboBox(timeGraphControl[0][0].seriesList[0].description);
        }

        #region New data methods...
        /// <summary>
        /// Called when a new data event occurs. New data may be available in the DataLogger class.
        /// </summary>
        /// <param name="newData">New data.</param>
        public void OnNewData(NewData newData)
        {
            // Handles two kinds of event. Live types (NewDataOnePoint, NewDataOneParam) append
            // points straight to the series while no DBthread runs; any other type leads to
            // trimming or a database reload when it concerns a plotted parameter. The level
            // counter raised around the body stops combo box selections made here from replacing
            // the plotted parameters.
            if (IsDisposed)
                return;

            if (InvokeRequired)
            {
                DataLogger.NewDataDelegate newDataDelegate = new DataLogger.NewDataDelegate(OnNewData);
                try
                {
                    Invoke(newDataDelegate, new object[] { newData });
                }
                catch (ObjectDisposedException)
                {    //may get thrown if Invoke somehow manages to get called after IsDisposed returns false.
                }
                return;
            }

            paramSelectedIndexChangedLevel++;

            if (newData.type == NewData.Type.NewDataOnePoint || newData.type == NewData.Type.NewDataOneParam)
            {
                if (!dbThreadRunning)
                {
                    // A first live event with an empty combo box fills the list from the event's
                    // own entries, passed in as the parameter list, instead of adding points.
                    if (paramComboBox.Items.Count == 0)
                    {
                        FillParamComboBox(newData);
                        if (timeGraphControl[0][0].seriesList.Count > 0)
                            SelectParamComboBox(timeGraphControl[0][0].seriesList[0].description);
                    }
                    else if (baseGuiForm.heartbeatEnabled)
                    {
                        LinkedListNode<LogData> node;
                        // Live points are only appended while heartbeatEnabled is set. liveGraph
                        // is updated first with the selected parameter's value, so PassesYLimit
                        // below already sees the newest reading.
                        if (selectedParamName.Length > 0)
                        {
                            node = newData.First;
                            while (node != null && node.Value.param != selectedParamName) node = node.Next;
                            if (node != null && node.Value.dataValid && !float.IsNaN(node.Value.data) && !float.IsInfinity(node.Value.data))
                            {
                                DateTime time = GetTime(node.Value.timeStamp);
                                lock (liveGraph.mutex)
                                {
                                    List<TimeGraphControl.Data> listData = liveGraph.seriesList[0].data;
                                    // A liveGraph point is added only when both its time and its
                                    // value differ from the last point. A repeated value is
                                    // therefore not stored, and PassesYLimit holds the earlier
                                    // point's value until the next change.
                                    if (listData.Count == 0 || listData[listData.Count - 1].x != time)
                                        if (listData.Count == 0 || listData[listData.Count - 1].y != node.Value.data)
                                            listData.Add(new TimeGraphControl.Data(time, node.Value.data));
                                }
                            }
                        }

                        // Only interested in plotted parameters.
                        bool newDataPoint = false;
                        // Entries are matched to series by ParamID through paramIDs, and only when
                        // the entry's timeStamp equals the event's, so entries with other
                        // timestamps carried in the same event are ignored.
                        for (int column = 0; column < timeGraphControl.Count; column++)
                        {
                            for (int graph = 0; graph < timeGraphControl[column].Count; graph++)
                            {
                                lock (timeGraphControl[column][graph].mutex)
                                {
                                    for (int series = 0; series < timeGraphControl[column][graph].seriesList.Count; series++)
                                    {
                                        TimeGraphControl.Series serie = timeGraphControl[column][graph].seriesList[series];
                                        node = newData.First;
                                        while (node != null && node.Value.ParamID != paramIDs[column][graph][series]) node = node.Next;
                                        if (node != null && node.Value.timeStamp == newData.timeStamp)
                                        {
                                            DateTime time = GetTime(node.Value.timeStamp);
                                            if (!rangeFilterEnabled || PassesYLimit(time))
                                            {
                                                // For the four parameters named by these lookups,
                                                // one text gives 0, a valid value is used as it is,
                                                // and otherwise a text holding the marker is summed
                                                // from its '&'-separated integers, so '3&4&x' gives
                                                // 7. Unlike the general branch below, these branches
                                                // may add a second point at a time the series
                                                // already has.
                                                if (node.Value.param == StringLookup.dgf(134840)
                                                    || node.Value.param == StringLookup.dgf(134842)
                                                    || node.Value.param == StringLookup.dgf(134789)
                                                    || node.Value.param == StringLookup.dgf(134791))
                                                {
                                                    if (node.Value.text == StringLookup.dgf(134786))
                                                    {
                                                        serie.Add(time, 0);
                                                        newDataPoint = true;
                                                    }
                                                    // Data valid - use this data.
                                                    else if (node.Value.dataValid)
                                                    {
                                                        serie.Add(time, node.Value.data);
                                                        newDataPoint = true;
                                                    }
                                                    // Data not valid so split text up in to integers and sum them together.
                                                    else if (node.Value.text != null && node.Value.text.Contains(StringLookup.dgf(134804)))
                                                    {
                                                        float sum = 0;
                                                        foreach (string s in node.Value.text.Split('&'))
                                                        {
                                                            int i;
                                                            if (Int32.TryParse(s, out i))
                                                                sum += i;
                                                        }
                                                        serie.Add(time, sum);
                                                        newDataPoint = true;
                                                    }
                                                }
                                                else if (node.Value.dataValid)
                                                {
                                                    // Other parameters use a valid, finite value only
                                                    // when its time differs from the series' last point;
                                                    // invalid data falls through to three text matches
                                                    // that map to 0, 1 and 0.
                                                    if (!float.IsNaN(node.Value.data) && !float.IsInfinity(node.Value.data)
                                                        && (serie.data.Count == 0 || serie.data[serie.data.Count - 1].x != time))
                                                    {
                                                        serie.Add(time, node.Value.data);
                                                        newDataPoint = true;
                                                    }
                                                }
                                                else if (node.Value.text == StringLookup.dgf(134806))
                                                {
                                                    serie.Add(time, 0);
                                                    newDataPoint = true;
                                                }
                                                else if (node.Value.text == StringLookup.dgf(134880))
                                                {
                                                    serie.Add(time, 1);
                                                    newDataPoint = true;
                                                }
                                                else if (node.Value.text == StringLookup.dgf(134883))
                                                {
                                                    serie.Add(time, 0);
                                                    newDataPoint = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Thinning and redrawing only run when a point was added; ResizeText also
                        // recomputes the view area and the statistics.
                        if (newDataPoint)
                        {
                            PrunePoints();
                            ResizeText();
                        }
                    }
                }
            }
            else
            {
                // For old-data events, OldDataAllParams concerns every graph, while other types
                // only count when newData.param equals a plotted series description.
                bool found = false;

                // Set found to true if we have been passed data that we can plot.
                if (newData.type == NewData.Type.OldDataAllParams)
                    found = true;
                else
                {
                    for (int column = 0; column < timeGraphControl.Count; column++)
                    {
                        for (int graph = 0; graph < timeGraphControl[column].Count; graph++)
                        {
                            int series = 0;
                            lock (timeGraphControl[column][graph].mutex)
                            {
                                for (; series < timeGraphControl[column][graph].seriesList.Count; series++)
                                {
                                    if (timeGraphControl[column][graph].seriesList[series].description == newData.param)
                                        found = true;
                                }
                            }
                        }
                    }
                }

                // When the first graph's first series already covers LaserTime to lastDataTime,
                // and neither heartbeatEnabled nor DBthread is active, the data is trimmed in
                // place by RoundTimeSeries instead of being reread; when Offline and
                // connectedToIntranet, it still requests old data for each series and rereads.
                // Every other case rereads through ReadFromDatabase.
                if (found)
                {
                    // If the displayed data covers the view then just trim it...
                    if (!baseGuiForm.heartbeatEnabled && !dbThreadRunning &&
                        timeGraphControl[0][0].seriesList.Count > 0 && timeGraphControl[0][0].seriesList[0].data.Count > 0 &&
                        baseGuiForm.LaserTime >= timeGraphControl[0][0].seriesList[0].data[0].x &&
                        baseGuiForm.lastDataTime <= timeGraphControl[0][0].seriesList[0].data[timeGraphControl[0][0].seriesList[0].data.Count - 1].x)
                    {
                        RoundTimeSeries();
                        if (baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.Offline &&
                            DataLogger.connectedToIntranet)
                        {
                            for (int column = 0; column < timeGraphControl.Count; column++)
                            {
                                for (int graph = 0; graph < timeGraphControl[column].Count; graph++)
                                {
                                    int series = 0;
                                    lock (timeGraphControl[column][graph].mutex)
                                    {
                                        for (; series < timeGraphControl[column][graph].seriesList.Count; series++)
                                            baseGuiForm.dataLogger.GetOldData(baseGuiForm.dataLogger.sqlCe.GetParam(paramIDs[column][graph][series]), baseGuiForm.LaserTime, baseGuiForm.lastDataTime);
                                    }
                                }
                            }
                            ReadFromDatabase();
                        }
                    }
                    else    //...otherwise get the database loading thread to read from the database.
                    {
                        ReadFromDatabase();
                    }
                }
            }

            // Keeps the checkbox and backwardButton in step with heartbeatEnabled, which the zoom
            // and zoom-out handlers can change; the checkbox handler does nothing here because the
            // values then match.
            synchronizeCursorsCheckBox.Checked = baseGuiForm.heartbeatEnabled;
            backwardButton.Enabled = !baseGuiForm.heartbeatEnabled;
            if (synchronizeCursorsCheckBox.Checked)
                synchronizeCursorsCheckBox.Image = global::BaseGui.Properties.Resources.GreenArrow;
            else
                synchronizeCursorsCheckBox.Image = global::BaseGui.Properties.Resources.RedArrow;

            // The status is only refreshed from here in Offline mode.
            if (baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.Offline)
                CheckDbSize();

            // Matches the increment at the top; the early returns come before that increment, so
            // they skip both.
            paramSelectedIndexChangedLevel--;
        }
        /// <summary>
        /// Checks the size of the database. Called in the GUI thread. Uses Invoke.
        /// </summary>
        private void CheckDbSize()
        {
            // Chooses one status for dataCounterStatusLabel, by priority. A query that can be
            // handled or is pending for any plotted parameter shows a message with the spinner;
            // otherwise dataCounterExceeded shows another without it; otherwise QueryReady shows a
            // third; otherwise the label is hidden. The loops stop at the first parameter that
            // makes fullLog true.
            if (IsDisposed)
                return;

            if (InvokeRequired)
            {
                UpdateStatusDelegate databaseSizeCheckDelegate = new UpdateStatusDelegate(CheckDbSize);
                Invoke(databaseSizeCheckDelegate);
                return;
            }

            bool fullLog = false;
            for (int column = 0; column < timeGraphControl.Count && !fullLog; column++)
            {
                List<TimeGraphControl> list = timeGraphControl[column];
                for (int graph = 0; graph < list.Count && !fullLog; graph++)
                {
                    TimeGraphControl tgc = list[graph];
                    int series = 0;
                    lock (tgc.mutex)
                    {
                        for (; series < tgc.seriesList.Count && !fullLog; series++)
                        {
                            String param = baseGuiForm.dataLogger.sqlCe.GetParam(paramIDs[column][graph][series]);
                            fullLog |= baseGuiForm.dataLogger.CanHandleQuery(param) || baseGuiForm.dataLogger.IsQueryPending(param);
                        }
                    }
                }
            }
            if (fullLog)
            {
                dataCounterStatusLabel.Text = StringLookup.dgf(134895);
                dataCounterStatusLabel.Visible = true;
    			statusSpinner.Visible = true;
            }
            else
            {
                if (dataCounterExceeded)
                {
                    dataCounterStatusLabel.Text = StringLookup.dgf(134908);
                    dataCounterStatusLabel.Visible = true;
    				statusSpinner.Visible = false;
                }
                else
                {
                    if (baseGuiForm.dataLogger.QueryReady)
                    {
                        dataCounterStatusLabel.Text = StringLookup.dgf(134857);
						dataCounterStatusLabel.Visible = true;
					}
					else dataCounterStatusLabel.Visible = false;
					statusSpinner.Visible = false;
				}
			}
		}
		/// <summary>
        /// Trims the data to the view range, rounded to whole minutes.
        /// </summary>
		private void RoundTimeSeries()
		{
			// The view is widened to whole minutes: from is truncated and to is truncated and then
			// moved one minute on. Example: 10:15:42 to 10:47:05 becomes 10:15:00 to 10:48:00.
			DateTime from = baseGuiForm.LaserTime;
			DateTime to = baseGuiForm.lastDataTime;
			DateTime from2 = new DateTime(from.Year, from.Month, from.Day, from.Hour, from.Minute, 0);
			DateTime to2 = new DateTime(to.Year, to.Month, to.Day, to.Hour, to.Minute, 0);
			to2 = to2.AddMinutes(1);
            for (int column = 0; column < timeGraphControl.Count; column++)
            {
                for (int graph = 0; graph < timeGraphControl[column].Count; graph++)
                {
                    lock (timeGraphControl[column][graph].mutex)
                    {
                        foreach (TimeGraphControl.Series series in timeGraphControl[column][graph].seriesList)
                        {
                            // For data in time order, the scan leaves min at the last index before
                            // from2 and max at the first index after to2, because the i <= max
                            // test stops max moving once it is set. Both are then moved one step
                            // outward, so one point on each side of the range survives. Example:
                            // points 0 to 4 before from2 give min 4, then 3, and RemoveRange(0, 4)
                            // keeps point 4.
                            int min = -1;
                            int max = series.data.Count;
                            for (int i = 0; i < series.data.Count; i++)
                            {
                                if (i >= min && series.data[i].x < from2)
                                    min = i;
                                if (i <= max && series.data[i].x > to2)
                                    max = i;
                            }
                            min--;
                            max++;
                            // The tail is cut first so the indexes for the head removal stay
                            // valid; when no point lies past to2, max becomes Count + 1 and
                            // nothing is cut.
                            if (max < series.data.Count)
                                series.data.RemoveRange(max, series.data.Count - max);
                            // min < Count - 1 means at most Count - 1 points are removed at the
                            // head, so at least one point stays.
                            if (min >= 0 && min < series.data.Count - 1)
                                series.data.RemoveRange(0, min + 1);
                        }
                    }
                }
            }
            ResizeText();
		}

		/// <summary>
		/// Thins each series longer than dataCounterCheck. Walking from the front, it skips points
		/// that fall within timeSpan of the last kept point until exactly the excess has been
		/// skipped; the first point is kept, and once the excess is gone the remaining points are
		/// copied unchanged. If a pass cannot skip enough, timeSpan doubles (30 s, 60 s, 120 s and
		/// so on) and the pass starts again from scratch.
		/// </summary>
		private void PrunePoints()
		{
            foreach (List<TimeGraphControl> list in timeGraphControl)
            {
                foreach (TimeGraphControl tgc in list)
                {
                    lock (tgc.mutex)
                    {
                        foreach (TimeGraphControl.Series series in tgc.seriesList)
                        {
                            if (series.data.Count > dataCounterCheck)
                            {
                                TimeSpan timeSpan = new TimeSpan(0, 0, 30);
                                // removedData collects the points that are kept, and it becomes
                                // the series' data at the end.
                                List<TimeGraphControl.Data> removedData = new List<TimeGraphControl.Data>(dataCounterCheck);
                                int dataRemoved;
                                do
                                {
                                    removedData.Add(series.data[0]);
                                    DateTime lastTime = series.data[0].x;
                                    int i = 1;
                                    int stop = series.data.Count - 1;
                                    // dataRemoved starts as the excess count and drops by one for
                                    // each skipped point. Example: 65010 points give 10, so the
                                    // first ten points lying under 30 s after the last kept one
                                    // are skipped and the rest are copied. Index stop, the last
                                    // point, is never skipped.
                                    dataRemoved = series.data.Count - dataCounterCheck;
                                    for (; i < stop && dataRemoved > 0; i++)
                                    {
                                        TimeGraphControl.Data data = series.data[i];
                                        if (data.x - lastTime >= timeSpan)
                                        {
                                            removedData.Add(data);
                                            lastTime = data.x;
                                        }
                                        else
                                            dataRemoved--;
                                    }
                                    if (dataRemoved == 0)
                                    {
                                        for (; i <= stop; i++)
                                            removedData.Add(series.data[i]);
                                    }
                                    else
                                    {
                                        timeSpan = new TimeSpan(timeSpan.Ticks * 2);
                                        removedData.Clear();
                                    }
                                } while (dataRemoved > 0);
                                series.data.Clear();
                                series.data = removedData;
                            }
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Repaints the graphs.
		/// </summary>
        private void ResizeText()
        {
            // Refreshes the form after data changes: the title, the view area and axis flags of
            // each graph, then the status, a repaint and the statistics. It hands itself to the
            // GUI thread because DBthread calls it.
            if (IsDisposed)
                return;

            if (InvokeRequired)
            {
                RefreshGraphsDelegate resizeTextDelegate = new RefreshGraphsDelegate(ResizeText);
                Invoke(resizeTextDelegate);
                return;
            }

            Title();

            bool findAxis = false;
            // Reset here and set again below if any series in any graph holds at least
            // dataCounterCheck points; CheckDbSize reads it at the end.
            dataCounterExceeded = false;
            foreach (List<TimeGraphControl> list in timeGraphControl)
            {
                for (int graph = 0; graph < list.Count; graph++)
                {
                    lock (list[graph].mutex)
                    {
                        // latest starts at LaserTime and becomes the newest point of any series in
                        // this graph; while heartbeatEnabled is set, a later point moves the
                        // view's end to it instead of lastDataTime.
                        DateTime latest = baseGuiForm.LaserTime;
                        foreach (TimeGraphControl.Series series in list[graph].seriesList)
                        {
                            if (series.data.Count > 0 && series.data[series.data.Count - 1].x > latest)
                                latest = series.data[series.data.Count - 1].x;
                            dataCounterExceeded |= series.data.Count >= dataCounterCheck;
                            if (series.axis == TimeGraphControl.Axis.ySecondary)
                                findAxis = true;
                        }
                        DateTime viewFrom = baseGuiForm.LaserTime;
                        DateTime viewTo = baseGuiForm.lastDataTime;
                        if (baseGuiForm.heartbeatEnabled && latest != baseGuiForm.LaserTime)
                            viewTo = latest;
                        // With alwaysOnTopPreference set, GetTime leaves times from the database
                        // and from events unconverted, while the view bounds are converted to
                        // universal time here.
                        if (baseGuiForm.alwaysOnTopPreference)
                        {
                            viewFrom = viewFrom.ToUniversalTime();
                            viewTo = viewTo.ToUniversalTime();
                        }
                        list[graph].SetArea(viewFrom, viewTo);
                        // Only the bottom graph of each column shows x tick labels.
                        list[graph].xPrimaryTickLabels = (graph == list.Count - 1);
                    }
                    // findAxis is declared outside the loops and never cleared. Once any graph
                    // seen so far, in this column or an earlier one, has a secondary-axis series,
                    // each graph of the current column is given a secondary axis, with tick labels
                    // only where its own series use it.
                    if (findAxis)
                    {
                        foreach (TimeGraphControl graph2 in list)
                        {
                            bool axis = false;
                            lock (graph2.mutex)
                            {
                                foreach (TimeGraphControl.Series series in graph2.seriesList)
                                {
                                    if (series.axis == TimeGraphControl.Axis.ySecondary)
                                        axis = true;
                                }
                                graph2.ySecondary = true;
                                graph2.ySecondaryTickLabels = axis;
                            }
                        }
                    }
                    else
                    {
                        foreach (TimeGraphControl graph2 in list)
                            graph2.ySecondary = false;
                    }
                }
            }

            CheckDbSize();

            Invalidate(true);

			CalculateStatistics();
        }
		/// <summary>
		/// Calls the Invalidate method on the GUI thread. Uses Invoke
		/// to invoke the Invalidate method.
		/// </summary>
        public void Invalidate(bool invalidateChildren)
        {
            // Hides Control.Invalidate(bool) with a version that hands the call to the GUI thread,
            // so callers on other threads can use it.
            if (IsDisposed)
                return;

            if (InvokeRequired)
            {
                InvalidateDelegate invalidateDelegate = new InvalidateDelegate(Invalidate);
                Invoke(invalidateDelegate, new object[] { invalidateChildren });
                return;
            }

            base.Invalidate(invalidateChildren);
        }
        /// <summary>
        /// Within a column of two or more graphs, pads each graph's left margin so that all y axes
        /// line up: leftMargin is the widest yPrimaryWidth minus the graph's own. Example: widths
        /// 40 and 55 give margins 15 and 0. A column with one graph gets margin 0, and an empty
        /// column would throw at index 0.
        /// </summary>
        private void SetLeftMarginWidths()
        {
            foreach (List<TimeGraphControl> timeGraphRow in timeGraphControl)
            {
                if (timeGraphRow.Count <= 1)
                {
                    timeGraphRow[0].leftMargin = 0;
                    continue;
                }

                //Make all left margins have the same width.
                int leftMarginMax = 0;

                for (int i = 0; i < timeGraphRow.Count; i++)
                {
                    if (timeGraphRow[i].yPrimaryWidth > leftMarginMax)
                        leftMarginMax = timeGraphRow[i].yPrimaryWidth;
                }
                for (int graphWidthMultiplier = 0; graphWidthMultiplier < timeGraphRow.Count; graphWidthMultiplier++)
                {
                    // Graphs with a yPrimaryWidth of 0 are skipped, and only margins that change
                    // are written and invalidated, so calling this from every OnPaint settles
                    // instead of repainting without end.
                    if (timeGraphRow[graphWidthMultiplier].yPrimaryWidth > 0 && timeGraphRow[graphWidthMultiplier].leftMargin != leftMarginMax - timeGraphRow[graphWidthMultiplier].yPrimaryWidth)
                    {
                        timeGraphRow[graphWidthMultiplier].leftMargin = leftMarginMax - timeGraphRow[graphWidthMultiplier].yPrimaryWidth;
                        // The width is reset to the same column share that LayoutGraphs uses.
                        timeGraphRow[graphWidthMultiplier].Width = (graphSplitContainer.Panel2.Width / timeGraphControl.Count);
                        timeGraphRow[graphWidthMultiplier].Invalidate();
                    }
                }
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// With a parameter selected, the window text becomes the combo text, followed by a
        /// separator and the serial number unless the serial number contains a lookup string. With
        /// nothing selected, Text is only replaced while it still equals one lookup string, so a
        /// title set earlier stays.
        /// </summary>
        private void Title()
        {
            if (paramComboBox.Text != "")
            {
                if (baseGuiForm.dataLogger.serialNumber.Contains(StringLookup.dgf(134692)))
                    Text = paramComboBox.Text;
                else
                    Text = paramComboBox.Text + StringLookup.dgf(134690) + baseGuiForm.dataLogger.serialNumber;
            }
            else
            {
                if (Text == StringLookup.dgf(134699))
                {
                    if (!baseGuiForm.dataLogger.serialNumber.Contains(StringLookup.dgf(134692)))
                        Text = StringLookup.dgf(134713) + baseGuiForm.dataLogger.serialNumber;
                    else
                        Text = StringLookup.dgf(134757);
                }
            }
        }
        #region Condition threads functions...
        /// <summary>
        /// Deletes all the graphs.
        /// </summary>
        public void ClearParams()
        {
            // Clears every graph's series and IDs but keeps the grid; all graphs and columns
            // remain.
            for (int column = 0; column < timeGraphControl.Count; column++)
            {
                for (int graph = 0; graph < timeGraphControl[column].Count; graph++)
                {
                    ClearParams(column, graph);
                }
            }
            // Setting SelectedIndex to -1 can raise OnParamComboBoxSelectedIndexChanged, which
            // then skips SelectParam and may start a database read.
            paramComboBox.SelectedIndex = -1;
        }
        /// <summary>
        /// Deletes a single graph.
        /// </summary>
        /// <param name="column">Column of the graph.</param>
        /// <param name="graphNumber">Graph number to delete.</param>
        public void ClearParams(int column, int graphNumber)
        {
            // The ID list and the control's series are cleared together so their indexes stay
            // aligned; the first graph of any column also resets the combo box.
            List<int> paramIDList = paramIDs[column][graphNumber];
            TimeGraphControl tgc = timeGraphControl[column][graphNumber];
            paramIDList.Clear();
            tgc.ClearPoints();
            timeGraphControl[column][graphNumber].ySecondary = false;
            if (graphNumber == 0)
                paramComboBox.SelectedIndex = -1;
        }
        /// <summary>
        /// Select parameter for graph number.
        /// </summary>
        /// <param name="param">Parameter to select.</param>
        public void SelectParam(string param)
        {
            // Keeps the colour of a series already plotted under this name in the first graph, and
            // falls back to red.
            Color color = Color.Red;
            foreach (TimeGraphControl.Series series in timeGraphControl[0][0].seriesList)
            {
                if (series.description == param)
                {
                    color = series.color;
                    break;
                }
            }
            SelectParam(0, 0, param, color);
        }
        public void SelectParam(string param, Color color)
        {
            SelectParam(0, 0, param, color);
        }
        public void SelectParam(int column, int graph, string param, Color color)
        {
            // Replaces everything in the graph with the one parameter on the primary axis.
            // AddParam takes the same mutex again, which the C# lock statement allows on the same
            // thread.
            lock (timeGraphControl[column][graph].mutex)
            {
                List<int> paramIDList = paramIDs[column][graph];
                paramIDList.Clear();
                timeGraphControl[column][graph].ClearPoints();
                timeGraphControl[column][graph].ySecondary = false;
                AddParam(column, graph, param, color, TimeGraphControl.Axis.yPrimary);
            }
            SelectParamComboBox(param);
        }

        private void SelectParamComboBox(String param)
        {

            if (IsDisposed)
                return;

            if (InvokeRequired)
            {
                SelectParamDelegate selectParamComboBoxDelegate = new SelectParamDelegate(SelectParamComboBox);
                Invoke(selectParamComboBoxDelegate, new object[] { param });
                return;
            }

            // The separator lookup is appended before the prefix test, so an item only matches
            // when its name part is param followed by that text; the first such item wins.
            int itemsLength = paramComboBox.Items.Count;
            param += StringLookup.dgf(134777);
            int i = 0;
            while (i < itemsLength)
            {
                if (paramComboBox.Items[i].ToString().StartsWith(param))
                    break;
                i++;
            }
            if (i < itemsLength)
            {
                // The level raise makes the SelectedIndexChanged handler skip SelectParam, so
                // selecting the item does not replace the plotted series.
                paramSelectedIndexChangedLevel++;
                paramComboBox.SelectedIndex = i;
                paramSelectedIndexChangedLevel--;
            }
        }
        /// <summary>
        /// Add a parameter to the graph for trended data.
        /// </summary>
        /// <param name="param">Parameter to plot on graph.</param>
        public void AddParam(string param)
        {
            // The short overloads all target column 0, graph 0 unless one is given, red unless a
            // colour is given, the primary axis unless one is given, and the invisible line style
            // of the full overload.
            AddParam(0, param, Color.Red, TimeGraphControl.Axis.yPrimary);
        }

        public void AddParam(string param, Color color)
        {
            AddParam(0, param, color, TimeGraphControl.Axis.yPrimary);
        }

        public void AddParam(string param, Color color, TimeGraphControl.Axis axis)
        {
            AddParam(0, param, color, axis);
        }

        /// <summary>
        /// graph is the row within column 0.
        /// </summary>
        public void AddParam(int graph, string param, Color color, TimeGraphControl.Axis axis)
        {
            AddParam(0, graph, param, color, axis);
        }

        public void AddParam(int column, int graph, string param, Color color, TimeGraphControl.Axis axis)
        {
            AddParam(column, graph, param, color, TimeGraphControl.LineStyle.invisible, axis);
        }

        public void AddParam(int column, int graph, string param, Color color, TimeGraphControl.LineStyle lineStyle, TimeGraphControl.Axis axis)
        {
            // Looks up the parameter's ID with a scalar query on param and productID; a name with
            // no matching row adds nothing. The command is built here, run through sqlCe and
            // disposed at the end.
            SqlCeCommand dbCommand = new SqlCeCommand();
            dbCommand.CommandText = StringLookup.dgf(134725);
            dbCommand.Parameters.Clear();
            dbCommand.Parameters.Add(StringLookup.dgf(135148), param);
            dbCommand.Parameters.Add(StringLookup.dgf(135147), baseGuiForm.dataLogger.productID);
            object obj = baseGuiForm.dataLogger.sqlCe.ExecuteScalar(dbCommand);
            if (obj != null)
            {
                int paramID = (int)obj;
                lock (timeGraphControl[column][graph].mutex)
                {
                    // An ID already on this graph is skipped, so adding the same parameter twice
                    // leaves one series. The ID and the series are appended together, keeping
                    // paramIDs[column][graph][k] paired with seriesList[k].
                    if (!paramIDs[column][graph].Contains(paramID))
                    {
                        TimeGraphControl.Series series = new TimeGraphControl.Series(color);
                        series.description = param;
                        series.axis = axis;
                        series.lineStyle = lineStyle;
                        if (axis == TimeGraphControl.Axis.ySecondary)
                            timeGraphControl[column][graph].ySecondary = true;
                        paramIDs[column][graph].Add((int)obj);
                        timeGraphControl[column][graph].seriesList.Add(series);
                    }
                }
            }
            dbCommand.Dispose();
            // Only selects the combo item when nothing is selected yet; an existing selection
            // stays.
            if (paramComboBox.Items.Count > 0 && paramComboBox.SelectedIndex == -1)
                SelectParamComboBox(param);
        }
        /// <summary>
        /// Loads appropriate data from database.
        /// </summary>
        private void OnParamComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (paramSelectedIndexChangedLevel == 0 && paramComboBox.SelectedIndex >= 0)
            {
                string param = paramComboBox.Text;
                // The display text is "param" + separator + description (FillParamComboBox). This
                // takes the text before the separator, so names holding '-' stay whole.
                int j = param.IndexOf(StringLookup.dgf(134844));
                if (j > 0)
                    param = param.Substring(0, j);
                SelectParam(param);
            }
            // The reread runs on every selection change, including changes made by code, unless a
            // DBthread is already running.
            if (!dbThreadRunning)
                ReadFromDatabase();
        }

        public void ClearGraph()
        {
            // Rereads all series from the database; ReadIntDb replaces each series' data only when
            // it differs.
            ReadFromDatabase();
        }

		/// <summary>
		/// Starts a new Thread that reads from the database.
		/// </summary>
		public void ReadFromDatabase()
		{
            // No read happens for an unknown product or a systemID of -1; if a thread is already
            // running, only restartDbThread is set and the worker starts its pass over.
            if (baseGuiForm.dataLogger.productID == SqlCeWrapper.Products.Unknown)
                return;

            if (baseGuiForm.dataLogger.systemID == -1)
                return;

            if (dbThreadRunning)
            {
                restartDbThread = true;
                return;
            }

            // if no param is selected, but there's only one parameter to view, select it.
            if (paramComboBox.SelectedIndex == -1 && timeGraphControl[0][0].seriesList.Count == 1 && baseGuiForm.dataLogger.paramsList != null)
            {
                LinkedListNode<LogData> pNode = baseGuiForm.dataLogger.paramsList.First;
                while (pNode != null && pNode.Value.ParamID != paramIDs[0][0][0])
                    pNode = pNode.Next;
                if (pNode != null)
                {
                    SelectParamComboBox(pNode.Value.param);
                }
            }

            // View areas are set before the thread starts, up to now while heartbeatEnabled is set
            // and up to lastDataTime otherwise. ReadIntDb and GetLatestData query with the first
            // graph's xMin and xMax, so these must be current first.
            foreach (List<TimeGraphControl> tgcList in timeGraphControl)
            {
                foreach (TimeGraphControl tgc in tgcList)
                {
                    if (baseGuiForm.heartbeatEnabled)
                        tgc.SetArea(baseGuiForm.LaserTime, DateTime.Now);
                    else
                        tgc.SetArea(baseGuiForm.LaserTime, baseGuiForm.lastDataTime);
                    tgc.Invalidate();
                }
            }

            // Both flags are set on the calling thread before Start, so a later call made before
            // DBthread ends sets restartDbThread instead of starting another worker.
            dbThreadRunning = true;
            doDbThread = true;

            // start thread to read data.
			new Thread(new ThreadStart(DBthread)) { Name = StringLookup.dgf(135166) }.Start();
		}

		// Thread that reads the database and displays it on the graph.
		private void DBthread()
		{
			// Runs on its own thread. pausePurge is raised for the whole run, covering the wait
			// for gettingLatestData to clear (checked every 250 ms) and all reading passes, and
			// lowered at the end.
			baseGuiForm.dataLogger.pausePurge++;

			while (baseGuiForm.dataLogger.gettingLatestData && baseGuiForm.dataLogger.runLogThread && doDbThread)
				Thread.Sleep(250);

			do
			{
				// retval collects whether any series changed across all inner passes, so the
				// update below runs if any pass changed something.
				bool retval = false;
				do
				{
					// Cleared at the start of each pass; if it is set again during the pass, the
					// loops below stop and the pass repeats.
					restartDbThread = false;
					// Range filter data.
					if (selectedParamName.Length > 0)
					{
						// liveGraph is read first and unfiltered, because PassesYLimit reads it
						// when the plotted series are then read with rangeFilterEnabled.
						retval |= ReadIntDb(selectedParamId, liveGraph, 0, false);
					}

					for (int column = 0; column < timeGraphControl.Count && baseGuiForm.dataLogger.runLogThread && doDbThread && !restartDbThread; column++)
					{
						for (int graph = 0; graph < timeGraphControl[column].Count && baseGuiForm.dataLogger.runLogThread && doDbThread && !restartDbThread; graph++)
						{
							for (int series = 0; series < timeGraphControl[column][graph].seriesList.Count && baseGuiForm.dataLogger.runLogThread && doDbThread && !restartDbThread; series++)
							{
								int seriesID = paramIDs[column][graph][series];
								retval |= ReadIntDb(seriesID, timeGraphControl[column][graph], series, rangeFilterEnabled);
							}
						}
					}
				} while (baseGuiForm.dataLogger.runLogThread && doDbThread && restartDbThread);

				// When closing, no update runs and the outer loop ends through its !doClose test.
				if (doClose)
				{
					// Cleared first so OnClosing lets the close through; the close itself runs on
					// the GUI thread.
					dbThreadRunning = false;
					BeginInvoke(new MethodInvoker(Close));
				}
				else if (baseGuiForm.dataLogger.runLogThread)
				{	// Update graph.
					// PrunePoints and GetLatestData run on this worker thread under each graph's
					// mutex, while ResizeText and the combo box methods hand themselves to the GUI
					// thread.
					if (retval)
					{
						PrunePoints();
						GetLatestData();
						ResizeText();
					}

                    // After each pass ReloadAllSeries asks the logger for old data over the view,
                    // unless a restart is pending.
                    ReloadAllSeries();
					if (paramComboBox.Items.Count == 0)
						FillParamComboBox(baseGuiForm.dataLogger.paramsList);
					if (timeGraphControl[0][0].seriesList.Count > 0 && paramComboBox.Items.Count > 0)
						SelectParamComboBox(timeGraphControl[0][0].seriesList[0].description);
				}
			} while (baseGuiForm.dataLogger.runLogThread && doDbThread && restartDbThread && !doClose);

			// Lowered whichever way the loops ended, including when closing.
			baseGuiForm.dataLogger.pausePurge--;
			// Cleared last, except when closing. Anything that runs before this line and calls
			// ReadFromDatabase sets restartDbThread instead of starting another thread.
			dbThreadRunning = false;
		}

		// Get the latest data from the DB around the current data.
		private void GetLatestData()
		{
			// For each series, adds up to three points around the data read by ReadIntDb: the row
			// from a query keyed on the first graph's xMin, inserted at the front; the row from a
			// query keyed on the series' last time, appended; and, unless the description starts
			// with a lookup prefix, a copy of the last value at lastConnectTime when the series
			// ends before it. Rows with a null value, NaN or infinity, or that fail the range
			// filter, are skipped.
			for (int column = 0; column < timeGraphControl.Count && baseGuiForm.dataLogger.runLogThread && doDbThread && !restartDbThread; column++)
			{
				for (int graph = 0; graph < timeGraphControl[column].Count && baseGuiForm.dataLogger.runLogThread && doDbThread && !restartDbThread; graph++)
				{
					lock (timeGraphControl[column][graph].mutex)
					{
						for (int series = 0; series < timeGraphControl[column][graph].seriesList.Count && baseGuiForm.dataLogger.runLogThread && doDbThread && !restartDbThread; series++)
						{
							TimeGraphControl.Series serie = timeGraphControl[column][graph].seriesList[series];
							List<SqlCeParameter> sqlCeParameterList = new List<SqlCeParameter>();
							sqlCeParameterList.Add(new SqlCeParameter(StringLookup.dgf(134997), timeGraphControl[0][0].xMin));
							SqlCeResultSet sqlCeResultSet = baseGuiForm.dataLogger.sqlCe.ReadData(
											baseGuiForm.dataLogger.systemID, paramIDs[column][graph][series],
											StringLookup.dgf(134993), sqlCeParameterList);
							if (sqlCeResultSet != null)
							{
								// Only the first row of each result is used.
								if (sqlCeResultSet.Read() && !sqlCeResultSet.IsDBNull(1))
								{
									DateTime time = GetTime(sqlCeResultSet.GetDateTime(0));
									float data = sqlCeResultSet.GetFloat(1);
									if (!float.IsNaN(data) && !float.IsInfinity(data))
									{
										if (!rangeFilterEnabled || PassesYLimit(time))
											serie.data.Insert(0, new TimeGraphControl.Data(time, data));
									}
								}
								sqlCeResultSet.Close();
								sqlCeResultSet.Dispose();
								sqlCeParameterList.Clear();
							}
							if (serie.data.Count > 0)
							{
								List<SqlCeParameter> sqlCeParameterList2 = new List<SqlCeParameter>();
								sqlCeParameterList2.Add(new SqlCeParameter(StringLookup.dgf(134997), serie.data[serie.data.Count - 1].x));
								sqlCeResultSet = baseGuiForm.dataLogger.sqlCe.ReadData(
												baseGuiForm.dataLogger.systemID, paramIDs[column][graph][series],
												StringLookup.dgf(133307), sqlCeParameterList2);
								if (sqlCeResultSet != null)
								{
									if (sqlCeResultSet.Read() && !sqlCeResultSet.IsDBNull(1))
									{
										DateTime time = GetTime(sqlCeResultSet.GetDateTime(0));
										float data = sqlCeResultSet.GetFloat(1);
										if (!float.IsNaN(data) && !float.IsInfinity(data))
										{
											if (!rangeFilterEnabled || PassesYLimit(time))
												serie.Add(time, data);
										}
									}
									sqlCeResultSet.Close();
									sqlCeResultSet.Dispose();
									sqlCeParameterList2.Clear();
								}
							}
							if (!serie.description.StartsWith(StringLookup.dgf(133356)))
							{	//Add a point so we can see one sampling period worth of points on the graph.
								DateTime connectTime = baseGuiForm.lastConnectTime;
								connectTime = GetTime(connectTime);
								// Example: a last point at 10:00 with value 5 and a
								// lastConnectTime of 10:03 after GetTime appends (10:03, 5).
								if (serie.data.Count > 0 && serie.data[serie.data.Count - 1].x < connectTime)
								{
									if (!rangeFilterEnabled || PassesYLimit(connectTime))
										serie.Add(connectTime, serie.data[serie.data.Count - 1].y);
								}
							}
						}
					}
				}
			}
		}

        /// <summary>
        /// Closes the TimeGraphForm.
        /// </summary>
        private void OnClosing(object sender, FormClosingEventArgs e)
        {
            // Unsubscribes from every event on each close attempt; removing a delegate that is
            // already gone has no effect. While DBthread runs, the close is cancelled and the
            // worker is told to stop; it posts Close once its loops end, and that attempt goes
            // through because dbThreadRunning is then false.
            baseGuiForm.dataLogger.newDataEvent -= newDataDelegate;
            baseGuiForm.dataLogger.connectionEvent -= connectionDelegate;
            DataLogger.accessLevelChangeEvent -= accessLevelChangeDelegate;
            BaseGuiForm.GlobalNotification -= dataChangedHandler;
            if (dbThreadRunning)
            {
                doDbThread = false;
                doClose = true;
                e.Cancel = true;
            }
        }

        private void OnConfigureClick(object sender, EventArgs e)
        {
            // Opens a ScaleForm owned by this form, 20 pixels below and to the right of its
            // top-left corner, carrying over the main form's details search regex text.
            ScaleForm scaleForm = new ScaleForm(this, baseGuiForm);
            scaleForm.Icon = Icon;
            scaleForm.StartPosition = FormStartPosition.Manual;
            scaleForm.Location = new Point(Left + 20, Top + 20);

            if (baseGuiForm.detailsSearchRegex != null)
            {
                scaleForm.searchTextBox.Text = baseGuiForm.detailsSearchRegex.ToString();
            }

            scaleForm.Show(this);
        }
        private void OnSetTimeLaserClearClick(object sender, EventArgs e)
        {
            DateTime laserTime;
            // Uses the logger's laser time converted to local time, or the current time when none
            // is returned, then requests an OldDataAllParams event, the type OnNewData treats as
            // touching every graph.
            if (baseGuiForm.dataLogger.GetLaserTime(out laserTime))
                baseGuiForm.LaserTime = laserTime.ToLocalTime();
            else
                baseGuiForm.LaserTime = DateTime.Now;
            baseGuiForm.dataLogger.SetNewDataEvent(NewData.Type.OldDataAllParams);
        }

		/// <summary>
		/// Occurs when the Excel button is clicked on.
		/// </summary>
        private void OnExportClick(object sender, EventArgs e)
        {
            // Runs the chosen export with the wait cursor on; the clipboard and file options only
            // cover the first graph, while the Excel option covers every graph.
            GraphExportForm graphExportForm = new GraphExportForm(Font);
            if (graphExportForm.ShowDialog(this) == DialogResult.OK)
			{
				UseWaitCursor = true;
                if (graphExportForm.copyBitmapRadioButton.Checked)
                    timeGraphControl[0][0].CopyBitmapToClipboard();
                else if (graphExportForm.copyDataRadioButton.Checked)
                    timeGraphControl[0][0].CopyDataToClipboard(CultureInfo.InstalledUICulture.DateTimeFormat);
				else if (graphExportForm.saveBitmapRadioButton.Checked)
					timeGraphControl[0][0].SaveBitmapToFile();
				else if (graphExportForm.saveDataRadioButton.Checked)
				    timeGraphControl[0][0].SaveDataToFile();
				else if (graphExportForm.excelRadioButton.Checked)
				    ExportToExcel();
				UseWaitCursor = false;
			}
        }
        void ExportToExcel()
        {
            // The thread culture is switched to a culture named by a lookup string for the Excel
            // calls and restored at the end.
            System.Globalization.CultureInfo oldCi = null;
            if (Thread.CurrentThread.CurrentCulture.Name != StringLookup.dgf(133352))
            {
                oldCi = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(StringLookup.dgf(133352));
            }

            Microsoft.Office.Interop.Excel.Application excel = null;

            try
            {
                // Any failure to create the Excel application shows a message and skips the
                // export.
                excel = new Microsoft.Office.Interop.Excel.ApplicationClass();
            }
            catch (Exception)
            {
                MessageBox.Show(this, StringLookup.dgf(133366), StringLookup.dgf(133169), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (excel != null)
            {
                excel.Visible = false;
				try
				{
                    Microsoft.Office.Interop.Excel.Workbook workbook = excel.Workbooks.Add(Microsoft.Office.Interop.Excel.XlWBATemplate.xlWBATWorksheet);

                    string product = baseGuiForm.dataLogger.productDescription;
                    string serialNumber = baseGuiForm.dataLogger.serialNumber;
                    Microsoft.Office.Interop.Excel.Worksheet after = null;
                    for (int column = 0; column < timeGraphControl.Count; column++)
                    {
                        for (int graph = 0; graph < timeGraphControl[column].Count; graph++)
                        {
                            Microsoft.Office.Interop.Excel.Worksheet sheet;
                            // One worksheet per graph in column-then-row order: the workbook's
                            // first sheet for the first graph, then each new sheet added after the
                            // previous one.
                            if (column == 0 && graph == 0)
                            {
                                sheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets[1];
                            }
                            else
                                sheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets.Add(Type.Missing, after, Type.Missing, Type.Missing);
                            after = sheet;

                            // The graph title is replaced during the export with one built from
                            // the product description and serial number, and restored after the
                            // sheet is written.
                            string title = timeGraphControl[column][graph].title;
                            timeGraphControl[column][graph].title = StringLookup.dgf(133126) + product + StringLookup.dgf(133135) + serialNumber;
                            if (!displayStatistics)
                                timeGraphControl[column][graph].ExportDataToExcel(workbook, sheet, 0);
                            else
                            {
                                // With statistics shown, the third argument is seriesList.Count +
                                // 2, and the statistics table goes from row 4 at column 3 *
                                // seriesCount + 1. Example: two series put the row names in column
                                // 7 and the series in columns 8 and 9, with values from row 5.
                                timeGraphControl[column][graph].ExportDataToExcel(workbook, sheet, timeGraphControl[column][graph].seriesList.Count + 2);
                                CalculateStatistics();
                                int start = 3 * timeGraphControl[column][graph].seriesList.Count + 1;
                                ((Microsoft.Office.Interop.Excel.Range)sheet.Cells[4, start]).Value2 = StringLookup.dgf(133137);

                                for (int j = 0; j < listView.Items.Count; j++)
                                    ((Microsoft.Office.Interop.Excel.Range)sheet.Cells[j + 5, start]).Value2 = listView.Items[j].Text;

                                for (int j = 0; j < timeGraphControl[column][graph].seriesList.Count; j++)
                                {
                                    // The series name is cut at its first '-' and trimmed; a
                                    // statistics column is copied only when its header equals that
                                    // name exactly, otherwise the sheet column holds just the
                                    // name.
                                    String title2 = timeGraphControl[column][graph].seriesList[j].description.Split('-')[0].Trim();
                                    ((Microsoft.Office.Interop.Excel.Range)sheet.Cells[4, start + j + 1]).Value2 = title2;
                                    for (int k = 1; k < listView.Columns.Count; k++)
                                    {
                                        if (listView.Columns[k].Text == title2)
                                        {
                                            for (int i = 0; i < listView.Items.Count; i++)
                                                ((Microsoft.Office.Interop.Excel.Range)sheet.Cells[i + 5, start + j + 1]).Value2 = listView.Items[i].SubItems[k].Text;
                                            break;
                                        }
                                    }
                                }
                                sheet.Columns.AutoFit();
                            }
                            timeGraphControl[column][graph].title = title;
                        }
                    }
                    ((Microsoft.Office.Interop.Excel._Worksheet)workbook.Worksheets[1]).Activate();
                    excel.Visible = true;
                }
                catch (COMException ex)
                {
                    // COM errors show one of two messages, chosen by whether the error text holds
                    // a lookup string.
                    if (ex.Message.Contains(StringLookup.dgf(133147)))
                    {
                        MessageBox.Show(this, StringLookup.dgf(133230), StringLookup.dgf(133576), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        MessageBox.Show(this, StringLookup.dgf(133592) + ex.Message, StringLookup.dgf(133576), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
                
            if (oldCi != null)
                Thread.CurrentThread.CurrentCulture = oldCi;
            if (displayStatistics)
                CalculateStatistics();
        }
        #endregion

        #region Mouse event functions...
        /// <summary>
        /// Builds the readout text: the time, a separator, the series description when more than
        /// one graph or series is shown, and the value with a format picked by its magnitude. With
        /// several graphs, a graph that shows a cursor but is not cursorGraphControl is ignored,
        /// and NaN values are ignored too.
        /// </summary>
        private void TimeGraph_MouseMove(TimeGraphControl.Series series, DateTime t, float y, TimeGraphControl tgc)
        {
            if ((timeGraphControl.Count != 1 || timeGraphControl[0].Count != 1) && tgc.displayCursor && tgc != cursorGraphControl)
                return;
            if (float.IsNaN(y))
                return;

            float y2 = Math.Abs(y);
            string s = t.ToString() + StringLookup.dgf(133394);
            if (timeGraphControl.Count > 1 || timeGraphControl[0].Count > 1 || timeGraphControl[0][0].seriesList.Count > 1)
                s += series.description + StringLookup.dgf(133405);
            // Above 1e6 the readout box is widened to 200 pixels, and paramComboBox is moved right
            // and shrunk by the same amount. Example: a width of 150 moves paramComboBox 50 pixels
            // right and makes it 50 narrower.
            if (y2 > 1.0e6)
            {
                s += y.ToString(StringLookup.dgf(133407));
                if (paramsComboBox.Width < 200)
                {
                    paramComboBox.Left += 200 - paramsComboBox.Width;
                    paramComboBox.Width -= 200 - paramsComboBox.Width;
                    paramsComboBox.Width = 200;
                }
            }
            else if (y2 > 1000)
                s += y.ToString(StringLookup.dgf(133402));
            else if (y2 > 100)
                s += y.ToString(StringLookup.dgf(133477));
            else if (y2 > 10)
                s += y.ToString(StringLookup.dgf(133477));
            else if (y2 > 1)
                s += y.ToString(StringLookup.dgf(133472));
            else if (y2 > 0.1)
                s += y.ToString(StringLookup.dgf(133475));
            else
                s += y.ToString(StringLookup.dgf(133486));

            paramsComboBox.Text = s;
        }
        /// <summary>
        /// Pushes the current view (the times, heartbeatEnabled and the zoomed graph's y scale)
        /// onto zoomAreas before applying the zoom, so OnZoomOutClick can restore it. Only bounds
        /// that changed are applied: a new start moves LaserTime, a new end turns heartbeatEnabled
        /// off and moves lastDataTime, and the y scale is fixed only when the new range is narrower
        /// on either side. The parameter named timeGraphControl is the zoomed graph and hides the
        /// field.
        /// </summary>
        private void TimeGraph_Zoom(DateTime xMin, DateTime xMax, float yMin, float yMax, TimeGraphControl timeGraphControl)
        {
            SavedView zoomArea = new SavedView();
            zoomArea.LiveMode = baseGuiForm.heartbeatEnabled;
            zoomArea.ViewFrom = baseGuiForm.LaserTime;
            zoomArea.ViewTo = baseGuiForm.lastDataTime;
            zoomArea.Graph = timeGraphControl;
            zoomArea.AutoScale = timeGraphControl.yPrimaryAutoScale;
            zoomArea.YMin = timeGraphControl.yPrimaryMin;
            zoomArea.YMax = timeGraphControl.yPrimaryMax;
            zoomAreas.Add(zoomArea);
            
            lock (timeGraphControl.mutex)
            {
                if (xMin != timeGraphControl.xMin)
                    baseGuiForm.LaserTime = xMin;
                if (xMax != timeGraphControl.xMax)
                {
                    baseGuiForm.heartbeatEnabled = false;
                    baseGuiForm.lastDataTime = xMax;
                }
                if (yMin > timeGraphControl.yPrimaryMin || yMax < timeGraphControl.yPrimaryMax)
                {
                    timeGraphControl.yPrimaryAutoScale = false;
                    timeGraphControl.yPrimaryMin = yMin;
                    timeGraphControl.yPrimaryMax = yMax;
                    timeGraphControl.RoundScalePrimaryY(true);
                }
            }
            // The data reload goes through the logger's OldDataAllParams event rather than a
            // direct read.
            baseGuiForm.dataLogger.SetNewDataEvent(NewData.Type.OldDataAllParams);
        }

        private void TimeGraph_MouseCursor(bool moving, DateTime time, float value, TimeGraphControl timeGraph)
        {
            // Remembers which graph owns the cursor, for TimeGraph_MouseMove's filter.
            cursorGraphControl = timeGraph;
            settingCursors = true;
            baseGuiForm.NotifyStatusChanged(moving, time);
            settingCursors = false;
        }

        /// <summary>
        /// Mirrors a cursor change to every graph. While moving, each graph's timeCursor follows;
        /// when it stops, only the first graph of the first column highlights its series-0 point
        /// closest to the time and updates the readout, unless that graph or this form is the one
        /// setting cursors. displayCursor is set to moving on every graph, and displayCursorSeries
        /// is reset on graphs not setting their own cursor.
        /// </summary>
        private void OnSetCursor(bool moving, DateTime time)
        {
            foreach (List<TimeGraphControl> timeGraphControlRow in timeGraphControl)
            {
                foreach (TimeGraphControl timeGraphControlColumn in timeGraphControlRow)
                {
                    lock (timeGraphControlColumn.mutex)
                    {
                        if (moving)
                            timeGraphControlColumn.timeCursor = time;
                        else
                        {
                            int index;
                            if (!timeGraphControlColumn.settingCursor && !settingCursors && timeGraphControlColumn == timeGraphControlRow[0] && timeGraphControlRow == timeGraphControl[0])
                            {
                                if (timeGraphControlColumn.FindClosestDataPoint(time, 0, out index))
                                {
									timeGraphControlColumn.highlightSeries = 0;
                                    timeGraphControlColumn.highlightDataPoint = index;
                                    // The readout is updated through TimeGraph_MouseMove with the
                                    // highlighted point's value.
                                    TimeGraph_MouseMove(timeGraphControlColumn.seriesList[0], time, timeGraphControlColumn.seriesList[0].data[index].y, timeGraphControlColumn);
                                    timeGraphControlColumn.Invalidate();
                                }
                            }
                        }
						if (timeGraphControlColumn.displayCursor != moving)
						{
                            timeGraphControlColumn.displayCursor = moving;
							timeGraphControlColumn.Invalidate();
						}
						if (!timeGraphControlColumn.settingCursor)
							timeGraphControlColumn.displayCursorSeries = -1;
                    }
                }
            }
        }
        private void OnSynchronizeCursorsCheckedChanged(object sender, EventArgs e)
        {
            // Acts only when the checkbox differs from heartbeatEnabled, so the syncs done by code
            // in the constructor and OnNewData do nothing here. Turning it off pins lastDataTime
            // at the current time, and backwardButton is only enabled while heartbeatEnabled is
            // off.
            bool oldValue = baseGuiForm.heartbeatEnabled;
            bool textBoxValue = synchronizeCursorsCheckBox.Checked;
            if (textBoxValue != oldValue)
            {
                if (!textBoxValue)
                    baseGuiForm.lastDataTime = DateTime.Now;
                baseGuiForm.heartbeatEnabled = synchronizeCursorsCheckBox.Checked;
                backwardButton.Enabled = !baseGuiForm.heartbeatEnabled;

                if (synchronizeCursorsCheckBox.Checked)
                    synchronizeCursorsCheckBox.Image = global::BaseGui.Properties.Resources.GreenArrow;
                else
                    synchronizeCursorsCheckBox.Image = global::BaseGui.Properties.Resources.RedArrow;

                baseGuiForm.dataLogger.SetNewDataEvent(NewData.Type.OldDataAllParams);
            }
        }
        private void OnFlickRightClick(object sender, EventArgs e)
        {
            // Moves the view's end forward by half the first graph's span, capped at one hour from
            // now. Example: a 10:00 to 12:00 view with ViewDataTo at 12:00 moves lastDataTime to
            // 13:00.
            TimeSpan viewDataTimeSpan = timeGraphControl[0][0].xMax - timeGraphControl[0][0].xMin;
            DateTime to = baseGuiForm.ViewDataTo.AddTicks(viewDataTimeSpan.Ticks / 2);
            if (to > DateTime.Now.AddHours(1))
                to = DateTime.Now.AddHours(1);
            baseGuiForm.lastDataTime = to;
            // Every graph's xMax is set to the first graph's current xMax before the reload.
            to = timeGraphControl[0][0].xMax;
            foreach (List<TimeGraphControl> tcsList in timeGraphControl)
            {
                foreach (TimeGraphControl tgc in tcsList)
                {
                    tgc.xMax = to;
                    tgc.Invalidate();
                }
            }
            baseGuiForm.dataLogger.SetNewDataEvent(NewData.Type.OldDataAllParams);
        }
        private void OnFlickLeftClick(object sender, EventArgs e)
        {
            // Moves the start back by half the first graph's span, clamped to the fixed earliest
            // start below. Example: a two-hour view with ViewDataFrom at 10:00 moves LaserTime to
            // 09:00.
            TimeSpan viewDataTimeSpan = timeGraphControl[0][0].xMax - timeGraphControl[0][0].xMin;
            DateTime from = baseGuiForm.ViewDataFrom.AddTicks((-viewDataTimeSpan.Ticks) / 2);
            if (from.Year < 2000)
            {
                from = new DateTime(2000, 1, 1);
            }
            baseGuiForm.LaserTime = from;
            foreach (List<TimeGraphControl> tgcList in timeGraphControl)
            {
                foreach (TimeGraphControl tgc in tgcList)
                {
                    tgc.Invalidate();
                }
            }
            baseGuiForm.dataLogger.SetNewDataEvent(NewData.Type.OldDataAllParams);
        }

        /// <summary>
        /// Requests the old data for all plotted parameters.
        /// </summary>
        internal void ReloadAllSeries()
        {
            // Asks the logger for old data of every plotted parameter from LaserTime to an end
            // time: lastDataTime when Offline, otherwise the earlier of lastDataTime and
            // logStartTime. Example: online with lastDataTime 12:00 and logStartTime 11:30, the
            // end is 11:30. Skipped while restartDbThread is set.
            if (restartDbThread)
                return;

            DateTime to;
            if (baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.Offline)
                to = baseGuiForm.lastDataTime;
            else if (baseGuiForm.lastDataTime > baseGuiForm.dataLogger.logStartTime)
                to = baseGuiForm.dataLogger.logStartTime;
            else
                to = baseGuiForm.lastDataTime;

            for (int column = 0; column < timeGraphControl.Count; column++)
            {
                for (int graph = 0; graph < timeGraphControl[column].Count; graph++)
                {
                    for (int series = 0; series < timeGraphControl[column][graph].seriesList.Count; series++)
                        baseGuiForm.dataLogger.GetOldData(baseGuiForm.dataLogger.sqlCe.GetParam(paramIDs[column][graph][series]), baseGuiForm.LaserTime, to);
                }
            }
            CheckDbSize();
        }

		private void OnZoomOutClick(object sender, EventArgs e)
		{
			bool retval = false;
			// Pops saved views until one is wider than the current view, starting before LaserTime
			// or ending after ViewDataTo, and restores it; narrower ones are discarded. Without
			// one, the view widens by half its span on each side, so a two-hour view becomes four
			// hours, with the end capped at an hour from now and only moved while heartbeatEnabled
			// is off, and the start clamped as in OnFlickLeftClick.
			while (zoomAreas.Count > 0 && !retval)
			{
				SavedView zoomArea = zoomAreas[zoomAreas.Count - 1];
				zoomAreas.RemoveAt(zoomAreas.Count - 1);
				if (zoomArea.ViewFrom < baseGuiForm.LaserTime || zoomArea.ViewTo > baseGuiForm.ViewDataTo)
                {
                    baseGuiForm.heartbeatEnabled = zoomArea.LiveMode;
                    baseGuiForm.LaserTime = zoomArea.ViewFrom;
                    baseGuiForm.lastDataTime = zoomArea.ViewTo;
                    zoomArea.Graph.yPrimaryAutoScale = zoomArea.AutoScale;
                    zoomArea.Graph.yPrimaryMax = zoomArea.YMax;
                    zoomArea.Graph.yPrimaryMin = zoomArea.YMin;
                    retval = true;
                }
            }
            if (!retval)
            {
                TimeSpan viewDataTimeSpan = timeGraphControl[0][0].xMax - timeGraphControl[0][0].xMin;
                if (!baseGuiForm.heartbeatEnabled)
                {
                    DateTime to = baseGuiForm.ViewDataTo.AddTicks(viewDataTimeSpan.Ticks / 2);
                    if (to > DateTime.Now.AddHours(1))
                        to = DateTime.Now.AddHours(1);
                    baseGuiForm.lastDataTime = to;
                }
                DateTime from = baseGuiForm.ViewDataFrom.AddTicks(-viewDataTimeSpan.Ticks / 2);
                if (from.Year < 2000)
                    from = new DateTime(2000, 1, 1);
                baseGuiForm.LaserTime = from;
            }
            
            foreach (List<TimeGraphControl> timeGraphRow in timeGraphControl)
            {
                foreach (TimeGraphControl timeGraphColumn in timeGraphRow)
                    timeGraphColumn.Invalidate();
            }
            baseGuiForm.dataLogger.SetNewDataEvent(NewData.Type.OldDataAllParams);
        }
        /// <summary>
        /// Reads liveGraph as a step function: the value at a time is that of the last point at or
        /// before it. Example: points (10:00, 5), (10:05, 12) and (10:10, 7) with limits 0 to 10
        /// fail at 10:07 (value 12) and pass at 10:12 (value 7). With two or more points, a time
        /// before the first uses the first point's value; an empty liveGraph fails every time.
        /// </summary>
        private bool PassesYLimit(DateTime time)
        {
            if (!rangeFilterEnabled)
                return true;

            bool retval = false;
            lock (liveGraph.mutex)
            {
                List<TimeGraphControl.Data> dataSet = liveGraph.seriesList[0].data;
                int position = dataSet.Count - 1;
                if (position >= 0)
                {
                    if (dataSet[position].x <= time)
                        retval = (dataSet[position].y >= rangeFilterMin && dataSet[position].y <= rangeFilterMax);
                    else
                    {
                        for (int i = 1; i <= position; i++)
                        {
                            if (dataSet[i].x > time)
                            {
                                retval = (dataSet[i - 1].y >= rangeFilterMin && dataSet[i - 1].y <= rangeFilterMax);
                                break;
                            }
                        }
                    }
                }
            }
            return retval;
        }
        /// <summary>
        /// Returns the time unchanged when alwaysOnTopPreference is set, and otherwise converts it
        /// with ToLocalTime.
        /// </summary>
        private DateTime GetTime(DateTime dateTime)
        {
            return (baseGuiForm.alwaysOnTopPreference ? dateTime : dateTime.ToLocalTime());
        }
        /// <summary>
        /// Rebuilds one series from the database into a fresh Series, swaps it in only when it
        /// differs, and returns whether it did. Rows come from the first graph's xMin onward, and
        /// up to its xMax unless heartbeatEnabled is set; the logger's latest data for the
        /// parameter is then appended through SetPoints. Reading stops early when runLogThread or
        /// doDbThread clears or a restart is requested.
        /// </summary>
        private bool ReadIntDb(int paramID, TimeGraphControl tgc, int series, bool passesLimitsTest)
        {
            TimeGraphControl.Series seriesOld = tgc.seriesList[series];
            TimeGraphControl.Series seriesNew = new TimeGraphControl.Series();
            SqlCeResultSet sqlCeResultSet = null;
            List<SqlCeParameter> sqlCeParameterList = new List<SqlCeParameter>();
            sqlCeParameterList.Add(new SqlCeParameter(StringLookup.dgf(135122), timeGraphControl[0][0].xMin));
            if (baseGuiForm.heartbeatEnabled)
                sqlCeResultSet = baseGuiForm.dataLogger.sqlCe.ReadData(baseGuiForm.dataLogger.systemID, paramID, StringLookup.dgf(135128), sqlCeParameterList);
            else
            {
                sqlCeParameterList.Add(new SqlCeParameter(StringLookup.dgf(134914), timeGraphControl[0][0].xMax));
                sqlCeResultSet = baseGuiForm.dataLogger.sqlCe.ReadData(baseGuiForm.dataLogger.systemID, paramID, StringLookup.dgf(134926), sqlCeParameterList);
            }
            if (sqlCeResultSet != null)
            {
                // Series whose description matches one of four lookups also read text rows; all
                // others take column 1 as the value, and take a row with a null value but a
                // non-null column 2 as 0.
                if (!(
                    seriesOld.description == StringLookup.dgf(134977) ||
                    seriesOld.description == StringLookup.dgf(134979) ||
                    seriesOld.description == StringLookup.dgf(134990) ||
                    seriesOld.description == StringLookup.dgf(134984)))
                {
                    while (baseGuiForm.dataLogger.runLogThread && sqlCeResultSet.Read() && doDbThread && !restartDbThread)
                    {
                        DateTime t = GetTime(sqlCeResultSet.GetDateTime(0));
                        if (!passesLimitsTest || PassesYLimit(t))
                        {
                            if (!sqlCeResultSet.IsDBNull(1))
                            {
                                float f = sqlCeResultSet.GetFloat(1);
                                if (!float.IsNaN(f) && !float.IsInfinity(f))
                                    seriesNew.Add(t, f);
                            }
                            else
                            {
                                if (!sqlCeResultSet.IsDBNull(2))
                                    seriesNew.Add(t, 0);
                            }
                        }
                    }
                }
                else
                {
                    // f is declared outside the loop, so a text row that holds no marker, or no
                    // parsable integers, repeats the last value. A summed row starts from zero.
                    float f = 0.0f;
                    while (baseGuiForm.dataLogger.runLogThread && sqlCeResultSet.Read() && doDbThread && !restartDbThread)
                    {
                        if (!sqlCeResultSet.IsDBNull(1))
                        {
                            f = sqlCeResultSet.GetFloat(1);
                            if (!float.IsNaN(f) && !float.IsInfinity(f))
                            {
                                DateTime t = GetTime(sqlCeResultSet.GetDateTime(0));
                                if (!passesLimitsTest || PassesYLimit(t))
                                    seriesNew.Add(t, f);
                            }
                        }
                        else
                        {
                            if (!sqlCeResultSet.IsDBNull(2))
                            {
                                // Column 2 holds a string ID that sqlCe.GetString resolves; a
                                // string with the marker is summed from its '&'-separated
                                // integers, so '2&5' gives 7.
                                String s = baseGuiForm.dataLogger.sqlCe.GetString(sqlCeResultSet.GetInt32(2));
                                if (s.Contains(StringLookup.dgf(134987)))
                                {
                                    f = 0.0f;
                                    foreach (String ss in s.Split('&'))
                                    {
                                        int i;
                                        if (Int32.TryParse(ss, out i))
                                            f += i;
                                    }
                                }
                                DateTime t = GetTime(sqlCeResultSet.GetDateTime(0));
                                if (!passesLimitsTest || PassesYLimit(t))
                                    seriesNew.Add(t, f);
                            }
                        }
                    }
                }
                sqlCeResultSet.Close();
                sqlCeResultSet.Dispose();
            }
            sqlCeParameterList.Clear();
            SqlCeWrapper.LatestData latestData = baseGuiForm.dataLogger.sqlCe.GetLatestData(baseGuiForm.dataLogger.systemID, paramID);
            if (latestData != null)
            {
                // The latest value is plotted as 0 when it is not valid.
                float dataValid = latestData.data;
                if (latestData.dataValid == false)
                    dataValid = 0;
                lock (tgc.mutex)
                {
                    // With count 1, a single point at lastTimeStamp is added. Otherwise count + 1
                    // points are spread from firstTimeStamp to lastTimeStamp in steps of their gap
                    // divided by count. Example: 10:00 to 10:10 with count 5 gives 2-minute steps
                    // at 10:00, 10:02, 10:04, 10:06, 10:08 and 10:10, and SetPoints keeps only
                    // those in view and later than the last point.
                    if (latestData.count == 1)
                    {
                        if (!passesLimitsTest || PassesYLimit(GetTime(latestData.lastTimeStamp)))
                            SetPoints(seriesNew, timeGraphControl[0][0].xMin, timeGraphControl[0][0].xMax, GetTime(latestData.lastTimeStamp), dataValid);
                    }
                    else
                    {
                        DateTime firstTimeStamp = GetTime(latestData.firstTimeStamp);
                        TimeSpan columnSpan = latestData.lastTimeStamp - latestData.firstTimeStamp;
                        columnSpan = new TimeSpan(columnSpan.Ticks / latestData.count);
                        if (!passesLimitsTest || PassesYLimit(GetTime(latestData.lastTimeStamp)))
                            SetPoints(seriesNew, timeGraphControl[0][0].xMin, timeGraphControl[0][0].xMax, GetTime(latestData.firstTimeStamp), dataValid);
                        for (int i = 1; i < latestData.count; i++)
                        {
                            firstTimeStamp += columnSpan;
                            if (!passesLimitsTest || PassesYLimit(firstTimeStamp))
                                SetPoints(seriesNew, timeGraphControl[0][0].xMin, timeGraphControl[0][0].xMax, firstTimeStamp, dataValid);
                        }
                        if (!passesLimitsTest || PassesYLimit(GetTime(latestData.lastTimeStamp)))
                            SetPoints(seriesNew, timeGraphControl[0][0].xMin, timeGraphControl[0][0].xMax, GetTime(latestData.lastTimeStamp), dataValid);
                    }
                }
            }
            bool retval = false;
            lock (tgc.mutex)
            {
                // A different length or any differing point counts as a change; only then is
                // seriesOld's data replaced, under the graph's mutex.
                if (seriesOld.data.Count != seriesNew.data.Count)
                {	// check for new graph (empty in this GUI).
                    retval = true;
                }
                else
                {
                    for (int i = 0, iEnd = seriesOld.data.Count; i < iEnd; i++)
                    {
                        if (seriesOld.data[i].x != seriesNew.data[i].x ||
                            seriesOld.data[i].y != seriesNew.data[i].y)
                        {
                            retval = true;
                            break;
                        }
                    }
                }

                if (retval == true)
                {
                    seriesOld.data.Clear();
                    seriesOld.data = seriesNew.data;
                }
            }
                return retval;
        }
        /// <summary>
        /// Appends (time, f) only when time lies inside xMin to xMax and is strictly later than the
        /// series' last point, so latest-data points that repeat or precede rows already read are
        /// dropped.
        /// </summary>
        private void SetPoints(TimeGraphControl.Series series, DateTime xMin, DateTime xMax, DateTime time, float f)
        {
            if (time >= xMin && time <= xMax)
            {	// Point is on the screen.
                if (series.data.Count > 0)
                {	// only add a point newer than the last one.
					if (series.data[series.data.Count - 1].x < time)
						series.Add(time, f);
				}
                else
                    series.Add(time, f);
            }
            // otherwise point is off screen left or right.
        }
        #endregion

        #region Designer code...
        /// <summary>
        /// Creates and wires the toolbar, the readout box, the status label and spinner, and the
        /// split container; Panel2 starts empty and is filled by AddGraph. paramComboBox is Sorted,
        /// so its items are kept in alphabetical order rather than the order FillParamComboBox adds
        /// them, and SelectParamComboBox finds items by text. Resize and both splitter events rerun
        /// LayoutGraphs, and FormClosing goes to OnClosing.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimeGraphForm));
            this.paramComboBox = new System.Windows.Forms.ComboBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.dataCounterStatusLabel = new System.Windows.Forms.Label();
            this.synchronizeCursorsCheckBox = new System.Windows.Forms.CheckBox();
            this.cbStatsCollapse = new System.Windows.Forms.CheckBox();
            this.exportButton = new System.Windows.Forms.Button();
            this.laserTimeButton = new System.Windows.Forms.Button();
            this.zoomOutButton = new System.Windows.Forms.Button();
            this.backwardButton = new System.Windows.Forms.Button();
            this.leftButton = new System.Windows.Forms.Button();
            this.configureButton = new System.Windows.Forms.Button();
            this.paramsComboBox = new System.Windows.Forms.TextBox();
            this.graphSplitContainer = new System.Windows.Forms.SplitContainer();
            this.listView = new DraveLia.MyListView();
            this.nameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.valueColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.statusSpinner = new DraveLia.SpinnerControl();
            this.graphSplitContainer.Panel1.SuspendLayout();
            this.graphSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.statusSpinner)).BeginInit();
            this.SuspendLayout();
            // 
            // paramComboBox
            // 
            this.paramComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.paramComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.paramComboBox.FormattingEnabled = true;
            this.paramComboBox.Location = new System.Drawing.Point(243, 39);
            this.paramComboBox.Name = StringLookup.dgf(133481);
            this.paramComboBox.Size = new System.Drawing.Size(137, 21);
            this.paramComboBox.Sorted = true;
            this.paramComboBox.TabIndex = 8;
            this.paramComboBox.SelectedIndexChanged += new System.EventHandler(this.OnParamComboBoxSelectedIndexChanged);
            // 
            // dataCounterStatusLabel
            // 
            this.dataCounterStatusLabel.AutoSize = true;
            this.dataCounterStatusLabel.Location = new System.Drawing.Point(279, 12);
            this.dataCounterStatusLabel.Name = StringLookup.dgf(133503);
            this.dataCounterStatusLabel.Size = new System.Drawing.Size(65, 13);
            this.dataCounterStatusLabel.TabIndex = 10;
            this.dataCounterStatusLabel.Text = StringLookup.dgf(133452);
            this.toolTip.SetToolTip(this.dataCounterStatusLabel, StringLookup.dgf(133457));
            this.dataCounterStatusLabel.Visible = false;
            // 
            // synchronizeCursorsCheckBox
            // 
            this.synchronizeCursorsCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.synchronizeCursorsCheckBox.Image = global::BaseGui.Properties.Resources.GreenArrow;
            this.synchronizeCursorsCheckBox.Location = new System.Drawing.Point(243, 3);
            this.synchronizeCursorsCheckBox.Name = StringLookup.dgf(133778);
            this.synchronizeCursorsCheckBox.Size = new System.Drawing.Size(30, 30);
            this.synchronizeCursorsCheckBox.TabIndex = 7;
            this.toolTip.SetToolTip(this.synchronizeCursorsCheckBox, StringLookup.dgf(133857));
            this.synchronizeCursorsCheckBox.UseVisualStyleBackColor = true;
            this.synchronizeCursorsCheckBox.CheckedChanged += new System.EventHandler(this.OnSynchronizeCursorsCheckedChanged);
            // 
            // cbStatsCollapse
            // 
            this.cbStatsCollapse.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbStatsCollapse.Image = global::BaseGui.Properties.Resources.sigma;
            this.cbStatsCollapse.Location = new System.Drawing.Point(111, 3);
            this.cbStatsCollapse.Name = StringLookup.dgf(133874);
            this.cbStatsCollapse.Size = new System.Drawing.Size(30, 30);
            this.cbStatsCollapse.TabIndex = 3;
            this.toolTip.SetToolTip(this.cbStatsCollapse, StringLookup.dgf(133827));
            this.cbStatsCollapse.UseVisualStyleBackColor = true;
            this.cbStatsCollapse.CheckedChanged += new System.EventHandler(this.cbStatsCollapse_CheckedChanged);
            // 
            // exportButton
            // 
            this.exportButton.Image = global::BaseGui.Properties.Resources.Excel;
            this.exportButton.Location = new System.Drawing.Point(78, 3);
            this.exportButton.Name = StringLookup.dgf(133676);
            this.exportButton.Size = new System.Drawing.Size(30, 30);
            this.exportButton.TabIndex = 2;
            this.toolTip.SetToolTip(this.exportButton, StringLookup.dgf(133681));
            this.exportButton.UseVisualStyleBackColor = true;
            this.exportButton.Click += new System.EventHandler(this.OnExportClick);
            // 
            // laserTimeButton
            // 
            this.laserTimeButton.Image = ((System.Drawing.Image)(resources.GetObject(StringLookup.dgf(133635))));
            this.laserTimeButton.Location = new System.Drawing.Point(45, 3);
            this.laserTimeButton.Name = StringLookup.dgf(133661);
            this.laserTimeButton.Size = new System.Drawing.Size(30, 30);
            this.laserTimeButton.TabIndex = 1;
            this.toolTip.SetToolTip(this.laserTimeButton, StringLookup.dgf(133729));
            this.laserTimeButton.UseVisualStyleBackColor = true;
            this.laserTimeButton.Click += new System.EventHandler(this.OnSetTimeLaserClearClick);
            // 
            // zoomOutButton
            // 
            this.zoomOutButton.Image = global::BaseGui.Properties.Resources.Zoom;
            this.zoomOutButton.Location = new System.Drawing.Point(210, 3);
            this.zoomOutButton.Name = StringLookup.dgf(133751);
            this.zoomOutButton.Size = new System.Drawing.Size(30, 30);
            this.zoomOutButton.TabIndex = 6;
            this.toolTip.SetToolTip(this.zoomOutButton, StringLookup.dgf(133701));
            this.zoomOutButton.UseVisualStyleBackColor = true;
            this.zoomOutButton.Click += new System.EventHandler(this.OnZoomOutClick);
            // 
            // backwardButton
            // 
            this.backwardButton.Image = global::BaseGui.Properties.Resources.right;
            this.backwardButton.Location = new System.Drawing.Point(177, 3);
            this.backwardButton.Name = StringLookup.dgf(133710);
            this.backwardButton.Size = new System.Drawing.Size(30, 30);
            this.backwardButton.TabIndex = 5;
            this.toolTip.SetToolTip(this.backwardButton, StringLookup.dgf(133726));
            this.backwardButton.UseVisualStyleBackColor = true;
            this.backwardButton.Click += new System.EventHandler(this.OnFlickRightClick);
            // 
            // leftButton
            // 
            this.leftButton.Image = global::BaseGui.Properties.Resources.Left;
            this.leftButton.Location = new System.Drawing.Point(144, 3);
            this.leftButton.Name = StringLookup.dgf(134068);
            this.leftButton.Size = new System.Drawing.Size(30, 30);
            this.leftButton.TabIndex = 4;
            this.toolTip.SetToolTip(this.leftButton, StringLookup.dgf(134020));
            this.leftButton.UseVisualStyleBackColor = true;
            this.leftButton.Click += new System.EventHandler(this.OnFlickLeftClick);
            // 
            // configureButton
            // 
            this.configureButton.Image = global::BaseGui.Properties.Resources.Settings20;
            this.configureButton.Location = new System.Drawing.Point(12, 3);
            this.configureButton.Name = StringLookup.dgf(134036);
            this.configureButton.Size = new System.Drawing.Size(30, 30);
            this.configureButton.TabIndex = 0;
            this.toolTip.SetToolTip(this.configureButton, StringLookup.dgf(134040));
            this.configureButton.UseVisualStyleBackColor = true;
            this.configureButton.Click += new System.EventHandler(this.OnConfigureClick);
            // 
            // paramsComboBox
            // 
            this.paramsComboBox.Location = new System.Drawing.Point(12, 39);
            this.paramsComboBox.Name = StringLookup.dgf(134120);
            this.paramsComboBox.ReadOnly = true;
            this.paramsComboBox.Size = new System.Drawing.Size(228, 20);
            this.paramsComboBox.TabIndex = 9;
            // 
            // graphSplitContainer
            // 
            this.graphSplitContainer.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.graphSplitContainer.Location = new System.Drawing.Point(12, 65);
            this.graphSplitContainer.Name = StringLookup.dgf(134142);
            this.graphSplitContainer.Panel1.Controls.Add(this.listView);
            this.graphSplitContainer.Size = new System.Drawing.Size(368, 189);
            this.graphSplitContainer.SplitterDistance = 122;
            this.graphSplitContainer.TabIndex = 6;
            this.graphSplitContainer.SplitterMoving += new System.Windows.Forms.SplitterCancelEventHandler(this.splitContainer_SplitterMoving);
            this.graphSplitContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer_SplitterMoved);
            // 
            // listView
            // 
            this.listView.AllowColumnReorder = true;
            this.listView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.nameColumnHeader,
            this.valueColumnHeader});
            this.listView.DoubleClickActivation = false;
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.HideSelection = false;
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.Name = StringLookup.dgf(134093);
            this.listView.Size = new System.Drawing.Size(122, 189);
            this.listView.TabIndex = 0;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            // 
            // nameColumnHeader
            // 
            this.nameColumnHeader.Text = StringLookup.dgf(134108);
            this.nameColumnHeader.Width = 20;
            // 
            // valueColumnHeader
            // 
            this.valueColumnHeader.Text = StringLookup.dgf(134110);
            // 
            // statusSpinner
            // 
            this.statusSpinner.Image = ((System.Drawing.Image)(resources.GetObject(StringLookup.dgf(133924))));
            this.statusSpinner.Location = new System.Drawing.Point(348, 3);
            this.statusSpinner.Name = StringLookup.dgf(133937);
            this.statusSpinner.Size = new System.Drawing.Size(32, 32);
            this.statusSpinner.TabIndex = 11;
            this.statusSpinner.TabStop = false;
            this.statusSpinner.Visible = false;
            // 
            // TimeGraphForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(392, 266);
            this.Controls.Add(this.statusSpinner);
            this.Controls.Add(this.dataCounterStatusLabel);
            this.Controls.Add(this.graphSplitContainer);
            this.Controls.Add(this.paramsComboBox);
            this.Controls.Add(this.synchronizeCursorsCheckBox);
            this.Controls.Add(this.cbStatsCollapse);
            this.Controls.Add(this.exportButton);
            this.Controls.Add(this.laserTimeButton);
            this.Controls.Add(this.zoomOutButton);
            this.Controls.Add(this.backwardButton);
            this.Controls.Add(this.leftButton);
            this.Controls.Add(this.configureButton);
            this.Controls.Add(this.paramComboBox);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringLookup.dgf(133888))));
            this.MinimumSize = new System.Drawing.Size(408, 250);
            this.Name = StringLookup.dgf(133899);
            this.Text = StringLookup.dgf(133899);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnClosing);
            this.Resize += new System.EventHandler(this.LayoutGraphs);
            this.graphSplitContainer.Panel1.ResumeLayout(false);
            this.graphSplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.statusSpinner)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Nested types...
        /// <summary>
        /// A view remembered before zooming in.
        /// </summary>
        private class SavedView
        {
            /// <summary>
            /// heartbeatEnabled at the time of the zoom, restored by OnZoomOutClick.
            /// </summary>
            public bool LiveMode;
            /// <summary>
            /// LaserTime and lastDataTime before the zoom; OnZoomOutClick restores a saved view
            /// only if it is wider than the current one.
            /// </summary>
            public DateTime ViewFrom;
            public DateTime ViewTo;
            /// <summary>
            /// The graph whose y scale was saved; only this graph's y settings are restored.
            /// </summary>
            public TimeGraphControl Graph;
            public bool AutoScale;
            public float YMin;
            public float YMax;
        }

        /// <summary>
        /// Rows of the statistics list.
        /// </summary>
        private enum StatisticRow
        {
            /// <summary>
            /// Values are item indexes in listView; the constructor adds the fourteen rows in this
            /// order.
            /// </summary>
            Samples = 0,
            Mean = 1,
            Minimum = 2,
            Maximum = 3,
            Range = 4,
            RangePercent = 5,
            StandardDeviation = 6,
            StdDevPercent = 7,
            TwoStdDevPercent = 8,
            ThreeStdDevPercent = 9,
            SerialNumber = 10,
            FirstTimestamp = 11,
            LastTimestamp = 12,
            Duration = 13,
        }

        /// <summary>
        /// Delegate types used to run methods again on the GUI thread through Invoke.
        /// </summary>
        private delegate void LoadParamsDelegate(LinkedList<LogData> list);
        private delegate void UpdateStatusDelegate();
        private delegate void RefreshGraphsDelegate();
        private delegate void InvalidateDelegate(bool invalidateChildren);
        private delegate void SelectParamDelegate(string param);
        #endregion
    }
}
