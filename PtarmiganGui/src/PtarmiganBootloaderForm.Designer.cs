using System;

namespace PtarmiganGui
{
    public class PtarmiganBootloaderForm : BaseGui.FreescaleBootloaderForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public PtarmiganBootloaderForm(BaseGui.DataLogger dataLogger)
        {
            InitializeComponent();

            this.dataLogger = dataLogger;
        }

        protected override void WorkerThread()
        {
            freescaleBootloader.filename = Main_filenameTextBox.Text;
            bool result = freescaleBootloader.DownloadFile(false);

            // have to reboot
            char sendChar = '\x3';
            int attempt = 0;
            string reply = "";
            while ((attempt++ < 10) && (!reply.Contains(">")))
            {
                try
                {
                    dataLogger.iSerial.WriteByte(sendChar);
                    dataLogger.iSerial.WriteLine("PROMPT=1");
                    reply = dataLogger.iSerial.ReadLine();
                }
                catch (System.TimeoutException)
                {
                    ;
                }
            }
            if (reply.StartsWith("TalisHead>"))
            {
                System.Threading.Thread.Sleep(10000);
                dataLogger.iSerial.WriteLine("SEEDDIRECT=1");
                reply = dataLogger.iSerial.ReadLine();
            }

            // wait for the software to talk to the computer
            UpdateStatusText("Waiting for software to start");
            DateTime startTime = DateTime.Now;
            TimeSpan diff;

            reply = "";
            do
            {
                System.Threading.Thread.Sleep(1000);
                try
                {
                    dataLogger.iSerial.WriteLine("PROMPT=0");
                    dataLogger.iSerial.ReadLine();

                    dataLogger.iSerial.WriteLine("?SV");
                    reply = dataLogger.iSerial.ReadLine();
                }
                catch (System.TimeoutException)
                {
                    ;
                }
                diff = DateTime.Now - startTime;
            }
            while ((reply == "" || reply.Contains("BAD COMMAND")) && (diff.TotalSeconds < 30.0));

            if ((reply != "") && !reply.Contains("BAD COMMAND"))
            {
                UpdateStatusText("Success!");
            }
            else
            {
                UpdateStatusText("The software failed to start");
                result = false;
            }

            ThreadFinished(result);
            threadRunning = false;
        }
       
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.MainApp_groupBox.SuspendLayout();
            this.Bootloader_groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusTextBox
            // 
            this.statusTextBox.Size = new System.Drawing.Size(308, 20);
            // 
            // progressBar
            // 
            this.progressBar.Size = new System.Drawing.Size(308, 23);
            // 
            // Main_oldSoftwareTextBox
            // 
            this.Main_oldSoftwareTextBox.Size = new System.Drawing.Size(87, 20);
            // 
            // Main_browseButton
            // 
            this.Main_browseButton.Location = new System.Drawing.Point(290, 78);
            // 
            // downloadButton
            // 
            this.downloadButton.Location = new System.Drawing.Point(237, 360);
            // 
            // closeButton
            // 
            this.closeButton.Location = new System.Drawing.Point(318, 360);
            // 
            // Main_filenameTextBox
            // 
            this.Main_filenameTextBox.Size = new System.Drawing.Size(210, 20);
            // 
            // Main_newSoftwareTextBox
            // 
            this.Main_newSoftwareTextBox.Location = new System.Drawing.Point(272, 47);
            this.Main_newSoftwareTextBox.Size = new System.Drawing.Size(87, 20);
            // 
            // MainNew_label
            // 
            this.MainNew_label.Location = new System.Drawing.Point(202, 50);
            // 
            // BL_filenameTextBox
            // 
            this.BL_filenameTextBox.Size = new System.Drawing.Size(210, 20);
            // 
            // BL_browseButton
            // 
            this.BL_browseButton.Location = new System.Drawing.Point(290, 78);
            // 
            // BL_oldSoftwareTextBox
            // 
            this.BL_oldSoftwareTextBox.Size = new System.Drawing.Size(87, 20);
            // 
            // BLNew_label
            // 
            this.BLNew_label.Location = new System.Drawing.Point(202, 50);
            // 
            // BL_newSoftwareTextBox
            // 
            this.BL_newSoftwareTextBox.Location = new System.Drawing.Point(272, 47);
            this.BL_newSoftwareTextBox.Size = new System.Drawing.Size(87, 20);
            // 
            // MainApp_groupBox
            // 
            this.MainApp_groupBox.Size = new System.Drawing.Size(378, 115);
            // 
            // Bootloader_groupBox
            // 
            this.Bootloader_groupBox.Size = new System.Drawing.Size(378, 115);
            // 
            // PtarmiganBootloaderForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(396, 396);
            this.Name = "PtarmiganBootloaderForm";
            this.Text = "PtarmiganBootloaderForm";
            this.MainApp_groupBox.ResumeLayout(false);
            this.MainApp_groupBox.PerformLayout();
            this.Bootloader_groupBox.ResumeLayout(false);
            this.Bootloader_groupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }

}
