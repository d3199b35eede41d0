/*
 * Lists builds from the Selberia class for one product, filtered by branch, build type and a
 * latest-only option, and downloads the chosen build's package into a per-product folder.
 * StartRefresh runs RefreshThread on a worker thread, which calls LoadBranches and LoadBuilds;
 * AddBuild, ShowError and RefreshFinished re-enter themselves on the UI thread through
 * Control.Invoke. Both threads share the refreshing, interrupted, keepRunning and closeRequested
 * flags: an option change during a refresh triggers another pass, and a close is deferred until
 * RefreshFinished. The builds list and the list view rows change at the same index, so a row index
 * selects its Build.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DraveLia;
using System.Threading;
using System.IO;

namespace BaseGui
{
    /// <summary>
    /// This form provides access to Selberia builds on
    /// the Selberia integration and continuous build server.
    /// </summary>
    public class SelberiaForm : Form
    {
        /// <summary>
        /// Passed to Selberia.TryLoadBranches to choose the branch set, and its ToString() becomes
        /// part of the local download folder name.
        /// </summary>
        private SqlCeWrapper.Products productId;

        /// <summary>
        /// releaseNotesPrefix is overwritten by LoadBranches through TryLoadBranches. Both prefix
        /// and suffix are passed to every Selberia.GetBuild call. defaultBranch is preselected in
        /// branchComboBox after loading, but only when it matches an entry exactly.
        /// </summary>
        public string
        
        releaseNotesPrefix = "",

       
        releaseNotesSuffix = "",

        
        defaultBranch;

        /// <summary>
        /// Comes from TryLoadBranches and falls back to releaseNotesPrefix when empty; it starts
        /// the package file name requested in downloadButton_Click.
        /// </summary>
        private string
        packagePrefix = "";

        /// <summary>
        /// Set to the Build whose package was downloaded or found locally, together with
        /// downloadedFile and downloadPath.
        /// </summary>
        public Selberia.Build
        build;

        /// <summary>
        /// Server file name of the downloaded package, which is also its file name inside
        /// downloadPath.
        /// </summary>
        public string
        downloadedFile = "";

        /// <summary>
        /// Local folder that holds downloadedFile. downloadButton_Click assigns it through
        /// this.downloadPath because a local variable of the same name shadows it there.
        /// </summary>
        public string
        downloadPath = "";

        /// <summary>
        /// downloaded becomes true only after a successful download or a valid local copy. Setting
        /// showErrors to false suppresses ShowError's message boxes.
        /// </summary>
        public bool
        downloaded,

        showErrors = true;

        /// <summary>
        /// keepRunning is cleared when a close is requested during a refresh, and this ends the
        /// build loop in LoadBuilds. refreshing is true while a worker thread exists.
        /// closeRequested tells RefreshFinished to close the form. interrupted makes RefreshThread
        /// run another pass.
        /// </summary>
        private bool
        keepRunning = true,

        refreshing,
        closeRequested,
        interrupted;

        /// <summary>
        /// Filled by TryLoadBranches. LoadBuilds looks entries up by the name shown in
        /// branchComboBox and uses each entry's selberiaName as the job name on the server.
        /// </summary>
        private Dictionary<string, Selberia.Branch>
        branches = new Dictionary<string, Selberia.Branch>();

        /// <summary>
        /// Job name -&gt; build number -&gt; Build, kept across refreshes so that a later pass
        /// needs no server call for build numbers it has already fetched. A null Build from a
        /// successful GetBuild is cached as well, so it is not requested again.
        /// </summary>
        private Dictionary<string, Dictionary<int, Selberia.Build>>
        buildCache = new Dictionary<string, Dictionary<int, Selberia.Build>>();

        /// <summary>
        /// Parallel to buildListView's rows: AddBuild inserts into both at the same index and trims
        /// both together.
        /// </summary>
        private List<Selberia.Build>
        builds = new List<Selberia.Build>();

        /// <summary>
        /// Font is assigned before InitializeComponent, so controls created there inherit it and
        /// the Font-based autoscaling is measured against it.
        /// </summary>
        public SelberiaForm(SqlCeWrapper.Products productID, System.Drawing.Font font)
        {
            productId = productID;
            Font = font;

            InitializeComponent();
        }

        private void SelberiaForm_Load(Object sender, EventArgs e) {StartRefresh();}

        /// <summary>
        /// Returns the firmware text of row 0 (SubItems[4] follows the column order type, release,
        /// ECO, timestamp, firmware), or "" when the list is empty.
        /// </summary>
        public string LatestVersion(){if
        (buildListView.Items.Count>0 && buildListView.Items[0].SubItems.Count>4){return
        buildListView.Items[0].SubItems[4].Text;}return"";}

       /// <summary>
       /// Looks for a build with this build number in each branch in turn. The return value reports
       /// only whether the branches loaded and every GetBuild call succeeded; build stays null when
       /// nothing matched. firmware must not be null, because it is always split.
       /// </summary>
       public bool
       FindBuild
       (int buildNumber, string firmware, string fpga, out Selberia.Build build)
       {
           build = null;

           bool
           result = true;

           string[]
           fplist = null;

           // FPGA matching is skipped entirely when fpga is null.
           if(fpga != null)
           {
               fplist = fpga.Split('.');
           }

           string[]
           flist = firmware.Split('.');

           int
           fi = -1;

           // The last dot-separated part of firmware must be a positive integer: "1.2.34" gives fi
           // 34, while "1.2.0" or "1.2.x" leave fok false, and the method then returns true with
           // build null.
           bool
           fok = (flist.Length > 0 && Int32.TryParse(flist[flist.Length - 1], out fi));

           if(fi <= 0)
           {
               fok = false;
           }

           string
           branch = "";

           if(fok)
           {
               // Branches are loaded only on first use. The error text that LoadBranches writes
               // into branch is not read here.
               if(branches.Count == 0)
               {
                   result = LoadBranches(ref branch);
               }
           }

           if(fok && result)
           {
               foreach(Selberia.Branch
               selberiaBranch in branches.Values)
               {
                   Selberia.Build
                   candidate;

                   // One failed server query ends the search across all branches and makes the
                   // method return false.
                   if(Selberia.GetBuild(selberiaBranch.selberiaName, buildNumber, releaseNotesPrefix, releaseNotesSuffix, out candidate) == false)
                   {
                       result = false;
                       break;
                   }

                   // The firmware string must match exactly, not only its last number.
                   if(candidate == null || candidate.firmwareVersion != firmware)
                   {
                       continue;
                   }

                   if(fpga != null)
                   {
                       string[]
                       bplist = candidate.fpgaVersion.Split('.');

                       // The first two FPGA parts must match. The third part is compared only when
                       // both strings have one: "2.1" matches "2.1.7", while "2.1.3" does not.
                       if(fplist.Length < 2 || bplist.Length < 2 || fplist[0] != bplist[0] || fplist[1] != bplist[1])
                       {
                           continue;
                       }

                       if(fplist.Length > 2 && bplist.Length > 2 && fplist[2] != bplist[2])
                       {
                           continue;
                       }
                   }

                   // The first branch in the dictionary's enumeration order that matches wins.
                   build = candidate;
                   break;
               }
           }

           return result;
       }

       /// <summary>
       /// Searches each branch from its newest build number down to its first, for a build with
       /// exactly this firmware, a non-empty release and an FPGA version that is null or equal to
       /// fpga. It returns false when firmware's last part is not a positive integer or the
       /// branches cannot load. On a false return build may still hold the last build fetched, so
       /// callers must test the return value.
       /// </summary>
       public bool FindReleaseNumber(string firmware, string fpga, out Selberia.Build build)
       {
           build = null;

           string[]
           flist = firmware.Split('.');

           int
           fi = -1;

           bool
           fok = flist.Length > 0 && Int32.TryParse(flist[flist.Length - 1], out fi);

           if(fi <= 0)
           {
               fok = false;
           }

           string
           branch = "";

           if(fok && branches.Count == 0)
           {
               fok = LoadBranches(ref branch);
           }

           if(fok == false)
           {
               return false;
           }

           bool
           found = false;

           foreach(Selberia.Branch
           selberiaBranch in branches.Values)
           {
           int
           latest,
           first;

           // Once a match is found the remaining branches are skipped. A branch whose latest or
           // first build number cannot be read is skipped too.
           if(!found && Selberia.GetLatestBuildNumber(selberiaBranch.selberiaName, out latest) && Selberia.GetFirstBuildNumber(selberiaBranch.selberiaName, out first))
           {
           for(int buildNumber = latest; buildNumber >= first; buildNumber--)
           {
               // Unlike FindBuild, a failed GetBuild here moves on to the next lower number
               // instead of ending the search.
               if(Selberia.GetBuild(selberiaBranch.selberiaName, buildNumber, releaseNotesPrefix, releaseNotesSuffix, out build))
               {
                   if(build != null)
                   {
                       flist=firmware.Split('.');

                       int
                       buildFi = -1;
                       if(flist.Length > 0)
                       {
                           Int32.TryParse(flist[flist.Length - 1], out buildFi);
                       }

                       if(build.firmwareVersion == firmware && build.release.Length > 0)
                       {
                           if(build.fpgaVersion==null || build.fpgaVersion==fpga)
                           {
                               found = true;
                               // break leaves only the build-number loop; the !found test on the
                               // branch loop stops the rest.
                               break;
                           }
                       }

                       if(buildFi<fi)
                       {
                           buildNumber=-1;
                       }
                   }
               }
           }
           } 
           }

           return found;
       }

        /* process Selberia branches and builds in a separate thread */
        private void
        StartRefresh
        ()
        {
            // The refreshing guard keeps a second worker from starting. Before the form is Created
            // nothing starts and refreshing stays false, so a later Load or button click can still
            // start one.
            if(refreshing == false)
            {
                if(Created == true)
                {
                    refreshing=true;
                    spinner.Visible = true;
                }
                else
                {
                    return;
                }

                // The refresh button stays disabled and the spinner visible until RefreshFinished
                // runs on the UI thread.
                EnableControls(false);

                Thread
                thread = new Thread(new ThreadStart(RefreshThread));
                thread.Start();
            }
        }

        private void EnableControls(bool enabled)
        {
            refreshButton.Enabled = enabled;
        }

        /* this is executed in a separate thread */
        private void
        RefreshThread
        ()
        {
            bool
            result;

            string
            str;

            // Each pass starts from an empty list, so rows from earlier settings are dropped
            // before builds are reloaded.
            do
            {
                result = true;
                str = "";

                builds.Clear();
                buildListView.ClearItems();

                // Branches are loaded once, on the first pass. LoadBranches adds one leading entry
                // plus one per branch, so a count above one means at least one real branch.
                if(branchComboBox.Items.Count == 0)
                {
                    result &= LoadBranches(ref str);
                }

                // Cleared after LoadBranches, because its SelectedIndex assignment can raise
                // branchComboBox_SelectedIndexChanged, which sets interrupted while refreshing is
                // true. Only option changes made during the loading below cause another pass.
                interrupted=false;
                if(branchComboBox.Items.Count > 1)
                {
                    string
                    selection = branchComboBox.Text;
                    // When the selection equals StringTable entry 100325, every branch is loaded
                    // in turn, and an interrupt is checked between branches. Otherwise only the
                    // selected branch is loaded.
                    if(selection == StringTable.dgf(100325))
                    {
                        foreach(Selberia.Branch
                        selberiaBranch in branches.Values)
                        {
                            if(interrupted==false)
                            {
                                result &= LoadBuilds(selberiaBranch.name);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        result &= LoadBuilds(selection);
                    }
                }
                else
                {
                    // Without a real branch nothing is loaded, and the LoadBranches error is
                    // shown, or StringTable entry 100321 when that error is empty.
                    result = false;

                    if(str=="")
                    {
                        str = StringTable.dgf(100321);
                    }

                    ShowError(str);
                }
                /* If we were interrupted then check again. */
            }
            while(interrupted==true);

            /* update controls in main thread */
            new RefreshFinishedCallback(RefreshFinished).Invoke();
            // RefreshFinished has already run on the UI thread, because Control.Invoke waits for
            // it. For a pending close it cleared refreshing itself so that CloseForm could close
            // the form; otherwise clearing it here lets the next StartRefresh run.
            refreshing = false;
        }

        /// <summary>
        /// Walks one branch from its latest build number down to its first, using buildCache before
        /// the server. It adds builds that have a valid timestamp, non-empty release notes and a
        /// type at or above the selected one. It returns false when the build numbers cannot be
        /// read or a GetBuild fails.
        /// </summary>
        private bool LoadBuilds(string branchName)
        {
            int
            count = 0;

            string
            jobName = branches[branchName].selberiaName;

            if(buildCache.ContainsKey(jobName) == false)
            {
                buildCache.Add(jobName, new Dictionary<int, Selberia.Build>());
            }

            int
            latest,
            first;

            bool result =
            Selberia.GetLatestBuildNumber(jobName, out latest);

            result &= Selberia.GetFirstBuildNumber(jobName, out first);

            if(result == false)
            {
                return result;
            }

            // With latest-only unchecked, the 10-build limit and the early stop below do not
            // apply, and the whole range is walked.
            bool
            showAll = latestOnlyCheckBox.Checked == false;

            // typeComboBox index 1, 2 or 3 selects ReleaseCandidate, KeepForever or Normal. Index
            // 0, or -1 when nothing is selected yet, keeps Release.
            Selberia.Build.Type
            phase = Selberia.Build.Type.Release;

            switch(typeComboBox.SelectedIndex)
            {
                case 1:
                    phase = Selberia.Build.Type.ReleaseCandidate;
                    break;

                case 2:
                    phase = Selberia.Build.Type.KeepForever;
                    break;

                case 3:
                    phase = Selberia.Build.Type.Normal;
                    break;
            }
            
            int
            buildNumber = latest;

            /* stop processing after having processed the last 10 valid builds and make sure
             * not to go below the first build */
            while(keepRunning == true && interrupted == false && result == true && buildNumber >= first && (count < 10 || showAll == true))
            {
                Selberia.Build
                selberiaBuild;
                if(buildCache[jobName].ContainsKey(buildNumber))
                {
                    selberiaBuild = buildCache[jobName][buildNumber];
                }
                else
                {
                    if (Selberia.GetBuild(jobName, buildNumber, releaseNotesPrefix, releaseNotesSuffix, out selberiaBuild))
                    {
                        buildCache[jobName].Add(buildNumber, selberiaBuild);
                    }
                    else
                    {
                        // The loop ends after this iteration. The build obtained is still examined
                        // below.
                        result = false;
                    }
                }
                /* if the build has an error, selberiaBuild will be null */
                if(selberiaBuild != null && selberiaBuild.timestampValid == true)
                {
                    /* If the list is full and no listed build is older than this one we are
                     * already done without processing the whole database... */
                    if(builds.Count >= 10)
                    {
                        bool
                        cont = false;
                        foreach(Selberia.Build listed in builds)
                        {
                            if(listed.timestamp < selberiaBuild.timestamp)
                            {
                                cont = true;
                                break;
                            }
                        }
                        if(cont == false)
                        {
                            count = 10;
                        }
                    }

                    if(count < 10 || showAll == true)
                    {
                        // Builds without release notes, or below the selected type in
                        // Selberia.Build.Type order, are skipped and do not count toward the 10.
                        if(selberiaBuild.releaseNotes.Length != 0)
                        {
                            if
                            (selberiaBuild.type >= phase)
                            {
                                // The Build may be the cached object, so the branch tag is stored
                                // in the cache entry too.
                                selberiaBuild.branch = branchName;
                                AddBuild(selberiaBuild);
                                count++;
                            }
                        }
                    }
                }

                buildNumber--;
            }

            return result;
        }

        /// <summary>
        /// Worker-thread calls are forwarded through Control.Invoke, which blocks the worker until
        /// the row exists. It builds one row whose sub-items follow the column order in
        /// InitializeComponent.
        /// </summary>
        private void
        AddBuild
        (Selberia.Build newBuild)
        {
            if(IsDisposed)
            {
                return;
            }

            if(InvokeRequired)
            {
                BuildAddedCallback
                callback = new BuildAddedCallback(AddBuild);
                Invoke(callback, new object[]{newBuild});
                return;
            }

            int
            index = builds.Count;

            string
            typeText,
            ecoText = StringTable.dgf(100148);

            switch(newBuild.type)
            {
                case Selberia.Build.Type.ReleaseCandidate:
                    typeText = StringTable.dgf(100144);
                    break;

                // Only Release builds show an ECO value. A numeric eco gets StringTable entry
                // 100106 in front; a non-numeric one is shown as is. Other types keep entry
                // 100148, which also replaces an empty release.
                case Selberia.Build.Type.Release:
                    typeText = StringTable.dgf(100098);

                    int
                    eco;

                    if(Int32.TryParse(newBuild.eco, out eco))
                    {
                        ecoText = StringTable.dgf(100106) + newBuild.eco;
                    }
                    else
                    {
                        ecoText = newBuild.eco;
                    }
                    
                    break;

                default:
                    typeText = StringTable.dgf(100116);
                    break;
            }

            string
            releaseText;

            if(newBuild.release.Length > 0)
            {
                releaseText = newBuild.release;
            }
            else
            {
                releaseText = StringTable.dgf(100148);
            }

            System.Windows.Forms.ListViewItem
            item = new System.Windows.Forms.ListViewItem(typeText);

            item.SubItems.Add(releaseText);
            item.SubItems.Add(ecoText);
            item.SubItems.Add(newBuild.timestamp.ToString());
            item.SubItems.Add(newBuild.firmwareVersion);
            item.SubItems.Add(newBuild.fpgaVersion);
            item.SubItems.Add(newBuild.buildNumber.ToString());
            item.SubItems.Add(newBuild.branch);

            buildListView.BeginUpdate();

            /* In some cases builds are not available in chronological order. Items with the latest
             * time stamp must be at index 0. */
            if(index > 0 && builds[index-1].timestampValid == true && builds[index-1].timestamp < newBuild.timestamp)
            {
                index=0;
                while(index<builds.Count && builds[index].timestamp > newBuild.timestamp)
                {
                    index++;
                }

                builds.Insert(index, newBuild);
                buildListView.Items.Insert(index,item);
            }
            else
            {
                builds.Add(newBuild);
                buildListView.Items.Add(item);
            }

            /* This is the newest row */
            if(index == 0)
            {
                buildListView.SelectItem(index);
                buildListView.AutoResizeColumns();
            }
            
            // With latest-only checked at most 20 rows are kept. The last row is dropped from both
            // collections, and this can be the row just appended.
            if(latestOnlyCheckBox.Checked)
            {
                if(builds.Count > 20)
                {
                    buildListView.RemoveAt(buildListView.Items.Count - 1);
                    builds.RemoveAt(builds.Count-1);
                }
            }

            buildListView.EndUpdate();
        }

        /* show an error dialog in the main thread */
        private void
        ShowError
        (String message)
        {
            if(IsDisposed == true)
            {
                return;
            }

            if(InvokeRequired)
            {
                ErrorCallback
                callback = new ErrorCallback(ShowError);
                Invoke(callback, new object[]{message});
                return;
            }

            if(showErrors == false)
            {
                return;
            }

            MessageBox.Show(this, message, StringTable.dgf(100197), MessageBoxButtons.OK,
            MessageBoxIcon.Error);
        }

        /* update controls in the main thread */
        private void
        RefreshFinished
        ()
        {
            if(IsDisposed == true)
            {
                return;
            }

            if(InvokeRequired)
            {
                RefreshFinishedCallback
                callback = new RefreshFinishedCallback(RefreshFinished);
                Invoke(callback);
                return;
            }

            buildListView.AutoResizeColumns();
            EnableControls(true);
            spinner.Visible = false;

            if(closeRequested == true)
            {
                refreshing = false;
                CloseForm();
            }
        }

        /* load the Selberia branches into the member variable "branches" */
        private bool
        LoadBranches(ref string error)
        {int
        firstValue,secondValue,thirdValue,fourthValue;bool
        ok = Selberia.TryLoadBranches(productId, out branches, out releaseNotesPrefix, out packagePrefix, out firstValue, out secondValue, out thirdValue, out fourthValue, out error);

            if(ok == true)
            {
                branchComboBox.AddItem(StringTable.dgf(100205));

                /* fill the combo box with the Selberia branches */
                foreach(var
                selberiaBranch in branches.Values)
                {
                    branchComboBox.AddItem(selberiaBranch.name);
                }

                // Setting SelectedIndex raises SelectedIndexChanged, so this selection can itself
                // request a refresh or an interrupt.
                if(defaultBranch != null && branchComboBox.Items.Contains(defaultBranch))
                {
                    branchComboBox.SelectedIndex = branchComboBox.Items.IndexOf(defaultBranch);
                }
                else if(branchComboBox.Items.Count > 0)
                {
                    branchComboBox.SelectedIndex = 0;
                }

                if(packagePrefix == "")
                {
                    packagePrefix = releaseNotesPrefix;
                }

                // A successful load with no branches leaves the combo box with only its leading
                // entry and sets StringTable entry 100201 as the error.
                if(branches.Count == 0)
                {
                    error = StringTable.dgf(100201);
                }
            }
            if(branches != null && branches.Count > 0)
            {
                return releaseNotesPrefix != "";
            }
            return false;
        }

        private void buildListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            var
            selection = buildListView.SelectedIndices;
        if(selection.Count>0){int index = selection[0];}
        }

        private void refreshButton_Click(object sender, EventArgs e) {StartRefresh();}

        /// <summary>
        /// During a refresh an option change only sets interrupted, so the running worker starts
        /// another pass with the new settings instead of a second thread starting.
        /// </summary>
        private void OnOptionChanged(object sender, EventArgs e)
        {
            if(refreshing == true)
            {
                interrupted = true;
                return;
            }

            StartRefresh();
        }

        /// <summary>
        /// The checkbox controls both the 10-build limit in LoadBuilds and the 20-row cap in
        /// AddBuild, so the list is rebuilt.
        /// </summary>
        private void latestOnlyCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if(refreshing == true)
            {
                interrupted=true;
                return;
            }

            StartRefresh();
        }

        private void branchComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(refreshing == true)
            {
                interrupted = true;
                return;
            }

            StartRefresh();
        }

        /// <summary>
        /// The selected index is mapped to a minimum build type in LoadBuilds.
        /// </summary>
        private void typeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(refreshing == true)
            {
                interrupted = true;
                return;
            }

            StartRefresh();
        }
        
        /* Downloads the selected build, or the newest one if none is selected.
         * Caller should check for downloaded variable right after
         * returning from this function. */
        public bool
        Download
        ()
        {
            if(buildListView.Items.Count > 0)
            {
                int
                i = buildListView.SelectedIndices.Count;

                if(i == 0)
                {
                    buildListView.SelectItem(0);
                }

                downloadButton_Click(null, null);
            }

            return downloaded;
        }

        private void
        downloadButton_Click
        (Object sender, EventArgs e)
        {
            // MultiSelect is off, so at most one index is selected, and that index addresses both
            // builds and the matching row.
            ListView.SelectedIndexCollection
            selection = buildListView.SelectedIndices;

            if(selection.Count < 1)
            {
            	return;
            }

            int
            k = selection[0];
            string
            str=packagePrefix;

            string
            job = builds[k].job;

            // SubItems[6] is the build-number column; it is used in both the server folder and the
            // file name.
            string
            arg = buildListView.Items[k].SubItems[6].Text;

            // Built from the system temp path, the product and StringTable entry 98455.
            // CreateDirectory has no effect when the folder already exists.
            string
            downloadPath = Path.GetTempPath() + productId.ToString() + StringTable.dgf(98455);

            Directory.CreateDirectory(downloadPath);

            FtpForm
            ftp = new FtpForm(Font);

            ftp.mode = FtpForm.Mode.DownloadFile;
            ftp.direction = FtpForm.Direction.Download;
            ftp.server = Selberia.server;
            ftp.serverFolder = StringTable.dgf(98462) + job + StringTable.dgf(98459) + arg + StringTable.dgf(98533);
            // The package name starts with packagePrefix, which falls back to releaseNotesPrefix
            // in LoadBranches.
            ftp.serverFilename = str + StringTable.dgf(98543) + arg + StringTable.dgf(98537);
            ftp.localFolder = downloadPath;

            string
            Name = downloadPath + StringTable.dgf(98550) + ftp.serverFilename;

            try
            {
                // An existing local file is reused only if it opens as a zip with an entry name
                // that contains this build's firmware version. Otherwise it is deleted and
                // downloaded again.
                if(File.Exists(Name))
                {
                    /* check if the file is a zip file and if it contains the firmware version */
                    bool
                    foundFirmware = false;

                    using (Ionic.Zip.ZipFile
                    description = new Ionic.Zip.ZipFile(Name))
                    {
                        String
                        fWi = builds[k].firmwareVersion;

                        foreach (Ionic.Zip.ZipEntry
                        Type in description)
                        {
                            if (Type.FileName.Contains(fWi))
                            {
                                foundFirmware = true;
                                break;
                            }
                        }
                    }

                    if(foundFirmware == false)
                    {
                        File.Delete(Name);
                    }
                }

                // After a successful download, or when a valid local copy is reused, the result
                // fields are set, DialogResult becomes OK and the form closes through CloseForm.
                if(!File.Exists(Name))
                {
                    if(ftp.DownloadFile() == DialogResult.OK)
                    {
                        downloadedFile = ftp.serverFilename;
                        this.downloadPath = downloadPath;
                        build = builds[k];
                        DialogResult = DialogResult.OK;
                        downloaded = true;
                        CloseForm();
                    }
                    else
                    {
                        MessageBox.Show(this,StringTable.dgf(98544) , StringTable.dgf(98341),MessageBoxButtons.OK,MessageBoxIcon.Error);
                    }
                }
                else
                {
                    downloadedFile = ftp.serverFilename;
                    this.downloadPath = downloadPath;
                    build = builds[k];
                    DialogResult = DialogResult.OK;
                    downloaded=true;
                    CloseForm();
                }
            }
            catch (Exception) 
            {
                MessageBox.Show(this, StringTable.dgf(98349) + Name + StringTable.dgf(98304), StringTable.dgf(98341),
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void cancelButton_Click(object sender, EventArgs e) {CloseForm();}

        private void buildListView_DoubleClick(object sender, EventArgs e) {downloadButton_Click(sender, e);}

        /// <summary>
        /// While a refresh runs, the close is deferred: keepRunning stops the LoadBuilds loop and
        /// closeRequested makes RefreshFinished close the form.
        /// </summary>
        private void CloseForm(){
        
            if(refreshing==true)
            {
                keepRunning = false;
                closeRequested = true;
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Covers closes that bypass CloseForm, such as the title bar or the Cancel button's
        /// DialogResult, by cancelling the close and deferring it until the refresh ends.
        /// </summary>
        private void SelberiaForm_FormClosing(Object sender, FormClosingEventArgs e)
        {
            if(refreshing==true)
            {
                keepRunning = false;
                closeRequested = true;
                e.Cancel = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(components!=null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /* This method is required for Windows Forms designer support.
         Do not change the method contents inside the source code editor. */
        private void InitializeComponent
        ()
        {
            components = new Container();
            System.ComponentModel.ComponentResourceManager
            resources = new System.ComponentModel.ComponentResourceManager(typeof(SelberiaForm));
            refreshButton = new System.Windows.Forms.Button();
            downloadButton = new System.Windows.Forms.Button();
            cancelButton = new System.Windows.Forms.Button();
            toolTip = new System.Windows.Forms.ToolTip(components);
            latestOnlyCheckBox = new System.Windows.Forms.CheckBox();
            spinner = new SpinnerControl();
            branchLabel = new System.Windows.Forms.Label();
            branchComboBox = new MyComboBox();
            typeComboBox = new MyComboBox();
            typeLabel = new System.Windows.Forms.Label();
            buildListView = new MyListView();
            typeColumn = new System.Windows.Forms.ColumnHeader();
            releaseColumn = new System.Windows.Forms.ColumnHeader();
            ecoColumn = new System.Windows.Forms.ColumnHeader();
            timestampColumn = new System.Windows.Forms.ColumnHeader();
            firmwareColumn = new System.Windows.Forms.ColumnHeader();
            fpgaColumn = new System.Windows.Forms.ColumnHeader();
            buildColumn = new System.Windows.Forms.ColumnHeader();
            branchColumn = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.spinner)).BeginInit();
            this.SuspendLayout();
            //
            // refreshButton
            //
            refreshButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            refreshButton.Location = new System.Drawing.Point(12, 263);
            refreshButton.Name = StringTable.dgf(98373);
            refreshButton.Size = new System.Drawing.Size(75, 23);
            refreshButton.TabIndex = 4;
            refreshButton.Text = StringTable.dgf(98379);
            refreshButton.UseVisualStyleBackColor = true;
            refreshButton.Click += new EventHandler(refreshButton_Click);
            //
            // downloadButton
            //
            downloadButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            downloadButton.Location = new System.Drawing.Point(93, 263);
            downloadButton.Name = StringTable.dgf(98387);
            downloadButton.Size = new System.Drawing.Size(75, 23);
            downloadButton.TabIndex = 4;
            downloadButton.Text = StringTable.dgf(98722);
            downloadButton.UseVisualStyleBackColor = true;
            downloadButton.Click += new EventHandler(downloadButton_Click);
            //
            // cancelButton
            //
            cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            // The Cancel button's DialogResult closes a modally shown form directly. This is one
            // of the cases SelberiaForm_FormClosing defers while a refresh runs.
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(437, 263);
            cancelButton.Name = StringTable.dgf(98731);
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.TabIndex = 4;
            cancelButton.Text = StringTable.dgf(98751);
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += new EventHandler(cancelButton_Click);
            //
            // latestOnlyCheckBox
            //
            latestOnlyCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            latestOnlyCheckBox.AutoSize = true;
            // Checked by default, so the first refresh is limited to 10 builds per walk and to 20
            // rows.
            latestOnlyCheckBox.Checked = true;
            latestOnlyCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            latestOnlyCheckBox.Location = new System.Drawing.Point(223, 267);
            latestOnlyCheckBox.Name = StringTable.dgf(98693);
            latestOnlyCheckBox.Size = new System.Drawing.Size(138, 17);
            latestOnlyCheckBox.TabIndex = 5;
            latestOnlyCheckBox.Text = StringTable.dgf(98708);
            latestOnlyCheckBox.UseVisualStyleBackColor = true;
            latestOnlyCheckBox.CheckedChanged += new EventHandler(latestOnlyCheckBox_CheckedChanged);
            //
            // spinner
            //
            spinner.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            spinner.Image = ((System.Drawing.Image)(resources.GetObject(StringTable.dgf(98796))));
            spinner.Location = new System.Drawing.Point(399, 257);
            spinner.Name = StringTable.dgf(98809);
            spinner.Size = new System.Drawing.Size(32, 32);
            spinner.TabIndex = 12;
            spinner.TabStop = false;
            //
            // branchLabel
            //
            branchLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            branchLabel.AutoSize = true;
            branchLabel.Location = new System.Drawing.Point(220, 240);
            branchLabel.Name = StringTable.dgf(98760);
            branchLabel.Size = new System.Drawing.Size(41, 13);
            branchLabel.TabIndex = 13;
            branchLabel.Text = StringTable.dgf(98780);
            //
            // branchComboBox
            //
            branchComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            branchComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            branchComboBox.FormattingEnabled = true;
            branchComboBox.Location = new System.Drawing.Point(267, 237);
            branchComboBox.Name = StringTable.dgf(98779);
            branchComboBox.Size = new System.Drawing.Size(121, 21);
            branchComboBox.TabIndex = 14;
            branchComboBox.SelectedIndexChanged += new EventHandler(branchComboBox_SelectedIndexChanged);
            //
            // typeComboBox
            //
            typeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            typeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            typeComboBox.FormattingEnabled = true;
            // The item order gives the indices 0 to 3 that LoadBuilds maps to build types. No
            // SelectedIndex is set, so the first refresh filters as index 0 does.
            typeComboBox.Items.AddRange(new object[]
            {
            StringTable.dgf(98602),
            StringTable.dgf(98611),
            StringTable.dgf(98574),
            StringTable.dgf(98586)});
            typeComboBox.Location = new System.Drawing.Point(93, 237);
            typeComboBox.Name = StringTable.dgf(98662);
            typeComboBox.Size = new System.Drawing.Size(121, 21);
            typeComboBox.TabIndex = 15;
            typeComboBox.SelectedIndexChanged += new EventHandler(typeComboBox_SelectedIndexChanged);
            //
            // typeLabel
            //
            typeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            typeLabel.AutoSize = true;
            typeLabel.Location = new System.Drawing.Point(12, 240);
            typeLabel.Name = StringTable.dgf(98678);
            typeLabel.Size = new System.Drawing.Size(73, 13);
            typeLabel.TabIndex = 13;
            typeLabel.Text = StringTable.dgf(98685);
            //
            // buildListView
            //
            buildListView.AllowColumnReorder = true;
            buildListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            // This column order fixes the SubItems indices read by LatestVersion (4, firmware) and
            // downloadButton_Click (6, build number).
            buildListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]
            {
            typeColumn,
            releaseColumn,
            ecoColumn,
            timestampColumn,
            firmwareColumn,
            fpgaColumn,
            buildColumn,
            branchColumn});
            buildListView.DoubleClickActivation = false;
            buildListView.FullRowSelect = true;
            buildListView.GridLines = true;
            buildListView.HideSelection = false;
            buildListView.Location = new System.Drawing.Point(12, 12);
            buildListView.MultiSelect = false;
            buildListView.Name = StringTable.dgf(98626);
            buildListView.Size = new System.Drawing.Size(500, 216);
            buildListView.TabIndex = 2;
            buildListView.UseCompatibleStateImageBehavior = false;
            buildListView.View = System.Windows.Forms.View.Details;
            buildListView.SelectedIndexChanged += new EventHandler(buildListView_SelectedIndexChanged);
            buildListView.DoubleClick += new EventHandler(buildListView_DoubleClick);
            //
            // typeColumn
            //
            typeColumn.Text = StringTable.dgf(98685);
            //
            // releaseColumn
            //
            releaseColumn.Text = StringTable.dgf(98640);
            //
            // ecoColumn
            //
            ecoColumn.Text = StringTable.dgf(98648);
            //
            // timestampColumn
            //
            timestampColumn.Text = StringTable.dgf(98980);
            //
            // firmwareColumn
            //
            firmwareColumn.Text = StringTable.dgf(98991);
            //
            // fpgaColumn
            //
            fpgaColumn.Text = StringTable.dgf(99000);
            //
            // buildColumn
            //
            buildColumn.Text = StringTable.dgf(98957);
            //
            // branchColumn
            //
            branchColumn.Text = StringTable.dgf(98780);
            //
            // SelberiaForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            // Pressing Escape clicks cancelButton, which goes through CloseForm.
            CancelButton = cancelButton;
            this.ClientSize = new System.Drawing.Size(524, 298);
            this.Controls.Add(buildListView);
            this.Controls.Add(typeComboBox);
            this.Controls.Add(branchComboBox);
            this.Controls.Add(typeLabel);
            this.Controls.Add(branchLabel);
            this.Controls.Add(spinner);
            this.Controls.Add(latestOnlyCheckBox);
            this.Controls.Add(cancelButton);
            this.Controls.Add(downloadButton);
            this.Controls.Add(refreshButton);
            this.MinimumSize = new System.Drawing.Size(533, 337);
            this.Name = StringTable.dgf(98963);
            this.Text = StringTable.dgf(99047);
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(SelberiaForm_FormClosing);
            Load += new EventHandler(SelberiaForm_Load);
            ((System.ComponentModel.ISupportInitialize)(spinner)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button refreshButton;
        private System.Windows.Forms.Button downloadButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.CheckBox latestOnlyCheckBox;
        private SpinnerControl spinner;
        private System.Windows.Forms.Label branchLabel;
        private MyComboBox branchComboBox;
        internal MyComboBox typeComboBox;
        private System.Windows.Forms.Label typeLabel;
        private MyListView buildListView;
        private System.Windows.Forms.ColumnHeader typeColumn;
        private System.Windows.Forms.ColumnHeader releaseColumn;
        private System.Windows.Forms.ColumnHeader ecoColumn;
        private System.Windows.Forms.ColumnHeader timestampColumn;
        private System.Windows.Forms.ColumnHeader firmwareColumn;
        private System.Windows.Forms.ColumnHeader fpgaColumn;
        private System.Windows.Forms.ColumnHeader buildColumn;
        private System.Windows.Forms.ColumnHeader branchColumn;

        /// <summary>
        /// These delegates let AddBuild, ShowError and RefreshFinished pass themselves to
        /// Control.Invoke and run again on the UI thread.
        /// </summary>
        private delegate void BuildAddedCallback(Selberia.Build newBuild);
        private delegate void ErrorCallback(String message);
        private delegate void RefreshFinishedCallback();
    }
}
