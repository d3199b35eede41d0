/*
 * Extends the main GUI form with child-window layout, writing control values to the connected
 * device, heartbeat switching and opening helper windows. AddForm and the four Place* methods keep
 * child forms in four lists. A form with a parentGuiForm forwards every placement to that parent,
 * so the root form owns the layout. PlaceFormLeft stacks forms under the main form, PlaceFormAbove
 * over it, PlaceFormRight beside its right edge and PlaceFormBelow beside its left edge, each
 * falling back to another routine when there is no room. The SetParam overloads push a control's
 * value through dataLogger and roll the control back on failure. The counter onNewDataRunning
 * stops those roll-backs from sending again.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using CommsLibrary;
using DraveLia;
using static BaseGui.SqlCeWrapper;
using TXTextControl;
using DateTime = System.DateTime;
using File = System.IO.File;
using TimeGraphControl = DraveLia.TimeGraphControl;

namespace BaseGui
    {
    public partial class BaseGuiForm : GuiChildForm
        {
        /// <summary>
        /// Mirrors only the Normal and Minimized states onto the simulator window, so maximizing
        /// the main form leaves the simulator as it is.
        /// </summary>
        private void HandleWindowStateChanged(object sender, EventArgs e)
            {
            if (dataLogger != null && dataLogger.simulator != null)
                {
                if (WindowState == FormWindowState.Normal)
                    dataLogger.simulator.WindowState = FormWindowState.Normal;
                else if (WindowState == FormWindowState.Minimized)
                    dataLogger.simulator.WindowState = FormWindowState.Minimized;
                }
            // Minimizing sets pendingReconnect, and the next restore repaints this form and its
            // children once before clearing it.
            if (WindowState == FormWindowState.Minimized)
                pendingReconnect = true;
            else if (WindowState == FormWindowState.Normal)
                {
                if (pendingReconnect)
                    {
                    Invalidate(true);
                    pendingReconnect = false;
                    }
                }

            // Runs on every state change, including a maximize that touches neither branch above.
            UpdateFaultTextScrollBars();
            }

        /// <summary>
        /// Does nothing unless a power meter object exists and reports connected. The graph always
        /// shows POWER in red, and it also shows RHO on the primary axis when the channel is
        /// "RHOPD".
        /// </summary>
        private void AddPowerMeterGraph(object sender, EventArgs e)
            {
            if (dataLogger.powerMeter != null)
                if (dataLogger.powerMeter.connected)
                    {
                    TimeGraphForm tgf = CreateTimeGraphForm();
                    tgf.SelectParam("POWER", Color.Red);
                    if (dataLogger.powerMeterChannel == "RHOPD")
                        tgf.AddParam("RHO", Color.Green, TimeGraphControl.Axis.Primary);
                    }
            }

        /// <summary>
        /// Rebuilds the whole layout. The parent is asked to arrange first, but unlike the Place*
        /// methods this one does not return afterwards, so it also lays out its own lists.
        /// </summary>
        private void ArrangeChildForms(object sender, EventArgs e)
            {
            if (parentGuiForm != null)
                parentGuiForm.ArrangeChildForms(sender, e);

            //remove disposed forms
            for (int i = activeChildForms.Count - 1; i >= 0; i--)
                if (activeChildForms[i].IsDisposed) activeChildForms.RemoveAt(i);
            // Each list is walked backwards so that RemoveAt does not shift an unvisited entry
            // into the index just checked.
            for (int i = belowForms.Count - 1; i >= 0; i--)
                if (belowForms[i].IsDisposed) belowForms.RemoveAt(i);
            for (int i = aboveForms.Count - 1; i >= 0; i--)
                if (aboveForms[i].IsDisposed) aboveForms.RemoveAt(i);
            for (int i = childFormsClosing.Count - 1; i >= 0; i--)
                if (childFormsClosing[i].IsDisposed) childFormsClosing.RemoveAt(i);

            //Keep the form on screen
            Rectangle newBounds = Screen.GetWorkingArea(new Point(Left + borderOffset, Top));
            // Pulls the main form onto the working area of the screen that holds its point (Left +
            // borderOffset, Top). The border offset stays outside the area, so the visible edge
            // lines up with the screen edge.
            Left = newBounds.Left - borderOffset;
            Top = newBounds.Top;

            //while changing the left and top , some children randomly move. so again change its position
            foreach (GuiChildForm F in activeChildForms)
                {
                // Parks every child far off screen. The placement routines treat a slot as taken
                // only when a form's Left and Top match it exactly, so parked forms never block
                // the new positions being handed out.
                F.Top = -1000;
                F.Left = -1000;
                }
            foreach (GuiChildForm F in belowForms)
                {
                F.Top = -1000;
                F.Left = -1000;
                }
            foreach (GuiChildForm F in aboveForms)
                {
                F.Top = -1000;
                F.Left = -1000;
                }
            foreach (GuiChildForm F in childFormsClosing)
                {
                F.Top = -1000;
                F.Left = -1000;
                }
            // Left-stack forms are re-placed with addToArray false, so the list and its order stay
            // as they are. Forms still parked do not collide with forms already re-placed.
            foreach (GuiChildForm c in activeChildForms)
                {
                PlaceFormLeft(c, false);
                c.BringToFront();
                }

            // The above list is copied and cleared so that each form is registered again by
            // whichever routine finally places it. A form that no longer fits above falls back to
            // PlaceFormRight.
            GuiChildForm[] formsAbove = aboveForms.ToArray();
            aboveForms.Clear();
            foreach (GuiChildForm c in formsAbove)
                {
                PlaceFormLeft(c, true);
                c.BringToFront();
                }

            // Forms beside the right edge keep their list. The fallback to PlaceFormBelow is
            // called with false, so nothing is added to any list while this loop runs.
            foreach (GuiChildForm c in childFormsClosing)
                {
                PlaceFormRight(c, false);
                c.BringToFront();
                }

            // Former below-list entries are re-placed through PlaceFormRight with addToArray true,
            // so each one is added to the list of whichever routine ends up placing it.
            GuiChildForm[] formsBelow = belowForms.ToArray();
            belowForms.Clear();
            foreach (GuiChildForm c in formsBelow)
                {
                PlaceFormRight(c, true);
                c.BringToFront();
                }
            }

        /// <summary>
        /// search for Type type in the tree of forms starting at this
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Form FindForm(Type type)
            {
            // Searches only this form's own four lists, in the order left stack, above, right,
            // below, and returns the first form that is not disposed. The type must match exactly,
            // so subclasses of the type are not found. Returns null when nothing matches.
            Form fMatch = null;
            foreach (GuiChildForm c in activeChildForms)
                {
                Form f = c;
                if (f.GetType() == type)
                    if (!f.IsDisposed)
                        {
                        fMatch = f;
                        break;
                        }
                    else
                        continue;
                }
            // Each later list is searched only if the earlier ones found nothing.
            if (fMatch == null)
                foreach (Form f in aboveForms)
                    if (f.GetType() == type)
                        if (!f.IsDisposed)
                            {
                            fMatch = f;
                            break;
                            }
            if (fMatch == null)
                foreach (Form f in childFormsClosing)
                    if (f.GetType() == type)
                        if (!f.IsDisposed)
                            {
                            fMatch = f;
                            break;
                            }

            if (fMatch == null)
                {
                foreach (Form f in belowForms)
                    if (f.GetType() == type)
                        if (!f.IsDisposed)
                            {
                            fMatch = f;
                            break;
                            }
                }
            return fMatch;
            }

        /// <summary>
        /// On a child form the request goes straight to the root. Any FormLocation other than Left,
        /// Right or Above is treated as Below.
        /// </summary>
        public void AddForm(GuiChildForm newForm, FormLocation formLocation)
            {
            if (parentGuiForm != null)
                {
                parentGuiForm.AddForm(newForm, formLocation);
                return;
                }

            switch (formLocation)
                {
                case FormLocation.Left:
                    PlaceFormLeft(newForm, true);
                    return;
                case FormLocation.Right:
                    PlaceFormRight(newForm, true);
                    return;
                case FormLocation.Above:
                    PlaceFormAbove(newForm, true);
                    return;
                default:
                    PlaceFormBelow(newForm, true);
                    return;
                }
            }

        /// <summary>
        /// Stacks forms under the main form, starting at its left edge with the borders
        /// overlapping. For example, with Bottom = 500 and borderOffset = 7 the first slot is top =
        /// 492. If that slot holds a form 200 high, the next slot is 492 + 200 - 8 = 684.
        /// </summary>
        private void PlaceFormLeft(GuiChildForm newForm, bool addToArray)
            {
            if (parentGuiForm != null)
                {
                parentGuiForm.PlaceFormLeft(newForm, addToArray);
                return;
                }
            //get rid of disposed forms so there isn't an exception trying to get left or right
            for (int i = activeChildForms.Count - 1; i >= 0; i--)
                if (activeChildForms[i].IsDisposed)
                    activeChildForms.RemoveAt(i);
            //find a location where there isn't currently a form
            int left = Left;
            // Bottom - borderOffset - 1 lets the new form's top border overlap the main form's
            // bottom border.
            int top = Bottom - borderOffset - 1;
            int raiseTop = 0;
            // The working area comes from the screen under the first slot, and all the clamping
            // below is against that screen.
            Rectangle workingArea = Screen.GetWorkingArea(new Point(left + borderOffset, top));

            //if there isn't room, put it above
            if (top + newForm.Height > workingArea.Height)
                {
                // No room for even the first slot sends the form above the main form, and the
                // above list gets it if addToArray is set.
                PlaceFormAbove(newForm, addToArray);
                return;
                }
            // Rescans the whole list after every move, because a form matching the new slot may
            // come earlier in the list. The loop ends only after a full pass finds no form sitting
            // exactly at (left, top).
            bool redo = true;
            while (redo)
                {
                redo = false;
                foreach (Form f in activeChildForms)
                    {
                    if ((f.Left == left) && (f.Top == top))
                        {
                        top += f.Height - borderOffset - 1;
                        redo = true;
                        // When the column would run past the bottom, a new column starts at the
                        // right edge of the blocking form, again just under the main form.
                        if (top + newForm.Height > workingArea.Top + workingArea.Height)
                            {
                            left = f.Right - (2 * borderOffset + 1);
                            top = Bottom - borderOffset - 1;
                            top += raiseTop;
                            // When no column fits to the right either, the start slot moves 20
                            // pixels right and 20 down on each pass, cascading diagonally from the
                            // main form's corner.
                            if (left + newForm.Width > workingArea.Left + workingArea.Width)
                                {
                                raiseTop += 20;
                                left = Left + raiseTop;
                                top = Bottom - borderOffset - 1;
                                top += raiseTop;
                                }
                            }
                        }
                    }
                }
            // Final clamp into the working area. Because of the cascade, the chosen slot can still
            // be partly off screen before this step.
            if (top < workingArea.Top)
                top = workingArea.Top;
            else if (top + newForm.Height > workingArea.Top + workingArea.Height)
                top = workingArea.Top + workingArea.Height - newForm.Height;
            // The left test allows borderOffset pixels of overhang before snapping to the area's
            // left edge.
            if (left < workingArea.Left - borderOffset)
                left = workingArea.Left;
            else if (left + newForm.Width > workingArea.Left + workingArea.Width)
                left = workingArea.Left + workingArea.Width - newForm.Width;

            newForm.Top = top;
            newForm.Left = left;
            // Forms in this stack are widened to at least the main form's width, and they are
            // never narrowed.
            if (newForm.Width < Width)
                newForm.Width = Width;
            if (addToArray)
                activeChildForms.Add(newForm);
            }

        /// <summary>
        /// Stacks forms over the main form, with the new form's bottom border overlapping the main
        /// form's top border.
        /// </summary>
        private void PlaceFormAbove(GuiChildForm newForm, bool addToArray)
            {
            if (parentGuiForm != null)
                {
                parentGuiForm.PlaceFormAbove(newForm, addToArray);
                return;
                }
            //get rid of disposed forms so there isn't an exception trying to get left or right
            for (int i = aboveForms.Count - 1; i >= 0; i--)
                if (aboveForms[i].IsDisposed)
                    aboveForms.RemoveAt(i);
            //find a location where there isn't currently a form
            int left = Left;
            // For example, with Top = 300, a form height of 250 and borderOffset = 7, the first
            // slot is top = 57.
            int top = Top - newForm.Height + borderOffset;
            int incrLeft = 0;
            Rectangle workingArea = Screen.GetWorkingArea(new Point(left, top));

            //if there isn't room, put it to the right
            if (top < 0)
                {
                // The test is against screen y = 0 rather than the working area's top. A form that
                // would start above it goes to the right of the main form instead.
                PlaceFormRight(newForm, addToArray);
                return;
                }
            bool redo = true;
            while (redo)
                {
                redo = false;
                foreach (Form f in aboveForms)
                    {
                    if ((f.Left == left) && (f.Top == top))
                        {
                        // Unlike the other stacks, the next slot moves up by the blocking form's
                        // full height, with no border overlap.
                        top -= f.Height;
                        redo = true;
                        if (top < 0)
                            {
                            // A column that would go above y = 0 starts a new column at the
                            // blocking form's right edge, and it is raised by the current cascade
                            // step.
                            left = f.Right - (2 * borderOffset + 1);
                            top = Top - newForm.Height + borderOffset;
                            top -= incrLeft;
                            // If that column is past the right edge, the start moves 20 pixels
                            // right and 20 up on each pass.
                            if (left + newForm.Width > workingArea.Left + workingArea.Width)
                                {
                                incrLeft += 20;
                                left = Left + incrLeft;
                                top = Top - newForm.Height + borderOffset;
                                top -= incrLeft;
                                }
                            }
                        }
                    }
                }
            // Clamps into the working area, which was taken at the first slot's point without any
            // border adjustment.
            if (top < workingArea.Top)
                top = workingArea.Top;
            else if (top + newForm.Height > workingArea.Top + workingArea.Height)
                top = workingArea.Top + workingArea.Height - newForm.Height;
            if (left < workingArea.Left)
                left = workingArea.Left;
            else if (left + newForm.Width > workingArea.Left + workingArea.Width)
                left = workingArea.Left + workingArea.Width - newForm.Width;

            newForm.Top = top;
            newForm.Left = left;
            // Forms in this stack are also widened to at least the main form's width.
            if (newForm.Width < Width)
                newForm.Width = Width;
            if (addToArray)
                aboveForms.Add(newForm);
            }

        /// <summary>
        /// Places forms beside the main form's right edge, starting level with its top. Columns
        /// extend down and then further right.
        /// </summary>
        private void PlaceFormRight(GuiChildForm newForm, bool addToArray)
            {
            if (parentGuiForm != null)
                {
                parentGuiForm.PlaceFormRight(newForm, addToArray);
                return;
                }
            //get rid of disposed forms so there isn't an exception trying to get left or right
            for (int i = childFormsClosing.Count - 1; i >= 0; i--)
                if (childFormsClosing[i].IsDisposed)
                    childFormsClosing.RemoveAt(i);
            //find a location where there isn't currently a form
            int left = Right - (2 * borderOffset + 1);
            int top = Top;
            int incrLeft = 0;
            Rectangle workingArea = Screen.GetWorkingArea(new Point(left, top));

            // Falls back to the left-hand side when the slot starts past the right edge of the
            // working area. It also falls back when the form would overflow that edge and is no
            // wider than Left, the room between screen x = 0 and the main form.
            if ((left > workingArea.Left + workingArea.Width) ||
                    ((left + newForm.Width > workingArea.Left + workingArea.Width) && (newForm.Width <= Left)))
                {
                PlaceFormBelow(newForm, addToArray);
                return;
                }
            bool redo = true;
            while (redo)
                {
                redo = false;
                foreach (Form f in childFormsClosing)
                    {
                    if ((f.Left == left) && (f.Top == top))
                        {
                        // Moves down by the blocking form's height less borderOffset + 1 so that
                        // the borders overlap.
                        top += f.Height - borderOffset - 1;
                        redo = true;
                        if (top + newForm.Height > workingArea.Top + workingArea.Height)
                            {
                            // An overflowing column restarts level with the main form's top, one
                            // column further right, and it is lowered by the current cascade step.
                            left = f.Right - (2 * borderOffset + 1);
                            top = Top;
                            top += incrLeft;
                            if (left + newForm.Width > workingArea.Left + workingArea.Width)
                                {
                                // When even that column overflows the right edge, the start moves
                                // 20 pixels right and 20 down from the main form's top-right
                                // corner on each pass.
                                incrLeft += 20;
                                left = Right - (2 * borderOffset + 1) + incrLeft;
                                top = Top;
                                top += incrLeft;
                                }
                            }
                        }
                    }
                }
            // Clamping pulls forms back on screen. Unlike the left and above stacks, this routine
            // does not change the form's width.
            if (top < workingArea.Top)
                top = workingArea.Top;
            else if (top + newForm.Height > workingArea.Top + workingArea.Height)
                top = workingArea.Top + workingArea.Height - newForm.Height;
            if (left < workingArea.Left)
                left = workingArea.Left;
            else if (left + newForm.Width > workingArea.Left + workingArea.Width)
                left = workingArea.Left + workingArea.Width - newForm.Width;

            newForm.Top = top;
            newForm.Left = left;
            if (addToArray)
                childFormsClosing.Add(newForm);
            }

        /// <summary>
        /// Places forms beside the main form's left edge, so that the new form's right border
        /// overlaps the main form's left border. This routine has no further fallback, and only the
        /// final clamp keeps the form on screen.
        /// </summary>
        private void PlaceFormBelow(GuiChildForm newForm, bool addToArray)
            {
            if (parentGuiForm != null)
                {
                parentGuiForm.PlaceFormBelow(newForm, addToArray);
                return;
                }
            //get rid of disposed forms so there isn't an exception trying to get left or right
            for (int i = belowForms.Count - 1; i >= 0; i--)
                if (belowForms[i].IsDisposed)
                    belowForms.RemoveAt(i);
            //find a location where there isn't currently a form
            int left = Left - newForm.Width + 2 * borderOffset + 1;
            int top = Top;
            int incrLeft = 0;
            Rectangle workingArea = Screen.GetWorkingArea(new Point(left, top));

            bool redo = true;
            while (redo)
                {
                redo = false;
                foreach (Form f in belowForms)
                    {
                    if ((f.Left == left) && (f.Top == top))
                        {
                        // Moves down by the blocking form's height less borderOffset, one pixel
                        // less overlap than the other downward stacks.
                        top += f.Height - borderOffset;
                        redo = true;
                        if (top + newForm.Height > workingArea.Top + workingArea.Height)
                            {
                            // Overflowing columns move further left, so that the new form's right
                            // edge overlaps the blocking form's left edge.
                            left = f.Left - newForm.Width + 2 * borderOffset + 1;
                            top = Top;
                            top += incrLeft;
                            // Once a column would start left of screen x = 0, the start moves 20
                            // pixels further left and 20 down on each pass.
                            if (left < 0)
                                {
                                incrLeft += 20;
                                left = Left - newForm.Width + 2 * borderOffset + 1 - incrLeft;
                                top = Top;
                                top += incrLeft;
                                }
                            }
                        }
                    }
                }
            if (top < workingArea.Top)
                top = workingArea.Top;
            else if (top + newForm.Height > workingArea.Top + workingArea.Height)
                top = workingArea.Top + workingArea.Height - newForm.Height;
            if (left < workingArea.Left)
                left = workingArea.Left;
            else if (left + newForm.Width > workingArea.Left + workingArea.Width)
                left = workingArea.Left + workingArea.Width - newForm.Width;

            // Only the below list gets the form, and its width is left unchanged.
            newForm.Top = top;
            newForm.Left = left;
            if (addToArray)
                belowForms.Add(newForm);
            }

        #region Data Entry - based on the last value read from the device
        /// <summary>
        /// The query name defaults to the command name, and the display format defaults to "0".
        /// </summary>
        protected internal bool SetParam(string description, string commandString, NumericUpDown upDownControl)
            {
            return SetParam(description, commandString, commandString, upDownControl, "0");
            }
        protected internal bool SetParam(string description, string commandString, NumericUpDown upDownControl, string format)
            {
            return SetParam(description, commandString, commandString, upDownControl, format);
            }
        protected internal bool SetParam(string description, string commandString, string queryString, NumericUpDown upDownControl, string format)
            {
            // A scale of 1 sends the control's value unchanged.
            return SetParam(description, commandString, queryString, upDownControl, format, 1);
            }
        /// <summary>
        /// Sends a NumericUpDown value to the device. It returns true only when dataLogger.SetParam
        /// reports success, and false when nothing was sent or sending failed.
        /// </summary>
        protected internal bool SetParam(string description, string commandString, string queryString, NumericUpDown upDownControl, string format, float scale)
            {
            // A nonzero onNewDataRunning means the control is being set in code, for example by
            // the roll-back below. The change event that this triggers must not send the value
            // back to the device.
            if (onNewDataRunning != 0)
                return false;

            if (dataLogger.paramsList != null)
                {
                // Latest readings are looked up by the uppercased query name.
                queryString = queryString.ToUpper();
                LogData ld = dataLogger.GetLatestData(queryString);
                // The control holds the value in display units. For example, 2.5 with a scale of
                // 1000 is sent as 2500.
                float newValue = (float) upDownControl.Value*scale;
                // The value is sent only when there is no valid latest reading or when the new
                // value differs from it. Re-entering the current value returns false without any
                // traffic.
                if ((ld == null) || (!ld.dataValid) || (newValue != ld.data))
                    {
                    string reply = "";
                    bool r = dataLogger.SetParam(commandString, queryString, newValue, format, out reply);
                    if (!r)
                        {
                        if (ld != null)
                            if (ld.dataValid)
                                {
                                // The roll-back happens only when the last reading, divided by the
                                // scale, fits the control's Minimum..Maximum range, because
                                // setting NumericUpDown.Value outside that range throws.
                                if ((ld.data/scale >= (float)upDownControl.Minimum) && (ld.data/scale <= (float)upDownControl.Maximum))
                                    {
                                    onNewDataRunning++;
                                    upDownControl.Value = (decimal)(ld.data/scale);
                                    onNewDataRunning--;
                                    }
                                }
                        String message = "Error setting " + description;
                        if (reply != "")
                            {
                            // Only users at Developer access or above see the raw command and the
                            // formatted value.
                            if((int)dataLogger.accessLevel>=(int)AccessLevel.Developer)
                                message += "\nError interpreting " + commandString + " " + newValue.ToString(format);
                            message += "\nLaser Response:\n" + reply;
                            }
                        CheckAccessLevel(reply, ref message);
                        MessageBox.Show(this, message, description, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    else
                        {
                        // Success returns here. The failure path above falls through to the final
                        // false, and here a non-empty reply still counts as success when r is
                        // true.
                        return r;
                        }
                    }
                else
                    {
                    return false;
                    }
                }
            return false;
            }

        /// <summary>
        /// Acts only on replies that begin with "operator level" in any case, or that are exactly
        /// "Illegal Access Level", and only at Developer access or above. If the laser reports a
        /// lower access level than the GUI, it adds a hint and returns false. In every other case
        /// it returns true, and callers here ignore the result.
        /// </summary>
        protected bool CheckAccessLevel(string reply, ref string message)
            {
            if (reply.ToLower().StartsWith("operator level") || (reply == "Illegal Access Level"))
                {
                if ((int)dataLogger.accessLevel >= (int)AccessLevel.Developer)
                    {
                    if (dataLogger.ReadLaserAccess(out AccessLevel al))
                        {
                        if (al < dataLogger.accessLevel)
                            {
                            message += "\nTry making this change after increasing the Access Level to Operator";
                            return false;
                            }
                        }
                    }
                }
            return true;
            }

        protected bool SetParam(string description, string commandString, string queryString, ComboBox comboBox)
            {
            // The offset defaults to 0, so the selected index is sent as it is.
            return SetParam(description, commandString, queryString, comboBox, 0);
            }
        /// <summary>
        /// Sends the selected index plus offset. SelectedIndex is -1 when nothing is selected, and
        /// offset - 1 is then sent.
        /// </summary>
        protected bool SetParam(string description, string commandString, string queryString, ComboBox comboBox, int offset)
            {
            if (onNewDataRunning != 0)
                return false;

            if (dataLogger.paramsList != null)
                {
                queryString = queryString.ToUpper();
                int newValue = comboBox.SelectedIndex + offset;
                LogData ld = dataLogger.GetLatestData(queryString);
                if ((ld == null) || (!ld.dataValid) || (newValue != ld.data))
                    {
                    string reply = "";
                    bool r = dataLogger.SetParam(commandString, queryString, newValue, out reply);
                    // Unlike the NumericUpDown overload, any non-empty reply is treated as a
                    // failure even when the call reported success.
                    if ((reply != "") || (!r))
                        {
                        if (ld != null)
                            if (ld.dataValid)
                                {
                                // Maps the reading back to an index. For example, with offset 1 a
                                // reading of 3 selects index 2, but only when that index is below
                                // the item count.
                                if ((int)(ld.data - offset) < comboBox.Items.Count)
                                    {
                                    onNewDataRunning++;
                                    comboBox.SelectedIndex = (int)(ld.data - offset);
                                    onNewDataRunning--;
                                    }
                                }
                        // Forces false, so a non-empty reply with r true still reports failure to
                        // the caller.
                        r = false;
                        String message = "Error setting " + description;
                        if (reply != "")
                            {
                            if ((int)dataLogger.accessLevel >= (int)AccessLevel.Developer)
                                message += "\nError interpreting " + commandString + " " + newValue.ToString();
                            message += "\nLaser Response:\n" + reply;
                            }
                        CheckAccessLevel(reply, ref message);
                        MessageBox.Show(this, message, description, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    return r;
                    }
                else
                    {
                    return false;
                    }
                }
            return false;
            }

        /// <summary>
        /// Sends 1 for checked and 0 for unchecked, under the same guard and the same reply rules
        /// as the ComboBox overload.
        /// </summary>
        protected bool SetParam(string description, string commandString, string queryString, CheckBox checkBox)
            {
            if (onNewDataRunning != 0)
                return false;

            if (dataLogger.paramsList != null)
                {
                queryString = queryString.ToUpper();
                int newValue;
                if (checkBox.Checked)
                    newValue = 1;
                else
                    newValue = 0;
                LogData ld = dataLogger.GetLatestData(queryString);
                if ((ld == null) || (!ld.dataValid) || (newValue != ld.data))
                    {
                    string reply = "";
                    bool r = dataLogger.SetParam(commandString, queryString, newValue, out reply);
                    if ((reply != "") || (!r))
                        {
                        if (ld != null)
                            if (ld.dataValid)
                                {
                                onNewDataRunning++;
                                // The roll-back ticks the box only when the last reading is
                                // exactly 1, and any other value unticks it.
                                checkBox.Checked = (ld.data == 1) ? true : false;
                                onNewDataRunning--;
                                }
                        r = false;
                        String message = "Error setting " + description;
                        if (reply != "")
                            {
                            if ((int)dataLogger.accessLevel >= (int)AccessLevel.Developer)
                                message += "\nError interpreting " + commandString + " " + newValue.ToString();
                            message += "\nLaser Response:\n" + reply;
                            }
                        CheckAccessLevel(reply, ref message);
                        MessageBox.Show(this, message, description, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    return r;
                    }
                else
                    {
                    return false;
                    }
                }
            return false;
            }
        #endregion

        /// <summary>
        /// Reads "TESTSEQ DeltaDefaulted" from the device. Only when that read succeeds and gives a
        /// value below 30 does it send "TESTSEQ 132" and record that the GUI enabled the heartbeat.
        /// </summary>
        public virtual void EnableHeartbeat()
            {
            int heartbeatEnabled;
            if (dataLogger.iSerial.GetParam("TESTSEQ DeltaDefaulted", out heartbeatEnabled))
                {
                if (heartbeatEnabled < 30)
                    {
                    if (dataLogger.iSerial.SendCommand("TESTSEQ 132"))
                        {
                        // These three assignments happen only after the command succeeds. The
                        // stored systemID is the value that DisableHeartbeat later resets to -1.
                        heartbeatCounter = 30;
                        guiEnabledHeatbeat = true;
                        dataLogger.sqlCe.StoreSetting(DataLogger.INTERNET_CONTROL, dataLogger.systemID);
                        }
                    }
                }
            // Sent on every call, whether or not the steps above ran or succeeded.
            dataLogger.iSerial.SendCommand("TESTSEQ 128");
            }

        /// <summary>
        /// Runs when this GUI enabled the heartbeat, or when the connection mode is LocalInOut, USB
        /// or EthernetEP.
        /// </summary>
        protected void DisableHeartbeat()
            {
            if (guiEnabledHeatbeat ||
                    (dataLogger.connectionMode == DataLogger.ConnectionModes.LocalInOut) ||
                    (dataLogger.connectionMode == DataLogger.ConnectionModes.USB) ||
                    (dataLogger.connectionMode == DataLogger.ConnectionModes.EthernetEP))
                {
                dataLogger.DebugText(NotificationDetails.Level.DETAILED, "Calling DisableHeartbeat in SetDataLoggerMode");
                // Counts as success only when the transaction succeeds and the reply is empty.
                // Otherwise every flag, the stored setting and the icon stay as they were.
                if (dataLogger.iSerial.Transaction("CMD 2000", out string reply) && (reply == ""))
                    {
                    guiEnabledHeatbeat = false;
                    heartbeatCounter = 0;
                    dataLogger.sqlCe.StoreSetting(DataLogger.INTERNET_CONTROL, -1);
                    heartBeatPictureBox.Image = Properties.Resources.HeartBeatGrey;
                    heartbeatActive = false;
                    }
                }
            }

        /// <summary>
        /// With an intranet connection, a viewer window is opened and filled by a query filtered on
        /// this device's product ID and serial number. Without one, the plain blog form is opened
        /// instead. Either way the window shares this form's MDI parent and icon and is placed
        /// beside the right edge.
        /// </summary>
        private void OpenBlogWindow(object sender, EventArgs e)
            {
            try
                {
                if (DataLogger.connectedToIntranet)
                    {
                    BlogViewForm blogForm = new BlogViewForm(this);
                    blogForm.MdiParent = MdiParent;
                    blogForm.Icon = Icon;
                    blogForm.Show();
                    AddForm(blogForm, FormLocation.Right);
                    blogForm.SendQuery("Logged blogs", "SELECT * FROM blog WHERE Product_ID=" + ((int)dataLogger.productID).ToString() + " AND Serial_Number=" + dataLogger.serialNumber);
                    }
                else
                    {
                    BlogForm blogForm = new BlogForm(this);
                    blogForm.MdiParent = MdiParent;
                    blogForm.Icon = Icon;
                    blogForm.Show();
                    AddForm(blogForm, FormLocation.Right);
                    }
                }
            catch (TxControlException)
                {
                //The user commonly misses the small little Logs section.  Better to just not respond then to bother them with an error message.
                }
            catch (FileNotFoundException)
                {
                // A missing file only produces a warning box, and whatever window was created
                // before the exception stays as it is.
                MessageBox.Show(this, "Path not found:\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

        /// <summary>
        /// Only one such window is kept. A live one is brought to the front, and a new one is
        /// created only when none exists or the old one is disposed.
        /// </summary>
        private void OpenWrikeForm(object sender, EventArgs e)
            {
            if (wrikeForm != null)
                {
                if (!wrikeForm.IsDisposed)
                    {
                    wrikeForm.BringToFront();
                    return;
                    }
                }

            Products product;
            // When the device is not connected, the product comes from the settings store, keyed
            // by the last serial-number index, and the serial string read with it is discarded.
            if (dataLogger.iSerial.connected)
                product = dataLogger.productID;
            else
                {
                //It is possible that the GUI is having difficulty connecting
                dataLogger.sqlCe.GetProductAndSerial(dataLogger.lastSerialNumberIndex, out product, out string s);
                }

            wrikeForm = new WrikeForm(product, WrikeFormText(), path);
            wrikeForm.Icon = Icon;
            wrikeForm.StartPosition = FormStartPosition.Manual;
            // Opened 20 pixels in from this form's corner and owned by this form. It is not
            // registered through AddForm, so the layout code never moves it.
            wrikeForm.Location = new System.Drawing.Point(Left + 20, Top + 20);
            wrikeForm.Show(this);
            }

        /// <summary>
        /// The device line appears only while connected. The GUI line always appears and uses only
        /// the text before the first CRLF of the version label.
        /// </summary>
        protected virtual string WrikeFormText()
            {
            string text = "";
            if (dataLogger.iSerial.connected)
                {
                text += dataLogger.productDescription + " s/n" + dataLogger.serialNumber + " v" + dataLogger.softwareVersionString + "\r\n";
                }
            text += "GUI v" + versionLabel.Text.Split(new string[] { "\r\n" }, StringSplitOptions.None)[0];
            return text;
            }

        /// <summary>
        /// Opens a new window that copies this form's current height and width.
        /// </summary>
        private void OnNewWindowRequested(object sender, EventArgs e)
            {
            DuplicateWindow();
            }

        private BaseGuiForm DuplicateWindow()
            {
            return CreateSizedWindow(Height, Width);
            }

        private BaseGuiForm CreateSizedWindow(int height, int width)
            {
            // The window is shown before it is placed, and PlaceFormRight registers it in the
            // right-side list of the root form.
            BaseGuiForm bgf = CreateNewGuiWindow();
            bgf.Show();
            PlaceFormRight(bgf, true);
            // Records how far the requested width differs from the window's initial width. It must
            // be read before Width is assigned, or it would always be 0.
            bgf.widthChangeWhenOpening = width - bgf.Width;
            bgf.Width = width;
            bgf.Height = height;
            // Signals the connection and access-level events once the new window exists,
            // presumably so that it can pick up the current state.
            dataLogger.SetConnectionEvent();
            DataLogger.SetAccessLevelChangeEvent();
            return bgf;
            }

        /// <summary>
        /// Factory used by CreateSizedWindow. It passes this form to the constructor, and
        /// subclasses override it to create their own window type.
        /// </summary>
        protected virtual BaseGuiForm CreateNewGuiWindow()
            {
            return new BaseGuiForm(this);
            }
        }
    }
