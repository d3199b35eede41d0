/*
 * Two modal WinForms dialogs. MessageBoxNonProportional shows a caption, two label lines and a
 * read-only body box. The constructor fills these in, Load decides whether Cancel is shown and
 * centres OK when it is not, and each Resize shifts the buttons by half the width change and picks
 * the body scroll bars again. NewPasswordForm takes a Mode and an already encrypted current
 * password, and arranges its fields to suit that mode. On OK it checks what was typed, stores the
 * encrypted new password in newPassword and closes with DialogResult.OK; a failed check shows a
 * warning and leaves the dialog open.
 */
using System;
using System.Windows.Forms;
using DraveLia;
using CommsLibrary;
using System.Data.SqlServerCe;
using System.Drawing;

namespace BaseGui {
    /// <summary>
    /// Message box whose body is a read-only multiline text box, so fixed-width text keeps its
    /// columns. Buttons stay centred as the window is resized.
    /// </summary>
    public class MessageBoxNonProportional : Form {

        /// <summary>
        /// Initial form width and button lefts; -1 means not yet captured. Resize and Load both
        /// capture them on first use because Resize can fire before Load when the form is sized
        /// during construction.
        /// </summary>
        private int ok = -1, cancel = -1, init = -1;

        /// <summary>
        /// Defaults to false, so a caller that wants both buttons must set it to true.
        /// </summary>
        public bool showCancelButton = false;

        private System.ComponentModel.IContainer components = null;
        private Label messageLabel;
        private TextBox bodyTextBox;
        private Button okButton;
        private Label mqLabel;
        private Button cancelButton;

        /// <summary>
        /// Leaves the designed label and body text in place, so callers fill Title, Text1, Text2
        /// and BodyText afterwards. init stays -1 here, so Resize or Load captures the button
        /// positions later.
        /// </summary>
        public MessageBoxNonProportional(Font font) {
            this.Font = font;
            InitializeComponent();
        }

        /// <summary>
        /// The font is applied before InitializeComponent, so the controls are created under it.
        /// </summary>
        public MessageBoxNonProportional(String title, String text1, String text2, string body, Font font) {
            this.Font = font;
            // InitializeComponent must run first: the setters below write into controls it
            // creates, and setBodyScroll measures against the designed box size.
            InitializeComponent(); // (before setting text fields)

            // Has the same effect as the Title setter.
            this.Text = title;
            this.Text1 = text1;
            this.Text2 = text2;
            // Set last because its setter also runs setBodyScroll against the current body box
            // size.
            this.BodyText = body;

            // Captured after the text is set so later resizes shift the buttons relative to this
            // layout.
            init = Width;
            ok = okButton.Left;
            cancel = cancelButton.Left;
        }

        /// <summary>
        /// Write-only properties that pass values to the form caption and the two labels. Text1
        /// fills the upper label and Text2 the one below it.
        /// </summary>
        public string Title {
            set { this.Text = value; }
        }

        public string Text1 {
            set {
                this.messageLabel.Text = value;
            }
        }

        public string Text2 {
            set { this.mqLabel.Text = value; }
        }

        /// <summary>
        /// Each assignment measures the text again and resets the scroll bars, so replacing the
        /// body after display keeps the bars matching the text.
        /// </summary>
        public string BodyText {
            set {
                this.bodyTextBox.Text = value;
                this.setBodyScroll();
            }
        }

