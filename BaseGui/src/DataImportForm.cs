/*
 * Unpacks a ZIP archive of logged parameter data into a temporary folder and imports it into a
 * database, while a dialog lets the user pick which parameters to bring in. Shown starts two
 * worker threads. unzip reads the system identity and the parameter list into paramEntries, waits
 * until Export is pressed, then extracts each parameter's files and marks the parameter's
 * fileGroupDone. importLoop polls paramEntries for finished groups, feeds each file to
 * EmbeddedDataLogger.ImportLogStream and deletes it. paramEntries is shared by the UI thread and
 * both workers under lock, while counters and flags such as doImport, importStarted and
 * unzipCompleted are read and written without one. Worker-thread UI work goes through methods that
 * re-invoke themselves on the UI thread, and closing while the archive is open turns into an abort
 * request that unzip completes by calling Close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DraveLia;

namespace BaseGui
{
    public partial class DataImportForm : Form
    {
        /// <summary>
        /// Owner form: supplies the Font and dataLogger, and gets restartGui set when a separate
        /// database file was used for the import.
        /// </summary>
        private BaseGuiForm baseGuiForm;

        /// <summary>
        /// Provides the default database connection (sqlCe), the user's access level and the
        /// ParseHelpList parser; its purgeOldData is switched off once the import begins.
        /// </summary>
        private DataLogger dataLogger;

        /// <summary>
        /// Set by unzip only when the run ends with doImport still true, so the caller can tell a
        /// finished import from an aborted one after the dialog closes.
        /// </summary>
        public bool importCompleted;

        /// <summary>
        /// Entry count of the outer archive, replaced by the inner archive's count when a wrapped
        /// .mdz is unpacked.
        /// </summary>
        private int numZipped;

        /// <summary>
        /// Entries extracted to the temporary folder, including TimeRegions.txt and Start.gz; unzip
        /// refreshes the GUI when this is a multiple of 10.
        /// </summary>
        private int numOpened;

        private int numImported;

        /// <summary>
        /// Incremented by importLoop for each .dat file it deletes and by unzip during final
        /// cleanup, so it counts from two threads.
        /// </summary>
        private int numDeleted;

        /// <summary>
        /// Parameters finished by importLoop; updateZipGUI moves list items only while this exceeds
        /// the imported list's item count.
        /// </summary>
        private int numParamsImported;

        /// <summary>
        /// True from Shown until unzip has cleaned up; while true, FormClosing cancels every close
        /// and turns it into an abort request.
        /// </summary>
        private bool zipOpen;

        /// <summary>
        /// importLoop threads still running; unzip waits for zero before deleting the temporary
        /// folder. Incremented on the UI thread before the thread starts, so unzip cannot see zero
        /// before importLoop has begun.
        /// </summary>
        private int runningImportThreads;

        /// <summary>
        /// Set by unzip after the last parameter group is marked done; importLoop ends once this is
        /// set and no pending entry remains.
        /// </summary>
        private bool unzipCompleted;

        /// <summary>
        /// Makes unzip close the form when it finishes and suppresses the failure warning. Set by a
        /// confirmed cancel, a dismissed password prompt, a successful run and
        /// displayWarningOnImportFail.
        /// </summary>
        private bool abortClicked;

        /// <summary>
        /// Set when the archive holds Data.Parameter/Start.gz under the system's LAS folder;
        /// displayWarningOnImportFail uses it to choose the unsupported-file message.
        /// </summary>
        private bool startFileFound;

        /// <summary>
        /// Snapshot of checkBox_append taken at Export. In this mode unzip skips entries whose
        /// names sort before the previous entry, importLoop imports only the last file per
        /// parameter, and sync times are not written back.
        /// </summary>
        private bool appendMode;

        /// <summary>
        /// Snapshot of checkBox_timeFilter taken at Export; the worker threads read it after
        /// importStarted is set.
        /// </summary>
        private bool useTimeFilter;

        /// <summary>
        /// Start of the time window, converted to UTC at Export so it compares with the UTC dates
        /// parsed from file names.
        /// </summary>
        private DateTime filterStartTime;

        private DateTime filterEndTime;

        /// <summary>
        /// Makes updateZipGUI seed the date pickers from the archive's date range only once, so
        /// later refreshes do not overwrite the user's edits.
        /// </summary>
        private bool timeFilterOk;

        /// <summary>
        /// Set by Export once the database is open. unzip blocks before bulk extraction until it is
        /// set, and FormClosing asks for confirmation only after it.
        /// </summary>
        private bool importStarted;

        /// <summary>
        /// Read from TimeSync.txt or looked up from the system ID found in INFO.sys; used for every
        /// parameter and system lookup.
        /// </summary>
        private SqlCeWrapper.Products productType;

        /// <summary>
        /// Parsed from TimeRegions.txt and passed to each ImportLogStream call; stays null when the
        /// archive has no TimeRegions.txt.
        /// </summary>
        private Dictionary<int, string> laserTimeregions;

        /// <summary>
        /// Lower-cased regex built from the filter box, or null when the box is empty, which means
        /// everything matches.
        /// </summary>
        private Regex filter;

        /// <summary>
        /// Database written by the import: either the logger's own connection or a separate file
        /// opened at Export when checkBox_importOld is checked.
        /// </summary>
        private SqlCeWrapper sqlCeC;

        /// <summary>
        /// Path of the separate database file. It defaults to BaseExport-&lt;archive name&gt;.mdz
        /// beside the archive and can be replaced in checkBox_importOld_CheckedChanged.
        /// </summary>
        private string exportFileName;

        /// <summary>
        /// -1 until resolved. A value of -1 stops the import and triggers the unknown-system
        /// warning.
        /// </summary>
        public int systemID = -1;

        /// <summary>
        /// Set to the separate database's file name when one was used, so the caller can switch to
        /// it.
        /// </summary>
        public string databaseFile = "";

        /// <summary>
        /// Smallest fourth path segment among per-parameter entries, by string comparison; shown in
        /// the GUI and parsed to seed the start picker.
        /// </summary>
        private string zipFileStartTimeValue = "";

        /// <summary>
        /// Largest such segment; parsed to seed the end picker.
        /// </summary>
        private string zipFileEndTimeValue = "";

        /// <summary>
        /// Master run flag. It is cleared by a cancel, by failed checks in unzip or by a dismissed
        /// password prompt, and it is passed by ref to ImportLogStream so a running import can see
        /// the change.
        /// </summary>
        private bool doImport = true;

        private string zipFileName = "";

        /// <summary>
        /// Current archive password; enterPassword writes it on the UI thread while unzip waits
        /// inside Invoke.
        /// </summary>
        private string password = "";

        /// <summary>
        /// Serial number; the archive keeps this system's data under a top folder named "LAS"
        /// followed by it.
        /// </summary>
        private string sn = "";

        /// <summary>
        /// Temporary folder path ending with a backslash, because file paths are built from it by
        /// plain concatenation.
        /// </summary>
        private string unzipFolder = "";

        /// <summary>
        /// Layout baselines. Each stays at -1 until Shown, which makes Resize ignore events raised
        /// before the form is first displayed.
        /// </summary>
        private int lastWidth = -1;

        /// <summary>
        /// Original width of each of the three lists; Resize adds the same share of the form's
        /// growth to all of them.
        /// </summary>
        private int listWidth = -1;

        private int exportsLeft = -1;

        private int importedLeft = -1;

        private int buttonsLeft = -1;

        private int exportedLabelLeft = -1;

        private int importedLabelLeft = -1;

        private int filterLabelLeft = -1;

        /// <summary>
        /// Per-parameter state shared by the three threads and always accessed under the
        /// paramEntries lock.
        /// </summary>
        private class ImportEntry
        {
            /// <summary>
            /// Entry parsed from Start.gz; importLoop fills in its ParamID.
            /// </summary>
            public LogData log;
            /// <summary>
            /// Set by unzip once all of this parameter's files are extracted; importLoop picks up
            /// only entries with this set.
            /// </summary>
            public bool fileGroupDone;
            /// <summary>
            /// Set by importLoop after the parameter is processed, even when it had no data folder;
            /// updateZipGUI then moves it to the imported list.
            /// </summary>
            public bool imported;
            /// <summary>
            /// True while the parameter sits in the excluded list or fails the filter at Export;
            /// unzip does not extract its files.
            /// </summary>
            public bool hidden;
            /// <summary>
            /// Set by unzip whenever it meets a data entry for this parameter, whether or not the
            /// entry is extracted.
            /// </summary>
            public bool touched;
        }

        /// <summary>
        /// Keyed by parameter name; duplicates from Start.gz keep their first entry. Also serves as
        /// the lock object for every access from any thread.
        /// </summary>
        private Dictionary<string, ImportEntry> paramEntries = new Dictionary<string, ImportEntry>();

        public DataImportForm(string zipFileName, BaseGuiForm baseGuiForm)
        {
            // Assigned before InitializeComponent so the controls are created under the owner's
            // font.
            this.Font = baseGuiForm.Font;
            InitializeComponent();
            this.baseGuiForm = baseGuiForm;
            dataLogger = baseGuiForm.dataLogger;
            this.zipFileName = zipFileName;

            // These list buttons stay disabled until updateZipGUI first fills the candidates list.
            button_removeExp.Enabled = false;
            button_removeAll.Enabled = false;
            button_openList.Enabled = false;

            // Example: an archive at C:\data\log.zip gives C:\data\BaseExport-log.mdz.
            exportFileName = Path.GetDirectoryName(zipFileName) + @"\BaseExport-" +
                         Path.GetFileNameWithoutExtension(zipFileName) + @".mdz";
        }

        private void DataImportForm_Shown(Object sender, EventArgs e)
        {
            // Baselines are captured here, not in the constructor, so they reflect the size the
            // form was actually shown at.
            lastWidth = Width;
            listWidth = listView_excluded.Width;
            exportsLeft = listView_exports.Left;
            importedLeft = listView_imported.Left;
            buttonsLeft = button_imported.Left;
            exportedLabelLeft = label_exported.Left;
            importedLabelLeft = label_imported.Left;
            filterLabelLeft = label_filter.Left;

            Thread thread = new Thread(unzip);
            // Set before the thread starts so a close during extraction is already intercepted.
            zipOpen = true;
            thread.Start();

            thread = new Thread(importLoop);
            runningImportThreads++;
            thread.Start();
        }

        private void DataImportForm_Resize(Object sender, EventArgs e)
        {
            if (lastWidth == -1) return;
            if (WindowState == FormWindowState.Minimized) return;

            // Growth is split into thirds. Widening by 90 px gives delta 30: each list grows by
            // 30, the middle list shifts right 30, the right list shifts 60 and the arrow buttons
            // follow the middle gap.
            int delta = (Width - lastWidth) / 3;

            listView_excluded.Width = listWidth + delta;
            listView_exports.Width = listWidth + delta;
            listView_imported.Width = listWidth + delta;
            listView_exports.Left = exportsLeft + delta;
            listView_imported.Left = importedLeft + 2 * delta;

            button_imported.Left = buttonsLeft + delta;
            button_exportAll.Left = button_imported.Left;
            button_importAll.Left = button_imported.Left;
            button_import.Left = button_imported.Left;

            label_exported.Left = exportedLabelLeft + delta;
            label_imported.Left = importedLabelLeft + 2 * delta;
            label_filter.Left = filterLabelLeft + delta;

            textBox_filter.Left = listView_exports.Left;
            textBox_filter.Width = listView_exports.Width;

            progressBar_filesCompleted.Left = listView_imported.Left;
            progressBar_filesCompleted.Width = listView_imported.Width;

            label_startTime.Left = listView_imported.Left;
            label_endTime.Left = listView_imported.Left;

            dateTimePicker_startTime.Left = listView_imported.Right - dateTimePicker_startTime.Width;
            dateTimePicker_endTime.Left = listView_imported.Right - dateTimePicker_endTime.Width;

            checkBox_append.Left = listView_exports.Left;
            checkBox_importOld.Left = listView_exports.Left;
            checkBox_timeFilter.Left = listView_exports.Left;

            button_browse.Left = listView_exports.Right - button_browse.Width;
            // The bottom buttons are laid out right to left from the middle list's right edge,
            // keeping the spacing between Export and Close.
            button_removeAll.Left = button_browse.Left - (button_export.Left - button_removeExp.Left);
            button_openList.Left = button_removeAll.Left - (button_export.Left - button_removeExp.Left);
        }

        private void button_cancel_Click(Object sender, EventArgs e)
        {
            // Calls the hiding Close below, which runs FormClosing and may turn the close into an
            // abort.
            Close();
        }

        private void DataImportForm_FormClosing(Object sender, FormClosingEventArgs e)
        {
            if (zipOpen)
            {
                // While the archive is open the close is always refused; unzip calls Close again
                // after cleanup, with zipOpen cleared.
                e.Cancel = true;
                // Before Export nothing has been written, so the abort happens without a prompt;
                // after Export the user must confirm.
                if (!importStarted ||
                    MessageBox.Show(this, "Are you sure you want to cancel?", "File Export and Import", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    abortClicked = true;
                    doImport = false;
                    // Disabled so a second cancel cannot be issued while the workers wind down.
                    button_export.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Hides Form.Close so worker threads can call it: it marshals to the UI thread and does
        /// nothing once the form is disposed. Calls made through a Form reference bypass it.
        /// </summary>
        public new void Close()
        {
            if (!IsDisposed)
            {
                if (InvokeRequired)
                {
                    CloseInvoker del = Close;
                    Invoke(del);
                }
                else base.Close();
            }
        }

        private void filter_TextChanged(object sender, EventArgs e)
        {
            if (textBox_filter.Text != "")
            {
                try
                {
                    filter = new Regex(textBox_filter.Text.ToLower());
                }
                catch (System.ArgumentException)
                {
                    // An invalid pattern is replaced by a literal pattern, so the lists show only
                    // entries containing that text instead of throwing.
                    filter = new Regex("invalid as regex");
                }
            }
            else
            {
                filter = null;
            }

            // Rebuilds the excluded and candidates lists from the hidden and imported flags; the
            // imported list is not touched here.
            lock (paramEntries)
            {
                listView_excluded.BeginUpdate();
                listView_exports.BeginUpdate();
                listView_excluded.Items.Clear();
                listView_exports.Items.Clear();
                foreach (ImportEntry pe in paramEntries.Values)
                {
                    // Entries above the current user's access level are left out;
                    // button_passwd_Click reruns this method after a login change.
                    if (pe.log.accessLevel <= dataLogger.accessLevel)
                    {
                        if (filter == null ||
                            (pe.log.param != null && filter.IsMatch(pe.log.param.ToLower())) ||
                            (pe.log.description != null && filter.IsMatch(pe.log.description.ToLower())))
                        {
                            // Hidden entries go to the excluded list and visible, not-yet-imported
                            // entries to the candidates list; imported entries appear in neither.
                            if (pe.hidden)
                            {
                                ListViewItem lvi = new ListViewItem(pe.log.param);
                                lvi.SubItems.Add(pe.log.description);
                                listView_excluded.Items.Add(lvi);
                            }
                            else if (!pe.imported)
                            {
                                ListViewItem lvi = new ListViewItem(pe.log.param);
                                lvi.SubItems.Add(pe.log.description);
                                listView_exports.Items.Add(lvi);
                            }
                        }
                    }
                }
                listView_excluded.EndUpdate();
                listView_exports.EndUpdate();
            }
        }

        private void button_export_Click(object sender, EventArgs e)
        {
            // Options are copied into fields here because the worker threads read these fields
            // rather than the controls.
            appendMode = checkBox_append.Checked;
            useTimeFilter = checkBox_timeFilter.Checked;
            filterStartTime = dateTimePicker_startTime.Value;
            filterEndTime = dateTimePicker_endTime.Value;
            filterStartTime = filterStartTime.ToUniversalTime();
            filterEndTime = filterEndTime.ToUniversalTime();

            // An empty or reversed window is rejected, including equal times, and nothing has
            // started yet, so the user can correct it.
            if (useTimeFilter && !(filterStartTime < filterEndTime))
            {
                MessageBox.Show("The start time must be earlier than the end time.", this.Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (checkBox_importOld.Checked)
            {
                // The separate database is opened at exportFileName, and the system ID is looked
                // up again in it, replacing the one found in the logger's database.
                sqlCeC = new SqlCeWrapper();
                sqlCeC.Open(exportFileName, this, true);
                systemID = sqlCeC.GetSystem(productType, sn);
            }
            else
            {
                sqlCeC = dataLogger.sqlCe;
            }

            // Returning here leaves every control enabled so the user can retry.
            if (!sqlCeC.IsOpen)
            {
                MessageBox.Show("The database could not be opened.", this.Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Releases unzip's wait loop; from here on a close needs confirmation.
            importStarted = true;

            button_removeExp.Enabled = false;
            button_removeAll.Enabled = false;
            button_openList.Enabled = false;
            checkBox_append.Enabled = false;
            button_imported.Enabled = false;
            button_exportAll.Enabled = false;
            button_importAll.Enabled = false;
            button_import.Enabled = false;
            textBox_filter.Enabled = false;
            checkBox_timeFilter.Enabled = false;
            dateTimePicker_startTime.Enabled = false;
            dateTimePicker_endTime.Enabled = false;
            checkBox_importOld.Enabled = false;

            // With a filter active, entries whose param and description both fail the pattern
            // become hidden, so unzip skips their files. An entry whose param or description is
            // null is not hidden by this check.
            if (filter != null)
            {
                lock (paramEntries)
                {
                    foreach (ImportEntry pe in paramEntries.Values)
                    {
                        if (pe.log.param != null && !filter.IsMatch(pe.log.param.ToLower()) &&
                            pe.log.description != null && !filter.IsMatch(pe.log.description.ToLower()))
                        {
                            pe.hidden = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepts names that split on '-' and '.' into exactly four parts, year, month, day and
        /// one more, such as year-month-day.extension, and returns midnight UTC of that day.
        /// Numbers that parse but are out of range, such as month 13, make the DateTime constructor
        /// throw.
        /// </summary>
        private bool parseFileDate(string name, out DateTime date)
        {
            string[] parts = name.Split(new char[] { '-', '.' });

            int year, month, day;
            if (parts.Length == 4 &&
                int.TryParse(parts[0], out year) &&
                int.TryParse(parts[1], out month) &&
                int.TryParse(parts[2], out day))
            {
                date = new DateTime(year, month, day, 0, 0, 0, DateTimeKind.Utc);
                return true;
            }

            // A failed parse yields tick zero and false; callers check the result.
            date = new DateTime(0L);
            return false;
        }

        /// <summary>
        /// Consumer thread: imports one parameter at a time as unzip finishes extracting its files,
        /// then deletes those files.
        /// </summary>
        private void importLoop()
        {
            bool end = false;
            while (doImport && !end)
            {
                ImportEntry pe = null;
                // unzipCompleted is read before scanning, so if unzip finishes between the scan
                // and the test the loop makes one more pass rather than leaving a finished group
                // unprocessed.
                bool completed = unzipCompleted;
                lock (paramEntries)
                {
                    foreach (ImportEntry pe2 in paramEntries.Values)
                    {
                        // Takes the first finished, not-yet-imported entry in dictionary order;
                        // only one entry is processed per pass.
                        if (pe2.fileGroupDone && !pe2.imported)
                        {
                            pe = pe2;
                            break;
                        }
                    }
                }

                if (pe == null && completed)
                {
                    end = true;
                }

                if (pe != null)
                {
                    // An unknown parameter is added to the database with its description and
                    // access level, then looked up again to get its new ID.
                    pe.log.ParamID = sqlCeC.GetParamID(productType, pe.log.param);
                    if (pe.log.ParamID == -1)
                    {
                        sqlCeC.SaveParamWithAccess(productType, pe.log.param, pe.log.description, 1, true, pe.log.accessLevel);
                        pe.log.ParamID = sqlCeC.GetParamID(productType, pe.log.param);
                    }

                    DateTime laserSync;
                    sqlCeC.GetLaserSyncTime(systemID, pe.log.ParamID, out laserSync);
                    // The stored sync time is truncated to midnight UTC; files dated before that
                    // day are not imported, but they are still deleted.
                    DateTime startLaserTime = new DateTime(laserSync.Year, laserSync.Month, laserSync.Day, 0, 0, 0, 0, DateTimeKind.Utc);
                    string lasDir = @"LAS"+sn;
                    // Matches the extracted layout: unzipFolder\LAS<sn>\Data.<param>\ holding .dat
                    // files.
                    string dataDir = unzipFolder+lasDir+@"\Data."+pe.log.param;
                    if (Directory.Exists(dataDir))
                    {
                        List<string> dataFiles = new List<string>(
                            Directory.GetFiles(dataDir, @"*.dat", SearchOption.TopDirectoryOnly)
                            );

                        // Sorted by name so the last element is the highest-named file, which
                        // append mode imports alone.
                        dataFiles.Sort();

                        for (int i = 0; i < dataFiles.Count; i++)
                        {
                            if (!doImport) break;

                            string file = dataFiles[i];

                            // In append mode every file but the last is skipped and deleted.
                            if (!appendMode || i == dataFiles.Count - 1)
                            {
                                DateTime filenameTime;
                                // The name without extension must parse as a DateTime under the
                                // current culture; files whose names do not parse are deleted
                                // without import.
                                if (DateTime.TryParse(
                                        Path.GetFileNameWithoutExtension(file),
                                        out filenameTime)
                                    )
                                {
                                    // Reinterprets the parsed time as UTC without shifting its
                                    // ticks.
                                    filenameTime =
                                        new DateTime(filenameTime.Ticks, DateTimeKind.Utc);

                                    if (filenameTime >= startLaserTime)
                                    {
                                        // True only when the time filter is on and the file is not
                                        // dated before the filter start's day; ImportLogStream
                                        // receives it with the window bounds.
                                        bool ok = useTimeFilter;
                                        if (ok &&
                                            filenameTime < filterStartTime.Date)
                                            ok = false;

                                        FileInfo fi = new FileInfo(file);
                                        // File length is cast to int and used as the read buffer
                                        // size.
                                        int bufferSize = (int)fi.Length;
                                        FileStream fStream = new FileStream(file, FileMode.Open);

                                        // laserSync and doImport go by ref, so the call can
                                        // advance the sync time and see a cancel made during the
                                        // import.
                                        EmbeddedDataLogger.ImportLogStream(
                                            sqlCeC, fStream, filenameTime, bufferSize, systemID,
                                            pe.log, ok, filterStartTime, filterEndTime,
                                            laserTimeregions, startLaserTime, ref laserSync, ref doImport);

                                        // In normal mode the advanced sync time is saved after
                                        // each file; append mode leaves the stored value as it
                                        // was.
                                        if (!appendMode)
                                        {
                                            sqlCeC.SetLaserSyncTime(systemID,
                                                pe.log.ParamID, laserSync);
                                        }

                                        fStream.Close();
                                        fStream.Dispose();
                                        numImported++;
                                    }
                                }
                            }

                            // Every file in the folder is deleted whether or not it was imported,
                            // so the temporary folder empties as the import proceeds.
                            File.Delete(file);

                            numDeleted++;
                        }
                    }

                    // Marked imported even if the folder was missing or a cancel broke the file
                    // loop, so the entry is not picked up again.
                    pe.imported = true;
                    this.numParamsImported++;
                }
                else
                {
                    // Nothing ready yet: poll again after 100 ms.
                    Thread.Sleep(100);
                }
            }
            // Decremented only after the loop exits; unzip waits on this before cleanup.
            runningImportThreads--;
        }

        /// <summary>
        /// Producer thread: reads the archive's metadata, waits for Export, extracts the selected
        /// parameter files, then waits for importLoop, cleans up and records the outcome.
        /// </summary>
        private void unzip()
        {
            // Two built-in passwords are tried in turn before the user is asked for one.
            string firstPassword = "ZIP_PASSWORD_PLACEHOLDER_1";
            string secondPassword = "ZIP_PASSWORD_PLACEHOLDER_2";
            string origZipFileName = Path.GetFileNameWithoutExtension(zipFileName);
            // Round-tripping through ASCII turns each non-ASCII character into '?', which is then
            // replaced by 'X'; a name like "café" becomes "cafX" in the folder name.
            string untruncatable1 = System.Text.Encoding.UTF8.GetString(
                System.Text.Encoding.ASCII.GetBytes(origZipFileName));
            if (untruncatable1 != origZipFileName)
            {
                untruncatable1 = untruncatable1.Replace('?', 'X');
            }
            unzipFolder = Path.GetTempPath() +
                @"BaseExpTemp\Unzipped" + untruncatable1 + @"\";
            Directory.CreateDirectory(unzipFolder);

            // Leftover files from an earlier run in the same folder are removed first; subfolders
            // stay.
            foreach (string p in Directory.GetFiles(unzipFolder, "*.*", SearchOption.AllDirectories))
            {
                File.Delete(p);
            }

            Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(zipFileName);
            password = firstPassword;
            zip.Password = password;
            numZipped = zip.Count;

            // An archive of at most two entries is treated as a wrapper around an inner .mdz
            // archive. If neither of the first two entries ends in .mdz, the import is stopped.
            if (zip.Count <= 2)
            {
                int innerZip = -1;
                if (zip[0].FileName.EndsWith(".mdz"))
                {
                    innerZip = 0;
                }
                else if (zip.Count == 2 && zip[1].FileName.EndsWith(".mdz"))
                {
                    innerZip = 1;
                }
                else
                {
                    doImport = false;
                }

                if (doImport)
                {
                    FileStream outFile = new FileStream(
                        unzipFolder + untruncatable1 + ".mdz",
                        FileMode.Create);

                    bool retry = true;
                    // On a bad password the second built-in password is tried, then the user is
                    // prompted after each further failure. A dismissed prompt clears doImport and
                    // ends the loop.
                    while (retry && doImport)
                    {
                        try
                        {
                            zip[innerZip].Extract(outFile);
                            retry = false;
                        }
                        catch (Ionic.Zip.BadPasswordException)
                        {
                            if (password == firstPassword)
                            {
                                password = secondPassword;
                                zip.Password = password;
                            }
                            else
                            {
                                enterPassword();
                                zip.Password = password;
                            }
                        }
                    }

                    outFile.Close();
                    outFile.Dispose();
                    zip.Dispose();

                    // From here on zip refers to the inner archive, unpacked into the temporary
                    // folder.
                    zip = new Ionic.Zip.ZipFile(unzipFolder + untruncatable1 + ".mdz");
                    numZipped = zip.Count;
                }
            }

            updateZipGUI();

            // The identity comes from TimeSync.txt when present, as tab-separated "Product" and
            // "SerialNumber" lines; otherwise it comes from the binary INFO.sys.
            if (zip["TimeSync.txt"] != null)
            {
                bool retry = true;
                while (retry && doImport)
                {
                    try
                    {
                        zip["TimeSync.txt"].Extract(
                            unzipFolder,
                            Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);

                        StreamReader reader = new StreamReader(unzipFolder + "TimeSync.txt");
                        while (!reader.EndOfStream)
                        {
                            string[] split = reader.ReadLine().Split(new char[] { '\t' });
                            // Lines without exactly one tab, or with other keys, are ignored;
                            // Product must be an integer enum value.
                            if (split.Length == 2)
                            {
                                if (split[0] == "Product")
                                {
                                    productType = (SqlCeWrapper.Products)int.Parse(split[1]);
                                }
                                else if (split[0] == "SerialNumber")
                                {
                                    sn = split[1];
                                }
                            }
                        }

                        // Both the product and the serial number must be found, and the system is
                        // looked up in the logger's database.
                        if (productType != SqlCeWrapper.Products.Null && sn != "")
                        {
                            systemID = dataLogger.sqlCe.GetSystem(productType, sn);
                        }
                        else doImport = false;

                        reader.Close();
                        reader.Dispose();

                        retry = false;
                    }
                    catch (Ionic.Zip.BadPasswordException)
                    {
                        if (password == firstPassword)
                        {
                            password = secondPassword;
                            zip.Password = password;
                        }
                        else
                        {
                            enterPassword();
                            zip.Password = password;
                        }
                    }
                }
            }
            else
            {
                zip["INFO.sys"].Extract(
                    unzipFolder,
                    Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);

                // readInfoSysFileForSystemID returns -1 on an unknown layout or product, which
                // stops the import.
                systemID = readInfoSysFileForSystemID(
                    unzipFolder + "INFO.sys");

                if (systemID != -1)
                {
                    dataLogger.sqlCe.GetProductAndSerial(systemID, out productType, out sn);
                }
                else doImport = false;
            }

            string logDataBaseDir = @"LAS" + sn;

            // Start.gz is required; without it the import stops and the warning reports an
            // unsupported file.
            if (zip[logDataBaseDir + "/Data.Parameter/Start.gz"] != null)
            {
                startFileFound = true;
            }
            else
            {
                doImport = false;
            }

            // The parameter list is built only when TimeRegions.txt is also present; without it
            // paramEntries stays empty and nothing is imported.
            if (doImport && zip["TimeRegions.txt"] != null)
            {
                zip["TimeRegions.txt"].Extract(
                    unzipFolder,
                    Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                numOpened++;

                laserTimeregions = loadTimeRegionsFile(
                    unzipFolder + @"TimeRegions.txt");

                zip[logDataBaseDir + "/Data.Parameter/Start.gz"].Extract(
                    unzipFolder,
                    Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                numOpened++;

                List<LogData> startLogs = loadStartFile(
                    unzipFolder + logDataBaseDir + "/Data.Parameter/Start.gz");

                lock (paramEntries)
                {
                    foreach (LogData ld in startLogs)
                    {
                        // A parameter listed twice keeps its first entry.
                        if (!paramEntries.ContainsKey(ld.param))
                        {
                            ImportEntry pe = new ImportEntry();
                            pe.log = ld;
                            paramEntries.Add(ld.param, pe);
                        }
                    }
                }
            }

            updateZipGUI();

            zipFileStartTimeValue = "";
            zipFileEndTimeValue = "";

            // First pass over the archive: finds the date range of the per-parameter files for
            // display and for seeding the pickers.
            foreach (Ionic.Zip.ZipEntry e in zip)
            {
                if (!doImport) break;

                if (e.FileName.Contains(logDataBaseDir) &&
                    e.FileName.StartsWith(logDataBaseDir + "/Data."))
                {
                    string[] sp = e.FileName.Split(new char[] { '/' });

                    // Data entries have four slash-separated parts, with the parameter as the
                    // third part and the file name as the fourth.
                    if (sp.Length == 4)
                    {
                        if (zipFileStartTimeValue == "")
                        {
                            zipFileStartTimeValue = sp[3];
                        }
                        else
                        {
                            if (sp[3].CompareTo(zipFileStartTimeValue) < 0)
                            {
                                zipFileStartTimeValue = sp[3];
                            }
                        }
                        if (zipFileEndTimeValue == "")
                        {
                            zipFileEndTimeValue = sp[3];
                        }
                        else
                        {
                            if (sp[3].CompareTo(zipFileEndTimeValue) > 0)
                            {
                                zipFileEndTimeValue = sp[3];
                            }
                        }
                    }
                }
            }

            updateZipGUI();

            // The spinner is hidden once the metadata pass is done and the user can make choices.
            spinnerControl.SetVisibility(false);

            while (doImport && !importStarted) Thread.Sleep(100);

            // Purging of old data is turned off on the logger and persisted as 0 in the
            // PurgeDataEnabled registry value before any data is written.
            dataLogger.purgeOldData = false;
            Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\SOFTWARE\BaseImportExport", "PurgeDataEnabled", 0);

            // Consecutive entries of one parameter form a group; when an entry for a different
            // parameter appears, the previous group is marked fileGroupDone for importLoop.
            string lastParam = "";
            string previousFileName = "";
            bool extractedForParam = false;

            foreach (Ionic.Zip.ZipEntry e in zip)
            {
                if (!doImport) break;

                if (e.FileName.Contains(logDataBaseDir))
                {
                    // Defaults to extract, but only entries of known, visible, unfinished
                    // parameters keep that value.
                    bool extract = true;

                    if (e.FileName.StartsWith(logDataBaseDir + "/Data."))
                    {
                        string[] sp = e.FileName.Split(new char[] { '/' });

                        if (sp.Length == 4)
                        {
                            string param = sp[2];

                            lock (paramEntries)
                            {
                                if (paramEntries.ContainsKey(param))
                                {
                                    ImportEntry pe = paramEntries[param];
                                    pe.touched = true;

                                    if (!pe.hidden && !pe.fileGroupDone)
                                    {
                                        if (param == lastParam)
                                        {
                                            // In append mode an entry that sorts before the
                                            // previous entry's full name is skipped.
                                            if (appendMode && e.FileName.CompareTo(previousFileName) < 0)
                                            {
                                                extract = false;
                                            }
                                        }
                                        else
                                        {
                                            if (lastParam != "")
                                            {
                                                paramEntries[lastParam].fileGroupDone = true;
                                            }

                                            lastParam = param;

                                            extractedForParam = false;
                                        }

                                        DateTime filenameTime;

                                        // The time filter skips files dated after the end, or
                                        // whose whole day ends before the start. Example: a start
                                        // at 10:00 on day D drops a day D-1 file, because D-1 + 1
                                        // day equals D 00:00, which is before 10:00, while the day
                                        // D file is kept.
                                        if (useTimeFilter && parseFileDate(sp[3], out filenameTime))
                                        {
                                            if (filenameTime > filterEndTime)
                                            {
                                                extract = false;
                                            }
                                            else if (filenameTime.AddDays(1) < filterStartTime)
                                            {
                                                extract = false;
                                            }

                                            // The first file dated before the start is still
                                            // extracted while nothing else has been extracted for
                                            // the parameter; later pre-window files are skipped
                                            // once extractedForParam is set.
                                            if (!extract && !extractedForParam &&
                                                filenameTime < filterStartTime)
                                            {
                                                extract = true;
                                            }
                                        }
                                    }
                                    else extract = false;
                                }
                                else
                                {
                                    extract = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Entries under the LAS folder outside the Data.* folders, and entries of
                        // unknown parameters, are not extracted.
                        extract = false;
                    }

                    if (extract)
                    {
                        e.Extract(
                            unzipFolder,
                            Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                        numOpened++;
                        extractedForParam = true;
                    }
                }

                // Updated for every entry, extracted or not, so the append-mode comparison is
                // always against the immediately preceding archive entry.
                previousFileName = e.FileName;

                if ((numOpened % 10) == 0)
                {
                    updateZipGUI();
                }
            }

            // The last group never sees a following parameter, so it is closed here.
            if (lastParam != "")
            {
                lock (paramEntries)
                {
                    paramEntries[lastParam].fileGroupDone = true;
                }
            }

            // Set after the last group is flagged, so importLoop can only end once every extracted
            // group is visible to it.
            unzipCompleted = true;
            updateZipGUI();
            zip.Dispose();

            // Cleanup must wait for importLoop, which still reads and deletes files in the folder.
            while (runningImportThreads > 0)
            {
                Thread.Sleep(1000);
                updateZipGUI();
            }
            updateZipGUI();

            foreach (string p in Directory.GetFiles(unzipFolder, "*.*", SearchOption.AllDirectories))
            {
                File.Delete(p);

                numDeleted++;
                if ((numDeleted % 100) == 0)
                {
                    updateZipGUI();
                }
            }

            string[] paths = Directory.GetDirectories(unzipFolder, "*.*", SearchOption.AllDirectories);
            // Walked from the end of the list so subfolders listed after their parent are removed
            // before it.
            for (int i = paths.Length - 1; i >= 0; i--)
                Directory.Delete(paths[i]);

            Directory.Delete(unzipFolder);

            // Success also sets abortClicked so the form closes itself below.
            if (doImport)
            {
                importCompleted = true;
                abortClicked = true;
            }

            // When a separate database was used, it is closed, its name is recorded in
            // databaseFile and the registry, the app is told to switch to it for this system, and
            // the owner is flagged to restart.
            if (sqlCeC != null && sqlCeC != (object)dataLogger.sqlCe)
            {
                sqlCeC.Close();
                databaseFile = sqlCeC.fileName;

                Microsoft.Win32.Registry.SetValue(
                    @"HKEY_CURRENT_USER\SOFTWARE\BaseImportExport",
                    "DatabaseFileToUse", sqlCeC.fileName);
                Microsoft.Win32.Registry.SetValue(
                    @"HKEY_CURRENT_USER\SOFTWARE\BaseImportExport",
                    "SwitchToDatabaseFile", 1);
                Microsoft.Win32.Registry.SetValue(
                    @"HKEY_CURRENT_USER\SOFTWARE\BaseImportExport",
                    "SwitchDatabaseToSystemID", systemID);

                baseGuiForm.restartGui = true;
            }

            // Warns only when the run was neither cancelled nor successful; the warning may itself
            // set abortClicked, which lets the form close below.
            if (!abortClicked)
            {
                displayWarningOnImportFail();
            }

            // Cleared before Close so FormClosing no longer refuses the close.
            zipOpen = false;

            updateZipGUI();
            if (abortClicked)
            {
                Close();
            }
        }

        /// <summary>
        /// Called from unzip; re-invokes itself on the UI thread and blocks unzip until the dialog
        /// returns. Cancelling the dialog aborts the whole import.
        /// </summary>
        private void enterPassword()
        {
            if (IsDisposed) return;

            if (InvokeRequired)
            {
                PasswordInvoker del = enterPassword;
                Invoke(del);
                return;
            }

            TextForm dbd = new TextForm(Font);
            dbd.Text = "This ZIP File is Password-Protected";
            dbd.textBoxLabel.Text = "Please Enter the Password";
            dbd.passwordDisplay = true;
            dbd.StartPosition = FormStartPosition.CenterParent;
            dbd.Icon = Icon;
            if (dbd.ShowDialog(this) == DialogResult.OK)
            {
                password = dbd.editText;
            }
            else
            {
                doImport = false;
                abortClicked = true;
            }
        }

        /// <summary>
        /// Shows the unknown-system warning first, else the unsupported-file warning, and closes
        /// the form after either. In any other case the form stays open with its Close button
        /// relabelled.
        /// </summary>
        private void displayWarningOnImportFail()
        {
            if (IsDisposed) return;

            if (InvokeRequired)
            {
                ErrorInvoker del = displayWarningOnImportFail;
                Invoke(del);
                return;
            }

            if (systemID == -1)
            {
                MessageBox.Show(this, "The imported system is currently not known to the database.",
                                "Data Export/Import", MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                abortClicked = true;
            }
            else if (!startFileFound)
            {
                MessageBox.Show(this, "The file you are trying to import is not supported.",
                                "Data Export/Import", MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                abortClicked = true;
            }
            button_export.Text = "OK";
        }

        /// <summary>
        /// Runs on the UI thread via Invoke from the workers and may be called often. It updates
        /// counters, seeds the pickers once, fills the candidates list once, and moves finished
        /// parameters into the imported list.
        /// </summary>
        private void updateZipGUI()
        {
            if (IsDisposed) return;

            if (InvokeRequired)
            {
                RefreshInvoker del = updateZipGUI;
                Invoke(del);
                return;
            }

            label_filesCompleted.Text = numZipped.ToString();
            label_filesOpened.Text = numOpened.ToString();
            label_numOpened_val.Text = numImported.ToString();
            label_sizeOpened_val.Text = numDeleted.ToString();
            label_sizeZipped.Text = zipFileStartTimeValue;
            label_numZipped_val.Text = zipFileEndTimeValue;

            DateTime startTime, endTime;
            // Seeds the pickers from the archive's date range once. The end is pushed one day
            // later so the range covers the whole last day, then both are shown in local time.
            if (!timeFilterOk &&
                zipFileStartTimeValue.Length > 0 &&
                parseFileDate(zipFileStartTimeValue, out startTime) &&
                parseFileDate(zipFileEndTimeValue, out endTime))
            {
                endTime = endTime.AddDays(1);
                startTime = startTime.ToLocalTime();
                endTime = endTime.ToLocalTime();

                dateTimePicker_startTime.Value = startTime;
                dateTimePicker_endTime.Value = endTime;

                checkBox_timeFilter.Enabled = true;
                timeFilterOk = true;
            }

            lock (paramEntries)
            {
                // The candidates list is filled only while it is empty and unzip is still running;
                // doing so also enables the list and Export buttons.
                if (paramEntries.Count > 0 &&
                    listView_exports.Items.Count == 0 &&
                    !unzipCompleted)
                {
                    List<ListViewItem> lvis = new List<ListViewItem>();
                    
                    foreach (ImportEntry pe in paramEntries.Values)
                    {
                        if (pe.log.accessLevel <= dataLogger.accessLevel)
                        {
                            ListViewItem lvi =
                                new ListViewItem(pe.log.param);
                            lvi.SubItems.Add(pe.log.description);
                            lvis.Add(lvi);
                        }
                    }

                    listView_exports.Items.AddRange(lvis.ToArray());
                    listView_exports.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);

                    button_removeExp.Enabled = true;
                    button_removeAll.Enabled = true;
                    button_openList.Enabled = true;
                }

                if (numParamsImported > listView_imported.Items.Count)
                {
                    bool added = false;

                    // Progress counts excluded items plus imported entries against all entries.
                    // With 10 entries, 2 excluded and 3 imported, the bar shows 5 of 10.
                    int numExp = listView_excluded.Items.Count;

                    progressBar_filesCompleted.Maximum = paramEntries.Count;

                    listView_exports.BeginUpdate();
                    listView_imported.BeginUpdate();

                    foreach (ImportEntry pe in paramEntries.Values)
                    {
                        if (pe.imported)
                        {
                            numExp++;
                            if (pe.log.accessLevel <= dataLogger.accessLevel)
                            {
                                // A finished entry not yet keyed in the imported list is located
                                // in the candidates list by FindItemWithText, which matches the
                                // first item whose text begins with the name, and moved across. If
                                // the imported list already has that key, the excluded list is
                                // searched instead.
                                if (!listView_imported.Items.ContainsKey(pe.log.param))
                                {
                                    ListViewItem lvi =
                                        listView_exports.FindItemWithText(
                                            pe.log.param);
                                    if (lvi != null)
                                    {
                                        listView_exports.Items.Remove(lvi);

                                        listView_imported.Items.Add(lvi);

                                        added = true;
                                    }
                                }
                                else if (!listView_excluded.Items.ContainsKey(pe.log.param))
                                {
                                    ListViewItem lvi =
                                        listView_excluded.FindItemWithText(
                                            pe.log.param);
                                    if (lvi != null)
                                    {
                                        listView_excluded.Items.Remove(lvi);

                                        listView_imported.Items.Add(lvi);

                                        added = true;
                                    }
                                }
                            }
                        }
                    }

                    listView_exports.EndUpdate();
                    listView_imported.EndUpdate();

                    progressBar_filesCompleted.Value = numExp;

                    if (added)
                    {
                        listView_imported.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the selected candidates to the excluded list and marks them hidden, so the list an
        /// item sits in and its hidden flag stay in step.
        /// </summary>
        private void button_excludeSelected_Click(object sender, EventArgs e)
        {
            lock (paramEntries)
            {
                listView_exports.BeginUpdate();

                listView_excluded.BeginUpdate();

                foreach (ListViewItem lvi in listView_exports.SelectedItems)
                {
                    listView_exports.Items.Remove(lvi);

                    listView_excluded.Items.Add(lvi);
                    paramEntries[lvi.Text].hidden = true;
                }

                listView_exports.EndUpdate();

                listView_excluded.EndUpdate();
            }

            listView_excluded.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        /// <summary>
        /// Moves every candidate to the excluded list; button_open_Click relies on this to start
        /// from an all-excluded state.
        /// </summary>
        private void button_excludeAll_Click(object sender, EventArgs e)
        {
            lock (paramEntries)
            {
                listView_exports.BeginUpdate();

                listView_excluded.BeginUpdate();

                foreach (ListViewItem lvi in listView_exports.Items)
                {
                    listView_exports.Items.Remove(lvi);

                    listView_excluded.Items.Add(lvi);
                    paramEntries[lvi.Text].hidden = true;
                }

                listView_exports.EndUpdate();

                listView_excluded.EndUpdate();
            }

            listView_excluded.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        /// <summary>
        /// Moves the selected excluded items back to the candidates list and clears their hidden
        /// flag.
        /// </summary>
        private void button_exportSelected_Click(object sender, EventArgs e)
        {
            lock (paramEntries)
            {
                listView_exports.BeginUpdate();

                listView_excluded.BeginUpdate();

                foreach (ListViewItem lvi in listView_excluded.SelectedItems)
                {
                    listView_excluded.Items.Remove(lvi);

                    listView_exports.Items.Add(lvi);
                    paramEntries[lvi.Text].hidden = false;
                }

                listView_exports.EndUpdate();

                listView_excluded.EndUpdate();
            }
        }

        private void button_exportAll_Click(object sender, EventArgs e)
        {
            lock (paramEntries)
            {
                listView_exports.BeginUpdate();

                listView_excluded.BeginUpdate();

                foreach (ListViewItem lvi in listView_excluded.Items)
                {
                    listView_excluded.Items.Remove(lvi);

                    listView_exports.Items.Add(lvi);
                    paramEntries[lvi.Text].hidden = false;
                }

                listView_exports.EndUpdate();

                listView_excluded.EndUpdate();
            }
        }

        private void listView_exports_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            button_excludeSelected_Click(sender, e);
        }

        private void listView_excluded_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            button_exportSelected_Click(sender, e);
        }

        /// <summary>
        /// Writes the candidate names as "LOG = &lt;name&gt;" lines between [IMPORTS] and
        /// [/IMPORTS], and remembers the folder in the LastDirectory registry value. An empty list
        /// is refused with an error.
        /// </summary>
        private void button_save_Click(object sender, EventArgs e)
        {
            if (listView_exports.Items.Count > 0)
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.FileName = "BaseImportParamList";
                dialog.CheckFileExists = false;

                string dir = (string)Microsoft.Win32.Registry.GetValue(
                @"HKEY_CURRENT_USER\SOFTWARE\BaseImportExport",
                "LastDirectory", "");
                if (dir != "")
                {
                    dialog.InitialDirectory = dir;
                }

                dialog.Filter = "Base Parameter List Files (*.xpl)|*.xpl";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        StreamWriter sw = new StreamWriter(dialog.FileName);
                        sw.WriteLine("[IMPORTS]");
                        foreach (ListViewItem lvi in listView_exports.Items)
                        {
                            sw.WriteLine("LOG = " + lvi.Text);
                        }
                        sw.WriteLine("[/IMPORTS]");
                        sw.Close();
                        sw.Dispose();

                        Microsoft.Win32.Registry.SetValue(
                            @"HKEY_CURRENT_USER\SOFTWARE\BaseImportExport",
                            "LastDirectory", Path.GetDirectoryName(dialog.FileName));
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, "There was problem writing the file:\n" + ex.ToString(),
                            "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else
            {
                MessageBox.Show(this, "The parameter list you are trying to save is empty!",
                            "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Loads a list saved by button_save_Click: excludes everything, then selects the names
        /// found in the file and moves them back to the candidates list.
        /// </summary>
        private void button_open_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.CheckFileExists = true;

            string dir = (string)Microsoft.Win32.Registry.GetValue(
                @"HKEY_CURRENT_USER\SOFTWARE\BaseImportExport",
                "LastDirectory", "");
            if (dir != "")
            {
                dialog.InitialDirectory = dir;
            }

            dialog.Filter = "Base Parameter List Files (*.xpl)|*.xpl";
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    button_excludeAll_Click(null, null);

                    // Clearing the filter rebuilds both lists from the hidden flags, so after
                    // excluding everything all items end up in the sorted excluded list.
                    textBox_filter.Text = "";
                    listView_excluded.SelectedItems.Clear();

                    StreamReader sr = new StreamReader(dialog.FileName);
                    while (!sr.EndOfStream)
                    {
                        string str = sr.ReadLine();

                        if (str == "[IMPORTS]")
                        {
                            str = sr.ReadLine();
                            // An empty trim-character array makes TrimStart remove leading white
                            // space.
                            str = str.TrimStart(new char[] { });
                            if (str.StartsWith("LOG = ")) str = str.Substring("LOG = ".Length);

                            int i = 0;
                            // Merge walk: the index only moves forward through the
                            // ascending-sorted excluded list, so names in the file must be in the
                            // same order; a name that sorts earlier than one already passed is not
                            // selected.
                            while (str != "[/IMPORTS]" && !sr.EndOfStream &&
                                i < listView_excluded.Items.Count)
                            {
                                while (i < listView_excluded.Items.Count && listView_excluded.Items[i].Text.CompareTo(str) < 0)
                                    i++;

                                if (i < listView_excluded.Items.Count && listView_excluded.Items[i].Text == str)
                                    listView_excluded.SelectItem(i);

                                str = sr.ReadLine();
                                str = str.TrimStart(new char[] { });
                                if (str.StartsWith("LOG = ")) str = str.Substring("LOG = ".Length);
                            }

                            button_exportSelected_Click(null, null);
                        }
                    }
                    sr.Close();
                    sr.Dispose();

                    Microsoft.Win32.Registry.SetValue(
                        @"HKEY_CURRENT_USER\SOFTWARE\BaseImportExport",
                        "LastDirectory", Path.GetDirectoryName(dialog.FileName));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "There was problem opening the file:\n" + ex.ToString(),
                        "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Append mode and the time filter are mutually exclusive; checking one unchecks the other.
        /// </summary>
        private void checkBox_append_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_append.Checked)
            {
                checkBox_timeFilter.Checked = false;
            }
        }

        /// <summary>
        /// Shows only the login tab of the settings form, then rebuilds the lists because a new
        /// login may change the access level used to show entries.
        /// </summary>
        private void button_passwd_Click(object sender, EventArgs e)
        {
            SettingsForm sform = new SettingsForm(baseGuiForm);
            sform.ShowLoginTabOnly();

            sform.Icon = this.Icon;
            sform.StartPosition = FormStartPosition.Manual;
            sform.Location = new Point(this.Left+20, this.Top+20);
            sform.ShowDialog(this);
            filter_TextChanged(null, null);
        }

        /// <summary>
        /// Picks the separate database file; cancelling keeps the previous name, and unchecking the
        /// box does not restore the default.
        /// </summary>
        private void checkBox_importOld_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_importOld.Checked)
            {
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.CheckFileExists = false;
                dialog.Filter = "Embedded Database File (*.sdf)|*.sdf";
                dialog.InitialDirectory = Path.GetDirectoryName(exportFileName);
                dialog.FileName = Path.GetFileName(exportFileName);
                dialog.RestoreDirectory = true;

                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    exportFileName = dialog.FileName;
                }
            }
        }

        private void checkBox_timeFilter_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_timeFilter.Checked)
            {
                checkBox_append.Checked = false;
            }

            dateTimePicker_startTime.Enabled = checkBox_timeFilter.Checked;
            dateTimePicker_endTime.Enabled = checkBox_timeFilter.Checked;

            label_startTime.Enabled = checkBox_timeFilter.Checked;
            label_endTime.Enabled = checkBox_timeFilter.Checked;
        }

        /// <summary>
        /// Reads the binary INFO.sys layout: a UInt16 version, a UInt32 if the version is at least
        /// 6, then a UInt16 attribute count. Each attribute is a length-prefixed name and a type
        /// byte: 1 means a length-prefixed string, 2 an Int32, 3 a Single and 4 an Int64. Only
        /// version 6 is parsed, and an unknown type stops parsing.
        /// </summary>
        private int readInfoSysFileForSystemID(string fileName)
        {
            int systemID = -1;

            try
            {
                FileStream fStream = new FileStream(fileName, FileMode.Open);
                BinaryReader bReader = new BinaryReader(fStream);

                ushort vers = bReader.ReadUInt16();
                bool proceed = (vers == 6);
                if (vers >= 6)
                {
                    bReader.ReadUInt32();
                }

                ushort numAttribs = bReader.ReadUInt16();
                ushort z = 0;

                string prodStr = "";
                int productID = 0;
                int prodCode = 0;
                bool isAviaNX355 = false;
                bool isMonaco = false;

                while (proceed && z < numAttribs)
                {
                    byte len = bReader.ReadByte();
                    string str = new string(bReader.ReadChars(len));
                    byte type = bReader.ReadByte();

                    switch (type)
                    {
                        case 1:
                            len = bReader.ReadByte();
                            string str2 = new string(bReader.ReadChars(len));
                            if (str == "SerialNumber")
                            {
                                prodStr = str2;
                            }
                            break;
                        case 2:
                            int val = bReader.ReadInt32();
                            if (str == "ProductID")
                            {
                                productID = val;
                            }
                            else if (str == "ProductCode")
                            {
                                prodCode = val;
                            }
                            else if (str == "Advanced")
                            {
                                // Any Int32 attribute named Advanced marks the second product
                                // family, whatever its value.
                                isMonaco = true;
                            }
                            break;
                        case 4:
                            bReader.ReadInt64();
                            break;
                        case 3:
                            bReader.ReadSingle();
                            if (str == "LaserType")
                            {
                                // Any Single attribute named LaserType marks the first product
                                // family, whatever its value.
                                isAviaNX355 = true;
                            }
                            break;
                        default:
                            proceed = false;
                            break;
                    }

                    z++;
                }
                bReader.Close();
                fStream.Close();
                fStream.Dispose();

                SqlCeWrapper.Products checkProduct = SqlCeWrapper.Products.Null;

                // A product is chosen only when parsing finished cleanly and a serial number was
                // read; for the first family only the listed ProductCode and ProductID pairs map
                // to a product. Otherwise -1 is returned.
                if (proceed && prodStr != "")
                {
                    if (isAviaNX355)
                    {
                        if (prodCode == 355)
                        {
                            if (productID == 55)
                            {
                                checkProduct = SqlCeWrapper.Products.AviaNX355_55;
                            }
                            else if (productID == 40)
                            {
                                checkProduct = SqlCeWrapper.Products.AviaNX355_40;
                            }
                            else if (productID == 30)
                            {
                                checkProduct = SqlCeWrapper.Products.AviaNX355_30;
                            }
                            else if (productID == 25)
                            {
                                checkProduct = SqlCeWrapper.Products.AviaNX355_25;
                            }
                            else if (productID == 20)
                            {
                                checkProduct = SqlCeWrapper.Products.AviaNX355_20;
                            }
                        }
                        else if (prodCode == 532)
                        {
                            if (productID == 85)
                            {
                                checkProduct = SqlCeWrapper.Products.AviaNX532_85;
                            }
                            else if (productID == 65)
                            {
                                checkProduct = SqlCeWrapper.Products.AviaNX532_65;
                            }
                            else if (productID == 45)
                            {
                                checkProduct = SqlCeWrapper.Products.AviaNX532_45;
                            }
                            else if (productID == 35)
                            {
                                checkProduct = SqlCeWrapper.Products.AviaNX532_36;
                            }
                        }
                    }
                    else if (isMonaco)
                    {
                        checkProduct = SqlCeWrapper.Products.Monaco;
                    }

                    if (checkProduct != SqlCeWrapper.Products.Null)
                    {
                        systemID = dataLogger.sqlCe.GetSystem(checkProduct, prodStr);
                    }
                }
            }
            catch (EndOfStreamException)
            {
            }
            catch (IOException)
            {
                systemID = -1;
            }

            return systemID;
        }

        /// <summary>
        /// A missing file yields an empty map rather than an error.
        /// </summary>
        private Dictionary<int, string> loadTimeRegionsFile(string fileName)
        {
            if (File.Exists(fileName))
            {
                StreamReader sr = new StreamReader(fileName);
                string str = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();

                return EmbeddedDataLogger.ParseParamNames(str);
            }
            return new Dictionary<int, string>();
        }

        /// <summary>
        /// Reads the whole Start.gz entry as text and parses it with the logger's ParseHelpList.
        /// </summary>
        private List<LogData> loadStartFile(string fileName)
        {
            StreamReader sr = new StreamReader(fileName);
            string str = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();

            return dataLogger.ParseHelpList(str);
        }

        /// <summary>
        /// Delegate types used to re-invoke the parameterless methods above on the UI thread.
        /// </summary>
        private delegate void CloseInvoker();

        private delegate void RefreshInvoker();

        private delegate void ErrorInvoker();

        private delegate void PasswordInvoker();
    }
}
