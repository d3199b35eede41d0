/*
 * DummySerial implements ISerial without opening any port. Writes, Open and Close do nothing, and
 * plain commands and ReadLine answer with a fixed reply. Commands starting with '#' are answered
 * from stored parameter values for the current product and device. GetParam first checks the
 * latest-data cache through SqlCeWrapper. If nothing is cached, it maps the command to a dataID in
 * dataDefinition and reads the device's stored row. Database, CurrentProduct and DeviceId must be
 * set before any lookup. OptimizeScriptForm fills a combo box when shown and returns the chosen
 * item as a servoType cast from its list position.
 */
using System;
using System.Windows.Forms;
using CommsLibrary;
using System.IO;
using DraveLia;
using BaseGui;
using System.Data.SqlServerCe;
using System.Net.Sockets;
using System.Data;
using System.Drawing;

/// <summary>
/// Apart from the lookups, every member returns a constant or ignores its input, so the setters
/// never change what the getters report.
/// </summary>
class DummySerial : ISerial {

    /// <summary>
    /// Product whose definitions and cached values GetParam reads. It keeps its default value until
    /// the caller assigns it.
    /// </summary>
    public SqlCeWrapper.Products CurrentProduct;

    public string promptText {
        get { return "Instrument autoresponder"; }
    }

    /// <summary>
    /// Reports connected while IsOpen stays false; both are constants.
    /// </summary>
    public bool connected {
        get { return true; }
    }

    public bool IsOpen {
        get {
            return false;
        }
    }

    public string PortName {
        get {
            return "port";
        }
        set {
        }
    }

    public string IPAddress {
        get {
            return "";
        }
        set {
        }
    }

    public int BaudRate {
        get {
            return 0;
        }
        set {
        }
    }

    public int ReadTimeout {
        get {
            return -1;
        }
        set {
        }
    }

    public DateTime lastReply {
        get {
            return DateTime.Now;
        }
        set {
        }
    }


    public DateTime lastQuery {
        get {
            return DateTime.Now;
        }
        set {
        }
    }

    /// <summary>
    /// Must be assigned before any GetParam call, because the lookups call it without a null check.
    /// </summary>
    public SqlCeWrapper Database;
    /// <summary>
    /// Stays -1 until assigned, and the lookups pass it unchanged to GetLatestData and ReadData.
    /// </summary>
    public int DeviceId = -1;

    /// <summary>
    /// Nothing is sent, so callers always see failure.
    /// </summary>
    public bool SendCommand(string command) {
        return false;
    }

    public bool Transaction(string command, out string reply) {
        // For example, "#!gain" becomes "!gain", and GetParam then strips the '!' and looks up
        // "gain". reply holds the stored text or number, and the return value reports whether one
        // was found.
        if (command.StartsWith("#")) {
            return GetParam(command.Substring(1), out reply);
        } else {
            // Any other command succeeds with the same fixed reply that ReadLine returns.
            reply = "g1234";
        }
        return true;
    }

    public bool Transaction(string command, Stream stream, out string reply) {
        // The stream is ignored.
        return Transaction(command, out reply);
    }

