namespace BaseGui {
  partial class BlogForm {
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button sendButton;
    private System.Windows.Forms.Label subjectLabel;
    private System.Windows.Forms.ComboBox fromCombo;
    private System.Windows.Forms.Label fromLabel;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.Button knowledgeBaseButton;
    public TXTextControl.TextControl textControl1;
    private TXTextControl.ButtonBar buttonBar1;
    private System.Windows.Forms.ListView attachmentsListView;
    private System.Windows.Forms.Button addAttachmentButton;
    private System.Windows.Forms.Button removeAttachmentButton;
    public System.Windows.Forms.TextBox subjectTextBox;
    private System.Windows.Forms.Button addImageButton;
    private System.Windows.Forms.Button addTableButton;
    private System.Windows.Forms.Button exportToXlsButton;
    private System.Windows.Forms.GroupBox attachmentsGroupBox;
    private System.Windows.Forms.GroupBox blogGroupBox;
    public System.Windows.Forms.TextBox replyTextBox;
    private System.Windows.Forms.Label replyLabel;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.sendButton = new System.Windows.Forms.Button();
      this.subjectTextBox = new System.Windows.Forms.TextBox();
      this.subjectLabel = new System.Windows.Forms.Label();
      this.fromCombo = new System.Windows.Forms.ComboBox();
      this.fromLabel = new System.Windows.Forms.Label();
      this.cancelButton = new System.Windows.Forms.Button();
      this.knowledgeBaseButton = new System.Windows.Forms.Button();
      this.textControl1 = new TXTextControl.TextControl();
      this.buttonBar1 = new TXTextControl.ButtonBar();
      this.attachmentsListView = new System.Windows.Forms.ListView();
      this.addAttachmentButton = new System.Windows.Forms.Button();
      this.removeAttachmentButton = new System.Windows.Forms.Button();
      this.addImageButton = new System.Windows.Forms.Button();
      this.addTableButton = new System.Windows.Forms.Button();
      this.exportToXlsButton = new System.Windows.Forms.Button();
      this.attachmentsGroupBox = new System.Windows.Forms.GroupBox();
      this.blogGroupBox = new System.Windows.Forms.GroupBox();
      this.replyTextBox = new System.Windows.Forms.TextBox();
      this.replyLabel = new System.Windows.Forms.Label();
      this.attachmentsGroupBox.SuspendLayout();
      this.blogGroupBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // sendButton
      // 
      this.sendButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.sendButton.Location = new System.Drawing.Point(736, 388);
      this.sendButton.Name = "sendButton";
      this.sendButton.Size = new System.Drawing.Size(75, 23);
      this.sendButton.TabIndex = 6;
      this.sendButton.Text = "Send";
      this.sendButton.UseVisualStyleBackColor = true;
      this.sendButton.Click += new System.EventHandler(this.sendButton_Click);
      // 
      // subjectTextBox
      // 
      this.subjectTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.subjectTextBox.Location = new System.Drawing.Point(68, 13);
      this.subjectTextBox.MaxLength = 200;
      this.subjectTextBox.Name = "subjectTextBox";
      this.subjectTextBox.Size = new System.Drawing.Size(749, 20);
      this.subjectTextBox.TabIndex = 0;
      // 
      // subjectLabel
      // 
      this.subjectLabel.AutoSize = true;
      this.subjectLabel.Location = new System.Drawing.Point(12, 16);
      this.subjectLabel.Name = "subjectLabel";
      this.subjectLabel.Size = new System.Drawing.Size(43, 13);
      this.subjectLabel.TabIndex = 3;
      this.subjectLabel.Text = "Subject:";
      // 
      // fromCombo
      // 
      this.fromCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.fromCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.fromCombo.FormattingEnabled = true;
      this.fromCombo.Location = new System.Drawing.Point(68, 40);
      this.fromCombo.Name = "fromCombo";
      this.fromCombo.Size = new System.Drawing.Size(749, 21);
      this.fromCombo.TabIndex = 1;
      // 
      // fromLabel
      // 
      this.fromLabel.AutoSize = true;
      this.fromLabel.Location = new System.Drawing.Point(12, 43);
      this.fromLabel.Name = "fromLabel";
      this.fromLabel.Size = new System.Drawing.Size(30, 13);
      this.fromLabel.TabIndex = 3;
      this.fromLabel.Text = "From:";
      // 
      // cancelButton
      // 
      this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.Location = new System.Drawing.Point(93, 388);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(75, 23);
      this.cancelButton.TabIndex = 5;
      this.cancelButton.Text = "Cancel";
      this.cancelButton.UseVisualStyleBackColor = true;
      this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
      // 
      // knowledgeBaseButton
      // 
      this.knowledgeBaseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.knowledgeBaseButton.Location = new System.Drawing.Point(12, 388);
      this.knowledgeBaseButton.Name = "knowledgeBaseButton";
      this.knowledgeBaseButton.Size = new System.Drawing.Size(75, 23);
      this.knowledgeBaseButton.TabIndex = 4;
      this.knowledgeBaseButton.Text = "Knowledge";
      this.knowledgeBaseButton.UseVisualStyleBackColor = true;
      this.knowledgeBaseButton.Click += new System.EventHandler(this.knowledgeBaseButton_Click);
      // 
      // textControl1
      // 
      this.textControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.textControl1.ButtonBar = this.buttonBar1;
      this.textControl1.Font = new System.Drawing.Font("Arial", 10F);
      this.textControl1.Location = new System.Drawing.Point(6, 53);
      this.textControl1.Name = "textControl1";
      this.textControl1.Size = new System.Drawing.Size(712, 107);
      this.textControl1.TabIndex = 0;
      this.textControl1.Text = "textControl1";
      this.textControl1.ViewMode = TXTextControl.ViewMode.Normal;
      // 
      // buttonBar1
      // 
      this.buttonBar1.BackColor = System.Drawing.SystemColors.Control;
      this.buttonBar1.Location = new System.Drawing.Point(6, 19);
      this.buttonBar1.Name = "buttonBar1";
      this.buttonBar1.Size = new System.Drawing.Size(793, 28);
      this.buttonBar1.TabIndex = 3;
      this.buttonBar1.Text = "buttonBar1";
      // 
      // attachmentsListView
      // 
      this.attachmentsListView.AllowDrop = true;
      this.attachmentsListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.attachmentsListView.HideSelection = false;
      this.attachmentsListView.Location = new System.Drawing.Point(6, 19);
      this.attachmentsListView.Name = "attachmentsListView";
      this.attachmentsListView.Size = new System.Drawing.Size(712, 82);
      this.attachmentsListView.TabIndex = 0;
      this.attachmentsListView.UseCompatibleStateImageBehavior = false;
      this.attachmentsListView.DragDrop += new System.Windows.Forms.DragEventHandler(this.mainListView_DragDrop);
      this.attachmentsListView.DragEnter += new System.Windows.Forms.DragEventHandler(this.mainListView_DragEnter);
      this.attachmentsListView.DoubleClick += new System.EventHandler(this.attachmentsListView_DoubleClick);
      // 
      // addAttachmentButton
      // 
      this.addAttachmentButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.addAttachmentButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.addAttachmentButton.Location = new System.Drawing.Point(724, 19);
      this.addAttachmentButton.Name = "addAttachmentButton";
      this.addAttachmentButton.Size = new System.Drawing.Size(75, 23);
      this.addAttachmentButton.TabIndex = 1;
      this.addAttachmentButton.Text = "Add...";
      this.addAttachmentButton.UseVisualStyleBackColor = true;
      this.addAttachmentButton.Click += new System.EventHandler(this.addAttachmentButton_Click);
      // 
      // removeAttachmentButton
      // 
      this.removeAttachmentButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.removeAttachmentButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.removeAttachmentButton.Location = new System.Drawing.Point(724, 48);
      this.removeAttachmentButton.Name = "removeAttachmentButton";
      this.removeAttachmentButton.Size = new System.Drawing.Size(75, 23);
      this.removeAttachmentButton.TabIndex = 2;
      this.removeAttachmentButton.Text = "Remove";
      this.removeAttachmentButton.UseVisualStyleBackColor = true;
      this.removeAttachmentButton.Click += new System.EventHandler(this.removeAttachmentButton_Click);
      // 
      // addImageButton
      // 
      this.addImageButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.addImageButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.addImageButton.Location = new System.Drawing.Point(724, 53);
      this.addImageButton.Name = "addImageButton";
      this.addImageButton.Size = new System.Drawing.Size(75, 23);
      this.addImageButton.TabIndex = 1;
      this.addImageButton.Text = "Add Image";
      this.addImageButton.UseVisualStyleBackColor = true;
      this.addImageButton.Click += new System.EventHandler(this.addImageToolStripMenuItem_Click);
      // 
      // addTableButton
      // 
      this.addTableButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.addTableButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.addTableButton.Location = new System.Drawing.Point(724, 82);
      this.addTableButton.Name = "addTableButton";
      this.addTableButton.Size = new System.Drawing.Size(75, 23);
      this.addTableButton.TabIndex = 2;
      this.addTableButton.Text = "Add Table";
      this.addTableButton.UseVisualStyleBackColor = true;
      this.addTableButton.Click += new System.EventHandler(this.addTableToolStripMenuItem_Click);
      // 
      // exportToXlsButton
      // 
      this.exportToXlsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.exportToXlsButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.exportToXlsButton.Location = new System.Drawing.Point(724, 111);
      this.exportToXlsButton.Name = "exportToXlsButton";
      this.exportToXlsButton.Size = new System.Drawing.Size(75, 23);
      this.exportToXlsButton.TabIndex = 3;
      this.exportToXlsButton.Text = "To Excel";
      this.exportToXlsButton.UseVisualStyleBackColor = true;
      this.exportToXlsButton.Click += new System.EventHandler(this.exportToXlsMenuItem_Click);
      // 
      // attachmentsGroupBox
      // 
      this.attachmentsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.attachmentsGroupBox.Controls.Add(this.attachmentsListView);
      this.attachmentsGroupBox.Controls.Add(this.addAttachmentButton);
      this.attachmentsGroupBox.Controls.Add(this.removeAttachmentButton);
      this.attachmentsGroupBox.Location = new System.Drawing.Point(12, 267);
      this.attachmentsGroupBox.Name = "attachmentsGroupBox";
      this.attachmentsGroupBox.Size = new System.Drawing.Size(805, 113);
      this.attachmentsGroupBox.TabIndex = 2;
      this.attachmentsGroupBox.TabStop = false;
      this.attachmentsGroupBox.Text = "Attachments";
      // 
      // blogGroupBox
      // 
      this.blogGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.blogGroupBox.Controls.Add(this.buttonBar1);
      this.blogGroupBox.Controls.Add(this.textControl1);
      this.blogGroupBox.Controls.Add(this.addImageButton);
      this.blogGroupBox.Controls.Add(this.addTableButton);
      this.blogGroupBox.Controls.Add(this.exportToXlsButton);
      this.blogGroupBox.Location = new System.Drawing.Point(12, 93);
      this.blogGroupBox.Name = "blogGroupBox";
      this.blogGroupBox.Size = new System.Drawing.Size(805, 169);
      this.blogGroupBox.TabIndex = 1;
      this.blogGroupBox.TabStop = false;
      this.blogGroupBox.Text = "Blog";
      // 
      // replyTextBox
      // 
      this.replyTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.replyTextBox.Location = new System.Drawing.Point(68, 67);
      this.replyTextBox.MaxLength = 200;
      this.replyTextBox.Name = "replyTextBox";
      this.replyTextBox.Size = new System.Drawing.Size(749, 20);
      this.replyTextBox.TabIndex = 2;
      // 
      // replyLabel
      // 
      this.replyLabel.AutoSize = true;
      this.replyLabel.Location = new System.Drawing.Point(12, 70);
      this.replyLabel.Name = "replyLabel";
      this.replyLabel.Size = new System.Drawing.Size(50, 13);
      this.replyLabel.TabIndex = 3;
      this.replyLabel.Text = "Reply to:";
      // 
      // BlogForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.cancelButton;
      this.ClientSize = new System.Drawing.Size(833, 423);
      this.Controls.Add(this.blogGroupBox);
      this.Controls.Add(this.attachmentsGroupBox);
      this.Controls.Add(this.fromCombo);
      this.Controls.Add(this.fromLabel);
      this.Controls.Add(this.replyLabel);
      this.Controls.Add(this.subjectLabel);
      this.Controls.Add(this.replyTextBox);
      this.Controls.Add(this.subjectTextBox);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.knowledgeBaseButton);
      this.Controls.Add(this.sendButton);
      this.Name = "BlogForm";
      this.Text = "Blog";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BlogForm_FormClosing);
      this.attachmentsGroupBox.ResumeLayout(false);
      this.blogGroupBox.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
