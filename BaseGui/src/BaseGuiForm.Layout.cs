/*
 * Restores a saved window arrangement from a line-based preferences file, and resets or refreshes
 * the main form's status and parameter-details display. LoadLayout reads records that open with a
 * "*" line or a marker line. The first "*" record positions this form, and later "*" records open
 * extra windows; terminal, MDI-parent, script and time-graph records create or move their own
 * windows. Saved bounds are applied only when they overlap the virtual screen. ClearForm resets
 * connection state once per disconnection through formCleared. UpdateDetailsList rebuilds the
 * details list through UpdateTimeStamp and AddParamRow, which keep detailsListRows mapping each
 * parameter name to its ListView row index.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Net.Mail;
using static BaseGui.SqlCeWrapper;
using System.Text.RegularExpressions;
using DraveLia;
using System.Drawing.Drawing2D;
using System.Globalization;
using Ionic.Zip;

namespace BaseGui
{
	public partial class BaseGuiForm : GuiChildForm, _BaseGuiForm
	{
		#region initialize

		// open preferences forms based on mdi-relatedness
		internal void LoadLayout(string preferenceFile, LayoutMode preferencesProcessType)
		{
			// only the top level form restores the layout
			if (parentGuiForm != null)
			{
				// A child form returns here with its windows untouched; only the top-level form
				// reaches CloseAllChildWindows below.
				return;
			}
			
			// layout already loading
			if (isLoadingLayout)
			{
				// Reentry guard: a LoadLayout call made while the file is still being processed
				// returns here instead of closing the windows already created.
				return;
			}
			
			// Existing child windows are closed before the file-existence check, so even when the
			// file is missing they are gone and nothing replaces them.
			CloseAllChildWindows();
			
			if (!File.Exists(preferenceFile))
			{
				return;
			}
			
			// Stays true for the whole read and is cleared only after the reader is closed at the
			// end.
			isLoadingLayout = true;
			StreamReader sr = new StreamReader(preferenceFile);
			// Holds the BaseGuiFormName value from the most recent "*" record. Terminal and
			// time-graph records are applied only when it equals this form's type name, so they
			// follow whichever form type the file last named.
			string controlType = "";
			string typeString = this.GetType().Name;
			// Counts "*" records: the record where j becomes 1 describes this form, and every
			// later one describes an additional window.
			int j = 0;
			
			while (!sr.EndOfStream)
			{
				string txtLine;
				txtLine = sr.ReadLine();
				// A line of exactly "*" opens a window record, whose key=value lines run until the
				// next "*". That closing "*" is consumed by the inner loop, so it does not open
				// another record.
				if (txtLine == "*")
				{
					// The -1 values are never applied on their own; each is used only when its has
					// flag shows that TryParse succeeded. On failure TryParse writes 0 and the
					// flag stays false.
					int xs = -1;
					int ys = -1;
					int ws = -1;
					int hs = -1;
					
					// get previous positions
					bool hasLeft = false;
					bool hasTop = false;
					bool hasWidth = false;
					bool hasHeight = false;
					txtLine = sr.ReadLine();
					j++;
					while (txtLine != "*" && !sr.EndOfStream)
					{
						// Keys are matched by prefix, and the value is the field after the first
						// '='; for example "Left=120" gives xs = 120 and hasLeft = true. These
						// checks are independent ifs rather than an else chain.
						if (txtLine.StartsWith("BaseGuiFormName"))
						{
							controlType = txtLine.Split('=')[1];
						}
						if (txtLine.StartsWith("Left"))
						{
							hasLeft = int.TryParse(txtLine.Split('=')[1], out xs);
						}
						if (txtLine.StartsWith("Top"))
						{
							hasTop = int.TryParse(txtLine.Split('=')[1], out ys);
						}
						if (txtLine.StartsWith("Width"))
						{
							hasWidth = int.TryParse(txtLine.Split('=')[1], out ws);
						}
						if (txtLine.StartsWith("Height"))
						{
							hasHeight = int.TryParse(txtLine.Split('=')[1], out hs);
						}
						
						// read the next line
						txtLine = sr.ReadLine();
					}
					
					// In EXCEPTION mode this form keeps its current bounds, but the rest of the
					// file is still processed.
					if (j == 1)
					{	// primary control preference
						if (preferencesProcessType != LayoutMode.EXCEPTION && hasLeft && hasTop && hasWidth && hasHeight)
						{
							// save position check on form size
							//  to prevent fail on resolution change
							Rectangle rect = new Rectangle(xs, ys, ws, hs);
							
							// but only if it can be seen within the virtual screen bounds
							//   i.e., does not lay off screen entirely
							if (SystemInformation.VirtualScreen.IntersectsWith(rect))
							{
								// set form values
								this.Top = ys;
								this.Left = xs;
								this.Width = ws;
								this.Height = hs;
							}
						}
					}
					else
					{	// secondary control preference
						// Secondary records ignore preferencesProcessType, so they are restored in
						// every mode. CreateSizedWindow takes height before width. When a value is
						// missing or the rectangle is off-screen, DuplicateWindow is called
						// instead, so each secondary record leads to one of the two calls.
						if (hasLeft && hasTop && hasWidth && hasHeight)
						{
							// save position check on form size
							//  to prevent fail on resolution change
							Rectangle rect = new Rectangle(xs, ys, ws, hs);
									
							// but only if it can be seen within the virtual screen bounds
							//   i.e., does not lay off screen entirely
							if (SystemInformation.VirtualScreen.IntersectsWith(rect))
							{
								// set form values
								BaseGuiForm bgf = CreateSizedWindow(hs, ws);
								bgf.Top = ys;
								bgf.Left = xs;
							}
							else
							{
								DuplicateWindow();
							}
						}
						else
						{
							DuplicateWindow();
						}
					}
				}
				else if (txtLine == "EXCEPTIONPREFERENCES" && preferencesProcessType != LayoutMode.CONTROL && controlType == typeString)
				{	// terminal controls
					// Unlike the "*" record, this parser uses an else-if chain, so each line sets
					// at most one value.
					int xs = -1;
					int ys = -1;
					int ws = -1;
					int hs = -1;
					bool hasLeft = false;
					bool hasTop = false;
					bool hasWidth = false;
					bool hasHeight = false;
					txtLine = sr.ReadLine();
					while (txtLine != "*" && !sr.EndOfStream)
					{
						if (txtLine.StartsWith("Top"))
						{
							hasTop = int.TryParse(txtLine.Split('=')[1], out ys);
						}
						else if (txtLine.StartsWith("Left"))
						{
							hasLeft = int.TryParse(txtLine.Split('=')[1], out xs);
						}
						else if (txtLine.StartsWith("Width"))
						{
							hasWidth = int.TryParse(txtLine.Split('=')[1], out ws);
						}
						else if (txtLine.StartsWith("Height"))
						{
							hasHeight = int.TryParse(txtLine.Split('=')[1], out hs);
						}
						
						// load next line
						txtLine = sr.ReadLine();
					}
					
					// The terminal form is created even when its saved bounds are incomplete or
					// off-screen; only its position depends on them. Its title depends on whether
					// the serial number contains the looked-up text.
					TerminalForm tf = CreateTerminalForm();
					if (!dataLogger.serialNumber.Contains(StringLookup.dgf(97071)))
					{
						tf.Text = StringLookup.dgf(97077) + dataLogger.serialNumber;
					}
					else
					{
						tf.Text = StringLookup.dgf(97030);
					}
					
					if (preferencesProcessType != LayoutMode.CONTROL && hasLeft && hasTop && hasWidth && hasHeight)
					{
						// save position check on form size
						//  to prevent fail on resolution change
						Rectangle rect = new Rectangle(xs, ys, ws, hs);
						
						// but only if it can be seen within the virtual screen bounds
						//   i.e., does not lay off screen entirely
						if (SystemInformation.VirtualScreen.IntersectsWith(rect))
						{
							tf.Top = ys;
							tf.Left = xs;
							tf.Width = ws;
							tf.Height = hs;
						}
					}
				}
				else if (txtLine == StringLookup.dgf(97047) && MdiParent != null)
				{	// mdi positions
					// This record is applied only when this form has an MDI parent. It moves the
					// parent rather than this form, in any layout mode.
					int xm = -1;
					int ym = -1;
					int wm = -1;
					int hm = -1;
					// Stays unmaximized unless the record stores exactly 1; an absent value stays
					// -1 and an unparsable one becomes 0.
					int maximized = -1;
					bool hasLeftMdi = false;
					bool hasTopMdi = false;
					bool hasWidthMdi = false;
					bool hasHeightMdi = false;
					txtLine = sr.ReadLine();
					while (txtLine != "*" && !sr.EndOfStream)
					{
						if (txtLine.StartsWith("Top"))
						{
							hasTopMdi = int.TryParse(txtLine.Split('=')[1], out ym);
						}
						else if (txtLine.StartsWith("Left"))
						{
							hasLeftMdi = int.TryParse(txtLine.Split('=')[1], out xm);
						}
						else if (txtLine.StartsWith("Width"))
						{
							hasWidthMdi = int.TryParse(txtLine.Split('=')[1], out wm);
						}
						else if (txtLine.StartsWith("Height"))
						{
							hasHeightMdi = int.TryParse(txtLine.Split('=')[1], out hm);
						}
						else if (txtLine.StartsWith("Maximized"))
						{
							int.TryParse(txtLine.Split('=')[1], out maximized);
						}
						txtLine = sr.ReadLine();
					}
					if (hasLeftMdi && hasTopMdi && hasWidthMdi && hasHeightMdi)
					{
						// save position check on form size
						//  to prevent fail on resolution change
						Rectangle rect = new Rectangle(xm, ym, wm, hm);
						if (SystemInformation.VirtualScreen.IntersectsWith(rect))
						{
							// Switching to Normal first makes the saved bounds act on the restored
							// window; Maximized is then reapplied only when requested.
							MdiParent.WindowState = FormWindowState.Normal;
							MdiParent.Top = ym;
							MdiParent.Left = xm;
							MdiParent.Width = wm;
							MdiParent.Height = hm;
							if (maximized == 1)
							{
								MdiParent.WindowState = FormWindowState.Maximized;
							}
						}
					}
				}
				else if (txtLine == StringLookup.dgf(97123) && preferencesProcessType != LayoutMode.CONTROL)
				{	// script controls
					int xs = -1;
					int ys = -1;
					int ws = -1;
					int hs = -1;
					// Stays empty if the record names no script, and CreateScriptForm is still
					// called with it.
					string scriptFile = "";
					bool hasLeft = false;
					bool hasTop = false;
					bool hasWidth = false;
					bool hasHeight = false;
					txtLine = sr.ReadLine();
					while (txtLine != "*" && !sr.EndOfStream)
					{
						if (txtLine.StartsWith("Top"))
						{
							hasTop = int.TryParse(txtLine.Split('=')[1], out ys);
						}
						else if (txtLine.StartsWith("Left"))
						{
							hasLeft = int.TryParse(txtLine.Split('=')[1], out xs);
						}
						else if (txtLine.StartsWith("Width"))
						{
							hasWidth = int.TryParse(txtLine.Split('=')[1], out ws);
						}
						else if (txtLine.StartsWith("Height"))
						{
							hasHeight = int.TryParse(txtLine.Split('=')[1], out hs);
						}
						else if (txtLine.StartsWith(StringLookup.dgf(97140)))
						{
							scriptFile = txtLine.Split('=')[1];
						}
						txtLine = sr.ReadLine();
					}
					
					ScriptForm scriptForm = CreateScriptForm(scriptFile);
					if (preferencesProcessType != LayoutMode.CONTROL && hasLeft && hasTop && hasWidth && hasHeight)
					{
						Rectangle rect = new Rectangle(xs, ys, ws, hs);
						if (SystemInformation.VirtualScreen.IntersectsWith(rect))
						{
							scriptForm.Top = ys;
							scriptForm.Left = xs;
							scriptForm.Width = ws;
							scriptForm.Height = hs;
						}
					}
				}
				else if (txtLine == StringLookup.dgf(97149) && preferencesProcessType != LayoutMode.CONTROL && controlType == typeString)
				{	// time graph controls
					// A time-graph record has a header of key=value lines followed by graph
					// sections. The header loop also stops at a line containing the dgf(91285)
					// marker, leaving that line in txtLine for the graph loop below.
					int xs = -1;
					int ys = -1;
					int ws = -1;
					int hs = -1;
					// Statistics are shown only when the saved value is 1, and the splitter is
					// moved only when its saved distance is above 0.
					int displayStatistics = 0;
					int splitterDistance = -1;
					bool hasLeft = false;
					bool hasTop = false;
					bool hasWidth = false;
					bool hasHeight = false;
					bool rangeFilter = false;
					string selectedParam = "";
					// Range limits stay 0 when absent or unparsable, because float.TryParse writes
					// 0 on failure.
					float rangeMin = 0f;
					float rangeMax = 0f;
					txtLine = sr.ReadLine();
					while (txtLine != "*" && !txtLine.Contains(StringLookup.dgf(91285)) && !sr.EndOfStream)
					{
						if (txtLine.StartsWith("Top"))
						{
							hasTop = int.TryParse(txtLine.Split('=')[1], out ys);
						}
						else if (txtLine.StartsWith("Left"))
						{
							hasLeft = int.TryParse(txtLine.Split('=')[1], out xs);
						}
						else if (txtLine.StartsWith("Width"))
						{
							hasWidth = int.TryParse(txtLine.Split('=')[1], out ws);
						}
						else if (txtLine.StartsWith("Height"))
						{
							hasHeight = int.TryParse(txtLine.Split('=')[1], out hs);
						}
						else if (txtLine.StartsWith(StringLookup.dgf(97093)))
						{
							rangeFilter = txtLine.Split('=')[1] == StringLookup.dgf(97102);
						}
						else if (txtLine.StartsWith(StringLookup.dgf(97096)))
						{
							selectedParam = txtLine.Split('=')[1];
						}
						else if (txtLine.StartsWith(StringLookup.dgf(97118)))
						{
							float.TryParse(txtLine.Split('=')[1], out rangeMin);
						}
						else if (txtLine.StartsWith(StringLookup.dgf(91298)))
						{
							float.TryParse(txtLine.Split('=')[1], out rangeMax);
						}
						else if (txtLine.StartsWith(StringLookup.dgf(91318)))
						{
							int.TryParse(txtLine.Split('=')[1], out displayStatistics);
						}
						else if (txtLine.StartsWith(StringLookup.dgf(91323)))
						{
							int.TryParse(txtLine.Split('=')[1], out splitterDistance);
						}
						txtLine = sr.ReadLine();
					}
					
					TimeGraphForm tgf = CreateTimeGraphForm();
					if (hasLeft && hasTop && hasWidth && hasHeight)
					{
						Rectangle rect = new Rectangle(xs, ys, ws, hs);
						if (SystemInformation.VirtualScreen.IntersectsWith(rect))
						{
							tgf.Top = ys;
							tgf.Left = xs;
							tgf.Width = ws;
							tgf.Height = hs;
						}
					}
					tgf.rangeFilterEnabled = rangeFilter;
					tgf.selectedParamName = selectedParam;
					tgf.rangeFilterMax = rangeMax;
					tgf.rangeFilterMin = rangeMin;
					// The parameter ID is looked up only when a name was saved; otherwise tgf's
					// existing selectedParamId is kept.
					if (selectedParam != "")
					{
						tgf.selectedParamId = dataLogger.sqlCe.GetParamID(dataLogger.productID, selectedParam);
					}
					if (displayStatistics == 1)
					{
						tgf.DisplayStatistics = true;
						if (splitterDistance > 0)
						{
							tgf.graphSplitContainer.SplitterDistance = splitterDistance;
						}
					}
					
					// graphs
					int graphIndex = -1;
					// graphIndex starts at -1 so the first section becomes graph 0. A page line
					// with a number above the current page restarts numbering on that page. For
					// example, sections with no page, no page, then page 1 map to (0,0), (0,1),
					// (1,0). A page number equal to or below the current one leaves the
					// incremented index unchanged.
					int pageIndex = 0;
					while (txtLine == StringLookup.dgf(91207) && !sr.EndOfStream)
					{
						graphIndex++;
						txtLine = sr.ReadLine();
						if (txtLine.StartsWith(StringLookup.dgf(91287)))
						{
							int page;
							if (int.TryParse(txtLine.Split('=')[1], out page) && page > pageIndex)
							{
								graphIndex = 0;
								pageIndex = page;
							}
							txtLine = sr.ReadLine();
						}
						// AddGraph is called once for any section with no graph yet at
						// [pageIndex][graphIndex]; the indexing below relies on that call creating
						// it.
						if (tgf.timeGraphControl.Count <= pageIndex || tgf.timeGraphControl[pageIndex].Count <= graphIndex)
						{
							tgf.AddGraph(pageIndex);
						}
						
						// axis settings
						while (txtLine != StringLookup.dgf(91143) && !sr.EndOfStream)
						{
							if (txtLine.StartsWith(StringLookup.dgf(91289)))
							{
								tgf.timeGraphControl[pageIndex][graphIndex].yPrimaryAutoScale = txtLine.Split('=')[1] == StringLookup.dgf(97102);
							}
							float primaryMax;
							if (txtLine.StartsWith(StringLookup.dgf(91381)) && float.TryParse(txtLine.Split('=')[1], out primaryMax))
							{
								tgf.timeGraphControl[pageIndex][graphIndex].yPrimaryMax = primaryMax;
							}
							float primaryMin;
							if (txtLine.StartsWith(StringLookup.dgf(91387)) && float.TryParse(txtLine.Split('=')[1], out primaryMin))
							{
								tgf.timeGraphControl[pageIndex][graphIndex].yPrimaryMin = primaryMin;
							}
							if (txtLine.StartsWith(StringLookup.dgf(91337)))
							{
								tgf.timeGraphControl[pageIndex][graphIndex].ySecondaryAutoScale = txtLine.Split('=')[1] == StringLookup.dgf(97102);
							}
							float secondaryMax;
							if (txtLine.StartsWith(StringLookup.dgf(91175)) && float.TryParse(txtLine.Split('=')[1], out secondaryMax))
							{
								tgf.timeGraphControl[pageIndex][graphIndex].ySecondaryMax = secondaryMax;
							}
							float secondaryMin;
							if (txtLine.StartsWith(StringLookup.dgf(91191)) && float.TryParse(txtLine.Split('=')[1], out secondaryMin))
							{
								tgf.timeGraphControl[pageIndex][graphIndex].ySecondaryMin = secondaryMin;
							}
							txtLine = sr.ReadLine();
						}
						
						// graph parameters
						while (txtLine == StringLookup.dgf(91143) && !sr.EndOfStream)
						{
							// Each parameter block starts with red, line style 5 and the primary
							// axis. The parameter is added only when its axis line is read, using
							// the name, color and style seen before it, so the axis line must come
							// after the others.
							string paramName = "";
							Color color = Color.Red;
							int lineStyle = 5;
							txtLine = sr.ReadLine();
							while (!txtLine.Contains("*") && !txtLine.Contains(StringLookup.dgf(91285)) && !sr.EndOfStream)
							{
								if (txtLine.StartsWith(StringLookup.dgf(91146)))
								{
									paramName = txtLine.Split('=')[1];
								}
								else if (txtLine.StartsWith(StringLookup.dgf(91164)))
								{
									string colorText = txtLine.Split('=')[1];
									// The color is tried as a known name first, then as hex ARGB.
									// For example, "FF0000FF" parses to -16776961, which gives
									// opaque blue.
									color = Color.FromName(colorText);
									int argb;
									if (!color.IsKnownColor && int.TryParse(colorText, NumberStyles.HexNumber, null, out argb))
									{
										color = Color.FromArgb(argb);
									}
								}
								else if (txtLine.StartsWith(StringLookup.dgf(91238)))
								{
									int styleValue;
									// Only values 0 through 5 are accepted before the cast to
									// TimeGraphControl.LineStyle; anything else keeps the block's
									// previous style.
									if (int.TryParse(txtLine.Split('=')[1], out styleValue) && styleValue >= 0 && styleValue <= 5)
									{
										lineStyle = styleValue;
									}
								}
								else if (txtLine.StartsWith(StringLookup.dgf(91252)))
								{
									TimeGraphControl.Axis axis;
									if (txtLine.Split('=')[1] == StringLookup.dgf(91261))
									{
										axis = TimeGraphControl.Axis.Secondary;
									}
									else
									{
										axis = TimeGraphControl.Axis.Primary;
									}
									tgf.AddParam(pageIndex, graphIndex, paramName, color, (TimeGraphControl.LineStyle)lineStyle, axis);
								}
								txtLine = sr.ReadLine();
							}
							// Moves past the line that ended a parameter block, so the next
							// block's marker must be the line right after it.
							txtLine = sr.ReadLine();
						}
						// Discards the line that ended the parameter blocks, so the next graph
						// section must start on the line after it.
						txtLine = sr.ReadLine();
					}
					// Data is loaded only after every graph and parameter for this form has been
					// set up.
					tgf.ReadFromDatabase();
				}
			}
			sr.Close();
			sr.Dispose();
			isLoadingLayout = false;
		}
		
		// close all open preferences windows
		private void CloseAllChildWindows()
		{
			// Only forms that are not disposed and are shown in the taskbar are closed. All five
			// lists are cleared afterwards regardless, so any other forms stay open but are no
			// longer tracked.
			foreach (GuiChildForm gcf in childFormsClosing)
			{
				if (!gcf.IsDisposed)
				{
					if (gcf.ShowInTaskbar)
					{
						gcf.Close();
					}
				}
			}
			foreach (GuiChildForm gcf in belowForms)
			{
				if (!gcf.IsDisposed)
				{
					if (gcf.ShowInTaskbar)
					{
						gcf.Close();
					}
				}
			}
			foreach (GuiChildForm gcf in aboveForms)
			{
				if (!gcf.IsDisposed)
				{
					if (gcf.ShowInTaskbar)
					{
						gcf.Close();
					}
				}
			}
			foreach (GuiChildForm gcf in activeChildForms)
			{
				if (!gcf.IsDisposed)
				{
					if (gcf.ShowInTaskbar)
					{
						gcf.Close();
					}
				}
			}
			foreach (GuiChildForm gcf in terminalForms)
			{
				if (!gcf.IsDisposed)
				{
					if (gcf.ShowInTaskbar)
					{
						gcf.Close();
					}
				}
			}
			aboveForms.Clear();
			activeChildForms.Clear();
			belowForms.Clear();
			childFormsClosing.Clear();
			terminalForms.Clear();
		}
		
		// clear form
		// clears form for laser datalogger disconnection events
		protected virtual void ClearForm()
		{
			// called by constructor before designer is done
			if (DesignMode)
			{	
				return;
			}
			
			// already cleared
			if (formCleared)
			{
				return;
			}
			// Once set, later calls return at the check above until formCleared is reset.
			formCleared = true;

			// reset all colors
			if (dataLogger.connectionMode != DataLogger.ConnectionModes.Disconnected)
			{
				// The wording depends only on whether connectionMode is Disconnected.
				connectionText1.Text = StringLookup.dgf(91208);
			}
			else
			{
				connectionText1.Text = StringLookup.dgf(91557);
			}
			connectionText2.Text = "";
			connectionLed.State = Led.LedState.Off;
			externalPowerText.Visible = false;

			// initial firmware versions
			osImageMajor = 0;
			osImageMinor = 0;
			osImageBeta = 0;
			
			// reinit command flow control variables
			commandPending = false;
			faultsActive = false;
			isReleaseCandidate = false;
			firmwareCheckEnabled = false;
			connectionReady = false;
			connectionStage = ConnectionStage.IDLE;
			pendingDeviceCheck = false;
			deviceStage = DataSource.IDLE;
			graphEnabled = false;
			mouseInsideMenu = false;
			commandPromptEnabled = false;
			
			// key switch
			keySwitchText.Text = "";
			keySwitchLed.State = Led.LedState.Gray;
			keySwitchStatus = -1;
			
			// initial displayed values
			shutterStatus = -2;
			shutterEnable = -2;
			shutterText.Text = "";
			shutterButton.Text = StringLookup.dgf(91533);
			shutterButton.Enabled = false;
			shutterLed.State = Led.LedState.Gray;
			
			// clear previous faults/warnings
			faultsLed.State = Led.LedState.Gray;
			faultsText.Text = "";
			previousFaultString = "";
			previousWarningString = "";
			previousGuiWarningText = "";
			
			// hide heartbeat
			heartBeatPictureBox.Visible = false;
			heartbeatCounter = -1;
			
			// enable/disable buttons
			graphButton.Enabled = false;
			commandPromptButton.Enabled = false;
			scriptButton.Enabled = false;
			lockoutButton.Enabled = false;
			displayLockoutLostMessage = false;
			laserManualButton.Enabled = false;
			laserDatasheetButton.Enabled = false;
			
			// defaults
			newGuiButton.Enabled = false;
			
			// lockout
			lockout = "";
			
			// clear laser info display
			detailsListView.Clear();
			// ListView.Clear removes columns as well as items, so the three columns are added
			// again. detailsListRows is emptied too, so no stale row index survives. Only columns
			// 1 and 2 get fixed widths.
			detailsListRows.Clear();
			detailsListView.Columns.Add(StringLookup.dgf(91530));
			detailsListView.Columns.Add(StringLookup.dgf(91536));
			detailsListView.Columns.Add(StringLookup.dgf(91620));
			
			detailsListView.Columns[1].Width = 140;
			detailsListView.Columns[2].Width = 120;
		}
		
		// responds to new data event from laser
		private void UpdateDetailsList(object sender, EventArgs e)
		{
			// With no parameter list, the current display is left as it is rather than cleared.
			if (dataLogger.paramsList == null)
			{
				return;
			}
			
			// clear params list before the full update
			detailsListView.Items.Clear();
			detailsListRows.Clear();
			// After the clear, UpdateTimeStamp recreates the timestamp row at index 0. Parameter
			// rows therefore start at index 1, which keeps detailsListRows indexes equal to
			// ListView positions.
			UpdateTimeStamp(dataLogger.paramsList.timeStamp);
			
			// search filter
			if (detailsSearchTextBox.Text != "")
			{
				try
				{
					// The filter text is lowercased, and AddParamRow lowercases the text it tests,
					// so matching ignores case. An invalid pattern falls back to a looked-up
					// pattern instead of throwing.
					detailsSearchRegex = new Regex(detailsSearchTextBox.Text.ToLower());
				}
				catch (ArgumentException)
				{
					detailsSearchRegex = new Regex(StringLookup.dgf(91618));
				}
			}
			else
			{
				detailsSearchRegex = null;
			}
			
			// full details display update
			foreach (LogData entry in dataLogger.paramsList)
			{
				AddParamRow(entry);
			}
		}
		
		// timestamp display update
		private void UpdateTimeStamp(DateTime timeStamp)
		{
			string timeText;
			// With alwaysOnTopPreference set, the timestamp is shown as stored; otherwise it is
			// converted to local time.
			if (alwaysOnTopPreference)
			{
				timeText = timeStamp.ToString();
			}
			else
			{
				timeText = timeStamp.ToLocalTime().ToString();
			}
			
			// If a first row exists, only its value column changes. Otherwise a new first row is
			// created, and detailsListRows is reset to hold just that row at index 0.
			if (detailsListView.Items.Count > 0)
			{
				detailsListView.Items[0].SubItems[1].Text = timeText;
				return;
			}
			detailsListView.Items.Add(StringLookup.dgf(91629));
			detailsListView.Items[0].SubItems.Add(timeText);
			detailsListRows.Clear();
			detailsListRows.Add(StringLookup.dgf(91629), 0);
		}
		
		// update laser details
		//   adds or updates a single parameter row
		private void AddParamRow(LogData entry)
		{
			string paramValue;
			
			// paramlist access
			if (entry.accessLevel > dataLogger.accessLevel)
			{
				return;
			}
			
			// strip
			if (detailsSearchRegex != null)
			{
				// A row is kept when the pattern matches the lowercased name or, failing that, the
				// lowercased description. An entry whose name fails to match and whose description
				// is null is dropped.
				if (entry.param == null || !detailsSearchRegex.IsMatch(entry.param.ToLower()))
				{  // no match param
					if (entry.description != null)
					{
						if (!detailsSearchRegex.IsMatch(entry.description.ToLower()))
						{  // no match description
							return;
						}
					}
					else
					{  // no description to match against
						return;
					}
				}
			}
			
			// format param value
			if (entry.dataValid)
			{
				// EPROM entries whose description contains "Security Code" are shown as 8 hex
				// digits; for example, 48879 becomes "0000BEEF".
				if (entry.paramType == ParamType.Eprom &&
				    entry.description.Contains("Security Code"))
				{  //eprom security code
					paramValue = ((UInt32)entry.data).ToString("X8");
				}
				else
				{
					// Non-negative values whose name contains "timestamp" get a 0x prefix; for
					// example, 255 becomes "0x000000FF". Invalid data shows entry.text instead.
					if (entry.data >= 0 && entry.param.ToLower().Contains("timestamp"))
					{
						paramValue = "0x" + ((UInt32)entry.data).ToString("X8");
					}
					else
					{
						paramValue = entry.data.ToString();
					}
				}
			}
			else
			{
				paramValue = entry.text;
			}
			
			// new item or full details display update
			if (detailsListRows.ContainsKey(entry.param))
			{
				detailsListView.Items[detailsListRows[entry.param]].SubItems[2].Text = paramValue;
			}
			else
			{
				ListViewItem item = detailsListView.Items.Add(entry.param);
				item.SubItems.Add(entry.description);
				item.SubItems.Add(paramValue);
				
				// add it to the rows collection for faster future update
				detailsListRows.Add(entry.param, detailsListView.Items.Count - 1);
			}
		}
		
		// responds to access level change events
		private void OnAccessLevelChanged()
		{
			// don't process events when the gui isn't active	
			if (IsDisposed)
			{
				// Events that arrive after the form is disposed are ignored.
				return;
			}

			// multi thread invoke
			if (InvokeRequired)
			{
				// From another thread, the handler reruns on the UI thread through a blocking
				// Invoke, but only when connectionHandler is set; otherwise the event is dropped.
				if (connectionHandler != null)
				{
					DataLogger.AccessLevelChangeDelegate accessLevelDelegate;
					accessLevelDelegate = new DataLogger.AccessLevelChangeDelegate(OnAccessLevelChanged);
					Invoke(accessLevelDelegate);
				}
				return;
			}

			// enable/disable buttons in response to access level changes
			blogButton.Visible = dataLogger.iSerial.connected && dataLogger.accessLevel >= AccessLevel.Mfg;
			
			// clear params list to display new user info easily
			detailsListView.Items.Clear();
			// The list stays empty until the next data event, when UpdateDetailsList rebuilds it
			// under the new level's AddParamRow filter.
			detailsListRows.Clear();
		
			UpdateHeartBeatDisplay();
			
			// allow refill of control stack text
			foreach (ControlStackList csl in controlStacks.Values)
			{
				// Each control stack is marked so that its next update fills its text again.
				csl.firstUpdate = true;
			}
			
			if (dataLogger.accessLevel >= AccessLevel.Mfg && DataLogger.connectedToIntranet && dataLogger.iSerial.connected)
			{
				// Moves only from NONE to PENDING; any other close state is left unchanged.
				if (closeState == CloseState.NONE)
				{
					closeState = CloseState.PENDING;
				}
			}
			
			// force a new datasheet check
			if (dataLogger.accessLevel > AccessLevel.Mfg)
			{
				// Applies only to levels above Mfg; at Mfg or below, the stored time is kept.
				// UpdateLaserDatasheetButton runs for every level.
				lastDatasheetCheck = new DateTime(1900, 1, 1);
			}
			
			UpdateLaserDatasheetButton();
		}
		#endregion
	}
}
