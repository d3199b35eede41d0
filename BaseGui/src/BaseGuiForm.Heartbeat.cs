/*
 * Drives the heartbeat indicator, the laser lockout button, the hover help menu, script stopping
 * and a head firmware version check. UpdateHeartBeatDisplay picks the heartbeat icon, tooltip and
 * visibility from the serial connection, the access level and heartbeatCounter, and stores the
 * result in heartbeatActive. OnHeartbeatTick reads heartbeatActive to choose between
 * DisableHeartbeat and EnableHeartbeat, then refreshes the display. The lockout button sends
 * "lockout?" queries and "lockout" commands over the serial link, and keeps its state in the
 * lockout string and guiLockedOutLaser. ContextMenuHover only records the menu texts and target
 * control; ShowContextMenu builds the menu from those stored values and shows it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlServerCe;

using DraveLia;
using Microsoft.Office.Interop.Excel;
using TXTextControl;

namespace BaseGui
{
    public partial class BaseGuiForm : GuiChildForm, _BaseGuiForm
    {
        protected virtual void UpdateHeartBeatDisplay()
        {
            if (!dataLogger.iSerial.connected)
            {
                heartBeatPictureBox.Visible = false;
            }
            else
            {
                if (dataLogger.accessLevel >= heartbeatPictureBoxAccessLevel)
                {
                    // Any nonzero heartbeatCounter counts as active, and zero shows the grey icon.
                    int this_in_hertz = heartbeatCounter;
                    if (this_in_hertz > 0)
                    {
                        heartBeatPictureBox.Image = global::BaseGui.Properties.Resources.HeartBeat;
                        heartbeatActive = true;
                        // The tooltip is only rewritten when the control already has one, so a
                        // control without a tooltip never gets one here.
                        if (toolTip.GetToolTip(heartBeatPictureBox).Length > 0)
                        {
                            toolTip.SetToolTip(heartBeatPictureBox, "HEARTBEAT ENABLED: running at " + heartbeatCounter.ToString() + " ms");
                        }
                    }
                    else
                    {
                        heartBeatPictureBox.Image = global::BaseGui.Properties.Resources.HeartBeatGrey;
                        heartbeatActive = false;
                        if (toolTip.GetToolTip(heartBeatPictureBox).Length > 0)
                        {
                            toolTip.SetToolTip(heartBeatPictureBox, "Heartbeat is disabled.\nUse the handheld remote to enable.");
                        }
                    }
                    heartBeatPictureBox.Visible = true;
                }
                else
                {
                    heartBeatPictureBox.Visible = false;
                }
            }

            // The GUI-enabled flag is cleared whenever the counter reads zero, even when the icon
            // is hidden or the link is down.
            if (guiEnabledHeatbeat && (heartbeatCounter == 0))
            {
                guiEnabledHeatbeat = false;
            }
        }


        private void OnHeartbeatTick(object sender, EventArgs e)
        {
            // The toggle depends on the state from the last display update, so heartbeatActive
            // must be current before this handler runs.
            if (heartbeatActive)
            {
                DisableHeartbeat();
            }
            else
            {
                EnableHeartbeat();
            }
            UpdateHeartBeatDisplay();
        }

        //
        // Lockout laser banner button
        //

        private void ReleaseLaserLockout()
        {
            // Only a lockout that the GUI itself set is released: the lockout command is sent and
            // both lockout markers are cleared.
            if (guiLockedOutLaser)
            {
                lockout = "";
                dataLogger.iSerial.SendCommand("lockout\r\n");
                guiLockedOutLaser = false;
            }
        }

        private void OnLockoutButtonClick(object sender, EventArgs e)
        {
            // While onNewDataRunning is nonzero, the button is being changed from code, as in the
            // unchecking below, and those changes are ignored here.
            if (onNewDataRunning != 0)
            {
                return;
            }

            string response;
            // With no lockout recorded, the logger is only queried, and the button is unchecked if
            // the query fails or returns any text.
            if (lockout == "")
            {
                bool success = dataLogger.iSerial.Transaction("lockout?\r\n", out response);
                if (!success || (response != ""))
                {
                    lockoutButton.Checked = false;
                }
                return;
            }
            else if (lockout == "1")
            {
                // A value of "1" means the GUI holds the lockout, so it is released the same way
                // as in ReleaseLaserLockout.
                lockout = "";
                dataLogger.iSerial.SendCommand("lockout\r\n");
                guiLockedOutLaser = false;
                return;
            }

            // For any other lockout value, a successful query with an empty reply marks the
            // lockout as held ("1") and ends the click.
            if (dataLogger.iSerial.Transaction("lockout?\r\n", out response) && (response == ""))
            {
                lockout = "1";
                return;
            }

            // The guard counter is raised while the button is unchecked, and the finally block
            // lowers it again even if that assignment throws.
            onNewDataRunning++;
            try
            {
                lockoutButton.Checked = false;
            }
            finally
            {
                onNewDataRunning--;
            }

            List<Session> sessionList  ;
            int highestAccessLevel  ;
            string highestAccessLevelName ;
            // The response variable is reused here; when the parse succeeds, its text is shown in
            // a dialog without a cancel button.
            if (ParseSessionsQuery(out response, out sessionList, out highestAccessLevel, out highestAccessLevelName))
            {
                new MessageBoxNonProportional("BaseGui session parser", "GUI READY TO LOAD SESSION FILE", "", response, this.Font)
                {
                    Icon = this.Icon,
                    showCancelButton = false,
                    StartPosition = FormStartPosition.CenterParent
                }.ShowDialog(this);
            }
        }

        /// <summary>
        /// Only forms whose type is exactly ScriptForm are checked, so subclasses are skipped.
        /// Disposed forms are also skipped, and the check returns at the first running script.
        /// </summary>
        internal bool AnyScriptRunning
        {
            get
            {
                List<GuiChildForm> childWindows = GetChildForms();

                Type scriptFormType = typeof(ScriptForm);
                foreach (Form f in childWindows)
                {
                    if ((f.IsDisposed == false) && (f.GetType() == scriptFormType))
                    {
                        ScriptForm sf = (ScriptForm)f;
                        if (sf.ScriptRunning)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// This uses the same filter as AnyScriptRunning and calls Stop on every matching form that
        /// is running a script.
        /// </summary>
        internal void StopAllScripts()
        {
            List<GuiChildForm> childWindows = GetChildForms();

            Type scriptFormType = typeof(ScriptForm);
            foreach (Form f in childWindows)
            {
                if ((f.IsDisposed == false) && (f.GetType() == scriptFormType))
                {
                    ScriptForm sf = (ScriptForm)f;
                    if (sf.ScriptRunning)
                    {
                        sf.Stop();
                    }
                }
            }
        }

        // Context Menu call after mouse hovers over a control
        protected internal void ContextMenuHover(Control control, string menuText1, string manualSection1, string menuText2 = "", string manualSection2 = "", bool showOnRight = false)
        {
            // Any open menu is hidden and the texts are stored, but the menu is not shown here.
            contextMenuText1 = menuText1;
            contextMenuText2 = menuText2;
            this.manualSection1 = manualSection1;
            this.manualSection2 = manualSection2;
            contextMenu.Hide();
            contextMenuControl = control;
            contextMenuShowOnRight = showOnRight;

            contextMenuHover = 2;
        }

        private void ShowContextMenu(Control control, bool showOnRight = false)
        {
            contextMenuOpenItem.Text = contextMenuText1;

            // The open item is always present. The close item is added only when there is a second
            // text, and the item count checks stop it being added twice or removed when it is
            // absent.
            if (contextMenuText2.Length > 0)
            {
                contextMenuCloseItem.Text = contextMenuText2;
                if (contextMenu.Items.Count == 1)
                {
                    contextMenu.Items.Add(contextMenuCloseItem);
                }
            }
            else
            {
                if (contextMenu.Items.Count == 2)
                {
                    contextMenu.Items.Remove(contextMenuCloseItem);
                }
            }

            // With showOnRight the menu opens at the control's top-right corner; otherwise it
            // opens below its bottom-left corner.
            if (showOnRight)
            {
                contextMenu.Show(control, control.Width, 0);
            }
            else
            {
                contextMenu.Show(control, 0, control.Height);
            }

            contextMenuControl = control;
            contextMenuVisible = 5;
        }

        private void OnManualSection1Click(object sender, EventArgs e)
        {
            OpenHelpDocument(manualSection1);
        }

        private void OnManualSection2Click(object sender, EventArgs e)
        {
            OpenHelpDocument(manualSection2);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected bool HeadFirmareAtLeast(int major, int minor, int build)
        {
            // The versions are compared as major, then minor, then build. For example, head 2.3.0
            // against 2.2.9 passes on minor, 2.3.4 against 2.3.5 fails, and an equal version
            // passes because build uses >=.
            if ((headMajor > major) || ((headMajor == major) && (headMinor > minor)) || ((headMajor == major) && (headMinor == minor) && (headBuild >= build)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
    }
}
