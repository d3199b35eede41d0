/*
 * Lets the user write a blog entry for the current data logger and post it. The entry has a
 * subject, an optional reply-to number, a rich-text body in the TX Text Control and a list of
 * attached files. Files reach the attachment list through the file dialog, drag and drop, or an
 * Excel export of the main form's details list. Each list item keeps the file's full path in its
 * Tag. Post validates the form, saves the body and its images to a folder named from the serial
 * number and the UTC post time, and rewrites the RTF. It then copies the attachments into that
 * folder, tries to enqueue the blog through AzureSyncService, and always records it locally
 * through sqlCe.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DraveLia;
using TXTextControl;            // Table
using Excel = Microsoft.Office.Interop.Excel;			// To export data to Excel

namespace BaseGui {
  public partial class BlogForm : GuiChildForm {
    /// <summary>
    /// Holds one icon per file extension, keyed by the extension without its dot. List items refer
    /// to these icons by index, and removing an attachment never removes its icon.
    /// </summary>
    private ImageList attachmentImageList = new ImageList();

    /// <summary>
    /// Post sets this to false at its start and to true only after EnqueueRecord returns without
    /// throwing, so callers can read the outcome after Post.
    /// </summary>
    public bool posted;
    /// <summary>
    /// When true, Post asks for confirmation for each attachment larger than 2 MiB. Files over 1
    /// GiB are rejected whatever this is set to.
    /// </summary>
    public bool warnAboutLargeAttachments = true;

    /// <summary>
    /// InitializeComponent creates the TX Text Control, so a missing or unloadable control assembly
    /// shows up here as FileNotFoundException or BadImageFormatException. Both are reported to the
    /// user and rethrown as TxControlException, which stops the form from being built.
    /// </summary>
    public BlogForm(BaseGuiForm baseGuiForm)
      : base(baseGuiForm) {
      try {
        InitializeComponent();
        Text = "Blog for " + baseGuiForm.dataLogger.productDescription + " " +
            baseGuiForm.dataLogger.serialNumber;
        string userName = Environment.UserDomainName + @"\" + Environment.UserName;
        fromCombo.Items.Add(userName);
        fromCombo.Text = userName;

        textControl1.Text = ""; // To make sure that the document is valid rich-text
        attachmentImageList.ImageSize = new Size(32, 32);
        attachmentImageList.ColorDepth = ColorDepth.Depth24Bit;
      } catch (FileNotFoundException) {
        MessageBox.Show(
            "Error opening TXTextControl.Windows.Forms.dll. Please check your installation.",
            "Fail", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        Close();                                                    // Without this nasty errors
        throw new TxControlException();                             // Don't carry on generating the form
      } catch (BadImageFormatException) {
        MessageBox.Show(
            "Error opening TXTextControl.Windows.Forms.dll. Please check your installation.",
            "Fail", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        Close();                                                    // Without this nasty errors
        throw new TxControlException();                             // Don't carry on generating the form
      }
      // This must not be set in the designer because the constructor uses it
      attachmentsListView.LargeImageList = attachmentImageList;
    }

    /// <summary>
    /// Empties every input, including tables and images in the body, but leaves the icon cache
    /// alone. Post calls this before closing, so FormClosing then sees nothing to lose and does not
    /// prompt.
    /// </summary>
    public void Clear() {
      replyTextBox.Text = "";
      subjectTextBox.Text = "";
      textControl1.Tables.Clear();
      textControl1.Images.Clear();
      textControl1.Text = "";
      attachmentsListView.Items.Clear();
    }

    /// <summary>
    /// Builds a table with one row per list item plus a header row, and as many columns as the list
    /// view, under the fixed id 10. It then fetches the table back by that id to fill it. For
    /// example, 3 items in 2 columns give a 4 by 2 table.
    /// </summary>
    public void AddTable(ListView listView) {
      int tableId = 10;
      bool b = textControl1.Tables.Add(listView.Items.Count + 1, listView.Columns.Count, tableId);
      // The header (top, column) row is 1.  The columns numbers start with 1.
      Table table = textControl1.Tables.GetItem(tableId);
      int i;
      // Column headers go into row 1. Cell indexes are 1-based, so list column i lands in table
      // column i + 1.
      for (i = 0; i < listView.Columns.Count; i++) {
        table.Cells.GetItem(1, i + 1).Text = listView.Columns[i].Text;
      }
      table.Rows.GetItem(1).IsHeader = true;

      // Item j goes into row j + 2, just below the header. SubItems index 0 is the item's own
      // text, so it fills the first column; with 3 items, item 0 fills row 2 and item 2 fills row
      // 4.
      for (int j = 0; j < listView.Items.Count; j++) {
        ListViewItem lvi = listView.Items[j];
        for (i = 0; i < lvi.SubItems.Count; i++) {
          table.Cells.GetItem(j + 2, i + 1).Text = lvi.SubItems[i].Text;
        }
      }
    }

    private void addImageToolStripMenuItem_Click(object sender, EventArgs e) {
      textControl1.Images.Add();
    }

    private void addTableToolStripMenuItem_Click(object sender, EventArgs e) {
      textControl1.Tables.Add();
    }

    /// <summary>
    /// Starts Excel over COM; if creation throws for any reason, the user sees the not-installed
    /// message and nothing else happens. Otherwise the main form's details list is copied to the
    /// clipboard, pasted at the first cell and autofitted. The workbook is saved as .xlsx and
    /// attached to this blog.
    /// </summary>
    private void exportToXlsMenuItem_Click(object sender, EventArgs e) {
      // Create a new Excel workbook
      Excel.Application excel = null;
      try {
        excel = new Excel.Application();
      } catch (Exception) {
        MessageBox.Show(this, "Open Office Excel 2007 is not installed. Blogging to Excel failed.",
            "Blog Excel Attachment Error",
            MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      if (excel != null) {
        try {
          Excel.Workbook workbook = excel.Workbooks.Add(Excel.XlWBATemplate.xlWBATWorksheet);
          // Excel's COM collections are 1-based, so index 1 is the single sheet of the new
          // workbook.
          Excel.Worksheet worksheet = (Excel.Worksheet)workbook.Worksheets[1]; // The worksheet
          worksheet.Name = "Data Details";           // Call the worksheet

          // Copy the ListView to the clipboard
          baseGuiForm.detailsListView.CopyToClipboard();
          // Paste into the worksheet
          worksheet.Paste(worksheet.Cells[1, 1], false);

          Clipboard.Clear();                          // Empty the clipboard

          worksheet.Columns.AutoFit();

          // CreateDirectory does nothing if the folder already exists, so repeated exports share
          // it.
          string tempDirectory = Path.GetTempPath() + @"BaseStation800\";
          Directory.CreateDirectory(tempDirectory);
          DateTime now = DateTime.Now;
          // The name carries the serial number and the local time to the minute, e.g.
          // DataLogger_<serial>_yyyyMMdd_HHmm.xlsx. AddAttachment skips names already in the list,
          // so two exports within the same minute give only one list entry.
          string fileName = tempDirectory + "DataLogger_" +
              baseGuiForm.dataLogger.serialNumber + "_" + now.ToString("yyyyMMdd_HHmm") + ".xlsx";

          workbook.SaveAs(fileName, Excel.XlFileFormat.xlOpenXMLWorkbook, null, null, null,
              null, Excel.XlSaveAsAccessMode.xlNoChange, null, null, null, null, null);

          // Add the file to the end of the attachments
          AddAttachment(fileName);
          // Closes the workbook with SaveChanges false, because the file was already written by
          // SaveAs.
          workbook.Close(false, null, null);
        } catch (System.Runtime.InteropServices.COMException exc) {
          // The COM exception's message text is searched for this code to choose which message the
          // user sees.
          if (exc.Message.Contains("0x800A03EC")) {           // Compatibility checker message
            MessageBox.Show(this,
                "Unable to export attachment to Excel. Check blog window for attached file.",
                "Blog Excel Attachment Error",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
          } else {
            MessageBox.Show(this, "Error exporting attachment to Excel. " + exc.Message,
                "Blog Excel Attachment Error",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
        }
      }
    }

    /// <summary>
    /// The Send button posts interactively and closes the form afterwards, using Post's defaults
    /// for the other arguments.
    /// </summary>
    private void sendButton_Click(object sender, EventArgs e) {
      Post(true);
    }

    // Posts the blog.  Returns true if the blog reached the server.
    // If interactive is true then the user is told the outcome and may try
    // again after a failure.  Otherwise only one attempt is made.
    // If cacheAndPostLater is true no attempt is made to post; the blog is
    // only saved locally.  If closeAfterPost is true the form will close.
    public bool Post(bool interactive = false, bool cacheAndPostLater = false,
        bool closeAfterPost = true) {
      // Resetting here means a form that fails validation makes Post return false.
      posted = false;              // Record whether we actually succeeded
      if (ValidateForm()) {               // Check that things are reasonable
        AzureSyncService dh = new AzureSyncService();

        // Rebuilding the value from its fields drops any ticks below one millisecond. The same
        // truncated time is then used for the folder name, the enqueued record and the local
        // record.
        DateTime dateTime = DateTime.UtcNow; // Date blog posted
        // The time elements don't get saved for sqlCe
        int year = dateTime.Year;
        int month = dateTime.Month;
        int day = dateTime.Day;
        int hour = dateTime.Hour;
        int minute = dateTime.Minute;
        int second = dateTime.Second;
        int millisecond = dateTime.Millisecond;
        dateTime = new DateTime(year, month, day, hour, minute, second, millisecond,
            DateTimeKind.Utc);

        // The top level folder for the blog
        string saveFolder = dh.ToSlug(baseGuiForm.dataLogger.serialNumber) +
            @"\" + dh.ToInvertedTicks(dateTime);
        // saveFolder is a relative path that is written into the RTF image links and attachment
        // objects. saveFullPath, under the main form's path, is used for all file operations.
        string saveFullPath = baseGuiForm.path + @"\" + saveFolder;
        Directory.CreateDirectory(saveFullPath);

        // Save the images, tables and text of the blog
        SaveSettings ss = new SaveSettings();
        // With this setting the images are written as separate files in the blog folder and
        // referenced from the RTF, rather than embedded in it.
        ss.ImageSaveMode = ImageSaveMode.SaveAsFileReference; // save images to separate directory
        ss.ImageSavePath = saveFullPath;

        // The body is saved as RTF to a file named log, with no extension, and then read back as
        // plain text for rewriting.
        textControl1.Save(saveFullPath + "\\log", StreamType.RichTextFormat, ss);

        StreamReader streamReader = new StreamReader(saveFullPath + "\\log");
        string txt = streamReader.ReadToEnd();
        streamReader.Close();
        streamReader.Dispose();
        // Splitting on backslash with empty entries removed gives one element per control word,
        // without its backslash. For example, {\rtf1\ansi gives "{", "rtf1" and "ansi".
        string[] subs = txt.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
        StringBuilder updatedRtf = new StringBuilder();
        int o;
        // Skips every element before the first one starting with rtf1. If there is none, o ends at
        // the array length, the loop below does nothing and the rewritten text is empty.
        for (o = 0;
            (o < subs.GetLength(0)) && !subs[o].StartsWith("rtf1");
            o++)
          ;                                               // Skip to the rtf marker
        bool inParagraph = false;
        bool inImage = false;
        // Rewriting stops at the first element that starts with "line", and everything from there
        // on is left out of the result.
        for (;
            (o < subs.GetLength(0)) && !subs[o].StartsWith("line");
            o++) {
          string s = subs[o];
          // A paragraph might be a complex selection of characters in different
          // colours and font sizes.

          if (s.Contains("par"))                        // Paragraph marker
            inParagraph = true;                         // Start of paragraph
          else if (s.Contains("pard"))                  // Additional paragraph marker
            inParagraph = false;                        // End of paragraph

          // Blog images have to be saved in a folder that follows the blog
          if (s.Contains("pict\\")) {                   // Image marker
            int fileStart = s.IndexOf(@"\pict\");
            int fileEnd = s.IndexOf('"', fileStart + 10);
            string tableLine = s.Substring(fileStart, fileEnd - fileStart + 2);
            tableLine = tableLine.Replace('/', '\\');
            string nameSource = tableLine.Substring(18).TrimEnd().TrimEnd(new char[] { '"' });
            string[] en = nameSource.Split(new char[] { '\\' });
            string nameDestination = en[en.GetLength(0) - 1];
            tableLine = nameDestination + s.Substring(fileEnd);
            if (!File.Exists(saveFullPath + "\\" + nameDestination))
              File.Copy(nameSource, saveFullPath + "\\" + nameDestination);
            int name2 = tableLine.IndexOf(@"Width\twunit2");// Delete unsupported "Width" line
            if (name2 >= 0) {
              int name3 = tableLine.IndexOf('"', name2 + 8);
              if (name3 > name2)
                tableLine = tableLine.Remove(name2, name3 - name2 + 2);
            }
            updatedRtf.Append(s.Substring(0, fileStart));
            updatedRtf.Append(@"file:///");
            updatedRtf.Append(saveFolder);
            updatedRtf.Append(@"\");
            updatedRtf.Append(tableLine);
          } else if (s.Contains("intbl")) {             // Table marker
            // An element naming intbl is written out as a tab, and inImage stays set until an
            // element containing "cell" is reached.
            s = @"\tab ";
            updatedRtf.Append(s);
            inImage = true;
          } else if (s.Contains(@"cell")) {            // End of table marker
            updatedRtf.Append(s);
            inImage = false;
          } else if (s.Contains(@"\trow")) { // End of Row marker
            if (inParagraph)
              s = @"\line ";                            // Within paragraph so no tab
            else
              s = @"\par ";                             // Last cell, put a second \par in
            updatedRtf.Append(s);
          } else if (s.Contains(@"")) { // break marker.
            s = @"\line ";
            updatedRtf.Append(s);
          } else if (inParagraph && s.Contains(@"\pict\")) { // Not an instruction but an image start
            s = s.Replace(@"\pict\", @"\pict");
            updatedRtf.Append(s);
          } else if (inImage) { // Image height or width instruction
            int posw2 = s.IndexOf(@"pngblip");
            if (posw2 >= 0) {
              int posw3 = s.IndexOf('"', posw2 + 8);
              if (posw3 > posw2)
                s = s.Remove(posw2, posw3 - posw2 + 1);
            }
            posw2 = s.IndexOf(@"Height\thunit2");
            if (posw2 >= 0) {
              int posw3 = s.IndexOf('"', posw2 + 8);
              if (posw3 > posw2)
                s = s.Remove(posw2, posw3 - posw2 + 1);
            }
            posw2 = s.IndexOf(@"Height\thunit2");    // Could have had two lines
            if (posw2 >= 0) {
              int posw3 = s.IndexOf('"', posw2 + 8);
              if (posw3 > posw2)
                s = s.Remove(posw2, posw3 - posw2 + 1);
            }
            updatedRtf.Append(s);
          } else {
            updatedRtf.Append(s);
          }
        }
        txt = updatedRtf.ToString();
        // String.Replace changes every "rtf1" in the text, not only the one in the header.
        txt = txt.Replace("rtf1", "rtf"); // In the header
        // Turns a tab, two spaces and \par into \par, a line break and two spaces. That sequence
        // is the marker the attachment objects are inserted at further down.
        txt = txt.Replace("\x0009  \\par", "\\par\r\n  "); // End

        // The limit is checked on the rewritten body before any attachment objects are added to
        // it.
        if (txt.Length > 32768) {         // DataStorageTable field size
          MessageBox.Show(
              this,
              "Sorry, the content of the blog is too big. Please paste it into a .Doc file and insert the file as an attachment.",
              "Posting Blog",
              MessageBoxButtons.OK,
              MessageBoxIcon.Hand);
          return posted;
        }
        StringBuilder sb = new StringBuilder();
        foreach (ListViewItem lvi in attachmentsListView.Items) {
          // The Tag holds the full source path that AddAttachment stored; the item Text is only
          // the file name.
          string sourcePath = (string)lvi.Tag;

          // Warn about large files
          FileInfo fileInfo = new FileInfo(sourcePath);
          Int64 fileBytes = fileInfo.Length;
          // 1073741824 bytes is 1 GiB. Post returns at the first such file, and any attachments
          // already copied stay in the blog folder.
          if (fileBytes > 1073741824) {
            MessageBox.Show(this,
                "Adding " + lvi.Text + " to a blog failed. Sorry, blob is too big.",
                "Posting Blog",
                MessageBoxButtons.OK,
                MessageBoxIcon.Hand);
            return posted;
          }
          if (warnAboutLargeAttachments) {
            // 2097152 bytes is 2 MiB. Choosing Cancel for any one file abandons the whole post,
            // not just that file.
            if ((fileBytes > 2097152) &&
                (MessageBox.Show(this,
                    "Adding " + lvi.Text + " to a blog so it can be uploaded by modem may be slow.",
                    "Posting Blog",
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Hand) == DialogResult.Cancel)) {
              return posted;
            }
          }

          // The copy is named after the list text. AddAttachment keeps list names distinct, so no
          // two attachments target the same destination.
          File.Copy(sourcePath, saveFullPath + "\\" + lvi.Text);

          sb.Append(@"{\object\objemb{\*\objclass " + saveFolder + @"\" + lvi.Text + @"}{\*\objdata " +
              lvi.Text + @"\par}");
        }
        // The marker is appended after the objects, so each replacement puts the objects before
        // the marker and keeps the marker itself. String.Replace does this at each place the
        // marker occurs.
        if (sb.Length > 0) {
          sb.Append("\\par\r\n  ");
          txt = txt.Replace("\\par\r\n  ", sb.ToString());
        }

        // Loop for trying to post
        bool tryAgain = (!cacheAndPostLater) && DataLogger.connectedToIntranet;
        // Only storage, web and socket exceptions count as a failed attempt; any other exception
        // leaves Post.
        while (!posted && tryAgain) {
          try {
            dh.EnqueueRecord(baseGuiForm.dataLogger.productID, baseGuiForm.dataLogger.serialNumber,
              dateTime, fromCombo.Text, subjectTextBox.Text, replyTextBox.Text,
              txt, saveFullPath);
            posted = true;
          } catch (Microsoft.WindowsAzure.StorageClient.StorageClientException) {
          } catch (System.Net.WebException) {
          } catch (System.Net.Sockets.SocketException) {
          }

          // Interactive posting reports success or asks whether to retry, and loops until the post
          // succeeds or the user declines. Non-interactive posting makes a single attempt.
          if (interactive) {
            if (posted)
              MessageBox.Show(this, "Posted blog to server.", "Posted Blog", MessageBoxButtons.OK,
                  MessageBoxIcon.Information);
            else if (MessageBox.Show(this,
                "Failed to post blog to internet. Try again?", "Posted Blog",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
              tryAgain = false;                           // Don't keep trying to reconnect
          } else
            tryAgain = false;
        }
        // Save blog to local database - always
        baseGuiForm.dataLogger.sqlCe.PostAzureBlog(baseGuiForm.dataLogger.systemID,
            dateTime, posted, fromCombo.Text, subjectTextBox.Text, replyTextBox.Text,
            txt, saveFullPath);

        // Runs after the local record is written, because that write reads the From, subject and
        // reply fields.
        Clear();
        if (closeAfterPost) {
          // The sync flag is set only on the closing path; with closeAfterPost false, a failed
          // post leaves it untouched.
          if (!posted)
            baseGuiForm.dataLogger.syncBlogNow = true;      // Sync next time connected to network
          Close();
        }
      }
      return posted;
    }

    /// <summary>
    /// Checks run in order and each is guarded by OK, so only the first failing check shows a
    /// message. A reply number such as "42" passes, while "4a2" is rejected.
    /// </summary>
    private bool ValidateForm() {
      bool OK = true;
      if (OK && subjectTextBox.Text == "" && replyTextBox.Text == "") {
        OK = false;
        MessageBox.Show(this, "Please enter a subject or a reply number.", "Not Valid",
            MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      int personalNumber;
      if (OK && replyTextBox.Text != "" && !Int32.TryParse(replyTextBox.Text, out personalNumber)) {
        OK = false;
        MessageBox.Show(this, "The reply number must be a number.", "Not Valid",
            MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      if (OK && (textControl1.Text == "") && textControl1.Images.Count > 0 &&
          attachmentsListView.Items.Count > 0) {
        OK = false;
        MessageBox.Show(this, "Please add something to blog!", "Not Valid",
            MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      return OK;
    }

    /// <summary>
    /// Prompts only when there is a subject, body text or an attachment, so a filled-in reply
    /// number alone closes silently. Choosing Cancel in the prompt keeps the form open.
    /// </summary>
    private void BlogForm_FormClosing(object sender, FormClosingEventArgs e) {
      if ((subjectTextBox.Text != "") || (textControl1.Text != "") ||
          (attachmentsListView.Items.Count > 0)) {
        if (MessageBox.Show(this, "Abort writing this blog?", "Blog Form Closing", MessageBoxButtons.OKCancel,
            MessageBoxIcon.Question) == DialogResult.Cancel) {
          e.Cancel = true;
        }
      }
    }

    /// <summary>
    /// The designer also makes this the form's CancelButton, so pressing Escape takes this path
    /// too.
    /// </summary>
    private void cancelButton_Click(object sender, EventArgs e) {
      Close();
    }

    /// <summary>
    /// Opens a knowledge-base web page in the default handler, passing the product ID and serial
    /// number in the query string.
    /// </summary>
    private void knowledgeBaseButton_Click(object sender, EventArgs e) {
      System.Diagnostics.Process.Start("http://www.synthesis.co.uk/support/KB/ShowArticle.asp?QA=90&Q=" +
          baseGuiForm.dataLogger.productID + "&S=" + baseGuiForm.dataLogger.serialNumber);
    }

    /// <summary>
    /// Multiselect lets one dialog add several files, and each goes through the duplicate check in
    /// AddAttachment.
    /// </summary>
    private void addAttachmentButton_Click(object sender, EventArgs e) {
      OpenFileDialog openFileDialog = new OpenFileDialog();
      openFileDialog.Multiselect = true;
      if (openFileDialog.ShowDialog() == DialogResult.OK) {
        AddAttachments(openFileDialog.FileNames);
      }
    }

    // Add multiple attachments
    public void AddAttachments(string[] fileNames) {
      foreach (string fileName in fileNames) {
        AddAttachment(fileName);
      }
    }

    // Add a single attachment
    public void AddAttachment(string fileName) {
      // For C:\data\Report.pdf, extension is "pdf" and text is "Report.pdf". Duplicates are
      // matched on the file name alone, so a file of the same name from another folder is silently
      // skipped.
      string extension = Path.GetExtension(fileName).TrimStart(new char[] { '.' });
      string text = Path.GetFileName(fileName);
      // Don't add the same file name twice
      bool already = false;
      for (int i = 0; i < attachmentsListView.Items.Count; i++)
        if (attachmentsListView.Items[i].Text == text) {
          already = true;
          break;
        }
      if (!already) {
        // The first file with a given extension supplies the icon that all later files with that
        // extension share.
        if (!attachmentImageList.Images.Keys.Contains(extension))
          attachmentImageList.Images.Add(extension, Icon.ExtractAssociatedIcon(fileName));
        int imageIndex = attachmentImageList.Images.Keys.IndexOf(extension);
        ListViewItem listViewItem = new ListViewItem();
        listViewItem.Text = text;
        listViewItem.ImageIndex = imageIndex;
        listViewItem.Tag = fileName;
        attachmentsListView.Items.Add(listViewItem);
      }
    }

    /// <summary>
    /// Removes items from the list only; their files and cached icons are left in place.
    /// </summary>
    private void removeAttachmentButton_Click(object sender, EventArgs e) {
      foreach (ListViewItem listViewItem in attachmentsListView.SelectedItems) {
        attachmentsListView.Items.Remove(listViewItem);
      }
    }

    /// <summary>
    /// Only file drops are accepted, and they are shown with the copy cursor.
    /// </summary>
    private void mainListView_DragEnter(object sender, DragEventArgs e) {
      if (e.Data.GetDataPresent(DataFormats.FileDrop))
        e.Effect = DragDropEffects.Copy;
      else
        e.Effect = DragDropEffects.None;
    }

    // When a drag-and-drop has completed, find the files from the data that was transfered
    // and pass them to AddAttachments.
    private void mainListView_DragDrop(object sender, DragEventArgs e) {
      // FileDrop data is an array of full paths, so it passes straight to AddAttachments.
      string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
      AddAttachments(files);
    }

    /// <summary>
    /// Opens each selected attachment with its default application, using the full path kept in the
    /// Tag.
    /// </summary>
    private void attachmentsListView_DoubleClick(object sender, EventArgs e) {
      foreach (object selectedItem in attachmentsListView.SelectedItems) {
        ListViewItem listViewItem = (ListViewItem)selectedItem;
        System.Diagnostics.Process.Start((string)listViewItem.Tag);
      }
    }
  }
}
