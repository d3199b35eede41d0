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
          WaitingForReply,
          IdleComplete
        }

        public enum FormLocation
        { Below, Right, Above, Left };

        // Idle must stay first (the default). The pieces use both spellings of the same state.
        private enum ConnectionStage {
          Idle,
          IDLE = Idle,
          FetchFW_RevNumbersFromDX,
          ProcessComplete,
          Finished = ProcessComplete,
          Disconnected,
          Connecting,
          Connected2
        }

        private enum DataSource {
          Idle,
          IDLE = Idle,
          Checking,
          Checked,
          Local,
          Remote,
          Cached
        }

        // Idle (= None, NONE: no release check) must stay first, or oneSecondTimer_Tick would stay
        // in the release-check branch. PENDING (set when the access level allows a check) is Start.
        private enum CloseState {
          Idle,
          None = Idle,
          NONE = Idle,
          Start,
          PENDING = Start,
          WaitForVersion,
          CheckVersion,
          Finish,
          Closing,
          Upgrading,
          Summary,
          Detailed,
          Raw,
          Archived,
          Exported
        }

        internal enum LayoutMode {
          none,
          EXCEPTION,
          CONTROL,
          Restore,
          Restored,
          Low,
          Medium,
          High
        }

        #region Constants

        // Power-meter settings: this program's key, then the keys of the older programs.
        protected const string RegistryKeyPath = DataLogger.regKey;
        protected const string SyneVoRegistryKeyPath = DataLogger.oldRegKey1;
        protected const string MacSelberiaRegistryKeyPath = DataLogger.oldRegKey2;
        // Device parameter: 0 when the laser software may be upgraded.
        protected const string ExtraOptionsParam = "ExtraOptions";
        // gwdtLaserLockOutStatus values: locked by this program, and unlocked.
        internal const string lRemoteLocked = "1";
        internal const string rUnlocked = "0";
        internal const string toolNameKey = "HKEY_CURRENT_USER\\Software\\LANSATRO\\Alrinor\\File Manager";
        internal const string thisMacAddressField = "IpHWAddress";
        internal const string remoteLockoutUIDField = "RemoteLockoutUID";
        internal const string wordWrapField = "terminalWordWrap";
        // Outlook command-line switch that takes "address&body=...".
        internal const string mailTo = " /m ";

        /// <summary>
        /// This program's registry key, for the current user or for the machine.
        /// </summary>
        public static string GetRegKey(bool localMachine)
        {
            return (localMachine ? "HKEY_LOCAL_MACHINE" : "HKEY_CURRENT_USER") + "\\Software\\Solrovio\\SolrovioGui";
        }

        #endregion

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
                // Stored in the form the getter reads: "0" is off, "1" on.
                Microsoft.Win32.Registry.SetValue(
                  Store.Path.software, Store.Path.autoAssignLotNumbers,
                   value ? "1" : "0");
                Microsoft.Win32.Registry.SetValue(
                  Store.Path.software, Store.Path.autoAssignLaminationNumbers,
                   value ? "1" : "0");
                Microsoft.Win32.Registry.SetValue(
                  Store.Path.software, Store.Path.miscellaneous, value ? "1" : "0");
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
