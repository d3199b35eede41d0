using System;
using System.Windows.Forms;
using System.Data;
using DraveLia;
using System.Data.SqlServerCe;
using System.Xml.XPath;
using System.Net.Sockets;
using CommsLibrary;
using System.IO;
using System.Runtime.InteropServices;

namespace BaseGui
{
    /// <summary>
    /// Form intended to be a base class for specific app-supporting forms
    /// </summary>
    public partial class BaseGuiForm : GuiChildForm, _BaseGuiForm {
        protected enum CheckMacAddressState {
          Idle,
          StartCheck,
          WaitingForReply
        }

        public enum FormLocation
        { Below, Right, Above, Left };

        private enum ConnectionStage {
          Disconnected,
          Connecting,
          Connected2
        }

        private enum DataSource {
          Local,
          Remote,
          Cached
        }

        private enum CloseState {
          Summary,
          Detailed,
          Raw,
          Archived,
          Exported
        }

        internal enum LayoutMode {
          Low,
          Medium,
          High
        }

        #region Setting up the form

        #region Public properties

        public class Session {
            public bool current;
            public string source;

            public bool controlling;
            public int access;
            public DateTime active;
        }

        #endregion

        #endregion

        #region Delegates, locks and events

        [ComVisible(false)]
        internal delegate void DataChangedHandler(bool success, DateTime when);

        #endregion

        #region Properties

        /// <summary>
        /// Property storing the upper value to be used in database queries
        /// in the case that not all loaded data is to be referred to
        /// </summary>
        public DateTime ViewDataTo {
            // Returns the stored value unchanged; setting it is what raises the new-data event.
            get { return lastDataTime; }
            set {
                lastDataTime = value;
                // Raised after the value is stored, so a refresh triggered by this event sees the
                // new upper limit.
                dataLogger.SetNewDataEvent(NewData.Type.OldDataAllParams);
            }
        }

        #region Window State Management

        /// <summary>
        /// Form show method, restoring a minimised form
        /// </summary>
        public new void Show()
        {
            // A minimised form would stay minimised after base.Show(), so it is restored to Normal
            // first.
            FormWindowState state = WindowState;
            if (state == FormWindowState.Minimized)
                WindowState = FormWindowState.Normal;
            base.Show();
            // Focus is only requested for a top-level form; MDI children leave activation to their
            // parent.
            if (MdiParent == null)
                Focus();
            // This flag backs IsVisible, so it reports true only after Show has run.
            autoShowDetails = true;
        }

        /// <summary>
        /// Form hide method
        /// </summary>
        public new void Hide()
        {
            base.Hide();
            // Cleared after hiding, so IsVisible reports false even while HideOnClose keeps the
            // form alive.
            autoShowDetails = false;
        }

        /// <summary>
        /// Force Minimised WindowState
        /// </summary>
        public new void Minimize()
        {
            WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Force Normal WindowState
        /// </summary>
        public new void Restore()
        {
            WindowState = FormWindowState.Normal;
        }

        #endregion

        #region Boolean properties

        /// <summary>
        /// Get whether "Are you sure?" type questions are turned on in registry
        /// </summary>
        public bool Confirmations {
            get {
                // The three registry values are read in order and the first that is not "0" ends
                // the check with true. A missing value defaults to "-1", which also counts as on.
                if (!(((string) Microsoft.Win32.Registry.GetValue(
                  Store.Path.software, Store.Path.
                  autoAssignLotNumbers, "-1")) != "0")) {
                if (!(((string) Microsoft.Win32.Registry.GetValue(
                  Store.Path.software, Store.Path.autoAssignLaminationNumbers,
                   "-1")) != "0")) {
                  // Reached only when the first two values are "0", so this third value decides
                  // the result.
                  return ((string) Microsoft.Win32.Registry.GetValue(
                  Store.Path.software, Store.Path.miscellaneous, "-1")) !=
                  "0";
                }
                }
                return true;
            }
            set {
                // The negation of the value is stored under each key. Reads only treat the string
                // "0" as off, so this setter and the getter do not use the same form.
                Microsoft.Win32.Registry.SetValue(
                  Store.Path.software, Store.Path.autoAssignLotNumbers,
                   !value);
                Microsoft.Win32.Registry.SetValue(
                  Store.Path.software, Store.Path.autoAssignLaminationNumbers,
                   !value);
                Microsoft.Win32.Registry.SetValue(
                  Store.Path.software, Store.Path.miscellaneous, !value);
            }
        }

        /// <summary>
        /// Determines whether the form hides instead of closing at form close event
        /// </summary>
        public bool HideInsteadOfClose {
            get { return HideOnClose; }
            set { HideOnClose = value; }
        }

        /// <summary>
        /// Is form visible
        /// </summary>
        public bool IsVisible {
            get { return autoShowDetails; }
            set
            {
                // Setting this property goes through Show and Hide, so the restore, focus and flag
                // handling above all apply.
                if (value) Show();
                else Hide();
            }
        }

        #endregion

        #region Misc. properties

        /// <summary>
        /// Get / set the data logger's connection timeout
        /// </summary>
        public int ConnectionTimeout {
            // Passes straight through to the logger, with no range check done here.
            get { return dataLogger.connectionTimeout; }
            set { dataLogger.connectionTimeout = value; }
        }

        #endregion

        #endregion

        #region Methods

        #region IBaseGuiForm

        bool _BaseGuiForm.IsDisposed { get { return IsDisposed; } }
        bool _BaseGuiForm.TopMost { get { return TopMost; } set { TopMost = value; } }
        bool _BaseGuiForm.ControlBox { get { return ControlBox; } set { ControlBox = value; } }

        #endregion

        #endregion
    }
}