    /// <summary>
    /// A leading '!' is stripped so both query spellings look up the same comCommand. Text values
    /// take priority over numeric ones. Returns false with an empty string when nothing is stored.
    /// </summary>
    public bool GetParam(string query, out string param) {
        bool ret = false;
        // Initialised before the lookup, so the out value is defined on every failure path.
        param = "";
        if (query.StartsWith("!")) {
            query = query.Substring(1);
        }

        // Cached latest value is tried first; the database query below only runs when there is no
        // cached entry for this product, device and command.
        SqlCeWrapper.LatestData ld = Database.GetLatestData(CurrentProduct, DeviceId, query);
        if (ld != null) {
            if (ld.textValid) {
                // dataTextID is resolved to its text through the database rather than returned as
                // a number.
                param = Database.GetString(ld.dataTextID);
                ret = true;
            } else if (ld.dataValid) {
                param = ld.data.ToString();
                ret = true;
            }
        } else {
            // Fallback: map the command to its dataID for the current product, then read the
            // stored row for this device.
            SqlCeCommand cmd = new SqlCeCommand();
            cmd.CommandText =
                "SELECT dataID FROM dataDefinition " +
                "WHERE " + "comCommand" + "=@comCommand " +
                "AND (productID = @productID);";
            cmd.Parameters.Clear();
            cmd.Parameters.Add("@productID", CurrentProduct);
            cmd.Parameters.Add("@comCommand", query);

            SqlCeResultSet reader;

            // A null reader leads to a return of false with an empty string.
            reader = Database.ExecuteReader(cmd);

            if(reader != null) {
                // No row means the command has no definition for this product, so the result is
                // false.
                if(reader.Read()) {
                    int dataID = reader.GetInt32(0);
                    // Reads this device's stored row for that dataID, selecting all three value
                    // columns.
                    SqlCeResultSet readerData = this.Database.ReadData(
                        this.DeviceId, dataID,
                        "[textValue], [dataValue], [dataTextID] ",
                        null);

                    if (readerData != null) {
                        if(readerData.Read()) {
                            // Column order follows the select list: 0 textValue, 1 dataValue, 2
                            // dataTextID. A text ID wins over the number.
                            if (!readerData.IsDBNull(2)) {
                                param = Database.GetString(readerData.GetInt32(2));
                                ret = true;
                            } else if (!readerData.IsDBNull(1)) {
                                // Reached only when no text ID is stored; the textValue column
                                // alone is never returned.
                                param = readerData.GetFloat(1).ToString();
                                ret = true;
                            }
                        }
                        // Closed once the row is read, before the outer reader is released below.
                        readerData.Close();
                        readerData.Dispose();
                    }
                }

                reader.Close();
                reader.Dispose();
            }  
        }
        return ret;
    }

    /// <summary>
    /// Truncates toward zero, so 3.9 becomes 3. On failure param is -1, which is indistinguishable
    /// from a stored -1.
    /// </summary>
    public bool GetParam(string query, out int param) {
        float val;
        // Goes through the float overload, so only numeric values succeed; a stored text value
        // gives -1 and false.
        bool ret = GetParam(query, out val);
        if (ret) {
            param = (int)val;
            return true;
        }
        param = -1;
        return false;
    }

    /// <summary>
    /// Numeric-only lookup: a stored text value counts as failure and param stays -1.0.
    /// </summary>
    public bool GetParam(string query, out float param) {
        bool ret = false;
        // Preset so that every failure path returns -1.0 with false.
        param = -1.0f;
        if (query.StartsWith("!")) {
            query = query.Substring(1);
        }

        SqlCeWrapper.LatestData ld = Database.GetLatestData(CurrentProduct, DeviceId, query);
        if (ld != null) {
            // Unlike the string overload, a cached text value is not turned into text here, so the
            // result is false.
            if (ld.dataValid) {
                param = ld.data;
                ret = true;
            }
        } else {
            SqlCeCommand cmd = new SqlCeCommand();
            cmd.CommandText =
                "SELECT dataID FROM dataDefinition " +
                "WHERE " + "comCommand" + "=@comCommand " +
                "AND (productID = @productID);";
            cmd.Parameters.Clear();
            cmd.Parameters.Add("@productID", CurrentProduct);
            cmd.Parameters.Add("@comCommand", query);

            SqlCeResultSet reader;

            reader = Database.ExecuteReader(cmd);

            if (reader != null) {
                if (reader.Read()) {
                    int dataID = reader.GetInt32(0);
                    SqlCeResultSet readerData = this.Database.ReadData(
                        this.DeviceId, dataID,
                        "[textValue], [dataValue], [dataTextID] ",
                        null);

                    if (readerData != null) {
                        // Only the dataValue column (index 1) is used, so a row that holds just a
                        // text ID fails.
                        if (readerData.Read() && !readerData.IsDBNull(1)) {
                            param = readerData.GetFloat(1);
                            ret = true;
                        }
                        readerData.Close();
                        readerData.Dispose();
                    }
                }

                reader.Close();
                reader.Dispose();
            }
        }
        return ret;
    }

    public bool SetParam(string cmd, float param, string format) {
        string reply;
        // The reply is discarded, and the overload below always returns false.
        return SetParam(cmd, param, format, out reply);
    }

    /// <summary>
    /// Always reports failure even though reply carries a success message; nothing is written to
    /// the database.
    /// </summary>
    public bool SetParam(string cmd, float param, string format, out string reply) {
        reply = "param set success";

        return false;
    }

    public string ReadLine() {
        // Same fixed reply as Transaction gives for commands without '#'.
        return "g1234";
    }

    public int ReadByte() {
        // Reads always return 0 and never fill the buffer.
        return 0;
    }

