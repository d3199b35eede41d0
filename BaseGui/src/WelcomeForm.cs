/*
 * A fixed-size white welcome window built on BaseGuiForm. It hides most inherited status lights,
 * tool buttons and the terminal, moves the connection controls to the lower right, and adds a
 * title label and a logo. Both extra constructors chain to the BaseGuiForm constructor with a null
 * parent, which builds the layout and turns off auto-connect and size restore. The Load handler
 * then centres the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BaseGui
{
    public class WelcomeForm : BaseGuiForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox solrovioLogo;

        /// <summary>
        /// MdiParent is assigned only after the chained constructor has built the form, which is
        /// why centring is left to the Load handler.
        /// </summary>
        public WelcomeForm(Form mdiParent)
            : this(null)
        {
            this.MdiParent = mdiParent;
        }
        public WelcomeForm()
            : this(null)
        {
        }

        public WelcomeForm(BaseGuiForm parentGuiForm): base(parentGuiForm)
        {
            InitializeComponent();

            autoConnect = false;                                       //by default we do NOT autoconnect so that the user can set the INI file

            restoreFormSizeOnStartup = false;
        }

        private void WelcomeForm_Load(object sender, EventArgs e)
        {
            //the AutoCenter property doesn't work if MdiParent is not assigned by the constructor.  So call it here instead.
            this.CenterToScreen();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components starts as null and InitializeComponent never assigns it, so in practice
            // only base.Dispose does work here.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WelcomeForm));
            this.label1 = new System.Windows.Forms.Label();
            this.solrovioLogo = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.connectionLed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.keySwitchLed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.shutterLed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.faultsLed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.aboutTabPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.solrovioLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // graphButton
            // 
            this.graphButton.Location = new System.Drawing.Point(13, 926);
            this.graphButton.Visible = false;
            // 
            // connectionButton
            // 
            this.connectionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.connectionButton.Location = new System.Drawing.Point(609, 518);
            // 
            // connectionText2
            // 
            this.connectionText2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.connectionText2.Location = new System.Drawing.Point(348, 494);
            // 
            // connectionText1
            // 
            this.connectionText1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.connectionText1.Location = new System.Drawing.Point(348, 477);
            this.connectionText1.Size = new System.Drawing.Size(192, 13);
            this.connectionText1.Text = "Not Connected";
            // 
            // connectionLed
            // 
            this.connectionLed.Location = new System.Drawing.Point(12, 214);
            this.connectionLed.Visible = false;
            // 
            // keySwitchText
            // 
            this.keySwitchText.Location = new System.Drawing.Point(48, 376);
            this.keySwitchText.Visible = false;
            // 
            // keySwitchLed
            // 
            this.keySwitchLed.Location = new System.Drawing.Point(12, 367);
            this.keySwitchLed.Visible = false;
            // 
            // shutterButton
            // 
            this.shutterButton.Location = new System.Drawing.Point(237, 371);
            this.shutterButton.Visible = false;
            // 
            // shutterText
            // 
            this.shutterText.Location = new System.Drawing.Point(48, 412);
            this.shutterText.Visible = false;
            // 
            // shutterLed
            // 
            this.shutterLed.Location = new System.Drawing.Point(12, 403);
            this.shutterLed.Visible = false;
            // 
            // faultsText
            // 
            this.faultsText.Location = new System.Drawing.Point(24, 439);
            this.faultsText.Visible = false;
            // 
            // faultsLed
            // 
            this.faultsLed.Location = new System.Drawing.Point(12, 445);
            this.faultsLed.Visible = false;
            // 
            // tileFormsButton
            // 
            this.tileFormsButton.Location = new System.Drawing.Point(325, 926);
            this.tileFormsButton.Visible = false;
            // 
            // settingsButton
            // 
            this.settingsButton.Location = new System.Drawing.Point(273, 926);
            this.settingsButton.Visible = false;
            // 
            // scriptButton
            // 
            this.scriptButton.Location = new System.Drawing.Point(221, 926);
            this.scriptButton.Visible = false;
            // 
            // excelExportButton
            // 
            this.excelExportButton.Location = new System.Drawing.Point(117, 926);
            this.excelExportButton.Visible = false;
            // 
            // commandPromptButton
            // 
            this.commandPromptButton.Location = new System.Drawing.Point(65, 926);
            this.commandPromptButton.Visible = false;
            // 
            // detailsListView
            // 
            this.detailsListView.Location = new System.Drawing.Point(0, 343);
            this.detailsListView.Size = new System.Drawing.Size(330, 74);
            this.detailsListView.Visible = false;
            // 
            // terminalTextBox
            // 
            this.terminalTextBox.Location = new System.Drawing.Point(12, 582);
            this.terminalTextBox.Visible = false;
            // 
            // epromToolButton
            // 
            this.epromToolButton.Location = new System.Drawing.Point(12, 646);
            this.epromToolButton.Visible = false;
            // 
            // versionLabel
            // 
            this.versionLabel.Location = new System.Drawing.Point(348, 298);
            this.versionLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // emailAuthorButton
            // 
            this.emailAuthorButton.Location = new System.Drawing.Point(12, 758);
            this.emailAuthorButton.Visible = false;
            // 
            // webPageButton
            // 
            this.webPageButton.Location = new System.Drawing.Point(12, 702);
            this.webPageButton.Visible = false;
            // 
            // laserManualButton
            // 
            this.laserManualButton.Location = new System.Drawing.Point(12, 870);
            this.laserManualButton.Visible = false;
            // 
            // aboutTabPictureBox
            // 
            this.aboutTabPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.aboutTabPictureBox.Image = global::BaseGui.Properties.Resources.Solrovio_Template_330x564;
            this.aboutTabPictureBox.Location = new System.Drawing.Point(0, 0);
            this.aboutTabPictureBox.Size = new System.Drawing.Size(330, 564);
            this.aboutTabPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // externalPowerText
            // 
            this.externalPowerText.Location = new System.Drawing.Point(208, 777);
            this.externalPowerText.Visible = false;
            // 
            // copyrightLabel
            // 
            this.copyrightLabel.Location = new System.Drawing.Point(348, 362);
            // 
            // blogButton
            // 
            this.blogButton.Location = new System.Drawing.Point(208, 814);
            // 
            // lockoutButton
            // 
            this.lockoutButton.Location = new System.Drawing.Point(169, 926);
            this.lockoutButton.Visible = false;
            // 
            // detailsSearchTextBox
            // 
            this.detailsSearchTextBox.Location = new System.Drawing.Point(164, 185);
            //
            // newGuiButton
            //
            this.newGuiButton.Location = new System.Drawing.Point(114, 423);
            this.newGuiButton.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial Rounded MT Bold", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(347, 181);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(324, 25);
            this.label1.TabIndex = 33;
            this.label1.Text = "Logistics - A Laser Controller";
            // 
            // solrovioLogo
            // 
            this.solrovioLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.solrovioLogo.Image = global::BaseGui.Properties.Resources.solrovio_tagline_logo_black_72dpi;
            this.solrovioLogo.Location = new System.Drawing.Point(351, 12);
            this.solrovioLogo.Name = "solrovioLogo";
            this.solrovioLogo.Size = new System.Drawing.Size(348, 142);
            this.solrovioLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.solrovioLogo.TabIndex = 34;
            this.solrovioLogo.TabStop = false;
            // 
            // WelcomeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(711, 554);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.solrovioLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(727, 592);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(727, 592);
            this.Name = "WelcomeForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DP Control Center - Elan";
            this.Load += new System.EventHandler(this.WelcomeForm_Load);
            this.Controls.SetChildIndex(this.wrikeButton, 0);
            this.Controls.SetChildIndex(this.softwareUpgradeButton, 0);
            this.Controls.SetChildIndex(this.newGuiButton, 0);
            this.Controls.SetChildIndex(this.detailsSearchTextBox, 0);
            this.Controls.SetChildIndex(this.connectionButton, 0);
            this.Controls.SetChildIndex(this.solrovioLogo, 0);
            this.Controls.SetChildIndex(this.connectionText1, 0);
            this.Controls.SetChildIndex(this.connectionText2, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.copyrightLabel, 0);
            this.Controls.SetChildIndex(this.versionLabel, 0);
            this.Controls.SetChildIndex(this.faultsText, 0);
            this.Controls.SetChildIndex(this.shutterButton, 0);
            this.Controls.SetChildIndex(this.graphButton, 0);
            this.Controls.SetChildIndex(this.connectionLed, 0);
            this.Controls.SetChildIndex(this.keySwitchLed, 0);
            this.Controls.SetChildIndex(this.keySwitchText, 0);
            this.Controls.SetChildIndex(this.shutterLed, 0);
            this.Controls.SetChildIndex(this.shutterText, 0);
            this.Controls.SetChildIndex(this.faultsLed, 0);
            this.Controls.SetChildIndex(this.commandPromptButton, 0);
            this.Controls.SetChildIndex(this.excelExportButton, 0);
            this.Controls.SetChildIndex(this.scriptButton, 0);
            this.Controls.SetChildIndex(this.settingsButton, 0);
            this.Controls.SetChildIndex(this.tileFormsButton, 0);
            this.Controls.SetChildIndex(this.detailsListView, 0);
            this.Controls.SetChildIndex(this.terminalTextBox, 0);
            this.Controls.SetChildIndex(this.epromToolButton, 0);
            this.Controls.SetChildIndex(this.laserManualButton, 0);
            this.Controls.SetChildIndex(this.webPageButton, 0);
            this.Controls.SetChildIndex(this.emailAuthorButton, 0);
            this.Controls.SetChildIndex(this.externalPowerText, 0);
            this.Controls.SetChildIndex(this.blogButton, 0);
            this.Controls.SetChildIndex(this.lockoutButton, 0);
            this.Controls.SetChildIndex(this.aboutTabPictureBox, 0);
            ((System.ComponentModel.ISupportInitialize)(this.connectionLed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.keySwitchLed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.shutterLed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.faultsLed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.aboutTabPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.solrovioLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
