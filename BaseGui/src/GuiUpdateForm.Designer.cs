namespace BaseGui
{
    partial class GuiUpdateForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GuiUpdateForm));
            this.labelMessage = new System.Windows.Forms.Label();
            this.labelClick = new System.Windows.Forms.Label();
            this.buttonDownload = new System.Windows.Forms.Button();
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.buttonRun = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.lbCL = new System.Windows.Forms.Label();
            this.lbServer = new System.Windows.Forms.Label();
            this.lbAppV = new System.Windows.Forms.Label();
            this.lbServV = new System.Windows.Forms.Label();
            this.skipNextTimeCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            //
            // labelMessage
            //
            this.labelMessage.AutoSize = true;
            this.labelMessage.Location = new System.Drawing.Point(13, 13);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(181, 13);
            this.labelMessage.TabIndex = 0;
            this.labelMessage.Text = "Checking for software updates.....";
            //
            // labelClick
            //
            this.labelClick.AutoSize = true;
            this.labelClick.Location = new System.Drawing.Point(13, 26);
            this.labelClick.Name = "labelClick";
            this.labelClick.Size = new System.Drawing.Size(202, 13);
            this.labelClick.TabIndex = 0;
            this.labelClick.Text = "Click Download to open the new version";
            //
            // buttonDownload
            //
            this.buttonDownload.Enabled = false;
            this.buttonDownload.Location = new System.Drawing.Point(16, 106);
            this.buttonDownload.Name = "buttonDownload";
            this.buttonDownload.Size = new System.Drawing.Size(90, 46);
            this.buttonDownload.TabIndex = 0;
            this.buttonDownload.Text = "Download INFO";
            this.buttonDownload.UseVisualStyleBackColor = true;
            this.buttonDownload.Click += new System.EventHandler(this.buttonDownload_Click);
            //
            // buttonUpdate
            //
            this.buttonUpdate.Enabled = false;
            this.buttonUpdate.Location = new System.Drawing.Point(112, 106);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(90, 46);
            this.buttonUpdate.TabIndex = 1;
            this.buttonUpdate.Text = "Update";
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            //
            // buttonRun
            //
            this.buttonRun.Enabled = false;
            this.buttonRun.Location = new System.Drawing.Point(208, 106);
            this.buttonRun.Name = "buttonRun";
            this.buttonRun.Size = new System.Drawing.Size(90, 46);
            this.buttonRun.TabIndex = 2;
            this.buttonRun.Text = "Run";
            this.buttonRun.UseVisualStyleBackColor = true;
            this.buttonRun.Click += new System.EventHandler(this.buttonRun_Click);
            //
            // buttonClose
            //
            this.buttonClose.Enabled = false;
            this.buttonClose.Location = new System.Drawing.Point(304, 106);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(90, 46);
            this.buttonClose.TabIndex = 3;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            //
            // lbCL
            //
            this.lbCL.AutoSize = true;
            this.lbCL.Location = new System.Drawing.Point(13, 60);
            this.lbCL.Name = "lbCL";
            this.lbCL.Size = new System.Drawing.Size(86, 13);
            this.lbCL.TabIndex = 0;
            this.lbCL.Text = "Software Version";
            //
            // lbServer
            //
            this.lbServer.AutoSize = true;
            this.lbServer.Location = new System.Drawing.Point(12, 73);
            this.lbServer.Name = "lbServer";
            this.lbServer.Size = new System.Drawing.Size(69, 13);
            this.lbServer.TabIndex = 0;
            this.lbServer.Text = "Server Build";
            //
            // lbAppV
            //
            this.lbAppV.AutoSize = true;
            this.lbAppV.Location = new System.Drawing.Point(105, 60);
            this.lbAppV.Name = "lbAppV";
            this.lbAppV.Size = new System.Drawing.Size(61, 13);
            this.lbAppV.TabIndex = 0;
            this.lbAppV.Text = "(version)";
            //
            // lbServV
            //
            this.lbServV.AutoSize = true;
            this.lbServV.Location = new System.Drawing.Point(105, 73);
            this.lbServV.Name = "lbServV";
            this.lbServV.Size = new System.Drawing.Size(61, 13);
            this.lbServV.TabIndex = 0;
            this.lbServV.Text = "(version)";
            //
            // skipNextTimeCheckBox
            //
            this.skipNextTimeCheckBox.AutoSize = true;
            this.skipNextTimeCheckBox.Location = new System.Drawing.Point(16, 158);
            this.skipNextTimeCheckBox.Name = "cbStartup";
            this.skipNextTimeCheckBox.Size = new System.Drawing.Size(206, 17);
            this.skipNextTimeCheckBox.TabIndex = 4;
            this.skipNextTimeCheckBox.Text = "Don't automatically check for updates";
            this.skipNextTimeCheckBox.UseVisualStyleBackColor = true;
            //
            // GuiUpdateForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(411, 183);
            this.Controls.Add(this.skipNextTimeCheckBox);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonRun);
            this.Controls.Add(this.buttonUpdate);
            this.Controls.Add(this.buttonDownload);
            this.Controls.Add(this.labelClick);
            this.Controls.Add(this.lbServer);
            this.Controls.Add(this.lbServV);
            this.Controls.Add(this.lbAppV);
            this.Controls.Add(this.lbCL);
            this.Controls.Add(this.labelMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GuiUpdateForm";
            this.Text = "Software Version Update";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GuiUpdateForm_FormClosing);
            this.Load += new System.EventHandler(this.GuiUpdateForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelMessage;
        private System.Windows.Forms.Label labelClick;
        private System.Windows.Forms.Button buttonDownload;
        private System.Windows.Forms.Button buttonUpdate;
        private System.Windows.Forms.Button buttonRun;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Label lbCL;
        private System.Windows.Forms.Label lbServer;
        private System.Windows.Forms.Label lbAppV;
        private System.Windows.Forms.Label lbServV;
        internal System.Windows.Forms.CheckBox skipNextTimeCheckBox;
    }
}