    public int Read(byte[] buffer, int offset, int size) {
        return 0;
    }

    public void WriteByte(char ch) {
    }

    public void WriteLine(string text) {
    }

    public int MutexTimeout {
        get { return -1; }
        set { }
    }

    public int DefaultMutexTimeout {
        get { return -1; }
        set { }
    }

    /// <summary>
    /// Always granted without locking, so concurrent callers are not serialised.
    /// </summary>
    public bool GetMutex() {
        return true;
    }

    public void ReleaseMutex() {
    }

    public void Open() {
    }

    public void Close() {
    }
}

namespace BaseGui {
    /// <summary>
    /// Dialog that asks which servo to optimise. The caller reads servo after DialogResult.OK.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class OptimizeScriptForm : Form {
        private System.ComponentModel.IContainer components = null;
        public Label textBoxLabel;
        private Button okButton;
        private Button cancelButton;
        private ComboBox comboBox1;

        public OptimizeScriptForm(Font font) {
            this.Font = font;
            InitializeComponent();
        }

        /// <summary>
        /// Set before showing to preselect a servo; Null selects the first item. Holds the choice
        /// after OK.
        /// </summary>
        public OptimizeServoScriptNode.servoType servo = OptimizeServoScriptNode.servoType.Null;
        /// <summary>
        /// Items are added on Shown, so showing the form twice would add them twice.
        /// </summary>
        private void OptimizeScriptForm_Shown(object sender, EventArgs e) {
            // The list position is cast to servoType and back, so the item order must match the
            // order of that enum's values.
            comboBox1.Items.Add("Laser");
            comboBox1.Items.Add("PZT");
            comboBox1.Items.Add("VGA");
            comboBox1.Items.Add(StringLookup.dgf(110937));
            comboBox1.Items.Add(StringLookup.dgf(111265));
            comboBox1.Items.Add(StringLookup.dgf(111273));
            comboBox1.Items.Add(StringLookup.dgf(111285));
            comboBox1.Items.Add(StringLookup.dgf(111281));

            if (servo == OptimizeServoScriptNode.servoType.Null) {
                comboBox1.SelectedIndex = 0;
            } else {
                // (int)servo is used directly as the index, so its value must fall within the
                // eight items added above.
                comboBox1.SelectedIndex = (int)servo;
            }
        }

        /// <summary>
        /// SelectedIndex is -1 when nothing is chosen; the dialog then stays open.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e) {
            int selected = comboBox1.SelectedIndex;
            if (selected >= 0) {
                // Cast from the list position, so the third item, "VGA", gives the servoType whose
                // value is 2.
                servo = (OptimizeServoScriptNode.servoType)comboBox1.SelectedIndex;
                DialogResult = DialogResult.OK;
                Close();
            } else {
                MessageBox.Show(this, "Please select servo to optimize.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void cancelButton_Click(object sender, EventArgs e) {
            // Escape also ends up here, because the form's CancelButton points to this button.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptimizeScriptForm));
            this.textBoxLabel = new Label();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.comboBox1 = new ComboBox();
            this.SuspendLayout();
            // 
            // textBoxLabel
            // 
            this.textBoxLabel.AutoSize = true;
            this.textBoxLabel.Location = new System.Drawing.Point(12, 15);
            this.textBoxLabel.Name = StringLookup.dgf(111293);
            this.textBoxLabel.Size = new System.Drawing.Size(47, 13);
            this.textBoxLabel.TabIndex = 0;
            this.textBoxLabel.Text = StringLookup.dgf(111234);
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(21, 39);
            this.okButton.Name = StringLookup.dgf(111243);
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 2;
            this.okButton.Text = StringLookup.dgf(111260);
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(102, 39);
            this.cancelButton.Name = StringLookup.dgf(111263);
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = StringLookup.dgf(111340);
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            // 
            // comboBox1
            // 
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(65, 12);
            this.comboBox1.Name = StringLookup.dgf(111339);
            this.comboBox1.Size = new System.Drawing.Size(112, 21);
            this.comboBox1.TabIndex = 1;
            // 
            // OptimizeScriptForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(199, 73);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.textBoxLabel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringLookup.dgf(111353))));
            this.Name = StringLookup.dgf(111308);
            this.Text = StringLookup.dgf(111327);
            this.Shown += new EventHandler(this.OptimizeScriptForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