        /// <summary>
        /// Shows only the scroll bars the text needs, e.g. text 600 wide in a 497-wide box that is
        /// tall enough gets Horizontal only. Every branch returns, so the loop runs once.
        /// </summary>
        private void setBodyScroll() {
            // Measures the whole text in the box's own font, so the size matches what the box
            // draws. The result is compared with the client area, not the outer size.
            Size bodySize = TextRenderer.MeasureText(bodyTextBox.Text, bodyTextBox.Font);

            while(true) {
                Size box = bodyTextBox.ClientSize;
                bool horizFit = box.Width >= bodySize.Width;
                // One pixel of slack so text that exactly fills the height still gets a vertical
                // bar.
                bool vertFit = box.Height > bodySize.Height + 1;
                if( horizFit && vertFit) {
                    bodyTextBox.ScrollBars = ScrollBars.None;
                    return;
                }
                if (!horizFit && !vertFit) {
                    bodyTextBox.ScrollBars = ScrollBars.Both;
                    return;
                }
                if(horizFit && !vertFit) {
                    bodyTextBox.ScrollBars = ScrollBars.Vertical;
                    return;
                }
                if(!horizFit && vertFit) {
                    bodyTextBox.ScrollBars = ScrollBars.Horizontal;
                    return;
                }
            }
            
        }

        /// <summary>
        /// Runs once before the first show, so showCancelButton must be set before then.
        /// </summary>
        private void MessageBoxNonProportional_Load(object sender, EventArgs e) {
            
            // Skipped when the text constructor or an earlier Resize has already captured the
            // layout.
            if(init == -1) {
                init = Width;
                ok = okButton.Left;
                cancel = cancelButton.Left;
            }

            cancelButton.Visible = showCancelButton;

            // With Cancel hidden, OK moves to the midpoint of both designed positions, e.g. (166 +
            // 247) / 2 = 206. The stored ok value changes too, so later resizes keep it centred.
            if(showCancelButton==false) {           // center the OK button
                ok = (cancel + ok) / 2;
                okButton.Left = ok;
            }
        }

        private void MessageBoxNonProportional_Resize(object sender, EventArgs e) {
            if (init == -1) {
                init = Width;
                ok = okButton.Left;
                cancel = cancelButton.Left;
            }

            // Buttons move by half the width change, so a form 100 px wider shifts each by 50 and
            // the pair stays centred.
            okButton.Left = ok + (Width - init) / 2;
            // Uses integer division, so widening the form by 101 px shifts each button by 50.
            cancelButton.Left = cancel + (Width - init) / 2;
            // Runs again because the body box is anchored on all four sides and grows or shrinks
            // with the form, which changes which bars the text needs.
            this.setBodyScroll();
        }

