/*
 * Checks in a background thread for a newer software build and, if one is found, lets the user
 * download, install or dismiss it. Load starts serverCheckThread, which empties a local working
 * folder and then tries, in order, the Selberia branch list with its build server, an XML branch
 * file fetched over HTTP, and finally the connected Torradex device. Each source writes the shared
 * newMajor, newMinor, newPatch and newRelease fields and the update file locations, which the
 * version tests and button handlers read later. ComplexUpdate runs the result on the UI thread and
 * either closes the form or shows the result and enables the buttons. FormClosing refuses to close
 * while the thread runs, and the registry holds a dismissed version and the checkbox choice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Xml;
using System.Reflection;
using DraveLia;
using Microsoft.Win32;
using Ionic.Zip;


namespace BaseGui
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class GuiUpdateForm : Form
    {
        /// <summary>
        /// Takes the parent form, whose font, position, icon, buildSuffix and dataLogger are used
        /// throughout; the form is not usable without it.
        /// </summary>
        public GuiUpdateForm (
                    BaseGuiForm            baseGuiForm
                    )
        {
            this.Font                      = baseGuiForm.Font;

            this.InitializeComponent       ();
            this.baseGuiForm               =  baseGuiForm;

            // Both prompt labels stay hidden until ComplexUpdate finds an update and makes them
            // visible.
            this.labelMessage .Visible     = false;
            this.labelClick.Visible        = false;

            Assembly   myassembly          = Assembly.GetExecutingAssembly ();
            this.runningVersion            = myassembly.GetName ().Version;

            // Minor is padded to two digits, so Major 3, Minor 5, Revision 12 gives "App version:
            // 3.05.12".
            String branchLabel = "App version: " + this.runningVersion.Major.ToString() +
                              "." + this.runningVersion.Minor.ToString("00") +
                              "." + this.runningVersion.Revision.ToString();

            /**
             * Label for developer branch
             **/
            if ( baseGuiForm.buildSuffix == "develop" ) { // dev
                // "release-candidate" and an empty suffix add nothing to the label; "develop" adds
                // a fixed tag, and any other suffix is appended together with a lookup string.
                branchLabel += " - develop";
            } else if ( baseGuiForm.buildSuffix != "release-candidate"
                        && baseGuiForm.buildSuffix != "" ) { // valid branch name
                branchLabel += " - " + baseGuiForm.buildSuffix + StringLookup.dgf ( 138063 );
            }

            this.lbAppV.Text                =  branchLabel;
        }

        /// <summary>
        /// Set only by buttonUpdate_Click once a file has been queued in baseGuiForm.executeOnExit;
        /// it then makes that handler close the parent form as well.
        /// </summary>
        public bool updatingSoftware;

        /// <summary>
        /// Raised directly from the worker thread when the server reports an older version than the
        /// one running, so handlers run off the UI thread.
        /// </summary>
        internal event UpdateAvailableCallback UpdateAvailable;

        /// <summary>
        /// When true, a server version that is not above the one stored in the registry by
        /// buttonClose_Click is not offered.
        /// </summary>
        public bool ignoreVersionInReg = true;
        /// <summary>
        /// Gates both version tests and the fallback sources; once any source answers, the checks
        /// after it are skipped.
        /// </summary>
        public bool foundServer;

        /// <summary>
        /// Enables a second build server lookup in the folder named after the running branch
        /// suffix.
        /// </summary>
        public bool checkDevelopBranch;

        /// <summary>
        /// Version reported by the last source that answered; each source and
        /// CheckVersionOnServerSelberia overwrite these fields in place.
        /// </summary>
        private int            newMajor;
        private int            newMinor;
        private int            newPatch;
        private int            newRelease;
        /// <summary>
        /// Taken from the executing assembly and used as the reference for every comparison.
        /// </summary>
        private Version        runningVersion;
        /// <summary>
        /// Set true before the worker starts and false just before it reports, so FormClosing can
        /// tell whether the worker is still running.
        /// </summary>
        private bool           serverCheckThreadRunning;
        private BaseGuiForm    baseGuiForm;
        /// <summary>
        /// Working folder under the common application data folder; it is emptied at the start of
        /// each check and receives downloads and extracted files.
        /// </summary>
        private string         localFolder           = "";
        /// <summary>
        /// Local or remote path opened by the Download button; an empty value leaves that button
        /// disabled.
        /// </summary>
        private string         installerFileLocation = "";
        /// <summary>
        /// Base location that buttonUpdate_Click downloads from; its content also decides which
        /// download path that handler takes.
        /// </summary>
        private string         updateFileLocation    = "";
        /// <summary>
        /// Name or relative path of the file to fetch and run, appended to updateFileLocation when
        /// downloading.
        /// </summary>
        private string         updateFileToRun       = "";
        private string         serverName            = StringLookup.dgf ( 137999 );
        /// <summary>
        /// Build number on the build server, walked downward by CheckServerVersion until a suitable
        /// build is found.
        /// </summary>
        private int            latestBuild           = -1;
        /// <summary>
        /// Version text of the chosen build, used to form the downloaded file name in the FtpForm
        /// path.
        /// </summary>
        private string         buildVersion          = "";
        /// <summary>
        /// Cleared by FormClosing to ask the worker to stop; the worker checks it between steps and
        /// ComplexUpdate then closes the form.
        /// </summary>
        private bool           continueServerCheck   = true;
        private string         updateMessage         = "";
        /// <summary>
        /// Build source reported to the user; ComplexUpdate shows it only when the running suffix
        /// is neither "78" nor empty.
        /// </summary>
        private string         extraMessage          = "";

        /// <summary>
        /// Extends the plain test with a date check: with matching major and minor and a server
        /// release not above the running Build, the server build is newer only if its calendar day
        /// is after the running build date.
        /// </summary>
        public bool NewVersionAvailable ( System.DateTime runningVersionBuildDate,
                                          System.DateTime serverBuildDate  )
        {
            if ( NewVersionAvailable () ) {
                return true;
            }
            // This branch compares against runningVersion.Build, while the overload without dates
            // compares against Revision.
            if ( this.newMajor == runningVersion.Major
                    && this.newMinor == runningVersion.Minor
                    && this.newRelease <= runningVersion.Build ) {
                // The server date is cut to its day and compared with the running date, which
                // CheckServerVersion derives from Build.
                return serverBuildDate.Date > runningVersionBuildDate;
            }
            return false;
        }

        /// <summary>
        /// Compares the server version with the running one field by field, with the higher field
        /// deciding first; without an answering server it always reports no update.
        /// </summary>
        public bool NewVersionAvailable ()
        {
            if ( !this.foundServer ) {
                return false;
            }
            if ( this.newMajor > runningVersion.Major ) {
                return true;
            }
            if ( this.newMajor == runningVersion.Major && this.newMinor > runningVersion.Minor ) {
                return true;
            }
            if ( this.newMajor == runningVersion.Major && this.newMinor == runningVersion.Minor ) {
                // For example, a running version of 4.2 revision 10 against server release 11
                // gives true.
                if ( this.newRelease > runningVersion.Revision ) {
                    return true;
                }
                // When major and minor match and the server release is not higher, the result
                // depends only on the build suffix differing from "246".
                return this.baseGuiForm.buildSuffix != "246";
            }
            return false;
        }

        /// <summary>
        /// Mirror of NewVersionAvailable that reports whether the server version is lower than the
        /// running one; it returns false when no server answered.
        /// </summary>
        public bool UnapprovedVersion ()
        {
            if ( !this.foundServer ) {
                return false;
            }
            if ( this.newMajor < runningVersion.Major ) {
                return true;
            }
            if ( this.newMajor == runningVersion.Major && this.newMinor < runningVersion.Minor ) {
                return true;
            }
            if ( this.newMajor == runningVersion.Major && this.newMinor == runningVersion.Minor ) {
                if ( this.newRelease < runningVersion.Revision ) {
                    return true;
                }
                // When major and minor match and the server release is not lower, the result
                // depends only on the build suffix differing from "78".
                return this.baseGuiForm.buildSuffix != "78";
            }
            return false;
        }

        /// <summary>
        /// Worker thread body; every exit path ends in ComplexUpdate, which must run after
        /// serverCheckThreadRunning is cleared.
        /// </summary>
        private void         serverCheckThread ()
        {
            // Starts as true, so any failed or skipped step ends with the form closing without an
            // offer.
            var noUpdateFound              = true;
            this.localFolder               = Environment.GetFolderPath(
                        Environment.SpecialFolder.CommonApplicationData ) + StringLookup.dgf ( 132261 );
            if ( !Directory.Exists ( this.localFolder ) ) {
                Directory.CreateDirectory(this.localFolder);
            }

            // If the folder cannot be fully emptied, no source is tried and the form closes.
            if ( this.DeleteNewVersionFiles ( this.localFolder ) ) {
                Dictionary<string, Selberia.Branch> branches;
                string branchKey, branchPath, branchInfo;
                // continueServerCheck is tested again after the intranet check, so a close request
                // made during that call stops the work before the branch list loads.
                if ( this.continueServerCheck && DataLogger.CheckSolrovioIntranet() && this.continueServerCheck
                        && Selberia.TryLoadBranches ( this.baseGuiForm.dataLogger.productID,
                                                    out branches, out branchKey, out branchPath,
                                                    out this.newMajor, out this.newMinor,
                                                    out this.newPatch, out this.newRelease,
                                                    out branchInfo )
                    ) {
                    // Reaching the branch list is enough to count as found, which later skips the
                    // zip-file and device fallbacks.
                    this.foundServer = true;

                    if ( this.NewVersionAvailable() ) {
                        // The branch list version is passed in as the limit that the build walk in
                        // CheckServerVersion compares against.
                        noUpdateFound = this.CheckServerVersion ( StringLookup.dgf ( 132283 ),
                                                this.newMajor, this.newMinor, this.newRelease, true );
                        if ( !noUpdateFound ) {
                            this.extraMessage = "78";
                        }
                    } else
                    if ( this.UnapprovedVersion () && this.UpdateAvailable != null ) {
                        this.UpdateAvailable ();
                    }

                    // The branch-specific folder is tried only if the main folder gave no update
                    // and the suffix is not "78"; slashes in the suffix become underscores to form
                    // the folder name.
                    if ( this.continueServerCheck && noUpdateFound
                            && this.checkDevelopBranch && this.baseGuiForm.buildSuffix != "78" )
                    {
                        var branch = StringLookup.dgf ( 132320 )
                                        + this.baseGuiForm.buildSuffix.Replace ( '/', '_' )
                                        + StringLookup.dgf ( 132343 );
                        noUpdateFound = this.CheckServerVersion ( branch,
                                                this.newMajor, this.newMinor, this.newRelease, false );
                        if ( !noUpdateFound ) {
                            this.extraMessage = this.baseGuiForm.buildSuffix;
                        }
                    }
                }

                // Each fallback runs only while nothing was found, no stop was requested and no
                // earlier source answered.
                if ( noUpdateFound && this.continueServerCheck && !this.foundServer ) {
                    noUpdateFound = this.checkZipFile ();
                }

                if ( noUpdateFound && this.continueServerCheck && !this.foundServer ) {
                    noUpdateFound = this.checkTorradexGui ();
                }
            }

            // Must be cleared before ComplexUpdate, because that method may call Close, and
            // FormClosing would cancel the close while this flag is true.
            this.serverCheckThreadRunning
                =  false;
            this.ComplexUpdate         (
                                   noUpdateFound );
        }

        /// <summary>
        /// Recursively deletes the contents of a folder, leaving the folder itself; it returns
        /// false if any I/O or access error stops it, leaving the rest in place.
        /// </summary>
        private bool DeleteNewVersionFiles ( string folder )
        {
            bool dirEmpty = false;
            try {
                var folders = Directory.GetDirectories ( folder );
                foreach ( var f in folders ) {
                    // Subfolders are emptied first because Directory.Delete without recursion
                    // needs an empty folder.
                    this.DeleteNewVersionFiles ( f );
                    Directory.Delete ( f );
                }

                var filenames = Directory.GetFiles ( folder );
                foreach ( var f in filenames ) {
                    File.Delete ( f );
                }
                dirEmpty = true;
            }
            catch ( IOException ) {
            }
            catch ( UnauthorizedAccessException ) {
            }
            return dirEmpty;
        }

        /// <summary>
        /// Allows "thread safe" updating of UI controls. Call ComplexUpdate to update the form.
        /// </summary>
        private void ComplexUpdate ( bool noUpdateFound )
        {
            // The worker can finish after the form is disposed; the result is then dropped.
            if ( this.IsDisposed ) {
                return;
            }
            if ( this.InvokeRequired ) {
                // Invoke blocks the worker until the UI thread has run this method again with the
                // same argument.
                var    d                   =  new ShowResultInvoker     (
                                              ComplexUpdate );
                this.Invoke                ( d, new object               [] {
                                             noUpdateFound } );
                return;
            }
            // A stop request or a failed search closes the form; this Close succeeds because the
            // worker flag is already cleared.
            if ( !this.continueServerCheck || noUpdateFound ) {
                this.Close                 ();
                return;
            }
            if ( this.baseGuiForm.buildSuffix != "78"
                                && this.baseGuiForm.buildSuffix != ""
                                && this.extraMessage != "" ) {
                this.updateMessage         +=  "Installed build is from '" + extraMessage + "'.";
            }

            this.lbServV.Text              =  this.updateMessage;
            this.buttonUpdate.Enabled      = true;
            this.buttonRun.Enabled         = true;
            this.buttonClose.Enabled       = true;
            // The Download button needs an installer location; the Torradex path clears it, so
            // that button stays disabled there.
            this.buttonDownload.Enabled    = this.installerFileLocation.Length > 0;
            this.labelMessage .Visible     = true;
            this.labelClick.Visible        = true;
            // A modal caller controls placement; a modeless form is moved near the parent, kept on
            // top and put back in the taskbar.
            if ( this.Modal ) {
                return;
            }
            this.Top                       =  this.baseGuiForm.Top + 20;
            this.Left                      =  this.baseGuiForm.Left + 20;
            this.Icon                      =  this.baseGuiForm.Icon;
            this.WindowState               =  FormWindowState.Normal;
            this.TopMost                   = true;
            this.ShowInTaskbar             = true;
        }

        private void        GuiUpdateForm_Load ( object sender, EventArgs e )
        {
            // A modeless form stays out of the taskbar while checking; ComplexUpdate puts it back
            // if an update is found.
            if ( !this.Modal ) {
                this.ShowInTaskbar         = false;
            }

            var updateThread               =  new Thread ( serverCheckThread );
            // The flag is set before the thread starts, so a close request in between is still
            // held back.
            this.serverCheckThreadRunning  = true;
            updateThread.Start ();

        }

        private void    GuiUpdateForm_FormClosing (
                        object                                   sender,
                        FormClosingEventArgs                     e )
        {
            // A close while the worker runs is cancelled and turned into a stop request; the
            // worker then closes the form through ComplexUpdate, and the choice is saved then.
            if ( this.serverCheckThreadRunning ) {
                this.continueServerCheck
                                           = false;
                e.Cancel                   = true;
                return;
            }

            this.SaveSkipNextTime          ();
        }

        private void    SaveSkipNextTime ()
        {
            // Writes the value 1 under the name "checkDevelopBranch" only when the box is ticked;
            // unticking it writes nothing.
            if ( this.skipNextTimeCheckBox.Checked ) {
                Microsoft.Win32.Registry.SetValue (
                                    @"HKEY_CURRENT_USER\SoftwareUpdate",
                                    "checkDevelopBranch",
                                        1 );
            }
        }

        /// <summary>
        /// Looks for a build on the build server in build_dir, returning false when an update was
        /// found and the download locations were set, and true otherwise.
        /// </summary>
        private bool CheckServerVersion ( string build_dir, int major, int minor, int release,
                                          bool searchEarlierBuilds = true )
        {
            // Without a latest build number the server does not count as found, and no fallback is
            // blocked.
            if ( !Selberia.GetLatestBuildNumber ( build_dir, out this.latestBuild ) ) {
                return true;
            }
            this.foundServer           = true;

            var serverDate             = new DateTime ( 1900, 1, 1 );
            var publish                = false;
            var versionFound           = false;
            string fileVersion;
            if ( searchEarlierBuilds ) {
                // Walks down from the newest build until the availability check fails or a
                // published build is found whose version is not above the passed major, minor and
                // release.
                while ( this.latestBuild > 0
                        && this.CheckVersionAvailableSelberia (
                                        build_dir,
                                        this.latestBuild,
                                        out serverDate,
                                        out publish )
                        && !versionFound ) {
                    // Only builds whose result is SUCCESS are read for a version;
                    // CheckVersionOnServerSelberia overwrites newMajor, newMinor and newRelease
                    // with that build's version.
                    if ( publish && this.CheckVersionOnServerSelberia (
                                        build_dir,
                                        this.latestBuild,
                                        out this.buildVersion,
                                        out fileVersion ) ) {
                        // The passed values keep the branch list version while the fields now hold
                        // this build's, so with a limit of 4.2.17, build 4.2.18 is skipped and
                        // build 4.2.17 is accepted.
                        versionFound = major > this.newMajor
                            || ( major == this.newMajor && minor > this.newMinor )
                            || ( major == this.newMajor && minor == this.newMinor
                                 && release >= this.newRelease );
                    }
                    // After a match the loop condition calls the availability check once more for
                    // the same build before !versionFound ends the loop.
                    if ( !versionFound ) {
                        --this.latestBuild;
                    }
                }
            } else if ( this.CheckVersionAvailableSelberia ( build_dir, this.latestBuild,
                                out serverDate, out publish ) ) {
                versionFound = this.CheckVersionOnServerSelberia (
                                        build_dir, this.latestBuild,
                                        out this.buildVersion, out fileVersion );
            }

            if ( !versionFound ) {
                return true;
            }

            // The running Build is counted as days from the start of 2000, so a Build of 31 gives
            // the first of February that year.
            var runningVersionBuildDate = new DateTime ( 2000, 01, 1 ).AddDays(
                                            (double)this.runningVersion.Build );
            if ( !this.NewVersionAvailable ( runningVersionBuildDate, serverDate ) ) {
                return true;
            }

            // A missing registry value yields -1 for each part, so any real server version counts
            // as above it.
            this.CheckVersionInReg ( out int regMajor, out int regMinor, out int regRelease );
            // For example, a stored "4.2.17" with a server version of 4.2.17 returns true here, so
            // nothing is offered.
            if ( this.ignoreVersionInReg &&
                    !(this.newMajor > regMajor ||
                    (this.newMajor == regMajor && this.newMinor > regMinor) ||
                    (this.newMajor == regMajor && this.newMinor == regMinor &&
                     this.newRelease > regRelease)) ) {
                return true;
            }

            this.SetText ( "!! Software version update available !!" );
            this.updateMessage  = "Version on server = "  + this.newMajor.ToString()
                                        + "."   + this.newMinor.ToString("00")
                                        + "."   + this.newRelease.ToString();
            // The download path joins lookup strings with the server name, the build folder and
            // the build number; installerFileLocation extends it with a further lookup string.
            this.updateFileLocation =
                    StringLookup.dgf ( 132566 ) + this.serverName
                    + StringLookup.dgf ( 132574 ) + build_dir
                    + StringLookup.dgf ( 132388 ) + this.latestBuild.ToString();
            this.updateFileToRun =
                    StringLookup.dgf ( 132390 ) + build_dir
                    + StringLookup.dgf ( 132388 ) + this.latestBuild.ToString()
                    + StringLookup.dgf ( 132387 );
            this.installerFileLocation = this.updateFileLocation + StringLookup.dgf ( 132405 );
            return false;
        }

        /// <summary>
        /// Fallback source that reads the branch list from an XML file over HTTP; it returns false
        /// when an update was found and its installer was downloaded into localFolder.
        /// </summary>
        private bool checkZipFile () {
            var noUpdateFound          = true;
            this.SetWaitCursor         ( true );
            var url                    = StringLookup.dgf ( 132311 );

            XmlDocument doc;
            Dictionary<string, Selberia.Branch> branches;
            string branchKey, branchPath, branchInfo;
            // Both the fetch and the parse must succeed before the server counts as found.
            if ( Http.GetXml ( url + StringLookup.dgf ( 132108 ), out doc, false )
                    && Selberia.ParseBranches ( this.baseGuiForm.dataLogger.productID, doc,
                                    out branches, out branchKey, out branchPath,
                                    out this.newMajor, out this.newMinor,
                                    out this.newPatch, out this.newRelease,
                                    out branchInfo ) ) {
                this.foundServer       = true;

                if ( this.NewVersionAvailable () ) {
                    // Unlike CheckServerVersion, the minor part is not padded here, so 4.2.17
                    // shows as "4.2.17" rather than "4.02.17".
                    this.updateMessage = "Version on server = "
                                            + this.newMajor.ToString()
                                            + "."       + this.newMinor.ToString()
                                            + "."       + this.newRelease.ToString();

                    this.CheckVersionInReg ( out var major, out var minor, out var release );

                    // The installer is downloaded only if the version passes the registry test; a
                    // failed download also leaves noUpdateFound true.
                    if ( (!this.ignoreVersionInReg ||
                            (this.newMajor > major ||
                            (this.newMajor == major && this.newMinor > minor) ||
                            (this.newMajor == major && this.newMinor == minor &&
                             this.newRelease > release ) ))
                            && Http.Get ( url + StringLookup.dgf ( 132193 ),
                                          this.localFolder + StringLookup.dgf ( 132222 ), false ) ) {
                        this.installerFileLocation = this.localFolder + StringLookup.dgf ( 132222 );
                        this.updateFileLocation    = url;
                        // The file name is formed from all four version parts; if no such file
                        // exists on the server, one substring in it is replaced by another.
                        this.updateFileToRun       = string.Format ( StringLookup.dgf ( 132180 ),
                                                        new object [] { this.newMajor, this.newMinor,
                                                                        this.newPatch, this.newRelease } );
                        if ( !Http.Exists ( url + this.updateFileToRun, false ) ) {
                            this.updateFileToRun   = this.updateFileToRun.Replace (
                                                        StringLookup.dgf ( 132534 ),
                                                        StringLookup.dgf ( 132531 ) );
                        }
                        noUpdateFound              = false;
                    }
                } else if ( this.UnapprovedVersion () && this.UpdateAvailable != null ) {
                    this.UpdateAvailable ();
                }
            }

            this.SetWaitCursor         ( false );
            return noUpdateFound;
        }

        /// <summary>
        /// Last fallback, which asks the connected device for its versions; it is used only over
        /// Ethernet or UsbEP connections.
        /// </summary>
        private bool checkTorradexGui () {
            var noUpdateFound          = true;
            this.SetWaitCursor         ( true );

            var connectionMode         = this.baseGuiForm.dataLogger.connectionMode;
            if ( connectionMode == DataLogger.ConnectionModes.Ethernet
                    || connectionMode == DataLogger.ConnectionModes.UsbEP ) {
                // This call also fills updateFileToRun, which buttonUpdate_Click later appends to
                // the address built here.
                ToradexUpgradeForm.get_toradex_versions ( this.baseGuiForm.dataLogger.iSerial.IPAddress,
                        out this.newMajor, out this.newMinor, out this.newPatch,
                        out this.newRelease, out bool archAuto, out bool guiAuto,
                        out this.updateFileToRun );

                // Only when both flags returned by the device are true does it count as found.
                if ( guiAuto && archAuto ) {
                    this.foundServer   = true;

                    if ( this.NewVersionAvailable () ) {
                        this.updateMessage = "Version on server = "   + this.newMajor.ToString()
                                           + "."       + this.newMinor.ToString()
                                           + "."       + this.newRelease.ToString();

                        this.CheckVersionInReg ( out var reg_major, out var reg_minor,
                                                 out var reg_release );

                        // Same registry test as in the other sources, written the other way
                        // around: the update is offered unless registry versions are honoured and
                        // the server version is not above the stored one.
                        if ( !( this.ignoreVersionInReg && (
                                this.newMajor  <= reg_major &&
                                ( this.newMajor  != reg_major || this.newMinor  <= reg_minor ) &&
                                ( this.newMajor  != reg_major || this.newMinor  != reg_minor || this.newRelease <= reg_release ) ) ) )
                        {
                            // The address does not contain "UpgradeDownload", so
                            // buttonUpdate_Click takes its HTTP download path for this source.
                            this.updateFileLocation    = "System/UpgradeUpdate?address=" +
                                this.baseGuiForm.dataLogger.iSerial.IPAddress + "&args=";
                            this.installerFileLocation = "";
                            noUpdateFound              = false;
                        }
                    }
                }
            }

            this.SetWaitCursor         ( false );
            return noUpdateFound;
        }

        /// <summary>
        /// Can be called from the worker thread; it forwards itself to the UI thread and does
        /// nothing once the form is disposed.
        /// </summary>
        private void SetWaitCursor ( bool wait )
        {
            if ( this.IsDisposed ) {
                return;
            }
            if ( this.InvokeRequired ) {
                this.Invoke                ( new Action<bool> ( SetWaitCursor ), new object [] { wait } );
                return;
            }
            this.UseWaitCursor             = wait;
        }

        /// <summary>
        /// Thread-marshalled setter for the headline label, used by CheckServerVersion on the
        /// worker thread.
        /// </summary>
        private void SetText ( string text )
        {
            if ( this.IsDisposed ) {
                return;
            }
            if ( this.InvokeRequired ) {
                var    d                   =  new SetStatusTextInvoker ( SetText );
                this.Invoke                ( d, new object [] { text } );
                return;
            }
            this.labelMessage.Text         = text;
        }

        /// <summary>
        /// Reads a build page and cuts out two version strings between lookup markers; a marker at
        /// position 0 counts as missing, and success needs a closing marker after either string.
        /// </summary>
        private bool CheckVersionOnServerSelberia ( string build_dir, int currentBuild,
                out string version, out string fileVersion ) {
            var result                  = false;
            version                     = "";
            fileVersion                 = "";
            string page;
            if ( !Http.Get ( StringLookup.dgf ( 132369 ) + this.serverName + StringLookup.dgf ( 132377 )
                                + build_dir + StringLookup.dgf ( 132455 ) + currentBuild.ToString(),
                             out page, false ) ) {
                return false;
            }

            var index                   = page.IndexOf ( StringLookup.dgf ( 132449 ) );
            if ( index > 0 ) {
                // The version text starts at a fixed 32 characters past the start of the marker.
                version                 = page.Substring ( index + 32 );
                index                   = version.IndexOf ( StringLookup.dgf ( 132472 ) );
                if ( index > 0 ) {
                    // The file version starts 4 characters past the second marker, and the version
                    // is cut to the text before that marker.
                    fileVersion         = version.Substring ( index + 4 );
                    version             = version.Substring ( 0, index );
                }
                index                   = fileVersion.IndexOf ( StringLookup.dgf ( 132421 ) );
                if ( index > 0 ) {
                    fileVersion         = fileVersion.Substring ( 0, index );
                    result              = true;
                }
                index                   = version.IndexOf ( StringLookup.dgf ( 132421 ) );
                if ( index > 0 ) {
                    version             = version.Substring ( 0, index );
                    result              = true;
                }
            }
            if ( !result ) {
                return false;
            }

            var parts                   = version.Split ( new char [] { '.' } );
            // int.TryParse writes 0 to a field on failure, so a bad part still overwrites
            // newMajor, newMinor or newRelease before this returns false.
            return parts.Length >= 4
                    && int.TryParse ( parts [ 0 ], out this.newMajor )
                    && int.TryParse ( parts [ 1 ], out this.newMinor )
                    && int.TryParse ( parts [ 3 ], out this.newRelease );
        }

        /// <summary>
        /// Reads the XML build record for one build, reporting whether it succeeded and when it was
        /// built; it returns false if no time could be read.
        /// </summary>
        private bool CheckVersionAvailableSelberia ( string folder, int currentBuild,
                out DateTime time,
                out bool publish ) {
            bool result             = false;
            publish                 = false;
            time                    = new DateTime ( 1900, 1, 1 );
            XmlDocument doc;
            if ( Http.GetXml ( StringLookup.dgf ( 132419 ) + this.serverName + StringLookup.dgf ( 132427 )
                                + folder + StringLookup.dgf ( 132433 ) + currentBuild.ToString()
                                + StringLookup.dgf ( 132435 ), out doc, false ) ) {
                var      passStatus =  doc.SelectSingleNode ( "/freeStyleBuild/result" );
                if ( passStatus != null ) {
                    // publish is set from the result node even when no time is found later, but
                    // callers ignore it when this returns false.
                    publish             = passStatus.InnerText == "SUCCESS";
                    passStatus          =  doc.SelectSingleNode ( "/freeStyleBuild/number" );
                    if ( passStatus != null ) {
                        // A number made of six fields split on '-' and '_' is read as year, month,
                        // day, hour, minute and second, in that order.
                        var dateMembers = passStatus.InnerText.Split ( new char[] { '-', '_' } );
                        if ( dateMembers.Length == 6 )
                        {
                            var      successfulRun
                                        = true;
                            var        dmInts = new int [ 6 ];
                            for ( int i = 0; i < 6; ++i )
                            {
                                successfulRun
                                   &= int.TryParse ( dateMembers [ i ], out dmInts [ i ] );
                            }

                            if ( successfulRun ) {
                                time    =  new DateTime ( dmInts [ 0 ], dmInts [ 1 ], dmInts [ 2 ],
                                    dmInts [ 3 ], dmInts [ 4 ], dmInts [ 5 ] );
                                result  = true;
                            }
                        } else if ( dateMembers.Length == 1
                                && int.TryParse ( dateMembers [ 0 ],
                                    out var selberiaBuild )
                                && selberiaBuild == currentBuild ) {
                            passStatus =  doc.SelectSingleNode ( "/freeStyleBuild/timestamp" );
                            if ( passStatus != null ) {
                                if ( ulong.TryParse ( passStatus.InnerText, out ulong ts ) ) {
                                    // The timestamp is read as milliseconds since the Unix epoch
                                    // in UTC, so 86400000 gives one day after the epoch.
                                    time = ( new DateTime ( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ) ).AddMilliseconds (
                                                                        (double)ts );
                                    result = true;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Locations containing "opening" are started without checking that the file exists;
        /// otherwise the installer must exist locally.
        /// </summary>
        private void buttonDownload_Click      ( object sender, EventArgs e )
        {
            if ( this.updateFileLocation.Contains ( "opening" ) ) {
                Process.Start                  ( this.installerFileLocation );
                return;
            }
            if ( this.installerFileLocation != "" &&
                    File.Exists ( this.installerFileLocation ) ) {
                try {
                    Process.Start (
                        this.installerFileLocation );
                }
                catch ( System.ComponentModel.Win32Exception )
                {
                    var fileLocation    = "Can't open file : " + installerFileLocation;

                    // For text files the error adds a hint to copy the file and open it by hand.
                    if (this.installerFileLocation.ToLower ().EndsWith(".txt")) {
                        fileLocation   +=  "\nCopy the file, open with notepad and copy the contents";
                    }

                    MessageBox.Show (
                        this,
                            fileLocation,
                                    "Software version update",
                                                MessageBoxButtons.OK,
                                                            MessageBoxIcon.Error
                        );
                }
            }
        }

        /// <summary>
        /// Downloads the update and, if it succeeded, records the file for the parent to run on
        /// exit; the form then closes in every case, and the parent closes too when an update was
        /// queued.
        /// </summary>
        private void buttonUpdate_Click ( object sender, EventArgs e )
        {
            this.UseWaitCursor             =  true;
            this.buttonUpdate.Enabled      = false;
            this.buttonUpdate.Text         = "Launching Download...";
            // Repaints the button at once, because the download below runs on the UI thread and
            // blocks painting.
            this.buttonUpdate.Update       ();
            // This path uses FtpForm on the build server; any other location is fetched directly
            // over HTTP.
            if ( this.updateFileLocation.Contains ( "UpgradeDownload" ) ) {
                var    f                   =  new FtpForm ( this.Font );
                f.server                   =  this.serverName + "/";
                f.mode                     =  FtpForm.Mode.WorkingOnServerContents;
                f.serverFolder             =  this.updateFileToRun;
                f.localFolder              =  this.localFolder;
                f.hide                     = false;
                // The file name is built from buildVersion plus one suffix; if that file does not
                // exist, the other suffix, which marks an archive below, is used.
                f.serverFilename           = "TEST" + this.buildVersion + StringLookup.dgf ( 132732 );
                if ( !Http.Exists ( f.server + f.serverFolder + "/" + f.serverFilename, false ) ) {
                    f.serverFilename       = "TEST" + this.buildVersion + StringLookup.dgf ( 132729 );
                }
                f.StartPosition            = FormStartPosition.Manual;
                f.Location                 = new Point(this.Left + 20,
                                                    this.Top + 20);
                if ( f.ShowDialog ( this ) == DialogResult.OK ) {
                    try {
                        // An archive is extracted into localFolder, overwriting files, and a fixed
                        // file inside it must exist before anything is queued.
                        if ( f.serverFilename.EndsWith ( StringLookup.dgf ( 132729 ) ) ) {
                            foreach ( ZipEntry entry in ZipFile.Read (
                                                    this.localFolder + @"/"
                                                    + f.serverFilename ).Entries ) {
                                entry.Extract ( this.localFolder, ExtractExistingFileAction.OverwriteSilently );
                            }
                            if ( File.Exists ( this.localFolder + StringLookup.dgf ( 132672 ) ) ) {
                                this.updatingSoftware
                                           = true;
                                this.baseGuiForm.executeOnExit
                                           = this.localFolder + StringLookup.dgf ( 132672 );
                            } else {
                                MessageBox.Show (
                                this,
                                        StringLookup.dgf ( 132683 ),
                                                "Software version update",
                                                            MessageBoxButtons.OK,
                                                                        MessageBoxIcon.Error
                                );
                            }
                        } else  {
                            // A plain file is queued to run as it was downloaded.
                            this.updatingSoftware
                                           = true;
                            this.baseGuiForm.executeOnExit
                                           = this.localFolder + @"/"
                                                + f.serverFilename;
                        }
                    }
                    catch ( FileNotFoundException ) {
                        // Every archive error and a missing file show the same message, and the
                        // form still closes below.
                        MessageBox.Show (
                        this,
                                        "The download file was not found",
                                                "Software version update",
                                                            MessageBoxButtons.OK,
                                                                        MessageBoxIcon.Error
                        );
                    }
                    catch ( BadCrcException ) {
                        MessageBox.Show (
                        this,
                                        "The download file was not found",
                                                "Software version update",
                                                            MessageBoxButtons.OK,
                                                                        MessageBoxIcon.Error
                        );
                    }
                    catch ( BadReadException ) {
                        MessageBox.Show (
                        this,
                                        "The download file was not found",
                                                "Software version update",
                                                            MessageBoxButtons.OK,
                                                                        MessageBoxIcon.Error
                        );
                    }
                    catch ( BadStateException ) {
                        MessageBox.Show (
                        this,
                                        "The download file was not found",
                                                "Software version update",
                                                            MessageBoxButtons.OK,
                                                                        MessageBoxIcon.Error
                        );
                    }
                }
            } else if ( Http.Get ( this.updateFileLocation + this.updateFileToRun,
                this.localFolder + @"/" + this.updateFileToRun, false ) ) {

                try {
                    if ( this.updateFileToRun.EndsWith ( StringLookup.dgf ( 132729 ) ) ) {
                        foreach ( ZipEntry entry in ZipFile.Read ( this.localFolder + @"/"
                                                                    + this.updateFileToRun ).Entries ) {
                            entry.Extract ( this.localFolder, ExtractExistingFileAction.OverwriteSilently );
                        }
                        if ( File.Exists ( this.localFolder + StringLookup.dgf ( 132672 ) ) ) {
                            this.updatingSoftware
                                           = true;
                            this.baseGuiForm.executeOnExit
                                           = this.localFolder + StringLookup.dgf ( 132672 );
                        } else {
                            MessageBox.Show (
                            this,
                                    StringLookup.dgf ( 132683 ),
                                            "Software version update",
                                                        MessageBoxButtons.OK,
                                                                    MessageBoxIcon.Error
                            );
                        }
                    } else  {
                        this.updatingSoftware
                                           = true;
                        this.baseGuiForm.executeOnExit
                                           = this.localFolder + @"/" + this.updateFileToRun;
                    }
                }
                catch ( FileNotFoundException ) {
                    MessageBox.Show (
                    this,
                                    "The download file was not found",
                                            "Software version update",
                                                        MessageBoxButtons.OK,
                                                                    MessageBoxIcon.Error
                    );
                }
                catch ( BadCrcException ) {
                    MessageBox.Show (
                    this,
                                    "The download file was not found",
                                            "Software version update",
                                                        MessageBoxButtons.OK,
                                                                    MessageBoxIcon.Error
                    );
                }
                catch ( BadReadException ) {
                    MessageBox.Show (
                    this,
                                    "The download file was not found",
                                            "Software version update",
                                                        MessageBoxButtons.OK,
                                                                    MessageBoxIcon.Error
                    );
                }
                catch ( BadStateException ) {
                    MessageBox.Show (
                    this,
                                    "The download file was not found",
                                            "Software version update",
                                                        MessageBoxButtons.OK,
                                                                    MessageBoxIcon.Error
                    );
                }
            }
            // Closing comes before closing the parent, so the parent can run executeOnExit as it
            // shuts down.
            this.UseWaitCursor             = false;
            this.Close                     ();
            if ( this.updatingSoftware ) {
                this.baseGuiForm.Close             ();
            }
        }

        /// <summary>
        /// Closes without writing the registry, so the same version is offered again at the next
        /// check.
        /// </summary>
        private void buttonRun_Click ( object sender, EventArgs e )
        {
            this.Close                     ();
        }

        /// <summary>
        /// Stores the offered version as major.minor.release in the registry, so with
        /// ignoreVersionInReg set, that version and any lower one are no longer offered.
        /// </summary>
        private void buttonClose_Click ( object sender, EventArgs e )
        {
            Microsoft.Win32.Registry.SetValue (
                                    StringLookup.dgf ( 133116 ),
                                    StringLookup.dgf ( 132908 ),
                                        this.newMajor.ToString() + "."
                                        + this.newMinor.ToString() + "."
                                        + this.newRelease.ToString() );
            this.Close                     ();
        }

        /// <summary>
        /// Reads the stored version as three dot-separated parts; each part that is missing from
        /// the registry stays -1, and a part that fails to parse becomes 0.
        /// </summary>
        private void    CheckVersionInReg ( out int major, out int minor, out int release)
        {
            var    value                   =  Microsoft.Win32.Registry.GetValue(
                                                StringLookup.dgf ( 132932 ),
                                                StringLookup.dgf ( 131252 ),
                                                    null );
            major                          = -1;
            minor                          = -1;
            release                        = -1;
            if ( value != null )
            {
                string[]   version         =  ((string)value).Split ( new char[] {'.'});
                int.TryParse ( version[ 0 ], out major );
                int.TryParse ( version[ 1 ], out minor );
                int.TryParse ( version[ 2 ], out release );
            }
        }

        /// <summary>
        /// Parameterless signature for UpdateAvailable, which is raised on the worker thread.
        /// </summary>
        internal delegate void UpdateAvailableCallback ();

        /// <summary>
        /// Matches ComplexUpdate so it can be passed to Invoke.
        /// </summary>
        private delegate void ShowResultInvoker ( bool noUpdateFound );

        /// <summary>
        /// Matches SetText so it can be passed to Invoke.
        /// </summary>
        private delegate void SetStatusTextInvoker ( string text );
    }
}
