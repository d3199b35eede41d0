/*
 * Lets the user fetch a configuration from a web service, either by picking a listed snapshot or
 * by date. On load it opens a minimized WebServiceForm, subscribes to its responses and sends an
 * initial query. The first response fills the snapshot list, with download links kept at matching
 * indices. After that, the query button either downloads the selected snapshot into a temp
 * subfolder and polls the download state each second, or sends a date query whose response becomes
 * the dialog's result.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;

namespace BaseGui
{
	public partial class SnapshotCloudForm : Form
	{
		/// <summary>
		/// Holds the date-query response when the dialog closes with OK; it is null after a file
		/// download.
		/// </summary>
		public WebServiceForm.Response webServiceResponse;
		public string downloadedSnapshotName;
		public string downloadedFileName;
		private WebServiceForm webServiceForm;
		private WebServiceForm.ResponseDelegate webServiceResponseDelegate;
		private BaseGuiForm baseGuiForm;
		/// <summary>
		/// True until the first response arrives, which tells WebServiceResponse to fill the list
		/// rather than treat the reply as a date-query result.
		/// </summary>
		private bool listLoading;
		/// <summary>
		/// Each entry matches the combo box item at the same index, so SelectedIndex picks the
		/// link.
		/// </summary>
		readonly List<string> downloadFileLinks = new List<string>();

		public SnapshotCloudForm(BaseGuiForm baseGuiForm)
		{
			InitializeComponent();
			Font = baseGuiForm.Font;
			this.baseGuiForm = baseGuiForm;
			downloadSelectedButton.Text = "Query cloud";
			// The button stays disabled and the spinner shows until the initial list arrives.
			listLoading = true;
			downloadSelectedButton.Enabled = false;
			spinnerControl1.Visible = true;
		}

		private void OnLoad(object sender, EventArgs e)
		{
			webServiceForm = new WebServiceForm(Font)
			{
				StartPosition = FormStartPosition.Manual,
				Location = new System.Drawing.Point(Left + 20, Top + 20),
				WindowState = FormWindowState.Minimized,
				Icon = Icon
			};
			webServiceForm.Show();
			// The delegate is stored so the closing handler can unsubscribe the same instance.
			webServiceResponseDelegate = WebServiceResponse;
			webServiceForm.ResponseEvent += webServiceResponseDelegate;
			var queryString = StringLookup.dgf(156279) + ((int)baseGuiForm.dataLogger.productID).ToString() + StringLookup.dgf(156229) + baseGuiForm.dataLogger.serialNumber;
			webServiceForm.SendQuery(queryString);
		}

		private void WebServiceFormClosing(object sender, FormClosingEventArgs e)
		{
			// Unsubscribing before closing stops a late response from reaching this closed dialog.
			webServiceForm.ResponseEvent -= webServiceResponseDelegate;
			webServiceForm.Close();
		}

		private void QueryButtonClickEventHandler(object sender, EventArgs e)
		{
			if (queryCloudByDate.Checked)
			{
				spinnerControl1.Visible = true;
				downloadSelectedButton.Enabled = false;
				downloadSelectedButton.Text = "Querying...";
				var queryString = "admin=exampleadmin&ProductID=" + ((int)baseGuiForm.dataLogger.productID).ToString() + "&SerialNumber=" + baseGuiForm.dataLogger.serialNumber + "&ServerTime=" + dateTimePicker.Value.ToUniversalTime().ToString("d-MMM-yy h:mm:ss tt") + "&action=QueryConfiguration";
				webServiceForm.SendQuery(queryString);
			}
			else if (snapshotComboBox.Items.Count > 0)
			{
				var p = downloadFileLinks[snapshotComboBox.SelectedIndex].Split('=');
				// The link must split on '=' into exactly three parts, and the third gives the
				// file name. For example, "a=b=c.txt" yields "c.txt"; any other count yields "",
				// which is rejected below along with "." and "..".
				string fileName = p.GetLength(0) == 3 && p[2].IndexOfAny(Path.GetInvalidPathChars()) < 0 ? Path.GetFileName(p[2]) : "";
				if (fileName != "" && fileName != "." && fileName != "..")
				{
					//Only create sub folder to not write all files into the temp direcotry
					string folderName = Path.GetTempPath() + StringLookup.dgf(156556);
					downloadedFileName = folderName + fileName;
					downloadedSnapshotName = snapshotComboBox.Text;
					if (!Directory.Exists(folderName))
					{
						Directory.CreateDirectory(folderName);
					}
					if (File.Exists(downloadedFileName))
					{
						//First try to delete file
						try
						{
							File.Delete(downloadedFileName);
						}
						catch (IOException)
						{
							//If the file cannot be deleted, download into a new file name
							int number = 0;
							// If "c.txt" cannot be deleted, this tries "c1.txt", "c2.txt" and so
							// on until a name is free.
							while (File.Exists(downloadedFileName))
							{
								number++;
								downloadedFileName = folderName + Path.GetFileNameWithoutExtension(fileName) + number.ToString() + Path.GetExtension(fileName);
							}
						}
					}
					webServiceForm.FileDownloadStart(downloadFileLinks[snapshotComboBox.SelectedIndex], downloadedFileName);
					// The timer, at 1000 ms, polls until the download stops.
					stateTimer.Enabled = true;
					downloadSelectedButton.Enabled = false;
				}
			}
		}

		private void StateTimerEventHandler(object sender, EventArgs e)
		{
			var state = webServiceForm.GetFileDownloadState();
			if (state == WebServiceForm.State.Stopped)
			{
				// A null response tells the caller the result is the downloaded file, not a query
				// response.
				webServiceResponse = null;
				DialogResult = DialogResult.OK;
				stateTimer.Enabled = false;
				Close();
			}
		}

		private void WebServiceResponse(WebServiceForm.Response wsResponse)
		{
			if (wsResponse != null)
			{
				spinnerControl1.Visible = false;
				downloadSelectedButton.Enabled = true;
				downloadSelectedButton.Text = "Query cloud";
				//Error on querying (server offline..)
				if (wsResponse.rows >= 1 && wsResponse.columns >= 2 && wsResponse.data[0, 0] == "< ERROR")
				{
					// An error row has "< ERROR" in its first cell, with the detail in the second.
					MessageBox.Show(this, "Error querying cloud configurations" + wsResponse.data[0, 1], "Error Chrome", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				//Just clicked on open button
				if (listLoading)
				{
					//Found snapshots in response
					if (wsResponse.rows > 0 && wsResponse.columns == 3)
					{
						for (int row = 0; row < wsResponse.rows; row++)
						{
							//Just consider snapshots
							if (wsResponse.data[row, 1].Contains("_SS.txt"))
							{
								// Only rows whose second cell names a snapshot file are kept; the
								// text after the first ':' becomes the list entry.
								string description = wsResponse.data[row, 1].Split(':')[1].Trim();
								int hrefIndex = wsResponse.data[row, 2].IndexOf("href");
								int arrow1Index = wsResponse.data[row, 2].IndexOf(">", hrefIndex);
								int hrefIndex2 = wsResponse.data[row, 2].IndexOf("href", arrow1Index);
								int arrow2Index;
								if (hrefIndex2 >= 0)
								{
									arrow2Index = wsResponse.data[row, 2].IndexOf(">", hrefIndex2);
								}
								else
								{
									arrow2Index = -1;
								}
								int start;
								int end;
								// A second "href" in the cell takes precedence; otherwise the
								// first one is used.
								if (hrefIndex2 >= 0 && arrow2Index >= 0)
								{
									start = hrefIndex2;
									end = arrow2Index;
								}
								else
								{
									start = hrefIndex;
									end = arrow1Index;
								}
								if (start != -1 && end != -1)
								{
									// The link starts nine characters after "href" and ends before
									// the next '>'. For example, with "href" at index 3 and '>' at
									// 30, this is Substring(12, 18).
									string value = wsResponse.data[row, 2].Substring(start + 9, end - start - 9);
									snapshotComboBox.Items.Add(description);
									downloadFileLinks.Add(value);
								}
							}
						}
						if (snapshotComboBox.Items.Count > 0)
						{
							snapshotComboBox.SelectedIndex = 0;
						}
					}
					listLoading = false;
				}
				else
				{
					//No configurations were found 
					if (wsResponse.rows == 0 && wsResponse.columns == 0)
					{
						MessageBox.Show(this, "No configuration file found in the server for the selected date", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					else if (wsResponse.rows > 0 && wsResponse.columns != 3)
					{
						MessageBox.Show(this, "Server responded with wrong format", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					else
					{
						webServiceResponse = wsResponse;
						DialogResult = DialogResult.OK;
						Close();
					}

				}
			}
		}

		private void CancelButtonClickEventHandler(object sender, EventArgs e)
		{
			// Clearing both names tells the caller that no file was downloaded.
			downloadedSnapshotName = null;
			downloadedFileName = null;
			Close();
		}
	}
}