        private void okButton_Click(object sender, EventArgs e) {
            // Set before Close so that ShowDialog returns OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void cancelButton_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Escape closes the form without setting DialogResult.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            if (keyData == (Keys.Escape)) {
                Close();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.messageLabel = new Label();
            this.bodyTextBox = new TextBox();
            this.okButton = new Button();
            this.mqLabel = new Label();
            this.cancelButton = new Button();
            this.SuspendLayout();
            // 
            // messageLabel
            // 
            this.messageLabel.AutoSize = true;
            this.messageLabel.Location = new Point(12, 21);
            this.messageLabel.Name = StringLookup.dgf(112153);
            this.messageLabel.Size = new Size(35, 13);
            this.messageLabel.TabIndex = 0;
            this.messageLabel.Text = StringLookup.dgf(112153);
            // 
            // bodyTextBox
            // 
            this.bodyTextBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.bodyTextBox.BackColor = SystemColors.HighlightText;
            this.bodyTextBox.Font = new Font(StringLookup.dgf(112224), 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.bodyTextBox.Location = new Point(15, 61);
            this.bodyTextBox.Multiline = true;
            this.bodyTextBox.Name = StringLookup.dgf(112233);
            this.bodyTextBox.ReadOnly = true;
            this.bodyTextBox.ScrollBars = ScrollBars.Vertical;
            this.bodyTextBox.Size = new Size(497, 97);
            this.bodyTextBox.TabIndex = 2;
            this.bodyTextBox.Text = StringLookup.dgf(112253);
            // 
            // okButton
            // 
            this.okButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.okButton.DialogResult = DialogResult.Cancel;
            this.okButton.Location = new Point(166, 165);
            this.okButton.Name = StringLookup.dgf(112203);
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = StringLookup.dgf(112220);
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // mqLabel
            // 
            this.mqLabel.AutoSize = true;
            this.mqLabel.Location = new Point(12, 34);
            this.mqLabel.Name = StringLookup.dgf(112223);
            this.mqLabel.Size = new Size(35, 13);
            this.mqLabel.TabIndex = 1;
            this.mqLabel.Text = StringLookup.dgf(112223);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(247, 165);
            this.cancelButton.Name = StringLookup.dgf(112550);
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = StringLookup.dgf(112555);
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            // 
            // MessageBoxNonProportional
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(519, 196);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.bodyTextBox);
            this.Controls.Add(this.mqLabel);
            this.Controls.Add(this.messageLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(450, 234);
            this.Name = StringLookup.dgf(112562);
            this.Text = StringLookup.dgf(112562);
            this.Load += new EventHandler(this.MessageBoxNonProportional_Load);
            this.Resize += new EventHandler(this.MessageBoxNonProportional_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Dialog for creating, changing or checking a password. The caller reads DialogResult and, in
    /// CreateNew and Change modes, newPassword.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class NewPasswordForm : Form {

        /// <summary>
        /// Chosen once in the constructor. CreateNew disables the current-password box, Change
        /// enables it, and Verify shows only that box.
        /// </summary>
        public enum Mode {
            CreateNew, Change, Verify
        }
        /// <summary>
        /// Encrypted value that the typed current password is compared with. It stays null in
        /// CreateNew mode, where it is never checked.
        /// </summary>
        private string currentPassword;
        private Mode mode;

        /// <summary>
        /// Encrypted form of the new password. It is set only when OK succeeds with the
        /// new-password box enabled and is otherwise null.
        /// </summary>
        public string newPassword;

        private System.ComponentModel.IContainer components = null;
        private TextBox currentTextBox;
        private Label currentLabel;
        private TextBox createContinueCBox;
        private TextBox verifyTextBox;
        private Label verifyLabel;
        private Label continueCBox;
        private Button cancelButton;
        private Button okButton;

        /// <summary>
        /// font may be null, in which case the default form font is kept. currentPassword is
        /// ignored in CreateNew mode.
        /// </summary>
        public NewPasswordForm(Mode mode, string currentPassword, Font font) {
            if (font != null) {
                this.Font = font;
            }

            InitializeComponent();

            this.mode = mode;

            switch(mode) {
                case Mode.CreateNew:
                    // With this box disabled, okButton_Click skips the current-password check
                    // entirely.
                    currentTextBox.Enabled = false;
                    break;
                case Mode.Change:
                    currentTextBox.Enabled = true;
                    this.currentPassword = currentPassword;
                    break;
                case Mode.Verify:
                    createContinueCBox.Enabled = false;
                    createContinueCBox.Visible = false;
                    verifyTextBox.Visible = false;
                    verifyTextBox.Enabled = false;
                    // Verify mode hides the new and repeat fields and moves the current-password
                    // row up into their place.
                    currentLabel.Top = verifyLabel.Top;
                    currentLabel.Text = "Password:";
                    // The repeat box is hidden, so the dialog keeps its designed size with the
                    // lower row left empty.
                    currentTextBox.Top = createContinueCBox.Top;
                    verifyLabel.Visible = false;
                    continueCBox.Visible = false;
                    this.currentPassword = currentPassword;
                    this.Text = "Verify password";
                    break;
            }
        }



        private void okButton_Click(object sender, EventArgs e) {

            // The current-password check only runs when its box is enabled, i.e. Change and Verify
            // modes.
            if (currentTextBox.Enabled) {
                if (currentTextBox.Text.Length == 0) {
                    MessageBox.Show(this, "Current password field is blank.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // currentPassword is expected already encrypted, so the typed text is encrypted
                // before comparing.
                if (Encryption.Encrypt(currentTextBox.Text) != currentPassword) {
                    MessageBox.Show(this, "Current password is incorrect.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }

            // In Verify mode this box is disabled, so OK succeeds after the current-password check
            // and newPassword stays null.
            if (createContinueCBox.Enabled) {
                if (createContinueCBox.Text.Length == 0) {
                    MessageBox.Show(this, "New password field is blank.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // The comparison is exact and case-sensitive on the plain text, and only the
                // matching value is encrypted.
                if (createContinueCBox.Text == verifyTextBox.Text) {
                    newPassword = Encryption.Encrypt(createContinueCBox.Text);
                    DialogResult = DialogResult.OK;
                } else {
                    MessageBox.Show(this, "New password fields are different.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            } else {
                DialogResult = DialogResult.OK;
            }

            // Reached only on success; every failed check returns earlier and leaves the dialog
            // open.
            Close();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.currentTextBox = new TextBox();
            this.currentLabel = new Label();
            this.createContinueCBox = new TextBox();
            this.verifyTextBox = new TextBox();
            this.verifyLabel = new Label();
            this.continueCBox = new Label();
            this.cancelButton = new Button();
            this.okButton = new Button();
            this.SuspendLayout();
            // 
            // currentTextBox
            // 
            this.currentTextBox.Location = new Point(111, 12);
            this.currentTextBox.Name = StringLookup.dgf(112504);
            this.currentTextBox.PasswordChar = '*';
            this.currentTextBox.Size = new Size(111, 20);
            this.currentTextBox.TabIndex = 0;
            // 
            // currentLabel
            // 
            this.currentLabel.AutoSize = true;
            this.currentLabel.Location = new Point(12, 15);
            this.currentLabel.Name = StringLookup.dgf(112471);
            this.currentLabel.Size = new Size(89, 13);
            this.currentLabel.TabIndex = 2;
            this.currentLabel.Text = StringLookup.dgf(112478);
            // 
            // createContinueCBox
            // 
            this.createContinueCBox.Location = new Point(111, 38);
            this.createContinueCBox.Name = StringLookup.dgf(110767);
            this.createContinueCBox.PasswordChar = '*';
            this.createContinueCBox.Size = new Size(111, 20);
            this.createContinueCBox.TabIndex = 1;
            // 
            // verifyTextBox
            // 
            this.verifyTextBox.Location = new Point(111, 64);
            this.verifyTextBox.Name = StringLookup.dgf(110778);
            this.verifyTextBox.PasswordChar = '*';
            this.verifyTextBox.Size = new Size(111, 20);
            this.verifyTextBox.TabIndex = 2;
            // 
            // verifyLabel
            // 
            this.verifyLabel.AutoSize = true;
            this.verifyLabel.Location = new Point(12, 41);
            this.verifyLabel.Name = StringLookup.dgf(110737);
            this.verifyLabel.Size = new Size(77, 13);
            this.verifyLabel.TabIndex = 2;
            this.verifyLabel.Text = StringLookup.dgf(110744);
            // 
            // continueCBox
            // 
            this.continueCBox.AutoSize = true;
            this.continueCBox.Location = new Point(12, 67);
            this.continueCBox.Name = StringLookup.dgf(110829);
            this.continueCBox.Size = new Size(90, 13);
            this.continueCBox.TabIndex = 2;
            this.continueCBox.Text = StringLookup.dgf(110836);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(111, 90);
            this.cancelButton.Name = StringLookup.dgf(110789);
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = StringLookup.dgf(110794);
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.Location = new Point(30, 90);
            this.okButton.Name = StringLookup.dgf(110801);
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = StringLookup.dgf(110810);
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // NewPasswordForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(234, 122);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.continueCBox);
            this.Controls.Add(this.verifyLabel);
            this.Controls.Add(this.currentLabel);
            this.Controls.Add(this.verifyTextBox);
            this.Controls.Add(this.createContinueCBox);
            this.Controls.Add(this.currentTextBox);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = StringLookup.dgf(110629);
            this.Text = StringLookup.dgf(110645);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }


}
